/*
 * Marks a target that reports itself through isTargetActive to the scroll system it registers
 * with. fz 0 means active and 1 means inactive, and each frame fz follows awakeFlags. A reset that
 * finds finishFlags on sets fz 2. No case in ActionCharacterFarst leaves fz 2, so the target stays
 * inactive until the next reset.
 */
using L2Base;
using L2Flag;
using L2Task;
using UnityEngine;

public class MyornirTargetScript : L2MobTask.MoveCharacterBase
{
	[Tooltip("このフラグがONの時ミョルニルターゲットとして動作します。")]
	public L2FlagBoxParent[] awakeFlags;

	[Tooltip("画面進入時このフラグがONだと、以後、フィールドを切り替えない限りどう動いてもターゲットとしてアクティブになりません。")]
	public L2FlagBoxParent[] finishFlags;

	public override bool ActionCharacterBack()
	{
		return true;
	}

	public override bool ActionCharacterFarst()
	{
		switch (fz)
		{
		case 0:
			if (!sys.checkStartFlag(awakeFlags))
			{
				fz = 1;
			}
			break;
		case 1:
			if (sys.checkStartFlag(awakeFlags))
			{
				fz = 0;
			}
			break;
		}
		return true;
	}

	public bool isTargetActive()
	{
		// The target is also inactive while any masked system flag is set, or while bit 4 of
		// eventActiveFlg is set.
		if (sys.checkSysFlag((SYSTEMFLAG)systemStopFlg) != 0)
		{
			return false;
		}
		if ((eventActiveFlg & 4) != 0)
		{
			return false;
		}
		return fz == 0;
	}

	public override void Init()
	{
		systemStopFlg = 66588u;
		// Registration makes this object the target that the scroll system holds.
		sys.getL2SystemCore().ScrollSystem.setMyornirTarget(this);
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if (finishFlags.Length > 0 && sys.checkStartFlag(finishFlags))
		{
			fz = 2;
		}
		else if (sys.checkStartFlag(awakeFlags))
		{
			fz = 0;
		}
		else
		{
			fz = 1;
		}
	}
}
