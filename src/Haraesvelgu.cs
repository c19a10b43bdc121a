/*
 * Runs a flying boss enemy as a numbered state machine in groundFirst, where the switch on fz
 * picks the step taken on each call. The start* helpers only set targetPos, the signed target
 * speeds, an animation and the next fz. Travel is then left to the easing in xMoveCheck and
 * yMoveCheck. attackSelect walks attackSta through a fixed attack order, which is longer when
 * hardMode is set, and every attack finishes by calling attackSelect again. The states depend on
 * limits, speeds and level-scaled bullet values that only resetActionCharacter fills, through
 * resetParameter. groundBack switches to the death branch once nowHp falls below 1.
 */
using UnityEngine;

/// <summary>
/// Sets gravity to 0 in groundInit and moves on both axes only by writing hSpeed and vSpeed, so
/// every state decides its motion explicitly.
/// </summary>
public class Haraesvelgu : L2MobTask.GroundCharacter
{
    /// <summary>
    /// Each base value is paired with a hardest value of the same name. resetParameter passes both
    /// to getLevelModValue and keeps the result in a private field, so these public numbers are
    /// never read directly during play.
    /// </summary>
    public int baseFireBall1Power = 16;
    /// <summary>
    /// Compared with nowGameLevel in resetActionCharacter. At or above it, hardMode adds six
    /// entries to the attack order, fires four side beams instead of two, and follows each dive
    /// with a ball attack.
    /// </summary>
    public int hardModeDifficulty;
    public int hardestFireBall1Power = -1;
    public float baseFireBall1Speed = 1;
    public float hardestFireBall1Speed = -1;
    public int baseFireBall2Power = 16;
    public int hardestFireBall2Power = -1;
    public float baseFireBall2Speed = 4;
    public float hardestFireBall2Speed = -1;
    public int baseFireBall2IntervalFrame = 30;
    public int hardestFireBall2IntervalFrame = -1;
    public int baseSideBeamPower = 8;
    public int hardestSideBeamPower = -1;
    public float baseSideBeamSpeed = 1;
    public float hardestSideBeamSpeed = -1;
    /// <summary>
    /// Each spawn calls GetComponent for one type and uses the result at once. fireBallPrefab must
    /// carry RatatoskFire, freezFirePrefab HomingEnemyBullet, and sideBeamPrefab HresvergBeam.
    /// </summary>
    public GameObject fireBallPrefab;
    public GameObject freezFirePrefab;
    public GameObject sideBeamPrefab;
    L2MobTask.SpriteStudioContainer mainSS;    // メインのSSデータ　※継承スプライトを使う場合は変更する必要あり
    /// <summary>
    /// Joint objects are fetched by name once in groundInit. Their positions are read at the moment
    /// of each spawn, so bullets start wherever the animated part is on that call.
    /// </summary>
    GameObject jointMouth;
    GameObject joint11;
    GameObject joint12;
    GameObject joint21;
    GameObject joint22;
    GameObject jointHandF;
    GameObject jointHandB;
    /// <summary>
    /// Animation indices are looked up once in groundInit. For wait, turn, attack, dive and dead,
    /// the code treats the stored index as the LEFT version and index + 1 as the other side. The
    /// dive ids are also used with offsets +1, +2 and +3, so the sprite data must keep those clips
    /// adjacent in that order.
    /// </summary>
    int attackId;
    int attack2LId;
    int attack2RId;
    int attack3LId;
    int attack3RId;
    int diveLId;
    int diveRId;
    int waitId;
    int turnId;
    int deadId;

    /// <summary>
    /// Level-scaled copies of the public tuning values, recomputed by resetParameter on every
    /// successful reset.
    /// </summary>
    int fireBall1Pow;
    int fireBall2Pow;
    int beamPow;
    /// <summary>
    /// Copied from the level check in resetActionCharacter and read by attackSelect, by the beam
    /// spawn and after a dive.
    /// </summary>
    bool hardMode;

    /// <summary>
    /// The ball held in a hand between ballAction's spawn step and its throw step. It is null
    /// whenever no ball is held, which lets the spawn step drop a leftover ball before overwriting
    /// the reference.
    /// </summary>
    RatatoskFire fireball;

    float fireBall1Spd;
    float fireBall2Spd;
    float beamSpd;

    /// <summary>
    /// Level-scaled gap between homing bullets in the sweep state. count must exceed it before a
    /// bullet spawns, so a value of 30 gives one bullet every 31 calls.
    /// </summary>
    int fireballInrerval;
    /// <summary>
    /// Set to 8 * Speed on reset. It serves as the horizontal cruise speed when repositioning, and
    /// also as a distance unit: 10 * moveSpd ahead before a turned dive, and 120 * moveSpd back
    /// after a hard-mode dive.
    /// </summary>
    float moveSpd;
    /// <summary>
    /// Inner edges of the view, inset by half the width so the sprite stays fully inside. They are
    /// the end points of the fire sweep and the clamps applied while diving.
    /// </summary>
    float limitLeft;
    float limitRight;

    /// <summary>
    /// Position in the attack order used by attackSelect. The last entry sets it to -1 and the
    /// shared increment brings it to 0, so the order repeats.
    /// </summary>
    int attackSta;

    /// <summary>
    /// The fz value that case 1 switches to once both axes arrive at targetPos. The start helpers
    /// set it to 3 for the beam, 12 for the ball attack and 15 for the fire sweep.
    /// </summary>
    int targetSta;
    /// <summary>
    /// Goal position and signed cruise speeds read by xMoveCheck and yMoveCheck. The sign of each
    /// speed, not the actual gap, decides which way those methods treat as approach.
    /// </summary>
    Vector3 targetPos;
    float targetVspd;
    float targetHspd;
    /// <summary>
    /// During a dive, nowSpd ramps between 0 and diveSpd along the fixed angle diveRad, which is
    /// chosen once when the dive starts.
    /// </summary>
    float nowSpd;
    float diveSpd;
    float diveRad;

    /// <summary>
    /// Step counter for ballAction. Steps 0 and 2 wait for anime flag 0 to become 1 and spawn a
    /// ball; steps 1 and 3 wait for it to return to 0 and throw. At 4 no case matches, so nothing
    /// happens until a caller resets it to 0.
    /// </summary>
    int ballSta;
    /// <summary>
    /// Only the sweep state increments and resets it. It is not cleared when a sweep starts, so the
    /// count carries over from the previous sweep.
    /// </summary>
    int count;
    /// <summary>
    /// Set when a turn animation starts. turnToWaitAnime flips MoveDirection only while this is
    /// set, so each turn changes the facing exactly once, after the animation ends.
    /// </summary>
    bool turnCheck;
    bool firstEnter;

