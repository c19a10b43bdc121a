/*
 * Drives an enemy that slides back and forth within a band around where it was reset, while four
 * LucifaAllow objects orbit it and reach out in a repeating cycle. Each frame, groundFirst first
 * eases hSpeed toward ±moveSpd and reverses at the band limits. It then turns this frame's
 * horizontal travel into a spin increment and steps the arrow cycle into a distance increment,
 * passing both to every arrow. resetActionCharacter takes the level-scaled values from
 * resetParameter, derives the per-frame steps and the band, and places the arrows. groundBack
 * moves fz into the death state once hit points run out. Stop, hide and final calls are also
 * forwarded to the arrows.
 */
using UnityEngine;
using L2MobTask;

public class Lucifer : GroundCharacter
{
	/*------------------------------------*/
	/*          公開メンバ変数            */
	/*------------------------------------*/
	public LucifaAllow arrow1;
	public LucifaAllow arrow2;
	public LucifaAllow arrow3;
	public LucifaAllow arrow4;
	
	/// <summary>
	/// Full width of the patrol band centred on the reset position, with half on each side; 120
	/// gives 60 left and 60 right before the view clamp.
	/// </summary>
	public float	moveWidth		  = 120.0f;	// 左右に移動する範囲
	/// <summary>
	/// Extension at which stage 1 of the arrow cycle stops pushing outward; nowDist rests at 10
	/// between cycles.
	/// </summary>
	public float 	maxAllowDist	  = 80.0f;	// 矢が動きを止める距離
	public int   	baseArrowPower    =  4;		// 矢の威力
	/// <summary>
	/// Each hardest value is paired with the base value above it in getLevelModValue inside
	/// resetParameter.
	/// </summary>
	public int      hardestArrowPower = -1;		// 矢の威力（ハード調整時）
	public float 	baseArrowSpeed    =  1.0f;	// 矢の飛ぶ速度
	public float 	hardestArrowSpeed = -1.0f;	// 矢の飛ぶ速度（ハード調整時）
	public int   	baseArrowInterval = 60;		// 矢の間隔
	public int      hardestArrowInterval = -1;	// 矢の間隔（ハード調整時）

	/*------------------------------------*/
	/*          非公開メンバ変数          */
	/*------------------------------------*/
	private SpriteStudioContainer mainSS;
	
	private int waitId;
	private int deadId;

	private int arrowPow;	// 矢の威力
	private float arrowSpd;	// 矢の速さ
	private int arrowInterval;	// 矢を投げるタイミング
	
	/// <summary>
	/// Per-frame steps derived in resetActionCharacter from arrowSpd: addDist is 0.5 * arrowSpd and
	/// addRad is arrowSpd degrees in radians.
	/// </summary>
	private float addDist;	// 矢が移動する距離（加算量）
	private float addRad;	// 矢が回転する角度（加算量）
	private float nowDist;	// 矢が移動する距離（現在の量）
	private float moveSpd;	// 移動速度
	private int 	count;	// カウント
	
	/// <summary>
	/// Stage of the arrow cycle in groundFirst: 0 extends to 10 and waits, 1 extends to
	/// maxAllowDist, 2 waits, 3 retracts to 10; any other value is treated as 3.
	/// </summary>
	private int attackSta;	// 攻撃状態

	private float leftLimit;	// 左移動制限値
	private float rightLimit;	// 右移動制限値

	/*--- 処理 ---*/
	public override void stopTask( bool stop )
	{
		base.stopTask( stop );
		
		arrow1.arrowStopTask( stop );
		arrow2.arrowStopTask( stop );
		arrow3.arrowStopTask( stop );
		arrow4.arrowStopTask( stop );
	}
	
	public override void taskOut()
	{
		// Calls base.stopTask directly at the end, so the arrow stops in the override above do not
		// run here; callers hide the arrows separately with hideArrow.
		eventActiveFlg |= 2;

		//--- アニメ非表示 ---
		for( int i = 0; i < numAnimes; i++ ){
			SSContainers[ i ].setAnimeActive( false );
		}
		
		//--- パーティクル停止 ---
		for( int i = 0; i < ptclCnt; i++ ){
			mcParticles[ i ].Stop(	true );
			mcParticles[ i ].Clear( true );
			mcParticles[ i ].gameObject.SetActive(	false );
		}
		if( landingParticle != null ){
			landingParticle.gameObject.SetActive( false );
		}
		if( waterParticle != null ){
			waterParticle.gameObject.SetActive( false );
		}
		if( magmaParticle != null ){
			magmaParticle.gameObject.SetActive( false );
		}
		if( jumpParticle != null ){
			jumpParticle.gameObject.SetActive( false );
		}
		if( turnParticle != null ){
			turnParticle.gameObject.SetActive( false );
		}
		
		//--- 影を非表示 ---
		if( ( shadowOutFlg == true ) && ( shdowtask != null ) ){
			shadowOutFlg = false;
			getShadowObject().pause( 5 );
		}
		
		//--- ゲームオブジェクトの非表示 ---
		base.stopTask( true );
	}
	
