/*
 * Drives an enemy that drops in from above the view, fires bullet volleys from six joints of its
 * sprite animation, and moves between the center and two parking positions, leftPosX and
 * rightPosX. groundInit caches animation indices and joints and measures the arena by raycasting
 * from the camera center. resetActionCharacter must run after it: it captures the floor height,
 * lifts the enemy above the view and derives moveFrame, gravity and topPosY from animation
 * lengths. groundFirst is a per-frame state machine keyed on fz, with stance and nextStance
 * choosing animations, bullet angles and travel direction, and startMove and shotDugger as
 * helpers.
 */
using L2Base;
using L2Flag;
using L2MobTask;
using UnityEngine;

public class NineTail : GroundCharacter
{
	public GameObject weaponPrefab;

	/// <summary>
	/// resetParameter turns on the close-range attack in state 3 once the game level reaches this
	/// value.
	/// </summary>
	public int hardModeDifficulty;

	private SpriteStudioContainer mainSS;

	private int attackBLId;

	private int attackBRId;

	private int attackFId;

	private int attackFPreId;

	private int attackFwaitId;

	private int attackFendId;

	private int attackFLId;

	private int attackFRId;

	private int deadFId;

	private int deadLId;

	private int deadRId;

	private int turnId;

	private int turnHalfId;

	private int turnEndId;

	private int waitId;

	private float weaponSpd;

	/// <summary>
	/// 0 while in the center, 1 once parked at rightPosX, 2 once parked at leftPosX; it also picks
	/// animation offsets and bullet angles.
	/// </summary>
	private byte stance;

	/// <summary>
	/// Side the next trip heads for: 1 means positive hSpeed toward rightPosX, 2 means negative
	/// hSpeed toward leftPosX.
	/// </summary>
	private byte nextStance;

	private float leftPosX;

	private float rightPosX;

	/// <summary>
	/// Gap between the two parking positions; half of it is covered in moveFrame frames, e.g. hDist
	/// 200 and moveFrame 20 give hSpeed 5.
	/// </summary>
	private float hDist;

	private float centerPosX;

	private float floorPosY;

	private float topPosY;

	private int count;

	private int moveFrame;

	private bool hardmode;

	private GameObject[] weaponJoint;

	public int baseWeaponPower = 4;

	public int hardestWeaponPower = -1;

	public float baseWeaponSpeed = 3f;

	public float hardestWeaponSpeed = -1f;

	/// <summary>
	/// Runs when a closing animation ends in state 5. From the center it plays the landing turn
	/// toward nextStance, commits stance to nextStance and enters state 1. From a parking position
	/// it jumps with vSpeed 3 back toward the center at half-distance speed, flips nextStance to
	/// the opposite side for the following trip, and enters state 2.
	/// </summary>
	private void startMove()
	{
		switch (stance)
		{
		case 0:
			switch (nextStance)
			{
			case 1:
				mainSS.setAnime(turnEndId, 1, 0, Speed);
				// hSpeed is set only when it is zero, so drift left over from the center phase
				// keeps its value.
				if (hSpeed == 0f)
				{
					hSpeed = hDist * 0.5f / (float)moveFrame;
				}
				break;
			case 2:
				mainSS.setAnime(turnEndId + 1, 1, 0, Speed);
				if (hSpeed == 0f)
				{
					hSpeed = (0f - hDist) * 0.5f / (float)moveFrame;
				}
				break;
			}
			stance = nextStance;
			fz = 1;
			break;
		case 1:
			mainSS.setAnime(turnHalfId, 1, 0, Speed);
			fz = 2;
			vSpeed = 3f;
			hSpeed = (0f - hDist) * 0.5f / (float)moveFrame;
			nextStance = 2;
			playSE(160, 1f, 0.8f);
			break;
		default:
			mainSS.setAnime(turnHalfId + 1, 1, 0, Speed);
			fz = 2;
			vSpeed = 3f;
			hSpeed = hDist * 0.5f / (float)moveFrame;
			nextStance = 1;
			playSE(160, 1f, 0.8f);
			break;
		}
	}

