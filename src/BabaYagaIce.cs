/*
 * Implements the ice block that BabaYaga rides. The rider pushes it through addIceSpeed, it slides
 * with its speed capped at slipSpeed, and it reports edges and its own shattering back through
 * callFloorEdge and callIceCrash. fz holds its state: 0 while driven by the rider, 1 after being
 * dropped, 2 when stopped or coasting down, and the dead state once hp runs out. checkFloorGR
 * records the floor type whenever ground is found, and floorAction uses it to stop the block on
 * normal or snow floors. Landing after a fall, or hitting a wall at speed after being dropped,
 * shatters it.
 */
using UnityEngine;

using L2Base;
using L2MobTask;

public class BabaYagaIce : GroundCharacter
{
	/*-------*/
	// SpriteStudio
	private SpriteStudioContainer mainSS = null;

	private int actCnt;
	
	private int attackId;
	private int waitId;
	private int breakId;

	/// <summary>
	/// setBabaYaga sets this before setIceParameter runs, which matters because setIceParameter
	/// calls rider.adjustBabaYaga.
	/// </summary>
	private BabaYaga rider;	
	
	/// <summary>
	/// True while the block moves. addIceSpeed uses it so the attack and wait clips restart only on
	/// a change between moving and stopped.
	/// </summary>
	private bool attackMode;
		
	/// <summary>
	/// checkFloorGR refreshes this whenever it finds ground, and floorAction reads it.
	/// </summary>
	private byte floorMode;	// 0:normal 1:bridge 2:ice floor 3:snow floor

	/// <summary>
	/// slipSpeed caps the speed the rider can push the block to and sets the coast-down rate in fz
	/// 2.
	/// </summary>
	private float slipSpeed;
	private float attackSpeed;
		
	/*-------*/
	/* 初期化   */
	/*-------*/
	// 地上
	public override void groundInit()
	{
		gravity = 0.25f;
		
		fz = 0;
		actCnt = 0;
		attackMode = false;
		
		width = 16.0f;
		height = 8.0f;
		
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
		
		attackId = mainSS.getAnimeIndexNo("attack");
		waitId = mainSS.getAnimeIndexNo("wait");
		breakId = mainSS.getAnimeIndexNo("break");
		
		// Starts facing left. addIceSpeed then sets the direction from the sign of each push.
		MoveDirection = ObjectDirection.LEFT;
	} // groundInit()
	
	/*-------*/
	// パラメータ設定
	public void setIceParameter(int hp, int pow, float spd)
	{
		// Nothing is applied unless the base reset succeeds. Body and weapon power both take pow.
		if(resetParameter() == true)
		{
			eventActiveFlg = 0;
			nowHp = hp;
			bodyAttackPower = weaponAttackPower = pow;
			Speed = 1.0f;
			
			slipSpeed = spd;
			attackSpeed = slipSpeed * 2.0f;
			
			// groundReset runs before rider.adjustBabaYaga, so the rider is placed using the ice
			// state that follows the reset.
			groundReset();

			rider.adjustBabaYaga();

			mainSS.setAnimeActive(true);
			mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
			
			mainSS.setAnime(waitId, 0);
			attackMode = false;
			// The block starts at rest with both location modes set to GROUND, so the first frame
			// is not taken as a landing.
			preLocMode = locMode = LocationMode.GROUND;
		}
	} // setIceParameter()
	
	/*-------*/
	public void setBabaYaga(BabaYaga parent)
	{
		rider = parent;
	} // setBabaYaga()
	
	/*-------*/
	public void callBabaYagaOut()
	{
		// Only a living block still driven by the rider (fz 0) reacts. It keeps sliding with the
		// attack clip in fz 2, where it slows until it stops.
		if(nowHp > 0 && fz == 0)
		{
			mainSS.setAnime(attackId, 0);
			fz = 2;
		}
	} // callBabaYagaOut()

	public void callBabaYagaDrop()
	{
		// Same guard as callBabaYagaOut. In fz 1 the block keeps its current speed until a floor
		// or a wall changes it.
		if(nowHp > 0 && fz == 0)
		{
			mainSS.setAnime(attackId, 0);
			fz = 1;
		}
	} // callBabaYagaDrop()

