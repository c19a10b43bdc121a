/*
 * Drives a ground-walking enemy as a frame-by-frame state machine held in fz. The enemy walks,
 * turns at walls or floor edges, and lunges with a nose attack at a player ahead. From the
 * HardModeBorder game level upward it also spins backwards at a player behind it. groundFirst
 * dispatches on locMode, preLocMode and fz, and the start helpers each set fz, horizontal speed
 * and the facing-dependent animation together. groundBack moves fz to deadSta once hit points run
 * out, and groundFirst plays the death setup when fz equals DeadSTANo. resetActionCharacter relies
 * on bodySS and on the animation indexes that groundInit looks up.
 */
using System.Runtime.CompilerServices;
using L2Base;
using L2MobTask;
using UnityEngine;

public class Makara : GroundCharacter
{
    /// <summary>
    /// Attack powers are only computed when the base reset succeeds. Each comes from
    /// getLevelModValue over its base and hardest pair. A false result is passed up, and
    /// resetActionCharacter then takes the enemy out.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            this.NoseAttackPower = this.getLevelModValue(this.BaseNoseAttackPower, this.HardestNoseAttackPower);
            this.SpinAttackPower = this.getLevelModValue(this.BaseSpinAttackPower, this.HardestSpinAttackPower);
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// A total reset revives the enemy with one hit point. Otherwise only a still-living enemy is
    /// reset, and a dead one is taken out of play.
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
                // Both speeds scale with Speed, and spinning is twice as fast as walking: at Speed
                // 1 it walks at 0.18 and spins at 0.36.
                this.MoveSpeed = 0.18f * this.Speed;
                this.SpinSpeed = 0.36f * this.Speed;
                this.groundReset();
                this.MoveDirection = this.InitDirection;
                this.bodySS.setAnimeActive(true);
                // The setColor values are alpha, red, green, blue, so alpha 1 with zero colour
                // clears any added tint.
                this.bodySS.setColor(1f, 0f, 0f, 0f);
                // An enemy that is not already on the ground starts in the frozen falling state.
                // groundFirst starts it walking once it lands.
                if (this.locMode != MoveCharacterBase.LocationMode.GROUND)
                {
                    this.startFalling();
                }
                else
                {
                    this.startWalking();
                }
                this.actCnt = 0;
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
    
    /// <summary>
    /// Collision size, gravity and the player reference are fixed once here. Animation indexes are
    /// looked up by their left-facing names, and every start helper adds 1 to get the right-facing
    /// variant.
    /// </summary>
    public override void groundInit()
    {
        this.width = 18f;
        this.height = 6f;
        this.gravity = 0.25f;
        this.nowHp = 1;
        this.checkLength = 20f;
        this.revLength = 30f;
        this.pl = this.sys.getPlayer();
        this.bodySS = this.SSContainers[0];
        this.bodySS.setAnimeActive(true);
        this.bodySS.startColorBlend();
        this.bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.bodySS.setColor(1f, 0f, 0f, 0f);
        this.atk1Id = this.bodySS.getAnimeIndexNo("attack1L");
        this.atk2Id = this.bodySS.getAnimeIndexNo("attack2L");
        this.deadId = this.bodySS.getAnimeIndexNo("deadL");
        this.turnId = this.bodySS.getAnimeIndexNo("turnL");
        this.walkId = this.bodySS.getAnimeIndexNo("walkL");
    }
    
    /// <summary>
    /// Enters fz 0, the state in which groundFirst runs attackCheck on each call. The enemy moves
    /// at MoveSpeed in the facing direction.
    /// </summary>
    private void startWalking()
    {
        int num = this.walkId;
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
        {
            num++;
            this.hSpeed = this.MoveSpeed;
        }
        else
        {
            this.hSpeed = -this.MoveSpeed;
        }
        this.fz = 0;
        this.vSpeed = 0f;
        this.bodySS.setAnime(num, 0, 0, this.Speed);
    }
    
    /// <summary>
    /// Zeroes both speeds and plays the walk animation at speed 0, so the body drops frozen on one
    /// frame while locMode is FALL.
    /// </summary>
    private void startFalling()
    {
        int num = this.walkId;
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
        {
            num++;
        }
        this.locMode = MoveCharacterBase.LocationMode.FALL;
        this.fz = 0;
        this.vSpeed = 0f;
        this.hSpeed = 0f;
        this.bodySS.setAnime(num, 0, 0, 0f);
    }
    
    /// <summary>
    /// Enters fz 1 and stands still until the turn animation ends. groundFirst then flips
    /// MoveDirection and walks again.
    /// </summary>
    private void startTurn()
    {
        int num = this.turnId;
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
        {
            num++;
        }
        this.fz = 1;
        this.hSpeed = 0f;
        this.bodySS.setAnime(num, 1, 0, this.Speed);
    }
    
