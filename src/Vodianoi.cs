/*
 * Drives a ground enemy that idles, turns, walks for a few cycles and jumps up through floors,
 * choosing each step from the state number fz and the location modes. groundInit fetches the
 * sprite container, the animation indices and a table of jump heights. resetActionCharacter sets
 * the starting pose. On each call, groundFirst first handles leaving the view and death, then
 * branches on preLocMode, locMode and fz, and usually moves on when AnimeEndFlag reports a
 * finished animation. A right-facing animation is always played as the index just after its
 * left-facing one, and groundBack moves fz into the death state once hp is gone.
 */
using L2MobTask;
using UnityEngine;

/************************************************************/
//地上動物（歩行） ver 3.0.0//
/************************************************************/
public class Vodianoi : GroundCharacter
{
	private SpriteStudioContainer			bodySS;//歩行時のスプライトスタジオコンテナ

    /// <summary>
    /// Set to 0.45 times Speed on reset; setWalkMode uses it as hSpeed, negated when facing left.
    /// </summary>
    private float							MoveSpeed;//歩行速度

    private int 							deadID;//死にモーションID
    private int 							jumpDownID;//ジャンプモーションID
    private int 							jumpEndID;//着地モーションID
    private int 							jumpPreID;//ジャンプ待機モーションID
    private int 							jumpTopID;//ジャンプ頂点モーションID
    private int 							jumpUpID;//ジャンプ上昇モーションID
    private int 							turnID;//振り返りモーションID
    private int 							waitID;//待機モーションID
    private int 							walkID;//歩行モーションID

	/// <summary>
	/// Has two uses: while grounded it counts the walk cycles left (1 + getRandom(3) at walk start,
	/// minus one per finished cycle); during a jump it counts the floors passed through, which
	/// narrows the landing roll.
	/// </summary>
	private int								actionCounter;//歩行回数カウンタ
	/// <summary>
	/// Calls left before a descending jump may test another floor; floor checks are skipped while
	/// it counts down.
	/// </summary>
	private int								branchCounter;//抜けられるかどうかタイムカウンタ
    /// <summary>
    /// The landing limit found by getBottomFloor; a descending jump that drops below it switches to
    /// FALL. It defaults to the character's top when no floor qualifies.
    /// </summary>
    private float							bottomY;//下方に上る事が出来る床の念の為の高さ

    /// <summary>
    /// A queued turn, set by walls, floor edges or the horizontal limit. It makes the next idle or
    /// walk choice turn instead, and it is cleared when the turn animation flips the direction.
    /// </summary>
    private bool							turnflag;//振り向きフラグ

    /// <summary>
    /// Rise heights for launch speeds 1 to 7, filled in groundInit and searched when a jump is
    /// prepared.
    /// </summary>
    private float[]                         jumplengths;

    public override void resetActionCharacter(bool total_reset)
    {
		//初期化部
		if (total_reset) {
			// A full reset revives the character so that the hp test below passes.
			nowHp=1;
		}
		if (nowHp > 0) {
			// If resetParameter fails, the task is removed, as for a dead character.
			if (resetParameter()) {
				//フィールドのモードを設定
				MoveSpeed = 0.45f * Speed;
				groundReset();
				MoveDirection = InitDirection;
				bodySS.setAnimeActive (true);
				bodySS.setColor (1f, 0f, 0f, 0f);
				switch (MoveDirection) {
				case ObjectDirection.RIGHT:
					bodySS.setAnime (waitID + 0x01, 1, 0, Speed);
					break;
				default:
					bodySS.setAnime (waitID, 1, 0, Speed);
					break;
				}
				// Clearing the counters and the queued turn makes a new life start idle, with no
				// walk cycles or turn left over.
				actionCounter = 0;
				branchCounter = 0;
				turnflag = false;
			} else {
				taskOut ();
			}
		} else {
			taskOut ();
		}
	}