	// SpriteStudio のアニメ非表示
	public override void hideSpriteStudio()
	{
		base.hideSpriteStudio();
		arrow1.arrowHideSpriteStudio();
		arrow2.arrowHideSpriteStudio();
		arrow3.arrowHideSpriteStudio();
		arrow4.arrowHideSpriteStudio();		
	}

	/*------ 初回処理 -------------------------------------------*/
	public override bool groundFirst()
	{
		// Keeps the body inside the current view's horizontal limits before any movement runs.
		if( actionPosition.x < myView.LimitLeft ){
			actionPosition.x = myView.LimitLeft;
		}else if( actionPosition.x > myView.LimitRight ){
			actionPosition.x = myView.LimitRight;
		}
		
		//--- フリーズ時処理あり ---
		switch( fz ){
		case 0:
		 	switch( MoveDirection ){
			case ObjectDirection.LEFT:
				//--- 左移動 ---
				hSpeed -= moveSpd * 0.008f;				
				if( hSpeed < -moveSpd ){
					hSpeed = -moveSpd;
				}
				
				if( actionPosition.x < leftLimit ){
					MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
				}
				break;

			default:
				//--- 右移動 ---
				hSpeed += moveSpd * 0.008f;				
				if( hSpeed > moveSpd ){
					hSpeed = moveSpd;
				}
				
				if( actionPosition.x > rightLimit ){
					MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
				}
				break;
			}
			break;
			
		//--- 死亡中 ---
		case 1024:
			// Death runs in a single frame: fz goes to 1025, which matches no case, so the patrol
			// code stops running while the arrow update below still runs each frame.
			fz ++;
			taskDead();
			changeEnemyDamageColor();
			mainSS.setAnime( deadId, (int)SpriteStudioContainer.LOOP.ONCE );
			
			locMode = LocationMode.THREWFALL;
			break;
		}

		//--- いずれのフリーズでも実行 ---
	    
	    //--- 矢の設定 ---
	    //--- それぞれ回転する ---
	    float addx = actionPosition.x - preActionPosition.x;
	    
	    float radAdd = 0.0f;
	    float distAdd = 0.0f;
	    
	    // Arrow spin follows the body's travel: moving exactly moveSpd units turns them by addRad,
	    // moving left turns them the other way, and standing still turns them not at all.
	    radAdd = addRad * addx / moveSpd;
	    switch( attackSta ){
	    //--- 矢が進み少し待機 ---
	    case 0:
	    	//--- 矢が進む ---
	    	if( nowDist < 10.0f ){
	    		nowDist += addDist;
	    		if( nowDist > 10.0f ){
	    			distAdd = 10.0f - ( nowDist - addDist );
	    			nowDist = 10.0f;
	    		}else{
	    			distAdd = addDist;
	    		}	    		
	    	}
	    	
    		// The wait counter runs even while still extending, so with an interval of 60 the
    		// stage moves on at the 61st increment.
    		count ++;
   			if( count > arrowInterval ){
				count = 0;
   				attackSta ++;
   			}
	    	break;
	
	    //--- 矢が進む ---
	    case 1:
	    	// The overshooting step is not clamped, so nowDist ends slightly above maxAllowDist.
	    	nowDist += addDist;
	    	distAdd = addDist;
	    		
	    	if( nowDist > maxAllowDist ){
	    		//--- 矢を縮める ---
				attackSta = 2;
				count = 0;
	    	}
	    	break;
	    
	    //--- 矢を縮められる間待機 ---
	    case 2:
    		count ++;
   			if( count > arrowInterval ){
				count = 0;
   				attackSta ++;
   			}
	    	break;
	    
	    //--- 矢が縮む ---
	    case 3:
	    default:
	    	// The last retract step is trimmed to land on exactly 10: from 10.3 with addDist 0.5,
	    	// nowDist would drop to 9.8, so distAdd becomes -0.3.
	    	nowDist -= addDist;
	    	if( nowDist < 10.0f ){
	    		distAdd = 10.0f - ( nowDist + addDist );
	    		nowDist = 10.0f;
	    		attackSta = 0;
	    		count = 0;
	    	}else{
	    		distAdd = -addDist;
	    	}
	    	break;
	    }

	    // All four arrows receive the same increments every frame, whatever fz is.
	    arrow1.rotateAction( radAdd, distAdd );
	    arrow2.rotateAction( radAdd, distAdd );
	    arrow3.rotateAction( radAdd, distAdd );
	    arrow4.rotateAction( radAdd, distAdd );

    	//--- 常時実行 ---
        //--- 座標取り出しを行う ---
        preActionPosition.x = actionPosition.x;
        preActionPosition.y = actionPosition.y;
        preActionPosition.z = actionPosition.z;


		return true;
	}

    //------- 後回処理 -----------------------
    public override bool groundBack()
    {
    	// Moves into the death state when hit points drop below 1 while fz is still below deadSta.
    	if( fz < deadSta && nowHp < 1 ){
			fz = DeadSTANo;
		}
		
		return true;
    }
	
