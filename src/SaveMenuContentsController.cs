using UnityEngine;

/// <summary>
/// Holds save slot rects set in the editor. Start and Update are empty.
/// </summary>
public class SaveMenuContentsController : MonoBehaviour
{
    public RectTransform[] SaveSlot;
    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
