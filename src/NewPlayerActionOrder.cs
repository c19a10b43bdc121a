/*
 * Turns action orders from other code into player state changes, and adds helpers for animation
 * overrides, positioning, collision casts and weapon damage. setActionOder is the main entry. Each
 * order writes the state field sta, often saves the prior state in returnSta, and either switches
 * to a standalone Animator object (menu, pause, warp) or starts a pani animation. actionHide,
 * animeModeEndFlag, itemRenderBackup and currentAnimator carry over between calls. Later queries
 * such as canCostumeChange and isOverrideAnimeEnd read these fields. setPlayerAnimeOverride clears
 * aoGrCheck, so setAnimeOverrideGroundCheck must come after it, and setGurdianFinishRecoverFlag
 * must come before finishLifeRecoverAction.
 */
using UnityEngine;
using L2Base;
using L2Base.Charcter;
using L2Hit;
using L2Task;

public partial class NewPlayer : L2TaskSystemBase
{
	//他から呼び出し用
	/// <summary>
	/// プレイヤーの行動を指定して行動を終了する
	/// </summary>
	public bool	setActionOder(PLAYERACTIONODER ao){
		// Stays true unless setweight, ingate or useitem finds a main or sub attack in progress;
		// every branch returns it.
		bool retflag = true;
	
		// Records that the item sprite was showing when the order arrived. Only this line sets it
		// true; wait and warpAnime clear it.
		if(itemRenderObj.activeSelf){
			itemRenderBackup = true;
		}

		// menuAnime, pauseAnime, warpWait and warpAnime return from inside their cases, so they
		// skip the hide reset and item-use cleanup in default.
		switch(ao){
			case PLAYERACTIONODER.menuAnime:
			{
				// Hides the pani-driven player and shows only the menu animation object; the other
				// three animation objects are switched off.
				pani.hide(true);
				actionHide = true;

				animeModeEndFlag = false;
				menuAnimeObj.SetActive(true);
				pauseAnimeObj.SetActive(false);
				warpActionAnimeObj.SetActive(false);
				warpWaitAnimeObj.SetActive(false);


				if(itemRenderBackup){
					itemRenderObj.SetActive(false);
				}

				// Freezes the previously playing standalone Animator before another replaces it;
				// otherwise the old clip would keep running behind the new one.
				if(currentAnimator != null){
					currentAnimator.speed = 0;
				}
				currentAnimator = menuAnimeObj.GetComponent<Animator>();
				currentAnimator.speed = 1;
				// Plays on layer 0 from normalized time 0, so the clip starts from its beginning
				// on every order.
				currentAnimator.Play(0,0,0);


				// Saved so canCostumeChange can judge the state the player had before entering
				// UNITY_MODE.
				returnSta = sta;

				sta = PLAYER_MST.UNITY_MODE;

				return retflag;
			}
			// Same steps as menuAnime but with the pause animation object active.
			case PLAYERACTIONODER.pauseAnime:
			{
				pani.hide(true);
				actionHide = true;

				animeModeEndFlag = false;

				if(itemRenderBackup){
					itemRenderObj.SetActive(false);
				}

				menuAnimeObj.SetActive(false);
				pauseAnimeObj.SetActive(true);
				warpActionAnimeObj.SetActive(false);
				warpWaitAnimeObj.SetActive(false);


				if(currentAnimator != null){
					currentAnimator.speed = 0;
				}
				currentAnimator = pauseAnimeObj.GetComponent<Animator>();
				currentAnimator.speed = 1;
				currentAnimator.Play(0,0,0);


				returnSta = sta;

				sta = PLAYER_MST.UNITY_MODE;
				
				return retflag;
			}
			// Shows the warp-wait object without starting any Animator, and leaves returnSta as it
			// was. currentAnimator becomes null, so the next order has nothing to freeze.
			case PLAYERACTIONODER.warpWait:
			{
				pani.hide(true);
				actionHide = true;

				animeModeEndFlag = false;

				menuAnimeObj.SetActive(false);
				pauseAnimeObj.SetActive(false);
				warpActionAnimeObj.SetActive(false);
				warpWaitAnimeObj.SetActive(true);


				if(currentAnimator != null){
					currentAnimator.speed = 0;
				}
				currentAnimator = null;

				sta = PLAYER_MST.UNITY_MODE;
				
				return retflag;
			}
			case PLAYERACTIONODER.warpAnime:
			{
				// Drops the recorded item-visible state. This case never hides itemRenderObj
				// itself.
				itemRenderBackup = false;
				pani.hide(true);
				actionHide = true;
				
				animeModeEndFlag = false;
				
				menuAnimeObj.SetActive(false);
				pauseAnimeObj.SetActive(false);
				warpActionAnimeObj.SetActive(true);
				warpWaitAnimeObj.SetActive(false);
				
				
				if(currentAnimator != null){
					currentAnimator.speed = 0;
				}

				// Detaches the warp animation object from its parent so it keeps its world
				// placement while the player moves.
				warpActionAnimeObj.transform.SetParent( null );
				// Stops the scroll system from following the player during the warp.
				sysMain.ScrollSystem.setPlayerTraceMode(false);
				// Zeroes fall and carried movement so no leftover motion applies after the warp.
				rakka.x = 0;
				rakka.y = 0;
				rakka.z = 0;
				preMoveVect.x = 0;
				preMoveVect.y = 0;
				currentAnimator = warpActionAnimeObj.GetComponent<Animator>();
				currentAnimator.speed = 1;
				currentAnimator.Play(0,0,0);

				SoundEffectManager seMan = sys.getL2SystemCore().seManager;
				// Plays the warp sound on the player object, then passes the returned handle
				// straight to releaseGameObjectFromPlayer.
				seMan.releaseGameObjectFromPlayer( seMan.playSE(gameObject, L2SoundManager.DEFINE.Sumeputaapu ));

				// Unlike the other three animation cases, this one ends in WARP_ACTION instead of
				// UNITY_MODE.
				sta = PLAYER_MST.WARP_ACTION;
				
				return retflag;
			}
			default:
			{
				// Any order except hide leaves hide mode. Hide keeps it so the player stays
				// invisible.
				if(actionHide && ao != PLAYERACTIONODER.hide ){
					resetHideMode();
				}
			// Ends an item use in progress: hides the sprite and clears the item flag. The sub
			// weapon is cleared only when the item was SUB_ANKH.
			if(nowitemusing){
				nowitemusing = false;
				itemRenderObj.SetActive(false);
				
				if(itemuseflag == USEITEM.SUB_ANKH){
					setSubAttackFlag(SUBWEAPON.NON);
				}
				setUseItemFlag(USEITEM.NON);
			}

			switch(ao){
				case PLAYERACTIONODER.hide:
					{
						// Hide goes to ANIME_MODE, and also turns off the player's fog mask and
						// light.
						sta = PLAYER_MST.ANIME_MODE;
						
						pani.hide(true);
						actionHide = true;

						animeModeEndFlag = false;
						sysMain.ScrollSystem.setFogPlayerMaskActive(false);
						playerLight.enabled = false;
					}
					break;

				case PLAYERACTIONODER.hangman:
					{
						// Starts a hang with full power 100 and zeroed direction and damage
						// counters, shown with the swimStreamUD animation in the facing direction.
						totalHangPower = 100;
						preHangDir = 0;
						hangDmg = 0;

						sta = PLAYER_MST.HANGMAN;
						if(look_type == LOOK_MODE.LEFT){
							pani.setAnime(PLAYERANIME.swimStreamUD,VECTOR_TYPE.LEFT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.ATTACK);
						}else{
							pani.setAnime(PLAYERANIME.swimStreamUD,VECTOR_TYPE.RIGHT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.ATTACK);
						}
						

					}
					break;
				case PLAYERACTIONODER.setweight:

					// Refused during a main or sub attack: returns false and leaves sta and the
					// animation unchanged.
					if(isMainAttack() || isSubAttack()){
						retflag = false;
					}else{

						sta = PLAYER_MST.WEIGHT;
						if(look_type == LOOK_MODE.LEFT){
							pani.setAnime(PLAYERANIME.omori,VECTOR_TYPE.LEFT,1,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.JUMPTURN);
						}else{
							pani.setAnime(PLAYERANIME.omori,VECTOR_TYPE.RIGHT,1,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.JUMPTURN);
						}
					}
					break;
				// Refused during an attack the same way. Otherwise it enters GATE with horizontal
				// and vertical motion zeroed, and the enter animation always uses
				// VECTOR_TYPE.LEFT.
				case PLAYERACTIONODER.ingate:
					if(isMainAttack() || isSubAttack()){
						retflag = false;
					}else{

					sta = PLAYER_MST.GATE;

					rakka.x = 0;
					rakka.y = 0;
					preMoveVect.x = 0;
					preMoveVect.y = 0;

						pani.setAnime(PLAYERANIME.enter,VECTOR_TYPE.LEFT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.JUMPTURN);
					}
					break;
				// Clears every attack and item flag and saves the current state before waiting on
				// an event.
				case PLAYERACTIONODER.eventwait:
					{
						setAttackFlag(MAINWEAPON.NON);
						setSubAttackFlag(SUBWEAPON.NON);
						setUseItemFlag(USEITEM.NON);

						returnSta = sta;
						sta = PLAYER_MST.EVENTWAIT;
					}
					break;
				case PLAYERACTIONODER.getitem:
					// The main weapon is always cleared, but an active shield (SUB_SHIELD1 to 3)
					// is kept and any other sub weapon is cleared.
					setAttackFlag(MAINWEAPON.NON);
					switch(subattackflag){
						case SUBWEAPON.SUB_SHIELD1:
						case SUBWEAPON.SUB_SHIELD2:
						case SUBWEAPON.SUB_SHIELD3:
							//何もしない;
							break;
						default:
							setSubAttackFlag(SUBWEAPON.NON);
							break;
					}
					setUseItemFlag(USEITEM.NON);

						returnSta = sta;
						// Ladder, stair, jump, damage, water and the GLAP states use the airborne
						// pickup animation and GETITEM_J. All other states use the ground pickup
						// and GETITEM.
						switch(sta){
							case PLAYER_MST.LADDER:
							case PLAYER_MST.LADDERTOP:
							case PLAYER_MST.JUMP:
							case PLAYER_MST.DMG:
							case PLAYER_MST.WATER:
							case PLAYER_MST.STAIRS:
							case PLAYER_MST.GLAP:
							case PLAYER_MST.GLAPWAIT:
							case PLAYER_MST.GLAPJUMP:
							case PLAYER_MST.GLAPSLID:
							case PLAYER_MST.LADDER_TOP_WAIT:
								pani.setAnime(PLAYERANIME.getItemStartJ,VECTOR_TYPE.LEFT,1,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.JUMPTURN);
								sta = PLAYER_MST.GETITEM_J;
								break;
							default:
								pani.setAnime(PLAYERANIME.getItemStartL,VECTOR_TYPE.LEFT,1,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.JUMPTURN);
								sta = PLAYER_MST.GETITEM;
								break;
						}
					{
						// Puts the item sprite back to unit scale and hides it; useitem later
						// enlarges it to 100 on x and y.
						Vector3	vect;
						vect.x = 1;
						vect.y = 1;
						vect.z = 1;
						itemRenderObj.transform.localScale = vect;
					}
					itemRenderObj.SetActive(false);
					break;
				case PLAYERACTIONODER.useitem:
					//今ボタン押しているけど
					if(isMainAttack() || isSubAttack() ){
						retflag = false;
					}
					// Only WALK passes true as the eighth setAnime argument, and only STAIRS uses
					// the ATTACK level. Every other state gets the default form.
					switch(sta){
					case PLAYER_MST.LADDER:
						if(look_type == LOOK_MODE.LEFT){
							pani.setAnime(PLAYERANIME.useItem,VECTOR_TYPE.LEFT,1,true,move_normal,true,true,false,PLAYER_ANIMETION_LEVEL.JUMPTURN);
						}else{
							pani.setAnime(PLAYERANIME.useItem,VECTOR_TYPE.RIGHT,1,true,move_normal,true,true,false,PLAYER_ANIMETION_LEVEL.JUMPTURN);
						}
						break;
					case PLAYER_MST.STAIRS:
						if(look_type == LOOK_MODE.LEFT){
							pani.setAnime(PLAYERANIME.useItem,VECTOR_TYPE.LEFT,1,true,move_normal,true,true,false,PLAYER_ANIMETION_LEVEL.ATTACK);
						}else{
							pani.setAnime(PLAYERANIME.useItem,VECTOR_TYPE.RIGHT,1,true,move_normal,true,true,false,PLAYER_ANIMETION_LEVEL.ATTACK);
						}
						break;
					case PLAYER_MST.WALK:
						if(look_type == LOOK_MODE.LEFT){
							pani.setAnime(PLAYERANIME.useItem,VECTOR_TYPE.LEFT,1,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.JUMPTURN);
						}else{
							pani.setAnime(PLAYERANIME.useItem,VECTOR_TYPE.RIGHT,1,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.JUMPTURN);
						}
						break;
					default:
						if(look_type == LOOK_MODE.LEFT){
							pani.setAnime(PLAYERANIME.useItem,VECTOR_TYPE.LEFT,1,true,move_normal,true,true,false,PLAYER_ANIMETION_LEVEL.JUMPTURN);
						}else{
							pani.setAnime(PLAYERANIME.useItem,VECTOR_TYPE.RIGHT,1,true,move_normal,true,true,false,PLAYER_ANIMETION_LEVEL.JUMPTURN);
						}
						break;
					}

					Sprite sprite;

					// Picks the held item's icon from useIcons at indexes 0 to 15 (index 10 is not
					// in the table). Any item not listed falls back to index 0, the same icon as
					// SUB_ANKH.
					switch(itemuseflag){
					case USEITEM.SUB_ANKH		:	sprite = useIcons[0];		break;
					case USEITEM.USE_BATTERY	:	sprite = useIcons[1];		break;
					case USEITEM.USE_BEHERIT	:	sprite = useIcons[2];		break;
					case USEITEM.USE_CRYSTAL_P	:	sprite = useIcons[3];		break;
					case USEITEM.USE_CRYSTAL_S	:	sprite = useIcons[4];		break;
					case USEITEM.USE_DJED		:	sprite = useIcons[5];		break;
					case USEITEM.USE_EGG		:	sprite = useIcons[6];		break;
					case USEITEM.USE_G_PIPE		:	sprite = useIcons[7];		break;
					case USEITEM.USE_GEAR		:	sprite = useIcons[8];		break;
					case USEITEM.HOLY_GRAIL		:	sprite = useIcons[9];		break;
					// The lamp reads flag (2, 5): a value of 2 sets timestopActive, and anything
					// else clears it. In both cases, and for every flyingSubType, the icon is
					// useIcons[flyingSubNum].
					case USEITEM.USE_LAMP		:{
							short st = 0;
							sys.getFlag(2 , 5 , ref st );//フラグ取得
							if(st == 2) {
								timestopActive = true;
								switch (flyingSubType){
								case 0:sprite = useIcons[flyingSubNum];break;
								case 1:sprite = useIcons[flyingSubNum];break;
								case 2:sprite = useIcons[flyingSubNum];break;
								case 3:sprite = useIcons[flyingSubNum];break;
								case 4:sprite = useIcons[flyingSubNum];break;
								default:sprite = useIcons[flyingSubNum];break;
								}
							} else {
								timestopActive = false;
								switch (flyingSubType){
								case 0:sprite = useIcons[flyingSubNum];break;
								case 1:sprite = useIcons[flyingSubNum];break;
								case 2:sprite = useIcons[flyingSubNum];break;
								case 3:sprite = useIcons[flyingSubNum];break;
								case 4:sprite = useIcons[flyingSubNum];break;
								default:sprite = useIcons[flyingSubNum];break;
								}
							}
						}				break;
					case USEITEM.USE_TALISMAN	:	sprite = useIcons[11];		break;
					case USEITEM.USE_MJOLNIR	:	sprite = useIcons[12];		break;
					case USEITEM.USE_P_KEY		:	sprite = useIcons[13];		break;
					case USEITEM.USE_PEPPER		:	sprite = useIcons[14];		break;
					case USEITEM.USE_VESSEL		:	sprite = useIcons[15];		break;
					default:	sprite = useIcons[0];break;
					}

					itemRenderer.sprite = sprite;

					{
						// Enlarges the sprite to 100 on x and y and keeps its z scale.
						Vector3 vec = itemRenderObj.transform.localScale;
						vec.x = 100;
						vec.y = 100;
						itemRenderObj.transform.localScale = vec;
					}


					// Marks the use animation as active, shows the sprite and moves it to its held
					// position via traceItemSubPosition.
					usingAnimeActive = true;
					itemRenderObj.SetActive(true);


					traceItemSubPosition();
					
		
					break;
				case PLAYERACTIONODER.wait:
					{
						// Full return to normal control. It clears attack and item flags, the
						// saved item-visible state, slip force and a queued jump, then reapplies
						// any shield stance.
						setAttackFlag(MAINWEAPON.NON);
						setSubAttackFlag(SUBWEAPON.NON);
						setUseItemFlag(USEITEM.NON);

						itemRenderBackup = false;

						slipForceVect.x = 0;
						slipForceVect.y = 0;
						slipForceVect.z = 0;

						nextjump = false;

						recoverShield();

						RaycastHit raycasthit;
						// If ground is found below, the player goes to WALK with the wait
						// animation. If not, horizontal and vertical fall speed are zeroed and the
						// player starts falling in DOWN with jumpDown.
						if(hitCheckBottom(out raycasthit)){
							sta = PLAYER_MST.WALK;
							if(look_type == LOOK_MODE.LEFT){
								pani.setAnime(PLAYERANIME.wait,VECTOR_TYPE.LEFT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.ATTACK);
							}else{
								pani.setAnime(PLAYERANIME.wait,VECTOR_TYPE.RIGHT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.ATTACK);
							}

						}else{
							rakka.x = 0;
							rakka.y = 0;
							sta = PLAYER_MST.DOWN;
							if(look_type == LOOK_MODE.LEFT){
								pani.setAnime(PLAYERANIME.jumpDown,VECTOR_TYPE.LEFT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.ATTACK);
							}else{
								pani.setAnime(PLAYERANIME.jumpDown,VECTOR_TYPE.RIGHT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.ATTACK);
							}
							//落下中


						}
					}
					break;
				case PLAYERACTIONODER.victorydance:
					// Clears attacks and all slip, fall and carried motion, then plays the fanfare
					// while in WALK state.
					setAttackFlag(MAINWEAPON.NON);
					setSubAttackFlag(SUBWEAPON.NON);
					setUseItemFlag(USEITEM.NON);
					
					slipForceVect.x = 0;
					slipForceVect.y = 0;
					slipForceVect.z = 0;

					rakka.x = 0;
					rakka.y = 0;
					rakka.z = 0;
					preMoveVect.x = 0;
					preMoveVect.y = 0;

					nextjump = false;

					sta = PLAYER_MST.WALK;

					if(look_type == LOOK_MODE.LEFT){
						pani.setAnime(PLAYERANIME.fanfale,VECTOR_TYPE.LEFT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.ATTACK);
					}else{
						pani.setAnime(PLAYERANIME.fanfale,VECTOR_TYPE.RIGHT,0,true,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.ATTACK);
					}


					break;
				}
				return retflag;
			}
		}
	}


