/*
 * Runs a hovering, fire-breathing boss drawn with two sprite layers, a main body and a back part
 * joined at the tail. groundInit sets both layers up once. resetActionCharacter arms a fight by
 * moving the body below its start height and entering state 100. groundFirst then runs the fz
 * state machine each frame: rise to the start height, hover while facing the player, turn, and
 * breathe one aimed fireball per attack, while toggling two magma flags in turn.
 * ActionCharacterBack lets only fire main-weapon hits do damage, then calls groundBack, which
 * moves fz to the death state once hit points reach zero.
 */
using UnityEngine;
using L2Base;
using L2Hit;
using L2MobTask;


public class Vidofnir : GroundCharacter
{
	public GameObject fireballPrefab = null;

	public int baseFireBallPower = 7;
	/// <summary>
	/// Each hardest value is passed with its base value to getLevelModValue in resetParameter; the
	/// results land in firePow, fireSpd, fireInterval and magmaInterval.
	/// </summary>
	public int hardestFireBallPower = -1;

	public float baseFireBallSpeed = 1.0f;
	public float hardestFireBallSpeed = -1;

	public int baseFireIntervalFrame = 60;
	public int hardestFireIntervalFrame = -1;

	public int baseMagmaIntervalFrame = 60;
	public int hardestMagmaIntervalFrame = -1;

	/// <summary>
	/// Sheet and flag numbers handed to sys.setFlagData for the right and left magma; each switch
	/// in groundFirst sets one side to 1 and the other to 0.
	/// </summary>
	public int magmaRSheetNo = 1;
	public int magmaRFlagNo = 0;
	public int magmaLSheetNo = 1;
	public int magmaLFlagNo = 0;

	/// <summary>
	/// Joint parts found in groundInit: fireJoint is where fireballs spawn, and m2b and b2m are the
	/// tail joints of the main and back layers that keep the back layer attached.
	/// </summary>
	GameObject fireJoint;
	GameObject m2b = null;
	GameObject b2m = null;

	SpriteStudioContainer mainSS = null;
	SpriteStudioContainer backSS = null;

	int firePow;
	float fireSpd;
	int magmaInterval;


	//ani
	int attackId = 0;
	/// <summary>
	/// Each id is the left-facing clip index; for any other facing the code plays the index one
	/// above it.
	/// </summary>
	int turnId = 0;
	int waitId = 0;
	int deadId = 0;

	/// <summary>
	/// Centre height of the hover bob, taken from the position at reset.
	/// </summary>
	float startY = 0;

	/// <summary>
	/// Phase of the hover sine in radians, kept between -PI and PI by vMove.
	/// </summary>
	float vRad = 0;

	/// <summary>
	/// Frames counted in state 0 toward the next attack, compared against fireInterval.
	/// </summary>
	int count = 0;
	int fireInterval = 0;

	/// <summary>
	/// Frames since the last magma switch, and which side lights next (0 left, otherwise right).
	/// </summary>
	int magmaCount;
	byte magmaLR;

	/// <summary>
	/// Both layers are updated before jointing so the tail joint positions are current; groundFirst
	/// calls this at the end of every frame.
	/// </summary>
	void fixAnimePosition()
	{
		mainSS.forceUpdate();
		backSS.forceUpdate();
		backSS.jointToOtherParts(b2m, m2b);
	}

	/// <summary>
	/// Guard tint: blue goes to full while the current alpha and red are kept, so damage and guard
	/// tints can show together.
	/// </summary>
	protected override void changeEnemyNoDamageColor()
	{
		float al = mainSS.alpha;
		float r = mainSS.red;

		mainSS.setColor(al, r, 0, 1);
		backSS.setColor(al, r, 0, 1);
	}

	/// <summary>
	/// Damage tint: red goes to full and blue is kept; skipped once hit points are gone so the
	/// black death colouring set in state 1024 stays.
	/// </summary>
	protected override void changeEnemyDamageColor()
	{
		if(nowHp<1)
		{
			return;
		}
		float al = mainSS.alpha;
		float b = mainSS.blue;

		mainSS.setColor(al, 1, 0, b);
		backSS.setColor(al, 1, 0, b);
	}

