/*
 * Drives a gravity-free walking enemy that vanishes and reappears elsewhere. groundFirst runs an
 * fz state machine: wait (0), walk (1), disappear (2), appear (3) and a two-part turn (4, 5).
 * startWarp picks a target, and setWarp moves the body there when the disappear animation ends.
 * After warpInterval walking calls, a random roll warps it beside the player. Damage flagged by
 * groundBack warps it at once to a random spot, turning it round when the hit came from behind.
 * Animation indexes are looked up by left-facing name, and the right-facing variant is the next
 * index.
 */
using L2Base;
using L2MobTask;
using UnityEngine;

public class Medjed : GroundCharacter
{
    /// <summary>
    /// When flipped, the start height is re-snapped. A ray of twice the body height is cast from
    /// the start position and its hit point becomes the new y; without a hit, the start drops by
    /// one body height.
    /// </summary>
    public override void resetStartPosition(bool flip)
    {
        base.resetStartPosition(flip);
        if (flip)
        {
            RaycastHit raycastHit;
            if (L2Math.MyRayCast(ref this.startPosition, 2, out raycastHit, this.height * 2f, true))
            {
                this.startPosition.y = raycastHit.point.y;
            }
            else
            {
                this.startPosition.y = this.startPosition.y - this.height;
            }
        }
    }
    
    public override bool groundBack()
    {
        // Death takes priority. Otherwise, any damage this call requests a warp on the next
        // groundFirst, and a hit from behind also requests a turn.
        if (this.nowHp < 1 && this.fz < this.deadSta)
        {
            this.fz = this.deadSta;
        }
        else if (this.totalDmg > 0)
        {
            this.attackResponse = true;
            if (this.backHit)
            {
                this.forceTurn = true;
            }
        }
        return true;
    }
    
    public override bool groundFirst()
    {
        // A pending damage warp starts before the state switch, so the switch already sees fz 2
        // and waits for the disappear animation.
        if (this.attackResponse)
        {
            this.startWarp(true);
        }
        switch (this.fz)
        {
            case 0:
                this.count++;
                // After 60 calls, a getRandom(10) result of 3, 7 or 8 postpones the decision by 20
                // calls; any other result starts the walk.
                if (this.count > 60)
                {
                    switch (MoveCharacterBase.getRandom(10))
                    {
                        case 3:
                        case 7:
                        case 8:
                            this.count -= 20;
                            break;
                        default:
                            this.count = 0;
                            this.startWalk();
                            break;
                    }
                }
                break;
            case 1:
                this.count++;
                if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
                {
                    // Facing left checks limitFlg bit 8, and facing right checks bit 2. On a hit
                    // the body is shifted by hOver, stops, and plays the turn animation for its
                    // current facing.
                    if ((this.limitFlg & 8) != 0)
                    {
                        this.actionPosition.x = this.actionPosition.x + this.hOver;
                        this.mainSS.setAnime(this.turnId, 1, 0, this.Speed);
                        this.hSpeed = 0f;
                        this.fz = 4;
                        break;
                    }
                    // Past warpInterval the same 3, 7 or 8 roll delays by 20 calls; otherwise the
                    // walk ends in a warp toward the player.
                    if (this.count > this.warpInterval)
                    {
                        switch (MoveCharacterBase.getRandom(10))
                        {
                            case 3:
                            case 7:
                            case 8:
                                this.count -= 20;
                                break;
                            default:
                                this.count = 0;
                                this.startWarp(false);
                                break;
                        }
                    }
                }
                else if ((this.limitFlg & 2) != 0)
                {
                    this.actionPosition.x = this.actionPosition.x + this.hOver;
                    this.mainSS.setAnime(this.turnId + 1, 1, 0, this.Speed);
                    this.hSpeed = 0f;
                    this.fz = 4;
                }
                else if (this.count > this.warpInterval)
                {
                    switch (MoveCharacterBase.getRandom(10))
                    {
                        case 3:
                        case 7:
                        case 8:
                            this.count -= 20;
                            break;
                        default:
                            this.count = 0;
                            this.startWarp(false);
                            break;
                    }
                }
                break;
            case 2:
                if (this.mainSS.AnimeEndFlag)
                {
                    this.setWarp();
                }
                break;
            case 3:
                if (this.mainSS.AnimeEndFlag)
                {
                    this.startWalk();
                }
                break;
            case 4:
                if (this.mainSS.AnimeEndFlag)
                {
                    // The turn is complete: MoveDirection flips and the turn-end animation is
                    // chosen by the new facing.
                    if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
                    {
                        this.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                        this.mainSS.setAnime(this.turnEndId, 1, 0, this.Speed);
                    }
                    else
                    {
                        this.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                        this.mainSS.setAnime(this.turnEndId + 1, 1, 0, this.Speed);
                    }
                    this.fz = 5;
                }
                break;
            case 5:
                if (this.mainSS.AnimeEndFlag)
                {
                    this.startWalk();
                }
                break;
            // The death setup runs once. The death animation plays at speed 1 rather than Speed,
            // and fz is incremented so later calls match no case.
            case 1024:
                if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
                {
                    this.mainSS.setAnime(this.deadId, 1, 0, 1f);
                }
                else
                {
                    this.mainSS.setAnime(this.deadId + 1, 1, 0, 1f);
                }
                this.taskDead();
                this.fz++;
                break;
        }
        // forceTurn only affects a warp started in the same call, because it is cleared on every
        // call.
        this.forceTurn = false;
        return true;
    }
    
