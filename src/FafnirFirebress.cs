/*
 * Runs a single breath flame that is shot at a slightly random angle, lives for a set number of
 * frames, then fades and shrinks away. setBressParameter is called after groundInit and sets
 * power, speed, angle and lifetime. groundFirst counts down the lifetime and slows the flame when
 * it lands from a fall. It returns false once the flame has faded, left the view's sides or died.
 * A guarded hit in groundBack moves it to the dead state.
 */
using UnityEngine;
using L2MobTask;
public class FafnirFirebress : GroundCharacter
{
	private SpriteStudioContainer mainSS;
	private bool delflg;
	private int ttl;						// 生存フレーム
	private float baseSpd;					// AIを入れない場合の速度

	public override void groundInit()
	{
		delflg = false;
		mainSS = SSContainers[0];
		ttl = 0;
		fz = 0;
		width  = 15f;
		height = 20f;
		Weight = 0;
		gravity = 0f;
		mainSS.setAnimeActive( true );
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.MUL );
		mainSS.setColor( 1f, 1f, 1f, 1f );
	}

	protected override void changeEnemyDamageColor()
	{
	}
	protected override void recoverEnemyDamageColor()
	{
	}
	/// <summary>
	/// Restores one hit point and the bouncing mode unless delflg is set.
	/// </summary>
	public override void resetActionCharacter( bool total_reset )
	{
		if( !delflg )
		{
			nowHp = 1;
			locMode = preLocMode = LocationMode.ENEMY_BOUND;
		}
	}
	public void setBressParameter( int atkPower, float bressSpd, float fireRad, int liveFrames )
	{ // 設定した情報をセットする
		bodyAttackPower = weaponAttackPower = atkPower;
		Speed = bressSpd;
		fireRad -= 1.5707964f;
		// Of the ten results, two add and two subtract the larger offset, two add and two subtract
		// one half that size, and 4, 6 or any other value keep the angle.
		switch( L2MobTask.MoveCharacterBase.getRandom( 10 ) )
		{
		case 0:
		case 8:
			fireRad += 0.37699112f;
			break;
		case 5:
		case 9:
			fireRad -= 0.37699112f;
			break;
		case 1:
		case 3:
			fireRad += 0.18849556f;
			break;
		case 2:
		case 7:
			fireRad -= 0.18849556f;
			break;
		}
		ttl = liveFrames;
		baseSpd = 2.5f * bressSpd;
		hSpeed = baseSpd * Mathf.Cos( fireRad );
		vSpeed = baseSpd * Mathf.Sin( fireRad );
		if( hSpeed < 0f )
		{
			Vector3 v = transform.localScale;
			v.x = -1f;
			transform.localScale = v;
		}
		mainSS.setAnime( mainSS.getAnimeIndexNo( "fire" ), 0, 0, Speed );
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - transform.position.z;
	}
	public override bool groundFirst()
	{
		if( delflg || fz == deadSta )
			return false;
		if( actionPosition.x < myView.LimitLeft || actionPosition.x > myView.LimitRight )
			return false;

		// After the lifetime, red drops 0.07 per frame. From the third faded frame (0.79) the
		// flame deals no damage and shrinks by 0.9 each frame, and at the fifteenth red goes below
		// 0 and false is returned.
		if( ttl > 0 )
			ttl--;
		else
		{
			float red = mainSS.red;
			red -= 0.07f;
			if( red < 0f )
				return false;
			mainSS.setColor( 1f, red, red, red );
			if( red < 0.8f )
			{
				weaponAttackPower = bodyAttackPower = 0;
				Vector3 v = transform.localScale;
				float scale = v.x;
				scale *= 0.9f;
				v.x = scale;
				v.y = scale;
				v.z = 1f;
				transform.localScale = v;
			}
		}
		switch( locMode )
		{
		case LocationMode.GROUND:
			// Landing from a fall stops vertical motion and sets sideways speed to three quarters
			// of baseSpd, keeping its sign.
			if( preLocMode == LocationMode.FALL )
			{
				vSpeed = 0f;
				if( hSpeed < 0f )
					hSpeed = baseSpd * -0.75f;
				else
					hSpeed = baseSpd * 0.75f;
			}
			break;
		default:
			break;
		}
		return true;
	}
	public override bool groundBack()
	{
		if( delflg )
			return false;
		if( somethingHit && fz < deadSta )
		{
			if( totalGuard > 0 )
				fz = deadSta;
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
