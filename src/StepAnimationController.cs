/*
 * Steps an Animator through a list of flag-driven steps. Each step has a waiting state, a forward
 * clip played when nextFlag holds, and a backward clip played when stateFlag drops. Farst runs the
 * shared stop, recovery and room checks and then ActionCharacterFarst, where fz is 0 while
 * waiting, 1 during the forward clip and 2 during the backward clip. checkAnimeState disables the
 * Animator once a non-looping clip ends, and the stateTime it records ends phases 1 and 2 through
 * nextState or prevState.
 */
using L2Base;
using L2Flag;
using UnityEngine;

public class StepAnimationController : L2MobTask.MoveCharacterBase {

  [System.Serializable]
  public class AnimationStep {

    [Tooltip("ステート用フラグ。Trueの間 waitingState を再生します。falseになると backAnimeStateを再生し、前のステップに戻ります。")]
    public L2Flag.L2FlagBoxParent[] stateFlag;

    [Tooltip("ステート移動用フラグ。Trueになると nextAnimeState を再生し、次のステップへ進みます。")]
    public L2Flag.L2FlagBoxParent[] nextFlag;

    [Tooltip("アニメーションステップが進んだ時（nextAnimeStateの終わった時）反映されるフラグです。")]
    public L2Flag.L2FlagBoxEnd[] nextActionFlag;

    [Tooltip("アニメーションステップが戻った時（backAnimeStateの終わった時）反映されるフラグです。")]
    public L2Flag.L2FlagBoxEnd[] backActionFlag;

    [Tooltip("このステップの待ち状態アニメです。")]
    public string waitingState;

    [Tooltip("ステップが次に進む時の移行アニメです。")]
    public string nextAnimeState;

    [Tooltip("ステップが前に戻る時の移行アニメです。")]
    public string backAnimeState;
  }

  [Tooltip("アニメーションステップ。幾つでも増やせますが、順番にしか進みません。")]
  public AnimationStep[] animeSteps;

  int animeCnt;
  int nowAnime;
  bool firstReset;
  Animator myAnime;
  float stateTime;
  bool loopMode;

  [Space]
  [Tooltip("これが0以上だと最後のステートのnextFlagが成立した場合、nextAnimeStateを実行して指定したステートに戻ります。0未満だと最後のNextは成立しても何もしません。")]
  public int endLoopTarget = -1;

  [Tooltip("これが0以上だと最初（0）のステートのstateFlagがfalseになった場合、backAnimeStateを再生して指定したステートに飛びます。0未満だとfalseになっても何もしません。")]
  public int zeroLoopTarget = -1;

  /// <summary>
  /// stateTime 0 marks a clip just started with Play, so the first read afterwards only records
  /// time and loop mode and never disables the Animator. Disabling it holds the last frame and
  /// backs up particle active flags. The Animator is re-enabled only while speed is non-zero and
  /// the clip either loops or has not finished.
  /// </summary>
  protected void checkAnimeState () {
    if (myAnime.enabled) {
      if (myAnime.isInitialized) {
        bool noInitFlg = (stateTime==0.0f);
        AnimatorStateInfo sinfo = myAnime.GetCurrentAnimatorStateInfo(0);
        stateTime = sinfo.normalizedTime;
        loopMode = sinfo.loop;
        if (noInitFlg) return;
        if (!loopMode && stateTime >= 1.0f) {
          myAnime.enabled = false;
          setParticleState();
        } else if (myAnime.speed == 0.0f) {
          myAnime.enabled = false;
          setParticleState();
        }
      }
    } else if (myAnime.speed!= 0.0f) {
      if (loopMode || stateTime<1f) {
        myAnime.enabled = true;
      }
    }
  }

  public override void skipFirst() {
    base.skipFirst();
    checkAnimeState();
  }

  void setParticleState() {
    for (int p = 0; p < ptclCnt; p++) {
      particlesActiveFlg[p].backUpActiveFlag();
    }
  }

  public override bool ActionCharacterBack() {
    return true;
  }

  /// <summary>
  /// Raises the finished step's nextActionFlag and plays the new step's waiting state. Past the
  /// last step with a negative endLoopTarget, it stays on the last step and raises nothing.
  /// Otherwise it wraps: with 3 steps and endLoopTarget 0, it goes from step 2 to step 0 and raises
  /// step 2's flag.
  /// </summary>
  void nextState () {
    AnimationStep step = animeSteps[nowAnime];
    nowAnime++;
    if (nowAnime >= animeSteps.Length) {
      if (endLoopTarget < 0) {
        nowAnime = animeCnt - 1;
        fz = 0;
        return;
      }
      nowAnime = endLoopTarget;
    }
    sys.setEffectFlag(step.nextActionFlag);
    step = animeSteps[nowAnime];
    stateTime = 0.0f;
    myAnime.enabled = true;
    myAnime.Play(step.waitingState);
    fz = 0;
  }