	public bool	isPlayerHide(){
		return actionHide;
	}

	//走ってる？
	public bool	isDash(){
		// Any nonzero dashMode counts as dashing.
		return (dashMode != 0);
	}

	public void	setPlayerAnimeOverride(PLAYERANIME anm , int loop , bool dynamic = true){
		// PLAYERANIME.non makes the call do nothing, with state and flags left untouched.
		if(anm != PLAYERANIME.non){
			setAttackFlag(MAINWEAPON.NON);
			setSubAttackFlag(SUBWEAPON.NON);
			setUseItemFlag(USEITEM.NON);

			slipForceVect.x = 0;
			slipForceVect.y = 0;
			slipForceVect.z = 0;

			// Ending a dash also zeroes horizontal fall speed, so dash momentum does not carry
			// into the animation.
			if(dashMode != 0){
				dashMode = 0;
				rakka.x = 0;
			}


			sta = PLAYER_MST.ANIME_MODE;
			// Cleared so isOverrideAnimeEnd reports false until the override animation finishes.
			animeModeEndFlag = false;
			pani.setSQW(false);
			pani.setBlock(PLAYER_ANIMETION_LEVEL.NON);


			if(look_type == LOOK_MODE.LEFT){
				pani.setAnime(anm,VECTOR_TYPE.LEFT,loop,dynamic,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON );
			}else{
				pani.setAnime(anm,VECTOR_TYPE.RIGHT,loop,dynamic,move_normal,true,true,true,PLAYER_ANIMETION_LEVEL.NON );
			}
			// Always reset, so a ground check wanted during the override must be set with
			// setAnimeOverrideGroundCheck after this call.
			aoGrCheck = false;
		}
	}

