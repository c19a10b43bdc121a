/*
 * A rolling ball that is either linked to a Scarab or thrown by an AtenLa, run as a stage machine
 * in fz. setScarabe starts stage 1, a rise animation, after which groundFirst switches to the ball
 * animation and stage 2, where the ball stays linked to the Scarab until a wall or a floor edge.
 * setAtenLa skips straight to stage 3: free rolling and flight under gravity, with slope-driven
 * speed. Crashes go through soulCrash, which notifies whichever owner is linked and advances fz
 * toward the fade stage. preSoulPosition, saved at the end of each groundFirst, gives the
 * per-frame motion that rotation, release speed and slope physics all read.
 */
using UnityEngine;
using L2MobTask;

public class ScarabSoul : GroundCharacter
{
	/// <summary>
	/// When set, groundInit starts in GIMMICK mode, walls bounce the ball instead of crashing it, a
	/// ball stopped on the ground crashes, and the AtenLa link is notified on death.
	/// </summary>
	public bool soloMode;
	/// <summary>
	/// Read only by rotateAction, where it mutes the rolling sound.
	/// </summary>
	public bool isSoul;
	private SpriteStudioContainer mainSS;

	/// <summary>
	/// Animation indices looked up by name in groundInit; the left variant sits at the index and
	/// the right variant at index + 1.
	/// </summary>
	private int upId;
	private int ballId;
	private Scarab scrb;
	private float ballDeg;
	private BoxCollider boxCol;
	/// <summary>
	/// True when a child BoxCollider was found; every collider toggle is guarded by it.
	/// </summary>
	private bool colSoul;
	/// <summary>
	/// Speed magnitude for the stage 3 slope physics, taken from the last frame's motion on release
	/// or take-off.
	/// </summary>
	private float ballSpd;
	/// <summary>
	/// Attack power captured after resetParameter in groundInit, and restored only while the ball
	/// is airborne in stage 3.
	/// </summary>
	private int atkpowBackup;
	private bool finishFlag;
	private AtenLa atenla;
	/// <summary>
	/// actionPosition at the end of the previous groundFirst, so actionPosition minus this is the
	/// current frame's motion.
	/// </summary>
	private Vector3 preSoulPosition;
	/// <summary>
	/// Rotation degrees accumulated toward the next rolling sound; it is reset while airborne.
	/// </summary>
	private float seDist;

    /// <summary>
    /// Links the ball to a Scarab and starts stage 1, facing opposite to dir: a Scarab passing LEFT
    /// gives a ball moving RIGHT with the right-hand rise animation. With a null Scarab it only
    /// switches to AIR mode and returns, leaving the animation off and fz unchanged.
    /// </summary>
    public void setScarabe(Scarab sc, MoveCharacterBase.ObjectDirection dir)
    {
        scrb = sc;
		locMode = preLocMode = LocationMode.AIR;
		setCenterHeightMode(0);
		if (!(scrb))
		{
			return;
		}
		mainSS.setAnimeActive(true);
		fz = 1;
		switch (dir)
		{
			case ObjectDirection.LEFT:
			{
				MoveDirection = ObjectDirection.RIGHT;
				mainSS.setAnime(upId + 1, 1, 0, Speed);
				break;
			}
			case ObjectDirection.RIGHT:
			{
				MoveDirection = ObjectDirection.LEFT;
				mainSS.setAnime(upId, 1, 0, Speed);
				break;
			}
		}
	}

