/*
 * Drives a ground enemy that waits, then turns, hops forward, jumps up or down to another floor,
 * or strikes a player close in front. groundFirst first applies view-limit corrections from
 * limitFlg and handles death. It then dispatches on locMode, and on the previous mode, preLocMode,
 * when grounded. fz is reused: on the ground it is the action state (0 wait, 1 turn, 2 hop
 * wind-up, 3 landing, 4 up-jump wind-up, 5 down-jump wind-up, 6 attack, 7 attack end), and in the
 * air it is the jump phase. actionCount is both the wait countdown and, briefly, the handle of a
 * played sound.
 */
using UnityEngine;
using L2MobTask;

public class Fachan : L2MobTask.GroundCharacter {
	private float walkSpeed;
	private L2MobTask.SpriteStudioContainer mySS;
	private int anm_atk, anm_atkend, anm_dead, anm_jumpDown, anm_jumpStart, anm_jumpUp, anm_jumpLand, anm_turn, anm_wait;
	private int actionCount, jumpWait, fallWait;
	private float baseY, baseZ;
	private float jumpingDistance;
	private bool turnFlag;

	public int BaseWeaponAtk = 4;
	public int HardestWeaponAtk = -1;
	public float attackDistance = 40;

	/// <summary>
	/// Scales the weapon's attack power by level through getLevelModValue each time a reset
	/// succeeds.
	/// </summary>
	protected override bool resetParameter() {
		if(base.resetParameter()) {
			weaponAttackPower = getLevelModValue(BaseWeaponAtk,HardestWeaponAtk);
			return true;
		}
		return false;
	}


