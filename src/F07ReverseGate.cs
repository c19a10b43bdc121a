/*
 * Flips the field vertically when the player stands in a gate rect and gives the action input.
 * Farst's state 0 detects entry and starts a 60-frame fade-out. State 1 tilts the main-layer
 * camera a little each frame and calls flipFieldVirtical when count runs out. State 2 toggles the
 * room setter's flip, resets the camera, moves the player below the gate, fades in, applies
 * gateFlags and returns to state 0.
 */
using UnityEngine;

public class F07ReverseGate : L2Task.L2TaskSystemBase
{
	
	public float GateWidth;
	public float GateHeight;
	[Tooltip("ゲートをくぐると反映されるフラグです。")]
	public L2Flag.L2FlagBoxEnd[] gateFlags;
	
	private L2SystemCore sysCore;
	private ViewProperty myView;
	private int sta;
	private GameObject plObj;
	private Rect myRect;
	private BGScrollSystem bgsys;
	private GameObject cameraObj;
	private int count;
	private float angle;
	private Vector3 rotVect;
	private float baseCenterY;

	
	void Start() 
	{
		sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		sys.setSceneTask(this,99,true);
		// x and y are truncated to integers; state 0 rebuilds the rect the same way every frame.
		myRect = new Rect((int)(base.transform.position.x-GateWidth*0.5f),(int)base.transform.position.y-1f,GateWidth,GateHeight+1f);
		baseCenterY = myRect.center.y;
	}
	
	// 初期化処理
	public override void Init() {
		sta = 0;
		cameraObj = sysCore.ScrollSystem.mainLayer.myCamera.gameObject;
	}

	// 行動待ち状態
	protected void setGateEnterEffect() {
		Vector3 v;
		v.x = base.transform.position.x;
		v.y = base.transform.position.y;
		v.z = base.transform.position.z;
		sys.getPlayer().setPlayerPosInView(v);
		int se = sysCore.seManager.playSE(plObj,63);
		sysCore.seManager.releaseGameObjectFromPlayer(se);
		sys.setPlayerActionOder(L2Base.PLAYERACTIONODER.ingate);
	}

	// 先行処理
	public override bool Farst() {
		if (bgsys==null) {
			bgsys = sysCore.ScrollSystem;
			if (bgsys == null) {
				return true;
			}
			myView = bgsys.roomSetter.getCurrentView(base.transform.position.x,base.transform.position.y);
			plObj = sys.getPlayer().gameObject;
		}

		switch (sta) {
		case 0:
			if (myView.Room == bgsys.getCurrentView().Room) {
				myRect.xMin = (int)(base.transform.position.x-GateWidth*0.5f);
				myRect.yMin = (int)base.transform.position.y-1f;
				myRect.xMax = myRect.xMin+GateWidth;
				myRect.yMax = myRect.yMin+GateHeight+1f;
				if (myRect.Contains(plObj.transform.position)) {
					bool setEnter=false;
					// Entry needs the player not using an anime, bit 256 set in actionKeys, and an
					// action order that can be set.
					L2Base.PLAYEREVENT pe = sys.getPlayerEvent();
					// 梯子の中にいない
					if ((pe.actionEvent & 536870912u) == 0
					    && !sys.getPlayer().isUsingAnimeActive()
					    && (pe.actionKeys & 256u) == 256u
					    && sys.getPlayer().checkCanSetActionOrder(true)) {
						setEnter=true;
						setGateEnterEffect();
					}
					if (setEnter) {
						sta=1;
						sysCore.setWarpLock();
						sysCore.resetGameScreenParameters();
						sys.setSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);		// エフェクトが始まったら入力を取り上げ
						angle=0;
						// The axis points the opposite way when the field is already flipped, so
						// the tilt runs in the opposite direction.
						if (sysCore.ScrollSystem.roomSetter.VFlip) {
							rotVect = Vector3.left;
						} else {
							rotVect = Vector3.right;
						}
						count = 60;
						sysCore.gameScreenFadeOut(60);
					}
				}
			}
			break;
		// 回転させる
		case 1:
			// Adds 1/6 degree per frame, reaching 10 degrees after the 60 frames of count.
			angle+=10f/60f;
			cameraObj.transform.localRotation = Quaternion.AngleAxis(angle,rotVect);
			count--;
			if (count < 1) {
				sta = 2;
				sysCore.ScrollSystem.flipFieldVirtical();
			}
			break;
		case 2:
			bool nextSta = false;
			nextSta = true;
			if (nextSta) {
				sta=0;
				// Toggles the room setter's flip; myView is passed by ref, so the cached view can
				// be replaced for the flipped room.
				sysCore.ScrollSystem.roomSetter.fieldVerticalFlig(!sysCore.ScrollSystem.roomSetter.VFlip,ref myView);
				cameraObj.transform.localRotation = Quaternion.AngleAxis(0,Vector3.right);
				Vector3 p = base.transform.position;
				// The jump target is the gate position lowered by the player's PLAYERHEIGHT.
				p.y -= sys.getPlayer().PLAYERHEIGHT;
				sysCore.setJumpPositionForMapWarp(ref p);
				sysCore.jumpPlayerPositionToPresetPosition();
				sysCore.setWarpLock();
				sys.delSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);
				sys.setPlayerActionOder(L2Base.PLAYERACTIONODER.wait);
				sysCore.gameScreenFadeIn(60);

				sys.setEffectFlag(gateFlags);
			}
			break;
		case 255:
			if (!myRect.Contains(plObj.transform.position) ||
			    (myView.Room != bgsys.getCurrentView().Room)) {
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
	}

	public override void pause(int level) {
	}
	
}
