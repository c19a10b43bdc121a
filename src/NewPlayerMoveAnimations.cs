/*
 * Player behaviour for firing the hammer lightning, resetting state on reuse, choosing fall, swim,
 * slide, air and slip animations, and reading attack and item keys. Every method reads and writes
 * fields shared across the partial NewPlayer class, such as sta, look_type, move_normal,
 * floatPosBuffer and the attack flags, and drives the animation object pani through setAnime and
 * setBlock. setMyorinrAttack spends every stored myornirChage point as one PanishThunder bolt:
 * first at up to three hit enemies, then at active scroll targets, then in random upward
 * directions. checkKeyActions must run each frame to turn key presses into main attack, item use
 * or sub attack state, which the other state methods then animate.
 */
using UnityEngine;
using System.Collections.Generic;
using L2Base;
using L2Base.Charcter;
using L2Task;
using L2Hit;
using L2MobTask;

/************************************

プレイヤーの実態
L2SystemCoreの直下にある
L2SystemCore.cs も確認する事
ここで追加した変数などをInit()しないと新規ゲームのときに初期化されない
ステートパターンで全部書かれている

*************************************/

//=================メインプレイヤーキャラ本人
public partial class NewPlayer : L2TaskSystemBase
{
	/// <summary>
	/// ここで武器チェックをして使うかどうかを決めとく。
	/// そりゃまぁ単発実行ならこんなふうにないもできるな
	/// </summary>
	protected void setMyorinrAttack()
	{
		// The attack flag is cleared first; a zero or negative myornirChage leaves the method with
		// no sound, icon change or bolts.
		myornirAttack = false;
		if(myornirChage > 0)
		{
            //発射開始SE
            int seObjID = sysMain.seManager.playSE(gameObject, 49, 1.0f, 1.08f);
            // The id returned by playSE is passed straight to releaseGameObjectFromPlayer.
            sysMain.seManager.releaseGameObjectFromPlayer(seObjID);

            // Every bolt, aimed or random, starts from the item renderer's position captured here.
            Vector3 taikyo = itemRenderer.transform.position;
			ptcl_spark1.Stop();
			ptcl_spark2.Stop();
			ptcl_spark3.Stop();
			
			// The flag and icon update happen before any bolt is spawned, so they apply even when
			// all charges go to random directions.
			sys.setFlagData(2,2,(short)1);  // ミョルニル変身
			sys.updateUseIcon();
			Vector3 pos;
			PanishThunder pt;
			// Only with Power Band equipped are enemies and scroll targets aimed at; without it
			// all charges fall through to the random spread below.
			if(sys.isEquipItem("Power Band"))
			{
				L2Hit.HITBUFFER hitGroup = sys.getHitDatas(L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.HIT);
				// Each slot starts at 6400, so a hit is only ranked if its squared distance from
				// taikyo is above 6400, that is, farther than 80 units.
				float pow1 = 6400;
				float pow2 = 6400;
				float pow3 = 6400;
				float temp_pow;
				float tempy;
				float tempx;
				int batta1num = -1;
				int batta2num = -1;
				int batta3num = -1;
				int punya = 0;
				Vector2 htpos;
				int i;
				for(i = 0; i < hitGroup.count; ++i)
				{
					htpos = hitGroup.data[i].hit.center;
					tempx = htpos.x - taikyo.x;
					tempy = htpos.y - taikyo.y;
					// Squared distance is compared directly, so no square root is needed for
					// ranking.
					temp_pow = tempy*tempy + tempx*tempx;
					// Hits with fire but neither thunder nor normal attack elements are skipped,
					// as are objects without a GroundCharacter component.
					if((hitGroup.data[i].element & L2Hit.HITELEMENT.ATK_FIRE) != 0 &&
						(hitGroup.data[i].element & (L2Hit.HITELEMENT.ATK_THUNDER |
						L2Hit.HITELEMENT.ATK_NORMAL)) == 0)
					{
						//炎属性のものはスルー
						continue;
					}
					else if(hitGroup.data[i].go.GetComponent<GroundCharacter>() == null)
					{
						//地上的生き物以外は対象外
						continue;
					}
					else if(pow1 < temp_pow)
					{
						pow3 = pow2;
						pow2 = pow1;
						batta3num = batta2num;
						batta2num = batta1num;
						pow1 = temp_pow;
						// This branch raises punya on every new farthest hit, while the two
						// branches below raise it only when they fill an empty slot.
						++punya;
						batta1num = i;
					}
					else if(pow2 < temp_pow)
					{
						pow3 = pow2;
						batta3num = batta2num;
						pow2 = temp_pow;
						if(batta2num < 0)
						{
							++punya;
						}
						batta2num = i;
					}
					else if(pow3 < temp_pow)
					{
						pow3 = temp_pow;
						if(batta3num < 0)
						{
							++punya;
						}
						batta3num = i;
					}
				}
				// Pass 0 uses slot 1, pass 1 slot 2 and every later pass slot 3; continue here
				// skips to the next pass when that slot is empty.
				for(i = 0;i < punya; ++i)
				{
					switch (i)
					{
					case 0:
						if (batta1num < 0)
						{
							continue;
						}
						pos = hitGroup.data[batta1num].hit.center;
						break;
					case 1:
						if(batta2num < 0)
						{
							continue;
						}
						pos = hitGroup.data[batta2num].hit.center;
						break;
					default:
						if(batta3num < 0)
						{
							continue;
						}
						pos = hitGroup.data[batta3num].hit.center;
						break;
					}
					// The target takes the player's depth from floatPosBuffer rather than the
					// hit's own z.
					pos.z = floatPosBuffer.z;

					pt = Instantiate(mjornirThunderPrefab, //「雷ちゃん」ですぞ
					                 taikyo, Quaternion.identity).GetComponent<PanishThunder>();
					
					pt.initTask();
					// Each bolt is initialised and then aimed from taikyo to pos; the same 4 and
					// false arguments are used for every bolt in this method.
					pt.setTargetPoint(4,ref taikyo ,ref pos, false);
					
					// One charge is spent per bolt; returning as soon as none remain skips the
					// scroll targets and the random spread.
					myornirChage--;
					if(myornirChage < 1)
					{
						return;
					}
				}
				if(myornirChage > 0)
				{
					// Leftover charges go to scroll targets in list order, skipping any whose
					// isTargetActive returns false.
					List<MyornirTargetScript> targList = sysMain.ScrollSystem.MyornirTargets;
					int end = targList.Count;
					for(i=0; i < end; ++i)
					{
						if(targList[i].isTargetActive())
						{
							pos = targList[i].transform.position;

							pt = Instantiate(mjornirThunderPrefab,
							                 taikyo, Quaternion.identity).GetComponent<PanishThunder>();
							
							pt.initTask();
							pt.setTargetPoint(4,ref taikyo ,ref pos, false);
							
							if(--myornirChage < 1)
							{
								break;
							}
						}
					}
				}
			}
			// Any charges still left become bolts sent 10 units from taikyo in a random upward
			// direction.
			float angle;
			float angle2;
			pos.z = taikyo.z;
			for(int i=0; i < myornirChage; ++i)
			{
				// Two random draws pick a base angle and then a small offset, with default
				// covering every other value returned.
				switch(MoveCharacterBase.getRandom(flyingSubNum))
				{
				case 0:
					angle = 70;
					break;
				case 1:
					angle = 28;
					break;
				case 2:
					angle = -14;
					break;
				case 3:
					angle = -70;
					break;
				case 4:
					angle = -42;
					break;
				case 5:
					angle = 14;
					break;
				case 6:
					angle = -56;
					break;
				case 7:
					angle = 42;
					break;
				case 8:
					angle = -28;
					break;
				default:
					angle = 56;
					break;
				}
				// Base angles run from -70 to 70 and offsets from -7.2 to +9, so after adding 90
				// the direction lies between 12.8 and 169 degrees, always above taikyo.
				angle += 90.0f;
				switch(MoveCharacterBase.getRandom(flyingSubNum))
				{
				case 0:
					angle -= 7.2f;
					break;
				case 1:
					angle += 5.4f;
					break;
				case 2:
					angle += 1.8f;
					break;
				case 3:
					angle -= 1.8f;
					break;
				case 4:
					angle -= 5.4f;
					break;
				case 5:
					angle += 3.6f;
					break;
				case 6:
					angle += 9;
					break;
				case 7:
					angle += 0;
					break;
				case 8:
					angle -= 3.6f;
					break;
				default:
					angle += 7.2f;
					break;
				}
				// Degrees to radians. Example: base 28 and offset +5.4 give 123.4 degrees, so the
				// target is about (-5.5, +8.35) from taikyo.
				angle2 = angle * 0.017453292f;
				pos.x = taikyo.x + 10.0f * Mathf.Cos(angle2);
				pos.y = taikyo.y + 10.0f * Mathf.Sin(angle2);
				pt = Instantiate(mjornirThunderPrefab, taikyo, Quaternion.identity).GetComponent<PanishThunder>();
				pt.initTask();
				pt.setTargetPoint(4,ref taikyo ,ref pos, false);
			}
			// Charges are cleared here for the paths that did not already return at zero.
			myornirChage = 0;
		}
		
	}

