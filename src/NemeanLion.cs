/*
 * Drives a ground boss that alternates between hopping among the platforms listed in floors and
 * charging dashes at the player. groundFirst is a per-frame state machine keyed on locMode and on
 * the sub-state fz. On the ground it counts toward an attack or a jump. In the air it follows the
 * jump set up by setJumpTarget. In FLY mode it runs a chain of straight dashes built by
 * setAttackTarget, which ends with a dash onto the farthest floor and landingAction. groundBack
 * feeds damage back in through hitFlg and count. resetParameter must run before the state machine,
 * because it fills the power, speed and interval values scaled by game level.
 */
using L2MobTask;
using UnityEngine;
using L2Base;
using UnityEngine.UI;
using TMPro;

//ネメアの獅子
public class NemeanLion : GroundCharacter
{
    /// <summary>
    /// Compared with nowGameLevel on each reset. Levels at or above this value turn on hardMode,
    /// which raises the number of dashes and makes damage speed up the next attack ten times as
    /// much.
    /// </summary>
    public int hardModeDifficulty = 0;

    /// <summary>
    /// Jump and landing targets; only their transform positions are read. setJumpTarget looks for
    /// the nearest one above or below within 100 units horizontally, and the final dash lands on
    /// the one farthest away.
    /// </summary>
    public GameObject[] floors;

    /// <summary>
    /// Sprite container taken from SSContainers[0] in groundInit; every clip, colour and rotation
    /// change goes through it.
    /// </summary>
    private SpriteStudioContainer mainSS;

    /// <summary>
    /// Clip indices looked up by name in groundInit; the state machine also plays the clips at
    /// fixed offsets from each of these ids.
    /// </summary>
    private int attackLId;
    private int attackRId;

    private int jumpLId;
    private int jumpRId;

    /// <summary>
    /// turnId plays the turn to the right and turnId+1 the turn to the left; waitId and deadId use
    /// the same +0 for left, +1 for right split.
    /// </summary>
    private int turnId;

    private int waitId;

    private int deadId;

    /// <summary>
    /// Counter with two uses. On the ground it counts frames, plus damage, up to intervalFrame
    /// before an attack. During the dash chain it holds how many more player-aimed dashes remain.
    /// </summary>
    private int count;

    /// <summary>
    /// bodyAttackPower as it stood after resetParameter; it is restored on landing and on reset, so
    /// the raised dash power only applies while charging.
    /// </summary>
    private int basePower;
    /// <summary>
    /// Contact power set for both weapon and body for the length of a dash.
    /// </summary>
    private int assaultPower;
    private float assaultSpeed;//ダッシュ速度
    /// <summary>
    /// Shared target point with several uses: the floor a jump heads for (mid-air x is clamped to
    /// it), the player position remembered when an attack starts, and the point the current dash
    /// aims at, onto which the landing dash finally snaps.
    /// </summary>
    private Vector3 jumpTarget;

    /// <summary>
    /// Launch velocity computed by setJumpTarget and copied into hSpeed and vSpeed when the jump
    /// starts.
    /// </summary>
    private float target_hSpd;
    private float target_vSpd;

    /// <summary>
    /// Frames the ground counter must exceed before a dash attack may start.
    /// </summary>
    private int intervalFrame;

    private bool hardMode;

    /// <summary>
    /// True on a frame in which groundBack saw damage or a guard; on the ground it forces an
    /// immediate jump away from the player.
    /// </summary>
    private bool hitFlg;
    /// <summary>
    /// Direction of the current dash in radians from atan2; it also sets the sprite's rotation.
    /// </summary>
    private float attackRad;
    /// <summary>
    /// Current dash speed. It starts at assaultSpeed and is reduced by 2% of that value each frame
    /// while braking.
    /// </summary>
    private float nowAsSpd;
    /// <summary>
    /// Frame countdown for the landing dash; it only decides when the dash ends while landingMove
    /// is set.
    /// </summary>
    private int attackCount;
    /// <summary>
    /// Set by every outcome of setJumpTarget. While it is set, the jump keeps its launch mode until
    /// the body falls below jumpBorderY, and then it switches to JUMP.
    /// </summary>
    private bool downJumpFlg;
    /// <summary>
    /// Target floor height plus the body height, so the switch happens just before reaching the
    /// floor.
    /// </summary>
    private float jumpBorderY;
    /// <summary>
    /// Chosen on the ground. It is true when jumping toward a nearby player in front, and false
    /// when retreating after a hit or because the player is behind.
    /// </summary>
    private bool attackJump;

    /// <summary>
    /// Frames spent on the ground since the last jump; compared with jumpInterval.
    /// </summary>
    private int jumpCount;
    private int jumpInterval;
    /// <summary>
    /// True for the final dash onto a floor, which ends by frame count. False for player-aimed
    /// dashes, which end when hOver or vOver goes outside ±60.
    /// </summary>
    private bool landingMove;
    /// <summary>
    /// Whether the dash started in view; the hOver and vOver test only ends a player-aimed dash
    /// once this is true.
    /// </summary>
    private bool viewIn;


