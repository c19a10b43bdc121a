/*
 * Grows a projectile at a joint, then fires it toward the player and removes it once it leaves the
 * view, or fades it out if braked first. setBlackHallParameter arms it at scale 0.25 with no
 * damage. While fz is 0, each groundFirst call enlarges it and pins it to myJoint. shotBlackHall
 * gives it its power and a velocity. brakeBlackHall, honoured only while still growing, stops it
 * and starts an alpha fade. A reset sets deleteFlg, after which groundFirst returns false at once.
 */
using UnityEngine;

public class EchidnaBlackHallBullet : L2MobTask.GroundCharacter
{
	private L2MobTask.SpriteStudioContainer		mainSS;
	
	private bool				deleteFlg = false;
	
	private GameObject			myJoint;
	
	private float				moveSpd;

	private float				sclSpd;
	private int					power;
	
	public EchidnaBlackHallBullet(){
	}
	
	protected override void recoverEnemyDamageColor(){
	}
	
	public void	setBlackHallParameter( int pow, float spd, float gainSpeed, GameObject jo ){
		Vector3		pos = base.gameObject.transform.localScale;
		
		weaponAttackPower = bodyAttackPower = 0;
		power = pow;
		moveSpd = spd;
		
		// gainSpeed becomes a per-call scale step: gainSpeed 5 adds 0.05 per call, so scale goes
		// from 0.25 to 1.0 in 15 calls.
		sclSpd = 0.01f * gainSpeed;
		
		pos.x = pos.y = 0.25f;
		base.gameObject.transform.localScale = pos;
		
		myJoint = jo;
		mainSS.setAnimeActive( true );
		mainSS.setColor( 1.0f, 0f, 0f, 0f );
		mainSS.setAnime( mainSS.getAnimeIndexNo( "bullet2" ), 0, 0, 1.0f );
	}
	
	public void	shotBlackHall(){
		Vector3		pss = sys.getPlayer().gameObject.transform.position;
		
		// Aims 15 units above the player; Atan2 gives the direction, and Cos and Sin split moveSpd
		// into speeds whose total size is moveSpd.
		pss.y += 15.0f;
		float	angle = Mathf.Atan2( pss.y - actionPosition.y, pss.x - actionPosition.x );

		hSpeed = moveSpd * Mathf.Cos( angle );
		vSpeed = moveSpd * Mathf.Sin( angle );
		
		weaponAttackPower = bodyAttackPower = power;
		fz = 1;
	}
	
	public void	brakeBlackHall(){
		if ( fz == 0 ){
			hSpeed = 0;
			vSpeed = 0;
			fz = 2;
		}
	}
	
	public override bool	groundFirst(){
		if ( deleteFlg == true ){
			return false;
		}
		
		mainSS.getNewAttackId();
		
		switch ( fz ){
		  case 0:
			{
				Vector3	scl = base.gameObject.transform.localScale;
				
				scl.x += sclSpd;
				scl.y = scl.x;
				
				base.gameObject.transform.localScale = scl;
				// The hit box follows the scale, so at scale 1.0 it is 20 by 20.
				width = 20f * scl.x;
				height = 20f * scl.y;
				
				actionPosition.x = myJoint.transform.position.x;
				actionPosition.y = myJoint.transform.position.y;
			}
			break;
		  case 1:
			// Removes itself once it is past a view edge by more than its own size.
			if ( hOver < -width || hOver > width || vOver < -height || vOver > height ){
				taskDead();
				taskOut();
				return false;
			}
			break;
		  default:
			{
				float	alp = mainSS.alpha;
				// Alpha drops 0.016 per call, so from 1.0 it goes below zero on the 63rd call.
				alp -= 0.016f;
				
				if ( alp < 0 ){
					taskDead();
					taskOut();
					return false;
				}
				else {
					mainSS.setColor( alp, 0, 0, 0 );
				}
			}
			break;
		}
		
		return true;
	}
	public override bool	groundBack(){
		return true;
	}
	
	public override void	groundInit(){
		width  = 20.0f;
		height = 20.0f;
		
		gravity	= 0.125f;
		
		mainSS = SSContainers[ 0 ];
		mainSS.initSSData();
		mainSS.setColorBlendMode( L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f, 0, 0, 0 );
		mainSS.setAnimeActive( false );
		
		deleteFlg = false;
		locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.STAY;
		resetParameter();
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		setCenterHeightMode( 1 );
		renderCheckSkip = true;
		
		nowHp = 1;
	}
	
	public override void	resetActionCharacter( bool total_reset ){
		deleteFlg = true;
	}
	
	public override void	Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
