/**
 * @file   SrutrDrool.cs
 * @brief  Srutraの炎
 * @date   2019/09/04
 */
using UnityEngine;

/// <summary>
/// Falling drool blob. On its first landing it splits into a left fire and a right fire, then waits
/// for its particles to fade before ending.
/// </summary>
public class SrutrDrool : L2MobTask.GroundCharacter
{
    // 火の玉を生成するのに使用するオブジェクト
    public GameObject firePrefab;

    // ドロドロする為のスプライトスタジオ制御用オブジェクト
    private L2MobTask.SpriteStudioContainer mainSS;

    // 火の玉は前方・後方に制御される為
    private int limit;

    /// <summary>
    /// Set by resetActionCharacter; the next groundFirst then returns false at once.
    /// </summary>
    private bool deleteFlg;

    public SrutrDrool()
    {
    }


    /// <summary>
    /// Starts the drool in FLY, so the next groundFirst switches it to FALL. pow, spd and firelimit
    /// are kept and passed unchanged to both fires spawned on landing.
    /// </summary>
    public void setDroolParameter( int pow, float spd, int firelimit)
    {
        this.Speed = spd;

        this.bodyAttackPower = this.weaponAttackPower = pow;
        this.limit = firelimit;

        this.mainSS.setAnimeActive(true);
        this.mainSS.setAnime(this.mainSS.getAnimeIndexNo("yodare"),0, 0, 1);
        this.preLocMode = this.locMode = L2MobTask.MoveCharacterBase.LocationMode.FLY;
        this.fz = 0;

        this.playSE(9, 1.0f, 1.0f);
    }


    public override bool groundFirst()
    {
        if( this.deleteFlg )
        {
            return false;
        }

        if( this.fz == DeadSTANo )
        {
            return false;
        }


        switch ( locMode )
        {
            case L2MobTask.MoveCharacterBase.LocationMode.FLY:

                this.locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;

                break;

            case L2MobTask.MoveCharacterBase.LocationMode.FALL:
                // 着地??
                if (actionPosition.y < this.myView.LimitBottom + 20)
                {
                    // Within 20 above the view bottom the fall slows to -2. Once the blob is more
                    // than 20 below the bottom, groundFirst returns false, so a blob that misses
                    // the ground is dropped.
                    this.terminalVelocity = -2.0f;

                    if (actionPosition.y < this.myView.LimitBottom - 20)
                    {
                        return false;
                    }
                }
                break;

            case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                switch (this.preLocMode)
                {
                    default:
                        // A preLocMode other than GROUND marks the first frame on the ground. The
                        // drool animation stops, and two fires start 5 units right and 5 units
                        // left of the landing point, each moving outward.
                        this.mainSS.setAnimeActive(false);
                        SurtrDroolFire fire_object;
                        Vector3 local_pos = actionPosition;

                        local_pos.x = actionPosition.x + 5.0f;

                        fire_object = GameObject.Instantiate(firePrefab, local_pos, Quaternion.identity).GetComponent<SurtrDroolFire>();

                        fire_object.initTask();
                        fire_object.setFireParameter(ObjectDirection.RIGHT, this.bodyAttackPower, this.Speed, this.limit);

                        local_pos.x = actionPosition.x - 5.0f;

                        fire_object = GameObject.Instantiate(firePrefab, local_pos, Quaternion.identity).GetComponent<SurtrDroolFire>();

                        fire_object.initTask();
                        fire_object.setFireParameter(ObjectDirection.LEFT, this.bodyAttackPower, this.Speed, this.limit);

                        this.playSE(61, 1.0f, 0.9f);
                        break;

                    case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
                        // パーティクルが終了したかどうか
                        int particleCount = 0;
                        for (int i = 0; i < ptclCnt; ++i)
                        {
                            if (this.mcParticles[i].isPlaying)
                            {
                                this.mcParticles[i].Stop(true);
                            }
                            particleCount += this.mcParticles[i].particleCount;
                        }
                        if (particleCount < 1)
                        {
                            return false;
                        }
                        break;
                }
                break;
        }

        return true;
    }

    public override bool groundBack()
    {
        // HP at zero or below moves fz to DeadSTANo, which makes the next groundFirst return
        // false; the fz check keeps this from being set twice.
        if (fz < DeadSTANo && 0 >= nowHp)
        {
            fz = DeadSTANo;
        }
        return true;
    }


    public override void groundInit()
    {
        width = 10.0f;
        height = 15.0f;
        gravity = 0.125f;
        this.mainSS = this.SSContainers[0];
        this.mainSS.initSSData();
        this.mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        this.mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f );

        this.mainSS.setAnimeActive(false);

        this.deleteFlg = false;

        // With one HP, any damage that brings nowHp to zero ends the blob through groundBack.
        this.nowHp = 1;

    }

    // 親クラスの再初期化処理
    protected override bool resetParameter()
    {
        return base.resetParameter();
    }



    public override void resetActionCharacter(bool total_reset)
    {
        this.deleteFlg = true;
    }

    public override void Final()
    {
        // The color blend set up in groundInit is released before the base cleanup runs.
        this.mainSS.destroyColorBlend();
        this.mainSS = null;

        base.Final();
    }
}