  /// <summary>
  /// Mirrors nextState using backActionFlag. Below step 0 it stays at step 0 unless zeroLoopTarget
  /// is set; for example, zeroLoopTarget 2 jumps from step 0 to step 2.
  /// </summary>
  void prevState () {
    AnimationStep step = animeSteps[nowAnime];
    nowAnime--;
    if (nowAnime < 0) {
      if (zeroLoopTarget < 0) {
        nowAnime = 0;
        fz = 0;
        return;
      }
      nowAnime = zeroLoopTarget;
    }
    sys.setEffectFlag(step.backActionFlag);
    step = animeSteps[nowAnime];
    stateTime = 0.0f;
    myAnime.enabled = true;
    myAnime.Play(step.waitingState);
    fz = 0;
  }

  #region ストップ時の処理

  /** ストップ状態を変更します。 */
  public override void stopTask (bool stop) {
    base.stopTask(stop);
    // Stopping freezes every particle system at speed 0 and backs up the active flags. Resuming
    // sets speed 1 and restarts only active play-on-awake systems that are not already playing.
    if (stop) {
      for (int p = 0; p < ptclCnt; p++) {
        ParticleSystem.MainModule main = mcParticles[p].main;
        main.simulationSpeed = 0.0f;
      }
      setParticleState();
    } else {
      for (int p = 0; p < ptclCnt; p++) {
        ParticleSystem mptcl = mcParticles[p];
        ParticleSystem.MainModule main = mptcl.main;
        main.simulationSpeed = 1.0f;
        if (mptcl.gameObject.activeSelf && main.playOnAwake && !mptcl.isPlaying) {
          mptcl.Play();
        }
      }
    }
  }
  #endregion

  public override bool Farst () {

    // Hit totals are cleared before any early return, so they stay zero on frames where the step
    // logic is skipped.
    totalDmg = 0;
    totalHit = 0;
    totalGuard = 0;
    totalShield = 0;
    hitResCount = 0;

    L2SystemCore core = sys.getL2SystemCore();
    if (!core.isBGScrollerInited()) return true;

    if (numAnimes > 0) {
      checkSpriteStudioRenderArea();
    }

    // ストップと移動の先行判定
    if ((eventActiveFlg & EVENT_FLG_WAIT) != 0 && (eventActiveFlg & EVENT_FLG_DEAD) == 0) {
      // Event-moving objects that are not in EVENT_FLG_DEAD skip the stop handling and the step logic
      // for this frame.
      return true;
    }

    bool nonCameraActionMode = !(getL2Core().ScrollSystem.EventCameraModeFlag);
    // During a system stop outside event camera mode, the SSContainers animations are paused,
    // playing particles are marked and frozen, and the step logic is skipped. Their prior pause
    // states are captured only once, on entering the stop.
    if (nonCameraActionMode && sys.checkSysFlag((SYSTEMFLAG)systemStopFlg)!=0) {

      if (!flgStopMode) {  // ストップ開始時に一度だけ実行
        flgStopMode = true;
        if ((eventActiveFlg & EVENT_FLG_WAIT) == 0 && !hitstopFlg) {
          for (int sn = 0; sn < numAnimes; sn++) {
            SSContPauseFlg[sn] = SSContainers[sn].isAnimePause();
          }
        }
      }

      for (int p = 0; p < ptclCnt; p++) {
        if (mcParticles[p].isPlaying) {
          particlesPlayFlg[p] = true;
          ParticleSystem.MainModule main = mcParticles[p].main;
          main.simulationSpeed = 0.0f;
        }
      }

      for (int sn = 0; sn < numAnimes; sn++) {
        SSContainers[sn].pauseAnime(true);
      }
      return true;

    } else if (flgStopMode) {
      flgStopMode = false;  // 復帰時に一度だけ実行
      if ((eventActiveFlg & EVENT_FLG_WAIT) == 0 ) {
        if (!hitstopFlg) {
          for (int sn = 0; sn < numAnimes; sn++) {
            SSContainers[sn].pauseAnime(SSContPauseFlg[sn]);
          }
        }
        for (int p = 0; p < ptclCnt; p++) {
          if (particlesPlayFlg[p]) {
            ParticleSystem.MainModule main = mcParticles[p].main;
            main.simulationSpeed = particlesSpdList[p];
          } else {
            mcParticles[p].Stop(true);
            mcParticles[p].Clear(true);
          }
        }
      }
    }

    // 視点移動判定
    currentView = core.ScrollSystem.getCurrentView();
    somethingHit = false;
    // When recovery fires for a waiting or dead object, the object is fully reset if its room is
    // the current scrolling room. Otherwise its dead bit is cleared and farstSkip follows the wait
    // bit.
    if (((eventActiveFlg & (EVENT_FLG_WAIT | EVENT_FLG_DEAD)) != 0) && recoveryObj.recoveryAction()) {
      if (currentView.Room.Scrolling) {
        if (currentView.Room.Equals(myView.Room)) {
          farstSkip = false;
          resetMoveCharacter(true);
        } else {
          // Clears only the EVENT_FLG_DEAD bit. The cast keeps the result within the byte-sized flag
          // field.
          eventActiveFlg &= unchecked((byte)~(EVENT_FLG_DEAD));
          if ((eventActiveFlg & EVENT_FLG_WAIT)!=0 ) {
            farstSkip = true;
          } else {
            farstSkip = false;
          }
        }
      } else {
        eventActiveFlg &= unchecked((byte)~(EVENT_FLG_DEAD));
        if ((eventActiveFlg & EVENT_FLG_WAIT) != 0 ) {
          farstSkip = true;
        } else {
          farstSkip = false;
        }
      }
    }
    // Waiting or out objects skip the step logic, as do view-bound tasks outside camera mode whose
    // room is not the current one.
    if (((eventActiveFlg & (EVENT_FLG_WAIT | EVENT_FLG_OUT)) != 0) 
        || (viewTaskFlag && nonCameraActionMode 
              && (currentView == null || !currentView.Room.Equals(myView.Room)))) {
      return true;
    }

    if (ActionCharacterFarst()) {
      if (baseOnScenePosition) {
        return true;
      }
      setActionPositionToTransformPosition();
      return true;
    }

    return false;
  }

