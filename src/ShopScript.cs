/*
 * Runs a shop screen with three buyable item slots, a shopkeeper speech window, a yes/no player
 * window and a strip of the player's gold, weight and sub-weapon ammo counts. Awake clones the
 * canvas and initShop finds the system objects. setOption then either registers the task with sys
 * on first use or calls Init2 on later openings; Init2 reruns the "system" shop script, recomputes
 * sold-out flags and starts the enter animation. Farst is a per-frame state machine on sta: 50→51
 * enters, 0 browses, 1→10 confirms, 20 returns to browsing, 127→128 exits, and 300 waits for an
 * info menu. A purchase takes gold, grants the item, then refreshes counts, sold-out flags and
 * icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using L2Base;
using TMPro;
using System;

public class ShopScript : ShopTask
{
    /// <summary>
    /// Alpha given to the frames of unselected slots; the selected frame starts opaque and is then
    /// pulsed by alphaAnimetion.
    /// </summary>
    const float wakuAlpha = 0.5f;
    /// <summary>
    /// True until the first setOption. It gates the system lookups in initShop and chooses between
    /// registering the task and calling Init2 directly.
    /// </summary>
    bool initFlag = true;
    public ShopScript()
    {
    }
    [TooltipAttribute("ショップキャンバス入れ")]
    public Canvas thisCanvas;
    /// <summary>
    /// maincanvas_canvas is the instantiated copy of thisCanvas. maincanvas is its "moveobj" child,
    /// under which every UI lookup in Init is done.
    /// </summary>
    Canvas maincanvas_canvas;
    GameObject maincanvas;
    // ショップ用 ゲーム内部で使用
    private Image[] ite_waku;
    private Image[] item_cursol;
    private Image[] talk_cursol;
    private Image shopTalkWindowTail;
    private Image playerTalkWindowTail;
    private Transform shoptalktrans;
    private RectTransform shoptalktransdelta;
    private Transform playertalktrans;
    private RectTransform playertalktransdelta;
    /// <summary>
    /// wakuanimecounter counts 0..30 frames for the shopkeeper window scale; its flag is 1 to grow,
    /// 2 to shrink and 0 when idle.
    /// </summary>
    private float wakuSize;
    private float wakuanimecounter;
    private int wakuanimecounter_flag;
    /// <summary>
    /// The same grow/shrink scheme for the player yes/no window, counting over 10 frames instead of
    /// 30.
    /// </summary>
    private float playerwakucounter;
    private int playerwakucounter_flag;
    /// <summary>
    /// Scratch scale vector that both window animations write before it is applied to their
    /// transforms.
    /// </summary>
    Vector3 wakuScale;

    /// <summary>
    /// Per-slot data for the three sale slots, filled in call order by itemCallBack. isSouldOut has
    /// a fourth entry that setSouldOut always clears.
    /// </summary>
    private Image[]         shop_item;
    private Sprite[]        icon;
    private TextMeshProUGUI[]  item_name;
    private string[]        item_id;
    private Text[]          item_valu;
    private int[]           item_num;
    private int[]           item_value;
    private bool[]          isSouldOut;
    private TextMeshProUGUI shoptalkmain;
    private TextMeshProUGUI talkname;
    private TextMeshProUGUI[] yesorno;
    private Text t_gold_vale;
    private Text t_waite_vale;
    private Text t_syuriken_vale;
    private Text t_kuruma_vale;
    private Text t_daichi_vale;
    private Text t_hatudan_vale;
    private Text t_makibisi_vale;
    private Text t_chakura_vale;
    private Text t_bom_vale;
    private Text t_gun_t_vale;
    /// <summary>
    /// Cached inventory counts. getItemValue refreshes them, and the buy step compares gold_vale
    /// against the price.
    /// </summary>
    int gold_vale;
    int waite_vale;
    int syuriken_vale;
    int kuruma_vale;
    int daichi_vale;
    int hatudan_vale;
    int makibisi_vale;
    int chakura_vale;
    int bom_vale;
    int gun_t_vale;
    GameObject g_syuriken;
    GameObject g_wsyuriken;
    GameObject g_yari;
    GameObject g_flare;
    GameObject g_makibisi;
    GameObject g_chakuramu;
    GameObject g_bomb;
    GameObject g_gun;
    GameObject helpbar1;
    GameObject helpbar2;
    /// <summary>
    /// Next free slot for itemCallBack. Init2 resets it to 0, and once it passes 2 further items
    /// are refused.
    /// </summary>
    private int item_copunter;
    string id_name;
    /// <summary>
    /// item_cur_line is the selected slot, 0..2. player_talk_line is 0 for yes, 1 for no, and -1
    /// while no choice is shown.
    /// </summary>
    private int item_cur_line;
    private int player_talk_line;
    /// <summary>
    /// One-shot flag set by Init so the first Farst frame recentres the object and rereads the
    /// counts.
    /// </summary>
    private bool farst_f;
    /// <summary>
    /// The raw item name given to itemCallBack, before Ankh Jewel and Map names are mapped;
    /// inventory counts and granting use it.
    /// </summary>
    protected string[] true_name;
    /// <summary>
    /// Pulse state for the selected frame: current alpha, direction (1 falling, 0 rising),
    /// per-frame step and the image being pulsed.
    /// </summary>
    private float alpha_anime;
    private int alpha_anime_addflag;
    private const float alpha_anime_valu = 0.005f;
    private Image alpha_anime_image;
    int mainIdex;
    int subIndex;
    L2SystemCore sysCore;
    private GameObject joint;
    /// <summary>
    /// fadeCount counts exit frames. bgm holds the music number, or a negative value meaning no
    /// music is started or faded.
    /// </summary>
    int fadeCount;
    int bgm;
    /// <summary>
    /// Set true by Init2 and cleared by Back; nothing else in this class reads it.
    /// </summary>
    bool enteranimeflag;

    /// <summary>
    /// Clones the shop canvas prefab once per component and parents it under this object. Every
    /// later Find works relative to "moveobj", so renaming children in the prefab breaks the
    /// lookups in Init.
    /// </summary>
    private void Awake()
    {
        maincanvas_canvas = Instantiate(thisCanvas);
        maincanvas_canvas.transform.SetParent(transform);
        maincanvas = maincanvas_canvas.transform.Find("moveobj").gameObject;
    }
    /// <summary>
    /// Finds the GameSystem and SystemMain objects only on the first call and reuses them
    /// afterwards. bgmNo defaults to -1, which skips both playMusic in state 50 and the fade in
    /// state 127. Dialog mode 1 is set here and set back to 0 on the exit frame in state 128.
    /// </summary>
    public override void initShop(int bgmNo = -1)
    {
        if (initFlag)
        {
            sys = GameObject.Find("GameSystem").GetComponent<L2System>();
            sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
            getPlayerPrefab(sys);
        }
        bgm = bgmNo;
        sysCore.setDialogMode(1);
    }

    static Dictionary<string, int> em;

    /// <summary>
    /// Stores the sheet name and animators and installs callbacks before anything reads them. On
    /// first use it hands the task to sys; afterwards it resets the already built UI through Init2.
    /// </summary>
    public override void setOption(string sheetname, GameObject anime_main, GameObject anime_sub, GameObject anime_char)
    {
        sheet_name = sheetname;
        getAnimator(anime_main, anime_sub, anime_char);
        setCallBacks();
        master_flag = true;
        if (initFlag)
        {
            sys.setTask(this, -1, true);
            initFlag = false;
        }
        else
        {
            Init2();
        }
    }
    /// <summary>
    /// Reads ten inventory counts by item ID and writes each one as a 3-wide number. It needs the
    /// text fields found in Init, so it must not run before Init.
    /// </summary>
    private void getItemValue()
    {
        gold_vale = sys.getItemNum("Gold");
        waite_vale = sys.getItemNum("Weight");
        syuriken_vale = sys.getItemNum("Shuriken-b");
        kuruma_vale = sys.getItemNum("R-Shuriken-b");
        daichi_vale = sys.getItemNum("E-Spear-b");
        hatudan_vale = sys.getItemNum("Flare Gun-b");
        makibisi_vale = sys.getItemNum("Caltrops-b");
        chakura_vale = sys.getItemNum("Chakram-b");
        bom_vale = sys.getItemNum("Bomb-b");
        gun_t_vale = sys.getItemNum("pistolBox");
        t_gold_vale.text = L2Math.numToText(gold_vale,3);
        t_waite_vale.text = L2Math.numToText(waite_vale,3);
        t_syuriken_vale.text = L2Math.numToText(syuriken_vale,3);
        t_kuruma_vale.text = L2Math.numToText(kuruma_vale, 3);
        t_daichi_vale.text = L2Math.numToText(daichi_vale, 3);
        t_hatudan_vale.text = L2Math.numToText(hatudan_vale, 3);
        t_makibisi_vale.text = L2Math.numToText(makibisi_vale, 3);
        t_chakura_vale.text = L2Math.numToText(chakura_vale, 3);
        t_bom_vale.text = L2Math.numToText(bom_vale, 3);
        t_gun_t_vale.text = L2Math.numToText(gun_t_vale, 3);

    }
    /// <summary>
    /// Loads every sprite from the resource sheet and returns the first whose name matches exactly;
    /// Array.Find returns null when none matches.
    /// </summary>
    public static Sprite Load(string fileName, string spriteName)
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>(fileName);
        Sprite sprite = Array.Find(sprites, (item) => item.name.Equals(spriteName));
        return sprite;
    }

    /// <summary>
    /// Marks the shop as running without a character. With master_flag false, Farst forces both
    /// talk windows to zero scale and state 51 does not show the shopkeeper tail.
    /// </summary>
    public override bool setNoCharCallBack()
    {
        master_flag = false;
        return true;
    }

    /// <summary>
    /// Full one-time setup: resets sta, pushes the canvas to z 600, registers the ShopTask found
    /// above dialog canvas 1 with sys, sizes the slot arrays and looks up every UI child by name.
    /// </summary>
    public override void Init()
    {
        sta = 0;
        farst_f = true;
        Vector3 pos = maincanvas.transform.localPosition;
        pos.z = 600;
        maincanvas.transform.localPosition = pos;

        sys.setShopScript(sys.getL2SystemCore().getDialogCanvas(1).transform.parent.GetComponent<ShopTask>());

        ite_waku = new Image[4];
        item_cursol = new Image[4];
        talk_cursol = new Image[2];

        shop_item = new Image[3];
        icon = new Sprite[3];
        item_name = new TextMeshProUGUI[3];
        item_valu = new Text[3];
        item_value = new int[3];
        item_id = new string[3];
        true_name = new string[3];
        item_num = new int[3];
        isSouldOut = new bool[4];
        yesorno = new TextMeshProUGUI[2];

        anim = maincanvas.transform.Find("animationBox").
            GetComponent<Animator>();
        mainp = maincanvas.transform.Find("animationBox").
            transform.Find("mainPoint").
            GetComponent<Transform>();
        subp = maincanvas.transform.Find("animationBox").
            transform.Find("subPoint").
            GetComponent<Transform>();

        item_cursol[0] = maincanvas.transform.Find("ShopCursol1").
            GetComponent<Image>();
        ite_waku[0] = maincanvas.transform.Find("ShopItems1").
            GetComponent<Image>();

        shop_item[0]
                = maincanvas.transform.Find("ShopItems1").transform.Find("Icon1").
            GetComponent<Image>();
        item_name[0]
                = maincanvas.transform.Find("ShopItems1").transform.Find("Name1").
            GetComponent<TextMeshProUGUI>();
        item_valu[0]
                = maincanvas.transform.Find("ShopItems1").transform.Find("Value1").
            GetComponent<Text>();

        // These children are reparented under subPoint so they move with the sub animation point.
        // They must be looked up first, because after the move maincanvas.Find no longer finds
        // them.
        maincanvas.transform.Find("ShopCursol1").transform.SetParent(subp.transform);
		maincanvas.transform.Find("ShopItems1").transform.SetParent(subp.transform);

        shop_item[1]
                = maincanvas.transform.Find("ShopItems2").transform.Find("Icon2").
            GetComponent<Image>();

        item_cursol[1]
                = maincanvas.transform.Find("ShopCursol2").
            GetComponent<Image>();

        ite_waku[1] =
            maincanvas.transform.Find("ShopItems2").
            GetComponent<Image>();

        item_name[1]
                = maincanvas.transform.Find("ShopItems2").transform.Find("Name2").
            GetComponent<TextMeshProUGUI>();
        item_valu[1]
                = maincanvas.transform.Find("ShopItems2").transform.Find("Value2").
            GetComponent<Text>();

        maincanvas.transform.Find("ShopCursol2").transform.SetParent(subp.transform);
        maincanvas.transform.Find("ShopItems2").transform.SetParent(subp.transform);

        shop_item[2]
                = maincanvas.transform.Find("ShopItems3").transform.Find("Icon3").
            GetComponent<Image>();
        item_cursol[2]
                = maincanvas.transform.Find("ShopCursol3").
            GetComponent<Image>();
        ite_waku[2]
                = maincanvas.transform.Find("ShopItems3").
            GetComponent<Image>();

        item_name[2]
                = maincanvas.transform.Find("ShopItems3").transform.Find("Name3").
            GetComponent<TextMeshProUGUI>();
        item_valu[2]
                = maincanvas.transform.Find("ShopItems3").transform.Find("Value3").
            GetComponent<Text>();

        maincanvas.transform.Find("ShopCursol3").transform.SetParent(subp.transform);
        maincanvas.transform.Find("ShopItems3").transform.SetParent(subp.transform);

        // The fourth slot has only a cursor and frame, and unlike slots 1–3 it stays under
        // maincanvas.
        item_cursol[3]
        = maincanvas.transform.Find("ShopCursol4").
            GetComponent<Image>();
        ite_waku[3]
                = maincanvas.transform.Find("ShopItems4").
            GetComponent<Image>();

        shopTalkWindowTail = maincanvas.transform.Find("ShopkeeperTail").
            GetComponent<Image>();

        talk_cursol[0]
            = maincanvas.transform.Find("TalkCursol1").
            GetComponent<Image>();

        talk_cursol[1]
        = maincanvas.transform.Find("TalkCursol2").
            GetComponent<Image>();

        shoptalkmain
            = maincanvas.transform.Find("ShopkeeperWindow").Find("TextShopkeeper").
            GetComponent<TextMeshProUGUI>();

        shoptalktrans
            = maincanvas.transform.Find("ShopkeeperWindow").transform;

        shoptalktransdelta
            = maincanvas.transform.Find("ShopkeeperWindow").
            GetComponent<RectTransform>();

        talkname
            = maincanvas.transform.Find("talkName").
            GetComponent<TextMeshProUGUI>(); 

        playertalktrans = maincanvas.transform.Find("PlayerWindow").transform;

        playertalktransdelta = maincanvas.transform.Find("PlayerWindow").
            GetComponent<RectTransform>();

        playerTalkWindowTail = maincanvas.transform.Find("PlayerTail").
            GetComponent<Image>();

        yesorno[0]
            = maincanvas.transform.Find("PlayerWindow").Find("TextYes").
            GetComponent<TextMeshProUGUI>();
        yesorno[1]
        = maincanvas.transform.Find("PlayerWindow").Find("TextNo").
            GetComponent<TextMeshProUGUI>();

        // The ammo and gold counter strip. It is reparented only after all its children are found,
        // which is safe because the valueicons reference stays valid after the move.
        Transform valueicons = maincanvas.transform.Find("ValueIcons").GetComponent<Transform>();
        t_gold_vale = valueicons.transform.Find("Gold").transform.Find("Value_g").GetComponent<Text>();
        t_waite_vale = valueicons.transform.Find("Weight").transform.Find("Value_w").GetComponent<Text>();
        t_syuriken_vale = valueicons.transform.Find("sub_shuriken").transform.Find("Value_s1").GetComponent<Text>();
        t_kuruma_vale  = valueicons.transform.Find("sub_wshuriken").transform.Find("Value_s2").GetComponent<Text>();
        t_daichi_vale  = valueicons.transform.Find("sub_yari").transform.Find("Value_s3").GetComponent<Text>();
        t_hatudan_vale = valueicons.transform.Find("sub_flare").transform.Find("Value_s4").GetComponent<Text>();
        t_makibisi_vale  = valueicons.transform.Find("sub_makibishi").transform.Find("Value_s5").GetComponent<Text>();
        t_chakura_vale = valueicons.transform.Find("sub_chakram").transform.Find("Value_s6").GetComponent<Text>();
        t_bom_vale = valueicons.transform.Find("sub_bomb").transform.Find("Value_s7").GetComponent<Text>();
        t_gun_t_vale = valueicons.transform.Find("sub_gun").transform.Find("Value_s8").GetComponent<Text>();

        valueicons.transform.SetParent(subp.transform);

        g_syuriken = valueicons.transform.Find("sub_shuriken").gameObject;
        g_wsyuriken = valueicons.transform.Find("sub_wshuriken").gameObject;
        g_yari = valueicons.transform.Find("sub_yari").gameObject;
        g_flare = valueicons.transform.Find("sub_flare").gameObject;
        g_makibisi = valueicons.transform.Find("sub_makibishi").gameObject;
        g_chakuramu = valueicons.transform.Find("sub_chakram").gameObject;
        g_bomb = valueicons.transform.Find("sub_bomb").gameObject;
        g_gun = valueicons.transform.Find("sub_gun").gameObject;
        helpbar1 = maincanvas.transform.Find("helpBar").transform.Find("HelpText1").gameObject;
        helpbar2 = maincanvas.transform.Find("helpBar").transform.Find("HelpText2").gameObject;
        enteranimeflag = false;
        // Init2 performs the per-opening reset; later openings reach it directly from setOption.
        Init2();
    }
    /// <summary>
    /// Resets the shop for an opening. It reloads the item slots through the shop script, rebuilds
    /// the counts and sold-out flags, reattaches the animators and enters state 50 with the enter
    /// animations playing.
    /// </summary>
    private void Init2()
    {
        animbase_flag = false;
        anim_flag = false;
        animchar_flag = false;
        item_copunter = 0;

        // ブックマーク情報
        bunsyoubuff.id = 2;
        // Records the current scene, room sheet and view in the bookmark buffer that state 0 hands
        // to sys.setBunsyouData.
        bunsyoubuff.field_no = sys.getL2SystemCore().SceaneNo;
        bunsyoubuff.view_sheet_name = sys.getL2SystemCore().ScrollSystem.roomSetter.viewNameSheet;
        bunsyoubuff.view_id = sys.getL2SystemCore().ScrollSystem.getCurrentView().viewNameId;

        transform.SetParent(sys.transform);
        shoptalkmain.text = string.Empty;
        // Both talk windows start at zero scale; the counters in Farst grow them later.
        shoptalktrans.localScale = Vector3.zero;
        playertalktrans.localScale = Vector3.zero;
        item_cur_line = 0;
        player_talk_line = -1;
        // Selects slot 0, which enables its cursor, makes its frame opaque and restarts the pulse.
        setItemWindow(item_cur_line);
        talk_cursol[0].enabled = false;
        talk_cursol[1].enabled = false;
        yesorno[0].text = string.Empty;
        yesorno[1].text = string.Empty;
        // Counts are read before the script runs, so the gold and ammo texts are current when the
        // shop appears.
        getItemValue();
        // itemCallBack fills slots starting at item_copunter, which was reset to 0 above.
        // setSouldOut runs next because it depends on item_id and true_name.
        script_run("system");
        setSouldOut();
        // Shop name text is looked up in the shop text script by the sheet name and the "shopname"
        // id for the current language.
        talkname.text = sys.getMojiText(true, sys.mojiSheetNameToNo(sheet_name, sys.getMojiScript(GarvoZa.mojiScriptType.shop)), sys.mojiIdToNo(sheet_name, "shopname", sys.getMojiScript(GarvoZa.mojiScriptType.shop)), sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.shop));
        // ブックマーク情報
        bunsyoubuff.name_sheet = sheet_name ;
        bunsyoubuff.name_id = "shopname";
        sysCore.setMenuCameraActive(true);

        wakuSize = 0;
        wakuanimecounter = 0;
        shopTalkWindowTail.enabled = false;
        playerTalkWindowTail.enabled = false;



        // Entry state: Farst waits in 50 for the base enter animation, then in 51 for the
        // shopkeeper window.
        sta = 50;

        // Renders the cloned canvas through the menu camera at plane distance 1.
        maincanvas_canvas.GetComponent<Canvas>().worldCamera = sys.getMenuCamera();
        maincanvas_canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        maincanvas_canvas.GetComponent<Canvas>().planeDistance = 1;
        // Attaches the animator objects to the main and sub points at their origins. The character
        // animator is optional and is skipped when null.
        ani_Main.transform.SetParent(mainp.transform);
        ani_Main.transform.localPosition = Vector3.zero;
        ani_Main.transform.localScale = allone;
        ani_Sub.transform.SetParent(subp.transform);
        ani_Sub.transform.localPosition = Vector3.zero;
        ani_Sub.transform.localScale = allone;

        if (ani_Char != null)
        {
            ani_Char.transform.SetParent(subp.transform);
            ani_Char.transform.localPosition = Vector3.zero;
            ani_Char.transform.localScale = allone;
        }
        wakuanimecounter = 0;
        // Starts the shopkeeper window growing from scale 0 over 30 frames; state 51 waits for
        // this to finish.
        wakuanimecounter_flag = 1;
        playerwakucounter = 0;
        playerwakucounter_flag = 0;
        sys.setMenuCameraActive(true);
        shoptalkmain.text = string.Empty;

        enteranimeflag = true;
        setAnimeBase("shopEnter");
        setAnimePlayer("shopEnter");
        drawMiniItemIcons();
        // Entry 3 of the soft-live array chooses which help text is shown. State 0 uses the same
        // test to turn the info bar on.
        if (sys.getSoftLive(sys.isNowSoftSet())[3] == true)
        {
            helpbar1.SetActive(false);
            helpbar2.SetActive(true);
        }
        else
        {
            helpbar1.SetActive(true);
            helpbar2.SetActive(false);
        }
        // These flags stay set while the shop is open and are cleared both on the exit frame in
        // state 128 and in Final.
        sys.setSysFlag(SYSTEMFLAG.MENUOPEN);
        sys.setSysFlag(SYSTEMFLAG.SHOPING);
    }

    /// <summary>
    /// Shows each ammo counter icon only when the player has the matching sub-weapon.
    /// </summary>
    private void drawMiniItemIcons()
    {
        if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_SYURIKEN)) g_syuriken.SetActive(true);
        else g_syuriken.SetActive(false);
        if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_KURUMA)) g_wsyuriken.SetActive(true);
        else g_wsyuriken.SetActive(false);
        if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_DAICHI)) g_yari.SetActive(true);
        else g_yari.SetActive(false);
        if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_HATUDAN)) g_flare.SetActive(true);
        else g_flare.SetActive(false);
        if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_MAKIBI)) g_makibisi.SetActive(true);
        else g_makibisi.SetActive(false);
        if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_CHAKURA)) g_chakuramu.SetActive(true);
        else g_chakuramu.SetActive(false);
        if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_BOM)) g_bomb.SetActive(true);
        else g_bomb.SetActive(false);
        if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_GUN)) g_gun.SetActive(true);
        else g_gun.SetActive(false);
	}

    /// <summary>
    /// Highlights one slot: its cursor is enabled and its frame made opaque, while the other three
    /// are dimmed to wakuAlpha. An out-of-range line changes no cursor or color and only retargets
    /// the pulse to frame 0. The pulse always restarts at 1.0 and falling.
    /// </summary>
    private void setItemWindow(int line)
    {
        switch (line)
        {
            case 0:
                item_cursol[0].enabled = true;
                ite_waku[0].color = new Color(1.0f, 1.0f, 1.0f, 1f);
                item_cursol[1].enabled = false;
                ite_waku[1].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                item_cursol[2].enabled = false;
                ite_waku[2].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                item_cursol[3].enabled = false;
                ite_waku[3].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                alpha_anime_image = ite_waku[0];
                break;
            case 1:
                item_cursol[0].enabled = false;
                ite_waku[0].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                item_cursol[1].enabled = true;
                ite_waku[1].color = new Color(1.0f, 1.0f, 1.0f, 1f);
                item_cursol[2].enabled = false;
                ite_waku[2].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                item_cursol[3].enabled = false;
                ite_waku[3].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                alpha_anime_image = ite_waku[1];
                break;
            case 2:
                item_cursol[0].enabled = false;
                ite_waku[0].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                item_cursol[1].enabled = false;
                ite_waku[1].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                item_cursol[2].enabled = true;
                ite_waku[2].color = new Color(1.0f, 1.0f, 1.0f, 1f);
                item_cursol[3].enabled = false;
                ite_waku[3].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                alpha_anime_image = ite_waku[2];
                break;
            case 3:
                item_cursol[0].enabled = false;
                ite_waku[0].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                item_cursol[1].enabled = false;
                ite_waku[1].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                item_cursol[2].enabled = false;
                ite_waku[2].color = new Color(1.0f, 1.0f, 1.0f, wakuAlpha);
                item_cursol[3].enabled = true;
                ite_waku[3].color = new Color(1.0f, 1.0f, 1.0f, 1f);
                alpha_anime_image = ite_waku[3];
                break;
            default:
                alpha_anime_image = ite_waku[0];
                break;
        }
        alpha_anime = 1.0f;
        alpha_anime_addflag = 1;
    }

	/// <summary>
	/// Moves the selected frame's alpha by 0.005 per frame between 1.0 and 0.86 and reverses at
	/// each bound. For example, 0.14 / 0.005 gives about 28 frames down and 28 up, a cycle of
	/// roughly 56 frames.
	/// </summary>
	void alphaAnimetion()
    {
        if (alpha_anime_addflag == 0)
        {
            alpha_anime += alpha_anime_valu;
            if (alpha_anime >= 1.0f)
            {
                alpha_anime = 1.0f;
                alpha_anime_addflag = 1;
            }
        }
        else
        {
            alpha_anime -= alpha_anime_valu;
            if (alpha_anime <= 0.86f)
            {
                alpha_anime = 0.86f;
                alpha_anime_addflag = 0;
            }
        }
        alpha_anime_image.color = new Color(1.0f, 1.0f, 1.0f, alpha_anime);
    }

    /// <summary>
    /// Shows the shopkeeper line for the given id, looked up in the given sheet. It then runs the
    /// script entry with the same id, which script_run resolves in sheet_name; every caller here
    /// passes sheet_name. Prices are redrawn afterwards.
    /// </summary>
    public void setShopTalk(string tab, string id)
    {
        shoptalkmain.text = sys.getMojiText(true, sys.mojiSheetNameToNo(tab, sys.getMojiScript(GarvoZa.mojiScriptType.shop)), sys.mojiIdToNo(tab, id, sys.getMojiScript(GarvoZa.mojiScriptType.shop)), sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.shop));
        script_run(id);
        drawItems();
    }

    /// <summary>
    /// A null tab clears both choices; otherwise the "p-yes" and "p-no" texts are read from that
    /// sheet in the shop text script.
    /// </summary>
    public void setPlayerTalk(string tab)
    {
        if (tab == null)
        {
            yesorno[0].text = string.Empty;
            yesorno[1].text = string.Empty;
        }
        else
        {
            yesorno[0].text = sys.getMojiText(false, sys.mojiSheetNameToNo(tab, sys.getMojiScript(GarvoZa.mojiScriptType.shop)), sys.mojiIdToNo(tab, "p-yes", sys.getMojiScript(GarvoZa.mojiScriptType.shop)), sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.shop));
            yesorno[1].text = sys.getMojiText(false, sys.mojiSheetNameToNo(tab, sys.getMojiScript(GarvoZa.mojiScriptType.shop)), sys.mojiIdToNo(tab, "p-no", sys.getMojiScript(GarvoZa.mojiScriptType.shop)), sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.shop));
        }
    }

    /// <summary>
    /// Receives one sale item per call and stores it in the next slot; it returns false and changes
    /// nothing once three slots are filled. Ankh jewels and maps are shown under one shared id,
    /// which is used for the name text, the icon sprite and the maximum check. true_name keeps the
    /// specific item for counts and granting. Prices above 999 are formatted 4 wide, so 1200 uses
    /// width 4 and 80 uses width 3.
    /// </summary>
    public override bool itemCallBack(string tab, string name, int vale, int num)
    {
        if (item_copunter > 2) return false;
        true_name[item_copunter] = name;
        if (sys.isAnkJewel(name))
        {
            name = "Ankh Jewel";
        }
        else if (sys.isMap(name))
        {
            name = "Map";
        }
        item_id[item_copunter] = name;
        item_name[item_copunter].text = sys.getMojiText(true, sys.mojiSheetNameToNo(tab, sys.getMojiScript(GarvoZa.mojiScriptType.item)), sys.mojiIdToNo(tab, name, sys.getMojiScript(GarvoZa.mojiScriptType.item)), sys.getNowLangage(), sys.getMojiScript(GarvoZa.mojiScriptType.item));
        icon[item_copunter] = Load("Textures/icons_shops", name); 
        shop_item[item_copunter].sprite = icon[item_copunter];
        item_value[item_copunter] = vale;
        if (vale> 999)
        {
            item_valu[item_copunter].text = L2Math.numToText(vale,4);
        }
        else
        {
            item_valu[item_copunter].text = L2Math.numToText(vale,3);
        }
        item_num[item_copunter] = num;
        item_copunter++;
        return true;
    }

    /// <summary>
    /// Rewrites the three price texts, showing "---" for sold-out slots and using the same 3/4
    /// width rule as itemCallBack.
    /// </summary>
    public void drawItems()
    {
        for (int i = 0; i < 3; i++)
        {
            if (isSouldOut[i])
            {
                item_valu[i].text = "---";
                continue;
            }
            else
            {
                if (item_value[i] > 999)
                {
                    item_valu[i].text = L2Math.numToText(item_value[i],4);
                }
                else
                {
                    item_valu[i].text = L2Math.numToText(item_value[i],3);
                }
            }
        }
    }

    /// <summary>
    /// Recomputes the sold-out flags for the three slots. Ammo IDs are mapped to their weapon: a
    /// slot is sold out if the weapon flag in "02Items" is 0, otherwise when the ammo count reaches
    /// its maximum. Pistol ammo is counted as pistolBox. Pepper is sold out once the "Pepper-b"
    /// flag in sheet 0 is nonzero. Shield2 and Shield3 are sold out when the Shield flag is at
    /// least 2 or 3. Anything else compares the true_name count with the item_id maximum.
    /// </summary>
    public void setSouldOut()
    {
        int i;
        string itemname;
        short itemnum = 0;
        for (i = 0; i < 3; i++)
        {
            itemname = exchangeItemName(item_id[i]);
            // exchangeItemName returns its input unchanged for anything that is not ammo, so
            // inequality here means the slot sells ammo.
            if (itemname != item_id[i])
            {
                sys.getFlag(sys.SeetNametoNo("02Items"), itemname, ref itemnum);
                if (itemnum != 0)
                {
                    if (item_id[i] == "Pistol-b") {
                        if (sys.getItemNum("pistolBox") >= sys.getItemMax("pistolBox")) isSouldOut[i] = true;
                        else isSouldOut[i] = false;
                    } else {
                        if (sys.getItemNum(true_name[i]) >= sys.getItemMax(item_id[i])) isSouldOut[i] = true;
                        else isSouldOut[i] = false;
                    }
                }
                else
                {
                    isSouldOut[i] = true;
                }
            }

            // ペッパーが持てるのは１つだけ
            else if (item_id[i] == "Pepper")
            {
                short bumbFlag = 0;
                sys.getFlag(0,"Pepper-b", ref bumbFlag);
                if (bumbFlag==0) { isSouldOut[i] = false; }
                else             { isSouldOut[i] = true;}

            }
            // シールドが持てるのは３枚だけ
            else if (item_id[i] == "Shield2")
            {
                sys.getFlag(sys.SeetNametoNo("02Items"), "Shield", ref itemnum);
                if (itemnum>=2) { isSouldOut[i] = true; } else { isSouldOut[i] = false; }

            }
            else if (item_id[i] == "Shield3")
			{
                sys.getFlag(sys.SeetNametoNo("02Items"), "Shield", ref itemnum);
                if (itemnum >= 3) { isSouldOut[i] = true; } else { isSouldOut[i] = false; }

            }
            else
            {
                if (sys.getItemNum(true_name[i]) >= sys.getItemMax(item_id[i])) { isSouldOut[i] = true; } else { isSouldOut[i] = false; }
            }
        }
        // The fourth slot is never for sale here.
        isSouldOut[3] = false;
        drawItems();
    }


    /// <summary>
    /// Runs shop script lines one after another until runScriptLine returns false. sheet_name and
    /// the id are passed by ref, so a script jump can change the sheet used by every later lookup
    /// in this class. Any exception prints a message and returns false, though the callers here
    /// ignore the result.
    /// </summary>
    bool script_run(string id_name)
    {
        try
        {
            do
            {
                int si, mi;
                si = sys.mojiSheetNameToNo(sheet_name, sys.getMojiScript(GarvoZa.mojiScriptType.shop));
                mi = sys.mojiIdToNo(sheet_name, id_name, sys.getMojiScript(GarvoZa.mojiScriptType.shop));

                if (!sys.runScriptLine(sys.getMojiScriptData(si, mi, sys.getMojiScript(GarvoZa.mojiScriptType.shop)), si, mi, ref sheet_name, ref id_name))
                {
                    break;
                }

            } while (true);


        }
        catch (Exception)
        {
            print("ショップスクリプトエラー");
            return false;
        }
        return true;
    }
    private void checkBottom()
    {
        
    }

    /// <summary>
    /// Turns the info bar flag off so that state 0 checks on a later frame whether to enable it
    /// again.
    /// </summary>
    private void outInfobar() {
        if (isinfobar == true) {
            isinfobar = false;
        }
    }

    
    // 毎フレーム呼ばれます
    public override bool Farst()
    {
        // sta is 10000 after the exit completes, so the task does nothing from then on while still
        // returning true.
        if (sta > 9999) return true;
        bool anime_end = false;
        // When the base animation has played through and the shop is not ending, it switches to
        // shopWait. anime_end lets state 50 advance on the same frame.
        if (animbase_flag)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                if (endFlag == false)
                {
                    setAnimeBase("shopWait");
                    anime_end = true;
                    animbase_flag = false;
                }
            }
        }
        // Replays anim_name until anim_count runs out, then plays the queued anim_next if there is
        // one, or "wait" and stops tracking.
        if (anim_flag)
        {
            if (main_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                anim_count--;
                if (anim_count <= 0)
                {
                    anim_count = 0;
                    if (anim_next == string.Empty)
                    {
                        setAnime("wait");
                        anim_flag = false;
                    }
                    else
                    {
                        setAnime(anim_next);
                        anim_next = string.Empty;
                    }

                }
                else
                {
                    setAnime(anim_name);
                }
            }
        }
        // The same repeat/queue logic for the player animation, which falls back to shopWait
        // unless the shop is ending.
        if (animchar_flag)
        {
            if (main_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                animp_count--;
                if (animp_count <= 0)
                {

                    animp_count = 0;
                    if (animp_next == string.Empty)
                    {
                        if (endFlag == false)
                        {
                            setAnimePlayer("shopWait");
                            animchar_flag = false;
                        }
                    }
                    else
                    {
                        setAnimePlayer(animp_next);
                        animp_next = string.Empty;
                    }
                }
                else
                {
                    setAnimePlayer(animp_name);
                }

            }
        }
        // 最初の位置調整
        float ws;
        // First frame after Init: moves the object to the world origin and rereads the counts.
        if (farst_f)
        {
            farst_f = false;
            transform.position = Vector3.zero;
            getItemValue();
        }
        // Player window scale over 10 frames. Growing from 0, counter 1 gives 0.1 and so on up to
        // 10, which snaps to 1.0 and stops. Shrinking from 10 goes 0.9 down to 0.2, then reaching
        // 1 snaps to 0 and stops.
        if (playerwakucounter_flag > 0)
        {
            if (master_flag)
            {
                if (playerwakucounter_flag == 1)
                {
                    playerwakucounter += 1.0f;
                    if (playerwakucounter < 10.0f)
                    {
                        ws = (playerwakucounter / 10.0f);
                        wakuScale.x = ws;
                        wakuScale.y = ws;
                        wakuScale.z = ws;
                    }
                    else
                    {
                        playerwakucounter = 10.0f;
                        wakuScale.x = 1.0f;
                        wakuScale.y = 1.0f;
                        wakuScale.z = 1.0f;
                        playerwakucounter_flag = 0;
                    }
                }
                else
                {
                    playerwakucounter -= 1.0f;
                    if (playerwakucounter > 1.0f)
                    {
                        ws = (playerwakucounter / 10.0f);
                        wakuScale.x = ws;
                        wakuScale.y = ws;
                        wakuScale.z = ws;
                    }
                    else
                    {
                        wakuScale.x = 0.0f;
                        wakuScale.y = 0.0f;
                        wakuScale.z = 0.0f;
                        playerwakucounter_flag = 0;
                    }
                }
                playertalktrans.localScale = wakuScale;
            }
            else
            {
                // Without a character the window is kept hidden and any pending animation is
                // dropped.
                playertalktrans.localScale = Vector3.zero;
                playerwakucounter_flag = 0;
            }
        }


        // Shopkeeper window scale over 30 frames by the same scheme, e.g. counter 15 gives a scale
        // of 0.5.
        if (wakuanimecounter_flag > 0)
        {
            if (master_flag)
            {
                if (wakuanimecounter_flag == 1)
                {
                    wakuanimecounter += 1.0f;
                    if (wakuanimecounter < 30.0f)
                    {
                        ws = (wakuanimecounter / 30.0f);
                        wakuScale.x = ws;
                        wakuScale.y = ws;
                        wakuScale.z = ws;
                    }
                    else
                    {
                        wakuanimecounter = 30.0f;
                        wakuScale.x = 1.0f; ;
                        wakuScale.y = 1.0f;
                        wakuScale.z = 1.0f;
                        wakuanimecounter_flag = 0;
                    }
                }
                else
                {
                    wakuanimecounter -= 1.0f;
                    if (wakuanimecounter > 1.0f)
                    {
                        ws = (wakuanimecounter / 30.0f);
                        wakuScale.x = ws;
                        wakuScale.y = ws;
                        wakuScale.z = ws;
                    }
                    else
                    {
                        wakuanimecounter = 0.0f;
                        wakuScale.x = 0.0f;
                        wakuScale.y = 0.0f;
                        wakuScale.z = 0.0f;
                        wakuanimecounter_flag = 0;
                    }
                }
                shoptalktrans.localScale = wakuScale;
            }
            else
            {
                shoptalktrans.localScale = Vector3.zero;
                wakuanimecounter_flag = 0;
            }
        }

        alphaAnimetion();

        // Main state machine; the window and pulse animations above run every frame whatever the
        // state.
        switch (sta)
        {
            // Exit start. With music, a 60-frame fade begins and fadeCount counts from 0. Without
            // music, fadeCount is preset to 60, so the next frame already passes the check in 128.
            case 127: // 退場
                fadeCount = 0;
                if (bgm >= 0)
                {
                    sysCore.musicManager.fadeOutMusic(bgm, 60, true);
                }
                else
                {
                    fadeCount = 60;
                }
                sta = 128;
                break;
            // After more than 60 frames, it waits for the base shopOut animation to finish. It
            // then restores the camera, fades the game in, leaves dialog mode, clears the shop
            // flags and moves to 10000 so Farst becomes inert. Meanwhile the shopkeeper window
            // shrinks one step per frame.
            case 128:
                fadeCount++;
                if (fadeCount > 60) {
                    if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                    {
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
                }

                wakuanimecounter -= 1.0f;
                if (wakuanimecounter > 1.0f)
                {
                    ws = (wakuanimecounter / 30.0f);
                    wakuScale.x = ws;
                    wakuScale.y = ws;
                    wakuScale.z = ws;
                }
                else
                {
                    wakuanimecounter = 0.0f;
                    wakuScale.x = 0.0f;
                    wakuScale.y = 0.0f;
                    wakuScale.z = 0.0f;
                }
                shoptalktrans.localScale = wakuScale;

                break;
            // Plays the shop music if one was given and moves on once the base enter animation has
            // ended.
            case 50:
                if(bgm >= 0)
                {
                    sysCore.musicManager.playMusic(bgm);
                }
                if(anime_end) sta = 51;
                break;
            // Once the shopkeeper window has finished growing, it shows its tail, switches to
            // browsing and says the welcome line, which is recorded in the bookmark buffer.
            case 51:
                // main windows IN END
                if (wakuanimecounter_flag == 0)
                {
                    if (master_flag)
                    {
                        shopTalkWindowTail.enabled = true;
                    }
                    sta = 0;
                    setShopTalk(sheet_name, "s-welcome");
                    // 分章 情報
                    bunsyoubuff.main_sheet = sheet_name ;
                    bunsyoubuff.main_id = "s-welcome" ;

                }
                break;
            case 0: // アイテム選択中
                
                // With the info bar on, the use key opens the info menu with the bookmark data.
                // The current state is saved in sta_bk and the shop parks in 300 until bunsyouCB
                // restores it.
                if (isinfobar == true)
                {
                    if(sys.getL2Keys(L2KEYS.use, KEYSTATE.DOWN))
                    {
                        // 情報バー にて分章通信の起動
                        outInfobar();
                        sys.getL2SystemCore().seManager.playSE(null, 33);
                        sys.setBunsyouData(ref bunsyoubuff);
                        sys.bunsyouemonOpen(L2Menu.BUNSYOUTYPE.kataribe);
                        sys.setBunsyouemonCallBack(bunsyouCB);
                        sta_bk = sta;
                        sta = 300;
                        break;
                    }
                }
                else {
                    if (sys.getSoftLive(sys.isNowSoftSet())[3] == true)
                    {
                        isinfobar = true;
                    }
                }


                // Up and down wrap over slots 0..2, e.g. down from 2 goes to 0, so slot 3 is never
                // selected.
                if (sys.getL2Keys(L2KEYS.down, KEYSTATE.DOWN))
                {
                    item_cur_line++;

                    if (item_cur_line > 2) item_cur_line = 0;
                    sys.getL2SystemCore().seManager.playSE(null, 18);
                    setItemWindow(item_cur_line);
                }
                else if (sys.getL2Keys(L2KEYS.up, KEYSTATE.DOWN))
                {
                    item_cur_line--;
                    if (item_cur_line < 0) item_cur_line = 2;
                    sys.getL2SystemCore().seManager.playSE(null, 18);
                    setItemWindow(item_cur_line);
                }
                else if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    // A sold-out slot only gets a sold-out line. Otherwise the item line is
                    // spoken, cursors are hidden and state 1 waits while the player window grows.
                    if (isSouldOut[item_cur_line])
                    {
                        sys.getL2SystemCore().seManager.playSE(null, 91);
                        switch (item_cur_line)
                        {
                            case 0:
                                setShopTalk(sheet_name, "soldout1"); break;
                            case 1:
                                setShopTalk(sheet_name, "soldout2"); break;
                            case 2:
                                setShopTalk(sheet_name, "soldout3"); break;
                        }
                    }
                    else
                    {
                        switch (item_cur_line)
                        {
                            case 0:
                                setShopTalk(sheet_name, "s-item1"); break;
                            case 1:
                                setShopTalk(sheet_name, "s-item2"); break;
                            case 2:
                                setShopTalk(sheet_name, "s-item3"); break;
                        }
                        item_cursol[0].enabled = false;
                        item_cursol[1].enabled = false;
                        item_cursol[2].enabled = false;
                        sta = 1;
                        playerwakucounter = 0.0f;
                        playerwakucounter_flag = 1;
                        sys.getL2SystemCore().seManager.playSE(null, 120);
                        outInfobar();
                    }
                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    // Cancel starts the exit: tails are hidden, out animations start and endFlag
                    // stops the wait animations from replacing them.
                    shopTalkWindowTail.enabled = false;
                    playerTalkWindowTail.enabled = false;
                    sta = 127;
                    setAnimeBase("shopOut");
                    setAnimePlayer("shopOut");
                    sys.delSysFlag(SYSTEMFLAG.SHOPINGATE);
                    endFlag = true;
                    outInfobar();
                }
                break;
            case 1: // プレイヤー選択肢
                // After the player window has grown, it shows yes/no with yes preselected in red
                // and moves to the choice state.
                if (playerwakucounter_flag == 0)
                {
                    player_talk_line = 0;
                    talk_cursol[0].enabled = true;
                    talk_cursol[1].enabled = false;
                    playerTalkWindowTail.enabled = true;
                    setPlayerTalk(sheet_name);
                    yesorno[0].color = new Color(1.0f, 0f, 0f);
                    yesorno[1].color = new Color(1.0f, 1.0f, 1.0f);
                    sta = 10;
                }
                break;

            case 10: //プレイヤーが選択

                // With two choices, up and down both toggle: the chosen text turns red, the other
                // white, and the matching cursor is shown.
                if (sys.getL2Keys(L2KEYS.down, KEYSTATE.DOWN))
                {
                    player_talk_line++;
                    if (player_talk_line > 1) { player_talk_line = 0; }
                    yesorno[player_talk_line].color = new Color(1.0f, 0f, 0f);
                    if (player_talk_line == 0)
                    {
                        yesorno[1].color = new Color(1.0f, 1.0f, 1.0f);
                    }
                    else
                    {
                        yesorno[0].color = new Color(1.0f, 1.0f, 1.0f);
                    }
                    sys.getL2SystemCore().seManager.playSE(null, 18);
                    switch (player_talk_line)
                    {
                        case 0:
                            talk_cursol[0].enabled = true;
                            talk_cursol[1].enabled = false;
                            break;

                        case 1:
                            talk_cursol[0].enabled = false;
                            talk_cursol[1].enabled = true;
                            break;
                    }

                }
                else if (sys.getL2Keys(L2KEYS.up, KEYSTATE.DOWN))
                {
                    player_talk_line--;
                    if (player_talk_line < 0) { player_talk_line = 1; }
                    yesorno[player_talk_line].color = new Color(1.0f, 0f, 0f);
                    if (player_talk_line == 0)
                    {
                        yesorno[1].color = new Color(1.0f, 1.0f, 1.0f);
                    }
                    else
                    {
                        yesorno[0].color = new Color(1.0f, 1.0f, 1.0f);
                    }
                    sys.getL2SystemCore().seManager.playSE(null, 18);
                    switch (player_talk_line)
                    {
                        case 0:
                            talk_cursol[0].enabled = true;
                            talk_cursol[1].enabled = false;
                            break;

                        case 1:
                            talk_cursol[0].enabled = false;
                            talk_cursol[1].enabled = true;
                            break;
                    }
                }
                else if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                {
                    // Choosing no says the cancel line for the slot and closes the player window;
                    // state 20 returns to browsing after the shrink.
                    if (player_talk_line == 1)
                    {
                        sys.getL2SystemCore().seManager.playSE(null, 121);
                        switch (item_cur_line)
                        {
                            case 0:
                                setShopTalk(sheet_name, "cansel1"); break;
                            case 1:
                                setShopTalk(sheet_name, "cansel2"); break;
                            case 2:
                                setShopTalk(sheet_name, "cansel3"); break;
                        }
                        setItemWindow(item_cur_line);
                        player_talk_line = -1;
                        talk_cursol[0].enabled = false;
                        talk_cursol[1].enabled = false;
                        setPlayerTalk(null);
                        playerTalkWindowTail.enabled = false;
                        playerwakucounter = 10.0f;
                        playerwakucounter_flag = 2;
                        sta = 20;
                    }
                    else
                    {
                        player_talk_line = -1;
                        talk_cursol[0].enabled = false;
                        talk_cursol[1].enabled = false;
                        setPlayerTalk(null);
                        playerTalkWindowTail.enabled = false;
                        playerwakucounter = 10.0f;
                        playerwakucounter_flag = 2;
                        sta = 20;
						// Compared against the cached gold_vale, which getItemValue refreshes
						// after each purchase. For example, 50 gold against a price of 80 gives
						// the no-money line and nothing is bought.
						if (gold_vale < item_value[item_cur_line])
						{
							sys.getL2SystemCore().seManager.playSE(null, 91);
							switch (item_cur_line)
							{
								case 0:
									setShopTalk(sheet_name, "nomoney1"); break;
								case 1:
									setShopTalk(sheet_name, "nomoney2"); break;
								case 2:
									setShopTalk(sheet_name, "nomoney3"); break;
							}
						}
						else
						{
							// decItem subtracts its argument, so it is given the price. Gold is
							// taken before the item is granted, and both happen in the same frame.
							sys.decItem("Gold", item_value[item_cur_line]);
                            // Pistol ammo is granted as pistolBox, matching how setSouldOut counts
                            // it; every other item is granted under its true_name.
                            if (item_id[item_cur_line] == "Pistol-b") {
                                sys.setItem("pistolBox", item_num[item_cur_line], false, false, true);
                            } else { 
                                sys.setItem(true_name[item_cur_line], item_num[item_cur_line], false, false, true);
                            }
                            sys.getL2SystemCore().seManager.playSE(null, 108);
							switch (item_cur_line)
							{
								case 0:
									setShopTalk(sheet_name, "thank1"); break;
								case 1:
									setShopTalk(sheet_name, "thank2"); break;
								case 2:
									setShopTalk(sheet_name, "thank3"); break;
							}
							// Counts are refreshed first so that the gold cache and the sold-out
							// flags reflect the purchase. The slot highlight and ammo icons are
							// then redrawn.
							getItemValue();
							setSouldOut();
							setItemWindow(item_cur_line);
                            drawMiniItemIcons();
                            sys.itemCompleteCheck();
                            sys.softCompleteCheck();
                        }
                    }

                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                    // The cancel key behaves the same as choosing no.
                    sys.getL2SystemCore().seManager.playSE(null, 121);
                    switch (item_cur_line)
                    {
                        case 0:
                            setShopTalk(sheet_name, "cansel1"); break;
                        case 1:
                            setShopTalk(sheet_name, "cansel2"); break;
                        case 2:
                            setShopTalk(sheet_name, "cansel3"); break;
                    }
                    setItemWindow(item_cur_line);
                    player_talk_line = -1;
                    talk_cursol[0].enabled = false;
                    talk_cursol[1].enabled = false;
                    setPlayerTalk(null);
                    playerTalkWindowTail.enabled = false;
                    playerwakucounter = 10.0f;
                    playerwakucounter_flag = 2;
                    sta = 20;
                }
                break;
            // Waits for the player window to finish shrinking, then re-highlights the selected
            // slot and resumes browsing.
            case 20:// プレイヤー選択終了
                if (playerwakucounter_flag == 0)
                {
                    setItemWindow(item_cur_line);
                    sta = 0;
                }
                break;
            // Idle while the info menu is open; bunsyouCB ends this state.
            case 300:
                break;
        }
        return true;
    }

    /// <summary>
    /// Called when the info menu closes; restores the state saved before it opened.
    /// </summary>
    public void bunsyouCB()
    {
        sta = sta_bk;
    }

    /// <summary>
    /// Maps ammo item IDs to the ID of their weapon flag; any other name is returned unchanged.
    /// </summary>
    private string exchangeItemName(string name)
    {
        switch (name)
        {
            case "Shuriken-b":
                name = "Shuriken";
                break;

            case "R-Shuriken-b":
                name = "R-Shuriken";
                break;

            case "E-Spear-b":
                name = "E-Spear";
                break;

            case "Flare Gun-b":
                name = "Flare Gun";
                break;

            case "Caltrops-b":
                name = "Caltrops";
                break;

            case "Chakram-b":
                name = "Chakram";
                break;

            case "Bomb-b":
                name = "Bomb";
                break;
            case "Pistol-b":
                name = "Pistol";
                break;
        }
        return name;
    }

    /// <summary>
    /// The shop takes no action on this task event.
    /// </summary>
    public override void Hit()
    {
    }
    /// <summary>
    /// Clears the enter flag and always reports true.
    /// </summary>
    public override bool Back()
    {
        if(enteranimeflag)
        {
            enteranimeflag = false;
        }
        return true;
    }
    public override void endTalk()
    {
    }
    /// <summary>
    /// Clears the same three system flags as the exit path, so they are reset even if the shop ends
    /// another way.
    /// </summary>
    public override void Final()
    {
        sys.delSysFlag(SYSTEMFLAG.DRAMATEJI);
        sys.delSysFlag(SYSTEMFLAG.MENUOPEN);
        sys.delSysFlag(SYSTEMFLAG.SHOPING);

    }

    /// <summary>
    /// Pausing has no effect on the shop.
    /// </summary>
    public override void pause(int level)
    {
    }
}
