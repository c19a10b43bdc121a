/*
 * Runs a three-headed boss body that owns three CerberusNeck children, five CerberusRingBase
 * emitters and three SpriteStudio containers (main body, front arm, back arm), and re-aligns them
 * every frame. resetActionCharacter starts the entrance, and groundFirst then steps through the
 * stage number fz. The stages are: entrance, a neck phase where the body's HP is held at zero and
 * ignored while hard mode launches ring beams, and a transition once every neck has reported down
 * through neckDownCallback. After that come a body phase that fires ring breath and a fade-out
 * that ends the necks and the body. stopTask and hideSpriteStudio are forwarded to the necks,
 * whose own overrides do nothing.
 */
using System;
public class Cerberus : L2MobTask.GroundCharacter
{
    /// <summary>
    /// Compared with nowGameLevel on each start: a game level at or above this value turns on hard
    /// mode, which adds ring beams, widens the breath spread and makes each neck fire three
    /// fireballs.
    /// </summary>
    [UnityEngine.Space(20f)]
    public int hardModeDifficulty;
    //-------------------------------------------
    public int baseFirePower = 8;
    public int hardestFirePower = -1;
    public float baseFireSpeed = 1f;
    public float hardestFireSpeed = -1f;

    public int baseRingBressPower = 10;
    public int hardestRingBressPower = -1;
    public float baseRingBressSpeed = 1f;
    public float hardestRingBressSpeed = -1f;

    public int baseRingBeamPower = 8;
    public int hardestRingBeamPower = -1;
    public float baseRingBeamSpeed = 2f;
    public float hardestRingBeamSpeed = -1f;
    public float baseRingBeamSpreadSpeed = 3f;
    public float hardestRingBeamSpreadSpeed = -1f;

    [UnityEngine.Space(20f)]
    public int baseRingBressIntervalFrame = 120;
    public int hardestRingBressIntervalFrame = -1;
    public int baseRingBressActionFrame = 180;
    public int hardestRingBressActionFrame = -1;
    // ----------------------------------------
    public UnityEngine.GameObject firePrefab;
    public UnityEngine.GameObject ringPrefab;
    public UnityEngine.GameObject ringBressPrefab;
    /// <summary>
    /// Needs at least three entries, since groundInit, resetActionCharacter and the death stages
    /// index 0 to 2 directly.
    /// </summary>
    public CerberusNeck[] necks;

    /// <summary>
    /// Five ring-beam emitters created in groundInit; the neck phase reuses whichever one reports
    /// it is waiting.
    /// </summary>
    private CerberusRingBase[] ringBases;
    private int firePow;
    private float fireSpd;
    private int ringBrPow;
    private float ringBrSpd;
    private int ringPow;
    private float ringSpd;
    private float ringSpreadSpd;
    private int bressInterval;
    private int bressFrame;
    /// <summary>
    /// One counter shared by the idle wait and the firing volley; bressAction resets it to 0 on
    /// every switch between the two.
    /// </summary>
    private int bressCount;

    private L2MobTask.SpriteStudioContainer mainSS;
    private L2MobTask.SpriteStudioContainer armFSS;
    private L2MobTask.SpriteStudioContainer armBSS;

    private UnityEngine.GameObject m2af;//main 2 arm front
    private UnityEngine.GameObject m2ab;//main 2 arm back
    private UnityEngine.GameObject af2m;//arm front 2 main
    private UnityEngine.GameObject ab2m;//arm back 2 main
    private UnityEngine.GameObject bressJoint;

    /// <summary>
    /// Animation indexes looked up by name on mainSS, and the same index is passed to all three
    /// containers.
    /// </summary>
    private int dead2Id;
    private int dead3Id;
    private int startId;
    private int waitId;
    private int wait2Id;
    private int armAttackId;

    /// <summary>
    /// Necks still fighting: set to 3 on start, lowered by neckDownCallback, and the neck phase
    /// ends once it is below 1.
    /// </summary>
    private int activeNecks;

