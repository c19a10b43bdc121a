/*
 * Runs a ground enemy that drops in from above the view, lands, waits, and then picks a move from
 * where the player stands relative to it, with every animation going through one SpriteStudio
 * container. resetActionCharacter places it above the view top and starts the fall; after that,
 * each groundFirst call advances a switch on fz that chains animations, where many steps wait for
 * AnimeEndFlag before moving on. groundBack handles death and, in hard mode, also scans player
 * attack hit rects while canGuard is set and switches fz to the guard case. The death branch of
 * groundFirst fades the sprite, and enemyDownColorChange finishes the fade and removes the task.
 */
using L2Base;
using UnityEngine;
using L2Hit;
using L2MobTask;

public class Sekhmet : GroundCharacter {
	
	/// <summary>
	/// hardMode is set when nowGameLevel &gt;= hardModeLevel, so with the default 0 any game level
	/// from 0 up turns on the guard check in groundBack.
	/// </summary>
	public int hardModeLevel = 0;
	/// <summary>
	/// resetParameter passes this and hardestKnucklePower to getLevelModValue to get
	/// weaponAttackPower, which the high kick applies through setOverRidePower.
	/// </summary>
	public int baseKnucklePower = 32;
	public int hardestKnucklePower = -1;
	public int baseKickPower = 32;
	public int hardestKickPower = -1;
	public int baseSummerPower = 32;
	public int hardestSummerPower = -1;
	
	
	/// <summary>
	/// 左右を向き直ります
	/// </summary>
	private ObjectDirection	nextDir;
	
	/// <summary>
	/// Holds SSContainers[0] from groundInit onward; Final releases its color blend and clears it.
	/// </summary>
	private SpriteStudioContainer mainSS;
	/// <summary>
	/// The "head" part; its world position is the origin for every hit distance measured in
	/// groundBack.
	/// </summary>
	private GameObject headParts;
	
	/// <summary>
	/// Each animation index is cached once in groundInit. Single-name ids are the left animation,
	/// and the right one is at id+1. For jump, the code uses +3 while falling, +2 before the high
	/// jump and +1 on landing.
	/// </summary>
	private int backId;
	private int dashLId;
	private int dashRId;
	private int dkickBId;
	private int dkickBTId;
	private int dkickFLId;
	private int dkickFRId;
	private int dkickFPLId;
	private int dkickFPRId;
	private int downId;
	private int guardId;
	private int hikickId;
	private int jumpLId;
	private int jumpRId;
	private int punchId;
	private int turnLId;
	private int turnRId;
	private int waitId;
	
	/// <summary>
	/// Set to 2*Speed on reset; used as the back-roll horizontal speed.
	/// </summary>
	private float moveSpd;
	/// <summary>
	/// Countdown for the wait in case 1. startWait sets it to waitCount; landings and turns set it
	/// to 255, so that wait usually ends when the animation ends rather than by the timer.
	/// </summary>
	private int count;
	/// <summary>
	/// Derived from RoundToInt(10/Speed): Speed 0.5 gives 20 calls of waiting, Speed 2 gives 5.
	/// </summary>
	private int waitCount;
	
	private bool hardMode;
	/// <summary>
	/// True only from startWait until case 1 picks the next move, so groundBack can trigger a guard
	/// only while idling.
	/// </summary>
	private bool canGuard;
	
	public Sekhmet() : base() {
	}
	
