/*
 * Three-part ground boss: head and tongue sprite containers are given the body container as target
 * root, and every groundFirst call ends by forcing all three to update and re-pinning the tongue
 * to the head. The value in fz moves from 0 (intro) to 1 (wait and decide), 2 (tongue attack with
 * a one-time spawn at a marked frame) and 3 (finish), then back to 1. groundBack sets deadSta at
 * zero HP, while 1024 and 1025 play the death animation and then call taskDeadNoFlag. Attacks
 * spawn rods, three otamas or six joint bullets, and numRods and numOtamas cap the first two.
 * setDrawBossHPFlag is turned on in the intro and turned off on death, on a failed reset and in
 * Final.
 */
using L2MobTask;
using UnityEngine;

public class AngraMainyu : GroundCharacter {
	public GameObject otamaPrefab;
	public GameObject bulletPrefab;
	public GameObject rodPrefab;
	
	/// <summary>
	/// This joint pair is passed to jointToOtherParts every frame to pin the tongue to the head.
	/// </summary>
	GameObject t2h;		//Tongue to Head
	GameObject h2t;		//Head to Tongue

	SpriteStudioContainer headSS;
	SpriteStudioContainer mainSS;
	SpriteStudioContainer tongueSS;

	int attackId;
	int deadId;
	int startId;
	int waitId;
	
	public int baseTonguePower = 16;
	public int hardestTonguePower = -1;
	int tonguePow;

	public int baseOtamaPower = 4;
	public int hardestOtamaPower = -1;
	int otamaPow;

	public int baseOtamaHp = 2;
	public int hardestOtamaHp = -1;
	int otamaHp;

	public float baseOtamaSpeed = 2.0f;
	public float hardestOtamaSpeed = -1.0f;
	float otamaSpd;

	public int baseRodPower = 8;
	public int hardestRodPower = -1;
	int rodPow;

	public int baseRodHp = 8;
	public int hardestRodHp = -1;
	int rodHp;

	public int baseRodBulletPower = 4;
	public int hardestRodBulletPower = -1;
	int rodBltPow;
	
	public int baseRodIntervalFrame = 4;
	public int hardestRodIntervalFrame = -1;
	int rodInterval;

	public int baseBulletPower = 4;
	public int hardestBulletPower = -1;
	int bltPow;

	public float baseBulletSpeed = 2.0f;
	public float hardestBulletSpeed = -1.0f;
	float bltSpd;

	/// <summary>
	/// Head step: 0 centre, 1 when the player is left of straight down (below -105 degrees), 2 when
	/// right of it (above -75). It is added to the wait and head attack indices, so the stance
	/// variants must sit at consecutive indices.
	/// </summary>
	byte stance;
	/// <summary>
	/// Here count selects the attack rather than timing anything: 0 rod, 1 otama volley, any other
	/// value tongue bullets.
	/// </summary>
	int count;

	/// <summary>
	/// Live spawn counts, checked against caps of 3 rods and 5 otamas. Only numRods is zeroed on
	/// reset.
	/// </summary>
	int numRods;
	int numOtamas;
	
	bool gaugeInit;

	GameObject[] joints;
	
	/// <summary>
	/// Plays the same index on head and tongue; the body container is set separately.
	/// </summary>
	void setAnime(int animeId, int loop, int stFr, float spd) {
		headSS.setAnime(animeId,loop,stFr,spd);
		tongueSS.setAnime(animeId,loop,stFr,spd);
	}

	/// <summary>
	/// Forcing the updates first means jointToOtherParts reads joint positions from this frame's
	/// pose.
	/// </summary>
	void fixAnimePositon() {
		headSS.forceUpdate();
		mainSS.forceUpdate();
		tongueSS.forceUpdate();
		tongueSS.jointToOtherParts(t2h,h2t);
	}
	
	public void callRodOut() {
		if(numRods>0) {
			numRods--;
		}
	}
	
	public void callOtamaOut() {
		if(numOtamas>1) {
			numOtamas--;
		}
	}
	
	void setOtama() {
		AngraMainyuOtama ben;
		// Three otamas fan out 40 degrees apart from a start angle set by stance: stance 0 gives
		// -80, -40 and 0, stance 1 gives -110, -70 and -30, and stance 2 gives -50, -10 and 30.
		float startDeg=-80.0f,deg=0.0f;
		switch(stance) {
		case 0:
			break;
			
		case 1:
			startDeg=-110.0f;
			break;
		
		default:
			startDeg=-50.0f;
			break;
		}
		playSE(123, 0.8f, 0.7f);
		for(int i=0;i<3;i++) {
			ben=Instantiate(otamaPrefab,actionPosition,Quaternion.identity).GetComponent<AngraMainyuOtama>();
			deg=(startDeg+40.0f*(i));
			ben.initTask();
			ben.setOtamaPrameter(this, otamaHp, otamaPow, otamaSpd, deg);
			numOtamas++;
		}
	}
	
