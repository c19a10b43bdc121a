/*
 * Drives a spell projectile in one of two forms chosen by magicType. Type 0 flies sideways through
 * the air at shotSpeed. Any other type drops as a ball and, once it touches ground, turns into a
 * low strip that runs along the floor. groundInit reads the values stored by setMagicParameters,
 * so that call must come first. Wall contact, leaving the view's horizontal limits, a floor edge,
 * or any hit or damage in groundBack all end the effect, and it then waits for its particles to
 * fade.
 */
using UnityEngine;
using L2MobTask;
public class DokkalfarMagic : GroundCharacter
{
	private SpriteStudioContainer mySS;
	private float animeSpeed;			// The speed of the animation
	private byte magicType;				// type of magic (0: air)
	private float shotSpeed;			// firing speed
	private bool delete_flg;

	public override bool groundFirst()
	{
		// Once resetActionCharacter has set delete_flg, this returns false at once until
		// setMagicParameters clears it again.
		if( delete_flg ) return false;
		if( fz < DeadSTANo )
		{
			if( fz == deadSta )
				setFinishEffect();
			if( actionPosition.x < myView.LimitLeft || actionPosition.x > myView.LimitRight )
				setFinishEffect();
		}
		float limitY;
		switch( MoveDirection )
		{
		case ObjectDirection.LEFT:
			// Only the wall ahead in the move direction ends the effect: bit 8 when heading left,
			// bit 4 otherwise.
			if( ( collHitFlag & 8 ) != 0 )
			{ // 左に当たった
				setFinishEffect();
				hSpeed = 0f;
			}
			break;

		default:
			if( ( collHitFlag & 4 ) != 0 )
			{ // 右に当たった
				setFinishEffect();
				hSpeed = 0f;
			}
			break;
		}
		switch( fz )
		{
		case 0: // 初期状態
			break;

		case 1: // 発射準備
			// The ball keeps falling at the vSpeed set in groundInit until the location mode
			// reports ground; then the hitbox becomes 8 wide by 3 high and it runs at shotSpeed.
			if( locMode == LocationMode.GROUND )
			{
				fz = 2;
				switch( MoveDirection )
				{
				case ObjectDirection.LEFT:
					mySS.setAnime( mySS.getAnimeIndexNo( "thunderDownL" ), 0, 0, animeSpeed );
					break;

				default:
					mySS.setAnime( mySS.getAnimeIndexNo( "thunderDownR" ), 0, 0, animeSpeed );
					break;
				}
				height = 3f;
				width  = 8f;
				hSpeed = shotSpeed;
				vSpeed = 0f;
			}
			break;

		case 2: // 発射
			// Leaving the ground while running returns false directly, without going through
			// setFinishEffect.
			if( locMode != LocationMode.GROUND )
				return false;
			switch( MoveDirection )
			{
			case ObjectDirection.LEFT:
				if( checkLeftFloorEdge( ref actionPosition, out limitY ) )
				{
					setFinishEffect();
					hSpeed = vSpeed = 0f;
				}
				break;

			default:
				if( checkRightFloorEdge( ref actionPosition, out limitY ) )
				{
					setFinishEffect();
					hSpeed = vSpeed = 0f;
				}
				break;
			}
			break;

		case 1024: //消滅待機
			// Stops every emitter and sums their live particles; false comes back only when none
			// remain, or straight away when particles are not controlled.
			if( ptclControll )
			{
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
				return false;
			break;

		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Moves to the dead state, hides the sprite and stops the emitters without clearing them, so
	/// particles already out can finish.
	/// </summary>
	private void setFinishEffect()
	{
		fz = DeadSTANo;
		mySS.setAnimeActive( false );
		if( ptclControll )
			for( int i = 0; i < ptclCnt; i++ )
				mcParticles[ i ].Stop( true );
	}

	public override bool groundBack()
	{
		if( eventActiveFlg != 0 )
			return true;
		if( fz < deadSta )
		{ // 通常状態
			if( somethingHit )
				setFinishEffect();
			// ダメージ処理
			if( totalDmg > 0 )
				setFinishEffect();
		}
		return true;
	}

	public override void resetActionCharacter( bool total_reset )
	{
		delete_flg = true;
		mySS.setAnimeActive( false );
		for( int i = 0; i < ptclCnt; i++ )
		{
			mcParticles[ i ].Stop( true );
			mcParticles[ i ].Clear( true );
			particlesActiveFlg[ i ].forceSetActiveFlag( false );
			particlesActiveFlg[ i ].setActiveFalse();
		}
		for( int i = 0; i < lightCnt; i++ )
			mcLights[ i ].enabled = false;
	}

	#region interface

	public void setMagicParameters( ObjectDirection direction, Vector3 mgPos, byte mgType, int atk, float spd, float moveSpd  )
	{
		zDrawOffset = -0.1f;
		magicType = mgType;
		bodyAttackPower = weaponAttackPower = atk;
		animeSpeed = spd;
		vSpeed = 0f;
		MoveDirection = direction;
		vSpeed = 0f;
		// Base speed is five times moveSpd, negated for a left shot: moveSpd 1.5 gives 7.5, or
		// -7.5 facing left.
		shotSpeed = 5f * moveSpd;
		if( MoveDirection == ObjectDirection.LEFT )
			shotSpeed *= -1f;
		delete_flg = false;
	}

	public override void groundInit()
	{
		mySS = SSContainers[ 0 ];
		mySS.initSSData();
		mySS.setAnimeActive( true );
		vSpeed = 0f;
		gravity = 0f;
		Weight = 0;
		switch( magicType )
		{
		case 0: //空中
			height = 2f;
			width  = 12f;
			mySS.setAnime( mySS.getAnimeIndexNo( "thunderUp" ), 0, 0, animeSpeed );
			locMode = preLocMode = LocationMode.THUNDER_AIR_HIT;
			fz = 0;
			hSpeed = shotSpeed;
			break;
		default: //地上
			height = 6f;
			width  = 3f;
			locMode = preLocMode = LocationMode.ENEMY_BOUND;
			mySS.setAnime( mySS.getAnimeIndexNo( "ball" ), 0, 0, animeSpeed );
			hSpeed = 0f;
			vSpeed = -2f;
			fz = 1;
			break;
		}
	}

	#endregion

	#region override
	public override void Final()
	{
		mySS = null;
		base.Final();
	}
	#endregion
}
