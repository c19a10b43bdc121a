/*
 * Fires an instant horizontal beam. On its first active update it measures from the shot to the
 * view edge, or to a wall found by raycast, then moves the shot to the far end and stretches the
 * sprite and hitbox over the whole span; it finishes on the next update. SubWeaponInit sets power,
 * animation and hitbox first, groundFirst drives each update, and Hit submits the hitbox until the
 * shot finishes.
 */
using UnityEngine;

public class Gun : SubWeaponBase {
	public int	lv1Attack;
	public int	lv2Attack;

	/*
	 *	ボスに当たった際に速度を反転する
	 *	return	true:戻り弾として使用
	 *			false:攻撃が成立した時点で消すタイプの攻撃として使用
	 */
	public override bool subWeaponBack(){
		if(somethingHit == true){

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
		L2SystemCore	core;
		bool	ret = true;
		Vector3	basePos = actionPosition;

		// イベント中
		if(eventActiveFlg != 0){
			return(true);
		}
		switch(fz){
		case 0:{
			Vector3	scale;
			bool	isWallHit = false;
			RaycastHit	hit;
			float	dis;
			Rect	wideHit = new Rect();

			scale = mainSS.MyObject.transform.localScale;
			wideHit.yMin = actionPosition.y - 1f;
			wideHit.yMax = actionPosition.y + 1f;
			switch(MoveDirection){
			case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				// The ray starts 20 units behind the shot and reaches 20 units further, and those
				// 20 are taken off the hit distance again. Example: a shot at x 100 with LimitLeft
				// 0 and a wall hit at x 40 gives dis 120 - 40 - 20 = 60, so the shot moves to x 40
				// and the hitbox spans x 39 to 101.
				dis = basePos.x - myView.LimitLeft;
				basePos.x += 20f;
				L2Base.L2Math.addVoidTagName("BarrierWall");
				if(L2Base.L2Math.MyRayCast(ref basePos, 3, out hit, dis + 20f)){
					dis = basePos.x - hit.point.x - 20f;
					isWallHit = true;
				}
				actionPosition.x -= dis;
				wideHit.xMin = actionPosition.x - 1f;
				wideHit.xMax = actionPosition.x + dis + 1f;
				break;
			default:
				dis = myView.LimitRight - basePos.x;
				basePos.x -= 20f;
				L2Base.L2Math.addVoidTagName("BarrierWall");
				if(L2Base.L2Math.MyRayCast(ref basePos, 1, out hit, dis + 20f)){
					dis = hit.point.x - basePos.x - 20f;
					isWallHit = true;
				}
				actionPosition.x += dis;
				wideHit.xMin = actionPosition.x - dis - 1f;
				wideHit.xMax = actionPosition.x + 1f;
				break;
			}
			hitbox.hit = wideHit;
			// Only a wall stop moves the transform and plays the impact sound and effect; a beam
			// that reaches the view edge gets neither.
			if(isWallHit == true){
				transform.position = actionPosition;
				core = getL2Core();
				core.seManager.releaseGameObjectFromPlayer(core.seManager.playSE(gameObject, 104));
				setWallHitEffect();
			}

			// Sprite scale is the beam length over 17, so a 60-unit beam gets a scale of about
			// 3.5.
			scale.x = dis / 17f;
			mainSS.MyObject.transform.localScale = scale;
			++fz;
		}break;
		case 1:
			setFinisehdFlag();
			break;
		}
		mainSS.forceUpdate();
		return(ret);
	}

	public override bool groundFirst(){
		if(eventActiveFlg != 0){
			return(true);
		}
		// Once finished inside the view room, the shot stays alive only while its stopped particle
		// systems still hold particles; with no particle systems it is removed at once.
		if(scrollFinish == true)	return(false);
		if(finished == true){
			if(currentView.isInViewRoom(actionPosition.x, actionPosition.y)){
				int partNum = 0;
				if(prCount == 0)	return(false);
				for(int no = 0;no < prCount;++no){	// 個々のパーティクルが終わったらここの処理は避ける
					mcParticles[no].Stop();
					partNum += mcParticles[no].particleCount;
				}
				if(partNum == 0){
					return(false);
				}else{
					return(true);
				}
			}
			return(false);
		}
		if(subWeaponFirst() == true){
			return(true);
		}
		return(false);
	}

	/*
	 *	攻撃処理。敵に与えるダメージ量の取得等に使います
	 */
	public override void Hit(){
		// The totals are zeroed before the checks, so they read zero even when a finished shot or
		// an eventActiveFlg bit in mask 14 skips the hit.
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;
		if(finished == true)	return;
		if((eventActiveFlg & 14) != 0)	return;

		hitbox.weapon_id = hitWeaponId;
		sys.setHitData(ref hitbox);
	}

	/*
	 *	初期化時のパラメータを設定します。
	 */
	public override void SubWeaponInit(ref Vector3 jointPos, int subLevel){
		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		vSpeed = 0f;
		hSpeed = 0f;
		gravity = 0f;
		locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.SUB_WEAPON;
		if(subLevel == 0){
			weaponAttackPower = bodyAttackPower = lv1Attack;
		}else{
			weaponAttackPower = bodyAttackPower = lv2Attack;
		}

		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mainSS.setAnime(mainSS.getAnimeIndexNo("gunL"), 1, 0);
			hitbox.vec.x = -16f;
			break;
		default:
			mainSS.setAnime(mainSS.getAnimeIndexNo("gunR"), 1, 0);
			hitbox.vec.x = 16f;
			break;
		}
		hitbox.dmg = weaponAttackPower;
		hitbox.go = gameObject;
		hitbox.flag = L2Hit.HITELEMENT.PLAYER | L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.SUB_WEAPON;
		hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
		hitbox.vec.y = 0f;

		fz = 0;
		mainSS.setAnimeActive(true);
	}
}