	void setRod() {
		// The rod receives its angle in degrees, while the tongue bullets get radians.
		float rad=getPlayerRad(ref actionPosition)*Mathf.Rad2Deg;
		AngraManyuRod ben=Instantiate(rodPrefab,actionPosition,Quaternion.identity).GetComponent<AngraManyuRod>();
		ben.initTask();
		ben.setRodParameter(this, rodHp, rodPow, rad, rodBltPow, rodInterval);
		playSE(71, 1.0f, 0.9f);
		numRods++;
	}
	
	void setTongueBullet() {
		Vector3 basePos;
		float rad=0.0f;
		AngraMainyuBullet ben;
		// Each of the six joints fires one bullet aimed from its own world position, so the shots
		// converge on the player.
		for(int i=0;i<6;i++) {
			basePos=joints[i].transform.position;
			rad=getPlayerRad(ref basePos);
			ben=Instantiate(bulletPrefab,basePos,Quaternion.identity).GetComponent<AngraMainyuBullet>();
			ben.initTask();
			ben.setShotParameter(bltPow, bltSpd, rad);
		}
	}
	
	void startWait() {
		// Zero rotation undoes the tongue tilt set when an attack starts.
		tongueSS.MyObject.transform.localRotation=Quaternion.AngleAxis(0.0f, Vector3.back);
		setAnime(waitId+stance,1,0,Speed);
		fz=1;
	}
	
	/// <summary>
	/// Sets full red on all three parts, keeping the body's alpha and blue so the parts stay in
	/// step.
	/// </summary>
	protected override void changeEnemyDamageColor() {
		float _a=mainSS.alpha;
		mainSS.setColor(_a,1.0f,0.0f,mainSS.blue);
		headSS.setColor(_a,1.0f,0.0f,mainSS.blue);
		tongueSS.setColor(_a,1.0f,0.0f,mainSS.blue);
	}
	
	/// <summary>
	/// Red and blue fade by 0.08 per call, clamped at 0, e.g. full red clears after 13 calls. The
	/// parts are only rewritten while something is left to fade.
	/// </summary>
	protected override void recoverEnemyDamageColor() {
		float _r,_b,_a;
		bool _flag=false;
		
		_a=mainSS.alpha;
		if(mainSS.red>0.0f) {
			_flag=true;
			_r=mainSS.red-0.08f;
			if(_r<0.0f)_r=0.0f;
		}
		else {
			_r=0.0f;
		}
		if(mainSS.blue>0.0f) {
			_flag=true;

			_b=mainSS.blue-0.08f;
			if(_b<0.0f)_b=0.0f;
		}
		else {
			_b=0.0f;
		}
		if(_flag) {
			mainSS.setColor(_a,_r,0.0f,_b);
			headSS.setColor(_a,_r,0.0f,_b);
			tongueSS.setColor(_a,_r,0.0f,_b);
		}
	}
	
