/*
 * A status display that follows the camera: an HP bar that slides toward its target, a soul/EXP
 * bar, a max-HP limit marker, an animated boss HP value, and weapon and use-item icons. Awake must
 * run before any other call, because it looks up every child renderer and loads the icon sprite
 * sets that the other methods use. setHP stores a target HP and a per-frame step, and Farst moves
 * the drawn value one step per frame, doing the same for EXP and boss HP. Icon sprites are chosen
 * from flag values read through sys.getFlag. setInitHP or setMaxHP must come before setHP, because
 * the HP ratios divide by the current max HP.
 */
using UnityEngine;
using L2Base;
using UnityEngine.UI;
using L2Hit;

/// <summary>
/// Runs as a task registered with sys in Awake, so Farst is called at the start of each frame.
/// </summary>
public class StatusBarIF : L2Task.L2TaskSystemBase
{
    private const float houju_max = 10.0f;      //後塗りの数値
    /// <summary>
    /// Width denominator for the HP bar: an HP of 352 gives an x scale of 1, and 176 gives 0.5.
    /// </summary>
    private float value_maxhp = 352;            // HPスケールの最大値
    /// <summary>
    /// The player's current max HP, set by setMaxHP; the colour thresholds and the low-HP check
    /// divide by it.
    /// </summary>
    private float value_nowmaxhp;               //今のHPスケールの最大値 
    /// <summary>
    /// HP value that is actually drawn; Farst moves it toward value_nowhp by slip_hp each frame.
    /// </summary>
    private float value_dynamichp;              //変動させるHP
    /// <summary>
    /// Target HP from the last setHP call; the bar is drawn from value_dynamichp, not from this
    /// value.
    /// </summary>
    private float value_nowhp;                  //実際にバーの長手方向値に反映されるHP
    /// <summary>
    /// HP ratio recorded by the previous setHP call, used to detect when HP first drops to 25% or
    /// below.
    /// </summary>
    private float back_hpwari;                  //1f前のHP割合
    /// <summary>
    /// Per-frame HP step. Its sign gives the direction, and 0 means the slide has finished.
    /// </summary>
    private float slip_hp;                      //HPスライド速度
    private float value_maxexp = 352;           // EXPスケールの最大値
    /// <summary>
    /// Target EXP set by setExp; slip_exp is the value drawn, and it steps toward this one.
    /// </summary>
    private int direct_exp;
    private int slip_exp;
    /// <summary>
    /// Frames left before the next upward EXP step; steps come once every exp_draw_wait_count_max
    /// frames.
    /// </summary>
    private int exp_draw_wait_count;
    private const int exp_draw_wait_count_max = 4;

    private GameObject bar_HP;                  // HPバーゲームオブジェクト格納用
    private SpriteRenderer sr;                  // バーのスプライトレンダー格納用

    public Sprite HP_GREEN;                     // バーの色が緑色のスプライト格納用    
    public Sprite HP_YELLOW;                    // バーの色が黄色色のスプライト格納用    
    public Sprite HP_RED;                       // バーの色が赤色色のスプライト格納用
    public Sprite StatusWeaponSprite;
    public Sprite StatusSubWeaponSprite;

    //HP表示数字スプライト
    public SpriteNumberCounter hpNum;
    //金表示数字スプライト
    public SpriteNumberCounter goldNum;
    //サブ武器弾数
    public SpriteNumberCounter weightNum;
    //メイン武器弾数
    public SpriteNumberCounter subNum;

    private GameObject bar_EXP;                  // EXPバーゲームオブジェクト格納用

    /// <summary>
    /// Both are read once in Awake. The marker's authored x is the full-scale end, and the HP bar's
    /// x is the empty end.
    /// </summary>
    private float limitmax_x;                   //上限 基準座標
    private float limitmin_x;                   //下限 基準座標

    private GameObject limit_g;                 //上限 ゲームオブジェクト

    private SpriteRenderer mainweapon_icon;     //メイン武器アイコン格納用
    private SpriteRenderer subweapon_icon;      //サブ武器アイコン格納用

    //一発アイテム

