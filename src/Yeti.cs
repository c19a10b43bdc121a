/*
 * Drives a ground enemy that patrols, runs at a player it sees, slips on ice and throws snowballs
 * on snow. Each pass of groundFirst reads fz as the main state. While fz is START, it also reads
 * moveMode as a sub-state, then picks the next action through the start helpers and finishRun,
 * which set animation, hSpeed, moveMode and fz together. checkFloorGR records the surface under
 * the feet in footCon, which steers those choices. groundBack turns low HP into the death state,
 * or a back hit into a one-pass turn request. A snowball requested during a pass is thrown at its
 * end by shotSnowBall.
 */
using System;
using UnityEngine;
using L2Base;
using L2MobTask;

public class Yeti : GroundCharacter {
  /// <summary>
  /// Values stored in fz. START covers walking, running and slipping, told apart by moveMode (0
  /// walk, 1 run, 2 slip start, 3 ice slide, 4 get up next pass); a throw runs under get_start,
  /// then shot.
  /// </summary>
  private enum PATTARN {
    START = 0,
    RUN,
    FINISH = 3,
    TURN,
    get_start,
    shot,
    SLIP,
    DEAD,
    END
  };

  /// <summary>
  /// Prefab instantiated at the joint part for each throw; it must carry a StraitEnemyBullet
  /// component.
  /// </summary>
  public GameObject yetiSnowball;
  public int baseSnowBallPower;
  public float baseSnowBallSpeed;

  /// <summary>
  /// Passed with the matching base value to getLevelModValue in resetParameter to get the power and
  /// speed in use.
  /// </summary>
  public int hardestSnowBallPower = -1;
  public float hardestSnowBallSpeed = -1;

  private float snowBallSpeed;
  private SpriteStudioContainer mainSS;
  private int damageId;
  private int walkId;
  private int turnId;
  private int deadId;
  private int attackPreId;
  private int attackLId;
  private int attackRId;
  private int downId;
  private int slipId;
  private int upId;
  /// <summary>
  /// Surface code set by checkFloorGR: 0 other, 1 Bridge, 2 IceFloor, 3 SnowFloor.
  /// </summary>
  private int footCon;
  private float walkSpeed;
  private float runSpeed;
  private float slipSpeed;
  private GameObject joint;
  /// <summary>
  /// Sub-state read only while fz is START; see the PATTARN comment for its values.
  /// </summary>
  private int moveMode = 0;
  /// <summary>
  /// Set during a pass to throw a snowball at the end of that same pass.
  /// </summary>
  private bool snowBallFlg = false;
  /// <summary>
  /// Set by groundBack on a back hit and cleared at the end of every groundFirst pass, so it counts
  /// as an edge for at most one pass.
  /// </summary>
  private bool forceTurn = false;

  public Yeti() {
  }

  public override void groundInit() {
    gravity = 0.25f;
    fz = 0;
    width = 18.0f;
    height = 20.0f;
    // Animations are looked up by their left-facing name, and each setAnime call here uses id + 1
    // for facing right, so each right-facing animation must sit right after its left one.
    mainSS = SSContainers[0];
    mainSS.initSSData();
    mainSS.startColorBlend();
    mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
    mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
    damageId = mainSS.getAnimeIndexNo("damageL");
    walkId = mainSS.getAnimeIndexNo("walkL");
    turnId = mainSS.getAnimeIndexNo("turnL");
    deadId = mainSS.getAnimeIndexNo("deadL");
    attackPreId = mainSS.getAnimeIndexNo("attackPreL");
    attackLId = mainSS.getAnimeIndexNo("attackL");
    attackRId = mainSS.getAnimeIndexNo("attackR");
    downId = mainSS.getAnimeIndexNo("downL");
    slipId = mainSS.getAnimeIndexNo("slipL");
    upId = mainSS.getAnimeIndexNo("upL");
    joint = mainSS.getPartsJointObject("joint");
    pl = sys.getPlayer();
    // Starts with one HP; groundBack enters the death state once nowHp drops below 1.
    nowHp = 1;
  }

