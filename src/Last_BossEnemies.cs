/*
 * Defines the moving parts of two final-boss stages, each run by a per-frame state machine in
 * groundFirst that switches on fz. For these parts fz 0 means idle, and the highest states fade
 * the part out or remove it. The first stage's hand, head and sword each ask a LastBoss1 parent
 * for a free horizontal slot with getNextPosX. Each one then plays a single appearance and returns
 * the slot with releaseXSlot, so setParent must be called before its start method. The two mouth
 * classes fill in attack hooks of AbstractBoss1Mouth: one fires a falling bullet, the other aims a
 * side beam. The second stage's eye, eye beam and mask are started and stopped from outside.
 */
using UnityEngine;

/// <summary>
/// A hand that rises in a half sine arc from below the view, fires a series of thunder strikes,
/// sinks back out, and then waits to appear again.
/// </summary>
public class Boss1Hand : L2MobTask.GroundCharacter
{
    public GameObject thunderPrefab;

    /// <summary>
    /// Each base/hardest pair is turned into the private field that follows it by getLevelModValue
    /// in resetParameter.
    /// </summary>
    public int baseIntervalFrame = 240;
    public int hardestIntervalFrame = -1;
    private int intervalFrame;
    public int baseThunderPower = 16;
    public int hardestThunderPower = -1;
    private int thunderPow;
    public int baseThunderInterval = 80;
    public int hardestThunderInterval = -1;
    private int thunderInterval;
    public int baseThunderCount = 3;
    public int hardestThunderCount = -1;
    private int thunderShots;
    /// <summary>
    /// Counts the strikes fired in the current appearance. It is compared with thunderShots before
    /// it is increased.
    /// </summary>
    private int shotCount;
    private L2MobTask.SpriteStudioContainer mainSS;
    private GameObject joint;
    private int handId;
    private LastBoss1 parent;
    /// <summary>
    /// The slot index from parent.getNextPosX. A negative value means no slot was free. The index
    /// is kept so the same slot can be released afterwards.
    /// </summary>
    private int posId;
    private int count;
    /// <summary>
    /// Phase angle in radians of the vertical sine. It runs from 0 to pi/2 while rising and from
    /// pi/2 to pi while sinking, and grows by radSpd each frame.
    /// </summary>
    private float vRad;
    private float radSpd;
    /// <summary>
    /// Lowest point of the arc, 120 units below the view's bottom limit, so the peak of the sine
    /// lands exactly on LimitBottom.
    /// </summary>
    private float baseY;

    public Boss1Hand()
    {
    }

    public void setParent(LastBoss1 p)
    {
        parent = p;
    }

