/*
 * Runs the title screen as a menu state machine in the task system. Start gathers the text labels
 * and key icons, builds the version string and registers the task, and Init picks the first
 * selection from the save data available. Each frame, Farst handles the idle timeout to the
 * opening demo, the logo animation skip and the state in swi (blinking the selected label and
 * acting on confirm), then advances the colour pulse and calls checkKey for cursor moves. Menus it
 * opens report back through loadcallback or the other callbacks, which restore a selection and
 * re-enable input.
 */
using UnityEngine;
using TMPro;

// タイトル画面制御

public class Title : L2Task.L2TaskSystemBase
{
    //選択
    enum SELECT
    {
        start = 0,
        cont,
        load,
        option,
        exit,
        wait,
        wait_load,
        run_load,
        game_start,
        run_start,
        book,
        system,
        load_stop
    }

    /// <summary>
    /// Current selection or phase. Values from wait onward are internal phases and never appear as
    /// cursor positions.
    /// </summary>
    private SELECT swi;
    /// <summary>
    /// Selection saved when the cursor moves right onto the system item, restored when left is
    /// pressed.
    /// </summary>
    private SELECT swi_bk;

    private Canvas titleCanvas;

    private TextMeshProUGUI tx_start;
    private TextMeshProUGUI tx_cont;
    private TextMeshProUGUI tx_load;
    private TextMeshProUGUI tx_option;
    private TextMeshProUGUI tx_book;
    private TextMeshProUGUI tx_exit;
    private TextMeshProUGUI tx_system;
    private TextMeshProUGUI tx_version;

    /// <summary>
    /// Six key icons. Their count must match the loop bound in drawClothKeys.
    /// </summary>
    private GameObject[] colthkeys;

    /// <summary>
    /// Step applied to color_counter each frame, so a full sweep between 255 and 0 takes about 60
    /// frames (255 / 4.25).
    /// </summary>
    private float canimespeed = 4.25f;

    /// <summary>
    /// Ranges from 0 to 255 and drives the green and blue channels of the selected label, so it
    /// pulses between white and red.
    /// </summary>
    private float color_counter;
    private bool  color_ud_flag;

    /// <summary>
    /// Frame counter for the fades in the demo, wait_load and game_start phases.
    /// </summary>
    private int fadecounter;

    private Animator titleanime;
    private bool start_flag;

    /// <summary>
    /// True while the cursor is on the system item. Only the left key is then handled.
    /// </summary>
    private bool cousorMode;

    /// <summary>
    /// Only the value -1 matters: it stops both the idle timeout and checkKey while a menu, load or
    /// game start is in progress.
    /// </summary>
    private int wait_counter;

    private bool move_opningdemo;

    /// <summary>
    /// Tick count of the last input or state return. The idle check in Farst compares against it.
    /// </summary>
    private long title_time;

    /// <summary>
    /// Makes the first checkKey call fade the master music volume up once.
    /// </summary>
    private bool init_flag;

    /// <summary>
    /// Ensures the book completion checks in Init run once per instance.
    /// </summary>
    private bool book_check_flag;

    /// <summary>
    /// Starts at -1 so the first drawClothKeys call always applies the icon states.
    /// </summary>
    private int nowkeynum;

    /// <summary>
    /// Counts frames in load_stop before ok or cancel are accepted.
    /// </summary>
    private int stoploadtimer;

