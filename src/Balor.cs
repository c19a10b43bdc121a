/*
 * Drives a ground boss built from five animated parts. Each frame, groundFirst first runs a
 * hard-mode bomb volley that ignores the current state. It then runs a state machine keyed on fz
 * that lands the boss and walks it in 80-unit steps between two x limits. It also picks a beam,
 * vulcan or punch attack from the x distance to the position read through pl. The body, front and
 * back arm, and front and back leg SpriteStudio containers are driven together by the setAnime
 * helpers, and fixAnimeParts re-joins them to the body at the end of every frame. groundBack moves
 * fz into the death chain once nowHp drops below 1, and resetActionCharacter must run after
 * groundInit to set levels, limits and the starting fall.
 */
using UnityEngine;
using L2MobTask;

public class Balor : L2MobTask.GroundCharacter
{		

	/// <summary>
	/// Game level at or above which resetParameter sets hardMode. Hard mode turns on the bomb
	/// volley and makes the mid-range vulcan move.
	/// </summary>
	[Space]
	public int hardModeDifficulty;

	/// <summary>
	/// Each base/hardest pair is passed to getLevelModValue in resetParameter to get the value used
	/// at the current level. The results are stored in the vulcanPow to laserPow fields below.
	/// </summary>
	public int baseVulcanPower = 6;
	public int hardestVulcanPower = -1;

	public float baseVulcanSpeed = 3f;
	public float hardestVulcanSpeed = -1f;

	public int basePunchPower = 32;
	public int hardestPunchPower = -1;

	public int baseBombPower = 12;
	public int hardestBombPower = -1;

	public float baseBombFallSpeed = 1.5f;
	public float hardestBombFallSpeed = -1f;

	public int baseMissilePower = 128;
	public int hardestMissilePower = -1;

	public float baseMissileSpeed = 6;
	public float hardestMissileSpeed = -1;

	public int baseLaserPower = 32;
	public int hardestLaserPower = -1;


	/// <summary>
	/// Spawned at runtime: bullets in shotVulcan, bombs in groundFirst and the missile in
	/// shotMissile. The laser and its looping sound are created once, in groundInit.
	/// </summary>
	[Space]
	public GameObject bulletPrefab;
	public GameObject laserPrefab;
	public GameObject bombPrefab;
	public GameObject missilePrefab;
	public GameObject laserSePrefab;

	/// <summary>
	/// footParticle is moved and replayed on landing and at the end of each step. punchParticle is
	/// replayed at each punch impact.
	/// </summary>
	[Space]
	public ParticleSystem footParticle;
	public ParticleSystem punchParticle;



	/// <summary>
	/// Body, front arm, back arm, front leg and back leg, taken from SSContainers[0] to [4] in that
	/// order. Most animation calls go to all five so their frames stay in step, and bodySS's end
	/// flag is the usual reference for when a clip is done.
	/// </summary>
	SpriteStudioContainer bodySS;
	SpriteStudioContainer armFSS;
	SpriteStudioContainer armBSS;
	SpriteStudioContainer legFSS;
	SpriteStudioContainer legBSS;

	LaserBaseScript beamBase;

	/// <summary>
	/// Joint pairs linked in fixAnimeParts. af2b, ab2b, lf2b and lb2b sit on the limbs; b2af, b2ab
	/// and b2l are the matching joints on the body. Both legs attach to the single b2l.
	/// </summary>
	GameObject af2b;
	GameObject ab2b;
	GameObject lf2b;
	GameObject lb2b;
	GameObject b2af;
	GameObject b2ab;
	GameObject b2l;

	/// <summary>
	/// Spawn points read from the body and the front arm. Their world rotation also aims vulcan
	/// bullets and the death missile.
	/// </summary>
	GameObject beamJoint;
	GameObject bombJoint;
	GameObject missileJoint;
	GameObject bulcanJoint1;
	GameObject bulcanJoint2;
	GameObject bulcanJoint3;

	/// <summary>
	/// Level-adjusted values filled in by resetParameter; they hold meaningful numbers only after a
	/// successful reset.
	/// </summary>
	int vulcanPow;
	float vulcanSpd;
	int punchPow;
	int bombPow;
	float bombSpd;
	int missilePow;
	float missileSpd;
	int laserPow;
	int deadId;


	/// <summary>
	/// Animation indices looked up by name on bodySS. Wherever direction matters, the left-facing
	/// clip is the stored id and the right-facing one is id + 1.
	/// </summary>
	int waitId;

	int attackLId;
	int attackLPreId;
	int attackLEndId;
	int attackRId;
	int attackRWaitId;
	int attackRPreId;
	int attackREndId;
	int backId;
	int walkId;
	int startId;
	int beam1PreId;
	int beam2PreId;
	int beam1Id;
	int beam2Id;
	int beamEndId;
	int vulcanBltId;

	/// <summary>
	/// Per-frame x speeds for a step, set in resetActionCharacter. walkSpd is negative (towards
	/// smaller x) and backSpd is positive.
	/// </summary>
	float walkSpd;
	float backSpd;

	/// <summary>
	/// Frames left in a type-0 beam, counted down in state 12.
	/// </summary>
	int count;

	int intFrame;



	/// <summary>
	/// The x range the boss walks in. leftLimit is the view's left edge plus 100, and rightLimit is
	/// the spawn x.
	/// </summary>
	float leftLimit;
	float rightLimit;

	/// <summary>
	/// Set by checkXpos when the boss is clamped at a limit or within 40 units of it, and cleared
	/// when the next step or attack starts. They steer startWalking and checkArmAction away from
	/// the edge.
	/// </summary>
	bool onLeftLimit;
	bool onRightLimit;

	/// <summary>
	/// Progress flags for state 7, cleared by checkArmAction. vFlg is set once the vulcan burst has
	/// ended, afFlg once the arm's end clip has finished, and wFlg once the legs have taken their
	/// extra step.
	/// </summary>
	bool vFlg;
	bool wFlg;
	bool afFlg;

	bool hardMode;

	/// <summary>
	/// The last attack chosen: 0 for none or vulcan, 1 for punch, 2 for beam. It makes punch and
	/// vulcan alternate at close range and stops two beams in a row.
	/// </summary>
	int preAttackId;
	/// <summary>
	/// Either 0 or 1. Type 1 is chosen when nowHp is below half of BaseHp; it uses the beam2 clips
	/// and lasts as long as its animation.
	/// </summary>
	byte beamType;
	/// <summary>
	/// How the next vulcan burst moves: 0 stands still (state 4), 1 steps with walkSpd and 2 steps
	/// with backSpd (both state 7). A value of 3 means a punch instead of a vulcan.
	/// </summary>
	byte chgValcanMoveMode;