    private SpriteRenderer H_Scanner;
    private SpriteRenderer Djed_Pillar;
    //アップグレード
    private SpriteRenderer Mjolnir;
    /// <summary>
    /// Indexed by Mjolnir flag level minus one. The three spark objects belong to levels 2, 3 and
    /// 4.
    /// </summary>
    private Sprite[] MjolnirG;
    private ParticleSystem[] MjolnirP;
    private GameObject[] MjolnirO;

    private SpriteRenderer Beherit;
    private Sprite[] BeheritG;

    private SpriteRenderer Battery;

    private SpriteRenderer Lamp;
    private ParticleSystem lamppart;
    private GameObject lampobj;
    private Sprite[] LampG;
    //OK
    private SpriteRenderer P_Key;
    //パートナー
    private SpriteRenderer Crystal_P;
    private SpriteRenderer Crystal_S;
    private Sprite[] Crystal_SG;

    private SpriteRenderer Vessel;
    private Sprite[] VesselG;

    // NPC
    private SpriteRenderer Pepper;
    private SpriteRenderer Egg;
    private SpriteRenderer G_Pipe;
    private SpriteRenderer Gear;
    //アクセサリ
    private SpriteRenderer M_Talisman;
    //------------------------------------------------

    private SpriteNumberCounter sub_num;
    private GameObject sub_number;

    private L2SystemCore l2core; //L2システムメインクラス

	/// <summary>
	/// boss_hp is the target and boss_hp_slip_f the value shown; both are floats so the first fill
	/// can climb in fractional steps.
	/// </summary>
	private float boss_hp;
	private float boss_hp_slip_f;

	/// <summary>
	/// Per-frame step used only for the first fill after initBossHP; boss_hp_addinit makes sure it
	/// is computed once.
	/// </summary>
	private float boss_hp_add_num;
	private bool boss_hp_addinit;
	private bool boss_hp_firstadd;

