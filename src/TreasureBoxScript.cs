/*
 * Drives a treasure chest through a state machine kept in fz: 0 closed, 1 unlock animation, 2
 * unlocked and hittable, 3 open animation, 5 close animation, 6 lock animation, 101 hit with
 * damage, and 7 or any other value open. groundInit sets up the animator and hitbox, then calls
 * resetActionCharacter, which picks the starting state once from openFlags and unlockFlags, or in
 * closetMode from owned costumes and clothes keys. groundFirst advances the states each frame from
 * flags and animation ends. Hit puts a hitbox into the system while the box is unlocked, and
 * groundBack turns damage received into an opening. An optional curse layer plays its own animator
 * and particle, and can emit an attacking hitbox after a hit that dealt no damage.
 */
using UnityEngine;
using L2Sys;
using L2Flag;
using L2MobTask;

public class TreasureBoxScript : GroundCharacter
{
	public enum BasePositionType
	{
		CENTER = 0,
		LEFT,
		RIGHT,
		BOTTOM,
		TOP

	};


	public	BasePositionType fit;

	[Tooltip("宝箱アンロックフラグ。これがTrueになると宝箱のキーが外れます。")]
	public	L2FlagBoxParent[]	unlockFlags;

	[Tooltip("宝箱強制オープンフラグ。これがTrueになると宝箱が強制的に開きます。その際中身が設定されている場合は出現します。")]
	public	L2FlagBoxParent[]	forceOpenFlags;

	[Tooltip("宝箱開放フラグ。これがTrueになると宝箱が開いたままになります。終了状態です。終了状態でfalseになり、さらにItem Flagsもfalseだと箱が閉じます。")]
	public	L2FlagBoxParent[]	openFlags;

	[Tooltip("アイテム出現フラグ。これがTrueだと宝箱が開いた時に設定されたアイテムが出現します。falseだと出現しません。")]
	public	L2FlagBoxParent[]	itemFlags;

	[Tooltip("アクションフラグ。宝箱が開いた時に反映されるフラグです。アンロック段階ではまだ反映されません。")]
	public	L2FlagBoxEnd[]		openActionFlags;


	[Tooltip("閉じた状態のアニメです。")]
	public	string	closeState;
	[Tooltip("鍵が開いた状態のアニメです。")]
	public	string	unlockState;
	[Tooltip("箱が開いた状態のアニメです。")]
	public	string	openState;
	[Tooltip("鍵解除アニメです。")]
	public	string	unlockAnimeState;
	[Tooltip("鍵施錠アニメです。")]
	public	string	lockAnimeState;
	[Tooltip("箱が開くアニメです。")]
	public	string	openAnimeState;
	[Tooltip("箱が閉じるアニメです。")]
	public	string	closeAnimeState;

	[Tooltip("中身のアイテムPrefab。DropItem系の場合はDropItemSettingを使ってください。中身はitemObjが優先されます。")]
	public GameObject	itemObj;
	[Space]
	[Tooltip("中身のアイテムが追加コスチュームの場合はチェックを入れて下さい。")]
	public	bool	closetMode;
	[Tooltip("中身のアイテムが追加コスチュームの場合、追加コスチューム番号（０から）を入れて下さい。")]
	public	int costumeId;

	[Space]
	[Tooltip("呪いの宝箱設定です。呪いの宝箱は配下にCurse Tresureのパーティクルをしかけ、AnimatorとParticleSystemをセットしておいて下さい。")]
	public	bool	curseMode;
	public	Animator	curseAnime;
	public	ParticleSystem	curseParticle;

	Animator myAnime;
	Rect hitRect;
	bool firstReset;
	/// <summary>
	/// True only when forceOpenFlags has entries; without any, the force-open check is skipped.
	/// </summary>
	bool forceOpenCheck;
	/// <summary>
	/// Set by groundBack when the box was hit in fz 2 without taking damage. Hit then sends the
	/// counter hitbox instead of the normal one.
	/// </summary>
	bool curseCounter;
	/// <summary>
	/// Prevents a second copy of itemObj from being instantiated; it is reset only in groundInit.
	/// </summary>
	bool boxOpenFlag;
	public 	float boxWidth = 20.0f;
	public	float boxHeight = 20.0f;