	//ボムショット(ハード時のみ行う)
	int bombSta;
	/// <summary>
	/// bombShotCount indexes the angle table and ends the volley after ten shots. bombFrameCount
	/// spaces the shots five frames apart.
	/// </summary>
	int bombShotCount;
	int bombFrameCount;

	/// <summary>
	/// walkFrame is how many frames a step moves before hSpeed is zeroed; walkCount counts up
	/// within the current step.
	/// </summary>
	int walkFrame;
	int walkCount;



	/// <summary>
	/// The direction the arm pose was last set for. startWalking plays a turn first when it differs
	/// from MoveDirection.
	/// </summary>
	MoveCharacterBase.ObjectDirection armDir;

	/// <summary>
	/// Looping laser sound, started in state 11. It is stopped with removeLoop at beam end, death,
	/// reset and Final.
	/// </summary>
	EnvSEPlayer laserSe;



	/// <summary>
	/// Part transforms used only to place the foot and punch particles.
	/// </summary>
	GameObject leftFt;
	GameObject rightFt;
	GameObject punchObj;

	/// <summary>
	/// Hit flash: red goes to 1 and green to 0 on every part, keeping alpha and the body's blue.
	/// The ADD blend mode set in groundInit makes this a brightening tint.
	/// </summary>
	protected override void changeEnemyDamageColor ()
	{
		var a = bodySS.alpha;
		bodySS.setColor(a, 1, 0, bodySS.blue);
		armFSS.setColor(a, 1, 0, bodySS.blue);
		armBSS.setColor(a, 1, 0, bodySS.blue);
		legFSS.setColor(a, 1, 0, bodySS.blue);
		legBSS.setColor(a, 1, 0, bodySS.blue);
	}

	/// <summary>
	/// Fades the hit flash by 0.08 per call on red and blue, using bodySS's values for all parts.
	/// From red 1 it reaches 0 on the 13th call (1 - 12*0.08 = 0.04, then clamped). Once both are
	/// already 0, nothing is written.
	/// </summary>
	protected override void recoverEnemyDamageColor ()
	{

		var a = bodySS.red;
		var b = bodySS.blue;
		bool ifColorChange = false;

		var a2 = bodySS.alpha;

		if(bodySS.red > 0)
		{
			ifColorChange = true;
			a = bodySS.red - 0.08f;
			if(a < 0)
			{
				a = 0;
			}
		}
		else
		{
			a = 0;
		}

		if(bodySS.blue > 0)
		{
			ifColorChange = true;
			b = bodySS.blue - 0.08f;
			if(b < 0)
			{
				b = 0;
			}
		}
		else
		{
			b = 0;
		}

		if(ifColorChange)
		{
			armFSS.setColor(a2, a, 0, b);
			bodySS.setColor(a2, a, 0, b);
			armBSS.setColor(a2, a, 0, b);
			legFSS.setColor(a2, a, 0, b);
			legBSS.setColor(a2, a, 0, b);
		}
	}

	/// <summary>
	/// Death fade: alpha drops 0.034 per call, so from 1 the 30th call goes below 0 (29*0.034 =
	/// 0.986) and removes the task with taskOut. Meanwhile only the body keeps a fading red; the
	/// other parts have their tint cleared.
	/// </summary>
	protected override void enemyDownColorChange ()
	{
		var a = bodySS.alpha;
		if(a > 0)
		{
			a -= 0.034f;
			if(a > 0)
			{

				var c = bodySS.red;
				if(c > 0)
				{
					c = bodySS.red - 0.08f;
					if(c < 0)
					{
						c = 0;
					}
				}

				bodySS.setColor(a, c, 0, 0);
				armFSS.setColor(a, 0, 0, 0);
				armBSS.setColor(a, 0, 0, 0);
				legFSS.setColor(a, 0, 0, 0);
				legBSS.setColor(a, 0, 0, 0);
			}
			else
			{
				taskOut ();
			}
		}
		else
		{
			taskOut ();
		}
	}

	/// <summary>
	/// Plays the same clip on all five parts so their frame counters match. setCompletionAnime
	/// below does the same for a completion clip.
	/// </summary>
	void setAnime(int id,int loop, int start, float spd)
	{
		armFSS.setAnime(id, loop, start, spd);
		bodySS.setAnime(id, loop, start, spd);
		armBSS.setAnime(id, loop, start, spd);
		legFSS.setAnime(id, loop, start, spd);
		legBSS.setAnime(id, loop, start, spd);
	}

	void setCompletionAnime(int id,int stFrame, int actFrames, float spd)
	{
		armFSS.setCompletionAnime(id, stFrame, actFrames, spd);
		armBSS.setCompletionAnime(id, stFrame, actFrames, spd);
		bodySS.setCompletionAnime(id, stFrame, actFrames, spd);
		legFSS.setCompletionAnime(id, stFrame, actFrames, spd);
		legBSS.setCompletionAnime(id, stFrame, actFrames, spd);
	}

	/// <summary>
	/// The arm-only variants include bodySS because the states read bodySS.AnimeEndFlag. The legs
	/// keep their own clip, which lets state 7 walk while the arms fire.
	/// </summary>
	void setArmCompletionAnime(int id,int stFrame, int actFrames, float spd)
	{
		armFSS.setCompletionAnime(id, stFrame, actFrames, spd);
		armBSS.setCompletionAnime(id, stFrame, actFrames, spd);
		bodySS.setCompletionAnime(id, stFrame, actFrames, spd);
	}

	void setArmAnime(int id,int loop, int start, float spd)
	{
		armFSS.setAnime(id, loop, start, spd);
		bodySS.setAnime(id, loop, start, spd);
		armBSS.setAnime(id, loop, start, spd);
	}

	/// <summary>
	/// Legs only; state 7 watches legFSS.AnimeEndFlag for the end of this clip.
	/// </summary>
	void setLegAnime(int id,int loop, int start, float spd)
	{
		legFSS.setAnime(id, loop, start, spd);
		legBSS.setAnime(id, loop, start, spd);
	}