    /// <summary>
    /// Enters fz 2 with the nose power loaded into weaponAttackPower. Movement stops until the
    /// animation ends.
    /// </summary>
    private void startAtack()
    {
        int num = this.atk1Id;
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
        {
            num++;
        }
        this.weaponAttackPower = this.NoseAttackPower;
        this.fz = 2;
        this.hSpeed = 0f;
        this.bodySS.setAnime(num, 1, 0, this.Speed);
    }
    
    /// <summary>
    /// Enters fz 3 with the spin power loaded. groundFirst then eases hSpeed toward the backward
    /// spin speed.
    /// </summary>
    private void startSpin()
    {
        int num = this.atk2Id;
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
        {
            num++;
        }
        this.weaponAttackPower = this.SpinAttackPower;
        this.fz = 3;
        this.hSpeed = 0f;
        this.bodySS.setAnime(num, 1, 0, this.Speed);
    }
    
    /// <summary>
    /// MoveDirection is flipped only for the sight check and restored before returning. The look
    /// behind therefore leaves facing, animation and speed unchanged.
    /// </summary>
    private bool checkPlayerInSightReverse(float checkLength)
    {
        MoveCharacterBase.ObjectDirection moveDirection = this.MoveDirection;
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
        {
            this.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
        }
        else
        {
            this.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
        }
        bool result = this.checkPlayerInSight(checkLength);
        this.MoveDirection = moveDirection;
        return result;
    }
    
    /// <summary>
    /// Checks run in priority order and the first match wins. A wall hit flag or a floor edge on
    /// the facing side causes a turn. A player ahead within checkLength (20) triggers the nose
    /// attack. A player behind within revLength (30) triggers the spin, but only when nowGameLevel
    /// is at least HardModeBorder. Facing left uses collHitFlag bit 8 and the left edge; facing
    /// right uses bit 4 and the right edge. When nothing applies it returns false and the walk
    /// continues unchanged.
    /// </summary>
    private bool attackCheck()
    {
        float num;
        if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
        {
            if ((this.collHitFlag & 8) != 0 || this.checkLeftFloorEdge(ref this.actionPosition, out num))
            {
                this.startTurn();
                return true;
            }
            if (this.checkPlayerInSight(this.checkLength))
            {
                this.startAtack();
                return true;
            }
            if (this.nowGameLevel >= this.HardModeBorder && this.checkPlayerInSightReverse(this.revLength))
            {
                this.startSpin();
                return true;
            }
        }
        else
        {
            if ((this.collHitFlag & 4) != 0 || this.checkRightFloorEdge(ref this.actionPosition, out num))
            {
                this.startTurn();
                return true;
            }
            if (this.checkPlayerInSight(this.checkLength))
            {
                this.startAtack();
                return true;
            }
            if (this.nowGameLevel >= this.HardModeBorder && this.checkPlayerInSightReverse(this.revLength))
            {
                this.startSpin();
                return true;
            }
        }
        return false;
    }
    
