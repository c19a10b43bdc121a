/*
 * Keeps one object alive across scene loads and runs scene changes, loading animations, screen
 * fades, fairy timers, achievement records and the shared item and software databases. Start
 * either runs the staged setup in firstLoadingFunc to completion at once or hands it to an
 * instantiated L2SystemInitializer, and Update does nothing until that setup reaches stage 8. A
 * jump is set up in two steps: a setJumpPosition overload stores the destination mode and
 * coordinates, then changeFieldSceane loads the field either immediately or asynchronously with
 * activation held back. setAsyncScene releases a held load once it reaches 0.9 progress. When the
 * new field registers its scroll system through setScrollSystem, getJumpPosition resolves the
 * stored destination and clears it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour that persists across scenes; the player, the fairy, the music and SE managers
/// and the dialog UIs are parented under it so that field scene loads do not destroy them.
/// </summary>
public class L2SystemCore : MonoBehaviour
{

    public GameObject gameScreen;//L2画面描画スクリーン
    public GameScreenController screenController;//L2画面描画スクリーン
    public Camera mainCamera;//L2画面撮影カメラ

    public GameObject musicManagerPrefab;//音楽マネージャープレハブ
    public GameObject seManagerPrefab;//SEマネージャープレハブ
    public GameObject ShopUIPrefab;//ショップUIシステムリソース
    public GameObject TalkUIPrefab;//トーク用UIシステム

    /// <summary>
    /// A negative value makes Start run every setup stage synchronously and skip the Opening demo.
    /// A value of zero or more instantiates the initializer prefab instead, and stage 7 then loads
    /// the Opening demo scene.
    /// </summary>
    public int firstSceane;//初回シーン
    /// <summary>
    /// Only element 0 is read, as the source material for the demo screen in loadDemoSceane.
    /// </summary>
    public List<Material> RenderMaterials;//描画Mat
    /// <summary>
    /// Scene names indexed by field number. changeFieldSceane rejects numbers outside this list,
    /// and getGurdianMapNoAndSetLoadAnime returns the IndexOf result for a name.
    /// </summary>
    public List<string> fieldNameList;//フィールド名

    /// <summary>
    /// Element 0 is the normal loading loop and elements 1 to 10 are the guardian loops picked by
    /// gurdianType + 1, so guardian 9 needs at least 11 entries.
    /// </summary>
    public Animator[] loadingAnimeObjects;//ロードアニメーション

    public L2SystemInitializer initializerPrefab;//ゲーム初期化プレハブ

    //シーン変更中止機能用。
    protected BGScrollSystem scrollSys;//背景スクロールシステム
    /// <summary>
    /// Holds -128 after a demo load, a load jump or a quick load, so the next changeFieldSceane can
    /// never match it and always reloads. It holds -1 while the Opening demo is requested from
    /// setup.
    /// </summary>
    protected int currentSceaneNo;//現在のシーン番号
    protected L2Base.L2System sys;//L2GameSystem
    /// <summary>
    /// Compared against the requested rate in setGameFps, so a request for the current rate changes
    /// nothing.
    /// </summary>
    protected int gameFps = 60;
    //Database
    private static ItemDatabaseSystem ItemDB;//アイテムデータベース
    private static SoftwareDatabaseSystem SoftDB;//ソフトウェアデータベース

    //ジャンプ時の座標設定用
    private int anchorNo;
    private string anchorName;
    private int jumpVX;
    private int jumpVY;
    private Vector3 newplPos;



    /*
     * L2パーティクル
     */


    private GameObject waterParticleObj;//MOBの着水エフェクト
    private GameObject waterParticleBigObj;//MOBの着水エフェクト_大
    private GameObject waterParticleMiniObj;//MOBの着水エフェクト_微小
    private GameObject magmaParticleObj;//MOBの着マグマエフェクト
    private GameObject magmaParticleMiniObj;//MOBの着マグマエフェクト_微小
    private GameObject jumpParticleObj;//MOBのジャンプエフェクト
    private GameObject jumpParticleBigObj;//MOBのジャンプエフェクト_大
    private GameObject turnParticleObj;//MOBの旋回エフェクト
    private GameObject landingParticleObj;//MOBの着地エフェクト
    private GameObject landingParticleBigObj;//MOBの着地エフェクト_大
    private GameObject landingParticleMiniObj;//MOBの着地エフェクト_微小


    /// <summary>
    /// Runs as stage 1 of firstLoadingFunc. Resources.Load returns null for a missing prefab, and
    /// the matching property below then hands out null.
    /// </summary>
    protected void loadParticlePrefab()
    {
        waterParticleObj = Resources.Load<GameObject>("Particle WaterSplashEnemy");
        waterParticleBigObj = Resources.Load<GameObject>("Particle WaterSplashEnemyLarge");
        waterParticleMiniObj = Resources.Load<GameObject>("Particle WaterSplashMini");
        magmaParticleObj = Resources.Load<GameObject>("Particle MagmaSplash");
        magmaParticleMiniObj = Resources.Load<GameObject>("Particle MagmaSplashMini");
        jumpParticleObj = Resources.Load<GameObject>("Particle JumpEnemy");
        jumpParticleBigObj = Resources.Load<GameObject>("Particle JumpEnemyLarge");
        turnParticleObj = Resources.Load<GameObject>("Particle TurnSmokeEnemy");
        landingParticleObj = Resources.Load<GameObject>("Particle DownEnemy");
        landingParticleBigObj = Resources.Load<GameObject>("Particle DownEnemyLarge");
        landingParticleMiniObj = Resources.Load<GameObject>("Particle DownMini");
    }

    /// <summary>
    /// Each getter returns the prefab cached by loadParticlePrefab and is null until that stage has
    /// run.
    /// </summary>
    public GameObject _waterParticle { get { return waterParticleObj; } }
    public GameObject _waterParticleBig { get { return waterParticleBigObj; } }
    public GameObject _waterParticleMini { get { return waterParticleMiniObj; } }
    public GameObject _magmaParticle { get { return magmaParticleObj; } }
    public GameObject _magmaParticleMini { get { return magmaParticleMiniObj; } }
    public GameObject _jumpParticle { get { return jumpParticleObj; } }
    public GameObject _jumpParticleBig { get { return jumpParticleBigObj; } }
    public GameObject _turnParticle { get { return turnParticleObj; } }
    public GameObject _landingParticle { get { return landingParticleObj; } }
    public GameObject _landingParticleBig { get { return landingParticleBigObj; } }
    public GameObject _landingParticleMini { get { return landingParticleMiniObj; } }

    // Use this for initialization
    void Awake()
    {
        // Keeps this object and everything parented under it alive through later LoadScene calls.
        DontDestroyOnLoad(this);
        Cursor.visible = false;
        // The character random seed is set once here, before any scene task can run.
        L2MobTask.MoveCharacterBase.initCharacterRandomSeed();
        //システム本体取得
        sys = GameObject.Find("GameSystem").GetComponent<L2Base.L2System>();
    }

    // Use this for initialization
    void Start()
    {

        //初期化（InitL2Core用）
        currentSceaneNo = firstSceane;//現在のシーン番号
        // The warp count starts at 15 and falls by one per running frame, so isWarpLocked reads
        // true during the first frames of play.
        firstLoading = 0;
        anchorNo = -1;
        warpActivatedCount = 15;
        // The screen controller receives the camera and the system here, before any stage or scene
        // can use it.
        screenController.setMainCamera(mainCamera);//メインカメラ登録
        screenController.setL2System(sys);

        // The side mask animation is optional. When a prefab is assigned, it is given the scene
        // objects named maskL and maskR.
        if (StartMaskAnimePrefab != null)
        {
            GameObject maskL = GameObject.Find("maskL");
            GameObject maskR = GameObject.Find("maskR");
            var maskObj = Instantiate<SideMaskEnterAnimationController>(StartMaskAnimePrefab, transform, true);
            maskObj.setMaskObject(maskL, maskR);
        }
        /*
         *読み込み開始
         *
         */
        firstLoading = 0;//ローディングはじめから
        if (firstSceane < 0)
        {
            // Each call advances one stage and returns false until the counter passes 7, so this
            // loop finishes all eight stages inside Start. With a negative firstSceane, stage 7
            // loads no demo.
            while (!firstLoadingFunc()) { }
        }
        else
        {
            // Otherwise the setup stages are left to the initializer, which is handed both the
            // system and this core.
            L2SystemInitializer initObj = Instantiate<L2SystemInitializer>(initializerPrefab, transform);
            initObj.setSystemObject(sys, this);
        }
    }

    //システムをL2GameSystem.Initへ浸透させる
    public void initContentDB()
    {
        // If Awake has not yet cached the system, it is looked up the same way here before the
        // databases are built.
        if (sys == null)
        {
            sys = GameObject.Find("GameSystem").GetComponent<L2Base.L2System>();
        }

        initItemDB();//アイテムデータベース初期化
    }


    /// <summary>
    /// The scene that was current before the last change. showLoadingAnime compares it with
    /// currentSceaneNo to skip the animation when the same field is reloaded, and -1 means there is
    /// no previous field.
    /// </summary>
    private int preScene;//前のシーン番号
    /// <summary>
    /// The pending scene load. A null value means nothing is pending, so isAsyncLoadDone reports
    /// done and setAsyncScene goes straight to arrival handling.
    /// </summary>
    private AsyncOperation asOpe;//非同期
    /// <summary>
    /// A one-stage-per-call state machine that returns false after each stage and true once the
    /// counter reaches 8. Stages run in numeric order whatever the order of the case labels: 0
    /// achievements, 1 particles, 2 music, 3 SE, 4 drop generator, 5 shop UI, 6 talk UI, 7 opening
    /// demo.
    /// </summary>
    public bool firstLoadingFunc()
    {
        switch (firstLoading)
        {
            case 0:
                firstLoading++;
                achievementManager = new AchivementManager(this);
                break;
            case 1:
                firstLoading++;
                loadParticlePrefab();
                break;
            case 2:
                //初期化
                firstLoading++;
                // Resets the transition state, so the first scene change does not see a stale
                // load, curtain or fairy.
                preScene = -1;
                asOpe = null;
                GameObject tempObject = Instantiate(musicManagerPrefab) as GameObject;
                _musicManager = tempObject.GetComponent<MusicManager>();
                _musicManager.initMusicManager();
                tempObject.transform.SetParent(transform);
                // Saved volumes are applied only after the music manager exists.
                sys.loadSoundVolume();
                cartenObj = null;
                cartenFirstFrame = false;
                activeFairy = null;
                break;
            case 4:
                firstLoading++;
                // A DropItemGeneratorScript must already be one of this object's children, because
                // this stage calls it straight away.
                dropItemGen = GetComponentInChildren<DropItemGeneratorScript>();
                dropItemGen.setL2System(sys);
                break;
            case 3:
                //SE
                firstLoading++;
                tempObject = Instantiate(seManagerPrefab) as GameObject;
                _seManager = tempObject.GetComponent<SoundEffectManager>();
                tempObject.transform.SetParent(transform);
                break;
            case 5:
                firstLoading++;
                // The shop UI goes to (-10000, 10000) and the talk UI to (-10000, 15000), which
                // keeps both off the game area and apart from each other. Both stay inactive until
                // setDialogMode turns one on.
                Vector3 posN;
                posN.x = -10000;
                posN.y = 10000;
                posN.z = 0;
                //ショップ初期化
                tempObject = Instantiate(ShopUIPrefab, posN, Quaternion.identity) as GameObject;
                tempObject.transform.SetParent(transform);
                shopCamera = tempObject;
                shopCanvas = tempObject.GetComponentInChildren<Canvas>();
                shopCamera.SetActive(false);
                break;
            case 6:
                firstLoading++;
                posN.x = -10000;
                posN.y = 15000;
                posN.z = 0;
                //トークUI初期化
                tempObject = Instantiate(TalkUIPrefab, posN, Quaternion.identity) as GameObject;
                tempObject.transform.SetParent(transform);
                talkCamera = tempObject;
                talkCanvas = tempObject.GetComponentInChildren<Canvas>();
                talkCamera.SetActive(false);
                break;
            case 7:
                //オープニング
                firstLoading++;
                // Setting currentSceaneNo to -1 first makes the `> -1` test in loadDemoSceane
                // fail, so no music is stopped for the opening.
                if (firstSceane > -1)
                {
                    currentSceaneNo = -1;
                    loadDemoSceane("Opening");
                }
                break;
            // The counter is not incremented here, so further calls keep returning true and do
            // nothing.
            default:
                return true;
        }
        return false;
    }

    //アイテムデータベースの初期化取得
    public void initItemDB()
    {
        // The software database is a prefab instance parented here at the origin. Each call
        // creates another instance and replaces both static references.
        GameObject objR = Instantiate(Resources.Load("SoftwareDatabase"), Vector3.zero, Quaternion.identity) as GameObject;
        objR.transform.SetParent(transform);
        objR.transform.localPosition = Vector3.zero;
        SoftDB = objR.GetComponent<SoftwareDatabaseSystem>();
        SoftDB.initSoftwareDB();
        ItemDB = new ItemDatabaseSystem();
    }

    //ソフトウェアデータ取得
    public static SoftwareData getSoftData(ItemDatabaseSystem.ItemNames itemlabel)
    {
        // A static wrapper that needs SoftDB to have been set by initItemDB.
        return SoftDB.getSoftData(itemlabel);
    }

    public static SoftwareDatabaseSystem.SoftCombinationSetting[] getSoftCombos()
    {
        // Returns the array held by the database itself, not a copy made here.
        return SoftDB.combinations;
    }

    //アイテムデータ取得
    public static ItemData getItemData(ItemDatabaseSystem.ItemNames itemlabel)
    {
        // Both overloads forward to the same ItemDB, one keyed by enum label and one by string id.
        return ItemDB.getItemData(itemlabel);
    }
    public static ItemData getItemData(string itemId)
    {
        return ItemDB.getItemData(itemId);
    }

    //ショップアイコン取得
    public static Sprite getShopIconSprite(ItemData item)
    {
        // Each icon getter passes the ItemData's own icon field to the matching sprite table. The
        // menu icon is read from the big icon table.
        return ItemDB.getShopIconSprite(item._shopIcon);
    }

    //メニューアイコン取得
    public static Sprite getMenuIconSprite(ItemData item)
    {
        return ItemDB.getBigIconSprite(item._menuIcon);
    }

    //マップアイコン取得
    public static Sprite getMapIconSprite(ItemData item)
    {
        return ItemDB.getMapIconSprite(item._mapIcon);
    }
    //ソフトアイコン取得
    public static Sprite getSoftIconSprite(ItemData item)
    {
        return ItemDB.getSoftIconSprite(item._softIcon);
    }


    // Update is called once per frame
    void Update()
    {
        systemUpdate();
    }


    protected void systemUpdate()
    {
        // Stage 8 is reached only after firstLoadingFunc has run every stage.
        if (firstLoading < 8)//初回ローディング
        {
            return;
        }

        // Curtain and timer handling happen only while scene tasks are running. The demo release
        // below runs either way.
        if (sys.getTaskRuningMode())
        {
            //　ゲーム動作中
            if (cartenObj != null)
            {
                // During the first frame after setScreenCarten, the curtain stays frozen at speed
                // 0. Once a load clears cartenFirstFrame, the curtain is destroyed as soon as its
                // layer 0 state has played through once (normalizedTime reaches 1).
                if (cartenFirstFrame)//初回フレームループ
                {
                    cartenAnime.speed = 0;
                }
                else
                {
                    //終了判定
                    if (cartenAnime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                    {
                        Destroy(cartenObj);
                        cartenObj = null;
                        cartenAnime = null;
                    }
                }
            }

            // Both countdowns pause while the FAIRY_STAR_WAIT system flag is set. The star timer
            // stops at 0 and never goes negative.
            if (sys.getSysFlag(L2Base.SYSTEMFLAG.FAIRY_STAR_WAIT) == 0)
            {
                fairyStarTimer = (fairyStarTimer > 0 ? fairyStarTimer - 1 : 0);

                if (warpActivatedCount > 0)
                {
                    warpActivatedCount--;
                }

            }
        }
        /*
         * デモ読み込み
         */
        if (demoAsyncLoad && isAsyncLoadDone())
        {
            //すでに読み込み終わった場合は即座に変更
            scrollSystemInited = false;
            // A demo load is released as soon as its progress reaches 0.9. The flag is cleared
            // first because hideLoadingAnime returns early when no animation is showing.
            demoAsyncLoad = false;
            asOpe.allowSceneActivation = true;
            //ローディング終了
            hideLoadingAnime();
        }

    }

    /// <summary>
    /// -1 means no animation, 0 the normal loop and 1 a guardian loop. 255 is a forced normal loop
    /// set through setForceLoadAnimeMode.
    /// </summary>
    protected int loadAnimeType;//0.通常 1.ガーディアン
    protected int gurdianType;//ガーディアン番号

    //ローディングアニメーション開始
    public void showLoadingAnime()
    {
        Animator animeObj;
        // The value 255 skips the same-scene check and turns into a normal loop, so the animation
        // shows even when the field is reloaded.
        if (loadAnimeType == 255)//ローディング時間の短い場合は映さない
        {
            loadAnimeType = 0;
        }
        else if (currentSceaneNo == preScene)
        {
            // Reloading the same field shows no animation and hides any animation that is already
            // running.
            fadeWithLoading = false;
            hideLoadingAnime();
            return;
        }
        switch (loadAnimeType)
        {
            // Any other type, -1 included, resets to -1 and shows nothing.
            default:
                loadAnimeType = -1;
                return;
            case 0:
                animeObj = loadingAnimeObjects[0];
                animeObj.gameObject.SetActive(true);
                animeObj.Play("LoadingAnimeLoop");
                break;
            case 1:
                // Guardian numbers 0 to 9 map to elements 1 to 10. For example, lastBoss (9) plays
                // loadingAnimeObjects[10], and any other number shows nothing.
                if (gurdianType < 0 || gurdianType > 9)
                {
                    loadAnimeType = -1;
                    return;
                }
                animeObj = loadingAnimeObjects[gurdianType + 1];
                animeObj.gameObject.SetActive(true);
                animeObj.Play("LoadingAnimeGuardianLoop");
                break;

        }
        fadeWithLoading = false;
        animeObj.speed = 1;
    }

    //ローディング終わり
    public void hideLoadingAnime()
    {
        // Does nothing while no animation is active. Otherwise it clears the load, guardian and
        // fade state and freezes and hides every animation object.
        if (loadAnimeType < 0)
        {
            return;
        }
        demoAsyncLoad = false;
        loadAnimeType = -1;
        gurdianType = -1;
        fadeWithLoading = false;
        for (int i = 0; i < loadingAnimeObjects.Length; i++)
        {
            loadingAnimeObjects[i].speed = 0;
            loadingAnimeObjects[i].gameObject.SetActive(false);
        }
    }

    /*
     * フェアリー
     */
    private int fairyStarTimer;//フェアリー操作タイマー
    /// <summary>
    /// Counts fairy outputs. getFairyCount hands out the value before incrementing it.
    /// </summary>
    private int fairyCounter;//フェアリー出力回数
    private FairyBaseScript activeFairy;//アクティブなフェアリー

    public void setCurrentFairy(FairyBaseScript fairy)
    {
        activeFairy = fairy;
    }

    /// <summary>
    /// The task is deleted only when forced. The reference is cleared in either case.
    /// </summary>
    public void releaseFairy(bool forceDelete = false)
    {
        if (forceDelete && activeFairy != null)
        {
            sys.delTask(activeFairy);
        }
        activeFairy = null;
    }

    /// <summary>
    /// Locks warps for 3 running frames, counted down in systemUpdate.
    /// </summary>
    public void setWarpLock()
    {
        warpActivatedCount = 3;
    }
    /// <summary>
    /// Reading this property consumes the lock: it reports whether the count is above 0 and then
    /// zeroes it. After setWarpLock, the first read returns true and the next read returns false.
    /// </summary>
    public bool isWarpLocked
    {
        get
        {
            bool result = (warpActivatedCount > 0);
            warpActivatedCount = 0;
            return result;
        }
    }

    /// <summary>
    /// Removes any live fairy task along with resetting both counters.
    /// </summary>
    public void initFairySystem()
    {
        fairyStarTimer = 0;
        fairyCounter = 0;
        if (activeFairy != null)
        {
            sys.delTask(activeFairy);
            activeFairy = null;
        }
    }


    /// <summary>
    /// Post-increment: the first call returns 0, the second 1, and so on.
    /// </summary>
    public int getFairyCount()
    {
        int result = fairyCounter;
        fairyCounter++;
        return result;
    }

    /// <summary>
    /// Flags 45 to 48 in group 0 are summed. The star is available only when that sum is 0 and the
    /// timer has run out.
    /// </summary>
    public bool isFairyStarActive()
    {
        int sumFlag = 0;
        short flaggedFlg = 0;
        sys.getFlag(0, 45, ref flaggedFlg);
        sumFlag += flaggedFlg;
        sys.getFlag(0, 46, ref flaggedFlg);
        sumFlag += flaggedFlg;
        sys.getFlag(0, 47, ref flaggedFlg);
        sumFlag += flaggedFlg;
        sys.getFlag(0, 48, ref flaggedFlg);
        sumFlag += flaggedFlg;
        return ((sumFlag == 0) && (fairyStarTimer < 1));
    }
    //フェアリーの星マーク出力タイミング
    public void startFairyStarTimer()
    {
        // 10800 frames is 3 minutes at 60 frames per second. The timer is decremented once per
        // running systemUpdate frame while FAIRY_STAR_WAIT is clear.
        fairyStarTimer = 10800;//3分間出力停止
    }

    public int SceaneNo
    {
        get
        {
            return currentSceaneNo;
        }
    }

    public int nextSceaneNo
    {
        get
        {
            return 0;
        }
    }
    public L2Base.L2System L2Sys
    {
        get
        {
            return sys;
        }
    }
    private MusicManager _musicManager = null;// ミュージック管理
    private SoundEffectManager _seManager = null;// SE管理
    private DropItemGeneratorScript dropItemGen = null;// アイテムドロップ予約

    /// <summary>
    /// The root of the instantiated shop UI, switched on and off by setDialogMode. talkCamera plays
    /// the same role for the talk UI.
    /// </summary>
    private GameObject shopCamera;//ショップUI
    private GameObject talkCamera;//トークUI
    private Canvas shopCanvas;//ショップ用キャンバス
    private Canvas talkCanvas;//トーク用キャンバス

    public MusicManager musicManager
    {
        get
        {
            return this._musicManager;
        }
    }
    public SoundEffectManager seManager
    {
        get
        {
            return this._seManager;
        }
    }
    public DropItemGeneratorScript dropItemGenerator
    {
        get
        {
            return dropItemGen;
        }
    }
    public int AnchorNo
    {
        get
        {
            return anchorNo;
        }
    }
    /// <summary>
    /// The only overload that sets fadeInFlag, so an anchor jump fades in on arrival through
    /// setAsyncScene or the same-scene path.
    /// </summary>
    public void setJumpPosition(int FieldNo, int AnchorNo, bool imdFlg, bool animeFlag)
    {
        anchorNo = AnchorNo;
        fadeInFlag = true;
        changeFieldSceane(FieldNo, imdFlg, animeFlag);//シーン変更
    }

    /// <summary>
    /// A named anchor is resolved by name in getJumpPosition. The fade flag is left as it is.
    /// </summary>
    public void setJumpPosition(int FieldNo, string name, bool imdFlg, bool animeFlag)
    {
        anchorNo = -256;
        anchorName = name;
        changeFieldSceane(FieldNo, imdFlg, animeFlag);//シーン変更
    }

    /// <summary>
    /// Stores view and chip coordinates through the overload below and then requests the scene
    /// change.
    /// </summary>
    public void setJumpPosition(int FieldNo, int viewX, int viewY, int chipX, int chipY, float z, bool imdFlg, bool animeFlag)
    {
        setJumpPosition(viewX, viewY, chipX, chipY, z);
        changeFieldSceane(FieldNo, imdFlg, animeFlag);//シーン変更
    }
    //デバッグ用マップ移動処理
    public void setJumpPosition(int viewX, int viewY, int chipX, int chipY, float z)
    {
        // Chip coordinates are scaled by 80, so chip (3, 2) becomes (240, 160). getJumpPosition
        // later divides that by NumberCls and adds it to the left and bottom of the view at
        // (viewX, viewY).
        anchorNo = -1;
        jumpVX = viewX;
        jumpVY = viewY;
        newplPos = new Vector3(chipX * 80f, chipY * 80f, z);
    }

    /// <summary>
    /// Mode -2: an offset added to the camera anchor position, or to the view camera when there is
    /// no anchor.
    /// </summary>
    public void setJumpPosition(float px, float py, float pz)
    {
        anchorNo = -2;
        jumpVX = 0;
        jumpVY = 0;
        newplPos = new Vector3(px, py, pz);
    }
    /// <summary>
    /// Mode -3 with an absolute position. Setting currentSceaneNo to -128 makes the next
    /// changeFieldSceane reload even when the field is the same.
    /// </summary>
    public void setJumpPositionForLoad(ref Vector3 pos)
    {
        currentSceaneNo = -128;
        anchorNo = -3;
        jumpVX = 0;
        jumpVY = 0;
        newplPos.x = pos.x;
        newplPos.y = pos.y;
        newplPos.z = pos.z;
    }

    /// <summary>
    /// Same as the load variant, but the scene number is kept, so a warp inside the current field
    /// takes the no-reload path.
    /// </summary>
    public void setJumpPositionForMapWarp(ref Vector3 pos)
    {
        anchorNo = -3;
        jumpVX = 0;
        jumpVY = 0;
        newplPos.x = pos.x;
        newplPos.y = pos.y;
        newplPos.z = pos.z;
    }
    /// <summary>
    /// Targets a named anchor and goes through quickLoadJump with the animation on. imdFlg defaults
    /// to an immediate load.
    /// </summary>
    public void setJumpPositionGameReset(int FieldNo, string name, bool imdFlg = true)
    {
        anchorNo = -256;
        anchorName = name;
        quickLoadJump(FieldNo, imdFlg, true);
    }

    //高速化ロードジャンプ処理
    public void quickLoadJump(int FieldNo, bool imdFlg, bool animeFlag)
    {
        // On an immediate jump, scene tasks are cleared before anything is reparented.
        if (imdFlg)
        {
            sys.clearSceneTasks();
        }

        // The player and the fairy are moved under this persistent object so that unloading the
        // field does not destroy them.
        if (sys.getPlayer() != null)
        {
            sys.getPlayer().transform.SetParent(transform);
        }
        if (activeFairy != null)
        {
            activeFairy.transform.SetParent(transform);
        }
        // With no scroll system, getJumpPosition returns false until the new field registers one.
        // -128 forces a reload even for the same field.
        scrollSys = null;
        currentSceaneNo = -128;
        sys.resetViewFlag();
        changeFieldSceane(FieldNo, imdFlg, animeFlag);//シーン変更

    }

    /// <summary>
    /// The scene-transition curtain. systemUpdate destroys it after one full play.
    /// </summary>
    protected GameObject cartenObj;//場面転換用のアニメーション.
    protected Animator cartenAnime;//そのアニメーター
    protected bool cartenFirstFrame;//lateUpdate後の初回フレーム判定

    /// <summary>
    /// The curtain is parented here so it survives the load, frozen at speed 0, and marked for its
    /// first frame. The loading animation starts at the same time.
    /// </summary>
    public void setScreenCarten(GameObject carten)
    {
        cartenObj = carten;
        cartenAnime = cartenObj.GetComponent<Animator>();
        cartenAnime.speed = 0;
        cartenObj.transform.SetParent(transform);
        cartenFirstFrame = true;
        showLoadingAnime();//ローディングアニメ開始
    }

    /// <summary>
    /// Set by the anchor overload of setJumpPosition. gameScreenFadeIn clears it, so each arrival
    /// fades in only once.
    /// </summary>
    private bool fadeInFlag;//フェードイン指示フラグ

    public void setFadeInFlag(bool fadein)
    {
        fadeInFlag = fadein;
    }
    public bool _fadeIn
    {
        get
        {
            return fadeInFlag;
        }
    }

    //ジャンプ先情報
    public bool getJumpPosition(out Vector3 jumpPos)
    {
        // The out parameter is zeroed first, so it is defined even when the method returns false.
        jumpPos.x = 0; jumpPos.y = 0; jumpPos.z = 0;
        // Without a scroll system, the method returns false and keeps the stored destination, so
        // it can be retried once setScrollSystem has run.
        if (scrollSys != null)
        {
            switch (anchorNo)
            {
                case -2://一時ジャンプ座標
                case -1://指定ビューのX,Yへ一時ジャンプ
                    {
                        ViewProperty jumpView;
                        // Mode -2 looks up the view at the stored position, and mode -1 looks it
                        // up at the stored view coordinates.
                        if (anchorNo == -2)
                        {
                            jumpView = scrollSys.roomSetter.getCurrentView(newplPos.x, newplPos.y);
                        }
                        else
                        {
                            jumpView = scrollSys.roomSetter.getCurrentView(jumpVX, jumpVY);
                        }
                        // Fallback scan row by row (i is Y, j is X) for the first view that
                        // exists. Setting i to YLimit ends the outer loop after the inner break.
                        if (jumpView == null)
                        {
                            for (int i = 0; i < scrollSys.roomSetter.YLimit; i++)
                            {
                                for (int j = 0; j < scrollSys.roomSetter.XLimit; j++)
                                {
                                    jumpView = scrollSys.roomSetter.getCurrentView(j, i);
                                    if (jumpView != null)
                                    {
                                        i = scrollSys.roomSetter.YLimit;
                                        break;
                                    }
                                }
                            }
                            // If the room has no view at all, the method returns false without
                            // clearing the stored destination.
                            if (jumpView == null)
                            {
                                Debug.Log("No View");
                                return false;
                            }
                        }
                        // Mode -1 places the point relative to the view's left and bottom edges.
                        // Mode -2 adds the offset to the camera anchor or, when there is none, to
                        // the view camera.
                        if (AnchorNo == -1)
                        {
                            jumpPos.x = jumpView.ViewLeft + (newplPos.x / BGAbstractScrollController.NumberCls);
                            jumpPos.y = jumpView.ViewBottom + (newplPos.y / BGAbstractScrollController.NumberCls);
                            jumpPos.z = newplPos.z;
                        }
                        else
                        {
                            if (scrollSys.cameraAnchor != null)
                            {
                                jumpPos.x = scrollSys.cameraAnchor.transform.position.x + newplPos.x;
                                jumpPos.y = scrollSys.cameraAnchor.transform.position.y + newplPos.y;
                            }
                            else
                            {
                                jumpPos.x = jumpView.CameraX + newplPos.x;
                                jumpPos.y = jumpView.CameraY + newplPos.y;
                            }
                            jumpPos.z = newplPos.z;
                        }

                    }
                    break;
                case -3://ロード座標へジャンプ
                    {
                        // The view lookup here only confirms that the room has some view. The
                        // stored absolute position is used unchanged.
                        ViewProperty jumpView = scrollSys.roomSetter.getCurrentView(newplPos.x, newplPos.y);
                        if (jumpView == null)
                        {
                            for (int i = 0; i < scrollSys.roomSetter.YLimit; i++)
                            {
                                for (int j = 0; j < scrollSys.roomSetter.XLimit; j++)
                                {
                                    jumpView = scrollSys.roomSetter.getCurrentView(j, i);
                                    if (jumpView != null)
                                    {
                                        i = scrollSys.roomSetter.YLimit;
                                        break;
                                    }
                                }
                            }
                            if (jumpView == null)
                            {
                                Debug.Log("No View");
                                return false;
                            }
                        }
                        jumpPos = newplPos;
                    }
                    break;
                case -256://ビュー名指定
                    jumpPos = scrollSys.getAnchorPosition(anchorName);
                    break;
                default://アンカーへアクセス
                    jumpPos = scrollSys.getAnchorPosition(anchorNo);
                    break;
            }
            // Cleared only after success. A later call without a new setJumpPosition resolves as
            // mode -1 at offset zero in the view at (0, 0).
            resetJumpParameter();
            return true;
        }
        return false;
    }

    //アンカー移動設定を初期化
    public void resetJumpParameter()
    {
        // Returns to mode -1 with zero coordinates. anchorName is left unchanged because mode -1
        // never reads it.
        jumpVX = 0;
        jumpVY = 0;
        newplPos.x = 0;
        newplPos.y = 0;
        newplPos.z = 0;
        anchorNo = -1;
    }

    //場面転換カメラ設定
    public void setCartenPosition()
    {
        //キャメラの場面転換
        if (cartenObj != null)//場面転換設定
        {
            // Needs scrollSys whenever a curtain exists. The curtain is placed at the background
            // camera's X and Y on the front Z plane.
            Vector3 cartenPos = scrollSys.bgCamera.transform.position;
            cartenPos.z = scrollSys.frontZPosition;
            cartenObj.transform.position = cartenPos;
        }
    }

    //プレイヤー座標及びカメラ位置まで移動
    public void jumpPlayerPositionToPresetPosition()
    {
        // Moves nothing when getJumpPosition fails. When it succeeds, it needs both a player and a
        // scroll system.
        Vector3 jumppos = new Vector3();

        if (getJumpPosition(out jumppos))
        {

            // Views are compared by reference. View flags are reset only when the destination lies
            // in a different view from the current one.
            if (scrollSys.getCurrentView() != getCurrentViewFromPosition(jumppos.x, jumppos.y))
            {
                sys.resetViewFlag();
            }
            // Order matters: first the player, then the scroll system's player position, then a
            // camera snap to the result.
            sys.getPlayer().setPlayerPosInView(jumppos);
            scrollSys.setPlayerPosition(jumppos, false);
            scrollSys.forceResetCameraPosition();

        }
    }

    //デモ生成終わりかどうか
    public bool isAsyncLoadDone()
    {
        // A held async load stops at 0.9 progress until activation is allowed, so 0.9 counts as
        // done. A null operation also counts as done.
        if (asOpe == null)
        {
            return true;
        }
        if (asOpe.progress < 0.9f)
        {
            return false;
        }
        return true;
    }

    //L2メインチェック
    //ゲームの非同期読み込みが終わったかどうか
    public bool setAsyncScene(bool sysflgReset = true)
    {
        // With no pending load, this is the arrival step: fade in if requested and place the
        // player at once.
        if (asOpe == null)
        {
            if (fadeInFlag)
            {
                gameScreenFadeIn(10);
            }
            jumpPlayerPositionToPresetPosition();
            return true;
        }
        // Returns false while the load is still below 0.9, so the caller keeps polling.
        if (asOpe.progress < 0.9f)
        {
            return false;
        }
        // Tears the current field down before the held scene activates: tasks are cleared, the
        // player and fairy are moved here, the scroll system is dropped, the optional DRAMATEJI
        // flag is cleared, garbage is collected and tasks are stopped.
        sys.clearSceneTasks();
        if (sys.getPlayer() != null)
        {
            sys.getPlayer().transform.SetParent(transform);
        }
        if (activeFairy != null)
        {
            activeFairy.transform.SetParent(transform);
        }
        scrollSys = null;
        if(sysflgReset)
        {
            sys.delSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);
        }
        System.GC.Collect();
        sys.setTaskRuningMode(false);
        // A curtain still in its first frame is reinitialized so it can play out during the load.
        if (cartenFirstFrame)
        {
            cartenFirstFrame = false;
            if (cartenObj != null)
            {
                MapCartain carten = cartenObj.GetComponent<MapCartain>();
                carten.initCartain();
            }
        }
        setMenuCameraActive(false);
        scrollSystemInited = false;
        // Allowing activation lets the loaded scene replace the current one.
        asOpe.allowSceneActivation = true;
        return true;
    }

    //デモ画面表示要求
    public void loadDemoSceane(string sceanName)
    {
        // Tasks are cleared first. Music is kept when currentSceaneNo is -1 or lower, which
        // includes the opening requested from setup.
        sys.clearSceneTasks();
        if (currentSceaneNo > -1)//初回起動時のOpeningのみ
        {
            musicManager.stopAllMusics();
        }
        // -1 and -128 mark the state as a demo with no field, so the next field change always
        // loads.
        preScene = -1;
        currentSceaneNo = -128;
        //ゲーム画面用スクリーン取得
        MeshRenderer meshR = gameScreen.GetComponent<MeshRenderer>();
        // The screen mesh is set back to a single material slot, built from RenderMaterials[0]
        // with DemoTexture as its main texture.
        meshR.materials.Initialize();//一度マテリアル配列を解体
        meshR.materials = new Material[1];//配列直し
        meshR.materials[0].CopyPropertiesFromMaterial(RenderMaterials[0]);
        meshR.materials[0].shader = RenderMaterials[0].shader;
        meshR.materials[0].SetTexture("_MainTex", DemoTexture);
        NewPlayer pla = sys.getPlayer();
        if (pla != null)
        {
            // The player's parent, not the player itself, is moved under this object here.
            pla.transform.parent.SetParent(transform);
        }

        if (activeFairy != null)
        {
            activeFairy.transform.SetParent(transform);
        }
        scrollSys = null;
        // The menu camera is turned on for the demo. The field loading paths turn it off.
        setMenuCameraActive(true);
        System.GC.Collect();
        sys.setTaskRuningMode(false);
        //場面転換済みであれば、場面転換を削除
        if(cartenFirstFrame)
        {
            cartenFirstFrame = false;
            if(cartenObj!=null)
            {
                MapCartain carten = cartenObj.GetComponent<MapCartain>();
                carten.initCartain();
            }
        }

        // The demo scene loads with activation held back. systemUpdate releases it once progress
        // reaches 0.9.
        asOpe = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceanName);
        asOpe.allowSceneActivation = false;
        demoAsyncLoad = true;
    }

    //フェアリー再配置
    public void resetFairy()
    {
        // The fairy is moved under the scroll system's transform and refreshed, so scrollSys must
        // be set when a fairy exists.
        if (activeFairy != null)
        {
            activeFairy.transform.SetParent(scrollSys.transform);
            activeFairy.refreshSSData();
            activeFairy.resetActionCharacter(false);
        }
    }

    /// <summary>
    /// Counts down per running frame. It starts at 15 in Start, is set to 3 by setWarpLock and is
    /// cleared whenever isWarpLocked is read.
    /// </summary>
    protected int warpActivatedCount;



    /*
     * ガーディアンボス戦闘時ローディング
     */

    public int getGurdianMapNoAndSetLoadAnime(string mapName)
    {
        // Starts at -1, so an unknown map name returns -1 and leaves no animation queued.
        loadAnimeType = -1;
        switch (mapName)
        {
            case "field00Boss":
                gurdianType = 0;
                break;
            case "field10Boss":
                gurdianType = 1;
                break;
            case "field02Boss":
                gurdianType = 2;
                break;
            case "field11Boss":
                gurdianType = 3;
                break;
            case "field03Boss":
                gurdianType = 4;
                break;
            case "field12Boss":
                gurdianType = 5;
                break;
            case "field04Boss":
                gurdianType = 6;
                break;
            case "field13Boss":
                gurdianType = 7;
                break;
            case "field14Boss":
                gurdianType = 8;
                break;
            case "lastBoss":
                gurdianType = 9;
                break;
            default:
                return -1;
        }
        // For example, "field11Boss" sets guardian 3, which plays loadingAnimeObjects[4]. The
        // return value is -1 when the name is missing from fieldNameList.
        loadAnimeType = 1;
        return (fieldNameList.IndexOf(mapName));
    }

    /*
     *  シーン変更用関数.
     */
    public bool changeFieldSceane(int no, bool imdFlg, bool showAnime)
    {
        // Out-of-range field numbers are refused with false.
        if (no >= fieldNameList.Count || no < 0)
        {
            return false;
        }
        // Same field: nothing is loaded. With a null asOpe, setAsyncScene later takes the direct
        // arrival path. An immediate request places the player now, which needs scrollSys.
        if (no == currentSceaneNo)//　同じシーンへ移動
        {
            /*
             * 処理省略のためのカモフラ処理。
             */
            preScene = currentSceaneNo;
            asOpe = null;
            if (imdFlg)
            {
                jumpPlayerPositionToPresetPosition();
                if (fadeInFlag)
                {
                    gameScreenFadeIn(10);
                }
                resetFairy();//フェアリー再配置
                scrollSys.forceResetCameraPosition();
            }
        }
        else if (imdFlg)//　即時シーン変更
        {
            // An immediate change is refused with false while an async load is unfinished.
            if (asOpe != null)//非同期ロード中であれば、ロード中断
            {
                if (!asOpe.isDone)
                {
                    return false;
                }
            }
            // Performs the same teardown as setAsyncScene and then loads the field synchronously.
            preScene = currentSceaneNo;
            currentSceaneNo = no;
            sys.clearSceneTasks();
            if (sys.getPlayer() != null)
            {
                sys.getPlayer().transform.SetParent(transform);
            }
            if (activeFairy != null)
            {
                activeFairy.transform.SetParent(transform);
            }
            scrollSys = null;
            System.GC.Collect();
            sys.setTaskRuningMode(false);
            //場面転換済みであれば、場面転換を削除
            if (cartenFirstFrame)
            {
                cartenFirstFrame = false;
                if (cartenObj != null)
                {
                    MapCartain carten = cartenObj.GetComponent<MapCartain>();
                    carten.initCartain();
                }
            }

            scrollSystemInited = false;
            UnityEngine.SceneManagement.SceneManager.LoadScene(fieldNameList[currentSceaneNo]);
            setMenuCameraActive(false);
        }
        else if (asOpe == null || asOpe.isDone)//非同期ロード中でなければ読み込み開始
        {
            // Async path: the load starts with activation held, and setAsyncScene has to release
            // it. If a load is still running, this branch is skipped but the call still returns
            // true.
            preScene = currentSceaneNo;
            currentSceaneNo = no;
            asOpe = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(fieldNameList[currentSceaneNo]);
            asOpe.allowSceneActivation = false;
            if (showAnime)
            {
                // A guardian type queued earlier is kept. Otherwise the normal loop is chosen.
                if (loadAnimeType < 0)
                {
                    loadAnimeType = 0;
                }
                showLoadingAnime();
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true when the given scene number should use the special BGM mode.
    /// </summary>
    public bool getSpecialBGMMode(int scno)
    {
        // Flags 86 and 95 of group 3 are looked up once and cached for later calls.
        if (lagnarokFlag == null)
        {
            sys.getFlagSys().getFlagBaseObject(3, 86, out lagnarokFlag);
            sys.getFlagSys().getFlagBaseObject(3, 95, out escapeFlag);
        }

        //地球脱出BGM禁止
        if (escapeFlag.flagValue > 0)
        {
            // When the escape flag is set, any scene below 33 returns true. Scene 2, for example,
            // returns true here before the second check is reached.
            if (scno < 33)
            {
                return true;
            }
        }
        //終焉世界用
        if (lagnarokFlag.flagValue > 0)
        {
            // When the lagnarok flag is set, scenes 0, 2, 3 and 4 return true.
            switch (scno)
            {
                case 0:
                case 2:
                case 3:
                case 4:
                    return true;
                default:
                    break;
            }
        }
        return false;
    }
    /// <summary>
    /// Passing 255 makes the next showLoadingAnime play the normal loop even on a same-field
    /// reload.
    /// </summary>
    public void setForceLoadAnimeMode(int loadAnimeMode)
    {
        loadAnimeType = loadAnimeMode;
    }


    /*
     * Scroll関連
     */


    public void setScrollSystem(BGScrollSystem scsys)
    {
        // Called by the loaded field. The inited flag is cleared again at every field or demo
        // teardown.
        scrollSys = scsys;
        scrollSystemInited = true;
    }

    public BGScrollSystem ScrollSystem
    {
        get
        {
            return scrollSys;
        }
    }

    public bool isBGScrollerInited()
    {
        return scrollSystemInited;
    }

    public ViewProperty getCurrentViewFromPosition(float x, float y)
    {
        // Needs scrollSys to be set.
        return scrollSys.roomSetter.getCurrentView(x, y);
    }



    /*
     * ゲームスクリーン関連
     */
    public void resetGameScreenParameters()
    {
        // Clears both the screen parameters and any running flash.
        screenController.resetScreenParameters();
        screenController.resetFlash();
    }

    public void setWarpMenuActive(bool actFlg)
    {
        screenController.setWarpMenuActive(actFlg);
    }

    public void setMenuCameraActive(bool actFlg)
    {
        screenController.setMenuActive(actFlg);
    }

    public void setScreenCenter(float x, float y)
    {
        Vector3 cPos = new Vector3(x, y, 0);//ゲーム画面中心
        // The world point is converted to screen space through the background camera's base
        // camera, so scrollSys must be set.
        screenController.setCenter(scrollSys.bgCamera.BaseCamera.WorldToScreenPoint(cPos));
    }

    public void setScreenScale(float x, float y)
    {
        screenController.setScale(x, y);
    }

    /// <summary>
    /// Clears fadeInFlag, so the pending arrival fade runs only once.
    /// </summary>
    public void gameScreenFadeIn(int flame)
    {
        screenController.startFadeIn(flame);
        fadeInFlag = false;
    }

    public int getLoadingAnimeType()
    {
        return loadAnimeType;
    }

    public bool isFadingWithLoadingAnime()
    {
        return fadeWithLoading;
    }

    public void gameScreenFadeOut(int flame)
    {
        // A fade-out started while a loading animation is active is flagged. Showing or hiding the
        // animation clears that flag.
        if (loadAnimeType >= 0)
        {
            fadeWithLoading = true;
        }
        screenController.startFadeOut(flame);
    }

    public void gameScreenFlash(float r, float g, float b, float a)
    {
        // Uses fixed arguments 30, true and 60. The overload below passes the caller's frame count
        // and false instead.
        screenController.startColorIn(r, g, b, a, 30, true, 60);
    }

    public void gameScreenFadeOut(float a, int flame)
    {
        // A colour fade toward black up to alpha a.
        screenController.startColorIn(0, 0, 0, a, flame, false, 60);
    }

    //ショップやトーク中は描画フラグの変更が起こるため持ち用
    public void setDialogMode(int diType)
    {
        // At most one dialog UI is active: 1 turns on the shop, 2 the talk UI, and any other value
        // turns both off.
        switch (diType)
        {
            case 1://ショップ
                shopCamera.SetActive(true);
                talkCamera.SetActive(false);
                break;
            case 2://トーク
                shopCamera.SetActive(false);
                talkCamera.SetActive(true);
                break;
            default:
                shopCamera.SetActive(false);
                talkCamera.SetActive(false);
                break;
        }
    }
    //ショップやトーク描画用アイテム、
    public Canvas getDialogCanvas(int diType)
    {
        // Returns null for any type other than 1 or 2.
        switch (diType)
        {
            case 1://ショップ
                return shopCanvas;
            case 2://トーク
                return talkCanvas;
            default:
                break;
        }
        return null;
    }

    //SE起動コールバック
    void singleSEKicker(GameObject ObjectControl, Library_SpriteStudio.KeyFrame.ValueUser.Data Data)
    {
        // The keyframe must carry a coordinate. X is the SE id, and Y is shifted by 128 to give
        // the priority, so Y = -28 gives priority 100.
        if (Data.IsCoordinate)
        {
            int id = (int)Data.Coordinate.x;
            int prio = (int)Data.Coordinate.y + 128;
            float Volume, Pitch, Volume_Random, Pitch_Random, Delay;
            // Rectangle fields map as follows: xMin is volume, yMin pitch, xMax random volume and
            // yMax delay.
            if (Data.IsRectangle)
            {
                Volume = Data.Rectangle.xMin;
                Pitch = Data.Rectangle.yMin;
                Volume_Random = Data.Rectangle.xMax;
                Delay = Data.Rectangle.yMax;
                // A nonzero random volume sets random pitch to 0, and values in (0, 0.01] drop to
                // 0, so 0.005 ends with both at 0. A zero random volume sets random pitch to 1.
                if (Volume_Random != 0)
                {
                    Pitch_Random = 0;
                    if (Volume_Random <= 0.01f && Volume_Random > 0.0f)
                    {
                        Volume_Random = 0;
                    }
                }
                else
                {
                    Pitch_Random = 1;
                }

            }
            else
            {
                // Without a rectangle, all playback values take these defaults.
                Volume = 1;
                Pitch = 1;
                Volume_Random = 0;
                Pitch_Random = 1;
                Delay = 1;
            }
            // SE起動命令
            seManager.playSE(ObjectControl, id, prio, Volume, Pitch, Volume_Random, Pitch_Random, Delay);
        }
        else
        {
            Debug.Log("SE CallBack Error No Vector Data :" + ObjectControl);
        }
    }
    protected AchivementManager achievementManager;

    public void openAchivement(AchivementManager.ACH_ID id, bool save = true)
    {
        // The saved record, clothing key and optional save are written only when the manager
        // reports success for this id.
        if (achievementManager.setAchivement((int)id))
        {
            sys.writeZissekiData((int)id, 1);
            getClothKey(id, true);
            if (save)
            {
                sys.saveZissekiFile();
            }
        }
    }

    /// <summary>
    /// Brings the saved records in line with the achievement manager for every id from 0 upward,
    /// until the manager returns null.
    /// </summary>
    public void checkAllAchevements()
    {
        bool clearAch = false;
        bool isUpdated = false;
        int id = 0;
        AchivementManager.Achivements aaf;
        while ((aaf = achievementManager.getAchivementData(id)) != null)
        {
            // checkAchivementData returns 1 when a record was set and 2 when a record was cleared.
            switch (checkAchivementData((AchivementManager.ACH_ID)id))
            {
                case 1:
                    isUpdated = true;
                    break;
                case 2:
                    clearAch = true;
                    break;
            }
            id++;
        }
        // If any record was cleared, clothes and keys are cleared and the records saved. The block
        // below then does not run.
        if (clearAch)
        {
            sys.clearClothAndKeys();
            sys.saveZissekiFile();
        }
        else if (isUpdated)
        {
            // Achievements 18, 21, 37 and 43 are checked and passed to getClothKey without a
            // floating message, and the records are then saved.
            aaf = achievementManager.getAchivementData(18);
            if (aaf.achieved)
            {
                getClothKey(AchivementManager.ACH_ID.ACH_C1_ITEMCOMP);
            }
            aaf = achievementManager.getAchivementData(21);
            if (aaf.achieved)
            {
                getClothKey(AchivementManager.ACH_ID.ACH_C4_CATALOGUE);
            }
            aaf = achievementManager.getAchivementData(37);
            if (aaf.achieved)
            {
                getClothKey(AchivementManager.ACH_ID.ACH_E16_CLEAR);
            }
            aaf = achievementManager.getAchivementData(43);
            if (aaf.achieved)
            {
                getClothKey(AchivementManager.ACH_ID.ACH_J2_NEBLU2);
            }
            sys.saveZissekiFile();
        }
    }

    /// <summary>
    /// Maps four achievements to clothing keys 0 to 3. Any other achievement returns at once.
    /// </summary>
    private void getClothKey(AchivementManager.ACH_ID achId, bool floatMsg = false)
    {
        int clothKeyId = -1;
        switch (achId)
        {
            case AchivementManager.ACH_ID.ACH_C1_ITEMCOMP:
                clothKeyId = 0;
                break;
            case AchivementManager.ACH_ID.ACH_C4_CATALOGUE:
                clothKeyId = 1;
                break;
            case AchivementManager.ACH_ID.ACH_E16_CLEAR:
                clothKeyId = 2;
                break;
            case AchivementManager.ACH_ID.ACH_J2_NEBLU2:
                clothKeyId = 3;
                break;
            default:
                return;
        }
        // Because of short-circuit evaluation, addClothesKey runs only when floatMsg is true. The
        // dialog and SE follow only when it returns true.
        if (floatMsg && sys.addClothesKey(clothKeyId))
        {
            sys.setFloatingDialog(clothKeyId, 4);//ドロップ先番号にしか出せないので。
            seManager.playSE((GameObject)null, 23);
        }
    }

    /// <summary>
    /// Returns 1 when the flag is set but the saved record is 0 (writes 1), 2 when the flag is
    /// clear but the record is nonzero (writes 0), and 0 when they already agree.
    /// </summary>
    private byte checkAchivementData(AchivementManager.ACH_ID achId)
    {
        byte zissekiData = sys.readZissekiData((int)achId);
        if (achievementManager.getAchivementFlag((int)achId))
        {
            if (zissekiData == 0)
            {
                sys.writeZissekiData((int)achId, 1);
                return 1;
            }
        }
        else
        {
            if (zissekiData != 0)
            {
                sys.writeZissekiData((int)achId, 0);
                return 2;
            }
        }
        return 0;
    }

    public bool isAchivementOpened(int id)
    {
        return achievementManager.getAchivementFlag(id);
    }

    public void clearAchivements()
    {

    }


    public SideMaskEnterAnimationController StartMaskAnimePrefab;

    protected bool fadeWithLoading;
    /// <summary>
    /// Stage counter for firstLoadingFunc, running from 0 to 8. systemUpdate waits for 8.
    /// </summary>
    protected int firstLoading;     // ロードを階層化して呼び出す・フレーム数消費・分断回数
    private bool scrollSystemInited;

    /// <summary>
    /// Both are null until the first getSpecialBGMMode call caches them.
    /// </summary>
    protected L2Flag.L2FlagBase lagnarokFlag = null;
    protected L2Flag.L2FlagBase escapeFlag = null;

    /// <summary>
    /// Set when a demo load starts. systemUpdate clears it when it releases the scene.
    /// </summary>
    protected bool demoAsyncLoad;

    public Texture DemoTexture;//あとで指定するけどね！
    /// <summary>
    /// Values below 1 become 0, which pauses time. Asking for the current rate returns early. 60
    /// gives scale 1 and 16 ms per frame. Any other rate scales both values, so 30 gives scale 0.5
    /// and 8 ms.
    /// </summary>
    public void setGameFps(int fps)
    {
        if (fps < 1)
        {
            fps = 0;
        }

        if (fps == gameFps) { return; }
        gameFps = fps;
        switch (gameFps)
        {
            case 0:
                Time.timeScale = 0;
                Script_SpriteStudio_PartsRoot.setFrameAddMillSecs(0);
                sys.setL2FPS(0);
                break;
            case 60:
                Time.timeScale = 1;
                Script_SpriteStudio_PartsRoot.setFrameAddMillSecs(16);
                sys.setL2FPS(60);
                break;
            default:
                Time.timeScale = gameFps / 60f;
                Script_SpriteStudio_PartsRoot.setFrameAddMillSecs(16 * Time.timeScale);
                sys.setL2FPS(gameFps);
                break;
        }
    }

    public int getGameFps()
    {
        return gameFps;
    }
}
