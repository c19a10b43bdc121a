/*
 * Runs a ladder shutter that blocks the ladder with a child BoxCollider and shows its state
 * through a child Animator. Init measures the shutter area, finds the view it sits in and calls
 * resetActionCharacter. That method opens the shutter when that view is not current (or that room,
 * when the room scrolls) and closes it otherwise, lifting a player standing inside to the ladder
 * top. ActionCharacterFarst then opens the shutter while forceOpenFlag holds and closes it again
 * afterwards. stateTime, refreshed by checkAnimeState, tells each step when the current clip has
 * ended.
 */
using UnityEngine;
/// <summary>
/// トゲキノコ部屋で使っている物をベースに色々機能追加！
/// </summary>
public class LadderShutterScript : L2MobTask.MoveCharacterBase
{
	[Tooltip("このフラグがtrueだと閉じた状態から強制的に開きます。ゼルダネタなんですが、フラグがtrueの状態で部屋に入ったら、一度閉じて、開きます。")]
	public L2Flag.L2FlagBoxParent[] forceOpenFlag;
	private string closeState = "LadderShutter";
	private string openState = "LadderShutterOpen";
	private string closingState = "LadderShutterClose";
	private string openingState = "LadderShutterToOpen";
	private Animator myAnime;
	[Tooltip("プレイヤがこのシャッターを通過し、シャッターが閉じるアニメが再生されると反映するフラグです。")]
    public L2Flag.L2FlagBoxEnd[] shutterEffectFlag;
    private BoxCollider ladderBlock;
	private Rect shutterRect;
	private Rect plRect;
	private Vector2 plPosFix;
	private GameObject plObj;
	private bool inView;
	private bool roomMode;	//部屋単位で判定するモード……A2-3,A-17のトップシャッターなどで使用してます。
    bool enterFlag = false;   //プレイヤがこのシャッターを通過したフラグ。
    float stateTime;
    /// <summary>
    /// Turns the Animator off once the clip reaches normalizedTime 1 or speed is 0, and back on
    /// only when speed is nonzero and the last stateTime was below 1. stateTime is read only while
    /// the Animator is enabled and initialized, so every step below resets it to 0 after Play;
    /// otherwise it would treat the previous clip as finished.
    /// </summary>
    protected void checkAnimeState()
	{
		if( myAnime.enabled )
		{
			if( myAnime.isInitialized )
			{
				stateTime = myAnime.GetCurrentAnimatorStateInfo(0).normalizedTime;
				if( stateTime >= 1.0f )
				{
					myAnime.enabled = false; 
				}
				else if( myAnime.speed == 0.0f )
				{
					myAnime.enabled = false; 
				}
			}
		}
		else
		{
			if( myAnime.speed != 0.0f && stateTime < 1.0f )
			{
				myAnime.enabled = true;
			}
		}
	}
	public override void skipFirst ()
	{
		base.skipFirst ();
		//autoRecoveryの動作を完結させる為、アニメイベントの通過を行う。
		checkAnimeState(); 
	}
	public override void Init()
	{
		NewPlayer player = sys.getPlayer();
		ladderBlock = GetComponentInChildren<BoxCollider>();
		myAnime = GetComponentInChildren<Animator>();
		plObj = player.gameObject;
		systemStopFlg = 66584u;
		// localScale is used as the collider size, and the left and bottom edges are truncated to
		// int. For example, x 100.7 with scale 20 gives left 90 and width 20.
		shutterRect = new Rect(	(int)(ladderBlock.transform.position.x - ladderBlock.transform.localScale.x*0.5f),
					 			(int)(ladderBlock.transform.position.y - ladderBlock.transform.localScale.y*0.5f),
								ladderBlock.transform.localScale.x,
								ladderBlock.transform.localScale.y
								);
		plRect = new Rect(0,0,player.PLAYERWIDTH*2.0f,player.PLAYERHEIGHT*2.0f);	//位置判定時に使うのでZ軸は考慮していない
		// plRect is twice PLAYERWIDTH wide, so this offset centres it horizontally on the player,
		// while its bottom stays at the player's y.
		plPosFix.x = -player.PLAYERWIDTH;					//オフセットX
		plPosFix.y = 0.0f;									//同Y
		myView = getL2Core().getCurrentViewFromPosition( transform.position.x, transform.position.y );

		stateTime = 0.0f;
		//判定処理用のViewが取れないと判断不能になるのでエラー扱い
		if( myView == null )
		{
			// 0xff matches no case in ActionCharacterFarst, and resetActionCharacter skips a null
			// myView, so the shutter stays closed and blocking.
			fz = 0xff;
			myAnime.Play( closeState );
			ladderBlock.enabled = true;
		}
		else
		{
			ViewProperty cView = getL2Core().ScrollSystem.getCurrentView();
			roomMode = myView.Room.Scrolling;
            fz = 0;
		}
        enterFlag = false;
        resetActionCharacter( true );
	}
//	判定用のZ軸は未考慮。同じX軸Y軸範囲に入っていると落ちてしまう可能性がある。
	public bool isPlayerOnShutter()
	{
		//プレイヤー用オフセット更新。
		plRect.x = plObj.transform.position.x + plPosFix.x;
		plRect.y = plObj.transform.position.y + plPosFix.y;
		return shutterRect.Overlaps( plRect );
	}

