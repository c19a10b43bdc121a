/*
 * A grenade sub-weapon that either rolls along the circular floor or is lobbed in an arc, then
 * explodes. SubWeaponInit picks the launch from the player's action-event bits, sets attack from
 * the level and caches the explosion animation and the child light Animator. Each frame
 * subWeaponFirst steps the phase in fz: 0 burns a 180-frame fuse while the roll speed decays and
 * the sprite spins, 1 triggers the blast once, and 2 waits for the fire animation to end.
 * subWeaponBack jumps to phase 1 when anything is hit during phase 0, and Hit registers the hit
 * boxes, widened for the level-2 blast.
 */
using UnityEngine;
using L2MobTask;
/// <summary>
/// アヌ：グレネードボム
/// </summary>
public class AnuGranadeBomb : AnuSubWeaponBase {
	/// <summary>
	/// Attack power given to both the weapon and body hit when subLevel is 0; lv2Attack is used for
	/// every other level.
	/// </summary>
	public int lv1Attack;
	public int lv2Attack;

	//初速度に応じた値
	float addSpd;

	//爆発アニメID
	private int fireId;
	//ボム建てる時間
	private int bombCount;
	//レベルが2なら真
	bool lv2;
	//ライト明度変更用のアニメ
	private Animator lightAnime;

	//初速度保持用
	float tempSpd;
	public AnuGranadeBomb(){
	}

	public override bool subWeaponBack(){
		//起爆
		if(fz == 0 && somethingHit){
			fz = 1;
		}
		return true;
	}

