/*
 * A caltrop thrown behind the player that bounces on the circular floor, settles, and stays for a
 * level-dependent number of frames. SubWeaponInit sets the throw speeds, attack, lifetime and
 * animations from subLevel. In phase 0, subWeaponFirst handles the bouncing, the switch away from
 * the launch animation and the slide onto the floor; in phase 1 it counts the lifetime down.
 * subWeaponBack ends the caltrop on any hit.
 */
using UnityEngine;
using L2MobTask;
/// <summary>
/// アヌ：巻菱
/// </summary>
public class AnuMakibishi : AnuSubWeaponBase {
	public int lv1Attack;
	public int lv2Attack;
	/// <summary>
	/// Lifetime in frames after the caltrop settles, counted down in phase 1; the lv1 values apply
	/// to subLevel 0 and 1, and the lv2 values to all higher levels.
	/// </summary>
	public int lv1Frames;
	public int lv2Frames;
	private int count;		//設置後の残りフレーム
	int flyCount;			//宙に舞ってからのカウント
	/// <summary>
	/// True while the launch animation is shown. It is cleared on the first landing, or after 30
	/// frames outside AIR, and at that point animeId is played.
	/// </summary>
	bool pldmgOn;			//プレイヤーにHITたらダメなんスカ

	int animeId;			//アニメID

	//角度設置用
	float addRad;

	public AnuMakibishi(){
	}

	public override bool subWeaponBack(){
		//地形相手や、敵に当たれば終了。プレイヤーは関係ない。
		if(somethingHit){
			setFinisehdFlag();
		}
		return true;
	}

