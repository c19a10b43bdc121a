/*
 * Runs a beam shot that travels horizontally at a level-dependent speed and fades out after
 * meeting a wall. subWeaponBack ends it on shield responses. When nothing was hit, subWeaponBack
 * moves it from flight (fz 0) to fading (fz 1) on wall contact. subWeaponFirst ends it at once on
 * floor or roof contact and, while fading, zeroes its attack and lowers its alpha each frame.
 */
using UnityEngine;
using L2Hit;
using L2MobTask;

public class DoguBeam : SubWeaponBase {
	public	float	lv1Speed;
	public	float	lv2Speed;
	public int		lv1Attack;
	public int		lv2Attack;

	//!< 反射復帰
	public override bool subWeaponBack() {
		if(somethingHit) {
			// Barrier hits use up totalHit; the beam ends only if hits other than barriers remain.
			if (totalHit > 0) {	// カウンターラウンドシールド(2以上の時)
				for(int i = 0; i < hitResCount && totalHit > 0;i++) {
					if (hitElmList[i] != HitResponseType.HIT)
						continue;
					if (hitresList[i].go.GetComponent<BarrierGenerator>() != null)
						totalHit--;
				}
				if(totalHit > 0)
					setFinisehdFlag();
			} else if (totalShield > 0) {	// マジシャンシールド
				setFinisehdFlag();
			}
		} else {
			switch (fz) {
			case 0:
				if (MoveDirection == ObjectDirection.LEFT) {
					// A wall ahead stops the beam where it is before fading; a wall behind starts
					// the fade while it keeps moving.
					if ((collHitFlag & COL_LEFT_WALL) != 0) {
						hSpeed = 0f;
						fz = 1;
					} else if ((collHitFlag & COL_RIGHT_WALL) != 0) {
						fz = 1;
					}
				} else {
					if ((collHitFlag & COL_RIGHT_WALL) != 0) {
						hSpeed = 0f;
						fz = 1;
					} else if ((collHitFlag & COL_LEFT_WALL) != 0) {
						fz = 1;
					}
				}
				break;
			}
		}
		return	true;	// 基底クラスも呼び出すことにした
	}

	public override bool subWeaponFirst() {
		bool	result = true;
		collHitFlag |= preHitFlg;
		preHitFlg = 0;
		Vector3	basePos = actionPosition;

		if (eventActiveFlg != 0) // アクションイベント？	// なにもしない
			return	true;	// もう子ルーチンを呼ぶ必要はない

		// Either floor or roof contact alone ends the beam at once.
		if ((collHitFlag & (COL_FLOOR | COL_ROOF)) != 0) {
			setFinisehdFlag();
			return	true;	// もう子ルーチンを呼ぶ必要はない
		}

		switch (fz) {
			case 0:
			break;
			case 1:
			// Fading: the beam deals no damage and alpha drops by 0.2 per frame, so from 1 it ends
			// after about five frames, when the value reaches zero or below.
			weaponAttackPower	= 0;
			float	f1 = mainSS.alpha;
			f1 -= 0.2f;
			if (f1 > 0f) {
				mainSS.setColor(f1, 0f, 0f, 0f);
			} else {
				setFinisehdFlag();
				break;
			}
			break;
			case 2:
			setFinisehdFlag();
			break;
		}
		// Restores the position read at entry, so nothing in this method moves the beam.
		actionPosition = basePos;
		mainSS.forceUpdate();

		return	result;	// 基底クラスも呼び出すことにした
	}
	//!< 初期値の設定
	public override	void SubWeaponInit(ref Vector3 jointPos,int subLevel) {
		gravity = 0f;
		locMode = preLocMode = MoveCharacterBase.LocationMode.ABYSS;
		envCheck = true;
		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		vSpeed = 0f;
		hSpeed = 0f;
		ga = 0;

		if (subLevel == 0) {
			hSpeed = lv1Speed;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			gb = 6;
		} else {
			hSpeed = lv2Speed;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			gb = 8;
		}

		if(MoveDirection == ObjectDirection.LEFT) {
			mainSS.setAnime(mainSS.getAnimeIndexNo("xbeamL"));
			hSpeed = -1f * hSpeed;
		} else {
			mainSS.setAnime(mainSS.getAnimeIndexNo("xbeamR"));
		}

		metalWeapon = true;

		initPosCheck();
		fz = 0;
		mainSS.setAnimeActive(true);
	}
}
