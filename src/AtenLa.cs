/*
 * Runs a multi-part boss built from six SpriteStudio containers (base, main body, head, two hands
 * and a fire layer), six arm sub-enemies attached to base joints, two beam charge effects and
 * spawned soul enemies. groundInit builds the parts once, resetActionCharacter prepares them for a
 * fight, and groundFirst advances a switch on fz every frame: descent, a waiting phase where arms
 * act and the body drifts toward the player, a press-down slam, a down phase with beams, a flinch,
 * and a fading death sequence. groundBack turns incoming damage into either death or a flinch once
 * the current stage's HP budget is spent. checkAttackLevel maps remaining HP to a stage from 0 to
 * 5, and the stage decides which arm pairs are unlocked, whether beams, the press and periodic
 * fire run, and how often arms act.
 */
using L2MobTask;
using UnityEngine;

public class AtenLa : GroundCharacter
{
    [Tooltip("各腕の攻撃力、HP、出現する敵の種類は腕のPrefabに依存します。")]
    public GameObject ArmL1Prefab;

    public GameObject ArmL2Prefab;

    public GameObject ArmL3Prefab;

    public GameObject ArmR1Prefab;

    public GameObject ArmR2Prefab;

    public GameObject ArmR3Prefab;

    /// <summary>
    /// Level-scaled from baseBeamPower and hardestBeamPower in resetParameter, then passed to both
    /// charge effects when they are created.
    /// </summary>
    private int beamPower;

    [Space]
    public GameObject AtenBeamEfxPrefab;

    /// <summary>
    /// Level-scaled in resetParameter and then doubled in resetActionCharacter before it is passed
    /// to the charge effects.
    /// </summary>
    private float beamSpeed;

    public int baseBeamPower;

    public float baseBeamSpeed;

    private GameObject baseCenter;

    private SpriteStudioContainer baseSS;

    /// <summary>
    /// Resting height, 16 units above the view's bottom limit. The descent in case 0 stops here,
    /// and so does the rise after a press in case 5.
    /// </summary>
    private float baseY;

    private AtenChargeEfxScript efxL;

    private AtenChargeEfxScript efxR;

    /// <summary>
    /// Three left arms. The index is the pair number that checkAttackLevel locks and unlocks and
    /// that armAction picks from, paired with the same index in armR.
    /// </summary>
    private AtenArm[] armL;

    /// <summary>
    /// The X-To-Y joint objects here and below come in pairs: each object on a child container is
    /// snapped onto its partner on the parent container in fixAnimePosition.
    /// </summary>
    private GameObject armLToH;

    private AtenArm[] armR;

    private GameObject armRToH;

    private GameObject HToM;

    private GameObject HToarmL;

    private GameObject HToarmR;

    private GameObject soulLJoint;

    private GameObject soulRJoint;

    [Tooltip("段階進行形ボスなので発狂モードはありません。20%ごとに攻撃段階が変わります。ただし、HYPER MODEでないとソウル攻撃は出ません。")]
    public int hyperModeDifficulty;

    /// <summary>
    /// Frame counter shared by the press hold (case 4), the beam hold in down mode (case 7) and the
    /// post-flinch pause (case 11). Each of those cases zeroes it before use.
    /// </summary>
    private int actionCnt;

    private int armDamageId;

    private int armDeadId;

    private int armWaitId;

    /// <summary>
    /// Frames between arm actions at stage 0: seconds from resetParameter multiplied by 60.
    /// nowInterval holds the stage-shortened value that armAction actually compares against.
    /// </summary>
    private int armInterval;

    private int armAtkId;

    private int armPreId;

    /// <summary>
    /// Current stage, 0 to 5, set by checkAttackLevel. Landing sets it to -1 so that the first
    /// evaluation always counts as an advance.
    /// </summary>
    private int attackMode;

    /// <summary>
    /// While true, an idle hand whose effect is waiting starts charging after its counter passes
    /// 60. When it is false, a hand that is charging fires at once.
    /// </summary>
    private bool beamActive;

    /// <summary>
    /// One fifth of maxHp, never below 1. It is both the HP width of one stage and the damage
    /// budget that triggers a flinch.
    /// </summary>
    private int borderHp;

    private int damageId;

    private int deadId;

    private int downId;

    private bool downMode;

    private GameObject atenHead;

    private bool faceActive;

    /// <summary>
    /// Blend length for head and body turns, round(10 / Speed). It is recomputed when Speed rises.
    /// </summary>
    private int faceMoveFrame;

    /// <summary>
    /// Head turn bucket from -2 to 2. It selects the wait or down animation at base offset 0
    /// (centre), +1 (-1), +2 (-2), +3 (+1) or +4 (+2).
    /// </summary>
    private int facePos;

    private int bodyPos;

    private bool faceMoving;

    private bool bodyMoving;

    private float finalAlpha;

    private int firePower;

    private int fireFrm;

    private int fireCnt;

    private int fireSta;

    /// <summary>
    /// Hand state: 0 idle, 1 charging (attackPre animation), 2 firing (attack animation until it
    /// ends).
    /// </summary>
    private int handRPos;

    private int handLPos;

    private int intervalCounter;

    private int leftCounter;

    [Tooltip("腕はそれぞれの最大出現敵数に至るまで繰り返し設置アクションを行いますが、そのインターバルの秒数です。段階進行で10%ずつ短くなります。")]
    public int baseArmIntervalSeconds = 10;

    public int hardestArmIntervalSeconds = -1;

    public int hardestBeamPower = -1;

    public float hardestBeamSpeed = -1f;

    [Space]
    public int baseFireAttackPower = 20;

    public int baseFireIntervalFrame = 360;

    public int hardestFireAttackPower = -1;

    public int hardestFireIntervalFrame = -1;

    /// <summary>
    /// True when the game level is at least hyperModeDifficulty. Only then does the fireSS attack
    /// block at the end of groundFirst run.
    /// </summary>
    private bool hardMode;

    private SpriteStudioContainer handLSS;

    private SpriteStudioContainer handRSS;

    private SpriteStudioContainer headSS;

    private GameObject MToH;

    private GameObject mainCenter;

    private SpriteStudioContainer mainSS;

    /// <summary>
    /// Public limit on living souls. checkAttackLevel doubles it on this instance the first time
    /// the stage reaches 4 or more, so the change persists for the rest of the fight.
    /// </summary>
    public int maxSouls;

    /// <summary>
    /// Frames armAction waits between actions: armInterval shortened by 10% of itself per stage.
    /// </summary>
    private int nowInterval;

    /// <summary>
    /// Damage the boss may still take before groundBack sets fz to 9. It is refilled to borderHp
    /// only when checkAttackLevel advances the stage.
    /// </summary>
    private int nowLvlHp;

    [Space]
    [Tooltip("鳴り続ける機械音です。")]
    public GameObject loopSePrefab;

    private bool pressActive;

    /// <summary>
    /// Press floor, 80 units below the view's bottom limit. That is 96 units under baseY.
    /// </summary>
    private float pressY;

    private int rightCounter;

    [Space]
    [Tooltip("ソウルのパラメータはソウルのPrefabに依存します。いきなり落下なので初期方向はある程度ランダムです。")]
    public GameObject soulPrefab;

    public int soulIntervalFrames = 30;

    private bool soulActive;

