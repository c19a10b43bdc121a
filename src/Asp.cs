/*
 * Drives a small ground enemy that walks back and forth and turns on wall contact, limit flags or
 * rear hits. At floor edges it randomly turns, hops down or jumps up to a higher ledge, spinning
 * while airborne. After more than 60 walking frames it also casts rays for Ladder-tagged objects
 * and climbs them up or down. groundFirst dispatches on locMode (GROUND, LADDER, EXFALL, FALL) and
 * then on fz within each mode, while the start* helpers set speed, animation and fz together for
 * the next state. groundBack only flags death or a turn, and resetActionCharacter derives every
 * speed and probe distance from Speed.
 */
using L2Base;

using L2MobTask;

using UnityEngine;

public class Asp : GroundCharacter
{
    private SpriteStudioContainer mainSS;
    /// <summary>
    /// Walk speed (2.5 × Speed) and ladder climb speed (2 × Speed), both set in
    /// resetActionCharacter.
    /// </summary>
    private float MoveSpeed;
    private float LadderSpeed;
    /// <summary>
    /// ladderCheck turns on after more than 60 walking frames and enables the ladder raycasts.
    /// ladderFlg holds their result bits (1 for an upper hit, 2 for a lower hit) until a climb
    /// starts or a turn clears it.
    /// </summary>
    private bool ladderCheck;
    private byte ladderFlg;
    /// <summary>
    /// X coordinate the snake snaps to when a climb starts: the ray hit point plus 5.
    /// </summary>
    private float ladderX;
    /// <summary>
    /// Frames walked with no ladder pending since the last climb or reset; this count gates
    /// ladderCheck.
    /// </summary>
    private int actCnt;
    private float checkLength;
    private int deadId;
    private int turnId;
    private int ladderId;
    private int ladderEndId;
    private int walkId;
    private int jumpLId;
    private int jumpRId;
    private int jumpPreLId;
    private int jumpPreRId;
    /// <summary>
    /// Current spin angle in degrees and the per-frame step (±12) applied while airborne.
    /// </summary>
    private float nowRot;
    private float addRot;
    /// <summary>
    /// Turns made since the last landing; above 2 it allows random roof jumps in the middle of a
    /// floor.
    /// </summary>
    private int turnCount;
    /// <summary>
    /// Forward probe distances of 10× and 15× MoveSpeed, for example 25 and 37.5 when Speed is 1.
    /// </summary>
    private float checkDistU;
    private float checkDistD;
    /// <summary>
    /// Set by groundBack on a rear hit and cleared at the end of every groundFirst.
    /// </summary>
    private bool forceTurn;
    /// <summary>
    /// Half-extents of the body (9 × 8, depth 2), used as the box for checkRoofHall.
    /// </summary>
    private Vector3 myBox;

