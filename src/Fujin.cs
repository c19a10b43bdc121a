/*
 * Gives the wind spirit its level-scaled attack. resetParameter turns each base/hardest pair into
 * a working value through getLevelModValue. attackAction, run each frame, waits attackInterval
 * frames and then fires a burst of maxRapid wind bullets spaced by rapidInterval.
 */
using L2MobTask;
using UnityEngine;

public class Fujin : AbstractFuRaiBase {
    public int baseWindPower = 8;
    public int hardestWindPower = -1;
    public float baseWindSpeed = 2;
    public float hardestWindSpeed = -1;

    public int baseAttackInterval = 120;
    public int hardestAttackInterval = -1;
    public int baseRapidInterval = 10;
    public int hardestRapidInterval = -1;
    public int baseWindRapidCount = 3;
    public int hardestWindRapidCount = -1;

    //風関連情報
    private int windPow;
    private float windSpd;
    private int attackInterval;
    private int rapidInterval;
    private int maxRapid;

    private int atkCount;
    private int rapidCount;
    private int windCount;

    protected override bool resetParameter() {
        // Working values are only refreshed when the base reset succeeds, and a false result is
        // passed on unchanged.
        if(base.resetParameter()) {
            windPow = getLevelModValue(baseWindPower, hardestWindPower);
            windSpd = getLevelModValue(baseWindSpeed, hardestWindSpeed);
            attackInterval = getLevelModValue(baseAttackInterval, hardestAttackInterval);
            rapidInterval = getLevelModValue(baseRapidInterval, hardestRapidInterval);
            maxRapid = getLevelModValue(baseWindRapidCount, hardestWindRapidCount);
            atkCount = 0;
            rapidCount = 0;
            windCount = 0;
            return true;
        }
        return false;
    }


    public override void attackAction() {

        //攻撃を出すまでの間カウント
        if(atkCount < attackInterval) {
            atkCount++;
        } else {
            //追撃間隔をカウント
            rapidCount++;
            // With 120, 10 and 3, the wait takes 120 frames, then a shot follows every 11th frame
            // (rapidCount must exceed 10), three in all, before atkCount goes back to 0.
            if(rapidCount > rapidInterval) {
                rapidCount = 0;
                windCount++;
                GameObject obj = GameObject.Instantiate<GameObject>(weaponPrefab, weaponJoint.transform.position, Quaternion.identity);
                FujinBullet bullet = obj.GetComponent<FujinBullet>();
                bullet.initTask();
                bullet.setBulletParameter(windPow, windSpd);
                playSE(158, 1.0f, 0.9f);

                // A maxRapid of 1 or less ends the burst after a single shot.
                if(windCount >= maxRapid) {
                    windCount = 0;
                    atkCount = 0;
                }
            }
        }

    }

    public override void furaiReset() {
    }

}