  public override bool ActionCharacterFarst () {
    // Time is read before the switch, so phases 1 and 2 see this frame's normalized time; each
    // ends once that time reaches 1.
    checkAnimeState();
    switch (fz) {
    case 0:
        AnimationStep step = animeSteps[nowAnime];
        // nextFlag is tested first and only when it has entries, so an empty nextFlag never
        // advances, and a step whose flags both hold moves forward. Past the last step (with no
        // endLoopTarget) or before step 0 (with no zeroLoopTarget) nothing is played.
        if (step.nextFlag.Length>0 && (nowAnime < animeCnt - 1 || endLoopTarget >= 0) && sys.checkStartFlag(step.nextFlag)) {
          // An empty transition name skips the clip and changes step at once.
          if (step.nextAnimeState.Equals(string.Empty)) {
            nextState();
          } else {
            stateTime = 0.0f;
            myAnime.enabled = true;
            myAnime.Play(step.nextAnimeState);
            fz = 1;
          }
        } else if ((nowAnime > 0 || zeroLoopTarget >= 0) && !sys.checkStartFlag(step.stateFlag)) {
          if (step.backAnimeState.Equals(string.Empty)) {
            prevState();
          } else {
            stateTime = 0.0f;
            myAnime.enabled = true;
            myAnime.Play(step.backAnimeState);
            fz = 2;
          }
        }
      break;

    case 1:
      if (stateTime >= 1f) {
        nextState();
      }
      break;

    case 2:
      if (stateTime >= 1f) {
        prevState();
      }
      break;
    }
    return true;
  }

  public override void Init () {
    baseOnScenePosition = true;
    firstReset = true;
    animeCnt = animeSteps.Length;

    myAnime = GetComponent<Animator>();
    if (myAnime==null) myAnime = GetComponentInChildren<Animator>();

    // Out-of-range loop targets are clamped: zeroLoopTarget to the last step and endLoopTarget to
    // -1. For example, with 3 steps a zeroLoopTarget of 5 becomes 2.
    if (zeroLoopTarget >= animeCnt) zeroLoopTarget = animeCnt - 1;
    if (endLoopTarget >= animeCnt) endLoopTarget = -1;
    ptclControll = false;
    resetActionCharacter(true);
  }

  public override void resetActionCharacter (bool total_reset) {
    // The first reset scans from the last step to the first and plays the waiting state of the
    // highest step whose stateFlag holds, falling back to step 0. Later resets only restore
    // particle active flags and restart marked particles, prewarming flagged ones by simulating
    // one duration.
    if (firstReset) {
      firstReset = false;
      loopMode = false;
      nowAnime = -1;
      for(int a=animeCnt; a > 0; a--) {
        AnimationStep step = animeSteps[a-1];
        if (sys.checkStartFlag(step.stateFlag)) {
          nowAnime = a - 1;
          stateTime = 0.0f;
          myAnime.enabled = true;
          myAnime.Play(step.waitingState);
          break;
        }
      }
      if (nowAnime < 0) {
        nowAnime = 0;
        stateTime = 0.0f;
        myAnime.enabled = true;
        myAnime.Play(animeSteps[0].waitingState);
      }
      fz = 0;
    } else {
      for (int p = 0; p < ptclCnt; p++) {
        particlesActiveFlg[p].recoverActiveFlag();
        ParticleSystem tppt = mcParticles[p];
        if (tppt.gameObject.activeSelf && particlesPlayFlg[p]) {
          if (particlesPreWarmFlg[p]) {
            ParticleSystem.MainModule main = tppt.main;
            main.simulationSpeed = particlesSpdList[p];
            tppt.Simulate(main.duration);
          }
          if (!tppt.isPlaying) {
            tppt.Play();
          }
        }
      }
    }
  }

  #region SE管理
  /// <summary>
  /// These animation event targets have empty bodies, so events that call them do nothing.
  /// </summary>
  public void setSeVol (AnimationEvent anmEv) {
  }

  public void playSE (string seName) {
  }

  public void stopSE (string seName) {
  }

  public void fadeinSe (AnimationEvent anmEv) {
  }

  public void fadeoutSe (AnimationEvent anmEv) {
  }

  public void stopAllSe () {
  }
  #endregion
}