	public override void resetActionCharacter( bool total_reset )
	{
        if (myView != null)
        {
            bool thisActive = false;
            if (roomMode)
            {
                if (getL2Core().ScrollSystem.getCurrentView().Room == myView.Room)
                {
                    thisActive = true;
                }
                else
                {
                    thisActive = false;
                }
            }
            else
            {
                if (getL2Core().ScrollSystem.getCurrentView() == myView)
                {
                    thisActive = true;
                }
                else
                {
                    thisActive = false;
                }
            }
            enterFlag = false;
            if (thisActive)
            {
                //切り替えた先が対象Viewだった場合関連データを戻す……
                ladderBlock.enabled = true;
                // A player already inside the shutter area when its view becomes current is lifted
                // to the ladder top. enterFlag then makes the close in fz 1 set shutterEffectFlag.
                if( isPlayerOnShutter() )
                {
                    sys.getPlayer().forceLadderTop();
                    enterFlag = true;
                    fz = 11;//Closeしてから待機に移行……
                }
                else
                {
                    myAnime.enabled = true;
                    stateTime = 0.0f;
                    myAnime.Play(closeState);
                    fz = 0;
                }
            }
            else
            {
                ladderBlock.enabled = false;
                myAnime.enabled = true;
                stateTime = 0.0f;
                myAnime.Play(openState);
                fz = 0;
            }
        }
	}

	public override bool ActionCharacterFarst ()
	{
		checkAnimeState(); 
		switch( fz )
		{
			//待機状態……
			case 0:
				// With an empty forceOpenFlag the shutter just waits here. This check also means
				// fz 3, which tests the same array unguarded, is reached only when it has entries.
				if( forceOpenFlag.Length > 0 )
				{
					if( sys.checkStartFlag(forceOpenFlag) )
					{
						fz = 2;
						myAnime.enabled = true;
						stateTime = 0.0f;
						myAnime.Play(openingState);
						ladderBlock.enabled = false;
					}
				}
				break;

			//自動復帰を不用意に発動させない為に待て
			case 11:
				
				myAnime.enabled = true;
				stateTime = 0.0f;
				myAnime.Play(closingState);
				fz = 1;
				break;

				//自動復帰状態（閉じる）
			case 1:
				// When the closing clip ends, the closed clip is played. shutterEffectFlag is
				// applied only if the close began with the player inside (enterFlag).
				if( stateTime >= 1.0f )
				{
					fz = 0;
					myAnime.enabled = true;
					stateTime = 0.0f;
					myAnime.Play(closeState);
				    if (enterFlag)
				    {
				        sys.setEffectFlag(shutterEffectFlag);
				    }
				}				
				break;

			// 強制オープン状態……
			case 2:
				if( stateTime >= 1.0f )
				{
					fz = 3;
					myAnime.enabled = true;
					stateTime = 0.0f;
					myAnime.Play(openState);
				}				
				break;

			//強制オープンが解除されたか調べる
			case 3:
// ゼルダネタにより無条件OFFモードを追加
                if (!sys.checkStartFlag(forceOpenFlag))
                {
					// The collider is re-enabled before fz 11 starts the closing clip, so the
					// ladder is blocked from the first frame of the close.
					fz = 11;
					ladderBlock.enabled = true;
                }
				break;
		}
		return true;
	}

	public override bool ActionCharacterBack ()
	{
		return true;
	}
	public override void Final ()
	{
        plObj = null;
        ladderBlock = null;
        
		base.Final ();
	}

    /// <summary>
    /// Empty handlers: any animation event on this object that names one of these finds a receiver
    /// and does nothing.
    /// </summary>
    public void setSeVol(AnimationEvent anmEv)
    {
    }

    public void playSE(string seName)
    {
    }

    public void stopSE(string seName)
    {
    }

    public void fadeinSe(AnimationEvent anmEv)
    {
    }

    public void fadeoutSe(AnimationEvent anmEv)
    {
    }

    public void stopAllSe()
    {
    }
}
