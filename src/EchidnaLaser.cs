/*
 * Gives an enemy part one hit point. Once groundBack sees HP below 1 it moves fz to deadSta, and
 * the next groundFirst call marks the part dead and plays the death animation for its facing.
 */
using UnityEngine;

public class EchidnaLaser : L2MobTask.GroundCharacter
{
	private L2MobTask.SpriteStudioContainer		mainSS;
	
	private int							deadId;

	public EchidnaLaser(){
	}
	
	public override bool	groundFirst(){
		int	fStax = fz;
		if ( fStax == deadSta ){
			// Moving fz past deadSta makes this setup run only once.
			++fz;
			taskDead();
			changeEnemyDamageColor();
			switch ( MoveDirection ){
			  case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				mainSS.setAnime( deadId, 1, 0, 1 );
				break;
			  default:
			  case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
				// Right-facing uses the animation at deadId + 1.
				mainSS.setAnime( deadId + 1, 1, 0, 1 );
				break;
			}
		}
		else {
		}
		return true;
	}
	
	public override bool groundBack(){
		if ( fz < deadSta ){
			if ( nowHp < 1 ){
				fz = deadSta;
			}
		}
		
		return true;
	}
	
	public override void	groundInit(){
		width  = 10.0f;
		height = 10.0f;
		
		gravity	= 0.125f;
		
		mainSS = SSContainers[ 0 ];
		mainSS.initSSData();
		deadId = mainSS.getAnimeIndexNo( "deadL" );
		mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f, 0, 0, 0 );
		mainSS.setAnimeActive( false );
		
		renderCheckSkip = true;
		nowHp = 1;
	}
	
	protected override bool resetParameter(){
		return base.resetParameter();
	}
	
	public override void resetActionCharacter( bool total_reset ){
		// A full reset restores the single hit point; a laser still at zero HP, or whose
		// resetParameter fails, is removed instead.
		if ( total_reset == true ){
			nowHp = 1;
		}
		
		if ( nowHp > 0 ){
			if ( resetParameter() == true ){
			}
			else {
				taskOut();
			}
		}
		else {
			taskOut();
		}
	}
	
	public override void	Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