	/*-------*/
	// 速度変化
	public void addIceSpeed(float xspd)
	{
		// The push is added, then the speed is clamped to slipSpeed in the push's direction. With
		// slipSpeed 2.0, hSpeed 1.95 plus a push of 0.08 gives 2.0. A zero push counts as
		// rightward.
		hSpeed += xspd;
		
		if(xspd < 0.0f)
		{
			MoveDirection = ObjectDirection.LEFT;
			if(hSpeed < -slipSpeed)
			{
				hSpeed = -slipSpeed;
			}
		}
		else
		{
			MoveDirection = ObjectDirection.RIGHT;
			if(hSpeed > slipSpeed)
			{
				hSpeed = slipSpeed;
			}
		}
		
		// A change between moving and stopped swaps the clip. A block that has stopped goes to fz
		// 2, and one that starts moving goes back to fz 0.
		if(hSpeed != 0.0f)
		{
			if(attackMode == false)
			{
				attackMode = true;
				mainSS.setAnime(attackId, 0);
				fz = 0;
			}
		}
		else
		{
			if(attackMode == true)
			{
				attackMode = false;
				mainSS.setAnime(waitId, 0);
    			fz = 2;
			}
		}
	} // addIceSpeed()
	
	//リセット
	protected override bool resetParameter()
	{
		if(base.resetParameter() == true)
		{
			return true;
		}

		return false;
	} // resetParameter()
	
	//リセット
	public override void resetActionCharacter(bool total_reset)
	{
	} // resetActionCharacter()
	
	/*-------*/
	/* 挙動処理 */
	
	private void iceCrush()
	{
		// アイスクラッシュ
		mainSS.setAnime(breakId, 1);
		// Once the break clip has started, the task is marked dead and the rider is told; the
		// rider is thrown off only if it is still riding.
		taskDead();
		
		rider.callIceCrash();
			
	} // iceCrush()
	/*-------*/
	
	private bool checkEdge(ObjectDirection dir)
	{
		/*-------*/
		/* Rayによる端チェック   */
		Vector3 checkPos = actionPosition;
		// The probes start 8 units above the block's action position.
		checkPos.y += 8.0f;
		RaycastHit rayHit;
		// The look-ahead grows with Speed. At Speed 1.0, the value setIceParameter sets, it is 30
		// units.
		float rayDistance = Speed*30.0f;
			switch(dir)
			{
				case ObjectDirection.LEFT:    // Left move
					// Counts as an edge if the ray in direction 3 hits anything within the
					// look-ahead.
					if(L2Math.MyRayCast(ref checkPos, 3, out rayHit, rayDistance, true) == true)
					{ // 何かあり
						return true;
					}
					// From the look-ahead point, an edge is also found past the view limit, when
					// no floor lies within 10 units along direction 2, or when the floor is not
					// tagged IceFloor.
					checkPos.x -= rayDistance;
					if(checkPos.x < myView.LimitLeft)	// 壁
					{
						return true;
					}
					if(L2Math.MyRayCast(ref checkPos, 2, out rayHit, 10.0f, true) == true)
					{ // 床が無いと真っ逆さま
						if(rayHit.transform.tag != "IceFloor")
						{ // 氷以外の床は崩壊する
							return true;
						}
					}
					else
					{ // 床が無かった
						return true;
					} 
					break;
				case ObjectDirection.RIGHT:    // Right move
					// Mirrors the left case, using ray direction 1 and the right view limit.
					if(L2Math.MyRayCast(ref checkPos, 1, out rayHit, rayDistance, true) == true)
					{ // 何かあり
						return true;
					}
					checkPos.x += rayDistance;
					if(checkPos.x > myView.LimitRight)	// 壁
					{
						return true;
					}
					if(L2Math.MyRayCast(ref checkPos, 2, out rayHit, 10.0f, true) == true)
					{ // 床が無いと真っ逆さま
						if(rayHit.transform.tag != "IceFloor")
						{ // 氷以外の床は崩壊する
							return true;
						}
					}
					else
					{ // 床が無かった
						return true;
					} 
					break;
				default:
					break;
			}
		/*-------*/

		return false;
	} // checkEdge()
	
