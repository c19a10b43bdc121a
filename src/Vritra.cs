/*
 * Runs a dragon boss built from nine SpriteStudio parts. The boss walks against a scrolling stage,
 * jumps on a fixed walk-cycle schedule and attacks with breath, rolling fire, needles, a front-arm
 * swipe and landing splashes. groundInit binds the parts, their joint objects and the animation
 * indices. resetActionCharacter then loads the level-scaled parameters and starts the entry fall
 * (fz 100). Each frame, groundFirst steps the fz movement machine and the separate arm, breath,
 * needle and head-damage machines, then joins the parts with dockAnime and only after that spawns
 * any queued shot or splash. groundBack reacts to damage by entering mad mode, interrupting a
 * breath or starting the death sequence that ends in taskOut.
 */
using UnityEngine;
using L2MobTask;

public class Vritra : GroundCharacter
{

    /// <summary>
    /// Prefabs copied for each breath, rolling fire, splash and needle. Every copy is handed
    /// scrollCon when it is set up, so it can follow the stage scroll.
    /// </summary>
    public GameObject VritraBressObject;
    public GameObject VritraRollingFireObject;
    public GameObject VritraSplashObject;
    public GameObject VritraNeedleObject;
    public VritraScrollController scrollCon;

    [Space]
    public GameObject finalEfxObject;
    /// <summary>
    /// Created when the death animation first finishes (fz 255). In fz 257 it is polled through
    /// finished() before the boss removes itself.
    /// </summary>
    private BossStageFinishEfx finalEfx;

    /// <summary>
    /// Filled from SSContainers indices 0 to 8 in this order, so the inspector array must keep that
    /// order. mainSS is the root that every other part targets.
    /// </summary>
    private SpriteStudioContainer headSS;
    private SpriteStudioContainer neckSS;
    private SpriteStudioContainer armBSS;
    private SpriteStudioContainer armFSS;
    private SpriteStudioContainer bodySS;
    private SpriteStudioContainer mainSS;
    private SpriteStudioContainer legBSS;
    private SpriteStudioContainer legFSS;
    private SpriteStudioContainer tailSS;

    /// <summary>
    /// Joint pairs, named child-to-parent: the first object lives on the child part and the second
    /// on its parent. dockAnime passes them to jointToOtherParts as (child joint, parent joint).
    /// </summary>
    private GameObject jointHeadToNeck;
    private GameObject jointNeckToHead;
    private GameObject jointNeckToBody;
    private GameObject jointBodyToNeck;
    private GameObject jointAFToBody;
    private GameObject jointABToBody;
    private GameObject jointBodyToArm;
    private GameObject jointBodyToMain;
    private GameObject jointMainToBody;
    private GameObject jointLFToMain;
    private GameObject jointLBToMain;
    private GameObject jointTailToMain;
    private GameObject jointMainToLeg;

    private GameObject bressPoint;
    private GameObject backShotPoint;
    private GameObject wavePoint;

    /// <summary>
    /// Animation indices are looked up only on mainSS but passed to every part. All nine parts must
    /// therefore store the same animations at the same index numbers.
    /// </summary>
    private int attack1Id;
    private int attack2Id;
    private int attack3Id;
    private int attackArmId;
    private int attackArmPreId;
    private int attackPreId;
    private int baseId;
    private int damageId;
    private int deadId;
    private int jumpId;
    private int jumpPreId;
    private int jumpEndId;
    private int jumpUpId;
    private int startId;
    private int waitId;
    private int walkId;

    /// <summary>
    /// Sample points for water entry and exit. tailEnv, frontEnv and backEnv hold 0 while the
    /// matching point is out of water and 1 while it is in, so the splash effect fires once per
    /// crossing.
    /// </summary>
    private GameObject tailPoint;
    private GameObject frontPoint;
    private GameObject backPoint;

    //ブレス最大数
    public int baseFireSpreadPower = 1;
    private int tailEnv;
    private int frontEnv;
    private int backEnv;

    //ブレス飛距離の上限
    public float baseFireSpreadSpeed = 1f;
    //針の数
    public int baseNeedlePower = 1;
    //針の飛距離
    public float baseNeedleSpeed = 1f;
    //ころころ炎の数
    public int baseRollingFirePower = 1;
    //ころころ炎の飛距離の上限
    public float baseRollingFireSpeed = 1f;
    //前足攻撃力
    public int baseArmPower = 1;
    //放電攻撃力
    public int baseWavePower = 1;
    //放電数
    public int baseWaves = 7;

    //針の発射間隔
    public int baseNeedleIntervalFrame = 120;
    //通常ブレスの間隔
    public int baseShotIntervalFrame = 300;
    //ころころ炎を吐くまでの大きな間隔
    public int baseLongIntervalFrame = 600;

    /// <summary>
    /// Each hardest value is paired with the base value of the same name and handed to
    /// getLevelModValue in resetParameter. The results become the working values below.
    /// </summary>
    public int hardestFireSpreadPower = -1;
    public float hardestFireSpreadSpeed = -1f;
    public int hardestNeedlePower = -1;
    public float hardestNeedleSpeed = -1f;
    public int hardestRollingFirePower = -1;
    public float hardestRollingFireSpeed = -1f;
    public int hardestArmPower = -1;
    public int hardestWavePower = -1;
    public int hardestWaves = -1;

    /// <summary>
    /// The interval values are frame counts. The breath waits count down once per groundFirst call,
    /// and the needle wait counts up.
    /// </summary>
    public int hardestNeedleIntervalFrame = 1;
    public int hardestShotIntervalFrame = -1;
    public int hardestLongIntervalFrame = -1;



    /// <summary>
    /// Fraction of the HP at reset below which mad mode starts. With 1000 HP and 0.2, madHp is 200,
    /// and the first damage that leaves nowHp under 200 switches the mode.
    /// </summary>
    public float madModeHp = 0.2f;
    /// <summary>
    /// hyperMode is set when nowGameLevel is at least this value. It selects the two-jump pattern,
    /// the 16-step breath cycle, the random splash types and the five-needle volleys.
    /// </summary>
    public int hyperModeDifficulty = 5;

    private float walkSpd;
    private int longInterval;
    private int shortInterval;

    private int spreadPower;
    private float spreadSpeed;
    private int rollingPower;
    private float rollingSpeed;
    private float rollingCoreSpeed;
    private int needlePower;
    private float needleSpeed;
    private int wavePow;
    private int waveCnt;


    /// <summary>
    /// Home x position, taken from startPosition. It is the upper bound for x in walking and
    /// jumping, and the boss is snapped back to it after the last landing.
    /// </summary>
    private float mainPosX;

    /// <summary>
    /// Breath state: atkCount indexes the interval and shot patterns, atkWait counts frames down to
    /// the next breath, and atkSta is the breath state (0 idle up to 5 head rejoin).
    /// </summary>
    private int atkCount;
    private int atkWait;
    private int atkSta;
    /// <summary>
    /// armSta: 0 idle, 1 watching for the player, 2 wind-up, 3 swipe. dmgSta: 0 normal, 1 head
    /// blending into the damage pose, 2 head blending back to the main animation.
    /// </summary>
    private int armSta;
    private bool canAtk;
    private bool hyperMode;
    private bool backJump;
    private bool madMode;
    private int madHp;

