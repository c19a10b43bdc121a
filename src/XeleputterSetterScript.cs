/*
 * Sends a named sheet and a wait frame count to the system through setXeleptterData once
 * awakeFlags hold, then sets effectFlags. fz 0 means not yet done and 1 means done. A total reset
 * sets fz from finishedFlags, but only when finishedFlags is non-empty.
 */
using System;
using L2Base;
using L2Flag;
using L2Task;

public class XeleputterSetterScript : L2MobTask.MoveCharacterBase
{
	public string sheetName;

	public int waitFrame;

	public L2FlagBoxParent[] awakeFlags;

	public L2FlagBoxParent[] finishedFlags;

	public L2FlagBoxEnd[] effectFlags;

	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset && finishedFlags.Length > 0)
		{
			if (sys.checkStartFlag(finishedFlags))
			{
				fz = 1;
			}
			else
			{
				fz = 0;
			}
		}
	}

	public override void Init()
	{
		systemStopFlg = 1048u;
		fz = 0;
		// Trimming removes stray whitespace from the inspector value before the name is passed to
		// setXeleptterData.
		sheetName = sheetName.Trim();
	}

	public override bool ActionCharacterFarst()
	{
		// When setXeleptterData returns false, fz stays 0 and the call is retried on every frame
		// while awakeFlags hold.
		if (fz == 0 && sys.checkStartFlag(awakeFlags) && sys.setXeleptterData(sheetName, waitFrame))
		{
			fz = 1;
			sys.setEffectFlag(effectFlags);
		}
		return true;
	}

	public override bool ActionCharacterBack()
	{
		return true;
	}
}
