/*
 * Holds the inspector-assigned UI references for the report page; ReportMenu uses them to move the
 * cursor, colour and hide list rows, swap help panels and fill tmpro_s.
 */
using UnityEngine;

public class ReportMenuController : MonoBehaviour
{
    public RectTransform[] ReportListN;
    public RectTransform cursol;
    public RectTransform ReportList;
    public RectTransform ReportContents;
    public UnityEngine.UI.Text PanelText;
    public GameObject scbar;
    public GameObject HelpList;
    public GameObject HelpContents;
    public TMPro.TextMeshProUGUI tmpro_s;
    public RectTransform[] HelpBar;




    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
