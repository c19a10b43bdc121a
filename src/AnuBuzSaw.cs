/*
 * A saw blade is thrown under gravity, snaps onto the arena rim when it lands, rolls one full
 * turn, then drops away and fades. fz runs the stages: 0 airborne, 1 rolling, 2 fading.
 * crashAction and playerHitAction jump straight to fading with all damage removed.
 */
using UnityEngine;
using L2Base;
using L2Task;
using L2MobTask;

public class AnuBuzSaw : AbstractAnuWeaponBase
{
	
	private float radSpd;

	private float totalLength;

	private float rollingDist;

	private float degSpd;

	protected override void crashAction()
	{
		fz = 2;
		locMode = LocationMode.THREWFALL;
		bodyAttackPower = weaponAttackPower = 0;
		nowHp = 0;
	}

	protected override void playerHitAction()
	{
		fz = 2;
		locMode = LocationMode.THREWFALL;
		nowHp = 0;
		bodyAttackPower = weaponAttackPower = 0;
	}

	/// <returns></returns>
	protected override bool weaponFarst()
	{
		// gravityRad is the angle of the position from the origin, and it is used as the snap
		// angle on landing.
		gravityRad = Mathf.Atan2(myPosition.y, myPosition.x);

		nowDeg += degSpd;
		if (nowDeg < -180) nowDeg += 360;
		if (nowDeg > 180) nowDeg -= 360;

		switch (fz)
		{
			case 0:
				{
					switch (locMode)
					{
						case LocationMode.FOOT:
							{
								fz = 1;
								totalLength = 0.0f;

								hSpeed = 0.0f;
								vSpeed = 0.0f;
								nowRad = gravityRad;

								gravity = 0.0f;

								myPosition.x = rollingDist * Mathf.Cos(nowRad) ;
								myPosition.y = rollingDist * Mathf.Sin(nowRad) ;
							}
							break;
					}
				}
				break;
			case 1:
				{
					nowRad += radSpd;
					totalLength += radSpd;
					if (nowRad < -Mathf.PI) nowRad += Mathf.PI * 2;
					else if (nowRad > Mathf.PI) nowRad -= Mathf.PI * 2;
							myPosition.x = rollingDist * Mathf.Cos(nowRad) ;
							myPosition.y = rollingDist * Mathf.Sin(nowRad) ;

					// After one full turn in either direction the blade falls away, keeping its
					// last frame's motion as its falling velocity.
					if (totalLength < -Mathf.PI * 2 || totalLength > Mathf.PI * 2)
					{
						fz = 2;
						gravity = 0.25f;
						locMode = LocationMode.THREWFALL;

						nowHp = 0;
						bodyAttackPower = weaponAttackPower = 0;
						for (int i = 0; i < ptclCnt; i++)
						{
							mcParticles[i].Stop();
						}


						hSpeed = actionPosition.x - preActionPosition.x;
						vSpeed = actionPosition.y - preActionPosition.y;

					}

				}
				break;
			case 2:
				{
					// The green channel serves as fade progress, rising 0.16 per call; e.g. from
					// 0.5 it finishes on the fourth call, and from 1 it finishes at once.
					float a = mainSS.green;
					a += 0.16f;
					if(a > 1)
                    {
						a = 1;

						setFinishedFlag();
                    }

					mainSS.setColor(1, a, a, a);
				}
				break;
			default:
				break;
		}
		return true;



		
	}

	protected override void weaponInit()
	{
		fz = 0;
		float seped = 6.0f * Speed;
		width = 20;
		height = 20;
		gravity = 0.25f;
		// The roll radius keeps the 20-wide blade's center half a width inside circleR.
		rollingDist = (scCon.circleR - width * 0.5f);
		setCenterHeightMode(1);

		float rad = nowDeg * Mathf.Deg2Rad;
		hSpeed = seped * Mathf.Cos(rad);
		vSpeed = seped * Mathf.Sin(rad);

		radSpd = 0.012566371f * Speed;


		if(MoveDirection == ObjectDirection.RIGHT)
        {
			radSpd *= -1.0f;
        }

		

		// The spin per call is five times the roll angle in degrees, with the opposite sign.
		degSpd = -radSpd * 5.0f * Mathf.Rad2Deg;
		if(degSpd < -180) degSpd += 360;
		else if(degSpd > 180) degSpd -= 360;

		preLocMode = locMode = LocationMode.THREWFALL;



		mainSS.setAnime(mainSS.getAnimeIndexNo("bullet1"), 0, 0,Speed);


	}
}
