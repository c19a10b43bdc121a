/*
 * Runs a weight-activated switch. While armed, a player carrying a "Weight" item can place one at
 * any of the switchPositions by pressing the key bit 0x200. This plays the down clip, shows that
 * position's spindle mesh and later sets ActionFlags. If AwakeFlags drop while the switch is up,
 * it lowers without a spindle and sets no ActionFlags. After lowering, it recovers according to
 * autoRecoveryType and rises again once AwakeFlags are on, setting ResetFlags. The state is kept
 * in sta, and checkAnimeState enables or disables the Animator from its speed.
 */
using System;
using L2Base;
using L2Flag;
using L2Task;
using UnityEngine;

public class SpindleSwitchScript : L2TaskSystemBase
{
	/// <summary>
	/// NEVER skips straight to waiting for AwakeFlags. TIME counts down recoverySec × 60 Farst
	/// calls. VIEW fires when the current view is no longer this one. ROOM fires when the current
	/// room changes. Each of the last three sets RecoveryFlags.
	/// </summary>
	public enum SpindleRecoverType
	{
		NEVER = 0,
		TIME = 1,
		VIEW = 2,
		ROOM = 3
	}

	public L2FlagBoxParent[] AwakeFlags;

	public L2FlagBoxEnd[] ActionFlags;

	public L2FlagBoxEnd[] RecoveryFlags;

	public L2FlagBoxEnd[] ResetFlags;

	public MeshRenderer[] spindleMeshes;

	public GameObject[] switchPositions;

	public float downSpeed = 1f;

	public float exDownSpeed = 1f;

	public float upSpeed = 1f;

	public SpindleRecoverType autoRecoveryType;

	public int recoverySec;

	private Rect hitArea;

	private GameObject playerObj;

	private L2SystemCore sysCore;

	private ViewProperty myView;

	private int sta;

	private float width;

	private float whalf;

	private float height;

	private Animator myAnimator;

	private int initHash;

	private int activatedHash;

	private int recCount;

	private bool withSpindle;

	private float stateTime;

	protected void checkAnimeState()
	{
		if (myAnimator.enabled)
		{
			if (myAnimator.isInitialized)
			{
				// The animator is disabled when its speed is 0, except on the first sample after
				// stateTime was reset to 0. A disabled animator with a non-zero speed is turned
				// back on.
				bool flag = stateTime == 0f;
				stateTime = myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
				if (!flag && myAnimator.speed == 0f)
				{
					myAnimator.enabled = false;
				}
			}
		}
		else if (myAnimator.speed != 0f)
		{
			myAnimator.enabled = true;
		}
	}

	public override void skipFirst()
	{
		base.skipFirst();
		// skipFirst keeps the animator's enabled state up to date on frames where Farst is
		// skipped.
		if (sta != byte.MaxValue)
		{
			checkAnimeState();
		}
	}

	private void Start()
	{
		sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
		sys = sysCore.L2Sys;
		sys.setSceneTask(this, 6);
		myView = sysCore.ScrollSystem.roomSetter.getCurrentView(base.transform.position.x, base.transform.position.y);
	}

	private void hideSpindle()
	{
		if (spindleMeshes.Length > 0)
		{
			for (int i = 0; i < spindleMeshes.Length; i++)
			{
				spindleMeshes[i].enabled = false;
				spindleMeshes[i].receiveShadows = false;
			}
		}
	}

	public override void Init()
	{
		width = 16f;
		height = 8f;
		hitArea = default(Rect);
		playerObj = sys.getPlayer().gameObject;
		whalf = 0.5f * width;
		myAnimator = base.gameObject.GetComponent<Animator>();
		// Without an Animator or at least one switch position, the switch goes to sta 255 and is
		// inert.
		if (myAnimator == null || switchPositions.Length < 1)
		{
			sta = byte.MaxValue;
			return;
		}
		initHash = Animator.StringToHash("InitState");
		activatedHash = Animator.StringToHash("ActivatedState");
		// Every spindle mesh starts hidden and appears only when a weight is placed at its
		// position.
		hideSpindle();
		stateTime = 0f;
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
		myAnimator.speed = 1f;
	}

