/*
 * Spawned fairy box that plays an intro animation with music track 54, then spawns a fairy and
 * starts the fairy star timer. Init plays the configured animator state, fades track 54 in and
 * lowers the base BGM to 0. Phase 0 waits for the animation to finish and then spawns the fairy.
 * Phase 1 waits for track 54 to stop, removes the AnimatorStopper task and ends. If the view
 * changes before the fairy appears, the music is restored and the particles are stopped; the
 * object ends once no particle remains alive.
 */
using L2Base;
using L2MobTask;
using TMPro;
using UnityEngine;

public class FairyStarBoxScript : MoveCharacterBase
{
  public GameObject FairyPrefab;

  // アニメステート
  public string animeState;

  protected Animator animator;
  private bool finishFlag;

  private AnimatorStopper stopper;


  public override bool ActionCharacterBack()
  {
    return true;
  }

  public override bool ActionCharacterFarst()
  {
    // 切り替わってしまった。
    if ((!myView.Room.Scrolling && myView != currentView) ||
        (myView.Room.Scrolling && myView.Room != currentView.Room))
    {
      // This applies only before the fairy is spawned; afterwards the music is left to run out in
      // phase 1.
      if (fz == 0)
      {
        // resetBGM runs before finishFlag is set because it acts only while the flag is false.
        this.resetBGM();
        this.finishFlag = true;
      }
    }

    if (finishFlag == true)
    {
      int lifeCount = 0;
      for (int iii = 0; iii < ptclCnt; iii++)
      {
        // 再生中ならストップ
        if (this.mcParticles[iii].isPlaying == true)
        {
          this.mcParticles[iii].Stop(true);
        }
        // Particles still alive after Stop are counted, so emitted ones can fade out before the
        // object is removed.
        lifeCount += this.mcParticles[iii].particleCount;
      }

      // 生存パーティクルが0個ならデリートする。
      if (lifeCount < 1)
      {
        sys.delTask(stopper);
        return false;
      }
      return true;
    }

    switch (fz)
    {
      // アニメーション終了待ち
      case 0:
        {
          // アニメーションが終了したら
          if (this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
          {
            var particleObj = Instantiate(this.FairyPrefab, this.actionPosition, Quaternion.identity);
            var particle = particleObj.GetComponent<FairyBaseScript>();
            particle.initSystemTask();

            sys.getL2SystemCore().startFairyStarTimer();
            fz++;
          }
        }
        break;

      // 効果音終了待ち
      case 1:
        {
          if (getL2Core().musicManager.getMusicPlayer(54).isPlaying() == false)
          {
            sys.delTask(stopper);
            return false;
          }
        }
        break;

      default:
        break;
    }
    return true;
  }

  public override void Init()
  {
    systemStopFlg = 0x1041C;
    animator = GetComponent<Animator>();
    stopper = GetComponent<AnimatorStopper>();
    // 初期はアニメ終了待ち
    fz = 0;
    // 初期のアニメステートはStart
    animator.Play(this.animeState);
    // myView is fixed from the start position and is used by the view-change test.
    myView = getL2Core().getCurrentViewFromPosition(startPosition.x, startPosition.y);

    finishFlag = false;
    this.getL2Core().musicManager.fadeInMusic(54, 0, 1.0f);
    this.getL2Core().musicManager.setBaseBGMVolume(0f, 10);
  }

  private void resetBGM()
  {
    if (finishFlag == false)
    {
      this.getL2Core().musicManager.fadeOutMusic(54, 30, true);
      this.getL2Core().musicManager.setBaseBGMVolume(1f, 30);
    }
  }

  public override void resetActionCharacter(bool total_reset)
  {
  }

  /// <summary>
  /// After the normal phase 1 exit finishFlag is still false, so this restores the base BGM. After
  /// a view change it was already restored, and the call is skipped.
  /// </summary>
  public override void Final()
  {
    this.animator = null;
    this.stopper = null;
    this.resetBGM();

    base.Final();
  }

  public void setSeVol(AnimationEvent anmEv)
  {
  }

  public void playSE(string seName)
  {
  }

  public void stopSE(string seName)
  {
  }


  public void fadeinSe(AnimationEvent anmEv)
  {
  }

  public void fadeoutSe(AnimationEvent anmEv)
  {
  }

  public void stopAllSe()
  {
  }
}
