/*
 * Runs a ground enemy as a per-frame state machine. It walks and turns at walls, floor edges or
 * limits, and pauses and then kicks or punches when the player is close. When the player is
 * further off it hovers up and drifts toward them, then drops with a heavier body hit, and now and
 * then it climbs ladders it finds by raycasts. resetActionCharacter and groundInit set it up, and
 * groundFirst advances the state each frame from locMode with preLocMode, the sub-state fz, and
 * jumpMode/floatMode while airborne. groundBack marks death so that the next groundFirst plays it
 * once. For most clips the right-facing animation is the left index plus one.
 */
using L2Base;
using L2MobTask;
using UnityEngine;

public class Behemoth : GroundCharacter
{
    /// <summary>
    /// These three Hardest values are paired with the matching Base values in getLevelModValue
    /// during resetParameter to give the attack powers actually used.
    /// </summary>
    public int HardestPunchAttackPower = -1;
    public int HardestKickAttackPower = -1;
    public int HardestPressAttackPower = -1;
    public int BasePunchAttackPower;
    public int BaseKickAttackPower;
    public int BasePressAttackPower;
    /// <summary>
    /// Level-adjusted powers: the kick and punch values go to weaponAttackPower in startAtack, and
    /// the press value becomes bodyAttackPower while falling fast.
    /// </summary>
    private int PunchAttackPower;
    private int KickAttackPower;
    private int PressAttackPower;
    /// <summary>
    /// Snapshot of bodyAttackPower taken right after the base reset, so startWalking, startFalling
    /// and landing can restore it after the press attack has replaced it.
    /// </summary>
    private int normalAttackPower;
    private SpriteStudioContainer bodySS;
    private float MoveSpeed;
    private float floatVSpeed;
    private float floatHSpeed;
    private float LadderSpeed;
    private bool ladderCheck;
    /// <summary>
    /// Ladder choice from getLadderPosition: 1 means the upper probe was chosen (climb up), 2 the
    /// lower (climb down), 3 both hit at about the same x (direction picked at random), 0 none.
    /// </summary>
    private byte ladderFlg;
    private float ladderX;
    /// <summary>
    /// Shared frame counter: while walking it counts toward enabling ladder probes, and in
    /// sub-state 5 it counts the wait before an attack; both uses reset it to 0.
    /// </summary>
    private int actCnt;
    /// <summary>
    /// Frames spent in the float action phase, compared against 180 for a chase float and 30 for an
    /// edge float.
    /// </summary>
    private int floatCnt;
    private int preAtkWait;
    /// <summary>
    /// checkLength (40) is both the attack range and the horizontal gap that ends a chase float;
    /// jumpCheck (120) is the wider range that starts one.
    /// </summary>
    private float checkLength;
    private float jumpCheck;
    private int freezCnt;
    /// <summary>
    /// floatMode 0 is a chase float started by attackCheck; 1 is the short hover after walking off
    /// an edge. jumpMode goes 0 prepare, 1 act, 2 or more fall.
    /// </summary>
    private int floatMode;
    private int jumpMode;
    private int atkDownId;
    private int atkUpId;
    private int jumpPreId;
    private int jumpId;
    private int jumpDownId;
    private int jumpEndId;
    private int deadId;
    private int turnId;
    private int ladderId;
    private int ladderEndId;
    private int walkId;
    /// <summary>
    /// floorY is the height where the float began; floatHigh is the current height above it, which
    /// the rise logic compares with targetHight.
    /// </summary>
    private float floorY;
    private float floatHigh;
    private float targetHight;
    /// <summary>
    /// Frames before another float is allowed; set to 60 on landing and counted down only while
    /// walking in sub-state 0.
    /// </summary>
    private int jumpWait;

