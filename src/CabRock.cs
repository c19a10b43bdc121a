/*
 * Drives a thrown rock that flies in an arc, spins, bounces and then shatters. groundInit must run
 * first because it sets gravity and fetches the sprite container, and setRockParameter reads both
 * when it aims the rock at a point 16 units above the player and sets spin, speed and power. Each
 * frame groundFirst checks for leaving the view, a side wall, a roof below baseY, or a resting or
 * slow landing. Any of these runs the same crush step: sound, crush effect, stop moving, freeze
 * the animation, and jump fz to the drain phase. That phase waits for all particles to die out,
 * and then setFinisehdFlag hides the rock, so groundFirst returns false from then on.
 */
using UnityEngine;
using L2MobTask;

public class CabRock : GroundCharacter {


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別メンバ変数 */

	public enum RockType {
		Cabrakan,
		Zipacna
	};
	/// <summary>
	/// Selects the launch arc in setRockParameter: Cabrakan uses horizontal speed 2*Speed and
	/// halves the vertical term, Zipacna uses 2.2*Speed and quarters it.
	/// </summary>
	public RockType CabOrZip;
	/// <summary>
	/// Played on every crush path.
	/// </summary>
	public ParticleSystem crushEffect;
	private SpriteStudioContainer mySS;
	/// <summary>
	/// Set only by setFinisehdFlag; once true, groundFirst returns false every frame.
	/// </summary>
	private bool finished;

	/// <summary>
	/// deg is the sprite rotation in degrees and addDeg its per-frame step, which is -Speed; actCnt
	/// counts ground bounces.
	/// </summary>
	private float deg;
	private float addDeg;
	private int actCnt;

	/// <summary>
	/// Launch height plus 10; a roof contact counts only while the rock is below this.
	/// </summary>
	private float baseY;



	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから基底クラスでabstract（virtual）なメソッドのオーバーライド定義 */

	// 処理本体update後半（意識無共通ルーチン）
	public override bool groundBack() {
		// While an event runs, no death check is made.
		if( eventActiveFlg != 0) {
			return true;
		}
		// A contact only moves fz to deadSta while fz is still in its starting phase 0.
		if( fz == 0 && somethingHit && fz < deadSta) {
			fz = deadSta;
		}

		return true;
	}

