/*
 * Runs an enemy that flies in along a fixed diagonal and settles at startPosition. It then loops
 * between waiting, a spinning dash and summoning a LilithBird from its arm. Two sprites are kept
 * in step: after each state step, fixAnimePosition joins the arm to the body's joint. groundFirst
 * advances fz: 0 and 1 entry, 2 wait and choose, 3 to 5 the dash, 6 to 9 the summon, and 1024 and
 * 1025 death. State 7 waits for the bird's birdOnCallback, and birdOutCallBack cuts the summon
 * short if the bird goes away first.
 */
using L2Base;
using L2MobTask;
using UnityEngine;


////////////////////////////////////////////////////////////
//
// [rag] - リリス
//
////////////////////////////////////////////////////////////
//! リリス


public class Lilith : GroundCharacter {

	public int hardModeDifficulty;

	public int baseBirdPower = 8;
	public int hardestBirdPower = -1;
	public float baseBirdSpeed = 3f;
	public float hardestBirdSpeed = -1f;
	public int baseBirdIntervalFrame = 80;
	public int hardestBirdIntervalFrame = -1;
	public int baseSpinPower = 16;
	public int hardestSpinPower = -1;

	SpriteStudioContainer mainSS;
	SpriteStudioContainer armSS;

	public GameObject birdPrefab = null;

	//その他
	GameObject birdJoint;
	GameObject a2b;
	GameObject b2a;


	//アニメーションたち
	int callId;
	int deadId;
	int jumpId;
	int turnId;
	int waitId;

	//取得したパラメーター
	int birdPow;
	float birdSpd;
	int intervalFrame;
	int spinPow;

	//難易度
	bool hardMode;

	//ドッグで走る時に基準になる座標X
	float base_x;
	float turnSpeed;

	//カウンタ
	int count;
	int birdCount;
	int turnCount;//こっちは走る時のカウンタ

	LilithBird bird;

	/// <summary>
	/// Both sprites are updated before the join so the arm is placed from current joint positions.
	/// </summary>
	void fixAnimePosition() {
		mainSS.forceUpdate();
		armSS.forceUpdate();
		armSS.jointToOtherParts(a2b, b2a);
	}

	public void birdOnCallback() {
		// Ignored once the death states are reached.
		if (fz < DeadSTANo) {
			fz = 8;
		}
	}

