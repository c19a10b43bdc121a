/*
 * Runs an enemy that drops in from above the view at 5 units per frame and brakes to a hover. It
 * then bobs up and down on a sine wave, and the subclass's attackAction runs every frame. State
 * 255 is a hold state: it counts down count and then resumes the descent, or resumes early once
 * the partner's HP drops below 6. resetActionCharacter places the enemy above LimitTop and
 * computes where it brakes.
 */
using UnityEngine;

using L2MobTask;

public abstract class AbstractFuRaiBase : GroundCharacter {
	
	public AbstractFuRaiBase	partnerObj;
	
	public GameObject		weaponPrefab;
	
	public int				hardModeDifficulty;
	
	protected SpriteStudioContainer	mainSS;
	
	protected int			waitId;
	protected int			deadId;
	
	protected int			count;
	
	protected float			baseYPos;
	protected float			brakePosY;
	protected float			rad;
	protected float			addRad;
	
	protected GameObject	weaponJoint;
	
	protected bool			hardmode;
	
	public abstract void attackAction();
	public abstract void furaiReset();
	
	
	public override bool groundFirst(){
		
		switch( fz ){
			case 255:				//もう一人と合体して減速するフラグ
				// Once the countdown runs out, or the partner falls under 6 HP, the descent
				// restarts at -5 from state 0.
				count--;
				if( count < 1 ){
					count = 0;
					vSpeed = -5.0f;
					fz = 0;
				}else{
					if( partnerObj.NowHitPoint < 6 ){			//合体突撃演出開始
						count = 0;
						vSpeed = -5.0f;
						fz = 0;
					}
				}
				break;
			
			case 0:
				// Brakes once it is below brakePosY, adding 0.25 per frame. From -5 it takes 20
				// frames to stop.
				if( actionPosition.y < brakePosY ){
					vSpeed += 0.25f;
					if( vSpeed > 0 ){
						vSpeed = 0;
						fz = 1;
						// The stopping point becomes the centre of the bob, so the bob is centred
						// where the enemy actually stopped, not at the planned height.
						baseYPos = actionPosition.y;
						rad = 0;
						switch( MoveDirection ){
							case ObjectDirection.LEFT:
								// 0.3 degrees per frame, so one full bob takes 1200 frames. Facing
								// decides the sign.
								addRad = 0.3f/180.0f*Mathf.PI;
								break;
							default:
								addRad = -0.3f/180.0f*Mathf.PI;
								break;
						}
					}
				}
				break;
			
			case 1:
				fz = 2;
				break;
			
			case 2:
				rad += addRad;
				switch( MoveDirection ){
					case ObjectDirection.LEFT:
						rad = rad > Mathf.PI ? rad-L2Global.PI2 : rad;
						break;
					default:
						rad = rad < -Mathf.PI ? rad+L2Global.PI2 : rad;
						break;
				}
				// Bob amplitude of 70 units around baseYPos.
				actionPosition.y = baseYPos+70.0f*Mathf.Sin( rad );
				
				attackAction();
				break;
			
			
			case 1024:					//やられたフラグ
				// Runs once. fz++ leaves the death state after taskDead and the dead clip start.
				fz++;
				taskDead();
				
				changeEnemyDamageColor();
				mainSS.setAnime( deadId,1,0,1.0f );
				break;
		}
		return true;
	}
	
	public override bool groundBack(){
		if( fz < deadSta && nowHp < 1 ){
			fz = deadSta;
		}
		
		return true;
	}
	
	
	public override void groundInit(){
		width = 18;
		height = 80;
		
		gravity = 0.125f;
		
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1,0,0,0 );
		mainSS.setAnimeActive(false);
		waitId = mainSS.getAnimeIndexNo("wait");
		deadId = mainSS.getAnimeIndexNo("dead");
		
		weaponJoint = mainSS.getPartsJointObject("joint");
		
		pl = sys.getPlayer();
		
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition-actionPosition.z;
		
		preLocMode = locMode = LocationMode.DUMMY;
		
		// Hard mode is decided once here from the game level, not on each reset.
		hardmode = sys.getGameLevel() >= hardModeDifficulty;
		
		nowHp = 1;
	}
	
	public override void resetActionCharacter( bool total_reset ){
		
		if( total_reset ){
			nowHp = 1;
		}
		
		if( nowHp > 0 ){
			if( resetParameter() ){
				mainSS.setColor(1,0,0,0);
				mainSS.setAnimeActive(true);
				mainSS.setAnime( waitId,0,0,Speed );
				fz = 0;
				
				actionPosition.y = myView.LimitTop+10;
				
				hSpeed = 0;
				vSpeed = -5.0f;
				
				// The hover centre is 40 units below the middle of the view. Braking begins 45.125
				// above it.
				baseYPos = myView.LimitBottom+(myView.LimitTop - myView.LimitBottom)*0.5f-40;
				brakePosY = baseYPos+45.125f;
				
				furaiReset();
			}else{
				taskOut();
			}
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
