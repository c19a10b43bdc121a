/*
 * Background segment that moves each frame by the background scroller's rounded step. Once it
 * passes left of -704 minus its width, it either stops for good (scrollOut sets fz 3) or is
 * reactivated and wrapped to the right of the scroller's right limit. setBgScroller must be called
 * before groundFirst runs, because the step and rightLimit both come from the scroller. With
 * wakeUpActive off, the segment starts with its GameObject deactivated, fz 1 and no HP.
 */
using UnityEngine;
using L2MobTask;

public class JormungandBGScript : GroundCharacter
{
	JormungandBGScroller bgScroller ;
	float rightLimit ;

	[Tooltip("スクロールアウトすると再出現しなくなります。")]
	public bool scrollOut;
	[Tooltip("背景の幅です。")]
	public float bgWidth = 60.0f;
	[Tooltip("最初から設置します。チェックを外すと一度スクロールアウトするまで出現しません。")]
	public bool wakeUpActive = true;

	public void setBgScroller( JormungandBGScroller bgsc )
	{
		bgScroller = bgsc;
		rightLimit = bgScroller.rightLimit;
	}

	public override void groundInit()
	{
		systemStopFlg = 1048;
		width = bgWidth;
		height = 10.0f;
		startPosition = actionPosition = this.transform.position;
		this.preLocMode = this.locMode = MoveCharacterBase.LocationMode.JORMUNG_GROUND;
		if( wakeUpActive ){
			nowHp = 1;
			fz = 0;
		} else {
			fz = 1;
			nowHp = 0;
			this.gameObject.SetActive(false);
		}
	}

	public override void  Hit()
	{
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		return;
	}

	void resetFloor()
	{
		if( scrollOut ){
			fz = 3;
		} else {
			// The overshoot past -704 is kept so spacing between segments survives the wrap: with
			// rightLimit 542, width 60 and x at -765, the new x is 542 + (-61) + 30 = 511.
			actionPosition.x = rightLimit + (actionPosition.x + 704.0f) + width*0.5f;
			this.gameObject.SetActive(true);
			nowHp = 1;
			fz = 0;
		}
	}


	public override bool groundFirst()
	{
		// States 0 and 2 move the segment; state 3 is retired and skips movement; any other state,
		// such as the fz 1 set for a late start, also falls through to the movement below.
		switch(fz){
		case 0:
		case 2:
			break;
		case 3:
			return true;
		}
		actionPosition.x += bgScroller._frameAddPos;
		if( actionPosition.x < -704.0f-width ){
			resetFloor();
		}
		return true;
	}
	
	protected override void recoverEnemyDamageColor()
	{
		return;
	}

	protected override void changeEnemyDamageColor()
	{
		return;
	}


	public override bool groundBack()
	{
		return true;
	}
}