    /// <summary>
    /// In this class RIGHT walks toward negative x with walkId, and any other direction uses walkId
    /// + 1 with a positive hSpeed. The same pairing, with RIGHT meaning leftward, holds in the
    /// wall, edge, ray and roof checks below.
    /// </summary>
    private void startWalking()
    {
        int num = this.walkId;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.RIGHT:
                this.hSpeed = -this.MoveSpeed;
                break;
            default:
                ++num;
                this.hSpeed = this.MoveSpeed;
                break;
        }
        // fz 0 is the walking state; vertical speed is cleared so motion from a landing or a
        // ladder does not carry over.
        this.fz = 0;
        this.vSpeed = 0.0f;
        this.mainSS.setAnime(num, 0, 0, this.Speed);
    }

    /// <summary>
    /// Used when the snake leaves the ground without jumping. Both speeds are zeroed so it falls
    /// with no horizontal motion, and the direction picks the jump animation and a ±12° spin step.
    /// </summary>
    private void startFalling()
    {
        int num;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.RIGHT:
                num = this.jumpLId;
                this.addRot = -12f;
                break;
            default:
                num = this.jumpRId;
                this.addRot = 12f;
                break;
        }
        this.fz = 0;
        this.nowRot = 0.0f;
        this.vSpeed = 0.0f;
        this.hSpeed = 0.0f;
        this.mainSS.setAnime(num, 0, 0, this.Speed);
    }

    /// <summary>
    /// Stops, plays the turn animation once and enters fz 1, where groundFirst waits for the
    /// animation to end before flipping MoveDirection. Clearing ladderFlg drops any ladder found
    /// while facing the old direction.
    /// </summary>
    private void startTurn()
    {
        int num = this.turnId;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.RIGHT:
                break;
            default:
                ++num;
                break;
        }
        this.forceTurn = false;
        this.ladderFlg = 0;
        this.fz = 1;
        this.turnParticle.Play();
        this.hSpeed = 0.0f;
        this.mainSS.setAnime(num, 1, 0, this.Speed);
    }

    /// <summary>
    /// Casts two rays of length width + 10 (28) in the moving direction, looking for objects tagged
    /// Ladder: one from half the height above the position and one from 15 below it. Bit 1 marks an
    /// upper hit and bit 2 a lower hit, and the return value becomes ladderFlg.
    /// </summary>
    private byte getLadderPosition()
    {
        RaycastHit hitinfo;
        float x1 = 0.0f;
        RaycastHit hitinfo1;
        float x2 = 0.0f;
        byte num = 0;
        Vector3 pos = this.actionPosition;
        pos.y += this.height * 0.5f;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.RIGHT:
                if (L2Math.MyRayCastOnTag(ref pos, 3, out hitinfo, this.width + 10f, "Ladder", uint.MaxValue))
                {
                    x1 = hitinfo.point.x;
                    num = 1;
                }
                pos.y = this.actionPosition.y - 15f;
                if (L2Math.MyRayCastOnTag(ref pos, 3, out hitinfo1, this.width + 10f, "Ladder", uint.MaxValue))
                {
                    x2 = hitinfo1.point.x;
                    num |= 2;
                    break;
                }
                break;
            default:
                if (L2Math.MyRayCastOnTag(ref pos, 1, out hitinfo, this.width + 10f, "Ladder", uint.MaxValue))
                {
                    x1 = hitinfo.point.x;
                    num = 1;
                }
                pos.y = this.actionPosition.y - 15f;
                if (L2Math.MyRayCastOnTag(ref pos, 1, out hitinfo1, this.width + 10f, "Ladder", uint.MaxValue))
                {
                    x2 = hitinfo1.point.x;
                    num |= 2;
                    break;
                }
                break;
        }
        // Any hit stops further casting until ladderCheck is set again.
        if (num != 0)
            this.ladderCheck = false;
        switch (num)
        {
            // With no hit, ladderX is left unchanged and no offset is added.
            case 0:
                return 0;
            case 1:
                this.ladderX = x1;
                break;
            case 2:
                this.ladderX = x2;
                break;
            default:
                // When both rays hit, hits within 1 unit count as one ladder spanning both
                // heights. For example, x1 = 100.3 and x2 = 100.8 give ladderX 105.3 and flag 3.
                float num1 = x2 - x1;
                if (num1 < 1.0f && num1 > -1.0f)
                {
                    this.ladderX = x1;
                    break;
                }
                // Otherwise, whatever the sign of the difference, RIGHT keeps the upper hit with
                // flag 1 and other directions keep the lower hit with flag 2.
                if (num1 < 0.0f)
                {
                    switch (this.MoveDirection)
                    {
                        case MoveCharacterBase.ObjectDirection.RIGHT:
                            this.ladderX = x1;
                            num = 1;
                            break;
                        default:
                            this.ladderX = x2;
                            num = 2;
                            break;
                    }
                    break;
                }
                switch (this.MoveDirection)
                {
                    case MoveCharacterBase.ObjectDirection.RIGHT:
                        this.ladderX = x1;
                        num = 1;
                        break;
                    default:
                        this.ladderX = x2;
                        num = 2;
                        break;
                }
                break;
        }
        // Whichever hit was chosen, the snap point is shifted by +5 in x; groundFirst starts the
        // climb only once the position crosses ladderX.
        this.ladderX += 5f;
        return num;
    }

    /// <summary>
    /// Snaps onto ladderX and picks the climb direction from ladderFlg. An upper hit alone climbs
    /// up in fz 0. A lower hit alone drops one body height (16) and climbs down in fz 1. Both hits
    /// pick at random, and rolls of 1, 3, 4, 7 or 8 go up.
    /// </summary>
    private void startLadder()
    {
        this.actionPosition.x = this.ladderX;
        this.mainSS.setAnime(this.ladderId, 0, 0, this.Speed);
        if (this.ladderFlg == 3)
        {
            switch (MoveCharacterBase.getRandom(10))
            {
                case 1:
                case 3:
                case 4:
                case 7:
                case 8:
                    this.ladderFlg = 1;
                    break;
                default:
                    this.ladderFlg = 2;
                    break;
            }
        }
        switch (this.ladderFlg)
        {
            case 1:
                this.vSpeed = this.LadderSpeed;
                this.fz = 0;
                break;
            case 2:
                this.vSpeed = -this.LadderSpeed;
                this.actionPosition.y -= this.height;
                this.fz = 1;
                break;
        }
        // ladderFlg and actCnt are cleared, so after the climb another 60 walking frames must pass
        // before ladders are searched again.
        this.ladderFlg = 0;
        this.actCnt = 0;
        this.hSpeed = 0.0f;
        this.ladderCheck = false;
        this.locMode = MoveCharacterBase.LocationMode.LADDER;
    }

    /// <summary>
    /// Tests whether a higher ledge is reachable ahead. It refuses within checkDistU of the view
    /// limit on the moving side. Otherwise it probes a point checkDistU ahead with checkRoofHall,
    /// then, from 40 above that point, requires a clear 60-unit cast forward and a hit on a 30-unit
    /// cast with direction code 2.
    /// </summary>
    private bool checkRoofJump()
    {
        Vector3 pos;
        pos.x = this.actionPosition.x;
        pos.y = this.actionPosition.y;
        pos.z = this.actionPosition.z;
        Vector3 vector;
        float num;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.RIGHT:
                if (this.actionPosition.x < this.myView.LimitLeft + this.checkDistU)
                    return false;
                vector = Vector3.left;
                num = -this.checkDistU;
                break;
            default:
                if (this.actionPosition.x > this.myView.LimitRight - this.checkDistU)
                    return false;
                vector = Vector3.right;
                num = this.checkDistU;
                break;
        }
        pos.x += num;
        if (this.checkRoofHall(ref pos, ref this.myBox, 30f))
        {
            pos.y += 40f;
            RaycastHit hitinfo;
            if (!L2Math.MyRayCast(ref pos, ref vector, out hitinfo, 60f, true) && L2Math.MyRayCast(ref pos, 2, out hitinfo, 30f, true))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Begins a jump: plays the pre-jump animation once, moves forward at MoveSpeed and enters
    /// EXFALL with a fresh spin. Callers set vSpeed afterwards, 6 for a roof jump and 1 for a hop
    /// down.
    /// </summary>
    private void startJumpAnime()
    {
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.RIGHT:
                this.mainSS.setAnime(this.jumpPreLId, 1, 0, this.Speed);
                this.hSpeed = -this.MoveSpeed;
                this.addRot = -12f;
                break;
            default:
                this.mainSS.setAnime(this.jumpPreRId, 1, 0, this.Speed);
                this.hSpeed = this.MoveSpeed;
                this.addRot = 12f;
                break;
        }
        this.nowRot = 0.0f;
        this.locMode = MoveCharacterBase.LocationMode.EXFALL;
        this.fz = 0;
    }

    /// <summary>
    /// Returns true when a hop down looks open. That needs no floor within 10 units at checkDistD +
    /// 15 ahead (52.5 when Speed is 1), and no wall within checkDistD in the moving direction,
    /// measured from 40 below the current position.
    /// </summary>
    private bool downCheck()
    {
        float y;
        Vector3 pos = this.actionPosition;
        switch (this.MoveDirection)
        {
            case MoveCharacterBase.ObjectDirection.RIGHT:
                pos.x -= this.checkDistD + 15f;
                if (!this.checkFloor(ref pos, 10f, out y))
                {
                    pos.x = this.actionPosition.x;
                    pos.y -= 40f;
                    if (!this.checkLeftWall(ref pos, this.checkDistD, out y, true))
                        return true;
                }
                break;
            default:
                pos.x += this.checkDistD + 15f;
                if (!this.checkFloor(ref pos, 10f, out y))
                {
                    pos.x = this.actionPosition.x;
                    pos.y -= 40f;
                    if (!this.checkRightWall(ref pos, this.checkDistD, out y, true))
                        return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Per-frame logic. The first death frame sets the animation and tint, then falls through to
    /// the rest of the method in that same frame; later dead frames return at once.
    /// </summary>
    public override bool groundFirst()
    {
        if (this.fz == DeadSTANo)
        {
            // A grounded snake stops in place, and one in any other mode is switched to FALL so it
            // drops while dying.
            if (this.locMode == MoveCharacterBase.LocationMode.GROUND)
                this.hSpeed = 0.0f;
            else
                this.locMode = MoveCharacterBase.LocationMode.FALL;
            switch (this.MoveDirection)
            {
                case MoveCharacterBase.ObjectDirection.RIGHT:
                    this.mainSS.setAnime(this.deadId, 1, 0, this.Speed);
                    break;
                default:
                    this.mainSS.setAnime(this.deadId + 1, 1, 0, this.Speed);
                    break;
            }
            this.changeEnemyDamageColor();
            this.taskDead();
            ++this.fz;
        }
        else if (this.fz > DeadSTANo)
            return true;
        // Falling below the view's bottom removes the task.
        if (this.actionPosition.y < this.myView.ViewBottom)
        {
            this.taskOut();
            return true;
        }
        switch (this.locMode)
        {
            case MoveCharacterBase.LocationMode.GROUND:
                switch (this.preLocMode)
                {
                    case MoveCharacterBase.LocationMode.GROUND:
                        switch (this.fz)
                        {
                            case 0:
                                // actCnt counts only while no ladder is pending; once it passes
                                // 60, ladderCheck enables the raycast further down.
                                if (this.ladderFlg == 0)
                                {
                                    ++this.actCnt;
                                    if (this.actCnt > 60)
                                        this.ladderCheck = true;
                                }
                                // Limit bits 2 or 8 (mask 10): the overshoot hOver is added back
                                // to the position before turning.
                                if ((this.limitFlg & 10) != 0)
                                {
                                    this.actionPosition.x = this.actionPosition.x + this.hOver;
                                    this.startTurn();
                                }
                                else
                                {
                                    switch (this.MoveDirection)
                                    {
                                        case MoveCharacterBase.ObjectDirection.RIGHT:
                                            // Wall contact on the moving side (bit 8 for RIGHT,
                                            // bit 4 otherwise) turns the snake at once.
                                            if ((this.collHitFlag & 8) != 0)
                                            {
                                                this.startTurn();
                                                break;
                                            }
                                            float y1;
                                            // At a floor edge a roll decides. Rolls of 1, 2 or 5
                                            // try a roof jump before a hop down, 0, 4 or 9 try the
                                            // hop first, and any other roll turns. If neither jump
                                            // is possible the snake keeps walking and rolls again
                                            // on the next frame.
                                            if (this.checkLeftFloorEdge(ref this.actionPosition, out y1))
                                            {
                                                switch (MoveCharacterBase.getRandom(10))
                                                {
                                                    case 1:
                                                    case 2:
                                                    case 5:
                                                        if (this.checkRoofJump())
                                                        {
                                                            this.startJumpAnime();
                                                            this.vSpeed = 6f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        }
                                                        if (this.downCheck())
                                                        {
                                                            this.startJumpAnime();
                                                            this.vSpeed = 1f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        }
                                                        break;
                                                    case 0:
                                                    case 4:
                                                    case 9:
                                                        if (this.downCheck())
                                                        {
                                                            this.startJumpAnime();
                                                            this.vSpeed = 1f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        }
                                                        if (this.checkRoofJump())
                                                        {
                                                            this.startJumpAnime();
                                                            this.vSpeed = 6f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        }
                                                        break;
                                                    default:
                                                        this.startTurn();
                                                        break;
                                                }
                                            }
                                            else if (this.forceTurn)
                                            {
                                                this.startTurn();
                                            }
                                            else
                                            {
                                                // After three or more turns since landing, a
                                                // reachable roof gets a chance (rolls 1 or 5) of a
                                                // jump up. A miss lowers turnCount, so at 3 the
                                                // attempts stop until the next turn.
                                                if (this.turnCount > 2 && this.checkRoofJump())
                                                {
                                                    switch (MoveCharacterBase.getRandom(10))
                                                    {
                                                        case 1:
                                                        case 5:
                                                            this.startJumpAnime();
                                                            this.vSpeed = 6f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        default:
                                                            --this.turnCount;
                                                            break;
                                                    }
                                                }
                                            }
                                            break;
                                        default:
                                            // Mirror of the RIGHT branch, using bit 4 for walls
                                            // and the right-hand edge check.
                                            if ((this.collHitFlag & 4) != 0)
                                            {
                                                this.startTurn();
                                                break;
                                            }
                                            float y2;
                                            if (this.checkRightFloorEdge(ref this.actionPosition, out y2))
                                            {
                                                switch (MoveCharacterBase.getRandom(10))
                                                {
                                                    case 1:
                                                    case 2:
                                                    case 5:
                                                        if (this.checkRoofJump())
                                                        {
                                                            this.startJumpAnime();
                                                            this.vSpeed = 6f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        }
                                                        if (this.downCheck())
                                                        {
                                                            this.startJumpAnime();
                                                            this.vSpeed = 1f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        }
                                                        break;
                                                    case 0:
                                                    case 4:
                                                    case 9:
                                                        if (this.downCheck())
                                                        {
                                                            this.startJumpAnime();
                                                            this.vSpeed = 1f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        }
                                                        if (this.checkRoofJump())
                                                        {
                                                            this.startJumpAnime();
                                                            this.vSpeed = 6f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        }
                                                        break;
                                                    default:
                                                        this.startTurn();
                                                        break;
                                                }
                                            }
                                            else if (this.forceTurn)
                                            {
                                                this.startTurn();
                                            }
                                            else
                                            {
                                                if (this.turnCount > 2 && this.checkRoofJump())
                                                {
                                                    switch (MoveCharacterBase.getRandom(10))
                                                    {
                                                        case 1:
                                                        case 5:
                                                            this.startJumpAnime();
                                                            this.vSpeed = 6f;
                                                            this.jumpParticle.Play();
                                                            break;
                                                        default:
                                                            --this.turnCount;
                                                            break;
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                    // Ladders are handled only while still walking, so a turn or
                                    // jump started above takes priority.
                                    if (this.fz == 0)
                                    {
                                        if (this.ladderFlg == 0 && this.ladderCheck)
                                            this.ladderFlg = this.getLadderPosition();
                                        if (this.ladderFlg != 0)
                                        {
                                            switch (this.MoveDirection)
                                            {
                                                case MoveCharacterBase.ObjectDirection.RIGHT:
                                                    // The climb starts once the position passes ladderX
                                                    // in the walking direction.
                                                    if (this.actionPosition.x >= this.ladderX)
                                                        break;
                                                    this.startLadder();
                                                    break;
                                                default:
                                                    if (this.actionPosition.x <= this.ladderX)
                                                        break;
                                                    this.startLadder();
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                                }
                                break;
                            case 1:
                                if (!this.mainSS.AnimeEndFlag)
                                    break;
                                // The turn animation has ended: the snake now faces the other way.
                                switch (this.MoveDirection)
                                {
                                    case MoveCharacterBase.ObjectDirection.RIGHT:
                                        this.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                                        break;
                                    default:
                                        this.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                                        break;
                                }
                                // Each completed turn counts toward the roof-jump threshold;
                                // landing resets it.
                                ++this.turnCount;
                                this.startWalking();
                                break;
                        }
                        break;
                    // Leaving a ladder has already called startWalking, so nothing is done here.
                    case MoveCharacterBase.LocationMode.LADDER:
                        break;
                    // On the first grounded frame after being in the air, turnCount, the spin and
                    // the transform rotation are reset and walking resumes.
                    case MoveCharacterBase.LocationMode.FALL:
                        this.turnCount = 0;
                        this.nowRot = 0.0f;
                        this.gameObject.transform.localRotation = UnityEngine.Quaternion.AngleAxis(this.nowRot, Vector3.back);
                        this.landingParticle.Play();
                        this.startWalking();
                        break;
                    default:
                        this.turnCount = 0;
                        this.nowRot = 0.0f;
                        this.gameObject.transform.localRotation = UnityEngine.Quaternion.AngleAxis(this.nowRot, Vector3.back);
                        this.landingParticle.Play();
                        this.startWalking();
                        break;
                }
                break;
            case MoveCharacterBase.LocationMode.LADDER:
                switch (this.fz)
                {
                    // fz 0 climbs up. A roof reading above −height/2 (−8) ends the climb: if there
                    // is room height + 15 (31) above, the ladder-end animation starts, and
                    // otherwise the climb reverses downward.
                    case 0:
                        float y1;
                        if (this.checkRoof(ref this.actionPosition, out y1))
                        {
                            if (y1 > -this.height * 0.5f)
                            {
                                Vector3 pos = this.actionPosition;
                                pos.y += this.height + 15f;
                                if (this.checkCharacterSpace(ref pos, this, true))
                                {
                                    int num = this.ladderEndId;
                                    // Here RIGHT takes ladderEndId + 1, the opposite of the walk
                                    // and turn pairing.
                                    if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
                                        ++num;
                                    this.mainSS.setAnime(num, 1, 0, this.Speed);
                                    this.fz = 2;
                                    this.vSpeed = 0.0f;
                                }
                                else
                                {
                                    this.fz = 1;
                                    this.vSpeed *= -1f;
                                }
                                break;
                            }
                        }
                        else if ((this.limitFlg & 1) != 0)
                        {
                            // Hitting the upper limit (bit 1) pushes the snake back by vOver and
                            // reverses the climb.
                            this.actionPosition.y += this.vOver;
                            this.fz = 1;
                            this.vSpeed *= -1f;
                            break;
                        }
                        break;
                    // fz 1 climbs down until a floor reading above 0, then lifts onto that floor
                    // and walks. The lower limit (bit 4) reverses the climb upward.
                    case 1:
                        float y2;
                        if (this.checkFloor(ref this.actionPosition, out y2))
                        {
                            if (y2 > 0.0f)
                            {
                                this.actionPosition.y += y2;
                                this.locMode = MoveCharacterBase.LocationMode.GROUND;
                                this.startWalking();
                            }
                        }
                        else if ((this.limitFlg & 4) != 0)
                        {
                            this.actionPosition.y += this.vOver;
                            this.fz = 0;
                            this.vSpeed *= -1f;
                            break;
                        }
                        break;
                    // fz 2 raises the snake by a quarter of its height (4) per frame until
                    // checkFloor reports a floor, then snaps onto it.
                    case 2:
                        this.actionPosition.y += this.height * 0.25f;
                        float y3;
                        if (this.checkFloor(ref this.actionPosition, out y3))
                        {
                            this.actionPosition.y += y3;
                            this.fz = 3;
                            break;
                        }
                        break;
                    case 3:
                        // fz 3 waits for the ladder-end animation to finish before walking on the
                        // new floor.
                        if (this.mainSS.AnimeEndFlag)
                        {
                            this.locMode = MoveCharacterBase.LocationMode.GROUND;
                            this.startWalking();
                            break;
                        }
                        break;
                }
                break;
            case MoveCharacterBase.LocationMode.EXFALL:
                // The spin advances by addRot each frame and wraps into −180..180; at 12° per
                // frame, the 16th step turns 192 into −168.
                if (this.addRot != 0.0f)
                {
                    this.nowRot += this.addRot;
                    if (this.nowRot < -180.0f)
                        this.nowRot += 360f;
                    else if (this.nowRot > 180.0f)
                        this.nowRot -= 360f;
                    this.gameObject.transform.localRotation = UnityEngine.Quaternion.AngleAxis(this.nowRot, Vector3.back);
                }
                // Once vertical speed turns negative the rise is over and FALL takes over, keeping
                // hSpeed and the spin.
                if (this.vSpeed < 0.0f)
                {
                    this.locMode = MoveCharacterBase.LocationMode.FALL;
                    break;
                }
                break;
            case MoveCharacterBase.LocationMode.FALL:
                switch (this.preLocMode)
                {
                    // Walking off an edge calls startFalling, which zeroes hSpeed. A jump instead
                    // reaches FALL from EXFALL and keeps its forward speed.
                    case MoveCharacterBase.LocationMode.GROUND:
                        this.startFalling();
                        break;
                    default:
                        if (this.addRot != 0.0f)
                        {
                            this.nowRot += this.addRot;
                            if (this.nowRot < -180.0f)
                                this.nowRot += 360f;
                            else if (this.nowRot > 180.0f)
                                this.nowRot -= 360f;
                            this.gameObject.transform.localRotation = UnityEngine.Quaternion.AngleAxis(this.nowRot, Vector3.back);
                        }
                        break;
                }
                break;
            default:
                // Any other mode is treated as falling.
                this.locMode = MoveCharacterBase.LocationMode.FALL;
                break;
        }
        // A rear hit flagged by groundBack therefore lasts only until the end of the next
        // groundFirst.
        this.forceTurn = false;
        return true;
    }

    /// <summary>
    /// Death takes precedence. Otherwise a rear hit sets forceTurn, which groundFirst acts on only
    /// while walking away from a floor edge.
    /// </summary>
    public override bool groundBack()
    {
        if (this.nowHp < 1 && this.fz < this.deadSta)
            this.fz = this.deadSta;
        else if (this.backHit)
            this.forceTurn = true;
        return true;
    }

    /// <summary>
    /// Caches the container and animation ids, then sets the size and hit box; the animation stays
    /// inactive until resetActionCharacter. For deadL, turnL, updownEndL and walkL the code uses id
    /// + 1 as the other direction.
    /// </summary>
    public override void groundInit()
    {
        this.mainSS = this.SSContainers[0];
        this.mainSS.startColorBlend();
        this.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.mainSS.setColor(1f, 0.0f, 0.0f, 0.0f);
        this.jumpLId = this.mainSS.getAnimeIndexNo("jumpL");
        this.jumpRId = this.mainSS.getAnimeIndexNo("jumpR");
        this.jumpPreLId = this.mainSS.getAnimeIndexNo("jumpLPre");
        this.jumpPreRId = this.mainSS.getAnimeIndexNo("jumpRPre");
        this.deadId = this.mainSS.getAnimeIndexNo("deadL");
        this.turnId = this.mainSS.getAnimeIndexNo("turnL");
        this.ladderId = this.mainSS.getAnimeIndexNo("updown");
        this.ladderEndId = this.mainSS.getAnimeIndexNo("updownEndL");
        this.walkId = this.mainSS.getAnimeIndexNo("walkL");
        this.mainSS.setAnimeActive(false);
        this.width = 18f;
        this.height = 16f;
        this.myBox.x = this.width * 0.5f;
        this.myBox.y = this.height * 0.5f;
        this.myBox.z = 2f;
        this.setCenterHeightMode(1);
        this.gravity = 0.25f;
        this.nowHp = 1;
        this.checkLength = 416f;
        this.pl = this.sys.getPlayer();
        // The jump and turn particles are placed half the body height (8) below the origin.
        Vector3 localPosition = this.jumpParticle.gameObject.transform.localPosition;
        localPosition.y = -0.5f * this.height;
        this.jumpParticle.gameObject.transform.localPosition = localPosition;
        this.turnParticle.gameObject.transform.localPosition = localPosition;
    }

    /// <summary>
    /// No class-specific parameters are set here; only the base result is passed on.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
            return true;
        return false;
    }

    /// <summary>
    /// Speeds and probe distances are derived from Speed on every reset. For example, Speed 2 gives
    /// MoveSpeed 5, LadderSpeed 4, checkDistU 50 and checkDistD 75.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
            this.nowHp = 1;
        if (this.nowHp > 0)
        {
            if (this.resetParameter())
            {
                this.fz = 0;
                this.forceTurn = false;
                this.MoveSpeed = 2.5f * this.Speed;
                this.LadderSpeed = 2f * this.Speed;
                this.checkDistU = this.MoveSpeed * 10f;
                this.checkDistD = this.MoveSpeed * 15f;
                this.ladderFlg = 0;
                this.groundReset();
                this.mainSS.setAnimeActive(true);
                this.mainSS.setColor(1f, 0.0f, 0.0f, 0.0f);
                this.nowRot = 0.0f;
                this.gameObject.transform.localRotation = UnityEngine.Quaternion.AngleAxis(this.nowRot, Vector3.back);
                // locMode is read after groundReset, so a snake reset in mid-air starts falling
                // instead of walking.
                switch (this.locMode)
                {
                    case MoveCharacterBase.LocationMode.GROUND:
                        this.startWalking();
                        break;
                    default:
                        this.startFalling();
                        break;
                }
                this.ladderFlg = 0;
                this.actCnt = 0;
            }
            else
                this.taskOut();
        }
        else
            this.taskOut();
    }

    /// <summary>
    /// Releases the color blend before the base cleanup.
    /// </summary>
    public override void Final()
    {
        this.mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
