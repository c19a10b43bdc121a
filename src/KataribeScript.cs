/*
 * Drives a kataribe talk scene on its own copy of a canvas prefab. setOption loads the sheet and
 * animators and runs the sheet's "firstTalk" entry through the first-line script runner. Init
 * looks up the UI parts once, and Init2 resets the per-visit state and starts the entrance. Farst
 * then advances a state machine held in sta: entrance (50/52/51), text display (0), waiting for
 * input (1), two- or three-way choices (20/25, 30/35), queued item dialogs (200/205), the log
 * window (300/310) and the exit fade (127-129), ending at 10000. The overridden callbacks only set
 * fields (branch data, page target, random target, item queue, exit permission) that
 * setKataribeTalk and Farst read afterwards.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using L2Base;
using L2Shops;
using System;

public class KataribeScript : ShopTask
{
    /// <summary>
    /// Prefab cloned in Awake; the clone, not this reference, is what the scene shows and edits.
    /// </summary>
    public Canvas thisCanvas;

    /// <summary>
    /// The clone of thisCanvas and its "moveobj" child; every lookup in Init and Init2 goes through
    /// the child, so the prefab must keep that name.
    /// </summary>
    Canvas maincanvas_canvas;
    GameObject maincanvas;
    /// <summary>
    /// Init and Init2 both read maincanvas, so this clone must exist before either of them is
    /// called.
    /// </summary>
    void Awake(){
        this.maincanvas_canvas = Instantiate(this.thisCanvas);
        this.maincanvas_canvas.transform.SetParent(this.transform);
        this.maincanvas = this.maincanvas_canvas.transform.Find("moveobj").gameObject;
    }

    /// <summary>
    /// Set in Init and cleared on the next Farst call, which uses it to move this object to the
    /// world origin once.
    /// </summary>
    bool farst_f;

    private L2SystemCore sysCore;

    /// <summary>
    /// Number of Farst calls for opening or closing the shop window; the counter steps by one per
    /// call, so the scale changes by 1/30 each call.
    /// </summary>
    private const float wakuAnimeTime = 30f;

    /// <summary>
    /// Scale factor shared by both window animations; each recomputes it before writing wakuScale,
    /// so neither depends on the other's value.
    /// </summary>
    private float wakuSize;
    private float wakuanimecounter;
    /// <summary>
    /// 0 idle, 1 opening (counting up to wakuAnimeTime), 2 closing (counting down); Farst sets it
    /// back to 0 when the animation ends.
    /// </summary>
    private int wakuanimecounter_flag;

    /// <summary>
    /// Player window counter: it counts up to 25 while opening, but callers start closing from 10,
    /// so opening takes 25 calls and closing 9.
    /// </summary>
    private float playerwakucounter;

    private int playerwakucounter_flag = 0;

    /// <summary>
    /// bgm is the music number given to initShop, negative meaning no music; fadeCount counts Farst
    /// calls during the exit fade up to 60.
    /// </summary>
    private int bgm,fadeCount;

    /// <summary>
    /// Scratch vector written to the window transforms; localScale receives a copy, since Vector3
    /// is a struct.
    /// </summary>
    private Vector3 wakuScale = new Vector3();

    /// <summary>
    /// True while cancel may leave the scene; exitCallBack clears it, outCallBack sets it, and it
    /// also decides which help bar is shown.
    /// </summary>
    private bool exit;

    TextMeshProUGUI kataribe_name;

    /// <summary>
    /// Set by pageCallBack when the script asks for a page break; next_talk holds the id that ok
    /// jumps to in state 1.
    /// </summary>
    private bool page_flag;

    private string next_talk;

    Image pageCur;

    /// <summary>
    /// Set only by nobuCallBack and cleared in Init2; while set, state 0 does not turn the info bar
    /// on and the help bar uses index 2 instead of 3.
    /// </summary>
    private bool outcommand;

    Image shopTalkWindowTail;
    Image playerTalkWindowTail;

    Transform shoptalktrans;
    Transform playertalktrans;

    /// <summary>
    /// Index-aligned arrays of three: playertalk holds the choice texts and playerchoice the cursor
    /// images beside them.
    /// </summary>
    TextMeshProUGUI[] playertalk = null;
    Image[] playerchoice = null;
    BackAnime ba = null;

    bool enteranimeflag;

    /// <summary>
    /// Sheet of a pending choice; a non-null value after a script run is what makes state 0 open
    /// the choice window. setKataribeTalk clears it before running a script.
    /// </summary>
    string bsheet;

    /// <summary>
    /// Choice text ids; a null third entry (set by branch2) selects the two-way states 20/25,
    /// otherwise 30/35.
    /// </summary>
    string[] bmess = null;

    string[] bjump = null;

    /// <summary>
    /// Selected choice, -1 meaning none is shown; it indexes bjump when ok is pressed.
    /// </summary>
    int bcursol;

    /// <summary>
    /// Set by the branch callbacks during a script run and cleared at the end of setKataribeTalk,
    /// so within that method it tells whether the line just run ends in a choice.
    /// </summary>
    bool bonflag;

    /// <summary>
    /// Target chosen by randCallBack; setKataribeTalk runs it right after the first script run when
    /// rand_flag is set.
    /// </summary>
    string randid;
    string randtab;

    bool rand_flag;

    /// <summary>
    /// True while queued item dialogs remain to be shown; takeCallBack sets it and state 205 clears
    /// it once the queue is used up.
    /// </summary>
    bool dialg_flag;
    /// <summary>
    /// Up to 10 item ids queued by takeCallBack; counter is the next slot to show and counter_end
    /// the last filled slot, so nothing is left to show once counter exceeds end.
    /// </summary>
    string[] itemIdBuff = null;
    int itemIdBuff_counter;
    int itemIdBuff_counter_end;

    /// <summary>
    /// State to return to once the queued item dialogs have closed; calldialog records it from the
    /// state that calls it.
    /// </summary>
    int next_sta_no;

    private Text gold_text,wait_text;

    /// <summary>
    /// Eight help bar objects, at most one of them active at a time through choiceHelpBar.
    /// </summary>
    GameObject[] helpbars;

    /// <summary>
    /// True until the first setOption; guards the one-time lookups in initShop and chooses between
    /// sys.setTask and a direct Init2 call.
    /// </summary>
    private bool initFlag = true;

    /// <summary>
    /// Looks up the system objects only while initFlag is set, which setOption clears, so on the
    /// first visit this must run before setOption uses sys; the music number and dialog mode are
    /// set on every call.
    /// </summary>
    public override void initShop(int bgmNo = -1)
    {
        if(initFlag){
            sys = GameObject.Find("GameSystem").GetComponent<L2System>() as L2System;
            sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
            getPlayerPrefab(sys);
        }
        bgm = bgmNo;
        sysCore.setDialogMode(2);
    }

    /// <summary>
    /// Prepares a visit for one sheet. master_flag is set before the firstTalk run, so a clear from
    /// setNoCharCallBack during that run is still in place when Init2 reads it. The first visit
    /// hands this task to sys.setTask; later visits reuse the UI looked up in Init and restart
    /// through Init2.
    /// </summary>
    public override void setOption(string sheetn, GameObject anime_main, GameObject anime_sub, GameObject anime_char)
    {
        sheet_name = sheetn;
        getAnimator(anime_main, anime_sub, anime_char);

        rand_flag = false;

        master_flag = true; //キャラ表示設定

        fminanim = null;
        fsubanim = null; //背景アニメパターンリセット
        fcanim = null; //キャラクターアニメパターンリセット

        setCallBacks();

        string id = "firstTalk";

        // Runs firstTalk through runScriptLineFirst; setKataribeTalk later runs the same id again
        // through script_run when state 51 is reached.
        script_oneLine_run(ref sheetn, ref id);

        if(initFlag){
            sys.setTask(this, -1, true);
            initFlag = false;
        }else{
            Init2();
        }
    }

    public override void Init()
    {

        sta = 0;

        farst_f = true;

        Vector3 bufpos = new Vector3();
        // The position is copied out, edited and written back because localPosition returns a
        // copy; only z changes, to 600.
        bufpos = maincanvas.transform.localPosition;
        bufpos.z = 600f;
        maincanvas.transform.localPosition = bufpos;
        
        // Registers with sys the ShopTask found on the parent of dialog canvas 2, the same dialog
        // mode number that initShop sets.
        sys.setKataribeScript(sys.getL2SystemCore().getDialogCanvas(2).transform.parent.GetComponent<ShopTask>());
        
        // All the arrays here have three slots to match the three choice slots; later indexing
        // stays within 0..2.
        ba = new BackAnime();
        bjump = new string[3];
        bmess = new string[3];
        playerchoice = new Image[3];
        playertalk = new TextMeshProUGUI[3];

        // Every lookup below is by child name under maincanvas, so renaming a child in the prefab
        // breaks Init with a null reference.
        anim = maincanvas.transform.Find("animationBox").GetComponent<Animator>();

        mainp = maincanvas.transform.Find("animationBox").transform.Find("mainPoint").GetComponent<Transform>();

        subp = maincanvas.transform.Find("animationBox").transform.Find("subPoint").GetComponent<Transform>();

        kataribe_name = maincanvas.transform.Find("talkName").GetComponent<TextMeshProUGUI>();

        maintext = maincanvas.transform.Find("ShopkeeperWindow").transform.Find("TextShopkeeper").GetComponent<TextMeshProUGUI>();

        pageCur = maincanvas.transform.Find("ShopkeeperWindow").transform.Find("TalkCursol").GetComponent<Image>();

        shoptalktrans = maincanvas.transform.Find("ShopkeeperWindow").transform;

        playertalktrans = maincanvas.transform.Find("PlayerWindow").transform;

        shopTalkWindowTail = maincanvas.transform.Find("ShopkeeperTail").GetComponent<Image>();

        playerTalkWindowTail = maincanvas.transform.Find("PlayerTail").GetComponent<Image>();

        playerchoice[0] = maincanvas.transform.Find("TalkCursol1").GetComponent<Image>();
        playerchoice[1] = maincanvas.transform.Find("TalkCursol2").GetComponent<Image>();
        playerchoice[2] = maincanvas.transform.Find("TalkCursol3").GetComponent<Image>();

        playertalk[0] = maincanvas.transform.Find("PlayerWindow").transform.Find("TextYes").GetComponent<TextMeshProUGUI>();
        playertalk[1] = maincanvas.transform.Find("PlayerWindow").transform.Find("TextNo").GetComponent<TextMeshProUGUI>();
        playertalk[2] = maincanvas.transform.Find("PlayerWindow").transform.Find("TextEx").GetComponent<TextMeshProUGUI>();

        gold_text = maincanvas.transform.Find("ValueIcons").transform.Find("Gold").transform.Find("Value_g").GetComponent<Text>();       
        wait_text = maincanvas.transform.Find("ValueIcons").transform.Find("Weight").transform.Find("Value_w").GetComponent<Text>();   

        enteranimeflag = false;
        // Runs after the Gold and Weight text lookups above, since once ValueIcons is moved under
        // subPoint it can no longer be found from maincanvas; the stored Text references stay
        // valid.
        maincanvas.transform.Find("ValueIcons").transform.SetParent(subp.transform);

        itemIdBuff = new string[10];

        helpbars = new GameObject[8];
        helpbars[0] = maincanvas.transform.Find("helpBar").transform.Find("HelpText1").gameObject;
        helpbars[1] = maincanvas.transform.Find("helpBar").transform.Find("HelpText2").gameObject;
        helpbars[2] = maincanvas.transform.Find("helpBar").transform.Find("HelpText3").gameObject;
        helpbars[3] = maincanvas.transform.Find("helpBar").transform.Find("HelpText4").gameObject;
        helpbars[4] = maincanvas.transform.Find("helpBar").transform.Find("HelpText5").gameObject;
        helpbars[5] = maincanvas.transform.Find("helpBar").transform.Find("HelpText6").gameObject;
        helpbars[6] = maincanvas.transform.Find("helpBar").transform.Find("HelpText7").gameObject;
        helpbars[7] = maincanvas.transform.Find("helpBar").transform.Find("HelpText8").gameObject;

        Init2();
    }

    /// <summary>
    /// Activates only helpbars[no] and deactivates the other seven; any value outside 0..7, such as
    /// the -1 used by Init2, hides all of them.
    /// </summary>
    private void choiceHelpBar(int no)
    {
        for(int i=0 ; i < 8 ; i ++){
            if(i==no){
                helpbars[i].SetActive(true);
            }else{
                helpbars[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The local named wait holds the Gold count and goes to gold_text, and the one named gold
    /// holds Weight and goes to wait_text, so each text shows its own item.
    /// </summary>
    private void gold_wait_num_draw()
    {
        int wait = sys.getItemNum("Gold");
        int gold = sys.getItemNum("Weight");
        gold_text.text = L2Math.numToText(wait,3);
        wait_text.text = L2Math.numToText(gold,3);
    }

    /// <summary>
    /// Resets all the state a visit uses, so it runs both at the end of Init and directly from
    /// setOption on later visits; it leaves the scene in state 50 with the shop window opening and
    /// the entrance animations started.
    /// </summary>
    private void Init2()
    {
        outcommand = false;

        page_flag = false;

        // Cancel may leave until the script calls exitCallBack.
        exit = true;

        animbase_flag = false;
        anim_flag = false;
        animchar_flag = false;

        bunsyoubuff_count = 0;

        // Starts this visit's log record with id 1 and the current scene and view.
        bunsyoubuff.id = 1;

        bunsyoubuff.field_no = sys.getL2SystemCore().SceaneNo;
        
        bunsyoubuff.view_sheet_name = sys.getL2SystemCore().ScrollSystem.roomSetter.viewNameSheet;
        bunsyoubuff.view_id = sys.getL2SystemCore().ScrollSystem.getCurrentView().viewNameId; 

        transform.SetParent(sys.transform);

        maintext.text = string.Empty;

        // Both speech windows start at zero scale; the shop window counters below grow it from
        // here.
        shoptalktrans.localScale = Vector3.zero;
        playertalktrans.localScale = Vector3.zero;

        pageCur.enabled = false;

        // -1 hides all three choice cursors and leaves the texts white.
        bcursol = -1;

        setBranchCursol();

        branchTalkClear();

        // With master_flag off there is no character: the Image child is hidden, the name is blank
        // and no name is written to the log record.
        if(master_flag){
            maincanvas.transform.Find("Image").gameObject.SetActive(true);

            // The name comes from the sheet's "talkName" entry in the current language.
            kataribe_name.text = sys.getMojiText(true,sys.mojiSheetNameToNo(sheet_name,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe)),sys.mojiIdToNo(sheet_name,"talkName",sys.getMojiScript(GarvoZa.mojiScriptType.kataribe)),sys.getNowLangage(),sys.getMojiScript(GarvoZa.mojiScriptType.kataribe));

            bunsyoubuff.name_sheet = sheet_name;
            bunsyoubuff.name_id = "talkName";

        }else{
            maincanvas.transform.Find("Image").gameObject.SetActive(false);
            
            kataribe_name.text = string.Empty;
        }

        sysCore.setMenuCameraActive(true);
        maincanvas_canvas.GetComponent<Canvas>().worldCamera = sys.getMenuCamera();
        maincanvas_canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        maincanvas_canvas.GetComponent<Canvas>().planeDistance = 1;
        
        ani_Main.transform.SetParent(mainp.transform);
        ani_Main.transform.localPosition = Vector3.zero;
        ani_Main.transform.localScale = allone;

        ani_Sub.transform.SetParent(subp.transform);
        ani_Sub.transform.localPosition = Vector3.zero;
        ani_Sub.transform.localScale = allone;

        if(ani_Char != null){
            ani_Char.transform.SetParent(subp.transform);
            ani_Char.transform.localPosition = Vector3.zero;
            ani_Char.transform.localScale = allone;
        }

        // Flag 1 opens the shop window over wakuAnimeTime calls; the player window stays idle
        // until a choice is shown.
        wakuSize = 0f;
        wakuanimecounter = 0f;
        wakuanimecounter_flag = 1;

        playerwakucounter = 0f;
        playerwakucounter_flag = 0;

        shopTalkWindowTail.enabled = false;
        playerTalkWindowTail.enabled = false;

        // State 50 waits for the music start and the entrance animation before showing the first
        // talk.
        sta = 50;

        enteranimeflag = true;

        setAnimeBase("shopEnter");

        // setOption reset fcanim to null before the firstTalk run, so a non-null value here was
        // set after that reset and replaces the default entrance animation.
        if(fcanim != null){
            setAnimePlayer(fcanim);
        }else{
            setAnimePlayer("shopEnter");
        }

        if(fminanim != null) main_anim.Play(fminanim,0,0f);
        if(fsubanim != null) sub_anim.Play(fsubanim,0,0f);

        sys.setMenuCameraActive(true);

        // No choice is pending at the start of a visit.
        bsheet = null;

        dialg_flag = false;

        itemIdBuff_counter = 0;
        itemIdBuff_counter_end = 0;

        // The item queue is emptied only here, once per visit; takeCallBack never frees a slot.
        for(int i=0;i<10;i++){ 
            itemIdBuff[i] = null;
        }

        gold_wait_num_draw();

        bonflag = false;

        choiceHelpBar(-1);

        // These flags stay set for the whole visit; state 129 and Final clear them.
        sys.setSysFlag(SYSTEMFLAG.MENUOPEN);
        sys.setSysFlag(SYSTEMFLAG.SHOPING);
    }

    private void branchTalkClear()
    {
        playertalk[0].text = string.Empty;
        playertalk[1].text = string.Empty;
        playertalk[2].text = string.Empty;
    }

    /// <summary>
    /// Hides the character for this visit; nothing here sets master_flag back until the next
    /// setOption.
    /// </summary>
    public override bool setNoCharCallBack()
    {
        master_flag = false;
        return true;
    }

    /// <summary>
    /// Shows one talk entry: runs its script, then the randomly chosen entry if randCallBack was
    /// called, records the id in the log, loads the text for onTalkMess and picks the help bar.
    /// bonflag has to be read before the last line clears it, because the branch callbacks set it
    /// during the script run.
    /// </summary>
    public void setKataribeTalk(string tab,string id)
    {
        // Clearing bsheet here means only a choice set up by this script run can open the choice
        // window in state 0.
        bsheet = null;
        script_run(ref tab,ref id);

        // When the random target runs, tab and id are replaced, so the text shown and the id
        // logged are those of the random entry.
        if(rand_flag){
            tab = randtab;
            id = randid;
            rand_flag = false;
            script_run(ref tab,ref id);
        }
        // The first entry after a reset is always logged, later ones only if their script set up
        // no choice. Example: count 0 and a line ending in a choice is stored at slot 0; a second
        // such line at count 1 is skipped.
        if(sys.checkSysFlag (SYSTEMFLAG.BUNBLOCK) == 0){
            if(bunsyoubuff_count == 0){
                bunsyoubuff.main_sheet = tab;
                bunsyoubuff.kataribe_text[bunsyoubuff_count] = id;
                bunsyoubuff_count++;
            }else if(!bonflag){
                bunsyoubuff.main_sheet = tab;
                bunsyoubuff.kataribe_text[bunsyoubuff_count] = id;
                bunsyoubuff_count++;
            }
        }

        // Fetches the text in the current language and splits it into analyzebuff, which
        // onTalkMess displays.
        talkbuff = sys.getMojiText(true,sys.mojiSheetNameToNo(tab,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe)),sys.mojiIdToNo(tab,id,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe)),sys.getNowLangage(),sys.getMojiScript(GarvoZa.mojiScriptType.kataribe));
        sys.mojiAnalyze(talkbuff,ref analyzebuff);


        // talknum 1 restarts the message display; state 0 waits for onTalkMess to return -1.
        talknum = 1;
        dontkey = false;

        sys.setKataribeData(tab,id);

        // With a choice pending, bars 4-7 are picked by exit and by element 3 of getSoftLive;
        // without one, 0 for a page break, 1 when leaving is blocked, otherwise 2 or 3; with no
        // character always 2. Example: no choice, exit true, no page, element 3 true, outcommand
        // false gives bar 3.
        if(master_flag){
            if(bonflag){
                if(exit){
                    if(sys.getSoftLive(sys.isNowSoftSet())[3]){
                        choiceHelpBar(7);
                    }else{
                        choiceHelpBar(6);
                    }
                }else{
                    if(sys.getSoftLive(sys.isNowSoftSet())[3]){
                        choiceHelpBar(5);
                    }else{
                        choiceHelpBar(4);
                    }
                }
            }else{
                if(exit){
                    if(page_flag){
                        choiceHelpBar(0);
                    }else if(sys.getSoftLive(sys.isNowSoftSet())[3]){
                        if(!outcommand){
                            choiceHelpBar(3);
                        }else{
                            choiceHelpBar(2);
                        }
                    }else{
                        choiceHelpBar(2);
                    }
                }else{
                    choiceHelpBar(1);
                }
            }
        }else{
            choiceHelpBar(2);
        }
        bonflag = false;
    }


    /// <summary>
    /// Runs script lines from sheet/id until runScriptLine returns false; both are passed by ref so
    /// a line can redirect the next lookup, and the caller's variables end up holding the last
    /// sheet and id. KATARIBESCP is set while it runs.
    /// </summary>
    private bool script_run(ref string sheet,ref string id_name)
    {
        sys.setSysFlag(SYSTEMFLAG.KATARIBESCP);

        try{
            int scriptDataS,scriptDataG;
            do{     
                    scriptDataS = sys.mojiSheetNameToNo(sheet,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe));
                    scriptDataG = sys.mojiIdToNo(sheet,id_name,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe));
            }while(sys.runScriptLine(sys.getMojiScriptData(scriptDataS,scriptDataG,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe)),scriptDataS,scriptDataG,ref sheet,ref id_name));
        }catch(System.Exception e){
            print("語り部スクリプトエラー SheetName = " + sheet + " IDName" + id_name);
            sys.L2Print(e.Message);
            return false;
        }

        // Gold and weight are redrawn after each successful script run.
        gold_wait_num_draw();
        sys.delSysFlag(SYSTEMFLAG.KATARIBESCP);
        return true;
    }

    /// <summary>
    /// Same loop as script_run but through runScriptLineFirst and without a catch, so an exception
    /// reaches setOption; it always returns true.
    /// </summary>
    private bool script_oneLine_run(ref string sheet,ref string id_name)
    {
        sys.setSysFlag(SYSTEMFLAG.KATARIBESCP);

        int scriptDataS,scriptDataG;
        do{     
                scriptDataS = sys.mojiSheetNameToNo(sheet,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe));
                scriptDataG = sys.mojiIdToNo(sheet,id_name,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe));
        }while(sys.runScriptLineFirst(sys.getMojiScriptData(scriptDataS,scriptDataG,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe)),scriptDataS,scriptDataG,ref sheet,ref id_name));

        sys.delSysFlag(SYSTEMFLAG.KATARIBESCP);
        return true;
    }

    /// <summary>
    /// Maps both ids to their numbers, draws a float between them and adds 0.5 before truncating,
    /// which rounds to the nearest number. Example: numbers 10 and 12 give a float in 10..12,
    /// shifted to 10.5..12.5, so 11 comes from a span of width 1 and 10 and 12 from half-width
    /// spans. The chosen id is only stored; setKataribeTalk runs it afterwards.
    /// </summary>
    public override bool randCallBack(string sheet,string stid,string endid)
    {
        randtab = sheet;
        int id_st = sys.mojiIdToNo(sheet,stid,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe));
        int id_end = sys.mojiIdToNo(sheet,endid,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe));
        float rand = UnityEngine.Random.Range((float)id_st,(float)id_end);
        rand += 0.5f;
        int nextid = (int)rand;
        randid = sys.mojiNoToId(sheet,nextid,sys.getMojiScript(GarvoZa.mojiScriptType.kataribe));
        rand_flag = true;
        return true;
    }

    /// <summary>
    /// Only records the target; the page cursor appears in state 0 and ok in state 1 jumps to
    /// next_talk.
    /// </summary>
    public override bool pageCallBack(string id)
    {
        page_flag = true;
        next_talk = id;
        return true;
    }

    /// <summary>
    /// Puts itemid in the first empty slot. Slots fill in order and are not freed until Init2, so
    /// an id already queued is met before the first null and the loop stops, ignoring it; when all
    /// 10 slots hold other ids the item is dropped. Example: slots 0-1 hold A and B, dialg_flag
    /// false, taking C stores it at 2 with counter = end = 2.
    /// </summary>
    public override bool takeCallBack(string itemid,string sheet)
    { 
        for(int i=0;i<10;i++){ 
           if(itemIdBuff[i] != itemid){
                if(itemIdBuff[i] == null){
                    itemIdBuff[i] = itemid;
                    if(!dialg_flag){
                        itemIdBuff_counter = i;
                        itemIdBuff_counter_end = i;
                    }else{
                        itemIdBuff_counter_end = i;
                    }
                    dialg_flag = true;
                    break;
                }
           }else{
            break;
           }
        }
        return true;
    }

    /// <summary>
    /// Returns false once every queued item has been shown (counter past end), which state 205 uses
    /// to end the dialog sequence. Otherwise it records the return state if one is given, opens the
    /// next item's dialog on an ok or cancel press, advances the counter and moves to state 200
    /// whether or not a key was pressed.
    /// </summary>
    private bool calldialog(int next_sta)
    {
        if(itemIdBuff_counter > itemIdBuff_counter_end) return false;

        if(next_sta > -1)next_sta_no = next_sta;

        if(sys.getL2Keys(L2KEYS.ok,KEYSTATE.DOWN) || sys.getL2Keys(L2KEYS.cancel,KEYSTATE.DOWN)){

            // Ankh jewels and maps are passed to the menu under one fixed name each and other
            // items under their own id; the second setMess names this caller.
            if(sys.isAnkJewel(itemIdBuff[itemIdBuff_counter])){
                sys.getMenuObjectNF(1).setMess("Ankh Jewel");
            }else if(sys.isMap(itemIdBuff[itemIdBuff_counter])){
                sys.getMenuObjectNF(1).setMess("Map");
            }else{
                sys.getMenuObjectNF(1).setMess(itemIdBuff[itemIdBuff_counter]);
            }
            sys.getMenuObjectNF(1).setMess("kataribe");
            sys.getMenuObjectNF(1).StartSwitch();
            sys.getL2SystemCore().seManager.playSE(null,39);
            itemIdBuff_counter ++;
        }

        sta = 200;

        return true;
    }

    /// <summary>
    /// Only "itemd" is handled, ending the current item dialog through takeOff; any other message
    /// returns false.
    /// </summary>
    public override bool setMess(string mess)
    {
        bool retBool = false;

        if(mess == "itemd"){
            takeOff();
            retBool = true;
        }

        return retBool;
    }

    /// <summary>
    /// State 205 makes the next Farst call check whether more items remain; ITDLRBLOCK is cleared
    /// here.
    /// </summary>
    public void takeOff()
    {
        sta = 205;
        sys.delSysFlag(SYSTEMFLAG.ITDLRBLOCK);
    }

    /// <summary>
    /// Stores a three-way choice for state 0 to open and sets bonflag, so setKataribeTalk shows a
    /// choice help bar and skips logging the entry.
    /// </summary>
    public override bool branch3(string sheet,string mess1,string mess2,string mess3,string jump1,string jump2,string jump3)
    {
        bsheet = sheet;
        bmess[0] = mess1;
        bmess[1] = mess2;
        bmess[2] = mess3;
        bjump[0] = jump1;
        bjump[1] = jump2;
        bjump[2] = jump3;
        bonflag = true;
        return true;
    }

    /// <summary>
    /// The null third entries mark a two-way choice; state 0 tests bmess[2] to choose states 20/25
    /// over 30/35.
    /// </summary>
    public override bool branch2(string sheet,string mess1,string mess2,string jump1,string jump2)
    {
        bsheet = sheet;
        bmess[0] = mess1;
        bmess[1] = mess2;
        bmess[2] = null;
        bjump[0] = jump1;
        bjump[1] = jump2;
        bjump[2] = null;
        bonflag = true;
        return true;
    }

    /// <summary>
    /// Shows only the cursor at bcursol, with any other value hiding all three, and recolors the
    /// texts to match.
    /// </summary>
    private void setBranchCursol()
    {
        switch(bcursol){
            case 0:
                playerchoice[0].enabled = true;
                playerchoice[1].enabled = false;
                playerchoice[2].enabled = false;
                break;
            case 1:
                playerchoice[0].enabled = false;
                playerchoice[1].enabled = true;
                playerchoice[2].enabled = false;
                break;
            case 2:
                playerchoice[0].enabled = false;
                playerchoice[1].enabled = false;
                playerchoice[2].enabled = true;
                break;
            default:
                playerchoice[0].enabled = false;
                playerchoice[1].enabled = false;
                playerchoice[2].enabled = false;
                break;
        }
        setBranchColor(bcursol);
    }

    /// <summary>
    /// Returns at once once the scene has finished (sta above 9999); otherwise advances the
    /// animators, the window scale animations and the state machine, then checks the key for the
    /// log window. Always returns true.
    /// </summary>
    public override bool Farst()
    {
        if(sta > 9999) return true;

        // True only on the call where the base animation ends, so states 50, 52 and 128 see it
        // only if they are current on that call.
        bool animeBaseFlag = false;

        // When the base clip ends it switches to the shopWait loop, unless leaving has set
        // endFlag.
        if(animbase_flag){
            if(anim.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1){
                if(endFlag == false)setAnimeBase("shopWait");
                animeBaseFlag = true;
                animbase_flag = false;
            }
        }

        // Replays anim_name until anim_count runs out, then plays anim_next if set, else
        // banime_next_name or "wait" unless banime_wait_flag holds it. Example: count 2 and next
        // "x": first end replays, second plays x, third falls back and stops.
        if(anim_flag){
            if(main_anim.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1) {
                anim_count--;
                if(anim_count <= 0){
                    anim_count = 0;
                    if(anim_next == string.Empty){
                        if(banime_wait_flag == false){
                            if(banime_next_name != null)setAnime(banime_next_name);
                            else setAnime("wait");
                        }
                        anim_flag = false;
                    }else{
                        setAnime(anim_next);
                        anim_next = string.Empty;
                    }
                }else{
                    setAnime(anim_name);
                }
            }
        }

        // The character animation counts the same way; with no panime_next_name it plays "wait"
        // and stops, while endFlag or panime_wait_flag keep the current animation and leave the
        // flag set.
        if(animchar_flag){
            if(main_anim.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1) {
                animp_count--;
                if(animp_count <= 0){
                    animp_count = 0;
                    if(animp_next == string.Empty){
                        if(endFlag == false && panime_wait_flag == false){
                            if(panime_next_name != null)setAnimePlayer(panime_next_name);
                            else{
                                setAnimePlayer("wait");
                                animchar_flag = false;
                            }
                        }
                    }else{
                        setAnimePlayer(animp_next);
                        animp_next = string.Empty;
                    }
                }else{
                    setAnimePlayer(animp_name);
                }
            }
        }

        if(farst_f){
            farst_f = false;
            transform.position = Vector3.zero;
        }

        // Player window: flag 1 grows it over 25 calls; flag 2 shrinks it by tenths from the 10
        // that callers set. Example: closing from 10 gives 0.9, then 0.8, down to 0.2 at 2, and at
        // 1 the scale is 0 and the flag clears, 9 calls in all. With no character it is kept
        // hidden.
        if(playerwakucounter_flag > 0){     
            if(master_flag){
                if(playerwakucounter_flag == 1){
                    playerwakucounter++;
                    if(playerwakucounter < 25){
                        wakuSize = playerwakucounter / 25f;
                        wakuScale.x = wakuSize;
                        wakuScale.y = wakuSize;
                        wakuScale.z = wakuSize;
                    }else{
                        playerwakucounter = 25;
                        wakuScale.x = 1;
                        wakuScale.y = 1;
                        wakuScale.z = 1;
                        playerwakucounter_flag = 0;
                    }
                }else{
                    playerwakucounter--;
                    if(playerwakucounter > 1){
                        wakuSize = playerwakucounter / 10f;
                        wakuScale.x = wakuSize;
                        wakuScale.y = wakuSize;
                        wakuScale.z = wakuSize; 
                    }else{
                        wakuScale.x = 0;
                        wakuScale.y = 0;
                        wakuScale.z = 0;
                        playerwakucounter_flag = 0;
                    }
                }
                playertalktrans.localScale = wakuScale;
            }else{
                playertalktrans.localScale = Vector3.zero;
                playerwakucounter_flag = 0;
            }
        }

        // Shop window: same scheme over wakuAnimeTime both ways. Opening from 0, call 1 gives 1/30
        // and call 30 reaches 1 and clears the flag; closing from 30 reaches 0 after 29 calls.
        if(wakuanimecounter_flag > 0){      
            if(master_flag){
                if(wakuanimecounter_flag == 1){
                    wakuanimecounter++;
                    if(wakuanimecounter < wakuAnimeTime){
                        wakuSize = wakuanimecounter / wakuAnimeTime;
                        wakuScale.x = wakuSize;
                        wakuScale.y = wakuSize;
                        wakuScale.z = wakuSize;
                    }else{
                        wakuanimecounter = wakuAnimeTime;
                        wakuScale.x = 1;
                        wakuScale.y = 1;
                        wakuScale.z = 1;
                        wakuanimecounter_flag = 0;
                    }
                }else{
                    wakuanimecounter--;
                    if(wakuanimecounter > 1){
                        wakuSize = wakuanimecounter / wakuAnimeTime;
                        wakuScale.x = wakuSize;
                        wakuScale.y = wakuSize;
                        wakuScale.z = wakuSize; 
                    }else{
                        wakuanimecounter = 0;
                        wakuScale.x = 0;
                        wakuScale.y = 0;
                        wakuScale.z = 0;
                        wakuanimecounter_flag = 0;
                    }
                }
                shoptalktrans.localScale = wakuScale;
            }else{
                shoptalktrans.localScale = Vector3.zero;
                wakuanimecounter_flag = 0;
            }
        }

        switch (sta) {
           // Exit begins with a 60-call music fade; with no music, fadeCount is pre-filled to 60
           // so state 129 waits only for the windows. The shop window starts closing here too.
           case 127:
                fadeCount = 0;

                if(bgm >= 0){
                    sysCore.musicManager.fadeOutMusic(bgm,60,true);
                }else{ 
                    fadeCount = 60;
                }

                wakuanimecounter = wakuAnimeTime;
                wakuanimecounter_flag = 2;
                sta = 128;
                break;

            // Waits for the shopOut base animation started by cancel to finish.
            case 128:
                fadeCount ++;
                if(animeBaseFlag){ 
                    sta = 129;
                }
                break;

            // Leaves only after the fade time has passed (fadeCount over 60) and both windows have
            // finished closing; then hands the screen back, clears the visit's flags and parks in
            // 10000, where Farst returns early.
            case 129:
                fadeCount ++;
                if(fadeCount > 60 && wakuanimecounter_flag == 0 && playerwakucounter_flag == 0){ 
                    sysCore.setMenuCameraActive(false);
                    sysCore.gameScreenFadeIn(60);
                    sysCore.setDialogMode(0);

                    sys.delSysFlag(SYSTEMFLAG.DRAMATEJI);
                    sys.delSysFlag(SYSTEMFLAG.MENUOPEN);
                    sys.delSysFlag(SYSTEMFLAG.SHOPING);

                    sta = 10000;

                    sys.setMenuCameraActive(false);
                    delAnimeObject();

                }
                break;            

           // Music starts and the state moves to 52 so it is not restarted; if the base animation
           // ends on this same call the state goes straight to 51.
           case 50:
                if(bgm >= 0){
                    sysCore.musicManager.playMusic(bgm);
                    sysCore.musicManager.getMusicPlayer(bgm).Volume = 1f;
                    sta = 52;
                }

                if(animeBaseFlag){ 
                    sta = 51;
                }
                break;

            case 52:
                if(animeBaseFlag){ 
                    sta = 51;
                }
                break;

            // Waits for the shop window to finish opening, then shows the first talk.
            case 51:
                if(wakuanimecounter_flag == 0){
                    if(master_flag){
                        shopTalkWindowTail.enabled = true;
                    }
                    sta = 0;
                    setKataribeTalk(sheet_name,"firstTalk");
                }
                break;

            // Feeds the message display each call; once it reports -1 and the base animation is
            // past its end, input opens. A pending choice picks 20 or 30, opens the player window
            // and puts the cursor on the first choice.
            case 0:
                talknum = onTalkMess(talknum);

                if(anim.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1 && talknum == -1){ 
                    sta = 1;
                    if(bsheet != null){
                        if(bmess[2] == null){
                            sta = 20;
                        }else{
                            sta = 30;
                        }
                        playerwakucounter = 0f;
                        playerwakucounter_flag = 1;
                        bcursol = 0;
                        sys.getL2SystemCore().seManager.playSE(null,144);
                    }
                    // A page break shows the page cursor; otherwise, with a character and no
                    // nobuCallBack, the info bar turns on when element 3 of getSoftLive is set.
                    if(page_flag){
                        pageCur.enabled = true;
                    }else if(master_flag && !outcommand){
                        if(sys.getSoftLive(sys.isNowSoftSet())[3]){
                            isinfobar = true;
                        }
                    }
                }
                break;

            // Queued item dialogs are handled first, then cancel leaves (only while exit is true),
            // then ok follows a page break.
            case 1:
                if(dialg_flag){
                    calldialog(1);
                }else if(exit && sys.getL2Keys(L2KEYS.cancel,KEYSTATE.DOWN)){
                    sys.getL2SystemCore().seManager.playSE(null,121);
                    shopTalkWindowTail.enabled = false;
                    playerTalkWindowTail.enabled = false;
                    // With shopOut set and endFlag true, neither animator returns to its wait
                    // loop, and state 127 starts the exit.
                    setAnimeBase("shopOut");
                    setAnimePlayer("shopOut");
                    endFlag = true;

                    sys.delSysFlag(SYSTEMFLAG.SHOPINGATE);
                    outInfobar();
                    sta = 127;
                }else if(page_flag && sys.getL2Keys(L2KEYS.ok,KEYSTATE.DOWN)){
                    pageCur.enabled = false;
                    page_flag = false;
                    setKataribeTalk(sheet_name,next_talk); 
                    sys.getL2SystemCore().seManager.playSE(null,120);
                    sta = 0;
                }
                break;
            // Once the player window has finished opening, fills the two choice texts; the tail is
            // shown only while SHOPINGATE is set.
            case 20:
                if(dialg_flag){
                    calldialog(20);
                }else if(playerwakucounter_flag == 0){
                    if(master_flag){
                        playertalk[0].text = sys.getMojiText(false,bsheet,bmess[0],GarvoZa.mojiScriptType.kataribe);
                        playertalk[1].text = sys.getMojiText(false,bsheet,bmess[1],GarvoZa.mojiScriptType.kataribe);
                        setBranchCursol();
                        if(sys.getSysFlag(SYSTEMFLAG.SHOPINGATE) != 0){
                            playerTalkWindowTail.enabled = true;
                        }
                    }
                    sta = 25;
                }
                break;
            // Cancel still leaves and closes the choice window as well; up and down wrap the
            // cursor over 0..1.
            case 25:
                if(exit && sys.getL2Keys(L2KEYS.cancel,KEYSTATE.DOWN)){
                    sys.getL2SystemCore().seManager.playSE(null,121);
                    shopTalkWindowTail.enabled = false;
                    playerTalkWindowTail.enabled = false;
                    setAnimeBase("shopOut");
                    setAnimePlayer("shopOut");
                    endFlag = true;

                    sys.delSysFlag(SYSTEMFLAG.SHOPINGATE);
                    outInfobar();


                    bcursol = -1;
                    setBranchCursol();
                    branchTalkClear();

                    playerwakucounter_flag = 2;
                    playerwakucounter = 10f;
                    playerTalkWindowTail.enabled = false;
                    sta = 127;
                }else{
                    if(sys.getL2Keys(L2KEYS.down,KEYSTATE.DOWN)){
                        bcursol++;
                        if(bcursol > 1){
                            bcursol = 0;
                        }
                        setBranchCursol();
                        sys.getL2SystemCore().seManager.playSE(null,18);
                    }else if(sys.getL2Keys(L2KEYS.up,KEYSTATE.DOWN)){
                        bcursol--;
                        if(bcursol < 0){
                            bcursol = 1;
                        }
                        setBranchCursol();
                        sys.getL2SystemCore().seManager.playSE(null,18);
                    }
                    // bcursol still holds the choice when bjump is indexed, and is reset only
                    // after setKataribeTalk; bsheet is passed by value, so that method nulling the
                    // field does not change the sheet it runs.
                    if(sys.getL2Keys(L2KEYS.ok,KEYSTATE.DOWN)){
                        clearBunsyouBuff10();
                        sys.getL2SystemCore().seManager.playSE(null,120);
                        sta = 0;
                        this.setKataribeTalk(bsheet,bjump[bcursol]);
                        bcursol = -1;
                        setBranchCursol();
                        branchTalkClear();

                        playerwakucounter_flag = 2;
                        playerwakucounter = 10f;
                        playerTalkWindowTail.enabled = false;
                        outInfobar();
                    }
                }
                break;
            // Same as state 20 but with three choice texts.
            case 30:
                if(dialg_flag){
                    calldialog(30);
                }else if(playerwakucounter_flag == 0){
                    if(master_flag){
                        playertalk[0].text = sys.getMojiText(false,bsheet,bmess[0],GarvoZa.mojiScriptType.kataribe);
                        playertalk[1].text = sys.getMojiText(false,bsheet,bmess[1],GarvoZa.mojiScriptType.kataribe);
                        playertalk[2].text = sys.getMojiText(false,bsheet,bmess[2],GarvoZa.mojiScriptType.kataribe);
                        setBranchCursol();
                        if(sys.getSysFlag(SYSTEMFLAG.SHOPINGATE) != 0){
                            playerTalkWindowTail.enabled = true;
                        }
                    }
                    sta = 35;
                }
                break;
            // Same as state 25 with the cursor wrapping over 0..2.
            case 35:
                if(exit && sys.getL2Keys(L2KEYS.cancel,KEYSTATE.DOWN)){
                    sys.getL2SystemCore().seManager.playSE(null,121);
                    shopTalkWindowTail.enabled = false;
                    playerTalkWindowTail.enabled = false;
                    setAnimeBase("shopOut");
                    setAnimePlayer("shopOut");
                    endFlag = true;

                    sys.delSysFlag(SYSTEMFLAG.SHOPINGATE);
                    outInfobar();


                    bcursol = -1;
                    setBranchCursol();
                    branchTalkClear();
                    
                    playerwakucounter_flag = 2;
                    playerwakucounter = 10f;
                    playerTalkWindowTail.enabled = false;
                    sta = 127;
                }else{
                    if(sys.getL2Keys(L2KEYS.down,KEYSTATE.DOWN)){
                        bcursol++;
                        if(bcursol > 2){
                            bcursol = 0;
                        }
                        setBranchCursol();
                        sys.getL2SystemCore().seManager.playSE(null,18);
                    }else if(sys.getL2Keys(L2KEYS.up,KEYSTATE.DOWN)){
                        bcursol--;
                        if(bcursol < 0){
                            bcursol = 2;
                        }
                        setBranchCursol();
                        sys.getL2SystemCore().seManager.playSE(null,18);
                    }
                    if(sys.getL2Keys(L2KEYS.ok,KEYSTATE.DOWN)){
                        clearBunsyouBuff10();
                        sys.getL2SystemCore().seManager.playSE(null,120);
                        sta = 0;
                        this.setKataribeTalk(bsheet,bjump[bcursol]);
                        bcursol = -1;
                        setBranchCursol();
                        branchTalkClear();
                        playerwakucounter_flag = 2;
                        playerwakucounter = 10f;
                        playerTalkWindowTail.enabled = false;
                        outInfobar();
                    }
                }
                break;
            // While an item dialog is open, calldialog keeps polling, and another ok or cancel
            // press opens the next queued item.
            case 200:
                calldialog(-1);
                break;
            // Entered from takeOff when a dialog closes. Example: one item at slot 0 queued from
            // state 1; calldialog(1) shows it on a key press and sets counter to 1, here 1 > 0
            // makes it return false, so dialg_flag clears and the state returns to 1.
            case 205:
                if(!calldialog(-1)){
                    dialg_flag = false;
                    sta = next_sta_no;
                }
                break;
            // Log window open: nothing runs until bunsyouCB moves the state to 310.
            case 300:
                break;
            // Restores the state saved when the log opened and turns the info bar back on.
            case 310:
                sta = sta_bk;
                isinfobar = true;
                break;         
        }

        // Runs after the switch, so the state saved in sta_bk is the one this call ended in; the
        // log opens with this visit's record.
        if(isinfobar){
            if(sys.getL2Keys(L2KEYS.use,KEYSTATE.DOWN)){
                outInfobar();
                sys.getL2SystemCore().seManager.playSE(null,33);
                sys.setBunsyouData(ref bunsyoubuff);
                sys.bunsyouemonOpen(L2Menu.BUNSYOUTYPE.kataribe);
                sys.setBunsyouemonCallBack(bunsyouCB);
                sta_bk = sta;
                sta = 300;
            }
        }

        return true;
    }

    /// <summary>
    /// Fills the log's 10 talk slots with the string "NULL" and restarts the count, so the next
    /// setKataribeTalk logs at slot 0.
    /// </summary>
    private void clearBunsyouBuff10()
    {
        bunsyoubuff_count = 0;
        for(int i=0;i<10;i++)bunsyoubuff.kataribe_text[i] = "NULL";
    }

    /// <summary>
    /// Called back when the log window closes.
    /// </summary>
    public void bunsyouCB()
    {
        sta = 310;
    }

    /// <summary>
    /// Turns the info bar off so the use key no longer opens the log.
    /// </summary>
    private void outInfobar()
    {
        if(isinfobar){
                isinfobar = false;
        }
    }

    /// <summary>
    /// Colors the selected choice text red and the others white; -1 leaves all three white.
    /// </summary>
    private void setBranchColor(int no)
    {
        if(no == 0){
            playertalk[0].color = new Color(1f,0f,0f);
        }else{
            playertalk[0].color = new Color(1f,1f,1f);
        }

        if(no == 1){
            playertalk[1].color = new Color(1f,0f,0f);
        }else{
            playertalk[1].color = new Color(1f,1f,1f);
        }

        if(no == 2){
            playertalk[2].color = new Color(1f,0f,0f);
        }else{
            playertalk[2].color = new Color(1f,1f,1f);
        }
    }

    public override void Hit() { }

    public override bool Back()
    {
        if(enteranimeflag){
            enteranimeflag = false;
        }
        return true;
    }

    /// <summary>
    /// Clears the same visit flags as state 129 and removes the script callbacks.
    /// </summary>
    public override void Final()
    {
        sys.delSysFlag(SYSTEMFLAG.DRAMATEJI);
        sys.delSysFlag(SYSTEMFLAG.MENUOPEN);
        sys.delSysFlag(SYSTEMFLAG.SHOPING);

        resetCallBacks();
    }

    public override void pause(int level) { }

    /// <summary>
    /// Blocks leaving with cancel and changes the help bar choice; outCallBack undoes it.
    /// </summary>
    public override bool exitCallBack()
    {
        exit = false;
        return true;
    }

    public override bool outCallBack()
    {
        exit = true;
        return true;
    }

    /// <summary>
    /// Stops state 0 turning the info bar on for the rest of this visit.
    /// </summary>
    public override bool nobuCallBack()
    {
        outcommand = true;
        return true;
    }

    public override void endTalk()
    {
    }
}
