/*
 * Instantiates every prefab in Menus on Awake and keeps each instance in menuObject at the same
 * index, so menus can be destroyed and recreated singly or all together. initFlag tells whether
 * allInstant ran more recently than allDestroy.
 */
using UnityEngine;

public class MenuBase : MonoBehaviour {

	public GameObject[] Menus;
	private GameObject[] menuObject;
    private bool initFlag;

	public void Awake()
	{
		menuObject = new GameObject[Menus.Length];
        allInstant();
	}

	//生成/破棄
	public void allInstant () 
	{
		for(int i =0;i<Menus.Length;i++){
			menuObject[i] = Instantiate(Menus[i]);	
		}
        initFlag = true;
	}

	public void oneInstant(int no)
	{
		menuObject[no] = null;
		menuObject[no] = Instantiate(Menus[no]);
	}

	public void allDestroy () 
	{
		for(int i=0;i<Menus.Length;i++){
			Destroy(menuObject[i]);
		}
        initFlag = false;
    }

	public void oneDestroy(int no)
	{
		Destroy(menuObject[no]);
	}

    public bool isInit()
    {
        return initFlag;
    }

	public int isNumMenus()
	{
		return Menus.Length;
	}

}
