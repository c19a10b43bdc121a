/*
 * Fairy star trigger that lights up once its awake flags hold and a fairy star period is active,
 * or at once in event mode without lighting. It then waits for the player to touch it and spawns
 * one of the FairyLight prefabs as a FairyStarBoxScript. Phase 0 waits for activation, phase 1
 * tests the player's position against the hit area each frame, and phase 2 is the resting state
 * after spawning. The prefab index comes from cycling fairySet by the core's fairy count and from
 * the player's fairy flags. It falls back to index 0 when the matching sheet 3 flag is unset.
 * resetActionCharacter works out the phase and visibility again when the area reloads.
 */
using System;
using L2Base;
using L2MobTask;
using TMPro;
using UnityEngine;

public class FairyStarScript : AreaCheckBase
{
  public enum FiaryType
  {
    LIFE,
    SWORD,
    TRESURE,
    KEY
  }

  // 監視するフラグ群
  public L2Flag.L2FlagBoxParent[] awakeFlags;

  public FiaryType[] fairySet;

  public Animator FairyStar;
  public GameObject[] FairyLight;

  [Tooltip("これにチェックが入るとライトがなくなり、AwakeFlags以外の条件は全て無視して触れるだけで強制的にイベント状態になります。AwakeFlagsとシャドウで上手く管理して下さい。")]
  public bool eventMode;


  private NewPlayer pl;
  private int fairyId;

  private bool activeFlg;

  private SpriteRenderer[] sprites;

  public override bool ActionCharacterBack()
  {
    // In these player states the update returns early and fz is left as it is.
    switch (sys.getPlayer().getSta())
    {
      case NewPlayer.PLAYER_MST.WARP_ACTION:
      case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
      case NewPlayer.PLAYER_MST.GETITEM_J:
      case NewPlayer.PLAYER_MST.GATE:
      case NewPlayer.PLAYER_MST.GETITEM:
        return true;
    }
    switch (this.fz)
    {
      // 非表示を監視待ちにする
      case 0:
        {
          if (this.sys.checkStartFlag(this.awakeFlags) == true)
          {
            // イベントモードの場合は光らないままなのでいきなり監視へ
            if (sys.getL2SystemCore().isFairyStarActive() == true || this.eventMode == true)
            {
              if (this.eventMode == false)
              {
                this.setStarActive(true);
                this.FairyStar.Play("fairyLight");
              }
              fz = 1;
            }
          }
        }
        break;

      // 監視待ち
      case 1:
        {
          if (this.sys.checkStartFlag(this.awakeFlags) == true)
          {
            // The hit area is refreshed every frame before the test so it follows the object's
            // current area.
            refreshHitArea(ref hitRect);
            var playerPos = this.pl.getPlayerPositon();
            // 宝石中央付近まで持ち上げてあるからもう少し移動する
            playerPos.y += 10;
            // 感知区域に侵入してきた
            if (this.hitRect.Contains(playerPos) == true)
            {
              // 普通のモードなら光を消す
              if (this.eventMode == false)
              {
                // アニメーションを終了させておく
                this.FairyStar.Play("fairyLightEnd");
              }

              // 妖精の種類を決める
              int isFairyCount = sys.getL2SystemCore().getFairyCount() % this.fairySet.Length;

              fairyId = 0;
              // When the player holds any weapon, treasure or key fairy flag, the entry only ranks
              // the held flags, so fairyId ends as 1, 2 or 3 here and LIFE is not picked. For
              // example, entry LIFE with only _FairyTreasure set gives 2.
              if (pl._FairyKey == true || pl._FairyTreasure == true || pl._FairyWeapon == true)
              {
                switch (this.fairySet[isFairyCount])
                {
                  // HP強化
                  case FiaryType.LIFE:
                  // 剣強化
                  case FiaryType.SWORD:
                    {
                      if (pl._FairyWeapon == true)
                      {
                        fairyId = 1;
                      }
                      else if (pl._FairyTreasure == true)
                      {
                        fairyId = 2;
                      }
                      else
                      {
                        fairyId = 3;
                      }
                    }
                    break;

                  // 宝石
                  case FiaryType.TRESURE:
                    {
                      if (pl._FairyTreasure == true)
                      {
                        fairyId = 2;
                      }
                      else if (pl._FairyWeapon == true)
                      {
                        fairyId = 1;
                      }
                      else
                      {
                        fairyId = 3;
                      }
                    }
                    break;

                  default:
                    {
                      if (pl._FairyKey == true)
                      {
                        fairyId = 3;
                      }
                      else if (pl._FairyWeapon == true)
                      {
                        fairyId = 1;
                      }
                      else if (pl._FairyTreasure == true)
                      {
                        fairyId = 2;
                      }
                    }
                    break;
                }
              }
              else
              {
                // With no fairy flags the entry maps directly: LIFE 0, SWORD 1, TRESURE 2, KEY 3.
                switch (this.fairySet[isFairyCount])
                {
                  // HP強化
                  case FiaryType.LIFE:
                    fairyId = 0;
                    break;

                  // 剣強化
                  case FiaryType.SWORD:
                    fairyId = 1;
                    break;

                  // 宝石
                  case FiaryType.TRESURE:
                    fairyId = 2;
                    break;

                  default:
                    fairyId = 3;
                    break;
                }
              }

              // 対応するフラグが立っていなければHP強化にする
              short fairyFlag = 0;
              // Sheet 3 flags 39 to 42 match fairyId 0 to 3; a zero value there turns the choice
              // into index 0.
              sys.getFlag(3, 39 + fairyId, ref fairyFlag);
              if (fairyFlag == 0)
              {
                fairyId = 0;
              }

              // 妖精を実体化
              var fairyObj = Instantiate(this.FairyLight[fairyId], this.actionPosition, Quaternion.identity);
              var fairy = fairyObj.GetComponent<FairyStarBoxScript>();
              // The spawned box runs its own task from here; this trigger only sits in phase 2.
              fairy.initTask();

              if (this.eventMode == true)
              {
                // 妖精視認中フラグを立てる
                sys.setSysFlag(SYSTEMFLAG.DRAMATEJI);
              }

              fz = 2;
            }
          }
          // 要素が切り替わった
          else
          {
            // The awake flags dropped while watching, so the trigger goes back to phase 0.
            fz = 0;
            // アニメーションを終了させておく
            this.FairyStar.Play("fairyLightEnd");
          }
        }
        break;

      // 消える処理
      case 2:
        break;

      default:
        break;
    }
    return true;
  }

