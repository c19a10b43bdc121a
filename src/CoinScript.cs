/*
 * Implements an item thrown out at spawn. `Init` picks a random launch angle and speed, and the
 * base GRAVITY handling then lets it fall. `landingAction` bounces it with damping until the
 * rebound is too weak. `Farst` freezes the `Animator` while the `systemStopFlg` flag is set.
 * `groundFirst` removes the item when both bits of mask 12 or of mask 48 are set in `collHitFlag`,
 * and otherwise reflects `hSpeed`. `itemGetAction` plays a sound and shows a Coin popup with
 * `itemValue`.
 */
using UnityEngine;

/// <summary>
/// アイテムの自動制御スクリプト。
/// エディタ上で、グラフィックと共につけ、諸々の設定を行ってやってください。
/// </summary>
public class CoinScript : AbstractItemBase
{
	protected Animator myAnimator;
	protected bool stopFlg;

	protected override void landingEffect( ref Vector3 particlePos )
	{
		if ( eventActiveFlg != 0 ) return;
		if ( landingParticle != null ) {
			particlePos.z = -0.1f;
			landingParticle.transform.localPosition = particlePos;
			landingParticle.Play();
		}
	}

	public override void Init()
	{
		base.Init();
		finished = false;
		height = 16;
		float deg;
		// Random values not listed fall to -70; the others pair onto -110, -80, -100 and -90.
		switch ( L2MobTask.MoveCharacterBase.getRandom( 10 ) ) {
		default:
			deg = -70;
			break;
		case 0:
		case 2:
			deg = -110;
			break;
		case 3:
		case 6:
			deg = -80;
			break;
		case 1:
		case 7:
			deg = -100;
			break;
		case 4:
		case 8:
			deg = -90;
			break;
		}
		// The angle gains 0.5 degrees per random step, and `scl` is 1.5 plus 1/(1+r): r = 0 gives
		// 2.5 and r = 1 gives 2.
		deg += 0.5f * L2MobTask.MoveCharacterBase.getRandom( 10 );
		float rad = deg * Mathf.Deg2Rad;
		float scl = 1.5f + 1f / ( 1f + L2MobTask.MoveCharacterBase.getRandom( 9 ) );
		// For example, -90 degrees gives `hSpeed` 0 and `vSpeed` -`scl`.
		hSpeed = scl * Mathf.Cos( rad );
		vSpeed = scl * Mathf.Sin( rad );
		myAnimator = GetComponent<Animator>();
		stopFlg = false;
	}

	/// <summary>
	/// `stopFlg` makes each transition happen once: the `Animator` speed is zeroed when the flag
	/// turns on and restored to game speed when it clears.
	/// </summary>
	public override bool Farst()
	{
		if ( stopFlg ) {
			if ( sys.getSysFlag( ( L2Base.SYSTEMFLAG ) systemStopFlg ) == 0 ) {
				// もう止めなくていい
				stopFlg = false;
				myAnimator.speed = sys.getGameSpeed();
			}
		} else if ( sys.getSysFlag( ( L2Base.SYSTEMFLAG ) systemStopFlg ) != 0 ) {
			// 止める
			stopFlg = true;
			myAnimator.speed = 0;
		}
		return base.Farst();
	}

	/// <summary>
	/// Example: `vSpeed` -2 lands as 1.5, so px is 0.75 and the item returns to FALL with a sound.
	/// Below 1.25 the item stops bouncing silently.
	/// </summary>
	protected override void landingAction()
	{
		hSpeed *= 0.65f;
		vSpeed *= -0.75f;
		float px;
		float spd = 1;
		switch ( envMode ) {
		case EnvironmentalMode.MAGMA:
			spd = 0.8f;
			vSpeed *= 0.7f;
			break;
		case EnvironmentalMode.WATER:
			spd = 0.9f;
			vSpeed *= 0.8f;
			break;
        default:
            break;
        }
		if ( vSpeed < 1.25f ) {
			px = 0f;
			vSpeed = 0;
			return;
		} else if ( vSpeed > 2 ) {
			px = 1f;
		} else {
			px = 1 * vSpeed / 2;
		}
		if ( vSpeed > 0 ) {
			locMode = LocationMode.FALL;
		}
		int ch=getL2Core().seManager.playSE( gameObject, 69, px, spd );
		getL2Core().seManager.releaseGameObjectFromPlayer( ch );
	}

	protected override void itemGetAction()
	{
		int ch=getL2Core().seManager.playSE( gameObject, 109 );
		getL2Core().seManager.releaseGameObjectFromPlayer( ch );
		sys.getPlayer().setPopUp( ItemPopUpController.PopUpType.Coin, itemValue );
	}

	public override bool groundFirst()
	{
		if ( ( collHitFlag & 12 ) == 12 ) {
			return false;
		}
		if ( ( collHitFlag & 48 ) == 48 ) {
			return false;
		}
		// Moving in negative x, bit 8 reverses `hSpeed`; moving in positive x, bit 4 does.
		if ( hSpeed < 0 ) {
			if ( ( collHitFlag & 8 ) != 0 ) {
				hSpeed *= -1;
			}
		} else if ( hSpeed > 0 ) {
			if ( ( collHitFlag & 4 ) != 0 ) {
				hSpeed *= -1;
			}
		}
		return base.groundFirst();
	}
}
