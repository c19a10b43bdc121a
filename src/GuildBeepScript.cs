/*
 * Sets effectFlags and plays sound 70 once when the player's _Guild flag and the awake flags both
 * hold. It then waits for either condition to drop before re-arming. resetActionCharacter returns
 * to waiting, so a reload can trigger it again while both still hold.
 */
using L2Base;
using L2MobTask;
using TMPro;
using UnityEngine;


public class GuildBeepScript : MoveCharacterBase
{
  public L2Flag.L2FlagBoxParent[] awakeFlags;
  public L2Flag.L2FlagBoxEnd[] effectFlags;
  
  private NewPlayer pl;

  public override bool ActionCharacterBack()
  {
    return true;
  }

  public override bool ActionCharacterFarst()
  {
    switch (fz)
    {
      // 監視待ち
      case 0:
      {
        if (  pl._Guild == true &&
              sys.checkStartFlag(this.awakeFlags) == true)
        {
          this.fz = 1;
          sys.setEffectFlag(this.effectFlags);
          playSE(70, 1f, 1f);
        }
        break;
      }
      // 条件解除待ち
      case 1:
      {
        // If either condition fails, the trigger goes back to phase 0.
        if (  pl._Guild == false ||
              sys.checkStartFlag(this.awakeFlags) == false)
        {
          this.fz = 0;
        }

        break;
      }
    }


    return true;
  }

  public override void Init()
  {
    this.systemStopFlg = 0x1041C;
    pl = sys.getPlayer();
    fz = 0;
  }

  public override void resetActionCharacter(bool total_reset)
  {
    this.fz = 0;
  }

  protected override void setActionPositionToTransformPosition()
  {
  }
}
