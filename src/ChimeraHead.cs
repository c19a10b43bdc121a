/*
 * Drives one head that rides a joint on the parent's ring sprite and fires its own kind of shot.
 * setParentObj binds it to the parent and picks prefab, joints, angle offset and level-scaled
 * power and speed by index. The parent's startHead and ringStart set HP and interval and enter the
 * firing state. groundFirst fires on a frame counter; when HP runs out it notifies the parent
 * through headOutCallBack and fades out. Pausing, hiding and resetting go only through the
 * parent's calls.
 */
using UnityEngine;
using L2MobTask;

public class ChimeraHead : GroundCharacter
{


	GameObject firePrefab;

	SpriteStudioContainer headSS;
	GameObject jointFire;
	GameObject h2r;
	GameObject r2h;
	Chimera parent;
	int ringId;
	int startId;
	int firePower;
	float fireSpeed;
	int count;
	float degAdd;
	int headType;
	/// <summary>
	/// Frames between shots, given by the parent in startHead.
	/// </summary>
	int shotIntervalFrame;


	void initSS(SpriteStudioContainer ss){
		ss.initSSData();
		ss.startColorBlend();
		ss.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		ss.setColor(1.0f,0.0f,0.0f,0.0f);
		ss.setAnimeActive(false);
	}

	/// <summary>
	/// No-op, so generic stop calls skip the head; the parent uses headStopTask instead.
	/// </summary>
	public override void stopTask(bool stop){
		return;
	}

	public void headStopTask(bool stop){
		base.stopTask(stop);
	}

	public override void hideSpriteStudio(){
		return;
	}

	public void headHideSpriteStudio(){
		base.hideSpriteStudio();
	}

	/// <summary>
	/// Only while alive: the head and its actionPosition follow the ring joint each frame, and a
	/// dead head is left where it died while it fades.
	/// </summary>
	public void fixAnimePosition(){
		if(nowHp>0){


			actionPosition = r2h.transform.position;

			headSS.forceUpdate();

			headSS.jointToOtherParts(h2r,r2h);
			headSS.MyObject.transform.rotation = r2h.transform.rotation;
		}
	}

	public void hideHead(){
		headSS.setAnimeActive(false);
	}

	/// <summary>
	/// fz 0 leaves the head idle and not firing until the parent calls ringStart.
	/// </summary>
	public void startHead(int hp,int pow,float spd,int itv){
		fz = 0;
		headSS.setColor(1.0f,0.0f,0.0f,0.0f);
		headSS.setAnimeActive(true);
		headSS.setAnime(startId,1,0,spd);
		nowHp = hp;
		bodyAttackPower = weaponAttackPower = pow;
		Speed = spd;
		shotIntervalFrame = itv;
		zDrawOffset = -0.2f;
	}

	public void ringStart(float spd){
		headSS.setAnime(ringId,0,0,spd);
		fz = 1;
	}

