/*
 * Finds the L2System on the GameSystem object and sets this object's TextMeshProUGUI font to font
 * set FontSetNo. It then polls the language number every frame and reapplies the set's TMP asset
 * whenever it changes.
 */
using UnityEngine;
using TMPro;

public class ScriptTextMeshSetting : MonoBehaviour
{
    private TextMeshProUGUI tmpro_s;
	private int LanguageNo;
	private L2Base.L2System sys;
	[Tooltip("フォントセットNo.")]
	public int FontSetNo;


	// Use this for initialization
	void Start()
	{
		{//システム初期化
			GameObject gs = (GameObject)GameObject.Find("GameSystem");
			sys = (L2Base.L2System)gs.GetComponent<L2Base.L2System>();
		}
		//ゲームシステム初期化
		LanguageNo = sys.getNowLangageNo();
		tmpro_s = this.gameObject.GetComponent<TextMeshProUGUI>();
		tmpro_s.font = sys.getL2FontTMP(FontSetNo).tmpassets;
	}

	// Update is called once per frame
	void Update()
	{
		// LanguageNo holds the last applied language, so the font is swapped once per change
		// rather than every frame.
		if (LanguageNo != sys.getNowLangageNo())
		{
			LanguageNo = sys.getNowLangageNo();
			tmpro_s.font = sys.getL2FontTMP(FontSetNo).tmpassets;
		}
	}
}