	/// <summary>
	/// Runs each frame after the state machine. All parts are advanced first, so the joints are
	/// read after this frame's animation step, and then each limb is snapped so its joint meets the
	/// body's.
	/// </summary>
	void fixAnimeParts()
	{
		armFSS.forceUpdate();
		armBSS.forceUpdate();
		legFSS.forceUpdate();
		legBSS.forceUpdate();
		bodySS.forceUpdate();


		armFSS.jointToOtherParts(af2b, b2af);
		armBSS.jointToOtherParts(ab2b, b2ab);
		legFSS.jointToOtherParts(lf2b, b2l);
		legBSS.jointToOtherParts(lb2b, b2l);
	}


	/// <summary>
	/// Arms the bomb volley, which groundFirst runs separately from the current state. It does
	/// nothing outside hard mode, and calling it mid-volley restarts from the first angle.
	/// </summary>
	void shotBomb()
	{
		if(hardMode)
		{
			bombShotCount = 0;
			bombFrameCount = 0;
			bombSta = 1;
		}
	}

	/// <summary>
	/// Called every frame of a burst with a rising id. Only ids whose remainder after dividing by 6
	/// is 0, 2 or 4 fire, so a bullet leaves every other frame and cycles through joints 1, 2, 3
	/// (ids 0, 2, 4, then 6, 8, 10). The flight angle is the joint's z angle minus 90 degrees,
	/// converted to radians.
	/// </summary>
	void shotVulcan(int vId)
	{

		Vector3 pos;
		float angZ;
		switch(vId % 6)
		{
			case 0:
			pos = bulcanJoint1.transform.position;
			angZ = bulcanJoint1.transform.rotation.eulerAngles.z - 90;

			playSE(bulcanJoint1, 224, 1f, 1f);
			break;
			case 2:
			pos = bulcanJoint2.transform.position;
			angZ = bulcanJoint2.transform.rotation.eulerAngles.z - 90;

			playSE(bulcanJoint2, 224, 1f, 1f);
			break;
			case 4:
			pos = bulcanJoint3.transform.position;
			angZ = bulcanJoint3.transform.rotation.eulerAngles.z - 90;

			playSE(bulcanJoint3, 224, 1f, 1f);
			break;
			default:
			return;
		}

		GameObject b1 = (GameObject)Instantiate (bulletPrefab, pos, Quaternion.identity);
		StraitEnemyBullet bla = b1.GetComponent<StraitEnemyBullet>();
		bla.initTask();
		bla.setBulletParameter(vulcanPow, vulcanSpd, 1f , angZ * Mathf.Deg2Rad, "bullet1", true);


	}

	/// <summary>
	/// Fired once at the end of the death chain from missileJoint, aimed at the joint's z angle
	/// plus 90 degrees.
	/// </summary>
	void shotMissile()
	{

		Vector3 b2 = missileJoint.transform.rotation.eulerAngles;
		GameObject a = (GameObject)Instantiate (missilePrefab, missileJoint.transform.position, Quaternion.identity);
		var b = a.GetComponent<BalorMissile>();
		b.initTask();
		b.setMissileParameter(missilePow, missileSpd, b2.z + 90);

		playSE(missileJoint, 213, 1, 0.8f);
		playSE(missileJoint, 78, 1, 1);
	}

	/// <summary>
	/// Starts the next move after a decision. If MoveDirection no longer matches armDir, it only
	/// plays a 15-frame turn of the arms and sets state 15, which calls back here afterwards.
	/// Otherwise it starts a step in state 2.
	/// </summary>
	void startWalking()
	{
		if(MoveDirection != armDir)
		{
			playSE(94, 1, 0.8f);
			armDir = MoveDirection;
			switch(MoveDirection)
			{
				case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				setArmCompletionAnime(waitId, 0, 15, Speed);
				break;
				case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
				setArmCompletionAnime(waitId + 1, 0, 15, Speed);
				break;
			}
			fz = 15;
			return;
		}

		// At the right limit the step always goes left with walkSpd; at the left limit it always
		// goes right with backSpd.
		if(onRightLimit)
		{
			hSpeed = walkSpd;
			switch(MoveDirection)
			{
				case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				setAnime(walkId, 1, 0, Speed);
				fz = 2;
				break;
				case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
				setAnime(walkId + 1, 1, 0, Speed);
				fz = 2;
				break;
			}

			walkCount = 0;
		}
		else if(onLeftLimit)
		{
			hSpeed = backSpd;
			switch(MoveDirection)
			{
				case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				setAnime(backId, 1, 0, Speed);
				fz = 2;
				break;
				case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
				setAnime(backId + 1, 1, 0, Speed);
				fz = 2;
				break;
			}
			walkCount = 0;
		}
		else
		{
			// Away from the limits, the step depends on the target x minus the boss x. With the
			// boss at 300, a target at 250 gives -50, which is above -80, so the boss backs off; a
			// target at 200 gives -100 and it walks towards it.
			var b = pl.getPlayerPositon();
			var a = b.x - actionPosition.x;
			if(a > -80)
			{
				hSpeed = backSpd;
				switch(MoveDirection)
				{
					case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
					setAnime(backId, 1, 0, Speed);
					fz = 2;
					break;
					case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
					setAnime(backId + 1, 1, 0, Speed);
					fz = 2;
					break;
				}
				walkCount = 0;
			}
			else
			{
				hSpeed = walkSpd;
				switch(MoveDirection)
				{
					case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
					setAnime(walkId, 1, 0, Speed);
					fz = 2;
					break;
					case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
					setAnime(walkId + 1, 1, 0, Speed);
					fz = 2;
					break;
				}
				walkCount = 0;
			}
		}

		playSE(196, 1, 0.7f);

		// The flags are cleared so that checkXpos re-detects the limit during the next step.
		onRightLimit = false;
		onLeftLimit = false;
	}

	/// <summary>
	/// Called while moving. It clamps x to [leftLimit, rightLimit] and stops the boss there, or
	/// just flags the limit when within 40 units in the direction of travel. With leftLimit 100, x
	/// 130 moving left sets onLeftLimit without stopping.
	/// </summary>
	void checkXpos()
	{
		if(hSpeed < 0)
		{
			if(actionPosition.x < leftLimit)
			{
				actionPosition.x = leftLimit;
				onLeftLimit = true;
				hSpeed = 0;
			}
			else
			{
				if(actionPosition.x - leftLimit <= 40)
				{
					onLeftLimit = true;
				}
			}
		}
		else if(hSpeed > 0)
		{


			if(actionPosition.x > rightLimit)
			{
				actionPosition.x = rightLimit;
				onRightLimit = true;
				hSpeed = 0;
			}
			else
			{
				if(rightLimit - actionPosition.x <= 40)
				{
					onRightLimit = true;
				}
			}
		}
	}