    /// <summary>
    /// Removes contact and weapon damage and jumps straight to the death state. The hand never
    /// enters that state on its own, because groundBack has no hit-point check.
    /// </summary>
    public void finishBossFight()
    {
        weaponAttackPower = bodyAttackPower = 0;
        fz = DeadSTANo;
    }

    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0f;
        // Assumes the first SpriteStudio container is the hand's sprite. Every animation and
        // colour call below goes through it.
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        handId = mainSS.getAnimeIndexNo("handL");
        joint = mainSS.getPartsJointObject("joint_point");
        resetActionCharacter(true);
        // The sprite stays hidden until state 1 wins a slot.
        mainSS.setAnimeActive(false);
        locMode = (preLocMode = L2MobTask.MoveCharacterBase.LocationMode.SACRIFICE);
        renderCheckSkip = true;
    }

    /// <summary>
    /// Arms the spawn timer. parent must already be set, because state 1 calls it on the first
    /// interval expiry.
    /// </summary>
    public void startHand()
    {
        count = 0;
        fz = 1;
        baseY = myView.LimitBottom - 120f;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            intervalFrame = getLevelModValue(baseIntervalFrame, hardestIntervalFrame);
            thunderInterval = getLevelModValue(baseThunderInterval, hardestThunderInterval);
            thunderShots = getLevelModValue(baseThunderCount, hardestThunderCount);
            thunderPow = getLevelModValue(baseThunderPower, hardestThunderPower);
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            resetParameter();
            // Step size in degrees converted to radians. With Speed 1 this is 0.5 degrees per
            // frame, so the rise from 0 to pi/2 takes 180 frames and the fall takes another 180.
            radSpd = 0.5f * Speed * 0.017453292f;
        }
    }

    private void setYPosition()
    {
        // At vRad 0 this gives baseY. At pi/2 it gives baseY + 120, which is LimitBottom. At pi it
        // gives baseY again.
        actionPosition.y = baseY + 120f * Mathf.Sin(vRad);
    }

    public override bool groundFirst()
    {
        // States: 1 waits and claims a slot, 2 rises, 3 fires strikes, 4 sinks and releases the
        // slot. 1024 and 1025 fade the hand out.
        switch (fz)
        {
            case 0:
                break;

            case 1:
                count++;
                // count is increased before the test, so with intervalFrame 240 the slot request
                // happens on the 241st frame.
                if (count > intervalFrame)
                {
                    count = 0;
                    float x;
                    // If no slot is free, the hand stays hidden and in state 1. count was already
                    // reset, so it waits a full interval again before retrying.
                    posId = parent.getNextPosX(out x);
                    actionPosition.x = x;
                    actionPosition.y = myView.LimitBottom - 120f;
                    if (posId >= 0)
                    {
                        mainSS.setAnimeActive(true);
                        // Slots 0 to 2 face right and play the animation after handId. Higher
                        // slots face left and play handId itself.
                        if (posId < 3)
                        {
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                            mainSS.setAnime(handId + 1, 0, 0, Speed);
                        }
                        else
                        {
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                            mainSS.setAnime(handId, 0, 0, Speed);
                        }
                        zDrawOffset = 0.8f;
                        fz = 2;
                        playSE(111, 1f, 0.6f);
                    }
                    // Reset whether or not a slot was won, so the next rise always starts at the
                    // bottom of the arc.
                    vRad = 0f;
                }
                break;

            case 2:
                vRad += radSpd;
                // At pi/2 the phase is clamped and y is snapped to LimitBottom, so the strike
                // phase always starts from the same height.
                if (vRad > 1.5707964f)
                {
                    fz = 3;
                    actionPosition.y = myView.LimitBottom;
                    shotCount = 0;
                    count = 0;
                    vRad = 1.5707964f;
                }
                else
                {
                    setYPosition();
                }
                break;

            case 3:
                count++;
                if (count > thunderInterval)
                {
                    count = 0;
                    // The test comes before the increment, so thunderShots + 1 strikes are fired.
                    // With 3 that is 4 strikes, and then one more full thunderInterval passes
                    // before the hand sinks.
                    if (shotCount > thunderShots)
                    {
                        fz = 4;
                    }
                    else
                    {
                        shotCount++;
                        float rad;
                        // The launch angle in degrees is picked at random. Facing left gives 120,
                        // 100 or 80. Any other facing gives 80, 100 or 60. The value is converted
                        // to radians below.
                        switch (MoveDirection)
                        {
                            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                                switch (L2MobTask.MoveCharacterBase.getRandom(9))
                                {
                                    case 0:
                                    case 5:
                                    case 8:
                                        rad = 120f;
                                        break;
                                    case 2:
                                    case 7:
                                    case 9:
                                        rad = 100f;
                                        break;
                                    default:
                                        rad = 80f;
                                        break;
                                }
                                break;
                            default:
                                switch (L2MobTask.MoveCharacterBase.getRandom(9))
                                {
                                    case 0:
                                    case 5:
                                    case 8:
                                        rad = 80f;
                                        break;
                                    case 2:
                                    case 7:
                                    case 9:
                                        rad = 100f;
                                        break;
                                    default:
                                        rad = 60f;
                                        break;
                                }
                                break;
                        }
                        rad *= 0.017453292f;
                        // Each strike is a new instance spawned at the sprite's joint point.
                        // initTask must run before setTargetPoint receives the power and angle.
                        EnemyThunder component = Object.Instantiate(thunderPrefab, joint.transform.position, Quaternion.identity).GetComponent<EnemyThunder>();
                        component.initTask();
                        component.setTargetPoint(thunderPow, rad);
                        playSE(49, 1f, 1f);
                    }
                }
                break;

            case 4:
                vRad += radSpd;
                // Once the phase passes pi the hand is hidden, its slot is handed back and state 1
                // starts counting again from zero.
                if (vRad > 3.1415927f)
                {
                    vRad = 3.1415927f;
                    mainSS.setAnimeActive(false);
                    count = 0;
                    parent.releaseXSlot(posId);
                    fz = 1;
                }
                else
                {
                    setYPosition();
                }
                break;

            // Death entry, reached through finishBossFight. The hand drifts downward while the
            // colour is reset before the fade.
            case 1024:
                vSpeed = -0.125f;
                mainSS.setColor(1f, 0f, 0f, 0f);
                fz++;
                break;

            case 1025:
                float num = mainSS.alpha;
                num -= 0.016f;
                // Alpha drops by 0.016 per frame, so from full alpha the fade lasts about 63
                // frames. Red is lowered alongside it. The task is then killed and removed.
                if (num > 0f)
                {
                    float num2 = mainSS.red;
                    num2 -= 0.08f;
                    mainSS.setColor(num, num2, num2, num2);
                }
                else
                {
                    fz++;
                    taskDead();
                    taskOut();
                }
                break;
        }
        return true;
    }

    public override bool groundBack()
    {
        return true;
    }

    public override void Final()
    {
        // The colour blend started in groundInit is torn down here before references are dropped
        // and base cleanup runs.
        mainSS.destroyColorBlend();
        mainSS = null;
        joint = null;
        base.Final();
    }
}

