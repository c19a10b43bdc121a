/*
 * Runs a floor pressure switch. It is armed while AwakeFlags hold and pressed when the player
 * stands on it, either by its own per-frame check or when the room calls checkFloorSwitch. The
 * state in sta moves from up (0) to pressing (1), pressed (2), rising (3) and back to up.
 * ActionFlags are set once the down clip reaches ActivatedState, and ResetFlags once the up clip
 * returns to InitState. Each frame the switch is snapped onto the ground below it and its hit area
 * is rebuilt.
 */
using System;
using L2Base;
using L2Flag;
using L2Task;
using UnityEngine;

public class FloorSwitch : L2TaskSystemBase
{
	public L2FlagBoxParent[] AwakeFlags;

	public L2FlagBoxEnd[] ActionFlags;

	public L2FlagBoxEnd[] ResetFlags;

	private Rect hitArea;

	private float stateTime;

	private L2SystemCore sysCore;

	private ViewProperty myView;

	private int sta;

	private float width;

	private float whalf;

	private float height;

	private Animator myAnimator;

	private int initHash;

	private int activatedHash;

	private bool firstFrame;

	private NewPlayer pl;

	private void Start()
	{
		sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		// Registers this object as a scene task with the system, which then drives Init, Farst and
		// the other overrides.
		sys.setSceneTask(this, 5);
	}

	public override void Init()
	{
		width = 16f;
		height = 8f;
		hitArea = default(Rect);
		pl = sys.getPlayer();
		whalf = 0.5f * width;
		Vector3 position = base.transform.position;
		hitArea.xMin = position.x - whalf;
		hitArea.xMax = position.x + whalf;
		hitArea.yMin = position.y;
		hitArea.yMax = position.y + height;
		myView = sysCore.ScrollSystem.roomSetter.getCurrentView(position.x, position.y);
		myAnimator = base.gameObject.GetComponent<Animator>();
		// Without an Animator the switch goes to sta 255 and returns before registering with its
		// room, so it can never be pressed.
		if (myAnimator == null)
		{
			sta = 255;
			return;
		}
		initHash = Animator.StringToHash("InitState");
		activatedHash = Animator.StringToHash("ActivatedState");
		myView.Room.setFloorSwitch(this);
		firstFrame = true;
		// When AwakeFlags hold at load, the switch starts up and armed. Otherwise it starts
		// already pressed and waits for the flags to come on.
		if (sys.checkStartFlag(AwakeFlags))
		{
			sta = 0;
			myAnimator.Play(initHash);
		}
		else
		{
			sta = 2;
			myAnimator.Play(activatedHash);
		}
	}

	/// <summary>
	/// Lets the room press the switch with any position it supplies. The press only takes effect
	/// while the switch is up.
	/// </summary>
	public void checkFloorSwitch(ref Vector3 pos)
	{
		if (sta == 0 && hitArea.Contains(pos))
		{
			sta = 1;
			myAnimator.enabled = true;
			firstFrame = true;
			stateTime = 0f;
			myAnimator.Play("FloorSwitchDown");
		}
	}

	protected void checkAnimeState()
	{
		if (myAnimator.enabled)
		{
			if (myAnimator.isInitialized)
			{
				// The first sample after a Play is skipped because the animator may still report
				// the previous state's normalizedTime.
				if (firstFrame)
				{
					firstFrame = false;
					return;
				}
				stateTime = myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
				if (stateTime >= 1f)
				{
					myAnimator.enabled = false;
				}
				else if (myAnimator.speed == 0f)
				{
					myAnimator.enabled = false;
				}
			}
		}
		else if (myAnimator.speed != 0f && stateTime < 1f)
		{
			myAnimator.enabled = true;
		}
	}

	public override bool Farst()
	{
		bool result = true;
		switch (pl.getSta())
		{
		case NewPlayer.PLAYER_MST.WARP_ACTION:
		case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
		case NewPlayer.PLAYER_MST.GETITEM_J:
		case NewPlayer.PLAYER_MST.GATE:
		case NewPlayer.PLAYER_MST.GETITEM:
			// The switch does nothing while the player is warping, passing a gate or collecting an
			// item.
			return true;
		default:
		{
			Vector3 end = base.transform.position;
			Vector3 pos = end;
			pos.y += 10f;
			RaycastHit hitInfo;
			// The ray starts 10 units above the switch and reaches 30 units down. On a hit, the
			// switch is moved onto the hit point.
			if (L2Math.MyRayCast(ref pos, 2, out hitInfo, 30f))
			{
				pos.y = hitInfo.point.y;
				base.transform.position = pos;
				end = pos;
			}
			// The hit area gets a 2-unit margin above and below. For a switch at (50, 20) it spans
			// x from 42 to 58 and y from 18 to 30.
			hitArea.xMin = end.x - whalf;
			hitArea.xMax = hitArea.xMin + width;
			hitArea.yMin = end.y - 2f;
			hitArea.yMax = end.y + height + 2f;
			switch (sta)
			{
			case 0:
				checkAnimeState();
				// A press needs the switch's own view to be current, both bits of actionEvent in
				// 0x60000000 to be clear, and the player's position inside the hit area.
				if (myView == sysCore.ScrollSystem.getCurrentView() && (sys.getPlayerEvent().actionEvent & 0x60000000) == 0 && hitArea.Contains(pl.getPlayerPositon()))
				{
					sta = 1;
					myAnimator.enabled = true;
					firstFrame = true;
					stateTime = 0f;
					myAnimator.Play("FloorSwitchDown");
				}
				break;
			case 1:
			{
				AnimatorStateInfo currentAnimatorStateInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
				// The pressing state ends when the animator reaches ActivatedState, not when a
				// timer runs out.
				if (currentAnimatorStateInfo.shortNameHash == activatedHash)
				{
					sys.setEffectFlag(ActionFlags);
					myAnimator.enabled = false;
					sta = 2;
				}
				break;
			}
			case 2:
				checkAnimeState();
				if (sys.checkStartFlag(AwakeFlags))
				{
					sta = 3;
					myAnimator.enabled = true;
					firstFrame = true;
					stateTime = 0f;
					myAnimator.Play("FloorSwitchUp");
				}
				break;
			case 3:
			{
				AnimatorStateInfo currentAnimatorStateInfo2 = myAnimator.GetCurrentAnimatorStateInfo(0);
				if (currentAnimatorStateInfo2.shortNameHash == initHash)
				{
					sys.setEffectFlag(ResetFlags);
					myAnimator.enabled = false;
					sta = 0;
				}
				break;
			}
			case byte.MaxValue:
				Debug.Log("Floor Switch no animator Error : View" + myView + " Name:" + base.gameObject);
				return result;
			}
			return result;
		}
		}
	}

	public override void Hit()
	{
	}

	public override bool Back()
	{
		return true;
	}

	public override void Final()
	{
		// Releases references so the object no longer holds the core, view or animator after
		// teardown.
		sysCore = null;
		myView = null;
		myAnimator = null;
	}

	public override void pause(int level)
	{
	}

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