	/// <summary>
	/// Chooses the next attack from cla, the boss x minus the target x, and returns false when none
	/// starts, in which case callers walk instead. It first zeroes hSpeed and clears the state-7
	/// flags and the bullet id. It arms the bomb volley when the target is not to the right, or
	/// when it is to the right but the boss sits at the right limit.
	/// </summary>
	bool checkArmAction()
	{



		var plX = pl.getPlayerPositon().x;
		var cla = actionPosition.x - plX;
		hSpeed = 0;
		vFlg = false;
		wFlg = false;
		afFlg = false;
		vulcanBltId = 0;

		if(cla < 0)
		{
			preAttackId = 0;
			if(onRightLimit)
			{
				shotBomb();
			}
			return false;
		}
		else
		{
			shotBomb();
		}


		// Beyond 180 units a beam starts unless the last attack was a beam. Between 150 and 180,
		// or beyond 180 right after a beam, nothing starts and preAttackId resets, so the
		// following check can beam again. Example: boss at 400 and target at 200 give 200, a beam.
		if(cla > 180 && preAttackId != 2)
		{
			// Beam type 1 is used below half health: with BaseHp 200, nowHp 99 gives type 1 and
			// nowHp 100 gives type 0.
			if(nowHp < BaseHp * 0.5f)
			{
				beamType = 1;
				setCompletionAnime(beam2PreId, 0, 30, Speed);
			}
			else
			{
				beamType = 0;
				setCompletionAnime(beam1PreId, 0, 30, Speed);
			}
			// The pre-beam slides 25 units forward over the 30-frame clip scaled by Speed. Speed 1
			// gives frm 30 and hSpeed -25/30 when facing left. frm is kept at 1 or more so the
			// division never uses 0.
			int frm = Mathf.RoundToInt(30 / Speed);
			frm = frm < 1 ? 1 : frm;


			switch(MoveDirection)
			{
				case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				hSpeed = -25f / frm;
				break;
				case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
				hSpeed = 25f / frm;
				break;
			}

			fz = 10;
			playSE(94, 0.7f, 1.1f);
			preAttackId = 2;
			return true;



		}
		else if(cla > 150)
		{
			preAttackId = 0;
			return false;
		}
		else if(cla > 90)
		{
			// From 90 to 150 units, a beam starts unless the last attack was a beam; otherwise a
			// vulcan starts. Normal mode stands still (mode 0), except at the left limit facing
			// left, where no attack starts. Hard mode moves, backing off at that limit and walking
			// forward everywhere else.
			if(preAttackId != 2)
			{
				if(nowHp < BaseHp * 0.5f)
				{
					beamType = 1;
					setCompletionAnime(beam2PreId, 0, 30, Speed);
				}
				else
				{
					beamType = 0;
					setCompletionAnime(beam1PreId, 0, 30, Speed);
				}

				int frm = Mathf.RoundToInt(30 / Speed);
				frm = frm < 1 ? 1 : frm;
				switch(MoveDirection)
				{
					case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
					hSpeed = -25f / frm;
					break;
					case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:
					hSpeed = 25f / frm;
					break;
				}
				fz = 10;
				preAttackId = 2;
				playSE(94, 0.7f, 1.1f);

				armDir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;

				return true;
			}

			switch(MoveDirection)
			{
				case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
				if(onRightLimit)
				{

					if(hardMode)
					{
						chgValcanMoveMode = 1;
					}
					else
					{
						chgValcanMoveMode = 0;
					}
				}
				else if(onLeftLimit)
				{

					if(hardMode)
					{
						chgValcanMoveMode = 2;
					}
					else
					{
						return false;
					}
				}
				else
				{

					if(hardMode)
					{
						chgValcanMoveMode = 1;
					}
					else
					{
						chgValcanMoveMode = 0;
					}
				}

				armDir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
				playSE(94, 0.8f, 1);

				// Right after a punch, a 20-frame completion clip turns the arms first (state 8);
				// otherwise the vulcan wind-up plays at once (state 9). Facing right, the turn
				// clip is always used.
				if(preAttackId == 1)
				{
					setArmCompletionAnime(attackLPreId, 0, 20, Speed);
					fz = 8;
				}
				else
				{
					setArmAnime(attackLPreId, 1, 0, Speed);
					fz = 9;
				}
				preAttackId = 0;
				onRightLimit = false;
				onLeftLimit = false;
				break;
				case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:

				armDir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
				playSE(94, 0.8f, 1);

				setArmCompletionAnime(attackLPreId, 0, 20, Speed);
				fz = 8;
				preAttackId = 0;
				if(hardMode)
				{
					chgValcanMoveMode = 1;
				}
				else
				{
					chgValcanMoveMode = 0;
				}
				onRightLimit = false;
				onLeftLimit = false;
				break;
			}

			return true;
		}
		else
		{
			// Within 90 units, punch and vulcan alternate through preAttackId: a punch (mode 3)
			// when the last attack was not a punch, otherwise a moving vulcan. After a punch the
			// vulcan backs off (mode 2), except at the right limit facing left, where it walks
			// forward (mode 1). Hard mode is not checked here.
			if(onRightLimit)
			{

				switch(MoveDirection)
				{
					case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:

					if(preAttackId != 1)
					{
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
						setArmCompletionAnime(attackRPreId, 1, 20, Speed);
						fz = 8;
						playSE(94, 0.8f, 1);

						chgValcanMoveMode = 3;
						preAttackId = 1;
					}
					else
					{
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
						setArmCompletionAnime(attackLPreId, 0, 20, Speed);
						preAttackId = 0;
						playSE(94, 0.8f, 1);
						fz = 8;
						chgValcanMoveMode = 1;
					}
					break;
					case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:

					if(preAttackId != 1)
					{
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
						setArmCompletionAnime(attackRPreId, 1, 20, Speed);
						fz = 8;
						playSE(94, 0.8f, 1);

						chgValcanMoveMode = 3;
						preAttackId = 1;
					}
					else
					{
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
						playSE(94, 0.8f, 1);
						setArmCompletionAnime(attackLPreId, 0, 20, Speed);
						preAttackId = 0;
						fz = 8;
						chgValcanMoveMode = 2;
					}

					break;
				}

			}
			else
			{
				switch(MoveDirection)
				{
					case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:


					if(preAttackId != 1)
					{
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
						setArmCompletionAnime(attackRPreId, 1, 20, Speed);
						fz = 8;
						playSE(94, 0.8f, 1);

						chgValcanMoveMode = 3;
						preAttackId = 1;
					}
					else
					{
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
						setArmCompletionAnime(attackLPreId, 0, 20, Speed);
						preAttackId = 0;
						playSE(94, 0.8f, 1);
						if(onLeftLimit)
						{
							fz = 8;
							chgValcanMoveMode = 2;
						}
						else if(onRightLimit)
						{
							fz = 8;
							chgValcanMoveMode = 1;
						}
						else
						{
							fz = 8;
							chgValcanMoveMode = 2;
						}
					}

					break;
					case L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT:

					if(preAttackId != 1)
					{
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
						setArmCompletionAnime(attackRPreId, 1, 20, Speed);
						fz = 8;
						playSE(94, 0.8f, 1);

						chgValcanMoveMode = 3;
						preAttackId = 1;
					}
					else
					{
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
						playSE(94, 0.8f, 1);
						setArmCompletionAnime(attackLPreId, 0, 20, Speed);
						preAttackId = 0;
						if(onLeftLimit)
						{
							fz = 8;
							chgValcanMoveMode = 2;
						}
						else
						{
							fz = 8;
							chgValcanMoveMode = 2;
						}
					}

					break;
				}
			}

			return true;
		}
	}