/// <summary>
/// A head that sweeps up and down in a half sine arc while spinning. Its fade-out after death ends
/// the whole stage through the parent.
/// </summary>
public class Boss1Head : L2MobTask.GroundCharacter
{

    public int baseIntervalFrame = 120;

    public int hardestIntervalFrame = -1;

    private int intervalFrame;

    private int count;

    private L2MobTask.SpriteStudioContainer mainSS;

    private int headId;

    /// <summary>
    /// moveRad sets the vertical arc phase from 0 to pi. rotDeg is the accumulated spin angle in
    /// degrees.
    /// </summary>
    private float moveRad;

    private float rotDeg;

    private float moveSpd;

    private float rotSpd;

    private int posId;

    private LastBoss1 parent;

    private float baseY;

    public Boss1Head()
    {
    }

    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        headId = mainSS.getAnimeIndexNo("headL");
        resetActionCharacter(true);
        mainSS.setAnimeActive(false);
        locMode = (preLocMode = L2MobTask.MoveCharacterBase.LocationMode.SACRIFICE);
        renderCheckSkip = true;
    }

    public void setParent(LastBoss1 p)
    {
        parent = p;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            intervalFrame = getLevelModValue(baseIntervalFrame, hardestIntervalFrame);
            return true;
        }
        return false;
    }

    /// <summary>
    /// baseY sits 120 below LimitBottom, as for the hand. parent must be set first because state 1
    /// calls it.
    /// </summary>
    public void startHead()
    {
        fz = 1;
        count = 0;
        baseY = myView.LimitBottom - 120f;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            resetParameter();
            // With Speed 1 the spin is 0.75 degrees per frame. moveSpd is the same figure in
            // radians, so one pass of moveRad from 0 to pi takes 240 frames and spins the head
            // through about 180 degrees.
            rotSpd = 0.75f * Speed;
            moveSpd = rotSpd * 0.017453292f;
        }
    }

    public override bool groundFirst()
    {
        switch (fz)
        {
            case 0:
                break;

            case 1:
                count++;
                if (count > intervalFrame)
                {
                    count = 0;
                    float x;
                    posId = parent.getNextPosX(out x);
                    // Unlike the hand, a failed slot request leaves the position untouched. Only
                    // count is reset, so the next try comes after another full interval.
                    if (posId >= 0)
                    {
                        actionPosition.x = x;
                        moveRad = 0f;
                        rotDeg = 0f;
                        actionPosition.y = baseY;
                        mainSS.setAnimeActive(true);
                        // Only slots 0 and 1 face right here. Slot 2 and above face left.
                        if (posId < 2)
                        {
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                            mainSS.setAnime(headId + 1, 0, 0, Speed);
                        }
                        else
                        {
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                            mainSS.setAnime(headId, 0, 0, Speed);
                        }
                        zDrawOffset = 0.5f;
                        fz = 2;
                        playSE(242, 1f, 0.6f);
                        // The spin is reset to zero at each appearance so rotDeg and the transform
                        // stay in step.
                        gameObject.transform.localRotation = Quaternion.AngleAxis(0f, Vector3.back);
                    }
                }
                break;

            case 2:
                moveRad += moveSpd;
                // Once past pi the head has returned to baseY. It hides, returns its slot and
                // waits again.
                if (moveRad > 3.1415927f)
                {
                    mainSS.setAnimeActive(false);
                    parent.releaseXSlot(posId);
                    fz = 1;
                    count = 0;
                }
                else
                {
                    // Left-facing heads spin with negative angles, and all others spin with
                    // positive angles about Vector3.back.
                    switch (MoveDirection)
                    {
                        case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                            rotDeg -= rotSpd;
                            break;

                        default:
                            rotDeg += rotSpd;
                            break;
                    }
                    actionPosition.y = baseY + 120f * Mathf.Sin(moveRad);
                    gameObject.transform.localRotation = Quaternion.AngleAxis(rotDeg, Vector3.back);
                }
                break;

            case 1024:
                // Calls the base recovery directly, which skips this class's override that blocks
                // recovery from DeadSTANo onward. The fade only starts once red has fallen below
                // 0.01.
                base.recoverEnemyDamageColor();
                if (mainSS.red < 0.01f)
                {
                    // Switches to the subtractive blend and resets the colour before the fade. The
                    // head then drifts downward.
                    mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    mainSS.setColor(1f, 0f, 0f, 0f);
                    fz++;
                    vSpeed = -0.25f;
                }
                break;

            case 1025:
                float num = mainSS.alpha;
                num -= 0.016f;
                if (num > 0f)
                {
                    float num2 = mainSS.red;
                    num2 += 0.08f;
                    // Red rises by 0.08 per frame and is capped at 1 while alpha falls by 0.016.
                    if (num2 > 1f)
                    {
                        num2 = 1f;
                    }
                    mainSS.setColor(num, num2, num2, num2);
                }
                else
                {
                    mainSS.setAnimeActive(false);
                    // When the head's fade ends, the parent is told the stage is over before this
                    // task is removed.
                    parent.finishBossStage();
                    taskDead();
                    taskOut();
                    fz++;
                }
                break;
        }
        return true;
    }

    protected override void recoverEnemyDamageColor()
    {
        // Blocks the base damage-colour recovery once the head is in its death states. State 1024
        // still calls the base directly.
        if (fz < DeadSTANo)
        {
            base.recoverEnemyDamageColor();
        }
    }

    public override bool groundBack()
    {
        // The head's only death trigger is hit points falling below 1. The guard stops a later
        // frame from restarting the death sequence.
        if (fz < DeadSTANo && nowHp < 1)
        {
            fz = DeadSTANo;
        }
        return true;
    }

    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}