	public override void groundInit(){
		height = 20;
		width = 20;
		preLocMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
		actionCount = 0;
		gravity = 0.25f;
		nowHp = 1;
		baseZ = transform.position.z;

		pl = sys.getPlayer ();
		mySS = SSContainers[0];
		turnFlag = false;
		initMySSStatus ();
	}
	public override void resetActionCharacter(bool total_reset){
		if(total_reset){
			nowHp = 1;
		}
		if(nowHp > 0){
			if(resetParameter ()){
				walkSpeed = 1.0f * Speed;
				// With gravity 0.25 and Speed 1, walkSpeed is 1 and jumpingDistance is 5 / 0.25 *
				// 1 = 20. This is the horizontal offset probed for a floor before a forward hop.
				jumpingDistance = 5.0f / gravity * walkSpeed;
				// Slower enemies wait longer. With Speed 1, jumpWait is 60 and fallWait is 120.
				// With Speed 5, they are 20 and 40. The int cast truncates any fraction.
				jumpWait = (int)(20 + 10 * (5.0f - Speed));
				fallWait = (int)(40 + 20 * (5.0f - Speed));

				mySS.setAnimeActive (true);
				mySS.setColor(1.0f,0.0f,0.0f,0.0f);
				preLocMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
				MoveDirection = InitDirection;
				turnFlag = false;
				hSpeed = 0;
				vSpeed = 0;
				groundReset();
				startWait();
			}else{
				taskOut();
			}
		}else{
			taskOut();
		}
	}
	private void initMySSStatus(){
		anm_atk = mySS.getAnimeIndexNo("attackL");
		anm_atkend = mySS.getAnimeIndexNo("attackEndL");
		anm_dead = mySS.getAnimeIndexNo("deadL");
		// The rising and falling indices both resolve to "jumpL", so the up and down phases share
		// one clip.
		anm_jumpDown = mySS.getAnimeIndexNo("jumpL");
		anm_jumpLand = mySS.getAnimeIndexNo("jumpDownL");
		anm_jumpUp = mySS.getAnimeIndexNo("jumpL");
		anm_jumpStart = mySS.getAnimeIndexNo("jumpStartL");
		anm_turn = mySS.getAnimeIndexNo("turnL");
		anm_wait = mySS.getAnimeIndexNo("waitL_loop");
		mySS.startColorBlend ();
		mySS.setColorBlendMode (L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mySS.setColor (1.0f, 0.0f, 0.0f, 0.0f);
	}
	/// <summary>
	/// Direction 1 checks below, and any other value checks above. The probe sweeps downward with
	/// MyRayCast mode 2 over a budget p. On each hit it moves to the hit point and charges p the
	/// distance covered plus 1. It returns true at the first hit where checkCharacterSpace passes.
	/// It returns false on a miss, when the budget runs out, or when the sweep reaches checkY,
	/// which lies 30 units above the lower end of the range.
	/// </summary>
	private bool checkJumpTargetFloor(int direction){
		Vector3 v = actionPosition;
		v.z = baseZ;
		RaycastHit hit;
		float p, h, w, checkY;
		ViewProperty myView = getL2Core ().ScrollSystem.getCurrentView ();
		//0:上　1:下
		h = height / 2;
		w = width / 2;
		switch(direction){
		default:		//上
			p = 101.5f;
			checkY = v.y;
			v.y += p;
			// The upward probe starts 101.5 above the body and is refused outright if that point
			// is within 40 of the view's top.
			if(v.y > myView.LimitTop - 40){
				return false;
			}
			if(v.y - p < myView.LimitBottom + 30){
				p = v.y - (myView.LimitBottom + 30);
			}
			checkY += 30;

			while(v.y > checkY && p > 0){
				if(L2Base.L2Math.MyRayCast(ref v,2,out hit,p)){
					p -= v.y - hit.point.y + 1;
					v.y = hit.point.y;
					if(checkCharacterSpace(ref v,this,true)){
						v.y--;
						return true;
					}else{
						v.y--;
					}
				}else{
					return false;
				}
			}
			break;
		case 1:			//下
			// The downward probe starts one body height lower and reaches 122 − height. Its reach
			// is shortened so it never goes past the view's bottom limit.
			v.y -= height;
			p = 122f - height;
			checkY = v.y - p;
			if(checkY < myView.LimitBottom){
				p -= myView.LimitBottom - checkY;
			}
			checkY = v.y - p;
			checkY += 30;
			while(v.y > checkY && p > 0){
				if(L2Base.L2Math.MyRayCast(ref v,2,out hit,p)){
					p -= v.y - hit.point.y + 1;
					v.y = hit.point.y;

					if(checkCharacterSpace(ref v,this,true)){
						return true;
					}else{
						// If the floor hit has no room for the body, the probe drops one body
						// height before the next cast.
						v.y -= height;
					}
				}else{
					return false;
				}
			}
			break;
		}
		return false;
	}
	/// <summary>
	/// Returns 0 when no floor is found, 1 for a floor above, and 2 for a floor below. Five of the
	/// ten random values try above first; the rest try below first. Either way, the other direction
	/// is the fallback.
	/// </summary>
	private byte checkLandingPoint(){
		byte checkInt = 0;
		switch(getRandom(10)){
		case 1:
		case 3:
		case 6:
		case 7:
		case 8:
			//上回避
			if(checkJumpTargetFloor(0)){
				checkInt = 1;
			}else if(checkJumpTargetFloor (1)){
				checkInt = 2;
			}
			break;
		default:
			//下回避
			if(checkJumpTargetFloor (1)){
				checkInt = 2;
			}else if(checkJumpTargetFloor(0)){
				checkInt = 1;
			}
			break;
		}
		return checkInt;
	}
	private void startWait(){
		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mySS.setAnime (anm_wait, 0, 0, Speed);
			break;
		default:
			mySS.setAnime (anm_wait + 1, 0, 0, Speed);
			break;
		}
		hSpeed = 0;
		fz = 0;
		actionCount = jumpWait;
	}
	private void startJump(){
		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mySS.setAnime (anm_jumpStart, 1, 0, Speed);
			break;
		default:
			mySS.setAnime (anm_jumpStart+1, 1, 0, Speed);
			break;
		}
		hSpeed = 0;
		fz = 2;
	}
	/// <summary>
	/// startJump supplies the wind-up clip, and fz is then overridden. A result of 0 falls back to
	/// an ordinary forward hop in state 2.
	/// </summary>
	private void startSuperJump(byte jumpVect){
		startJump ();
		baseY = transform.position.y;
		baseZ = transform.position.z;
		switch(jumpVect){
		case 1:
			fz = 4;
			break;
		case 2:
			fz = 5;
			break;
		default:
			fz = 2;
			break;
		}
	}
	private void startFall(){
		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mySS.setAnime (anm_jumpDown, 0, 0, Speed);
			break;
		default:
			mySS.setAnime (anm_jumpDown + 1, 0, 0, Speed);
			break;
		}
		hSpeed = 0;
		vSpeed = 0;
	}
	/// <summary>
	/// Resetting zDrawOffset puts drawing back on the normal plane after a jump drawn on the front
	/// plane.
	/// </summary>
	private void startLanding(){
		fz = 3;
		vSpeed = 0;
		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mySS.setAnime (anm_jumpLand, 1, 0, Speed);
			break;
		default:
			mySS.setAnime (anm_jumpLand + 1, 1, 0, Speed);
			break;
		}
		hSpeed = 0;
		zDrawOffset = 0;
	}
	/// <summary>
	/// Unlike the hop, the facing flips as soon as the turn starts. State 1 then chains into a hop
	/// in the new direction.
	/// </summary>
	private void startTurn(){
		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mySS.setAnime (anm_turn, 1, 0, Speed);
			MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
			break;
		default:
			mySS.setAnime (anm_turn + 1, 1, 0, Speed);
			MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
			break;
		}
		hSpeed = 0;

		turnParticle.Play();
		turnFlag = false;
		fz = 1;
	}
	private bool startAttack(){
		Vector3 plPos = pl.getPlayerPositon ();
		// The player must be within 30 units vertically, and ahead of the facing within
		// attackDistance horizontally. When these hold, the attack starts in state 6 and the
		// method returns true.
		float px = plPos.y - actionPosition.y;
		if(px < 30 && px > -30){
			px = plPos.x - actionPosition.x;
			switch(MoveDirection){
			case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				if(px < 0 && px > -attackDistance){
					mySS.setAnime (anm_atk, 1, 0, Speed);
					hSpeed = 0;
					fz = 6;
					return true;
				}
				break;
			default:
				if(px > 0 && px < attackDistance){
					mySS.setAnime (anm_atk+1, 1, 0, Speed);
					hSpeed = 0;
					fz = 6;
					return true;
				}
				break;
			}
		}
		return false;
	}
	private void startJumpFallMotion(){
		switch(MoveDirection){
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mySS.setAnime (anm_jumpDown, 0, 0, Speed);
			break;
		default:
			mySS.setAnime (anm_jumpDown + 1, 0, 0, Speed);
			break;
		}
	}

	public override bool groundFirst () {
		// Mask 10 covers bits 2 and 8. Either one pushes the body back by hOver and requests a
		// turn at the next decision.
		if((limitFlg & 10) != 0){
			actionPosition.x += hOver;
			turnFlag = true;
		}
		// With bit 4 set and an overrun larger than the body, the task is removed and nothing else
		// runs this call.
		if((limitFlg & 4) == 4 && vOver > height){
			taskOut();
			return true;
		}
		if((limitFlg & 1) == 1){
			actionPosition.y += vOver;
		}
		// fz moves one past DeadSTANo, so this block runs only once, and later calls stop at the
		// following check.
		if(fz == DeadSTANo){
			taskDead();
			changeEnemyDamageColor();
			fz++;
			if(locMode != L2MobTask.MoveCharacterBase.LocationMode.GROUND){
				locMode = L2MobTask.MoveCharacterBase.LocationMode.THREWFALL;
			}
			switch(MoveDirection){
			case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				mySS.setAnime (anm_dead, 1, 0, Speed);
				break;
			default:
				mySS.setAnime (anm_dead+1, 1, 0, Speed);
				break;
			}
			return true;
		}
		if(fz > DeadSTANo){
			return true;
		}
		
		switch(locMode){
		case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
			switch(preLocMode){
			case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
				switch(fz){
				case 0:

					// The post-decrement means a wait of 60 compares the values 60 down to −1. The
					// decision is therefore made on the 62nd call. Until then, the else branch
					// keeps checking for an attack each call.
					if(actionCount-- < 0){
						switch(getRandom(20)){
						// Out of twenty values, one turns, five try a floor jump, and the other
						// fourteen try an attack, a turn or a hop.
						case 3:
							startTurn();
							break;
						case 0:
						case 5:
						case 7:
						case 10:
						case 15:
							startSuperJump(checkLandingPoint());
							break;
						default:
							//撃つ
							if(!startAttack ()){
								if(turnFlag){
									startTurn();
								}else{
									Vector3 rayPos = actionPosition;
									RaycastHit hit;
									float dis = 0;
									bool f = true;
									switch(MoveDirection){
									case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
										rayPos.x = rayPos.x - jumpingDistance;
										// A hop is kept only if a downward cast from the landing
										// x, reaching down to the view's bottom, hits within the
										// view. The mode 0 cast from just ahead decides whether
										// that landing probe starts 80 higher. When the landing x
										// is at or past the left limit, f is cleared and the enemy
										// turns instead.
										if(rayPos.x > currentView.LimitLeft){
											rayPos.x = actionPosition.x - 10;
											rayPos.y += 10;
											if(!L2Base.L2Math.MyRayCast(ref rayPos,0,out hit,60.0f)){
												rayPos.y += 80;
											}
											rayPos.x = actionPosition.x - jumpingDistance;
											dis = rayPos.y - currentView.LimitBottom;
											if(L2Base.L2Math.MyRayCast(ref rayPos,2,out hit,dis)){
												if(hit.point.y < currentView.LimitBottom){
													//床無し
													f = false;
												}
											}else{
												//床無し
												f = false;
											}
										}else if(rayPos.x - currentView.LimitLeft < 5){
											//限界位置
											f = false;
										}
										break;
									default:
										rayPos.x = rayPos.x + jumpingDistance;
										rayPos.y += 10;
										// This mirrors the left case, except the 10-unit lift is
										// applied before the limit test. If the landing x is at or
										// past the right limit, f is cleared and the enemy turns.
										if(rayPos.x < currentView.LimitRight){
											rayPos.x = actionPosition.x + 10;
											if(!L2Base.L2Math.MyRayCast(ref rayPos,0,out hit,60.0f)){
												rayPos.y += 80;
											}
											rayPos.x = actionPosition.x + jumpingDistance;
											dis = rayPos.y - currentView.LimitBottom;
											if(L2Base.L2Math.MyRayCast(ref rayPos,2,out hit,dis)){
												if(hit.point.y < currentView.LimitBottom){
													//床無し
													f = false;
												}
											}else{
												//床無し
												f = false;
											}
										}else if(currentView.LimitRight - rayPos.x < 5){
											f = false;
										}
										break;
									}
									if(f){
										startJump();
									}else{
										startTurn();
									}
								}
							}
							break;
						}
					}else{
						startAttack();
					}
					break;
				case 1:	//振り向きモーション中
					if(mySS.AnimeEndFlag){
						startJump();
					}
					break;
				case 2:
					if(mySS.AnimeEndFlag){
						switch(MoveDirection){
						case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
							mySS.setAnime (anm_jumpUp, 0, 0, Speed);
							hSpeed = -1.0f * walkSpeed;
							break;
						default:
							mySS.setAnime (anm_jumpUp +1, 0, 0, Speed);
							hSpeed = 1 * walkSpeed;
							break;
						}
						jumpParticle.Play();
						// fz returns to 0 because the airborne modes read it as their own jump
						// phase. The sound handle stored in actionCount is released at once and is
						// replaced by the landing wait.
						vSpeed = 5;
						fz = 0;
						locMode = MoveCharacterBase.LocationMode.JUMP;
						actionCount = getL2Core().seManager.playSE (gameObject, 160, 0.7f, 0.9f);
						getL2Core().seManager.releaseGameObjectFromPlayer(actionCount);
					}
					break;
				case 3:
					if(mySS.AnimeEndFlag){
						startWait();
					}
					break;
				case 4:
					if(mySS.AnimeEndFlag){
						// The up-jump rises straight, since startJump zeroed hSpeed. It is drawn
						// on the front plane, presumably so it shows in front while it passes
						// through the floor above.
						vSpeed = 7;
						fz = 0;
						locMode = MoveCharacterBase.LocationMode.FLY;
						jumpParticle.Play();
						zDrawOffset = getFrontZOffset();
						actionCount = getL2Core().seManager.playSE (gameObject, 160, 0.7f, 0.9f);
						getL2Core().seManager.releaseGameObjectFromPlayer(actionCount);
					}
					break;
				case 5:
					if(mySS.AnimeEndFlag){
						// The down-jump pops up only slightly. Its takeoff height is saved in
						// baseY for the drift check in FLY.
						vSpeed = 1;
						fz = 2;
						locMode = MoveCharacterBase.LocationMode.FLY;
						jumpParticle.Play();
						//オフセット捕えておく
						baseY = actionPosition.y;
						zDrawOffset = getFrontZOffset();
						actionCount = getL2Core().seManager.playSE (gameObject, 160, 0.7f, 0.9f);
						getL2Core().seManager.releaseGameObjectFromPlayer(actionCount);
					}
					break;
				case 6:
					if(mySS.AnimeEndFlag){
						switch(MoveDirection){
						case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
							mySS.setAnime (anm_atkend, 1, 0, Speed);
							break;
						default:
							mySS.setAnime (anm_atkend + 1, 1, 0, Speed);
							break;
						}
						fz = 7;
					}
					break;
				case 7:
					if(mySS.AnimeEndFlag){
						startWait();
					}
					break;
				}
				break;
			// Landing after an ordinary hop waits jumpWait, and landing from FLY or a fall waits
			// the longer fallWait.
			case L2MobTask.MoveCharacterBase.LocationMode.JUMP:
				//攻撃から落ちた時
				startLanding();
				actionCount = jumpWait;
				break;
			case L2MobTask.MoveCharacterBase.LocationMode.FALL:
			case L2MobTask.MoveCharacterBase.LocationMode.EXFALL:
				//飛んで地面にふれた時のみ
				startLanding();
				actionCount = fallWait;
				break;
			}
			break;
		case L2MobTask.MoveCharacterBase.LocationMode.JUMP:
			switch(MoveDirection){
			case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				// A wall contact on the facing side during a hop (bit 8 facing left, bit 4 facing
				// right) sets turnFlag. If no attack is available at the next decision, the enemy
				// then turns.
				if((collHitFlag & 8) != 0){
					turnFlag = true;
				}else{
					turnFlag = false;
				}
				break;
			default:
				if((collHitFlag & 4) != 0){
					turnFlag = true;
				}else{
					turnFlag = false;
				}
				break;
			}
			switch(fz){
			case 0:
				if(vSpeed < 1){
					fz = 1;
					startJumpFallMotion();
				}
				break;
			case 1:
				break;
			}
			break;
		case L2MobTask.MoveCharacterBase.LocationMode.FLY:
			// Gravity is applied here by this code and is clamped at terminalVelocity.
			vSpeed -= gravity;
			if(vSpeed < terminalVelocity){
				vSpeed = terminalVelocity;
			}
			switch(fz){
			case 0:
				if(vSpeed < 1){
					fz = 1;
					startJumpFallMotion();
				}
				break;
			case 1:
				if(vSpeed < 0){
					locMode = L2MobTask.MoveCharacterBase.LocationMode.EXFALL;
					fz = 0;
				}
				break;
			case 2:
				// Example: a down-jump starts at vSpeed 1. One step makes it 0.75, which moves the
				// jump to phase 3. The enemy switches to EXFALL only once it is 20 units below
				// baseY.
				if(vSpeed < 1){
					fz = 3;
					startJumpFallMotion();
				}
				break;
			default:
				if(baseY - 20 > actionPosition.y){
					//徐々に下がるクラスター
					locMode = L2MobTask.MoveCharacterBase.LocationMode.EXFALL;
					fz = 0;
				}
				break;
			}
			break;
		case L2MobTask.MoveCharacterBase.LocationMode.FALL:
		case L2MobTask.MoveCharacterBase.LocationMode.EXFALL:
			//一般クラスター
			switch(preLocMode){
			// Stepping off an edge while grounded starts the fall clip. A fall that begins from
			// any other mode keeps its current clip.
			case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
				startFall();
				break;
			}
			break;
		}
		
		return true;
	}
	public override bool groundBack(){
		//死亡処理をします
		if(nowHp < 1 && fz < deadSta){
			fz = deadSta;
		}
		return true;
	}
	public override void Final(){
		mySS = null;
		base.Final();
	}
}