	/// <summary>
	/// タスクがisReUseを使って再利用されるときに上書きするとこですぞ
	/// シーンロードとかはInitだなぁ
	/// </summary>
	public void reInit()
	{
		// Only per-life state is reset here; every field set below must also be covered here when
		// it is added, or a reused player keeps stale values.
		hitdamege = 0;
		attack_count = 0;
		huttobi = 0.0f;
		ladder_stoper = false;
		lader_move = false;
		ladderwhip = true;
		myornirAttack = false;
		dashSeStart = false;

		// A reused player starts walking, facing right, with no jump, invincibility or death
		// count.
		sta = PLAYER_MST.WALK;
		
		rakka = new Vector3 (0.0f, 0.0f, 0.0f);
		move_normal = new Vector3 (0.0f, 0.0f, 0.0f);
		old_move_normal = new Vector3 (0.0f, 0.0f, 0.0f);
		yuka_normal = new Vector3 (0.0f, 0.0f, 0.0f);
		move_type = MOVE_MODE.STOP;                 // 静止
		look_type = LOOK_MODE.RIGHT;
		
		
		move_key_break = true;
		jump_type = JUMP_MODE.NON;
		jump_anime = JUMP_ANIME.NON;
		mutekitime = 0;			//無敵状態なしでStart
		trapMutekiTime = 0;
		preMuteki = 0;
		deadcounter = 0;
		envCount = 0;
		specialStageMode = 0;

		pani.setBikeMode(false);
		//サブアイテムバッファも解除
		//取得と共にSubWeaponsの起動効果で作成される謎のオブジェクト
		for(int i=0;i < subweaponBufferSize;++i)
		{
			subweaponBuffer[i] = null;
		}
		
		setAttackFlag(MAINWEAPON.NON);
		
		// Both position buffers are taken from the current transform so later per-frame deltas
		// start from the respawn point.
		pos_backup = gameObject.transform.position;
		floatPosBuffer = transform.position;
		
		narrow_mode = false;
		change_narrow = false;
		
		itemRenderObj.SetActive(false);
		
		timeStopper.resetTimeStopper();
		
		// The four press references are cleared so no crush check from a previous life carries
		// over.
		roofPress = null;
		floorPress = null;
		rightPress = null;
		leftPress = null;
		
		slipDmgBuff = 0.0f;
		
		deleteSubOverride();
		// Animation blocking is lifted last, after the sub override is removed.
		pani.setBlock(PLAYER_ANIMETION_LEVEL.NON);
	}
	/// <summary>
	/// 衝突検知して貰うオブジェクトを返す
	/// 0 = above
	/// 1 = under
	/// 2 = left
	/// 3 = right
	/// </summary>
	/// <returns>衝突検知オブジェクト</returns>
	/// <param name="dir">方向</param>
	public GameObject getCollHitObject(byte dir)
	{
		// Only 0 to 3 index hitObjects; larger values return null instead of reading past the
		// array.
		if(dir > 3 || dir < 0)
		{
			return null;
		}
		
		return hitObjects[dir];
	}
	