/// <summary>
/// A mouth attack that fires one falling bullet per cycle for a level-dependent number of cycles.
/// </summary>
public class Boss1MouthFire : AbstractBoss1Mouth
{
    public GameObject fireBulletPrefab;
    public int baseBulletPower = 16;
    public int hardestBulletPower = -1;
    private int pow;
    public float baseShotSpeed = 2.25f;
    public float hardestShotSpeed = -1f;
    private float spd;
    public float baseShotGravity = 0.125f;
    public float hardestShotGravity = -1f;
    private float gr;
    public int baseMaxShots = 3;
    public int hardestMaxShots = -1;
    /// <summary>
    /// rapids is the number of shots in a burst, and rapidCnt counts the shots fired since the last
    /// attackEnd.
    /// </summary>
    private int rapids;
    private int rapidCnt;

    public Boss1MouthFire()
    {
    }

    public override bool attackAction()
    {
        // attackSta 0 waits for the running animation and then fires, 1 waits for the attack
        // animation, and 2 holds until attackEnd.
        switch (attackSta)
        {
            case 0:
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(attackId, 1, 0, Speed);
                    attackSta++;
                    // gravityPower is set before initTask. The bullet's angle is the mouth's z
                    // rotation converted from degrees to radians.
                    StraitEnemyBullet component = Object.Instantiate(fireBulletPrefab, shotJoint.transform.position, Quaternion.identity).GetComponent<StraitEnemyBullet>();
                    component.gravityPower = gr;
                    component.initTask();
                    component.setBulletParameter(pow, 4f, 1f, gameObject.transform.rotation.eulerAngles.z * 0.017453292f, "fire", false);
                    playSE(51, 1f, 1f);
                    playSE(61, 0.8f, 1.2f);
                }
                break;
            case 1:
                if (mainSS.AnimeEndFlag)
                {
                    rapidCnt++;
                    mainSS.setAnime(waitId, 0, 0, Speed);
                    // With rapids 3, shots 1 and 2 return to fz 1 for another cycle, and after
                    // shot 3 the mouth parks in state 2.
                    if (rapids > rapidCnt)
                    {
                        attackSta = 0;
                        fz = 1;
                    }
                    else
                    {
                        attackSta = 2;
                    }
                }
                break;
            case 2:
                break;
        }
        // Always returns false, so finishing a burst is signalled only through fz and attackSta.
        return false;
    }

    protected override bool resetParameter()
    {
        // The base result is ignored, so the level values are recalculated on every call.
        base.resetParameter();
        pow = getLevelModValue(baseBulletPower, hardestBulletPower);
        spd = getLevelModValue(baseShotSpeed, hardestShotSpeed);
        gr = getLevelModValue(baseShotGravity, hardestShotGravity);
        rapids = getLevelModValue(baseMaxShots, hardestMaxShots);
        return true;
    }

    protected override void setParentToAttack(GameObject joint)
    {
    }

    public override void mouthInit()
    {
        waitId = mainSS.getAnimeIndexNo("1wait");
        attackPreId = mainSS.getAnimeIndexNo("1attackPre");
        attackId = mainSS.getAnimeIndexNo("1attack");
    }

    protected override void deadAction()
    {
    }

    /// <summary>
    /// Clears both the state and the burst counter so the next attack starts a fresh burst.
    /// </summary>
    public override void attackEnd()
    {
        attackSta = 0;
        rapidCnt = 0;
    }
}

