/*
 * Runs a stationary trap. It waits until the player event matches the mask and the player stands
 * inside its 30x30 box, then plays preAttack, attack and end one after another and removes itself.
 * Death is checked before the state switch, so a killed trap stops its animation and runs its
 * death handling exactly once.
 */
using UnityEngine;

using L2MobTask;

public class Agasra : GroundCharacter {
	
	private SpriteStudioContainer	mainSS;
	
	private int						attackId;
	private int						endId;
	private int						preAttackId;
	private int						waitId;
	
	private Rect					hitRect;
	
	
	public override bool groundBack(){
		
		if( nowHp < 1 && fz < deadSta ){
			fz = deadSta;
		}
		
		return true;
	}
	
	public override bool groundFirst(){
		
		// fz++ moves past deadSta, so this block runs only on the first frame of death. The early
		// return skips the attack states.
		if( fz == deadSta ){
			mainSS.pauseAnime( true );
			taskDead();
			changeEnemyDamageColor();
			fz++;
			return true;
		}
		
		switch( fz ){
			case 0:
				// Reacts only when any bit of 80 is set in the player's actionEvent.
				if( ( sys.getPlayerEvent().actionEvent & 80 ) != 0 ){
					// The box is centred half a height above actionPosition, so it reaches upward
					// from the trap's base.
					Vector2		hitCenter = new Vector2( actionPosition.x,actionPosition.y+height*0.5f );
					Vector3		pPos = sys.getPlayer().transform.position;
	
					hitRect.center = hitCenter;
					pPos.y += 5;	//プレイヤー中心位置
					
					if( hitRect.Contains( pPos ) ) {
						fz = 1;
						mainSS.setAnime( preAttackId,1,0,Speed );
					}
					
				}
				break;
				
			case 1:
				if( mainSS.AnimeEndFlag ){
					mainSS.setAnime( attackId,1,0,Speed );
					fz = 2;
				}
				break;
				
			case 2:
				if( mainSS.AnimeEndFlag ){
					mainSS.setAnime( endId,1,0,Speed );
					fz = 3;
				}
				break;
				
			case 3:
				if( mainSS.AnimeEndFlag ){
					// 255 is matched by no case, so nothing more runs before taskOut.
					fz = 255;
					mainSS.setAnimeActive( false );
					taskOut();
				}
				break;
			
			default:
				break;
		}
		
		
		return true;
	}
	
	public override void groundInit (){
		
		hitRect = new Rect();
		
		mainSS = SSContainers[0];
		mainSS.initSSData();
		width =30;
		height = 30;
		hitRect.height = height;
		hitRect.width = width;
		
		hSpeed = 0;
		vSpeed = 0;
		gravity = 0;
		
		attackId = mainSS.getAnimeIndexNo("attack");
		endId = mainSS.getAnimeIndexNo("end");
		preAttackId = mainSS.getAnimeIndexNo("preAttack");
		waitId = mainSS.getAnimeIndexNo("wait");
		
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1,0,0,0 );
		
		nowHp = 1;
	}
	
	
	public override void resetActionCharacter( bool total_reset ){
		
		if( total_reset ){
			nowHp = 1;
		}
		
		if( nowHp > 0 ){
			
			if( !resetParameter() ){
				taskOut();
				return;
			}
			
			groundReset();
			fz = 0;
			
			mainSS.setColor(1,0,0,0);
			mainSS.setAnimeActive(true);
			mainSS.setAnime( waitId,0,0,Speed );
			// The attack uses the same power as body contact.
			weaponAttackPower = bodyAttackPower;
		}else{
			taskOut();
		}
	}
	
	public override void Final(){
		mainSS.destroyColorBlend();
		mainSS = null;
		
		base.Final();
	}
	
}