	public override bool groundFirst() {
		switch( fz ){
			//待機
			case 0:
	
				break;
			case 1:
				// The counter is reset whenever animation flag 0 is zero. Otherwise a shot fires
				// when it passes shotIntervalFrame, so an interval of 60 fires every 61 frames.
				if(headSS.getAnimeFlag(0) == 0){
					count = 0;
				}
				else{
					count++;
					if(count > shotIntervalFrame){
						count = 0;

						Vector3 tvector = jointFire.transform.position;
						// Direction is the fire joint's z rotation plus degAdd degrees, converted
						// to radians for the bullet; head 2 adds 20 degrees.
						float tf = jointFire.transform.rotation.eulerAngles.z + degAdd;
						switch(headType){
							case 0:
								RatatoskFire tfire = Instantiate(firePrefab,tvector,Quaternion.identity).GetComponent<RatatoskFire>();
								tfire.initTask();
								tfire.setBulletParameter(firePower,fireSpeed,tf * Mathf.Deg2Rad);
								playSE(51,1.0f,1.0f);
							break;
							case 1:
								StraitEnemyBullet tsebullet = Instantiate(firePrefab,tvector,Quaternion.identity).GetComponent<StraitEnemyBullet>();
								tsebullet.initTask();
								tsebullet.setBulletParameter(firePower,fireSpeed,1.0f,tf * Mathf.Deg2Rad,"fire1",false);
								playSE(52,1.0f,1.0f);
							break;
							default:
								StraitEnemyBullet tsebullet1 = Instantiate(firePrefab,tvector,Quaternion.identity).GetComponent<StraitEnemyBullet>();
								tsebullet1.initTask();
								tsebullet1.setBulletParameter(firePower,fireSpeed,1.0f,tf * Mathf.Deg2Rad,"fire2",true);
								playSE(9,1.0f,1.0f);
							break;
					
						}
					}
				}
				break;

			// One-shot death step: stop the animation, tell the parent, play this head's sound,
			// and stop movement before fading.
			case 1024:
				changeEnemyDamageColor();
				headSS.stopAnime();
				headSS.resetForceUpdateFlag();
				parent.headOutCallBack();
				switch(headType){
					case 0:
						playSE(124,0.8f,0.6f);
						break;
					case 1:
						playSE(255,0.8f,0.6f);
						break;
					default:
						playSE(87,0.8f,1.2f);
						break;

				}


				locMode = MoveCharacterBase.LocationMode.THREWFALL;
				hSpeed = 0.0f;
				vSpeed = 0.0f;
				fz ++;
				break;
			case 1025:
				// From alpha 1 set in startHead, the fade passes zero after 63 frames and then
				// hides the head.
				float ta = headSS.alpha;
				ta-=0.016f;
				if(ta<0.0f){
					headSS.setAnimeActive(false);
					fz++;
				}
				else{
					headSS.setColor(ta,headSS.red,headSS.green,headSS.blue);
				}

				break;
			case 1026:
				break;
				
			default:
				break;
		}

		return true;
	}


    public override bool groundBack() {

		// Enters the death state once HP drops below 1, but only once, since fz is already at or
		// past deadSta afterwards.
		if(fz < deadSta && nowHp < 1)fz = deadSta;
		return true;
	}

	public override void groundInit(){
		width = 10.0f;
		height = 10.0f;
		gravity = 0.0025f;

		headSS = SSContainers[0];


		initSS(headSS);
		pl = sys.getPlayer();

		ringId = headSS.getAnimeIndexNo("ring");
		startId = headSS.getAnimeIndexNo("start");


		renderCheckSkip = true;
		nowHp = 1;
	}

	public void setAnime(int id,int loop,int frame,float spd){
		headSS.setAnime(id,loop,frame,spd);
	}

	/// <summary>
	/// Must run after groundInit, because it reads joints from headSS.
	/// </summary>
	public void setParentObj(Chimera p,SpriteStudioContainer mainSS,SpriteStudioContainer ringSS,int headId){
		parent = p;
		headType = headId;

		string tstr1 = "",tstr2 = "";
		switch(headId){
			case 0:
				tstr1 = "joint_fire_a";
				tstr2 = "joint_a";
				firePrefab = parent.ratatoskFirePrefab;
				degAdd = 0.0f;
				firePower = getLevelModValue(parent.baseRatatoskFirePower,parent.hardestRatatoskFirePower);
				fireSpeed = getLevelModValue(parent.baseRatatoskFireSpeed,parent.hardestRatatoskFireSpeed);
				break;
			case 1:
				tstr1 = "joint_fire_b";
				tstr2 = "joint_b";
				firePrefab = parent.fire1Prefab;
				degAdd = 0.0f;
				firePower = getLevelModValue(parent.baseFire1Power,parent.hardestFire1Power);
				fireSpeed = getLevelModValue(parent.baseFire1Speed,parent.hardestFire1Speed);
				break;
			default:
				tstr1 = "joint_fire_c";
				tstr2 = "joint_c";
				firePrefab = parent.fire2Prefab;
				degAdd = 20.0f;
				firePower = getLevelModValue(parent.baseFire2Power,parent.hardestFire2Power);
				fireSpeed = getLevelModValue(parent.baseFire2Speed,parent.hardestFire2Speed);
				break;
		}
		headSS.setTargetRoot(mainSS);
		
		h2r = headSS.getPartsJointObject(tstr2);
		r2h = ringSS.getPartsJointObject(tstr2);
		jointFire = headSS.getPartsJointObject(tstr1);

	}

	/// <summary>
	/// No-op; the parent restarts heads through startHead.
	/// </summary>
	public override void resetActionCharacter(bool total_reset){
		return;
	}

	public override void Final() {



		headSS.destroyColorBlend();


		headSS = null;
		r2h = null;
		h2r = null;
		jointFire = null;

		base.Final();
	}
}
