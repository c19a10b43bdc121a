/*
 * A pipe follows a boss joint and, on request, plays a wind-up animation, fires one homing bullet
 * from its "joint" part, plays an attack animation and goes back to idle, with fz holding the
 * state between frames. The owner must call setParentJoint before the first groundFirst, because
 * the joint is read every frame without a check. After that the owner polls isAttackable and calls
 * setPipeAttack, or calls forceFinish to wind the pipe down.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Boss2Pipe : GroundCharacter {

	public GameObject	bulletPrefab;
	private SpriteStudioContainer	mainSS;
	private GameObject			joint;
	private GameObject			parentJoint;
	private int		bulletPow;
	private float	bulletSpd;
	private int		attackId;
	private int		preId;
	private float	bulletDeg;

	public int			baseBulletPower = 8;
	public int			hardestBulletPower = -1;
	public float		baseBulletSpeed = 1.0f;
	public float		hardestBulletSpeed = -1;

	public override void	groundInit()
	{
		width = 10;
		height = 10;
		gravity = 0;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		attackId = mainSS.getAnimeIndexNo("attackL");
		preId = mainSS.getAnimeIndexNo("preL");
		joint = mainSS.getPartsJointObject("joint");
		// Right-facing animations are taken as the index just after the left ones. The bullet
		// angle mirrors about -90 degrees: -70 against -110.
		if ( MoveDirection == ObjectDirection.RIGHT )
		{
			attackId = attackId + 1;
			preId = preId + 1;
			bulletDeg = -70;
		}
		else
		{
			bulletDeg = -110;
		}
		mainSS.setAnimeActive(false);
		pl = sys.getPlayer();
		this.locMode = this.preLocMode = MoveCharacterBase.LocationMode.CANNTOACT;
		renderCheckSkip = true;
	}
	
	protected override bool resetParameter()
	{
		if ( base.resetParameter() )
		{
			// On each total reset, getLevelModValue scales power and speed between the base and
			// hardest values.
			bulletPow = getLevelModValue( baseBulletPower, hardestBulletPower );
			bulletSpd = getLevelModValue( baseBulletSpeed, hardestBulletSpeed );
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
	
	public void setParentJoint( GameObject jo )
	{
		parentJoint = jo;
	}

	public void	setPipeAttack()
	{
		if ( fz == 0 )
		{
			mainSS.setAnimeActive(true);
			mainSS.setAnime( preId, 1, 0, Speed);
			fz = 1;
		}
	}
	
	public bool	isAttackable()
	{
		if ( fz == 0 )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// From idle, fz becomes 0x401, which no groundFirst case handles, so the pipe stays inert and
	/// isAttackable returns false. Mid-attack, fz jumps to DeadSTANo and the wind-up animation is
	/// set to complete.
	/// </summary>
	public void	forceFinish()
	{
		if ( fz == 0 )
		{
			fz = 0x401;
		}
		else
		{
			fz = DeadSTANo;
			mainSS.setCompletionAnime( preId, 0, 10, Speed);
		}
	}
	
	public override bool groundFirst()
	{
		// The pipe tracks the parent joint in every state, idle included.
		actionPosition = parentJoint.transform.position;
		this.transform.position = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);

		switch( fz )
		{
		case 0:
			break;
		case 1:
			if ( mainSS.AnimeEndFlag )
			{
				fz++;
				mainSS.setAnime( attackId, 1, 0, Speed);
				// The bullet spawns at the "joint" part and runs one task layer above the pipe,
				// with bulletPow, speed 1.0f and bulletDeg.
				GameObject	obj = GameObject.Instantiate(bulletPrefab, joint.transform.position, Quaternion.identity);
				HomingEnemyBullet	hc = obj.GetComponent<HomingEnemyBullet>();
				hc.initTask( this.taskLayerNo +1 );
				hc.setBulletParameter( bulletPow, 1.0f, bulletDeg, "bullet" );
				playSE(51,0.8f);
				playSE(48,1.0f,0.8f);
			}
			break;
		case 2:
			if ( mainSS.AnimeEndFlag )
			{
				fz = 0;
				mainSS.setAnimeActive(false);
			}
			break;
		case 0x400:	//pre
			if ( mainSS.AnimeEndFlag )
			{
				taskDead();
				taskOut();
				fz++;
			}
			break;
		}


		return true;
	}
	
	public override bool groundBack()
	{
		return true;
	}
	
	public override void Final()
	{
		mainSS = null;

		base.Final();
	}
}
