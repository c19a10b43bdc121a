/*
 * Runs a beam that first travels to one of four fixed points near the view edges, waits, then
 * stretches horizontally in its facing direction and fades out. setBulletParameter must follow
 * groundInit, because it uses mainSS; it chooses the stop point, speed and scale limits.
 * groundFirst then steps fz through travel (0), wait (1) and growth (2), and once groundBack sees
 * hp drop below 1, through the fade states from DeadSTANo onward. recoverEnemyDamageColor restores
 * the damage tint only before the growth stage.
 */
using UnityEngine;
using L2MobTask;

public class HresvergBeam : GroundCharacter
{
	private			bool						deleteFlg;		//!<自ら消えるフラグ
	private			SpriteStudioContainer		mainSS;			//!<メイン
	private			GameObject					jointObj;		//!<接続オブジェクト
	private			Vector3						targetPos;		//!<目標座標
	private			float						shotRad;		//!<発射方向ラジアン
	private			float						nowScale;		//!<メインビーム縮小、拡大スケール
	private			float						maxScale;		//!<最大まで伸びた時のスケール
	private			float						minLength;		//!<最小スケール
	private			int							count;			//!<状態遷移フレームカウント
	private			float						baseX;			//!<座標指示基準
	private			float						addScale;		//!<スケール加算
	private			float						red;			//!<フェード色
	/// <summary>
	/// Unscaled beam length in game units; scales are lengths divided by this value, so 416 units
	/// is a scale of about 3.96.
	/// </summary>
	private			float						baseLength	= 105;	//!<基準になるゲーム内の長さ
	
	//--------------------------------------------
	//!@brief	初期値リセット
	//!@param[in]		byte
	//!@param[in]		int
	//!@param[in]		float
	//!@return			none
	//--------------------------------------------
	public void setBulletParameter( byte posType, int pow, float spd )
	{
		fz				= 0;
		nowHp			= 1;
		weaponAttackPower	= bodyAttackPower	= pow;
		Speed			= spd;
		
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive( true );
		mainSS.setAnime( mainSS.getAnimeIndexNo( "bullet1" ), 0, 0, 1);
		
		
		targetPos.z		= actionPosition.z;
		// posType 0 and 1 stop near the right edge and face left; 2 and any other value stop near
		// the left edge and face right.
		switch( posType )
		{
		case 0:
			targetPos.x 	= myView.LimitRight - 30;
			targetPos.y 	= myView.LimitBottom + 130;
			MoveDirection	= ObjectDirection.LEFT;
			break;
			
		case 1:
			targetPos.x 	= myView.LimitRight - 30;
			targetPos.y 	= myView.LimitBottom + 30;
			MoveDirection	= ObjectDirection.LEFT;
			break;
			
		case 2:
			targetPos.x 	= myView.LimitLeft + 30;
			targetPos.y 	= myView.LimitBottom + 180;
			MoveDirection	= ObjectDirection.RIGHT;
			break;
			
		default:
			targetPos.x		= myView.LimitLeft + 30;
			targetPos.y 	= myView.LimitBottom + 80;
			MoveDirection	= ObjectDirection.RIGHT;
			break;
		}
		
		// The velocity is 10 times Speed along the line to the stop point.
		shotRad			= Mathf.Atan2(targetPos.y - actionPosition.y, targetPos.x - actionPosition.x);
		hSpeed = 10 * Speed * Mathf.Cos(shotRad);
		vSpeed = 10 * Speed * Mathf.Sin(shotRad);
		
		maxScale		= 416 / baseLength;
		// For example, Speed 1 adds 0.45 of scale per frame, about 47 units of length.
		addScale		= 0.45f * Speed;
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z - 0.2f;
	}
	
	
	//--------------------------------------------
	//!@brief	接続オブジェクト取得
	//!@param[in]		GameObject
	//!@return			none
	//--------------------------------------------
	public void setTraceObject( GameObject tracebase )
	{
		jointObj		= tracebase;
	}
	
	//------------------------------------------------------------
	//!@brief			行動処理1。<br>奥処理
	//!@param[in]		none
	//!@return			bool				... trueだと動作中、falseだと削除する
	//------------------------------------------------------------
	public override bool groundBack()
	{
		if( fz < DeadSTANo && nowHp < 1 )
		{
			fz			= DeadSTANo;
		}
		return( true );
	}
	