    private bool bressAttack;
    /// <summary>
    /// Frames since the last ring beam in the hard-mode neck phase.
    /// </summary>
    private int ringCount;

    private bool hardMode;

    /// <summary>
    /// Fade value for the last stage, lowered by 0.016 per frame from 1.
    /// </summary>
    private float finalAlpha;

    /// <summary>
    /// Progress of the two one-shot effects in stage 3, reset to 0 when that stage is entered.
    /// </summary>
    private byte efxsta;

    /// <summary>
    /// Box collider found in groundInit; it stays disabled until the entrance ends and is disabled
    /// again at death.
    /// </summary>
    private UnityEngine.BoxCollider myWall;

    /// <summary>
    /// One-shot flags for the entrance shake and roar, both set true by resetActionCharacter.
    /// </summary>
    private bool startShake;
    private bool firstHawl;
    // ------------------
    private void fixAnimePosition()
    {
        mainSS.forceUpdate();
        armFSS.forceUpdate();
        armBSS.forceUpdate();
        armFSS.MyObject.transform.rotation = m2af.transform.rotation;
        armFSS.jointToOtherParts(af2m, m2af);
        armBSS.MyObject.transform.rotation = m2ab.transform.rotation;
        armBSS.jointToOtherParts(ab2m, m2ab);
    }

    /// <summary>
    /// Called by each neck in setParent, so mainSS must already be assigned when the necks are
    /// linked, as groundInit does.
    /// </summary>
    public L2MobTask.SpriteStudioContainer getMainSS()
    {
        return mainSS;
    }

    /// <summary>
    /// Alternates between an idle wait and a firing volley on each call, and is called once per
    /// frame in stages 3 and 4.
    /// </summary>
    private void bressAction()
    {
        if (bressAttack)
        {
            // Fires on counts 0, 5, 10 and so on, so one bullet per five frames.
            if (bressCount % 5 == 0)
            {
                StraitEnemyBullet bullet = UnityEngine.Object.Instantiate(ringBressPrefab, bressJoint.transform.position, UnityEngine.Quaternion.identity).GetComponent<StraitEnemyBullet>();
                bullet.initTask();
                // The aim starts 40 degrees below the breath joint's current rotation, then gets a
                // random offset.
                float angle = bressJoint.transform.rotation.eulerAngles.z - 40f;
                // Hard mode uses offsets of up to 26 degrees either way; normal mode uses up to
                // 15. Any value not listed falls to the default negative offset.
                if (hardMode)
                {
                    switch (L2MobTask.MoveCharacterBase.getRandom(10))
                    {
                        case 1:
                            angle += 10f;
                            break;
                        case 5:
                            angle += 20f;
                            break;
                        case 2:
                            angle -= 10f;
                            break;
                        case 9:
                            angle += 14f;
                            break;
                        case 3:
                            angle += 6f;
                            break;
                        case 8:
                            angle -= 14f;
                            break;
                        case 4:
                            angle -= 6f;
                            break;
                        case 6:
                            angle -= 20f;
                            break;
                        case 7:
                            angle += 26f;
                            break;
                        default:
                            angle -= 26f;
                            break;
                    }

                }
                else
                {
                    switch (L2MobTask.MoveCharacterBase.getRandom(10))
                    {
                        case 1:
                            angle += 6f;
                            break;
                        case 5:
                            angle += 12f;
                            break;
                        case 2:
                            angle -= 6f;
                            break;
                        case 9:
                            angle += 9f;
                            break;
                        case 3:
                            angle += 3f;
                            break;
                        case 8:
                            angle -= 9f;
                            break;
                        case 4:
                            angle -= 3f;
                            break;
                        case 6:
                            angle -= 12f;
                            break;
                        case 7:
                            angle += 15f;
                            break;
                        default:
                            angle -= 15f;
                            break;
                    }
                }
                // Degrees are converted to radians here. For example, a joint at 90 degrees with
                // case 1 in normal mode gives 90 - 40 + 6 = 56 degrees, about 0.977 rad.
                bullet.setBulletParameter(ringBrPow, ringBrSpd, 1f, angle * 0.017453292f, "ring", false);
                playSE(158, 0.7f, 0.8f);
            }
            bressCount++;
            // With bressFrame 180, bullets leave on counts 0 through 180 in steps of 5, 37 in all,
            // and the volley ends when the count reaches 181.
            if (bressCount > bressFrame)
            {
                bressAttack = false;
                bressCount = 0;
            }
            return;
        }
        else
        {
            bressCount++;
            // The idle wait ends after bressInterval + 1 frames, or at once when the main
            // animation raises flag 0.
            if (bressCount > bressInterval || mainSS.getAnimeFlag(0) != 0)
            {
                bressAttack = true;
                bressCount = 0;
                return;
            }
        }
    }

