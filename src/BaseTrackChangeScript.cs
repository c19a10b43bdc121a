/*
 * Sets the volume of the base BGM, or of one of its tracks, to targetVolume when the scene task
 * runs, and puts the earlier volume back when the task is hidden by shadow. In sta 0 it applies
 * the change once and records startVolume, 1 marks the change as applied, and 255 waits until
 * shadowVisble sets 0 again. Only the first application after Init is instant; later ones, after a
 * shadow toggle, fade over fadeFrame.
 */
using UnityEngine;

public class BaseTrackChangeScript : L2Task.L2TaskSystemBase {

  [Tooltip("曲を先頭から掛け直します。")]
  public bool initialStart = true;

  [Tooltip("制御するトラック番号。ベースBGMはマルチトラック式なのでここの番号はBGM番号ではなくマルチトラックのトラック番号なので注意。-1だと全てのトラック。")]
  public int trackNo;

  [Tooltip("音量のターゲット。0.0fから1.0f")]
  public float targetVolume;

  [Tooltip("フェードフレーム数")]
  public int fadeFrame;

  [Tooltip("元の音量（フェード開始時の音量）に戻す際のフレーム数。シャドウでOFFになった時に発動します。")]
  public int resetFadeFrame;

  private L2SystemCore sysMain;
  private MusicManager muMan;
  private int sta;
  private float startVolume;
  private bool imdAction;
  public void Start () {
    sysMain = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
    sys = sysMain.L2Sys;
    muMan = sysMain.musicManager;
    sys.setSceneTask(this, 1, true);
  }

  public override void Init () {
    sta = 0;
    imdAction = true;
  }

  public override bool Farst () {
    switch(sta) {
    case 0:
      // A negative trackNo addresses every track through the base BGM calls instead of a single
      // track.
      if (trackNo < 0) {
        if (initialStart) muMan.setBaseBGMPosInit(-1);
        startVolume = muMan.getTargetBaseBGMVolume();
        if (imdAction) muMan.setBaseBGMVolume(targetVolume, 0, true);
        else muMan.setBaseBGMVolume(targetVolume, fadeFrame, true);
      } else {
        if (initialStart) {
          muMan.stopBaseBGMTrack(trackNo);
          muMan.playBaseBGMTrack(trackNo);
        } else if (targetVolume > 0.0f && !muMan.getBaseBGMPlayer(trackNo).isPlaying()) {
          muMan.playBaseBGMTrack(trackNo);
        }
        startVolume = muMan.getBaseTrackVolume(trackNo);
        if (imdAction) muMan.setBaseTrackVolume(trackNo, targetVolume, 0);
        else muMan.setBaseTrackVolume(trackNo, targetVolume, fadeFrame);
      }
      imdAction = false;
      sta = 1;
      break;
    }
    return true;
  }

  public override void shadowHide () {
    base.shadowHide();
    imdAction = false;
    if (sta == 1) {
      if (trackNo < 0) {
        muMan.setBaseBGMVolume(startVolume, resetFadeFrame, true);
      } else {
        muMan.setBaseTrackVolume(trackNo, startVolume, resetFadeFrame);
      }
    }
    sta = 255;
  }

  public override void shadowVisble () {
    base.shadowVisble();
    sta = 0;
  }

  public override void Hit () {
  }

  public override bool Back () {
    return true;
  }

  public override void Final () {
    sysMain = null;
    muMan = null;
  }

  public override void pause (int level) {
  }
}