/// <summary>
/// A mouth attack that drives a side beam aimed along the mouth's rotation, with a looping sound
/// while the beam fires.
/// </summary>
public class Boss1MouthThunder : AbstractBoss1Mouth
{

    public GameObject sideBeam;

    public int baseLaserPower = 16;

    public int hardestLaserPower = -1;

    private int pow;

    public GameObject laserSePrefab;

    /// <summary>
    /// Created in setParentToAttack. attackAction and attackEnd use it in every state, so that call
    /// must come first.
    /// </summary>
    private Boss2SideBeam beam;

    private EnvSEPlayer beamSe;

    public Boss1MouthThunder()
    {
    }

    protected override bool resetParameter()
    {
        base.resetParameter();
        pow = getLevelModValue(baseLaserPower, hardestLaserPower);
        // The mouth itself deals no contact or weapon damage. pow is passed to the beam instead.
        bodyAttackPower = weaponAttackPower = 0;
        return true;
    }

    public override void mouthInit()
    {
        waitId = mainSS.getAnimeIndexNo("2wait");
        attackPreId = mainSS.getAnimeIndexNo("2attackPre");
        attackId = mainSS.getAnimeIndexNo("2attack");
        // The sound player is created as a child of this mouth and stopped in mouthReset,
        // deadAction, attackEnd and whenever the laser ends.
        beamSe = Object.Instantiate(laserSePrefab, transform).GetComponent<EnvSEPlayer>();
        beamSe.forceInit();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        mainSS.setColor(1f, 0.2f, 0.2f, 0.2f);
        bodyAttackPower = weaponAttackPower = 0;
    }

    /// <summary>
    /// Spawns a new beam tied to the given joint and passes it the level power and Speed.
    /// </summary>
    protected override void setParentToAttack(GameObject sjoint)
    {
        beam = Object.Instantiate(sideBeam, actionPosition, Quaternion.identity).GetComponent<Boss2SideBeam>();
        beam.initTask();
        beam.setLaserJoint(sjoint);
        beam.setLaserParameter(pow, Speed);
    }

    public override void mouthReset()
    {
        beamSe.removeLoop();
        base.mouthReset();
    }

    public override bool attackAction()
    {
        switch (attackSta)
        {
            case 0:
                // Every state first turns the beam to the mouth's current z angle, so the beam
                // follows the mouth while it rotates.
                beam.setRotate(gameObject.transform.eulerAngles.z);
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(attackId, 1, 0, Speed);
                    beam.shotLaser(gameObject.transform.eulerAngles.z);
                    beamSe.recoverLoop();
                    beamSe.play(0, 0.0);
                    attackSta = 1;
                }
                break;
            case 1:
                beam.setRotate(gameObject.transform.eulerAngles.z);
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(waitId, 0, 0, Speed);
                    // If the laser already ended during the attack animation, the attack finishes
                    // at once. Otherwise state 2 waits for it.
                    if (beam.isLaserEnd())
                    {
                        attackSta = 0;
                        fz = 1;
                        beamSe.removeLoop();
                    }
                    else
                    {
                        attackSta = 2;
                    }
                }
                break;
            case 2:
                beam.setRotate(gameObject.transform.eulerAngles.z);
                if (beam.isLaserEnd())
                {
                    attackSta = 0;
                    fz = 1;
                    beamSe.removeLoop();
                }
                break;
        }
        return false;
    }

    protected override void deadAction()
    {
        beamSe.removeLoop();
    }

    /// <summary>
    /// Aligns the beam once more, stops the loop and resets the state.
    /// </summary>
    public override void attackEnd()
    {
        beam.setRotate(gameObject.transform.eulerAngles.z);
        beamSe.removeLoop();
        attackSta = 0;
    }
}

/// <summary>
/// A sword swipe that plays once at a free slot and then hands the slot back, on a repeating timer.
/// </summary>
public class Boss1Sword : L2MobTask.GroundCharacter
{

    public int baseIntervalFrame = 120;

    public int hardestIntervalFrame = -1;

    private int intervalFrame;

    private int count;

    private L2MobTask.SpriteStudioContainer mainSS;

    private int swordId;

    private LastBoss1 parent;

    private int posId;