    /// <summary>
    /// Per-frame stage machine for the body; fixAnimePosition runs after every stage so the arms
    /// follow the body.
    /// </summary>
    public override bool groundFirst()
    {
        switch (fz)
        {
            // Entrance: wait for the start animation to end, then loop the wait animation and
            // switch on the body collider.
            case 0:
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(waitId, 0, 0, Speed);
                    armFSS.setAnime(waitId, 0, 0, Speed);
                    armBSS.setAnime(waitId, 0, 0, Speed);
                    fz = 1;
                    myWall.enabled = true;
                    // The collider is resized to 200 by 45 and moved to (-85, 22) locally; stage 3
                    // later lowers it.
                    UnityEngine.Vector3 wallSize = myWall.size;
                    wallSize.x = 200f;
                    wallSize.y = 45f;
                    myWall.size = wallSize;

                    wallSize = myWall.transform.localPosition;
                    wallSize.x = -85f;
                    wallSize.y = 22f;
                    myWall.transform.localPosition = wallSize;
                }
                else if (startShake)
                {
                    if (mainSS.getAnimeFlag(0) != 0)
                    {
                        startShake = false;
                        playSE(159, 1f, 0.7f);
                        setYShakeOrder(8f, 0.7f);
                    }
                }
                else if (firstHawl)
                {
                    firstHawl = false;
                    playSE(160, 1f, 0.8f);
                    playSE(141, 1f, 0.8f);
                }
                break;
            case 1:
                // The neck phase continues until every neck has called neckDownCallback.
                if (activeNecks < 1)
                {
                    mainSS.setCompletionAnime(dead2Id, 0, 10, Speed);
                    armFSS.setCompletionAnime(dead2Id, 0, 10, Speed);
                    armBSS.setCompletionAnime(dead2Id, 0, 10, Speed);
                    efxsta = 0;
                    fz++;
                }
                else if (hardMode)
                {
                    ringCount++;
                    // The counter resets after passing 120, so a beam is tried every 121 frames.
                    // If no emitter is waiting, that cycle is skipped.
                    if (ringCount > 120)
                    {
                        ringCount = 0;
                        UnityEngine.Vector3 actPos = actionPosition;
                        // Beams start 10 units left of the view's left edge, at one of several
                        // heights above the bottom edge chosen at random.
                        actPos.x = myView.LimitLeft - 10f;
                        for (int i = 0; i < ringBases.Length; i++)
                        {
                            if (ringBases[i].isRingBaseWaiting())
                            {
                                switch (L2MobTask.MoveCharacterBase.getRandom(10))
                                {
                                    case 0:
                                    case 8:
                                        actPos.y = myView.LimitBottom + 140f;
                                        break;
                                    case 2:
                                    case 3:
                                        actPos.y = myView.LimitBottom + 110f;
                                        break;
                                    case 1:
                                    case 7:
                                        actPos.y = myView.LimitBottom + 80f;
                                        break;
                                    case 4:
                                    case 9:
                                        actPos.y = myView.LimitBottom + 2000f;
                                        break;
                                    default:
                                        actPos.y = myView.LimitBottom + 170f;
                                        break;
                                }
                                ringBases[i].startRingBeam(ref actPos, ringSpd, ringPow, ringSpreadSpd);

                                playSE(123, 0.8f, 0.7f);
                                // Only the first waiting emitter is started in each cycle.
                                break;
                            }
                        }
                    }
                }

                break;
            case 2:
                // After the 10-frame blend into dead2 ends, the dead2 animation plays and the
                // necks are switched to their own dead2 stage. The breath cycle is also reset so
                // stage 3 starts from an idle wait.
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(dead2Id, 1, 0, Speed);
                    armFSS.setAnime(dead2Id, 1, 0, Speed);
                    armBSS.setAnime(dead2Id, 1, 0, Speed);
                    necks[0].startDead2();
                    necks[1].startDead2();
                    necks[2].startDead2();
                    bressCount = 0;
                    bressAttack = false;
                    fz++;
                }
                break;
            case 3:
                if (mainSS.AnimeEndFlag)
                {
                    mainSS.setAnime(wait2Id, 0, 0, Speed);
                    armFSS.setAnime(wait2Id, 0, 0, Speed);
                    armBSS.setAnime(wait2Id, 0, 0, Speed);
                    // HP has been zero since the start. It is refilled and the HP bar is shown
                    // only here, so the body can take lethal damage only from stage 4 on.
                    nowHp = maxHp;
                    sys.setDrawBossHPFlag(true, nowHp);
                    fz++;
                }
                else
                {
                    bressAction();
                    switch (efxsta)
                    {
                        case 0:
                            // Two one-shot effects tied to animation flag 1: the first shake also
                            // lowers the collider to height 30 at y 14, and the second fires once
                            // the flag passes 1.
                            if (mainSS.getAnimeFlag(1) != 0)
                            {
                                playSE(159, 1f, 0.65f);
                                setYShakeOrder(10f, 0.7f);
                                efxsta++;
                                UnityEngine.Vector3 wallSize = myWall.size;
                                wallSize.y = 30f;
                                myWall.size = wallSize;
                                wallSize = myWall.transform.localPosition;
                                wallSize.y = 14f;
                                myWall.transform.localPosition = wallSize;
                            }
                            break;
                        case 1:
                            if (mainSS.getAnimeFlag(1) > 1)
                            {
                                playSE(131, 1f, 0.65f);
                                setYShakeOrder(5f, 0.7f);
                                efxsta++;
                            }
                            break;
                        default:
                            break;
                    }

                }
                break;
            case 4:
                // Body phase: the breath cycle repeats until groundBack moves fz to the death
                // stage.
                bressAction();
                break;
            // Death start: flash the damage colour, blend all containers into dead3 over 30
            // frames, switch the necks to their dead3 stage and turn off the collider.
            case 1024:
                changeEnemyDamageColor();
                mainSS.setCompletionAnime(dead3Id, 0, 30, 1f);
                armFSS.setCompletionAnime(dead3Id, 0, 30, 1f);
                armBSS.setCompletionAnime(dead3Id, 0, 30, 1f);
                necks[0].startDead3();
                necks[1].startDead3();
                necks[2].startDead3();
                playSE(137, 1f, 0.65f);
                setYShakeOrder(10f, 0.3f);
                myWall.enabled = false;
                fz++;
                break;
            case 1025:
                // Called every frame, so the damage colour fades while the blend plays.
                recoverEnemyDamageColor();
                if (mainSS.AnimeEndFlag)
                {
                    // The SpriteStudio camera is turned on at full white, and the body is drawn 10
                    // units in front of its layer for the fade.
                    getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
                    getL2Core().ScrollSystem.getSSCameraControll().setColor(1f, 1f, 1f, 1f);
                    zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ - 10f;
                    finalAlpha = 1f;
                    mainSS.setAnime(dead3Id, 1, 0, Speed);
                    armFSS.setAnime(dead3Id, 1, 0, Speed);
                    armBSS.setAnime(dead3Id, 1, 0, Speed);
                    fz++;
                }
                break;
            case 1026:
                // From 1, the value drops below 0 after 63 frames, and then the necks, the camera
                // and the body are ended.
                finalAlpha -= 0.016f;
                if (finalAlpha < 0f)
                {
                    getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
                    necks[0].finishNeck();
                    necks[1].finishNeck();
                    necks[2].finishNeck();
                    taskDead();
                    taskOut();
                }
                else
                {
                    // Meanwhile the red channel rises 0.016 per frame up to 1 while the camera
                    // colour's first channel follows finalAlpha down.
                    float col = mainSS.red;
                    col += 0.016f;
                    if (col > 1f)
                    {
                        col = 1f;
                    }
                    mainSS.setColor(1f, col, 0f, 0f);
                    armFSS.setColor(1f, col, 0f, 0f);
                    armBSS.setColor(1f, col, 0f, 0f);
                    getL2Core().ScrollSystem.getSSCameraControll().setColor(finalAlpha, 1f, 1f, 1f);
                }
                break;
            default:
                break;
        }
        fixAnimePosition();
        return true;
    }

    public override bool groundBack()
    {
        // Dropping to zero HP only counts after stage 3 and before deadSta, so the zero HP held
        // during the neck phase never ends the boss.
        if (fz < deadSta
            && fz > 3
            && nowHp < 1)
        {
            fz = deadSta;
        }
        return true;
    }

    public void neckDownCallback()
    {
        // Called by each neck once its death animation ends; when the count falls below 1,
        // groundFirst's stage 1 starts the transition.
        activeNecks--;
    }

    public override void groundInit()
    {
        width = 10f;
        height = 10f;
        gravity = 0.125f;
        // Containers 0, 1 and 2 are the main body, front arm and back arm. Each uses additive
        // blending with zero red, green and blue, and stays inactive until resetActionCharacter.
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1f, 0f, 0f, 0f);
        mainSS.setAnimeActive(false);
        armFSS = SSContainers[1];
        armFSS.initSSData();
        armFSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        armFSS.setColor(1f, 0f, 0f, 0f);
        armFSS.setAnimeActive(false);
        armBSS = SSContainers[2];
        armBSS.initSSData();
        armBSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        armBSS.setColor(1f, 0f, 0f, 0f);
        armBSS.setAnimeActive(false);

        // Links each neck to this body with its head index, which picks the joint names it uses,
        // and gives it the fire prefab.
        for (int i = 0; i < 3; i++)
        {
            necks[i].setParent(this, i, firePrefab);
        }
        // Five ring emitters are created at the body's position and initialised before use.
        ringBases = new CerberusRingBase[5];
        for (int i = 0; i < 5; i++)
        {
            ringBases[i] = UnityEngine.Object.Instantiate(ringPrefab, transform.position, UnityEngine.Quaternion.identity).GetComponent<CerberusRingBase>();
            ringBases[i].initTask();
        }
        armFSS.setTargetRoot(mainSS);
        // Joint pairs used by fixAnimePosition: each arm's joint is matched to the joint of the
        // same name on the main body.
        m2af = mainSS.getPartsJointObject("joint_arm");
        m2ab = mainSS.getPartsJointObject("joint_armB");
        af2m = armFSS.getPartsJointObject("joint_arm");
        ab2m = armBSS.getPartsJointObject("joint_armB");
        bressJoint = mainSS.getPartsJointObject("joint_snake");
        dead2Id = mainSS.getAnimeIndexNo("dead2");
        dead3Id = mainSS.getAnimeIndexNo("dead3");
        startId = mainSS.getAnimeIndexNo("start");
        waitId = mainSS.getAnimeIndexNo("wait");
        wait2Id = mainSS.getAnimeIndexNo("wait2");
        armAttackId = armFSS.getAnimeIndexNo("attack");
        this.myWall = GetComponentInChildren<UnityEngine.BoxCollider>();
        this.myWall.enabled = false;
        renderCheckSkip = true;
        // nowHp starts at 1 so the first reset passes the HP check in resetActionCharacter.
        nowHp = 1;
    }
    public override void stopTask(bool stop)
    {
        // Forwarded through headStopTask because each neck's own stopTask override is empty.
        base.stopTask(stop);
        for (int i = 0, imax = necks.Length; i < imax; i++)
        {
            necks[i].headStopTask(stop);
        }
    }
    public override void hideSpriteStudio()
    {
        base.hideSpriteStudio();
        for (int i = 0, imax = necks.Length; i < imax; i++)
        {
            necks[i].headHideSpriteStudio();
        }
    }
    protected override bool resetParameter()
    {
        // Level-scaled values are only refreshed when the base reset succeeds, and the caller
        // treats false as a reason to remove the boss.
        if (base.resetParameter())
        {
            this.firePow = getLevelModValue(baseFirePower, hardestFirePower);
            this.fireSpd = getLevelModValue(baseFireSpeed, hardestFireSpeed);
            this.ringPow = getLevelModValue(baseRingBeamPower, hardestRingBeamPower);
            this.ringSpd = getLevelModValue(baseRingBeamSpeed, hardestRingBeamSpeed);
            this.ringBrPow = getLevelModValue(baseRingBressPower, hardestRingBressPower);
            this.ringBrSpd = getLevelModValue(baseRingBressSpeed, hardestRingBressSpeed);
            this.ringSpreadSpd = getLevelModValue(baseRingBeamSpreadSpeed, hardestRingBeamSpreadSpeed);
            this.bressInterval = getLevelModValue(baseRingBressIntervalFrame, hardestRingBressIntervalFrame);
            this.bressFrame = getLevelModValue(baseRingBressActionFrame, hardestRingBressActionFrame);
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        // A total reset forces HP to 1. Otherwise HP is zero from the start until stage 3 refills
        // it, so a partial reset in that window removes the boss and its necks.
        if (total_reset)
        {
            nowHp = 1;
        }
        if (nowHp > 0)
        {
            if (resetParameter())
            {
                fz = 0;
                groundReset();
                locMode = L2MobTask.MoveCharacterBase.LocationMode.FLY;
                this.hSpeed = 0f;
                vSpeed = 0f;
                mainSS.setColor(1f, 0f, 0f, 0f);
                mainSS.setAnimeActive(true);
                armFSS.setColor(1f, 0f, 0f, 0f);
                armFSS.setAnimeActive(true);
                armBSS.setColor(1f, 0f, 0f, 0f);
                armBSS.setAnimeActive(true);
                // The back arm is placed 0.2 along z from the action position before the start
                // animation plays.
                UnityEngine.Vector3 actPos = actionPosition;
                actPos.z += 0.2f;
                armBSS.MyObject.transform.position = actPos;
                zDrawOffset = 0f;
                mainSS.setAnime(startId, 1, 0, 1f);
                armFSS.setAnime(startId, 1, 0, 1f);
                armBSS.setAnime(startId, 1, 0, 1f);
                hardMode = (hardModeDifficulty <= nowGameLevel);
                fixAnimePosition();
                for (int i = 0; i < 3; i++)
                {
                    // Necks get a quarter of the level-scaled fire speed and the same hard-mode
                    // flag, and each begins its start animation.
                    necks[i].setNeckStart(firePow, fireSpd * 0.25f, hardMode);
                }
                startShake = true;
                firstHawl = true;
                activeNecks = 3;
                // HP stays at zero through the neck phase; see groundBack and stage 3.
                nowHp = 0;

            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    necks[i].setNeckOut();
                }
                taskOut();
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                necks[i].setNeckOut();
            }
            taskOut();
        }
    }
    // -=-=-=--=--=-=-=--=--=-=-=-=
    // ===============
    // task destruct
    public override void Final()
    {
        // Each container's colour blend is destroyed before its reference is dropped, and then the
        // base class finishes.
        mainSS.destroyColorBlend();
        mainSS = null;
        armFSS.destroyColorBlend();
        armFSS = null;
        armBSS.destroyColorBlend();
        armBSS = null;
        bressJoint = null;
        ab2m = null;
        af2m = null;
        m2ab = null;
        m2af = null;
        myWall = null;
        base.Final();
    }

    // ===============
}
