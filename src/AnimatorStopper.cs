/*
 * Pauses and resumes an object's Animator as a scene task checked each frame, along with its child
 * particle systems when no MoveCharacterBase on it or below handles them. makeStopMask builds the
 * system flag mask from the public toggles once, either from Init or earlier through getStopMask,
 * which AnimatorController.Init reads. Farst stops when a masked flag is on, or, with view checks
 * enabled, when the current view or room differs from the object's own. It restarts when both
 * clear. While stopped, the Animator speed is forced to 0 each frame and the last nonzero speed is
 * kept for the restart.
 */
using UnityEngine;
using L2Flag;
using L2Task;
using L2Base;
using L2MobTask;

public class AnimatorStopper : L2TaskSystemBase
{
	public bool ScrollStop = true;
	public bool TimeStop = true;
	public bool EventStop = true;
	public bool PauseStop = true;
	public bool MenuStop = true;
	public bool ShopStop = true;
	public bool ViewOutStop;
	public bool RoomOutStop;
	[Tooltip("パーティクルの制御を行うかどうか。デフォルトはON。敵キャラ系はParticleを制御するがAnimatorを制御しないので同時に持つと機能がかぶるためOFFにします。（例：ツボ）")]
	public bool	particleControlActive = true;
	public float	InitSpeed = 1.0f;

	private bool	maskInitRequire = true;
	private Animator myAnimator;
	private ParticleSystem[] myParticle;
	private bool[] ptclFlg;
	private int ptclCnt;
	private int sta;
	private L2SystemCore sysCore;
	private SYSTEMFLAG stopMask;
	private float tmpSpeed;
	private float animeSpeed;
	private bool vchk_flg;
	private ViewProperty myView;
	private bool animeOn;

	// Use this for initialization
	void Start()
	{
		sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		sys.setSceneTask(this, 99, true);
		myView = sysCore.ScrollSystem.roomSetter.getCurrentView(transform.position.x,transform.position.y);

		AnimatorController parent_animator = GetComponent<AnimatorController> ();
		// With the AnimatorController's startAreaMode at 0, leaving the room always stops the
		// object, and leaving the view does too unless its starting room scrolls. A
		// StepAnimationController with mode 0 gets the same settings.
		if (parent_animator != null && (int)parent_animator.startAreaMode == 0) {
			RoomOutStop = true;
			if (myView != null && myView.Room.Scrolling) {
				ViewOutStop = false;
			} else {
				ViewOutStop = true;
			}
		} else {
			StepAnimationController step_animator = GetComponent<StepAnimationController> ();

			if (step_animator != null && (int)step_animator.startAreaMode == 0) {
				RoomOutStop = true;
				if (myView != null && myView.Room.Scrolling) {
					ViewOutStop = false;
				} else {
					ViewOutStop = true;
				}
			}
		}

		vchk_flg = ViewOutStop || RoomOutStop;

		// GetComponentInChildren also finds this object's own components, so an AnimatorController
		// on the same object turns particle control off and leaves the particles to it.
		if (particleControlActive) {
			//	パーティクル制御が稼働していたら
			particleControlActive = false;
			//	配下にAnimationControllerが存在している場合はそちらが制御するので切る
			if (GetComponentInChildren<MoveCharacterBase> () == null) {
				particleControlActive = true;
			}
		}
	}
	//	ここをコンポーネントのawakeのタイミングに回すと先にInitが拾われるから回せない
	public uint getStopMask() {
		makeStopMask ();
		return (uint)stopMask;
	}

	/// <summary>
	/// Runs once. With neither an Animator nor any controlled particle, sta 255 makes Farst do
	/// nothing. Otherwise each enabled toggle adds its flag and the Animator starts at InitSpeed.
	/// </summary>
	private void makeStopMask() {
		if (maskInitRequire) {
			maskInitRequire = false;
			myAnimator = gameObject.GetComponent<Animator>();
			animeOn = (myAnimator != null);
			//	コンポーネントがアサインされていないならインスタンスが確定した段階でストップする。又はパーティクル制御フラグが立っていないか
			if (particleControlActive) {
				myParticle = gameObject.GetComponentsInChildren<ParticleSystem>();
				ptclCnt = myParticle.Length;
				if (ptclCnt > 0) {
					ptclFlg = new bool[ptclCnt];
				}
			} else {
				ptclCnt = 0;
			}
			//	いずれかが働いている必要がある。
			if  (!animeOn && ptclCnt == 0) {
				sta = 255;
				stopMask = 0;
			} else {
				//	ストップタイミングの判定マスクを決める
				sta = 0;
				stopMask = 0;
				if (ScrollStop)
					stopMask |= SYSTEMFLAG.ONSCROLL;
				if (TimeStop)
					stopMask |= SYSTEMFLAG.TIMESTOP;
				if (EventStop)
					stopMask |= SYSTEMFLAG.DRAMATEJI;
				if (PauseStop)
					stopMask |= SYSTEMFLAG.ONPOUSE;
				if (MenuStop)
					stopMask |= SYSTEMFLAG.MENUOPEN;
				if (ShopStop)
					stopMask |= SYSTEMFLAG.SHOPING;
				if (animeOn) {
					myAnimator.updateMode = AnimatorUpdateMode.Normal;
					animeSpeed = InitSpeed;
					tmpSpeed = InitSpeed;
					myAnimator.speed = animeSpeed;
				}
			}
		}
	}
	
