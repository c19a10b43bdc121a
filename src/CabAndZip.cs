/*
 * Drives a ground enemy through a per-frame state number fz, which groundFirst advances. The enemy
 * patrols and turns at walls, floor edges and the view limits, and throws rocks when the player
 * comes into sight. groundBack runs the hit checks that switch it to the dead state or request a
 * turn. The start helpers set the animation, horizontal speed and next state together. After
 * setRoomGurderMode it acts as a room guarder: it fades in, walks in state 10 and dies when its
 * parent's hit points run out.
 */
using UnityEngine;
using L2MobTask;

//タップリ面ボス　「カップ＆コップ」
public class CabAndZip : GroundCharacter {

	public int BaseRockDamage = 4;
	public int HardestRockDamage = -1;
	public float BaseRockSpeed = 1.0f;
	public float HardestRockSpeed = -1.0f;
	public GameObject RockPrefab;
	private SpriteStudioContainer mainSS;
	/// <summary>
	/// Animation indices are looked up once in groundInit; for direction-split clips the code uses
	/// the next index for the right-facing clip, as aid++ and deadId + 1 show.
	/// </summary>
	private int attackLId, attackRId, attackPreId, backId, deadId, turnId, waitId, walkId;
	private VukubCaquix parentObj;
	private bool rgMode;	//部屋ガーダーモードか？
	private int actCnt;
	private float walkSpeed;
	private float backSpeed;
	private float rockSpeed;
	/// <summary>
	/// When set, groundFirst returns false at its start, which its own comment marks as deletion.
	/// </summary>
	private bool deleteFlag;
	/// <summary>
	/// Set by groundBack on a back hit outside room guarder mode; state 1 consumes it through
	/// startTurn, which clears it again.
	/// </summary>
	private bool turnMode;
	private GameObject rockJoint;

