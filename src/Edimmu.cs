/*
 * Runs a walker that patrols a floor and turns at walls, at view edges, or when the floor-edge
 * checks report true. Once it has turned more than once, it sometimes jumps in an arc to a floor
 * above or below. groundFirst branches on locMode. GROUND walks and turns through fz 0, 2 and 100.
 * AIR plays the jump crouch with a small bob. FLY follows sine curves to targetPos and then hands
 * over to FALL. FALL sets the jump pose after walking off a floor. groundBack turns zero HP, or a
 * defeated boss, into death, and turns a back hit into a forced turn.
 */
using UnityEngine;

public class Edimmu : AbstractAtenEnemyBase
{
	private	L2MobTask.SpriteStudioContainer		mainSS;
	
	private int				startId, walkId, turnId, flyId, flyTurnId, jumpId, deadId;
	private float			walkSpeed, baseX, xlen;
	private float			baseY;
	private Vector3			targetPos;
	private float			jumpRad, xRad;
	
	private int				turnCount, count;
	
	private float			vAddRad, hAddRad;
	
	private bool			forceTurn;
	
	public Edimmu(){
	}
	
	/// <summary>
	/// Each animation id is looked up by its left name, and right-facing uses id + 1. Walking also
	/// clears zDrawOffset and sets fz to 0.
	/// </summary>
	private void	startWalking(){
		switch ( MoveDirection ){
		  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mainSS.setAnime( walkId, 0, 0, Speed );
			hSpeed = -walkSpeed;
			break;
		  default:
		  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
			mainSS.setAnime( walkId + 1, 0, 0, Speed );
			hSpeed = walkSpeed;
			break;
		}
		vSpeed = 0;
		zDrawOffset = 0;
		
		fz = 0;
	}
	
	private void	startTurn(){
		switch ( MoveDirection ){
		  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mainSS.setAnime( turnId, 1, 0, Speed );
			break;
		  default:
		  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
			mainSS.setAnime( turnId + 1, 1, 0, Speed );
			break;
		}
		hSpeed = 0;
		
		// Turns are counted only outside boss mode, and floor jumps need turnCount above 1, so in
		// boss mode it never jumps floors.
		if ( bossMode == false ){
			++turnCount;
		}
		
		fz = 2;
	}
	
	/// <summary>
	/// Looks for a landing point above. It gives up if 60 units up is past the top. It picks a
	/// column 60 units to one side, moved 120 units to the other side if outside the view. It then
	/// tries 41, 80, 120… units up while below the top minus 20, returning true at the first height
	/// with free space and a MyRayCast hit. targetPos.x and z are overwritten even when it fails.
	/// </summary>
	private bool		checkUpFloor(){
		RaycastHit	hit;
		float	ex, ey;

		ey = actionPosition.y + 60.0f;
		if ( ey > myView.LimitTop ){
			return false;
		}
		ey = actionPosition.y + 40.0f + 1.0f;

		// Values 0, 3, 4, 5 and 7 try the left side; any other value tries the right.
		switch ( L2MobTask.MoveCharacterBase.getRandom( 10 ) ){
		  case 0:
		  case 3:
		  case 4:
		  case 5:
		  case 7:
			ex = actionPosition.x - 60.0f;
			if ( ex < myView.LimitLeft ){
				ex += 120.0f;
			}
			break;
		  default:
			ex = actionPosition.x + 60.0f;
			if ( ex > myView.LimitRight ){
				ex -= 120.0f;
			}
			break;
		}
		targetPos.x = ex;
		targetPos.z = actionPosition.z;
		
		Vector3		tpos = targetPos;
		
		int		rCnt = 1;
		while ( ey < myView.LimitTop - 20.0f ){
			targetPos.y = ey;
			// The space check uses a point half a height above the candidate floor.
			tpos.y = ey + height * 0.5f;
			if ( checkCharacterSpace( ref tpos, this, true ) == true ){
				if ( L2Base.L2Math.MyRayCast( ref targetPos, 2, out hit, height, true ) == true ){
					return true;
				}
			}
			ey = actionPosition.y + 40.0f * (++rCnt);
		}
		
		return false;
	}
	
