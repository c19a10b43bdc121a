/*
 * Runs a gun pod that copies its position from a joint on every call and shoots at the player.
 * setPodParameter gives it no contact damage, a start angle and a staggered first-shot delay.
 * startFightMode sets fz to 1. In that state the pod turns toward the player until count passes
 * interval, then fires one StraitEnemyBullet along its angle and waits for the shot animation.
 * startLaserMode, startLaserShot and endLaserMode route it through fz 3 to 5, which drive
 * subLaserBase. fz 1024 and 1025 make it fall and fade until it removes itself.
 */
using UnityEngine;

public class EchidnaPod : L2MobTask.GroundCharacter
{
	public LaserBaseScript			subLaserBase;
	
	public GameObject				podBeamPrefab;
	
	private L2MobTask.SpriteStudioContainer		mainSS;
	private int			waitId, shotId;
	
	private float		nowDeg, degSpd;
	
	private bool		hardMode;
	private int			shotPow;
	private float		shotSpd;
	
	private Echidna		parent;
	
	private GameObject			joint;
	private GameObject			shotJoint;
	
	int					count;
	int					interval;
	
	private bool		changeMode, laserMode;
	
	private float		maxDegSpd, addDegSpd;
	
	public EchidnaPod(){
	}
	
	protected override void recoverEnemyDamageColor(){
	}
	
	private void rotatePod(){
		Vector3		trg = pl.getPlayerPositon();
		Vector3		bps = shotJoint.transform.position;
		
		// The aim point is 12 units above the player, measured from the beam joint rather than the
		// pod centre.
		float	trgDeg = Mathf.Atan2( (trg.y + 12.0f) - bps.y , trg.x - bps.x ) * Mathf.Rad2Deg;

		rotatePod( trgDeg );
	}
	
	/// <summary>
	/// Turns with acceleration: degSpd changes by addDegSpd per call, clamped to plus or minus
	/// maxDegSpd. When the remaining gap is smaller than the step, nowDeg snaps onto the target and
	/// degSpd is zeroed.
	/// </summary>
	private void rotatePod( float targetDeg ){
		float	difdeg = targetDeg - nowDeg;
		
		// Wraps the gap into -180..180 so the pod turns the short way: going from 170 to -170
		// gives -340, which wraps to +20.
		difdeg  = difdeg < -180.0f ? difdeg + 360.0f : difdeg >  180.0f ? difdeg - 360.0f : difdeg;
		
		if ( difdeg < 0 ){
			degSpd -= addDegSpd;
			if ( degSpd < -maxDegSpd ){
				degSpd = -maxDegSpd;
			}
			
			// Both values are negative while closing in, so this is true when the gap is smaller
			// than the step. If degSpd is still positive from turning the other way, the pod keeps
			// drifting until the new acceleration reverses it.
			if ( difdeg > degSpd ){
				nowDeg = targetDeg;
				degSpd = 0;
			}
			else {
				nowDeg += degSpd;
				nowDeg  = nowDeg < -180.0f ? nowDeg + 360.0f : nowDeg >  180.0f ? nowDeg - 360.0f : nowDeg;
			}
		}
		else if ( difdeg > 0 ){
			degSpd += addDegSpd;
			if ( degSpd > maxDegSpd ){
				degSpd = maxDegSpd;
			}
			
			if ( difdeg < degSpd ){
				nowDeg = targetDeg;
				degSpd = 0;
			}
			else {
				nowDeg += degSpd;
				nowDeg  = nowDeg < -180.0f ? nowDeg + 360.0f : nowDeg >  180.0f ? nowDeg - 360.0f : nowDeg;
			}
		}
		
		base.gameObject.transform.rotation= Quaternion.AngleAxis( nowDeg, Vector3.forward );
	}
	
	public void	setPodSpeed( float body ){
		Speed = body;
		// At Speed 2, turning tops out at 6 degrees per call, accelerates by 1.5 per call, and
		// interval is 150.
		maxDegSpd = 3.0f * Speed;
		addDegSpd = maxDegSpd * 0.25f;
		
		interval = Mathf.RoundToInt( 300.0f / Speed );
	}
	
	public void	setPodParameter( int pow, float spd, float bodySpd, GameObject jnt, Echidna p, int offset, float startDeg ){
		hardMode = ( nowGameLevel >= p.hardModeDifficulty ) ? true : false;
		weaponAttackPower = bodyAttackPower = 0;		// 攻撃力なし
		Speed = bodySpd;
		
		shotPow = pow;
		shotSpd = spd;
		
		parent = p;
		joint = jnt;
		
		if ( startDeg < -180 ){
			startDeg += 360;
		}
		nowDeg = startDeg;
		degSpd = 0;
		maxDegSpd = 3.0f * Speed;
		addDegSpd = maxDegSpd * 0.25f;
		
		base.gameObject.transform.rotation= Quaternion.AngleAxis( nowDeg, Vector3.forward );
		
		mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mainSS.setColor( 1.0f, 1.0f, 1.0f, 1.0f );
		mainSS.setAnimeActive( true );
		mainSS.setAnime( waitId, 0, 0, Speed );
		
		interval = Mathf.RoundToInt( 300.0f / Speed );
		// A negative count staggers each pod's first shot by its offset. With interval 100 and
		// offset 2, count starts at -150 on hard and -50 otherwise.
		if ( hardMode == true ){
			count = -offset * Mathf.RoundToInt( interval * 0.75f );
		}
		else {
			count = -offset * Mathf.RoundToInt( interval * 0.25f );
		}
		
		// The laser is drawn at the scroll system's front z, expressed relative to the pod's own
		// z.
		float	psZ  = getL2Core().ScrollSystem.frontZPosition - base.transform.position.z;
		subLaserBase.setZOffset( psZ );
		
		fz = 0;
	}
	
