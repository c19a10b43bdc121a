/*
 * Runs a thrown bomb that rolls, slows down, bounces off walls and then explodes. SubWeaponInit
 * takes its launch from Speed, which must already be set through setSpeed, and from MoveDirection.
 * subWeaponFirst steps a state value each frame: 0 rolls with a spinning sprite, 1 starts the
 * explosion and its sound, and 2 waits for that animation to end. A hit reported in subWeaponBack,
 * the fuse running out, or some contacts move it from rolling to exploding.
 */
using UnityEngine;
using L2MobTask;

public class ElbalBomb : SubWeaponBase
{
	private float addSpd;		// 減速量
	private int fireId;		// 爆発アニメストック
	private int bombCount;		// 爆発までの時間カウンタ

	public override bool subWeaponBack( )
	{
		if( fz == 0 )
			if( somethingHit )
				fz = 1;
		return true;
	}

	public override bool subWeaponFirst( )
	{
		bool ret = true;
		// Folds in collision bits held over from the previous frame before they are read, then
		// clears that store.
		collHitFlag |= preHitFlg;
		preHitFlg = 0;
		Vector3 pos = actionPosition; // 現在の座標を記憶しておく※終了時に戻す

		if( eventActiveFlg != 0 ) // イベント中の可能性がある時
			return true;

		switch( fz )
		{
		case 0:
			bombCount--;
			if( bombCount < 1 )
				fz = 1;
			// Moving left, a left wall reflects it rightward and any wall contact while vSpeed is
			// positive sets off the explosion. With no wall, addSpd is added until hSpeed would
			// cross zero, where it stops and explodes.
			if( hSpeed < 0f )
			{
				if( ( collHitFlag & 8 ) != 0 )
				{ // 左に当たった
					hSpeed *= -1f; // 反射
					MoveDirection = ObjectDirection.RIGHT;
					if( vSpeed > 0f )
						fz = 1;
				}
				else
				if( ( collHitFlag & 4 ) != 0 )
				{ // 右に当たった
					if( vSpeed > 0f )
						fz = 1;
				}
				else
				{ // その他
					hSpeed += addSpd;
					if( hSpeed > 0f )
					{
						hSpeed = 0f;
						fz = 1;
					}
				}
				// The spin step in degrees is six times the speed, rounded: a speed of 2.2 gives
				// 13 per frame.
				gb = ( int )Mathf.Round( -hSpeed * 6 );
			}
			else
			if( hSpeed > 0f )
			{
				if( ( collHitFlag & 8 ) != 0 )
				{ // 左に当たった
					if( vSpeed > 0f )
						fz = 1;
				}
				else
				if( ( collHitFlag & 4 ) != 0 )
				{ // 右に当たった
					hSpeed *= -1f; // 反射
					MoveDirection = ObjectDirection.LEFT;
					if( vSpeed > 0f )
						fz = 1;
				}
				else
				{ // その他
					hSpeed -= addSpd;
					if( hSpeed < 0f )
					{
						hSpeed = 0f;
						fz = 1;
					}
				}
				gb = ( int )Mathf.Round( hSpeed * 6f );
			}
			if( preLocMode == LocationMode.GROUND )
			{
				if( locMode != LocationMode.GROUND )
					vSpeed = 0f;
			}
			else
			if( locMode == LocationMode.GROUND )
			{
				vSpeed = 0f;
			}
			else
			{
				// In the air, bit 16 of the collision flags also sets off the explosion.
				if( ( collHitFlag & 16 ) != 0 )
					fz = 1;
			}
			
			switch( MoveDirection )
			{
			case ObjectDirection.LEFT:
				ga -= gb;
				// Keeps the angle within 0 to 360 after each step.
				ga = ga < 0 ? ga + 360 : ga;
				break;

			default:
				ga += gb;
				ga = ga > 360 ? ga - 360 : ga;
				break;
			}
			mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis( ga, Vector3.back );
			break;

		case 1: // 爆発
			hSpeed = 0f;
			vSpeed = 0f;
			gravity = 0f;
			// 爆発アニメにチェンジ
			mainSS.setAnime( fireId, 1, 0, 1 );
			fz = 2;
			// Plays the explosion sound on this object and hands the returned object straight back
			// to the manager.
			SoundEffectManager m = getL2Core().seManager;
			m.releaseGameObjectFromPlayer( m.playSE( this.gameObject, 54 ) );
			break;
		case 2: // 爆発アニメ終了
			if( mainSS.AnimeEndFlag )
				setFinisehdFlag();
			break;
		default:
			break;
		}
		actionPosition = pos;
		mainSS.forceUpdate();
		return ret;
	}

	public override void Hit()
	{
		// While the event or time-stop flags are raised, the damage, hit, guard and shield totals
		// are dropped and base hit handling is skipped.
		if( sys.getSysFlag( L2Base.SYSTEMFLAG.EVENT | L2Base.SYSTEMFLAG.TIME_STOP ) != 0 )
		{
			totalDmg     = 0;
			totalHit     = 0;
			totalGuard   = 0;
			totalShield  = 0;
			hitResCount  = 0;
			return;
		}
		base.Hit();
	}

	public override void Init()
	{
		if( unstoppable )
			systemStopFlg = 66616u;
		else
			systemStopFlg = 66680u;
		pl = sys.getPlayer();
		mainSS = SSContainers[ 0 ];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1f, 0f, 0f, 0f );
		GameObject g = mainSS.getParts( "colliderWeapon" );
		// The hitbox is twice the scale of the collider part: a scale of 5 by 3 gives 10 by 6.
		width  = g.transform.localScale.x * 2f;
		height = g.transform.localScale.y * 2f;
		nowHp    = 1;
		if( mcParticles == null || mcParticles.Length <  0 )
			prCount = 0;
		else
		{
			prCount = mcParticles.Length;
			ptclControll = true;
		}
		setCenterHeightMode( 1 );
	}

	public void setSpeed( float spd )
	{
		Speed = spd;
	}

	public override void SubWeaponInit( ref Vector3 jointPos, int subLevel )
	{
		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		ga = 0;
		gravity = 0.25f;
		// With Speed 1 the bomb starts at 2.2 sideways and 3 upward. addSpd is taken before the
		// left sign flip, so it stays positive and brings hSpeed to zero in 120 frames of free
		// rolling, ahead of the 180-frame fuse.
		hSpeed  = 2.2f * Speed;
		vSpeed  = 3f;
		bombCount = 180;
		weaponAttackPower = bodyAttackPower = subLevel;
		gb = 0;
		addSpd = hSpeed / 120f;
		mainSS.setAnime( mainSS.getAnimeIndexNo( "bomb" ), 0, 0, 1f );
		switch( MoveDirection )
		{
		case ObjectDirection.LEFT:
			hSpeed *= -1f;
			break;
		default:
			break;
		}
		fireId = mainSS.getAnimeIndexNo( "bomb_fire" );
		fz = 0;
		mainSS.setAnimeActive( true );
	}
}
