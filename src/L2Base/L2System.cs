/*
 * Runs the game's central controller. Two stepwise state machines, awakeInit and then startInit,
 * build the flag store, the task systems, input, menus, the save object and the player status.
 * After that, Update samples controller axes into per-axis ring buffers, advances the play clock
 * and runs the menu system at the rate chosen by setL2FPS. Most public methods forward to these
 * owned objects. System flags and object messages share one packing: the top four bits of an enum
 * value pick a word and its low 28 bits are the mask. Item gain and loss go through setItem and
 * decItem, which keep the item flags and the Status counts in step.
 */
namespace L2Base {
    using L2Hit;
    using L2IO;
    using L2Keys;
    using L2Menu;
    using L2Object;
    using L2STATUS;
    using L2Task;
    using GarvoZa;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using UnityEngine;
    
    
    public class L2System : MonoBehaviour {
        
        /// <summary>
        /// Length of every axis ring buffer. setRing writes one slot per sampled frame and wraps
        /// axisRingIndex back to 0 when it reaches this value. Every reader wraps its indices with
        /// it too.
        /// </summary>
        private int RINGBUFF_MAX = 10;

        /// <summary>
        /// Callback run by endOfTitleMenus. It is invoked without a null check, so
        /// setEndOfTitleMenusMet must have stored one first; drawErrorDialoge stores
        /// endOfErrorDialoge here.
        /// </summary>
        private endTitleMet endtm;

        /// <summary>
        /// One-shot BGM start callback. setStartBGMCallback keeps only the first one offered while
        /// this is null, and justStartBGM runs it once and clears it.
        /// </summary>
        private startBGM start_bgm_callback;

        /// <summary>
        /// Filled by checkPlatform during awakeInit step 1 and returned by getPlatform.
        /// </summary>
        private PlatformType l2Platform;

        private L2Flag.L2FlagBase flagObje;

        /// <summary>
        /// Flag sheets behind every getFlag and setFlagData wrapper. It is created in awakeInit
        /// step 0, so the sheet lookups in later steps depend on it.
        /// </summary>
        protected L2Flag.L2FlagSystem fsys;

        /// <summary>
        /// Save/load object created in awakeInit step 4. Steps 5 to 11 read config, book, reward
        /// and achievement data through it, and the play-data and system-file wrappers all forward
        /// here.
        /// </summary>
        private L2SaveAndLoad l2sal;

        /// <summary>
        /// Player Status component, created from the L2Status prefab by createStatusBar during
        /// startInit step 1. Most wrappers dereference it directly, while getPlayerHP, setPLayerHP
        /// and getPlayerMaxHP check it for null first.
        /// </summary>
        private Status playerst;

        /// <summary>
        /// Direction of the first ray cast by isWater, pointing along +Z.
        /// </summary>
        private Vector3 WATERCHECK = new Vector3(0f, 0f, 1f);

        public GameObject gameoverprefab;

        private GameObject gameoverobj;

        /// <summary>
        /// GameoverCanvas instance made inactive in startInit step 4 and switched on by the first
        /// callGameOver.
        /// </summary>
        private GameObject gameovertaskprefab;

        /// <summary>
        /// System-lifetime task system. setTask and setTaskQue target it, and clearSceneTasks
        /// leaves it alone.
        /// </summary>
        public L2TaskSystem TaskSys;

        /// <summary>
        /// Scene task system. setSceneTask and setSceneTaskQue target it, and clearSceneTasks
        /// reinitialises it.
        /// </summary>
        public L2TaskSystem SceneTaskSys;

        /// <summary>
        /// Slot count and, with LAYNUM, layer count given to both task systems when awakeInit step
        /// 0 creates them.
        /// </summary>
        private int TASKNUM = 2000;

        private int LAYNUM = 100;

        /// <summary>
        /// Multiplier kept by setGameSpeed, which also sets Unity's target frame rate to 60 times
        /// it.
        /// </summary>
        private float gamespeed;

        /// <summary>
        /// Sixteen packed words of system flags. Each SYSTEMFLAG value names one word in its top
        /// four bits and a mask in its low 28 bits; see getSysFlag.
        /// </summary>
        private int[] Systemflagbuffer;

        /// <summary>
        /// Current player object. It is null until setPLayer runs, and deletePlayer clears it
        /// without destroying the object.
        /// </summary>
        private NewPlayer playerobject;
        
        private L2Hits hitsys;
        
        /// <summary>
        /// Counter behind getWeaponID. startInit step 1 resets it to 0, and it is kept within 31
        /// bits.
        /// </summary>
        private uint weaponIdSirial;
        
        public string startSceneName;
        
        private GameObject status_bar;

        /// <summary>
        /// Per-axis ring buffers of quantised samples (-1, 0 or 1). All of them are written at the
        /// same index each sampled frame, so one index is one frame across every axis.
        /// </summary>
        protected float[] axisRingV;

        protected float[] axisRingH;

        protected float[] axisRingZ;

        /// <summary>
        /// Next slot setRing will write. The newest sample sits at this index minus 1 and the one
        /// before it at minus 2, both wrapping at RINGBUFF_MAX.
        /// </summary>
        protected int axisRingIndex;

        /// <summary>
        /// Extra axes sampled through ringSub. axRing4, axRing5 and axRing8 to axRing12 read the
        /// input axes of the same AX names, while axRing6 and axRing7 read the D-pad X and Y axes.
        /// </summary>
        protected float[] axRing4;

        protected float[] axRing5;

        protected float[] axRing6;

        protected float[] axRing7;

        protected float[] axRing8;

        protected float[] axRing9;

        protected float[] axRing10;

        protected float[] axRing11;

        protected float[] axRing12;

        /// <summary>
        /// Player event bitsets. addActionEvent and addActionKey OR bits in, clearPlaerEvent clears
        /// only actionEvent, and awakeInit step 1 zeroes both.
        /// </summary>
        [HideInInspector()]
        public PLAYEREVENT p_event;

        private L2InputManager l2input;

        /// <summary>
        /// Sixteen packed words of object-message bits, using the same word and mask packing as the
        /// system flags.
        /// </summary>
        private uint[] objectmessarry;

        /// <summary>
        /// For each word and message bit, a list of GameObjects sent with that message. It is
        /// indexed [word][bitToNum(mask)][n] and sized 16 x 28 x 64 in awakeInit step 0.
        /// </summary>
        private GameObject[][][] objectmessarrybuff;

        /// <summary>
        /// Number of GameObjects stored in each list of objectmessarrybuff. setObjectMessage stops
        /// adding once a count reaches 63.
        /// </summary>
        private int[][] objectmessarrybuffnum;

        private L2SystemCore l2core;

        /// <summary>
        /// Cache of the G_Difficulty flag, refreshed by every getGameLevel call.
        /// </summary>
        private int gamelevel;

        /// <summary>
        /// Frame counter advanced once per run frame in Update. The play clock adds a second
        /// whenever it reaches a multiple of 60, and setPlayTimes and clearPlayTimes overwrite it.
        /// </summary>
        private uint countup;

        /// <summary>
        /// Live play clock: seconds, minutes, hours and a separate playtime counter. Update
        /// advances it, and the setPlayTime helpers mirror each part into a flag of the system
        /// sheet.
        /// </summary>
        private PLAYTIMES l2time;

        private PLAYTIMES l2time_start;

        /// <summary>
        /// Sheet numbers of 00system and, with item_sheet, 02Items. They are looked up once in
        /// awakeInit step 1, after fsys exists.
        /// </summary>
        private int system_sheet;

        private int item_sheet;

        private ItemNameConnection inc;

        /// <summary>
        /// Item dialog callback stored by setItemDialogCallBack. closeMenuNF and closeItemDialog
        /// run it at most once and then clear it.
        /// </summary>
        private itemDialgCB idcb;

        /// <summary>
        /// Callback and word given to openSaveAndLoadCanvas. Either preCloseMenuNF or closeMenuNF
        /// runs cmcb(cmcb_word) once and clears it.
        /// </summary>
        private closeMenuCB cmcb;

        private string cmcb_word;

        /// <summary>
        /// Set by setPlayerEqCheck and consumed by getPlayerEqCheck, which returns it and resets it
        /// to false.
        /// </summary>
        private bool checkEquipItem;

        private SeihaiMenu seihaimenu;

        private GameObject seihaimenu_object;

        /// <summary>
        /// Continue snapshot of the play clock; cup holds its countup. playtime_h == -1 marks the
        /// snapshot empty, and saveContinuePlayTimes refreshes it only while it is not empty.
        /// </summary>
        private PLAYTIMES ps;

        /// <summary>
        /// Backup that clearContinuePlayTimes moves ps into. setContinuePlayTIme prefers this
        /// backup unless its playtime_h is -1, the value awakeInit step 12 and checkTimeDataFlag
        /// store.
        /// </summary>
        private PLAYTIMES ps_buckup;

        private uint cup;

        private uint cup_buckup;

        /// <summary>
        /// Index into gameLangage (0 jpn, 1 eng, 2 chi). awakeInit step 1 guesses it from the OS
        /// language, and startInit step 0 replaces it with the stored system data.
        /// </summary>
        private int LangageNo;

        /// <summary>
        /// Text script interpreter. setSekihiMenu, the colour handling in setMojiText and every
        /// script callback setter go through it.
        /// </summary>
        private MojiScript msc;

        private FontSetContr fsc;

        private FontSetContrTMP fsctmp;

        [TooltipAttribute("石碑用プレハブ置き場（後でなくなる？）")]
        public GameObject MenuObject;

        /// <summary>
        /// Object that killSekihiMenu destroys and then clears.
        /// </summary>
        private GameObject ShekihiObject;

        /// <summary>
        /// Pause animation state returned by isOpenPause. openPause(true), closePause and the
        /// setupComplete pause methods move it through openAnime, open, closeAnime and close.
        /// </summary>
        private L2Menu.OPENMENU pause_open_flag;

        /// <summary>
        /// Menu animation state returned by isOpenMenu. openMenu and closeMenu set the animating
        /// states, and the setupComplete methods set open and close, which is also when MENUOPEN is
        /// set or cleared.
        /// </summary>
        [TooltipAttribute("システムメニュー用のプレハブ置き場")]
        private L2Menu.OPENMENU menu_open_flag;

        /// <summary>
        /// Transform handed between objects through setPlayerPushObject and getPlayerPushObject.
        /// awakeInit step 2 sets it to null.
        /// </summary>
        private Transform player_push_object;

        private MenuSystem menusys;

        /// <summary>
        /// Ten framed menu objects indexed by MENUOBJECT through setMenuObject and getMenuObject.
        /// The array is allocated in startInit step 1.
        /// </summary>
        private MenuObjBase[] mobbuff;

        private GameObject menubox;

        /// <summary>
        /// Frameless menu objects addressed by number. setMenuObjectNF inserts at the given index,
        /// so later entries shift up by one.
        /// </summary>
        private List<MenuObjBase> mobbuff_nfl;

        private GameObject menubox_nf;

        /// <summary>
        /// Number of the open frameless menu, or -1 when none is open. closeMenuNF does nothing
        /// while it is -1.
        /// </summary>
        private int nfmenu_now;

        private GameObject fieldnameob;

        private FieldeNameObject fno;

        private GameObject bossnameob;

        private BossNameObject bno;

        private ShopTask shopsc;

        private ShopTask kataribesc;

        private GameObject gsko;

        private GameSystemKeys gsk;

        /// <summary>
        /// Mirror of the run flag last given to both task systems by setTaskRuningMode. awakeInit
        /// step 12 sets it to true.
        /// </summary>
        private bool tasks_runing_flag;

        public Texture testtex;

        private L2SystemDebugKeys l2sdk;

        private DebugDataOutPuter ddop;

        private GameObject seihaisurface;

        /// <summary>
        /// Local position of the warp menu screen, captured in startInit step 9 after the screen is
        /// reparented to the main camera. getSeihaiInitPos returns it.
        /// </summary>
        private Vector3 warpmenuscreen_inipos;

        private GameObject flashmask;

        /// <summary>
        /// Plain stored number read by getSystemKeyNo and written by setSystemKeyNo. awakeInit step
        /// 0 resets it to 0.
        /// </summary>
        private int now_keysystem_no;

        private bool playerclothchangflag;

        /// <summary>
        /// Passed with Init_Weight_num and Init_PLayer_lv to each player status reset:
        /// createStatusBar, gameFlagResets and reInitSystem. These values therefore shape every new
        /// game, not only the first start.
        /// </summary>
        [TooltipAttribute("ゲーム開始時の所持コイン数")]
        public int Init_Coin_num = 0;

        [TooltipAttribute("ゲーム開始時の所持錘数")]
        public int Init_Weight_num = 0;

        [TooltipAttribute("ゲーム開始時の主人公のレベル")]
        [SpaceAttribute(5f)]
        public int Init_PLayer_lv = 1;

        /// <summary>
        /// These caps are read only through getSubWeaponMax, and through getItemMax by way of it.
        /// cartridge_max is the cap returned for SUB_GUN and tama_max the cap for SUB_REGUN.
        /// </summary>
        [TooltipAttribute("手裏剣の最大所持数")]
        public int syuriken_max = 200;

        [TooltipAttribute("車手裏剣の最大所持数")]
        public int kuruma_max = 100;

        [TooltipAttribute("大地の槍の最大所持数")]
        public int daichi_max = 100;

        [TooltipAttribute("マキビシの最大所持数")]
        public int makibishi_max = 100;

        [TooltipAttribute("発弾筒の最大所持数")]
        public int hatudan_max = 50;

        [TooltipAttribute("爆弾の最大所持数")]
        public int bom_max = 30;

        [TooltipAttribute("チャクラムの最大所持数")]
        public int chakura_max = 30;

        [TooltipAttribute("銃の弾の最大所持数")]
        public int tama_max = 2;

        [TooltipAttribute("銃の充填弾の最大数")]
        public int cartridge_max = 6;

        /// <summary>
        /// Bullet amounts that haveSubWeapon adds to a weapon's -b entry when the weapon itself is
        /// gained with addnum true. For example, gaining SUB_SYURIKEN adds Init_Syuriken to
        /// SUB_SYURIKEN_B.
        /// </summary>
        [TooltipAttribute("手裏剣本体取得時の初期残弾数")]
        [SpaceAttribute(5f)]
        public int Init_Syuriken = 30;

        [TooltipAttribute("車手裏剣本体取得時の初期残弾数")]
        public int Init_Kuruma = 20;

        [TooltipAttribute("大地の槍本体取得時の初期残弾数")]
        public int Init_Daichi = 10;

        [TooltipAttribute("発弾筒本体取得時の初期残弾数")]
        public int Init_Hatudan = 10;

        [TooltipAttribute("マキビシ本体取得時の初期残弾数")]
        public int Init_Makibisi = 10;

        [TooltipAttribute("チャクラム本体取得時の初期残弾数")]
        public int Init_Chakura = 3;

        [TooltipAttribute("銃本体取得時の初期残弾数（取り換え弾箱とは別")]
        public int Init_Gun = 6;

        [TooltipAttribute("爆弾本体取得時の初期残弾数")]
        public int Init_Bom = 5;

        /// <summary>
        /// gameStat passes this to quickLoadJump after a full flag reset.
        /// </summary>
        [TooltipAttribute("ゲームスタート開始フィールド番号(ビルドセット番号-1らしい)")]
        [SpaceAttribute(5f)]
        public int StartFieldNo = 32;

        /// <summary>
        /// Passed by reference to setJumpPositionForLoad just before the jump in gameStat.
        /// </summary>
        [TooltipAttribute("ゲームスタート開始主人公座標")]
        public Vector3 StartPosition = new Vector3(0f, 111f, 0f);

        /// <summary>
        /// Tick deadline, in 100 ns units, for the next FPS sample. getFPS keeps it about
        /// 10,000,000 ticks, one second, ahead.
        /// </summary>
        private long fps_frame;

        private int now_fps_count;

        private int fps;

        private bool sckflag;

        /// <summary>
        /// Frame-skipping state used by runL2FPS. It counts nextFtameWaitCounter down, runs a frame
        /// each time the counter drops below 1 and reloads it from nextFrameWait. lastSetFPS is the
        /// rate reported by getL2FPS.
        /// </summary>
        private bool frameRunFlag;

        private int nextFrameWait;

        private int nextFtameWaitCounter;

        private int lastSetFPS;

        /// <summary>
        /// False when Awake and Start run awakeInit and startInit to completion themselves. True
        /// when l2core.firstSceane is 0 or more, in which case the steps are left to be driven from
        /// outside while the loading animation shows.
        /// </summary>
        private bool coroutineInitMode;

        /// <summary>
        /// Step numbers of awakeInit and startInit. Update treats startProc below 10 as still
        /// starting, and it samples input only once awakeProc is past 1.
        /// </summary>
        private int awakeProc;

        private int startProc;

        /// <summary>
        /// System dialogue canvas and its controller. drawErrorDialogue2 creates them on first use
        /// and reuses them afterwards.
        /// </summary>
        private GameObject erDlObj;

        private SystemDialogController erDlCon;

        private DebugSystem debuger = new DebugSystem();

        /// <summary>
        /// The three boss bar settings below are read only by setBossNowHP.
        /// </summary>
        [SpaceAttribute(5f)]
        [TooltipAttribute("ボスのHPバーのベースとなるHP量（紫バーの時）")]
        public float Boss_BaseHP_Length = 70f;

        [TooltipAttribute("ボスのHPバーのオーバーフロー分の1バーに対するHP量")]
        public float Boss_ColorHP_Length = 30f;

        [TooltipAttribute("ボスのHPバーをシェーダーが色によって描き出す際にずらすオフセット値")]
        public float[] Boss_HPColorbar_y = new float[] {
                -0.14f,
                -0.285f,
                -0.43f,
                -0.57f};

        private GameObject debugsound;

        private L2DebugSounds lds;

        /// <summary>
        /// Shortcut table loaded in awakeInit step 12 and read by setJump.
        /// </summary>
        private ShortCuts scdata;

        /// <summary>
        /// Answer channel for awakeInit's error dialogues. Steps that show a dialogue set it to 2
        /// or 1, and setAwakeInitResponse later stores 0 or 1. Each waiting state stays put until
        /// awakeRes holds a value it tests for.
        /// </summary>
        private int awakeRes;

        /// <summary>
        /// Game-over task. It stays null until the first callGameOver takes it from
        /// gameovertaskprefab.
        /// </summary>
        private GameOverTask gameovertask;

        private GameObject status_bar_bossHP;

        private RectTransform bossHP_transform;

        /// <summary>
        /// Boss bar state initialised by createStatusBar. setBossNowHP writes the two scale vectors
        /// into the bar's material and RectTransform.
        /// </summary>
        private int boss_hp_now;

        private int boss_hp_max;

        private Vector3 boss_hp_rect_scale;

        private Vector2 boss_hp_shader_scale;

        private Material boss_hp_shader;

        private TextMesh boss_hp_text;

        private TextMesh boss_dmg_text;

        private bool draw_bossHP_flag;
        
        private const float joynormal_x = 0.8f;

        private const float joynormal_y = 0.35f;

        private const float joynormal = 0.5f;

        /// <summary>
        /// Step of menuToTitleTask (10 while fading, 20 while reinitialising) and the run-frame
        /// count of its fade.
        /// </summary>
        private int mttt_sta;

        private int mttt_fadecounter;

        private bool callLoadSoundVolume;

        /// <summary>
        /// DateTime ticks recorded when justStartBGM runs the stored callback.
        /// </summary>
        private long bgmstartpointtick;

        /// <summary>
        /// Text gathered by writeText. writeTextInit clears it.
        /// </summary>
        private string logmesstxt;

        /// <summary>
        /// Text databases returned by getMojiScript, one per mojiScriptType. Each is created when
        /// L2System itself is constructed.
        /// </summary>
        private GarvoZa.GarvoZaDataBase l2wdb = new GarvoZaDataBase();

        private GarvoZa.L2ShopDataBase l2sdb = new L2ShopDataBase();

        private GarvoZa.L2ItemDataBase l2idb = new L2ItemDataBase();

        private GarvoZa.L2TalkDataBase l2tdb = new L2TalkDataBase();

        private GarvoZa.L2TalkSystemDataBase l2tsdb = new L2TalkSystemDataBase();

        private GarvoZa.L2TalkMapname l2mdb = new L2TalkMapname();

        private GarvoZa.L2XlepdDataBase l2xpdb = new L2XlepdDataBase();

        private GarvoZa.L2TalkMonsterLib l2mndb = new L2TalkMonsterLib();

        /// <summary>
        /// Language codes indexed by LangageNo. getNowLangage returns one, and getMojiText uses it
        /// to find a column by name.
        /// </summary>
        private string[] gameLangage = new string[] {
                "jpn",
                "eng",
                "chi"};

        /// <summary>
        /// Single builder reused by every setMojiText call. It is cleared at the start of each
        /// call, so callers must take its ToString result before the next text lookup.
        /// </summary>
        private StringBuilder l2sb = new StringBuilder(20000);

        /// <summary>
        /// Same counter that getCountup returns.
        /// </summary>
        public uint Countup {
            get {
                return this.countup;
            }
        }

        /// <summary>
        /// Number of getFPS calls counted in the last completed one-second window. It stays 0
        /// unless getFPS is called each frame.
        /// </summary>
        public int FPS {
            get {
                return this.fps;
            }
        }

        /// <summary>
        /// Bullet (-b) variants are first folded onto their weapon, so SUB_SYURIKEN_B returns
        /// syuriken_max (200 by default). Any value without a case, such as a shield, returns 1.
        /// </summary>
        public int getSubWeaponMax(L2Hit.SUBWEAPON sb) {
            int cartMax = 1;
            sb = this.excTamanameToSubname(sb);
            switch (sb) {
                case L2Hit.SUBWEAPON.SUB_SYURIKEN:
                    cartMax = this.syuriken_max;
                    break;
                case L2Hit.SUBWEAPON.SUB_KURUMA:
                    cartMax = this.kuruma_max;
                    break;
                case L2Hit.SUBWEAPON.SUB_DAICHI:
                    cartMax = this.daichi_max;
                    break;
                case L2Hit.SUBWEAPON.SUB_MAKIBI:
                    cartMax = this.makibishi_max;
                    break;
                case L2Hit.SUBWEAPON.SUB_HATUDAN:
                    cartMax = this.hatudan_max;
                    break;
                case L2Hit.SUBWEAPON.SUB_BOM:
                    cartMax = this.bom_max;
                    break;
                case L2Hit.SUBWEAPON.SUB_CHAKURA:
                    cartMax = this.chakura_max;
                    break;
                case L2Hit.SUBWEAPON.SUB_GUN:
                    cartMax = this.cartridge_max;
                    break;
                case L2Hit.SUBWEAPON.SUB_REGUN:
                    cartMax = this.tama_max;
                    break;
            }
            return cartMax;
        }