    // Use this for initialization
    void Start ()
    {
        sys = GameObject.Find("GameSystem").GetComponent<L2Base.L2System>();
        titleCanvas = this.gameObject.GetComponent<Canvas>();
        tx_start   = titleCanvas.transform.Find("TextStart").GetComponent<TextMeshProUGUI>();
        tx_cont    = titleCanvas.transform.Find("TextContinue").GetComponent<TextMeshProUGUI>();
        tx_load    = titleCanvas.transform.Find("TextLoad").GetComponent<TextMeshProUGUI>();
        tx_option  = titleCanvas.transform.Find("TextOption").GetComponent<TextMeshProUGUI>();
        tx_book    = titleCanvas.transform.Find("TextBook").GetComponent<TextMeshProUGUI>();
        tx_exit    = titleCanvas.transform.Find("TextExit").GetComponent<TextMeshProUGUI>();
        tx_system  = titleCanvas.transform.Find("TextSystem").GetComponent<TextMeshProUGUI>();
        
        // Puts the canvas at the main camera's local position.
        this.gameObject.transform.localPosition = sys.getL2SystemCore().mainCamera.transform.localPosition;

        // The options stay hidden until the logo animation ends or is skipped in Farst.
        choiceFontDraw(false);

        titleanime = GameObject.Find("TitleAnimation").GetComponent<Animator>();

        colthkeys = new GameObject[6];

        colthkeys[0] = titleCanvas.transform.Find("Key1").gameObject;
        colthkeys[1] = titleCanvas.transform.Find("Key2").gameObject;
        colthkeys[2] = titleCanvas.transform.Find("Key3").gameObject;
        colthkeys[3] = titleCanvas.transform.Find("Key4").gameObject;
        colthkeys[4] = titleCanvas.transform.Find("Key5").gameObject;
        colthkeys[5] = titleCanvas.transform.Find("Key6").gameObject;

        nowkeynum = -1;

        drawClothKeys();

        cousorMode = false;

        init_flag = true;

        wait_counter = 0;

        move_opningdemo = false;

        title_time = System.DateTime.Now.Ticks;

        GarvoZa.GarvoZaBaseClass script;
        string major;
        string system;
        string rel;
        string steam;

        // Reads the major, system, release and STEAM parts from the Version sheet of the system
        // text script, using the jap column.
        script = sys.getMojiScript(GarvoZa.mojiScriptType.system);

        major  = sys.getMojiText(false, sys.mojiSheetNameToNo("Version", script), sys.mojiIdToNo("Version", "Majer", script), "jap", script);
        system = sys.getMojiText(false, sys.mojiSheetNameToNo("Version", script), sys.mojiIdToNo("Version", "System", script), "jap", script);
        rel    = sys.getMojiText(false, sys.mojiSheetNameToNo("Version", script), sys.mojiIdToNo("Version", "Release", script), "jap", script);
        steam  = sys.getMojiText(false, sys.mojiSheetNameToNo("Version", script), sys.mojiIdToNo("Version", "STEAM", script), "jap", script);


        // If the Version child or its component is missing, the exception is swallowed and no
        // version is shown.
        try {
            tx_version = titleCanvas.transform.Find("Version").GetComponent<TextMeshProUGUI>();

            tx_version.text = "Ver " + major + "." + system + "." + rel + "."+steam;
        }
        catch (System.Exception) {

        }

        sys.setSceneTask(this, -1, true);
    }

