/*
 * Steps through rotateSettings in order. Each phase waits for its waitFlags, counts frames and
 * then sets its ActionFlags before moving on. After the last phase, FinalFlags are set and the
 * task ends. fz 0 waits for the first phase's waitFlags to start a run. If the object is reloaded
 * or finalized mid-run, finishPhaseNo decides the outcome: at or past it FinalFlags are applied,
 * and before it resetFlags bring back the starting state. activated records that a run began, and
 * finished records that FinalFlags were applied; resetActionCharacter and Final use both to choose
 * which flags to set.
 */
using System;
using L2Base;
using L2MobTask;
using TMPro;
using UnityEngine;


/// <summary>
/// フラグを順番に制御する処理です。
/// 基本は待機・取得フラグ・ウェイト、アプリフラグを規定回数まで行った後、ファイナルに移動しフラグ反映しタスクを消します。
/// ただし途中でプレイヤーが移動して戻った時はもう始まらない。
/// </summary>
public class FlagRotaterScript : MoveCharacterBase
{
  [Serializable]
  public class RotateParameter
  {
    [Tooltip("このフラグが　false　だと、このフェーズでフラグがONになるまで待機します。")]
    public L2Flag.L2FlagBoxParent[] waitFlags;

    [Tooltip("ActionFlagsを反映して次のフェーズへ移動するまでの待ちフレーム数です。")]
    public int waitFrames;

    [Tooltip("Wait 終了後に反映されるフラグです。このフラグを反映した後、次のフェーズへ移行します。")]
    public L2Flag.L2FlagBoxEnd[] ActionFlags;
  }

  [Tooltip("０から順番に制御するフラグフェーズのセッティングです。")]
  public RotateParameter[] rotateSettings;

  [Tooltip("ローテート作動中に移動等を行った場合に強制的に終了状態のフラグにする場合、「何フェーズ目以降なら終了にするか」の設定です。フェーズは0から始まります。")]
  public int finishPhaseNo;

  [Tooltip("動作中かつfinalPhase以前で強制終了した場合に初期状態としてセットするフラグ状態です。")]
  public L2Flag.L2FlagBoxEnd[] resetFlags;

  [Tooltip("動作終了後、またはfinalPhase以降で強制終了した場合に最終状態としてセットするフラグ状態です。")]
  public L2Flag.L2FlagBoxEnd[] FinalFlags;

  [Tooltip("これにチェックが入るとタイムストップ時に止まらなくなります。")]
  public bool unstoppable;

  private int phaseNo;
  private int totalPhases;
  private int count;
  private bool finished;
  private bool activated;

  public override bool ActionCharacterBack()
  {
    return true;
  }


  public override bool ActionCharacterFarst()
  {
    switch (fz)
    {
      // 初期
      case 0:
        {
          // rotateSettings must hold at least one entry.
          var rotateTemp = this.rotateSettings[0];
          if (sys.checkStartFlag(rotateTemp.waitFlags))
          {
            // Starting only records state; fz 1 checks phase 0's waitFlags again and runs its
            // frame count.
            fz = 1;
            count = 0;
            phaseNo = 0;
            activated = true;
            finished = false;
          }
          break;

        }
      // 移動中
      case 1:
        {
          var rotateTemp = this.rotateSettings[phaseNo];

          // 待機中
          if (sys.checkStartFlag(rotateTemp.waitFlags))
          {
            this.count++;
            // Flags fire once count exceeds waitFrames, so 0 acts on the first frame and 3 on the
            // fourth. A frame where waitFlags fail sets the count back to zero.
            if (rotateTemp.waitFrames < count)
            {
              sys.setEffectFlag(rotateTemp.ActionFlags);
              this.count = 0;
              this.phaseNo++;
              // 最終判定
              if (this.phaseNo >= totalPhases)
              {
                fz = 255;
                sys.setEffectFlag(FinalFlags);
                this.finished = true;
                this.taskDead();
                this.taskOut();
              }
            }
          }
          else
          {
            count = 0;
          }
          break;
        }
      default:
        break;
    }
    return true;
  }

  public override void Init()
  {
    // The phase count is taken once here.
    totalPhases = rotateSettings.Length;

    if (unstoppable == true)
    {
      systemStopFlg = 0x1041C;
    }
    else
    {
      systemStopFlg = 0x1045C;
    }
  }

  public override void resetActionCharacter(bool total_reset)
  {
    // 後進ならもう一度動かしてもよいのでフラグ回復
    // 途中で開始しちゃったものの強制的に終了した後でリセット命令が来た場合
    if (total_reset == true && this.finished == true)
    {
      fz = 0;
      phaseNo = 0;
      this.finished = false;
      if (activated == true)
      {
        sys.setEffectFlag(this.resetFlags);
      }
      activated = false;
    }

    // 動作していなければ　もう一回読み込まれても問題はない
    if (fz < 2)
    {
      if (activated == true)
      {
        // 終了した後なら
        if (this.finished == true)
        {
          // 死亡判定
          this.taskDead();
          this.taskOut();
          return;
        }
        // フラグを止める設定回数を超えていたら最終フェーズへ
        if (this.phaseNo >= this.finishPhaseNo)
        {
          sys.setEffectFlag(FinalFlags);
          this.taskDead();
          this.taskOut();
          this.finished = true;
          fz = 255;
        }
        // まだ超えていないなら初期化して後進へ
        else
        {
          this.phaseNo = 0;
          sys.setEffectFlag(this.resetFlags);
          activated = false;
          fz = 0;
        }
      }
    }
    else
    {
      // 処理終了へ
      taskOut();
    }
  }

  public override void Final()
  {
    // Removal mid-run follows the same finishPhaseNo rule; a finished run has already applied
    // FinalFlags.
    if (activated == true &&
        this.finished != true)
    {
      // フェーズ大丈夫なら最終フラグ処理
      if (this.phaseNo >= this.finishPhaseNo)
      {
        sys.setEffectFlag(this.FinalFlags);
      }
      // ダメなら初期フラグ
      else
      {
        sys.setEffectFlag(this.resetFlags);
      }
    }
    base.Final();
  }
  protected override void setActionPositionToTransformPosition()
  {
  }
}