	#region GroundCharacterのオーバーライド
	public override bool groundBack () {
		// Only states below deadSta are checked, so an object that is already dying is not
		// switched again.
		if ((fz < deadSta)) {
			if (nowHp < 1 || (rgMode && parentObj.NowHitPoint < 1)) {          //主人格タスクのHPが削れたので、やられ状態へ.
				fz = deadSta;		//やられモーションに変更.
			} else {
				if (backHit && !rgMode)						//部屋ガーダーでないとき.
					turnMode = true;
			}
		}
		return true;
	}
	public override bool groundFirst () {
		if (deleteFlag)
			return false;			//削除.

		float landHeight;
		if (fz == deadSta) {		//状態がやられだったら,
			hSpeed = 0;
			changeEnemyDamageColor ();
			if (rgMode) {			//部屋ガーダー,
				taskDead ();
				if (MoveDirection == ObjectDirection.LEFT)
					mainSS.setAnime(deadId, 1, 0, 1.0f);
				else
					mainSS.setAnime(deadId + 1, 1, 0, 1.0f);
				// Moving fz off deadSta makes the dead branch run only once; the room guarder
				// steps one past it and the maze guarder two.
				fz ++;
			} else {
				taskDeadNoFlag ();	//迷路ガーダー,
				if (MoveDirection == ObjectDirection.LEFT)
					mainSS.setAnime(deadId, 1, 0, 1.0f);
				else
					mainSS.setAnime(deadId + 1, 1, 0, 1.0f);
				fz += 2;
			}
		}
		switch (fz) {
		//出現.
		case 0:
			// Fade-in from the (0,1,1,1) colour set on init: alpha rises 0.025 and red falls
			// 0.0125 per frame, so alpha is full after about 40 frames and walking starts after
			// about 80, when red reaches 0.
			float alp = mainSS.alpha;
			float red = mainSS.red;
			if(alp < 1.0f)
				alp += 0.025f;
			else
				alp = 1.0f;
			if(red > 0)
				red -= 0.0125f;
			if(red <= 0){
				red = 0;
				startWalk();
			}
			mainSS.setColor(alp, red, red, red);
			break;
			//移動中,
		case 1:
			if(checkPlayerInSight(100)){			//視界範囲にキャラクターが居たら、攻撃モード.
				fz = 10;															//攻撃モードにする,
			}else{
				if(turnMode){
					startTurn();													//ターンに移行.
				}else{
					// Walking left, a hit on collision bit 3, a left floor edge or crossing the
					// view's left limit starts a turn; x is first clamped inside the limit by half
					// the width. Bit 2 and the right side mirror this.
					if(MoveDirection == ObjectDirection.LEFT){
						if((collHitFlag & (1 << 3)) != 0 || checkLeftFloorEdge(ref actionPosition, out landHeight)){
							startTurn();
						} else if(actionPosition.x - width * 0.5f < myView.LimitLeft){
							actionPosition.x = myView.LimitLeft + width * 0.5f;
							startTurn();
						}
					} else {
						if((collHitFlag & (1 << 2)) != 0 || checkRightFloorEdge(ref actionPosition, out landHeight)){
							startTurn();
						} else if(actionPosition.x + width * 0.5f > myView.LimitRight){
							actionPosition.x = myView.LimitRight -  width * 0.5f;
							startTurn();
						}
					}
				}
			}
			break;
			//回転中（停止中）,
		case 2:
			if(mainSS.AnimeEndFlag){							//アニメが一周したら移動開始.
				if(MoveDirection == ObjectDirection.LEFT)
					MoveDirection = ObjectDirection.RIGHT;
				else
					MoveDirection = ObjectDirection.LEFT;
				startWalk();
			}
			break;
			//攻撃モード（溜め中）
		case 3:
			if(mainSS.AnimeEndFlag){									//つねに詠唱準備のモーションをループさせる.
				attackModeAction();
			} else {
				// While backing away the enemy moves opposite its facing, so facing left it checks
				// the right-side bit and the right floor edge. Hitting either ends the retreat
				// early by starting the throw; the floor-edge out value is first added to x.
				if(MoveDirection == ObjectDirection.LEFT) {
					if((collHitFlag & (1 << 2)) != 0){
						startAttack();
					} else if(checkRightFloorEdge(ref actionPosition, out landHeight)){
						actionPosition.x += landHeight;
						startAttack();
					}
				} else {
					if((collHitFlag & (1 << 3)) != 0){
						startAttack();
					} else if(checkLeftFloorEdge(ref actionPosition, out landHeight)){
						actionPosition.x += landHeight;
						startAttack();
					}
				}
			}
			break;
			//攻撃動作中,
		case 4:
			if(mainSS.AnimeEndFlag){									//つねに詠唱準備のモーションをループさせる.
				if(MoveDirection == ObjectDirection.LEFT)
					mainSS.setAnime(attackLId, 1, 0, Speed);
				else
					mainSS.setAnime(attackRId, 1, 0, Speed);

				// The rock is spawned at the sprite's joint position once the wind-up clip ends,
				// and it gets the level-scaled speed and damage from resetParameter.
				GameObject obj = (GameObject)Instantiate(RockPrefab, rockJoint.transform.position, Quaternion.identity);
                CabRock CRP = obj.GetComponent<CabRock>();
				CRP.initTask();
                CRP.setRockParameter(MoveDirection, rockSpeed, weaponAttackPower);

				fz = 5;													//岩投げ直後モードへ.
			}
			break;
			//攻撃動作直後（溜めなおし）,
		case 5:
			if(mainSS.AnimeEndFlag){									//つねに詠唱準備のモーションをループさせる.
				attackModeAction();
			}
			break;
			//死亡中,
		case (DeadSTANo+1)://回転中,
		case (DeadSTANo+2)://透明化中(消失中),
        break;
		//部屋ガーダー：プレイヤーに近づいていく。
		case 10:
			// The player is re-evaluated each frame; outside room guarder mode a false return
			// means the player left sight, and startWalk has already set fz to 1.
			if(!attackModeAction()){
				fz = 1;
			}
            break;
        default:
        break;
		}
		return true;
	}
	#endregion
	//ゲームレベルでの速度、ダメージ計算.
	protected override bool resetParameter () {
		if(base.resetParameter()){
			// Damage and rock speed are scaled by game level from the base and hardest inspector
			// values.
			weaponAttackPower = getLevelModValue(BaseRockDamage, HardestRockDamage);
			rockSpeed = getLevelModValue(BaseRockSpeed, HardestRockSpeed);
			return true;
		}
		return false;
	}