	/// <summary>
	/// Spawns one bullet per joint, turning degree angles into radians with the pi/180 factor. In
	/// the center all six joints fire: joints 0-2 at -107, -137 and -167, and joints 3-5 at -23,
	/// -53 and -83. At stance 1 joints 0-2 fire at 172, 149 and 126; at stance 2 at 8, 31 and 54.
	/// </summary>
	private void shotDugger()
	{
		StraitEnemyBullet straitEnemyBullet;
		float num = 0f;
		int i;
		switch (stance)
		{
		case 0:
			for (i = 0; i < 3; i++)
			{
				straitEnemyBullet = Object.Instantiate(weaponPrefab, weaponJoint[i].transform.position, Quaternion.identity).GetComponent<StraitEnemyBullet>();
				straitEnemyBullet.initTask();
				num = -107 - i * 30;
				straitEnemyBullet.setBulletParameter(weaponAttackPower, weaponSpd, 1f, num * 0.017453292f, "weapon");
			}
			// weaponJoint.Length is six as set by groundInit, so this loop covers joints 3 to 5.
			for (i = 3; i < weaponJoint.Length; i++)
			{
				straitEnemyBullet = Object.Instantiate(weaponPrefab, weaponJoint[i].transform.position, Quaternion.identity).GetComponent<StraitEnemyBullet>();
				straitEnemyBullet.initTask();
				num = -23 - (i - 3) * 30;
				straitEnemyBullet.setBulletParameter(weaponAttackPower, weaponSpd, 1f, num * 0.017453292f, "weapon");
			}
			break;
		case 1:
			for (i = 0; i < 3; i++)
			{
				straitEnemyBullet = Object.Instantiate(weaponPrefab, weaponJoint[i].transform.position, Quaternion.identity).GetComponent<StraitEnemyBullet>();
				straitEnemyBullet.initTask();
				num = 172 - i * 23;
				straitEnemyBullet.setBulletParameter(weaponAttackPower, weaponSpd, 1f, num * 0.017453292f, "weapon");
			}
			break;
		default:
			for (i = 0; i < 3; i++)
			{
				straitEnemyBullet = Object.Instantiate(weaponPrefab, weaponJoint[i].transform.position, Quaternion.identity).GetComponent<StraitEnemyBullet>();
				straitEnemyBullet.initTask();
				num = 8 + i * 23;
				straitEnemyBullet.setBulletParameter(weaponAttackPower, weaponSpd, 1f, num * 0.017453292f, "weapon");
			}
			break;
		}
		playSE(73, 1f, 1.2f);
		playSE(157, 0.8f, 1.2f);
	}