	//ここからprotected
	//通常時の落下設定
	protected void startFalling()
	{
		// Falling switches state to DOWN and points move_normal straight up before the animation
		// is chosen.
		sta = PLAYER_MST.DOWN;
		move_normal = Vector3.up;
		// While a main or sub attack is active the call passes false for the sixth and seventh
		// arguments and LEG as level; otherwise true and NON.
		if(getAttackFlag() != MAINWEAPON.NON || isSubAttack())
		{
			if(look_type == LOOK_MODE.LEFT)
			{
				pani.setAnime(PLAYERANIME.jumpDown,VECTOR_TYPE.LEFT,0,true,move_normal,false,false,true,PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
			}
			else
			{
				pani.setAnime(PLAYERANIME.jumpDown,VECTOR_TYPE.RIGHT,0,true,move_normal,false,false,true,PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
			}
		}
		else
		{
			if(look_type == LOOK_MODE.LEFT)
			{
				pani.setAnime(PLAYERANIME.jumpDown,VECTOR_TYPE.LEFT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON, 1.0F);
			}
			else
			{
				pani.setAnime(PLAYERANIME.jumpDown,VECTOR_TYPE.RIGHT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON, 1.0F);
			}
		}
	}

	/// <summary>
	/// Reads this frame's attack and use keys and turns them into attack flags, item orders and
	/// animations for the current state sta.
	/// </summary>
	protected void checkKeyActions(bool drawleg)
	{
		// No key action is taken at all while any dash mode is active.
		if(dashMode != 0)
		{
			return;
		}
		//メイン攻撃アニメの設定
		if(isNextMainAttack())
		{
			if (sys.getL2Keys (L2KEYS.mainattack, KEYSTATE.DOWN))
			{
				setAttackFlag (sys.getMainWeapon ());
				pani.setWhip (true);
				// A new main attack restarts attack_count and resets the double shot combo flag.
				attack_count = 0;
				pani.reSetCombFlag ();  //攻撃ボタンがtrueになってなかったらダブルショットをresetする
				switch (sta)
				{
				case PLAYER_MST.LADDER:
					pani.setNowDcount ();
					// On a ladder the attack animation is given wait 1.5 instead of 1.0 when
					// guntlet is set.
					float wait = 1.0f;
					if (guntlet)
					{
						wait = 1.5f;
					}
					if (look_type == LOOK_MODE.LEFT)
					{
						pani.animeMainAttack (attackflag, VECTOR_TYPE.LEFT, 1, false, wait);
						pani.setBlock (PLAYER_ANIMETION_LEVEL.ATTACK);
					}
					else
					{
						pani.animeMainAttack (attackflag, VECTOR_TYPE.RIGHT, 1, false, wait);
						pani.setBlock (PLAYER_ANIMETION_LEVEL.ATTACK);
					}
					break;
				case PLAYER_MST.STAIRS:
					// On stairs two opposite pause calls are made before the attack animation
					// starts, and setMainAttackAnime is told not to draw legs.
					pani.puaseAnime (false, true, true, false);
					pani.puaseAnime (true, false, false, true);
					pani.setNowDcount ();
					setMainAttackAnime (false);
					break;
				default:
					setMainAttackAnime (drawleg);
					break;
				}
			}
			else if (itemuseflag == USEITEM.NON &&
						sys.getL2Keys(L2KEYS.use, KEYSTATE.DOWN))
			{
				// SCANA sets nowitemusing at once, which stops the useitem order below; DJED and
				// all other items only set itemuseflag and so do issue the order.
				USEITEM tmpuseitem = sys.getUseItem ();
				switch (tmpuseitem)
				{
				case USEITEM.NON:
					break;
				case USEITEM.USE_SCANA:
					itemuseflag = tmpuseitem;
					nowitemusing = true;
					break;
				case USEITEM.USE_DJED:
					itemuseflag = tmpuseitem;
					break;
				default:
					itemuseflag = tmpuseitem;
					break;
				}
				if (itemuseflag != USEITEM.NON && !nowitemusing)
				{
					setActionOder (PLAYERACTIONODER.useitem);
				}
			}
		}
		else if(	sys.getL2Keys(L2KEYS.mainattack,KEYSTATE.DOWN))
		{
			// A main attack press that comes before the next attack is allowed only sets the combo
			// flag, and only with doubleShotOn.
			if (doubleShotOn)
			{
				//ダブルショット時の設定
				pani.setCombFlag ();
			}
		}

		if (sys.getL2Keys (L2KEYS.subattack, KEYSTATE.DOWN))
		{
			if (isNextSubAttack())	//開始フレームの判定は上で行っているので通常のサブ攻撃、もしくはシールドロー
			{
				SUBWEAPON tmpweapon;
				// With dogooOn the weapon is always SUB_DOGU_BEAM and the ammo count is not
				// checked.
				if (dogooOn)
				{
					tmpweapon = SUBWEAPON.SUB_DOGU_BEAM;
				}
				else
				{
					tmpweapon = sys.getSubWeapon ();
				}
				if (tmpweapon != SUBWEAPON.NON)
				{
					bool startActionSW = false;
					if (dogooOn || sys.getSubWeaponNum (
						sys.getSubWeaponBullet ()) > 0)
					{
						startActionSW = true;
					}
					else if(tmpweapon == SUBWEAPON.SUB_GUN)
					{
						//ここはそうだなチェック入れるゾ
						//鉄砲取得したついでに微妙に弾が残ってる場合もあるはずだから
						
						short regunsum = 0;
						if(sys.getFlag(0, "pistolBox", ref regunsum))
						{
							if(regunsum > 0)
							{
								sys.setSubWeapon(SUBWEAPON.SUB_REGUN);
								tmpweapon = SUBWEAPON.SUB_REGUN;
								startActionSW = true;
							}
						}
					}
					if (startActionSW)
					{
						setSubAttackFlag (tmpweapon);
						switch (sta)
						{
						case PLAYER_MST.LADDER:
							// Ladder and stairs pass false to setSubAttackAnime; every other state
							// passes true.
							setSubAttackAnime (tmpweapon, false);
							break;
						case PLAYER_MST.STAIRS:
							pani.puaseAnime (false, true, true, false);
							pani.puaseAnime (true, false, false, true);
							setSubAttackAnime (tmpweapon, false);
							break;
						default:
							setSubAttackAnime (tmpweapon, true);
							break;
						}
					}
				}
			}
			else if(shield_on)
			{
				pani.setShieldMode(0);     //盾を解除
				subattackflag = SUBWEAPON.NON;
				shield_on = false;
				sysMain.seManager.playSE(gameObject,140,1.0f,0.40f); 
			}
		}
	}
	
	//----抵抗によるアニメを改良して
	protected void swimAnimation(bool bodyAnimeFlg)
	{
		if(!usingAnimeActive && sys.getL2Keys(L2KEYS.left,KEYSTATE.NORMAL))
		{
			pani.setAnime(PLAYERANIME.swim,VECTOR_TYPE.LEFT,0,true,move_normal,bodyAnimeFlg,bodyAnimeFlg,true,
				              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
		}
		else if(!usingAnimeActive && sys.getL2Keys(L2KEYS.right,KEYSTATE.NORMAL))
		{
			pani.setAnime(PLAYERANIME.swim,VECTOR_TYPE.RIGHT,0,true,move_normal,bodyAnimeFlg,bodyAnimeFlg,true,
				              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
		}
		else if(forceAccl.x < 0.0f)
		{
			if(look_type == LOOK_MODE.LEFT)
			{
				pani.setAnime(PLAYERANIME.swimStream1,VECTOR_TYPE.LEFT,0,true,move_normal,bodyAnimeFlg,bodyAnimeFlg,true,
				              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
			}
			else
			{
				pani.setAnime(PLAYERANIME.swimStream2,VECTOR_TYPE.RIGHT,0,true,move_normal,bodyAnimeFlg,bodyAnimeFlg,true,
				              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
			}
		}
		else if(forceAccl.x > 0.0f)
		{
			if(look_type == LOOK_MODE.LEFT)
			{
				pani.setAnime(PLAYERANIME.swimStream2,VECTOR_TYPE.LEFT,0,true,move_normal,bodyAnimeFlg,bodyAnimeFlg,true,
				              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
			}
			else
			{
				pani.setAnime(PLAYERANIME.swimStream1,VECTOR_TYPE.RIGHT,0,true,move_normal,bodyAnimeFlg,bodyAnimeFlg,true,
				              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
			}
		}
		else
		{
			PLAYERANIME tempanime;
			// Only vertical force gives swimStreamUD; no force at all gives the plain swim
			// animation.
			if(forceAccl.y != 0.0f)
			{
				tempanime = PLAYERANIME.swimStreamUD;
			}
			else
			{
				tempanime = PLAYERANIME.swim;
			}
			if(look_type == LOOK_MODE.LEFT)
			{
				pani.setAnime(tempanime,VECTOR_TYPE.LEFT,0,true,move_normal,bodyAnimeFlg,bodyAnimeFlg,true,
				              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
			}
			else
			{
				pani.setAnime(tempanime,VECTOR_TYPE.RIGHT,0,true,move_normal,bodyAnimeFlg,bodyAnimeFlg,true,
				              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
			}
		}
	}

	protected void setSlideAnimation()
	{
		// Sliding clears the main attack; shield sub weapons are kept and any other sub weapon is
		// cleared.
		setAttackFlag(MAINWEAPON.NON);
		switch(subattackflag)
		{
		case SUBWEAPON.SUB_SHIELD1:
		case SUBWEAPON.SUB_SHIELD2:
		case SUBWEAPON.SUB_SHIELD3:
			break;
		default:
			setSubAttackFlag(SUBWEAPON.NON);
			break;
		}
		// slide is used when move_normal.x points the way the player faces, jumpSlip when it does
		// not; an x of exactly 0 counts as facing right.
		if(look_type == LOOK_MODE.LEFT)
		{
			if(move_normal.x < 0)
			{
				pani.setAnime(PLAYERANIME.slide,VECTOR_TYPE.LEFT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON, 1.0F);
			}
			else
			{
				pani.setAnime(PLAYERANIME.jumpSlip,VECTOR_TYPE.LEFT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON, 1.0F);
			}
		}
		else
		{
			if(move_normal.x < 0)
			{
				pani.setAnime(PLAYERANIME.jumpSlip,VECTOR_TYPE.RIGHT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON, 1.0F);
			}
			else
			{
				pani.setAnime(PLAYERANIME.slide,VECTOR_TYPE.RIGHT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON, 1.0F);
			}
		}
	}

	protected void inAirAnimation()
	{
		// The two weapon animation flags passed to setAnime are true unless usingAnimeActive is
		// set.
		bool disableWeaponAnimeFlg = true;
		if(usingAnimeActive)
		{
			disableWeaponAnimeFlg = false;
		}

		move_normal = Vector3.up;

		switch(nowEnvType)
		{
		// In water, magma, their P_ variants and zero gravity an active dash is ended and the
		// shield restored before any animation is chosen.
		case ENV_MODE.WATER:
		case ENV_MODE.MAGMA:
		case ENV_MODE.P_WATER:
		case ENV_MODE.P_MAGMA:
		case ENV_MODE.ZERO_G:
			if(dashMode != 0)
			{
				recoverShield();
				dashMode = 0;
			}
			// Underwater only START, TOP and END differ; START and all other jump phases use the
			// swim animation.
			switch(jump_anime)
			{
			case JUMP_ANIME.START:
				swimAnimation(disableWeaponAnimeFlg);
				break;
			case JUMP_ANIME.TOP:
				if(look_type == LOOK_MODE.LEFT)
				{
					pani.setAnime(PLAYERANIME.jumpTop,VECTOR_TYPE.LEFT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				else
				{
					pani.setAnime(PLAYERANIME.jumpTop,VECTOR_TYPE.RIGHT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				break;
			case JUMP_ANIME.END:
				// Landing picks squatStart when pani.getSQW() is true, else jumpEnd; both pass 1
				// as the third argument where the other jump phases pass 0.
				if (pani.getSQW())
				{
					if(look_type == LOOK_MODE.LEFT)
					{
						pani.setAnime(PLAYERANIME.squatStart,VECTOR_TYPE.LEFT,1,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
						              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
					}
					else
					{
						pani.setAnime(PLAYERANIME.squatStart,VECTOR_TYPE.RIGHT,1,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
						              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
					}
				}
				else
				{
					if(look_type == LOOK_MODE.LEFT)
					{
						pani.setAnime(PLAYERANIME.jumpEnd,VECTOR_TYPE.LEFT,1,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
						              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
					}
					else
					{
						pani.setAnime(PLAYERANIME.jumpEnd,VECTOR_TYPE.RIGHT,1,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
						              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
					}
				}
				break;
				
			default:
				swimAnimation(disableWeaponAnimeFlg);
				break;
			}
			break;
		default:
			// On land each jump phase has its own animation; a jump_anime value not listed here,
			// such as NON, leaves the current animation unchanged.
			switch(jump_anime)
			{
			case JUMP_ANIME.START:
				if(look_type == LOOK_MODE.LEFT)
				{
					pani.setAnime(PLAYERANIME.jumpStart,VECTOR_TYPE.LEFT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				else
				{
					pani.setAnime(PLAYERANIME.jumpStart,VECTOR_TYPE.RIGHT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				break;
			case JUMP_ANIME.UP1:
				if(look_type == LOOK_MODE.LEFT)
				{
					pani.setAnime(PLAYERANIME.jumpUp1,VECTOR_TYPE.LEFT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				else
				{
					pani.setAnime(PLAYERANIME.jumpUp1,VECTOR_TYPE.RIGHT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				break;
			case JUMP_ANIME.UP2:
				if(look_type == LOOK_MODE.LEFT)
				{
					pani.setAnime(PLAYERANIME.jumpUp2,VECTOR_TYPE.LEFT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				else
				{
					pani.setAnime(PLAYERANIME.jumpUp2,VECTOR_TYPE.RIGHT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				break;
			case JUMP_ANIME.TOP:
				if(look_type == LOOK_MODE.LEFT)
				{
					pani.setAnime(PLAYERANIME.jumpTop,VECTOR_TYPE.LEFT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				else
				{
					pani.setAnime(PLAYERANIME.jumpTop,VECTOR_TYPE.RIGHT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				break;
			case JUMP_ANIME.DOWN:
				if(look_type == LOOK_MODE.LEFT)
				{
					pani.setAnime(PLAYERANIME.jumpDown,VECTOR_TYPE.LEFT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				else
				{
					pani.setAnime(PLAYERANIME.jumpDown,VECTOR_TYPE.RIGHT,0,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
					              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
				}
				break;
			case JUMP_ANIME.END:
				if(pani.getSQW())
				{
					if(look_type == LOOK_MODE.LEFT)
					{
						pani.setAnime(PLAYERANIME.squatStart,VECTOR_TYPE.LEFT,1,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
						              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
					}
					else
					{
						pani.setAnime(PLAYERANIME.squatStart,VECTOR_TYPE.RIGHT,1,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
						              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
					}
				}
				else
				{
					if(look_type == LOOK_MODE.LEFT)
					{
						pani.setAnime(PLAYERANIME.jumpEnd,VECTOR_TYPE.LEFT,1,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
						              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
					}
					else
					{
						pani.setAnime(PLAYERANIME.jumpEnd,VECTOR_TYPE.RIGHT,1,true,move_normal,disableWeaponAnimeFlg,disableWeaponAnimeFlg,true,
						              PLAYER_ANIMETION_LEVEL.LEG, 1.0F);
					}
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// 梯子を登って梯子の先にジャンプすると梯子終了地点にオブジェクトがいるとおかしく慣れるのを抑止するために
	/// Ladderから上がって梯子脱出をしているように表示する
	/// </summary>
	public void forceLadderTop()
	{
		// Setting ladder_stoper together with LADDERTOP state shows the player as finishing the
		// ladder climb.
		ladder_stoper = true;
		if(look_type == LOOK_MODE.LEFT)
		{
			pani.setAnime(PLAYERANIME.updownEnd,VECTOR_TYPE.LEFT,1,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON, 1.0F);
		}
		else
		{
			pani.setAnime(PLAYERANIME.updownEnd,VECTOR_TYPE.RIGHT,1,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON, 1.0F);
		}
		
		sta = PLAYER_MST.LADDERTOP;
	}

	protected void gripPillarCheck()
	{
		// The ray starts at gripX and the current height, at depth 0, so it tests the pillar
		// column rather than the body position.
		Vector3 temppos = floatPosBuffer;
		temppos.z = 0;
		temppos.x = gripX;
		// Direction 3 is cast when moving left and direction 1 otherwise, both 10 units long; the
		// hit goes to hitbackup.
		if (move_type == MOVE_MODE.LEFT)
		{
			if (!L2Math.MyRayCast (ref temppos, 3, out hitbackup, 10.0f, true))
			{
				// Losing the pillar drops horizontal fall speed and depth to zero before falling
				// starts.
				rakka.x = 0.0f;
				floatPosBuffer.z = 0.0f;
				startFalling();
			}
		}
		else
		{
			if (!L2Math.MyRayCast (ref temppos, 1, out hitbackup, 10.0f, true))
			{
				rakka.x = 0.0f;
				floatPosBuffer.z = 0.0f;
				startFalling();
			}
		}
	}

	protected void particlePause(bool psflg)
	{
		int i;
		ParticleSystem.MainModule mo;
		//psflgはパーティクルをポーズ状態にするかどうか
		if (psflg)
		{
			if (!particlePauseFlag)
			{
				particlePauseFlag = true;
				for (i = 0; i < ptclsCount; ++i)
				{
					// Only systems that have live particles at the moment of the call are paused
					// or resumed.
					if (ptcls [i].particleCount > 0)
					{
						mo = ptcls [i].main;
						// MainModule is a struct, but its setters write through to the particle
						// system, so this local copy is enough.
						mo.simulationSpeed = 0.0f;
					}
				}
			}
		}
		else if (particlePauseFlag)
		{
			particlePauseFlag = false;
			for (i = 0; i < ptclsCount; ++i)
			{
				if (ptcls [i].particleCount > 0)
				{
					mo = ptcls [i].main;
					mo.simulationSpeed = 1.0f;
				}
			}
		}
	}

	protected void slipSeFunc()
	{
		// The sound plays only while slipSeFlg is set and icepow is beyond ±0.6; clearing the flag
		// keeps later calls silent until it is set again.
		if(slipSeFlg && (icepow < -0.6f || icepow > 0.6f))
		{
			slipSeFlg = false;
			sysMain.seManager.playSE(gameObject,281,0.70f,1.10f);
		}
	}

	protected void setToSlipAction(ref Vector3 localpos)
	{
		//floatposを対象にしちゃダメ
		float ssx = (localpos.x - prePlayerPos.x);
		// Slip speed is the full 2D distance moved since prePlayerPos, signed by the x change.
		// Example: dx -3, dy 4 give 5, so slipForceVect.x is -5.
		float ssy = (localpos.y - prePlayerPos.y);
		float ssp = Mathf.Sqrt(ssx * ssx + ssy*ssy);
		if(ssx < 0)
		{
			slipForceVect.x = -ssp;
		}
		else if(ssx > 0)
		{
			slipForceVect.x = ssp;
		}
		else
		{
			slipForceVect.x = 0.0f;
		}
		// Vertical slip force is always zero; the vertical movement only adds to the horizontal
		// speed.
		slipForceVect.y = 0;
		
		sta = PLAYER_MST.SLIP;
		// Squatting and animation blocking are cleared so the slip animation can take over at
		// once.
		pani.setSQW(false);
		pani.setBlock(PLAYER_ANIMETION_LEVEL.NON);
		switch(look_type)
		{
		case LOOK_MODE.RIGHT:
			pani.setAnime(PLAYERANIME.slip,VECTOR_TYPE.RIGHT,0,true,move_normal,true,true,true, PLAYER_ANIMETION_LEVEL.NON, 1.0F);
			break;
		case LOOK_MODE.LEFT:
			pani.setAnime(PLAYERANIME.slip,VECTOR_TYPE.LEFT,0,true,move_normal,true,true,true, PLAYER_ANIMETION_LEVEL.NON, 1.0F);
			break;
		}
		// Of the foot conditions only ICE plays the slip sound, and only through the icepow check
		// in slipSeFunc.
		switch(footCon)
		{
		case FOOT_CONDITION.NORMAL:
			break;
		case FOOT_CONDITION.WATER:
			break;
		case FOOT_CONDITION.ICE:
			slipSeFunc();
			break;
		case FOOT_CONDITION.POISON:
			break;
		default:
			break;
		}
		// The drop counter restarts each time a slip begins.
		dropdownCounter = 0;
	}
}