  /// <summary>
  /// Wraps the base floor check and, on a hit, maps the hit object's tag to footCon; on a miss
  /// footCon keeps its previous value.
  /// </summary>
  protected override bool checkFloorGR(ref Vector3 basePos, float distance, out float result) {
    if (base.checkFloorGR(ref basePos, distance, out result)) {
      if (lastRayHit.transform.tag == "Bridge") {
        this.footCon = 1;
      }
      else if (lastRayHit.transform.tag == "SnowFloor") {
        this.footCon = 3;
      }
      else if (lastRayHit.transform.tag == "IceFloor") {
        this.footCon = 2;
      }
      else {
        this.footCon = 0;
      }
      return true;
    }
    return false;
  }

  protected override bool resetParameter() {
    if (base.resetParameter()) {
      // A base value and its hardest value go through getLevelModValue; the results set the power
      // and speed each snowball gets.
      this.weaponAttackPower = getLevelModValue(this.baseSnowBallPower, hardestSnowBallPower);
      this.snowBallSpeed = getLevelModValue(this.baseSnowBallSpeed, hardestSnowBallSpeed);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Revives on a total reset, then either restarts the patrol with speeds scaled by Speed (Speed 1
  /// gives walk 0.65, run 1.25, slip 2.0) or removes the task when HP is gone or resetParameter
  /// fails.
  /// </summary>
  public override void resetActionCharacter(bool total_reset) {
    if (total_reset) nowHp = 1;
    if (nowHp > 0) {
      if (resetParameter()) {
        forceTurn = false;
        mainSS.setAnimeActive(true);
        mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
        walkSpeed = 0.65f * Speed;
        runSpeed = 1.25f * Speed;
        slipSpeed = 2.0f * Speed;
        snowBallFlg = false;
        startWalk();
      }
      else {
        taskOut();
      }
    }
    else {
      taskOut();
    }
  }

  /// <summary>
  /// Sets the walk animation and the signed walk speed for the facing, and returns fz to START with
  /// moveMode 0.
  /// </summary>
  private void startWalk() {
    locMode = LocationMode.GROUND;
    switch (MoveDirection) {
    case ObjectDirection.LEFT:
      mainSS.setAnime(walkId, 0, 0, Speed);
      this.hSpeed = -walkSpeed;
      break;
    default:
      mainSS.setAnime(walkId + 1, 0, 0, Speed);
      this.hSpeed = walkSpeed;
      break;
    }
    moveMode = 0;
    this.fz = 0;
  }

  /// <summary>
  /// Stops and plays the turn animation; the facing flips only when it ends, in the TURN branch of
  /// groundFirst.
  /// </summary>
  private void startTurn() {
    locMode = LocationMode.GROUND;
    switch (MoveDirection) {
    case ObjectDirection.LEFT:
      mainSS.setAnime(turnId, 1, 0, Speed);
      this.hSpeed = 0.0f;
      break;
    default:
      mainSS.setAnime(turnId + 1, 1, 0, Speed);
      this.hSpeed = 0.0f;
      break;
    }
    forceTurn = false;
    moveMode = 0;
    this.fz = (int)PATTARN.TURN;
  }

  /// <summary>
  /// When already in START, the current animation and hSpeed are kept, so running accelerates from
  /// the present speed; from any other state it first resets to a walk.
  /// </summary>
  private void startRun() {
    if (this.fz != (int)PATTARN.START) startWalk();
    moveMode = 1;
    this.fz = (int)PATTARN.START;
  }

  /// <summary>
  /// Plays the fall animation and launches at slipSpeed; moveMode 2 then chooses slide, throw or
  /// run by footCon.
  /// </summary>
  private void startSlip() {
    locMode = LocationMode.GROUND;
    switch (MoveDirection) {
    case ObjectDirection.LEFT:
      mainSS.setAnime(downId, 1, 0, Speed);
      this.hSpeed = -slipSpeed;
      break;
    default:
      mainSS.setAnime(downId + 1, 1, 0, Speed);
      this.hSpeed = slipSpeed;
      break;
    }
    playSE(238, 0.2f, 1.5f);
    moveMode = 2;
    this.fz = (int)PATTARN.START;
  }

  /// <summary>
  /// Stops and plays the getting-up animation; the FINISH branch resumes walking when it ends.
  /// </summary>
  private void finishRun() {
    this.fz = (int)PATTARN.FINISH;
    switch (MoveDirection) {
    case ObjectDirection.LEFT:
      mainSS.setAnime(upId, 1, 0, Speed);
      this.hSpeed = 0.0f;
      break;
    default:
      mainSS.setAnime(upId + 1, 1, 0, Speed);
      this.hSpeed = 0.0f;
      break;
    }
    moveMode = 0;
  }

  /// <summary>
  /// Stops and plays the wind-up; when it ends, the get_start branch sets snowBallFlg.
  /// </summary>
  private void startAttack() {
    switch (MoveDirection) {
    case ObjectDirection.LEFT:
      mainSS.setAnime(attackPreId, 1, 0, Speed);
      break;
    default:
      mainSS.setAnime(attackPreId + 1, 1, 0, Speed);
      break;
    }
    this.hSpeed = 0.0f;
    moveMode = 0;
    this.fz = (int)PATTARN.get_start;
  }

  private void shotSnowBall() {
    GameObject obj;
    StraitEnemyBullet snowball;
    string ssName;
    float angle;

    switch (MoveDirection) {
    case ObjectDirection.LEFT:
      mainSS.setAnime(attackLId, 1, 0, Speed);
      ssName = "snowL";
      angle = (float)Math.PI;
      break;
    default:
      mainSS.setAnime(attackRId, 1, 0, Speed);
      ssName = "snowR";
      angle = 0.0f;
      break;
    }

    // The angle is in radians, pi for left and 0 for right, nudged by one of five offsets: +0.1,
    // +0.15, -0.1, -0.2, or +0.2 for any other roll; facing right with roll 3 gives -0.2.
    switch (L2MobTask.MoveCharacterBase.getRandom(5)) {
    case 0:
      angle += 0.1f;
      break;
    case 1:
      angle += 0.15f;
      break;
    case 2:
      angle -= 0.1f;
      break;
    case 3:
      angle -= 0.2f;
      break;
    default:
      angle += 0.2f;
      break;
    }

    // Forces the new attack animation to update now, so the joint position used as the spawn point
    // follows it.
    mainSS.forceUpdate();
    mainSS.resetForceUpdateFlag();
    obj = UnityEngine.Object.Instantiate(yetiSnowball, joint.transform.position, Quaternion.identity) as GameObject;
    snowball = obj.GetComponent<StraitEnemyBullet>();
    snowball.initTask();
    // The bullet gets the power and speed from resetParameter and the L or R sprite name for the
    // facing.
    snowball.setBulletParameter(this.weaponAttackPower, this.snowBallSpeed, 1.0f, angle, ssName, true);
    playSE(231, 0.8f, 1.5f);
    // Enters shot; its branch throws again while the player stays in sight.
    this.fz = (int)PATTARN.shot;
    snowBallFlg = false;
  }

  public override bool groundFirst() {
    float dis;
    bool plFlg = false;
    bool edgeCheck = false;
    // Death runs once: the dead animation and taskDead start at DeadSTANo, and fz++ moves past it
    // so later passes return at once.
    if (fz == DeadSTANo) {
      switch (MoveDirection) {
      case ObjectDirection.LEFT:
        mainSS.setAnime(deadId, 1);
        break;
      default:
        mainSS.setAnime(deadId + 1, 1);
        break;
      }
      taskDead();
      changeEnemyDamageColor();
      fz++;
      forceTurn = false;
      return true;
    }
    else if (fz > DeadSTANo) {
      return true;
    }

    // GROUND after GROUND is normal movement; the other branches handle landing and leaving the
    // ground.
    switch (locMode) {
    case LocationMode.GROUND:
      switch (preLocMode) {
      case LocationMode.GROUND:
        switch (fz) {
        case (int)PATTARN.START:
          // When limitFlg has the bit worth 2 or 8, the position is pushed back by hOver and
          // treated as an edge, and the sight check is skipped, so plFlg stays false.
          if ((limitFlg & 10) != 0) {
            actionPosition.x += hOver;
            edgeCheck = true;
          }
          else {
            plFlg = checkPlayerInSight(400.0f);
          }
          switch (MoveDirection) {
          case ObjectDirection.LEFT:
            // A wall hit on the facing side (collHitFlag 8 for left, 4 for right) or a floor edge
            // ahead counts as an edge.
            if ((collHitFlag & 8) != 0 || this.checkLeftFloorEdge(ref actionPosition, out dis)) edgeCheck = true;
            break;
          default:
            if ((collHitFlag & 4) != 0 || this.checkRightFloorEdge(ref actionPosition, out dis)) edgeCheck = true;
            break;
          }
          if (forceTurn) edgeCheck = true;
          switch (this.moveMode) {
          // Walking: a seen player leads to a throw on snow, a turn at an edge, or a run; with no
          // player seen, only an edge changes state.
          case 0:
            if (plFlg) {
              if (footCon == 3) startAttack();
              else if (edgeCheck) startTurn();
              else startRun();
            }
            else if (edgeCheck) {
              startTurn();
            }
            break;
          case 1:
            switch (MoveDirection) {
            case ObjectDirection.LEFT:
              // Running gains 1.5% of runSpeed per pass; with Speed 1 that is 0.01875, so from
              // walk speed 0.65 it reaches 1.25 in 32 passes.
              this.hSpeed -= runSpeed * 0.015f;
              if (plFlg) {
                // At an edge while chasing: on snow, stop and wind up; elsewhere, fall in place,
                // and moveMode 4 gets up on the next pass.
                if (edgeCheck) {
                  if (footCon == 3) {
                    this.hSpeed = 0;
                    startAttack();
                  }
                  else {
                    startSlip();
                    this.hSpeed = 0;
                    moveMode = 4;
                  }
                }
                else if (this.hSpeed < -runSpeed) {
                  this.hSpeed = -runSpeed;
                  switch(footCon) {
                  case 2:
                    startSlip();
                    break;
                  case 3:
                    this.hSpeed = 0;
                    startAttack();
                    break;
                  }
                }
              }
              else if (edgeCheck) startTurn();
              else startWalk();
              break;
            default:
              this.hSpeed += runSpeed * 0.015f;
              if (plFlg) {
                if (edgeCheck) {
                  if (footCon == 3) {
                    this.hSpeed = 0;
                    startAttack();
                  }
                  else {
                    startSlip();
                    this.hSpeed = 0;
                    moveMode = 4;
                  }
                }
                else if (this.hSpeed > runSpeed) {
                  this.hSpeed = runSpeed;
                  switch(footCon) {
                  case 2:
                    startSlip();
                    break;
                  case 3:
                    this.hSpeed = 0;
                    startAttack();
                    break;
                  }
                }
              }
              else if (edgeCheck) startTurn();
              else startWalk();
              break;
            }
            break;
          // Slip start by floor: on ice, when the fall ends, loop the slide animation and slide
          // on, or stop at an edge. On snow, stop, and when the fall ends, throw or get up.
          // Elsewhere, stop at once and run again or get up.
          case 2:
            switch (footCon) {
            case 2:
              if (mainSS.AnimeEndFlag) {
                switch (MoveDirection) {
                case ObjectDirection.LEFT:
                  mainSS.setAnime(slipId, 0, 0, Speed);
                  break;
                default:
                  mainSS.setAnime(slipId + 1, 0, 0, Speed);
                  break;
                }
                if (edgeCheck) {
                  this.hSpeed = 0;
                  moveMode = 4;
                }
                else {
                  moveMode = 3;
                }
              }
              break;
            case 3:
              this.hSpeed = 0;
              if (mainSS.AnimeEndFlag) {
                if (plFlg) snowBallFlg = true;
                else finishRun();
              }
              break;
            default:
              this.hSpeed = 0;
              if (plFlg) startRun();
              else finishRun();
              break;
            }
            break;
          // Ice slide: speed drops by 1.5% of walkSpeed per pass, against the facing; with Speed 1
          // and nothing else changing hSpeed, a slide from 2.0 falls below 0.65 after 139 passes.
          case 3:
            switch (MoveDirection) {
            case ObjectDirection.LEFT:
              this.hSpeed += walkSpeed * 0.015f;
              break;
            default:
              this.hSpeed -= walkSpeed * 0.015f;
              break;
            }
            if (footCon == 2) {
              // While chasing on ice, the run resumes once the slide slows below walk speed, since
              // startRun keeps the current speed; with no player seen, the speed is kept from
              // reversing, and it gets up once within 0.01 of zero.
              if (plFlg) {
                if (edgeCheck) {
                  moveMode = 4;
                  this.hSpeed = 0;
                }
                else {
                  switch (MoveDirection) {
                  case ObjectDirection.LEFT:
                    // The hSpeed tests compare against walkSpeed in the facing direction.
                    if (this.hSpeed > -walkSpeed) {
                      startRun();
                    }
                    break;
                  default:
                    if (this.hSpeed < walkSpeed) {
                      startRun();
                    }
                    break;
                  }
                }
              }
              else {
                if (edgeCheck) {
                  this.hSpeed = 0;
                }
                else {
                  switch (MoveDirection) {
                  case ObjectDirection.LEFT:
                    if (this.hSpeed > 0) {
                      this.hSpeed = 0;
                    }
                    break;
                  default:
                    if (this.hSpeed < 0) {
                      this.hSpeed = 0;
                    }
                    break;
                  }
                }
                if (L2Math.about(hSpeed, 0.0f, 0.01f)) finishRun();
              }
            }
            else {
              // Slid off the ice while chasing: on snow, stop and throw; at an edge, stop and get
              // up next pass; otherwise run; with no player seen, get up.
              if (plFlg) {
                if (footCon == 3) {
                  this.hSpeed = 0;
                  snowBallFlg = true;
                }
                else if (edgeCheck) {
                  moveMode = 4;
                  this.hSpeed = 0;
                }
                else startRun();
              }
              else finishRun();
            }
            break;
          case 4:
            finishRun();
            break;
          }
          break;
        case (int)PATTARN.FINISH:
          if (mainSS.AnimeEndFlag) {
            startWalk();
          }
          break;
        // The facing flips only after the turn animation ends, then walking restarts in the new
        // direction.
        case (int)PATTARN.TURN:
          if (mainSS.AnimeEndFlag) {
            switch (MoveDirection) {
            case ObjectDirection.LEFT:
              MoveDirection = ObjectDirection.RIGHT;
              break;
            default:
              MoveDirection = ObjectDirection.LEFT;
              break;
            }
            startWalk();
          }
          break;
        case (int)PATTARN.get_start:
          if (mainSS.AnimeEndFlag) {
            snowBallFlg = true;
          }
          break;
        // After each throw, another follows at once while checkPlayerInSight(400) holds; otherwise
        // it gets up.
        case (int)PATTARN.shot:
          if (mainSS.AnimeEndFlag) {
            if (checkPlayerInSight(400.0f)) {
              snowBallFlg = true;
            }
            else {
              finishRun();
            }
          }
          break;
        case (int)PATTARN.SLIP:
          if (mainSS.AnimeEndFlag) {
            finishRun();
          }
          break;
        }
        break;
      default:
        // Just landed: stop and play the fall animation under SLIP, whose branch gets up when it
        // ends.
        hSpeed = 0.0f;
        vSpeed = 0.0f;
        switch (MoveDirection) {
        case ObjectDirection.LEFT:
          mainSS.setAnime(downId, 1, 0, Speed);
          break;
        default:
          mainSS.setAnime(downId + 1, 1, 0, Speed);
          break;
        }
        fz = (int)PATTARN.SLIP;
        break;
      }
      break;
    default:
      // Just left the ground: stop and reset fz to START; landing later goes through the fall
      // branch above.
      switch (preLocMode) {
      case LocationMode.GROUND:
        hSpeed = 0.0f;
        vSpeed = 0.0f;
        fz = (int)PATTARN.START;
        break;
      }
      break;
    }

    // A throw requested anywhere in this pass happens here, after the state logic; forceTurn is
    // cleared so a back hit affects one pass only.
    if (snowBallFlg) shotSnowBall();
    forceTurn = false;

    return true;
  }

  public override bool groundBack() {
    // Death is entered only from a living state, so a later call does not restart it; otherwise a
    // hit from behind makes groundFirst treat the way ahead as an edge.
    if (fz < deadSta && nowHp < 1) {
      fz = deadSta;
    }
    else if (backHit) {
      forceTurn = true;
    }
    return true;
  }
}
