/*
 * Runs a floor switch trap with an Animator. Start registers the task and finds the view under the
 * object. Init caches state hashes, and resetSwitch picks the first sta from AwakeFlags. Farst
 * then steps through sta: 0 counts consecutive calls with the player on the switch; 1 waits for
 * the triggered clip and sets ActionFlags; 2 waits for the recovery condition and sets
 * RecoveryFlags; 3 waits for AwakeFlags to hold again; 4 plays the reset clip, sets ResetFlags and
 * returns to 0. Finished clips disable the Animator.
 */
using UnityEngine;

public class TrapFloor : L2Task.L2TaskSystemBase
{
    #region 比較用enum
    public enum TrapFloorRecoverType
    {
        NEVER = 0,
        TIME = 1,
        VIEW = 2,
        ROOM = 3,
    }
    #endregion

	#region エディタ設定値

    //初期反応条件フラグ。反応が始まります。
    public L2Flag.L2FlagBoxParent[] AwakeFlags;
    //起動完了時に反映されるフラグ。Awakeがなくなってもこのフラグはリセットされない。通常リセットフラグと同じ物を設定して使う。
    public L2Flag.L2FlagBoxEnd[] ActionFlags;
    //この罠が作動終了する（元に戻る）ときに動くフラグ。消滅条件に設定すると良い
    public L2Flag.L2FlagBoxEnd[] RecoveryFlags;
    //Awake条件が無くなった時リセットが完了した時に動くフラグ。この罠監視用と考えて下さい（他の罠が動くとか）。
    public L2Flag.L2FlagBoxEnd[] ResetFlags;
    //スイッチの起動位置（Objectの位置の左下から幅広がる）ぎっちり設定してください。
    public GameObject switchPosition;
    //スイッチの動作判定幅。
    public float switchWidth;
    //自動クローズの解除条件。ずっと開いた状態にする場合（NEVER）、時間で解除（TIME）、その罠のあるViewを離れたとき（VIEW）、その部屋を離れたとき（ROOM）。
    public TrapFloorRecoverType autoRecoveryType;
    //作動しきるまでにトリガ要素ONが何フレーム連続で動くか（0～F）内部60F＝１秒。
    public int actionFrame;
    //動作してからリセットするまで何F経つか（TIME以外は無視）。0～F
    public int recoveryFrame;
	
    #endregion

    #region プライベート変数
    private Rect hitArea;
    private GameObject playerObj;
    private L2SystemCore sysCore;
    private ViewProperty myView;
    private int sta;
    private float width,whalf;
    private float height;
    private Animator myAnimator;
    private int initHash, activatedHash, disableHash, targetHash;
    private int actionCount;
    private bool resetMode;
    public string initStateName = "trap floor";
    public string openStateName = "trap floor_open";
    public string closeStateName = "trap floor_close";
    public string endStateName = "trap floor_end";
    public string offStateName = "SwitchOff";
    public string onStateName = "SwitchOn";
    public string disableStateName = "trap disable";
    public float ActionAnimeSpeed = 1.0f;
    public float RecoveryAnimeSpeed = 1.0f;
	uint systemStopFlg = 0;
    #endregion
    // Use this for initialization
    void Start()
    {
    	sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		sys.setSceneTask(this, 5, true);
		myView = sysCore.ScrollSystem.roomSetter.getCurrentView( transform.position.x, transform.position.y );
	}
	public override void Init ()
	{
		width = switchWidth;
		height = 8.0f;
		hitArea = new Rect();
		playerObj = sys.getPlayer().gameObject;
		whalf = 0.5f * width;

		myAnimator = gameObject.GetComponent<Animator>();
		// Without an Animator or switchPosition, sta 0xff makes Farst only log, and the state
		// hashes stay unset.
		if(myAnimator == null || switchPosition == null)
		{
			sta = 0xff;
		}
		else
		{
			initHash = Animator.StringToHash( initStateName );
			activatedHash = Animator.StringToHash( endStateName );
			disableHash = Animator.StringToHash( disableStateName );
			resetSwitch();
		}
		//AnimatorStopper情報を持ってくる。無ければ24とする
		AnimatorStopper stopper = gameObject.GetComponent<AnimatorStopper>();
		if (stopper != null)
		{
			systemStopFlg = stopper.getStopMask();
		}
		else
		{
			systemStopFlg = 24u;
		}
	}
	private void resetSwitch()
	{
		if(sys.checkStartFlag(AwakeFlags) )
		{
			sta = 0;
			myAnimator.Play(initHash);
			actionCount = actionFrame;
		}
		else
		{
			// Starting with AwakeFlags unmet puts the trap in sta 2 with recoveryFrame as its
			// countdown. Under NEVER or TIME it sets RecoveryFlags after that many calls; under
			// VIEW or ROOM, once the current view or room changes.
			sta = 2;
			myAnimator.Play(disableHash);
			resetMode = false;
			//念の為
			actionCount = recoveryFrame;
		}
		myAnimator.speed = 1.0f;
	}