	/// <summary>
	/// Per-frame update. The bomb volley runs first whatever fz is, then the state machine runs
	/// only while on the ground, and fixAnimeParts runs last.
	/// </summary>
	public override bool groundFirst ()
	{
		switch(bombSta)
		{
			// A bomb fires when the counter passes 4, so on the 5th, 10th and later frames after
			// shotBomb: ten bombs over 50 frames. Each shot's angle comes from a fixed table
			// indexed by shot number.
			case 1:
			bombFrameCount++;
			if(bombFrameCount > 4)
			{
				bombFrameCount = 0;


				float angle = 0;
				playSE(bombJoint, 209, 1, 0.8f);
				var ba = (GameObject)Instantiate (bombPrefab ,bombJoint.transform.position, Quaternion.identity);
				var b = ba.GetComponent<BalorBomb>();
				var n = bombShotCount;

				switch(n)
				{
					case 0:
					angle = 60f;
					break;
					case 1:
					angle = 50f;
					break;
					case 9:
					angle = 75f;
					break;
					case 2:
					angle = 65f;
					break;
					case 8:
					angle = 90f;
					break;
					case 3:
					angle = 100f;
					break;
					case 7:
					angle = 75f;
					break;
					case 4:
					angle = 85f;
					break;
					case 6:
					angle = 60f;
					break;
					case 5:
					angle = 70f;
					break;
				}
				b.initTask();
				b.setMissileParameter(bombPow, 3, bombSpd, angle);


				bombShotCount++;

				if(bombShotCount > 9)
				{
					bombSta = 0;
				}

			}
			break;
		}





		if(locMode == MoveCharacterBase.LocationMode.GROUND)
		{


			// First ground frame after the fall set up by resetActionCharacter: a shake, the
			// landing sounds, the foot particle and the second start clip. States 0 and 1 then
			// play the third start clip and hand over to startWalking.
			if(preLocMode != MoveCharacterBase.LocationMode.GROUND)
			{
				playSE(201, 1, 1);
				fz = 0;





				playSE(93, 1, 1);
				setAnime(startId + 1, 1, 0, 1);
				setYShakeOrder(4f, 0.7f);
				footParticle.transform.position = actionPosition;
				footParticle.Play ();
			}
			else
			{
				// States: 0-1 are entry clips, 2 is a step, 3-6 are the punch or standing vulcan,
				// 7 is a vulcan while stepping, 8-9 are wind-ups, 10-14 the beam, 15 follows a
				// turn, and DeadSTANo plus the two states after it form the death sequence. Most
				// states advance only when bodySS's clip has ended.
				switch(fz)
				{

					case 0:

					if(bodySS.AnimeEndFlag)
					{
						setAnime(startId + 2, 1, 0, Speed);
						fz++;
					}
					break;
					case 1:
					if(bodySS.AnimeEndFlag)
					{
						startWalking();
					}
					break;
					// A step moves for walkFrame frames, then hSpeed is held at 0 while the clip
					// finishes; the foot particle plays on the last moving frame. At clip end
					// MoveDirection is flipped before the next decision, so consecutive steps
					// alternate between the id and id+1 clips.
					case 2:
					walkCount++;
					if(walkCount > walkFrame)
					{
						hSpeed = 0;
					}
					else
					{
						checkXpos();
						if(walkCount == walkFrame)
						{
							playFootParticle();
						}
					}
					if(bodySS.AnimeEndFlag)
					{
						switch(MoveDirection)
						{
							case MoveCharacterBase.ObjectDirection.LEFT:
							MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
							break;
							case MoveCharacterBase.ObjectDirection.RIGHT:
							MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
							break;
						}
						if(!checkArmAction())
						{
							startWalking();
						}
					}
					break;
					// Reached from state 8 with mode 3. It plays the punch swing and gives the
					// back arm punchPow as its hit power until the swing ends.
					case 3:
					if(bodySS.AnimeEndFlag)
					{
						if(chgValcanMoveMode == 3)
						{
							setArmAnime(attackRId, 1, 0, Speed);
							armBSS.setOverRidePower(punchPow, punchPow);
							playSE(196, 1, 1.4f);
						}
						else
						{
							setArmAnime(attackLId, 1, 0, Speed);
							playSE(196, 1, 0.9f);
						}
						fz++;
					}
					break;
					// Mode 3 ends the punch with a shake and an impact particle. Otherwise vulcan
					// bullets fire on every frame the clip runs (see shotVulcan), and the end clip
					// follows.
					case 4:
					if(chgValcanMoveMode == 3)
					{
						if(bodySS.AnimeEndFlag)
						{
							armBSS.deleteOverRidePower();
							setArmAnime(attackRWaitId, 1, 0, Speed);
							playSE(139, 1, 0.7f);
							setYShakeOrder(2, 0.7f);
							playPunchParticle();
							fz = 5;
						}
					}
					else
					{
						if(bodySS.AnimeEndFlag)
						{
							setArmAnime(attackLEndId, 1, 0, Speed);
							playSE(197, 0.8f, 1);
							fz = 6;
						}
						else
						{
							shotVulcan(vulcanBltId);
							vulcanBltId++;
						}
					}
					break;
					case 5:
					if(bodySS.AnimeEndFlag)
					{
						setArmAnime(attackREndId, 1, 0, Speed);
						playSE(94, 0.8f, 1);
						playSE(95, 1, 1);
						fz = 6;

					}
					break;
					case 6:
					if(bodySS.AnimeEndFlag)
					{
						if(!checkArmAction())
						{
							startWalking();
						}
					}
					break;
					// Vulcan while stepping: the legs and arms run separate clips. Each leg clip
					// end flips MoveDirection; when it turns left from right, the first time
					// starts one more step and sets wFlg, and the second time just stops. The arms
					// fire until their clip ends, then play the end clip (setting vFlg) and set
					// afFlg when that finishes. With afFlg and wFlg set and the legs done, it
					// moves to state 15.
					case 7:
					checkXpos();
					if(legFSS.AnimeEndFlag)
					{
						switch(MoveDirection)
						{
							case MoveCharacterBase.ObjectDirection.LEFT:

							MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
							if(hSpeed < 0)
							{
								setLegAnime(walkId + 1, 1, 0, Speed);
							}
							else if(hSpeed > 0)
							{
								setLegAnime(backId + 1, 1, 0, Speed);
							}

							walkCount = 0;
							break;
							case MoveCharacterBase.ObjectDirection.RIGHT:

							MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
							if(wFlg)
							{
								hSpeed = 0;
							}
							else
							{
								if(hSpeed < 0)
								{
									setLegAnime(walkId, 1, 0, Speed);
								}
								else if(hSpeed > 0)
								{
									setLegAnime(backId, 1, 0, Speed);
								}
								wFlg = true;
							}
							walkCount = 0;
							break;
						}
					}
					else
					{
						walkCount++;
						if(walkCount > walkFrame)
						{
							hSpeed = 0;
						}
						else
						{
							if(walkCount == walkFrame)
							{
								playFootParticle();
							}
						}
					}

					if(afFlg)
					{
						if(wFlg && legFSS.AnimeEndFlag)
						{
							fz = 15;
						}
					}
					else
					{
						if(vFlg)
						{
							if(armFSS.AnimeEndFlag)
							{
								afFlg = true;
							}
						}
						else
						{
							if(armFSS.AnimeEndFlag)
							{
								vFlg = true;
								setArmAnime(attackLEndId, 1, 0, Speed);
								playSE(197, 0.8f, 1);
							}
							else
							{
								shotVulcan(vulcanBltId);
								vulcanBltId++;
							}
						}
					}
					break;
					// Follows the 20-frame turn from checkArmAction: mode 3 goes on to the punch
					// wind-up (state 3), and any other mode to the vulcan wind-up (state 9).
					case 8:
					if(bodySS.AnimeEndFlag)
					{
						if(chgValcanMoveMode == 3)
						{
							playSE(94, 1, 0.8f);
							fz = 3;
							setArmAnime(attackRPreId, 1, 0, Speed);
						}
						else
						{
							fz = 9;
							playSE(94, 1, 0.8f);

							setArmAnime(attackLPreId, 1, 0, Speed);
							onRightLimit = false;
							onLeftLimit = false;
						}
					}
					break;
					// Starts firing. Mode 0 stands and fires in state 4; mode 1 steps with walkSpd
					// and any other mode with backSpd while firing in state 7.
					case 9:
					if(bodySS.AnimeEndFlag)
					{
						setArmAnime(attackLId, 1, 0, Speed);

						switch(chgValcanMoveMode)
						{
							case 0:
							hSpeed = 0;
							fz = 4;
							break;
							case 1:
							switch(MoveDirection)
							{
								case MoveCharacterBase.ObjectDirection.LEFT:
								setLegAnime(walkId, 1, 0, Speed);
								break;
								case MoveCharacterBase.ObjectDirection.RIGHT:
								setLegAnime(walkId + 1, 1, 0, Speed);
								break;
							}

							hSpeed = walkSpd;
							fz = 7;
							walkCount = 0;
							break;
							default:
							switch(MoveDirection)
							{
								case MoveCharacterBase.ObjectDirection.LEFT:
								setLegAnime(backId, 1, 0, Speed);
								break;
								case MoveCharacterBase.ObjectDirection.RIGHT:
								setLegAnime(backId + 1, 1, 0, Speed);
								break;
							}

							hSpeed = backSpd;
							fz = 7;
							walkCount = 0;
							break;
						}

						onRightLimit = false;
						onLeftLimit = false;



					}
					break;
					// The pre-beam slide ends here: hSpeed stops and the charge clip for beamType
					// plays.
					case 10:
					if(bodySS.AnimeEndFlag)
					{
						hSpeed = 0;
						if(beamType == 1)
						{
							setAnime(beam2PreId, 1, 0, Speed);
							fz = 11;
						}
						else
						{
							setAnime(beam1PreId, 1, 0, Speed);
							fz = 11;
						}
						playSE(196, 1, 1f);
					}
					break;
					// Stops the laser sound before turning its loop back on, then plays it and
					// fires the laser. A type-0 beam then lasts 120 frames; a type-1 beam lasts as
					// long as the beam2 clip.
					case 11:
					if(bodySS.AnimeEndFlag)
					{
						switch(beamType)
						{
							case 0:
							setAnime(beam1Id, 1, 0, Speed);
							count = 120;
							break;
							case 1:
							setAnime(beam2Id, 1, 0, Speed);
							count = Mathf.RoundToInt(120 / Speed);
							break;
						}
						laserSe.stop(false);

						laserSe.recoverLoop ();
						laserSe.play(0, 0);
						beamBase.shotStart();
						fz = 12;
					}
					break;
					case 12:
					switch(beamType)
					{
						case 0:
						count--;
						if(count < 1)
						{
							setAnime(beamEndId, 1, 0, Speed);
							beamBase.shotStop();
							laserSe.removeLoop();
							playSE(197, 1, 1);
							fz = 13;
						}
						break;
						case 1:
						if(bodySS.AnimeEndFlag)
						{
							setAnime(beamEndId, 1, 0, Speed);
							beamBase.shotStop();
							laserSe.removeLoop();
							playSE(197, 1, 1);
							fz = 13;
						}
						break;
					}
					break;
					// Recoil: slides 25 units back, opposite to the pre-beam slide and over the
					// same frm frames, while returning to the wait pose. State 14 then decides
					// again.
					case 13:
					int frm = Mathf.RoundToInt(30 / Speed);
					frm = frm < 1 ? 1 : frm;
					switch(MoveDirection)
					{
						case MoveCharacterBase.ObjectDirection.LEFT:

						hSpeed = 25f / frm;
						walkCount = 0;
						setCompletionAnime(waitId, 0, 30, Speed);
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
						break;
						case MoveCharacterBase.ObjectDirection.RIGHT:

						hSpeed = -25f / frm;
						setCompletionAnime(waitId + 1, 0, 30, Speed);
						walkCount = 0;
						armDir = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
						break;
					}
					fz = 14;
					playSE(94, 0.8f, 1);
					break;
					case 14:
					if(bodySS.AnimeEndFlag)
					{
						hSpeed = 0;
						if(!checkArmAction())
						{
							startWalking();
						}
					}
					break;
					// Waits for the arm turn from startWalking, or for the end of state 7, then
					// decides again.
					case 15:
					if(armFSS.AnimeEndFlag)
					{
						if(!checkArmAction())
						{
							startWalking();
						}
					}
					break;
					// Death begins: the volley, laser and laser sound stop, the parts flash, and a
					// 30-frame completion clip leads into the dead clip. The next two states fade
					// the flash each frame, and the last one fires the missile and calls
					// taskDeadNoFlag.
					case DeadSTANo:
					fz++;
					bombSta = 0;
					beamBase.shotStop();
					changeEnemyDamageColor();
					playSE(196, 1f, 1.2f);

					laserSe.removeLoop();
					setCompletionAnime(deadId, 0, 30, Speed);
					playSE(94, 1f, 1.7f);

					break;
					case DeadSTANo + 1:
					recoverEnemyDamageColor();

					if(bodySS.AnimeEndFlag)
					{
						setAnime(deadId, 1, 0, 1f);
						playSE(197, 1f, 1.2f);
						fz++;
					}
					break;
					case DeadSTANo + 2:
					recoverEnemyDamageColor();
					if(bodySS.AnimeEndFlag)
					{
						shotMissile();
						playSE(85, 1f, 0.8f);
						setAnime(deadId + 1, 0, 0, 1f);
						taskDeadNoFlag();
						fz++;
					}
					break;
				}
			}
		}
		fixAnimeParts();
		return true;
	}

