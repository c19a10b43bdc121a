/*
 * A developer debug toolkit for the game, held as a plain object that the game calls into. It
 * caches the L2System found on the "GameSystem" object into sys, and most other methods read it.
 * callDebugSystem is the per-call tick: it finds the scene objects it needs, advances a frame-step
 * counter, and refreshes the FPS label. A toggled overlay canvas shows status labels, and every
 * label-writing method does nothing while that canvas is off. Two bulk helpers write inventory
 * through sys.setItem: setFlagToItem copies stored flag values into items, and getUseAndSoft
 * grants a fixed item set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using L2Keys;
using L2Hit;

namespace L2Base
{
    /// <summary>
    /// Not a MonoBehaviour, so Unity never ticks it; its owner must call callDebugSystem
    /// repeatedly, and must call it at least once before debugFPS, changeBunsyouSave, setFlagToItem
    /// or getUseAndSoft, because those read sys without checking for null.
    /// </summary>
    public class DebugSystem
    {
        /// <summary>
        /// Manual counter moved only by addFlagCounter and decFlagCounter, with no bounds, so it
        /// can go below zero.
        /// </summary>
        long flagCounter { get; set; }
        /// <summary>
        /// frameWait is the number of extra calls to hold; frameWaitCounter counts calls to
        /// callDebugSystem; frameWaitFlag is the result that isFrameWait reports.
        /// </summary>
        int frameWait;
        int frameWaitCounter;
        bool frameWaitFlag;

        /// <summary>
        /// The "MainScrollLayer" object. The hitbox overlay is parented to it, and drawHitBox does
        /// nothing until callDebugSystem has found it.
        /// </summary>
        GameObject virecam;
        /// <summary>
        /// Live instance of the "HirBox" resource; non-null means the overlay is on, which
        /// isDrawHitBox reports.
        /// </summary>
        GameObject hitboxdraw;
        /// <summary>
        /// Set only by callDebugSystem, never by the constructor.
        /// </summary>
        L2System sys;

        /// <summary>
        /// DebugSq component of the overlay instance, kept and cleared together with hitboxdraw so
        /// drawHitBoxNow never calls into a destroyed overlay.
        /// </summary>
        DebugSq dsq;

        /// <summary>
        /// Starts with the debug canvas off, no overlay and a frame wait of zero; sys and the
        /// remaining label fields stay null until callDebugSystem and debugFPS fill them.
        /// </summary>
        public DebugSystem()
        {
            flagCounter = 0;
            frameWaitCounter = 0;
            frameWait = 0;
            frameWaitFlag = false;
            virecam = null;
            hitboxdraw = null;
            fpsText = null;
            fps_flag = false;
            fpscount = null;
            dontSubNumUp = false;

        }

        /// <summary>
        /// Reports the debug canvas toggle state, not whether any other debug feature is active.
        /// </summary>
        public bool isDebugerON()
        {
            return fps_flag;
        }

        /// <summary>
        /// One-shot switch read by the next setFlagToItem run, which clears it again after use.
        /// </summary>
        public void setDontSubNumUp()
        {
            dontSubNumUp = true;
        }

        /// <summary>
        /// Each call finds missing scene objects, advances the frame-step counter by one, and
        /// writes the current FPS to the overlay label.
        /// </summary>
        public void callDebugSystem()
        {
            // Looked up once and then cached; an object named "GameSystem" with an L2System
            // component must exist at the first call.
            if (sys == null)
            {
                GameObject gs = GameObject.Find("GameSystem");
                sys = gs.GetComponent<L2System>();
            }

            // Retried on every call while null, so the overlay can be enabled once the scroll
            // layer appears in the scene.
            if (virecam == null)
            {
                virecam = GameObject.Find("MainScrollLayer");
            }

            frameWaitCounter++;

            // The flag is false on one call out of every frameWait+1. Example with frameWait 2:
            // the counter goes 1 (true), 2 (true), then 3 exceeds 2, so it resets to 0 and the
            // flag is false. With frameWait 0 the flag is false on every call.
            if (frameWaitCounter > frameWait)
            {
                frameWaitCounter = 0;
                frameWaitFlag = false;
            }else{
                frameWaitFlag = true;
            }

            // fpscount is non-null only while the debug canvas is up, so the FPS text updates only
            // then.
            if (fpscount != null)
            {
                fpscount.text = sys.FPS.ToString();
            }
        }

        public void addFlagCounter()
        {
            flagCounter++;
        }

        public void decFlagCounter()
        {
            flagCounter--;
        }

        public long getFlagCounter()
        {
            return flagCounter;
        }

        /// <summary>
        /// Negative waits are clamped to 0, which makes isFrameWait false on every tick.
        /// </summary>
        public void setFrameWait(int wait)
        {
            if (wait < 0)
            {
                wait = 0;
            }
            frameWait = wait;
        }


        public int getFrameWait()
        {
            return frameWait;
        }

        public bool isFrameWait()
        {
            return frameWaitFlag;
        }

        /// <summary>
        /// Creates or destroys the hitbox overlay. Repeated calls with the same flag do nothing
        /// after the first, and the whole call is skipped while the scroll layer has not been
        /// found.
        /// </summary>
        public void drawHitBox(bool flag)
        {
            if (virecam == null)
            {
                return;
            }

            if (flag)
            {
                // Guarded so a second enable call never creates a second overlay.
                if(hitboxdraw == null)
                {
                    GameObject go = (GameObject)Resources.Load("HirBox");
                    hitboxdraw = GameObject.Instantiate(go, new Vector3(0F, 0F, 0F), Quaternion.identity);
                    // Parented under the scroll layer so the overlay is a child of it and moves
                    // with it.
                    hitboxdraw.transform.parent = virecam.transform;
                    dsq = hitboxdraw.GetComponent<DebugSq>();

                }
            }else{
                // Both references are cleared with the destroy, so isDrawHitBox and drawHitBoxNow
                // treat the overlay as gone at once.
                if(hitboxdraw!=null)
                {
                    GameObject.Destroy(hitboxdraw);
                    hitboxdraw = null;
                    dsq = null;
                }
            }
        }

        /// <summary>
        /// Forwards one draw request to the overlay; does nothing while the overlay is off.
        /// </summary>
        public void drawHitBoxNow()
        {
            if (dsq != null)
            {
                dsq.drawHitBox();
            }
        }

        public bool isDrawHitBox()
        {
            if (hitboxdraw != null)
            {
                return true;
            }
            return false;
        }





        //FPS関係

        GameObject fpsText;
        /// <summary>
        /// The Text fields below point into the instantiated "FPSC" canvas and are filled by
        /// debugFPS when it turns the canvas on.
        /// </summary>
        Text fpscount;
        bool fps_flag;

        Text sckdraw;
        /// <summary>
        /// Index into QualitySettings.names for the label; debugFPS reseeds it from the active
        /// quality level each time it turns the canvas on.
        /// </summary>
        int QLevel;
        Text qleveltext;
        Text joypadname;

        /// <summary>
        /// When true, the next setFlagToItem passes false as setItem's last argument for its
        /// nine-item group.
        /// </summary>
        bool dontSubNumUp;

        Text sheetname;
        Text idname;

        /// <summary>
        /// Free-text labels written by fieldwActiveDraw, staticActiveDraw, moveActiveDraw and
        /// enemyActiveDraw.
        /// </summary>
        Text fieldw_t;
        Text static_t;
        Text move_t;
        Text enemy_t;


        /// <summary>
        /// Flips fps_flag on every call. Turning on builds the overlay canvas and looks up all its
        /// labels; turning off destroys the canvas if one exists.
        /// </summary>
        public void debugFPS()
        {
            fps_flag = !fps_flag;

            if (fps_flag == true)
            {
                // Built from the "FPSC" resource; sys must already be set, because the camera is
                // read from it two lines below.
                fpsText = GameObject.Instantiate((GameObject)Resources.Load("FPSC"),Vector3.zero, Quaternion.identity);

                // Kept across scene loads, so the overlay stays until debugFPS toggles it off.
                GameObject.DontDestroyOnLoad(fpsText);
                Camera ca = sys.getL2SystemCore().mainCamera;
                fpsText.GetComponent<Canvas>().worldCamera = ca;
                fpsText.GetComponent<Canvas>().sortingLayerName = "Mask";

                // Each label is found by name under the "debugtextoya" child. If any named child
                // is missing, the chain hits a null Transform and throws.
                fpscount = fpsText.transform.Find("debugtextoya").transform.Find("Text").GetComponent<Text>();
                sckdraw = fpsText.transform.Find("debugtextoya").transform.Find("TextSCK").GetComponent<Text>();
                qleveltext = fpsText.transform.Find("debugtextoya").transform.Find("QLtext").GetComponent<Text>();
                joypadname = fpsText.transform.Find("debugtextoya").transform.Find("joytext").GetComponent<Text>();

                // Seeds the label with the quality level in effect now; changeQualitylevel can
                // later show a different index.
                QLevel = QualitySettings.GetQualityLevel();

                sheetname = fpsText.transform.Find("debugtextoya").transform.Find("sname").GetComponent<Text>();
                idname = fpsText.transform.Find("debugtextoya").transform.Find("iname").GetComponent<Text>();


                fieldw_t = fpsText.transform.Find("debugtextoya").transform.Find("fieldw").GetComponent<Text>();
                static_t = fpsText.transform.Find("debugtextoya").transform.Find("static").GetComponent<Text>();
                move_t = fpsText.transform.Find("debugtextoya").transform.Find("move").GetComponent<Text>();
                enemy_t = fpsText.transform.Find("debugtextoya").transform.Find("enemy").GetComponent<Text>();


                // Runs only after every label reference is assigned, because these methods write
                // into those labels.
                setShortCutKeyFlag();
                drawQlevel();
                drawJoyType();

            }else{
                // fps_flag has already been flipped to false, even if no canvas existed to
                // destroy.
                if (fpsText != null)
                {
                    GameObject.Destroy(fpsText);
                    fpsText = null;
                    fpscount = null;
                    sckdraw = null;
                    qleveltext = null;
                    joypadname = null;

                }
            }
        }


        //ショートカットキーの状態
        public void setShortCutKeyFlag()
        {
            // Shows the shortcut-key state held by sys; callers can invoke it again after that
            // state changes to refresh the text.
            if (sckdraw != null)
            {
                if(sys.getSckFlag()==true){
                    sckdraw.text = "ShortCut Keys ON";
                }else{
                    sckdraw.text = "ShortCut Keys OFF";
                }

            }

        }


        /// <summary>
        /// Works only while the canvas is up, because joypadname is non-null only then.
        /// </summary>
        public void changeJoyPadMode()
        {
            if (joypadname != null)
            {
                // Two-way toggle: XBOX360 becomes XBOXONE, and any other type, including XBOXONE,
                // becomes XBOX360.
                if (sys.getContType() == GameSystemKeys.CONTTYPE.XBOX360)
                {
                    sys.changeContType(GameSystemKeys.CONTTYPE.XBOXONE);
                }
                else
                {
                    sys.changeContType(GameSystemKeys.CONTTYPE.XBOX360);
                }

                // drawJoyType writes the BUNBLOCK system flag state into the "joytext" label, not
                // the controller type chosen above.
                drawJoyType();

            }
        }

        /// <summary>
        /// Shows "Bunsyou:Normal" when checkSysFlag for BUNBLOCK returns 0 and "Bunsyou:Stop" for
        /// any other value.
        /// </summary>
        void drawJoyType()
        {
            if (fpsText != null)
            {

                if (sys.checkSysFlag(SYSTEMFLAG.BUNBLOCK) == 0)
                {
                    joypadname.text = "Bunsyou:Normal";
                }
                else
                {
                    joypadname.text = "Bunsyou:Stop";
                }

            }

        }

        /// <summary>
        /// Flips the BUNBLOCK system flag whether or not the canvas is shown; only the label
        /// refresh depends on the canvas.
        /// </summary>
        public void changeBunsyouSave()
        {
            if (sys.checkSysFlag(SYSTEMFLAG.BUNBLOCK) == 0)
            {
                sys.setSysFlag(SYSTEMFLAG.BUNBLOCK);
            }
            else
            {
                sys.delSysFlag(SYSTEMFLAG.BUNBLOCK);
            }

            drawJoyType();
        }



        /// <summary>
        /// Only records and displays the index; it does not call QualitySettings.SetQualityLevel.
        /// </summary>
        public void changeQualitylevel(int ql)
        {
            QLevel = ql;
            drawQlevel();
        }

        void drawQlevel(){

            if (fpsText != null)
            {
                // QLevel must be a valid index into QualitySettings.names while the canvas is up,
                // or the lookup throws. For example, with six quality levels, only 0 to 5 can be
                // used.
                qleveltext.text = QualitySettings.names[QLevel];
            }
        }



        /// <summary>
        /// Guarded on sheetname alone, then writes both sheetname and idname.
        /// </summary>
        public void setKataribeData(string sheet, string id)
        {
            if (sheetname != null)
            {
                sheetname.text = sheet;
                idname.text = id;
            }
        }




        /// <summary>
        /// This and the next three methods each overwrite one label, and only while the canvas
        /// object exists.
        /// </summary>
        public void fieldwActiveDraw(string tx)
        {
            if (fpsText != null)
            {
                fieldw_t.text = tx;
            }
        }

        public void staticActiveDraw(string tx)
        {
            if (fpsText != null)
            {
                static_t.text = tx;
            }
        }

        public void moveActiveDraw(string tx)
        {
            if (fpsText != null)
            {
                move_t.text = tx;
            }
        }

        public void enemyActiveDraw(string tx)
        {
            if (fpsText != null)
            {
                enemy_t.text = tx;
            }
        }




        /// <summary>
        /// Copies stored flag values into inventory. For each name it reads a flag from one of two
        /// sheets into d, then passes d to setItem under the same name.
        /// </summary>
        public void setFlagToItem()
        {
            // Sheets are resolved by name once, and every getFlag below uses one of these two
            // numbers.
            int sheetNo_Item = sys.SeetNametoNo("02Items");
            int sheetNo_system = sys.SeetNametoNo("00system");



            // d is passed by ref and reused for every entry, so whatever getFlag leaves in it is
            // what the following setItem receives.
            short d = -1;

            sys.getFlag(sheetNo_system, "Playtime", ref d);

            // Currency, ammo-style "-b" entries and "weight" are read from the system sheet, not
            // the item sheet.
            sys.getFlag(sheetNo_system, "Gold", ref d);
            sys.setItem("Gold", d,true,false,true);

            sys.getFlag(sheetNo_system, "Orbs", ref d);
            sys.setItem("Orbs", d, true, false, true);

            sys.getFlag(sheetNo_system, "A_Jewel", ref d);
            sys.setItem("A_Jewel", d, true, false, true);



            sys.getFlag(sheetNo_system, "Shuriken-b", ref d);
            sys.setItem("Shuriken-b", d, true, false, true);

            sys.getFlag(sheetNo_system, "R-Shuriken-b", ref d);
            sys.setItem("R-Shuriken-b", d, true, false, true);

            sys.getFlag(sheetNo_system, "E-Spear-b", ref d);
            sys.setItem("E-Spear-b", d, true, false, true);

            sys.getFlag(sheetNo_system, "Flare Gun-b", ref d);
            sys.setItem("Flare Gun-b", d, true, false, true);

            sys.getFlag(sheetNo_system, "Caltrops-b", ref d);
            sys.setItem("Caltrops-b", d, true, false, true);

            sys.getFlag(sheetNo_system, "Chakram-b", ref d);
            sys.setItem("Chakram-b", d, true, false, true);

            sys.getFlag(sheetNo_system, "Bomb-b", ref d);
            sys.setItem("Bomb-b", d, true, false, true);

            sys.getFlag(sheetNo_system, "Crystal S-b", ref d);
            sys.setItem("Crystal S-b", d, true, false, true);

            sys.getFlag(sheetNo_system, "weight", ref d);
            sys.setItem("weight",d, true, false, true);


			//●使用持ち物
			sys.getFlag(sheetNo_Item, "H Scanner", ref d);
            sys.setItem("H Scanner", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Djed Pillar", ref d);
            sys.setItem("Djed Pillar", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Mjolnir", ref d);
            sys.setItem("Mjolnir", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Beherit", ref d);
            sys.setItem("Beherit", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Battery", ref d);
            sys.setItem("Battery", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Lamp", ref d);
            sys.setItem("Lamp", d, true, false, true);

            sys.getFlag(sheetNo_Item, "P Key", ref d);
            sys.setItem("P Key", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Crystal P", ref d);
            sys.setItem("Crystal P", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Crystal S", ref d);
            sys.setItem("Crystal S", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Vessel", ref d);
            sys.setItem("Vessel", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Pepper", ref d);
            sys.setItem("Pepper", d, true, false, true);

            // Unlike its neighbours, "Pepper-b" is read from the system sheet.
            sys.getFlag(sheetNo_system, "Pepper-b", ref d);
            sys.setItem("Pepper-b", d, true, false, true);

            sys.getFlag(sheetNo_Item, "G Pipe", ref d);
            sys.setItem("G Pipe", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Gear", ref d);
            sys.setItem("Gear", d, true, false, true);

            sys.getFlag(sheetNo_Item, "M Talisman", ref d);
            sys.setItem("M Talisman", d, true, false, true);

            sys.getFlag(sheetNo_Item, "MSX", ref d);
            sys.setItem("MSX", d, true, false, true);


            //ツマラナイ持ち物
            sys.getFlag(sheetNo_Item, "Shell Horn", ref d);
            sys.setItem("Shell Horn", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Holy Grail", ref d);
            sys.setItem("Holy Grail", d, true, false, true);

            sys.getFlag(sheetNo_Item, "F Pass", ref d);
            sys.setItem("F Pass", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Glove", ref d);
            sys.setItem("Glove", d, true, false, true);

            sys.getFlag(sheetNo_Item, "D Figure", ref d);
            sys.setItem("D Figure", d, true, false, true);

            sys.getFlag(sheetNo_Item, "G Band", ref d);
            sys.setItem("G Band", d, true, false, true);

            sys.getFlag(sheetNo_Item, "F Torque", ref d);
            sys.setItem("F Torque", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Vajra", ref d);
            sys.setItem("Vajra", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Power Band", ref d);
            sys.setItem("Power Band", d, true, false, true);

            sys.getFlag(sheetNo_Item, "B Mirror", ref d);
            sys.setItem("B Mirror", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Perfume", ref d);
            sys.setItem("Perfume", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Ice Cape", ref d);
            sys.setItem("Ice Cape", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Fur", ref d);
            sys.setItem("Fur", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Gauntlet", ref d);
            sys.setItem("Gauntlet", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Anchor", ref d);
            sys.setItem("Anchor", d, true, false, true);

            sys.getFlag(sheetNo_Item, "F Pendant", ref d);
            sys.setItem("F Pendant", d, true, false, true);

            sys.getFlag(sheetNo_Item, "T Pole", ref d);
            sys.setItem("T Pole", d, true, false, true);

            sys.getFlag(sheetNo_Item, "G Claw", ref d);
            sys.setItem("G Claw", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Spaulder", ref d);
            sys.setItem("Spaulder", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Scalesphere", ref d);
            sys.setItem("Scalesphere", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Crucifix", ref d);
            sys.setItem("Crucifix", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Gold Bangle", ref d);
            sys.setItem("Gold Bangle", d, true, false, true);

            sys.getFlag(sheetNo_Item, "M Feather", ref d);
            sys.setItem("M Feather", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Ring", ref d);
            sys.setItem("Ring", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Bracelet", ref d);
            sys.setItem("Bracelet", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Feather", ref d);
            sys.setItem("Feather", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Scriptures", ref d);
            sys.setItem("Scriptures", d, true, false, true);

            sys.getFlag(sheetNo_Item, "F Ship", ref d);
            sys.setItem("F Ship", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Pandora Box", ref d);
            sys.setItem("Pandora Box", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Snow Shoes", ref d);
            sys.setItem("Snow Shoes", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Harp", ref d);
            sys.setItem("Harp", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Book", ref d);
            sys.setItem("Book", d, true, false, true);

            sys.getFlag(sheetNo_Item, "L Scythe", ref d);
            sys.setItem("L Scythe", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Destiny Tablet", ref d);
            sys.setItem("Destiny Tablet", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Secret Treasure", ref d);
            sys.setItem("Secret Treasure", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Origin Seal", ref d);
            sys.setItem("Origin Seal", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Birth Seal", ref d);
            sys.setItem("Birth Seal", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Life Seal", ref d);
            sys.setItem("Life Seal", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Death Seal", ref d);
            sys.setItem("Death Seal", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Rebirth Seal", ref d);
            sys.setItem("Rebirth Seal", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Clay Doll", ref d);
            sys.setItem("Clay Doll", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Kimono Cowgirl", ref d);
            sys.setItem("Kimono Cowgirl", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Valkyria", ref d);
            sys.setItem("Valkyria", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Little Devil", ref d);
            sys.setItem("Little Devil", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Eastern Europe", ref d);
            sys.setItem("Eastern Europe", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Fish Suit", ref d);
            sys.setItem("Fish Suit", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Whip", ref d);
            sys.setItem("Whip", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Knife", ref d);
            sys.setItem("Knife", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Rapier", ref d);
            sys.setItem("Rapier", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Axe", ref d);
            sys.setItem("Axe", d, true, false, true);

            sys.getFlag(sheetNo_Item, "Katana", ref d);
            sys.setItem("Katana", d, true, false, true);



			//その他アイテム


			bool dsFlag = true;

            // dsFlag is false only when setDontSubNumUp was called since the last run.
            if (dontSubNumUp)
            {
                dsFlag = false;
            }


            //以下全部欲しい道具（ただし数は試したいときにインクリメントしたくないので×）
            //**********欲しいアイテム***************
            sys.getFlag(sheetNo_Item, "Shuriken", ref d);
            // The nine calls from here to "Shield" pass dsFlag as the last argument. Example: call
            // setDontSubNumUp, then setFlagToItem, and these nine get false; a second
            // setFlagToItem run gets true again.
            sys.setItem("Shuriken", d, true, false, dsFlag);

            sys.getFlag(sheetNo_Item, "R-Shuriken", ref d);
            sys.setItem("R-Shuriken", d, true, false, dsFlag);

            sys.getFlag(sheetNo_Item, "E-Spear", ref d);
            sys.setItem("E-Spear", d, true, false, dsFlag);

            sys.getFlag(sheetNo_Item, "Flare Gun", ref d);
            sys.setItem("Flare Gun", d, true, false, dsFlag);

            sys.getFlag(sheetNo_Item, "Bomb", ref d);
            sys.setItem("Bomb", d, true, false, dsFlag);

            sys.getFlag(sheetNo_Item, "Chakram", ref d);
            sys.setItem("Chakram", d, true, false, dsFlag);

            sys.getFlag(sheetNo_Item, "Caltrops", ref d);
            sys.setItem("Caltrops", d, true, false, dsFlag);

            sys.getFlag(sheetNo_Item, "Pistol", ref d);
            sys.setItem("Pistol", d, true, false, dsFlag);

            sys.getFlag(sheetNo_Item, "Shield", ref d);
            sys.setItem("Shield", d, true, false, dsFlag);

            // Cleared here, so the one-shot switch affects a single run and every setItem call
            // after this point passes true.
            dontSubNumUp = false;

            

            sys.getFlag(sheetNo_Item, "Ankh Jewel", ref d);
            sys.setItem("Ankh Jewel", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Xelputter", ref d);
			// The only call in this method that passes true as the fourth argument.
			sys.setItem("Xelputter", d, true, true, true);


			sys.getFlag(sheetNo_Item, "G Map", ref d);
			sys.setItem("G Map", d, true, false, true);

			sys.getFlag(sheetNo_Item, "G Street", ref d);
			sys.setItem("G Street", d, true, false, true);

			sys.getFlag(sheetNo_Item, "TextTrax", ref d);
			sys.setItem("TextTrax", d, true, false, true);

			sys.getFlag(sheetNo_Item, "R Book", ref d);
			sys.setItem("R Book", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Mantra", ref d);
			sys.setItem("Mantra", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Research", ref d);
			sys.setItem("Research", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Enga Musica", ref d);
			sys.setItem("Enga Musica", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Beo Eg-Lana", ref d);
			sys.setItem("Beo Eg-Lana", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Alarm", ref d);
			sys.setItem("Alarm", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Snapshots", ref d);
			sys.setItem("Snapshots", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Skull", ref d);
			sys.setItem("Skull", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Race Reader", ref d);
			sys.setItem("Race Reader", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Death Village", ref d);
			sys.setItem("Death Village", d, true, false, true);

			sys.getFlag(sheetNo_Item, "R and C", ref d);
			sys.setItem("R and C", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Capstar II", ref d);
			sys.setItem("Capstar II", d, true, false, true);

			sys.getFlag(sheetNo_Item, "L House Moving", ref d);
			sys.setItem("L House Moving", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Mekuri Master", ref d);
			sys.setItem("Mekuri Master", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Bounce Shot", ref d);
			sys.setItem("Bounce Shot", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Miracle Witch", ref d);
			sys.setItem("Miracle Witch", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Future DC", ref d);
			sys.setItem("Future DC", d, true, false, true);

			sys.getFlag(sheetNo_Item, "La-Mulana", ref d);
			sys.setItem("La-Mulana", d, true, false, true);

			sys.getFlag(sheetNo_Item, "La-Mulana2", ref d);
			sys.setItem("La-Mulana2", d, true, false, true);


			sys.getFlag(sheetNo_Item, "Sacred Orb0", ref d);
			sys.setItem("Sacred Orb0", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Sacred Orb1", ref d);
			sys.setItem("Sacred Orb1", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Sacred Orb2", ref d);
			sys.setItem("Sacred Orb2", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Sacred Orb3", ref d);
			sys.setItem("Sacred Orb3", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Sacred Orb4", ref d);
			sys.setItem("Sacred Orb4", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Sacred Orb5", ref d);
			sys.setItem("Sacred Orb5", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Sacred Orb6", ref d);
			sys.setItem("Sacred Orb6", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Sacred Orb7", ref d);
			sys.setItem("Sacred Orb7", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Sacred Orb8", ref d);
			sys.setItem("Sacred Orb8", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Sacred Orb9", ref d);
			sys.setItem("Sacred Orb9", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map1", ref d);
			sys.setItem("Map1", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map2", ref d);
			sys.setItem("Map2", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map3", ref d);
			sys.setItem("Map3", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map4", ref d);
			sys.setItem("Map4", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map5", ref d);
			sys.setItem("Map5", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map6", ref d);
			sys.setItem("Map6", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map7", ref d);
			sys.setItem("Map7", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map8", ref d);
			sys.setItem("Map8", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map9", ref d);
			sys.setItem("Map9", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map10", ref d);
			sys.setItem("Map10", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map11", ref d);
			sys.setItem("Map11", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map12", ref d);
			sys.setItem("Map12", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map13", ref d);
			sys.setItem("Map13", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map14", ref d);
			sys.setItem("Map14", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map15", ref d);
			sys.setItem("Map15", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map16", ref d);
			sys.setItem("Map16", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map17", ref d);
			sys.setItem("Map17", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map18", ref d);
			sys.setItem("Map18", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map19", ref d);
			sys.setItem("Map19", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Map20", ref d);
			sys.setItem("Map20", d, true, false, true);

			// クリア後裏技


			sys.getFlag(sheetNo_Item, "Crystal S1", ref d);
			sys.setItem("Crystal S1", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S2", ref d);
			sys.setItem("Crystal S2", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S3", ref d);
			sys.setItem("Crystal S3", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S4", ref d);
			sys.setItem("Crystal S4", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S5", ref d);
			sys.setItem("Crystal S5", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S6", ref d);
			sys.setItem("Crystal S6", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S7", ref d);
			sys.setItem("Crystal S7", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S8", ref d);
			sys.setItem("Crystal S8", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S9", ref d);
			sys.setItem("Crystal S9", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S10", ref d);
			sys.setItem("Crystal S10", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S11", ref d);
			sys.setItem("Crystal S11", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Crystal S12", ref d);
			sys.setItem("Crystal S12", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Whip1", ref d);
			sys.setItem("Whip1", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Whip2", ref d);
			sys.setItem("Whip2", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Whip3", ref d);
			sys.setItem("Whip3", d, true, false, true);


			sys.getFlag(sheetNo_Item, "Shield1", ref d);
			sys.setItem("Shield1", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Shield2", ref d);
			sys.setItem("Shield2", d, true, false, true);

			sys.getFlag(sheetNo_Item, "Shield3", ref d);
			sys.setItem("Shield3", d, true, false, true);
			
		}

        /// <summary>
        /// Grants a fixed item set without reading any flags, so the result does not depend on
        /// saved state. Every setItem call here passes a count of 1.
        /// </summary>
        public void getUseAndSoft()
        {
            // The scanner is given first, then chosen as the use item, then equipped, so it is
            // already owned when it is selected and equipped.
            sys.setItem("H Scanner", 1, false, false, true);
            sys.setUseItem(USEITEM.USE_SCANA);
            sys.equipItem("H Scanner", true);

            // The ammo-type weapons pass true as the third argument, while the tools that follow
            // pass false.
            sys.setItem("Shuriken", 1, true, false, true);
            sys.setItem("R-Shuriken", 1, true, false, true);
            sys.setItem("E-Spear", 1, true, false, true);
            sys.setItem("Flare Gun", 1, true, false, true);
            sys.setItem("Caltrops", 1, true, false, true);
            sys.setItem("Chakram", 1, true, false, true);
            sys.setItem("Bomb", 1, true, false, true);
            sys.setItem("Battery", 1, false, false, true);
            sys.setItem("Beherit", 1, false, false, true);
            sys.setItem("Crystal P", 1, false, false, true);
            sys.setItem("Crystal S", 1, false, false, true);
            sys.setItem("Battery", 1, false, false, true);
            sys.setItem("Djed Pillar", 1, false, false, true);
            sys.setItem("Egg", 1, false, false, true);
            sys.setItem("Gear", 1, false, false, true);
            sys.setItem("G Pipe", 1, false, false, true);
            sys.setItem("Lamp", 1, false, false, true);
            sys.setItem("Mjolnir", 1, false, false, true);
            sys.setItem("Pepper", 1, false, false, true);
            sys.setItem("P Key", 1, false, false, true);
            sys.setItem("Vessel", 1, false, false, true);
            sys.setItem("M Talisman", 1, false, false, true);

            // This group, through "La-Mulana2", passes true as the third argument, like the
            // weapons above.
            sys.setItem("Xelputter", 1, true, false, true);
            sys.setItem("G Map", 1, true, false, true);
            sys.setItem("G Street", 1, true, false, true);
            sys.setItem("TextTrax", 1, true, false, true);
            sys.setItem("R Book", 1, true, false, true);
            sys.setItem("Mantra", 1, true, false, true);
            sys.setItem("Guild", 1, true, false, true);
            sys.setItem("Research", 1, true, false, true);
            sys.setItem("Enga Musica", 1, true, false, true);
            sys.setItem("Beo Eg-Lana", 1, true, false, true);
            sys.setItem("Alarm", 1, true, false, true);
            sys.setItem("Snapshots", 1, true, false, true);
            sys.setItem("Skull", 1, true, false, true);
            sys.setItem("Race Reader", 1, true, false, true);
            sys.setItem("Death Village", 1, true, false, true);
            sys.setItem("R and C", 1, true, false, true);
            sys.setItem("Capstar II", 1, true, false, true);
            sys.setItem("L House Moving", 1, true, false, true);
            sys.setItem("Mekuri Master", 1, true, false, true);
            sys.setItem("Bounce Shot", 1, true, false, true);
            sys.setItem("Miracle Witch", 1, true, false, true);
            sys.setItem("Future DC", 1, true, false, true);
            sys.setItem("La-Mulana", 1, true, false, true);
            sys.setItem("La-Mulana2", 1, true, false, true);



        }



    }
}
