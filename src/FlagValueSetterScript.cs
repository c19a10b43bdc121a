/*
 * Copies a sheet flag plus offsetValue into another flag, once each time the start flags turn
 * true. Phase 0 copies on that rise and moves to phase 1, which waits for the flags to go false
 * before re-arming. Init starts in phase 1 if the flags already hold, so a condition already true
 * at load copies nothing.
 */
using L2Base;
using L2MobTask;
using TMPro;
using UnityEngine;


public class FlagValueSetterScript : MoveCharacterBase
{
  [Tooltip("このフラグがTrueになるとフラグ代入を動かします。")]
  public L2Flag.L2FlagBoxParent[] flagSetStartFlags;

  [Space]
  [Tooltip("元フラグのシート、フラグ番号です。")]
  public int fromSheetNo;
  public int fromFlagNo;

  [Space]
  [Tooltip("代入先のシート、フラグ番号です。。")]
  public int toSheetNo;
  public int toFlagNo;

  [Space]
  [Tooltip("代入するフラグ値に追加するオフセット値です。")]
  public short offsetValue;


  public override void Init()
  {
    systemStopFlg = 0x1041C;
    
    if (sys.checkStartFlag(this.flagSetStartFlags))
    {
      fz = 1;
    }
    else
    {
      fz = 0;
    }
  }

  public override void resetActionCharacter(bool total_reset)
  {
  }

  public override bool ActionCharacterFarst()
  {
    switch (fz)
    {
      // 初期
      case 0:
        {
          if (sys.checkStartFlag(this.flagSetStartFlags))
          {
            short fromValue = 0;
            sys.getFlag(this.fromSheetNo, this.fromFlagNo, ref fromValue);
            // Example: value 5 with offset -2 writes 3; the short sum wraps past the short range
            // in an unchecked context.
            fromValue += offsetValue;
            sys.setFlagData(this.toSheetNo, this.toFlagNo, fromValue);

            fz = 1;
          }
        }
        break;

      // 終了 
      case 1:
        {
          if (sys.checkStartFlag(this.flagSetStartFlags) == false)
          {
            fz = 0;
          }
        }
        break;

      default:
        break;
    }
    return true;
  }

  public override bool ActionCharacterBack()
  {
    return true;
  }

  protected override void setActionPositionToTransformPosition()
  {
  }
}
