/*
 * Runs a boss through four phases. groundBack compares nowHp against three thresholds scaled from
 * BaseHp and jumps fz to the first state of the next phase, while groundFirst runs one step of the
 * current fz state per call. Phase changes swap mainSS among SSContainers[0] to [3], carry the old
 * container's color over, and switch stageController's mode. The third phase is a dash loop:
 * selectAttack picks each move, actionSta steps through it, and makeTargetLimit sets the
 * xLimit/yLimit stop lines. ActionCharacterBack applies damage, spawns hit effects and ends by
 * calling groundBack. groundFirst relies on the animation ids from groundInit and on mainSS and
 * thresholds set in resetActionCharacter.
 */
using UnityEngine;
using L2MobTask;

public class Hel : L2MobTask.GroundCharacter
{
	/// <summary>
	/// hardMode is on when nowGameLevel is at or above this value; it changes selectAttack's cycle
	/// and adds beams in fz case 11.
	/// </summary>
	public int hardModeDifficulty;

	public HelStage stageController;
	public HelRoot rootObj;

	public GameObject HelDeadPrefab;

	public GameObject rHandPrefab;
	public GameObject lHandPrefab;

	public GameObject slashEffectPrefab;
	public GameObject spearEffectPrefab;
	public GameObject beamPrefab;

	public GameObject bulletPrefab;

	[Space]
	public GameObject finalEfxObject;
	BossStageFinishEfx finalEfx = null;

	/// <summary>
	/// Each base/hardest pair below is passed together to getLevelModValue in resetParameter,
	/// resetActionCharacter or setDeathParts; every hardest field defaults to -1.
	/// </summary>
	public int baseSpearPower = 32;
	public int hardestSpearPower = -1;
	public float baseSpearSpeed = 8.0f;
	public float hardestSpearSpeed = -1;

	public int baseRollingSpearPower = 16;
	public int hardestRollingSpearPower = -1;
	public float baseRollingSpearSpeed = 2.0f;
	public float hardestRollingSpearSpeed = -1;

	public int baseBulletPower = 6;
	public int hardestBulletPower = -1;
	public float baseBulletSpeed = 2.0f;
	public float hardestBulletSpeed = -1;
	public int baseBulletCount = 3;
	public int hardestBulletCount = -1;
	public int baseBulletInterval = 180;
	public int hardestBulletInterval = -1;

	public int baseBeamPower = 12;
	public int hardestBeamPower = -1;
	public float baseBeamSpeed = 1.0f;
	public float hardestBeamSpeed = -1;

	public int baseArmPower = 8;
	public int hardestArmPower = -1;
	public float baseArmSpeed = 4.0f;
	public float hardestArmSpeed = -1;

	public float baseScrollSpeed = 1.0f;
	public float hardestScrollSpeed = -1;

	/// <summary>
	/// Fractions of BaseHp that resetParameter rounds into lv1Hp, lv2Hp and lv3Hp; with BaseHp 1000
	/// and these base values taken as-is they give 900, 700 and 200.
	/// </summary>
	public float baseLevel1Hp = 0.9f;
	public float hardestLevel1Hp = -1;
	public float baseLevel2Hp = 0.7f;
	public float hardestLevel2Hp = -1;
	public float baseLevel3Hp = 0.2f;
	public float hardestLevel3Hp = -1;
	/// <summary>
	/// Container currently shown; every animation, color and power-override call goes through it,
	/// and groundFirst reassigns it at each phase change.
	/// </summary>
	SpriteStudioContainer mainSS = null;
	/// <summary>
	/// Counts from 0 to 4 in groundBack, one step per threshold crossed, and selects which
	/// threshold is checked next.
	/// </summary>
	int battleMode = 0;

	/// <summary>
	/// Animation indexes looked up by name in groundInit; the hel1, hel2 and hel4 ids belong to
	/// containers 0, 1 and 3, and the rest below belong to container 2, so each is only meaningful
	/// while its container is mainSS.
	/// </summary>
	int hel1WaitId = 0;
	int hel2StartId = 0;
	int hel2WaitId = 0;
	int hel4startId = 0;
	int hel4waitId = 0;
	int hel4deadId = 0;

	int attackLId = 0;
	int attackLpreId = 0;
	int attackLendId = 0;
	int attackRId = 0;
	int attackRpreId = 0;
	int attackRendId = 0;

	int attackUpLId = 0;
	int attackUpLpreId = 0;
	int attackUpLendId = 0;
	int attackUpRId = 0;
	int attackUpRpreId = 0;
	int attackUpRendId = 0;

	/// <summary>
	/// changeStance plays turnUpId or turnId plus 0 or 1, so the other facing must be the next
	/// index in container 2.
	/// </summary>
	int turnUpId = 0;

	int deadLId = 0;
	int deadRId = 0;
	int deadId = 0;
	int turnId = 0;

	int waitId = 0;

	/// <summary>
	/// HP thresholds from resetParameter; until fz case 10 the boss HP bar is fed nowHp - lv3Hp,
	/// the part of HP above the last threshold.
	/// </summary>
	int lv1Hp = 0;
	int lv2Hp = 0;
	int lv3Hp = 0;
	/// <summary>
	/// phase2Pos is 55 units above the reset position; phase2Speed covers those 55 units in
	/// 60/Speed frames, e.g. Speed 1 gives about 0.917 per frame.
	/// </summary>
	float phase2Pos = 0;
	float phase2Speed = 0;
	/// <summary>
	/// While false, Hit zeroes the damage totals, so crossing a threshold makes the boss immune
	/// until the next phase's intro animation ends.
	/// </summary>
	bool hitActive = false;

	/// <summary>
	/// Set only by setDeathParts; fz case 1024 checks lhandObj for null before calling both hands.
	/// </summary>
	HelLeftHand lhandObj;
	HelRightHand rhandObj;

	GameObject wareJoint = null;
	GameObject leftJoint = null;
	GameObject rightJoint = null;
	GameObject efxJoint = null;


	/// <summary>
	/// Part of container 1 whose position is the spear effect's destination in fz case 4.
	/// </summary>
	GameObject handLParts = null;
	int spearPow = 0;


	int basePower = 0;
	bool hardMode = false;
	/// <summary>
	/// attackSta is the step in selectAttack's cycle; actionSta is the sub-state inside fz cases 6,
	/// 7 and 11.
	/// </summary>
	int attackSta = 0;
	int actionSta = 0;
	/// <summary>
	/// Set by spearCatchCallBack; fz case 4 clears it and case 5 waits for it before entering the
	/// dash phase.
	/// </summary>
	bool spearCatch = false;

	Vector3 targetPoint;
	float moveRad;
	float moveSpd;
	/// <summary>
	/// maxSpd and spearSpd are set to 3 and 5 times Speed on reset; fz case 10 lowers maxSpd to 0.8
	/// times Speed for the last phase.
	/// </summary>
	float maxSpd = 0;
	float spearSpd = 0;
	float spearEfxSpd = 0;
	/// <summary>
	/// Raised by setSpearTarget and consumed in actionSta 3, so slash effects spawn once per dash.
	/// </summary>
	bool	setSlash;


