/*
 * A walking enemy that patrols, turns at walls, floor edges or limits, and throws a returning
 * boomerang when it sees the player. groundFirst runs fz states only while both current and
 * previous location modes are GROUND: 0 walk, 1 turn, 2 wind-up, 3 throw, 4 wait for the
 * boomerang. The UngurBoomerang instance is created once and reused: isThrowable gates attacks,
 * callLostBoomerang sets a lost flag, and a catch in range hops the enemy back to walking.
 * groundBack chooses the death animation and turns back hits into a forced turn.
 */
using L2Base;
using L2MobTask;
public class Ungur : L2MobTask.GroundCharacter
{
    public UnityEngine.GameObject boomerang;
    public int baseBoomerangPower;
    public int hardestBoomerangPower = -1;
    int boomerangPower;
    public float baseBoomerangSpeed;
    public float hardestBoomerangSpeed = -1f;
    float boomerangSpd;
    int actCnt = 0;
    SpriteStudioContainer mainSS;
    int walkId;
    int turnId;
    int deadId;
    int dead2Id;
    int attackPreId;
    int attackLId;
    int attackRId;
    int attackEndId;
    int catchId;
    UnityEngine.GameObject joint;
    float walkSpd;
    /// <summary>
    /// Stored squared, so state 4 compares it directly with the squared distance to the boomerang.
    /// </summary>
    float catchDist;
    bool boomerangLost = false;
    UngurBoomerang myBoomerang;
    int deadAnimeId;
    /// <summary>
    /// Set by groundBack after a back hit, then acted on and cleared by the next groundFirst.
    /// </summary>
    bool forceTurn = false;
    /// <summary>
    /// Frames waited after the boomerang is lost, and walking resumes once it exceeds freezCount.
    /// </summary>
    int lostCount;
    int freezCount;
    public Ungur()
    {
    }
    public override void groundInit()
    {
        gravity = 0.25f;
        fz = 0;
        actCnt = 0;
        pl = sys.getPlayer();
        width = 16f;
        height = 16f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1f, 0f, 0f, 0f);
        walkId = mainSS.getAnimeIndexNo("walkL");
        turnId = mainSS.getAnimeIndexNo("turnL");
        deadId = mainSS.getAnimeIndexNo("deadL");
        dead2Id = mainSS.getAnimeIndexNo("dead2L");
        attackPreId = mainSS.getAnimeIndexNo("attackPreL");
        attackLId = mainSS.getAnimeIndexNo("attackL");
        attackRId = mainSS.getAnimeIndexNo("attackR");
        attackEndId = mainSS.getAnimeIndexNo("attackEndL");
        catchId = mainSS.getAnimeIndexNo("catchL");
        joint = mainSS.getPartsJointObject("joint");
        // One boomerang per enemy, created here and reused for every throw, with setParent linking
        // it back to this enemy.
        UnityEngine.GameObject go = UnityEngine.Object.Instantiate(boomerang, actionPosition, UnityEngine.Quaternion.identity);
        myBoomerang = go.GetComponent<UngurBoomerang>();
        myBoomerang.initTask(6);
        myBoomerang.setParent(this);
        nowHp = 1;
    }
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            boomerangSpd = getLevelModValue(baseBoomerangSpeed, hardestBoomerangSpeed);
            boomerangPower = getLevelModValue(baseBoomerangPower, hardestBoomerangPower);
            return true;
        }
        return false;
    }
    public void callLostBoomerang()
    {
        boomerangLost = true;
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
                forceTurn = false;
                // The catch radius uses the base boomerang speed, not the level-adjusted one: base
                // speed 4 gives 29, stored squared as 841.
                walkSpd = 0.75f * Speed;
                catchDist = baseBoomerangSpeed * 7.25f;
                catchDist *= catchDist;
                groundReset();
                // The lost-boomerang wait is 30 frames at Speed 1 and 20 at Speed 1.5.
                freezCount = (int)UnityEngine.Mathf.Round(30f / Speed);
                mainSS.setColor(1f, 0f, 0f, 0f);
                mainSS.setAnimeActive(true);
                // This is the default death animation, and groundBack switches to dead2 when the
                // enemy dies during state 4.
                deadAnimeId = deadId;
                startWalk();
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
    /// Enters state 0, walking in MoveDirection, and forces GROUND location mode.
    /// </summary>
    void startWalk()
    {
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(walkId, 0, 0, Speed);
                hSpeed = -walkSpd;
                break;
            default:
                mainSS.setAnime(walkId + 1, 0, 0, Speed);
                hSpeed = walkSpd;
                break;
        }
        locMode = LocationMode.GROUND;
        fz = 0;
    }
    /// <summary>
    /// Stops and plays the one-shot turn, and state 1 flips the direction when it ends.
    /// </summary>
    void startTurn()
    {
        hSpeed = 0f;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(turnId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(turnId + 1, 1, 0, Speed);
                break;
        }
        fz = 1;
    }
    /// <summary>
    /// Stops and plays the wind-up, and state 2 switches to the throw animation when it ends.
    /// </summary>
    void startAttack()
    {
        hSpeed = 0f;
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:
                mainSS.setAnime(attackPreId, 1, 0, Speed);
                break;
            default:
                mainSS.setAnime(attackPreId + 1, 1, 0, Speed);
                break;
        }
        fz = 2;
    }
    public override bool groundFirst()
    {
        // The enemy leaves the scene when limit bit 0x04 is set and vOver exceeds 8.
        if ((limitFlg & 0x04) != 0)
        {
            if (vOver > 8f)
            {
                taskOut();
                forceTurn = false;
                return true;
            }
        }
        // On the first death frame it plays the chosen death animation, marks the task dead and
        // flashes the damage color. Later frames return immediately.
        if (fz == DeadSTANo)
        {
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    mainSS.setAnime(deadAnimeId, 1, 0, 1f);
                    break;
                default:
                    mainSS.setAnime(deadAnimeId + 1, 1, 0, 1f);
                    break;
            }
            forceTurn = false;
            taskDead();
            fz++;
            changeEnemyDamageColor();
            return true;
        }
        if (fz > DeadSTANo)
        {
            return true;
        }
        switch (locMode)
        {
            case LocationMode.GROUND:
                // The frame after a landing only zeroes vertical speed and restarts the walk.
                switch (preLocMode)
                {
                    case LocationMode.GROUND:
                        switch (fz)
                        {
                            case 0:
                                bool plFind = false;
                                bool turn = false;
                                if (forceTurn)
                                {
                                    turn = true;
                                }
                                // At a limit reported by bits 0x0a it is pushed back by hOver and
                                // turns. The player search runs only when not at a limit, so no
                                // attack starts on such a frame.
                                if ((limitFlg & 0x0a) != 0)
                                {
                                    actionPosition.x = actionPosition.x + hOver;
                                    turn = true;
                                }
                                else
                                {
                                    plFind = checkPlayerInSight(400f);
                                }
                                float result;
                                switch (MoveDirection)
                                {
                                    case ObjectDirection.LEFT:
                                        if (((collHitFlag & 8) != 0) ||
                                            checkLeftFloorEdge(ref actionPosition, out result))
                                        {
                                            turn = true;
                                        }
                                        break;
                                    default:
                                        if (((collHitFlag & 4) != 0) ||
                                            checkRightFloorEdge(ref actionPosition, out result))
                                        {
                                            turn = true;
                                        }
                                        break;
                                }
                                // Attacking takes priority over turning, but only while the
                                // boomerang can be thrown.
                                if (plFind && myBoomerang.isThrowable())
                                {
                                    startAttack();
                                }
                                else if (turn)
                                {
                                    startTurn();
                                }
                                break;
                            case 1:
                                if (mainSS.AnimeEndFlag)
                                {
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            MoveDirection = ObjectDirection.RIGHT;
                                            break;
                                        default:
                                            MoveDirection = ObjectDirection.LEFT;
                                            break;
                                    }
                                    startWalk();
                                }
                                break;
                            case 2:
                                if (mainSS.AnimeEndFlag)
                                {
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            mainSS.setAnime(attackLId, 1, 0, Speed);
                                            break;
                                        default:
                                            mainSS.setAnime(attackRId, 1, 0, Speed);
                                            break;
                                    }
                                    fz = 3;
                                }
                                break;
                            case 3:
                                // The throw fires when animation flag 0 turns non-zero.
                                // boomerangLost is cleared first so a loss from an earlier throw
                                // does not carry over, and the boomerang starts at the joint with
                                // level-adjusted speed and power.
                                if (mainSS.getAnimeFlag(0) != 0)
                                {
                                    fz = 4;
                                    boomerangLost = false;
                                    UnityEngine.Vector3 jpos = joint.transform.position;
                                    myBoomerang.setBoomerangParameter(ref jpos, MoveDirection, boomerangSpd, boomerangPower);
                                    playSE(232);
                                    lostCount = 0;
                                }
                                break;
                            case 4:
                                if (mainSS.AnimeEndFlag)
                                {
                                    switch (MoveDirection)
                                    {
                                        case ObjectDirection.LEFT:
                                            mainSS.setAnime(attackEndId, 0, 0, Speed);
                                            break;
                                        default:
                                            mainSS.setAnime(attackEndId + 1, 0, 0, Speed);
                                            break;
                                    }
                                }
                                // With a lost boomerang the walk resumes after freezCount + 1
                                // frames. Otherwise it checks each frame whether the returning
                                // boomerang is inside the catch radius.
                                if (boomerangLost)
                                {
                                    lostCount++;
                                    if (lostCount > freezCount)
                                    {
                                        startWalk();
                                    }
                                }
                                else if (myBoomerang.isCatchable())
                                {
                                    UnityEngine.Vector3 bpos = myBoomerang.getActionPosition();
                                    // Distance is measured to a point 20 above the enemy's
                                    // position.
                                    float dy = bpos.y - (actionPosition.y + 20f);
                                    float dx = bpos.x - actionPosition.x;
                                    if (((dy * dy) + (dx * dx)) <= catchDist)
                                    {
                                        myBoomerang.callCatchBoomerang();
                                        playSE(169, 0.7f, 0.6f);
                                        switch (MoveDirection)
                                        {
                                            case ObjectDirection.LEFT:
                                                mainSS.setAnime(catchId, 1, 0, Speed);
                                                break;
                                            default:
                                                mainSS.setAnime(catchId + 1, 1, 0, Speed);
                                                break;
                                        }
                                        // A catch hops the enemy upward and resets fz to 0, and
                                        // the landing branch above then restarts the walk.
                                        vSpeed = 4f;
                                        hSpeed = 0f;
                                        locMode = LocationMode.JUMP;
                                        if (jumpParticle != null)
                                        {
                                            jumpParticle.Play();
                                        }
                                        fz = 0;
                                    }
                                }
                                break;
                        }
                        break;
                    case LocationMode.JUMP:
                        vSpeed = 0f;
                        startWalk();
                        break;
                    default:
                        vSpeed = 0f;
                        startWalk();
                        break;
                }
                break;
            case LocationMode.JUMP:
                break;
            default:
                break;
        }
        // Cleared on every pass, so a back hit that arrives while the enemy is not in state 0
        // never causes a turn.
        forceTurn = false;
        return true;
    }
    public override bool groundBack()
    {
        // Dying while waiting for the boomerang uses the second death animation.
        if (nowHp < 1 && fz < deadSta)
        {
            if (fz == 4)
            {
                deadAnimeId = dead2Id;
            }
            else
            {
                deadAnimeId = deadId;
            }
            fz = deadSta;
        }
        else if (backHit)
        {
            // A hit from behind makes the next state-0 frame turn around.
            forceTurn = true;
        }
        return true;
    }
}
