/*
 * Runs a boss body that owns an array of LadonSnake children. It takes no damage while any snake
 * remains, counting those hits as guards, and it forwards stop, hide and out calls to the snakes.
 * resetActionCharacter gives each snake level-scaled stats, and each snake's removal calls
 * snakeOutCallBack to lower the count. Each frame, groundFirst forces the sprite to update before
 * the snakes fix their positions. On death it falls under gravity while enemyDownColorChange fades
 * it and ends the task.
 */
using L2MobTask;
using UnityEngine;

public class Ladon : GroundCharacter
{
	public GameObject bulletPrefab;

	public BoxCollider myCollider;

	public LadonSnake[] snakes;

	public int baseSnakeHp = 32;

	public int hardestSnakeHp = -1;

	public int baseSnakePower = 12;

	public int hardestSnakePower = -1;

	public int baseMiniSnakePower = 4;

	public int hardestMiniSnakePower = -1;

	public float baseMiniSnakeSpeed = 2.4f;

	public float hardestMiniSnakeSpeed = -1f;

	public int hardModeDifficulty;

	private SpriteStudioContainer mainSS;

	private int waitId;

	private int deadId;

	/// <summary>
	/// Snakes still alive; damage is only accepted when this reaches 0.
	/// </summary>
	private int snakeCount;

	private bool hardmode;

	protected override void changeEnemyDamageColor()
	{
		float num = mainSS.alpha;
		// Green tint, keeping alpha and blue.
		mainSS.setColor(num, 0f, 1f, mainSS.blue);
	}

	protected override void recoverEnemyDamageColor()
	{
		float a;
		float a2;
		float alpha;
		bool flag = false;
		alpha = mainSS.alpha;
		// Green and blue fall by 0.08 per frame toward 0, with red forced to 0; it writes only
		// while a channel is still above 0.
		if (mainSS.green > 0f)
		{
			flag = true;
			a = mainSS.green - 0.08f;
			if (a < 0f)
			{
				a = 0f;
			}
		}
		else
		{
			a = 0f;
		}
		if (mainSS.blue > 0f)
		{
			flag = true;
			a2 = mainSS.blue - 0.08f;
			if (a2 < 0f)
			{
				a2 = 0f;
			}
		}
		else
		{
			a2 = 0f;
		}
		if (flag)
		{
			mainSS.setColor(alpha, 0f, a, a2);
		}
	}

	protected override void changeEnemyNoDamageColor()
	{
		float num = mainSS.alpha;
		// No-damage flash: full green and no blue, keeping red.
		mainSS.setColor(num, mainSS.red, 1f, 0f);
	}

