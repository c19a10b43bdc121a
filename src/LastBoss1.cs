/*
 * Coordinates a multi-part boss stage. It gathers floor, tentacle floor, head, hand and sword
 * components from its children, then starts and finishes them together. It reports the head's hit
 * points as its own, and it hands out six horizontal slots across the view so parts can claim
 * distinct x positions. setStageController must come before startBossStage and fightBoss1.
 * finishBossStage sets DeadSTANo, and the next groundFirst then raises the effect flags and ends
 * the task.
 */
using UnityEngine;

using MCB = L2MobTask.MoveCharacterBase;
using SC = L2MobTask.SpriteStudioContainer;

public class LastBoss1 : L2MobTask.GroundCharacter
{
	public L2Flag.L2FlagBoxEnd[] effectFlags;

	private LastBossStageController stCon;
	private LastBoss1Floor[] boss1floors;
	private LastBoss1TentacleFloor[] boss1Tentacles;
	private Boss1Head head;
	private Boss1Hand hand;
	private Boss1Sword sword;

	private float[] xPositions;
	private bool[] slotUsableFlag;

	private The9ThChild parent;
	private bool hardMode;

	public LastBoss1 ()
	{
	}

	public override void groundInit ()
	{
		width = 10;
		height = 10;
		gravity = 0;

		// The floor arrays may be empty, but head, hand and sword are dereferenced later without
		// checks.
		boss1floors = gameObject.GetComponentsInChildren<LastBoss1Floor> ();
		boss1Tentacles = gameObject.GetComponentsInChildren<LastBoss1TentacleFloor> ();
		head = gameObject.GetComponentInChildren<Boss1Head> ();
		hand = gameObject.GetComponentInChildren<Boss1Hand> ();
		sword = gameObject.GetComponentInChildren<Boss1Sword> ();

		locMode = preLocMode = LocationMode.FLY;

		xPositions = new float[6];
		slotUsableFlag = new bool[6];
		for (int i = 0; i < 6; ++i) {
			xPositions [i] = 0;
			slotUsableFlag [i] = true;
		}
	}

	protected override void recoverEnemyDamageColor ()
	{
	}

	protected override void changeEnemyDamageColor ()
	{
	}

	protected override void changeEnemyNoDamageColor ()
	{
	}

	protected override void enemyDownColorChange ()
	{
	}

	/// <summary>
	/// Frees a slot taken by getNextPosX; id must be between 0 and 5.
	/// </summary>
	public void releaseXSlot (int id)
	{
		slotUsableFlag [id] = true;
	}

	/// <summary>
	/// Starts at a random slot and scans upward, then wraps from 0, claiming the first free slot.
	/// Example: with start 4 and slots 4 and 5 taken, slot 0 is returned. When all six are taken it
	/// returns -1 and newX 0.
	/// </summary>
	public int getNextPosX (out float newX)
	{
		int start = getRandom (6);
		int i = start;
		for (; i < 6; ++i) {
			if (slotUsableFlag [i]) {
				slotUsableFlag [i] = false;
				newX = xPositions [i];
				return i;
			}
		}
		i = 0;
		for (; i < start; ++i) {
			if (slotUsableFlag [i]) {
				slotUsableFlag [i] = false;
				newX = xPositions [i];
				return i;
			}
		}
		newX = 0;
		return -1;
	}

	public void setStageController (LastBossStageController con, The9ThChild p)
	{
		parent = p;
		stCon = con;
	}

	public void startBossStage ()
	{
		int i = 0;
		// Six evenly spaced positions, 80 px inside each edge and a fifth of the span apart.
		// Example: limits -320 and 320 give -240, -144, -48, 48, 144, 240.
		float left = myView.LimitLeft + 80;
		float right = myView.LimitRight - 80;
		float oneTerm = (right - left) * 0.2f;
		xPositions [0] = left;
		xPositions [1] = left + oneTerm;
		xPositions [2] = left + oneTerm + oneTerm;
		xPositions [3] = left + oneTerm + oneTerm + oneTerm;
		xPositions [4] = left + oneTerm + oneTerm + oneTerm + oneTerm;
		xPositions [5] = left + oneTerm + oneTerm + oneTerm + oneTerm + oneTerm;

		for (i = 0; i < boss1floors.Length; ++i) {
			boss1floors [i].startBoss1 ();
		}

		for (i = 0; i < boss1Tentacles.Length; ++i) {
			boss1Tentacles [i].setStageController (stCon, this);
			boss1Tentacles [i].floorOff ();
			boss1Tentacles [i].startTentackFloor (1);
		}

		head.setParent (this);
		hand.setParent (this);
		sword.setParent (this);
	}

	public void fightBoss1 ()
	{
		hardMode = parent.isHardMode ();

		hand.startHand ();
		sword.startSword ();
		head.startHead ();
	}

	public void finishBossStage ()
	{
		int i = 0;
		for (i = 0; i < boss1floors.Length; ++i) {
			boss1floors [i].finishBoss1 ();
		}

		for (i = 0; i < boss1Tentacles.Length; ++i) {
			boss1Tentacles [i].finishFloor ();
		}

		hand.finishBossFight ();
		sword.finishSword ();

		fz = DeadSTANo;
	}

	protected override bool resetParameter ()
	{
		if (base.resetParameter ()) {
			return true;
		}

		return false;
	}

	public override void resetActionCharacter (bool total_reset)
	{
		if (!total_reset) { return; }

		resetParameter ();
	}

	public override bool groundFirst ()
	{
		// Incrementing fz makes this block run only once.
		if (fz == DeadSTANo) {
			sys.setEffectFlag (effectFlags);
			++fz;
			taskDead ();
			taskOut ();
		}
		
		return true;
	}

	public override bool groundBack ()
	{
		// The stage's HP always mirrors the head, so base damage logic follows the head.
		nowHp = head.NowHitPoint;
		return true;
	}

	public override void Final ()
	{
		base.Final ();
	}
}