	//足下の床を検索して高さを得る(y軸が床の中心)
	private void getBottomFloor(ViewProperty nowView){
		bottomY = actionPosition.y+height;
		Vector3 checkPosition = actionPosition;
		// The scan starts at the view's bottom and climbs. The first floor hit that has room for
		// the character just under it becomes bottomY; otherwise the next cast starts above that
		// floor, with dist shortened to end at the view top.
		checkPosition.y = nowView.LimitBottom+height;
		RaycastHit info;
		float dist = nowView.LimitTop-nowView.LimitBottom-height;
		while(checkPosition.y<nowView.LimitTop){
			if(L2Base.L2Math.MyRayCast(ref checkPosition,0,out info,dist,true)){
				//床なので、キャラが出て来れるか判定
				if(info.point.y>myView.LimitTop){
					//画面の上は、床にはできない
					break;
				}
				// The test position is height + 5 below the floor surface, where the character
				// would be when coming up through it.
				checkPosition.y = info.point.y-height-5f;
				if(checkCharacterSpace(ref checkPosition,this,true)){
					//出て来れる
					bottomY = info.point.y;
					break;
				}else{
					//出て来れない
					dist = nowView.LimitTop-info.point.y-height;
					checkPosition.y = info.point.y+height;
				}
			}else{
				break;
			}
		}
	}

	//タスク固有初期化（resetActionの直前に実施される）
	public override void groundInit(){
		// This is the collision box size; groundFirst halves width only while testing a floor to
		// land on.
		width   = 16f;
		height  = 12f;
		nowHp = 0x01;
		//特殊部分のスプライトスタジオコンテナを取得
		bodySS = SSContainers[0];
		//特殊部分Activeスタート
		bodySS.setAnimeActive(true);
		//影部分Activeスタート
		bodySS.startColorBlend();
		//影部分の色設定
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColor(1f,0f,0f,0f);

        // gravity feeds both the jump table below and the per-call loss of vSpeed while flying, so
        // changing it rescales every jump height.
        gravity = 0.125f; // 落下ベクトル加算値

        deadID=bodySS.getAnimeIndexNo("deadL");
        jumpDownID=bodySS.getAnimeIndexNo("jumpDownL");
        jumpEndID=bodySS.getAnimeIndexNo("jumpEndL");
        jumpPreID=bodySS.getAnimeIndexNo("jumpPreL");
        jumpTopID=bodySS.getAnimeIndexNo("jumpTopL");
        jumpUpID=bodySS.getAnimeIndexNo("jumpUpL");
        turnID=bodySS.getAnimeIndexNo("turnL");
        waitID=bodySS.getAnimeIndexNo("waitL");
        walkID=bodySS.getAnimeIndexNo("walkL");

        jumplengths = new float[7];
        int i;
        float val;
        // For launch speed i, val = round(i/gravity) steps pass before the speed reaches zero, and
        // the sum i + (i−g) + … over val steps equals g·val·(val − (val−1)/2). With g = 0.125, i=1
        // gives val 8 and 4.5, i=2 gives val 16 and 17, and i=3 gives 37.5.
        for (i = 1; i < 8; i++) {
            val = Mathf.Round(i / gravity);
            jumplengths[i-1] = gravity * val * (val - (val - 1f)/2f);
        }
    }

	//待機モードへ移項
	private void setWaitMode(){
		switch (MoveDirection) {
		case ObjectDirection.RIGHT:
			bodySS.setAnime (waitID + 0x01,1, 0, Speed);
			break;
		default:
			bodySS.setAnime (waitID,1, 0, Speed);
			break;
		}
        // fz 0 is the idle state, which groundFirst polls for the end of its animation.
        fz = 0x00;
	}

	//振り返りモードへ移項
	private void setTurnMode(){
		// The flag marks the flip as still due; groundFirst clears it after frame 3, so the
		// direction changes only once per turn.
		turnflag=true;
		switch (MoveDirection) {
		case ObjectDirection.RIGHT:
			bodySS.setAnime (turnID+0x01, 1, 0, Speed);
			break;
		default:
			bodySS.setAnime (turnID, 1, 0, Speed);
			break;
		}
        fz = 0x02;
	}

	//移動モードへ移項
	private void setWalkMode(){
        switch (MoveDirection)
        {
            case ObjectDirection.RIGHT:
                bodySS.setAnime(walkID + 0x01, 1, 0, Speed);
                hSpeed = MoveSpeed;
                break;
            default:
                bodySS.setAnime(walkID, 1, 0, Speed);
                hSpeed = -1f * MoveSpeed;
                break;
        }
        // fz 1 is walking; groundFirst counts actionCounter down at each finished cycle.
        fz = 0x01;
    }

