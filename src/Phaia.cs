/*
 * Drives an enemy built from three linked objects: this body, a PhaiaBoa it moves with and a
 * PhaiaSoul whose hit points decide when the first dash starts. MoveCharacterHitCallBack records
 * each hit, and ActionCharacterBack turns the recorded hits into effects and soul damage. It then
 * calls groundBack, which reads that damage to move the fz state machine. groundFirst runs one
 * frame of fz, the vertical sway in virticalAction and the moon-projectile timer in moonSta. After
 * the boa dash the body waits alone and dashes across the screen, and it has extra moves once
 * nowGameLevel reaches hardModeDifficulty. resetActionCharacter must come after groundInit,
 * because it uses mainSS and the animation ids looked up there.
 */
using L2MobTask;
using UnityEngine;

public class Phaia : GroundCharacter
{
	/// <summary>
	/// Game level at or above which resetActionCharacter turns on hard mode: a shorter moon hold,
	/// close attacks with a cooldown in state 4, and moons during solo dashes.
	/// </summary>
	public int hardModeDifficulty;
	public PhaiaBoa boa;
	public PhaiaSoul soul;
	public GameObject moonPrefab;

	/// <summary>
	/// Sprite container 0, set up in groundInit; every body animation plays through it, and Final
	/// destroys its colour blend.
	/// </summary>
	SpriteStudioContainer mainSS;
	/// <summary>
	/// Moon spawned by moonSta 1 and held until moonShot releases it; hard-mode close attacks in
	/// state 4 wait while it is set.
	/// </summary>
	PhaiaMoon moon;

	/// <summary>
	/// Base animation indices looked up by name in groundInit; facing-dependent animations add 0
	/// for left and 1 for right, and each dash set uses offsets 0 to 2.
	/// </summary>
	int attackId;
	int dashSoloLId;
	int dashSoloRId;
	int dashStartLId;
	int dashStartRId;
	int dashGoLId;
	int dashGoRId;
	int waitId;
	int waitSoloId;
	int deadId;

	/// <summary>
	/// Level-scaled in resetParameter: dashPow goes to the boa, and moonPow and moonSpd go to each
	/// spawned moon.
	/// </summary>
	int dashPow;
	int moonPow;

	float moonSpd;
	float dashSpd;

	/// <summary>
	/// Moon timer: 0 idle with the counter cleared, 1 counting up to moonInterval and then
	/// spawning, 2 counting down moonShotInterval before firing.
	/// </summary>
	int moonSta;
	int moonCount;
	int moonShotInterval;
	int moonInterval;

	/// <summary>
	/// While set, defending hits count as damage and are forwarded to the soul; while clear they
	/// count only as guard.
	/// </summary>
	bool hasSoul;
	bool hardMode;

	/// <summary>
	/// Turn points 64 units inside the view top and bottom; the sway reverses once it passes them.
	/// </summary>
	float upLimit;
	float bottomLimit;

	/// <summary>
	/// Stop points for solo dashes, 80 units inside the view edges.
	/// </summary>
	float leftPos;
	float rightPos;

	/// <summary>
	/// Set to 2 and 4 times Speed in resetActionCharacter.
	/// </summary>
	float maxVSpd;
	float maxHSpd;

	/// <summary>
	/// Frames left before a hard-mode close attack may start again in state 4; reloaded from
	/// atkInterval.
	/// </summary>
	int turnCount;
	int count;

	int vmoveSta;/*	0 : 	up
					1 : 	down
					2 : -> 	stop
					3 : 	stop_up
					4 : 	stop_down*/

	int atkInterval;

	/// <summary>
	/// posOrFlg is set by groundBack when damage lands in state 4 or 5, and state 4 keeps asking
	/// the boa to dash until it accepts; soulRelease is set only when that dash starts.
	/// </summary>
	bool posOrFlg;
	bool soulRelease;


	/// <summary>
	/// Per-level tuning pairs passed to getLevelModValue in resetParameter.
	/// </summary>
	public int baseDashPower = 32;
	public int hardestDashPower = -1;

