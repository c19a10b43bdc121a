/*
 * Drives a ground enemy through a state machine held in fz. It waits, walks, and turns at walls,
 * floor edges and view limits. When the player comes within sight range 80, it plays an attack
 * animation and then lays a row of fire objects ahead of itself before walking again. groundFirst
 * advances the state, groundBack records death and hits from behind, and resetActionCharacter
 * rebuilds the level-scaled fire values and restarts the walk. Animations are looked up by their
 * left-facing name once in groundInit, and the right-facing variant is taken as the next index,
 * except for the two fly loops, which have separate ids.
 */
using UnityEngine;
using L2MobTask;


public class Guhin : L2MobTask.GroundCharacter{

	/// <summary>
	/// Cloned once per shot in setFire; it needs a GuhinFire component, since GetComponent returns
	/// null otherwise and the following setup calls would fail.
	/// </summary>
	public GameObject GuhinFirePrefab;

	SpriteStudioContainer mainSS;
	int deadId;
	int attack1Id;
	int attack2Id;
	int flyLId;
	int flyRId;
	int flyLPreId;
	int flyRPreId;
	int turnFlyId;
	int turnId;
	int walkId;
	int waitId;


	/// <summary>
	/// Each base/hardest pair is passed to getLevelModValue in resetParameter to produce the
	/// working values firePow, fireSpeed, fireInterval and fireNum below.
	/// </summary>
	public int baseFirePower = 2;
	public int hardestFirePower = -1;
	public float baseFireSpeed = 1.0f;
	public float hardestFireSpeed = -1.0f;
	int baseGroundFireNum = 5;
	int hardestGroundFireNum = -1;
	int baseGroundFireInterval = 30;
	int hardestGroundFireInterval = -1;
	int firePow;
	float fireSpeed;
	int fireNum;
	int fireInterval;

	float walkSpd;
	float flySpd;
	/// <summary>
	/// Countdown of calls between shots in fz 5; fireCount holds the number of shots still to fire
	/// in the current volley.
	/// </summary>
	int count;
	int fireCount;
	/// <summary>
	/// Set by groundBack when a hit lands from behind and cleared only by resetActionCharacter;
	/// while it is set, walking never starts the ground attack.
	/// </summary>
	bool backHitBuff;

	GameObject joint;

	/// <summary>
	/// Stops horizontal motion and loops the wait animation as fz 0, a state that groundFirst
	/// leaves untouched.
	/// </summary>
	void startWait(){
		if( MoveDirection == ObjectDirection.LEFT ){
			mainSS.setAnime( waitId, 0, 0, Speed );
		}else{
			mainSS.setAnime( waitId+1, 0, 0, Speed );
		}
		hSpeed = 0.0f;
		fz = 0;
	}
	void startWalk(){
		if( MoveDirection == ObjectDirection.LEFT ){
			mainSS.setAnime( walkId, 0, 0, Speed );
			hSpeed = -walkSpd;
		}else{
			mainSS.setAnime( walkId+1, 0, 0, Speed );
			hSpeed = walkSpd;
		}
		fz = 1;
	}
	/// <summary>
	/// Plays the turn animation once without changing hSpeed; fz 2 in groundFirst flips
	/// MoveDirection only after AnimeEndFlag, so the walk resumes in the new direction.
	/// </summary>
	void startTurn(){
		if( MoveDirection == ObjectDirection.LEFT ){
			mainSS.setAnime( turnId, 1, 0, Speed );
		}else{
			mainSS.setAnime( turnId+1, 1, 0, Speed );
		}
		fz = 2;
	}
	void startFly(){
		if( MoveDirection == ObjectDirection.LEFT ){
			mainSS.setAnime( flyLPreId, 1, 0, Speed );
		}else{
			mainSS.setAnime( flyRPreId, 1, 0, Speed );
		}
		hSpeed = vSpeed = 0.0f;
		fz = 4;
	}
	void startFlyTurn(){
		if( MoveDirection == ObjectDirection.LEFT ){
			mainSS.setAnime( turnFlyId, 1, 0, Speed );
		}else{
			mainSS.setAnime( turnFlyId+1, 1, 0, Speed );
		}
	}
	/// <summary>
	/// Clones a fire object and positions it. Mode 0 places it 20*(1+howfire) units ahead in the
	/// facing direction, so a volley with fireNum 5 lands at 20, 40, 60, 80 and 100 units out. Any
	/// other mode starts it at the sprite's joint part. Both modes pass the level-scaled power and
	/// speed.
	/// </summary>
	void setFire( byte mode, int howfire ){
		GuhinFire effect = Instantiate( GuhinFirePrefab, actionPosition, Quaternion.identity ).GetComponent<GuhinFire>();
		effect.initTask();
		switch( mode ){
		case 0:
			Vector3 offset = actionPosition;
			if( MoveDirection == ObjectDirection.LEFT ){
				 offset.x -= (20*(1+howfire));
			}else{
				 offset.x += (20*(1+howfire));
			}
			effect.setFireParameter( mode, ref offset, MoveDirection, firePow, fireSpeed );
			break;
		default:
			offset = joint.transform.position;
			effect.setFireParameter( mode, ref offset, MoveDirection, firePow, fireSpeed );
			break;
		}
	}

