/*
 * Drives the victory sequence after the guardian falls, as a frame-by-frame state machine in Farst
 * keyed on sta. It starts the fanfare poses, waits, raises the stage's effect flags and advances
 * KujyataStageController. When that controller calls finishDemoEnd, the player is dropped out of
 * the view, the screen fades and player control returns. fanfaleAnimation shares count and
 * animeSta with Farst, so each reset of those fields matters.
 */
using UnityEngine;
using L2Base;

public class KujyataFinisher : GuardianFinisher {
	public KujyataStageController scCon;
	private float vspd;
	private GameObject plobj;

	/// <summary>
	/// Plays the fanfare pose 6 times (one start in case 0, then replays while count goes 1 to 5),
	/// then anime16, then starts anime17. It returns true only on the frame anime17 starts, which
	/// moves Farst to its next state.
	/// </summary>
	protected override bool fanfaleAnimation() {
		switch (animeSta) {
		case 0:
			// Stays in case 0 while this action-event bit is set, so Farst's repeated calls keep
			// retrying the start.
			if((sys.getPlayerEvent().actionEvent & 0x20000000) == 0) {
				pl.setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.fanfale,1);
				pl.setAnimeOverrideGroundCheck(true);
				animeSta++;
				count = 0;
			}
			break;
		case 1:
			if(pl.isOverrideAnimeEnd()) {
				count++;
				if(count < 6) {
					pl.setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.fanfale,1);
					pl.setAnimeOverrideGroundCheck(true);
				}
				else {
					pl.setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.anime16,1);
					pl.setAnimeOverrideGroundCheck(true);
					animeSta = 2;
				}
			}
			break;
		case 2:
			if(pl.isOverrideAnimeEnd()) {
				count = 0;
				pl.setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.anime17,0);
				pl.setAnimeOverrideGroundCheck(true);
				animeSta++;
				return true;
			}
			break;
		}
		return false;
	}
	public void finishDemoEnd() {
		plobj = sys.getPlayer().gameObject;
		count = 0;
		sta = 3;
	}

	public override bool Farst()
	{
		switch (sta) {
		case 0:
			checkSubWeapon();
			if(sys.checkStartFlag(CheckFlags)) {
				sta = 1;
				sys.setSysFlag(SYSTEMFLAG.DUMMYINPUT);
				sysCore.musicManager.fadeInMusic(13,1,1);
				showVictoryMessage();
				count = 0;
				animeSta = 0;
				fanfaleAnimation();
			}
			break;
		case 1:
			if(fanfaleAnimation()) {
				animator.Play("finishGuardianEnd");
				count = 0;
				sta = 2;
			}
			break;

		case 2:
			count++;
			// Counts up from 0, so the wait lasts 81 frames.
			if(count > 80) {
				sys.setEffectFlag(ActionFlags);
				count = 0;
				sta = 3;
				scCon.setNextStageMode();
			}
			break;

		case 3:
			Vector3 sp = pl.transform.position;
			RaycastHit hit;
			// The drop is set up only on a frame where this ray cast from the player position
			// reports no hit.
			bool hitgr = L2Math.MyRayCast(ref sp, 2, out hit, 20 ,true);
			if(!hitgr) {
				sys.setSysFlag(SYSTEMFLAG.DRAMATEJI);
				sysCore.setJumpPosition(FieldNo,anchorName,false,false);
				sys.getPlayer().setSpecialStageMode(0);
				sys.getPlayer().setPlayerAnimeOverride(L2Base.Charcter.PLAYERANIME.anime18,0);
				count = 0;
				sta = 5;
				vspd = 0;
			}
			break;
		case 5:
			Vector3 v = plobj.transform.position;
			v.y += vspd;
			// Downward speed grows by 0.1 per frame and is capped at 8; from 0 it reaches -8 after
			// 80 frames.
			vspd -= 0.1f;
			if(vspd < -8) {
				vspd = -8;
			}
			plobj.transform.position = v;
			// Fading starts once the player is 40 units below the view's bottom limit.
			if(v.y + 40 < myView.LimitBottom) {
				count = 0;
				sta = 4;
				sysCore.setForceLoadAnimeMode(0);
				sysCore.gameScreenFadeOut(fadeOutFrame);
			}
			break;


		case 4:
			count++;
			// Needs both the full fade time and a finished async load before player control and
			// flags are restored; sta 255 matches no case, so Farst then does nothing more.
			if(count > fadeOutFrame && sysCore.isAsyncLoadDone()) {
				messageBox.enabled = false;
				sys.delSysFlag(SYSTEMFLAG.DRAMATEJI);
				sys.delSysFlag(SYSTEMFLAG.DUMMYINPUT);
				sys.setHolyLive(true);
				sys.setPlayerActionOder(PLAYERACTIONODER.wait);
				sysCore.setFadeInFlag(true);
				sysCore.musicManager.masterMusicVolumeFade(0,60);
				sys.delSysFlag(SYSTEMFLAG.ONGURDIAN);
				sysCore.setAsyncScene(false);
				sta = 255;
			}
			break;
		}
		return true;
	}
}
