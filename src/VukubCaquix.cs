/*
 * Runs the first form of a boss as a frame-driven state machine in fz, animating a front and a
 * rear SpriteStudio body with the same clips. After resetActionCharacter it fades in while
 * spawning two companions. It then alternates waiting with walking toward or backing from the
 * player inside limits fixed at spawn, a rock punch followed by a near-freeze, and a homing
 * feather volley. groundBack sends it to the death states once hit points drop below 1; these fade
 * it out on the SpriteStudio camera and end the task.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

/// <summary>
/// ヴクブ・カキシュ形態1
/// </summary>
public class VukubCaquix : L2MobTask.GroundCharacter {

	[Tooltip("移動限界右X距離")]public float backLimitDistance;
	[Tooltip("移動限界左X距離")]public float frontLimitDistance;
	public int BasePunchDamage = 8;
	public int HardestPunchDamage = -1;
	public int BaseRockDamage = 4;
	public int HardestRockDamage = -1;
	public int BaseFeatherDamage = 2;
	public int HardestFeatherDamage = -1;
	public float BaseRockSpeed = 1.0f;
	public float HardestRockSpeed = -1.0f;

	public GameObject RockPrefab;
	public GameObject FeatherPrefab;
	public GameObject CabrakanPrefab;
	public GameObject ZipacnaPrefab;
	public int hardModeDifficulty;

	[Space]
	public ParticleSystem punchEffect;

	private SpriteStudioContainer frontSS;
	private SpriteStudioContainer rearSS;
	private GameObject rockJoint;
	private GameObject featherJoint;
	private int rockDamage;
	private int featherDamage;
	private float rockSpeed;
	private float backLimitX;
	private float frontLimitX;
	private int waitId;
	private int walkId;
	private int deadId;
	private int backId;
	private int preAtkId;
	private int attackId;
	private int actCnt;
	private float fadeAlpha;
	private int waitInterval;
	private float moveSpeed;
	private int rockFreezFrm;
	private bool hardmode;

	//---------------------------
	public override bool groundBack(){
		// The fz < DeadSTANo test keeps the death sequence from restarting every frame once it has
		// begun.
		if(nowHp < 1 && fz < DeadSTANo){
			fz = DeadSTANo;
			hSpeed = vSpeed = 0;
		}	
		return true;
	}

	private void startWaiting(){
		fz = 1;
		hSpeed = 0;
		setBodyAnimation(waitId , 1);
	}

	private void startWalk(){
		fz = 2;
		setBodyAnimation(walkId , 1);
	}

	private void startBack(){
		fz = 3;
		setBodyAnimation(backId , 1);
	}

	/// <summary>
	/// Maps the random value to an extra 2 to 10 degrees; 4, 6 and any unlisted value fall to 10.
	/// </summary>
	private float getRandomDeg(){
		float deg = 0;
		switch(MoveCharacterBase.getRandom(10)){
		case 0:
		case 8:
			deg = 2.0f;
			break;
		case 1:
		case 7:
			deg = 4.0f;
			break;
		case 2:
		case 5:
			deg = 6.0f;
			break;
		case 3:
		case 9:
			deg = 8.0f;
			break;
		default:
			deg = 10.0f;
			break;
		}
		return deg;
	}

	public override bool	groundFirst(){
		switch(fz){
		case 0:
			// actCnt serves as a once-only flag here: the two companions spawn 30 units left and
			// right of the boss on the first intro frame, and actCnt is zeroed again on leaving
			// the state.
			if(actCnt == 0){
				actCnt = 1;
				GameObject obj;
				CabAndZip caz;
				Vector3 pos = actionPosition;
				pos.x -= 30;
				obj = Instantiate(CabrakanPrefab , pos , Quaternion.identity);
				caz = obj.GetComponent<CabAndZip>();
				caz.setRoomGurderMode(this);
				caz.initTask();
				pos.x += 60;
				obj = Instantiate(ZipacnaPrefab , pos , Quaternion.identity);
				caz = obj.GetComponent<CabAndZip>();
				caz.setRoomGurderMode(this);
				caz.initTask();
			}
			// Each frame the body's red value drops 0.0053 while the camera's first colour
			// component rises 0.053, capped at 1. Starting from red 1.0, the body reaches zero
			// after about 189 frames, long after the camera passes 0.9 at frame 17, so the intro
			// ends when the body has faded.
			float alpha = frontSS.red;
			alpha -= 0.0053f;
			fadeAlpha += 0.053f;
			if(fadeAlpha > 1.0f){
				fadeAlpha = 1.0f;
			}
			getL2Core().ScrollSystem.getSSCameraControll().setColor(fadeAlpha, 1.0f, 1.0f, 1.0f);
			if(alpha < 0){
				alpha = 0;
				if(fadeAlpha > 0.9f){
					getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
					zDrawOffset = 0;
					actCnt = 0;	
					fz = 1;
				}
			}
			frontSS.setColor(1.0f, alpha, alpha, alpha);
			rearSS.setColor(1.0f, alpha, alpha, alpha);
			if(frontSS.AnimeEndFlag){
				setBodyAnimation(waitId , 1);
			}
			break;
		case 1:
			// After a full waitInterval and a finished clip the boss decides. It backs off when
			// dis is under 15 (the player within 15 units to its left or anywhere to its right)
			// and advances when the player is more than 80 units away. Otherwise it attacks, which
			// also happens when the needed limit is already reached.
			if(actCnt > waitInterval){
				if(frontSS.AnimeEndFlag){
					float dis = actionPosition.x - pl.getPlayerPositon().x;
					if(dis < 15 && actionPosition.x < backLimitX){
						startBack();
						// Setting actCnt to waitInterval rather than 0 means only one wait frame
						// passes after a walk or back step before the next decision, while attacks
						// restart the full interval.
						actCnt = waitInterval;
						hSpeed = moveSpeed;
					}
					else if(dis > 80 && actionPosition.x > frontLimitX){
						if(hardmode){
							// In hard mode, values 1, 2, 5, 7 and 9 advance, and any other value
							// fires feathers instead.
							switch(MoveCharacterBase.getRandom(10)){
							case 1:
							case 2:
							case 5:
							case 7:
							case 9:
								startWalk();
								actCnt = waitInterval;
								hSpeed = -moveSpeed;
								break;
							default:
								fz = 6;
								break;
							}
						}
						else{
							startWalk();
							actCnt = waitInterval;
							hSpeed = -moveSpeed;
						}
					}
					else{
						actCnt = 0;
						// Values 2, 3, 6, 7 and 9 start the punch wind-up; any other value fires
						// feathers.
						switch(MoveCharacterBase.getRandom(10)){
						case 2:
						case 3:
						case 6:
						case 7:
						case 9:
							fz = 4;
							setBodyAnimation(preAtkId , 1);
							break;
						default:
							fz = 6;
							break;
						}
					}
				}
			}
			else{
				actCnt++;
				if(frontSS.AnimeEndFlag){
					setBodyAnimation(waitId , 1);
				}
			}
			break;
		case 2:
			if(actionPosition.x < frontLimitX){
				actionPosition.x = frontLimitX;
				hSpeed = 0;
			}
			if(frontSS.AnimeEndFlag){
				startWaiting();
			}
			break;
		case 3:
			if(actionPosition.x > backLimitX){
				actionPosition.x = backLimitX;
				hSpeed = 0;
			}
			if(frontSS.AnimeEndFlag){
				startWaiting();
			}
			break;
		case 4:
			if(frontSS.AnimeEndFlag){
				setBodyAnimation(attackId , 1);
				fz = 5;
				actCnt = 0;
			}
			break;
		case 5:
			switch(actCnt){
			case 0:
				// The throw waits for animation flag 0 to read 1; the inner switch only has the
				// actCnt 0 case that case 4 set up.
				if(frontSS.getAnimeFlag(0) == 1){
					actCnt++;
					GameObject obj;
					VucabRock rck;
					float deg;
					obj = Instantiate(RockPrefab , rockJoint.transform.position , Quaternion.identity);
					rck = obj.GetComponent<VucabRock>();
					rck.initTask();
					// Rocks leave at 240 and 250 degrees, each plus 2 to 10. Hard mode adds 230
					// and 260 at half damage, integer-divided so that 5 becomes 2.
					deg = (240.0f + getRandomDeg()) * L2Global.DegToRad;
					rck.setRockParameter(0 , deg , rockSpeed , rockDamage);
					obj = Instantiate(RockPrefab , rockJoint.transform.position , Quaternion.identity);
					rck = obj.GetComponent<VucabRock>();
					rck.initTask();
					deg = (250.0f + getRandomDeg()) * L2Global.DegToRad;
					rck.setRockParameter(1 , deg , rockSpeed , rockDamage);

					if(hardmode){
						obj = Instantiate(RockPrefab , rockJoint.transform.position , Quaternion.identity);
						rck = obj.GetComponent<VucabRock>();
						rck.initTask();
						deg = (230.0f + getRandomDeg()) * L2Global.DegToRad;
						rck.setRockParameter(2 , deg , rockSpeed , rockDamage / 2);
						obj = Instantiate(RockPrefab , rockJoint.transform.position , Quaternion.identity);
						rck = obj.GetComponent<VucabRock>();
						rck.initTask();
						deg = (260.0f + getRandomDeg()) * L2Global.DegToRad;
						rck.setRockParameter(3 , deg , rockSpeed , rockDamage / 2);
					}
					// Only x and y follow the rock joint; the effect keeps its own z.
					Vector3 péntpos = punchEffect.transform.position;
					péntpos.x = rockJoint.transform.position.x;
					péntpos.y = rockJoint.transform.position.y;
					punchEffect.transform.position = péntpos;
					punchEffect.Play();
					playSE(L2SoundManager.DEFINE.BATTLE_83 , 1.0f , 0.9f);
					setYShakeOrder(4.0f , 0.7f);
					actCnt = 0;
					// State 55 slows both bodies to 1% speed for rockFreezFrm frames (50 at Speed
					// 1), then state 56 restores speed and waits for the clip to end.
					fz = 55;
					frontSS.changeAnimeSpeed(Speed * 0.01f);
					rearSS.changeAnimeSpeed(Speed * 0.01f);
				}
				break;
			}
			break;
		case 55:
			actCnt ++;
			if(actCnt > rockFreezFrm){
				frontSS.changeAnimeSpeed(Speed);
				rearSS.changeAnimeSpeed(Speed);
				actCnt = 0;
				fz ++;
			}
			break;
		case 56:
			if(frontSS.AnimeEndFlag){
				actCnt = 0;
				startWaiting();
			}
			break;
		case 6:
			// fz moves to 7 before spawning, so the volley fires once. Normal mode launches 3
			// feathers with third parameter 23, 28 and 33; hard mode launches 5 with 18 to 38 in
			// steps of 5.
			fz = 7;
			setBodyAnimation(waitId , 1);
			HomingEnemyBullet fether;
			playSE(L2SoundManager.DEFINE.BATTLE_52, 1.0f, 1.2f);
			Vector3 jptn = featherJoint.transform.position;
			if(hardmode){
				for(int no = 0 ; no < 5 ; no++){
					fether = Instantiate(FeatherPrefab , jptn , Quaternion.identity).GetComponent<HomingEnemyBullet>();
					fether.initTask();
					fether.setBulletParameter(featherDamage , 1.0f , 18.0f + no * 5.0f , "fether");
				}
			}
			else{
				for(int no = 0 ; no < 3 ; no++){
					fether = Instantiate(FeatherPrefab , jptn , Quaternion.identity).GetComponent<HomingEnemyBullet>();
					fether.initTask();
					fether.setBulletParameter(featherDamage , 1.0f , 23.0f + no * 5.0f , "fether");
				}
			}
			break;
		case 7:
			if(frontSS.AnimeEndFlag){
				actCnt = 0;
				startWaiting();
			}
			break;
		case DeadSTANo + 0:		// 死亡
			setBodyCompletionAnimation(deadId, 10);
			playSE(L2SoundManager.DEFINE.BATTLE_138, 1.0f, 0.85f);
			fz ++;
			break;
		case DeadSTANo + 1:
			if(frontSS.AnimeEndFlag){
				// The body returns to the SpriteStudio camera layer at full white so that the
				// final fade can run on that camera.
				fadeAlpha = 1.0f;
				getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
				getL2Core().ScrollSystem.getSSCameraControll().setColor(Color.white);
				zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ;
				setBodyAnimation(deadId , 1);
				fz ++;
				actCnt = 1;
			}
			break;
		case DeadSTANo + 2:
			enemyDownColorChange();
			// The camera value drops 0.01 a frame from 1.0, so the task ends after roughly 100
			// frames while the body darkens by 0.08 a frame.
			fadeAlpha -= 0.01f;
			if(fadeAlpha < 0){
				getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
				zDrawOffset = 0;
				taskDead();
				taskOut();
			}
			else {
				getL2Core().ScrollSystem.getSSCameraControll().setColor(fadeAlpha, 1.0f, 1.0f, 1.0f);
			}
			break;
		default:
			break;
		}
		return true;
	}

	protected override bool resetParameter() {
		if(base.resetParameter()){
			weaponAttackPower = getLevelModValue(BasePunchDamage , HardestPunchDamage);
			rockDamage = getLevelModValue(BaseRockDamage , HardestRockDamage);
			featherDamage = getLevelModValue(BaseFeatherDamage, HardestFeatherDamage);
			rockSpeed = getLevelModValue(BaseRockSpeed , HardestRockSpeed);
			return true;
		}
		return false;
	}

	public override void groundInit(){
		height = 80.0f;
		width = 80.0f;
		// Limits are fixed from the spawn x: the boss may back right by backLimitDistance and
		// advance left by frontLimitDistance.
		backLimitX = actionPosition.x + backLimitDistance;
		frontLimitX = actionPosition.x - frontLimitDistance;
		preLocMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
		gravity = 0.25f;
		nowHp = 1;
		pl = sys.getPlayer();
		frontSS = SSContainers[ 0 ];
		rearSS = SSContainers[ 1 ];
		Vector3 pos = rearSS.MyObject.transform.localPosition;
		pos .z += 0.5f;
		rearSS.MyObject.transform.localPosition = pos;
		waitId = frontSS.getAnimeIndexNo("wait");
		walkId = frontSS.getAnimeIndexNo("walk");
		backId = frontSS.getAnimeIndexNo("back");
		deadId = frontSS.getAnimeIndexNo("dead");
		preAtkId = frontSS.getAnimeIndexNo("attack0");
		attackId = frontSS.getAnimeIndexNo("attack1");
		frontSS.startColorBlend();
		rearSS.startColorBlend();
		frontSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		rearSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		rockJoint = frontSS.getPartsJointObject("rock_joint");
		featherJoint = frontSS.getPartsJointObject("joint_fether");
		zDrawOffset = 0;
		// Frames to wait between decisions; for example, Speed 1.5 gives 60.
		waitInterval = (int)Mathf.Round(40.0f * Speed);
		fz = 0;
	}

	private void setBodyAnimation(int id , int loop){
		frontSS.setAnime(id , loop , 0 , Speed);
		rearSS.setAnime(id , loop , 0 , Speed);
	}

	private void setBodyCompletionAnimation(int id, int frame){
		frontSS.setCompletionAnime(id , 0 , frame , Speed);
		rearSS.setCompletionAnime(id , 0 , frame , Speed);
	}

	protected override void recoverEnemyDamageColor(){
		if(fz == 0){
			// カーブル・カブキシュ出現中 戦闘終了時に終了する処理で 毎フレーム増減がなされ 元の色に戻せない
			return;
		}
		base.recoverEnemyDamageColor();
	}

	protected override void changeEnemyDamageColor(){
		if(fz == 0){
			// 同上
			return;
		}
		base.changeEnemyDamageColor();
	}
	
	public override void resetActionCharacter(bool total_reset){
		if(total_reset){
			nowHp = 1;
		}
		if(nowHp > 0){
			if(resetParameter()){
				// Speed is clamped to at least 0.1 because moveSpeed and rockFreezFrm divide by
				// it.
				if(Speed <= 0){
					Speed = 0.1f;
				}
				// Bodies and camera start with the first colour component at 0, and fadeAlpha at
				// 0, so state 0 can raise the camera value from zero.
				frontSS.setColor(0, 1.0f, 1.0f, 1.0f);
				rearSS.setColor(0, 1.0f, 1.0f, 1.0f);
				getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
				getL2Core().ScrollSystem.getSSCameraControll().setColor(0, 1.0f, 1.0f, 1.0f);
				zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ;
				fadeAlpha = 0;
				hardmode = (sys.getGameLevel() >= hardModeDifficulty);
				// This works out to Speed / 3, about 0.33 at Speed 1.
				moveSpeed = 10.0f / (30.0f / Speed);
				rockFreezFrm = (int)Mathf.Round(50.0f / Speed);
				hSpeed = 0;
				vSpeed = 0;
				frontSS.setAnimeActive(true);
				rearSS.setAnimeActive(true);
				setBodyAnimation(waitId , 1);
				preLocMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
				locMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
				actCnt = 0;
				fz = 0;
			}
			else{
				taskOut();
			}
		}
		else{
			taskOut();
		}
	}

	protected override void enemyDownColorChange(){
		// Lowers red by 0.08 per call, down to 0, and writes it to the last three colour
		// components of both bodies.
		float redscl = frontSS.red;
		if(redscl > 0.0f){
			redscl = frontSS.red - 0.08f;
			if(redscl < 0.0f){
				redscl = 0.0f;
			}
		}
		frontSS.setColor(1.0f , redscl , redscl , redscl);
		rearSS.setColor(1.0f , redscl , redscl , redscl);
	}

	public override void Final()
	{
		frontSS = null;
		rearSS = null;
		rockJoint = null;
		featherJoint = null;
		base.Final();
	}
}
