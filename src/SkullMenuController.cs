/*
 * Holds inspector references that SkullMenu looks up and toggles. SkullMenu indexes SkullListN
 * from 0 to 11, so it needs twelve rows.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class SkullMenuController : MonoBehaviour
{
    #region Value

    public RectTransform[] SkullListN;
    public RectTransform cursol;
    public RectTransform SkullList;
    public RectTransform SkullContents;
    public TextMeshProUGUI HeaderText;
    public TextMeshProUGUI PanelText;
    public GameObject HelpList;
    public GameObject HelpContents;
    #endregion
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }
}
