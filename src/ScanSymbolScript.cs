/*
 * Runs a scannable tablet symbol that reacts when the player is inside its area. Init resolves the
 * read-flag slot from tabletSheetName and tabletFlagName, and resetActionCharacter starts or stops
 * the symbol from awakeFlags. Each frame ActionCharacterFarst checks the player's position, stance
 * and item in use. A scan applies FlagValues, writes 1 to the read flag, hides the unread particle
 * and opens the tablet menu. With a HolyTabretScript on the same object and no scan, it instead
 * calls memorySave and records an up-key press, which ActionCharacterBack later turns into a
 * save-menu open.
 */
using UnityEngine;
using L2Sys;
using L2MobTask;

public class ScanSymbolScript : AreaCheckBase
{
    public L2Flag.L2FlagBoxParent[] awakeFlags;
	[Tooltip("テキストカラー反映モード")]
	public bool textColorOn;
	[Tooltip("テキストデータのあるシート名")]
	public string sheetName;
	[Tooltip("テキストデータのあるID名")]
	public string idLabel;
	[Tooltip("石碑既読フラグシート")]
	public string tabletSheetName = "19tablet";
	[Tooltip("石碑既読フラグ名")]
	public string tabletFlagName = "dummy1";

	[Tooltip("スキャンされるとONになるフラグ")]
	public L2Flag.L2FlagBoxEnd[] FlagValues;

	[Tooltip("種族番号（非表示の場合は-1を入れる）")]
	public int sekihiRaceNo = -1;
	[Tooltip("プレース画像番号（非表示の場合は-1を入れる）")]
	public int sekihiPlaceNo = -1;
	[Tooltip("スキャン可能なプレイヤの状態")]
	public ScanPlayerStance playerStance;
	[Tooltip("未読エフェクトパーティクル")]
	public ParticleSystem lightParticle;
	[Tooltip("石碑内グラフィック")]
	public Texture RawIamge;
	Rect hitArea;
	GameObject playerObj;
	/// <summary>
	/// sheetNo and flagNo are looked up once in Init and reused for every read and write of the
	/// read flag.
	/// </summary>
	int sheetNo;
	int flagNo;
	/// <summary>
	/// True while a memorySave attempt is still allowed. It is cleared after a successful save and
	/// set again when the player leaves the area or the symbol restarts, so at most one successful
	/// save happens per stay in the area.
	/// </summary>
	bool memsave;
	HolyTabretScript holyTabret;
	bool openSaveMenuFlg;
	/// <summary>
	/// Added to the player's y before the area test: 12 for ALL and JUMP, 0 for the other stances,
	/// set in Init.
	/// </summary>
	float yOffset;
	public enum ScanPlayerStance
	{
		ALL=0,
		STAND,
		CLOUCH,
		JUMP

	};

	public override void Init()
	{
		L2Flag.L2FlagSystem flagSys = sys.getFlagSys();
		hitArea = new Rect();
		playerObj = sys.getPlayer().gameObject;
		fz = 0;
		holyTabret = gameObject.GetComponent<HolyTabretScript>();
		if (null != holyTabret)
		{
			holyTabret.setL2System(sys);
		}
		initAreaCheck();
		openSaveMenuFlg = false;
		ptclControll = false;
		sheetNo = flagSys.SeetNametoNo(tabletSheetName);
		flagNo = flagSys.getFlagNo(sheetNo, tabletFlagName);

		switch (this.playerStance)
		{
		case ScanPlayerStance.ALL:
		case ScanPlayerStance.JUMP:
			yOffset = 12;
			break;
		default:
			yOffset = 0;
			break;
		}
	}







	public override void resetActionCharacter(bool total_reset)
	{
		if (sys.checkStartFlag(awakeFlags))
		{
			startSymbol();
		}
		else
		{
			stopSymbol();
		}
		if (null != holyTabret)
		{
			holyTabret.clearSaveParticle();
		}
	}

	/// <summary>
	/// Marks the symbol active (fz 0). The unread particle is shown only when the read flag can be
	/// read and is 0. If getFlag fails, the particle is left as it was.
	/// </summary>
	void startSymbol()
	{
		short flg = 0;
		fz = 0;
		memsave = true;
		if (null != lightParticle)
		{
			if (sys.getFlag(sheetNo, flagNo, ref flg))
			{
				if (flg == 0)
				{
					// 未読
					lightParticle.gameObject.SetActive(true);
					lightParticle.Play(true);
				}
				else
				{
					// 既読
					lightParticle.Stop(true);
					lightParticle.Clear(true);
					lightParticle.gameObject.SetActive(false);
				}
			}
		}
	}