	/// <summary>
	/// Places dust under the foot for the current MoveDirection, offset 10 units down in y and 2
	/// units lower in z.
	/// </summary>
	void playFootParticle()
	{
		Vector3 pos;
		switch(MoveDirection)
		{
			case MoveCharacterBase.ObjectDirection.LEFT:

			pos = leftFt.transform.position;
			break;
			case MoveCharacterBase.ObjectDirection.RIGHT:
			pos = rightFt.transform.position;
			break;
			default:
			return;
		}
		pos.z -= 2f;
		pos.y -= 10f;
		footParticle.transform.position = pos;
		footParticle.Play ();
	}

	/// <summary>
	/// Places impact dust at the back arm's arm2b part: 10 units below the boss's y and 8 units to
	/// the left.
	/// </summary>
	void playPunchParticle()
	{
		Vector3 pos = punchObj.transform.position;
		pos.z -= 2f;
		pos.y = actionPosition.y - 10f;
		pos.x -= 8f;
		punchParticle.transform.position = pos;
		punchParticle.Play ();
	}

	/// <summary>
	/// Switches to the death chain once nowHp is below 1. The fz &lt; DeadSTANo check keeps it from
	/// restarting the chain every frame.
	/// </summary>
	public override bool groundBack ()
	{
		if(fz < DeadSTANo && nowHp < 1)
		{
			fz = DeadSTANo;
		}
		return true;
	}