    /// <summary>
    /// The animation index and target frame that head and neck blend back into after a damage or
    /// breath pose. This lets them rejoin the main part in step.
    /// </summary>
    private int dmgBackUpId;
    private int dmgBackUpFrame;

    private int dmgSta;

    private int walkCount;

    private int needleInterval;
    private int needleWait;
    private int needleCount;

    /// <summary>
    /// shotDeg is the aim in degrees, chosen in breath state 3. shotMode queues one projectile for
    /// the same frame: 1 is a breath spread and 2 is rolling fire. The shot methods clear it back
    /// to 0.
    /// </summary>
    private float shotDeg;
    private byte shotMode;

    /// <summary>
    /// walkSpd1 is the backward walk speed and baseScrollSpd the nominal scroll. scrollSpd ramps
    /// toward targetScrollSpd, so speed changes are gradual.
    /// </summary>
    private float walkSpd1;
    private float scrollSpd;
    private float baseScrollSpd;
    private float targetScrollSpd;

    private bool preJump;
    private int efxCount;

    private bool splashFlg;


    /// <summary>
    /// Sets the body size and gravity, binds the parts and joints, and puts the boss on the ground
    /// line at y -96. It finishes by resetting the boss, which leaves it in the entry fall state.
    /// </summary>
    public override void groundInit()
    {
        height = 89f;
        width = 240f;
        gravity = 0.25f;
        scrollSpd = 0;

        headSS = SSContainers[0];
        neckSS = SSContainers[1];
        armBSS = SSContainers[2];
        armFSS = SSContainers[3];
        bodySS = SSContainers[4];
        mainSS = SSContainers[5];
        legBSS = SSContainers[6];
        legFSS = SSContainers[7];
        tailSS = SSContainers[8];

        // Every part starts in additive colour blend with colour (1,0,0,0). Adding zero leaves the
        // sprites unchanged, while the damage flash later raises only the head's red channel.
        for (int i = 0; i < SSContainers.Length; ++i)
        {
            SSContainers[i].initSSData();
            SSContainers[i].startColorBlend();
            SSContainers[i].setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            SSContainers[i].setColor(1f, 0f, 0f, 0f);
        }

        // Every part except mainSS is rooted to the main part, so all of them move together with
        // it.
        headSS.setTargetRoot(mainSS);
        neckSS.setTargetRoot(mainSS);
        armBSS.setTargetRoot(mainSS);
        armFSS.setTargetRoot(mainSS);
        bodySS.setTargetRoot(mainSS);
        legBSS.setTargetRoot(mainSS);
        legFSS.setTargetRoot(mainSS);
        tailSS.setTargetRoot(mainSS);

        jointHeadToNeck = headSS.getPartsJointObject("joint_head");
        jointNeckToHead = neckSS.getPartsJointObject("joint_head");
        jointNeckToBody = neckSS.getPartsJointObject("joint_Neck");
        jointBodyToNeck = bodySS.getPartsJointObject("joint_Neck");
        jointAFToBody = armFSS.getPartsJointObject("joint_Arm");
        jointABToBody = armBSS.getPartsJointObject("joint_Arm");
        jointBodyToArm = bodySS.getPartsJointObject("joint_Arm");
        jointBodyToMain = bodySS.getPartsJointObject("joint_Body");
        jointMainToBody = mainSS.getPartsJointObject("joint_Body");
        jointLFToMain = legFSS.getPartsJointObject("joint_Leg");
        jointLBToMain = legBSS.getPartsJointObject("joint_Leg");
        jointTailToMain = tailSS.getPartsJointObject("joint_Leg");
        jointMainToLeg = mainSS.getPartsJointObject("joint_Leg");



        attack1Id = mainSS.getAnimeIndexNo("attack1");
        attack2Id = mainSS.getAnimeIndexNo("attack2");
        attack3Id = mainSS.getAnimeIndexNo("attack3");
        attackArmId = mainSS.getAnimeIndexNo("attackArm");
        attackArmPreId = mainSS.getAnimeIndexNo("attackArmPre");
        attackPreId = mainSS.getAnimeIndexNo("attackPre");
        baseId = mainSS.getAnimeIndexNo("base");
        damageId = mainSS.getAnimeIndexNo("damage");
        deadId = mainSS.getAnimeIndexNo("dead");
        jumpId = mainSS.getAnimeIndexNo("jump");
        jumpPreId = mainSS.getAnimeIndexNo("jumpPre");
        jumpEndId = mainSS.getAnimeIndexNo("jumpEnd");
        jumpUpId = mainSS.getAnimeIndexNo("jumpUp");
        startId = mainSS.getAnimeIndexNo("start");
        waitId = mainSS.getAnimeIndexNo("wait");
        walkId = mainSS.getAnimeIndexNo("walk");



        // Spawn points that move with the animated parts: the breath comes from the head, the
        // needles from the body and the splashes from the front foot collider.
        bressPoint = headSS.getPartsJointObject("bress");
        backShotPoint = bodySS.getPartsJointObject("backshot");
        wavePoint = legFSS.getParts("colliderFoot");

        scrollCon.initVritraScrollController(sys, this);

        Speed = 1f;
        actionPosition = transform.position;
        // y -96 is the ground line. The landing checks in fz 6 and 100 snap the boss back to it.
        actionPosition.y = -96f;
        startPosition = actionPosition;

        pl = sys.getPlayer();

        // Moves the back leg one unit and the back arm 0.8 units further along z than where the
        // prefab placed them, which separates them in depth from the other parts.
        Vector3 bPos = legBSS.MyObject.transform.localPosition;
        ++bPos.z;
        legBSS.MyObject.transform.localPosition = bPos;

        bPos = armBSS.MyObject.transform.localPosition;
        bPos.z += 0.8f;
        armBSS.MyObject.transform.localPosition = bPos;


        // mainPosX is read after the reset, from startPosition, which was built from the transform
        // position above.
        resetActionCharacter(true);
        mainPosX = startPosition.x;


        tailPoint = tailSS.getParts("tail5");
        frontPoint = legFSS.getParts("foot0");
        backPoint = legBSS.getParts("foot0b");
        tailEnv = 0;
        frontEnv = 0;
        backEnv = 0;

        // One shared particle system serves all three water sample points. Each new crossing moves
        // it to the new point and restarts it.
        waterParticle = Instantiate(getL2Core()._waterParticleBig).GetComponent<ParticleSystem>();
        waterParticle.gameObject.SetActive(true);
        renderCheckSkip = true;
    }





    /// <summary>
    /// Runs only when the base reset succeeds. Every tunable is then rebuilt from its base and
    /// hardest pair for the current game level, so a later change to nowGameLevel takes effect at
    /// the next reset.
    /// </summary>
    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            spreadPower = getLevelModValue(baseFireSpreadPower, hardestFireSpreadPower);
            spreadSpeed = getLevelModValue(baseFireSpreadSpeed, hardestFireSpreadSpeed);

            rollingPower = getLevelModValue(baseRollingFirePower, hardestRollingFirePower);
            rollingSpeed = getLevelModValue(baseRollingFireSpeed, hardestRollingFireSpeed);

