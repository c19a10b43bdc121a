/*
 * A sealed key lock run by an Animator and an fz state machine. It reads the seal item flag chosen
 * by keyType and opens when the player, holding that seal, stands inside keyRect. fz values: 0 key
 * without seal, 1 seal held, 2 opening, 3 off, 4 re-arming, 5 closing, 255 inert. checkAnimeState
 * samples the normalised time into stateTime every frame and stops the Animator when a state ends,
 * and the timed states wait for stateTime to reach 1. ActionFlags are applied after opening, and
 * ResetFlags after re-arming or on a total reset.
 */
using UnityEngine;
using L2Base;
using L2Hit;
using L2Flag;

using L2MobTask;

// レベル２の鍵の妖精から獲得したの鍵を使って、マップにある鍵を開ける動作時に使います。
// 使い方
// Rect myRectでマップ側にキー位置を指定して、Playerが触れるとガチャンと動きます

public class KeySimbolTriggerScript : MoveCharacterBase {
    public enum SealType { ORIGIN = 0, BIRTH, LIFE, DEATH, REBIRTH }

	//システムフラグ
	[Tooltip("このフラグが　false　だとキー自体が終了状態と考え、アニメはkeyOffStateになり反応しなくなります。描画自体を消したい場合はシャドウで。")]public L2FlagBoxParent[] AwakeFlags;
	[Tooltip("キー破壊時に反映されるフラグです。この中でAwakeFlagsもfalseにするようにした方が良いです。")]public L2FlagBoxEnd[] ActionFlags;
	[Tooltip("もし、keyOffState時にAwakeFlagsがtrueになるような事があれば、resetStateを再生し、このフラグを反映して再待機になります。")]public L2FlagBoxEnd[] ResetFlags;
	//かぎ系フラグ
	[Tooltip("鍵があるけどまだ印が無い状態のアニメです。")]public string startState;
	[Tooltip("鍵も印もある状態のアニメです。")]public string keyOnState;
	[Tooltip("鍵オープンのアニメです。")]public string actionState;
	[Tooltip("鍵が無い状態のアニメです。終了時もこれに。")]public string keyOffState;
	[Tooltip("鍵が無い状態から鍵がある状態への移行アニメです。")]public string resetState;
	[Tooltip("使うかどうか微妙ですが、鍵のある状態から無い状態への移行アニメです。時間切れとか？")]public string closeState;
	//鍵妖精フラグ
	//キーシンボルタイプ
	public SealType keyType;
	// 動作中心位置
	public GameObject keyPosition;
	public float keyWidth;
	public float keyHeight;

	//オブジェクト
	Animator myAnimator;

	// 記録用
	private bool firstReset;
	private Rect keyRect;
	private int seatNo;
	private int flagNo;
	private float stateTime;

