/*
 * Controls a rope that lowers a head part from above the view, catches the player when its joint
 * passes just above them, and is raised again on command or when defeated. callActionCommand
 * starts lowering or raising. groundFirst steps fz through idle (0), lowering (1), fishing (2),
 * holding the player (3), raising (4), raising after defeat (5) and respawn wait (6). After each
 * state step, groundFirst follows the rope's sway, joins the head to the rope joint and pins a
 * captured player below that joint.
 */
using UnityEngine;
using L2MobTask;

public class IxtabRopeScript : GroundCharacter
{
	//!@brief アクションコマンド
	public enum IxtabRopeCommand
	{
		ROPE_UP,		//!<引上げ
		ROPE_DOWN,		//!<釣り下げ
		ROPE_END,		//!<消滅処理
	};

	private			Ixtab						ixtabObj;		//!<イクサプ本体
	private			SpriteStudioContainer		ropeSS;			//!<ロープAS
	private			SpriteStudioContainer		mainSS;			//!<魚AS
	private			bool						playerCapFlag;	//!<主人公を捕らえているかのフラグ
	private			float						baseY;			//!<清涼座標Y移動用
	private			float						baseX;			//!<清涼座標X固定用
	private			int							catchId;		//!<捕食アニメID
	private			int							headId;			//!<頭部アニメID
	private			int							ropeId;			//!<ロープアニメID
	private			GameObject					r2h;			//!<ロープの接続オブジェクト
	private			GameObject					h2r;			//!<魚の接続オブジェクト
	private			GameObject					ropeBase;		//!<ロープ揺れ補正基準ポイント
	private			float						baseMainZ;		//!<魚のZ座標バックアップ
	private			int							waitCount;		//!<待機カウント
	private			float						preRopeX;		//!<ロープ移動データバックアップ
	private			bool						hardMode;		//!<ハードモードかどうか
	private			SoundEffectManager			seManager;		//!<効果音管理オブジェクト
	private			bool						seflg;			//!<潜水時にサウンド鳴らすフラグ