    //インスタンス化前に呼ばれる　普通のメソッドとほど同じ
    void Awake()
    {
        // GameObject.Find returns null when no object has that name, so either line throws if
        // "GameSystem" or "SystemMain" is absent.
        sys = GameObject.Find("GameSystem").GetComponent<L2System>();
        l2core = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();

        // After parenting, the local position is forced to (0, 0, 8), which keeps the display
        // fixed in front of the camera.
        Vector3 status_pos = transform.localPosition;
        status_pos.x = 0;
        status_pos.y = 0;
        status_pos.z = 8.0f;

        transform.SetParent(l2core.mainCamera.transform);
        transform.localPosition = status_pos;

        Transform HP = transform.Find("StatusHP").transform;

        limit_g = HP.Find("status_Limit").gameObject;
        // Read before setMaxHP ever moves the marker, so it records the full-scale position.
        limitmax_x = limit_g.transform.localPosition.x;

        bar_HP = HP.Find("status_HP bar").gameObject;
        sr = bar_HP.GetComponent<SpriteRenderer>();
        limitmin_x = bar_HP.transform.localPosition.x;
        // A ratio of 0 means the first setHP can never report a low-HP crossing, since that needs
        // a previous ratio above 0.25.
        back_hpwari = 0;                            //前回値の初期化 満タンで始める
        // A non-zero step makes Farst call drawHP on its first frame.
        slip_hp = 1;                                //スライド初期化

        bar_EXP = HP.Find("status_Soul bar").gameObject;

        Transform item_base = transform.Find("status_Item base").transform;

        mainweapon_icon = item_base.Find("status_weapon").GetComponent<SpriteRenderer>();
        subweapon_icon = item_base.Find("status_subweapon").GetComponent<SpriteRenderer>();

        sub_num = item_base.Find("status_sub Base").GetComponent<SpriteNumberCounter>();
        sub_number = item_base.Find("status_sub Base").gameObject;

        Transform item = item_base.Find("status_item").transform;

        // 一発
        H_Scanner = item.Find("H Scanner").GetComponent<SpriteRenderer>();
        Djed_Pillar = item.Find("Djed Pillar").GetComponent<SpriteRenderer>();

        // UPGRADE

        MjolnirG = new Sprite[4];
        MjolnirP = new ParticleSystem[3];
        MjolnirO = new GameObject[3];

        Mjolnir = item.Find("Mjolnir").GetComponent<SpriteRenderer>();
        MjolnirG[0] = L2Math.Load("Textures/status/Mjolnir", "0");
        MjolnirG[1] = L2Math.Load("Textures/status/Mjolnir", "1");
        MjolnirG[2] = L2Math.Load("Textures/status/Mjolnir", "3");
        MjolnirG[3] = L2Math.Load("Textures/status/Mjolnir", "status_item02_3");
        MjolnirO[0] = item.Find("Mjolnir").transform.Find("Particle Spark1").gameObject;
        MjolnirP[0] = item.Find("Mjolnir").transform.Find("Particle Spark1").GetComponent<ParticleSystem>();
        MjolnirO[1] = item.Find("Mjolnir").transform.Find("Particle Spark2").gameObject;
        MjolnirP[1] = item.Find("Mjolnir").transform.Find("Particle Spark2").GetComponent<ParticleSystem>();
        MjolnirO[2] = item.Find("Mjolnir").transform.Find("Particle Spark3").gameObject;
        MjolnirP[2] = item.Find("Mjolnir").transform.Find("Particle Spark3").GetComponent<ParticleSystem>();

        // The spark objects start hidden; checkMjolnir only switches on the one that matches the
        // current level.
        MjolnirO[0].SetActive(false);
        MjolnirO[1].SetActive(false);
        MjolnirO[2].SetActive(false);

        MjolnirP[0].Play();
        MjolnirP[1].Play();
        MjolnirP[2].Play();

        BeheritG = new Sprite[3];
        Beherit = item.Find("Beherit").GetComponent<SpriteRenderer>();
        // Loads the sprites named "0", "1" and "2" for checkBeherit's three tiers.
        for (int i = 0; i < 3; i++)
            BeheritG[i] = L2Math.Load("Textures/status/Beherit", i + "");
        Battery = item.Find("Battery").GetComponent<SpriteRenderer>();
        LampG = new Sprite[2];
        Lamp = item.Find("Lamp").GetComponent<SpriteRenderer>();
        lamppart = item.Find("Lamp").transform.Find("Particle Lamp").GetComponent<ParticleSystem>();
        lampobj = item.Find("Lamp").transform.Find("Particle Lamp").gameObject;
        LampG[0] = L2Math.Load("Textures/status/Lamp", "0");
        LampG[1] = L2Math.Load("Textures/status/Lamp", "1");
        lamppart.Play();




        // OK
        P_Key = item.Find("P Key").GetComponent<SpriteRenderer>();

        // パートナー
        Crystal_P = item.Find("Crystal P").GetComponent<SpriteRenderer>();
        Crystal_SG = new Sprite[12];
        Crystal_S = item.Find("Crystal S").GetComponent<SpriteRenderer>();
        // Twelve sprites named "0" to "11"; checkCrystalIcon picks one with the crystal count
        // minus one.
        for (int i = 0; i < 12; i++)
            Crystal_SG[i] = L2Math.Load("Textures/status/Crystal S", i + "");

        VesselG = new Sprite[3]; //スプライト
        //カスタムパーツの初期化
        Vessel = item.Find("Vessel").GetComponent<SpriteRenderer>();
        for (int i = 0; i < 3; i++)
            VesselG[i] = L2Math.Load("Textures/status/Vessel", i + "");

        // NPC 
        Pepper = item.Find("Pepper").GetComponent<SpriteRenderer>();
        Egg = item.Find("Egg").GetComponent<SpriteRenderer>();

        G_Pipe = item.Find("G Pipe").GetComponent<SpriteRenderer>();
        Gear = item.Find("Gear").GetComponent<SpriteRenderer>();

        //アクセサリ
        M_Talisman = item.Find("M Talisman").GetComponent<SpriteRenderer>();

        // resetExp already draws an empty EXP bar, and registration with sys is what makes Farst
        // run.
        resetExp();
        sys.setTask(this, -1, true);

        drawExp(0);
    }

    /// <summary>
    /// Clears the target, the drawn value and the wait counter, so the bar empties at once with no
    /// animation.
    /// </summary>
    public void resetExp()
    {
        direct_exp = 0;
        slip_exp = 0;
        exp_draw_wait_count = 0;
        drawExp(0);
    }

    //初期化 nullはできない
    public override void Init()
    {
    }

