/*
 * Ground enemy whose behaviour is a per-frame state machine on fz, advanced by groundFirst: 0
 * waits, 1 walks, 2 turns, and 3 to 5 play the attack wind-up, feather volley and recovery. The
 * value DeadSTANo starts the death animation, and groundBack switches to it once nowHp drops below
 * 1. resetActionCharacter sets the level-scaled feather stats, walking speed and wait pose that
 * these states use. Each start helper chooses the facing-specific animation and sets velocity and
 * fz together. count is shared by the wait and walk states as a frame timer that failed random
 * rolls push back.
 */
using UnityEngine;
using L2MobTask;

public class Andrealphus : GroundCharacter {
	/// <summary>
	/// Cloned ten times per attack, and the StraitEnemyBullet component fetched from each clone is
	/// used without a null check.
	/// </summary>
	public GameObject FeatherPrefab;

	SpriteStudioContainer mainSS;
	/// <summary>
	/// Indices are looked up in groundInit. For dead, wait, walk and turn only the left-facing
	/// index is stored, and the right-facing one is taken as that index plus one. The attack phases
	/// store both sides.
	/// </summary>
	int deadId;
	int waitId;
	int walkId;
	int turnId;
	int attackPreLId;
	int attackPreRId;
	int attackLId;
	int attackRId;
	int attackEndLId;
	int attackEndRId;
	/// <summary>
	/// Base and hardest-level values passed to getLevelModValue in resetParameter, whose results
	/// land in featherPow and featherSpd.
	/// </summary>
	public int baseFeatherPower = 2;
	public int hardestFeatherPower = 1;
	int featherPow;
	public float baseFeatherSpeed = 1.0f;
	public float hardestFeatherSpeed = -1.0f;
	float featherSpd;
	
	float walkSpd;
	
	/// <summary>
	/// Frame timer for the wait and walk states. Turning and attacking do not reset it, so those
	/// states carry the old value forward.
	/// </summary>
	int count;
	
	void startWait() {
		switch(MoveDirection) {
		case ObjectDirection.LEFT:
			mainSS.setAnime(waitId,1,0,Speed);
			break;

		default:
			mainSS.setAnime(waitId+1,1,0,Speed);
			break;
		}
		hSpeed=0.0f;
		vSpeed=0.0f;
		fz=0;
	}

	void startWalk() {
		switch(MoveDirection) {
		case ObjectDirection.LEFT:
			mainSS.setAnime(walkId,0,0,Speed);
			hSpeed=-walkSpd;
			break;

		default:
			mainSS.setAnime(walkId+1,0,0,Speed);
			hSpeed=walkSpd;
			break;
		}
		vSpeed=0.0f;
		fz=1;
	}

	void startTurn() {
		switch(MoveDirection) {
		case ObjectDirection.LEFT:
			mainSS.setAnime(turnId,1,0,Speed);
			break;

		default:
			mainSS.setAnime(turnId+1,1,0,Speed);
			break;
		}
		hSpeed=0.0f;
		vSpeed=0.0f;
		fz=2;
	}

	void startAttack() {
		switch(MoveDirection) {
		case ObjectDirection.LEFT:
			mainSS.setAnime(attackPreLId,1,0,Speed);
			break;
		default:
			mainSS.setAnime(attackPreRId,1,0,Speed);
			break;
		}
		hSpeed=0.0f;
		vSpeed=0.0f;
		fz=3;
	}
	
	void startFall() {
		switch(MoveDirection) {
		case ObjectDirection.LEFT:
			mainSS.setAnime(waitId,1,0,Speed);
			break;
		default:
			mainSS.setAnime(waitId+1,1,0,Speed);
			break;
		}
		hSpeed=0.0f;
		vSpeed=0.0f;
		fz=0;
	}

