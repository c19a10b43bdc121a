/*
 * Scales the scene scroll from a VritraScrollController by scrollRatio each frame and hands out
 * whole-unit steps through _frameAddPos. The fraction is carried forward, so no movement is lost
 * over time. Init resets the buffer and connects every child VritraBG to this scroller. Start
 * registers the task with the system.
 */
using UnityEngine;
using L2Hit;

//==========================================================================================
// VritraBGScroller
//==========================================================================================
public class VritraBGScroller : L2Task.L2TaskSystemBase
{
	//------------------------------------------------------------------------------------
	// public プロパティ
	//------------------------------------------------------------------------------------
	// 場面スクローライベント
	public VritraScrollController scrollController;
	// スクロール比率
	public float scrollRatio = 0.75f;
	// 床の一回りの長さ
	public float leftLimit = -542f;
	
	//------------------------------------------------------------------------------------
	// private プロパティ
	//------------------------------------------------------------------------------------
	// スクロールバッファ
	private float scBuf;
	// スクロール値
	private int scAdd;

	// 初期化
	private void Start()
	{
		// システム取得
		getAndSetL2System();
		// タスク登録
		sys.setSceneTask(this, 31, true);
	}

	//----------------------------------------------------------------------------
	// 実行後処理
	public override bool Back()
	{
		return true;
	}

	//----------------------------------------------------------------------------
	// 主処理
	public override bool Farst()
	{
		// スクロール値計算
		scBuf += scrollController._frameAddPos * scrollRatio;
		// 整数を取得
		scAdd = Mathf.RoundToInt(scBuf);
		// 余りバッファ値
		scBuf -= scAdd;
		// The remainder left in scBuf lies between -0.5 and 0.5 and is added to the next frame.
		// With a controller step of 2 and ratio 0.75, frame one gives 1.5, which rounds to 2 and
		// keeps -0.5. Frame two gives 1.0, which rounds to 1, so two frames move 3 = 4 × 0.75.
		return true;
	}

	//-----------------------------------------------------------------------------------
	// 終了処理
	public override void Final()
	{
		
	}

	//-----------------------------------------------------------------------------------
	// 食らい判定
	public override void Hit()
	{

	}

	//-----------------------------------------------------------------------------------
	// 初期化
	public override void Init()
	{
		scBuf = 0f;
		scAdd = 0;
		
		// Only VritraBG components under this object get the scroller, and each copies leftLimit
		// at this moment.
		VritraBG[] bgArray = GetComponentsInChildren<VritraBG>();
		for (int lp = 0; lp < bgArray.Length; ++lp)
		{
			bgArray[lp].setBgScroller(this);
		}
		return;
	}


	//------------------------------------------------------------------------------------
	// プロパティ
	public int _frameAddPos
	{
		get {
			// Returns the whole step from the latest Farst; its sign follows the controller step
			// times scrollRatio.
			return scAdd;
		}
	}

	//-----------------------------------------------------------------------------------
	public override void pause(int level)
	{
		return;
	}

}