    //フレーム最初に呼ばれるメソッド
    public override bool Farst()
    {

        // Example: setHP(40, 30) after 100 gives a step of -2, so the bar reaches 40 after 30
        // frames. The clamp stops it exactly on target even when the step does not divide the gap
        // evenly.
        if (slip_hp != 0)
        {
            if (slip_hp > 0)
            {
                value_dynamichp += slip_hp;
                if (value_dynamichp >= value_nowhp)
                {
                    slip_hp = 0;
                    value_dynamichp = value_nowhp;
                }
            }
            else
            {
                value_dynamichp += slip_hp;
                if (value_dynamichp <= value_nowhp)
                {
                    slip_hp = 0;
                    value_dynamichp = value_nowhp;
                }
            }
            drawHP((int)value_dynamichp);
        }

        // Upward EXP moves one unit every 4 frames: the counter goes back to 4 after each step.
        // Downward steps set it to 0, so the bar falls one unit per frame. Example: from 7 toward
        // 10, steps land on frames 1, 5 and 9.
        if (direct_exp != slip_exp)
        {
            exp_draw_wait_count--;

            if (exp_draw_wait_count <= 0)
            {
                exp_draw_wait_count = exp_draw_wait_count_max;

                if (direct_exp > slip_exp)
                    slip_exp++;
                else
                {
                    slip_exp--;
                    exp_draw_wait_count = 0;
                }

                // Zeroing the counter on arrival lets the next change take its first step on the
                // following frame.
                if (direct_exp == slip_exp)
                    exp_draw_wait_count = 0;

                drawExp(slip_exp);
            }
        }
        // Runs only while sys says the boss HP is drawn. Rises use the first-fill step until the
        // target is reached once, then 1 per frame. Falls go 1 per frame.
        if (sys.getDrawBossHPFlag())
        {
            if (boss_hp != boss_hp_slip_f)
            {
                if (boss_hp > boss_hp_slip_f)
                {
                    float add = 0;
                    if (boss_hp_firstadd)
                    {
                        add = boss_hp_add_num;
                    }
                    else
                    {
                        add = 1;
                    }

                    boss_hp_slip_f += add;

                    if (boss_hp_slip_f >= boss_hp)
                    {
                        boss_hp_slip_f = boss_hp;
                        boss_hp_firstadd = false;
                    }
                }
                else
                {
                    boss_hp_slip_f--;
                }
                // The shown boss HP is truncated to an int before it is sent back to sys.
                sys.setBossNowHP((int)boss_hp_slip_f);
            }
        }

        return true;
    }

    /// <summary>
    /// Jumps the drawn EXP straight to the target, with no frame-by-frame animation.
    /// </summary>
    public void setDirectExpDraw()
    {
        slip_exp = direct_exp;
        drawExp(slip_exp);
    }

    /// <summary>
    /// Starts the shown boss HP at 0 and works out the first-fill step against a base of 0.
    /// Example: 120 gives a step of 2, filling in 60 frames.
    /// </summary>
    public void initBossHP(int npwHP)
    {
        boss_hp_addinit = false;
        boss_hp_firstadd = true;
        boss_hp = npwHP;
        boss_hp_slip_f = 0;

        bossHPAddInit(0, npwHP);
    }

    //追加量を計算する
    private void bossHPAddInit(float baseHP, float npwHP)
    {
        // The step comes from the new HP itself, not from the gap, and is capped at 290/60 (about
        // 4.83). Example: 600 fills in about 125 frames. If initBossHP was given 0, the first
        // later rise sets the step instead.
        if (!boss_hp_addinit)
        {
            if (npwHP > baseHP)
            {
                boss_hp_add_num = npwHP;
                if (boss_hp_add_num > 290)
                {
                    boss_hp_add_num = 290;
                }
                boss_hp_add_num = boss_hp_add_num / 60;
                boss_hp_addinit = true;
            }
        }
    }

    /// <summary>
    /// Passes the previous target as the base, so only a rise can set a first-fill step that is
    /// still unset.
    /// </summary>
    public void setBossHP(int npwHP)
    {
        bossHPAddInit(boss_hp, npwHP);
        boss_hp = npwHP;
    }

    //ヒット時に呼ばれる
    public override void Hit()
    {

    }

    public override bool Back()
    {
        return true;
    }