	public override bool groundFirst() {
		float _DistPer;		//check edge detection
		
		// Runs for one frame only: fz moves past DeadSTANo, so later calls return at the next
		// check. The death animation plays at fixed speed 1 rather than Speed.
		if(fz==DeadSTANo) {
			fz++;
			taskDead();
			changeEnemyDamageColor();
			switch(MoveDirection) {
			case ObjectDirection.LEFT:
				mainSS.setAnime(deadId,1,0,1.0f);
				break;
				
			default:
				mainSS.setAnime(deadId+1,1,0,1.0f);
				break;
			}
			return true;
		}
		
		if(fz>DeadSTANo) {
			return true;
		}
		switch(locMode) {
		case 0:
			switch(locMode) {
			case 0:
				switch(fz) {
				case 0:
					count++;
					// After 120 frames the wait state rolls once: 1, 8 or 17 start walking with a
					// fresh count, 9 or 22 start an attack, and anything else retries 60 frames
					// later. The attack states do not advance count, so a roll of 9 at count 121
					// returns to waiting with count 61 and rolls again 60 frames later.
					if(count>120) {
						switch(getRandom(30)) {
						case 8: case 1: case 17:
							startWalk();
							count=0;
							break;
						
						case 9: case 22:
							startAttack();
							count-=60;
							break;
							
						default:
							count-=60;
							break;
						}
					}
					break;

				case 1:
					count++;
					switch(MoveDirection) {
					case ObjectDirection.LEFT:
						// Turns on a wall hit (bit 0x8 going left, 0x4 going right) or at a floor
						// edge. Reaching the stage limit first shifts the position by hOver.
						if((collHitFlag & 0x8)!=0 || checkLeftFloorEdge(ref actionPosition, out _DistPer)) {
							startTurn();
						}
						else if((limitFlg & 0x8)!=0) {
							actionPosition.x+=hOver;
							startTurn();
						}
						else if(count > 180) {
							switch(getRandom(10)) {
							case 7:
								startWait();
								break;
								
							default:
								count-=30;
								break;
							}
						}
						break;

					default:
						if((collHitFlag & 0x4)!=0 || checkRightFloorEdge(ref actionPosition, out _DistPer)) {
							startTurn();
						}
						else if((limitFlg & 0x2)!=0) {
							actionPosition.x+=hOver;
							startTurn();
						}
						else if(count > 180) {
							switch(getRandom(10)) {
							case 7:
								startWait();
								break;
								
							default:
								count-=30;
								break;
							}
						}
						break;
					}
					break;
					
				case 2:
					// The facing flips only when the one-shot turn animation ends, so startWalk
					// then picks the new side's walk animation and velocity sign.
					if(mainSS.AnimeEndFlag) {
						switch(MoveDirection) {
						case ObjectDirection.LEFT:
							MoveDirection=ObjectDirection.RIGHT;
							break;

						default:
							MoveDirection=ObjectDirection.LEFT;
							break;
						}
						startWalk();
					}
					break;
					
				case 3:
					if(mainSS.AnimeEndFlag) {
						switch(MoveDirection) {
						case ObjectDirection.LEFT:
							mainSS.setAnime(attackLId,1,0,Speed);
							break;

						default:
							mainSS.setAnime(attackRId,1,0,Speed);
							break;
						}
						StraitEnemyBullet ben;
						float rad;
						Vector3 tmp=actionPosition;
						tmp.y+=8.0f;
						// Ten feathers fan out 16 degrees apart from 8 units above the body, e.g.
						// i=0 gives 10 degrees and i=9 gives 154. Each angle is converted to
						// radians for setBulletParameter.
						for(int i=0;i<10;i++) {
							rad=(16.0f*i+10.0f) * (Mathf.PI/180.0f);
							ben=Instantiate(FeatherPrefab,tmp,Quaternion.identity).GetComponent<StraitEnemyBullet>();
							ben.initTask();
							ben.setBulletParameter(featherPow, featherSpd, 1.0f, rad, "feather", true);
						}
						// Moving to state 4 in the same frame fires the volley only once per
						// attack.
						fz=4;
					}
					break;
					
				case 4:
					if(mainSS.AnimeEndFlag) {
						switch(MoveDirection) {
						case ObjectDirection.LEFT:
							mainSS.setAnime(attackEndLId,1,0,Speed);
							break;

						default:
							mainSS.setAnime(attackEndRId,1,0,Speed);
							break;
						}
						fz=5;
					}
					break;
					
				case 5:
					if(mainSS.AnimeEndFlag) {
						startWait();
					}
					break;
				}
				break;

			default:
				if( landingParticle != null )
					landingParticle.Play();
				startWait();
				break;
			}
			break;

		default:
			break;
		}

		return true;
	}
	
	public override bool groundBack() {
		if(fz<deadSta && nowHp<1) {
			fz=deadSta;
		}
		return true;
	}

	public override void groundInit() {
		width=10.0f;
		height=18.0f;
		gravity=0.125f;
		
		mainSS=SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
		mainSS.setAnimeActive(false);
		deadId = mainSS.getAnimeIndexNo("deadL");
		walkId = mainSS.getAnimeIndexNo("walkL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		waitId = mainSS.getAnimeIndexNo("waitL");
		attackLId = mainSS.getAnimeIndexNo("attackL");
		attackRId = mainSS.getAnimeIndexNo("attackR");
		attackPreLId = mainSS.getAnimeIndexNo("attackLPre");
		attackPreRId = mainSS.getAnimeIndexNo("attackRPre");
		attackEndLId = mainSS.getAnimeIndexNo("attackLEnd");
		attackEndRId = mainSS.getAnimeIndexNo("attackREnd");

		nowHp=1;							//default value of nowHp. MUST have this.
	}
	
	protected override bool resetParameter() {
		if(base.resetParameter()) {
			featherPow=getLevelModValue(baseFeatherPower, hardestFeatherPower);
			featherSpd=getLevelModValue(baseFeatherSpeed, hardestFeatherSpeed) * 0.4f;
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Only a total reset restores nowHp. Without one, a creature at 0 HP is removed through
	/// taskOut rather than revived, as is one whose resetParameter fails.
	/// </summary>
	public override void resetActionCharacter(bool total_reset) {
		if(total_reset) {
			nowHp=1;						//init default No
		}

		if(nowHp>0) {
			//set parameter
			if(resetParameter()) {
				fz=0;
				hSpeed=0.0f;
				vSpeed=0.0f;
				//animation init
				mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
				mainSS.setAnimeActive(true);
				groundReset();
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					mainSS.setAnime(waitId,0,0,Speed);
					break;

				default:
					mainSS.setAnime(waitId+1,0,0,Speed);
					break;
				}
				// Walk speed is 0.15 times Speed, e.g. 0.3 at Speed 2.
				walkSpd=0.15f * Speed;
				count=0;
				fz=0;
			}
			else {
				taskOut();
			}
		}
		else {
			taskOut();
		}
	}
	
	/// <summary>
	/// Releases the colour blend before dropping the container reference and handing off to the
	/// base cleanup.
	/// </summary>
	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS=null;
		base.Final();
	}
}
