/*
 * Sends a shock wave along the ground after a start-up animation. setBulletParameters resets the
 * object and plays the start animation. groundFirst waits for it, switches to the travelling
 * animation and moves at Speed: facing RIGHT uses the waveL animations and moves left, and any
 * other facing uses waveR and moves right. Movement ends when the wave passes the view edge or a
 * collHitFlag bit is set. The colour then rises toward white while particles drain, and the object
 * ends once both are done. groundBack never changes state, so damage does not end the wave.
 */
using UnityEngine;

using L2MobTask;

/*!
 * @brief	ヘイムダル・衝撃波のクラス
 * @note	ストーリー５　の獣体形態での地上を這う感じの攻撃
*/
public class HeimdallWave:GroundCharacter {
	private bool					finishFlag;	//!< 消滅フラグ
	private SpriteStudioContainer	mainSS;		//!< 自身のスプライトスタジオ・コンテナ
	private int						waveLId;	//!< 衝撃波・左のアニメID
	private int						waveRId;	//!< 衝撃波・右のアニメID
	private float					red;		//!< スプライトの赤成分。スプライトが消えるまで使われる

	/*!
	 * @brief	コンストラクタ
	*/
	public HeimdallWave():base() {}

	/*!
	 * @brief	初期化
	 * @param[in]	pow		ダメージ量のタイプ
	 * @param[in]	spd		飛ぶ速度
	 * @param[in]	dir		飛ぶ方向
	*/
	public void setBulletParameters(int pow, float spd, MoveCharacterBase.ObjectDirection dir) {
		resetParameter();
		groundReset();
		weaponAttackPower = bodyAttackPower = pow;
		Speed = spd;
		mainSS.setAnimeActive( true );
		MoveDirection = dir;
		fz = 0;
		hSpeed = 0;
		vSpeed = 0;
		switch( MoveDirection ){
		case ObjectDirection.RIGHT:
			// The start animation is the one whose index is one past the travelling animation's
			// index.
			mainSS.setAnime( waveLId + 1, 1, 0, 1.0f );
			break;
		default:
			mainSS.setAnime( waveRId + 1, 1, 0, 1.0f );
			break;
		}
	}

	/*!
	 * @brief	主処理完了後の後始末
	 * @return	このインスタンスの継続を許可するかどうか
	*/
	public override bool groundBack() {
		return true;
	}

	/*!
	 * @brief	普通に動くときの更新処理
	 * @return	このインスタンスが有効ならtrue、消滅したい場合はfalseを返す
	*/
	public override bool groundFirst() {
		if( finishFlag ) return false;
		switch( fz ) {
		case 0:
			if( mainSS.AnimeEndFlag ){
				switch( MoveDirection ){
				case ObjectDirection.RIGHT:
					mainSS.setAnime( waveLId, 0, 0, 1.0f );
					hSpeed = -Speed;
					break;
				default:
					mainSS.setAnime( waveRId, 0, 0, 1.0f );
					hSpeed = Speed;
					break;
				}
				fz = 1;
			}
			break;
		case 1:
			switch( MoveDirection ){
			case ObjectDirection.RIGHT:
				if( actionPosition.x < myView.LimitLeft ){
					fz = DeadSTANo;
				}else if( ( collHitFlag & 8 ) != 0 ){
					hSpeed = 0;
					fz = DeadSTANo;
				}
				break;
			default:
				if( actionPosition.x > myView.LimitRight ){
					fz = DeadSTANo;
				}else if( ( collHitFlag & 4 ) != 0 ){
					hSpeed = 0;
					fz = DeadSTANo;
				}
				break;
			}
			break;
		case DeadSTANo:{
				int i;
				int ptcl_count;

				ptcl_count = 0;
				for( i=0; i<ptclCnt; i++ ){
					if( mcParticles[i].isPlaying ) mcParticles[i].Stop( true );
					ptcl_count += mcParticles[i].particleCount;
				}
				// red starts at 0, set in groundInit; at 0.08 per frame the sprite is hidden after
				// 13 frames, and only after that can the particle count end the object.
				if( red < 1.0f ){
					red += 0.08f;
					if( red > 1.0f ){
						mainSS.setAnimeActive( false );
					}else{
						mainSS.setColor( 1.0f, red, red, red );
					}
				}else{
					if( ptcl_count < 1 ) return false;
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
		finishFlag = false;
		LocationMode	loc = LocationMode.KILL;
		preLocMode = locMode = loc;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mainSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
		waveLId = mainSS.getAnimeIndexNo( "waveL" );
		waveRId = mainSS.getAnimeIndexNo( "waveR" );
		red = 0.0f;
	}

	/*!
	 * @brief	キャラが消滅するときに必ず呼ばれる処理
	 * @param[in]	total_reset		ゲーム開始前に呼ばれたのならtrue
	*/
	public override void resetActionCharacter(bool total_reset) {
		mainSS.setAnimeActive( false );
		for( int i=0; i<ptclCnt; i++ ) {
			mcParticles[i].Stop( true );
			mcParticles[i].Clear( true );
			particlesActiveFlg[i].forceSetActiveFlag( false );
			particlesActiveFlg[i].setActiveFalse();
		}
		finishFlag = true;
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