	/// <summary>
	/// Sets the particle start rotation to PI when exactly one of flip and a negative y scale
	/// holds, and to 0 otherwise. For example, y scale -1 with flip false gives PI, and y scale 1
	/// with flip true also gives PI.
	/// </summary>
	public override void resetStartPosition(bool flip)
	{
		base.resetStartPosition(flip);
		if (null != lightParticle)
		{
			ParticleSystem.MainModule m = lightParticle.main;
			Vector3 v = gameObject.transform.localScale;
			float rotNum=0;
			if (v.y < 0)
			{
				if (flip)
				{
					rotNum = 0;
				}
				else
				{
					rotNum = Mathf.PI;
				}
			}
			else
			{
				if (flip)
				{
					rotNum = Mathf.PI;
				}
				else
				{
					rotNum = 0;
				}
			}
			m.startRotation = new ParticleSystem.MinMaxCurve(rotNum);
		}
	}

	/// <summary>
	/// Puts the symbol into fz 1, where ActionCharacterFarst only waits for awakeFlags to turn true
	/// again.
	/// </summary>
	void stopSymbol()
	{
		fz = 1;
		memsave = false;
		if (null != lightParticle)
		{
			lightParticle.Stop(true);
			lightParticle.Clear(true);
			lightParticle.gameObject.SetActive(false);
		}
	}

	public override bool ActionCharacterFarst()
	{
		bool ret = true;
		actionPosition = transform.position;
		// During warps, gate transitions and item pickups the symbol does nothing this frame.
		switch (sys.getPlayer().getSta())
		{
		case NewPlayer.PLAYER_MST.WARP_ACTION:
		case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
		case NewPlayer.PLAYER_MST.GETITEM_J:
		case NewPlayer.PLAYER_MST.GATE:
		case NewPlayer.PLAYER_MST.GETITEM:
			return ret;
		}
		switch (fz)
		{
		case 0:
			if (sys.checkStartFlag(awakeFlags))
			{
				refreshHitArea(ref hitArea);
				showDebugHit(48, ref hitArea);
				Vector3 pos = playerObj.transform.position;
				pos.y += yOffset;
				if (hitArea.Contains(pos))
				{
					L2Base.PLAYEREVENT evt = sys.getPlayerEvent();
					bool pstCheck = false;
					// Stance test on the player's action bits. CLOUCH needs bits 536870912 and 16
					// both clear, STAND needs 536870912 clear and 16 set, and JUMP needs 536870912
					// set. ALL always passes.
					switch (playerStance)
					{
					case ScanPlayerStance.CLOUCH:
						if ((evt.actionEvent & 536870912) == 0
							&& (evt.actionEvent & 16) == 0)
						{
							pstCheck = true;
						}
						break;
					case ScanPlayerStance.STAND:
						if ((evt.actionEvent & 536870912) == 0
							&& (evt.actionEvent & 16) != 0)
						{
							pstCheck = true;
						}
						break;
					case ScanPlayerStance.JUMP:
						if ((evt.actionEvent & 536870912) != 0)
						{
							pstCheck = true;
						}
						break;
					default:
						pstCheck = true;
						break;
					}

					if (pstCheck)
					{
						// Only the scan item triggers reading; any other item, or none, falls
						// through to the save branch.
						if (sys.getPlayer().getUsingItem() == L2Hit.USEITEM.USE_SCANA)
						{
							sys.setEffectFlag(FlagValues);
							// Writing 1 to the read flag keeps startSymbol from lighting the
							// particle on later resets.
							sys.setFlagData(sheetNo, flagNo, 1);
							if (null != lightParticle)
							{
								lightParticle.Stop(true);
								lightParticle.Clear(true);
								lightParticle.gameObject.SetActive(false);
							}
	
							sys.setSekihiMenu(textColorOn,sheetName,idLabel,sys.getNowLangage(),sekihiRaceNo,sekihiPlaceNo,RawIamge);
						}
						else if (null != holyTabret)
						{
							if (memsave)
							{
								if (holyTabret.memorySave())
								{
									memsave = false;
								}
							}
							if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.DOWN))
							{
								// The save menu is opened in ActionCharacterBack rather than here.
								openSaveMenuFlg = true;
							}
						}
					}
				}
				else
				{
					// Leaving the area allows another memorySave on the next entry.
					memsave = true;
				}
			}
			else
			{
				// If awakeFlags turn false while the symbol is active, it stops and waits in fz 1.
				stopSymbol();
			}
			break;
		case 1:
			if (sys.checkStartFlag(awakeFlags))
			{
				startSymbol();
			}
			break;
		}
		return ret;
	}

	public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null)
	{
		return;
	}

	public override bool ActionCharacterBack()
	{
		switch (sys.getPlayer().getSta())
		{
		case NewPlayer.PLAYER_MST.WARP_ACTION:
		case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
		case NewPlayer.PLAYER_MST.GETITEM_J:
		case NewPlayer.PLAYER_MST.GATE:
		case NewPlayer.PLAYER_MST.GETITEM:
			return true;
		}

		if (openSaveMenuFlg)
		{
			openSaveMenuFlg = false;
			// openSaveMenuFlg is only ever set in the branch where holyTabret exists.
			holyTabret.openSaveMenu();
		}

		return true;
	}

	public override	void Final()
	{
		playerObj = null;
		base.Final();
	}

}
