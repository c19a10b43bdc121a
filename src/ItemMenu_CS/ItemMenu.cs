/*
 * Runs an item menu: a grid of item icons that a cursor moves over, a description of the selected
 * item, and actions that equip weapons, use items, accessories and costumes. Init builds the
 * canvas, cursor trails and equip markers once. StartSwitch then resets the cursor, redraws every
 * icon and picks an opening slide. Farst advances a state machine kept in sta: it reads keys in
 * state 1 and animates slides in states 80 to 83. Moving the cursor goes through cursolmove_point
 * and RefreshInformation. Confirming goes through ItemMenuAction, which changes equipment through
 * sys and redraws icons with RefreshIcon, while EquipGrpInitialize and the EquipGrpExchange lookup
 * keep the controller's equip groups in step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace ItemMenu_CS
{
    /// <summary>
    /// Uses the inherited fields first, sta, sys, sys_obj and m_obj. Here they carry the one-time
    /// setup flag, the current state, the menu system, the parent object for reparenting, and the
    /// instantiated canvas.
    /// </summary>
    public class ItemMenu : L2Menu.MenuObjBase
    {
        /// <summary>
        /// Three copies of the controller's trail sprite, with alpha scaled by trail_alpha in Init.
        /// Index 0 is the strongest and is laid out nearest the cursor, index 2 the faintest and
        /// farthest.
        /// </summary>
        private GameObject[] cursol_trail = new GameObject[3];
        /// <summary>
        /// Front marker sprites, one per slot: 0 marks the equipped main weapon, 1 the sub weapon
        /// and 2 the selected use item. RefreshIcon places and shows them; ItemMenuAction and the
        /// close paths hide them.
        /// </summary>
        private GameObject[] Equip_Marker_f = new GameObject[3];
        /// <summary>
        /// Back marker sprites, paired index for index with Equip_Marker_f and always moved and
        /// toggled together with it.
        /// </summary>
        private GameObject[] Equip_Marker_b = new GameObject[3];
        /// <summary>
        /// Opening mode set through setAdjust and read by StartSwitch. 0 shows the panel in place,
        /// 1 slides it in from +800, 2 from -800, and any other value leaves sta unchanged.
        /// </summary>
        private int scroll = 0;
        /// <summary>
        /// Current x offset of ItemBase during a slide; it changes by 80 per Farst call.
        /// </summary>
        private float scroll_pos = 0;
        /// <summary>
        /// Steps left in a slide, started at 10. Nine steps move the panel 720 units, and the tenth
        /// either snaps it to 0 or closes the menu.
        /// </summary>
        private int scroll_count = 0;
        /// <summary>
        /// Panel that the slide states move. Every assignment in this class keeps it at y 0 and z
        /// 600 and changes only x.
        /// </summary>
        private RectTransform ItemBase;
        // トレイルスプライトの残像の濃さ
        private float[] trail_alpha = new float[] { 0.7f, 0.4f, 0.2f };
        /// <summary>
        /// Controller on the instantiated canvas. It supplies the icon grid iconField, the cursor,
        /// the trail and marker prefabs, the sprite table sp_source, the menu text object and the
        /// equip-group display.
        /// </summary>
        private ItemMenuController con;
        /// <summary>
        /// Cursor column in iconField; cursolmove_point keeps it between 0 and 10.
        /// </summary>
        private int cursol_x = 0;
        /// <summary>
        /// Cursor row in iconField; cursolmove_point keeps it between 0 and 6, and it is always
        /// used as the first index.
        /// </summary>
        private int cursol_y = 0;
        /// <summary>
        /// Icon the cursor currently sits on; its world position is copied onto con.cursol.
        /// </summary>
        private GameObject icon_go;
        /// <summary>
        /// Parent object for the front equip markers, found as equip_f under ItemBase.
        /// </summary>
        private GameObject e_obj_f;
        /// <summary>
        /// Parent object for the back equip markers, found as equip_b under ItemBase.
        /// </summary>
        private GameObject e_obj_b;
        /// <summary>
        /// Every sprite in Textures/icons_itemmenu. RefreshIcon searches it by name for the tiered
        /// Vessel and Beherit icons.
        /// </summary>
        private Sprite[] ItemMenuIcon;
        /// <summary>
        /// Costume number last applied through the fashion row. Init sets it to 9999, and it keeps
        /// that value until ItemMenuAction changes a costume.
        /// </summary>
        int play_character;
        /// <summary>
        /// Lookup from an item-name enum value to the equip group number passed to con, where -1
        /// means the item has no group. It has 77 entries, indices 0 to 76, which is the upper
        /// bound ExChangeEquipGrpNo checks. For example, index 0 gives 19, index 21 gives 44 and
        /// index 20 gives -1.
        /// </summary>
        private int[] EquipGrpExchange = { 
            19, 20, 21, 22, 23, 24, 25, 26,
            27, 28, 29, 30, 31, 32, 33, -1,
            -1, -1, -1, 47, -1, 44, 40, -1,
            45, -1, -1, 35, 43, 38, -1, 37,
            -1, 39, 42, -1, -1, -1, -1, -1,
            46, 41, -1, -1, -1, 36, -1, -1,
            -1, -1, -1, -1, -1, -1, -1, -1,
            -1, -1, -1, -1, -1, -1, 0, 3,
            4, 5, 6, 7, 8, 9, 10, 13,
            12, 11, 14, 16, 15 };

        // 残像の幅1.0～3.0くらいで
        [Tooltip("残像の幅1.0～3.0くらいで")]
        public float trail_width;

        /// <summary>
        /// Costume numbers for the six fashion icons in columns 5 to 10 of row 6. Column 5 + n maps
        /// to FashionData[n], so column 7 selects costume 3.
        /// </summary>
        private int[] FashionData = new int[] { 1, 2, 3, 4, 5, 6 };
        /// <summary>
        /// Core system object cached in Init; it is used here only for its sound-effect manager.
        /// </summary>
        private L2SystemCore L2Core;
        /// <summary>
        /// Farst calls left in the trail fade. A successful move sets it to 8, Farst counts it down
        /// to 0, and the layout changes at 8, 4, 2 and 1.
        /// </summary>
        private int trail_count;
        /// <summary>
        /// Per-step trail offset set by the cursor move. The trails are placed at 3, 6 and 9 times
        /// this value from the cursor's local position.
        /// </summary>
        private Vector2 trail_vec;
        /// <summary>
        /// Clothes number read from sys just before a costume is equipped.
        /// </summary>
        private int BeforePlayerNo = 0;
        /// <summary>
        /// Grid half used by cursolmove_point_old: 0 for columns 0 to 4, 1 for columns 5 and up.
        /// StartSwitch resets it to 0.
        /// </summary>
        private int c_area = 0;
        /// <summary>
        /// Player object, fetched again from sys.getPlayer before each use rather than trusted from
        /// an earlier call.
        /// </summary>
        private NewPlayer NewP;
        /// <summary>
        /// Text sheet name for the current description. It is passed by ref to script_run, which
        /// may replace it before getMojiText reads it.
        /// </summary>
        private string d_Sheet;

        /// <summary>
        /// Holds no setup; all scene objects are created in Init the first time it runs.
        /// </summary>
        public ItemMenu()
        {
        }

        /// <summary>
        /// Opens the menu, but only after Init has cleared first. It resets the cursor and trail,
        /// picks the avatar, redraws the icons and equip groups, fills the description and usable
        /// marks, shows the canvas, and then sets sta for either an immediate state 1 or a
        /// slide-in.
        /// </summary>
        public override void StartSwitch()
        {
            // Until Init has run, con and ItemBase are unset, so every step below depends on it.
            if (!first)
            {
                // Each opening starts on column 0, row 0, in the left grid half, with no trail
                // running.
                cursol_x = 0; cursol_y = 0; c_area = 0;
                trail_width = 2.0f;
                trail_count = 0;
                trail_vec = Vector2.zero;

                // Puts the cursor on the starting icon at once so it does not appear where the
                // last session left it.
                icon_go = con.iconField[cursol_y].icons[cursol_x].gameObject;
                con.cursol.transform.position = icon_go.transform.position;

                // Sets the avatar from the current clothes number before the icons are drawn.
                Avatar_Chenge();

                // The loop stops one row short of the end. Counter icons in row 7 are shown,
                // hidden and labelled by RefreshIcon through the items that own them, not visited
                // directly.
                for (int i = 0; i < (con.iconField.Length - 1); i++)
                {
                    for (int j = 0; j < con.iconField[i].icons.Length; j++)
                    {
                        RefreshIcon(i, j);
                    }
                }

                // Runs after the icon loop and highlights the main, sub and use groups for the
                // equipment sys reports now.
                EquipGrpInitialize();


                // Shows the description of the item at the starting cursor cell, or empty text
                // when it is not owned.
                RefreshInformation(cursol_x, cursol_y);

                // Runs after RefreshIcon, so its usable marks, which also apply the costume rules
                // of IsEquipChengeAbleNow, replace the marks RefreshIcon set from isItemUsable
                // alone.
                RefleshUseMark();

                // The canvas becomes visible before any slide starts, so the first slide step is
                // drawn.
                m_obj.SetActive(true);
                switch (scroll)
                {
                    case 0:
                        ItemBase.transform.localPosition = new Vector3(0, 0, 600);
                        sta = 1;
                        break;
                    // Starts at x 800. State 81 then subtracts 80 on each of nine calls, reaching
                    // 80, and snaps to 0 on the tenth.
                    case 1: // スライドで開く（右側から）
                        scroll_pos = 800;
                        ItemBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                        sta = 81;
                        scroll_count = 10;
                        break;
                    // Starts at x -800. State 80 adds 80 on each of nine calls, reaching -80, and
                    // snaps to 0 on the tenth.
                    case 2: // スライドで開く（左側から）
                        scroll_pos = -800;
                        ItemBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                        sta = 80;
                        scroll_count = 10;
                        break;
                    // Other scroll values leave sta as it was, so the menu shows but the state
                    // does not change here.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Closes without a slide. The next Farst call in state 100 hides the markers, rechecks the
        /// player's equipment, hides the canvas and returns to idle.
        /// </summary>
        public override void EndSwitch()
        {
            sta = 100;//即座にやめる
        }

        /// <summary>
        /// Starts a slide-out: state 83 moves the panel +80 per call from 0 and, on the tenth call,
        /// hides everything and calls sys.callSlideEnd. The return value is whatever menu sys
        /// reports to the left of the item menu.
        /// </summary>
        public override L2Menu.MENUOBJECT leftSlide()
        {
            sta = 83;
            scroll_count = 10;
            scroll_pos = 0;
            return sys.getLeftSideMenu(L2Menu.MENUOBJECT.item);
        }

        /// <summary>
        /// Starts a slide-out: state 82 moves the panel -80 per call from 0 and closes on the tenth
        /// call. The return value is the menu sys reports to the right of the item menu.
        /// </summary>
        public override L2Menu.MENUOBJECT rightSlide()
        {
            sta = 82;
            scroll_count = 10;
            scroll_pos = 0;
            return sys.getRightSideMenu(L2Menu.MENUOBJECT.item);
        }

        /// <summary>
        /// Builds the menu once, guarded by first, and clears first at the end so later calls do
        /// nothing. It creates the canvas inactive under this object, registers with sys, finds
        /// ItemBase and the marker parents, caches the core, player and controller, and creates
        /// three trails and three marker pairs.
        /// </summary>
        public override void Init()//PAUSE、SETTING、MESSに必須のInit
        {
            if (first)
            {
                m_obj = (GameObject)GameObject.Instantiate(Resources.Load("Draderia/menuitemCanvas"), Vector3.zero, Quaternion.identity);
                m_obj.transform.SetParent(this.transform, false);
                m_obj.SetActive(false);
                // Draws the menu canvas at sorting order 0.
                m_obj.GetComponent<Canvas>().sortingOrder = 0;
                // Registers this object with sys as the item menu before it is reparented under
                // sys_obj.
                sys.setMenuObject(this, L2Menu.MENUOBJECT.item);
                this.transform.SetParent(sys_obj.transform, false);
                GameObject obj_Base = m_obj.transform.Find("ItemBase").gameObject;
                this.ItemBase = obj_Base.GetComponent<RectTransform>();
                this.e_obj_b = obj_Base.transform.Find("equip_b").gameObject;
                this.e_obj_f = obj_Base.transform.Find("equip_f").gameObject;
                this.L2Core = sys.getL2SystemCore();
                this.NewP = sys.getPlayer();
                this.con = m_obj.GetComponent<ItemMenuController>();
                this.con.setL2System(sys);
                // Places the cursor on the first icon so the trail copies created next spawn at
                // its position.
                this.icon_go = con.iconField[cursol_y].icons[cursol_x].gameObject;
                con.cursol.transform.position = icon_go.transform.position;
                // Each trail copy starts hidden, under the canvas, with its image alpha multiplied
                // by trail_alpha. If the prefab alpha is 1, trails 0, 1 and 2 end at 0.7, 0.4 and
                // 0.2.
                for (int i = 0; i < 3; i++)
                {
                    this.cursol_trail[i] = GameObject.Instantiate(con.cursol_trail.gameObject, con.cursol.transform.position, Quaternion.identity);
                    cursol_trail[i].transform.SetParent(m_obj.transform, false);
                    cursol_trail[i].SetActive(false);
                    Image image = cursol_trail[i].GetComponentInChildren<Image>();
                    Color col = image.color;
                    col.a *= trail_alpha[i];
                    image.color = col;

                }

                // Creates one back and one front marker per slot under their parent objects. They
                // stay hidden until RefreshIcon finds the equipped item.
                for (int i = 0; i < 3; i++)
                {
                    Equip_Marker_b[i] = GameObject.Instantiate(con.Equip_mark_b, new Vector3(0, 0, 0), Quaternion.identity);
                    Equip_Marker_b[i].transform.SetParent(e_obj_b.transform, false);
                    Equip_Marker_f[i] = GameObject.Instantiate(con.Equip_mark_f, new Vector3(0, 0, 0), Quaternion.identity);
                    Equip_Marker_f[i].transform.SetParent(e_obj_f.transform, false);

                    Equip_Marker_b[i].SetActive(false);
                    Equip_Marker_f[i].SetActive(false);
                }

                // Tells sys that the item menu now exists.
                sys.setMenuLive(L2Menu.MENUOBJECT.item, true);

                this.ItemMenuIcon = Resources.LoadAll<Sprite>("Textures/icons_itemmenu");
                // Marks the costume as not yet chosen through this menu.
                play_character = 9999;

                // Lets the controller prepare its avatar before first is cleared and StartSwitch
                // can run.
                this.con.AvatarInit();
                first = false;
            }
        }

        /// <summary>
        /// Advances the menu by one step, chosen by sta, and always returns true. State 0 is idle,
        /// 1 reads input and animates the trail, 80 and 81 slide the panel in, 82 and 83 slide it
        /// out and close, and 100 closes at once. Any other value prints an error and changes
        /// nothing.
        /// </summary>
        public override bool Farst()
        {
            float[] gainArray = new float[] { 0.2f, 0.4f, 0.5f };
            switch (this.sta)
            {
                case 0:
                    break;
                case 1:
                    // The four directions are chained with else, so only one move happens per
                    // call, checked in the order up, down, left, right. Moves read the REPEAT key
                    // state, while ok and cancel read DOWN.
                    if (this.sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT))
                    {
                        // cursolmove_point returns false when the cursor wraps to the opposite
                        // edge. A wrap hides the trail instead of drawing it across the grid.
                        if (cursolmove_point(0, ref cursol_x, ref cursol_y))
                        {
                            this.trail_active();
                        }
                        else
                        {
                            this.trail_un_active();
                        }
                        // The move sound plays whether the cursor stepped or wrapped.
                        L2Core.seManager.playSE(null, 18);
                        // The description follows the new cursor cell on every move.
                        RefreshInformation(cursol_x, cursol_y);
                    }
                    else
                    if (this.sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT))
                    {
                        if (cursolmove_point(1, ref cursol_x, ref cursol_y))
                        {
                            this.trail_active();
                        }
                        else
                        {
                            this.trail_un_active();
                        }
                        L2Core.seManager.playSE(null, 18);
                        RefreshInformation(cursol_x, cursol_y);
                    }
                    else
                    if (this.sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.REPEAT))
                    {
                        if (cursolmove_point(2, ref cursol_x, ref cursol_y))
                        {
                            this.trail_active();
                        }
                        else
                        {
                            this.trail_un_active();
                        }
                        L2Core.seManager.playSE(null, 18);
                        RefreshInformation(cursol_x, cursol_y);
                    }
                    else
                    if (this.sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.REPEAT))
                    {
                        if (cursolmove_point(3, ref cursol_x, ref cursol_y))
                        {
                            this.trail_active();
                        }
                        else
                        {
                            this.trail_un_active();
                        }
                        L2Core.seManager.playSE(null, 18);
                        RefreshInformation(cursol_x, cursol_y);
                    }
                    // Checked independently of the moves, so a move and a confirm in the same call
                    // both apply. The usable marks are recomputed afterwards so they reflect the
                    // equipment state after the action.
                    if (this.sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN))
                    {
                        ItemMenuAction(cursol_x, cursol_y);
                        this.RefleshUseMark();
                    }

                    if (this.sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN))
                    {
                    }
                    // Snaps the cursor to its icon on every state-1 call, so a move appears on the
                    // same call that made it.
                    icon_go = con.iconField[cursol_y].icons[cursol_x].gameObject;
                    con.cursol.transform.position = icon_go.transform.position;

                    // Layout by calls left. At 8, trails 0, 1 and 2 sit at 3, 6 and 9 times
                    // trail_vec. At 4, trail 0 hides and the others move in to 3 and 6. At 2,
                    // trail 1 hides and trail 2 moves to 3. At 1, trail 2 hides. For a right move
                    // trail_vec is (-2, 0), so at 8 the x offsets are -6, -12 and -18.
                    switch (trail_count)//一番時間の経ったトレイル
                    {
                        case 1:
                            trail_invisible(2);
                            break;
                        case 2: // 2、⇒6、
                            trail_invisible(1);
                            cursol_trail[2].transform.localPosition = con.cursol.transform.localPosition + (Vector3)(trail_vec * 3);
                            break;
                        case 4: // 2、4、⇒6、
                            trail_invisible(0);
                            cursol_trail[1].transform.localPosition = con.cursol.transform.localPosition + (Vector3)(trail_vec * 3);
                            cursol_trail[2].transform.localPosition = con.cursol.transform.localPosition + (Vector3)(trail_vec * 6);
                            break;
                        case 8: // ⇒2、4、6
                            cursol_trail[0].transform.localPosition = con.cursol.transform.localPosition + (Vector3)(trail_vec * 3);
                            cursol_trail[1].transform.localPosition = con.cursol.transform.localPosition + (Vector3)(trail_vec * 6);
                            cursol_trail[2].transform.localPosition = con.cursol.transform.localPosition + (Vector3)(trail_vec * 9);
                            break;
                        default:
                            break;
                    }
                    // The count stops at 0, where no case matches and nothing more is moved or
                    // hidden.
                    if (trail_count > 0)
                    {
                        trail_count--;
                    }


                    break;

                // Slide in from the left. From -800, adding 80 on nine calls reaches -80, and the
                // tenth call places the panel at 0 and enables input.
                case 80: // スライドで開く（左側から）
                    scroll_count--;
                    if (scroll_count != 0)
                    {
                        scroll_pos += 80;
                        ItemBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    }
                    else
                    {
                        ItemBase.transform.localPosition = new Vector3(0, 0, 600);
                        sta = 1;
                    }
                    break;
                // Slide in from the right. From 800, subtracting 80 on nine calls reaches 80, and
                // the tenth call places the panel at 0 and enables input.
                case 81: // スライドで開く（右側から）
                    scroll_count--;
                    if (scroll_count != 0)
                    {
                        scroll_pos -= 80;
                        ItemBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    }
                    else
                    {
                        ItemBase.transform.localPosition = new Vector3(0, 0, 600);
                        sta = 1;
                    }
                    break;
                // Slide out after rightSlide. From 0, nine calls reach -720. The tenth hides the
                // canvas and all markers, goes idle, has the player recheck equipment and reports
                // the end of the slide to sys.
                case 82: // スライド切替で左から右に
                    scroll_count--;
                    if (scroll_count != 0)
                    {
                        scroll_pos -= 80;
                        ItemBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    }
                    else
                    {
                        m_obj.SetActive(false);
                        sta = 0;
                        for (int i = 0; i < 3; i++)
                        {
                            Equip_Marker_b[i].SetActive(false);
                            Equip_Marker_f[i].SetActive(false);
                        }
                        // The player's equipment check runs on every close path, in states 82, 83
                        // and 100, after the menu may have changed equipment.
                        sys.getPlayer().checkEquipItem();
                        sys.callSlideEnd();
                    }
                    break;

                // Slide out after leftSlide. From 0, nine calls reach +720, and the tenth call
                // closes the same way as state 82.
                case 83: // スライド切替で右から左に
                    scroll_count--;
                    if (scroll_count != 0)
                    {
                        scroll_pos += 80;
                        ItemBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
                    }
                    else
                    {
                        m_obj.SetActive(false);
                        sta = 0;
                        for (int i = 0; i < 3; i++)
                        {
                            Equip_Marker_b[i].SetActive(false);
                            Equip_Marker_f[i].SetActive(false);
                        }
                        sys.getPlayer().checkEquipItem();
                        sys.callSlideEnd();
                    }
                    break;
                // Closes at once without moving the panel and without calling sys.callSlideEnd.
                case 100:
                    for (int i = 0; i < 3; i++)
                    {
                        Equip_Marker_b[i].SetActive(false);
                        Equip_Marker_f[i].SetActive(false);
                    }
                    sys.getPlayer().checkEquipItem();
                    m_obj.SetActive(false);
                    sta = 0;
                    break;
                // An unknown state only prints a message. sta is not changed, so the message
                // repeats on each call.
                default:
                    print("エラーだってよ");
                    break;
            }
            return true;
        }

        /// <summary>
        /// Takes no action and always reports true.
        /// </summary>
        public override bool Back()
        {
            return true;
        }

        /*残像トレイルアクション*/
        void trail_active()
        {
            // Shows all three trails and restarts the fade at 8. Farst lays them out later in the
            // same call, where trail_count 8 matches.
            this.trail_count = 8;
            for (int i = 0; i < 3; i++)
            {
                this.cursol_trail[i].SetActive(true);
            }
        }

        void trail_invisible(int trail_no)
        {
            // Hides one trail; valid indices are 0 to 2.
            this.cursol_trail[trail_no].SetActive(false);
        }

        void trail_un_active()
        {
            // Zeroing the count stops the fade cases in Farst from moving or hiding anything
            // further.
            this.trail_count = 0;
            for (int i = 0; i < 3; i++)
            {
                this.cursol_trail[i].SetActive(false);
            }
        }

        /// <summary>
        /// Maps an item id to its counter column in row 7 of iconField, for example Bomb to 7.
        /// Names not listed give -1. Column 11 is never returned, and Mjolnir shares column 12 with
        /// the counter RefreshIcon draws for the icon at row 3, column 2.
        /// </summary>
        private int get_bulletNo(string ItemName)
        {
            if (ItemName == "Ankh Jewel")
                return 0;
            else
            if (ItemName == "Shuriken")
                return 1;
            else
            if (ItemName == "R-Shuriken")
                return 2;
            else
            if (ItemName == "E-Spear")
                return 3;
            else
            if (ItemName == "Flare Gun")
                return 4;
            else
            if (ItemName == "Caltrops")
                return 5;
            else
            if (ItemName == "Chakram")
                return 6;
            else
            if (ItemName == "Bomb")
                return 7;
            else
            if (ItemName == "Pistol")
                return 8;
            else
            if (ItemName == "Crystal S")
                return 9;
            else
            if (ItemName == "Pepper")
                return 10;
            else
            if (ItemName == "Mjolnir")
                return 12;
            else
                return -1;
        }

        /// <summary>
        /// True only when (dx, dy) lies within columns 0 to 10 and rows 0 to 6 and the item named
        /// by that icon is owned, meaning isHaveItem is not 0. The bounds check runs first so
        /// iconField is never indexed outside that range.
        /// </summary>
        private bool serach_icon(int dx, int dy)
        {
            if ((dy < 0) || (dx < 0) || (dy > 6) || (dx > 10))
                return false;
            ItemData item = L2SystemCore.getItemData(con.iconField[dy].icons[dx].name);
            if (sys.isHaveItem(item.getItemId()) == 0)
                return false;
            return true;
        }


        /// <summary>
        /// Returns 2, 1 or 0 for the whip tiers, checked from the strongest down, and 0 when none
        /// matches. The value indexes con.sp_source for the whip icon and selects the Whip, Whip2
        /// or Whip3 text and weapon.
        /// </summary>
        private int GetWhipLevel()
        {
            if (sys.isMainWeapon(L2Hit.MAINWEAPON.HWHIP))
            {
                return 2;
            }
            else
            if (sys.isMainWeapon(L2Hit.MAINWEAPON.MWIHP))
            {
                return 1;
            }
            else
            if (sys.isMainWeapon(L2Hit.MAINWEAPON.LWHIP))
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Returns 5, 4 or 3 for the shield tiers, checked from the strongest down, and 3 when none
        /// matches. The offset of 3 places these sprites after whip indices 0 to 2 in
        /// con.sp_source; ItemMenuAction subtracts 3 to get the tier back.
        /// </summary>
        private int GetShieldLevel()
        {
            if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_SHIELD3))
            {
                return 5;
            }
            else
            if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_SHIELD2))
            {
                return 4;
            }
            else
            if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_SHIELD1))
            {
                return 3;
            }
            return 3;
        }

        /// <summary>
        /// Returns sprite index 7 when isHaveItem reports 2 for MSX, and 6 for any other count,
        /// including 0.
        /// </summary>
        private int GetMsxLevel()
        {
            if (sys.isHaveItem("MSX") == 2)
            {
                return 7;
            }
            else
                return 6;
        }

        /// <summary>
        /// Tests in a fixed order, so an item that answers true to several tests gets the first
        /// match: main weapon, sub weapon, use item, equippable, else other.
        /// </summary>
        private ItemType GetItemType(ItemData item)
        {
            if (item.isMainWeapon())
            {
                return ItemType.MainWeapon;
            }
            else
            if (item.isSubWeapon())
            {
                return ItemType.SubWeapon;
            }
            else
            if (item.isUseItem())
            {
                return ItemType.UseItem;
            }
            else
            if (item.isEquipableItem())
            {
                return ItemType.EquipItem;
            }
            return ItemType.other;
        }

        /// <summary>
        /// Folds whip upgrades back to the base name so the equipped weapon matches its single
        /// icon; for example, Whip3 becomes Whip and Knife stays Knife.
        /// </summary>
        private string LapMainWeaponName()
        {
            string Name = sys.getEquipMainWeaponName();
            if ((Name == "Whip2") || (Name == "Whip3"))
            {
                Name = "Whip";
            }
            return Name;
        }

        /// <summary>
        /// Folds shield upgrades back to Shield so the equipped sub weapon matches the single
        /// shield icon.
        /// </summary>
        private string LapSubWeaponName()
        {
            string Name = sys.getEquipSubWeaponName();

            if ((Name == "Shield2") || (Name == "Shield3"))
            {
                Name = "Shield";
            }
            return Name;
        }

        /// <summary>
        /// Sets each icon's unusable mark from IsEquipChengeAbleNow, skipping the last row as
        /// RefreshIcon does. Costume icons are also marked while the player is attacking, using a
        /// sub weapon, swimming, or dashing with G Band owned, or when canCostumeChange is false.
        /// </summary>
        private void RefleshUseMark()
        {
            for (int i = 0; i < (con.iconField.Length - 1); i++)
            {
                for (int j = 0; j < con.iconField[i].icons.Length; j++)
                {
                    ItemData item = L2SystemCore.getItemData(con.iconField[i].icons[j].name);
                    if (IsEquipChengeAbleNow(item) == true)
                    {
                        con.iconField[i].icons[j].SetNouse(false);
                    }
                    else
                    {
                        con.iconField[i].icons[j].SetNouse(true);
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the icon at row i, column j. An unowned item is hidden along with its counter
        /// and equip group. An owned item is shown, its unusable mark and counter text are set,
        /// tiered sprites are swapped, and its marker or group is set by item type. Callers pass
        /// the row first.
        /// </summary>
        private void RefreshIcon(int i, int j)
        {
            GameObject icon_wk;
            Image image_wk;
            Text text;
            int st_wk2;
            // Starts at 0 and receives flag values through ref in getFlag.
            short st_wk = 0;
            string st_wk3 = string.Empty;
            int ExenumNO;

            ItemData item = L2SystemCore.getItemData(con.iconField[i].icons[j].name);

            string itemid = item.getItemId();

            // isHaveItem is queried with A_Jewel for this item, while get_bulletNo and the other
            // lookups below keep using the unchanged getItemId.
            if (itemid == "Ankh Jewel")
            {
                itemid = "A_Jewel";
            }

            if (sys.isHaveItem(itemid) == 0)
            {
                con.iconField[i].icons[j].invisible_icon();
                // An unowned item that has a bullet also hides its counter in row 7.
                if (item.hasBullet())
                {
                    int no = get_bulletNo(item.getItemId());
                    con.iconField[7].icons[no].invisible_icon();
                }

                if (item.getItemId() == "Mjolnir")
                {
                    con.iconField[7].icons[12].invisible_icon();
                }

                // The enum value of the item name selects its equip group, which is turned off; -1
                // means no group and is skipped.
                ExenumNO = ExChangeEquipGrpNo((int)item.getItemName());
                if (ExenumNO != -1)
                {
                    con.SetEquipGrp(ExenumNO, false);
                }
            }
            else
            {
                con.iconField[i].icons[j].visible_icon();

                NewP = sys.getPlayer();
                // This mark comes from isItemUsable only. RefleshUseMark can replace it with the
                // stricter costume rules.
                if (NewP.isItemUsable(item) == true)
                {
                    con.iconField[i].icons[j].SetNouse(false);
                }
                else
                {
                    con.iconField[i].icons[j].SetNouse(true);
                }

                // The counter shows the stock of the bullet item. For Pistol it shows box:count,
                // with the box read from pistolBox in the 00system flag sheet, or 9999 when that
                // flag cannot be read; with three rounds that would show 9999:3.
                if (item.hasBullet())
                {
                    st_wk3 = string.Empty;
                    st_wk2 = sys.getItemNum(L2SystemCore.getItemData(item.getBulletName()).getItemId());

                    if (item.getItemId() == "Pistol")//ピストル
                    {
                        if (!sys.getFlag(sys.SeetNametoNo("00system"), "pistolBox", ref st_wk))
                        {
                            st_wk = 9999;
                        }
                        st_wk3 = st_wk.ToString();
                        st_wk3 += ":";
                        st_wk3 += st_wk2.ToString();
                    }
                    else
                    {
                        st_wk3 = st_wk2.ToString();
                    }

                    int no = get_bulletNo(item.getItemId());
                    con.iconField[7].icons[no].visible_icon();
                    icon_wk = con.iconField[7].icons[no].gameObject;
                    text = icon_wk.GetComponent<Text>();
                    text.text = st_wk3;
                }

                // The whip icon at row 0, column 0 takes the sprite of the current tier; tier 2
                // uses sp_source[2].
                if ((i == 0) && (j == 0))
                {
                    icon_wk = con.iconField[0].icons[0].gameObject;
                    image_wk = icon_wk.GetComponent<Image>();
                    image_wk.sprite = con.sp_source[GetWhipLevel()];
                }

                // The shield icon at row 2, column 3 takes sp_source[3], [4] or [5] by shield
                // tier.
                if ((i == 2) && (j == 3))
                {
                    icon_wk = con.iconField[2].icons[3].gameObject;
                    image_wk = icon_wk.GetComponent<Image>();
                    image_wk.sprite = con.sp_source[GetShieldLevel()];
                }

                // The icon at row 5, column 10 takes sp_source[6] or [7] from GetMsxLevel.
                if ((i == 5) && (j == 10))
                {
                    icon_wk = con.iconField[5].icons[10].gameObject;
                    image_wk = icon_wk.GetComponent<Image>();
                    image_wk.sprite = con.sp_source[GetMsxLevel()];
                }

                // The Lampfire child of the icon at row 4, column 0 is shown only when isHaveItem
                // reports 2 for Lamp.
                if ((i == 4) && (j == 0))
                {
                    icon_wk = con.iconField[4].icons[0].gameObject.transform.Find("Lampfire").gameObject;
                    if (sys.isHaveItem("Lamp") == 2)
                    {
                        icon_wk.SetActive(true);
                    }
                    else
                    {
                        icon_wk.SetActive(false);
                    }
                }

                if ((i == 4) && (j == 4))//ベゼルのアップデート
                {
                    Image imagewk = con.iconField[4].icons[4].gameObject.GetComponent<Image>();
                    // Picks the Vessel sprite by owned level 1 to 3. Level 0, or any level above
                    // 3, keeps the current sprite.
                    switch (sys.isHaveItem(item.getItemId()))
                    {
                        case 0:
                            break;
                        case 1:
                            imagewk.sprite = Array.Find(ItemMenuIcon, Sprite => Sprite.name.Equals("Vessel"));
                            break;
                        case 2:
                            imagewk.sprite = Array.Find(ItemMenuIcon, Sprite => Sprite.name.Equals("Vessel2"));
                            break;
                        case 3:
                            imagewk.sprite = Array.Find(ItemMenuIcon, Sprite => Sprite.name.Equals("Vessel3"));
                            break;
                    }

                }

                if ((i == 3) && (j == 3))//ベヘリットのアップデート
                {
                    Image image3 = con.iconField[3].icons[3].gameObject.GetComponent<Image>();
                    // Level 1 gives Beherit, levels 2 to 6 give Beherit2 and level 7 gives
                    // Beherit3. Other values keep the current sprite.
                    switch (sys.isHaveItem(item.getItemId()))
                    {
                        case 0:
                            break;
                        case 1:
                            image3.sprite = Array.Find(ItemMenuIcon, Sprite => Sprite.name.Equals("Beherit"));
                            break;

                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            image3.sprite = Array.Find(ItemMenuIcon, Sprite => Sprite.name.Equals("Beherit2"));
                            break;
                        case 7:
                            image3.sprite = Array.Find(ItemMenuIcon, Sprite => Sprite.name.Equals("Beherit3"));
                            break;

                        default:
                            break;
                    }
                }

                // Reads this item's flag from the 02Items sheet, subtracts 1, and draws the result
                // in the counter at row 7, column 12. A flag of 3 gives 2, which shows Thunder[1]
                // and the text 2. A result of 0 hides all three Thunder objects and blanks the
                // text, and results outside 0 to 3 leave them unchanged.
                if ((i == 3) && (j == 2))
                {
                    int flagNo;
                    flagNo = sys.SeetNametoNo("02Items");
                    sys.getFlag(flagNo, item.getItemId(), ref st_wk);
                    st_wk = (short)(st_wk - 1);
                    con.iconField[7].icons[12].visible_icon();
                    icon_wk = con.iconField[7].icons[12].gameObject;
                    text = icon_wk.GetComponent<Text>();
                    switch (st_wk)
                    {

                        case 0:
                            con.Thunder[0].gameObject.SetActive(false);
                            con.Thunder[1].gameObject.SetActive(false);
                            con.Thunder[2].gameObject.SetActive(false);
                            text.text = string.Empty;
                            break;
                        case 1:
                            con.Thunder[0].gameObject.SetActive(true);
                            con.Thunder[1].gameObject.SetActive(false);
                            con.Thunder[2].gameObject.SetActive(false);
                            text.text = st_wk.ToString();
                            break;
                        case 2:
                            con.Thunder[0].gameObject.SetActive(false);
                            con.Thunder[1].gameObject.SetActive(true);
                            con.Thunder[2].gameObject.SetActive(false);
                            text.text = st_wk.ToString();
                            break;
                        case 3:
                            con.Thunder[0].gameObject.SetActive(false);
                            con.Thunder[1].gameObject.SetActive(false);
                            con.Thunder[2].gameObject.SetActive(true);
                            text.text = st_wk.ToString();
                            break;
                    }
                }

                // Sets the slot display for the item's type, using GetItemType's order of
                // precedence.
                switch (GetItemType(item))
                {
                    // Equipped accessories are drawn at full alpha and turn their group on.
                    // Unequipped ones are drawn at half alpha and turn it off.
                    case ItemType.EquipItem:
                        if (sys.isEquipItem(item.getItemId()))
                        {
                            icon_wk = con.iconField[i].icons[j].gameObject;
                            image_wk = icon_wk.GetComponent<Image>();
                            image_wk.color = new Color(1.0f, 1.0f, 1.0f, 1f);
                            ExenumNO = this.ExChangeEquipGrpNo((int)item.getItemName());
                            if (ExenumNO != -1)
                            {
                                con.SetEquipGrp(ExenumNO, true);
                            }
                        }
                        else
                        {
                            icon_wk = con.iconField[i].icons[j].gameObject;
                            image_wk = icon_wk.GetComponent<Image>();
                            image_wk.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                            ExenumNO = this.ExChangeEquipGrpNo((int)item.getItemName());
                            if (ExenumNO != -1)
                            {
                                con.SetEquipGrp(ExenumNO, false);
                            }
                        }
                        break;
                    case ItemType.MainWeapon:

                        // Moves marker pair 0 onto this icon when its name matches the equipped
                        // main weapon. Markers are only moved and shown here, never hidden.
                        if (LapMainWeaponName() == con.iconField[i].icons[j].name)
                        {
                            Equip_Marker_b[0].transform.localPosition = con.iconField[i].icons[j].transform.localPosition;
                            Equip_Marker_f[0].transform.localPosition = con.iconField[i].icons[j].transform.localPosition;
                            Equip_Marker_b[0].SetActive(true);
                            Equip_Marker_f[0].SetActive(true);
                        }
                        break;
                    case ItemType.SubWeapon:
                        // Moves marker pair 1 onto this icon when its name matches the equipped
                        // sub weapon after shield upgrades are folded.
                        if (LapSubWeaponName() == con.iconField[i].icons[j].name)
                        {
                            Equip_Marker_b[1].transform.localPosition = con.iconField[i].icons[j].transform.localPosition;
                            Equip_Marker_f[1].transform.localPosition = con.iconField[i].icons[j].transform.localPosition;
                            Equip_Marker_b[1].SetActive(true);
                            Equip_Marker_f[1].SetActive(true);
                        }
                        break;
                    case ItemType.UseItem:
                        // Moves marker pair 2 onto this icon when its name matches the selected
                        // use item. The name is compared as it is, with no folding.
                        if (sys.getEquipUseItemName() == con.iconField[i].icons[j].name)
                        {
                            Equip_Marker_b[2].transform.localPosition = con.iconField[i].icons[j].transform.localPosition;
                            Equip_Marker_f[2].transform.localPosition = con.iconField[i].icons[j].transform.localPosition;
                            Equip_Marker_b[2].SetActive(true);
                            Equip_Marker_f[2].SetActive(true);
                        }
                        break;
                    default:
                        break;

                }
            }
        }

        /// <summary>
        /// Fills con.menu_text with the description for column dx, row dy. Unowned items get empty
        /// text. Otherwise a sheet and id are chosen (MSX and fashion items first, then by item
        /// type and tier), passed through script_run, which may rewrite both, and the final pair is
        /// looked up with getMojiText.
        /// </summary>
        private void RefreshInformation(int dx, int dy)
        {
            string st1;
            TextMeshProUGUI text;

            ItemData item = L2SystemCore.getItemData(con.iconField[dy].icons[dx].name);

            string itemid = item.getItemId();

            if (itemid == "Ankh Jewel")
            {
                itemid = "A_Jewel";
            }

            if (sys.isHaveItem(itemid) == 0)
            {
                text = con.menu_text.GetComponent<TextMeshProUGUI>();
                text.text = string.Empty;
                return;
            }
            // Registers metacall_ItemMenu as the meta callback before any script line runs; that
            // callback accepts every call.
            sys.setMetaCallBack(new GarvoZa.metaCallBack(metacall_ItemMenu));
            text = con.menu_text.GetComponent<TextMeshProUGUI>();
            // MSX always reads its text from itemText under the fixed id MSX, whatever its item
            // type.
            if (con.iconField[dy].icons[dx].name == "MSX")
            {
                d_Sheet = "itemText";
                st1 = "MSX";
                this.script_run(ref d_Sheet, ref st1);
                text.text =
                sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
            }
            else
            if (this.isItemFashion(con.iconField[dy].icons[dx].name))
            {
                // Fashion items read from fashionText, keyed by the icon name.
                d_Sheet = "fashionText";
                st1 = con.iconField[dy].icons[dx].name;
                this.script_run(ref d_Sheet, ref st1);
                text.text =
                sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
            }
            else
            {

                switch (GetItemType(item))
                {
                    case ItemType.EquipItem:
                        d_Sheet = "itemText";
                        st1 = con.iconField[dy].icons[dx].name;
                        this.script_run(ref d_Sheet, ref st1);
                        text.text =
                        sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                        break;
                    case ItemType.MainWeapon:
                        // The whip icon's text id follows the tier: 0, 1 and 2 give Whip, Whip2
                        // and Whip3. Other weapons use their icon name.
                        if (con.iconField[dy].icons[dx].name == "Whip")
                        {
                            switch (GetWhipLevel())
                            {
                                case 0:
                                    d_Sheet = "weaponText";
                                    st1 = "Whip";
                                    this.script_run(ref d_Sheet, ref st1);
                                    text.text =
                                    sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                                    break;

                                case 1:
                                    d_Sheet = "weaponText";
                                    st1 = "Whip2";
                                    this.script_run(ref d_Sheet, ref st1);
                                    text.text =
                                    sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                                    break;

                                case 2:
                                    d_Sheet = "weaponText";
                                    st1 = "Whip3";
                                    this.script_run(ref d_Sheet, ref st1);
                                    text.text =
                                    sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                                    break;

                            }
                            // Both branches end in break, so main weapons never fall through into
                            // the SubWeapon case.
                            break;
                        }
                        else
                        {
                            d_Sheet = "weaponText";
                            st1 = con.iconField[dy].icons[dx].name;
                            this.script_run(ref d_Sheet, ref st1);
                            text.text =
                            sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                            break;
                        }
                    case ItemType.SubWeapon:

                        if (con.iconField[dy].icons[dx].name == "Shield")
                        {
                            // Shield levels 3, 4 and 5 give the ids Shield, Shield2 and Shield3 in
                            // weaponText.
                            switch (GetShieldLevel())
                            {
                                case 3:
                                    d_Sheet = "weaponText";
                                    st1 = "Shield";
                                    this.script_run(ref d_Sheet, ref st1);
                                    text.text =
                                    sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                                    break;

                                case 4:
                                    d_Sheet = "weaponText";
                                    st1 = "Shield2";
                                    this.script_run(ref d_Sheet, ref st1);
                                    text.text =
                                    sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                                    break;

                                case 5:
                                    d_Sheet = "weaponText";
                                    st1 = "Shield3";
                                    this.script_run(ref d_Sheet, ref st1);
                                    text.text =
                                    sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                                    break;

                            }
                            break;
                        }
                        else
                        {
                            d_Sheet = "weaponText";
                            st1 = con.iconField[dy].icons[dx].name;
                            this.script_run(ref d_Sheet, ref st1);
                            text.text =
                            sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                            break;
                        }
                    case ItemType.UseItem:
                        d_Sheet = "itemText";

                        st1 = con.iconField[dy].icons[dx].name;

                        // The icon at row 4, column 4 picks its id by owned level: 0 and 1 give
                        // Vessel, 2 gives Vessel2 and 3 gives Vessel3. Other levels keep the icon
                        // name.
                        if ((dx == 4) && (dy == 4))
                        {
                            switch (sys.isHaveItem(item.getItemId()))
                            {
                                case 0:
                                    st1 = "Vessel";
                                    break;
                                case 1:
                                    st1 = "Vessel";
                                    break;

                                case 2:
                                    st1 = "Vessel2";
                                    break;

                                case 3:
                                    st1 = "Vessel3";
                                    break;

                            }
                        }

                        this.script_run(ref d_Sheet, ref st1);
                        text.text =
                        sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                        break;
                    case ItemType.other:
                        // Items of no known type still read from itemText by icon name.
                        d_Sheet = "itemText";
                        st1 = con.iconField[dy].icons[dx].name;
                        this.script_run(ref d_Sheet, ref st1);
                        text.text =
                        sys.getMojiText(true, d_Sheet, st1, GarvoZa.mojiScriptType.item);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// True for exactly six names, using ordinal, case-sensitive string comparison.
        /// </summary>
        private bool isItemFashion(string st_wk)
        {
            if (st_wk == "Clay Doll")
            {
                return true;
            }

            if (st_wk == "Kimono Cowgirl")
            {
                return true;
            }

            if (st_wk == "Valkyria")
            {
                return true;
            }

            if (st_wk == "Little Devil")
            {
                return true;
            }

            if (st_wk == "Eastern Europe")
            {
                return true;
            }

            if (st_wk == "Fish Suit")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns EquipGrpExchange[No] for No up to 76 and -1 above that. For example, 21 gives
        /// 44, 20 gives -1 from the table itself, and 80 gives -1 from the guard.
        /// </summary>
        private int ExChangeEquipGrpNo(int No)
        {
            if (No > 76)
            {
                return -1;
            }
            return EquipGrpExchange[No];
        }

        /// <summary>
        /// Acts on the owned item at column x, row y. Accessories are toggled, with costumes in row
        /// 6 switching the player's clothes; other items become the main weapon, sub weapon or use
        /// item. The icon is then redrawn. Unowned items do nothing.
        /// </summary>
        private void ItemMenuAction(int x, int y)
        {
            ItemData item = L2SystemCore.getItemData(con.iconField[y].icons[x].name);

            ItemData wk_item;
            int EquipData;

            string itemid = item.getItemId();

            if (itemid == "Ankh Jewel")
            {
                itemid = "A_Jewel";
            }

            if (sys.isHaveItem(itemid) == 0)
                return;

            switch (GetItemType(item))
            {
                case ItemType.EquipItem:
                    // FPendant skips the whole branch, including the redraw.
                    if (item.getItemName() != ItemDatabaseSystem.ItemNames.FPendant)//疑惑の装飾品の装備変化はつかわんので
                    {
                        // When the change is not allowed, the failure sound 91 plays and nothing
                        // is toggled.
                        if (IsEquipChengeAbleNow(item) == true)
                        {
                            // EquipData records the direction of the toggle for the costume step
                            // below: 0 for removed, 1 for put on. The confirm sound 57 plays only
                            // when putting on.
                            if (sys.isEquipItem(item.getItemId()))//既に装備しているフラグなら
                            {
                                sys.unEquipItem(item.getItemId());//装備を解除する
                                EquipData = 0;
                            }
                            else
                            {
                                sys.equipItem(item.getItemId(), true);//未だ装備していないフラグなら装備
                                EquipData = 1;
                                L2Core.seManager.playSE(null, 57);
                            }

                            // In row 6, putting on the costume in column 5 + n sets FashionData[n]
                            // as the clothes and removes every other item in columns 5 to 10. For
                            // example, x 7 applies costume 3 and removes columns 5, 6, 8, 9 and
                            // 10. Removing a costume applies costume 0.
                            if (y == 6)
                            {
                                if (EquipData == 1)
                                {
                                    for (int i2 = 0; i2 < 6; i2++)
                                    {
                                        if ((i2 + 5) == x)
                                        {
                                            // Saves the previous clothes number before the new
                                            // costume is applied.
                                            BeforePlayerNo = sys.getNowClothesNo();
                                            this.play_character = FashionData[i2];
                                            sys.setNowClothesNo(play_character);
                                            sys.getPlayer().changeCostume((byte)this.play_character);
                                            con.AvatarLive(this.play_character);
                                            EquipGrpInitialize();
                                        }
                                        else
                                        {
                                            wk_item = L2SystemCore.getItemData(con.iconField[6].icons[i2 + 5].name);
                                            sys.unEquipItem(wk_item.getItemId());//装備を解除する
                                        }
                                    }
                                }
                                else
                                {
                                    this.play_character = this.BeforePlayerNo;
                                    this.play_character = 0;
                                    // Removing a costume applies costume 0 to the player, the
                                    // stored clothes number and the avatar.
                                    sys.getPlayer().changeCostume((byte)this.play_character);
                                    sys.setNowClothesNo(play_character);
                                    con.AvatarLive(this.play_character);
                                    EquipGrpInitialize();
                                }

                                // Every icon is redrawn because several costume items may have
                                // changed state at once.
                                for (int i3 = 0; i3 < (con.iconField.Length - 1); i3++)
                                {
                                    for (int j3 = 0; j3 < con.iconField[i3].icons.Length; j3++)
                                    {
                                        RefreshIcon(i3, j3);
                                    }
                                }

                            }
                        }
                        else
                        {
                            UnityEngine.Debug.Log("装備切り替えはできません");
                            L2Core.seManager.playSE(null, 91);
                        }
                        // Redraws the selected icon whether or not the change was allowed, so its
                        // alpha and group match the result.
                        RefreshIcon(y, x);
                    }
                    break;
                case ItemType.MainWeapon:
                    // Plays the confirm sound 57 for every owned main weapon; setting the same
                    // weapon again is not blocked.
                    L2Core.seManager.playSE(null, 57);
                    // The whip is set again at its current tier with group 0, 1 or 2, so choosing
                    // it keeps the upgraded version.
                    if (item.getItemId() == "Whip")
                    {
                        switch (GetWhipLevel())
                        {
                            case 0:
                                sys.setMainWeapon(L2Hit.MAINWEAPON.LWHIP);
                                con.SetEquipGrp_MW(0);
                                break;
                            case 1:
                                sys.setMainWeapon(L2Hit.MAINWEAPON.MWIHP);
                                con.SetEquipGrp_MW(1);
                                break;
                            case 2:
                                sys.setMainWeapon(L2Hit.MAINWEAPON.HWHIP);
                                con.SetEquipGrp_MW(2);
                                break;
                        }
                    }
                    else
                    {
                        // Other main weapons are converted from id to enum by sys, and their group
                        // comes from the exchange table.
                        sys.setMainWeapon(sys.exchengeMainWeaponNameToEnum(item.getItemId()));
                        con.SetEquipGrp_MW(ExChangeEquipGrpNo((int)item.getItemName()));
                    }

                    // Hides marker pair 0. RefreshIcon on this icon shows it again here if the
                    // name now matches the equipped weapon, so the marker leaves the previous
                    // weapon's icon.
                    if (Equip_Marker_b[0] != null)
                    {
                        Equip_Marker_b[0].SetActive(false);
                        Equip_Marker_f[0].SetActive(false);
                    }
                    RefreshIcon(y, x);
                    break;

                case ItemType.SubWeapon:
                    L2Core.seManager.playSE(null, 57);
                    if (item.getItemId() == "Shield")
                    {
                        // GetShieldLevel returns 3 to 5, so subtracting 3 gives tier 0 to 2, which
                        // selects SHIELD1 to SHIELD3 and groups 16 to 18.
                        switch (GetShieldLevel() - 3)
                        {
                            case 0:
                                sys.setSubWeapon(L2Hit.SUBWEAPON.SUB_SHIELD1);
                                con.SetEquipGrp_SW(16);
                                break;
                            case 1:
                                sys.setSubWeapon(L2Hit.SUBWEAPON.SUB_SHIELD2);
                                con.SetEquipGrp_SW(17);
                                break;
                            case 2:
                                sys.setSubWeapon(L2Hit.SUBWEAPON.SUB_SHIELD3);
                                con.SetEquipGrp_SW(18);
                                break;
                        }
                    }
                    else
                    {
                        // Other sub weapons are converted from id to enum by sys, and their group
                        // comes from the exchange table.
                        sys.setSubWeapon(sys.exchengeSubWeaponNameToEnum(item.getItemId()));
                        con.SetEquipGrp_SW(ExChangeEquipGrpNo((int)item.getItemName()));
                    }

                    // Hides marker pair 1 before RefreshIcon places it on this icon when it
                    // matches.
                    if (Equip_Marker_b[1] != null)
                    {
                        Equip_Marker_b[1].SetActive(false);
                        Equip_Marker_f[1].SetActive(false);
                    }

                    RefreshIcon(y, x);
                    break;

                case ItemType.UseItem:
                    L2Core.seManager.playSE(null, 57);
                    // Any owned use item becomes the selected use item, with its group taken from
                    // the exchange table.
                    sys.setUseItem(sys.exchengeUseItemNameToEnum(item.getItemId()));
                    con.SetEquipGrp_USE(ExChangeEquipGrpNo((int)item.getItemName()));

                    // Hides marker pair 2 before RefreshIcon places it on this icon when it
                    // matches.
                    if (Equip_Marker_b[2] != null)
                    {
                        Equip_Marker_b[2].SetActive(false);
                        Equip_Marker_f[2].SetActive(false);
                    }

                    RefreshIcon(y, x);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the avatar of the first equipped costume in columns 5 to 10 of row 6, otherwise
        /// avatar 0. Setting i to 9999 ends the loop, and the increment makes it 10000, which skips
        /// the fallback. With column 6 equipped, i ends at 10000 and avatar 2 stays.
        /// </summary>
        private void Avatar_Chenge_old()
        {
            ItemData item;
            int i = 0;
            for (; i < 6; i++)
            {
                item = L2SystemCore.getItemData(con.iconField[6].icons[i + 5].name);
                if (sys.isEquipItem(item.getItemId()))//既に装備しているフラグなら
                {
                    play_character = FashionData[i];
                    con.AvatarLive(play_character);
                    i = 9999;
                }
            }
            if (i != 10000)
            {
                play_character = 0;
                con.AvatarLive(play_character);
            }
        }

        /// <summary>
        /// Any clothes number other than 1 is shown as it is, and the equip groups are rebuilt. For
        /// 1, the seal level decides: 3 or more shows avatar 0 and rebuilds the groups, while below
        /// 3 shows avatar 1 and leaves them.
        /// </summary>
        private void Avatar_Chenge()
        {
            int NowClothesNo = sys.getNowClothesNo();

            if (NowClothesNo != 1)
            {
                con.AvatarLive(NowClothesNo);
                EquipGrpInitialize();
            }
            else
            {
                NewP = sys.getPlayer();
                byte level = NewP.getEquipmentSealLevel();
                if (level >= 3)
                {
                    con.AvatarLive(0);
                    EquipGrpInitialize();
                }
                else
                {
                    con.AvatarLive(1);
                }
            }
        }


        /// <summary>
        /// Answers whether the item can be changed now. An unusable item always fails. Fashion
        /// items also fail during main or sub actions or swimming, while dashing when G Band is
        /// owned, or when canCostumeChange is false. Other items pass as soon as they are usable.
        /// </summary>
        private bool IsEquipChengeAbleNow(ItemData item)
        {
            bool Chengeable = false;

            NewP = sys.getPlayer();
            if (NewP.isItemUsable(item) == false)
            {
                return false;
            }

            if (this.isItemFashion(item.getItemId()))//ファッションアイテムなら
            {
                // All three action checks must be false before a costume change is considered.
                if ((sys.isActionEvent(L2Base.PLAYERACTION.main) == false) &&
                    (sys.isActionEvent(L2Base.PLAYERACTION.sub) == false) &&
                    (sys.isActionEvent(L2Base.PLAYERACTION.swiming) == false))
                {
                    // ゾウの足か何もない場合ダッシュでないなら
                    if (sys.isHaveItem("G Band") == 0)
                    {
                        Chengeable = true;
                    }
                    else
                    {
                        if (NewP.isDash() == false)
                        {
                            Chengeable = true;
                        }
                        else
                        {
                            Chengeable = false;
                        }
                    }
                }

                // 心眼などではないとき
                if (Chengeable)
                {
                    Chengeable = NewP.canCostumeChange();                    
                }

                return Chengeable;
            }

            // Non-fashion items reach this point only after passing the usability check above.
            NewP = sys.getPlayer();
            if(NewP.isItemUsable(item))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Turns shield groups 16 to 18 off. It then highlights the group for the current main
        /// weapon (0 to 6), sub weapon (7 to 18) and use item (19 to 33). Equipment without a case
        /// here gets no highlight call.
        /// </summary>
        private void EquipGrpInitialize()
        {
            con.SetEquipGrp(16, false);
            con.SetEquipGrp(17, false);
            con.SetEquipGrp(18, false);

            // The three whip tiers map to groups 0 to 2, matching the numbers ItemMenuAction uses
            // when a whip is chosen.
            switch (sys.getMainWeapon())
            {
                case L2Hit.MAINWEAPON.LWHIP:
                    this.con.SetEquipGrp_MW(0);
                    break;
                case L2Hit.MAINWEAPON.MWIHP:
                    this.con.SetEquipGrp_MW(1);
                    break;
                case L2Hit.MAINWEAPON.HWHIP:
                    this.con.SetEquipGrp_MW(2);
                    break;
                case L2Hit.MAINWEAPON.KNIFE:
                    this.con.SetEquipGrp_MW(3);
                    break;
                case L2Hit.MAINWEAPON.RAPIER:
                    this.con.SetEquipGrp_MW(4);
                    break;
                case L2Hit.MAINWEAPON.AXE:
                    this.con.SetEquipGrp_MW(5);
                    break;
                case L2Hit.MAINWEAPON.SWORD:
                    this.con.SetEquipGrp_MW(6);
                    break;
            }

            switch (sys.getSubWeapon())
            {
                case L2Hit.SUBWEAPON.SUB_SYURIKEN:
                    this.con.SetEquipGrp_SW(7);
                    break;
                case L2Hit.SUBWEAPON.SUB_KURUMA:
                    this.con.SetEquipGrp_SW(8);
                    break;
                case L2Hit.SUBWEAPON.SUB_DAICHI:
                    this.con.SetEquipGrp_SW(9);
                    break;
                case L2Hit.SUBWEAPON.SUB_HATUDAN:
                    this.con.SetEquipGrp_SW(10);
                    break;
                case L2Hit.SUBWEAPON.SUB_BOM:
                    this.con.SetEquipGrp_SW(13);
                    break;
                case L2Hit.SUBWEAPON.SUB_CHAKURA:
                    this.con.SetEquipGrp_SW(12);
                    break;
                case L2Hit.SUBWEAPON.SUB_MAKIBI:
                    this.con.SetEquipGrp_SW(11);
                    break;
                case L2Hit.SUBWEAPON.SUB_GUN:
                    this.con.SetEquipGrp_SW(14);
                    break;
                case L2Hit.SUBWEAPON.SUB_ANKJEWEL:
                    this.con.SetEquipGrp_SW(15);
                    break;
                // Shield tiers map to groups 16 to 18, the same three groups that were cleared at
                // the start.
                case L2Hit.SUBWEAPON.SUB_SHIELD1:
                    this.con.SetEquipGrp_SW(16);
                    break;
                case L2Hit.SUBWEAPON.SUB_SHIELD2:
                    this.con.SetEquipGrp_SW(17);
                    break;
                case L2Hit.SUBWEAPON.SUB_SHIELD3:
                    this.con.SetEquipGrp_SW(18);
                    break;
            }

            switch (sys.getUseItem())//普段つかうアイテム
            {
                case L2Hit.USEITEM.USE_SCANA:
                    this.con.SetEquipGrp_USE(19);
                    break;
                case L2Hit.USEITEM.USE_DJED:
                    this.con.SetEquipGrp_USE(20);
                    break;
                case L2Hit.USEITEM.USE_MJOLNIR:
                    this.con.SetEquipGrp_USE(21);
                    break;
                case L2Hit.USEITEM.USE_BEHERIT:
                    this.con.SetEquipGrp_USE(22);
                    break;
                case L2Hit.USEITEM.USE_BATTERY:
                    this.con.SetEquipGrp_USE(23);
                    break;
                case L2Hit.USEITEM.USE_LAMP:
                    this.con.SetEquipGrp_USE(24);
                    break;
                case L2Hit.USEITEM.USE_P_KEY:
                    this.con.SetEquipGrp_USE(25);
                    break;
                case L2Hit.USEITEM.USE_CRYSTAL_P:
                    this.con.SetEquipGrp_USE(26);
                    break;
                case L2Hit.USEITEM.USE_CRYSTAL_S:
                    this.con.SetEquipGrp_USE(27);
                    break;
                case L2Hit.USEITEM.USE_VESSEL:
                    this.con.SetEquipGrp_USE(28);
                    break;
                case L2Hit.USEITEM.USE_PEPPER:
                    this.con.SetEquipGrp_USE(29);
                    break;
                case L2Hit.USEITEM.USE_EGG:
                    this.con.SetEquipGrp_USE(30);
                    break;
                case L2Hit.USEITEM.USE_G_PIPE:
                    this.con.SetEquipGrp_USE(31);
                    break;
                case L2Hit.USEITEM.USE_GEAR:
                    this.con.SetEquipGrp_USE(32);
                    break;
                case L2Hit.USEITEM.USE_TALISMAN:
                    this.con.SetEquipGrp_USE(33);
                    break;
            }
        }

        /// <summary>
        /// Looks up the sheet number and line for sheet and id_name in the item script, runs that
        /// line, and repeats while runScriptLine returns true. runScriptLine receives both names by
        /// ref, so each pass can redirect to another entry, and the final pair is what the caller
        /// reads. An exception prints a message and returns false, leaving the names as last set.
        /// </summary>
        private bool script_run(ref string sheet, ref string id_name)
        {
            int line, mojisheet;
            try
            {
                while (true)
                {
                    mojisheet = sys.mojiSheetNameToNo(sheet, sys.getMojiScript(GarvoZa.mojiScriptType.item));
                    line = sys.mojiIdToNo(sheet, id_name, sys.getMojiScript(GarvoZa.mojiScriptType.item));
                    if (!sys.runScriptLine(sys.getMojiScriptData(mojisheet, line, sys.getMojiScript(GarvoZa.mojiScriptType.item)), mojisheet, line, ref sheet, ref id_name))
                        break;
                }
            }
            catch (Exception)
            {
                print("ItemMenuスクリプトエラー");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Meta callback registered by RefreshInformation; it returns true for any pair of
        /// arguments and has no other effect.
        /// </summary>
        public bool metacall_ItemMenu(string st1, string st2)
        {
            return true;
        }

        /// <summary>
        /// Moves one cell in direction 0 up, 1 down, 2 left or 3 right, wrapping at the edges of
        /// the 7-row, 11-column grid, and returns false on a wrap. A step sets trail_vec to twice
        /// the step with the x sign reversed: moving right from column 4 gives x -2, and moving up
        /// from row 3 gives y -2.
        /// </summary>
        private bool cursolmove_point(int mov_vec, ref int cx, ref int cy)
        {
            int wk_x = cx;
            int wk_y = cy;
            bool result = true;

            switch (mov_vec)
            {
                case 0:
                    // Up from row 0 wraps to row 6. trail_vec is still set, to (0, 12), but the
                    // false result makes Farst hide the trail.
                    if (cy == 0)
                    {
                        cy = 6;
                        result = false;
                    }
                    else
                        cy--;
                    trail_vec.x = 0;
                    trail_vec.y = ((cy - wk_y) * 2);
                    break; // 上
                case 1:
                    // Down from row 6 wraps to row 0 and leaves trail_vec as it was.
                    if (cy == 6)
                    {
                        cy = 0;
                        result = false;
                    }
                    else
                    {
                        cy++;
                        trail_vec.x = 0;
                        trail_vec.y = ((cy - wk_y) * 2);
                    }
                    break; // 下
                case 2:
                    // Left from column 0 wraps to column 10 and leaves trail_vec as it was.
                    if (cx == 0)
                    {
                        cx = 10;
                        result = false;
                    }
                    else
                    {
                        cx--;
                        trail_vec.x = ((wk_x - cx) * 2);
                        trail_vec.y = 0;
                    }
                    break; // 左
                case 3:
                    // Right from column 10 wraps to column 0 and leaves trail_vec as it was.
                    if (cx == 10)
                    {
                        cx = 0;
                        result = false;
                    }
                    else
                    {
                        cx++;
                        trail_vec.x = ((wk_x - cx) * 2);
                        trail_vec.y = 0;
                    }
                    break; // 右
            }
            return result;
        }

        /// <summary>
        /// Search-based move that lands only on owned icons, checked with serach_icon, and treats
        /// columns 0 to 4 and 5 upward as halves chosen by c_area. Up and down step through up to
        /// seven rows with wrap, trying nearby columns in the current half. Left and right search
        /// nearby columns within two rows, and when the half is empty they switch c_area and scan
        /// the other half. trail_vec here is the raw cell difference.
        /// </summary>
        private bool cursolmove_point_old(int mov_vec, ref int cx, ref int cy)
        {
            int wk_x = cx;
            int wk_y = cy;
            int no_x = cx;
            int no_y = cy;
            bool result = true;


            switch (mov_vec)
            {
                case 0:
                    // Each pass moves one row up, wrapping from -1 to 6 and marking the result
                    // false, then tries columns at distances 0 to 4 on both sides of the current
                    // one within the half.
                    for (int i = 0; i < 7; i++)
                    {
                        no_y--;
                        if (no_y < 0)
                        {
                            no_y = 6;
                            result = false;
                        }
                        if (c_area == 0)//c_areaが0なら左半分
                        {
                            for (int i2 = 0; i2 < 5; i2++)
                            {
                                if (((i2 + no_x) <= 4) && serach_icon((i2 + no_x), no_y))
                                {
                                    cy = no_y;
                                    cx = (i2 + no_x);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                                else
                                if ((((-1 * i2) + no_x) >= 0) && serach_icon(((-1 * i2) + no_x), no_y))
                                {
                                    cy = no_y;
                                    cx = ((-1 * i2) + no_x);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }

                            }
                        }
                        else // c_areaが1なら右半分
                        {
                            for (int i2 = 0; i2 < 7; i2++)
                            {
                                if (((i2 + no_x) <= 11) && serach_icon((i2 + no_x), no_y))
                                {
                                    cy = no_y;
                                    cx = (i2 + no_x);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                                else
                                if ((((-1 * i2) + no_x) >= 5) && serach_icon(((-1 * i2) + no_x), no_y))
                                {
                                    cy = no_y;
                                    cx = ((-1 * i2) + no_x);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }

                            }
                        }
                    }
                    return result; // 上
                case 1:
                    // Same scan downward, wrapping from 7 to 0.
                    for (int i = 0; i < 7; i++)
                    {
                        no_y++;
                        if (no_y > 6)
                        {
                            no_y = 0;
                            result = false;
                        }
                        if (c_area == 0) // c_areaが0なら左半分
                        {
                            for (int i2 = 0; i2 < 5; i2++)
                            {
                                if (((i2 + no_x) <= 4) && serach_icon((i2 + no_x), no_y))
                                {
                                    cy = no_y;
                                    cx = (i2 + no_x);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                                else
                                if ((((-1 * i2) + no_x) >= 0) && serach_icon(((-1 * i2) + no_x), no_y))
                                {
                                    cy = no_y;
                                    cx = ((-1 * i2) + no_x);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }

                            }
                        }
                        else // c_areaが1なら右半分
                        {
                            for (int i2 = 0; i2 < 7; i2++)
                            {
                                if (((i2 + no_x) <= 11) && serach_icon((i2 + no_x), no_y))
                                {
                                    cy = no_y;
                                    cx = (i2 + no_x);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                                else
                                if ((((-1 * i2) + no_x) >= 5) && serach_icon(((-1 * i2) + no_x), no_y))
                                {
                                    cy = no_y;
                                    cx = ((-1 * i2) + no_x);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }

                            }
                        }
                    }
                    return result; // 下
                case 2:
                    if (c_area == 0) // c_areaが0なら左半分
                    {
                        if (no_x > 0)
                        {

                            // Tries columns one to three to the left, preferring rows 0, 1 and 2
                            // above before the same distance below.
                            for (int i = 1; i < 4; i++)
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    if (serach_icon((no_x - i), (no_y - j)))
                                    {
                                        cy = (no_y - j);
                                        cx = (no_x - i);
                                        trail_vec.x = (wk_x - cx);
                                        trail_vec.y = (cy - wk_y);
                                        return result;
                                    }
                                    else
                                    if (serach_icon((no_x - i), (no_y + j)))
                                    {
                                        cy = (no_y + j);
                                        cx = (no_x - i);
                                        trail_vec.x = (wk_x - cx);
                                        trail_vec.y = (cy - wk_y);
                                        return result;
                                    }
                                }
                            }
                        }

                        //ここまで来たらどこにもデータが無かったって事だよ。だから右カーソルにする。
                        c_area = 1;
                        result = false;

                        // Scans the right half from column 11 down to 6 at row distances 0 to 6,
                        // above before below.
                        for (int i = 0; i < 7; i++)
                        {
                            for (int i2 = 11; i2 > 5; i2--)
                            {
                                if (serach_icon(i2, (no_y - i)))
                                {
                                    cy = (no_y - i);
                                    cx = i2;
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                            }
                            for (int i2 = 11; i2 > 5; i2--)
                            {
                                if (serach_icon(i2, (no_y + i)))
                                {
                                    cy = (no_y + i);
                                    cx = i2;
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                            }
                        }
                        //おかしくないかぎりはここには来ない



                    }
                    else // c_areaが1なら右半分
                    {
                        // Searches up to five columns to the left without leaving the right half.
                        for (int i = 1; i < 6; i++)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                if (((no_x - i) > 4) && serach_icon((no_x - i), (no_y - j)))
                                {
                                    cy = (no_y - j);
                                    cx = (no_x - i);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                                else
                                if (((no_x - i) > 4) && serach_icon((no_x - i), (no_y + j)))
                                {
                                    cy = (no_y + j);
                                    cx = (no_x - i);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                            }
                        }


                        //ここまで来たらどこにもデータが無かったって事だよ。だから左カーソルにする。
                        c_area = 0;

                        // Scans columns 4 down to 0 at row distances 0 to 6, above before below.
                        for (int i = 4; i > -1; i--)
                        {
                            for (int i2 = 0; i2 < 7; i2++)
                            {
                                if (serach_icon(i, (no_y - i2)))
                                {
                                    cy = (no_y - i2);
                                    cx = i;
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                                if (serach_icon(i, (no_y + i2)))
                                {
                                    cy = (no_y + i2);
                                    cx = i;
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                            }
                        }

                        //おかしくないかぎりはここには来ない 

                    }
                    break; // 左
                case 3:
                    if (c_area == 0)//c_areaが0なら左半分 
                    {
                        // Searches up to four columns to the right without leaving the left half.
                        for (int i = 1; i < 5; i++)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                if (((no_x + i) < 5) && serach_icon((no_x + i), (no_y - j)))
                                {
                                    cy = (no_y - j);
                                    cx = (no_x + i);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                                else
                                if (((no_x + i) < 5) && serach_icon((no_x + i), (no_y + j)))
                                {
                                    cy = (no_y + j);
                                    cx = (no_x + i);
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                            }
                        }

                        //ここまで来たらどこにもデータが無かったって事だよ。だから右カーソルにする。
                        c_area = 1;

                        // Scans columns 5 to 11 at row distances 0 to 6, above before below.
                        for (int i = 5; i < 12; i++)
                        {
                            for (int i2 = 0; i2 < 7; i2++)
                            {
                                if (serach_icon(i, (no_y - i2)))
                                {
                                    cy = (no_y - i2);
                                    cx = i;
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                                if (serach_icon(i, (no_y + i2)))
                                {
                                    cy = (no_y + i2);
                                    cx = i;
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                            }

                        }

                        //おかしくないかぎりはここには来ない



                    }
                    else // c_areaが1なら右半分
                    {
                        if (no_x < 11)
                        {
                            // Searches up to five columns to the right, preferring rows above at
                            // each distance.
                            for (int i = 1; i < 6; i++)
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    if (serach_icon((no_x + i), (no_y - j)))
                                    {
                                        cy = (no_y - j);
                                        cx = (no_x + i);
                                        trail_vec.x = (wk_x - cx);
                                        trail_vec.y = (cy - wk_y);
                                        return result;
                                    }
                                    else
                                    if (serach_icon((no_x + i), (no_y + j)))
                                    {
                                        cy = (no_y + j);
                                        cx = (no_x + i);
                                        trail_vec.x = (wk_x - cx);
                                        trail_vec.y = (cy - wk_y);
                                        return result;
                                    }
                                }
                            }
                        }

                        //ここまで来たらどこにもデータが無かったって事だよ。だから左カーソルにする。
                        c_area = 0;
                        result = false;

                        // Scans columns 0 to 4 at row distances 0 to 6, above before below.
                        for (int i = 0; i < 5; i++)
                        {
                            for (int i2 = 0; i2 < 7; i2++)
                            {
                                if (serach_icon(i, (no_y - i2)))
                                {
                                    cy = (no_y - i2);
                                    cx = i;
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                                if (serach_icon(i, (no_y + i2)))
                                {
                                    cy = (no_y + i2);
                                    cx = i;
                                    trail_vec.x = (wk_x - cx);
                                    trail_vec.y = (cy - wk_y);
                                    return result;
                                }
                            }
                        }

                        //おかしくないかぎりはここには来ない

                    }
                    break; // 右
            }

            // A move that ends on the starting cell reports false, the same as a wrap.
            if ((cx == wk_x) && (cy == wk_y))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Stores the opening mode that the next StartSwitch applies: 0 in place, 1 from the right,
        /// 2 from the left.
        /// </summary>
        public override void setAdjust(int lr)
        {
            this.scroll = lr;
        }

        public override void Hit()
        {

        }

        public override void Final()
        {
            
        }

        public override void pause(int level)
        {
           
        }

        public override void setMess(int mess)
        {
            
        }
    }
}
