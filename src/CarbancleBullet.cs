/*
 * Moves a straight-flying, gravity-free bullet that ends on any collision, a hit, zero HP, or
 * leaving the view horizontally. setBulletParameter shifts it 16 up and 5 units ahead of its
 * current position and sets a direction-signed speed. groundInit then picks the left or right loop
 * animation from MoveDirection, so the direction must already be set for the animation to match.
 * groundBack records hits and HP loss as deadSta, and groundFirst ends the bullet on the next
 * frame by returning false.
 */
using UnityEngine;
using L2MobTask;

public class CarbancleBullet : GroundCharacter {


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別メンバ変数 */


	private SpriteStudioContainer mySS;
	/// <summary>
	/// Set on reset; groundFirst then returns false.
	/// </summary>
	private bool deleteflag;

	private int atkpow;

	/// <summary>
	/// moveSpeed is the signed horizontal speed; animeSpeed is the unscaled speed used for
	/// animation playback.
	/// </summary>
	private float moveSpeed;
	private float animeSpeed;


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別作業用メソッド */

	// 初期設定
	public void setBulletParameter( int atk, float speed, ObjectDirection dir) {
		// Position is read before groundReset and written back at the end.
		Vector3 pos = transform.position;

		groundReset();

		pos.y += 16;
		nowHp = 1;
		weaponAttackPower = bodyAttackPower = atk;
		// Doubled and negated for left, e.g. speed 1.5 facing left gives hSpeed -3.
		moveSpeed = 2.0f * speed;
		MoveDirection = dir;
		vSpeed = 0f;
		animeSpeed = speed;
		switch( MoveDirection) {
		case ObjectDirection.LEFT:
			pos.x -= 5;
			moveSpeed *= -1f;
			break;
		default:
			pos.x += 5;
			break;
		}
		hSpeed = moveSpeed;
		atkpow = atk;
		transform.position = pos;
	}

	private void initCurbancleBullet() {
		mySS = SSContainers[0];
		mySS.initSSData();
		mySS.setAnimeActive( true);
		// Animation choice follows MoveDirection as set by setBulletParameter.
		switch( MoveDirection) {
		case ObjectDirection.LEFT:
			mySS.setAnime( mySS.getAnimeIndexNo( "bulletL_loop"), 0, 0, animeSpeed);
			break;
		default:
			mySS.setAnime( mySS.getAnimeIndexNo( "bulletR_loop"), 0, 0, animeSpeed);
			break;
		}
		// Additive blend is started here and destroyed in Final.
		mySS.startColorBlend();
		mySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
	}



	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから基底クラスでabstract（virtual）なメソッドのオーバーライド定義 */

	// 初期配置時処理
	public override void groundInit() {
		fz = 0;
		gravity = 0f;

			// NOHITCHECK mode with zero gravity keeps it on a straight line.
			preLocMode = locMode = MoveCharacterBase.LocationMode.NOHITCHECK;

		initCurbancleBullet();
	}

	// シーン上でインスタンス化されているがリスタート前で待機時処理
	public override void resetActionCharacter( bool total_reset) {
		// Flags deletion and silences all particles so nothing lingers after restart.
		deleteflag = true;
		for( int i=0; i<ptclCnt; i++) {
			mcParticles[i].Stop( true);
			mcParticles[i].Clear( true);
			particlesActiveFlg[i].forceSetActiveFlag( false);
			particlesActiveFlg[i].setActiveFalse();
		}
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

		if(deleteflag) {
			return false;
		}
		if( eventActiveFlg != 0) {
			return true;
		}

		// deadSta was set by groundBack on a hit or lost HP.
		if( fz == deadSta) {
			return false;
		}

		// Only horizontal view limits are checked.
		if( actionPosition.x < myView.LimitLeft || actionPosition.x > myView.LimitRight) {
			return false;
		}
		// Any collision flag ends the bullet.
		if( collHitFlag != 0) {
			retVal = false;
		}

		return retVal;
	}

	// 処理本体update後半（意識無しルーチン）
	public override bool groundBack() {
		if( eventActiveFlg != 0) {
			return true;
		}
		if( somethingHit) {
			fz = deadSta;
		}
		if( nowHp < 1 && fz < deadSta) {
			fz = deadSta;
		}

		return true;
	}
}
