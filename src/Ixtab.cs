/*
 * Runs a boss that drops in from above, settles at the top limit, then drifts along two sine waves
 * while its walk and turn animations follow the player's side. It spawns five rope objects in
 * groundInit. Each damaging frame lowers the next rope, and on death every rope gets the end
 * command while the boss falls out of view and is removed. fz orders the phases: 101 appearance
 * sound, 0 descent, 1 start animation, 2 and 3 walk and turn, then 6, 4 and 5 for death.
 */
using L2MobTask;
using UnityEngine;

public class Ixtab : GroundCharacter
{
	public GameObject ropePrefab;

	public int hardModeDiffuculty;

	private SpriteStudioContainer mainSS;

	private IxtabRopeScript[] ropes;

	private int appearId;

	private int startId;

	private int turnId;

	private int walkId;

	private int deadId;

	private float bottomY;

	private float xRad;

	private float yRad;

	private float baseX;

	private float baseY;

	private int ropeCnt;

	private bool hardMode;

	public override void groundInit()
	{
		width = 40f;
		height = 5f;
		gravity = 0.25f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f, 0f, 0f, 0f);
		appearId = mainSS.getAnimeIndexNo("appear");
		startId = mainSS.getAnimeIndexNo("start");
		turnId = mainSS.getAnimeIndexNo("turnL");
		walkId = mainSS.getAnimeIndexNo("walkL");
		deadId = mainSS.getAnimeIndexNo("deadL");
		bottomY = myView.LimitTop;
		baseY = myView.LimitTop + 10f;
		// xRad starts at π/4, so start x = baseX + 80·sin(45°) ≈ baseX + 56.6. This matches the
		// first position moveIxtab computes from the same angle, so there is no jump.
		baseX = startPosition.x - 40f;
		xRad = 0.7853982f;
		startPosition.x = baseX + 80f * Mathf.Sin(xRad);
		ropes = new IxtabRopeScript[5];
		Vector3 position = new Vector3(0f, startPosition.y);
		// Ropes sit at x offsets -120, -80, -40, +40 and +80 from the boss. Their z alternates
		// around it by 0.1 per index: z, z-0.1, z+0.2, z-0.3, z+0.4.
		for (int i = 0; i < 5; i++)
		{
			if (i % 2 == 0)
			{
				position.z = actionPosition.z + 0.1f * i;
			}
			else
			{
				position.z = actionPosition.z - 0.1f * i;
			}
			switch (i)
			{
			case 0:
				position.x = actionPosition.x - 120f;
				break;
			case 1:
				position.x = actionPosition.x - 80f;
				break;
			case 2:
				position.x = actionPosition.x - 40f;
				break;
			case 3:
				position.x = actionPosition.x + 40f;
				break;
			default:
				position.x = actionPosition.x + 80f;
				break;
			}
			GameObject gameObject = Object.Instantiate(ropePrefab, position, Quaternion.identity);
			ropes[i] = gameObject.GetComponent<IxtabRopeScript>();
			ropes[i].initTask();
			ropes[i].setParent(this);
		}
		pl = sys.getPlayer();
		// Set after the ropes are placed at the old height, so only the boss starts 160 above the
		// top limit and falls into place.
		startPosition.y = myView.LimitTop + 160f;
		// Offsets drawing so the boss renders at the scroll system's front z.
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		renderCheckSkip = true;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset)
		{
			nowHp = 1;
		}
		if (nowHp > 0)
		{
			if (resetParameter())
			{
				xRad = 0.7853982f;
				// yRad -π/2 makes the first vertical position baseY - 10, which equals bottomY,
				// where the descent stops.
				yRad = -Mathf.PI / 2f;
				ropeCnt = 0;
				hardMode = sys.getGameLevel() >= hardModeDiffuculty;
				for (int i = 0; i < 5; i++)
				{
					ropes[i].setHardMode(hardMode);
				}
				mainSS.setAnimeActive(true);
				actionPosition = startPosition;
				fz = 101;
				base.MoveDirection = ObjectDirection.LEFT;
				mainSS.setAnime(appearId, 1);
				locMode = (preLocMode = LocationMode.TASK_START);
			}
			else
			{
				taskOut();
			}
		}
		else
		{
			taskOut();
		}
	}

	private void moveIxtab()
	{
		// x swings ±80 around baseX with a period of about 628 frames, and y swings ±10 around
		// baseY about every 251 frames. Both angles wrap by 2π.
		float num = Mathf.PI * 2f;
		yRad += 0.025f;
		xRad += 0.01f;
		yRad = ((!(yRad > num)) ? yRad : (yRad - num));
		xRad = ((!(xRad > num)) ? xRad : (xRad - num));
		actionPosition.x = baseX + 80f * Mathf.Sin(xRad);
		actionPosition.y = baseY + 10f * Mathf.Sin(yRad);
	}

	public override bool groundFirst()
	{
		switch (fz)
		{
		case 101:
			playSE(157, 1f, 1f);
			fz = 0;
			break;
		case 0:
			// The boss falls until it passes bottomY. It is then clamped and switched to FLY, so
			// from then on moveIxtab alone sets its position.
			if (actionPosition.y < bottomY)
			{
				actionPosition.y = bottomY;
				locMode = LocationMode.FLY;
				hSpeed = 0f;
				vSpeed = 0f;
				mainSS.setAnime(startId, 1);
				fz = 1;
			}
			break;
		case 1:
			if (mainSS.AnimeEndFlag)
			{
				mainSS.setAnime(walkId, 1);
				hSpeed = 0f;
				vSpeed = 0f;
				getL2Core().seManager.playSERandomPitch(base.gameObject, 278, 1f, 0.8f, 1.2f);
				fz = 2;
			}
			break;
		case 2:
			// Facing is re-checked only when a walk animation ends, and index + 1 is taken as the
			// right-facing variant. Position keeps following moveIxtab through walks and turns.
			if (mainSS.AnimeEndFlag)
			{
				float x = pl.getPlayerPositon().x;
				switch (base.MoveDirection)
				{
				case ObjectDirection.LEFT:
					if (x > actionPosition.x)
					{
						fz = 3;
						mainSS.setAnime(turnId, 1);
						break;
					}
					mainSS.setAnime(walkId, 1);
					getL2Core().seManager.playSERandomPitch(base.gameObject, 278, 1f, 0.8f, 1.2f);
					break;
				default:
					if (x < actionPosition.x)
					{
						fz = 3;
						mainSS.setAnime(turnId + 1, 1);
						break;
					}
					mainSS.setAnime(walkId + 1, 1);
					getL2Core().seManager.playSERandomPitch(base.gameObject, 278, 1f, 0.8f, 1.2f);
					break;
				}
			}
			moveIxtab();
			break;
		case 3:
			if (mainSS.AnimeEndFlag)
			{
				getL2Core().seManager.playSERandomPitch(base.gameObject, 278, 1f, 0.8f, 1.2f);
				switch (base.MoveDirection)
				{
				case ObjectDirection.LEFT:
					base.MoveDirection = ObjectDirection.RIGHT;
					fz = 2;
					mainSS.setAnime(walkId + 1, 1);
					break;
				default:
					base.MoveDirection = ObjectDirection.LEFT;
					fz = 2;
					mainSS.setAnime(walkId, 1);
					break;
				}
			}
			moveIxtab();
			break;
		case 4:
			if (mainSS.AnimeEndFlag)
			{
				fz = 5;
				// Hands the boss to falling; state 5 removes it once it drops 6 below the top
				// limit.
				locMode = LocationMode.THREWFALL;
				for (int i = 0; i < 5; i++)
				{
					ropes[i].callActionCommand(IxtabRopeScript.IxtabRopeCommand.ROPE_END);
				}
			}
			break;
		case 6:
			// Entered from groundBack on death. It plays the death animation for the current
			// facing, then state 4 waits for it to finish.
			fz = 4;
			playSE(137, 1f, 0.8f);
			switch (base.MoveDirection)
			{
			case ObjectDirection.LEFT:
				mainSS.setAnime(deadId, 1);
				break;
			default:
				mainSS.setAnime(deadId + 1, 1);
				break;
			}
			break;
		case 5:
			if (actionPosition.y < myView.LimitTop - 6f)
			{
				taskDeadNoFlag();
				fz = DeadSTANo;
			}
			break;
		}
		return true;
	}

	public override bool groundBack()
	{
		// Only phases below 4 are checked, so the switch to death state 6 happens once; state 101
		// is skipped as well.
		if (fz < 4)
		{
			if (nowHp < 1)
			{
				fz = 6;
			}
			else if (totalDmg > 0 && ropeCnt < ropes.Length)
			{
				// Each call with totalDmg above 0 lowers the next rope in array order, one per
				// call, until all five are down.
				ropes[ropeCnt].callActionCommand(IxtabRopeScript.IxtabRopeCommand.ROPE_DOWN);
				ropeCnt++;
			}
		}
		return true;
	}
}
