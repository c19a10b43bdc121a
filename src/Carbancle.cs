/*
 * Runs a ground enemy as a frame-driven state machine kept in fz. It walks and turns at walls and
 * floor edges. When the player comes within sight range, it hops away from its facing direction,
 * pauses, then charges. Without hyperMode it fires one bullet with a recoil hop; with hyperMode it
 * holds a DeathBeamScript beam until the player leaves sight. groundInit caches both SpriteStudio
 * containers and their animation indices, and resetActionCharacter scales stats by difficulty and
 * starts walking. groundFirst advances states from locMode and preLocMode, and groundBack moves fz
 * to deadSta once HP is gone.
 */
using UnityEngine;
using L2MobTask;

public class Carbancle : GroundCharacter
{
	[Tooltip("ハイパーカーバンクルでチャージエフェクトが異なる場合はこれも変わります。")]
	public GameObject efxObj;
	[Tooltip("ハイパーカーバンクルの際はPrefabが変わります。")]
	public GameObject bltObj;
	[Tooltip("チェックを入れるとハイパーカーバンクルの処理になります。")]
	public bool hyperMode;
	//	Animation Unit ID
	private int anm_deadL, anm_deadR;
	private int anm_jumpStartL, anm_jumpStartR;
	private int anm_jumpL, anm_jumpR;
	private int anm_landL, anm_landR;
	private int anm_chargeL, anm_chargeR;
	private int anm_shotL, anm_shotR;
	private int anm_downL, anm_downR;
	private int anm_wakeupL, anm_wakeupR;
	private int anm_turnL, anm_turnR;
	private int anm_walkL, anm_walkR;
	private int anm_fallL, anm_fallR;
	private int anm_beamL, anm_beamR;
	private int anm_beamLoopL, anm_beamLoopR;
	private int anm_efxL, anm_efxR;

	//	SpriteStudio ID
	private SpriteStudioContainer mySS;
	private SpriteStudioContainer myEfxSS;

	/// <summary>
	/// Frame countdown for the sleep, landing and charge pauses. Several steps first store a sound
	/// handle here only to pass it to releaseGameObjectFromPlayer, then overwrite it with the
	/// countdown.
	/// </summary>
	private int actionCounter;
	private float walkSpeed;
	private float jumpSpeed;
	private float jumpStartY;

	/// <summary>
	/// Set only in hyperMode. It is stopped and cleared on death, when the enemy leaves the ground,
	/// and when the player leaves sight.
	/// </summary>
	private DeathBeamScript deathBeam;

	public int BaseBulletPower = 2;
	public float BaseBulletSpeed = 1.0f;
	public int HardestBulletPower = -1;
	public float HardestBulletSpeed = -1.0f;

	/// <summary>
	/// Difficulty-adjusted copies of the Base and Hardest values, recomputed in resetParameter and
	/// passed to each bullet.
	/// </summary>
	private int BulletPower = 2;
	private float BulletSpeed = 1.0f;

	/// <summary>
	/// Values of fz. STA_ATTACK, STA_SHOT and STA_COOL_DOWN do nothing in groundFirst, so STA_SHOT
	/// is left only through the locMode branches.
	/// </summary>
	private const int STA_SLEEP = 0;
	private const int STA_WALK = 1;
	private const int STA_TURN = 2;
	private const int STA_SPECIAL = 3;
	private const int STA_ATTACK = 4;
	private const int STA_WORK = 5;
	private const int STA_CHARGE = 6;
	private const int STA_SHOT = 7;
	private const int STA_COOL_DOWN = 8;
	private const int STA_COOL_DOWN_LOOP = 100;
	private const int STA_COOL_DOWN_FIN = 101;
	
