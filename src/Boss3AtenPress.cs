/*
 * A press falls onto the ground. startFall places it at the top of the view under additive
 * blending and plays a start animation. groundFirst then drops it, catches the landing, plays the
 * end animation with a sound and a screen shake, and returns to idle. Hits are processed only
 * while the press is off the ground.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Boss3AtenPress : GroundCharacter {

	private SpriteStudioContainer	mainSS;
	private int		animeId;
	private int		startId;
	private int		finishId;
	
	/// <summary>
	/// This override is empty, so the base damage-color recovery is replaced with nothing for this
	/// sprite.
	/// </summary>
	protected override void	recoverEnemyDamageColor()
	{
	}
	
	public override void	groundInit()
	{
		width = 10;
		height = 10;
		gravity = 0.25f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		startId = mainSS.getAnimeIndexNo("guardian4start");
		animeId = mainSS.getAnimeIndexNo("guardian4");
		finishId = mainSS.getAnimeIndexNo("guardian4end");
		resetActionCharacter(true);
		mainSS.setAnimeActive(false);
		this.locMode = this.preLocMode = MoveCharacterBase.LocationMode.CANNTOACT;
		renderCheckSkip = true;
	}
	
	public void setParameter( int pow, float spd )
	{
		this.bodyAttackPower = this.weaponAttackPower = pow;
		Speed = spd;
	}
	
	public void	startFall()
	{
		this.actionPosition.y = this.myView.LimitTop;
		this.hSpeed = 0;
		this.vSpeed = 0;
		this.locMode = this.preLocMode = MoveCharacterBase.LocationMode.CANNTOACT;
		mainSS.setAnimeActive(true);
		// The arguments are alpha, red, green and blue, so under the ADD blend set in groundInit
		// no color is added.
		mainSS.setColor(1,0,0,0);
		mainSS.setAnime( startId, 1, 0, 1.0f);
		fz = 11;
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
	
	public override void Hit()
	{
		if ( locMode != MoveCharacterBase.LocationMode.GROUND )
		{
			base.Hit();
		}
		else
		{
			// While grounded, the hit totals are cleared instead of passed to base.Hit.
			totalDmg = totalHit = totalGuard = totalShield = hitResCount = 0;
		}
	}
	
	public override bool groundFirst()
	{
		switch( fz )
		{
		case 0:
			break;
			
		case 11:
			if ( mainSS.AnimeEndFlag )
			{
				// The press is launched downward at -2 * Speed, so Speed 1.5 gives a vSpeed of -3.
				this.vSpeed = -2 * Speed;
				this.locMode = this.preLocMode = MoveCharacterBase.LocationMode.OUTOFTIME;
				mainSS.setAnime( animeId, 1, 0, 1.0f);
				fz = 1;
			}
			break;
			
		case 1:
			switch( locMode )
			{
				case MoveCharacterBase.LocationMode.GROUND:
					switch( preLocMode )
					{
					// This acts only on the frame where locMode turns GROUND while preLocMode is
					// not GROUND yet, so the landing sound and shake fire once.
					case MoveCharacterBase.LocationMode.GROUND:
						break;
					default:
						this.vSpeed = 0;
						mainSS.setAnime( finishId, 1 );
						playSE(159);
						setScreenShakeOrder(0,4,0.7f);
						fz++;
						break;
					}
					break;
				}
			break;

		case 2:
			if ( mainSS.AnimeEndFlag )
			{
				mainSS.setAnimeActive(false);
				fz = 0;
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
		// The color blend is torn down while mainSS is still referenced.
		mainSS.destroyColorBlend();
		mainSS = null;

		base.Final();
	}
}