    /// <summary>
    /// Launches the ball for an AtenLa at twice Speed, straight into stage 3. With the random
    /// spread, a left throw leaves at about -175.5..-153.75 degrees.
    /// </summary>
    public void setAtenLa(AtenLa aten, MoveCharacterBase.ObjectDirection dir)
    {
        float speed = 2.0f * Speed;
        float imp = 0.0f;
        atenla = aten;
        MoveDirection = dir;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
            {
                mainSS.setAnime(ballId, 0);
                imp = -165.0f;
                break;
            }
            case ObjectDirection.RIGHT:
            {
                mainSS.setAnime(ballId + 1, 0);
                imp = -15.0f;
                break;
            }
        }
        // getRandom(30) - 14 gives a spread of -14..15 steps of 0.75 degrees, so a right throw
        // leaves at about -25.5..-3.75 degrees.
        imp = (imp + 0.75f * (getRandom(30) - 14)) * Mathf.Deg2Rad;
        hSpeed = speed * Mathf.Cos(imp);
        vSpeed = speed * Mathf.Sin(imp);
        fz = 3;
    }

    protected override void landingEffect(ref Vector3 particlePos)
    {
        // Skipped while any event flag is set; the sound still plays when there is no landing
        // particle.
        if (eventActiveFlg != 0)
        {
			return;
        }
        if (landingParticle != null)
        {
            particlePos.z = -0.1f;
            landingParticle.transform.localPosition = particlePos;
            landingParticle.Play();
        }
        playSE(237, 1.0f, 1.0f);
    }

    /// <summary>
    /// Detaches the ball from its Scarab and drops it in JUMP mode. In stage 0 nothing else
    /// changes, and in stage 1 the ball goes straight to deadSta. Otherwise the speed comes from
    /// the last frame's motion, with ballSpd scaled by 3.15: a move of 3 across and 4 up has a
    /// length of 5 and gives ballSpd 15.75.
    /// </summary>
    public void releaseSoul()
    {
        switch(fz)
        {
            case 0:
            {
                break;
            }
            case 1:
            {
                fz = deadSta;
                break;
            }
            default:
            {
				hSpeed = actionPosition.x - preSoulPosition.x;
				vSpeed = actionPosition.y - preSoulPosition.y;
				ballSpd = Mathf.Sqrt(vSpeed * vSpeed + hSpeed * hSpeed) * 3.15f;
                break;
            }
        }
        scrb = null;
        locMode = LocationMode.JUMP;
    }

    /// <summary>
    /// Spins the sprite by the horizontal distance moved since the last frame, one full turn per
    /// 72.4 units, so a 2-unit move adds about 9.94 degrees. The angle is kept within -180..180.
    /// </summary>
    private void rotateAction()
    {
        float spd = (actionPosition.x - preSoulPosition.x);
        float deg = spd / 72.4f * 360.0f;
        ballDeg += deg;
        if (ballDeg < -180.0f)
        {
            ballDeg += 360.0f;
        }
        else if (ballDeg > 180.0f)
        {
            ballDeg -= 360.0f;
        }
        seDist += System.Math.Abs(deg);

        mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(ballDeg, Vector3.back);
        // Every 36 accumulated degrees (a tenth of a turn, or 7.24 units rolled) plays the rolling
        // sound once while grounded; the leftover degrees carry over.
        if ((!isSoul) && (locMode == LocationMode.GROUND) && (seDist > 36.0f))
        {
            seDist -= 36.0f;
            playSE(236, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Places the ball 18 units ahead of pos in its moving direction and 12 units above it.
    /// </summary>
    public void setSoulPosition(ref Vector3 pos)
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
            {
                actionPosition.x = pos.x - 18.0f;
                break;
            }
            case ObjectDirection.RIGHT:
            {
                actionPosition.x = pos.x + 18.0f;
                break;
            }
        }
        actionPosition.y = pos.y + 12.0f;
    }

    public override bool ActionCharacterFarst()
    {
        // The collider is switched off here, and groundFirst switches it back on at its end.
        if (colSoul)
        {
            boxCol.enabled = false;
        }
        return base.ActionCharacterFarst();
    }

    /// <summary>
    /// Kills the ball in place: HP, speed and both attack powers go to zero. A linked Scarab is
    /// told through soulDead, or in solo mode the AtenLa through its soulCrash. Incrementing fz
    /// moves stage 1024 on to the fade stage 1025.
    /// </summary>
    private void soulCrash()
    {
        if (colSoul)
        {
            boxCol.enabled = false;
        }
        nowHp = 0;
        hSpeed = 0.0f;
        vSpeed = 0.0f;
        bodyAttackPower = weaponAttackPower = 0;
        if (scrb)
        {
            scrb.soulDead();
            scrb = null;
        }
        else if ((soloMode) && (atenla))
        {
            atenla.soulCrash();
            atenla = null;
        }
        ++fz;
    }

    /// <summary>
    /// Probes 10 units ahead of basePos in the moving direction with a ray of length height + 0.5.
    /// On a hit it returns false, with the floor height relative to basePos.y in result. With no
    /// hit it returns true and result 0, meaning there is no floor ahead.
    /// </summary>
    private bool checkFloorEdge(ref Vector3 basePos, out float result)
    {
        result = 0.0f;
        Vector3 mypos = basePos;
        float pre = mypos.y;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
            {
                mypos.x -= 10.0f;
                break;
            }
            case ObjectDirection.RIGHT:
            {
                mypos.x += 10.0f;
                break;
            }
        }
        RaycastHit hit;
        if (L2Base.L2Math.MyRayCast(ref mypos, 2, out hit, height + 0.5f, true))
        {
            result = hit.point.y - pre;
            return false;
        }
        return true;
    }

    public override bool groundFirst()
    {
        if (finishFlag)
        {
            return false;
        }
        // finishFlag only takes effect on the next call, so this frame still runs in full.
        if (limitFlg != 0)
        {
            finishFlag = true;
        }
        switch (fz)
        {
            case 1024:
            {
                soulCrash();
                return true;
            }
            case 1025:
            {
                // Fades by 0.016 per frame. From the alpha of 1.0 set in groundInit, the 63rd
                // frame drops below zero and returns false without drawing.
                float alpha = mainSS.alpha;
                alpha -= 0.016f;
                if (alpha < 0.0f)
                {
                    return false;
                }
                mainSS.setColor(alpha, mainSS.red, mainSS.green, mainSS.blue);
                return true;
            }
            case 0:
            {
                weaponAttackPower = bodyAttackPower = 0;
                break;
            }
            case 1:
            {
                weaponAttackPower = bodyAttackPower = 0;
                // Once the rise animation ends, the ball switches to the rolling animation, sets
                // the Scarab to trace mode, and rises 12 units for centre mode 1 before entering
                // stage 2.
                if (mainSS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                        {
                            mainSS.setAnime(ballId, 0);
                            break;
                        }
                        case ObjectDirection.RIGHT:
                        {
                            mainSS.setAnime(ballId + 1, 0);
                            break;
                        }
                    }
                    scrb.setTraceMode();
					setCenterHeightMode(1);
					actionPosition.y += 12.0f;
					fz = 2;
				}
                break;
            }
            case 2:
            {
                weaponAttackPower = bodyAttackPower = 0;
                float tmp;
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                    {
                        // Flag 8 is a wall hit on the left and flag 4 on the right. A Scarab still
                        // pushing is moved to the ball before the ball crashes.
                        if ((collHitFlag & 8) != 0)
                        {
                            if (scrb)
                            {
                                scrb.setScarabPosFromSoul(ref actionPosition);
                            }
                            playSE(237, 0.7f, 1.0f);
                            soulCrash();
                            return true;
                        }
                        // No floor ahead: the ball leaves the Scarab (through releaseScarab when
                        // linked, otherwise directly) and falls into stage 3.
                        if (checkFloorEdge(ref actionPosition, out tmp))
                        {
                            if (scrb)
                            {
                                scrb.releaseScarab();
                            }
                            else
                            {
                                releaseSoul();
                            }
                            fz = 3;
                        }
                        break;
                    }
                    case ObjectDirection.RIGHT:
                    {
                        if ((collHitFlag & 4) != 0)
                        {
                            if (scrb)
                            {
                                scrb.setScarabPosFromSoul(ref actionPosition);
                            }
                            playSE(237, 0.7f, 1.0f);
                            soulCrash();
                            return true;
                        }
                        if (checkFloorEdge(ref actionPosition, out tmp))
                        {
                            if (scrb)
                            {
                                scrb.releaseScarab();
                            }
                            else
                            {
                                releaseSoul();
                            }
                            fz = 3;
                        }
                        break;
                    }
                }
                rotateAction();
                break;
            }
            case 3:
            {
                // In stage 3, a wall hit in the direction of travel bounces the ball in solo mode
                // and crashes it otherwise.
                if ((hSpeed < 0.0f) && ((collHitFlag & 8) != 0))
                {
                    playSE(237, 1.0f, 1.0f);
                    if (soloMode)
                    {
                        hSpeed = -hSpeed;
                    }
                    else
                    {
                        soulCrash();
                        return true;
                    }
                }
                else if ((hSpeed > 0.0f) && ((collHitFlag & 4) != 0))
                {
                    playSE(237, 1.0f, 1.0f);
                    if (soloMode)
                    {
                        hSpeed = -hSpeed;
                    }
                    else
                    {
                        soulCrash();
                        return true;
                    }
                }

                if (locMode == LocationMode.GROUND)
                {
					if (preLocMode == LocationMode.GROUND)
					{
						// A stopped ball loses its attack power, and in solo mode it also crashes.
						if (L2Base.L2Math.about(hSpeed, 0.0f, 0.01f))
						{
							weaponAttackPower = bodyAttackPower = 0;
							if (soloMode)
							{
								soulCrash();
								return true;
							}
						}
						// Outside solo mode, the slope angle comes from the last frame's motion,
						// and gravity times its sine is taken off ballSpd. The ball speeds up
						// downhill to at most 4 and slows uphill to at least -4. A negative
						// ballSpd turns hSpeed around and is then made positive, so the ball rolls
						// back. Example, gravity 0.25 on a 30 degree climb to the right: ballSpd
						// 0.1 becomes -0.025, hSpeed is about -0.022, and ballSpd ends at 0.025.
						if (!soloMode)
						{
							float dx = actionPosition.x - preSoulPosition.x;
							float dy = actionPosition.y - preSoulPosition.y;
							float rad = Mathf.Atan2(dy, dx);
							if (dy < 0.0f)
							{
								ballSpd -= gravity * Mathf.Sin(rad);
								if (ballSpd > 4.0f)
								{
									ballSpd = 4.0f;
								}
							}
							else if (dy > 0.0f)
							{
								ballSpd -= gravity * Mathf.Sin(rad);
								if (ballSpd < -4.0f)
								{
									ballSpd = -4.0f;
								}
							}
							hSpeed = ballSpd * Mathf.Cos(rad);
							if (ballSpd < 0.0f)
							{
								ballSpd = -ballSpd;
							}
						}
					}
					else
					{
						// Landing frame: vertical speed stops. Solo mode keeps the horizontal
						// speed as ballSpd. Outside solo mode, a ball landing with no horizontal
						// speed is nudged 0.05 toward the side the floor normal points to, so it
						// starts rolling downhill.
						landingParticle.Play();
						vSpeed = 0.0f;
						if (soloMode)
						{
							ballSpd = hSpeed < 0.0f ? -hSpeed : hSpeed;
						}
						else if (hSpeed == 0.0f)
						{
							if (lastRayHit.normal.x < 0.0f)
							{
								hSpeed = -0.05f;
							}
							else if (lastRayHit.normal.x > 0.0f)
							{
								hSpeed = 0.05f;
							}
						}
					}
				}
				else
				{
					seDist = 0.0f;
					// Still in the air: solo-mode balls bounce off walls here too.
					if (preLocMode != LocationMode.GROUND)
					{
						if (soloMode)
						{
							if ((hSpeed < 0.0f) && ((collHitFlag & 8) != 0))
							{
								hSpeed = -hSpeed;
							}
							else if ((hSpeed > 0.0f) && ((collHitFlag & 4) != 0))
							{
								hSpeed = -hSpeed;
							}
						}
                    }
                    else
                    {
                        // The frame the ball leaves the ground, its last frame's motion becomes
                        // its flight speed.
                        hSpeed = actionPosition.x - preSoulPosition.x;
                        vSpeed = actionPosition.y - preSoulPosition.y;
                        ballSpd = Mathf.Sqrt(vSpeed * vSpeed + hSpeed * hSpeed);
                    }
                    // The ball regains its attack power only while airborne.
                    weaponAttackPower = bodyAttackPower = atkpowBackup;
                }
                rotateAction();
                break;
            }
        }
        // Saved last so that the next frame can measure its motion.
        preSoulPosition = actionPosition;
		if (colSoul)
		{
			boxCol.enabled = true;
		}
		return true;
	}

	/// <summary>
	/// Before the death stage, zero HP sends the ball to deadSta and releases the Scarab or
	/// notifies the AtenLa. In solo mode the ball also dies once its AtenLa has no HP left.
	/// </summary>
	public override bool groundBack()
	{
		if (fz < deadSta)
		{
			if (nowHp < 1)
			{
				fz = deadSta;
				if (scrb)
				{
					scrb.releaseScarab();
				}
				else if ((soloMode) && (atenla))
				{
					atenla.soulCrash();
					atenla = null;
				}
			}
			else if ((soloMode) && (atenla) && (atenla.NowHitPoint < 1))
			{
				fz = deadSta;
				nowHp = 0;
				atenla.soulCrash();
				atenla = null;
			}
		}
		return true;
	}

	/// <summary>
	/// The collider is disabled around groundReset. The attack power set by resetParameter is saved
	/// to atkpowBackup and then zeroed, so the ball does no harm until stage 3 takes it airborne.
	/// Solo balls start visible in GIMMICK mode; the others stay hidden in stage 0 until
	/// setScarabe.
	/// </summary>
	public override void groundInit()
	{
		scrb = null;
		width = 20.0f;
		height = 24.0f;
		gravity = 0.25f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		upId = mainSS.getAnimeIndexNo("upL");
		ballId = mainSS.getAnimeIndexNo("ballL");
		boxCol = base.gameObject.GetComponentInChildren<BoxCollider>();
		if (boxCol != null)
		{
			colSoul = true;
		}
		else
		{
			colSoul = false;
		}
		finishFlag = false;
		mainSS.setAnimeActive(false);
		fz = 0;
		mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
		resetParameter();
		if (colSoul)
		{
			boxCol.enabled = false;
		}
		groundReset();
		if (colSoul)
		{
			boxCol.enabled = true;
		}
		atkpowBackup = bodyAttackPower;
		weaponAttackPower = bodyAttackPower = 0;
		ballDeg = 0.0f;
		preSoulPosition = actionPosition;
		seDist = 0.0f;
		if (soloMode)
		{
			locMode = preLocMode = LocationMode.GIMMICK;
			mainSS.setAnimeActive(true);
			setCenterHeightMode(1);
		}
		else
		{
			mainSS.setAnimeActive(false);
			fz = 0;
		}
	}

	public override void Final()
	{
		// Undoes the startColorBlend from groundInit before the base cleanup.
		mainSS.destroyColorBlend();
		scrb = null;
		mainSS = null;
		base.Final();
	}

	/// <summary>
	/// Stops further updates through finishFlag and shuts down all particles at once.
	/// </summary>
	public override void resetActionCharacter(bool total_reset)
	{
		finishFlag = true;
		mainSS.setAnimeActive(false);
		for (int i = 0; i < ptclCnt; ++i)
		{
			mcParticles[i].Stop(true);
			mcParticles[i].Clear(true);
			particlesActiveFlg[i].forceSetActiveFlag(false);
			particlesActiveFlg[i].setActiveFalse();
		}
	}
}
