/*
 * Runs a ground enemy that hops back and forth and fires homing bullets each time it lands.
 * groundFirst is a state machine keyed on locMode, preLocMode and fz, and most of its steps wait
 * for the current SpriteStudio animation to end before starting the next. A takeoff sets hSpeed
 * and vSpeed and switches to JUMP, dropping below baseY switches back to GROUND, and the landing
 * branch arms one volley. The horizontal limits come from raycasts in groundInit, and groundBack
 * sends fz into the death steps once HP drops below 1.
 */
using UnityEngine;


using L2MobTask;
using L2Base;

public class Sphinx : GroundCharacter{
	public GameObject BulletPrefab;
	/// <summary>
	/// resetParameter turns on hardMode when the game level is at least this value; hard mode adds
	/// a second pair of bullets to each volley.
	/// </summary>
	public int hardModeDifficulty;
	public int baseBulletPower = 8;
	public int hardestBulletPower = -1;
	public float baseBulletAnimeSpeed = 1f;
	public float hardestBulletAnimeSpeed = -1f;
	private int bltPow=0;
	private float bltSpd=0;

	private SpriteStudioContainer mainSS;
	private int deadId;
	private int jumpLId;
	private int jumpRId;
	private int turnLId;
	private int turnRId;
	private int waitId;
	private GameObject leftJoint;
	private GameObject rightJoint;
	private int count=0;
	private bool shotFlg=false;
	private bool turnFlg=false;

	/// <summary>
	/// Set once in groundInit and already inset by width; a takeoff past them reverses hSpeed and
	/// sets turnFlg.
	/// </summary>
	private float leftLimit;
	private float rightLimit;

	private bool hardMode=false;
	/// <summary>
	/// Ground height taken at reset; falling below it counts as landing.
	/// </summary>
	private float baseY;

