/*
 * Moves a lightning bolt in a widening spiral around a centre point by writing its position
 * directly each frame. setBulletParameter takes the centre, start angle, spin speed, lifetime and
 * the parent Hanuman, whose facing picks the spin direction. Each groundFirst grows the radius by
 * 0.2, advances the angle and places the bolt on the circle. setHyperMode sends the centre toward
 * a point 10 above the player, speeding up as it goes. Expiry or the parent's zero hit points fade
 * the colour in state 1. A hit goes through deadSta to state 2, where the bolt hides and waits for
 * its particles. Leaving the view, or finishing the fade, calls setFinisehdFlag, after which
 * groundFirst returns false.
 */
using UnityEngine;

using L2MobTask;
/*!
 * @brief	ハヌマーン・稲妻のクラス
 * @note	指定された中心の周りを回りながら広がっていく稲妻。
 * 			setHyperMode() が呼ばれると回転の中心がプレイヤーへ向かって移動する。
*/
public class HanumanBullet:GroundCharacter {
	public GameObject	playerHitEfx;	//!< プレイヤーにヒットしたときに出すエフェクト
	public GameObject	shieldHitEfx;	//!< プレイヤーのバリアにヒットしたときに出すエフェクト
	private SpriteStudioContainer	mySS;				//!< マイ・スプライトスタジオ・コンテナ
	private bool				deleteflag;			//!<	削除するかどうかのフラグ
	private int					atkpow;				//!<	攻撃力
	private int					liveframe;			//!<	生存時間
	private float				moveSpeed;			//!<	移動速度
	private float				animeSpeed;			//!<	アニメ速度
	private Hanuman				parentObj;			//!<	親
	private UnityEngine.Light	pLight;				//!<	ライトコンポーネント
	private Vector3				centerPos;			//!<	回転の中心
	private float				r;					//!<	現在の公転半径
	private float				nowRad;				//!<	現在の角度
	private bool				finished;			//!<	消滅処理に入ったかどうか
	private bool				hyperMode;			//!<	プレイヤーに向かっていくかどうか
	private float				centerSpeed;		//!<	回転の中心のスピード
	private float				maxCenterSpeed;		//!<	回転の中心の最大スピード
	private float				centerAccel;		//!<	回転の中心の加速度
	private float				centerMoveRad;		//!<	回転の中心の位置からプレイヤーへの角度
	private float				centerV;			//!<	回転の中心の垂直移動値
	private float				centerH;			//!<	回転の中心の水平移動値

	/*!
	 * @brief	コンストラクタ
	*/
	public HanumanBullet():base() {}
	
