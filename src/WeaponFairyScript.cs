/*
 * Attacks nearby enemies. Outside boss battles, groundBack searches the hit buffer during the base
 * MOVE and WAIT steps and after a slash, looking for the nearest enemy hit whose object has a
 * GroundCharacter. It then turns if needed, charges while slowing to a stop, and dashes at the
 * target at speed 5. The dash holds its heading until the target falls over 90 degrees off it,
 * then brakes to zero in SLUSH_END. From there the next search attacks again or walks back to the
 * player. setHitContainerToTaskSystem builds the hitbox from flag bits.
 */
using UnityEngine;
using L2Hit;
using L2Base;
using L2MobTask;

/// <summary>
/// 近くの敵に斬りかかる妖精
/// </summary>
public class WeaponFairyScript : FairyBaseScript {

    /// <summary>
    /// Numbered from 5 so groundFirst's default case sends these steps to fairyAction.
    /// </summary>
    private enum SLUSHSTEP {
        SLUSH = 5,
        SLUSH_END,
        TURN,
        CHARGE
    }

    private int attackLId;
    private int attackRId;
    private int attackPreLId;
    private int attackPreRId;
    private float slushRad;
    private float slushSpd;
    private bool slushAnimeEnd;
    private bool slushBrake;
    /// <summary>
    /// Copied into both weaponAttackPower and bodyAttackPower by Init.
    /// </summary>
    public int swordPower = 2;

    public override void Init() {
        base.Init();
        attackLId = mySS.getAnimeIndexNo("attackL");
        attackRId = mySS.getAnimeIndexNo("attackR");
        attackPreLId = mySS.getAnimeIndexNo("attackLpre");
        attackPreRId = mySS.getAnimeIndexNo("attackRpre");
        weaponAttackPower = bodyAttackPower = swordPower;
    }

    /// <summary>
    /// Before braking, the dash heading stays fixed and only the angle to targetPos is compared
    /// with it; once the two differ by more than 90 degrees, braking starts. Braking removes 0.45
    /// per call, so a dash at 5 reaches zero on about the 12th call, with speeds recomputed along
    /// the same heading.
    /// </summary>
    private void slushSpeedControll() {
        if (slushBrake) {
            slushSpd -= 0.45f;
            if (slushSpd < 0) {
                slushSpd = 0;
                hSpeed = vSpeed = 0;
            } else {
                vSpeed = targetVSpd = slushSpd * Mathf.Sin(slushRad);
                hSpeed = targetHSpd = slushSpd * Mathf.Cos(slushRad);
            }
        } else {
            float radian = Mathf.Atan2(targetPos.y - actionPosition.y, targetPos.x - actionPosition.x);
            float d = radian - slushRad;
            if(d < -Mathf.PI / 2.0f || d > Mathf.PI/2.0f)
                slushBrake = true;
        }
    }

    protected override void fairyAction() {
        switch (fz) {
        case (int)ACTIONSTEP.MOVE:
        // The base follow steps need nothing here; searching is done from groundBack.
        case (int)ACTIONSTEP.WAIT:
            break;
        // speedControll decelerates against the zero targets set by chargeAction until the pre
        // clip ends.
        case (int)SLUSHSTEP.CHARGE:
            speedControll();
            if (mySS.AnimeEndFlag) {
                slushAction();
            }
            break;
        case (int)SLUSHSTEP.SLUSH:
            if (mySS.AnimeEndFlag) {
                slushAnimeEnd = true;
            }
            slushSpeedControll();
            // Reaching SLUSH_END needs the clip finished and braking to have zeroed both speeds.
            if (slushAnimeEnd && hSpeed == 0 && vSpeed == 0) {
                fz = (int)SLUSHSTEP.SLUSH_END;
            }
            break;
        case (int)SLUSHSTEP.SLUSH_END:
            // Only the countdown runs here; groundBack chooses the next action from this step.
            isActive();
            break;
        case (int)SLUSHSTEP.TURN:
            speedControll();
            // isActive is evaluated first, so the countdown advances on every frame of the turn,
            // and the flip and charge wait for the turn clip to end.
            if (isActive() && mySS.AnimeEndFlag) {
                switch ((int)MoveDirection) {
                case (int)ObjectDirection.LEFT:
                    MoveDirection = ObjectDirection.RIGHT;
                    break;
                default:
                    MoveDirection = ObjectDirection.LEFT;
                    break;
                }
                chargeAction();
            }
            break;
        }
    }