    public Boss1Sword()
    {
    }

    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        swordId = mainSS.getAnimeIndexNo("swordL");
        mainSS.setAnimeActive(false);
        locMode = (preLocMode = L2MobTask.MoveCharacterBase.LocationMode.SACRIFICE);
        renderCheckSkip = true;
    }

    public void setParent(LastBoss1 p)
    {
        parent = p;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            intervalFrame = getLevelModValue(baseIntervalFrame, hardestIntervalFrame);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Arms the timer. parent must be set first because state 1 calls it.
    /// </summary>
    public void startSword()
    {
        count = 0;
        fz = 1;
    }

    /// <summary>
    /// Enters the death fade with no damage, drifting downward.
    /// </summary>
    public void finishSword()
    {
        fz = DeadSTANo;
        weaponAttackPower = bodyAttackPower = 0;
        vSpeed = -0.25f;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            resetParameter();
        }
    }

    /// <summary>
    /// Left empty, so the base damage-colour recovery never runs for the sword.
    /// </summary>
    protected override void recoverEnemyDamageColor()
    {
    }

    public override bool groundFirst()
    {
        switch (fz)
        {
            case 0:
                break;

            case 1:
                count++;
                // As with the head, a failed slot request only resets count and waits another
                // interval.
                if (count > intervalFrame)
                {
                    count = 0;
                    float x = 0f;
                    posId = parent.getNextPosX(out x);
                    if (posId >= 0)
                    {
                        mainSS.setAnimeActive(true);
                        actionPosition.x = x;
                        // The facing is the reverse of the hand's: slots 0 to 2 face left with
                        // swordId, and higher slots face right with swordId + 1.
                        if (posId < 3)
                        {
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.LEFT;
                            mainSS.setAnime(swordId, 1, 0, Speed);
                        }
                        else
                        {
                            MoveDirection = L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT;
                            mainSS.setAnime(swordId + 1, 1, 0, Speed);
                        }
                        zDrawOffset = 0.3f;
                        playSE(147, 1f, 0.3f);
                        fz = 2;
                    }
                }
                break;

            case 2:
                // The swipe lasts exactly as long as its animation. When it ends the sprite is
                // hidden and the slot released.
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnimeActive(false);
                    parent.releaseXSlot(posId);
                    fz = 1;
                }
                break;

            case 1024:
                // Same fade as the head: alpha falls 0.016 and red rises 0.08 per frame, capped at
                // 1. The task is then killed and removed.
                float num = mainSS.alpha;
                num -= 0.016f;
                if (num > 0f)
                {
                    float num2 = mainSS.red;
                    num2 += 0.08f;
                    if (num2 > 1f)
                    {
                        num2 = 1f;
                    }
                    mainSS.setColor(num, num2, num2, num2);
                }
                else
                {
                    mainSS.setAnimeActive(false);
                    taskDead();
                    taskOut();
                    fz++;
                }
                break;
        }
        return true;
    }

    public override bool groundBack()
    {
        return true;
    }

    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}

/// <summary>
/// An eye fixed to the left or right edge that moves to the player's height, charges and fires a
/// side beam, then closes and goes idle.
/// </summary>
public class Boss2Eye : L2MobTask.GroundCharacter
{

    public GameObject sideBeamPrefab;

    public int baseBeamPower = 16;

    public int hardestBeamPower = -1;

    private L2MobTask.SpriteStudioContainer mainSS;

    private GameObject joint;

    private Boss2SideBeam sideBeam;

    private int outId;

    private int enterId;

    private int preId;

    /// <summary>
    /// addId is 0 when facing left and 1 otherwise. It is added to each animation index to pick the
    /// variant for that side.
    /// </summary>
    private int addId;