	public void setAnimeOverrideGroundCheck(bool animeGr){
		aoGrCheck = animeGr;
	}

	public void setGurdianFinishRecoverFlag(){
		finishLifeRecover = true;
	}

	public void finishLifeRecoverAction(){

		// One-shot: the flag is consumed on the first call, so two calls in a row restore status
		// and play the sound only once.
		if(finishLifeRecover){
			finishLifeRecover = false;
			sys.recoverStatus();
			sysMain.seManager.releaseGameObjectFromPlayer( sysMain.seManager.playSE(null ,L2SoundManager.DEFINE.Safety ) );
		}
	}

	public bool isOverrideAnimeEnd(){
		// Each poll also resets the animation block level to NON, not just reads the flag.
		pani.setBlock(PLAYER_ANIMETION_LEVEL.NON);
		return animeModeEndFlag;
	}

	//シールド再設定
	protected void recoverShield(){
		// Only when shield_on is set and the sub weapon is one of the three shields; shield 1 to 3
		// maps to stance 1 to 3. Any other sub weapon changes nothing.
		if(shield_on){
			switch(getSubAttackFlag()){
			case SUBWEAPON.SUB_SHIELD1:pani.setShieldMode(1);break;
			case SUBWEAPON.SUB_SHIELD2:pani.setShieldMode(2);break;
			case SUBWEAPON.SUB_SHIELD3:pani.setShieldMode(3);break;
			}
		}

	}

