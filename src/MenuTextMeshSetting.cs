/*
 * Fills a TextMeshPro label with a font and text from the game system, chosen by font set number,
 * sheet, ID and script type. It also reloads both whenever the system's current language number
 * differs from the one stored. An object named "GameSystem" carrying L2System must exist when
 * Start runs.
 */
using UnityEngine;

using L2Base;
using GarvoZa;

public class MenuTextMeshSetting : MonoBehaviour
{
    // テキストメッシュプロ
    TMPro.TextMeshProUGUI tmpro_s;
    private int LanguageNo;
    L2System sys;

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
        sys = TMP.GetComponent<L2System>();
        LanguageNo = sys.getNowLangageNo();
        tmpro_s = this.gameObject.GetComponent<TMPro.TextMeshProUGUI>();
        tmpro_s.font = sys.getL2FontTMP(FontSetNo).tmpassets;
        tmpro_s.text = sys.getMojiText(false, MenuTextSheet, MenuTextID, MenuTextScriptType);
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame, but the font and text are fetched again only when the language
        // number changes.
        if(LanguageNo != sys.getNowLangageNo())
        {
            LanguageNo = sys.getNowLangageNo();
            tmpro_s.font = sys.getL2FontTMP(FontSetNo).tmpassets;
            tmpro_s.text = sys.getMojiText(false, MenuTextSheet, MenuTextID, MenuTextScriptType);
        }
    }
}
