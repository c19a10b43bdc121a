/*
 * A punch sweeps in from one side of the view. setPunch, accepted only when idle, places it at the
 * given height on the edge opposite its facing and plays the matching animation. groundFirst hides
 * it and returns to idle when the animation ends.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Boss3SidePunch : GroundCharacter {

	private SpriteStudioContainer	mainSS;
	private int		animeId;
	
	public override void	groundInit()
	{
		width = 10;
		height = 10;
		gravity = 0;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		animeId = mainSS.getAnimeIndexNo("guardian7L");
		resetActionCharacter(true);
		fz = 0;
		mainSS.setAnimeActive(false);
		this.locMode = this.preLocMode = MoveCharacterBase.LocationMode.CANNTOACT;
		renderCheckSkip = true;
	}
	
	public void setParameter( int pow, float spd )
	{
		this.bodyAttackPower = this.weaponAttackPower = pow;
		Speed = spd;
	}
	
	public void	setPunch( MoveCharacterBase.ObjectDirection dir, float ypos )
	{
		if ( fz != 0 )
		{
			return;
		}
		this.MoveDirection = dir;
		actionPosition.y = ypos;
		mainSS.setAnimeActive(true);
		switch( MoveDirection )
		{
		case MoveCharacterBase.ObjectDirection.LEFT:
			actionPosition.x = myView.LimitRight;
			// LEFT starts at the right edge with animeId, and RIGHT starts at the left edge with
			// the next index.
			mainSS.setAnime( animeId, 1, 0, Speed);
			break;
		case MoveCharacterBase.ObjectDirection.RIGHT:
			actionPosition.x = myView.LimitLeft;
			mainSS.setAnime( animeId + 1, 1, 0, Speed);
			break;
		}

		fz = 1;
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
	
	public override bool groundFirst()
	{
		switch( fz )
		{
		case 0:
			break;
		// Any nonzero state only waits for the animation to finish.
		default:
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
		mainSS = null;

		base.Final();
	}
}
