using UnityEngine;

using L2Base;

/// <summary>
/// Holds the ten rows of chant UI. Each array needs at least ten entries, in chant order.
/// </summary>
public class MantraMenuController : MonoBehaviour
{
    public RectTransform[] MantraContents;
    public RectTransform[] MantraCheck;
    public RectTransform[] MantraMeaning2;
    public RectTransform cursol;        // カーソル

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