	// 処理本体update前半（意識有共通ルーチン）
	public override bool groundFirst() {
		// A finished rock stays inert until re-initialised.
		if( finished) return false;
		switch( fz) {
		// Crush triggered from outside: stop, switch to FLY, play sound and effect, then advance
		// to the drain phase.
		case DeadSTANo:
			vSpeed = 0f;
			hSpeed = 0f;
			locMode = LocationMode.FLY;
			playSE( L2SoundManager.DEFINE.BOSS_CRASH, 0.85f, 1.15f);
			crushEffect.Play();
			fz++;
			mySS.setAnimeActive( false);
			return true;

		// Drain phase: stop every emitter and sum the live particles; only when none remain is the
		// rock finished, so the crush effect can play out.
		case DeadSTANo+1:
			int pc = 0;
			for( int i=0; i<ptclCnt; i++) {
				if( mcParticles[i].isPlaying) {
					mcParticles[i].Stop();
				}
				pc += mcParticles[i].particleCount;
			}
			if( pc < 1) {
				setFinisehdFlag();
			}
			return true;

		default:
			// Leaving the view crushes the rock where it is.
			if( !myView.isInView( actionPosition.x, actionPosition.y)) {
				playSE( L2SoundManager.DEFINE.BOSS_CRASH, 0.85f, 1.15f);
				crushEffect.Play();
				vSpeed = 0f;
				hSpeed = 0f;
				locMode = LocationMode.FLY;
				fz = deadSta+1;
				mySS.setAnimeActive( false);
				return true;
			}

			// Touching either side wall crushes it.
			if( ( collHitFlag & (COL_RIGHT_WALL | COL_LEFT_WALL)) != 0) {
				playSE( L2SoundManager.DEFINE.BOSS_CRASH, 0.85f, 1.15f);
				crushEffect.Play();
				vSpeed = 0f;
				hSpeed = 0f;
				locMode = LocationMode.FLY;
				mySS.setAnimeActive( false);
				fz = deadSta+1;
				return true;
			}
			// While rising, a roof hit reverses and damps vSpeed, e.g. 4 becomes -3; a roof hit
			// while falling or still crushes it.
			if( ( ( collHitFlag & COL_ROOF) != 0) && ( actionPosition.y < baseY)) {
				if( vSpeed > 0f) {
					vSpeed *= -0.75f;
				} else {
					playSE( L2SoundManager.DEFINE.BOSS_CRASH, 0.85f, 1.15f);
					crushEffect.Play();
					vSpeed = 0f;
					hSpeed = 0f;
					locMode = LocationMode.FLY;
					mySS.setAnimeActive( false);
					fz = deadSta+1;
					return true;
				}
			}

			// If both preLocMode and locMode are GROUND, the rock is treated as resting and
			// crushes.
			switch( preLocMode) {
			case LocationMode.GROUND:
				switch( locMode) {
				case LocationMode.GROUND:
					// Sound goes through seManager directly and its handle is released from this
					// object right after.
					int seNo = getL2Core().seManager.playSE(this.gameObject, L2SoundManager.DEFINE.BOSS_CRASH, 0.85f, 1.15f);
					getL2Core().seManager.releaseGameObjectFromPlayer( seNo);
					crushEffect.Play();
					vSpeed = 0f;
					hSpeed = 0f;
					locMode = LocationMode.FLY;
					mySS.setAnimeActive( false);
					fz = deadSta+1;
					break;
				}
				break;

			default:
				switch( locMode) {
				// Just landed: spin jumps by 30 steps, vSpeed is reversed and scaled by 0.75, and
				// landing dust plays.
				case LocationMode.GROUND:
					deg += 30*addDeg;
					// Values above 360 are pulled back by one full turn.
					deg = (deg>360)?deg-360:deg;
					vSpeed = vSpeed * -0.75f;
					if( landingParticle != null) {
						landingParticle.Play();
					}
					// After the first bounce, a weak rebound crushes the rock, e.g. landing at
					// -0.2 gives 0.15 < 0.2. Otherwise it plays a ground sound, falls again and
					// counts the bounce.
					if( actCnt > 0 && vSpeed < 0.2f) {
						int seNo2 = getL2Core().seManager.playSE(this.gameObject, L2SoundManager.DEFINE.BOSS_CRASH, 0.85f, 1.15f);
						getL2Core().seManager.releaseGameObjectFromPlayer( seNo2);
						vSpeed = 0f;
						hSpeed = 0f;
						locMode = LocationMode.FLY;
						mySS.setAnimeActive( false);
						fz = deadSta+1;
						crushEffect.Play();
					} else {
						int seNo3 = getL2Core().seManager.playSE(this.gameObject, L2SoundManager.DEFINE.GROUND, 0.85f, 1.15f);
						getL2Core().seManager.releaseGameObjectFromPlayer( seNo3);
						locMode = LocationMode.FALL;
						actCnt++;
					}
					break;

				default:
					// THREWFALL becomes FALL once vertical speed turns negative.
					if( locMode == LocationMode.THREWFALL && vSpeed < 0f) {
						locMode = LocationMode.FALL;
					}
					// Normal airborne spin step.
					deg += addDeg;
					deg = (deg>360)?deg-360:deg;
					break;
				}
				break;
			}
			break;
		}

		// Rotation is applied on every path that does not return early.
		mySS.MyObject.transform.localRotation = Quaternion.AngleAxis( deg, Vector3.back);

		return true;
	}