    public Boss2Eye()
    {
    }

    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        outId = mainSS.getAnimeIndexNo("attackL");
        enterId = mainSS.getAnimeIndexNo("enterL");
        preId = mainSS.getAnimeIndexNo("preL");
        // The beam is created before resetActionCharacter, because that call passes it the level
        // power.
        sideBeam = Object.Instantiate(sideBeamPrefab, actionPosition, Quaternion.identity).GetComponent<Boss2SideBeam>();
        sideBeam.initTask();
        joint = mainSS.getPartsJointObject("joint");
        resetActionCharacter(true);
        mainSS.setAnimeActive(false);
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                addId = 0;
                break;
            default:
                addId = 1;
                break;
        }
        locMode = (preLocMode = L2MobTask.MoveCharacterBase.LocationMode.SACRIFICE);
        pl = sys.getPlayer();
        fz = 0;
        renderCheckSkip = true;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            resetParameter();
            sideBeam.setLaserParameter(getLevelModValue(baseBeamPower, hardestBeamPower), Speed);
            switch (MoveDirection)
            {
                case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                    // The x position is pinned to the view edge that matches the facing and also
                    // stored as the start position.
                    startPosition.x = actionPosition.x = myView.LimitLeft;
                    break;
                default:
                    startPosition.x = actionPosition.x = myView.LimitRight;
                    break;
            }
        }
    }

    public void setEye()
    {
        // Aims 40 units above the player but never above LimitTop + 10. For example, a player at y
        // 100 puts the eye at 140 unless that limit is lower.
        float y = pl.getPlayerPositon().y + 12f + 28f;
        if (y > myView.LimitTop + 10f)
        {
            y = myView.LimitTop + 10f;
        }
        actionPosition.y = y;
        fz = 1;
        mainSS.setAnimeActive(true);
        mainSS.setAnime(enterId + addId, 1, 0, Speed);
    }

    /// <summary>
    /// Lets the caller poll the state. 0 means the eye is idle and ready for setEye.
    /// </summary>
    public int getSta()
    {
        return fz;
    }

    public override bool groundFirst()
    {
        // States: 1 plays the entry animation, 2 plays the charge, 3 waits for the beam to finish,
        // 4 plays the exit and then idles. 1024 fades and 1025 is an inert end state.
        switch (fz)
        {
            case 0:
                break;

            case 1:
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(preId + addId, 1, 0, Speed);
                    fz++;
                    playSE(joint, 219, 0.8f, 1.2f);
                    playSE(joint, 113, 0.7f, 1.5f);
                }
                break;

            case 2:
                if (mainSS.AnimeEndFlag)
                {
                    fz++;
                    // The joint's position is copied into a local so it can be passed by reference
                    // to shotLaser.
                    Vector3 pos = joint.transform.position;
                    sideBeam.shotLaser(MoveDirection, ref pos);
                    playSE(181, 1f, 1.4f);
                }
                break;

            case 3:
                // The exit animation starts only once the beam reports it is waiting, so the eye
                // stays open for the whole shot.
                if (sideBeam.isWaiting())
                {
                    mainSS.setAnime(outId + addId, 1, 0, Speed);
                    fz++;
                }
                break;

            case 4:
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnimeActive(false);
                    fz = 0;
                }
                break;

            case 1024:
                float num = mainSS.alpha;
                num -= 0.016f;
                if (num > 0f)
                {
                    float num2 = mainSS.red;
                    num2 += 0.08f;
                    if (num2 > 1f)
                    {
                        num2 = 1f;
                    }
                    mainSS.setColor(num, num2, num2, num2);
                }
                else
                {
                    mainSS.setAnimeActive(false);
                    // The fade ends in state 1025, which does nothing, so the eye stays in place
                    // hidden rather than removing itself.
                    fz++;
                }
                break;

            case 1025:
                break;
        }
        return true;
    }

    /// <summary>
    /// Stops the beam at once. An idle eye goes straight to the end state, and an active one resets
    /// its colour and fades out through the death state.
    /// </summary>
    public void forceFinish()
    {
        sideBeam.forceFinish();
        if (fz == 0)
        {
            fz = 1025;
        }
        else
        {
            fz = DeadSTANo;
            mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
            mainSS.setColor(1f, 0f, 0f, 0f);
        }
    }

    public override bool groundBack()
    {
        return true;
    }

    public override void Final()
    {
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}

/// <summary>
/// A beam attached to a joint elsewhere that aims at the player within a fixed angle range, plays a
/// charge and a laser animation, and then waits for the next shot.
/// </summary>
public class Boss2EyeBeam : L2MobTask.GroundCharacter
{

    private L2MobTask.SpriteStudioContainer mainSS;

    private int preId;

    private int laserId;

    private GameObject joint;