	/// <summary>	Ground initialise.
	///</summary>
	public override void groundInit () {
		deleteFlag = false;
		pl = sys.getPlayer();								//プレイヤーオブジェクト取得,
		height = 10.0f;		//現状の当たり判定幅,
		width = 22.0f;
		preLocMode = locMode = LocationMode.GROUND;			//接地状態へ,
		gravity = 0.25f;

		//スプライトスタジオ取得登録.
		mainSS = SSContainers[0];							//スプライトスタジオデータ,
		mainSS.initSSData();								//初期化.
		rockJoint = mainSS.getPartsJointObject ("joint");	//岩を生成するジョイントオブジェクト,

		mainSS.startColorBlend();

		//アニメ用のId取得
		attackLId = mainSS.getAnimeIndexNo ("attackL");
		attackRId = mainSS.getAnimeIndexNo ("attackR");
		attackPreId = mainSS.getAnimeIndexNo ("attackPreL");
		backId = mainSS.getAnimeIndexNo ("backL");
		deadId = mainSS.getAnimeIndexNo ("deadL");
		turnId = mainSS.getAnimeIndexNo ("turnL");
		waitId = mainSS.getAnimeIndexNo ("waitL");
		walkId = mainSS.getAnimeIndexNo ("walkL");

		// rgMode is only true here if setRoomGurderMode ran before this init.
		if(rgMode) {
			mainSS.setAnime (waitId, 0);
			mainSS.setColorBlendMode (SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
			// Additive blend with alpha 0 keeps the guarder invisible until state 0 fades it in.
			mainSS.setColor(0, 1, 1,1);
			resetActionCharacter(true);
			// resetActionCharacter sets deleteFlag in room guarder mode, so clearing it after that
			// call keeps the new guarder alive.
			deleteFlag = false;
		} else {
			zDrawOffset = 0;
			nowHp = 1;              //ヒット判定用.
			deleteFlag = false;
		}
	}
	#region タスク管理
	/// <summary>	Resets the action character.
	/// <param name="total_reset">Total reset.</param>
	/// 再出現時に呼ばれる .
	/// </summary>
	public override void resetActionCharacter(bool total_reset){
		if(rgMode)	//部屋守りの時は消滅.
			deleteFlag = true;

		// A total reset revives the object with 1 HP; otherwise an object already at 0 HP is
		// removed with taskOut.
		if(total_reset){
			nowHp = 1;
		}
		if(nowHp > 0){
			if(resetParameter()){
				turnMode = false;
				// Speed is floored at 0.1 so the walk and back speeds, 0.3 times Speed, stay
				// positive; Speed 0 gives 0.03.
				if(Speed <= 0)
					Speed = 0.1f;
				zDrawOffset = 0;

				mainSS.setAnimeActive (true);
				walkSpeed = 0.3f * Speed;
				backSpeed = 0.3f * Speed;
				preLocMode = locMode = LocationMode.GROUND;
				if(!rgMode)
					startWalk();		//移動動作開始.
				else {
					mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
					mainSS.setColor(0, 1, 1,1);
					mainSS.setAnime( waitId, 0, 0, Speed);
					fz = 0;								//出現.
				}
			}else{
				taskOut();
			}
		}else{
			taskOut();
		}
	}
	#endregion

	/// <summary>
	/// Returns false only outside room guarder mode when the player has left sight. dx is the
	/// player's x minus own x. Facing left at x 100, a player at 70 gives dx -30, inside the 40
	/// range, so it backs off in state 3; a player at 50 gives -50, and it throws at once.
	/// </summary>
	private bool attackModeAction() {
		float dx = pl.getPlayerPositon().x - actionPosition.x;

		if(checkPlayerInSight(100)){			//視界範囲にキャラクターが居たら、攻撃モード.
			if(MoveDirection == ObjectDirection.LEFT){
				if(dx > -40.0f){				//射程範囲に近づいたら下がりながら攻撃準備.
					mainSS.setAnime(backId, 1, 0, Speed);
					hSpeed = backSpeed;
					fz = 3;
				}else{
					startAttack();				//岩を投げる動作.
				}
			}else{
				if(dx < 40.0f){				//射程範囲に近づいたら下がりながら攻撃準備.
					mainSS.setAnime(backId, 1, 0, Speed);
					hSpeed = -1.0f * backSpeed;
					fz = 3;
				}else{
					startAttack();				//岩を投げる動作.
				}
			}
			return true;	//攻撃モード継続.
		} else {
			if(rgMode){		//ポジションを固定する時は、目標の方に振り向く.
				if(MoveDirection == ObjectDirection.LEFT){
					if(dx > 0){
						startTurn();
					} else{
						startWalk();
					}
				} else {
					if(dx<0){
						startTurn();
					} else{
						startWalk();
					}
				}
				return true; //移動モード.
			} else {
				startWalk();
				return false; //移動モード.
			}
		}
	}

	private void startWalk() {
		actCnt = 0;
		// In room guarder mode walking is state 10. A repeat call while already in it returns
		// before speed and animation are reset, so the per-frame calls from state 10 don't restart
		// the walk clip.
		if(rgMode){
			if(fz == 10)
				return;
			fz = 10;
		}else
			fz = 1;
		int aid = walkId;
		if(MoveDirection == ObjectDirection.RIGHT){
			aid++;
			hSpeed = walkSpeed;
		} else {
			hSpeed = walkSpeed * -1.0f;
		}
		mainSS.setAnime(aid, 0, 0, Speed);
	}

	private void startTurn() {
		int aid = turnId;
		if(MoveDirection == ObjectDirection.RIGHT){
			aid++;
			hSpeed = 0;
		} else {
			hSpeed = 0;
		}
		// Clearing turnMode stops state 1 from requesting another turn when walking resumes; state
		// 2 flips the direction once this clip ends.
		turnMode = false;
		mainSS.setAnime(aid, 1, 0, Speed);
		fz = 2;
	}

	private void startAttack() {
		if(MoveDirection == ObjectDirection.LEFT)
			mainSS.setAnime (attackPreId, 1, 0, Speed);
		else
			mainSS.setAnime (attackPreId + 1, 1, 0, Speed);
		hSpeed = 0;
		fz = 4;
	}

	//部屋ガーダーとしての初期設定.
	public void setRoomGurderMode(VukubCaquix par){
		parentObj = par;		//親を登録.

		rgMode = true;
		fz = 0;		//出現.
		actCnt = 0;
		hSpeed = 0;
		MoveDirection = ObjectDirection.LEFT;
		zDrawOffset = 0.2f;
	}

	public override void Final () {
		if(rgMode){
			mainSS = null;
		}
		base.Final ();
	}
}
