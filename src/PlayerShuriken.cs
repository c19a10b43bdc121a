/*
 * Throws a spinning shuriken that flies straight with no gravity. On a wall contact subWeaponBack
 * rebounds it and sets fz to 1, and subWeaponFirst then removes its attack power and fades it out.
 * A target or shield hit, collision bits 48, or snow finish it directly.
 */
using UnityEngine;
using L2MobTask;

public class PlayerShuriken : SubWeaponBase {
	public float	lv1Speed;
	public float	lv2Speed;
	public int		lv1Attack;
	public int		lv2Attack;

	/*
	 *	ボスに当たった際に速度を反転する
	 *	return	true:戻り弾として使用
	 *			false:攻撃が成立した時点で消すタイプの攻撃として使用
	 */
	public override bool subWeaponBack(){
		L2SystemCore	core;
		if(somethingHit == true){
			if(totalHit > 0){	// 対象に当たった
				// Attack hits on objects that carry a BarrierGenerator are not counted. The
				// shuriken finishes only if a hit remains after that, so it keeps flying when
				// every hit was on such an object.
				for(int no = 0;(no < hitResCount) && (totalHit > 0);++no){
					if(hitElmList[no] == 0){	// 攻撃判定だったら
						if(hitresList[no].go.GetComponent<BarrierGenerator>() != null){	// 障壁より手前にある
							--totalHit;
						}
					}
				}
				if(totalHit > 0){
					setFinisehdFlag();
				}
			}else if(totalShield > 0){	// シールドに当たった
				setFinisehdFlag();
			}
		}else	switch(fz){
		case 0:
			// A wall ahead bounces the shuriken back at a fifth of its speed and releases the
			// sound, while a wall behind only shows the effect. When moving right, either wall
			// also gives it a slight gravity of 0.015 so it sinks.
			switch(MoveDirection){
			case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				if((collHitFlag & 8) != 0){	// 左壁に当たっている
					core = getL2Core();
					getL2Core().seManager.releaseGameObjectFromPlayer(core.seManager.playSE(gameObject, 104));
					setWallHitEffect();
					hSpeed *= -0.2f;
					++fz;
				}else if((collHitFlag & 4) != 0){// 右壁に当たっている
					setWallHitEffect();
					playSE(104);
					++fz;
				}
				break;
			default:
				if((collHitFlag & 4) != 0){// 右壁に当たっている
					core = getL2Core();
					getL2Core().seManager.releaseGameObjectFromPlayer(core.seManager.playSE(gameObject, 104));
					setWallHitEffect();
					hSpeed *= -0.2f;
					gravity = 0.015f;
					++fz;
				}else if((collHitFlag & 8) != 0){	// 左壁に当たっている
					gravity = 0.015f;
					setWallHitEffect();
					playSE(104);
					++fz;
				}
				break;
			}
			break;
		default:
			break;
		}
		return(true);
	}

	/*
	 *	武器の動的挙動。
	 *	returnが偽の場合、武器は即座に消える。
	 *	return	true;生存
	 *			false:死亡
	 */
	/// <summary>
	/// 更新
	/// </summary>
	/// <returns>	true    		生存
	///				false			死亡</returns>
	public override bool subWeaponFirst(){
		bool	ret = true;
		collHitFlag |= preHitFlg;
		preHitFlg = 0;
		Vector3	basePos = actionPosition;

		// イベント中
		if(eventActiveFlg != 0){
			return(true);
		}
		// Collision bits 48 finish the shuriken at once, with a rebound and sound if it was still
		// in flight.
		if((collHitFlag & 48) != 0){
			if(fz == 0){
				playSE(104);
				hSpeed *= -0.2f;
				++fz;
			}
			setFinisehdFlag();
			return(true);
		}
		if(envMode == L2MobTask.MoveCharacterBase.EnvironmentalMode.SNOW){
			setFinisehdFlag();
			return(true);
		}

		switch(fz){
		case 0:
			break;
		case 1:	// ここから消滅
			weaponAttackPower = 0;
			// Alpha drops by 0.2 per update, so a fully opaque shuriken finishes after about five
			// updates.
			float	a = mainSS.alpha;
			a -= (1.0f / 5.0f);	// 5フレームで消す
			if(a > 0){
				mainSS.setColor(a, 0f, 0f, 0f);
			}else	{
				setFinisehdFlag();
			}
			break;
		case 2:
			setFinisehdFlag();
			break;
		}

		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			ga -= gb;
			ga = ga < 0 ? ga + 360 : ga;
			break;
		default:
			ga += gb;
			ga = ga > 360 ? ga - 360 : ga;
			break;
		}
		mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis(ga, Vector3.back);
		actionPosition = basePos;
		mainSS.forceUpdate();
		return(ret);
	}

	/*
	 *	初期化時のパラメータを設定します。
	 */
	public override void SubWeaponInit(ref Vector3 jointPos, int subLevel){
		gravity = 0f;
		locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.FLY;
		envCheck = true;
		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		vSpeed = 0f;
		hSpeed = 0f;
		ga = 0;
		switch(subLevel){
		case 0://通常
			hSpeed = lv1Speed;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			// gb is the spin in degrees per update: 6 at level 0 and 8 otherwise.
			gb = 6;
			break;
		default://火の付与
			hSpeed = lv2Speed;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			gb = 8;
			break;
		}
		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mainSS.setAnime(mainSS.getAnimeIndexNo("shurikenL"), 0, 0);
			hSpeed = -1f * hSpeed;
			break;
		default:
			mainSS.setAnime(mainSS.getAnimeIndexNo("shurikenR"), 0, 0);
			break;
		}
		metalWeapon = true;
		initPosCheck();
		fz = 0;
		mainSS.setAnimeActive(true);
	}
}
