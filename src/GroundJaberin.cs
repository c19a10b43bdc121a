/*
 * Runs a thrown projectile whose sub level picks both strength and trajectory. Levels 0 and 1 drop
 * straight down without gravity, and the others are launched at 15 or 70 degrees with gravity
 * 0.25. While flying (fz 0), the sprite is turned each frame to face its velocity. A hit sets
 * attack to zero and fz to 1, after which it ends two frames later.
 */
using UnityEngine;
using L2MobTask;
using L2Hit;

public class GroundJaberin : SubWeaponBase {
	public float lv1Speed;
	public float lv2Speed;
	public int lv1Attack;
	public int lv2Attack;

	//!< 反射復帰
	public override bool subWeaponBack() {
		// Only the first hit during flight counts; attack goes to zero so no more damage is dealt
		// before it ends.
		if (fz == 0 && somethingHit) {
			weaponAttackPower = bodyAttackPower = 0;
			fz = 1;
		}
		return	true;	// 基底クラスも呼び出すことにした
	}

	public override void weaponRotate(float rotateRad) {
		base.weaponRotate(rotateRad);
		// Points the sprite along its velocity: atan2 gives the travel angle, and 90 degrees is
		// added to it.
		float	rad = Mathf.Atan2(vSpeed, hSpeed);
		mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(rad * Mathf.Rad2Deg + 90f, Vector3.forward);
	}

	public override bool subWeaponFirst() {
		bool	result = true;
		Vector3	basePos = actionPosition;

		if (eventActiveFlg != 0) // アクションイベント？	// なにもしない
			return	true;	// もう子ルーチンを呼ぶ必要はない

		switch (fz) {
			case 0:	// 斜め方向には物理法則に従って移動する
			{
				float	rad = Mathf.Atan2(vSpeed, hSpeed);
				mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(rad * Mathf.Rad2Deg + 90f, Vector3.forward);
			}
			gravityAdder();
			break;
			// After a hit, fz goes to 3 this frame, and on the next frame default ends the
			// projectile.
			case 1:
			case 2:
			fz = 3;
			break;
			default:
			setFinisehdFlag();
			break;
		}

		actionPosition = basePos;
		return	result;	// 基底クラスも呼び出すことにした
	}
	
	//!< 初期値の設定
	public override	void SubWeaponInit(ref Vector3 jointPos,int subLevel) {
		locMode = preLocMode = MoveCharacterBase.LocationMode.HANG;

		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		mainSS.setAnime(mainSS.getAnimeIndexNo("spear"));
		vSpeed = 0f;
		hSpeed = 0f;

		int	deg = 0;
		float	speed = 0f;
		// Even levels use lv1 values and odd levels use lv2; any level past 4 takes the 70-degree
		// lv2 case.
		switch (subLevel) {
			case 0:
			vSpeed = -1f * lv1Speed;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			deg = -90;
			gravity = 0f;
			break;
			case 1:
			vSpeed = -1f * lv2Speed;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			deg = -90;
			gravity = 0f;
			break;
			case 2:
			speed = lv1Speed;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			gravity = 0.25f;
			deg = 15;
			break;
			case 3:
			speed = lv2Speed;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			gravity = 0.25f;
			deg = 15;
			break;
			case 4:
			speed = lv1Speed;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			gravity = 0.25f;
			deg = 70;
			break;
			default:
			speed = lv2Speed;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			gravity = 0.25f;
			deg = 70;
			break;
		}
		// Straight-down throws skip this. Angled throws are mirrored for left (15 becomes 165) and
		// split into components; for example, speed 4 at 15 degrees gives hSpeed about 3.86 and
		// vSpeed about 1.04.
		if(deg != -90f) {
			if (MoveDirection == ObjectDirection.LEFT)
				deg = 180 - deg;
			float	rad = deg * Mathf.Deg2Rad;
			hSpeed = speed * Mathf.Cos(rad);
			vSpeed = speed * Mathf.Sin(rad);
			mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(deg + 90f, Vector3.forward);
		}

		zDrawOffset = getL2Core().ScrollSystem.FrontZ - transform.position.z;
		fz = 0;
		mainSS.setAnimeActive(true);
	}
}
