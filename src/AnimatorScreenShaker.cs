/*
 * Starts a screen shake from one of the stored parameter sets when an animation event calls
 * startScreenShake, using the GameScreenController taken from the SystemMain object at Start; its
 * sound event methods do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using L2MobTask;
using L2Task;
using L2Flag;
using L2Base;

public class AnimatorScreenShaker : MonoBehaviour {
	[Tooltip("振動設定です。振動設定自体を複数持つ事が出来ます。")]
	public ScreenShakeParameter[] shakeParameters;

	GameScreenController scCon = null;
	// Use this for initialization
	private void Start () {
		L2SystemCore core = GameObject.Find ("SystemMain").GetComponent<L2SystemCore> ();
		scCon = core.screenController;
	}
	
	// Update is called once per frame
	private void Update () {
	}

	/// <summary>
	/// Strengths are given in dots and scaled by 0.01, so (5, 3) becomes (0.05, 0.03). fadeoutRatio
	/// is passed by reference to the stored array element itself, not a copy. prmId must be a valid
	/// index.
	/// </summary>
	public void startScreenShake(int prmId) {
		Vector2 sstr;			//	Unity座標的に分かりずらいので、一単位1ドットになるよう倍率で操作
		sstr.x = shakeParameters [prmId].shakeStrength.x * 0.01f;
		sstr.y = shakeParameters [prmId].shakeStrength.y * 0.01f;
		scCon.setScreenShake(ref sstr, ref shakeParameters[prmId].fadeoutRatio);
	}

	// サウンド処理（multiStateアニメーターはサウンドを生成しない。）
	public void setSeVol(AnimationEvent anmEv) {
	}
	public void playSE(string seName) {
	}
	public void stopSE(string seName) {
	}
	public void fadeinSe(AnimationEvent anmEv) {
	}
	public void fadeoutSe(AnimationEvent anmEv) {
	}
	public void stopAllSe() {
	}
	//	スクリーンシェイク設定
	[System.Serializable]
	public struct ScreenShakeParameter {
		[Tooltip("初回振動の大きさ設定です。XとY別に設定します。Unity的な値だと0.01とかになって分かりづらいのでドット単位で設定するようになっています。")]
		public Vector2 shakeStrength;
		[Tooltip("振動の減衰率です。X,Y個別で0.0から1.0で記述して下さい。")]
		public Vector2 fadeoutRatio;
	}
}