    /// <summary>
    /// Builds the per-level values after the base reset. preAtkWait scales the pause before an
    /// attack inversely with Speed: Speed 1.5 gives round(30/1.5) = 20 frames, Speed 0.5 gives 60,
    /// and a zero or negative Speed falls back to 30 so the division is never done.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter() == true)
        {
            PunchAttackPower = getLevelModValue(BasePunchAttackPower, HardestPunchAttackPower);
            KickAttackPower = getLevelModValue(BaseKickAttackPower, HardestKickAttackPower);
            PressAttackPower = getLevelModValue(BasePressAttackPower, HardestPressAttackPower);
            // Runs after base.resetParameter so it captures the freshly reset body power, not a
            // press value left over from an earlier fall.
            normalAttackPower = bodyAttackPower;

            if (Speed > 0)
            {
                preAtkWait = (int)UnityEngine.Mathf.Round(30 / Speed);
            }
            else
            {
                preAtkWait = 30;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// A total reset revives the enemy by forcing nowHp to 1; otherwise an enemy with no HP left,
    /// or whose parameters fail to reset, is removed with taskOut. All movement speeds scale
    /// linearly with Speed, for example MoveSpeed 0.325 at Speed 1 and 0.65 at Speed 2.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset == true)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter() == false)
            {
                taskOut();
                return;
            }

            jumpWait = 0;
            MoveSpeed = 0.325f * Speed;
            LadderSpeed = 0.6f * Speed;
            floatHSpeed = 0.25f * Speed;
            floatVSpeed = 0.325f * Speed;
            freezCnt = 120 - (int)(10 * Speed);

            // Ground state is reset before the direction and starting mode are chosen, so the
            // locMode switch below sees its post-reset value.
            groundReset();

            MoveDirection = InitDirection;
            bodySS.setAnimeActive(true);
            bodySS.setColor(1, 0, 0, 0);

            // Only GROUND starts walking; every other location mode, including JUMP and LADDER,
            // restarts as a fall.
            switch (locMode)
            {
                case LocationMode.GROUND:
                    startWalking();
                    break;

                default:
                case LocationMode.FALL:
                    startFalling();
                    break;
            }

            // Clearing the ladder choice and counter means a ladder search needs another 121
            // walking frames after any reset.
            ladderFlg = 0x00;
            actCnt = 0;
        }
        else
        {
            taskOut();
        }
    }

    /// <summary>
    /// One-time setup: body size, default gravity, ranges and the animation indices looked up by
    /// clip name. The body container uses additive color blending so the damage tint can be layered
    /// on top.
    /// </summary>
    public override void groundInit()
    {
        width = 16f;
        height = 20f;
        gravity = 0.25f; //重力
        nowHp = 1;
        checkLength = 40f;
        jumpCheck = 120f;
        pl = sys.getPlayer();
        bodySS = SSContainers[0];
        bodySS.setAnimeActive(true);
        bodySS.startColorBlend();
        bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        bodySS.setColor(1, 0, 0, 0);
        // Only the left-facing names are looked up; the start helpers add 1 for the right-facing
        // clip, so the clips must be stored as adjacent left/right pairs ("updown" is used as a
        // single clip).
        atkDownId = bodySS.getAnimeIndexNo("kickL");
        atkUpId = bodySS.getAnimeIndexNo("punchL");
        jumpPreId = bodySS.getAnimeIndexNo("preJumpL");
        jumpId = bodySS.getAnimeIndexNo("jumpL");
        jumpDownId = bodySS.getAnimeIndexNo("jumpDownL");
        jumpEndId = bodySS.getAnimeIndexNo("jumpEndL");
        deadId = bodySS.getAnimeIndexNo("deadL");
        turnId = bodySS.getAnimeIndexNo("turnL");
        ladderId = bodySS.getAnimeIndexNo("updown");
        ladderEndId = bodySS.getAnimeIndexNo("updownEnd");
        walkId = bodySS.getAnimeIndexNo("walkL");
    }

