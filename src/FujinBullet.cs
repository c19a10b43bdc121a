/*
 * Moves a bullet along a looping path by turning its heading every frame. setBulletParameter
 * starts the heading at -115 degrees with a turn rate of -1.15 times the speed and sets fz to 1,
 * since groundInit leaves it idle in state 0. groundFirst wraps the heading by 360 once it passes
 * -180, keeps turning until it drops below 30, then waits for limitFlg before fading out. setSpeed
 * turns the heading into hSpeed and vSpeed and rotates the object. Zero hit points send groundBack
 * to deadSta, where the damage colour and fade run.
 */
using UnityEngine;

using L2MobTask;

/*!
 * @brief	風神・弾のクラス
 * @note	ディアボロス ストーリー６ に登場する風神の通常攻撃で使われる弾
*/
public class FujinBullet:GroundCharacter {
	private SpriteStudioContainer mainSS;		//!< 自身のスプライトスタジオ・コンテナ
	private float	aclDeg;						//!< 角度の加速度
	private float	deg;						//!< 現在の方向
	private bool	finishFlag;					//!< 消滅するかどうか

	/*!
	 * @brief	コンストラクタ
	*/
	public FujinBullet():base() {
	}

	/*!
	 * @brief	出現時のパラメータを設定する
	 * @param[in]	pow	ダメージ量のタイプ
	 * @param[in]	spd	初期移動速度
	*/
	public void setBulletParameter(int pow, float spd) {
		mainSS.setAnime( mainSS.getAnimeIndexNo( "wind" ), 0, 0, 1.0f );
		mainSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
		mainSS.setAnimeActive( true );
		bodyAttackPower = weaponAttackPower = pow;
		Speed = spd;
		// The turn rate scales with speed; spd 2 gives -2.3 degrees per frame, so the heading
		// passes -180 after 29 frames.
		aclDeg = -1.15f * Speed;
		deg = -115.0f;
		fz = 1;
	}

	/*!
	 * @brief	現在の速度を設定する
	*/
	private void setSpeed() {
		float	rad;
		rad = deg * ( Mathf.PI / 180.0f );
		hSpeed = Speed * Mathf.Cos( rad );
		// The vertical part is scaled by 0.6; at -115 degrees and speed 2, hSpeed is about -0.85
		// and vSpeed about -1.09.
		vSpeed = Speed * 0.6f * Mathf.Sin( rad );
		gameObject.transform.rotation = Quaternion.AngleAxis( deg, Vector3.forward );
	}

	/*!
	 * @brief	敵がダメージを受けたときの色の変更
	*/
	protected override void changeEnemyDamageColor() {
		// The current alpha is kept, red is set to 0, and green and blue are set to full.
		float	anime_alpha = mainSS.alpha;
		mainSS.setColor( anime_alpha, 0.0f, 1.0f, 1.0f );
	}

	/*!
	 * @brief	敵がダメージを受けたときの色を元に戻す
	*/
	protected override void recoverEnemyDamageColor() {
		float	anime_alpha;
		float	blue;
		bool	recover_ok = false;


		anime_alpha = mainSS.alpha;
		// Green and blue fall together by 0.08 per call, starting from blue, until they reach 0;
		// from 1.0 this takes 13 calls, and nothing is written once blue is 0.
		if( mainSS.blue > 0.0f ) {
			recover_ok = true;
			blue = mainSS.blue - 0.08f;
			if( blue < 0.0f ) blue = 0.0f;
		}else{
			blue = 0.0f;
		}
		if( recover_ok ) mainSS.setColor( anime_alpha, 0.0f, blue, blue );
	}

	/*!
	 * @brief	普通に動くときの更新処理
	 * @return	このインスタンスが有効ならtrue、消滅したい場合はfalseを返す
	*/
	public override bool groundFirst() {
		if( finishFlag ) return false;
		switch( fz ){
		case 0:
			// 初期化中
			break;
		// 主処理
		case 1:
			deg += aclDeg;
			// Adding 360 wraps the heading; for example, -181.7 becomes 178.3, and state 2 keeps
			// turning from there.
			if( deg < -180.0f ){
				deg += 360.0f;
				fz = 2;
			}
			setSpeed();
			break;
		// 戻ってくる途中
		case 2:
			deg += aclDeg;
			// From state 3 on, setSpeed is no longer called, so the bullet keeps its last
			// velocity.
			if( deg < 30.0f ) fz = 3;
			setSpeed();
			break;
		// 終了
		case 3:
			// The bullet waits for a nonzero limitFlg, then stops particles and jumps straight to
			// the fade, without the damage colour.
			if( limitFlg != 0 ){
				for( int i=0; i<ptclCnt; i++ ) mcParticles[i].Stop();
				fz = DeadSTANo + 1;
			}
			break;
		// 消滅処理
		case DeadSTANo:
			changeEnemyDamageColor();
			fz++;
			for( int i=0; i<ptclCnt; i++ ) mcParticles[i].Stop();
			break;
		// 消滅中
		case DeadSTANo + 1:{
				int i;
				int ptcl_count;

				ptcl_count = 0;
				for( i=0; i<ptclCnt; i++ ){
					if( mcParticles[i].isPlaying ) mcParticles[i].Stop();
					ptcl_count += mcParticles[i].particleCount;
				}
				float	anime_alpha = mainSS.alpha;
				// Alpha falls by 0.16 per frame, so a full sprite is gone after 7 frames; the
				// instance still waits until every particle has drained.
				anime_alpha -= 0.16f;
				if( anime_alpha < 0.0f ){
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
	 * @brief	メイン処理終了後に必ず呼ばれる後処理
	 * @return	このインスタンスが継続する場合はtrueを返す。falseの場合は
	 * 			次のフレームから呼ばれなくなる。
	*/
	public override bool groundBack() {
		// Only zero hit points start the death; a hit alone does not end this bullet.
		if( fz < deadSta && nowHp < 1 ) fz = deadSta;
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
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mainSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
		mainSS.setAnimeActive( false );
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		preLocMode = locMode = LocationMode.THREWRETURN;
		// State 0 does nothing until setBulletParameter sets fz to 1.
		fz = 0;
		nowHp = 1;
	}

	/*!
	 * @brief	キャラが消滅するときに必ず呼ばれる処理
	 * @param[in]	total_reset		ゲーム開始前に呼ばれたのならtrue
	*/
	public override void resetActionCharacter(bool total_reset) {
		finishFlag = true;
		for( int i=0; i<ptclCnt; i++ ){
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
