/*
 * Plays a pillar animation once and then fades it out. setBulletParameters resets the object, sets
 * the damage and plays the piller animation at the given speed with sound 220, in state 0. Once
 * the animation ends, groundFirst raises red, green and blue from 0 by 0.08 per frame and ends the
 * object when red passes 1, 13 frames later. Zero hit points make groundBack move to DeadSTANo,
 * which ends the object on the next groundFirst.
 */
using UnityEngine;

using L2MobTask;

/*!
 * @brief	ヘイムダル・光の柱のクラス
 * @note	ストーリー５　の波動砲４（ムスペルヘイム）の地面のヤツ
*/
public class HeimdallPillar:GroundCharacter {
	private bool					finishFlag;	//!< 消滅フラグ
	private SpriteStudioContainer	mainSS;		//!< 自身のスプライトスタジオ・コンテナ
	private float					red;		//!< スプライトの赤成分。スプライトが消えるまで使われる

	/*!
	 * @brief	コンストラクタ
	*/
	public HeimdallPillar():base() {}

	/*!
	 * @brief	初期化
	 * @param[in]	pow	ダメージ量のタイプ
	 * @param[in]	spd	飛ぶ速度
	*/
	public void setBulletParameters(int pow, float spd) {
		resetParameter();
		groundReset();
		weaponAttackPower = bodyAttackPower = pow;
		Speed = spd;
		mainSS.setAnimeActive( true );
		mainSS.setAnime( mainSS.getAnimeIndexNo( "piller" ), 1, 0, Speed );
		fz = 0;
		playSE( 220, 0.8f, 1.2f );
	}
	
	/*!
	 * @brief	主処理完了後の後始末
	 * @return	このインスタンスの継続を許可するかどうか
	*/
	public override bool groundBack() {
		if( fz < DeadSTANo && nowHp < 1 ) fz = DeadSTANo;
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
				red = 0.0f;
				fz++;
			}
			break;
		case 1:
			// red is reset to 0 when the animation ends, so the fade always runs from black.
			red += 0.08f;
			if( red > 1.0f ) {
				return false;
			} else {
				mainSS.setColor( 1.0f, red, red, red );
			}
			break;
		case DeadSTANo:
			return false;
		}
		return true;
	}

	/*!
	 * @brief	初期化
	*/
	public override void groundInit() {
		finishFlag = false;
		preLocMode = locMode = LocationMode.KILLFALL;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mainSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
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
		// groundInit is the only place that clears finishFlag again.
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