    /// <summary>
    /// Souls counted as alive. It is incremented on each spawn and decremented by soulCrash, and
    /// spawning pauses while it is at or above maxSouls.
    /// </summary>
    private int soulCount;

    private int soulIntervalCount;

    private int waitId;

    private EnvSEPlayer engineSe;

    private int fireId;

    private SpriteStudioContainer fireSS;

    [Space]
    public GameObject finalEfxObject;

    private BossStageFinishEfx finalEfx;

    /// <summary>
    /// Horizontal slot: 0 is startPosition.x - 16, 1 is the centre, 2 is startPosition.x + 16. It
    /// is updated only when a drift reaches targetX.
    /// </summary>
    private int sidePosId;

    private float targetX;

    private float sideMoveSpd;

    /// <summary>
    /// Which side armAction tries first: 0 for left, otherwise right. It flips only when the
    /// preferred side was the one used.
    /// </summary>
    private byte lrFlg;

    /// <summary>
    /// Lets the entrance SE in case 0 play only once during the descent.
    /// </summary>
    private bool startVoice;

    /// <summary>
    /// One-time construction. Containers 0 to 5 are fetched first because the arms attach to base
    /// joints and every later lookup reads joint objects and animation indices from them.
    /// </summary>
    public override void groundInit()
    {
        locMode = preLocMode = LocationMode.FREE;
        width = 100f;
        height = 100f;
        if (unstoppable)
        {
            // The stop flag set depends on unstoppable. The two constants are used as given.
            systemStopFlg = 66584U;
        }
        else
        {
            systemStopFlg = 66648U;
        }

        baseSS = SSContainers[0];
        headSS = SSContainers[1];
        mainSS = SSContainers[2];
        // Each visible container starts an additive colour blend with red at 0, so it begins
        // untinted. changeEnemyDamageColor later raises the red channel to flash it.
        baseSS.startColorBlend();
        baseSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        baseSS.setColor(1f, 0f, 0f, 0f);
        headSS.startColorBlend();
        headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        headSS.setColor(1f, 0f, 0f, 0f);
        mainSS.startColorBlend();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1f, 0f, 0f, 0f);
        handLSS = SSContainers[3];
        handRSS = SSContainers[4];
        handLSS.startColorBlend();
        handLSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        handLSS.setColor(1f, 0f, 0f, 0f);
        handRSS.startColorBlend();
        handRSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        handRSS.setColor(1f, 0f, 0f, 0f);
        // Each arm is instantiated at the boss position, task-initialised, parented to its base
        // joint, and locked. checkAttackLevel decides later which pairs get unlocked.
        armL = new AtenArm[3];
        armR = new AtenArm[3];
        armL[0] = Instantiate(ArmL1Prefab, transform.position, Quaternion.identity).GetComponent<AtenArm>();
        armL[0].initTask();
        armL[0].setParent(this, baseSS.getPartsJointObject("joint_arm1L"));
        armL[0].setLockMode(true);
        armL[1] = Instantiate(ArmL2Prefab, transform.position, Quaternion.identity).GetComponent<AtenArm>();
        armL[1].initTask();
        armL[1].setParent(this, baseSS.getPartsJointObject("joint_arm2L"));
        armL[1].setLockMode(true);
        armL[2] = Instantiate(ArmL3Prefab, transform.position, Quaternion.identity).GetComponent<AtenArm>();
        armL[2].initTask();
        armL[2].setParent(this, baseSS.getPartsJointObject("joint_arm3L"));
        armL[2].setLockMode(true);
        armR[0] = Instantiate(ArmR1Prefab, transform.position, Quaternion.identity).GetComponent<AtenArm>();
        armR[0].initTask();
        armR[0].setParent(this, baseSS.getPartsJointObject("joint_arm1R"));
        armR[0].setLockMode(true);
        armR[1] = Instantiate(ArmR2Prefab, transform.position, Quaternion.identity).GetComponent<AtenArm>();
        armR[1].initTask();
        armR[1].setParent(this, baseSS.getPartsJointObject("joint_arm2R"));
        armR[1].setLockMode(true);
        armR[2] = Instantiate(ArmR3Prefab, transform.position, Quaternion.identity).GetComponent<AtenArm>();
        armR[2].initTask();
        armR[2].setParent(this, baseSS.getPartsJointObject("joint_arm3R"));
        armR[2].setLockMode(true);
        baseCenter = baseSS.getPartsJointObject("center");
        mainCenter = mainSS.getPartsJointObject("center");
        soulLJoint = baseSS.getPartsJointObject("soulL1");
        soulRJoint = baseSS.getPartsJointObject("soulR1");
        MToH = mainSS.getPartsJointObject("joint_main");
        HToM = headSS.getPartsJointObject("joint_main");
        armLToH = handLSS.getPartsJointObject("joint_armL");
        HToarmL = headSS.getPartsJointObject("joint_armL");
        armRToH = handRSS.getPartsJointObject("joint_armR");
        HToarmR = headSS.getPartsJointObject("joint_armR");
        // The down, wait and turn code adds offsets 1 to 4 to these ids, so the left and right
        // turn variants must sit at those indices right after each base animation.
        waitId = mainSS.getAnimeIndexNo("wait");
        downId = mainSS.getAnimeIndexNo("down");
        deadId = mainSS.getAnimeIndexNo("dead");
        damageId = mainSS.getAnimeIndexNo("damageL");
        armWaitId = handLSS.getAnimeIndexNo("wait");
        armPreId = handLSS.getAnimeIndexNo("attackPre");
        armAtkId = handLSS.getAnimeIndexNo("attack");
        armDamageId = handLSS.getAnimeIndexNo("damageL");
        armDeadId = handLSS.getAnimeIndexNo("dead");
        atenHead = headSS.getParts("head");
        // Every child container follows the base container. fixAnimePosition then joins them to
        // one another every frame.
        mainSS.setTargetRoot(baseSS);
        headSS.setTargetRoot(baseSS);
        handLSS.setTargetRoot(baseSS);
        handRSS.setTargetRoot(baseSS);
        // Both heights are measured from the view's bottom limit, so the boss always lands and
        // slams at the same place on screen.
        baseY = myView.LimitBottom + 16;
        pressY = myView.LimitBottom - 80;
        attackMode = 0;
        pl = sys.getPlayer();
        // resetActionCharacter copies nowHp into maxHp. With this placeholder of 1, borderHp would
        // become 1.
        nowHp = 1;
        fireSS = SSContainers[5];
        // Moves the fire layer 0.5 closer on z than its stored local position.
        var vector3 = fireSS.MyObject.transform.localPosition;
        vector3.z -= 0.5f;
        fireSS.MyObject.transform.localPosition = vector3;
        fireId = fireSS.getAnimeIndexNo("fire");
        fireSS.changeUserDataArraySize(96);
        fireSS.setAnimeActive(false);
        fireCnt = 0;
        fireSta = 0;
        // Looping engine sound. It starts in resetActionCharacter, and groundBack calls
        // recoverLoop on it when HP runs out.
        engineSe = Instantiate(loopSePrefab, transform).GetComponent<EnvSEPlayer>();
        engineSe.forceInit();