    /// <summary>
    /// Chooses the reappear point and facing, plays the disappear animation in the old facing and
    /// sets fz 2. setWarp performs the move when that animation ends. Heights are measured from a
    /// base 15 above the view bottom.
    /// </summary>
    private void startWarp(bool random)
    {
        Vector3 playerPositon = this.pl.getPlayerPositon();
        this.targetPos.z = this.actionPosition.z;
        float num = this.myView.ViewBottom + 15f;
        this.attackResponse = false;
        MoveCharacterBase.ObjectDirection direct;
        // For a random warp, the height is the base plus 0, 40, 80 or 120, or the current height.
        // x is 4 past the view's left edge plus 0, 50, 100, 150 or 200. The enemy then faces
        // toward CameraX.
        if (random)
        {
            switch (MoveCharacterBase.getRandom(10))
            {
                case 0:
                case 5:
                    this.targetPos.y = num + 40f;
                    break;
                case 1:
                case 2:
                    this.targetPos.y = num;
                    break;
                case 3:
                case 6:
                    this.targetPos.y = num + 120f;
                    break;
                case 7:
                case 9:
                    this.targetPos.y = num + 80f;
                    break;
                default:
                    this.targetPos.y = this.actionPosition.y;
                    break;
            }
            float num2 = this.myView.ViewLeft + 4f;
            switch (MoveCharacterBase.getRandom(10))
            {
                case 0:
                case 5:
                    this.targetPos.x = num2 + 50f;
                    break;
                case 1:
                case 2:
                    this.targetPos.x = num2;
                    break;
                case 3:
                case 6:
                    this.targetPos.x = num2 + 150f;
                    break;
                case 7:
                case 9:
                    this.targetPos.x = num2 + 100f;
                    break;
                default:
                    this.targetPos.x = num2 + 200f;
                    break;
            }
            if (this.targetPos.x > this.myView.CameraX)
            {
                direct = MoveCharacterBase.ObjectDirection.LEFT;
            }
            else
            {
                direct = MoveCharacterBase.ObjectDirection.RIGHT;
            }
        }
        else
        {
            PLAYEREVENT playerEvent = this.sys.getPlayerEvent();
            float num3 = playerPositon.y - num;
            // The height snaps to the 40-unit grid above the base nearest the player. A player 95
            // above the base gives 95 / 40 = 2.375, which rounds to 2, so the target is base + 80.
            this.targetPos.y = Mathf.Round(num3 / 40f) * 40f + num;
            // Player actionEvent bits 32768 and 65536 choose the facing. With neither bit set, a
            // getRandom(10) result of 1, 2, 4, 7 or 8 gives left, and any other result gives
            // right.
            if ((playerEvent.actionEvent & 32768) != 0)
            {
                direct = MoveCharacterBase.ObjectDirection.RIGHT;
            }
            else if ((playerEvent.actionEvent & 65536) != 0)
            {
                direct = MoveCharacterBase.ObjectDirection.LEFT;
            }
            else
            {
                switch (MoveCharacterBase.getRandom(10))
                {
                    case 1:
                    case 2:
                    case 4:
                    case 7:
                    case 8:
                        direct = MoveCharacterBase.ObjectDirection.LEFT;
                        break;
                    default:
                        direct = MoveCharacterBase.ObjectDirection.RIGHT;
                        break;
                }
            }
            // Facing left, it appears 50 to the player's right; facing right, 50 to the left;
            // either way it faces the player. If that point is past the view edge, it takes the
            // other side and keeps its facing.
            if (direct == MoveCharacterBase.ObjectDirection.LEFT)
            {
                this.targetPos.x = playerPositon.x + 50f;
                if (this.targetPos.x > this.myView.ViewRight)
                {
                    this.targetPos.x = playerPositon.x - 50f;
                }
            }
            else
            {
                this.targetPos.x = playerPositon.x - 50f;
                if (this.targetPos.x < this.myView.ViewLeft)
                {
                    this.targetPos.x = playerPositon.x + 50f;
                }
            }
        }
        // forceTurn overrides the chosen facing with the opposite of the current one. The
        // disappear animation still uses the facing held before the warp.
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
        {
            if (this.forceTurn)
            {
                direct = MoveCharacterBase.ObjectDirection.RIGHT;
            }
            this.mainSS.setAnime(this.disAppearId, 1, 0, this.Speed);
        }
        else
        {
            if (this.forceTurn)
            {
                direct = MoveCharacterBase.ObjectDirection.LEFT;
            }
            this.mainSS.setAnime(this.disAppearId + 1, 1, 0, this.Speed);
        }
        this.MoveDirection = direct;
        this.forceTurn = false;
        this.hSpeed = 0f;
        this.vSpeed = 0f;
        this.fz = 2;
    }
    