	public override bool subWeaponFirst(){
		bool ret = true;
		
		//前フレームに当たっていたなら区別する。
		//フラグに足して次フレームをその足したものを確認し、前フレームのフラグを消す。
		collHitFlag |= preHitFlg;
		preHitFlg = 0;

		//イベント中は、行動全般が停止する
		if(eventActiveFlg != 0){
			return true;
		}
		switch(fz){
		case 0:


			// The fuse starts at 180, so phase 0 lasts at most 180 frames, or less when the roll
			// speed reaches zero or subWeaponBack detonates the bomb.
			bombCount--;
			if(bombCount < 1)fz++;

			// tempSpd decays toward zero by addSpd per frame; starting from 2.0 with addSpd 2/120,
			// it reaches zero after about 120 frames, which also starts the explosion. gb becomes
			// the spin in degrees per frame, e.g. a speed of 2 gives 12.
			if(tempSpd < 0){
				tempSpd += addSpd;
				if(tempSpd > 0){
					tempSpd = 0;
					fz = 1;
				}
				gb = (int)Mathf.Round(-1.0f * tempSpd*6.0f);
			}else if(tempSpd > 0){
				tempSpd -= addSpd;
				if(tempSpd < 0){
					tempSpd = 0;
					fz = 1;
				}
				gb = (int)Mathf.Round(tempSpd*6.0f);
			}
			switch(preLocMode){
			case MoveCharacterBase.LocationMode.FLY:
				switch(locMode){
				case MoveCharacterBase.LocationMode.FLY:
					// While rolling, the speed is an arc length, so dividing it by the radius
					// gives radians, e.g. 2/243 ≈ 0.0082; the angle is then kept within -π..π.
					gravityRad += tempSpd / floorDistance;
					//回転角度調整
					if(gravityRad > Mathf.PI){
					gravityRad += -2.0f * Mathf.PI;
					}else if(gravityRad < -1.0f*Mathf.PI){
					gravityRad += 2.0f * Mathf.PI;
					}
					fixFloorPosition();
					break;
				default:
					hSpeed = tempSpd;
					break;
				}
				break;

			default:
				switch(locMode){
				case MoveCharacterBase.LocationMode.GROUND:
					// A falling vSpeed is reversed and quartered on landing: -3 becomes 0.75 and
					// the bomb bounces again, while -0.8 gives 0.2, below 0.25, so it snaps onto
					// the floor circle and rolls on with its current hSpeed.
					vSpeed *= -0.25f;
					if(vSpeed < 0.25f){
						locMode = MoveCharacterBase.LocationMode.FLY;
						tempSpd = hSpeed;
						gravityRad = Mathf.Atan2(actionPosition.y,actionPosition.x);
						fixFloorPosition();
						vSpeed = 0;
						hSpeed = 0;
					}else{
						locMode = MoveCharacterBase.LocationMode.FALL;
					}
					break;
				default:
					hSpeed = tempSpd;
					break;
				}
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
			break;
		case 1:
			// Detonation runs only once: motion stops, the fire animation and light play, a sound
			// starts and the screen shakes vertically, then phase 2 waits for the animation to
			// end.
			hSpeed = 0f;
			vSpeed = 0f;
			gravity = 0;

			mainSS.setAnime(fireId,1);
			fz++;

			// explodeFlg is what widens the level-2 attack boxes in Hit.
			explodeFlg = true;
			explosive = false;
			if(lightAnime != null){
				lightAnime.Play("Shotlight Bomb");
			}

			L2SystemCore p = getL2Core();
			p.seManager.releaseGameObjectFromPlayer( p.seManager.playSE(gameObject,54));
			//画面を振動させる。
			Vector2 shakeRange = new Vector2(0,0.04f);
			Vector2 shakeScale = new Vector2(0,0.9f);
			p.screenController.setScreenShake(ref shakeRange,ref shakeScale);
			break;
		case 2:
			if(mainSS.AnimeEndFlag){
				setFinisehdFlag();
			}
			break;
		
		
		}
		return ret;
	}
	public override void SubWeaponInit(ref Vector3 jointPos,int subLevel){
		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		ga = 0;
		gravity = 0.25f;

		//環境との当たり判定するか否か
		envCheck = true;

		//爆弾として機能するか。
		explosive = true;

		int actionEvent = sys.getPlayerEvent().actionEvent;
		locMode = preLocMode = MoveCharacterBase.LocationMode.JUMP;
		// With none of these action-event bits set, the bomb starts rolling on the floor at speed
		// 2; otherwise it is lobbed with hSpeed 2 and vSpeed 3.
		if((actionEvent & 0x20000000) == 0){
			if((actionEvent & 0x2010) == 0){
				locMode = preLocMode = MoveCharacterBase.LocationMode.FLY;
				vSpeed = 0;
				hSpeed = 0;
				tempSpd = 2.0f;
				gravityRad = Mathf.Atan2(actionPosition.y,actionPosition.x);
				fixFloorPosition();
				bombCount = 180;
			}else{
				hSpeed = 2.0f;
				vSpeed = 3.0f;
				tempSpd = 2.0f;
				bombCount = 180;
			}
		}else{
			hSpeed = 2.0f;
			vSpeed = 3.0f;
			tempSpd = hSpeed;
			bombCount = 180;
		}

		switch(subLevel){
		case 0:
			weaponAttackPower = bodyAttackPower = lv1Attack;
			gb = 0;
			lv2 = false;
			break;
		default:
			weaponAttackPower = bodyAttackPower = lv2Attack;
			gb = 0;
			lv2 = true;
			break;
			
		}

		// This is taken before the sign flip below, so addSpd stays positive and the decay in
		// phase 0 works in either direction.
		addSpd = tempSpd/120.0f;

		initPosCheck();
		switch(MoveDirection){
		case ObjectDirection.LEFT:
			hSpeed = -1.0f * hSpeed;
			tempSpd = -1.0f * tempSpd;
			mainSS.setAnime(mainSS.getAnimeIndexNo("bombL"));
			break;
		default:
			mainSS.setAnime(mainSS.getAnimeIndexNo("bombR"));
			break;
		}
		fireId = mainSS.getAnimeIndexNo("bomb_fire");

		//ライト明度の変更用コンポーネントを得る。
		lightAnime = gameObject.GetComponentInChildren<Animator>();

		fz = 0;
		mainSS.setAnimeActive(true);
	}

	public override void Hit(){
		// Hit is skipped while event bits 0x0E are set. Otherwise the totals are reset, and every
		// hit part of every container, except entries flagged 0xff, becomes a rectangle centred on
		// the part and is sent to the task system.
		if((eventActiveFlg & 0x0E) != 0){
			return;
		}
		int i,j,e;
		Vector3 v;
		Vector2 v2;
		Rect r = new Rect();

		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;

		e = SSContainers.Length;
		for(i = 0; i < e; i++){
			SpriteStudioContainer.HITDATA_CONTAINER [] h = SSContainers[i].getHitList();
			for(j = 0; j < SSContainers[i].NumHits; j++){
				if(h[j].hitflag == 0xff)continue;
				SSContainers[i].getHitPartsParameterInFrame(j,out v,out v2);
				// At level 2 during the explosion, attack boxes are 1.2 times the part size around
				// the same centre; e.g. a 20 by 20 part becomes 24 by 24, starting 2 units lower
				// in both x and y.
				if(lv2 && explodeFlg && ((int)hitbox.flag & (int)L2Hit.HITELEMENT.ATTACK) != 0){
					//爆発攻撃なら広域に範囲を取る
					r.x = v.x - (v2.x * 1.2f * 0.5f);
					r.y = v.y - (v2.y * 1.2f * 0.5f);
					r.width = v2.x * 1.2f;
					r.height = v2.y * 1.2f;
				}else{
					//普通なら、ここで当たり判定の座標を決める
					r.x = v.x - (v2.x * 0.5f);
					r.y = v.y - (v2.y * 0.5f);
					r.width = v2.x;
					r.height = v2.y;
				}
				hitbox.vec.x = 0;
				hitbox.vec.y = 0;
				
				setHitContainerToTaskSystem(r,h[j].hitflag);
				sys.setHitData(ref hitbox);
			}
		}

	}
	public override void Final(){
		// Drops the child Animator reference before the base cleanup runs.
		this.lightAnime = null;
		base.Final();
	}
	

}
