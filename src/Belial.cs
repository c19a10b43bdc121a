/*
 * Drives a walking enemy that drops in from above one side of the view and paces between the walls
 * found at start. Every 61 frames it fires a shot at a random angle on the side it faces.
 * resetActionCharacter places and launches it. groundFirst clamps its position, fires, and runs
 * the walk, turn, jump and landing steps from locMode, preLocMode and fz. In hard mode it jumps
 * once per leg when the player is more than 60 units higher. Fire attacks count as guarded, not as
 * damage.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Belial : GroundCharacter{

	public int hardModeDifficulty;
	public int baseFirePower = 4;
	public int hardestFirePower = -1;
	public float baseFireSpeed = 1;
	public float hardestFireSpeed = -1;
	public GameObject firePrefab;
	
	private SpriteStudioContainer mainSS;
	private int deadId;
	private int jumpLId;
	private int jumpRId;
	private int jumpLendId;
	private int jumpRendId;
	private int walkId;
	/// <summary>
	/// Right-facing versions are taken from the index after walkId, turnId and deadId, so each of
	/// those animations must be stored left first, then right.
	/// </summary>
	private int turnId;
	// 炎の威力
	private int firePow;
	private float fireSpd;
	private float moveSpd = 0;
	private GameObject fireJoint = null;
	private int count;
	private bool hardMode;
	/// <summary>
	/// Allows one jump per walking leg; it is cleared on jumping and set again during each turn.
	/// </summary>
	private bool jumpFlg;
	
	private float leftLimit;
	private float rightLimit;





//==========================
	public override bool groundFirst(){

		// The death step runs once; after it, fz stays above DeadSTANo and groundFirst returns
		// without moving or firing.
		if(fz == DeadSTANo){
			fz++;
			taskDead();
			changeEnemyDamageColor();
			playSE(L2SoundManager.DEFINE.EXPLODE_W1,1,0.7f);
			if(MoveDirection == ObjectDirection.LEFT){
				mainSS.setAnime(deadId,1,0);
			}
			else{
				mainSS.setAnime(deadId+1,1,0);
			}
			return true;
		}
		if(fz > DeadSTANo) return true;

		// Clamps the body inside the limits measured in groundInit, whatever moved it this frame.
		if(actionPosition.x < leftLimit){
			actionPosition.x = leftLimit;
		}
		else if(actionPosition.x > rightLimit){
			actionPosition.x = rightLimit;
		}

		count++;
		// count exceeds 60 on every 61st frame, which sets the fire rate.
		if(count > 60){
			count = 0;
			Vector3 pos = fireJoint.transform.position;
			pos.z = actionPosition.z;
			GameObject tmp = Instantiate(firePrefab,pos,Quaternion.identity);
			StraitEnemyBullet set = tmp.GetComponent<StraitEnemyBullet>();
			set.initTask();
			playSE(L2SoundManager.DEFINE.BOMB2,0.8f,1.2f);

			float rad;
			if(MoveDirection == ObjectDirection.LEFT){
				// 左側に移動
				rad = 20;
			}
			else{
				// 右側に移動
				rad = 100;
			}
			// The ten cases add each multiple of 6 from 6 to 60 once. A left-facing shot leaves at
			// 26° to 80° and a right-facing one at 106° to 160°; any value other than 0 to 8 takes
			// the 18° default.
			switch(getRandom(10)){
			case 0:
				rad += 36;
				break;
			case 1:
				rad += 30;
				break;
			case 2:
				rad += 6;
				break;
			case 3:
				rad += 42;
				break;
			case 4:
				rad += 54;
				break;
			case 5:
				rad += 24;
				break;
			case 6:
				rad += 60;
				break;
			case 7:
				rad += 48;
				break;
			case 8:
				rad += 12;
				break;
			default:
				rad += 18;
				break;
			}
			set.setBulletParameter(firePow,fireSpd,1,rad*Mathf.Deg2Rad,"mera",false);
		}
		switch(locMode){
		case LocationMode.GROUND:

			RaycastHit hit;
			switch(preLocMode){
			case LocationMode.GROUND:
				switch(fz){
				case 0:
					if(MoveDirection == ObjectDirection.LEFT){
						// 壁が正面
						if(L2Math.MyRayCast(ref actionPosition,3,out hit,width+moveSpd*5,true) || (collHitFlag & COL_LEFT_WALL) != 0){
							fz = 2;
							mainSS.setAnime(turnId,1,0,Speed);
							playSE(L2SoundManager.DEFINE.RUN,1,0.85f);
						}
						else{
							Vector3 plPos = pl.getPlayerPositon();
							float plH = plPos.y - actionPosition.y;
							if(hardMode && jumpFlg && plH > 60){
								jumpFlg = false;
								vSpeed = 4;						
								locMode = LocationMode.THREWFALL;
								mainSS.setAnime(jumpLId,0,0,Speed);
								jumpParticle.Play();
								playSE(L2SoundManager.DEFINE.DASH_UP,1,1);
							}
							else{
								// Restarting the walk only when the animation ends plays the run
								// sound once per walk cycle.
								if(mainSS.AnimeEndFlag){
									mainSS.setAnime(walkId,0,0,Speed);
									playSE(L2SoundManager.DEFINE.RUN2,1,0.9f);
								}
							}
						}
					}
					else{
						// 壁が正面
						if(L2Math.MyRayCast(ref actionPosition,1,out hit,width+moveSpd*5,true) || (collHitFlag & COL_RIGHT_WALL) != 0){
							fz = 2;
							mainSS.setAnime(turnId+1,1,0,Speed);
							playSE(L2SoundManager.DEFINE.RUN,1,0.85f);
						}
						else{
							Vector3 plPos = pl.getPlayerPositon();
							float plH = plPos.y - actionPosition.y;
							if(hardMode && jumpFlg && plH > 60){
								jumpFlg = false;
								vSpeed = 4;						
								locMode = LocationMode.THREWFALL;
								mainSS.setAnime(jumpRId,0,0,Speed);
								jumpParticle.Play();
								playSE(L2SoundManager.DEFINE.DASH_UP,1,1);
							}
							else{
								if(mainSS.AnimeEndFlag){
									mainSS.setAnime(walkId+1,0,0,Speed);
									playSE(L2SoundManager.DEFINE.RUN2,1,0.9f);
								}
							}
						}
					}
					break;
				case 2:
					// This state runs every frame of the turn. It slows hSpeed by 6.5% a frame, so
					// 2.5 becomes 2.3375, then reverses to full speed in the new direction when
					// the turn animation ends.
					turnParticle.Play();
					jumpFlg = true;
					if(MoveDirection == ObjectDirection.LEFT){
						// 左を向いている時
						if(mainSS.AnimeEndFlag){
							MoveDirection = ObjectDirection.RIGHT;
							mainSS.setAnime(walkId+1,0,0,Speed);
							hSpeed = moveSpd;
							fz = 0;
						}
						else{
							hSpeed -= hSpeed*0.065f;
						}
					}
					else{
						// 右を向いている時
						if(mainSS.AnimeEndFlag){
							MoveDirection = ObjectDirection.LEFT;
							mainSS.setAnime(walkId,0,0,Speed);
							hSpeed = -moveSpd;
							fz = 0;
						}
						else{
							hSpeed -= hSpeed*0.065f;
						}
					}
					break;
				}

				break;
			default:
				// 着地した時
				landingParticle.Play();
				playSE(L2SoundManager.DEFINE.RUN2,1,1);
				// Bounces by reversing and scaling the landing speed. A landing vSpeed of -4
				// becomes 0.6, which is at least 0.5, so it falls again; -2 becomes 0.3, and it
				// settles into walking.
				vSpeed *= -0.15f;
				if(vSpeed < 0.5f){
					if(MoveDirection == ObjectDirection.RIGHT){
						// 右を向いている時
						mainSS.setAnime(jumpRendId,1,0,Speed);
						hSpeed = moveSpd;
					}
					else{
						// 左を向いている時
						mainSS.setAnime(jumpLendId,1,0,Speed);
						hSpeed = -moveSpd;
					}
					vSpeed = 0;
					fz = 0;
				}
				else{
					locMode = LocationMode.FALL;
				}
				break;
			}
			break;
		case LocationMode.THREWFALL:
			// The entry fall stays in THREWFALL until it is descending and more than 60 units
			// under the view top, then becomes an ordinary FALL.
			if(vSpeed < 0 && actionPosition.y < myView.LimitTop - 60){
				locMode = LocationMode.FALL;
			}
			break;
		default:

			// 空中にいる時
			switch(preLocMode){
			// Plays the jump animation on the first airborne frame after leaving the ground.
			case LocationMode.GROUND:
				// 地上から空中に移動した時 = ジャンプの開始時
				if(MoveDirection == ObjectDirection.RIGHT){
					// 右を向いている時
					mainSS.setAnime(jumpRId,1,0,Speed);
				}
				else{
					// 左を向いている時
					mainSS.setAnime(jumpLId,1,0,Speed);
				}
				break;
			}
			break;
		}

		return true;
	}



	public override bool MoveCharacterHitCallBack(ref L2Hit.HITRET data){
		// Returns false without recording anything once hitElmList is full.
		if(hitElmList.Length <= hitResCount) return false;
		switch(data.tac){
		case L2Hit.L2HITTACTICS.ATTAKER:
			if((data.element & L2Hit.HITELEMENT.SUB_WEAPON) != 0){
				// シールドに当たった時
				totalShield ++;
				hitElmList[hitResCount] = HitResponseType.SHIELD;
			}
			else{
				// 武器に当たった時
				totalHit ++;
				hitElmList[hitResCount] = HitResponseType.HIT;
			}
			break;
		case L2Hit.L2HITTACTICS.DEFENDER:
			// Fire-element attacks never add to totalDmg: hits from an ExplodeGusScript object are
			// dropped, and others go into totalGuard.
			if((data.element & L2Hit.HITELEMENT.ATK_FIRE) != 0){
				if(data.go.GetComponent<ExplodeGusScript>() != null){
					return false;
				}
				totalGuard += data.dmg;
				hitElmList[hitResCount] = HitResponseType.EL_GUARD;
			}
			else{
				// ダメージを受けた時の処理
				totalDmg += data.dmg;
				hitElmList[hitResCount] = HitResponseType.DAMAGE;
			}
			break;
		case L2Hit.L2HITTACTICS.SHIELDING:
			// シールドする
			hitElmList[hitResCount] = HitResponseType.GUARD;
			totalGuard += data.dmg;
			break;
		}
		hitresList[hitResCount] = data;
		hitResCount ++;
		somethingHit = true;

		return true;
	}

	
	public override bool groundBack(){
		if(fz < deadSta){
			if(nowHp < 1) fz = deadSta;
		}
		
		return true;	
	}



	public override void groundInit(){

		width = 40;
		height = 20;
		gravity = 0.125f;

		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1,0,0,0);
		mainSS.setAnimeActive(false);
		walkId = mainSS.getAnimeIndexNo("walkL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		deadId = mainSS.getAnimeIndexNo("deadL");
		jumpLId = mainSS.getAnimeIndexNo("jumpL");
		jumpLendId = mainSS.getAnimeIndexNo("jumpLend");
		jumpRId = mainSS.getAnimeIndexNo("jumpR");
		jumpRendId = mainSS.getAnimeIndexNo("jumpRend");
		fireJoint = mainSS.getPartsJointObject("joint");
		// プレイヤーのデータを取っておく
		pl = sys.getPlayer();


		RaycastHit hit;
		// Walls are searched up to 360 units each way from the start position; where none is found
		// the view edge is used, and each limit sits half a width inside.
		if(L2Math.MyRayCast(ref startPosition,3,out hit,360,true)){
			leftLimit = hit.point.x + 0.5f * width;
		}
		else{
			leftLimit = myView.LimitLeft + 0.5f * width;
		}
		if(L2Math.MyRayCast(ref startPosition,1,out hit,360,true)){
			rightLimit = hit.point.x - 0.5f * width;
		}
		else{
			rightLimit = myView.LimitRight - 0.5f * width;
		}



		nowHp = 1;

	}
	


	// パラメータ等の初期設定が成功したらtrue、失敗したらfalse
	protected override bool resetParameter(){
		if(base.resetParameter()){

			firePow = getLevelModValue(baseFirePower,hardestFirePower);
			fireSpd = getLevelModValue(baseFireSpeed,hardestFireSpeed);
			return true;
		}
		else{
			return false;
		}
	}

	
	public override void resetActionCharacter(bool total_reset){


		// A total reset revives Belial with 1 hit point; otherwise a dead Belial is removed by
		// taskOut.
		if(total_reset){
			nowHp = 1;
		}


		if(nowHp > 0){


			if(resetParameter()){
				moveSpd = 2.5f*Speed;

				// Starts 10 units beyond the edge opposite its facing and 20 above the top, moving
				// toward the view; with Speed 1 it moves at 2.5.
				if(MoveDirection == ObjectDirection.LEFT){
					mainSS.setAnime(jumpLId,0,0,Speed);
					hSpeed = -moveSpd;
					actionPosition.x = myView.LimitRight + 10;
				}
				else{
					mainSS.setAnime(jumpRId,0,0,Speed);
					hSpeed = moveSpd;
					actionPosition.x = myView.LimitLeft - 10;
				}
				mainSS.setAnimeActive(true);
				actionPosition.y = myView.LimitTop + 20;
				vSpeed = 0;
				fz = 0;
				locMode = preLocMode = LocationMode.THREWFALL;
				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;


				hardMode = (hardModeDifficulty <= nowGameLevel) ? true : false;
	
			}
			else{
				taskOut();
			}
		}
		else{
			taskOut();
		}
	}

	public override void Final(){
		// The colour blend is freed before the sprite and fire joint references are dropped and
		// base.Final runs.
		mainSS.destroyColorBlend();
		mainSS = null;
		fireJoint = null;
		base.Final();
	}



}