	public float baseDashSpeed = 3.0f;
	public float hardestDashSpeed = -1.0f;

	public int baseMoonPower = 16;
	public int hardestMoonPower = -1;

	public float baseMoonSpeed = 2.0f;
	public float hardestMoonSpeed = -1.0f;

	public int baseMoonIntervalFrame = 120;
	public int hardestMoonIntervalFrame = -1;


	/// <summary>
	/// Pauses or resumes the boa and soul together with the body.
	/// </summary>
	public override void stopTask(bool stop)
	{
		base.stopTask(stop);

		boa.boaStopTask(stop);
		soul.soulStopTask(stop);
	}


	public override void hideSpriteStudio()
	{
		base.hideSpriteStudio();

		boa.boaHideSpriteStudio();
		soul.soulHideSpriteStudio();
	}


	void virticalAction()
	{
		// Up and down accelerate by 6.4% of maxVSpd per frame; with Speed 1 maxVSpd is 2, so the
		// step is 0.128 and full speed is reached after 16 frames.
		switch(vmoveSta){
		case 0:/* act_up */
			if(vSpeed < maxVSpd){
				vSpeed += maxVSpd * 0.064f;
				if(vSpeed > maxVSpd){
					vSpeed = maxVSpd;
				}
			}
			if(actionPosition.y > upLimit){
				vmoveSta = 1;
			}
			break;
		case 1:/* act_down */
			if(vSpeed > -maxVSpd){
				vSpeed -= maxVSpd * 0.064f;
				if(vSpeed < -maxVSpd){
					vSpeed = -maxVSpd;
				}
			}
			if(actionPosition.y < bottomLimit){
				vmoveSta = 0;
			}
			break;
		// Braking uses 4.5% of maxVSpd per frame and ends in 3 if the body was rising or 4
		// otherwise, so later code can subtract 3 to resume the same direction.
		case 2:/* act_stop */
			if(vSpeed < 0.0f){
				vSpeed += maxVSpd * 0.045f;
				if(vSpeed > 0.0f){
					vSpeed = 0.0f;
					vmoveSta = 4;
				}
			}else if(vSpeed > 0.0f){
				vSpeed -= maxVSpd * 0.045f;
				if(vSpeed < 0.0f){
					vSpeed = 0.0f;
					vmoveSta = 3;
				}
			}else{
				vmoveSta = 4;
			}
			break;
		// States 3 and 4 leave vSpeed at the zero that state 2 set, until vmoveSta is changed
		// elsewhere.
		case 3:/* stop_up */
			break;
		case 4:/* stop_down */
			break;
		}
	}


