/*
 * Drives a charging ground enemy. It stands still until the player is within sight range 600,
 * waits through a wind-up, then accelerates along the ground. When a wall, floor edge or view
 * limit comes within a look-ahead distance, it skids while turning and returns to waiting, facing
 * the other way. fz carries the state (0 wait, 1 charge, 2 turn and skid), and groundFirst pairs
 * the previous and current location modes so that falls and landings are handled on the call where
 * they change. Speed scales the charge speed and the look-ahead, and shortens the wind-up.
 */
using UnityEngine;
using L2MobTask;

public class Gullinbursti : GroundCharacter{

	SpriteStudioContainer bodySS;

	float MoveSpeed;
	float NowSpeed;
	/// <summary>
	/// Look-ahead for turning, ten times the charge speed: 27.5 units at Speed 1.
	/// </summary>
	float checkDist;
	int actionCount;
	/// <summary>
	/// Number of calls spent in fz 1 before the charge accelerates.
	/// </summary>
	int dashwait;

	int deadID;
	int downID;
	int turnID;
	int waitID;
	int walkID;

	/// <summary>
	/// Clamp positions half a width inside the view limits, used while skidding.
	/// </summary>
	float myLeftLimit;
	float myRightLimit;

	public override void resetActionCharacter( bool total_reset ){

		if( total_reset ){
			nowHp = 1;
		}

		if( nowHp > 0 ){
			if( !resetParameter() ){
				taskOut();
				return;
			}
			MoveSpeed = 2.75f*Speed;
			checkDist = MoveSpeed*10f;

			// Keeps the divisor positive. With Speed 1, dashwait is (int)15*3 = 45; with Speed 2
			// it is (int)7.5*3 = 21, because truncation happens before the multiply.
			if( Speed <= 0f ){
				Speed = 1f;
			}
			dashwait = (int)(15f/Speed)*3 ;

			groundReset();
			bodySS.setAnimeActive( true );
			bodySS.setColor( 1.0f, 0f, 0f, 0 );

			// Every placement starts facing InitDirection in wait mode, with the wind-up counter
			// cleared.
			MoveDirection = InitDirection;
			actionCount = 0;
			setWaitMode();
		}else{
			taskOut();
		}
	}

	/// <summary>
	/// Also fixes the skid clamp from myView here, so those limits are set once at init rather than
	/// on each placement.
	/// </summary>
	public override void groundInit(){
		resetParameter();
		width = 24;
		height = 12;
		gravity = 0.25f;
		bodySS = SSContainers[0];
		bodySS.setAnimeActive( true );
		bodySS.startColorBlend();
		bodySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		bodySS.setColor( 1.0f, 0f, 0f, 0 );
		deadID = bodySS.getAnimeIndexNo("deadL");
		downID = bodySS.getAnimeIndexNo("downL");
		turnID = bodySS.getAnimeIndexNo("turnL");
		waitID = bodySS.getAnimeIndexNo("waitL");
		walkID = bodySS.getAnimeIndexNo("walkL");

		pl = sys.getPlayer();

		myLeftLimit = myView.LimitLeft + width*0.5f;
		myRightLimit = myView.LimitRight - width*0.5f;
		nowHp = 1;
	}

	void setWaitMode(){
		if( MoveDirection == ObjectDirection.LEFT ){
			bodySS.setAnime( waitID, 0, 0, Speed );
		}else{
			bodySS.setAnime( waitID+1, 0, 0, Speed );
		}
		NowSpeed = 0f;
		fz = 0;
		hSpeed = vSpeed = 0f;
	}
	void setTurnMode(){
		if( MoveDirection == ObjectDirection.LEFT ){
			bodySS.setAnime( turnID, 1, 0, Speed );
		}else{
			bodySS.setAnime( turnID+1, 1, 0, Speed );
		}

		fz = 2;
	}

