/*
 * An enemy that paces along the ground, turns back at limits and periodically launches fire or ice
 * projectiles from a sprite part called "joint". groundInit caches the sprite container, animation
 * indices, joint and player once. resetActionCharacter restores walking and level-scaled attack
 * values through resetParameter. Every frame groundBack moves fz to deadSta when HP runs out, and
 * groundFirst advances the fz state machine: walk, turn start, turn end, attack wind-up, attack
 * and attack end. Most animations are looked up by their left-facing name, and id + 1 is played
 * when facing right.
 */
using UnityEngine;
using L2MobTask;

public class Lindworm : GroundCharacter {

    /// <summary>
    /// lindwormType fixes the element for every attack, except DUAL_MODE, which setAttack resolves
    /// into atkMode afresh for each attack.
    /// </summary>
    public enum LindWormType {
        FIRE_MODE,
        ICE_MODE,
        DUAL_MODE
    };

    [Tooltip("リンドブルム属性モード")]
    public LindWormType lindwormType;

    public int baseFirePower;
    public float baseFireSpeed;

    public int baseIcePower;
    public float baseIceSpeed;

    /// <summary>
    /// Working attack values that resetParameter derives from the base and hardest fields through
    /// getLevelModValue.
    /// </summary>
    int firePower;
    int icePower;
    float fireSpeed;
    float iceSpeed;

    [Space]
    [Tooltip("火炎弾のPrefabです。")]
    public GameObject fireObjPrefab;

    [Tooltip("氷塊のPrefabです。")]
    public GameObject iceObjPrefab;

    public int hardestFirePower = -1;
    public float hardestFireSpeed = -1.0f;

    public int hardestIcePower = -1;
    public float hardestIceSpeed = -1.0f;

    private SpriteStudioContainer bodySS;

    int actionCount;

    /// <summary>
    /// Indices of left-facing clips; code adds 1 for the right-facing clip, so that clip must
    /// directly follow its left one. attackLId and attackRId are looked up separately instead.
    /// </summary>
    int walkId;
    int turnStartId;
    int turnEndId;
    int deadId;
    int attackLId;
    int attackRId;
    int attackPreId;
    int attackEndId;

    /// <summary>
    /// Sprite part used as the spawn point for projectiles and as the origin of the attack view
    /// check.
    /// </summary>
    GameObject jointObj;

    LindWormType atkMode;

    /// <summary>
    /// moveSpd is the walking speed restored after turns and attacks; chargeCount is the loop count
    /// for the attack animation, set by setAttack before state 3 reads it.
    /// </summary>
    float moveSpd;
    int chargeCount;

    // _TASKEND_ ////////////////////////////////////////////////////////////////

    public override void Final()
    {
        // Releases the sprite color blend before base teardown, and nulls the reference so a
        // second call does nothing.
        if(bodySS!= null)
        {
            bodySS.destroyColorBlend();
            bodySS = null;
        }

        base.Final();
    }

