/*
 * Throws a spinning disc that keeps its own spin state in nowdeg and degval. Any hit reported by
 * somethingHit makes subWeaponBack return false. A wall contact zeroes its attack power and starts
 * a fade in subWeaponFirst, and collision bits 48 finish it at once.
 */
using UnityEngine;

public class PowerDisc : SubWeaponBase {
	public float	lv1Speed;
	public float	lv2Speed;
	public int		lv1Attack;
	public int		lv2Attack;
	private float	nowRad;
	private float	addRad;
	private int		nowdeg;
	private int		degval;

	/*
	 *	ボスに当たった際に速度を反転する
	 *	return	true:戻り弾として使用
	 *			false:攻撃が成立した時点で消すタイプの攻撃として使用
	 */
	public override bool subWeaponBack(){
		if(somethingHit == true){
			return(false);
		}
		return(true);
	}

	/*
	 *	武器の動的挙動。
	 *	returnが偽の場合、武器は即座に消える。
	 *	return	true;生存
	 *			false:死亡
	 */
	public override bool subWeaponFirst(){
		bool	ret = true;
		Vector3	basePos = actionPosition;

		// イベント中
		if(eventActiveFlg != 0){
			return(true);
		}
		if((collHitFlag & 48) != 0){
			setFinisehdFlag();
			return(true);
		}

		switch(fz){
		case 0:
			switch(MoveDirection){
			case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				if((collHitFlag & 8) != 0){	// 左壁に当たっている
					hSpeed *= -0.2f;
					weaponAttackPower = 0;
					++fz;
				}else if((collHitFlag & 4) != 0){// 右壁に当たっている
					weaponAttackPower = 0;
					++fz;
				}
				break;
			default:
				// Hitting the wall ahead while moving right reverses speed and spin at a fifth,
				// rounded: degval 8 becomes -1.6, rounded to -2. The disc also switches to
				// additive blending and gets slight gravity.
				if((collHitFlag & 4) != 0){// 右壁に当たっている
					hSpeed *= -0.2f;
					gravity = 0.015f;
					weaponAttackPower = 0;
					++fz;
					degval = Mathf.RoundToInt((float)degval * -0.2f);
					mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
					mainSS.setColor(1.0f, 0f, 0f, 0f);
				}else if((collHitFlag & 8) != 0){	// 左壁に当たっている
					gravity = 0.015f;
					weaponAttackPower = 0;
					++fz;
					mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
					mainSS.setColor(1.0f, 0f, 0f, 0f);
				}
				break;
			}
			break;
		case 1:	// ここから消滅
			// When alpha runs out, fz goes to 3, which no case here handles, so only the spin
			// below keeps running.
			float	a = mainSS.alpha;
			a -= (1.0f / 5.0f);	// 5フレームで消す
			if(a > 0){
				mainSS.setColor(a, 0f, 0f, 0f);
			}else	{
				fz = 3;
			}
			break;
		case 2:
			fz = 3;
			break;
		}

		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			nowdeg -= degval;
			nowdeg = nowdeg < 0 ? nowdeg + 360 : nowdeg;
			break;
		default:
			nowdeg += degval;
			nowdeg = nowdeg > 360 ? nowdeg - 360 : nowdeg;
			break;
		}
		mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis(nowdeg, Vector3.back);
		actionPosition = basePos;
		return(ret);
	}

	/*
	 *	初期化時のパラメータを設定します。
	 */
	public override void SubWeaponInit(ref Vector3 jointPos, int subLevel){
		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		// The shurikenL animation is used for both facings; only the signs of speed and spin
		// change with direction.
		mainSS.setAnime(mainSS.getAnimeIndexNo("shurikenL"), 0, 0);
		vSpeed = 0f;
		hSpeed = 0f;
		nowdeg = 0;
		switch(subLevel){
		case 0:	// 通常
			hSpeed = lv1Speed;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			degval = 6;
			break;
		default:	// 火の付与
			hSpeed = lv2Speed;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			degval = 8;
			break;
		}
		// Left-facing discs get negated speed and spin, while other facings keep them positive.
		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			hSpeed = -1f * hSpeed;
			degval *= -1;
			break;
		}
		fz = 0;
		mainSS.setAnimeActive(true);
	}
}
