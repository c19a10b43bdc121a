/*
 * Drives an enemy that rides a separate BabaYagaIce object and fights on foot after being knocked
 * off. groundInit spawns the ice from icePrefab and links the two objects, and
 * resetActionCharacter passes level-scaled hp, power and speed to it. While riding, the rider
 * stays in AIR mode, is kept above the ice by adjustBabaYaga and pushes it each frame with
 * addIceSpeed. The ice calls back through callFloorEdge to make the rider turn and through
 * callIceCrash when it shatters. groundBack records a hit in exAction, and groundFirst acts on it
 * on the next frame before running the fz state machine for the current locMode.
 */
using UnityEngine;

using L2Base;
using L2MobTask;

public class BabaYaga : GroundCharacter
{
	// プレファブ
	public GameObject icePrefab = null;

	public int baseRunPower;	// 攻撃開始時攻撃力
	public int hardestRunPower;	// 攻撃開始時攻撃力

	/// <summary>
	/// resetParameter turns each base/hardest pair into one value with getLevelModValue, and the
	/// ice receives those values as its hp, speed and power.
	/// </summary>
	public int baseIceHp;
	public int hardestIceHp;
	public float baseIceSpeed;
	public float hardestIceSpeed;
	public int baseIcePower;
	public int hardestIcePower;
	
	/*-------*/
	// SpriteStudio
	private SpriteStudioContainer mainSS = null;

	/// <summary>
	/// Frame counter for lying down on the ground. Only groundInit and resetActionCharacter clear
	/// it, and groundFirst compares it with waitFrame.
	/// </summary>
	private int actCnt;

	/// <summary>
	/// Each id is the left-facing clip, and the right-facing clip is used as id+1. The animation
	/// data must list every right clip directly after its left clip.
	/// </summary>
	private int damageId;
	private int walkId;
	private int turnId;
	private int deadId;
	private int downId;
	private int runId;
	private int runTurnId;
	private int slipId;
	private int upId;
	
	/// <summary>
	/// These hold the level-scaled ice values. iceAddSpd is 4% of iceSpeed and is added to the
	/// ice's speed on every riding frame.
	/// </summary>
	private int icePow;
	private float iceSpeed;
	private int iceHp;
	private float iceAddSpd;
	
	private float runSpeed;
	
	/// <summary>
	/// Number of frames spent lying down before the get-up clip starts. It is set to 60 on reset.
	/// </summary>
	private int waitFrame;
	
	/// <summary>
	/// Created once in groundInit and reused across resets. Every call to the ice goes through this
	/// reference.
	/// </summary>
	private BabaYagaIce iceObj = null;
	
	/*-------*/
	private int exAction;
	