    /// <summary>
    /// Spawns and throws up to two balls per attack animation pass: first from the back hand, then
    /// from the front. Each step waits for an edge of anime flag 0 rather than counting calls.
    /// Callers set ballSta back to 0 whenever the attack animation restarts, which re-arms both
    /// throws.
    /// </summary>
    private void ballAction()
    {
        switch (ballSta)
        {
            case 0:
                if (mainSS.getAnimeFlag(0) == 1)
                {
                    if (fireball != null)
                        fireball.dropFire();

                    // setBulletParameter receives the hand joint object itself, along with the
                    // scaled power and speed, not just the spawn position.
                    fireball = Instantiate(fireBallPrefab, jointHandB.transform.position, Quaternion.identity).GetComponent<RatatoskFire>();
                    fireball.initTask();
                    fireball.setBulletParameter(jointHandB, fireBall1Pow, fireBall1Spd);

                    playSE(jointHandB, 9, 1, 1.0f);
                    ballSta++;
                }
                break;
            case 1:
                if (mainSS.getAnimeFlag(0) == 0)
                {
                    if (fireball != null)
                    {
                        // Aims 10 units above the player position and forces the aim point at
                        // least 10 units ahead of the hand in the facing direction. For example,
                        // facing LEFT with the hand at x 300 and the player at x 320, sp.x becomes
                        // 290, so a throw never goes backwards.
                        Vector3 sp = pl.getPlayerPositon();
                        sp.y += 10;
                        switch (MoveDirection)
                        {
                            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                if (sp.x > jointHandB.transform.position.x - 10)
                                    sp.x = jointHandB.transform.position.x - 10;

                                break;
                            default:
                                if (sp.x < jointHandB.transform.position.x + 10)
                                    sp.x = jointHandB.transform.position.x + 10;

                                break;
                        }
                        fireball.throwFire(ref sp);
                        playSE(jointHandB, 51, 1, 1.0f);
                        playSE(jointHandB, 61, 1, 1.3f);
                    }
                    // Cleared even when it was already null, so the next spawn step finds no held
                    // ball.
                    fireball = null;
                    ballSta++;
                }
                break;
            // Steps 2 and 3 repeat the spawn-and-throw pair for the front hand, with the same
            // aiming rule.
            case 2:
                if (mainSS.getAnimeFlag(0) == 1)
                {
                    if (fireball != null)
                        fireball.dropFire();

                    fireball = Instantiate(fireBallPrefab, jointHandF.transform.position, Quaternion.identity).GetComponent<RatatoskFire>();
                    fireball.initTask();
                    fireball.setBulletParameter(jointHandF, fireBall1Pow, fireBall1Spd);

                    playSE(jointHandF, 9, 1, 1.0f);
                    ballSta++;
                }
                break;
            case 3:
                if (mainSS.getAnimeFlag(0) == 0)
                {
                    if (fireball != null)
                    {
                        Vector3 sp = pl.getPlayerPositon();
                        sp.y += 10;
                        switch (MoveDirection)
                        {
                            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                if (sp.x > jointHandF.transform.position.x - 10)
                                    sp.x = jointHandF.transform.position.x - 10;

                                break;
                            default:
                                if (sp.x < jointHandF.transform.position.x + 10)
                                    sp.x = jointHandF.transform.position.x + 10;

                                break;
                        }
                        fireball.throwFire(ref sp);
                        playSE(jointHandF, 51, 1, 1.0f);
                        playSE(jointHandF, 61, 1, 1.3f);
                    }
                    fireball = null;
                    ballSta++;
                }
                break;
        }
    }