        /// <summary>
        /// Maps each -b bullet entry to its weapon. Every other value, SUB_REGUN included, comes
        /// back unchanged.
        /// </summary>
        public L2Hit.SUBWEAPON excTamanameToSubname(L2Hit.SUBWEAPON sb) {
            L2Hit.SUBWEAPON res = sb;
            switch (sb) {
                case L2Hit.SUBWEAPON.SUB_SYURIKEN_B:
                    res = L2Hit.SUBWEAPON.SUB_SYURIKEN;
                    break;
                case L2Hit.SUBWEAPON.SUB_KURUMA_B:
                    res = L2Hit.SUBWEAPON.SUB_KURUMA;
                    break;
                case L2Hit.SUBWEAPON.SUB_DAICHI_B:
                    res = L2Hit.SUBWEAPON.SUB_DAICHI;
                    break;
                case L2Hit.SUBWEAPON.SUB_MAKIBI_B:
                    res = L2Hit.SUBWEAPON.SUB_MAKIBI;
                    break;
                case L2Hit.SUBWEAPON.SUB_HATUDAN_B:
                    res = L2Hit.SUBWEAPON.SUB_HATUDAN;
                    break;
                case L2Hit.SUBWEAPON.SUB_BOM_B:
                    res = L2Hit.SUBWEAPON.SUB_BOM;
                    break;
                case L2Hit.SUBWEAPON.SUB_CHAKURA_B:
                    res = L2Hit.SUBWEAPON.SUB_CHAKURA;
                    break;
                case L2Hit.SUBWEAPON.SUB_GUN_B:
                    res = L2Hit.SUBWEAPON.SUB_GUN;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Debug counter helpers that forward to the DebugSystem instance.
        /// </summary>
        public void debug_flagadd() {
            this.debuger.addFlagCounter();
        }

        public void debug_flagdec() {
            this.debuger.decFlagCounter();
        }

        public long debug_getFlagCount() {
            return this.debuger.getFlagCounter();
        }

        /// <summary>
        /// Prints slot by slot from index 0, which is storage order rather than time order; the
        /// newest sample sits at axisRingIndex - 1.
        /// </summary>
        public void printKeyBuffer() {
            for (int i = 0; i < this.RINGBUFF_MAX; i++) {
                print(" H(" + i + ") = " + this.axisRingH[i]);
                print(" V(" + i + ") = " + this.axisRingV[i]);
                print(" Z(" + i + ") = " + this.axisRingZ[i]);
            }
        }

        /// <summary>
        /// The frame wait lives in the DebugSystem. setRing skips sampling entirely while
        /// isFrameWait is true.
        /// </summary>
        public void setFrameWait(int wait) {
            this.debuger.setFrameWait(wait);
        }

        public int getFrameWait() {
            return this.debuger.getFrameWait();
        }

        public bool isFrameWait() {
            return this.debuger.isFrameWait();
        }
        
        /// <summary>
        /// Stores the flag that Update hands to debuger.drawHitBox on each run frame. isDrawHitBox
        /// reads the DebugSystem's own state rather than this field.
        /// </summary>
        public void drawHitBox(bool flag) {
            this.drawHitBoxFlag = flag;
        }
        public bool drawHitBoxFlag=true;

        public bool isDrawHitBox() {
            return this.debuger.isDrawHitBox();
        }

        /// <summary>
        /// Unity calls this before Start. It hides the screen masks, then either runs awakeInit to
        /// its end right away or leaves it to be stepped while the loading animation shows.
        /// </summary>
        private void Awake() {
            // 60 is also the base rate that setL2FPS divides into run frames.
            Application.targetFrameRate = 60;
            // Requires a scene object named SystemMain carrying L2SystemCore. The masks here and
            // the flash mask in awakeInit are also found by name.
            this.l2core = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
            this.awakeProc = 0;
            this.startProc = 0;
            // Hidden here. startInit step 5 finds them again under the menu camera and shows them.
            GameObject obj = GameObject.Find("maskT").gameObject;
            obj.SetActive(false);
            obj = GameObject.Find("maskB").gameObject;
            obj.SetActive(false);
            this.erDlObj = null;
            this.erDlCon = null;
            // A negative firstSceane means a synchronous start: awakeInit is called repeatedly
            // until it reports completion.
            if (this.l2core.firstSceane < 0) {
                this.coroutineInitMode = false;
                while (true) {
                    if (this.awakeInit()) {
                        break;
                    }
                }
            }
            else {
                // Otherwise initialisation is stepwise. Update stays in its startup branch until
                // startInit has passed step 9.
                this.coroutineInitMode = true;
                this.l2core.setForceLoadAnimeMode(255);
                this.l2core.showLoadingAnime();
            }
        }

        /// <summary>
        /// In synchronous mode, runs startInit to completion and then clears TITLENOW, which
        /// startInit step 1 set.
        /// </summary>
        private void Start() {
            if (!this.coroutineInitMode) {
                while (true) {
                    if (this.startInit()) {
                        break;
                    }
                }
                this.delSysFlag(SYSTEMFLAG.TITLENOW);
            }
        }

        /// <summary>
        /// Lets the owner of the error dialogue read and answer awakeInit's current question; see
        /// awakeRes.
        /// </summary>
        public int getAwakeInitResponse() {
            return this.awakeRes;
        }

        public void setAwakeInitResponse(int res) {
            this.awakeRes = res;
        }

        /// <summary>
        /// Runs one step per call and returns false. It returns true only from the default case,
        /// reached once step 12 moves awakeProc to 13. Steps 0 to 12 run in order, while error
        /// paths jump to states 50 to 57 and 60 to 111 and then rejoin the main sequence.
        /// </summary>
        public bool awakeInit() {
            L2IOERR l2ERR;
            switch (this.awakeProc) {
                case 0:
                    // Each step advances awakeProc first, so a step that later switches to an
                    // error state overrides this value.
                    this.awakeProc++;
                    this.start_bgm_callback = null;
                    this.now_keysystem_no = 0;
                    // Both packed tables use 16 words. Object messages get 28 lists (0x1c) of 64
                    // slots (0x40) per word, one list per usable bit.
                    this.Systemflagbuffer = new int[16];
                    this.objectmessarry = new uint[16];
                    this.objectmessarrybuff = new GameObject[16][][];
                    this.objectmessarrybuffnum = new int[16][];
                    for (int i = 0; i < 16; i++) {
                        this.Systemflagbuffer[i] = 0;
                        this.objectmessarry[i] = 0;
                        this.objectmessarrybuffnum[i] = new int[28];
                        this.objectmessarrybuff[i] = new GameObject[28][];
                        for (int j = 0; j < 0x1c; j++) {
                            this.objectmessarrybuff[i][j] = new GameObject[0x40];
                            this.objectmessarrybuffnum[i][j] = 0;
                        }
                    }
                    this.flagObje = new L2Flag.L2FlagBase(null);
                    // Both task systems exist from here on, which setTaskMod relies on when it
                    // checks for null.
                    this.TaskSys = new L2TaskSystem(this.TASKNUM, this.LAYNUM, TASKSYSNAME.SYSTEM, this);
                    this.SceneTaskSys = new L2TaskSystem(this.TASKNUM, this.LAYNUM, TASKSYSNAME.SCENE, this);
                    this.fsys = new L2Flag.L2FlagSystem(this);
                    this.l2core.initContentDB();
                    break;

                case 1:
                    this.awakeProc++;
                    this.checkPlatform();
                    // Needs fsys from step 0. The sheet numbers found here are reused by the
                    // play-time and flag helpers throughout.
                    this.system_sheet = this.SeetNametoNo("00system");
                    this.item_sheet = this.SeetNametoNo("02Items");
                    this.hitsys = new L2Hit.L2Hits();
                    this.l2input = new L2InputManager(this);
                    // Japanese maps to 0 and every Chinese variant to 2; anything else falls back
                    // to 1 (eng). startInit step 0 later overwrites this with the stored setting.
                    switch (Application.systemLanguage) {
                        case SystemLanguage.Japanese:
                            this.LangageNo = 0;
                            break;

                        case SystemLanguage.Chinese:
                        case SystemLanguage.ChineseSimplified:
                        case SystemLanguage.ChineseTraditional:
                            this.LangageNo = 2;
                            break;

                        default:
                            this.LangageNo = 1;
                            break;
                    }
                    this.gamespeed = 1f;
                    this.axisRingIndex = 0;
                    // The ring buffers exist from the end of this step, which is why Update
                    // samples input only once awakeProc is above 1.
                    this.axisRingH = new float[this.RINGBUFF_MAX];
                    this.axisRingV = new float[this.RINGBUFF_MAX];
                    this.axisRingZ = new float[this.RINGBUFF_MAX];
                    this.axRing4 = new float[this.RINGBUFF_MAX];
                    this.axRing5 = new float[this.RINGBUFF_MAX];
                    this.axRing6 = new float[this.RINGBUFF_MAX];
                    this.axRing7 = new float[this.RINGBUFF_MAX];
                    this.axRing8 = new float[this.RINGBUFF_MAX];
                    this.axRing9 = new float[this.RINGBUFF_MAX];
                    this.axRing10 = new float[this.RINGBUFF_MAX];
                    this.axRing11 = new float[this.RINGBUFF_MAX];
                    this.axRing12 = new float[this.RINGBUFF_MAX];
                    this.p_event.actionEvent = 0;
                    this.p_event.actionKeys = 0;
                    this.gamelevel = 0;
                    this.playerobject = null;
                    break;

                case 2:
                    this.awakeProc++;
                    this.msc = new MojiScript(this);
                    this.player_push_object = null;
                    // Both font controllers are parented under this object and given this system
                    // reference before any text is drawn.
                    GameObject obj2 = (GameObject)Instantiate(Resources.Load("Font/FontSetControllerObject"), Vector3.zero, Quaternion.identity);
                    this.fsc = obj2.GetComponent<FontSetContr>();
                    this.fsc.transform.SetParent(base.transform);
                    this.fsc.setL2System(this);
                    obj2 = (GameObject)Instantiate(Resources.Load("Font/FontSetControllerObjectTMP"), Vector3.zero, Quaternion.identity);
                    this.fsctmp = obj2.GetComponent<FontSetContrTMP>();
                    this.fsctmp.transform.SetParent(base.transform);
                    this.fsctmp.setL2System(this);
                    L2Math.L2MathInit();
                    break;

                case 3:
                    this.awakeProc++;
                    BookIdConv.BookIDConv_Init();
                    BookIndex.BookIndexInit();
                    // Walks SystemMain/MainCamera/GameScreen/FlashMask with Transform.Find, which
                    // also reaches inactive children.
                    this.flashmask = GameObject.Find("SystemMain").transform.Find("MainCamera").transform.Find("GameScreen").transform.Find("FlashMask").gameObject;
                    break;

                case 4:
                    this.awakeProc++;
                    // The menu system must exist before startInit step 5, which reaches the masks
                    // through the menu camera.
                    this.initMenuSystem();
                    // 320000 is the buffer size given to the save object, together with the flag
                    // system it saves.
                    this.l2sal = new L2SaveAndLoad(320000, this.fsys, this);
                    // DateTime ticks are 100 ns, so adding 10,000,000 puts the first FPS sample
                    // one second ahead.
                    this.fps_frame = DateTime.Now.Ticks + 10000000L;
                    this.now_fps_count = 0;
                    this.l2time_start.playtime = this.l2time.playtime = 0;
                    this.l2time_start.playtime_s = this.l2time.playtime_s = 0;
                    this.l2time_start.playtime_m = this.l2time.playtime_m = 0;
                    this.l2time_start.playtime_h = this.l2time.playtime_h = 0;
                    this.idcb = null;
                    this.cmcb = null;
                    this.cmcb_word = string.Empty;
                    this.checkEquipItem = false;
                    break;

                case 5:
                    // On success, moves to step 6. A missing config file goes to state 55 with a
                    // yes/no dialogue, and any other error goes to state 50 with another. Both set
                    // awakeRes to 2, so the next state waits for an answer.
                    this.l2sal.initConfig(out l2ERR);
                    switch (l2ERR) {
                        case L2IOERR.Non:
                            this.awakeProc++;
                            this.awakeRes = 0;
                            break;

                        case L2IOERR.FileNotFoundException:
                            this.awakeProc = 0x37;
                            this.drawErrorDialogue2("error", "errC1", 1);
                            this.awakeRes = 2;
                            break;

                        default:
                            this.awakeProc = 50;
                            this.drawErrorDialogue2("error", "errC2", 1);
                            this.awakeRes = 2;
                            break;
                    }
                    break;

                // Waits on the errC2 question (or the errC1 question, when coming from state 57).
                // Answer 0 asks for confirmation in state 51; answer 1 closes the dialogue and
                // goes to state 52, which deletes and then recreates the config files.
                case 50:
                   if (this.awakeRes == 0) {
                        this.awakeProc = 0x33;
                        this.drawErrorDialogue2("error", "errC14", 1);
                        this.awakeRes = 2;
                    }
                    else if (this.awakeRes == 1) {
                        this.awakeProc = 0x34;
                        this.awakeRes = 0;
                        this.closeErrorDialogue2();
                   }
                    break;

                // Confirmation step. Answer 0 goes back to state 50 with the errC2 question;
                // answer 1 gives up on the config and moves to state 54.
                case 0x33:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 50;
                        this.drawErrorDialogue2("error", "errC2", 1);
                        this.awakeRes = 2;
                    }
                    else if (this.awakeRes == 1) {
                        this.awakeProc = 0x36;
                        this.awakeRes = 0;
                    }
                    break;

                // Deletes the config system files. State 53 follows whatever this reports.
                case 0x34:
                    this.l2sal.deleteConfigSystemFiles(out l2ERR);
                    this.awakeProc++;
                    break;

                // Creates fresh config files. Success or CantWriteException continues to step 6.
                // Any other error shows its code, sets awakeRes to 1 and waits in state 54 until
                // awakeRes becomes 0.
                case 0x35:
                    this.l2sal.createConfigSystem(out l2ERR);
                    switch (l2ERR) {
                        case L2IOERR.Non:
                        case L2IOERR.CantWriteException:
                            this.awakeProc = 6;
                            break;

                        default:
                            this.awakeProc = 0x36;
                            this.drawErrorCode(l2ERR);
                            this.awakeRes = 1;
                            break;
                    }
                    break;

                // Once answered with 0, turns on no-save mode and shows a single-line errC15
                // notice. It then waits in state 56 for awakeRes 0 again.
                case 0x36:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 0x38;
                        this.awakeRes = 1;
                        this.l2sal.setNoSaveMode(true);
                        this.drawErrorDialogue2("error", "errC15", 0);
                    }
                    break;

                // Missing-config question. Answer 0 asks for confirmation in state 57; answer 1
                // closes the dialogue and jumps straight to creating files in state 53, skipping
                // the delete.
                case 0x37:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 0x39;
                        this.drawErrorDialogue2("error", "errC14", 1);
                        this.awakeRes = 2;
                    }
                    else if (this.awakeRes == 1) {
                        this.awakeProc = 0x35;
                        this.awakeRes = 0;
                        this.closeErrorDialogue2();
                    }
                    break;

                // Closes the no-save notice and rejoins the normal sequence at step 6.
                case 0x38:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 6;
                        this.closeErrorDialogue2();
                    }
                    break;

                // Confirmation for the missing-config case. Answer 0 returns to state 50 with the
                // errC1 text, so a later answer 1 goes through the delete path; answer 1 moves on
                // to state 54.
                case 0x39:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 50;
                        this.drawErrorDialogue2("error", "errC1", 1);
                        this.awakeRes = 2;
                    }
                    else if (this.awakeRes == 1) {
                        this.awakeProc = 0x36;
                        this.awakeRes = 0;
                    }
                    break;

                // Reads the config data. CantWriteException counts as success here and in steps 7
                // to 11.
                case 6:
                    this.l2sal.getConfigData();
                    switch (this.l2sal.getErr()) {
                        case L2IOERR.Non:
                        case L2IOERR.CantWriteException:
                            this.awakeProc++;
                            break;

                        default:
                            this.drawErrorCode(this.l2sal.getErr());
                            this.awakeRes = 1;
                            this.awakeProc = 60;
                            break;
                    }
                    break;

                // States 60 and 61 are the two-stage wait also used after steps 7 to 11. First
                // they wait for awakeRes 0 after drawErrorCode. Then they show a one-line message,
                // set awakeRes to 1, wait for 0 again, close the message and resume at the next
                // main step.
                case 60:
                    if (this.awakeRes == 0) {
                        this.awakeProc++;
                        this.awakeRes = 1;
                        this.drawErrorDialogue2("error", "errC8", 0);
                    }
                    break;