	/// <summary>
	/// Resets to idle. It applies the pending nextDir (this is how the back turn-kick turns
	/// around), removes any override power left by the high kick, stops motion, restarts the wait
	/// countdown and re-enables guarding.
	/// </summary>
	private void startWait() {
		MoveDirection = nextDir;
		mainSS.deleteOverRidePower();
		switch(MoveDirection) {
		case ObjectDirection.LEFT:
			mainSS.setAnime(waitId, 0, 0, Speed);
			break;
			
		case ObjectDirection.RIGHT:
			mainSS.setAnime(waitId+1, 0, 0, Speed);
			break;
		}
		hSpeed = 0;
		vSpeed = 0;
		fz = 1;
		count = waitCount;
		canGuard = true;
	}
	
	
	/// <summary>
	/// Each call lowers alpha by 0.016 and raises blue by the same step, clamped at 1; starting
	/// from alpha 1, the 63rd call takes alpha below 0 and calls taskOut. setColor gets a first and
	/// b for the other three channels.
	/// </summary>
	protected override void enemyDownColorChange() {
		
		float a = mainSS.alpha;
		a -= 0.016f;
		if (a < 0) {
			taskOut();
		} else {
			float b = mainSS.blue;
			b += 0.016f;
			if (b > 1) {
				b = 1;
			}
			mainSS.setColor(a, b, b, b);
		}
	}
	
