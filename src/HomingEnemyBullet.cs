/*
 * Drives an enemy bullet that is fired with an angle, speed and attack power, then each frame
 * changes its speed in stages and turns toward the player at a capped angular speed.
 * setBulletParameter must run after groundInit, because it reads mySS and pl; it loads the working
 * values through resetParameter and sets up the speed, homing and motion states. groundFirst then
 * advances three state values in turn: speedSta for acceleration, homingSta for how long homing
 * lasts, and fz for the motion itself, where 0 homes, 1 flies straight and the death states wait
 * for particles to fade before removal. groundBack turns a registered hit into the death state and
 * spawns the hit effects.
 */
using UnityEngine;
using L2MobTask;

public class HomingEnemyBullet : GroundCharacter
{
    /**
	 * @file
	 * @brief 
	 * GroundCharacterから派生した弾クラス<br>
	 * 敵・玉ブロック・主人公どれにでも当たる<br>
	 * 壁判定も出来るようにしてある<br>
	 * 発射時に飛ぶ方向、速度、速度変更力、追尾力などを決める<br>
	 */

	//------------------------------------------------------------
	//	変数定義
	//------------------------------------------------------------
	protected	SpriteStudioContainer	mySS;							//!<スプライトぼブジェクト
	/// <summary>
	/// Set by resetActionCharacter; the next groundFirst then returns false at once, skipping the
	/// death states.
	/// </summary>
	protected	bool					deleteflag;						//!<弾自身が行う消滅行動
	//初速
	[Tooltip("初速")]
	public		float					baseStartSpeed = 3;				//!<弾初速度
	/// <summary>
	/// Each hardest* field pairs with the base* field above it, and resetParameter passes both to
	/// getLevelModValue to get the working value.
	/// </summary>
	public		float					hardestStartSpeed = -1;			//!<弾初速度
	protected	float					startSpeed;						//!<弾初速度のフィールド
	protected	int						speedFrame;						//!<初速度を維持するフレーム数のフィールド
	[Tooltip("初速を維持するフレーム数")]
	public		int						baseStartSpeedFrame;			//!<初速度を維持するフレーム数
	public		int						hardestStartSpeedFrame = -1;	//!<初速度を維持するフレーム数
	//以降速度
	[Tooltip("初速を維持フレーム経過後、加速、または減速して到達する速度")]
	public		float					baseTargetSpeed = 3;			//!<加速・減速処理で到達させる目標速度
	public		float					hardestTargetSpeed = -1;		//!<加速・減速処理で到達させる目標速度
	[Tooltip("加速、または減速処理の加速度。減速処理でも値は正値にして下さい。")]
	public		float					baseAccell = 0.016f;			//!<加速・減速処理の加速度
	public		float					hardestAccel = -1;				//!<加速・減速処理の加速度
	//追尾
	[Tooltip("追尾フレーム。追尾フレームが終了すると追尾力減衰モードに入る。")]
	public		int						baseHomingFrame = 30;			//!<追尾フレーム
	public		int						hardestHomingFrame = -1;		//!<追尾フレーム
	[Tooltip("１フレーム辺り回転出来る最大角度。ディグリー")]
	public		float					baseHomingDeg = 0.25f;			//!<１フレーム辺り回転出来る最大角度。ディグリー
	public		float					hardestHomingDeg = -1;			//!<１フレーム辺り回転出来る最大角度。ディグリー
	[Tooltip("回転角加速度。回転には角速度を別に持っている為、目標の方向へこの値で加減速を行う。")]
	public		float					baseHomingAccel = 0.50f;		//!<回転角加速度。回転には角速度を別に持っており、目標方向へこの値で加減速を行う。
	public		float					hardestHomingAccel = -1;		//!<回転角加速度。回転には角速度を別に持っており、目標方向へこの値で加減速を行う。
	[Tooltip("追尾力減衰値。追尾力減衰モードは、回転加速度からこの値を引き、０にする事で回転修正力をなくす。")]
	public		float					baseHomingDegReduce = 0.01f;	//!<追尾力減衰値。追尾力減衰モードは、回転加速度からこの値を引き、０にする事で回転修正力をなくす。
	public		float					hardestHomingDegReduce = -1;	//!<追尾力減衰値。追尾力減衰モードは、回転加速度からこの値を引き、０にする事で回転修正力をなくす。

