/*
 * Runs a ground enemy as a per-frame state machine kept in fz: 0 waits, 1 walks, 2 turns and 3
 * attacks, and values from DeadSTANo upward play the death sequence. groundBack runs the collision
 * checks: it either moves fz into the death range or raises forceTurn. groundFirst then reads
 * those results and advances the state. resetParameter picks the wait-interval range for the
 * current difficulty. resetActionCharacter restarts the fight from the wait state, and groundInit
 * must have run first so that mainSS and the animation indexes exist.
 */
using UnityEngine;
using L2Base;
using L2MobTask;


/// <summary>
/// ボスクラス
/// </summary>
public class Jotun : GroundCharacter{

	/***************************************************
	* member class / interface
	***************************************************/

	/***************************************************
	* public static / const
	***************************************************/

	/***************************************************
	* public static readonly
	***************************************************/

	/***************************************************
	* public static method
	***************************************************/

	/***************************************************
	* private static
	***************************************************/

	/***************************************************
	* private static method
	***************************************************/

	/***************************************************
	* serialize
	***************************************************/

	// 基準インターバル最小フレーム
	public int baseMinIntervalFrames = 30;
	// 最高難易度時の初期インターバル最小フレーム
	public int hardestMinIntervalFrames = -1;
	// 基準インターバル最大フレーム
	public int baseMaxIntervalFrames = 60;
	// 最高難易度時の初期インターバル最大フレーム
	public int hardestMaxIntervalFrames = -1;

	/***************************************************
	* public event
	***************************************************/

	/***************************************************
	* public override / new property
	***************************************************/

	/***************************************************
	* public virtual property
	***************************************************/

	/***************************************************
	* public notification method
	***************************************************/

	/***************************************************
	* private member
	***************************************************/

	// メインアニメ
	SpriteStudioContainer mainSS;

	// 戦闘ID
	int action1Id, action2Id;
	// 歩きID
	int walkId;
	// 待機ID
	int waitId;
	// 旋回ID
	int turnId;
	// 死亡演出ID
	int deadId;

	// 歩く速度
	float walkSpd;

	// カウント
	int count;

	// アクションカウント
	int actionCount;

	// 待機時間最小
	int minIntFrm;
	// 待機時間加算
	int intAdds;

	// 旋回強制フラグ
	bool forceTurn;

	/***************************************************
	* private override / new property
	***************************************************/

	/***************************************************
	* private method
	***************************************************/

	/// <summary>
	/// 待機
	/// </summary>
	void startWait(){

		// Wait length in frames is the minimum plus a random share of intAdds. For example,
		// minIntFrm 30, intAdds 30 and a draw of 15 give 30 + round(30*15/30) = 45 frames, and a
		// draw of 30 adds the whole of intAdds.
		actionCount = minIntFrm + Mathf.RoundToInt( intAdds * getRandom(31) / 30.0f );

		// Every animation here is looked up by its left-facing name, and the right-facing version
		// is taken as the next index (id+1). The animation list must keep that pairing.
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			mainSS.setAnime( waitId  , 0,0 ,Speed );
			break;
		case ObjectDirection.RIGHT:default:
			mainSS.setAnime( waitId+1, 0,0 ,Speed );
			break;
		}

		// count is the frame counter that state 0 compares with actionCount. It restarts here so
		// that every wait runs its full length, and horizontal speed is stopped.
		count = 0;
		hSpeed = 0.0f;

