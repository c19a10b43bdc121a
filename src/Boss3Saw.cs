/*
 * A rolling saw blade is launched by setSawParameter at an angle under gravity, spinning at a rate
 * matched to its speed. Once it lands, it rolls along the ground until it touches a wall, runs out
 * of HP, or takes a hit that does nothing. The dying states make it harmless, fade it out and
 * remove the task. Falling below the view removes it once its particles have drained.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Boss3Saw : GroundCharacter {

	private SpriteStudioContainer	mainSS;
	private int		animeId;
	private float	moveRad;
	private float	rotDeg;
	private float	moveSpd;
	private float	rotSpd;

	public override void	groundInit()
	{
		width = 20;
		height = 20;
		gravity = 0.125f;
		setCenterHeightMode(1);
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		mainSS.setColor(1,0,0,0);
		animeId = mainSS.getAnimeIndexNo("bullet1");
		resetActionCharacter(true);
		mainSS.setAnimeActive(false);
		this.locMode = this.preLocMode = MoveCharacterBase.LocationMode.CANNTOACT;
		renderCheckSkip = true;
	}
	
	
	public void	setSawParameter( MoveCharacterBase.ObjectDirection dir, int pow, float spd, bool anuMode = true )
	{
		this.weaponAttackPower = this.bodyAttackPower = pow;
		Speed = spd;
		moveSpd = 1.25f * Speed;
		// The spin matches a radius-10 wheel rolling moveSpd per update. For example, Speed 1
		// gives moveSpd 1.25 and rotSpd = 360 * 1.25 / 62.83, about 7.16 degrees.
		rotSpd = 360 * moveSpd / (2 * Mathf.PI * 10);
		this.MoveDirection = dir;
		switch( this.MoveDirection )
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			// The base angle is 135 degrees for LEFT and 45 for RIGHT, plus a random offset. For
			// example, getRandom returning 7 gives 135 + 2 * 2.5 = 140 degrees.
			moveRad = (135 + (MoveCharacterBase.getRandom(10)-5) * 2.5f) * L2Global.DegToRad;
			break;
		case MoveCharacterBase.ObjectDirection.RIGHT:
			moveRad = (45 + (MoveCharacterBase.getRandom(10)-5) * 2.5f) * L2Global.DegToRad;
			break;
		}

		if ( anuMode )
		{
			gravity = 0.125f;
		}
		else
		{
			gravity = 0.075f;
		}
		
		// With Speed 1 and 135 degrees, hSpeed is about -0.88 and vSpeed about 0.88.
		hSpeed = moveSpd * Mathf.Cos(moveRad);
		vSpeed = moveSpd * Mathf.Sin(moveRad);
		mainSS.setAnimeActive(true);
		mainSS.setAnime( animeId, 0, 0, Speed);
		this.locMode = this.preLocMode = MoveCharacterBase.LocationMode.OUTOFTIME;

		fz = 0;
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
	
	private bool fallCheck()
	{
		if ( actionPosition.y < (this.myView.LimitBottom-20.0f) )
		{
			int		aliveSe = 0;
			// Emission stops, but the task stays until every live particle is gone, so trails play
			// out.
			for( int i=0; i<ptclCnt; i++ )
			{
				if ( mcParticles[i].isPlaying )
				{
					mcParticles[i].Stop(true);
				}
				aliveSe += mcParticles[i].particleCount;
			}
			if ( aliveSe < 1 )
			{
				taskDead();
				taskOut();
				return true;
			}
		}
		return false;
	}
	
	public override bool groundFirst()
	{
		float	wallPos = 0;

		switch( fz )
		{
		case 0x400:
			// Sleeping with zero attack power, the saw can hurt nothing while it fades.
			locMode = preLocMode = MoveCharacterBase.LocationMode.SLEEPING;
			fz++;
			bodyAttackPower = weaponAttackPower = 0;
			return true;

		case 0x401:
			float	f = mainSS.alpha;
			// Alpha drops 0.016 per frame, so starting from 1 it passes zero on the 63rd frame,
			// when the task is removed.
			f -= 0.016f;
			if ( f > 0 )
			{
				mainSS.setColor(f, mainSS.red, mainSS.green, mainSS.blue);
			}
			else
			{
				f = 0;
				mainSS.setAnimeActive(false);
				taskDead();
				taskOut();
				return false;
			}
			return true;

		}

		
		switch( MoveDirection )
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			rotDeg += rotSpd;
			// The angle is kept within -180 to 180 degrees.
			if ( rotDeg > 180 )
			{
				rotDeg -= 360;
			}
			break;
		case MoveCharacterBase.ObjectDirection.RIGHT:
			rotDeg -= rotSpd;
			if ( rotDeg < -180 )
			{
				rotDeg += 360;
			}
			break;
		}
		mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis(rotDeg, Vector3.forward);

		//本体が動いている最中だけ
		switch( locMode )
		{
		case MoveCharacterBase.LocationMode.GROUND:
			switch( preLocMode )
			{
			case MoveCharacterBase.LocationMode.GROUND:
				switch( MoveDirection )
				{
				case MoveCharacterBase.ObjectDirection.LEFT:
					// The wall is checked only on grounded frames after the landing one, and
					// touching a wall ends the saw.
					if ( this.checkLeftWall(ref this.actionPosition, out wallPos, true ) )
					{
						hSpeed = 0;
						fz = DeadSTANo;
					}
					break;
				case MoveCharacterBase.ObjectDirection.RIGHT:
					if ( this.checkRightWall(ref this.actionPosition, out wallPos, true ) )
					{
						hSpeed = 0;
						fz = DeadSTANo;
					}
					break;
				}
				break;

			// On the landing frame, vertical motion stops and the saw rolls at full moveSpd in its
			// facing direction.
			default:
				vSpeed = 0;
				switch( MoveDirection )
				{
				case MoveCharacterBase.ObjectDirection.LEFT:
					hSpeed = -moveSpd;
					break;
				case MoveCharacterBase.ObjectDirection.RIGHT:
					hSpeed = moveSpd;
					break;
				}
				break;

			}
			break;
		}

		if ( fallCheck() )
		{
			return false;
		}

		return true;
	}
	
	public override bool groundBack()
	{
		if ( fz < DeadSTANo )
		{
			if ( nowHp < 1 )
			{
				fz = DeadSTANo;
				hSpeed = 0;
				vSpeed = 0;
			}
			else
			{
				if ( somethingHit )
				{
					// A hit that caused no damage and no guard also ends the saw.
					if ( totalDmg < 1 && totalGuard < 1 )
					{
						fz = DeadSTANo;
						hSpeed = 0;
						vSpeed = 0;
					}
				}
			}
		}
		return true;
	}
	
	public override void Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;

		base.Final();
	}
}