	public override bool Farst()
	{
		bool result = true;
		if (sta != byte.MaxValue)
		{
			// Animator tracking runs before the system-flag check, so it continues even while the
			// switch logic is stopped.
			checkAnimeState();
		}
		if (sys.getSysFlag((SYSTEMFLAG)33816) != 0)
		{
			return true;
		}
		switch (sta)
		{
		case 0:
			if (sys.checkStartFlag(AwakeFlags))
			{
				if (sys.getItemNum("Weight") <= 0)
				{
					break;
				}
				float num = 0f;
				for (int i = 0; i < switchPositions.Length; i++)
				{
					Vector3 position = switchPositions[i].transform.position;
					// A position is considered only when the player is less than 2 units above it.
					// Being below it by any amount also passes this test.
					num = playerObj.transform.position.y - position.y;
					if (!(num < 2f))
					{
						continue;
					}
					// Truncation to int puts the box on whole units. A position of (37.6, 12.3)
					// gives x from 29 to 45 and y from 12 to 20.3.
					hitArea.xMin = (int)(position.x - whalf);
					hitArea.xMax = hitArea.xMin + width;
					hitArea.yMin = (int)position.y;
					hitArea.yMax = position.y + height;
					if (!hitArea.Contains(playerObj.transform.position))
					{
						continue;
					}
					L2Base.PLAYEREVENT playerEvent = sys.getPlayerEvent();
					// The weight is placed only when bit 0x20000000 of actionEvent is clear and
					// bit 0x200 of actionKeys is set. The player is then snapped onto the switch
					// position.
					if ((playerEvent.actionEvent & 0x20000000) == 0 && (playerEvent.actionKeys & 0x200) == 512)
					{
						Vector3 position2;
						position2.x = position.x;
						position2.y = position.y;
						position2.z = position.z;
						sys.getPlayer().setPlayerPosInView(position2);
						sys.setPlayerActionOder(PLAYERACTIONODER.setweight);
						sta = 1;
						sys.decItem("Weight", 1);
						withSpindle = true;
						myAnimator.enabled = true;
						stateTime = 0f;
						myAnimator.Play("SpindleSwitchDown");
						// A mesh is shown only when an entry exists for the matched index.
						if (spindleMeshes.Length > i && spindleMeshes.Length > 0)
						{
							spindleMeshes[i].enabled = true;
							spindleMeshes[i].receiveShadows = true;
						}
						myAnimator.speed = downSpeed;
					}
				}
			}
			else
			{
				// The flags went off while the switch was up. It lowers without a spindle, so case
				// 1 skips ActionFlags.
				sta = 1;
				withSpindle = false;
				myAnimator.enabled = true;
				stateTime = 0f;
				myAnimator.Play("SpindleSwitchExDown");
				myAnimator.speed = exDownSpeed;
			}
			break;
		case 1:
		{
			AnimatorStateInfo currentAnimatorStateInfo2 = myAnimator.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo2.shortNameHash == activatedHash)
			{
				myAnimator.enabled = false;
				if (withSpindle)
				{
					sys.setEffectFlag(ActionFlags);
					hideSpindle();
				}
				switch (autoRecoveryType)
				{
				case SpindleRecoverType.ROOM:
					sta = 2;
					break;
				case SpindleRecoverType.VIEW:
					sta = 2;
					break;
				case SpindleRecoverType.TIME:
					sta = 2;
					// For example, recoverySec = 5 gives 300 Farst calls before recovery.
					recCount = recoverySec * 60;
					break;
				default:
					sta = 3;
					break;
				}
			}
			break;
		}
		case 2:
		{
			bool flag = false;
			switch (autoRecoveryType)
			{
			case SpindleRecoverType.ROOM:
				if (sysCore.ScrollSystem.getCurrentView().Room != myView.Room)
				{
					flag = true;
				}
				break;
			case SpindleRecoverType.VIEW:
				if (sysCore.ScrollSystem.getCurrentView() != myView)
				{
					flag = true;
				}
				break;
			// Only TIME reaches this branch, because NEVER goes to sta 3 directly. A recoverySec
			// of 0 recovers on the first call.
			default:
				recCount--;
				if (recCount < 1)
				{
					flag = true;
				}
				break;
			}
			if (flag)
			{
				sys.setEffectFlag(RecoveryFlags);
				sta = 3;
			}
			break;
		}
		case 3:
			if (sys.checkStartFlag(AwakeFlags))
			{
				sta = 4;
				myAnimator.enabled = true;
				stateTime = 0f;
				myAnimator.Play("SpindleSwitchUp");
				myAnimator.speed = upSpeed;
			}
			break;
		case 4:
		{
			AnimatorStateInfo currentAnimatorStateInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
			// Rising ends only when the animator reaches InitState. Then ResetFlags are set and
			// the switch is armed again.
			if (currentAnimatorStateInfo.shortNameHash == initHash)
			{
				myAnimator.enabled = false;
				sys.setEffectFlag(ResetFlags);
				sta = 0;
			}
			break;
		}
		case byte.MaxValue:
			Debug.Log("Spindle Switch no animator Error : View" + myView + " Name:" + base.gameObject);
			return result;
		}
		return result;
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
		for (int i = 0; i < spindleMeshes.Length; i++)
		{
			// Clears every array slot and field so the object no longer holds scene objects after
			// teardown.
			spindleMeshes[i] = null;
		}
		spindleMeshes.Initialize();
		for (int i = 0; i < switchPositions.Length; i++)
		{
			switchPositions[i] = null;
		}
		switchPositions.Initialize();
		playerObj = null;
		myAnimator = null;
		sysCore = null;
		myView = null;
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