	/* ２層地面チェック */
	/* 地面に対する種類分けもする */
	protected override bool checkFloorGR(ref Vector3 basePos, float distance,out float result)
	{
		// Adds a side effect to the base floor check. On success, the tag of the hit object sets
		// floorMode, and any other tag counts as normal (0).
		if(base.checkFloorGR(ref basePos, distance, out result) == true)
		{
			if(lastRayHit.transform.tag == "Bridge")
			{ // 橋に乗っている
				floorMode = 1;
			}
			else if(lastRayHit.transform.tag == "SnowFloor")
			{ // 雪面に乗っている
				floorMode = 3;
			}
			else if(lastRayHit.transform.tag == "IceFloor")
			{ // 氷面に乗っている
				floorMode = 2;
			}
			else
			{ // 通常面に乗っている
				floorMode = 0;
			}
			
			return true;
		}

		return false;
	} // checkFloorGR()
	
	private void floorAction()
	{
		// Normal and snow floors stop the block and leave it in fz 2. Bridge (1) and ice (2) fall
		// to the default case and keep sliding.
		switch(floorMode)
		{
			case 0:// normal
			case 3:// snow floor
				hSpeed = 0.0f;
				fz = 2;
				mainSS.setAnime(waitId, 0);
				attackMode = false;
				break;
			default:// 2:ice floor
				break;
		}
	} // floorAction()
	