	private bool		checkDownFloor(){
		RaycastHit	hit;
		float	ex, ey;

		// Mirror of checkUpFloor going down, stopping 20 above the view bottom; on success
		// targetPos holds the found point.
		ey = actionPosition.y - 60.0f;
		if ( ey < myView.LimitBottom ){
			return false;
		}
		// Starts 39 units down, so the first try is just under one level and later tries step down
		// in 40-unit levels.
		ey = actionPosition.y - 40.0f + 1.0f;

		switch ( L2MobTask.MoveCharacterBase.getRandom( 10 ) ){
		  case 0:
		  case 3:
		  case 4:
		  case 5:
		  case 7:
			ex = actionPosition.x - 60.0f;
			if ( ex < myView.LimitLeft ){
				ex += 120.0f;
			}
			break;
		  default:
			ex = actionPosition.x + 60.0f;
			if ( ex > myView.LimitRight ){
				ex -= 120.0f;
			}
			break;
		}
		
		targetPos.x = ex;
		targetPos.z = actionPosition.z;
		
		Vector3		tpos = targetPos;
		
		int		rCnt = 1;
		while ( ey > myView.LimitBottom + 20.0f ){
			targetPos.y = ey;
			tpos.y = ey + height * 0.5f;
			if ( checkCharacterSpace( ref tpos, this, true ) == true ){
				if ( L2Base.L2Math.MyRayCast( ref targetPos, 2, out hit, height, true ) == true ){
					return true;
				}
			}
			ey = actionPosition.y - 40.0f * (++rCnt);
		}
		
		return false;
	}

	
	/// <summary>
	/// Tries the preferred direction first, then the other; true means targetPos is ready for the
	/// jump.
	/// </summary>
	private bool	findNewFloor( bool upFirst ){
		if ( upFirst == true ){
			if ( checkUpFloor() == false ){
				return checkDownFloor();
			}
		}
		else {
			if ( checkDownFloor() == false ){
				return checkUpFloor();
			}
		}
		
		return true;
	}
	
	private void	startVmoveJump(){
		switch ( MoveDirection ){
		  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mainSS.setAnime( jumpId, 1, 0, Speed );
			break;
		  default:
		  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
			mainSS.setAnime( jumpId + 1, 1, 0, Speed );
			break;
		}
		
		baseY = actionPosition.y;
		vSpeed = 0;
		hSpeed = 0;
		jumpRad = 0;
		
		// Sets the step so jumpRad reaches pi/2 over the jump animation's length at this Speed: 30
		// frames at Speed 1 give pi/60 per call.
		vAddRad = 0.5f / ( mainSS.getFrameCountInAnimation( jumpId + 1) / Speed ) * Mathf.PI;
		
		fz = 0;
		locMode = L2MobTask.MoveCharacterBase.LocationMode.AIR;
		
		playSE( 28, 0.8f, 0.8f );
		
		// While airborne it draws at the scroll front z; walking and the end of flight set the
		// offset back to 0.
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
	}
	