	public bool		getNarrow(){
		return narrow_mode;
	}

	/// <summary>
	/// Casts parallel rays of length dist in the direction endpos minus startpos, stepping the
	/// origin by movevec until it has moved dist from the first origin. The closest hit point goes
	/// into retvec. Example: start (0,0,0), end (0,10,0), movevec (1,0,0) gives dist 10 and rays
	/// from x = 0 to 9. movevec must be nonzero for the loop to end. With no hit, retvec is
	/// unchanged and the result is false.
	/// </summary>
	public bool hitcheckManyRay(Vector3 startpos, Vector3 endpos, float loopnunm, Vector3 movevec , ref Vector3 retvec){
		RaycastHit		hitInfo;
		Vector3	vect = endpos - startpos;
		float dist = L2Math.vec3length(startpos,endpos);
		Vector3 hh = startpos;

		float	nearlyDist = 1000000.0f;

		while(true){
			if(L2Math.MyRayCast(ref startpos ,ref vect,out hitInfo,dist)){
				float dis = L2Math.vec3length(startpos , hitInfo.point  );
				if(dis < nearlyDist){
					nearlyDist = dis;
					retvec = hitInfo.point;

				}
			}
			startpos += movevec;
			if(L2Math.vec3length(hh , startpos)>= dist){
				break;
			}
		}

		if(nearlyDist != 1000000.0f){
			return true;
		}

		return false;
	}