	public	GameObject				playerHitEfx;					//!<主人公に当たった時のエフェクト
	public	GameObject				shieldHitEfx;					//!<盾に当たった時のエフェクト
	public	GameObject				wallHitEfx;						//!<弾が壁に当たった時のエフェクト
	[Tooltip("壁判定で消えるかどうか。ONで判定チェック。")]
					public	bool					wallHitMode;			//!<壁判定の有無。

	[Tooltip("壁判定時、弾のアニメのY基準点が中央の場合はチェック。")]
					public	bool					centerYMode;			//!<壁判定時、弾のアニメのY基準点が中央か
	//X基準点が端か
	[Tooltip("壁判定時、弾のアニメのX基準点が端の場合はチェック。")]
					public	bool					edgeHMode;
	[Tooltip("壁判定用幅")]
					public	float					wallHitWidth;			//!<壁判定幅。
	[Tooltip("壁判定用高さ")]
					public	float					wallHitHeight;			//!<壁判定高さ。

	[Tooltip("オブジェクト回転ON/OFF")]
					public	bool					rotateOn;

	//追尾オプション
	[Header("---Homing Parameters---")]
	[Tooltip("チェックを入れると１フレーム目の主人公位置を固定して狙う。外すと追尾弾。")]
					public	bool					PositionLockMode;		//!< １フレーム目の主人公位置で固定
	protected	float					targetSpeed;					//!<加速・減速処理で到達させる目標速度のフィールド
	protected	float					accell;							//!<加速・減速処理の加速度のフィールド
	protected	int						homingFrames;					//!<追尾フレームのフィールド
	protected	float					homingDeg;						//!<１フレーム辺り回転出来る最大角度のフィールド
	protected	float					homingAccel;					//!<回転角加速度のフィールド
	protected	float					homingDegReduce;				//!<追尾力減衰値のフィールド
	protected	int						atkpow;							//!<弾の攻撃力
	protected	float					moveSpeed;						//!<累積速度
	protected	float					animeSpeed;						//!<アニメスピード
	protected	float					particleDir;					//!<パーティクルの方向
	/// <summary>
	/// 0 and 2 hold the start speed, 1 accelerates, 3 decelerates and 4 keeps a constant speed; 0
	/// leads to 1 and 2 leads to 3.
	/// </summary>
	protected	int						speedSta;						//!<初速・加速・減速処理ステータス
	protected	int						speedCount;						//!<速度維持フレーム用カウント
	/// <summary>
	/// 0 counts down homingCount, 1 shrinks homingDeg each frame until it goes negative and
	/// switches fz to straight flight, and 2 does nothing further.
	/// </summary>
	protected	int						homingSta;						//!<回転修正処理ステータス
	protected	int						homingCount;					//!<追尾処理フレーム用カウント
	protected	float					nowDeg;							//!<現在の進行角度
	/// <summary>
	/// Signed degrees added to nowDeg each frame; it is kept within plus or minus homingDeg and
	/// changes by at most homingAccel per frame.
	/// </summary>
	protected	float					homingDegSpeed;					//!<追尾回転速度判定
	protected	Vector3					firstPosition;					//!<１フレーム目の主人公位置
	/// <summary>
	/// Stays false until groundFirst first runs, so resetActionCharacter does nothing to a bullet
	/// that has not moved yet.
	/// </summary>
	protected	bool					acted;							//!<キャラが一度でも行動したかを判定

