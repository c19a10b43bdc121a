/*
 * Bubble effect that drifts by the environment's moving force in water and fades out at the water
 * surface. groundInit gives each bubble a random speed between 0.7 and 1.2, which is also used as
 * its scale. It also shifts the rest position up to 2 units to either side of the start.
 * groundFirst ends the bubble after a reset, on any collision, outside water, or once alpha would
 * fall below zero.
 */
using System;
using L2Base;
using L2MobTask;
using TMPro;
using UnityEngine;


public class WaterBubbleEffectScript : GroundCharacter
{
  // 常設フラグ
  [NonSerialized]
  private bool finishFlg;

  [NonSerialized]
  private SpriteRenderer sprite;


  public override bool groundBack()
  {
    return true;
  }



  private void bubbleMove()
  {
    // Each axis speeds up by force times ratio and is capped at the force in its direction.
    // Example: force.x -1 with ratio 0.1 takes hSpeed from 0 to -1 in ten frames and holds it
    // there.
    this.hSpeed += this.envset.movingForce.x * this.envset.accellRatio.x;
    if (this.envset.movingForce.x < 0f)
    {
      if (this.hSpeed < this.envset.movingForce.x)
      {
        this.hSpeed = this.envset.movingForce.x;
      }
    }
    else if (this.envset.movingForce.x > 0f && this.hSpeed > this.envset.movingForce.x)
    {
      this.hSpeed = this.envset.movingForce.x;
    }

    this.vSpeed += this.envset.movingForce.y * this.envset.accellRatio.y;

    if (this.envset.movingForce.y < 0f)
    {
      if (this.vSpeed < this.envset.movingForce.y)
      {
        this.vSpeed = this.envset.movingForce.y;
      }
    }
    else if (this.envset.movingForce.y > 0f)
    {
      if (this.vSpeed > this.envset.movingForce.y)
      {
        this.vSpeed = this.envset.movingForce.y;
      }
    }
    else
    {
      // With no vertical force, vSpeed is set directly to 0.4 times Speed, for example 0.4 at
      // Speed 1.0.
      this.vSpeed = this.Speed * 0.4f;
    }
  }

  public override bool groundFirst()
  {
    if (this.finishFlg)
    {
      return false;
    }

    if (this.collHitFlag != 0)
    {
      return false;
    }

    // スピードの決定
    switch (this.envMode)
    {
      case MoveCharacterBase.EnvironmentalMode.WATER:
        {
          this.bubbleMove();
        }
        break;

      case MoveCharacterBase.EnvironmentalMode.WATER_SURFACE:
        {
          var color = this.sprite.color;
          // Alpha drops by 0.025 per frame, so an opaque bubble ends on its 41st frame at the
          // surface.
          var newAlpha = color.a - 0.025f;
          if (newAlpha < 0f)
          {
            return false;
          }
          color.a = newAlpha;
          this.sprite.color = color;
          this.bubbleMove();
        }
        break;

      default:
        return false;
    }
    return true;
  }


  public override void groundInit()
  {
    var ts = this.transform.localScale;

    this.zDrawOffset = -0.2f;
    // 移動終了処理用のフラグ
    this.finishFlg = false;
    // 環境チェック
    this.envCheck = true;
    // サイズ
    this.width = 4f;
    this.height = 4f;
    // スピードの決定を行う
    this.Speed = 0.7f + 0.5f * UnityEngine.Random.value;
    ts.x = ts.y = Speed;
    this.transform.localScale = ts;

    // 静止座標のほうも幅を持たせる
    var offset = startPosition.x;
    // The offset lies between -2 and 2 because Random.value runs from 0 to 1.
    var actionOffset = 2f - 4f * UnityEngine.Random.value;
    var actionX = offset + actionOffset;
    this.actionPosition.x = actionX;

    this.sprite = GetComponent<SpriteRenderer>();

    // 向き方向制御は不要
    this.preLocMode = this.locMode = LocationMode.NOT_ANGLE_TURN;
  }



  public override void resetActionCharacter(bool total_reset)
  {
    // A reset hides the bubble at once and ends it on its next update.
    this.finishFlg = true;
    this.sprite.enabled = false;
  }
}