	protected bool		isBoxCheck(){

		// True when a box of playerHalf cast upward from playerCenterPos hits anything.
		bool ret = Physics.BoxCast(playerCenterPos, playerHalf , Vector3.up);
		if(ret){
			Vector3 vect = base.transform.position;

		}
		return ret;
	}

	public void	changePlayer5Pos(Vector3 pos){

		// Setting the previous position equal to the new one, and zeroing carried motion, makes
		// the teleport produce no movement delta before excIntPosition applies it.
		floatPosBuffer = pos;
		prePlayerPos.z = floatPosBuffer.z;
		prePlayerPos.x = floatPosBuffer.x;
		prePlayerPos.y = floatPosBuffer.y;
		preMoveVect.x = 0;
		preMoveVect.y = 0;
		excIntPosition();


	}

	protected bool	checkHitBox(Vector3 pos1,Vector3 pos2){
		RaycastHit	rch;
		
		Vector3 vect = pos2 - pos1;
		
		// Casts the player box from pos2 along pos2 minus pos1. On a hit it casts again with the
		// box turned by the angle between straight down and the hit normal. Example: a wall normal
		// (1,0,0) gives 90 degrees about the axis (0,0,-1).
		bool ret = Physics.BoxCast(pos2,playerHalf,vect,out rch);
		
		if(ret){
			float kakudo = Vector3.Angle(Vector3.down , rch.normal);
			Vector3 d = Vector3.Cross(rch.normal , Vector3.down);
			
			//法線から考える
			ret = Physics.BoxCast(pos2,playerHalf,vect , Quaternion.AngleAxis(kakudo , d) );
		}


		return ret;
	}