    /// <summary>
    /// Base and hardest-level values for each tunable. resetParameter passes each pair to
    /// getLevelModValue to get the value used for the current level.
    /// </summary>
    public int baseAssaultPower = 32;
    public int hardestAssaultPower = -1;

    public float baseAssaultSpeed = 4.0f;
    public float hardestAssaultSpeed = -1.0f;

    public int baseAttackIntervalFrame = 180;
    public int hardestAttackIntervalFrame = -1;

    public int baseJumpIntervalFrame = 60;
    public int hardestJumpIntervalFrame = -1;

    /// <summary>
    /// Chooses a floor to jump to and fills jumpTarget, target_hSpd, target_vSpd, downJumpFlg and
    /// jumpBorderY. It scans the left side and then the right side for the nearest floor clearly
    /// above and the nearest clearly below. dir picks which side is preferred, and the other side
    /// is only a fallback. With no candidate at all it jumps straight up in place.
    /// </summary>
    private void setJumpTarget(ObjectDirection dir)
    {
        int jumpPtId = -1;
        int jumpPtId2 = -1;
        int jumpPtId3 = -1;
        int jumpPtId4 = -1;

        float dx, dy, len;
        float nonCnt, len2;
        int floorCnt = floors.Length;
        // Feet height: the centre y minus half the body height. All floor heights are measured
        // from here.
        float dY = (actionPosition.y - height * 0.5f);

        Vector3 po = pl.getPlayerPositon();
        // Starting best distances are squared: 160000 is 400 units, so a floor farther than that
        // is never chosen.
        float pLen1 = 160000.0f, pLen2 = 160000.0f;
        float pLen3 = 160000.0f, pLen4 = 160000.0f;
        Vector3 flPos;
        for (int j = 0; j < floorCnt; j++)
        {
            flPos = floors[j].transform.position;
            // Left pass: only floors at least 10 units to the left, no more than 100 units to the
            // left, and more than 10 units away overall.
            if (flPos.x < actionPosition.x - 10.0f)
            {
                dx = flPos.x - actionPosition.x;
                dy = flPos.y - dY;
                nonCnt = dx * dx + dy * dy;
                if (nonCnt > (10.0f * 10.0f) && dx > -100.0f)
                {
                    // Floors within 0.01 of feet height are skipped, and the next test also skips
                    // any within 10 units vertically. That leaves only floors clearly above (dy >
                    // 10) or clearly below (dy < -10).
                    if (!L2Math.about(dy, 0.00f, 0.01f))
                    {
                        if (dy > 10.0f)
                        {
                            if (nonCnt < pLen1)
                            {
                                pLen1 = nonCnt;
                                jumpPtId = j;
                            }
                        }
                        else if (dy < -10.0f)
                        {
                            if (nonCnt < pLen2)
                            {
                                pLen2 = nonCnt;
                                jumpPtId2 = j;
                            }
                        }
                    }
                }

            }
        }
        // Reset the best distances before the right-hand pass, which fills jumpPtId3 (above) and
        // jumpPtId4 (below) by the same rules mirrored.
        pLen1 = 160000.0f; pLen2 = 160000.0f;
        for (int j = 0; j < floorCnt; j++)
        {
            flPos = floors[j].transform.position;
            if (flPos.x > actionPosition.x + 10.0f)
            {
                dx = flPos.x - actionPosition.x;
                dy = flPos.y - dY;
                nonCnt = dx * dx + dy * dy;
                if (nonCnt > (10.0f * 10.0f) && dx < 100.0f)
                {
                    if (!L2Math.about(dy, 0.00f, 0.01f))
                    {
                        if (dy > 10.0f)
                        {
                            if (nonCnt < pLen1)
                            {
                                pLen1 = nonCnt;
                                jumpPtId3 = j;
                            }
                        }
                        else if (dy < -10.0f)
                        {
                            if (nonCnt < pLen2)
                            {
                                pLen2 = nonCnt;
                                jumpPtId4 = j;
                            }
                        }
                    }
                }

            }
        }

        // For LEFT the left-side candidates win and the right side only fills a gap; RIGHT does
        // the reverse. Example: LEFT with no floor below on the left but one below on the right
        // takes the right one as downId.
        int downId, upId;
        if (dir == ObjectDirection.LEFT)
        {
            downId = jumpPtId2 < 0 ? jumpPtId4 : jumpPtId2;
            upId = jumpPtId < 0 ? jumpPtId3 : jumpPtId;
        }
        else
        {
            downId = jumpPtId4 < 0 ? jumpPtId2 : jumpPtId4;
            upId = jumpPtId3 < 0 ? jumpPtId : jumpPtId3;
        }
        // No floor in either direction: jump straight up with vSpd 4 and no horizontal speed, with
        // the target at the current feet.
        if (downId < 0)
        {
            if (upId < 0)
            {
                jumpTarget.x = actionPosition.x;
                jumpTarget.y = dY;
                jumpTarget.z = actionPosition.z;
                len = 0.0f;
                target_hSpd = 0.0f;
                target_vSpd = 4.0f;
                downJumpFlg = true;
                jumpBorderY = jumpTarget.y + height;
                return;
            }
            else
                jumpTarget = floors[upId].transform.position;
        }
        else if (upId < 0)
            jumpTarget = floors[downId].transform.position;
        else
        {
            // Both a higher and a lower floor exist. An attack jump picks the upper floor when the
            // player is more than 20 units above, and the lower one otherwise.
            if (dir == ObjectDirection.LEFT)
            {
                if (attackJump)
                {
                    if (po.y > actionPosition.y + 20.0f)
                        jumpTarget = floors[upId].transform.position;
                    else
                        jumpTarget = floors[downId].transform.position;
                }
                else
                {
                    // A retreat jump going left takes whichever floor lies farther left. At equal
                    // x it takes the lower one when the player is more than 20 units above, and
                    // the upper one otherwise.
                    if (floors[downId].transform.position.x < floors[upId].transform.position.x)
                        jumpTarget = floors[downId].transform.position;
                    else if (floors[downId].transform.position.x > floors[upId].transform.position.x)
                        jumpTarget = floors[upId].transform.position;
                    else
                    {
                        if (po.y > actionPosition.y + 20.0f)
                            jumpTarget = floors[downId].transform.position;
                        else
                            jumpTarget = floors[upId].transform.position;
                    }
                }
            }
            else
            {
                if (attackJump)
                {
                    if (po.y > actionPosition.y + 20.0f)
                        jumpTarget = floors[upId].transform.position;
                    else
                        jumpTarget = floors[downId].transform.position;
                }
                else
                {
                    // Going right the choice mirrors: the floor farther right wins, with the same
                    // tie rule.
                    if (floors[downId].transform.position.x < floors[upId].transform.position.x)
                        jumpTarget = floors[upId].transform.position;
                    else if (floors[downId].transform.position.x > floors[upId].transform.position.x)
                        jumpTarget = floors[downId].transform.position;
                    else
                    {
                        if (po.y > actionPosition.y + 20.0f)
                            jumpTarget = floors[downId].transform.position;
                        else
                            jumpTarget = floors[upId].transform.position;
                    }
                }
            }
        }

        int fm = 1;
        // A positive len means the target is above or level with the feet; a negative one means a
        // drop.
        len = (jumpTarget.y - dY);
        if (len < 0)
        {
            len2 = (len) * -1.0f;
            // Dropping to a lower floor: the drop height picks a frame count fm from 8 to 32, the
            // horizontal gap is spread over those frames, and the hop starts with a fixed vSpd of
            // 2. Example: a 40-unit drop gives fm 16, so a gap of -64 gives hSpd -4.
            if (len2 < 20)
            {
                fm = 8;
            }
            else if (len2 < 34f)
            {
                fm = 12;
            }
            else if (len2 < 53f)
            {
                fm = 16;
            }
            else if (len2 < 75f)
            {
                fm = 20;
            }
            else if (len2 < 102f)
            {
                fm = 24;
            }
            else if (len2 < 132f)
            {
                fm = 28;
            }
            else
            {
                fm = 32;
            }
            len2 = jumpTarget.x - actionPosition.x;
            if (fm > 0)
            {
                target_hSpd = len2 / (float)(fm);
            }
            else
            {
                target_hSpd = len2;
            }
            target_vSpd = 2.0f;
            downJumpFlg = true;
            jumpBorderY = jumpTarget.y + height;
        }
        else
        {

            // Rising or level: the climb height picks an upward speed from 2 to 8, with higher
            // climbs getting faster launches.
            if (len < 20)
            {
                target_vSpd = 2.0f;
            }
            else if (len < 34f)
            {
                target_vSpd = 3.0f;
            }
            else if (len < 53f)
            {
                target_vSpd = 4.0f;
            }
            else if (len < 75f)
            {
                target_vSpd = 5.0f;
            }
            else if (len < 102f)
            {
                target_vSpd = 6.0f;
            }
            else if (len < 132f)
            {
                target_vSpd = 7.0f;
            }
            else
            {
                target_vSpd = 8.0f;
            }
            len2 = jumpTarget.x - actionPosition.x;
            // Frames until gravity uses up the upward speed; the horizontal gap is covered in that
            // time. Example: a climb of 40 gives vSpd 4; with gravity 0.25 from groundInit, fm is
            // 16, so a 48-unit gap gives hSpd 3.
            fm = (int)Mathf.Floor((target_vSpd / gravity));

            // fm is 0 only if vSpd is below gravity; then the whole gap is used as a single
            // frame's speed.
            if (fm > 0)
            {
                target_hSpd = len2 / (float)(fm);
            }
            else
            {
                target_hSpd = len2;
            }
            downJumpFlg = true;
            jumpBorderY = jumpTarget.y + height;
        }

    }

