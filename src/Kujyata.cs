/*
 * A multi-phase boss that walks across the background, crosses the foreground, erupts, returns to
 * the background alongside vimanas, then comes back down and exposes a final weak point. Its
 * progress is the state number fz. groundFirst runs either the background or the foreground branch
 * depending on farMode, and it calls stCon.setNextStageMode at the ends of phases.
 * setNextKujyataMode advances the states that wait on the stage controller. The boss's HP is the
 * sum of five KujyataWeakPoint objects, recomputed in groundBack. A separate magma sub-machine
 * fires rock volleys whenever the current state sets magmaAction.
 */
using System;
using L2Flag;
using L2MobTask;
using L2SoundManager;
using UnityEngine;

public class Kujyata : GroundCharacter
{
    public int hardModeDifficulty = 0;//クジャタが難易度の影響を受けるようになる難易度

    /// <summary>
    /// weakPointPrefab is instantiated for four weak points and finalWeakPointPrefab for the fifth.
    /// </summary>
    public GameObject weakPointPrefab;
    public GameObject finalWeakPointPrefab;
    public GameObject magmaRockPrefab;

    [Space]
    public ParticleSystem volcanoParticle;

    [Space]
    public KujyataStageController stCon;
    [Space]
    [Tooltip("クジャタが登場するときに動かすフラグ（名前・ゲージ用）")]
    public L2FlagBoxEnd[] aproachingFlags;

    [Space]
    public GameObject finalEfxObject;

    BossStageFinishEfx finalEfx;
    SpriteStudioContainer neckSS;
    SpriteStudioContainer mainSS;
    SpriteStudioContainer farSS;

    /// <summary>
    /// Matching neck joints on the body and on the neck; every foreground frame, neckSS is joined
    /// to the body through them.
    /// </summary>
    GameObject b2n = null;
    GameObject n2b = null;

    int attackId;
    int deadId;
    int walkId;
    int farWalkId;

    /// <summary>
    /// Picks which groundFirst branch runs; changeMode sets it together with container visibility,
    /// and the reset sets it to true directly.
    /// </summary>
    bool farMode = true;
    bool hardMode = false;

    KujyataWeakPoint[] weakPoints;
    GameObject volJoint;
    GameObject farVolJoint;

    float walkSpd = 0;
    /// <summary>
    /// magmaAction is cleared at the start of each groundFirst and set by the states that may
    /// erupt; magmaCount counts frames and rockCount counts shots within a volley.
    /// </summary>
    bool magmaAction = false;
    int magmaCount = 0;
    int rockCount = 0;

    int magmaInterval = 0;
    int rockPow = 0;
    public int baseRockPower = 12;
    public int hardestRockPower = -1;
    public int baseMagmaInterval = 180;
    public int hardestMagmaInterval = -1;

    int rapidCount = 0;
    int rapidInterval = 0;
    public int baseRockInterval = 5;
    public int hardestRockInterval = -1;
    public int baseRockCount = 20;
    public int hardestRockCount = -1;

    float fallSpd = 0;
    public float baseRockFallSpeed = 2;
    public float hardestRockFallSpeed = -1;

    int vimanaRecoveryFrame = 0;
    public int baseVimanaRecoveryFrame = 300;
    public int hardestVimanaRecoveryFrame = -1;
    /// <summary>
    /// 0 counts toward the next eruption and 1 fires the rapid volley.
    /// </summary>
    int magmaSta = 0;

    bool moveFlg = false;
    /// <summary>
    /// Weak point callbacks still expected before the current phase may advance;
    /// weakPointOutCallBack decrements it.
    /// </summary>
    int wpCount = 0;
    bool preAppear = false;

    KujyataVimana[] vimanas;
    /// <summary>
    /// vCnt is the number of vimanas accepted by checkDifficulty, activeVCnt is where the revival
    /// search starts, and recvCnt is the revival countdown.
    /// </summary>
    int vCnt = 0;
    int activeVCnt = 0;
    int recvCnt = 0;