	/*-------*/
	/* 初期化   */
	/*-------*/
	// 地上
	public override void groundInit()
	{
		gravity = 0.25f;
		
		fz = 0;
		actCnt = 0;
		
		width = 12.0f;
		height = 18.0f;
		
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
		
		damageId = mainSS.getAnimeIndexNo("damageL");
		walkId = mainSS.getAnimeIndexNo("walkL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		deadId = mainSS.getAnimeIndexNo("deadL");
		downId = mainSS.getAnimeIndexNo("downL");
		runId = mainSS.getAnimeIndexNo("runL");
		runTurnId = mainSS.getAnimeIndexNo("runTurnL");
		slipId = mainSS.getAnimeIndexNo("slipL");
		upId = mainSS.getAnimeIndexNo("upL");

		// The ice is spawned at the rider's position. It must receive its rider before
		// setIceParameter runs, because that method calls back into adjustBabaYaga.
		GameObject item = (GameObject)Instantiate( icePrefab,  transform.position, Quaternion.identity );
		iceObj = item.GetComponent<BabaYagaIce>();
		iceObj.setBabaYaga(this);
		iceObj.initTask(6);
		
		// Starts with one hit point. groundBack treats nowHp below 1 after a hit as death.
		nowHp = 1;
		// The spawn point is kept so that each reset puts the rider back where it began.
		startPosition = actionPosition;
	} // groundInit()

	/*-------*/
	// パラメータ設定
	protected override bool resetParameter()
	{
		// The ice values are recomputed only when the base reset succeeds. A false result makes
		// resetActionCharacter remove the task.
		if(base.resetParameter() == true)
		{
			icePow = getLevelModValue(baseIcePower, hardestIcePower);
			iceHp = getLevelModValue(baseIceHp, hardestIceHp);
			iceSpeed = getLevelModValue(baseIceSpeed, hardestIceSpeed);
			return true;
			
		}

		return false;
	} // resetParameter()

	/*-------*/
	public void callIceCrash()
	{
		// Only a rider still on the ice (AIR mode) is thrown off. Once it is falling or on the
		// ground, a crash has no effect on it.
		if(locMode == LocationMode.AIR)
		{
			damageAction();
		}
	} // callIceCrash()

	/*-------*/
	public void callFloorEdge()
	{
		// The ice calls this when its edge check finds an edge ahead. The turn clip runs with fz
		// 1, and groundFirst flips the direction when the clip ends.
		startTurnOnIce();
	} // callFloorEdge()

	/*-------*/
	// ダメージ状態
	private void damageAction()
	{
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
				mainSS.setAnime(damageId,1, 0, Speed);
				hSpeed = -0.3f;
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(damageId+1,1, 0, Speed);
				hSpeed = 0.3f;
				break;
			default:
				break;
		}
		
		// The ice enters its drop state (fz 1) only if it is alive and still in fz 0; otherwise
		// this call does nothing.
		iceObj.callBabaYagaDrop();
		// When totalDmg is below 1, as when callIceCrash is the cause, the rider keeps 75% of the
		// ice's speed instead of the 0.3 drift. For example, ice at -2.0 gives hSpeed -1.5.
		if(totalDmg < 1)
		{
			hSpeed = iceObj.getIceSpeed() * 0.75f;
		}
		// Clearing exAction stops groundFirst from repeating the throw-off on the next frame.
		exAction = 0;
		
		vSpeed = 0.0f;
		// FALL sends later frames to the default branch of groundFirst, and the later landing
		// enters the down state.
		locMode = LocationMode.FALL;
	} // damageAction()
  
	/*-------*/
	// アクション位置調整
	public void adjustBabaYaga()
	{
		// Places the rider 8 units above the ice's action position and draws it slightly in front.
		// The ice calls this on every ridden frame so the two move together.
		Vector3 iceActionPos = iceObj.getActionPosition();
		actionPosition.x = iceActionPos.x;
		actionPosition.y = iceActionPos.y + 8.0f;
		actionPosition.z = iceActionPos.z;
		zDrawOffset = -0.2f;
	} // adjustBabaYaga()