	public override bool groundFirst(){
		switch(fz){
		// The death completion animation uses deadId when facing LEFT and deadId+1 for any other
		// facing.
		case 1024:
			fz++;
			changeEnemyDamageColor();
			playSE(137,1f,0.8f);
			switch(MoveDirection){
			default:
				mainSS.setCompletionAnime(deadId+1,0,30,1f);
				break;
			case ObjectDirection.LEFT:
				mainSS.setCompletionAnime(deadId,0,30,1f);
				break;
			}
			break;
		case 1025:
			// After the death animation ends, taskDeadNoFlag runs and the matching looping pose is
			// set; fz 1026 then does nothing.
			if(mainSS.AnimeEndFlag){
				taskDeadNoFlag();
				fz++;
				switch(MoveDirection){
				default:
					mainSS.setAnime(deadId+1,1,0,1f);
					break;
				case ObjectDirection.LEFT:
					mainSS.setAnime(deadId,1,0,1f);
					break;
				}
			}
			break;
		case 1026:
			break;
		default:
			// Snapping to baseY and setting GROUND is what ends a jump; while preLocMode is not
			// GROUND, the landing branch below is taken.
			if(actionPosition.y<baseY){
				actionPosition.y=baseY;
				locMode=LocationMode.GROUND;
			}
			switch(locMode){
			case LocationMode.GROUND:
				switch(preLocMode){
				case LocationMode.GROUND:
					switch(fz){
					case 0:
						if(mainSS.AnimeEndFlag){
							switch(MoveDirection){
							default:
								mainSS.setAnime(jumpRId+2,1,0,Speed);
								break;
							case ObjectDirection.LEFT:
								mainSS.setAnime(jumpLId+2,1,0,Speed);
								break;
							}
							fz=1;
						}
						break;
					case 1:
						// Takeoff: hSpeed is normally 2 toward the facing side, but past a limit
						// it is reversed at once and turnFlg makes the jump end in a turn. vSpeed
						// 3 starts the rise.
						if(mainSS.AnimeEndFlag){
							switch(MoveDirection){
							default:
								mainSS.setAnime(jumpRId,1,0,Speed);
								if(actionPosition.x>rightLimit){
									turnFlg=true;
									hSpeed=-2f;
								}else{
									hSpeed=2f;
								}
								break;
							case ObjectDirection.LEFT:
								mainSS.setAnime(jumpLId,1,0,Speed);
								if(actionPosition.x<leftLimit){
									turnFlg=true;
									hSpeed=2f;
								}else{
									hSpeed=-2f;
								}
								break;
							}
							vSpeed=3f;
							if(jumpParticle!=null)jumpParticle.Play();
							playSE(160,1f,0.7f);
							locMode=LocationMode.JUMP;
							fz=0;
						}
						break;
					case 2:
						// shotFlg is armed at landing and cleared here, so each landing fires one
						// volley, once animation flag 0 is set. Facing RIGHT, the left joint gets
						// 30 and the right joint gets 150 (plus 60 and 120 in hard mode); facing
						// LEFT swaps which joint gets each value and tag.
						if(shotFlg && mainSS.getAnimeFlag(0)!=0){
							switch(MoveDirection){
							case ObjectDirection.RIGHT:
								HomingEnemyBullet bullet=(Instantiate(BulletPrefab,leftJoint.transform.position,Quaternion.identity) as GameObject).GetComponent<HomingEnemyBullet>();
								bullet.initTask();
								bullet.setBulletParameter(bltPow,bltSpd,30f,"bulletR");
								bullet=(Instantiate(BulletPrefab,rightJoint.transform.position,Quaternion.identity) as GameObject).GetComponent<HomingEnemyBullet>();
								bullet.initTask();
								bullet.setBulletParameter(bltPow,bltSpd,150f,"bulletL");
								if(hardMode){
									bullet=(Instantiate(BulletPrefab,leftJoint.transform.position,Quaternion.identity) as GameObject).GetComponent<HomingEnemyBullet>();
									bullet.initTask();
									bullet.setBulletParameter(bltPow,bltSpd,60f,"bulletR");
									bullet=(Instantiate(BulletPrefab,rightJoint.transform.position,Quaternion.identity) as GameObject).GetComponent<HomingEnemyBullet>();
									bullet.initTask();
									bullet.setBulletParameter(bltPow,bltSpd,120f,"bulletL");
								}
								break;
							case ObjectDirection.LEFT:
								bullet=(Instantiate(BulletPrefab,leftJoint.transform.position,Quaternion.identity) as GameObject).GetComponent<HomingEnemyBullet>();
								bullet.initTask();
								bullet.setBulletParameter(bltPow,bltSpd,150f,"bulletL");
								bullet=(Instantiate(BulletPrefab,rightJoint.transform.position,Quaternion.identity) as GameObject).GetComponent<HomingEnemyBullet>();
								bullet.initTask();
								bullet.setBulletParameter(bltPow,bltSpd,30f,"bulletR");
								if(hardMode){
									bullet=(Instantiate(BulletPrefab,leftJoint.transform.position,Quaternion.identity) as GameObject).GetComponent<HomingEnemyBullet>();
									bullet.initTask();
									bullet.setBulletParameter(bltPow,bltSpd,120f,"bulletL");
									bullet=(Instantiate(BulletPrefab,rightJoint.transform.position,Quaternion.identity) as GameObject).GetComponent<HomingEnemyBullet>();
									bullet.initTask();
									bullet.setBulletParameter(bltPow,bltSpd,60f,"bulletR");
								}
								break;
							}
							playSE(182,0.8f,1.2f);
							playSE(111,0.8f,1.4f);
							shotFlg=false;
						}
						// Returns to the wait animation with fz 0, which starts the next hop when
						// that animation ends.
						if(mainSS.AnimeEndFlag){
							count=0;
							fz=0;
							switch(MoveDirection){
							case ObjectDirection.LEFT:
								mainSS.setAnime(waitId,1,0,Speed);
								break;
							case ObjectDirection.RIGHT:
								mainSS.setAnime(waitId+1,1,0,Speed);
								break;
							}
						}
						break;
					default:
						break;
					}
					break;
				default:
					// Landing from any other mode stops both speeds, arms one shot and clears
					// turnFlg.
					if(landingParticle!=null)landingParticle.Play();
					switch(MoveDirection){
					case ObjectDirection.LEFT:
						mainSS.setAnime(jumpLId+1,1,0,Speed);
						break;
					default:
						mainSS.setAnime(jumpRId+1,1,0,Speed);
						break;
					}
					shotFlg=true;
					turnFlg=false;
					vSpeed=0f;
					hSpeed=0f;
					fz=2;
					break;
				}
				break;
			case LocationMode.JUMP:
				switch(fz){
				case 0:
					// When the takeoff animation ends, a limit turn starts at once (fz 2);
					// otherwise the airborne animation plays and fz 1 waits to check the player.
					if(mainSS.AnimeEndFlag){
						if(turnFlg){
							switch(MoveDirection){
							default:
								mainSS.setAnime(turnRId,1,0,Speed);
								break;
							case ObjectDirection.LEFT:
								mainSS.setAnime(turnLId,1,0,Speed);
								break;
							}
							fz=2;
						}else{
							switch(MoveDirection){
							default:
								mainSS.setAnime(jumpRId+3,0,0,Speed);
								break;
							case ObjectDirection.LEFT:
								mainSS.setAnime(jumpLId+3,0,0,Speed);
								break;
							}
							fz=1;
						}
					}
					break;
				case 1:
					// Once vSpeed drops below 0.5, it turns only if the player is behind its
					// facing; fz 4 just waits for landing.
					if(vSpeed<0.5f){
						Vector3 pos=pl.getPlayerPositon();
						switch(MoveDirection){
						default:
							if(actionPosition.x>pos.x){
								mainSS.setAnime(turnRId,1,0,Speed);
								fz=2;
							}else{
								fz=4;
							}
							break;
						case ObjectDirection.LEFT:
							if(actionPosition.x<pos.x){
								mainSS.setAnime(turnLId,1,0,Speed);
								fz=2;
							}else{
								fz=4;
							}
							break;
						}
					}
					break;
				case 2:
					// MoveDirection flips only after the first turn animation ends, and the second
					// turn animation plays for the new side. hSpeed is not touched here, so a turn
					// toward the player keeps the jump's horizontal path.
					if(mainSS.AnimeEndFlag){
						switch(MoveDirection){
						default:
							mainSS.setAnime(turnLId+1,1,0,Speed);
							MoveDirection=ObjectDirection.LEFT;
							break;
						case ObjectDirection.LEFT:
							mainSS.setAnime(turnRId+1,1,0,Speed);
							MoveDirection=ObjectDirection.RIGHT;
							break;
						}
						fz=3;
					}
					break;
				case 3:
					if(mainSS.AnimeEndFlag){
						switch(MoveDirection){
						default:
							mainSS.setAnime(jumpRId+3,0,0,Speed);
							break;
						case ObjectDirection.LEFT:
							mainSS.setAnime(jumpLId+3,0,0,Speed);
							break;
						}
						fz=4;
					}
					break;
				default:break;
				}
				break;
			default:
				break;
			}
			break;
		}
		return true;
	}

