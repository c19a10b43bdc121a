/*
 * Drives an ankh object through a save-flag-backed sequence of hidden, opening, waiting for a
 * jewel, active, breaking and finished. ActionCharacterFarst advances the state in fz each frame.
 * Hit publishes a hit box only while the ankh is active. ActionCharacterBack watches for the
 * player using the ankh item inside that box and moves fz to the break state. resetActionCharacter
 * rebuilds fz from the stored flag value, so progress survives reloads. While active, the field
 * BGM is faded out in favour of the ankBgmNo track whenever the ankh's own view is on screen.
 */
using System;
using L2Base;
using L2Flag;
using L2Hit;
using L2Task;
using UnityEngine;

public class AnchScript : L2MobTask.MoveCharacterBase
{
	public L2FlagBoxEnd[] anchEffectFlags;

	[Header("==Starter Object==")]
	public GurdianStarter gurdianStarter;

	private MusicManager musicsys;

	private Animator myanime;

	public string hideState = "Ankh";

	public string openState = "AnkhOpen";

	public string waitState = "AnkhNoJewel";

	public string activeState = "AnkhWait";

	public string crashState = "AnkhBreak";

	public string finishState = "AnkhEnd";

	public string flagSheet = string.Empty;

	public string flagName = string.Empty;

	private int sheetNo;

	public int ankBgmNo = 10;

	private float stateTime;

	private bool bgmChange;

	private bool bgmRecovery;

	private Rect hitRect;

	private NewPlayer pl;

	/// <summary>
	/// Play calls reset stateTime to 0, and the sample taken in that state never disables the
	/// animator, so a new clip always gets at least one update. Later, once normalizedTime reaches
	/// 1, the animator is disabled and holds the clip's last pose. The case code uses stateTime
	/// &gt;= 1 as its "animation finished" test.
	/// </summary>
	private void checkAnimeState()
	{
		if (myanime.enabled)
		{
			if (myanime.isInitialized)
			{
				bool flag = stateTime == 0f;
				stateTime = myanime.GetCurrentAnimatorStateInfo(0).normalizedTime;
				if (!flag && stateTime >= 1f)
				{
					myanime.enabled = false;
				}
			}
			else
			{
				myanime.enabled = false;
			}
		}
	}

	public override bool ActionCharacterBack()
	{
		if (sys.getSysFlag((SYSTEMFLAG)systemStopFlg) != 0)
		{
			return true;
		}
		// hitRect is only rebuilt by Hit while fz is 20, so this test relies on Hit having run in
		// the active state. The player point is raised 10 units so it lands inside the
		// 20-unit-tall box rather than at its base.
		if (fz == 20 && pl.getUsingItem() == USEITEM.SUB_ANKH)
		{
			Vector3 playerPositon = pl.getPlayerPositon();
			playerPositon.y += 10f;
			if (hitRect.Contains(playerPositon))
			{
				sys.memSave(actionPosition.x, actionPosition.y, -1);
				sys.decItem("Ankh Jewel", 1);
				// Moving to fz 3 lets the next ActionCharacterFarst run the break sequence.
				fz = 3;
			}
		}
		return true;
	}

	public override void Hit()
	{
		// The damage counters are cleared on every call, so the ankh never keeps damage. Only the
		// active state goes on to register a hit box.
		totalDmg = 0;
		totalHit = 0;
		totalShield = 0;
		totalGuard = 0;
		hitResCount = 0;
		if (fz != 20)
		{
			return;
		}
		hitRect.xMin = 0f;
		hitRect.yMin = 0f;
		// The box is 14 wide, centred on the x position, and rises 20 from its base. For example,
		// x = 100 gives xMin 93 and xMax 107.
		hitRect.xMin = actionPosition.x - width * 0.5f;
		hitRect.yMin = actionPosition.y;
		hitRect.xMax = hitRect.xMin + width;
		hitRect.yMax = hitRect.yMin + height;
		hitbox.hit = hitRect;
		sys.setHitData(ref hitbox);
	}

	private void toWaitState()
	{
		fz = 2;
		stateTime = 0f;
		myanime.enabled = true;
		myanime.Play(waitState);
	}

	private void toActiveState()
	{
		fz = 20;
		stateTime = 0f;
		myanime.enabled = true;
		myanime.Play(activeState);
		bgmChange = false;
		bgmRecovery = false;
	}