	public override bool subWeaponFirst(){
		bool ret = true;
		// The position is put back at the end of the frame, so this method only changes state,
		// speed and angle, apart from the floor snap.
		Vector3 backupPos = actionPosition;

		//イベント中は、行動全般が停止する
		if (eventActiveFlg != 0) {
			return true;
				}
		switch(fz){
		case 0:
			//回転しながら飛び落ちるフェーズ
			switch(preLocMode){
			case MoveCharacterBase.LocationMode.FLY:
				switch(locMode){
				case MoveCharacterBase.LocationMode.FLY:

					// Slides along the floor circle by addRad radians per frame before settling.
					gravityRad += addRad;
					fixFloorPosition();
					backupPos = actionPosition;

					//回転角度調整
					if(addRad < 0){
						addRad *= 0.5f;
						
						//地面についたら
						if(addRad > -0.1f){
							addRad = 0;
							fz=1;
						}
					}else if(addRad > 0){
						addRad *= 0.5f;
						
						//地面についたら
						if(addRad > -0.1f){
							addRad = 0;
							fz=1;
						}
					}

					break;
				default:

					// If it has just left FLY mode, it is re-snapped to the floor at its current
					// angle, stopped, and sent to the settled phase.
					gravityRad = Mathf.Atan2(actionPosition.y,actionPosition.x);
					fixFloorPosition();
					backupPos = actionPosition;
					vSpeed = 0;
					hSpeed = 0;
					fz=1;
					break;
				}
				break;
				
			default:
				switch(locMode){
				case MoveCharacterBase.LocationMode.GROUND:

					L2SystemCore l = getL2Core();
					// The landing sound plays on every frame of ground contact in this phase,
					// which includes each bounce.
					l.seManager.releaseGameObjectFromPlayer( l.seManager.playSE(gameObject,102));
					
					//きちっと置かれたら攻撃判定を消す。
					if(pldmgOn){
					pldmgOn = false;
					mainSS.setAnime(animeId,0);
					}

					// Only a downward hit bounces: vSpeed is reversed and scaled by 0.22. For
					// example, -1.5 gives 0.33, which is at least the gravity of 0.25, so it
					// bounces again; -1.0 gives 0.22 and it settles.
					if(vSpeed < 0){

						vSpeed *= -0.22f;
						hSpeed *= 0.5f;

						if(vSpeed < gravity){
							
							locMode = MoveCharacterBase.LocationMode.FLY;
							//生成時の移動スピードを回転で割る。
							addRad = (hSpeed/floorDistance);
							gravityRad = Mathf.Atan2(actionPosition.y,actionPosition.x);
							fixFloorPosition();
							backupPos = actionPosition;
							vSpeed = 0;
							hSpeed = 0;
						}else{
							locMode = MoveCharacterBase.LocationMode.FALL;
						}
						
					}
					break;
					
				default:

					if(envMode != MoveCharacterBase.EnvironmentalMode.AIR && pldmgOn){
						flyCount++;
						if(flyCount > 30){
							pldmgOn = false;
							
							mainSS.setAnime(animeId,0);
						}
					}

					break;
				}
				break;			

			}

			break;

		case 1:
			// Counts the lifetime down. While it is still in FLY it stays where it is; any other
			// mode sends it back to phase 0 so it falls and bounces again.
			count--;
			if(count < 1){
				setFinisehdFlag();
				}else{
				//着地したり壁にビチッと張り付けるとひっくり返るようになっている
					switch(locMode){
					case MoveCharacterBase.LocationMode.FLY:
						break;
					default:
						fz = 0;
						break;
					}
			}

			break;

		case 2:
			setFinisehdFlag();
			break;
		
		
		}

		//fz0の時にしか回転しない。というか、最後に設置するまでは直立しないって事
		if(fz==0){
			switch(MoveDirection){
			case ObjectDirection.LEFT:
				ga -= gb;
				ga = (ga<0)?ga + 360:ga;
				break;
			default:
				ga += gb;
				ga = (ga>360)?ga - 360:ga;
				break;
			}
		}
		mainSS.MyObject.transform.localRotation=Quaternion.AngleAxis(ga,Vector3.back);
		
		actionPosition = backupPos;
		mainSS.forceUpdate();
		return ret;
	}
	public override void SubWeaponInit(ref Vector3 jointPos,int subLevel){
		width = 4.0f;
		height = 4.0f;
		gravity = 0.25f;
		//環境との当たり判定するか否か
		envCheck = true;

		collHitFlag |= preHitFlg;
		preHitFlg = 0;

		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;

		vSpeed = 0;
		hSpeed = 0;
		ga = 0;
		locMode = preLocMode = MoveCharacterBase.LocationMode.JUMP;
		pldmgOn = true;
		flyCount = 0;

		// Levels 0 and 2 use the low, slower throw with the b animations, 1 and 3 use the higher f
		// throw, and any other level uses a flatter, faster b throw; every level spins 6 degrees
		// per frame.
		switch(subLevel){
		
		case 0:
			hSpeed = 0.8f;
			vSpeed = 1.0f;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			count = lv1Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_bPre"),0,0,1.0f);
			animeId = mainSS.getAnimeIndexNo("makibishi_b");
			break;
		case 1:
			hSpeed = 1.2f;
			vSpeed = 1.7f;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			count = lv1Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_fPre"),0,0,1.0f);
			animeId = mainSS.getAnimeIndexNo("makibishi_f");
			break;
		case 2:
			hSpeed = 0.8f;
			vSpeed = 1.0f;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			count = lv2Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_bPre"),0,0,1.0f);
			animeId = mainSS.getAnimeIndexNo("makibishi_b");
			break;
		case 3:
			hSpeed = 1.2f;
			vSpeed = 1.7f;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			count = lv2Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_fPre"),0,0,1.0f);
			animeId = mainSS.getAnimeIndexNo("makibishi_f");
			break;
		default:
			hSpeed = 1.6f;
			vSpeed = 1.2f;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			count = lv2Frames;
			gb = 6;
			mainSS.setAnime(mainSS.getAnimeIndexNo("makibishi_bPre"),0,0,1.0f);
			animeId = mainSS.getAnimeIndexNo("makibishi_b");
			break;
		}
		metalWeapon = true;
		
		// initPosCheck runs with MoveDirection temporarily reversed, and the direction is then
		// restored. hSpeed is negated only when facing right, so the caltrop always travels
		// opposite to the facing direction.
		switch(MoveDirection){
		case ObjectDirection.RIGHT:
			MoveDirection = ObjectDirection.LEFT;
			initPosCheck();
			MoveDirection = ObjectDirection.RIGHT;
			hSpeed = -1.0f * hSpeed;
			gb *= -1;
			break;
		default:
			MoveDirection = ObjectDirection.RIGHT;
			initPosCheck();
			MoveDirection = ObjectDirection.LEFT;
			break;
		
		}


		fz = 0;
		mainSS.setAnimeActive(true);
	}
}
