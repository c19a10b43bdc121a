/*
 * Switches a room's scrolling mode on or off as AwakeFlags turn on or off. Init picks the room
 * from either the object's own position or an explicit view coordinate. Farst then flips sta
 * between 0 and 1 on each flag change and applies ScrollingMode or its opposite to that room. The
 * scroll system is refreshed at once only when the player is currently in that room.
 */
using L2Flag;
using L2Task;
using UnityEngine;

public class ScrollingModeChangerScript : L2TaskSystemBase
{
	[Tooltip("Shadowとは別で、このフラグがONでスクロールモードチェンジ、OFFで元に戻します。")]
	public L2FlagBoxParent[] AwakeFlags;

	private L2SystemCore sysCore;

	private RoomProperty targetRoom;

	private int sta;

	[Tooltip("ScrollModeを変更する対象をViewで指定。実際にはRoomのみ変更する。XかYが-1の時は設置されているViewのRoomが対象。")]
	public int targetViewX = -1;

	public int targetViewY = -1;

	[Tooltip("AwakeFlagsがTrueの時にスクロールモードをONにするのか、OFFにするのか。")]
	public bool ScrollingMode = true;

	private void Start()
	{
		sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		sta = 0;
		// Registers as a scene task, so Init runs after sysCore and sys are set here.
		sys.setSceneTask(this, 40);
	}

	public override bool Back()
	{
		return true;
	}

	public override bool Farst()
	{
		ViewProperty currentView;
		switch (sta)
		{
		case 0:
			if (sys.checkStartFlag(AwakeFlags))
			{
				sta = 1;
				// changeRoomMode always runs. The speed limit and scrolling-mode update are
				// applied only when the current view lies in the target room.
				targetRoom.changeRoomMode(ScrollingMode);
				currentView = sysCore.ScrollSystem.getCurrentView();
				if (currentView != null && currentView.Room == targetRoom)
				{
					sysCore.ScrollSystem.setScrollSpeedLimitMode(60);
					sysCore.ScrollSystem.updateScrollingMode();
				}
			}
			break;
		case 1:
			if (!sys.checkStartFlag(AwakeFlags))
			{
				sta = 0;
				// Clearing the flags applies the opposite of ScrollingMode.
				targetRoom.changeRoomMode(!ScrollingMode);
				currentView = sysCore.ScrollSystem.getCurrentView();
				if (currentView != null && currentView.Room == targetRoom)
				{
					sysCore.ScrollSystem.setScrollSpeedLimitMode(60);
					sysCore.ScrollSystem.updateScrollingMode();
				}
			}
			break;
		}
		return true;
	}

	public override void Final()
	{
		sysCore = null;
		targetRoom = null;
	}

	public override void Hit()
	{
	}

	public override void Init()
	{
		ViewProperty viewProperty;
		// A value of -1 in either coordinate falls back to the view that holds this object.
		if (targetViewX == -1 || targetViewY == -1)
		{
			viewProperty = sysCore.ScrollSystem.roomSetter.getCurrentView(base.transform.position.x, base.transform.position.y);
		}
		else
		{
			viewProperty = sysCore.ScrollSystem.roomSetter.getCurrentView(targetViewX, targetViewY);
		}
		if (viewProperty == null)
		{
			// Without a view, sta 255 matches no case in Farst, so the object does nothing.
			sta = byte.MaxValue;
			return;
		}
		targetRoom = viewProperty.Room;
		if (sys.checkStartFlag(AwakeFlags))
		{
			// Flags already on at load give sta 2, which Farst does not handle, so the room mode
			// is never changed.
			sta = 2;
		}
		else
		{
			sta = 0;
		}
	}

	public override void pause(int level)
	{
	}
}