    //消される直前に呼ばれる、消滅処理必要なら記述
    public override void Final()
    {
    }

    public override void pause(int level)
    {
    }

    /// <summary>
    /// Hides the icon and its counter without changing anything else.
    /// </summary>
    public void hideSubWeapon()
    {
        subweapon_icon.enabled = false;
        sub_number.SetActive(false);
    }

    //サブ武器アイコン描画 drawSubWeaponIcon
    //サブ武器が変わったら、この関数を呼ぶ,引数がNONならアイコンを消す
    public void drawSubWeaponIcon(SUBWEAPON sw)
    {
        // NON hides both the icon and the ammo counter.
        if (sw == SUBWEAPON.NON)
        {
            subweapon_icon.enabled = false;
            sub_number.SetActive(false);
        }
        else
        {
            subweapon_icon.enabled = true;
            subweapon_icon.sprite = null;
            string name = sys.exchengeSubWeaponEnumToName(sw);
            // The "A_Jewel" name loads the sprite named "Ankh Jewel"; every other name loads the
            // sprite of the same name.
            if (name == "A_Jewel")
            {
                subweapon_icon.sprite = L2Math.Load("Textures/status/status_subweapon", "Ankh Jewel");
            }
            else
            {
                subweapon_icon.sprite = L2Math.Load("Textures/status/status_subweapon", name);
            }
            // Shields have no count, so their counter is hidden.
            if (sw == SUBWEAPON.SUB_SHIELD1 || sw == SUBWEAPON.SUB_SHIELD2 || sw == SUBWEAPON.SUB_SHIELD3)
            {
                sub_number.SetActive(false);
            }
            else
            {
                sub_number.SetActive(true);
            }
        }
    }

    //メイン武器アイコン描画 drawMainWeaponIcon
    //メイン武器が変わったら、この関数を呼ぶ,引数がNONならアイコンを消す
    public void drawMainWeaponIcon(MAINWEAPON mw)
    {
        if (mw == MAINWEAPON.NON)
        {
            mainweapon_icon.enabled = false;
        }
        else
        {
            // Shows the best whip owned. LWHIP becomes HWHIP if that is owned, otherwise MWIHP if
            // owned. MWIHP becomes HWHIP if owned.
            switch (mw)
            {
                case MAINWEAPON.LWHIP:
                    if (sys.isMainWeapon(MAINWEAPON.HWHIP))
                    {
                        mw = MAINWEAPON.HWHIP;
                    }
                    else if (sys.isMainWeapon(MAINWEAPON.MWIHP))
                    {
                        mw = MAINWEAPON.MWIHP;
                    }
                    break;
                case MAINWEAPON.MWIHP:
                    if (sys.isMainWeapon(MAINWEAPON.HWHIP))
                    {
                        mw = MAINWEAPON.HWHIP;
                    }
                    break;
            }
            mainweapon_icon.enabled = true;
            mainweapon_icon.sprite = null;
            mainweapon_icon.sprite = L2Math.Load("Textures/status/status_weapon", sys.exchengeMainWeaponEnumToName(mw));
        }
    }

    //使用アイテムアイコン描画 drawUseItemIcon。
    public void drawUseItemIcon(USEITEM ui)
    {

        // Every icon, the lamp particles and all Mjolnir sparks are reset first, so at most one
        // item shows afterwards. A value with no case leaves all of them hidden.
        clearUseItemIcom();
        lampobj.SetActive(false);
        MjolnirO[0].SetActive(false);
        MjolnirO[1].SetActive(false);
        MjolnirO[2].SetActive(false);

        switch (ui)
        {
            case USEITEM.USE_SCANA:
                H_Scanner.enabled = true;
                break;
            case USEITEM.USE_BATTERY:
                Battery.enabled = true;
                break;
            case USEITEM.USE_BEHERIT:
                // The check methods refresh the sprite from the current flag before the renderer
                // is shown.
                checkBeherit();
                Beherit.enabled = true;
                break;
            case USEITEM.USE_CRYSTAL_P:
                Crystal_P.enabled = true;
                break;
            case USEITEM.USE_CRYSTAL_S:
                checkCrystalIcon();
                Crystal_S.enabled = true;
                break;
            case USEITEM.USE_DJED:
                Djed_Pillar.enabled = true;
                break;
            case USEITEM.USE_EGG:
                Egg.enabled = true;
                break;
            case USEITEM.USE_GEAR:
                Gear.enabled = true;
                break;
            case USEITEM.USE_G_PIPE:
                G_Pipe.enabled = true;
                break;
            case USEITEM.USE_LAMP:
                checkLampIcon();
                Lamp.enabled = true;
                break;
            case USEITEM.USE_MJOLNIR:
                checkMjolnir();
                Mjolnir.enabled = true;
                break;
            case USEITEM.USE_PEPPER:
                checkPapper();
                Pepper.enabled = true;
                break;
            case USEITEM.USE_P_KEY:
                P_Key.enabled = true;
                break;
            case USEITEM.USE_VESSEL:
                checkVessel();
                Vessel.enabled = true;
                break;
            case USEITEM.USE_TALISMAN:
                M_Talisman.enabled = true;
                break;
        }

    }

