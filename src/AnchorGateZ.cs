/*
 * Detects the player entering a gate and carries out a warp to another field's anchor, run once
 * per frame through Farst as a scene task that Start registers. Farst is a state machine on sta.
 * In state 0 it detects entry, either by collider contact plus a held direction key (colMode) or
 * by the player's position inside myRect. It then plays the entry effect: a shrink in state 1, or
 * a wipe animation or an immediate fade-in in state 2. State 3 waits for the async load, then
 * returns input, applies gateFlags and restores BGM. updateGateRect runs every frame, so a
 * vertical room flip swaps up and down before detection.
 */
using UnityEngine;

public class AnchorGateZ : L2Task.L2TaskSystemBase
{
	// 上下ゲートなどに左右に移動する状態を付ける事も出来る実装。
	// その場合、ワープゾーンの位置に上下ゲートの位置を合わせる必要があります。
	public enum AnchorGateMode {
		AUTO,
		GATE,
		UP,
		DOWN,
		LEFT,
		RIGHT
	};
	
	[Tooltip("ゲートタイプです。ゲートの種類で判定の位置が調整されます。ただし、myColliderを持つ上下左右ゲートの場合は設定を無視します。 AUTO:設置点中心 GATE:設置点が底辺中央 DOWN:設置点が底辺中央 UP:設置点が上辺中央 LEFT:設置点が底辺左端 RIGHT:設置点が底辺右端")]
	public AnchorGateMode gateMode;
	
	[Tooltip("ゲート判定の幅と高さです。上下左右ゲートでmyColliderを使う場合はこの値は無視されます。")]
	public float GateWidth;
	public float GateHeight;
	[Tooltip("上下左右ゲートの場合に使う壁判定です。この壁判定に接触した状態でゲートの方向にキーが入っている事が進入判定になるので、奥ゲートやワープゾーンで持っている場合は無効化します。上下の場合はLadderBlockタグも入れておいて下さい。")]
	public BoxCollider myCollider;
	
	public int FieldNo;
	/// <summary>
	/// A negative AnchorID makes every setJumpPosition call target AnchorName instead of the
	/// numeric ID.
	/// </summary>
	public int AnchorID = -1;
	public string AnchorName;
	public GameObject hEfxPrefab;		// 左右移動演出用のエフェクト
	public GameObject vEfxPrefab;		// 上下移動演出用のエフェクト
	/// <summary>
	/// Animator states played on the instantiated mask for each entry direction; the matching
	/// *EndState is played once the entry animation reaches its end.
	/// </summary>
	public string upState="wipeVerU";
	public string downState="wipeVerD";
	public string leftState="wipeHorL";
	public string rightState="wipeHorR";
	
	public string upEndState="wipeVerUend";
	public string downEndState="wipeVerDend";
	public string leftEndState="wipeHorLend";
	public string rightEndState="wipeHorRend";
	
	[Tooltip("ゲートをくぐると反映されるフラグです。")]
	public L2Flag.L2FlagBoxEnd[] gateFlags;

	[Tooltip("チェックを外すとゲート進入演出ではBGMをフェードアウトせず、移動してからフェードアウトします。BGMが変わらない移動はチェックを外す感じです。")]
	public bool bgmFadeOut = true;
	
	[Tooltip("ゲートの移動演出タイプです。AUTOにしているとgateModeのデフォルトになります。")]
	public AnchorGateMode gateEfxType;
	
	private L2SystemCore sysCore;
	private ViewProperty myView;
	/// <summary>
	/// Farst state: 0 waits for entry, 1 scales the screen, 2 runs the effect, 3 waits for the
	/// load; 255 waits until the player leaves the rect or the room.
	/// </summary>
	private int sta;
	private GameObject plObj;
	private Rect myRect;
	private NewPlayer player;
	private BGScrollSystem bgsys;
	private float scale;
	private Animator wipeAnime;
	private string endState;
	/// <summary>
	/// Frames left in state 1.
	/// </summary>
	private int count;
	private FieldRoomSetter roomset;
	private AnchorGateMode nowGateMode;
	private AnchorGateMode nowGateEfx;
	private GameObject maskGo;
	/// <summary>
	/// True when entry is judged by contact with myCollider rather than by myRect; chosen in Init.
	/// </summary>
	private bool colMode=false;
	/// <summary>
	/// Consecutive frames of contact plus key for LEFT/RIGHT; entry fires when it exceeds 1.
	/// </summary>
	private int colCount=0;
	/// <summary>
	/// Set when a DOWN collider entry kept the collider on, so state 2 must disable it.
	/// </summary>
	private bool ladderDownColMode=false;
	/// <summary>
	/// Copied from bgmFadeStarted only on the setEnter path; state 3 restores music volume when it
	/// is true.
	/// </summary>
	private bool bgmFadeOutOn=false;
	private bool bgmFadeStarted = false;

	
	void Start() 
	{
		sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		roomset = sysCore.ScrollSystem.roomSetter;
		sys.setSceneTask(this,99,true);
		// Width and height are fixed here. updateGateRect assigns height as GateHeight+1 rather
		// than adding to it, so repeated calls do not accumulate.
		myRect = new Rect(0,0,GateWidth,GateHeight);
		updateGateRect();
	}
	
