/*
 * Builds and drives a pause screen with a room minimap. The constructor instantiates a canvas
 * prefab, finds its child objects and builds an 11-row by 9-column grid of minimap cells, then
 * hides everything. Each cell gets four direction-arrow layers and three sprite overlays.
 * openPauseInit fills the screen for the current scene, and closePauseEnd tears the map down
 * again. run is called once per frame while the canvas is active. It blinks the player marker and
 * steps a small state machine that slides the panel 80 units per frame, using the shared counter
 * loopx and the state in sta.
 */
using UnityEngine;
using L2Base;
using TMPro;
using GarvoZa;
using System;
using UnityEngine.UI;

namespace L2Menu
{
	//pause menu core class---------------------------------------------------------
	public class PauseMenu
    {
		//field--------------------------------------------------------------------
        private MenuSystem mss;
		/// <summary>
		/// Root of the instantiated pause canvas; SetActive shows or hides it, and run does nothing
		/// while it is inactive.
		/// </summary>
		private GameObject pauseObject;
		private GameObject mapobje;
        /// <summary>
        /// The eleven row objects line00 to line10, one per minimap row.
        /// </summary>
        private GameObject[] mapline;
        /// <summary>
        /// Minimap cells indexed [row, column], that is [y, x], 11 by 9; every overlay grid below
        /// uses the same index order.
        /// </summary>
        private GameObject[,] minimap;
        /// <summary>
        /// Four direction layers, addressed as dire[layer].array[row].objects[column], so that one
        /// cell can show up to four arrows at once.
        /// </summary>
        private DIREOBJECTARRAY[] dire;
        /// <summary>
        /// Per-cell facility icon overlay, a child of the cell, filled by drawMiniMap from
        /// miniIcons.
        /// </summary>
        private GameObject[,] iconcanvas;
        /// <summary>
        /// Per-cell overlay that holds the blinking player marker.
        /// </summary>
        private GameObject[,] checkcanvas;
        /// <summary>
        /// Per-cell extra-mark overlay, filled from exIcons when a view's extra flags are set.
        /// </summary>
        private GameObject[,] extracanvas;
        /// <summary>
        /// Cell backgrounds by index: 0 base, 1 blood, 2 gate, 3 hidden, 4 holy, 5 shop;
        /// drawMiniMap relies on this order.
        /// </summary>
        private Sprite[] base_color;
        /// <summary>
        /// Arrow sprites in the order Down, Left, Right, Up, so Up is index 3.
        /// </summary>
        private Sprite[] mapdire;
        private Sprite[] miniIcons;
        private Sprite[] exIcons;
        private Sprite miniplayer;
        /// <summary>
        /// Column and row of the cell for the current view, set by createMiniMap and read by
        /// setMiniPLayer.
        /// </summary>
        private int player_x;
        private int player_y;
        /// <summary>
        /// Counts drawPlayer calls between blink toggles.
        /// </summary>
        private int player_tenmetu_counter;
        /// <summary>
        /// Whether the player marker is currently shown in the blink cycle.
        /// </summary>
        private bool player_draw_flag;
        /// <summary>
        /// Enables blinking; it is set only after a minimap has been drawn, so the marker cell
        /// indices are valid.
        /// </summary>
        private bool player_draw;
        private float fix_x;
        private float fix_y;

        private GameObject nomap_text;
        private TextMeshProUGUI nomap_tmp;
        private TextMeshProUGUI pause_text;
        private TextMeshProUGUI fieldname;
        private SpriteRenderer filednameImage;
        private TextMeshProUGUI viewname;
        private GameObject alert;
        private TextMeshProUGUI alert_text;
        private Image alert_image;

        private L2System sys;
        private L2SystemCore core;
        private MenuObjBase xelptterobj;
        /// <summary>
        /// Index of the last alert message shown; -1 until setAlert finds one.
        /// </summary>
        private int alt_mess;



        /// <summary>
        /// Panel position captured in the constructor after its z was forced to 1100, restored by
        /// openPauseInit when start_data is 0.
        /// </summary>
        private Vector3 init_pos;

        /// <summary>
        /// The panel that the state machine slides sideways; all visible texts and the map sit
        /// under it.
        /// </summary>
        private GameObject moveobject;
        /// <summary>
        /// State 3 is entered only through openPauseInit with a nonzero start_data, and state 2 is
        /// idle until the pause is reopened.
        /// </summary>
        private int sta; //状態変数
        //0 pause開始待ち
        //1 pause表示中
        //2 pause終了待ち
        //3 pasue非表示中
        private int loopx; //汎用カウンター

        /// <summary>
        /// Help text under the panel, enabled on each open and toggled by drawPauseHelpBar.
        /// </summary>
        private TextMeshProUGUI helpbar_text;