	//アニメーション中かどうかをチェック
	protected void checkAnimeState(){
		if (myAnimator == null) return;
		if (myAnimator.enabled) {
			if (myAnimator.isInitialized) {
				// A stateTime of exactly 0 marks a state just started with Play; its first sample
				// is stored but never used to stop the Animator.
				bool fst = (stateTime == 0.0f);
				stateTime = myAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime;
				//Last loop only
				if (fst) {
					return;
				}
				if (stateTime >= 1.0f) {
					myAnimator.enabled = false;
				} else if (myAnimator.speed == 0.0f) {
					myAnimator.enabled = false;
				}
			}
		} else {
			// A paused Animator restarts only if its speed is non-zero and the stored state has
			// not yet finished.
			if (myAnimator.speed != 0.0f) {
				if (stateTime < 1.0f) {
					myAnimator.enabled = true;
				}
			}
		}
	}
	public override void skipFirst(){
		base.skipFirst ();
		checkAnimeState ();
	}
	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Init(){
		systemStopFlg = (uint)(SYSTEMFLAG.STOP_GMK | SYSTEMFLAG.STOP_GMK_AREA | SYSTEMFLAG.STOP_MAP_SCROLL|SYSTEMFLAG.STOP_POSE| SYSTEMFLAG.STOP_TOP_MESSAGE_CTR);
		//Playerのフラグをチェックして、段階調整（必要に応じてフラグスクリプトが必要）
		seatNo=sys.SeetNametoNo("02Items");
		// The seal flag is looked up by item name on the "02Items" sheet.
		switch (keyType) {
		case SealType.ORIGIN:
			flagNo = sys.getFlagNo (seatNo, "Origin Seal");
			break;
		case SealType.BIRTH:
			flagNo = sys.getFlagNo (seatNo, "Birth Seal");
			break;
		case SealType.LIFE:
			flagNo = sys.getFlagNo (seatNo, "Life Seal");
			break;
		case SealType.DEATH:
			flagNo = sys.getFlagNo (seatNo, "Death Seal");
			break;
		case SealType.REBIRTH:
			flagNo = sys.getFlagNo (seatNo, "Rebirth Seal");
			break;
		}
		if (AwakeFlags.Length > 0) {
			// An empty AwakeFlags array starts in the opening state 2.
			fz = 0;
		} else {
			//本来はこんなことしない
			fz = 2;
		}
		myAnimator = gameObject.GetComponent<Animator> ();
		if (myAnimator == null) {
			// Without an Animator, fz 255 matches no case and firstReset is false, so the lock
			// never touches the animator.
			fz = 255;
			firstReset = false;
		} else {
			firstReset = true;
		}
		updateKeyPosition ();
	}
	//キーポジションと当たり判定補正する内容を一緒にしました
	protected void updateKeyPosition(){
		Vector3 kPos;
		if ((keyPosition == null)) {
			kPos = gameObject.transform.position;
		} else {
			kPos = keyPosition.transform.position;
		}
		keyRect.width = keyWidth;
		keyRect.height = keyHeight;
		// keyRect is centred on keyPosition, or on this object when keyPosition is unset.
		keyRect.center = kPos;
	}
	/// <summary>
	/// リセット
	/// </summary>
	/// <param name="total_reset">If set to <c>true</c> total reset.</param>
	public override void resetActionCharacter(bool total_reset){
		if (total_reset) {
			sys.setEffectFlag (ResetFlags);
		}

		// 初期動作
		if (firstReset) {
			// Only the first reset picks the starting animation from the awake and seal flags;
			// later resets only apply ResetFlags on a total reset.
			firstReset = false;
			if (sys.checkStartFlag (AwakeFlags)) {
				short val = 0;
				if (sys.getFlag (seatNo, flagNo, ref val)) {
					if (val == 0) {
						stateTime = 0.0f;
						myAnimator.enabled = true;
						myAnimator.Play (startState);
						fz = 0;
					} else {
						stateTime = 0.0f;
						myAnimator.enabled = true;
						myAnimator.Play (keyOnState);
						fz = 1;
					}
				} else {
					// A failed seal flag read leaves the lock inert in state 255 with the off
					// animation.
					fz = 255;
					stateTime = 0.0f;
					myAnimator.enabled = true;
					myAnimator.Play (keyOffState);
				}
			} else {
				stateTime = 0.0f;
				myAnimator.enabled = true;
				myAnimator.Play (keyOffState);
				fz = 3;
			}
		}
	}
	/// <summary>
	/// 自分のアクションを行います。
	/// </summary>
	/// <returns><c>true</c> 継続する時、<c>false</c> 停止する時</returns>
	public override bool ActionCharacterFarst(){
		Vector3 plPos;
		short flg = 0;
		bool result = true;
		checkAnimeState ();
		actionPosition = transform.position;
		switch (fz) {
		case 0:
			if (sys.checkStartFlag (AwakeFlags)) {
				if (sys.getFlag (seatNo, flagNo, ref flg)) {
					if (flg != 0) {
						stateTime = 0.0f;
						myAnimator.enabled = true;
						myAnimator.Play (keyOnState);
						fz = 1;
					}
				}
			} else {
				stateTime = 0.0f;
				myAnimator.enabled = true;
				myAnimator.Play (closeState);
				fz = 5;
			}
			break;
		case 1:
			//プレイヤーが何かに捕まっている間は異空間扱いで判定させない
			switch(sys.getPlayer ().getSta ()){
			case NewPlayer.PLAYER_MST.WARP_ACTION:
			case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
			case NewPlayer.PLAYER_MST.GETITEM_J:
			case NewPlayer.PLAYER_MST.GATE:
			case NewPlayer.PLAYER_MST.GETITEM:
				return true;
			}
			//Player状態により分岐
			if (sys.checkStartFlag (AwakeFlags)) {
				//判定オブジェクトに乗っかっているか調査
				if (sys.getFlag (seatNo, flagNo, ref flg)) {
					if (flg != 0) {
						plPos = sys.getPlayer ().gameObject.transform.position;
						// The test point is 10 units above the player's origin. For example, a
						// 20-high keyRect centred at y 100 spans 90 to 110, so a player at y 85
						// tests 95 and is inside.
						plPos.y += 10.0f;
						updateKeyPosition ();
						if (keyRect.Contains (plPos)) {
							stateTime = 0.0f;
							myAnimator.enabled = true;
							myAnimator.Play (actionState);
							fz = 2;
						}
					} else {
						stateTime = 0.0f;
						myAnimator.enabled = true;
						myAnimator.Play (startState);
						fz = 0;
					}
				}
			} else {
				stateTime = 0.0f;
				myAnimator.enabled = true;
				myAnimator.Play (closeState);
				fz = 5;
			}
			break;
		case 2:
			// ActionFlags are applied only after the open animation has fully played.
			if (stateTime >= 1.0f) {
				sys.setEffectFlag (ActionFlags);
				stateTime = 0.0f;
				myAnimator.enabled = true;
				myAnimator.Play (keyOffState);
				fz = 3;
			}
			break;
		case 3:
			// A lock that is off re-arms if AwakeFlags turn true again, then plays resetState and
			// applies ResetFlags when that animation completes.
			if (sys.checkStartFlag (AwakeFlags)) {
				stateTime = 0.0f;
				myAnimator.enabled = true;
				myAnimator.Play (resetState);
				fz = 4;
			}
			break;
		case 4:
			if (stateTime >= 1.0f) {
				sys.setEffectFlag (ResetFlags);
				stateTime = 0.0f;
				myAnimator.enabled = true;
				myAnimator.Play (startState);
				fz = 0;
			}
			break;
		case 5:
			if (stateTime >= 1.0f) {
				stateTime = 0.0f;
				myAnimator.enabled = true;
				myAnimator.Play (keyOffState);
				fz = 3;
			}
			break;
		}
		return result;
	}
    /// <summary>
    /// This override is empty, so the lock registers no hit area.
    /// </summary>
    public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null){
	}
	public override bool ActionCharacterBack() {
		return true;
	}
    public override void Final(){
		myAnimator = null;
		keyPosition=null;
		base.Final ();
	}

    /// <summary>
    /// The empty sound handlers let animation events with these names find a receiver and do
    /// nothing.
    /// </summary>
    public void setSeVol(AnimationEvent anmEv) { }	//音量設定
    public void playSE(string seName) { }
    public void stopSE(string seName) { }
    public void fadeinSe(AnimationEvent anmEv) { }	//フェードイン
    public void fadeoutSe(AnimationEvent anmEv) { }	//フェードアウト
    public void stopAllSe() { }
}