	//------------------------------------------------------------
	//	初期化関数
	//------------------------------------------------------------
	public override void groundInit () 
	{	
		// Particle rotation at launch and the particle wait in the death states are used only when
		// particle systems are present.
		if( ptclCnt > 0 )
		{
			ptclControll = true;
		}

		acted			= false;

		gravity			= 0;
		fz				= 0;

		mySS			= SSContainers[0];
		mySS.initSSData();
		mySS.startColorBlend();
		mySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mySS.setColor(1f, 0f, 0f, 0f);

		// In wallHitMode the bullet uses GROUND location mode with wallHitWidth and wallHitHeight,
		// and groundFirst tests collHitFlag for a wall hit; otherwise it uses NONE.
		if( wallHitMode )
		{
			locMode = LocationMode.GROUND;
			preLocMode = locMode;
			width = wallHitWidth;
			height = wallHitHeight;

			if( centerYMode )
			{
				setCenterHeightMode( 1 );
			}
			if( edgeHMode ) {
				setEdgeWidthMode(true);
			}
		}
		else
		{
			locMode			= LocationMode.NONE;
			preLocMode		= locMode;
		}
		//主人公情報取得
		pl				= sys.getPlayer();
	}

	//------------------------------------------------------------
	//!@brief			難易度に応じたパラメータを取得する。<br>弾発射時に参照する。
	//!@param[in]		なし
	//!@return			なし
	//------------------------------------------------------------
	protected override bool resetParameter()
	{
		base.resetParameter();
			//卑劣パラメータ
			startSpeed = getLevelModValue( baseStartSpeed, hardestStartSpeed );
			speedFrame = getLevelModValue( baseStartSpeedFrame, hardestStartSpeedFrame );

			accell	= getLevelModValue( baseAccell, hardestAccel );

			//追尾
			homingDeg = getLevelModValue( baseHomingDeg, hardestHomingDeg );
			homingAccel = getLevelModValue( baseHomingAccel, hardestHomingAccel );
			homingFrames = getLevelModValue( baseHomingFrame, hardestHomingFrame );
			homingDegReduce = getLevelModValue( baseHomingDegReduce, hardestHomingDegReduce );

			targetSpeed = getLevelModValue( baseTargetSpeed, hardestTargetSpeed );

			// Example: startSpeed 3, targetSpeed 1 and accell 0.016 give an accell of -0.016, so
			// setBulletParameter picks the deceleration path; after the hold the speed falls by
			// 0.016 per frame and reaches 1 after about 125 frames.
			if( startSpeed > targetSpeed )
			{
				accell *= -1;
			}
		return true;
	}