    /// <summary>
    /// Last value of animation flag 1; a change plays the step sound.
    /// </summary>
    int preFlagValue = 0;

    /// <summary>
    /// Foreground Y captured in groundInit; the background position is 30 less.
    /// </summary>
    private float nearY;

    /// <summary>
    /// Three orderings of 0–19. rockIndex picks the row for a volley and nowRockCount picks the
    /// entry passed to each rock.
    /// </summary>
    int[][] rockList;
    int rockIndex = 0;
    int nowRockCount = 0;

    private void updateHp()
    {
        // HP is never damaged directly; it always mirrors the total of the five weak points.
        int hp = 0;
        for (int i = 0; i < 5; i++)
        {
            hp += weakPoints[i].NowHitPoint;
        }
        nowHp = hp;
    }

    public bool isHard()
    {
        return hardMode;
    }

    public override bool groundBack()
    {
        // After the death state begins, the sum is no longer recomputed; the BGM fade is ordered
        // once, at the moment of death.
        if (fz < DeadSTANo)
        {
            updateHp();
            if (nowHp < 1)
            {
                getL2Core().musicManager.setBaseBGMVolume(0, 120, false);
                fz = DeadSTANo;
            }
        }
        return true;
    }

    public float getKujyataMoveX()
    {
        // Displacement since the previous action position, for callers that follow the boss.
        return actionPosition.x - preActionPosition.x;
    }

    public float getKujyataMoveY()
    {
        return actionPosition.y - preActionPosition.y;
    }

    //ステージ管理からステージ経過を通知
    public void setNextKujyataMode()
    {
        // Only states 0, 1, 7 and 10 react; a notification in any other state is ignored.
        switch (fz)
        {
            //遠景登場
            case 0:
                changeMode(true);
                actionPosition.x = myView.LimitRight + 400;
                walkSpd = 2;
                fz = 1;
                moveFlg = true;
                break;
            //近景登場
            case 1:
                changeMode(false);
                walkSpd = 4;
                actionPosition.x = myView.LimitLeft - 440;
                moveFlg = true;
                weakPoints[0].wakeUp();
                wpCount = 1;
                fz = 2;
                break;
            //遠景反復パターン
            case 7:
                changeMode(false);
                actionPosition.x = myView.LimitRight + 470;
                walkSpd = 16;
                moveFlg = true;
                fz = 8;
                weakPoints[1].wakeUp();
                weakPoints[2].wakeUp();
                weakPoints[3].wakeUp();
                // The revival search restarts from the first vimana, and every vimana leaves
                // background mode together with the boss.
                activeVCnt = 0;
                for (int i = 0; i < vCnt; i++)
                {
                    vimanas[i].setFarMode(false);
                }
                wpCount = 3;
                break;
            //最後の大砲
            case 10:
                // Exposes the fifth weak point; defeat is then detected in groundBack once the HP
                // sum drops below 1.
                wpCount = 1;
                weakPoints[4].wakeUp();
                fz = 11;
                break;
        }
    }

    //ビマナの管理
    private void checkVimana()
    {
        // Each inactive vimana removes one frame from recvCnt, so more losses mean faster revival:
        // with vimanaRecoveryFrame 300 and three down, the countdown runs out in about 100 frames.
        for (int i = 0; i < vCnt; i++)
        {
            if (!vimanas[i].isVimanaActive())
            {
                recvCnt--;
            }
        }
        // At most one vimana is revived per expiry. The search runs from activeVCnt to the end,
        // then wraps from 0, and remembers the revived index.
        if (recvCnt < 1)
        {
            recvCnt = vimanaRecoveryFrame;
            for (int i = activeVCnt; i < vCnt; i++)
            {
                if (!vimanas[i].isVimanaActive())
                {
                    activeVCnt = i;
                    vimanas[i].resetVimana();
                    return;
                }
            }
            for (int i = 0; i < activeVCnt; i++)
            {
                if (!vimanas[i].isVimanaActive())
                {
                    activeVCnt = i;
                    vimanas[i].resetVimana();
                    return;
                }
            }
        }
    }

