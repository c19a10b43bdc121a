/*
 * One segment of a pooled laser. shotStart places it at the base, stores a target velocity from
 * the angle and speed, and sets state 11. The next groundFirst applies that velocity and moves to
 * state 1. Flight ends in one of three ways: a collision flag in colHitMode, drifting beyond its
 * own size past the limits, or a guard hit (state 2). Later states stop the effects and wait for
 * every particle to die before returning to 0, which isPartActive reports as free.
 */
using UnityEngine;
using L2MobTask;

public class LaserPartScript : GroundCharacter {

	public string animeLabel;
	[Space]
	public bool colHitMode;
	public float colHitWidth;
	public float colHitHeight;
	public ParticleSystem colHitParticle;

	LaserBaseScript parent;
	SpriteStudioContainer mainSS;
	int attackPower;
	float attackSpeed;
	bool rotMode;
	int animeId;

	float targetV;
	float targetH;

	public void setBaseObject( LaserBaseScript laserbase) {
		parent = laserbase;
	}

	public void setZOffset( float zoffset) {
		zDrawOffset = zoffset;
	}

    public void setShotParameter(float speed, int power, bool rotateOn) {
		attackPower = power;
		attackSpeed = speed;
		rotMode = rotateOn;
		bodyAttackPower = weaponAttackPower = power;
	}

	public void shotStart(float shotDeg) {
		actionPosition = parent.getActionPosition();
		fz = 11;
		// nowHp 1 marks the part as live. A reset drops it back to 0.
		nowHp = 1;
		mainSS.setAnimeActive( true);
		mainSS.setAnime( animeId, (int)SpriteStudioContainer.LOOP.LOOP, 0, 1.0f);
		// The angle is folded into -180..180 with a single step, for example 350 becomes -10. The
		// same value is used for the optional sprite rotation.
		shotDeg = shotDeg > 180 ? shotDeg - 360f : shotDeg < -180f ? shotDeg + 360f : shotDeg;
		float rad = shotDeg * Mathf.Deg2Rad;
		// For example, speed 3 at 0 degrees gives targetH 3 and targetV 0.
		targetH = attackSpeed * Mathf.Cos( rad);
		targetV = attackSpeed * Mathf.Sin( rad);
		// Speeds stay zero in the launch frame and are only applied when state 11 is handled.
		hSpeed = 0f;
		vSpeed = 0f;
		if( rotMode) {
			gameObject.transform.rotation = Quaternion.AngleAxis( shotDeg, Vector3.forward);
		}
	}
	public override bool groundBack() {
		if( fz == 1 || fz == 11) {
			// A guard hit in flight, or on the launch frame, sends the part to the stop-effects
			// state.
			if( totalGuard > 0) {
				fz = 2;
			}
		}
		return true;
	}

	/// <summary>
	/// With efx true the part goes to state 3, stops every particle system except colHitParticle
	/// and plays that one. With efx false it goes straight to 0 and clears all particles at once.
	/// </summary>
	public void resetPart( bool efx = true) {
		if( efx) {
			fz = 3;
			for( int i = 0; i < ptclCnt; i ++) {
				if( mcParticles[i] != colHitParticle) {
					mcParticles[i].Stop();
				}
			}
			if( colHitParticle != null) {
				colHitParticle.Play();
			}
		} else {
			fz = 0;
			for( int i = 0; i < ptclCnt; i ++) {
				mcParticles[i].Stop( true);
				mcParticles[i].Clear( true);
			}
		}
		hSpeed = 0f;
		vSpeed = 0f;
		mainSS.setAnimeActive(false);
		actionPosition = parent.getActionPosition();
	}

	public override bool groundFirst() {
		switch( fz) {
		case 0:break;
		case 11:
			fz = 1;
			hSpeed = targetH;
			vSpeed = targetV;
			break;
		case 1:
			if( colHitMode && collHitFlag != 0) {
				resetPart();
			} else {
				// hOver and vOver are compared against the part's width and height. These are the
				// colHit sizes in colHitMode and 10 otherwise.
				if( hOver < -width || hOver > width || vOver < -height || vOver > height) {
					resetPart();
				}
			}
			break;
		case 2:
			mainSS.setAnimeActive(false);
			for( int i = 0; i < ptclCnt; i ++) {
				mcParticles[i].Stop();
			} 
			fz ++;
			break;
		default:
			// In state 3 and above, any still-playing system is stopped. The part becomes free
			// only once the live particle count summed over all systems reaches zero.
			int ptclActiveCnt = 0;
			for( int i = 0; i < ptclCnt; i ++) {
				if( mcParticles[i].isPlaying) {
					mcParticles[i].Stop( true);
				}
				ptclActiveCnt += mcParticles[i].particleCount;
			}
			if( ptclActiveCnt < 1) {
				fz = 0;
			}
			break;
		}
		return true;
	}
	public bool isPartActive() {
		return ( fz == 0);
	}

	public override void Hit() {
		// Hit totals are cleared on every call. base.Hit then only runs in flight state 1, so hits
		// in other states are discarded.
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;

		if( fz != 1) return;
	 	base.Hit();
		
	}

	public override void groundInit() {
		// colHitMode selects the bullet location mode and the configured hit size. Otherwise the
		// part uses a fixed 10 by 10 box in X_1000 mode.
		if( colHitMode) {
			width = colHitWidth;
			height = colHitHeight;
			preLocMode = MoveCharacterBase.LocationMode.LOCBULLET;
			locMode = MoveCharacterBase.LocationMode.LOCBULLET;
		} else {
			width = 10f;
			height = 10f;
			preLocMode = MoveCharacterBase.LocationMode.X_1000;
			locMode = MoveCharacterBase.LocationMode.X_1000;
		}
		gravity = 0f;
		setCenterHeightMode( HitPoint.CenterHeightMode.LOCATION_CENTER);
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setAnimeActive(false);
		animeId = mainSS.getAnimeIndexNo( animeLabel);
	}
	public override void resetActionCharacter( bool total_reset) {
		hSpeed = 0f;
		vSpeed = 0f;
		fz = 0;
		nowHp = 0;
		mainSS.setAnimeActive( false);
	}
}