    /// <summary>
    /// Reads "Pepper-b" from the "00system" sheet and loads the sprite named by that number. Values
    /// outside 0–11 keep the old sprite.
    /// </summary>
    public void checkPapper()
    {
        short HP = 0;
        sys.getFlag(sys.SeetNametoNo("00system"), "Pepper-b", ref HP);
        if (0 <= HP && HP < 12)
            Pepper.sprite = L2Math.Load("Textures/status/Pepper", HP + "");
    }

    /// <summary>
    /// Vessel levels 1 to 3 pick VesselG[0] to [2]; 0 keeps the current sprite.
    /// </summary>
    public void checkVessel()
    {
        short Vessel_P = 0;
        sys.getFlag(sys.SeetNametoNo("02Items"), "Vessel", ref Vessel_P);

        if (Vessel_P > 0)
            Vessel.sprite = VesselG[Vessel_P - 1];


    }

    /// <summary>
    /// Levels 1 to 4 pick MjolnirG[0] to [3], and levels 2, 3 and 4 each switch on their own spark
    /// object.
    /// </summary>
    public void checkMjolnir()
    {
        short Mjolnir_P = 0;
        sys.getFlag(sys.SeetNametoNo("02Items"), "Mjolnir", ref Mjolnir_P);

        if (Mjolnir_P > 0)
            Mjolnir.sprite = MjolnirG[Mjolnir_P - 1];
        if (Mjolnir_P == 2)
        {
            MjolnirO[0].SetActive(true);
        }
        if (Mjolnir_P == 3)
        {
            MjolnirO[1].SetActive(true);
        }
        if (Mjolnir_P == 4)
        {
            MjolnirO[2].SetActive(true);
        }

    }

    /// <summary>
    /// Beherit count 1 uses the first sprite, 2 to 6 the second, and 7 or more the third.
    /// </summary>
    public void checkBeherit()
    {
        short Beherit_P = 0;
        sys.getFlag(sys.SeetNametoNo("02Items"), "Beherit", ref Beherit_P);

        if (Beherit_P > 0)
        {
            if (Beherit_P == 1)
            {
                Beherit.sprite = BeheritG[0];
            }
            else if (Beherit_P < 7)
            {
                Beherit.sprite = BeheritG[1];
            }
            else
            {
                Beherit.sprite = BeheritG[2];
            }
        }
    }