	//---------------- ENEMY初期設定 ----------------
	public override void groundInit()
	{
		//--- ＩＮＰＵＴ文 ---
		this.width = 10.0f;
		this.height= 10.0f;
		this.gravity = 0.125f;
		
		//--- ＳＳ初期登録 ---
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		// Uses additive blending with the colour cleared; the animation stays off until
		// resetActionCharacter starts it.
		mainSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
	        	
	    mainSS.setAnimeActive( false );
		
		//--- アニメーション番号の取得 ---
		waitId = mainSS.getAnimeIndexNo( "wait" );
		deadId = mainSS.getAnimeIndexNo( "dead" );
		
		//--- ＳＳ矢関連 ---
		arrow1.setParent( this );
		arrow2.setParent( this );
		arrow3.setParent( this );
		arrow4.setParent( this );
		
		//--- 動きモードの初期化を行う ---
		preLocMode = locMode = LocationMode.SLIDE;

		nowHp = 1;
	}
    
	/*--- パラメータの入れ替え ---*/
	protected override bool resetParameter()
	{
		if( base.resetParameter() == true ){
			//--- レベルによって出るパラメータを変動する ---		
			arrowPow 	 = getLevelModValue( baseArrowPower,	  hardestArrowPower );
			arrowSpd	 = getLevelModValue( baseArrowSpeed,	  hardestArrowSpeed );
			arrowInterval= getLevelModValue( baseArrowInterval,  hardestArrowInterval );			
			
			return true;
		}else{
			return false;
		}
	}

	// ----------- 敵が再配置された時、修正を図るメソッド ---------
	public override void resetActionCharacter( bool total_reset )
	{
		//--- 全リセットかどうかを確認 ---
		if( total_reset == true ){
			//--- ヒットポイント初期化 ---
			// 2011.12.13 caution hit_pointは 0 でも進めてくれないと
			// エネミーが復活するときにちょっと問題が出ます。
			// ここでsetEnemyAction()からのAutoPopPosition()に入るので。
			nowHp = 1;
		}
		
		//--- 生きているとき ---
		if( nowHp > 0 ){
			//--- パラメータの入れとえを行う ---
			if( resetParameter() ){
				fz = 0;
		
				//--- 初速度を消す ---
				hSpeed = 0.0f;
				vSpeed = 0.0f;
					
				//--- 色の設定 ---
				mainSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );

				//--- アニメ作動開始 ---
				mainSS.setAnimeActive( true );
				mainSS.setAnime( waitId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed );

				//--- ここより毎回初期化する変数 ---
				//--- 矢の威力 ---
			    arrow1.setArrowParameter( arrowPow, 0.0f * UnityEngine.Mathf.Deg2Rad );
			    arrow2.setArrowParameter( arrowPow, 90.0f * UnityEngine.Mathf.Deg2Rad );
			    arrow3.setArrowParameter( arrowPow, -90.0f * UnityEngine.Mathf.Deg2Rad );
			    arrow4.setArrowParameter( arrowPow, 180.0f * UnityEngine.Mathf.Deg2Rad );

				//--- 矢が移動する距離（加算量） ---
				addDist = 0.5f * arrowSpd;
				
				//--- 矢が回転する角度（加算量）
				addRad = 1.0f * arrowSpd * UnityEngine.Mathf.Deg2Rad;
				
				//--- 何倍の速度で移動するか ---
				moveSpd = ( 1.0f ) * Speed;
				hSpeed = 0.0f;
				
				//--- 左右の移動制限値 ---
				leftLimit  = actionPosition.x - moveWidth * 0.5f;
				rightLimit = actionPosition.x + moveWidth * 0.5f;
				
				if( leftLimit < ( myView.LimitLeft + 10.0f ) ){
					leftLimit = myView.LimitLeft + 10.0f;
				}
				if( rightLimit > ( myView.LimitRight - 10.0f ) ){
					rightLimit = myView.LimitRight - 10.0f;
				}
				
				// Draw offset that brings the body to the scroll system's front z.
				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;

				//--- 動きモードの初期化を行う ---
				preLocMode = locMode = LocationMode.SLIDE;

				//--- 矢が移動する距離（現在の量） ---
				nowDist = 1.0f;
			
			}else{
				//--- 矢を表示しない ---
				arrow1.hideArrow();
				arrow2.hideArrow();
				arrow3.hideArrow();
				arrow4.hideArrow();
			
				taskOut();
			}
		//--- 現在死んでいる場合、表示はしないようにする ---
		}else{
			//--- 矢を表示しない ---
			arrow1.hideArrow();
			arrow2.hideArrow();
			arrow3.hideArrow();
			arrow4.hideArrow();
		
			taskOut();
		}
	}

	//--------------------------------------
	//メモリ開放
	//--------------------------------------
	public override void Final()
	{
		// Releases the colour blend set up for mainSS, then drops the reference and runs the base
		// cleanup.
		mainSS.destroyColorBlend();
		mainSS = null;
		
		base.Final();
	}
}
