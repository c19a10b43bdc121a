/*
 * Does the same as the TextMeshPro version for a legacy UI Text. At Start it applies font set
 * FontSetNo from the GameSystem's L2System, then reapplies it each time the polled language number
 * differs from the cached one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptTextSetting : MonoBehaviour {

	private L2Base.L2System sys;
    [Tooltip("フォントセットNo.")]
    public int FontSetNo;
    private int LanguageNo;


    // Use this for initialization
    private void Start () {
		{//システム初期化
			GameObject gs = (GameObject)GameObject.Find("GameSystem");
			sys = (L2Base.L2System)gs.GetComponent<L2Base.L2System>();
		}
        //ゲームシステム初期化
        LanguageNo = sys.getNowLangageNo();

        Text text=gameObject.GetComponent<Text>();
        text.font = sys.getL2Font(FontSetNo);
    }

    // Update is called once per frame
    private void Update () {
        if (LanguageNo!=sys.getNowLangageNo())
        {
            LanguageNo = sys.getNowLangageNo();
            // The Text component is looked up again on each change instead of being cached.
            Text text = GetComponent<Text>();
            text.font = sys.getL2Font(FontSetNo);
        }
    }
}