	public override bool	groundFirst(){
		float	ofsX;
		
		if ( (limitFlg & 4 /* VIEW_BOTTOM*/) != 0 ){
			// Leaves once more than half its height is below the view bottom.
			if ( vOver > height * 0.5f ){
				taskOut();
				return true;
			}
		}
		
		int		fStax = fz;
		// The death setup runs once: fz moves past DeadSTANo, and every later call returns early.
		if ( fStax == DeadSTANo ){
			++fz;
			changeEnemyDamageColor();
			switch ( MoveDirection ){
			  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				mainSS.setAnime( deadId, 1, 0, 1 );
				break;
			  default:
			  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
				mainSS.setAnime( deadId + 1, 1, 0, 1 );
				break;
			}
			forceTurn = false;
			taskDead();
			return true;
		}
		if ( fz > DeadSTANo ){
			return true;
		}
		
		switch ( locMode ){
		  case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
			switch ( preLocMode ){
			  default:
			  // Arriving on the ground from any other mode counts as a landing: it plays the
			  // particles and clears the turn and jump counters before walking.
			  case L2MobTask.MoveCharacterBase.LocationMode.FALL:
				landingParticle.Play();
				turnCount =0;
				count = 0;
				startWalking();
				break;
			  case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
				switch ( fz ){
				  // Waits for the start animation set by wakeUp before walking.
				  case 100:
					if ( mainSS.AnimeEndFlag == true ){
						startWalking();
					}
					break;
				  case 0:
					// forceTurn is set by a back hit in groundBack and cleared at the end of every
					// groundFirst call.
					if ( forceTurn == true ){
						startTurn();
					}
					else {
						switch ( MoveDirection ){
						  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
							if ( (collHitFlag & 8 /*COLL_LEFT*/) != 0 ){
								startTurn();
							}
							else if ( (limitFlg & 8/* VIEW_LEFT*/) != 0 ){
								actionPosition.x += hOver;
								startTurn();
							}
							else {
								if ( checkLeftFloorEdge( ref actionPosition, out ofsX ) == true ||
									 (collHitFlag & 8 /*COLL_LEFT*/) != 0 ){
									startTurn();
								}
								else {
									// After more than one turn, count must pass 90. Then values 1,
									// 3, 4 and 6 prefer a floor above, and 0, 2, 7 and 9 prefer
									// one below. The remaining values set count back 40, so it
									// tries again 40 calls later. A failed search leaves count
									// above 90, so it retries on the next call.
									if ( turnCount > 1 ){
										++count;
										if ( count > 90 ){
											bool	fl = false;
											switch ( L2MobTask.MoveCharacterBase.getRandom( 10 ) ){
											  case 1:
											  case 3:
											  case 4:
											  case 6:
												if ( findNewFloor( true ) == true ){
													fl = true;
												}
												break;
											  case 0:
											  case 2:
											  case 7:
											  case 9:
												if ( findNewFloor( false ) == true ){
													fl = true;
												}
												break;
											  default:
												count -= 40;
												break;
											}
											if ( fl == true ){
												startVmoveJump();
											}
										}
									}
								}
							}
							break;
						  default:
						  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
							if ( (collHitFlag & 4 /*COLL_RIGHT*/) != 0 ){
								startTurn();
							}
							else if ( (limitFlg & 2 /* VIEW_RIGHT */) != 0 ){
								actionPosition.x += hOver;
								startTurn();
							}
							else {
								if ( checkRightFloorEdge( ref actionPosition, out ofsX ) == true ||
									 (collHitFlag & 4 /*COLL_RIGHT*/) != 0 ){
									startTurn();
								}
								else {
									// Same floor-jump logic as the left-facing branch.
									if ( turnCount > 1 ){
										++count;
										if ( count > 90 ){
											bool	fl = false;
											switch ( L2MobTask.MoveCharacterBase.getRandom( 10 ) ){
											  case 1:
											  case 3:
											  case 4:
											  case 6:
												if ( findNewFloor( true ) == true ){
													fl = true;
												}
												break;
											  case 0:
											  case 2:
											  case 7:
											  case 9:
												if ( findNewFloor( false ) == true ){
													fl = true;
												}
												break;
											  default:
												count -= 40;
												break;
											}
											if ( fl == true ){
												startVmoveJump();
											}
										}
									}
								}
							}
							break;
						}
					}
					break;
				  case 2:
					// When the turn animation ends, the facing flips and walking resumes the other
					// way.
					if ( mainSS.AnimeEndFlag == true ){
						switch ( MoveDirection ){
						  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
							MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
							break;
						  default:
						  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
							MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
							break;
						}
						startWalking();
					}
					break;
				}
				break;
			}
			break;
		  case L2MobTask.MoveCharacterBase.LocationMode.FALL:
			switch ( preLocMode ){
			  case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
				// On the first falling call after walking off a floor, it stops and shows the jump
				// pose.
				hSpeed = 0;
				vSpeed = 0;
				switch ( MoveDirection ){
				  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
					if ( mainSS.CurrentAnimeIndex != jumpId ){
						mainSS.setAnime( jumpId, 1, 0, Speed );
					}
					break;
				  default:
				  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
					if ( mainSS.CurrentAnimeIndex != jumpId + 1 ){
						mainSS.setAnime( jumpId + 1, 1, 0, Speed );
					}
					break;
				}
				break;
			}
			break;
		  case L2MobTask.MoveCharacterBase.LocationMode.FLY:
			// xRad runs from 0 to pi. On the call that crosses 90 degrees, baseX moves to
			// targetPos.x and xlen is set so x stays continuous, and the second half then ends on
			// targetPos.x. Example: baseX 100 and xlen 80 peak at 180; with targetPos.x 140, xlen
			// becomes 40 and x returns to 140.
			if ( xRad < 90.0f * Mathf.Deg2Rad ){
				xRad += hAddRad;
				if ( xRad > 90.0f * Mathf.Deg2Rad ){
					float	opos = baseX + xlen;
					baseX = targetPos.x;
					xlen = opos - baseX;
				}
				switch ( MoveDirection ){
				  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
					// Checked only on that crossing call. A negative xlen makes x rise in the
					// second half, so a left-facer plays a fly-turn, with a sound only if fz was
					// 0, and fz 1 waits for it.
					if ( xlen < 0 && xRad > 90.0f * Mathf.Deg2Rad ){
						mainSS.setAnime( flyTurnId, 1, 0, Speed );
						if ( fz == 0 ){
							playSE( 157, 0.7f, 1.1f );
						}
						fz = 1;
					}
					break;
				  default:
				  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
					if ( xlen > 0 && xRad > 90.0f * Mathf.Deg2Rad ){
						mainSS.setAnime( flyTurnId + 1, 1, 0, Speed );
						if ( fz == 0 ){
							playSE( 157, 0.7f, 1.1f );
						}
						fz = 1;
					}
					break;
				}
			}
			else {
				xRad += hAddRad;
				// Past pi the flight ends exactly at targetPos, and the break skips the curve
				// update below.
				if ( xRad > 180.0f * Mathf.Deg2Rad ){
					actionPosition.x = targetPos.x;
					actionPosition.y = targetPos.y;
					locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
					zDrawOffset = 0;
					break;
				}
			}
			jumpRad += vAddRad;
			// The cap makes y ease from baseY to targetPos.y and then hold.
			if ( jumpRad > 90.0f * Mathf.Deg2Rad ){
				jumpRad = 90.0f * Mathf.Deg2Rad;
			}
			actionPosition.x = baseX + xlen * Mathf.Sin( xRad );
			actionPosition.y = baseY + ( targetPos.y - baseY ) * Mathf.Sin( jumpRad );
			
			int	fStax2 = fz;
			if ( fStax2 != 0 ){
				if ( fStax2 == 1 ){
					// After the fly-turn ends, the facing flips and the flying loop for the new
					// side plays.
					if ( mainSS.AnimeEndFlag == true ){
						switch ( MoveDirection ){
						  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
							MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
							mainSS.setAnime( flyId + 1, 0, 0, Speed );
							break;
						  default:
						  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
							MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
							mainSS.setAnime( flyId, 0, 0, Speed );
							break;
						}
						fz = 0;
					}
				}
			}
			else {
			}
			break;
		  case L2MobTask.MoveCharacterBase.LocationMode.AIR:
			jumpRad += vAddRad;
			// Bobs up to 10 units while the jump animation plays; the flight starts from wherever
			// it is when the animation ends.
			actionPosition.y = baseY + 10.0f * Mathf.Sin( jumpRad );
			
			if ( mainSS.AnimeEndFlag == true ){
				// ジャンプアニメが完了したら
				locMode = L2MobTask.MoveCharacterBase.LocationMode.FLY;

				baseX = actionPosition.x;
				baseY = actionPosition.y;
				jumpRad = 0;
				
				switch ( MoveDirection ){
				  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
					// Hops 80 units toward its facing unless that passes the view edge, in which
					// case it hops the other way; moving against the facing starts with a
					// fly-turn.
					if ( baseX - 80.0f < myView.LimitLeft ){
						xlen = 80.0f;
					}
					else {
						xlen = -80.0f;
					}
					break;
				  default:
				  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
					if ( baseX + 80.0f > myView.LimitRight ){
						xlen = -80.0f;
					}
					else {
						xlen = 80.0f;
					}
					break;
				}
				xRad = 0;
				
				// aex is half the flight in calls. At Speed 1 it is 45, so x advances 2 degrees
				// and y 1 degree per call, and both reach their ends together after 90 calls.
				float	aex = 45.0f / Speed;
				hAddRad = 90.0f / aex * Mathf.Deg2Rad;		// speed以上で45フレーム以下には出来ない
				jumpRad = 0;
				vAddRad = 90.0f / (aex * 2.0f) * Mathf.Deg2Rad;
				switch ( MoveDirection ){
				  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
					if ( xlen > 0 ){
						fz = 1;
						mainSS.setAnime( flyTurnId, 1, 0, Speed );
					}
					else {
						fz = 0;
						mainSS.setAnime( flyId, 0, 0, Speed );
					}
					break;
				  default:
				  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
					if ( xlen < 0 ){
						fz = 1;
						mainSS.setAnime( flyTurnId + 1, 1, 0, Speed );
					}
					else {
						fz = 0;
						mainSS.setAnime( flyId + 1, 0, 0, Speed );
					}
					break;
				}
			}
			else {
			}
			break;
		}
		forceTurn = false;
		return true;
	}
	
