using UnityEngine;
using UnityEngine.UI;

public class ColorChangeMemoryBar : MonoBehaviour {
	//セクション8
	private int MembarStatus;	//ステータス
	private int FCounter;		//フラッシュタイマー
	private Image img;			//イメージコンポーネント
	private RectTransform rt_p;	//自身のRectTransform
	private RectTransform rt_c;	//フラッシュイメージのRectTransform
	private GameObject go;		//フラッシュイメージオブジェクト
	/// <summary>
	/// Twenty steps, index 0 to 19: alpha rises 0.0 to 1.0, then falls back to 0.1.
	/// SetColorMembarF's bounds check must match this length.
	/// </summary>
	private float[] FlashData = new float[] { 0.0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f,
											 1.0f, 0.95f, 0.8f, 0.7f, 0.6f, 0.5f, 0.4f, 0.3f, 0.2f, 0.1f };	//透明度変化配列データ
	// Use this for initialization
	//スタートメソッド
	void Start () {
		MembarStatus = 0;	//待機状態
		FCounter = 0;		//タイマーゼロ
		// Found by child name, so renaming the "Flash" child makes Find return null and this line
		// throw.
		go = transform.Find ("Flash").gameObject;	//ギミックパネルオブジェクト内にあるフラッシュ周りイメージオブジェクトをセット
	}

	//セクション13
	//アクティブになるかどうかのチェック
	public void FlashActive(bool bl){
		// Looks the child up again so this works even if called before Start has run.
		go = transform.Find ("Flash").gameObject;			//フラッシュイメージオブジェクト取得
		rt_c = go.GetComponent<RectTransform>();			//コンポーネント取得
		rt_c.gameObject.SetActive(bl);						//アクティブ可・不可切り替え
	}

	//セクション4
	//イベントメソッド、記憶メモリバーフラッシュイメージの表示座標とサイズ設定メソッド
	public void SetSizeMembarF() {
		// SetSizeMembarF and SetColorMembarF rely on go from Start or FlashActive.
		go.transform.localPosition = new Vector3 (0, 0, 0);		//フラッシュイメージオブジェクト初期座標に移動
		rt_p = this.GetComponent<RectTransform>();				//コンポーネント取得
		rt_c = go.GetComponent<RectTransform>();				//フラッシュイメージオブジェクトのコンポーネント取得
		// Copying the bar's sizeDelta makes the flash image cover the bar exactly.
		rt_c.sizeDelta = rt_p.sizeDelta;						//選択項目のマークイメージに連動、サイズ取得
	}

	//セクション5
	//イベントメソッド、一連の色変化の透明度調整を値渡しして調整をするメソッド
	public void SetColorMembarF(int cnt)
	{
		// Out-of-range steps fall back to 0, which is fully transparent; e.g. 20 gives alpha 0.0,
		// not a wrap to step 0 of a new cycle.
		if(cnt < 0 || cnt > 19){			//配列番号が範囲内で無いなら
			cnt = 0;						//配列番号ゼロに強制
		}
		go.transform.localPosition = new Vector3(0, 0, 0);	//透明度を調整をするマークイメージのオブジェクト初期座標に移動
		Image im = go.GetComponent<Image>();					//コンポーネント取得
		Color c = im.color;										//色データ取得
		c.a = FlashData[cnt];									//透明度値渡し
		im.color = c;											//色データ透明度変更
	}

	//セクション9
	//カーソル移動時、記憶メモリバーの初期化
	public void InitMemBar () {
		rt_c = go.GetComponent<RectTransform>();		//コンポーネント取得
		rt_c.gameObject.SetActive(false);				//見えなくする
		MembarStatus = 0;								//待機状態にチェンジ
	}

	//セクション10
	//消去操作が行われたときのみ表示状態にさせて記憶メモリバーのフラッシュイメージを開始するメソッド
	public void FlashMemBar () {
		rt_c = go.GetComponent<RectTransform>();		//コンポーネント取得
		rt_c.gameObject.SetActive(true);				//見えるようにする
		MembarStatus = 1;								//記憶メモリバーの点滅開始
		FCounter = 0;									//タイマーゼロ
	}
}