	//--------------------------------------------
	//!@brief	初期化処理
	//!@param[in]		none
	//!@return			none
	//--------------------------------------------
	public override void groundInit()
	{
		width = 40;		//アタリ幅
		height = 40;	//アタリ高さ
		gravity = 0.25f;

		ropeSS			= SSContainers[0];
		ropeSS.initSSData();
		ropeSS.startColorBlend();
		ropeSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		ropeSS.setColor(1f, 0f, 0f, 0f);

		mainSS			= SSContainers[1];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor(1f, 0f, 0f, 0f);

		Vector3 lpos	= mainSS.MyObject.transform.position;
		// The head is moved 2 units back in z, and baseMainZ records the result so releasePlayer
		// can undo the extra shift made on capture.
		lpos.z			-= 2;
		mainSS.MyObject.transform.position = lpos;

		catchId			= mainSS.getAnimeIndexNo( "catch" );
		headId			= mainSS.getAnimeIndexNo( "headL" );
		ropeId			= ropeSS.getAnimeIndexNo( "ropeL" );

		// ropeSS and mainSS each expose a part called joint; groundFirst passes this pair to
		// jointToOtherParts to attach the head to the rope end, and rope_14 is the point whose x
		// movement is followed.
		r2h				= ropeSS.getPartsJointObject( "joint" );
		h2r				= mainSS.getPartsJointObject( "joint" );
		ropeBase		= ropeSS.getParts( "rope_14" );

		// The rope starts 120 above the view top, and resetActionCharacter returns it there.
		startPosition.y	= myView.LimitTop + 120;
		baseX			= startPosition.x;
		baseY			= myView.LimitTop - 60;

		pl				= sys.getPlayer();
		baseMainZ		= mainSS.MyObject.transform.position.z;

		pl				= sys.getPlayer();
		nowHp			= 1;
		renderCheckSkip = true;
		seManager		= getL2Core().seManager;
	}
	//--------------------------------------------
	//!@brief	難易度初期化処理
	//!@param[in]		none
	//!@return			none
	//--------------------------------------------
	public void setHardMode( bool hd )
	{
		hardMode = hd;
	}
	//--------------------------------------------
	//!@brief	イクサプ本体保存
	//!@param[in]		none
	//!@return			none
	//--------------------------------------------
	public void setParent( Ixtab parent )
	{
		ixtabObj = parent;
	}
	//--------------------------------------------
	//!@brief	指示を行動アニメに反映
	//!@param[in]		IxtabRopeCommand コマンド
	//!@return			none
	//--------------------------------------------
	public void callActionCommand( IxtabRopeCommand command )
	{
		switch( command )
		{
		case IxtabRopeCommand.ROPE_UP:
			// Commands are ignored while the player is held; only ROPE_END and the escape path in
			// groundFirst let go.
			if( playerCapFlag ) 	break;
			fz				= 4;
			locMode			= LocationMode.FLY;
			hSpeed			= 0;
			vSpeed			= 8;
			break;

		case IxtabRopeCommand.ROPE_DOWN:
			if( playerCapFlag ) 	break;
			fz				= 1;
			// Each lowering picks a new stop height: 6 times getRandom(11) below the view top.
			baseY			= myView.LimitTop - 6 * getRandom( 11 );
			locMode			= LocationMode.THREWFALL;
			hSpeed			= 0;
			vSpeed			= 0;

			mainSS.setAnimeActive( true );
			ropeSS.setAnimeActive( true );
			seflg			= true;

			// The right-facing animation is taken as the index after the left-facing one, here and
			// in releasePlayer.
			switch( MoveDirection )
			{
			case ObjectDirection.LEFT:
				mainSS.setAnime( headId, 0 );
				ropeSS.setAnime( ropeId, 0 );
				break;
				
			default:
				mainSS.setAnime( headId+1, 0 );
				ropeSS.setAnime( ropeId+1, 0 );
				break;
			}
			break;

		default:
			fz				= 4;	//終了
			locMode			= LocationMode.FLY;
			hSpeed			= 0;
			vSpeed			= 8;

			// Ending while holding the player first orders the player back to wait, then restores
			// the head's animation and z.
			if( playerCapFlag )
			{
				sys.getPlayer().setActionOder( L2Base.PLAYERACTIONODER.wait );
				releasePlayer();
			}
			break;
		}
	}

	//--------------------------------------------
	//!@brief	主人公捕獲状態取得
	//!@param[in]		none
	//!@return			bool true:捕獲中 false:捕獲してない
	//--------------------------------------------
	public bool isPlayerCaptured()
	{
		return playerCapFlag;
	}

	//--------------------------------------------
	//!@brief	リセット処理
	//!@param[in]		bool			
	//!@return			none
	//--------------------------------------------
	public override void resetActionCharacter( bool total_reset )
	{
		// A total reset revives a defeated rope. Otherwise, a rope with no hp, or one whose
		// resetParameter fails, leaves through taskOut.
		if( total_reset )
		{
			nowHp		= 1;
		}
		if( nowHp > 0 )
		{
			if( resetParameter() )
			{
				locMode	= LocationMode.NONE;
				preLocMode	= locMode;
				actionPosition = startPosition;
				playerCapFlag = false;
				// The anchor's x is recorded so sway tracking in groundFirst starts with no
				// offset.
				preRopeX = ropeBase.transform.position.x;
				mainSS.setAnimeActive( false );
				ropeSS.setAnimeActive( false );
			}
			else
			{
				taskOut();
			}
		}
		else
		{
			taskOut();
		}

	}