	protected override void enemyDownColorChange()
	{
		float num = mainSS.alpha;
		if (num > 0f)
		{
			// Alpha falls by 0.034 per frame (about 30 frames from 1.0) while red rises by 0.08
			// toward 1; the task ends when alpha reaches 0.
			num -= 0.034f;
			if (num > 0f)
			{
				float num2 = mainSS.red;
				if (num2 < 1f)
				{
					num2 = mainSS.red + 0.08f;
					if (num2 > 1f)
					{
						num2 = 1f;
					}
				}
				mainSS.setColor(num, num2, 1f, 1f);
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

	public override void stopTask(bool stop)
	{
		base.stopTask(stop);
		int num = snakes.Length;
		for (int i = 0; i < num; i++)
		{
			snakes[i].snakeStopTask(stop);
		}
	}

	public override void hideSpriteStudio()
	{
		base.hideSpriteStudio();
		int num = snakes.Length;
		for (int i = 0; i < num; i++)
		{
			snakes[i].snakeHideSpriteStudio();
		}
	}

	public void snakeOutCallBack()
	{
		snakeCount--;
	}

	public SpriteStudioContainer getMainSS()
	{
		return mainSS;
	}

	public override bool groundFirst()
	{
		// Runs once, because fz moves past DeadSTANo. It switches to falling under the gravity set
		// in groundInit.
		if (fz == DeadSTANo)
		{
			fz = fz + 1;
			playSE(138, 1f, 0.7f);
			changeEnemyDamageColor();
			taskDeadNoFlag();
			locMode = LocationMode.THREWFALL;
			mainSS.setAnime(deadId, 1, 0, 1f);
		}
		mainSS.forceUpdate();
		mainSS.resetForceUpdateFlag();
		// Snake positions are fixed after the forced sprite update for this frame.
		for (int i = 0; i < snakes.Length; i++)
		{
			snakes[i].fixPosition();
		}
		return true;
	}

	public override bool groundBack()
	{
		if (fz < deadSta && nowHp < 1)
		{
			fz = deadSta;
			// Disables the collider so the dead body takes no more hits.
			myCollider.enabled = false;
		}
		return true;
	}

	public override void groundInit()
	{
		width = 48f;
		height = 64f;
		gravity = 0.05f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive(false);
		waitId = mainSS.getAnimeIndexNo("skull");
		deadId = mainSS.getAnimeIndexNo("skullDead");
		int num = snakes.Length;
		for (int i = 0; i < num; i++)
		{
			snakes[i].setParent(this, i, bulletPrefab);
		}
		renderCheckSkip = true;
		nowHp = 1;
	}

	public override bool MoveCharacterHitCallBack(ref L2Hit.HITRET data)
	{
		switch (data.tac)
		{
		case L2Hit.L2HITTACTICS.ATTAKER:
			// Sub-weapon attacks count as shield hits; others count as normal hits.
			if ((data.element & L2Hit.HITELEMENT.SUB_WEAPON) != 0)
			{
				totalShield++;
				hitElmList[hitResCount] = HitResponseType.SHIELD;
			}
			else
			{
				totalHit++;
				hitElmList[hitResCount] = HitResponseType.HIT;
			}
			break;
		case L2Hit.L2HITTACTICS.DEFENDER:
			// While snakes remain, incoming damage is recorded as guard instead of damage.
			if (snakeCount > 0)
			{
				hitElmList[hitResCount] = HitResponseType.GUARD;
				totalGuard += data.dmg;
			}
			else
			{
				totalDmg += data.dmg;
				hitElmList[hitResCount] = HitResponseType.DAMAGE;
			}
			break;
		case L2Hit.L2HITTACTICS.SHIELDING:
			hitElmList[hitResCount] = HitResponseType.GUARD;
			totalGuard += data.dmg;
			break;
		}
		hitresList[hitResCount] = data;
		hitResCount++;
		somethingHit = true;
		return true;
	}

	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			// Hard mode starts at the configured level threshold, inclusive.
			hardmode = nowGameLevel >= hardModeDifficulty;
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset)
		{
			nowHp = 1;
		}
		// Already dead: removes the first snakeCount snakes and ends the task.
		if (nowHp <= 0)
		{
			for (int i = 0; i < snakeCount; i++)
			{
				snakes[i].setSnakeOut();
			}
			taskOut();
			return;
		}
		if (resetParameter())
		{
			fz = 0;
			groundReset();
			locMode = LocationMode.FLY;
			if (hardmode)
			{
				// In hard mode, the body drifts left at 0.4 × Speed.
				hSpeed = -0.4f * Speed;
			}
			else
			{
				hSpeed = 0f;
			}
			vSpeed = 0f;
			mainSS.setColor(1f, 0f, 0f, 0f);
			mainSS.setAnimeActive(true);
			mainSS.setAnime(waitId, 0, 0, Speed);
			mainSS.forceUpdate();
			mainSS.resetForceUpdateFlag();
			// Every snake is counted as alive again and receives the same level-scaled HP, power
			// and mini-snake values.
			snakeCount = snakes.Length;
			int num = getLevelModValue(baseSnakeHp, hardestSnakeHp);
			int num2 = getLevelModValue(baseSnakePower, hardestSnakePower);
			int num3 = getLevelModValue(baseMiniSnakePower, hardestMiniSnakePower);
			float num4 = getLevelModValue(baseMiniSnakeSpeed, hardestMiniSnakeSpeed);
			for (int j = 0; j < snakeCount; j++)
			{
				snakes[j].setSnakeParameters(num, num2, Speed, num3, num4, hardmode);
			}
		}
		else
		{
			for (int k = 0; k < snakes.Length; k++)
			{
				snakes[k].setSnakeOut();
			}
			taskOut();
		}
	}

	public override void shadowHide()
	{
		// Removes every snake before the body's own shadow hide.
		for (int i = 0; i < snakes.Length; i++)
		{
			snakes[i].setSnakeOut();
		}
		base.shadowHide();
	}

	public override void Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