	//------------------------------------------------------------
	//!@brief			弾発射処理。<br>CB_TEBaseEnemyAで使用。
	//!@param[in]		int atk					... 攻撃力設定<br>float anime_speed			... アニメスピード<br>float deg				... 発射方向<br>string animeName				... アニメ切替後の名前
	//!@return			なし
	//------------------------------------------------------------
	public void setBulletParameter( int atk, float anime_speed, float deg, string animeName )
	{
		int ano;

		ano = mySS.getAnimeIndexNo( animeName );

		resetParameter();

		fz				= 0;

		// speedCount is decremented before it is tested, so a speedFrame of 0 or 1 ends the hold
		// on the first frame, and a speedFrame of 3 holds the start speed for three frames.
		speedCount = speedFrame;
		if( accell > 0 )
		{
			speedSta = 0;			//初速維持後に加速
		}
		else if( accell < 0 )
		{
			speedSta = 2;			//初速維持後に減速
		}
		else
		{
			speedSta = 4;			//等速
		}
									
		homingCount = homingFrames;
		// Decaying homing needs a positive homingDegReduce. Otherwise a positive homingDeg keeps
		// the bullet homing for its whole life, and a homingDeg of zero or less starts it in fz 1,
		// flying straight.
		if( homingDegReduce > 0)
		{							//追尾フレーム終了後、追尾力減衰モードへ移行させる。
			homingSta = 0;
		}
		else if(homingDeg > 0 )
		{							//回転加速度が正値なら常に追尾するよう、すぐに次フェーズへ移行させる。
			homingSta = 2;
		}
		else
		{							//回転加速度が負値なら常に直線移動させる。追尾モードは使わない。
			homingSta = 2;
			fz = 1;
		}

		// hSpeed and vSpeed are set directly here so the bullet moves on its first frame; after
		// that, groundFirst's setSpeed recomputes them.
		moveSpeed		= startSpeed;
		animeSpeed		= anime_speed;
		atkpow			= atk;
		nowDeg			= deg;
		homingDegSpeed	= 0;

		//発射処理
		float rad;
		rad = deg * Mathf.Deg2Rad;
		hSpeed			= moveSpeed * Mathf.Cos( rad );
		vSpeed			= moveSpeed * Mathf.Sin( rad );

		bodyAttackPower = atkpow;				//攻撃力実体
		weaponAttackPower = atkpow;				//攻撃力武器


		//キャラクタの向きを決める。左右に動いているキャラクタは、画像を左向きで用意しているので、右向きには自動的になる。
		if( hSpeed > 0 )
		{
			MoveDirection = ObjectDirection.RIGHT;
		}
		else
		{
			MoveDirection = ObjectDirection.LEFT;
		}


		//オブジェクトを回転させる
		if( rotateOn )
		{
			// The sprite is turned to the firing angle. When rotation is off but particles are
			// controlled, the particles are turned 180 degrees away from it, and they are not
			// turned again while the bullet homes.
			gameObject.transform.rotation = Quaternion.AngleAxis( rad * Mathf.Rad2Deg, Vector3.forward );
		}
		else if( ptclControll )
		{
			particleDir = rad * Mathf.Rad2Deg + 180;
			for( int i=0; i<ptclCnt; ++i )
			{
				mcParticles[i].gameObject.transform.rotation = Quaternion.AngleAxis( particleDir, Vector3.forward );
			}
		}

		mySS.setAnimeActive( true );
		mySS.setAnime( ano, 0, 0, animeSpeed );

		if( !wallHitMode )
		{
			// Without wall collision, the draw offset is FrontZ minus the bullet's own z, less
			// 0.5; with wall collision it is a fixed -0.5.
			zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z - 0.5f;
		}
		else
		{
			zDrawOffset = -0.5f;
		}

		//１フレーム目の主人公位置取得
		if( PositionLockMode ) 
		{
			firstPosition = pl.getPlayerPositon();
			firstPosition.y += 10;
		}
	}
	//------------------------------------------------------------
	//!@brief			自身が行う削除動作<br>CB_TEBaseEnemyAの削除から呼ばれる
	//!@param[in]		bool total_reset  		... トータルリセットフラグ
	//!@return			なし
	//------------------------------------------------------------
	public override void resetActionCharacter( bool total_reset )
	{
		// Only a bullet that has run groundFirst at least once is finished here. Its particles are
		// stopped and cleared, their active flags are forced off, and deleteflag makes the next
		// groundFirst return false.
		if( acted )
		{
			deleteflag = true;
			setFinisehdFlag();

			for( int i=0; i<ptclCnt; ++i )
			{
				mcParticles[i].Stop(true);
				mcParticles[i].Clear(true);
				particlesActiveFlg[i].forceSetActiveFlag( false );
				particlesActiveFlg[i].setActiveFalse();
			}
		}
	}

	//------------------------------------------------------------
	//!@brief			削除状態へ移行。<br>
	//!@param[in]		none
	//!@return			none
	//------------------------------------------------------------
	private void setFinisehdFlag()
	{
		// groundBack compares fz against DeadSTANo, so any value at or above it counts as dying.
		fz	= DeadSTANo;
	}

	//------------------------------------------------------------
	//!@brief			弾の移動方向を反映。<br>MoveCharacterBaseTaskから移動持続方向情報が取れない為、別に用意。
	//!@param[in]		none
	//!@return			none
	//------------------------------------------------------------
	private void setSpeed()
	{
		// Rebuilds the velocity from moveSpeed and nowDeg, so changes from the speed and homing
		// stages reach the motion only through this call.
		float rad = nowDeg * Mathf.Deg2Rad;
		hSpeed = moveSpeed * Mathf.Cos( rad );
		vSpeed = moveSpeed * Mathf.Sin( rad );
	}

