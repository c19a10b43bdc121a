/*
 * Runs a hovering enemy through an integer state machine kept in fz, advanced once per frame by
 * groundFirst. It bobs on a sine wave around a baseline, baseY, that slowly sinks, and it turns
 * when it touches a horizontal limit. When the player is below it, on its facing side and in
 * range, it winds up, dives along the aimed angle and brakes. After that it either resumes
 * hovering or climbs back toward its start height. resetActionCharacter must run before
 * groundFirst, because it derives the speeds, the range and the sine step from Speed and calls
 * startFlying to enter state 0. groundBack switches fz to deadSta once hit points run out.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class MoShobou : GroundCharacter
{
    /// <summary>
    /// Paired with hardestWeaponPower in resetParameter, where getLevelModValue turns the two into
    /// weaponAttackPower.
    /// </summary>
    public int baseWeaponPower=0;

    //spriteStudio
    private SpriteStudioContainer bodySS;

    /// <summary>
    /// Animation indices are looked up by their left-facing names. Apart from the attack, whose
    /// right variant has its own lookup, the right-facing version is played as index + 1, so each
    /// right variant must sit directly after its left one in the sprite data.
    /// </summary>
    private int deadId;
    private int attackEndId;
    private int attackPreId;
    private int attackLId;
    private int attackRId;
    private int flyId;
    private int turnId;
    private int walkId;

    //動作指定系
    private float startY;
    /// <summary>
    /// Centre line that the sine bob is added to; startY, just above, is the home height that
    /// recoverCheck and state 5 compare it with.
    /// </summary>
    private float baseY;

    /// <summary>
    /// modRot is the bob phase in degrees, which sinAction wraps back below 360; rotAdd is its
    /// per-frame step.
    /// </summary>
    private float modRot;
    private float rotAdd;
    private float moveSpeed;

    /// <summary>
    /// atkRad is the dive angle in radians and nowSpeed the current dive speed that braking halves;
    /// atkDist holds the trigger range squared.
    /// </summary>
    private float atkRad;
    private float atkSpeed;
    private float nowSpeed;
    private float atkDist;

    /// <summary>
    /// count is loaded from waitCnt when the dive starts and counts braking frames down in state 4.
    /// </summary>
    private int count;
    private int waitCnt;

    /// <summary>
    /// Set when a wall limit is touched. startTurn clears it, either at once in state 0 or later
    /// through startFlying if the wall was hit mid-attack.
    /// </summary>
    private bool turnflg;

	public int hardestWeaponPower = -1;

	public override void groundInit()
    {
        width = 14;
        height = 18;
        gravity = 0.0025f;
        pl = sys.getPlayer();

        bodySS = SSContainers[0];

        bodySS.initSSData();
        bodySS.startColorBlend();
        bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        bodySS.setColor(1, 0, 0, 0);

        deadId = bodySS.getAnimeIndexNo("deadL");
        attackEndId = bodySS.getAnimeIndexNo("attackEndL");
        attackPreId = bodySS.getAnimeIndexNo("attackPreL");
        attackLId = bodySS.getAnimeIndexNo("attackL");
        attackRId = bodySS.getAnimeIndexNo("attackR");
        flyId = bodySS.getAnimeIndexNo("flyL");
        turnId = bodySS.getAnimeIndexNo("turnL");
        walkId = bodySS.getAnimeIndexNo("walkL");

        locMode = preLocMode = LocationMode.TOP;

        // Taken from the spawn point once, so every later reset climbs back to the same home
        // height.
        startY = startPosition.y;

		nowHp = 1;
    }

	/// <summary>
	/// Releases the colour blend before dropping the container reference, then lets the base class
	/// finish.
	/// </summary>
	public override void Final()
	{
		bodySS.destroyColorBlend();
		bodySS = null;
		base.Final();
	}

	/// <summary>
	/// When the base reset fails, weaponAttackPower is left unchanged and false makes
	/// resetActionCharacter remove the task.
	/// </summary>
	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			weaponAttackPower = getLevelModValue(baseWeaponPower, hardestWeaponPower);

			return true;
		}
		else
		{
			return false;
		}

	}

	/// <summary>
	/// Triggers a climb once the baseline has sunk more than 70 units below the start. For example,
	/// with startY 200 and baseY 129 the gap is 71, so it plays the fly animation, freezes the
	/// baseline at the current y, restarts the phase and enters state 5.
	/// </summary>
	private bool recoverCheck()
    {
        if (startY - baseY > 70)
        {
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    bodySS.setAnime(flyId, 0, 0, Speed);
                    break;

                case ObjectDirection.RIGHT:
                    bodySS.setAnime(flyId + 1, 0, 0, Speed);
                    break;
            }

            baseY = actionPosition.y;
            modRot = 0;

            fz = 5;

            return true;
        }
        return false;
    }

    /// <summary>
    /// While vSpeed is negative, as in a downward dive, the position is driven by velocity alone.
    /// Otherwise y is forced to baseY plus a bob of at most 5 units; for example, a phase of 90
    /// degrees gives baseY + 5.
    /// </summary>
    private void setYPosition()
    {
        if (vSpeed < 0)
        {
            return;
        }
        actionPosition.y = baseY + 5 * Mathf.Sin(modRot * Mathf.Deg2Rad);
    }

    /// <summary>
    /// With Speed 1 the step is 6 degrees, so one full bob takes 60 frames.
    /// </summary>
    private void sinAction()
    {
        modRot += rotAdd;
        modRot = (modRot > 360) ? (modRot - 360) : modRot;
    }

    /// <summary>
    /// A total reset revives the enemy with 1 hit point; otherwise a dead enemy stays removed.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset == true)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter() == true)
            {
                actionPosition = startPosition;
                MoveDirection = InitDirection;

                bodySS.setAnimeActive(true);
                bodySS.setColor(1, 0, 0, 0);

                // Speed 1 gives rotAdd 6, a horizontal speed of 0.6, a dive speed of 2, atkDist of
                // (2*30)^2 = 3600 (a 60-unit range), and a 30-frame brake.
                rotAdd = 360 / (60 / Speed);
                moveSpeed = 0.6f * Speed;
                atkSpeed = 2 * Speed;
                atkDist = atkSpeed * 30;
                // Squared so the check in state 0 can compare against dx*dx + dy*dy without a
                // square root.
                atkDist *= atkDist;
                waitCnt = (int)Mathf.Round(30 / Speed);

                // Offsets the draw depth so the sprite renders on the scroll system's front plane
                // whatever its own z is.
                zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;

                turnflg = false;
                hSpeed = 0;
                vSpeed = 0;
                // turnflg was just cleared, so this always starts the walk in the initial
                // direction.
                startFlying();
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

    /// <summary>
    /// Honours a turn requested during an attack. Otherwise it restarts horizontal travel in the
    /// facing direction and re-anchors the bob at the current height with phase 0, so y does not
    /// jump.
    /// </summary>
    private void startFlying()
    {
        if (turnflg == true)
        {
            startTurn();
        }
        else
        {
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    bodySS.setAnime(walkId, 0, 0, Speed);
                    hSpeed = -moveSpeed;
                    break;

                case ObjectDirection.RIGHT:
                    bodySS.setAnime(walkId + 1, 0, 0, Speed);
                    hSpeed = moveSpeed;
                    break;
            }

            modRot = 0;
            baseY = actionPosition.y;
            fz = 0;
        }
    }

    /// <summary>
    /// Sinks the baseline 0.025 units per frame. In states 0 to 2 alone this takes 2800 frames to
    /// reach recoverCheck's 70-unit gap, but each dive lowers the baseline much faster.
    /// </summary>
    private void flyLevelAction()
    {
        baseY -= 0.025f;
    }

    /// <summary>
    /// Halts horizontal travel for the turn; state 1 flips MoveDirection when the animation ends.
    /// </summary>
    private void startTurn()
    {
        turnflg = false;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                bodySS.setAnime(turnId, 1, 0, Speed);
                break;

            case ObjectDirection.RIGHT:
                bodySS.setAnime(turnId + 1, 1, 0, Speed);
                break;
        }
        hSpeed = 0;

        fz = 1;
    }

    /// <summary>
    /// A downward aim gives a negative sine, so vSpeed goes negative and setYPosition stops
    /// overriding y.
    /// </summary>
    private void atkSpeedAction()
    {
        vSpeed = nowSpeed * Mathf.Sin(atkRad);
        hSpeed = nowSpeed * Mathf.Cos(atkRad);
    }

	public override bool groundFirst()
    {
		// At the bottom limit a living enemy is pushed back by vOver, while a dead one past the
		// death state is removed once it falls 40 units below the view bottom.
		if((limitFlg & V_LIMIT_DOWN) != 0)
		{
			if(fz > DeadSTANo)
			{
				if(actionPosition.y < (myView.LimitBottom-40))
				{
					taskOut();
					return true;
				}
			}
			else
			{
                actionPosition.y -= vOver;
			}
		}

        float pl_tm_x = 0;
        float pl_tm_y = 0;

		// Touching the limit on the facing side pushes the enemy back by hOver, stops it and
		// requests a turn.
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
			if((limitFlg & V_LIMIT_LEFT) != 0)
			{
				turnflg = true;
				actionPosition.x += hOver;
				hSpeed = 0;
			}
			break;
			
			case ObjectDirection.RIGHT:
			if((limitFlg & V_LIMIT_RIGHT) != 0)
			{
				turnflg = true;
				actionPosition.x += hOver;
				hSpeed = 0;
			}
			break;
		}

        switch (fz)
        {
            // Plays the death animation once and advances to the idle dead state, so this setup
            // runs a single time.
            case DeadSTANo:
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        bodySS.setAnime(deadId, 1, 0, Speed);
                        break;

                    case ObjectDirection.RIGHT:
                        bodySS.setAnime(deadId + 1, 1, 0, Speed);
                        break;
                }

                taskDead();
                fz++;
                changeEnemyDamageColor();
                break;

            case (DeadSTANo + 1): //死亡時
                break;

            //通常時
            case 0:
                sinAction();
                flyLevelAction();

                // A turn request takes priority over both recovery and attacking in the same
                // frame.
                if (turnflg == true)
                {
                    startTurn();
                }
                else
                {
                    if (recoverCheck() == false)
                    {
                        Vector3 plposi = pl.getPlayerPositon();   //プレイヤーのポジション
                        pl_tm_y = plposi.y - this.actionPosition.y;
                        // Attacks are only considered when the player is lower than the enemy.
                        if (pl_tm_y < 0)
                        {
                            pl_tm_x = plposi.x - actionPosition.x;
                            switch (MoveDirection)
                            {
                                case ObjectDirection.LEFT:  //左
                                    // For example, a player 30 units left and 40 below gives 900 +
                                    // 1600 = 2500, which is under 3600 at Speed 1, so the wind-up
                                    // starts.
                                    if (pl_tm_x < 0f && atkDist > (pl_tm_y * pl_tm_y) + (pl_tm_x * pl_tm_x))
                                    {   //プレイヤーが左側にいて、自分から一定距離内の場合攻撃準備に移る
                                        modRot = 0;
                                        baseY = actionPosition.y;
                                        hSpeed = 0;
                                        vSpeed = 0;

                                        fz = 2; //攻撃

                                        // Aims straight at the player. For the example above,
                                        // atan2(-40, -30) is about -127 degrees.
                                        atkRad = Mathf.Atan2(pl_tm_y, pl_tm_x);
                                        bodySS.setAnime(attackPreId, 1, 0, Speed);
                                    }
                                    break;

                                case ObjectDirection.RIGHT: //右
                                    if (pl_tm_x > 0f && atkDist > (pl_tm_y * pl_tm_y) + (pl_tm_x * pl_tm_x))
                                    {   //プレイヤーが右側にいて、自分から一定距離内の場合攻撃準備に移る
                                        modRot = 0;
                                        baseY = actionPosition.y;
                                        hSpeed = 0;
                                        vSpeed = 0;

                                        fz = 2; //攻撃

                                        atkRad = Mathf.Atan2(pl_tm_y, pl_tm_x);
                                        bodySS.setAnime(attackPreId + 1, 1, 0, Speed);
                                    }
                                    break;
                            }
                        }
                    }
                }
                break;

            // Keeps sinking during the turn, then reverses direction and resumes flying.
            case 1: //ターン
                flyLevelAction();

                if (bodySS.AnimeEndFlag == true)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            MoveDirection = ObjectDirection.RIGHT;

                            break;

                        case ObjectDirection.RIGHT:
                            MoveDirection = ObjectDirection.LEFT;
                            break;
                    }

                    startFlying();
                }
                break;

            // Velocity stays zero until the wind-up animation ends; then the dive speed is applied
            // along atkRad and the brake countdown is loaded.
            case 2: //攻撃準備
                flyLevelAction();

                if (bodySS.AnimeEndFlag == true)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:

                            bodySS.setAnime(attackLId, 1, 0, Speed);
                            break;

                        case ObjectDirection.RIGHT:
                            bodySS.setAnime(attackRId, 1, 0, Speed);
                            break;
                    }

                    nowSpeed = atkSpeed;
                    atkSpeedAction();
                    fz = 3; //ブレーキ前
                    count = waitCnt;
                }
                break;

            // The dive velocity set in state 2 is held unchanged until the attack animation ends.
            case 3: //ブレーキ前
                if (bodySS.AnimeEndFlag == true)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            bodySS.setAnime(attackEndId, 0, 0, Speed);
                            break;

                        case ObjectDirection.RIGHT:
                            bodySS.setAnime(attackEndId + 1, 0, 0, Speed);
                            break;
                    }

                    fz = 4; //ブレーキ中
                }
                break;

            // Each frame halves the speed, so 2 becomes 1, then 0.5, then 0.25. After count
            // reaches zero the enemy stops and re-anchors, then recovers if it sank too far or
            // else resumes flying.
            case 4: //ブレーキ中
                nowSpeed -= nowSpeed * 0.5f;
                atkSpeedAction();

                count--;
                if (count < 1)
                {
                    hSpeed = 0;
                    vSpeed = 0;
                    baseY = actionPosition.y;

                    if (recoverCheck() == false)
                    {
                        startFlying();
                    }
                }
                break;

            // Raises the baseline 0.5 units per frame while bobbing; a 71-unit gap needs 143
            // frames before baseY exceeds startY.
            case 5: //復帰中
                sinAction();
                baseY += 0.5f;
                if (baseY > startY)
                {
                    startFlying();
                }
                break;

        }

        // Runs after every state so the bob is applied once per frame.
        setYPosition();

        return true;
	}

	/// <summary>
	/// The fz &lt; deadSta guard keeps a death sequence that has already started from being reset
	/// on later frames.
	/// </summary>
	public override bool groundBack()
	{
		if((nowHp < 1) && ((fz < deadSta)))
		{
			fz = deadSta;
		}
		
		return true;
	}
}