	/*!
	 * @brief	初期化
	*/
	public override void groundInit() {
		// With ptclControll on, groundFirst stops the particles and, in state 2, waits for them to
		// drain.
		ptclControll = true;
		fz = 0;
		width = 10.0f;
		height = 10.0f;
		mySS = SSContainers[0];
		mySS.initSSData();
		mySS.startColorBlend();
		mySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.MUL );
		// The colour starts at full white; state 1 later lowers red, green and blue together.
		mySS.setColor( 1.0f, 1.0f, 1.0f, 1.0f );
		pLight = GetComponentInChildren<UnityEngine.Light>();
		preLocMode = locMode = LocationMode.THREWRETURN;
		finished = false;
	}
	
	/*!
	 * @brief	この動きをするキャラクタのパラメータを設定
	 * @param[in]		parent	攻撃者のインスタンス
	 * @param[in]		center	回転の中心
	 * @param[in]		atk		攻撃力
	 * @param[in]		move_speed	回転の速度
	 * @param[in]		anime_speed	稲妻のアニメ速度
	 * @param[in]		rad		開始角度
	 * @param[in]		startFrame	アニメーションの開始コマ
	 * @param[in]		ttl		生存時間
	*/
	public void setBulletParameter( Hanuman parent, Vector3 center, int atk, float move_speed, float anime_speed, float rad, int startFrame, int ttl ) {
		int		mode = mySS.getAnimeIndexNo( "thunder" );

		hyperMode = false;
		centerPos = center;
		hyperMode = false;
		parentObj = parent;
		
		BaseHp = 1;
		nowHp = 1;

		liveframe = ttl;

		moveSpeed = move_speed;
		animeSpeed = anime_speed;
		atkpow = atk;
		// The speeds stay zero because groundFirst sets actionPosition from the centre, radius and
		// angle.
		hSpeed = 0.0f;
		vSpeed = 0.0f;
		bodyAttackPower = atkpow;
		weaponAttackPower = atkpow;
		// The parent's facing picks the spin: RIGHT increases the angle each frame, and any other
		// facing decreases it.
		MoveDirection = parentObj.MoveDirection;

		mySS.setAnimeActive( true );
		mySS.setAnime( mode, 0, startFrame, animeSpeed );
		nowRad = rad;
		// The radius starts at 3 and grows by 0.2 per frame, so it is 23 after 100 frames.
		r = 3.0f;

		zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;
	}

	/*!
	 * @brief	プレイヤーさん向かって突撃
	*/
	public void setHyperMode() {
		Vector3	targetPos;

		hyperMode = true;
		targetPos = sys.getPlayer().getPlayerPositon();
		targetPos.y += 10.0f;
		// The direction is fixed when this is called, so the centre moves in a straight line and
		// does not follow later player movement.
		centerMoveRad = Mathf.Atan2( targetPos.y - centerPos.y, targetPos.x - centerPos.x );
		centerSpeed = 0.0f;
		maxCenterSpeed = moveSpeed * 1.2f;
		// Centre speed rises by 0.8% of its cap per frame and reaches 1.2 times moveSpeed after
		// 125 frames.
		centerAccel = maxCenterSpeed * 0.008f;
		centerH = Mathf.Cos( centerMoveRad );
		centerV = Mathf.Sin( centerMoveRad );
	}

	/*!
	 * @brief	キャラが消滅するときに必ず呼ばれる処理
	 * @param[in]	total_reset		ゲーム開始前に呼ばれたのならtrue
	*/
	public override void resetActionCharacter(bool total_reset) {
		deleteflag = true;
		// finished makes this cleanup run only once, even if the bolt has already ended itself.
		if( !finished ){
			setFinisehdFlag();
			for( int i=0; i<ptclCnt; i++ ){
				mcParticles[i].Stop( true );
				mcParticles[i].Clear( true );
				particlesActiveFlg[i].forceSetActiveFlag( false );
				particlesActiveFlg[i].setActiveFalse();
			}
		}
	}
	
	/*!
	 * @brief	消滅処理に入った際に呼ぶ処理
	*/
	private void setFinisehdFlag() {
		fz = 1;
		if( pLight != null ) pLight.enabled = false;
		mySS.stopAnime();
		mySS.setForceHide( true );
		finished = true;
	}

	/*!
	 * @brief	普通に動くときの更新処理
	 * @return	このインスタンスが有効ならtrue、消滅したい場合はfalseを返す
	*/
	public override bool groundFirst() {
		bool	continue_flg = true;
		Vector3	targetPos;

		// CleanUpで削除された場合
		if( deleteflag || finished ) return false;

		targetPos = actionPosition;
		
		// While eventActiveFlg is nonzero, the bolt is frozen: no movement and no lifetime count.
		if( eventActiveFlg != 0 ) return true;
		
		// For a hit, the bolt is hidden, its particles stopped and its attack zeroed; state 2 then
		// only waits for the particles to drain.
		if( fz == deadSta ){
			if( pLight != null ) pLight.enabled = false;
			mySS.stopAnime();
			mySS.setForceHide( true );
			if( ptclControll ) for( int i=0; i<ptclCnt; i++ ) mcParticles[i].Stop( true );
			weaponAttackPower = bodyAttackPower = 0;
			fz = 2;
		}

		if( hyperMode ){
			if( centerSpeed < maxCenterSpeed ){
				centerSpeed += centerAccel;
				if( centerSpeed > maxCenterSpeed ) centerSpeed = maxCenterSpeed;
			}
			centerPos.x += centerH * centerSpeed;
			centerPos.y += centerV * centerSpeed;
			// An off-screen centre cuts the remaining life to 120 frames, but only when more than
			// 120 frames were left.
			if( liveframe > 120 ) if( !myView.isInView( centerPos.x, centerPos.y ) ) liveframe = 120;
		}

		liveframe--;
		switch( fz ){
		case 0:
			// Expiry or the parent's zero hit points starts the fade; nowHp and attack power are
			// zeroed.
			if( liveframe < 1 || parentObj.NowHitPoint < 1 ){
				fz = 1;
				weaponAttackPower = bodyAttackPower = 0;
				nowHp = 0;
				if( ptclControll ) for( int i=0; i<ptclCnt; i++ ) mcParticles[i].Stop( true );
			}
			break;
		case 1:
			float	anime_alpha;
			// Red drives the fade of all three colour channels; at 0.02 per frame from 1.0, the
			// bolt goes dark after about 50 frames and then finishes.
			anime_alpha = mySS.red;
			anime_alpha -= 0.02f;
			if( anime_alpha < 0 ){
				anime_alpha = 0;
				setFinisehdFlag();
				fz = 2;
			}else{
				mySS.setColor( 1.0f, anime_alpha, anime_alpha, anime_alpha );
			}
			break;
		default:

			break;
		}

		if( fz < 2 ){
			// 表示
			r += 0.2f;
			// With moveSpeed 5 the angle moves 0.1 radian per frame, a full turn in about 63
			// frames; the angle is kept within -PI to PI.
			switch( MoveDirection ){
			case ObjectDirection.RIGHT:
				nowRad += ( 0.02f * moveSpeed );
				if( nowRad > Mathf.PI ) nowRad -= ( 2.0f * Mathf.PI );
				break;
			default:
				nowRad -= ( 0.02f * moveSpeed );
				if( nowRad < -Mathf.PI ) nowRad += ( 2.0f * Mathf.PI );
				break;
			}
			targetPos.x = centerPos.x + ( r * Mathf.Cos( nowRad ) );
			targetPos.y = centerPos.y + ( r * Mathf.Sin( nowRad ) );
			// Moving past a view edge by more than the bolt's width or height ends it through
			// setFinisehdFlag.
			if( targetPos.x + width < myView.LimitLeft || targetPos.x - width > myView.LimitRight ) setFinisehdFlag();
			if( targetPos.y + height < myView.LimitBottom || targetPos.y - height > myView.LimitTop ) setFinisehdFlag();
			actionPosition = targetPos;
			transform.position = BGAbstractScrollController.fixVector3ToPixelPosition( ref actionPosition );
		} else {
			if( ptclControll ) {
				int	i;
				int ptcl_count;

				ptcl_count=0;
				for( i=0; i<ptclCnt; i++ ){
					if( mcParticles[i].isPlaying ) mcParticles[i].Stop();
					ptcl_count += mcParticles[i].particleCount;
				}
				// In state 2 the instance ends only once every particle is gone.
				if( ptcl_count < 1 ) continue_flg = false;
			}
		}
		return continue_flg;
	}

	// 色が変わってしまうので消す
	/*!
	 * @brief	敵がダメージを受けたときの色の変更
	*/
	protected override void changeEnemyDamageColor() {
	}

	/*!
	 * @brief	敵がダメージを受けたときの色を元に戻す
	*/
	protected override void recoverEnemyDamageColor() {
	}

	/*!
	 * @brief	主処理完了後の後始末
	 * @return	このインスタンスの継続を許可するかどうか
	*/
	public override bool groundBack() {
		if( eventActiveFlg != 0 ) return true;

		// Only a hit in state 0 starts the death path; hits during the fade are ignored.
		if( fz == 0 && somethingHit ) {
			fz = deadSta;
		}
		return true;
	}
	
	/*!
	 * @brief	インスタンスの終了時に必ず呼ばれる処理
	*/
	public override void Final() {
		mySS.destroyColorBlend();
		mySS = null;
		base.Final();
	}
}