	public void birdOutCallBack() {
		// If the bird goes away in state 7 or 8, the arm blends back to waiting, and state 9
		// finishes the cycle.
		bird = null;
		switch (fz) {
		case 7:
		case 8:
			armSS.setCompletionAnime(waitId, 0, 30, Speed);
			fz = 9;
			break;
		}
	}

	
	public override bool groundFirst()
	{
		switch (fz) {
		case 0:
			count++;
			// Flies in for 50 frames, then halves its speed and plays the next jump animation. At
			// frame 70 it is placed exactly on startPosition, whatever the motion left.
			if (count > 50) {
				mainSS.setAnime(jumpId + 1, 1, 0, Speed);
				armSS.setAnime(jumpId + 1, 1, 0, Speed);
				vSpeed *= 0.5f;
				hSpeed *= 0.5f;
				fz = 1;
			}
			break;
		case 1:
			if (count < 70) {
				count++;
				if (count >= 70) {
					vSpeed = 0;
					hSpeed = 0;
					actionPosition = startPosition;
					base_x = actionPosition.x;
				}
			}
			if (mainSS.AnimeEndFlag) {
				count = 0;
				mainSS.setAnime(waitId, 0, 0, Speed);
				armSS.setAnime(waitId, 0, 0, Speed);
				fz = 2;
			}
			break;
		case 2:
			count++;
			// Once the wait passes intervalFrame frames, the summon takes priority over any dash.
			if (count > intervalFrame) {
				armSS.setAnime(callId+2, 1, 0, Speed);
				fz = 6;
				count = 0;
			} else {
				// Turns to dash when the player is to the left. Hard mode also dashes right when
				// the player is less than 20 units to the right.
				float x = pl.getPlayerPositon().x - actionPosition.x;
				if (x < 0) {
					MoveDirection = ObjectDirection.LEFT;
					mainSS.setAnime(turnId + 2, 1, 0, Speed);
					armSS.setAnime(turnId + 2, 1, 0, Speed);
					fz = 3;
					hSpeed = 0;
				}
				else if (hardMode && x < 20f) {
					MoveDirection = ObjectDirection.RIGHT;
					mainSS.setAnime(turnId + 2, 1, 0, Speed);
					armSS.setAnime(turnId + 2, 1, 0, Speed);
					fz = 3;
					hSpeed = 0;
				}
			}
			break;
		case 3:
			if (mainSS.AnimeEndFlag) {
				fz = 4;
				mainSS.setAnime(turnId, 1, 0, Speed);
				armSS.setAnime(turnId, 1, 0, Speed);
				// The spin hit uses spinPow until deleteOverRidePower at the end of the dash.
				mainSS.setOverRidePower(spinPow, spinPow);
				turnCount = 0;
				playSE(231, 1f, 0.75f);
			}
			break;
		case 4:
			// A left dash runs to 20 times turnSpeed inside LimitLeft, and a right dash runs to 60
			// past base_x. Each then reverses and returns to base_x, where turnCount reaches 2. At
			// Speed 1 the speed changes by 0.075 a frame up to 3, so a reversal from full speed
			// takes 80 frames to reach full speed the other way.
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				switch(turnCount) {
				case 0:
					hSpeed -= turnSpeed * 0.025f;
					if (hSpeed < -turnSpeed) hSpeed = -turnSpeed;
					if (actionPosition.x < myView.LimitLeft + turnSpeed * 20f) {
						turnCount++;
						MoveDirection = ObjectDirection.RIGHT;
					}
					break;
				case 1:
					hSpeed -= turnSpeed * 0.025f;
					if (hSpeed < -turnSpeed) hSpeed = -turnSpeed;
					if (actionPosition.x < base_x) {
						hSpeed = 0;
						actionPosition.x = base_x;
						turnCount++;
					}
					break;
				default:
					break;
				}
				break;
			case ObjectDirection.RIGHT:
				switch(turnCount) {
				case 0:
					hSpeed += turnSpeed * 0.025f;
					if (hSpeed > turnSpeed) hSpeed = turnSpeed;
					if (actionPosition.x > base_x + 60f) {
						turnCount++;
						MoveDirection = ObjectDirection.LEFT;
					}
					break;
				case 1:
					hSpeed += turnSpeed * 0.025f;
					if (hSpeed > turnSpeed) hSpeed = turnSpeed;
					if (actionPosition.x > base_x) {
						hSpeed = 0;
						actionPosition.x = base_x;
						turnCount++;
					}
					break;
				default:
					break;
				}
				break;
			}
			// The turn animation loops with its sound until turnCount is 2. The finishing turn
			// animation then plays, and state 5 waits for it.
			if (mainSS.AnimeEndFlag) {
				switch (turnCount) {
				case 2:
					mainSS.setAnime(turnId + 1, 1, 0, Speed);
					armSS.setAnime(turnId + 1, 1, 0, Speed);
					mainSS.deleteOverRidePower();
					fz++;
					hSpeed = 0;
					actionPosition.x = base_x;
					break;
				default:
					mainSS.setAnime(turnId, 1, 0, Speed);
					armSS.setAnime(turnId, 1, 0, Speed);
					playSE(231, 1f, 0.75f);
					break;
				}
			}
			break;
		case 5:
			if (mainSS.AnimeEndFlag) {
				mainSS.setAnime(waitId, 0, 0, Speed);
				armSS.setAnime(waitId, 0, 0, Speed);
				fz = 2;
			}
			break;
		case 6:
			//攻撃構え
			if (armSS.AnimeEndFlag) {
				armSS.setAnime(callId, 0, 0, Speed);
				fz++;
				// The bird is created at the arm's joint and given this enemy as its parent, and
				// fz 7 then waits for its birdOnCallback.
				GameObject bd = UnityEngine.Object.Instantiate(birdPrefab, birdJoint.transform.position,
				                                               Quaternion.identity);
				bird = bd.GetComponent<LilithBird>();
				bird.initTask();
				bird.setParent(this, birdJoint);
				// The first argument cycles 0,1,1,0,1,0,1 in hard mode and 0,1,0 otherwise, then
				// restarts.
				if (hardMode) {
					switch (birdCount) {
					case 0:
						bird.setBirdParameter(0, birdSpd, birdPow);
						birdCount++;
						break;
					case 1:
						bird.setBirdParameter(1, birdSpd, birdPow);
						birdCount++;
						break;
					case 2:
						bird.setBirdParameter(1, birdSpd, birdPow);
						birdCount++;
						break;
					case 3:
						bird.setBirdParameter(0, birdSpd, birdPow);
						birdCount++;
						break;
					case 4:
						bird.setBirdParameter(1, birdSpd, birdPow);
						birdCount++;
						break;
					case 5:
						bird.setBirdParameter(0, birdSpd, birdPow);
						birdCount++;
						break;
					default:
						bird.setBirdParameter(1, birdSpd, birdPow);
						birdCount = 0;
						break;
					}
				} else {
					switch (birdCount) {
					case 0:
						bird.setBirdParameter(0, birdSpd, birdPow);
						birdCount++;
						break;
					case 1:
						bird.setBirdParameter(1, birdSpd, birdPow);
						birdCount++;
						break;
					default:
						bird.setBirdParameter(0, birdSpd, birdPow);
						birdCount = 0;
						break;
					}
				}
			}
			break;
		case 7:
			break;
		case 8:
			//予備動作終了
			count++;
			// The bird is released after 30 frames in hard mode or 60 otherwise. Moving to fz 9
			// means a later birdOutCallBack changes nothing.
			if (hardMode) {
				if (count > 30) {
					count = 0;
					bird.attackStart();
					bird = null;
					fz = 9;
					armSS.setAnime(callId + 1, 1, 0, Speed);
				}
			} else {
				if (count > 60) {
					count = 0;
					bird.attackStart();
					bird = null;
					fz = 9;
					armSS.setAnime(callId + 1, 1, 0, Speed);
				}
			}
			break;
		case 9:
			if (armSS.AnimeEndFlag) {
				armSS.setAnime(waitId, 0, 0, Speed);
				fz = 2;
			}
			break;
		case 1024://消滅
			// fz advances so the death animation and sound start once. State 1025 then waits for
			// the animation before removing the task.
			fz++;
			changeEnemyDamageColor();
			mainSS.setAnime(deadId, 1, 0, 1f);
			armSS.setAnime(deadId, 1, 0, 1f);
			playSE(137, 1f, 1.25f);
			break;
		case 1025://消滅モーション終了時
			if (mainSS.AnimeEndFlag) {
				taskDead();
				taskOut();
			}
			break;
		}
		fixAnimePosition();
		return true;
	}
	
	
	public override bool groundBack()
	{
		//通常のタスクではdeadの状態は復帰しないから関係ない
		//HPが０になっているのはシーケンスタスクの気絶タスクから復帰とか
		if (fz < deadSta) {
			if (nowHp < 1) {
				fz = deadSta;
			}
		}
		return true;
	}
	
	//座標の情報で初期化
	public override void groundInit()
	{
		width		= 10f;
		height		= 10f;
		gravity		= 0.125f;
		//
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive(false);

		armSS = SSContainers[1];
		armSS.initSSData();
		armSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		armSS.setColor(1f, 0f, 0f, 0f);
		armSS.setAnimeActive(false);

		//
		birdJoint = armSS.getPartsJointObject("joint_bird");
		//
		callId = mainSS.getAnimeIndexNo("call");
		deadId = mainSS.getAnimeIndexNo("dead");
		jumpId = mainSS.getAnimeIndexNo("jump");
		turnId = mainSS.getAnimeIndexNo("turn");
		waitId = mainSS.getAnimeIndexNo("wait");

		a2b = armSS.getPartsJointObject("joint_arm");
		b2a = mainSS.getPartsJointObject("joint_arm");
		// armSS takes mainSS as its target root, and the joint pair a2b and b2a is joined each
		// frame by fixAnimePosition.
		armSS.setTargetRoot(mainSS);
		//

		pl = sys.getPlayer();
		//
		nowHp = 1;

	}
	
	
	//リセットパラメーター
	protected override bool resetParameter()
	{
		if (base.resetParameter()) {
			birdPow 	= getLevelModValue(baseBirdPower, hardestBirdPower);
			birdSpd 	= getLevelModValue(baseBirdSpeed, hardestBirdSpeed);
			intervalFrame 	= getLevelModValue(baseBirdIntervalFrame, hardestBirdIntervalFrame);
			spinPow		= getLevelModValue(baseSpinPower, hardestSpinPower);
			return true;
		}
		return false;
	}
	
	public override void resetActionCharacter(bool total_reset)
	{
		//基本的にはほぼすべてのリセットで呼ばれるものだと考えること
		//
		if (total_reset) {
			nowHp = 1;
		}
		//
		if (nowHp > 0) {//HPがしっかりあるなら
			if (resetParameter()) {
				//
				fz = 0;
				hSpeed = 0;
				vSpeed = 0;
				//
				mainSS.setColor(1f, 0f, 0f, 0f);
				mainSS.setAnimeActive(true);
				armSS.setColor(1f, 0f, 0f, 0f);
				armSS.setAnimeActive(true);
				mainSS.setAnime(jumpId, 0, 0, Speed);
				armSS.setAnime(jumpId, 0, 0, Speed);
				preLocMode = locMode = LocationMode.UP_SCROLL;
				//
				birdCount = 0;
				//
				float angle = 2f * Mathf.PI / 3f;
				float tx = 220 * Mathf.Cos(angle);
				float ty = 220 * Mathf.Sin(angle);
				actionPosition.x += tx;
				actionPosition.y += ty;
				hSpeed = -tx/60;
				vSpeed = -ty/60;//初速は負で
				turnSpeed = 3f * Speed;//回転速度は通常3倍
				// hardMode stays fixed until the next reset. The draw offset set just below places
				// the sprite at the scroll system's front z.
				hardMode = nowGameLevel >= hardModeDifficulty;
				//

				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;

			} else {
				taskOut();
			}
		} else {//
			taskOut();
		}
	}
	
	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		armSS.destroyColorBlend();
		armSS = null;
		a2b = null;
		b2a = null;
		birdJoint = null;

		base.Final();
	}
	
	
	
}