	/// <summary>
	/// Bullet stats are recomputed only when the base reset succeeds; the result tells
	/// resetActionCharacter whether to finish the reset.
	/// </summary>
	protected override bool resetParameter()
	{
		if (base.resetParameter()) {
			BulletPower = getLevelModValue (BaseBulletPower, HardestBulletPower);
			BulletSpeed = getLevelModValue (BaseBulletSpeed, HardestBulletSpeed);
			return true;
		}
		return false;
	}

	public override void resetActionCharacter (bool total_reset)
	{
		// A total reset restores the single hit point; otherwise an enemy with no HP is removed,
		// and a failed resetParameter leaves it unchanged.
		if (total_reset) {
			nowHp = 1;
		}
		if (nowHp > 0) {
			if (resetParameter ()) {
				// Both speeds scale with Speed: at Speed 1.0, walking uses hSpeed 0.5 and the hop
				// uses 0.6.
				walkSpeed = 0.5f * Speed;
				jumpSpeed = 0.6f * Speed;
				mySS.setAnimeActive( true );
				mySS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
				preLocMode = LocationMode.GROUND;
				MoveDirection = InitDirection;
				groundReset ();
				hSpeed = 0;
				vSpeed = 0;
				// The effect overlay stays hidden until STA_WORK starts a charge.
				myEfxSS.stopAnime();
				myEfxSS.setAnimeActive( false );
				startWalking ();
			}
		} else {
			taskOut ();
		}
	}

	/// <summary>
	/// Called once from groundInit after both containers are assigned. It resolves every animation
	/// index by name, puts both containers in additive color blending, and offsets myEfxSS by -0.1
	/// on Z.
	/// </summary>
	private void initCurbancle()
	{
		myEfxSS.setZOffset( -0.1f );

		anm_deadL = mySS.getAnimeIndexNo( "deadL" );
		anm_deadR = mySS.getAnimeIndexNo( "deadR" );
		anm_jumpStartL = mySS.getAnimeIndexNo( "jumpStartL" );
		anm_jumpStartR = mySS.getAnimeIndexNo( "jumpStartR" );
		anm_jumpL = mySS.getAnimeIndexNo( "jumpL" );
		anm_jumpR = mySS.getAnimeIndexNo( "jumpR" );
		anm_landL = mySS.getAnimeIndexNo( "landL" );
		anm_landR = mySS.getAnimeIndexNo( "landR" );
		anm_chargeL = mySS.getAnimeIndexNo( "saveL_loop" );
		anm_chargeR = mySS.getAnimeIndexNo( "saveR_loop" );
		anm_shotL = mySS.getAnimeIndexNo( "shotL" );
		anm_shotR = mySS.getAnimeIndexNo( "shotR" );
		anm_downL = mySS.getAnimeIndexNo( "downL" );
		anm_downR = mySS.getAnimeIndexNo( "downR" );
		anm_wakeupL = mySS.getAnimeIndexNo( "wakeL" );
		anm_wakeupR = mySS.getAnimeIndexNo( "wakeR" );
		anm_turnL = mySS.getAnimeIndexNo( "turnL" );
		anm_turnR = mySS.getAnimeIndexNo( "turnR" );
		anm_walkL = mySS.getAnimeIndexNo( "walkL_loop" );
		anm_walkR = mySS.getAnimeIndexNo( "walkR_loop" );
		anm_fallL = mySS.getAnimeIndexNo( "fallL" );
		anm_fallR = mySS.getAnimeIndexNo( "fallR" );
		anm_beamL = mySS.getAnimeIndexNo( "beamL" );
		anm_beamR = mySS.getAnimeIndexNo( "beamR" );
		anm_beamLoopL = mySS.getAnimeIndexNo( "beamloopL" );
		anm_beamLoopR = mySS.getAnimeIndexNo( "beamloopR" );
		
		anm_efxL = myEfxSS.getAnimeIndexNo( "saveL_loop" );
		anm_efxR = myEfxSS.getAnimeIndexNo( "saveR_loop" );

		mySS.startColorBlend();
		mySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );

