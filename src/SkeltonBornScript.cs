/*
 * A spinning bone thrown either straight or in an arc toward the player's horizontal position.
 * setBornParameter sets its motion. groundFirst spins it in stage 0 and removes it on any
 * collision, on leaving the view limits, or on dropping below the view, while groundBack turns a
 * hit into deadSta. deleteBorn hides the sprite, stops the particles and moves to stage 1, where
 * the task ends once no particle is left.
 */
using UnityEngine;
using L2MobTask;

public class SkeltonBornScript : GroundCharacter
{

    /// <summary>
    /// Set only by resetActionCharacter, after which groundFirst returns false.
    /// </summary>
    private bool deleteFlg;
    private float nowDeg;
    private float addDeg;
    private SpriteStudioContainer baseSS;

    public override bool groundBack()
    {
        // Any hit during flight marks the bone dead; the next groundFirst deletes it.
        if ((somethingHit) && (fz == 0))
        {
            fz = deadSta;
        }
        return true;
    }

    private void deleteBorn()
    {
        baseSS.setAnimeActive(false);
        for (int i = 0; i < ptclCnt; ++i)
        {
            mcParticles[i].Stop();
        }
        locMode = LocationMode.AIR;
        hSpeed = vSpeed = 0.0f;
        fz = 1;
    }

    public override bool groundFirst()
    {
        // Checked before deleteFlg, so a bone hit this frame enters stage 1 at once.
        if (fz == deadSta)
        {
            deleteBorn();
        }

        if (deleteFlg)
        {
            return false;
        }
        switch (fz)
        {
            case 0:
            {
                if (collHitFlag != 0)
                {
                    deleteBorn();
                    break;
                }
                // Removal at the view edge is tested only on the side the bone moves toward; a
                // bone with zero hSpeed uses the right-hand test.
                if (hSpeed < 0.0f)
                {
                    if (((limitFlg & 8) != 0) && (hOver > width))
                    {
                        deleteBorn();
                        break;
                    }
                }
                else if (((limitFlg & 2) != 0) && (hOver < -width))
                {
                    deleteBorn();
                    break;
                }
                if ((actionPosition.y < myView.LimitBottom) && (vOver > height))
                {
                    deleteBorn();
                    break;
                }
                // The spin angle is kept within 0..360 degrees.
                nowDeg += addDeg;
                if (nowDeg > 360.0f)
                {
                    nowDeg -= 360.0f;
                }
                else if (nowDeg < 0.0f)
                {
                    nowDeg += 360.0f;
                }
                base.transform.localRotation = Quaternion.AngleAxis(nowDeg, Vector3.back);
                break;
            }
            default:
            {
                // Waits until no particle is left alive, then ends the task.
                int finCnt = 0;
                for (int i = 0; i < ptclCnt; ++i)
                {
                    if (mcParticles[i].isPlaying)
                    {
                        mcParticles[i].Stop();
                    }
                    finCnt += mcParticles[i].particleCount;
                }
                if (finCnt < 1)
                {
                    taskDead();
                    taskOut();
                    return false;
                }
                break;
            }
        }
        return true;
    }

    public override void Hit()
    {
        // Hits count only while flying; afterwards the totals are cleared on every call.
        if (fz == 0)
        {
            base.Hit();
        }
        else
        {
            totalDmg = 0;
            totalHit = 0;
            totalGuard = 0;
            totalShield = 0;
			hitResCount = 0;
		}
	}

	public override void groundInit()
	{
		width = 8.0f;
		height = 8.0f;
		baseSS = SSContainers[0];
		baseSS.initSSData();
		baseSS.startColorBlend();
		baseSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		baseSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
        startPosition = actionPosition = base.transform.position;
		deleteFlg = false;
		fz = 0;
		resetParameter();
	}

    public void setBornParameter(MoveCharacterBase.ObjectDirection dir, int pow, float speed, bool straight)
    {
        // A speed of 0 is replaced by 1, because speed divides both the flight time and the spin
        // step.
        if (speed == 0.0f)
        {
            speed = 1.0f;
        }
        MoveDirection = dir;
        if (straight)
        {
            gravity = 0.0f;
            locMode = preLocMode = LocationMode.AIR;
            vSpeed = 0.0f;
        }
        else
        {
            gravity = 0.15f;
            // For an arc, t = horizontal distance to the player / speed frames, and vSpeed =
            // gravity * t / 2 lets gravity bring the bone back to its start height after about t
            // frames. Example: 120 units at speed 2 gives t = 60 and vSpeed = 4.5. The value is
            // capped at height, 8.
            Vector3 tgtPos = sys.getPlayer().gameObject.transform.position;
            float vLen = Mathf.Abs(tgtPos.x - actionPosition.x);
            float tmpF = vLen / speed;
            vSpeed = gravity * tmpF * 0.5f;
            if (vSpeed > height)
            {
                vSpeed = height;
            }
            // The draw offset moves the bone onto the scroll system's front z.
            zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;
            locMode = preLocMode = LocationMode.THROUGH;
        }
        nowDeg = 0.0f;
        // One turn per 30 / speed frames, so speed 2 gives 24 degrees a frame; left throws spin
        // the other way.
        addDeg = 360.0f / (30.0f / speed);
        baseSS.setAnimeActive(true);
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
            {
                baseSS.setAnime(baseSS.getAnimeIndexNo("boneL"), 0);
                addDeg *= -1.0f;
                hSpeed = -speed;
                break;
            }
            case ObjectDirection.RIGHT:
            {
                baseSS.setAnime(baseSS.getAnimeIndexNo("boneR"), 0);
                hSpeed = speed;
                break;
            }
        }
        weaponAttackPower = bodyAttackPower = pow;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        // Hides the sprite at once and stops further updates.
        deleteFlg = true;
        for (int i = 0; i < ptclCnt; ++i)
        {
            mcParticles[i].Stop(true);
            mcParticles[i].Clear(true);
            particlesActiveFlg[i].forceSetActiveFlag(false);
            particlesActiveFlg[i].setActiveFalse();
        }
        baseSS.setForceHide(true);
    }

    public override void Final()
    {
        baseSS.destroyColorBlend();
        baseSS = null;
        base.Final();
    }
}