    //近・遠景モード切り替え
    //true:遠景 false:近景
    private void changeMode(Boolean far)
    {
        farMode = far;
        // Reset so the step-sound comparison starts fresh for the newly shown animation.
        preFlagValue = 0;

        if (farMode)
        {
            actionPosition.y = nearY - 30;
            actionPosition.z = 50;
            zDrawOffset = 0;

            farSS.setAnimeActive(true);
            mainSS.setAnimeActive(false);
            neckSS.setAnimeActive(false);

            farSS.setAnime(farWalkId, (int)SpriteStudioContainer.AnimeFLG.RESET_ON_END, 0, Speed);
        }
        else
        {
            actionPosition.y = nearY;
            actionPosition.z = 8;
            zDrawOffset = 0;

            farSS.setAnimeActive(false);
            mainSS.setAnimeActive(true);
            neckSS.setAnimeActive(true);

            mainSS.setAnime(walkId, (int)SpriteStudioContainer.AnimeFLG.RESET_ON_END, 0, Speed);
            neckSS.setAnime(walkId, (int)SpriteStudioContainer.AnimeFLG.RESET_ON_END, 0, Speed);
        }
    }

    /// <summary>
    /// Empty, so these color hooks change nothing; this boss's colors are set directly in the death
    /// states.
    /// </summary>
    protected override void recoverEnemyDamageColor() { }
    protected override void changeEnemyDamageColor() { }
    protected override void enemyDownColorChange() { }

    //噴火ロック発射
    private void shotVolRock()
    {
        Vector3 volPos;
        if (farMode)
        {
            volPos = farVolJoint.transform.position;
        }
        else
        {
            volPos = volJoint.transform.position;
        }
        // Rocks come from the volcano joint of whichever body is currently shown.
        KujyataMagmaRock rock = Instantiate(magmaRockPrefab, volPos, Quaternion.identity).GetComponent<KujyataMagmaRock>();
        rock.initTask();
        rock.setParameter(rockPow, fallSpd, rockList[rockIndex][nowRockCount], hardMode);
        // Wraps after index 19 to match the 20-entry rows; a rapidCount above 20 reuses the row
        // from the start.
        nowRockCount = (nowRockCount < 19) ? nowRockCount + 1 : 0;
    }

    //ウィークポイント出現時コールバック
    public void weakPointOutCallBack(KujyataWeakPoint wp)
    {
        // Counts down no matter which weak point calls; phases that wait on wpCount advance when
        // it drops below 1.
        wpCount--;
    }

