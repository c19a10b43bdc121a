/*
 * Adds volley shooting to a flying base enemy. resetParameter derives the shot power, intervals
 * and volley size from base and hardest values through getLevelModValue, and clears the counters.
 * attackAction, called once per frame, waits attackInterval frames and then fires maxRapid thunder
 * shots spaced rapidInterval + 1 frames apart. Each shot aims at the player position sampled at
 * the start of its own gap. furaiReset sets count and fz differently in hard mode.
 */
using System;
using UnityEngine;

public class Raijin : AbstractFuRaiBase
{
    private int thunderPow;
    private int attackInterval;
    private int rapidInterval;
    private int maxRapid;
    private Vector3 plPos;
    private int atkCount;
    private int rapidCount;
    private int thunderCount;

    public int baseThunderPower = 8;
    public int hardestThunderPower = -1;
    public int baseAttackInterval = 120;
    public int hardestAttackInterval = -1;
    public int baseRapidInterval = 10;
    public int hardestRapidInterval = -1;
    public int baseThunderRapidCount = 3;
    public int hardestThunderRapidCount = -1;

    public Raijin()
    {
    }

    protected override bool resetParameter()
    {
        // The shot parameters are set only when the base reset reports success.
        if (base.resetParameter())
        {
            thunderPow=getLevelModValue(baseThunderPower, hardestThunderPower);
            attackInterval=getLevelModValue(baseAttackInterval, hardestAttackInterval);
            rapidInterval=getLevelModValue(baseRapidInterval, hardestRapidInterval);
            maxRapid = getLevelModValue(baseThunderRapidCount, hardestThunderRapidCount);
            atkCount = 0;
            rapidCount = 0;
            thunderCount = 0;
            return true;
        }
        return false;
    }
    public override void attackAction()
    {
        if (atkCount < attackInterval)
        {
            ++atkCount;
        }
        else
        {
            // Samples the player when a gap starts, so the shot lags behind that position by
            // rapidInterval + 1 frames.
            if (rapidCount == 0)
            {
                plPos = pl.getPlayerPositon();
            }
            ++rapidCount;
            // Example: with interval 120, rapid interval 10 and count 3, the first shot fires on
            // call 131 and the next two 11 calls apart. After the third shot, the wait starts
            // again.
            if (rapidCount > rapidInterval)
            {
                rapidCount = 0;
                ++thunderCount;
                Vector3 v3 = weaponJoint.transform.position;
                EnemyThunder et = UnityEngine.Object.Instantiate(weaponPrefab, v3, Quaternion.identity).GetComponent<EnemyThunder>();
                et.initTask();
                // Aims in radians from the weapon joint toward the sampled position.
                et.setTargetPoint(thunderPow, Mathf.Atan2(plPos.y - v3.y, plPos.x - v3.x));
                playSE(49, 1, 1.2f);
                if (thunderCount >= maxRapid)
                {
                    thunderCount = 0;
                    atkCount = 0;
                }
            }
        }
    }

    public override void furaiReset()
    {
        if (!hardmode)
        {
            // Normal mode sets count to 1800; hard mode sets 300. Both set fz to 255.
            count = 30 * 60;
            vSpeed = 0;
            fz = 255;
        }
        else
        {
            count = 30 * 10;
            vSpeed = 0;
            fz = 255;
        }
    }
}
