/*
 * Runs the player's per-frame correction pass after movement. It resolves side collisions
 * according to the current state in sta, and lets the player latch onto or drop off walls. It then
 * applies queued damage or shield damage, counts down the invincibility timers and their flashing
 * tint, and stores the frame's displacement. The collision helpers write into the shared hitbackup
 * and floatPosBuffer, and a case may change sta before the damage block reads it. Final releases
 * the child tasks. The remaining helpers decide whether movement keys may interrupt a state, and
 * probe for "Stairs"-tagged colliders with short horizontal ray casts that report the side found
 * as -1, 1 or 0.
 */
using UnityEngine;
using L2Base;
using L2Base.Charcter;
using L2Hit;
using L2Task;

/// <summary>
/// プレイヤー
/// </summary>
public partial class NewPlayer : L2TaskSystemBase
{
	/// <summary>
	/// 当たり判定の補正とダメージ処理
	/// </summary>
	public override bool Back()
	{
		// When liveCheckBackup is false, nothing below runs, so any queued hitdamege is neither
		// applied nor cleared this frame.
		if( liveCheckBackup == false ){ return true; }

		// In ANIME_MODE and UNITY_MODE the whole pass is skipped, including the countdowns, so
		// mutekitime and trapMutekiTime stay frozen until the mode ends.
		if (sta == PLAYER_MST.ANIME_MODE || sta == PLAYER_MST.UNITY_MODE)
		{
			return true;
		}

		// Reset on every pass that gets past the early exits, before any collision helper runs.
		this.wallFloorCheck = false;

		// Press handling runs ahead of the floor check and the per-state side checks below.
		if( pressFlg )
		{
			this.checkPress();	// 必要な補正、補正必須フラグあげ
		}

		if (this.isStand())
		{
			this.moveCheckBottom();
		}

		if( myornirAttack ) this.setMyorinrAttack();


		//プッシュオブジェクトもクリアしておく
		sys.setPlayerPushObject(null);


		// The push target was just cleared, so it lasts this frame only if the WALK case sets it
		// again. In every case hitbackup serves as scratch output of the hit checks.
		switch( sta )
		{
			// ジャンプ中
			case PLAYER_MST.GLAPJUMP:
			// A side hit while jumping stops horizontal movement. Outside water, magma, their
			// enterable variants and ZERO_G, a successful isKagitume test also latches the player
			// to that wall as GLAP.
			case PLAYER_MST.JUMP:

				// 左グラップ
				if( hitCheckLeftFry(out hitbackup) )
				{
					if( sta == PLAYER_MST.JUMP || sta == PLAYER_MST.GLAPJUMP )
					{
						move_type = MOVE_MODE.STOP;
					}

					// Liquid and zero-gravity environments never allow a grab, so here the hit
					// only stops the move.
					switch( nowEnvType )
					{
						case ENV_MODE.WATER:	// 水上
						case ENV_MODE.MAGMA:	// マグマ上
						case ENV_MODE.P_WATER:	// プレイヤーが入れる水上
						case ENV_MODE.P_MAGMA:	// プレイヤーが入れるマグマ上
						case ENV_MODE.ZERO_G:
							{
								break;
							}
						default:
							{
								// 左壁に引っ付く
								if( isKagitume(VECTOR_TYPE.LEFT) )
								{
									// The hit transform and the grab parameters are backed up
									// before sta becomes GLAP. Zeroing dashMode and rakka then
									// stops all fall and drift velocity while latched.
									this.backupMoveYuka( hitbackup.transform );	// 現在のバックアップを行う
									this.backupGlagParameter();
									sta = PLAYER_MST.GLAP;
									narrow_mode = false;

									sysMain.seManager.playSE( this.gameObject, 25 );

									dashMode = 0;
									rakka.x = 0.0f;
									rakka.y = 0.0f;

									pani.setAnime( PLAYERANIME.glap, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true  );
								}
								break;
							}
					}

				}
				// 右グラップ
				if( hitCheckRightFry(out hitbackup) )
				{
					// The right check runs even when the left one already latched. If both sides
					// grab in one frame, the right side's backups and animation are the last
					// written.
					if( sta == PLAYER_MST.JUMP || sta == PLAYER_MST.GLAPJUMP )
					{
						move_type = MOVE_MODE.STOP;
					}

					switch( nowEnvType )
					{
						case ENV_MODE.WATER:	// 水上
						case ENV_MODE.MAGMA:	// マグマ上
						case ENV_MODE.P_WATER:	// プレイヤーが入れる水上
						case ENV_MODE.P_MAGMA:	// プレイヤーが入れるマグマ上
						case ENV_MODE.ZERO_G:
							{
								break;
							}
						default:
							{
								if( isKagitume(VECTOR_TYPE.RIGHT) )
								{
									this.backupMoveYuka( hitbackup.transform );	// 現在のバックアップを行う
									this.backupGlagParameter();
									sta = PLAYER_MST.GLAP;
									narrow_mode = false;

									dashMode = 0;
									rakka.x = 0.0f;
									rakka.y = 0.0f;

									sysMain.seManager.playSE( this.gameObject, 25 );

									pani.setAnime( PLAYERANIME.glap, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true  );
								}
								break;
							}
					}
				}
				break;

			// While latched, the grip is re-checked every frame on the side the player faces.
			// Liquids, ZERO_G or a failed isKagitume turn it into DOWN. If look_type is neither
			// LEFT nor RIGHT, sta stays GLAP.
			case PLAYER_MST.GLAP:

				// 左向きの場合
				if( look_type == LOOK_MODE.LEFT )
				{
					switch( nowEnvType )
					{
						case ENV_MODE.WATER:		// 水上
						case ENV_MODE.MAGMA:		// マグマ上
						case ENV_MODE.P_WATER:	   // プレイヤーが入れる水上
						case ENV_MODE.P_MAGMA:	   // プレイヤーが入れるマグマ上
						case ENV_MODE.ZERO_G:
							{
								sta = PLAYER_MST.DOWN;  // 降りる
								break;
							}
						default:
							{
								//　壁に引っ付いていたら壁にくっつく
								if( isKagitume( VECTOR_TYPE.LEFT ) )
								{
									sta = PLAYER_MST.GLAP;

								}
								else
								{
									sta = PLAYER_MST.DOWN;
								}
								break;
							}
					}
				}

				// 右向きの場合
				if( this.look_type == LOOK_MODE.RIGHT )
				{
					switch( nowEnvType )
					{
						case ENV_MODE.WATER:	// 水上
						case ENV_MODE.MAGMA:	// マグマ上
						case ENV_MODE.P_WATER:	// プレイヤーが入れる水上
						case ENV_MODE.P_MAGMA:	// プレイヤーが入れるマグマ上
						case ENV_MODE.ZERO_G:
							{
								sta = PLAYER_MST.DOWN;
								break;
							}
						default:
							{
								if( isKagitume(VECTOR_TYPE.RIGHT) )
								{

									sta = PLAYER_MST.GLAP;
								}
								else
								{
									sta = PLAYER_MST.DOWN;
								}
								break;
							}
					}
				}



				// A kept grip refreshes the wall trace and the backups. A lost grip calls
				// startFalling, so sta is already DOWN when that call runs.
				if( sta == PLAYER_MST.GLAP )
				{
					// 移動を見て壁を更新させる
					this.traceGlipCollision();
					this.backupGlagParameter();

				}
				else
				{
					// 離れる
					this.startFalling();
				}
				break;

			// These states only stop horizontal movement on a side hit; they never start a grab.
			case PLAYER_MST.SLIDE:
			case PLAYER_MST.DOWN:
			case PLAYER_MST.DMG:

				// 左
				if( hitCheckLeftFry(out hitbackup) )
				{
					move_type = MOVE_MODE.STOP;
				}

				// 右
				if( hitCheckRightFry(out hitbackup) )
				{
					move_type = MOVE_MODE.STOP;
				}
				break;


			// 階段移動中は次の状態のチェックは行わない
			case PLAYER_MST.STAIRS:
				break;

			// Returns right after finishing the animation call. This skips the damage block, the
			// countdowns and the preMoveVect update, and leaves hitdamege set.
			case PLAYER_MST.GETITEM:
			case PLAYER_MST.GETITEM_J:
				{
					pani.callAnimeEnd( look_type );
					return true;
				}
			case PLAYER_MST.GLAPSLID:
				{
					// Wall sliding updates its collision through a trace on hitbackup instead of
					// the left and right checks.
					this.traceMoveCollision( ref hitbackup );
				}
				break;

			// 歩行モード
			case PLAYER_MST.WALK:

				// 左
				if( hitCheckLeft(out hitbackup, ref floatPosBuffer, true) )
				{

					// ダッシュ中なら、跳ね返るか停止する
					if( dashMode == 2 )
					{
						// A dash bounce needs dashMode 2 and leftward speed above walk speed.
						// Example: currentWalkSpd 1 and rakka.x -3 give a shake speed of -0.075,
						// rakka.x becomes 1.2, rakka.y gains 2.5 (or is set to 2.5 if nextjump was
						// pending), huttobi is 1 and sta becomes DMG. A slower hit just stops the
						// dash on the wait animation.
						if( rakka.x < -currentWalkSpd )
						{
							// 反動アニメ
							pani.setAnime( PLAYERANIME.dashEnd, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true );
							
							Vector2 speed;
							// The shake amplitude scales with impact speed, rakka.x divided by 40.
							speed.x = rakka.x * (1.0f/40.0f);
							speed.y = 0;

							Vector2 freq;
							freq.x = 0.75f;
							freq.y = 0;

							if( nextjump )
							{
								rakka.y = 2.5f;
								nextjump = false;
							}
							else
							{
								// 跳ねる
								rakka.y += 2.5f;
							}
							

							rakka.x *= -0.4f; // 反跳
							huttobi = 1.0f;
							sysMain.screenController.setScreenShake(ref speed, ref freq);
							sta = PLAYER_MST.DMG;
							sysMain.seManager.playSE( this.gameObject, 190 );
						}
						else
						{
							if( dashMode != 0 )
							{
								// An unbounced dash stop gives the shield back and ends the dash.
								this.recoverShield();
								dashMode = 0;
							}
							pani.setAnime( PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true );

							// 制御される事になるので移動は加算しない。
							rakka.x = 0.0f;
						}
						// This break leaves the whole state switch, so after a left dash hit the
						// right-side check is skipped for this frame.
						break;
					}
					else
					{
						// Hitting a left wall without a dash clears only negative icepow; a
						// positive icepow is kept.
						if( icepow < 0 )
						{
							icepow = 0;
						}

						// 押せる壁ならば対応モーションと押し出しを行う
						if( hitbackup.transform.tag == "MoveBlock" && pani.getSQW() == false )
						{
							// Holding left against a MoveBlock while getSQW is false queues the
							// push event and key and records the block as the push object. The
							// animation changes only when move_type is LEFT. cantPush is reset at
							// the end of every pass, so it must be set again before each one.
							if( ( sys.getL2Keys( L2KEYS.left, KEYSTATE.DOWN ) ) || ( sys.getL2Keys( L2KEYS.left, KEYSTATE.NORMAL ) ) )
							{
								sys.addActionEvent( PLAYERACTION.push );
								sys.addActionKey( PLAYERACTIONKEYS.pushL );
								sys.setPlayerPushObject( hitbackup.transform );
							}

							if( move_type == MOVE_MODE.LEFT  )
							{
								if( cantPush )
								{
									pani.setAnime( PLAYERANIME.cantPush, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true );
								}
								else
								{
									pani.setAnime( PLAYERANIME.push, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true  );
								}
							}
						}
					}
				}
				// 右
				if( hitCheckRight(out hitbackup, ref floatPosBuffer, true) )
				{
					// Mirrors the left side, but the bounce uses dashMode 1 and positive speed.
					// Example: walk speed 1 and rakka.x 3 turn into rakka.x -1.2.
					if( dashMode == 1 )
					{
						if( rakka.x > currentWalkSpd )
						{
							Vector2 speed;
							speed.x = rakka.x * (1.0f/40.0f);
							speed.y = 0;

							Vector2 freq;
							freq.x = 0.75f;
							freq.y = 0;

							pani.setAnime( PLAYERANIME.dashEnd, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true );

							if( nextjump )
							{
								rakka.y = 2.5f;
								nextjump = false;
							}
							else
							{
								rakka.y += 2.5f;
							}


							rakka.x *= -0.4f;
							huttobi = 1.0f;
							sysMain.screenController.setScreenShake( ref speed, ref freq );
							sta = PLAYER_MST.DMG;
							sysMain.seManager.playSE( this.gameObject, 190 );
						}
						else
						{
							pani.setAnime( PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, move_normal, true, true, true );

							// 制御される事になるので移動は加算しない。
							rakka.x = 0.0f;
							if( dashMode != 0 )
							{
								this.recoverShield();
								dashMode = 0;
							}
						}
						break;

					}
					else
					{
						// A right wall clears only positive icepow.
						if( icepow > 0 )
						{
							icepow = 0;
						}
						// 押せる壁ならば対応モーションと押し出しを行う
						if( hitbackup.transform.tag == "MoveBlock" && pani.getSQW() == false )
						{
							if( ( sys.getL2Keys( L2KEYS.right, KEYSTATE.DOWN ) ) || ( sys.getL2Keys( L2KEYS.right, KEYSTATE.NORMAL ) ) )
							{
								sys.addActionEvent( PLAYERACTION.push );
								sys.addActionKey( PLAYERACTIONKEYS.pushR );
								sys.setPlayerPushObject( hitbackup.transform );
							}

							if( move_type == MOVE_MODE.RIGHT )
							{
								if( cantPush )
								{
									
									pani.setAnime( PLAYERANIME.cantPush, VECTOR_TYPE.RIGHT, 0, true, move_normal, true, true, true );
								}
								else
								{
									pani.setAnime( PLAYERANIME.push, VECTOR_TYPE.RIGHT, 0, true, move_normal, true, true, true  );
								}
							}
						}
					}
				}
				break;

			// プレス中
			case PLAYER_MST.PRESS:

				// プレス前のサイズが等倍でなければ、左右の押し出しを行う
				if( presssize_bk.x != 1.0f )
				{
					// A side hit snaps floatPosBuffer.x so that the pressed half-width touches the
					// contact point. Example: contact x 10, presssize_bk.x 0.5 and playerHalf.x 2
					// give 11 for a left hit and 9 for a right hit. At full width (1.0) no
					// snapping happens.
					if( hitCheckLeft(out hitbackup, ref floatPosBuffer, true) )
					{
						move_type = MOVE_MODE.STOP;
						floatPosBuffer.x = hitbackup.point.x + presssize_bk.x * playerHalf.x;
					}

					if( hitCheckRight(out hitbackup, ref floatPosBuffer, true) )
					{
						move_type = MOVE_MODE.STOP;
						floatPosBuffer.x = hitbackup.point.x - presssize_bk.x * playerHalf.x;
					}
				}
				break;

			// 上記以外
			default:

				// 左
				if( hitCheckLeft(out hitbackup, ref floatPosBuffer, true) )
				{
					// Every other state only stops horizontal movement on a side hit.
					move_type = MOVE_MODE.STOP;
				}
				// 右
				if( hitCheckRight(out hitbackup, ref floatPosBuffer, true) )
				{
					move_type = MOVE_MODE.STOP;
				}

				break;
		}


		// ダメージ処理
		if(hitdamege > 0 && mutekitime == 0 )
		{
			// Damage applies only when hitdamege is positive and mutekitime is 0, so hits taken
			// while invincible are dropped when hitdamege is cleared below.
			dashMode = 0;

			// ダメージを受けた瞬間に上体アニメを止める
			this.usingAnimeActive = false;

            // HP無敵ならHPを減らさない
            if (HP_Muteki )
            {
                // With HP_Muteki, HP is untouched but invincibility is still granted.
                mutekitime = mutekiFrame;               // ダメージ無敵を有効にする
            }
            else if ( sys.setPLayerHP(-hitdamege) > 0 ) // ダメージを与えてHPが０以上か調べて
			{
				// ダメージ無敵を有効にする
				mutekitime = mutekiFrame;
			}
			// 命のランタンが有効なら死なない		
			else if ( extLifeOn && extLifeUseFlag )
			{
				// When setPLayerHP returns 0 or less, invincibility is granted only if both
				// extLifeOn and extLifeUseFlag hold. Otherwise mutekitime stays 0.
				mutekitime = mutekiFrame;
			}


			if( dmgTimeOn )
			{
				// 魔物の時計が発動しているなら 無敵時間を1.5倍にする
				if( mutekitime != 0 )
				{
					// Example: a mutekiFrame of 60 becomes 90. trapMutekiTime is scaled the same
					// way if it is nonzero.
					mutekitime = Mathf.RoundToInt( mutekitime * 1.5f );
				}

				if( trapMutekiTime != 0 )
				{
					trapMutekiTime = Mathf.RoundToInt( trapMutekiTime * 1.5f );
				
				}
			}

			// ダメージを受けた時は 武器の構えが終了する仕様に
			if( isMainAttack() )
			{
				this.setAttackFlag( MAINWEAPON.NON );
			}
			// ダメージを受けた時は サブ武器の構えが終了する仕様に
			if( isSubAttack() )
			{
				this.setSubAttackFlag(SUBWEAPON.NON); 
			}

			// On stairs or while wall sliding, a hit only plays a sound. State, knockback and
			// animation are kept.
			if( sta == PLAYER_MST.STAIRS || sta == PLAYER_MST.GLAPSLID )
			{
				sysMain.seManager.playSE( this.gameObject, 5 );
			}
			else
			{
				if(	sta == PLAYER_MST.LADDER  || sta == PLAYER_MST.LADDERTOP || sta == PLAYER_MST.GLAP )
				{
					// Ladders and wall grabs take no horizontal knockback.
					huttobi = 0.0f;
					rakka.x = 0.0f; 
				}
				else
				{
					huttobi = 1.0f;

					// ダメージを受けた反動での移動速度は歩く速度ベースで決め、ダメージの移動成分も付与する
					if( dmgKaku < 90 && dmgKaku > -90 )
					{
						rakka.x = ( -0.6f * currentWalkSpd );
						rakka.x += ( damageVect.x * 0.5f );
					}
					else if( dmgKaku > 90 || dmgKaku < -90 )
					{
						rakka.x = ( 0.6f * currentWalkSpd );
						rakka.x += ( damageVect.x * 0.5f );
					}
					else
					{
						rakka.x = (damageVect.x * 0.5f );
					}

					switch( look_type )
					{
						case LOOK_MODE.LEFT:

							// The facing picks the animation side, and anything other than RIGHT
							// falls back to left.
							pani.setAnime( dmgAnime, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DAMAGE );
							break;

						case LOOK_MODE.RIGHT:

							pani.setAnime( dmgAnime, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DAMAGE );
							break;

						default:

							pani.setAnime( dmgAnime, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DAMAGE );	// デフォルト
							break;

					}
				}

				// SEを再生する
				sysMain.seManager.playSE(this.gameObject, 5);

				// ダメージ状態のステートを有効にする
				sta = PLAYER_MST.DMG;
				// Entering DMG cancels item use and hides the item renderer. An ankh use also
				// drops the sub-weapon stance.
				usingAnimeActive = false;
				nowitemusing = false;
				itemRenderObj.SetActive(false);

				// 現在のモードがアンクならサブ武器の構えを解除する。
				if(itemuseflag == USEITEM.SUB_ANKH)
				{
					setSubAttackFlag(SUBWEAPON.NON);
				}

				setUseItemFlag(USEITEM.NON);

				// ダメージで上に跳ねる
				rakka.y = JUMP_POW / 2.0f;

				// 下向きの力が跳ね上がりより強ければ向きを反転させる
				if( damageVect.y < 0 )
				{
					// Example: JUMP_POW 6 gives rakka.y 3. With damageVect.y -4 the pull is
					// stronger, so rakka.y becomes -3. With damageVect.y -2 it becomes 1.
					if( rakka.y < -damageVect.y )
					{
						rakka.y *= -1.0f;
					}
					else
					{
						rakka.y += damageVect.y;
					}
				}
				else
				{
					// 相手がプレイヤーを跳ねさせる力を足す
					rakka.y += damageVect.y;
				}
			}
		}

		// シールドダメージが有るならば
		// シールドHPを減らす。
		else if(shieldDamage > 0)
		{
			// 光る盾にヒットして跳ね返される
			if(getSubAttackFlag() == SUBWEAPON.SUB_SHIELD3)
			{
				// This shield type loses no shieldHP; it only plays its hit sound.
				sysMain.seManager.playSE(this.gameObject, 6);
			}
			else
			{
				// シールドHPを減らす
				shieldHP-=shieldDamage;

				// 壊れる
				if(shieldHP < 0)
				{
					// 壊す
					shield_on = false;

					// The shield breaks only once shieldHP goes below 0; reaching exactly 0 keeps
					// it. shield_on is already false by this point, but only SHIELD1 and SHIELD2
					// have break handling.
					switch(getSubAttackFlag())
					{
						case SUBWEAPON.SUB_SHIELD1:
							{
								setSubAttackFlag(SUBWEAPON.NON);
								pani.setShieldMode(0);

								sysMain.seManager.playSE(this.gameObject, 88);
								// Only SHIELD1 consumes a "Shield" item and plays break particles.
								sys.decItem("Shield", 1);

								// specialStageMode 2 always uses the right-facing LEG-level
								// animation. Otherwise getSQW selects the LEG-level variant, and
								// move_type picks the side, with STOP counted as right.
								if(specialStageMode == 2)
								{
									ptcl_shieldBreakR.gameObject.SetActive(true);
									ptcl_shieldBreakR.transform.localRotation = qtrn_shieldBreakR;
									ptcl_shieldBreakR.Play();

									// 上半身無効で盾割りアニメーション
									pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.RIGHT, 1, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
								}
								else if(pani.getSQW())
								{
									switch( move_type )
									{
										case MOVE_MODE.LEFT:
                                            
											ptcl_shieldBreakL.gameObject.SetActive(true);
											ptcl_shieldBreakL.transform.localRotation = qtrn_shieldBreakL;
											ptcl_shieldBreakL.Play();

											// 上半身無効で盾割りアニメーション
											pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.LEFT, 1, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
											break;
										case MOVE_MODE.STOP:
										case MOVE_MODE.RIGHT:
										default:
											ptcl_shieldBreakR.gameObject.SetActive(true);
											ptcl_shieldBreakR.transform.localRotation = qtrn_shieldBreakR;
											ptcl_shieldBreakR.Play();

											// 上半身無効で盾割りアニメーション
											pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.RIGHT, 1, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
											break;
									}
								}
								else
								{
									switch( move_type )
									{
										case MOVE_MODE.LEFT:
											ptcl_shieldBreakL.gameObject.SetActive(true);
											ptcl_shieldBreakL.transform.localRotation = qtrn_shieldBreakL;
											ptcl_shieldBreakL.Play();

											pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true);
											break;
										case MOVE_MODE.STOP:
										case MOVE_MODE.RIGHT:
										default:
											ptcl_shieldBreakR.gameObject.SetActive(true);
											ptcl_shieldBreakR.transform.localRotation = qtrn_shieldBreakR;
											ptcl_shieldBreakR.Play();

											pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true);
											break;
									}
								}
								break;
							}
						case SUBWEAPON.SUB_SHIELD2:
							{
								setSubAttackFlag(SUBWEAPON.NON);
								pani.setShieldMode(0);

								sysMain.seManager.playSE(this.gameObject, 88);

								if(specialStageMode == 2)
								{
									// 上半身無効で盾割りアニメーション
									pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.RIGHT, 1, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
								}
								else if(pani.getSQW())
								{
									switch(move_type)
									{
										case MOVE_MODE.LEFT:
											// 上半身無効で盾割りアニメーション
											pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.LEFT, 1, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
											break;
										case MOVE_MODE.STOP:
										case MOVE_MODE.RIGHT:
										default:
											// 上半身無効で盾割りアニメーション
											pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.RIGHT, 1, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
											break;
									}
								}
								else
								{
									switch(move_type)
									{
										case MOVE_MODE.LEFT:
											pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true);
											break;
										case MOVE_MODE.STOP:
										case MOVE_MODE.RIGHT:
										default:
											pani.setAnime(PLAYERANIME.shieldBreak, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true);
											break;
									}
								}
								break;
							}
						}
				}
				else
				{
					// シールドの種類毎にヒット音を設定
					switch(getSubAttackFlag())
					{
						case SUBWEAPON.SUB_SHIELD1:
							{
								// A shield that survives plays a hit sound only for SHIELD1 and
								// SHIELD2.
								sysMain.seManager.playSE(this.gameObject, 6);
								break;
							}
						case SUBWEAPON.SUB_SHIELD2:
							{
								sysMain.seManager.playSE(this.gameObject, 6);
								break;
							}
					}
				}
			}
		}


		// トラップの無敵は減るだけ
		trapMutekiTime = trapMutekiTime > 1 ? trapMutekiTime - 1 : 0;

		// 無敵中は点滅する
		if(mutekitime > 0)
		{
			// Before this, trapMutekiTime counts down to 0 without any effect. The tint alternates
			// in blocks of colorChangeWaitFrame frames. Example: with a wait of 4, the decremented
			// counter tints when its value mod 8 is between 4 and 7.
			preMuteki = mutekitime;
			mutekitime--;

			// 最終フレームだった場合は元に戻してやる
			if(mutekitime == 0)
			{
				pani.colorBlend(1.0f, 0, 0, 0);
			}
			else if(mutekitime % (colorChangeWaitFrame << 1) >= colorChangeWaitFrame)
			{
				// ダメージ色
				pani.colorBlend(1.0f, dec_red,dec_green,dec_bule );
			}
			else
			{
				// 何もなければ元に戻してやる
				pani.colorBlend(1.0f, 0, 0, 0);
			}
		}
		else if(preMuteki > 0)
		{
			// If mutekitime is already 0 but preMuteki is still positive, the colour is reset
			// exactly once.
			preMuteki = 0;
			pani.colorBlend(1.0f, 0, 0, 0);
		}

		// Clearing here makes each queued hit count for a single pass only.
		hitdamege = 0;
		pani.callAnimeEnd( look_type );


		// 早さと移動方向を保存する。
		preMoveVect.x = floatPosBuffer.x - prePlayerPos.x;
		// Stores the displacement between floatPosBuffer and prePlayerPos.
		preMoveVect.y = floatPosBuffer.y - prePlayerPos.y;
		cantPush      = false;

		return true;
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Final() {
		// The three child tasks are passed to delTask before timeStopper is nulled, and the fairy
		// is released with true.
		subweaponBuffer = null;
		hitObjects      = null;
		sys.delTask(timeStopper);
		sys.delTask(mantrasys);
		sys.delTask(popupController);
		sys.getL2SystemCore().releaseFairy(true);
		timeStopper = null;
	}


	// 現在の状態から、移動キーによる移動の中断を行うかを決める
	protected void checkMoveKeyBreak()
	{
		// While lader_move is set, move_key_break keeps its previous value.
		if( lader_move )
		{
			return;
		}

		switch( sta )
		{
			// これらの状況下ならば中断しない
			case PLAYER_MST.DOWN:
			case PLAYER_MST.DROPDOWN:
			case PLAYER_MST.DMG:
			case PLAYER_MST.GATE:
			case PLAYER_MST.WEIGHT:
			case PLAYER_MST.STAIRS:
			case PLAYER_MST.SLIDE:
				 // Falling, damage, gate, weight, stairs and slide states are never interrupted by
				 // movement keys.
				 move_key_break = false;
				 break;

			// ジャンプ中
			case PLAYER_MST.JUMP:
				move_key_break = true;
				break;

			// その他
			default:

				// アイテム使用中はキャンセルしない
				if ( usingAnimeActive )
				{
					// Otherwise an active item-use animation blocks the interruption.
					move_key_break = false;
				}
				else
				{
					move_key_break = true;
				}
				break;
		}
	}


	protected void checkLadderdebug()
	{
		RaycastHit	hit_r, hit_l;
		Vector3		pos;
		float		len_r, len_l;

		// Casts left and right from half player height for "Ladder" colliders within
		// PLAYERLADDERWIDTH, storing the contact x in the locals.
		len_r = len_l = 0;

		// 位置を取る
		pos = transform.position;
		// 目線の高さに上げる
		pos.y += PLAYERHEIGHT / 2;

		//物体に右から当たっているか
		if(L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.LEFT, out hit_r, PLAYERLADDERWIDTH, "Ladder"))
		{
			len_r = hit_r.point.x;
		}
		//物体に左から当たっているか
		if(L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.RIGHT, out hit_l, PLAYERLADDERWIDTH, "Ladder"))
		{
			len_l = hit_l.point.x;
		}
	}


	/// <summary>
	/// 自分の周りになにか階段があるかどうかする判定
	/// lrに自分が向いてる方向をいれる
	/// </summary>
	/// <param name="lr"> 自分の向いてる方向</param>
	/// <param name="hit">その時の当たり判定</param>
	/// <returns>見つかった向き（左:-1 右:1） 見つからなければ0</returns>
	protected float checkStairs(LOOK_MODE lr, out RaycastHit hit)
	{
		// Probes start at half player height and 1 unit along z. Facing left returns -1 and facing
		// right returns 1, but only when the hit normal's x lies within 0.01 of ±1. If nothing
		// matches, hit holds the last ray's output.
		float isHit = 0;

		//位置を取る
		Vector3 pos = floatPosBuffer;
		//目線の高さに上げる
		pos.y += PLAYERHEIGHT / 2;
		//レイキャスト時に使う少し後ろの位置
		pos.z += 1.0f;

		//向きは左か右か
		if(lr == LOOK_MODE.LEFT)
		{
			//物体に左から当たっているか
			//右上がりの階段
			if(L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.RIGHT, out hit, PLAYERLADDESERCHRWIDTH, "Stairs"))
			{
				if(L2Math.about (hit.normal.x, 1.0f, 0.01f))
				{
					isHit = -1; // 乗っているのは第1象限
				}
			}

			//物体に左から当たっているか
			//左上がりの階段(段の左）
			if(isHit == 0)
			{
				// The second probe starts one search width further out on the facing side and
				// casts back toward the player.
				pos.x -= PLAYERLADDESERCHRWIDTH;
				if(L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.LEFT, out hit, PLAYERLADDESERCHRWIDTH, "Stairs"))
				{
					if(L2Math.about (hit.normal.x, -1.0f, 0.01f))
					{
						isHit = -1;	// 乗っているのは第１象限

					}
				}
			}
		}
		else//右向き
		{
			//物体に右から当たっているか
			//左上がりの階段
			if(L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.LEFT, out hit, PLAYERLADDESERCHRWIDTH, "Stairs"))
			{
				if(L2Math.about (hit.normal.x, -1.0f, 0.01f))
				{
					isHit = 1; // 乗っているのは第２象限

				}
			}

			//物体に右から当たっているか
			//右上がりの階段(段の右）
			if(isHit == 0)
			{
				pos.x += PLAYERLADDESERCHRWIDTH;
				if(L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.RIGHT, out hit, PLAYERLADDESERCHRWIDTH, "Stairs"))
				{
					if(L2Math.about (hit.normal.x, 1.0f, 0.01f))
					{
						isHit = 1;	// 乗っているのは第２象限
					}
				}
			}


		}
		return isHit;
	}


	/// <summary>
	/// 階段移動開始時用のフィールド上に階段がある場合に
	/// 状態を遷移させる
	/// </summary>
	/// <param name="hit">Hit.</param>
	protected float checkstairsstart(out RaycastHit hit)
	{
		// Checks both sides regardless of facing and without the z offset. The left-hand probes
		// run first and return -1, so they win when both sides match.
		float isHit = 0;

		//位置を取る
		Vector3 pos = floatPosBuffer;
		// 目線の高さに上げる
		pos.y += PLAYERHEIGHT / 2;

		// 右上がりの階段
		if(L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.RIGHT, out hit, PLAYERLADDESERCHRWIDTH, "Stairs"))
		{
			if(L2Math.about (hit.normal.x, 1.0f, 0.01f))
			{
				isHit = -1;
			}
		}

		// 物体をどちらの方向から当たったか
		// 左上がりの階段
		if(isHit == 0)
		{
			pos.x -= PLAYERLADDESERCHRWIDTH;
			if(L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.LEFT, out hit, PLAYERLADDESERCHRWIDTH, "Stairs"))
			{
				if(L2Math.about (hit.normal.x, -1.0f, 0.01f)){
					isHit = -1;
				}
			}
		}

		// 物体をどちらの方向から当たったか
		// 左上がりの階段
		pos.x = floatPosBuffer.x;
		// x is restored to floatPosBuffer before the right-hand probes, since the second probe may
		// have shifted it.
		if(isHit == 0 && L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.LEFT, out hit, PLAYERLADDESERCHRWIDTH, "Stairs")){
			if(L2Math.about (hit.normal.x, -1.0f, 0.01f)){
				isHit = 1;
			}
		}

		// 物体をどちらの方向から当たったか
		// 右上がりの階段
		if(isHit == 0){
			pos.x += PLAYERLADDESERCHRWIDTH;
			if(L2Math.MyRayCastOnTag(ref pos, RAY_8_DIR.RIGHT, out hit, PLAYERLADDESERCHRWIDTH, "Stairs"))
			{
				if(L2Math.about (hit.normal.x, 1.0f, 0.01f))
				{
					isHit = 1;
				}
			}
		}
		return isHit;
	}
}
