using UnityEngine;

public class PlayerTest : MonoBehaviour
{
    /// <summary>地面に立ってるかのフラグ.</summary>
    protected	bool	on_floor;

    /// <summary>ｽｸﾛｰﾙするかのフラグ.</summary>
    protected	bool	scrollFlag;

    /// <summary>BGSSへの参照.</summary>
    public	BGScrollSystem	scsystem;

    // Use this for initialization
    void Start ()
    {
        // Both flags start false; nothing shown here sets them afterwards.
        on_floor	=false;
        scrollFlag	=false;
    }

    // Update is called once per frame
	void Update ()
    {
	}

}