	/// <summary>
	/// Alpha drops by 0.034 and red by 0.08 per call. Starting from alpha 1, the 30th call takes
	/// alpha to or below 0 and removes the task.
	/// </summary>
	protected override void enemyDownColorChange() {
		float _a=mainSS.alpha;
		float _r;

		if(_a>0.0f) {
			_a=_a - 0.034f;
			if(_a>0.0f) {
				_r=mainSS.red;
				if(_r>0.0f) {
					_r=mainSS.red-0.08f;
					if(_r<0.0f)_r=0.0f;
				}
				mainSS.setColor(_a,_r,0.0f,0.0f);
				headSS.setColor(_a,_r,0.0f,0.0f);
				tongueSS.setColor(_a,_r,0.0f,0.0f);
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
	/// Aims at a point 10 units above the player. Atan2 measures from the +x axis, so a player
	/// straight below gives about -90 degrees once converted.
	/// </summary>
	float getPlayerRad(ref Vector3 basePos) {
		Vector3 _pos = pl.getPlayerPositon();
		_pos.y+=10.0f;
		return Mathf.Atan2(_pos.y - basePos.y,_pos.x - basePos.x);
	}

	public override bool groundFirst() {
		float rad;
		
		switch(fz) {
		case 0:
			// gaugeInit turns the bar on once per reset; resetActionCharacter sets it back to
			// true.
			if(gaugeInit) {
				sys.setDrawBossHPFlag(true,180);
				gaugeInit=false;
			}
			// The body gets the wait animation with loop argument 0, the form used here for
			// animations whose end is not awaited. startWait gives head and tongue the stance wait
			// whose end triggers the next decision.
			if(mainSS.AnimeEndFlag) {
				stance=0;
				startWait();
				mainSS.setAnime(waitId,0,0,Speed);
			}
			break;

		case 1:
			if(headSS.AnimeEndFlag) {
				rad=getPlayerRad(ref actionPosition)*Mathf.Rad2Deg;
				bool _flag=false;
				// Stance moves one step per decision. From 1 or 2, a player on the far side only
				// returns the head to 0 without attacking: stance 1 with the player at -60 degrees
				// sets stance 0 and waits, and the next decision moves to 2 and attacks.
				switch(stance) {
				case 0:
					if(rad<-105.0f) {
						stance=1;
						_flag=true;
					}
					else if(rad>-75.0f) {
						stance=2;
						_flag=true;
					}
					else {
						_flag=true;
					}
					break;
					
				case 1:
					if(rad<-105.0f) {
						_flag=true;
					}
					else {
						stance=0;
						if(rad>-75.0f) {
							_flag=false;
						}
						else {
							_flag=true;
						}
					}
					break;

				default:
					if(rad > -75.0f) {
						_flag=true;
					}
					else {
						stance=0;
						if(rad<-105.0f) {
							_flag=false;
						}
						else {
							_flag=true;
						}
					}
					break;
				}
				if(_flag) {
					// Rolls 1, 2, 3 or 5 pick otamas while fewer than 5 are alive, and 0, 7, 8 or
					// 9 pick a rod while fewer than 3 remain. Any other roll, or a reached cap,
					// falls back to tongue bullets.
					switch(getRandom(10)) {
					case 1:	case 2:	case 3:	case 5:
						if(numOtamas<5) {
							count=1;
						}
						else {
							count=2;
						}
						break;
						
					
					case 0:	case 7:	case 8:	case 9:
						if(numRods<3) {
							count=0;
						}
						else {
							count=2;
						}
						break;
						
					default:
						count=2;
						break;
					}
					headSS.setAnime(attackId+stance,1,0,Speed);
					// The swing is clamped per stance and shifted by 90 so that straight down
					// means zero rotation, e.g. -140 in stance 1 clamps to -130 and becomes -40
					// degrees.
					switch(stance) {
					case 0:
						break;

					case 1:
						if(rad<-130.0f)rad=-130.0f;
						break;

					default:
						if(rad>-60.0f)rad=-60.0f;
						break;
					}
					rad+=90.0f;
					tongueSS.MyObject.transform.localRotation=Quaternion.AngleAxis(rad, Vector3.forward);
					tongueSS.setAnime(attackId,1,0,Speed);
					playSE(124, 1.0f, 0.8f);
					fz=2;
				}
				else {
					startWait();
				}
			}
			break;
			
		case 2:
			// A non-zero flag on the tongue animation marks the release frame, and moving to state
			// 3 keeps the spawn from repeating.
			int jumpPos=tongueSS.getAnimeFlag(0);
			if(jumpPos!=0) {
				switch(count) {
				case 0:
					setRod();
					break;
				
				case 1:
					setOtama();
					break;
				
				default:
					setTongueBullet();
					break;
				}
				fz=3;
			}
			// If the head animation ends before the flag appears, the attack finishes without
			// spawning anything.
			if(headSS.AnimeEndFlag) {
				startWait();
			}
			break;
			
		case 3:
			if(headSS.AnimeEndFlag) {
				startWait();
			}
			break;

		// Death takes two steps: the body's death animation starts in red, and taskDeadNoFlag runs
		// once it ends. fz then moves past 1025, where no case matches.
		case 1024:
			fz++;
			changeEnemyDamageColor();
			mainSS.setAnime(deadId,1,0,1.0f);
			break;

		case 1025:
			if(mainSS.AnimeEndFlag) {
				taskDeadNoFlag();
				fz++;
			}
			break;
		}
		// The bar value is refreshed every frame until death, using the same 180 passed when the
		// bar is turned on.
		if(fz < DeadSTANo) {
			sys.setBossHP(180);
		}
		
		fixAnimePositon();
		return true;
	}
	
	public override bool groundBack() {
		if(fz<deadSta && nowHp<1) {
			sys.setDrawBossHPFlag(false,0);
			fz=deadSta;
		}
		return true;
	}
	
	/// <summary>
	/// Containers are taken by position: 0 head, 1 body, 2 tongue. Animation indices are read from
	/// the body only and reused for head and tongue, so all three need the same index layout.
	/// </summary>
	public override void groundInit() {
		width=30.0f;
		height=30.0f;
		gravity=0.125f;
		headSS=SSContainers[0];
		headSS.initSSData();
		headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		headSS.setColor(1.0f,0.0f,0.0f,0.0f);
		headSS.setAnimeActive(false);
		
		mainSS=SSContainers[1];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
		mainSS.setAnimeActive(false);

		tongueSS=SSContainers[2];
		tongueSS.initSSData();
		tongueSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		tongueSS.setColor(1.0f,0.0f,0.0f,0.0f);
		tongueSS.setAnimeActive(false);

		attackId=mainSS.getAnimeIndexNo("attack");
		deadId=mainSS.getAnimeIndexNo("dead");
		startId=mainSS.getAnimeIndexNo("start");
		waitId=mainSS.getAnimeIndexNo("wait");
		
		headSS.setTargetRoot(mainSS);
		tongueSS.setTargetRoot(mainSS);

		// The six tongue joints are the bullet origins for setTongueBullet, and the two joint_base
		// objects link tongue and head.
		joints=new GameObject[6];
		joints[0]=tongueSS.getPartsJointObject("joint1");
		joints[1]=tongueSS.getPartsJointObject("joint2");
		joints[2]=tongueSS.getPartsJointObject("joint3");
		joints[3]=tongueSS.getPartsJointObject("joint4");
		joints[4]=tongueSS.getPartsJointObject("joint5");
		joints[5]=tongueSS.getPartsJointObject("joint6");
		t2h=tongueSS.getPartsJointObject("joint_base");
		h2t=headSS.getPartsJointObject("joint_base");


		pl=sys.getPlayer();
		nowHp=1;							//default value of nowHp. MUST have this.
	}
	
	protected override bool resetParameter() {
		if(base.resetParameter()) {
			tonguePow=getLevelModValue(baseTonguePower, hardestTonguePower);
			
			bltPow=getLevelModValue(baseBulletPower, hardestBulletPower);
			bltSpd=getLevelModValue(baseBulletSpeed, hardestBulletSpeed);
			
			rodPow=getLevelModValue(baseRodPower, hardestRodPower);
			rodHp=getLevelModValue(baseRodHp, hardestRodHp);
			rodBltPow=getLevelModValue(baseRodBulletPower, hardestRodBulletPower);

			otamaHp=getLevelModValue(baseOtamaHp, hardestOtamaHp);
			otamaPow=getLevelModValue(baseOtamaPower, hardestOtamaPower);
			otamaSpd=getLevelModValue(baseOtamaSpeed, hardestOtamaSpeed);

			rodInterval=getLevelModValue(baseRodIntervalFrame, hardestRodIntervalFrame);
			
			return true;
		}
		else {
			return false;
		}
	}

	public override void resetActionCharacter(bool total_reset) {
		if(total_reset) {
			nowHp=1;						//init default No
		}

		if(nowHp>0) {
			//set parameter
			if(resetParameter()) {
				// The level-scaled tonguePow is used for both override arguments of the tongue.
				tongueSS.setOverRidePower(tonguePow,tonguePow);
				numRods=0;
				//animation init
				groundReset();
				gaugeInit=true;
				stance=0;
				fz=0;
				headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				headSS.setColor(1.0f,0.0f,0.0f,0.0f);
				headSS.setAnimeActive(true);
				
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
				mainSS.setAnimeActive(true);
				
				tongueSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				tongueSS.setColor(1.0f,0.0f,0.0f,0.0f);
				tongueSS.setAnimeActive(true);

				setAnime(startId,1,0,Speed);
				mainSS.setAnime(startId,1,0,Speed);
				
				// The draw offset places the boss at the scroll system's front Z whatever its own
				// z is.
				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
			}
			else {
				sys.setDrawBossHPFlag(false,0);
				taskOut();
			}
		}
		else {
			sys.setDrawBossHPFlag(false,0);
			taskOut();
		}
	}
	
	/// <summary>
	/// Turns the HP bar off before releasing all three colour blends and clearing the joint
	/// references, then hands off to base cleanup.
	/// </summary>
	public override void Final() {
		sys.setDrawBossHPFlag(false,0);
		headSS.destroyColorBlend();
		headSS=null;
		mainSS.destroyColorBlend();
		mainSS=null;
		tongueSS.destroyColorBlend();
		tongueSS=null;
		for(int i=0;i<joints.Length;i++) {
			joints[i]=null;
		}
		joints=null;
		t2h=null;
		h2t=null;
		base.Final();
	}
}
