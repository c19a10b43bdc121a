/*
 * Runs an enemy that waits until the player comes near on the side it faces. It then plays a start
 * animation, a loop animation several times and an end animation, and waits again. groundFirst
 * steps fz through these phases as each animation ends, groundBack moves it to the dead state when
 * HP runs out, and groundInit moves its x to a ray hit just ahead.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class Zhulong : GroundCharacter {
  private enum PATTARN {
    SETUP = 0,
    get_start,
    finish_start,
    start_roop,
    finish_roop,
    wait,
    turn,
    DEAD = 1024,
    END
  };

  /// <summary>
  /// Base number of extra loop plays; getLevelModValue combines it with hardestLoopCount into
  /// loopCount.
  /// </summary>
  public int baseLoppCount = 3;

  public int hardestLoopCount = -1;

  private SpriteStudioContainer mainSS;
  private int endId;
  private int waitId;
  private int loopId;
  private int startId;

  private int loopCount;
  private int count;

  public override bool groundFirst() {
    float dis;

    switch (fz) {
    case 0:
      // Triggers when own x minus player x is under 80 facing left, or over -80 facing right; at x
      // 500 facing left, a player at 430 gives 70 and starts it.
      dis = this.actionPosition.x - pl.getPlayerPositon().x;
      switch (MoveDirection) {
      case ObjectDirection.LEFT:
        if (dis < 80.0f) {
          mainSS.setAnime(startId, 1, 0, Speed);
          fz = 1;
        }
        break;
      default:
        if (dis > -80.0f) {
          mainSS.setAnime(startId + 1, 1, 0, Speed);
          fz = 1;
        }
        break;
      }
      break;
    case 1:
      if (mainSS.AnimeEndFlag) {
        count = 0;
        switch (MoveDirection) {
        case ObjectDirection.LEFT:
          mainSS.setAnime(loopId, 1, 0, Speed);
          break;
        default:
          mainSS.setAnime(loopId + 1, 1, 0, Speed);
          break;
        }
        fz++;
      }
      break;
    case 2:
      if (mainSS.AnimeEndFlag) {
        // count is reset when the loop begins and grows at each loop end; with loopCount 3, the
        // loop plays four times before the end animation.
        count++;
        if (count > loopCount) {
          switch (MoveDirection) {
          case ObjectDirection.LEFT:
            mainSS.setAnime(endId, 1, 0, Speed);
            break;
          default:
            mainSS.setAnime(endId + 1, 1, 0, Speed);
            break;
          }
          fz++;
        }
        else {
          switch (MoveDirection) {
          case ObjectDirection.LEFT:
            mainSS.setAnime(loopId, 1, 0, Speed);
            break;
          default:
            mainSS.setAnime(loopId + 1, 1, 0, Speed);
            break;
          }
        }
      }
      break;
    case 3:
      if (mainSS.AnimeEndFlag) {
        switch (MoveDirection) {
        case ObjectDirection.LEFT:
          mainSS.setAnime(waitId, 0, 0, Speed);
          break;
        default:
          mainSS.setAnime(waitId + 1, 0, 0, Speed);
          break;
        }
        fz = 0;
      }
      break;
    case (int)PATTARN.DEAD:
      // fz++ leaves this case, so taskDead and the animation stop run once.
      fz++;
      taskDead();
      changeEnemyDamageColor();
      mainSS.stopAnime();
      break;
    }
    return true;
  }

  public override bool groundBack() {
    if (fz < deadSta && nowHp < 1) {
      fz = DeadSTANo;
    }
    return true;
  }

  public override void groundInit() {
    width = 10.0f;
    height = 10.0f;
    gravity = 0.125f;
    mainSS = SSContainers[0];
    mainSS.initSSData();
    mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
    mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
    mainSS.setAnimeActive(false);
    endId = mainSS.getAnimeIndexNo("endL");
    loopId = mainSS.getAnimeIndexNo("loopL");
    startId = mainSS.getAnimeIndexNo("startL");
    waitId = mainSS.getAnimeIndexNo("waitL");
    pl = sys.getPlayer();
    nowHp = 1;
    resetParameter();
    RaycastHit info;
    // A ray cast from 5 units ahead of the start position, in the facing direction and up to 20
    // long, moves the start and current x to the hit point when it hits.
    Vector3 headPos = startPosition;
    switch (MoveDirection) {
    case ObjectDirection.LEFT:
      headPos.x -= 5.0f;
      if (L2Math.MyRayCast(ref headPos, 1, out info, 20.0f, true)) {
        startPosition.x = actionPosition.x = info.point.x;
      }
      break;
    default:
      headPos.x += 5.0f;
      if (L2Math.MyRayCast(ref headPos, 3, out info, 20.0f, true)) {
        startPosition.x = actionPosition.x = info.point.x;
      }
      break;
    }
  }

  protected override bool resetParameter() {
    if (base.resetParameter()) {
      loopCount = getLevelModValue(this.baseLoppCount, hardestLoopCount);
      return true;
    }
    return false;
  }

  public override void resetActionCharacter(bool total_reset) {
    if (total_reset) nowHp = 1;
    if (nowHp > 0) {
      if (resetParameter()) {
        fz = 0;
        hSpeed = 0.0f;
        vSpeed = 0.0f;
        mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
        // Animation stays inactive from groundInit until this reset turns it on with the wait
        // loop.
        mainSS.setAnimeActive(true);
        locMode = preLocMode = LocationMode.FORCE_SETTING;
        switch (MoveDirection) {
        case ObjectDirection.LEFT:
          mainSS.setAnime(waitId, 0, 0, Speed);
          break;
        default:
          mainSS.setAnime(waitId + 1, 0, 0, Speed);
          break;
        }
      }
      else {
        taskOut();
      }
    }
    else {
      taskOut();
    }
  }

  public override void Final() {
    // Destroys the container's color blend and drops the reference before the base cleanup.
    mainSS.destroyColorBlend();
    mainSS = null;
    base.Final();
  }
}
