/*
 * Drives a patrolling, bobbing ground enemy built from four sprite animation containers: body,
 * front arm, back arm and tail. The limbs are re-jointed to the body after each frame's update.
 * groundInit wires the containers, joints and movement bounds, and resetActionCharacter seeds
 * speeds and facing. Each frame, groundBack may raise a shield in hard mode, while groundFirst
 * advances the main fz state (patrol, turn, two-step attack, death) together with the tailSta and
 * shieldSta sub-states. Turning waits for both sub-states to be idle, and clip ids looked up on
 * the body are applied to every container, with id + 1 used for the non-zero facing.
 */
using UnityEngine;

public class Delphyne : L2MobTask.GroundCharacter
{
    /// <summary>
    /// Bounds passed to getLevelModValue in resetParameter. hardModeLevel is the game level from
    /// which the shield reaction is enabled.
    /// </summary>
    public int baseWeaponPower;
    public int hardestWeaponPower;
    public int hardModeLevel;
    private L2MobTask.SpriteStudioContainer bodySS;
    private L2MobTask.SpriteStudioContainer armFSS;
    private L2MobTask.SpriteStudioContainer armBSS;
    private L2MobTask.SpriteStudioContainer tailSS;
    private bool hardmode;
    /// <summary>
    /// Clip ids: each named id is the facing-0 clip, and the clip for the other facing is the next
    /// index, so every container's clip list must keep that pairing.
    /// </summary>
    private int atkLId;
    private int atkRId;
    private int atk2Id;
    private int deadId;
    private int shieldLId;
    private int shieldRId;
    private int turnId;
    private int waitId;
    /// <summary>
    /// Bob phase in degrees, advanced by degSpd each patrol frame and wrapped past 360. y_base is
    /// the bob centre, and atk_base is 30 less than it, the height the strike dives to.
    /// </summary>
    private float deg;
    private float moveSpeed;
    private float degSpd;
    private float y_base;
    private float atk_base;
    /// <summary>
    /// Patrol bounds in x, inset 120 units from each view edge; x is clamped to them every frame.
    /// </summary>
    private float l_limit;
    private float r_limit;
    /// <summary>
    /// Facing, kept apart from MoveDirection. It picks the clip variant and the side that attacks
    /// and shields cover, and it changes only when a turn clip finishes.
    /// </summary>
    private L2MobTask.MoveCharacterBase.ObjectDirection lookDirection;
    /// <summary>
    /// Joint objects pairing each limb container with its attachment point on the body;
    /// fixAnimePosition aligns each pair.
    /// </summary>
    private GameObject af2b;
    private GameObject ab2b;
    private GameObject t2b;
    private GameObject b2af;
    private GameObject b2ab;
    private GameObject b2t;
    private GameObject headParts;
    /// <summary>
    /// atkCount is the number of frames left in the strike dive (fz 4). For shieldSta and tailSta,
    /// 0 means idle, and shieldCount counts the frames the shield is held.
    /// </summary>
    private int atkCount;
    private int shieldSta;
    private int shieldCount;
    private int tailSta;
    /// <summary>
    /// Horizontal distance covered both by the back-off during wind-up and by the lunge during the
    /// strike.
    /// </summary>
    private float attackBackDist = 40f;

    public Delphyne()
		: base()
	{

	}

    /// <summary>
    /// Updates all four containers first, then moves each limb so its joint object meets the
    /// matching body joint.
    /// </summary>
    private void fixAnimePosition()
    {
        bodySS.forceUpdate();
        armFSS.forceUpdate();
        armBSS.forceUpdate();
        tailSS.forceUpdate();
        armFSS.jointToOtherParts(af2b, b2af);
        armBSS.jointToOtherParts(ab2b, b2ab);
        tailSS.jointToOtherParts(t2b, b2t);
    }

