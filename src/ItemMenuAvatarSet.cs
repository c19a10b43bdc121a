using UnityEngine;

/// <summary>
/// Holds avatar prefabs that are instantiated under this object and kept hidden until one is chosen
/// for display.
/// </summary>
public class ItemMenuAvatarSet : MonoBehaviour
{
    public GameObject[] AvatarSet;

    private int play_character;
    private GameObject[] AvatarInstance = new GameObject[10];
    private GameObject[] EquipGrp = new GameObject[50];
 
    /// <summary>
    /// Instantiates only the first two prefabs, so AvatarSet needs at least two entries;
    /// AvatarInstance holds up to ten.
    /// </summary>
    public void AvatarInit2()
    {
        int ll = 2;
        for (int ii = 0; ii < ll; ii++)
        {
            AvatarInstance[ii] = Instantiate(AvatarSet[ii]);
            AvatarInstance[ii].transform.SetParent(transform, false);
            AvatarInstance[ii].SetActive(false);
        }
    }
    
    /// <summary>
    /// Stores av_no as the displayed character; the loop visits the two instantiated avatars.
    /// </summary>
    public void AvatarLive3(int av_no)
    {
        play_character = av_no;
        for (int ii = 0; ii < 2; ii++)
        {
            if (play_character == ii){
                AvatarInstance[ii].SetActive(true);
            }else{
                AvatarInstance[ii].SetActive(false);
            }
        }
    }

    private void EquipGrpSet()
    {
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
