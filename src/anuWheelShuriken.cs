/*
 * A wheel shuriken that is thrown and, on touching the floor, snaps onto the circular floor, runs
 * a full turn along it, then flies off. SubWeaponInit sets speed, attack, durability and spin from
 * the level and derives the angular step. subWeaponFirst moves the shuriken by phase and locMode
 * and spins the sprite, while subWeaponBack wears its durability down on hits.
 */
using UnityEngine;
using L2MobTask;
/// <summary>
/// アヌ：車手裏剣
/// </summary>
public class AnuWheelShuriken : AnuSubWeaponBase {
	public float lv1Speed;
	public float lv2Speed;
	public int lv1Attack;
	public int lv2Attack;

	//角度設置用
	float addRadSpd;
	
	//回転してると思われる角度の移行量
	float movedRad;
	public AnuWheelShuriken(){
	}

	//当たったら壊れる
	public override bool subWeaponBack(){
		// Each HIT response against a non-barrier target costs nowHp that target's current hit
		// points, while a barrier hit only reduces totalHit. For example, nowHp 20 minus 15 leaves
		// 5, and a further 8 gives -3, which finishes the shuriken. A shield hit finishes it at
		// once.
		if(somethingHit){
			//攻撃的なヒットの場合はHPを減らして、環境にあたった場合は即終了
			if(totalHit > 0){
				int i;
				GroundCharacter mcb;

				for(i = 0; i < hitResCount && totalHit > 0;i++){
				if(hitElmList[i] != HitResponseType.HIT)continue;
					if(hitresList[i].go.GetComponent<BarrierGenerator>() == null){
						//これは攻撃による相殺
						mcb = hitresList[i].go.GetComponent<GroundCharacter>();
					if(mcb != null){
						nowHp -= mcb.NowHitPoint;
					}
				}else{
					totalHit --;
					}

				}

				if(nowHp < 1){
					setFinisehdFlag();
				}

			}else if(totalShield > 0){
				setFinisehdFlag();
			}

		}
		return true;
	}

	public override bool subWeaponFirst(){
		switch(fz){
		case 0:

			switch(locMode){
			case MoveCharacterBase.LocationMode.FLY:

				// Runs around the floor circle; addRadSpd is hSpeed/floorDistance, so a speed of 3
				// turns about 0.0123 rad per frame.
				gravityRad += addRadSpd;
				//回転角度調整
				if(gravityRad > Mathf.PI){
					gravityRad += -2.0f * Mathf.PI;
				}else if(gravityRad < -1.0f*Mathf.PI){
					gravityRad += 2.0f * Mathf.PI;
				}
				fixFloorPosition();
				movedRad += addRadSpd;
				// After a full turn in either direction, it leaves with the last frame's change in
				// position as its velocity.
				if(movedRad > Mathf.PI*2.0f || movedRad < -Mathf.PI*2.0f){

					hSpeed = actionPosition.x - preActionPosition.x;
					vSpeed = actionPosition.y - preActionPosition.y;
					locMode = MoveCharacterBase.LocationMode.THREWFALL;
				}
				break;

			case MoveCharacterBase.LocationMode.GROUND:

				//ある程度壁に近づいたら速度を0にして浮かせる
				vSpeed = 0;
				hSpeed = 0;
				gravityRad = Mathf.Atan2(actionPosition.y,actionPosition.x);
				fixFloorPosition();
				locMode = MoveCharacterBase.LocationMode.FLY;
				movedRad = 0;
				playSE(79);
				break;
			default:

				//消失判定
				if(!myView.isInView(actionPosition.x,actionPosition.y)){
					setFinisehdFlag();
				}
				break;
				
			}

		break;

		case 1:

			//自由落下
			break;

		case 2:

			setFinisehdFlag();
			break;
		}

		//地面だった時の角度処理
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
		//垂直も同様に確定。
		mainSS.MyObject.transform.localRotation=Quaternion.AngleAxis(ga,Vector3.back);
		mainSS.forceUpdate();
		return true;
	}

	public override void weaponRotate(float rotateRad){
		// Adds the rotation in whole degrees and wraps the result; e.g. 350 plus 0.5 rad (29)
		// gives 379, which becomes 19.
		ga += Mathf.RoundToInt(rotateRad * Mathf.Rad2Deg);
		ga = ga<0?ga + 360:ga>360?ga - 360:ga;
		base.weaponRotate(rotateRad);
	}

	public override void SubWeaponInit(ref Vector3 jointPos,int subLevel){
		
		width = 2.0f;
		height = 6.0f;
		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		//環境との当たり判定するか否か
		envCheck = true;
		vSpeed = 0.5f;
		hSpeed = 0;
		gravity = 0.25f;
		ga = 0;
		locMode = preLocMode = MoveCharacterBase.LocationMode.JUMP;
		
		switch(subLevel){
		case 0:
			hSpeed = lv1Speed;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			// Durability used by subWeaponBack: twice the attack at level 0, and four times at
			// higher levels.
			nowHp = weaponAttackPower *2;
			gb = 6;
			break;
		default:
			hSpeed = lv2Speed;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			nowHp = weaponAttackPower *4;
			gb = 8;
			break;
		}

		
		switch(MoveDirection){
		case ObjectDirection.LEFT:
			hSpeed = -1.0f * hSpeed;
			mainSS.setAnime(mainSS.getAnimeIndexNo("r_shurikenL"));
			break;
		default:
			mainSS.setAnime(mainSS.getAnimeIndexNo("r_shurikenR"));
			break;
		}
		addRadSpd = hSpeed / floorDistance;
		metalWeapon = true;
		initPosCheck();
		
		fz = 0;
		mainSS.setAnimeActive(true);
	}
	
}