	//リセット
	public override void resetActionCharacter(bool total_reset)
	{
		// A total reset revives the rider. Without one, a rider whose nowHp is 0 is simply
		// removed.
		if(total_reset == true)
		{
			nowHp = 1;
		}
		
		if(nowHp > 0)
		{
			if(resetParameter() == true)
			{
				hSpeed = 0.0f;
				vSpeed = 0.0f;
				
				actCnt = 0;
				exAction = 0;
				
				actionPosition = startPosition;
				
				// This must come after resetParameter, which fills iceHp, icePow and iceSpeed. The
				// ice resets itself here and calls adjustBabaYaga.
				iceObj.setIceParameter(iceHp, icePow, iceSpeed);
				
				// For example, iceSpeed 2.0 gives 0.08 per frame, so from rest the ice reaches its
				// cap of 2.0 after 25 frames.
				iceAddSpd = iceSpeed * 0.04f;
				
				runSpeed = 1.0f * Speed;
				
				adjustBabaYaga();
				
				MoveDirection = InitDirection;
				
				fz = 0;
				waitFrame = 60;
				
				// Both modes start as AIR, the riding state, so the first groundFirst does not
				// treat this as a landing.
				preLocMode = locMode = LocationMode.AIR;
				
				mainSS.setAnimeActive(true);
				mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
				
				// This enters fz 0, in which groundFirst pushes the ice on every frame.
				startWalkOnIce();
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
	} // resetActionCharacter()
	
	/*-------*/

	private void startWalkOnIce()
	{
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
				mainSS.setAnime(walkId,1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(walkId+1,1, 0, Speed);
				break;
			default:
				break;
		}
		fz = 0;
	} // startWalkOnIce()
	
	/*-------*/
	
	private void walkAction()
	{
		// Clips are swapped only when the current one has finished. The slip clip is chosen once
		// this object's hSpeed has reached iceSpeed in the facing direction.
		if(mainSS.AnimeEndFlag == true)
		{
			switch(MoveDirection)
			{
				case ObjectDirection.LEFT:
					if(hSpeed <= -iceSpeed)
					{
						mainSS.setAnime(slipId,0, 0, Speed);
					}
					else
					{
						mainSS.setAnime(walkId,1, 0, Speed);
					}
					break;
				case ObjectDirection.RIGHT:
					if(hSpeed >= iceSpeed)
					{
						mainSS.setAnime(slipId+1,0, 0, Speed);
					}
					else
					{
						mainSS.setAnime(walkId+1,1, 0, Speed);
					}
					break;
				default:
					break;
			}
		}
	} // walkAction()
	
	/*-------*/
	
	private void startTurnOnIce()
	{
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
				mainSS.setAnime(turnId,1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(turnId+1,1, 0, Speed);
				break;
			default:
				break;
		}
		// fz 1 is the turn on the ice, and no push is applied until the turn ends.
		fz = 1;
	} // startTurnOnIce()
	
	/*-------*/
	
	private void startRun()
	{
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
				mainSS.setAnime(runId,0, 0, Speed);
				// The run speed is applied at once, with no acceleration.
				hSpeed = -runSpeed;
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(runId+1,0, 0, Speed);
				hSpeed = runSpeed;
				break;
			default:
				break;
		}
		fz = 0;
	} // startRun()
	
	/*-------*/
	
	private void startTurnOnGround()
	{
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
				mainSS.setAnime(runTurnId,1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(runTurnId+1,1, 0, Speed);
				break;
			default:
				break;
		}
		hSpeed = 0.0f;
		fz = 1;
	} // startTurnOnGround()
	
	/* 挙動処理 */
	
	// 地上
	public override bool groundFirst()
	{
		// Reactions queued by groundBack are handled before movement. Case 1 goes on to the
		// movement switch in the same frame, while cases 2 and 3 return early.
		switch(exAction)
		{
			case 1:
				// 空中からのアイスクラッシュ復帰
				damageAction();
				iceObj.callBabaYagaDrop();
				break;
			case 2:
				// アイスクラッシュからの破裂
				iceObj.callBabaYagaOut();
				// Setting nowHp to 0 stops a later resetActionCharacter without a total reset from
				// reviving the rider.
				nowHp = 0;
				switch(MoveDirection)
				{
					case ObjectDirection.LEFT:
						mainSS.setAnime(deadId,1);
						break;
					case ObjectDirection.RIGHT:
						mainSS.setAnime(deadId+1,1);
						break;
					default:
						break;
				}
				taskDead();
				changeEnemyDamageColor();
				
				// With exAction at 3, every later frame returns at once.
				exAction++;
				return true;
			case 3:
				// 棺桶を出し切ったら消えるまで待つ
				return true;
			default:
				break;
		}

		switch(locMode)
		{
			case LocationMode.AIR:
				// In fz 0 the rider walks on the ice and pushes it in the facing direction. In fz
				// 1 the turn clip plays, then the direction flips and walking resumes.
				switch(fz)
				{
					case 0:
						switch(MoveDirection)
						{
							case ObjectDirection.LEFT:
								iceObj.addIceSpeed(-iceAddSpd);
								break;
							case ObjectDirection.RIGHT:
								iceObj.addIceSpeed(iceAddSpd);
								break;
							default:
								break;
						}
						
						walkAction();
						break;
					case 1:
						if(mainSS.AnimeEndFlag == true)
						{
							switch(MoveDirection)
							{
								case ObjectDirection.LEFT:
									MoveDirection = ObjectDirection.RIGHT;
									break;
								case ObjectDirection.RIGHT:
									MoveDirection = ObjectDirection.LEFT;
									break;
								default:
									break;
							}
							
							startWalkOnIce();
						}
						break;
					default:
						break;
				}
				break;
			case LocationMode.GROUND:
				// A preLocMode other than GROUND marks the landing frame, which switches to the
				// down state.
				switch(preLocMode)
				{
					case LocationMode.GROUND:
						// On foot, fz 0 is running, 1 is turning, 2 is lying down and 3 is getting
						// up.
						switch(fz)
						{
							case 0:
								switch(MoveDirection)
								{
									case ObjectDirection.LEFT:
										// Moving left checks bit 8 of both limitFlg and
										// collHitFlag. The limit case also shifts x by hOver
										// before turning.
										if((limitFlg & 8) != 0)// 突き当り
										{
											actionPosition.x += hOver;
											hSpeed = 0.0f;
											mainSS.setAnime(runTurnId, 1, 0, Speed);
											fz = 1;
										}
										else if((collHitFlag & 8) != 0)
										{
											hSpeed = 0.0f;
											mainSS.setAnime(runTurnId, 1, 0, Speed);
											fz = 1;
										}
										break;
									case ObjectDirection.RIGHT:
										// Moving right checks bit 2 of limitFlg but bit 4 of
										// collHitFlag.
										if((limitFlg & 2) != 0)// 突き当り
										{
											actionPosition.x += hOver;
											hSpeed = 0.0f;
											mainSS.setAnime(runTurnId+1, 1, 0, Speed);
											fz = 1;
										}
										else if((collHitFlag & 4) != 0)
										{
											hSpeed = 0.0f;
											mainSS.setAnime(runTurnId+1, 1, 0, Speed);
											fz = 1;
										}
										break;
									default:
										break;
								}
								break;
							case 1:
								if(mainSS.AnimeEndFlag == true)
								{
									switch(MoveDirection)
									{
										case ObjectDirection.LEFT:
											MoveDirection = ObjectDirection.RIGHT;
											break;
										case ObjectDirection.RIGHT:
											MoveDirection = ObjectDirection.LEFT;
											break;
										default:
											break;
									}
									startRun();
								}
								break;
							case 2:
								actCnt ++;
								// actCnt is compared after it is incremented, so with waitFrame 60
								// the up clip starts on the 61st counted frame. Landing does not
								// clear actCnt, so only the first down after a reset waits the
								// full time.
								if(actCnt > waitFrame)
								{
									fz = 3;
									switch(MoveDirection)
									{
										case ObjectDirection.LEFT:
											mainSS.setAnime(upId, 1, 0, Speed);
											break;
										case ObjectDirection.RIGHT:
											mainSS.setAnime(upId+1, 1, 0, Speed);
											break;
										default:
											break;
									}
								}
								break;
							case 3:
								if(mainSS.AnimeEndFlag == true)
								{
									startRun();
								}
								break;
							default:
								break;
						}
						break;
					default:
						// Landing stops all motion and plays the down clip, and fz 2 then counts
						// toward waitFrame.
						fz = 2;
						switch(MoveDirection)
						{
							case ObjectDirection.LEFT:
								mainSS.setAnime(downId,1, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								mainSS.setAnime(downId+1,1, 0, Speed);
								break;
							default:
								break;
						}
						hSpeed = 0.0f;
						vSpeed = 0.0f;
						break;
				}
				break;
			default:
				// While falling, limitFlg bit 4 together with vOver greater than the body height
				// removes the task. Otherwise x is clamped between the view limits.
				if((limitFlg & 4) != 0)// 突き当り
				{
					if(vOver > height)
					{
						taskOut();
					}
				}
				else if(actionPosition.x < myView.LimitLeft)
				{
					actionPosition.x = myView.LimitLeft;
				}
				else if(actionPosition.x > myView.LimitRight)
				{
					actionPosition.x = myView.LimitRight;
				}
				break;
		}

		return true;
	} // groundFirst()

	// 地上
	public override bool groundBack()
	{
		// ヒットした場合
		if(somethingHit == true && totalDmg > 0)
		{
			// A hit that leaves nowHp below 1 queues death (2), and a non-fatal hit while riding
			// queues the throw-off (1). A non-fatal hit on foot queues nothing.
			if(nowHp < 1)	// 氷小人死亡
			{
				exAction = 2;
			}
			else if(locMode == LocationMode.AIR)	//  アイスクラッシュ
			{
				exAction = 1;
			}
		}
			
		return true;
	} // groundBack()
	
} // BabaYaga
