/*
 * Drives a scene object through a flag-triggered animation cycle. It waits for CheckFlags, plays
 * actionState, applies ActionFlags, holds finishedState until the finish flags clear, then plays
 * resetState, applies ResetFlags and returns to startState. Init picks the stop mask and the
 * starting step, and resetActionCharacter sets the Animator to its start or finished pose. Each
 * frame, Farst handles pause, stop and scene-return before calling ActionCharacterFarst, which
 * advances the cycle on stateTime as sampled by animatorStopCheck. The particle systems in
 * mcParticles are frozen, deactivated and restored alongside the Animator through backUpParticles
 * and recoverParticles, which share particleFinished and particleDuration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using L2Flag;
using L2MobTask;
using L2Task;
using L2Base;


/// <summary>
/// アニメーターを使ったキャラクターの行動を実装します。
/// BGパーツやトラップ、床ギミック、特殊演出などにも対応します。
/// </summary>
public class AnimatorController : MoveCharacterBase
{

	// 動作チェック用フラグ
	[Tooltip("動作チェック用フラグ。TrueになるとactionStateを再生します。")]
	public L2FlagBoxParent[] CheckFlags;
	// アクションフラグ
	[Tooltip("アクションフラグ。actionStateのアニメが終了した後、このフラグを反映させ、finishedStateを再生し終了状態に入ります。")]
	public L2FlagBoxEnd[] ActionFlags;
	// リセットフラグ
	[Tooltip("リセットフラグ。終了状態でfinishFlags(CheckFlags)がfalseになるとresetStateを再生し、終了時にこのフラグを反映させ、startStateを再生し初期状態に戻ります。")]
	public L2FlagBoxEnd[] ResetFlags;

	// 初期状態ステート
	[Tooltip("初期状態のアニメステート名です。")]
	public string startState;
	// アクション状態ステート
	[Tooltip("初期状態でCheckFlagがTrueになった時に再生するアニメステート名です。")]
	public string actionState;
	// 終了状態ステート
	[Tooltip("actionStateが終わった後に再生するアニメステート名です。終了状態のアニメになります。")]
	public string finishedState;
	// リセット状態ステート
	[Tooltip("終了状態でfinishFlags(CheckFlags)がfalseになった時に再生するアニメステート名です。")]
	public string resetState;
	// 終了状態制御フラグ
	[Tooltip("終了状態制御フラグ。終了状態でこのフラグがfalseになるとresetモードに入ります。設定が無い場合はCheckFlagsが代用されます。")]
	public L2FlagBoxParent[] finishFlags;

	[Tooltip("自動終了フラグ。これがTrueだとシーン読み込み時の初期化でもしもCheckFlagsがTrueだとactionStateを飛ばし、アクションフラグ処理も無視して終了状態に移行します。falseだとactionStateに移行します。")]
	public bool autoFinish = true;
	[Tooltip("チェックが入っているとタイムストップ無効。ただし、配下にAnimatorStopperが存在する場合はそちらの設定を優先します。")]
	public bool unstoppable = true;

	// Animation Database
	private Animator myAnimator;
	private int NumOfFlags;
	private int NumOfActions;
	private int NumOfResets;
	/// <summary>
	/// Gates resetActionCharacter. It is true only after Init found an Animator, and the first
	/// reset clears it unless viewTaskFlag is set, so later calls only apply ResetFlags.
	/// </summary>
	private bool firstReset;
	private L2FlagBoxParent[] targetFinish;
	/// <summary>
	/// Last normalizedTime of layer 0 as sampled by animatorStopCheck. Its whole part counts
	/// completed cycles, so 1.0 or more means the current state has played through once. It is
	/// zeroed before each Play so the next sample is treated as a fresh start.
	/// </summary>
	private float stateTime;
	/// <summary>
	/// Loop flag of the sampled state; backUpParticles uses it to decide whether to keep a
	/// particle's duration for later re-simulation.
	/// </summary>
	private bool loopMode;
	/// <summary>
	/// True while backUpParticles(true) has deactivated the particles. It stops a second backup and
	/// tells recoverParticles to reactivate and re-simulate.
	/// </summary>
	private bool particleFinished;
	/// <summary>
	/// Per-particle time to fast-forward on recovery; Init allocates it only when ptclCnt is
	/// positive.
	/// </summary>
	private float[] particleDuration;

	/// <summary>
	/// Samples layer 0 and turns the Animator off when its state is done: a looping state only when
	/// speed is 0, a non-looping one once normalizedTime reaches 1 (e.g. 1.03). A call that begins
	/// with stateTime 0 and a nonzero speed only records the time and returns, so a state just
	/// started by Play is not judged on that call. skipmode goes to backUpParticles and chooses
	/// between deactivating particles or only saving their active flags.
	/// </summary>
	protected void animatorStopCheck(bool skipmode)
	{
		if (myAnimator == null) {
			return;
		}
		if (myAnimator.enabled) {
			if (!myAnimator.isInitialized) {
				return;
			}
			//	アニメ再生中
			bool start_state = (stateTime == 0);
			AnimatorStateInfo animeState = myAnimator.GetCurrentAnimatorStateInfo(0);
			stateTime = animeState.normalizedTime;
			loopMode = animeState.loop;
			bool stop = (myAnimator.speed == 0);
			if (start_state && !stop)
			{
				return;
			}
			if (loopMode)
			{
				if (stop)
				{
					myAnimator.enabled = false;
				}
			}
			else
			{
				if (stateTime >= 1.0f)
				{
					myAnimator.enabled = false;
				}
			}
			if (!myAnimator.enabled)
			{
				//	アニメが終了した
				backUpParticles(skipmode);
			}
		} else {
			//	アニメ停止中
			if (myAnimator.speed != 0) {
				AnimatorStateInfo animeState = myAnimator.GetCurrentAnimatorStateInfo(0);
				loopMode = animeState.loop;
				// E.g. speed restored to 1 after a non-looping state stopped at 0.6 resumes it,
				// while one that ended at 1.0 stays off.
				if (loopMode || stateTime < 1.0f) {
					//	ここでループモードが終わった、もしくはテーブルエラーで終了点を食い込んで永久化していて
					//	アニメフラグオンにしていない。
					myAnimator.enabled = true;
					recoverParticles();
				}
			} else {
				backUpParticles(skipmode);
			}
		}
	}

	/// <summary>
	/// After the base handling, a stop freezes every particle with zero simulation speed. A resume
	/// goes through recoverParticles, which also reactivates particles if backUpParticles had
	/// deactivated them.
	/// </summary>
	public override void stopTask (bool stop)
	{
		base.stopTask (stop);
		if (stop) {
			for (int i = 0; i < ptclCnt; i++) {
				ParticleSystem.MainModule psMain = mcParticles [i].main;
				psMain.simulationSpeed = 0.0f;
			}
		} else {
			recoverParticles ();
		}
	}

	/// <summary>
	/// Turns the Animator off and backs up particles with deactivation, so a later recoverParticles
	/// restores their active flags and fast-forwards the looping ones.
	/// </summary>
	public override void hideSpriteStudio ()
	{
		base.hideSpriteStudio ();
		if (myAnimator != null) {
			myAnimator.enabled = false;
		}
		backUpParticles (true);
	}

	/// <summary>
	/// With activefalse, records for each playing particle how far to re-simulate later: its main
	/// duration when the sampled state loops and it still has live particles, otherwise 0. It then
	/// saves and clears every particle's active flag. Without activefalse, only the active flags
	/// are saved. Once particleFinished is set, calls do nothing until recoverParticles clears it.
	/// </summary>
	protected void backUpParticles(bool activefalse)
	{
		if (particleFinished) {
			return;
		}
		if (activefalse) {
			particleFinished = true;
			for (int i = 0; i < ptclCnt; i++)
			{
				ParticleSystem ptcl = mcParticles [i];
				if (ptcl.isPlaying)
				{
					if (ptcl.particleCount < 1)
					{
						particleDuration[i] = 0.0f;
					}
					else if (loopMode)
					{
						particleDuration[i] = ptcl.main.duration;
					}
					else
					{
						particleDuration[i] = 0.0f;
					}
				}
			}
			if (particleFinished)
			{
				for (int i=0; i<ptclCnt; i++) {
					particlesActiveFlg [i].backUpActiveFlag ();
					particlesActiveFlg [i].setActiveFalse ();
				}
			}
		} else {
			for (int i=0; i<ptclCnt; i++) {
				particlesActiveFlg [i].backUpActiveFlag ();
			}
		}
	}
	/// <summary>
	/// If particles were deactivated, restores speed 1 and each saved active flag, then
	/// fast-forwards qualifying particles by their recorded duration. Simulate with restart true
	/// starts over from zero before advancing, and Play follows if that left a particle stopped.
	/// Otherwise it only resets every simulation speed to 1.
	/// </summary>
	protected void recoverParticles()
	{
		if (particleFinished) {
			particleFinished = false;
			ParticleSystem.MainModule psMain = default(ParticleSystem.MainModule);
			ParticleSystem ptcl;
			for (int i = 0; i < ptclCnt; i++)
			{
				ptcl = mcParticles [i];
				psMain = ptcl.main;
				psMain.simulationSpeed = 1.0f;
				particlesActiveFlg [i].recoverActiveFlag ();
			}
			// Each entry's own playOnAwake setting is tested; with ptclCnt of 0 neither loop
			// runs.
			for (int i = 0; i < ptclCnt; i++)
			{
				ptcl = mcParticles[i];
				if (ptcl.gameObject.activeSelf && ptcl.main.playOnAwake && particlesActiveFlg[i].isMasterParticle() && particleDuration[i] != 0.0f)
				{
					ptcl.Simulate(particleDuration[i], true, true);
					if (!ptcl.isPlaying)
					{
						ptcl.Play(true);
					}
				}
			}
		} else {
			for (int i = 0; i < ptclCnt; i++) {
				ParticleSystem.MainModule psMain = mcParticles [i].main;
				psMain.simulationSpeed = 1.0f;
			}
		}
	}
	/// <summary>
	/// Outside task display mode, checks the Animator in skip mode, so a finished or stopped state
	/// deactivates its particles rather than only saving their flags.
	/// </summary>
	public override void skipFirst()
	{
		base.skipFirst ();
		if ( sys.getSysFlag(SYSTEMFLAG.TASKMODE)==0 ) {
			//	タスク表示モードじゃなかったら
			animatorStopCheck (true);							// チェックフラグが立っていそうなのでチェックをOFFにしている
		}
	}

	//	Animation用初期化ルーチン
	public override void Init()
	{
		// An AnimatorStopper on this object or below supplies the stop mask. Otherwise unstoppable
		// decides only whether TIMESTOP is included; the scroll, pause, menu and shop flags are
		// always included.
		AnimatorStopper stopper = gameObject.GetComponentInChildren<AnimatorStopper> ();
		baseOnScenePosition = true;
		if (stopper == null) {
			//	配下に設定専用コンポーネントがない
			if (unstoppable) {
				//	時間停止無効
				systemStopFlg = (uint)(SYSTEMFLAG.ONSCROLL | SYSTEMFLAG.ONPOUSE | SYSTEMFLAG.MENUOPEN | SYSTEMFLAG.SHOPING);
			} else {
				//	時間停止有効
				systemStopFlg = (uint)(SYSTEMFLAG.ONSCROLL | SYSTEMFLAG.TIMESTOP | SYSTEMFLAG.ONPOUSE | SYSTEMFLAG.MENUOPEN | SYSTEMFLAG.SHOPING);
			}
		} else {
			//	ストップ設定を引き継ぐ
			systemStopFlg = stopper.getStopMask ();
		}
		NumOfFlags = CheckFlags.Length;	//	抜けているフラグが発生時に見つけやすいように名前にNumOfを付けておく
		NumOfActions = ActionFlags.Length;
		NumOfResets = ResetFlags.Length;
		// An empty finishFlags falls back to CheckFlags, so by default the finished pose holds
		// exactly as long as the start flags stay on.
		if (finishFlags.Length > 0) {
			targetFinish = finishFlags;
		} else {
			targetFinish = CheckFlags;
		}
		myAnimator = gameObject.GetComponent<Animator> ();
		// Without an Animator, 255 sends ActionCharacterFarst to its default branch every frame,
		// and firstReset stays false so resetActionCharacter never touches the missing Animator.
		if (myAnimator == null)
		{
			fz = 255;	//	PauseStateへ
			firstReset = false;
		}
		else
		{
			// アニメフラグの初期状態処理
			firstReset = true;
			// resetActionCharacter overwrites this choice whenever it runs with firstReset set.
			if (NumOfFlags > 0)
			{
				fz = 0;	//	WaitingFlagStateへ
			}
			else
			{
				fz = 1;	//	ActionStateへ
			}
		}
		if (ptclCnt > 0) {
			particleDuration = new float[ptclCnt];
		}
		ptclControll = false;		// animater側で直接パーティクルを制御・保管するのでこのコンポーネントではバックアップしない
		// Outside task running mode the starting pose is applied right here; otherwise no pose is
		// set in Init.
		if (!sys.getTaskRuningMode ())
		{
			resetActionCharacter (false);
		}
	}
	/// <summary>
	/// A total reset first applies ResetFlags. Then, on the first reset (or on every reset while
	/// viewTaskFlag is set), the pose follows the finish flags. If they are on and autoFinish is
	/// set, it jumps to finishedState and step 3. If they are on and autoFinish is clear, it plays
	/// startState and goes to step 1 so the action still runs. If they are off, it plays startState
	/// and waits at step 0. Play with layer -1 and time 0 starts the named state from its
	/// beginning.
	/// </summary>
	public override void resetActionCharacter(bool total_reset)
	{
		//	リトライ時のリセット
		if (total_reset)
		{
			// エフェクトフラグのリセット
			sys.setEffectFlag(ResetFlags);
		}
		// アニメフラグの処理フラグリセット
		if (firstReset)
		{
			if (!viewTaskFlag) {
				firstReset = false;
			}
			// アニメフラグの初期状態処理
			stateTime = 0.0f;
			// Particles deactivated earlier are brought back before the pose is chosen, and the
			// zeroed stateTime marks a fresh start for animatorStopCheck.
			recoverParticles ();
			if (targetFinish.Length > 0 && sys.checkStartFlag (targetFinish)) {
				//	アニメーションの終了位置に合われる
				//	targetFinishが設定されていない時にはCheckFlagsで判定する
				if (autoFinish) {
					//	終了処理を入れる
					if (finishedState != string.Empty) {
						myAnimator.enabled = true;
						myAnimator.Play (finishedState, -1, 0.0f);
					}
					loopMode = true;
					fz = 3;	//	ActionFinshedStateへ
				} else {
					//	開始姿勢に合わせる
					if (startState != string.Empty) {
						myAnimator.enabled = true;
						myAnimator.Play (startState, -1, 0.0f);
					}
					loopMode = true;
					fz = 1;	//	ActionStateへ
				}
			} else {
				//	普通に停止
				if (startState != string.Empty) {
					myAnimator.enabled = true;
					myAnimator.Play (startState, -1, 0.0f);
				}
				loopMode = true;
				fz = 0;	//	WaitingFlagStateへ
			}
		}
	}
	// 前処理（必要なら継承クラスの処理に追加でオーバーライドして下さい。落下死とかの座標チェックはこちらは出来ません。）
	public override bool Farst()
	{
		// 被ダメージ系クリア
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;
		// Every early return in this method yields true; false can only come from
		// ActionCharacterFarst, which in this class always returns true.
		L2SystemCore core = sys.getL2SystemCore ();
		if (!core.isBGScrollerInited ())
		{
			//	相手側の初期化が終わってない。
			return true;
		}
		// イベント無し時の初期化
		if (numAnimes > 0)
		{
			//	スプライトスタジオのエリアチェック処理
			checkSpriteStudioRenderArea ();
		}
		// 一時停止中は何もしない ----------------------------------------------
		if ((eventActiveFlg & 4)!=0 && (eventActiveFlg & 8)==0) {
			return true;
		}
		// controllRequire is false while the event camera mode flag is on; the stop flags are then
		// ignored and the off-view deferral below does not apply.
		bool controllRequire = !getL2Core ().ScrollSystem.EventCameraModeFlag;
		//	カメラ演出がOFFでないとき、ストップ信号で処理を停止する
		if ( controllRequire && sys.checkSysFlag ((SYSTEMFLAG)systemStopFlg) !=0 ) {
			// The first stopped frame records each SSContainers entry's pause state, unless bit 4
			// or hitstop is set. The restore below then leaves containers that were already paused
			// still paused.
			if (!flgStopMode) {
				flgStopMode = true;
				//	停止時の処理
				if ((eventActiveFlg & 4) == 0 && !hitstopFlg) {
					//	ひとたびアニメーションが停止中
					for (int i = 0; i < numAnimes; i++) {
						SSContPauseFlg [i] = SSContainers [i].isAnimePause ();
					}
				}
			}
			// Repeated on every stopped frame: playing particles get zero speed and every
			// container is paused again.
			for (int i = 0; i < ptclCnt; i++) {
				if (mcParticles [i].isPlaying) {
					ParticleSystem.MainModule psMain = mcParticles [i].main;
					psMain.simulationSpeed = 0.0f;
				}
			}
			for (int i = 0; i < numAnimes; i++) {
				SSContainers [i].pauseAnime (true);
			}
			return true;
		} else if(flgStopMode) {
			//	再稼働処理
			flgStopMode = false;
			if ((eventActiveFlg & 4) == 0) {
				// Containers return to the pause state captured at the stop, then particles with
				// playOnAwake get their speed from particlesSpdList while the others are cleared.
				if (!hitstopFlg) {
					//	アニメーション停止をしてなかった場合は再稼働させる
					for (int i = 0; i < numAnimes; i++) {
						SSContainers [i].pauseAnime (SSContPauseFlg [i]);
					}
				}
				ParticleSystem.MainModule psMain = default(ParticleSystem.MainModule);
				for (int i = 0; i < ptclCnt; i++) {
					psMain = mcParticles[i].main;
					if (psMain.playOnAwake) {
						psMain.simulationSpeed = particlesSpdList[i];
					} else {
						mcParticles[i].Clear ();
					}
				}
			}
		}
		// 各種モード処理前の通常初期化 ------------------------------------
		currentView = core.ScrollSystem.getCurrentView();
		somethingHit = false;
		// シーン戻り復帰中の処理 --------------------------------------------
		if ((eventActiveFlg & 10)!=0 && recoveryObj.recoveryAction()) {
			// 画面が止まっていない
			if (currentView.Room.Scrolling) {
				// Mask 10 tests bits 2 and 8. While the current view is scrolling in this object's
				// room, the position is reset and the frame runs normally. Otherwise 247 clears
				// bit 8, and farstSkip follows bit 4.
				if (currentView.Room.Equals (myView.Room)) {
					// 通常の処理で描画する
					farstSkip = false;
					resetMoveCharacter (true);
				} else {
					// 残りフレームは捨てて復帰動作にもっていく
					eventActiveFlg &= 247;
					//	復帰でPENDNに入るのをなくしたら、PENDNと投げ捨て判定するのもやめる
					if ((eventActiveFlg & 4) != 0) {
						//	残りフレームの移動処理を飛ばす
						farstSkip = true;
					} else {
						farstSkip = false;
					}
				}
			} else {
				// そもそも復帰してないからリセットした座標を使う
				eventActiveFlg &= 247;
				//	復帰でPENDNに入るのをなくしたら、PENDNと投げ捨て判定するのもやめる
				if ((eventActiveFlg & 4) != 0) {
					farstSkip = true;
				} else {
					farstSkip = false;
				}
			}
		}
		// -----------------------------------------------------------------
		if ((eventActiveFlg & 6)!=0 
			|| (viewTaskFlag && controllRequire && (currentView==null || !currentView.Room.Equals(myView.Room)))) {
			//	全画面演出中 or 画面外にいて視点タスクフラグが立っていたら、処理を後回しにする
			return true;
		}
		// Mask 6 above tests bits 2 and 4, and deferred frames return before the cycle advances.
		// With baseOnScenePosition set, which Init does, the scene position stands and
		// setActionPositionToTransformPosition is skipped.
		if (ActionCharacterFarst ()) {
			if (baseOnScenePosition) {
				//	シーン上の座標で確定する
				return true;
			} else {
				setActionPositionToTransformPosition ();
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Samples the Animator first so stateTime is current, then advances the cycle by at most one
	/// step. Step 0 waits for CheckFlags. Step 1 starts actionState, or applies ActionFlags at once
	/// when it is empty. Step 2 waits for stateTime to reach 1. Step 3 holds until the finish flags
	/// clear. Step 4 waits for resetState to end. Steps 3 and 4 go back to 0 after applying
	/// ResetFlags and starting startState. Other values do nothing.
	/// </summary>
	public override bool ActionCharacterFarst()
	{
		bool fz_farst = true;
		animatorStopCheck (false);					// 途中でパーティクルが止まって状態がおかしくならないかチェック
		// Cleared right after sampling, so a backUpParticles call made outside animatorStopCheck
		// before the next sample treats the state as non-looping and records duration 0.
		loopMode = false;

		switch (fz)
		{
			
		case 0:		// [0]WaitingFlagStateへ
			if (sys.checkStartFlag(CheckFlags))
			{		// 起動フラグをチェック
				fz = 1;				//	ActionStateへ
			}
			break;
			
		case 1:					// ActionState
			if (actionState != string.Empty) {
				myAnimator.enabled = true;
				// The next animatorStopCheck only records time for this fresh state, and step 2
				// then waits for normalizedTime to reach 1. For a looping action state that is the
				// end of its first cycle, since normalizedTime keeps counting up across loops.
				stateTime = 0.0f;
				recoverParticles ();
				myAnimator.Play (actionState);
				fz = 2;
			} else {
				// アクション実行処理を一発で済ませる
				sys.setEffectFlag(ActionFlags);
				fz = 3;					// ActionFinishedStateへ
			}
			break;
			
		case 2:					// アクション実行中のアニメーション監視
			if (stateTime >= 1.0f)
			{
				// アニメが終了した
				sys.setEffectFlag(ActionFlags);
				if (finishedState != string.Empty) {
					myAnimator.enabled = true;
					stateTime = 0.0f;
					recoverParticles();
					myAnimator.Play(finishedState);
				}
				fz = 3;			// ActionFinishedStateへ
			}
			break;
			
		case 3:					// アニメーション終了時のリセット
			// With an empty resetState, the return to step 0 happens within this same call.
			if (! sys.checkStartFlag(targetFinish))				// 起動フラグをチェック
			{		
				if (resetState != string.Empty) {
					myAnimator.enabled = true;
					stateTime = 0.0f;
					recoverParticles();
					myAnimator.Play(resetState);
					fz = 4;
				} else
				{
					sys.setEffectFlag(ResetFlags);
					if (startState != string.Empty) {
						myAnimator.enabled = true;
						stateTime = 0.0f;
						recoverParticles();
						myAnimator.Play(startState);
					}
					fz = 0;
				}
			}
			break;
			
		case 4:					// アニメーション実行中のアニメーション監視
			if (stateTime >= 1.0f)
			{
				// アニメが終了した
				sys.setEffectFlag(ResetFlags);
				if (startState != string.Empty) {
					myAnimator.enabled = true;
					stateTime = 0.0f;
					recoverParticles();
					myAnimator.Play(startState);
				}
				fz = 0;			// WaitingFlagStateへ、永久ループ
			}
			break;
			
		default:
			return fz_farst;
		}

		return fz_farst;
	}

	//	spark機能対応用の当たり設定を行う関数ですが、サンプルの動作では使用できません
	public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null) {
		//	サンプルではダミー
	}

	public override bool ActionCharacterBack()
	{
		return true;
	}

	public override void Final()
	{
		myAnimator = null;
		base.Final();
	}

	// アニメイベント用
	public void setSeVol(AnimationEvent anmEv) {
	}
	/// <summary>
	/// Empty receivers. Unity reports an error for an animation event whose function has no
	/// receiver on the object, and AnimatorSEManager and AnimatorScreenShaker carry working
	/// versions of several of these names.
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
	}
	public void startScreenShake(int prmId) {
	}
}