	/// <summary>
	/// Freezes the enemy and plays the attack animation once as fz 3; the fire starts only after
	/// that animation ends.
	/// </summary>
	void startAttack(){
		if( MoveDirection == ObjectDirection.LEFT ){
			mainSS.setAnime( attack1Id, 1, 0, Speed );
		}else{
			mainSS.setAnime( attack1Id+1, 1, 0, Speed );
		}
		hSpeed = vSpeed = 0.0f;
		fz = 3;
	}

	void startFlyingAttack(){
		if( MoveDirection == ObjectDirection.LEFT ){
			mainSS.setAnime( attack2Id, 1, 0, Speed );
		}else{
			mainSS.setAnime( attack2Id+1, 1, 0, Speed );
		}
		hSpeed = vSpeed = 0.0f;
	}

	void startFlyingWalk(){
		if( MoveDirection == ObjectDirection.LEFT ){
			mainSS.setAnime( flyLId, 0, 0, Speed );
		}else{
			mainSS.setAnime( flyRId, 0, 0, Speed );
		}
	}

	/// <summary>
	/// fz equal to DeadSTANo starts the death once and bumps fz past it, so later calls return at
	/// once. Otherwise the work is chosen by the current and previous location modes, which lets
	/// landing and leaving the ground be caught on the call where they change.
	/// </summary>
	public override bool groundFirst(){

		float distance;

		if( fz == DeadSTANo ){
			fz++;
			taskDead();
			changeEnemyDamageColor();
			if( MoveDirection == ObjectDirection.LEFT ){
				mainSS.setAnime( deadId, 1, 0, 1.0f );
			}else{
				mainSS.setAnime( deadId+1, 1, 0, 1.0f );
			}
		}else{
			if( fz > DeadSTANo ){
				return true;
			}

			switch( locMode ){
			case LocationMode.GROUND:
				switch( preLocMode ){
				case LocationMode.GROUND:
					switch( fz ){
					case 0:
						break;
					case 1:
						if( MoveDirection == ObjectDirection.LEFT ){
							// Facing left checks the left-edge hit bit and facing right the
							// right-wall bit; Hanuman's attackCheck uses the same pairing.
							if( ((collHitFlag & COL_LEFT_EDGE) != 0) || checkLeftFloorEdge(ref actionPosition, out distance) ){
								startTurn();
							}else if((limitFlg & V_LIMIT_RIGHT) != 0){
								actionPosition.x += hOver;
								startTurn();
							}else{
								// Once a back hit is buffered, the player check is skipped, so the
								// enemy only walks and turns until it is reset.
								if( !backHitBuff ){
									if( checkPlayerInSight(80) ){
										startAttack();
									}
								}
							}
						}else{
							if( ((collHitFlag & COL_RIGHT_WALL) != 0) || checkRightFloorEdge(ref actionPosition, out distance) ){
								startTurn();
							}else if((limitFlg & V_LIMIT_LEFT) != 0){
								actionPosition.x += hOver;
								startTurn();
							}else{
								if( !backHitBuff ){
									if( checkPlayerInSight(80) ){
										startAttack();
									}
								}
							}
						}

						break;
					case 2:
						if( mainSS.AnimeEndFlag ){
							if( MoveDirection == ObjectDirection.LEFT ){
								MoveDirection = ObjectDirection.RIGHT;
							}else{
								MoveDirection = ObjectDirection.LEFT;
							}
							startWalk();
						}

						break;
					// Arms the volley: count 0 makes the first shot fire on the next call, and
					// fireCount counts down from fireNum.
					case 3:
						if( mainSS.AnimeEndFlag ){
							count = 0;
							fz = 5;
							fireCount = fireNum;
						}
						break;
					// After the take-off animation ends, switches to FLY, offsets the drawing
					// depth to the scroll system's front z position, and starts rising with vSpeed
					// 4; the FLY branch below does nothing for any fz.
					case 4:
						if( mainSS.AnimeEndFlag ){
							locMode = LocationMode.FLY;
							zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
							vSpeed = 4.0f;
							hSpeed = 0.0f;
							fz = 0;
						}
						break;
					// Fires one shot each time count drops below 1, then reloads count with
					// fireInterval. With fireNum 5 and fireInterval 30, shots go out on calls 1,
					// 31, 61, 91 and 121; on call 151 fireCount is 0, so the walk resumes.
					// fireNum-fireCount runs 0..4 as setFire's spacing index.
					case 5:
						count--;
						if( count < 1 ){
							if( fireCount < 1 ){
								startWalk();
							}else{
								setFire( 0, fireNum-fireCount );
								fireCount--;
							}
							count = fireInterval;
						}
						break;
					case 6:	//フィールドのFireから飛び出した場合(初期化をスルー)
						break;
					}
					break;
				// Any call where the previous mode was not GROUND counts as a landing: the landing
				// particle plays and the walk restarts whatever fz was.
				default:
					landingParticle.Play();
					startWalk();
					break;
				}
				break;
			case LocationMode.FLY:
				switch( fz ){
				case 0:	//フィールドのFireから飛び出した場合
					break;
				case 1:	//飛び上がるアニメの終了
					break;
				case 2:	//空を飛んでいるとき
					break;
				}
				break;
			// Leaving the ground stops all motion and plays the take-off prelude; fz is left as it
			// is until the landing branch restarts the walk.
			case LocationMode.FALL:
				switch( preLocMode ){
				case LocationMode.GROUND:
					hSpeed = vSpeed = 0.0f;
					if( MoveDirection == ObjectDirection.LEFT ){
						mainSS.setAnime( flyLPreId, 1, 0, Speed );
					}else{
						mainSS.setAnime( flyRPreId, 1, 0, Speed );
					}
					break;
				}
				break;
			}
		}

		return true;
	}