	public override bool Farst ()
    {
		bool tmp = true;
		// When getSysFlag returns nonzero for systemStopFlg, the whole call is skipped, so
		// counters freeze rather than reset.
		if( (sys.getSysFlag( (L2Base.SYSTEMFLAG)((int)systemStopFlg) ) != 0) )
		{
			return tmp;
		}
		// Warp, gate and item-get player states also skip the call, so the trap does not advance
		// during them.
		switch(sys.getPlayer().getSta() )
		{
			//ロード中は何もしない
			case NewPlayer.PLAYER_MST.WARP_ACTION:
			case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
			case NewPlayer.PLAYER_MST.GETITEM_J:
			case NewPlayer.PLAYER_MST.GATE:
			case NewPlayer.PLAYER_MST.GETITEM:
				return tmp;
		}
		switch(sta)
		{
			//待機検索中
			case 0:
				//もしアニメーションが終わっていたら止める
				if( myAnimator.enabled )
				{
					
					AnimatorStateInfo bufinfo = myAnimator.GetCurrentAnimatorStateInfo(0);
					if (bufinfo.normalizedTime >= 1.0f)
					{
						myAnimator.enabled = false;
					}
				}
				if(sys.checkStartFlag(AwakeFlags) )
				{
					Vector3 p = switchPosition.transform.position;
					// The switch rect is centred on switchPosition in x and rises height (8) from
					// its y, with xMin and yMin truncated. For example, p (100.4, 20.6) with width
					// 16 gives x 92 to 108 and y 20 to 28.6.
					hitArea.xMin = (int)(p.x - whalf);
					hitArea.xMax = hitArea.xMin + width;
					hitArea.yMin = (int)p.y;
					hitArea.yMax = p.y + height;
					//上に乗られたか？
					if (hitArea.Contains(playerObj.transform.position))
					{
						//文言表示中はカウントしない。
						if( (sys.getPlayerEvent().actionEvent & 0x20000000 ) == 0)
						{
							// actionCount must fall below 1 over consecutive calls with the player
							// on the switch, so actionFrame 60 triggers on the 60th call and 0 on
							// the first.
							actionCount--;
							//発動条件クリア？
							if (actionCount < 1)
							{
								myAnimator.enabled = true;
								sta = 1;
								myAnimator.Play(openStateName);
								//Resetをする場合はCloseを再生するというアニメ再利用のやりかた
								resetMode = true;
								myAnimator.speed = ActionAnimeSpeed;
	                            targetHash = activatedHash;
							}
						}
						else
						{
							// While that actionEvent bit is set, the count restarts rather than
							// pausing.
							actionCount = actionFrame;
						}
					}
					else
					{
						//離れたら罠解除
						actionCount = actionFrame;
					}
				}
				else
				{
					// Losing AwakeFlags in sta 0 plays the off clip through the same sta 1, so
					// ActionFlags are also set when that clip ends, and the trap lands on the
					// disable state.
					myAnimator.enabled = true;
					sta = 1;
					myAnimator.Play(offStateName);
					targetHash = disableHash;
					resetMode = false;
					myAnimator.speed = ActionAnimeSpeed;
				}
				break;
			//起動中
			case 1:
				//起動完了まで待機
				AnimatorStateInfo info = myAnimator.GetCurrentAnimatorStateInfo(0);
				if (info.normalizedTime >= 1.0f)
				{
					myAnimator.speed = 1.0f;
					actionCount = 0;
					myAnimator.Play(targetHash);
					sys.setEffectFlag(ActionFlags);
					//リセットモードで分岐
					switch(autoRecoveryType)
					{
						case TrapFloorRecoverType.ROOM:
							sta = 2;
							break;
						case TrapFloorRecoverType.VIEW:
							sta = 2;
							break;
						case TrapFloorRecoverType.TIME:
							sta = 2;
							actionCount = recoveryFrame;
							break;
						//リセットしない場合は待機状態へ
						default:
							// NEVER skips sta 2, so RecoveryFlags are not set on this path.
							sta = 3;
							break;
					}
				}
				break;
			//リセット待ち
			case 2:
				//もしアニメーションが終わっていたら止める
				if( myAnimator.enabled )
				{
					AnimatorStateInfo bufinfo = myAnimator.GetCurrentAnimatorStateInfo(0);
					if (bufinfo.normalizedTime >= 1.0f)
					{
						myAnimator.enabled = false;
					}
				}
				bool finflag = false;
				//リセット条件見る
				switch(autoRecoveryType)
				{
					//触れたら解除は予め手を打たないとここで無くそのまま画面外に出てしまう
					case TrapFloorRecoverType.ROOM:
						ViewProperty cView = sysCore.ScrollSystem.getCurrentView();
						if(cView.Room != myView.Room)
						{
							finflag = true;
						}
						break;
					case TrapFloorRecoverType.VIEW:
						cView = sysCore.ScrollSystem.getCurrentView();
						if(cView != myView)
						{
							finflag = true;
						}
						break;
					// Only TIME, or NEVER when entered from resetSwitch, reaches this countdown;
					// recoveryFrame 0 finishes on the first call.
					default:
	                    actionCount--;
	                    if (actionCount < 1)
	                    {
	                        finflag = true;
						}
						break;
				}
				if(finflag)
				{
					sys.setEffectFlag(RecoveryFlags);
					sta = 3;
				}
				break;

			//クローズ待ちor待機状態（ResetMode = trueの場合は必ずOnSwitchから再生する！）
			case 3:
				if( myAnimator.enabled )
				{
					AnimatorStateInfo bufinfo = myAnimator.GetCurrentAnimatorStateInfo(0);
					if (bufinfo.normalizedTime >= 1.0f)
					{
						myAnimator.enabled = false;
					}
				}
				//解除待ち
				if(sys.checkStartFlag(AwakeFlags))
				{
					//再起動
					myAnimator.enabled = true;
					sta = 4;
					// resetMode picks the close clip after a real trigger and the on clip after
					// the off path.
					if(resetMode)
					{
						myAnimator.Play(closeStateName);
					}
					else
					{
						myAnimator.Play(onStateName);
					}
					myAnimator.speed = RecoveryAnimeSpeed;
				}
				break;
			//リセット状態
			case 4:
				info = myAnimator.GetCurrentAnimatorStateInfo(0);
				if (info.normalizedTime >= 1.0f)
				{
					//初期状態へ移行
					myAnimator.enabled = true;
					myAnimator.Play(initHash);
					myAnimator.speed = 1.0f;
					// ResetFlags are set only after the reset clip finishes, as sta returns to 0
					// on the init clip.
					sys.setEffectFlag(ResetFlags);
					sta = 0;
				}
				break;
			
			case 0xff:
				Debug.Log("Trap Floor no animator Error : View" + myView +" Name:" + gameObject);
				return tmp;
		}
		return tmp;
    }

    public override void Hit()
    {

    }

    public override bool Back()
    {
        return true;
    }

	public override void Final ()
	{
		switchPosition = null;
		playerObj = null;
		sysCore = null;
		myView = null;
		myAnimator = null;
	}

	public override void pause (int level)
	{
	}
	#region animator関係送り付けメソッド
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
	#endregion
}
