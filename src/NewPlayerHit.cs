/*
 * Environment and damage handling for the player, split into a partial class. waterCheck samples
 * the environment just above the player each call and sets speed, forces, gravity, HP-drain mode,
 * environment type, alerts and splash sounds; nowEnvType is compared against preEnvType to detect
 * transitions. hitCallBack and shieldCallBack are hit callbacks that add into hitdamege and
 * shieldDamage and pick knockback and damage animation. Hit() then clears the player's hitbox,
 * fires a one-shot revenge hitbox if hitCallBack armed one, and stores the position that
 * getPlayerVec measures from.
 */
using UnityEngine;
using L2Base;
using Charcter = L2Base.Charcter;
using L2Hit;
using L2Task;

public partial class NewPlayer : L2TaskSystemBase {

	/// <summary>
	/// Shows and restarts the cross-barrier particle effect and plays a sound on the player object.
	/// </summary>
	public void setGhostCounter(){
		ptcl_crossBarrier.gameObject.SetActive (true);
		ptcl_crossBarrier.Play ();
		sysMain.seManager.playSE (gameObject, 273, 0.7f);
	}

	protected void waterCheck(){
		// Kept so that a change of HP control mode during this call can reset hpControlCount at
		// the end.
		byte bkHPctrlMode = hpControlMode;
		uint water;
		EnvironmentSetter	water_com;
		Vector3 watSurface;
		// surfaceCheck starts false every call and gravity returns to JUURYOKU, so both only
		// change while the current region sets them (a ZERO_G region sets gravity to 0).
		bool surfaceCheckBackup = surfaceCheck;
		surfaceCheck = false;
		gravity = JUURYOKU;

		// The sensor sits 4 units above floatPosBuffer; isWater may adjust it through ref, and the
		// adjusted value is used in the surface check below.
		Vector3 watSensor = floatPosBuffer;
		watSensor.y += 4;
		water = sys.isWater (ref watSensor, playerHalf.y, out watSurface, out water_com);
		// A nonzero result with a null water_com changes nothing further, so forces, HP mode and
		// environment type keep their previous values.
		if (water != 0) {
			if (water_com != null) {

				// With dogooOn, speedRatio is ignored (waterflag stays 1) in every region except
				// zero gravity.
				if(dogooOn && water_com.environmentType != EnvironmentSetter.EnvironmentEffectType.ZERO_G){
					waterflag = 1.0f;
				}else{
					waterflag = water_com.speedRatio;
				}
					
				// ABS maps to mode 1 and REL to mode 2, both copying frame and value; any other
				// mode clears all three.
				switch (water_com.hpMode) {
				case EnvironmentSetter.EnvironmentSlipMode.ABS:
					hpControlFrame = water_com.hpControllFrame;
					hpControlMode = 1;
					hpControlValue = water_com.hpControllValue;
					break;
				case EnvironmentSetter.EnvironmentSlipMode.REL:
					hpControlFrame = water_com.hpControllFrame;
					hpControlMode = 2;
					hpControlValue = water_com.hpControllValue;
					break;
				default:
					hpControlFrame = 0;
					hpControlMode = 0;
					hpControlValue = 0;
					break;
				}


				// When isWater returns 1, surfaceCheck is set and any upward movingForce.y is
				// dropped to 0, keeping only downward force.
				if (water == 1){
					maxForce.x = water_com.movingForce.x;
					surfaceCheck = true;

					swimFreezCount = 0;


					if (water_com.movingForce.y > 0) {
						maxForce.y = 0;
					}else{
						maxForce.y = water_com.movingForce.y;
					}
				}else{
					maxForce.x = water_com.movingForce.x;
					maxForce.y = water_com.movingForce.y;
				}

				// Acceleration ratios are clamped to at most 1, and non-positive ratios become
				// 0.01; with movingForce.x 3, a ratio of 2.5 gives 3, a ratio of 0.2 gives 0.6 and
				// a ratio of -1 gives 0.03.
				float aQlevel = 1;

				if (water_com.accellRatio.x > 0) {
					aQlevel = (water_com.accellRatio.x > 1)? 1:water_com.accellRatio.x;
				} else {
					aQlevel = 0.01f;
				}
				forceAccl.x = water_com.movingForce.x * aQlevel;

				if (water_com.accellRatio.y > 0) {
					aQlevel = (water_com.accellRatio.y > 1)? 1:water_com.accellRatio.y;
				} else {
					aQlevel = 0.01f;
				}
				forceAccl.y = water_com.movingForce.y * aQlevel;


				// speedLevel stays 1 unless a case sets it; SNOW keeps 1 and records the current
				// height in snowFloorY.
				float speedLevel = 1;
				switch (water_com.environmentType) {
				case EnvironmentSetter.EnvironmentEffectType.WATER:
					nowEnvType = ENV_MODE.WATER;
					fireEfxCount = 0;
					ptcl_fireDamage.Stop ();
					speedLevel = water_com.speedRatio;
					break;
				case EnvironmentSetter.EnvironmentEffectType.P_WATER:
					nowEnvType = ENV_MODE.P_WATER;
					fireEfxCount = 0;
					ptcl_fireDamage.Stop ();
					speedLevel = water_com.speedRatio;
					break;
				case EnvironmentSetter.EnvironmentEffectType.MAGMA:
					nowEnvType = ENV_MODE.MAGMA;
					fireEfxCount = 0;
					ptcl_fireDamage.Stop();
					speedLevel = water_com.speedRatio;
                    break;
				case EnvironmentSetter.EnvironmentEffectType.P_MAGMA:
					nowEnvType = ENV_MODE.P_MAGMA;
					fireEfxCount = 0;
					ptcl_fireDamage.Stop();
					speedLevel = water_com.speedRatio;
					break;
				case EnvironmentSetter.EnvironmentEffectType.SNOW:
					nowEnvType = ENV_MODE.SNOW;
					snowFloorY = floatPosBuffer.y;
					swimFreezCount = 0;
					break;
				case EnvironmentSetter.EnvironmentEffectType.GUS:
					nowEnvType = ENV_MODE.GUS;
					speedLevel = water_com.speedRatio;
					swimFreezCount = 0;
					break;
				case EnvironmentSetter.EnvironmentEffectType.POISON:
					nowEnvType = ENV_MODE.POISON;
					speedLevel = water_com.speedRatio;
					swimFreezCount = 0;
					break;
				case EnvironmentSetter.EnvironmentEffectType.DEATH_BEAM:
					nowEnvType = ENV_MODE.DEATH_BEAM;
					speedLevel = water_com.speedRatio;
					break;
				case EnvironmentSetter.EnvironmentEffectType.E_BARRIER:
					nowEnvType = ENV_MODE.BARRIAR;
					fireEfxCount = 0;
					ptcl_fireDamage.Stop();
					speedLevel = water_com.speedRatio;
					swimFreezCount = 0;
					break;
				case EnvironmentSetter.EnvironmentEffectType.ZERO_G:
					nowEnvType = ENV_MODE.ZERO_G;
					fireEfxCount = 0;
					ptcl_fireDamage.Stop();
					speedLevel = water_com.speedRatio;
					gravity = 0;
					break;
				default:
					// The remaining types share one tail: all of them take speedRatio and reset
					// swimFreezCount, and LOW_AIR also stops the fire effect.
					switch (water_com.environmentType) {
					case EnvironmentSetter.EnvironmentEffectType.POISON_GUS:
						nowEnvType = ENV_MODE.POISON_GUS;
						break;
					case EnvironmentSetter.EnvironmentEffectType.CURRY:
						nowEnvType = ENV_MODE.CURRY;
						break;
					case EnvironmentSetter.EnvironmentEffectType.LOW_AIR:
						nowEnvType = ENV_MODE.LOW_AIR;
						fireEfxCount = 0;
						ptcl_fireDamage.Stop ();
						break;
					case EnvironmentSetter.EnvironmentEffectType.LOW_GUS:
						nowEnvType = ENV_MODE.LOW_GUS;
						break;
					case EnvironmentSetter.EnvironmentEffectType.LOW_TEMPRATURE:
						nowEnvType = ENV_MODE.LOW_TEMP;
						break;
					default:
						nowEnvType = ENV_MODE.NORMAL;
						break;
					}
					speedLevel = water_com.speedRatio;
					swimFreezCount = 0;
					break;
				}


				// envCount counts consecutive calls in the same environment type while a power-up
				// mode is set. Once it passes spModeStartFrame, setSpaMode runs on every later
				// call with seconds times 60. With a start frame of 120, it first fires on the
				// 121st call.
				if (water_com.spMode != EnvironmentSetter.EnvironmentPowerUpMode.NONE && preEnvType == nowEnvType ) {
					envCount++;
					if (envCount > water_com.spModeStartFrame) {
						switch (water_com.spMode) {
						case EnvironmentSetter.EnvironmentPowerUpMode.SuperHeal:
							setSpaMode( 1, water_com.spModeSeconds * 60);
							break;
						case EnvironmentSetter.EnvironmentPowerUpMode.InfinitySub:
							setSpaMode( 2, water_com.spModeSeconds * 60);
							break;
						case EnvironmentSetter.EnvironmentPowerUpMode.EggSkin:
							setSpaMode( 3, water_com.spModeSeconds * 60);
							break;
						default:
							break;
						}
					}
				}else{
					envCount = 0;
				}

				// If the player was surfaced last call but not now, it still counts as surfaced
				// while the surface is less than 0.7 of PLAYERHEIGHT above the sensor. This keeps
				// the state from flickering at the waterline.
				if (surfaceCheckBackup && surfaceCheck == false) {
					if (watSurface.y - watSensor.y  < PLAYERHEIGHT * 0.7f) {
						surfaceCheck = true;
					}
				}


				// At the surface, or with dogooOn, animation runs at full speed regardless of the
				// region.
				if (surfaceCheck || dogooOn) {
					speedLevel = 1.0f;
				}
				pani.setBaseAnimeSpeed (speedLevel);
			}
		} else {
			
			// Outside any region, HP drain, forces, counters and environment type all return to
			// neutral.
			hpControlFrame = 0;
			hpControlMode  = 0;
			hpControlValue = 0;
			forceAccl.x = 0;
			forceAccl.y = 0;
			maxForce.x = 0;
			maxForce.y = 0;
			envCount = 0;
			nowEnvType = ENV_MODE.NORMAL;
			waterflag = 1.0f;
			pani.setBaseAnimeSpeed (1.0f);
		}

		// A new HP control mode restarts its counter, so drain timing begins fresh.
		if (hpControlMode != bkHPctrlMode) {
			hpControlCount = 0;
		}
		// When the environment type changes, swimVect is cleared. The exceptions are moving
		// between the four water and magma types, where swimming momentum carries over, and
		// entering ZERO_G.
		if (nowEnvType != preEnvType) {
			switch (nowEnvType) {
			case ENV_MODE.WATER:
			case ENV_MODE.MAGMA:
			case ENV_MODE.P_WATER:
			case ENV_MODE.P_MAGMA:
				switch (preEnvType) {
				case ENV_MODE.WATER:
				case ENV_MODE.MAGMA:
				case ENV_MODE.P_WATER:
				case ENV_MODE.P_MAGMA:
					break;
				default:
					swimVect.x = 0;
					swimVect.y = 0;
					break;
				}
				break;
			case ENV_MODE.ZERO_G:
				break;
			default:
				swimVect.x = 0;
				swimVect.y = 0;
				break;
			}
			// Slip damage buffered for the old environment is discarded on every type change.
			slipDmgBuff = 0;
			// Alerts are only shown with alarmOn; types without a case, and alarmOn being false,
			// clear the alert.
			if (alarmOn) {
				switch (nowEnvType) {
				case ENV_MODE.P_WATER:
					sys.setAlertMessNo(4);
					break;
				case ENV_MODE.MAGMA:
					sys.setAlertMessNo(5);
					break;
				case ENV_MODE.P_MAGMA:
					sys.setAlertMessNo(6);
					break;
				case ENV_MODE.ZERO_G:
					sys.setAlertMessNo(8);
					break;
				case ENV_MODE.POISON:
					sys.setAlertMessNo(flyingSubNum);
					break;
				case ENV_MODE.GUS:
					sys.setAlertMessNo(14);
					break;
				case ENV_MODE.LOW_GUS:
					sys.setAlertMessNo(3);
					break;
				case ENV_MODE.CURRY:
					sys.setAlertMessNo(11);
					break;
				case ENV_MODE.DEATH_BEAM:
					sys.setAlertMessNo(9);
					break;
				case ENV_MODE.LOW_AIR:
					sys.setAlertMessNo(13);
					break;
				case ENV_MODE.POISON_GUS:
					sys.setAlertMessNo(7);
					break;
				case ENV_MODE.LOW_TEMP:
					sys.setAlertMessNo(4);
					break;
				default:
					sys.reSetAlertMessNo();
					break;
				}

			} else {
				sys.reSetAlertMessNo();
			}

		} else {
			// Within the same environment, a change in surface state plays a splash sound for
			// water types and a variant with extra arguments for magma types.
			if (surfaceCheck != surfaceCheckBackup) {
				switch (nowEnvType) {
				case ENV_MODE.WATER:
				case ENV_MODE.P_WATER:
					sysMain.seManager.playSE (gameObject, 162);
					break;
				case ENV_MODE.MAGMA:
				case ENV_MODE.P_MAGMA:
					sysMain.seManager.playSE (gameObject, 162, 1,0.6f);
					break;
				default:
					break;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing unless liveCheckBackup is true; the hitbox is cleared before the optional
	/// revenge attack is built.
	/// </summary>
	public override void Hit(){
		if (liveCheckBackup == false) {
			return;
		}
		clearHITBOX ();
		pani.setHit ();
		
		// A revenge counter armed in hitCallBack fires once: the flag is cleared, and a 40 by 40
		// rect starting 20 left and 10 below the player is registered with damage 3.
		if (revengeCounter) {
			revengeCounter = false;
			revengeRect.Set (floatPosBuffer.x - 20, floatPosBuffer.y - 10, 40, 40);
			hitbox.callback = hitCallBack;

			hitbox.element = HITELEMENT.ATK_NORMAL;
			hitbox.flag = HITELEMENT.ATTACK | HITELEMENT.MAIN_WEAPON | HITELEMENT.PLAYER;
			hitbox.dmg = 3;
			hitbox.weapon_id = sys.getWeaponID ();
			hitbox.hit = revengeRect;
			sys.setHitData (ref hitbox);

		}
		// Saved at the end so getPlayerVec reports movement since the last Hit call.
		pos_backup = transform.position;
	}

	public Vector3 getPlayerVec(){
		return transform.position - pos_backup;
	}

	public Vector3 getPlayerPositon(){
		return floatPosBuffer;	}

	/// <summary>
	/// Resets area, damage, flags and vector; callback and weapon_id are not touched here.
	/// </summary>
	protected void clearHITBOX(){
		hitbox.flag = 0;
		hitbox.element = 0;
		hitbox.dmg = 0;
		hitbox.go = null;
		hitbox.hit.x = 0;
		hitbox.hit.y = 0;
		hitbox.hit.width = 0;
		hitbox.hit.height	= 0;
		hitbox.vec.x = 0;
		hitbox.vec.y = 0;
		hitbox.vec.z = 0;
		hitbox.debugtext = null;
	}

	/// <summary>
	/// Returns true and adds to shieldDamage only for enemy sub-weapon hits, and never while the
	/// KOTOWARI flag is set.
	/// </summary>
	public bool shieldCallBack( ref HITRET data ){
		if (sys.getSysFlag (L2Base.SYSTEMFLAG.KOTOWARI) != 0)
			return false;
		
		if( ((data.element & HITELEMENT.ENEMY)!= 0) && ((data.element & HITELEMENT.SUB_WEAPON) != 0) ){
			if(data.go == null) data.go = gameObject;

			// The attacker's position minus its velocity estimates where the shot came from.
			Vector3 posop = data.go.transform.position;
			float sdx = data.vec.x;
			float x = posop.x - sdx;

			// A shot is rejected when it comes from behind the facing direction. Example: facing
			// right at x 100, a shot at 90 moving +3 starts from 87, which is behind the player,
			// and sdx is at least 0, so it returns false. Other look modes always accept.
			switch (look_type) {
			case LOOK_MODE.RIGHT:
				if (x < floatPosBuffer.x && sdx >= 0)
					return false;
				break;
			case LOOK_MODE.LEFT:
				if (x > floatPosBuffer.x && sdx <= 0)
					return false;
				break;
			}
			shieldDamage += data.dmg;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the centre of the overlap of the two rects; my 0..10 by 0..10 against 5..20 by 2..8
	/// gives (7.5, 5).
	/// </summary>
	protected void getHitPosition( ref Rect myrect , ref Rect ophit , out Vector2 hit_pos ){
		float maxy,miny,fx,sx;

		if( myrect.yMax < ophit.yMax )	maxy = myrect.yMax;
		else							maxy = ophit.yMax;
		if( myrect.yMin > ophit.yMin )	miny = myrect.yMin;
		else							miny = ophit.yMin;
		if( myrect.xMax < ophit.xMax )	sx = myrect.xMax;
		else							sx = ophit.xMax;
		if( myrect.xMin > ophit.xMin )	fx = myrect.xMin;
		else							fx = ophit.xMin;
		hit_pos.x = ( fx + sx ) * .5f;
		hit_pos.y = ( maxy + miny ) * .5f;
	}

	public bool hitCallBack( ref HITRET data ){
		// Cutscene and item-pickup states refuse the hit; HANGMAN accepts it without damage.
		switch(sta){
		case PLAYER_MST.ANIME_MODE:
		case PLAYER_MST.UNITY_MODE:
		case PLAYER_MST.GETITEM_J:
		case PLAYER_MST.GETITEM:	return false;
		case PLAYER_MST.HANGMAN:	return true;
		}
		if (sys.getSysFlag (L2Base.SYSTEMFLAG.KOTOWARI) != 0) {
			return true;
		}
		
		// Damage only applies to enemy hits with DEFENDER tactics; everything else just returns
		// true.
		if( ((data.element & HITELEMENT.ENEMY)!= 0) && (data.tac == L2HITTACTICS.DEFENDER) ){
			if (sys.getPlayerHP () < 1)//死に体
				return true;
			if (HIT_Mutei) {
				hitdamege = 0;
				return true;
			}
			// Trap and needle hits are refused while trapMutekiTime is at least 1. Otherwise they
			// clear mutekitime, so they bypass general invincibility, and start trap
			// invincibility. Thunder with Mjolnir is handled separately and refused while
			// thunderHitCount is positive.
			if ((data.element & (HITELEMENT.TRAP_DAMAGE | HITELEMENT.NEEDLE_DOWN | HITELEMENT.NEEDLE_LEFT | HITELEMENT.NEEDLE_RIGHT | HITELEMENT.NEEDLE_UP)) != 0) {
				if (trapMutekiTime < 1) {
					mutekitime = 0;
				} else {
					return true;
				}

				if ((data.element & HITELEMENT.ATK_THUNDER) != 0) {
					if (sys.getUseItem () != USEITEM.USE_MJOLNIR) {
						trapMutekiTime = mutekiFrame;
					} else {
						if (thunderHitCount > 0) {
							return true;
						}
					}
				} else {
					trapMutekiTime = mutekiFrame;
				}
			}

			// Damage accumulates even during invincibility; the reaction below only runs when
			// mutekitime is 0.
			hitdamege += data.dmg;
			Vector2 hit_pos;

			getHitPosition( ref data.Myrect,ref data.Opphit ,out hit_pos );

			if( (hitdamege > 0) && (mutekitime == 0) ){

				// Fur cuts damage to 70% rounded, so 7 becomes 5.
				if (furOn == true) {
					hitdamege = Mathf.RoundToInt (hitdamege * 0.7f);
				}

				// With Mjolnir, thunderHitCount 5 blocks repeat thunder hits while it stays
				// positive. The first three hits are absorbed: damage becomes 0, the charge rises,
				// the flag becomes 1 plus the charge, and the matching spark effect plays. A hit
				// at charge 3 discharges instead: the charge resets, 8 damage is added and the
				// flag returns to 1.
				if ((data.element & HITELEMENT.ATK_THUNDER) != 0) {
					if (sys.getUseItem () == USEITEM.USE_MJOLNIR) {
						if (thunderHitCount > 0) {
							return true;
						}
						thunderHitCount = 5;
						if (myornirChage < 3) {
							hitdamege = 0;

							myornirChage++;
							sys.setFlagData (2, 2, (short)(1 + myornirChage));
							ptcl_thunderHit.gameObject.SetActive (true);
							ptcl_thunderHit.Play ();
							sysMain.seManager.playSE (gameObject, 48,1,1.3f);

							switch (myornirChage) {
							case 0:
								break;
							case 1:
								ptcl_spark1.gameObject.SetActive (true);
								ptcl_spark1.Play ();
								break;
							case 2:
								ptcl_spark2.gameObject.SetActive (true);
								ptcl_spark2.Play ();
								break;
							case 3:
								ptcl_spark3.gameObject.SetActive (true);
								ptcl_spark3.Play ();
								break;
							default:
								break;
							}
							 

							sys.updateUseIcon ();

							return true;
						}

						myornirChage = 0;


						if ((data.element & (HITELEMENT.TRAP_DAMAGE | HITELEMENT.NEEDLE_DOWN | HITELEMENT.NEEDLE_LEFT | HITELEMENT.NEEDLE_RIGHT | HITELEMENT.NEEDLE_UP)) != 0) {
							trapMutekiTime = mutekiFrame;
						}
						mutekitime = 0;
						sysMain.seManager.playSE (gameObject, 164);
						ptcl_spark1.Stop ();
						ptcl_spark2.Stop ();
						ptcl_spark3.Stop ();

						hitdamege +=8;
						sys.setFlagData (2, 2, (short)1);
						sys.updateUseIcon ();

					} else {
						sysMain.seManager.playSE (gameObject, 164);
					}


				}


				// Knockback applies only when dmg reaches flyingSubNum. x grows by vec.x*0.04*dmg,
				// clamped to ±4, and y by vec.y*0.02*dmg, clamped to ±2; vec.x 5 with dmg 10 adds
				// 2.
				if( data.dmg >= flyingSubNum ){
					damageVect.x += data.vec.x * 0.04f * data.dmg;
					if( damageVect.x > 4 ) 			damageVect.x =  4;
					else if( damageVect.x < -4 )	damageVect.x = -4;

					damageVect.y += data.vec.y * 0.02f * data.dmg;
					if(        damageVect.y >  2 ) 	damageVect.y =  2;
					else if( damageVect.y < -2 )	damageVect.y = -2;
				}

				// Downward knockback is removed while walking, slipping or dropping.
				if (damageVect.y < 0) {
					switch (sta) {
					case PLAYER_MST.WALK:
					case PLAYER_MST.SLIP:
					case PLAYER_MST.DROPDOWN:
						damageVect.y = 0;
						break;
					}

				}
						
				sys.setL2KeysVibration (0);

				// Arms the revenge hitbox that the next Hit() call emits.
				if (finalModeOn) {
					revengeCounter = true;
				}


				// Being hit cancels main and sub attacks and any item-use animation; using
				// SUB_ANKH also clears the sub weapon flag.
				if (isMainAttack ()) {
					setAttackFlag( MAINWEAPON.NON );
					pani.setBlock (Charcter.PLAYER_ANIMETION_LEVEL.NON);
					pani.setWhip (false);
				}
				if (isSubAttack ()) {
					setSubAttackFlag( SUBWEAPON.NON );
				}

				if (usingAnimeActive) {//アイテム仕様中
					usingAnimeActive = false;
					nowitemusing = false;
					itemRenderObj.SetActive (false);
					if (itemuseflag == L2Hit.USEITEM.SUB_ANKH) {
						setSubAttackFlag (SUBWEAPON.NON);
					}
					setUseItemFlag (USEITEM.NON);
				}

				if(data.go == null) data.go = gameObject;
				// The angle runs from 16 units above the player to the hit point moved back by the
				// attacker's velocity.
				dmgKaku = L2Math.is2PointAngle( floatPosBuffer.x , floatPosBuffer.y + 16 , hit_pos.x - data.vec.x , hit_pos.y - data.vec.y );

				// The fire particle is placed 4 units from the body centre toward the hit angle,
				// nudged slightly forward in z, and fireEfxCount is set to 300.
				if ((data.element & HITELEMENT.ATK_FIRE) != 0) {//炎だったら
					Vector3 damageFirePos = transform.position;
					float kkrad = dmgKaku * Mathf.Deg2Rad;
					damageFirePos.y += 16;

					Vector3 remapFirePos;
					remapFirePos.x = damageFirePos.x + 4.0f * Mathf.Cos (kkrad);
					remapFirePos.y = damageFirePos.y + 4.0f * Mathf.Sin (kkrad);
					remapFirePos.z = damageFirePos.z - 0.01f;

					ptcl_fireDamage.gameObject.SetActive (true);
					ptcl_fireDamage.gameObject.transform.position = remapFirePos;
					ptcl_fireDamage.transform.localRotation = qtrn_fireDamage;

					ptcl_fireDamage.Play ();
					fireEfxCount = 300;

					sysMain.seManager.playSE (gameObject, 163);
				}


				// The angle picks the animation: -135 to -45 gives damageD, 45 to 135 gives
				// damageU, and the rest give front or back depending on facing. Thunder hits then
				// swap in the t variants.
				if(sta != PLAYER_MST.STAIRS && sta != PLAYER_MST.GLAPSLID){
					if( dmgKaku > -135 && dmgKaku <= -45 ){
						if (look_type == LOOK_MODE.RIGHT) {
							dmgAnime = Charcter.PLAYERANIME.damageD;
						} else {
							dmgAnime = Charcter.PLAYERANIME.damageD;
						}
					}else
					if( dmgKaku > -45 && dmgKaku <= 45 ){
						if (look_type == LOOK_MODE.RIGHT) {
							dmgAnime = Charcter.PLAYERANIME.damageB;
						} else {
							dmgAnime = Charcter.PLAYERANIME.damageF;
						}
					}else
					if( dmgKaku > 45 && dmgKaku <= 135 ){
						if (look_type == LOOK_MODE.RIGHT) {
							dmgAnime = Charcter.PLAYERANIME.damageU;
						} else {
							dmgAnime = Charcter.PLAYERANIME.damageU;
						}
					}else{
						if (look_type == LOOK_MODE.RIGHT) {
							dmgAnime = Charcter.PLAYERANIME.damageF;
						} else {
							dmgAnime = Charcter.PLAYERANIME.damageB;
						}
					}

				
					if ((data.element & HITELEMENT.ATK_THUNDER) != 0) {
						switch (dmgAnime) {
						case Charcter.PLAYERANIME.damageD: dmgAnime = Charcter.PLAYERANIME.damageDt; break;
						case Charcter.PLAYERANIME.damageF: dmgAnime = Charcter.PLAYERANIME.damageFt; break;
						case Charcter.PLAYERANIME.damageB: dmgAnime = Charcter.PLAYERANIME.damageBt; break;
						case Charcter.PLAYERANIME.damageU: dmgAnime = Charcter.PLAYERANIME.damageUt; break;
						}
					}
				
					
				}else if( sta == PLAYER_MST.GLAPSLID ){
					if (look_type == LOOK_MODE.RIGHT) {
						pani.setAnime( Charcter.PLAYERANIME.glapSlide , Charcter.VECTOR_TYPE.LEFT  , 0 , true , move_normal , true , true , true , Charcter.PLAYER_ANIMETION_LEVEL.NON ,1);
					} else {
						pani.setAnime( Charcter.PLAYERANIME.glapSlide , Charcter.VECTOR_TYPE.RIGHT , 0 , true , move_normal , true , true , true , Charcter.PLAYER_ANIMETION_LEVEL.NON ,1);
					}
				}else{
					if (look_type == LOOK_MODE.RIGHT) {
						if (isStairsUD (-1) == 1) {
							pani.setAnime( Charcter.PLAYERANIME.narrowUp , Charcter.VECTOR_TYPE.LEFT  , 1 , true , move_normal , true , true , true , Charcter.PLAYER_ANIMETION_LEVEL.NON ,1);
						} else {
							pani.setAnime( Charcter.PLAYERANIME.narrowDown , Charcter.VECTOR_TYPE.LEFT  , 1 , true , move_normal , true , true , true , Charcter.PLAYER_ANIMETION_LEVEL.NON ,1);
						}
					} else {
						if (isStairsUD (-1) == 1) {
							pani.setAnime( Charcter.PLAYERANIME.narrowUp , Charcter.VECTOR_TYPE.RIGHT , 1 , true , move_normal , true , true , true , Charcter.PLAYER_ANIMETION_LEVEL.NON ,1);
						} else {
							pani.setAnime( Charcter.PLAYERANIME.narrowDown , Charcter.VECTOR_TYPE.RIGHT , 1 , true , move_normal , true , true , true , Charcter.PLAYER_ANIMETION_LEVEL.NON ,1);
						}
					}
				
				}
			}

		}

		return true;
	}

	/// <summary>
	/// True only in WALK.
	/// </summary>
	protected bool isStand(){
		bool ret 		= false;
		switch(sta){
		case PLAYER_MST.POP:		break;
		case PLAYER_MST.WALK:		ret = true;	break;
		}
		return ret;
	}

	/// <summary>
	/// Pushes the player out on the side whose wall normal has the larger horizontal component. A
	/// floor found while in DOWN also detaches the moving floor.
	/// </summary>
	protected void fixPlayerPositionNoHPress( ref RaycastHit rightHit , ref RaycastHit leftHit ){
		RaycastHit hitinfo;
		Vector3 pos = floatPosBuffer;
		float right = Mathf.Abs(rightHit.normal.x);
		float left = Mathf.Abs(leftHit.normal.x);
		if( right  > left ){
			hitCheckRight( out hitinfo , ref pos , true );
		}else{	
			hitCheckLeft (out hitinfo , ref pos , true );
		}
		if( hitCheckBottom(out hitinfo)){
			switch( sta ){
			case PLAYER_MST.DOWN:
				moveyuka.tf = null;
				break;
			}
		}
	}
}
