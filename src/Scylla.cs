/*
 * A boss that owns five satellite bits, which it sends out one or two at a time against the
 * player. Scylla's groundInit creates the bits at named joints of its sprite. When changeFlag
 * fires, groundFirst gives every bit level-scaled hp, power and speed. It then loops through wait,
 * pre-attack and attack animations, each pass recounting parked bits and launching them
 * round-robin through bitGo. Each ScyllaBit runs its own steps on fz and reports back through
 * bitSetCallBack when it parks and bitOutCallBack when it fades out after losing its hp.
 */
using UnityEngine;
using L2MobTask;
using L2Flag;

public class Scylla : GroundCharacter {
	public int hardModeLevel;
	public L2FlagBoxParent[] changeFlag;

	public GameObject bitPrefab;
	public int baseBitPower = 8;
	public int hardestBitPower = -1;
	public float baseBitSpeed = 1.0f;
	public float hardestBitSpeed = -1.0f;
	public int baseBitHp = 10;
	public int hardestBitHp = -1;
	private SpriteStudioContainer mainSS;
	private int attackId;
	private int attackPreId;
	private int changeId;
	private int startId;
	private int waitId;
	private int deadId;
	private GameObject bitJoint1;
	private GameObject bitJoint2;
	private GameObject bitJoint3;
	private GameObject bitJoint4;
	private GameObject bitJoint5;
	private ScyllaBit[] bits;
	private int count;
	private int bitCount;
	private int nowBit;
	private bool hardMode;
	/// <summary>
	/// Runs when a bit finishes fading out. In hard mode, while the boss has not reached its death
	/// step, the bit is restarted at once instead of waiting for the next no-bits-parked recovery
	/// in groundFirst.
	/// </summary>
	public void bitOutCallBack(ScyllaBit bit) {
		if (hardMode) {
			if (fz < DeadSTANo) {
				bit.recoverBit();
				playSE(123, 0.8f, 0.9f);
				playSE(78, 1.0f, 1.0f);
			}
		}
	}

	public void bitSetCallBack() {
		bitCount++;
	}

	/// <summary>
	/// Counts bits whose fz is 2, meaning they have risen home and are waiting. groundFirst uses
	/// this fresh count before each launch, replacing whatever bitSetCallBack had added up.
	/// </summary>
	private int countParkedBits() {
		int n = 0;
		for (int i = 0; i < bits.Length; i++) {
			if (bits[i].canAttack()) n++;
		}
		return n;
	}

	/// <summary>
	/// Replays the wait animation and sets fz to 2, so the next parked-bit check happens when that
	/// animation ends.
	/// </summary>
	private void startWaiting() {
		mainSS.setAnime(waitId, 1, 0, Speed);
		count = 0; fz = 2;
	}

