/*
 * Watches a sheet flag and applies one player equipment seal for each step the flag has risen
 * since the last check. This only happens while the awake flags hold. In phase 0 the reset flags
 * are checked first; they release the seal and set the reset effects, but watching continues. The
 * complete flags come next; they release the seal and move to phase 1, which does nothing. Only
 * when neither holds is the watched flag read. lastFlag stores the highest value already sealed
 * and returns to 0 whenever the player's seal level is 0, so a later rise seals again from the
 * start.
 */
using L2Base;
using L2MobTask;
using TMPro;
using UnityEngine;


public class EternalPrisonEquipSealScript : MoveCharacterBase
{
  [Tooltip("単なる簡易シャドウフラグです。trueになっていないと処理を行いません。falseになってからtrueに戻ってもすでに封印後の場合は再待機しません。")]
  public L2Flag.L2FlagBoxParent[] awakeFlags;

  [Tooltip("アイテムが足らずに封印失敗でゲームオーバーになる時に反映されるフラグです。")]
  public L2Flag.L2FlagBoxEnd[] sealLimitEffectFlags;

  [Tooltip("このフラグがTrueになると封印状態を解除します。こちらはステージやり直し処理用で再びフラグ判定に戻ります。")]
  public L2Flag.L2FlagBoxParent[] resetFlags;

  [Tooltip("リセット時に反映されるフラグです。")]
  public L2Flag.L2FlagBoxEnd[] resetEffectFlags;

  [Tooltip("ステージクリアの処理です。このフラグがTrueになると封印状態を解除します。フィールド進入時にこのフラグがTrueだとこのオブジェクトは動作しなくなります。")]
  public L2Flag.L2FlagBoxParent[] completeFlags;

  [Tooltip("封印状態解除時に反映されるフラグです。同じくステージクリアの処理です。")]
  public L2Flag.L2FlagBoxEnd[] completeEffectFlags;

  [Tooltip("管理シート番号とフラグ番号です。このフラグが０を封印無しとして判定して監視します。例えば０からいきなり３になった場合、強制的に３段階封印します。")]
  public int sheetNo;
  public int flagNo;

  private NewPlayer pl;
  private short lastFlag;

  public override bool ActionCharacterBack()
  {
    return true;
  }

  public override bool ActionCharacterFarst()
  {
    switch (fz)
    {
      // 監視処理
      case 0:
        {
          // 監視処理前に現在0の場合、ラストフラグを0(初期値）にしておく。
          if (pl.getEquipmentSealLevel() == 0)
          {
            lastFlag = 0;
          }

          // フラグ監視
          if (sys.checkStartFlag(this.awakeFlags))
          {
            // Reset and complete are tested only when their lists are non-empty.
            if (this.resetFlags.Length > 0 && sys.checkStartFlag(this.resetFlags))
            {
              pl.releaseEquipSeal();
              sys.setEffectFlag(this.resetEffectFlags);
            }
            // クリアしました
            else if (this.completeFlags.Length > 0 && sys.checkStartFlag(this.completeFlags))
            {
              sys.setEffectFlag(this.completeEffectFlags);
              pl.releaseEquipSeal();
              fz = 1;
            }
            else
            {
              // シートフラグを調べる
              short num = 0;
              sys.getFlag(this.sheetNo, this.flagNo, ref num);

              // 前回とフラグが違う時
              if (lastFlag < num)
              {
                // 前回から今回までの段階封印を強制封印する
                for (int iii = lastFlag; iii < num; iii++)
                {
                  // 装備強制封印
                  if (pl.setEquipmentSeal() == false)
                  {
                    // 追加フラグ処理
                    sys.setEffectFlag(this.sealLimitEffectFlags);

                    // A seal that cannot be applied sets the limit effects and leaves phase 0, so
                    // watching stops for this object.
                    fz = 1;
                  }
                }
                // 検出フラグ変数をここでセットする
                lastFlag = num;
              }
            }
          }
        }
        break;

      default:
        break;
    }
    return true;
  }

  public override void Hit()
  {
  }

  public override void Init()
  {
    // The player reference is cached here because phase 0 uses it every frame.
    pl = sys.getPlayer();
    lastFlag = 0;
    systemStopFlg = 0x10438;
    // クリアしちゃっているか
    if (sys.checkStartFlag(this.completeFlags))
    {
      // An already cleared stage starts in phase 1, where the object does nothing.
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

  protected override void setActionPositionToTransformPosition()
  {
  }
}
