/*
 * Simulates a small bouncing shot fired at an angle in radians: setBulletParameter splits speed
 * into hSpeed = speed*cos and vSpeed = speed*sin. groundInit then picks one of three animations
 * and draw depths by corn type and sets facing from the sign of hSpeed, so setBulletParameter must
 * run first. Each frame groundFirst ends the shot when it leaves the view or is hit, and otherwise
 * bounces it off walls, roof and floor with damping. Walls share two bounces and the floor allows
 * two. On a third floor contact, type 0 switches to THREWFALL drawn at the scroll front plane,
 * while other types end.
 */
using UnityEngine;
using L2MobTask;


public class CarubuncoCorn : GroundCharacter {


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別メンバ変数 */

	private SpriteStudioContainer mySS;
	private bool deleteflag;
	/// <summary>
	/// Corn type: 0, 1, or anything else, which falls to the third style.
	/// </summary>
	private int corn;
	private int atkpow;
	/// <summary>
	/// Counts are reset by setBulletParameter.
	/// </summary>
	private int floorRef;	// 地面反射回数
	private int wallRef;	// 壁反射回数


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別作業用メソッド */

	// 初期設定
	public void setBulletParameter( int atk, int corntype, float speed, float rad) {
		groundReset();

		nowHp = 1;
		weaponAttackPower = bodyAttackPower = atk;
		// Example: speed 2, rad PI/4 gives hSpeed and vSpeed of about 1.41 each; positive vSpeed
		// is upward.
		hSpeed = speed*Mathf.Cos( rad);

		vSpeed = speed*Mathf.Sin( rad);

		corn = corntype;
		atkpow = atk;

		floorRef = 0;
		wallRef = 0;
	}
	private void initCorn() {
		mySS = SSContainers[0];
		mySS.initSSData();

		mySS.setAnimeActive( true);

		int anidx;

		// Type also sets zDrawOffset: 2, 1 or -1.
		switch( corn) {
		case 0:
				anidx = SSContainers[0].getAnimeIndexNo( "corn1");
				zDrawOffset = 2f;
			break;

		case 1:
				anidx = SSContainers[0].getAnimeIndexNo( "corn2");
				zDrawOffset = 1f;
			break;

		default:
				anidx = SSContainers[0].getAnimeIndexNo( "corn3");
				zDrawOffset = -1f;
			break;
		}
		SSContainers[0].setAnime( anidx, 0, 0);

		// Zero horizontal speed counts as facing right.
		if( hSpeed < 0f) {
			MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
		} else {
			MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
		}
		mySS.startColorBlend();
		mySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
	}




	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから基底クラスでabstract（virtual）なメソッドのオーバーライド定義 */

	// 初期配置時処理
	public override void groundInit() {
		width = 2f;
		height = 2f;
		gravity = 0.125f;

		// Starts in SLOWFALL with low gravity.
		preLocMode = locMode = MoveCharacterBase.LocationMode.SLOWFALL;
		initCorn();
	}

	// シーン上でインスタンス化されているがリスタート前で待機時処理
	public override void resetActionCharacter( bool total_reset) {
		deleteflag = true;
		mySS.setAnimeActive( false);
	}

	// 後始末処理
	public override void Final() {
		mySS.destroyColorBlend();
		mySS = null;
		base.Final();
	}

	// 処理本体update前半（意識全体ルーチン）
	public override bool groundFirst() {
		bool retVal = true;

		if( deleteflag || fz == deadSta) {
			return false;
		}
		if( eventActiveFlg != 0) {
			return true;
		}
		if( actionPosition.x < myView.LimitLeft || actionPosition.x > myView.LimitRight) {
			return false;
		}
		// The shot may rise up to 50 units above the top limit before it ends.
		if( actionPosition.y > myView.LimitTop+50 || actionPosition.y < myView.LimitBottom) {
			return false;
		}

		// A wall reverses hSpeed only when moving into it, e.g. 2 becomes -1.5. Each contact uses
		// up one of two shared wall bounces, and the third contact ends the shot.
		if( ( collHitFlag & COL_RIGHT_WALL) != 0) {
			if( wallRef < 2) {
				if( hSpeed > 0f) {
					hSpeed *= -0.75f;
				}
				wallRef++;
			} else {
				return false;
			}
		}
		if( ( collHitFlag & COL_LEFT_WALL) != 0) {
			if( wallRef < 2) {
				if( hSpeed < 0f) {
					hSpeed *= -0.75f;
				}
				wallRef++;
			} else {
				return false;
			}
		}
		// Roof bounces are unlimited and damped to 80%.
		if( ( collHitFlag & COL_ROOF) != 0) {
			if( vSpeed > 0f) {
				vSpeed *= -0.8f;
			}
		}
		// The floor reverses a falling shot at 75%; the third floor contact is handled by type.
		if( ( collHitFlag & COL_FLOOR) != 0) {
			if( floorRef < 2) {
				if( vSpeed < 0f) {
					vSpeed *= -0.75f;
				}
				floorRef++;
			} else {
				switch( corn) {
				case 0:	
					// Type 0 is moved to the scroll front plane and falls through.
					zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;
					locMode = LocationMode.THREWFALL;
					break;

				default:
					retVal = false;
					break;
				}
			}
		}


		return retVal;
	}

	// 処理本体update後半（意識無しルーチン）
	public override bool groundBack() {
		if( eventActiveFlg != 0) {
			return true;
		}
		// Hits and lost HP only count before deadSta is reached.
		if( fz < deadSta) {
			if( somethingHit) {
				fz = deadSta;
			}
			if( nowHp < 1) {
				fz = deadSta;
			}
		}

		return true;
	}
}