	/// <summary>
	/// Plays the charge clip for the current facing; the zero targets let speedControll bring the
	/// fairy to rest.
	/// </summary>
	private void chargeAction(){
        switch ((int)MoveDirection) {
        case (int)ObjectDirection.LEFT:
            mySS.setAnime(attackPreLId, 1, 0, 1.0f);
            break;
        default:
            mySS.setAnime(attackPreRId, 1, 0, 1.0f);
            break;
        }
        targetHSpd = 0.0f;
        targetVSpd = 0.0f;
        fz = (int)SLUSHSTEP.CHARGE;
	}

    /// <summary>
    /// Faces the target by x, keeping the facing when x is equal, and launches at speed 5 along the
    /// angle to targetPos. Example: a target 30 right and 40 above gives hSpeed 3 and vSpeed 4.
    /// Speeds and targets are set equal, and only slushSpeedControll changes them during SLUSH.
    /// </summary>
    private void slushAction() {
        if (targetPos.x > actionPosition.x) {
            MoveDirection = ObjectDirection.RIGHT;
            mySS.setAnime(attackRId, 1, 0, 1.0f);
        } else if (targetPos.x < actionPosition.x) {
            MoveDirection = ObjectDirection.LEFT;
            mySS.setAnime(attackLId, 1, 0, 1.0f);
        } else {
            switch ((int)MoveDirection) {
            case (int)ObjectDirection.LEFT:
                mySS.setAnime(attackLId, 1, 0, 1.0f);
                break;
            default:
                mySS.setAnime(attackRId, 1, 0, 1.0f);
                break;
            }
        }
        slushSpd = 5.0f;
        slushRad = Mathf.Atan2(targetPos.y - actionPosition.y, targetPos.x - actionPosition.x);
        vSpeed = targetVSpd = slushSpd * Mathf.Sin(slushRad);
        hSpeed = targetHSpd = slushSpd * Mathf.Cos(slushRad);
        slushAnimeEnd = false;
        slushBrake = false;
        fz = (int)SLUSHSTEP.SLUSH;
    }

    /// <summary>
    /// Picks the hit closest by squared distance. The starting bound of 6400 limits candidates to
    /// under 80 units, and only hits whose object has a GroundCharacter count.
    /// </summary>
    private void searchTarget() {
		HITBUFFER bf = sys.getHitDatas(HITELEMENT.ENEMY | HITELEMENT.HIT);
		float distance = 64.0f * 100.0f;
		float dx,dy,d;
		int enemyNo = -1;

		Vector2 target;
		for (int i = 0; i < bf.count; i++) {
			target = bf.data[i].hit.center;
			dx = target.x - actionPosition.x;
			dy = target.y - actionPosition.y;
			d = dy * dy + dx * dx;
			if (d < distance) {
				if (bf.data[i].go.GetComponent<GroundCharacter>() != null) {
					enemyNo = i;
					distance = d;
				}
			}
		}

		// A target in front is charged at once. One behind starts a turn with zero targets, and
		// the TURN step charges once the turn ends.
		if (enemyNo > -1) {
			targetPos = bf.data[enemyNo].hit.center;
			targetPos.z = actionPosition.z;

			switch ((int)MoveDirection) {
			case (int)ObjectDirection.LEFT:
				if (targetPos.x < actionPosition.x) {
					chargeAction();
				} else {
					startTurn();
					targetVSpd = targetHSpd = 0;
					fz = (int)SLUSHSTEP.TURN;
				}
				break;
			default:
				if (targetPos.x > actionPosition.x) {
					chargeAction();
				} else {
					startTurn();
					targetVSpd = targetHSpd = 0;
					fz = (int)SLUSHSTEP.TURN;
				}
				break;
			}
		}else if (fz == (int)SLUSHSTEP.SLUSH_END) {
			setPlayerTargetPosition();
			startWalk();
		}
    }