	/// <summary>
	/// Always returns true. The usual cycle is 0 opening fall, 6 wind-up, 7 firing, 5 closing
	/// animation then startMove, 1 travel to a side, 3 choose an attack, 4 close attack, and 2 jump
	/// back to the center; 1024 and 1025 play the death sequence.
	/// </summary>
	public override bool groundFirst()
	{
		switch (fz)
		{
		case 0:
			vSpeed -= gravity;
			if (vSpeed < -8f)
			{
				vSpeed = -8f;
			}
			// Once the fall passes topPosY, the first center attack starts while the enemy drifts
			// toward nextStance.
			if (actionPosition.y < topPosY)
			{
				switch (nextStance)
				{
				case 1:
					hSpeed = hDist * 0.5f / (float)moveFrame;
                    break;
				case 2:
					hSpeed = (0f - hDist) * 0.5f / (float)moveFrame;
                    break;
                }
				mainSS.setAnime(attackFPreId, 1, 0, Speed);
				fz = 6;
			}
			break;
		case 1:
			switch (stance)
			{
			case 1:
				if (mainSS.AnimeEndFlag)
				{
					mainSS.setAnime(waitId, 0, 0, Speed);
				}
				// Below floorPosY it snaps to the floor and zeroes vSpeed, which is what the side
				// check below waits for.
				if (actionPosition.y < floorPosY)
				{
					actionPosition.y = floorPosY;
					vSpeed = 0f;
				}
				else
				{
					vSpeed -= gravity;
					if (vSpeed < -8f)
					{
						vSpeed = -8f;
					}
				}
				// Horizontal travel stops only after landing; while still airborne, x is held at
				// the side limit until vSpeed reaches 0.
				if (actionPosition.x > rightPosX)
				{
					actionPosition.x = rightPosX;
					if (vSpeed == 0f)
					{
						actionPosition.y = floorPosY;
						hSpeed = 0f;
						fz = 3;
						count = 0;
					}
				}
				break;
			case 2:
				if (mainSS.AnimeEndFlag)
				{
					mainSS.setAnime(waitId + 1, 0, 0, Speed);
				}
				if (actionPosition.y < floorPosY)
				{
					actionPosition.y = floorPosY;
					vSpeed = 0f;
				}
				else
				{
					vSpeed -= gravity;
					if (vSpeed < -8f)
					{
						vSpeed = -8f;
					}
				}
				if (actionPosition.x < leftPosX)
				{
					actionPosition.x = leftPosX;
					if (vSpeed == 0f)
					{
						actionPosition.y = floorPosY;
						hSpeed = 0f;
						fz = 3;
						count = 0;
					}
				}
				break;
			}
			break;
		// Rising back to the center, vSpeed decays by gravity but is clamped at 0, so the enemy
		// ends up hovering. When the turn animation ends it becomes centered and starts the
		// wind-up; both branches pick the same animation.
		case 2:
			if (mainSS.AnimeEndFlag)
			{
				stance = 0;
				fz = 6;
				switch (nextStance)
				{
				case 1:
					mainSS.setAnime(attackFPreId, 1, 0, Speed);
					break;
				case 2:
					mainSS.setAnime(attackFPreId, 1, 0, Speed);
					break;
				}
			}
			vSpeed -= gravity;
			if (vSpeed < 0f)
			{
				vSpeed = 0f;
			}
			break;
		case 3:
		{
			// Horizontal gap from the enemy to the player. At stance 1 in hard mode the close
			// attack (state 4) is used unless the gap is below -52, e.g. -60 falls back to the
			// volley in state 6. Stance 2 mirrors this at +52.
			float num = pl.getPlayerPositon().x - actionPosition.x;
			switch (stance)
			{
			case 1:
				if (hardmode && !(num < -52f))
				{
					fz = 4;
					mainSS.setAnime(attackBLId + 1, 1, 0, Speed);
				}
				else
				{
					fz = 6;
					mainSS.setAnime(attackFLId + 2, 1, 0, Speed);
				}
				break;
			case 2:
				if (hardmode && !(num > 52f))
				{
					fz = 4;
					mainSS.setAnime(attackBRId + 1, 1, 0, Speed);
				}
				else
				{
					fz = 6;
					mainSS.setAnime(attackFRId + 2, 1, 0, Speed);
				}
				break;
			}
			break;
		}
		case 4:
			if (mainSS.AnimeEndFlag)
			{
				switch (stance)
				{
				case 1:
					mainSS.setAnime(attackBLId, 1, 0, Speed);
					break;
				case 2:
					mainSS.setAnime(attackBRId, 1, 0, Speed);
					break;
				}
				fz = 5;
			}
			break;
		case 5:
			// Only a centered enemy falls during the closing animation; at a side it stays where
			// it is.
			if (stance == 0)
			{
				vSpeed -= gravity;
				if (vSpeed < -8f)
				{
					vSpeed = -8f;
				}
			}
			if (mainSS.AnimeEndFlag)
			{
				startMove();
			}
			break;
		case 6:
			// While centered, any descent is stopped because vSpeed never goes below 0. x is
			// clamped at centerPosX from the side of travel, so drift from a jump ends exactly in
			// the middle.
			if (stance == 0)
			{
				vSpeed -= gravity;
				if (vSpeed < 0f)
				{
					vSpeed = 0f;
				}
				switch (nextStance)
				{
				case 1:
					if (actionPosition.x > centerPosX)
					{
						actionPosition.x = centerPosX;
					}
					break;
				case 2:
					if (actionPosition.x < centerPosX)
					{
						actionPosition.x = centerPosX;
					}
					break;
				}
			}
			if (mainSS.AnimeEndFlag)
			{
				switch (stance)
				{
				case 0:
					mainSS.setAnime(attackFId, 1, 0, Speed);
					break;
				case 1:
					mainSS.setAnime(attackFLId, 1, 0, Speed);
					break;
				default:
					mainSS.setAnime(attackFRId, 1, 0, Speed);
					break;
				}
				// Bullets spawn on the same frame the firing animation starts.
				shotDugger();
				fz = 7;
			}
			break;
		case 7:
			if (stance == 0)
			{
				vSpeed -= gravity;
				if (vSpeed < 0f)
				{
					vSpeed = 0f;
				}
				switch (nextStance)
				{
				case 1:
					if (actionPosition.x > centerPosX)
					{
						actionPosition.x = centerPosX;
					}
					break;
				case 2:
					if (actionPosition.x < centerPosX)
					{
						actionPosition.x = centerPosX;
					}
					break;
				}
			}
			if (mainSS.AnimeEndFlag)
			{
				switch (stance)
				{
				case 0:
					mainSS.setAnime(attackFendId, 1, 0, Speed);
					break;
				case 1:
					mainSS.setAnime(attackFLId + 1, 1, 0, Speed);
					break;
				default:
					mainSS.setAnime(attackFRId + 1, 1, 0, Speed);
					break;
				}
				fz = 5;
			}
			break;
		// Death entry: plays a completion animation matching the current stance, applies the
		// damage tint, stops all motion and advances one state.
		case 1024:
			switch (stance)
			{
			case 0:
				mainSS.setCompletionAnime(deadFId, 0, 15, 1f);
				break;
			case 1:
				mainSS.setCompletionAnime(deadLId, 0, 15, 1f);
				break;
			default:
				mainSS.setCompletionAnime(deadRId, 0, 15, 1f);
				break;
			}
			changeEnemyDamageColor();
			hSpeed = 0f;
			vSpeed = 0f;
			fz++;
			break;
		case 1025:
			// After the completion ends it sets the final death animation, ends the task through
			// taskDeadNoFlag and moves past every handled state.
			if (mainSS.AnimeEndFlag)
			{
				switch (stance)
				{
				case 0:
					mainSS.setAnime(deadFId, 1);
					break;
				case 1:
					mainSS.setAnime(deadLId, 1);
					break;
				default:
					mainSS.setAnime(deadRId, 1);
					break;
				}
				taskDeadNoFlag();
				fz++;
			}
			break;
		}
		return true;
	}