	// 地上
	public override bool groundFirst()
	{
		bool wallFlag = false;
		
		// Entering the dead state runs the crash once. fz is then moved past DeadSTANo so that
		// later frames return at once.
		if(fz == DeadSTANo)
		{
			iceCrush();
			changeEnemyDamageColor();
			fz ++;
			return true;
		}
		if(fz > DeadSTANo)
		{ // アイスクラッシュ
			return true;
		}
		
		switch(locMode)
		{
			case LocationMode.FALL:
				switch(preLocMode)
				{
					case LocationMode.GROUND:
						// On the first falling frame, 75% of the horizontal speed is kept.
						hSpeed *= 0.75f;
						break;
					default:
						// On later falling frames, an object flagged with collHitFlag bit 16
						// shatters the block, and any screen limit flag removes it.
						if((collHitFlag & 16) != 0)
						{ // アイスハウスに当たった
							iceCrush();
						}
						else if(limitFlg != 0)
						{ // 画面端に当たった
							taskOut();
						}
						else if(hSpeed < 0.0f)
						{ // 左向きに移動中
							if((limitFlg & 8) != 0 || (collHitFlag & 8) != 0)
							{ // 左に障害物あり
								iceCrush();
							}
						}
						else if(hSpeed > 0.0f)
						{ // 右向きに移動中
							if((limitFlg & 2) != 0 || (collHitFlag & 4) != 0)
							{ // 右に障害物あり
								iceCrush();
							}
						}
						break;
				}
				break;
			case LocationMode.GROUND:
				switch(preLocMode)
				{
					case LocationMode.GROUND:
						// Moving left on the ground: fz 0 is ridden, fz 1 is dropped, and fz 2 is
						// coasting.
						if(hSpeed < 0.0f)
						{ // 左向きに移動中
							switch(fz)
							{
								case 0:
									// At an edge the rider turns only if the block still faces
									// left, so the turn is triggered once. MoveDirection flips,
									// but hSpeed keeps its sign until the rider's pushes reverse
									// it.
									if(checkEdge(ObjectDirection.LEFT) == true)
									{ // 左の端を発見
										if(MoveDirection == ObjectDirection.LEFT)
										{ // 向きを変える
											rider.callFloorEdge();
											MoveDirection = ObjectDirection.RIGHT;
										}
									}
									
									floorAction();
									if((limitFlg & 8) != 0)
									{
										actionPosition.x += hOver;
									}
									// The rider follows the block after any hOver shift.
									rider.adjustBabaYaga();
									break;
								case 1:
									// When a dropped block hits a wall on its leading side, the
									// speed test below decides what happens instead of
									// floorAction.
									if((limitFlg & 8) != 0 || (collHitFlag & 8) != 0)
									{ // 左に障害物あり
										wallFlag = true;	// アイスクラッシュ確定
									}
									else
									{
										floorAction();
									}
									break;
								case 2:
									if((limitFlg & 8) != 0 || (collHitFlag & 8) != 0)
									{ // 左に障害物あり
										wallFlag = true;	// アイスクラッシュ確定
									}
									
									floorAction();
									// Coasting left decays by 0.1% of slipSpeed per frame. With
									// slipSpeed 2.0 that is 0.002, so -2.0 reaches -1.0 after 500
									// frames, when contact damage is removed, and 0 after 1000.
									hSpeed += slipSpeed * 0.001f;
		
									if(hSpeed > 0.0f)
									{ // エンジン止まった
										hSpeed = 0.0f;
									}
									else if(hSpeed > -1.0f)
									{ // 攻撃止める
										bodyAttackPower = weaponAttackPower = 0;
									}
									break;
								default:
									break;
							}
							if(wallFlag == true)
							{ // 壁に衝突後にジャンプパッドに引っかって再跳躍→またジャンプパッドに…
								// The wall shatters the block only at a speed above 1.0. At a
								// lower speed the block just stops in fz 2 with the wait clip.
								if(hSpeed < -1.0f)
								{ // 高速だったらアイスクラッシュ＆停止
									iceCrush();
								}
								else
								{ // 低速だったら、アタリ消し＆停止
									hSpeed = 0.0f;
									if(fz != 2)
									{
										fz = 2;
										mainSS.setAnime(waitId, 0);
									}
								}
							}
						} // if(hSpeed < 0.0f)
						else if(hSpeed > 0.0f)
						{ // 右向きに移動中
							switch(fz)
							{
								case 0:
									if(checkEdge(ObjectDirection.RIGHT) == true)
									{ // 右の端を発見
										if(MoveDirection == ObjectDirection.RIGHT)
										{ // 向きを変える
											rider.callFloorEdge();
											MoveDirection = ObjectDirection.LEFT;
										}
									}
									
									floorAction();
									if((limitFlg & 2) != 0)
									{
										actionPosition.x += hOver;
									}
									rider.adjustBabaYaga();
									break;
								case 1:
									if((limitFlg & 2) != 0 || (collHitFlag & 4) != 0)
									{ // 右に障害物あり
										wallFlag = true;	// アイスクラッシュ確定
									}
									else
									{
										floorAction();
									}
									break;
								case 2:
									if((limitFlg & 2) != 0 || (collHitFlag & 4) != 0)
									{ // 右に障害物あり
										wallFlag = true;	// アイスクラッシュ確定
									}
									
									floorAction();
									// Rightward coasting decays toward zero at the same rate.
									hSpeed -= slipSpeed * 0.001f;

									if(hSpeed < 0.0f)
									{ // エンジン止まった
										hSpeed = 0.0f;
									}
									else if(hSpeed < 1.0f)
									{ // 攻撃止める
										bodyAttackPower = weaponAttackPower =0;
									}
									break;
								default:
									break;
							}
							
							if(wallFlag == true)
							{ // 壁に衝突後にジャンプパッドに引っかって再跳躍→またジャンプパッドに…
								if(hSpeed > 1.0f)
								{ // 高速だったらアイスクラッシュ＆停止
									iceCrush();
								}
								else
								{ // 低速だったら、アタリ消し＆停止
									hSpeed = 0.0f;
									if(fz != 2)
									{
										fz = 2;
										mainSS.setAnime(waitId, 0);
									}
								}
							}
						}
						else
						{
							// At zero horizontal speed nothing is checked and the block stays
							// where it is.
							hSpeed = 0.0f;
							vSpeed = 0.0f;
						}
						break;
					default:
						// Any landing after a fall shatters the block.
						iceCrush();
						break;
				} // switch(preLocMode)
				break;
			default:
				break;
		}

		return true;
	} // groundFirst()

	// 地上
	public override bool groundBack()
	{
		// A hit that empties hp moves fz to deadSta, unless fz is already there or past it.
		// groundFirst's dead-state check then acts on it on a later frame.
		if(somethingHit == true && fz < deadSta && nowHp < 1)
		{ // アイスクラッシュ
			fz = deadSta;
		}
			
		return true;
	} // groundBack()
	
	/*-------*/

	public float getIceSpeed()
	{
		// Returns the block's signed horizontal speed, which the rider uses when it is thrown off.
		return hSpeed;
	}
} // BabaYagaIce
