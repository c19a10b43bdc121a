/*
 * LindwormAttackBase fixes setBulletParameter as the common entry point for Lindworm's attacks.
 * LindwormFire circles centerPos at radius 10, turning 12 degrees per update, and plays
 * "fireStart" and then "fire". Once the Lindworm's state exceeds 4, it is launched along its
 * current angle at 3 times Speed. It ends on any hit, on overshooting a wall by more than 10, or
 * on the parent's death. After finishing, groundFirst keeps it alive only until its particles are
 * gone.
 */
using UnityEngine;
using L2MobTask;

public abstract class LindwormAttackBase : GroundCharacter {
	public abstract void setBulletParameter( ObjectDirection direction, Vector3 pos, int atk, float spd, Lindworm parent);
}

public class LindwormFire : LindwormAttackBase {
	bool finishFlag;
	SpriteStudioContainer mainSS;
	Lindworm lindworm;
	float addRad;
	float nowRad;
	Vector3 centerPos;
	public override void groundInit() {
		finishFlag = false;
		height = 7.0f;
		width = 7.0f;
		setCenterHeightMode( HitPoint.CenterHeightMode.LOCATION_CENTER);
		Weight = 5;
		gravity = 0.25f;
	}

	/// <summary>
	/// This hides the sprite and stops, clears and deactivates every particle system. groundFirst
	/// then waits for the remaining particle count to reach zero.
	/// </summary>
	void setFinishFlag() {
		finishFlag = true;
		mainSS.setAnimeActive(false);
		for( int i = 0; i < ptclCnt; i ++) {
			mcParticles[i].Stop( true);
			mcParticles[i].Clear();
			particlesActiveFlg[i].forceSetActiveFlag( false);
			particlesActiveFlg[i].setActiveFalse();
		}
	}
	public override void setBulletParameter( ObjectDirection direction, Vector3 pos, int atk, float spd, Lindworm parent) {
		MoveDirection = direction;
		weaponAttackPower = bodyAttackPower = atk;
		Speed = spd;
		lindworm = parent;
		centerPos.x = pos.x;
		centerPos.y = pos.y;
		centerPos.z = pos.z;
		hSpeed = 0f;
		vSpeed = 0f;
		locMode = preLocMode = LocationMode.X_1000;
		// The fire is drawn at the scroll front plane, moved 0.1 further forward.
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - transform.position.z - 0.1f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor( 1.0f, 0f, 0f, 0f);
		mainSS.setAnimeActive(true);
		mainSS.setAnime( mainSS.getAnimeIndexNo( "fireStart"),(int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
		switch( MoveDirection) {
		case ObjectDirection.LEFT:
			// LEFT turns the angle up by 12 degrees per update and any other direction turns it
			// down. Because of this, fireRotation wraps only on the side the angle moves toward.
			addRad = 12f * Mathf.Deg2Rad;
			break;
		default:
			addRad = -12f * Mathf.Deg2Rad;
			break;
		}
		// actionPosition must already be set before this call. The first rotation moves the fire
		// onto the radius-10 circle at this angle plus one step.
		nowRad = Mathf.Atan2( actionPosition.y - centerPos.y, actionPosition.x - centerPos.x);
		fz = 0;
	}

	public override void resetActionCharacter( bool total_reset) {
		setFinishFlag();
	}

	void fireRotation() {
		nowRad += addRad;
		switch( MoveDirection) {
		case ObjectDirection.LEFT:
			nowRad = nowRad > Mathf.PI ? nowRad - 2.0f * Mathf.PI : nowRad;
			break;
		default:
			nowRad = nowRad < -Mathf.PI ? nowRad + 2.0f * Mathf.PI : nowRad;
			break;
		}
		actionPosition.x = centerPos.x + 10.0f * Mathf.Cos( nowRad);
		actionPosition.y = centerPos.y + 10.0f * Mathf.Sin( nowRad);
		
	}

	public override bool groundFirst() {
		// Incrementing fz after taskDead keeps it from being called again on later updates.
		if( fz == deadSta) {
			taskDead();
			fz ++;
		}
		if( finishFlag) {
			int activePtclCnt = 0;
			for( int i = 0; i < ptclCnt; i ++) {
				if( mcParticles[i].isPlaying) {
					mcParticles[i].Stop();
				}
				activePtclCnt += mcParticles[i].particleCount;
			}
			if( activePtclCnt < 1) {
				return false;
			}
			return true;
		}
		//壁で消す処理
		if( hSpeed < 0f && (limitFlg & V_LIMIT_RIGHT) != 0) {
			if( hOver > 10f) {
				setFinishFlag();
			}
		} else if( hSpeed > 0f && (limitFlg & V_LIMIT_LEFT) != 0) {
			if( hOver < -10f) {
				setFinishFlag();
			}
		}
		if( vSpeed < 0f && (limitFlg & V_LIMIT_UP) != 0) {
			if( vOver > 10f) {
				setFinishFlag();
			}
		} else if( vSpeed > 0f && (limitFlg & V_LIMIT_DOWN) != 0) {
			if( vOver < -10f) {
				setFinishFlag();
			}
		}
		switch( fz) {
		case 0:
			fireRotation();
			if( mainSS.AnimeEndFlag) {
				mainSS.setAnime( mainSS.getAnimeIndexNo( "fire"), (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
				fz = 1;
			}
			if( lindworm.NowHitPoint < 1) {
				taskDead();
				setFinishFlag();
			}
			break;
		case 1:
			fireRotation();
			if( lindworm.NowHitPoint < 1) {
				taskDead();
			} else if( lindworm.getNowSta() > 4) {
				fz = 2;
				playSE( 9, 1.0f, 1.0f);
				// For example, Speed 1 at angle pi with a non-LEFT direction gives hSpeed -3,
				// which is flipped to 3 so the fire always heads in its direction.
				hSpeed = 3.0f * Speed * Mathf.Cos( nowRad);
				vSpeed = 3.0f * Speed * Mathf.Sin( nowRad);
				switch( MoveDirection) {
				case ObjectDirection.LEFT:
					if( hSpeed > 0f) {
						hSpeed *= -1f;
					}
					break;
				default:
					if( hSpeed < 0f) {
						hSpeed *= -1f;
					}
					break;
				}
			}
			break;
		default:
			break;
		}
		return true;
	}

	public override bool groundBack() {
		// Once finished, further hits are ignored.
		if( finishFlag) return true;
		if( somethingHit) {
			fz = deadSta;
			setFinishFlag();
		}
		return true;
	}

	public override void Final() {
		// mainSS is only assigned in setBulletParameter, so it can still be null here.
		if( mainSS != null) {
			mainSS.destroyColorBlend();
			mainSS = null;
		}
		base.Final();
	}
}
