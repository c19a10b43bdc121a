/*
 * Plays an environment sound effect on top of the MusicPlayer base, started by PlayOnAwake or by
 * awakeFlags. Each Update waits for the background scroller, ducks looping sounds while any of
 * several system flags is set, starts queued playback through playFlag, and ends with
 * updateMusicPlayer. Without flags, a singleShot player destroys its object after its one play.
 * With flags, a singleShot player plays once when they first hold; otherwise the sound follows the
 * flags, starting while they hold and stopping when they drop.
 */
using UnityEngine;

public class EnvSEPlayer : MusicPlayer {
  public bool LoopSe;
  public bool RandomStartFrame;
  public bool PlayOnAwake;

  [Space]
  public bool singleShot = false;// チェックが入っていない時は条件が満たされている間常駐
  public L2Flag.L2FlagBoxParent[] awakeFlags;// チェックが入っている時は発音条件。再生開始時以外無視

  protected L2SystemCore sysCore;
  protected L2Base.L2System l2sys;


  bool playFlag;
  int sta;
  bool noFlg;

  float baseSeVol;
  float fadeSeVol;

  bool lowVolMode;

  void Start () {
    if (au_source==null) {
      initEnvSePlayer();
    }
  }

  void initEnvSePlayer () {
    initMusicPlayer();
    initMusicBuffer();
    if (RandomStartFrame) {
      System.Random r = new System.Random();
      int randomSamplepoint = r.Next(startPoint, endPoint);
      seek_point = randomSamplepoint;
    }
    au_source.loop = LoopSe;
    sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
    l2sys = sysCore.L2Sys;
    if((awakeFlags != null) && (awakeFlags.Length > 0)) {
      noFlg = false;
    } else {
      noFlg = true;
    }
    playFlag = PlayOnAwake;
    sta = 0;
    baseSeVol = BGM_volume_now;
    // The ducked volume is 40% of the starting volume, so 1.0 gives 0.4. Both values are taken
    // once here, at init.
    fadeSeVol = baseSeVol * 0.4f;
    lowVolMode = false;
  }

  public void forceInit () {
    initEnvSePlayer();
  }

  void stopEnvSe () {
    if (isPlaying()) {
      // A looping sound is not cut off: clearing loop lets the current pass finish.
      if (LoopSe) {
        removeLoop();
      } else {
        stop(false);
      }
    }
  }

  #region SE管理

  void Update () {
    if (!sysCore.isBGScrollerInited()) return;


    if (LoopSe) {
      // While the 0x40000000 action bit is set, a looping sound is stopped and none of the flag or
      // play logic below runs this frame.
      if ((l2sys.getPlayerEvent().actionEvent & 0x40000000) != 0) {
        stopEnvSe();
        updateMusicPlayer();
        return;
      }

      int fadeFlg = l2sys.getSysFlag(
          L2Base.SYSTEMFLAG.ONSCROLL
          | L2Base.SYSTEMFLAG.VIEWCHANGE
          | L2Base.SYSTEMFLAG.TOVIEWCAMERA
          | L2Base.SYSTEMFLAG.DRAMATEJI
          | L2Base.SYSTEMFLAG.ENDPERFORMANCE
          | L2Base.SYSTEMFLAG.ONBOSS);

      if (lowVolMode) {
        if (fadeFlg == 0) {
          lowVolMode = false;
          setFadeParameter(10, baseSeVol);
        }
      } else {
        if (fadeFlg != 0) {
          lowVolMode = true;
          setFadeParameter(10, fadeSeVol);
        }
      }
    }
    if (playFlag) {
      playFlag = false;
      play();
    }


    if (noFlg) {
      // sta 0 waits for playback to begin and sta 1 waits for it to end, so the object is
      // destroyed only after the sound has actually played.
      if (singleShot) {
        switch (sta) {
        case 0:
          if (isPlaying()) sta = 1;
          break;
        case 1:
          if (!isPlaying()) {
            Destroy(gameObject);
            return;
          }
          break;
        }
      }
    } else {
      if (singleShot) {
        switch (sta) {
        case 0:
          if (isPlaying()) sta = 1;
          else if (l2sys.checkStartFlag(awakeFlags)) playFlag = true;
          break;
        case 1:
          if (!isPlaying()) {
            Destroy(gameObject);
            return;
          }
          break;
        }
      } else if (l2sys.checkStartFlag(awakeFlags)) {
        if (!isPlaying()) {
          playFlag = true;
          recoverLoop();
        }
      } else {
        sta = 0;
        stopEnvSe();
      }
    }

    updateMusicPlayer();
  }
  #endregion

  public void recoverLoop () {
    au_source.loop = LoopSe;
  }

  public void removeLoop () {
    au_source.loop = false;
  }

}