	/// <summary>
	/// Fades the red and blue tints toward zero by 0.08 per call, so a full tint clears in 13
	/// calls. Nothing is written once both are zero, or once fz has reached DeadSTANo.
	/// </summary>
	protected override void recoverEnemyDamageColor()
	{
		if (fz >= DeadSTANo) return;

		float al;
		float r, b;
		bool keep = false;

		al = mainSS.alpha;

		r = mainSS.red;
		if (r > 0.0f)
		{
			keep = true;
			r -= 0.08f;
			if (r < 0.0f)
			{
				r = 0.0f;
			}
		}
		else
		{
			r = 0.0f;
		}

		b = mainSS.blue;
		if (b > 0.0f)
		{
			keep = true;
			b -= 0.08f;
			if (b < 0.0f)
			{
				b = 0.0f;
			}
		}
		else
		{
			b = 0.0f;
		}

		if (keep)
		{
			mainSS.setColor(al, r, 0, b);
			backSS.setColor(al, r, 0, b);
		}
	}
	
	/// <summary>
	/// Death fade: alpha drops 0.016 per call, about 63 calls from full, while red and green shrink
	/// and green is passed for blue too. When alpha goes below zero the task leaves and fz
	/// advances.
	/// </summary>
	protected override void enemyDownColorChange()
	{
		float f;
		float al;
		float g;
		al = mainSS.alpha;

		al -= 0.016f;

		if (al < 0.0f)
		{
			taskOut();
			fz++;
		}
		else
		{
			f = mainSS.red;
			g = mainSS.green;
			f -= 0.002f;
			g -= 0.02f;

			mainSS.setColor(al, f, g, g);
			backSS.setColor(al, f, g, g);
		}
	}

	/// <summary>
	/// One degree per call, so a full bob lasts 360 frames and y swings up to 30 units either side
	/// of startY.
	/// </summary>
	void vMove()
	{
		vRad -= (float)(Mathf.PI / 180.0f);
		if (vRad < -Mathf.PI)
		{
			vRad += (float)(Mathf.PI*2.0f);
		}

		actionPosition.y = startY + (30.0f * Mathf.Sin(vRad));
	}

