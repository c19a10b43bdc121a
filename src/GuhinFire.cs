/*
 * Plays a fire-breath animation at a position and removes itself after it fades. setFireParameter
 * places the object and calls checkCharacterSpace at a point raised by half the height. If the
 * check passes, it starts the fire1 animation in state 0; if not, it hides the sprite and goes
 * straight to the fade state. groundFirst waits for the animation to end, then lowers alpha and
 * red until both sprite and particles are gone. When hit points reach zero, groundBack diverts to
 * the death state, which adds the damage colour before fading.
 */
using UnityEngine;

using L2MobTask;

/*!
 * @brief	供犠魚・火炎のクラス
 * @note	ディアボロス ストーリー６ において登場する供犠魚の攻撃
*/
public class GuhinFire:GroundCharacter {
	private SpriteStudioContainer	mainSS;		//!< 自身のスプライトスタジオ・コンテナ
	private bool					finishFlg;	//!< 消滅するかどうか


	/*!
	 * @brief	コンストラクタ
	*/
	public GuhinFire():base() {}

	/*!
	 * @brief	本体の一部の状態の更新
	*/
	public override bool groundFirst() {
		if( finishFlg ) return false;
		switch( fz ){
		// アニメーション終了待ち
		case 0:
			// When the animation ends, particles are stopped and the damage-colour step is skipped
			// by going straight to DeadSTANo + 1.
			if( mainSS.AnimeEndFlag ){
				mainSS.setAnimeActive( false );
				for( int i=0; i<ptclCnt; i++ ) mcParticles[i].Stop();
				fz = DeadSTANo + 1;
			}
			break;
		// 消滅の初回
		case DeadSTANo:
			for( int i=0; i<ptclCnt; i++ ) mcParticles[i].Stop();
			changeEnemyDamageColor();
			fz++;
			break;
		// 消滅中
		case DeadSTANo + 1:{
				float	anime_alpha;
				int		ptcl_count;

				anime_alpha = mainSS.alpha;
				if( anime_alpha > 0.0f ){
					// Alpha falls by 0.034 per frame, about 30 frames from 1.0, while red falls by
					// 0.08 per frame and green and blue are forced to 0.
					anime_alpha -= 0.034f;
					if( anime_alpha > 0.0f ){
						float	red = mainSS.red;
						if( red > 0 ){
							red = mainSS.red - 0.08f;
							if( red < 0.0f ) red = 0.0f;
						}
						mainSS.setColor( anime_alpha, red, 0.0f, 0.0f );
					}else{
						// The local alpha is set to exactly 0 only here, which lets the exit test
						// compare with 0.0f; in that frame no colour is written to the sprite.
						anime_alpha = 0;
					}
				}
				ptcl_count = 0;
				for( int i=0; i<ptclCnt; i++ ){
					if( mcParticles[i].isPlaying ) mcParticles[i].Stop();
					ptcl_count += mcParticles[i].particleCount;
				}
				// Both conditions must hold, so lingering particles keep the instance alive after
				// the sprite is dark.
				if( ptcl_count < 1 && anime_alpha == 0.0f ) return false;
			}
			break;
		}
		return true;
	}

	/*!
	 * @brief	主処理完了後の後始末
	 * @return	このインスタンスの継続を許可するかどうか
	*/
	public override bool groundBack() {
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
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
		mainSS.setAnimeActive( false );
		resetParameter();
	}

	/*!
	 * @brief	攻撃の際の設定
	 * @param[in]		mode		攻撃パターン
	 * @param[in]		pos			初期位置
	 * @param[in]		dir			発射する方向
	 * @param[in]		power		ダメージ量
	 * @param[in]		spd			発射速度
	*/
	public void setFireParameter( byte mode, ref Vector3 pos, MoveCharacterBase.ObjectDirection dir, int power, float spd ) {
		Vector3	HitSizeCheckPos;

		// The position is set before the check; with the height from groundInit, the checked point
		// is 5 units higher.
		transform.position = pos;
		HitSizeCheckPos = pos;
			HitSizeCheckPos.y += height * 0.5f;
			if( checkCharacterSpace( ref HitSizeCheckPos, this, true ) ){
				mainSS.setAnimeActive( true );
				MoveDirection = dir;
				startPosition = pos;
				weaponAttackPower = bodyAttackPower = power;
				Speed = spd;
				// The left and right branches run the same steps for mode 0: groundReset, the
				// fire1 animation played at Speed, state 0 and sound 53.
				if( MoveDirection == ObjectDirection.LEFT ){
					switch( mode ){
					case 0: // 代表して、ファイア・スタイル１
						groundReset();
						mainSS.setAnime( mainSS.getAnimeIndexNo( "fire1" ), 1, 0, Speed );
						fz = 0;
						playSE( 53, 1, 1 );
						break;
					case 1: // 代表して、ファイア・スタイル１。ただし、斜め１
						break;
					}
				}else{
					switch( mode ){
					case 0: // 代表して、ファイア・スタイル１
						groundReset();
						mainSS.setAnime( mainSS.getAnimeIndexNo( "fire1" ), 1, 0, Speed );
						fz = 0;
						playSE( 53, 1, 1 );
						break;
					case 1: // 代表して、ファイア・スタイル１。ただし、斜め１
						break;
					}
				}
			}else{
				// 斜めの壁に向かって吐いたときの対処
				mainSS.setAnimeActive( false );
				// Jumping to DeadSTANo + 1 skips the damage colour and starts the fade at once.
				fz = DeadSTANo + 1;
			}
	}

	/*!
	 * @brief	キャラが消滅するときに必ず呼ばれる処理
	 * @param[in]	total_reset		ゲーム開始前に呼ばれたのならtrue
	*/
	public override void resetActionCharacter(bool total_reset) {
		// The flag makes the next groundFirst return false before any state is run.
		finishFlg = true;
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