	/// <summary>
	/// Launches the first parked bit, searching from nowBit to the end and then wrapping from 0.
	/// nowBit then points one past the chosen bit, wrapping after index 4 to match the five bits.
	/// Example: nowBit 3, with bits 3 and 4 busy and bit 1 parked, launches bit 1 and sets nowBit
	/// to 2. If no bit is parked, nothing changes.
	/// </summary>
	private void bitGo() {
		int i;
		int dc = bits.Length;
		for (i = nowBit; i < dc; i++) {
			if (bits[i].canAttack()) {
				nowBit = i + 1;
				if (nowBit > 4) nowBit = 0;
				bitCount--;
				bits[i].bitGo();
				return;
			}
		}
		for (i = 0; i < nowBit; i++) {
			if (bits[i].canAttack()) {
				nowBit = i + 1;
				if (nowBit > 4) nowBit = 0;
				bitCount--;
				bits[i].bitGo();
				return;
			}
		}
	}
	public override bool groundFirst() {
		switch (fz) {
		// Runs once on death: fz is advanced first, so by the time the force-out bits fade and
		// call bitOutCallBack, fz is past DeadSTANo and none of them is revived.
		case DeadSTANo:
			fz++;
			taskDeadNoFlag();
			changeEnemyDamageColor();
			mainSS.setAnime(deadId, 1, 0, 1.0f);
			for (int i = 0; i < bits.Length; i++) bits[i].bitForceOut();
			playSE(137, 1.0f, 1.0f);
			return true;
		}
		if (fz > DeadSTANo) {
			return true;
		}
		if (locMode == 0) {
			if (locMode == 0) {
				switch (fz) {
				case 0:
					// Step 0 waits for the change flag, then arms all five bits with values scaled
					// by getLevelModValue between the base and hardest settings.
					if (sys.checkStartFlag(changeFlag)) {
						mainSS.setAnime(changeId, 1, 0, Speed);
						fz = 1;
						bitCount = 0;
						int power = getLevelModValue(baseBitPower, hardestBitPower);
						int hp = getLevelModValue(baseBitHp, hardestBitHp);
						float speed = getLevelModValue(baseBitSpeed, hardestBitSpeed);
						for (int i = 0; i < bits.Length; i++) {
							bits[i].startBit(hp, power, speed);
						}
						playSE(157, 1.0f, 1.4f);
						playSE(123, 0.8f, 0.9f);
						playSE(78, 1.0f, 1.0f);
					}
					break;
				// Step 1 waits for the change or attack animation to end before starting the wait
				// loop.
				case 1:
					if (mainSS.AnimeEndFlag) {
						startWaiting();
					}
					break;
				// Step 2 begins the pre-attack animation only if some bit is parked. Otherwise the
				// wait animation is replayed and the check repeats.
				case 2:
					if (mainSS.AnimeEndFlag) {
						bitCount = countParkedBits();
						if (bitCount > 0) {
							mainSS.setAnime(attackPreId, 1, 0, Speed);
							fz++;
						} else {
							startWaiting();
						}
					}
					break;
				case 3:
					if (mainSS.AnimeEndFlag) {
						int i;
						bitCount = countParkedBits();
						if (bitCount > 0) {
							// In hard mode, below half hp, two bits launch together. Example:
							// BaseHp 100 and nowHp 40 is under 50, so a second bitGo runs if the
							// count left after the first is still above zero.
							if (hardMode) {
								if (nowHp < (BaseHp * 0.5f)) {
									bitGo();
									if (bitCount > 0) bitGo();
								} else {
									bitGo();
								}
							} else {
								bitGo();
							}
							playSE(113, 0.7f, 1.4f);
							playSE(78, 1f, 1f);
							mainSS.setAnime(attackId, 1, 0, Speed);
							fz = 1;
						} else if (!hardMode) {
							for (i = 0; i < bits.Length; i++) bits[i].recoverBit();
							playSE(123, 0.8f, 0.9f);
							playSE(78, 1.0f, 1.0f);
							startWaiting();
						}
					}
					break;
				}
			}
		}
		return true;
	}

	public override bool groundBack() {
		// Once hp drops below 1, fz jumps to deadSta so the death handling in groundFirst can run.
		if (fz < deadSta) {
			if (nowHp < 1) fz = deadSta;
		}
		return true;
	}