        renderCheckSkip = true;
    }

    /// <summary>
    /// Puts a hand into state 2 and plays its attack animation. The hand switch in groundFirst
    /// returns it to idle once the animation ends. cancelBeam and a charging hand that loses
    /// beamActive both go through here.
    /// </summary>
    public void shotBeamCall(ObjectDirection handDir)
    {
        if (handDir == ObjectDirection.LEFT)
        {
            handLPos = 2;
            handLSS.setAnime(armAtkId, 1, 0, Speed);
        }
        else
        {
            handRPos = 2;
            handRSS.setAnime(armAtkId, 1, 0, Speed);
        }
    }

    /// <summary>
    /// Forces all five containers to update before joining them. The joins run parent first, main
    /// to base, then head to main, then hands to head, so each child snaps onto a joint that has
    /// already moved this frame.
    /// </summary>
    private void fixAnimePosition()
    {
        baseSS.forceUpdate();
        mainSS.forceUpdate();
        headSS.forceUpdate();
        handLSS.forceUpdate();
        handRSS.forceUpdate();
        mainSS.jointToOtherParts(mainCenter, baseCenter);
        headSS.jointToOtherParts(HToM, MToH);
        handLSS.jointToOtherParts(armLToH, HToarmL);
        handRSS.jointToOtherParts(armRToH, HToarmR);
    }

    /// <summary>
    /// Sets red to full on head, body and hands while keeping the head's current alpha. The base
    /// container is not tinted.
    /// </summary>
    protected override void changeEnemyDamageColor()
    {
        var alpha = headSS.alpha;
        headSS.setColor(alpha, 1f, 0f, 0f);
        mainSS.setColor(alpha, 1f, 0f, 0f);
        handLSS.setColor(alpha, 1f, 0f, 0f);
        handRSS.setColor(alpha, 1f, 0f, 0f);
    }

    /// <summary>
    /// Fades the damage tint by 0.08 per call until it reaches 0. Starting from 1, the 13th call
    /// would go to -0.04 and is clamped to 0.
    /// </summary>
    protected override void recoverEnemyDamageColor()
    {
        if (headSS.red > 0f)
        {
            var num = headSS.red - 0.08f;
            if (num < 0f)
            {
                num = 0f;
            }
            headSS.setColor(1f, num, 0f, 0f);
            mainSS.setColor(1f, num, 0f, 0f);
            handLSS.setColor(1f, num, 0f, 0f);
            handRSS.setColor(1f, num, 0f, 0f);
        }
    }

    /// <summary>
    /// An empty body, so this boss applies no down colour change of its own.
    /// </summary>
    protected override void enemyDownColorChange()
    {
    }

    /// <summary>
    /// Pulls level-scaled values for the beam, the fire attack and the arm interval. Each value
    /// pairs a base field with a hardest field through getLevelModValue.
    /// </summary>
    protected override bool resetParameter()
    {
        base.resetParameter();
        beamPower = getLevelModValue(baseBeamPower, hardestBeamPower);
        beamSpeed = getLevelModValue(baseBeamSpeed, hardestBeamSpeed);
        firePower = getLevelModValue(baseFireAttackPower, hardestFireAttackPower);
        fireFrm = getLevelModValue(baseFireIntervalFrame, hardestFireIntervalFrame);
        // Converts seconds to frames. For example, 10 seconds becomes 600 frames.
        armInterval = getLevelModValue(baseArmIntervalSeconds, hardestArmIntervalSeconds) * 60;
        // Uses sys.getGameLevel(). startWait makes a separate check against nowGameLevel to enable
        // souls.
        hardMode = sys.getGameLevel() >= hyperModeDifficulty;
        return true;
    }

    /// <summary>
    /// Prepares a new fight: it re-reads the parameters, creates fresh charge effects, sets the HP
    /// thresholds, clears every mode flag, and starts the boss 400 units above the top of the view,
    /// falling.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        resetParameter();
        // Doubled after resetParameter, so the effects receive twice the level value. Calling
        // resetParameter again would undo the doubling.
        beamSpeed *= 2f;
        // Each effect gets the laser joint of its hand container and is initialised with task
        // value 6.
        efxL = Instantiate(AtenBeamEfxPrefab, Vector3.zero, Quaternion.identity).GetComponent<AtenChargeEfxScript>();
        efxL.setAtenLa(this, handLSS.getPartsJointObject("laserL"), ObjectDirection.LEFT, beamPower,
            beamSpeed);
        efxL.initTask(6);
        efxR = Instantiate(AtenBeamEfxPrefab, Vector3.zero, Quaternion.identity).GetComponent<AtenChargeEfxScript>();
        efxR.setAtenLa(this, handRSS.getPartsJointObject("laserR"), ObjectDirection.RIGHT, beamPower,
            beamSpeed);
        efxR.initTask(6);
        for (var i = 0; i < 3; i++)
        {
            armL[i].setArmSpeed(Speed);
            armR[i].setArmSpeed(Speed);
        }

        // For example, nowHp 1000 gives borderHp 200. A maxHp of 2 would round to 0 and is then
        // raised to 1.
        maxHp = nowHp;
        borderHp = Mathf.RoundToInt(maxHp / 5f);
        borderHp = borderHp < 1 ? 1 : borderHp;
        // For example, Speed 1 gives 10 frames, and Speed 1.2 gives round(8.33), which is 8.
        faceMoveFrame = Mathf.RoundToInt(10f / Speed);
        faceMoving = false;
        faceActive = false;
        bodyMoving = false;
        beamActive = false;
        soulActive = false;
        pressActive = false;
        downMode = false;
        facePos = 0;
        bodyPos = 0;
        handLPos = 0;
        handRPos = 0;
        leftCounter = 0;
        rightCounter = 0;
        intervalCounter = 0;
        baseSS.setAnimeActive(true);
        mainSS.setAnimeActive(true);
        headSS.setAnimeActive(true);
        handLSS.setAnimeActive(true);
        handRSS.setAnimeActive(true);
        mainSS.setAnime(waitId, 0, 0, Speed);
        headSS.setAnime(waitId, 0, 0, Speed);
        handLSS.setAnime(armWaitId, 0, 0, Speed);
        handRSS.setAnime(armWaitId, 0, 0, Speed);
        baseSS.setAnime(0, 0, 0, Speed);
        // The entry point is x = 0, 400 above the top limit, and vSpeed -1.25 brings it down
        // toward baseY, where case 0 stops it.
        actionPosition.x = 0f;
        actionPosition.y = myView.LimitTop + 400;
        actionPosition.z = 0f;
        startPosition = actionPosition;
        // The drift logic starts in the centre slot aimed at its own x, so no sideways motion
        // begins until the player moves more than 60 units away.
        sidePosId = 1;
        targetX = startPosition.x;
        hSpeed = 0f;
        vSpeed = -1.25f;
        sideMoveSpd = 0.35f * Speed;
        // Randomises which side's arm armAction tries first.
        lrFlg = (byte)MoveCharacterBase.getRandom(2);
        sys.getL2SystemCore().seManager.playSE(gameObject, 185, 1f, 0.9f);
        sys.getL2SystemCore().ScrollSystem.recoverPlayerTraceAnchorMode();
        startVoice = true;
        engineSe.play(0);
    }

    /// <summary>
    /// Stops beams at once: any hand still charging is made to fire, and both effects are reset.
    /// Stage changes use it so a stale charge does not carry over.
    /// </summary>
    private void cancelBeam()
    {
        beamActive = false;
        if (handLPos == 1)
        {
            shotBeamCall(ObjectDirection.LEFT);
        }

        if (handRPos == 1)
        {
            shotBeamCall(ObjectDirection.RIGHT);
        }

        efxL.resetActionCharacter(false);
        efxR.resetActionCharacter(false);
    }

    /// <summary>
    /// Stage = 5 - nowHp / borderHp, using integer division. With maxHp 1000 and border 200: 1000
    /// HP gives stage 0, 800 to 999 gives 1, 600 to 799 gives 2, 400 to 599 gives 3, 200 to 399
    /// gives 4, and below 200 gives 5. Stages only ever advance.
    /// </summary>
    private void checkAttackLevel()
    {
        var num = nowHp / borderHp;
        var num2 = 5 - num;
        var i = 0;
        var prevMode = attackMode;
        if (num2 > attackMode)
        {
            nowLvlHp = borderHp;
            // Applies a single 20% speed-up, pushed to all arms and to faceMoveFrame, the first
            // time the stage goes above 3. After that attackMode is at least 4, so it never
            // repeats.
            if (num2 > 1 && num2 > 3 && attackMode < 4)
            {
                Speed *= 1.2f;
                i = 0;
                while (i < 3)
                {
                    armL[i].setArmSpeed(Speed);
                    armR[i].setArmSpeed(Speed);
                    i++;
                }

                faceMoveFrame = Mathf.RoundToInt(10f / Speed);
            }

            // For example, armInterval 600 at stage 3 gives 600 - 60 * 3 = 420 frames, and at
            // stage 5 it gives 300.
            nowInterval = armInterval - Mathf.RoundToInt(armInterval * 0.1f) * num2;
            attackMode = num2;
        }

        // Every arm recovers on each evaluation, whether or not the stage changed. This call runs
        // after landing and after each down or flinch cycle.
        for (i = 0; i < 3; i++)
        {
            armL[i].recovery();
            armR[i].recovery();
        }

        // Unlocked pairs per stage: 0 gives pair 1; 1 gives pair 2; 2 gives pair 0; 3 gives right
        // 0, left 2 and both of pair 1; 4 and above give all six.
        switch (attackMode)
        {
            case 0:
                armL[0].setLockMode(true);
                armR[0].setLockMode(true);
                armL[1].setLockMode(false);
                armR[1].setLockMode(false);
                armL[2].setLockMode(true);
                armR[2].setLockMode(true);
                beamActive = false;
                pressActive = false;
                efxL.resetActionCharacter(false);
                efxR.resetActionCharacter(false);
                break;
            case 1:
                armL[0].setLockMode(true);
                armR[0].setLockMode(true);
                armL[1].setLockMode(true);
                armR[1].setLockMode(true);
                armL[2].setLockMode(false);
                armR[2].setLockMode(false);
                // In stage 1, beams keep running only while souls are active. Otherwise cancelBeam
                // shuts them down.
                pressActive = true;
                if (soulActive)
                {
                    beamActive = true;
                }
                else
                {
                    cancelBeam();
                }

                break;
            case 2:
                armL[0].setLockMode(false);
                armR[0].setLockMode(false);
                armL[1].setLockMode(true);
                armR[1].setLockMode(true);
                armL[2].setLockMode(true);
                armR[2].setLockMode(true);
                // If beams were off, cancelBeam first resets both effects and hand states before
                // beams are switched on, so charging starts fresh.
                if (!beamActive)
                {
                    cancelBeam();
                }

                beamActive = true;
                pressActive = true;
                break;
            case 3:
                armL[0].setLockMode(true);
                armR[0].setLockMode(false);
                armL[2].setLockMode(false);
                armR[2].setLockMode(true);
                armL[1].setLockMode(false);
                armR[1].setLockMode(false);
                if (!beamActive)
                {
                    cancelBeam();
                }

                beamActive = true;
                pressActive = true;
                // From stage 3 on, the hard-mode fire block switches to repeating fire every
                // fireFrm frames.
                fireSta = 2;
                break;
            default:
                if (!beamActive)
                {
                    cancelBeam();
                }

                beamActive = true;
                pressActive = true;
                i = 0;
                while (i < 3)
                {
                    armL[i].setLockMode(false);
                    armR[i].setLockMode(false);
                    i++;
                }

                fireSta = 2;
                // Doubles the soul limit once, when the last stages are first reached.
                if (prevMode < 4)
                {
                    maxSouls *= 2;
                }
                break;
        }
    }

    /// <summary>
    /// Called once per frame in case 1. When the counter passes nowInterval, it asks one arm of the
    /// chosen pair to start, trying the lrFlg side first and then the other side.
    /// </summary>
    private void armAction()
    {
        intervalCounter++;
        if (intervalCounter > nowInterval)
        {
            // Stages 0 to 2 each use a fixed pair that matches the single pair unlocked for that
            // stage.
            var num = -1;
            switch (attackMode)
            {
                case 0:
                    num = 1;
                    break;
                case 1:
                    num = 2;
                    break;
                case 2:
                    num = 0;
                    break;
                default:
                    // From stage 3 on the pair is random: values 0, 3 and 7 pick pair 0, values 1,
                    // 4 and 5 pick pair 1, and any other value picks pair 2.
                    var random = MoveCharacterBase.getRandom(9);
                    switch (random)
                    {
                        case 0:
                        case 3:
                        case 7:
                            num = 0;
                            break;
                        case 1:
                        case 4:
                        case 5:
                            num = 1;
                            break;
                        default:
                            num = 2;
                            break;
                    }

                    break;
            }

            // If the preferred arm is locked, the other side is tried without flipping lrFlg, so
            // the preferred side stays the same for the next action.
            if (lrFlg == 0)
            {
                if (armL[num].isArmLocked())
                {
                    if (!armR[num].isArmLocked())
                    {
                        if (armR[num].setImdStart())
                        {
                            intervalCounter = 0;
                        }
                        else
                        {
                            // A refused start moves the counter back 10 frames. With nowInterval
                            // 600, it fires at 601, drops to 591, and tries again 10 frames later.
                            intervalCounter -= 10;
                        }
                    }
                    else
                    {
                        // Both arms of the pair are locked. The counter stays above the interval,
                        // so a new pick is made on the next frame.
                        return;
                    }
                }
                else
                {
                    if (armL[num].setImdStart())
                    {
                        intervalCounter = 0;
                    }
                    else
                    {
                        intervalCounter -= 10;
                    }

                    // The preferred side alternates only after it was used, whether or not the
                    // start succeeded.
                    lrFlg = (byte)(lrFlg ^ 1);
                }
            }
            else if (armR[num].isArmLocked())
            {
                if (!armL[num].isArmLocked())
                {
                    if (armL[num].setImdStart())
                    {
                        intervalCounter = 0;
                    }
                    else
                    {
                        intervalCounter -= 10;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (armR[num].setImdStart())
                {
                    intervalCounter = 0;
                }
                else
                {
                    intervalCounter -= 10;
                }

                lrFlg = (byte)(lrFlg ^ 1);
            }
        }
    }

    /// <summary>
    /// True only when each unlocked arm reports free. Locked arms are ignored. Case 1 uses this to
    /// decide whether the body may drift sideways.
    /// </summary>
    private bool isMovingModeActive()
    {
        var flag = true;
        for (var i = 0; i < 3; i++)
        {
            if (!armL[i].isArmLocked() && !armL[i].isArmFree())
            {
                flag = false;
                break;
            }

            if (!armR[i].isArmLocked() && !armR[i].isArmFree())
            {
                flag = false;
                break;
            }
        }

        return flag;
    }

    /// <summary>
    /// Runs outside the death range. A lethal hit jumps fz to DeadSTANo, fades the BGM to 0 over
    /// 120, and forces out every unlocked arm. Non-lethal damage spends the stage budget instead.
    /// </summary>
    public override bool groundBack()
    {
        if (fz < DeadSTANo)
        {
            if (nowHp < 1)
            {
                fz = DeadSTANo;
                engineSe.recoverLoop();
                getL2Core().musicManager.setBaseBGMVolume(0f, 120);
                for (var i = 0; i < 3; i++)
                {
                    if (!armL[i].isArmLocked())
                    {
                        armL[i].setArmForceOut();
                    }

                    if (!armR[i].isArmLocked())
                    {
                        armR[i].setArmForceOut();
                    }
                }
            }
            else if (totalDmg > 0)
            {
                // For example, with borderHp 200, two hits of 120 leave -40, which sets fz to 9
                // and triggers the flinch. The budget refills only when checkAttackLevel advances
                // the stage.
                nowLvlHp -= totalDmg;
                if (nowLvlHp < 1)
                {
                    fz = 9;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Enters the waiting phase (case 1): head tracking on, vertical motion stopped. Souls are
    /// enabled only when nowGameLevel reaches hyperModeDifficulty.
    /// </summary>
    private void startWait()
    {
        faceActive = true;
        vSpeed = 0f;
        fz = 1;
        if (nowGameLevel >= hyperModeDifficulty)
        {
            soulActive = true;
        }
    }

    /// <summary>
    /// Switches head and body to the down animation variant that matches their current turn bucket,
    /// using the offset table shared with turning, so the pose does not snap. It also stops souls
    /// and goes to case 6.
    /// </summary>
    private void startDownMode()
    {
        downMode = true;
        soulActive = false;
        faceActive = true;
        var num = downId;
        var animeNo = num;
        switch (facePos)
        {
            case -2:
                animeNo = num + 2;
                break;
            case -1:
                animeNo = num + 1;
                break;
            case 0:
                animeNo = num;
                break;
            case 1:
                animeNo = num + 3;
                break;
            case 2:
                animeNo = num + 4;
                break;
        }

        headSS.setCompletionAnime(animeNo, 0, 20, Speed);
        num = downId;
        animeNo = num;
        switch (bodyPos)
        {
            case -2:
                animeNo = num + 2;
                break;
            case -1:
                animeNo = num + 1;
                break;
            case 0:
                animeNo = num;
                break;
            case 1:
                animeNo = num + 3;
                break;
            case 2:
                animeNo = num + 4;
                break;
        }

        mainSS.setCompletionAnime(animeNo, 0, 20, Speed);
        faceMoving = true;
        bodyMoving = true;
        fz = 6;
    }

    /// <summary>
    /// Same variant mapping as startDownMode, but back to the wait animations. Callers set fz
    /// themselves, and both go to 8.
    /// </summary>
    private void backNormalMode()
    {
        downMode = false;
        faceActive = true;
        var num = waitId;
        var animeNo = num;
        switch (facePos)
        {
            case -2:
                animeNo = num + 2;
                break;
            case -1:
                animeNo = num + 1;
                break;
            case 0:
                animeNo = num;
                break;
            case 1:
                animeNo = num + 3;
                break;
            case 2:
                animeNo = num + 4;
                break;
        }

        headSS.setCompletionAnime(animeNo, 0, 20, Speed);
        num = waitId;
        animeNo = num;
        switch (bodyPos)
        {
            case -2:
                animeNo = num + 2;
                break;
            case -1:
                animeNo = num + 1;
                break;
            case 0:
                animeNo = num;
                break;
            case 1:
                animeNo = num + 3;
                break;
            case 2:
                animeNo = num + 4;
                break;
        }

        mainSS.setCompletionAnime(animeNo, 0, 20, Speed);
        faceMoving = true;
        bodyMoving = true;
    }

    /// <summary>
    /// Frees one soul slot so spawning can resume below maxSouls. The count never goes below 0.
    /// </summary>
    public void soulCrash()
    {
        soulCount--;
        if (soulCount < 1)
        {
            soulCount = 0;
        }
    }

    /// <summary>
    /// Returns true on the frame the boss settles into waiting, after landing or after a down or
    /// flinch cycle. That flag drives the hard-mode fire block. Every fz value first runs its own
    /// case, then the shared tracking, beam and soul logic runs while alive, and the containers are
    /// joined on every frame.
    /// </summary>
    public override bool groundFirst()
    {
        var result = false;
        switch (fz)
        {
            // Falls until below baseY, then snaps to it. Setting attackMode to -1 makes
            // checkAttackLevel treat full HP as an advance to stage 0, which sets nowLvlHp and
            // nowInterval before waiting begins.
            case 0:
                if (actionPosition.y < baseY)
                {
                    actionPosition.y = baseY;
                    for (var i = 0; i < 3; i++)
                    {
                        armL[i].setArmSpeed(Speed);
                        armR[i].setArmSpeed(Speed);
                    }

                    attackMode = -1;
                    checkAttackLevel();
                    startWait();
                    result = true;
                }
                else if (startVoice && actionPosition.y < (baseY + 100))
                {
                    playSE(257, 1f, 1f);
                    startVoice = false;
                }

                break;
            // Waits while any arm is unlocked. Once every arm reports locked, it either starts a
            // press (when pressActive) or goes straight into down mode.
            case 1:
                var flag = true;
                for (var j = 0; j < 3; j++)
                {
                    // Stops scanning at the first arm that is not locked.
                    if (!armL[j].isArmLocked() || !armR[j].isArmLocked())
                    {
                        flag = false;
                        break;
                    }
                }

                if (flag)
                {
                    hSpeed = 0f;
                    // Press setup: tracking and beams stop, and head and body blend back to centre
                    // over 10 frames if turned. Case 2 waits for those blends.
                    if (pressActive)
                    {
                        faceActive = false;
                        faceMoving = false;
                        bodyMoving = false;
                        beamActive = false;
                        efxL.resetActionCharacter(false);
                        efxR.resetActionCharacter(false);
                        if (facePos != 0)
                        {
                            headSS.setCompletionAnime(waitId, 0, 10, Speed);
                            facePos = 0;
                            faceMoving = true;
                        }

                        if (bodyPos != 0)
                        {
                            mainSS.setCompletionAnime(waitId, 0, 10, Speed);
                            bodyPos = 0;
                            bodyMoving = true;
                        }

                        handLPos = 0;
                        handRPos = 0;
                        handLSS.setCompletionAnime(armWaitId, 0, 10, Speed);
                        handRSS.setCompletionAnime(armWaitId, 0, 10, Speed);
                        fz = 2;
                        // In hard mode, state 4 lets the current fire animation finish and then
                        // returns to one-shot firing. Stages 3 and up restore repeating fire at
                        // the next checkAttackLevel.
                        fireSta = 4;
                    }
                    else
                    {
                        faceActive = false;
                        startDownMode();
                    }
                }
                else
                {
                    // Arms keep acting every frame, and the body drifts only while no unlocked arm
                    // is busy. Otherwise horizontal speed is held at 0.
                    armAction();
                    if (isMovingModeActive())
                    {
                        // Arrival test: the body has passed targetX in the direction it was
                        // moving, so it snaps to the target and sidePosId steps by one slot.
                        if (actionPosition.x < targetX)
                        {
                            if (hSpeed < 0f)
                            {
                                hSpeed = 0f;
                                actionPosition.x = targetX;
                                sidePosId--;
                            }
                        }
                        else if (actionPosition.x > targetX)
                        {
                            if (hSpeed > 0f)
                            {
                                hSpeed = 0f;
                                actionPosition.x = targetX;
                                sidePosId++;
                            }
                        }

                        // The player must be more than 60 units off-centre. Each decision moves at
                        // most one slot, and the edge slots ignore requests that would go further
                        // out.
                        var num2 = pl.getPlayerPositon().x - actionPosition.x;
                        var flag2 = false;
                        if (num2 < -60f)
                        {
                            switch (sidePosId)
                            {
                                case 0:
                                    break;
                                case 1:
                                    targetX = startPosition.x - 16f;
                                    flag2 = true;
                                    break;
                                default:
                                    targetX = startPosition.x;
                                    flag2 = true;
                                    break;
                            }
                        }
                        else if (num2 > 60f)
                        {
                            switch (sidePosId)
                            {
                                case 0:
                                    targetX = startPosition.x;
                                    flag2 = true;
                                    break;
                                case 1:
                                    targetX = startPosition.x + 16f;
                                    flag2 = true;
                                    break;
                            }
                        }

                        // The direction of hSpeed comes from where the new target lies, at
                        // sideMoveSpd (0.35 × Speed).
                        if (flag2)
                        {
                            if (targetX < actionPosition.x)
                            {
                                hSpeed = -sideMoveSpd;
                            }
                            else if (targetX > actionPosition.x)
                            {
                                hSpeed = sideMoveSpd;
                            }
                            else
                            {
                                hSpeed = 0f;
                            }
                        }
                    }
                    else
                    {
                        hSpeed = 0f;
                    }
                }

                break;
            // Waits for the centring blends. If the head was turning, its end clears both flags,
            // so the body is only awaited on its own when the head was already centred.
            case 2:
                if (faceMoving)
                {
                    if (headSS.AnimeEndFlag)
                    {
                        faceMoving = false;
                        bodyMoving = false;
                    }
                }
                else if (bodyMoving)
                {
                    if (mainSS.AnimeEndFlag)
                    {
                        faceMoving = false;
                        bodyMoving = false;
                    }
                }
                else
                {
                    handLSS.setAnime(armWaitId, 0, 0, Speed);
                    handRSS.setAnime(armWaitId, 0, 0, Speed);
                    vSpeed = 0f;
                    actionCnt = 0;
                    fz = 3;
                    playSE(160, 1f, 0.7f);
                }

                break;
            // Accelerates downward by 0.25 per frame up to -8. From rest it reaches the cap after
            // 32 frames.
            case 3:
                vSpeed -= 0.25f;
                if (vSpeed < -8f)
                {
                    vSpeed = -8f;
                }

                // Impact: the boss snaps to pressY, shakes the screen, plays the SE and re-enables
                // head tracking for the hold.
                if (actionPosition.y < pressY)
                {
                    actionPosition.y = pressY;
                    fz = 4;
                    Vector2 targetVec = new Vector2(0f, 8f);
                    Vector2 speedVec = new Vector2(0, 0.8f);
                    faceActive = true;
                    actionCnt = 0;
                    vSpeed = 0f;
                    playSE(237, 1f, 0.7f);
                    getL2Core().screenController.setScreenShake(ref targetVec, ref speedVec);
                }

                break;
            // Holds on the floor until actionCnt passes 120 (121 frames), then rises at 0.75.
            case 4:
                actionCnt++;
                if (actionCnt > 120)
                {
                    actionCnt = 0;
                    vSpeed = 0.75f;
                    fz = 5;
                    playSE(185, 1f, 0.9f);
                }

                break;
            // Rising the 96 units back to baseY at 0.75 takes about 128 frames. On arrival, down
            // mode begins.
            case 5:
                if (actionPosition.y > baseY)
                {
                    vSpeed = 0f;
                    actionPosition.y = baseY;
                    faceActive = false;
                    startDownMode();
                }

                break;
            // Beams turn on only after the down blend has finished.
            case 6:
                if (mainSS.AnimeEndFlag)
                {
                    beamActive = true;
                    actionCnt = 0;
                    fz = 7;
                }

                break;
            // The down phase with beams lasts until actionCnt passes 420.
            case 7:
                actionCnt++;
                if (actionCnt > 420)
                {
                    backNormalMode();
                    fz = 8;
                }

                break;
            // Once the return-to-wait blend ends, the stage is re-evaluated and waiting resumes.
            // result = true fires a one-shot in hard mode when fireSta is 0.
            case 8:
                if (mainSS.AnimeEndFlag)
                {
                    checkAttackLevel();
                    startWait();
                    result = true;
                }

                break;
            // Flinch: runs for one frame. It stops tracking and beams, resets the effects and
            // hands, and starts the damage pose.
            case 9:
                faceActive = false;
                faceMoving = true;
                bodyMoving = true;
                beamActive = false;
                efxL.resetActionCharacter(false);
                efxR.resetActionCharacter(false);
                handLPos = 0;
                handRPos = 0;
                // A back hit uses the animation at damage id + 1 for every part. The head blends
                // in 4 frames and the rest in 10, without the Speed argument.
                if (backHit)
                {
                    headSS.setCompletionAnime(damageId + 1, 0, 4);
                    mainSS.setCompletionAnime(damageId + 1, 0, 10);
                    handLSS.setCompletionAnime(armDamageId + 1, 0, 10);
                    handRSS.setCompletionAnime(armDamageId + 1, 0, 10);
                }
                else
                {
                    headSS.setCompletionAnime(damageId, 0, 4);
                    mainSS.setCompletionAnime(damageId, 0, 10);
                    handLSS.setCompletionAnime(armDamageId, 0, 10);
                    handRSS.setCompletionAnime(armDamageId, 0, 10);
                }

                playSE(258, 1f, 1f);
                fz = 10;
                break;
            // When the body's damage animation ends, the hands return to wait and a 10-frame pause
            // follows.
            case 10:
                if (mainSS.AnimeEndFlag)
                {
                    actionCnt = 0;
                    fz = 11;
                    handLSS.setAnime(armWaitId, 0, 0, Speed);
                    handRSS.setAnime(armWaitId, 0, 0, Speed);
                }

                break;
            // After the pause, the boss returns to wait through case 8, which also re-evaluates
            // the stage.
            case 11:
                actionCnt++;
                if (actionCnt > 10)
                {
                    backNormalMode();
                    fz = 8;
                }

                break;
            // Death sequence, 0x400 onward: all parts blend into their dead animations over 30
            // frames, and every arm gets setFinishZ.
            case 0x400:
                finalAlpha = 1f;
                headSS.setCompletionAnime(deadId, 0, 30);
                mainSS.setCompletionAnime(deadId, 0, 30);
                handLSS.setCompletionAnime(armDeadId, 0, 30);
                handRSS.setCompletionAnime(armDeadId, 0, 30);
                for (var k = 0; k < 3; k++)
                {
                    armL[k].setFinishZ();
                    armR[k].setFinishZ();
                }

                fz++;
                break;
            // After the body's death animation ends, the SpriteStudio camera is enabled, the draw
            // offset moves onto its layer, and the finish effect is spawned under the background
            // camera.
            case 1025:
                if (mainSS.AnimeEndFlag)
                {
                    playSE(259, 1f, 1f);
                    getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
                    zDrawOffset += getL2Core().ScrollSystem.SpriteStudioLayerZ;
                    finalEfx = Instantiate(finalEfxObject, getL2Core().ScrollSystem.bgCamera.transform)
                        .GetComponent<BossStageFinishEfx>();
                    finalEfx.initTask();
                    fz++;
                }

                break;
            // Each frame, finalAlpha drops 0.008 (about 125 frames from 1) and base red rises
            // 0.016 (reaching 1 after 63 frames). Alpha reaching 0 ends the fade.
            case 1026:
                var red = baseSS.red;
                finalAlpha -= 0.008f;
                red += 0.016f;
                if (red > 1f)
                {
                    red = 1f;
                }

                if (finalAlpha < 0f)
                {
                    finalAlpha = 0f;
                    fz++;
                }

                baseSS.setColor(1f, red, 0f, 0f);
                headSS.setColor(1f, 1f, 0f, 0f);
                mainSS.setColor(1f, 1f, 0f, 0f);
                handLSS.setColor(1f, 1f, 0f, 0f);
                handRSS.setColor(1f, 1f, 0f, 0f);
                getL2Core().ScrollSystem.getSSCameraControll().setColor(finalAlpha, 1f, 1f, 1f);
                break;
            // Stops every particle system and waits until the total live particle count is zero,
            // then turns the SpriteStudio camera off.
            case 1027:
                var num3 = 0;
                for (var l = 0; l < ptclCnt; l++)
                {
                    if (mcParticles[l].isPlaying)
                    {
                        mcParticles[l].Stop();
                    }

                    num3 += mcParticles[l].particleCount;
                }

                if (num3 < 1)
                {
                    getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
                    fz++;
                }

                break;
            // Waits for the finish effect, deletes it and ends this task. Moving past 1028 leaves
            // no matching case, so nothing further runs here.
            case 1028:
                if (finalEfx.finished())
                {
                    finalEfx.setDelete();
                    taskDead();
                    taskOut();
                    fz++;
                }

                break;
        }

        // Everything below runs only while alive: head and body tracking, hand beam timing and
        // soul spawning.
        if (fz < DeadSTANo)
        {
            if (faceActive)
            {
                var num4 = 0;
                // Horizontal offset from the head to the player. It is bucketed as above 80 → 2,
                // above 40 → 1, below -80 → -2, below -40 → -1, otherwise 0.
                var num5 = pl.getPlayerPositon().x - atenHead.transform.position.x;
                if (bodyMoving)
                {
                    if (mainSS.AnimeEndFlag)
                    {
                        bodyMoving = false;
                    }
                }
                else
                {
                    if (num5 > 80f)
                    {
                        num4 = 2;
                    }
                    else if (num5 > 40f)
                    {
                        num4 = 1;
                    }
                    else if (num5 < -80f)
                    {
                        num4 = -2;
                    }
                    else if (num5 < -40f)
                    {
                        num4 = -1;
                    }

                    var flag4 = false;
                    var num7 = -1;
                    // The body moves one bucket per blend and has extra hysteresis. At -2 it stays
                    // unless the player is right of 40, at ±1 it moves outward for either bucket
                    // on that side, and at 2 it stays unless the player is left of -40.
                    switch (bodyPos)
                    {
                        case -2:
                            switch (num4)
                            {
                                case -2:
                                case -1:
                                case 0:
                                    break;
                                default:
                                    flag4 = true;
                                    num7 = 1;
                                    break;
                            }

                            break;
                        case -1:
                            switch (num4)
                            {
                                case -2:
                                case -1:
                                    flag4 = true;
                                    num7 = 2;
                                    break;
                                case 0:
                                    break;
                                default:
                                    flag4 = true;
                                    num7 = 0;
                                    break;
                            }

                            break;
                        case 0:
                            switch (num4)
                            {
                                case 0:
                                    break;
                                case -2:
                                case -1:
                                    flag4 = true;
                                    num7 = 1;
                                    break;
                                default:
                                    flag4 = true;
                                    num7 = 3;
                                    break;
                            }

                            break;
                        case 1:
                            switch (num4)
                            {
                                case 1:
                                case 2:
                                    flag4 = true;
                                    num7 = 4;
                                    break;
                                case 0:
                                    break;
                                default:
                                    flag4 = true;
                                    num7 = 0;
                                    break;
                            }

                            break;
                        case 2:
                            switch (num4)
                            {
                                case 0:
                                case 1:
                                case 2:
                                    break;
                                default:
                                    flag4 = true;
                                    num7 = 3;
                                    break;
                            }

                            break;
                    }

                    if (flag4)
                    {
                        switch (num7)
                        {
                            case 0:
                                bodyPos = 0;
                                break;
                            case 1:
                                bodyPos = -1;
                                break;
                            case 2:
                                bodyPos = -2;
                                break;
                            case 3:
                                bodyPos = 1;
                                break;
                            case 4:
                                bodyPos = 2;
                                break;
                        }

                        // Adds the variant offset to the down or wait base id. For example,
                        // turning to +1 in wait mode plays waitId + 3.
                        num7 += downMode ? downId : waitId;
                        mainSS.setCompletionAnime(num7, 0, faceMoveFrame);
                        bodyMoving = true;
                    }
                }

                if (faceMoving)
                {
                    if (headSS.AnimeEndFlag)
                    {
                        faceMoving = false;
                    }
                }
                else
                {
                    if (num5 > 80f)
                    {
                        num4 = 2;
                    }
                    else if (num5 > 40f)
                    {
                        num4 = 1;
                    }
                    else if (num5 < -80f)
                    {
                        num4 = -2;
                    }
                    else if (num5 < -40f)
                    {
                        num4 = -1;
                    }

                    var flag5 = false;
                    var num8 = -1;
                    // The head follows the bucket exactly, one step per blend. For example, a
                    // player 90 to the right takes the head from 0 to 1, then to 2 after the next
                    // blend ends.
                    switch (facePos)
                    {
                        case -2:
                            if (num4 != -2)
                            {
                                flag5 = true;
                                num8 = 1;
                            }

                            break;
                        case -1:
                            switch (num4)
                            {
                                case -2:
                                    flag5 = true;
                                    num8 = 2;
                                    break;
                                case -1:
                                    break;
                                default:
                                    flag5 = true;
                                    num8 = 0;
                                    break;
                            }

                            break;
                        case 0:
                            switch (num4)
                            {
                                case 0:
                                    break;
                                case -2:
                                case -1:
                                    flag5 = true;
                                    num8 = 1;
                                    break;
                                default:
                                    flag5 = true;
                                    num8 = 3;
                                    break;
                            }

                            break;
                        case 1:
                            switch (num4)
                            {
                                case 2:
                                    flag5 = true;
                                    num8 = 4;
                                    break;
                                case 1:
                                    break;
                                default:
                                    flag5 = true;
                                    num8 = 0;
                                    break;
                            }

                            break;
                        case 2:
                            if (num4 != 2)
                            {
                                flag5 = true;
                                num8 = 3;
                            }

                            break;
                    }

                    if (flag5)
                    {
                        switch (num8)
                        {
                            case 0:
                                facePos = 0;
                                break;
                            case 1:
                                facePos = -1;
                                break;
                            case 2:
                                facePos = -2;
                                break;
                            case 3:
                                facePos = 1;
                                break;
                            case 4:
                                facePos = 2;
                                break;
                        }

                        num8 += downMode ? downId : waitId;
                        headSS.setCompletionAnime(num8, 0, faceMoveFrame);
                        faceMoving = true;
                    }
                }

                // Left hand cycle: while idle with beams on and its effect waiting, it charges
                // after 61 frames. A charging hand fires when beams turn off. A firing hand
                // returns to idle when its animation ends.
                switch (handLPos)
                {
                    case 0:
                        if (beamActive && efxL.isWaiting())
                        {
                            leftCounter++;
                            // The counter keeps its value when the charge conditions drop out, so
                            // an interrupted wait resumes where it stopped.
                            if (leftCounter > 60)
                            {
                                leftCounter = 0;
                                handLSS.setAnime(armPreId, 1, 0, Speed);
                                handLPos = 1;
                                efxL.startAtenCharge();
                            }
                        }

                        break;
                    case 1:
                        if (!beamActive)
                        {
                            shotBeamCall(ObjectDirection.LEFT);
                        }

                        break;
                    default:
                        if (handLSS.AnimeEndFlag)
                        {
                            handLPos = 0;
                            handLSS.setAnime(armWaitId, 0, 0, Speed);
                        }

                        break;
                }

                // Right hand: the same cycle as the left, using its own counter and effect.
                switch (handRPos)
                {
                    case 0:
                        if (beamActive && efxR.isWaiting())
                        {
                            rightCounter++;
                            if (rightCounter > 60)
                            {
                                rightCounter = 0;
                                handRSS.setAnime(armPreId, 1, 0, Speed);
                                handRPos = 1;
                                efxR.startAtenCharge();
                            }
                        }

                        break;
                    case 1:
                        if (!beamActive)
                        {
                            shotBeamCall(ObjectDirection.RIGHT);
                        }

                        break;
                    default:
                        if (handRSS.AnimeEndFlag)
                        {
                            handRPos = 0;
                            handRSS.setAnime(armWaitId, 0, 0, Speed);
                        }

                        break;
                }
            }

            // While souls are enabled and below maxSouls, one soul spawns each time the counter
            // passes soulIntervalFrames. With 30, that is every 31 frames.
            if (soulActive)
            {
                if (soulCount < maxSouls)
                {
                    soulIntervalCount++;
                    if (soulIntervalCount > soulIntervalFrames)
                    {
                        soulIntervalCount = 0;
                        soulCount++;
                        ObjectDirection dir;
                        // Values 1, 4, 5, 8 and 9 send a soul LEFT, and any other value sends it
                        // RIGHT.
                        switch (MoveCharacterBase.getRandom(10))
                        {
                            case 1:
                            case 4:
                            case 5:
                            case 8:
                            case 9:
                                dir = ObjectDirection.LEFT;
                                break;
                            default:
                                dir = ObjectDirection.RIGHT;
                                break;
                        }

                        ScarabSoul component;
                        // A LEFT-bound soul spawns at the right soul joint and a RIGHT-bound one
                        // at the left joint. Each gets its own SE, released from the SE player.
                        if (dir == ObjectDirection.LEFT)
                        {
                            component = Instantiate(soulPrefab, soulRJoint.transform.position, Quaternion.identity)
                                .GetComponent<ScarabSoul>();
                            sys.getL2SystemCore().seManager.releaseGameObjectFromPlayer(
                                sys.getL2SystemCore().seManager.playSE(soulRJoint, 236, 0.8f, 1.2f));
                        }
                        else
                        {
                            component = Instantiate(soulPrefab, soulLJoint.transform.position, Quaternion.identity)
                                .GetComponent<ScarabSoul>();
                            sys.getL2SystemCore().seManager.releaseGameObjectFromPlayer(
                                sys.getL2SystemCore().seManager.playSE(soulLJoint, 236, 0.8f, 1.2f));
                        }

                        component.initTask();
                        component.setAtenLa(this, dir);
                    }
                }
                else
                {
                    // While at the limit, the counter is held at 0, so a freed slot still waits a
                    // full interval before the next spawn.
                    soulIntervalCount = 0;
                }
            }
        }

        // Runs every frame, including the death states, so the parts stay joined while they fade.
        fixAnimePosition();
        // Hard-mode fire. States 0 and 1 fire once each time groundFirst returns true. States 2
        // and 3 repeat every fireFrm frames, or when groundFirst returns true. State 4 finishes
        // the current burst and falls back to 0.
        if (hardMode)
        {
            switch (fireSta)
            {
                case 0:
                    if (result)
                    {
                        fireSS.setAnimeActive(true);
                        fireSS.setAnime(fireId, 1, 0, Speed);
                        // Attack power for the fire animation is overridden with firePower, then
                        // cleared again when the animation ends.
                        fireSS.setOverRidePower(firePower, firePower);
                        playSE(61, 1f, 0.85f);
                        fireSta++;
                    }

                    break;
                case 1:
                    if (fireSS.AnimeEndFlag)
                    {
                        fireSS.deleteOverRidePower();
                        fireSS.setAnime(0, 0);
                        fireSS.setAnimeActive(false);
                        fireSta = 0;
                    }

                    break;
                case 2:
                    fireCnt++;
                    // For example, fireFrm 360 fires every 361 frames in stages 3 and up, sooner
                    // if the boss just returned to waiting.
                    if (fireCnt > fireFrm || result)
                    {
                        fireCnt = 0;
                        fireSS.setAnimeActive(true);
                        fireSS.setAnime(fireId, 1, 0, Speed);
                        fireSS.setOverRidePower(firePower, firePower);
                        playSE(61, 1f, 0.85f);
                        fireSta++;
                    }

                    break;
                case 3:
                    if (fireSS.AnimeEndFlag)
                    {
                        fireSS.deleteOverRidePower();
                        fireSS.setAnime(0, 0);
                        fireSS.setAnimeActive(false);
                        fireSta = 2;
                    }

                    break;
                default:
                    if (fireSS.AnimeEndFlag)
                    {
                        fireSS.deleteOverRidePower();
                        fireSS.setAnime(0, 0);
                        fireSS.setAnimeActive(false);
                        fireSta = 0;
                    }

                    break;
            }

            fireSS.forceUpdate();
        }

        return true;
    }

    /// <summary>
    /// Destroys the colour blends on head, body and hands, and drops container and joint references
    /// before the base teardown. The base container's blend is not destroyed here.
    /// </summary>
    public override void Final()
    {
        headSS.destroyColorBlend();
        mainSS.destroyColorBlend();
        handLSS.destroyColorBlend();
        handRSS.destroyColorBlend();
        headSS = null;
        mainSS = null;
        handLSS = null;
        handRSS = null;
        baseSS = null;
        fireSS = null;
        soulLJoint = null;
        soulRJoint = null;
        base.Final();
    }
}