	// 初期配置時処理
	public override void groundInit() {
		// Gravity set here is read by setRockParameter's launch formula.
		gravity = 0.25f;
		height = 10f;
		width = 10f;

		mySS = SSContainers[0];
		mySS.initSSData();


		// OUTOFGROUND is kept until the location logic changes it.
		preLocMode = locMode = MoveCharacterBase.LocationMode.OUTOFGROUND;
		fz = 0;
		finished = false;

		mySS.setAnimeActive( true);
		mySS.setAnime( mySS.getAnimeIndexNo( "rock"), 0, 0, Speed);
	}

	/// <summary>
	/// Sets horizontal speed by direction, then vSpeed = ((tmpVec/tmpSpd)/2)*gravity. With the
	/// player 100 units ahead and Speed 1, a Cabrakan gets tmpSpd 2 and vSpeed 100/2/2*0.25 = 6.25.
	/// A target behind gives a negative tmpVec and so a downward launch.
	/// </summary>
	public void setRockParameter( ObjectDirection direction, float speed, int power) {
		// Only the x of this target point is used.
		Vector3 pos = sys.getPlayer().gameObject.transform.position;
		pos.y += 16;
		MoveDirection = direction;
		Speed = speed;
		weaponAttackPower = bodyAttackPower = power;

		deg = 0;
		addDeg = -1f*Speed;
		actCnt = 0;

		switch( CabOrZip) {
		case RockType.Cabrakan: {
				float tmpSpd = 2f*Speed;
				float tmpVec;
				switch( MoveDirection) {
				case ObjectDirection.LEFT:
						tmpVec = actionPosition.x - pos.x;
						hSpeed = -tmpSpd;
						break;
				default:
					// Facing right mirrors the sprite horizontally.
					mySS.MyObject.transform.localScale = new Vector3( -1f, 1f, 1f);
					tmpVec = pos.x - actionPosition.x;
					hSpeed = tmpSpd;
					break;
				}
				vSpeed = tmpVec/tmpSpd/2*gravity;
			}
			break;
		case RockType.Zipacna: {
				float tmpSpd = 2.2f*Speed;
				float tmpVec;
				switch( MoveDirection) {
				case ObjectDirection.LEFT:
						tmpVec = actionPosition.x - pos.x;
						hSpeed = -tmpSpd;
						break;
				default:
					mySS.MyObject.transform.localScale = new Vector3( -1f, 1f, 1f);
					tmpVec = pos.x - actionPosition.x;
					hSpeed = tmpSpd;
					break;
				}
				// Zipacna: same distance and Speed 1 give 100/2.2/4*0.25, about 2.84.
				vSpeed = tmpVec/tmpSpd/4*gravity;
			}
			break;
		}
		if( jumpParticle != null) {
			jumpParticle.Play();
		}

		setCenterHeightMode( 1);
		// Taken after launch so roof checks use the launch height.
		baseY = actionPosition.y + 10f;
	}

	public override void stopTask( bool stop) {
		base.stopTask( stop);
	}

	// シーン上でインスタンス化されているがリスタート前で待機時処理
	public override void resetActionCharacter(bool total_reset) {
		// Any reset finishes the rock at once, whatever total_reset is.
		setFinisehdFlag();
	}

	/// <summary>
	/// Hides the sprite, stops, clears and deactivates every particle, then sets finished; the fz
	/// value of 1 is never read because finished short-circuits groundFirst.
	/// </summary>
	private void setFinisehdFlag() {
		fz = 1;
		mySS.stopAnime();
		mySS.setForceHide( true);
		for( int i=0; i<ptclCnt; i++) {
			mcParticles[i].Stop( true);
			mcParticles[i].Clear( true);
			particlesActiveFlg[i].forceSetActiveFlag( false);
			particlesActiveFlg[i].setActiveFalse();
		}
		finished = true;
	}

	// 後始末処理
	public override void Final() {
		// Drops the container reference before base cleanup.
		mySS = null;
		base.Final();
	}
}
