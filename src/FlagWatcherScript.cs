/*
 * Runs a five-phase flag cycle. It waits for CheckFlags (0), counts actionWaitFrames (1) and sets
 * ActionFlags (2). It then stays finished until the finish test goes false (3), and finally counts
 * resetWaitFrames and sets ResetFlags before waiting again (4 back to 0). finishFlags replace
 * CheckFlags for the finish test when non-empty. The first resetActionCharacter after Init picks
 * the entry phase from whether the finish test already holds. autoFinish then chooses between
 * jumping straight to finished and going through the action wait. A total reset applies ResetFlags
 * before that test.
 */
using L2Base;
using L2MobTask;
using TMPro;
using UnityEngine;


public class FlagWatcherScript : MoveCharacterBase
{
  [Tooltip("動作チェック用フラグ。Trueになるとアクションウェイトに移行します。")]
  public L2Flag.L2FlagBoxParent[] CheckFlags;

  [Tooltip("アクションフラグ。アクションウェイト経過後、このフラグを反映させます。")]
  public L2Flag.L2FlagBoxEnd[] ActionFlags;

  [Tooltip("アクション終了状態でFinishFlags(CheckFlags)がfalseになるとリセットウェイトに移行し、経過後このフラグを反映させて初期状態に戻ります。シーン読み込みの初期化時やVIEWモードの場合はVIEW進入時も反映します。")]
  public L2Flag.L2FlagBoxEnd[] ResetFlags;

  [Tooltip("アクションウェイトフレーム数。このフレームだけアクションフラグの反映を待ちます。")]
  public int actionWaitFrames;

  [Tooltip("リセットウェイトフレーム数。このフレームだけリセットフラグの反映を待ちます。")]
  public int resetWaitFrames;

  [Tooltip("自動終了フラグ。これがTrueだと最初の初期化時にFinishFlags(CheckFlags)がTrueになっているとアクションウェイト処理、アクション反映処理をスキップして終了状態に移行します。falseだとアクションウェイトになります。")]
  public bool autoFinish = true;

  [Tooltip("終了状態制御フラグ。終了状態でこのフラグがfalseになるとresetモードに入ります。設定が無い場合はCheckFlagsが代用されます。")]
  public L2Flag.L2FlagBoxParent[] finishFlags;


  private int NumOfFlags;
  private int NumOfActions;
  private int NumOfResets;

  private bool firstReset;

  private L2Flag.L2FlagBoxParent[] targetFinish;

  private int count;

  public override void Init()
  {
    systemStopFlg = 0x10418;
    NumOfFlags = CheckFlags.Length;
    NumOfActions = ActionFlags.Length;
    NumOfResets = ResetFlags.Length;

    firstReset = true;

    count = 0;
    // With no CheckFlags, Init starts in the action wait, but the first resetActionCharacter can
    // override this.
    if (NumOfFlags > 0)
    {
      fz = 0;
    }
    else
    {
      fz = 1;
    }

    // 終了チェック用が設定されていなければチェックフラグを使う
    if (this.finishFlags.Length > 0)
    {
      this.targetFinish = finishFlags;
    }
    else
    {
      targetFinish = this.CheckFlags;
    }
  }

  public override void resetActionCharacter(bool total_reset)
  {
    // VIEWロードの場合は戻す
    if (total_reset == true)
    {
      // This runs before the first-entry test, so that test sees the flags after ResetFlags are
      // applied.
      sys.setEffectFlag(this.ResetFlags);
    }

    // 進入時に一回だけ
    if (this.firstReset == true)
    {
      // 一回目なら戻しておく
      firstReset = false;

      // すでに終了状態なら
      if (sys.checkStartFlag(targetFinish) == true)
      {
        // 即終了なら終了状態へ
        if (this.autoFinish == true)
        {
          this.fz = 3;
        }
        // 終了状態を待つ
        else
        {
          this.count = 0;
          this.fz = 1;
        }
      }
      else
      {
        fz = 0;
      }
    }
  }

  public override bool ActionCharacterFarst()
  {
    var r = true;
    switch (this.fz)
    {
      // 待機中
      case 0:
        {
          if (sys.checkStartFlag(CheckFlags) == true)
          {
            count = 0;
            fz = 1;
          }
        }
        break;

      // アクションウェイト
      case 1:
        {
          this.count++;
          // With count > actionWaitFrames, a setting of 0 moves on in the first frame and 2 in the
          // third; ActionFlags follow one frame later in phase 2.
          if (count > this.actionWaitFrames)
          {
            fz = 2;
          }
        }
        break;

      // アクション処理
      case 2:
        {
          sys.setEffectFlag(this.ActionFlags);
          fz = 3;
        }
        break;

      // 動作終了
      case 3:
        {
          if (sys.checkStartFlag(targetFinish) == false)
          {
            fz = 4;
            count = 0;
          }
        }
        break;

      // リセットウェイト
      case 4:
        {
          this.count++;
          // As in the action wait, resetWaitFrames 0 applies ResetFlags on the first frame of
          // phase 4.
          if (count > resetWaitFrames)
          {
            this.count = 0;
            this.sys.setEffectFlag(this.ResetFlags);
            fz = 0;
          }
        }
        break;

      default:
        break;
    }
    return r;
  }

  /// <summary>
  /// Left empty, so this watcher registers no hit area.
  /// </summary>
  public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null)
  {
  }

  public override bool ActionCharacterBack()
  {
    return true;
  }

  protected override void setActionPositionToTransformPosition()
  {
  }
}
