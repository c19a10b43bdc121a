/*
 * Runs an enemy that stays idle until its start flags fire, plays a start animation, then walks
 * sideways until it touches a collision or view limit and removes itself. groundFirst steps
 * through fz states 0 (wait), 1 (start) and 2 (walk), with death at 1024.
 */
using L2Flag;
using L2MobTask;
using UnityEngine;

public class Nurikabe : GroundCharacter
{
	[Tooltip("場所によって使い方が変わると思うのでフラグ始動型にしています。プレイヤ判定と組み合わせてビューフラグで動かせば良いと思います。")]
	public L2FlagBoxParent[] startFlags;

	private float moveSpeed;

	private SpriteStudioContainer mainSS;

	private BoxCollider boxcol;

	private int startId;

	private int walkId;

	private int seCount;

	public override bool groundBack()
	{
		if (fz < deadSta && nowHp < 1)
		{
			fz = deadSta;
		}
		return true;
	}

	/// <summary>
	/// Disables the collider at the start of each action. groundFirst turns it back on only when it
	/// reaches its end in states 0-2, so early returns and the death state leave it off.
	/// </summary>
	public override bool ActionCharacterFarst()
	{
		if (boxcol != null)
		{
			boxcol.enabled = false;
		}
		return base.ActionCharacterFarst();
	}

	public override bool groundFirst()
	{
		switch (fz)
		{
		case 1024:
			changeEnemyDamageColor();
			taskDead();
			fz++;
			return true;
		case 0:
			// Nothing else happens until the start flags are satisfied.
			if (sys.checkStartFlag(startFlags))
			{
				mainSS.setAnimeActive(true);
				fz = 1;
				playSE(41, 1f, 0.8f);
                var d = MoveDirection;
                if (d == ObjectDirection.RIGHT)
                    mainSS.setAnime(startId, 1);
                else
                    mainSS.setAnime(startId + 1, 1);
            }
            break;
        case 1:
            if (mainSS.AnimeEndFlag)
			{
				ObjectDirection direction = MoveDirection;
				// hSpeed is negative when facing RIGHT and positive otherwise; the walk animation
				// is walkId for RIGHT and walkId + 1 otherwise.
				if (direction == ObjectDirection.RIGHT)
					hSpeed = 0f - moveSpeed;
				else
					hSpeed = moveSpeed;
				mainSS.setAnime(walkId + ((direction == ObjectDirection.RIGHT) ? 0 : 1), 0, 0, Speed);
				seCount = 0;
				playSE(42, 0.8f, 1.1f);
				fz = 2;
			}
			break;
		case 2:
			// Touching a collision or view limit on the travel side ends the task: bit 8 of either
			// flag when facing RIGHT, otherwise collision bit 4 or limit bit 2. For a view limit,
			// x is first shifted by hOver. fz 1025 sends later frames to the default branch.
			if (MoveDirection == ObjectDirection.RIGHT)
			{
				if ((collHitFlag & 8) != 0)
				{
					taskOut();
					fz = 1025;
					return true;
				}
				if ((limitFlg & 8) != 0)
				{
					actionPosition.x += hOver;
					taskOut();
					fz = 1025;
					return true;
				}
			}
			else
			{
				if ((collHitFlag & 4) != 0)
				{
					taskOut();
					fz = 1025;
					return true;
				}
				if ((limitFlg & 2) != 0)
				{
					actionPosition.x += hOver;
					taskOut();
					fz = 1025;
					return true;
				}
			}
			seCount++;
			// The walking sound repeats every 61 frames.
			if (seCount > 60)
			{
				seCount = 0;
				playSE(42, 0.8f, 1.1f);
			}
			break;
		default:
			return true;
		}
		if (boxcol != null)
		{
			boxcol.enabled = true;
		}
		return true;
	}

	public override void groundInit()
	{
		gravity = 0f;
		width = 12f;
		height = 16f;
		boxcol = GetComponentInChildren<BoxCollider>();
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setAnimeActive(false);
		startId = mainSS.getAnimeIndexNo("startL");
		walkId = mainSS.getAnimeIndexNo("walkL");
		nowHp = 1;
	}

	public override void resetActionCharacter(bool total_reset)
	{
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
		mainSS.setAnimeActive(false);
		// Walk speed is 0.25 per frame scaled by Speed, e.g. 0.5 at Speed 2.
		moveSpeed = 0.25f * Speed;
		fz = 0;
		vSpeed = 0f;
		hSpeed = 0f;
	}

	public override void taskOut()
	{
		// The collider is disabled before the task leaves.
		if (boxcol != null)
		{
			boxcol.enabled = false;
		}
		base.taskOut();
	}

	public override void Final()
	{
		boxcol = null;
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
