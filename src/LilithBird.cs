/*
 * A bird summoned by Lilith. setBirdParameter starts it 30 left of and 10 past the view's top-left
 * limits, and flies it at speed 2 toward waitPoint. In state 0 it brakes near the point, then
 * snaps onto it and calls birdOnCallback, and in state 1 it stays there. attackStart slows it down
 * and then aims it 10 above the player. Bird type 0 flies straight while accelerating. Other types
 * accelerate faster and then steer within 16 degrees of the first aim. Going past the view, a
 * shield hit, a kill or Lilith's death all call setFinishFlag, and the bird then fades out and
 * removes itself once its particles are gone.
 */
using UnityEngine;
using L2MobTask;

public class LilithBird : GroundCharacter {
	public L2Flag.L2FlagBoxEnd[] panishFlags1;
	public L2Flag.L2FlagBoxEnd[] panishFlags2;
	SpriteStudioContainer mainSS;
	bool finishFlag;
	Lilith lilith;
	int flyId;
	int waitId;
	int stayId;
	float moveSpd;
	float moveRad;
	bool crushed;
	int bmrCount;
	GameObject waitPoint;
	/// <summary>
	/// birdType is added to flyId, waitId and stayId, so each type's animations must sit at
	/// consecutive indices after the base ones.
	/// </summary>
	byte birdType;
	float baseRad;
	bool brakeMode;
	public override void groundInit() {
		gravity = 0.25f;
		// 0xff is an idle state that no case handles.
		fz = 0xff;
		width = height = 8.0f;
		setCenterHeightMode( HitPoint.CenterHeightMode.LOCATION_CENTER);
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor( 1.0f, 0f, 0f, 0f);
		flyId = mainSS.getAnimeIndexNo( "fly1");
		waitId = mainSS.getAnimeIndexNo( "wait");
		stayId = mainSS.getAnimeIndexNo( "stay");
	}
	public void setParent( Lilith ll, GameObject targetPoint) {
		lilith = ll;
		waitPoint = targetPoint;
	}

	public void setBirdParameter( byte birdtype, float spd, int pow) {
		eventActiveFlg  = 0;
		finishFlag = false;
		birdType = birdtype;
		Speed = spd;
		weaponAttackPower = bodyAttackPower = pow;
		locMode = preLocMode = LocationMode.X_1000;
		startPosition.x = myView.LimitLeft-30f;
		startPosition.y = myView.LimitTop+10f;
		actionPosition.x = startPosition.x;
		actionPosition.y = startPosition.y;
		nowHp = 1;
		mainSS.setAnimeActive(true);
		mainSS.setColor( 1f, 0f, 0f, 0f);
		mainSS.setAnime( flyId + birdType, 0, 0, 1.0f);
		fz = 0;
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		// The approach speed is fixed at 2 and does not use Speed.
		float rad = Mathf.Atan2( waitPoint.transform.position.y - actionPosition.y, waitPoint.transform.position.x - actionPosition.x);
		hSpeed = 2.0f * Mathf.Cos( rad);
		vSpeed = 2.0f * Mathf.Sin( rad);
		playSE( L2SoundManager.DEFINE.SHORT_ATTACK_1, 1.0f, 0.9f);
		brakeMode = false;
		// The player is cached here for the aiming in states 2 and 5.
		pl = sys.getPlayer();
	}

	/// <summary>
	/// Runs once per launch. birdOutCallBack fires only if the bird had not started attacking (fz
	/// below 2). The idle 0xff state is above 2, so it does not fire then.
	/// </summary>
	protected void setFinishFlag() {
		if( !finishFlag) {
			hSpeed = 0f;
			vSpeed = 0f;
			weaponAttackPower = 0;
			if( fz < 2) {
				lilith.birdOutCallBack();
			}
			fz = deadSta;
			for( int i = 0; i < ptclCnt; i ++) {
				mcParticles[i].Stop( true);
			}
			finishFlag = true;
		}
	}

	public override void resetActionCharacter(bool total_reset) {
		setFinishFlag();
		fz = 0xff;
		mainSS.setAnimeActive( false);
	}