            needlePower = getLevelModValue(baseNeedlePower, hardestNeedlePower);
            needleSpeed = getLevelModValue(baseNeedleSpeed, hardestNeedleSpeed);

            weaponAttackPower = getLevelModValue(baseArmPower, hardestArmPower);

            wavePow = getLevelModValue(baseWavePower, hardestWavePower);
            waveCnt = getLevelModValue(baseWaves, hardestWaves);

            shortInterval = getLevelModValue(baseShotIntervalFrame, hardestShotIntervalFrame);
            longInterval = getLevelModValue(baseLongIntervalFrame, hardestLongIntervalFrame);
            needleInterval = getLevelModValue(baseNeedleIntervalFrame, hardestNeedleIntervalFrame);

            if (nowGameLevel >= hyperModeDifficulty)
            {
                hyperMode = true;
            }
            else
            {
                hyperMode = false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// With total_reset, nowHp is forced to 1 so the reset always proceeds. When called without it
    /// after HP has reached zero, the boss leaves through taskOut instead.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset) nowHp = 1;

        if (nowHp > 0)
        {
            if (resetParameter())
            {
                // Puts the boss in the entry fall (fz 100) and clears the breath, arm, needle-wait
                // and damage states. walkCount and needleCount are not cleared, so their cycles
                // continue from where they were.
                actionPosition.y = -96f;

                fz = 100;
                atkCount = 0;
                atkWait = 0;
                atkSta = 0;
                armSta = 0;
                needleWait = 0;
                scrollSpd = 0;
                dmgSta = 0;

                // Uses nowHp as it stands after resetParameter. Rounding means a small HP such as
                // 3 gives madHp 1, and mad mode then needs nowHp to fall to 0, which groundBack
                // treats as death first.
                madHp = Mathf.RoundToInt(nowHp * madModeHp);
                
                // The doubling happens after the level lookup, so a level value of 1 gives a
                // breath speed of 2. The rolling-fire core speed is 1.4 times the rolling speed,
                // for example 1 gives 1.4.
                spreadSpeed *= 2;
                rollingCoreSpeed = rollingSpeed * 1.4f;

                weaponAttackPower = bodyAttackPower;

                locMode = preLocMode = LocationMode.AIR;

                hSpeed = 0;
                vSpeed = 0;

                makeSpeedParameters();

                // Part animations stay frozen during the entry fall. fz 100 switches them back on
                // at touchdown.
                for (int i = 0; i < SSContainers.Length; ++i)
                {
                    SSContainers[i].setAnimeActive(false);
                }

                canAtk = false;
                madMode = false;
                preJump = false;
                splashFlg = false;
            }
        }
        else
        {
            taskOut();
        }

    }



    /// <summary>
    /// Derives the scroll and walk speeds from Speed. At Speed 1, baseScrollSpd is 0.25 and
    /// walkSpd1 is (150+30)*0.25/150 = 0.3, so walking nets 0.25-0.3 = -0.05 per frame. At Speed
    /// 1.2 these become 0.3 and 0.36.
    /// </summary>
    private void makeSpeedParameters()
    {
        float fireLimit = 150f / Speed;
        float rollingLimit = 30f / Speed;

        baseScrollSpd = 0.25f * Speed;
        walkSpd1 = ((fireLimit + rollingLimit) * baseScrollSpd) / fireLimit;
    }

    /// <summary>
    /// The walk speed follows user flags 1 and 2 in the main animation, so the boss advances only
    /// on the animation's stepping frames. On a flag 2 frame during a pre-jump walk, canAtk is
    /// dropped, which stops all attacks before the jump begins.
    /// </summary>
    private void setWalkSpd()
    {
        if (mainSS.getAnimeFlag(1) != 0)
        {
            walkSpd = walkSpd1;
        }
        else if (mainSS.getAnimeFlag(2) != 0)
        {
            walkSpd = walkSpd1;
            if (preJump) canAtk = false;
        }
        else
        {
            walkSpd = 0;
        }
    }

    private void setTargetSpeed()
    {
        targetScrollSpd = baseScrollSpd;
    }

    /// <summary>
    /// Body, main, both legs and the back arm always switch animations. Head and neck switch only
    /// while no breath or damage sequence owns them. The front arm and tail switch only when
    /// tailSet is true, because armAttackAction and the tail's wait loop otherwise drive them.
    /// </summary>
    private void setAnimation(int animeId, int loop, bool tailSet = false)
    {
        bodySS.setAnime(animeId, loop, 0, Speed);
        mainSS.setAnime(animeId, loop, 0, Speed);
        legBSS.setAnime(animeId, loop, 0, Speed);
        legFSS.setAnime(animeId, loop, 0, Speed);
        armBSS.setAnime(animeId, loop, 0, Speed);

        if (dmgSta == 0 && atkSta == 0)
        {
            headSS.setAnime(animeId, loop, 0, Speed);
            neckSS.setAnime(animeId, loop, 0, Speed);
        }

        if (tailSet)
        {
            armFSS.setAnime(animeId, loop, 0, Speed);
            tailSS.setAnime(animeId, loop, 0, Speed);
        }
    }

    /// <summary>
    /// Blends all nine parts into frame 0 of animeId over the given number of frames. Unlike
    /// setAnimation, it takes over head, neck, front arm and tail as well.
    /// </summary>
    private void setCompletionAnimation(int animeId, int frame)
    {
        bodySS.setCompletionAnime(animeId, 0, frame, Speed);
        mainSS.setCompletionAnime(animeId, 0, frame, Speed);
        legBSS.setCompletionAnime(animeId, 0, frame, Speed);
        legFSS.setCompletionAnime(animeId, 0, frame, Speed);

        headSS.setCompletionAnime(animeId, 0, frame, Speed);
        neckSS.setCompletionAnime(animeId, 0, frame, Speed);
        armBSS.setCompletionAnime(animeId, 0, frame, Speed);
        armFSS.setCompletionAnime(animeId, 0, frame, Speed);
        tailSS.setCompletionAnime(animeId, 0, frame, Speed);
    }

    /// <summary>
    /// The splash is only flagged here. groundFirst spawns it after dockAnime, when the front-foot
    /// spawn point has been moved to its landed position.
    /// </summary>
    private void landingAction()
    {
        setAnimation(jumpEndId, 1, true);
        splashFlg = true;
    }