    /// <summary>
    /// Shows the first N key icons, where N is sys.getClothesKeyNum(), and hides the rest. A count
    /// of 6 or more shows all six; 0 or less hides all. Nothing is touched when the count is
    /// unchanged.
    /// </summary>
    private void drawClothKeys()
    {
        int idx;
        int flags = sys.getClothesKeyNum();

        if (flags != nowkeynum)
        {
            nowkeynum = flags;
            for(idx=0;idx<6;idx++)
            {
                if (idx < flags)
                {
                    colthkeys[idx].SetActive(true);
                }
                else
                {
                    colthkeys[idx].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Toggles the seven option labels; the version label is not affected.
    /// </summary>
    private void choiceFontDraw(bool flag)
    {
        tx_start.enabled   = flag;
        tx_cont.enabled    = flag;
        tx_load.enabled    = flag;
        tx_option.enabled  = flag;
        tx_book.enabled    = flag;
        tx_exit.enabled    = flag;
        tx_system.enabled  = flag;
    }


    // シーン開始時に処理開始
    public override void Init()
    {
        swi          = SELECT.start;
        color_counter = 255.0f;
        color_ud_flag = false;
        sys.setSysFlag(L2Base.SYSTEMFLAG.TITLENOW);
        sys.delSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);
        sys.setKeyBlock(false);
        initTextColor();
        start_flag = true;

        // Order matters: load is chosen when file data exists, but a memory save then overrides it
        // with cont.
        if(sys.isFileSaveData())
        {
            swi = SELECT.load;
        }
        if (sys.isMemSave())
        {
            swi  = SELECT.cont;
        }
        sys.getL2SystemCore().gameScreenFadeIn(10);
        sys.setFrameMaskColor(1.0f);

        // Runs the book and clear checks only on the first Init of this instance.
        if(!book_check_flag)
        {
            book_check_flag = true;
            sys.checkCompleteBookDatas();
            sys.gameClearZisseki();
        }
    }


    /// <summary>
    /// Resets labels to their resting colours: white if usable, grey 0.5 if not. Off PC, exit and
    /// system are fully transparent, and the cursor never reaches them. On PC, system rests at half
    /// alpha until it is selected.
    /// </summary>
    private void initTextColor()
    { 
        float gcol = 0.5f;

        tx_start.color   = new Color(1f, 1f, 1f);
        if(sys.isMemSave())
        {
            tx_cont.color = new Color(1f, 1f, 1f);
        }
        else
        {
            tx_cont.color    = new Color(gcol, gcol, gcol);
        }
        if (sys.isFileSaveData())
        {
            tx_load.color = new Color(1f, 1f, 1f);
        }
        else
        {
            tx_load.color    = new Color(gcol, gcol, gcol);
        }
        tx_option.color  = new Color(1f, 1f, 1f);

        if (sys.isBooksData())
        {
            tx_book.color = new Color(1f, 1f, 1f);
        }
        else
        {
            tx_book.color    = new Color(gcol, gcol, gcol);
        }
        if (sys.getPlatform() == L2Base.PlatformType.PC)
        {
            tx_exit.color    = new Color(1f, 1f, 1f);
            tx_system.color  = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            tx_exit.color = new Color(0f, 0f, 0f, 0f);
            tx_system.color = new Color(0f, 0f, 0f, 0f);
        }

    }


    private void checkKey()
    {

        float gcol = 0.5f;

        // Fades the master music to full volume on the first call.
        if(init_flag)
        {
            sys.getL2SystemCore().musicManager.masterMusicVolumeFade(1.0f, 1);
            init_flag = false;
        }

        // While on the system item, only left is handled. It restores the half-alpha colour and
        // the saved selection and resets the idle timer.
        if(cousorMode)
        {
            if(sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN))
            {
                sys.getL2SystemCore().seManager.playSE(null, 18);
                tx_system.color = new Color(1f, 1f, 1f, 0.5f);
                swi = swi_bk;
                cousorMode = false;
                title_time = System.DateTime.Now.Ticks;
            }
            return;
        }


        //下
        if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.DOWN))
        {
            title_time = System.DateTime.Now.Ticks;
            sys.getL2SystemCore().seManager.playSE(null, 18);

            // cont and load can be reached even when unusable; Farst shows them dim and ignores
            // ok.
            switch (swi)
            {
                case SELECT.start:
                    tx_start.color = new Color(1f, 1f, 1f);
                    swi = SELECT.cont;
                    break;
                case SELECT.cont:
                    if (sys.isMemSave())
                    {
                        tx_cont.color = new Color(1f, 1f, 1f);
                    }
                    else
                    {
                        tx_cont.color = new Color(gcol, gcol, gcol);
                    }
                    swi = SELECT.load;
                    break;
                case SELECT.load:
                    if(sys.isFileSaveData())
                    {
                        tx_load.color = new Color(1f, 1f, 1f);
                    }
                    else
                    {
                        tx_load.color = new Color(gcol, gcol, gcol);
                    }
                    swi = SELECT.option;
                    break;
                case SELECT.option:
                    tx_option.color = new Color(1f, 1f, 1f);
                    swi = SELECT.book;
                    break;
                case SELECT.book:
                    if (sys.isBooksData())
                    {
                        tx_book.color = new Color(1f, 1f, 1f);
                    }
                    else
                    {
                        tx_book.color = new Color(gcol, gcol, gcol);
                    }

                    if (sys.getPlatform() == L2Base.PlatformType.PC)
                    {
                        swi = SELECT.exit;
                    }
                    else
                    {
                        swi = SELECT.start;
                    }
                    break;
                case SELECT.exit:
                    tx_exit.color = new Color(1f, 1f, 1f);
                    swi = SELECT.start;
                    break;
            }
        }

        //上
        else if(sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.DOWN))
        {
            title_time = System.DateTime.Now.Ticks;

            sys.getL2SystemCore().seManager.playSE(null, 18);

            // Up walks the same order in reverse. From start it wraps to exit on PC, or to book
            // elsewhere.
            switch (swi)
            {
                case SELECT.start:
                    tx_start.color = new Color(1f, 1f, 1f);
                    if (sys.getPlatform() == L2Base.PlatformType.PC)
                    {
                        swi = SELECT.exit;
                    }
                    else
                    {
                        swi = SELECT.book;
                    }
                    break;
                case SELECT.cont:
                    if (sys.isMemSave())
                    {
                        tx_cont.color = new Color(1f, 1f, 1f);
                    }
                    else
                    {
                        tx_cont.color = new Color(gcol, gcol, gcol);
                    }
                    swi = SELECT.start;
                    break;
                case SELECT.load:
                    if (sys.isFileSaveData())
                    {
                        tx_load.color = new Color(1f, 1f, 1f);
                    }
                    else
                    {
                        tx_load.color = new Color(gcol, gcol, gcol);
                    }
                    swi = SELECT.cont;
                    break;
                case SELECT.option:
                    tx_option.color = new Color(1f, 1f, 1f);
                    swi = SELECT.load;
                    break;
                case SELECT.book:
                    if (sys.isBooksData())
                    {
                        tx_book.color = new Color(1f, 1f, 1f);
                    }
                    else
                    {
                        tx_book.color = new Color(gcol, gcol, gcol);
                    }
                    swi = SELECT.option;
                    break;
                case SELECT.exit:
                    tx_exit.color = new Color(1f, 1f, 1f);
                    swi = SELECT.book;
                    break;
            }
        }
        else if(sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN))
        {
            title_time = System.DateTime.Now.Ticks;

            // The right key only acts on PC. It saves the current selection, resets every label
            // colour and moves to the system item.
            if (sys.getPlatform() == L2Base.PlatformType.PC)
            {
                sys.getL2SystemCore().seManager.playSE(null, 18);
                cousorMode = true;
                swi_bk = swi;
                initTextColor();
                swi = SELECT.system;

            }
        }
    }

    private void checkBottom()
    {
    }

    // 毎フレーム行われる処理
    public override bool Farst()
    {

        // Demo fade: this returns early, so nothing else runs. The Opening scene loads exactly
        // once, when fadecounter reaches 121, one frame after the 120-frame fade-out.
        if (move_opningdemo)
        {
            fadecounter++;
            if (fadecounter == 121)
            {
                sys.getL2SystemCore().loadDemoSceane("Opening");
            }
            return true;
        }

        if(wait_counter > -1)
        {
            wait_counter++;

            // Ticks are 100 ns, so dividing by 10,000,000 gives seconds. Example: 61 s idle is
            // 610,000,000 ticks, which gives 61; that exceeds 60 and starts the demo fade.
            if((System.DateTime.Now.Ticks - title_time)/10000000 > 60)
            {
                sys.getL2SystemCore().gameScreenFadeOut(120);
                fadecounter = 0;
                move_opningdemo = true;
                sys.getL2SystemCore().musicManager.masterMusicVolumeFade(0.0f , 100);
            }
        }

        // タイトルロゴアニメーション
        if(start_flag)
        {
            // While the logo animation is under one full play, any key plays the TitleAnimation
            // state and shows the options. Returning true skips menu handling until then.
            if (titleanime.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                if(sys.isAnyKey(L2Base.KEYSTATE.DOWN))
                {
                    titleanime.Play("TitleAnimation");
                    choiceFontDraw(true);
                    start_flag = false;
                }
                return true;
            }
            else
            {
                start_flag = false;
                choiceFontDraw(true);
            }
        }


        switch (swi)
        {
            case SELECT.start:
                // Red stays 1 while green and blue follow color_counter, giving the white-to-red
                // blink.
                tx_start.color = new Color(1f, color_counter / 255f, color_counter / 255f);
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    sys.getL2SystemCore().seManager.playSE(null, 0);
                    swi = SELECT.game_start;

                    // Starts a new game: 60-frame fade-out and BGM fade, play times cleared and
                    // input disabled. game_start then waits more than 60 frames.
                    sys.getL2SystemCore().gameScreenFadeOut(60);

                    sys.getL2SystemCore().musicManager.setBaseBGMVolume(0f, 60 ,false);

                    fadecounter = 0;
                    sys.setSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MASKFULLON);

                    sys.clearPlayTimes();

                    wait_counter = -1;

                    sys.gameStat();

                    return true;
                }
                break;
            case SELECT.cont:
                if(sys.isMemSave())
                {
                    tx_cont.color = new Color(1f, color_counter / 255f, color_counter / 255f);
                    if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                    {
                        sys.getL2SystemCore().seManager.playSE(null, 0);
                        // Continue: loads the memory save, fades out for 10 frames and moves to
                        // wait_load, which runs the load steps after the fade.
                        sys.memLoad();
                        sys.setSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MASKFULLON);
                        swi = SELECT.wait_load;

                        sys.getL2SystemCore().gameScreenFadeOut(10);
                        fadecounter = 0;
                        sys.setContinuePlayTIme();
                        wait_counter = -1;

                        sys.runLoad();

                        return true;

                    }
                }
                else
                {
                    // Unusable continue: red 0.5 and halved green and blue give a dim blink, and
                    // ok is ignored.
                    tx_cont.color = new Color(0.5f, color_counter/255f/2f, color_counter / 255f/2f);
                }
                break;
            case SELECT.load:
                tx_load.color = new Color(1f, color_counter / 255f, color_counter / 255f);
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    // The "title" tag is what loadcallback checks before acting. swi stays at wait
                    // until that callback changes it.
                    sys.openSaveAndLoadCanvas(L2Menu.SAVELOAD.load, loadcallback, "title", 0f, 0f, 0);
                    swi = SELECT.wait;
                    wait_counter = -1;
                    title_time = System.DateTime.Now.Ticks;

                    sys.setSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MASKFULLON);


                    return true;

                }
                break;
            case SELECT.option:
                tx_option.color = new Color(1f, color_counter / 255f, color_counter / 255f);
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    sys.getL2SystemCore().seManager.playSE(null, 33);

                    // The callback must be registered before openMenuNF, since it restores the
                    // option selection when the menu ends. Book and system below follow the same
                    // pattern with menus 5 and 6.
                    sys.setEndOfTitleMenusMet(optionCallBack);

                    // 画面立ち上げ処理
                    sys.openMenuNF(7);

                    swi = SELECT.wait;
                    wait_counter = -1;
                    title_time = System.DateTime.Now.Ticks;

                    return true;
                }
                break;
            case SELECT.book:
                if (sys.isBooksData())
                {
                    tx_book.color = new Color(1f, color_counter / 255f, color_counter / 255f);
                    if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                    {
                        sys.getL2SystemCore().seManager.playSE(null, 33);

                        // Exports the book flags before the book menu opens.
                        sys.exportBookFlags();

                        sys.setEndOfTitleMenusMet(bookCallBack);

                        // 画面立ち上げ処理
                        sys.openMenuNF(5);

                        swi = SELECT.wait;
                        wait_counter = -1;
                        title_time = System.DateTime.Now.Ticks;

                        return true;
                    }
                }
                else
                {
                    tx_book.color = new Color(0.5f, color_counter / 255f / 2f, color_counter / 255f / 2f);
                }
                break;
            case SELECT.exit:
                tx_exit.color = new Color(1f, color_counter / 255f, color_counter / 255f);
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    // Application.Quit does nothing inside the Unity editor.
                    Application.Quit();
                }
                break;
            // Nothing happens here; a callback moves swi out of this state.
            case SELECT.wait:
                break;
            case SELECT.wait_load:
                fadecounter++;
                // The 11th frame after the fade starts (fadecounter 11 > 10). It leaves the title
                // flag, runs the load and the completion checks, and imports the book flags.
                if(fadecounter > 10)
                {
                    sys.delSysFlag(L2Base.SYSTEMFLAG.TITLENOW);
                    sys.setSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);
                    swi = SELECT.run_load;

                    sys.runLoad();
                    sys.itemCompleteCheck();
                    sys.softCompleteCheck();
                    sys.inportAllBookFlag();
                }
                break;
            case SELECT.run_load:
                // Waits until the MASKFULLON flag is set and the async load is done, then closes
                // the menu and activates the async scene.
                if(sys.checkSysFlag(L2Base.SYSTEMFLAG.MASKFULLON) != 0)
                {
                    if(sys.getL2SystemCore().isAsyncLoadDone())
                    {
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);
                        sys.closeMenuNF();

                        swi = SELECT.wait;

                        sys.getL2SystemCore().setAsyncScene(true);

                    }

                }
                break;
            case SELECT.game_start:
                fadecounter++;
                // On the 61st frame, it forces loading animation mode 0, shows the loading
                // animation and leaves the title flag.
                if(fadecounter > 60)
                {
                    sys.getL2SystemCore().setForceLoadAnimeMode(0);
                    sys.getL2SystemCore().showLoadingAnime();
                    sys.delSysFlag(L2Base.SYSTEMFLAG.TITLENOW);
                    swi = SELECT.run_start;
                }
                break;
            case SELECT.run_start:
                if(sys.checkSysFlag(L2Base.SYSTEMFLAG.MASKFULLON) != 0)
                {
                    if(sys.getL2SystemCore().isAsyncLoadDone())
                    {
                        sys.delSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);
                        swi = SELECT.wait;

                        sys.getL2SystemCore().setAsyncScene(true);
                    }
                }
                break;
            case SELECT.system:
                tx_system.color = new Color(1f, color_counter / 255f, color_counter / 255f);
                if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                {
                    sys.getL2SystemCore().seManager.playSE(null, 33);

                    sys.setEndOfTitleMenusMet(sysConfigCallBack);

                    // 画面立ち上げ処理
                    sys.openMenuNF(6);

                    swi = SELECT.wait;
                    wait_counter = -1;
                    title_time = System.DateTime.Now.Ticks;

                    return true;
                }
                break;
            case SELECT.load_stop:
                stoploadtimer++;
                // Ok or cancel only count once more than 60 frames have passed since the error was
                // shown. They then return to load with input and the idle timer re-enabled.
                if(stoploadtimer > 60)
                {
                    if(sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN) ||
                       sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                    {
                        swi = SELECT.load;
                        wait_counter = 0;
                        title_time = System.DateTime.Now.Ticks;
                    }
                }
                break;
        }

        // Triangle wave: it rises to 255 and falls below 0, clamping and reversing direction at
        // each end.
        if (color_ud_flag)
        {
            color_counter += canimespeed;
            if (color_counter >= 255f)
            {
                color_counter = 255.0f;
                color_ud_flag = false;
            }
        }
        else
        {
            color_counter -= canimespeed;
            if (color_counter < 0f)
            {
                color_counter = 0f;
                color_ud_flag = true;
            }
        }

        if (wait_counter > -1)
        {
            // Cursor keys are ignored while a menu, load or game start is pending, and during the
            // wait phases.
            if (swi != SELECT.wait && swi != SELECT.wait_load && swi != SELECT.game_start)
            {
                checkKey();
            }
        }

        // Refreshes the key icons every frame, but they only change when the count changes.
        drawClothKeys();

        return true;
    }

    public void loadcallback(string st)
    {
        if (st == "title") {

             if (sys.isLoadBuffinData())
            {
                if (sys.getSaveLoadErrCode() == L2IO.L2IOERR.Non)
                {
                    swi = SELECT.wait_load;
                    sys.getL2SystemCore().gameScreenFadeOut(10);
                    fadecounter = 0;
                    return;
                }
                else
                {
                    stoploadtimer = 0;

                    sys.drawErrorCode(sys.getSaveLoadErrCode());
                    swi = SELECT.load_stop;
                }

            }
            else
            {
                // With no loaded data, the cursor goes back to load.
                swi = SELECT.load;
            }

            wait_counter = 0;
            title_time = System.DateTime.Now.Ticks;
        }
    }

    /// <summary>
    /// Each menu callback restores the item that opened the menu and ignores data.
    /// </summary>
    public void bookCallBack(int data)
    {
        swi = SELECT.book;
        callBackEnd();
    }

    public void sysConfigCallBack(int data)
    {
        swi = SELECT.system;
        callBackEnd();
    }

    public void optionCallBack(int data)
    {
        swi = SELECT.option;
        callBackEnd();
    }

    /// <summary>
    /// Re-enables input and the idle timer, then closes the open menu.
    /// </summary>
    private void callBackEnd()
    {
        wait_counter = 0;
        title_time = System.DateTime.Now.Ticks;

        sys.closeMenuNF();

    }


    // 吹っ飛ばされる時の処理
    public override void Hit()
    {

    }

    public override bool Back()
    {
        return true;
    }

    // シーン終了時の処理
    public override void Final()
    {
        // Clears the title flag when the scene task ends.
        sys.delSysFlag(L2Base.SYSTEMFLAG.TITLENOW);
    }

    public override void pause(int level)
    {

    }

}
