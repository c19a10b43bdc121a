using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds scene references for the panel, set up in the prefab and read by XelputterBase.
/// </summary>
public class XelputterController : MonoBehaviour
{

    public GameObject Xel_Base;
    public GameObject Xel_Base_L;
    public GameObject Xel_Plane;
    public GameObject ScrBar;
    public GameObject Panel_L;
    public GameObject LPanelBlack;
    public GameObject Cursol;
    public Scrollbar sc_bar;
    public Scrollbar sc_bar_l;
    public GameObject[] TweetMainObject;
    public GameObject TweetMainObjectL;
    public GameObject HelpBar1;
    public GameObject HelpBar2;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
