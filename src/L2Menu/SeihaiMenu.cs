/*
 * Runs a warp-point selection menu drawn as two rotating rings: an omote ring for points 0 to 9
 * and an ura ring for points from 10 up, both built from the field warp bit flags. SeihaiMenuIni
 * loads every spot object once and registers the instance as a task. After that, startSwitch opens
 * the menu, startSwitch2 releases the input lock, and endSwitch hides everything again. Farst is a
 * per-frame state machine on sta: state 1 reads keys, states 3 to 6 turn a ring by one slot, and
 * states 7 and 8 slide the rings in depth to swap the active side. The ring contents live in
 * warppointbuffer_omote and warppointbuffer_ura; o_now and u_now index into them, and each
 * relayout puts the selected entry in slot 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using L2Base;
using L2Task;
using GarvoZa;

namespace L2Menu
{
    public class SeihaiMenu : L2TaskSystemBase
    {
        #region Variable
        /// <summary>
        /// Holds a transform's local and world position and rotation; omoteturn_bk and uraturn_bk
        /// are sized to hold one per turn point.
        /// </summary>
        public struct BKTRANSFORM
        {
            public Vector3 Localposition;
            public Quaternion Localrotation;
            public Vector3 Position;
            public Quaternion Rotation;
        }

        /// <summary>
        /// Number of C spot prefabs loaded into holysp from index 19, so they fill indices 19 to
        /// 50; this is why holysp is allocated with 51 entries.
        /// </summary>
        const int holyspotc_num = 32;
        /// <summary>
        /// Farst state: 0 idle, 1 accepting keys, 2 no points unlocked, 3 to 6 ring turning, 7 and
        /// 8 side switching, 100 set after OK with no case, so nothing further runs.
        /// </summary>
        int sta;
        /// <summary>
        /// Set when the menu opens and cleared by Back, so the rslide check at the end of Farst is
        /// skipped until Back has run once without the lock.
        /// </summary>
        bool first_flag;
        GameObject holyCanvas;
        /// <summary>
        /// Slot layouts by ring size: omote[n-1] holds the n transforms named point0 to point(n-1)
        /// under turnPoint n, so a ring of three points uses omote[2].
        /// </summary>
        Transform[][] omote;
        Transform[][] ura;
        PauseMenu parent;
        Transform omotepoint,
            urapoint;
        /// <summary>
        /// The ten turnPoint parents, one per possible ring size; their Animators play the turn
        /// clips, and backLocalRotation restores their rotation on close.
        /// </summary>
        Transform[] omoteturn;
        BKTRANSFORM[] omoteturn_bk;
        Transform[] uraturn;
        BKTRANSFORM[] uraturn_bk;
        /// <summary>
        /// Ring covers that are rotated about Vector3.back to the angle held in o_testangle or
        /// u_testangle.
        /// </summary>
        Transform omote_hring,
            ura_hring;
        /// <summary>
        /// Spot objects indexed by warp point number: 0 to 9 are A0 to A9, 10 to 18 are B1 to B9,
        /// and 19 to 50 are C0 to C31.
        /// </summary>
        GameObject[] holysp;
        Animator[] o_anime, u_anime;
        bool[,] openHoly;
        /// <summary>
        /// Unlocked omote point numbers in ascending order; only the first o_num entries are
        /// meaningful, and o_now indexes into them.
        /// </summary>
        int[] warppointbuffer_omote;
        int[] warppointbuffer_ura;
        /// <summary>
        /// True from startSwitch until endSwitch; isLive reports it, and Farst only accepts rslide
        /// while it is set.
        /// </summary>
        bool live;

        //現在のワープ先の表示
        TMPro.TextMeshProUGUI field_name;
        SpriteRenderer field_name_g;
        /// <summary>
        /// True while the ura ring is the active one; it picks which buffer, index and ring that
        /// keys and OK act on.
        /// </summary>
        bool omoteuraFlag;
        /// <summary>
        /// Current cover angle in degrees; the turn states keep it in 0 to 360 by wrapping it once
        /// per step.
        /// </summary>
        float o_testangle;
        float u_testangle;
        /// <summary>
        /// Step index for the side-switch slide (0 to 4, indexing the z tables); it is reset to 0
        /// before every state change.
        /// </summary>
        int count;
        /// <summary>
        /// Counts of unlocked omote and ura points, from getOnHolyNum; they also choose the slot
        /// layout and set the turn speed.
        /// </summary>
        int o_num,
            u_num;
        /// <summary>
        /// Buffer indexes of the selected point on each ring.
        /// </summary>
        int o_now,
            u_now;
        /// <summary>
        /// Per-step z positions during a side switch: the ring coming forward follows UtoOanime to
        /// -110, and the ring going back follows OtoUanime to -30. These end values match the z
        /// that setWrapPointGraphics gives the active and inactive rings.
        /// </summary>
        float[] UtoOanime = { -60, -90, -100, -105, -110 };
        float[] OtoUanime = { -80, -50, -40, -35, -30 };
        /// <summary>
        /// Degrees turned per Farst call while a ring turns, from getCircleWari.
        /// </summary>
        float o_speed;
        float u_speed;

        /// <summary>
        /// Pairs omote point k with compPoint[k] = 9 - k; adding 10 gives the matching ura point,
        /// so omote 3 pairs with ura 16.
        /// </summary>
        int[] compPoint = { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 };

        /// <summary>
        /// Background screen placed in front of the background camera while the menu is open.
        /// </summary>
        GameObject backsc;

        GameObject o_cursol_obj,
            u_cursol_obj;
        Animator o_cursol,
            u_cursol;

        GameObject o_fouLight,
            u_fouLight;
        Animator o_fouLight_anime,
            u_fouLight_anime;

        /// <summary>
        /// Extra cursor sprites named cursolD, enabled only while both rings can be reached.
        /// </summary>
        SpriteRenderer omoteDCursol,
            uraDCursol;

        int fade_count;

        /// <summary>
        /// While true, Farst and Back return at once; it is set by startSwitch and by rslide, and
        /// cleared by startSwitch2.
        /// </summary>
        bool tasklock;

        /// <summary>
        /// The two help texts; drawHelpbar keeps exactly one of them active.
        /// </summary>
        GameObject[] helpbar;
        #endregion

        public SeihaiMenu()
        {

        }

        /// <summary>
        /// One-time setup: it builds the ring, slot and spot object graph, hides it through
        /// samuneInit, and registers this menu as a task. It must run before startSwitch, because
        /// every other method uses the arrays it allocates.
        /// </summary>
        public void SeihaiMenuIni(PauseMenu pm, L2System lsys)
        {
            live = false;
            sys = lsys;
            parent = pm;
            openHoly = new bool[2, 10];
            // Writes 1 to HollyA0 in the 00system flag sheet on every setup call.
            sys.setFlagData(sys.SeetNametoNo("00system"), "HollyA0", 1);
            backsc = UnityEngine.Object.Instantiate(Resources.Load("MenuObjects/BackScreen")) as GameObject;
            backsc.transform.SetParent(sys.transform);
            backsc.SetActive(false);

            // The canvas is created far from the scene origin at (17000, 17000, 17000) and
            // parented to the system object.
            holyCanvas = UnityEngine.Object.Instantiate(Resources.Load("Draderia/holyCanvas"), new Vector3(17000, 17000, 17000), Quaternion.identity) as GameObject;
            holyCanvas.transform.SetParent(sys.transform);
            o_cursol_obj = holyCanvas.transform.Find("cursolSetO").gameObject;
            o_cursol = holyCanvas.transform.Find("cursolSetO").GetComponent<Animator>();
            u_cursol_obj = holyCanvas.transform.Find("cursolSetU").gameObject;
            u_cursol = holyCanvas.transform.Find("cursolSetU").GetComponent<Animator>();

            int i;
            // Takes the first SpriteRenderer named cursolD under each cursor set; if none is
            // found, the field stays null.
            SpriteRenderer[] sr = o_cursol_obj.GetComponentsInChildren<SpriteRenderer>();
            for (i = 0; i < sr.Length; i++)
            {
                if (sr[i].name == "cursolD")
                {
                    omoteDCursol = sr[i];
                    break;
                }
            }
            sr = u_cursol_obj.GetComponentsInChildren<SpriteRenderer>();
            for (i = 0; i < sr.Length; i++)
            {
                if (sr[i].name == "cursolD")
                {
                    uraDCursol = sr[i];
                    break;
                }
            }

            // The chain of Find calls needs exact child names under CameraRing/HolyRings; a
            // missing name makes the chained access throw during setup.
            omotepoint = holyCanvas.transform.Find("CameraRing").transform.Find("HolyRings").transform.Find("Omote").GetComponent<Transform>();
            urapoint = holyCanvas.transform.Find("CameraRing").transform.Find("HolyRings").transform.Find("Ura").GetComponent<Transform>();
            omote_hring = holyCanvas.transform.Find("CameraRing").transform.Find("HolyRings").transform.Find("Omote").transform.Find("cover").transform.Find("hring_f");
            ura_hring = holyCanvas.transform.Find("CameraRing").transform.Find("HolyRings").transform.Find("Ura").transform.Find("cover").transform.Find("hring_u");


            o_fouLight = holyCanvas.transform.Find("CameraRing").transform.Find("HolyRings").transform.Find("Omote").transform.Find("FocusLight").gameObject;
            u_fouLight = holyCanvas.transform.Find("CameraRing").transform.Find("HolyRings").transform.Find("Ura").transform.Find("FocusLight").gameObject;
            o_fouLight_anime = o_fouLight.GetComponent<Animator>();
            u_fouLight_anime = u_fouLight.GetComponent<Animator>();

            omoteturn = new Transform[10];
            uraturn = new Transform[10];
            omoteturn_bk = new BKTRANSFORM[10];
            uraturn_bk = new BKTRANSFORM[10];
            omote = new Transform[10][];
            ura = new Transform[10][];
            o_anime = new Animator[10];
            u_anime = new Animator[10];

            //text
            field_name = holyCanvas.transform.Find("FieldText").GetComponent<TMPro.TextMeshProUGUI>();
            field_name_g = holyCanvas.transform.Find("field name").GetComponent<SpriteRenderer>();


            // For ring size i+1 it stores the turnPoint parent and its Animator, then collects
            // point0 to point i as that size's slots, so size 10 gets ten slots.
            for (i = 0; i < 10; i++)
            {
                omoteturn[i] = omotepoint.transform.Find("turnPoint" + (i + 1)).GetComponent<Transform>();
                o_anime[i] = omoteturn[i].GetComponent<Animator>();
                uraturn[i] = urapoint.transform.Find("turnPoint" + (i + 1)).GetComponent<Transform>();
                u_anime[i] = uraturn[i].GetComponent<Animator>();
                omote[i] = new Transform[i + 1];
                ura[i] = new Transform[i + 1];

                for (int j = 0; j < i + 1; j++)
                {
                    omote[i][j] = omotepoint.transform.Find("turnPoint" + (i + 1)).transform.Find("point" + j).GetComponent<Transform>();
                    ura[i][j] = urapoint.transform.Find("turnPoint" + (i + 1)).transform.Find("point" + j).GetComponent<Transform>();
                }
            }

            // Sized to 51 to hold the 10 A, 9 B and 32 C spots at the indices used as warp point
            // numbers.
            holysp = new GameObject[51];

            for (i = 0; i < 10; i++)
            {
                holysp[i] = UnityEngine.Object.Instantiate(Resources.Load("Draderia/holy/HplySpotA" + i),
                    Vector3.zero, Quaternion.identity) as GameObject;

                holysp[i].transform.SetParent(holyCanvas.transform, true);
            }
            // The B spots start at B1, so B1 to B9 land on indices 10 to 18.
            for (i = 1; i < 10; i++)
            {
                holysp[9 + i] = UnityEngine.Object.Instantiate(Resources.Load("Draderia/holy/HplySpotB" + i),
                    Vector3.zero, Quaternion.identity) as GameObject;
                holysp[9 + i].transform.SetParent(holyCanvas.transform, true);
            }
            // If instantiating C spot i throws, C0 is instantiated in its place, so every index
            // from 19 to 50 ends up holding an object.
            for (i = 0; i < holyspotc_num; i++)
            {
                try
                {
                    holysp[19 + i] = UnityEngine.Object.Instantiate(Resources.Load("Draderia/holy/HplySpotC" + i),
                        Vector3.zero, Quaternion.identity) as GameObject;
                }
                catch (System.Exception)
                {
                    holysp[19 + i] = UnityEngine.Object.Instantiate(Resources.Load("Draderia/holy/HplySpotC0"),
                        Vector3.zero, Quaternion.identity) as GameObject;
                }
                holysp[19 + i].transform.SetParent(holyCanvas.transform, true);
            }
            helpbar = new GameObject[2];
            helpbar[0] = holyCanvas.transform.Find("helpBar").transform.Find("HelpText1").gameObject;
            helpbar[1] = holyCanvas.transform.Find("helpBar").transform.Find("HelpText2").gameObject;

            sta = 0;
            warppointbuffer_omote = new int[10];
            warppointbuffer_ura = new int[10];
            // Hides all spots and the canvas before the task is registered, so nothing shows until
            // startSwitch.
            samuneInit();
            tasklock = false;
            // Registers this object with the task system; Farst and Back are then driven by it.
            sys.setTask(this, -1, true);
        }

        /// <summary>
        /// Puts every turn point back to fixed Euler angles, one for omote and one for ura, so the
        /// next opening starts from the same pose whatever the turn animators left.
        /// </summary>
        void backLocalRotation()
        {
            for (int i = 0; i < 10; i++)
            {
                omoteturn[i].localRotation = Quaternion.Euler(-45, 40, -50);
                uraturn[i].localRotation = Quaternion.Euler(-44, -46, 60);
            }
        }
        
        /// <summary>
        /// Shows HelpText2 only when at least one ura point is unlocked and entry 21 of getSoftLive
        /// for the current set is true; otherwise it shows HelpText1.
        /// </summary>
        void drawHelpbar(int ura_num)
        {
            bool help2 = false;
            if(ura_num > 0 && sys.getSoftLive(sys.isNowSoftSet())[21])
            {
                help2 = true;
            }
            if(help2)
            {
                helpbar[0].SetActive(false);
                helpbar[1].SetActive(true);
            } else
            {
                helpbar[0].SetActive(true);
                helpbar[1].SetActive(false);
            }
        }

        /// <summary>
        /// Detaches every spot from its ring slot by parenting it back to the canvas with
        /// worldPositionStays false, deactivates it, and then hides the whole canvas.
        /// </summary>
        void samuneInit()
        {
            for (int i = 0; i < 10; i++)
            {
                holysp[i].SetActive(false);
                holysp[i].transform.SetParent(holyCanvas.transform, false);
            }
            for (int i = 1; i < 10; i++)
            {
                holysp[9 + i].SetActive(false);
                holysp[9 + i].transform.SetParent(holyCanvas.transform, false);
            }
            // The C spots occupy indices 19 to 19 + holyspotc_num - 1.
            int l = 19 + holyspotc_num;
            for (int i = 19; i < l; i++)
            {
                holysp[i].SetActive(false);
                holysp[i].transform.SetParent(holyCanvas.transform, false);
            }
            holyCanvas.SetActive(false);
        }

        public bool isLive()
        {
            return live;
        }

        /// <summary>
        /// Opens the menu. It sets the key menu number and MENUOPEN, counts the unlocked points,
        /// and either lays out the rings (sta 1) or shows an empty view (sta 2). It leaves tasklock
        /// set, so Farst does nothing until startSwitch2 is called.
        /// </summary>
        public void startSwitch()
        {
            sys.changeGameSystemKeysMenuNo(2);
            o_num = 0;
            u_num = 0;
            holyCanvas.SetActive(true);
            sys.setSysFlag(SYSTEMFLAG.MENUOPEN);

            // The back screen goes 5 units along z from the background camera's position.
            Vector3 new_pos = sys.getL2SystemCore().ScrollSystem.bgCamera.BaseCamera.transform.position;
            new_pos.z += 5;
            backsc.transform.position = new_pos;

            // getOnHolyNum overwrites the zeros assigned just above.
            getOnHolyNum(out o_num, out u_num);
            drawHelpbar(u_num);
            // With no unlocked points, the labels, lights and cursors are cleared and sta 2
            // ignores all keys but rslide.
            if (o_num + u_num == 0)
            {
                field_name.text = string.Empty;
                field_name_g.sprite = null;
                o_fouLight.SetActive(false);
                u_fouLight.SetActive(false);
                o_cursol_obj.SetActive(false);
                u_cursol_obj.SetActive(false);
                sta = 2;
            }
            else
            {
                setWrapPointGraphics();
                sta = 1;
            }
            sys.setInfoBar(true, false, 0);
            sys.setRightInfoBar(sys.getMojiText(false, "system", "slideDialog3", mojiScriptType.system));
            backsc.SetActive(true);
            // Set so that an rslide press is not acted on until Back has cleared this flag.
            first_flag = true;
            live = true;
            sys.getL2SystemCore().seManager.playSE(null, 37);
            tasklock = true;
        }

        /// <summary>
        /// Releases the input lock set by startSwitch or by rslide; Farst and Back start working on
        /// their next call.
        /// </summary>
        public void startSwitch2()
        {
            tasklock = false;
        }

        /// <summary>
        /// Closes the menu by hiding spots and canvas, resetting turn point rotations, idling the
        /// state machine and clearing live.
        /// </summary>
        public void endSwitch(int call = 0)
        {
            samuneInit();
            backLocalRotation();
            sta = 0;
            backsc.SetActive(false);
            // Only the default call hides the info bars; any other value leaves them as they are.
            if (call == 0)
            {
                sys.setInfoBar(false, false, 0);
                sys.outLeftInfoBar();
                sys.outRightInfoBar();
            }
            live = false;
        }

        /// <summary>
        /// Disables each omote turn Animator; the ura Animators are left as they are.
        /// </summary>
        void allAnimatorStop()
        {
            for (int i = 0; i < o_anime.Length; i++)
            {
                o_anime[i].enabled = false;
            }
        }

        void setRingPoint()
        {
            int o_glo, u_glo;
            getOnHolyNum(out o_glo, out u_glo);
        }

        /// <summary>
        /// Rebuilds both buffers from the warp flags, finds the player's current point, lays out
        /// the ring it is on, and where possible also lays out the other ring at the paired point.
        /// It then sets depth, cover angle, selection indexes, cursors and the field label for the
        /// active side.
        /// </summary>
        void setWrapPointGraphics()
        {
            int o_glo, u_glo;
            bool wploop;
            Vector3 pos;
            setFlagToSamune();
            //o_glo; u_glo; を調整
            int now;
            float angle;

            // Ura points are offered only while the player's _uraWarp is set.
            wploop = sys.getPlayer()._uraWarp;

            // now is the buffer index of the current field's point, and u_glo is 1 when that point
            // is on the ura ring.
            now = getNowFieldPoint(o_num, u_num, out u_glo);
            if (u_glo < 1)
            {
                omoteuraFlag = false;
                o_SetRingPoint(now, o_num);
                // From omote, the ura ring starts at the pair of the current point, or at index 0
                // when that pair is not unlocked.
                if (wploop)
                {
                    o_glo = checkOtoU(warppointbuffer_omote[now]);
                    if (o_glo == -1)
                    {
                        o_glo = 0;
                    }
                    u_SetRingPoint(o_glo, u_num);
                }
                else
                {
                    // Without ura warp, o_glo stays -1 and is later copied to u_now; the down key
                    // then refuses to switch sides, because _uraWarp is false.
                    o_glo = -1;
                }
            }
            else
            {
                omoteuraFlag = true;
                u_SetRingPoint(now, u_num);
                // The ura point number less 10 is passed to checkUtoO, and a -1 result falls back
                // to omote index 0.
                o_glo = checkUtoO(warppointbuffer_ura[now] - 10);
                if (o_glo == -1)
                {
                    o_glo = 0;
                }
                o_SetRingPoint(o_glo, o_num);
            }

            // The active ring sits at z -110 and the other at z -30, the same end positions the
            // slide states 7 and 8 reach.
            if (u_glo == 0)//オモテワールド
            {
                pos = omotepoint.localPosition;
                pos.z = -110;
                omotepoint.localPosition = pos;
                pos = urapoint.localPosition;
                pos.z = -30;
                urapoint.localPosition = pos;
                if (now == -1)
                {
                    now = 0;
                }
                // The cover turns one slot per index: with 5 points and now 2 the angle is 360 / 5
                // * 2 = 144 degrees.
                angle = 360f / o_num;
                angle *= now;
                omote_hring.localRotation = Quaternion.AngleAxis(angle, Vector3.back);
                o_testangle = angle;
                o_now = now;
                u_now = o_glo;
                // Both cursolD sprites show only when an ura ring exists and can be reached.
                if (u_num > 0 && sys.getPlayer()._uraWarp)
                {
                    omoteDCursol.enabled = true;
                    uraDCursol.enabled = true;
                }
                else
                {
                    omoteDCursol.enabled = false;
                    uraDCursol.enabled = false;
                }
                o_fouLight.SetActive(true);
                u_fouLight.SetActive(false);
                o_cursol_obj.SetActive(true);
                u_cursol_obj.SetActive(false);
                drawFieldName(sehaiNoToScene(warppointbuffer_omote[o_now]));
            }
            else//ウラワールド
            {
                pos = omotepoint.localPosition;
                pos.z = -30;
                omotepoint.localPosition = pos;
                pos = urapoint.localPosition;
                pos.z = -110;
                urapoint.localPosition = pos;
                angle = 360f / u_num;
                angle *= now;
                ura_hring.localRotation = Quaternion.AngleAxis(angle, Vector3.back);
                u_testangle = angle;
                u_now = now;
                o_now = o_glo;
                omoteDCursol.enabled = true;
                uraDCursol.enabled = true;
                o_fouLight.SetActive(false);
                u_fouLight.SetActive(true);
                o_cursol_obj.SetActive(false);
                u_cursol_obj.SetActive(true);
                drawFieldName(sehaiNoToScene(warppointbuffer_ura[u_now]));
            }
        }

        /// <summary>
        /// Places the unlocked omote spots into the slots for a ring of maxpoint, starting at
        /// buffer index firstNo and wrapping. For example, with maxpoint 3 and firstNo 2, slots 0,
        /// 1 and 2 get buffer entries 2, 0 and 1. A maxpoint of 0 places nothing.
        /// </summary>
        void o_SetRingPoint(int firstNo, int maxpoint)
        {
            if (firstNo < 0)
            {
                firstNo = 0;
            }
            for (int i = 0; i < maxpoint; i++)
            {
                holysp[warppointbuffer_omote[firstNo]].transform.SetParent(omote[maxpoint - 1][i], false);
                holysp[warppointbuffer_omote[firstNo]].transform.localPosition = Vector3.zero;
                holysp[warppointbuffer_omote[firstNo]].SetActive(true);
                firstNo++;
                if (firstNo >= maxpoint)
                {
                    firstNo = 0;
                }
            }

        }

        /// <summary>
        /// Same wrap-around placement for the ura ring, but the slot layout is chosen by the u_num
        /// field rather than maxpoint; every caller passes u_num.
        /// </summary>
        void u_SetRingPoint(int firstNo, int maxpoint)
        {
            if (firstNo < 0)
            {
                firstNo = 0;
            }
            for (int i = 0; i < maxpoint; i++)
            {
                holysp[warppointbuffer_ura[firstNo]].transform.SetParent(ura[u_num - 1][i], false);
                holysp[warppointbuffer_ura[firstNo]].transform.localPosition = Vector3.zero;
                holysp[warppointbuffer_ura[firstNo]].SetActive(true);
                firstNo++;
                if (firstNo >= maxpoint)
                {
                    firstNo = 0;
                }
            }
        }

        /// <summary>
        /// Maps the current scene number (and for scenes 3 and 4 the view position) to a warp point
        /// number and side, then returns that point's index in the matching buffer. When the scene
        /// is not listed, or the point is not unlocked, it returns index 0 on the omote side.
        /// </summary>
        int getNowFieldPoint(int omotenum, int uranum, out int uraomote)
        {
            //とりあえず番号を取ってくる
            ViewProperty now_view = sys.getL2SystemCore().ScrollSystem.getCurrentView();
            int scevp = sys.getL2SystemCore().SceaneNo;
            int no;
            bool wploop;

            // Ura points count only when ura warp is on and at least one ura point is unlocked;
            // otherwise the ura-only scenes fall back to omote point 0.
            wploop = sys.getPlayer()._uraWarp && (uranum > 0);

            // Scenes 0 and 1 map to points 1 and 0, and scenes 2 to 9 map to the point of the same
            // number; sehaiNoToScene holds the reverse table.
            switch (scevp)
            {
                case 0:
                    uraomote = 0;
                    no = 1;
                    break;
                case 1:
                    uraomote = 0;
                    no = 0;
                    break;
                case 2:
                    uraomote = 0;
                    no = 2;
                    break;
                case 3:
                    //3地点ValueY5を使われていた場合
                    if (now_view.ViewY >= 5 && wploop)
                    {
                        uraomote = 1;
                        no = 12;
                    }
                    else
                    {
                        uraomote = 0;
                        no = 3;
                    }
                    break;
                case 4:
                    //4地点ValueX4を使われていた場合
                    if (now_view.ViewX >= 4 && wploop)
                    {
                        uraomote = 1;
                        no = 13;
                    }
                    else
                    {
                        uraomote = 0;
                        no = 4;
                    }
                    break;
                case 5:
                    uraomote = 0;
                    no = 5;
                    break;
                case 6:
                    uraomote = 0;
                    no = 6;
                    break;
                case 7:
                    uraomote = 0;
                    no = 7;
                    break;
                case 8:
                    uraomote = 0;
                    no = 8;
                    break;
                case 9:
                    uraomote = 0;
                    no = 9;
                    break;

                // Scenes 10 to 15 and 28 exist only as ura points (14, 16, 17, 18, 10, 11 and 15);
                // without ura warp they map to omote point 0.
                case 10:
                    if (wploop)
                    {
                        uraomote = 1;
                        no = 14;
                    }
                    else
                    {
                        no = 0;//とりあえずオモテの龍命館に攪乱
                        uraomote = 0;
                    }
                    break;
                case 11:
                    if (wploop)
                    {
                        uraomote = 1;
                        no = 16;
                    }
                    else
                    {
                        no = 0;//とりあえずオモテの龍命館に攪乱
                        uraomote = 0;
                    }
                    break;
                case 12:
                    if (wploop)
                    {
                        uraomote = 1;
                        no = 17;
                    }
                    else
                    {
                        no = 0;//とりあえずオモテの龍命館に攪乱
                        uraomote = 0;
                    }
                    break;
                case 13:
                    if (wploop)
                    {
                        uraomote = 1;
                        no = 18;
                    }
                    else
                    {
                        no = 0;//とりあえずオモテの龍命館に攪乱
                        uraomote = 0;
                    }
                    break;
                case 14:
                    if (wploop)
                    {
                        uraomote = 1;
                        no = 10;
                    }
                    else
                    {
                        no = 0;//とりあえずオモテの龍命館に攪乱
                        uraomote = 0;
                    }
                    break;
                case 15:
                    if (wploop)
                    {
                        uraomote = 1;
                        no = 11;
                    }
                    else
                    {
                        no = 0;//とりあえずオモテの龍命館に攪乱
                        uraomote = 0;
                    }
                    break;
                case 28:
                    if (wploop)
                    {
                        uraomote = 1;
                        no = 15;
                    }
                    else
                    {
                        no = 0;//とりあえずオモテの龍命館に攪乱
                        uraomote = 0;
                    }
                    break;

                // Scene 32 maps to omote point 0.
                case 32:
                    uraomote = 0;
                    no = 0;
                    break;
                // Unlisted scenes give -1, which skips the search below.
                default:
                    no = -1;
                    uraomote = 0;
                    break;
            }

            // Linear search over only the unlocked entries; the first match wins.
            if (no != -1)
            {
                if (uraomote == 0)
                {
                    for (int i = 0; i < omotenum; i++)
                    {
                        if (warppointbuffer_omote[i] == no)
                        {
                            return i;
                        }
                    }
                }
                else if (uraomote == 1)
                {
                    for (int i = 0; i < uranum; i++)
                    {
                        if (warppointbuffer_ura[i] == no)
                        {
                            return i;
                        }
                    }
                }
            }
            // The side is reset to omote here, so an ura point that is not unlocked also falls
            // back to omote index 0.
            uraomote = 0;
            return 0;
        }

        public override void Init()
        {

        }

        /// <summary>
        /// Per-frame state machine, skipped entirely while tasklock is set. State 1 turns key
        /// presses into turn, switch or warp states; the animation states return to 1 when done.
        /// After the switch, live with first_flag cleared lets rslide hand control to the pause
        /// menu.
        /// </summary>
        public override bool Farst()
        {
            if (tasklock)
            {
                return true;
            }
            switch (sta)
            {
                case 0:// ini to start timer & effect
                    break;

                case 1:// 100%view
                    // Down is the only switch key and toggles sides; it does nothing when the
                    // target ring has no points or, going to ura, when ura warp is off.
                    if (sys.getL2Keys(L2KEYS.down, KEYSTATE.DOWN))
                    {
                        sys.getL2SystemCore().seManager.playSE(null, 58);
                        count = 0;
                        // The label changes at once to the other ring's selected point, while
                        // lights and cursors stay hidden until the slide finishes.
                        if (omoteuraFlag)
                        {
                            if (o_num > 0)
                            {
                                omoteuraFlag = false;
                                drawFieldName(sehaiNoToScene(warppointbuffer_omote[o_now]));
                                count = 0;
                                sta = 8;
                                o_fouLight.SetActive(false);
                                u_fouLight.SetActive(false);
                                o_cursol_obj.SetActive(false);
                                u_cursol_obj.SetActive(false);
                            }
                        }
                        else
                        {
                            if (sys.getPlayer()._uraWarp)
                            {
                                if (u_num > 0)
                                {
                                    omoteuraFlag = true;
                                    drawFieldName(sehaiNoToScene(warppointbuffer_ura[u_now]));
                                    count = 0;
                                    sta = 7;
                                    o_fouLight.SetActive(false);
                                    u_fouLight.SetActive(false);
                                    o_cursol_obj.SetActive(false);
                                    u_cursol_obj.SetActive(false);
                                }
                            }
                        }
                    }
                    else if (sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN))
                    {
                        // Left moves the selection to the next buffer index, wrapping from the
                        // last entry to 0, and turns the cover backwards in state 6 or 4.
                        if (omoteuraFlag)
                        {
                            u_anime[u_num - 1].Play("turnPoint" + u_num + "L");
                            u_cursol.Play("cursolSetL", 0);
                            u_fouLight_anime.Play("FocusLightMove", 0);
                            // With 4 points the speed is 360 / 4 / 5 = 18 degrees per Farst call.
                            u_speed = getCircleWari(u_num);
                            count = 0;
                            sta = 6;
                            // The index is advanced now, so the label shows the new point while
                            // the ring is still turning.
                            u_now++;
                            if (u_now >= u_num)
                            {
                                u_now = 0;
                            }
                            drawFieldName(sehaiNoToScene(warppointbuffer_ura[u_now]));
                        }
                        else
                        {
                            o_anime[o_num - 1].Play("turnPoint" + o_num + "L", 0);
                            o_cursol.Play("cursolSetL", 0);
                            o_fouLight_anime.Play("FocusLightMove", 0);
                            o_speed = getCircleWari(o_num);
                            count = 0;
                            sta = 4;
                            o_now++;
                            if (o_now >= o_num)
                            {
                                o_now = 0;
                            }
                            drawFieldName(sehaiNoToScene(warppointbuffer_omote[o_now]));
                        }
                        sys.getL2SystemCore().seManager.playSE(null, 18);
                    }
                    else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN))
                    {
                        // Right moves the selection to the previous index, wrapping from 0 to the
                        // last entry, and turns the cover forward in state 5 or 3.
                        if (omoteuraFlag)
                        {
                            u_anime[u_num - 1].Play("turnPoint" + u_num + "R", 0, 0);
                            // On the ura side the turnPoint1R clip is also played on the first ura
                            // Animator.
                            u_anime[0].Play("turnPoint1R");
                            u_cursol.Play("cursolSetR", 0);
                            u_fouLight_anime.Play("FocusLightMove", 0);
                            u_speed = getCircleWari(u_num);
                            count = 0;
                            sta = 5;
                            u_now--;
                            if (u_now < 0)
                            {
                                u_now = u_num - 1;
                            }
                            drawFieldName(sehaiNoToScene(warppointbuffer_ura[u_now]));
                        }
                        else
                        {
                            o_anime[o_num - 1].Play("turnPoint" + o_num + "R", 0);
                            o_cursol.Play("cursolSetR", 0);
                            o_fouLight_anime.Play("FocusLightMove", 0);
                            o_speed = getCircleWari(o_num);
                            count = 0;
                            sta = 3;
                            o_now--;
                            if (o_now < 0)
                            {
                                o_now = o_num - 1;
                            }
                            drawFieldName(sehaiNoToScene(warppointbuffer_omote[o_now]));
                        }
                        sys.getL2SystemCore().seManager.playSE(null, 18);
                    }
                    else if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))
                    {
                        // OK warps to the selected point number on the active ring; sta 100 has no
                        // case, so the menu stays idle after this.
                        fade_count = 0;
                        sta = 100;
                        sys.outRightInfoBar();
                        sys.outLeftInfoBar();
                        if (omoteuraFlag)
                        {
                            sys.setJump(warppointbuffer_ura[u_now]);
                        }
                        else
                        {
                            sys.setJump(warppointbuffer_omote[o_now]);
                        }
                        // Dummy input and the player's warp animation order are set before the
                        // menu is closed through setSeihaimenu.
                        sys.setSysFlag(SYSTEMFLAG.DUMMYINPUT);
                        sys.getPlayer().setActionOder(PLAYERACTIONODER.warpAnime);
                        sys.reSetAlertMessNo();

                        // WARPMODE is set only for the duration of the setSeihaimenu(false) call.
                        sys.setSysFlag(SYSTEMFLAG.WARPMODE);
                        sys.setSeihaimenu(false);
                        sys.delSysFlag(SYSTEMFLAG.WARPMODE);    //フィールドで割り込みゲーム起動フラグ
                    }
                    break;

                // Nothing to select; only rslide below still works.
                case 2:// none open holy
                    break;

                // Adds o_speed each call until the turn clip reports a normalizedTime of 1 or
                // more. The total turn is therefore the speed times the number of calls, which
                // equals one slot when the clip spans five calls.
                case 3:// omote cursol r anime
                    o_testangle += o_speed;
                    if (o_testangle > 360)
                    {
                        o_testangle -= 360;
                    }
                    omote_hring.localRotation = Quaternion.AngleAxis(o_testangle, Vector3.back);
                    count++;
                    // When the clip ends, the Animator returns to its idle state, the spots are
                    // laid out again with o_now in slot 0, and the light and cursor go back to
                    // their resting clips.
                    if (o_anime[o_num - 1].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {

                        o_anime[o_num - 1].Play("turnPoint" + o_num, 0);
                        o_SetRingPoint(o_now, o_num);
                        o_fouLight_anime.Play("FocusLight", 0);
                        o_cursol.Play("cursolSet", 0);
                        sta = 1;
                    }
                    break;
                case 4:// omote cursol l anime
                    o_testangle -= o_speed;
                    if (o_testangle < 0)
                    {
                        o_testangle += 360;
                    }
                    omote_hring.localRotation = Quaternion.AngleAxis(o_testangle, Vector3.back);
                    count++;
                    if (o_anime[o_num - 1].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {

                        o_anime[o_num - 1].Play("turnPoint" + o_num, 0);
                        o_SetRingPoint(o_now, o_num);
                        o_fouLight_anime.Play("FocusLight", 0);
                        o_cursol.Play("cursolSet", 0);
                        sta = 1;
                    }
                    break;
                case 5:// ura cursol r anime
                    u_testangle += u_speed;
                    if (u_testangle > 360)
                    {
                        u_testangle -= 360;
                    }
                    ura_hring.localRotation = Quaternion.AngleAxis(u_testangle, Vector3.back);
                    count++;
                    if (u_anime[u_num - 1].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        u_anime[u_num - 1].Play("turnPoint" + u_num, 0);
                        u_SetRingPoint(u_now, u_num);
                        u_fouLight_anime.Play("FocusLight", 0);
                        u_cursol.Play("cursolSet", 0);
                        sta = 1;
                    }
                    break;
                case 6:// ura cursol l anime
                    u_testangle -= u_speed;
                    if (u_testangle < 0)
                    {
                        u_testangle += 360;
                    }
                    ura_hring.localRotation = Quaternion.AngleAxis(u_testangle, Vector3.back);
                    count++;
                    if (u_anime[u_num - 1].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        u_anime[u_num - 1].Play("turnPoint" + u_num, 0);
                        u_SetRingPoint(u_now, u_num);
                        u_fouLight_anime.Play("FocusLight", 0);
                        u_cursol.Play("cursolSet", 0);
                        sta = 1;
                    }
                    break;
                // Five-step slide: count 0 to 4 indexes both z tables, and the new side's light
                // and cursor appear at count 5. count must be 0 on entry, which the down key
                // ensures.
                case 7:// omote to ura anime
                    Vector3 test = omotepoint.localPosition;
                    test.z = OtoUanime[count];
                    omotepoint.localPosition = test;
                    test = urapoint.localPosition;
                    test.z = UtoOanime[count];
                    urapoint.localPosition = test;
                    count++;
                    if (count == 5)
                    {
                        o_fouLight.SetActive(false);
                        u_fouLight.SetActive(true);
                        o_cursol_obj.SetActive(false);
                        u_cursol_obj.SetActive(true);
                        sta = 1;
                    }
                    break;
                case 8:// ura to omote anime
                    test = omotepoint.localPosition;
                    test.z = UtoOanime[count];
                    omotepoint.localPosition = test;
                    test = urapoint.localPosition;
                    test.z = OtoUanime[count];
                    urapoint.localPosition = test;
                    count++;
                    if (count == 5)
                    {
                        o_fouLight.SetActive(true);
                        u_fouLight.SetActive(false);
                        o_cursol_obj.SetActive(true);
                        u_cursol_obj.SetActive(false);
                        sta = 1;
                    }
                    break;
            }





            // rslide relocks the task and opens the pause menu; input stays locked until
            // startSwitch2 is called again.
            if (live && !first_flag)
            {
                if (sys.getL2Keys(L2KEYS.rslide, KEYSTATE.DOWN))
                {
                    tasklock = true;
                    sys.getL2SystemCore().seManager.playSE(null, 37);
                    sys.openPause(false);
                }
            }
            return true;
        }

        /// <summary>
        /// Clears first_flag on the first unlocked call, which arms the rslide check in Farst.
        /// </summary>
        public override bool Back()
        {
            if (tasklock)
            {
                return true;
            }
            first_flag = false;
            return true;
        }

        /// <summary>
        /// Counts the set bits 0 to 9 of the field warp flag as omote points and bits 10 to 19 as
        /// ura points; for example, flag 0b101 gives 2 omote points.
        /// </summary>
        void getOnHolyNum(out int omote, out int ura)
        {
            uint sflag = sys.getFieldWarpFlag();
            omote = 0;
            ura = 0;
            for (int i = 0; i < 10; i++)
            {
                if (((sflag >> i) & 1) == 1)
                {
                    omote++;
                }
            }
            for (int i = 10; i < 20; i++)
            {
                if (((sflag >> i) & 1) == 1)
                {
                    ura++;
                }
            }
        }

        /// <summary>
        /// Fills the buffers with the bit positions of set flags in ascending order: bits 0 to 9
        /// for omote and bits 10 to 19 for ura, so the bit number is the point number. The entry
        /// counts match those from getOnHolyNum.
        /// </summary>
        void setFlagToSamune()
        {
            uint sflag = sys.getFieldWarpFlag();
            int i, j;
            short num = 0;
            j = 0;
            for (i = 0; i < 10; i++)
            {
                if (((sflag >> i) & 1) != 0)
                {
                    warppointbuffer_omote[j] = i;
                    j++;
                }
            }
            j = 0;
            for (i = 10; i < 20; i++)
            {
                if (((sflag >> i) & 1) != 0)
                {

                    // Bit 19 instead stands for point 18 + HollyC0; HollyC0 = 3 gives point 21,
                    // which is spot C2. Because i is the loop counter, the addition also moves the
                    // loop past 19 whenever HollyC0 is 1 or more.
                    if (i == 19)
                    {
                        sys.getFlag("00system", "HollyC0", ref num);
                        i += num - 1;
                    }
                    warppointbuffer_ura[j] = i;
                    j++;
                }
            }
        }

        /// <summary>
        /// Returns one fifth of a slot's angle: 360 / num / 5, for example 24 degrees when num is
        /// 3.
        /// </summary>
        float getCircleWari(float num)
        {
            float i = 360;
            i /= num;
            i /= 5;
            return i;
        }

        /// <summary>
        /// A negative scene is shown as scene 0; both the text and the sprite are looked up by the
        /// field ID for that scene.
        /// </summary>
        void drawFieldName(int sceane)
        {
            if (sceane < 0)
            {
                sceane = 0;
            }
            field_name.text = sys.getMojiText(false, "field", sys.SceenNoToFieldID(sceane), mojiScriptType.mapname);
            field_name_g.sprite = L2Math.Load("Textures/field name", sys.SceenNoToFieldID(sceane));

        }

        /// <summary>
        /// Converts a warp point number to its scene number: 0 and 1 are swapped, 2 to 9 stay the
        /// same, 12 and 13 go back to scenes 3 and 4, and unlisted numbers give -1.
        /// </summary>
        int sehaiNoToScene(int seihaiNo)
        {
            switch (seihaiNo)
            {
                case 0:
                    return 1;
                case 1:
                    return 0;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 4:
                    return 4;
                case 5:
                    return 5;
                case 6:
                    return 6;
                case 7:
                    return 7;
                case 8:
                    return 8;
                case 9:
                    return 9;
                case 10:
                    return 14;
                case 11:
                    return 15;
                case 12:
                    return 3;
                case 13:
                    return 4;
                case 14:
                    return 10;
                case 15:
                    return 28;
                case 16:
                    return 11;
                case 17:
                    return 12;
                case 18:
                    return 13;
                case 19:
                    return 2;
                case 20:
                    return 4;
                case 21:
                    return 10;
                case 22:
                    return 3;
                case 23:
                    return 6;
                case 24:
                    return 6;
                case 25:
                    return 11;
                case 26:
                    return 11;
                case 27:
                    return 8;
                case 28:
                    return 12;
                case 29:
                    return 11;
                case 30:
                    return 12;
                case 31:
                    return 13;
                case 32:
                    return 14;
                case 33:
                    return 15;
                case 34:
                    return 16;
                default:
                    return -1;

            }
        }

        /// <summary>
        /// Takes an omote point number and returns the ura buffer index of its pair (10 +
        /// compPoint), or -1. For example, omote point 2 looks for ura point 17. The point number
        /// must be 9 or less to index compPoint.
        /// </summary>
        int checkOtoU(int o_no)
        {
            if (o_no > -1)
            {
                int p = compPoint[o_no];
                p += 10;

                for (int i = 0; i < u_num; i++)
                {
                    if (warppointbuffer_ura[i] == p)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Takes an index into the ura buffer, subtracts 10 from the point stored there, and
        /// returns the first omote buffer index whose compPoint value equals the result, or -1.
        /// </summary>
        int checkUtoO(int u_no)
        {
            if (u_no > -1)
            {
                int p = warppointbuffer_ura[u_no];
                p -= 10;
                for (int i = 0; i < o_num; i++)
                {
                    if (compPoint[warppointbuffer_omote[i]] == p)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public override void Hit()
        {

        }

        public override void Final()
        {

        }

        /// <summary>
        /// Pausing has no effect on this menu.
        /// </summary>
        public override void pause(int level)
        {

        }
    }
}