	public void setSQRHeight(bool sqf){
		if(sqf){
			// Box half height follows the crouched or standing height.
			playerHalf.y = PLAYERSQHEIGHT / 2.0f;
		}else{
			playerHalf.y = PLAYERHEIGHT / 2.0f;
		}
	}


	public PLAYER_MST getPlayerSta(){
		return sta;
	}

	//コスチューム変更できるか
	public bool canCostumeChange(){
		// During UNITY_MODE or ANIME_MODE the saved returnSta is judged in place of sta. Either
		// way, only WALK, JUMP or DOWN allow a change, and only with no dash and no attack.
		switch(sta){
		case PLAYER_MST.UNITY_MODE:
		case PLAYER_MST.ANIME_MODE:
			switch(returnSta){
			case PLAYER_MST.WALK:
			case PLAYER_MST.JUMP:
			case PLAYER_MST.DOWN:
				if(dashMode == 0 && isMainAttack() == false && isSubAttack() == false ){
					return true;
						}
						break;
			}
			break;
		default:
			switch(sta){
			case PLAYER_MST.WALK:
			case PLAYER_MST.JUMP:
			case PLAYER_MST.DOWN:
				if(dashMode == 0 && isMainAttack() == false && isSubAttack() == false ){
					return true;
				}
				break;
			}
			break;
		}
		return false;
	}