	//------------------------------------------------------------
	//!@brief			行動処理2。<br>前処理
	//!@param[in]		none
	//!@return			bool				... trueだと動作中、falseだと削除する
	//------------------------------------------------------------
	public override bool groundFirst()
	{
		if( deleteFlg )
		{
			return( false );
		}
		
		switch( fz )
		{
		case 0:				//開始は一定座標に到着するまで移動
			// Arrival is detected only by y falling below the target, so the beam must start above
			// it. On arrival it snaps to the point and stops, and baseX anchors the later growth.
			if( actionPosition.y < targetPos.y )
			{
				actionPosition.x	= targetPos.x;
				actionPosition.y	= targetPos.y;
				baseX					= actionPosition.x;
				hSpeed = 0;
				vSpeed = 0;
				fz = 1;
			}
			break;
			
		case 1:
			count++;
			// After 61 waiting frames the beam is set to 32 units long, switches to its second
			// animation and plays two sound effects.
			if( count > 60 )
			{
				fz++;
				Vector3	lScaleB		= mainSS.MyObject.transform.localScale;
				lScaleB.x			= nowScale = 32 / baseLength;
				mainSS.MyObject.transform.localScale	= lScaleB;
				
				mainSS.setAnime( mainSS.getAnimeIndexNo( "bullet2" ), 0, 0, Speed );
				minLength			= baseLength * nowScale;
				
				playSE( 126, 1, 1.4f );
				playSE(  72, 1, 0.7f );
				red					= 0;
			}
			break;
			
		case 2:
			nowScale	+= addScale;
			// Once the scale passes maxScale, damage is switched off and red rises 0.05 per frame;
			// when red exceeds 1, about 20 frames later, the beam is removed. With Speed 1, growth
			// from 0.305 passes 3.96 on the ninth frame.
			if( nowScale > maxScale )
			{
				weaponAttackPower	= bodyAttackPower	= 0;
				red					+= 0.05f;
				if( red > 1 )
				{
					return( false );
				}
				mainSS.setColor(1f, red, red, red);
			}
			
			Vector3 lScale			= mainSS.MyObject.transform.localScale;
			lScale.x				= nowScale;
			mainSS.MyObject.transform.localScale = lScale;
			// slide is half the length gained beyond the starting 32 units, applied from baseX in
			// MoveDirection; for example, a scale of 0.755 gives a length of 79.25 and a slide of
			// about 23.6.
			float slide				= (nowScale * baseLength - minLength) * 0.5f;
			switch( MoveDirection )
			{
			case ObjectDirection.LEFT:
				actionPosition.x = baseX - slide;
				break;
			default:
				actionPosition.x = baseX + slide;
				break;
			}
			break;
			
		case 1024:				//消滅処理初期化
			red						= 0;
			fz++;
			break;
			
		case 1025:				//フェードアウト
			// red rises 0.08 per frame, so the fade ends with removal after 13 frames.
			red						+= 0.08f;
			if( red > 1 )
			{
				return( false );
			}
			mainSS.setColor(1f, red, 1f, 1f);
			break;
		}
		return( true );
	}
	
	
	//------------------------------------------------------------
	//!@brief			初期化処理
	//!@param[in]		none
	//!@return			none
	//------------------------------------------------------------
	public override void groundInit()
	{
		width = 10;		//アタリ幅
		height = 10;	//アタリ高さ
		
		gravity = 0.0125f;
		
		locMode			= LocationMode.NONE;
		preLocMode		= locMode;
		deleteFlg		= false;
		
		setCenterHeightMode( 1 );
		
		mainSS				= SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive( false );
		
	}
	//------------------------------------------------------------
	//!@brief			リセット処理
	//!@param[in]		bool
	//!@return			none
	//------------------------------------------------------------
	public override void resetActionCharacter( bool total_reset )
	{
		// deleteFlg makes the next groundFirst return false, with no fade.
		deleteFlg = true;
		
		for( int i=0; i<ptclCnt; ++i )
		{
			mcParticles[i].Stop(true);
			mcParticles[i].Clear(true);
			particlesActiveFlg[i].forceSetActiveFlag( false );
			particlesActiveFlg[i].setActiveFalse();
		}
		mainSS.setAnimeActive( false );
	}
	//--------------------------------------------
	//!@brief	削除処理
	//!@param[in]		none
	//!@return			none
	//--------------------------------------------
	public override void Final()
	{
		mainSS.destroyColorBlend();
		mainSS				= null;
		base.Final();
	}

	protected override void changeEnemyDamageColor()
	{
		mainSS.setColor(1, 0, 1, 1);
	}

	protected override void recoverEnemyDamageColor()
	{
		// Skipped once the beam is growing or dying, so the colour set in those states is not
		// overwritten.
		if( fz > 1 )
		{
			return;
		}

		// Each channel above zero drops by 0.08, floored at 0; for example, a 1 set by
		// changeEnemyDamageColor returns to 0 after 13 calls. setColor runs only while at least
		// one channel was still above zero.
		bool flg = false;
		float red = mainSS.red;
		float green = mainSS.green;
		float blue = mainSS.blue;

		if( red > 0 )
		{
			flg = true;
			red -= 0.08f;
			if( red < 0 )
			{
				red = 0;
			}
		}
		if( green > 0 )
		{
			flg = true;
			green -= 0.08f;
			if( green < 0 )
			{
				green = 0;
			}
		}
		if( blue > 0 )
		{
			flg = true;
			blue -= 0.08f;
			if( blue < 0 )
			{
				blue = 0;
			}
		}
		if( flg)
		{
			mainSS.setColor(1, red, green, blue);
		}
	}
}