	/// <summary>
	/// Turns the curse animator off once its current state has played through, meaning
	/// normalizedTime is 1 or more.
	/// </summary>
	void curseAnimeCheck()
	{
		if (curseMode)
		{
			if (curseAnime.enabled && curseAnime.isInitialized)
			{
				if (curseAnime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
				{
					curseAnime.enabled = false;
				}
			}
		}
	}

	public override void Hit()
	{
		// Clears the hit totals for the new pass.
		totalDmg = 0;
		totalHit = 0;
		totalShield = 0;
		totalGuard = 0;
		hitResCount = 0;
		// Only an unlocked box (fz 2) puts a hitbox into the system.
		if (fz == 2)
		{
			float	width;
			float	height;

			if (curseCounter)
			{
				width = 50;
				height = 50;
				nowHp = 10;
				hitRect.xMin = 0;
				hitRect.yMin = 0;
				hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
				hitbox.flag = L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.TRAP_DAMAGE | L2Hit.HITELEMENT.ENEMY;
				// Damage is 0.4 percent of the player's max HP, rounded. Max HP 500 gives 2, while
				// max HP 100 gives 0.4, which rounds to 0.
				hitbox.dmg = Mathf.RoundToInt((float)sys.getPlayerMaxHP()*0.01f*0.40f);
			}
			else
			{
				width = this.width;
				height = this.height;
				nowHp = 10;
				hitRect.xMin = 0;
				hitRect.yMin = 0;
				hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
				if (curseMode)
				{
					// In curseMode the normal hitbox carries DEFNSE instead of HIT.
					hitbox.flag = L2Hit.HITELEMENT.DEFNSE | L2Hit.HITELEMENT.ENEMY;
					hitbox.dmg = 1;
				}
				else
				{
					hitbox.flag = L2Hit.HITELEMENT.HIT | L2Hit.HITELEMENT.ENEMY;
					hitbox.dmg = 1;
				}
			}
			// Places the rectangle around actionPosition according to fit. For example, CENTER at
			// (100, 200) with a 20 by 20 box gives x from 90 to 110 and y from 190 to 210. BOTTOM
			// instead puts actionPosition on yMin, giving y from 200 to 220.
			switch (fit)
			{
			case BasePositionType.CENTER:
				hitRect.xMin = actionPosition.x - width * 0.5f;
				hitRect.yMin = actionPosition.y - height * 0.5f;
				break;
			case BasePositionType.BOTTOM:
				hitRect.xMin = actionPosition.x - width * 0.5f;
				hitRect.yMin = actionPosition.y;
				break;
			case BasePositionType.TOP:
				hitRect.xMin = actionPosition.x - width * 0.5f;
				hitRect.yMin = actionPosition.y - height;
				break;
			case BasePositionType.LEFT:
				hitRect.xMin = actionPosition.x;
				hitRect.yMin = actionPosition.y - height * 0.5f;
				break;
			case BasePositionType.RIGHT:
				hitRect.xMin = actionPosition.x - width;
				hitRect.yMin = actionPosition.y - height * 0.5f;
				break;
			}
			hitRect.xMax = hitRect.xMin + width;
			hitRect.yMax = hitRect.yMin + height;

			hitbox.hit = hitRect;
			sys.setHitData(ref hitbox);
		}


		return;
	}

	/// <summary>
	/// curseCounter lasts only one pass: it is cleared here and set again only when a hit in fz 2
	/// did no damage. A hit that did damage moves the box to fz 101, which groundFirst turns into
	/// opening.
	/// </summary>
	public override bool groundBack()
	{
		curseCounter = false;
		if (fz == 2)
		{
			if(somethingHit)
			{
				if(totalDmg > 0)
				{
					fz = 101;
				}
				else
				{
					curseCounter = true;
				}
			}
			// HP is put back to 10 after each pass in fz 2.
			nowHp = 10;
		}
		return true;
	}

	/// <summary>
	/// Enters the final open state and applies openActionFlags. The contents appear only while
	/// itemFlags are true.
	/// </summary>
	void openBox()
	{
		fz = 7;
		if (!openState.Equals(string.Empty))
		{
			myAnime.enabled = true;
			myAnime.Play(openState);
		}
		else
		{
			myAnime.enabled = false;
		}
		sys.setEffectFlag(openActionFlags);

		if (sys.checkStartFlag(itemFlags))
		{
			if (null != itemObj)
			{
				AbstractItemBase item = itemObj.GetComponent<AbstractItemBase>();
				// A "Coin" item is not instantiated; instead its itemValue is paid out as dropped
				// coins, placed 5 units toward lower z.
				if (item.itemLabel == "Coin")
				{
					Vector3 pos = actionPosition;
					pos.z -= 5;
					getL2Core().dropItemGenerator.dropCoins(ref pos, item.itemValue);
				}
				else
				{
					if (!boxOpenFlag)
					{
						GameObject g = GameObject.Instantiate(itemObj,
							actionPosition, Quaternion.identity);
						item = g.GetComponent<AbstractItemBase>();
						// For a costume, the spawned copy's itemValue is replaced with costumeId.
						if (closetMode)
						{
							item.itemValue = costumeId;
						}
						item.initTask();
						item.setTreasureBoxOut();
						boxOpenFlag = true;
					}
				}
			}
			else if (null != dropitem)
			{
				dropitem.popDropItem();
			}
		}
	}

	public override bool groundFirst()
	{
		actionPosition = transform.position;
		curseAnimeCheck();
		switch (fz)
		{
		case 0:
			if (sys.checkStartFlag(unlockFlags))
			{
				// In closetMode, unlocking also needs at least one clothes key; without one the
				// box stays in fz 0.
				if (closetMode && sys.getClothesKeyNum() < 1)
				{
					break;
				}

				// With no unlock animation the box goes straight to fz 2. Otherwise fz 1 waits for
				// the animation to finish.
				if (unlockAnimeState.Equals(string.Empty))
				{
					if (!unlockState.Equals(string.Empty))
					{
						myAnime.enabled = true;
						myAnime.Play(unlockState);
					}
					fz = 2;
				}
				else
				{
					myAnime.enabled = true;
					myAnime.Play(unlockAnimeState);
					fz = 1;
				}
				if (curseMode)
				{
					curseAnime.enabled = true;
					curseParticle.Play();
					curseAnime.Play("Curse TresureOpen");
				}
			}
			else if (forceOpenCheck)
			{
				if (sys.checkStartFlag(forceOpenFlags))
				{
					if (openAnimeState.Equals(string.Empty))
					{
						openBox();
					}
					else
					{
						myAnime.enabled = true;
						myAnime.Play(openAnimeState);
						fz = 3;
					}
					if (curseMode)
					{
						curseAnime.enabled = true;
						curseAnime.Play("Curse TresureEnd");
					}
				}
			}
			break;
        // Reached after a damaging hit. The box opens directly, or through the open animation, the
        // same way as a force open.
        case 101:
                if (openAnimeState.Equals(string.Empty))
                {
                    openBox();
                }
                else
                {
                    myAnime.enabled = true;
                    myAnime.Play(openAnimeState);
                    fz = 3;
                }
                break;
            case 1:
			// normalizedTime of 1 or more means the current state has played through once.
			AnimatorStateInfo state = myAnime.GetCurrentAnimatorStateInfo(0);
			if (state.normalizedTime >= 1)
			{
				fz = 2;
				if (!openState.Equals(string.Empty))
				{
					myAnime.enabled = true;
					myAnime.Play(openState);
				}
				else
				{
					myAnime.enabled = false;
				}
			}
			break;
		case 2:
			// An unlocked box relocks when it no longer qualifies: in closetMode when no clothes
			// key remains, otherwise when unlockFlags turn false. fz 6 plays the lock animation
			// before returning to fz 0.
			if (closetMode)
			{
				if (sys.getClothesKeyNum() < 1)
				{
					if (lockAnimeState.Equals(string.Empty))
					{
						fz = 0;
						if (!closeState.Equals(string.Empty))
						{
							myAnime.enabled = true;
							myAnime.Play(closeState);
						}
					}
					else
					{
						myAnime.enabled = true;
						myAnime.Play(lockAnimeState);
						fz = 6;
					}
					if (curseMode)
					{
						curseAnime.enabled = true;
						curseAnime.Play("Curse TresureEnd");
					}
				}
			}
			else
			{
				if (!sys.checkStartFlag(unlockFlags))
				{
					if (lockAnimeState.Equals(string.Empty))
					{
						fz = 0;
						if (!closeState.Equals(string.Empty))
						{
							myAnime.enabled = true;
							myAnime.Play(closeState);
						}
					}
					else
					{
						myAnime.enabled = true;
						myAnime.Play(lockAnimeState);
						fz = 6;
					}
					if (curseMode)
					{
						curseAnime.enabled = true;
						curseAnime.Play("Curse TresureEnd");
					}
				}
				else
				{
					// 解除モード
					Vector3 pos;
					// Curse removal requires a talisman use while an item-use position is
					// reported, with the player's position, raised by 10, within 10 units of
					// actionPosition on both axes. For example, player (105, 195) and box (100,
					// 200) give offsets 5 and 5, which lifts the curse.
					if (curseMode && pl.getUsingItemPosition(out pos))
					{
						if (pl.getUsingItem() == L2Hit.USEITEM.USE_TALISMAN)
						{
							Vector3 myPos = pl.getPlayerPositon();
							myPos.y += 10.0f;

							float sx = myPos.x - actionPosition.x;
							float sy = myPos.y - actionPosition.y;

							if (sx > -10 && sx < 10 && sy > -10 && sy < 10)
							{
								// With curseMode cleared, Hit goes back to the HIT flag for the
								// normal hitbox.
								curseMode = false;
								curseAnime.enabled = true;
								curseAnime.Play("Curse TresureEnd");
							}
						}
					}
				}
			}
			break;
		case 3:
			state = myAnime.GetCurrentAnimatorStateInfo(0);
			if (state.normalizedTime >= 1)
			{
				openBox();
			}
			break;
		case 5:
			state = myAnime.GetCurrentAnimatorStateInfo(0);
			if (state.normalizedTime >= 1)
			{
				if (!closeState.Equals(string.Empty))
				{
					myAnime.enabled = true;
					myAnime.Play(closeState);
				}
				else
				{
					myAnime.enabled = false;
				}
				fz = 0;
				if (curseMode)
				{
					curseAnime.enabled = true;
					curseAnime.Play("Curse TresureEnd");
				}
			}
			break;
		case 6:
			state = myAnime.GetCurrentAnimatorStateInfo(0);
			if (state.normalizedTime >= 1)
			{
				if (!closeState.Equals(string.Empty))
				{
					myAnime.enabled = true;
					myAnime.Play(closeState);
				}
				else
				{
					myAnime.enabled = false;
				}
				fz = 0;
				if (curseMode)
				{
					curseAnime.enabled = true;
					curseAnime.Play("Curse TresureEnd");
				}
			}
			break;
		default:
			// Any other fz, including 7, is the open state. The box closes only when both
			// openFlags and itemFlags are false.
			if (!sys.checkStartFlag(openFlags) && !sys.checkStartFlag(itemFlags))
			{
				if (closeAnimeState.Equals(string.Empty))
				{
					if (!closeState.Equals(string.Empty))
					{
						myAnime.enabled = true;
						myAnime.Play(closeState);
					}
					fz = 0;
				}
				else
				{
					myAnime.enabled = true;
					myAnime.Play(closeAnimeState);
					fz = 5;
				}
			}
			break;
		}
		return true;
	}

	public override void groundInit()
	{
		ObjectVFlip = false;
		boxOpenFlag = false;
		myAnime = GetComponent<Animator>();
		if (myAnime == null)
		{
			myAnime = GetComponentInChildren<Animator>();
		}
		hitbox.go = gameObject;
		hitbox.weapon_id = hitWeaponId;
		hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
		hitbox.flag = L2Hit.HITELEMENT.HIT | L2Hit.HITELEMENT.ENEMY;
		hitbox.dmg = 1;
		firstReset = true;
		forceOpenCheck = forceOpenFlags.Length > 0;

		width = boxWidth;
		height = boxHeight;

		if (curseMode)
		{
			// curseMode is dropped if either curse component is missing.
			if (null == curseAnime || null == curseParticle)
			{
				curseMode = false;
			}
			else
			{
				curseParticle.Stop(true);
				curseParticle.Clear(true);
				curseAnime.enabled = false;
			}
		}

		pl = sys.getPlayer();
		ptclControll = false;
		// resetActionCharacter picks the starting state here because firstReset was just set.
		resetActionCharacter(true);
	}

	/// <summary>
	/// Damage colouring is skipped for boxes with no SpriteStudio containers.
	/// </summary>
	protected override void changeEnemyDamageColor()
	{
		if (SSContainers.Length > 0)
		{
			base.changeEnemyDamageColor();
		}
	}

	protected override void recoverEnemyDamageColor()
	{
		if (SSContainers.Length > 0)
		{
			base.recoverEnemyDamageColor();
		}
	}




	public override void resetActionCharacter(bool total_reset)
	{
		// The state is chosen only on the first reset after groundInit; later resets only clear
		// eventActiveFlg.
		if (firstReset)
		{
			firstReset = false;
			if (closetMode)
			{
				// A costume already in the closet means the box was opened before, so it starts
				// open.
				if (sys.getClothBox(costumeId))
				{
					// もう一度きた
					fz = 7;
				}
				else
				{
					if (sys.getClothesKeyNum() > 0 && sys.checkStartFlag(unlockFlags))
					{
						fz = 2;
					}
					else
					{
						fz = 0;
					}
				}
			}
			else
			{
				if (sys.checkStartFlag(openFlags))
				{
					fz = 7;
				}
				else if (sys.checkStartFlag(unlockFlags))
				{
					fz = 2;
				}
				else
				{
					fz = 0;
				}
			}

			switch (fz)
			{
			case 0:
				myAnime.enabled = true;
				if (closeState.Equals(string.Empty))
				{
					myAnime.Play(0);
				}
				else
				{
					myAnime.Play(closeState);
				}

				if (null != curseAnime)
				{
					curseAnime.enabled = true;
					curseAnime.Play("Curse TresureWait");
					curseParticle.Stop(true);
					curseParticle.Clear(true);
				}
				break;
			case 2:
				myAnime.enabled = true;
				if (unlockState.Equals(string.Empty))
				{
					myAnime.Play(0);
				}
				else
				{
					myAnime.Play(unlockState);
				}
				if (curseMode)
				{
					curseAnime.enabled = true;
					curseParticle.Play();
					curseAnime.Play("Curse TresureOpen");
				}
				break;
			default:
				myAnime.enabled = true;
				if (openState.Equals(string.Empty))
				{
					myAnime.Play(0);
				}
				else
				{
					myAnime.Play(openState);
				}
				if (null != curseAnime)
				{
					curseAnime.enabled = true;
					curseAnime.Play("Curse TresureWait");
					curseParticle.Stop(true);
					curseParticle.Clear(true);
				}
				break;
			}
		}
		eventActiveFlg = 0;
	}


	/// <summary>
	/// Sound hooks with empty bodies; calls to them have no effect.
	/// </summary>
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
