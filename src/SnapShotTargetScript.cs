/*
 * Marks a rectangle in the scene that a snapshot camera can capture. Start registers the object as
 * a scene task. Init builds the rectangle centred on the object and, in SOFTWARE mode, fetches
 * item data. Farst keeps the rectangle current and hands the object to the scroll system once that
 * system exists. isInScanArea reports whether the whole rectangle lies in a camera rect while
 * awakeFlags hold, and scanEfx applies effectFlags.
 */
using UnityEngine;
using L2Task;
using L2MobTask;
using L2Sys;

public class SnapShotTargetScript : L2TaskSystemBase {
	public L2Flag.L2FlagBoxParent[] awakeFlags;
	public L2Flag.L2FlagBoxEnd[] effectFlags;

	public enum SnapShotMode
	{
		MESSAGE,
		SOFTWARE
	};

	public SnapShotMode mode;

	public string sheetName;
	public	string	cellName;
	public ItemDatabaseSystem.ItemNames itemName;
	public float targetWidth;
	public float targetHeight;

	L2SystemCore sysCore;
	Rect targetRect;
	ItemData item;
	bool needInit;

	void Start()
	{
		sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		sys.setSceneTask(this, 99, true);
	}

	public bool isInScanArea(ref Rect cameraRect)
	{
		if (sys.checkStartFlag(awakeFlags))
		{
			// Both the min and max corners must be inside, so a partly visible target does not
			// count.
			return cameraRect.Contains(targetRect.min) && cameraRect.Contains(targetRect.max);

		}
		else
		{
			return false;
		}
	}

	public void scanEfx()
	{
		sys.setEffectFlag(effectFlags);
	}

	public override bool Back()
	{
		return true;
	}

	public override bool Farst()
	{
		// Registration waits until ScrollSystem exists and then happens only once.
		if (needInit && sysCore.ScrollSystem != null)
		{
			sysCore.ScrollSystem.setSnapShotTarget(this);
			needInit = false;
		}
		refreshMyRect();
		return true;
	}

	public override void Final()
	{
		
	}

	public override void Hit()
	{
		
	}
	/// <summary>
	/// Example: position (100, 50) with width 40 and height 20 gives x from 80 to 120 and y from 40
	/// to 60.
	/// </summary>
	void refreshMyRect()
	{
		targetRect.xMin = transform.position.x - targetWidth * 0.5f;
		targetRect.yMin = transform.position.y - targetHeight * 0.5f;
		targetRect.xMax = targetRect.xMin + targetWidth;
		targetRect.yMax = targetRect.yMin + targetHeight;
	}

	public override void Init()
	{
		targetRect = new Rect();
		if (mode == SnapShotMode.SOFTWARE)
		{
			item = L2SystemCore.getItemData(itemName);
		}
		refreshMyRect();
		needInit = true;
	}

	/// <summary>
	/// item is only assigned in SOFTWARE mode.
	/// </summary>
	public ItemData getItemData()
	{
		return item;
	}

	public override void pause(int level)
	{
		
	}
}
