/*
 * Damages the player on contact with an anchored box. Init tags the hitbox with a direction or
 * trap element and may raise Damage. Each Hit sends the box with a damage value and a knockback
 * vector through setHitContainerToTaskSystem. resetStartPosition swaps the up and down needles
 * when the loop is flipped.
 */
using L2Base;
using L2Flag;
using L2MobTask;
using UnityEngine;

/// <summary>
/// 押したら痛い
/// </summary>
public class PlayerDamageArea : AreaCheckBase {
    /// <summary>
    /// The side that pushes the player; ALL uses TRAP_DAMAGE instead of a needle bit.
    /// </summary>
    public enum DamageAreaHitDirection : int {
        ALL = 0,
        UP,
        DOWN,
        LEFT,
        RIGHT,
    }

    /// <summary>
    /// ABS sends Damage as a fixed amount; REL sends it as a percentage of the player's maximum HP.
    /// </summary>
    public enum DamageAreaDamageType : int {
        ABS = 0,
        REL,
    }

    public DamageAreaHitDirection HitDirection;
    public DamageAreaDamageType DamageMode;
    public float Damage;

    public PlayerDamageArea() {
    }

    public override void Init() {
        initAreaCheck();
        this.hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
        this.hitbox.flag = (uint)(L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.ENEMY);
        switch (HitDirection) {
            case DamageAreaHitDirection.DOWN:
                this.hitbox.element |= L2Hit.HITELEMENT.NEEDLE_DOWN;
                break;
            case DamageAreaHitDirection.LEFT:
                this.hitbox.element |= L2Hit.HITELEMENT.NEEDLE_LEFT;
                break;
            case DamageAreaHitDirection.UP:
                this.hitbox.element |= L2Hit.HITELEMENT.NEEDLE_UP;
                break;
            case DamageAreaHitDirection.RIGHT:
                this.hitbox.element |= L2Hit.HITELEMENT.NEEDLE_RIGHT;
                break;
            default:
                this.hitbox.element |= L2Hit.HITELEMENT.TRAP_DAMAGE;
                break;
        }

        short value = 0;
        // If the saved ClearInfo flag MELIA_ERUBIO_DAMAGE is positive, Damage is scaled in place
        // by 1.25; for example, 20 becomes 25.
        sys.getFlag((int)L2FlagSaveParent.ClearInfo, (int)ClearFlagSaveChild.MELIA_ERUBIO_DAMAGE, ref value);
        if (value > 0) {
            Damage *= 1.25f;
        }
    }

    /// <summary>
    /// After the base swaps FLOOR and ROOF anchoring, UP and DOWN needles are swapped to match when
    /// flipped and restored when not. LEFT, RIGHT and ALL keep the element set in Init. These
    /// assignments rebuild the whole element, so only ATK_NORMAL and the needle bit remain.
    /// </summary>
    public override void resetStartPosition(bool flip) {
        base.resetStartPosition(flip);
        if (flip) {
            switch (HitDirection) {
                case DamageAreaHitDirection.DOWN:
                    this.hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL | L2Hit.HITELEMENT.NEEDLE_UP;
                    break;
                case DamageAreaHitDirection.LEFT:
                    break;
                case DamageAreaHitDirection.UP:
                    this.hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL | L2Hit.HITELEMENT.NEEDLE_DOWN;
                    break;
                case DamageAreaHitDirection.RIGHT:
                    break;
                default:
                    break;
            }
        } else {
            switch (HitDirection) {
                case DamageAreaHitDirection.DOWN:
                    this.hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL | L2Hit.HITELEMENT.NEEDLE_DOWN;
                    break;
                case DamageAreaHitDirection.LEFT:
                    break;
                case DamageAreaHitDirection.UP:
                    this.hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL | L2Hit.HITELEMENT.NEEDLE_UP;
                    break;
                case DamageAreaHitDirection.RIGHT:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Empty: this area clears no per-run state on reset.
    /// </summary>
    public override void resetActionCharacter(bool total_reset) {
    }

    public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, L2MobTask.SpriteStudioContainer ss) {
        this.hitbox.hit = hitRect;
        switch (this.DamageMode) {
            case DamageAreaDamageType.ABS:
                // The cast truncates, so a Damage of 12.9 sends 12.
                this.hitbox.dmg = (int)Damage;
                break;
            case DamageAreaDamageType.REL:
                // A truncated percentage of max HP: max HP 300 and Damage 10 give 30.
                this.hitbox.dmg = (int)(sys.getPlayerMaxHP() * this.Damage / 100);
                break;
            default:
                break;
        }
        this.hitWeaponId = sys.getWeaponID();
        // Knockback starts as the movement since the previous action position; 0.25 is then added
        // along each needle direction whose bit is set.
        this.hitbox.vec.x = this.actionPosition.x - this.preActionPosition.x;
        this.hitbox.vec.y = this.actionPosition.y - this.preActionPosition.y;
        this.hitbox.vec.z = this.actionPosition.z - this.preActionPosition.z;
        if ((this.hitbox.element & L2Hit.HITELEMENT.NEEDLE_DOWN) != 0) {
            this.hitbox.vec.y += -0.25f;
        } else if ((this.hitbox.element & L2Hit.HITELEMENT.NEEDLE_UP) != 0) {
            this.hitbox.vec.y += 0.25f;
        }
        if ((this.hitbox.element & L2Hit.HITELEMENT.NEEDLE_LEFT) != 0) {
            this.hitbox.vec.x += -0.25f;
        } else if ((this.hitbox.element & L2Hit.HITELEMENT.NEEDLE_RIGHT) != 0) {
            this.hitbox.vec.x += 0.25f;
        }
        sys.setHitData(ref hitbox);
    }

    public override bool ActionCharacterBack() {
        return true;
    }
}
