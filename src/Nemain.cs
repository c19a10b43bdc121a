/*
 * Fires boomerang projectiles at the player with power and speed set from the difficulty level.
 * resetParameter computes bulletPow and bulletSpd before the base reset, and both shot methods use
 * them. shotBullet launches one projectile with this object as its parent, while shotBossBullet
 * gives its projectiles the parent field as parent and in hardmode adds two more.
 */
using UnityEngine;

using static L2Global;

//----------------------------------
// [?] ネメインクラス
//----------------------------------
public class Nemain : AbstractBadhabhSisters
{
    // [?] ブーメラン系統の飛ばし

    public int baseBulletPower = 2;
    public int hardestBulletPower = -1;
    int bulletPow;

    public float baseBulletSpeed = 2f;
    public float hardestBulletSpeed = -1f;
    float bulletSpd;

    protected override bool resetParameter()
    {
        // getLevelModValue takes each normal value together with its hardest counterpart.
        bulletPow = getLevelModValue(baseBulletPower, hardestBulletPower);
        bulletSpd = getLevelModValue(baseBulletSpeed, hardestBulletSpeed);

        return base.resetParameter();
    }

    public override void shotBullet(ref Vector3 pos)
    {
        Vector3 target = pl.getPlayerPositon();
        // The normal shot aims 10 units above the player; the boss shot aims at the player's
        // position itself.
        target.y += 10f;

        NemainBullet eb = Instantiate(bulletPrefab, pos, Quaternion.identity).GetComponent<NemainBullet>();
        eb.initTask();
        eb.setParent(this);
        eb.setBoomerangParameter(ref target, bulletSpd, bulletPow);

        playSE(232, 1f, 1.4f);
    }

    public override void shotBossBullet(ref Vector3 pos)
    {
        Vector3 target = pl.getPlayerPositon();

        float dirX = target.x - pos.x;
        float dirY = target.y - pos.y;
        // dist and rad keep the extra hardmode targets as far from pos as the player.
        float dist = Mathf.Sqrt(dirX * dirX + dirY * dirY);
        float rad = Mathf.Atan2(dirY, dirX);

        playSE(232, 1f, 1.4f);
        NemainBullet eb = Instantiate(bulletPrefab, pos, Quaternion.identity).GetComponent<NemainBullet>();
        eb.initTask();
        eb.setParent(parent);
        eb.setBoomerangParameter(ref target, bulletSpd, bulletPow);

        if (hardmode)
        {
            Vector3 subTarget = target;
            // The two extra targets sit at ±120 degrees, spacing the three shots evenly; e.g. a
            // player 100 units right gives extras at (-50, 86.6) and (-50, -86.6) from pos.
            float subRad = rad + 2 * Mathf.PI / 3;
            subTarget.x = pos.x + dist * Mathf.Cos(subRad);
            subTarget.y = pos.y + dist * Mathf.Sin(subRad);

            eb = Instantiate(bulletPrefab, pos, Quaternion.identity).GetComponent<NemainBullet>();
            eb.initTask();
            eb.setParent(parent);
            eb.setBoomerangParameter(ref subTarget, bulletSpd, bulletPow);

            subTarget = target;
            subRad = rad - 2 * Mathf.PI / 3;
            subTarget.x = pos.x + dist * Mathf.Cos(subRad);
            subTarget.y = pos.y + dist * Mathf.Sin(subRad);

            eb = Instantiate(bulletPrefab, pos, Quaternion.identity).GetComponent<NemainBullet>();
            eb.initTask();
            eb.setParent(parent);
            eb.setBoomerangParameter(ref subTarget, bulletSpd, bulletPow);
        }
    }
}