	// 初期化処理
	public override void Init() {
		// AUTO and GATE disable myCollider and use the rect. Other modes use the collider only
		// when one is assigned; otherwise colMode keeps its earlier value, false by default.
		sta = 0;
		colCount = 0;
		switch (gateMode) {
		case AnchorGateMode.AUTO:
		case AnchorGateMode.GATE:
			if (myCollider!=null) {
				myCollider.enabled=false;
			}
			colMode=false;
			break;
		default:
			// その他の場合
			if (myCollider!=null) {
				colMode=true;
			}
			break;
		}
	}
	
	// ゲート判定の領域を再設定する
	protected void updateGateRect() {
		// With the room flipped, UP and DOWN swap for both detection and effect, and an AUTO
		// effect follows the swapped mode.
		if (roomset.VFlip) {
			switch (gateMode) {
			case AnchorGateMode.DOWN:
				nowGateMode = AnchorGateMode.UP;
				break;
			case AnchorGateMode.UP:
				nowGateMode = AnchorGateMode.DOWN;
				break;
			default:
				nowGateMode = gateMode;
				break;
			}
			switch (gateEfxType) {
			case AnchorGateMode.DOWN:
				nowGateEfx = AnchorGateMode.UP;
				break;
			case AnchorGateMode.UP:
				nowGateEfx = AnchorGateMode.DOWN;
				break;
			case AnchorGateMode.AUTO:
				nowGateEfx = nowGateMode;
				break;
			default:
				nowGateEfx = gateEfxType;
				break;
			}
		} else {
			nowGateMode = gateMode;
			if (gateEfxType==AnchorGateMode.AUTO) {
				nowGateEfx = nowGateMode;
			} else {
				nowGateEfx = gateEfxType;
			}
		}
		// Places myRect relative to the transform. Directional modes with myCollider return early
		// and leave the rect unused, but nowGateMode and nowGateEfx are already set above.
		// Example: UP with GateWidth 40 and GateHeight 20 at (100,50) gives x 80 and y 30, a rect
		// spanning y 30 to 50, below the anchor point.
		switch (nowGateMode) {
		case AnchorGateMode.DOWN:
			if (myCollider!=null) {
				return;
			}
			myRect.x = base.transform.position.x-GateWidth*0.5f;
			myRect.y = base.transform.position.y;
			break;
		case AnchorGateMode.UP:
			if (myCollider!=null) {
				return;
			}
			myRect.x = base.transform.position.x-GateWidth*0.5f;
			myRect.y = base.transform.position.y-GateHeight;
			break;
		case AnchorGateMode.LEFT:
			if (myCollider!=null) {
				return;
			}
			// Side and GATE rects start 1 unit below the anchor point with height GateHeight+1, so
			// the top edge stays at y+GateHeight.
			myRect.x = base.transform.position.x;
			myRect.y = base.transform.position.y-1f;
			myRect.height = GateHeight+1f;
			break;
		case AnchorGateMode.RIGHT:
			if (myCollider!=null) {
				return;
			}
			myRect.x = base.transform.position.x-GateWidth;
			myRect.y = base.transform.position.y-1f;
			myRect.height = GateHeight+1f;
			break;
		case AnchorGateMode.GATE:
			myRect.x = base.transform.position.x-GateWidth*0.5f;
			myRect.y = base.transform.position.y-1f;
			myRect.height = GateHeight+1f;
			break;
		default:
			// AUTO, and any unlisted mode, centers the rect on the anchor point.
			myRect.x = base.transform.position.x-GateWidth*0.5f;
			myRect.y = base.transform.position.y-GateHeight*0.5f;
			break;
		}
	}
	