	public override bool ActionCharacterFarst()
	{
		short value = 0;
		checkAnimeState();
		// fz values used here: 0 hidden, 1 start opening, 10 opening, 2 waiting for a jewel, 20
		// active, 3 start breaking, 30 breaking. The flag written alongside tracks progress: 2
		// after opening, 3 at break, 4 when finished.
		switch (fz)
		{
		case 0:
			sys.getFlag(sheetNo, flagName, ref value);
			if (value > 0)
			{
				fz = 1;
			}
			break;
		case 1:
			stateTime = 0f;
			myanime.enabled = true;
			myanime.Play(openState);
			fz = 10;
			break;
		case 10:
			if (stateTime >= 1f)
			{
				// The flag is set to 2 before the branch, so a reset restores the opened ankh in
				// either the wait or the active state.
				sys.setFlagData(sheetNo, flagName, 2);
				if (sys.getItemNum("Ankh Jewel") > 0)
				{
					toActiveState();
				}
				else
				{
					toWaitState();
				}
			}
			break;
		case 2:
			if (sys.getItemNum("Ankh Jewel") > 0)
			{
				toActiveState();
			}
			break;
		case 20:
			// bgmRecovery means the base BGM has been sent to 0, and bgmChange means the ankh
			// track is playing. On the first frame in view the base volume starts fading. The
			// track starts only once the base volume has dropped below 0.01. Leaving the view
			// restores the base volume and fades the track out.
			if (!bgmChange)
			{
				if (myView == getL2Core().ScrollSystem.getCurrentView())
				{
					if (bgmRecovery)
					{
						if (musicsys.getBaseBGMVolume() < 0.01f)
						{
							bgmChange = true;
							musicsys.playMusic(ankBgmNo);
							musicsys.getMusicPlayer(ankBgmNo).Volume = 1f;
						}
					}
					else
					{
						musicsys.setBaseBGMVolume(0f, 60);
						bgmChange = false;
						bgmRecovery = true;
					}
				}
				else if (bgmRecovery)
				{
					musicsys.setBaseBGMVolume(1f, 60);
					musicsys.fadeOutMusic(ankBgmNo, 60, true);
					bgmRecovery = false;
				}
			}
			else if (myView == getL2Core().ScrollSystem.getCurrentView())
			{
				if (!bgmRecovery)
				{
					musicsys.setBaseBGMVolume(0f, 60);
					bgmChange = false;
					bgmRecovery = true;
				}
			}
			else if (bgmRecovery)
			{
				musicsys.setBaseBGMVolume(1f, 60);
				musicsys.fadeOutMusic(ankBgmNo, 60, true);
				bgmRecovery = false;
			}
			else if (musicsys.getMusicPlayer(ankBgmNo).Volume < 0.01f)
			{
				bgmChange = false;
			}
			break;
		case 3:
			sys.setSysFlag(SYSTEMFLAG.DRAMATEJI);
			fz = 30;
			stateTime = 0f;
			myanime.enabled = true;
			myanime.Play(crashState);
			bgmRecovery = false;
			musicsys.fadeOutMusic(ankBgmNo, 60, true);
			sys.setFlagData(sheetNo, flagName, 3);
			sys.getPlayer().anchJewel();
			// The boss stage loads only when a starter object has been assigned.
			if (gurdianStarter != null)
			{
				gurdianStarter.loadBossStage();
			}
			break;
		case 30:
			if (stateTime >= 1f)
			{
				fz = 4;
				stateTime = 0f;
				myanime.enabled = true;
				myanime.Play(finishState);
				sys.setFlagData(sheetNo, flagName, 4);
				// Effect flags are raised only after the break clip has finished, together with
				// the final flag value of 4.
				sys.setEffectFlag(anchEffectFlags);
			}
			break;
		}
		return true;
	}

	public override void Init()
	{
		// systemStopFlg is the mask that ActionCharacterBack tests to skip its checks.
		systemStopFlg = 1112u;
		musicsys = getL2Core().musicManager;
		sheetNo = sys.getFlagSys().SeetNametoNo(flagSheet);
		myanime = GetComponent<Animator>();
		hitbox.go = base.gameObject;
		hitbox.weapon_id = hitWeaponId;
		hitbox.element = HITELEMENT.ATK_NORMAL;
		hitbox.flag = HITELEMENT.HIT | HITELEMENT.ENEMY;
		width = 14f;
		height = 20f;
		pl = sys.getPlayer();
		// myView is the view that holds the ankh. Case 20 compares it with the current view to
		// decide when to swap the music.
		myView = getL2Core().getCurrentViewFromPosition(actionPosition.x, actionPosition.y);
	}

	public override void resetActionCharacter(bool total_reset)
	{
		// Any reset clears bgmChange. A partial reset stops there and keeps fz as it is.
		bgmChange = false;
		if (!total_reset)
		{
			return;
		}
		short value = 0;
		sys.getFlag(sheetNo, flagName, ref value);
		switch (value)
		{
		case 0:
			stateTime = 0f;
			myanime.enabled = true;
			myanime.Play(hideState);
			fz = 0;
			break;
		case 1:
			stateTime = 0f;
			myanime.enabled = true;
			myanime.Play(hideState);
			fz = 1;
			break;
		case 2:
			if (sys.getItemNum("Ankh Jewel") > 0)
			{
				toActiveState();
			}
			else
			{
				toWaitState();
			}
			break;
		// A stored 3 replays the break from fz 3 with the base BGM already fading. The break and
		// its boss-stage load therefore run again after a reset.
		case 3:
			stateTime = 0f;
			myanime.enabled = true;
			myanime.Play(activeState);
			bgmRecovery = true;
			musicsys.setBaseBGMVolume(0f, 60);
			fz = 3;
			break;
		default:
			stateTime = 0f;
			myanime.enabled = true;
			myanime.Play(finishState);
			// Flag values of 4 or more, or negative values, show the finished pose. No case in
			// ActionCharacterFarst handles fz 255, so the ankh stays idle.
			fz = byte.MaxValue;
			break;
		}
	}

	public override void Final()
	{
		// If the ankh track was started, it is faded out and the base BGM is restored so the music
		// does not stay swapped after teardown.
		if (bgmChange)
		{
			musicsys.setBaseBGMVolume(1f, 60);
			musicsys.fadeOutMusic(ankBgmNo, 60, true);
		}
		base.Final();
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