	//--------------------------------------------
	//!@brief	主人公捕獲時の基準座標合わせ
	//!@param[in]		none
	//!@return			none
	//--------------------------------------------
	private void playerTracePosition()
	{
		Vector3	ppos;
		Vector3 pos = r2h.transform.position;
		ppos.x		= pos.x;
		// The player is placed 20 below the rope joint.
		ppos.y		= pos.y - 20;
		ppos.z		= pos.z;

		sys.getPlayer().setPlayerPosInView( ppos );
	}

	//--------------------------------------------
	//!@brief	主人公を離散させる処理
	//!@param[in]		none
	//!@return			none
	//--------------------------------------------
	private void releasePlayer()
	{
		switch( MoveDirection )
		{
		case ObjectDirection.LEFT:
			// The head resumes its normal animation at the rope's current frame so the two stay in
			// step.
			mainSS.setAnime( headId, 0, ropeSS.getCurrentFrameNo(), 1 );
			break;
			
		default:
			mainSS.setAnime( headId+1, 0, ropeSS.getCurrentFrameNo(), 1 );
			break;
		}
		Vector3 lpos = mainSS.MyObject.transform.position;
		lpos.z		= baseMainZ;
		mainSS.MyObject.transform.position = lpos;

		playerCapFlag 		= false;
	}
	
