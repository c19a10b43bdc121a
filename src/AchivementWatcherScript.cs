/*
 * Unlocks one achievement once its flag set holds. A full reset picks phase 1 (watching) or phase
 * 2 (already unlocked). Only phase 1 tests the flags each frame; when they hold, it unlocks the
 * achievement and moves to phase 2.
 */
using UnityEngine;

public class AchivementWatcherScript: L2MobTask.MoveCharacterBase {

  [Tooltip("対象の実績ID")]
  public AchivementManager.ACH_ID achivementId;

  [Tooltip("実績解除フラグセット")]
  public L2Flag.L2FlagBoxParent[] achivementFlags;

  public override void Init () {
    systemStopFlg = (uint)(L2Base.SYSTEMFLAG.TIMESTOP
        | L2Base.SYSTEMFLAG.DRAMATEJI);
    // Phase 0 does nothing until a full reset chooses phase 1 or 2.
    fz = 0;
  }

  public override void resetActionCharacter (bool total_reset) {
    if (total_reset) {
      if (sys.getL2SystemCore().isAchivementOpened((int)achivementId)) {
        fz = 2;
      } else {
        fz = 1;
      }
    }
  }

  public override bool ActionCharacterFarst () {
    switch(fz) {
    case 0:
      break;

    case 1:
      if (sys.checkStartFlag(achivementFlags)) {
        sys.getL2SystemCore().openAchivement(achivementId, true);
        fz = 2;
      }
      break;
    }
    return true;
  }

  public override bool ActionCharacterBack () {
    return true;
  }
}