	public void	setColor( float a, float r, float g, float b ){
		mainSS.setColor( a, r, g, b );
	}
	
	public void	startFightMode(){
		mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f, 0f, 0f, 0f );
		degSpd = 0;
		fz = 1;
		
		changeMode = false;
		laserMode = false;
	}
	
	public void	setDeadMode(){
		mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		fz = DeadSTANo;
	}
	
	public void	setChangeMode(){
		changeMode = true;
		// Pushing count back one interval gives a whole extra interval before the next shot once
		// normal aiming resumes.
		count -= interval;
	}
	
	public void	startLaserMode(){
		laserMode = true;
	}
	
	public void	startLaserShot(){
		fz = 4;
		// count is pushed back the same way, so the first regular shot after the laser comes late.
		count -= interval;
	}
	
	public void	endLaserMode(){
		fz = 1;
		subLaserBase.shotStop();
		laserMode = false;
	}
	
	public void	setTargetDeg( float deg ){
		rotatePod( deg );
	}
	
	public override bool	groundFirst(){
		// Follows the carrying joint in every state, including dead.
		actionPosition = joint.transform.position;
		
		int			fStax = fz;
		if ( fStax != 0 ){
			if ( fStax != 1 ){
				if ( fStax != 2 ){
					if ( fStax != 3 ){
						if ( fStax != 4 ){
							if ( fStax != 5 ){
								if ( fStax != 1024 ){
									if ( fStax != 1025 ){
									}
									else {
										// Fades alpha by 0.016 per call while raising all colour
										// channels by 0.032, up to 1.0, and removes the pod once
										// alpha is below zero.
										float	alp = mainSS.alpha;
										float	rd = mainSS.red;
										alp -= 0.016f;
										if ( alp < 0 ){
											taskDead();
											taskOut();
										}
										else {
											rd += 0.032f;
											if ( rd > 1.0f ){
												rd = 1.0f;
											}
											mainSS.setColor( alp, rd, rd, rd );
										}
									}
								}
								else {
									// 死亡モード起動
									mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
									mainSS.setAnime( waitId, 0, 0, Speed );
									++fz;
									locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
								}
							}
							else {
							}
						}
						else {
							// The laser starts once; fz 5 then does nothing until endLaserMode
							// returns the pod to 1.
							subLaserBase.shotStart();
							++fz;
						}
					}
					else {
					}
				}
				else {
					// When the shot animation ends, the pod goes back to aiming, or to fz 3 if
					// laser mode was requested meanwhile; fz 3 holds until startLaserShot.
					if ( mainSS.AnimeEndFlag == true ){
						mainSS.setAnime( waitId, 0, 0, Speed );
						if ( laserMode == true ){
							fz = 3;
						}
						else {
							fz = 1;
						}
					}
				}
			}
			else {
				// 待機中
				if ( changeMode == true ){
					// During a change the pod stops turning and count stays frozen.
					degSpd = 0;
				}
				else {
					if ( laserMode == true ){
						fz = 3;
					}
					else {
						++count;
						// count restarts at 0 after firing, so shots come every interval + 1
						// calls.
						if ( count > interval ){
							count = 0;
							++fz;
							
							// パターンの終了したので攻撃
							degSpd = 0;
							mainSS.setAnime( shotId, 1, 0, Speed );
							
							StraitEnemyBullet	bs = (Instantiate( podBeamPrefab, shotJoint.transform.position, Quaternion.identity) as GameObject).GetComponent<StraitEnemyBullet>();
							bs.initTask();
							// The bullet travels along the pod's current angle, converted to
							// radians.
							bs.setBulletParameter( shotPow, shotSpd, 1.0f, nowDeg * Mathf.Deg2Rad, "laser", true );
							
							playSE( 128, 1.0f, 0.9f );
						}
						else {
							rotatePod();
						}
					}
				}
			}
		}
		else {
		}
		
		return true;
	}
	public override bool	groundBack(){
		return true;
	}
	
	public override void	groundInit(){
		width  = 10.0f;
		height = 10.0f;
		
		gravity	= 0.125f;
		
		mainSS = SSContainers[ 0 ];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f, 0, 0, 0 );
		mainSS.setAnimeActive( false );
		
		waitId = mainSS.getAnimeIndexNo( "wait" );
		shotId = mainSS.getAnimeIndexNo( "shot" );
		
		shotJoint = mainSS.getPartsJointObject( "joint_beam" );
		
		nowHp = 1;
		
		pl = sys.getPlayer();
		
		subLaserBase.setLaserParameter( 10.0f, 16, true, base.gameObject );
		// Resets fz, speeds, modes and location mode so the pod starts idle.
		resetActionCharacter( true );
	}
	
	public override void resetActionCharacter( bool total_reset ){
		if ( total_reset == true ){
			nowHp = 1;
		}
		
		if ( nowHp > 0 ){
			if ( resetParameter() == true ){
				fz = 0;
				hSpeed = vSpeed = 0;
				changeMode = false;
				laserMode = false;

				locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.STAY;
			}
			else {
				taskOut();
			}
		}
		else {
			taskOut();
		}
	}
	
	public override void	Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		shotJoint = null;
		
		parent = null;
		joint = null;
		base.Final();
	}
}