	//--------------------------------------------
	//!@brief	行動前処理1
	//!@param[in]		none
	//!@return			bool trueで生存中
	//--------------------------------------------
	public override bool groundFirst()
	{
		switch( fz )
		{
		case 0:		//待機
			break;
			
		case 1:		//浮上
			// Lowering ends when y drops below baseY; on the way, the dive sound plays once, on
			// the first frame y is below LimitTop + 100.
			if( actionPosition.y < baseY )
			{
				actionPosition.y	= baseY;
				hSpeed		= 0;
				vSpeed		= 0;
				locMode		= LocationMode.FLY;
				fz			= 2;
			}
			if( seflg )
			{
				if( actionPosition.y < myView.LimitTop + 100 )
				{
					seManager.releaseGameObjectFromPlayer(seManager.playSE(r2h, 231, 1, 0.9f));
					seflg = false;
				}
			}
			break;

		case 2:		//釣り中
			// During warp, gate and item pickup states the whole frame is skipped, including sway
			// tracking.
			switch( sys.getPlayer().getSta() )	//主人公およびプレイヤーがブラックアウト系の状態ならスキップ
			{
			case NewPlayer.PLAYER_MST.WARP_ACTION:
			case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
			case NewPlayer.PLAYER_MST.GETITEM_J:
			case NewPlayer.PLAYER_MST.GATE:
			case NewPlayer.PLAYER_MST.GETITEM:
				return( true );

			default:
				if( pl.getSta() != NewPlayer.PLAYER_MST.DEAD )
				{
					Vector3 cpos	= r2h.transform.position;
					Vector3 opos	= pl.getPlayerPositon();
					opos.y += 20;
					
					// Catch window: the rope joint must be more than 5 and less than 16 above a
					// point 20 above the player, and within 10 either side; for example, a joint
					// 10 above that point and 3 to its right makes a catch.
					float sabun		= cpos.y - opos.y;
					if( sabun > 5 && sabun < 16 )
					{
						float hasabun = opos.x - cpos.x;
						if( hasabun > -10 && hasabun < 10 )
						{
							pl.setActionOder(L2Base.PLAYERACTIONODER.hangman);
							fz			= 3;
							mainSS.setAnime( catchId, 0, 0, Speed );
							Vector3 zpos = mainSS.MyObject.transform.position;
							zpos.z -= 1.2f;
							mainSS.MyObject.transform.position = zpos;
							playerCapFlag = true;
							waitCount = 0;
							playSE( 276, 1, 1 );
						}
					}
				}
				break;
			}
			break;

		case 3:		//主人公を捕らえている最中
			switch( pl.getSta() )	//主人公およびプレイヤーがブラックアウト系の状態ならスキップ
			{
			case NewPlayer.PLAYER_MST.WARP_ACTION:
			case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
			case NewPlayer.PLAYER_MST.GETITEM_J:
			case NewPlayer.PLAYER_MST.GATE:
			case NewPlayer.PLAYER_MST.GETITEM:
				return( true );

			case NewPlayer.PLAYER_MST.UNITY_MODE:
			case NewPlayer.PLAYER_MST.DEAD:
			case NewPlayer.PLAYER_MST.HANGMAN:
				// The hold continues while the player stays hung, dead or in UNITY_MODE. In hard
				// mode, waitCount makes setPLayerHP(-1) and a sound run every fifth frame.
				playerCapFlag = true;
				if( hardMode )
				{
					waitCount++;
					if( waitCount > 4 )
					{
						waitCount = 0;
						sys.setPLayerHP( -1 );
						getL2Core().seManager.playSERandomPitch( gameObject, 277, 1, 0.8f, 1.2f );
					}
				}
				break;

			default:
				// Any other player state means the player broke free: a crush effect appears at
				// the joint, the player is released, and the rope rises through the defeat path to
				// respawn later.
				Vector3 cpos	= r2h.transform.position;
				GameObject efx	= Instantiate( CrushEffect, cpos, Quaternion.identity ) as GameObject;
				AbstractEffectBase efxScr = efx.GetComponent<AbstractEffectBase>();
				if( efxScr != null )
				{
					efxScr.setEffectParameter( MoveDirection, unstoppable, 0, 0);
				}
				releasePlayer();

				fz = 5;
				locMode			= LocationMode.FLY;
				hSpeed			= 0;
				vSpeed			= 8;
				break;
			}
			break;
			
		case 4:		//吊り上げ中
			// Once more than 20 above the view top, the rope is hidden and idles until the next
			// command.
			if( actionPosition.y > myView.LimitTop + 20 )
			{
				mainSS.setAnimeActive( false );
				ropeSS.setAnimeActive( false );
				fz = 0;
			}
			break;
			
		case 5:		//やられ中
			if( actionPosition.y > myView.LimitTop + 20 )
			{
				mainSS.setAnimeActive( false );
				ropeSS.setAnimeActive( false );
				waitCount = 0;
				fz = 6;
				// A defeated rope regains maxHp here, and after 201 frames in state 6 it lowers
				// itself again.
				nowHp = maxHp;
			}
			break;
			
		case 6:		//リスポン待機
			waitCount ++;
			if( waitCount > 200 )
			{
				callActionCommand( IxtabRopeCommand.ROPE_DOWN );
			}
			break;
		}

		// Sway tracking: after the rope animation is forced to update, x shifts by the stored
		// anchor x minus the current one.
		if( ropeSS.enabled )
		{
			ropeSS.forceUpdate();
			float now = ropeBase.transform.position.x;
			float sa = preRopeX - now;
			actionPosition.x += sa;
			preRopeX = now + sa;

			mainSS.forceUpdate();
			mainSS.jointToOtherParts( h2r, r2h );
			if( playerCapFlag )
			{
				playerTracePosition();
			}
		}
		else if( playerCapFlag )
		{
			playerCapFlag = false;
			if( pl.getSta() == NewPlayer.PLAYER_MST.HANGMAN )
				sys.getPlayer().setActionOder(L2Base.PLAYERACTIONODER.wait);
		}
		return( true );
	}

	//--------------------------------------------
	//!@brief	行動前処理2
	//!@param[in]		none
	//!@return			bool trueで生存中
	//--------------------------------------------
	public override bool groundBack()
	{
		// Damage takes effect only while fishing; hp below 1 then raises the rope through the
		// defeat path.
		if( fz == 2 )
		{
			if( nowHp < 1 )
			{
				fz = 5;
				locMode			= LocationMode.FLY;
				hSpeed			= 0;
				vSpeed			= 8;
			}
		}
		return( true );
	}
}