	//	タスクチェックの前に動作する。
	public override void Init() {
		makeStopMask ();
	}
	//	アニメーターを停止させる
	private void stopAnimator() {
		// tmpSpeed keeps the running speed for restartAnimator, and ptclFlg marks the particles
		// that were playing so only those are played again. The loop stops at the first destroyed
		// particle.
		if (animeOn) {
			tmpSpeed = animeSpeed;
			myAnimator.speed = animeSpeed = 0.0f;
		}
		for (int i = 0; i < ptclCnt; i++)
		{
			if (myParticle[i] == null)	//	パーティクル破棄対策
				break;
			if (myParticle[i].isPlaying)
			{
				ptclFlg[i] = true;
				myParticle[i].Pause(true);
			}
			else
			{
				ptclFlg[i] = false;
			}
		}
		sta = 1;
	}
	//	アニメーターの動きを再開させる
	private void restartAnimator() {
		// A nonzero speed set on the Animator since the last frame wins over the saved one; e.g.
		// saved 1.0 but speed now 0.5 restarts at 0.5.
		if (animeOn) {
			if (myAnimator.speed != 0) {
				tmpSpeed = myAnimator.speed;
			}
			animeSpeed = tmpSpeed;
			myAnimator.speed = animeSpeed;
		}
		for (int i = 0; i < ptclCnt; i++)
		{
			if (ptclFlg[i] && myParticle[i] != null)
			{
				myParticle[i].Play(true);
			}
			ptclFlg[i] = false;
		}
		sta = 0;
	}
	//	タスク監視
	public override bool Farst() {
		bool fz_farst = true;
		// Without a view found at Start, the object is never stopped.
		if (myView == null) {
			return fz_farst;
		}
		switch (sta) {
		case 0:
			if (sys.checkSysFlag (stopMask) > 0) {
				//	ストップ
				stopAnimator ();
			} else if (vchk_flg) {
				ViewProperty view = sysCore.ScrollSystem.getCurrentView ();
				if (view != null) {
					if (RoomOutStop && myView.Room != view.Room) {
						stopAnimator ();
					} else if (ViewOutStop && myView != view) {
						stopAnimator ();
					}
				}
			}
			break;
		case 1:
			if (sys.checkSysFlag (stopMask) == 0) {
				//	ストップ解除
				if (vchk_flg) {
					// Restarting also needs the object back in its own view when ViewOutStop is
					// set, or else in its own room. With no current view, it stays stopped.
					ViewProperty view = sysCore.ScrollSystem.getCurrentView ();
					if (view != null) {
						if (ViewOutStop) {
							if (myView == view) {
								restartAnimator ();
							}
						} else {
							if (myView.Room == view.Room) {
								restartAnimator ();
							}
						}
					}
				} else {
					//	通常再稼働
					restartAnimator ();
				}
			} else {
				//	operateSpeedがゼロじゃない時だけ記憶	ストップ要求が出ていても値が0ならバックアップしない
				if (animeOn && myAnimator.speed != 0) {
					tmpSpeed = myAnimator.speed;
				}
			}
			break;
		default:
			return fz_farst;
		}

		// Applied on every handled frame, so while stopped, any speed set elsewhere is put back to
		// 0 after case 1 has saved it if it was nonzero.
		if (animeOn) {
			myAnimator.speed = animeSpeed;
		}
		return fz_farst;
	}
	//	当たり判定なのでダミー
	public override void Hit() {
	}
	//	別の何かの終了待ちだから不要
	public override bool Back() {
		return true;
	}
	//	けつ
	public override void Final() {
		myAnimator = null;
		myParticle = null;
		sysCore = null;
		myView = null;
	}
	//	動作を監視しているので一時停止情報は不要
	public override void pause(int level)
	{
	}
	// サウンド処理（multiStateアニメーターはサウンドを生成しない。）
	public void setSeVol(AnimationEvent anmEv) {
	}
	/// <summary>
	/// Empty animation event receivers, as in AnimatorController.
	/// </summary>
	public void playSE(string seName) {
	}
	public void stopSE(string seName) {
	}
	public void fadeinSe(AnimationEvent anmEv) {
	}
	public void fadeoutSe(AnimationEvent anmEv) {
	}
	public void stopAllSe() {
		//	なにもしない
	}
	public void startScreenShake(int prmId) {
		//	なにもできない
	}
}
