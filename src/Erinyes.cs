/*
 * Drives a floating enemy that drifts inside a box around where it was placed and fires a beam
 * while checkPlayerInSight(200) holds. groundFirst runs a state machine on fz: 0 drifts, 1 turns,
 * 2 plays the attack intro, 3 keeps the beam alive, 4 plays the attack end, and DeadSTANo starts
 * the death fall. resetActionCharacter must run first, since it computes the move speeds and the
 * box bounds that moveAction, vMoveCheck and the edge test read. groundBack only raises the death
 * state or the forceTurn flag, which groundFirst consumes and then clears on every call.
 */
using UnityEngine;
using L2MobTask;

public class Erinyes : L2MobTask.GroundCharacter {
	[Tooltip("設置地点を中心にこの範囲を漂います。")]
	public float moveWidth;
	public float moveHeight;
	public GameObject deathBeamPrefab;
	private L2MobTask.SpriteStudioContainer mainSS;
	/// <summary>
	/// Each stored index is the left-facing clip, and index + 1 is the right-facing clip. The
	/// attack indices are also offset: +1 is the end clip and +2 is the intro clip.
	/// </summary>
	private int attackLId, attackRId;
	private int turnId,deadId;
	private int walkId;
	private float targetHSpeed, targetVSpeed;
	private float moveHSpd, moveVSpd;
	private float top, bottom, left, right;
	private bool forceTurn;
	//=======================================
	private GameObject jointObj;
	/// <summary>
	/// Non-null only while a beam spawned in state 2 is alive. Every path that leaves the attack or
	/// enters death stops the beam and nulls this field.
	/// </summary>
	private DeathBeamScript deathbeam;

	/// <summary>
	/// 開始方向に横スピードを与えます
	/// </summary>
	private void startMove() {
		switch(MoveDirection) {
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mainSS.setAnime(walkId, 0, 0, Speed);
			targetHSpeed = -moveHSpd;
			break;
		default:
			mainSS.setAnime(walkId + 1, 0, 0, Speed);
			targetHSpeed = moveHSpd;
			break;
		}

		fz = 0;
	}

	/// <summary>
	/// 上下方向のスピードをランダムに決定します。
	/// </summary>
	private void setRandomVSpd() {
		// The five values 0, 1, 2, 5 and 8 pick upward drift, and any other value picks downward
		// drift.
		switch (getRandom(10)) {
		case 0:
		case 1:
		case 2:
		case 5:
		case 8:
			targetVSpeed = moveVSpd;
			break;
		default:
			targetVSpeed = -moveVSpd;
			break;
		}
	}

	/// <summary>
	/// 実際の移動に関する計算をします。
	/// 0.5sec / 0.032f
	/// </summary>
	private void moveAction() {
		if (targetVSpeed < 0f) {
			vSpeed -= moveVSpd * 0.032f;
			if (vSpeed < targetVSpeed) {
				vSpeed = targetVSpeed;
			}
		} else if (targetVSpeed > 0f) {
			vSpeed += moveVSpd * 0.032f;
			if (vSpeed > targetVSpeed) {
				vSpeed = targetVSpeed;
			}
		} else {
			vSpeed -= vSpeed * 0.032f;
		}
		if (targetHSpeed < 0f) {
			hSpeed -= moveHSpd * 0.032f;
			if (hSpeed < targetHSpeed) {
				hSpeed = targetHSpeed;
			}
		} else if (targetHSpeed > 0f) {
			hSpeed += moveHSpd * 0.032f;
			if (hSpeed > targetHSpeed) {
				hSpeed = targetHSpeed;
			}
		} else {
			hSpeed -= hSpeed * 0.032f;
		}
	}

	/// <summary>
	/// 上限、下限判定
	/// </summary>
	private void vMoveCheck() {
		// The target flips only when the body is already past a bound while heading further out,
		// so it does not flip back and forth at the edge.
		if (targetVSpeed < 0f && actionPosition.y < bottom) {
			targetVSpeed = moveVSpd;
		} else if (targetVSpeed > 0f && actionPosition.y > top) {
			targetVSpeed = -moveVSpd;
		}
	}