    public override bool groundFirst()
    {
        // Cleared every frame; if no state below sets it again, the volley is reset at the end of
        // this method.
        magmaAction = false;

        if (moveFlg)
        {
            // Net motion is walkSpd plus the stage controller's scroll term, so the position
            // checks below depend on both.
            actionPosition.x += walkSpd + stCon.getScrollAdd();
        }

        if (farMode)//遠景
        {
            switch (fz)
            {
                case 0://待機
                    break;

                case 1://登場
                    // preAppear is set on reset, so the approach flags fire once, when the boss
                    // comes within 200 of the right edge.
                    if (preAppear && actionPosition.x < myView.LimitRight + 200)
                    {
                        preAppear = false;
                        sys.setEffectFlag(aproachingFlags);
                    }
                    if (actionPosition.x < 100 && actionPosition.x < myView.LimitLeft - 250)
                    {
                        stCon.setNextStageMode();
                    }
                    break;

                case 7://移動反復
                    // Eruptions happen only while the background body is within 200 of either view
                    // edge.
                    if (actionPosition.x > myView.LimitLeft - 200 && actionPosition.x < myView.LimitRight + 200)
                    {
                        magmaAction = true;
                    }
                    if (actionPosition.x > myView.LimitRight + 200)
                    {
                        stCon.setNextStageMode();
                    }
                    break;

                default:

                    break;
            }
            // The step sound plays each time animation flag 1 changes value.
            int i = farSS.getAnimeFlag(1);
            if (preFlagValue != i)
            {
                preFlagValue = i;
                playSE(DEFINE.MAGMA_DASH, 2, 0.7f);
            }
        }
        else//近景
        {
            switch (fz)
            {
                case 2://接近
                    if (actionPosition.x > myView.LimitLeft - 170)
                    {
                        fz = 3;
                        moveFlg = false;
                        // Waits for one weak point callback, coming from weakPoints[0], which
                        // setNextKujyataMode woke.
                        wpCount = 1;
                    }
                    break;

                case 3://噴火出現待機
                    if (wpCount < 1)
                    {
                        fz = 4;
                        walkSpd = 2;
                        moveFlg = true;
                        neckSS.setCompletionAnime(attackId, (int)SpriteStudioContainer.AnimeFLG.DEFAULT, 10, 1);
                    }
                    break;

                case 4://噴火待機
                    if (actionPosition.x < myView.LimitLeft - 150)
                    {
                        stCon.setNextStageMode();
                        moveFlg = false;
                        neckSS.setAnime(attackId, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, Speed);
                        getL2Core().seManager.playSE(weakPoints[0].gameObject, DEFINE.NORMAL_CRY, 1, 0.7f);
                        fz = 5;
                    }
                    break;

                case 5://噴火
                    // The stage advances twice in this sequence: once when the eruption starts in
                    // state 4, and again when the neck animation passes frame 128.
                    if (neckSS.getCurrentFrameNo() > 128)
                    {
                        playSE(DEFINE.FALL_THE_KURIEL, 1, 1);
                        stCon.setNextStageMode();
                        moveFlg = true;
                        fz = 6;
                    }
                    break;

                case 6://あがり
                    if (actionPosition.x < myView.LimitLeft - 420)
                    {
                        // Repositioned after going past LimitLeft - 420. weakPoints[0] is put to
                        // sleep because the neck it is attached to is hidden in background mode.
                        actionPosition.x = myView.LimitLeft - 250;
                        Speed = (float)2.0;
                        changeMode(true);
                        weakPoints[0].sleepWp();
                        walkSpd = 9;
                        stCon.setNextStageMode();
                        for (int i = 0; i < vCnt; i++)
                        {
                            vimanas[i].startVimana();
                            vimanas[i].setFarMode(true);
                        }
                        // The revival countdown starts full, so no vimana is revived right away.
                        recvCnt = vimanaRecoveryFrame;
                        fz = 7;
                    }
                    break;

                case 8://ビマナ弱点登場

                    if (actionPosition.x < -40)
                    {
                        stCon.setNextStageMode();
                        fz = 9;
                    }
                    magmaAction = true;
                    break;

                case 9://ビマナ弱点全滅待機
                    // Lost vimanas keep being revived while the three weak points are still
                    // pending.
                    checkVimana();
                    magmaAction = true;
                    if (wpCount < 1)
                    {
                        Speed = 0.8f;
                        walkSpd = 2;
                        stCon.setNextStageMode();
                        neckSS.changeAnimeSpeed(Speed);
                        mainSS.changeAnimeSpeed(Speed);
                        vSpeed = -1.5f;
                        fz = 10;
                    }
                    break;

                case 10://着地
                    // vSpeed climbs 0.0125 per frame but is capped at -0.25; from -1.5 it reaches
                    // the cap after 100 frames, and the slow descent then continues until y is
                    // pinned at -136.
                    vSpeed += 0.0125f;
                    if (vSpeed > -0.25f)
                    {
                        vSpeed = -0.25f;
                    }
                    if (actionPosition.y <= -136)
                    {
                        actionPosition.y = -136;
                        // The next frame's cap restores vSpeed to -0.25, so this branch repeats
                        // every frame until fz leaves state 10.
                        if (actionPosition.x > 80)
                        {
                            vSpeed = 0;
                            stCon.setNextStageMode();
                        }
                    }
                    magmaAction = true;
                    break;

                case 11://大砲出現
                    checkVimana();
                    vSpeed += 0.0125f;
                    // In state 11, vSpeed rises toward 0 and stays there, and y is kept from going
                    // below -136.
                    if (vSpeed > 0)
                    {
                        vSpeed = 0;
                    }
                    if (actionPosition.y < -136)
                    {
                        actionPosition.y = -136;
                    }
                    magmaAction = true;
                    break;

                case 1024://大砲撃破
                    fz = 1025;
                    // Both bodies blend into the death animation over 30, and every vimana
                    // crashes.
                    neckSS.setCompletionAnime(deadId, (int)SpriteStudioContainer.AnimeFLG.DEFAULT, 30, 1);
                    mainSS.setCompletionAnime(deadId, (int)SpriteStudioContainer.AnimeFLG.DEFAULT, 30, 1);
                    for (int i = 0; i < vCnt; i++)
                    {
                        vimanas[i].crashVimana();
                    }
                    break;

                case 1025://爆散前待機
                    if (neckSS.AnimeEndFlag)
                    {
                        // Runs once the blend ends: plays the death animation, sends every weak
                        // point out for the last time, and attaches the finish effect under the
                        // background camera.
                        neckSS.setAnime(deadId, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, 1);
                        mainSS.setAnime(deadId, (int)SpriteStudioContainer.AnimeFLG.DELETE_ON_END, 0, 1);
                        fz++;

                        for (int i = 0; i < 5; i++)
                        {
                            weakPoints[i].weakPointFinalOut();
                        }

                        // DEC blend with color (1,0,0,0) starts the whitening from zero, and
                        // vSpeed -1.25 makes the body sink.
                        neckSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
                        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

                        neckSS.setColor(1, 0, 0, 0);
                        mainSS.setColor(1, 0, 0, 0);
                        vSpeed = -1.25f;

                        finalEfx = Instantiate(finalEfxObject, getL2Core().ScrollSystem.bgCamera.transform).GetComponent<BossStageFinishEfx>();
                        finalEfx.initTask();
                    }
                    break;

                case 1026://白化
                    // neckSS.red acts as the progress counter: adding 0.016 per frame reaches 1
                    // after 63 frames, and removal then also waits for y < -250 and for the finish
                    // effect to report finished.
                    var preCol = neckSS.red;
                    preCol += 0.016f;
                    if (preCol > 1)
                    {
                        preCol = 1;
                        if (actionPosition.y < -250 && finalEfx.finished())
                        {
                            finalEfx.setDelete();
                            taskDead();
                            taskOut();
                        }
                    }
                    neckSS.setColor(1, preCol, preCol, preCol);
                    mainSS.setColor(1, preCol, preCol, preCol);
                    break;
            }

            // Updated before reading the flag and joining the neck, so both use this frame's pose.
            mainSS.forceUpdate();
            neckSS.forceUpdate();

            int animeFlag = mainSS.getAnimeFlag(1);
            if (preFlagValue != animeFlag)
            {
                preFlagValue = animeFlag;
                playSE(DEFINE.MAGMA_DASH, 2, 0.7f);
            }

            neckSS.jointToOtherParts(n2b, b2n);
        }


        if (magmaAction)
        {
            switch (magmaSta)
            {
                case 0:
                    // The check is magmaCount > magmaInterval, so an eruption starts after
                    // magmaInterval + 1 eligible frames.
                    magmaCount++;
                    if (magmaCount > magmaInterval)
                    {
                        magmaCount = 0;
                        rockCount = 0;
                        magmaSta++;
                        Vector3 volPos;
                        if (farMode)
                        {
                            volPos = farVolJoint.transform.position;
                            getL2Core().seManager.playSE(volJoint, DEFINE.URUKEA, 1, 0.7f);
                            setYShakeOrder(1, 0.7f);
                        }
                        else
                        {
                            volPos = volJoint.transform.position;
                            getL2Core().seManager.playSE(volJoint, DEFINE.URUKEA, 1, 0.7f);
                            setYShakeOrder(2, 0.7f);
                        }
                        volcanoParticle.transform.position = volPos;
                        volcanoParticle.Play();

                        // Hard mode alternates rows 1 and 0 from one volley to the next, starting
                        // from row 1 because rockIndex begins at 0; normal mode always uses row 1.
                        if (hardMode)
                        {
                            rockIndex = rockIndex < 1 ? rockIndex + 1 : 0;
                        }
                        else
                        {
                            rockIndex = 1;
                        }
                        nowRockCount = 0;
                    }
                    break;

                case 1:
                    magmaCount++;
                    // Shoots one rock every rapidInterval + 1 frames and ends when rockCount
                    // passes rapidCount, so exactly rapidCount rocks fly; with 20 and 5, that is
                    // 20 rocks 6 frames apart, and the 21st tick returns to state 0.
                    if (magmaCount > rapidInterval)
                    {
                        magmaCount = 0;
                        rockCount++;
                        if (rockCount > rapidCount)
                        {
                            magmaCount = 0;
                            rockCount = 0;
                            magmaSta = 0;
                            break;
                        }
                        shotVolRock();
                    }
                    break;
            }
        }
        else
        {
            magmaSta = 0;
            magmaCount = 0;
            rockCount = 0;
        }
        return true;
    }

