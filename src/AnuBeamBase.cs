/*
 * Builds and drives a beam of AnuBeam segments that runs from a joint on Anu toward the arena
 * circle. setAnu must run first: it measures the distance from the joint to the circle, creates
 * the segments and gives each a depth. setLaserPartsPosition lays the segments out along the
 * joint's angle. startBeam and stopBeam set a state that Farst advances one segment per call,
 * lighting the segments from stId up to endId.
 */
using UnityEngine;
using L2Base;
using L2Task;
using L2MobTask;

public  class AnuBeamBase : L2TaskSystemBase
{
    public int beamCount;

	public GameObject beamPrefab;

	private Anu anu;
	private GameObject myJoint;
	private float jointDist;
	private float jointRad;
	private int moveParts;
	private AnuBeam[] beamParts;
	private int stId;
	private int endId;

	private int sta;



	/// <param name="a"></param>
	/// <param name="joint"></param>
	/// <param name="pow"></param>
	/// <param name="udFlg"></param>
	public void setAnu(Anu a,GameObject joint,int pow,byte udFlg)
	{
		anu = a;
		myJoint = joint;

		Vector3 myPos = myJoint.transform.position;
		Vector3 anuPos = anu.gameObject.transform.position;
		float dy = myPos.y - anuPos.y;
		float dx = myPos.x - anuPos.x;

		Vector2 dAns = new Vector2();
		// The line through Anu and the joint is met with its perpendicular through the origin, so
		// dAns is the foot of the perpendicular from the origin.
		float a1 = (myPos.y - anuPos.y) / (myPos.x - anuPos.x);
		float b1 = anuPos.y - a1 * anuPos.x;
		float a2 = -1.0f / a1;
		dAns.x = b1 / (a2 - a1);
		dAns.y = a2 * dAns.x;

		Vector2 t = new Vector2();
		float r = anu.scCon.circleR;
		
		// The acos term is the angle between dAns and the points where the line crosses the circle
		// of radius r. It is added or subtracted by which side of x = 0 the joint is on, which
		// picks one crossing, t.
		float acosAns = Mathf.Acos(Mathf.Sqrt(dAns.y* dAns.y +dAns.x*dAns.x)/r);
		float atan2Ans = Mathf.Atan2(dAns.y, dAns.x);
		if(myPos.x > 0)
		{
			acosAns = acosAns + atan2Ans;
			acosAns = acosAns > Mathf.PI ? acosAns - Mathf.PI*2 : acosAns;
		}
		else
		{
			acosAns = atan2Ans - acosAns;
			acosAns = acosAns < -Mathf.PI ? acosAns + Mathf.PI * 2 : acosAns;
		}
		

		t.x = r * Mathf.Cos(acosAns);
		t.y = r * Mathf.Sin(acosAns);

		jointRad = Mathf.Atan2(dy, dx);

		dx = t.x - myPos.x;
		dy = t.y - myPos.y;

		jointDist = Mathf.Sqrt(dx * dx + dy * dy);

		// There is one moving segment per 15 units; e.g. a distance of 100 gives round(6.67) = 7.
		// beamCount is raised to that count if it is smaller.
		moveParts = Mathf.RoundToInt(jointDist / 15.0f);
		if(beamCount < moveParts)
		{
			beamCount = moveParts;
		}

		beamParts = new AnuBeam[beamCount];


		float backZ = anu.scCon.frontZ;
		float pwd = backZ - 1.0f - 5.0f ;
		// pwd2 is read only for indices from moveParts upward, so when beamCount equals moveParts
		// its divide by zero is never used.
		float pwd2 = pwd / (beamCount - moveParts);

		const float a3 = 5.29f;
		float zCol = 0;
		const float fb = 0.3f;
		// The moving segments step back from z 5.29 by 0.3 in all; e.g. moveParts 10 gives 5.29,
		// 5.26, ... 5.02. The rest start at 4.99 and climb by pwd2.
		float pwb = fb / moveParts;
		for (int i = 0; i < beamCount; i++)
		{
			if (i < moveParts )
			{
				zCol = a3 - i * pwb;
			}
			else
			{
				zCol = (a3 - fb) + (i - moveParts) * pwd2;
			}


			beamParts[i] = Object.Instantiate(beamPrefab, base.transform.position, Quaternion.identity).GetComponent<AnuBeam>();

			beamParts[i].setBeamBase(this, udFlg);
			beamParts[i].setScrollController(anu.scCon, anu);
			beamParts[i].initTask();
			beamParts[i].setWeaponParameter(
				MoveCharacterBase.ObjectDirection.LEFT,
				jointRad, jointRad, 1.0f, pow, 0.0f
				);


			beamParts[i].setZPos(zCol);
		}

		sta = 0;
	}