	//------------------------------------------------------------
	//!@brief			行動処理1。<br>移動処理
	//!@param[in]		none
	//!@return			bool		... trueだと動作中、falseだと削除する
	//------------------------------------------------------------
	public override bool groundFirst()
	{
		bool	retFlag = true;

		// Set before the early returns, so even a frame paused by eventActiveFlg counts as having
		// acted.
		acted = true;

		if( deleteflag )
		{
			return( false );
		}			

		// While eventActiveFlg is nonzero the bullet is frozen: no speed, homing or death step
		// runs.
		if( eventActiveFlg != 0 )
		{
			return( true );
		}

		//速度を初速速度から減速・加速速度に移行していく処理を行う
		switch( speedSta )
		{
		case 0:										//初速維持（加速待ち）
		case 2:										//初速維持（減速待ち）
			speedCount--;
			if( speedCount < 1 )
			{
				speedSta++;
			}
			break;

		case 1:										//加速
			// The speed is clamped to targetSpeed on the first frame it passes it, and speedSta 4
			// then keeps it constant.
			moveSpeed	+= accell;
			if( moveSpeed > targetSpeed )
			{
				moveSpeed = targetSpeed;
				speedSta = 4;
			}
			break;

		case 3:										//減速
			moveSpeed	+= accell;
			if( moveSpeed < targetSpeed )
			{
				moveSpeed = targetSpeed;
				speedSta = 4;
			}
			break;

		default:
			break;
		}


		//回転修正ルーチンを管理する。
		switch( homingSta )
		{
		case 0:							//追尾モード
						// Example: homingFrames 30 gives 30 frames of full homing. Then, with
						// homingDeg 0.25 and homingDegReduce 0.01, the turn cap drops below zero
						// after about 26 more frames and fz becomes 1.
						homingCount--;
						if( homingCount < 1 )
						{
							homingSta++;
						}
			break;
			
		case 1:							//追尾力減衰モード
						homingDeg -= homingDegReduce;
						if( homingDeg < 0 )
						{
							fz = 1;
							++homingSta;
						}
			break;
			
		default:
		break;
		}

		// The mask on collHitFlag is tested only in wallHitMode. A match spawns the wall effect at
		// the current position and puts the bullet in the death state.
		if( wallHitMode && ( (collHitFlag & 60) != 0 ) )
		{
			if( wallHitEfx != null )
			{
				GameObject efx	= Instantiate( wallHitEfx, actionPosition, Quaternion.identity ) as GameObject;
				AbstractEffectBase efxScr = efx.GetComponent<AbstractEffectBase>();
				efxScr.initTask();
				efxScr.setEffectParameter( MoveDirection, unstoppable, bodyAttackPower, 0 );
			}
			setFinisehdFlag();
		}

		switch( fz )
		{
		case 0:										//追尾モード
			Vector3 pptr;

			if( PositionLockMode )
			{
				pptr.x = firstPosition.x;
				pptr.y = firstPosition.y;
				pptr.z = firstPosition.z;
					
			}
			else
			{
				// Uses the live player position, raised 10 on y like the locked target.
				pptr = pl.getPlayerPositon();
				pptr.y += 10;
			}

			float dx = pptr.x - actionPosition.x;
			float dy = pptr.y - actionPosition.y;

			// The angle to the target minus the travel angle is wrapped into -180..180 so the turn
			// takes the shorter side; for example, a target at 170 with nowDeg at -170 gives 340,
			// which wraps to -20.
			float rad = Mathf.Atan2( dy, dx );
			float plDeg = rad * Mathf.Rad2Deg;			//主人公の居る方向を計算
			float deg = plDeg - nowDeg;					//主人公がいる方向との角度差を調整
			if( deg > 180 ) 
			{
				deg -= 360;
			}
			else if( deg < -180)
			{
				deg += 360;
			}

			//回転加速度と追尾力の調整。
			byte rotateFlag = 0;
			if( deg > homingDegSpeed )
			{
				rotateFlag = 1;
			}
			else if( deg < homingDegSpeed )
			{
				rotateFlag = 2;
			}
			switch( rotateFlag )
			{
			case 0:									//角速度そのまま
				break;
				
			case 1:									//角速度を増やす
				homingDegSpeed += homingAccel;
				if( homingDegSpeed > homingDeg )
				{
					homingDegSpeed = homingDeg;
				}
				break;
				
			case 2:									//角速度を減らす
				homingDegSpeed -= homingAccel;
				if( homingDegSpeed < -homingDeg )
				{
					homingDegSpeed = -homingDeg;
				}
				break;
			}

			//角度更新
			nowDeg += homingDegSpeed;
			// Keeps nowDeg within -180..180 so the difference computed above needs at most one
			// wrap.
			nowDeg = nowDeg > 180 ? nowDeg - 360 : nowDeg < -180 ? nowDeg + 360 : nowDeg;

			//角度から移動方向を計算
			setSpeed();
				
			//オブジェクトを回転させる
			if( rotateOn )
			{
				gameObject.transform.rotation = Quaternion.AngleAxis( nowDeg, Vector3.forward );
			}
			break;
			
		case 1:										//追尾終了→単発
				setSpeed();
				
				//画面外に出ると削除
				if( actionPosition.x < myView.LimitLeft || actionPosition.x > myView.LimitRight )
				{
					setFinisehdFlag();
				}
				if( actionPosition.y < myView.LimitBottom || actionPosition.y > myView.LimitTop )
				{
					setFinisehdFlag();
				}
				break;
				
			case 1024:								//消滅処理初期化
				// On the first death frame, lights, animation and particle emission stop, and
				// speed and both attack powers drop to zero, so the bullet neither moves nor deals
				// damage while its particles fade.
				int max = lightCnt;
				for( int i=0; i<max; ++i )
				{
					mcLights[i].enabled = false;
				}
				mySS.stopAnime();
				mySS.setAnimeActive( false );
				if( ptclControll )
				{
					for( int i=0; i<ptclCnt; ++i )
					{
						mcParticles[i].Stop();
					}
				}
				hSpeed = 0;
				vSpeed = 0;
				weaponAttackPower = 0;
				bodyAttackPower = 0;
				fz++;
				break;
				
			case 1025:								//パーティクル消滅待ち
				// The bullet stays alive until the particle count summed over all systems reaches
				// zero; without particle control it is removed at once.
				if( ptclControll )
				{
					int i,j;
					j = 0;
					for( i = 0; i < ptclCnt; ++i )
					{
						if( mcParticles[i].isPlaying )
						{
							mcParticles[i].Stop();
						}
						j += mcParticles[i].particleCount;
					}
						
					if( j < 1 )
					{
						retFlag = false;
					}
				}
				else
				{
					retFlag = false;
				}
				break;
		}

		mySS.forceUpdate();
		return( retFlag );
	}