    public override void groundInit()
    {
        // Container 0 is the neck, 1 the body and 2 the background body; the neck is rooted to the
        // body.
        neckSS = SSContainers[0];
        mainSS = SSContainers[1];
        farSS = SSContainers[2];

        neckSS.initSSData();
        mainSS.initSSData();
        farSS.initSSData();

        neckSS.startColorBlend();
        mainSS.startColorBlend();
        neckSS.setTargetRoot(mainSS);

        farWalkId = farSS.getAnimeIndexNo("walk");
        attackId = mainSS.getAnimeIndexNo("attack");
        deadId = mainSS.getAnimeIndexNo("dead");
        walkId = mainSS.getAnimeIndexNo("walk");

        // Weak points 0 and 1 sit on neck joints and 2–4 on body joints, with slot 4 using the
        // final prefab; all five must exist before updateHp runs.
        weakPoints = new KujyataWeakPoint[5];
        weakPoints[0] = Instantiate(weakPointPrefab, actionPosition, Quaternion.identity).GetComponent<KujyataWeakPoint>();
        weakPoints[0].initTask();
        weakPoints[0].setKujyata(this, neckSS.getPartsJointObject("joint1"));
        weakPoints[1] = Instantiate(weakPointPrefab, actionPosition, Quaternion.identity).GetComponent<KujyataWeakPoint>();
        weakPoints[1].initTask();
        weakPoints[1].setKujyata(this, neckSS.getPartsJointObject("joint2"));
        weakPoints[2] = Instantiate(weakPointPrefab, actionPosition, Quaternion.identity).GetComponent<KujyataWeakPoint>();
        weakPoints[2].initTask();
        weakPoints[2].setKujyata(this, mainSS.getPartsJointObject("joint3"));
        weakPoints[3] = Instantiate(weakPointPrefab, actionPosition, Quaternion.identity).GetComponent<KujyataWeakPoint>();
        weakPoints[3].initTask();
        weakPoints[3].setKujyata(this, mainSS.getPartsJointObject("joint4"));
        weakPoints[4] = Instantiate(finalWeakPointPrefab, actionPosition, Quaternion.identity).GetComponent<KujyataWeakPoint>();
        weakPoints[4].initTask();
        weakPoints[4].setKujyata(this, mainSS.getPartsJointObject("joint5"));

        volJoint = mainSS.getPartsJointObject("joint_vol");
        farVolJoint = farSS.getPartsJointObject("joint_vol");
        b2n = mainSS.getPartsJointObject("joint_neck");
        n2b = neckSS.getPartsJointObject("joint_neck");

        stCon.setKujyata(this);

        updateHp();
        // BaseHp becomes the starting total of the weak points' HP.
        BaseHp = nowHp;

        farSS.startColorBlend();

        rockList = new int[3][];
        rockList[0] = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 };
        rockList[1] = new[] { 13, 3, 2, 15, 10, 16, 8, 4, 0, 7, 19, 18, 1, 14, 5, 9, 6, 11, 17, 12 };
        rockList[2] = new[] { 15, 17, 7, 8, 18, 12, 9, 5, 11, 4, 6, 0, 3, 13, 1, 14, 2, 16, 19, 10 };