	/// <summary>
	/// The outer switch handles the death sequence first; any other fz value is handled by locMode,
	/// and on ground by whether the previous frame was also on ground. The method returns true on
	/// every path.
	/// </summary>
	public override bool groundFirst () {
		switch (fz) {
		// Runs for one call only: it flashes the damage color, freezes the animation, zeroes
		// motion and gravity, then advances.
		case DeadSTANo:
			changeEnemyDamageColor();
			mainSS.pauseAnime(true);
			hSpeed = 0;
			vSpeed = 0;
			gravity = 0;
			fz++;
			playSE(137, 1f, 1f);
			break;
			
		case DeadSTANo+1:
			// Repeats each call until red falls below 0.01, then switches to DEC blending, calls
			// taskDeadNoFlag and moves on to a case that does nothing here.
			recoverEnemyDamageColor();
			if (mainSS.red < 0.01f) {
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				fz++;
				taskDeadNoFlag();
				mainSS.setColor(1f, 0, 0, 0);
			}
			break;
			
		case DeadSTANo+2:
			break;
			
		default:
			switch (locMode) {
			// resetActionCharacter starts y at LimitTop-20; this switches to FALL once y is below
			// LimitTop-50 (height is 50), which is 30 units past the start.
			case LocationMode.THREWFALL:
				if (actionPosition.y < myView.LimitTop-height) {
					locMode = LocationMode.FALL;
				}				
				break;
			
			case LocationMode.FALL:
				// Restarts the falling animation each time it ends, until landing changes locMode.
				if (mainSS.AnimeEndFlag) {
					switch(MoveDirection) {
					case ObjectDirection.LEFT:
						mainSS.setAnime(jumpLId+3, 1, 0, Speed);
						break;
						
					case ObjectDirection.RIGHT:
						mainSS.setAnime(jumpRId+3, 1, 0, Speed);
						break;
					}
				}
				break;
			
			case LocationMode.GROUND:
				// Same mode on both frames means already standing, so the fz cases run. JUMP as
				// the previous mode is the landing after a dash, and the default branch is the
				// landing after a fall.
				switch(preLocMode) {
				case LocationMode.GROUND:
					switch(fz) {
					// Used after attacks: it lets the attack animation finish, then returns to
					// idle.
					case 0:	// 相対位置により、適宜行動。
						if (mainSS.AnimeEndFlag) {
							startWait();
						}
						break;
					
					case 1:	// 待機
						// The wait ends either when the animation ends or when count drops below
						// 1, whichever comes first.
						count--;
						if (mainSS.AnimeEndFlag || count<1) {
							canGuard = false;
							Vector3	pPos = pl.getPlayerPositon();
							float	distanceX = pPos.x - actionPosition.x;
							float	distanceY = pPos.y - actionPosition.y;
							byte	nextAct = 0;
							// Facing left, a negative distanceX means the player is in front.
							// Example: -120 gives act 0 (dash), -60 gives 1 (high jump), -40 gives
							// 3 (strike), -10 gives 4 (back roll), +150 gives 5 (turn), and +50
							// gives 2 if distanceY < 40, else 4.
							switch(MoveDirection) {
							case ObjectDirection.LEFT:
								if (distanceX<-100) {
									nextAct = 0;	// 左仰け反り
								} else if (distanceX < -48) {
									nextAct = 1;	// ダッシュキック
								} else if (distanceX > 0) {
									if (distanceX > 130) {
										nextAct = 5;	// しゃがみ
									} else if (distanceY < 40) {
										nextAct = 2;	// 空中攻撃
									} else {
										nextAct = 4;	// 後転
									}
								} else if (distanceX > -25) {
									nextAct = 4;	// 後転
								} else {
									nextAct = 3;	// 直接打撃
								}
								break;
								
							// Mirror of the left-facing thresholds, with the signs of distanceX
							// flipped.
							case ObjectDirection.RIGHT:
								if (distanceX>100) {
									nextAct = 0;	// 右仰け反り
								} else if (distanceX > 48) {
									nextAct = 1;	// ダッシュキック
								} else if (distanceX < 0) {
									if (distanceX < -130) {
										nextAct = 5;	// しゃがみ
									} else if (distanceY < 40) {
										nextAct = 2;	// 空中攻撃
									} else {
										nextAct = 4;	// 後転
									}
								} else if (distanceX < 25) {
									nextAct = 4;	// 後転
								} else {
									nextAct = 3;	// 直接打撃
								}
								break;
							}
							// Acts 5, 0, 2 and low-height 3 all start with the crouch animation
							// but continue in cases 9, 3, 7 and 8 respectively.
							switch(nextAct) {
							case 5:	// しゃがみ
								switch(MoveDirection) {
								case ObjectDirection.LEFT:
									mainSS.setAnime(downId, 1, 0, Speed);
									break;
									
								case ObjectDirection.RIGHT:
									mainSS.setAnime(downId+1, 1, 0, Speed);
									break;
								}
								fz = 9;
								break;
								
							case 0:	// ダッシュ準備
								switch(MoveDirection) {
								case ObjectDirection.LEFT:
									mainSS.setAnime(downId, 1, 0, Speed);
									break;
									
								case ObjectDirection.RIGHT:
									mainSS.setAnime(downId+1, 1, 0, Speed);
									break;
								}
								fz = 3;
								break;
							
							case 1:	// ダッシュキック回避
								switch(MoveDirection) {
								case ObjectDirection.LEFT:
									mainSS.setAnime(jumpLId+2, 1, 0, Speed*2);
									break;
									
								case ObjectDirection.RIGHT:
									mainSS.setAnime(jumpRId+2, 1, 0, Speed*2);
									break;
								}
								fz = 5;
								break;
							
							case 2:	// 上攻撃回避
								switch(MoveDirection) {
								case ObjectDirection.LEFT:
									mainSS.setAnime(downId, 1, 0, Speed);
									break;
									
								case ObjectDirection.RIGHT:
									mainSS.setAnime(downId+1, 1, 0, Speed);
									break;
								}
								fz = 7;
								break;
							
							case 4:	// 後転
								switch(MoveDirection) {
								case ObjectDirection.LEFT:
									mainSS.setAnime(backId, 1, 0, Speed);
									// The roll moves opposite to the facing direction, because a
									// left-facing dash uses negative hSpeed.
									hSpeed = moveSpd;
									break;
									
								case ObjectDirection.RIGHT:
									mainSS.setAnime(backId+1, 1, 0, Speed);
									hSpeed = -moveSpd;
									break;
								}
								playSE(246, 1f, 1.2f);
								fz = 6;
								break;
							
							case 3:	// 直接打撃
								// Splits by height: distanceY above 40 gives a lunging high kick,
								// above 20 a punch (for example 30), and anything else crouches
								// and then kicks up in case 8.
								if (distanceY > 40) {
									switch(MoveDirection) {
									case ObjectDirection.LEFT:
										mainSS.setAnime(hikickId, 1, 0, Speed);
										hSpeed = -2 * Speed;
										break;
										
									case ObjectDirection.RIGHT:
										mainSS.setAnime(hikickId+1, 1, 0, Speed);
										hSpeed = 2 * Speed;
										break;
									}
									// The override stays until case 0 calls startWait, which
									// deletes it.
									mainSS.setOverRidePower(weaponAttackPower, weaponAttackPower);
									playSE(249, 1f, 1);
									fz=0;
								} else if (distanceY > 20) {
									switch(MoveDirection) {
									case ObjectDirection.LEFT:
										mainSS.setAnime(punchId, 1, 0, Speed);
										break;
										
									case ObjectDirection.RIGHT:
										mainSS.setAnime(punchId+1, 1, 0, Speed);
										break;
									}
									fz = 0;
								} else {
									switch(MoveDirection) {
									case ObjectDirection.LEFT:
										mainSS.setAnime(downId, 1, 0, Speed);
										break;
										
									case ObjectDirection.RIGHT:
										mainSS.setAnime(downId+1, 1, 0, Speed);
										break;
									}
									fz = 8;
								}
								break;								
							}
						}
						break;
						
					// Entered from groundBack. count is not reset, so the interrupted wait
					// resumes, and canGuard remains set, so another guard can follow.
					case 2:	// ガード
						switch(MoveDirection) {
						case ObjectDirection.LEFT:
							mainSS.setAnime(guardId, 1, 0, Speed);
							break;
							
						case ObjectDirection.RIGHT:
							mainSS.setAnime(guardId+1, 1, 0, Speed);
							break;
						}
						fz = 1;
						break;
					
					case 3:	// ダッシュ準備
						if (mainSS.AnimeEndFlag) {
							switch(MoveDirection) {
							case ObjectDirection.LEFT:
								mainSS.setAnime(dashLId+2, 1, 0, Speed);
								break;
								
							case ObjectDirection.RIGHT:
								mainSS.setAnime(dashRId+2, 1, 0, Speed);
								break;
							}
							fz = 4;
						}
						break;
					
					// Launches the dash at 12.5*Speed with locMode JUMP; the JUMP landing branch
					// then returns to case 1.
					case 4:	// ダッシュ
						if (mainSS.AnimeEndFlag) {
							switch(MoveDirection) {
							case ObjectDirection.LEFT:
								mainSS.setAnime(dashLId, 1, 0, Speed);
								hSpeed = -12.5f*Speed;
								break;
								
							case ObjectDirection.RIGHT:
								mainSS.setAnime(dashRId, 1, 0, Speed);
								hSpeed = 12.5f*Speed;
								break;
							}
							vSpeed = 2f;
							fz = 0;
							playSE(250, 1f, 1);
							playSE(248, 1f, 1);
							locMode = LocationMode.JUMP;
						}
						break;
					
					case 5:	// 高ジャンプ
						if (mainSS.AnimeEndFlag) {
							Vector3	pPos = pl.getPlayerPositon();
							float	distanceX = pPos.x - actionPosition.x;
							switch(MoveDirection) {
							case ObjectDirection.LEFT:
								mainSS.setAnime(jumpLId, 1, 0, Speed);
								// The player offset is read again here, not reused from the
								// decision step, and clamped so the jump covers between 20 and 60
								// units toward the player.
								if (distanceX < -60) {
									distanceX = -60;
								} else if (distanceX > -20) {
									distanceX = -20;
								}
								break;
								
							case ObjectDirection.RIGHT:
								mainSS.setAnime(jumpRId, 1, 0, Speed);
								if (distanceX > 60) {
									distanceX = 60;
								} else if (distanceX < 20) {
									distanceX = 20;
								}
								break;
							}
							// Example at Speed 1: facing left with the player at -80, the offset
							// clamps to -60, giving hSpeed -7.5; at -10 it clamps to -20, giving
							// -2.5.
							hSpeed = distanceX/8*Speed;
							vSpeed = 2;
							fz = 0;
							playSE(160, 1f, .8f);
							// FALL makes the landing go through the default branch, which returns
							// to case 1.
							locMode = LocationMode.FALL;
						}
						break;
					
					case 6:	// 後退
						// startWait already sets fz to 1 and applies nextDir, so a back turn-kick
						// ends facing the other way.
						if (mainSS.AnimeEndFlag) {
							hSpeed = 0;
							startWait();
							fz = 1;
						}
						break;
						
					// Reached from act 2, so the player is behind. Facing left, distanceX in
					// (0,30) gives a plain back kick with no turn, and 30 to 130 gives the turning
					// kick, which sets nextDir for case 6.
					case 7:	// 下攻撃回避直起こし
						if (mainSS.AnimeEndFlag) {
							Vector3	pPos = pl.getPlayerPositon();
							float	distanceX = pPos.x - actionPosition.x;
							float	distanceY = pPos.y - actionPosition.y;
							playSE(246, 1f, 1);
							switch(MoveDirection) {
							case ObjectDirection.LEFT:
								if (distanceX < 30) {
									mainSS.setAnime(dkickBId, 1, 0, Speed);
									count = 255;
									// This path goes back to waiting without startWait, so
									// canGuard stays false until the next startWait.
									fz = 1;
								} else {
									mainSS.setAnime(dkickBTId, 1, 0, Speed);
									fz = 6;
									nextDir = ObjectDirection.RIGHT;
								}
								break;
								
							case ObjectDirection.RIGHT:
								if (distanceX > -30) {
									mainSS.setAnime(dkickBId+1, 1, 0, Speed);
									count = 255;
									fz = 1;
								} else {
									mainSS.setAnime(dkickBTId+1, 1, 0, Speed);
									fz = 6;
									nextDir = ObjectDirection.LEFT;
								}
								break;
							}
						}
						break;
						
					case 8:	// 下攻撃回避起こし攻撃
						if (mainSS.AnimeEndFlag) {
							Vector3	pPos = pl.getPlayerPositon();
							float	distanceY = pPos.y - actionPosition.y;
							playSE(247, 1f, .9f);
							// distanceY above 10 picks the P variant; both variants end in case 0,
							// which waits for the animation to end.
							if (distanceY > 10) {
								switch(MoveDirection) {
								case ObjectDirection.LEFT:
									mainSS.setAnime(dkickFPLId, 1, 0, Speed);
									break;
									
								case ObjectDirection.RIGHT:
									mainSS.setAnime(dkickFPRId, 1, 0, Speed);
									break;
								}
								fz = 0;
							} else {
								switch(MoveDirection) {
								case ObjectDirection.LEFT:
									mainSS.setAnime(dkickFLId, 1, 0, Speed);
									break;
									
								case ObjectDirection.RIGHT:
									mainSS.setAnime(dkickFRId, 1, 0, Speed);
									break;
								}
								fz = 0;
							}
						}
						break;
					
					case 9:	// ターン
						if (mainSS.AnimeEndFlag) {
							switch(MoveDirection) {
							case ObjectDirection.LEFT:
								mainSS.setAnime(turnLId+2, 1, 0, Speed);
								break;
								
							case ObjectDirection.RIGHT:
								mainSS.setAnime(turnRId+2, 1, 0, Speed);
								break;
							}
							fz = 10;
							// jumpParticle can be null, and then only the sound plays.
							if (jumpParticle != null) {
								jumpParticle.Play();
							}
							playSE(160, .8f, .8f);
						}
						break;
						
					case 10:	// ターン終了時
						if (mainSS.AnimeEndFlag) {
							switch(MoveDirection) {
							case ObjectDirection.LEFT:
								// Flips MoveDirection and plays the opposite side's turn
								// animation; nextDir is not changed here.
								MoveDirection = ObjectDirection.RIGHT;
								mainSS.setAnime(turnRId, 1, 0, Speed);
								break;
								
							case ObjectDirection.RIGHT:
								MoveDirection = ObjectDirection.LEFT;
								mainSS.setAnime(turnLId, 1, 0, Speed);
								break;
							}
							fz++;
						}
						break;
						
					// Runs on the call right after case 10 advances, without waiting for
					// AnimeEndFlag.
					case 11:	// ターン終了
						landingEffect(ref actionPosition);
						switch(MoveDirection) {
						case ObjectDirection.LEFT:
							mainSS.setAnime(turnLId+1, 1, 0, Speed);
							break;
							
						case ObjectDirection.RIGHT:
							mainSS.setAnime(turnRId+1, 1, 0, Speed);
							break;
						}
						count = 255;
						hSpeed = 0;
						vSpeed = 0;
						fz = 1;
						break;
					}
					break;
				
				case LocationMode.JUMP:
					switch(MoveDirection) {
					case ObjectDirection.LEFT:
						mainSS.setAnime(dashLId+1, 1, 0, Speed);
						break;
						
					case ObjectDirection.RIGHT:
						mainSS.setAnime(dashRId+1, 1, 0, Speed);
						break;
					}
					// 255 keeps the landing animation from being cut short by the wait timer.
					count = 255;
					hSpeed = 0;
					vSpeed = 0;
					fz = 1;
					break;
					
				default:	// fall
					switch(MoveDirection) {
					case ObjectDirection.LEFT:
						mainSS.setAnime(jumpLId+1, 1, 0, Speed);
						break;
						
					case ObjectDirection.RIGHT:
						mainSS.setAnime(jumpRId+1, 1, 0, Speed);
						break;
					}
					hSpeed = 0;
					vSpeed = 0;
					fz = 1;
					break;
				}
				break;
			}
			break;
		}
		return true;
	}

