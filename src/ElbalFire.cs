/*
 * Shows a one-shot flame on behalf of its parent ElBal. setElbal must be called before fireStart,
 * which places the flame at the object's transform, picks the animation from the parent's facing
 * and takes a new attack id. groundFirst hides the flame again when the animation ends or the
 * parent's hit points drop below 1.
 */
using UnityEngine;
using L2MobTask;
public class ElbalFire : GroundCharacter
{
	private SpriteStudioContainer mainSS;
	private ElBal elbal;	// 親玉
	private int fireId;		// アニメストック

	public void setElbal( ElBal el )
	{
		elbal = el;
	}

	public void fireStart()
	{
		fz = 1;
		nowHp = 1; // stopで消える用
		actionPosition = this.gameObject.transform.position;
		mainSS.setAnimeActive( true );
		switch( elbal.MoveDirection )
		{
		case ObjectDirection.LEFT:
			// Left uses the animation found under fireL and any other facing uses the next index,
			// so the two must sit next to each other.
			mainSS.setAnime( fireId, 1, 0, Speed );
			break;
		default:
			mainSS.setAnime( fireId + 1, 1, 0, Speed );
			break;
		}
		hitWeaponId = mainSS.getNewAttackId();
	}

	public void setFireParameter( int power, float speed )
	{
		bodyAttackPower = weaponAttackPower = power;
		Speed = speed;
	}

	#region override

	public override bool groundBack()
	{ // 衝突処理用
		return true;
	}

	public override bool groundFirst()
	{
		switch( fz )
		{
		case 0: // 非表示中
			break;
		case 1: // 表示中
			if( mainSS.AnimeEndFlag || elbal.NowHitPoint < 1 )
			{ // アニメが終了 or 親玉が殺された
				mainSS.setAnimeActive( false );
				fz = 0;
			}
			break;
		default:
			break;
		}
		mainSS.forceUpdate();
		return true;
	}

	public override void groundInit()
	{
		mainSS = SSContainers[ 0 ];
		mainSS.initSSData();
		fireId = mainSS.getAnimeIndexNo( "fireL" );
		resetActionCharacter( true );
	}

	public override void resetActionCharacter( bool total_reset )
	{ // 撃ち終わり時の炎を消滅する
		mainSS.setAnimeActive( false );
		fz = 0;
	}
	#endregion
}
