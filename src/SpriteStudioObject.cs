/*
 * Drives a SpriteStudio animation from flags through states in fz: 0 start pose waiting for
 * CheckFlags, 1 blending into the action, 2 action playing, 3 finished pose waiting for the flags
 * to fall, 4 blending into the reset, 5 reset playing, then back to 0. groundInit resolves the
 * four state names to animation indices on the first container. resetActionCharacter picks the
 * start or finished pose once, from the current flags. ActionFlags are set when the action
 * animation ends.
 */
using UnityEngine;
using L2MobTask;

public class SpriteStudioObject : GroundCharacter
{
	public L2Flag.L2FlagBoxParent[]	CheckFlags;
	public L2Flag.L2FlagBoxEnd[]	ActionFlags;
	public L2Flag.L2FlagBoxEnd[]	ResetFlags;

	public string startState;
	public string actionState;
	public string finishedState;
	public string resetState;
	public int StartToActionFrames;
	public int FinishToCloseFrames;

	private SpriteStudioContainer mySS;
	private int startId;
	private int actionId;
	private int resetId;
	private int finishedId;
	private int NumOfFlags;
	private int NumOfActions;
	private int NumOfResets;
	private bool firstReset;

	public override void groundInit()
	{
		NumOfFlags = CheckFlags.Length;
		NumOfActions = ActionFlags.Length;
		NumOfResets = ResetFlags.Length;
		// Without CheckFlags the object starts in state 2.
		if(NumOfFlags > 0)
		{
			fz = 0;
		}
		else
		{
			fz = 2;
		}
		// Without a container the state becomes 0xff, which groundFirst ignores.
		if(SSContainers[0] == null)
		{
			fz = 0xff;
			firstReset = false;
		}
		else
		{
			firstReset = true;
			mySS = SSContainers[0];
			mySS.setAnimeActive(true);
			startId = mySS.getAnimeIndexNo(startState);
			resetId = mySS.getAnimeIndexNo(resetState);
			finishedId = mySS.getAnimeIndexNo(finishedState);
			actionId = mySS.getAnimeIndexNo(actionState);
		}
		nowHp = 1;
		preLocMode = locMode = LocationMode.NONE_INVIEW;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if(total_reset)
		{
			sys.setEffectFlag(ResetFlags);
		}

		mySS.setAnimeActive(true);
		// The pose is chosen from the flags only on the first reset. Later resets keep the current
		// state.
		if(	firstReset)
		{
			firstReset = false;
			if(sys.checkStartFlag(CheckFlags))
			{
				mySS.setAnime(finishedId,0);
				fz = 3;
			}
			else
			{
				mySS.setAnime(startId,0);
				fz = 0;
			}
		}
	}

	public override bool groundFirst()
	{
		bool ret = true;
		switch(fz)
		{
		case 0:
			if(sys.checkStartFlag(CheckFlags))
			{
				// A frame count of zero plays the action directly. Otherwise setCompletionAnime
				// blends into it over that many frames, and state 1 waits for the blend to end
				// before playing it.
				if(StartToActionFrames == 0)
				{
					mySS.setAnime(actionId,1);
					fz = 2;
				}
				else
				{
					fz = 1;
					mySS.setCompletionAnime(actionId,0, StartToActionFrames, 1.0f);
				}
			}
			break;
		case 1:
			if(mySS.AnimeEndFlag)
			{
				mySS.setAnime(actionId,1);
				fz = 2;
			}
			break;
		case 2:
			if(mySS.AnimeEndFlag)
			{
				sys.setEffectFlag(ActionFlags);
				mySS.setAnime(finishedId,0);
				fz = 3;
			}
			break;
		case 3:
			// The reverse path mirrors the forward one, using FinishToCloseFrames and the reset
			// animation, and finishes back in the start pose.
			if(!sys.checkStartFlag(CheckFlags))
			{
				if(FinishToCloseFrames == 0)
				{
					mySS.setAnime(resetId,1);
					fz = 5;
				}
				else
				{
					fz = 4;
					mySS.setCompletionAnime(resetId,0, FinishToCloseFrames, 1.0f);
				}
			}
			break;
		case 4:
			if(mySS.AnimeEndFlag)
			{
				mySS.setAnime(resetId,1);
				fz = 5;
			}
			break;
		case 5:
			if(mySS.AnimeEndFlag)
			{
				mySS.setAnime(startId,0);
				fz = 0;
			}
			break;
		default:
			break;
		}
		return ret;
	}

	public override bool groundBack()
	{
		return true;
	}

	public override void Final()
	{
		mySS = null;
		base.Final();
	}
}
