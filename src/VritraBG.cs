/*
 * Moves one background strip sideways each frame by the scaled step from VritraBGScroller, and
 * wraps it back to the left once it passes the right side. VritraBGScroller.Init passes itself to
 * every child strip through setBgScroller, which also copies the scroller's leftLimit. groundFirst
 * reads bgScroller every frame with no null check, so that call must come first. Hits are cleared
 * and never registered, and a strip with wakeUpActive off stays inactive until its first wrap.
 */
using UnityEngine;
using L2Hit;

//====================================================================================
// VritraBG
// ブリトラ戦闘画面背景オブジェクト
//====================================================================================
public class VritraBG : L2MobTask.GroundCharacter
{
	//------------------------------------------------------------------------------------
	// public プロパティ
	//------------------------------------------------------------------------------------
	[Tooltip("背景の幅です。")]
	public float bgWidth = 60f;
	[Tooltip("最初から設置します。チェックを外すと一度スクロールアウトするまで出現しません。")]
	public bool wakeUpActive = true;
	
	//------------------------------------------------------------------------------------
	private float leftLimit;
	private  VritraBGScroller bgScroller;

	//------------------------------------------------------------------------------------
	// スクローラをセットする
	public void setBgScroller(VritraBGScroller bgsc)
	{
		bgScroller = bgsc;
		// Copied only once here, so later changes to the scroller's leftLimit never reach this
		// strip.
		leftLimit = bgScroller.leftLimit;
	}

	//------------------------------------------------------------------------------------
	// 初期化
	public override void groundInit()
	{
		systemStopFlg = 1080u;
		width = bgWidth;
		height = 10f;
		
		startPosition = actionPosition = transform.position;
		locMode = preLocMode = LocationMode.WORLDVIEW_OUT_ALIVE;
		
		if(wakeUpActive)
		{
			nowHp = 1;
			fz = 0;
		}
		else
		{
			// fz 1 and nowHp 0 mark a hidden strip until resetFloor sets them back to 0 and 1.
			fz = 1;
			nowHp = 0;
			gameObject.SetActive(false);
		}
		
		return;
	}

	//------------------------------------------------------------------------------------
	// 食らい判定の登録
	public override void Hit()
	{
		// Only zeroes the damage totals; a strip never registers a hitbox.
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;
		
		return;
	}
	
	//------------------------------------------------------------------------------------
	// 一部リセット
	public override void resetActionCharacter(bool total_reset)
	{
		return;
	}
	//------------------------------------------------------------------------------------
	// 床リセット
	private void resetFloor()
	{
		// 位置を調整
		actionPosition.x = leftLimit + (actionPosition.x - 208f) + width * 0.5f;
		
		// Reactivates a strip that groundInit hid because wakeUpActive was off; a strip that is
		// already active stays as it is.
		gameObject.SetActive(true);
		nowHp = 1;
		fz = 0;
		return;
	}
	//------------------------------------------------------------------------------------
	// ブリトラフロア最初の処理
	public override bool groundFirst()
	{
		switch(fz)
		{
		case 0:
			break;
		case 2: // 消滅中
			// 特に処理はなし
			break;
		}

		// スクロール位置の追加
		actionPosition.x += bgScroller._frameAddPos;

		// Once x passes 208 plus width, resetFloor keeps the overshoot. With leftLimit -542 and
		// width 60, x 270 becomes -542 + 62 + 30 = -450.
		if(actionPosition.x > (208 + width))
		{
			resetFloor();
		}
		
		return true;

	}

	//------------------------------------------------------------------------------------
	// 背景色・床色リカバリー
	protected override void recoverEnemyDamageColor()
	{
		return;
	}

	//------------------------------------------------------------------------------------
	// 背景色・床色チェンジ
	protected override void changeEnemyDamageColor()
	{
		return;
	}

	//------------------------------------------------------------------------------------
	// ブリトラフロア終了処理
	public override bool groundBack()
	{
		return true;
	}
	
}