    /// <summary>
    /// Plays the idle clip for the current facing and clears both ground counters and the
    /// sub-state, so the attack and jump timers start over.
    /// </summary>
    private void startWait()
    {
        if (MoveDirection == ObjectDirection.LEFT)
        {
            mainSS.setAnime(waitId + 0, 0, 0, Speed);
        }
        else
        {
            mainSS.setAnime(waitId + 1, 0, 0, Speed);
        }
        count = 0;
        jumpCount = 0;
        fz = 0;
    }
    /// <summary>
    /// Starts a straight dash toward target. It stores the target in jumpTarget, points hSpeed and
    /// vSpeed at assaultSpeed along the angle, raises attack power to assaultPower, tilts the
    /// sprite and plays the dash sounds. MoveDirection must already be final, because it picks the
    /// rotation.
    /// </summary>
    private void setAttackTarget(ref Vector3 target, bool landing = false)
    {
        Vector3 target2 = target;
        float dirX = (target2.x - actionPosition.x);
        float dirY = (target2.y - actionPosition.y);

        jumpTarget = target2;

        landingMove = landing;
        attackRad = Mathf.Atan2(dirY, dirX);
        float len;
        // A landing dash runs for the frames needed to cover the distance at full speed. Example:
        // 120 units at assaultSpeed 4 gives 30 frames.
        if (landingMove)
        {
            len = Mathf.Sqrt(dirY * dirY + dirX * dirX);
            attackCount = Mathf.RoundToInt(len / assaultSpeed);
        }
        else
        {
            len = Mathf.Sqrt(dirY * dirY + dirX * dirX);
            attackCount = 0;
        }
        // Records whether the dash starts inside the view; the FLY state uses this before it
        // applies the hOver and vOver test.
        viewIn = myView.isInView(actionPosition.x, actionPosition.y);

        nowAsSpd = assaultSpeed;
        weaponAttackPower = bodyAttackPower = assaultPower;
        hSpeed = nowAsSpd * Mathf.Cos(attackRad);
        vSpeed = nowAsSpd * Mathf.Sin(attackRad);

        // Left-facing clips point along -x, so half a turn is taken off the angle to line the
        // sprite up with the dash.
        if (MoveDirection == ObjectDirection.LEFT)
        {
            mainSS.MyObject.transform.rotation = Quaternion.AngleAxis((attackRad - Mathf.PI) * Mathf.Rad2Deg, Vector3.forward);
        }
        else
        {
            mainSS.MyObject.transform.rotation = Quaternion.AngleAxis((attackRad) * Mathf.Rad2Deg, Vector3.forward);
        }

        playSE(136, 1.00f, 1.00f);
        playSE(148, 1.00f, 1.10f);
    }