	//匍匐終了しようとしても終われない状態チェック
	public bool isSQWEnd(){
		bool ret;
		Vector3 halfBox;
		Vector3 startPos;
		RaycastHit	rch;
		Vector3 endPos;
		
		// Casts a crouch-height box upward from the current position by the height difference
		// between standing and crouching, against mask 8192. Returns true when nothing is in the
		// way, meaning crawling can end.
		endPos = startPos  = floatPosBuffer;
		endPos.y += PLAYERHEIGHT-PLAYERSQHEIGHT;


		halfBox.x = PLAYERWIDTH;
		halfBox.y = PLAYERSQHEIGHT /2;
		halfBox.z = 1;


		ret = L2Math.MyBoxCast(ref startPos , ref endPos , ref halfBox , out rch , true , 8192u );

		return !ret;
	}
	protected void	backupMoveYuka(Transform tra){

		// Stores the platform transform with its position and angles at this moment.
		moveyuka.tf = tra;
		moveyuka.position = tra.position;
		moveyuka.rotation = tra.eulerAngles;
	}


	public void movePlayer(Vector2 addPos){
		// Only shifts the float position on x and y; prePlayerPos is untouched, so the shift
		// counts as movement.
		floatPosBuffer.x += addPos.x;
		floatPosBuffer.y += addPos.y;
	}
	public void	setPlayerPosInView(Vector3 setPos){

		floatPosBuffer.x = setPos.x;
		floatPosBuffer.y = setPos.y;
		floatPosBuffer.z = setPos.z;

		// With specialStageMode 1 the snow check runs on the new position before the previous
		// position is synced.
		byte bufBack = specialStageMode;
		switch(bufBack){
		case 1:hitCheckSnow();break;
		default:break;
		}


		// Matching the previous position to the new one means the placement produces no movement
		// delta.
		prePlayerPos.x = setPos.x;
		prePlayerPos.y = setPos.y;
		prePlayerPos.z = setPos.z;

		excIntPosition();
	}

