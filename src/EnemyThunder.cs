/*
 * Sends a thunder area across the screen and registers a hitbox each frame until it runs far
 * enough past the view. groundInit must run first, because setTargetPoint and Hit both read
 * sysCore. Once finished, groundFirst dims the lights, stops the particles and returns false when
 * no particles remain.
 */
using UnityEngine;
using L2MobTask;

public class EnemyThunder : GroundCharacter
{
	public float quadWidth;					// Effect range horizontal width
	public float quadHeight;					// Effect range vertical width
	private bool finishflg;						// Is the effect finished?
	private L2SystemCore sysCore;
	private int dmg;							// damage value
	private float rad;							// starting angle

	public override void Final()
	{
		sysCore = null;
		base.Final();
	}
	public void setTargetPoint( int damage, float shotRad )
	{
		finishflg       = false;
		dmg             = damage;
		rad             = shotRad;
		// Velocity is 0.8 of the quad size along shotRad: a 40-wide quad at angle 0 gives hSpeed
		// 32 and vSpeed 0.
		hSpeed = quadWidth  * Mathf.Cos( rad ) * 0.8f;
		vSpeed = quadHeight * Mathf.Sin( rad ) * 0.8f;
		// Offsets drawing onto the scroll system's front z plane.
		zDrawOffset = sysCore.ScrollSystem.FrontZ - actionPosition.z;
		hitWeaponId = hitbox.weapon_id = sys.getWeaponID();
	}

	public override bool groundBack()
	{
		return true;
	}

	public override bool groundFirst()
	{
		if( finishflg )
		{ // 消去待ち
			float li;
			for( int i = 0; i < lightCnt; i++ )
			{
				// Each light halves every frame and snaps to zero below 0.01, so an intensity of 1
				// goes 0.5, 0.25 and so on.
				li = mcLights[i].intensity;
				if( li < 0.01f )
					li = 0f;
				else
					li += -li * 0.5f;
				mcLights[i].intensity = li;
			}
			int particles = 0;
			for( int i = 0; i < ptclCnt; i++ )
			{
				if( mcParticles[i].isPlaying )
					mcParticles[i].Stop( true );
				particles += mcParticles[i].particleCount;
			}
			if( particles < 1 )
				return false;
		}
		else
		if( hOver > 60f || hOver < -60f || vOver > 60f || vOver < -60f )
		{ // 終了
			finishflg  = true;
		}
		return true;
	}

	public override void groundInit()
	{
		gravity = 0f;
		sysCore = sys.getL2SystemCore();
		preLocMode = locMode = LocationMode.ALWAYS_HIT_POINT;
		envCheck = false;
		hitbox.go        = this.gameObject;
		hitbox.weapon_id = sys.getWeaponID();
		hitbox.flag      = ( L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.ATTACK );
		hitbox.element   = ( L2Hit.HITELEMENT.ATK_THUNDER | L2Hit.HITELEMENT.TRAP_DAMAGE );
	}

	public override void resetActionCharacter( bool total_reset )
	{
		finishflg = true;
		for( int i = 0; i < ptclCnt; i++ )
		{
			mcParticles[i].Stop( true );
			mcParticles[i].Clear( true );
			particlesActiveFlg[  i ].forceSetActiveFlag( false );
			particlesActiveFlg[  i ].setActiveFalse();
		}
	}

	public override void Hit()
	{
		if( !finishflg ) // 終了していないか
		{
			if( sysCore.ScrollSystem.getCurrentView() == myView ) // なぜかコレがないと全画面に出る・・・
			{
				// The hitbox takes the full quad size centred on the current position, and is sent
				// only while the current view is this object's view.
				hitbox.hit.width  = quadWidth;
				hitbox.hit.height = quadHeight;
				hitbox.hit.center = actionPosition;
				hitbox.dmg        = dmg;
				sys.setHitData( ref hitbox );
			}
		}
	}
}