	/// <summary>
	/// 開始方向を反転させて0.5秒のアニメーションを消化します。
	/// </summary>
	private void startTurn() {
		switch(MoveDirection) {
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mainSS.setAnime(turnId, 1, 0, Speed);
			break;
		default:
			mainSS.setAnime(turnId + 1, 1, 0, Speed);
			break;
		}
		// Horizontal speed only decays during the turn clip. The direction itself is flipped in
		// state 1, once the clip ends.
		targetHSpeed = 0;
		fz = 1;
	}

	/// <summary>
	/// 攻撃終了
	/// </summary>
	private void finishAttack() {
		if (deathbeam != null) {
			deathbeam.stopDeathBeam();
			deathbeam = null;
		}
		switch(MoveDirection) {
		case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
			mainSS.setAnime(attackLId + 1, 1, 0, Speed);
			break;
		default:
			mainSS.setAnime(attackRId + 1, 1, 0, Speed);
			break;
		}
		// State 4 waits for the end clip to finish and then resumes drifting.
		fz = 4;
	}

	/// <summary>
	/// 画面外に出た時に強制的に引き戻します
	/// </summary>
	private void limitFix() {
		if (actionPosition.y < myView.LimitBottom) {
			actionPosition.y = myView.LimitBottom;
		} else if (actionPosition.y > myView.LimitTop) {
			actionPosition.y = myView.LimitTop;
		}
		if (actionPosition.x < myView.LimitLeft) {
			actionPosition.x = myView.LimitLeft;
		} else if (actionPosition.x > myView.LimitRight) {
			actionPosition.x = myView.LimitRight;
		}
	}


	#region NeedCoding 必須継承メソッド

	/// <summary>
	/// 地面ベースでの動きに関する計算をします。
	/// </summary>
	public override bool groundFirst() {
		switch (fz) {
		case 0:	//移動中
			moveAction();
			vMoveCheck();

			limitFix();

			//プレイヤーを検知したら攻撃開始
			if (checkPlayerInSight(200)) {
				switch (MoveDirection) {
				case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
					mainSS.setAnime(attackLId + 2, 1, 0, Speed);
					break;
				default:
					mainSS.setAnime(attackRId + 2, 1, 0, Speed);
					break;
				}
				// With both targets at zero, moveAction bleeds off the remaining speed during the
				// attack states, and vMoveCheck is not needed there.
				targetVSpeed = 0;
				targetHSpeed = 0;
				fz = 2;
				break;
			}

			//ツラネバ!!
			if (forceTurn) {
				startTurn();
				break;
			}

			//端まで行ったら折り返す
			if ((targetHSpeed < 0 && actionPosition.x < left) || (targetHSpeed > 0 && actionPosition.x > right)) {
				startTurn();
			}
			break;
		case 1:	//振り返りモーション中
			moveAction();
			vMoveCheck();

			limitFix();

			//スクリプトで動かして終了
			if (mainSS.AnimeEndFlag) {
				switch (MoveDirection) {
				case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
					MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
					break;
				default:
					MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
					break;
				}
				startMove();
			}
			break;
		case 2:	//攻撃モーション登場
			moveAction();
			limitFix();

			if (mainSS.AnimeEndFlag) {
				// Sight is checked again when the intro ends. If the player has left, the attack
				// ends without spawning a beam.
				if (checkPlayerInSight(200)) {
					switch (MoveDirection) {
					case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
						mainSS.setAnime(attackLId, 0, 0, Speed);
						break;
					default:
						mainSS.setAnime(attackRId, 0, 0, Speed);
						break;
					}
					// The beam spawns at the position of the "joint" part object and is handed
					// this object and the current facing.
					deathbeam = (Instantiate(deathBeamPrefab, jointObj.transform.position, Quaternion.identity) as GameObject).GetComponent<DeathBeamScript>();
					deathbeam.initTask();
					deathbeam.setDeathBeam(gameObject, MoveDirection);
					fz++;
				} else {
					finishAttack();
				}
			}
			break;
		case 3:	//攻撃モーションメイン
			moveAction();
			limitFix();

			//射程から外れたら戻る
			if (!checkPlayerInSight(200)) {
				finishAttack();
			}
			break;
		case 4:	//攻撃モーション終了
			moveAction();
			limitFix();

			if (mainSS.AnimeEndFlag) {
				startMove();
				setRandomVSpd();
			}
			break;
		// fz is incremented here, and no case matches the later values, so this block runs once
		// and the body then only falls as THREWFALL.
		case DeadSTANo+0:	//死亡モーション
			if (deathbeam != null) {
				deathbeam.stopDeathBeam();
				deathbeam = null;
			}

			fz++;
			taskDead();
			changeEnemyDamageColor();
			hSpeed = 0;
			vSpeed = 0;
			preLocMode = locMode = L2MobTask.MoveCharacterBase.LocationMode.THREWFALL;
			switch (MoveDirection) {
			case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				mainSS.setAnime(deadId, 1, 0, 1f);
				break;
			default:
				mainSS.setAnime(deadId + 1, 1, 0, 1f);
				break;
			}

			break;
		}

		// A forceTurn raised while not drifting is dropped here and never acted on.
		forceTurn = false;
		return true;
	}