	public int getSubWeaponDamageValu(SUBWEAPON	sp){
		// Any sub weapon not listed, including SUB_REGUN and the shields, returns -1.
		switch ( sp ){
		case SUBWEAPON.SUB_SYURIKEN	:return SUB_DMG_SYURIKEN;
		case SUBWEAPON.SUB_KURUMA		:return SUB_DMG_KURUMA;
		case SUBWEAPON.SUB_DAICHI		:return SUB_DMG_DAICHI;
		case SUBWEAPON.SUB_HATUDAN	:return SUB_DMG_HATUDAN;
		case SUBWEAPON.SUB_MAKIBI	:return SUB_DMG_MAKIBI;
		case SUBWEAPON.SUB_CHAKURA	:return SUB_DMG_CHAKURA;
		case SUBWEAPON.SUB_GUN		:return SUB_DMG_GUN;
		case SUBWEAPON.SUB_BOM		:return SUB_DMG_BOM;
		case SUBWEAPON.SUB_DOGU_BEAM:return SUB_DMG_BEAM;
		default				:
				return -1;
		}
	}
	public int getMainWeaponDamageValue(MAINWEAPON	mp){
		int ret;
		// With dogooOn set, punch damage replaces the weapon's own damage, plus 1 when extWhipOn
		// is set.
		if(dogooOn){
			ret = DMG_Punch;
			//素手強化なら伸びて草
			if(extWhipOn){
				ret ++;
			}
		}else{
			switch(mp){
			case MAINWEAPON.LWHIP		:	ret = DMG_LWhip;break;
			case MAINWEAPON.MWIHP		:	ret = DMG_MWhip;break;
			case MAINWEAPON.HWHIP		:	ret = DMG_HWhip;break;
			case MAINWEAPON.KNIFE		:	ret = DMG_Knife;break;
			case MAINWEAPON.RAPIER		:	ret = DMG_Rapier;break;
			case MAINWEAPON.AXE			:	ret = DMG_Axe;break;
			case MAINWEAPON.SWORD		:	ret = DMG_Sword;break;
			// An unlisted weapon returns -1 here, before any bonus can apply.
			default						:	return -1;
			}

			switch(mp){
			case MAINWEAPON.LWHIP:
			case MAINWEAPON.MWIHP:
			case MAINWEAPON.HWHIP:

				if(extWhipOn){
					ret ++;
				}
				break;
			default:
				// Blades get +1 from extBladeOn only when their base damage is above 0, so a base
				// of 0 stays 0.
				if(extBladeOn && ret > 0){
					ret ++;
				}
				break;
			}
		}
		return ret;
	}

	protected int getSubWeaponFlagNum(SUBWEAPON sb){
		// Thrown and fired sub weapons report flyingSubNum; any other sub weapon gives 0.
		switch(sb){
		case SUBWEAPON.SUB_SYURIKEN:
		case SUBWEAPON.SUB_KURUMA:
		case SUBWEAPON.SUB_DAICHI:
		case SUBWEAPON.SUB_HATUDAN:
		case SUBWEAPON.SUB_MAKIBI:
		case SUBWEAPON.SUB_CHAKURA:
		case SUBWEAPON.SUB_GUN:
		case SUBWEAPON.SUB_BOM:
		case SUBWEAPON.SUB_REGUN:
		case SUBWEAPON.SUB_DOGU_BEAM:
			return flyingSubNum;
		default:
				return 0;
		}

	}

	//匍匐と坂、足が変わる
	protected bool	atkAnimeLegCheck(){
		// On a slope, a walk or turn animation is swapped for the matching wait animation at LEG
		// level, keeping the current facing. The result is true on any slope, even when no swap
		// was needed.
		if(slopeType != SLOPE_TYPE.NONE){
			switch(pani.getNowAnime()){
				case PLAYERANIME.turn:
				case PLAYERANIME.walk:
					pani.setAnime(PLAYERANIME.wait,pani.getNowVector(),0,true,move_normal,false,false,true,PLAYER_ANIMETION_LEVEL.LEG);
					break;
				case PLAYERANIME.squatWalk:
				case PLAYERANIME.squatTurn:
					pani.setAnime(PLAYERANIME.squatWait,pani.getNowVector(),0,true,move_normal,false,false,true,PLAYER_ANIMETION_LEVEL.LEG);
					break;
				case PLAYERANIME.walkD:
					pani.setAnime(PLAYERANIME.waitD,pani.getNowVector(),0,true,move_normal,false,false,true,PLAYER_ANIMETION_LEVEL.LEG);
					break;
				case PLAYERANIME.walkU:
					pani.setAnime(PLAYERANIME.waitU,pani.getNowVector(),0,true,move_normal,false,false,true,PLAYER_ANIMETION_LEVEL.LEG);
					break;
				case PLAYERANIME.squatWalkD:
					pani.setAnime(PLAYERANIME.squatWaitD,pani.getNowVector(),0,true,move_normal,false,false,true,PLAYER_ANIMETION_LEVEL.LEG);
					break;
				case PLAYERANIME.squatWalkU:
					pani.setAnime(PLAYERANIME.squatWaitU,pani.getNowVector(),0,true,move_normal,false,false,true,PLAYER_ANIMETION_LEVEL.LEG);
					break;
				default:
					break;
			}
			return	true;
		}
		return false;
	}
}