	//行動メソッド
	public override bool groundFirst(){
		//行動すべき範囲を外れている場合は、死亡処理に入る
		if((limitFlg&0x04)==0x04 && vOver > height){
			//画面の下にはみ出た
			taskOut();
			return true;
		}

		//足下の床を検索
		ViewProperty nowView = getL2Core().getCurrentViewFromPosition(this.actionPosition.x,this.actionPosition.y);
		if(nowView==null || actionPosition.y+height<nowView.LimitBottom){
			//床が見つからない
			taskOut();
			return true;
		}
		if((limitFlg&0x01)==0x01){
			//キャラ頭部が現在の画面の上を出ないようにする
			actionPosition.y = myView.LimitTop - height;
		}

		float floor;
		// When fz equals DeadSTANo, death starts: the death pose and damage colour are applied,
		// then fz is incremented so that later calls take the next branch and do nothing.
		if (fz == DeadSTANo) {
			//死亡開始、キャラが画面端を跨いでいても破壊リストに登録する
			taskDead();
			// A grounded body stops moving sideways; a body in the air is switched to THREWFALL.
			switch (locMode) {
			case LocationMode.GROUND:
				hSpeed = 0;
				break;
			default:
				locMode = LocationMode.THREWFALL;
				break;
			}
            switch (MoveDirection)
            {
                case ObjectDirection.RIGHT:
                    bodySS.setAnime(deadID+0x01, 1, 0, Speed);
                    break;
                default:
                    bodySS.setAnime(deadID, 1, 0, Speed);
                    break;
            }
			changeEnemyDamageColor ();
			fz ++;
			//0以上は、死亡中だと言う事
			return true;
		}else if(fz > DeadSTANo){
			//死亡中は何もしない
			return true;
		}

		//移動モード別処理を実施する
		switch (preLocMode) {
		// If the previous mode was ground and the character is still grounded, the idle, walk,
		// turn, jump-prep and landed states (fz 0 to 4) run; if it has just left the ground, the
		// default case below resets it.
		case LocationMode.GROUND:

			switch (locMode) {
			case LocationMode.GROUND:
				switch (fz) {
				case 0x00: // 待機範囲
					//ループアニメの終了チェック
					if (bodySS.AnimeEndFlag) {
						// Results 2, 6, 7 and 9 idle, 1 turns, 3 to 5 walk, and any other value,
						// such as 0 or 8, prepares a jump. A queued turnflag overrides idle and
						// walk but not the jump.
						switch (getRandom(10)) {
						case 0x02:
						case 0x06:
						case 0x07:
						case 0x09:
							//待機
							if (turnflag) {
								setTurnMode ();
							} else {
								setWaitMode ();
							}
							break;
						case 0x01:
							//振り向き
							setTurnMode ();
							break;
						case 0x03:
						case 0x04:
						case 0x05:
							//歩き
							if (turnflag) {
								setTurnMode ();
							} else {
								setWalkMode ();
								actionCounter = 0x01 + getRandom (3);
							}
							break;
						default:
							// bottomY is measured once per jump, at preparation, in the current
							// view.
							getBottomFloor (nowView);
							//ジャンプ
							switch (MoveDirection) {
							case ObjectDirection.RIGHT:
								bodySS.setAnime (jumpPreID + 0x01, 1, 0, Speed);
								break;
							default:
								bodySS.setAnime (jumpPreID, 1, 0, Speed);
								break;
							}

							fz = 0x03;
							break;
						}
					}
					break;
				// Limit flags 0x02 or 0x08 shift x by hOver and queue a turn; otherwise a wall bit
				// (0x04 right, 0x08 left) or a floor edge ahead stops the walk and queues a turn.
				// The cycle still finishes before idling.
				case 0x01: // 歩く範囲
					//左限界線を外れた場合の位置補正
					if ((limitFlg & 0x0A) != 0x00) {
						actionPosition.x = actionPosition.x + hOver;
						turnflag = true;
					} else {
						switch (MoveDirection) {
						case ObjectDirection.RIGHT:
							//右壁を眺める
							if ((collHitFlag & 0x04) == 0x04 || checkRightFloorEdge (ref actionPosition, out floor)) {
								hSpeed = 0f;
								turnflag = true;
							}
							break;
						default:
							//左壁を眺める
							if ((collHitFlag & 0x08) == 0x08 || checkLeftFloorEdge (ref actionPosition, out floor)) {
								hSpeed = 0f;
								turnflag = true;
							}
							break;
						}
					}
					//ループアニメの終了チェック
					if (bodySS.AnimeEndFlag) {
						hSpeed = 0f;
						actionCounter--;
						// A queued turn ends walking early; the character goes through idle first,
						// where its next choice becomes the turn.
						if (turnflag || actionCounter == 0) {
							//回数で待機へ
							setWaitMode ();
						} else {
							//歩く
							setWalkMode ();
						}
					}
					break;
				case 0x02: //振り向き
					// turnflag guards the flip, so the direction changes once, after frame 3 of
					// the turn animation.
					if (turnflag && bodySS.getCurrentFrameNo () > 0x03) {
						//実際に方向を変更
						turnflag = false;
						switch (MoveDirection) {
						case ObjectDirection.RIGHT:
							MoveDirection = ObjectDirection.LEFT;
							break;
						default:
							MoveDirection = ObjectDirection.RIGHT;
							break;
						}
					}
					//ループアニメの終了チェック
					if (bodySS.AnimeEndFlag) {
						setWaitMode();
					}
					break;
				case 0x03: //ジャンプ前
					//ループアニメの終了チェック
					if (bodySS.AnimeEndFlag) {
						// The distance to the view top limits the jump, and vSpeed ends as one
						// more than the last table index whose height is below it. For example, a
						// jheight of 20 passes 4.5 and 17 (index 1) and stops at 37.5, so vSpeed
						// is 2 with a rise of 17; at 4.5 or less, vSpeed is 1.
						float jheight = nowView.LimitTop - actionPosition.y;
						vSpeed = 0;
						int i;
						for (i = 0; i < 7; i++) {
							//ジャンプの高さ制限(2->3はOKから、数字が大きい方がOK)
							if(jheight > jumplengths[i]){
								vSpeed = i;
							}else{
								break;
							}
						}
						vSpeed++;
						jumpParticle.Play ();
						locMode = LocationMode.FLY;
						zDrawOffset = getFrontZOffset ();
						// branchCounter 0 lets the first floor be checked at once, and
						// actionCounter restarts as the count of floors passed in this jump.
						branchCounter = 0x00;
						actionCounter = 0x00;
						// Under FLY, fz 0 now means rising.
						fz = 0x00;

						//魚跳ね音
						getL2Core().seManager.playSE(gameObject, 160, 0.9f, 1.2f);

						switch (MoveDirection) {
						case ObjectDirection.RIGHT:
							bodySS.setAnime (jumpUpID + 0x01, 1, 0, Speed);
							break;
						default:
							bodySS.setAnime (jumpUpID, 1, 0, Speed);
							break;
						}
					}
					break;
				case 4:
					//ジャンプ後
					//ループアニメの終了チェック
					if (bodySS.AnimeEndFlag) {
						setWaitMode ();
					}
					break;
				}
				break;
			// The ground was lost outside the jump sequence, so the rising pose is shown and fz
			// and vSpeed are zeroed; on the next call the airborne branch starts from its first
			// state.
			default:
				switch (MoveDirection) {
				case ObjectDirection.RIGHT:
					bodySS.setAnime (jumpUpID + 0x01, 0, 0, Speed);
					break;
				default:
					bodySS.setAnime (jumpUpID, 0, 0, Speed);
					break;
				}
				fz = 0x00;
				vSpeed = 0f;
				break;
			}
			break;
		// No action is taken when the previous mode was JUMP.
		case LocationMode.JUMP:
			break;
		default:
			switch (locMode) {
			// Landing from any other airborne mode stops the character, plays the landing pose and
			// sound and enters fz 4, which returns to idle when that animation ends.
			case LocationMode.GROUND:
				//着地
				zDrawOffset = 0f;
				switch (MoveDirection) {
				case ObjectDirection.RIGHT:
					bodySS.setAnime (jumpEndID + 0x01, 1, 0, Speed);
					break;
				default:
					bodySS.setAnime (jumpEndID, 1, 0, Speed);
					break;
				}
				vSpeed = 0f;
				hSpeed = 0f;
				getL2Core().seManager.playSE(gameObject, 36, 1f, 0.85f);
				fz = 0x04;
				break;
			case LocationMode.FLY:
				//放物線
				vSpeed -= gravity;
				if (vSpeed < terminalVelocity) {
					vSpeed = terminalVelocity;
				}
				switch (fz) {
				// Rising changes to the top pose when vSpeed falls under 2, and the top changes to
				// descending under -1. Because fz advances, each pose starts only once.
				case 0x00:
					//上昇
					if (vSpeed < 2f) {
						fz = 0x01;
						switch (MoveDirection) {
						case ObjectDirection.RIGHT:
							bodySS.setAnime (jumpTopID + 0x01, 1, 0, Speed);
							break;
						default:
							bodySS.setAnime (jumpTopID, 1, 0, Speed);
							break;
						}
					}
					break;
				case 0x01:
					//頂点
					if (vSpeed < -1f) {
						fz = 0x02;
						switch (MoveDirection) {
						case ObjectDirection.RIGHT:
							bodySS.setAnime (jumpDownID + 0x01, 1, 0, Speed);
							break;
						default:
							bodySS.setAnime (jumpDownID, 1, 0, Speed);
							break;
						}
					}
					break;
				// Order matters: dropping below bottomY ends the jump as a fall before any floor
				// is tested, then branchCounter delays checks, and only then is a floor above
				// (floor > 0) considered.
				default:
					//下降
					if (actionPosition.y < bottomY) {
						locMode = LocationMode.FALL;
					} else if (branchCounter > 0) {
						branchCounter--;
					} else if (checkFloor (ref actionPosition, out floor) && floor > 0f) {
						//床に乗れるか判定
						Vector3 checkPosition = actionPosition;
						checkPosition.y += floor;
						float orgWidth = width;
						// The space test uses half the width, so a narrower gap can still be
						// landed on; width is restored afterwards because it is the character's
						// own size.
						width = width * 0.5f;
						if (checkCharacterSpace (ref checkPosition, this, true)) {
							// The roll's argument is 5 minus the floors already passed in this
							// jump, so it shrinks 5, 4, 3 … with each pass. Results 0 and 2 land,
							// and any other result passes through and counts the floor.
							switch (getRandom (5 - actionCounter)) {
							case 0x00:
							case 0x02:
								//着地
								actionPosition.y += floor;
								locMode = LocationMode.GROUND;
								zDrawOffset = 0f;
								switch (MoveDirection) {
								case ObjectDirection.RIGHT:
									bodySS.setAnime (jumpEndID + 0x01, 1, 0, Speed);
									break;
								default:
									bodySS.setAnime (jumpEndID, 1, 0, Speed);
									break;
								}
								vSpeed = 0f;
								hSpeed = 0f;
								getL2Core().seManager.playSE(gameObject, 36, 1f, 0.85f);
								fz = 0x04;
								break;
							default:
								//通り抜ける
								actionCounter++;
								branchCounter = 10;
								break;
							}
						} else {
							// With no room, this floor is skipped for 10 calls without being
							// counted as passed.
							branchCounter = 10;
						}
						width = orgWidth;
					}
					break;
				}
				break;
			case LocationMode.FALL:
				break;
			}
			break;
		}
		return true;
	}

	//殻から出た時に呼ばれる　falseを返すとタスク削除
	public override bool groundBack() {
		//倒されたのでエフェクト出して死亡
		if (nowHp < 0x01 && fz < deadSta) {
			//死亡
			fz = deadSta;
		}
		// This always returns true, so this method never deletes the task.
		return true;
	}

	//---------------------------------
	//破壊時のメソッド
	public override void Final ()
	{
		// The container reference is dropped before the base cleanup runs.
		bodySS = null;
		base.Final ();
	}
}
