/*
 * An enemy that walks along the ground, turns at walls and floor edges, sometimes climbs ladders
 * it detects by raycast, and when the player is within sight charges, then casts a fire or thunder
 * effect. Control is a state machine: locMode picks the movement mode, preLocMode tells whether
 * the mode just changed, and fz is the phase within the mode. groundFirst advances that machine on
 * each call, and the start* helpers set up each new phase. groundBack moves fz into the death
 * phase when hp runs out. resetActionCharacter rebuilds the level-scaled values and derived speeds
 * before the character is placed again.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class Dokkalfar : GroundCharacter {
	/// <summary>
	/// Each Hardest value is paired with the Base value of the same name through getLevelModValue
	/// in resetParameter, which yields the private speeds and powers below.
	/// </summary>
	public int HardestThunderAttackPower = -1;
	public int HardestFireAttackPower = -1;
	public float HardestThunderSpeed = -1;
	public float HardestFireSpeed = -1;

	public int BaseThunderAttackPower = 0;
	public int BaseFireAttackPower = 0;
	public float BaseThunderSpeed = 0;
	public float BaseFireSpeed = 0;

	/// <summary>
	/// Computed in resetParameter and handed to the effect object when an attack is cast.
	/// </summary>
	private float ThunderSpeed;
	private float FireSpeed;

	private int ThunderAttackPower;
	private int FireAttackPower;

	public GameObject EffectPrefab;

	private SpriteStudioContainer bodySS;

	private float MoveSpeed;	// 移動速度
	private float LadderSpeed;	// 梯子移動速度
	private bool ladderCheck;	// 梯子チェック
	/// <summary>
	/// Bitmask from getLadderPosition: 1 when the upper ray hit a ladder, 2 when the lower ray hit,
	/// 3 when both did; startLadder resolves it and clears it to 0.
	/// </summary>
	private byte ladderFlg;		// 梯子検出フラグ
	private float ladderX;
	/// <summary>
	/// Shared counter: walk time before ladder checks start, charge hold time, and recovery time
	/// after an attack.
	/// </summary>
	private int actCnt;			// 各種行動カウンタ
	private float checkLength;	// 感知距離
	private int chargeCnt;		// チャージ行動時間
	private int freezCnt;		// 攻撃後行動時間
	private DokkalfarEfx efxObj;	// 攻撃エフェクト
	private GameObject magicJoint;
	private int atkDownId;
	private int atkUpId;
	private int atkPreId;
	private int deadId;
	private int downId;
	private int turnId;
	private int ladderId;
	private int ladderEndId;
	private int walkId;

	/// <summary>
	/// The level-scaled values are only recomputed when the base reset succeeds, and the result is
	/// passed on so callers can remove the character on failure.
	/// </summary>
	protected override bool resetParameter(){
		if (base.resetParameter()){
			ThunderSpeed = getLevelModValue(BaseThunderSpeed,HardestThunderSpeed);
			FireSpeed = getLevelModValue(BaseFireSpeed,HardestFireSpeed);
			ThunderAttackPower = getLevelModValue(BaseThunderAttackPower,HardestThunderAttackPower);
			FireAttackPower = getLevelModValue(BaseFireAttackPower,HardestFireAttackPower);
			return true;
		}
		return false;
	}

	// キャラクター配置初期化
	public override void resetActionCharacter(bool total_reset)
	{
		// A total reset forces hp back to 1, so the character is always placed again; otherwise a
		// dead character (nowHp <= 0) is removed with taskOut.
		if (total_reset){ nowHp = 1; }

		if (nowHp > 0) {
			if (resetParameter()){
				// Derived values scale with Speed; for example Speed 2 gives MoveSpeed 1.5,
				// LadderSpeed 1.2, chargeCnt 50 and freezCnt 100, so faster characters also charge
				// and recover sooner.
				MoveSpeed = 0.75f * Speed;

				LadderSpeed = 0.6f * Speed;

				chargeCnt = 60 - (int)(5f * Speed);
				freezCnt = 120 - (int)(10f * Speed);

				groundReset();

				MoveDirection = InitDirection;

				bodySS.setAnimeActive(true);
				bodySS.setColor( 1, 0, 0, 0);

				// A character placed on the ground starts walking; any other placement starts
				// falling.
				switch (locMode){
				case LocationMode.GROUND:
					startWalking();
					break;
				default:
					startFalling();
					break;
				}

				ladderFlg = 0;
				actCnt = 0;
			}
			else {
				taskOut();
			}
		}
		else {
			taskOut();
		}
	}

	public override void groundInit()
	{
		width = 16f;
		height = 12f;

		gravity = 0.25f;

		nowHp = 1;

		resetParameter();

		// Sight distance passed to checkPlayerInSight.
		checkLength = 416;

		pl = sys.getPlayer();

		// Animation indices are looked up once by name. Wherever a facing variant is needed, the
		// code uses the index for left and the index plus 1 for right.
		bodySS = SSContainers[0];
		bodySS.setAnimeActive(true);
		bodySS.startColorBlend();
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColor( 1, 0, 0, 0);
		atkDownId = bodySS.getAnimeIndexNo("attackDownL");
		atkUpId = bodySS.getAnimeIndexNo("attackUpL");
		atkPreId = bodySS.getAnimeIndexNo("attackPreL");
		deadId = bodySS.getAnimeIndexNo("deadL");
		downId = bodySS.getAnimeIndexNo("downL");
		turnId = bodySS.getAnimeIndexNo("turnL");
		ladderId = bodySS.getAnimeIndexNo("updown");
		ladderEndId = bodySS.getAnimeIndexNo("updownEndL");
		walkId = bodySS.getAnimeIndexNo("walkL");
		magicJoint = bodySS.getPartsJointObject("joint");
	}

	// 歩行開始
	private void startWalking()
	{
		// Sets the walking phase (fz 0) with a horizontal speed signed by facing, so walking left
		// uses -MoveSpeed.
		int an = walkId;
		if (MoveDirection == ObjectDirection.LEFT) {
			hSpeed = -MoveSpeed;
		}
		else {
			an++;
			hSpeed = MoveSpeed;
		}
		fz = 0;
		vSpeed = 0;
		bodySS.setAnime(an,0,0,Speed);
	}

	// 落下開始
	private void startFalling()
	{
		// Falling keeps fz 0 and zero horizontal speed; the movement base supplies the fall
		// itself.
		int an = downId;
		if (MoveDirection != ObjectDirection.LEFT) {
			an++;
		}
		fz = 0;
		vSpeed = 0;
		hSpeed = 0;
		bodySS.setAnime(an,0,0,Speed);
	}

	// 方向転換開始
	private void startTurn()
	{
		// Turn phase (fz 1): the character stops, and groundFirst flips MoveDirection when the
		// turn animation ends. Any pending ladder is dropped, so the character does not climb a
		// ladder found before turning.
		int an = turnId;
		if (MoveDirection != ObjectDirection.LEFT) {
			an++;
		}
		ladderFlg = 0;
		fz = 1;
		hSpeed = 0;
		bodySS.setAnime(an,1,0,Speed);
	}

	/// <summary>
	/// Casts two rays toward the facing side, of length width + 10, looking for objects tagged
	/// "Ladder": one from mid-height and one from 15 below actionPosition.y. It returns the hit
	/// bitmask and sets ladderX.
	/// </summary>
	private byte getLadderPosition()
	{
		float pos,pos2,ld;
		byte ret = 0;
		RaycastHit hit;

		pos = 0;
		pos2 = 0;

		Vector3 v = actionPosition;
		v.y += height * 0.5f;


		if (MoveDirection == ObjectDirection.LEFT) {
			if (L2Math.MyRayCastOnTag(ref v,3,out hit,width + 10,"Ladder")){
				pos = hit.point.x;
				ret = 1;
			}
			v.y = actionPosition.y - 15;
			if (L2Math.MyRayCastOnTag(ref v,3,out hit,width + 10,"Ladder")){
				pos2 = hit.point.x;
				ret |= 2;
			}

		}
		else{						//右側
			if (L2Math.MyRayCastOnTag(ref v,1,out hit,width + 10,"Ladder")){
				pos = hit.point.x;
				ret = 1;
			}
			v.y = actionPosition.y - 15;
			if (L2Math.MyRayCastOnTag(ref v,1,out hit,width + 10,"Ladder")){
				pos2 = hit.point.x;
				ret |= 2;
			}
		}

		// Any hit stops further checks. When getRandom(10) returns 1, 2, 4 or 9 the hit is ignored
		// and actCnt is set to 20, so walking must count past 60 again (41 more calls) before the
		// next check.
		if (ret != 0) {
			ladderCheck = false;
			switch(getRandom(10)){
				case 1: case 2: case 4: case 9:
					ret = 0;
					actCnt = 20;
					break;
			}
		}

		switch(ret){
			case 0:
				return 0;
			case 1:
				ladderX = pos;
				break;
			case 2:
				ladderX = pos2;
				break;
			default:
				// With both rays hitting, hits within 1 unit of each other keep ret 3 and leave
				// the climb direction to startLadder. Otherwise the hit reached first while
				// walking wins; for example, pos 100 and pos2 90 while facing left picks 100 and
				// climbs up (ret 1).
				ld = pos2 - pos;
				if (ld < 1 && ld > -1) {
					ladderX = pos;
				}
				else{
					if (ld < 0) {
						if (MoveDirection == ObjectDirection.LEFT) {
							ladderX = pos;
							ret = 1;
						}
						else {
							ladderX = pos2;
							ret = 2;
						}
					}
					else {
						if (MoveDirection == ObjectDirection.RIGHT) {
							ladderX = pos;
							ret = 1;
						}
						else {
							ladderX = pos2;
							ret = 2;
						}
					}
				}
				break;
		}
		// Offset applied to the chosen hit. The entry test in groundFirst adds width * 0.25 on
		// top, so with width 16 and a hit at 100 a left-walking character enters once x < 109.
		ladderX += 5;

		return ret;
	}
	/// <summary>
	/// Snaps onto the ladder and chooses the climb. An ambiguous flag of 3 climbs up for 5 of the
	/// 10 random values and down otherwise. Ladder fz 0 climbs up and fz 1 climbs down; climbing
	/// down first drops the body by one height.
	/// </summary>
	private void startLadder()
	{

		actionPosition.x = ladderX;
		bodySS.setAnime(ladderId,0,0,Speed);

		if (ladderFlg == 3) {
			switch (getRandom(10)) {
			case 1:
			case 3:
			case 4:
			case 7:
			case 8:
				ladderFlg = 1;
				break;
			default:
				ladderFlg = 2;
				break;
			}
		}

		switch(ladderFlg) {
		case 1:		// 動く梯子から上る
			vSpeed = LadderSpeed;
			fz = 0;
			break;
		case 2:		// 動く梯子を下りる
			vSpeed = -LadderSpeed;
			actionPosition.y -= height;
			fz = 1;
			break;
		default:
			break;
		}
		ladderFlg = 0;
		actCnt = 0;
		hSpeed = 0;
		ladderCheck = false;
		locMode = LocationMode.LADDER;
	}

	// キャラクターチャージ開始
	private void startCharge()
	{
		// Charge phase (fz 2): the character stops, and the attack is cast in groundFirst when
		// this animation ends.
		fz = 2;
		ladderCheck = false;
		ladderFlg = 0;
		actCnt = 0;
		if (MoveDirection == ObjectDirection.LEFT) {
			bodySS.setAnime(atkPreId,1,0,Speed);
		}
		else {
			bodySS.setAnime(atkPreId + 1,1,0,Speed);
		}
		getL2Core().seManager.playSE(gameObject,L2SoundManager.DEFINE.SE_ATTACK1_1,0.8f,1.5f);
		hSpeed = 0;
	}

	// 先頭行動
	public override bool groundFirst()
	{
		// When bit 4 of limitFlg is set and vOver exceeds height, the character is removed at once
		// and nothing else runs.
		if ((limitFlg & 4) == 4) {
			if (vOver > height) {
				taskOut();
				return true;
			}
		}

		//	死亡中の時はここから下を実行しない
		int an;
        Vector3 pos;
        float f1;
        switch (fz) {
		// Runs once at death: plays the sound and death animation, calls taskDead, then advances
		// fz so later calls hit the default branch and return early.
		case DeadSTANo:				//	死亡検出
			if (locMode == LocationMode.GROUND) {
				hSpeed = 0;
			}
			else {
				locMode = LocationMode.FALL;
			}
			getL2Core().seManager.playSE(gameObject,L2SoundManager.DEFINE.SE_ENEMY_BROKE1,0.8f,1.1f);

			if (MoveDirection == ObjectDirection.LEFT) {
				bodySS.setAnime(deadId,1,0,Speed);
			}
			else {
				bodySS.setAnime(deadId + 1,1,0,Speed);
			}

			taskDead();
			changeEnemyDamageColor();

			fz ++;				// 次フェーズから死亡モーション開始
			return true;
		default:					//　死亡中は何もしない
			if (fz > DeadSTANo) {
				return true;
			}
			break;
		}

		switch (locMode) {
		case LocationMode.GROUND:	// 通常地面移動型
			// Ground logic runs only when the previous mode was also ground. Arriving from a fall
			// or any other mode (except a ladder) restarts walking first.
			switch(preLocMode) {
			case LocationMode.GROUND:
				switch (fz) {
				case 0:			// 歩行
					// Walk time only counts while no ladder is pending; ladder checks begin after
					// 61 calls.
					if (ladderFlg == 0) {
						actCnt ++;
						if (actCnt > 60) {		// 梯子チェック開始
							ladderCheck = true;
						}
					}
					// On a move limit (bits 2 or 8 of limitFlg), the character is pushed back by
					// hOver and turns.
					if ((limitFlg & 10) != 0) {	// 水平・垂直方向移動制限にあった時は
                            actionPosition.x += hOver;
                            startTurn();
					}
					else{
						if (MoveDirection == ObjectDirection.LEFT) {
                                // A blocking collision (bit 8 on the left, bit 4 on the right) or
                                // a floor edge ahead causes a turn; otherwise seeing the player
                                // starts a charge.
                                if ((collHitFlag & 8) != 0 || checkLeftFloorEdge(ref actionPosition, out f1))
								    startTurn();
							    else if (checkPlayerInSight(checkLength)) {
								    startCharge();
							    }
						}
						else
						{
							if ((collHitFlag & 4) != 0 || checkRightFloorEdge(ref actionPosition, out f1))
								startTurn();
							else if (checkPlayerInSight(checkLength)) {
								startCharge();
							}
						}

						if (ladderFlg == 0 && ladderCheck) {
							ladderFlg = getLadderPosition();
						}
						// The climb starts once the character has walked past ladderX + width *
						// 0.25 in its facing direction.
						if (ladderFlg != 0) {
							if (MoveDirection == ObjectDirection.LEFT) {
								if (actionPosition.x < ladderX + width * 0.25f) {
									startLadder();
								}
							}
							else {
								if (actionPosition.x > ladderX + width * 0.25f) {
									startLadder();
								}
							}
						}
					}
					break;
				case 1:
					if (bodySS.AnimeEndFlag) {
						if (MoveDirection == ObjectDirection.LEFT) {
							MoveDirection = ObjectDirection.RIGHT;
						}
						else {
							MoveDirection = ObjectDirection.LEFT;
						}
						startWalking();
					}
					break;
				case 2:
					// When the charge animation ends, an effect is spawned and the attack is
					// chosen: fire for getRandom values 1, 2, 4, 7 and 9, thunder otherwise. The
					// forced update makes magicJoint report its position under the new animation
					// before that position is passed to the effect.
					if (bodySS.AnimeEndFlag) {
						fz = 3;
						GameObject o = (GameObject)Instantiate(EffectPrefab,transform.position,Quaternion.identity);
						efxObj = o.GetComponent<DokkalfarEfx>();

						if (MoveDirection == ObjectDirection.LEFT) {
							an = 0;
						}
						else {
							an = 1;
						}
						switch(getRandom(10)) {
						case 1: case 2: case 4: case 7: case 9:		//炎
							an += atkUpId;
							bodySS.setAnime(an,1,0,Speed);
							bodySS.forceUpdate();
							bodySS.resetForceUpdateFlag();
							efxObj.setEffectParameter(this,magicJoint.transform.position,0,
													Speed, FireSpeed, FireAttackPower);
							getL2Core().seManager.playSE(gameObject,L2SoundManager.DEFINE.SE_ATTACK3_2,1.0f,1.1f);
							break;
						default:									//雷
							an += atkDownId;
							bodySS.setAnime(an,1,0,Speed);
							bodySS.forceUpdate();										// 向き取得のため強制更新
							bodySS.resetForceUpdateFlag();
							efxObj.setEffectParameter(this,magicJoint.transform.position,1,Speed,
														ThunderSpeed,ThunderAttackPower);
							getL2Core().seManager.playSE(gameObject,L2SoundManager.DEFINE.SE_ATTACK3_2,1.0f,1.1f);
							break;
						}
						// パーティクル出力開始
						efxObj.initTask(5);
					}
					break;
				case 3:
					// Holds the charged effect for chargeCnt + 1 calls, then releases it with
					// sparkBall and drops the reference, since the effect now moves on its own.
					actCnt ++;
					if (actCnt > chargeCnt) {				// 溜め時間中は何もしない
						actCnt = 0;
						getL2Core().seManager.playSE(gameObject,L2SoundManager.DEFINE.SE_ATTACK3_2,1.0f,1.5f);
						efxObj.sparkBall(true);				// エフェクトを飛ばす
						efxObj = null;
						fz = 4;
					}
					break;
				case 4:
					// After freezCnt + 1 calls of recovery, the character charges again if the
					// player is still in sight, otherwise it resumes walking.
					actCnt ++;
					if (actCnt > freezCnt) {				// 攻撃後の後隙時間
						actCnt = 0;
						if (checkPlayerInSight(checkLength)) {	// プレイヤー検知
							startCharge();					// 再度チャージ開始
						}
						else {
							startWalking();
						}
					}
					break;
				}
				break;
			case LocationMode.LADDER:
				break;
			case LocationMode.FALL:
				startWalking();
				break;
			default:
				startWalking();
				break;
			}
			break;
		case LocationMode.LADDER:
			switch (fz) {
			case 0:
				// Climbing up: on reaching a roof, the character checks the space height + 15
				// above. If that space is in view and free, it plays the ladder-exit animation (fz
				// 2); otherwise it reverses and climbs down. Hitting a vertical limit (bit 1) also
				// pushes back by vOver and reverses.
				if (checkRoof(ref actionPosition,out f1)) {
					if (f1 > -height * 0.5f) {
						pos = actionPosition;
						pos.y += height + 15;

						if (myView.isInView(pos.x, pos.y) && checkCharacterSpace(ref pos,this,true)) {
							an = ladderEndId;
							if (MoveDirection == ObjectDirection.RIGHT) {
								an ++;
							}
							bodySS.setAnime(an,1,0,Speed);
							fz = 2;
							vSpeed = 0;
						}
						else {
							fz = 1;
							vSpeed *= -1;
						}
					}
				}
				else {
					if ((limitFlg & 1) != 0) {
						actionPosition.y += vOver;
						fz = 1;
						vSpeed *= -1;
					}
				}
				break;
			case 1:
				// Climbing down: reaching a floor snaps onto it and resumes walking; a limit on
				// bit 4 reverses the climb upward.
				if (checkFloor(ref actionPosition,out f1)) {
					if (f1 > 0) {
						actionPosition.y += f1;
						locMode = LocationMode.GROUND;
						startWalking();
					}
				}
				else {
					if ((limitFlg & 4) != 0) {
						actionPosition.y += vOver;
						fz = 0;
						vSpeed *= -1;
					}
				}
				break;
			case 2:
				// Lifts the body by a quarter height on each call until a floor is found, snaps
				// onto it, then waits for the exit animation (fz 3) before walking.
				actionPosition.y += height * 0.25f;
				if (checkFloor(ref actionPosition,out f1)) {
					actionPosition.y += f1;
					fz = 3;
				}
				break;
			case 3:
				if (bodySS.AnimeEndFlag) {
					locMode = LocationMode.GROUND;
					startWalking();
				}
				break;
			}
			break;
		case LocationMode.FALL:
			// Only the change from ground to falling switches the animation; landing is handled by
			// the ground case through preLocMode.
			switch (preLocMode) {
			case LocationMode.GROUND:
				startFalling();
				break;
			default:
				break;
			}
			break;
		default:
			// Any unrecognised mode is treated as falling.
			locMode = LocationMode.FALL;
			break;
		}

		return true;
	}

	// 死亡チェック
	public override bool groundBack(){
		// Moves fz to deadSta once nowHp drops below 1. The fz < deadSta guard keeps a death phase
		// that has already advanced from being reset.
		if (nowHp < 1 && fz < deadSta) {
			fz = deadSta;				// 死亡移行
		}

		return true;
	}

	public override void Final()
	{
		// References are cleared before the base teardown.
		bodySS = null;
		efxObj = null;
		magicJoint = null;
		base.Final();
	}
}