	public override bool groundFirst(){

		float distance;
		Vector3 pos;
		// A body that has dropped past the bottom view limit by more than its own height is
		// removed instead of being updated.
		if( ( limitFlg & V_LIMIT_DOWN ) == V_LIMIT_DOWN && vOver > height ){
			taskOut();
			return true;
		}
		if( fz == DeadSTANo ){
			taskDead();
			fz++;
			if( MoveDirection == ObjectDirection.LEFT ){
				bodySS.setAnime( deadID, 1, 0, Speed );
			}else{
				bodySS.setAnime( deadID+1, 1, 0, Speed );
			}
			vSpeed = 0f;
		}else{
			if( fz > DeadSTANo ){
				return true;
			}
			switch( preLocMode ){
			case LocationMode.GROUND:
				switch( locMode ){
				case LocationMode.GROUND:
					switch( fz ){
					case 0:	//待機 --> 接近
						if( checkPlayerInSight(600) ){
							if( MoveDirection == ObjectDirection.LEFT ){
								bodySS.setAnime( walkID, 0, 0, Speed );
								NowSpeed = -1f;
							}else{
								bodySS.setAnime( walkID+1, 0, 0, Speed );
								NowSpeed = 1f;
							}
							turnParticle.Play();
							actionCount = 0;
							fz = 1;
						}
						break;

					// After dashwait calls, hSpeed closes a quarter of the gap to
					// NowSpeed*MoveSpeed on each call. At Speed 1 facing left it runs 0, -0.69,
					// -1.20, -1.59 toward -2.75.
					case 1:
						if( actionCount < dashwait ){
							actionCount++;
						}else{
							hSpeed += (NowSpeed*MoveSpeed - hSpeed)*0.25f;
							pos = actionPosition;
							if( MoveDirection == ObjectDirection.LEFT ){
								pos.x -= checkDist;
								// The floor edge is probed at pos, checkDist ahead, while the wall
								// is checked from actionPosition; the view test adds width as a
								// further margin.
								if( actionPosition.x < (myView.LimitLeft+checkDist+width) || checkLeftWall(ref actionPosition, out distance,true) || checkLeftFloorEdge(ref pos, out distance) ){
									fz = 2;
									bodySS.setAnime( turnID, 1, 0, Speed );
									turnParticle.Play();
									getL2Core().seManager.playSE( base.gameObject, 125, 0.9f, 0.95f );
								}
							}else{
								pos.x += checkDist;
								if( actionPosition.x > (myView.LimitRight-checkDist-width) || checkRightWall(ref actionPosition, out distance,true) || checkRightFloorEdge(ref pos, out distance) ){
									fz = 2;
									bodySS.setAnime( turnID+1, 1, 0, Speed );
									turnParticle.Play();
									getL2Core().seManager.playSE( base.gameObject, 125, 0.9f, 0.95f );
								}
							}
						}
						break;

					// Skid: hSpeed loses 10% each call. Where a floor edge is found with distance
					// below -15, the slide stops outright; otherwise x is clamped to the
					// precomputed limit. When the turn animation ends, the facing flips, and wait
					// mode needs the player in sight again before the next charge.
					case 2:
						hSpeed += -hSpeed*0.1f;
						if( MoveDirection == ObjectDirection.LEFT ){
							if( checkLeftFloorEdge( ref actionPosition, out distance ) ){
								if( distance < -15f ){
									hSpeed = 0f;
								}
							}else{
								if( actionPosition.x < myLeftLimit ){
									actionPosition.x = myLeftLimit;
								}
							}
						}else{
							if( checkRightFloorEdge( ref actionPosition, out distance ) ){
								if( distance < -15f ){
									hSpeed = 0f;
								}
							}else{
								if( actionPosition.x > myRightLimit ){
									actionPosition.x = myRightLimit;
								}
							}
						}
						if( bodySS.AnimeEndFlag ){
							hSpeed = 0f;
							if( MoveDirection == ObjectDirection.LEFT ){
								MoveDirection = ObjectDirection.RIGHT;
							}else{
								MoveDirection = ObjectDirection.LEFT;
							}
							setWaitMode();
						}
						break;
					}
					break;
				// Leaving the ground cancels vertical speed once and plays the down animation; no
				// other work runs while falling.
				case LocationMode.FALL:
					vSpeed = 0f;
					if( MoveDirection == ObjectDirection.LEFT ){
						bodySS.setAnime( downID, 1, 0, Speed );
					}else{
						bodySS.setAnime( downID+1, 1, 0, Speed );
					}
					break;
				}
				break;
			// Landing: a body that is still moving keeps skidding through setTurnMode, which,
			// unlike the charge turn, plays no particle or sound; a stopped body waits.
			default:
				switch( locMode ){
				case LocationMode.GROUND:
					vSpeed = 0f;
					if( hSpeed != 0f ){
						setTurnMode();
					}else{
						setWaitMode();
					}
					break;
				case LocationMode.FALL:
					break;
				}
				break;
			}
		}

		return true;
	}

	/// <summary>
	/// Moves to the death state once hp falls below 1; groundFirst then starts the death animation.
	/// </summary>
	public override bool groundBack(){
		if( fz < DeadSTANo && nowHp < 1 ){
			fz = DeadSTANo;
		}

		return true;
	}

	public override void Final(){
		bodySS = null;
		base.Final();
	}
}