	public override bool groundBack () {
		// The fz < deadSta guard makes the switch to the death case happen only once.
		if (fz < deadSta) {
			if (nowHp < 1) {
				fz = deadSta;
			} else {
				if (hardMode) {
					if (canGuard) {
#region check hit
						// Collects hit rects flagged both PLAYER and ATTACK; only those attached
						// to a GroundCharacter are tested.
						L2Hit.HITBUFFER	hits = sys.getHitDatas(HITELEMENT.PLAYER | HITELEMENT.ATTACK);
						Rect	hit;
						Vector3	eP = headParts.transform.position;
						if (hits.count > 0) {
							GroundCharacter	ground;
							float	distX,
									distY;
							
							for (int i=0; i<hits.count; i++) {
								hit = hits.data[i].hit;
								ground = hits.data[i].go.GetComponent<GroundCharacter>();
								if (ground != null) {
									distX = hit.center.x - eP.x;
									distY = hit.center.y - eP.y;
									// Hits behind the facing side are skipped. Facing left, a
									// positive distX means the hit is behind.
									switch(MoveDirection) {
									case ObjectDirection.LEFT:
										if (distX > 0) {	// 背後
											continue;
										}
										break;
										
									case ObjectDirection.RIGHT:
										if (distX < 0) {	// 背後
											continue;
										}
										break;
									}
									// Relative velocity of the attacker minus this enemy. A
									// positive product with the offset on either axis selects the
									// tight range.
									float	shSpeed = ground.HorizontalSpeed - hSpeed;
									float	svSpeed = ground.VerticalSpeed - vSpeed;
									float	multiX = shSpeed * distX;
									float	multiY = svSpeed * distY;
									bool	check = false;
									if (multiX > 0 || multiY > 0) {	// 敵の方に移動してくる
										// A squared distance below 500 is a radius of about 22.4.
										// For example, distX 20 and distY 10 give exactly 500, so
										// no guard here.
										if (distX * distX + distY * distY < 500) {
											check = true;
										}
									} else {
										// The wider range is a radius of 40. When one relative
										// speed component is within 0.01 of zero, the other axis
										// offset must also be under 30.
										if (distX * distX + distY * distY < 1600) {
											if (L2Math.about(shSpeed, 0, 0.01f)) {
												if (distX<30 && distX>-30) {
													check = true;
												}
											} else if (L2Math.about(svSpeed, 0, 0.01f)) {
												if (distY<30 && distY>-30) {
													check = true;
												}
											} else {
												check = true;
											}
										}
									}
									if (check) {
										fz = 2;	// ガード
										// Stops at the first hit that qualifies; groundFirst plays
										// the guard on its next run.
										break;
									}
								}
							}
						}
#endregion
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The sprite starts with ADD blending and animation inactive; resetActionCharacter activates
	/// it.
	/// </summary>
	public override void groundInit () {
		width = 16;
		height = 50;
		gravity = 0.25f;
		
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive(false);
		// Only left-side names are looked up, so the right-side animations must sit at index+1 in
		// the data.
		backId = mainSS.getAnimeIndexNo("backL");
		dashLId = mainSS.getAnimeIndexNo("dashL");
		dashRId = mainSS.getAnimeIndexNo("dashR");
		dkickBId = mainSS.getAnimeIndexNo("dkickBL");
		dkickBTId = mainSS.getAnimeIndexNo("dkickBTL");
		dkickFLId = mainSS.getAnimeIndexNo("dkickFL");
		dkickFRId = mainSS.getAnimeIndexNo("dkickFR");
		dkickFPLId = mainSS.getAnimeIndexNo("dkickFLP");
		dkickFPRId = mainSS.getAnimeIndexNo("dkickFRP");
		downId = mainSS.getAnimeIndexNo("downL");
		guardId = mainSS.getAnimeIndexNo("guardL");
		hikickId = mainSS.getAnimeIndexNo("hikickL");
		jumpLId = mainSS.getAnimeIndexNo("jumpL");
		jumpRId = mainSS.getAnimeIndexNo("jumpR");
		punchId = mainSS.getAnimeIndexNo("punchL");
		turnLId = mainSS.getAnimeIndexNo("turnL");
		turnRId = mainSS.getAnimeIndexNo("turnR");
		waitId = mainSS.getAnimeIndexNo("waitL");
		pl = sys.getPlayer();
		
		headParts = mainSS.getParts("head");
		
		// This lets resetActionCharacter's nowHp > 0 check pass on a reset that is not total.
		nowHp = 1;	// Sekhmet絡み対策
	}
	
	/// <summary>
	/// Returns false when the base reset fails, and resetActionCharacter then removes the task.
	/// </summary>
	protected override bool resetParameter() {
		if (base.resetParameter()) {
			weaponAttackPower = getLevelModValue(baseKnucklePower, hardestKnucklePower);
			return	true;
		}
		return false;
	}
	
	/// <summary>
	/// A total reset revives the enemy. A surviving one restarts the drop-in above the view top,
	/// and one that is dead or whose reset fails is removed with taskOut.
	/// </summary>
	public override void resetActionCharacter(bool total_reset) {
		if (total_reset) {
			nowHp = 1;	// Sekhmet絡み対策
		}
		if (nowHp > 0) {
			if (resetParameter()) {
				mainSS.setColor(1f, 0f, 0f, 0f);
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				mainSS.setAnimeActive(true);
				hardMode = nowGameLevel >= hardModeLevel;
				gravity = 0.25f;
				actionPosition.y = myView.LimitTop - 20;
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					mainSS.setAnime(jumpLId+3, 1, 0, Speed);
					break;
					
				case ObjectDirection.RIGHT:
					mainSS.setAnime(jumpRId+3, 1, 0, Speed);
					break;
				}
				waitCount = Mathf.RoundToInt(10/Speed);
				moveSpd = 2f * Speed;
				// Keeps the current facing when the first startWait applies nextDir.
				nextDir = MoveDirection;
				fz = 0;
				locMode = LocationMode.THREWFALL;
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}
	
	public override void Final () {
		// Releases the color blend before dropping the container reference, then lets the base
		// class finish.
		mainSS.destroyColorBlend();
		mainSS = null;
		headParts = null;
		base.Final ();
	}
}
