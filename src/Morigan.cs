/*
 * Spawns bat projectiles for one of the sisters: single shots aim at the player, and the boss
 * pattern fires bats toward fixed points 10 units away from the spawn point. Each bat is created
 * from bulletPrefab, initialised, given a parent and handed the target, speed and power from
 * resetParameter.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class Morigan : AbstractBadhabhSisters
{
    private int bulletPow;
    private float bulletSpd;

	public int baseBulletPower = 2;
	public int hardestBulletPower = -1;

	public float baseBulletSpeed = 1.25f;
	public float hardestBulletSpeed = -1;

	/// <summary>
	/// Bullet power and speed are level-scaled before the base reset runs, whatever that reset
	/// returns.
	/// </summary>
	protected override bool resetParameter()
    {

        bulletPow = getLevelModValue(baseBulletPower, hardestBulletPower);
        bulletSpd = getLevelModValue(baseBulletSpeed, hardestBulletSpeed);

        return base.resetParameter();
    }

    public override void shotBullet(ref Vector3 pos)
    {
        // The player's current position is passed as the target.
        Vector3 toPos = pl.getPlayerPositon();
		MoriganBat ms;

        GameObject bullet = Instantiate(bulletPrefab, pos, Quaternion.identity);
        ms = bullet.GetComponent<MoriganBat>();
        ms.initTask();
        ms.setParent(this);
        ms.setBatParameter(ref toPos, bulletSpd, bulletPow);

        playSE(28, 1f, 1.1f);
    }

    /// <summary>
    /// Spawns one bat aimed straight up, plus either one straight down (normal mode) or two at -30
    /// and -150 degrees (hard mode), which spaces the three 120 degrees apart. These bats are
    /// parented to parent rather than this.
    /// </summary>
    public override void shotBossBullet(ref Vector3 pos)
    {
        Vector3 toPos = pl.getPlayerPositon();
        float rad;
        float rlen = 10;
		MoriganBat ms;

        playSE(28, 1f, 1.1f);

		GameObject bullet = Instantiate(bulletPrefab, pos, Quaternion.identity);
        ms = bullet.GetComponent<MoriganBat>();
        ms.initTask();
        ms.setParent(parent);

        // Target points lie 10 units from pos at the given angle; for pi/2 that is about (pos.x,
        // pos.y + 10). The z coordinate keeps the player's value.
        rad = (Mathf.PI / 2);
        toPos.x = pos.x + rlen * Mathf.Cos(rad);
        toPos.y = pos.y + rlen * Mathf.Sin(rad);

        ms.setBatParameter(ref toPos, bulletSpd, bulletPow);

        if (hardmode == true)
        {
            rad = -(Mathf.PI / 6);
            toPos.x = pos.x + rlen * Mathf.Cos(rad);
            toPos.y = pos.y + rlen * Mathf.Sin(rad);

            bullet = Instantiate(bulletPrefab, pos, Quaternion.identity);
            ms = bullet.GetComponent<MoriganBat>();
            ms.initTask();
            ms.setParent(parent);
			ms.setBatParameter(ref toPos, bulletSpd, bulletPow);

            rad = -(Mathf.PI * 5 / 6);
            toPos.x = pos.x + rlen * Mathf.Cos(rad);
            toPos.y = pos.y + rlen * Mathf.Sin(rad);

            bullet = Instantiate(bulletPrefab, pos, Quaternion.identity);
            ms = bullet.GetComponent<MoriganBat>();
            ms.initTask();
            ms.setParent(parent);
			ms.setBatParameter(ref toPos, bulletSpd, bulletPow);
		}
        else
        {
            rad = -(Mathf.PI / 2);
            toPos.x = pos.x + rlen * Mathf.Cos(rad);
            toPos.y = pos.y + rlen * Mathf.Sin(rad);

            bullet = Instantiate(bulletPrefab, pos, Quaternion.identity);
            ms = bullet.GetComponent<MoriganBat>();
            ms.initTask();
            ms.setParent(parent);
			ms.setBatParameter(ref toPos, bulletSpd, bulletPow);
		}
	}
}