    /// <summary>
    /// Spawns waveCnt splashes starting at the front foot and stepping 25 units to the left. Each
    /// one gets 5 * i as its third argument. With waveCnt 7, they span from the foot x down to 150
    /// units left of it.
    /// </summary>
    private void setSplash()
    {
        GameObject nobj;
        VritraSplash waveObj;
        Vector3 wavePos = wavePoint.transform.position;
        playSE(275, 1f, 1f);
        if (hyperMode)
        {
            int pType = 0;
            bool effectFlg = true;
            for (int i = 0; i < waveCnt; ++i)
            {
                nobj = (GameObject)Instantiate(VritraSplashObject, actionPosition, Quaternion.identity);
                waveObj = nobj.GetComponent<VritraSplash>();
                waveObj.initTask();
                // Chooses a random splash type in hyper mode: values 2, 15 and 28 give type 1,
                // values 17 and 21 give type 2, and value 0 gives type 3 only the first time in
                // this call (later zeros give type 1). All other values give type 0.
                switch (getRandom(30))
                {
                    case 2:
                    case 15:
                    case 28:
                        pType = 1;
                        break;
                    case 0:
                        if (effectFlg)
                        {
                            effectFlg = false;
                            pType = 3;
                        }
                        else
                        {
                            pType = 1;
                        }
                        break;
                    case 17:
                    case 21:
                        pType = 2;
                        break;
                    default:
                        pType = 0;
                        break;
                }
                waveObj.setSplashParameter(scrollCon, wavePos, 5 * i, wavePow, pType);
                wavePos.x -= 25f;
            }
        }
        else
        {
            for (int i = 0; i < waveCnt; ++i)
            {
                nobj = (GameObject)Instantiate(VritraSplashObject, actionPosition, Quaternion.identity);
                waveObj = nobj.GetComponent<VritraSplash>();
                waveObj.initTask();
                waveObj.setSplashParameter(scrollCon, wavePos, 5 * i, wavePow, 0);
                wavePos.x -= 25f;
            }
        }
        
    }

    /// <summary>
    /// Restarts the walk loop and returns the state machine to walking (fz 1). forceTail also
    /// resets the front arm and tail.
    /// </summary>
    private void startWalk(bool forceTail = false)
    {
        setAnimation(walkId, 1, forceTail);
        fz = 1;
    }

