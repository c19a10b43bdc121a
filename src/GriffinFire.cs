/*
 * Fires a fireball that flies at a given angle until it drops below a target height. It then curls
 * its heading down by 2.5 degrees per frame while slowing, stops, and drifts left with growing
 * speed until it passes the view's left edge. setBulletParameter sets the speed, angle and target
 * and puts fz at 0, and groundFirst steps through the states. A hit seen by groundBack, or the
 * left-edge check, calls finishFire, which stops particles and motion and enters DeadSTANo. From
 * there, attack power drops to zero and the sprite fades until no particles remain.
 */
using UnityEngine;

using L2MobTask;

public class GriffinFire:GroundCharacter {
	/*!
	 * @brief	自身のスプライトスタジオ・コンテナ
	*/
	private SpriteStudioContainer mainSS;

	/*!
	 * @brief	このインスタンスを削除するかどうか
	*/
	private bool deleteFlg;

	/*!
	 * @brief	Y軸の目標位置
	 * @note	このY座標になったら攻撃し始めます。
	*/
	private float targetYPos;

	/*!
	 * @brief	現在の飛行方向
	*/
	private float nowDeg;

	/*!
	 * @brief	炎の玉の発射速度
	*/
	private float bltSpd;

	public GriffinFire():base() {}

	/// <summary>
	/// pow sets body and weapon damage. spd sets both Speed and bltSpd, and bltSpd later caps the
	/// leftward drift. deg is the launch angle in degrees, and targetY is the height below which
	/// the turn starts.
	/// </summary>
	public void setBulletParameter(int pow, float spd, float deg, float targetY) {
		Speed = bltSpd = spd;
		weaponAttackPower = bodyAttackPower = pow;
		targetYPos = targetY;
		mainSS.MyObject.transform.rotation = Quaternion.AngleAxis( deg, Vector3.forward );
		nowDeg = deg;
		float rad = deg * ( Mathf.PI / 180.0f );
		hSpeed = Speed * Mathf.Cos( rad );
		vSpeed = Speed * Mathf.Sin( rad );
		preLocMode = locMode = LocationMode.THREWRETURN;
		fz = 0;
		deleteFlg = false;
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
	}

	/*!
	 * @brief	主処理完了後の後始末
	 * @return	このインスタンスの継続を許可するかどうか
	*/
	public override bool groundBack() {
		// Only states before DeadSTANo react to a hit, so finishFire is not repeated on later
		// frames.
		if( fz < DeadSTANo && somethingHit ) finishFire();
		return true;
	}

	/*!
	 * @brief	炎の玉を消滅させる
	*/
	private void finishFire() {
		for( int i=0; i<ptclCnt; i++ ) mcParticles[i].Stop();
		hSpeed = 0;
		vSpeed = 0;
		fz = DeadSTANo;
	}

	/*!
	 * @brief	普通に動くときの更新処理
	 * @return	このインスタンスが有効ならtrue、消滅したい場合はfalseを返す
	*/
	public override bool groundFirst() {
		if( deleteFlg ) return false;
		switch( fz ){
		// 発射角度を下へ
		case 0:
			if( actionPosition.y < targetYPos ){
				fz = 1;
			}
			break;
		// 下へ発射角度を変更中
		case 1:
			// Starting at -90, the heading passes -180 on the 37th frame and both speeds are
			// zeroed; 180 gives the sprite the same rotation as -180.
			nowDeg -= 2.5f;
			if( nowDeg < -180 ){
				nowDeg = 180;
				hSpeed = 0;
				vSpeed = 0;
				fz = 2;
			}else{
				// Each frame in the turn keeps 97.5% of the previous speed, so the fireball slows
				// as it curls.
				Speed -= ( Speed * 0.025f );
				float	rad;
				rad = nowDeg * ( Mathf.PI / 180.0f );
				hSpeed = Speed * Mathf.Cos( rad );
				vSpeed = Speed * Mathf.Sin( rad );
			}
			mainSS.MyObject.transform.rotation = Quaternion.AngleAxis( nowDeg, Vector3.forward );
			break;
		case 2:
			// hSpeed grows leftward by 0.0125 per frame and is capped at -bltSpd; with bltSpd 2 it
			// reaches the cap after 160 frames.
			hSpeed -= 0.0125f;
			if( hSpeed < ( -bltSpd ) ) hSpeed = -bltSpd;
			if( actionPosition.x < myView.LimitLeft ) finishFire();
			break;
		case DeadSTANo:
			// The damage colour shows only when hit points ran out; a fireball ended by a plain
			// hit or the left edge fades in its normal colour. Zeroing attack power keeps the
			// fading fireball harmless.
			if( nowHp < 1 ){
				changeEnemyDamageColor();
			}
			fz++;
			weaponAttackPower = bodyAttackPower = 0;
			break;
		// Covers DeadSTANo + 1 and every later state: it fades alpha by 0.16 per frame and ends
		// once no particles remain.
		default:{
				int	i;
				int ptcl_count;

				ptcl_count = 0;
				for( i=0; i<ptclCnt; i++ ){
					if( mcParticles[i].isPlaying ) mcParticles[i].Stop();
					ptcl_count += mcParticles[i].particleCount;
				}
				float	anime_alpha = mainSS.alpha;
				anime_alpha -= 0.16f;
				if( anime_alpha < 0.0f ){
					anime_alpha = 0.0f;
					mainSS.setAnimeActive( false );
					if( ptcl_count < 1 ) return false;
				}else{
					mainSS.setColor( anime_alpha, mainSS.red, mainSS.green, mainSS.blue );
				}
			}
			break;
		}
		return true;
	}

	/*!
	 * @brief	初期化
	*/
	public override void groundInit() {
		deleteFlg = false;
		mainSS = SSContainers[0];
		// startColorBlend runs before the blend mode and colour are set, and Final pairs it with
		// destroyColorBlend.
		mainSS.startColorBlend();
		mainSS.setAnime( mainSS.getAnimeIndexNo( "fire" ), 0, 0, 1.0f );
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
		mainSS.setAnimeActive( true );
		resetParameter();
	}

	/*!
	 * @brief	インスタンスの終了時に必ず呼ばれる処理
	*/
	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}

	/*!
	 * @brief	キャラが消滅するときに必ず呼ばれる処理
	 * @param[in]	total_reset		ゲーム開始前に呼ばれたのならtrue
	*/
	public override void resetActionCharacter(bool total_reset) {
		// deleteFlg makes the next groundFirst return false, and the animation stops along with
		// the particles.
		deleteFlg = true;
		for( int i=0; i<ptclCnt; i++ ){
			mcParticles[i].Stop( true );
			mcParticles[i].Clear( true );
			particlesActiveFlg[i].forceSetActiveFlag( false );
			particlesActiveFlg[i].setActiveFalse();
		}
		mainSS.setAnimeActive( false );
	}
}