    /// <summary>
    /// Starts the same completion clip on all four containers with identical frame range and speed,
    /// so the parts stay in step.
    /// </summary>
    private void setCompletionAnime(int id, int startFrame, int frames, float spd)
    {
        bodySS.setCompletionAnime(id, startFrame, frames, spd);
        armFSS.setCompletionAnime(id, startFrame, frames, spd);
        armBSS.setCompletionAnime(id, startFrame, frames, spd);
        tailSS.setCompletionAnime(id, startFrame, frames, spd);
    }

    /// <summary>
    /// Below deadSta, zero hit points switch fz to deadSta. Otherwise, in hard mode and only while
    /// patrolling (fz 0), it scans player attack hits and raises the shield when one threatens the
    /// head from the facing side.
    /// </summary>
    public override bool groundBack()
    {
        if (fz < deadSta)
        {
            if (nowHp < 1)
            {
                fz = deadSta;
            }
            else if (hardmode && fz == 0)
            {
                Vector2 center;
                Vector3 eyepos = headParts.transform.position;
                float px;
                float py;
                L2MobTask.GroundCharacter mob;
                float spdX;
                float spdY;
                float backX;
                float backY;
                bool backflag;

                L2Hit.HITBUFFER hitb = sys.getHitDatas(L2Hit.HITELEMENT.PLAYER | L2Hit.HITELEMENT.ATTACK);
                for (int i = 0; i < hitb.count; i++)
                {
                    center = hitb.data[i].hit.center;
                    mob = hitb.data[i].go.GetComponent<L2MobTask.GroundCharacter>();
                    if (mob != null)
                    {
                        px = center.x - eyepos.x;
                        py = center.y - eyepos.y;
                        // Hits behind the facing are ignored: facing 0 skips hits with positive
                        // px, and the other facing skips hits with negative px.
                        switch (lookDirection)
                        {
                        case 0:
                            if (px > 0)
                            {
                                continue;
                            }
                            break;
                        default:
                            if (px < 0)
                            {
                                continue;
                            }
                            break;
                        }
                        // Velocity of the hit owner relative to this enemy. A positive product
                        // with the offset means that axis is moving away from the head.
                        spdX = mob.HorizontalSpeed - hSpeed;
                        spdY = mob.VerticalSpeed - vSpeed;
                        backX = spdX * px;
                        backY = spdY * py;
                        backflag = false;
                        // A hit moving away on either axis triggers the shield only inside a
                        // squared distance of 500, about 22 units. For example, offset (15, 10)
                        // gives 225 + 100 = 325, so it guards.
                        if (backX > 0 || backY > 0)
                        {
                            if (px * px + py * py < 500f)
                            {
                                backflag = true;
                            }
                        }
                        else if (px * px + py * py < 1600f)
                        {
                            // An approaching hit within 40 units: if it barely moves in x relative
                            // to the enemy, it counts only within 30 in x; if it barely moves in
                            // y, only within 30 in y; otherwise it always counts.
                            if (L2Base.L2Math.about(spdX, 0f, 0.01f))
                            {
                                if (px < 30f && px > -30f)
                                {
                                    backflag = true;
                                }
                            }
                            else if (L2Base.L2Math.about(spdY, 0f, 0.01f))
                            {
                                if (py < 30f && py > -30f)
                                {
                                    backflag = true;
                                }
                            }
                            else
                            {
                                backflag = true;
                            }
                        }
                        // The first qualifying hit restarts the shield at state 1 with its hold
                        // counter cleared, even if a shield is already up, and ends the scan.
                        if (backflag)
                        {
                            shieldCount = 0;
                            shieldSta = 1;
                            break;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Per-frame update in a fixed order: bob and patrol turnaround, x clamp, tail sub-state,
    /// shield sub-state, then the main fz state. It finishes with fixAnimePosition unless fz falls
    /// into the default case.
    /// </summary>
    public override bool groundFirst()
    {
        if (fz < 3)
        {
            // バウンド
            deg += degSpd;
            // With Speed 1, degSpd is 3, so one full bob of plus or minus 6 units takes 120
            // frames.
            deg = (deg > 360f) ? (deg -= 360f) : deg;
            actionPosition.y = y_base + 6f * Mathf.Sin(Mathf.Deg2Rad * deg);

            // On reaching a patrol bound the travel direction flips, but lookDirection does not;
            // the main state turns later to face the player.
            switch (MoveDirection)
            {
            case 0:
                if (actionPosition.x < l_limit)
                {
                    MoveDirection = ObjectDirection.RIGHT;
                    hSpeed = moveSpeed;
                }
                break;
            default:
                if (actionPosition.x > r_limit)
                {
                    MoveDirection = ObjectDirection.LEFT;
                    hSpeed = -moveSpeed;
                }
                break;
            }
        }
        // Clamped in every state, including attacks and death, so neither the lunge nor the
        // back-off can carry the enemy past the bounds.
        if (actionPosition.x < l_limit)
        {
            actionPosition.x = l_limit;
        }
        if (actionPosition.x > r_limit)
        {
            actionPosition.x = r_limit;
        }

        float di;
        Vector3 ppos;

        // しっぽ
        switch (tailSta)
        {
        // Tail attack triggers only in patrol or wind-up, when the player's y is more than 50
        // lower and the player is less than 70 ahead along the facing. di is negative behind, so a
        // player behind also counts.
        case 0:
            switch (fz)
            {
            case 0:
            case 3:
                ppos = pl.getPlayerPositon();
                if (ppos.y < actionPosition.y - 50f)
                {
                    switch (lookDirection)
                    {
                    case 0:
                        di = actionPosition.x - ppos.x;
                        break;
                    default:
                        di = ppos.x - actionPosition.x;
                        break;
                    }
                    if (di < 70f)
                    {
                        tailSta = 1;
                    }
                }
                break;
            }
            break;
        // State 1 starts the facing's tail clip once; state 2 waits for the clip to end and
        // returns the tail to its wait loop.
        case 1:
            switch (lookDirection)
            {
            case 0:
                tailSS.setAnime(atk2Id, 1, 0, Speed);
                break;
            default:
                tailSS.setAnime(atk2Id + 1, 1, 0, Speed);
                break;
            }
            tailSta++;
            break;
        default:
            if (tailSS.AnimeEndFlag)
            {
                switch (lookDirection)
                {
                case 0:
                    tailSS.setAnime(waitId, 0, 0, Speed);
                    break;
                default:
                    tailSS.setAnime(waitId + 1, 0, 0, Speed);
                    break;
                }
                tailSta = 0;
            }
            break;
        }

        // 盾
        switch (shieldSta)
        {
        case 0:
            break;
        // Raise: the shield arm depends on facing, the back arm for facing 0 and the front arm
        // otherwise.
        case 1:
            switch (lookDirection)
            {
            case 0:
                armBSS.setAnime(shieldLId + 1, 1, 0, Speed);
                break;
            default:
                armFSS.setAnime(shieldRId + 1, 1, 0, Speed);
                break;
            }
            shieldSta++;
            break;
        // When the raise clip ends, that arm switches to the hold clip and the hold count starts.
        case 2:
            switch (lookDirection)
            {
            case 0:
                if (armBSS.AnimeEndFlag)
                {
                    armBSS.setAnime(shieldLId + 2, 0, 0, Speed);
                    shieldCount = 0;
                    shieldSta++;
                }
                break;
            default:
                if (armFSS.AnimeEndFlag)
                {
                    armFSS.setAnime(shieldRId + 2, 0, 0, Speed);
                    shieldCount = 0;
                    shieldSta++;
                }
                break;
            }
            break;
        // The hold lasts more than 60 frames, and lowering waits for fz 0, so during turns or
        // attacks the count keeps running without lowering.
        case 3:
            shieldCount++;
            if (shieldCount > 60 && fz == 0)
            {
                shieldCount = 0;
                switch (lookDirection)
                {
                case 0:
                    armBSS.setAnime(shieldLId, 1, 0, Speed);
                    break;
                default:
                    armFSS.setAnime(shieldRId, 1, 0, Speed);
                    break;
                }
                shieldSta++;
            }
            break;
        // After the lower clip, the arm rejoins the wait loop at the body's current frame, so it
        // stays in step with the other parts.
        case 4:
            switch (lookDirection)
            {
            case 0:
                if (armBSS.AnimeEndFlag)
                {
                    armBSS.setAnime(waitId, 0, bodySS.getCurrentFrameNo(), Speed);
                    shieldCount = 0;
                    shieldSta = 0;
                }
                break;
            default:
                if (armFSS.AnimeEndFlag)
                {
                    armFSS.setAnime(waitId + 1, 0, bodySS.getCurrentFrameNo(), Speed);
                    shieldCount = 0;
                    shieldSta = 0;
                }
                break;
            }
            break;
        default:
            break;
        }

        switch (fz)
        {
        // di is this x minus the player's x. For facing 0, a negative di puts the player behind,
        // which starts a turn only when tail and shield are idle. Otherwise a player within 80
        // ahead starts the attack, which can still refuse on height.
        case 0:
            ppos = pl.getPlayerPositon();
            di = actionPosition.x - ppos.x;
            switch (lookDirection)
            {
            case 0:
                if (di < 0f)
                {
                    // 逆方向に旋回
                    if (tailSta == 0 && shieldSta == 0)
                    {
                        startTurn();
                    }
                }
                else if (di < 80f)
                {
                    // 攻撃開始
                    startAtack0();
                }
                break;
            default:
                if (di > 0f)
                {
                    // 逆方向に旋回
                    if (tailSta == 0 && shieldSta == 0)
                    {
                        startTurn();
                    }
                }
                else if (di > -80f)
                {
                    // 攻撃開始
                    startAtack0();
                }
                break;
            }
            break;
        // A turn finishes when the body clip ends. Facing flips, but travel keeps the existing
        // MoveDirection.
        case 1:
            if (bodySS.AnimeEndFlag)
            {
                switch (lookDirection)
                {
                case 0:
                    lookDirection = ObjectDirection.RIGHT;
                    break;
                default:
                    lookDirection = ObjectDirection.LEFT;
                    break;
                }
                setWaitAnime();
                startMove();
                fz = 0;
            }
            break;
        // When the wind-up clip ends, the strike starts.
        case 3:
            if (bodySS.AnimeEndFlag)
            {
                startAtack1();
            }
            break;
        // While atkCount counts down, the dive is held no lower than atk_base. On its last frame,
        // vSpeed is set to climb back to y_base over round(50 / Speed) frames, e.g. 50 at Speed 1.
        // After that, horizontal motion stops and the climb is cut at y_base.
        case 4:
            if (atkCount < 1)
            {
                hSpeed = 0;
                if (actionPosition.y >= y_base)
                {
                    actionPosition.y = y_base;
                    deg = 0;
                    vSpeed = 0;
                }
            }
            else
            {
                atkCount--;
                if (actionPosition.y < atk_base)
                {
                    actionPosition.y = atk_base;
                    vSpeed = 0;
                }
                if (atkCount < 1)
                {
                    int wait_frame = (int)Mathf.Round(50f / Speed);
                    vSpeed = (y_base - actionPosition.y) / wait_frame;
                }
            }
            // The body clip end, not the dive count, ends the attack: travel direction is set to
            // the facing and patrol resumes from bob phase 0.
            if (bodySS.AnimeEndFlag)
            {
                actionPosition.y = y_base;
                setWaitAnime();
                MoveDirection = lookDirection;
                vSpeed = 0;
                deg = 0f;
                startMove();
                fz = 0;
            }
            break;
        // Waits until y exceeds the start height, then snaps to it, clears the draw offset and
        // resumes patrol at bob phase 90, where the sine is at its peak.
        case 100:
            if (actionPosition.y > startPosition.y)
            {
                actionPosition.y = startPosition.y;
                zDrawOffset = 0;
                deg = 90;
                startMove();
                fz = 0;
            }
            break;
        // Death entry plays the facing's dead clip as a 15-frame completion on all parts, drops
        // the shield state and stops all motion.
        case 1024:
            switch (lookDirection)
            {
            case 0:
                setCompletionAnime(deadId, 0, 15, Speed);
                break;
            default:
                setCompletionAnime(deadId + 1, 0, 15, Speed);
                break;
            }
            shieldSta = 0;
            hSpeed = 0;
            vSpeed = 0;
            fz++;
            break;
        // After that clip ends, it plays the sound, marks the task dead and restarts the dead clip
        // on all parts at speed 1. fz then becomes 1026, which falls into default and skips
        // fixAnimePosition.
        case 1025:
            if (bodySS.AnimeEndFlag)
            {
                playSE(137, 1f, 0.8f);
                taskDeadNoFlag();
                int dead_ss_id = deadId;
                if (lookDirection == ObjectDirection.RIGHT)
                {
                    dead_ss_id++;
                }
                armFSS.setAnime(dead_ss_id, 1, 0, 1f);
                armBSS.setAnime(dead_ss_id, 1, 0, 1f);
                bodySS.setAnime(dead_ss_id, 1, 0, 1f);
                tailSS.setAnime(dead_ss_id, 1, 0, 1f);
                fz++;
            }
            break;
        // Any fz without a case here returns before the parts are re-jointed.
        default:
            return true;
        }
        fixAnimePosition();
        return true;
    }

    /// <summary>
    /// Puts all four parts on the current facing's wait loop from frame 0.
    /// </summary>
    private void setWaitAnime()
    {
        switch (lookDirection)
        {
        case 0:
            bodySS.setAnime(waitId, 0, 0, Speed);
            tailSS.setAnime(waitId, 0, 0, Speed);
            armFSS.setAnime(waitId, 0, 0, Speed);
            armBSS.setAnime(waitId, 0, 0, Speed);
            break;
        default:
            bodySS.setAnime(waitId + 1, 0, 0, Speed);
            tailSS.setAnime(waitId + 1, 0, 0, Speed);
            armFSS.setAnime(waitId + 1, 0, 0, Speed);
            armBSS.setAnime(waitId + 1, 0, 0, Speed);
            break;
        }
    }

    /// <summary>
    /// Sets horizontal speed from MoveDirection; direction 0 travels toward negative x.
    /// </summary>
    private void startMove()
    {
        switch (MoveDirection)
        {
        case 0:
            hSpeed = -moveSpeed;
            break;
        default:
            hSpeed = moveSpeed;
            break;
        }
    }

    /// <summary>
    /// The wind-up starts only when the player's y plus 15 lies between 30 below and 80 above this
    /// y. Otherwise fz stays 0 and the check repeats next frame.
    /// </summary>
    private void startAtack0()
    {
        Vector3 ppos = pl.getPlayerPositon();
        float dd = ppos.y + 15f - actionPosition.y;
        if (dd > 80f || dd < -30f)
        {
            return;
        }
        // Over round(60 / Speed) frames it rises toward y_base + 30 and backs 40 units away from
        // the player, e.g. 40 / 60 ≈ 0.67 per frame at Speed 1. The sign flip sends the other
        // facing toward negative x.
        int wait_frame = (int)Mathf.Round(60f / Speed);
        vSpeed = (y_base + 30f - actionPosition.y) / wait_frame;
        hSpeed = attackBackDist / wait_frame;

        switch (lookDirection)
        {
        case 0:
            bodySS.setAnime(atkLId + 1, 1, 0, Speed);
            armFSS.setAnime(atkLId + 1, 1, 0, Speed);
            break;
        default:
            hSpeed *= -1;
            bodySS.setAnime(atkRId + 1, 1, 0, Speed);
            armBSS.setAnime(atkRId + 1, 1, 0, Speed);
            break;
        }
        fz = 3;
    }

    /// <summary>
    /// Strike: within atkCount = round(9 / Speed) frames it dives to atk_base and lunges 40 units
    /// toward the player, e.g. 9 frames at about 4.44 per frame at Speed 1.
    /// </summary>
    private void startAtack1()
    {
        atkCount = (int)Mathf.Round(9f / Speed);
        vSpeed = (atk_base - actionPosition.y) / atkCount;
        hSpeed = attackBackDist / atkCount;

        switch (lookDirection)
        {
        case 0:
            hSpeed *= -1;
            bodySS.setAnime(atkLId, 1, 0, Speed);
            armFSS.setAnime(atkLId, 1, 0, Speed);
            break;
        default:
            bodySS.setAnime(atkRId, 1, 0, Speed);
            armBSS.setAnime(atkRId, 1, 0, Speed);
            break;
        }
        fz = 4;
    }

    /// <summary>
    /// Plays the turn clip for the current facing on all parts and cancels any tail attack. The
    /// facing itself flips only when the clip ends in fz 1.
    /// </summary>
    private void startTurn()
    {
        int turn = turnId;
        switch (lookDirection)
        {
        case 0:
            break;
        default:
            turn++;
            break;
        }
        armBSS.setAnime(turn, 1, 0, Speed);
        armFSS.setAnime(turn, 1, 0, Speed);
        bodySS.setAnime(turn, 1, 0, Speed);
        tailSS.setAnime(turn, 1, 0, Speed);
        tailSta = 0;
        fz = 1;
    }

    /// <summary>
    /// Each call lowers alpha by 0.034 (about 30 calls from full), fades the additive red by 0.08
    /// down to 0 and sinks 0.35 units. Once alpha would reach 0, the task is removed.
    /// </summary>
    protected override void enemyDownColorChange()
    {
        float alpha_val = bodySS.alpha;
        if (alpha_val > 0)
        {
            alpha_val -= 0.034f;
            if (alpha_val > 0)
            {
                float red_val = bodySS.red;

                if (red_val > 0f)
                {
                    red_val = bodySS.red - 0.08f;
                    if (red_val < 0)
                    {
                        red_val = 0;
                    }
                }

                actionPosition.y -= 0.35f;
                armBSS.setColor(alpha_val, red_val, 0f, 0f);
                armFSS.setColor(alpha_val, red_val, 0f, 0f);
                bodySS.setColor(alpha_val, red_val, 0f, 0f);
                tailSS.setColor(alpha_val, red_val, 0f, 0f);
            }
            else
            {
                taskOut();
            }
        }
        else
        {
            taskOut();
        }
    }

    /// <summary>
    /// SSContainers order is fixed as body, front arm, back arm, tail. Colour blending is additive
    /// and starts at zero tint with full alpha; the fade-out sets only alpha and red.
    /// </summary>
    public override void groundInit()
    {
        pl = sys.getPlayer();
        gravity = 0;
        width = 120f;

        height = 160f;
        bodySS = SSContainers[0];
        armFSS = SSContainers[1];
        armBSS = SSContainers[2];
        tailSS = SSContainers[3];
        armFSS.initSSData();
        armBSS.initSSData();
        bodySS.initSSData();
        tailSS.initSSData();
        armFSS.startColorBlend();
        armBSS.startColorBlend();
        bodySS.startColorBlend();
        tailSS.startColorBlend();
        armFSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        armBSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        bodySS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        tailSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        armFSS.setColor(1f, 0f, 0f, 0f);
        armBSS.setColor(1f, 0f, 0f, 0f);
        bodySS.setColor(1f, 0f, 0f, 0f);
        tailSS.setColor(1f, 0f, 0f, 0f);

        // All clip ids come from the body and are reused on the other containers, so every
        // container must list its clips in the same order.
        atk2Id = bodySS.getAnimeIndexNo("attack2L");
        atkLId = bodySS.getAnimeIndexNo("attackL");
        atkRId = bodySS.getAnimeIndexNo("attackR");
        deadId = bodySS.getAnimeIndexNo("deadL");
        shieldLId = bodySS.getAnimeIndexNo("shieldLend");
        turnId = bodySS.getAnimeIndexNo("turnL");
        shieldRId = bodySS.getAnimeIndexNo("shieldRend");
        waitId = bodySS.getAnimeIndexNo("waitL");

        // The head is the point groundBack measures hits from, and the joint pairs are what
        // fixAnimePosition aligns.
        headParts = bodySS.getParts("head");
        b2af = bodySS.getPartsJointObject("joint_armF");
        b2ab = bodySS.getPartsJointObject("joint_armB");
        b2t = bodySS.getPartsJointObject("joint_tail");
        af2b = armFSS.getPartsJointObject("joint_armF");
        ab2b = armBSS.getPartsJointObject("joint_armB");
        t2b = tailSS.getPartsJointObject("joint_tail");

        preLocMode = locMode = LocationMode.Ground;

        // If the ray finds ground, the start height is set 96 units above the hit point before the
        // bob centre and dive height are taken from it.
        RaycastHit hit;
        if (L2Base.L2Math.MyRayCast(ref startPosition, 2, out hit, 200f, true)) {
            startPosition.y = hit.point.y + 96.0f;
        }

        y_base = startPosition.y;
        atk_base = startPosition.y - 30.0f;
        l_limit = myView.LimitLeft + 20.0f + 100.0f;
        r_limit = myView.LimitRight - 20.0f - 100.0f;

        // The back arm and tail are placed 0.2 further along z than the body, while the front arm
        // instead gets the body as its target root.
        Vector3 position = bodySS.MyObject.transform.position;
        float z = position.z;

        armFSS.setTargetRoot(bodySS);
        position.z = z + 0.20f;
        armBSS.MyObject.transform.position = position;
        tailSS.MyObject.transform.position = position;

        setCenterHeightMode(1);
        nowHp = 1;
    }

    /// <summary>
    /// Weapon power is picked between the two public bounds by game level. A base failure is passed
    /// on, so the caller removes the task.
    /// </summary>
    protected override bool resetParameter()
    {
        if (!base.resetParameter())
        {
            return false;
        }

        weaponAttackPower = getLevelModValue(baseWeaponPower, hardestWeaponPower);
        return true;
    }

    /// <summary>
    /// A total reset restores the single hit point; otherwise a dead enemy is removed. On success,
    /// hard mode is set from the game level, and bob and walk speeds scale with Speed, e.g. 3
    /// degrees and 0.7 units per frame at Speed 1.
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
                preLocMode = locMode = LocationMode.Ground;
                hardmode = nowGameLevel >= hardModeLevel;
                fz = 0;
                deg = 0f;
                degSpd = 360f / (120.0f * Speed);
                moveSpeed = 0.7f * Speed;
                atkCount = 0;
                armFSS.setAnimeActive(true);
                armBSS.setAnimeActive(true);
                bodySS.setAnimeActive(true);
                tailSS.setAnimeActive(true);
                // Facing starts equal to the travel direction.
                lookDirection = MoveDirection;
                setWaitAnime();
                zDrawOffset = 0f;
                vSpeed = 0f;
                startMove();
            }
            else
            {
                taskOut();
            }
        }
        else
        {
            taskOut();
        }
    }

    /// <summary>
    /// Releases colour blending before dropping the references, then lets the base class finish.
    /// </summary>
    public override void Final()
    {
        armFSS.destroyColorBlend();
        armBSS.destroyColorBlend();
        bodySS.destroyColorBlend();
        tailSS.destroyColorBlend();
        armFSS = null;
        armBSS = null;
        bodySS = null;
        tailSS = null;
        headParts = null;
        b2af = null;
        b2ab = null;
        b2t = null;
        af2b = null;
        ab2b = null;
        t2b = null;
        base.Final();
    }
}