	/// <summary>
	/// One-time setup. The five part containers start with animation inactive, alpha 1 and no tint
	/// under ADD blending. Joints and clip indices are looked up by name, the limbs get the body as
	/// their root, and the laser and its sound are created under the beam joint.
	/// resetActionCharacter reactivates the parts.
	/// </summary>
	public override void groundInit ()
	{
		width = 80;
		height = 40;


		gravity = 0.25f;
		bodySS = SSContainers [0];
		bodySS.initSSData ();
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColor(1, 0, 0, 0);
		bodySS.setAnimeActive(false);




		armFSS = SSContainers [1];
		armFSS.initSSData ();
		armFSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		armFSS.setColor(1, 0, 0, 0);
		armFSS.setAnimeActive(false);

		armBSS = SSContainers [2];
		armBSS.initSSData ();
		armBSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		armBSS.setColor(1, 0, 0, 0);
		armBSS.setAnimeActive(false);

		legFSS = SSContainers [3];
		legFSS.initSSData ();
		legFSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		legFSS.setColor(1, 0, 0, 0);
		legFSS.setAnimeActive(false);

		legBSS = SSContainers [4];
		legBSS.initSSData ();
		legBSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		legBSS.setColor(1, 0, 0, 0);
		legBSS.setAnimeActive(false);

		b2af = bodySS.getPartsJointObject ("joint_armF");
		b2ab = bodySS.getPartsJointObject ("joint_armB");
		b2l = bodySS.getPartsJointObject ("joint_leg");

		af2b = armFSS.getPartsJointObject ("joint_armF");
		ab2b = armBSS.getPartsJointObject ("joint_armB");
		lf2b = legFSS.getPartsJointObject ("joint_leg");
		lb2b = legBSS.getPartsJointObject ("joint_leg");

		beamJoint = bodySS.getPartsJointObject ("joint_beam");
		bombJoint = bodySS.getPartsJointObject ("joint_bullet");
		missileJoint = bodySS.getPartsJointObject ("joint_missile");
		bulcanJoint1 = armFSS.getPartsJointObject ("joint1");
		bulcanJoint2 = armFSS.getPartsJointObject ("joint2");
		bulcanJoint3 = armFSS.getPartsJointObject ("joint3");

		waitId = bodySS.getAnimeIndexNo("waitL");
		walkId = bodySS.getAnimeIndexNo("walkL");
		backId = bodySS.getAnimeIndexNo("backL");
		deadId = bodySS.getAnimeIndexNo("dead");
		startId = bodySS.getAnimeIndexNo("start1");
		attackLId = bodySS.getAnimeIndexNo("attackL");
		attackLPreId = bodySS.getAnimeIndexNo("attackLpre");
		attackLEndId = bodySS.getAnimeIndexNo("attackLend");
		attackRId = bodySS.getAnimeIndexNo("attackR");
		attackRPreId = bodySS.getAnimeIndexNo("attackRpre");
		attackREndId = bodySS.getAnimeIndexNo("attackRend");
		attackRWaitId = bodySS.getAnimeIndexNo("attackRwait");
		beamEndId = bodySS.getAnimeIndexNo("beamEnd");
		beam1PreId = bodySS.getAnimeIndexNo("beamPre1");
		beam2PreId = bodySS.getAnimeIndexNo("beamPre2");
		beam1Id = bodySS.getAnimeIndexNo("beam1");
		beam2Id = bodySS.getAnimeIndexNo("beam2");



		armFSS.setTargetRoot (bodySS);
		armBSS.setTargetRoot (bodySS);
		legFSS.setTargetRoot (bodySS);
		legBSS.setTargetRoot (bodySS);

		// The back leg and back arm are placed 0.2 and 0.4 further along z than the body.
		var c = bodySS.MyObject.transform.position;
		c.z += 0.2f;
		legBSS.MyObject.transform.position = c;
		c.z += 0.2f;
		armBSS.MyObject.transform.position = c;





		// The laser is a child of beamJoint at its origin, turned by 180 degrees. Its power is set
		// again on every reset, once laserPow is known.
		beamBase = ((GameObject)Instantiate (laserPrefab, beamJoint.transform)).GetComponent<LaserBaseScript>();
		beamBase.gameObject.transform.localPosition = Vector3.zero;
		beamBase.initTask ();
		beamBase.setRotateDegOffset (180);
		beamBase.setLaserParameter(10, laserPow, false, beamJoint);

		pl = sys.getPlayer();


		var a = (GameObject)Instantiate (laserSePrefab, beamBase.gameObject.transform);
		laserSe = a.GetComponent<EnvSEPlayer>();
		laserSe.forceInit();

		nowHp = 1;

		renderCheckSkip = true;

		punchObj = armBSS.getParts("arm2b");
		leftFt = legFSS.getParts("foot1");
		rightFt = legBSS.getParts("foot1b");

	}