                case 0x3d:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 7;
                        this.closeErrorDialogue2();
                    }
                    break;

                // awakeProc is already 8 before the read, so success continues normally and only
                // an error overrides it with 70.
                case 7:
                    this.awakeProc++;
                    this.l2sal.readBookBitData(out l2ERR);
                    switch (l2ERR) {
                        case L2IOERR.Non:
                        case L2IOERR.CantWriteException:
                            break;

                        default:
                            this.awakeRes = 1;
                            this.awakeProc = 70;
                            break;
                    }
                    break;

                case 70:
                    if (this.awakeRes == 0) {
                        this.awakeProc++;
                        this.awakeRes = 1;
                        this.drawErrorDialogue2("error", "errC9", 0);
                    }
                    break;

                case 0x47:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 8;
                        this.closeErrorDialogue2();
                    }
                    break;

                // Same pattern as step 7: success falls through to step 9, while errors go through
                // states 80 and 81 with the errC9 message.
                case 8:
                    this.awakeProc++;
                    this.l2sal.readBookOpenData(out l2ERR);
                    switch (l2ERR) {
                        case L2IOERR.Non:
                        case L2IOERR.CantWriteException:
                            break;

                        default:
                            this.awakeRes = 1;
                            this.awakeProc = 80;
                            break;
                    }
                    break;

                case 80:
                    if (this.awakeRes == 0) {
                        this.awakeProc++;
                        this.awakeRes = 1;
                        this.drawErrorDialogue2("error", "errC9", 0);
                    }
                    break;

                case 0x51:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 9;
                        this.closeErrorDialogue2();
                    }
                    break;

                // Reward flags. Errors go through states 90 and 91 with errC10 before step 10.
                case 9:
                    this.awakeProc++;
                    this.l2sal.readRewardFlagData(out l2ERR);
                    switch (l2ERR) {
                        case L2IOERR.Non:
                        case L2IOERR.CantWriteException:
                            break;

                        default:
                            this.awakeRes = 1;
                            this.awakeProc = 90;
                            break;
                    }
                    break;

                case 90:
                    if (this.awakeRes == 0) {
                        this.awakeProc++;
                        this.awakeRes = 1;
                        this.drawErrorDialogue2("error", "errC10", 0);
                    }
                    break;

                case 0x5b:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 10;
                        this.closeErrorDialogue2();
                    }
                    break;

                // Achievement flags. Errors go through states 100 and 101 with errC11 before step
                // 11.
                case 10:
                    this.awakeProc++;
                    this.l2sal.readAchievementFlagData(out l2ERR);
                    switch (l2ERR) {
                        case L2IOERR.Non:
                        case L2IOERR.CantWriteException:
                            break;

                        default:
                            this.awakeRes = 1;
                            this.awakeProc = 100;
                            break;
                    }
                    break;

                case 100:
                    if (this.awakeRes == 0) {
                        this.awakeProc++;
                        this.awakeRes = 1;
                        this.drawErrorDialogue2("error", "errC11", 0);
                    }
                    break;

                case 0x65:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 11;
                        this.closeErrorDialogue2();
                    }
                    break;

                // If the system buffers cannot be set up, states 110 and 111 turn on no-save mode
                // and show errC15 before step 12.
                case 11:
                    this.awakeProc++;
                    this.l2sal.setSystemBuffers();
                    switch (this.l2sal.getErr()) {
                        case L2IOERR.Non:
                        case L2IOERR.CantWriteException:
                            break;

                        default:
                            this.awakeRes = 1;
                            this.awakeProc = 110;
                            break;
                    }
                    break;

                case 110:
                    if (this.awakeRes == 0) {
                        this.awakeProc++;
                        this.awakeRes = 1;
                        this.l2sal.setNoSaveMode(true);
                        this.drawErrorDialogue2("error", "errC15", 0);
                    }
                    break;

                case 0x6f:
                    if (this.awakeRes == 0) {
                        this.awakeProc = 12;
                        this.closeErrorDialogue2();
                    }
                    break;

                // Final step. The continue snapshot starts active at zero with its backup marked
                // empty, the debug sounds survive scene loads, and PLAYING is set.
                case 12:
                    this.awakeProc++;
                    this.tasks_runing_flag = true;
                    this.playerclothchangflag = false;
                    this.ps_buckup.playtime_h = -1;
                    this.ps.playtime = 0;
                    this.ps.playtime_h = 0;
                    this.ps.playtime_m = 0;
                    this.ps.playtime_s = 0;
                    this.debugsound = (GameObject)Instantiate(Resources.Load("Sounds/DebugSounds"), Vector3.zero, Quaternion.identity);
                    UnityEngine.Object.DontDestroyOnLoad(this.debugsound);
                    this.lds = this.debugsound.GetComponent<L2DebugSounds>();
                    this.lds.Init();
                    GameObject obj3 = (GameObject)Instantiate(Resources.Load("Jumpkeys/JumpKeys"), Vector3.zero, Quaternion.identity);
                    this.scdata = obj3.GetComponent<ShortCuts>();
                    this.ddop = new DebugDataOutPuter(this);
                    this.setSysFlag(SYSTEMFLAG.PLAYING);
                    this.sckflag = false;
                    break;

                // Reached once awakeProc is 13, and also for any value without a case.
                default:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same stepping contract as awakeInit: one step per call, false until the default case
        /// returns true once startProc is 10. Step 1 must come before step 5, because step 5's
        /// ItemNameConnection takes the Status that createStatusBar makes.
        /// </summary>
        public bool startInit() {
            switch (this.startProc) {
                case 0:
                    this.startProc++;
                    // Slot 0x12 of the system2 data holds the saved language index, which replaces
                    // the OS-based guess from awakeInit.
                    this.LangageNo = this.readSystem2Data(0x12);
                    break;

                case 1:
                    this.startProc++;
                    this.weaponIdSirial = 0;
                    this.mobbuff = new MenuObjBase[10];
                    // STATUSLIVE keeps the status canvas from being built twice if this step runs
                    // again.
                    if (this.getSysFlag(SYSTEMFLAG.STATUSLIVE) == 0) {
                        this.createStatusBar();
                        this.setSysFlag(SYSTEMFLAG.STATUSLIVE);
                    }
                    this.setSysFlag(SYSTEMFLAG.TITLENOW);
                    break;

                case 2:
                    this.startProc++;
                    this.menubox = (GameObject)Instantiate(Resources.Load("MenuObjects/MenuBox"), Vector3.zero, Quaternion.identity);
                    this.menubox.transform.SetParent(base.transform);
                    break;

                case 3:
                    this.startProc++;
                    this.mobbuff_nfl = new List<MenuObjBase>();
                    // -1 marks that no frameless menu is open.
                    this.nfmenu_now = -1;
                    this.menubox_nf = (GameObject)Instantiate(Resources.Load("MenuObjects/MenuBoxNoFrame"), Vector3.zero, Quaternion.identity);
                    this.menubox_nf.transform.SetParent(base.transform);
                    break;

                case 4:
                    this.startProc++;
                    this.gameovertaskprefab = (GameObject)Instantiate(Resources.Load("draderia/GameoverCanvas"), Vector3.zero, Quaternion.identity);
                    this.gameovertaskprefab.SetActive(false);
                    this.gameovertaskprefab.transform.SetParent(base.transform);
                    break;

                case 5:
                    this.startProc++;
                    // menusys must already exist (awakeInit step 4). Transform.Find reaches the
                    // masks even though Awake deactivated them.
                    GameObject obj1 = getMenuCamera().transform.Find("maskT").gameObject;
                    obj1.SetActive(true);
                    obj1 = getMenuCamera().transform.Find("maskB").gameObject;
                    obj1.SetActive(true);
                    // Takes playerst, which createStatusBar created in step 1.
                    this.inc = new ItemNameConnection(this, this.playerst);
                    this.seihaimenu_object = (GameObject)Instantiate(Resources.Load("MenuObjects/SeihaiMenuPrefab"), Vector3.zero, Quaternion.identity);
                    this.seihaimenu = this.seihaimenu_object.GetComponent<SeihaiMenu>();
                    this.seihaimenu.SeihaiMenuIni(null, this);
                    break;

                case 6:
                    this.startProc++;
                    this.fieldnameob = (GameObject)Instantiate(Resources.Load("MenuObjects/FNO"), Vector3.zero, Quaternion.identity);
                    this.fno = this.fieldnameob.GetComponent<FieldeNameObject>();
                    break;

                case 7:
                    this.startProc++;
                    this.bossnameob = (GameObject)Instantiate(Resources.Load("MenuObjects/BNO"), Vector3.zero, Quaternion.identity);
                    this.bno = this.bossnameob.GetComponent<BossNameObject>();
                    break;

                case 8:
                    this.startProc++;
                    this.gsko = (GameObject)Instantiate(Resources.Load("Object/GAmeSystemKeysObj"), Vector3.zero, Quaternion.identity);
                    this.gsko.transform.SetParent(base.transform);
                    this.gsk = this.gsko.GetComponent<GameSystemKeys>();
                    break;

                case 9:
                    this.startProc++;
                    // SYSTEMSTART decides how drawErrorDialoge shows errors: before it is set,
                    // through the system dialogue; afterwards, through frameless menu 8.
                    this.setSysFlag(SYSTEMFLAG.SYSTEMSTART);
                    // Frame skipping starts at one run per Unity frame.
                    this.initL2FPS();
                    this.l2sdk = new L2SystemDebugKeys(this);
                    GameObject obj2 = GameObject.Find("SystemMain").gameObject;
                    obj2 = obj2.transform.Find("MainCamera").gameObject;
                    // The warp menu screen is reparented to the main camera, and its local
                    // position is stored so getSeihaiInitPos can hand it out for restoring.
                    this.seihaisurface = obj2.transform.Find("WarpMenuScreen").gameObject;
                    this.seihaisurface.transform.SetParent(GameObject.Find("SystemMain").transform.Find("MainCamera").transform);
                    this.warpmenuscreen_inipos = this.seihaisurface.transform.localPosition;
                    break;

                default:
                    return true;
            }
            return false;
        }

        public PLAYTIMES getPlayTImes() {
            return this.l2time;
        }

        public uint getCountup() {
            return this.countup;
        }

        /// <summary>
        /// Loads a saved clock. Each part is written through its setter so the matching flag is
        /// updated too, and then countup is replaced.
        /// </summary>
        public void setPlayTimes(PLAYTIMES ps, uint count) {
            this.setPlayTime(ps.playtime);
            this.setPlayTimeH(ps.playtime_h);
            this.setPlayTimeM(ps.playtime_m);
            this.setPlayTimeS(ps.playtime_s);
            this.countup = count;
        }

        /// <summary>
        /// Each public setter stores one part of l2time and writes it to the matching flag of the
        /// 00system sheet through its private helper.
        /// </summary>
        public void setPlayTime(short playtime) {
            this.l2time.playtime = playtime;
            this.setPlayTimeFlag();
        }

        /// <summary>
        /// The private helpers rewrite the current value of one part. Update calls them as the
        /// clock rolls over.
        /// </summary>
        private void setPlayTimeFlag() {
            this.setFlagData(this.system_sheet, "Playtime", this.l2time.playtime);
        }

        public void setPlayTimeS(short playtime) {
            this.l2time.playtime_s = playtime;
            this.setPlayTimeSFlag();
        }

        private void setPlayTimeSFlag() {
            this.setFlagData(this.system_sheet, "playtimeS", this.l2time.playtime_s);
        }

        public void setPlayTimeM(short playtime) {
            this.l2time.playtime_m = playtime;
            this.setPlayTimeMFlag();
        }

        private void setPlayTimeMFlag() {
            this.setFlagData(this.system_sheet, "playtimeM", this.l2time.playtime_m);
        }

        public void setPlayTimeH(short playtime) {
            this.l2time.playtime_h = playtime;
            this.setPlayTimeHFlag();
        }

        private void setPlayTimeHFlag() {
            this.setFlagData(this.system_sheet, "playtimeH", this.l2time.playtime_h);
        }

        /// <summary>
        /// Zeroes the live clock and countup without touching the play-time flags. If the continue
        /// snapshot is active, clearContinuePlayTimes moves it into the backup.
        /// </summary>
        public void clearPlayTimes() {
            this.l2time.playtime = 0;
            this.l2time.playtime_h = 0;
            this.l2time.playtime_m = 0;
            this.l2time.playtime_s = 0;
            this.countup = 0;
            if (this.ps.playtime_h != -1) {
                this.clearContinuePlayTimes();
            }
        }

        /// <summary>
        /// Runs every frame: the wait is 1, and a counter of 1 makes the next runL2FPS call run.
        /// </summary>
        public void initL2FPS() {
            this.nextFtameWaitCounter = 1;
            this.nextFrameWait = 1;
            this.lastSetFPS = 60;
            this.frameRunFlag = true;
        }

        /// <summary>
        /// Turns a target rate into whole-frame skips of the 60 Hz base. 20 gives a wait of 3, so
        /// one frame in three runs. 45 gives 60/45 = 1, so every frame runs though 45 is reported.
        /// Anything above 60 gives 0, which is raised to 1 and reported as 60. Zero or less runs
        /// every frame and reports 1.
        /// </summary>
        public void setL2FPS(int frame) {
            if (frame <= 0) {
                this.nextFrameWait = 1;
                frame = 1;
            }
            else {
                this.nextFrameWait = 60 / frame;
                if (this.nextFrameWait < 1) {
                    this.nextFrameWait = 1;
                    frame = 60;
                }
            }
            this.lastSetFPS = frame;
        }

        public int getL2FPS() {
            return this.lastSetFPS;
        }

        public bool getL2FPSFlag() {
            return this.frameRunFlag;
        }

        /// <summary>
        /// Counts down and runs when the counter drops below 1, then reloads it. With a wait of 3
        /// the pattern is run, skip, skip, run.
        /// </summary>
        private bool runL2FPS() {
            this.nextFtameWaitCounter--;
            if (this.nextFtameWaitCounter < 1) {
                this.nextFtameWaitCounter = this.nextFrameWait;
                this.frameRunFlag = true;
            }
            else {
                this.frameRunFlag = false;
            }
            return this.frameRunFlag;
        }

        /// <summary>
        /// During startup only input is sampled, and only once awakeInit step 1 has built the ring
        /// buffers. After startup everything below happens on run frames only, so skipped frames
        /// neither sample input nor advance countup or the clock.
        /// </summary>
        private void Update() {
            if (this.startProc < 10) {
                if (this.awakeProc > 1) {
                    this.setRing();
                    this.l2input.ring();
                }
            }
            else if (this.runL2FPS()) {
                this.debuger.callDebugSystem();
                this.debuger.drawHitBox(this.drawHitBoxFlag);
                this.countup++;
                this.setRing();
                this.l2input.ring();
                this.menusys.run();
                // Adds one second every 60 run frames while PLAYING is set and STOPPLAYTIME is
                // clear. With a frame wait of 2, that is 120 Unity frames of real time.
                if (((this.checkSysFlag(SYSTEMFLAG.PLAYING) != 0) && (this.checkSysFlag(SYSTEMFLAG.STOPPLAYTIME) == 0)) && ((this.countup % 60) == 0)) {
                    this.l2time.playtime_s = (short)(this.l2time.playtime_s + 1);
                    // 0x3b is 59, 0x3e7 is 999 and 0x7fff is 32767. Below 999 hours, seconds wrap
                    // to 0. At 999 hours they wrap only while minutes are below 59 and otherwise
                    // stay at 59, so the clock stops at 999:59:59.
                    if (this.l2time.playtime_s > 0x3b) {
                        if (this.l2time.playtime_h < 0x3e7) {
                            this.l2time.playtime_s = 0;
                        }
                        else if (this.l2time.playtime_m < 0x3b) {
                            this.l2time.playtime_s = 0;
                        }
                        else {
                            this.l2time.playtime_s = 0x3b;
                        }
                        // The separate playtime counter gains one per minute, stops at 32767 and
                        // is not advanced while MENUOPEN is set. The minutes keep counting
                        // regardless.
                        if ((this.l2time.playtime < 0x7fff) && (this.getSysFlag(SYSTEMFLAG.MENUOPEN) == 0)) {
                            this.l2time.playtime = (short)(this.l2time.playtime + 1);
                        }
                        this.l2time.playtime_m = (short)(this.l2time.playtime_m + 1);
                        // A minute rollover carries into the hours below 999; at 999 hours the
                        // minutes stay at 59. The hour flag is rewritten only on this rollover,
                        // the minute and playtime flags each minute, and the second flag each
                        // second.
                        if (this.l2time.playtime_m > 0x3b) {
                            if (this.l2time.playtime_h < 0x3e7) {
                                this.l2time.playtime_m = 0;
                                this.l2time.playtime_h = (short)(this.l2time.playtime_h + 1);
                            }
                            else {
                                this.l2time.playtime_m = 0x3b;
                            }
                            this.setPlayTimeHFlag();
                        }
                        this.setPlayTimeMFlag();
                        this.setPlayTimeFlag();
                    }
                    this.setPlayTimeSFlag();
                }
                // While MTTTON is set, the return-to-title sequence advances once per run frame.
                if (checkSysFlag(SYSTEMFLAG.MTTTON) != 0) {
                    this.menuToTitleTask();
                }
                this.l2sdk.debugkeys();
            }
        }

        /// <summary>
        /// Counts calls and, once the deadline passes, publishes the count as fps. The next
        /// deadline is shortened by the overshoot so windows stay one second apart (0x989680 ticks
        /// = 1 s). Example: arriving 0.02 s late gives a next window of 0.98 s.
        /// </summary>
        public void getFPS() {
            this.now_fps_count++;
            if (DateTime.Now.Ticks > this.fps_frame) {
                this.fps_frame = DateTime.Now.Ticks + (0x989680L - (DateTime.Now.Ticks - this.fps_frame));
                this.fps = this.now_fps_count;
                this.now_fps_count = 0;
            }
        }

        public bool getSckFlag() {
            return this.sckflag;
        }

        public DebugSystem getDebuger() {
            return this.debuger;
        }

        public Status getPlayerST() {
            return this.playerst;
        }

        public L2DebugSounds getLds() {
            return this.lds;
        }

        public void setSckflag(bool set) {
            this.sckflag = set;
        }

        public ShortCuts Scdata() {
            return this.scdata;
        }

        public L2SystemCore getL2SystemCore() {
            return this.l2core;
        }

        /// <summary>
        /// Sets Unity's target frame rate directly, apart from gamespeed and the setL2FPS skipping.
        /// </summary>
        public void changeFPS(int fps) {
            Application.targetFrameRate = fps;
        }

        /// <summary>
        /// Setting the block twice is harmless. Clearing it also empties every ring buffer, so the
        /// first sample afterwards is compared with 0 and a held direction reads as a fresh press.
        /// </summary>
        public void setKeyBlock(bool flag) {
            if (flag) {
                if (this.checkSysFlag(SYSTEMFLAG.KEYBLOCK) == 0) {
                    this.setSysFlag(SYSTEMFLAG.KEYBLOCK);
                }
            }
            else if (this.checkSysFlag(SYSTEMFLAG.KEYBLOCK) != 0) {
                this.delSysFlag(SYSTEMFLAG.KEYBLOCK);
                this.keyRingFlash();
            }
        }

        public bool isKeyBlock() {
            if (this.checkSysFlag(SYSTEMFLAG.KEYBLOCK) != 0) {
                return true;
            }
            return false;
        }

        public void keyRingFlash() {
            this.keyRingFlashSUB(this.axisRingV);
            this.keyRingFlashSUB(this.axisRingH);
            this.keyRingFlashSUB(this.axisRingZ);
            this.keyRingFlashSUB(this.axRing4);
            this.keyRingFlashSUB(this.axRing5);
            this.keyRingFlashSUB(this.axRing6);
            this.keyRingFlashSUB(this.axRing7);
            this.keyRingFlashSUB(this.axRing8);
            this.keyRingFlashSUB(this.axRing9);
            this.keyRingFlashSUB(this.axRing10);
            this.keyRingFlashSUB(this.axRing11);
            this.keyRingFlashSUB(this.axRing12);
        }

        private void keyRingFlashSUB(float[] axring) {
            for (int i = 0; i < axring.Length; i++) {
                axring[i] = 0f;
            }
        }

        /// <summary>
        /// Does nothing while the debugger's frame wait is on. Each axis is quantised to -1, 0 or 1
        /// with its own dead zone: V within ±0.35, H within ±0.8, and the LRA axis and the ringSub
        /// axes within ±0.5 read as 0. Example: H at 0.7 gives 0, at 0.85 gives 1.
        /// </summary>
        private void setRing() {
            if (!this.debuger.isFrameWait()) {
                float keys = Input.GetAxisRaw("JV");
                if ((((keys > -0.35f) && (keys < 0.35f))))
                {
                    this.axisRingV[this.axisRingIndex] = 0f;
                }
                else if (keys > 0f) {
                    this.axisRingV[this.axisRingIndex] = 1f;
                }
                else {
                    this.axisRingV[this.axisRingIndex] = -1f;
                }
                keys = Input.GetAxisRaw("JH");
                if ((((keys > -0.8f) && (keys < 0.8f))))
                {
                    this.axisRingH[this.axisRingIndex] = 0f;
                }
                else if (keys > 0f) {
                    this.axisRingH[this.axisRingIndex] = 1f;
                }
                else {
                    this.axisRingH[this.axisRingIndex] = -1f;
                }
                keys = Input.GetAxisRaw("LRA");
                if ((((keys > -0.5f) && (keys < 0.5f))))
                {
                    this.axisRingZ[this.axisRingIndex] = 0f;
                }
                else if (keys > 0f) {
                    this.axisRingZ[this.axisRingIndex] = 1f;
                }
                else {
                    this.axisRingZ[this.axisRingIndex] = -1f;
                }
                this.ringSub("AX4", ref this.axRing4);
                this.ringSub("AX5", ref this.axRing5);
                this.ringSub("D-Pad X Axis", ref this.axRing6);
                this.ringSub("D-Pad Y Axis", ref this.axRing7);
                this.ringSub("AX8", ref this.axRing8);
                this.ringSub("AX9", ref this.axRing9);
                this.ringSub("AX10", ref this.axRing10);
                this.ringSub("AX11", ref this.axRing11);
                this.ringSub("AX12", ref this.axRing12);
                // The index advances only after every buffer has its sample, so one index means
                // the same frame on all axes.
                this.axisRingIndex++;
                if (this.axisRingIndex == this.RINGBUFF_MAX) {
                    this.axisRingIndex = 0;
                }
            }
        }

        /// <summary>
        /// Quantises one input axis into the current slot with the ±0.5 dead zone. setRing advances
        /// the index, not this method.
        /// </summary>
        private void ringSub(string name, ref float[] ringbuff) {
            float key = Input.GetAxisRaw(name);
            if ((key > -0.5f) && (key < 0.5f)) {
                ringbuff[this.axisRingIndex] = 0f;
            }
            else if (key > 0f) {
                ringbuff[this.axisRingIndex] = 1f;
            }
            else {
                ringbuff[this.axisRingIndex] = -1f;
            }
        }

        /// <summary>
        /// While DUMMYINPUT is set, returns the input manager's dummy values instead. Otherwise
        /// reads the newest slot (index minus 1, wrapping to 9) for the chosen axis. An AXISTYPE
        /// without a case gives 0.
        /// </summary>
        public float GetAxisBuff(AXISTYPE st, KEYSTATE ks) {
            float result = 0f;
            if (this.checkSysFlag(SYSTEMFLAG.DUMMYINPUT) != 0) {
                return this.l2input.GetDummyAxisBuff(st, ks);
            }
            int now_ring = this.axisRingIndex - 1;
            if (now_ring < 0) {
                now_ring = this.RINGBUFF_MAX - 1;
            }
            switch (st) {
                case AXISTYPE.VERTICAL:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axisRingV, ks);
                    break;

                case AXISTYPE.HORIZONTAL:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axisRingH, ks);
                    break;

                case AXISTYPE.TRIGGER:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axisRingZ, ks);
                    break;

                case AXISTYPE.AX4:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axRing4, ks);
                    break;

                case AXISTYPE.AX5:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axRing5, ks);
                    break;

                case AXISTYPE.AX8:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axRing8, ks);
                    break;

                case AXISTYPE.AX9:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axRing9, ks);
                    break;

                case AXISTYPE.AX10:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axRing10, ks);
                    break;

                case AXISTYPE.AX11:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axRing11, ks);
                    break;

                case AXISTYPE.AX12:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axRing12, ks);
                    break;

                case AXISTYPE.AX6:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axRing6, ks);
                    break;

                case AXISTYPE.AX7:
                    result = this.GetAxisBuff_SUB(now_ring, ref this.axRing7, ks);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Here before is the newest sample and axis the one a frame earlier. NORMAL returns the
        /// newest. DOWN returns the newest only when the earlier one was 0, which is the press
        /// edge. UP returns the earlier value when it was non-zero and the newest is 0, which is
        /// the release edge. Example: earlier 0, newest 1 gives DOWN 1 and UP 0; earlier -1, newest
        /// 0 gives DOWN 0 and UP -1.
        /// </summary>
        private float GetAxisBuff_SUB(int i, ref float[] buffer, KEYSTATE ks) {
            float axis = 0f;
            float before = 0f;
            float result = 0f;
            before = buffer[i];
            i--;
            if (i < 0) {
                i = this.RINGBUFF_MAX - 1;
            }
            axis = buffer[i];
            switch (ks) {
                case KEYSTATE.NORMAL:
                    result = before;
                    break;

                case KEYSTATE.DOWN:
                    if (axis == 0f) {
                        result = before;
                    }
                    break;

                case KEYSTATE.UP:
                    if ((axis != 0f) && (before == 0f)) {
                        result = axis;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// True when the newest and previous samples match on all twelve axes, that is, when no
        /// axis changed this frame.
        /// </summary>
        public bool compareAxsisBuff() {
            int now = this.axisRingIndex - 1;
            if (now < 0) {
                now = this.RINGBUFF_MAX - 1;
            }
            int fg = now - 1;
            if (fg < 0) {
                fg = this.RINGBUFF_MAX - 1;
            }
            if (this.axisRingV[fg] != this.axisRingV[now]) {
                return false;
            }
            if (this.axisRingH[fg] != this.axisRingH[now]) {
                return false;
            }
            if (this.axisRingZ[fg] != this.axisRingZ[now]) {
                return false;
            }
            if (this.axRing4[fg] != this.axRing4[now]) {
                return false;
            }
            if (this.axRing5[fg] != this.axRing5[now]) {
                return false;
            }
            if (this.axRing6[fg] != this.axRing6[now]) {
                return false;
            }
            if (this.axRing7[fg] != this.axRing7[now]) {
                return false;
            }
            if (this.axRing8[fg] != this.axRing8[now]) {
                return false;
            }
            if (this.axRing9[fg] != this.axRing9[now]) {
                return false;
            }
            if (this.axRing10[fg] != this.axRing10[now]) {
                return false;
            }
            if (this.axRing11[fg] != this.axRing11[now]) {
                return false;
            }
            if (this.axRing12[fg] != this.axRing12[now]) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the chosen axis changed between the previous and newest sample. The numbering
        /// differs from AXISTYPE: 1 is H, 2 is V, 3 is the LRA axis and 4 to 12 are the extra
        /// rings. 0 and any other number give false.
        /// </summary>
        public bool compareAxisBuff(int axisNo) {
            int now = this.axisRingIndex - 1;
            if (now < 0) {
                now = this.RINGBUFF_MAX - 1;
            }
            int fg = now - 1;
            if (fg < 0) {
                fg = this.RINGBUFF_MAX - 1;
            }
            switch (axisNo) {
                case 0:
                    break;

                case 1:
                    if (this.axisRingH[now] != this.axisRingH[fg]) {
                        return true;
                    }
                    break;

                case 2:
                    if (this.axisRingV[now] != this.axisRingV[fg]) {
                        return true;
                    }
                    break;

                case 3:
                    if (this.axisRingZ[now] != this.axisRingZ[fg]) {
                        return true;
                    }
                    break;

                case 4:
                    if (this.axRing4[now] != this.axRing4[fg]) {
                        return true;
                    }
                    break;

                case 5:
                    if (this.axRing5[now] != this.axRing5[fg]) {
                        return true;
                    }
                    break;

                case 6:
                    if (this.axRing6[now] != this.axRing6[fg]) {
                        return true;
                    }
                    break;

                case 7:
                    if (this.axRing7[now] != this.axRing7[fg]) {
                        return true;
                    }
                    break;

                case 8:
                    if (this.axRing8[now] != this.axRing8[fg]) {
                        return true;
                    }
                    break;

                case 9:
                    if (this.axRing9[now] != this.axRing9[fg]) {
                        return true;
                    }
                    break;

                case 10:
                    if (this.axRing10[now] != this.axRing10[fg]) {
                        return true;
                    }
                    break;

                case 11:
                    if (this.axRing11[now] != this.axRing11[fg]) {
                        return true;
                    }
                    break;

                case 12:
                    if (this.axRing12[now] != this.axRing12[fg]) {
                        return true;
                    }
                    break;
            }
            return false;
        }

        public bool getL2Keys(L2KEYS lk, KEYSTATE ks) {
            return this.l2input.getL2Keys(lk, ks);
        }

        /// <summary>
        /// Dummy key control belongs to the input manager. GetAxisBuff switches to the dummy values
        /// only while the DUMMYINPUT system flag is set.
        /// </summary>
        public void startDummyKeySystem(bool copy = false) {
            this.l2input.startDummyKeySystem();
        }

        public void copyDummyKeyFromKeys() {
            this.l2input.copyDummyKeyFromKeys();
        }

        public void endDummyKeySystem() {
            this.l2input.endDummyKeySystem();
        }

        public bool isDummyKeySystemLive() {
            return this.l2input.isDummyKeySystemLive();
        }

        public void setDummyKey(uint keys) {
            this.l2input.setDummyKey(keys);
        }

        public void setL2KeysVibration(int vType) {
            this.l2input.SetVibration();
        }

        /// <summary>
        /// Returns false and prints a message when the system task buffer is full. shadow is passed
        /// through to the task system.
        /// </summary>
        public bool setTask(L2TaskSystemBase obj, int lay, bool shadow = true) {
            return this.setTaskMod(this.TaskSys, obj, lay, TASKSYSNAME.SYSTEM, shadow);
        }

        public bool setSceneTask(L2TaskSystemBase obj, int lay, bool shadow = true) {
            return this.setTaskMod(this.SceneTaskSys, obj, lay, TASKSYSNAME.SCENE, shadow);
        }

        public bool setSceneTask(L2TaskSystemBase obj, SCENE_ORDER lay, bool shadow = true) {
            return this.setSceneTask(obj, (int)lay, shadow);
        }

        /// <summary>
        /// A null task system, as before awakeInit step 0, gives false instead of an exception.
        /// </summary>
        private bool setTaskMod(L2TaskSystem losys, L2TaskSystemBase obj, int lay, TASKSYSNAME name, bool shadow) {
            if (losys == null) {
                return false;
            }
            bool flag = losys.setTask(obj, lay, name, shadow);
            if (!flag) {
                print("TaaskBuffer is OverFlow as " + losys);
            }
            return flag;
        }

        public bool setTaskQue(L2TaskSystemBase obj, int lay, bool shadow = true) {
            return this.setTaskQueMod(this.TaskSys, obj, lay, TASKSYSNAME.SYSTEM, shadow);
        }

        public bool setSceneTaskQue(L2TaskSystemBase obj, int lay, bool shadow = true) {
            return this.setTaskQueMod(this.SceneTaskSys, obj, lay, TASKSYSNAME.SCENE, shadow);
        }

        private bool setTaskQueMod(L2TaskSystem losys, L2TaskSystemBase obj, int lay, TASKSYSNAME name, bool shadow) {
            return losys.setTaskQue(obj, lay, name, shadow);
        }

        /// <summary>
        /// Both delete wrappers look up the task system from the object's own recorded name, so
        /// either one removes from the right system. The whole GameObject is then destroyed, along
        /// with its other components.
        /// </summary>
        public int delTask(L2TaskSystemBase obj) {
            return this.delTaskMod(obj);
        }

        public int delSceneTask(L2TaskSystemBase obj) {
            return this.delTaskMod(obj);
        }

        public int delTaskMod(L2TaskSystemBase obj) {
            L2TaskSystem ls = this.getTaskSystem(obj.getTaskSystemName());
            int result = ls.deleteTask(obj);
            UnityEngine.Object.Destroy(obj.gameObject);
            return result;
        }

        /// <summary>
        /// Unknown names yield null.
        /// </summary>
        public L2TaskSystem getTaskSystem(TASKSYSNAME name) {
            L2TaskSystem losystem = null;
            switch (name) {
                case TASKSYSNAME.SYSTEM:
                    losystem = this.TaskSys;
                    break;

                case TASKSYSNAME.SCENE:
                    losystem = this.SceneTaskSys;
                    break;
            }
            return losystem;
        }

        public int setHitData(ref HITDATA data) {
            return this.hitsys.setHitData(ref data);
        }

        public HITBUFFER getHitDatas(uint element) {
            return this.hitsys.getHitDatas(element);
        }

        /// <summary>
        /// The debug hit boxes are drawn before the hit check runs.
        /// </summary>
        public void checkHit() {
            this.debuger.drawHitBoxNow();
            this.hitsys.isHit();
        }

        public void clearBuffer() {
            this.hitsys.clearBuffer();
        }

        public L2Flag.L2FlagSystem getFlagSys() {
            return this.fsys;
        }

        public int getFlagNo(int seet_no, string flag_name) {
            return this.fsys.getFlagNo(seet_no, flag_name);
        }

        public int getSeetNo(string flag_name) {
            return this.fsys.getSeetNo(flag_name);
        }

        /// <summary>
        /// Turns any exception from the flag system into a printed message and false. data keeps
        /// whatever it held unless fsys wrote to it.
        /// </summary>
        public bool getFlag(int seet, string name, ref short data) {
            try {
                return this.fsys.getFlag(seet, name, ref data);
            }
            catch (Exception e) {
                print("フラグデータの取得エラー\r\n要求フラグ名 = " + name + "\r\n要求シート番号 = " + seet);
                print(e.Message);
                return false;
            }
        }

        /// <summary>
        /// The sheet name is converted first, and the resulting number is passed on as is even if
        /// the lookup failed.
        /// </summary>
        public bool getFlag(string sheet, string name, ref short data) {
            int seet = this.SeetNametoNo(sheet);
            try {
                return this.fsys.getFlag(seet, name, ref data);
            }
            catch (Exception e) {
                print("フラグデータの取得エラー\r\n要求フラグ名 = " + name + "\r\n要求シート番号 = " + seet);
                print(e.Message);
                return false;
            }
        }

        public bool getFlag(int seet, int flag, ref short data) {
            try {
                return this.fsys.getFlag(seet, flag, ref data);
            }
            catch (Exception e) {
                print("フラグデータの取得エラー\r\n要求フラグ番号 = " + flag + "\r\n要求シート番号 = " + seet);
                print(e.Message);
                return false;
            }
        }

        public bool compFlag(long ret1, long ret2, L2Flag.COMPARISON comp) {
            return this.fsys.compFlag(ret1, ret2, comp);
        }

        public long calcuFlag(long dis, long src, L2Flag.FLAGCALC fc) {
            return this.fsys.calcuFlag(dis, src, fc);
        }

        public bool setFlagData(int seet_no, int flag_no, short data) {
            try {
                return this.fsys.setFlagData(seet_no, flag_no, data);
            }
            catch (Exception e) {
                print("フラグデータの設定エラー\r\n要求フラグ番号 = " + flag_no + "\r\n要求シート番号 = " + seet_no + "\r\n設定データ値 = " + data);
                print(e.Message);
                return false;
            }
        }

        /// <summary>
        /// An unknown sheet name (a negative number) falls back to 00system. The write then goes
        /// through the (int, string, short) overload, which forwards to fsys without a try block.
        /// </summary>
        public bool setFlagData(string sheet_name, string id_name, short data) {
            int set_no = this.SeetNametoNo(sheet_name);
            if (set_no < 0) {
                set_no = this.SeetNametoNo("00system");
            }
            return this.setFlagData(set_no, id_name, data);
        }

        public int SeetNametoNo(string seetName) {
            return this.fsys.SeetNametoNo(seetName);
        }

        public string SeetNotoName(int no) {
            return this.fsys.SeetNotoName(no);
        }

        public bool setFlagData(int seet_no, string name, short data) {
            return this.fsys.setFlagData(seet_no, name, data);
        }

        public bool reSetFlagData(int seet_no, int flag_no) {
            return this.fsys.reSetFlagData(seet_no, flag_no);
        }

        public bool reSetFlagData(int seet_no, string name) {
            return this.fsys.reSetFlagData(seet_no, name);
        }

        public int getSheetData(int sheetNo, out List<L2Flag.L2FlagBase> dblist) {
            return this.fsys.getSheetData(sheetNo, out dblist);
        }

        public int getSheetData(string sheetName, out List<L2Flag.L2FlagBase> dblist) {
            return this.fsys.getSheetData(sheetName, out dblist);
        }

        public bool valuZeroClear(int sheetNo) {
            return this.fsys.valuZeroClear(sheetNo);
        }

        public bool valuZeroClear(string sheetName) {
            return this.fsys.valuZeroClear(sheetName);
        }

        public bool valuReset(int sheetNo) {
            return this.fsys.valuReset(sheetNo);
        }

        public bool valuReset(string sheetName) {
            return this.fsys.valuReset(sheetName);
        }

        public bool valeResetAll() {
            return this.fsys.valeResetAll();
        }

        public int getSheetColumnNum(string sheetName) {
            return this.fsys.getSheetColumnNum(sheetName);
        }

        /// <summary>
        /// Clears these boss progress flags of sheet 0 and resets the alert message number with
        /// them.
        /// </summary>
        public void resetFieldFlag() {
            this.reSetFlagData(0, "BossStart");
            this.reSetFlagData(0, "BossDead");
            this.reSetFlagData(0, "BossEnd");
            this.reSetAlertMessNo();
        }

        public void resetViewFlag() {
            this.valuReset(1);
        }

        /// <summary>
        /// The top four bits of the enum value (&gt;&gt; 28) pick the word, and the low 28 bits
        /// (0xfffffff) form the mask. The result is the masked bits, non-zero when any are set.
        /// Example: a value 0x20000004 tests bit 2 of word 2. checkSysFlag computes exactly the
        /// same.
        /// </summary>
        public int getSysFlag(SYSTEMFLAG flag) {
            int ret = (int)flag;
            int all = 0xfffffff;
            int mysheet = ret >> 0x1c;
            ret &= all;
            return (this.Systemflagbuffer[mysheet] & ret);
        }

        public int checkSysFlag(SYSTEMFLAG flag) {
            int ret = (int)flag;
            int all = 0xfffffff;
            int mysheet = ret >> 0x1c;
            ret &= all;
            return (this.Systemflagbuffer[mysheet] & ret);
        }

        /// <summary>
        /// ORs the mask into its word.
        /// </summary>
        public void setSysFlag(SYSTEMFLAG flag) {
            int ret = (int)flag;
            int all = 0xfffffff;
            int mysheet = ret >> 0x1c;
            ret &= all;
            this.Systemflagbuffer[mysheet] |= ret;
        }

        /// <summary>
        /// XOR with the 28-bit mask gives every other low bit. ANDing the word with it clears the
        /// flag's bits, and the top four bits that setSysFlag never uses, while keeping the rest.
        /// </summary>
        public void delSysFlag(SYSTEMFLAG flag) {
            int ret = (int)flag;
            int all = 0xfffffff;
            int mysheet = ret >> 0x1c;
            ret &= all;
            ret ^= all;
            this.Systemflagbuffer[mysheet] &= ret & all;
        }

        /// <summary>
        /// Clears every word, then restores SYSTEMINI and SYSTEMSTART.
        /// </summary>
        public void reSetIntSysFlag() {
            for (int i = 0; i < this.Systemflagbuffer.Length; i++) {
                this.Systemflagbuffer[i] = 0;
            }
            this.setSysFlag(SYSTEMFLAG.SYSTEMINI);
            this.setSysFlag(SYSTEMFLAG.SYSTEMSTART);
        }

        /// <summary>
        /// Drops only the reference and LIVEPLAYER; the GameObject is left to the caller.
        /// reInitSystem deletes the player's tasks before calling this.
        /// </summary>
        public void deletePlayer() {
            this.playerobject = null;
            this.delSysFlag(SYSTEMFLAG.LIVEPLAYER);
        }

        /// <summary>
        /// The previous player's deletePlayer runs before it is replaced. PLAYING and the
        /// cloth-change flag are set for the new player.
        /// </summary>
        public void setPLayer(NewPlayer np) {
            if (this.playerobject != null) {
                this.playerobject.deletePlayer();
            }
            this.setSysFlag(SYSTEMFLAG.PLAYING);
            this.playerobject = np;
            this.playerclothchangflag = true;
        }

        public bool isPlayer() {
            if (this.playerobject == null) {
                return false;
            }
            return true;
        }

        public NewPlayer getPlayer() {
            return this.playerobject;
        }

        /// <summary>
        /// Instantiates Object/Player only while LIVEPLAYER is clear, so a second call is ignored
        /// until deletePlayer clears the flag.
        /// </summary>
        public void createPlayer(Vector3 pos) {
            if (this.getSysFlag(SYSTEMFLAG.LIVEPLAYER) == 0) {
                GameObject obj = (GameObject)Resources.Load("Object/Player");
                GameObject inst = UnityEngine.Object.Instantiate<GameObject>(obj, pos, Quaternion.identity);
                if (inst != null) {
                    this.setPLayer(inst.GetComponent<NewPlayer>());
                    this.setSysFlag(SYSTEMFLAG.LIVEPLAYER);
                }
            }
        }

        public void movePlayer(Vector3 pos) {
            if (this.playerobject != null) {
                this.playerobject.changePlayer5Pos(pos);
            }
        }

        public bool playerIsMe(NewPlayer np) {
            if (this.playerobject == null) {
                return false;
            }
            return this.playerobject.Equals(np);
        }

        public float getGameSpeed() {
            return this.gamespeed;
        }

        /// <summary>
        /// Also sets the target frame rate to 60 x speed, truncated: 0.5 gives 30, 1.5 gives 90 and
        /// 0.01 gives 0.
        /// </summary>
        public void setGameSpeed(float speed) {
            this.gamespeed = speed;
            float set = 60f * speed;
            int flog = (int)set;
            Application.targetFrameRate = flog;
        }

        public int getDynamicPlayerHP() {
            return this.playerst.getHP();
        }

        /// <summary>
        /// Reports the Status HP divided by 100 with integer division, so 2550 gives 25 and 99
        /// gives 0. Without a Status it returns 1. getDynamicPlayerHP returns the raw value.
        /// </summary>
        public int getPlayerHP() {
            int i;
            if (this.playerst == null) {
                i = 1;
            }
            else {
                i = this.playerst.getHP() / 100;
            }
            return i;
        }

        public int getPlayerLeve() {
            return this.playerst.getPlayerLevel();
        }

        public void setLoadPlayerLevel(int lv) {
            this.playerst.setPLayerLevel(lv);
        }

        public int getSaveHpData() {
            return this.playerst.getHP();
        }

        public void setLoadHpData(int directhp) {
            this.playerst.initSetHP(directhp);
        }

        public int getSaveExpData() {
            return this.playerst.getExp();
        }

        public void setLoadExpData(int exp) {
            this.playerst.setExp(exp);
            this.playerst.setDirectExp();
        }

        /// <summary>
        /// Returns -1 when no Status exists, otherwise the result of Status.setHP.
        /// </summary>
        public int setPLayerHP(int add) {
            int res = -1;
            if (this.playerst != null) {
                res = this.playerst.setHP(add);
            }
            return res;
        }

        public int getPlayerMaxHP() {
            int res = -1;
            if (this.playerst != null) {
                res = this.playerst.getMaxHP();
            }
            return res;
        }

        /// <summary>
        /// These four methods need a player object; they read and write its two invincibility
        /// fields directly.
        /// </summary>
        public void setPandaModeHP(bool flag) {
            this.playerobject.HP_Muteki = flag;
        }

        public bool getPandaModeHP() {
            return this.playerobject.HP_Muteki;
        }

        public void setPandaModeHit(bool flag) {
            this.playerobject.HIT_Mutei = flag;
        }

        public bool getPandaModeHit() {
            return this.playerobject.HIT_Mutei;
        }

        public void clearSceneTasks() {
            this.SceneTaskSys.tsysInitSub(true);
        }

        /// <summary>
        /// Order: reset all flags, clear the item counts, restart the menus, restore the outfit
        /// flags from the system file, and reset the player status and experience. Last, flag 0x2a
        /// of sheet 0 is set to 1.
        /// </summary>
        public void gameFlagResets() {
            this.fsys.allReset();
            this.playerst.clearItemsNum();
            this.menusys.menuSysReStart();
            this.setSystemDataToClothFlag();
            this.playerst.resetPlayerStatus(this.Init_PLayer_lv, 0, 0x3e7, this.Init_Coin_num, this.Init_Weight_num, 0, MAINWEAPON.LWHIP, 0, SUBWEAPON.NON, 0, USEITEM.NON, 0);
            this.playerst.resetExp();
            this.setFlagData(0, 0x2a, 1);
        }

        /// <summary>
        /// Clears all system words, then marks the status bar, Status and initial values as already
        /// done so createStatusBar will not rebuild them. It resets the speed and the H and V
        /// rings. It then deletes the camera and player tasks, so playerobject must be set.
        /// deletePlayer clears the LIVEPLAYER set just above.
        /// </summary>
        public void reInitSystem(bool callTitle = true) {
            this.fsys.allReset();
            int i = 0;
            while (i < 0x10) {
                this.Systemflagbuffer[i] = 0;
                i++;
            }
            this.setSysFlag(SYSTEMFLAG.LOADSTATUS);
            this.setSysFlag(SYSTEMFLAG.INISTATUS);
            this.setSysFlag(SYSTEMFLAG.SYSTEMINI);
            this.setSysFlag(SYSTEMFLAG.LIVEPLAYER);
            this.gamespeed = 1f;
            this.axisRingIndex = 0;
            i = 0;
            while (i < this.RINGBUFF_MAX) {
                this.axisRingH[i] = 0f;
                this.axisRingV[i] = 0f;
                i++;
            }
            this.setSysFlag(SYSTEMFLAG.SYSTEMSTART);
            this.playerst.resetPlayerStatus(this.Init_PLayer_lv, 0, 0x3e7, this.Init_Coin_num, this.Init_Weight_num, 0, MAINWEAPON.LWHIP, 0, SUBWEAPON.NON, 0, USEITEM.NON, 0);
            BGCharacterTraceCamera cam = this.playerobject.GetComponent<BGCharacterTraceCamera>();
            this.delTask(cam);
            this.delTask(this.playerobject);
            this.deletePlayer();
            this.clearSceneTasks();
            this.reSetAlertMessNo();
            // When callTitle is true, the Title scene is loaded through the core.
            if (callTitle) {
                this.l2core.loadDemoSceane("Title");
            }
        }

        public void putGameOver() {
            Vector3 v3 = new Vector3(0f, 0f, 0f);
            this.callGameOver();
        }

        public void delGameOver() {
        }

        /// <summary>
        /// The first call activates the prefab from startInit step 4, links it to this system and
        /// registers it as a system task on layer 5. Later calls only restart it.
        /// </summary>
        public void callGameOver() {
            if (this.gameovertask == null) {
                this.gameovertaskprefab.SetActive(true);
                this.gameovertask = this.gameovertaskprefab.GetComponent<GameOverTask>();
                this.gameovertask.setL2System(this);
                this.setTask(this.gameovertask, 5, true);
                this.gameovertask.gameOverStart();
            }
            else {
                this.gameovertask.gameOverStart();
            }
        }

        public void sceneCreateOn(int count) {
        }

        /// <summary>
        /// Three guarded stages, each run once and each setting its own flag: build the Status
        /// canvas and find the boss bar parts, create the player Status from the L2Status prefab,
        /// and give it initial values.
        /// </summary>
        public void createStatusBar() {
            if (this.getSysFlag(SYSTEMFLAG.LOADSTATUS) == 0) {
                this.status_bar = (GameObject)Instantiate(Resources.Load("Draderia/Status"), Vector3.zero, Quaternion.identity);
                Vector3 pos = this.status_bar.transform.localPosition;
                pos.x = 0f;
                pos.y = 0f;
                // z = 95 places the canvas, and the name statusCanvas lets other code find it by
                // name.
                pos.z = 95f;
                this.status_bar.transform.localPosition = pos;
                this.status_bar.name = "statusCanvas";
                this.status_bar_bossHP = this.status_bar.transform.Find("statusBoss").gameObject;
                this.bossHP_transform = this.status_bar_bossHP.transform.Find("Maskobject").transform.Find("statusBossBar").GetComponent<RectTransform>();
                this.boss_hp_shader = this.bossHP_transform.GetComponent<SpriteRenderer>().material;
                this.boss_hp_rect_scale.x = 0f;
                this.boss_hp_rect_scale.y = 1f;
                this.boss_hp_rect_scale.z = 1f;
                this.boss_hp_shader_scale.x = 0f;
                this.boss_hp_shader_scale.y = 1f;
                this.boss_hp_now = 0;
                this.boss_hp_max = 0;
                this.draw_bossHP_flag = false;
                // The boss bar starts empty and hidden; setDrawBossHPFlag shows it.
                this.setActiveBossStatus(false);
                this.boss_hp_text = this.status_bar_bossHP.transform.Find("textBossHP").GetComponent<TextMesh>();
                this.boss_dmg_text = this.status_bar_bossHP.transform.Find("textDamage").GetComponent<TextMesh>();
                this.setSysFlag(SYSTEMFLAG.LOADSTATUS);
            }
            if (this.getSysFlag(SYSTEMFLAG.INISTATUS) == 0) {
                GameObject obj = UnityEngine.Object.Instantiate<GameObject>((GameObject)Resources.Load("L2Status"), base.gameObject.transform.position, Quaternion.identity);
                this.playerst = obj.GetComponent<Status>();
                this.setSysFlag(SYSTEMFLAG.INISTATUS);
            }
            if (this.getSysFlag(SYSTEMFLAG.SYSTEMINI) == 0) {
                this.playerst.setPlayerStatus(this.Init_PLayer_lv, 0, 0x3e7, this.Init_Coin_num, this.Init_Weight_num, 0, MAINWEAPON.LWHIP, 0, SUBWEAPON.NON, 0, USEITEM.NON, 0);
                this.setSysFlag(SYSTEMFLAG.SYSTEMINI);
            }
        }

        public void setStatusPos(Vector3 vec3) {
            if (this.status_bar != null) {
                this.status_bar.transform.localPosition = vec3;
            }
        }

        /// <summary>
        /// Before the canvas exists, prints a notice and returns Vector3.zero.
        /// </summary>
        public Vector3 getStatusPos() {
            if (this.status_bar != null) {
                return this.status_bar.transform.localPosition;
            }
            print("ステータスバーはまだ無い");
            return Vector3.zero;
        }

        /// <summary>
        /// The stored flag is reported only while the Pandora Box flag of 02Items is above 0;
        /// otherwise the result is false.
        /// </summary>
        public bool getDrawBossHPFlag() {
            short flag = 0;
            this.getFlag(this.SeetNametoNo("02Items"), "Pandora Box", ref flag);
            if (flag > 0) {
                return this.draw_bossHP_flag;
            }
            return false;
        }

        /// <summary>
        /// true shows the boss bar and starts it from starthp. false only clears the flag and
        /// leaves the bar's active state as it was.
        /// </summary>
        public void setDrawBossHPFlag(bool flag, int starthp) {
            this.draw_bossHP_flag = flag;
            if (flag) {
                this.setActiveBossStatus(true);
                this.initBossHP(starthp);
            }
        }

        public void setBossHP(int npwHP) {
            this.playerst.setBossHP(npwHP);
        }

        public void setActiveBossStatus(bool flag) {
            this.status_bar_bossHP.SetActive(flag);
        }

        public void setBossStatusPos(Vector3 vec3) {
            this.status_bar_bossHP.transform.localPosition = vec3;
        }

        public Vector3 getBossStatusPos() {
            return this.status_bar_bossHP.transform.localPosition;
        }

        public void initBossHP(int npwHP) {
            this.playerst.initBossHP(npwHP);
        }

        /// <summary>
        /// Up to Boss_BaseHP_Length the bar shrinks in proportion; above it the bar is full and the
        /// texture offset selects the overflow colour. With 70 and 30: HP 40 gives a scale of 40/70
        /// = 0.571 and an x offset of 0.429 x 0.011 = 0.0047. HP 100 gives (100-70)/30 = 1, offset
        /// -0.285. HP 250 gives 6, clamped to index 3.
        /// </summary>
        public void setBossNowHP(int hp) {
            Vector2 offset;
            float frash = hp;
            if (hp > this.Boss_BaseHP_Length) {
                float kazu = frash - this.Boss_BaseHP_Length;
                kazu /= this.Boss_ColorHP_Length;
                int hanr = (int)kazu;
                if (hanr >= this.Boss_HPColorbar_y.Length) {
                    hanr = this.Boss_HPColorbar_y.Length - 1;
                }
                offset.x = 0f;
                offset.y = this.Boss_HPColorbar_y[hanr];
                this.boss_hp_shader_scale.x = 1f;
                this.boss_hp_rect_scale.x = 1f;
            }
            else {
                float nagi;
                // Exactly the base length is handled on its own so the ratio is 1 without
                // dividing.
                if (frash == this.Boss_BaseHP_Length) {
                    nagi = 1f;
                }
                else {
                    nagi = frash / this.Boss_BaseHP_Length;
                }
                offset.x = (1f - nagi) * 0.011f;
                offset.y = 0f;
                this.boss_hp_shader_scale.x = nagi;
                this.boss_hp_rect_scale.x = nagi;
            }
            this.boss_hp_shader.mainTextureScale = this.boss_hp_shader_scale;
            this.boss_hp_shader.mainTextureOffset = offset;
            this.bossHP_transform.localScale = this.boss_hp_rect_scale;
            this.debugDrawBossHPText(hp);
        }

        public void debugDrawBossHPText(int hp) {
            this.boss_hp_text.text = string.Empty;
        }

        public void debugDrawBossDmgText(int dmg) {
            this.boss_dmg_text.text = string.Empty;
        }

        public bool[] getMainHave() {
            return this.playerst.getMainHave();
        }

        public bool[] getSubHave() {
            return this.playerst.getSubHave();
        }

        public bool[] getUseHave() {
            return this.playerst.getUseHave();
        }

        public int[] getMainNum() {
            return this.playerst.getMainNum();
        }

        public int[] getSubNum() {
            return this.playerst.getSubNum();
        }

        public int[] getUseNum() {
            return this.playerst.getUseNum();
        }

        /// <summary>
        /// The mask helpers find maskT and maskB under the menu camera on every call, so they need
        /// the menu system.
        /// </summary>
        public void setTopMaskPos(Vector3 vec3) {
            this.getMenuCamera().transform.Find("maskT").GetComponent<Transform>().localPosition = vec3;
        }

        public Vector3 getTopMaskPos() {
            return this.getMenuCamera().transform.Find("maskT").GetComponent<Transform>().localPosition;
        }

        public void setBotMaskPos(Vector3 vec3) {
            this.getMenuCamera().transform.Find("maskB").GetComponent<Transform>().localPosition = vec3;
        }

        public Vector3 getBotMaskPos() {
            return this.getMenuCamera().transform.Find("maskB").GetComponent<Transform>().localPosition;
        }

        public void outOfScreenMasks() {
            this.playerst.outOfScreenMasks();
        }

        /// <summary>
        /// Increments, then masks to 31 bits. IDs therefore run from 1 after startInit's reset up
        /// to 2147483647, and then wrap to 0.
        /// </summary>
        public uint getWeaponID() {
            this.weaponIdSirial += 1;
            this.weaponIdSirial &= int.MaxValue;
            return this.weaponIdSirial;
        }

        /// <summary>
        /// Applies each entry's calculation to its target flag through addFlag.
        /// </summary>
        public void setEffectFlag(L2Flag.L2FlagBoxEnd[] effectflags) {
            for (int i = 0; i < effectflags.Length; i++) {
                this.getFlagSys().addFlag(effectflags[i].seet_no1, effectflags[i].flag_no1, effectflags[i].data, effectflags[i].calcu);
            }
        }

        /// <summary>
        /// Within a group, the BOX entries chain left to right from the first result, each joined
        /// by its own logic. NON stops the chain, and &amp;&amp; and || skip later checks once the
        /// result is fixed. A group's result is combined with the previous group's result using the
        /// group's logoc; the first group combines with an initial true. A group with logoc NON
        /// ends the scan with its own result, uncombined. Empty input, or any group with no boxes,
        /// returns true at once.
        /// </summary>
        public bool checkStartFlag(L2Flag.L2FlagBoxParent[] checkflags) {
            bool res1 = true;
            bool res2 = true;
            try {
                if (checkflags.Length == 0) {
                    return true;
                }
                L2Flag.L2FlagBox flagb;
                for (int i = 0; i < checkflags.Length; i++) {
                    if (checkflags[i].BOX.Length == 0) {
                        return true;
                    }
                    flagb = checkflags[i].BOX[0];
                    res1 = this.fsys.checkFlagBox(flagb);
                    for (int j = 1; j < checkflags[i].BOX.Length; j++) {
                        flagb = checkflags[i].BOX[j];
                        if (flagb.logic == L2Flag.LOGIC.NON) {
                            break;
                        }
                        switch (flagb.logic) {
                            case L2Flag.LOGIC.AND:
                                res1 = res1 && this.fsys.checkFlagBox(flagb);
                                break;

                            case L2Flag.LOGIC.OR:
                                res1 = res1 || this.fsys.checkFlagBox(flagb);
                                break;
                        }
                    }
                    switch (checkflags[i].logoc) {
                        case L2Flag.LOGIC.AND:
                            res1 = res1 && res2;
                            break;

                        case L2Flag.LOGIC.OR:
                            res1 = res1 || res2;
                            break;
                    }
                    if (checkflags[i].logoc == L2Flag.LOGIC.NON) {
                        break;
                    }
                    res2 = res1;
                }
            }
            catch (ArgumentOutOfRangeException e) {
                // An out-of-range error is printed, and the result reached so far is returned.
                print(e.Message);
            }
            return res1;
        }

        public void setPlayerEvent(PLAYEREVENT setevent) {
            this.p_event = setevent;
        }

        public PLAYEREVENT getPlayerEvent() {
            return this.p_event;
        }

        /// <summary>
        /// Bits accumulate until cleared. clearPlaerEvent resets only actionEvent and leaves
        /// actionKeys set.
        /// </summary>
        public void addActionEvent(PLAYERACTION actevent) {
            this.p_event.actionEvent |= (int)actevent;
        }

        public void addActionKey(PLAYERACTIONKEYS actKey) {
            this.p_event.actionKeys |= (int)actKey;
        }

        public bool isActionEvent(PLAYERACTION actevent) {
            if ((this.p_event.actionEvent & ((int)actevent)) != 0) {
                return true;
            }
            return false;
        }

        public bool isActionKey(PLAYERACTIONKEYS actKey) {
            if ((this.p_event.actionKeys & ((int)actKey)) != 0) {
                return true;
            }
            return false;
        }

        public void clearPlaerEvent() {
            this.p_event.actionEvent = 0;
        }

        public bool setPlayerActionOder(PLAYERACTIONODER ao) {
            return this.playerobject.setActionOder(ao);
        }

        /// <summary>
        /// Clears the bits and counts. Stored GameObject references stay in their slots until they
        /// are overwritten.
        /// </summary>
        public void clearObjectMessage() {
            for (int i = 0; i < 0x10; i++) {
                this.objectmessarry[i] = 0;
                for (int j = 0; j < 0x1c; j++) {
                    this.objectmessarrybuffnum[i][j] = 0;
                }
            }
        }

        /// <summary>
        /// Sets the message bit and appends go to that bit's list while the list holds fewer than
        /// 63 objects. Beyond that the bit is still set, but the object is not kept.
        /// </summary>
        public void setObjectMessage(L2Object.OBJECTMESSAGE mess, GameObject go) {
            uint ret = (uint)mess;
            uint mysheet = ret >> 0x1c;
            uint myword = ret & 0xfffffff;
            this.objectmessarry[mysheet] = (uint)(this.objectmessarry[mysheet] | myword);
            if (this.objectmessarrybuffnum[mysheet][L2Math.bitToNum((int)myword)] < 0x3f) {
                this.objectmessarrybuff[mysheet][L2Math.bitToNum((int)myword)][this.objectmessarrybuffnum[mysheet][L2Math.bitToNum((int)myword)]] = go;
                this.objectmessarrybuffnum[mysheet][L2Math.bitToNum((int)myword)]++;
            }
        }

        /// <summary>
        /// C# evaluates ^ before |, so this is the inverted low-28 mask with the top four bits
        /// forced on. ANDing with it clears only this message's bits, and its list count is reset
        /// to 0.
        /// </summary>
        public void reSetObjectMessage(L2Object.OBJECTMESSAGE mess) {
            uint ret = (uint)mess;
            uint mysheet = ret >> 0x1c;
            ret = (ret & 0xfffffff) ^ 0xffffffff | 0xf0000000;
            this.objectmessarry[mysheet] &=  ret;
            this.objectmessarrybuffnum[mysheet][L2Math.bitToNum(((int)mess) & 0xfffffff)] = 0;
        }

        public bool isObjectMessage(L2Object.OBJECTMESSAGE mess) {
            uint ret = (uint)mess;
            uint mysheet = ret >> 0x1c;
            if ((this.objectmessarry[mysheet] & (ret & 0xfffffff)) != 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hands out the internal 64-slot array itself. Only the first entries, as many as the
        /// returned count, belong to the current message.
        /// </summary>
        public int getObjectMessemger(L2Object.OBJECTMESSAGE mess, out GameObject[] go) {
            uint ret = (uint)mess;
            uint mysheet = ret >> 0x1c;
            uint myword = ret & 0xfffffff;
            go = this.objectmessarrybuff[mysheet][L2Math.bitToNum((int)myword)];
            return this.objectmessarrybuffnum[mysheet][L2Math.bitToNum((int)myword)];
        }

        /// <summary>
        /// Reads G_Difficulty from the system sheet on every call. The result is 0 if the flag read
        /// leaves d0 untouched.
        /// </summary>
        public int getGameLevel() {
            short d0 = 0;
            this.getFlag(this.system_sheet, "G_Difficulty", ref d0);
            this.gamelevel = d0;
            return this.gamelevel;
        }

        /// <summary>
        /// Writes the level into the G_Difficulty flag as a short and returns true.
        /// </summary>
        public bool setGameLevel(int level) {
            this.gamelevel = level;
            this.setFlagData(this.system_sheet, "G_Difficulty", (short)((this.gamelevel)));
            return true;
        }

        public void L2Print(string st) {
            print(st);
        }

        /// <summary>
        /// Returns -1 when there is no player object.
        /// </summary>
        public int getMainWeaponDamageValue(MAINWEAPON mp) {
            if (this.playerobject == null) {
                return -1;
            }
            return this.playerobject.getMainWeaponDamageValue(mp);
        }

        public int getSubWeaponDamageValu(SUBWEAPON sp) {
            if (this.playerobject == null) {
                return -1;
            }
            return this.playerobject.getSubWeaponDamageValu(sp);
        }

        public MAINWEAPON getMainWeapon() {
            return this.playerst.getMainWeapon();
        }

        public int getNowMainWeaponNum() {
            return this.playerst.getNowMainWeaponNum();
        }

        public int getMainWeaponNum(MAINWEAPON mp) {
            return this.playerst.getMainWeaponNum(mp);
        }

        public void addMainWeaponNum(MAINWEAPON mp, int add) {
            this.playerst.addMainWeaponNum(mp, add);
        }

        public SUBWEAPON getSubWeapon() {
            return this.playerst.getSubWeapon();
        }

        public SUBWEAPON getSubWeaponBullet() {
            return this.playerst.getSubWeaponBullet();
        }

        public int getNowSubWeaponNum() {
            return this.playerst.getNowSubWeaponNum();
        }

        public int getSubWeaponNum(SUBWEAPON sw) {
            return this.playerst.getSubWeaponNum(sw);
        }

        public void addSubWeaponNum(SUBWEAPON sw, int add) {
            this.playerst.addSubWeaponNum(sw, add);
        }

        public USEITEM getUseItem() {
            return this.playerst.getUseItem();
        }

        public int getNowUseItemNum() {
            return this.playerst.getNowUseItemNum();
        }

        public int getUseItemNum(USEITEM ui) {
            return this.playerst.getUseItemNum(ui);
        }

        public void addUseItemNum(USEITEM ui, int add) {
            this.playerst.addUseItemNum(ui, add);
        }

        public void setMainWeapon(MAINWEAPON mp) {
            this.playerst.setMainWeapon(mp);
        }

        /// <summary>
        /// The change sound (SE 0x39) plays only if the weapon actually changed and a weapon was
        /// equipped before.
        /// </summary>
        public void slideMainWeapon(int slide) {
            MAINWEAPON oldWep = this.getMainWeapon();
            bool snf = true;
            if (oldWep == MAINWEAPON.NON) {
                snf = false;
            }
            this.setMainWeapon(this.playerst.changeMainWeapon(slide));
            if ((oldWep != this.getMainWeapon()) && (snf)) {
                this.getL2SystemCore().seManager.playSE(null, 0x39);
            }
        }

        public void haveMainWeapon(MAINWEAPON mp, bool flag) {
            this.playerst.haveMainWeapon(mp, flag);
        }

        /// <summary>
        /// Maps item names to USEITEM; unknown names give NON. The reverse mapping below has no
        /// case for USE_CRYSTAL_S_B or USE_PEPPER_B, so those two return null there.
        /// </summary>
        public USEITEM exchengeUseItemNameToEnum(string name) {
            USEITEM result;
            switch (name) {
                case "H Scanner":
                    result = USEITEM.USE_SCANA;
                    break;

                case "Battery":
                    result = USEITEM.USE_BATTERY;
                    break;

                case "Beherit":
                    result = USEITEM.USE_BEHERIT;
                    break;

                case "Crystal P":
                    result = USEITEM.USE_CRYSTAL_P;
                    break;

                case "Crystal S":
                    result = USEITEM.USE_CRYSTAL_S;
                    break;
                case "Crystal S-b":
                    result = USEITEM.USE_CRYSTAL_S_B;
                    break;
                case "Djed Pillar":
                    result = USEITEM.USE_DJED;
                    break;

                case "Egg":
                    result = USEITEM.USE_EGG;
                    break;

                case "Gear":
                    result = USEITEM.USE_GEAR;
                    break;

                case "G Pipe":
                    result = USEITEM.USE_G_PIPE;
                    break;

                case "Lamp":
                    result = USEITEM.USE_LAMP;
                    break;

                case "Mjolnir":
                    result = USEITEM.USE_MJOLNIR;
                    break;

                case "Pepper":
                    result = USEITEM.USE_PEPPER;
                    break;

                case "Pepper-b":
                    result = USEITEM.USE_PEPPER_B;
                    break;

                case "P Key":
                    result = USEITEM.USE_P_KEY;
                    break;

                case "Vessel":
                    result = USEITEM.USE_VESSEL;
                    break;

                case "M Talisman":
                    result = USEITEM.USE_TALISMAN;
                    break;

                default:
                    result = USEITEM.NON;
                    break;
            }
            return result;
        }

        public string exchengeUseItemEnumToName(USEITEM ui) {
            string result;
            switch (ui) {
                case USEITEM.USE_SCANA:
                    result = "H Scanner";
                    break;

                case USEITEM.USE_BATTERY:
                    result = "Battery";
                    break;

                case USEITEM.USE_BEHERIT:
                    result = "Beherit";
                    break;

                case USEITEM.USE_CRYSTAL_P:
                    result = "Crystal P";
                    break;

                case USEITEM.USE_CRYSTAL_S:
                    result = "Crystal S";
                    break;

                case USEITEM.USE_DJED:
                    result = "Djed Pillar";
                    break;

                case USEITEM.USE_EGG:
                    result = "Egg";
                    break;

                case USEITEM.USE_GEAR:
                    result = "Gear";
                    break;

                case USEITEM.USE_G_PIPE:
                    result = "G Pipe";
                    break;

                case USEITEM.USE_LAMP:
                    result = "Lamp";
                    break;

                case USEITEM.USE_MJOLNIR:
                    result = "Mjolnir";
                    break;

                case USEITEM.USE_PEPPER:
                    result = "Pepper";
                    break;

                case USEITEM.USE_P_KEY:
                    result = "P Key";
                    break;

                case USEITEM.USE_VESSEL:
                    result = "Vessel";
                    break;

                case USEITEM.USE_TALISMAN:
                    result = "M Talisman";
                    break;

                default:
                    result = null;
                    break;
            }
            return result;
        }

        /// <summary>
        /// "Katana" is the name for MAINWEAPON.SWORD. Unknown names give NON, and unknown values
        /// give null in the reverse mapping.
        /// </summary>
        public MAINWEAPON exchengeMainWeaponNameToEnum(string name) {
            MAINWEAPON result;
            switch (name) {
                case "Whip":
                    result = MAINWEAPON.LWHIP;
                    break;

                case "Whip2":
                    result = MAINWEAPON.MWIHP;
                    break;

                case "Whip3":
                    result = MAINWEAPON.HWHIP;
                    break;

                case "Knife":
                    result = MAINWEAPON.KNIFE;
                    break;

                case "Rapier":
                    result = MAINWEAPON.RAPIER;
                    break;

                case "Axe":
                    result = MAINWEAPON.AXE;
                    break;

                case "Katana":
                    result = MAINWEAPON.SWORD;
                    break;

                default:
                    result = MAINWEAPON.NON;
                    break;
            }
            return result;
        }

        public string exchengeMainWeaponEnumToName(MAINWEAPON mw) {
            string result;
            switch (mw) {
                case MAINWEAPON.LWHIP:
                    result = "Whip";
                    break;

                case MAINWEAPON.MWIHP:
                    result = "Whip2";
                    break;

                case MAINWEAPON.HWHIP:
                    result = "Whip3";
                    break;

                case MAINWEAPON.KNIFE:
                    result = "Knife";
                    break;

                case MAINWEAPON.RAPIER:
                    result = "Rapier";
                    break;

                case MAINWEAPON.AXE:
                    result = "Axe";
                    break;

                case MAINWEAPON.SWORD:
                    result = "Katana";
                    break;

                default:
                    result = null;
                    break;
            }
            return result;
        }

        /// <summary>
        /// "Ankh Jewel" and "A_Jewel" both map to SUB_ANKJEWEL, and the reverse gives "Ankh Jewel".
        /// Names ending in -b are the bullet entries.
        /// </summary>
        public SUBWEAPON exchengeSubWeaponNameToEnum(string name) {
            SUBWEAPON result;
            switch (name) {
                case "Shuriken":
                    result = SUBWEAPON.SUB_SYURIKEN;
                    break;

                case "R-Shuriken":
                    result = SUBWEAPON.SUB_KURUMA;
                    break;

                case "E-Spear":
                    result = SUBWEAPON.SUB_DAICHI;
                    break;

                case "Flare Gun":
                    result = SUBWEAPON.SUB_HATUDAN;
                    break;

                case "Bomb":
                    result = SUBWEAPON.SUB_BOM;
                    break;

                case "Chakram":
                    result = SUBWEAPON.SUB_CHAKURA;
                    break;

                case "Caltrops":
                    result = SUBWEAPON.SUB_MAKIBI;
                    break;

                case "Pistol":
                    result = SUBWEAPON.SUB_GUN;
                    break;

                case "Shield":
                    result = SUBWEAPON.SUB_SHIELD1;
                    break;

                case "Shield2":
                    result = SUBWEAPON.SUB_SHIELD2;
                    break;

                case "Shield3":
                    result = SUBWEAPON.SUB_SHIELD3;
                    break;

                case "Ankh Jewel":
                    result = SUBWEAPON.SUB_ANKJEWEL;
                    break;

                case "A_Jewel":
                    result = SUBWEAPON.SUB_ANKJEWEL;
                    break;

                case "Shuriken-b":
                    result = SUBWEAPON.SUB_SYURIKEN_B;
                    break;

                case "R-Shuriken-b":
                    result = SUBWEAPON.SUB_KURUMA_B;
                    break;

                case "E-Spear-b":
                    result = SUBWEAPON.SUB_DAICHI_B;
                    break;

                case "Flare Gun-b":
                    result = SUBWEAPON.SUB_HATUDAN_B;
                    break;

                case "Bomb-b":
                    result = SUBWEAPON.SUB_BOM_B;
                    break;

                case "Chakram-b":
                    result = SUBWEAPON.SUB_CHAKURA_B;
                    break;

                case "Caltrops-b":
                    result = SUBWEAPON.SUB_MAKIBI_B;
                    break;

                case "Pistol-b":
                    result = SUBWEAPON.SUB_GUN_B;
                    break;

                case "pistolBox":
                    result = SUBWEAPON.SUB_REGUN;
                    break;

                default:
                    result = SUBWEAPON.NON;
                    break;
            }
            return result;
        }

        public string exchengeSubWeaponEnumToName(SUBWEAPON sw) {
            string result;
            switch (sw) {
                case SUBWEAPON.SUB_SYURIKEN:
                    result = "Shuriken";
                    break;

                case SUBWEAPON.SUB_KURUMA:
                    result = "R-Shuriken";
                    break;

                case SUBWEAPON.SUB_DAICHI:
                    result = "E-Spear";
                    break;

                case SUBWEAPON.SUB_HATUDAN:
                    result = "Flare Gun";
                    break;

                case SUBWEAPON.SUB_BOM:
                    result = "Bomb";
                    break;

                case SUBWEAPON.SUB_CHAKURA:
                    result = "Chakram";
                    break;

                case SUBWEAPON.SUB_MAKIBI:
                    result = "Caltrops";
                    break;

                case SUBWEAPON.SUB_GUN:
                    result = "Pistol";
                    break;

                case SUBWEAPON.SUB_SHIELD1:
                    result = "Shield";
                    break;

                case SUBWEAPON.SUB_SHIELD2:
                    result = "Shield2";
                    break;

                case SUBWEAPON.SUB_SHIELD3:
                    result = "Shield3";
                    break;

                case SUBWEAPON.SUB_ANKJEWEL:
                    result = "Ankh Jewel";
                    break;

                case SUBWEAPON.SUB_SYURIKEN_B:
                    result = "Shuriken-b";
                    break;

                case SUBWEAPON.SUB_KURUMA_B:
                    result = "R-Shuriken-b";
                    break;

                case SUBWEAPON.SUB_DAICHI_B:
                    result = "E-Spear-b";
                    break;

                case SUBWEAPON.SUB_HATUDAN_B:
                    result = "Flare Gun-b";
                    break;

                case SUBWEAPON.SUB_BOM_B:
                    result = "Bomb-b";
                    break;

                case SUBWEAPON.SUB_CHAKURA_B:
                    result = "Chakram-b";
                    break;

                case SUBWEAPON.SUB_MAKIBI_B:
                    result = "Caltrops-b";
                    break;

                case SUBWEAPON.SUB_GUN_B:
                    result = "Pistol-b";
                    break;

                case SUBWEAPON.SUB_REGUN:
                    result = "pistolBox";
                    break;

                default:
                    result = null;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same as exchengeSubWeaponNameToEnum without the -b bullet names, which return NON here.
        /// </summary>
        public SUBWEAPON exchengeSubWeaponNameToEnumMini(string name) {
            SUBWEAPON result;
            switch (name) {
                case "Shuriken":
                    result = SUBWEAPON.SUB_SYURIKEN;
                    break;

                case "R-Shuriken":
                    result = SUBWEAPON.SUB_KURUMA;
                    break;

                case "E-Spear":
                    result = SUBWEAPON.SUB_DAICHI;
                    break;

                case "Flare Gun":
                    result = SUBWEAPON.SUB_HATUDAN;
                    break;

                case "Bomb":
                    result = SUBWEAPON.SUB_BOM;
                    break;

                case "Chakram":
                    result = SUBWEAPON.SUB_CHAKURA;
                    break;

                case "Caltrops":
                    result = SUBWEAPON.SUB_MAKIBI;
                    break;

                case "Pistol":
                    result = SUBWEAPON.SUB_GUN;
                    break;

                case "Shield":
                    result = SUBWEAPON.SUB_SHIELD1;
                    break;

                case "Shield2":
                    result = SUBWEAPON.SUB_SHIELD2;
                    break;

                case "Shield3":
                    result = SUBWEAPON.SUB_SHIELD3;
                    break;
                case "Ankh Jewel":
                    result = SUBWEAPON.SUB_ANKJEWEL;
                    break;

                case "A_Jewel":
                    result = SUBWEAPON.SUB_ANKJEWEL;
                    break;

                case "pistolBox":
                    result = SUBWEAPON.SUB_REGUN;
                    break;

                default:
                    result = SUBWEAPON.NON;
                    break;
            }
            return result;
        }

        public bool isMainWeapon(MAINWEAPON mp) {
            return this.playerst.isMainWeapon(mp);
        }

        public void setSubWeapon(SUBWEAPON sp) {
            this.playerst.setSubWeapon(sp);
        }

        public void slideSubWeapon(int slide) {
            SUBWEAPON oldSubwep = this.getSubWeapon();
            this.setSubWeapon(this.playerst.changeSubWeapon(slide));
            if (oldSubwep != this.getSubWeapon()) {
                this.getL2SystemCore().seManager.playSE(null, 0x39);
            }
        }

        /// <summary>
        /// Marks the weapon owned, then adds counts. SUB_REGUN returns before adding anything, and
        /// SUB_ANKJEWEL only refreshes the display. With addnum, the weapon gets +1 and its bullet
        /// entry gets the Init_ amount: shuriken gives +1 SUB_SYURIKEN and +30 SUB_SYURIKEN_B.
        /// Weapons with no bullet entry use themselves with 1, so with addnum they gain 2.
        /// </summary>
        public void haveSubWeapon(SUBWEAPON sw, bool flag, bool addnum=true) {
            this.playerst.haveSubWeapon(sw, flag);
            int val = 1;
            SUBWEAPON sbw = SUBWEAPON.NON;
            switch (sw) {
                case SUBWEAPON.SUB_SYURIKEN:
                    val = this.Init_Syuriken;
                    sbw = SUBWEAPON.SUB_SYURIKEN_B;
                    break;

                case SUBWEAPON.SUB_KURUMA:
                    val = this.Init_Kuruma;
                    sbw = SUBWEAPON.SUB_KURUMA_B;
                    break;

                case SUBWEAPON.SUB_DAICHI:
                    val = this.Init_Daichi;
                    sbw = SUBWEAPON.SUB_DAICHI_B;
                    break;

                case SUBWEAPON.SUB_HATUDAN:
                    val = this.Init_Hatudan;
                    sbw = SUBWEAPON.SUB_HATUDAN_B;
                    break;

                case SUBWEAPON.SUB_MAKIBI:
                    val = this.Init_Makibisi;
                    sbw = SUBWEAPON.SUB_MAKIBI_B;
                    break;

                case SUBWEAPON.SUB_CHAKURA:
                    val = this.Init_Chakura;
                    sbw = SUBWEAPON.SUB_CHAKURA_B;
                    break;

                case SUBWEAPON.SUB_GUN:
                    val = this.Init_Gun;
                    sbw = SUBWEAPON.SUB_GUN_B;
                    break;
                case L2Hit.SUBWEAPON.SUB_BOM:
                    val = this.Init_Bom;
                    sbw = SUBWEAPON.SUB_BOM_B;
                    break;
                case L2Hit.SUBWEAPON.SUB_REGUN: //弾箱の時
                    val = 1;
                    sbw = SUBWEAPON.SUB_REGUN;
                    return;

                case L2Hit.SUBWEAPON.SUB_ANKJEWEL:
                    this.updateSubWeapon();
                    return;

                default:
                    val = 1;
                    sbw = sw;
                    break;
            }
            if (addnum) {
                this.playerst.addSubWeaponNum(sw, 1);
                this.playerst.addSubWeaponNum(sbw, val);
            }
            else {
                // Without addnum, shields get a second +1 and every other weapon adds 0 to its
                // bullet entry.
                this.playerst.addSubWeaponNum(sw, 1);
                switch (sw) {
                    case SUBWEAPON.SUB_SHIELD1:
                    case SUBWEAPON.SUB_SHIELD2:
                    case SUBWEAPON.SUB_SHIELD3:
                        this.playerst.addSubWeaponNum(sw, 1);
                        break;
                    default:
                        this.playerst.addSubWeaponNum(sbw, 0);
                        break;
                }
            }
        }

        public bool isSubWeapon(SUBWEAPON sw) {
            return this.playerst.isSubWeapon(sw);
        }

        public void setUseItem(USEITEM ui) {
            this.playerst.setUseItem(ui);
        }

        /// <summary>
        /// Plays the change sound only when the selection actually changed.
        /// </summary>
        public void slidUseItem(int slide) {
            USEITEM oldSubwep = this.getUseItem();
            this.setUseItem(this.playerst.changeUseItem(slide));
            if (oldSubwep != this.getUseItem()) {
                this.getL2SystemCore().seManager.playSE(null, 0x39);
            }
        }

        public void haveUsesItem(USEITEM ui, bool flag) {
            this.playerst.haveUsesItem(ui, flag);
        }

        public bool isUseItem(USEITEM ui) {
            return this.playerst.isUseItem(ui);
        }

        public int getNowCoin() {
            return this.playerst.l2_coin;
        }

        public int getNowWait() {
            return this.playerst.l2_wait;
        }

        /// <summary>
        /// mojiScriptType values without a database give null.
        /// </summary>
        public GarvoZaBaseClass getMojiScript(mojiScriptType mt) {
            GarvoZaBaseClass res;
            switch (mt) {
                case GarvoZa.mojiScriptType.sekihi:
                    res = this.l2wdb;
                    break;

                case GarvoZa.mojiScriptType.shop:
                    res = this.l2sdb;
                    break;

                case GarvoZa.mojiScriptType.item:
                    res = this.l2idb;
                    break;

                case GarvoZa.mojiScriptType.kataribe:
                    res = this.l2tdb;
                    break;

                case GarvoZa.mojiScriptType.system:
                    res = this.l2tsdb;
                    break;

                case GarvoZa.mojiScriptType.mapname:
                    res = this.l2mdb;
                    break;

                case GarvoZa.mojiScriptType.moblib:
                    res = this.l2mndb;
                    break;

                case GarvoZa.mojiScriptType.xelputter:
                    res = this.l2xpdb;
                    break;

                default:
                    res = null;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Builds the text into the shared builder and returns its contents as a new string.
        /// </summary>
        public string getMojiText(bool color_f, int sheet, int line, int retu, GarvoZaBaseClass l2wbc) {
            this.setMojiText(color_f, sheet, line, retu, l2wbc);
            return this.l2sb.ToString();
        }

        /// <summary>
        /// Resolves the sheet and line by name. Because the language code is a string, the call
        /// goes to the overload below, which finds the language column by name.
        /// </summary>
        public string getMojiText(bool color_f, string sheet, string line, mojiScriptType mst) {
            GarvoZaBaseClass wd = this.getMojiScript(mst);
            return this.getMojiText(color_f, this.mojiSheetNameToNo(sheet, wd), this.mojiIdToNo(sheet, line, wd), this.getNowLangage(), wd);
        }

        public string getMojiText(bool color_f, int sheet, int line, string name, GarvoZaBaseClass l2wbc) {
            this.setMojiText(color_f, sheet, line, this.getMojiNameToNo(sheet, name, l2wbc), l2wbc);
            return this.l2sb.ToString();
        }

        private int getMojiNameToNo(int sheet, string st, GarvoZaBaseClass l2wbc) {
            for (int i = 2; i < l2wbc.cellData[sheet][0].Length; i++) {
                if (l2wbc.cellData[sheet][0][i][1] == st) {
                    return i;
                }
            }
            return 2;
        }

        /// <summary>
        /// A line's script data is the first piece of its column 1.
        /// </summary>
        public string getMojiScriptData(int sheet, int line, GarvoZaBaseClass l2wbc) {
            return l2wbc.cellData[sheet][line][1][0];
        }

        /// <summary>
        /// A cell is an array of pieces read in groups of three. With colour, every piece is kept,
        /// and the first piece of each group passes through exAlphaColor unless the alpha is FF.
        /// Without colour, only the middle piece of each group is kept. Example: pieces a b c d e f
        /// give the plain text b e.
        /// </summary>
        private void setMojiText(bool color_f, int sheet, int line, int retu, GarvoZaBaseClass l2wbc) {
            this.l2sb.Length = 0;
            if ((sheet >= 0) && (line >= 0)) {
                int i;
                if (color_f) {
                    i = 0;
                    while (i < l2wbc.cellData[sheet][line][retu].Length) {
                        if (i % 3 == 0) {
                            if (this.getMojiAlpha() == "FF") {
                                this.l2sb.Append(l2wbc.cellData[sheet][line][retu][i]);
                            }
                            else {
                                this.l2sb.Append(this.msc.exAlphaColor(l2wbc.cellData[sheet][line][retu][i]));
                            }
                        }
                        else {
                            this.l2sb.Append(l2wbc.cellData[sheet][line][retu][i]);
                        }
                        i++;
                    }
                }
                else {
                    i = 0;
                    while (i < l2wbc.cellData[sheet][line][retu].Length) {
                        if (i % 3 == 1) {
                            this.l2sb.Append(l2wbc.cellData[sheet][line][retu][i]);
                        }
                        i++;
                    }
                }
            }
            else {
                // A negative sheet or line writes an error text with the three numbers into the
                // builder instead.
                object[] objArray1 = new object[] { "DATA Err SheetNo=", sheet, " IDNo=", line, " RetuNo=", retu };
                this.l2sb.Append(string.Concat(objArray1));
            }
        }

        public string getNowLangage() {
            return this.gameLangage[this.LangageNo];
        }

        public int getNowLangageNo() {
            return this.LangageNo;
        }

        public int getNumOfLanguages() {
            return this.gameLangage.Length;
        }

        /// <summary>
        /// A code that is not in gameLangage leaves LangageNo unchanged.
        /// </summary>
        public void setNowLangage(string lang_name) {
            for (int i = 0; i < this.gameLangage.Length; i++) {
                if (this.gameLangage[i] == lang_name) {
                    this.LangageNo = i;
                    break;
                }
            }
        }

        public void setNowLangage(int no) {
            this.LangageNo = no;
        }

        public int mojiSheetNameToNo(string sheet_name, GarvoZaBaseClass l2wbc) {
            for (int i = 0; i < l2wbc.seetName.Length; i++) {
                if (l2wbc.seetName[i] == sheet_name) {
                    return i;
                }
            }
            return -1;
        }

        public string mojiNoToSheetName(int sheet_no, GarvoZaBaseClass l2wbc) {
            return l2wbc.seetName[sheet_no];
        }

        public string mojiIdNoToIdName(int sheet_no, int id_no, GarvoZaBaseClass l2wbc) {
            return l2wbc.cellData[sheet_no][id_no][0][0];
        }

        /// <summary>
        /// Compares the first piece of column 0 of each line. Returns -1 for an unknown sheet or
        /// id.
        /// </summary>
        public int mojiIdToNo(string sheet_name, string id_name, GarvoZaBaseClass l2wbc) {
            int seet_no = this.mojiSheetNameToNo(sheet_name, l2wbc);
            if (seet_no == -1) {
                return -1;
            }
            for (int i = 0; i < l2wbc.cellData[seet_no].Length; i++) {
                if (l2wbc.cellData[seet_no][i][0][0] == id_name) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null for an unknown sheet or an out-of-range line.
        /// </summary>
        public string mojiNoToId(string sheet_name, int id_no, GarvoZaBaseClass l2wbc) {
            int seet_no = this.mojiSheetNameToNo(sheet_name, l2wbc);
            if (seet_no == -1) {
                return null;
            }
            if ((id_no < 0) || (id_no >= l2wbc.cellData[seet_no].Length)) {
                return null;
            }
            return l2wbc.cellData[seet_no][id_no][0][0];
        }

        /// <summary>
        /// The callback setters below only hand the delegate to the script interpreter.
        /// </summary>
        public void setDontBunsyou(notBunsyouUemon cb) {
            this.msc.setDontBunsyou(cb);
        }

        public void setDontColorCallBack(dontColorFont cb) {
            this.msc.setDontColorCallBack(cb);
        }

        public void setAnimeFlagCallBack(animeFlagCallBack afcb) {
            this.msc.setAnimeFlagCallBack(afcb);
        }

        public void setMetaCallBack(metaCallBack mcb) {
            this.msc.setMetaCallBack(mcb);
        }

        public void setTakeCallBack(takeCallBack tcb) {
            this.msc.setTakeCallBack(tcb);
        }

        public void setBranch2CallBack(branch2CallBack b2cb) {
            this.msc.setBranch2CallBack(b2cb);
        }

        public void setBranch3CallBack(branch3CallBack b3cb) {
            this.msc.setBranch3CallBack(b3cb);
        }

        public void setNoCharCallBack(noCharCallBack ncb) {
            this.msc.setNoCharCallBack(ncb);
        }

        public void setRandCallBack(randCallBack rcb) {
            this.msc.setRandCallBack(rcb);
        }

        public void setMojiPageCallBack(pageCallBack pc) {
            this.msc.setPageCallBack(pc);
        }

        public void setMojiAnimeCallBack(animeCallBack ac) {
            this.msc.setAnimeCallBack(ac);
        }

        public void setMojiAnimePlayerCallBack(animePlayerCallBack apc) {
            this.msc.setAnimePlayerCallBack(apc);
        }

        public void setMojiItemCallBack(itemCallBack ic) {
            this.msc.setSItemCallBack(ic);
        }

        public void setMojiExitCallBack(exitCallBack ec) {
            this.msc.setExitCallBack(ec);
        }

        public void setOutCallBack(outCallBack oc) {
            this.msc.setOutCallBack(oc);
        }

        public void mojiAnalyze(string testdata, ref int[] pooltest) {
            msc.mojiAnalyze(testdata,ref pooltest);
        }

        public string getNumMoji(string testdata, ref int[] pooltest,ref int num) {
            return msc.getNumMoji(testdata,ref pooltest,ref num);
        }

        /// <summary>
        /// Runs only while MENUOPEN is clear. runScriptLine may rewrite sheet_name and id_name
        /// through its ref arguments; the loop repeats the lookup until it returns false, and the
        /// menu is set up with the last names. Any exception is printed and swallowed.
        /// </summary>
        public void setSekihiMenu(bool color_f, string sheet_name, string id_name, string langage, int raceno, int placeno, Texture BG) {
            sheet_name = sheet_name.Trim();
            id_name = id_name.Trim();
            if (this.getSysFlag(SYSTEMFLAG.MENUOPEN) == 0) {
                try {
                    int sheet_no;
                    int id_no;
                    do {
                        sheet_no = this.mojiSheetNameToNo(sheet_name, this.l2wdb);
                        id_no = this.mojiIdToNo(sheet_name, id_name, this.l2wdb);
                    }
                    while (this.msc.runScriptLine(this.getMojiScriptData(sheet_no, id_no, this.l2wdb), sheet_no, id_no, ref sheet_name, ref id_name));
                    this.menusys.setUpSekihi(color_f, this.mojiSheetNameToNo(sheet_name, this.l2wdb), this.mojiIdToNo(sheet_name, id_name, this.l2wdb), langage, raceno, placeno, BG);
                }
                catch (Exception e) {
                    print("石碑スクリプトエラー");
                    print(e.Message);
                }
            }
        }

        /// <summary>
        /// Starts the opening animation. MENUOPEN is set only when setupCompleteOpenMenu runs.
        /// </summary>
        public void openMenu() {
            this.setMenuAnimeState(L2Menu.OPENMENU.openAnime);
            this.menusys.menuOpen();
        }

        public void setupCompleteOpenMenu() {
            this.setMenuAnimeState(L2Menu.OPENMENU.open);
            this.setSysFlag(SYSTEMFLAG.MENUOPEN);
        }

        /// <summary>
        /// Fills the ten slots allocated in startInit step 1. A MENUOBJECT value without a case is
        /// ignored.
        /// </summary>
        public void setMenuObject(MenuObjBase mob, MENUOBJECT select) {
            switch (select) {
                case MENUOBJECT.item:
                    this.mobbuff[0] = mob;
                    break;

                case MENUOBJECT.app:
                    this.mobbuff[1] = mob;
                    break;

                case MENUOBJECT.text:
                    this.mobbuff[2] = mob;
                    break;

                case MENUOBJECT.snap:
                    this.mobbuff[3] = mob;
                    break;

                case MENUOBJECT.mantra:
                    this.mobbuff[4] = mob;
                    break;

                case MENUOBJECT.music:
                    this.mobbuff[5] = mob;
                    break;

                case MENUOBJECT.book:
                    this.mobbuff[6] = mob;
                    break;

                case MENUOBJECT.report:
                    this.mobbuff[7] = mob;
                    break;

                case MENUOBJECT.skull:
                    this.mobbuff[8] = mob;
                    break;

                case MENUOBJECT.config:
                    this.mobbuff[9] = mob;
                    break;
            }
        }

        /// <summary>
        /// List.Insert shifts later entries, so the numbers depend on registration order, and an
        /// index above Count throws.
        /// </summary>
        public void setMenuObjectNF(MenuObjBase mob, int No) {
            this.mobbuff_nfl.Insert(No, mob);
        }

        public MenuObjBase getMenuObject(MENUOBJECT select) {
            MenuObjBase res;
            switch (select) {
                case MENUOBJECT.item:
                    res = this.mobbuff[0];
                    break;

                case MENUOBJECT.app:
                    res = this.mobbuff[1];
                    break;

                case MENUOBJECT.text:
                    res = this.mobbuff[2];
                    break;

                case MENUOBJECT.snap:
                    res = this.mobbuff[3];
                    break;

                case MENUOBJECT.mantra:
                    res = this.mobbuff[4];
                    break;

                case MENUOBJECT.music:
                    res = this.mobbuff[5];
                    break;

                case MENUOBJECT.book:
                    res = this.mobbuff[6];
                    break;

                case MENUOBJECT.report:
                    res = this.mobbuff[7];
                    break;

                case MENUOBJECT.skull:
                    res = this.mobbuff[8];
                    break;

                case MENUOBJECT.config:
                    res = this.mobbuff[9];
                    break;

                default:
                    res = null;
                    break;
            }
            return res;
        }

        /// <summary>
        /// An unregistered number throws; openMenuNF catches that case.
        /// </summary>
        public MenuObjBase getMenuObjectNF(int No) {
            return this.mobbuff_nfl[No];
        }

        /// <summary>
        /// Builds or removes element 2 of the frameless menu box.
        /// </summary>
        public void xelptterInstant() {
            this.menubox_nf.GetComponent<MenuBase>().oneInstant(2);
        }

        public void xelptterDestroy() {
            this.menubox_nf.GetComponent<MenuBase>().oneDestroy(2);
        }

        /// <summary>
        /// Starts closing. MENUOPEN stays set until setupCompleteCloseMenu, but sliding is
        /// unblocked at once.
        /// </summary>
        public void closeMenu() {
            this.setMenuAnimeState(L2Menu.OPENMENU.closeAnime);
            this.menusys.menuClose();
            this.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
        }

        public void setupCompleteCloseMenu() {
            this.setMenuAnimeState(L2Menu.OPENMENU.close);
            this.delSysFlag(SYSTEMFLAG.MENUOPEN);
        }

        public void setMenuAnimeState(L2Menu.OPENMENU act) {
            this.menu_open_flag = act;
        }

        public void setPauseAnimeState(L2Menu.OPENMENU act) {
            this.pause_open_flag = act;
        }

        /// <summary>
        /// Returns the opened object, or prints and returns null when the number is not registered.
        /// nfmenu_now is recorded only after menuOpenNF succeeds.
        /// </summary>
        public MenuObjBase openMenuNF(int no) {
            MenuObjBase res = null;
            try {
                this.menusys.menuOpenNF(no, true);
                this.nfmenu_now = no;
                res = this.getMenuObjectNF(no);
                this.setMenuAnimeState(L2Menu.OPENMENU.open);
            }
            catch (Exception e) {
                print("フレーム無しオブジェクト呼び出しで未登録番号が使われている可能性があります");
                print(e.Message);
            }
            return res;
        }

        /// <summary>
        /// Ignored unless a frameless menu is open. The save/load flags SLCGINO and MSLIDEBLOCK are
        /// cleared together. Then the item dialog callback and the close callback each run once and
        /// are dropped.
        /// </summary>
        public void closeMenuNF() {
            if (this.nfmenu_now > -1) {
                this.menusys.menuCloseNF(this.nfmenu_now);
                if (this.checkSysFlag(SYSTEMFLAG.SLCGINO) != 0) {
                    this.delSysFlag(SYSTEMFLAG.SLCGINO);
                    this.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                }
                this.setMenuAnimeState(L2Menu.OPENMENU.close);
                this.nfmenu_now = -1;
                if (this.idcb != null) {
                    this.idcb();
                    this.idcb = null;
                }
                if (this.cmcb != null) {
                    this.cmcb(this.cmcb_word);
                    this.cmcb = null;
                }
            }
        }

        /// <summary>
        /// Lets the close callback fire before the menu closes. Because it is cleared here,
        /// closeMenuNF will not run it again.
        /// </summary>
        public void preCloseMenuNF() {
            if (this.cmcb != null) {
                this.cmcb(this.cmcb_word);
                this.cmcb = null;
            }
        }

        /// <summary>
        /// The callback runs and is cleared first, so closeMenuNF does not run it a second time.
        /// </summary>
        public void closeItemDialog() {
            if (this.idcb != null) {
                this.idcb();
                this.idcb = null;
            }
            this.delSysFlag(SYSTEMFLAG.ITEMDIALOG);
            this.closeMenuNF();
            this.delSysFlag(SYSTEMFLAG.GETORB);
        }

        public void bunsyouemonOpen(BUNSYOUTYPE type) {
            this.menusys.bunsyouemonOpen(type);
        }

        public void bunsyouemonClose() {
            this.menusys.bunsyouemonClose();
        }

        public void runLoad() {
            this.l2sal.runLoad();
        }

        public bool isLoadBuffinData() {
            return this.l2sal.isLoadBuffinData();
        }

        public void closeLoadCanvas() {
            this.runLoad();
        }

        /// <summary>
        /// Stores the close callback and passes position and data on to the save object. It then
        /// marks both menu states closed, blocks sliding, tells frameless menu 0 which SAVELOAD
        /// mode to show, and opens it.
        /// </summary>
        public void openSaveAndLoadCanvas(L2Menu.SAVELOAD sl, closeMenuCB cb = null, string word = "", float x = 0f, float y = 0f, int data = 0) {
            this.cmcb = cb;
            this.cmcb_word = word;
            this.l2sal.setSaveBeforSet(x, y, data);
            this.setMenuAnimeState(L2Menu.OPENMENU.close);
            this.setPauseAnimeState(L2Menu.OPENMENU.close);
            this.setSysFlag(SYSTEMFLAG.SLCGINO);
            this.setSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
            this.getMenuObjectNF(0).setMess((int)sl);
            this.openMenuNF(0);
        }

        /// <summary>
        /// false opens with pauseOpen3 and leaves pause_open_flag as it is; true starts the
        /// animated open.
        /// </summary>
        public void openPause(bool flag = false) {
            if (!flag) {
                this.menusys.pauseOpen3();
            }
            else {
                this.pause_open_flag = L2Menu.OPENMENU.openAnime;
                this.menusys.pauseOpen();
            }
        }

        /// <summary>
        /// Called when the pause open animation finishes; only then is MENUOPEN set.
        /// </summary>
        public void setupCompleteOpenPause() {
            this.pause_open_flag = L2Menu.OPENMENU.open;
            this.setSysFlag(SYSTEMFLAG.MENUOPEN);
        }

        /// <summary>
        /// Starts the animated close and lifts the slide and cancel blocks. MENUOPEN is cleared
        /// later, by setupCompleteClosePause.
        /// </summary>
        public void closePause() {
            this.pause_open_flag = L2Menu.OPENMENU.closeAnime;
            this.menusys.pauseClose();
            this.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
            this.delSysFlag(SYSTEMFLAG.MSDNTCANCEL);
        }

        public void closePause2() {
            this.menusys.pauseClose3();
        }

        public void setupCompleteClosePause() {
            this.pause_open_flag = L2Menu.OPENMENU.close;
            this.delSysFlag(SYSTEMFLAG.MENUOPEN);
        }

        public L2Menu.OPENMENU isOpenMenu() {
            return this.menu_open_flag;
        }

        public L2Menu.OPENMENU isOpenPause() {
            return this.pause_open_flag;
        }

        /// <summary>
        /// Creates the menu system once; repeat calls only reset the flag and the two states.
        /// </summary>
        private void initMenuSystem() {
            this.delSysFlag(SYSTEMFLAG.MENUOPEN);
            if (this.menusys == null) {
                this.menusys = new MenuSystem(this);
            }
            this.setMenuAnimeState(L2Menu.OPENMENU.close);
            this.setPauseAnimeState(L2Menu.OPENMENU.close);
        }

        /// <summary>
        /// Returns null until the menu system exists.
        /// </summary>
        public Camera getMenuCamera() {
            if (this.menusys != null) {
                return this.menusys.getMenuCamera();
            }
            return null;
        }

        public void setMenuCameraActive(bool flag) {
            this.menusys.setMenuCameraActive(flag);
        }

        public bool isMenuDrawCallBack() {
            return this.menusys.isMenuDrawCallBack();
        }

        public string getEquipMainWeaponName() {
            return this.menusys.getEquipMainWeapon();
        }

        public string getEquipSubWeaponName() {
            return this.menusys.getEquipSubWeapon();
        }

        public string getEquipUseItemName() {
            return this.menusys.getEquipUseItem();
        }

        public bool runScriptLine(string data, int sheet_no, int line_no, ref string nx_sheet_name, ref string nx_id_name) {
            return this.msc.runScriptLine(data, sheet_no, line_no, ref nx_sheet_name, ref nx_id_name);
        }

        public bool runScriptLineBunsyou(string data, int sheet_no, int line_no, ref string nx_sheet_name, ref string nx_id_name) {
            return this.msc.runScriptLineBunsyou(data, sheet_no, line_no, ref nx_sheet_name, ref nx_id_name);
        }

        public bool runScriptLineFirst(string data, int sheet_no, int line_no, ref string nx_sheet_name, ref string nx_id_name) {
            return this.msc.runScriptLineFirst(data, sheet_no, line_no, ref nx_sheet_name, ref nx_id_name);
        }

        public bool runScriptLineXelptter(string data, int sheet_no, int line_no, ref string nx_sheet_name, ref string nx_id_name) {
            return this.msc.runScriptLineXelptter(data, sheet_no, line_no, ref nx_sheet_name, ref nx_id_name);
        }

        /// <summary>
        /// Turns the menu camera off, destroys the stone object and clears MENUOPEN at once, with
        /// no close animation.
        /// </summary>
        public void killSekihiMenu() {
            this.menusys.setMenuCameraActive(false);
            Destroy(this.ShekihiObject);
            this.ShekihiObject = null;
            this.delSysFlag(SYSTEMFLAG.MENUOPEN);
        }

        public string getMojiAlpha() {
            return this.msc.getmojiAlpha();
        }

        /// <summary>
        /// Returns 0, 1 or 2. A ray along +Z of up to 100 units looks for the environment; no hit,
        /// or a hit without EnvironmentSetter, gives 0. Otherwise a second cast from upperDist
        /// below the hit point, and 0.5 lower on z, looks for the surface. The result is 2 if the
        /// surface is more than upperDist above pos, or if nothing is hit (the surface is then
        /// placed 100 above the start); otherwise 1. Example: pos.y 10 and upperDist 2 with a
        /// surface at 13 give 2; at 11 they give 1.
        /// </summary>
        public uint isWater(ref Vector3 pos, float upperDist, out Vector3 surfacePos, out EnvironmentSetter envset) {
            uint ret = 0;
            RaycastHit hit;
            if (L2Math.MyRayCast(ref pos, ref this.WATERCHECK, out hit, 100f, true)) {
                envset = hit.transform.gameObject.GetComponent<EnvironmentSetter>();
                // surfacePos must be assigned on every path because it is an out parameter.
                if (envset == null) {
                    surfacePos.x = 0f;
                    surfacePos.y = 0f;
                    surfacePos.z = 0f;
                }
                else {
                    Vector3 up = new Vector3();
                    up.x = hit.point.x;
                    up.y = hit.point.y - upperDist;
                    up.z = hit.point.z - 0.5f;
                    ret++;
                    if (L2Math.MyRayCast(ref up, 0, out hit, 100f, true)) {
                        surfacePos.x = hit.point.x;
                        surfacePos.y = hit.point.y;
                        surfacePos.z = pos.z;
                        if (surfacePos.y - pos.y > upperDist) {
                            ret++;
                        }
                    }
                    else {
                        surfacePos.x = up.x;
                        surfacePos.y = up.y + 100f;
                        surfacePos.z = pos.z;
                        ret++;
                    }
                }
            }
            else {
                envset = null;
                surfacePos.x = 0f;
                surfacePos.y = 0f;
                surfacePos.z = 0f;
            }
            return ret;
        }

        /// <summary>
        /// Uses memory slot 15. After a successful save, checkTimeDataFlag makes the continue
        /// snapshot active with the current hours.
        /// </summary>
        public bool memSave(float x = 0, float y = 0, int data = 0) {
            this.l2sal.setSaveBeforSet(x, y, data);
            bool res = this.l2sal.memSave(15);
            if (res){
                this.checkTimeDataFlag();
            }
            return res;
        }

        /// <summary>
        /// Marks the backup empty and sets ps.playtime_h to the live hours. Live hours are never
        /// -1, so saveContinuePlayTimes will refresh ps.
        /// </summary>
        public void checkTimeDataFlag() {
            this.ps_buckup.playtime_h = -1;
            this.ps.playtime_h = this.getPlayTImes().playtime_h;
        }

        /// <summary>
        /// Reads back memory slot 15, the slot memSave writes.
        /// </summary>
        public bool memLoad() {
            return this.l2sal.memLoad(15);
        }

        public bool isMemSave() {
            return this.l2sal.isMemSaveData();
        }

        public bool isFileSaveData() {
            return this.l2sal.isFileSaveData();
        }

        /// <summary>
        /// Passes through the save object's result and error code.
        /// </summary>
        public bool fileSave(int no, out L2IOERR err) {
            if (!this.l2sal.save(no, out err)) {
                return false;
            }
            return true;
        }

        public bool fileLoad(int no, out L2IOERR err) {
            if (!this.l2sal.load(no, out err)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the numbered names 1 to 9 match; the plain "Ankh Jewel" gives false.
        /// </summary>
        public bool isAnkJewel(string name) {
            bool res = false;
            switch (name) {
                case "Ankh Jewel1":
                case "Ankh Jewel2":
                case "Ankh Jewel3":
                case "Ankh Jewel4":
                case "Ankh Jewel5":
                case "Ankh Jewel6":
                case "Ankh Jewel7":
                case "Ankh Jewel8":
                case "Ankh Jewel9":
                    res = true;
                    break;
            }
            return res;
        }

        public bool isMap(string name) {
            bool res = false;
            switch (name) {
                case "Map1":
                case "Map2":
                case "Map3":
                case "Map4":
                case "Map5":
                case "Map6":
                case "Map7":
                case "Map8":
                case "Map9":
                case "Map10":
                case "Map11":
                case "Map12":
                case "Map13":
                case "Map14":
                case "Map15":
                case "Map16":
                case "Map17":
                case "Map18":
                case "Map19":
                case "Map20":
                    res = true;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Gives num of an item by name, or sets its amount when direct is true, keeping the
        /// 02Items flags and the Status counts in step. loadcall marks a call made while restoring
        /// a save, and sub_add is passed on to haveSubWeapon. Nothing happens if 02Items is missing
        /// or num ends up 0.
        /// </summary>
        public void setItem(string item_name, int num, bool direct = false, bool loadcall = false,bool sub_add=true) {
            int sset_no = this.SeetNametoNo("02Items");
            int ssys = this.SeetNametoNo("00system");
            if (sset_no >= 0) {
                // For Whip, num is the whip level. 1 removes Whip2 and Whip3. 2 becomes Whip2 with
                // num 1 and removes Whip3. 3 becomes Whip3 with num 1.
                if (item_name == "Whip") {
                    if (num == 1) {
                        this.playerst.setMainWeaponNum(MAINWEAPON.MWIHP, 0);
                        this.haveMainWeapon(MAINWEAPON.MWIHP, false);
                        this.playerst.setMainWeaponNum(MAINWEAPON.HWHIP, 0);
                        this.haveMainWeapon(MAINWEAPON.HWHIP, false);
                    }
                    else if (num == 2) {
                        item_name = "Whip2";
                        num = 1;
                        this.playerst.setMainWeaponNum(MAINWEAPON.HWHIP, 0);
                        this.haveMainWeapon(MAINWEAPON.HWHIP, false);
                    }
                    else if (num == 3) {
                        item_name = "Whip3";
                        num = 1;
                    }
                }
                if (num != 0) {
                    if (item_name == "Weight") {
                        if (direct) {
                            this.playerst.setWait(num);
                        }
                        else {
                            this.playerst.addWait(num);
                        }
                    }
                    else {
                        // Gold Bangle raises the coin cap to 2000 and reapplies the current coins,
                        // then carries on as a normal item.
                        if (item_name == "Gold Bangle") {
                            this.playerst.setMaxCoin(2000);
                            this.playerst.setCoin(this.playerst.getCoin());
                        }
                        if (item_name == "Gold") {
                            if (direct) {
                                this.playerst.setCoin(num);
                            }
                            else {
                                this.playerst.addCoin(num);
                            }
                        }
                        else {
                            bool setflag = true;
                            // Soul adds experience. Sacred Orb sets the level to num when direct,
                            // and otherwise raises it by exactly one whatever num is.
                            if (item_name == "Soul") {
                                if (direct) {
                                    this.playerst.setExp(num);
                                }
                                else {
                                    this.playerst.addExp(num);
                                }
                            }
                            else if (item_name == "Sacred Orb") {
                                if (direct) {
                                    this.playerst.setPLayerLevel(num);
                                }
                                else {
                                    this.playerst.setPLayerLevel(this.playerst.getPlayerLevel() + 1);
                                }
                            }
                            else if (this.isAnkJewel(item_name)) {
                                this.setFlagData(this.item_sheet, item_name, (short)num);
                                short old = 0;
                                if (!direct) {
                                    this.getFlag(ssys, "A_Jewel", ref old);
                                    num += old;
                                }
                                this.setFlagData(ssys, "A_Jewel", (short)num);
                                item_name = "A_Jewel";
                                setflag = false;
                            }
                            else if (item_name == "Ankh Jewel") {
                                short old = 0;
                                if (!direct) {
                                    this.getFlag(ssys, "A_Jewel", ref old);
                                    num += old;
                                }
                                this.setFlagData(ssys, "A_Jewel", (short)num);
                                setflag = false;
                            }
                            else if (item_name == "A_Jewel") {
                                short old = 0;
                                if (!direct) {
                                    this.getFlag(ssys, "A_Jewel", ref old);
                                    num += old;
                                }
                                this.setFlagData(ssys, "A_Jewel", (short)num);
                                setflag = false;
                            }
                            else if (item_name == "pistolBox") {
                                setflag = false;
                            }
                            else if (item_name == "Pepper") {
                                // A normal Pepper pickup also sets the system Pepper-b counter to
                                // 10.
                                if (!direct) {
                                    this.setFlagData(ssys, "Pepper-b", 10);
                                }
                            }
                            else if (L2SystemCore.getItemData(item_name).isEquipableItem()) {
                                if (!L2SystemCore.getItemData(item_name).isSoftWare()) {
                                    if (L2SystemCore.getItemData(item_name).isForceEquipItem()) {
                                        if (!direct) {
                                            this.equipItem(item_name, true);
                                        }
                                        if (this.getPlayer() != null) {
                                            this.getPlayer().checkEquipItem();
                                        }
                                    }
                                }
                                else if ((item_name == "Xelputter") && (!loadcall)) {
                                    for (int k = 0; k < 1; k++) {
                                        int[] test = this.getSoftLiveData(k);
                                        for (int j = 0; j < test.Length; j++) {
                                            if (test[j] == -1) {
                                                test[j] = 0;
                                                this.setSoftLive(k, ItemDatabaseSystem.ItemNames.Xelputter, true);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // A direct call writes num; a normal pickup adds num to getItemNum.
                            // Shield2 and Shield3 both go to the Shield flag, as level 2 or 3.
                            if (setflag) {
                                if (direct) {
                                    if (item_name == "Shield2") {
                                        this.setFlagData(sset_no, "Shield", 2);
                                    }
                                    else if (item_name == "Shield3") {
                                        this.setFlagData(sset_no, "Shield", 3);
                                    }
                                    else {
                                        this.setFlagData(sset_no, item_name, (short)num);
                                    }
                                }
                                else if (item_name == "Shield2") {
                                    this.setFlagData(sset_no, "Shield", 2);
                                }
                                else if (item_name == "Shield3") {
                                    this.setFlagData(sset_no, "Shield", 3);
                                }
                                else {
                                    this.setFlagData(sset_no, item_name, (short)(this.getItemNum(item_name) + num));
                                }
                            }
                            // Main weapons are marked owned, and the Whip flag stores the level:
                            // num for Whip, 2 or 3 for the others. Direct sets the weapon count to
                            // num; a normal pickup adds 1.
                            MAINWEAPON mp = this.exchengeMainWeaponNameToEnum(item_name);
                            if (mp != MAINWEAPON.NON) {
                                this.haveMainWeapon(mp, true);
                                if (direct) {
                                    if (mp == MAINWEAPON.LWHIP) {
                                        this.setFlagData(sset_no, "Whip", (short)num);
                                        this.playerst.setMainWeaponNum(mp, num);
                                    }
                                    else if (mp == MAINWEAPON.MWIHP) {
                                        this.setFlagData(sset_no, "Whip", 2);
                                        this.playerst.setMainWeaponNum(mp, num);
                                    }
                                    else if (mp == MAINWEAPON.HWHIP) {
                                        this.setFlagData(sset_no, "Whip", 3);
                                        this.playerst.setMainWeaponNum(mp, num);
                                    }
                                }
                                else {
                                    if (mp == MAINWEAPON.LWHIP) {
                                        this.setFlagData(sset_no, "Whip", (short)num);
                                    }
                                    else if (mp == MAINWEAPON.MWIHP) {
                                        this.setFlagData(sset_no, "Whip", 2);
                                    }
                                    else if (mp == MAINWEAPON.HWHIP) {
                                        this.setFlagData(sset_no, "Whip", 3);
                                    }
                                    this.addMainWeaponNum(mp, 1);
                                }
                            }
                            else {
                                SUBWEAPON sp = this.exchengeSubWeaponNameToEnum(item_name);
                                if (sp != SUBWEAPON.NON) {
                                    // Enum values above 13, other than SUB_REGUN, are counted
                                    // stocks: direct sets the count, otherwise num is added.
                                    if (((int)sp > 13) && (sp != SUBWEAPON.SUB_REGUN)) {
                                        if (direct) {
                                            this.playerst.setSubWeaponNum(sp, num, false);
                                        }
                                        else {
                                            this.addSubWeaponNum(sp, num);
                                        }
                                    }
                                    else if (loadcall) {
                                        if (sp == SUBWEAPON.SUB_SHIELD1) {
                                            if (num == 2) {
                                                sp = SUBWEAPON.SUB_SHIELD2;
                                            }
                                            else if (num == 3) {
                                                sp = SUBWEAPON.SUB_SHIELD3;
                                            }
                                        }
                                        this.haveSubWeapon(sp, true, false);
                                    }
                                    else {
                                        // haveSubWeapon adds nothing for SUB_REGUN, so num is
                                        // added here instead.
                                        this.haveSubWeapon(sp, true,sub_add);
                                        if (sp == SUBWEAPON.SUB_REGUN) {
                                            this.playerst.addSubWeaponNum(sp, num);
                                        }
                                    }
                                }
                                else {
                                    // Use items are marked owned. Direct sets the count to num,
                                    // while a normal pickup adds 1 whatever num is. The Pepper-b
                                    // and Crystal S-b counts are mirrored into the 00system flags
                                    // of the same names.
                                    USEITEM ui = this.exchengeUseItemNameToEnum(item_name);
                                    if (ui != USEITEM.NON) {
                                        this.haveUsesItem(ui, true);
                                        if (direct) {
                                            this.playerst.setUseItemNum(ui, num);
                                            if (ui == USEITEM.USE_PEPPER_B) {
                                                this.setFlagData(ssys, "Pepper-b", (short)num);
                                            }
                                            else if (ui == USEITEM.USE_CRYSTAL_S_B) {
                                                this.setFlagData(ssys, "Crystal S-b", (short)num);
                                            }
                                        }
                                        else {
                                            this.addUseItemNum(ui, 1);
                                            if (ui == USEITEM.USE_PEPPER_B) {
                                                this.setFlagData(ssys, "Pepper-b", (short)this.playerst.getUseItemNum(ui));
                                            }
                                            else if (ui == USEITEM.USE_CRYSTAL_S_B) {
                                                this.setFlagData(ssys, "Crystal S-b", (short)this.playerst.getUseItemNum(ui));
                                            } 
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same equip handling as the equipable branch of setItem, except that force-equip items
        /// are equipped without checking direct.
        /// </summary>
        private void setItemEquip_sub(string item_name, bool loadcall) {
            if (L2SystemCore.getItemData(item_name).isEquipableItem()) {
                if (!L2SystemCore.getItemData(item_name).isSoftWare()) {
                    if (L2SystemCore.getItemData(item_name).isForceEquipItem()) {
                        this.equipItem(item_name, true);
                        if (this.getPlayer() != null) {
                            this.getPlayer().checkEquipItem();
                        }
                    }
                }
                else if ((item_name == "Xelputter") && (!loadcall)) {
                    for (int k = 0; k < 1; k++) {
                        int[] test = this.getSoftLiveData(k);
                        for (int j = 0; j < test.Length; j++) {
                            if (test[j] == -1) {
                                test[j] = 0;
                                this.setSoftLive(k, ItemDatabaseSystem.ItemNames.Xelputter, true);
                                break;
                            }
                        }
                    }
                }

            }
        }

        public int getMaxCoin() {
            return this.playerst.getMaxCoint();
        }

        public void setMaxCoin(int mc) {
            this.playerst.setMaxCoin(mc);
        }

        /// <summary>
        /// Removes num of an item and returns false when it cannot. Counts are left unchanged on
        /// false, except in the jewel case.
        /// </summary>
        public bool decItem(string item_name, int num) {
            int ssys = this.SeetNametoNo("02Items");
            if (ssys >= 0) {
                int test;
                // Weight updates both the Status and the 02Items flag, while Gold updates only the
                // Status. Either one going below 0 returns false.
                if (item_name == "Weight") {
                    test = this.playerst.getWait();
                    test -= num;
                    if (test < 0) {
                        return false;
                    }
                    this.playerst.setWait(test);
                    this.setFlagData(ssys, item_name, (short)test);
                    return true;
                }
                if (item_name == "Gold") {
                    test = this.playerst.getCoin();
                    test -= num;
                    if (test < 0) {
                        return false;
                    }
                    this.playerst.setCoin(test);
                    return true;
                }
                // A jewel count falling below 1 is set to 0, the sub-weapon is dropped and false
                // is returned, so removing the last jewel reports false. Example: 2 minus 2 gives
                // 0 and false; 3 minus 1 gives 2 and true.
                if (item_name == "Ankh Jewel" || item_name == "A_Jewel") {
                    short old = 0;
                    this.getFlag("00system", "A_Jewel", ref old);
                    old -= (short)num;
                    if (old < 1) {
                        this.setFlagData("00system", "A_Jewel", 0);
                        this.haveSubWeapon(SUBWEAPON.SUB_ANKJEWEL, false);
                        this.playerst.setSubWeaponNum(SUBWEAPON.SUB_ANKJEWEL, 0, false);
                        return false;
                    }
                    this.setFlagData("00system", "A_Jewel", old);
                    this.playerst.setSubWeaponNum(SUBWEAPON.SUB_ANKJEWEL, old, false);
                    return true;
                }
                // Main weapons cannot be removed here, so the result is false.
                MAINWEAPON mp = this.exchengeMainWeaponNameToEnum(item_name);
                if (mp != MAINWEAPON.NON) {
                    return false;
                }
                SUBWEAPON sp = this.exchengeSubWeaponNameToEnum(item_name);
                if (sp != SUBWEAPON.NON) {
                    // Removing Shield marks SUB_SHIELD1 not owned. It stores in the Sheild flag
                    // the highest other shield level still owned, with num naming the level being
                    // taken away, then continues with the checks below.
                    if (sp == SUBWEAPON.SUB_SHIELD1) {
                        this.playerst.haveSubWeapon(sp, false);
                        if (num == 1) {
                            if (this.playerst.isSubWeapon(SUBWEAPON.SUB_SHIELD3)) {
                                this.setFlagData(this.SeetNametoNo("02Items"), "Sheild", 3);
                            }
                            else if (this.playerst.isSubWeapon(SUBWEAPON.SUB_SHIELD2)) {
                                this.setFlagData(this.SeetNametoNo("02Items"), "Sheild", 2);
                            }
                            else {
                                this.setFlagData(this.SeetNametoNo("02Items"), "Sheild", 0);
                            }
                        }else if (num == 2){
                            this.playerst.haveSubWeapon(sp, false);
                            if (this.playerst.isSubWeapon(SUBWEAPON.SUB_SHIELD3)) {
                                this.setFlagData(this.SeetNametoNo("02Items"), "Sheild", 3);
                            }
                            else if (this.playerst.isSubWeapon(SUBWEAPON.SUB_SHIELD1)) {
                                this.setFlagData(this.SeetNametoNo("02Items"), "Sheild", 1);
                            }
                            else {
                                this.setFlagData(this.SeetNametoNo("02Items"), "Sheild", 0);
                            }
                        }
                        else if (num == 3) {
                            this.playerst.haveSubWeapon(sp, false);
                            if (this.playerst.isSubWeapon(SUBWEAPON.SUB_SHIELD2)) {
                                this.setFlagData(this.SeetNametoNo("02Items"), "Sheild", 2);
                            }
                            else if (this.playerst.isSubWeapon(SUBWEAPON.SUB_SHIELD1)) {
                                this.setFlagData(this.SeetNametoNo("02Items"), "Sheild", 1);
                            }
                            else {
                                this.setFlagData(this.SeetNametoNo("02Items"), "Sheild", 0);
                            }
                        }
                    }
                    // Counted stocks (values above 13) lose num and return true.
                    if ((int)sp > 13) {
                        this.addSubWeaponNum(sp, -num);
                        return true;
                    }
                }
                // Use items lose one whatever num is. Pepper-b mirrors its new count into the
                // system flag; the others update ownership by whether any remain.
                USEITEM ui = this.exchengeUseItemNameToEnum(item_name);
                if (ui != USEITEM.NON) {
                    this.addUseItemNum(ui, -1);
                    if (ui == USEITEM.USE_PEPPER_B) {
                        this.setFlagData(this.system_sheet, "Pepper-b", (short)this.getUseItemNum(ui));
                    }
                    else if (this.getUseItemNum(ui) < 1) {
                        this.haveUsesItem(ui, false);
                    }
                    else {
                        this.haveUsesItem(ui, true);
                    }
                    return true;
                }
                // Anything else is a plain flag count in 02Items, and the removal is refused if it
                // would go negative.
                test = this.getItemNum(item_name);
                test -= num;
                if (test < 0) {
                    return false;
                }
                this.setFlagData(ssys, item_name, (short)test);
                return true;
            }
            return false;
        }

        public string getWhipName(int no) {
            switch (no) {
                case 1:
                    return "Whip";
                case 2:
                    return "Whip2";
                case 3:
                    return "Whip3";
            }
            return null;
        }

        public string getShieldName(int no) {
            switch (no) {
                case 1:
                    return "Shield";
                case 2:
                    return "Shield2";
                case 3:
                    return "Shield3";
            }
            return null;
        }

        /// <summary>
        /// Weight and Gold come from the Status. Whip2, Whip3, Shield2 and Shield3 return 1 only
        /// when the level flag equals that level. Jewels read the system counter. Otherwise the
        /// 02Items flag, or -1 if it cannot be read, is replaced by the Status count for main
        /// weapons, counted sub-weapons and use items. Returns -1 if 02Items is missing.
        /// </summary>
        public int getItemNum(string item_name) {
            short retnum = 0;
            int ssys = this.SeetNametoNo("02Items");
            if (ssys >= 0) {
                if (item_name == "Weight") {
                    return this.playerst.getWait();
                }
                if (item_name == "Gold") {
                    return this.playerst.getCoin();
                }
                if (item_name == "Whip2") {
                    this.getFlag(ssys, "Whip", ref retnum);
                    if (retnum == 2) {
                        return 1;
                    }
                    return 0;
                }
                if (item_name == "Whip3") {
                    this.getFlag(ssys, "Whip", ref retnum);
                    if (retnum == 3) {
                        return 1;
                    }
                    return 0;
                }
                if (item_name == "Shield2") {
                    this.getFlag(ssys, "Sheild", ref retnum);
                    if (retnum == 2) {
                        return 1;
                    }
                    return 0;
                }
                if (item_name == "Shield3") {
                    this.getFlag(ssys, "Sheild", ref retnum);
                    if (retnum == 3) {
                        return 1;
                    }
                    return 0;
                }
                if (item_name == "A_Jewel" || item_name == "Ankh Jewel") {
                    this.getFlag(this.SeetNametoNo("00system"), "A_Jewel", ref retnum);
                    return retnum;
                }
                if (!this.getFlag(ssys, item_name, ref retnum)) {
                    retnum = -1;
                }
                MAINWEAPON mp = this.exchengeMainWeaponNameToEnum(item_name);
                if (mp != MAINWEAPON.NON) {
                    retnum = (short)this.getMainWeaponNum(mp);
                }
                SUBWEAPON sp = this.exchengeSubWeaponNameToEnum(item_name);
                if (sp != SUBWEAPON.NON) {
                    if ((int)sp > 13) {
                        retnum = (short)this.getSubWeaponNum(sp);
                    }
                }
                USEITEM ui = this.exchengeUseItemNameToEnum(item_name);
                if (ui != USEITEM.NON) {
                    retnum = (short)this.getUseItemNum(ui);
                }
                return retnum;
            }
            return -1;
        }

        /// <summary>
        /// Weight caps at 999. Gold caps at 999, or at 2000 once Gold Bangle is held. Counted
        /// sub-weapons use getSubWeaponMax, and everything else is 1.
        /// </summary>
        public int getItemMax(string item_name) {
            short retnum = 0;
            int ssys = this.SeetNametoNo("02Items");
            if (ssys >= 0) {
                if (item_name == "Weight") {
                    return 999;
                }
                if (item_name == "Gold") {
                    this.getFlag(this.SeetNametoNo("02Items"), "Gold Bangle", ref retnum);
                    if (retnum > 0) {
                        return 2000;
                    }
                    return 999;
                }
                if (!this.getFlag(ssys, item_name, ref retnum)) {
                    retnum = -1;
                }
                SUBWEAPON sp = this.exchengeSubWeaponNameToEnum(item_name);
                if (sp != SUBWEAPON.NON) {
                    if ((int)sp > 13) {
                        return this.getSubWeaponMax(sp);
                    }
                    if (sp == SUBWEAPON.SUB_ANKJEWEL) {
                        return 1;
                    }
                }
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Resets the flags and status, restarts every framed and frameless menu object, then jumps
        /// to StartFieldNo at StartPosition.
        /// </summary>
        public void gameStat() {
            this.gameFlagResets();
            for (int i = 0; i < this.mobbuff.Length; i++) {
                if (this.mobbuff[i] != null) {
                    this.mobbuff[i].restart();
                }
            }
            int u = this.mobbuff_nfl.Count;
            for (int j = 0; j < u; j++) {
                if (this.mobbuff_nfl[j] != null) {
                    this.mobbuff_nfl[j].restart();
                }
            }
            this.l2core.setJumpPositionForLoad(ref this.StartPosition);
            this.l2core.quickLoadJump(this.StartFieldNo, false, false);
        }

        public void setPlayerPushObject(Transform ts) {
            this.player_push_object = ts;
        }

        public Transform getPlayerPushObject() {
            return this.player_push_object;
        }

        /// <summary>
        /// Whip2 counts as held at whip level 2 or above, while Shield2 and Shield3 need an exact
        /// match of the Sheild flag.
        /// </summary>
        public int isHaveItem(string name) {
            short num = 0;
            int ssys = this.SeetNametoNo("02Items");
            if (name == "A_Jewel" || name == "Ankh Jewel") {
                this.getFlag(this.SeetNametoNo("00system"), "A_Jewel", ref num);
            }
            else if (name == "Whip2") {
                this.getFlag(ssys, "Whip", ref num);
                if (num >= 2) {
                    num = 1;
                }
                else {
                    num = 0;
                }
            }
            else if (name == "Shield2") {
                this.getFlag(ssys, "Sheild", ref num);
                if (num == 2) {
                    num = 1;
                }
                else {
                    num = 0;
                }
            }
            else if (name == "Shield3") {
                this.getFlag(ssys, "Sheild", ref num);
                if (num == 3) {
                    num = 1;
                }
                else {
                    num = 0;
                }
            }
            else {
                this.getFlag(ssys, name, ref num);
            }
            return num;
        }

        /// <summary>
        /// Reads, adds and writes back in 02Items.
        /// </summary>
        public void addHaveItem(string name, short num) {
            short holdnum = 0;
            this.getFlag(this.SeetNametoNo("02Items"), name, ref holdnum);
            holdnum += num;
            this.setFlagData(this.SeetNametoNo("02Items"), name, holdnum);
        }

        public bool isEquipItem(string name) {
            return this.menusys.isEquipItem(name);
        }

        public void equipItem(string name, bool block = true) {
            this.menusys.equipItem(name, block);
        }

        public void unEquipItem(string name) {
            this.menusys.unEquipItem(name);
        }

        public bool setSoftLive(int set_no, ItemDatabaseSystem.ItemNames item, bool set_flag) {
            return this.menusys.setSoftLive(set_no, item, set_flag);
        }

        public bool setSoftLive(int set_no, int soft_no, bool set_flag) {
            return this.menusys.setSoftLive(set_no, soft_no, set_flag);
        }

        public void setSoftLiveData(int set_no, int[] livesofts) {
            this.menusys.setSoftLiveData(set_no, livesofts);
        }

        public int[] getSoftLiveData(int set_no) {
            return this.menusys.getSoftLiveData(set_no);
        }

        public bool setSoftLiveDataOne(int set_no, int pos_no, ItemDatabaseSystem.ItemNames item) {
            return this.menusys.setSoftLiveDataOne(set_no, pos_no, item);
        }

        public bool[] getSoftLive(int set_no) {
            return this.menusys.getSoftLive(set_no);
        }

        public bool isSoftLive(int set_no, ItemDatabaseSystem.ItemNames item) {
            return this.menusys.isSoftLive(set_no, item);
        }

        public bool[][] getSoftLiveDataFlag() {
            return this.menusys.getSoftLiveData();
        }

        public void allUnEquipSoft() {
            this.menusys.allUnEquipSoft();
        }

        public void setSoftSet(int set_no) {
            this.menusys.setSoftSet(set_no);
        }

        public int isNowSoftSet() {
            return this.menusys.isNowSoftSet();
        }

        public void setMenuLive(MENUOBJECT mo, bool flag) {
            this.menusys.setMenuLive(mo, flag);
        }

        public void getMenuLiveSL(MENUOBJECT mo, out bool b1, out bool b2) {
            this.menusys.getMenuLiveSL(mo, out b1, out b2);
        }

        public void setMenuLiveSL(MENUOBJECT mo, bool b1, bool b2) {
            this.menusys.setMenuLiveSL(mo, b1, b2);
        }

        public MENUOBJECT getRightSideMenu(MENUOBJECT mo) {
            return this.menusys.getRightSideMenu(mo);
        }

        public MENUOBJECT getLeftSideMenu(MENUOBJECT mo) {
            return this.menusys.getLeftSideMenu(mo);
        }

        public Font getL2Font(int set_no) {
            return this.fsc.getL2Font(set_no);
        }

        public TMPSets getL2FontTMP(int set_no) {
            return this.fsctmp.getL2FontTMP(set_no);
        }

        public void loadInitFlagToItem() {
            this.inc.allFlagToItems();
            this.inc.setFlagToItem();
        }

        public L2Menu.DataTitle[] getDataTitles() {
            return this.l2sal.getDataTitles();
        }

        public bool dataSave(int file_no) {
            return this.l2sal.dataSave(file_no);
        }

        public bool dataLoad(int file_no) {
            return this.l2sal.dataLoad(file_no);
        }

        public string getSaveLoadErr() {
            return this.l2sal.getSaveLoadErr();
        }

        public L2IOERR getSaveLoadErrCode() {
            return this.l2sal.getErr();
        }

        public void drawErrorCode(L2IOERR err) {
            this.l2sal.drawErrorCode(err);
        }

        public void setShopScript(ShopTask st) {
            this.shopsc = st;
        }

        /// <summary>
        /// Needs a shop task registered through setShopScript, which it sends the itemd message.
        /// </summary>
        public void shopItemDialogOff() {
            this.shopsc.setMess("itemd");
        }

        public void setKataribeScript(ShopTask st) {
            this.kataribesc = st;
        }

        public void kataribeItemDialogOff() {
            this.kataribesc.setMess("itemd");
        }

        public int getMantraEq() {
            return this.menusys.getMantraEq();
        }

        public void setMantraEq(int manf) {
            this.menusys.setMantraEq(manf);
        }

        public bool isMantraEq(MantraEnum me) {
            return this.menusys.isMantraEq(me);
        }

        public void setMojiFlagQue(int sheet, int id, short vale) {
            this.menusys.setMojiFlagQue(sheet, id, vale);
        }

        public void setMojiItemQ(string item_name, int item_num) {
            this.menusys.setMojiItemQ(item_name, item_num);
        }

        public bool getMojiFlagQueData(int sheet, int id, out short data) {
            return this.menusys.getMojiFlagQueData(sheet, id, out data);
        }

        /// <summary>
        /// Applies the queued script flag writes, then refreshes every item from its flag.
        /// </summary>
        public void runToMojiScFlagQ() {
            this.menusys.runToMojiScFlagQ();
            this.setFlagToItemAll();
        }

        /// <summary>
        /// Frameless menu 1 is the item dialog that openItemDialog opens.
        /// </summary>
        public void setItemDialogOption(int data) {
            this.getMenuObjectNF(1).setMess(data);
        }

        public void setItemDialogOption(string data) {
            this.getMenuObjectNF(1).setMess(data);
        }

        public void openItemDialog() {
            this.setSysFlag(SYSTEMFLAG.ITEMDIALOG);
            this.openMenuNF(1);
        }

        public void setItemDialogCallBack(itemDialgCB icb) {
            this.idcb = icb;
        }

        public void callSlideEnd() {
            this.menusys.callSlideEnd();
        }

        /// <summary>
        /// Returns -1 when the playerChange flag cannot be read.
        /// </summary>
        public int getNowCharNo() {
            short nn = 0;
            if (!this.getFlag("00system", "playerChange", ref nn)) {
                return -1;
            }
            return nn;
        }

        public void setNowCharNo(int no) {
            this.setFlagData("00system", "playerChange", (short)no);
        }

        public int getNowClothesNo() {
            short nn = 0;
            if (!this.getFlag("00system", "playerFasion", ref nn)) {
                return -1;
            }
            return nn;
        }

        public void setNowClothesNo(int no) {
            this.setFlagData("00system", "playerFasion", (short)no);
        }

        public byte getClothesKeyNum() {
            return this.l2sal.getClothKeyNum();
        }

        /// <summary>
        /// System file 2 is saved, and true returned, only when the key count actually changed.
        /// </summary>
        public bool addClothesKey(int key_no) {
            byte hold = this.l2sal.getClothKeyNum();
            this.l2sal.addClosthKey(key_no);
            if (hold != this.l2sal.getClothKeyNum()) {
                this.saveSystemFile2();
                return true;
            }
            return false;
        }

        public int getSkullRead() {
            return this.menusys.getSkullRead();
        }

        public void setSkullRead(int read) {
            this.menusys.setSkullRead(read);
        }

        public int getReportRead() {
            return this.menusys.getReportRead();
        }

        public void setReportRead(int read) {
            this.menusys.setReportRead(read);
        }

        public void setPlayerEqCheck(bool flag) {
            this.checkEquipItem = flag;
        }

        /// <summary>
        /// Read-and-clear: a true result is returned only once.
        /// </summary>
        public bool getPlayerEqCheck() {
            bool flag = this.checkEquipItem;
            this.checkEquipItem = false;
            return flag;
        }

        public bool setXeleptterData(string sheet, int wait) {
            return this.menusys.setXeleptterData(sheet, wait);
        }

        public void stopXelptter() {
            this.menusys.stopXelptter();
        }

        public XELPTTERDATA[] getXelptterData() {
            return this.menusys.getXelptterData();
        }

        public XELPTTERDATA[] getXelptterOneBufferData() {
            return this.menusys.getXelptterOneBufferData();
        }

        public int getXeleptterStuckCount() {
            return this.menusys.getXeleptterStuckCount();
        }

        public void setXeleptterStuckCount(int count) {
            this.menusys.setXeleptterStuckCount(count);
        }

        /// <summary>
        /// Uses frameless menu 3. id 0 sends no data value, and the menu is opened with the second
        /// argument false.
        /// </summary>
        public void setFloatingDialog(int id, int data) {
            this.getMenuObjectNF(3).setMess(id);
            if (id != 0) {
                this.getMenuObjectNF(3).setMess(data);
            }
            this.menusys.menuOpenNF(3, false);
        }

        public void updateUseIcon() {
            this.playerst.updateUseIcon();
        }

        public void updateSubWeapon() {
            this.playerst.updateSubWeapon();
        }

        public string getItemSheetName(string item_name) {
            return this.msc.getMojiDBIDToSheetName(item_name, this.getMojiScript(mojiScriptType.item));
        }

        public uint getFieldWarpFlag() {
            return this.menusys.getFieldWarpFlag();
        }

        /// <summary>
        /// Scene 16 maps to build 7 and scene 32 to build 2; every other scene maps to scene + 1,
        /// so 5 gives 6.
        /// </summary>
        public int sceaneNoToBuildNo(int sceane) {
            int ret = -1;
            if (sceane != 0x10){
                if (sceane == 0x20) {
                    ret = 2;
                }
                else {
                    ret = sceane + 1;
                }
            }
            else {
                ret = 7;
            }
            return ret;
        }

        /// <summary>
        /// Converts to a build number first: scene 0 gives 1, "field00"; scene 16 gives 7,
        /// "field06"; scene 32 gives 2, "field01". Build numbers 34 to 42 share fieldBoss, and
        /// numbers without a case give null.
        /// </summary>
        public string SceenNoToFieldID(int sceenNo) {
            sceenNo = this.sceaneNoToBuildNo(sceenNo);
            switch (sceenNo) {
                case 0:
                    return "DebugSystem";

                case 1:
                    return "field00";

                case 2:
                    return "field01";

                case 3:
                    return "field02";

                case 4:
                    return "field03";

                case 5:
                    return "field04";

                case 6:
                    return "field05";

                case 7:
                    return "field06";

                case 8:
                    return "field07";

                case 9:
                    return "field08";

                case 10:
                    return "field09";

                case 11:
                    return "field10";

                case 12:
                    return "field11";

                case 13:
                    return "field12";

                case 14:
                    return "field13";

                case 15:
                    return "field14";

                case 16:
                    return "field15";

                case 17:
                    return "field06";

                case 18:
                    return "fieldL00";

                case 19:
                    return "fieldL02";

                case 20:
                    return "fieldL04";

                case 21:
                    return "fieldL05";

                case 22:
                    return "fieldL08";

                case 23:
                    return "fieldL11";

                case 24:
                    return "fieldP00";

                case 25:
                    return "fieldP01";

                case 26:
                    return "fieldP02";

                case 27:
                    return "fieldBlood";

                case 28:
                    return "fieldSpace";

                case 29:
                    return "fieldLast";

                case 30:
                    return "fieldEden";

                case 31:
                    return "fieldEx1";

                case 32:
                    return "fieldEx2";

                case 33:
                    return "field01";

                case 34:
                    return "fieldBoss";

                case 35:
                    return "fieldBoss";

                case 36:
                    return "fieldBoss";

                case 37:
                    return "fieldBoss";

                case 38:
                    return "fieldBoss";

                case 39:
                    return "fieldBoss";

                case 40:
                    return "fieldBoss";

                case 41:
                    return "fieldBoss";

                case 42:
                    return "fieldBoss";

                case 43:
                    return "fieldBossL";
                case 44:
                    return "Title";
            }
            return null;
        }

        /// <summary>
        /// Only sets the jump target from the shortcut table. 0 to 9 use key_1 to key_9 and then
        /// key_0, while 10 to 34 use the shift entries in the order listed, not in numeric order.
        /// </summary>
        public void setJump(int no) {
            switch (no) {
                case 1:
                    this.l2core.setJumpPosition(this.scdata.key_2.FileNo, this.scdata.key_2.AnchorName, false, false);
                    break;

                case 2:
                    this.l2core.setJumpPosition(this.scdata.key_3.FileNo, this.scdata.key_3.AnchorName, false, false);
                    break;

                case 3:
                    this.l2core.setJumpPosition(this.scdata.key_4.FileNo, this.scdata.key_4.AnchorName, false, false);
                    break;

                case 4:
                    this.l2core.setJumpPosition(this.scdata.key_5.FileNo, this.scdata.key_5.AnchorName, false, false);
                    break;

                case 5:
                    this.l2core.setJumpPosition(this.scdata.key_6.FileNo, this.scdata.key_6.AnchorName, false, false);
                    break;

                case 6:
                    this.l2core.setJumpPosition(this.scdata.key_7.FileNo, this.scdata.key_7.AnchorName, false, false);
                    break;

                case 7:
                    this.l2core.setJumpPosition(this.scdata.key_8.FileNo, this.scdata.key_8.AnchorName, false, false);
                    break;

                case 8:
                    this.l2core.setJumpPosition(this.scdata.key_9.FileNo, this.scdata.key_9.AnchorName, false, false);
                    break;

                case 9:
                    this.l2core.setJumpPosition(this.scdata.key_0.FileNo, this.scdata.key_0.AnchorName, false, false);
                    break;

                case 0:
                    this.l2core.setJumpPosition(this.scdata.key_1.FileNo, this.scdata.key_1.AnchorName, false, false);
                    break;

                case 10:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd7.FileNo, this.scdata.key_shiftAdd7.AnchorName, false, false);
                    break;

                case 11:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd8.FileNo, this.scdata.key_shiftAdd8.AnchorName, false, false);
                    break;

                case 12:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd1.FileNo, this.scdata.key_shiftAdd1.AnchorName, false, false);
                    break;

                case 13:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd2.FileNo, this.scdata.key_shiftAdd2.AnchorName, false, false);
                    break;

                case 14:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd3.FileNo, this.scdata.key_shiftAdd3.AnchorName, false, false);
                    break;

                case 15:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd9.FileNo, this.scdata.key_shiftAdd9.AnchorName, false, false);
                    break;

                case 0x10:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd4.FileNo, this.scdata.key_shiftAdd4.AnchorName, false, false);
                    break;

                case 0x11:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd5.FileNo, this.scdata.key_shiftAdd5.AnchorName, false, false);
                    break;

                case 0x12:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd6.FileNo, this.scdata.key_shiftAdd6.AnchorName, false, false);
                    break;

                case 0x13:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd0.FileNo, this.scdata.key_shiftAdd0.AnchorName, false, false);
                    break;

                case 20:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd11.FileNo, this.scdata.key_shiftAdd11.AnchorName, false, false);
                    break;

                case 0x15:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd12.FileNo, this.scdata.key_shiftAdd12.AnchorName, false, false);
                    break;

                case 0x16:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd13.FileNo, this.scdata.key_shiftAdd13.AnchorName, false, false);
                    break;

                case 0x17:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd14.FileNo, this.scdata.key_shiftAdd14.AnchorName, false, false);
                    break;

                case 0x18:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd15.FileNo, this.scdata.key_shiftAdd15.AnchorName, false, false);
                    break;

                case 0x19:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd16.FileNo, this.scdata.key_shiftAdd16.AnchorName, false, false);
                    break;

                case 0x1a:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd17.FileNo, this.scdata.key_shiftAdd17.AnchorName, false, false);
                    break;

                case 0x1b:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd18.FileNo, this.scdata.key_shiftAdd18.AnchorName, false, false);
                    break;

                case 0x1c:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd19.FileNo, this.scdata.key_shiftAdd19.AnchorName, false, false);
                    break;

                case 0x1d:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd20.FileNo, this.scdata.key_shiftAdd20.AnchorName, false, false);
                    break;

                case 30:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd21.FileNo, this.scdata.key_shiftAdd21.AnchorName, false, false);
                    break;

                case 0x1f:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd22.FileNo, this.scdata.key_shiftAdd22.AnchorName, false, false);
                    break;

                case 0x20:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd23.FileNo, this.scdata.key_shiftAdd23.AnchorName, false, false);
                    break;

                case 0x21:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd24.FileNo, this.scdata.key_shiftAdd24.AnchorName, false, false);
                    break;

                case 0x22:
                    this.l2core.setJumpPosition(this.scdata.key_shiftAdd25.FileNo, this.scdata.key_shiftAdd25.AnchorName, false, false);
                    break;
            }
        }

        public void setFlagToItemAll() {
            this.inc.allFlagToItems();
        }

        public void setAlertMessNo(int no) {
            this.menusys.setAlertMessNo(no);
        }

        public void reSetAlertMessNo() {
            this.menusys.reSetAlertMessNo();
        }

        public int getNowAlertMessNo() {
            return this.menusys.getNowAlertMessNo();
        }

        public void bufferingFieldNameCanvas(int FieldID, int FieldMark = -100) {
            this.fno.bufferingFieldNameCanvas(FieldID, FieldMark);
        }

        public void clearFieldNameCanvasBuffer() {
            this.fno.clearFieldNameCanvasBuffer();
        }

        public void startFieldNameCanvas(int FieldID, int FieldMark = -100) {
            this.fno.startFieldNameCanvas(FieldID, FieldMark);
        }

        public void stopFieldNameCanvas() {
            this.fno.stopFieldNameCanvas();
        }

        public void startDrawBossName(int monsID) {
            this.bno.startDrawBossName(monsID);
        }

        public void stopBossNameCanvas() {
            this.bno.stopBossNameCanvas();
        }

        public void setHolyLive(bool flag) {
            this.menusys.setHolyLive(flag);
        }

        public bool getHolyLive() {
            return this.menusys.getHolyLive();
        }

        /// <summary>
        /// Stops or resumes both task systems and Unity's timescale together.
        /// </summary>
        public void setTaskRuningMode(bool flag) {
            this.TaskSys.setRunFlag(flag);
            this.SceneTaskSys.setRunFlag(flag);
            this.tasks_runing_flag = flag;
            if (flag) {
                Time.timeScale = 1f;
            }
            else {
                Time.timeScale = 0f;
            }
        }

        public bool getTaskRuningMode() {
            return this.tasks_runing_flag;
        }

        public void changeContType(GameSystemKeys.CONTTYPE type) {
            this.gsk.changeContType(type);
        }

        public GameSystemKeys.CONTTYPE getContType() {
            return this.gsk.getContType();
        }

        public bool[] getItemEquipBuffer() {
            return this.menusys.getItemEquipBuffer();
        }

        public void setItemEquipBuffer(bool[] data) {
            this.menusys.setItemEquipBuffer(data);
        }

        /// <summary>
        /// false closes the warp menu, its screen and the pause; true opens them when the menu is
        /// not live. Each direction does nothing if the menu is already in that state.
        /// </summary>
        public void setSeihaimenu(bool flag) {
            if (!flag) {
                if (this.isSeihaiMenuLive()) {
                    this.seihaimenu.endSwitch(0);
                    this.getL2SystemCore().setWarpMenuActive(false);
                    this.closePause();
                    this.delSysFlag(SYSTEMFLAG.MSLIDEBLOCK);
                }
            }else if (!this.isSeihaiMenuLive()){
                this.getL2SystemCore().setWarpMenuActive(true);
                this.seihaimenu.startSwitch();
            }
        }

        public void setSeihaimenuStarat2() {
            this.seihaimenu.startSwitch2();
        }

        /// <summary>
        /// Ends the warp menu with mode 1 and switches the system keys to menu 1, without closing
        /// the pause.
        /// </summary>
        public void seihaiEnd2() {
            this.seihaimenu.endSwitch(1);
            this.getL2SystemCore().setWarpMenuActive(false);
            this.changeGameSystemKeysMenuNo(1);
        }

        public bool isSeihaiMenuLive() {
            return this.seihaimenu.isLive();
        }

        public Vector3 getSeihaiInitPos() {
            return this.warpmenuscreen_inipos;
        }

        public GameObject getSeihaiSurface() {
            return this.seihaisurface;
        }

        public void setMenuFrame(bool flag) {
            this.menusys.setMenuFrame(flag);
        }

        public bool isHolyGrail() {
            short flag = 0;
            this.getFlag("02Items", "Holy Grail", ref flag);
            if (flag == 0) {
                return false;
            }
            return true;
        }

        public void changeGameSystemKeysMenuNo(int no) {
            this.gsk.changeGameSystemKeysMenuNo(no);
        }

        public void setLeftInfoBar(string tx) {
            this.menusys.setLeftInfoBar(tx);
        }

        public void outLeftInfoBar(int start = 0) {
            this.menusys.outLeftInfoBar(start);
        }

        public void setRightInfoBar(string tx) {
            this.menusys.setRightInfoBar(tx);
        }

        public void outRightInfoBar(int start = 0) {
            this.menusys.outRightInfoBar(start);
        }

        public void setInfoBar(bool flag, bool flag2 = false, float sabun = 0f) {
            this.menusys.setInfoBar(flag, flag2, sabun);
        }

        public bool getInfoBar() {
            return this.menusys.getInfoBar();
        }

        public KeyCodeData[] getKeyCodeData() {
            return this.l2input.getKeyCodeData();
        }

        public void setKeyCodeData(KeyCodeData[] kcd) {
            this.l2input.setKeyCodeData(kcd);
        }

        public void bunshouInit() {
            this.menusys.bunshouInit();
        }

        public int getStartBunsyouemon() {
            return this.menusys.getStartBunsyouemon();
        }

        public void setStartBunsyouemon(int no) {
            this.menusys.setStartBunsyouemon(no);
        }

        public int getPointBunsyouemon() {
            return this.menusys.getPointBunsyouemon();
        }

        public void setPointBunsyouemon(int point) {
            this.menusys.setPointBunsyouemon(point);
        }

        public int getEndBunsyouemon() {
            return this.menusys.getEndBunsyouemon();
        }

        public void setEndBunsyouemon(int no) {
            this.menusys.setEndBunsyouemon(no);
        }

        public bool getBunsyouemon(ref int no, out BUNSYOEMON bun) {
            return this.menusys.getBunsyouemon(ref no, out bun);
        }

        public bool delBunsyouemon(int no) {
            return this.menusys.delBunsyouemon(no);
        }

        public int getNowBunsyouemonNum() {
            return this.menusys.getNowBunsyouemonNum();
        }

        public void setBunsyouemonSort(BUNSYOUSORT sort) {
            this.menusys.setBunsyouemonSort(sort);
        }

        public bool writeBunsyouemon(int point = -1) {
            return this.menusys.writeBunsyouemon(point);
        }

        public void finishBunsyouemon(int no) {
            this.menusys.finishBunsyouemon(no);
        }

        public void setBunsyouemonCallBack(bunsyouEndCallBack becb) {
            this.menusys.setBunsyouemonCallBack(becb);
        }

        public void startBunsyouemon(int no) {
            this.menusys.startBunsyouemon(no);
        }
        
        public void getBunsyouData(ref BUNSYOEMON bun) {
            this.menusys.getBunsyouData(ref bun);
        }

        public void setBunsyouData(ref BUNSYOEMON bun) {
            this.menusys.setBunsyouData(ref bun);
        }

        public uint getBunsyouSireal() {
            return this.menusys.getBunsyouSireal();
        }

        public void setBunsyouSireal(uint sire) {
            this.menusys.setBunsyouSireal(sire);
        }

        public BUNSYOEMON[] getAllBunsyouemonData() {
            return this.menusys.getAllBunsyouemonData();
        }

        public void clearBunsyouBuff(ref BUNSYOEMON bun) {
            this.menusys.clearBunsyouBuff(ref bun);
        }

        /// <summary>
        /// The view id is prefixed with rName to form the text id.
        /// </summary>
        public void getViewNameStrings(out string sheet, out string id) {
            sheet = getL2SystemCore().ScrollSystem.roomSetter.viewNameSheet;
            id = "rName" + getL2SystemCore().ScrollSystem.getCurrentView().viewNameId;
        }

        /// <summary>
        /// True while DRAMATEJI, MENUOPEN or DUMMYINPUT is set, except while the item dialog is
        /// open.
        /// </summary>
        public bool checkStatsBarUP() {
            if ((checkSysFlag(SYSTEMFLAG.DRAMATEJI) == 0) && (checkSysFlag(SYSTEMFLAG.MENUOPEN) == 0) && (checkSysFlag(SYSTEMFLAG.DUMMYINPUT) == 0)) {
                return false;
            }
            if (checkSysFlag(SYSTEMFLAG.ITEMDIALOG) != 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Also stops while ONGURDIAN is set or when getPlayerHP is 0, that is, when the Status HP
        /// is below 100.
        /// </summary>
        public bool isXelptterWaitStop() {
            if (this.checkStatsBarUP()) {
                return true;
            }
            if (this.checkSysFlag(SYSTEMFLAG.ONGURDIAN) != 0) {
                return true;
            }
            if (this.getPlayerHP() == 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the live clock and countup into ps only while ps is active (hours not -1).
        /// </summary>
        public void saveContinuePlayTimes() {
            if (this.ps.playtime_h != -1) {
                this.ps.playtime = this.getPlayTImes().playtime;
                this.ps.playtime_h = this.getPlayTImes().playtime_h;
                this.ps.playtime_m = this.getPlayTImes().playtime_m;
                this.ps.playtime_s = this.getPlayTImes().playtime_s;
                this.cup = this.getCountup();
            }
        }

        /// <summary>
        /// Restores from ps when the backup is empty, otherwise from the backup.
        /// </summary>
        public void setContinuePlayTIme() {
            if (this.ps_buckup.playtime_h == -1) {
                this.setPlayTimes(this.ps, this.cup);
            }
            else {
                this.setPlayTimes(this.ps_buckup, this.cup_buckup);
            }
        }

        /// <summary>
        /// Moves ps into the backup and marks ps empty, so saveContinuePlayTimes leaves it alone
        /// until checkTimeDataFlag reactivates it.
        /// </summary>
        public void clearContinuePlayTimes() {
            this.ps_buckup.playtime = this.ps.playtime;
            this.ps_buckup.playtime_h = this.ps.playtime_h;
            this.ps_buckup.playtime_m = this.ps.playtime_m;
            this.ps_buckup.playtime_s = this.ps.playtime_s;
            this.cup_buckup = this.cup;
            this.ps.playtime = 0;
            this.ps.playtime_h = -1;
            this.ps.playtime_m = 0;
            this.ps.playtime_s = 0;
            this.cup = 0;
        }

        /// <summary>
        /// True when the 02Items flag read here is above 1.
        /// </summary>
        public bool isMsx3p() {
            short flag = 0;
            this.getFlag("02Items", "MSX", ref flag);
            if (flag > 1) {
                return true;
            }
            return false;
        }

        public PlatformType getPlatform() {
            return this.l2Platform;
        }

        /// <summary>
        /// Desktop players and the three editors map to PC, the listed console runtimes to
        /// Consumaer, Android and iPhone to TouchPanel, and anything else to Other.
        /// </summary>
        private void checkPlatform() {
            RuntimePlatform now = Application.platform;
            switch (Application.platform) {
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                    this.l2Platform = PlatformType.PC;
                    break;

                case RuntimePlatform.PS3:
                case RuntimePlatform.PS4:
                case RuntimePlatform.XBOX360:
                case RuntimePlatform.XboxOne:
                case RuntimePlatform.Switch:
                    this.l2Platform = PlatformType.Consumaer;
                    break;

                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    this.l2Platform = PlatformType.TouchPanel;
                    break;

                default:
                    switch (Application.platform) {
                        case RuntimePlatform.OSXEditor:
                        case RuntimePlatform.WindowsEditor:
                        case RuntimePlatform.LinuxEditor:
                            this.l2Platform = PlatformType.PC;
                            break;

                        default:
                            this.l2Platform = PlatformType.Other;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Calls the stored callback without a null check.
        /// </summary>
        public void endOfTitleMenus(int data) {
            this.endtm(data);
        }

        public void setEndOfTitleMenusMet(endTitleMet mt) {
            this.endtm = mt;
        }

        public bool isBooksData() {
            return this.l2sal.isBooksData();
        }

        /// <summary>
        /// Writes the three system files in the order 1, 2, 3.
        /// </summary>
        public void saveSystemFile() {
            this.saveSystemFile1();
            this.saveSystemFile2();
            this.saveSystemFile3();
        }

        public void saveSystemFile1() {
            this.l2sal.saveSystemFile1();
        }

        public void saveSystemFile2() {
            this.l2sal.saveSystemFile2();
        }

        public void saveSystemFile3() {
            this.l2sal.saveSystemFile3();
        }

        public void writeSystem2Data(int no, byte data) {
            this.l2sal.writeSystem2Data(no, data);
        }

        public byte readSystem2Data(int no) {
            return this.l2sal.readSystem2Data(no);
        }

        public void writeZissekiData(int no, byte data) {
            this.l2sal.writeZissekiData(no, data);
        }

        public byte readZissekiData(int no) {
            return this.l2sal.readZissekiData(no);
        }

        public void saveZissekiFile() {
            this.l2sal.saveZissekiFile();
        }

        public void inportBookFlags(int id_no) {
            this.l2sal.inportBookFlags(id_no);
        }

        public void inportAllBookFlag() {
            this.l2sal.inportAllBookFlag();
        }

        public void exportBookFlags() {
            this.l2sal.exportBookFlags();
        }

        /// <summary>
        /// Accepts slots 0 to 5 and needs a cloth key. It marks the slot in the system2 data, uses
        /// up one key and saves file 2; otherwise nothing happens.
        /// </summary>
        public void setClothBox(int no) {
            if (((no >= 0) && (no <= 5)) && (this.l2sal.getClothKeyNum() > 0)) {
                this.writeSystem2Data(no, 1);
                this.l2sal.useClothKey();
                this.saveSystemFile2();
            }
        }

        /// <summary>
        /// Reads the same system2 slots that setClothBox writes.
        /// </summary>
        public bool getClothBox(int no) {
            if (((no >= 0) && (no <= 5)) && (this.readSystem2Data(no) > 0)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the listed keys in order and stops at the first match.
        /// </summary>
        public bool isAnyKey(KEYSTATE ks) {
            if (this.getL2Keys(L2KEYS.bunsyou, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.cancel, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.down, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.ingate, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.jump, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.lchange, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.lchange2, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.lchange3, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.left, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.lslide, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.mainattack, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.mantra, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.menu, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.ok, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.pause, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.pushL, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.pushR, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.rchange, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.rchange2, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.rchange3, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.right, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.rslide, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.setwait, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.subattack, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.torude, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.up, ks)) {
                return true;
            }
            if (this.getL2Keys(L2KEYS.use, ks)) {
                return true;
            }
            return false;
        }

        public void setL2Resolution(L2Menu.L2RESOLUTION res) {
            this.menusys.setL2Resolution(res);
        }

        public void setL2Resolution(byte no) {
            this.menusys.setL2Resolution(no);
        }

        public L2Menu.L2RESOLUTION getL2Resolution() {
            return this.menusys.getL2Resolution();
        }

        public bool setQuality(int no, bool antiaa = true) {
            return this.menusys.setQuality(no, antiaa);
        }

        public int getQualityNo() {
            return this.menusys.getQualityNo();
        }

        public int getQualitysNum() {
            return this.menusys.getQualitysNum();
        }

        public int getQualityNo(string name) {
            return this.menusys.getQualityNo(name);
        }

        public string getQualityName(int no) {
            return this.menusys.getQualityName(no);
        }

        /// <summary>
        /// Starts the return to title. It blocks keys, fades the mask and the BGM over 60 frames,
        /// resets the popups, snapshots the play time and clears the Xelputter buffer. It then sets
        /// MTTTON so that Update advances menuToTitleTask from state 10.
        /// </summary>
        public void menuToTitle() {
            this.setKeyBlock(true);
            this.setMenuMaskFadeOut(60f);
            this.getL2SystemCore().musicManager.setBaseBGMVolume(0f, 60, false);
            this.mttt_fadecounter = 0;
            this.gsk.changeGameSystemKeysMenuNo(-1);
            this.callPopupInit();
            this.saveContinuePlayTimes();
            this.menusys.InitXeleptterOneBuffer();
            this.mttt_sta = 10;
            this.setSysFlag(SYSTEMFLAG.MTTTON);
            this.setSysFlag(SYSTEMFLAG.TITLENOW);
        }

        /// <summary>
        /// State 10 waits until the fade counter passes 0x3d (61), which takes 62 run frames. State
        /// 20 reinitialises the system and loads Title, closes the menus and name canvases, and
        /// resets the screen centre to (480, 270) and the scale to 1.
        /// </summary>
        public void menuToTitleTask() {
            switch (this.mttt_sta) {
                case 10:
                    this.mttt_fadecounter++;
                    if (this.mttt_fadecounter > 0x3d) {
                        this.mttt_sta = 20;
                        this.delSysFlag(SYSTEMFLAG.MASKFULLON);
                        this.getL2SystemCore().musicManager.resetAllBGMPosition();
                    }
                    break;

                case 20:
                    // MTTTON is cleared before reInitSystem, which zeroes every system word in any
                    // case.
                    this.delSysFlag(SYSTEMFLAG.MTTTON);
                    this.reInitSystem(true);
                    this.menusys.menuCloseToTitle();
                    this.stopBossNameCanvas();
                    this.stopFieldNameCanvas();
                    this.getL2SystemCore().screenController.setCenter(new Vector3(480f, 270f, 0f));
                    this.getL2SystemCore().setScreenScale(1f, 1f);
                    break;
            }
        }

        public void recoverStatus() {
            this.playerst.recoverStatus();
        }

        /// <summary>
        /// Does nothing before the save object exists.
        /// </summary>
        public void loadSoundVolume()
        {
            if(this.l2sal != null)
            {
                l2sal.recoverSoundVolume();
                callLoadSoundVolume = true;
            }
        }

        public bool isBookOpen(int no) {
            return this.l2sal.isBookOpen(no);
        }

        public void openBookNo(int no) {
            this.l2sal.openBookNo(no);
        }

        public void setFrameMaskColor(float color) {
            this.menusys.setFrameMaskColor(color);
        }

        public void setMenuMaskFadeOut(float time) {
            this.menusys.setMenuMaskFadeOut(time);
        }

        public void drawPauseHelpBar(bool flag) {
            this.menusys.drawPauseHelpBar(flag);
        }

        public void callPopupInit() {
            this.getMenuObjectNF(3).popupInit();
        }

        public void checkCompleteBookDatas() {
            this.l2sal.checkCompleteBookDatas();
        }

        public isPush getLastInputType() {
            return this.l2input.getLastInputType();
        }

        /// <summary>
        /// Only a positive value does anything. The book flag is imported by its flag number, and
        /// the 00system flag d55 gets the book's id index minus 1.
        /// </summary>
        public void setbookFlag(string name, short data) {
            if (this.fsys != null) {
                int seet_no = this.SeetNametoNo("20book");
                int kh = this.getFlagNo(seet_no, name);
                if (data > 0) {
                    this.inportBookFlags(kh);
                    short n = (short)this.fsys.getIDtoNo(seet_no, name);
                    n -= 1;
                    this.setFlagData("00system", "d55", (short)((n)));
                }
            }
        }
        /// <summary>
        /// Creates the dialogue canvas once: parented here, hidden, on sort order 101 and bound to
        /// the core's main camera. Mode 0 shows a one-line message and any other mode a choice. The
        /// text comes from the system database in the current language.
        /// </summary>
        public void drawErrorDialogue2(string sheet_name, string id_name, int selectMode) {
            if (this.erDlObj == null) {
                this.erDlObj = (GameObject)Instantiate(Resources.Load("Draderia/sysdialogueCanvas"), Vector3.zero, Quaternion.identity);
                this.erDlObj.GetComponent<Canvas>().worldCamera = this.l2core.mainCamera;
                this.erDlObj.transform.SetParent(base.transform, false);
                this.erDlObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                this.erDlObj.SetActive(false);
                this.erDlObj.GetComponent<Canvas>().sortingOrder = 101;
                this.erDlCon = this.erDlObj.GetComponent<SystemDialogController>();
            }
            switch (selectMode) {
                case 0:
                    this.erDlCon.DialogInitialize(DialogMessageState.Dialog_OneLine, 1, this.getMojiText(true, sheet_name, id_name, mojiScriptType.system));
                    break;
                default:
                    this.erDlCon.DialogInitialize(DialogMessageState.Dialog_Choice, 1, this.getMojiText(true, sheet_name, id_name, mojiScriptType.system));
                    break;
            }
        }

        public void closeErrorDialogue2() {
            if (this.erDlObj != null) {
                this.erDlCon.DialogCloseNoSound();
            }
        }

        /// <summary>
        /// Returns false before the dialogue exists.
        /// </summary>
        public bool getErrorDialogue2KeyRet(L2KEYS key) {
            if (this.erDlObj == null) {
                return false;
            }
            return this.erDlCon.DialogKeyAction(key);
        }

        public bool getErrorDialogue2Choice() {
            if (this.erDlObj == null) {
                return false;
            }
            return this.erDlCon.GetChoice();
        }

        /// <summary>
        /// Before SYSTEMSTART, the system dialogue shows the message. After it, a sound plays, any
        /// open frameless menu closes, and frameless menu 8 opens with the messages 1, 0, sheet, id
        /// and N; its end callback closes it again.
        /// </summary>
        public void drawErrorDialoge(string sheet_name, string id_name) {
            if (this.getSysFlag(SYSTEMFLAG.SYSTEMSTART) == 0) {
                this.drawErrorDialogue2(sheet_name, id_name, 0);
            }
            else {
                this.getL2SystemCore().seManager.playSE(null, 0);
                this.closeMenuNF();
                this.setEndOfTitleMenusMet(new endTitleMet(this.endOfErrorDialoge));
                MenuObjBase mob = this.getMenuObjectNF(8);
                mob.setMess(1);
                mob.setMess(0);
                mob.setMess(sheet_name);
                mob.setMess(id_name);
                mob.setMess("N");
                this.openMenuNF(8);
            }
        }

        public void endOfErrorDialoge(int data) {
            this.closeMenuNF();
        }

        public void changePlayerCloth() {
            this.getPlayer().changeCostume((byte)this.getNowClothesNo());
        }

        /// <summary>
        /// Copies the outfit unlocks from system2 slots 0 to 4 into five 02Items flags. The loop
        /// does not reach the sixth, empty name.
        /// </summary>
        public void setSystemDataToClothFlag() {
            string[] clothsname = new string[] { "Kimono Cowgirl", "Valkyria", "Little Devil", "Eastern Europe", "Fish Suit", string.Empty };
            for (int k = 0; k < 5; k++) {
                short flag;
                if (this.getClothBox(k)) {
                    flag = 1;
                }
                else {
                    flag = 0;
                }
                this.setFlagData(this.item_sheet, clothsname[k], flag);
            }
        }

        public void clearClothAndKeys() {
            this.l2sal.clearClothAndKeys();
            this.setSystemDataToClothFlag();
        }

        /// <summary>
        /// Looks for the file under persistentDataPath/System.
        /// </summary>
        public bool isSystemFile(string filname) {
            if (File.Exists(Application.persistentDataPath + "/System/" + filname)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only the first callback offered until justStartBGM consumes it.
        /// </summary>
        public void setStartBGMCallback(startBGM stbgm) {
            if (this.start_bgm_callback == null) {
                this.start_bgm_callback = stbgm;
            }
        }

        public void justStartBGM() {
            if (this.start_bgm_callback != null) {
                this.start_bgm_callback();
                this.bgmstartpointtick = DateTime.Now.Ticks;
                this.start_bgm_callback = null;
            }
        }

        public void writeTextInit() {
            this.logmesstxt = null;
        }

        /// <summary>
        /// Without isFile, the message is appended to the log buffer. With isFile, the buffer plus
        /// this message is written through the save object, and the buffer is kept.
        /// </summary>
        public void writeText(string mess, bool isOver, bool isFile = false) {
            if (isFile) {
                this.l2sal.writeText(this.logmesstxt + mess + "\r\n", isOver);
            }
            else {
                this.logmesstxt = this.logmesstxt + mess + "\r\n";
            }
        }

        public void itemCompleteCheck() {
            if (this.isItemCompleted()) {
                this.getL2SystemCore().openAchivement(AchivementManager.ACH_ID.ACH_C1_ITEMCOMP, true);
            }
        }

        /// <summary>
        /// Completion test over sheet 2 flag numbers. Flags 0-14, 16-54, 56, 63-74, 101-127 and
        /// 131-151 need at least 1; flag 15 needs at least 2, and flags 62 and 75 need at least 3.
        /// Any shortfall returns false at once.
        /// </summary>
        private bool isItemCompleted() {
            short flag = 0;
            for (int i = 0; i < 15; i++) {
                this.getFlag(2, i, ref flag);
                if (flag < 1) {
                    return false;
                }
            }
            this.getFlag(2, 15, ref flag);
            if (flag < 2) {
                return false;
            }
            for (int j = 0x10; j < 0x37; j++) {
                this.getFlag(2, j, ref flag);
                if (flag < 1) {
                    return false;
                }
            }
            this.getFlag(2, 0x38, ref flag);
            if (flag < 1) {
                return false;
            }
            this.getFlag(2, 0x3e, ref flag);
            if (flag < 3) {
                return false;
            }
            for (int k = 0x3f; k < 0x4b; k++) {
                this.getFlag(2, k, ref flag);
                if (flag < 1) {
                    return false;
                }
            }
            this.getFlag(2, 0x4b, ref flag);
            if (flag < 3) {
                return false;
            }
            for (int m = 0x65; m < 0x80; m++) {
                this.getFlag(2, m, ref flag);
                if (flag < 1) {
                    return false;
                }
            }
            for (int n = 0x83; n < 0x98; n++) {
                this.getFlag(2, n, ref flag);
                if (flag < 1) {
                    return false;
                }
            }
            return true;
        }

        public void softCompleteCheck() {
            if (this.isSoftCompleted()) {
                this.getL2SystemCore().openAchivement(AchivementManager.ACH_ID.ACH_C3_SOFTWARE, true);
            }
        }

        /// <summary>
        /// Sheet 2 flags 77 to 100 (0x4d to 0x64) must all be at least 1.
        /// </summary>
        private bool isSoftCompleted() {
            short flag = 0;
            for (int i = 0x4d; i < 0x65; i++) {
                this.getFlag(2, i, ref flag);
                if (flag < 1) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// System2 slots 0x1b, 0x1d and 0x1c each unlock one achievement when non-zero.
        /// </summary>
        public void gameClearZisseki() {
            if (this.readSystem2Data(0x1b) > 0) {
                this.getL2SystemCore().openAchivement(AchivementManager.ACH_ID.ACH_E16_CLEAR, true);
            }
            if (this.readSystem2Data(0x1d) > 0) {
                this.getL2SystemCore().openAchivement(AchivementManager.ACH_ID.ACH_E9_FAIRYQUEEN, true);
            }
            if (this.readSystem2Data(0x1c) > 0) {
                this.getL2SystemCore().openAchivement(AchivementManager.ACH_ID.ACH_E17_CLEARHARD, true);
            }
        }

        public bool salvageBunsyou() {
            return this.menusys.salvageBunsyou();
        }

        /// <summary>
        /// Counts the sheet 3 flags 10 to 18 that are above 3 as balance and compares it with sheet
        /// 3 flag 0. If they differ, change is the number of sheet 2 flags 131 to 139 above 0,
        /// minus balance. balance goes to sheet 3 flag 0, and change goes to sheet 0 flag 3 and the
        /// Status jewel count. Returns true after a repair, false when they already matched.
        /// </summary>
        public bool salvageAnkjwel() {
            short flag = 0;
            short change = 0;
            short balance = 0;
            for (int i = 0; i < 9; i++) {
                this.getFlag(3, 10 + i, ref flag);
                if (flag > 3) {
                    balance += 1;
                }
            }
            this.getFlag(3, 0, ref flag);
            if (balance != flag) {
                for (int k = 0x83; k < 0x8c; k++) {
                    this.getFlag(2, k, ref flag);
                    if (flag > 0) {
                        change += 1;
                    }
                }
                this.setFlagData(3, 0, balance);
                change -= balance;
                this.setFlagData(0, 3, change);
                this.playerst.setSubWeaponAnkjwel(change);
                // Clears pairs of sheet 3 flags beyond what balance allows. Below 9 clears 27 and
                // 9; below 5 also 24-26 with 6-8; below 3 also 22-23 with 4-5; below 2 also 20-21
                // with 2-3; below 1 also 19 with 1. Example: balance 4 clears 27/9, 26/8, 25/7 and
                // 24/6.
                if (balance < 9) {
                    this.setFlagData(3, 0x1b, 0);
                    this.setFlagData(3, 9, 0);
                }
                if (balance < 5) {
                    this.setFlagData(3, 0x1a, 0);
                    this.setFlagData(3, 8, 0);
                }
                if (balance < 5) {
                    this.setFlagData(3, 0x19, 0);
                    this.setFlagData(3, 7, 0);
                }
                if (balance < 5) {
                    this.setFlagData(3, 0x18, 0);
                    this.setFlagData(3, 6, 0);
                }
                if (balance < 3) {
                    this.setFlagData(3, 0x17, 0);
                    this.setFlagData(3, 5, 0);
                }
                if (balance < 3) {
                    this.setFlagData(3, 0x16, 0);
                    this.setFlagData(3, 4, 0);
                }
                if (balance < 2) {
                    this.setFlagData(3, 0x15, 0);
                    this.setFlagData(3, 3, 0);
                }
                if (balance < 2) {
                    this.setFlagData(3, 20, 0);
                    this.setFlagData(3, 2, 0);
                }
                if (balance < 1) {
                    this.setFlagData(3, 0x13, 0);
                    this.setFlagData(3, 1, 0);
                }
                // If sheet 3 flag 0x5f is set, sheet 2 flag 3 becomes 1. Otherwise, when that flag
                // is already set, it is recomputed as 1 plus one for each of six flags above 2.
                this.getFlag(3, 0x5f, ref flag);
                if (flag > 0) {
                    this.setFlagData(2, 3, 1);
                    return true;
                }
                this.getFlag(2, 3, ref flag);
                if (flag > 0) {
                    short num6 = 1;
                    if (this.checkNegativeAura(14, 0x2a)) {
                        num6 = (short)(num6 + 1);
                    }
                    if (this.checkNegativeAura(15, 0x2d)) {
                        num6 = (short)(num6 + 1);
                    }
                    if (this.checkNegativeAura(0x12, 0x37)) {
                        num6 = (short)(num6 + 1);
                    }
                    if (this.checkNegativeAura(13, 0x27)) {
                        num6 = (short)(num6 + 1);
                    }
                    if (this.checkNegativeAura(5, 0x3b)) {
                        num6 = (short)(num6 + 1);
                    }
                    if (this.checkNegativeAura(5, 60)) {
                        num6 = (short)(num6 + 1);
                    }
                    this.setFlagData(2, 3, num6);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the flag is above 2.
        /// </summary>
        private bool checkNegativeAura(int sheet, int flg) {
            short flag = 0;
            this.getFlag(sheet, flg, ref flag);
            if (flag > 2) {
                return true;
            }
            return false;
        }

        public void setL2SysSE(int no) {
            this.l2core.seManager.playSE(null, no);
        }

        public void bgmFade(float vol, int frame) {
            this.l2core.musicManager.setBaseBGMVolume(vol, frame, false);
        }

        public string getL2SaveDirectory() {
            return this.l2sal.getL2SaveDirectory();
        }

        public string getL2SystemDirectory() {
            return this.l2sal.getL2SystemDirectory();
        }

        public string getL2ConfigDirectory() {
            return this.l2sal.getL2ConfigDirectory();
        }

        public string getBuckersKeyDirectory() {
            return this.l2sal.getBuckersKeyDirectory();
        }

        public void addExp(int num) {
            this.playerst.addExp(num);
        }

        /// <summary>
        /// Also makes the debugger copy flags into items without raising sub-weapon counts.
        /// </summary>
        public void setFlagToItem() {
            this.inc.allFlagToItems();
            this.debuger.setDontSubNumUp();
            this.debuger.setFlagToItem();
        }

        public void setKataribeData(string sheet, string id) {
            this.debuger.setKataribeData(sheet, id);
        }

        public void fieldwActiveDraw(string tx) {
            this.debuger.fieldwActiveDraw(tx);
        }

        public void staticActiveDraw(string tx) {
            this.debuger.staticActiveDraw(tx);
        }

        public void moveActiveDraw(string tx) {
            this.debuger.moveActiveDraw(tx);
        }

        public void enemyActiveDraw(string tx) {
            this.debuger.enemyActiveDraw(tx);
        }

        public void outputDebugText() {
            this.ddop.OutPut();
        }

        public int getSystemKeyNo() {
            return this.now_keysystem_no;
        }

        public void setSystemKeyNo(int no) {
            this.now_keysystem_no = no;
        }

        /// <summary>
        /// Rereads the config data through the save object.
        /// </summary>
        public void changeSystemKey() {
            this.l2sal.getConfigData();
            L2IOERR err = this.l2sal.getErr();
        }

        /// <summary>
        /// Saves the config data through the save object.
        /// </summary>
        public void saveConfigData() {
            this.l2sal.saveConfigData();
            L2IOERR err = this.l2sal.getErr();
        }
    }
}