        /// <summary>
        /// Cached XelputterBase of menu object 2, fetched lazily by setXelPos.
        /// </summary>
        private XelputterBase xelBase;
        //------------------------------------------------------------------------
		//constructor--------------------------------------------------------------
		public PauseMenu(MenuSystem ms,L2System lsys){
			this.mss = ms;
            this.sys = lsys;
            // Kept for the scroll system and scene number; setFieldName and setViewName call
            // sys.getL2SystemCore() again instead.
            this.core = sys.getL2SystemCore();

            this.xelptterobj = null;

            // Chained assignment: both offsets start at zero.
            this.fix_x = fix_y = 0;
            // -1 marks that no alert message has been chosen yet.
            this.alt_mess = -1;

            //ポーズの大小画面切り替えで参照するとこを合わせる  2020/12/25
            //find object
            pauseObject = UnityEngine.Object.Instantiate(Resources.Load("Draderia/pauseCanvas2"),Vector3.zero,Quaternion.identity) as GameObject;
			// Parenting to the system object keeps the pause canvas in that hierarchy, so it is
			// destroyed along with it.
			pauseObject.transform.SetParent(sys.transform);
			
			Canvas pauseCanvas = pauseObject.GetComponent<Canvas>();
			// The canvas renders through the menu camera supplied by MenuSystem.
			pauseCanvas.worldCamera = this.mss.getMenuCamera();

            // The grid is fixed at 11 rows by 9 columns; createMiniMap centres smaller room
            // layouts inside it.
            mapline = new GameObject[11];
            minimap = new GameObject[11, 9];
            dire = new DIREOBJECTARRAY[4];
            // The local loopx here shadows the field of the same name. Writing dire[loopx].array
            // works on the struct in place because an array element of struct type is a variable,
            // not a copy.
            for (int loopx = 0; loopx < 4;loopx++){
                dire[loopx].array = new DIREOBJECT[11];
                for(int loopy=0;loopy<11;loopy++){
                    // Each layer and row needs its own nine-slot column array, or getComp would
                    // index null arrays.
                    dire[loopx].array[loopy].objects = new GameObject[9];
                }
            }
            iconcanvas = new GameObject[11, 9];
            checkcanvas = new GameObject[11, 9];
            extracanvas = new GameObject[11, 9];
            moveobject = pauseObject.transform.Find("moveobj").gameObject;
            Vector3 vv;
            vv = moveobject.transform.localPosition;
            // The panel's local z is forced to 1100 before init_pos is captured below.
            vv.z = 1100f;
            moveobject.transform.localPosition = vv;
            this.helpbar_text = moveobject.transform.Find("helpBar").transform.Find("HelpText").GetComponent<TextMeshProUGUI>();
            mapobje = moveobject.transform.Find("map").gameObject;

            // Each child is looked up by name; a missing child makes Find return null, and
            // .gameObject then throws NullReferenceException, aborting construction.
            mapline[0] = mapobje.transform.Find("line00").gameObject;
            mapline[1] = mapobje.transform.Find("line01").gameObject;
            mapline[2] = mapobje.transform.Find("line02").gameObject;
            mapline[3] = mapobje.transform.Find("line03").gameObject;
            mapline[4] = mapobje.transform.Find("line04").gameObject;
            mapline[5] = mapobje.transform.Find("line05").gameObject;
            mapline[6] = mapobje.transform.Find("line06").gameObject;
            mapline[7] = mapobje.transform.Find("line07").gameObject;
            mapline[8] = mapobje.transform.Find("line08").gameObject;
            mapline[9] = mapobje.transform.Find("line09").gameObject;
            mapline[10] = mapobje.transform.Find("line10").gameObject;
            for(int linex=0;linex<11;linex++){
                // getComp must run first because it fills minimap[linex, *], whose positions the
                // overlay objects below copy.
                getComp(ref mapline[linex], linex);
                for(int viewx=0;viewx<9;viewx++){
                    iconcanvas[linex,viewx] = new GameObject();
                    iconcanvas[linex,viewx].name = "icc_" + linex + "_" + viewx;
                    // The world position is copied before parenting, so the overlay lands on the
                    // cell; Translate then moves it -0.4 in z.
                    iconcanvas[linex,viewx].transform.position = minimap[linex, viewx].transform.position;
                    iconcanvas[linex,viewx].transform.Translate(0f, 0f, -0.4f);
                    iconcanvas[linex,viewx].AddComponent<SpriteRenderer>();
                    iconcanvas[linex,viewx].transform.SetParent(minimap[linex,viewx].transform);

                    iconcanvas[linex,viewx].SetActive(false);
                    extracanvas[linex, viewx] = new GameObject();
                    extracanvas[linex,viewx].name = "exc_" + linex + "_" + viewx;
                    extracanvas[linex,viewx].transform.position = minimap[linex, viewx].transform.position;
                    // The extra-mark overlay sits -0.6 in z from its cell.
                    extracanvas[linex,viewx].transform.Translate(0f, 0f, -0.6f);
                    extracanvas[linex,viewx].AddComponent<SpriteRenderer>();
                    extracanvas[linex,viewx].transform.SetParent(minimap[linex,viewx].transform);

                    extracanvas[linex,viewx].SetActive(false);

                    checkcanvas[linex, viewx] = new GameObject();
                    checkcanvas[linex,viewx].name = "chc_" + linex + "_" + viewx;
                    // This overlay starts from the extra overlay's position, so its z ends at -0.6
                    // - 0.5 = -1.1 from the cell.
                    checkcanvas[linex,viewx].transform.position = extracanvas[linex, viewx].transform.position;
                    checkcanvas[linex,viewx].transform.Translate(0f, 0f, -0.5f);
                    checkcanvas[linex,viewx].AddComponent<SpriteRenderer>();
                    checkcanvas[linex,viewx].transform.SetParent(minimap[linex,viewx].transform);

                    checkcanvas[linex,viewx].SetActive(false);
                }
            }
            // Each array is sized by the number of sprites loaded, then filled by exact sprite
            // name; Array.Find yields null for any name that is absent.
            Sprite[] ss = Resources.LoadAll<Sprite>("Textures/Pause/mapbase");
            base_color = new Sprite[ss.Length];
            // Index 0 is also used by drawMiniMap for every visible room when the detailed
            // colouring switch is off.
            base_color[0] = Array.Find(ss, sprite => sprite.name.Equals("base"));
            base_color[1] = Array.Find(ss, sprite => sprite.name.Equals("blood"));
            base_color[2] = Array.Find(ss, sprite => sprite.name.Equals("gate"));
            base_color[3] = Array.Find(ss, sprite => sprite.name.Equals("hidden"));
            base_color[4] = Array.Find(ss, sprite => sprite.name.Equals("holy"));
            base_color[5] = Array.Find(ss, sprite => sprite.name.Equals("shop"));

            ss = Resources.LoadAll<Sprite>("Textures/Pause/mapdirection");
            mapdire = new Sprite[ss.Length];
            // drawMiniMap maps vp.Up to index 3, Down to 0, Left to 1 and Right to 2, matching
            // this order.
            mapdire[0] = Array.Find(ss, sprite => sprite.name.Equals("Down"));
            mapdire[1] = Array.Find(ss, sprite => sprite.name.Equals("Left"));
            mapdire[2] = Array.Find(ss, sprite => sprite.name.Equals("Right"));
            mapdire[3] = Array.Find(ss, sprite => sprite.name.Equals("Up"));

            ss = Resources.LoadAll<Sprite>("Textures/Pause/mapicon");
            miniIcons = new Sprite[ss.Length];
            // Icon indices used by drawMiniMap: 0 blood gate, 2 soul gate, 3 gate, 4 holy tablet,
            // 5 hidden holy tablet, 6 lamp, 7 shop, 8 spa, 9 talk, 1 the remaining flag.
            miniIcons[0] = Array.Find(ss, sprite => sprite.name.Equals("blood"));
            miniIcons[1] = Array.Find(ss, sprite => sprite.name.Equals("fairly"));
            miniIcons[2] = Array.Find(ss, sprite => sprite.name.Equals("gate_s"));
            miniIcons[3] = Array.Find(ss, sprite => sprite.name.Equals("gate_y"));
            miniIcons[4] = Array.Find(ss, sprite => sprite.name.Equals("holy"));
            miniIcons[5] = Array.Find(ss, sprite => sprite.name.Equals("holy_h"));
            miniIcons[6] = Array.Find(ss, sprite => sprite.name.Equals("lamp"));
            miniIcons[7] = Array.Find(ss, sprite => sprite.name.Equals("shop"));
            miniIcons[8] = Array.Find(ss, sprite => sprite.name.Equals("spa"));
            miniIcons[9] = Array.Find(ss, sprite => sprite.name.Equals("talk"));

            ss = Resources.LoadAll<Sprite>("Textures/Pause/mapmark");
            exIcons = new Sprite[ss.Length];
            // drawMiniMap shows index 0 for the Mantra mark and index 1 for any other non-None
            // extra icon.
            exIcons[0] = Array.Find(ss, sprite => sprite.name.Equals("mantra"));
            exIcons[1] = Array.Find(ss, sprite => sprite.name.Equals("skull"));



            // The overlays were created inactive above, so hiding the cells and their arrows
            // leaves the whole map hidden.
            minimapAllClose();
            pause_text = moveobject.transform.Find("PauseText").GetComponent<TextMeshProUGUI>();
            nomap_text= moveobject.transform.Find("MapText").gameObject;
            nomap_tmp = nomap_text.GetComponent<TextMeshProUGUI>();
            nomap_text.SetActive(false);
            filednameImage = moveobject.transform.Find("field name").gameObject.GetComponent<SpriteRenderer>();
            fieldname = moveobject.transform.Find("FieldText").GetComponent<TextMeshProUGUI>();
            viewname = moveobject.transform.Find("ViewText").GetComponent<TextMeshProUGUI>();
            alert = moveobject.transform.Find("AlertWindow").gameObject;
            alert_text = alert.transform.Find("AlertText").GetComponent<TextMeshProUGUI>();
            alert_image = alert.transform.Find("AlertIcon").GetComponent<Image>();
            alert.SetActive(false);
            // Captured after the z change at the top, so restoring it keeps z at 1100.
            init_pos = moveobject.transform.localPosition;

            // The menu starts waiting in state 0 with the canvas hidden until SetActive(true).
            sta = 0;
            loopx = 0;
            pauseObject.SetActive(false);


        }
        //------------------------------------------------------------
        private void getMiniMapOnPlayerIcon()
        {
            // The marker sprite is reloaded on every show, and its name ends with the current
            // character number, so it follows a character change made between opens.
            miniplayer = null;
            miniplayer = L2Math.Load("Textures/Pause/mapplayer", "mapplayer_" + this.sys.getNowCharNo());
        }
        //------------------------------------------------------------
        private void getComp(ref GameObject obj,int line){
            // Fills row line with its children view0 to view8, then sets up the four direction
            // layers for each of them.
            minimap[line, 0] = mapline[line].transform.Find("view0").gameObject;
            minimap[line, 1] = mapline[line].transform.Find("view1").gameObject;
            minimap[line, 2] = mapline[line].transform.Find("view2").gameObject;
            minimap[line, 3] = mapline[line].transform.Find("view3").gameObject;
            minimap[line, 4] = mapline[line].transform.Find("view4").gameObject;
            minimap[line, 5] = mapline[line].transform.Find("view5").gameObject;
            minimap[line, 6] = mapline[line].transform.Find("view6").gameObject;
            minimap[line, 7] = mapline[line].transform.Find("view7").gameObject;
            minimap[line, 8] = mapline[line].transform.Find("view8").gameObject;

            for (int viewx = 0; viewx<9;viewx++){
                // Layer 0 reuses the prefab's "direction" child. Layers 1 to 3 copy its
                // position, each a further -0.1 in z.
                dire[0].array[line].objects[viewx] = minimap[line, viewx].transform.Find("direction").gameObject;
                dire[0].array[line].objects[viewx].name = "dir0_" + line + "_" + viewx;
                dire[0].array[line].objects[viewx].transform.SetParent(minimap[line, viewx].transform);
                // All four layers start hidden; drawMiniMap enables only as many as the view has
                // exits.
                dire[0].array[line].objects[viewx].SetActive(false);
                dire[1].array[line].objects[viewx] = new GameObject();
                dire[1].array[line].objects[viewx].name = "dir1_" + line + "_" + viewx;
                dire[1].array[line].objects[viewx].AddComponent<Image>();
                // The world position is copied while the new object has no parent yet, and
                // SetParent then keeps the world position, so the copy sits on the cell.
                dire[1].array[line].objects[viewx].transform.position = dire[0].array[line].objects[viewx].transform.position;
                dire[1].array[line].objects[viewx].transform.Translate(0f, 0f, -0.1f);
                dire[1].array[line].objects[viewx].transform.SetParent(minimap[line, viewx].transform);
                dire[1].array[line].objects[viewx].SetActive(false);

                dire[2].array[line].objects[viewx] = new GameObject();
                dire[2].array[line].objects[viewx].name = "dir2_" + line + "_" + viewx;
                dire[2].array[line].objects[viewx].AddComponent<Image>();
                dire[2].array[line].objects[viewx].transform.position = dire[0].array[line].objects[viewx].transform.position;
                dire[2].array[line].objects[viewx].transform.Translate(0f, 0f, -0.2f);
                dire[2].array[line].objects[viewx].transform.SetParent(minimap[line, viewx].transform);
                dire[2].array[line].objects[viewx].SetActive(false);

                dire[3].array[line].objects[viewx] = new GameObject();
                dire[3].array[line].objects[viewx].name = "dir3_" + line + "_" + viewx;
                dire[3].array[line].objects[viewx].AddComponent<Image>();
                dire[3].array[line].objects[viewx].transform.position = dire[0].array[line].objects[viewx].transform.position;
                dire[3].array[line].objects[viewx].transform.Translate(0f, 0f, -0.3f);
                dire[3].array[line].objects[viewx].transform.SetParent(minimap[line, viewx].transform);
                dire[3].array[line].objects[viewx].SetActive(false);
            }
        }
        //------------------------------------------------------------
        private void minimapAllClose(){
            // Hides every cell and its four arrow layers. The icon, extra and marker overlays are
            // children of the cell, so they are not drawn while the cell is inactive.
            for(int linex=0;linex<11;linex++){
                for(int viewx=0;viewx<9;viewx++){
                    this.minimap[linex, viewx].SetActive(false);
                    for(int direx=0;direx<4;direx++){
                        this.dire[direx].array[linex].objects[viewx].SetActive(false);
                    }
                }
            }
        }
        //------------------------------------------------------------
        public void SetActive(bool flag){
			// Shows or hides the whole pause canvas; run returns early while it is hidden.
			pauseObject.SetActive(flag);
        }

