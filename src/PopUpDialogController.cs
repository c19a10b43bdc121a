/*
 * Inspector-set data for the popup canvas: the slot objects with their text and icon parts, the
 * icon sprites, the entry side, and timings in seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopUpDialogController : MonoBehaviour
{
    [Tooltip("出現する向き　チェックすると左側から出現")]
    public bool InOutSide;
    public BookIDConvData BookIDConv_data;
    public RectTransform[] PopUpDialog_Once;
    public TextMeshProUGUI[] PopUpDialog_Text;
    public Image[] PopUpDialog_Icon;
    public Sprite[] IconSource;
    [Tooltip("出入りの時間　1.0＝1秒")]
    public float InOutSpeed = 0.5f;
    [Tooltip("複数出現時の既存ダイアログの上昇時間　1.0＝1秒")]
    public float CountUpSpeed = 0.1f;
    [Tooltip("ダイアログの停止時間　1.0＝1秒")]
    public float WaitTime = 3f;
}