    public override bool groundFirst()
    {
        // When limitFlg bit 4 is set and vOver exceeds the body height, the enemy is removed
        // outright instead of going through the death sequence.
        if ((this.limitFlg & 4) == 4 && this.vOver > this.height)
        {
            this.taskOut();
            return true;
        }
        int num = this.fz;
        // The death setup runs once. fz is incremented past DeadSTANo, so later calls return at
        // the next check and leave the death animation to play out.
        if (num == DeadSTANo)
        {
            this.taskDead();
            // An airborne enemy keeps falling while it dies, and one on the ground stops sliding.
            if (this.locMode != MoveCharacterBase.LocationMode.GROUND)
            {
                this.locMode = MoveCharacterBase.LocationMode.FALL;
            }
            else
            {
                this.hSpeed = 0f;
            }
            if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
            {
                this.bodySS.setAnime(this.deadId, 1, 0, this.Speed);
            }
            else
            {
                this.bodySS.setAnime(this.deadId + 1, 1, 0, this.Speed);
            }
            this.fz++;
            this.changeEnemyDamageColor();
            return true;
        }
        if (this.fz > DeadSTANo)
        {
            return true;
        }
        // When the enemy lands from FALL or any other mode, walking restarts. On the call that
        // leaves the ground, falling starts. Any mode other than GROUND or FALL is forced to FALL.
        switch (this.locMode)
        {
            case MoveCharacterBase.LocationMode.GROUND:
            {
                MoveCharacterBase.LocationMode locationMode = this.preLocMode;
                switch (locationMode)
                {
                    case MoveCharacterBase.LocationMode.GROUND:
                        switch (this.fz)
                        {
                            case 0:
                                // limitFlg bits 2 or 8 shift the body by hOver before it turns.
                                if ((this.limitFlg & 10) != 0)
                                {
                                    this.actionPosition.x = this.actionPosition.x + this.hOver;
                                    this.startTurn();
                                    return true;
                                }
                                if (this.attackCheck())
                                {
                                    this.actCnt = 0;
                                    return true;
                                }
                                return true;
                            case 1:
                                if (this.bodySS.AnimeEndFlag)
                                {
                                    if (this.MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
                                    {
                                        this.MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
                                    }
                                    else
                                    {
                                        this.MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
                                    }
                                    this.startWalking();
                                    return true;
                                }
                                return true;
                            case 2:
                                if (this.bodySS.AnimeEndFlag)
                                {
                                    this.startWalking();
                                    return true;
                                }
                                return true;
                            case 3:
                                // The spin moves backwards. Facing left, hSpeed closes half the
                                // remaining gap to +SpinSpeed on each call: 0, 0.18, 0.27, 0.315
                                // at SpinSpeed 0.36. When the spin animation ends it is replayed
                                // and fz moves to 4.
                                if (this.MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
                                {
                                    this.hSpeed += (this.SpinSpeed - this.hSpeed) * 0.5f;
                                    if (this.bodySS.AnimeEndFlag)
                                    {
                                        this.bodySS.setAnime(this.atk2Id, 1, 0, this.Speed);
                                        this.fz++;
                                        return true;
                                    }
                                    return true;
                                }
                                else
                                {
                                    this.hSpeed += (-1f * this.SpinSpeed - this.hSpeed) * 0.5f;
                                    if (this.bodySS.AnimeEndFlag)
                                    {
                                        this.bodySS.setAnime(this.atk2Id + 1, 1, 0, this.Speed);
                                        this.fz++;
                                        return true;
                                    }
                                    return true;
                                }
                            case 4:
                                // During the second play of the spin, hSpeed halves on each call
                                // (0.36, 0.18, 0.09). Walking resumes, at full walking speed, when
                                // the animation ends.
                                this.hSpeed += (0f - this.hSpeed) * 0.5f;
                                if (this.bodySS.AnimeEndFlag)
                                {
                                    this.startWalking();
                                    return true;
                                }
                                return true;
                            default:
                                return true;
                        }
                    // On landing, walking restarts, which also resets fz to 0.
                    case MoveCharacterBase.LocationMode.FALL:
                        this.startWalking();
                        return true;
                    default:
                        this.startWalking();
                        return true;
                }
            }
            case MoveCharacterBase.LocationMode.FALL:
            {
                // Only the call that leaves the ground starts the fall; later falling calls change
                // nothing.
                MoveCharacterBase.LocationMode locationMode = this.preLocMode;
                if (locationMode == MoveCharacterBase.LocationMode.GROUND)
                {
                    this.startFalling();
                    return true;
                }
                return true;
            }
            default:
                this.locMode = MoveCharacterBase.LocationMode.FALL;
                return true;
        }
    }
    
    /// <summary>
    /// Any state before deadSta is cut short once hit points drop below 1. States at or past
    /// deadSta are left alone, so the death state is not re-entered.
    /// </summary>
    public override bool groundBack()
    {
        if (this.nowHp < 1 && this.fz < this.deadSta)
        {
            this.fz = this.deadSta;
        }
        return true;
    }
    
    /// <summary>
    /// bodySS is released before the base cleanup runs.
    /// </summary>
    public override void Final()
    {
        this.bodySS = null;
        base.Final();
    }
    
    /// <summary>
    /// Base and hardest powers are combined by getLevelModValue in resetParameter into
    /// NoseAttackPower and SpinAttackPower. The attack helpers copy those into weaponAttackPower.
    /// </summary>
    public int BaseNoseAttackPower;
    
    public int BaseSpinAttackPower;
    
    /// <summary>
    /// The spin attack is only chosen when nowGameLevel is at least this value.
    /// </summary>
    [Tooltip("回転攻撃解放難易度")]
    public int HardModeBorder;
    
    private int NoseAttackPower;
    
    private int SpinAttackPower;
    
    public int HardestNoseAttackPower = -1;
    
    public int HardestSpinAttackPower = -1;
    
    private SpriteStudioContainer bodySS;
    
    private float MoveSpeed;
    
    private float SpinSpeed;
    
    private int actCnt;
    
    /// <summary>
    /// Forward sight range for the nose attack, set to 20 in groundInit. revLength is the backward
    /// range for the spin, set to 30.
    /// </summary>
    private float checkLength;
    
    private float revLength;
    
    private int atk1Id;
    
    private int atk2Id;
    
    private int deadId;
    
    private int turnId;
    
    private int walkId;
}