	public override bool	groundBack(){
		// Before death, zero HP or a boss at zero HP sends it to deadSta; a back hit only asks
		// groundFirst to turn.
		if ( fz < deadSta ){
			if ( nowHp < 1 ){
				fz = deadSta;
			}
			else {
				if ( backHit == true ){
					forceTurn = true;
				}

				if ( bossMode == true && boss != null){
					if ( boss.NowHitPoint < 1 ){
						fz = deadSta;
						pressDeathEffect();
					}
				}
			}
		}
		
		return true;
	}
	
	public override void	groundInit(){
		width  = 18.0f;
		height = 24.0f;
		
		gravity	= 0.25f;
		
		mainSS = SSContainers[ 0 ];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		
		startId = mainSS.getAnimeIndexNo( "startL" );
		turnId = mainSS.getAnimeIndexNo( "turnL" );
		flyId = mainSS.getAnimeIndexNo( "flyL" );
		flyTurnId = mainSS.getAnimeIndexNo( "flyTurnL" );
		jumpId = mainSS.getAnimeIndexNo( "jumpL" );
		walkId = mainSS.getAnimeIndexNo( "waitL" );
		deadId = mainSS.getAnimeIndexNo( "deadL" );
		
		envCheck = true;
		nowHp = 1;
	}
	
