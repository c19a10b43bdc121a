/*
 * Applies flags when the player uses an item inside this object's area. While activeFlags hold and
 * the player reports an item-use position, a 20 by 30 rectangle at that position is tested against
 * the area. The first itemTargets entry matching the used item has its effectFlags applied; if
 * none matches, errorEffectFlags are applied instead. The use icon is then refreshed.
 */
using UnityEngine;
using L2Sys;
using L2MobTask;

public class UsingItemTargetScript : AreaCheckBase
{

	[System.Serializable]
	public struct UsingItemCheckContainer
	{
		[Tooltip("チェックするUseItemのID")]
		public	L2Hit.USEITEM	targetItem;
		[Tooltip("このアイテムが使用された時に反映するフラグ")]
		public	L2Flag.L2FlagBoxEnd[]	effectFlags;
	};

	[Tooltip("このフラグがTrueの時、アイテムのチェックを行います。falseの時は何もしません。")]
	public	L2Flag.L2FlagBoxParent[]	activeFlags;

	[Tooltip("使用チェックを行うUsingItem。アイテムごとに個別のフラグを設定出来ます。")]
	public	UsingItemCheckContainer[]	itemTargets;

	[Tooltip("ItemTargetsに登録されていないアイテムが使用された場合に反映するフラグ。")]
	public	L2Flag.L2FlagBoxEnd[]		errorEffectFlags;

	Rect hitArea;
	NewPlayer pl;
	Rect plRect;
	/// <summary>
	/// Cached from itemTargets in Init, so later changes to the array length are not seen.
	/// </summary>
	int targetCount;


	public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null)
	{
		return;
	}

	public override bool ActionCharacterBack()
	{
		return true;
	}

	public override void Init()
	{
		hitArea = new Rect();
		fz = 0;
		pl = sys.getPlayer();
		plRect = new Rect();
		plRect.width = 20;
		plRect.height = 30;
		targetCount = itemTargets.Length;
		initAreaCheck();
	}

	public override bool ActionCharacterFarst()
	{
		actionPosition = transform.position;
		switch (sys.getPlayer().getSta())
		{
		case NewPlayer.PLAYER_MST.WARP_ACTION:
		case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
		case NewPlayer.PLAYER_MST.GETITEM_J:
		case NewPlayer.PLAYER_MST.GATE:
		case NewPlayer.PLAYER_MST.GETITEM:
			// Item use is ignored during warps, gate transitions and item pickups.
			return true;
		}
		switch (fz)
		{
		case 0:
			Vector3 pos;
			if (sys.checkStartFlag(activeFlags) && pl.getUsingItemPosition(out pos))
			{
				L2Hit.USEITEM item = pl.getUsingItem();
				bool notYetFlag = true;

				refreshHitArea(ref hitArea);
				// Example: use position (50, 100) gives x from 40 to 60 and y from 90 to 120.
				plRect.x = pos.x - 10;
				plRect.y = pos.y - 10;
				if (plRect.Overlaps(hitArea))
				{
					// Only the first matching entry fires.
					for (int i = 0; i < targetCount; i++)
					{
						if (item == itemTargets[i].targetItem)
						{
							notYetFlag = false;
							sys.setEffectFlag(itemTargets[i].effectFlags);
							break;
						}
					}
					if (notYetFlag)
					{
						sys.setEffectFlag(errorEffectFlags);
					}
					sys.updateUseIcon();
				}
			}
			break;
		}
		return true;
	}

	public override void resetActionCharacter(bool total_reset)
	{
	}
}