	/// <summary>
	/// 地面ベースでのダメージに関する計算をします。
	/// </summary>
	public override bool groundBack() {
		// The guard keeps a dead body from being moved back into death or made to turn.
		if (fz < DeadSTANo) {
			if (nowHp < 1) {
				fz = DeadSTANo;
			} else {
				if (backHit) {
					forceTurn = true;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// 初期化します。
	/// </summary>
	public override void groundInit() {
		width = 10;
		height = 10;

		gravity = 0.125f;

		setCenterHeightMode(1);
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		// Alpha-zero red in add blend mode. The same color is restored on every reset.
		mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
		mainSS.setAnimeActive(false);
		walkId = mainSS.getAnimeIndexNo("walkL");
		turnId = mainSS.getAnimeIndexNo("turnL");
		attackLId = mainSS.getAnimeIndexNo("attackL");
		attackRId = mainSS.getAnimeIndexNo("attackR");
		deadId = mainSS.getAnimeIndexNo("deadL");
		jointObj = mainSS.getPartsJointObject("joint");
		pl = sys.getPlayer();
		nowHp = 1;
	}

	/// <summary>
	/// タスクリセットされた時の処理をします。
	/// 初期化はここで行ってもＯＫ。
	/// </summary>
	public override void resetActionCharacter(bool total_reset) {
		if (total_reset) {
			nowHp = 1;
		}

		if (nowHp > 0) {
			if (resetParameter()) {
				fz = 0;

				hSpeed = 0;
				vSpeed = 0;
				mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
				mainSS.setAnimeActive(true);
				forceTurn = false;

				preLocMode = locMode = L2MobTask.MoveCharacterBase.LocationMode.SKY;
				// Places drawing on the scroll system's front z plane, whatever this object's own
				// z is.
				zDrawOffset = getL2Core ().ScrollSystem.frontZPosition - actionPosition.z;

				deathbeam = null;

				// Example: with Speed 2, the drift speeds are 1.6 horizontally and 1.0 vertically.
				moveHSpd = 0.8f * Speed;
				moveVSpd = 0.5f * Speed;
				startMove();
				setRandomVSpd();

				//移動限界を計算
				top = actionPosition.y + moveHeight * 0.5f;
				if (top > myView.LimitTop - 30) {
					top = myView.LimitTop - 30;
				}
				bottom = actionPosition.y - moveHeight * 0.5f;
				if (bottom < myView.LimitBottom + 30) {
					bottom = myView.LimitBottom + 30;
				}

				left = actionPosition.x - moveWidth * 0.5f;
				if (left < myView.LimitLeft + 20) {
					left = myView.LimitLeft + 20;
				}
				right = actionPosition.x + moveWidth * 0.5f;
				if (right > myView.LimitRight - 20) {
					right = myView.LimitRight - 20;
				}
			} else {
				// Reaching this point with zero HP or a rejected resetParameter removes the task
				// instead of respawning it.
				taskOut();
			}
		} else {
			taskOut();
		}
	}

	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;

		jointObj = null;

		base.Final();
	}

	#endregion NeedCoding


}
