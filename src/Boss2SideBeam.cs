/*
 * A side laser runs on fz: shotLaser plays a warm-up animation, then the beam animation, then
 * hides the sprite and returns to idle at fz 0. One overload takes a fixed position and facing.
 * The other takes an angle and relies on setLaserJoint, whose joint position overwrites
 * actionPosition at the end of every groundFirst. Owners poll isWaiting before firing and
 * isLaserEnd to learn when the early beam frames are over.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Boss2SideBeam : GroundCharacter {

	private SpriteStudioContainer	mainSS;
	private int		preId;
	private int		beamId;
	private GameObject	laser_joint;

	public override void	groundInit()
	{
		width = 10;
		height = 10;
		gravity = 0;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		preId = mainSS.getAnimeIndexNo("sidelaserPre");
		beamId = mainSS.getAnimeIndexNo("sidelaser");
		resetActionCharacter(true);
		mainSS.setAnimeActive(false);
		this.locMode = this.preLocMode = MoveCharacterBase.LocationMode.CANNTOACT;
		zDrawOffset = -0.5f;
		fz = 0;
		renderCheckSkip = true;
	}
	
	protected override bool resetParameter()
	{
		if ( base.resetParameter() )
		{
			return true;
		}
		return false;
	}
	
	public override void	resetActionCharacter( bool total_reset )
	{
		if ( total_reset )
		{
			resetParameter();
		}
	}
	
	public void setLaserParameter( int pow, float spd )
	{
		this.BaseAttackPower = this.HardestAttackPower = this.bodyAttackPower = this.weaponAttackPower = pow;
		Speed = spd;
	}
	
	//坐標と方向を指定して動く
	public void	shotLaser(ObjectDirection dir, ref Vector3 pos)
	{
		if ( fz == 0 )
		{
			actionPosition = pos;
			this.MoveDirection = dir;
			switch(MoveDirection)
			{
			// LEFT leaves the sprite unrotated, and every other direction turns it 180 degrees
			// about z.
			case ObjectDirection.LEFT:		mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis(  0, Vector3.forward);	break;
			default:						mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis(180, Vector3.forward);	break;
			}
			mainSS.setAnimeActive(true);
			mainSS.setAnime( preId, 1, 0, Speed);
			fz = 1;
		}
	}
	
	public void	setLaserJoint(GameObject joint)
	{
		laser_joint = joint;
	}
	
	//座標はジョイントより自動取得し、角度を指定して動く
	public void	shotLaser(float deg)
	{
		if ( fz == 0 )
		{
			mainSS.setAnimeActive(true);
			mainSS.setAnime( preId, 1, 0, Speed);
			fz = 1;
		}
		// This call sits outside the idle check, so calling it again while the laser runs re-aims
		// it.
		setRotate(deg);
	}
	
	public void	setRotate(float deg)
	{
		mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(deg, Vector3.forward);
	}
	
	public override bool groundFirst()
	{
		switch( fz )
		{
		case 0:
			break;
		case 1:
			if ( mainSS.AnimeEndFlag )
			{
				mainSS.setAnime( beamId, 1, 0, Speed);
				fz++;
			}
			break;
			
		case 2:
			if ( mainSS.AnimeEndFlag )
			{
				mainSS.setAnimeActive(false);
				fz = 0;
			}
			break;

		case 0x400:
			if ( mainSS.AnimeEndFlag )
			{
				mainSS.setAnimeActive(false);
				fz++;
			}
			break;
		}
		
		if ( laser_joint != null )
		{
			actionPosition = laser_joint.transform.position;
		}

		return true;
	}

	
	public bool	isLaserEnd()
	{
		// This returns false only during the first 40 frames of the beam animation. For example,
		// beam frame 39 gives false, while frame 40, the warm-up or idle gives true.
		if ( mainSS.CurrentAnimeIndex == beamId && mainSS.getCurrentFrameNo() < 40 )
		{
			return false;
		}
		return true;
	}

	public bool	isWaiting()
	{
		if ( fz == 0 )
		{
			return true;
		}
		return false;
	}
	
	public void	forceFinish()
	{
		if ( fz != 0 )
		{
			// Mid-shot, the beam animation is set to complete at speed 1.0f and fz jumps to
			// DeadSTANo. When idle, fz becomes 0x401, which no groundFirst case handles.
			mainSS.setCompletionAnime( beamId, 0, 10, 1.0f );
			fz = DeadSTANo;
		}
		else
		{
			fz = 0x401;
		}
	}
	
	public override bool groundBack()
	{
		return true;
	}
	
	public override void Final()
	{
		laser_joint = null;
		mainSS = null;

		base.Final();
	}
}