    /// <summary>
    /// Ends any jump or dash. It plays the landing clip, particle and sound, puts the sprite
    /// upright, stops motion, restores basePower and the normal draw depth, and sets fz to 4 so the
    /// ground state waits for the clip before going idle.
    /// </summary>
    private void landingAction()
    {
        if (MoveDirection == ObjectDirection.LEFT)
        {
            mainSS.setAnime(jumpLId + 1, 1, 0, Speed);
        }
        else
        {
            mainSS.setAnime(jumpRId + 1, 1, 0, Speed);
        }
        if (landingParticle != null)
            landingParticle.Play();
        playSE(159, 1.00f, 1.15f);
        fz = 4;
        mainSS.MyObject.transform.rotation = Quaternion.identity;

        hSpeed = 0.0f;
        vSpeed = 0.0f;
        jumpCount = 0;
        weaponAttackPower = bodyAttackPower = basePower;
        zDrawOffset = 0.0f;
    }

    /// <summary>
    /// Per-frame behaviour. The death states are handled first; otherwise the branch is chosen by
    /// locMode, and within it by fz.
    /// </summary>
    public override bool groundFirst()
    {
        switch (fz)
        {
            // First frame of death: fz is advanced so this block runs once, motion stops and the
            // death clip plays. The following state only holds.
            case 0x400:
                fz += 1;
                taskDeadNoFlag();
                changeEnemyDamageColor();
                hSpeed = 0.0f;
                vSpeed = 0.0f;
                if (MoveDirection == ObjectDirection.LEFT)
                {
                    mainSS.setAnime(deadId + 0, 1, 0, 1.00f);
                }
                else
                {
                    mainSS.setAnime(deadId + 1, 1, 0, 1.00f);
                }
                playSE(255, 1.00f, 0.90f);
                return true;
            case 0x401:
                return true;
        }

        switch (locMode)
        {
            case LocationMode.GROUND:
                // This runs only when the body was on the ground last frame too; the first frame
                // after a jump or dash runs landingAction instead.
                if (preLocMode == LocationMode.GROUND)
                {
                    switch (fz)
                    {
                        case 0:
                            Vector3 playerPt = pl.getPlayerPositon();
                            playerPt.y += 10.0f;
                            // count grows every frame and is not reset while the player stays
                            // behind, so the attack fires as soon as the player is in front again.
                            // Example: with intervalFrame 180 the earliest attack is on frame 181,
                            // sooner if damage added to count.
                            count += 1;
                            if (count > intervalFrame)
                            {
                                float dX = playerPt.x - actionPosition.x;
                                if (MoveDirection == ObjectDirection.LEFT)
                                {
                                    if (dX < 0)
                                    {
                                        jumpTarget = playerPt;
                                        mainSS.setCompletionAnime(attackLId + 1, 0, 5, Speed);
                                        fz = 2;
                                    }
                                }
                                else
                                {
                                    if (dX > 0)
                                    {
                                        jumpTarget = playerPt;
                                        mainSS.setCompletionAnime(attackRId + 1, 0, 5, Speed);
                                        fz = 2;
                                    }
                                }
                            }


                            // No attack started this frame, so decide whether to jump instead.
                            if (fz == 0)
                            {
                                bool execFlag = false;
                                // A hit always triggers a retreat jump at once.
                                if (hitFlg)
                                {
                                    execFlag = true;
                                    attackJump = false;
                                }
                                else
                                {
                                    // Otherwise a jump happens in three cases. After jumpInterval
                                    // it jumps and keeps the attackJump from the previous
                                    // decision. When a player in front comes within 70 units it
                                    // makes an attack jump. When the player is behind it retreats
                                    // at once.
                                    jumpCount++;
                                    if (jumpCount > jumpInterval)
                                    {
                                        execFlag = true;
                                    }
                                    float dX = playerPt.x - actionPosition.x;
                                    float dY = playerPt.y - actionPosition.y;

                                    if (MoveDirection == ObjectDirection.LEFT)
                                    {
                                        if (dX < 0)
                                        {
                                            if ((dX * dX + dY * dY) < (70.0f * 70.0f))
                                            {
                                                execFlag = true;
                                                attackJump = true;
                                            }

                                        }
                                        else
                                        {
                                            execFlag = true;
                                            attackJump = false;
                                        }
                                    }
                                    else
                                    {
                                        if (dX > 0)
                                        {
                                            if ((dX * dX + dY * dY) < (70.0f * 70.0f))
                                            {
                                                execFlag = true;
                                                attackJump = true;
                                            }
                                        }
                                        else
                                        {
                                            execFlag = true;
                                            attackJump = false;
                                        }
                                    }
                                }
                                if (execFlag)
                                {
                                    if (MoveDirection == ObjectDirection.LEFT)
                                    {
                                        mainSS.setAnime(jumpLId + 2, 1, 0, Speed);
                                    }
                                    else
                                    {
                                        mainSS.setAnime(jumpRId + 2, 1, 0, Speed);
                                    }
                                    jumpCount = 0;
                                    fz = 1;
                                }
                            }
                            break;
                        // After the take-off clip, an attack jump aims setJumpTarget toward the
                        // player's side and a retreat jump toward the other side. The computed
                        // speeds then launch it.
                        case 1:
                            if (mainSS.AnimeEndFlag)
                            {
                                Vector3 playerPos = pl.getPlayerPositon();
                                if (MoveDirection == ObjectDirection.LEFT)
                                {
                                    mainSS.setAnime(jumpLId + 0, 1, 0, Speed);
                                }
                                else
                                {
                                    mainSS.setAnime(jumpRId + 0, 1, 0, Speed);
                                }
                                if (attackJump)
                                {
                                    if (actionPosition.x < playerPos.x)
                                    {
                                        setJumpTarget(ObjectDirection.RIGHT);
                                    }
                                    else
                                    {
                                        setJumpTarget(ObjectDirection.LEFT);
                                    }
                                }
                                else
                                {
                                    if (actionPosition.x < playerPos.x)
                                    {
                                        setJumpTarget(ObjectDirection.LEFT);
                                    }
                                    else
                                    {
                                        setJumpTarget(ObjectDirection.RIGHT);
                                    }

                                }
                                hSpeed = target_hSpd;
                                vSpeed = target_vSpd;
                                locMode = LocationMode.THREWFALL;
                                playSE(160, 1.00f, 0.90f);
                                // Draws the body at the scroll system's front depth while
                                // airborne; landingAction clears the offset.
                                zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;

                                if (jumpParticle != null)
                                    jumpParticle.Play();

                                fz = 0;
                            }
                            break;
                        // Charge wind-up ended: play the next attack clip and move on to the
                        // launch.
                        case 2:
                            if (mainSS.AnimeEndFlag)
                            {
                                if (MoveDirection == ObjectDirection.LEFT)
                                {
                                    mainSS.setAnime(attackLId + 1, 1, 0, Speed);
                                }
                                else
                                {
                                    mainSS.setAnime(attackRId + 1, 1, 0, Speed);
                                }
                                fz += 1;
                                playSE(48, 0.80f, 0.90f);
                                playSE(113, 0.80f, 1.30f);
                            }
                            break;
                        case 3:
                            // count now becomes the number of extra player-aimed dashes after this
                            // one. With 2, three dashes aim at the player before the landing dash;
                            // hard mode's 5 gives six.
                            if (mainSS.AnimeEndFlag)
                            {
                                Vector3 playerPos = pl.getPlayerPositon();
                                if (hardMode)
                                {
                                    count = 5;
                                }
                                else
                                {
                                    count = 2;
                                }
                                // If the player is still ahead, dash at a point 10 units above
                                // them. If they have moved behind, dash at the point remembered
                                // when the charge began.
                                if (MoveDirection == ObjectDirection.LEFT)
                                {
                                    if (playerPos.x < actionPosition.x)
                                    {
                                        Vector3 newPt = playerPos;
                                        newPt.y += 10.0f;
                                        setAttackTarget(ref newPt);
                                    }
                                    else
                                        setAttackTarget(ref jumpTarget);
                                    mainSS.setAnime(attackLId, 0, 0, Speed);
                                }
                                else
                                {
                                    if (playerPos.x > actionPosition.x)
                                    {
                                        Vector3 newPt = playerPos;
                                        newPt.y += 10.0f;
                                        setAttackTarget(ref newPt);
                                    }
                                    else
                                        setAttackTarget(ref jumpTarget);
                                    mainSS.setAnime(attackRId, 0, 0, Speed);
                                }
                                fz = 0;
                                locMode = LocationMode.FLY;

                                playSE(136, 1.00f, 1.00f);
                                playSE(148, 1.00f, 1.10f);

                                zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
                            }
                            break;
                        // Landing clip finished: go back to idle.
                        case 4:
                            if (mainSS.AnimeEndFlag)
                            {
                                if (MoveDirection == ObjectDirection.LEFT)
                                {
                                    mainSS.setAnime(waitId + 0, 0, 0, Speed);
                                }
                                else
                                {
                                    mainSS.setAnime(waitId + 1, 0, 0, Speed);
                                }
                                fz = 0;
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    landingAction();
                }
                break;
            case LocationMode.JUMP:
            case LocationMode.THREWFALL:
                // Once the body is falling and below jumpBorderY, the jump switches to JUMP and
                // the draw offset is cleared. The flag is dropped, so this happens once per jump.
                if (downJumpFlg)
                {
                    if (actionPosition.y < jumpBorderY && vSpeed < 0.0f)
                    {
                        locMode = LocationMode.JUMP;
                        zDrawOffset = 0.0f;
                        downJumpFlg = false;
                    }
                }
                // Horizontal motion stops at the target x, so the speed estimate never carries the
                // body past the chosen floor.
                if (hSpeed < 0)
                {
                    if (actionPosition.x < jumpTarget.x)
                        actionPosition.x = jumpTarget.x;
                }
                else if (hSpeed > 0)
                {
                    if (actionPosition.x > jumpTarget.x)
                        actionPosition.x = jumpTarget.x;
                }
                switch (fz)
                {
                    // After the take-off clip, turn to face the player if needed, then hold the
                    // falling clip (fz 1) until landing.
                    case 0:
                        if (mainSS.AnimeEndFlag)
                        {
                            float px = pl.getPlayerPositon().x - actionPosition.x;

                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                if (px > 0)
                                {
                                    MoveDirection = ObjectDirection.RIGHT;
                                    mainSS.setAnime(turnId, 1, 0, Speed);
                                    fz = 2;
                                }
                                else
                                {
                                    mainSS.setAnime(jumpLId + 3, 0, 0, Speed);
                                    fz = 1;
                                }
                            }
                            else
                            {
                                if (px < 0)
                                {
                                    MoveDirection = ObjectDirection.LEFT;
                                    mainSS.setAnime(turnId + 1, 1, 0, Speed);
                                    fz = 2;
                                }
                                else
                                {
                                    mainSS.setAnime(jumpRId + 3, 0, 0, Speed);
                                    fz = 1;
                                }
                            }
                        }
                        break;
                    case 1:
                        break;
                    case 2:
                        if (mainSS.AnimeEndFlag)
                        {

                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                mainSS.setAnime(jumpLId + 3, 0, 0, Speed);
                            }
                            else
                            {
                                mainSS.setAnime(jumpRId + 3, 0, 0, Speed);
                            }
                            fz = 1;
                        }
                        break;
                }
                break;
            // FLY mode is the dash chain. fz 0 dashes, 1 brakes and picks the next dash, 2 and 3
            // are turns, and 4 and 5 are the landing dash and its braking.
            case LocationMode.FLY:
                switch (fz)
                {
                    case 0:
                        bool execFlag = false;
                        // A landing dash ends when its frame count runs out. A player-aimed dash
                        // ends once hOver or vOver is outside -60 to 60.
                        if (landingMove)
                        {
                            attackCount -= 1;
                            if (attackCount < 1)
                            {
                                execFlag = true;
                            }
                        }
                        else
                        {
                            if (viewIn)
                            {
                                if (vOver < -60.0f || vOver > 60.0f || hOver < -60.0f || hOver > 60.0f)
                                {
                                    execFlag = true;
                                }
                            }
                            else
                            {
                                // The dash started off-screen: keep checking until the body comes
                                // into view, and only then can the hOver and vOver test end the
                                // dash.
                                viewIn = myView.isInView(actionPosition.x, actionPosition.y);
                            }

                        }
                        if (execFlag)
                        {
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                mainSS.setCompletionAnime(jumpLId + 3, 0, 10, Speed);
                            }
                            else
                            {
                                mainSS.setCompletionAnime(jumpRId + 3, 0, 10, Speed);
                            }
                            fz = 1;
                        }
                        break;
                    case 1:
                        // Braking takes 2% of assaultSpeed off each frame, so a dash at full speed
                        // stops after about 50 frames. Example: assaultSpeed 4 drops by 0.08 per
                        // frame.
                        nowAsSpd -= assaultSpeed * 0.02f;
                        if (nowAsSpd < 0.0f)
                        {
                            nowAsSpd = 0.0f;
                            hSpeed = 0.0f;
                            vSpeed = 0.0f;

                            count -= 1;
                            // All player dashes are used up: pick the floor farthest from the
                            // current position, by largest squared distance, for the landing dash.
                            if (count < 0)
                            {
                                int floorCnt = floors.Length;
                                Vector3 flPos;
                                float maxDis = 0.0f, ndis, dx, dy;
                                int selflr = 0;
                                for (int fl = 0; fl < floorCnt; fl++)
                                {
                                    flPos = floors[fl].transform.position;
                                    dx = flPos.x - actionPosition.x;
                                    dy = flPos.y - actionPosition.y;
                                    ndis = dx * dx + dy * dy;
                                    if (maxDis < ndis)
                                    {
                                        maxDis = ndis;
                                        selflr = fl;
                                    }
                                }
                                Vector3 newTarget = floors[selflr].transform.position;
                                // The facing is set before setAttackTarget so the sprite rotation
                                // matches it. A turn goes through fz 3; otherwise the dash goes
                                // straight to fz 4.
                                if (MoveDirection == ObjectDirection.LEFT)
                                {
                                    if (newTarget.x > actionPosition.x)
                                    {
                                        fz = 3;
                                        mainSS.setAnime(turnId, 1, 0, Speed);
                                        MoveDirection = ObjectDirection.RIGHT;
                                    }
                                    else
                                    {
                                        fz = 4;
                                        mainSS.setAnime(attackLId, 0, 0, Speed);
                                    }
                                }
                                else
                                {
                                    if (newTarget.x < actionPosition.x)
                                    {
                                        fz = 3;
                                        mainSS.setAnime(turnId + 1, 1, 0, Speed);
                                        MoveDirection = ObjectDirection.LEFT;
                                    }
                                    else
                                    {
                                        fz = 4;
                                        mainSS.setAnime(attackRId, 0, 0, Speed);
                                    }
                                }
                                setAttackTarget(ref newTarget, true);
                                // fz 5 later coasts for round(10 / Speed) frames, so that many are
                                // taken off here to keep the whole landing dash close to its
                                // distance-based length. Example: 30 frames with Speed 1 leaves 20
                                // before braking.
                                attackCount -= Mathf.RoundToInt(10.0f / Speed);
                            }
                            else
                            {
                                // Another dash at a point 10 units above the player, turning first
                                // through fz 2 if they are behind.
                                Vector3 playerPt = pl.getPlayerPositon();
                                playerPt.y += 10.0f;
                                if (MoveDirection == ObjectDirection.LEFT)
                                {
                                    if (playerPt.x > actionPosition.x)
                                    {
                                        fz = 2;
                                        mainSS.setAnime(turnId, 1, 0, Speed);
                                        MoveDirection = ObjectDirection.RIGHT;
                                    }
                                    else
                                    {
                                        fz = 0;
                                        mainSS.setAnime(attackLId, 0, 0, Speed);
                                    }
                                }
                                else
                                {
                                    if (playerPt.x < actionPosition.x)
                                    {
                                        fz = 2;
                                        mainSS.setAnime(turnId + 1, 1, 0, Speed);
                                        MoveDirection = ObjectDirection.LEFT;
                                    }
                                    else
                                    {
                                        fz = 0;
                                        mainSS.setAnime(attackRId, 0, 0, Speed);
                                    }
                                }
                                setAttackTarget(ref playerPt);

                            }

                        }
                        else
                        {
                            // Still braking: keep the velocity on the dash angle at the lower
                            // speed.
                            hSpeed = nowAsSpd * Mathf.Cos(attackRad);
                            vSpeed = nowAsSpd * Mathf.Sin(attackRad);
                        }
                        break;
                    case 2:
                        // The turn states keep counting down the frames while the clip plays,
                        // because the dash velocity is already set and the body keeps moving.
                        attackCount -= 1;
                        if (mainSS.AnimeEndFlag)
                        {
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                mainSS.setAnime(attackLId, 0, 0, Speed);
                            }
                            else
                            {
                                mainSS.setAnime(attackRId, 0, 0, Speed);
                            }
                            fz = 0;
                        }
                        break;
                    case 3:
                        attackCount -= 1;
                        if (mainSS.AnimeEndFlag)
                        {
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                mainSS.setAnime(attackLId, 0, 0, Speed);
                            }
                            else
                            {
                                mainSS.setAnime(attackRId, 0, 0, Speed);
                            }
                            fz = 4;
                        }
                        break;
                    case 4:
                        attackCount -= 1;
                        if (attackCount < 1)
                        {
                            if (MoveDirection == ObjectDirection.LEFT)
                            {
                                mainSS.setCompletionAnime(jumpLId + 3, 0, 10, Speed);
                            }
                            else
                            {
                                mainSS.setCompletionAnime(jumpRId + 3, 0, 10, Speed);
                            }
                            fz += 1;
                            // The braking phase in fz 5 lasts this many frames.
                            attackCount = Mathf.RoundToInt(10.0f / Speed);
                        }
                        break;
                    case 5:
                        nowAsSpd -= assaultSpeed * 0.02f;
                        if (nowAsSpd < 0.0f)
                        {
                            nowAsSpd = 0.0f;
                            hSpeed = 0.0f;
                            vSpeed = 0.0f;
                            // Stopped before the count ran out: zero it so the landing happens on
                            // this frame.
                            attackCount = 0;
                        }
                        else
                        {
                            hSpeed = nowAsSpd * Mathf.Cos(attackRad);
                            vSpeed = nowAsSpd * Mathf.Sin(attackRad);
                        }
                        attackCount -= 1;
                        if (attackCount < 1)
                        {
                            // Snap to the chosen floor so any gap left by braking or rounding is
                            // closed, then switch to the ground and land.
                            actionPosition.x = jumpTarget.x;
                            actionPosition.y = jumpTarget.y;
                            locMode = LocationMode.GROUND;
                            count = 0;
                            landingAction();
                        }
                        break;
                }
                break;
        }
        return true;
    }


    /// <summary>
    /// Post-frame damage check, skipped once in a death state. No hit points left sends fz to
    /// deadSta; any damage or guard sets hitFlg for the next ground decision.
    /// </summary>
    public override bool groundBack()
    {
        if (fz < deadSta)
        {
            if (nowHp < 1)
            {
                fz = deadSta;
            }
            else if (totalDmg > 0 || totalGuard > 0)
            {
                hitFlg = true;
                // On the ground, damage also advances the attack counter, so being hit brings the
                // next dash sooner. Example: 5 damage adds 5 frames, or 50 in hard mode.
                if (locMode == LocationMode.GROUND)
                {
                    if (hardMode)
                    {
                        count += totalDmg * 10;
                    }
                    else
                    {
                        count += totalDmg;
                    }
                }
            }
            else
                hitFlg = false;
        }
        return true;
    }

    /// <summary>
    /// One-time setup: body size and gravity (which setJumpTarget uses for jump timing), the sprite
    /// container with additive colour blending and animation off until reset, the clip indices, the
    /// player reference and the starting hit points.
    /// </summary>
    public override void groundInit()
    {
        width = 30.0f;
        height = 20.0f;
        gravity = 0.25f;

        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1, 0, 0, 0);
        mainSS.setAnimeActive(false);

        attackLId = mainSS.getAnimeIndexNo("attackL");
        attackRId = mainSS.getAnimeIndexNo("attackR");
        deadId = mainSS.getAnimeIndexNo("deadL");
        jumpLId = mainSS.getAnimeIndexNo("jumpL");
        jumpRId = mainSS.getAnimeIndexNo("jumpR");
        turnId = mainSS.getAnimeIndexNo("turnL");
        waitId = mainSS.getAnimeIndexNo("waitL");

        pl = sys.getPlayer();

        renderCheckSkip = true;
        nowHp = 1;
    }

    /// <summary>
    /// After the base reset succeeds, stores the normal body power and derives the dash power, dash
    /// speed and both intervals for the current game level.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            basePower = bodyAttackPower;

            assaultPower = getLevelModValue(baseAssaultPower, hardestAssaultPower);
            assaultSpeed = getLevelModValue(baseAssaultSpeed, hardestAssaultSpeed);

            intervalFrame = getLevelModValue(baseAttackIntervalFrame, hardestAttackIntervalFrame);
            jumpInterval = getLevelModValue(baseJumpIntervalFrame, hardestJumpIntervalFrame);
            return true;
        }
        return false;
    }
    /// <summary>
    /// A total reset revives the body with 1 hit point. A living one is then reset to idle with
    /// fresh parameters; a dead one, or one whose parameter reset fails, removes the task.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {

        if (total_reset)
        {
            nowHp = 1;
        }
        if (nowHp > 0)
        {
            if (resetParameter())
            {
                groundReset();
                hitFlg = false;

                fz = 0;
                count = 0;
                jumpCount = 0;

                hSpeed = 0.0f;
                vSpeed = 0.0f;

                mainSS.setColor(1, 0, 0, 0);
                // Animation was switched off in groundInit and only starts here, once the
                // parameters are in place.
                mainSS.setAnimeActive(true);
                mainSS.MyObject.transform.rotation = Quaternion.identity;

                // hardMode is fixed here from the level at reset and does not change until the
                // next reset.
                hardMode = (nowGameLevel >= hardModeDifficulty);

                weaponAttackPower = bodyAttackPower = basePower;
                startWait();
            }
            else
                taskOut();
        }
        else
            taskOut();
    }

    /// <summary>
    /// Releases the sprite container's colour blend and drops the reference before the base
    /// teardown.
    /// </summary>
    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
