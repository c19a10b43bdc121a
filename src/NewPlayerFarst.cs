/*
 * Runs one frame of the player's state machine for the partial NewPlayer class. Farst first
 * handles the scripted, warp and warp-fade states, which return at once, then updates the shield,
 * item use and external forces before it resolves HP loss into a revival or a death state. It then
 * dispatches on sta to move, jump, climb, swim, grip or animate. Each state writes floatPosBuffer
 * and rakka, which the tail of the method commits through excIntPosition and the horizontal move.
 * The tail also reacts to environment changes reported by waterCheck, applies periodic HP drain or
 * healing, ticks timers, publishes action events and refreshes animation parts.
 */
using System;
using UnityEngine;

using L2MobTask;
using L2Base.Charcter;

public partial class NewPlayer : L2Task.L2TaskSystemBase
{
	/// <summary>
	/// Advances the player by one frame and returns true on every path. The order of steps matters:
	/// per-frame flags are reset first and the warp and scripted states exit early. isLiveSystem
	/// then gates the rest of the frame. Items and forces update rakka and forceMovePower before
	/// the state switch reads them. Only after the switch are positions committed, environment
	/// changes handled and animation parts refreshed.
	/// </summary>
	public override bool Farst ()
	{
		RaycastHit bottomHit;

		// State on entry. The squat reset after the state switch compares against it, so that
		// leaving WALK for any state other than SLIP clears the squat pose.
		PLAYER_MST returnStatus = sta;

		// shieldDamage and lookUp start every frame cleared. lookUp is only set again when up is
		// held on the ground with no ladder or stairs in reach.
		shieldDamage = 0;


		lookUp = false;

		// pressFlg starts each frame true, and the scripted, warp, pickup, gate, stairs and
		// barrier-death states clear it later in the frame. thunderHitCount drops by one per frame
		// and stops at 0, so a value of 3 goes 2, 1, 0.
		pressFlg = true;

		// ひるみ処理
		thunderHitCount = thunderHitCount > 0 ? thunderHitCount - 1 : 0;


		// ダメージ移動ベクトル初期化
		damageVect.x = 0;
		damageVect.y = 0;

		//　最初にProcess()が呼ばれたことを示す
		firstRan = true;

		// inipos records the object's position on the first frame Farst runs. iniposflag stays set
		// after that, so this method does not overwrite inipos later.
		if (!iniposflag) {
			iniposflag = true;
			inipos = this.gameObject.transform.position;
		}

		// The scripted UNITY_MODE and the two warp states are handled first and return
		// immediately. They skip physics, damage checks, excIntPosition at the end and the
		// animation refresh, and each of them clears pressFlg.
		switch (sta) {
		case NewPlayer.PLAYER_MST.UNITY_MODE:	// 台詞中
			if (currentAnimator != null) {
				// normalizedTime counts completed loops of the current Animator state on layer 0.
				// A value of 1 or more therefore means the clip has played through at least once,
				// and animeModeEndFlag is then raised.
				if (currentAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1) {
					animeModeEndFlag = true;
				}
			}

			pressFlg = false;
			return true;

		case NewPlayer.PLAYER_MST.WARP_ACTION:	//　帰還魔法アニメーション再生中
			if (currentAnimator != null) {
				AnimatorStateInfo tasi = currentAnimator.GetCurrentAnimatorStateInfo (0);

				// When the return-magic clip completes, the screen fade, the forced loading
				// animation and the fade state start together. warpFadeCounter restarts at zero so
				// that WARP_ACTION_FADE can count its frames.
				if (tasi.normalizedTime >= 1) {
					sys.getL2SystemCore().gameScreenFadeOut (flyingSubNum);
					sys.getL2SystemCore().setForceLoadAnimeMode (0);
					sys.getL2SystemCore().showLoadingAnime ();
					warpFadeCounter = 0;
					sta = NewPlayer.PLAYER_MST.WARP_ACTION_FADE;
				}
				else if (tasi.normalizedTime > 0.15f){
					floatPosBuffer.y += rakka.y;
					rakka.y += 0.25f;
					this.excIntPosition ();
				}

			}
			
			pressFlg = false;
			return true;

		case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:	//　帰還魔法アニメーション終了カウント
			{
				warpFadeCounter++;

				// The warp finishes only when more than flyingSubNum frames have passed since the
				// fade began and the asynchronous load reports done. Until then the state only
				// counts frames. Finishing reattaches the warp effect under the player at local
				// origin, clears rakka.y, resets both environment fields to NORMAL, removes
				// DUMMYINPUT, requests fade-in, orders the player to wait and starts the async
				// scene.
				if (warpFadeCounter >flyingSubNum  && sys.getL2SystemCore ().isAsyncLoadDone ()) {
					warpActionAnimeObj.transform.SetParent (this.transform);
					Vector3 tt = Vector3.zero;
					rakka.y = 0;
					warpActionAnimeObj.transform.localPosition = tt;

					sysMain.ScrollSystem.setPlayerTraceMode (true);

					this.nowEnvType = (preEnvType = ENV_MODE.NORMAL);

					sys.delSysFlag (L2Base.SYSTEMFLAG.DUMMYINPUT);
					sys.getL2SystemCore().setFadeInFlag(true);

					sys.getPlayer().setActionOder (L2Base.PLAYERACTIONODER.wait);

					sys.getL2SystemCore().setAsyncScene(true);


				}
			}
			pressFlg = false;
			return true;
		}




		// The result of isLiveSystem is kept in liveCheckBackup. When it is false, Farst returns
		// with no movement, damage or animation update for this frame, and pressFlg stays true.
		liveCheckBackup = isLiveSystem ();

		if (!liveCheckBackup) {
			return true;
		}

		sys.clearPlaerEvent ();

		// A ground jump sets nextjump and rakka.y in the frame the button is pressed. The switch
		// to JUMP happens here at the start of the next frame, so the airborne physics begin one
		// frame later. The flag is then cleared, so each request fires once.
		if (nextjump) {
			sta = PLAYER_MST.JUMP;
		}

		nextjump = false;

		// While revengeCounter is true, the particle effect and its sound are restarted every
		// frame.
		if (revengeCounter) {
			ptcl_revenge.gameObject.SetActive (true);
			ptcl_revenge.Play();
			sysMain.seManager.playSE (
				this.gameObject
				, 274,
				0.7f, 1.0f);
		}


		Vector3 tempPPos;
		float totalJump;

		// Shield upkeep. While shield_on is set outside the scripted states, the equipped
		// sub-weapon selects display mode 1, 2 or 3. setShieldMode is called only when
		// subattackflag changes, so a shield that stays up does not restart its display each
		// frame.
		if (shield_on && sta != PLAYER_MST.ANIME_MODE && sta != PLAYER_MST.UNITY_MODE) {
			L2Hit.SUBWEAPON shieldCheck = sys.getSubWeapon ();
			switch (shieldCheck) {
			case L2Hit.SUBWEAPON.SUB_SHIELD1:
				if (shield_on) {					// シールド展開中で、最初に右シールドが開いた場合
					if (subattackflag !=	 shieldCheck) {
						subattackflag = shieldCheck;
						pani.setShieldMode (1);
					}
				}
				break;
			case L2Hit.SUBWEAPON.SUB_SHIELD2:
				if (shield_on) {					// シールド展開中で、最初に左シールドが開いた場合
					if (subattackflag !=	 shieldCheck) {
						subattackflag = shieldCheck;
						pani.setShieldMode (2);
					}
				}
				break;
			case L2Hit.SUBWEAPON.SUB_SHIELD3:
				if (shield_on) {					// シールド展開中で、最初に左右シールドが開いた場合
					if (subattackflag !=	 shieldCheck) {
						subattackflag = shieldCheck;
						pani.setShieldMode (3);
					}
				}
				break;
			// Any sub-weapon other than the three shields drops the shield: display mode 0 is set
			// and a sound plays. The sub-attack flag is also cleared when the current attack is a
			// shield attack.
			default:
				shield_on = false;
				pani.setShieldMode (0);
				sysMain.seManager.playSE (
					this.gameObject
					, 140,
					1f, 0.4f);
				if (isAttackShield ()) {
					setSubAttackFlag (L2Hit.SUBWEAPON.NON);
				}
				break;
			}
		}
	
		// tempPPos starts as this frame's position. The movement states add to it and copy it back
		// into floatPosBuffer. prePlayerPos, saved just below, keeps the starting position for the
		// velocity estimates used on death and when a slide stops.
		tempPPos = floatPosBuffer;

		pani.resetCallbackActive ();

		// Fire damage particles run for fireEfxCount frames. From 3 the counter goes 2, 1, 0, and
		// the effect stops on the frame it reaches 0. A counter already at 0 is left alone.
		if (fireEfxCount > 0) {
			fireEfxCount--;
			if (fireEfxCount < 1) {
				ptcl_fireDamage.Stop ();
			}
		}

		prePlayerPos = floatPosBuffer;

		if (sta != PLAYER_MST.GETITEM || sta != PLAYER_MST.GETITEM_J) {
			if (this.usingAnimeActive) {
				// The item effect starts once per use. When the use animation reports a non-zero
				// action flag and nowitemusing is still false, the switch applies the item. Every
				// branch sets nowitemusing, which blocks a repeat until the animation ends.
				if(this.pani.getAnimeActionFlag () != 0 && !nowitemusing){
					switch(this.itemuseflag){
					case L2Hit.USEITEM.USE_PEPPER:
						// Pepper consumes one unit of the Pepper-b flag count, so a count of 2 is
						// written back as 1 and the particles play. With none left, the use is
						// cancelled by clearing itemuseflag, and nowitemusing still blocks another
						// attempt during this animation.
						short a = 0;
						sys.getFlag (0, "Pepper-b", ref a);
						if (a > 0) {
							a--;
							sys.setFlagData (0, "Pepper-b", a);
							nowitemusing = true;
							ptcl_pepper.gameObject.SetActive (true);
							ptcl_pepper.Play();
						} else {
							nowitemusing = true;
							itemuseflag = L2Hit.USEITEM.NON;
						}
						break;

					case L2Hit.USEITEM.USE_MJOLNIR:
						nowitemusing = true;
						myornirAttack = true;
						break;
					case L2Hit.USEITEM.USE_LAMP:
						// The lamp starts the time stop when timestopActive is set. Otherwise,
						// when flag 2 index 5 is above 1, it swaps the held item's sprite.
						nowitemusing = true;
						// ランプ使用後のタイムストップ魔法用
						if (timestopActive) {
							this.timeStopper.startTimeStop ();
						} else {
							short work = 0;
							sys.getFlag (2, 5, ref work);
							if(work > 1){
								this.itemRenderer.sprite = useIcons[flyingSubNum];
							}
						}
						break;
					case L2Hit.USEITEM.USE_DJED:
						nowitemusing = true;
						// prePlayerPos is passed by reference, so the mantra effect starts from
						// this frame's starting position and the call can write back into it.
						mantrasys.startMantraEffect (ref prePlayerPos);
						break;
					default:
						nowitemusing = true;
						break;
					}
					sys.updateUseIcon ();
				}

				// As soon as the use animation is no longer current, the item state is torn down.
				// The held sprite is hidden, an ankh use also clears the sub-weapon flag, the use
				// flag is reset and the shield is restored. On a ladder, the climbing idle pose is
				// reapplied facing look_type.
				if (this.pani.getNowAnime () != L2Base.Charcter.PLAYERANIME.useItem) {
					this.usingAnimeActive = false;
					this.nowitemusing = false;
					itemRenderObj.SetActive (false);
					if (itemuseflag == L2Hit.USEITEM.SUB_ANKH) {
						setSubAttackFlag (L2Hit.SUBWEAPON.NON);
					}

					this.setUseItemFlag (L2Hit.USEITEM.NON);
					
					recoverShield ();


					switch (sta) {
					case PLAYER_MST.LADDER:
						if (look_type == LOOK_MODE.LEFT) {
							this.pani.setAnime (PLAYERANIME.waitUpdown, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
						} else {
							this.pani.setAnime (PLAYERANIME.waitUpdown, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
						}
						break;
					case PLAYER_MST.STAIRS:
						break;
					}
				}

			} else if (nowitemusing) {
				// If usingAnimeActive is already false while an item is still marked in use, the
				// same teardown runs without waiting on the animation, so the held sprite and the
				// flags do not linger.
				this.nowitemusing = false;
				itemRenderObj.SetActive (false);
				if (itemuseflag == L2Hit.USEITEM.SUB_ANKH) {
					setSubAttackFlag (L2Hit.SUBWEAPON.NON);
				}

				this.setUseItemFlag (L2Hit.USEITEM.NON);

				recoverShield ();
			}
		}

		// External forces. Ground-locked, climbing, gripping and press states discard
		// forceMovePower and fallEnergy, and pickup and scripted states leave them untouched.
		// Every other state adds forceAccl into forceMovePower up to maxForce, at half strength
		// while anchorOn, and not at all while dogooOn.
		switch (sta) {
		case PLAYER_MST.GATE:
		case PLAYER_MST.WEIGHT:
		case PLAYER_MST.STAIRS:
		case PLAYER_MST.GLAP:
		case PLAYER_MST.GLAPWAIT:
		case PLAYER_MST.GLAPSLID:
		case PLAYER_MST.PRESS:
		case PLAYER_MST.LADDER_TOP_WAIT:
		case PLAYER_MST.LADDER:
		case PLAYER_MST.LADDERTOP:
			forceMovePower.x = 0;
			forceMovePower.y = 0;
			fallEnergy = 0;
			break;
		case PLAYER_MST.GETITEM:
		case PLAYER_MST.HANGMAN:
		case PLAYER_MST.ANIME_MODE:
		case PLAYER_MST.UNITY_MODE:
		case PLAYER_MST.GETITEM_J:
			break;
		default:
			if (!dogooOn) {
				float setpower;
				float maxpower;
				if (anchorOn) {
					setpower = forceAccl.x * 0.5f;
					maxpower = maxForce.x * 0.5f;
				} else {
					setpower = forceAccl.x;
					maxpower = maxForce.x;
				}

				// The horizontal force is first spent cancelling opposite motion held in rakka.x.
				// Example with a positive maxpower and setpower 0.5: a rakka.x of -2 becomes -1.5
				// and the force is zeroed, while a rakka.x of -0.3 becomes 0.2 and the force keeps
				// 0.5 - 0.3 = 0.2. The result is then capped at maxpower, and the negative branch
				// mirrors this.
				if (maxpower > 0) {
					forceMovePower.x += setpower;
					if (rakka.x < 0) {
						float tmpPow = rakka.x;
						rakka.x += forceMovePower.x;
						if (rakka.x < 0) {
							forceMovePower.x = 0;
						} else {
							forceMovePower.x += tmpPow;
						}
					}
					if (forceMovePower.x > maxpower) {
						forceMovePower.x = maxpower;
					}
				} else if (maxpower < 0) {
					forceMovePower.x += setpower;
					if (rakka.x > 0) {
						float tmpPow = rakka.x;
						rakka.x += forceMovePower.x;
						if (rakka.x > 0) {
							forceMovePower.x = 0;
						} else {
							forceMovePower.x += tmpPow;
						}
					}
					if (forceMovePower.x < maxpower) {
						forceMovePower.x = maxpower;
					}
				}

				// A dead player ignores forceAccl.y and gets a small fixed downward push of -0.025
				// per frame with the same cap. The push doubles to -0.05 with anchorOn.
				if (sta == PLAYER_MST.DEAD) {
					if (anchorOn) {
						setpower = -0.05f;
						maxpower = -0.05f;
					} else {
						setpower = -0.025f;
						maxpower = -0.025f;
					}
				} else {
					if (anchorOn) {
						setpower = forceAccl.y * 0.5f;
						maxpower = maxForce.y * 0.5f;
					} else {
						setpower = forceAccl.y;
						maxpower = maxForce.y;
					}
				}

				// An upward force in liquids while WALK or DROPDOWN is discarded below 0.5 when
				// anchorOn, so a weak current cannot lift an anchored player. As with the
				// horizontal case, the force then cancels any negative rakka.y before it is
				// capped.
				if (maxpower > 0) {
					forceMovePower.y += setpower;
					switch (sta) {
					case PLAYER_MST.WALK:
					case PLAYER_MST.DROPDOWN:
						switch (nowEnvType) {
						case ENV_MODE.MAGMA:
						case ENV_MODE.WATER:
						case ENV_MODE.P_WATER:
						case ENV_MODE.P_MAGMA:
							if (anchorOn) {
								if (forceMovePower.y < 0.5f) {
									forceMovePower.y = 0;
								}
							}
							break;
						default:
							break;
						}
						break;
					default:
						break;
					}
					if (rakka.y < 0) {
						float tmpPow = rakka.y;
						rakka.y += forceMovePower.y;
						if (rakka.y < 0) {
							forceMovePower.y = 0;
						} else {
							forceMovePower.y += tmpPow;
						}
					}
					if (forceMovePower.y > maxpower) {
						forceMovePower.y = maxpower;
					}
				} else if (maxpower < 0) {
					forceMovePower.y += setpower;
					if (forceMovePower.y < maxpower) {
						forceMovePower.y = maxpower;
					}
				} else if (forceMovePower.y != 0) {
					rakka.y += forceMovePower.y;
					forceMovePower.y = 0;
				}
			} else {
				// Under dogooOn no external force is kept in either axis.
				forceMovePower.x = 0;
				forceMovePower.y = 0;
			}
			break;
		}


		lader_move = false;




		// HP below 1 outside the press death: revival is tried before a death state is chosen.
		// Both revivals are skipped while fullMantraOut is set.
		if (sys.getPlayerHP () < 1 && sta != PLAYER_MST.PRESS) {


			// Amount handed to setPLayerHP by both revivals below.
			int extLifeHLvalue = 32;

			if (!fullMantraOut) {
				// The extra life fires once. extLifeUseFlag is cleared as it fires, so it cannot
				// fire again until the flag is set again.
				if (extLifeUseFlag && extLifeOn) {
					extLifeUseFlag = false;
					sys.setPLayerHP (extLifeHLvalue);


					ptcl_reviveRom.gameObject.SetActive (true);
					ptcl_reviveRom.Play();

					sysMain.seManager.playSE (
						this.gameObject
						, 130);
				}

				short somaMode = 0;

				// The vessel revives only when HP is still below 1 after the extra life, flag 2
				// index 9 is above 2 and the vessel is equipped. It writes 1 back to that flag,
				// which fails the above-2 test on later deaths.
				if (sys.getPlayerHP () < 1 && sys.getFlag (2, 9, ref somaMode) &&	//　不老不死の杯を使用したことがある
					somaMode > 2 &&	//　不老不死の杯を回収している
					sys.isEquipItem ("Vessel")	//　不老不死の杯を袋に入れている
				) {
					somaMode = 1;
					sys.setFlagData (2, 9, somaMode);
					sys.updateUseIcon ();
					sys.setPLayerHP (extLifeHLvalue);


					ptcl_reviveSoma.gameObject.SetActive (true);
					ptcl_reviveSoma.Play();

					sysMain.seManager.playSE (
						this.gameObject
						, 129);
				}
			}

			// If no revival lifted HP, the current state is saved in returnSta for the death
			// physics, the frame rate is reset to 60 and the shield is dropped. The death state is
			// then picked by environment first and by movement state second.
			if (sys.getPlayerHP () < 1 && sta != PLAYER_MST.DEAD) {
				returnSta = sta;
				sys.getL2SystemCore ().setGameFps (60);
				pani.setShieldMode (0);
				shield_on = false;

				switch (nowEnvType) {
				case ENV_MODE.WATER:
				case ENV_MODE.P_WATER:
				case ENV_MODE.ZERO_G:
					sta = PLAYER_MST.DEAD;
					if (look_type == LOOK_MODE.LEFT) {
						pani.setAnime (PLAYERANIME.dead_water, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DEAD);
					} else {
						pani.setAnime (PLAYERANIME.dead_water, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DEAD);
					}
					// rakka.y takes the vertical distance moved since the frame began, so the body
					// keeps its current rise or fall as the DEAD state's starting speed.
					rakka.y = (floatPosBuffer.y - prePlayerPos.y);
					break;
				case ENV_MODE.MAGMA:		//　溶岩
				case ENV_MODE.P_MAGMA:		//　溶岩
					sta = PLAYER_MST.DEAD;
					if (look_type == LOOK_MODE.LEFT) {
						pani.setAnime (PLAYERANIME.dead_magma, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DEAD);
					} else {
						pani.setAnime (PLAYERANIME.dead_magma, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DEAD);
					}

					rakka.y = (floatPosBuffer.y - prePlayerPos.y);


					break;



				// Dying on a barrier floor freezes every animation part, locks the animation and
				// cancels the main attack and any sub-attack. BARRIER_DEAD then runs its own
				// fade-out.
				case ENV_MODE.BARRIAR:		//　バリア床
					sta = PLAYER_MST.BARRIER_DEAD;
					this.pani.puaseAnime (true, true, true, true);
					pani.lockAnime (true);
					this.setAttackFlag (L2Hit.MAINWEAPON.NON);
					if (isSubAttack ()) {
						setSubAttackFlag (L2Hit.SUBWEAPON.NON);
					}
					break;
				default:
					switch (sta) {
					case PLAYER_MST.WALK:
					case PLAYER_MST.DROPDOWN:
					case PLAYER_MST.STAIRS:
					case PLAYER_MST.SLIP:
						sta = PLAYER_MST.DEAD;
						if (look_type == LOOK_MODE.LEFT) {
							pani.setAnime (PLAYERANIME.dead, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DEAD);
						} else {
							pani.setAnime (PLAYERANIME.dead, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DEAD);
						}
						break;
					case PLAYER_MST.HANGMAN:
						sta = PLAYER_MST.DEAD;
						if (look_type == LOOK_MODE.LEFT) {
							pani.setAnime (PLAYERANIME.dead_water, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DEAD);
						} else {
							pani.setAnime (PLAYERANIME.dead_water, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true,  true, PLAYER_ANIMETION_LEVEL.DEAD);
						}
						break;
					default:
						// In any other state the player becomes DEAD only if no view contains the
						// position. Otherwise sta is left as it is, and the HP check runs again on
						// the next frame.
						if (sysMain.getCurrentViewFromPosition (floatPosBuffer.x, floatPosBuffer.y) == null) {
							sta = PLAYER_MST.DEAD;
						}
						break;
					}
					break;
				}

				// The animation is locked only for DEAD; barrier death locks its own animation in
				// its branch above.
				if (sta == PLAYER_MST.DEAD) {
					pani.lockAnime (true);
				}


			}
		} else if (sys.getPlayerHP () > 0) {
			//　水中の泡
			switch (nowEnvType) {
			case ENV_MODE.WATER:
			case ENV_MODE.P_WATER:
				if (!this.surfaceCheck) {
					// Underwater bubbles spawn at random. 1000 times Random.value is rounded to a
					// whole number from 0 to 1000 and taken modulo 100, and only the remainders 5,
					// 52 and 87 spawn a bubble, roughly 3 frames in 100. No bubbles spawn while
					// surfaceCheck is set.
					switch (UnityEngine.Mathf.RoundToInt (1000f * UnityEngine.Random.value) % 100) {
					case 5:
					case 52:
					case 87:
						Vector3 tp4 = floatPosBuffer;

						// The bubble starts 9 above the position when squatting and 16 otherwise,
						// 4 toward the facing side, or 0.2 further in z when facing neither way.
						if (pani.getSQW ()) {
							tp4.y += 9;
						} else {
							tp4.y += 16;
						}


						switch (this.look_type) {
						case LOOK_MODE.LEFT:
							tp4.x -= 4;
							break;
						case LOOK_MODE.RIGHT:
							tp4.x += 4;
							break;
						default:
							tp4.z += 0.2f;
							break;
						}
						WaterBubbleEffectScript we = (Instantiate (bubbleEfx, tp4, Quaternion.identity) as GameObject).GetComponent<WaterBubbleEffectScript> ();
						we.initTask ();
						break;
					}
				}
				break;
			case ENV_MODE.P_MAGMA:
				break;
			case ENV_MODE.MAGMA:
				break;
			case ENV_MODE.DEATH_BEAM:
				break;
			}
		}


		// Main state dispatch. Each case reads input and collision, updates rakka, tempPPos and
		// floatPosBuffer, and may change sta. A newly set state is handled by its own case from
		// the next frame.
		switch (sta) {
		case PLAYER_MST.PRESS:

			// プレスダメージ演出
			{
				sys.addActionEvent (L2Base.PLAYERACTION.death);
				// On the first press frame only, the background music is turned down, a music
				// track starts and the animation stops. pressDeathCounter then counts frames for
				// the rest of the sequence.
				if (pressDeathCounter == 0) {
					sysMain.musicManager.setBaseBGMVolume (0, 60);
					sysMain.musicManager.fadeInMusic (53, 1, 1f);
					pani.stopAnime (true, true, true);
				}


				setSQRHeight (pani.getSQW ());
				pressDeathCounter++;
				float wk;
				Vector3 changePPos;

				// 左右のプレス
				wk = floatPosBuffer.x;
				if (leftPress != null) {
					changePPos = leftPress.getMoveVect();

					if (changePPos.x > 0) {
						// Each press squeezes localScale by its inward movement relative to the
						// player's full size. Example: playerHalf.x of 8 gives a width of 16, so a
						// left press moving +4 lowers presssize.x by 0.25, from 1 to 0.75. The
						// scale never drops below 0.1, and presses moving outward change nothing.
						var a = presssize.x - (changePPos.x / (playerHalf.x * 2));
						if (a > 0.1f) {
							presssize.x = a;
						} else {
							presssize.x = 0.1f;
						}
					}
				}

				if (rightPress != null) {
					changePPos = rightPress.getMoveVect();

					if (changePPos.x < 0) {
						var a = presssize.x + (changePPos.x / (playerHalf.x * 2));
						if (a > 0.1f) {
							presssize.x = a;
						} else {
							presssize.x = 0.1f;
						}
					}

				}

				// The scale may not grow back. When this frame's size exceeds last frame's, it is
				// replaced by last frame's size plus the last recorded change presssize_def, still
				// floored at 0.1; otherwise the change is recorded. Example: after a step from 1
				// to 0.75, a rise to 0.8 becomes 0.75 - 0.25 = 0.5.
				if (presssize.x > presssize_bk.x) {
					presssize.x = presssize_bk.x + presssize_def.x;
					if (presssize.x < 0.1f) {
						presssize.x = 0.1f;
					}


					floatPosBuffer.x = wk;
				} else {
					presssize_def.x = presssize.x - presssize_bk.x;
				}

				presssize_bk.x = presssize.x;



				// 上下のプレス
				wk = floatPosBuffer.y;
				if (roofPress != null) {
					changePPos = roofPress.getMoveVect();

					if (changePPos.y < 0) {
						var a = presssize.y + (changePPos.y / (playerHalf.y * 2));
						if (a > 0.1f) {
							presssize.y = a;
						} else {
							presssize.y = 0.1f;
						}
					}
				}
				if (floorPress != null) {
					changePPos = floorPress.getMoveVect();

					if (changePPos.y > 0) {
						var a = presssize.y - (changePPos.y / (playerHalf.y * 2));
						if (a > 0.1f) {
							presssize.y = a;
						} else {
							presssize.y = 0.1f;
						}
					}
				}

				if (presssize.y > presssize_bk.y) {
					presssize.y = presssize_bk.y + presssize_def.y;
					if (presssize.y < 0.1f) {
						presssize.y = 0.1f;
					}

					floatPosBuffer.y = wk;
				} else {
					presssize_def.y = presssize.y - presssize_bk.y;
				}
				presssize_bk.y = presssize.y;

				// z is fixed at 1, so only width and height are squashed.
				presssize.z = 1;

				this.gameObject.transform.localScale = presssize;
			}


			// At frame 100 the sprite is hidden. From frame 180 on, the fairy, cameras and music
			// are released, the frame rate is reset, fullMantraOut and two system flags are
			// cleared, and the game over is raised.
			switch (pressDeathCounter) {
			case 100:
				pani.hide (true);
				actionHide = true;
				break;
			default:
				if (pressDeathCounter >= 180) {

					sys.getL2SystemCore ().releaseFairy (true);
					sys.getL2SystemCore ().ScrollSystem.setAllCameraOff ();
					base.transform.SetParent (sys.getL2SystemCore ().transform);

					sysMain.musicManager.resetAllBGMPosition ();
					sys.getL2SystemCore ().setGameFps (60);
					fullMantraOut = false;
					sys.delSysFlag (L2Base.SYSTEMFLAG.DUMMYINPUT);
					sys.delSysFlag (L2Base.SYSTEMFLAG.DRAMATEJI);

					sys.putGameOver ();
				}
				break;
			}
		
			break;
		// SLIDE applies gravity to rakka.y with a floor of -JUURYOKU_MAX. fallEnergy is reset
		// before fallEnergyAction runs each frame.
		case PLAYER_MST.SLIDE:
			sys.addActionEvent (L2Base.PLAYERACTION.jumdown);
			sys.addActionEvent (L2Base.PLAYERACTION.fly);

			fallEnergy = 0;

			fallEnergyAction ();
			rakka.y -= gravity * JUURYOKU_KEI;
			if (rakka.y < -JUURYOKU_MAX) {
				rakka.y = -JUURYOKU_MAX;
			}

			slideCounter++;

			{
				float wk;
				float wk2;
				// The slide direction is the surface normal's angle turned a quarter turn:
				// clockwise on a LEFT slope and counterclockwise on a RIGHT one. Example: a normal
				// of (0,1) has an angle of pi/2, which becomes 0 on a LEFT slope, pointing along
				// +x.
				float rad = Mathf.Atan2 (move_normal.y, move_normal.x);
				switch (slopeType) {
				case SLOPE_TYPE.LEFT:
					wk = Mathf.PI * 0.5f;
					rad -= wk;
					break;
				case SLOPE_TYPE.RIGHT:
					wk = Mathf.PI * 0.5f;
					rad += wk;
					break;
				}
				totalJump = rakka.y * waterflag;
				wk2 = Mathf.Sin (rad);


				// If the turned direction points upward (positive sine), only vertical motion is
				// applied. Otherwise the size of the fall speed is spread along the direction, x
				// by cosine and y by sine, plus any external force.
				if (wk2 > 0) {
					tempPPos.y += totalJump + forceMovePower.y;
				} else {
					float wkjp = Math.Abs (totalJump);
					tempPPos.x += wkjp * Mathf.Cos (rad) + forceMovePower.x;
					tempPPos.y += wkjp * wk2 + forceMovePower.y;
				}

				totalJump = tempPPos.y - floatPosBuffer.y;
				floatPosBuffer = tempPPos;


				// totalJump is reused as this frame's actual vertical displacement. A non-negative
				// value starts a JUMP, with UP2 above 1 and TOP otherwise, and a floor hit turns
				// the slide into a slip. A zero normal means the slope is gone: the player drops
				// with 75 percent of this frame's horizontal movement and all of its vertical
				// movement. An UP slope also becomes a slip.
				if (totalJump >= 0) {
					sta = PLAYER_MST.JUMP;
					sys.addActionEvent (L2Base.PLAYERACTION.jumpup);
					if (totalJump > 1) {
						jump_anime = JUMP_ANIME.UP2;
					} else {
						jump_anime = JUMP_ANIME.TOP;
					}
					inAirAnimation ();
				} else if (hitCheckBottomFry (out bottomHit)) {
					setToSlipAction (ref tempPPos);
				} else if (move_normal.x == 0.0f && move_normal.y == 0.0f) { //　斜面がない
					sta = PLAYER_MST.DOWN;
					rakka.x = (floatPosBuffer.x - prePlayerPos.x) * 0.75f;
					rakka.y = (floatPosBuffer.y - prePlayerPos.y);
				} else if (slopeType == SLOPE_TYPE.UP) {
					setToSlipAction (ref tempPPos);
				}
			}
			break;
		// DOWN is a free fall with gravity and a clamp, and waterflag scales rakka.y before any
		// external vertical force is added. Example: rakka.y of -2, waterflag of 0.5 and a force
		// of 0.1 give -0.9 this frame.
		case PLAYER_MST.DOWN:
			sys.addActionEvent (L2Base.PLAYERACTION.jumdown);
			sys.addActionEvent (L2Base.PLAYERACTION.fly);

			fallEnergyAction ();
			rakka.y -= gravity * JUURYOKU_KEI;
			if (rakka.y < -JUURYOKU_MAX) {
				rakka.y = -JUURYOKU_MAX;
			}

			totalJump = rakka.y * waterflag + forceMovePower.y;



			tempPPos.y += totalJump;
			floatPosBuffer = tempPPos;

			// Any liquid or zero-gravity environment turns the fall into JUMP, where the swimming
			// controls are handled.
			switch (nowEnvType) {
			case ENV_MODE.WATER:
			case ENV_MODE.MAGMA:
			case ENV_MODE.P_WATER:
			case ENV_MODE.P_MAGMA:
			case ENV_MODE.ZERO_G:		//　無重力
				sta = PLAYER_MST.JUMP;
				move_type = MOVE_MODE.STOP;
				break;
			}


			// A non-negative displacement, for example from an upward force, also becomes JUMP. On
			// a downward frame, the air animation is only refreshed when the feet touch.
			if (totalJump >= 0) {
				sta = PLAYER_MST.JUMP;
				move_type = MOVE_MODE.STOP;

				if (totalJump > 1) {
					jump_anime = JUMP_ANIME.UP2;
				} else {
					jump_anime = JUMP_ANIME.TOP;
				}
				inAirAnimation ();

			} else {
				if (hitCheckBottomFry (out bottomHit)) {
					inAirAnimation ();
				}


			}


			// Grabbing a ladder in mid-fall needs up held, no attack in progress and a ladder
			// found by checkLadderFry. Velocity is zeroed, and ladderwhip marks the climb as
			// active, so the LADDER case skips checkKeyActions.
			if (!isMainAttack () && !isSubAttack () &&
			    sys.getL2Keys (L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL) &&
			    checkLadderFry ()) {
				tempPPos = floatPosBuffer;
				rakka.x = 0;
				rakka.y = 0;
				sysMain.seManager.playSE (
					this.gameObject
					, 169,
					0.8f, 1.2f);
				pani.setAnime (PLAYERANIME.updown, VECTOR_TYPE.non, 0, true, Vector3.zero, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
				sta = NewPlayer.PLAYER_MST.LADDER;
				ladderwhip = true;


			} else {

				checkKeyActions (false);

			}
			break;

		// EVENTWAIT only records a use request. Pressing use stores the equipped item in
		// itemuseflag and sets nowitemusing, and the next frame clears nowitemusing again, so it
		// stays true for a single frame.
		case PLAYER_MST.EVENTWAIT:
			if (nowitemusing) {
				nowitemusing = false;
			} else {
				if (sys.getL2Keys (L2Base.L2KEYS.use, L2Base.KEYSTATE.DOWN)) {
					L2Hit.USEITEM ui = sys.getUseItem ();
					switch (ui) {
					case L2Hit.USEITEM.NON:
						nowitemusing = false;
						itemuseflag = L2Hit.USEITEM.NON;
						break;
					case L2Hit.USEITEM.USE_SCANA:
						itemuseflag = ui;
						break;
					case L2Hit.USEITEM.USE_DJED:
						itemuseflag = ui;
						break;
					default:
						itemuseflag = ui;
						break;
					}
					if (itemuseflag != L2Hit.USEITEM.NON) {
						nowitemusing = true;
					}
				}
			}


			break;




		// Item pickup follows the pickup animation. During a start clip, the held item is shown
		// only on frames with an action flag, and the item dialog opens once, guarded by
		// needDialogueOpen. The end clip hides the item, and any other clip means pickup is over,
		// so the shield is restored and sta returns to returnSta.
		case PLAYER_MST.GETITEM:
		case PLAYER_MST.GETITEM_J:
			{
				switch (pani.getNowAnime ()) {
				case PLAYERANIME.getItemStartL:
				case PLAYERANIME.getItemStartJ:

					if (pani.getAnimeActionFlag () != 0) {
						itemRenderObj.SetActive (true);
						traceItemSubPosition ();	
						if (needDialogueOpen) {
							sys.setItemDialogCallBack (null);
							sys.setItemDialogOption (getItemName);
							if (chipDialogue) {
								sys.setItemDialogOption (dialogueChipId);
							}
							sys.updateUseIcon ();
							sys.openItemDialog ();
							needDialogueOpen = false;
						}
					} else {
						itemRenderObj.SetActive (false);
					}
					break;
				case PLAYERANIME.getItemEndL:
					itemRenderObj.SetActive (false);
					break;
				default:
					recoverShield ();
					sta = returnSta;
					break;
				}

				if (sta == PLAYER_MST.GETITEM_J) {
					sys.addActionEvent (L2Base.PLAYERACTION.fly);
				}
			}
			break;

		// HANGMAN: moveHa is 1 for right, 2 for left and 0 for neither. A change of direction
		// costs 5 of totalHangPower and restarts the struggle animation, and holding the same
		// direction costs 1 per frame. Releasing both keys resets preHangDir, so the next press
		// counts as a change. Example from 20: press right (15), hold 3 frames (12), then switch
		// to left (7).
		case PLAYER_MST.HANGMAN:
			int moveHa = 0;

			if (sys.getL2Keys (L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL)) {
				moveHa = 1;
				look_type = LOOK_MODE.RIGHT;
			} else if (sys.getL2Keys (L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL)) {
				moveHa = 2;
				look_type = LOOK_MODE.LEFT;
			} else {
				preHangDir = 0;
			}

			if (moveHa != preHangDir) {
				preHangDir = moveHa;
				totalHangPower = totalHangPower -5;
				if (look_type == LOOK_MODE.LEFT) {
					pani.setAnime (PLAYERANIME.swimStreamUD, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.ATTACK);
				} else {
					pani.setAnime (PLAYERANIME.swimStreamUD, VECTOR_TYPE.RIGHT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.ATTACK);
				}
			} else {
				if (moveHa != 0) {
					totalHangPower--;
				}
			}

			// Once totalHangPower drops below 1, the player is ordered to wait. Until then, 0.15
			// of damage builds up each frame and whole points are written. Example: after 7 frames
			// the buffer holds 1.05, which rounds to 1, so -1 is applied and 0.05 carries over.
			if (totalHangPower < 1) {
				setActionOder (L2Base.PLAYERACTIONODER.wait);
			} else {
				hangDmg += 0.15f;
				if (hangDmg >= 1) {
					var hangDmgInt = Mathf.RoundToInt (hangDmg);
					hangDmg -= hangDmgInt;
					sys.setPLayerHP (-hangDmgInt);
				}
			}
			break;
		// ANIME_MODE reports the end of its animation. When aoGrCheck is set, gravity keeps
		// working, so a scripted pose started in the air falls until the floor check hits.
		case PLAYER_MST.ANIME_MODE:
			if (pani.checkAnimeEndFlg ()) {
				animeModeEndFlag = true;
			}
			//　空中にいたら落ちる
			if (aoGrCheck) {
				if (hitCheckBottomEx (out bottomHit)) {
					rakka.y = 0;
				} else {
					rakka.y -= gravity * JUURYOKU_KEI;
					if (rakka.y < -JUURYOKU_MAX) {
						rakka.y = -JUURYOKU_MAX;
					}
					totalJump = rakka.y * waterflag;
					floatPosBuffer.y += totalJump;
				}
			}

			break;
		case PLAYER_MST.UNITY_MODE:
			break;
		case PLAYER_MST.WALK:
		case PLAYER_MST.DROPDOWN:
		case PLAYER_MST.SLIP:
			// specialStageMode 2 has its own ground jump. rakka.x starts from icepow, left or
			// right input adds currentWalkSpd toward that side with a cap of currentWalkSpd, and
			// the jump height is 1.7 times JUMP_POW with dubleJumpFlag cleared.
			if (specialStageMode == 2) {
				if (sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.DOWN) && !isMainAttack () &&
					isSQWEnd () && !usingAnimeActive
				   ) {
					rakka.x = icepow;

					float moveType;
					if (sys.getL2Keys (L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL)) {
						moveType = 1;
					} else if (sys.getL2Keys (L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL)) {
						moveType = -1;
					} else {
						moveType = 0;
					}

					if (moveType == 0) {
						if (rakka.x < 0) {
							move_type = MOVE_MODE.LEFT;
						} else if (rakka.x > 0) {
							move_type = MOVE_MODE.RIGHT;
						} else {
							move_type = MOVE_MODE.STOP;
						}
					} else if (moveType > 0) {
						move_type = MOVE_MODE.RIGHT;
						look_type = LOOK_MODE.RIGHT;
						rakka.x += currentWalkSpd;

						if (rakka.x > currentWalkSpd) {
							rakka.x = currentWalkSpd;
						}
					} else {
						move_type = MOVE_MODE.LEFT;
						look_type = LOOK_MODE.RIGHT;
						rakka.x -= currentWalkSpd;
						if (rakka.x < -currentWalkSpd) {
							rakka.x = -currentWalkSpd;
						}
					}


					rakka.y = JUMP_POW * 1.7f;

					dubleJumpFlag = false;


					ptcl_jump.gameObject.SetActive (true);
					ptcl_jump.transform.localRotation = qtrn_jump;
					ptcl_jump.Play();

					nextjump = true;	//　1フレーム先にジャンプ

					jumpup = true;
					jump_type = JUMP_MODE.UP;
					int seNum = 174;

					jump_anime = JUMP_ANIME.START;

					inAirAnimation ();

					sysMain.seManager.playSE (
						this.gameObject
						, seNum);

				} else {
					checkKeyActions (true);
				}
			} else {
				if (sta != PLAYER_MST.SLIP) {
					// DROPDOWN waits dropDownFrame frames before it lands in WALK with the landing
					// pose. The shield display is then reapplied from the current sub-weapon, or
					// dropped if that is not a shield.
					if (sta == PLAYER_MST.DROPDOWN) {
						dropdownCounter++;
						if (dropdownCounter > dropDownFrame) {
							dropdownCounter = 0;
							if (look_type == LOOK_MODE.LEFT) {
								pani.setAnime (PLAYERANIME.jumpEnd, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
							} else {
								pani.setAnime (PLAYERANIME.jumpEnd, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
							}
							sta = PLAYER_MST.WALK;
							//	スライドダウン後にシールド復活するように
							if (shield_on) {
								switch (sys.getSubWeapon ()) {
								case L2Hit.SUBWEAPON.SUB_SHIELD1:
									pani.setShieldMode (1);
									break;
								case L2Hit.SUBWEAPON.SUB_SHIELD2:
									pani.setShieldMode (2);
									break;
								case L2Hit.SUBWEAPON.SUB_SHIELD3:
									pani.setShieldMode (3);
									break;
								default:
									shield_on = false;
									pani.setShieldMode (0);
									break;
								}

							}

						}
					} else {
						// A ground jump needs a fresh jump press, no item animation, no main
						// attack, a finished squat transition and slipForceVect.x exactly 0.
						if (sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.DOWN) && !usingAnimeActive && !isMainAttack () && isSQWEnd () && slipForceVect.x == 0) {

							// With dashMode 0 this is a full jump: horizontal speed comes from
							// icepow and input, the height is JUMP_POW (90 percent under dogooOn),
							// and a double jump stays available. While dashing, the jump is 70
							// percent as high (0.7 x 0.9 = 0.63 of JUMP_POW under dogooOn), keeps
							// the current rakka.x and allows no double jump.
							if (dashMode == 0) {
								rakka.x = icepow;

								float moveType;
								if (sys.getL2Keys (L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL)) {
									moveType = 1;
								} else if (sys.getL2Keys (L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL)) {
									moveType = -1;
								} else {
									moveType = 0;
								}

								if (moveType == 0) {
									move_type = MOVE_MODE.STOP;
									if (rakka.x < 0) {
										move_type = MOVE_MODE.LEFT;
									} else if (rakka.x > 0) {
										move_type = MOVE_MODE.RIGHT;
									} else {
										move_type = MOVE_MODE.STOP;
									}
								} else if (moveType > 0) {
									move_type = MOVE_MODE.RIGHT;
									look_type = LOOK_MODE.RIGHT;
									rakka.x += currentWalkSpd;

									if (rakka.x > currentWalkSpd) {
										rakka.x = currentWalkSpd;
									}
								} else {
									move_type = MOVE_MODE.LEFT;
									look_type = LOOK_MODE.LEFT;
									rakka.x -= currentWalkSpd;
									if (rakka.x < -currentWalkSpd) {
										rakka.x = -currentWalkSpd;
									}
								}

								if (dogooOn) {
									rakka.y = JUMP_POW * 0.9f;
								} else {
									rakka.y = JUMP_POW;
								}
								dubleJumpFlag = true;

								switch (nowEnvType) {
								case ENV_MODE.MAGMA:		//　溶岩
								case ENV_MODE.P_MAGMA:		//　溶岩
									break;
								case ENV_MODE.WATER:
								case ENV_MODE.P_WATER:
									break;
								case ENV_MODE.ZERO_G:			//　無重力
									break;
								default:
									// For the full jump, ordinary ground plays the jump dust,
									// while ice and snow play nothing. The dash jump below plays
									// dust on ice and a snow puff with a sound on snow.
									switch (footCon) {
									case FOOT_CONDITION.ICE:
										break;
									case FOOT_CONDITION.SNOW:
										break;
									default:
										ptcl_jump.gameObject.SetActive (true);
										ptcl_jump.transform.localRotation = qtrn_jump;
										ptcl_jump.Play();
										break;
									}


									break;
								}

							} else {
								if (dogooOn) {
									rakka.y = JUMP_POW * 0.7f * 0.9f;
								} else {
									rakka.y = JUMP_POW * 0.7f;
								}
								dubleJumpFlag = false;

								switch (nowEnvType) {
								case ENV_MODE.MAGMA:		//　溶岩
								case ENV_MODE.P_MAGMA:		//　溶岩
									break;
								case ENV_MODE.WATER:
								case ENV_MODE.P_WATER:
									break;
								case ENV_MODE.ZERO_G:			//　無重力
									break;
								default:
									switch (footCon) {
									case FOOT_CONDITION.ICE:
										ptcl_jump.gameObject.SetActive(true);
										ptcl_jump.transform.localRotation = qtrn_jump;
										ptcl_jump.Play();

										break;
									case FOOT_CONDITION.SNOW:
										sysMain.seManager.playSERandomPitch (
											this.gameObject
											, 171,
											0.7f, 0.8f, 1.2f);

										ptcl_snow.gameObject.SetActive (true);
										ptcl_snow.transform.localRotation = qtrn_snow;
										ptcl_snow.Play();
										break;
									default:
										ptcl_jump.gameObject.SetActive (true);
										ptcl_jump.transform.localRotation = qtrn_jump;
										ptcl_jump.Play();
										break;
									}
									break;
								}
							}

							nextjump = true;	//　1フレーム先にジャンプ

							jumpup = true;
							jump_type = JUMP_MODE.UP;

							// Jump sound: 3 at normal pitch by default and 74 in liquids, with
							// pitch 0.8 in magma. In zero gravity seNum is -1, which skips playSE.
							int seNum = 3;
							float seWave = 1;

							switch (nowEnvType) {
							case ENV_MODE.WATER:
							case ENV_MODE.P_WATER:
								jump_anime = JUMP_ANIME.START;
								seNum = 74;
								break;
							case ENV_MODE.MAGMA:		//　溶岩
							case ENV_MODE.P_MAGMA:		//　溶岩
								jump_anime = JUMP_ANIME.START;

								seNum = 74;
								seWave = 0.8f;
								break;
							case ENV_MODE.ZERO_G:			//　無重力
								jump_anime = JUMP_ANIME.START;
								// SE無し
								seNum = -1;
								break;
							default:
								jump_anime = JUMP_ANIME.START;
								break;
							}

							inAirAnimation ();

							if (seNum >= 0) {
								sysMain.seManager.playSE (
									this.gameObject
									, seNum, 1f, seWave);
							}
							// This break leaves the whole state switch, so the ground check below
							// is skipped on the frame of the jump.
							break;
						}
					}
				}

				//　接地判定

				if (hitCheckBottomEx (out bottomHit)) {
					// On the floor, rakka.y is cleared and totalJump is reused as vertical input:
					// 1 for up, -1 for down and 0 for neither.
					rakka.y = 0;


					if (sys.getL2Keys (L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL)) {
						totalJump = 1;
					} else if (sys.getL2Keys (L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL)) {
						totalJump = -1;
					} else {
						totalJump = 0;
					}


					if (sta == PLAYER_MST.SLIP) {
						//床接触中

						if (pani.getNowAnime () == L2Base.Charcter.PLAYERANIME.slipDown) {
							// dropdownCounter counts frames spent in the slipDown pose. The stop
							// check below waits for it to pass 30 unless another pose is playing.
							dropdownCounter++;
						}


						// Friction while slipping. Ice and snow shrink icepow by their ratio each
						// frame and copy it to rakka.x, and other floors remove 10 percent of
						// rakka.x. Example: an icepow of 2 with an ice_ratio of 0.05 becomes 1.9,
						// then 1.805.
						switch (footCon) {
						case NewPlayer.FOOT_CONDITION.ICE:
							if (icepow != 0) {
								icepow += -icepow * ice_ratio;
								rakka.x = icepow;
							}
							break;
						case NewPlayer.FOOT_CONDITION.SNOW:
							if (icepow != 0) {
								icepow += -icepow * snow_ratio;
								rakka.x = icepow;
							}
							break;

						default:
							rakka.x -= 0.1f * rakka.x;
							break;
						}
						// The slip ends once rakka.x is within 0.05 of zero. With down held the
						// player squats, a finished squat stands with the landing pose, and
						// otherwise the squat wait plays. A dash is ended with the shield
						// restored, and the state returns to WALK.
						if (L2Base.L2Math.about (rakka.x, 0, 0.05f)) {	// 滑るのが終了したら

							if (pani.getNowAnime () != L2Base.Charcter.PLAYERANIME.slipDown || dropdownCounter > 30) {

								if (totalJump < 0) {
									pani.setSQW (true);
									if (look_type == LOOK_MODE.LEFT) {
										pani.setAnime (PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									} else {
										pani.setAnime (PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									}
								} else if (isSQWEnd ()) {
									pani.setSQW (false);
									if (look_type == LOOK_MODE.LEFT) {
										pani.setAnime (PLAYERANIME.jumpEnd, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									} else {
										pani.setAnime (PLAYERANIME.jumpEnd, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									}
								} else {
									if (look_type == LOOK_MODE.LEFT) {
										pani.setAnime (PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									} else {
										pani.setAnime (PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									}
								}

								if (dashMode != 0) {
									recoverShield ();
									dashMode = 0;
								}

								sta = PLAYER_MST.WALK;
							}
						} else {
							if (pani.getSQW ()) {
							} else {	// 滑り中で最低値を下回ったら滑りモーション
								// While the player is still sliding but slower than walking speed,
								// the slipDown pose is shown with the animation block level reset
								// first.
								if (Mathf.Abs (rakka.x) < currentWalkSpd) {
									pani.setBlock (PLAYER_ANIMETION_LEVEL.NON);
									if (look_type == LOOK_MODE.LEFT) {
										pani.setAnime (PLAYERANIME.slipDown, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									} else {
										pani.setAnime (PLAYERANIME.slipDown, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									}
									dropdownCounter = 0;
								}
							}
						}

					} else if (sta == PLAYER_MST.WALK) {
						// While dashing on the ground, the dash sound and turn smoke play once, on
						// the first frame rakka.x passes currentWalkSpd in the dash direction:
						// positive for dashMode 1 and negative otherwise.
						if (dashMode != 0) {
							if (dashSeStart) {
								switch (dashMode) {
								case 1:
									if (rakka.x > currentWalkSpd) {

										sysMain.seManager.playSE (
											this.gameObject
											, 280);
										this.setTurnSmoke ();
										dashSeStart = false;
									}
									break;
								default:
									if (rakka.x < -currentWalkSpd) {
										sysMain.seManager.playSE (
											this.gameObject
											, 280);
										this.setTurnSmoke ();
										dashSeStart = false;
									}
									break;
								}
							}
						} else {
							//梯子・階段を検出
							totalJump *= LADDERSPEED;
							// Vertical input is scaled by LADDERSPEED and tried against ladders
							// first, then stairs. Up with neither only sets lookUp; down with
							// neither, or while attacking, squats. ladder_stoper, set when a climb
							// down ends on the floor, blocks grabbing the ladder again until
							// vertical input is released, which clears it along with the squat.
							if (totalJump > 0) {
								if (!ladder_stoper) {
									if (!isMainAttack() && !isSubAttack()) {
										if (checkLadder (MOVE_MODE.UP)) {
											tempPPos = floatPosBuffer;
											tempPPos.y += totalJump;
											floatPosBuffer = tempPPos;
											// Climbing up begins with an immediate step of
											// totalJump, so the first frame already leaves the
											// floor.
											pani.setAnime (PLAYERANIME.updown, VECTOR_TYPE.non, 0, true, bottomHit.normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
											sta = PLAYER_MST.LADDER;
											ladderwhip = true;
										} else if (checkStairsmain (MOVE_MODE.UP)) {
											sta = PLAYER_MST.STAIRS;
											// Stairs use z of 3, and leaving the stairs puts z
											// back to 0.
											floatPosBuffer.z = 3;
										} else {
											lookUp = true;
										}
									}
								}
							} else if (totalJump < 0) {
								if (!ladder_stoper) {
									if (!isMainAttack () && !isSubAttack ()) {
										if (checkLadder (MOVE_MODE.DOWN)) {
											pani.setAnime (PLAYERANIME.updown, VECTOR_TYPE.non, 0, true, bottomHit.normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
											sta = PLAYER_MST.LADDER;
											ladderwhip = true;
											// This break leaves the whole state switch, so the
											// idle animation and checkKeyActions do not run on the
											// frame a downward climb begins.
											break;
										} else if (checkStairsmain (MOVE_MODE.DOWN)) {
											sta = PLAYER_MST.STAIRS;
											floatPosBuffer.z = 3;
										} else {
											pani.setSQW (true);
										}
									} else {
										pani.setSQW (true);
									}
								} else {
									pani.setSQW (true);
								}

							} else {
								ladder_stoper = false;
								pani.setSQW(false);
							}

							//　左右入力が無く、攻撃もしていないときは待機
							if (!sys.getL2Keys (L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL)
							    && !sys.getL2Keys (L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL)
								&& !lader_move && !isMainAttack () && !isSubAttack () && !isTurn ()) {

								// With no horizontal input and no ladder move, attack or turn, the
								// idle pose is settled. While squatting, a moving squat becomes
								// squat wait, and a wait or landing pose becomes squat start.
								// Standing, a walk becomes turnWait, and any other pose becomes
								// wait unless the landing pose is playing or lookUp is set.
								if (pani.getSQW ()) {
									switch (pani.getNowLegAnime ()) {
									case L2Base.Charcter.PLAYERANIME.squatTurn:
									case L2Base.Charcter.PLAYERANIME.squatWait:
										break;
									case L2Base.Charcter.PLAYERANIME.squatWalk:
									case L2Base.Charcter.PLAYERANIME.squatStart:
										if (look_type == LOOK_MODE.LEFT) {
											pani.setAnime (PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 1, true, bottomHit.normal, true, true, false, PLAYER_ANIMETION_LEVEL.NON);
										} else {
											pani.setAnime (PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 1, true, bottomHit.normal, true, true, false, PLAYER_ANIMETION_LEVEL.NON);
										}

										break;
									default:

										if (pani.getNowAnime () == L2Base.Charcter.PLAYERANIME.wait ||
										    pani.getNowAnime () == L2Base.Charcter.PLAYERANIME.jumpEnd) {
											if (look_type == LOOK_MODE.LEFT) {
												pani.setAnime (PLAYERANIME.squatStart, VECTOR_TYPE.LEFT, 1, true, bottomHit.normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
											} else {
												pani.setAnime (PLAYERANIME.squatStart, VECTOR_TYPE.RIGHT, 1, true, bottomHit.normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
											}
										}
										break;
									}
								} else if (!usingAnimeActive) {
									if (pani.getNowAnime () == L2Base.Charcter.PLAYERANIME.walk) {
										if (look_type == LOOK_MODE.LEFT) {
											pani.setAnime (PLAYERANIME.turnWait, VECTOR_TYPE.LEFT, 1, true, bottomHit.normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
										} else {
											pani.setAnime (PLAYERANIME.turnWait, VECTOR_TYPE.RIGHT, 1, true, bottomHit.normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
										}
									} else if (pani.getNowAnime () != L2Base.Charcter.PLAYERANIME.jumpEnd && !lookUp) {
										if (look_type == LOOK_MODE.LEFT) {
											pani.setAnime (PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, bottomHit.normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
										} else {
											pani.setAnime (PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, bottomHit.normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
										}
									}

								}

							}

							//　地上にいて、歩行状態の場合
							if (sta == PLAYER_MST.WALK) {
								// The walking key handling runs only if the player is still in
								// WALK after the ladder and stairs checks.
								checkKeyActions (true);
							}
						}

					}

				} else {
					//当たってないのでモードをかえる
					dropdownCounter = 0;
					// Walking off an edge: with an upward external force the player becomes JUMP
					// at the top of the arc, and otherwise DOWN with no vertical speed. The
					// horizontal carry is 65 percent of rakka.x while dashing, 65 percent of
					// icepow when it is at least walking speed and snow shoes are off, and none
					// otherwise. Example: an icepow of 3 gives a rakka.x of 1.95.
					switch (sta) {
					case PLAYER_MST.SLIDE:
						rakka.y = 0;
						setSlideAnimation ();
						break;
					default:
						if (forceMovePower.y > 0) {
							rakka.y = 0;
							sta = PLAYER_MST.JUMP;
							jump_anime = JUMP_ANIME.TOP;
							inAirAnimation ();
						} else {
							sta = PLAYER_MST.DOWN;
							rakka.y = 0;
							if (dashMode != 0) {
								rakka.x *= 0.65f;
							} else {
								if(	Mathf.Abs (icepow) >= currentWalkSpd && !snowShoesOn ) {
									rakka.x = icepow*0.65f;
								} else {
									rakka.x = 0;
								}

								// During an attack the fall animation is requested at the LEG
								// level instead of NON.
								if (getAttackFlag () != L2Hit.MAINWEAPON.NON || isSubAttack ()) {
									if (look_type == LOOK_MODE.LEFT) {
										pani.setAnime (PLAYERANIME.jumpDown, VECTOR_TYPE.LEFT, 0, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
									} else {
										pani.setAnime (PLAYERANIME.jumpDown, VECTOR_TYPE.RIGHT, 0, true, move_normal, false, false, true, PLAYER_ANIMETION_LEVEL.LEG);
									}
								} else {
									if (look_type == LOOK_MODE.LEFT) {
										pani.setAnime (PLAYERANIME.jumpDown, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									} else {
										pani.setAnime (PLAYERANIME.jumpDown, VECTOR_TYPE.RIGHT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									}
								}
							}
						}
						break;
					}

				}

			}
			break;
		// Airborne states. JUMP, damage knockback and the wall jump share gravity and the
		// per-frame displacement totalJump = rakka.y x waterflag + forceMovePower.y.
		// specialStageMode 2 takes a simpler branch without swimming or ladders.
		case PLAYER_MST.JUMP:
		case PLAYER_MST.DMG:
		case PLAYER_MST.GLAPJUMP:

			sys.addActionEvent (L2Base.PLAYERACTION.fly);

			fallEnergyAction ();
			rakka.y -= gravity * JUURYOKU_KEI;
			if (rakka.y < -JUURYOKU_MAX) {
				rakka.y = -JUURYOKU_MAX;
			}

			totalJump = rakka.y * waterflag + forceMovePower.y;



			if (specialStageMode == 2) {
				if (sta == PLAYER_MST.DMG) {
					// A damaged player returns to JUMP once HP is above 0 and mutekitime is below
					// 1. Until then the damage animation is reapplied each frame.
					if (sys.getPlayerHP () > 0 && mutekitime < 1) {
						sta = PLAYER_MST.JUMP;
					} else {
						pani.setAnime (dmgAnime, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DAMAGE);
					}

				} else {
					// Variable jump height. Releasing jump while still rising faster than
					// JUMP_TOPNIER cuts rakka.y to JUMP_TOPNIER. Holding jump lets the rise
					// continue, and jumpup ends once the speed has fallen to JUMP_TOPNIER, marking
					// TOP if the player is not yet falling.
					if (jumpup) {
						if (!sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.NORMAL)) {
							jumpup = false;
							if (rakka.y > JUMP_TOPNIER) {
								rakka.y = JUMP_TOPNIER;
								jump_type = JUMP_MODE.TOP;
							}
						} else {
							if (rakka.y > JUMP_TOPNIER) {
							} else {
								if (rakka.y >= 0) {
									jump_type = JUMP_MODE.TOP;
								}
								jumpup = false;
							}
						}
					} else {
						if (dubleJump) {
							if (dubleJumpFlag && !dogooOn && sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.DOWN) && !isMainAttack () &&
							    isSQWEnd () && !usingAnimeActive
							   ) {
								sta = PLAYER_MST.JUMP;
								if (dogooOn) {
									rakka.y = JUMP_POW * 0.9f * 0.8f;
								} else {
									rakka.y = JUMP_POW * 0.9f;
								}

								jumpup = true;
								jump_type = JUMP_MODE.UP;
								dubleJumpFlag = false;

								if (look_type == LOOK_MODE.LEFT) {
									pani.setAnime (PLAYERANIME.jumpStart, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
								} else {
									pani.setAnime (PLAYERANIME.jumpStart, VECTOR_TYPE.RIGHT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
								}
								jump_anime = JUMP_ANIME.START;
								ptcl_2jump.gameObject.SetActive (true);
								ptcl_2jump.transform.localRotation = qtrn_2jump;
								ptcl_2jump.Play();

								sysMain.seManager.playSE (
									this.gameObject,
									3, 1, 1.3f);
							}
						}
					}
					// The air animation phase follows the displacement: UP1 while the jumpStart
					// clip plays, UP2 above 1, DOWN below -1 and TOP in between. Other airborne
					// states use NON.
					switch (sta) {
					case PLAYER_MST.JUMP:
						if (pani.getNowAnime () == PLAYERANIME.jumpStart) {
							jump_anime = JUMP_ANIME.UP1;
						} else if (totalJump > 1) {
							jump_anime = JUMP_ANIME.UP2;
						} else if (totalJump < -1) {
							jump_anime = JUMP_ANIME.DOWN;
						} else {
							jump_anime = JUMP_ANIME.TOP;
						}
						break;
					case PLAYER_MST.GLAPJUMP:
						jump_anime = JUMP_ANIME.NON;
						break;
					default:
						jump_anime = JUMP_ANIME.NON;
						break;
					}
				}

				tempPPos.y += totalJump;

				// If the new position would sit above screen y 448 and jumpScrlOn is off, it is
				// converted back from screen y 448, which limits how high a jump can take the
				// player on screen.
				Vector3 ctmp_98 = cam.WorldToScreenPoint (tempPPos);
				if (ctmp_98.y > 448f) {
					if (!jumpScrlOn) {			//　ジャンプによるスクロールがOFFの場合はスクロールによる制限をする

						ctmp_98.y = 448f;

						ctmp_98 = cam.ScreenToWorldPoint (ctmp_98);

						tempPPos.y = ctmp_98.y;
					}
				}
				floatPosBuffer = tempPPos;

				// Landing is checked after the move. A rising frame first tests the ceiling and
				// trims rakka.y to JUMP_TOPNIER on contact; then rising and falling frames both
				// test the floor. A floor hit ends the jump, sets the END phase and, unless
				// dashing, squats when down is held.
				bool stopTriggerJump = false;
				if (totalJump > 0) {
					if (hitCheckTop ()) {
						if (rakka.y > JUMP_TOPNIER) {
							rakka.y = JUMP_TOPNIER;
							jump_type = JUMP_MODE.TOP;
						}
					}
					if (hitCheckBottomFry (out bottomHit)) {
						stopTriggerJump = true;

					}

				} else {
					//　ジャンプ中の着地
					if (totalJump < 0) {
						jump_type = JUMP_MODE.DOWN;
					}
					hitCheckTop ();
					if (hitCheckBottomFry (out bottomHit)) {
						stopTriggerJump = true;

					}
				}

				if (stopTriggerJump) {
					jump_type = JUMP_MODE.NON;
					move_type = MOVE_MODE.RIGHT;
					if (dashMode == 0) {
						if (sys.getL2Keys (L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL)) {
							pani.setSQW (true);
						} else {
							pani.setSQW (false);
						}
					}
					jump_anime = JUMP_ANIME.END;
				}

				// Except while damaged, the jump direction is published as an action event, and
				// the air key handling and animation run.
				if (sta != PLAYER_MST.DMG) {
					if (jump_type == JUMP_MODE.UP) {
						sys.addActionEvent (L2Base.PLAYERACTION.jumpup);
					} else if (jump_type == JUMP_MODE.DOWN) {
						sys.addActionEvent (L2Base.PLAYERACTION.jumdown);
					}
					checkKeyActions (false);
					inAirAnimation ();
				}

			} else {


				// Damage on a normal stage: without a dash it behaves as in the special stage but
				// faces look_type. During a dash the damage state is left only in liquids or zero
				// gravity. Leaving DMG restores the shield.
				if (sta == PLAYER_MST.DMG) {
					if (dashMode == 0) {
						if (sys.getPlayerHP () > 0 && mutekitime < 1) {
							sta = PLAYER_MST.JUMP;
						} else {
							switch (look_type) {
							case LOOK_MODE.LEFT:
								pani.setAnime (dmgAnime, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DAMAGE);
								break;
							case LOOK_MODE.RIGHT:
								pani.setAnime (dmgAnime, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.DAMAGE);
								break;
							}
						}
					} else {
						switch (nowEnvType) {
						case ENV_MODE.MAGMA:		//　溶岩
						case ENV_MODE.WATER:
						case ENV_MODE.P_MAGMA:
						case ENV_MODE.P_WATER:
						case ENV_MODE.ZERO_G:			//　無重力
							sta = PLAYER_MST.JUMP;
							break;
						}
					}
				
					if (sta != PLAYER_MST.DMG) {
						recoverShield ();
					}
				} else {
					// Grabbing a ladder from the air works as in DOWN. The break leaves the state
					// switch, so this frame's vertical move and landing check are skipped.
					if (!isMainAttack () && !isSubAttack () &&
					    sys.getL2Keys (L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL) &&
					    checkLadderFry ()) {
						tempPPos = floatPosBuffer;
						rakka.x = 0;
						rakka.y = 0;
						sysMain.seManager.playSE (
							this.gameObject
							, 169,
							0.8f, 1.2f);
						pani.setAnime (PLAYERANIME.updown, VECTOR_TYPE.non, 0, true, Vector3.zero, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
						sta = NewPlayer.PLAYER_MST.LADDER;
						ladderwhip = true;
						break;
					} else {

						if (jumpup) {
						
							// In liquids and zero gravity, a held stroke ends only when jump is
							// released, with no height cut, and swimFreezCount counts down by one
							// toward 0 each frame.
							switch (nowEnvType) {
							case ENV_MODE.WATER:
							case ENV_MODE.MAGMA:		//　溶岩
							case ENV_MODE.P_WATER:
							case ENV_MODE.P_MAGMA:
							case ENV_MODE.ZERO_G:			//　無重力
								swimFreezCount = (swimFreezCount > 1) ? swimFreezCount - 1 : 0;
								if (!sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.NORMAL)) {
									jumpup = false;
									jump_type = JUMP_MODE.TOP;
								}
								break;
							default:
								if (!sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.NORMAL)) {
									jumpup = false;
									if (rakka.y > JUMP_TOPNIER) {
										rakka.y = JUMP_TOPNIER;
										jump_type = JUMP_MODE.TOP;
									}
								} else {
									if (rakka.y > JUMP_TOPNIER) {
									} else {
										if (rakka.y >= 0) {
											jump_type = JUMP_MODE.TOP;
										}
										jumpup = false;
									}
								}
								break;
							}
						} else {

							switch (nowEnvType) {
							case ENV_MODE.WATER:
							case ENV_MODE.MAGMA:		//　溶岩
							case ENV_MODE.P_WATER:
							case ENV_MODE.P_MAGMA:
							case ENV_MODE.ZERO_G:			//　無重力
								swimFreezCount = (swimFreezCount > 1) ? swimFreezCount - 1 : 0;

								if (isAttackMoveStop ()) {
								} else {
									// A new stroke needs a jump press, swimFreezCount below 1 and
									// no item animation. It refills swimFreezCount with
									// swimFreezFrame, so strokes are spaced by that many frames.
									if (sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.DOWN) && swimFreezCount < 1 && !usingAnimeActive) {
										float tpow = JUMP_POW;
										swimFreezCount = swimFreezFrame;


										// Diving: a stroke with down held pushes rakka.y down by
										// tpow, capped at -JUMP_POW, and swimVect.y down to
										// -currentJumpBreak/2. Below the surface a diagonal halves
										// tpow and adds it to rakka.x, and swimVect.x is capped at
										// 60 percent of walking speed. Example with a JUMP_POW of
										// 4, diving left underwater: tpow is 2, rakka.x drops by 2
										// and rakka.y by 2.
										if (sys.getL2Keys (L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL)) {
											// 潜水中
											if (sys.getL2Keys (L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL)) {
												if (surfaceCheck) {
												} else {
													tpow = tpow * 0.5f;
													rakka.x -= tpow;
												}
												swimVect.x -= tpow;
												if (swimVect.x < -currentWalkSpd * 0.6f) {
													swimVect.x = -currentWalkSpd * 0.6f;

												}
											} else if (sys.getL2Keys (L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL)) {
												if (surfaceCheck) {
												} else {										
													tpow = tpow * 0.5f;
													rakka.x += tpow;
												}
												swimVect.x += tpow;
												if (swimVect.x > currentWalkSpd * 0.6f) {
													swimVect.x = currentWalkSpd * 0.6f;
												}
											}
											rakka.y -= tpow;
											jump_type = JUMP_MODE.DOWN;
											if (rakka.y < -(JUMP_POW)) {
												rakka.y = -(JUMP_POW);
											}
											swimVect.y -= tpow;
											if (swimVect.y < -currentJumpBreak * 0.5f) {
												swimVect.y = -currentJumpBreak * 0.5f;
											}

										} else if (sys.getL2Keys (L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL)) {
											// 潜水中
											if (sys.getL2Keys (L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL)) {
												if (surfaceCheck) {
												} else {
													tpow = tpow * 0.5f;
													rakka.x -= tpow;
												}
												swimVect.x -= tpow;
												if (swimVect.x < -currentWalkSpd * 0.6f) {
													swimVect.x = -currentWalkSpd * 0.6f;
												}
											} else if (sys.getL2Keys (L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL)) {
												if (surfaceCheck) {
												} else {
													tpow = tpow * 0.5f;
													rakka.x += tpow;
												}
												swimVect.x += tpow;
												if (swimVect.x > currentWalkSpd * 0.6f) {
													swimVect.x = currentWalkSpd * 0.6f;
												}

											}
											// Rising strokes mirror diving, with caps of +JUMP_POW
											// on rakka.y and +currentJumpBreak/2 on swimVect.y.
											jump_type = JUMP_MODE.UP;
											rakka.y += tpow;
											if (rakka.y > (JUMP_POW)) {
												rakka.y = (JUMP_POW);
											}
											swimVect.y += tpow;
											if (swimVect.y > currentJumpBreak * 0.5f) {
												swimVect.y = currentJumpBreak * 0.5f;
											}

										} else {
											// 潜水中
											if (sys.getL2Keys (L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL)) {
												// A purely horizontal stroke below the surface adds
												// 90 percent of tpow to rakka.x and then zeroes
												// tpow. At the surface nothing moves, but the stroke
												// still counts, sets jump_type to UP and plays its
												// sound.
												if (surfaceCheck) {
												} else {
													rakka.x -= tpow * 0.9f;

													swimVect.x -= tpow;
													if (swimVect.x < -currentWalkSpd * 0.6f) {
														swimVect.x = -currentWalkSpd * 0.6f;
													}
													tpow = 0;
												}
											} else if (sys.getL2Keys (L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL)) {
												if (surfaceCheck) {
												} else {
													rakka.x += tpow * 0.9f;										

													swimVect.x += tpow;
													if (swimVect.x > currentWalkSpd * 0.6f) {
														swimVect.x = currentWalkSpd * 0.6f;
													}
													tpow = 0;
												}

											}
											jump_type = JUMP_MODE.UP;
										}

										jumpup = true;

										jump_anime = JUMP_ANIME.START;

										// The stroke sound is 198 at the surface and 74 below it,
										// both at half pitch in magma and silent in zero gravity.
										if (surfaceCheck) {
											switch (nowEnvType) {
											case ENV_MODE.MAGMA:		//　溶岩
											case ENV_MODE.P_MAGMA:		//　溶岩
												sysMain.seManager.playSE (
													this.gameObject
													, 198, 1f, 0.5f);
												break;
											case ENV_MODE.ZERO_G:			//　無重力

												break;
											default:
												sysMain.seManager.playSE (
												this.gameObject
												, 198);
												break;
											}
										} else {
											switch (nowEnvType) {
											case ENV_MODE.MAGMA:		//　溶岩
											case ENV_MODE.P_MAGMA:		//　溶岩
												sysMain.seManager.playSE (
													this.gameObject
													, 74, 1f, 0.5f);


												break;
											case ENV_MODE.ZERO_G:			//　無重力

												break;
											default:
												sysMain.seManager.playSE (
												this.gameObject
												, 74);
												break;
											}
										}

									} else {
										// Without a stroke, holding up or down drifts rakka.y by
										// 2.5 percent of JUMP_POW per frame until it reaches a
										// quarter of JUMP_POW in that direction. No drift is
										// applied at the surface.
										if (swimFreezCount < 1 && !usingAnimeActive && !surfaceCheck) {
											float tpow = JUMP_POW * 0.025f;
											if (sys.getL2Keys (L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL)) {
												jump_type = JUMP_MODE.UP;
												if (rakka.y < JUMP_POW * 0.25f) {
													rakka.y += tpow;
												}
											} else if (sys.getL2Keys (L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL)) {
												jump_type = JUMP_MODE.DOWN;
												if (rakka.y > -JUMP_POW * 0.25f) {
													rakka.y -= tpow;
												}
											}
										}
									
									}
								}
								break;
							default:
								//　2段ジャンプ
								if (dubleJump) {
									// The double jump on dry land needs dubleJumpFlag still set
									// from the ground jump, no dogooOn or item animation, a fresh
									// press and a finished squat. It sets rakka.y to 90 percent of
									// JUMP_POW and clears dubleJumpFlag, so it works once until a
									// ground jump sets the flag again.
									if (dubleJumpFlag && !dogooOn && !usingAnimeActive &&
									    sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.DOWN) && isSQWEnd ()
								   	   ) {
										sta = PLAYER_MST.JUMP;
										if (dogooOn) {
											rakka.y = JUMP_POW * 0.9f * 0.8f;
										} else {
											rakka.y = JUMP_POW * 0.9f;
										}
										jumpup = true;
										jump_type = JUMP_MODE.UP;
										dubleJumpFlag = false;

										if (look_type == LOOK_MODE.LEFT) {
											pani.setAnime (PLAYERANIME.jumpStart, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
										} else {
											pani.setAnime (PLAYERANIME.jumpStart, VECTOR_TYPE.RIGHT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
										}
										jump_anime = JUMP_ANIME.START;
										ptcl_2jump.gameObject.SetActive (true);
										ptcl_2jump.transform.localRotation = qtrn_2jump;
										ptcl_2jump.Play();

										sysMain.seManager.playSE (
											this.gameObject,
											3, 1, 1.3f);
									}
								}
								break;
							}
						}

						switch (sta) {
						case PLAYER_MST.JUMP:
							// In liquids the phase follows the sign of rakka.y. When rakka.y is
							// exactly 0, TOP is used only if rakka.x is within 0.001 of zero.
							switch (nowEnvType) {
							case ENV_MODE.WATER:
							case ENV_MODE.MAGMA:		//　溶岩
							case ENV_MODE.P_WATER:
							case ENV_MODE.P_MAGMA:
							case ENV_MODE.ZERO_G:			//　無重力
								if (rakka.y < 0) {
									jump_anime = JUMP_ANIME.DOWN;
								} else if (rakka.y > 0) {
									jump_anime = JUMP_ANIME.UP1;
								} else if (rakka.x > -0.001f && rakka.x < 0.001f) {
									jump_anime = JUMP_ANIME.TOP;
								} else {
									jump_anime = JUMP_ANIME.NON;
								}
								break;
							default:
								if (pani.getNowAnime () == PLAYERANIME.jumpStart) {
									jump_anime = JUMP_ANIME.UP1;
								} else if (totalJump > 1) {
									jump_anime = JUMP_ANIME.UP2;
								} else if (totalJump < -1) {
									jump_anime = JUMP_ANIME.DOWN;
								} else {
									jump_anime = JUMP_ANIME.TOP;
								}
								break;
							}
							break;
						case PLAYER_MST.GLAPJUMP:
							jump_anime = JUMP_ANIME.NON;
							break;
						default:
							jump_anime = JUMP_ANIME.NON;
							break;
						}
					}
				}


				// swimVect.y is added on top of totalJump on every frame that it is non-zero; this
				// method does not reduce it.
				tempPPos.y += totalJump;
				if (swimVect.y != 0) {
					tempPPos.y += swimVect.y;
				}

				// The screen-top clamp does not apply in liquids, snow or zero gravity; elsewhere
				// it works as in the special stage.
				switch (nowEnvType) {
				case ENV_MODE.WATER:
				case ENV_MODE.MAGMA:		//　溶岩
				case ENV_MODE.SNOW:
				case ENV_MODE.P_WATER:
				case ENV_MODE.P_MAGMA:
				case ENV_MODE.ZERO_G:			//　無重力
					break;
				default:
					Vector3 ctmp = cam.WorldToScreenPoint (tempPPos);


					if (ctmp.y > 448f) {
						if (!jumpScrlOn) {			//　ジャンプによるスクロールがOFFの場合はスクロールによる制限をする

							ctmp.y = 448f;

							ctmp = cam.ScreenToWorldPoint (ctmp);
							tempPPos.y = ctmp.y;
						}
					}
					break;
				}


				floatPosBuffer = tempPPos;

				bool stopTriggerJump2 = false;
				if (totalJump > 0) {
					if (hitCheckTop ()) {
						if (rakka.y > JUMP_TOPNIER) {
							rakka.y = JUMP_TOPNIER;
							jump_type = JUMP_MODE.TOP;
						}
					}
					if (hitCheckBottomFry (out bottomHit)) {
						stopTriggerJump2 = true;
					}

				} else {
					//　ジャンプ中の着地
					if (totalJump < 0) {
						jump_type = JUMP_MODE.DOWN;
					}
					hitCheckTop ();
					if (hitCheckBottomFry (out bottomHit)) {
						stopTriggerJump2 = true;
					}
				}

				// On landing, move_type follows the facing direction here, while the special-stage
				// branch sets RIGHT.
				if (stopTriggerJump2) {
					jump_type = JUMP_MODE.NON;
					switch (look_type) {
					case LOOK_MODE.LEFT:
						move_type = MOVE_MODE.LEFT;
						break;
					case LOOK_MODE.RIGHT:
						move_type = MOVE_MODE.RIGHT;
						break;
					}
					if (dashMode == 0) {
						if (sys.getL2Keys (L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL)) {
							pani.setSQW (true);
						} else {
							pani.setSQW (false);
						}
					}
					jump_anime = JUMP_ANIME.END;
				}

				// Action events and the air key handling are skipped while DROPDOWN, DMG or SLIDE.
				if (sta != PLAYER_MST.DROPDOWN && sta != PLAYER_MST.DMG && sta != PLAYER_MST.SLIDE) {
					if (jump_type == JUMP_MODE.UP) {
						sys.addActionEvent (L2Base.PLAYERACTION.jumpup);
					} else if (jump_type == JUMP_MODE.DOWN) {
						sys.addActionEvent (L2Base.PLAYERACTION.jumdown);
					}
					checkKeyActions (false);
					inAirAnimation ();
				}
			}
			break;

		// icepow is cleared, so no ice momentum survives onto the ladder.
		case PLAYER_MST.LADDER:{
				icepow = 0;

			if(ladderTarget != null){
				Vector3 diff;
				Vector3 bpl = floatPosBuffer;
				// A moving ladder carries the player by the difference between ladderTarget's
				// current position and preLadderPosition on all three axes. If no ladder is found
				// afterwards, the player starts falling.
				diff.x = ladderTarget.position.x - preLadderPosition.x;
				diff.y = ladderTarget.position.y - preLadderPosition.y;
				diff.z = ladderTarget.position.z - preLadderPosition.z;
				floatPosBuffer.x += diff.x;
				floatPosBuffer.y += diff.y;
				floatPosBuffer.z += diff.z;

				if(checkLadderFry ()){
					tempPPos = floatPosBuffer;
					rakka.x = 0;
					rakka.y = 0;

				} else {
					startFalling ();
					break;
				}
			} else if(!checkLadderFry ()){
				startFalling ();
				break;
			}

			sys.addActionEvent (L2Base.PLAYERACTION.ladder);
			if (!isMainAttack() &&
			    !isSubAttack () && !usingAnimeActive) {

				// Jumping while climbing lets go through startFalling. Attacks and item animations
				// block all ladder input.
				if (sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.DOWN)  && !isMainAttack ()) {
					startFalling ();
					break;

				} else {
					if (sys.getL2Keys (L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL)) {
						totalJump = 1;
					} else if (sys.getL2Keys (L2Base.L2KEYS.down, L2Base.KEYSTATE.NORMAL)) {
						totalJump = -1;
					} else {
						totalJump = 0;
					}


					float cpl;
					if (sys.getL2Keys (L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL)) {
						cpl = 1;
					} else if (sys.getL2Keys (L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL)) {
						cpl = -1;
					} else {
						cpl = 0;
					}




					// Left or right with no vertical input only turns the climber. The side-facing
					// idle is set unless it, or its end clip, is already playing that way.
					// ladderwhip is cleared, so checkKeyActions runs at the end of this case.
					if (totalJump == 0) {
						if (cpl != 0) {
							ladderwhip = false;
							if (cpl > 0) {
								look_type = LOOK_MODE.RIGHT;
								move_type = MOVE_MODE.STOP;
								if (pani.getNowAnime () != PLAYERANIME.waitUpdown ||
								    pani.getNowVector () != VECTOR_TYPE.RIGHT) {
									if (pani.getNowAnime () != PLAYERANIME.waitUpdownEnd ||
									    pani.getNowVector () != VECTOR_TYPE.RIGHT) {
										pani.setAnime (PLAYERANIME.waitUpdown, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									}
								}
							} else {
								look_type = LOOK_MODE.LEFT;
								move_type = MOVE_MODE.STOP;

								if (pani.getNowAnime () != PLAYERANIME.waitUpdown ||
								    pani.getNowVector () != VECTOR_TYPE.LEFT) {
									if (pani.getNowAnime () != PLAYERANIME.waitUpdownEnd ||
									    pani.getNowVector () != VECTOR_TYPE.LEFT) {
										pani.setAnime (PLAYERANIME.waitUpdown, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
									}
								}
							}

						}

						// With no vertical input the climbing clip is paused, so it resumes from
						// the same frame when climbing restarts.
						if (pani.getNowAnime () == PLAYERANIME.updown) {
							this.pani.puaseAnime (true, true, true, true);
						}
					} else {
						//はしごに戻す
						if (pani.getNowAnime () != PLAYERANIME.updown) {
							pani.setAnime (PLAYERANIME.updown, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
						}

						pani.puaseAnime (false, true, true, true);

						// Climbing speed is LADDERSPEED times waterflag per frame, 90 percent of
						// that under dogooOn.
						if (totalJump > 0) {
							ladderwhip = true;
							if (dogooOn) {
								totalJump = totalJump * LADDERSPEED * waterflag * 0.9f;
							} else {
								totalJump = totalJump * LADDERSPEED * waterflag;
							}

							Vector3 tp3 = tempPPos;
							tp3.y += totalJump;
							tempPPos = tp3;
							floatPosBuffer = tp3;

							Vector3 tp = floatPosBuffer;
							tp.z -= 5;


							// Going up, a ray from a point 5 nearer in z looks for a LadderBlock
							// within PLAYERHEIGHT + 1. A hit stops the climber PLAYERHEIGHT + 1
							// below the hit point, pauses the clip and stores the block in
							// hitObjects[0].
							if (L2Base.L2Math.MyRayCastOnTag (ref tp, 0, out bottomHit, PLAYERHEIGHT + 1, "LadderBlock")) {
								floatPosBuffer.y = bottomHit.point.y - PLAYERHEIGHT - 1;
								pani.puaseAnime (true, true, true, true);
								hitObjects [0] = bottomHit.transform.gameObject;
								
							
							} else {
								// With no ladder block but a ceiling hit, a second ray cast from
								// 40 higher decides between forceLadderTop and simply pausing.
								if (hitCheckTop ()) {
									tp.z = floatPosBuffer.z;
									tp.y += 40;
									if (L2Base.L2Math.MyRayCast (ref tp, 2, out bottomHit, 40, true)) {
										forceLadderTop ();

									} else {
										pani.puaseAnime (true, true, true, true);
									}
								}
							}
						
						} else {

							ladderwhip = true;
							if (dogooOn) {
								totalJump = totalJump * LADDERSPEED * waterflag * 0.9f;										
							} else {
								totalJump = totalJump * LADDERSPEED * waterflag;										
							}


							Vector3 tp = tempPPos;
							tp.y += totalJump;
							tempPPos = tp;
							floatPosBuffer = tp;

							tp.y = floatPosBuffer.y + PLAYERHEIGHT;
						// Going down, the ray starts PLAYERHEIGHT above the feet, and a
						// LadderBlock hit stops the climber 1 above the hit point and stores the
						// block in hitObjects[2]. Reaching the floor instead ends the climb in
						// WALK with the wait pose and sets ladder_stoper.
						if (L2Base.L2Math.MyRayCastOnTag (ref tp, 2, out bottomHit, PLAYERHEIGHT + 1, "LadderBlock")) {
							floatPosBuffer.y = bottomHit.point.y + 1;
							pani.puaseAnime (true, true, true, true);
							hitObjects [2] = bottomHit.transform.gameObject;
						
						} else {
							if (hitCheckBottomFry (out bottomHit)) {
								ladder_stoper = true;
								if (look_type == LOOK_MODE.LEFT) {
									pani.setAnime (PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
								} else {
									pani.setAnime (PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
								}
								sta = PLAYER_MST.WALK;
							}
						}
						}
					}
				}
			}

			//はしごの動作終了後、梯子以外の動作を可能にする
			if (!ladderwhip) {
				// checkKeyActions runs only once sideways input has cleared ladderwhip, so it is
				// skipped while climbing.
				checkKeyActions (false);
			}
			}
			break;

		// LADDERTOP lifts the player 10 units and casts 11 units straight down, covering from 10
		// above to 1 below the old height. On a hit, the feet snap to the hit point, the floor tag
		// is checked and the state waits for the climb-end clip. Without a hit the lift is kept,
		// and the next frame lifts again.
		case PLAYER_MST.LADDERTOP:
			{
				icepow = 0;
				//はしごの上にワープ
					sys.addActionEvent (L2Base.PLAYERACTION.ladder);
					Vector3 tp5 = tempPPos;

					tp5.y += 10;
					floatPosBuffer = tp5;
				{
					if (Physics.Raycast (tp5, Vector3.down, out bottomHit, 11)) {
						tp5.y = bottomHit.point.y;
						floatPosBuffer = tp5;
						checkFloorTag (ref floatPosBuffer, ref bottomHit);
						sta = PLAYER_MST.LADDER_TOP_WAIT;
					}
				
				}


			}
			break;


		// The wait ends as soon as any clip other than updownEnd is current.
		case PLAYER_MST.LADDER_TOP_WAIT:
			if (pani.getNowAnime () != PLAYERANIME.updownEnd) {
				sta = PLAYER_MST.WALK;
			}
			break;
		// BARRIER_DEAD freezes motion and runs a timed sequence. Frame 1 starts additive colour
		// blending and the music, frames below 70 fade out, and frame 180 switches to subtractive
		// blending, releases the fairy, cameras and music, and raises the game over.
		case PLAYER_MST.BARRIER_DEAD:
			rakka.y = 0;
			rakka.x = 0;
			sys.addActionEvent (L2Base.PLAYERACTION.death);

			deadcounter++;
			if (deadcounter == 1) {
				resetPlayerColor ();
				pani.setColorBlendMode (SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				sysMain.musicManager.setBaseBGMVolume (0, 60);
				sysMain.musicManager.playMusic (53);
			} else if (deadcounter == 180) {

				sys.getL2SystemCore ().releaseFairy (true);
				pani.setColorBlendMode (SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				sys.getL2SystemCore ().ScrollSystem.setAllCameraOff ();
				sysMain.musicManager.resetAllBGMPosition ();
				sys.getL2SystemCore ().setGameFps (60);
				fullMantraOut = false;

				sys.delSysFlag (L2Base.SYSTEMFLAG.DUMMYINPUT);
				sys.delSysFlag (L2Base.SYSTEMFLAG.DRAMATEJI);



				sys.putGameOver ();
			}

			// Fade example: at frame 10, gc = 1 - 0.32 = 0.68 and gc_2 = 0.64. gc_2 reaches its
			// cap of 1 from frame 16, and gc goes negative from frame 32, which hides the sprite.
			if (deadcounter < 70) {
				float gc = 1.0f - (0.032f * deadcounter);
				if (gc < 0) {
					pani.hide (true);
				} else {
					float gc_2 = 0.064f * deadcounter;
					if (gc_2 > 1) {
						gc_2 = 1;
					}
					setPlayerColor (gc, gc_2, gc_2, gc_2);
				}
			} else {
				pani.hide (true);
			}
			break;
		// DEAD: deadcounter drives the music at frame 1 and the game over at frame 180. In
		// between, returnSta, the state at death, selects how the body moves.
		case PLAYER_MST.DEAD:
			sys.addActionEvent (L2Base.PLAYERACTION.death);

			deadcounter++;
			if (deadcounter == 1) {
				sysMain.musicManager.setBaseBGMVolume (0, 60);
				sysMain.musicManager.playMusic (53);
			}

			switch (returnSta) {
			case PLAYER_MST.STAIRS:
			case PLAYER_MST.HANGMAN:

				break;
			case PLAYER_MST.WATER:
			case PLAYER_MST.DOWN:
			case PLAYER_MST.JUMP:
				// Airborne deaths. Water lowers rakka.y by 0.125 per frame down to -0.3, magma by
				// 0.075 down to -0.1, and places outside liquids and zero gravity use full
				// gravity. Only the last case lets a floor hit switch returnSta to WALK.
				bool totalchk = false;
				switch (nowEnvType) {
				case ENV_MODE.WATER:
				case ENV_MODE.P_WATER:
					rakka.y -= 0.125f;
					if (rakka.y < -0.3f) {
						rakka.y = -0.3f;
					}
					break;
				case ENV_MODE.MAGMA:		//　溶岩
				case ENV_MODE.P_MAGMA:
					rakka.y -= 0.075f;
					if (rakka.y < -0.1f) {
						rakka.y = -0.1f;
					}
					break;
				case ENV_MODE.ZERO_G:			//　無重力
					if (rakka.y > 0) {
						rakka.y -= 0.125f;
						if (rakka.y > 0) {
							rakka.y = 0;
						}
					} else if (rakka.y < 0) {
						rakka.y += 0.125f;
						if (rakka.y < 0) {
							rakka.y = 0;
						}
					}
					break;
				default:
					rakka.y -= gravity * JUURYOKU_KEI;
					if (rakka.y < -JUURYOKU_MAX) {
						rakka.y = -JUURYOKU_MAX;
					}
					totalchk = true;
					break;
				}
				if (hitCheckBottomEx (out hitbackup) && totalchk) {
					returnSta = PLAYER_MST.WALK;
				}
				break;
			default:
				// Any other state at death picks WALK or DOWN for returnSta from a floor check
				// each frame.
				if (hitCheckBottom (out hitbackup)) {
					returnSta = PLAYER_MST.WALK;
				} else {
					returnSta = PLAYER_MST.DOWN;
				}
				break;
			}

			if (deadcounter == 180) {

				sys.getL2SystemCore ().releaseFairy (true);
				sys.getL2SystemCore ().ScrollSystem.setAllCameraOff ();
				sysMain.musicManager.resetAllBGMPosition ();
				sys.getL2SystemCore ().setGameFps (60);
				fullMantraOut = false;

				sys.delSysFlag (L2Base.SYSTEMFLAG.DUMMYINPUT);
				sys.delSysFlag (L2Base.SYSTEMFLAG.DRAMATEJI);
			



				sys.putGameOver ();
			}
			break;
		case PLAYER_MST.GATE:
			break;
		// WEIGHT: losing the floor starts a fall. Otherwise the player is held in place and
		// returns to wait once the omori clip is no longer current.
		case PLAYER_MST.WEIGHT:
			if (!hitCheckBottomEx (out hitbackup)) {
				rakka.x = 0;
				rakka.y = 0;
				startFalling ();
			} else {
				if (pani.getNowAnime () != PLAYERANIME.omori) {
					rakka.x = 0;
					rakka.y = 0;
					setActionOder (L2Base.PLAYERACTIONODER.wait);
				}
			}
			break;
		case PLAYER_MST.WATER:
			break;
		case PLAYER_MST.GRAILWARP:
			if (pani.getNowAnime () != PLAYERANIME.useItem) {
			}
			break;
		// STAIRS checks HP itself and returns immediately on death, skipping the rest of the
		// frame, including excIntPosition and the animation refresh.
		case PLAYER_MST.STAIRS:
			if (sys.getPlayerHP () < 1 && sta != PLAYER_MST.DEAD) {
				pani.setShieldMode (0);
				shield_on = false;
				sta = PLAYER_MST.DEAD;
				if (look_type == LOOK_MODE.LEFT) {
					pani.setAnime (PLAYERANIME.dead, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
				} else {
					pani.setAnime (PLAYERANIME.dead, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
				}

				sys.getL2SystemCore ().setGameFps (60);
				pani.lockAnime (true);
				return true;
			} else {
				if (usingAnimeActive) {
					pani.puaseAnime (false, true, true, false);
					pani.puaseAnime (true, false, false, true);

				} else {

					moveStairs ();
					RaycastHit hit2;

					// On stairs the player moves through moveStairs. When no stair lies below, the
					// player drops back to WALK at z 0.
					if (!hitCheckBottomStairs (out hit2)) {
						sta = PLAYER_MST.WALK;
						floatPosBuffer.z = 0;
					}

					if (sta == PLAYER_MST.STAIRS) {
						checkKeyActions (false);
					}
				}
			}
			break;
		// GLAP: liquids and zero gravity end the grip as DOWN.
		case PLAYER_MST.GLAP:
			switch (nowEnvType) {
			case ENV_MODE.WATER:
			case ENV_MODE.MAGMA:		//　溶岩
			case ENV_MODE.P_WATER:
			case ENV_MODE.P_MAGMA:
			case ENV_MODE.ZERO_G:			//　無重力

				sta = PLAYER_MST.DOWN;
				break;
			default:
				/////　グリップ可能なブロックにのみ有効になるように処理
				switch (gripMode) {
				// gripMode 2 slides down the wall: rakka.y falls by 0.02 per frame, no lower than
				// -1.25, and moves the player directly. Other modes hold still.
				case 2:
					rakka.y -= 0.02f;
					if (rakka.y < -1.25f) {
						rakka.y = -1.25f;
					}
					floatPosBuffer.y += rakka.y;
					break;
				default:
					break;
				}


				// A ceiling hit drops the player, and a floor hit lands in WALK. Releasing up lets
				// go at the top of a jump arc with no double jump.
				if (hitCheckTop ()) {
					rakka.x = 0;
					startFalling ();
				} else if (hitCheckBottomFry (out hitbackup)) {
					rakka.x = 0;
					rakka.y = 0;
					sta = PLAYER_MST.WALK;
					if (look_type == LOOK_MODE.LEFT) {
						pani.setAnime (PLAYERANIME.jumpEnd, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
					} else {
						pani.setAnime (PLAYERANIME.jumpEnd, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
					}


				} else {
					if (!sys.getL2Keys (L2Base.L2KEYS.up, L2Base.KEYSTATE.NORMAL)) {
						sta = PLAYER_MST.JUMP;
						rakka.y = 0;
						jumpup = false;
						jump_type = JUMP_MODE.TOP;
						dubleJumpFlag = false;
						jump_anime = JUMP_ANIME.TOP;
						inAirAnimation ();
					} else {
						// Jump with up held: pressing toward the side the player faces, with a
						// non-zero gripMode, moves into GLAPSLID 4 units further along at z -5,
						// with gripX 2 units back. The break exits the environment switch, so the
						// wall jump below is skipped.
						if (sys.getL2Keys (L2Base.L2KEYS.jump, L2Base.KEYSTATE.DOWN)) {
							if (sys.getL2Keys (L2Base.L2KEYS.left, L2Base.KEYSTATE.NORMAL)) {
								if (gripMode != 0 && look_type == LOOK_MODE.LEFT) {
									pani.setAnime (PLAYERANIME.glapSlide, VECTOR_TYPE.LEFT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NORMAL);
									sta = PLAYER_MST.GLAPSLID;
									gripX = floatPosBuffer.x + 2;
									floatPosBuffer.x -= 4;
									floatPosBuffer.z = -5;
									look_type = LOOK_MODE.LEFT;
									move_type = MOVE_MODE.LEFT;
									gripPillarCheck ();
									break;
								}
							} else if (sys.getL2Keys (L2Base.L2KEYS.right, L2Base.KEYSTATE.NORMAL)) {
								if (gripMode != 0 && look_type == LOOK_MODE.RIGHT) {
									pani.setAnime (PLAYERANIME.glapSlide, VECTOR_TYPE.RIGHT, 0, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NORMAL);
									sta = PLAYER_MST.GLAPSLID;
									gripX = floatPosBuffer.x - 2;
									floatPosBuffer.x += 4;
									floatPosBuffer.z = -5;
									look_type = LOOK_MODE.RIGHT;
									move_type = MOVE_MODE.RIGHT;
									gripPillarCheck ();
									break;
								}
							}
							rakka.y = 0;
							jumpup = true;
							jump_type = JUMP_MODE.TOP;

							// Otherwise this is a wall jump. The player turns away, enters
							// GLAPJUMP with rakka.y at 0 and jumpup set, so the airborne case
							// supplies the motion, and the double jump is spent.
							if (look_type == LOOK_MODE.LEFT) {
								look_type = LOOK_MODE.RIGHT;
								move_type = MOVE_MODE.RIGHT;
								pani.setAnime (PLAYERANIME.glapJump, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.LEG);
								dubleJumpFlag = false;
								sta = PLAYER_MST.GLAPJUMP;
							} else {
								look_type = LOOK_MODE.LEFT;
								move_type = MOVE_MODE.LEFT;
								pani.setAnime (PLAYERANIME.glapJump, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.LEG);
								dubleJumpFlag = false;
								sta = PLAYER_MST.GLAPJUMP;
							}

							jump_anime = JUMP_ANIME.TOP;
						}
					}

					break;
				}
				break;
			}
			break;
		// GLAPSLID: gripMode 2 adds a slow fall of 0.01 per frame, down to -1.
		case PLAYER_MST.GLAPSLID:
		{
			/////　グリップ可能なブロックにのみ有効になるように処理
			switch (gripMode) {
			case 2:
				rakka.y -= 0.01f;
				if (rakka.y < -1) {
					rakka.y = -1;
				}
				floatPosBuffer.y += rakka.y;
				break;
			default:
				break;
			}



		
			// z is zeroed for the ceiling and floor checks and is restored only if the slide
			// continues. A landing or a fall leaves z at 0.
			float wk = floatPosBuffer.z;

			floatPosBuffer.z = 0;

			if (hitCheckTop ()) {
				rakka.x = 0;
				startFalling ();
			} else if (hitCheckBottomFry (out hitbackup)) {
				rakka.x = 0;
				rakka.y = 0;
				sta = PLAYER_MST.WALK;		//接地した段階で歩行モードにする
				if (look_type == LOOK_MODE.LEFT) {
					pani.setAnime (PLAYERANIME.jumpEnd, VECTOR_TYPE.LEFT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
				} else {
					pani.setAnime (PLAYERANIME.jumpEnd, VECTOR_TYPE.RIGHT, 1, true, move_normal, true, true, true, PLAYER_ANIMETION_LEVEL.NON);
				}
			} else {

				floatPosBuffer.z = wk;

				gripPillarCheck ();


			}
			break;
		}
		case PLAYER_MST.GLAPWAIT:
			break;



		default:
			break;
		}


		// Leaving WALK this frame for anything but SLIP clears the squat pose.
		if (returnStatus == PLAYER_MST.WALK) {
			if (sta == NewPlayer.PLAYER_MST.SLIP) {

			} else if (sta == NewPlayer.PLAYER_MST.WALK) {
			} else {
				pani.setSQW (false);
			}
		}


		// excIntPosition is called once all state handling has updated floatPosBuffer. The
		// horizontal move below comes after it.
		excIntPosition ();


		// pickUpOFF stays false for the warp, barrier-death, press and dead states, which
		// therefore skip the periodic HP control further down. Every other state sets it.
		bool pickUpOFF = false;
		switch (sta) {
		case NewPlayer.PLAYER_MST.WARP_ACTION:				//　帰還魔法中
		case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:			//　帰還魔法完了後
		case NewPlayer.PLAYER_MST.BARRIER_DEAD:			//　バリアー死
			pressFlg = false;
			break;
		case NewPlayer.PLAYER_MST.PRESS:
		case NewPlayer.PLAYER_MST.DEAD:
			break;
		case NewPlayer.PLAYER_MST.GETITEM:
		case NewPlayer.PLAYER_MST.HANGMAN:

		case NewPlayer.PLAYER_MST.ANIME_MODE:
		case NewPlayer.PLAYER_MST.LADDER_TOP_WAIT:
	
		
		case NewPlayer.PLAYER_MST.EVENTWAIT:
		case NewPlayer.PLAYER_MST.UNITY_MODE:
		case NewPlayer.PLAYER_MST.GETITEM_J:
		case PLAYER_MST.LADDERTOP:

			pickUpOFF = true;
			break;
		default:
			pickUpOFF = true;
			// The horizontal move runs only in this group. When checkMoveKeyBreak sets
			// move_key_break the step is 0, gate, weight, stairs and slide move nothing here, and
			// damage knockback scales rakka.x by huttobi.
			checkMoveKeyBreak ();
			// 壁に張り付くフラグ
			if (move_key_break) {	// 壁に張り付いている状態
				moveHorizontal (0);
			} else {
				switch (sta) {
				case PLAYER_MST.GATE:
				case PLAYER_MST.WEIGHT:
				case PLAYER_MST.STAIRS:
				case PLAYER_MST.SLIDE:
					break;
				case PLAYER_MST.DMG:

					moveHorizontaldmg (huttobi * rakka.x);

					break;
				default:
					moveHorizontaldmg (rakka.x);

					break;

				}
			}


			break;
		}
		sys.clearObjectMessage ();

		// preEnvType is saved before waterCheck runs, so the switch below can react to entering or
		// leaving water, magma and snow in this frame.
		preEnvType = nowEnvType;
		waterCheck ();

		// In any special stage, the scroll system moves freely whatever the environment.
		if (specialStageMode != 0) {
			sysMain.ScrollSystem.setFreeMoveFlag (true);
		} else {
			switch (nowEnvType) {
			case ENV_MODE.NORMAL:
			case ENV_MODE.POISON:
			case ENV_MODE.GUS:
			case ENV_MODE.DEATH_BEAM:
			case ENV_MODE.CURRY:
				sysMain.ScrollSystem.setFreeMoveFlag (false);

				// Leaving water or magma onto dry ground plays a splash with its sound and
				// restores the shield. Coming from snow plays the snow puff.
				switch (preEnvType) {
				case ENV_MODE.WATER:
				case ENV_MODE.P_WATER:
					Vector3 tp2 = floatPosBuffer;
					tp2.y += 3;
					tp2.z -= 0.2f;
					
					sysMain.seManager.playSE (
						this.gameObject
						, 12);

					ParticleAnimeEfx pae = (Instantiate (waterSplashEfx, tp2, Quaternion.identity) as GameObject).GetComponent<ParticleAnimeEfx> ();
					pae.initTask ();
					recoverShield ();
					break;
				case ENV_MODE.MAGMA:		//　溶岩
				case ENV_MODE.P_MAGMA:
					Vector3 tp3 = floatPosBuffer;
					tp3.y += 3;
					tp3.z -= 0.2f;
					sysMain.seManager.playSE (
						this.gameObject
						, 12, 1f, 0.5f);

					ParticleAnimeEfx pae1 = (Instantiate (magmaSplashEfx, tp3, Quaternion.identity) as GameObject).GetComponent<ParticleAnimeEfx> ();
					pae1.initTask ();
					recoverShield ();
					break;
				case ENV_MODE.SNOW:
					ptcl_snow.gameObject.SetActive (true);
					ptcl_snow.Play();
					sysMain.seManager.playSERandomPitch (
						this.gameObject
						, 172,
						0.7f, 0.8f, 1.2f);
					break;
				}

				break;




			case ENV_MODE.WATER:
			case ENV_MODE.P_WATER:
				sysMain.ScrollSystem.setFreeMoveFlag (true);
				// Entering water or magma from a non-liquid environment splashes, and magma uses
				// half pitch and its own effect. Moving between liquids makes no splash.
				switch (preEnvType) {
				case ENV_MODE.POISON:
				case ENV_MODE.GUS:
				case ENV_MODE.BARRIAR:
				case ENV_MODE.DEATH_BEAM:
				case ENV_MODE.ZERO_G:
				case ENV_MODE.NORMAL:
				case ENV_MODE.SNOW:
					Vector3 tp5 = floatPosBuffer;
					tp5.y += 3;
					tp5.z -= 0.2f;
					
					
					
					sysMain.seManager.playSE (
						this.gameObject
						, 12);

					ParticleAnimeEfx pae = (Instantiate (waterSplashEfx, tp5, Quaternion.identity) as GameObject).GetComponent<ParticleAnimeEfx> ();
					pae.initTask ();
					break;
				case ENV_MODE.WATER:
					break;
				case ENV_MODE.MAGMA:		//　溶岩
					break;
				}
				break;
			case ENV_MODE.MAGMA:		//　溶岩
			case ENV_MODE.P_MAGMA:		//　溶岩
				sysMain.ScrollSystem.setFreeMoveFlag (true);
				switch (preEnvType) {
				case ENV_MODE.POISON:
				case ENV_MODE.GUS:
				case ENV_MODE.BARRIAR:
				case ENV_MODE.DEATH_BEAM:
				case ENV_MODE.ZERO_G:
				case ENV_MODE.NORMAL:
				case ENV_MODE.SNOW:
					Vector3 tp5 = floatPosBuffer;
					tp5.y += 3;
					tp5.z -= 0.2f;
					
					
					
					sysMain.seManager.playSE (
						this.gameObject
						, 12, 1f, 0.5f);

					ParticleAnimeEfx pae = (Instantiate (magmaSplashEfx, tp5, Quaternion.identity) as GameObject).GetComponent<ParticleAnimeEfx> ();
					pae.initTask ();
					break;
				case ENV_MODE.WATER:
					break;
				case ENV_MODE.MAGMA:		//　溶岩
					break;
				}
				break;

			case ENV_MODE.ZERO_G:
				sysMain.ScrollSystem.setFreeMoveFlag (true);
				break;



			case ENV_MODE.SNOW:
				sysMain.ScrollSystem.setFreeMoveFlag (false);
				// The snow effect plays only on the frame the player enters snow.
				if (preEnvType != nowEnvType) {
					ptcl_snow.gameObject.SetActive (true);
					ptcl_snow.Play();
					sysMain.seManager.playSERandomPitch (
						this.gameObject
						, 171,
						0.7f, 0.8f, 1.2f);
				}
				break;
			}
		}

		// Periodic HP control: every hpControlFrame + 1 frames, hpControlValue is turned into an
		// amount. Mode 1 scales it by 100, and any other mode takes that fraction of max HP.
		// Example: mode 1 with a value of -0.5 gives -50.
		if (pickUpOFF && hpControlMode != 0) {
			hpControlCount++;
			if (hpControlCount > hpControlFrame) {
				float controllHP;
				int writeHP = 0;					//　書き込むHP
				hpControlCount = 0;
				switch (hpControlMode) {
				case 1:		//　非パーセント
					controllHP = hpControlValue * 100;
					break;
				default:	//　パーセント
					controllHP = sys.getPlayerMaxHP () * hpControlValue;
					break;
				}
				// The checks run in this order. Loss is skipped entirely under spaEggOn, dogooOn
				// zeroes it, an active sub-weapon flag clears the buffered loss, a panda-mode hit
				// skips it, and slipShieldOn halves it.
				if (controllHP < 0 && !spaEggOn) {
					if (dogooOn) {
						controllHP = 0;
					} else if (sys.checkSysFlag (
						L2Base.SYSTEMFLAG.SUBWEAPON1 |
						L2Base.SYSTEMFLAG.SUBWEAPON2 |
						L2Base.SYSTEMFLAG.SUBWEAPON3
						) != 0
					          ) {
						slipDmgBuff = 0;
					} else if (!sys.getPandaModeHit ()) {
						if (slipShieldOn) {
							controllHP = controllHP * 0.5f;
						}

						// Each environment adds part of the amount to slipDmgBuff, one hundredth
						// by default, and a matching protection lowers or removes it. Example: -50
						// in water adds -0.5, so a point is lost every second tick, and
						// scaleSphereOn in water removes the loss.
						switch (nowEnvType) {
						case ENV_MODE.WATER:
							if (scaleSphereOn) {
								slipDmgBuff = 0;
							} else {
								slipDmgBuff += (controllHP / 100);
								if (slipDmgBuff <= -1) {
									sysMain.seManager.playSE (
										this.gameObject
										, 89);
								}
							}
							break;
						case ENV_MODE.P_WATER:		//　潜水中

							if (scaleSphereOn) {
								slipDmgBuff += (controllHP / 200);
							} else {
								slipDmgBuff += (controllHP / 100);
							}

							if (slipDmgBuff <= -1) {
								sysMain.seManager.playSE (
									this.gameObject
									, 89);
							}
							break;
						case ENV_MODE.MAGMA:		//　溶岩
							// In magma, icecapeOn cuts the rate from 0.01 to 0.0016. A -50 amount
							// then adds -0.08 instead of -0.5, about one point per 13 ticks
							// instead of 2.
							if (icecapeOn) {
								slipDmgBuff += (controllHP * 0.0016f);
							} else {
								slipDmgBuff += (controllHP * 0.01f);
							}
							if (slipDmgBuff <= -1) {
								sysMain.seManager.playSE (
									this.gameObject
									, 89, 1, 0.95f);
							}
							break;
						case ENV_MODE.P_MAGMA:
							if (icecapeOn) {
								slipDmgBuff += (controllHP * 0.0016f);
							} else {
								slipDmgBuff += (controllHP * 0.01f);
							}

							if (slipDmgBuff <= -1) {
								sysMain.seManager.playSE (
									this.gameObject
									, 89, 1f, 0.95f);
							}
							break;
						case ENV_MODE.BARRIAR:
							slipDmgBuff += (controllHP / 100);
							if (slipDmgBuff <= -1) {
								sysMain.seManager.playSE (
									this.gameObject
									, 154);
							}
							break;
						case ENV_MODE.ZERO_G:
							slipDmgBuff += (controllHP / 100);
							break;
						case ENV_MODE.DEATH_BEAM:
							if (bookOfDeathOn) {
								slipDmgBuff += (controllHP / 200);
							} else {
								slipDmgBuff += (controllHP / 100);
							}
							if (slipDmgBuff <= -1) {
								sysMain.seManager.playSE (
									this.gameObject
									, 154);
							}
							break;
						default:		//　その他
							slipDmgBuff += (controllHP / 100);
							break;
						}


						// Whole points are written once the buffer reaches -1, and the remainder
						// is kept. Example: -1.3 writes -1 and keeps -0.3. The sound cue above
						// fires on the same tick.
						if (slipDmgBuff <= -1) {
							writeHP = Mathf.RoundToInt (slipDmgBuff);
							slipDmgBuff -= writeHP;
							sys.setPLayerHP (writeHP);
						}

					}
				} else if (controllHP > 0) {
					
					// Healing divides the amount by 100 and rounds it, then caps it so HP stays
					// within one hundredth of max HP, or 1.5 times that with spaHealOn, at most
					// 352. Example: a max of 32000 gives a cap of 320, which becomes 480 with spa
					// but is limited to 352, so HP 350 with a +5 heal writes only 2. Nothing is
					// written when HP is already at or above the cap.
					var tmpPlayerHP = sys.getPlayerHP ();
					writeHP = ((int)Mathf.Round (controllHP * 0.01f));
					var maxHP = Mathf.RoundToInt (sys.getPlayerMaxHP () * 0.01f);


					if (spaHealOn) {
						maxHP = Mathf.RoundToInt (maxHP * 1.5f);
						if (maxHP > 352) {
							maxHP = 352;
						}
					}

					var nextHP = tmpPlayerHP + writeHP;
					if (maxHP < nextHP) {
						writeHP = (int)maxHP - (int)tmpPlayerHP;
					}
					if (writeHP > 0) {
						sys.setPLayerHP (writeHP);

						sysMain.seManager.playSE (
							this.gameObject
							, 152);
					}
				}
			}
		}



		// Ground states call pickupMoveBottom and keep icepow. Every other state clears icepow,
		// and the pickup, warp, barrier-death, grip-slide, gate and stairs states also clear
		// pressFlg.
		switch(sta){
		case PLAYER_MST.SLIDE:
		case PLAYER_MST.SLIP:
		case PLAYER_MST.WALK:
			pickupMoveBottom ();
			break;
		case PLAYER_MST.GLAPSLID:
		case PLAYER_MST.GETITEM:
		case PLAYER_MST.WARP_ACTION:				//　帰還魔法中
		case PLAYER_MST.WARP_ACTION_FADE:			//　帰還魔法完了後
		case PLAYER_MST.GETITEM_J:
		case PLAYER_MST.BARRIER_DEAD:			//　バリアー死
		case PLAYER_MST.GATE:
		case PLAYER_MST.STAIRS:
			icepow = 0;
			pressFlg = false;
			break;
		default:
			icepow = 0;
			break;
		}



		// spaTimer counts down by one per frame and calls setSpaMode(0, 0) on the frame it reaches
		// 0. A value of 0 means no timer is running.
		if (spaTimer > 0) {
			spaTimer--;
			if (spaTimer < 1) {
				setSpaMode (0, 0);
			}
		}


		// ptcl_EggSkin and ptcl_InfSub are stopped while particles remain after their flags go
		// off.
		if (!spaEggOn) {
			if (ptcl_EggSkin.particleCount > 0) {
				ptcl_EggSkin.Stop (true);
			}
		}
		if (!spaSubOn) {
			if (ptcl_InfSub.particleCount > 0) {
				ptcl_InfSub.Stop (true);
			}
		}






		// Facing is published every frame, and a player facing neither way reports the ladder
		// event.
		if (look_type == LOOK_MODE.LEFT) {
			sys.addActionEvent (L2Base.PLAYERACTION.left);
		} else if (look_type == LOOK_MODE.RIGHT) {
			sys.addActionEvent (L2Base.PLAYERACTION.right);
		} else {
			sys.addActionEvent (L2Base.PLAYERACTION.ladder);
		}



		// Animation parts are refreshed last, after all state and position changes.
		// traceItemSubPosition then keeps the held item placed while the use animation runs.
		pani.checkNanameLeg ();


		pani.forceUpdate ();

		pani.callAdherePart ();

		if (this.usingAnimeActive) {
			traceItemSubPosition ();
		}

		return true;
	}


}