    /// <summary>
    /// Changes the sprite only when getFlag returns true. Level 1 uses LampG[0]; level 2 uses
    /// LampG[1] and turns on the particles.
    /// </summary>
    public void checkLampIcon()
    {
        short Lamp_P = 0;
        if (sys.getFlag(sys.SeetNametoNo("02Items"), "Lamp", ref Lamp_P))
        {
            if (Lamp_P == 1)
            {
                Lamp.sprite = LampG[0];
            }
            else if (Lamp_P == 2)
            {
                Lamp.sprite = LampG[1];
                lampobj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The short flag value is widened to an int.
    /// </summary>
    private int getCrystalNum()
    {
        short crystal_num = 0;
        int i;
        sys.getFlag(sys.SeetNametoNo("00system"), "Crystal S-b", ref crystal_num);
        i = crystal_num;
        return i;
    }

    /// <summary>
    /// A count of 1 to 12 picks Crystal_SG[count - 1]; 0 keeps the sprite.
    /// </summary>
    private void checkCrystalIcon()
    {
        int no = getCrystalNum();
        if (no > 0)
        {
            Crystal_S.sprite = Crystal_SG[no - 1];
        }
    }

    //消えているアイテムを全て消す
    private void clearUseItemIcom()
    {
        H_Scanner.enabled = false;
        Djed_Pillar.enabled = false;
        Mjolnir.enabled = false;
        Beherit.enabled = false;
        Battery.enabled = false;
        Lamp.enabled = false;
        P_Key.enabled = false;
        Crystal_P.enabled = false;
        Crystal_S.enabled = false;
        Vessel.enabled = false;
        Pepper.enabled = false;
        Egg.enabled = false;
        G_Pipe.enabled = false;
        Gear.enabled = false;
        M_Talisman.enabled = false;
    }


    //最初だけHPを決める
    public void setInitHP(int hp, float maxhp)
    {
        // Sets value_nowhp to 0 so setHP stores the ratio for hp. The values are then forced to hp
        // so no slide plays, and the bar is drawn silently. With a step of 1, Farst redraws once
        // and stops.
        setMaxHP(maxhp);
        value_nowhp = 0.0f;
        setHP(hp, 1);
        value_nowhp = hp;
        value_dynamichp = hp;
        drawHP(hp, false);
        slip_hp = 1;
    }

    // HPバーの長さを決める setMaxHP
    public void setMaxHP(float num)
    {
        value_nowmaxhp = num; //実際に表示をしていくMAXHPを引数と同じに
        float limit_diff = 0;
        // At a max of 64 or less, the marker is pulled 0.01 further left.
        if (num <= 64f)
        {
            limit_diff = 0.01f;
        }

        hpNum.setMaxCount((int)value_nowmaxhp);
        // Example: a max of 176 gives 176/352 = 0.5, so the marker sits halfway between the bar's
        // start and its authored limit. Both values are cut to two decimals.
        float val = value_nowmaxhp / value_maxhp;    //実際の最大HP / 画像の最大HP

        float val2 = (limitmax_x - limitmin_x) * syousuutenn(val);

        Vector3 limit_pos = limit_g.transform.localPosition;
        limit_pos.x = limitmin_x + syousuutenn(val2) - limit_diff;
        limit_g.transform.localPosition = limit_pos;
    }

    /// <summary>
    /// Truncates toward zero to two decimals: 1.2378 becomes 1.23, and -1.239 becomes -1.23.
    /// </summary>
    private float syousuutenn(float data)
    {
        data *= 100;
        int useless = (int)data;
        data = useless;
        data /= 100;
        return data;

    }

    // numで渡されたHPにHPバーを増減させるsetHP
    //引数１：セットするHP
    //引数２：ダメージ針のアニメーションの時間（60fps数）
    public bool setHP(int num, float anime_time)
    {
        bool signal = false;

        float data = num;

        // The slide starts from the previous target, not from wherever the bar is mid-slide, so a
        // new call mid-slide makes the bar jump.
        value_dynamichp = value_nowhp;

        slip_hp = (num == value_nowhp) ? 0 : (num - value_nowhp) / anime_time;

        value_nowhp = data;

        Vector3 s;
        s.y = 1;
        s.z = 1;

        data /= value_nowmaxhp;


        // Returns true only on the call that takes the ratio from above 25% to 25% or below.
        // Example: with a max of 200, going from 60 to 50 (0.3 to 0.25) returns true.
        if (data <= 0.25 && back_hpwari > 0.25)
        {

            signal = true;

        }

        // The number changes at once while the bar keeps sliding in Farst.
        hpNum.setCount(num);

        back_hpwari = data;

        return signal;
    }

    //numで渡されたHPでバーを描画する
    //引数１：現在減っているHPのナンバー
    private void drawHP(int num, bool sound = true)
    {
        float data = num;

        Vector3 s;
        s.y = 1;
        s.z = 1; //Scaleの単位ベクトル 1で変更無しの意味、数字控えめにする

        // The length is measured against the fixed 352 scale, but the colour uses the current max
        // HP: green above 50%, yellow above 25%, red otherwise.
        s.x = data / value_maxhp;
        bar_HP.transform.localScale = s;

        data /= value_nowmaxhp;

        if (data > 0.5f)
        {

            sr.sprite = HP_GREEN;
        }
        else if (data > 0.25f)
        {
            sr.sprite = HP_YELLOW;
        }
        else
        {
            if (sound)
            {
                // The sound plays only when the sprite goes from green or yellow to red and the
                // player's real HP is above 0 and at most 25% of max. That gives one cue per
                // crossing.
                if (sr.sprite == HP_GREEN || sr.sprite == HP_YELLOW)
                {
                    if (sys.getPlayerHP() > 0)
                    {
                        data = sys.getPlayerHP();
                        if (sys.getPlayerHP() / value_nowmaxhp <= 0.25)
                        {
                            sys.getL2SystemCore().seManager.playSE(null, 27);
                        }
                    }
                }
            }

            sr.sprite = HP_RED;
        }

        // Any drawn value of 0 or less raises STHPZERO, including values reached mid-slide.
        if (num <= 0)
            sys.setSysFlag(SYSTEMFLAG.STHPZERO);
    }
    // バーの長さは変更せず　ゲージの変更を直に行う　drawExp
    //引数１：現在のEXPは何ナンバー
    public void setExp(int num)
    {
        direct_exp = num;
    }

    /// <summary>
    /// Returns the target EXP, not the value currently drawn.
    /// </summary>
    public int getExp()
    {
        return direct_exp;
    }

    private void drawExp(int num)
    {
        float data = num;
        Vector3 s;
        s.y = 1;
        s.z = 1;

        // Example: 88 EXP gives an x scale of 88/352 = 0.25.
        s.x = data / value_maxexp;
        bar_EXP.transform.localScale = s;
    }

    //お金を変化させる
    //引数１：セットするお金　引数２：円の桁数を求める（何の値を入れても良い）
    public void setCoin(int num, int keta)
    {
        goldNum.setCount(num);
    }
    public void changeCoinMax(int max)
    {
        goldNum.setMaxCount(max);
    }

    //ウェイトをセットする setWait
    //引数１：セットするウェイトのナンバー
    public void setWait(int num)
    {
        weightNum.setCount(num);
    }

    //引数１：アイコンを更新する武器
    //引数２：武器のカウント
    public void setMain(MAINWEAPON main, int num)
    {
        drawMainWeaponIcon(main);
    }

    //引数１：アイコンを更新する武器
    //引数２：武器のカウント
    public void setSub(SUBWEAPON sub, int num)
    {
        // Both gun types show the gun icon. The counter takes the "pistolBox" and "Pistol-b" flags
        // as its two values.
        if (sub == SUBWEAPON.SUB_GUN || sub == SUBWEAPON.SUB_REGUN)
        {
            drawSubWeaponIcon(SUBWEAPON.SUB_GUN);
            //数字を直に変更
            short max = 0;
            short now = 0;
            sys.getFlag("00system", "pistolBox", ref max);
            sys.getFlag("00system", "Pistol-b", ref now);
            subNum.setCount((int)max, (int)now);
        }
        else
        {
            // The Ankh Jewel count comes from its flag instead of num; a count of 0 is treated as
            // NON, which hides the icon.
            if (sub == SUBWEAPON.SUB_ANKJEWEL)
            {
                short Ankh = 0;
                sys.getFlag("00system", "A_Jewel", ref Ankh);
                num = Ankh;
                if (num == 0)
                {
                    sub = SUBWEAPON.NON;
                }
            }
            drawSubWeaponIcon(sub);
            if (sub != SUBWEAPON.NON)
            {
                if (sub == SUBWEAPON.SUB_SHIELD1 ||
                    sub == SUBWEAPON.SUB_SHIELD2 ||
                    sub == SUBWEAPON.SUB_SHIELD3)
                {
                    sub_number.SetActive(false);
                }
                else
                {
                    sub_number.SetActive(true);
                    subNum.setCount(num);
                }
            }
            else
            {
                sub_number.SetActive(false);
            }
        }

    }

    //引数１：アイコンを更新するアイテム
    //引数２：武器のカウント
    public void setUse(USEITEM use, int num)
    {
        drawUseItemIcon(use);
    }
}
