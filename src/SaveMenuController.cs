using UnityEngine;
using TMPro;
using UnityEngine.UI;
/// <summary>
/// Holds references for the save screen's tabs, cursor, windows and header. Start and Update are
/// empty.
/// </summary>
public class SaveMenuController : MonoBehaviour
{
    public RectTransform[] SaveContentsTab;
    public RectTransform cursol;
    public RectTransform window;
    public RectTransform filewindow;
    public TextMeshProUGUI SL_HeaderText;
    public RectTransform MovePlane;
    public RectTransform[] TabArrow;
    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
