/*
 * Holds inspector-assigned references to the text, image and marker parts of one save slot's
 * display. Its Start and Update are empty, so other code must read and fill these fields.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SaveSlotController : MonoBehaviour
{
    public Image UseCharacter;
    public TextMeshProUGUI NodataText;
    public RectTransform Thumb;
    public RectTransform ThumbFrameG;
    public RectTransform ThumbFrame;
    public TextMeshProUGUI FieldNameText;
    public Image FieldNameImage;
    public RectTransform NewMark;
    public TextMeshProUGUI RealDateTime;
    public TextMeshProUGUI TimeH;
    public TextMeshProUGUI TimeM;
    public TextMeshProUGUI TimeS;
    public GameObject[] FKey;
    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