	public override bool groundBack()
	{
		// Enters deadSta once hit points fall below 1, unless fz is already at or past it.
		if (fz < deadSta && nowHp < 1)
		{
			fz = deadSta;
		}
		return true;
	}

	/// <summary>
	/// One-time setup with an 80 by 20 hit box. The +1 and +2 offsets used elsewhere select
	/// animations relative to the indices cached here.
	/// </summary>
	public override void groundInit()
	{
		width = 80f;
		height = 20f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive(false);
		attackBLId = mainSS.getAnimeIndexNo("attackBL");
		attackBRId = mainSS.getAnimeIndexNo("attackBR");
		attackFId = mainSS.getAnimeIndexNo("attackF");
		attackFPreId = mainSS.getAnimeIndexNo("attackFpre");
		attackFwaitId = mainSS.getAnimeIndexNo("attackFwait");
		attackFendId = mainSS.getAnimeIndexNo("attackFend");
		attackFLId = mainSS.getAnimeIndexNo("attackFL");
		attackFRId = mainSS.getAnimeIndexNo("attackFR");
		deadFId = mainSS.getAnimeIndexNo("deadF");
		deadLId = mainSS.getAnimeIndexNo("deadL");
		deadRId = mainSS.getAnimeIndexNo("deadR");
		turnId = mainSS.getAnimeIndexNo("turnL");
		turnHalfId = mainSS.getAnimeIndexNo("turnHalfL");
		turnEndId = mainSS.getAnimeIndexNo("turnEndL");
		waitId = mainSS.getAnimeIndexNo("waitL");
		weaponJoint = new GameObject[6];
		weaponJoint[0] = mainSS.getPartsJointObject("joint_w1");
		weaponJoint[1] = mainSS.getPartsJointObject("joint_w2");
		weaponJoint[2] = mainSS.getPartsJointObject("joint_w3");
		weaponJoint[3] = mainSS.getPartsJointObject("joint_w4");
		weaponJoint[4] = mainSS.getPartsJointObject("joint_w5");
		weaponJoint[5] = mainSS.getPartsJointObject("joint_w6");
		pl = sys.getPlayer();
		Vector3 pos = new Vector3(myView.CameraX, myView.CameraY, actionPosition.z);
		RaycastHit hitInfo;
		// Each parking position is inset by half the width from what a ray hits within 400 units,
		// or else from the view limit; e.g. a hit at x 100 gives leftPosX 140.
		if (L2Math.MyRayCast(ref pos, 3, out hitInfo, 400f))
		{
			leftPosX = hitInfo.point.x + width * 0.5f;
		}
		else
		{
			leftPosX = myView.LimitLeft + width * 0.5f;
		}
		if (L2Math.MyRayCast(ref pos, 1, out hitInfo, 400f))
		{
			rightPosX = hitInfo.point.x - width * 0.5f;
		}
		else
		{
			rightPosX = myView.LimitRight - width * 0.5f;
		}
		// With leftPosX 140 and rightPosX 340, hDist is 200 and centerPosX is 240.
		hDist = rightPosX - leftPosX;
		centerPosX = leftPosX + hDist * 0.5f;
        renderCheckSkip = true;
        nowHp = 1;
	}

	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			weaponAttackPower = getLevelModValue(baseWeaponPower, hardestWeaponPower);
			weaponSpd = getLevelModValue(baseWeaponSpeed, hardestWeaponSpeed);
			// Hard mode depends only on the game level compared with hardModeDifficulty.
			hardmode = sys.getGameLevel() >= hardModeDifficulty;
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		// A full reset restores 1 hit point; otherwise a dead instance, or one whose
		// resetParameter fails, is removed with taskOut.
		if (total_reset)
		{
			nowHp = 1;
		}
		if (nowHp <= 0)
		{
			taskOut();
			return;
		}
		if (!resetParameter())
		{
			taskOut();
			return;
		}
		groundReset();
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive(true);
		mainSS.setAnime(attackFendId, 1, 0, Speed);
		stance = 0;
		nextStance = 2;
		// The floor height has to be read from the placed position before y is moved 10 units
		// above the view top for the opening fall.
		floorPosY = actionPosition.y;
		actionPosition.y = myView.LimitTop + 10f;
		locMode = MoveCharacterBase.LocationMode.FLY;
		fz = 0;
		count = 0;
		vSpeed = -8f;
		// moveFrame is the turn plus wind-up animation length scaled by Speed. gravity is set so
		// that a jump at vSpeed 3 stops after moveFrame frames, and topPosY adds up that jump's
		// per-frame rise: with moveFrame 20, gravity is 0.15 and topPosY is floorPosY + 60 - 28.5
		// = floorPosY + 31.5.
		moveFrame = mainSS.getFrameCountInAnimation(turnHalfId) + mainSS.getFrameCountInAnimation(attackFPreId);
		moveFrame = Mathf.RoundToInt((float)moveFrame / Speed);
		gravity = 3f / (float)moveFrame;
		float num = 3f;
		float num2 = moveFrame;
		topPosY = floorPosY + num2 * num - 0.5f * gravity * num2 * (num2 - 1f);
		// The draw offset moves rendering to the scroll system's front z position.
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
	}

	public override void Final()
	{
		// References are released before base.Final runs.
		mainSS.destroyColorBlend();
		mainSS = null;
		for (int i = 0; i < weaponJoint.Length; i++)
		{
			weaponJoint[i] = null;
		}
		weaponJoint = null;
		base.Final();
	}
}
