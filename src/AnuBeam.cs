/*
 * One segment of a beam. AnuBeamBase gives it an owner, a depth and weapon parameters, then moves
 * it with setBeamPosition and switches it with setBeamActive. It has no speed or gravity of its
 * own, and it deals damage only while switched on and inside a z band.
 */
using UnityEngine;
using L2Base;
using L2Task;
using L2MobTask;

/// <summary>
/// 偞儔儗儖
/// </summary>
public class AnuBeam : AbstractAnuWeaponBase
{
	private bool beamAct;
	/// <summary>姕偞儔儗儖偺僶僢僋</summary>
	private AnuBeamBase beamBase;
	private float hitStartZ;
	private int animeId;

	protected override void changeEnemyDamageColor()
	{
	}

	protected override void recoverEnemyDamageColor()
	{
	}

	protected override void crashAction()
	{
	}

	protected override void playerHitAction()
	{

	}

	protected override void setZSettings()
	{
		base.setZSettings();

		float zCol = scCon.getZColor(myPosition.z);

		mainSS.setColor(mainSS.alpha, zCol, zCol, zCol);

	}

	/// <summary>
	/// 傾僞僢僠柵偼寽映昗敊
	/// </summary>
	/// <param name="bb"></param>
	/// <param name="udFlg"></param>
	public void setBeamBase(AnuBeamBase bb, byte udFlg)
	{
		beamBase = bb;

		// A udFlg of 0 gives the wider band: Hit counts only while 0 < z < 3.0, against 0 < z <
		// 2.2 for any other flag.
		if (udFlg == 0)
		{
			hitStartZ = 3.0f;
		}
		else
		{
			hitStartZ = 2.2f;
		}

		
	}

	/// <param name="z"></param>
	public void setZPos(float z)
	{
		myPosition.z = z;
	}

	/// <param name="act"></param>
	public void setBeamActive(bool act)
	{
		// Only a change of state acts, so repeating the same value does not restart the animation.
		// Turning on resets the rotation and replays from frame 0.
		if (beamAct != act)
		{
			beamAct = act;
			mainSS.setAnimeActive(act);

			if (beamAct)
			{
				nowRad = 0.0f;
				mainSS.setAnime(animeId, 0, 0, 1.0f);
			}
		}
	}

	/// <returns></returns>
	public bool isBeamActive()
	{
		return beamAct;
	}



	/// <param name="pos"></param>
	/// <param name="addRad"></param>
	public void setBeamPosition(ref Vector2 pos,float addRad)
	{

		// addRad is added, not assigned, and wrapped back into -π..π once; e.g. 3.1 + 0.1 = 3.2
		// becomes 3.2 - 2π ≈ -3.08.
		nowRad += addRad;
		if(nowRad < -Mathf.PI)
		{
			nowRad = nowRad + Mathf.PI * 2;
		}else if(nowRad > Mathf.PI)
		{
			nowRad = nowRad - Mathf.PI*2;
		}

		myPosition.x = pos.x;
		myPosition.y = pos.y;

		gameObject.transform.localRotation = Quaternion.AngleAxis(nowRad * Mathf.Rad2Deg, Vector3.back);

	}

	public override void Hit()
	{
		if(beamAct && myPosition.z < hitStartZ && myPosition.z > 0.0f )
		{
			hitWeaponId = mainSS.getNewAttackId();
			base.Hit();
		}
		else
		{
			// A segment that is off or outside the band clears its hit totals instead of resolving
			// a hit.
			totalDmg = 0;
			totalHit = 0;
			totalGuard = 0;
			totalShield = 0;
			hitResCount = 0;
		}

	}

	/// <returns></returns>
	public override bool groundFirst()
	{

		// Once finished, the particles are stopped. Completion with fz reset is reported only
		// after every particle has died; until then the normal update still runs.
		if (finished)
		{
			int dcnt = 0;
			for (int i = 0; i < ptclCnt; i++)
			{
				if (mcParticles[i].isPlaying)
				{
					mcParticles[i].Stop();
				}
				dcnt += mcParticles[i].particleCount;
			}
			if (dcnt < 1)
			{
				fz = 0;
				return true;
			}
		}
		if (weaponFarst())
		{
			setZSettings();
			stageRotate();
		}



		return true;
	}

	/// <returns></returns>
	protected override bool weaponFarst()
	{
		
		return true;
	}

	protected override void weaponInit()
	{
		width = 10;
		height = 10;
		setCenterHeightMode(1);
		gravity = 0;

		preLocMode = locMode = LocationMode.FIXED;

		hSpeed = 0.0f;
		vSpeed = 0.0f;

		animeId = mainSS.getAnimeIndexNo("bullet2");
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.MUL);
		mainSS.setColor(1, 1, 1, 1);


		mainSS.setAnime(animeId, 0, 0, 1.0f);

		beamAct = false;
		mainSS.setAnimeActive(false);

		fz = 0;
	}
}