	/// <summary>
	/// Middle of the myView limits, computed in groundInit and used for wait points, the middle
	/// beam and escape points.
	/// </summary>
	float centerY;
	float centerX;

	/// <summary>
	/// Stop lines; the movement states end a move when the position passes xLimit in the direction
	/// of hSpeed, or yLimit in the direction of vSpeed.
	/// </summary>
	float xLimit;
	float yLimit;

	int beamPow = 0;
	float beamSpd = 0;
	/// <summary>
	/// Beams spawn at this fixed height, set on reset to 160 below myView's transform y.
	/// </summary>
	float beamY = 0;

	int bltPow = 0;
	float bltSpd = 0;
	int bltInterval = 0;
	int bltIntervalCounter = 0;
	int bltNum = 0;
	/// <summary>
	/// Angle between bullets in a volley, 360 / bltNum; e.g. 3 bullets gives 120 degrees.
	/// </summary>
	float bltAddDeg = 0;

	public void spearCatchCallBack()
	{
		spearCatch = true;
	}

	/// <summary>
	/// Damage tint: red goes to 1, green is forced to 0 and blue is kept; recoverEnemyDamageColor
	/// fades it back.
	/// </summary>
	protected override void changeEnemyDamageColor()
	{
		float alpha = mainSS.alpha;
		mainSS.setColor( alpha, 1, 0, mainSS.blue );
	}

	/// <summary>
	/// Guard tint: blue goes to 1 and red is kept.
	/// </summary>
	protected override void changeEnemyNoDamageColor()
	{
		float alpha = mainSS.alpha;
		mainSS.setColor( alpha, mainSS.red, 0, 1 );

	}

	protected override void recoverEnemyDamageColor()
	{
		// These fz states drive mainSS color themselves, so the fade is skipped there.
		switch(fz)
		{
		case 1024:
		case 1025:
		case 1026:
		case 9:
		case 10:
			return;
		}
		float alpha = mainSS.alpha;
		float red = mainSS.red;
		float blue = mainSS.blue;
		bool change = false;
		// Each channel fades 0.08 per call; from 1 it reaches 0.04 after 12 calls and is clamped
		// to 0 on the 13th.
		if (red > 0) {
			red -= 0.08f;
			if (red < 0)
				red = 0;
			change = true;
		}
		if (blue > 0) {
			blue -= 0.08f;
			if (blue < 0)
				blue = 0;
			change = true;
		}

		if (change) {
			mainSS.setColor( alpha, red, 0, blue );
		}
	}

	protected override void enemyDownColorChange()
	{
	}

	/// <summary>
	/// Spawns the dead-head object at the ware part and two hand objects at container 2's dead
	/// joints; rhandObj uses leftJoint and lhandObj uses rightJoint, and each gets its power, speed
	/// and the joint rotation's z.
	/// </summary>
	void setDeathParts()
	{
		HelDead head = GameObject.Instantiate<GameObject>(HelDeadPrefab, wareJoint.transform.position, Quaternion.identity).GetComponent<HelDead>();
		head.initTask();
		rhandObj = GameObject.Instantiate<GameObject>(rHandPrefab, leftJoint.transform.position, Quaternion.identity).GetComponent<HelRightHand>();
		rhandObj.initTask();
		rhandObj.setParameter(getLevelModValue(baseRollingSpearPower,hardestRollingSpearPower), getLevelModValue(baseRollingSpearSpeed,hardestRollingSpearSpeed), leftJoint.transform.rotation.z);
		lhandObj = GameObject.Instantiate<GameObject>(lHandPrefab, rightJoint.transform.position, Quaternion.identity).GetComponent<HelLeftHand>();
		lhandObj.initTask();
		lhandObj.setParameter(getLevelModValue(baseArmPower,hardestArmPower), getLevelModValue(baseArmSpeed,hardestArmSpeed), rightJoint.transform.rotation.z);
	}

	void makePlayerPreAttackTarget()
	{
		// The aim point is 13 units above the position pl.getPlayerPositon returns.
		targetPoint = pl.getPlayerPositon();
		targetPoint.y += 13;
		if(targetPoint.y < actionPosition.y)
		{
			// 後ろ向きを修正（プレイヤーの位置関係は不変）
			if (targetPoint.x > actionPosition.x) {
				MoveDirection = ObjectDirection.LEFT;
			}else
			{
				MoveDirection = ObjectDirection.RIGHT;
			}

		}else {
			// 正面（キャラが上へ行った分訂正）
			if (targetPoint.x > actionPosition.x) {
				MoveDirection = ObjectDirection.RIGHT;
			}else
			{
				MoveDirection = ObjectDirection.LEFT;
			}

			// プレイヤーの向きの真後ろにプレイヤーを見るポジションを作る
			targetPoint.x = actionPosition.x - (targetPoint.x - actionPosition.x);
			targetPoint.y = actionPosition.y - (targetPoint.y - actionPosition.y);
		}
	}


	/// <summary>
	/// Targets the wall 30 units inside the view opposite the facing and a height 30 above or below
	/// the boss toward the player, then starts the matching turn animation. upAction records which
	/// one, and actionSta 1 makes fz case 6 wait for the turn to end.
	/// </summary>
	void changeStance()
	{
		int	deg = 0;

		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			targetPoint.x = myView.LimitRight - 30;
			break;
		default:
			targetPoint.x = myView.LimitLeft + 30;
			deg = 1;
			break;
		}