	/// <returns></returns>
	public override bool Back()
	{
		return true;
	}


	private void laserBeamAction()
	{
		for(int i = 0; i < beamCount;i++)
		{
			// Segments with stId <= i < endId are on; every other segment is off.
			if(i < stId || i >= endId)
			{
				beamParts[i].setBeamActive(false);
			}
			else
			{
				beamParts[i].setBeamActive(true);
			}
		}
	}

	/// <param name="anuRad"></param>
	public void setLaserPartsPosition(float anuRad)
	{

		float addjRad = jointRad + anuRad;
		if(addjRad < -Mathf.PI)
		{
			addjRad = addjRad + Mathf.PI * 2;
		}
		else if(addjRad > Mathf.PI)
		{
			addjRad = addjRad - Mathf.PI*2;
		}

		Vector3 myPos = myJoint.transform.position;
		// The segments past the moving ones all sit at r, which is circleR minus the joint's
		// radius, along the same angle.
		float r = anu.scCon.circleR - Mathf.Sqrt(myPos.y*myPos.y+myPos.x*myPos.x);
		Vector2 myPos2 = myPos;
		float scon = anu.scCon.frameRotationRad;
		float dist = 0.0f;

		for (int i = 0; i < beamCount; i++)
		{
			if(i < moveParts)
			{
				// e.g. segment 3 sits 45 units from the joint.
				dist = 15.0f * i;
				myPos2.x = myPos.x + dist * Mathf.Cos(addjRad);
				myPos2.y = myPos.y + dist * Mathf.Sin(addjRad);
			}
			else
			{
				myPos2.x = myPos.x + r * Mathf.Cos(addjRad);
				myPos2.y = myPos.y + r * Mathf.Sin(addjRad);
			}
			// frameRotationRad is passed as an increment, so each segment's own angle builds up
			// the stage rotation.
			beamParts[i].setBeamPosition(ref myPos2,scon);


		}

	}

	public void startBeam()
	{
		if(sta == 0)
        {
			sta = 1;
        }
	}

	public void stopBeam()
	{
		// Only a fully grown beam (state 2) retracts from its start. Any other state enters the
		// sliding retreat in the default case.
		if(sta == 2)
        {
			sta = 3;
        }
        else
        {
			sta = 4;
        }
	}

	/// <returns></returns>
	public override bool Farst()
	{
		
		switch (sta)
		{
			case 0:
				break;
			case 1:
				{
					// One segment is added per call; e.g. with beamCount 3, three calls light 0,
					// then 0-1, then 0-2, and the beam then holds in state 2.
					endId++;
					if(endId >= beamCount)
                    {
						sta = 2;
                    }
					laserBeamAction();
				}
				break;
			case 2:
				{
					laserBeamAction();
				}
				break;
			case 3:
                {
					stId++;
					if(stId >= beamCount)
                    {
						sta = 0;
						stId = 0;
						endId = 0;

						for (int i = 0; i < beamCount; i++)
						{
							beamParts[i].setBeamActive(false);
						}
					}
					else
					{
						laserBeamAction();
					}
				}
                break;
			default:
				{
					// Both ends advance, so the lit window slides outward until stId reaches
					// beamCount, with endId capped at beamCount.
					stId++;
					if(stId >= beamCount)
                    {
						sta = 0;
						stId = 0;
						endId = 0;

						for (int i = 0; i < beamCount; i++)
						{
							beamParts[i].setBeamActive(false);
						}
					}
					else
					{
						endId++;
						if(endId > beamCount)
                        {
							endId = beamCount;
                        }
						laserBeamAction();
					}
				}
                break;
		}


		return true;
	}

	public override void Final()
	{

	}
	public override void Hit()
	{

	}
	public override void Init()
	{

	}

	
	public override void pause(int level)
	{

	}
}