	/// <summary>
	/// Searching is skipped during boss battles, and a fairy in SLUSH_END then walks back to the
	/// player instead.
	/// </summary>
	public override bool groundBack() {
        switch (fz) {
        case (int)ACTIONSTEP.MOVE:
        case (int)ACTIONSTEP.WAIT:
            if (sys.getSysFlag(SYSTEMFLAG.BOSS_BATTLE) == 0) {
                searchTarget();
            }
            break;
        case (int)SLUSHSTEP.SLUSH_END:
            if (sys.getSysFlag(SYSTEMFLAG.BOSS_BATTLE) == 0) {
                searchTarget();
            } else {
                 setPlayerTargetPosition();
                startWalk();
            }
            break;
        }
        return true;
    }

    /// <summary>
    /// Fills hitbox from hit_flg bits: 0x70 picks the side, 0x08 and 0x80 pick the attack kind and
    /// damage, and 0x07 picks the element. Damage defaults to 1 and is replaced only for the two
    /// attack kinds. Example: 0x19 gives ENEMY, ATTACK | SUB_WEAPON with weapon damage, and
    /// ATK_FIRE.
    /// </summary>
    public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null) {
        hitbox.hit = hitRect;
        hitbox.go = gameObject;
        if (ss != null) {
            hitbox.weapon_id = ss.AttackSerialId;
        } else {
            hitbox.weapon_id = hitWeaponId;
        }

        hitbox.dmg = 1;

        int body;
        int weapon;
        // An ss with override set supplies its own powers, and a negative value falls back to the
        // fairy's own.
        if (ss != null && ss.isPowerOverRide()) {
            body = (ss.bodyAttackPower < 0) ? bodyAttackPower : ss.bodyAttackPower;
            weapon = (ss.weaponAttackPower < 0) ? weaponAttackPower : ss.weaponAttackPower;
        } else {
            body = bodyAttackPower;
            weapon = weaponAttackPower;
        }

        switch (hit_flg & 0x70) {
        case 0x00:
            hitbox.flag = HITELEMENT.PLAYER;
            break;
        case 0x10:
            hitbox.flag = HITELEMENT.ENEMY;
            break;
        case 0x20:
            hitbox.flag = HITELEMENT.ENEMY | HITELEMENT.TRAP_DAMAGE;
            break;
        // Any other side value leaves the flag empty before the kind bits are added.
        default:
            hitbox.flag = 0;
            break;
        }

        switch (hit_flg & 0x08) {
        case 0x00:
            switch (hit_flg & 0x80) {
            case 0x00:
                hitbox.flag |= HITELEMENT.ATTACK | HITELEMENT.MAIN_WEAPON;
                hitbox.dmg = body;
                break;
            case 0x80:
                hitbox.flag |= HITELEMENT.HIT;
                break;
            }
            break;
        case 0x08:
            switch (hit_flg & 0x80) {
            case 0x00:
                hitbox.flag |= HITELEMENT.ATTACK | HITELEMENT.SUB_WEAPON;
                hitbox.dmg = weapon;
                break;
            case 0x80:
                hitbox.flag |= HITELEMENT.DEFNSE | HITELEMENT.SUB_WEAPON;
                break;
            }
            break;
        }

        // Only the exact values 1, 2 and 4 are mapped; any other combination counts as normal.
        switch (hit_flg & 0x07) {
        case 0x01:
            hitbox.element = HITELEMENT.ATK_FIRE;
            break;
        case 0x02:
            hitbox.element = HITELEMENT.ATK_NORMAL;
            break;
        case 0x04:
            hitbox.element = HITELEMENT.ATK_THUNDER;
            break;
        default:
            hitbox.element = HITELEMENT.ATK_NORMAL;
            break;
        }
    }

}
