/*
 * Drives one missile through a frame-by-frame state machine held in fz. setMissileParameter aims
 * it at a launch angle and resets fz and count to 0. groundFirst then bends the heading toward
 * straight up until the missile rises past the view top, holds it for 61 frames, points it down in
 * THREWFALL mode and ends it below the view bottom. groundBack moves fz into the death states when
 * hit points run out or something is hit, and groundFirst fades the sprite there.
 * resetActionCharacter sets the flag that makes the next groundFirst return false.
 */
using UnityEngine;

using L2MobTask;

/*!
 * @brief	フェンリル・ミサイルのクラス
 * @note	フェンリル　ストーリー５　の獣体形態時の攻撃
*/
public class FenrirMissile:GroundCharacter {
	private SpriteStudioContainer mainSS;		//!< 自身のスプライトスタジオ・コンテナ


	private bool	finishedFlg;				//!< 終了したかどうか
	private float	missileDeg;					//!< 現在の方向
	private int		count;						//!< 待ち時間のカウンタ

	/*!
	 * @brief	コンストラクタ
	*/
	public FenrirMissile():base() {}

	/*!
	 * @brief	大きさなどの設定
	 * @param[in]	pow		ダメージ量
	 * @param[in]	spd		飛ぶ速度
	 * @param[in]	deg		飛び出す角度
	*/
	public void setMissileParameter(int pow, float spd, float deg){
		// The offset is the gap between the scroll system's front z and the missile's own z.
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		weaponAttackPower = bodyAttackPower = pow;
		Speed = spd;
		missileDeg = deg;
		preLocMode = locMode = LocationMode.THREWRETURN;

		mainSS.setAnime( mainSS.getAnimeIndexNo( "missile" ), 0, 0, 1.0f );
		mainSS.setAnimeActive( true );

		// Degrees become radians and Speed splits into parts; for example, deg 45 with spd 2 gives
		// about 1.41 each way, and deg 90 gives hSpeed 0.
		float rad = deg * ( Mathf.PI / 180.0f );
		vSpeed = Speed * Mathf.Sin( rad );
		hSpeed = Speed * Mathf.Cos( rad );
		mainSS.MyObject.transform.rotation = Quaternion.AngleAxis( missileDeg, Vector3.forward );
		count = 0;
		fz = 0;
	}
	/*!
	 * @brief	普通に動くときの更新処理
	 * @return	このインスタンスが有効ならtrue、消滅したい場合はfalseを返す
	*/
	public override bool groundFirst() {
		if( finishedFlg ) return false;
		switch( fz ){
		case 0:
			// The climb ends once y is more than 10 above LimitTop, and the missile stops there.
			if( actionPosition.y - 10.0f > myView.LimitTop ){
				fz = 1;
				vSpeed = 0;
				hSpeed = 0;
			}else{
				// The heading turns 0.16 degrees per frame and is clamped at 90; from 0 degrees it
				// reaches straight up after 563 frames.
				if( missileDeg < 90.0f ){
					missileDeg += 0.16f;
					if( missileDeg > 90.0f ) missileDeg = 90.0f;
					float rad = missileDeg * ( Mathf.PI / 180.0f );
					vSpeed = Speed * Mathf.Sin( rad );
					hSpeed = Speed * Mathf.Cos( rad );
					mainSS.MyObject.transform.rotation = Quaternion.AngleAxis( missileDeg, Vector3.forward );
				}
			}
			break;
		case 1:
			count++;
			// count is reset only in setMissileParameter, so state 1 lasts 61 frames.
			if( count > 60 ){
				fz = 2;
				playSE( 226, 0.8f, 1.2f );
				// At -90 degrees the sprite points straight down; hSpeed and vSpeed stay 0 from
				// state 0, and only the location mode changes.
				missileDeg = -90.0f;
				mainSS.MyObject.transform.rotation = Quaternion.AngleAxis( missileDeg, Vector3.forward );
				locMode = LocationMode.THREWFALL;
			}
			break;
		case 2:
			// Returning false ends the instance once y is more than 10 below LimitBottom.
			if( actionPosition.y + 10.0f < myView.LimitBottom ) return false;
			break;
		case 1026:	// キャラの消滅エフェクト発生
			setCrushEffect();
			fz = DeadSTANo;
			break;
		// This step runs for one frame: it stops all motion, applies the damage colour and moves
		// on to the fade step.
		case DeadSTANo:
			fz++;
			hSpeed = 0;
			vSpeed = 0;
			changeEnemyDamageColor();
			break;
		case DeadSTANo + 1:
			enemyDownColorChange();
			// The fade itself is done by enemyDownColorChange; the instance ends once alpha drops
			// below 0.1.
			if( mainSS.alpha < 0.1f ) return false;
			break;
		}
		return true;
	}

	/*!
	 * @brief	主処理完了後の後始末
	 * @return	このインスタンスの継続を許可するかどうか
	*/
	public override bool groundBack() {
		// Only states before deadSta are checked, so a dying missile is not restarted; zero hit
		// points win over a hit.
		if( fz < deadSta ){
			if( nowHp < 1 ){
				fz = deadSta;
			}else if( somethingHit ){
				fz = deadSta + 2;
			}
		}
		return true;
	}

	/*!
	 * @brief	初期化
	*/
	public override void groundInit() {
		width = 10.0f;
		height = 10.0f;
		gravity = 0.125f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
		mainSS.setAnimeActive( false );
		// A single hit point means any damage sends groundBack into the death state.
		nowHp = 1;
	}

	/*!
	 * @brief	初期化
	 * @return	このインスタンスが有効ならtrue、消滅したい場合はfalseを返す
	*/
	protected override bool resetParameter() {
		if( base.resetParameter() ) return true;
		return false;
	}

	/*!
	 * @brief	キャラが消滅するときに必ず呼ばれる処理
	 * @param[in]	total_reset		ゲーム開始前に呼ばれたのならtrue
	*/
	public override void resetActionCharacter(bool total_reset) {
		// The flag ends the instance on the next groundFirst, and every particle system is
		// stopped, cleared and marked inactive.
		finishedFlg = true;
		for( int i=0; i<ptclCnt; i++ ) {
			mcParticles[i].Stop( true );
			mcParticles[i].Clear( true );
			particlesActiveFlg[i].forceSetActiveFlag( false );
			particlesActiveFlg[i].setActiveFalse();
		}
	}

	/*!
	 * @brief	インスタンスの終了時に必ず呼ばれる処理
	*/
	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