	/// <summary>
	/// Moves fz to deadSta once hp drops below 1; a surviving hit from behind only sets
	/// backHitBuff.
	/// </summary>
	public override bool groundBack(){

		if( fz < deadSta ){
			if( nowHp < 1 ){
				fz = deadSta;
			}else{
				if( backHit ){
					backHitBuff = true;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// One-time setup of size, gravity, the sprite container, animation indices and the joint part
	/// used as the non-zero fire mode's origin. It sets nowHp to 1 so that a later reset without
	/// total_reset still passes the hp check.
	/// </summary>
	public override void groundInit(){
		width = 10;
		height = 10;

		gravity = 0.125f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f, 0f, 0f, 0 );
		mainSS.setAnimeActive( false );
		deadId = mainSS.getAnimeIndexNo( "deadL" );
		attack1Id = mainSS.getAnimeIndexNo( "attack1L" );
		attack2Id = mainSS.getAnimeIndexNo( "attack2L" );
		flyLId = mainSS.getAnimeIndexNo( "flyL" );
		flyRId = mainSS.getAnimeIndexNo( "flyR" );
		flyLPreId = mainSS.getAnimeIndexNo( "flyLpre" );
		flyRPreId = mainSS.getAnimeIndexNo( "flyRpre" );
		turnFlyId = mainSS.getAnimeIndexNo( "turnFlyL" );
		turnId = mainSS.getAnimeIndexNo( "turnL" );
		waitId = mainSS.getAnimeIndexNo( "waitL" );
		walkId = mainSS.getAnimeIndexNo( "walkL" );
		joint = mainSS.getPartsJointObject( "joint" );
		pl = sys.getPlayer();
		nowHp = 1;
	}

	protected override bool resetParameter(){
		if( base.resetParameter() ){
			firePow = getLevelModValue( baseFirePower, hardestFirePower );
			fireSpeed = getLevelModValue( baseFireSpeed, hardestFireSpeed );
			fireInterval = getLevelModValue( baseGroundFireInterval, hardestGroundFireInterval );
			fireNum = getLevelModValue( baseGroundFireNum, hardestGroundFireNum );
			return true;
		}
		return false;
	}

	/// <summary>
	/// A total reset restores hp to 1. A body that is still alive is rebuilt, while a dead one, or
	/// a failed resetParameter, removes the task. walkSpd must be set before startWalk reads it;
	/// with Speed 1, hSpeed becomes ±0.3.
	/// </summary>
	public override void resetActionCharacter( bool total_reset ){

		if( total_reset ){
			nowHp = 1;
		}

		if( nowHp > 0 ){
			if( !resetParameter() ){
				taskOut();
				return;
			}
			groundReset();
			backHitBuff = false;

			walkSpd = 0.3f*Speed;
			flySpd = 0.5f*Speed;
			mainSS.setColor( 1.0f, 0f, 0f, 0 );
			mainSS.setAnimeActive( true );
			startWalk();
		}else{
			taskOut();
		}
	}

	/// <summary>
	/// destroyColorBlend has to run while mainSS is still assigned, before it is cleared and
	/// base.Final runs.
	/// </summary>
	public override void Final(){
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