    /// <summary>
    /// Moves the boss to the screen edge opposite dir, just inside the top, and turns it to face
    /// dir if needed. attackSelect passes the player's side as dir, so the boss ends up across the
    /// screen facing the player. Case 1 performs the travel and case 12 starts the throws.
    /// </summary>
    private void startBallAttack(L2MobTask.MoveCharacterBase.ObjectDirection dir)
    {
        // If the y target equals the current y, targetVspd keeps its old value. yMoveCheck still
        // reports arrival at once, because a zero gap counts as reached in both sign branches.
        targetPos.y = myView.LimitTop - (height * 0.5f + 10);
        if (targetPos.y < actionPosition.y)
            targetVspd = -4 * Speed;
        else if (targetPos.y > actionPosition.y)
            targetVspd = 4 * Speed;

        switch (dir)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                targetPos.x = myView.LimitRight - width * 0.5f;
                // turnId + 1 is the turn animation used while facing RIGHT, and turnId the one
                // used while facing LEFT. turnToWaitAnime performs the actual flip of
                // MoveDirection when the animation ends.
                if (MoveDirection != dir)
                {
                    mainSS.setAnime(turnId + 1, 1, 0, Speed);
                    turnCheck = true;
                }
                break;
            default:
                targetPos.x = myView.LimitLeft + width * 0.5f;
                if (MoveDirection != dir)
                {
                    mainSS.setAnime(turnId, 1, 0, Speed);
                    turnCheck = true;
                }
                break;
        }
        if (targetPos.x < actionPosition.x)
            targetHspd = -moveSpd;
        else if (targetPos.x > actionPosition.x)
            targetHspd = moveSpd;
        // fz 1 travels to targetPos and then switches to targetSta 12.
        fz = 1;
        targetSta = 12;
        ballSta = 0;
    }

    /// <summary>
    /// Sends the boss to the horizontal centre, 40 units past LimitTop plus its height, rising at
    /// 20 * Speed. Case 3 snaps to that point and then brings the boss back in for the beams.
    /// </summary>
    private void startBeam()
    {
        targetPos.y = myView.LimitTop + height + 40;
        targetPos.x = (myView.LimitLeft + myView.LimitRight) * 0.5f;
        targetVspd = 20 * Speed;
        // Moving left while facing RIGHT starts a turn. Otherwise the wait animation is only
        // restarted when a different animation is playing, so a running wait loop is not reset.
        if (targetPos.x < actionPosition.x)
        {
            targetHspd = -moveSpd;
            if (MoveDirection == L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT)
            {
                turnCheck = true;
                mainSS.setAnime(turnId + 1, 1, 0, Speed);
            }
            else if (mainSS.CurrentAnimeIndex != waitId)
                mainSS.setAnime(waitId, 0, 0, Speed);
        }
        else if (targetPos.x > actionPosition.x)
        {
            targetHspd = moveSpd;
            if (MoveDirection == L2MobTask.MoveCharacterBase.ObjectDirection.LEFT)
            {
                turnCheck = true;
                mainSS.setAnime(turnId, 1, 0, Speed);
            }
            else if (mainSS.CurrentAnimeIndex != waitId + 1)
                mainSS.setAnime(waitId + 1, 0, 0, Speed);
        }
        else
        {
            targetHspd = 0;
            switch (MoveDirection)
            {
                case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                    mainSS.setAnime(waitId, 0, 0, Speed);
                    break;
                default:
                    mainSS.setAnime(waitId + 1, 0, 0, Speed);
                    break;
            }
        }
        fz = 1;
        targetSta = 3;   // beam
    }

    /// <summary>
    /// If the player is level with the boss or ahead of it in the facing direction, the diveLId + 2
    /// (or diveRId + 2) animation starts in place and fz goes to 7. Otherwise the boss drifts 10 *
    /// moveSpd units ahead (80 at Speed 1, clamped inside the view) and 5 units up while turning,
    /// and fz 6 waits before the dive animation.
    /// </summary>
    private void startDive()
    {
        Vector3 tp = pl.getPlayerPositon();
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                if (tp.x <= actionPosition.x)
                {
                    // The target equals the current position, so the easing calls in case 7 arrive
                    // immediately and hold the boss still.
                    targetPos.y = actionPosition.y;
                    targetPos.x = actionPosition.x;
                    mainSS.setAnime(diveLId + 2, 1, 0, Speed);
                    fz = 7;    // dive
                }
                else
                {
                    targetPos.y = actionPosition.y + 5;
                    targetPos.x = actionPosition.x - 10 * moveSpd;

                    if (targetPos.x < myView.LimitLeft + width * 0.5f)
                        targetPos.x = myView.LimitLeft + width * 0.5f;
                    targetVspd = 1 * Speed;
                    targetHspd = -moveSpd;

                    turnCheck = true;
                    mainSS.setAnime(turnId, 1, 0, Speed);
                    fz = 6;   // turn
                }
                break;
            default:
                if (tp.x >= actionPosition.x)
                {
                    targetPos.y = actionPosition.y;
                    targetPos.x = actionPosition.x;
                    mainSS.setAnime(diveRId + 2, 1, 0, Speed);
                    fz = 7;    // dive
                }
                else
                {
                    targetPos.y = actionPosition.y + 5;
                    targetPos.x = actionPosition.x + 10 * moveSpd;

                    if (targetPos.x > myView.LimitRight - width * 0.5f)
                        targetPos.x = myView.LimitRight - width * 0.5f;

                    targetVspd = 1 * Speed;
                    targetHspd = moveSpd;

                    turnCheck = true;
                    mainSS.setAnime(turnId + 1, 1, 0, Speed);
                    fz = 6;   // turn
                }
                break;
        }
    }

    /// <summary>
    /// Flies above the top, to LimitTop + height + 40, toward limitLeft when dir is LEFT and toward
    /// limitRight otherwise, turning to face dir on the way. Case 1 then switches to case 15, which
    /// begins the sweep.
    /// </summary>
    private void startFreezFire(L2MobTask.MoveCharacterBase.ObjectDirection dir)
    {
        targetPos.y = myView.LimitTop + height + 40;
        targetVspd = 20 * Speed;
        switch (dir)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                targetPos.x = limitLeft;
                if (MoveDirection != dir)
                {
                    turnCheck = true;
                    mainSS.setAnime(turnId + 1, 1, 0, Speed);
                }
                else if (mainSS.CurrentAnimeIndex != waitId)
                    mainSS.setAnime(waitId, 0, 0, Speed);
                break;
            default:
                targetPos.x = limitRight;
                if (MoveDirection == L2MobTask.MoveCharacterBase.ObjectDirection.LEFT)
                {
                    turnCheck = true;
                    mainSS.setAnime(turnId, 1, 0, Speed);
                }
                else if (mainSS.CurrentAnimeIndex != waitId + 1)
                    mainSS.setAnime(waitId + 1, 0, 0, Speed);
                break;
        }

        // When x already matches, no travel is needed and the wait animation for the current
        // facing starts instead.
        if (targetPos.x < actionPosition.x)
            targetHspd = -moveSpd;
        else if (targetPos.x > actionPosition.x)
            targetHspd = moveSpd;
        else
        {
            targetHspd = 0;
            switch (MoveDirection)
            {
                case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                    mainSS.setAnime(waitId, 0, 0, Speed);
                    break;
                default:
                    mainSS.setAnime(waitId + 1, 0, 0, Speed);
                    break;
            }
        }
        fz = 1;
        targetSta = 15;   // fireAttack
    }

    /// <summary>
    /// Picks the next attack from attackSta and advances it. Normal order: freeze fire, ball
    /// attack, dive, beam. Hard order: beam, dive, freeze fire, ball attack, dive, beam, freeze
    /// fire, beam, dive, ball attack.
    /// </summary>
    private void attackSelect()
    {
        Vector3 pl_pos = pl.getPlayerPositon();
        // Cleared before any start helper may set it again, so a leftover flag from an unfinished
        // turn cannot flip the facing during the next move.
        turnCheck = false;

        if (hardMode)
        {
            switch (attackSta)
            {
                case 0:
                    startBeam();
                    break;
                case 1:
                    startDive();
                    break;
                case 2:
                    // Freeze fire passes RIGHT when the player is to the boss's left, which sends
                    // the boss to limitRight facing RIGHT.
                    if (actionPosition.x > pl_pos.x)
                        startFreezFire(L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT);
                    else
                        startFreezFire(L2MobTask.MoveCharacterBase.ObjectDirection.LEFT);
                    break;
                case 3:
                    // The ball attack passes the player's side. Equal x counts as LEFT.
                    if (actionPosition.x < pl_pos.x)
                        startBallAttack(L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT);
                    else
                        startBallAttack(L2MobTask.MoveCharacterBase.ObjectDirection.LEFT);
                    break;
                case 4:
                    startDive();
                    break;
                case 5:
                    startBeam();
                    break;
                case 6:
                    if (actionPosition.x > pl_pos.x)
                        startFreezFire(L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT);
                    else
                        startFreezFire(L2MobTask.MoveCharacterBase.ObjectDirection.LEFT);
                    break;
                case 7:
                    startBeam();
                    break;
                case 8:
                    startDive();
                    break;
                default:
                    if (actionPosition.x < pl_pos.x)
                        startBallAttack(L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT);
                    else
                        startBallAttack(L2MobTask.MoveCharacterBase.ObjectDirection.LEFT);
                    // Set to -1 so that the increment below wraps the order to 0.
                    attackSta = -1;
                    break;
            }
        }
        else
        {
            // The normal order has four entries; the default branch handles the beam and the wrap.
            switch (attackSta)
            {
                case 0:
                    if (actionPosition.x > pl_pos.x)
                        startFreezFire(L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT);
                    else
                        startFreezFire(L2MobTask.MoveCharacterBase.ObjectDirection.LEFT);
                    break;
                case 1:
                    if (actionPosition.x < pl_pos.x)
                        startBallAttack(L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT);
                    else
                        startBallAttack(L2MobTask.MoveCharacterBase.ObjectDirection.LEFT);
                    break;
                case 2:
                    startDive();
                    break;
                default:
                    startBeam();
                    attackSta = -1;
                    break;
            }
        }
        attackSta++;
    }

    /// <summary>
    /// Finishes a pending turn. Once the turn animation ends, it flips MoveDirection and starts the
    /// looping wait animation for the new side, returning true only on that call. It is polled from
    /// several states, so the flip happens in whichever state is current when the animation ends.
    /// </summary>
    private bool turnToWaitAnime()
    {
        if (turnCheck && mainSS.AnimeEndFlag)
        {
            turnCheck = false;
            switch (MoveDirection)
            {
                case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                    MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                    mainSS.setAnime(waitId + 1, 0, 0, Speed);
                    break;
                default:
                    MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                    mainSS.setAnime(waitId, 0, 0, Speed);
                    break;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Eases hSpeed toward targetPos.x and returns a status. It returns 0 while 20 or more units
    /// remain, accelerating by 16% of targetHspd per call up to targetHspd. It returns 1 inside 20
    /// units, braking by 10% per call but never below a tenth of targetHspd. It returns 2 once the
    /// target is reached or passed, snapping x to it and zeroing hSpeed.
    /// </summary>
    private byte xMoveCheck()
    {
        byte sta = 0;
        float dx = targetPos.x - actionPosition.x;
        // The branch follows the sign of targetHspd. A target lying on the other side of that
        // direction counts as already passed and is snapped to at once.
        if (targetHspd < 0)
        {
            // Example: targetHspd -8 from rest gives hSpeed -1.28, then -2.56, and so on, clamping
            // at -8 on the seventh call.
            if (dx <= -20)
            {
                hSpeed += 0.16f * targetHspd;
                if (hSpeed < targetHspd)
                    hSpeed = targetHspd;
            }
            else
            {
                if (dx >= 0)
                {
                    actionPosition.x = targetPos.x;
                    hSpeed = 0;
                    sta = 2;
                }
                else
                {
                    // Subtracting 10% of a negative target speed slows the leftward motion. From
                    // -8 this goes -7.2, then -6.4, and so on, stopping at -0.8 until arrival.
                    hSpeed -= 0.1f * targetHspd;
                    if (hSpeed > 0.1f * targetHspd)
                        hSpeed = 0.1f * targetHspd;
                    sta = 1;
                }
            }
        }
        else
        {
            // This branch also serves targetHspd 0. Then hSpeed stays clamped at 0 while 20 or
            // more units away, and arrival only happens when the gap is already 20 or less.
            if (dx >= 20)
            {
                hSpeed += 0.16f * targetHspd;
                if (hSpeed > targetHspd)
                    hSpeed = targetHspd;
            }
            else
            {
                if (dx <= 0)
                {
                    actionPosition.x = targetPos.x;
                    hSpeed = 0;
                    sta = 2;
                }
                else
                {
                    hSpeed -= 0.1f * targetHspd;
                    if (hSpeed < 0.1f * targetHspd)
                        hSpeed = 0.1f * targetHspd;
                    sta = 1;
                }
            }
        }
        return sta;
    }

    /// <summary>
    /// Vertical counterpart of xMoveCheck, with the same 20-unit window and the same return codes,
    /// but acceleration is 8% of targetVspd per call. Example: targetVspd 20 from rest adds 1.6 per
    /// call and clamps at 20 on the thirteenth call.
    /// </summary>
    private byte yMoveCheck()
    {
        byte sta = 0;
        float dy = targetPos.y - actionPosition.y;
        if (targetVspd < 0)
        {
            if (dy <= -20)
            {
                vSpeed += 0.08f * targetVspd;
                if (vSpeed < targetVspd)
                    vSpeed = targetVspd;
            }
            else
            {
                if (dy >= 0)
                {
                    actionPosition.y = targetPos.y;
                    vSpeed = 0;
                    sta = 2;
                }
                else
                {
                    // Inside the window the vertical speed decays by a tenth of the target per
                    // call, but never drops below that tenth, so the boss keeps creeping until the
                    // gap closes.
                    vSpeed -= 0.1f * targetVspd;
                    if (vSpeed > 0.1f * targetVspd)
                        vSpeed = 0.1f * targetVspd;
                    sta = 1;
                }
            }
        }
        else
        {
            if (dy >= 20)
            {
                vSpeed += 0.08f * targetVspd;
                if (vSpeed > targetVspd)
                    vSpeed = targetVspd;
            }
            else
            {
                if (dy <= 0)
                {
                    actionPosition.y = targetPos.y;
                    vSpeed = 0;
                    sta = 2;
                }
                else
                {
                    vSpeed -= 0.1f * targetVspd;
                    if (vSpeed < 0.1f * targetVspd)
                        vSpeed = 0.1f * targetVspd;
                    sta = 1;
                }
            }
        }
        return sta;
    }

    /// <summary>
    /// Runs one step of the state selected by fz and always returns true. Many cases call
    /// xMoveCheck and yMoveCheck only to keep easing toward targetPos while they wait for an
    /// animation to end.
    /// </summary>
    public override bool groundFirst()
    {
        switch (fz)
        {
            // Entry glide: hSpeed and vSpeed decay toward zero by 0.06 and 0.08 per call. The
            // first attack is chosen only on a call where neither speed is left nonzero. From the
            // reset speeds of ±6, hSpeed needs about 100 calls and vSpeed about 75.
            case 0:    // move
                if (firstEnter)
                {
                    firstEnter = false;
                    playSE(193, 1, 1);
                }
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(waitId, 1, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(waitId + 1, 1, 0, Speed);
                            break;
                    }
                }
                // flg stays true on the call in which a speed is clamped to exactly zero, so
                // attackSelect runs on that same call.
                bool flg = true;
                if (hSpeed > 0)
                {
                    hSpeed -= 0.06f;
                    if (hSpeed < 0)
                        hSpeed = 0;
                    else
                        flg = false;
                }
                else if (hSpeed < 0)
                {
                    hSpeed += 0.06f;
                    if (hSpeed > 0)
                        hSpeed = 0;
                    else
                        flg = false;
                }
                if (vSpeed > 0)
                {
                    vSpeed -= 0.08f;
                    if (vSpeed < 0)
                        vSpeed = 0;
                    else
                        flg = false;
                }
                else if (vSpeed < 0)
                {
                    vSpeed += 0.08f;
                    if (vSpeed > 0)
                        vSpeed = 0;
                    else
                        flg = false;
                }
                if (flg)
                    attackSelect();
                break;
            // Both axis checks run every call, and the state switches only when both return 2.
            // Speeds are zeroed first so that targetSta starts from rest.
            case 1:    // moveToAttackPos
                // Polled first so that a turn started by a start helper can finish while the boss
                // travels.
                turnToWaitAnime();

                bool flg2 = true;
                if (xMoveCheck() != 2)
                    flg2 = false;
                if (yMoveCheck() != 2)
                    flg2 = false;
                if (flg2)
                {
                    vSpeed = 0;
                    hSpeed = 0;
                    fz = targetSta;
                }
                break;
            // Brakes hSpeed by 3.2% of targetHspd per call while the current animation plays. When
            // it ends, this case flips MoveDirection, sets full speed for the new side and
            // switches to targetSta.
            case 2:  // xMove
                switch (MoveDirection)
                {
                    case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                        if (mainSS.AnimeEndFlag)
                        {
                            mainSS.setAnime(waitId + 1, 1, 0, Speed);
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                            hSpeed = targetHspd;
                            fz = targetSta;
                        }
                        else
                        {
                            hSpeed += 0.032f * targetHspd;
                            if (hSpeed > 0)
                                hSpeed = 0;
                        }
                        break;
                    default:
                        if (mainSS.AnimeEndFlag)
                        {
                            mainSS.setAnime(waitId, 1, 0, Speed);
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                            hSpeed = -targetHspd;
                            fz = targetSta;
                        }
                        else
                        {
                            hSpeed -= 0.032f * targetHspd;
                            if (hSpeed < 0)
                                hSpeed = 0;
                        }
                        break;
                }
                break;
            // Snaps to the off-screen point reached in case 1, then aims just inside the top edge.
            // The vertical speed of -6 is fixed and not scaled by Speed.
            case 3:  // beamSetUp
                turnToWaitAnime();
                actionPosition.x = targetPos.x;
                actionPosition.y = targetPos.y;
                targetPos.y = myView.LimitTop - height * 0.5f - 10;
                targetVspd = -6;
                targetHspd = 0;
                hSpeed = 0;
                fz = 4;
                break;
            // A yMoveCheck result of 1 or 2 means the boss is within 20 units of beam height. The
            // attack2 + 1 animation therefore starts before the descent fully ends.
            case 4:  // beam
                if (yMoveCheck() > 0)
                {
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(attack2LId + 1, 1, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(attack2RId + 1, 1, 0, Speed);
                            break;
                    }
                    fz = 5;  // waitAnimeEnd
                }
                break;
            // The descent continues while the attack2 + 1 animation plays. When it ends, the
            // attack2 animation starts and the beams spawn. joint12 and joint22 always fire. Hard
            // mode adds joint11 and joint21, giving four beams. The first setBulletParameter value
            // for each joint differs between the two facings; for example, joint12 gets 3 when
            // facing LEFT and 1 otherwise.
            case 5:  // waitAnimeEnd
                yMoveCheck();
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(attack2LId, 1, 0, Speed);
                            if (hardMode)
                            {
                                HresvergBeam tmp;
                                tmp = Instantiate(sideBeamPrefab, joint11.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(2, beamPow, beamSpd);
                                tmp = Instantiate(sideBeamPrefab, joint21.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(0, beamPow, beamSpd);
                                tmp = Instantiate(sideBeamPrefab, joint12.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(3, beamPow, beamSpd);
                                tmp = Instantiate(sideBeamPrefab, joint22.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(1, beamPow, beamSpd);
                            }
                            else
                            {
                                HresvergBeam tmp;
                                tmp = Instantiate(sideBeamPrefab, joint12.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(3, beamPow, beamSpd);
                                tmp = Instantiate(sideBeamPrefab, joint22.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(1, beamPow, beamSpd);
                            }
                            break;
                        default:
                            mainSS.setAnime(attack2RId, 1, 0, Speed);
                            if (hardMode)
                            {
                                HresvergBeam tmp;
                                tmp = Instantiate(sideBeamPrefab, joint11.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(0, beamPow, beamSpd);
                                tmp = Instantiate(sideBeamPrefab, joint21.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(2, beamPow, beamSpd);
                                tmp = Instantiate(sideBeamPrefab, joint12.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(1, beamPow, beamSpd);
                                tmp = Instantiate(sideBeamPrefab, joint22.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(3, beamPow, beamSpd);
                            }
                            else
                            {
                                HresvergBeam tmp;
                                tmp = Instantiate(sideBeamPrefab, joint12.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(1, beamPow, beamSpd);
                                tmp = Instantiate(sideBeamPrefab, joint22.transform.position, Quaternion.identity).GetComponent<HresvergBeam>();
                                tmp.initTask();
                                tmp.setBulletParameter(3, beamPow, beamSpd);
                            }
                            break;
                    }
                    // fz 101 then waits for the attack2 animation to finish before choosing the
                    // next attack.
                    playSE(127, 1, 1.4f);
                    fz = 101;
                }
                break;
            // Waits until both axes are within 20 units of the drift target. If a turn animation
            // is still current, it holds until turnToWaitAnime flips the facing, then starts the
            // dive animation for the new side. If the else branch already flipped the facing, a
            // wait animation is current and the default case starts the dive at once.
            case 6:         // turn
                bool turnFlg = true;
                if (xMoveCheck() < 1)
                    turnFlg = false;
                if (yMoveCheck() < 1)
                    turnFlg = false;
                if (turnFlg)
                {
                    switch (mainSS.CurrentAnimeIndex)
                    {
                        case int n when (n == turnId || n == turnId + 1):
                            if (turnToWaitAnime())
                            {
                                switch (MoveDirection)
                                {
                                    case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                        mainSS.setAnime(diveLId + 2, 1, 0, Speed);
                                        break;
                                    default:
                                        mainSS.setAnime(diveRId + 2, 1, 0, Speed);
                                        break;
                                }
                                fz++;    // diveSetTarget
                            }
                            break;
                        default:
                            switch (MoveDirection)
                            {
                                case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                    mainSS.setAnime(diveLId + 2, 1, 0, Speed);
                                    break;
                                default:
                                    mainSS.setAnime(diveRId + 2, 1, 0, Speed);
                                    break;
                            }
                            fz++;    // diveSetTarget
                            break;
                    }
                }
                else
                    turnToWaitAnime();
                break;
            // When the pre-dive animation ends, aims at the player position raised by half the
            // height, but never behind the boss: for LEFT the target x is capped at the current x.
            case 7:  // diveSetTarget
                xMoveCheck();
                yMoveCheck();
                if (mainSS.AnimeEndFlag)
                {
                    targetPos = pl.getPlayerPositon();
                    targetPos.y += height * 0.5f;
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(diveLId, 1, 0, Speed);
                            if (targetPos.x > actionPosition.x)
                                targetPos.x = actionPosition.x;
                            break;
                        default:
                            mainSS.setAnime(diveRId, 1, 0, Speed);
                            if (targetPos.x < actionPosition.x)
                                targetPos.x = actionPosition.x;
                            break;
                    }
                    playSE(157, 1, 1);
                    playSE(136, 0.8f, 1.5f);
                    // Example: a target 30 units left and 40 below gives cos -0.6 and sin -0.8, so
                    // with diveSpd 10 the target speeds are -6 and -8. A target at the boss's own
                    // position gives Atan2(0, 0) = 0, an angle along +x.
                    diveRad = Mathf.Atan2(targetPos.y - actionPosition.y, targetPos.x - actionPosition.x);
                    nowSpd = 0;
                    targetHspd = diveSpd * Mathf.Cos(diveRad);
                    targetVspd = diveSpd * Mathf.Sin(diveRad);
                    fz++;    // diveAcceleration
                }
                break;
            // x is first clamped to the inset limits. nowSpd then grows by a quarter of diveSpd
            // per call, reaching full speed after four calls, and the velocity follows diveRad.
            case 8:   // diveAcceleration
                if (actionPosition.x < limitLeft)
                    actionPosition.x = limitLeft;
                else if (actionPosition.x > limitRight)
                    actionPosition.x = limitRight;
                nowSpd += diveSpd * 0.25f;
                if (nowSpd > diveSpd)
                    nowSpd = diveSpd;
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(diveLId + 3, 0, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(diveRId + 3, 0, 0, Speed);
                            break;
                    }
                }
                // The dive ends when y drops below LimitBottom + 80, or when x comes within 80
                // units of the inset side limit in the direction of travel.
                if (actionPosition.y < myView.LimitBottom + 80)
                    fz++;  // diveDeceleration
                else if (targetHspd < 0 && actionPosition.x < limitLeft + 80)
                    fz++;  // diveDeceleration
                else if (targetHspd > 0 && actionPosition.x > limitRight - 80)
                    fz++;  // diveDeceleration

                // On the call that moves to fz 9, the velocity is not recomputed; the diveLId + 1
                // or diveRId + 1 animation starts instead.
                if (fz == 9)
                {
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(diveLId + 1, 1, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(diveRId + 1, 1, 0, Speed);
                            break;
                    }
                }
                else
                {
                    hSpeed = nowSpd * Mathf.Cos(diveRad);
                    vSpeed = nowSpd * Mathf.Sin(diveRad);
                }
                break;
            // nowSpd falls by a quarter of diveSpd per call and reaches 0 four calls after full
            // speed. The next state waits on the animation, not on the speed.
            case 9:        // diveDeceleration
                if (actionPosition.x < limitLeft)
                    actionPosition.x = limitLeft;
                else if (actionPosition.x > limitRight)
                    actionPosition.x = limitRight;
                nowSpd -= diveSpd * 0.25f;
                if (nowSpd < 0)
                {
                    nowSpd = 0;
                    hSpeed = 0;
                    vSpeed = 0;
                }
                else
                {
                    hSpeed = nowSpd * Mathf.Cos(diveRad);
                    vSpeed = nowSpd * Mathf.Sin(diveRad);
                }
                if (mainSS.AnimeEndFlag)
                {
                    // Hard mode follows a dive with a ball attack. The boss rises toward just
                    // inside the top and backs away by 120 * moveSpd (960 at Speed 1, clamped to
                    // the view) on the side opposite bk_dir. If the player is behind, it turns
                    // first through fz 10; otherwise it goes straight to fz 11. Normal mode picks
                    // the next attack at once.
                    if (hardMode)
                    {
                        targetPos.y = myView.LimitTop - (height * 0.5f + 10);
                        targetVspd = 4 * Speed;
                        // bk_dir is the facing the boss will have after any turn; targetPos.x is
                        // placed on the opposite side of it.
                        L2MobTask.MoveCharacterBase.ObjectDirection bk_dir;
                        Vector3 pl_pos = pl.getPlayerPositon();
                        switch (MoveDirection)
                        {
                            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                if (pl_pos.x > actionPosition.x)
                                {
                                    fz++;    // turn
                                    mainSS.setAnime(turnId, 1, 0, Speed);
                                    bk_dir = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                                }
                                else
                                {
                                    fz = 11;    // attackAction
                                    mainSS.setAnime(attackId, 1, 0, Speed);
                                    bk_dir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                                    ballSta = 0;
                                }
                                break;
                            default:
                                if (pl_pos.x < actionPosition.x)
                                {
                                    fz++;    // turn
                                    mainSS.setAnime(turnId + 1, 1, 0, Speed);
                                    bk_dir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                                }
                                else
                                {
                                    fz = 11;    // attackAction
                                    mainSS.setAnime(attackId + 1, 1, 0, Speed);
                                    bk_dir = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                                    ballSta = 0;
                                }
                                break;
                        }
                        switch (bk_dir)
                        {
                            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                targetPos.x = actionPosition.x + moveSpd * 120;
                                if (targetPos.x > myView.LimitRight - width * 0.5f)
                                    targetPos.x = myView.LimitRight - width * 0.5f;
                                targetHspd = moveSpd;
                                break;
                            default:
                                targetPos.x = actionPosition.x - moveSpd * 120;
                                if (targetPos.x < myView.LimitLeft + width * 0.5f)
                                    targetPos.x = myView.LimitLeft + width * 0.5f;
                                targetHspd = -moveSpd;
                                break;
                        }
                    }
                    else
                        attackSelect();
                    playSE(157, 1, 1.2f);
                }
                break;
            // Keeps easing while the turn plays. When it ends, the attack animation for the new
            // side starts and MoveDirection flips at the same time.
            case 10:   // turn
                xMoveCheck();
                yMoveCheck();
                if (mainSS.AnimeEndFlag)
                {
                    fz++;    // attackAction
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(attackId + 1, 1, 0, Speed);
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                            break;
                        default:
                            mainSS.setAnime(attackId, 1, 0, Speed);
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                            break;
                    }
                    ballSta = 0;
                }
                break;
            // endFlg is true only while both axes are within 20 units of the backing-off target.
            // Each time the attack animation ends, ballAction is re-armed and the attack repeats.
            // Once the boss is near its target, the wait animation starts and fz 101 chooses the
            // next attack.
            case 11:    // attackAction
                bool endFlg = true;
                if (xMoveCheck() < 1)
                    endFlg = false;
                if (yMoveCheck() < 1)
                    endFlg = false;
                ballAction();
                if (mainSS.AnimeEndFlag)
                {
                    if (endFlg)
                    {
                        switch (MoveDirection)
                        {
                            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                mainSS.setAnime(waitId, 1, 0, Speed);
                                break;
                            default:
                                mainSS.setAnime(waitId + 1, 1, 0, Speed);
                                break;
                        }
                        fz = 101;
                    }
                    else
                    {
                        switch (MoveDirection)
                        {
                            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                mainSS.setAnime(attackId, 1, 0, Speed);
                                break;
                            default:
                                mainSS.setAnime(attackId + 1, 1, 0, Speed);
                                break;
                        }
                    }
                    ballSta = 0;
                }
                break;
            // Starts the ball attack after case 1 has arrived. Cases 13 and 14 each play one
            // attack animation, so one ball attack throws up to four balls, two per pass.
            case 12:   // 2attack
                fz++;
                ballSta = 0;
                switch (MoveDirection)
                {
                    case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                        mainSS.setAnime(attackId, 1, 0, Speed);
                        break;
                    default:
                        mainSS.setAnime(attackId + 1, 1, 0, Speed);
                        break;
                }
                break;
            case 13:
            case 14:
                xMoveCheck();
                yMoveCheck();
                ballAction();
                if (mainSS.AnimeEndFlag)
                {
                    // From fz 13, a fresh animation starts and fz moves to 14; fz 14 ends the
                    // attack through attackSelect.
                    if (fz < 14)
                    {
                        fz++;
                        switch (MoveDirection)
                        {
                            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                mainSS.setAnime(attackId, 1, 0, Speed);
                                break;
                            default:
                                mainSS.setAnime(attackId + 1, 1, 0, Speed);
                                break;
                        }
                    }
                    else
                        attackSelect();
                    ballSta = 0;
                }
                break;
            // Sets up the fire sweep. x jumps straight to the view edge, then targets limitRight
            // at 2.5 * Speed when facing LEFT, or limitLeft at -2.5 * Speed otherwise. The y
            // target is 15 units below LimitTop minus half the height, and the sign of targetVspd
            // follows the current height.
            case 15:  // fireAttack
                fz++;
                targetPos.y = myView.LimitTop - height * 0.5f - 15;
                if (targetPos.y > actionPosition.y)
                    targetVspd = 4 * Speed;
                else
                    targetVspd = -4 * Speed;
                switch (MoveDirection)
                {
                    case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                        targetPos.x = limitRight;
                        targetHspd = 2.5f * Speed;
                        actionPosition.x = myView.LimitLeft;
                        mainSS.setCompletionAnime(attack3LId, 0, 20, Speed);
                        break;
                    default:
                        targetPos.x = limitLeft;
                        targetHspd = -2.5f * Speed;
                        actionPosition.x = myView.LimitRight;
                        mainSS.setCompletionAnime(attack3RId, 0, 20, Speed);
                        break;
                }
                break;
            // Keeps moving while the completion animation from case 15 plays, then starts the
            // attack3 animation for the current side.
            case 16:  // fireAttack
                xMoveCheck();
                yMoveCheck();
                if (mainSS.AnimeEndFlag)
                {
                    fz++;
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(attack3LId, 1, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(attack3RId, 1, 0, Speed);
                            break;
                    }
                }
                break;
            // The sweep ends, with the attack3 + 1 animation and fz 101, once x is within 20 units
            // of its end. Until then the attack3 + 2 animation restarts whenever it ends, and a
            // homing bullet leaves jointMouth each time count exceeds fireballInrerval.
            case 17:  // fireAttack 
                yMoveCheck();
                if (xMoveCheck() > 0)
                {
                    fz = 101;
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(attack3LId + 1, 1, 0, Speed);
                            break;
                        default:
                            mainSS.setAnime(attack3RId + 1, 1, 0, Speed);
                            break;
                    }
                }
                else
                {
                    if (mainSS.AnimeEndFlag)
                    {
                        switch (MoveDirection)
                        {
                            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                mainSS.setAnime(attack3LId + 2, 0, 0, Speed);
                                break;
                            default:
                                mainSS.setAnime(attack3RId + 2, 0, 0, Speed);
                                break;
                        }
                    }
                    count++;
                    if (count > fireballInrerval)
                    {
                        count = 0;
                        HomingEnemyBullet enemyBullet = Instantiate(freezFirePrefab, jointMouth.transform.position, Quaternion.identity).GetComponent<HomingEnemyBullet>();
                        enemyBullet.initTask();
                        enemyBullet.setBulletParameter(fireBall2Pow, 1, -90, "fire2");
                        playSE(jointMouth, 51, 1, 1.0f);
                        playSE(jointMouth, 9, 1, 1.0f);
                    }
                }
                break;
            // Shared tail after an attack: keeps easing toward whatever target the attack left and
            // picks the next attack when the current animation ends.
            case 101:
                xMoveCheck();
                yMoveCheck();
                if (mainSS.AnimeEndFlag)
                    attackSelect();
                break;
            // First step of the death sequence. It shows the damage colour and starts the dead
            // completion animation for the current side, at speed 1 rather than Speed.
            case 1024:
                fz++;
                changeEnemyDamageColor();
                switch (MoveDirection)
                {
                    case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                        mainSS.setCompletionAnime(deadId, 0, 12, 1);
                        break;
                    default:
                        mainSS.setCompletionAnime(deadId + 1, 0, 12, 1);
                        break;
                }
                break;
            case 1025:
                // recoverEnemyDamageColor runs on each call until the completion animation ends.
                // Then the dead animation plays and the blend switches to subtracting with a
                // colour set through setColor.
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            mainSS.setAnime(deadId, 1, 0, 1);
                            break;
                        default:
                            mainSS.setAnime(deadId + 1, 1, 0, 1);
                            break;
                    }
                    playSE(138, 1, 0.7f);
                    mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    mainSS.setColor(1, 0, 0, 0);
                    fz++;
                }
                else
                    recoverEnemyDamageColor();
                break;
            // Each call lowers alpha by 0.016 and raises the other channels, all set from the
            // current red value plus 0.018, up to 1. Starting from alpha 1, alpha goes negative on
            // the 63rd call, and the task then ends with taskDead followed by taskOut.
            case 1026:
                float al = mainSS.alpha;
                al -= 0.016f;
                if (al < 0)
                {
                    taskDead();
                    taskOut();
                }
                else
                {
                    float oth = mainSS.red + 0.018f;
                    if (oth > 1)
                        oth = 1;
                    mainSS.setColor(al, oth, oth, oth);
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Switches fz to the death state once nowHp is below 1 while fz is still under deadSta. After
    /// fz reaches deadSta or more, the check no longer reassigns it. Always returns true.
    /// </summary>
    public override bool groundBack()
    {
        if (fz < deadSta && nowHp < 1)
            fz = DeadSTANo; // dead;
        return true;
    }


    /// <summary>
    /// Sets the size and zero gravity, takes the first SpriteStudio container, and starts it with
    /// an additive blend and its animation stopped. It also looks up animation indices and joints
    /// by name.
    /// </summary>
    public override void groundInit()
    {
        width = 100;    // 横幅の設定
        height = 120;    // 縦幅の設定
        gravity = 0;
        mainSS = SSContainers[0];    // メインのSSデータ

        // 初期設定
        mainSS.initSSData();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnimeActive(false);    // SSのアニメーションを止める　zDrawOffsetを変えるまで表示されない

        // Only the left names are fetched for attack, turn, dead and wait, because the right-side
        // clip is always used as index + 1.
        attackId = mainSS.getAnimeIndexNo("attackL");
        attack2LId = mainSS.getAnimeIndexNo("attack2L");
        attack2RId = mainSS.getAnimeIndexNo("attack2R");
        attack3LId = mainSS.getAnimeIndexNo("attack3L");
        attack3RId = mainSS.getAnimeIndexNo("attack3R");
        diveLId = mainSS.getAnimeIndexNo("diveL");
        diveRId = mainSS.getAnimeIndexNo("diveR");
        turnId = mainSS.getAnimeIndexNo("turnL");
        deadId = mainSS.getAnimeIndexNo("deadL");
        waitId = mainSS.getAnimeIndexNo("waitL");

        jointMouth = mainSS.getPartsJointObject("joint_mouse");
        joint11 = mainSS.getPartsJointObject("joint11");
        joint12 = mainSS.getPartsJointObject("joint12");
        joint21 = mainSS.getPartsJointObject("joint21");
        joint22 = mainSS.getPartsJointObject("joint22");
        jointHandF = mainSS.getPartsJointObject("joint_hf");
        jointHandB = mainSS.getPartsJointObject("joint_hb");
        pl = sys.getPlayer();
        setCenterHeightMode(1);    // 中心からの高さ位置の設定　0:足元　1:中心

        // Starting at 1 makes resetActionCharacter treat the boss as alive on its first reset.
        nowHp = 1;
    }

    /// <summary>
    /// Recomputes the level-scaled values only when the base reset succeeds, and passes the result
    /// on so that resetActionCharacter can remove the task on failure. getLevelModValue is called
    /// with both int and float pairs.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            fireBall1Pow = getLevelModValue(baseFireBall1Power, hardestFireBall1Power);
            fireBall2Pow = getLevelModValue(baseFireBall2Power, hardestFireBall2Power);
            beamPow = getLevelModValue(baseSideBeamPower, hardestSideBeamPower);
            fireBall1Spd = getLevelModValue(baseFireBall1Speed, hardestFireBall1Speed);
            fireBall2Spd = getLevelModValue(baseFireBall2Speed, hardestFireBall2Speed);
            beamSpd = getLevelModValue(baseSideBeamSpeed, hardestSideBeamSpeed);
            fireballInrerval = getLevelModValue(baseFireBall2IntervalFrame, hardestFireBall2IntervalFrame);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A total reset restores nowHp to 1. Otherwise a boss at 0 HP or less is removed with taskOut
    /// instead of being reset, as is one whose resetParameter fails.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)    // 非表示→出現にタイミングなどでリセットされる
    {
        if (total_reset)
            nowHp = 1;

        if (nowHp > 0)
        {
            if (resetParameter())
            {
                fz = 0;
                attackSta = 0;
                hSpeed = 0;
                vSpeed = 0;

                mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
                mainSS.setColor(1, 0, 0, 0);
                mainSS.setAnimeActive(true);
                turnCheck = false;
                // The boss enters from off-screen on the side it faces away from. Facing LEFT, it
                // starts one width past LimitRight with hSpeed -6. In every case it starts one
                // height past LimitTop with vSpeed -6, and case 0 lets both speeds decay.
                switch (MoveDirection)
                {
                    case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                        mainSS.setAnime(waitId, 1, 0, Speed);
                        actionPosition.x = myView.LimitRight + width;
                        hSpeed = -6f;
                        break;
                    default:
                        mainSS.setAnime(waitId + 1, 1, 0, Speed);
                        actionPosition.x = myView.LimitLeft - width;
                        hSpeed = 6f;
                        break;
                }
                vSpeed = -6;
                fireball = null;
                // limitLeft and limitRight depend on the current view, so they are refreshed on
                // every reset together with the Speed-scaled moveSpd and diveSpd.
                limitLeft = myView.LimitLeft + width * 0.5f;
                limitRight = myView.LimitRight - width * 0.5f;
                moveSpd = 8 * Speed;
                diveSpd = 10 * Speed;
                locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.B4_FIXED;
                // zDrawOffset is measured from the scroll system's front z position.
                zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
                actionPosition.y = myView.LimitTop + height;
                // Recomputed on every reset, so a change in level takes effect at the next reset.
                hardMode = nowGameLevel >= hardModeDifficulty;
            }
            else
                taskOut();
        }
        else
            taskOut();
    }

    /// <summary>
    /// Releases the colour blend and drops the sprite and joint references before the base cleanup;
    /// mainSS cannot be used afterwards.
    /// </summary>
    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        joint11 = null;
        joint12 = null;
        joint21 = null;
        joint22 = null;
        jointMouth = null;
        jointHandF = null;
        jointHandB = null;
        base.Final();
    }
}