		Vector3 player = pl.getPlayerPositon();
		if (actionPosition.y < player.y) {
			targetPoint.y = actionPosition.y + 30;
			mainSS.setAnime(turnUpId + deg, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
			upAction = true;
		} else {
			targetPoint.y = actionPosition.y - 30;
			mainSS.setAnime(turnId + deg, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
			upAction = false;
		}


		// spearSpd is 5*Speed and the frame count is 10/Speed, so the stop line sits 50 units
		// short of the target whatever Speed is.
		makeTargetLimit(spearSpd,10.0f/Speed, targetPoint.x, targetPoint.y);

		actionSta = 1;
	}

	/// <summary>
	/// Starts a glide back toward targetPoint: aims moveRad at it, loops the wait animation and
	/// returns fz case 6 to actionSta 0, which accelerates toward the stop line.
	/// </summary>
	void setWait()
	{
		moveRad = Mathf.Atan2(targetPoint.y - actionPosition.y, targetPoint.x - actionPosition.x);
		mainSS.setAnime(waitId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
		makeTargetLimit(moveSpd,10.0f/Speed, targetPoint.x, targetPoint.y);
		actionSta = 0;
	}

	/// <summary>
	/// A player to the left gives RIGHT, and changeStance then sends the boss toward the left wall,
	/// the player's side.
	/// </summary>
	void setLRWithPlayerPosition()
	{
		Vector3 player = pl.getPlayerPositon();
		if (player.x < actionPosition.x) {
			MoveDirection = ObjectDirection.RIGHT;
		}
		else {
			MoveDirection = ObjectDirection.LEFT;
		}
	}

	/// <summary>
	/// Called whenever a move or dash ends in fz case 6; each call does the step for attackSta and
	/// advances it. Hard mode runs steps 0 to 11 with beams at steps 3, 9 and 11 and quick dashes
	/// at steps 2 and 5 to 10. Normal mode runs steps 0 to 6 with no beams and no quick dashes.
	/// </summary>
	void selectAttack()
	{
		// Restarts the count that shotBullet compares with bltInterval.
		bltIntervalCounter=0;
		if (hardMode) {
			switch (attackSta) {
			case 0:
				setLRWithPlayerPosition();
				quickAction = false;
				changeStance();
				attackSta++;
				break;
			case 1:
				switch (MoveDirection) {
				case ObjectDirection.RIGHT:
					targetPoint.x = myView.LimitLeft + 30;
					break;
				default:
					targetPoint.x = myView.LimitRight - 30;
					break;
				}
				quickAction = false;
				changeStance();
				attackSta++;
				break;
			case 4:
				setLRWithPlayerPosition();
				quickAction = false;
				changeStance();
				attackSta++;
				break;
			case 5:
			case 6:
			case 7:
				// クイックアクション
				quickAction = true;
				changeStance();
				attackSta++;
				break;
			case 2:
			case 8:
			case 10:
				quickAction = true;
				makePlayerPreAttackTarget();
				changeStance();
				attackSta++;
				break;
			case 11:
				targetPoint = startPosition;
				targetPoint.y = centerY;
				setWait();
				quickAction = false;
				setBeam(pl.getPlayerPositon().x);
				attackSta = 0;
				break;
			// Step 3 glides to 20 above the middle and drops two beams 50 units inside each side
			// wall.
			case 3:
				quickAction = false;
				targetPoint = startPosition;
				targetPoint.y = centerY + 20.0f;
				setWait();
				setBeam(myView.LimitLeft + 50);
				setBeam(myView.LimitRight - 50);
				attackSta++;
				break;
			// Only step 9 reaches here in hard mode: a quick glide with one beam at centerX.
			default:
				quickAction = true;
				targetPoint = startPosition;
				targetPoint.y = centerY + 20.0f;
				setWait();
				setBeam(centerX);
				attackSta++;
				break;
			}
		}else {
			// Normal mode never uses quick dashes, so every dash has a wind-up and a pause.
			quickAction = false;
			switch (attackSta) {
			case 0:
				setLRWithPlayerPosition();
				switch (MoveDirection) {
				case ObjectDirection.RIGHT:
					targetPoint.x = myView.LimitLeft + 30;
					break;
				default:
					targetPoint.x = myView.LimitRight - 30;
					break;
				}

				// 移動先設定
				targetPoint.y = actionPosition.y - 60;
				makeTargetLimit(spearSpd, 10.0f / Speed, targetPoint.x, targetPoint.y);
				changeStance();
				attackSta++;
				break;
			case 1:
				switch (MoveDirection) {
				case ObjectDirection.RIGHT:
					targetPoint.x = myView.LimitLeft + 30;
					break;
				default:
					targetPoint.x = myView.LimitRight - 30;
					break;
				}
				// 移動先設定
				targetPoint.y = actionPosition.y - 60;
				makeTargetLimit(spearSpd, 10.0f / Speed, targetPoint.x, targetPoint.y);
				changeStance();
				attackSta++;
				break;
			case 2:
			case 4:
			case 5:
				makePlayerPreAttackTarget();
				changeStance();
				attackSta++;
				break;
			case 6:
				targetPoint = startPosition;
				targetPoint.y = centerY ;
				setWait();
				attackSta = 0;
				break;
			default:
				targetPoint = startPosition;
				targetPoint.y = centerY + 20.0f;
				setWait();
				attackSta++;
				break;
			}
		}
		
	}


	/// <summary>
	/// Stop line one move ahead of the current position: targetSpd for frame frames along moveRad.
	/// Each axis is then clamped to the view limit shifted by that same step.
	/// </summary>
	void makeTargetLimit(float targetSpd, float frame)
	{
		float spdX = targetSpd * Mathf.Cos(moveRad) * frame;
		float spdY = targetSpd * Mathf.Sin(moveRad) * frame;

		xLimit = actionPosition.x + spdX;
		yLimit = actionPosition.y + spdY;

		if(xLimit < (myView.LimitLeft - spdX)) {
			xLimit = myView.LimitLeft - spdX;
		}else
		if(xLimit > (myView.LimitRight - spdX)) {
			xLimit = myView.LimitRight - spdX;
		}

		if(yLimit < (myView.LimitBottom - spdY)) {
			yLimit = myView.LimitBottom - spdY;
		}else
		if(yLimit > (myView.LimitTop - spdY)) {
			yLimit = myView.LimitTop - spdY;
		}
	}

	/// <summary>
	/// Stop line on the way to (targetX, targetY), one move of targetSpd for frame frames short of
	/// it and clamped 50 units inside the view. At Speed 1, with the boss at (0,0) and the target
	/// at (200,0), it gives (150,0).
	/// </summary>
	void makeTargetLimit(float targetSpd, float frame, float targetX, float targetY)
	{
		float rad = Mathf.Atan2(targetY - actionPosition.y, targetX - actionPosition.x);
		float spdX = targetSpd * Mathf.Cos(rad) * frame;
		float spdY = targetSpd * Mathf.Sin(rad) * frame;

		xLimit = targetX - spdX;
		yLimit = targetY - spdY;

		if(xLimit < (myView.LimitLeft + 50)) {
			xLimit = myView.LimitLeft + 50;
		}else
		if(xLimit > (myView.LimitRight - 50)) {
			xLimit = myView.LimitRight - 50;
		}

		if(yLimit < (myView.LimitBottom + 50)) {
			yLimit = myView.LimitBottom + 50;
		}else
		if(yLimit > (myView.LimitTop - 50)) {
			yLimit = myView.LimitTop - 50;
		}

	}
	/// <summary>
	/// Picks the next point of the final-phase drift, 100 units from the view centre and
	/// alternating sides. With escapeAction 0 the point is on the far side of the centre from the
	/// aim point 13 above the player; with 1 it is toward that aim point. E.g. centre (0,0) and aim
	/// (-60,0) give (100,0), then (-100,0) on the next call.
	/// </summary>
	void makeEscapeLimit()
	{
		Vector3 player = pl.getPlayerPositon();
		player.y += 13;
		float	rad;
		switch (escapeAction) {
		case 0:
			rad = Mathf.Atan2(centerY - player.y, centerX - player.x);
			break;
		default:
			rad = Mathf.Atan2(player.y - centerY, player.x - centerX);
			break;
		}

		escapeAction ^= 1;
		xLimit = centerX + 100.0f * Mathf.Cos(rad);
		yLimit = centerY + 100.0f * Mathf.Sin(rad);
		if(xLimit < (myView.LimitLeft + 50)) {
			xLimit = myView.LimitLeft + 50;
		}else
		if(xLimit > (myView.LimitRight - 50)) {
			xLimit = myView.LimitRight - 50;
		}

		if(yLimit < (myView.LimitBottom + 50)) {
			yLimit = myView.LimitBottom + 50;
		}else
		if(yLimit > (myView.LimitTop - 50)) {
			yLimit = myView.LimitTop - 50;
		}

		// moveRad is aimed from the boss's current position, not from the centre, so the boss
		// travels straight to the clamped point.
		moveRad = Mathf.Atan2(yLimit - actionPosition.y, xLimit - actionPosition.x);
	}


	/// <summary>
	/// Toggled by XOR in makeEscapeLimit; fz case 10 resets it to 0.
	/// </summary>
	byte escapeAction = 0;
	protected bool upAction = false;
	/// <summary>
	/// When true, actionSta 1 skips the wind-up and pause and dashes at once, and only one slash
	/// effect spawns.
	/// </summary>
	protected bool quickAction = false;
	/// <summary>
	/// Frames held after the wind-up, 70/Speed rounded, e.g. 70 at Speed 1 and 35 at Speed 2.
	/// </summary>
	protected int waitCount;
	protected int count;

	/// <summary>
	/// Fires a volley once the counter exceeds bltInterval, so with an interval of 180 a volley
	/// comes every 181 calls. The start angle is ten times getRandom(10) in degrees. Each bullet is
	/// jittered by bltAddDeg/30 times (29 - getRandom(30)), and the base angle then advances by
	/// bltAddDeg. Both angles wrap above 180 by subtracting 360.
	/// </summary>
	void shotBullet()
	{
		bltIntervalCounter++;
		if (bltIntervalCounter > bltInterval) {
			bltIntervalCounter = 0;

			float rad = 10.0f * getRandom(10);
			float rad2 = 0;
			for (int i = 0; i < bltNum; i++) {
				rad2 = rad + bltAddDeg / 30 * (29 - getRandom(30));
				if (rad2 > 180) {
					rad2 -= 360;
				}
				HelBullet done = GameObject.Instantiate<GameObject>(bulletPrefab, actionPosition, Quaternion.identity).GetComponent<HelBullet>();
				done.initTask();
				done.setBeamParameter(bltPow, bltSpd, rad2 * Mathf.Deg2Rad, hardMode);
				rad += bltAddDeg;
				if (rad > 180) {
					rad -= 360;
				}
			}
			playSE(166, 1, 0.7f);
		}
	}

	/// <summary>
	/// The beam spawns at the given x and the fixed beamY, at 0.5 less z than the boss.
	/// </summary>
	void setBeam(float xPos)
	{
		Vector3 pos;
		pos.x = xPos;
		pos.y = beamY;
		pos.z = actionPosition.z - 0.5f;

		HelBeam beam = GameObject.Instantiate<GameObject>(beamPrefab, pos, Quaternion.identity).GetComponent<HelBeam>();
		beam.initTask();
		beam.setBeamParameter(beamPow, beamSpd);
	}

	/// <summary>
	/// Starts a dash along the line to targetPoint. moveSpd is zeroed so actionSta 3 accelerates
	/// from rest, and mainSS's attack power is overridden with spearPow until the dash ends. The
	/// stop line is 50 units ahead (5*Speed times 10/Speed), and setSlash spawns the effects on the
	/// next step.
	/// </summary>
	void setSpearTarget()
	{
		float rad = Mathf.Atan2(targetPoint.y - actionPosition.y, targetPoint.x - actionPosition.x);
		float deg = rad * Mathf.Rad2Deg;
		moveRad = rad;
		moveSpd = 0;

		mainSS.setOverRidePower(spearPow, spearPow);
		makeTargetLimit(spearSpd, 10.0f/Speed);
		setSlash = true;
	}

	/// <summary>
	/// One step of the current fz state. Cases 0 to 3 are phases 1 and 2, 4 to 6 are the spear
	/// phase, 7 to 9 its defeat, 10 and 11 the final phase, and 1024 to 1028 the last death.
	/// </summary>
	public override bool groundFirst ()
	{
		bool deathFlag = false;
		switch (fz) {
		case 0:
			sys.setBossHP(nowHp - lv3Hp);
			break;
		// Phase 2 starts: container 1 takes over with container 0's color, the stage and root
		// change mode, and the boss rises at phase2Speed.
		case 1:
			mainSS.setAnimeActive (false);
			mainSS = SSContainers[1];
			mainSS.setAnimeActive (true);
			mainSS.setColor(1, SSContainers[0].red, SSContainers[0].green, SSContainers[0].blue);
			mainSS.setAnime (hel2StartId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
			stageController.setStageMode (1);
			rootObj.startPhase2(Speed);
			bltIntervalCounter = 0;
			playSE(42, 1, 1);
			playSE(78, 1, 0.5f);
			vSpeed = phase2Speed;
			fz++;
			sys.setBossHP(nowHp - lv3Hp);
			break;
		case 2:
			// The rise stops at phase2Pos; once the start animation ends, hits are accepted again
			// and the boss loops its wait animation.
			if (actionPosition.y > phase2Pos) {
				actionPosition.y = phase2Pos;
				vSpeed = 0;
			}
			if (mainSS.AnimeEndFlag) {
				mainSS.setAnime (hel2WaitId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
				hitActive = true;
				fz++;
				vSpeed = 0;
			}
			sys.setBossHP(nowHp - lv3Hp);
			break;
		case 3:
			shotBullet ();
			sys.setBossHP(nowHp - lv3Hp);
			break;
		// The spear effect starts above and to the right of the view (120 past the right limit,
		// 200 past the top) and gets handL's position plus this boss for the catch.
		case 4:
			spearCatch = false;
			fz++;
			HelSpearEffect spear = GameObject.Instantiate<GameObject>(spearEffectPrefab, actionPosition, Quaternion.identity).GetComponent<HelSpearEffect>();
			spear.initTask();
			Vector3 parts = handLParts.transform.position;
			Vector3 pos = actionPosition;
			pos.x = myView.LimitRight + 120;
			pos.y = myView.LimitTop + 200;
			pos.z -=1;
			spear.setParameter (ref pos, ref parts, this);
			sys.setBossHP(nowHp - lv3Hp);
			break;
		case 5:
			// After the catch, container 2 takes over with container 1's color and the root is
			// finished. The boss then makes a first 30-unit upward move, whose stop line uses
			// moveSpd before the next line zeroes it.
			if (spearCatch) {
				mainSS.setAnimeActive (false);
				mainSS = SSContainers[2];
				mainSS.setAnimeActive (true);
				mainSS.setColor(1, SSContainers[1].red, SSContainers[1].green, SSContainers[1].blue);
				mainSS.setAnime (waitId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
				rootObj.finishRoot ();

				hitActive = true;
				targetPoint = actionPosition;
				targetPoint.y += 30;

				moveRad = Mathf.Atan2 (targetPoint.y - actionPosition.y, targetPoint.x - actionPosition.x);


				makeTargetLimit(moveSpd,60.0f/Speed);
				moveSpd = 0;

				bltIntervalCounter = 0;

				actionSta = 0;
				fz++;
			}
			sys.setBossHP(nowHp - lv3Hp);
			break;
		case 6:
			switch (actionSta) {
			// Accelerates by 20% of maxSpd per frame, so full speed comes after 5 frames; passing
			// either stop line asks selectAttack for the next move.
			case 0:
				moveSpd += maxSpd * 0.2f;
				if (moveSpd > maxSpd) {
					moveSpd = maxSpd;
				}
				hSpeed = moveSpd * Mathf.Cos (moveRad);
				vSpeed = moveSpd * Mathf.Sin (moveRad);
				if (hSpeed < 0 && actionPosition.x < xLimit || hSpeed > 0 && actionPosition.x > xLimit) {
					selectAttack ();
				} else if (vSpeed < 0 && actionPosition.y < yLimit || vSpeed > 0 && actionPosition.y > yLimit) {
					selectAttack ();
				}
				break;
			// Brakes by 10% of maxSpd per frame while the turn animation plays. When it ends, a
			// quick action flips the facing and dashes at once; otherwise the wind-up plays and
			// the pause of actionSta 2 begins.
			case 1:
				if (mainSS.AnimeEndFlag) {
					if (quickAction) {
						if (upAction) {
							if (MoveDirection == ObjectDirection.LEFT) {
								MoveDirection = ObjectDirection.RIGHT;
								mainSS.setAnime (attackUpLId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
							} else {
								MoveDirection = ObjectDirection.LEFT;
								mainSS.setAnime (attackUpRId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
							}
						} else {
							if (MoveDirection == ObjectDirection.LEFT) {
								MoveDirection = ObjectDirection.RIGHT;
								mainSS.setAnime (attackLId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
							} else {
								MoveDirection = ObjectDirection.LEFT;
								mainSS.setAnime (attackRId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
							}
						}
						setSpearTarget ();
						actionSta = 3;
					} else {
						if (upAction) {
							if (MoveDirection == ObjectDirection.LEFT) {
								mainSS.setAnime (attackUpLpreId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
							} else {
								mainSS.setAnime (attackUpRpreId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
							}
						} else {
							if (MoveDirection == ObjectDirection.LEFT) {
								mainSS.setAnime (attackLpreId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
							} else {
								mainSS.setAnime (attackRpreId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
							}
						}
						playSE(72, 1, 1.5f);
						actionSta++;
						count = 0;
					}
					bltIntervalCounter = 0;
				}
				moveSpd -= maxSpd * 0.1f;
				if (moveSpd < 0) {
					moveSpd = 0;
					hSpeed = 0;
					vSpeed = 0;
				} else {
					hSpeed = moveSpd * Mathf.Cos (moveRad);
					vSpeed = moveSpd * Mathf.Sin (moveRad);
				}
				break;
			// count runs from the wind-up's start, so the attack begins on the first frame that
			// the boss has stopped and more than waitCount frames have passed.
			case 2: 
				count++;
				moveSpd -= maxSpd * 0.1f;
				if (moveSpd < 0) {
					moveSpd = 0;
					hSpeed = 0;
					vSpeed = 0;
					if(count > waitCount)
					{
						if (upAction) {
							if (MoveDirection == ObjectDirection.LEFT) {
								MoveDirection = ObjectDirection.RIGHT;
								mainSS.setAnime (attackUpLId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
							} else {
								MoveDirection = ObjectDirection.LEFT;
								mainSS.setAnime (attackUpRId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
							}
						} else {
							if (MoveDirection == ObjectDirection.LEFT) {
								MoveDirection = ObjectDirection.RIGHT;
								mainSS.setAnime (attackLId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
							} else {
								MoveDirection = ObjectDirection.LEFT;
								mainSS.setAnime (attackRId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
							}
						}
						actionSta++;
						setSpearTarget();
					}
				} else {					
					hSpeed = moveSpd * Mathf.Cos (moveRad);
					vSpeed = moveSpd * Mathf.Sin (moveRad);
				}
				break;
			// The slash angle follows moveRad but is clamped into a 30-degree sector: 30 to 60 or
			// 120 to 150 degrees when moving up, and -60 to -30 or -150 to -120 when moving down,
			// for RIGHT and LEFT respectively. E.g. 80 degrees going up RIGHT becomes 60.
			case 3:
				if (setSlash) {
					float deg = moveRad * Mathf.Rad2Deg;
					float slashRad;
					if (upAction) {
						switch (MoveDirection) {
						case ObjectDirection.RIGHT:
							if (deg > 60) {
								deg = 60;
							} else if (deg < 30) {
								deg = 30;
							}
							break;
						default:
							if (deg > 150) {
								deg = 150;
							} else if (deg < 120) {
								deg = 120;
							}
							break;
						}
					}else
					{
						switch (MoveDirection) {
						case ObjectDirection.RIGHT:
							if (deg > -30) {
								deg = -30;
							} else if (deg < -60) {
								deg = -60;
							}
							break;
						default:
							if (deg > -120) {
								deg = -120;
							} else if (deg < -150) {
								deg = -150;
							}
							break;
						}
					}
					slashRad = deg * Mathf.Deg2Rad;
					HelSlashEffect doneEfx = GameObject.Instantiate<GameObject>(slashEffectPrefab, efxJoint.transform.position, Quaternion.identity).GetComponent<HelSlashEffect>();
					doneEfx.initTask();
					doneEfx.setParameter(spearPow, Speed, spearEfxSpd,slashRad);
					// A full dash adds a second slash turned by pi, e.g. -45 degrees becomes 135.
					if(!quickAction)
					{
						doneEfx = GameObject.Instantiate<GameObject>(slashEffectPrefab, efxJoint.transform.position, Quaternion.identity).GetComponent<HelSlashEffect>();
						doneEfx.initTask();
						if(moveRad < 0)
						{
							doneEfx.setParameter(spearPow, Speed, spearEfxSpd,slashRad + 3.1415927f);
						}else
						{
							doneEfx.setParameter(spearPow, Speed, spearEfxSpd,slashRad - 3.1415927f);
						}
					}
					setSlash = false;
				}
				// Dash speed builds by 20% of spearSpd per frame, reaching spearSpd in 5 frames.
				if (moveSpd < spearSpd) {
					moveSpd += spearSpd * 0.2f;
					if (moveSpd > spearSpd) {
						moveSpd = spearSpd;
					}
					hSpeed = moveSpd * Mathf.Cos (moveRad);
					vSpeed = moveSpd * Mathf.Sin (moveRad);
				}
				if (hSpeed < 0 && actionPosition.x < xLimit || hSpeed > 0 && actionPosition.x > xLimit) {
					actionSta++;
				} else if(vSpeed < 0 && actionPosition.y < yLimit || vSpeed > 0 && actionPosition.y > yLimit){
					actionSta++;
				}
				// Passing a stop line moved actionSta to 4, so the end animation plays and the
				// power override is removed.
				if (actionSta != 3) {
					if (upAction) {
						if (MoveDirection == ObjectDirection.LEFT) {
							mainSS.setAnime (attackUpRendId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
						} else {
							mainSS.setAnime (attackUpLendId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
						}
					} else {
						if (MoveDirection == ObjectDirection.LEFT) {
							mainSS.setAnime (attackRendId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
						} else {
							mainSS.setAnime (attackLendId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
						}
					}
					mainSS.deleteOverRidePower();
				}
				break;
			// Glides down by 4% of spearSpd per frame, 25 frames from full speed, until the end
			// animation finishes; then selectAttack picks the next move.
			case 4:
				if (mainSS.AnimeEndFlag) {
					hSpeed = 0;
					vSpeed = 0;
					selectAttack ();
				} else if (moveSpd > 0) {
					moveSpd -= spearSpd * 0.04f;
					if (moveSpd < 0) {
						moveSpd = 0;
						hSpeed = 0;
						vSpeed = 0;
					} else {
						hSpeed = moveSpd * Mathf.Cos (moveRad);
						vSpeed = moveSpd * Mathf.Sin (moveRad);
					}
				}
				break;
			}
			sys.setBossHP(nowHp - lv3Hp);
			break;
		// Phase 3 is lost. Caught mid-glide, the boss plays dead and goes to case 9; otherwise it
		// plays the facing death and goes to case 8. Music fades, the HP bar is hidden, the boss
		// starts a slow fall, and deathFlag spawns the dead parts after the switch.
		case 7:
			switch(actionSta)
			{
			case 0:
				mainSS.setAnime (deadId, (int)SpriteStudioContainer.LOOP.ONCE, 0, 1.0f);
				fz = 9;
				break;
			default:
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					mainSS.setAnime (deadLId, (int)SpriteStudioContainer.LOOP.ONCE, 0, 1.0f);
					break;
				default:
					mainSS.setAnime (deadRId, (int)SpriteStudioContainer.LOOP.ONCE, 0, 1.0f);
					break;
				}
				fz = 8;
				break;
			}
			getL2Core().musicManager.setBaseBGMVolume(0, 120, false);
			sys.setDrawBossHPFlag(false, 0);
			hSpeed = 0;
			vSpeed = 0;
			mainSS.deleteOverRidePower ();
			deathFlag = true;
			gravity = 0.00125f;
			terminalVelocity = -0.5f;
			preLocMode = locMode = LocationMode.FLY;
			stageController.setStageMode (2);
			break;
		// Once the death animation stops playing the state moves on without this frame's fade.
		// While red is below 0.01, green rises 0.008 per frame in DEC blend mode.
		case 8:
			if(mainSS.getAnimeFlag(0) != (int)SpriteStudioContainer.ANIME_FLAG.PLAYING)
			{
				fz++;
				break;
			}else 
			if(mainSS.red < 0.01f)
			{
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				float	green = mainSS.green;
				green +=0.008f;
				mainSS.setColor(1,0,green, green);
			}
			break;
		// When the animation ends, both hands start their final phase and container 3 takes over.
		// The HP bar returns showing all of nowHp, two system flags are cleared and the frame rate
		// is set to 60.
		case 9:
			if (mainSS.AnimeEndFlag) {
				rhandObj.startFinalPhase ();
				lhandObj.startFinalPhase ();
				hitActive = true;
				vSpeed = 0;
				getL2Core().musicManager.setBaseBGMVolume(1, 60, false);
				mainSS.setAnimeActive (false);
				mainSS = SSContainers[3];
				mainSS.setAnimeActive (true);
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				mainSS.setColor(1,0,SSContainers[2].green, SSContainers[2].blue);
				mainSS.setAnime (hel4startId, (int)SpriteStudioContainer.LOOP.ONCE, 0, Speed);
				stageController.setStageMode (3);
				locMode = LocationMode.FLY;
				fz++;
				sys.delSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);
				sys.delSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);
				playSE(223, 1, 1);
				sys.setDrawBossHPFlag(true, nowHp);
				getL2Core().setGameFps(60);
			}else 
			if(mainSS.red < 0.01f)
			{
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				float	green = mainSS.green;
				green +=0.008f;
				mainSS.setColor(1,0,green, green);
			}

			break;
		// Green fades 0.016 per frame during the start animation. Afterwards the wait animation
		// loops in ADD mode, maxSpd drops to 0.8*Speed and the first escape point is chosen.
		case 10:
			if (mainSS.AnimeEndFlag) {
				mainSS.setAnime (hel4waitId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				mainSS.setColor(1,0,0,0);
				escapeAction = 0;
				maxSpd = 0.8f * Speed;
				moveSpd = 0;
				makeEscapeLimit();
				actionSta = 0;
				bltIntervalCounter = 0;
				fz++;
			}else
			{
				float	green = mainSS.green;
				green-= 0.016f;
				if(green < 0)
				{
					green = 0;
				}
				mainSS.setColor(1,0,green, green);
			}
			sys.setBossHP(nowHp);
			break;
		// Bullets keep firing while the boss alternates between accelerating to maxSpd and braking
		// by 10% per frame; each stop picks the next escape point and, in hard mode, drops a beam
		// at the boss's x.
		case 11:
			shotBullet();
			switch (actionSta)
			{
			case 0:
				if(moveSpd < maxSpd)
				{
					moveSpd += maxSpd * 0.2f;
					if(moveSpd > maxSpd)
					{
						moveSpd = maxSpd;
					}
					hSpeed = moveSpd * Mathf.Cos(moveRad);
					vSpeed = moveSpd * Mathf.Sin(moveRad);
				}
				if (hSpeed < 0 && actionPosition.x < xLimit || hSpeed > 0 && actionPosition.x > xLimit) {
					actionSta++;
				} else if(vSpeed < 0 && actionPosition.y < yLimit || vSpeed > 0 && actionPosition.y > yLimit){
					actionSta++;
				}

				break;
			default:
				if(moveSpd > 0)
				{
					moveSpd -= maxSpd * 0.1f;
					if(moveSpd < 0)
					{
						moveSpd = 0;
						hSpeed = 0;
						vSpeed = 0;
						makeEscapeLimit();
						actionSta = 0;
						if(hardMode)
						{
							setBeam(actionPosition.x);
						}
					}else
					{
					hSpeed = moveSpd * Mathf.Cos(moveRad);
					vSpeed = moveSpd * Mathf.Sin(moveRad);
					}
				}
				break;
			}
			sys.setBossHP(nowHp);
			break;
		// Final death: hands are told the boss is out if they exist, stage mode 4 starts, the
		// death animation blends in over 30 frames and the HP bar is hidden.
		case 1024:
			fz++;
			if(lhandObj != null) {
				lhandObj.setHelOut();
				rhandObj.setHelOut();
			}
			stageController.setStageMode (4);
			mainSS.setCompletionAnime(hel4deadId, (int)SpriteStudioContainer.LOOP.LOOP, 30, 1.0f);
			mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
			mainSS.setColor(1,0,0,0);
			sys.setDrawBossHPFlag(false, 0);
			break;
		case 1025:
			// Horizontal speed loses a quarter per frame, and vertical speed closes 1.25% of its
			// gap to -1 each frame, e.g. 0 becomes -0.0125.
			hSpeed -= hSpeed * 0.25f;
			vSpeed += (-1f - vSpeed) * 0.0125f;
			if(mainSS.AnimeEndFlag)
			{
				mainSS.setAnime (hel4deadId, (int)SpriteStudioContainer.LOOP.LOOP, 0, 1.0f);
				playSE(223, 1, 0.7f);
				finalEfx = GameObject.Instantiate<GameObject>(finalEfxObject, getL2Core().ScrollSystem.bgCamera.transform).GetComponent<BossStageFinishEfx>();
				finalEfx.initTask();
				fz++;
			}
			break;
		// Alpha falls 0.008 per frame, 125 frames from 1, while blue rises; once alpha is below 0
		// the sprite is hidden and the particles stopped, and the state waits until no particles
		// remain.
		case 1026:
		{
			hSpeed -= hSpeed * 0.25f;
			vSpeed += (-1f - vSpeed) * 0.0125f;
			float	alp = mainSS.alpha;
			alp -= 0.008f;
			if(alp < 0)
			{
				mainSS.setAnimeActive(false);
				int	cnt = 0;
				for(int i = 0; i < ptclCnt; i++)
				{
					if(mcParticles[i].isPlaying)
					{
						mcParticles[i].Stop(true);
					}
					cnt+=mcParticles[i].particleCount;
				}
				if(cnt < 1)
				{
					fz++;
					return true;
				}
			}else
			{
				float	blue = mainSS.blue;
				blue += 0.016f;
				if(blue > 1)
				{
					blue = 1;
				}
				mainSS.setColor(alp, 0, blue, blue);
			}
		}
			break;
		case 1027:
			if(finalEfx.finished())
			{
				finalEfx.setDelete();
				fz++;
			}

			return true;
		// The task ends only after getL2FPS reports more than 50.
		case 1028:
			if(sys.getL2FPS() > 50)
			{
				taskDead();
				taskOut();
			}
			return true;
		default:
			break;
		}
		// forceUpdate runs on mainSS just before the dead parts are spawned at its joints.
		if (deathFlag) {
			mainSS.forceUpdate();
			mainSS.resetForceUpdateFlag();
			setDeathParts ();
		}

		return true;
	}

	/// <summary>
	/// Each threshold fires once, on strict less-than, e.g. lv1Hp 900 fires at 899. Only one
	/// battleMode step is checked per call, so a hit that crosses two thresholds moves through them
	/// on consecutive calls.
	/// </summary>
	public override bool groundBack ()
	{
		switch (battleMode) {
		case 0:
			if (nowHp < lv1Hp) {
				hitActive = false;
				battleMode++;
				attackSta = 0;
				fz = 1;
			}
			break;
		case 1:
			if (nowHp < lv2Hp) {
				hitActive = false;
				battleMode++;
				attackSta = 0;
				fz = 4;
			}
			break;
		// No attackSta reset here, since the last phase does not use selectAttack.
		case 2:
			if (nowHp < lv3Hp) {
				hitActive = false;
				battleMode++;
				fz = 7;
			}
			break;
		case 3:
			if (nowHp < 1) {
				hitActive = false;
				fz = DeadSTANo;
				getL2Core().musicManager.setBaseBGMVolume(0, 120, false);
				battleMode++;
			}
			break;
		}

		return true;
	}

	/// <summary>
	/// Skipped entirely for out, wait or dead flags. Otherwise this frame's damage is applied and
	/// clamped at 0, a hit effect is spawned at each hit point, and groundBack runs last so it sees
	/// the new nowHp.
	/// </summary>
	public override bool ActionCharacterBack ()
	{
		if ((eventActiveFlg & (EVENT_FLG_OUT | EVENT_FLG_WAIT | EVENT_FLG_DEAD)) != 0) {
			return true;
		}

		bool changeColorFlag = true;
		// While the system stop flag is set, damage and guard tints are not applied.
		if(sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) != 0) {
			changeColorFlag = false;
		}
		backHit = false;
		recordWeightTarget ^= 1;
		weightCount[(int)recordWeightTarget] = 0;
		if (nowHp > 0) {
			// Pressing damage takes its own effect and skips the per-hit effects below.
			if (pressDeath) {
				//圧死
				pressDeathEffect ();
				return groundBack();
			}else if(totalDmg > 0)
			{
				nowHp -= totalDmg;
				if (nowHp < 1) {
					nowHp = 0;
				} else {
					if(changeColorFlag)
					{
						changeEnemyDamageColor();
					}
					setHitStop (HitStopFrames);
				}
			}else
			{
				recoverEnemyDamageColor();
			}
		
			GameObject go;
			GameObject effect;
			Vector2	worldPos;
			Vector3	pos;
			// Only the first damage hit of a frame gets CrushEffect, and only when HP reaches 0
			// or, in battleMode 2, drops below lv3Hp; the rest get HitEffect.
			bool crush = true;

			for (int i = 0; i < hitResCount; i++) {

				switch (hitElmList[i]) {
				case MoveCharacterBase.HitResponseType.DAMAGE:
					if (nowHp < 1) {
						if (crush) {
							effect = CrushEffect;
							crush = false;
						} else {
							effect = HitEffect;
						}
					} else if (battleMode == 2) {
						if (nowHp < lv3Hp) {
							if (crush) {
								effect = CrushEffect;
								crush = false;
							} else {
								effect = HitEffect;
							}
						} else {
							effect = HitEffect;
						}
					}else
					{
						effect = HitEffect;
					}

					break;

				case MoveCharacterBase.HitResponseType.EL_GUARD:
					effect = GuardEffect;
					if(changeColorFlag)
					{
						changeEnemyNoDamageColor ();
					}
					break;

				case MoveCharacterBase.HitResponseType.GUARD:
					effect = GuardEffect;
					break;
				default:
					effect = null;
					break;
				}

				if(effect != null)
				{
					go = hitresList[i].go;

					//衝突点にヒットエフェクトを発生させる
					getHitPosition(ref hitresList[i].Opphit, ref hitresList[i].Myrect, out worldPos);

					pos.x = worldPos.x;
					pos.y = worldPos.y;
					// Effects sit 0.1 nearer than the boss in z, plus zDrawOffset when set.
					pos.z = actionPosition.z - 0.1f;
					if(zDrawOffset != 0)
					{
						pos.z += zDrawOffset;
					}
					GameObject gameObj = (GameObject)GameObject.Instantiate(effect,
						pos,Quaternion.identity);
					AbstractEffectBase he = gameObj.GetComponent<AbstractEffectBase>();
					// backHit is set when the hit point is on the side the boss faces away from:
					// right of the hit rect's centre while facing LEFT, or left of it while facing
					// RIGHT.
					if( he != null)
					{
						//xはヒット位置でなく中心点
						if(pos.x > hitresList[i].Myrect.center.x)
						{
							//ヒットエフェクトパラメータセット
							// MoveDirection.RIGHTが前方方向となる
							if(MoveDirection == ObjectDirection.LEFT)
							{
								backHit = true;
							}
							he.setEffectParameter(ObjectDirection.RIGHT, unstoppable, 0, Mathf.Atan2(pos.y - hitresList[i].Myrect.center.y,pos.x - hitresList[i].Myrect.center.x));
						}
						else
						{
							//ヒットエフェクトパラメータセット
							// MoveDirection.RIGHTが前方方向
							if(MoveDirection == ObjectDirection.RIGHT)
							{
								backHit = true;
							}
							he.setEffectParameter(ObjectDirection.LEFT, unstoppable, 0, Mathf.Atan2(pos.y - hitresList[i].Myrect.center.y,pos.x - hitresList[i].Myrect.center.x));
						}
					}
				}
			}
		}
		return groundBack ();
	}

	/// <summary>
	/// With hitActive false, all totals and hitResCount are zeroed, so ActionCharacterBack applies
	/// no damage and spawns no effects.
	/// </summary>
	public override void Hit ()
	{
		if (hitActive) {
			base.Hit ();
		} else {
			totalDmg = 0;
			totalHit = 0;
			totalGuard = 0;
			totalShield = 0;
			hitResCount = 0;
		}
	}

	/// <summary>
	/// Every container starts inactive with black additive tint, and animation ids and joints are
	/// fetched once here. nowHp is set to 1 so resetActionCharacter goes ahead.
	/// </summary>
	public override void groundInit ()
	{
		width = 10;
		height = 10;
		gravity = 0.125f;

		for(int i = 0; i < SSContainers.Length; i++)
		{
			SSContainers[i].initSSData();
			SSContainers[i].startColorBlend();
			SSContainers[i].setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
			SSContainers[i].setColor(1,0,0,0);
			SSContainers[i].setAnimeActive(false);
		}

		hel1WaitId = SSContainers[0].getAnimeIndexNo("wait");
		hel2WaitId = SSContainers[1].getAnimeIndexNo("wait");
		hel2StartId = SSContainers[1].getAnimeIndexNo("start");
		hel4deadId = SSContainers[3].getAnimeIndexNo("dead");
		hel4startId = SSContainers[3].getAnimeIndexNo("start");
		hel4waitId = SSContainers[3].getAnimeIndexNo("wait");

		attackLId = SSContainers[2].getAnimeIndexNo("attackL");
		attackLpreId = SSContainers[2].getAnimeIndexNo("attackLpre");
		attackLendId = SSContainers[2].getAnimeIndexNo("attackLend");
		attackRId = SSContainers[2].getAnimeIndexNo("attackR");
		attackRpreId = SSContainers[2].getAnimeIndexNo("attackRpre");
		attackRendId = SSContainers[2].getAnimeIndexNo("attackRend");

		attackUpLId = SSContainers[2].getAnimeIndexNo("attackUpL");
		attackUpLpreId = SSContainers[2].getAnimeIndexNo("attackUpLpre");
		attackUpLendId = SSContainers[2].getAnimeIndexNo("attackUpLend");
		attackUpRId = SSContainers[2].getAnimeIndexNo("attackUpR");
		attackUpRpreId = SSContainers[2].getAnimeIndexNo("attackUpRpre");
		attackUpRendId = SSContainers[2].getAnimeIndexNo("attackUpRend");

		turnUpId = SSContainers[2].getAnimeIndexNo("turnUpL");

		deadId = SSContainers[2].getAnimeIndexNo("dead");
		deadLId = SSContainers[2].getAnimeIndexNo("deadL");
		deadRId = SSContainers[2].getAnimeIndexNo("deaR");
		turnId = SSContainers[2].getAnimeIndexNo("turnL");

		waitId = SSContainers[2].getAnimeIndexNo("wait");

		handLParts = SSContainers[1].getParts("handL");
		wareJoint = SSContainers[2].getParts("ware");

		efxJoint = SSContainers[2].getPartsJointObject("joint");

		leftJoint = SSContainers [2].getPartsJointObject ("joint_deadL");
		rightJoint = SSContainers [2].getPartsJointObject ("joint_deadR");

		pl = sys.getPlayer();

		centerY = (myView.LimitTop + myView.LimitBottom) * 0.5f;
		centerX = (myView.LimitRight + myView.LimitLeft) * 0.5f;
		renderCheckSkip = true;
		nowHp = 1;
	}

	/// <summary>
	/// Thresholds are rounded BaseHp fractions; bltNum is held at 1 or more, so bltAddDeg never
	/// divides by zero.
	/// </summary>
	protected override bool resetParameter()
	{
		if (base.resetParameter ()) {
			lv1Hp = Mathf.RoundToInt (BaseHp * getLevelModValue (baseLevel1Hp,hardestLevel1Hp));
			lv2Hp = Mathf.RoundToInt (BaseHp * getLevelModValue (baseLevel2Hp,hardestLevel2Hp));
			lv3Hp = Mathf.RoundToInt (BaseHp * getLevelModValue (baseLevel3Hp,hardestLevel3Hp));

			spearPow = getLevelModValue (baseSpearPower, hardestSpearPower);
			spearEfxSpd = getLevelModValue (baseSpearSpeed, hardestSpearSpeed);

			bltPow = getLevelModValue (baseBulletPower, hardestBulletPower);
			bltNum = getLevelModValue (baseBulletCount, hardestBulletCount);
			if (bltNum < 1) {
				bltNum = 1;
			}
			bltSpd = getLevelModValue (baseBulletSpeed, hardestBulletSpeed);
			bltInterval = getLevelModValue (baseBulletInterval, hardestBulletInterval);

			beamPow = getLevelModValue (baseBeamPower, hardestBeamPower);
			beamSpd = getLevelModValue (baseBeamSpeed, hardestBeamSpeed);

			bltAddDeg = 360.0f / bltNum;
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// total_reset forces nowHp to 1 so the reset proceeds; with HP at 0 or a failed
	/// resetParameter, the HP bar is hidden and the task removed. A full reset restarts phase 1
	/// with container 0 and computes the speed constants from Speed.
	/// </summary>
	public override void resetActionCharacter (bool total_reset)
	{
		if (total_reset) {
			nowHp = 1;
		}
		if (nowHp > 0) {
			if (resetParameter ()) {
				basePower = bodyAttackPower;
				battleMode = 0;
				stageController.setScrollSpeed(getLevelModValue(baseScrollSpeed,hardestScrollSpeed));
				stageController.setStageMode(0);
				
				for(int i = 0; i < SSContainers.Length; i++)
				{
					SSContainers[i].setAnimeActive(false);
				}
				mainSS = SSContainers [0];
				mainSS.setAnimeActive (true);
				mainSS.setAnime (hel1WaitId, (int)SpriteStudioContainer.LOOP.LOOP, 0, Speed);

				zDrawOffset = 0.5f;
				// nowGameLevel at or above hardModeDifficulty turns on hard mode.
				hardMode = nowGameLevel >= hardModeDifficulty;

				phase2Pos = actionPosition.y + 55f;
				phase2Speed = 55 / (60.0f / Speed);

				maxSpd = 3.0f * Speed;
				spearSpd = 5.0f * Speed;

				preLocMode = locMode = L2MobTask.MoveCharacterBase.LocationMode.GROUND;
				hitActive = true;

				waitCount = Mathf.RoundToInt(70 / Speed);

				// The bar starts at BaseHp - lv3Hp, matching the nowHp - lv3Hp fed to it through
				// phase 3.
				sys.setDrawBossHPFlag(true, BaseHp - lv3Hp);

				beamY = myView.gameObject.transform.position.y - 160;

				quickAction = false;
				fz = 0;
			} else {
				sys.setDrawBossHPFlag(false, 0);
				taskOut ();
			}
		} else {
			sys.setDrawBossHPFlag(false, 0);
			taskOut ();
		}
	}

	/// <summary>
	/// The HP bar is hidden and each container's color blend is destroyed before base.Final runs.
	/// </summary>
	public override void Final()
	{
		sys.setDrawBossHPFlag(false, 0);
		
		mainSS = null;

		wareJoint = null;

		rightJoint = null;

		leftJoint = null;

		efxJoint = null;

		handLParts = null;

		for(int i = 0; i < SSContainers.Length; i++)
		{
			SSContainers[i].destroyColorBlend();
		}

		base.Final();
	}
}
