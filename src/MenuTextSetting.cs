/*
 * Sets a UI Text's font and text once at Start from the "GameSystem" object's L2System, using the
 * inspector's font set, sheet, ID and script type. Unlike the TextMeshPro variant, it does not
 * react to later language changes.
 */
using UnityEngine;
using UnityEngine.UI;

using L2Base;
using GarvoZa;

public class MenuTextSetting : MonoBehaviour
{
    [Tooltip("フォントセットNo.")]
    public int FontSetNo = 0;
    [Tooltip("テキストファイルのシート名")]
    public string MenuTextSheet = "item";
    [Tooltip("テキストのID名")]
    public string MenuTextID = "MSX";
    [Tooltip("テキストのScriptType")]
    public mojiScriptType MenuTextScriptType = mojiScriptType.item;

    // Start is called before the first frame update
    void Start()
    {
		GameObject TMP = GameObject.Find("GameSystem");
        L2System sys = TMP.GetComponent<L2System>();
        Text txt = this.GetComponent<Text>();
        txt.font = sys.getL2Font(FontSetNo);
        txt.text = sys.getMojiText(false, MenuTextSheet, MenuTextID, MenuTextScriptType);
    }
}
