/*
 * Runs a victory sequence, one step per Farst call through sta. It waits for the start flag, plays
 * the player's fanfare, waits 180 calls and switches the scroll to its finish mode. It then
 * launches the player in a falling hop while the screen fades, and hands control back once the
 * fade time has passed and the async load is done.
 */
using UnityEngine;
using L2Base;



public class AnuFinisher : GuardianFinisher
{
	public AnuScrollController scCon;


	private float vSpd;
	private Vector3 plMyPos;
	private Vector3 plScale;
	private GameObject plObj;


	/// <returns></returns>
	protected override bool fanfaleAnimation()
	{


		switch (animeSta)
		{
			case 0:
				// The fanfare starts only once the player is not in a damage action.
				if ((sys.getPlayerEvent().actionEvent & (int)PLAYERACTION.damage) == 0)
				{
					pl.setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.fanfale,1, false);
					animeSta++;
					count = 0;
				}
				break;
			case 1:
				if (pl.isOverrideAnimeEnd())
				{
					count++;
					// The fanfare plays six times in all, the first from state 0 and five more
					// here, before the closing animations.
					if (count < 6)
					{
						pl.setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.fanfale,1, false);
					}
					else
					{
						pl.setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.anime16,1,false);
						animeSta = 2;
					}
				}

				break;
			case 2:
				if (pl.isOverrideAnimeEnd())
				{
					count = 0;
					pl.setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.anime17, 0, false);
					animeSta++;
					return true;
				}
				break;
		}


		return false;
	}

	public override bool Farst()
	{
		switch (sta)
		{
			case 0:
				checkSubWeapon();
				if (sys.checkStartFlag(CheckFlags))
				{
					sta = 1;
                    sys.setSysFlag(SYSTEMFLAG.DUMMYINPUT);

					sysCore.musicManager.fadeInMusic(13, 1, 1.0f);

					showVictoryMessage();
					

					count = 0;
					animeSta = 0;
					fanfaleAnimation();

				}
                break;
			case 1:
				if (fanfaleAnimation())
				{



					animator.Play("finishGuardianEnd");
					sys.setEffectFlag(ActionFlags);

					
					sys.setSysFlag(SYSTEMFLAG.DRAMATEJI);
					sysCore.setJumpPosition(FieldNo, anchorName, false, false);
					count = 0;
					sta = 11;
					
				}
				break;
			case 11:
				count++;
				if (count > 180)
				{
					count = 0;
					sta = 2;


					plObj = sys.getPlayer().gameObject;
					plMyPos = plObj.transform.position;
					scCon.changeZoneMode(AnuScrollController.AnuZoneMode.FINISH, true);
				}
				break;
			case 2:
				if (scCon.ScrollFinish)
				{
					scCon.setScrollSpeed(0f, 1);
					sys.setL2KeysVibration(1);

					// count is reset here and not again in state 3, so the wait in state 4 is
					// measured from the start of this fade.
					vSpd = 2.0f;
					sta = 3;
					count = 0;

					sysCore.setForceLoadAnimeMode(0);
					sysCore.gameScreenFadeOut( fadeOutFrame);
					plScale.x = 1.0f;
					plScale.y = 1.0f;
					plScale.z = 1.0f;
					sys.getPlayer().setSpecialStageMode(0);
					sys.getPlayer().setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.anime18, 0, false);

					sysCore.seManager.releaseGameObjectFromPlayer(
						sysCore.seManager.playSE(sys.getPlayer().gameObject, 190, 1.0f, 0.8f)
						);
				
				}
				break;

			case 3:
				count++;
				plMyPos.y += vSpd;
				// The hop rises while vSpd is positive: 2 + 1.75 + ... + 0.25 = 9 units over eight
				// calls. It then falls and reaches the -8 cap after 40 calls.
				vSpd -= 0.25f;
				if (vSpd < -8.0f)
				{
					vSpd = -8.0f;
				}
				plMyPos.z -= 0.1f;

				float bait = scCon.getZScale(plMyPos.z);
				plScale.x = bait;
				plScale.y = bait;


				plObj.transform.position = plMyPos;
				plObj.transform.localScale = plScale;

				// The fall ends once y plus 30 depth-scaled units drops below the view's bottom
				// limit.
				if (plMyPos.y + 30 * bait < myView.LimitBottom)
				{
					sta = 4;
				}


				break;
			case 4:
				count++;
				if (count > fadeOutFrame && sysCore.isAsyncLoadDone())
				{
					messageBox.enabled = false;
					sys.delSysFlag(SYSTEMFLAG.DRAMATEJI);
					sys.delSysFlag(SYSTEMFLAG.DUMMYINPUT);
					
					sys.setHolyLive(true);
					sys.setPlayerActionOder(PLAYERACTIONODER.wait);
					sysCore.setFadeInFlag(true);

					sysCore.musicManager.masterMusicVolumeFade(0f, 60);


					sys.delSysFlag(SYSTEMFLAG.ONGURDIAN);

					sysCore.setAsyncScene(false);

					// No case handles 255, so later calls do nothing.
					sta = 255;
				}


				break;


		}
		return true;

	}


	
}