    /// <summary>
    /// Enters walking sub-state 0 at MoveSpeed in the facing direction. It also restores normal
    /// gravity, zero vertical speed and zero float height, because it is the exit path from
    /// turning, attacking, landing and ladders.
    /// </summary>
    private void startWalking()
    {
        int animeId = walkId;
        floatHigh = 0f;
        // Ends any press attack left over from a fall.
        bodyAttackPower = normalAttackPower;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                hSpeed = -MoveSpeed;
                break;

            default:
            case ObjectDirection.RIGHT:
                animeId++;
                hSpeed = MoveSpeed;
                break;
        }

        fz = 0; //walkMode
        gravity = 0.25f; //重力
        vSpeed = 0f;
        bodySS.setAnime(animeId, 0, 0, Speed);
    }

    /// <summary>
    /// Switches to FALL with vertical speed zeroed but hSpeed untouched, so a float keeps drifting
    /// sideways as it drops. Callers set gravity afterwards when it must differ.
    /// </summary>
    private void startFalling()
    {
        int animeId = jumpDownId;
        floatHigh = 0f;
        bodyAttackPower = normalAttackPower;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                break;

            default:
            case ObjectDirection.RIGHT:
                animeId++;
                break;
        }

        // Setting locMode here makes the next groundFirst take the FALL branch, where preLocMode
        // decides between the edge hover and the press attack.
        locMode = LocationMode.FALL;
        fz = 0; //walkMode
        vSpeed = 0f;
        bodySS.setAnime(animeId, 0, 0, Speed);
    }

    /// <summary>
    /// Sub-state 1 stops the enemy and plays the turn clip once; groundFirst flips MoveDirection
    /// and resumes walking when AnimeEndFlag is set. Any pending ladder choice is dropped.
    /// </summary>
    private void startTurn()
    {
        int animeId = turnId;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                break;

            default:
            case ObjectDirection.RIGHT:
                animeId++;
                break;
        }

        ladderFlg = 0x00;
        fz = 1;
        hSpeed = 0;
        bodySS.setAnime(animeId, 1, 0, Speed);
    }

    /// <summary>
    /// Chooses the attack from the player's current action event and enters sub-state 2, which
    /// groundFirst holds until the clip ends.
    /// </summary>
    private void startAtack()
    {
        int animeId = 0;
        // With bit 0x10 of the player's actionEvent clear the enemy kicks (kickL clip,
        // KickAttackPower); with it set it punches (punchL clip, PunchAttackPower).
        if ((sys.getPlayerEvent().actionEvent & 0x10) == 0)
        {
            animeId = atkDownId;
            weaponAttackPower = KickAttackPower;
        }
        else
        {
            animeId = atkUpId;
            weaponAttackPower = PunchAttackPower;
        }

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                break;

            default:
            case ObjectDirection.RIGHT:
                animeId++;
                break;
        }

        ladderFlg = 0x00;
        fz = 2; //attackMode
        hSpeed = 0f;
        bodySS.setAnime(animeId, 1, 0, Speed);
    }

    /// <summary>
    /// Enters the JUMP mode in the prepare phase with gravity off and motion stopped. Rising is
    /// handled in groundFirst by easing vSpeed toward floatVSpeed until the height above floorY
    /// reaches targetHight; callers set targetHight and floatMode right after this call.
    /// </summary>
    private void startFloat()
    {
        int animeId = jumpPreId;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                break;

            default:
            case ObjectDirection.RIGHT:
                animeId++;
                break;
        }

        // Fixes the reference height for floatHigh; it is not updated while airborne.
        floorY = actionPosition.y;
        locMode = LocationMode.JUMP;
        jumpMode = 0; //準備モード
        floatMode = 0;
        floatCnt = 0;
        floatHigh = 0f;
        gravity = 0f; //重力
        hSpeed = 0f;
        vSpeed = 0f;
        bodySS.setAnime(animeId, 1, 0, Speed);
    }

    /// <summary>
    /// Casts two rays of length width + 10 (26 at the default width) ahead in the facing direction
    /// for objects tagged Ladder: one from mid-body height (bit 1, a ladder going up) and one from
    /// 15 below the position (bit 2, a ladder going down). It returns the chosen bit and stores the
    /// target x in ladderX.
    /// </summary>
    private byte getLadderPosition()
    {
        byte result = 0x00;
        float lxl = 0f;
        float lxr = 0f;
        Vector3 lp = actionPosition;
        // Raises the origin by half the height: 10 with the default height of 20.
        lp.y += height * 0.5f;
        RaycastHit hit;

        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                if (L2Math.MyRayCastOnTag(ref lp, 3, out hit, width + 10, "Ladder", uint.MaxValue) == true)
                {
                    lxl = hit.point.x;
                    result = 1;
                }

                // Only y is moved for the second ray, so both rays start at the same x.
                lp.y = actionPosition.y - 15;
                if (L2Math.MyRayCastOnTag(ref lp, 3, out hit, width + 10f, "Ladder", uint.MaxValue) == true)
                {
                    lxr = hit.point.x;
                    result |= 2;
                }
                break;

            default:
            case ObjectDirection.RIGHT:
                if (L2Math.MyRayCastOnTag(ref lp, 1, out hit, width + 10, "Ladder", uint.MaxValue) == true)
                {
                    lxl = hit.point.x;
                    result = 1;
                }

                lp.y = actionPosition.y - 15;
                if (L2Math.MyRayCastOnTag(ref lp, 1, out hit, width + 10, "Ladder", uint.MaxValue) == true)
                {
                    lxr = hit.point.x;
                    result |= 2;
                }
                break;
        }

        // Any hit ends the current search window. Five of the listed random results then discard
        // the ladder and reset actCnt, so after a rejection the enemy must walk another 121 frames
        // before probing again.
        if (result != 0x00)
        {
            ladderCheck = false;
            switch (getRandom(10))
            {
                case 1:
                case 2:
                case 4:
                case 7:
                case 9:
                    result = 0x00;
                    actCnt = 0;
                    break;
            }
        }

        switch (result)
        {
            default:
                return 0x00;

            case 1:
                ladderX = lxl;
                break;

            case 2:
                ladderX = lxr;
                break;

            // Both rays hit: when their x values differ by at least 1, the hit nearer the enemy is
            // kept. Facing left this is the larger x, facing right the smaller, and the result
            // becomes 1 or 2 to match. For example, facing right with an upper hit at 100 and a
            // lower hit at 104 gives lx = 4, so ladderX = 100 and the result is 1 (climb up).
            case 3:
                float lx = lxr - lxl;
                if ((lx >= 1f) || (lx <= -1f))
                {
                    if (lx < 0f)
                    {
                        switch (MoveDirection)
                        {
                            case ObjectDirection.LEFT:
                                ladderX = lxl;
                                result = 1;
                                break;

                            default:
                            case ObjectDirection.RIGHT:
                                ladderX = lxr;
                                result = 2;
                                break;
                        }
                    }
                    else
                    {
                        switch (MoveDirection)
                        {
                            default:
                            case ObjectDirection.LEFT:
                                ladderX = lxr;
                                result = 2;
                                break;

                            case ObjectDirection.RIGHT:
                                ladderX = lxl;
                                result = 1;
                                break;
                        }
                    }
                }
                else
                {
                    // Hits within 1 unit are treated as one ladder reaching both up and down; the
                    // result stays 3 and startLadder picks the direction.
                    ladderX = lxl;
                }
                break;
        }

        // The same 5-unit offset is applied to every returned ladder; a rejected or missing ladder
        // returns 0 before reaching this line.
        ladderX += 5;

        return result;
    }

    /// <summary>
    /// Snaps x to ladderX and starts climbing: choice 1 climbs up in ladder sub-state 0, and choice
    /// 2 drops the body by its height and climbs down in sub-state 1. Choice 3 becomes 1 for five
    /// of the listed random results and 2 otherwise.
    /// </summary>
    private void startLadder()
    {
        actionPosition.x = ladderX;
        bodySS.setAnime(ladderId, 0, 0, Speed);
        if (ladderFlg == 0x03)
        {
            switch (getRandom(10))
            {
                default:
                    ladderFlg = 0x02;
                    break;

                case 1:
                case 3:
                case 4:
                case 7:
                case 8:
                    ladderFlg = 0x01;
                    break;
            }
        }

        switch (ladderFlg)
        {
            case 0x01:
                vSpeed = LadderSpeed;
                fz = 0;
                break;

            case 0x02:
                vSpeed = -LadderSpeed;
                // Moving down by one height puts the body below the floor it stood on, so the
                // descent starts inside the ladder shaft.
                actionPosition.y -= height;
                fz = 1;
                break;
        }

        ladderFlg = 0x00;
        actCnt = 0;
        hSpeed = 0;
        ladderCheck = false;
        locMode = LocationMode.LADDER;
    }

    /// <summary>
    /// Per-frame ground decision used while walking and after an attack. A wall collision bit or a
    /// floor edge on the facing side turns the enemy; a player within checkLength stops it and
    /// enters the pre-attack wait (sub-state 5); otherwise, with jumpWait at 0 and the player
    /// within jumpCheck, it starts a chase float 80 high. It returns true only when one of these
    /// changed the state.
    /// </summary>
    private bool attackCheck()
    {
        float fl;
        bool enP;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                // Bit 0x08 is checked when facing left and bit 0x04 when facing right.
                if (((collHitFlag & 0x08) != 0) || (checkLeftFloorEdge(ref actionPosition, out fl) == true))
                {
                    startTurn();
                    return true;
                }
                else
                {
                    enP = checkPlayerInSight(checkLength);
                    if (enP == true)
                    {
                        hSpeed = 0f;
                        fz = 5; //weit for attack
                        return true;
                    }
                    else if ((jumpWait == 0) && (checkPlayerInSight(jumpCheck) == true))
                    {
                        startFloat();
                        targetHight = 80f;
                        return true;
                    }
                }
                break;

            default:
            case ObjectDirection.RIGHT:
                if (((collHitFlag & 0x04) != 0) || (checkRightFloorEdge(ref actionPosition, out fl) == true))
                {
                    startTurn();
                    return true;
                }
                else
                {
                    enP = checkPlayerInSight(checkLength);
                    if (enP == true)
                    {
                        hSpeed = 0f;
                        fz = 5; //weit for attack
                        return true;
                    }
                    else if ((jumpWait == 0) && (checkPlayerInSight(jumpCheck) == true))
                    {
                        startFloat();
                        targetHight = 80f;
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Per-frame update. It first removes the enemy once it passes the 0x04 limit by more than its
    /// height, then handles death, then dispatches on locMode; the GROUND and FALL branches also
    /// look at preLocMode to react to the frame when the mode changed. It always returns true.
    /// </summary>
    public override bool groundFirst()
    {
        if (((limitFlg & 0x04) == 0x04) && (vOver > height))
        {
            taskOut();
            return true;
        }

        float hitLength;

        // groundBack sets fz to DeadSTANo, so this block runs on the next frame. It starts the
        // death clip and damage color, keeps a falling enemy falling, and increments fz so that
        // later frames stop at the early return below.
        if (fz == DeadSTANo)
        {
            taskDead();
            changeEnemyDamageColor();

            if (locMode == LocationMode.GROUND)
            {
                hSpeed = 0f;
            }
            else
            {
                locMode = LocationMode.FALL;
            }

            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    bodySS.setAnime(deadId, 1, 0, Speed);
                    break;

                default:
                case ObjectDirection.RIGHT:
                    bodySS.setAnime(deadId + 1, 1, 0, Speed);
                    break;
            }

            fz += 1;
            return true;
        }
        else if (fz > DeadSTANo)
        {
            return true;
        }

        switch (locMode)
        {
            case LocationMode.GROUND:
                switch (preLocMode)
                {
                    case LocationMode.GROUND:
                        switch (fz)
                        {
                            case 0:
                                // jumpWait is only counted down here, so time spent turning or
                                // attacking does not shorten the 60-frame gap after a landing.
                                jumpWait = (jumpWait > 0) ? (jumpWait - 1) : 0;

                                // actCnt grows only while no ladder is chosen; after 120 frames
                                // ladder probing is enabled, and each frame then calls
                                // getLadderPosition until a ray hits.
                                if (ladderFlg == 0x00)
                                {
                                    actCnt++;
                                    if (actCnt > 120)
                                    {
                                        ladderCheck = true;
                                    }
                                }

                                // Hitting a horizontal movement limit (bits 0x02 or 0x08) pushes
                                // the enemy back by hOver and turns it before any attack or ladder
                                // logic runs.
                                if ((limitFlg & 0x0A) != 0)
                                {
                                    actionPosition.x += hOver;
                                    startTurn();
                                }
                                else if (attackCheck() == false)
                                {
                                    if (ladderFlg == 0x00)
                                    {
                                        if (ladderCheck == true)
                                        {
                                            ladderFlg = getLadderPosition();
                                        }
                                    }

                                    // The climb starts once the enemy passes ladderX + width/4
                                    // (ladderX + 4 at the default width) in its walking direction;
                                    // until then it keeps walking toward the ladder.
                                    if (ladderFlg != 0x00)
                                    {
                                        switch (MoveDirection)
                                        {
                                            case ObjectDirection.LEFT:
                                                if (actionPosition.x < (ladderX + (width * 0.25f)))
                                                {
                                                    startLadder();
                                                }
                                                break;

                                            default:
                                            case ObjectDirection.RIGHT:
                                                if (actionPosition.x > (ladderX + (width * 0.25f)))
                                                {
                                                    startLadder();
                                                }
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    ladderCheck = false;
                                    actCnt = 0;
                                }

                                break;

                            case 1: //turn
                                // MoveDirection flips only when the turn clip ends, so the turn
                                // clip plays for the old facing.
                                if (bodySS.AnimeEndFlag == true)
                                {
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            MoveDirection = ObjectDirection.RIGHT;
                                            break;

                                        default:
                                        case ObjectDirection.RIGHT:
                                            MoveDirection = ObjectDirection.LEFT;
                                            break;
                                    }

                                    startWalking();
                                }
                                break;

                            // After an attack the enemy checks again: if the player is still close
                            // it re-enters the pre-attack wait with actCnt reset, otherwise it
                            // walks on.
                            case 2: //atack
                                if (bodySS.AnimeEndFlag == true)
                                {
                                    if (attackCheck() == false)
                                    {
                                        startWalking();
                                    }
                                    else
                                    {
                                        ladderCheck = false;
                                        actCnt = 0;
                                    }
                                }
                                break;

                            case 3: //air
                                break;

                            // Landing clip from a fall or float; on its end a 60-frame float
                            // cooldown starts.
                            case 4: //end
                                if (bodySS.AnimeEndFlag == true)
                                {
                                    jumpWait = 60;
                                    startWalking();
                                }
                                break;

                            // actCnt was reset to 0 when this state began, so the attack fires on
                            // frame preAtkWait + 1; with the default Speed of 1 and preAtkWait 30,
                            // that is the 31st frame.
                            case 5: //attack pre
                                actCnt++;
                                if (actCnt > preAtkWait)
                                {
                                    startAtack();
                                }
                                break;
                        }
                        break;

                    // Leaving a ladder is already finished in the LADDER branch, which sets GROUND
                    // and calls startWalking itself.
                    case LocationMode.LADDER:
                        break;

                    // First grounded frame after a fall: it plays the landing clip, enters
                    // sub-state 4 and restores the normal body power and gravity, ending the press
                    // attack.
                    case LocationMode.FALL:
                        switch (MoveDirection)
                        {
                            case ObjectDirection.LEFT:
                                bodySS.setAnime(jumpEndId, 1, 0, Speed);
                                break;

                            default:
                            case ObjectDirection.RIGHT:
                                bodySS.setAnime(jumpEndId + 1, 1, 0, Speed);
                                break;
                        }

                        bodyAttackPower = normalAttackPower;
                        fz = 4; //end
                        vSpeed = 0f;
                        hSpeed = 0f;
                        gravity = 0.25f; //重力
                        floatHigh = 0f;
                        break;

                    // Arriving on the ground from any other mode, such as JUMP, goes straight to
                    // walking.
                    default:
                        startWalking();
                        break;
                }
                break;

            case LocationMode.LADDER:
                switch (fz)
                {
                    // Climbing up. A roof closer than half the height ends the climb: if there is
                    // room for the body 15 above its top (y + height + 15), the ladder-end clip
                    // plays; otherwise the climb reverses downward. Reaching the 0x01 limit also
                    // reverses it after pulling back by vOver.
                    case 0:
                        if (checkRoof(ref actionPosition, out hitLength) == true)
                        {
                            if (hitLength > (-height * 0.5f))
                            {
                                Vector3 rp = actionPosition;
                                rp.y += height + 15;

                                if (checkCharacterSpace(ref rp, this, true) == true)
                                {
                                    int animeId = ladderEndId;

                                    if (MoveDirection == ObjectDirection.RIGHT)
                                    {
                                        animeId++;
                                    }

                                    bodySS.setAnime(animeId, 1, 0, Speed);
                                    fz = 2;
                                    vSpeed = 0;
                                }
                                else
                                {
                                    fz = 1;
                                    vSpeed *= -1;
                                }
                            }
                        }
                        else if ((limitFlg & 0x01) != 0)
                        {
                            actionPosition.y += vOver;
                            fz = 1;
                            vSpeed *= -1;
                        }
                        break;

                    case 1:
                        // Climbing down ends on a floor contact with a positive hitLength, which
                        // is added to y before walking. Reaching the 0x04 limit reverses upward.
                        if (checkFloor(ref actionPosition, out hitLength) == true)
                        {
                            if (hitLength > 0f)
                            {
                                actionPosition.y += hitLength;
                                locMode = LocationMode.GROUND;
                                startWalking();
                            }
                        }
                        else if ((limitFlg & 0x04) != 0)
                        {
                            actionPosition.y += vOver;
                            fz = 0;
                            vSpeed *= -1;
                        }
                        break;

                    // Lifts the body by a quarter of its height each frame (5 at the default
                    // height) until checkFloor reports a floor, then snaps onto it and waits for
                    // the ladder-end clip in sub-state 3.
                    case 2:
                        actionPosition.y += height * 0.25f;
                        if (checkFloor(ref actionPosition, out hitLength) == true)
                        {
                            actionPosition.y += hitLength;
                            fz = 3;
                        }
                        break;

                    case 3:
                        if (bodySS.AnimeEndFlag == true)
                        {
                            locMode = LocationMode.GROUND;
                            startWalking();
                        }
                        break;
                }
                break;

            case LocationMode.FALL:
                switch (preLocMode)
                {
                    // Walking off an edge does not drop at once: it becomes an edge float with a
                    // 10-unit target height and floatMode 1, which later falls with normal
                    // gravity.
                    case LocationMode.GROUND:
                        startFloat();
                        floatMode = 0x01;
                        targetHight = 10f;
                        break;

                    default:
                        // Any other fall, such as after a float, becomes a press attack once the
                        // downward speed passes 2 per frame; landing restores the normal power.
                        if (vSpeed < -2)
                        {
                            bodyAttackPower = PressAttackPower;
                        }
                        break;
                }
                break;

            case LocationMode.JUMP:
                switch (jumpMode)
                {
                    // Prepare phase: the enemy rises in place, since gravity and hSpeed are 0
                    // while vSpeed eases upward, until the pre-jump clip ends. Then it plays the
                    // jump clip and drifts sideways at floatHSpeed.
                    case 0: //準備モード
                        if (bodySS.AnimeEndFlag == true)
                        {
                            floatCnt = 0;
                            jumpMode += 1;
                            switch (MoveDirection)
                            {
                                default:
                                case ObjectDirection.LEFT:
                                    bodySS.setAnime(jumpId, 0, 0, Speed);
                                    hSpeed = -floatHSpeed;
                                    break;

                                case ObjectDirection.RIGHT:
                                    bodySS.setAnime(jumpId + 1, 0, 0, Speed);
                                    hSpeed = floatHSpeed;
                                    break;
                            }
                        }
                        break;

                    // Action phase. An edge float (any floatMode except 0) ends after 31 frames. A
                    // chase float ends after 181 frames, on a wall bit or horizontal limit (which
                    // also stops the drift), or when the player is no longer more than checkLength
                    // ahead in the facing direction.
                    case 1: //行動モード
                        floatCnt++;
                        switch (floatMode)
                        {
                            case 0:
                                if (floatCnt > 180)
                                {
                                    floatCnt = 0;
                                    jumpMode = 2;
                                }
                                else
                                {
                                    // cx is the player's x minus the enemy's: facing left, any cx
                                    // above -40 ends the chase, and facing right, any cx below 40.
                                    // For example, facing left with the player 30 to the left
                                    // gives cx = -30, so the float ends.
                                    float cx = pl.getPlayerPositon().x - actionPosition.x;
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            if (((collHitFlag & 0x08) != 0) || ((limitFlg & 0x0A) != 0))
                                            {
                                                floatCnt = 0;
                                                hSpeed = 0f;
                                                jumpMode = 2;
                                            }
                                            else if ((cx > 0f) || (cx > -checkLength))
                                            {
                                                floatCnt = 0;
                                                jumpMode = 2;
                                            }
                                            break;

                                        default:
                                        case ObjectDirection.RIGHT:
                                            if (((collHitFlag & 0x04) != 0) || ((limitFlg & 0x0A) != 0))
                                            {
                                                floatCnt = 0;
                                                hSpeed = 0f;
                                                jumpMode = 2;
                                            }
                                            else if ((cx < 0f) || (cx < checkLength))
                                            {
                                                floatCnt = 0;
                                                jumpMode = 2;
                                            }
                                            break;
                                    }
                                }
                                break;

                            default:
                                if (floatCnt > 30)
                                {
                                    floatCnt = 0;
                                    jumpMode = 2;
                                }
                                break;
                        }
                        break;

                    // Fall phase: startFalling keeps the sideways drift and sets FALL, so the
                    // press-attack check applies on the following frames. A chase float falls with
                    // doubled gravity (0.5), and the edge hover with the normal 0.25.
                    default:
                        startFalling();
                        switch (floatMode)
                        {
                            default:
                                gravity = 0.5f; //重力up;
                                break;

                            case 1:
                                gravity = 0.25f; //重力
                                break;
                        }
                        break;
                }

                // Rising is applied only in the prepare and action phases. Below the target
                // height, vSpeed moves one eighth of the way toward floatVSpeed each frame: at
                // Speed 1 (floatVSpeed 0.325) it goes from 0 to about 0.041, then 0.076. At or
                // above the target it hovers with vSpeed 0.
                if (jumpMode < 2)
                {
                    floatHigh = (actionPosition.y - floorY);
                    if (floatHigh < targetHight)
                    {
                        vSpeed += (floatVSpeed - vSpeed) * 0.125f;
                    }
                    else
                    {
                        vSpeed = 0f;
                    }
                }
                break;

            default:
                locMode = LocationMode.FALL;
                break;
        }

        return true;
    }

    /// <summary>
    /// Moves a living enemy whose HP has dropped below 1 into DeadSTANo, so the next groundFirst
    /// starts the death sequence; a sub-state already at or past DeadSTANo is left alone.
    /// </summary>
    public override bool groundBack() 
    {
        if ((fz < DeadSTANo) && (nowHp < 1))
        {
            fz = DeadSTANo;
        }

        return true;
    }

    /// <summary>
    /// Drops the reference to the body sprite container before the base cleanup runs.
    /// </summary>
    public override void Final()
    {
        bodySS = null;
        base.Final();
    }
}