	public override void groundInit() {
		width = 10; height = 10; gravity = 0.125f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1, 0, 0, 0);
		mainSS.setAnimeActive(false);
		deadId = mainSS.getAnimeIndexNo("dead");
		attackId = mainSS.getAnimeIndexNo("attack");
		attackPreId = mainSS.getAnimeIndexNo("attackPre");
		changeId = mainSS.getAnimeIndexNo("change");
		startId = mainSS.getAnimeIndexNo("start");
		waitId = mainSS.getAnimeIndexNo("wait");
		// Five bits are made, one per sprite joint. Each one's setHomePosition reads that bit's
		// mainSS, so it is called after initTask.
		bits = new ScyllaBit[5];
		bitJoint1 = mainSS.getPartsJointObject("joint1");
		bits[0] = Instantiate(bitPrefab, bitJoint1.transform.position, Quaternion.identity).GetComponent<ScyllaBit>();
		bits[0].initTask();
		bits[0].setHomePosition(this, bitJoint1, 0);
		bitJoint2 = mainSS.getPartsJointObject("joint2");
		bits[1] = Instantiate(bitPrefab, bitJoint2.transform.position, Quaternion.identity).GetComponent<ScyllaBit>();
		bits[1].initTask();
		bits[1].setHomePosition(this, bitJoint2, 1);
		bitJoint3 = mainSS.getPartsJointObject("joint3");
		bits[2] = Instantiate(bitPrefab, bitJoint3.transform.position, Quaternion.identity).GetComponent<ScyllaBit>();
		bits[2].initTask();
		bits[2].setHomePosition(this, bitJoint3, 2);
		bitJoint4 = mainSS.getPartsJointObject("joint4");
		bits[3] = Instantiate(bitPrefab, bitJoint4.transform.position, Quaternion.identity).GetComponent<ScyllaBit>();
		bits[3].initTask();
		bits[3].setHomePosition(this, bitJoint4, 3);
		bitJoint5 = mainSS.getPartsJointObject("joint5");
		bits[4] = Instantiate(bitPrefab, bitJoint5.transform.position, Quaternion.identity).GetComponent<ScyllaBit>();
		bits[4].initTask();
		bits[4].setHomePosition(this, bitJoint5, 4);
		// An hp of 1 keeps resetActionCharacter from sending the boss out on its first reset.
		nowHp = 1;
	}

	/// <summary>
	/// A total reset restores hp to 1. The boss only restarts at step 0 if it still has hp and
	/// resetParameter succeeds; otherwise the task leaves with taskOut.
	/// </summary>
	public override void resetActionCharacter(bool total_reset) {
		if (total_reset) nowHp = 1;
		if (nowHp > 0) {
			if (resetParameter()) {
				fz = 0;
				groundReset();
				hSpeed = vSpeed = 0;
				mainSS.setColor(1, 0, 0, 0);
				mainSS.setAnimeActive(true);
				mainSS.setAnime(startId, 0, 0, Speed);
				mainSS.forceUpdate();
				mainSS.resetForceUpdateFlag();
				// Hard mode is chosen once per reset by comparing the game level with
				// hardModeLevel.
				hardMode = (nowGameLevel >= hardModeLevel);
				nowBit = 0;
				bitCount = 0;
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}

	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}

/// <summary>
/// One satellite of Scylla. It rises to its joint, parks, is launched, slows down, and then homes
/// in, aims at the player or runs sideways. After a pause it returns, and when its hp is lost it
/// fades out.
/// </summary>
public class ScyllaBit : GroundCharacter {
	private SpriteStudioContainer mainSS;
	private Scylla parent;
	private GameObject homePosition;
	private int deadId;
	private int waitId;
	private int count;
	private float homingSpd;
	private float backSpd;
	private float homingRad;
	private float nowSpd;
	private float waitZOffset;
	private int attackPower;
	private float speedSet;
	private int hpSet;
	/// <summary>
	/// Keeps the owner and joint and chooses the bit's own idle animation and depth offset. Indices
	/// 0 to 4 give offsets −0.1, −0.3, −0.5, −0.3 and −0.1, so the middle bit sits deepest. Any
	/// index above 3 uses the fifth animation.
	/// </summary>
	public void setHomePosition(Scylla sc, GameObject home, int bitno) {
		parent = sc; homePosition = home;
		switch(bitno) {
		case 0:
			waitId = mainSS.getAnimeIndexNo("bit1"); waitZOffset = -0.1f;
			break;
		case 1:
			waitId = mainSS.getAnimeIndexNo("bit2"); waitZOffset = -0.3f;
			break;
		case 2:
			waitId = mainSS.getAnimeIndexNo("bit3"); waitZOffset = -0.5f;
			break;
		case 3:
			waitId = mainSS.getAnimeIndexNo("bit4"); waitZOffset = -0.3f;
			break;
		default:
			waitId = mainSS.getAnimeIndexNo("bit5"); waitZOffset = -0.1f;
			break;
		}
	}

	/// <summary>
	/// Stores the level-scaled stats so that startBitEfx can reapply them on each later restart.
	/// </summary>
	public void startBit(int hp, int pow, float spd) {
		resetParameter();
		startPosition = actionPosition = homePosition.transform.position;
		attackPower = pow;
		speedSet = spd;
		hpSet = hp;
		homingSpd = Speed * 0.5f;
		backSpd = Speed * 1.5f;
		startBitEfx();
	}

	/// <summary>
	/// Restarts the bit 40 units below its home point with an upward start speed and sets fz to 1
	/// to rise.
	/// </summary>
	private void startBitEfx() {
		bodyAttackPower = weaponAttackPower = attackPower;
		Speed = speedSet;
		nowHp = maxHp = BaseHp = hpSet;
		mainSS.setColor(1, 0, 0, 0);
		mainSS.setAnimeActive(true);
		mainSS.setAnime(waitId, 0, 0, 1.0f);
		actionPosition.x = startPosition.x;
		actionPosition.z = startPosition.z;
		actionPosition.y = startPosition.y - 40;
		zDrawOffset = waitZOffset;
		vSpeed = 1.25f;
		fz = 1;
	}

	public void recoverBit() {
		if (nowHp <= 0) {
			resetParameter();
			startPosition = actionPosition = homePosition.transform.position;
			startBitEfx();
		}
	}

	/// <summary>
	/// The boss launches only bits for which this returns true.
	/// </summary>
	public bool canAttack() {
		return (fz == 2);
	}

	public void bitGo() {
		if (fz != 2) return;
		fz = 3;
		vSpeed = 1.5f;
		hSpeed = 1.3f;
		// The draw offset is set to the gap between this bit's z and the scroll system's front z.
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
	}

	/// <summary>
	/// Skips bits already at 0 and jumps straight to the fade step with hp 0.
	/// </summary>
	public void bitForceOut() {
		if (fz < DeadSTANo && fz != 0) {
			fz = 0x401;
			hSpeed = vSpeed = 0;
			nowHp = 0;
		}
	}

	public override bool groundFirst() {
		switch(fz) {
		case 0:
			break;
		// Once the bit passes its home height it snaps there, parks and tells the boss.
		case 1:
			if (actionPosition.y > startPosition.y) {
				actionPosition.y = startPosition.y;
				vSpeed = 0;
				fz = 2;
				parent.bitSetCallBack();
			}
			break;
		case 2:
			break;
		// A launched bit slows each frame: vSpeed stops after about 21 frames (1.5 / 0.0725) and
		// hSpeed after 52 (1.3 / 0.025). Every 11th frame the animation index steps down. Only
		// after it reaches 0 and both speeds are zero does fz become 4.
		case 3:
			vSpeed -= 0.0725f;
			if (vSpeed < 0) vSpeed = 0;
			hSpeed -= 0.025f;
			if (hSpeed < 0) hSpeed = 0;
			int animeIndex = mainSS.CurrentAnimeIndex;
			if (animeIndex <= 0) {
				if (hSpeed == 0 && vSpeed == 0) {
					fz = 4;
					count = 0;
					vSpeed = hSpeed = 0;
				}
			} else {
				count++;
				if (count > 10) {
					count = 0;
					animeIndex--;
					mainSS.setAnime(animeIndex, 0, 0, 1.0f);
				}
			}
			break;
		// Chooses a flight: of random values 0–9, three go to homing (5), four aim straight at a
		// point 10 above the player (6), and the rest, through default, fly sideways (7).
		case 4:
			switch(getRandom(10)) {
			case 0: case 2: case 5:
				fz = 5;
				homingRad = nowSpd = 0;
				hSpeed = nowSpd * Mathf.Cos(homingRad);
				vSpeed = nowSpd * Mathf.Sin(homingRad);
				break;
			case 1: case 6: case 8: case 9:
				fz = 6;
				Vector3 vec6 = ((Component)sys.getPlayer()).gameObject.transform.position;
				vec6.y += 10;
				float f1 = Mathf.Atan2(vec6.y - actionPosition.y, vec6.x - actionPosition.x);
				hSpeed = Speed * Mathf.Cos(f1);
				vSpeed = Speed * Mathf.Sin(f1);
				break;
			default:
				fz = 7;
				hSpeed = Speed;
				break;
			}
			break;
		// Homing speeds up by 0.015 each frame to at most homingSpd and turns at most 0.015 rad
		// per frame toward the player.
		case 5:
			nowSpd += 0.015f;
			if (nowSpd > homingSpd) nowSpd = homingSpd;
			Vector3 vec5 = ((Component)sys.getPlayer()).gameObject.transform.position;
			vec5.y += 10;
			float ft = Mathf.Atan2(vec5.y - actionPosition.y, vec5.x - actionPosition.x);
			float df = ft - homingRad;
			// The angle gap is wrapped to ±π so that it turns the short way. Example: target 3.0
			// and heading −3.0 give a gap of 6.0, which becomes about −0.28, so the bit turns
			// negative across π.
			df = (df < -Mathf.PI) ? df + (Mathf.PI * 2) : (df > Mathf.PI) ? df - (Mathf.PI * 2) : df;
			if (df > 0.015f) {
				homingRad += 0.015f;
			} else if (df < -0.015f) {
				homingRad -= 0.015f;
			} else {
				homingRad = ft;
			}
			hSpeed = nowSpd * Mathf.Cos(homingRad);
			vSpeed = nowSpd * Mathf.Sin(homingRad);
			count++;
			// Every fourth frame the animation index moves one step toward 4 when going left and
			// toward 0 otherwise, clamped to 0–4.
			if (count > 3) {
				int aid = mainSS.CurrentAnimeIndex;
				count = 0;
				if (hSpeed < 0) {
					aid = (aid < 4) ? aid + 1 : 4;
					mainSS.setAnime(aid, 0, 0, 1);
				} else {
					aid = (aid > 0) ? aid - 1 : 0;
					mainSS.setAnime(aid, 0, 0, 1);
				}
			}
			break;
		// When limitFlg turns nonzero the bit hides, stops and waits in step 9.
		case 6:
			if (limitFlg != 0) {
				mainSS.setAnimeActive(false);
				fz = 9;
				count = 0;
				hSpeed = vSpeed = 0;
			}
			break;
		// Runs sideways until it is within 60 of the view's right limit, then aims at the player
		// at backSpd.
		case 7:
			if (actionPosition.x > (myView.LimitRight - 60)) {
				Vector3 vec7 = ((Component)sys.getPlayer()).gameObject.transform.position;
				vec7.y += 10;
				float f4 = Mathf.Atan2(vec7.y - actionPosition.y, vec7.x - actionPosition.x);
				hSpeed = backSpd * Mathf.Cos(f4);
				vSpeed = backSpd * Mathf.Sin(f4);
				fz = 8;
				count = 0;
			}
			break;
		case 8:
			if (limitFlg != 0) {
				mainSS.setAnimeActive(false);
				fz = 9;
				count = 0;
				hSpeed = vSpeed = 0;
			} else {
				count++;
				if (count > 3) {
					int aid = mainSS.CurrentAnimeIndex;
					count = 0;
					if (hSpeed < 0) {
						aid = (aid < 4) ? aid + 1 : 4;
						mainSS.setAnime(aid, 0, 0, 1);
					} else {
						aid = (aid > 0) ? aid - 1 : 0;
						mainSS.setAnime(aid, 0, 0, 1);
					}
				}
			}
			break;
		// After 181 frames of hiding, the bit restarts from below its home.
		case 9:
			count++;
			if (count > 180) {
				count = 0;
				startBitEfx();
			}
			break;
		case 0x400:
			vSpeed = hSpeed = 0;
			changeEnemyDamageColor();
			mainSS.setAnime(deadId, 1, 0, 1.0f);
			fz++;
			break;
		// Fades alpha by 0.016 per frame, so about 63 frames from full. Below zero, fz goes to 0
		// and the bit hides and calls the boss.
		case 0x401:
			recoverEnemyDamageColor();
			float ff = mainSS.alpha;
			ff -= 0.016f;
			if (ff < 0) {
				fz = 0;
				mainSS.setAnimeActive(false);
				parent.bitOutCallBack(this);
			} else {
				mainSS.setColor(ff, mainSS.red, mainSS.green, mainSS.blue);
			}
			break;
		case 0x402:
			taskDead();
			fz++;
			break;
		}
		return true;
	}

	public override bool groundBack() {
		// Bits at 0 are left alone, so a faded bit whose hp is 0 is not pushed into the death path
		// again.
		if (fz < deadSta && fz != 0) {
			if (nowHp < 1) fz = deadSta;
		}
		return true;
	}

	public override void groundInit() {
		width = 10; height = 10; gravity = 0.125f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1, 0, 0, 0);
		mainSS.setAnimeActive(false);
		deadId = mainSS.getAnimeIndexNo("dead");
		locMode = preLocMode = LocationMode.NONE;
		nowHp = 1;
	}

	public void bitOut() {
		mainSS.setAnimeActive(false);
		taskOut();
	}

	/// <summary>
	/// Only hides the sprite; fz and stats are kept until startBit or recoverBit runs.
	/// </summary>
	public override void resetActionCharacter(bool total_reset) {
		mainSS.setAnimeActive(false);
	}

	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