	public override void resetActionCharacter( bool total_reset ){
		// In boss mode a reset removes it instead of respawning it.
		if ( bossMode == true ){
			taskOut();
			
			return;
		}
		
		if ( total_reset == true ){
			nowHp = 1;
		}
		
		if ( nowHp > 0 ){
			if ( resetParameter() == true ){
				groundReset();
				waiting = true;
				forceTurn = false;
				
				// Walking speed is half of Speed.
				walkSpeed = 0.5f * Speed;
				
				mainSS.setAnimeActive( true );
				mainSS.setColor( 1.0f, 0, 0, 0 );
				
				turnCount = 0;
				count = 0;
				
				startWalking();
			}
			else {
				taskOut();
			}
		}
		else {
			taskOut();
		}
	}
	
	public override void wakeUp( ref Vector3 pos, L2MobTask.MoveCharacterBase.ObjectDirection dir ){
		// Places it at pos without restoring HP and plays the start animation once at rate 1; fz
		// 100 makes groundFirst wait for that animation to end before walking.
		base.transform.position = actionPosition = pos;
		startPosition = actionPosition= pos;
		
		InitDirection = dir;
		
		eventActiveFlg = 0;
		
		if ( resetParameter() == true ){
			groundReset();
			
			walkSpeed = 0.5f * Speed;
			
			mainSS.setAnimeActive( true );
			mainSS.setColor( 1.0f, 0, 0, 0 );
			
			turnCount = count = 0;
			switch ( MoveDirection ){
			  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				mainSS.setAnime( startId, 1, 0, 1.0f );
				break;
			  default:
			  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
				mainSS.setAnime( startId + 1, 1, 0, 1.0f );
				break;
			}
			
			waiting = false;
			fz = 100;
		}
		else {
			taskOut();
		}
	}
	
	public override void	Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