    public Boss2EyeBeam()
    {
    }

    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        preId = mainSS.getAnimeIndexNo("laserPre");
        laserId = mainSS.getAnimeIndexNo("laser");
        resetActionCharacter(true);
        mainSS.setAnimeActive(false);
        locMode = (preLocMode = L2MobTask.MoveCharacterBase.LocationMode.SACRIFICE);
        pl = sys.getPlayer();
        zDrawOffset = -5f;
        fz = 0;
        renderCheckSkip = true;
    }

    /// <summary>
    /// Must be called before the first groundFirst, which reads the joint's position every frame.
    /// </summary>
    public void setJoint(GameObject j)
    {
        joint = j;
    }

    public void shotLaser(int pow, float spd)
    {
        // Requests made while a shot is in progress are ignored.
        if (fz != 0)
        {
            return;
        }
        Vector3 playerPositon = pl.getPlayerPositon();
        Vector3 pos = joint.transform.position;
        // Angle in degrees from the joint to a point 10 units above the player, calculated with
        // atan2.
        float num = Mathf.Atan2(playerPositon.y + 10f - pos.y, playerPositon.x - pos.x) * 57.29578f;
        // Clamped to -120 to -40 when facing left and to -140 to -60 otherwise. For example, a
        // player level with the joint on the right gives 0, which becomes -40 or -60, while a
        // player straight below gives -90 and passes through unchanged.
        switch (MoveDirection)
        {
            case L2MobTask.MoveCharacterBase.ObjectDirection.LEFT:
                if (num < -120f)
                {
                    num = -120f;
                }
                if (num > -40f)
                {
                    num = -40f;
                }
                break;
            default:
                if (num < -140f)
                {
                    num = -140f;
                }
                if (num > -60f)
                {
                    num = -60f;
                }
                break;
        }
        mainSS.setAnimeActive(true);
        mainSS.setAnime(preId, 1, 0, spd);
        // Damage is set per shot from the caller's power.
        bodyAttackPower = weaponAttackPower = pow;
        base.transform.localRotation = Quaternion.AngleAxis(num, Vector3.forward);
        fz = 1;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            resetParameter();
        }
    }

    /// <summary>
    /// An idle beam is sent to 1025 and removed on the next frame. An active one finishes its laser
    /// animation through setCompletionAnime before the removal.
    /// </summary>
    public void forceBeamStop()
    {
        if (fz == 0)
        {
            fz = 1025;
        }
        else
        {
            mainSS.setCompletionAnime(laserId, 0, 10, 1f);
            fz = DeadSTANo;
        }
    }

    public bool isLaserWaits()
    {
        return fz == 0;
    }

    public override bool groundFirst()
    {
        // The beam is moved onto the joint before the state logic runs, every frame and in every
        // state.
        actionPosition = joint.transform.position;
        switch (fz)
        {
            case 0:
                break;

            case 1:
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(laserId, 1, 0, Speed);
                    fz++;
                }
                break;

            case 2:
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnimeActive(false);
                    fz = 0;
                }
                else
                {
                    // hitWeaponId is refreshed from getNewAttackId on every frame while the laser
                    // animation is still running.
                    hitWeaponId = mainSS.getNewAttackId();
                }
                break;

            case 1024:
                // Waits for the completion animation to end, then moves to the state that removes
                // the task.
                if (mainSS.AnimeEndFlag)
                {
                    fz++;
                }
                break;

            case 1025:
                fz++;
                taskDead();
                taskOut();
                break;
        }
        return true;
    }

    public override bool groundBack()
    {
        return true;
    }

    public override void Final()
    {
        // No colour blend was started for this sprite, so only the references are cleared.
        mainSS = null;
        joint = null;
        base.Final();
    }
}

/// <summary>
/// A mask sprite that is pinned to a joint of the LastBoss2 body while worn and falls away and
/// fades when removed.
/// </summary>
public class Boss2Mask : L2MobTask.GroundCharacter
{

    private L2MobTask.SpriteStudioContainer mainSS;

    private LastBoss2 parent;

    private GameObject joint_mask;

    private GameObject m2p;

    public Boss2Mask()
    {
    }

    /// <summary>
    /// joint_mask is the body joint the mask follows. The small negative draw offset sets its draw
    /// order against the body.
    /// </summary>
    public void setParent(LastBoss2 p, GameObject joint)
    {
        parent = p;
        joint_mask = joint;
        zDrawOffset = -0.02f;
    }

    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        // The mask's own joint part, which is moved onto joint_mask each frame while the mask is
        // on.
        m2p = mainSS.getPartsJointObject("joint_mask");
        resetActionCharacter(true);
        mainSS.setAnimeActive(false);
        fz = 0;
        locMode = (preLocMode = L2MobTask.MoveCharacterBase.LocationMode.SACRIFICE);
        renderCheckSkip = true;
    }

    /// <summary>
    /// Shows the mask and starts following the joint from the next frame.
    /// </summary>
    public void maskOn()
    {
        mainSS.setAnimeActive(true);
        mainSS.setAnime(mainSS.getAnimeIndexNo("mask"), 0, 0, Speed);
        fz = 1;
    }

    public void maskOff()
    {
        fz = 2;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset)
        {
            resetParameter();
        }
    }

    public override bool groundFirst()
    {
        switch (fz)
        {
            case 0:
                break;

            case 1:
                // Re-pins the mask part to the body joint every frame, so it tracks the body's
                // animation.
                mainSS.jointToOtherParts(m2p, joint_mask);
                break;

            case 2:
                // Switches to falling movement once, then moves on to the fade.
                locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
                fz++;
                break;

            // Handles state 3 and any other value: alpha drops 0.016 per frame, about 63 frames
            // from full, and the task is then removed.
            default:
                float num = mainSS.alpha;
                num -= 0.016f;
                if (num > 0f)
                {
                    mainSS.setColor(num, 0f, 0f, 0f);
                }
                else
                {
                    taskDead();
                    taskOut();
                }
                break;
        }
        return true;
    }

    public override bool groundBack()
    {
        return true;
    }

    public override void Final()
    {
        // Tears down the colour blend started in groundInit before the base cleanup runs.
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