	//------------------------------------------------------------
	//!@brief			行動処理2。<br>奥処理
	//!@param[in]		none
	//!@return			bool		... trueだと動作中、falseだと削除する
	//------------------------------------------------------------
	public override bool groundBack()
	{
		// Frozen during events, the same as in groundFirst.
		if( eventActiveFlg != 0 )
		{
			return( true );
		}

		//!<部屋が切り替わっていたら削除
		if( viewTaskFlag )
		{
			if(myView.Room != currentView.Room)
			{
				return( false );
			}
		}

		//!<ヒット判定で「削除有効かつ何かに当たった」フラグが立ったらやられ状態へ移行する。<br>やられ状態で切り替わったアニメは処理の最後に反映させる。
		if( fz < DeadSTANo && somethingHit )
		{
			fz = deadSta;
			GameObject efx;
			AbstractEffectBase efxScr;
			if( playerHitEfx != null && totalHit > 0 )
			{
				efx	= Instantiate( playerHitEfx, actionPosition, Quaternion.identity ) as GameObject;
				efxScr = efx.GetComponent<AbstractEffectBase>();
				efxScr.initTask();
				efxScr.setEffectParameter( MoveDirection, unstoppable, bodyAttackPower, 0 );
			}
			if( shieldHitEfx != null && totalGuard > 0 )
			{
				efx	= Instantiate( shieldHitEfx, actionPosition, Quaternion.identity ) as GameObject;
				efxScr = efx.GetComponent<AbstractEffectBase>();
				efxScr.initTask();
				efxScr.setEffectParameter( MoveDirection, unstoppable, bodyAttackPower, 0 );
			}
		}
		
		return( true );
	}
	//--------------------------------------------
	//!@brief	削除処理
	//!@param[in]		none
	//!@return			none
	//--------------------------------------------
	public override void Final()
	{
		// The colour blend started in groundInit is released before the base cleanup.
		mySS.destroyColorBlend();
		mySS = null;
		base.Final();
	}
}
