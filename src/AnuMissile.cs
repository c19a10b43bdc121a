/*
 * A missile flies out, stops, waits for the stage's missile signal, then homes on a fixed point on
 * the arena circle and explodes near the floor. fz steps from 0 to 3. crashAction, playerHitAction
 * and arrival all go through setExplodeEfx into state 3, which fades the sprite and finishes.
 */
using UnityEngine;
using L2Base;
using L2Task;
using L2MobTask;

public class AnuMissile : AbstractAnuWeaponBase
{

	public ParticleSystem missileExplosionParticle;
	private float missileSpeed;

	private Vector3	targetPos;

	private void setExplodeEfx()
	{
		hSpeed = 0;
		vSpeed = 0;
		missileExplosionParticle.Play();
		playSE(85,1.0f,1.0f);
		nowHp = 0;
		bodyAttackPower = weaponAttackPower = 0;
		mainSS.setAnimeActive(false);
	}
	protected override void crashAction()
	{
		setExplodeEfx();

		fz = 3;
	}

	protected override void playerHitAction()
	{
		setExplodeEfx();

		fz = 3;
	}

	protected override bool weaponFarst()
	{
		switch(fz)
        {
			case 0:
				{
					// The outbound flight ends once myPosDist passes 380, and the missile then
					// hangs until scCon.Missile is set.
					if(myPosDist > 380.0f)
                    {
						fz = 1;
						hSpeed = 0.0f;
						vSpeed = 0.0f;
                    }
				}
				break;
			case 1:
				{
					if(scCon.Missile)
                    {
						// The aim is taken once, so the course after it is a straight line at
						// missileSpeed.
						nowRad = Mathf.Atan2(targetPos.y - myPosition.y,targetPos.x-myPosition.x);

						hSpeed = missileSpeed * Mathf.Cos(nowRad);
						vSpeed = missileSpeed * Mathf.Sin(nowRad);


						fz = 2;
					}
				}
				break;
			case 2:
				{
					float countDistext = (targetPos.y - myPosition.y) * (targetPos.y - myPosition.y);
					countDistext += (targetPos.x - myPosition.x) * (targetPos.x - myPosition.x);
					float randomY;

					// A squared distance under 250 means within about 15.8 units, and the floor
					// check must also pass.
					if(countDistext < 250.0f    &&  checkAnuFloor(ref myPosition,out randomY))
                    {
						hSpeed = 0;
						vSpeed = 0;
						setExplodeEfx();

						fz = 3;
					}

				}
				break;
			case 3:
				if(missileExplosionParticle.particleCount < 1)
                {
					setFinishedFlag();

					fz = 4;
				}

                {
					// The missile finishes on whichever comes first: the particles are gone, or
					// green passes 1 at 0.06 per call.
					float countCol = mainSS.green;
					countCol += 0.06f;
                    if(countCol > 1.0f)
                    {
						setFinishedFlag();
                    }
                    else
                    {
						mainSS.setColor(1, countCol, countCol, countCol);
                    }

				}

				break;
		}
		return true;
	}


	public override void stageRotate()
	{
		base.stageRotate();

		

		float scon = scCon.frameRotationRad;


		// When the stage rotates, the target is turned by the same angle about the origin and kept
		// at circleR.
		if(scon != 0)
        {
			float rad = Mathf.Atan2(targetPos.y, targetPos.x);
			rad += scon;
			targetPos.x = scCon.circleR * Mathf.Cos(rad);
			targetPos.y = scCon.circleR * Mathf.Sin(rad);
        }
	}


	protected override void weaponInit()
	{
		width = 10;
		height = 10;
		setCenterHeightMode(1);
		gravity = 0;

		float nDeg = nowDeg * Mathf.Deg2Rad;

		missileSpeed = 4f * Speed;
		hSpeed = missileSpeed * Mathf.Cos(nDeg);
		vSpeed = missileSpeed * Mathf.Sin(nDeg);


		// The target is the point on the circle straight out from the spawn position.
		float ta =Mathf.Atan2(myPosition.y,myPosition.x);

		targetPos.x = scCon.circleR * Mathf.Cos(ta);
		targetPos.y = scCon.circleR * Mathf.Sin(ta);

		preLocMode = locMode = LocationMode.SKY;

		fz = 0;


		mainSS.setAnime(mainSS.getAnimeIndexNo("bullet3"),0,0,Speed);
	}
}