		fz = 0;
	}

	/// <summary>
	/// 戦闘
	/// </summary>
	void startAction(){

		count = 0;

		int animeId;
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			animeId = 0;
			break;
		case ObjectDirection.RIGHT:default:
			animeId = 1;
			break;
		}

		// The draws 1, 3, 4, 8 and 9 choose the first attack animation, and any other value
		// chooses the second.
		switch( getRandom(10) ){
		case 1:
		case 3:
		case 4:
		case 8:
		case 9:
			animeId += action1Id;
			break;
		default:
			animeId += action2Id;
			break;
		}

		// This is played with a loop argument of 1, like turning and death. State 3 advances only
		// when AnimeEndFlag reports that the animation has ended.
		mainSS.setAnime( animeId ,1,0 ,Speed );

		fz = 3;
	}

	/// <summary>
	/// 旋回
	/// </summary>
	void startTurn(){

		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			mainSS.setAnime( turnId  , 1,0 ,Speed );
			break;
		case ObjectDirection.RIGHT:default:
			mainSS.setAnime( turnId+1, 1,0 ,Speed );
			break;
		}

		hSpeed = 0.0f;
		fz = 2;
	}

	/// <summary>
	/// 歩行
	/// </summary>
	void startWalk(){

		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			mainSS.setAnime( walkId  , 0,0 ,Speed );
			hSpeed = -walkSpd;
			break;
		case ObjectDirection.RIGHT:default:
			mainSS.setAnime( walkId+1, 0,0 ,Speed );
			hSpeed = walkSpd;
			break;
		}

		fz = 1;
	}

	/***************************************************
	* public method
	***************************************************/

	/**
	 * タスク動作制御
	 * 墜落・落下兼用
	 */
	public override bool groundFirst(){

		float floorY;

		// At fz == DeadSTANo the death animation starts once, fz is incremented and taskDead is
		// called. Higher fz values do nothing, so the death sequence never runs twice.
		if( fz >= DeadSTANo ){

			switch( fz ){
			case DeadSTANo:
				switch( MoveDirection ){
				case ObjectDirection.LEFT:
					mainSS.setAnime( deadId  , 1,0 ,Speed );
					break;
				case ObjectDirection.RIGHT:default:
					mainSS.setAnime( deadId+1, 1,0 ,Speed );
					break;
				}
				hSpeed = 0.0f;

				++fz;
				taskDead();
				break;
			default:break;
			}

			// forceTurn is cleared on every path, so a flag raised by groundBack affects only the
			// next groundFirst call.
			forceTurn = false;

			return true;
		}

		switch( locMode ){
		case LocationMode.GROUND:
			switch( preLocMode ){
			case LocationMode.GROUND:
				switch( fz ){
				case 0://待機

					// A background hit from groundBack overrides waiting and walking and starts a
					// turn straight away.
					if( forceTurn ){
						startTurn();
						break;
					}

					++count;

					if( count > actionCount ){

						// When the wait ends, actionCount is reused as the number of attacks left
						// (1 to 3 with getRandom(3)+1), and state 3 counts it down.
						actionCount = getRandom(3)+1;

						startAction();

					}else if( checkPlayerInSight(280) ){
						// Seeing the player within 280 starts a walk. From walking, the only ways
						// out are turning, which always resumes walking, landing and death, so the
						// enemy never returns to waiting on its own.
						startWalk();
					}
					break;
				case 1://走行

					if( forceTurn ){
						startTurn();
						break;
					}

					// While walking, the first matching check starts a turn: a limitFlg bit (2
					// going right, 8 going left), then a collHitFlag bit (4 or 8), then a floor
					// edge ahead.
					switch( MoveDirection ){
					case ObjectDirection.RIGHT:default:
						if( (limitFlg&2) != 0 ){
							// hOver is added to x before turning, so the position is corrected in
							// the same frame the limit was reported.
							actionPosition.x += hOver;
							startTurn();
						}else if( (collHitFlag&4) != 0 ){
							startTurn();
						}else if( checkRightFloorEdge( ref actionPosition, out floorY ) ){
							startTurn();
						}
						break;
					case ObjectDirection.LEFT:
						if( (limitFlg&8) != 0 ){
							actionPosition.x += hOver;
							startTurn();
						}else if( (collHitFlag&8) != 0 ){
							startTurn();
						}else if( checkLeftFloorEdge( ref actionPosition, out floorY ) ){
							startTurn();
						}
						break;
					}
					break;
				case 2://旋廻

					// The direction is flipped only after the turn animation ends, and walking
					// resumes in the new direction.
					if( !mainSS.AnimeEndFlag )break;

					switch( MoveDirection ){
					case ObjectDirection.LEFT:
						MoveDirection = ObjectDirection.RIGHT;
						break;
					case ObjectDirection.RIGHT:default:
						MoveDirection = ObjectDirection.LEFT;
						break;
					}

					startWalk();

					break;
				case 3://攻撃

					if( !mainSS.AnimeEndFlag )break;

					// One attack is spent per finished animation. For example, a count of 2 plays
					// one more attack and then returns to waiting.
					--actionCount;
					if( actionCount < 1 ){
						startWait();
					}else{
						startAction();
					}
					break;
				}
				break;
			default:

				// On the first grounded frame after flying or falling, the state machine restarts
				// from waiting, whatever fz was.
				startWait();

				break;
			}
			break;
		default://飛行・落下
			// On the frame the enemy leaves the ground, the wait animation is shown but fz is left
			// as it was.
			if( preLocMode == LocationMode.GROUND ){
				switch( MoveDirection ){
				case ObjectDirection.LEFT:
					mainSS.setAnime( waitId  , 0,0 ,Speed );
					break;
				case ObjectDirection.RIGHT:default:
					mainSS.setAnime( waitId+1, 0,0 ,Speed );
					break;
				}
			}
			break;
		}

		//画面外判定
		if( (limitFlg&(1|4)) != 0 ){
			// The task is removed once the enemy is more than its own height past a vertical
			// limit, as flagged by limitFlg bits 1 or 4.
			if( vOver > height || vOver < -height ){
				taskOut();
			}
		}

		forceTurn = false;

		return true;
	}

	/**
	 * タスク背景コリジョン後処理
	 */
	public override bool groundBack(){

		// Only a living enemy is checked. Zero HP switches fz to the death start, and that takes
		// priority over a background hit.
		if( fz < DeadSTANo ){//死んでいない

			if( nowHp < 1 ){//ダウン

				fz = DeadSTANo;

			}else if( backHit ){//背景ヒット
				forceTurn = true;
			}
		}

		return true;
	}

	/**
	 * タスク初期化
	 */
	public override void groundInit(){

		width = 16.0f;
		height = 16.0f;

		gravity = 0.125f;

		// The first container holds the sprite. It starts with additive blending and no added
		// color, and stays inactive until resetActionCharacter turns it on.
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1,0,0,0 );
		mainSS.setAnimeActive( false );

		// The indexes are fetched once here. Every start method adds 1 to them for the
		// right-facing version.
		action1Id = mainSS.getAnimeIndexNo( "action1L" );
		action2Id = mainSS.getAnimeIndexNo( "action2L" );
		deadId = mainSS.getAnimeIndexNo( "deadL" );
		turnId = mainSS.getAnimeIndexNo( "turnL" );
		waitId = mainSS.getAnimeIndexNo( "waitL" );
		walkId = mainSS.getAnimeIndexNo( "walkL" );

		pl = sys.getPlayer();

		nowHp = 1;
	}

	/**
	 * 追加リセット情報
	 */
	protected override bool resetParameter(){

		if( base.resetParameter() ){

			// intAdds holds the width of the interval range, not its maximum. For example, min 30
			// and max 60 give intAdds 30.
			minIntFrm = getLevelModValue( baseMinIntervalFrames, hardestMinIntervalFrames );
			intAdds = getLevelModValue( baseMaxIntervalFrames, hardestMaxIntervalFrames )-minIntFrm;

			return true;
		}

		return false;
	}

	/**
	 * 開始位置校正
	 */
	public override void resetStartPosition( bool flip ){

		base.resetStartPosition(flip);

		if( flip ){//背面から地面を探る
			
			RaycastHit hit;
			Vector3 pos = startPosition;
			// When flipped, the ray starts from the mirrored stored start y, and a hit moves the
			// start height onto the ground found within 200.
			pos.y = backUpStartPositon.y*-1.0f;

			if( L2Math.MyRayCast( ref pos, 2, out hit, 200.0f, true ) ){
				startPosition.y = hit.point.y;
			}
		}
	}

	/**
	 * 戦闘用初期化情報
	 */
	public override void resetActionCharacter( bool total_reset ){

		// A total reset restores HP to 1. Otherwise, an enemy already at zero HP is removed
		// instead of being restarted.
		if( total_reset )nowHp = 1;

		if( nowHp > 0 ){

			if( resetParameter() ){

				//リセット
				groundReset();

				// Walk speed is derived from Speed, so it follows any change that the reset made
				// to Speed.
				walkSpd = Speed*1.5f;
				hSpeed = 0.0f;
				vSpeed = 0.0f;

				// The animation is switched on only here. startWait then sets fz to 0 and chooses
				// a new wait length.
				mainSS.setAnimeActive( true );
				mainSS.setColor( 1,0,0,0 );

				startWait();

			}else{
				taskOut();
			}
		}else{
			taskOut();
		}
	}

	/**
	 * 終了処理
	 */
	public override void Final(){

		// The color blend is destroyed before the reference is dropped. base.Final runs last.
		mainSS.destroyColorBlend();
		mainSS = null;

		base.Final();
	}
}