        //------------------------------------------------------------
        private bool isMap(int field_no)
        {
            // Maps a scene number to a map item name and reports whether that item's flag in
            // "02Items" is nonzero. For example scene 1 checks "Map16", scenes 17 to 22 all check
            // "Map17", and 1000 checks "Map18". An unlisted scene such as 16 gives null, so the
            // result is false.
            string item = null;
            switch (field_no)
            {
                case 0:
                    item = "Map1";
                    break;
                case 1:
                    item = "Map16";
                    break;
                case 2:
                    item = "Map2";
                    break;
                case 3:
                    item = "Map3";
                    break;
                case 4:
                    item = "Map4";
                    break;
                case 5:
                    item = "Map5";
                    break;
                case 6:
                    item = "Map6";
                    break;
                case 7:
                    item = "Map7";
                    break;
                case 8:
                    item = "Map8";
                    break;
                case 9:
                    item = "Map9";
                    break;
                case 10:
                    item = "Map10";
                    break;
                case 11:
                    item = "Map11";
                    break;
                case 12:
                    item = "Map12";
                    break;
                case 13:
                    item = "Map13";
                    break;
                case 14:
                    item = "Map14";
                    break;
                case 15:
                    item = "Map15";
                    break;
                case 17:
                    item = "Map17";
                    break;
                case 18:
                    item = "Map17";
                    break;
                case 19:
                    item = "Map17";
                    break;
                case 20:
                    item = "Map17";
                    break;
                case 21:
                    item = "Map17";
                    break;
                case 22:
                    item = "Map17";
                    break;
                case 1000:
                    item = "Map18";
                    break;
                case 1001:
                    item = "Map19";
                    break;
                case 1002:
                    item = "Map20";
                    break;
                default:
                    item = null;
                    break;
            }
            if (item != null)
            {
                // The flag is read by reference, and only a nonzero value counts as having the
                // map.
                short flag = 0;
                this.sys.getFlag("02Items", item, ref flag);
                if (flag != 0)
                {
                    return true;
                }
            }

            return false;
        }
        //------------------------------------------------------------
        private void drawPlayer()
        {
            // Blinks the marker. The counter rises once per call and the state flips on the 30th
            // call, so the marker is shown for 30 calls and hidden for 30, a 60-call cycle.
            if (this.player_draw)
            {
                this.player_tenmetu_counter++;
                if (this.player_tenmetu_counter > 29)
                {
                    this.player_draw_flag = !this.player_draw_flag;
                    setMiniPLayer(this.player_draw_flag);
                    this.player_tenmetu_counter = 0;
                }
            }
        }
        //------------------------------------------------------------
        private void setMiniPLayer(bool flag)
        {
            // Shows or hides the marker in checkcanvas[player_y, player_x], so createMiniMap must
            // already have set those indices.
            if (flag)
            {
                getMiniMapOnPlayerIcon();
                this.checkcanvas[this.player_y, this.player_x].SetActive(true);
                this.checkcanvas[this.player_y, this.player_x].GetComponent<SpriteRenderer>().sprite = this.miniplayer;
            }
            else
            {
                this.checkcanvas[this.player_y, this.player_x].SetActive(false);
            }
        }
        //------------------------------------------------------------
        private void createMiniMap()
        {
            // Centres the room grid in the 9 by 11 cell area with integer division. For xlim 5,
            // offsetx = (9 - 5) / 2 = 2, so columns 2 to 6 are used; for xlim 4, offsetx = 5 / 2 =
            // 2, so columns 2 to 5. Indices stay in range only while xlim is at most 9 and ylim at
            // most 11.
            int xlim = this.core.ScrollSystem.roomSetter.XLimit;
            int ylim = this.core.ScrollSystem.roomSetter.YLimit;
            int offsetx = (9-xlim)/2;
            int offsety = (11-ylim)/2;
            ViewProperty current = this.core.ScrollSystem.getCurrentView();
            for (int loopx = 0; loopx < xlim;loopx++){
				for(int loopy=0;loopy<ylim;loopy++){
					ViewProperty vp = this.core.ScrollSystem.roomSetter.getCurrentView(loopx, loopy);
                    // The room that matches the current view becomes the marker cell; if none
                    // matches, player_x and player_y keep their earlier values.
                    if(vp==current){
                        this.player_x = loopx+offsetx;
                        this.player_y = loopy+offsety;
                    }
                    drawMiniMap(offsetx+loopx, offsety+loopy, vp);
				}
			}
        }
        //------------------------------------------------------------
        private void drawMiniMap(int x,int y,ViewProperty vp)
        {
            // dirx counts arrow layers used for this cell and is also the next free layer.
            int dirx=0;
            int loopx;
            // Set to false when a Hidden room is not revealed, so no arrows are drawn for it.
            bool flg = true;
            // A null view leaves a gap: the cell is hidden, and its overlays are hidden with it as
            // its children.
            if (vp == null){
                this.minimap[y, x].SetActive(false);
                this.minimap[y, x].GetComponent<Image>().enabled = false;
            } else {
                this.minimap[y, x].SetActive(true);
                this.minimap[y, x].GetComponent<Image>().enabled = true;
                // Soft-live entry 2 selects per-type backgrounds. View types not listed in this
                // switch keep whatever sprite the cell had before.
                if (this.sys.getSoftLive(this.sys.isNowSoftSet())[2] == true){
                    switch (vp.viewType){
                        case ViewProperty.ViewType.Base:
                            this.minimap[y, x].GetComponent<Image>().sprite = this.base_color[0];
                            break;
                        case ViewProperty.ViewType.Blood:
                            this.minimap[y, x].GetComponent<Image>().sprite = this.base_color[1];
                            break;
                        case ViewProperty.ViewType.Gate:
                            this.minimap[y, x].GetComponent<Image>().sprite = this.base_color[2];
                            break;
                        case ViewProperty.ViewType.Hidden:
                            // Hidden rooms get their own background only when soft-live entry 23
                            // is set; otherwise the cell is hidden and flg blocks arrows.
                            if (this.sys.getSoftLive(this.sys.isNowSoftSet())[23] == true){
                                this.minimap[y, x].GetComponent<Image>().sprite = this.base_color[3];
                                flg = true;
                            }else{
                                this.minimap[y, x].SetActive(false);
                                flg = false;
                            }
                            break;
                        case ViewProperty.ViewType.Holy:
                            this.minimap[y, x].GetComponent<Image>().sprite = this.base_color[4];
                            break;
                        case ViewProperty.ViewType.Shop:
                            this.minimap[y, x].GetComponent<Image>().sprite = this.base_color[5];
                            break;
                    }
                }else{
                    // Without entry 2, every room except Hidden uses the plain base sprite, and
                    // Hidden rooms are always hidden.
                    switch (vp.viewType){
                        case ViewProperty.ViewType.Hidden:
                            this.minimap[y, x].SetActive(false);
                            flg = false;
                            break;
                        default:
                            this.minimap[y, x].GetComponent<Image>().sprite = this.base_color[0];
                            break;
                    }
                }
                // The extra mark appears only when its flags pass checkStartFlag. A cell hidden
                // above is reactivated with its Image disabled, so only the mark shows.
                if (vp.extraIcon != ViewProperty.ExtraViewIcon.None ){
                    if (this.sys.checkStartFlag(vp.extraFlags)){
                        if (this.minimap[y, x].activeSelf == false){
                            this.minimap[y, x].SetActive(true);
                            this.minimap[y, x].GetComponent<Image>().enabled = false;
                        }
						this.extracanvas[y,x].SetActive(true);
						if(vp.extraIcon == ViewProperty.ExtraViewIcon.Mantra){
							this.extracanvas[y,x].GetComponent<SpriteRenderer>().sprite = this.exIcons[0];
						}else{
							this.extracanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.exIcons[1];
						}
					}else{
                        this.extracanvas[y, x].SetActive(false);
                    }
                }else{
                    this.extracanvas[y, x].SetActive(false);
                }
                // Icons and arrows need soft-live entries 1 and 2 both set. The chain picks the
                // first true flag, with HolyTablet highest and Lamp lowest, so a room can show
                // only one icon.
                if (this.sys.getSoftLive(this.sys.isNowSoftSet())[1]==true && this.sys.getSoftLive(this.sys.isNowSoftSet())[2]==true){
                    if (vp.HolyTablet){
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[4];
                        this.iconcanvas[y, x].SetActive(true);
                    } else if (vp.HiddenHolyTablet)	{
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[5];
                        this.iconcanvas[y, x].SetActive(true);
                    } else if (vp.Gate){
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[3];
                        this.iconcanvas[y, x].SetActive(true);
                    } else if (vp.SoulGate) {
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[2];
                        this.iconcanvas[y, x].SetActive(true);
                    } else if (vp.BloodGate) {
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[0];
                        this.iconcanvas[y, x].SetActive(true);
                    } else if (vp.Shop) {
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[7];
                        this.iconcanvas[y, x].SetActive(true);
                    } else if (vp.Talk) {
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[9];
                        this.iconcanvas[y, x].SetActive(true);
                    } else if (vp.Fairly){
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[1];
                        this.iconcanvas[y, x].SetActive(true);
                    } else if (vp.Spa) {
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[8];
                        this.iconcanvas[y, x].SetActive(true);
                    }  else if (vp.Lamp) {
                        this.iconcanvas[y, x].GetComponent<SpriteRenderer>().sprite = this.miniIcons[6];
                        this.iconcanvas[y, x].SetActive(true);
                    } else {
                        this.iconcanvas[y, x].SetActive(false);
                    }
                    // Arrows fill layers in the order Up, Down, Left, Right. For a room with Down
                    // and Right, layer 0 gets Down and layer 1 gets Right, and the loop below
                    // hides layers 2 and 3.
                    if(flg == true){
                        if (vp.Up)	{
                            this.dire[dirx].array[y].objects[x].GetComponent<Image>().sprite = this.mapdire[3];
                            this.dire[dirx].array[y].objects[x].SetActive(true);
                            dirx++;
                        }
                        if (vp.Down){
                            this.dire[dirx].array[y].objects[x].GetComponent<Image>().sprite = this.mapdire[0];
                            this.dire[dirx].array[y].objects[x].SetActive(true);
                            dirx++;
                        }
                        if (vp.Left){
                            this.dire[dirx].array[y].objects[x].GetComponent<Image>().sprite = this.mapdire[1];
                            this.dire[dirx].array[y].objects[x].SetActive(true);
                            dirx++;
                        }
                        if (vp.Right){
                            this.dire[dirx].array[y].objects[x].GetComponent<Image>().sprite = this.mapdire[2];
                            this.dire[dirx].array[y].objects[x].SetActive(true);
                            dirx++;
                        }
                    }
                    // Hides layers from 3 down to dirx, clearing arrows left from an earlier draw;
                    // with dirx 4 nothing is hidden.
                    for (loopx = 3; loopx >= dirx; loopx--)
                    {
                        this.dire[loopx].array[y].objects[x].SetActive(false);
                    }
                }else{
                    // When the entries are not both set, the icon and direction layers 0 to 2 are
                    // hidden.
                    this.iconcanvas[y, x].SetActive(false);
                    for (loopx = 0; loopx < 3; loopx++){
                        dire[loopx].array[y].objects[x].SetActive(false);
                    }
                }

            }
        }
        //------------------------------------------------------------
        private void setFieldName(bool flag){
            // Name text and image both come from the field ID of the current scene. Any exception
            // in the lookup or the load hides both, even when the text was already assigned.
            if (flag){
                this.fieldname.enabled = true;
                this.filednameImage.enabled = true;
                int fieldid = this.sys.getL2SystemCore().SceaneNo;
                try{
                    this.fieldname.text = this.sys.getMojiText(false, "field", this.sys.SceenNoToFieldID(fieldid), mojiScriptType.mapname);
                    this.filednameImage.sprite = L2Math.Load("Textures/field name pause",this.sys.SceenNoToFieldID(fieldid));
                }catch(Exception){
                    this.fieldname.enabled = false;
                    this.filednameImage.enabled = false;
                }
            }else{
                this.fieldname.enabled = false;
                this.filednameImage.enabled = false;
            }
        }
        //------------------------------------------------------------
        private void setViewName(bool flag){
            // Field and view keys come from getViewNameStrings through out parameters; any
            // exception during the lookup hides the text.
            if (flag){
                this.viewname.enabled = true;
                int fieldid = this.sys.getL2SystemCore().SceaneNo;
                try{
					string field,viewname;
					this.sys.getViewNameStrings(out field, out viewname);
                    this.viewname.text = this.sys.getMojiText(false, field, viewname, mojiScriptType.mapname);
                }catch(Exception){
                    this.viewname.enabled = false;
                }
            }
            else{
                this.viewname.enabled = false;
            }
        }
		//------------------------------------------------------------
		private void setAlert(){
            // A message number above -1 shows the alert; for example 3 reads the text key
            // "popDialog3", and that number is kept in alt_mess.
            int mess = this.sys.getNowAlertMessNo();
            if (mess > -1){
                this.alert.SetActive(true);
                this.alt_mess = mess;
                this.alert_text.text = this.sys.getMojiText(true, "system", "popDialog" + this.alt_mess, mojiScriptType.system);
            }
            else{
                this.alert.SetActive(false);
            }
		}
        //------------------------------------------------------------
        private void setNoMap(bool flag){
            // Shows the localised "nomap" text in place of the grid.
            if (flag){
                nomap_text.SetActive(true);
                this.nomap_tmp.text = this.sys.getMojiText(true, "menu", "nomap", mojiScriptType.system);

            }else{
                nomap_text.SetActive(false);
            }
        }
        //------------------------------------------------------------
        public void openPauseInit(int start_data= 0)
        {
            // Blinking stays off until a minimap is drawn below, and the slide counter restarts
            // for either start state.
            this.player_draw = false;
            this.loopx = 0;
            // start_data 0 resets the panel to init_pos and waits in state 0. Any other value sets
            // the offset to 800 and enters state 3, where run slides the panel 800 left from
            // wherever it is, since its position is not reset in that branch.
            if (start_data == 0){
            	this.setLocalPos(this.init_pos);
                this.setXelPos(0);
                this.sta = 0;
            }else{
                this.setXelPos(800f);
                this.sta = 3;
            }
			//赫眼関係メニュー表記
			if(this.sys.isHolyGrail()){
				if(this.sys.getHolyLive() && this.sys.checkSysFlag(SYSTEMFLAG.ONGURDIAN) == 0){
					this.sys.setLeftInfoBar(sys.getMojiText(false, "system", "slideDialog2", mojiScriptType.system));
				}else{
					this.sys.setLeftInfoBar(sys.getMojiText(false, "system", "itemDialog6", mojiScriptType.system));
				}
			}else{
				this.sys.outLeftInfoBar(10);
			}

            this.pause_text.text = sys.getMojiText(true, "menu", "pause", mojiScriptType.system);
			this.setFieldName(true);
			//マップの表示
			if (this.sys.getSoftLive(this.sys.isNowSoftSet())[1] || this.sys.getSoftLive(this.sys.isNowSoftSet())[2])
			{
				if (this.isMap(this.core.SceaneNo))
				{
					this.setViewName(true);
                    this.setNoMap(false);
                    // createMiniMap must come before setMiniPLayer because it sets the marker
                    // cell. The counter reset makes the first blink toggle come after 30 run
                    // calls.
                    this.createMiniMap();
                    this.player_tenmetu_counter = 0;
                    this.player_draw = true;
                    this.setMiniPLayer(true);
				}
				else
				{
					this.setViewName(false);
                    this.setNoMap(true);
                    this.minimapAllClose();
				}
			}
			else
			{
				this.setViewName(false);
                this.setNoMap(false);
                this.minimapAllClose();
			}
			//警報の表示
			if (this.sys.getSoftLive(this.sys.isNowSoftSet())[10] == true){
				this.setAlert();
			}else{
				this.alert.SetActive(false);
			}
            helpbar_text.enabled = true;
			//せいはい
			if (this.sys.getSoftLive(sys.isNowSoftSet())[0]){
                // Menu object 2 is kept in xelptterobj so that closePauseEnd can call EndSwitch on
                // it.
                this.xelptterobj = sys.getMenuObjectNF(2);
                this.xelptterobj.setCamera(sys.getMenuCamera());
                this.xelptterobj.StartSwitch();
                sys.setRightInfoBar(sys.getMojiText(false, "system", "slideDialog1", mojiScriptType.system));
            }else{
                sys.outRightInfoBar(10);
            }
        }
		//------------------------------------------------------------
		public void closePauseEnd(){
            // EndSwitch runs only if an earlier open fetched the object through soft-live entry 0.
            if (xelptterobj != null)
            {
                xelptterobj.EndSwitch();
            }
            // Hides the map and clears the XELPTTERON and SEIHAIMON flags, then hides the marker
            // at its last cell.
            this.minimapAllClose();
            this.sys.delSysFlag(SYSTEMFLAG.XELPTTERON);
            this.sys.delSysFlag(SYSTEMFLAG.SEIHAIMON);
            this.setMiniPLayer(false);
		}
        //------------------------------------------------------------
        public void moveMiniMap(float x, float y)
        {
            // Only stores the two offsets in fix_x and fix_y.
            this.fix_x = x;
            this.fix_y = y;
        }
        //------------------------------------------------------------
        public void run(){
            // While the canvas is hidden, neither the blink nor the state machine advances.
            if (this.pauseObject.activeSelf == false)
            {
                return;
            }
            // The blink runs on every active frame, whatever the current state.
            drawPlayer();

            switch (this.sta){
                case 0:
                    //赫眼がポーズメニューでオープンするか
                    if (this.sys.checkSysFlag(SYSTEMFLAG.XELPTTERON) == 0 && this.sys.getL2Keys(L2KEYS.lslide,KEYSTATE.DOWN) == true && this.sys.isHolyGrail() && this.sys.getHolyLive() && this.sys.checkSysFlag(SYSTEMFLAG.ONGURDIAN) == 0 )
					{
                        this.sys.setSysFlag(SYSTEMFLAG.SEIHAIMON);
                        // The player is put into warpWait and both info bars are sent out before
                        // the slide begins in state 1.
                        this.sys.getPlayer().setActionOder(PLAYERACTIONODER.warpWait);
                        this.sys.outLeftInfoBar(0);
                        this.sys.outRightInfoBar(0);
                        this.sys.setSeihaimenu(true);
                        this.loopx = 0;
                        this.sta = 1;
                    }

                    break;
                case 1:
                    // Calls 1 to 10 each move the panel 80 to the right, 800 in all. The surface x
                    // is panel x / 10 - 80, so with the panel starting at x 0 it goes from -72
                    // after the first step to 0 after the tenth. The offset passed to setXelPos
                    // rises from 80 to 800.
                    loopx++;
                    if (loopx < 11)
                    {
                        Vector3 fv = this.moveobject.transform.localPosition;
                        fv.x += 80f;
                        this.setLocalPos(fv);
                        Vector3 vv = this.sys.getSeihaiInitPos();
                        vv.x = fv.x / 10 - 80;
                        this.sys.getSeihaiSurface().transform.localPosition = vv;
                        this.setXelPos(loopx * 80);
                    }
                    else
                    {
                        // On the 11th call the slide is done: control passes to the other menu,
                        // the pause closes, SEIHAIMON is set again and state 2 waits.
                        this.sys.setSeihaimenuStarat2();
                        this.sys.closePause2();
                        this.sys.setSysFlag(SYSTEMFLAG.SEIHAIMON);
                        this.sta = 2;
                    }
                    break;
                case 2:
                    break;
                case 3:
                    // The mirror of state 1: each of calls 1 to 10 moves the panel 80 to the left,
                    // and the offset (10 - loopx) * 80 falls from 720 to 0.
                    this.loopx++;
                    if (this.loopx < 11)
                    {
                        Vector3 v = this.moveobject.transform.localPosition;
                        v.x -= 80f;
                        this.setLocalPos(v);
                        Vector3 vv = this.sys.getSeihaiInitPos();
                        vv.x = v.x / 10 - 80;
                        this.sys.getSeihaiSurface().transform.localPosition = vv;
                        this.setXelPos((10 - this.loopx) * 80);
                    }
                    else
                    {
                        // On the 11th call SEIHAIMON is cleared, the other menu is ended and state
                        // 0 waits for the next open.
                        this.sys.delSysFlag(SYSTEMFLAG.SEIHAIMON);
                        this.sys.seihaiEnd2();
                        this.sta = 0;
                    }
                    break;
                default:
                    break;
            }

        }
        //------------------------------------------------------------
        private void setXelPos(float x){
                // Applied only while XELPTTERON is clear. The XelputterBase of menu object 2 is
                // fetched on the first use and cached in xelBase.
                if(this.sys.checkSysFlag(SYSTEMFLAG.XELPTTERON) == 0){
                    if(this.xelBase == null){
                        this.xelBase = this.sys.getMenuObjectNF(2).GetComponent<XelputterBase>();
                    }
                    this.xelBase.Set_XelGeta(x);
                }

        }
        //------------------------------------------------------------
		public void setLocalPos(Vector3 v3){
			// Sets the sliding panel's local position; the states in run read it back to step it
			// by 80 each frame.
			this.moveobject.transform.localPosition = v3;
		}
        //------------------------------------------------------------
        public void drawPauseHelpBar(bool flag){
            // Shows or hides only the help text; the rest of the panel is unchanged.
            this.helpbar_text.enabled = flag;
        }
        //------------------------------------------------------------
        public struct DIREOBJECT
        {
            /// <summary>
            /// One row of direction objects, indexed by column.
            /// </summary>
            public GameObject[] objects;
        }
        //------------------------------------------------------------
        public struct DIREOBJECTARRAY
        {
            /// <summary>
            /// All rows of one direction layer, indexed by row; dire holds four of these.
            /// </summary>
            public DIREOBJECT[] array;
        }
    }
}