    /// <summary>
    /// Called each time a walk loop ends. walkCount is advanced and wrapped to 0..17. In both hyper
    /// branches and the normal non-mad branch, steps 1, 7 and 13 are pre-jump walks and steps 2, 8
    /// and 14 start a jump, which gives 3 jumps per 18 steps. forceTail is true only after a
    /// landing and restores canAtk.
    /// </summary>
    private void actionBranch(bool forceTail = false)
    {
        ++walkCount;
        backJump = false;
        if (forceTail) canAtk = true;
        preJump = false;

        if (hyperMode)
        {
            if (madMode)
            {
                walkCount %= 18;
                switch (walkCount)
                {
                    case 1:
                    case 7:
                    case 13:
                        preJump = true;
                        startWalk(forceTail);
                        break;
                    case 2:
                    case 8:
                    case 14:
                        canAtk = false;
                        setAnimation(jumpPreId, 1, true);
                        fz = 4;
                        break;
                    default:
                        startWalk(forceTail);
                        break;
                }
            }
            else
            {
                walkCount %= 18;
                switch (walkCount)
                {
                    case 1:
                    case 7:
                    case 13:
                        preJump = true;
                        startWalk(forceTail);
                        break;
                    case 2:
                    case 8:
                    case 14:
                        canAtk = false;
                        setAnimation(jumpPreId, 1, true);
                        fz = 4;
                        break;
                    default:
                        startWalk(forceTail);
                        break;
                }
            }
        }
        else
        {
            // A non-hyper boss in mad mode adds steps 3 and 11 as pre-jump walks and steps 4 and
            // 12 as jumps, which gives 5 jumps per 18 walk steps.
            if (madMode)
            {
                walkCount %= 18;
                switch (walkCount)
                {
                    case 1:
                    case 3:
                    case 7:
                    case 11:
                    case 13:
                        preJump = true;
                        startWalk(forceTail);
                        break;
                    case 2:
                    case 4:
                    case 8:
                    case 12:
                    case 14:
                        canAtk = false;
                        setAnimation(jumpPreId, 1, true);
                        fz = 4;
                        break;
                    default:
                        startWalk(forceTail);
                        break;
                }
            }
            else
            {
                walkCount %= 18;
                switch (walkCount)
                {
                    case 1:
                    case 7:
                    case 13:
                        preJump = true;
                        startWalk(forceTail);
                        break;
                    case 2:
                    case 8:
                    case 14:
                        canAtk = false;
                        setAnimation(jumpPreId, 1, true);
                        fz = 4;
                        break;
                    default:
                        startWalk(forceTail);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Stops the boss from walking forward past its home x. Only the upper bound is enforced here;
    /// the jump states add a lower bound of -28.
    /// </summary>
    private void xLimitCheck()
    {
        if (actionPosition.x > mainPosX)
        {
            actionPosition.x = mainPosX;
        }
    }


    /// <summary>
    /// One frame of boss logic. The death states (255 to 257) return early, so during death no
    /// attacks, needles, shots, splashes or water effects run, while dockAnime still keeps the
    /// parts joined.
    /// </summary>
    public override bool groundFirst()
    {
        // ヴリトラ移動開始

        if (scrollSpd != targetScrollSpd)
        {
            // Moves scrollSpd 10% of baseScrollSpd per frame toward the target and clamps it when
            // it arrives. From 0 up to 0.25, it takes ten steps of 0.025.
            if (scrollSpd > targetScrollSpd)
            {
                scrollSpd -= baseScrollSpd * 0.1f;
                if (scrollSpd <= targetScrollSpd)
                {
                    scrollSpd = targetScrollSpd;
                }
            }
            else if (scrollSpd < targetScrollSpd)
            {
                scrollSpd += baseScrollSpd * 0.1f;
                if (scrollSpd >= targetScrollSpd)
                {
                    scrollSpd = targetScrollSpd;
                }
            }
        }

        // The stage is scrolled only by positive speeds. When the death sets the target to 0 and
        // the ramp reaches it, the scrolling stops.
        if (scrollSpd > 0) scrollCon.scrollAdd(scrollSpd);

        switch (fz)
        {
            case 0:
                hSpeed = scrollSpd;
                if (mainSS.AnimeEndFlag)
                {
                    startWalk();
                }
                break;
            // Walking: the boss moves with the scroll minus its walk speed. It decides its next
            // action whenever the main walk animation ends.
            case 1:
                hSpeed = scrollSpd;
                setWalkSpd();
                hSpeed -= walkSpd;
                if (mainSS.AnimeEndFlag)
                {
                    actionBranch();
                }

                xLimitCheck();
                break;
            // Waits until the damage, breath and arm sequences are all idle, then blends the whole
            // body into the jump wind-up over 10 frames.
            case 2:
                hSpeed = scrollSpd;
                if (dmgSta == 0 && atkSta == 0 && armSta == 0)
                {
                    setCompletionAnimation(jumpPreId, 10);
                    fz = 3;
                }
                break;
            case 3:
                hSpeed = scrollSpd;
                if (mainSS.AnimeEndFlag)
                {
                    setAnimation(jumpPreId, 1, true);
                    fz = 4;
                }
                break;
            // When the wind-up ends, the jump is launched with vSpeed = gravity*45 = 11.25.
            // Removing gravity each frame then gives roughly a 90-frame arc. hSpeed spreads the
            // horizontal travel over those 90 frames.
            case 4:
                hSpeed = scrollSpd;
                if (mainSS.AnimeEndFlag)
                {
                    setAnimation(jumpId, 0, true);
                    fz = 5;
                    playSE(157, 1f, 0.8f);

                    float frms = 90f;
                    float scrFrms = 120f / Speed;

                    // targetScrollSpd*120/Speed is 30 units at any Speed (for example 0.25*120 =
                    // 30). Hyper mode's first jump heads for x 12 and its second for mainPosX -
                    // 30. Non-hyper jumps drift back 30 units, -0.333 per frame.
                    if (hyperMode)
                    {
                        if (backJump)
                        {
                            hSpeed = ((mainPosX - (targetScrollSpd * scrFrms)) - actionPosition.x) / frms;
                        }
                        else
                        {
                            hSpeed = (12f - actionPosition.x) / frms;
                        }
                    }
                    else
                    {
                        hSpeed = -(targetScrollSpd * scrFrms) / frms;
                    }

                    vSpeed = gravity * (frms * 0.5f);
                }
                break;
            // Rising and falling under gravity until the boss is falling and below y -72. It then
            // moves to fz 6. During the whole airborne phase, x is clamped between -28 and
            // mainPosX.
            case 5:
                if (vSpeed < 0 && actionPosition.y < -72)
                {
                    fz = 6;
                }
                else
                {
                    vSpeed -= gravity;
                    if (vSpeed < terminalVelocity)
                    {
                        vSpeed = terminalVelocity;
                    }
                }
                if (actionPosition.x > mainPosX)
                {
                    actionPosition.x = mainPosX;
                }
                else if (actionPosition.x < -28)
                {
                    actionPosition.x = -28;
                }

                break;
            // fz 6 no longer subtracts gravity, so the fall continues at the speed it had when it
            // passed y -72. At y -96 it snaps to the ground and starts the landing animation.
            case 6:
                if (vSpeed < 0 && actionPosition.y < -96)
                {
                    // sec is the number of frames left in the current main animation, raised to 1
                    // when it is 0 so the division cannot be by zero. For example, 10 frames left
                    // and a 20-unit gap to mainPosX give hSpeed 2.
                    int sec = mainSS.getFrameCountInAnimation(mainSS.CurrentAnimeIndex) - mainSS.getCurrentFrameNo();
                    actionPosition.y = -96;
                    vSpeed = 0;
                    hSpeed = 0;
                    if (sec == 0) ++sec;
                    if (hyperMode && backJump)
                    {
                        hSpeed = (mainPosX - actionPosition.x) / (float)sec;
                    }
                    landingAction();
                }
                else if (vSpeed == 0) hSpeed = scrollSpd;

                // In hyper mode, the first landing chains straight into a second wind-up that
                // returns toward home. Any other landing resumes walking with the arm and tail
                // reset and the position snapped to (mainPosX, -96).
                if (mainSS.AnimeEndFlag)
                {
                    if (hyperMode && !backJump)
                    {
                        backJump = true;
                        setAnimation(jumpPreId, 1, true);
                        fz = 4;
                    }
                    else
                    {
                        actionBranch(true);
                        actionPosition.y = -96;
                        vSpeed = 0;
                        hSpeed = 0;
                        actionPosition.x = mainPosX;
                    }
                }
                break;
            // Entry fall: gravity only, with animations frozen, until y drops below the ground
            // line. At that point the parts are unfrozen and the start animation plays.
            case 100:
                // 初期ジャンプ
                if (actionPosition.y < -96)
                {
                    actionPosition.y = -96;
                    vSpeed = 0;
                    hSpeed = 0;
                    for (int i = 0; i < SSContainers.Length; ++i)
                    {
                        SSContainers[i].setAnimeActive(true);
                    }
                    playSE(87, 1f, 1f);
                    setAnimation(startId, 1, false);
                    fz = 101;
                    
                }
                else
                {
                    vSpeed -= gravity;
                    if (vSpeed < terminalVelocity)
                    {
                        vSpeed = terminalVelocity;
                    }
                }
                break;
            // When the start animation finishes, scrolling is ramped up, the tail loops its wait
            // animation, walking begins and attacks are enabled for the first time.
            case 101:
                // 飛来初期
                if (mainSS.AnimeEndFlag)
                {
                    targetScrollSpd = baseScrollSpd;

                    tailSS.setAnime(waitId, 0, 0, Speed);
                    startWalk();

                    canAtk = true;
                }
                break;
            // Entered from groundBack. After the 30-frame blend into the death pose, six parts
            // play the death animation (not the legs or tail), the boss sinks at 7/3 per frame,
            // and the finish effect is parented to the background camera.
            case 255:
                // 死亡開始
                // 胴体暗転爆発死
                hSpeed = scrollSpd;
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(deadId, 1, 0, 1f);
                    headSS.setAnime(deadId, 1, 0, 1f);
                    neckSS.setAnime(deadId, 1, 0, 1f);
                    bodySS.setAnime(deadId, 1, 0, 1f);
                    armFSS.setAnime(deadId, 1, 0, 1f);
                    armBSS.setAnime(deadId, 1, 0, 1f);

                    vSpeed = -7f / 3f;

                    fz = 256;
                    efxCount = 0;

                    finalEfx = Instantiate(finalEfxObject, getL2Core().ScrollSystem.bgCamera.transform).GetComponent<BossStageFinishEfx>();
                    finalEfx.initTask();
                }

                dockAnime();
                return true;
            // Waits for the head's damage flash to fade below 0.1 red, capped at 121 frames. It
            // then zeroes the colour on six parts and switches them to subtractive blend, ready
            // for the darkening in fz 257.
            case 256:
                hSpeed = scrollSpd;

                efxCount++;
                // ヴリトラ暗転爆発死
                if (headSS.red < 0.1f || efxCount > 120)
                {
                    mainSS.setColor(1f, 0f, 0f, 0f);
                    headSS.setColor(1f, 0f, 0f, 0f);
                    neckSS.setColor(1f, 0f, 0f, 0f);
                    bodySS.setColor(1f, 0f, 0f, 0f);
                    armFSS.setColor(1f, 0f, 0f, 0f);
                    armBSS.setColor(1f, 0f, 0f, 0f);

                    mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    neckSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    armFSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                    armBSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

                    fz = 257;
                    efxCount = 0;
                }

                dockAnime();
                return true;
            // Darkens a little each frame while the boss sinks. The boss is removed only once it
            // is 300 units below the view's bottom limit and the finish effect reports that it is
            // done.
            case 257:
                dockAnime();
                enemyDownColorChange();
                if (actionPosition.y < myView.LimitBottom - 300f && finalEfx.finished())
                {
                    finalEfx.setDelete();
                    taskDead();
                    taskOut();
                }

                return true;
        }

        // The arm and breath machines run every non-death frame. They read canAtk themselves and
        // fall back to idle when it is false.
        armAttackAction();

        breathAttackAction();

        // Needles fire only in mad mode while attacks are allowed, once every needleInterval+1
        // frames. needleCount is incremented before the switch and wrapped after it.
        if (madMode && canAtk)
        {
            ++needleWait;
            if (needleWait > needleInterval)
            {
                needleWait = 0;
                ++needleCount;
                if (hyperMode)
                {
                    // Traced from needleCount 0, the hyper volleys run case 1, case 2, case 3,
                    // then default twice, and then repeat. The non-hyper branch runs case 1
                    // followed by default twice.
                    switch (needleCount)
                    {
                        case 0:
                            setNeedle(1, 0);
                            setNeedle(2, 0);
                            setNeedle(3, 1);
                            setNeedle(4, 1);
                            break;
                        case 1:
                            setNeedle(0, 1);
                            setNeedle(2, 1);
                            setNeedle(4, 0);
                            break;
                        case 2:
                            setNeedle(0, 1);
                            setNeedle(1, 1);
                            setNeedle(3, 0);
                            setNeedle(4, 1);
                            break;
                        case 3:
                            setNeedle(1, 1);
                            setNeedle(2, 0);
                            setNeedle(3, 1);
                            setNeedle(4, 0);
                            break;
                        default:
                            setNeedle(1, 1);
                            setNeedle(2, 0);
                            setNeedle(3, 1);
                            break;
                    }
                    needleCount %= 5;
                }
                else
                {
                    switch (needleCount)
                    {
                        case 0:
                            setNeedle(0, 1);
                            setNeedle(1, 1);
                            setNeedle(2, 1);
                            break;
                        case 1:
                            setNeedle(1, 1);
                            setNeedle(2, 1);
                            setNeedle(3, 1);
                            break;
                        default:
                            setNeedle(2, 1);
                            setNeedle(3, 1);
                            setNeedle(4, 1);
                            break;
                    }
                    needleCount %= 3;
                }
            }
        }

        // Head recovery after a hit that interrupted a breath. When the 10-frame damage pose ends,
        // head and neck blend over 30 frames to the main animation's frame 30 ahead, so they land
        // where the main part should be by then. Then canAtk comes back.
        switch (dmgSta)
        {
            case 0:
                break;
            case 1:
                // 攻撃動作を防ぐ
                if (neckSS.AnimeEndFlag)
                {
                    dmgSta = 2;
                    dmgBackUpId = mainSS.CurrentAnimeIndex;
                    dmgBackUpFrame = mainSS.getCurrentFrameNo()+30;
                    neckSS.setCompletionAnime(dmgBackUpId, dmgBackUpFrame, 30, Speed);
                    headSS.setCompletionAnime(dmgBackUpId, dmgBackUpFrame, 30, Speed);
                }
                break;
            case 2:
                if (neckSS.AnimeEndFlag)
                {
                    neckSS.setAnime(dmgBackUpId, 1, dmgBackUpFrame, Speed);
                    headSS.setAnime(dmgBackUpId, 1, dmgBackUpFrame, Speed);
                    dmgSta = 0;
                    canAtk = true;
                }
                break;
        }

        // Joining the parts before spawning shots and splashes means the breath point and the foot
        // spawn point are read from this frame's posed skeleton.
        dockAnime();

        switch (shotMode)
        {
            case 1:
                shotFire();
                break;
            case 2:
                shotRolling();
                break;
        }

        if(splashFlg)
        {
            splashFlg = false;
            setSplash();
        }

        // Each of the three sample points fires the water effect on the frame it enters WATER or
        // WATER_SURFACE and again on the frame it leaves. This toggles its Env flag between 0 and
        // 1.
        Vector3 pPos = tailPoint.transform.position;
        EnvironmentalMode env = getEnvMode(ref pPos, 10f);
        switch(tailEnv)
        {
            case 0:
                switch (env)
                {
                    case EnvironmentalMode.WATER:
                    case EnvironmentalMode.WATER_SURFACE:
                        ++tailEnv;
                        setVritraWaterEfx(ref pPos, tailPoint);
                        break;
                }
                break;
            case 1:
                switch (env)
                {
                    case EnvironmentalMode.WATER:
                    case EnvironmentalMode.WATER_SURFACE:
                        break;
                    default:
                        tailEnv = 0;
                        setVritraWaterEfx(ref pPos, tailPoint);
                        break;
                }
                break;
        }

        pPos = frontPoint.transform.position;
        env = getEnvMode(ref pPos, 10f);
        switch (frontEnv)
        {
            case 0:
                switch (env)
                {
                    case EnvironmentalMode.WATER:
                    case EnvironmentalMode.WATER_SURFACE:
                        ++frontEnv;
                        setVritraWaterEfx(ref pPos, frontPoint);
                        break;
                }
                break;
            case 1:
                switch (env)
                {
                    case EnvironmentalMode.WATER:
                    case EnvironmentalMode.WATER_SURFACE:
                        break;
                    default:
                        frontEnv = 0;
                        setVritraWaterEfx(ref pPos, frontPoint);
                        break;
                }
                break;
        }

        pPos = backPoint.transform.position;
        env = getEnvMode(ref pPos, 10f);
        switch (backEnv)
        {
            case 0:
                switch (env)
                {
                    case EnvironmentalMode.WATER:
                    case EnvironmentalMode.WATER_SURFACE:
                        ++backEnv;
                        setVritraWaterEfx(ref pPos, backPoint);
                        break;
                }
                break;
            case 1:
                switch (env)
                {
                    case EnvironmentalMode.WATER:
                    case EnvironmentalMode.WATER_SURFACE:
                        break;
                    default:
                        backEnv = 0;
                        setVritraWaterEfx(ref pPos, backPoint);
                        break;
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Plays water sound 12 at the point's object through playSERandomPitch. It then moves the
    /// shared particle system to pos and plays it there.
    /// </summary>
    private void setVritraWaterEfx(ref Vector3 pos, GameObject obj)
    {
        getL2Core().seManager.playSERandomPitch(obj, 12, 1f, 0.9f, 1.2f);
        waterParticle.gameObject.SetActive(true);
        waterParticle.gameObject.transform.position = pos;
        waterParticle.Play();
    }

    /// <summary>
    /// The front-arm swipe. While attacks are allowed, it waits for the player to be above y -32
    /// and at most 120 units left of the boss. A player to the right also gives a negative disX and
    /// passes. Once the wind-up starts, it finishes even if canAtk drops.
    /// </summary>
    protected void armAttackAction()
    {
        switch (armSta)
        {
            case 0:
                if (canAtk)
                {
                    armSta = 1;
                }
                break;
            case 1:
                if (canAtk)
                {
                    Vector3 pPos = pl.getPlayerPositon();
                    if (pPos.y > -32f)
                    {
                        float disX = actionPosition.x - pPos.x;
                        if (disX < 120f)
                        {
                            armFSS.setAnime(attackArmPreId, 1, 0, Speed);
                            armSta = 2;
                        }
                    }
                }
                else
                {
                    armSta = 0;
                }
                break;
            case 2:
                if (armFSS.AnimeEndFlag)
                {
                    armFSS.setAnime(attackArmId, 1, 0, Speed);
                    armSta = 3;
                    playSE(246, 1f, 1.2f);
                }
                break;
            default:
                if (armFSS.AnimeEndFlag)
                {
                    armFSS.setAnime(walkId, 0, 0, Speed);
                    armSta = 0;
                }
                break;
        }
    }

    /// <summary>
    /// Fires one needle toward height pNum. flPos 0 to 3 choose 32, 0, -32 or -64, and any other
    /// value chooses -96. ud adds 10 or 20. The launch angle is picked from the height gap to the
    /// body spawn point; for example, a spawn point at y 0 with flPos 2 and ud 1 gives pNum -12, a
    /// gap of -12 and an angle of -12 degrees.
    /// </summary>
    private void setNeedle(int flPos, byte ud)
    {

        Vector3 pPos = backShotPoint.transform.position;
        float pNum;
        switch(flPos)
        {
            case 0:
                pNum = 32f;
                break;
            case 1:
                pNum = 0;
                break;
            case 2:
                pNum = -32f;
                break;
            case 3:
                pNum = -64f;
                break;
            default:
                pNum = -96f;
                break;
        }

        if (ud == 0) pNum += 10f;
        else pNum += 20f;

        float fDeg;
        float waDis = (pNum - pPos.y);
        if (waDis > 50f)
        {
            fDeg = 45;
        }
        else if (waDis > 20f)
        {
            fDeg = 25f;
        }
        else if (waDis > 0)
        {
            fDeg = 10f;
        }
        else if(waDis > -20f)
        {
            fDeg = -12f;
        }
        else
        {
            fDeg = -24f;
        }

        playSE(128, 1f, 0.7f);
        GameObject nobj = (GameObject)Instantiate(VritraNeedleObject, pPos, Quaternion.identity);
        VritraNeedle needleObj = nobj.GetComponent<VritraNeedle>();
        needleObj.initTask();
        needleObj.setNeedleParameter(scrollCon, needlePower, needleSpeed, fDeg * Mathf.Deg2Rad, pNum);
        
    }

    /// <summary>
    /// Spawns one breath spread from the head at shotDeg and clears shotMode so only one spawns per
    /// aim. Its scroll controller is set after setBulletParameter.
    /// </summary>
    protected void shotFire()
    {
        GameObject nobj = (GameObject)Instantiate(VritraBressObject, bressPoint.transform.position, Quaternion.identity);
        VritraSpreadCore bullet = nobj.GetComponent<VritraSpreadCore>();
        bullet.initTask();
        bullet.setBulletParameter(spreadPower, spreadSpeed, 1f, shotDeg * Mathf.Deg2Rad, "fire1", false);
        bullet.setScrollController(scrollCon);
        playSE(9, 1f, 0.9f);
        shotMode = 0;
    }

    /// <summary>
    /// Spawns one rolling fire from the head at shotDeg, using the level-scaled count and speed and
    /// the 1.4x core speed. It then clears shotMode.
    /// </summary>
    protected void shotRolling()
    {
        GameObject nobj = (GameObject)Instantiate(VritraRollingFireObject, bressPoint.transform.position, Quaternion.identity);
        VritraRollingCore bullet = nobj.GetComponent<VritraRollingCore>();
        bullet.initTask();
        bullet.setBulletParameter(scrollCon, rollingPower, rollingSpeed, rollingCoreSpeed, shotDeg * Mathf.Deg2Rad);
        playSE(46, 1f, 1f);
        shotMode = 0;
    }

    /// <summary>
    /// Breath cycle: choose a wait, count it down, blend the head into the attack pose, aim and
    /// queue a shot, then blend back into the main animation. In states 1 and 2, losing canAtk
    /// drops the cycle to idle. From state 3 onward only groundBack cancels it.
    /// </summary>
    protected void breathAttackAction()
    {
        switch (atkSta)
        {
            case 0:
                if (canAtk)
                {
                    atkSta = 1;
                }
                break;
            case 1:
                if (!canAtk)
                {
                    atkSta = 0;
                }
                else
                {
                    if (hyperMode)
                    {
                        // Hyper mode uses a 16-step cycle with short waits at 10 of the steps.
                        // Normal mode uses a 10-step cycle with short waits only at steps 4, 5, 8
                        // and 9. atkCount is advanced right after the wait is chosen.
                        switch (atkCount)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                            case 9:
                            case 12:
                            case 13:
                                atkWait = shortInterval;
                                break;
                            default:
                                atkWait = longInterval;
                                break;
                        }
                        ++atkCount;
                        atkCount %= 16;
                    }
                    else
                    {
                        switch (atkCount)
                        {
                            case 4:
                            case 5:
                            case 8:
                            case 9:
                                atkWait = shortInterval;
                                break;
                            default:
                                atkWait = longInterval;
                                break;
                        }
                        ++atkCount;
                        atkCount %= 10;
                    }

                    // Mad mode cuts every wait by 20% with rounding, so 300 frames become 240 and
                    // 600 become 480.
                    if (madMode)
                    {
                        atkWait = Mathf.RoundToInt(atkWait * 0.8f);
                    }

                    atkSta = 2;
                }


                break;
            case 2:
                if (!canAtk)
                {
                    atkSta = 0;
                }
                else
                {
                    --atkWait;
                    if (atkWait < 1)
                    {
                        headSS.setCompletionAnime(attackPreId, 0, 10, Speed);
                        neckSS.setCompletionAnime(attackPreId, 0, 10, Speed);
                        atkSta = 3;
                    }
                }
                break;
            case 3:
                if(neckSS.AnimeEndFlag)
                {
                    int attacAnimeId = attack1Id;
                    Vector3 pPos = pl.getPlayerPositon();
                    Vector3 pPos2 = bressPoint.transform.position;

                    // Aims from the breath point to the player, in degrees. Any target above
                    // (positive angle) is forced to -170, and anything steeper than -110 is capped
                    // at -110. The final aim stays between -180 and -110.
                    float pDeg = Mathf.Atan2(pPos.y - pPos2.y, pPos.x - pPos2.x) * Mathf.Rad2Deg;
                    if (pDeg > 0) pDeg = -170f;
                    else if (pDeg > -110f) pDeg = -110f;

                    // The animation follows the aim: above -120 uses attack3, above -150 uses
                    // attack2 and the rest use attack1. For example, a player at -135 degrees
                    // plays attack2 and is shot at -135.
                    if (pDeg > -120f)
                    {
                        attacAnimeId = attack3Id;
                    }
                    else if (pDeg > -150f)
                    {
                        attacAnimeId = attack2Id;
                    }

                    headSS.setAnime(attacAnimeId, 1, 0, Speed);
                    neckSS.setAnime(attacAnimeId, 1, 0, Speed);

                    shotDeg = pDeg;

                    // atkCount was already advanced in state 1, so the shot type is read one step
                    // ahead of the wait that came before it. In normal mode, steps 2, 5 and 8 give
                    // rolling fire and every other step gives a breath spread.
                    if (hyperMode)
                    {
                        switch (atkCount)
                        {
                            case 0:
                            case 2:
                            case 4:
                            case 5:
                            case 7:
                            case 10:
                            case 11:
                            case 12:
                            case 14:
                                shotMode = 1;
                                break;
                            default:
                                shotMode = 2;
                                break;
                        }
                    }
                    else
                    {
                        switch (atkCount)
                        {
                            case 0:
                            case 1:
                            case 3:
                            case 4:
                            case 6:
                            case 7:
                            case 9:
                                shotMode = 1;
                                break;
                            default:
                                shotMode = 2;
                                break;
                        }
                    }
                    atkSta = 4;
                }
                break;
            case 4:
                if (neckSS.AnimeEndFlag)
                {
                    // The same rejoin trick as the damage recovery, but 5 frames ahead over 5
                    // frames. State 5 then restarts head and neck at that frame and returns to
                    // idle, which lets state 1 pick the next wait.
                    dmgBackUpId = mainSS.CurrentAnimeIndex;
                    dmgBackUpFrame = mainSS.getCurrentFrameNo() + 5;
                    neckSS.setCompletionAnime(dmgBackUpId, dmgBackUpFrame, 5, Speed);
                    headSS.setCompletionAnime(dmgBackUpId, dmgBackUpFrame, 5, Speed);
                    atkSta = 5;
                }
                break;
            case 5:
                if (neckSS.AnimeEndFlag)
                {
                    neckSS.setAnime(dmgBackUpId, 0, dmgBackUpFrame, Speed);
                    headSS.setAnime(dmgBackUpId, 0, dmgBackUpFrame, Speed);
                    atkSta = 0;
                }
                break;
        }
    }

    /// <summary>
    /// Advances every part's animation, then hangs each part on its parent's joint along the chain
    /// main, body, arms and neck, then head. Each part is joined after the part it hangs from.
    /// </summary>
    protected void dockAnime()
    {
        for (int i = 0; i < SSContainers.Length; ++i)
        {
            SSContainers[i].forceUpdate();
        }

        legBSS.jointToOtherParts(jointLBToMain, jointMainToLeg);
        legFSS.jointToOtherParts(jointLFToMain, jointMainToLeg);
        tailSS.jointToOtherParts(jointTailToMain, jointMainToLeg);
        bodySS.jointToOtherParts(jointBodyToMain, jointMainToBody);
        armBSS.jointToOtherParts(jointABToBody, jointBodyToArm);
        armFSS.jointToOtherParts(jointAFToBody, jointBodyToArm);
        neckSS.jointToOtherParts(jointNeckToBody, jointBodyToNeck);
        // The head takes the neck joint's world rotation as its local rotation before it is
        // positioned. This keeps the head turned with the neck.
        headSS.MyObject.transform.localRotation = jointNeckToHead.transform.rotation;
        headSS.jointToOtherParts(jointHeadToNeck, jointNeckToHead);
    }

    /// <summary>
    /// After HP reaches zero, the hit totals are zeroed and base.Hit is skipped. Further hits then
    /// add nothing to the damage that groundBack reads.
    /// </summary>
    public override void Hit()
    {
        if (nowHp < 1)
        {
            totalDmg = 0;
            totalHit = 0;
            totalGuard = 0;
            totalShield = 0;
            hitResCount = 0;
            return;
        }
        base.Hit();
    }

    /// <summary>
    /// Acts only on frames that took damage before death has begun (fz below 255). At zero HP it
    /// starts death: attacks stop, scrolling ramps to 0, six parts blend into the death pose over
    /// 30 frames and the base BGM volume is set toward 0.
    /// </summary>
    public override bool groundBack()
    {
        if (totalDmg > 0 && fz < 255)
        {
            if (nowHp < 1)
            {
                canAtk = false;
                targetScrollSpd = 0f;
                atkSta = 0;
                dmgSta = 0;
                mainSS.setCompletionAnime(deadId, 0, 30, 1f);
                headSS.setCompletionAnime(deadId, 0, 30, 1f);
                neckSS.setCompletionAnime(deadId, 0, 30, 1f);
                bodySS.setCompletionAnime(deadId, 0, 30, 1f);
                armFSS.setCompletionAnime(deadId, 0, 30, 1f);
                armBSS.setCompletionAnime(deadId, 0, 30, 1f);

                hSpeed = 0;
                getL2Core().musicManager.setBaseBGMVolume(0, 120, false);
                fz = 255;
            }
            else
            {
                // Mad mode triggers once. Speed rises by 1.2x and all derived speeds and part
                // animation speeds are refreshed. At Speed 1, the scroll target goes from 0.25 to
                // 0.3 and the ramp covers that in two steps of 0.03.
                if (!madMode && nowHp < madHp)
                {
                    madMode = true;
                    Speed *= 1.2f;
                    makeSpeedParameters();
                    setTargetSpeed();
                    setWalkSpd();
                    for (int i = 0; i < SSContainers.Length; ++i)
                    {
                        SSContainers[i].changeAnimeSpeed(Speed);
                    }
                }
                // A hit from the aiming pose onward (atkSta 3 or more) cancels the breath. It
                // drops any queued shot, blends head and neck into the damage pose over 10 frames
                // and hands them to the dmgSta recovery.
                if (atkSta >= 3)
                {
                    canAtk = false;
                    atkSta = 0;
                    headSS.setCompletionAnime(damageId, 0, 10, Speed);
                    neckSS.setCompletionAnime(damageId, 0, 10, Speed);
                    shotMode = 0;
                    dmgSta = 1;
                }
            }
        }
        return true;
    }


    /// <summary>
    /// The damage flash adds 0.72 red to the head only and keeps its current alpha.
    /// </summary>
    protected override void changeEnemyDamageColor()
    {
        float alp = headSS.alpha;
        headSS.setColor(alp, 0.72f, 0f, 0f);
    }

    /// <summary>
    /// Fades the head's added red by 0.066 per call down to 0, which takes about 11 calls from
    /// 0.72. Once the darkening in fz 257 has begun, it stops so it cannot undo that.
    /// </summary>
    protected override void recoverEnemyDamageColor()
    {
        if(fz > 256)
        {
            return;
        }

        if(headSS.red > 0f)
        {
            float rc = headSS.red - 0.066f;
            if(rc < 0f)
            {
                rc = 0f;
            }
            headSS.setColor(1f, rc, 0f, 0f);
        }
    }

    /// <summary>
    /// Uses the head's red channel as a shared level. Each call raises it by 0.008 up to 1 and
    /// applies it to red, green and blue on six parts. In subtractive mode this darkens them fully
    /// after 125 calls from 0.
    /// </summary>
    protected override void enemyDownColorChange()
    {
        float rc = headSS.red;
        rc += 0.008f;
        if (rc > 1f) rc = 1f;
        mainSS.setColor(1f, rc, rc, rc);
        headSS.setColor(1f, rc, rc, rc);
        neckSS.setColor(1f, rc, rc, rc);
        bodySS.setColor(1f, rc, rc, rc);
        armFSS.setColor(1f, rc, rc, rc);
        armBSS.setColor(1f, rc, rc, rc);
    }



    /// <summary>
    /// Drops the part and joint references and releases the colour blend started in groundInit on
    /// every part before the base cleanup.
    /// </summary>
    public override void Final()
    {
        headSS = null;
        neckSS = null;
        armBSS = null;
        armFSS = null;
        bodySS = null;
        mainSS = null;
        legBSS = null;
        legFSS = null;
        tailSS = null;

        jointHeadToNeck = null;
        jointNeckToHead = null;
        jointNeckToBody = null;
        jointBodyToNeck = null;
        jointAFToBody = null;
        jointABToBody = null;
        jointBodyToArm = null;
        jointBodyToMain = null;
        jointMainToBody = null;
        jointLFToMain = null;
        jointLBToMain = null;
        jointTailToMain = null;
        jointMainToLeg = null;
        for (int i = 0; i < SSContainers.Length; ++i)
        {
            SSContainers[i].destroyColorBlend();
        }
        base.Final();
    }

}