	// -----------------------------------------------------
	//			Action
	// -----------------------------------------------------
	public override bool groundFirst()
	{
		switch(moonSta){
		case 0:/* none */
			moonCount = 0;
			break;
		case 1:/* count */
			moonCount ++;
			// With moonInterval 120 the moon appears on the 121st counting frame; a moon still
			// held is fired first, so only one is held.
			if(moonCount > moonInterval){
				if(moon != null){
					moon.moonShot();
					moon = null;
				}
				// The new moon starts at the body's position and takes moonPow, moonSpd and the
				// facing at spawn time.
				moon = Instantiate(moonPrefab, actionPosition, Quaternion.identity).GetComponent<PhaiaMoon>();
				moon.initTask();
				moon.setMoonParameter(this, moonPow, moonSpd, MoveDirection);
				moonSta ++;
				moonCount = moonShotInterval;
			}
			break;
		case 2:/* at_interval */
			// Counts the hold time down and fires the moon once the counter drops below 1.
			moonCount --;
			if(moonCount < 1 && moon != null){
				moon.moonShot();
				moon = null;
				moonSta = 0;
			}
			break;
		}

		// The sway runs only while fz is below DeadSTANo, so it stops after death.
		if(fz < DeadSTANo){
			virticalAction();
		}

		// fz steps: 0 waiting with the boa, 1 to 3 the boa dash that leaves the body alone, 4 solo
		// waiting, 5 close attack, 6 to 9 solo dash and turn, 1024 removal.
		switch(fz){
		case 0:
			// Restarts an idle moon timer and loops the wait animation; groundBack moves to state
			// 1 when damage lands while the soul is under half of BaseHp.
			if(mainSS.AnimeEndFlag){
				if(moonSta == 0){
					moonSta = 1;
				}
				switch(MoveDirection){
				case ObjectDirection.LEFT:/* left */
					mainSS.setAnime(waitId + 0, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:/* right */
					mainSS.setAnime(waitId + 1, 1, 0, Speed);
					break;
				}
			}
			boa.traceBoaPosition();
			break;
		case 1:
			// Runs for one frame: it stops the sway, sends the boa dashing and cancels the moon
			// timer.
			vmoveSta = 2;
			boa.callBoaDashAction();
			switch(MoveDirection){
			case ObjectDirection.LEFT:
				mainSS.setAnime(dashGoLId + 2, 1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				mainSS.setAnime(dashGoRId + 2, 1, 0, Speed);
				break;
			}
			moonSta = 0;
			fz ++;
			boa.traceBoaPosition();
			break;
		case 2:
			if(mainSS.AnimeEndFlag){
				switch(MoveDirection){
				case ObjectDirection.LEFT:
					mainSS.setAnime(dashGoLId + 0, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					mainSS.setAnime(dashGoRId + 0, 1, 0, Speed);
					break;
				}
				// Does nothing until soulRelease has been set in state 4.
				releaseSoul();
				fz ++;
			}else{
				boa.traceBoaPosition();
			}
			break;
		case 3:
			if(mainSS.AnimeEndFlag){
				switch(MoveDirection){
				case ObjectDirection.LEFT:
					mainSS.setAnime(waitSoloId + 0, 0, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					mainSS.setAnime(waitSoloId + 1, 0, 0, Speed);
					break;
				}
				// Expects braking to be finished: stop_up 3 becomes up 0 and stop_down 4 becomes
				// down 1.
				vmoveSta -= 3;
				moonSta = 1;
				count = 0;
				fz ++;
			}
			break;
		case 4:
			if(moonSta == 0){
				moonSta = 1;
			}
			// A damage-triggered dash waits until the boa accepts it; only then is the soul marked
			// for release and the solo dash begun.
			if(posOrFlg){
				if(boa.callBoaDashAction()){
					soulRelease = true;
					setDashMode();
					posOrFlg = false;
				}
			}
			else if(hardMode)
			{
				// Hard mode: after the cooldown and with no moon held, a close attack starts if
				// the body, heading toward a point 10 above the player, is within 70 units of it
				// (4900 is 70 squared).
				if(count > 0){
					count --;
				}else if(moon == null){
					Vector3 targetPos = pl.getPlayerPositon();
					targetPos.y += 10.0f;
					switch(vmoveSta){
					case 0:/* up */
						if(actionPosition.y < targetPos.y){
							float subx = actionPosition.x - targetPos.x;
							float suby = actionPosition.y - targetPos.y;
							if((subx * subx + suby * suby) < 4900)
							{
								moonSta = 0;
								fz = 5;
							}
						}
						break;
					case 1:/* down */
						if(actionPosition.y > targetPos.y){
							float subx = actionPosition.x - targetPos.x;
							float suby = actionPosition.y - targetPos.y;
							if((subx * subx + suby * suby) < 4900)
							{
								moonSta = 0;
								fz = 5;
							}
						}
						break;
					}
					if(fz == 5){
						switch(MoveDirection){
						case ObjectDirection.LEFT:
							mainSS.setAnime(attackId + 0, 1, 0, Speed);
							break;
						case ObjectDirection.RIGHT:
							mainSS.setAnime(attackId + 1, 1, 0, Speed);
							break;
						}
					}
				}
			}
			break;
		case 5:
			// After the attack animation the body waits atkInterval frames and restarts the moon
			// timer.
			if(mainSS.AnimeEndFlag){
				switch(MoveDirection){
				case ObjectDirection.LEFT:
					mainSS.setAnime(waitSoloId + 0, 0, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					mainSS.setAnime(waitSoloId + 1, 0, 0, Speed);
					break;
				}
				count = atkInterval;
				moonSta = 1;
				fz = 4;
			}
			break;
		case 6:
			// The wind-up from setDashMode has ended: a marked soul is released, and hSpeed
			// becomes dashSpd in the facing direction.
			if(mainSS.AnimeEndFlag){
				releaseSoul();
				switch(MoveDirection){
				case ObjectDirection.LEFT:
					mainSS.setAnime(dashSoloLId + 0, 0, 0, Speed);
					hSpeed = -dashSpd;
					break;
				case ObjectDirection.RIGHT:
					mainSS.setAnime(dashSoloRId + 0, 0, 0, Speed);
					hSpeed = dashSpd;
					break;
				}
				playSE(233, 1.0f, 0.7f);
				fz ++;
			}
			break;
		case 7:
			// Only hard mode keeps the moon timer running during the dash.
			if(hardMode && moonSta == 0){
				moonSta = 1;
			}
			switch(MoveDirection){
			case ObjectDirection.LEFT:
				// The dash continues until the body passes the stop point on the side it faces.
				if(actionPosition.x < leftPos){
					mainSS.setAnime(dashSoloLId + 1, 1, 0, Speed);
					fz ++;
				}
				break;
			case ObjectDirection.RIGHT:
				if(actionPosition.x > rightPos){
					mainSS.setAnime(dashSoloRId + 1, 1, 0, Speed);
					fz ++;
				}
				break;
			}
			break;
		case 8:
			// Brakes by 4.5% of dashSpd per frame, clamped at zero; with dashSpd 3 the step is
			// 0.135 and the body stops after 23 frames, but the attack waits for the animation
			// end.
			switch(MoveDirection){
			case ObjectDirection.LEFT:
				hSpeed += dashSpd * 0.045f;
				if(hSpeed > 0){
					hSpeed = 0;
				}
				if(mainSS.AnimeEndFlag){
					hSpeed = 0;
					mainSS.setAnime(attackId + 0, 1, 0, Speed);
					playSE(231, 1.0f, 0.7f);
					fz ++;
				}
				break;
			case ObjectDirection.RIGHT:
				hSpeed -= dashSpd * 0.045f;
				if(hSpeed < 0)
				{
					hSpeed = 0;
				}
				if(mainSS.AnimeEndFlag){
					hSpeed = 0;
					mainSS.setAnime(attackId + 1, 1, 0, Speed);
					playSE(231, 1.0f, 0.7f);
					fz ++;
				}
				break;
			}
			break;
		case 9:
			if(mainSS.AnimeEndFlag){
				// Turns the body around so the next solo dash goes the other way, and resumes the
				// sway in the direction it stopped.
				switch(MoveDirection){
				case ObjectDirection.RIGHT:
					MoveDirection = ObjectDirection.LEFT;
					mainSS.setAnime(waitSoloId + 0, 0, 0, Speed);
					break;
				case ObjectDirection.LEFT:
					MoveDirection = ObjectDirection.RIGHT;
					mainSS.setAnime(waitSoloId + 1, 0, 0, Speed);
					break;
				}
				fz = 4;
				count = atkInterval;
				vmoveSta -= 3;
			}
			break;
		// phaiaOutCallBack sets fz to 1025, which falls to default, so this removal runs once.
		case 1024:
			phaiaOutCallBack();
			boa.phaiaOutCallBack();
			break;
		default:
			break;
		}
		return true;
	}


	// -----------------------------------------------------
	//			ActionCharacterBack
	// -----------------------------------------------------
	public override bool groundBack()
	{
		// Below deadSta, no HP forces death; otherwise this frame's damage starts the boa dash in
		// state 0 when the soul is under half of BaseHp, or requests a solo dash in states 4 and
		// 5.
		if(fz < deadSta){
			if(nowHp < 1){
				fz = deadSta;
			}else
			if(totalDmg > 0){
				switch(fz){
				case 0:
					if(soul.NowHitPoint < BaseHp * 0.5f){
						fz = 1;
					}
					break;
				case 4:
				case 5:
					posOrFlg = true;
					break;
				}
			}
		}
		return true;
	}


	// -----------------------------------------------------
	//			Initialize
	// -----------------------------------------------------
	public override void groundInit()
	{
		width = 10.0f;
		height = 10.0f;
		gravity = 0.125f;

		mainSS = SSContainers[0];
		mainSS.initSSData();
		// The container starts with additive blending and its animation off; resetActionCharacter
		// turns the animation on.
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
		mainSS.setAnimeActive(false);

		// Links the boa and soul to this body before any state runs.
		boa.setParent(this, mainSS);
		soul.setParents(this, boa);

		deadId = mainSS.getAnimeIndexNo("deadL");
		attackId = mainSS.getAnimeIndexNo("attackL");
		dashSoloLId = mainSS.getAnimeIndexNo("dashAL");
		dashSoloRId = mainSS.getAnimeIndexNo("dashAR");
		dashGoLId = mainSS.getAnimeIndexNo("dashL");
		dashGoRId = mainSS.getAnimeIndexNo("dashR");
		dashStartLId = mainSS.getAnimeIndexNo("dashLpre");
		dashStartRId = mainSS.getAnimeIndexNo("dashRpre");
		waitId = mainSS.getAnimeIndexNo("waitL");
		waitSoloId = mainSS.getAnimeIndexNo("waitAL");

		upLimit = myView.LimitTop - 64.0f;
		bottomLimit = myView.LimitBottom + 64.0f;
		rightPos = myView.LimitRight- 80.0f;
		leftPos = myView.LimitLeft + 80.0f;

		pl = sys.getPlayer();
		// Starting at 1 keeps resetActionCharacter from removing the task; the soul receives this
		// value at reset.
		nowHp = 1;
	}

	public int getVsta()
	{
		return vmoveSta;
	}


	public void catchSoul(PhaiaSoul sl)
	{
		// The argument is not read; catching any soul restores damage taking.
		hasSoul = true;
	}

	void releaseSoul()
	{
		// Needs both a held soul and a damage-triggered dash; the soul is then shot toward the
		// boa, and damage stops counting.
		if(hasSoul && soulRelease){
			soul.shotSoulToBoa();
			hasSoul = false;
		}
	}


	public void phaiaOutCallBack()
	{
		nowHp = 0;
		moonSta = 0;
		// 1025 matches no case in groundFirst, so the body stays idle while the dead animation
		// plays at speed 1.
		fz = 1025;
		taskDeadNoFlag();
		changeEnemyDamageColor();
		setCrushEffect();
		playSE(137, 1.0f, 1.3f);
		switch(MoveDirection){
		case ObjectDirection.LEFT:
			mainSS.setAnime(deadId + 0, 1, 0, 1.0f);
			break;
		case ObjectDirection.RIGHT:
			mainSS.setAnime(deadId + 1, 1, 0, 1.0f);
			break;
		}
	}


	// -----------------------------------------------------
	//			MoveCharacterHitCallBack
	// -----------------------------------------------------
	public override bool MoveCharacterHitCallBack(ref L2Hit.HITRET data)
	{
		// Each hit adds one entry at hitResCount to hitresList and hitElmList, which
		// ActionCharacterBack reads back.
		switch(data.tac){
		case L2Hit.L2HITTACTICS.ATTAKER:
			// As attacker, sub-weapon hits count as shield and all others as hit.
			if((data.element & L2Hit.HITELEMENT.SUB_WEAPON) != 0){
				++totalShield;
				hitElmList[hitResCount] = HitResponseType.SHIELD;
			}else{
				++totalHit;
				hitElmList[hitResCount] = HitResponseType.HIT;
			}
			break;
		case L2Hit.L2HITTACTICS.DEFENDER:
			// As defender, damage counts only while the soul is held.
			if(hasSoul){
				totalDmg += data.dmg;
				hitElmList[hitResCount] = HitResponseType.DAMAGE;
			}else{
				totalGuard += data.dmg;
				hitElmList[hitResCount] = HitResponseType.GUARD;
			}
			break;
		case L2Hit.L2HITTACTICS.SHIELDING:
			hitElmList[hitResCount] = HitResponseType.GUARD;
			totalGuard += data.dmg;
			break;
		}
		hitresList[hitResCount] = data;
		++hitResCount;
		somethingHit = true;
		return true;
	}


	// -----------------------------------------------------
	//			ActionCharacterBack
	// -----------------------------------------------------
	public override bool ActionCharacterBack()
	{
		// Any bit of mask 14 in eventActiveFlg skips hit handling and groundBack for this frame.
		if((eventActiveFlg & 14) != 0){
			return true;
		}
		bool teni_ok = true;
		// While the systemStopFlg system flag is set, damage is still passed on, but the damage
		// colour is not shown.
		if(sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) != 0){
			teni_ok = false;
		}

		backHit = false;
		// Alternates between two weightCount slots and clears the slot now in use.
		recordWeightTarget ^= 1;
		weightCount[recordWeightTarget] = 0;

		if(nowHp > 0)
		{
			// With the soul held, the frame's summed damage goes to the soul, and any damage
			// starts hit stop.
			if( totalDmg > 0 ){
				if(hasSoul){
					soul.damageCallBack(totalDmg);
				}
				if(teni_ok){
					changeEnemyDamageColor();
				}

				setHitStop(HitStopFrames);
			}
			else{
				recoverEnemyDamageColor();
			}

			GameObject hiteff;
			GameObject effect;
			Vector2 hitpos;
			Vector3 hpos;
			for(int i=0; i<hitResCount; ++i){
				// Damage entries get HitEffect and guards get GuardEffect; shield and hit entries
				// get no effect.
				switch(hitElmList[i])
				{
				case HitResponseType.DAMAGE:
					hiteff = HitEffect;
					break;
				case HitResponseType.GUARD:
					hiteff = GuardEffect;
					break;
				default:
					hiteff = null;
					break;
				}

				if(hiteff != null)
				{
					getHitPosition(ref hitresList[i].Opphit, ref hitresList[i].Myrect, out hitpos);
					hpos.x = hitpos.x;
					hpos.y = hitpos.y;
					// Placed 0.1 in front of the body; zDrawOffset is frontZPosition minus the
					// body's z, so with it the effect lands at frontZPosition - 0.1.
					hpos.z = actionPosition.z - 0.1f;
					if(zDrawOffset != 0.0f){	// MyIns.SSPartsをz-Indexソートしているので、
						hpos.z += zDrawOffset;	// drawFirstでDraw&z-Indexソートする場合はこの対応は不要。
					}
					effect = GameObject.Instantiate(hiteff, hpos, Quaternion.identity);
					AbstractEffectBase hit_eff = effect.GetComponent<AbstractEffectBase>();
					// An effect right of the body's rect centre counts as a hit from the right,
					// and backHit is set when that side is behind the facing direction.
					if( hit_eff != null )
					{
						// set hit effect pattern number
						if(hpos.x > hitresList[i].Myrect.center.x)
						{
							// HITED_RIGHT
							if(MoveDirection == ObjectDirection.LEFT)
								backHit = true;
							hit_eff.setEffectParameter(ObjectDirection.RIGHT, unstoppable, 0, 0.0f);
						}
						else
						{
							// HITED_LEFT
							if(MoveDirection == ObjectDirection.RIGHT){
								backHit = true;
							}
							hit_eff.setEffectParameter(ObjectDirection.LEFT, unstoppable, 0, 0.0f);
						}
					}
				}
			}
		}
		// groundBack runs only after this frame's damage totals are complete.
		return groundBack();
	}


	private void setDashMode()
	{
		// Starts the solo dash wind-up: the sway stops, dashSolo offset 2 plays, and state 6 waits
		// for it to end.
		vmoveSta = 2;
		switch(MoveDirection){
		case ObjectDirection.LEFT:
			mainSS.setAnime(dashSoloLId + 2, 1, 0, Speed);
			break;
		case ObjectDirection.RIGHT:
			mainSS.setAnime(dashSoloRId + 2, 1, 0, Speed);
			break;
		}
		fz = 6;
	}

	public bool callDashAction()
	{
		// Accepted only in solo waiting state 4; the return value tells the caller whether the
		// dash started.
		if(fz == 4){
			setDashMode();
			return true;
		}
		return false;
	}


	protected override bool resetParameter()
	{
		if(base.resetParameter())
		{
			// Each pair is scaled to the current level through getLevelModValue.
			moonPow = getLevelModValue(baseMoonPower, hardestMoonPower);
			moonSpd = getLevelModValue(baseMoonSpeed, hardestMoonSpeed);
			dashPow = getLevelModValue(baseDashPower, hardestDashPower);
			dashSpd = getLevelModValue(baseDashSpeed, hardestDashSpeed);
			moonInterval = getLevelModValue(baseMoonIntervalFrame, hardestMoonIntervalFrame);

			return true;
		}
		return false;
	}


	// -----------------------------------------------------
	//			resetActionCharacter
	// -----------------------------------------------------
	public override void resetActionCharacter(bool total_reset)
	{
		// A total reset revives the body with 1 HP; without one, a dead body stays removed.
		if(total_reset){
			nowHp = 1;
		}
		if(nowHp > 0){
			if(resetParameter()){
				fz = 0;
				hSpeed = 0.0f;
				vSpeed = 0.0f;
				mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
				mainSS.setAnimeActive(true);
				hasSoul = true;

				switch(MoveDirection){
				case ObjectDirection.LEFT:
					mainSS.setAnime(waitId + 0, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					mainSS.setAnime(waitId + 1, 1, 0, Speed);
					break;
				}

				moonSta = 0;

				// Hard mode with Speed 1.5 gives moonShotInterval 80, turnCount 240 and
				// atkInterval 40; normal mode gives 160, 280 and 0.
				hardMode = (nowGameLevel >= hardModeDifficulty);
				if(hardMode){
					moonShotInterval = Mathf.RoundToInt(120.0f / Speed);
					turnCount = Mathf.RoundToInt(360.0f / Speed);
					atkInterval = Mathf.RoundToInt(60.0f / Speed);
				}else{
					moonShotInterval = Mathf.RoundToInt(240.0f / Speed);
					turnCount = Mathf.RoundToInt(420.0f / Speed);
					atkInterval = 0;
				}
				// The soul and boa start with the body's attack power, dash power and speeds.
				soul.startPhaia(bodyAttackPower, nowHp);
				boa.startPhaia(bodyAttackPower, dashPow, Speed, dashSpd);

				locMode = preLocMode = LocationMode.YORI2;
				// Offset that moves hit effects to the scroll system's front z.
				zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;

				maxVSpd = 2.0f * Speed;
				maxHSpd = 4.0f * Speed;

				posOrFlg = false;
				soulRelease = false;

				vmoveSta = 0;
				count = 0;
			}else{
				// A failed parameter reset removes the boa together with the body.
				boa.setBoaOut();
				taskOut();
			}
		}else{
			boa.setBoaOut();
			taskOut();
		}
	}


	// ************************************************************
	//			Final
	// ************************************************************
	public override void Final()
	{
		// The colour blend is destroyed before the reference is dropped and the base cleanup runs.
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