	public override bool groundFirst()
	{
		// Magma toggles only in states below 100, so not during the entry rise or death.
		if (fz < 100)
		{
			magmaCount++;
			// The switch fires when the counter exceeds the interval, e.g. an interval of 60
			// switches every 61 frames.
			if (magmaCount > magmaInterval)
			{
				switch (magmaLR)
				{
					case 0:
						sys.setFlagData(magmaLSheetNo, magmaLFlagNo, 1);
						sys.setFlagData(magmaRSheetNo, magmaRFlagNo, 0);
						break;
					default:
						sys.setFlagData(magmaRSheetNo, magmaRFlagNo, 1);
						sys.setFlagData(magmaLSheetNo, magmaLFlagNo, 0);
						break;
				}
				magmaCount = 0;
				// XOR alternates between 0 and 1 for the next switch.
				magmaLR = (byte)(magmaLR ^ 1);
			}
		}

		switch (fz)
		{
			case 100:
				// Entry state: reset put the body at LimitBottom-100; once y exceeds startY it
				// snaps to startY and all counters restart in state 0.
				if (actionPosition.y > startY)
				{
					vSpeed = 0;
					actionPosition.y = startY;
					fz = 0;

					count = 0;
					magmaCount = 0;
					magmaLR = 0;
				}
				break;
			case 0:
				{
					// Positive d1 means the player is to the right; a player behind the current
					// facing starts a turn, otherwise frames are counted toward an attack.
					float d1 = pl.getPlayerPositon().x - actionPosition.x;
					count++;

					switch (MoveDirection)
					{
						case ObjectDirection.LEFT:
							if (d1 > 0.0f)
							{
								fz = 1;
								mainSS.setAnime(turnId, 1, 0, Speed);
							}
							else
							{
								if (count > fireInterval)
								{
									mainSS.setAnime(attackId, 1, 0, Speed);
									fz = 2;
									count = 0;
								}
							}
							break;
						default:
							if (d1 < 0.0f)
							{
								fz = 1;
								mainSS.setAnime(turnId + 1, 1, 0, Speed);
							}
							else
							{
								if (count > fireInterval)
								{
									mainSS.setAnime(attackId + 1, 1, 0, Speed);
									fz = 2;
									count = 0;
								}
							}
							break;
					}
					vMove();
				}
				break;
			case 1:
				if (mainSS.AnimeEndFlag)
				{
					switch (MoveDirection)
					{
						case ObjectDirection.LEFT:
							MoveDirection = ObjectDirection.RIGHT;
							mainSS.setAnime(waitId + 1, 0, 0, Speed);
							// backSS is restarted at its current frame so the back part does not
							// jump while the body changes clip.
							backSS.setAnime(waitId + 1, 0, backSS.getCurrentFrameNo(), Speed);
							break;
						default:
							MoveDirection = ObjectDirection.LEFT;
							mainSS.setAnime(waitId, 0, 0, Speed);
							backSS.setAnime(waitId, 0, backSS.getCurrentFrameNo(), Speed);
							break;
					}

					fz = 0;
				}
				vMove();
				break;
			case 2:
				// The attack clip ending returns to state 0; before that, the first frame with
				// anime flag 0 set spawns the fireball.
				if (mainSS.AnimeEndFlag)
				{
					switch (MoveDirection)
					{
						case ObjectDirection.LEFT:
							mainSS.setAnime(waitId, 0, 0, Speed);
							break;
						default:
							mainSS.setAnime(waitId + 1, 0, 0, Speed);
							break;
					}
					fz = 0;
				}
				else if (mainSS.getAnimeFlag(0) != 0)
				{
					Vector3 tDummyShotPos = fireJoint.transform.position;
					Vector3 tPlayerPos = pl.getPlayerPositon();

					float firePosX = tPlayerPos.x - tDummyShotPos.x;
					// Aims 10 units above the player's position.
					float firePosY = (tPlayerPos.y + 10.0f) - tDummyShotPos.y;

					RatatoskFire tFireItem = Object.Instantiate(fireballPrefab, fireJoint.transform.position, Quaternion.identity).GetComponent<RatatoskFire>();

					playSE(46, 1, 1);

					// The horizontal offset is forced to the facing side so the shot never goes
					// backwards; e.g. facing LEFT with the player 50 units to the right, firePosX
					// becomes -50 and the angle is Atan2(firePosY, -50).
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT:
							if(firePosX > 0.0f)
							{
								firePosX *= -1.0f;
							}
							break;
						default:
							if(firePosX < 0.0f)
							{
								firePosX *= -1.0f;
							}
							break;
					}

					// State 3 only waits for the clip to end, so each attack spawns a single
					// fireball.
					fz=3;
					tFireItem.initTask();
					tFireItem.setBulletParameter(firePow, fireSpd, Mathf.Atan2(firePosY, firePosX));
				}
				vMove();
				break;
			case 3:
				if (mainSS.AnimeEndFlag)
				{
					switch (MoveDirection)
					{
						case ObjectDirection.LEFT:
							mainSS.setAnime(waitId, 0, 0, Speed);
							break;
						default:
							mainSS.setAnime(waitId + 1, 0, 0, Speed);
							break;
					}
					fz = 0;
				}
				vMove();
				break;
			case 1024:
				// Death entry runs once: fz moves to 1025, which does nothing here, after the
				// death clip, sound, black colour with DEC blend and taskDeadNoFlag are started.
				fz++;
				switch (MoveDirection)
				{
					case ObjectDirection.LEFT:
						mainSS.setAnime(deadId, 1, 0, 1);
						break;
					default:
						mainSS.setAnime(deadId + 1, 1, 0, 1);
						break;
				}
				playSE(167, 1, 0.8f);
				mainSS.setColor(1, 0, 0, 0);
				backSS.setColor(1, 0, 0, 0);
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				backSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				taskDeadNoFlag();
				break;
			case 1025:
				break;
			default:
				break;
		}
		fixAnimePosition();
		return true;
	}

	public override bool ActionCharacterBack()
	{
		AbstractEffectBase ae;
		GameObject eff;
		Vector2 pos;

		bool anYame = true;

		// All hit handling is skipped while any of the event bits 2, 4 or 8 is set.
		if ((eventActiveFlg & (2 | 4 | 8)) != 0)
		{//演出中の場合は処理しない
			return true;
		}

		// With the system stop flag set, hits still count but no tint changes are made.
		if (sys.checkSysFlag((SYSTEMFLAG)systemStopFlg) != 0)
		{
			anYame = false;
		}

		backHit = false;

		// Alternates between the two weightCount slots and clears the one now in use.
		recordWeightTarget ^= 1;
		weightCount[recordWeightTarget] = 0;

		if (nowHp > 0)
		{
			if (pressDeath)
			{
				// A press death plays its effect and goes straight to groundBack, skipping hit
				// processing.
				pressDeathEffect();
				return groundBack();
			}
			if (totalDmg > 0)
			{
				int dmgCalcMax;
				totalDmg = 0;

				// Reclassifies each DAMAGE hit: a non-fire hit becomes SHIELD, a fire hit without
				// the MAIN_WEAPON bit becomes EL_GUARD, and only fire main-weapon hits add to
				// totalDmg; the reclassified hits add to totalShield instead.
				dmgCalcMax = hitResCount;

				for(int u=0;u<dmgCalcMax;u++)
				{
					HitResponseType htype = hitElmList[u];
					HITRET hret = hitresList[u];
					switch (htype)
					{
						case HitResponseType.DAMAGE:
							if((HITELEMENT.ATK_FIRE & hret.element)==0)
							{
								totalShield+=hret.dmg;
								hitElmList[u] = HitResponseType.SHIELD;
							}
							else
							{
								if ((HITELEMENT.MAIN_WEAPON & hret.element) != 0)
								{
									totalDmg += hret.dmg;
								}
								else
								{
									totalShield += hret.dmg;
									hitElmList[u] = HitResponseType.EL_GUARD;
								}
							}
							break;
					}
				}

				nowHp -= totalDmg;
				// Hit points clamp at zero; hit stop and tints apply only while the boss survives.
				if (nowHp < 1)
				{
					nowHp = 0;
				}
				else
				{
					if (anYame)
					{
						if (totalDmg > 0)
						{//ダメージがある
							changeEnemyDamageColor();
						}
						if (totalShield > 0)
						{//ガードがある
							changeEnemyNoDamageColor();
						}
					}
					setHitStop(HitStopFrames);
				}


			}
			else
			{
				recoverEnemyDamageColor();
			}

			GameObject xdummy_back;
			bool isCrash = true;

			// Picks an effect per hit: on a kill the first DAMAGE hit gets CrushEffect, other
			// DAMAGE hits get HitEffect, EL_GUARD gets ElementEffect plus the guard tint, GUARD
			// gets GuardEffect, and SHIELD and other types spawn nothing.
			for (int i = 0; i < hitResCount; i++)
			{

				Vector3 t;

				switch (hitElmList[i])
				{
					case HitResponseType.DAMAGE:
						if (nowHp < 1)
						{
							if (isCrash)
							{
								xdummy_back = CrushEffect;
								isCrash = false; //一段目にクラッシュ
							}
							else
							{
								xdummy_back = HitEffect;
							}
						}
						else
						{
							xdummy_back = HitEffect;
						}
						break;
					case HitResponseType.EL_GUARD:
						xdummy_back = ElementEffect;
						if (anYame)
						{
							changeEnemyNoDamageColor();
						}
						break;
					case HitResponseType.GUARD:
						xdummy_back = GuardEffect;
						break;
					default:
						xdummy_back = null;
						break;
				}

				if (xdummy_back != null)
				{
					GameObject xdummy = hitresList[i].go;
					getHitPosition(ref hitresList[i].Opphit, ref hitresList[i].Myrect,out pos);
					t.x = pos.x;
					t.y = pos.y;
					// Effect z is 0.1 below the body's z, shifted by zDrawOffset when set.
					t.z = actionPosition.z - 0.1f;
					if (zDrawOffset != 0)
					{
						t.z += zDrawOffset;
					}
					eff = Instantiate(xdummy_back, t, Quaternion.identity);
					ae = eff.GetComponent<AbstractEffectBase>();
					if (ae != null)
					{
						// An effect right of the hit rect centre faces RIGHT, and if the boss
						// faces LEFT the hit counts as from behind, setting backHit; the left case
						// mirrors this.
						if (t.x > hitresList[i].Myrect.center.x)
						{
							if (MoveDirection == ObjectDirection.LEFT)
							{
								backHit = true;
							}
							ae.setEffectParameter(ObjectDirection.RIGHT, unstoppable, 0, 0);
						}
						else
						{
							if (MoveDirection == ObjectDirection.RIGHT)
							{
								backHit = true;
							}
							ae.setEffectParameter(ObjectDirection.LEFT, unstoppable, 0, 0);
						}
					}
				}
			}
		}
		return groundBack();


 	}
	
	
	public override bool groundBack()
	{
		// Only moves to deadSta while fz is still below it, so the death sequence is not
		// restarted.
		if (fz < deadSta)
		{
			if(nowHp<1)
			{
				fz = deadSta;
			}
		}
		return true;
	}

	public override void groundInit()
	{
		width = 32;
		height = 48;
		
		gravity = 0.125f;
		
		// Both layers start with additive blend and black colour, so no tint shows, and stay
		// inactive until resetActionCharacter.
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1.0f,0,0,0);
		mainSS.setAnimeActive(false);
		
		backSS = SSContainers[1];
		backSS.initSSData();
		backSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		backSS.setColor(1.0f, 0, 0, 0);
		backSS.setAnimeActive(false);
		
		// Only left-facing clip indices are looked up; the right-facing ones are used as these
		// plus one.
		attackId = mainSS.getAnimeIndexNo("attackL");
		deadId = mainSS.getAnimeIndexNo("deadL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		waitId = mainSS.getAnimeIndexNo("waitL");
		
		m2b = mainSS.getPartsJointObject("joint_tail");
		b2m = backSS.getPartsJointObject("joint_tail");
		fireJoint = mainSS.getPartsJointObject("joint_mouse");

		pl = sys.getPlayer();
		
		// The back layer is placed 3 units further along z than the body.
		Vector3 p = transform.position;
		p.z += 3.0f;
		backSS.MyObject.transform.position = p;
		
		nowHp = 1;
	}

	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			// Level-scaled values are resolved only when the base reset succeeds; a false result
			// makes resetActionCharacter remove the task.
			firePow = getLevelModValue(baseFireBallPower, hardestFireBallPower);
			fireSpd = getLevelModValue(baseFireBallSpeed, hardestFireBallSpeed);

			magmaInterval = getLevelModValue(baseMagmaIntervalFrame, hardestMagmaIntervalFrame);
			fireInterval = getLevelModValue(baseFireIntervalFrame, hardestFireIntervalFrame);

			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset)
		{
			nowHp = 1;
		}

		if (nowHp > 0)
		{
			if (resetParameter())
			{
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				mainSS.setColor(1.0f, 0, 0, 0);
				mainSS.setAnimeActive(true);
				
				backSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				backSS.setColor(1.0f, 0, 0, 0);
				backSS.setAnimeActive(true);

				switch (MoveDirection)
				{
					case ObjectDirection.LEFT:
						mainSS.setAnime(waitId, 0, 0, Speed);
						backSS.setAnime(waitId, 0, 0, Speed);
						break;
					default:
						mainSS.setAnime(waitId + 1, 0, 0, Speed);
						backSS.setAnime(waitId + 1, 0, 0, Speed);
						break;
				}

				// startY keeps the placed height as the hover centre; the body then moves to
				// LimitBottom-100, and state 100 waits for it to pass startY.
				startY = actionPosition.y;
				fz = 100;

				vRad = 0.0f;
				hSpeed = 0.0f;
				vSpeed = 2;
				actionPosition.y = myView.LimitBottom - 100;

				preLocMode = locMode = LocationMode.BOSS;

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

	public override void Final()
	{
		// Drops the cached container and joint references before the base cleanup.
		mainSS.destroyColorBlend();
		mainSS = null;
		m2b = null;
		b2m = null;
		fireJoint = null;
		base.Final();
	}

}
