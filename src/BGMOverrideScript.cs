/*
 * Plays one music track over the base BGM while the scene task is active, fading it in on the
 * first frame and registering it with the music manager as the override number. The sta field
 * drives it: 0 starts the fade-in, 1 keeps playing and 255 is idle. The override ends through the
 * 0x40000000 action bit, shadowHide or Final, and each of these fades the track out and deletes
 * the override number. shadowHide and Final also restore the base BGM volume when recoverBaseBgm
 * is set.
 */
using UnityEngine;

public class BGMOverrideScript : L2Task.L2TaskSystemBase {

  public int musicNo;
  public float startVol;
  public float targetVol;
  public int fadeInFrames;
  public int fadeOutFrames;

  public bool recoverBaseBgm = true;
  public int recoverFrame = 60;
  public float recoverVol = 1.0f;

  private L2SystemCore sysMain;
  private MusicManager muMan;
  private int sta;
  private bool bgmOr;
  void Start () {
    sysMain = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
    sys = sysMain.L2Sys;
    muMan = sysMain.musicManager;
    bgmOr = false;

    sys.setSceneTask(this, 1, true);
    sta = 0;
  }

  void recoverBaseVolume () {
    if (recoverBaseBgm) {
      muMan.setBaseBGMVolume(recoverVol, recoverFrame, false);
    }
  }

  void fadeOverrideMusic () {
    muMan.fadeOutMusic(musicNo, fadeOutFrames, true);
  }

  public override void shadowHide () {
    if (sta < 255) {
      sta = 0;
      if (bgmOr) {
        bgmOr = false;
        fadeOverrideMusic();
        muMan.deleteBGMOverrideNo(musicNo);
        recoverBaseVolume();
      }
    }
    base.shadowHide();
  }

  public override void Init() {
    // A negative or out-of-range musicNo parks the task in 255, so no track is touched; for
    // example, musicNo 5 with 5 tracks fails the 5 > 5 test.
    if (musicNo < 0) sta = 255;
    else if (muMan.NumberOfMusics > musicNo) {
      sta = 0;
    } else {
      sta = 255;
    }
  }

  public override bool Farst() {
    switch(sta) {
    case 0:
      MusicPlayer mPly = muMan.getMusicPlayer(musicNo);
      mPly.Volume = startVol;
      mPly.fadeIn(fadeInFrames, targetVol);
      sta = 1;
      muMan.setBGMOverrideNo(musicNo);
      bgmOr = true;
      break;

    case 255:
      break;

    default:
      if ((sys.getPlayerEvent().actionEvent & 0x40000000) != 0) {
        fadeOutFrames = 60;
        fadeOverrideMusic();
        sta = 255;
        muMan.deleteBGMOverrideNo(musicNo);
        bgmOr = false;
      }
      break;
    }
    return true;
  }

  public override void Hit() {
  }

  public override bool Back() {
    return true;
  }

  public override void Final() {
    if (bgmOr) {
      fadeOutFrames = 60;
      fadeOverrideMusic();
      bgmOr = false;
      muMan.deleteBGMOverrideNo(musicNo);
      recoverBaseVolume();
    }
    sysMain = null;
    muMan = null;
  }

  public override void pause(int level) {
  }
}