    private void startWalk()
    {
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
        {
            this.mainSS.setAnime(this.walkId, 0, 0, this.Speed);
            this.hSpeed = -this.walkSpd;
        }
        else
        {
            this.mainSS.setAnime(this.walkId + 1, 0, 0, this.Speed);
            this.hSpeed = this.walkSpd;
        }
        this.fz = 1;
    }
    
    /// <summary>
    /// Teleports to targetPos, including z, plays the appear animation in the new facing and sets
    /// fz 3, whose end starts the walk.
    /// </summary>
    private void setWarp()
    {
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
        {
            this.mainSS.setAnime(this.appearId, 1, 0, this.Speed);
        }
        else
        {
            this.mainSS.setAnime(this.appearId + 1, 1, 0, this.Speed);
        }
        this.actionPosition.x = this.targetPos.x;
        this.actionPosition.y = this.targetPos.y;
        this.actionPosition.z = this.targetPos.z;
        this.hSpeed = 0f;
        this.vSpeed = 0f;
        this.fz = 3;
    }
    
    /// <summary>
    /// Gravity is 0, so warps can leave the body up to 120 above the base height.
    /// </summary>
    public override void groundInit()
    {
        this.gravity = 0f;
        this.width = 14f;
        this.height = 20f;
        this.mainSS = this.SSContainers[0];
        this.mainSS.startColorBlend();
        this.mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.mainSS.setAnimeActive(false);
        this.appearId = this.mainSS.getAnimeIndexNo("appearL");
        this.disAppearId = this.mainSS.getAnimeIndexNo("disappearL");
        this.deadId = this.mainSS.getAnimeIndexNo("deadL");
        this.turnEndId = this.mainSS.getAnimeIndexNo("turnEndL");
        this.turnId = this.mainSS.getAnimeIndexNo("turnL");
        this.waitId = this.mainSS.getAnimeIndexNo("waitL");
        this.walkId = this.mainSS.getAnimeIndexNo("walkL");
        this.pl = this.sys.getPlayer();
        this.nowHp = 1;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            this.warpInterval = this.getLevelModValue(this.baseWarpIntervalFrame, this.hardestWarpIntervalFrame);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A reset starts in the wait state with the timer and both warp flags cleared. walkSpd is 0.85
    /// × Speed, for example 0.85 at Speed 1.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            this.nowHp = 1;
        }
        if (this.nowHp > 0)
        {
            if (this.resetParameter())
            {
                this.fz = 0;
                this.count = 0;
                this.attackResponse = false;
                this.forceTurn = false;
                this.walkSpd = 0.85f * this.Speed;
                this.mainSS.setColor(1f, 0f, 0f, 0f);
                if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
                {
                    this.mainSS.setAnime(this.waitId, 0, 0, this.Speed);
                }
                else
                {
                    this.mainSS.setAnime(this.waitId + 1, 0, 0, this.Speed);
                }
                MoveCharacterBase.LocationMode locationMode = MoveCharacterBase.LocationMode.OTHER;
                this.preLocMode = locationMode;
                this.locMode = locationMode;
                this.zDrawOffset = this.sys.getL2SystemCore().ScrollSystem.frontZPosition - this.actionPosition.z;
                this.mainSS.setAnimeActive(true);
            }
            else
            {
                this.taskOut();
            }
        }
        else
        {
            this.taskOut();
        }
    }
    
    public override void Final()
    {
        this.mainSS.destroyColorBlend();
        this.mainSS = null;
        base.Final();
    }
    
    private SpriteStudioContainer mainSS;
    
    /// <summary>
    /// Walking calls before a warp roll. getLevelModValue combines this with
    /// hardestWarpIntervalFrame into warpInterval.
    /// </summary>
    public int baseWarpIntervalFrame;
    
    private int appearId;
    
    private int deadId;
    
    private int disAppearId;
    
    private int turnEndId;
    
    private int turnId;
    
    private int walkId;
    
    private int waitId;
    
    private int count;
    
    private int warpInterval;
    
    private float walkSpd;
    
    private Vector3 targetPos;
    
    /// <summary>
    /// Set by groundBack when damage arrives, and consumed by startWarp.
    /// </summary>
    private bool attackResponse;
    
    private bool forceTurn;
    
    public int hardestWarpIntervalFrame = -1;
}