    protected override bool resetParameter()
    {
        // Attack values are only recomputed when the base reset succeeds; otherwise false tells
        // resetActionCharacter to remove the task.
        if (base.resetParameter())
        {
            firePower = getLevelModValue(baseFirePower, hardestFirePower);
            icePower = getLevelModValue(baseIcePower, hardestIcePower);

            fireSpeed = getLevelModValue(baseFireSpeed, hardestFireSpeed);
            iceSpeed = getLevelModValue(baseIceSpeed, hardestIceSpeed);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Called only when a walk loop ends in state 0. actionCount must exceed 120 first. When
    /// getRandom(10) gives 0, 2, 3 or 8, it takes 30 off, so a count of 121 falls to 91 and needs
    /// 30 more walking frames. It succeeds when a point 40 units ahead of the joint is in view and
    /// the player is ahead of actionPosition. Only success resets the count to 0.
    /// </summary>
    bool checkAttackRange()
    {
        if (actionCount <= 120)
        {
            return false;
        }

        switch (getRandom(10))
        {
            case 0:
            case 2:
            case 3:
            case 8:
                actionCount -= 30;
                return false;
        }

        Vector3 playerPos = pl.getPlayerPositon();

        Vector3 jointPos = jointObj.transform.position;

        // A failed view or player test keeps actionCount above 120, so the check repeats at the
        // next walk-loop end.
        switch (MoveDirection)
        {
            case ObjectDirection.LEFT:

                if (myView.isInView(jointPos.x - 40, jointPos.y))
                {
                    if (playerPos.x < actionPosition.x)
                    {
                        actionCount = 0;
                        return true;
                    }
                }

                break;

            case ObjectDirection.RIGHT:

                if (myView.isInView(jointPos.x + 40, jointPos.y))
                {
                    if (playerPos.x > actionPosition.x)
                    {
                        actionCount = 0;
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Picks the element and spawns projectiles at the start of the wind-up, before any attack
    /// animation plays. In DUAL_MODE, odd values of getRandom(10) choose ice and all others choose
    /// fire.
    /// </summary>
    void setAttack()
    {
        switch (lindwormType)
        {
            case LindWormType.FIRE_MODE:
                atkMode = LindWormType.FIRE_MODE;
                break;

            case LindWormType.ICE_MODE:
                atkMode = LindWormType.ICE_MODE;
                break;

            default:

                switch (getRandom(10))
                {
                    case 1:
                    case 3:
                    case 5:
                    case 7:
                    case 9:
                        atkMode = LindWormType.ICE_MODE;
                        break;

                    default:
                        atkMode = LindWormType.FIRE_MODE;
                        break;
                }
                break;
        }

        GameObject attackObj;
        LindwormAttackBase attackSc;

        switch (atkMode)
        {
            case LindWormType.FIRE_MODE:

                // About 2π/3 radians, so the three fireballs sit evenly around a circle of radius
                // 7 about the joint, at 0.2, about 2.29 and about 4.39 radians.
                float subRange = 2.0943952f;
                float diri;
                Vector3 pos;
                pos.z = actionPosition.z;

                for (int i = 0; i < 3; ++i)
                {
                    diri = 0.2f + subRange * i;
                    pos.x = jointObj.transform.position.x + 7.0f * Mathf.Cos(diri);
                    pos.y = jointObj.transform.position.y + 7.0f * Mathf.Sin(diri);

                    // Each projectile gets the facing direction, the joint position, power, speed
                    // and this Lindworm as its owner.
                    attackObj = Instantiate(fireObjPrefab, pos, Quaternion.identity);
                    attackSc = attackObj.GetComponent<LindwormAttackBase>();
                    attackSc.initTask(5);
                    attackSc.setBulletParameter(MoveDirection, jointObj.transform.position, firePower, fireSpeed, this);

                    // Set and played inside the loop, so playSE(61) runs once per fireball.
                    chargeCount = 3;
                    playSE(61);
                }

                break;

            case LindWormType.ICE_MODE:

                // Ice fires a single block from the joint itself and loops the attack animation 5
                // times instead of 3.
                attackObj = Instantiate(iceObjPrefab, jointObj.transform.position, Quaternion.identity);
                attackSc = attackObj.GetComponent<LindwormAttackBase>();
                attackSc.initTask(5);
                attackSc.setBulletParameter(MoveDirection, jointObj.transform.position, icePower, iceSpeed, this);

                chargeCount = 5;
                playSE(13);

                break;
        }
    }
    // _TASKMAIN_ ///////////////////////////////////////////////////////////////

    public override bool groundFirst()
    {
        // deadSta is set by groundBack. The death setup runs once, because fz is incremented past
        // deadSta at the end of this block.
        if(fz == deadSta)
        {
            taskDead();
            changeEnemyDamageColor();
            locMode = LocationMode.THREWFALL;
            switch (MoveDirection)
            {
                case ObjectDirection.LEFT:
                    bodySS.setAnime(deadId, 1, 0, Speed);
                    break;

                case ObjectDirection.RIGHT:
                    bodySS.setAnime(deadId + 1, 1, 0, Speed);
                    break;
            }

            ++fz;
            return true;
        }

        switch (fz)
        {
            case 0:
                // Frames are counted only while walking, so turns and attacks do not advance the
                // attack timer.
                ++actionCount;

                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:

                        // Facing left, a turn starts only when this limit bit is set and hOver is
                        // positive. actionPosition is shifted by hOver before the turn-start clip
                        // plays.
                        if((limitFlg & 8) != 0)
                        {
                            if(hOver > 0)
                            {
                                actionPosition.x += hOver;
                                bodySS.setAnime(turnStartId, 1, 0, Speed);
                                fz = 1;
                            }
                        }
                        else if (bodySS.AnimeEndFlag)
                        {
                            // Attacks are considered only at the end of a walk loop. A failed
                            // check restarts the walk clip.
                            if (checkAttackRange())
                            {
                                fz = 3;
                                // Stops horizontal movement during the attack; states 2 and 5
                                // restore it once the end clip finishes.
                                hSpeed = 0.0f;
                                bodySS.setAnime(attackPreId, 1, 0, Speed);
                                setAttack();
                            }
                            else
                            {
                                bodySS.setAnime(walkId, 1, 0, Speed);
                            }
                        }

                        break;

                    case ObjectDirection.RIGHT:

                        // Mirror of the left case, with bit 2 and a negative hOver.
                        if ((limitFlg & 2) != 0)
                        {
                            if (hOver < 0)
                            {
                                actionPosition.x += hOver;
                                bodySS.setAnime(turnStartId + 1, 1, 0, Speed);
                                fz = 1;
                            }
                        }
                        else if (bodySS.AnimeEndFlag)
                        {
                            if(checkAttackRange())
                            {
                                fz = 3;
                                hSpeed = 0.0f;
                                bodySS.setAnime(attackPreId + 1, 1, 0, Speed);
                                setAttack();
                            }
                            else
                            {
                                bodySS.setAnime(walkId + 1, 1, 0, Speed);
                            }
                        }

                        break;
                }

                break;

            case 1:

                // When the turn-start clip ends, facing and speed are flipped together, so hSpeed
                // always matches MoveDirection.
                if (bodySS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            // The turn-end animation matches the new facing direction.
                            bodySS.setAnime(turnEndId + 1, 1, 0, Speed);
                            MoveDirection = ObjectDirection.RIGHT;
                            hSpeed = moveSpd;
                            break;

                        case ObjectDirection.RIGHT:
                            bodySS.setAnime(turnEndId, 1, 0, Speed);
                            MoveDirection = ObjectDirection.LEFT;
                            hSpeed = -moveSpd;
                            break;
                    }

                    fz = 2;
                }

                break;

            case 2:
            // After a turn end (2) or an attack end (5), walking resumes in the current direction
            // and the machine returns to state 0.
            case 5:

                if (bodySS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            bodySS.setAnime(walkId, 1, 0, Speed);
                            hSpeed = -moveSpd;
                            break;

                        case ObjectDirection.RIGHT:
                            bodySS.setAnime(walkId + 1, 1, 0, Speed);
                            hSpeed = moveSpd;
                            break;
                    }

                    fz = 0;
                }

                break;

            case 3:
                // After the wind-up, the attack clip plays chargeCount times: 3 for fire and 5 for
                // ice.
                if (bodySS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            bodySS.setAnime(attackLId, chargeCount, 0, Speed);
                            break;

                        case ObjectDirection.RIGHT:
                            bodySS.setAnime(attackRId, chargeCount, 0, Speed);
                            break;
                    }

                    fz = 4;
                }
                break;

            case 4:
                // The attack-end clip then leads into state 5.
                if (bodySS.AnimeEndFlag)
                {
                    switch (MoveDirection)
                    {
                        case ObjectDirection.LEFT:
                            bodySS.setAnime(attackEndId, 1, 0, Speed);
                            break;

                        case ObjectDirection.RIGHT:
                            bodySS.setAnime(attackEndId + 1, 1, 0, Speed);
                            break;
                    }

                    fz = 5;
                }
                break;

            case 6:
                break;
        }

        return true;
    }

    public int getNowSta()
    {
        // Exposes the current state number, including values past deadSta.
        return fz;
    }

    // _TASKMOVE_ ///////////////////////////////////////////////////////////////

    public override bool groundBack()
    {
        // The fz < deadSta test keeps a dead character from re-entering its death setup every
        // frame.
        if (nowHp < 1 && fz < deadSta) {
            fz = deadSta;
        }
        return true;
    }

    // _TASKINIT_ ///////////////////////////////////////////////////////////////

    public override void groundInit()
    {
        // Hit size and light gravity are set before the sprite data is prepared.
        height = 10.0f;
        width = 24.0f;

        actionCount = 0;

        envCheck = false;

        gravity = 0.025f;

        // The first sprite container is the body; its animation indices are resolved by name here,
        // so later frames only pass integers to setAnime.
        bodySS = SSContainers[0];
        bodySS.initSSData();

        bodySS.startNormalColorBlendEnemy();
        bodySS.setColor(1, 0, 0, 0);

        walkId = bodySS.getAnimeIndexNo("walkL");
        turnStartId = bodySS.getAnimeIndexNo("turnStartL");
        turnEndId = bodySS.getAnimeIndexNo("turnEndL");
        deadId = bodySS.getAnimeIndexNo("deadL");
        attackLId = bodySS.getAnimeIndexNo("attackL");
        attackRId = bodySS.getAnimeIndexNo("attackR");
        attackPreId = bodySS.getAnimeIndexNo("attackPreL");
        attackEndId = bodySS.getAnimeIndexNo("attackEndL");

        jointObj = bodySS.getPartsJointObject("joint");

        // The player reference is read by checkAttackRange.
        pl = sys.getPlayer();
    }

    public override void resetActionCharacter(bool total_reset)
    {
        // A total reset restores HP to 1, so the branch below can revive a defeated Lindworm.
        if (total_reset)
        {
            nowHp = 1;
        }

        if (nowHp > 0)
        {
            if (resetParameter())
            {
                locMode = LocationMode.ONGROUND;
                preLocMode = LocationMode.ONGROUND;

                // Keeps drawing depth relative to the scroll system's front plane.
                zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;

                // For example, Speed 2 gives a walking speed of 2.5.
                moveSpd = 1.25f * Speed;

                bodySS.setAnimeActive(true);

                bodySS.setColor(1, 0, 0, 0);

                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:

                        bodySS.setAnime(walkId, 1, 0, Speed);
                        hSpeed = -moveSpd;
                        break;

                    case ObjectDirection.RIGHT:

                        bodySS.setAnime(walkId + 1, 1, 0, Speed);
                        hSpeed = moveSpd;
                        break;
                }

                vSpeed = 0.0f;
                fz = 0;
                // Restarting from 0 means a revived or reset Lindworm walks at least 121 frames
                // before its first attack.
                actionCount = 0;
            }
            else
            {
                // Removes the task when the level-scaled reset fails or HP is still zero.
                taskOut();
            }
        }
        else
        {
            taskOut();
        }
    }
}