	void stayWaitPoint() {
		actionPosition.x = waitPoint.transform.position.x;
		actionPosition.y = waitPoint.transform.position.y;
	}
	public void attackStart() {
		mainSS.setAnime( waitId + birdType, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
		hSpeed = 0.86f;
		vSpeed = 2.0f;
		fz = 2;
		playSE( L2SoundManager.DEFINE.SHORT_ATTACK_1, 1.0f, 0.9f);
	}

	public override bool groundFirst() {
		// Lilith's death overrides any state on every update and jumps straight to the fade.
		if( lilith.NowHitPoint < 1) {
			setFinishFlag();
			fz = 1025;
		}
		switch( fz) {
			case 0:
				float xx = waitPoint.transform.position.x - actionPosition.x;
				float yy = waitPoint.transform.position.y - actionPosition.y;
				// A squared distance below 5 means within about 2.24 units.
				if( xx * xx + yy * yy < 5.0f) {
					hSpeed = 0f;
					vSpeed = 0f;
					mainSS.setAnime( stayId + birdType, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
					lilith.birdOnCallback();
					stayWaitPoint();
					fz = 1;
				} else {
					// Within 20 horizontally, or past the point, hSpeed drops by 0.016 per frame
					// but never below 0.016, so the bird keeps creeping forward. Within 0.2, or
					// once past, x snaps to the point.
					if( xx < 20f) {
						if( xx < 0.2f) {
							hSpeed = 0f;
							actionPosition.x = waitPoint.transform.position.x;
						} else {
							hSpeed -= 0.016f;
							if( hSpeed < 0.016f) {
								hSpeed = 0.016f;
							}
						}
						if( !brakeMode) {
							brakeMode = true;
							mainSS.setAnime( waitId + birdType, (int)SpriteStudioContainer.LOOP.LOOP, 0, 1.0f);
						}
					}
					// This mirrors the horizontal braking for the vertical approach, where vSpeed
					// is negative: it rises toward a ceiling of -0.016 and y snaps within 0.2.
					if( yy > -20f) {
						if( yy > -0.2f) {
							vSpeed = 0f;
							actionPosition.y = waitPoint.transform.position.y;
						} else {
							vSpeed += 0.016f;
							if( vSpeed > -0.016f) {
								vSpeed = -0.016f;
							}
						}
						if( !brakeMode) {
							brakeMode = true;
							mainSS.setAnime( waitId + birdType, (int)SpriteStudioContainer.LOOP.LOOP, 0, 1.0f);
						}
					}
				}
				break;
			case 1:
				stayWaitPoint();
				break;
			case 2:
				// From attackStart, hSpeed 0.86 hits 0 after 4 frames and vSpeed 2 hits 0 after
				// 16. The turn is taken on the frame where both are zero.
				vSpeed -= 0.125f;
				if( vSpeed < 0.0f) {
					vSpeed = 0.0f;
				}
				hSpeed -= 0.25f;
				if( hSpeed < 0f) {
					hSpeed = 0f;
					if( vSpeed == 0f) {
						Vector3 v3 = pl.getPlayerPositon();
						float xoffset = v3.x - actionPosition.x;
						v3.y += 10f;
						moveRad = Mathf.Atan2( v3.y - actionPosition.y, xoffset);
						if( xoffset < 0) {
							xoffset *= -1f;
						}
					
						moveSpd = 0f;
						switch( birdType) {
						case 0:
							mainSS.setAnime( flyId + birdType, (int)SpriteStudioContainer.LOOP.LOOP, 0, 1.0f);
							fz = 3;
							break;
						default:
							mainSS.setAnime( flyId + birdType, (int)SpriteStudioContainer.LOOP.LOOP, 0, 1.0f);
							baseRad = moveRad;
							fz = 4;
							break;
						}
					
					}
			}
			break;
		case 3:
			// Only after the limit flag is set and hOver goes below -8, or vOver leaves -8..8,
			// does the bird finish. Until then it keeps accelerating.
			if( limitFlg != 0 ) {
				if( hOver < -8.0f || vOver < -8.0f || vOver > 8.0f) {
					setFinishFlag();
					fz = 1025;
				}
			} else {

				// Straight flight adds 0.05 per frame up to Speed, for example 60 frames to reach
				// Speed 3.
				moveSpd += 0.05f;
				if( moveSpd > Speed) {
					moveSpd = Speed;
				}
				hSpeed = moveSpd * Mathf.Cos( moveRad);
				vSpeed = moveSpd * Mathf.Sin( moveRad);
			}
			break;
		case 4:
			if( limitFlg != 0 ) {
				if( hOver < -8.0f || vOver < -8.0f || vOver > 8.0f) {
					setFinishFlag();
					fz = 1025;
				}
			} else {
				// This faster start adds 0.25 per frame. Reaching Speed moves to the steering
				// state.
				moveSpd += 0.25f;
				if( moveSpd > Speed) {
					moveSpd = Speed;
					fz++;
				}
				hSpeed = moveSpd * Mathf.Cos( moveRad);
				vSpeed = moveSpd * Mathf.Sin( moveRad);
			}
			break;
		case 5:
			if( limitFlg != 0 ) {
				if( hOver < -8.0f || vOver < -8.0f || vOver > 8.0f) {
					setFinishFlag();
					fz = 1025;
				}
			} else {
				Vector3 v3 = pl.getPlayerPositon();
				v3.y += 10f;
				float rad = Mathf.Atan2( v3.y - actionPosition.y, v3.x - actionPosition.x);
				float deg = rad - moveRad;
				// The difference is folded into -pi..pi so the bird turns the shorter way by a
				// fixed step each frame.
				deg = deg > Mathf.PI ? deg - 2.0f * Mathf.PI : deg < -Mathf.PI ? deg + 2.0f * Mathf.PI : deg;
				if( deg > 0f) {
					moveRad += 0.008726646f;
					// The heading is clamped to 16 degrees either side of baseRad, the angle
					// chosen at attack time.
					if( moveRad - baseRad > 16.0f * Mathf.Deg2Rad) {
						moveRad = baseRad + 16.0f * Mathf.Deg2Rad;
					}
				} else if( deg < 0f) {
					moveRad -= 0.008726646f;
					if( moveRad - baseRad < -16.0f * Mathf.Deg2Rad) {
						moveRad = baseRad - 16.0f * Mathf.Deg2Rad;
					}
				}
				hSpeed = moveSpd * Mathf.Cos( moveRad);
				vSpeed = moveSpd * Mathf.Sin( moveRad);
				
				
			}
			break;
		case 1024:
			// Each bird type sets its own effect flag list before the fade begins.
			switch( birdType) {
			case 0:
				sys.setEffectFlag( panishFlags1);
				break;
			default:
				sys.setEffectFlag( panishFlags2);
				break;
			}
			changeEnemyDamageColor();
			fz ++;
			break;
		case 1025:
			// Alpha falls by 0.08 per frame, about 13 frames from 1. After that the bird waits
			// until no particles remain before taskDead and taskOut.
			float alpha = mainSS.alpha - 0.08f;
			if( alpha < 0f) {
				int ptclActiveCnt = 0;
				for( int i = 0; i < ptclCnt; i ++) {
					if( mcParticles[i].isPlaying) {
						mcParticles[i].Stop( true);
					}
					ptclActiveCnt += mcParticles[i].particleCount;
				}
				if( ptclActiveCnt < 1) {
					taskDead();
					taskOut();
					return false;
				}
			} else {
				mainSS.setColor( alpha, mainSS.red, mainSS.green, mainSS.blue);
			}
			break;
		}
		return true;
	}
	public override bool groundBack() {
		if( somethingHit) {
			// A shield hit finishes the bird with crushed false. Damage that brings nowHp below 1
			// finishes it with crushed true.
			if( totalShield > 0) {
				setFinishFlag();
				crushed = false;
				return true;
			}
			if( totalDmg > 0 && nowHp < 1) {
				setFinishFlag();
				crushed = true;
				return true;
			}
		}
		return true;
	}

	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		lilith = null;
		waitPoint = null;
		base.Final();
	}
}