	/// <summary>
	/// The level-scaled values and hardMode are refreshed only when the base reset succeeds. A
	/// false return makes resetActionCharacter remove the task.
	/// </summary>
	protected override bool resetParameter()
	{
		if(base.resetParameter())
		{
			vulcanPow = getLevelModValue(baseVulcanPower, hardestVulcanPower);
			vulcanSpd = getLevelModValue(baseVulcanSpeed, hardestVulcanSpeed);
			punchPow = getLevelModValue(basePunchPower, hardestPunchPower);
			bombPow = getLevelModValue(baseBombPower, hardestBombPower);
			bombSpd = getLevelModValue(baseBombFallSpeed, hardestBombFallSpeed);
			missilePow = getLevelModValue(baseMissilePower, hardestMissilePower);
			missileSpd = getLevelModValue(baseMissileSpeed, hardestMissileSpeed);
			laserPow = getLevelModValue(baseLaserPower, hardestLaserPower);

			hardMode = nowGameLevel >= hardModeDifficulty;


			return true;
		}
		return false;
	}

	/// <summary>
	/// Restarts the fight. A total reset first restores nowHp to 1, so a boss with nowHp 0 comes
	/// back only on a total reset; otherwise it is removed.
	/// </summary>
	public override void resetActionCharacter (bool total_reset)
	{
		laserSe.removeLoop();

		if(total_reset)
		{
			nowHp = 1;
		}

		if(nowHp > 0)
		{

			if(resetParameter())
			{
				fz = 0;
				hSpeed = 0;
				vSpeed = 0;
				armFSS.setColor(1, 0, 0, 0);
				armFSS.setAnimeActive(true);
				bodySS.setColor(1, 0, 0, 0);
				bodySS.setAnimeActive(true);
				armBSS.setColor(1, 0, 0, 0);
				armBSS.setAnimeActive(true);
				legFSS.setColor(1, 0, 0, 0);
				legFSS.setAnimeActive(true);
				legBSS.setColor(1, 0, 0, 0);
				legBSS.setAnimeActive(true);
				onLeftLimit = false;
				onRightLimit = false;

				bombShotCount = 0;
				bombFrameCount = 0;
				bombSta = 0;
				chgValcanMoveMode = 0;
				preAttackId = 0;

				vulcanBltId = 0;

				hSpeed = 0;
				vSpeed = 0;

				// Starting as FALL makes the first GROUND frame (the landing) differ from preLocMode, which
				// triggers the entry shake and landing effects in groundFirst.
				locMode = preLocMode = MoveCharacterBase.LocationMode.FALL;
				// The boss spawns at the view's LimitTop plus 10 in y and falls until the first
				// ground frame.
				actionPosition.y = myView.LimitTop + 10f;
				setAnime(startId, 1, 0, 1f);
				beamBase.setLaserParameter(10, laserPow, false, beamJoint);
				count = 0;
				// A step always covers 80 units over round(40/Speed) frames. Speed 1 gives 40
				// frames at ±2 per frame, and Speed 2 gives 20 frames at ±4.
				walkFrame = Mathf.RoundToInt(40 / Speed);
				walkSpd = -80f / walkFrame;
				backSpd = 80f / walkFrame;
				walkCount = 0;
				rightLimit = startPosition.x;
				leftLimit = myView.LimitLeft + 100;
				armDir = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
			}
			else
			{
				taskOut();
			}
		}
		else
		{
			taskOut ();
		}
	}

	/// <summary>
	/// Stops the laser loop before dropping its reference, destroys each part's colour blend and
	/// clears the cached objects. base.Final is called last.
	/// </summary>
	public override void Final ()
	{

		laserSe.removeLoop();
		laserSe = null;

		bodySS.destroyColorBlend ();
		armFSS.destroyColorBlend ();
		armBSS.destroyColorBlend ();
		legFSS.destroyColorBlend ();
		legBSS.destroyColorBlend ();
		beamBase = null;
		bodySS = null;
		armFSS = null;
		armBSS = null;
		legFSS = null;
		legBSS = null;
		b2l = null;
		b2af = null;
		b2ab = null;
		af2b = null;
		ab2b = null;
		lf2b = null;
		lb2b = null;
		beamJoint = null;
		bombJoint = null;
		bulcanJoint1 = null;
		bulcanJoint2 = null;
		bulcanJoint3 = null;

		base.Final ();
	}

}