	public override bool groundBack(){
		// The fz<deadSta check keeps this from restarting the death steps every frame.
		if(fz<deadSta && nowHp<1)fz=deadSta;
		return true;
	}

	public override void groundInit(){
		width=50f;
		height=25f;
		gravity=0.125f;

		// The animation stays inactive until resetActionCharacter turns it on.
		mainSS=SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f,0f,0f,0f);
		mainSS.setAnimeActive(false);

		// Only the L indices are looked up: the R variants of wait and dead are used at +1, and
		// the jump phases at +1 to +3.
		jumpLId=mainSS.getAnimeIndexNo("jumpL");
		jumpRId=mainSS.getAnimeIndexNo("jumpR");
		turnLId=mainSS.getAnimeIndexNo("turnL");
		turnRId=mainSS.getAnimeIndexNo("turnR");
		waitId=mainSS.getAnimeIndexNo("waitL");
		deadId=mainSS.getAnimeIndexNo("deadL");
		leftJoint=mainSS.getPartsJointObject("jointL");
		rightJoint=mainSS.getPartsJointObject("jointR");

		RaycastHit rayHit;
		// The rays start 30 above the object and reach up to 400. A hit gives the limit x; without
		// one, the view edge moved in by 100 is used. Both limits are then inset by width 50, so a
		// left hit at x 100 gives leftLimit 150.
		Vector3 rayPos=transform.position;
		rayPos.y+=30f;
		if(L2Math.MyRayCast(ref rayPos,3,out rayHit,400f,true)){
			leftLimit=rayHit.point.x;
		}else{
			leftLimit=myView.LimitLeft+100f;
		}
		leftLimit+=width;
		if(L2Math.MyRayCast(ref rayPos,1,out rayHit,400f,true)){
			rightLimit=rayHit.point.x;
		}else{
			// Without a right hit the limit is taken from LimitRight, mirroring the left side.
			rightLimit=myView.LimitRight-100f;
		}
		rightLimit-=width;
		pl=sys.getPlayer();
		nowHp=1;
	}

	protected override bool resetParameter(){
		if(base.resetParameter()){
			bltPow=getLevelModValue(baseBulletPower,hardestBulletPower);
			bltSpd=getLevelModValue(baseBulletAnimeSpeed,hardestBulletAnimeSpeed);
			hardMode=sys.getGameLevel()>=hardModeDifficulty;
			return true;
		}else return false;
	}

	public override void resetActionCharacter(bool total_reset){
		if(total_reset){
			nowHp=1;
		}
		// A total reset revives the sphinx; without one, a dead sphinx is removed with taskOut.
		if(nowHp>0){
			if(resetParameter()){
				groundReset();
				fz=0;
				hSpeed=vSpeed=0f;
				mainSS.setColor(1f,0f,0f,0f);
				mainSS.setAnimeActive(true);
				count=0;
				// The floor is taken from wherever the sphinx stands at reset.
				baseY=actionPosition.y;
				switch(MoveDirection){
				case ObjectDirection.LEFT:
					mainSS.setAnime(waitId,1,0,Speed);
					break;
				case ObjectDirection.RIGHT:
					mainSS.setAnime(waitId+1,1,0,Speed);
					break;
				}
			}else taskOut();
		}else taskOut();
	}

	public override void Final(){
		// The color blend is destroyed before base.Final, while mainSS is still held.
		mainSS.destroyColorBlend();
		mainSS=null;
		base.Final();
	}
}
