using UnityEngine;
using UnityEngine.UI;

public class CombinationLightFlash : MonoBehaviour {
	//コンビネーションパネルのイメージデータPng基本は100%不透明が透明度ゼロ
	//このスクリプトのイメージアニメ、またはメソッドで透明度を下げて表示する
	private float alpha;	//透明度データ
	private int status;		//ステータス
	private int a_count;	//透明度カウント
	private Image img;		//イメージコンポーネント
	//透明度配列データ。
	private float[] alpha_data = new float[]{ 1.0f, 0.8f, 0.6f, 0.5f, 0.4f, 0.3f, 0.2f, 0.1f, 0.0f, 999.9f};

	// Use this for initialization
	void Start () {
		alpha = 0.0f;	//透明度基本ゼロにする
		status = 0;		//待機状態
		img = GetComponent<Image>();	//イメージコンポーネント取得
	}
	// Update is called once per frame
	void Update () {
		switch (status) {	//待機状態なら
			case 0:
			break;
			case 1:			//透明度調整が許可されている状態なら
			// One step per frame, so the fade's length in seconds depends on frame rate.
			img.color = new Color (1, 1, 1, alpha_data [a_count]);	//現在配列番号で示されている透明度をイメージの透明度に渡す
			a_count++;												//配列番号次へ更新
			if (alpha_data [a_count] == 999.9f) {	//もしも配列番号の終端に達したなら
				status = 0;											//待機状態にて停止状態にする
			}
			break;
		}
	}
	//透明度メソッド実際に緑色背景を半透明で見えるようにします
	public void SetFlash(){
		status = 1;		//ステータス透明度調整可能状態に
		// Calling again mid-fade restarts from full opacity.
		a_count = 0;	//アルファカウントをゼロ、配列番号を初期位置に
	}
}
