/*
 * Runs a walking enemy that patrols a floor and turns at floor edges, walls, movement limits or at
 * random. It sometimes jumps instead, to a floor found by raycasting above or below it. Behaviour
 * is a state machine over locMode and preLocMode, with fz as the sub-state. On the ground, 0
 * walks, 1 turns, 3 waits out the landing animation, and 4 and 5 crouch before a jump. In the air,
 * 0 and 1 are the rise and fall of the jump to a higher floor, and 2 onward those of the jump to a
 * lower one. resetActionCharacter sets the speeds and starts the walk, groundFirst advances the
 * state each frame, and groundBack switches to the death state when hit points run out.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Lycanslope : GroundCharacter
{
	
	/*------------------------------------*/
	/*          非公開メンバ変数          */
	/*------------------------------------*/	
    private	float walkSpeed;		/* ハード設定 */
	
	//--- スプライトスチューディオ用 ---
	private SpriteStudioContainer mySS;
	
	/// <summary>
	/// Each holds the left-facing index; the other facing is always played at the index plus one,
	/// so the animation data must keep that order.
	/// </summary>
	private int anm_dead;		/* アニメ番号: 死亡	*/
	private int anm_jumpDown;	/* アニメ番号: 下方	*/
	private int anm_sit;		/* アニメ番号: 着地	*/
	private int anm_jumpUp;		/* アニメ番号: 上方	*/
	private int anm_turn;		/* アニメ番号: 回転	*/
	private int anm_walk;		/* アニメ番号: 移動	*/

	//--- リポップ用 ---
	private int actionCount;
	private int jumpWait;
	
	//--- ジャンプ用 ---
	private float baseY;			//ジャンプの始点
	private float jumpingDistance;	//ジャンプの飛距離(x)
	/// <summary>
	/// Landing height for the jump to a higher floor, set by checkJumpTargetFloor to the found
	/// floor plus height.
	/// </summary>
	private float targetY;			//ジャンプの終点(y)

	//--- 行動判別用 ---
	private int walkCount;			//その時振り向かないで歩いている総時間
	private int turnCount;			//ジャンプ回転数を数える
	
	//--- レベルごとの初期化 ---
	public override void groundInit()
	{
	 	/*---- 初期化しなおしてください ----*/
		this.height = 20.0f;
		this.width  = 20.0f;
		
		walkCount = 0;
		turnCount = 0;
		
		preLocMode = LocationMode.GROUND;
		
		actionCount = 0;
		
		//--- 重力は通常より少し重くしておく ---
		this.gravity = 0.25f;
		
		//--------------------------------------
		//SSPlayer初期化
		//--------------------------------------
		pl = sys.getPlayer();
		mySS = SSContainers[ 0 ];
		mySS.startNormalColorBlendEnemy();// 発光カラーでＳＳを使用できるようにする

		mySS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
		initMySSStatus();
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
				//--- 歩く際のスピード ---
				walkSpeed = 0.8888889f * Speed;

				//--- ジャンプの飛距離 ---
				jumpingDistance = 5 / gravity * walkSpeed;

				//--- ジャンプの終点 ---
				targetY = actionPosition.y + height;
				
				//--- ジャンプを行うまでのウェイト時間 ---
				jumpWait = (int)( 50.0f + 10.0f * ( 5 - Speed ) );


				//--- ＳＳ関連の初期設定 ---
				mySS.setAnimeActive( true );
				mySS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
				
				preLocMode = LocationMode.GROUND;
	
				//--- 向きの取得 ---
				MoveDirection = InitDirection;
				
				hSpeed = 0;
				vSpeed = 0;				

				groundReset();
		
				// Clearing the turn history before walking means the first turn after a reset
				// never takes the jump path in startTurn.
				turnCount = 0;
				walkCount = 0;
				startWalk();
								
			}else{
				//------------------
				//タスク終了
				//------------------
				taskOut();
			}
		//--- 現在死んでいる場合、表示はしないようにする ---
		}else{
			//------------------
			//タスク終了
			//------------------
			taskOut();
		}	
	}

	/// <summary>
	/// Looks up the left-facing animation indices by name, enables colour blending, and keeps the
	/// animation off until reset.
	/// </summary>
	private void initMySSStatus(){
		//--- アニメ番号の登録 ---
		anm_dead = mySS.getAnimeIndexNo("deadL");//< SS　ＡＮＩＭＥ番目登録
		anm_jumpDown = mySS.getAnimeIndexNo("downL");//< SS　ＡＮＩＭＥ番目登録
		anm_sit = mySS.getAnimeIndexNo("sitL");//< SS　ＡＮＩＭＥ番目登録
		anm_jumpUp = mySS.getAnimeIndexNo("jumpL");//< SS　ＡＮＩＭＥ番目登録
		anm_turn = mySS.getAnimeIndexNo("turnL");//< SS　ＡＮＩＭＥ番目登録
		anm_walk = mySS.getAnimeIndexNo("walkL");//< SS　ＡＮＩＭＥ番目登録

		mySS.startColorBlend();

		mySS.setAnimeActive(false);
	}
	/*------------------------------------*/
	/*@機能： ジャンプできる足場があるか  */
	/*@引数： direction：                 */
	/*　　　  => 0    ：上方を調べる      */
	/*　　　  => 以外 ：下方を調べる      */
	/*@戻値： 足場があるか                */
	/*　　　  => true  ：足場がある       */
	/*　　　  => false ：足場がない       */
	/*------------------------------------*/
	private bool checkJumpTargetFloor( int direction ){
		// Works on a copy of actionPosition, since Vector3 is a struct, so probing never moves the
		// character; the only side effect is setting targetY on success.
		UnityEngine.RaycastHit downFloor;
		UnityEngine.Vector3 now = actionPosition;

		float distance;
		float startY;

		//--- 調べる下限 ---
		float downLimit;
		ViewProperty vp = getL2Core().ScrollSystem.getCurrentView();

		switch( direction ){
		case 0:
			//--- 上方の調査開始位置を決める ---
			distance = 101.5f;
			startY = now.y;
			now.y += distance;

			//--- 画面の上限に近すぎれば調べない ---
			if( now.y > vp.LimitTop - 40.0f ){
				return false;
			}

			//--- 下限設定 ---
			if( now.y - distance < vp.LimitBottom + 30.0f ){
				distance = now.y - ( vp.LimitBottom + 30.0f );
			}

			//--- 今の足元より上でないと調べない ---
			downLimit = startY + 30.0f;
			while( now.y > downLimit && distance > 0 ){
			//--- 確保できるまで検査 ---
				if( L2Math.MyRayCast( ref now, 2, out downFloor, distance, true ) ){
					// Each hit uses up the drop plus 1 from the remaining ray; from 101.5, a hit
					// at 60 leaves 101.5 - 42.5 = 59, and the next cast starts at 60.
					distance = distance - ( now.y - downFloor.point.y + 1.0f );
					now.y = downFloor.point.y;
					if( checkCharacterSpace( ref now, this, true ) == true ){
					//--- 足場上下に隙間があったりした場合 ---
						switch( getEnvMode( ref now, height ) ){
						//--- 水の上に着地してはいけない！！ ---
						case EnvironmentalMode.WATER:	
						case EnvironmentalMode.MAGMA:		
						case EnvironmentalMode.WATER_SURFACE:
						case EnvironmentalMode.MAGMA_SURFACE:
							now.y -= height;
							
							break;
						default:
							targetY = now.y + height;

							return true;
						}
					}else{					
						//--- 足場上下に隙間がなかったりした場合 ---
						now.y --;
					}
				}else{
					return false;
				}
			}
			
			break;
		default:
			//--- 足元まで高さを司る ---
			now.y -= height;
			
			//--- 下降距離設定 ---
			distance = 122.0f - height;

			//--- 下限設定 ---
			downLimit = now.y - distance;
			if( downLimit < vp.LimitBottom ){
				distance -= vp.LimitBottom - downLimit;
			}

			//--- 着地地点より上でないと調べない ---
			downLimit = now.y - distance + 30.0f;
			while( now.y > downLimit && distance > 0 ){
			//--- 地面にぶつからなくなるまで検査 ---
				if( L2Math.MyRayCast( ref now, 2, out downFloor, distance, true ) ){
					distance = distance - ( downFloor.point.y - now.y + 1.0f );
					now.y = downFloor.point.y;
					if( checkCharacterSpace( ref now, this, true ) == true ){
						switch( getEnvMode( ref now, height ) ){
						//--- 水の上に着地してはいけない！！ ---
						case EnvironmentalMode.WATER:
						case EnvironmentalMode.MAGMA:
						case EnvironmentalMode.WATER_SURFACE:
						case EnvironmentalMode.MAGMA_SURFACE:
							now.y -= height;
							
							break;
						default:
							targetY = now.y + height;

							return true;
						}
					}else{
						//--- 足場上下に隙間がなかったりした場合 ---
						now.y -= height;
					}
				}else{
					return false;
				}
			}

			break;
		}

		// The range ran out without a usable floor.
		return false;
	}
	
	/*------------------------------------*/
	/*@機能： 着地できる足場があるか      */
	/*@引数： なし                        */
	/*@戻値： 着地点                      */
	/*　　　  => 0 ：着地できる場所なし   */
	/*　　　  => 1 ：着地方向１           */
	/*　　　  => 2 ：着地方向２           */
	/*------------------------------------*/
	private byte checkLandingPoint(){
		// Rolls getRandom(10): 1, 3, 6, 7 and 8 try a floor above first and then below, and any
		// other value tries below first. It returns 1 for a floor above, 2 for below, 0 for
		// neither, and either probe may set targetY.
		byte landingPoint = 0;
		switch( getRandom( 10 ) ){
		case 1:
		case 3:
		case 6:
		case 7:
		case 8:
			//--- 行動前にジャンプターゲット足場を探す ---
			if( checkJumpTargetFloor( 0 ) == true ){
				landingPoint = 1;
			}else if( checkJumpTargetFloor( 1 ) == true ){
				landingPoint = 2;
			}
			
			break;
		default:
			if( checkJumpTargetFloor( 1 ) == true ){
				landingPoint = 2;
			}else if( checkJumpTargetFloor( 0 ) == true ){
				landingPoint = 1;
			}			
		
			break;
		}

		return landingPoint;			
	}

	/*------------------------------------*/
	/*@機能： ジャンプを始めるモーション   */
	/*@引数： なし                        */
	/*@戻値： なし                        */
	/*------------------------------------*/
	private void startJump(){
		//--- 行動開始をしたと認める ---
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_sit, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed );
		
			break;
		
		default:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_sit + 1, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed );
			
			break;
		}
		
		// Stops walking while the crouch animation plays; fz was already set by startSuperJump.
		hSpeed = 0;
	}


	/*------------------------------------*/
	/*@機能： ジャンプを始めるモーション   */
	/*@引数： jumpVect -> 跳ねる方向       */
	/*@戻値： ジャンプが可能かどうか      */
	/*------------------------------------*/
	private bool startSuperJump( byte jumpVect ){
		// Maps the landing point to a crouch state: 1 (floor above) gives fz 4 and 2 (floor below)
		// gives fz 5. Any other value returns false and leaves fz unchanged, but baseY is still
		// overwritten.
		baseY = transform.position.y;

		switch( jumpVect ){
		//--- 上から滑り落ちるようなジャンプ ---
		case 1:
			fz = 4;

			break;
			
		//--- 高い段差へのジャンプ ---
		case 2:
			fz = 5;

			break;
	
		default:
			return false;
		}
		
		return true;
	}
	
	/*------------------------------------*/
	/*@機能： 落下が始まるモーション       */
	/*@引数： なし                        */
	/*@戻値： なし                        */
	/*------------------------------------*/
	private void startFall(){
		//--- 行動開始をしたと認める ---
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_jumpDown, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed );
		
			break;
		
		default:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_jumpDown + 1, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed );
			
			break;
		}
		
		// Starts the looping fall animation and zeroes both speeds; fz is left as it was.
		hSpeed = 0;
		vSpeed = 0;				
	}

	/*------------------------------------*/
	/*@機能： 着地モーション               */
	/*@引数： なし                        */
	/*@戻値： なし                        */
	/*------------------------------------*/
	private void startLanding(){
		// fz 3 waits for the sit animation to end before walking resumes.
		fz = 3;
		vSpeed		= 0.0f;
	
		//--- 行動開始をしたと認める ---
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_sit, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed );
		
			break;
		
		default:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_sit + 1, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed );
			
			break;
		}
		
		hSpeed		= 0.0f;

		zDrawOffset = 0.0f;

		//--- 無限ループにならないように強制終了 ---
		walkCount = 0;
		turnCount = 0;

		//--- 効果音を鳴らす ---
		actionCount = getL2Core().seManager.playSE( this.gameObject, 161 );
		
		getL2Core().seManager.releaseGameObjectFromPlayer( actionCount );
	}
	
	/*------------------------------------*/
	/*@機能： 移動モーション               */
	/*@引数： なし                        */
	/*@戻値： なし                        */
	/*------------------------------------*/
	private void startWalk(){
		//--- 行動開始をしたと認める ---
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_walk, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed );
			hSpeed	= -walkSpeed;

			break;
		
		default:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_walk + 1, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed );
			hSpeed	= walkSpeed;
			
			break;
		}			
		
		fz = 0;
	}

	/*------------------------------------*/
	/*@機能： 方向転換モーション           */
	/*@引数： なし                        */
	/*@戻値： なし                        */
	/*------------------------------------*/
	private void startTurn(){
		//--- 頻繁に振り向いたらジャンプ ---
		if( ( walkCount < 10 ) && ( turnCount > 0 ) && ( startSuperJump( checkLandingPoint() ) == true ) ){
			startJump();
		}else{
			//--- いつもの停滞時間 ---
			//--- 行動開始をしたと認める ---
			switch( MoveDirection ){
			case ObjectDirection.LEFT:
				//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
				mySS.setAnime( anm_turn, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed );
				// Facing flips at the start of the turn animation; fz 1 waits for the animation to
				// end, and then startWalk uses the new facing.
				MoveDirection = ObjectDirection.RIGHT;

				break;
			
			default:
				//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
				mySS.setAnime( anm_turn + 1, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed );
				MoveDirection = ObjectDirection.LEFT;
				
				break;
			}			
			
			hSpeed = 0;
		
			turnCount ++;		//向きを変えたのでカウンタを進める
			
			fz = 1;
		}
	}


	/*------------------------------------*/
	/*@機能： ジャンプ中落下モーション     */
	/*@引数： なし                        */
	/*@戻値： なし                        */
	/*------------------------------------*/
	private void startJumpFallMotion(){
		//--- 行動開始をしたと認める ---
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_jumpDown, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed );

			break;
		
		default:
			//--- 着地地点を計る(とりあえず下をクリックしないようにする) ---
			mySS.setAnime( anm_jumpDown + 1, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed );
			
			break;
		}			
	}
	
	/*------------------------------------*/
	/*@機能：初期化処理                    */
	/*　　　 初期化はタスク生成時         */
	/*　　　 (上記割り込み)内での毎回     */
	/*@引数：                             */
	/*@戻値：                             */
	/*------------------------------------*/
	//--- 初回処理 ---
	public override bool groundFirst()
	{		
		//--- 左右移動限界に、当っていたら元に戻す ---
		if( ( limitFlg & 10 ) != 0 ){
			// limitFlg bits 2 or 8 mean a left or right movement limit was hit, and hOver pulls
			// the position back.
			actionPosition.x = actionPosition.x + hOver;
		}
		
		//--- 死んでいたら、即座にタスク終了させる(表示しないため) ---
		if( ( ( limitFlg & 4 ) == 4 ) && ( vOver > height ) ){
			// A vertical overrun with bit 4 larger than the body height removes the task at once;
			// bit 1 instead lifts the position by vOver.
			taskOut();
			
			return true;
		}else if( ( limitFlg & 1 ) == 1 ){
			actionPosition.y += vOver;
		}

		//--- ここからは、fzが死亡以下の時に機能 ---
		//--- 死亡処理 ---
		if( fz == DeadSTANo ){
			// Runs once, because fz is bumped past DeadSTANo and the check below then skips all
			// further logic; a grounded body stays GROUND, otherwise it switches to THREWFALL.
			taskDead();
			
			if( locMode != LocationMode.GROUND ){
				locMode = LocationMode.THREWFALL;
			}
			
			hSpeed = 0.0f;

			switch( MoveDirection ){
			case ObjectDirection.LEFT:
				mySS.setAnime( anm_dead, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed );
				break;
				
			default:
				mySS.setAnime( anm_dead + 1, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed );
				break;
			
			}
			
			changeEnemyDamageColor();
			fz ++;
			
			return true;
		}

		//--- HPが0以下ならここでは無効 ---
		if( fz > DeadSTANo ){
			return true;
		}
		
		// locMode is this frame's mode and preLocMode the previous one; together they choose
		// between the ground states, a landing, or the start of a fall.
		switch( locMode ){
		case LocationMode.GROUND:
			switch( preLocMode ){
			case LocationMode.GROUND:
			//@機能：前回行動モードかつ次回行動モードが陸上の場合
	///////////////////////////////////////////////////////////
			
				switch( fz ){
				case 0:
				//--- 最初行動から、陸上にいる状態 ---
					//--- ジャンプやターンを開始する ---
					if( actionCount -- < 0 ){
						bool started = false;
						
						//--- ランダムで、処理を決める ---
						switch( getRandom( 20 ) ){
						case 3:
							//--- ターンをかける ---
							startTurn();
							
							started = true;
							break;					
						case 0:
						case 5:
						case 7:
						case 10:
						case 15:
							//--- 行動前にジャンプターゲット足場を探す ---
							if( startSuperJump( checkLandingPoint() ) == true ){
								startJump();
								
								started = true;
							}
							
							break;
						
						default:
							//--- 次の行動時間を設定 ---
							actionCount = jumpWait;
							
							break;
						}
						
						//--- 始まっていれば以降の処理は無視 ---
						if( started ){
							break;
						}
					}
					
					//--- 移動中の時間 ---
					walkCount ++;
					
					//--- 行動先が限界なら端のターンやジャンプ ---
					if( ( limitFlg & 10 ) != 0 ){
						//--- X座標を行動保険分だけ戻す ---
						actionPosition.x = actionPosition.x + hOver;

						// Reaching a movement limit forces a turn after x is pulled back by hOver.
						startTurn();

						break;					
					}
					
					//--- 左右の屈折点なら回転する(ジャンプより優先)----
					switch( MoveDirection ){
					case ObjectDirection.LEFT:
						float leftDist;
						// A floor edge shifts x by the distance the check returns and then turns;
						// otherwise a wall contact bit (8 facing left, 4 facing right) turns it.
						if( checkLeftFloorEdge( ref actionPosition, out leftDist) ){
							actionPosition.x = actionPosition.x + leftDist;
							startTurn();
						}else if( ( collHitFlag & 8 ) != 0 ){
							startTurn();
						}
						break;
	
					default:
						float rightDist;
						if( checkRightFloorEdge( ref actionPosition, out rightDist) ){
							actionPosition.x = actionPosition.x + rightDist;
							startTurn();
						}else if( ( collHitFlag & 4 ) != 0 ){
							startTurn();
						}
						break;
					}
					
					break;
					
				case 1:
				//--- 回転状態 ---
					if( mySS.AnimeEndFlag ){
						startWalk();
					}
					
					break;
					
				case 2:
				//--- 壁に当たったのでここで回転 ---
					startTurn();
					
					break;
					
				case 3:
				//--- ジャンプ着地終了後計算 ---
					if( mySS.AnimeEndFlag ){
						// Resumes walking after the landing animation and restarts the action
						// wait.
						startWalk();
						actionCount = jumpWait;
					}
				
					break;
					
				case 4:
				//--- ジャンプ中 ---
					if( mySS.AnimeEndFlag ){
						// After the crouch, it launches upward at vSpeed 7 into FLY sub-state 0;
						// the draw offset moves to the front and is cleared again by startLanding.
						vSpeed = 7.0f;
					
						fz = 0;
						
						locMode = LocationMode.FLY;
						
						zDrawOffset = getFrontZOffset();

						//--- 効果音を鳴らす ---
						actionCount = getL2Core().seManager.playSE( this.gameObject, 160, 0.7f, 0.9f );

						getL2Core().seManager.releaseGameObjectFromPlayer( actionCount );

						switch( MoveDirection ){
						case ObjectDirection.LEFT:
							mySS.setAnime( anm_jumpUp, (int)SpriteStudioContainer.LOOP.LOOP );

							break;
						
						default:
							mySS.setAnime( anm_jumpUp + 1, (int)SpriteStudioContainer.LOOP.LOOP );

							break;						
						}
					}
					
					break;
				
				case 5:
				//--- ジャンプ中 ---
					if( mySS.AnimeEndFlag ){
						// For the jump to a lower floor, a small hop at vSpeed 1 enters FLY
						// sub-state 2, and baseY is reset to the launch height so the drop is
						// measured from here.
						vSpeed = 1.0f;
					
						fz = 2;
						
						locMode = LocationMode.FLY;

						baseY = actionPosition.y;
						
						zDrawOffset = getFrontZOffset();
						
						//--- 効果音を鳴らす ---
						actionCount = getL2Core().seManager.playSE( this.gameObject, 160, 0.7f, 0.9f );

						getL2Core().seManager.releaseGameObjectFromPlayer( actionCount );

						startJumpFallMotion();
					}
					
					break;
					
				case 6:
				//--- 回転状態 ---
					break;
					
				case 7:
				//--- 長距離ジャンプ着地 ---
					if( mySS.AnimeEndFlag ){
						startWalk();
						actionCount = jumpWait;
					}
				
					break;
				}
				
				break;
			case LocationMode.JUMP:
			//@機能：長距離ジャンプ時に陸上に戻ってきた
	//////////////////////////////////////////////////
							
				//--- 着地する ---
				startLanding();
				// Landing after JUMP also restarts the action wait; the FALL and EXFALL path below
				// only plays the landing.
				actionCount = jumpWait;
				
				break;
			case LocationMode.FALL:
			case LocationMode.EXFALL:
			//@機能：落下途中に陸上に戻ってきた
	///////////////////////////////////////////
							
				//--- 着地する ---
				startLanding();
				
				break;
				
			}
			
			break;
			
		case LocationMode.FLY:
		//@機能：飛んでいる場合
	/////////////////////////////
			//@備考：通常ジャンプの挙動
			
			//--- 重力にあらがうveloctiy変数 ---
			vSpeed = vSpeed - gravity;
			
			//--- 落下の限界速度を下回らないようにする ---
			if( vSpeed < terminalVelocity ){ 
				vSpeed = terminalVelocity;
			}

			//--- 向きを変えるのと目標のＹ座標を決める ---	
			switch( fz ){
			case 0:
			//--- ジャンプ：上昇中 ---
				if( vSpeed < 1 ){
					//--- 速度0になったため、ジャンプ足モーション ---
					fz = 1;
				
					//--- 行動開始をしたと認める ---
					startJumpFallMotion();
				}
				
				break;
				
			case 1:
			//--- ジャンプ：落下中 ---
				if( ( vSpeed < 0.0f ) && ( actionPosition.y <= targetY ) ){
					//--- この場合、普通に着地させる ---
					locMode = LocationMode.EXFALL;
					
					//--- 次の行動に行けるようにする ---
					fz = 0;
				}

				break;
				
			case 2:
			//--- 長距離ジャンプ：上昇中 ---
				if( vSpeed < 1 ){
					//--- 速度0になったため、ジャンプ足モーション ---
					fz = 3;
				
					//--- 行動開始をしたと認める ---
					startJumpFallMotion();
				}
				
				break;
				
			default:
			//--- 長距離ジャンプ：落下中 ---
				if( ( baseY - 20.0f ) > actionPosition.y ){
					//--- この場合、普通に着地させる ---
					locMode = LocationMode.EXFALL;
					
					//--- 次の行動に行けるようにする ---
					fz = 0;
				}
			
				break;
			}
	       
			break;
		case LocationMode.FALL:
		case LocationMode.EXFALL:
		//@機能：地面がなく、何もしない状態に移行した場合
	///////////////////////////////////////////////////
	
			switch( preLocMode ){
			case LocationMode.GROUND:
			//@備考：何もない場所に出た時（ダイレクトフォール）
	////////////////////////////////////////////
			
				//--- 落下中のアニメーションへ ---
				startFall();
				
				break;
			}
	        
			break;
		}
		
		return true;
	}

	//------- 後回処理 -----------------------
	public override bool groundBack()
	{
		//--- 生存中に死んでいたら死亡させる ---
		if( ( nowHp < 1 ) && ( fz < deadSta ) ){
			// Moves into the death state while fz is still below deadSta; groundFirst then plays
			// the dead animation once.
			fz = deadSta;
		}
		
		return true;
	}
	
	//--------------------------------------
	//メモリ開放
	//--------------------------------------
	public override void Final()
	{
		mySS = null;
		
		base.Final();
	}
	
}
