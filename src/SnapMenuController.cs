using UnityEngine;
using TMPro;

/// <summary>
/// Holds references only. Start and Update add no behaviour.
/// </summary>
public class SnapMenuController : MonoBehaviour
{
    public Animator anime;
    public GameObject Contents;
    public TextMeshProUGUI ContentsText;
    public GameObject NoContents;
    public GameObject SameContents;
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
