/*
 * Runs a bouncing fireball that flies at a set angle, loses a quarter of its vertical speed on
 * each bounce and, after its last bounce, passes through the floor. setBallParameter sets power,
 * speed, angle and bounce count, and it needs the sprite that groundInit fetches. A shield block
 * or lost hit points in groundBack send it to the dead state. There its colour channels rise to 1
 * before the sprite hides, and it waits for its particles to die out.
 */
using UnityEngine;
using L2MobTask;

public class FafnirFireball : GroundCharacter
{
	private SpriteStudioContainer mainSS;
	private int boundCount;					// ボールのバウンド回数カウンタ

	protected override void changeEnemyDamageColor()
	{
		mainSS.setColor( 1f, 0f, 1f, 1f );
	}
	protected override void recoverEnemyDamageColor()
	{
		if( fz < DeadSTANo )
		{
			float blue = mainSS.blue;
			if( blue > 0f )
			{
				// Blue drops by 0.08 per call, reaching 0 after 13 calls, while red is kept as it
				// is.
				blue -= 1f / 12.5f;
				if( blue < 0f )
					blue = 0f;
				mainSS.setColor( 1f, mainSS.red, blue, blue );
			}
		}
	}

	protected override void enemyDownColorChange()
	{
	}

	public override void groundInit()
	{
		mainSS = SSContainers[0];
		mainSS.setAnimeActive( true );
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mainSS.setColor( 1f, 0f, 0f, 0f );
		width  = 22f;
		height = 22f;
		gravity = 0.125f;
		resetActionCharacter( true );
	}
	public override void resetActionCharacter( bool total_reset )
	{
		if( total_reset )
		{
			nowHp = 1;
			locMode = preLocMode = LocationMode.THROUGH;
		}
		if( nowHp > 0 )
			fz = 0;
		else
			taskOut();
	}
	public void setBallParameter( int atkPower, float ballSpd, float fireRad, int bound )
	{ // 設定した情報をセットする
		bodyAttackPower = weaponAttackPower = atkPower;
		Speed = ballSpd;
		// Adds a quarter turn to the angle: fireRad 0 gives a straight-up launch, with hSpeed
		// about 0 and vSpeed six times ballSpd.
		fireRad += 1.5707964f;
		boundCount = bound;
		float h = ballSpd * 6f;
		hSpeed = h * Mathf.Cos( fireRad );
		vSpeed = h * Mathf.Sin( fireRad );
		// A leftward launch mirrors the sprite on x.
		if( hSpeed < 0f )
		{
			Vector3 v = transform.localScale;
			v.x = -1f;
			transform.localScale = v;
		}
		mainSS.setAnime( mainSS.getAnimeIndexNo( "fireball" ), 0, 0, 1f );
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - transform.position.z;
	}
	public override bool groundFirst()
	{
		if( actionPosition.x < myView.LimitLeft || actionPosition.x > myView.LimitRight )
		{
			for( int i = 0; i < mcParticles.Length; i++ )
				mcParticles[ i ].Stop( true );
			fz = DeadSTANo;
		}
		if( actionPosition.y < myView.LimitBottom )
			return false;

		switch( fz )
		{
		case 0:
			switch( locMode )
			{
			case LocationMode.GROUND:
				boundCount--;
				// Each landing reverses and scales vertical speed, so -4 becomes 3. When the count
				// runs out, the mode becomes THROUGH and the state 1, so it stops bouncing.
				vSpeed *= -0.75f;
				if( boundCount < 1 )
				{
					locMode = preLocMode = LocationMode.THROUGH;
					fz = 1;
				}
				else
					locMode = preLocMode = LocationMode.ENEMY_BOUND;
				break;
			case LocationMode.FALL:
				break;
			case LocationMode.THREWFALL:
				// While bounces remain, a downward fall turns bouncing back on.
				if( boundCount > 0 && vSpeed < 0f )
					locMode = preLocMode = LocationMode.ENEMY_BOUND;
				break;
			default:
				break;
			}
			break;
		case 1024:
			float red = mainSS.red;
			// Red rises by 0.016 per frame, about 63 frames from 0 to 1, and then the sprite is
			// hidden.
			red += 0.016f;
			if( red < 1f )
				mainSS.setColor( 1f, red, red, red );
			else
				mainSS.setAnimeActive( false );
			int particles = 0;
			for( int i = 0, al = mcParticles.Length; i < al; i++ )
			{
				if( mcParticles[i].isPlaying )
					mcParticles[ i ].Stop();
				particles += mcParticles[ i ].particleCount;
			}
			if( particles < 1 )
				return false;
			break;
		case 2:
			return false;
		default:
			break;
		}
		return true;
	}
	public override bool groundBack()
	{
		// Only a shield block or running out of hit points kills it; other hits leave it flying.
		// Attack power is zeroed so it deals no more damage.
		if( somethingHit && fz < deadSta )
		{
			if( totalShield > 0 || nowHp < 1 )
			{
				bodyAttackPower = weaponAttackPower = 0;
				fz = deadSta;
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