  public override void Init()
  {
    // オブジェクトの範囲チェックの初期化
    this.initAreaCheck();

    // Sprites are gathered once so setStarActive can fade them; the star stays hidden until
    // activation.
    this.sprites = GetComponentsInChildren<SpriteRenderer>();
    this.activeFlg = true;
    this.setStarActive(false);
    pl = sys.getPlayer();
  }

  private void setStarActive(bool flg)
  {
    this.activeFlg = flg;

    // 無効化する場合は一通り全部消してしまう
    if (flg == false)
    {
      // Hiding stops and clears the particles and zeroes sprite alpha and light intensity before
      // the GameObject is deactivated.
      for (int iii = 0; iii < ptclCnt; iii++)
      {
        mcParticles[iii].Stop(true);
        mcParticles[iii].Clear(true);
      }
      for (int iii = 0; iii < sprites.Length; iii++)
      {
        var tempColor = sprites[iii].color;
        tempColor.a = 0;
        sprites[iii].color = tempColor;
      }
      for (int iii = 0; iii < lightCnt; iii++)
      {
        mcLights[iii].intensity = 0;
      }
      this.gameObject.SetActive(false);
    }
    else
    {
      // Showing only reactivates the GameObject; alpha and intensity are not restored here.
      this.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// Awake flags off, or no active fairy star period, gives hidden phase 0. Event mode gives hidden
  /// but watching. An active period lights the star unless it is already in phase 1, which includes
  /// phase 2, so a star that already spawned its fairy lights up again.
  /// </summary>
  public override void resetActionCharacter(bool total_reset)
  {
    // 条件を満たしているか
    if (this.sys.checkStartFlag(this.awakeFlags) == true)
    {
      // 強制イベントモード中ならなにもしない
      if (this.eventMode == true)
      {
        this.setStarActive(false);
        this.fz = 1;
        return;
      }

      // 再花吹雪中なら
      if (this.sys.getL2SystemCore().isFairyStarActive() == true)
      {
        // まだ前の妖精を取っていない場合
        if (this.fz != 1)
        {
          this.setStarActive(true);
          this.FairyStar.Play("fairyLight");
          fz = 1;
        }
      }
      else
      {
        this.setStarActive(false);
        fz = 0;
      }
    }
    else
    {
      this.setStarActive(false);
      fz = 0;
    }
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