        neckSS.setAnimeActive(false);
        mainSS.setAnimeActive(false);
        farSS.setAnimeActive(false);

        // Two passes: first count the vimanas accepted by checkDifficulty, then fill an array of
        // exactly that size, using activeVCnt as the fill index and resetting it afterwards. Each
        // vimana gets 27 times its slot (0, 27, 54, …); with none accepted, vimanas stays null,
        // but every loop over vCnt is then empty.
        KujyataVimana[] vList = gameObject.GetComponentsInChildren<KujyataVimana>();
        int len = vList.Length;
        vCnt = 0;
        for (int i = 0; i < len; i++)
        {
            if (vList[i].checkDifficulty())
            {
                vCnt++;
                vList[i].setKujyata(this);
            }
        }
        activeVCnt = 0;
        if (vCnt > 0)
        {
            vimanas = new KujyataVimana[vCnt];
            for (int i = 0; i < len; i++)
            {
                if (vList[i].checkDifficulty())
                {
                    vimanas[activeVCnt] = vList[i];
                    vimanas[activeVCnt].setInitDeg(27 * activeVCnt);
                    activeVCnt++;
                }
            }
            activeVCnt = 0;
        }

        nearY = actionPosition.y;

        renderCheckSkip = true;
    }

    protected override bool resetParameter()
    {
        if (base.resetParameter())
        {
            rockPow = getLevelModValue(baseRockPower, hardestRockPower);
            rapidInterval = getLevelModValue(baseRockInterval, hardestRockInterval);
            rapidCount = getLevelModValue(baseRockCount, hardestRockCount);
            fallSpd = getLevelModValue(baseRockFallSpeed, hardestRockFallSpeed);
            magmaInterval = getLevelModValue(baseMagmaInterval, hardestMagmaInterval);
            vimanaRecoveryFrame = getLevelModValue(baseVimanaRecoveryFrame, hardestVimanaRecoveryFrame);
            return true;
        }
        return false;
    }

    public override void resetActionCharacter(Boolean total_reset)
    {
        // The return value is ignored: difficulty values are recomputed when the base allows it,
        // but the boss is never removed here.
        resetParameter();
        preFlagValue = 0;

        // With the default hardModeDifficulty of 0, any game level of 0 or more means hard mode.
        hardMode = hardModeDifficulty <= sys.getGameLevel();

        moveFlg = false;

        // Set directly without changeMode; containers become visible only when setNextKujyataMode
        // calls changeMode.
        farMode = true;
        preAppear = true;
    }

    public override void Final()
    {
        // All three containers started a color blend in groundInit and release it here.
        neckSS.destroyColorBlend();
        farSS.destroyColorBlend();
        mainSS.destroyColorBlend();
        neckSS = null;
        farSS = null;
        mainSS = null;
        base.Final();
    }

}