		myEfxSS.startColorBlend();
		myEfxSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		myEfxSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );

		deathBeam = null;

	}
	
	/// <summary>
	/// Starts the looping walk animation and sets the signed horizontal speed: negative for LEFT,
	/// positive for RIGHT.
	/// </summary>
	private void startWalking()
	{
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			mySS.setAnime( anm_walkL, 0, 0, Speed );
			hSpeed = -1.0f *walkSpeed;
			break;
		case ObjectDirection.RIGHT:
			mySS.setAnime( anm_walkR, 0, 0, Speed );
			hSpeed = walkSpeed;
			break;
		}
		fz = STA_WALK;
	}

	/// <summary>
	/// Flips MoveDirection at once and stops horizontal motion. The old direction's turn animation
	/// plays, and STA_TURN starts walking the new way when it ends.
	/// </summary>
	private void startTurn()
	{
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			mySS.setAnime( anm_turnL, 1, 0, Speed );
			hSpeed = 0;
			MoveDirection = ObjectDirection.RIGHT;
			break;
		case ObjectDirection.RIGHT:
			mySS.setAnime( anm_turnR, 1, 0, Speed );
			hSpeed = 0;
			MoveDirection = ObjectDirection.LEFT;
			break;
		}
		mySS.pauseAnime( false );
		fz = STA_TURN;
	}
	
	/// <summary>
	/// Sets a 20-wide, 16-high hitbox and gravity. The containers must be assigned before
	/// initCurbancle uses them.
	/// </summary>
	public override void groundInit()
	{
		height = 16;
		width = 20;
		gravity = 0.125f;
		nowHp = 1;
		preLocMode = LocationMode.GROUND;

		pl = sys.getPlayer ();
		mySS = this.SSContainers[ 0 ];
		myEfxSS = this.SSContainers[ 1 ];
		initCurbancle();
	}

	/// <summary>
	/// Per-frame update. It handles removal on overlap, then the one-time death step, then branches
	/// on locMode and preLocMode, so that landing or leaving the ground can override fz.
	/// </summary>
	public override bool groundFirst ()
	{
		float terrainHeight;
		if ((limitFlg & 4) == 4) {
			//	POLインスタンスがかすめたときの消滅処理
			if( vOver > height ){
				taskOut();
				return true;
			}
		}
		// Runs once: fz++ moves past DeadSTANo so later frames return at the next check, and any
		// beam is stopped before the death animation starts.
		if (fz == DeadSTANo) {
			taskDead ();
			fz++;
			changeEnemyDamageColor();
			if( deathBeam != null ){
				deathBeam.stopDeathBeam();
				deathBeam = null;
			}
			if (locMode == LocationMode.GROUND) {
				hSpeed = 0;
				if (fz == 0) {
					return true;
				}
			} else {
				locMode = LocationMode.FALL;
			}

			switch( MoveDirection ){
			case ObjectDirection.LEFT:
				myEfxSS.setAnimeActive( false );
				mySS.setAnime( anm_deadL, 1, 0, Speed );
				break;
			case ObjectDirection.RIGHT:
				myEfxSS.setAnimeActive( false );
				mySS.setAnime( anm_deadR, 1, 0, Speed );
				break;
			}
			return true;
		}
		if (fz > DeadSTANo) {
			return true;
		}
		switch (locMode) {
		case LocationMode.GROUND:
			vSpeed = 0;
			switch( preLocMode ){
			case LocationMode.GROUND:
				switch( fz ){
				case STA_SLEEP:
					// Counts down the knock-down pause, then plays the wake-up animation once.
					// STA_TURN resumes walking when it ends, without flipping direction.
					actionCounter--;
					if( actionCounter < 0 ){
						switch( MoveDirection ){
						case ObjectDirection.LEFT:
							mySS.setAnime( anm_wakeupL, 1, 0, Speed );
							break;
						case ObjectDirection.RIGHT:
							mySS.setAnime( anm_wakeupR, 1, 0, Speed );
							break;
						}
						mySS.pauseAnime( false );
						fz = STA_TURN;
					}
					break;
				case STA_WALK:
					// Either the 2 or the 8 bit of limitFlg pushes the enemy back by hOver and
					// turns it around.
					if ((limitFlg & 10) != 0) {
						actionPosition.x += hOver;
						startTurn ();
					} else {
						switch( MoveDirection ){
						case ObjectDirection.LEFT:
							// Seeing the player within 400 takes priority over wall and edge
							// checks. collHitFlag bit 8 is tested when facing left and bit 4 when
							// facing right.
							if( checkPlayerInSight( 400.0f ) ){
								fz = STA_SPECIAL;
								mySS.setAnime( anm_jumpStartL, 1, 0, Speed );
								hSpeed = 0.0f;
							} else if ((collHitFlag & 8) != 0 || checkLeftFloorEdge (ref actionPosition, out terrainHeight)) {
								startTurn ();
							}
							break;
						case ObjectDirection.RIGHT:
							if( checkPlayerInSight( 400.0f ) ){
								fz = STA_SPECIAL;
								mySS.setAnime( anm_jumpStartR, 1, 0, Speed );
								hSpeed = 0.0f;
							} else if ((collHitFlag & 4) != 0 || checkRightFloorEdge (ref actionPosition, out terrainHeight)) {
								startTurn ();
							}
							break;
						}
					}
					break;
				case STA_TURN:
					if (mySS.AnimeEndFlag) {
						startWalking ();
					}
					break;
				case STA_SPECIAL:
					if (mySS.AnimeEndFlag) {
						// The hop moves opposite to the facing direction with vSpeed 2. jumpStartY
						// is recorded so the JUMP branch can tell when the enemy has dropped below
						// its take-off height.
						switch( MoveDirection ){
						case ObjectDirection.LEFT:
							mySS.setAnime( anm_jumpL, 1 );
							hSpeed = jumpSpeed;
							break;
						case ObjectDirection.RIGHT:
							mySS.setAnime( anm_jumpR, 1 );
							hSpeed = -1.0f * jumpSpeed;
							break;
						}
						vSpeed = 2;
						fz = STA_WORK;
						actionCounter = getL2Core().seManager.playSE( this.gameObject, 160, 0.7f, 1.0f );
						getL2Core().seManager.releaseGameObjectFromPlayer( actionCounter );
						jumpStartY = transform.position.y;
						jumpParticle.Play();
						locMode = LocationMode.JUMP;
					}
					break;
				case STA_ATTACK:
					break;
				case STA_WORK:
					// After the landing pause, a player still in sight starts the charge. At Speed
					// 1.0 the charge countdown starts at 50 - 7 = 43; otherwise the enemy walks
					// on.
					actionCounter--;
					if( actionCounter < 0 ){
						if( checkPlayerInSight(400.0f) ){
							myEfxSS.setAnimeActive( true );
							switch( MoveDirection ){
							case ObjectDirection.LEFT:
								myEfxSS.setAnime( anm_efxL, 0 );
								if( hyperMode == true ){
									mySS.setAnime( anm_beamL, 0 );
								}else{
									mySS.setAnime( anm_chargeL, 0 );
								}
								break;
							case ObjectDirection.RIGHT: 
								myEfxSS.setAnime( anm_efxR, 0 );
								if( hyperMode == true ){
									mySS.setAnime( anm_beamR, 0 );
								}else{
									mySS.setAnime( anm_chargeR, 0 );
								}
								break;
							}
							actionCounter = (int)(50 - 7.0f * Speed);
							fz = STA_CHARGE;
						}else{
							startWalking();
						}
					}
					break;
				case STA_CHARGE:
					actionCounter--;
					if( actionCounter < 0 ){
						myEfxSS.stopAnime();
						myEfxSS.setAnimeActive( false );
						// In hyperMode, bltObj must carry a DeathBeamScript. If it does not, fz
						// goes to STA_COOL_DOWN_FIN and walking resumes on the next frame.
						if( hyperMode == true ){
							mySS.pauseAnime( true );

							Vector3 objPos = transform.position;
							objPos.y += 12.0f;
							GameObject newObject = GameObject.Instantiate( bltObj, objPos, Quaternion.identity ) as GameObject;
							deathBeam = newObject.GetComponent<DeathBeamScript>();
							switch( MoveDirection ){
							case ObjectDirection.LEFT:
								mySS.setAnime( anm_beamLoopL, 0 );
								break;
							case ObjectDirection.RIGHT:
								mySS.setAnime( anm_beamLoopR, 0 );
								break;
							}

							if( deathBeam == null ){
								fz = STA_COOL_DOWN_FIN;
							}else{
								deathBeam.initTask();
								deathBeam.setDeathBeam( this.gameObject ,MoveDirection );
								fz = STA_COOL_DOWN_LOOP;

							}
						}else{
							// Without hyperMode, one bullet from bltObj and one effect from efxObj
							// are spawned. The enemy is thrown into FALL moving away from its
							// facing direction at 0.55 of the jump speed.
							locMode = LocationMode.FALL;
							switch( MoveDirection ){
							case ObjectDirection.LEFT:
								mySS.setAnime( anm_shotL, 1 );
								hSpeed = jumpSpeed * 0.55f;
								break;
							case ObjectDirection.RIGHT:
								mySS.setAnime( anm_shotR, 1 );
								hSpeed = -1.0f * jumpSpeed * 0.55f;
								break;
							}
							mySS.pauseAnime( true );
							vSpeed = 0.8f;
							jumpParticle.Play();
							GameObject newObject = GameObject.Instantiate( efxObj, transform.position
							                                              , Quaternion.identity ) as GameObject;
							CarbancleEffect effArr = newObject.GetComponent<CarbancleEffect>();
							effArr.setEffectParameter( MoveDirection );
							effArr.initTask(5);
							GameObject newObject2 = GameObject.Instantiate( bltObj
							                                               ,transform.position
							                                               ,Quaternion.identity ) as GameObject;
							CarbancleBullet bulletArr = newObject2.GetComponent<CarbancleBullet>();
							bulletArr.setBulletParameter( BulletPower, BulletSpeed, MoveDirection );
							bulletArr.initTask(5);
							actionCounter = getL2Core().seManager.playSE( this.gameObject, 127, 0.7f, 1.2f );
							getL2Core().seManager.releaseGameObjectFromPlayer( actionCounter );
							fz = STA_SHOT;
						}
					}
					break;
				case STA_SHOT:
					break;
				case STA_COOL_DOWN:
					break;
				// The beam is held while the player stays within 400; once the player is out of
				// sight it is stopped, and STA_COOL_DOWN_FIN walks on the next frame.
				case STA_COOL_DOWN_LOOP:
					if( !checkPlayerInSight(400.0f) ){
						if( deathBeam != null ){
							deathBeam.stopDeathBeam();
							deathBeam = null;
						}
						fz = STA_COOL_DOWN_FIN;
					}
					break;
				case STA_COOL_DOWN_FIN:
					startWalking();
					break;
				}
				break;
			// Landing straight from JUMP gives a short pause in STA_WORK: at Speed 1.0, 15 - 5 =
			// 10 frames before the sight check.
			case LocationMode.JUMP:
				fz = STA_WORK;
				hSpeed = 0;
				switch( MoveDirection ){
				case ObjectDirection.LEFT:
					mySS.setAnime( anm_landL, 1 );
					break;
				case ObjectDirection.RIGHT:
					mySS.setAnime( anm_landR, 1 );
					break;
				}
				actionCounter = getL2Core().seManager.playSE( this.gameObject, 161, 0.7f, 1.0f );
				getL2Core().seManager.releaseGameObjectFromPlayer( actionCounter );
				actionCounter = (int)(15 - 5.0f * Speed);
				mySS.pauseAnime( false );
				break;
			case LocationMode.FALL:
				hSpeed = 0;
				// A landing while the fall animation plays counts as a normal landing. Any other
				// animation sends the enemy to STA_SLEEP in the down pose for 30 - 10 * Speed
				// frames, which is 20 at Speed 1.0.
				if( mySS.CurrentAnimeIndex == anm_fallL
				   || mySS.CurrentAnimeIndex == anm_fallR ){
					fz = STA_WORK;
					switch( MoveDirection ){
					case ObjectDirection.LEFT:
						mySS.setAnime( anm_landL, 1 );
						break;
					case ObjectDirection.RIGHT:
						mySS.setAnime( anm_landR, 1 );
						break;
					}
					actionCounter = getL2Core().seManager.playSE( this.gameObject, 161, 0.7f, 1.0f );
					getL2Core().seManager.releaseGameObjectFromPlayer( actionCounter );
					actionCounter = (int)(15 - 5.0f * Speed);
				}else{
					fz = STA_SLEEP;

					switch( MoveDirection ){
					case ObjectDirection.LEFT:
						mySS.setAnime( anm_downL, 0 );
						break;
					case ObjectDirection.RIGHT:
						mySS.setAnime( anm_downR, 0 );
						break;
					}
					actionCounter = getL2Core().seManager.playSE( this.gameObject, 106 );
					getL2Core().seManager.releaseGameObjectFromPlayer( actionCounter );
					actionCounter = (int)(30 - 10.0f * Speed);
				}
				break;
			}
			break;
		case LocationMode.FALL:
			// Leaving the ground ends any held beam.
			if( deathBeam != null ){
				deathBeam.stopDeathBeam();
				deathBeam = null;
			}
			if ((limitFlg & 10) != 0) {
				actionPosition.x += hOver;
			}
			// On the first falling frame the fall animation starts and fz becomes STA_WORK; the
			// landing branch later checks the current animation to pick the outcome.
			if( preLocMode != LocationMode.FALL ){
				fz = STA_WORK;
				switch( MoveDirection ){
				case ObjectDirection.LEFT:
					mySS.setAnime( anm_fallL, 0 );
					break;
				case ObjectDirection.RIGHT:
					mySS.setAnime( anm_fallR, 0 );
					break;
				}
			}
			break;
		case LocationMode.JUMP:
			if( deathBeam != null ){
				deathBeam.stopDeathBeam();
				deathBeam = null;
			}
			if ((limitFlg & 10) != 0) {
				actionPosition.x += hOver;
			}
			switch( preLocMode ){
			case LocationMode.GROUND:
				break;
			case LocationMode.JUMP:
				// Once below its take-off height the enemy switches to FALL with the shot
				// animation.
				if( jumpStartY > transform.position.y ){
					locMode = LocationMode.FALL;
					switch( MoveDirection ){
					case ObjectDirection.LEFT:
						mySS.setAnime( anm_shotL, 0 );
						break;
					case ObjectDirection.RIGHT:
						mySS.setAnime( anm_shotR, 0 );
						break;
					}
				}
				break;
			}
			break;
                default:
                    break;
		}
		return true;
	}

	/// <summary>
	/// Moves fz to deadSta once HP is below one, unless fz is already at or past deadSta.
	/// </summary>
	public override bool groundBack ()
	{
		if (nowHp < 1 && fz < deadSta) {
			fz = deadSta;
		}
		return true;
	}

	/// <summary>
	/// Drops both container references before the base cleanup.
	/// </summary>
	public override void Final ()
	{
		mySS = null;
		myEfxSS = null;
		base.Final ();
	}

}
