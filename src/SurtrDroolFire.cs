/**
 * @file   SurtrDroolFire.cs
 * @brief  Srutraのドロドロから出てくる炎
 * @date   2019/09/04
 */
using UnityEngine;

/// <summary>
/// Ground fire that slides outward, slows to a stop and then spawns a copy of itself one step
/// further until its chain limit runs out. It removes itself once its animation and particles
/// finish.
/// </summary>
public class SurtrDroolFire : L2MobTask.GroundCharacter
{
    private L2MobTask.SpriteStudioContainer mainSS;
    private int limitCount;

    // 次の炎を出すかどうか
    private bool fireAdd;


    public SurtrDroolFire()
    {
    }


    /// <summary>
    /// Needs mainSS from groundInit, so callers run initTask first. A limit above zero allows one
    /// copy when the fire stops, and each copy gets one less; limit 2 gives three fires in a row,
    /// since the copies get 1 and then 0.
    /// </summary>
    public void setFireParameter( L2MobTask.MoveCharacterBase.ObjectDirection dir, int pow, float spd, int limit)
    {
        this.MoveDirection = dir;

        this.bodyAttackPower = this.weaponAttackPower = pow;
        this.Speed = spd;
        this.limitCount = limit;
        this.preLocMode = this.locMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
        this.fz = 0;

        this.mainSS.setAnimeActive(true);
        this.mainSS.setAnime(this.mainSS.getAnimeIndexNo("fire"), 1, 0, 1);

        if (limit > 0)
        {
            fireAdd = true;
        }
        else
        {
            fireAdd = false;
        }


        switch( MoveDirection )
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                // The start speed is 0.3 × Speed outward and groundFirst takes 0.02 × Speed off
                // each frame, so a fire stops after about 15 frames whatever Speed is.
                this.hSpeed = -0.3f * Speed;
                break;

            case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
            default:
                this.hSpeed = 0.3f * Speed;
                break;
        }

        this.vSpeed = 0.0f;
    }

    private void fireAddAction()
    {
        // fireAdd is cleared first, so a fire spawns at most one copy even though hSpeed is held
        // at zero on later frames.
        fireAdd = false;

        SurtrDroolFire fire_object;
        Vector3 local_pos = actionPosition;

        switch( MoveDirection )
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                local_pos.x = actionPosition.x - 5.0f;
                break;

            case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
            default:
                local_pos.x = actionPosition.x + 5.0f;
                break;
        }



        // The copy is cloned from this object, placed 5 units ahead in the move direction, and
        // carries the same power and speed.
        fire_object = GameObject.Instantiate(gameObject, local_pos, Quaternion.identity).GetComponent<SurtrDroolFire>();

        fire_object.initTask();
        fire_object.setFireParameter(MoveDirection, this.bodyAttackPower, this.Speed, limitCount-1 );

    }



    public override bool groundFirst()
    {

        switch (this.locMode)
        {
            case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                switch (this.MoveDirection)
                {
                    case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                        this.hSpeed += 0.02f*Speed;
                        if (this.hSpeed > 0)
                        {
                            this.hSpeed = 0;
                            if (this.fireAdd)
                            {
                                this.fireAddAction();
                            }
                        }
                        break;

                    case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
                    default:
                        this.hSpeed -= 0.02f * Speed;
                        if (this.hSpeed < 0)
                        {
                            this.hSpeed = 0f;
                            if (this.fireAdd)
                            {
                                this.fireAddAction();
                            }
                        }
                        break;
                }
                break;

            default:
                // Off the ground, the fire does not move sideways.
                this.hSpeed = 0;
                break;
        }

        if (0 < this.nowHp)
        {
            // While the fire is alive, a new attack id is taken from the animation container each
            // frame.
            this.hitWeaponId = this.mainSS.getNewAttackId();
        }

        switch( fz )
        {
            // Hit Effctの出力
            case 0:
                // fz 0 waits for the animation to end. After that, particles are stopped and false
                // is returned once none remain.
                if( this.mainSS.AnimeEndFlag)
                {
                    this.mainSS.setAnimeActive( false );
                    fz = 1;
                }
                break;

            default:         // Hit Effect後消失
                // パーティクルが終了したかどうか
                int particleCount = 0;
                for (var i = 0; i < ptclCnt; ++i)
                {
                    if (mcParticles[i].isPlaying)
                    {
                        mcParticles[i].Stop(true);
                    }
                    particleCount += this.mcParticles[i].particleCount;
                }
                if (particleCount < 1)
                {
                    return false;
                }
                break;

        }
        return true;
    }
    public override bool groundBack()
    {
        // シールドに当たったら消滅
        if (fz < DeadSTANo && 0 < totalShield)
        {
            // A shield hit zeroes HP and both attack powers, so the fire's attack values stay at
            // zero while its particles fade.
            nowHp = 0;
            fz = DeadSTANo;

            weaponAttackPower = bodyAttackPower = 0;
        }
        return true;
    }
    public override void groundInit()
    {
        width = 10.0f;
        height = 10.0f;
        gravity = 0.125f;
        this.mainSS = this.SSContainers[0];
        this.resetActionCharacter(true);

        envCheck = true;

        this.nowHp = 1;
    }



    public override void resetActionCharacter(bool total_reset)
    {
        // A full reset restores HP. A live fire then resets its parameters and hides the
        // animation, and falls back to taskOut if that reset fails; a dead fire is taken out
        // directly.
        if (total_reset)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter())
            {
                this.mainSS.setAnimeActive(false);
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
        this.mainSS = null;

        base.Final();
    }
}