	// 演出の種類によって行動を変える
	protected void setGateEnterEffect() {
		Vector3 v;
		bool sw = false;
		string sString = string.Empty;
		GameObject maskPrefab;

		// An AUTO effect only stops play time and jumps to state 2. GATE snaps the player to the
		// gate and orders ingate, but leaves sta for the caller. Directional effects set the jump
		// target, create the wipe mask and go straight to state 2.
		switch (nowGateEfx) {
		case AnchorGateMode.AUTO:
			sta = 2;	// 何もなし
			sys.setSysFlag(L2Base.SYSTEMFLAG.STOPPLAYTIME);
			return;
		case AnchorGateMode.GATE:
			v.x = base.transform.position.x;
			v.y = base.transform.position.y;
			v.z = base.transform.position.z;
			sys.getPlayer().setPlayerPosInView(v);
			sys.setPlayerActionOder(L2Base.PLAYERACTIONODER.ingate);
			sys.setSysFlag(L2Base.SYSTEMFLAG.STOPPLAYTIME);
			return;
		case AnchorGateMode.UP:
			sString = upState;
			endState = upEndState;
			maskPrefab = vEfxPrefab;
			sw = true;
			break;
		case AnchorGateMode.RIGHT:
			sString = rightState;
			endState = rightEndState;
			maskPrefab = hEfxPrefab;
			sw = true;
			break;
		case AnchorGateMode.DOWN:
			sString = downState;
			endState = downEndState;
			maskPrefab = vEfxPrefab;
			sw = true;
			break;
		case AnchorGateMode.LEFT:
			sString = leftState;
			endState = leftEndState;
			maskPrefab = hEfxPrefab;
			sw = true;
			break;
		default:
			return;				// 何もなし
		}
		// Only directional effects reach this point; AUTO and GATE rely on Farst having set the
		// jump target.
		if (AnchorID<0) {
			sysCore.setJumpPosition(FieldNo,AnchorName,false,false);
		} else {
			sysCore.setJumpPosition(FieldNo,AnchorID,false,false);
		}
		sysCore.setForceLoadAnimeMode(0);

		if (sw) {
			sys.setSysFlag(L2Base.SYSTEMFLAG.STOPPLAYTIME);
			sta = 2;
			// The mask is placed at the background camera's x/y, at the scroll system's
			// frontZPosition depth.
			v = sysCore.ScrollSystem.bgCamera.transform.position;
			v.z = sysCore.ScrollSystem.frontZPosition;
			maskGo = (GameObject)Instantiate(maskPrefab,v,Quaternion.identity);
			wipeAnime = maskGo.GetComponentInChildren<Animator>();
			wipeAnime.Play(sString);
			// In collider mode, input is replaced by dummy keys so that state 2 can keep pushing
			// the player in the gate's direction; otherwise only the DRAMATEJI flag is set.
			if (colMode) {
				sys.setSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);		// エフェクトが始まったら入力を取り上げ
				// ダミーキー開始
				sys.startDummyKeySystem(false);
				colCount = 0;
			} else {
				sys.setSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);		// エフェクトが始まったら入力を取り上げ
			}
		}
	}
	
	private void bgmFader() {
		// Fades master music to 0 with a duration argument of 60, unless bgmFadeOut is off or the
		// target field is in special BGM mode. bgmFadeStarted records the outcome for the restore
		// decision.
		if (bgmFadeOut && !sys.getL2SystemCore().getSpecialBGMMode(FieldNo)) {
			bgmFadeStarted = true;
			sysCore.musicManager.masterMusicVolumeFade(0f,60);
		} else {
			bgmFadeStarted=false;
		}
	}

	// 先行処理
	public override bool Farst() {
		// Caches the scroll system, the view holding the gate and the player on the first frame
		// the scroll system exists; until then nothing runs.
		if (bgsys==null) {
			bgsys = sysCore.ScrollSystem;
			if (bgsys == null) {
				return true;
			}
			myView = bgsys.roomSetter.getCurrentView(base.transform.position.x,base.transform.position.y);
			player = sys.getPlayer();
			plObj = player.gameObject;
		}

		// Recomputed each frame so a room flip is seen before detection.
		updateGateRect();
		
		// While any bit of this system flag mask is set, the whole state machine is frozen,
		// including the warp states.
		if (sys.getSysFlag((L2Base.SYSTEMFLAG)33816) != 0) {
			return true;
		}
		switch (sta) {
		case 0:
			// Detection runs only when the gate's view is the current room, or when no view was
			// found at the gate's position.
			if ((myView==null) || (myView.Room==bgsys.getCurrentView().Room)) {
				bool setEnter=false;
				NewPlayer.PLAYER_MST ps = player.getSta();
				// Nothing triggers while the player is already in a warp action.
				if (ps == NewPlayer.PLAYER_MST.WARP_ACTION || ps == NewPlayer.PLAYER_MST.WARP_ACTION_FADE) {
					return true;
				}
				
				// Each direction requires the player's contact slot for that side (0 for UP, 1
				// RIGHT, 2 DOWN, 3 LEFT) to be this collider, with the matching key held; any miss
				// resets colCount.
				if (colMode) {
					L2Base.PLAYEREVENT pe = sys.getPlayerEvent();
					// 入力ブロックされて居る時は判定禁止
					if ((pe.actionEvent&1074791168u)!=0) {
						colCount=0;
						break;
					}

					switch (nowGateMode) {
					case AnchorGateMode.UP:
						if (player.getCollHitObject(0) == myCollider.gameObject) {
							if (sys.getL2Keys(L2Base.L2KEYS.up,L2Base.KEYSTATE.NORMAL)
							    && (pe.actionEvent & 8192u) == 8192u) {
								setGateEnterEffect();
								int se = sysCore.seManager.playSE(plObj,63);
								sysCore.seManager.releaseGameObjectFromPlayer(se);
								// The collider stays off during the warp; state 3 re-enables it
								// after loading.
								myCollider.enabled=false;
								bgmFader();
								colCount=0;
							} else {
								colCount=0;
							}
						} else {
							colCount=0;
						}
						break;
					case AnchorGateMode.RIGHT:
						if (player.getCollHitObject(1) == myCollider.gameObject) {
							if (sys.getL2Keys(L2Base.L2KEYS.right,L2Base.KEYSTATE.NORMAL)
							    && (pe.actionEvent & 536870912u) == 0) {
								// すぐ進入判定を出すと上にくっついてしまうので少し遅らせる
								// ただしgateで反応しているゲートにはずっと効かない。
								colCount++;
								// Example: frame 1 with contact and key gives colCount 1 and no
								// entry; frame 2 gives 2 and enters. A gap in either condition
								// resets it to 0.
								if (colCount>1) {
									setGateEnterEffect();
									int se = sysCore.seManager.playSE(plObj,63);
									sysCore.seManager.releaseGameObjectFromPlayer(se);
									colCount=0;
									bgmFader();
									myCollider.enabled=false;
								}
							} else {
								colCount=0;
							}
						} else {
							colCount=0;
						}
						break;
					case AnchorGateMode.DOWN:
						if (player.getCollHitObject(2) == myCollider.gameObject) {
							if (sys.getL2Keys(L2Base.L2KEYS.down,L2Base.KEYSTATE.NORMAL)
							    && (pe.actionEvent & 536870912u) == 0) {
								// 梯子がゲートを超えている場合は梯子用の特殊な処理を行わないといけない。
								// 特に下は梯子に乗った途端いなくなるケースが多々あるので注意が必要かもしれない。
								// 元々、上下していると上下辺と接触するようになるので板横ゲート方式の場合は注意が必要。
								setGateEnterEffect();
								// With bit 8192 clear, the player is snapped to the gate's x and
								// held on the down key, and the collider stays on until state 2.
								// With it set, the collider is dropped at once.
								if ((pe.actionEvent&8192u)==0) {
									Vector3 p;
									p.x = base.transform.position.x;
									p.y = plObj.transform.position.y;
									p.z = plObj.transform.position.z;
									player.setPlayerPosInView(p);
									sys.setDummyKey(512u);
									ladderDownColMode = true;
								} else {
									// 接触しつつゲートに押しつけないタイプだと下に降りる演出で
									// 上方向に力が掛かってしまう事もある。また、下に何もない場合は下にめり込んで
									// しまうので、ゲートそのものをなくさせておく。
									myCollider.enabled=false;
									ladderDownColMode = false;
								}
								colCount=0;
								int se = sysCore.seManager.playSE(plObj,63);
								sysCore.seManager.releaseGameObjectFromPlayer(se);
								bgmFader();
							} else {
								colCount=0;
							}
						} else {
							colCount=0;
						}
						break;
						
					case AnchorGateMode.LEFT:
						if (player.getCollHitObject(3) == myCollider.gameObject) {
							if (sys.getL2Keys(L2Base.L2KEYS.left,L2Base.KEYSTATE.NORMAL)
							    && (pe.actionEvent & 536870912u) == 0) {
								// すぐ進入判定を出すと上にくっついてしまうので少し遅らせる
								// ただしgateで反応しているゲートにはずっと効かない。
								colCount++;
								if (colCount>1) {
									setGateEnterEffect();
									colCount=0;
									myCollider.enabled=false;
									int se = sysCore.seManager.playSE(plObj,63);
									sysCore.seManager.releaseGameObjectFromPlayer(se);
									bgmFader();
								}
							} else {
								colCount=0;
							}
						} else {
							colCount=0;
						}
						break;
					}
				} else {
					// Rect mode: the player's position must lie inside myRect, and then each mode
					// checks its own key and event conditions.
					if (myRect.Contains(plObj.transform.position)) {
						switch (nowGateMode) {
						// AUTO warps as soon as the player is inside, unless warps are locked. It
						// never sets setEnter, so the next state comes only from
						// setGateEnterEffect.
						case AnchorGateMode.AUTO:
							if (!sysCore.isWarpLocked) {
								if (AnchorID<0) {
									sysCore.setJumpPosition(FieldNo,AnchorName,false,false);
								} else {
									sysCore.setJumpPosition(FieldNo,AnchorID,false,false);
								}
								setGateEnterEffect();
								bgmFader();
							}
							break;
						case AnchorGateMode.DOWN:
							L2Base.PLAYEREVENT pe = sys.getPlayerEvent();
							// 梯子の中にいる
							if (sys.getL2Keys(L2Base.L2KEYS.down,L2Base.KEYSTATE.NORMAL)
							    && (pe.actionEvent&8208u)!=0) {
								setGateEnterEffect();
								int se = sysCore.seManager.playSE(plObj,63);
								sysCore.seManager.releaseGameObjectFromPlayer(se);
								bgmFader();
							}
							break;
						case AnchorGateMode.UP:
							pe = sys.getPlayerEvent();
							// 梯子の中にいる
							if (sys.getL2Keys(L2Base.L2KEYS.up,L2Base.KEYSTATE.NORMAL)
							    && (pe.actionEvent&8192u)==8192u) {
								setGateEnterEffect();
								int se = sysCore.seManager.playSE(plObj,63);
								sysCore.seManager.releaseGameObjectFromPlayer(se);
								bgmFader();
							}
							break;
						case AnchorGateMode.LEFT:
							pe = sys.getPlayerEvent();
							if (sys.getL2Keys(L2Base.L2KEYS.left,L2Base.KEYSTATE.NORMAL)
							    && (pe.actionEvent & 536870912u) == 0) {
								setGateEnterEffect();
								int se = sysCore.seManager.playSE(plObj,63);
								sysCore.seManager.releaseGameObjectFromPlayer(se);
								bgmFader();
							}
							break;
						case AnchorGateMode.RIGHT:
							pe = sys.getPlayerEvent();
							if (sys.getL2Keys(L2Base.L2KEYS.right,L2Base.KEYSTATE.NORMAL)
							    && (pe.actionEvent & 536870912u) == 0) {
								setGateEnterEffect();
								int se = sysCore.seManager.playSE(plObj,63);
								sysCore.seManager.releaseGameObjectFromPlayer(se);
								bgmFader();
							}
							break;
						default:
							// Only this branch, reached by GATE mode, sets setEnter and so starts
							// the shrink sequence below.
							pe = sys.getPlayerEvent();
							// 梯子の中にいない
							if (((pe.actionEvent & 536870912u) == 0)
							    && !player.isUsingAnimeActive()
							    && (pe.actionKeys & 256u) == 256u
							    && sys.getPlayer().checkCanSetActionOrder(true)) {
								setEnter=true;
								int se = sysCore.seManager.playSE(plObj,63);
								sysCore.seManager.releaseGameObjectFromPlayer(se);
								setGateEnterEffect();
								bgmFader();
							}
							break;
						}
					}
					// Stops play time, locks warps and centers the screen on the gate. count 120
					// matches the fade-out argument of 120 given below.
					if (setEnter) {
						sys.setSysFlag(L2Base.SYSTEMFLAG.STOPPLAYTIME);
						sta=1;
						sysCore.setWarpLock();
						sysCore.resetGameScreenParameters();
						sysCore.setScreenCenter(base.transform.position.x,base.transform.position.y);
						// Volume comes back after loading only if the fade started and FieldNo
						// equals sysCore.SceaneNo.
						if (FieldNo==sysCore.SceaneNo && bgmFadeStarted) {
							bgmFadeOutOn = true;
						} else {
							bgmFadeOutOn = false;
						}
						if (colMode) {
							sys.setSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);		// エフェクトが始まったら入力を取り上げ
						} else {
							sys.setSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);		// エフェクトが始まったら入力を取り上げ
						}
						if (AnchorID<0) {
							sysCore.setJumpPosition(FieldNo,AnchorName,false,false);
						} else {
							sysCore.setJumpPosition(FieldNo,AnchorID,false,false);
						}
						scale = 1.0f;
						count = 120;
						sysCore.setForceLoadAnimeMode(0);
						sysCore.gameScreenFadeOut(120);
					}
				}
			}
			break;
		case 1:	// 縮小
			// Scale grows by 1/2400 per frame, reaching 1.05 after 120 frames, while the player's
			// localScale is set to the inverse, about 0.952 at the end.
			scale+=0.00041666668f;
			sysCore.setScreenScale(scale,scale);
			float sca = ((float)1/scale);
			Vector3 s;
			s.x = sca;
			s.y = sca;
			s.z = ((float)1);
			plObj.transform.localScale = s;
			count--;
			if (count < 1) {
				sta = 2;
			}
			break;
		case 2:
			bool nextSta = false;
			// AUTO and GATE effects advance at once and request fade-in. Wipe effects wait until
			// the entry animation's normalized time reaches 1, then play endState and pass the
			// mask to setScreenCarten.
			switch (nowGateEfx) {
			case AnchorGateMode.AUTO:
				nextSta = true;
				sysCore.setFadeInFlag(true);
				break;
			case AnchorGateMode.GATE:
				nextSta = true;
				sys.setPlayerActionOder(L2Base.PLAYERACTIONODER.wait);
				sysCore.setFadeInFlag(true);
				break;
			default:
				// Dummy keys are re-sent every frame of the wipe so that movement continues toward
				// the gate.
				if (colMode) {
					// ダミーキー中は演出取り止めにし演出の方向へ動かし続ける。
					switch (nowGateEfx) {
					case AnchorGateMode.UP:
						sys.setDummyKey(256u);
						break;
					case AnchorGateMode.RIGHT:
						sys.setDummyKey(2048u);
						break;
					case AnchorGateMode.DOWN:
						if (ladderDownColMode) {
							// 梯子に乗った後に梯子がゲートを越えているようなら
							// この判定を外しておかないと梯子には乗れない
							// （乗った途端梯子を下ったと判定されてしまう）
							ladderDownColMode=false;
							myCollider.enabled = false;
						}
						sys.setDummyKey(512u);
						break;
					case AnchorGateMode.LEFT:
						sys.setDummyKey(1024u);
						break;
					}
				}
				AnimatorStateInfo nowState = wipeAnime.GetCurrentAnimatorStateInfo(0);
				if (nowState.normalizedTime >= 1f) {
					nextSta = true;
					wipeAnime.Play(endState);
					sysCore.setScreenCarten(maskGo);
					wipeAnime = null;
					maskGo = null;
				}
				break;
			}
			if (nextSta) {
				// The loading animation is shown, and state 3 polls for the async load.
				sysCore.showLoadingAnime();
				sta=3;
			}
			break;
		// 次ステージの読み込みが止まるまで待つ
		case 3:
			// 新規シーンのロードが終了した場合
			if (sysCore.isAsyncLoadDone()) {
				sys.delSysFlag(L2Base.SYSTEMFLAG.STOPPLAYTIME);
				sta = 0;
				sysCore.setWarpLock();
				sysCore.setScreenScale(1f,1f);
				if (colMode) {
					sys.delSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);
					sys.endDummyKeySystem();
					myCollider.enabled=true;
				} else {
					sys.delSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);
				}
				sys.setEffectFlag(gateFlags);
				if (bgmFadeOutOn) {
					sysCore.musicManager.masterMusicVolumeFade(1f,60);
				}
				sysCore.setAsyncScene(true);
			}
			break;
		case 255:
			// Re-arms only once the player is outside the rect, or the gate's view is no longer
			// the current room.
			if (!myRect.Contains(plObj.transform.position) ||
			    (myView==null) || (myView.Room != bgsys.getCurrentView().Room)) {
				sta=0;
			}
			break;
		default:
			break;
		}
		
		return true;
	}
	
	public override void Hit() {
	}
	
	// 後処理
	public override bool Back() {
		return true;
	}
	
	public override void Final() {
		sysCore = null;
		myView = null;
		plObj = null;
		bgsys = null;
		maskGo = null;
	}

	public override void pause(int level) {
	}
	
}
