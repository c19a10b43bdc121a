/*
 * Drives the 2D background camera for a field scene. At setup it sizes the orthographic camera to
 * a whole-number multiple of the logical screen, routes each child BGScrollLayer's cameras to
 * render targets shown on the game screen mesh, places or moves the player at an anchor, and snaps
 * the camera to its first position. After that, the task system's Farst hook runs whichever scroll
 * controller is active. fixCharacterPosition, given the player's position, either feeds the
 * dynamic controller a viewport offset or starts a fixed-length static scroll into the next view
 * through changeView. When a static scroll ends, UpdateScrollSystem hands control to the dynamic
 * controller if the new room scrolls, or to none otherwise, and starts the matching events.
 * initBGScrollSystem must run before most other members, because it creates the controllers and
 * the target lists.
 */
using UnityEngine;
using System.Collections.Generic;

    /*	シーン開始時にAnchorを参照して初期座標の決定（見下ろし型視覚調整あり） */
    /*	スクロールマネージャを紐付け */


    [ExecuteInEditMode]
    public class BGScrollSystem : L2Task.L2TaskSystemBase
    {
        /// <summary>
        /// Filled by SetLayers with the direct children that carry a BGScrollLayer, in child order.
        /// </summary>
        protected List<BGScrollLayer> bgLayers = new List<BGScrollLayer>();
        public FieldRoomSetter roomSetter;
        public BGScrollCamera bgCamera;
        /// <summary>
        /// Pixels per world unit. onePixelFloat, the orthographic size and the scroll widths all
        /// divide by it, so zero would make those values infinite.
        /// </summary>
        public int UnitPx;
        public int screenWidth;
        public int screenHeight;
        /// <summary>
        /// Logical screen size in pixels. Together with screenWidth and screenHeight it fixes the
        /// integer scale cmSize, and halfW, halfH and the snapshot rectangle are derived from it.
        /// </summary>
        public int HorizontalPx;
        public int VirticalPx;
        /// <summary>
        /// Edges of the follow dead zone in logical pixels, measured from the screen's left and
        /// bottom. initBGScrollSystem turns them into the fd_ viewport fractions.
        /// </summary>
        public int DynamicMinX;
        public int DynamicMaxX;
        public int DynamicMinY;
        public int DynamicMaxY;
        /// <summary>
        /// Frame counts handed to the static scroller by changeView. The vertical one is used when
        /// the old and new views share CameraX.
        /// </summary>
        public int VerticalChangeFrames;
        public int HorizontalChangeFrames;
        /// <summary>
        /// resetCameraZPosition places the camera 50 units toward negative z from this value, and
        /// FrontZ exposes it.
        /// </summary>
        public float frontZPosition;
        public List<PlayerAnchor2> WarpAnchors;
        /// <summary>
        /// Index into WarpAnchors. initBGScrollSystem resets any value outside the list to 0.
        /// </summary>
        public int DefaultAnchor;
        /// <summary>
        /// When false, fixCharacterPosition returns at once, so the camera stops following the
        /// player.
        /// </summary>
        public bool playerTraceMode = true;
        public Camera ssCamera;
        public BGScrollLayer mainLayer;
        [Space]
        [Tooltip("ここにGameObjectが入っているとカメラの初期位置をGameObjectの場所に強制します。")]
        public GameObject cameraAnchor;

        /// <summary>
        /// Dead-zone edges as viewport fractions (0 to 1) of the real screen, with the letterbox
        /// margin included.
        /// </summary>
        protected float fd_MinX;
        protected float fd_MaxX;
        protected float fd_MinY;
        protected float fd_MaxY;
        /// <summary>
        /// Logical screen height and width in world units, given to the static scroller and the
        /// room setter.
        /// </summary>
        protected float vScrollVal;
        protected float hScrollVal;
        protected BGScrollStaticControll staticScroller;
        protected BGScrollDynamicControll dynamicScroller;
        /// <summary>
        /// Controller stepped by UpdateScrollSystem. It is staticScroller during a view change,
        /// dynamicScroller in a scrolling room, and null in a fixed room.
        /// </summary>
        protected BGAbstractScrollController scroller;
        protected L2SystemCore syscore;
       
        private NewPlayer plObj;
        /// <summary>
        /// World size of one pixel, 1 / UnitPx.
        /// </summary>
        private float onePixelFloat;
        private ViewProperty currentView;
        /// <summary>
        /// View left by the last changeView. UpdateScrollSystem resets its events and clears it
        /// when the static scroll finishes.
        /// </summary>
        private ViewProperty preView;
        /// <summary>
        /// Half the logical screen in pixels, compared with the camera position in
        /// checkRectOutFromCamera.
        /// </summary>
        private float halfW;
        private float halfH;


        /// <summary>
        /// Height added to a view's bottom to get the initial ground line. setPlayerPosition uses
        /// it as is; changeView scales it by pixelRatio.
        /// </summary>
        private float base_floor_position = 18.0f;
        /// <summary>
        /// World y the camera tracks in the ground modes in place of the player's real y.
        /// </summary>
        private float ds_baseY;
        private float sslayerZ;
        /// <summary>
        /// Trace mode saved before a camera anchor or the event camera turns tracing off. Both
        /// paths share this one field.
        /// </summary>
        private bool backupTraceMode;
        private bool eventCameraMode;
        private ViewProperty eventStartView;
        private List<KeyFairyTargetScript> keyTargets;
        private List<MyornirTargetScript> myornirTargets;
        private List<SnapShotTargetScript> snapTargets;
        private List<FogBoxControllerScript> fogBoxes;

        /// <summary>
        /// Distance from the screen centre to the dead zone's left edge in pixels. changeView uses
        /// it as the half-width the player may stray from a view's CameraX.
        /// </summary>
        private float dynamicXFix;
        private float dynamicYFix;
        private DynamicScrollMode ds_mode;
        /// <summary>
        /// DynamicMinY as a fraction of the logical height. In the ground modes the floor line is
        /// held at this viewport height.
        /// </summary>
        private float base_floor_screenY;
        /// <summary>
        /// Last floor height taken as the ground line. getDynamicTargetPosition replaces it only on
        /// a change of more than 0.5.
        /// </summary>
        private float current_floor_position;
        /// <summary>
        /// The integer screen scale cmSize, stored as a float.
        /// </summary>
        private float pixelRatio;
        private bool freeMoveView;
        /// <summary>
        /// While positive, getDynamicTargetPosition caps the camera offset. fixCharacterPosition
        /// counts it down once per call.
        /// </summary>
        private int scrSpdLimitCount;

        /// <summary>
        /// GROUND_CAMERA and GROUND_FLOAT_CAMERA hold the floor line at base_floor_screenY.
        /// FLYING_CAMERA lets the player move freely inside the vertical dead zone.
        /// </summary>
        protected enum DynamicScrollMode
        {
            GROUND_CAMERA,
            FLYING_CAMERA,
            GROUND_FLOAT_CAMERA
        };
     
        protected enum DynamicScrollStartPosition
        {
            CENTER,
            OVER,
            UNDER
        }

        /// <summary>
        /// Values run clockwise from up, starting at 0, with SCROLL_NONE last.
        /// </summary>
        public enum SCROLL_DIRECTION
        {
            SCROLL_UP = 0,
            SCROLL_RIGHT,
            SCROLL_DOWN,
            SCROLL_LEFT,
            SCROLL_NONE
        }

        // Use this for initialization
        void Start()
        {
            // L2Systemの参照を取得
            sys = GameObject.Find("GameSystem").GetComponent<L2Base.L2System>();
            // Hands this system to the core, then registers it as a scene task. The starting state
            // is ground mode with a zero base y.
            syscore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
            scrSpdLimitCount = 0;
            syscore.setScrollSystem(this);
            ds_mode = DynamicScrollMode.GROUND_CAMERA;
            ds_baseY = 0f;
            sys.setSceneTask(this, 10, true);
        }

        /* Task System */
        public override void pause(int level)
        {
            
        }


        /// <summary>
        /// Task hook that runs the whole field setup. The core's fade-in flag is passed in, though
        /// a newly created player forces a fade-in anyway.
        /// </summary>
        public override void Init()
        {
            initBGScrollSystem(syscore._fadeIn);
        }

        /// <summary>
        /// Task hook that steps the active scroll controller and always reports true.
        /// </summary>
        public override bool Farst()
        {
            UpdateScrollSystem();
            return true;
        }

        public override void Hit()
        {
            
        }

        public override bool Back()
        {
            return true;
        }

        public override void Final()
        {
            
        }
        /* EndTask */

        public void setAllCameraOff()
        {
            // Turns off the base camera, the optional sprite camera, every layer's cameras and all
            // registered fog boxes. fogBoxes exists only after initBGScrollSystem has run.
            bgCamera.BaseCamera.enabled = false;
            if (ssCamera != null)
            {
                ssCamera.enabled = false;
            }
            int myMax = bgLayers.Count;
            for (int i = 0; i < myMax; ++i)
            {
                bgLayers[i].setCameraOff();
            }
            myMax = fogBoxes.Count;
            for (int i = 0; i < myMax; ++i)
            {
                fogBoxes[i].setFogActive(false);
            }
        }

        /* フィールド初期化 (初期ベースの部分） */
        public void initBGScrollSystem(bool fadeInFlg)
        {
            // Everything below needs a BGScrollCamera, taken from the main camera when none is
            // assigned. Without one the method does nothing further.
            Debug.Log("BGScrollSys Init");
            if (bgCamera == null)
            {
                bgCamera = Camera.main.GetComponent<BGScrollCamera>();
            }
            if (bgCamera != null)
            {
                bgCamera.forceStart();
                onePixelFloat = 1f / (float)UnitPx;
                // ScrollBG is called on each camera move, so every layer follows the camera.
                bgCamera.onCameraTranslate += ScrollBG;
                Camera mainCamera = bgCamera.GetComponentInParent<Camera>();
                // 使用中の解像度のPixel High/Wide値からmain Camaraのサイズを求める
                float hRatio;
                float vRatio;
                int cmSize = 0;
                // The smaller whole-number ratio is the largest integer scale that fits the
                // logical screen inside the real one. For example, 1280x720 over 640x360 gives 2
                // and 2, so cmSize is 2; a ratio below 1 is raised to 1.
                hRatio = (float)screenWidth / (float)HorizontalPx;
                vRatio = (float)screenHeight / (float)VirticalPx;
                if (hRatio < vRatio)
                {
                    cmSize = (int)hRatio;
                }
                else
                {
                    cmSize = (int)vRatio;
                }
                if (cmSize == 0)
                {
                    cmSize = 1;
                }
                // Orthographic size is half the real height in units, divided by the scale. With a
                // height of 720, UnitPx 1 and cmSize 2 it is 180, which is half of a 360-pixel
                // logical height.
                vRatio = ((float)screenHeight / 2f) / (float)UnitPx;
                mainCamera.orthographicSize = vRatio / cmSize;
                hScrollVal = (float)HorizontalPx / (float)UnitPx;
                vScrollVal = (float)VirticalPx / (float)UnitPx;
                halfH = (float)VirticalPx * 0.5f;
                halfW =(float)HorizontalPx * 0.5f;

                // カメラUVパラメータを設定
                hRatio = (float)screenWidth / (float)cmSize;
                vRatio = (float)screenHeight / (float)cmSize;
                // Letterbox margin on each side in real pixels: (real size - logical size * scale)
                // / 2. For example, 1280 wide with 600 logical pixels at scale 2 gives 40.
                float ofstX = ((float)(screenWidth - (HorizontalPx * cmSize)) / 2);
                float ofstY = ((float)(screenHeight - (VirticalPx * cmSize)) / 2);
                // Dead-zone edges mapped to real-screen viewport fractions. With DynamicMinX 200,
                // scale 2, margin 0 and width 1280, fd_MinX is 400 / 1280 = 0.3125.
                fd_MinX = (((float)DynamicMinX * (float)cmSize) + ofstX) / (float)screenWidth;
                fd_MaxX = (((float)DynamicMaxX * (float)cmSize) + ofstX) / (float)screenWidth;
                fd_MinY = (((float)DynamicMinY * (float)cmSize) + ofstY) / (float)screenHeight;
                fd_MaxY = (((float)DynamicMaxY * (float)cmSize) + ofstY) / (float)screenHeight;
                // With HorizontalPx 640 and DynamicMinX 200 this is 320 - 200 = 120.
                dynamicXFix = ((float)HorizontalPx * 0.5f) - (float)DynamicMinX;
                dynamicYFix = 17f;
                base_floor_screenY = (float)DynamicMinY / (float)VirticalPx;
                
                pixelRatio = (float)cmSize;
                
                
                /* ScrollControllerを生成し、セットなど */
                staticScroller = new BGScrollStaticControll();
                // Both controllers drive the same camera; the scroller field picks which one acts.
                dynamicScroller = new BGScrollDynamicControll();
                staticScroller.setBGScrollCamera(ref bgCamera);
                dynamicScroller.setBGScrollCamera(ref bgCamera);

                // レイヤ初期化
                SetLayers();
                // The layers must be listed before the camera loop below, which reads bgLayers.
                L2SystemCore sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
                // ゲーム画面サイズ調整
                sysCore.musicManager.environmentalVolume = 0f;
                sysCore.resetGameScreenParameters();
                MeshRenderer meshRend = sysCore.gameScreen.GetComponent<MeshRenderer>();
   
                int matIndex;
                BGScrollLayer nextLayer;
                Camera nextCamera = null;
                // The target lists are recreated on every init, so registrations made before this
                // point are dropped.
                keyTargets = new List<KeyFairyTargetScript>();
                myornirTargets = new List<MyornirTargetScript>();
                snapTargets = new List<SnapShotTargetScript>();
                fogBoxes = new List<FogBoxControllerScript>();
                // Z distance from the main camera to the sprite camera, exposed as
                // SpriteStudioLayerZ.
                if (ssCamera != null)
                {
                    sslayerZ = ssCamera.transform.position.z - mainCamera.transform.position.z;
                }

                // nextFrame and materialNo carry the last recorded texture and material across
                // iterations, so an extra camera sharing that texture is compared against them.
                RenderTexture nextFrame = null;
                int materialNo = -1;
                List<RenderTexture> textures = new List<RenderTexture>();
                List<int> material = new List<int>();
                
                // Cameras set up later in the walk get higher depth values.
                int depth = 0;
                // frontZ starts at the camera's z and backZ at 1. Only layers without their own
                // camera, or the main layer, widen this range.
                float frontZ = mainCamera.transform.position.z;
                float backZ = 1F;

                Vector3 tempFrontZ;
                float prpcam = mainCamera.farClipPlane;
                for (int i = 0; i < bgLayers.Count; i++)
                {
                    // Walks from the last layer to the first, so the last child gets the lowest
                    // depth.
                    nextLayer = bgLayers[bgLayers.Count - (i + 1)];
                    matIndex = nextLayer.materialNo;
                    
                    nextCamera = nextLayer.myCamera;
                    if (nextCamera == null || nextLayer == mainLayer)
                    {
                        tempFrontZ = nextLayer.transform.position;
                        if (frontZ > tempFrontZ.z)
                        {
                            frontZ = tempFrontZ.z;
                        }
                        else if (backZ < tempFrontZ.z)
                        {
                            backZ = tempFrontZ.z;
                        }
                    }
                    if (nextCamera != null)
                    {
                        nextCamera.depth = depth;
                        depth++;
                        // A texture already cleared by an earlier camera keeps its contents, so
                        // this camera draws on top of it.
                        if (textures.Contains(nextCamera.targetTexture))
                        {
                            // texture is shared. don't clear
                            nextCamera.clearFlags = CameraClearFlags.Nothing;
                        }
                        else
                        {
                            nextFrame = nextCamera.targetTexture;
                            materialNo = matIndex;
                            nextCamera.clearFlags = CameraClearFlags.SolidColor;
                            // The first new texture is cleared to opaque black as the backdrop.
                            // Later ones are cleared to transparent so the textures beneath show
                            // through.
                            if (textures.Count < 1)
                            {
                                nextCamera.backgroundColor = Color.black;
                                Graphics.SetRenderTarget(nextFrame);
                                GL.Clear(true, true, Color.black);
                            }
                            else
                            {
                                nextCamera.backgroundColor = Color.clear;
                                Graphics.SetRenderTarget(nextFrame);
                                GL.Clear(true, true, Color.clear);
                            }
                            // textures and material stay paired by index, and each pair later
                            // becomes one material slot on the game screen mesh.
                            textures.Add(nextFrame);
                            material.Add(materialNo);
                        }
                        // set camera
                        if (nextLayer.myCamera == mainCamera)
                        {
                            // The main layer's camera gives its size to the sprite camera, which
                            // is placed just above it in depth and left switched off.
                            if (ssCamera != null)
                            {
                                // main camera
                                ssCamera.orthographicSize = mainCamera.orthographicSize;
                                ssCamera.depth = depth;
                                depth++;
                                setSpriteStudioCameraActive(false);
                            }
                        }
                        else
                        {
                            // sub camera.
                            bgCamera.setSubCamera(nextCamera);
                            // Only orthographic sub cameras take the main camera's size;
                            // perspective ones keep their own.
                            if (nextCamera.orthographic)
                            {
                                nextCamera.orthographicSize = mainCamera.orthographicSize;
                            }
                        }
                    }
                    // A layer's extra camera goes through the same texture bookkeeping and is then
                    // switched off.
                    nextCamera = nextLayer.extCamera;
                    if (nextCamera != null)
                    {
                        matIndex = nextLayer.materialNo;
                        nextCamera.depth = depth;
                        depth++;
                        if (textures.Contains(nextCamera.targetTexture))
                        {
                            // texture is shared. don't clear
                            nextCamera.clearFlags = CameraClearFlags.Nothing;
                            // A shared texture gets a new pair when it is not the last one
                            // recorded. It also gets one when it is the last one but this layer's
                            // material differs; otherwise the existing pair already covers it.
                            if (nextFrame != nextCamera.targetTexture)
                            {
                                nextFrame = nextCamera.targetTexture;
                                materialNo = matIndex;
                                textures.Add(nextFrame);
                                material.Add(materialNo);
                            }
                            else
                            {
                                if (materialNo != matIndex)
                                {
                                    materialNo = nextLayer.materialNo;
                                    textures.Add(nextFrame);
                                    material.Add(materialNo);
                                }
                            }
                        }
                        else
                        {
                            // A texture not seen before is cleared to transparent and recorded
                            // with this layer's material.
                            nextFrame = nextCamera.targetTexture;
                            Graphics.SetRenderTarget(nextFrame);
                            GL.Clear(true, true, Color.clear);
                            materialNo = matIndex;
                            textures.Add(nextFrame);
                            material.Add(materialNo);
                            nextCamera.clearFlags = CameraClearFlags.SolidColor;
                            nextCamera.backgroundColor = Color.clear;
                        }
                        if(nextCamera.orthographic)
                        {
                            nextCamera.orthographicSize = mainCamera.orthographicSize;
                        }
                        nextLayer.setExtCameraActive(false);
                    }
                }
                // The far clip covers the z spread of the plain layers, plus the old far plane and
                // a 600-unit margin. For example, frontZ -100, backZ 1 and a far plane of 1000
                // give 1701.
                mainCamera.farClipPlane = (backZ - frontZ) + prpcam + 600f;
                resetCameraZPosition();
                Vector3 backedup = mainCamera.transform.position;
                mainCamera.transform.position = backedup;
                // Scroll widths are in world units, so a static scroll step spans one logical
                // screen.
                staticScroller.makeStaticScrollVector(hScrollVal, vScrollVal);
                meshRend.materials.Initialize();
                // One slot is set up per recorded pair, in recording order. Each copies its
                // properties and shader from RenderMaterials at the recorded index and binds the
                // texture as _MainTex.
                meshRend.materials = new Material[textures.Count];
                for (int i = textures.Count, j = 0; j < i; j++)
                {
                    meshRend.materials[j].CopyPropertiesFromMaterial(sysCore.RenderMaterials[material[j]]);
                    meshRend.materials[j].shader = sysCore.RenderMaterials[material[j]].shader;
                    meshRend.materials[j].SetTexture("_MainTex", textures[j]);
                }
                // The view grid is built from the screen size before its origin is given to the
                // controllers' shared base parameters.
                roomSetter.makeViewLocation(hScrollVal, vScrollVal);
                BGAbstractScrollController.setBaseParameters(roomSetter.V0_X, roomSetter.V0_Y,UnitPx);
                plObj = sys.getPlayer();
                // Any index below 0 or past the end of WarpAnchors becomes 0.
                DefaultAnchor = (DefaultAnchor < 0) ? 0 :
                        (DefaultAnchor >= WarpAnchors.Count) ? 0 : DefaultAnchor;
                sys.resetFieldFlag();
                sys.resetViewFlag();
                Vector3 startPoint = new Vector3();
                // With no player yet, one is created at the start point; otherwise the existing
                // player is moved there.
                if (plObj == null)
                {
                    /* プレイヤー初期化を行う */
                    if (sysCore.AnchorNo < -1)
                    {
                        // A core anchor number below -1 asks for the stored jump position, falling
                        // back to the default anchor. Any other number uses the default anchor
                        // directly.
                        if (!sysCore.getJumpPosition(out startPoint))
                        {
                            startPoint = getAnchorPosition(DefaultAnchor);
                        }
                    }
                    else
                    {
                        startPoint = getAnchorPosition(DefaultAnchor);
                    }
                    
                    sys.createPlayer(startPoint);
                    currentView = roomSetter.getCurrentView(startPoint.x, startPoint.y);
                    plObj = sys.getPlayer();
                    plObj.initPlayer();
                    // If the start point lies in no view, only the view lookup and the later
                    // camera target fall back to the default anchor. The player stays where it was
                    // created.
                    if (currentView == null)
                    {
                        startPoint = getAnchorPosition(DefaultAnchor);
                        currentView = roomSetter.getCurrentView(startPoint.x, startPoint.y);
                    }

                    /* 装備を再度チェックする ***** */
                    if (sys.getPlayerEqCheck())
                    {
                        plObj.checkEquipItem();
                        plObj.checkEquipSoft();
                    }
                    /************************* */
            
                    // プレイヤー初期化時に服飾装備を再現
                    plObj.changeCostume((byte)sys.getNowClothesNo());
                    plObj.recoverMyornirEffect();
                    // A newly created player always fades the screen in, whatever the caller
                    // passed.
                    fadeInFlg = true;
                }
                else
                {
                    /* プレイヤー初期化を行う */
                    // プレイヤーの状態をステージに応じて再度適正値に
                    plObj.refreshPlayerAnime();

                    // An existing player always tries the stored jump position first.
                    if (!sysCore.getJumpPosition(out startPoint))
                    {
                        startPoint = getAnchorPosition(DefaultAnchor);
                    }
                    // プレイヤーを c_pointに移動
                    sys.movePlayer(startPoint);
                    currentView = roomSetter.getCurrentView(startPoint.x, startPoint.y);
                    // The equipment seal is lifted only when some seal level is set and the
                    // ONGURDIAN flag is clear.
                    if (plObj.getEquipmentSealLevel() > 0 && sys.getSysFlag(L2Base.SYSTEMFLAG.ONGURDIAN) == 0)
                    {
                        plObj.releaseEquipSeal();
                    }
                }
                plObj.transform.SetParent(base.transform);
                sys.getPlayer().getMantraSystem().resetMantra();
                sysCore.resetFairy();

                // マップスキップ番号を強制リセット
                sys.setFlagData(11, 24, (short)0);
                freeMoveView = false;
                dynamicScroller.setTargetVector(currentView, startPoint);
                // Without a camera anchor, the camera starts at the view's fixed position. In a
                // scrolling room with tracing on, it is then moved so the player sits inside the
                // dead zone.
                if (cameraAnchor == null)
                {
                    bgCamera.setTargetPosition(currentView.CameraX, currentView.CameraY);
                    
                    if (currentView.Room.Scrolling && playerTraceMode)
                {
                    Camera bCamera = bgCamera.BaseCamera;
                    Vector3 baseViewPort = bCamera.WorldToViewportPoint(startPoint);

                        Vector3 fixedViewPort = baseViewPort;


                        float baseX = baseViewPort.x;
                        float baseY = baseViewPort.y;

                        // In the ground modes the start point's height is placed at
                        // base_floor_screenY. Flying mode shifts vertically only when the point is
                        // outside the vertical dead zone.
                        switch (ds_mode)
                        {
                            case DynamicScrollMode.FLYING_CAMERA:
                                if (baseY < fd_MinY)
                                {
                                    fixedViewPort.y = 0.5f + (baseY - fd_MinY);
                                }
                                else if (baseY > fd_MaxY)
                                {
                                    fixedViewPort.y = 0.5f + (baseY - fd_MaxY);
                                }
                                break;
                            case DynamicScrollMode.GROUND_CAMERA:
                            case DynamicScrollMode.GROUND_FLOAT_CAMERA:
                                fixedViewPort.y = 0.5f + (baseY - base_floor_screenY);
                                break;
                        }

                        // The same shift as in getDynamicTargetPosition, but added to 0.5 so it
                        // gives the camera centre. A player at viewport x 0.2 with fd_MinX 0.3
                        // gives a centre of 0.4, which puts the player on the dead-zone edge.
                        if (baseX < fd_MinX)
                        {
                            fixedViewPort.x = 0.5f + (baseX - fd_MinX);
                        }
                        else if (baseX > fd_MaxX)
                        {
                            fixedViewPort.x = 0.5f + (baseX - fd_MaxX);
                        }
                        
                        Vector3 fixedWorldPoint = bCamera.ViewportToWorldPoint(fixedViewPort);
                        
                        // The target is kept inside the view's MinX..MaxX and MinY..MaxY before
                        // the camera is aimed.
                        if (fixedWorldPoint.y < currentView.MinY)
                        {
                            fixedWorldPoint.y = currentView.MinY;
                        }
                        else if (fixedWorldPoint.y > currentView.MaxY)
                        {
                            fixedWorldPoint.y = currentView.MaxY;
                        }
                        if (fixedWorldPoint.x < currentView.MinX)
                        {
                            fixedWorldPoint.x = currentView.MinX;
                        }
                        else if (fixedWorldPoint.x > currentView.MaxX)
                        {
                            fixedWorldPoint.x = currentView.MaxX;
                        }
                        bgCamera.setTargetPosition(fixedWorldPoint.x, fixedWorldPoint.y);
                    }
                }
                else
                {
                    Vector3 camAnchor = cameraAnchor.transform.position;
                    bgCamera.setTargetPosition(camAnchor.x, camAnchor.y);
                    // Trace mode is saved and turned off so the camera stays at the anchor until
                    // recoverPlayerTraceAnchorMode restores it.
                    backupTraceMode = playerTraceMode;
                    playerTraceMode = false;
                    dynamicScroller.setNowPosition(camAnchor);
                }

                // 初期Camera位置へのジャンプ
                bgCamera.forceJumpToTargetPosition();
                syscore.setCartenPosition();
                
                // シーン遷移判別フラグの削除
                sys.delSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);
                sys.delSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);
                // 不要な移動チェックフラグの削除
                eventCameraMode = false;
                sys.delSysFlag(L2Base.SYSTEMFLAG.STOPPLAYTIME);
                if (fadeInFlg)
                {
                    syscore.gameScreenFadeIn(10);
                }
                
            }
           
        }
        /* Unity Camera座標をZ位置変更する */
        public void setCameraZPosition(float z)
        {
            // Only z changes; x and y stay as they are.
            Vector3 newCPos = bgCamera.transform.position;
            newCPos.z = z;
            bgCamera.transform.position = newCPos;
        }

        /* CameraZ位置を最も手前に戻す */
        public void resetCameraZPosition()
        {
            Vector3 newCzPos = bgCamera.transform.position;
            // The camera sits 50 units toward negative z from frontZPosition.
            newCzPos.z = frontZPosition - 50.0f;
            bgCamera.transform.position = newCzPos;
        }

        /* アンカー位置の強制センサリングを無効に戻す。 */
        public void recoverPlayerTraceAnchorMode()
        {
            // Only the camera-anchor path saved the mode, so without an anchor nothing is
            // restored.
            if (cameraAnchor != null)
            {
                playerTraceMode = backupTraceMode;
            }
        }


        public void setSpriteStudioCameraActive(bool flg)
        {
            // ssCamera must be set. The enabled state is written only when it changes.
            if (flg != ssCamera.enabled)
            {
                ssCamera.enabled = flg;
            }
           
        }
        public bool isFreeMoveView
        {
            get { return freeMoveView; }
        }

        /* フリームーブ移動フラグ */
        public void setFreeMoveFlag(bool flg)
        {
            freeMoveView = flg;
        }
        public float SpriteStudioLayerZ
        {
            get { return sslayerZ; }
        }

        public CameraColorChangeEffect getSSCameraControll()
        {

            // Returns null when there is no sprite camera, and also when that camera has no
            // CameraColorChangeEffect component.
            if (ssCamera == null)
            {
                return null;
            }
            return ssCamera.gameObject.GetComponent<CameraColorChangeEffect>();
        }

        /// <summary>
        /// Steps the active controller once. A false result means its scroll has finished, and
        /// control then passes on as below.
        /// </summary>
        public void UpdateScrollSystem()
        {
            // Controllerがnullでない場合 
            if (scroller != null && !scroller.doScrollAction())
            {
                // 実行終了後
                if (scroller == staticScroller)
                {
                    // システムフラグを元に戻す
                    sys.delSysFlag(L2Base.SYSTEMFLAG.ONSCROLL);
                }
                // With no current view the finished controller is kept, so it is called again on
                // the next step.
                if (currentView == null)
                {
                    return;
                }
                // scrollerにdynamicScrollerをセットして、終了
                if (currentView.Room.Scrolling)
                {
                    // The dynamic controller resumes from where the finished scroll left the
                    // camera, so the camera does not jump.
                    dynamicScroller.setNowPosition(scroller.getCurrentCameraPosition());
                    scroller = dynamicScroller;
                    // Events of the view just left are reset, and its sprites are hidden only when
                    // the new view belongs to another room. Then the whole room's events start.
                    if (preView != null)
                    {
                        preView.Room.resetEvents();
                        if (!preView.Room.Equals(currentView.Room))
                        {
                            preView.Room.hideSpriteStudio();
                        }
                    }
                    preView = null;
                    currentView.Room.startEvents();
                }
                else
                {
                    // In a fixed room no controller runs, and only the new view's events start
                    // rather than the whole room's.
                    scroller = null;
                    if (preView != null)
                    {
                        preView.resetAndStopEvents();
                        if (!preView.Room.Equals(currentView.Room))
                        {
                            preView.Room.hideSpriteStudio();
                        }
                    }
                    preView = null;
                    currentView.startEvents();
                }
            }
        }

        /// <summary>
        /// アンカーidから位置座標を取得する
        /// </summary>
        public Vector3 getAnchorPosition(int anchorID)
        {
            // Out-of-range ids return the origin instead of throwing.
            if (anchorID < 0 || WarpAnchors.Count <= anchorID)
            {
                return Vector3.zero;
            }
            return WarpAnchors[anchorID].gameObject.transform.position;
        }

        /* アンカー名から位置座標を取得する */
        public Vector3 getAnchorPosition(string anchorName)
        {
            {
                PlayerAnchor2 anc;
                // Returns the first anchor whose GameObject name matches exactly; no match returns
                // the origin.
                int myMax = WarpAnchors.Count;
                for (int i = 0; i < myMax; ++i)
                {
                    anc = WarpAnchors[i];
                    if (anc.gameObject.name.Equals(anchorName))
                    {
                        if (roomSetter.VFlip)
                        {
                            Vector3 res;
                            if (anchorName == "PlayerStart f07Holy")
                            {

                                // With the field flipped vertically, this one named anchor is
                                // lowered by 28 units.
                                res = anc.gameObject.transform.position;
                                res.y -= 28f;
                                return res;
                            }
                        }
                        return anc.gameObject.transform.position;
                    }
                }
            }
            return Vector3.zero;
        }

        public void setPlayerPosition(Vector3 plLoc, bool forceReset = false)
        {
            /* プレイヤーライフ座標変更 / ダッシュ再開処理　**/

            NewPlayer plObj = sys.getPlayer();
            // This local player lookup shadows the plObj field within this method.
            GameObject plGObj = plObj.gameObject;
            /* プレイヤーの倒れを防ぐ**/
            Vector3 tempScale;
            tempScale.x = 1f;
            tempScale.y = 1f;
            tempScale.z = 1f;
            // Scale and rotation are reset to identity before the player starts the new scene.
            plGObj.transform.localScale = tempScale;
            plGObj.transform.localRotation = Quaternion.identity;
            plObj.startNewScene();
            //	BGScrollControllerのリセット処理
            ViewProperty pView = currentView;
            // A position outside every view keeps the previous view.
            currentView = roomSetter.getCurrentView(plLoc.x, plLoc.y);
            if (currentView == null)
            {
                currentView = pView;
            }
            // Ground mode restarts with the base line base_floor_position above the view bottom
            // and the floor height at 0.
            ds_mode = DynamicScrollMode.GROUND_CAMERA;
            ds_baseY = currentView.ViewBottom + base_floor_position;
            current_floor_position = 0;
            // Room setup runs again only when the view changed or the caller forces it.
            if (forceReset || (pView != currentView))
            {
                roomSetter.firstEventInitialize(currentView);
            }
            syscore.setCartenPosition();
            // A scrolling room resumes dynamic scrolling at once. A fixed room gets no controller,
            // so any static scroll in progress is dropped.
            if (currentView.Room.Scrolling)
            {
                scroller = dynamicScroller;
            }
            else
            {
                scroller = null;
            }
            plObj.finishLifeRecoverAction();
        }
        /* カメラポジションのリセット処理 */
        public void forceResetCameraPosition()
        {
            // Jumps the camera straight to the current view's fixed position, without scrolling.
            Vector3 cmrPos = bgCamera.transform.position;
            cmrPos.x = currentView.CameraX;
            cmrPos.y = currentView.CameraY;
            bgCamera.setTargetPosition(cmrPos.x, cmrPos.y);
            bgCamera.forceJumpToTargetPosition();
        }

        /* 現在のViewに合わせてスクロールモードを切り替える */
        public void updateScrollingMode()
        {
            // Swaps the controller to match the current view. Leaving dynamic mode starts a
            // 30-frame static scroll into the view with no previous view; entering it resumes from
            // the player's position, replacing any static scroll in progress.
            if (scroller == dynamicScroller)
            {
                if (currentView.Room.Scrolling)
                {
                    return;
                }
                scroller = staticScroller;
                staticScroller.setScroll(null, currentView, 30, Vector3.zero);
            }
            else if (currentView.Room.Scrolling)
            {
                scroller = dynamicScroller;
                dynamicScroller.setNowPosition(plObj.transform.position);
            }
        }

        /* 縦位置サンクが逆でもエラーを出さないように、スクリプト上フリップ */
        public void flipFieldVirtical()
        {
            // The main layer's y scale becomes -1 when VFlip is false and 1 when it is true; x and
            // z are untouched.
            Vector3 mainScale = mainLayer.transform.localScale;
            if (!roomSetter.VFlip)
            {
                mainScale.y = -1f;
            }
            else
            {
                mainScale.y = 1f;
            }
            mainLayer.transform.localScale = mainScale;
        }
        /* 各メーターの１px単位の座標をGetする */
        public float getPixelFloat()
        {
            return onePixelFloat;
        }

        /* 2Dカメラ視界外判定 */
        public bool checkRectOutFromCamera(Rect targetRect)
        {
            // True when the rectangle lies wholly beyond the half-screen on any side. Touching or
            // overlapping the screen counts as inside.
            Vector3 camPos = bgCamera.gameObject.transform.position;
            if (targetRect.xMax < camPos.x - halfW || targetRect.xMin > camPos.x + halfW
                || targetRect.yMax < camPos.y - halfH || targetRect.yMin > camPos.y + halfH)
            {
                // どこかの軸が範囲外
                return true;
            }
            return false;
        }

        /* プレイヤーロックの制御 */
        public void setPlayerTraceMode(bool mflg)
        {
            playerTraceMode = mflg;
        }
        /* プレイヤーロック状態の取得 */
        public bool PlayerTraceActive
        {
            get { return playerTraceMode; }
        }

        /* イベントカメラ状態への切り替え */
        public void setEventCameraMode(bool evmode)
        {
            // Repeated calls with the same mode do nothing, so the saved view and trace mode are
            // not overwritten.
            if (evmode == eventCameraMode)
            {
                // 変化なしなし
                return;
            }
            eventCameraMode = evmode;
            if (eventCameraMode)
            {
                /* 移動イベント発生状態 */
                /* 移動前位置の記録 */
                eventStartView = currentView;
                backupTraceMode = playerTraceMode; // 以前の状態を記録
                setPlayerTraceMode(false);      // 移動を可能に
                roomSetter.activeAllEvents();   // すべての移動スポットを作動状態に
            }
            else
            {
                /* プレイヤー移動終了後の処理*/
                currentView = eventStartView; // 移動前の情景に戻し、移動先への移動可能性を破棄
                setPlayerTraceMode(backupTraceMode);  // 以前の状態に移動制限を設定
                roomSetter.firstEventInitialize(currentView);// 実配置を前移動の先にセット
            }
        }

        /* イベントカメラかどうかのFlag */
        public bool EventCameraModeFlag
        {
            get { return eventCameraMode; }
        }

        /* ViewPort座標を変更して、データを吐く使用 */
        void getDynamicTargetPosition(ref Vector3 nowPos, out Vector3 targetCamera)
        {
            // Computes the viewport-space offset the camera must move so the player returns to the
            // dead zone. An axis already inside the zone gets 0.
            Camera bCamera = bgCamera.BaseCamera;

            targetCamera = new Vector3();
            targetCamera.z = nowPos.z;

            // nowPos is taken in this object's local space and turned into a world position.
            Vector3 worldPos = transform.TransformPoint(nowPos.x, nowPos.y, nowPos.z);


            L2Base.PLAYEREVENT pbe = sys.getPlayerEvent();
            // プレイヤーが飛行状態にないなら
            if ((pbe.actionEvent & 0x20000000) == 0)
            {
                if ((pbe.actionEvent & 0x6000) == 0)
                {
                    // プレイヤーが落下状態でないなら　
                    float checkFloor = worldPos.y - 20f;
                    // The floor line moves only when the point 20 below differs from the stored
                    // floor by more than 0.5. For example, with a stored floor of 100, a
                    // checkFloor of 100.4 keeps 100, while 101 moves it to 101.
                    float ofs = (checkFloor < current_floor_position) ?
                        (current_floor_position - checkFloor) : (checkFloor - current_floor_position);

                    if (ofs > 0.5f)
                    {
                        ds_baseY = checkFloor;
                        current_floor_position = checkFloor;
                    }
                    ds_mode = DynamicScrollMode.GROUND_CAMERA;
                    // In ground mode the tracked height is the floor line, so the player's own y
                    // does not move the camera vertically.
                    worldPos.y = ds_baseY;
                }
                else
                {
                    ds_mode = DynamicScrollMode.FLYING_CAMERA;
                }
            }
            else
            {
                // 飛行状態
                if (freeMoveView)
                {
                    // With the free-move view, flight always uses flying mode.
                    ds_mode = DynamicScrollMode.FLYING_CAMERA;
                }
                else if(worldPos.y < current_floor_position + 20f)
                {
                    // Flying less than 20 above the stored floor uses flying mode; higher up, the
                    // floor line is held.
                    ds_mode = DynamicScrollMode.FLYING_CAMERA;
                }
                else
                {
                    ds_mode = DynamicScrollMode.GROUND_FLOAT_CAMERA;
                    worldPos.y = ds_baseY;
                }
            }

            // The chosen point is mapped into viewport fractions of the base camera.
            Vector3 baseViewPort = bCamera.WorldToViewportPoint(worldPos);
            float baseX = baseViewPort.x;
            float baseY = baseViewPort.y;
            // Viewport位置の変更

            switch (ds_mode)
            {
                case DynamicScrollMode.FLYING_CAMERA:
                    if (baseY < fd_MinY)
                    {
                        targetCamera.y = baseY - fd_MinY;
                    }
                    else if (baseY > fd_MaxY)
                    {
                        targetCamera.y = baseY - fd_MaxY;
                    }
                    break;
                case DynamicScrollMode.GROUND_CAMERA:
                case DynamicScrollMode.GROUND_FLOAT_CAMERA:
                    // The ground modes always set a y offset, which puts the floor line back at
                    // base_floor_screenY.
                    targetCamera.y = baseY - base_floor_screenY;
                    break;
            }

            // The horizontal offset is the distance past the nearer dead-zone edge. For example,
            // viewport x 0.8 with fd_MaxX 0.7 gives 0.1.
            if (baseX < fd_MinX)
            {
                targetCamera.x = baseX - fd_MinX;
            }
            else if (baseX > fd_MaxX)
            {
                targetCamera.x = baseX - fd_MaxX;
            }
            
            /* スクロールスピード飽和による移動 */
            if (scrSpdLimitCount > 0)
            {
                float xrr = targetCamera.x;
                float yrr = targetCamera.y;
                float pow2 = xrr * xrr + yrr * yrr;
                // 0.16 * 0.25 equals 0.04, so an offset longer than 0.04 is scaled to that length
                // in the same direction. For example, (0.03, 0.04), of length 0.05, becomes
                // (0.024, 0.032).
                if (pow2 > 0.04f * 0.04f)
                {
                    float radAngle = Mathf.Atan2(yrr, xrr);
                    targetCamera.x = 0.16f * 0.25f * Mathf.Cos(radAngle);
                    targetCamera.y = 0.16f * 0.25f * Mathf.Sin(radAngle);
                }
                else
                {
                    // Once the offset fits within the cap, the limit ends early.
                    scrSpdLimitCount = 0;
                }
            }

        }

        /// <summary>
        /// Sets how many fixCharacterPosition calls the offset stays capped for.
        /// </summary>
        public void setScrollSpeedLimitMode(int limitCount)
        {
            scrSpdLimitCount = limitCount;
        }

        /// <summary>
        /// Hands the computed offset, together with the current view, to the dynamic controller.
        /// </summary>
        public void setDynamicPlayerScrollPosition( Vector3 nowPos)
        {
            Vector3 worldPos;
            getDynamicTargetPosition(ref nowPos, out worldPos);
            dynamicScroller.setTargetVector(currentView, worldPos);
        }


        /* CharacterがBaseCameraで視認できるか判定するためのメソッド */
        public bool isInCamera(ref Vector3 actPos)
        {
            // The bounds are strict, so a point exactly on the screen edge counts as outside.
            Vector3 bCamera = bgCamera.transform.position;
            if (actPos.y < bCamera.y + VirticalPx * 0.5f && actPos.y > bCamera.y - VirticalPx * 0.5f
                && actPos.x < bCamera.x + HorizontalPx * 0.5f && actPos.x > bCamera.x - HorizontalPx * 0.5f)
            {
                return true;
            }
            return false;
        }

        /* 動的シフトスクロール再設定 */
        public void fixCharacterPosition(ref Vector3 nowloc)
        {
            // With tracing off, the speed limit is cleared as well.
            if (!playerTraceMode)
            {
                scrSpdLimitCount = 0;
                return;
            }
            // 調整前に、低めのもの（プレイヤー）の衝突中心点から足元に補正
            nowloc.y += 20f;


            


            // Because nowloc is passed by reference, the caller's vector keeps the +20 and any
            // clamping done below.
            if (currentView.isInView(nowloc.x, nowloc.y))
            {
                // 入っている場合スクロールの動的fix
                if (currentView.Room.Scrolling)
                {
                    setDynamicPlayerScrollPosition(nowloc);
                }
            }
            else
            {
                // 現在地 -> 次の場所へを設定
                ViewProperty nextView;
                // Outside the current view there are three cases. Outside every view, the position
                // is clamped into the current one; inside the same scrolling room, the view
                // changes silently; otherwise changeView starts a static scroll.
                nextView = roomSetter.getCurrentView(nowloc.x, nowloc.y);
                if (nextView == null)
                {
                    // 範囲外に出た場合
                    currentView.fixToViewPositionV3(ref nowloc);
                    setDynamicPlayerScrollPosition(nowloc);
                }
                else if (nextView.Room.Equals(currentView.Room))
                {
                    // 移動先が同じRoomの場合
                    if (currentView.Room.Scrolling)
                    {
                        currentView = nextView;
                        setDynamicPlayerScrollPosition(nowloc);
                    }
                    else
                    {
                        changeView(nextView);
                    }
                }
                else
                {
                    // 移動先が異なるRoomの場合
                    changeView(nextView);
                }
            }
            // The limit counter drops by one per call, whichever branch ran.
            if (scrSpdLimitCount > 0)
            {
                scrSpdLimitCount--;
            }
        }

        public ViewProperty getCurrentView()
        {
            return currentView;
        }

        ///<summary>
        /// 横シフトスクロール時の対応
        /// BGViewに応じて、２種類のScrollControllerを使い分ける
        /// ViewProperty HORIZONTAL -> StaticScrollController(固定長スクロールモード）
        /// ViewProperty M_SCROLL -> DyanamicScrollController(動的シフトスクロールモード)
        /// VerticalでViewPropertyが異なる場合 -> 強制シフトスクロール適用
        /// </summary>
        private void changeView(ViewProperty nextView)
        {
            // The change takes VerticalChangeFrames when the two views share CameraX, and
            // HorizontalChangeFrames otherwise.
            int timer;
           
            /* Staticモードへの移行処理 */
         
            if (currentView.CameraX == nextView.CameraX)
            {
                /* 縦スクロール時 */
                timer = VerticalChangeFrames;
            }
            else
            {
                timer = HorizontalChangeFrames;
            }
            Vector3 tSpeed = new Vector3();
            
            Vector3 pPos = plObj.gameObject.transform.position;
          
            // The floor line is reset for the new view; on the ground it is the player's y.
            if ((sys.getPlayerEvent().actionEvent & 0x20000000) == 0)
            {
                // プレイヤーが飛行状態にない
                ds_mode = DynamicScrollMode.GROUND_CAMERA;
                current_floor_position = plObj.gameObject.transform.position.y;
                ds_baseY = current_floor_position;
            }
            else
            {
                // プレイヤーが飛行状態にある
                
                RaycastHit rChk;
                // In flight, a ray cast from 10 above the player looks for a floor, and a hit
                // becomes the floor line. Without a hit, float mode uses the view bottom plus the
                // base offset scaled by pixelRatio, and the stored floor is set to a fixed large
                // value.
                Vector3 checkPos = pPos;
                checkPos.y += 10f;
                if (L2Base.L2Math.MyRayCast(ref checkPos, 2, out rChk,
                    260f, true))
                {
                    ds_mode = DynamicScrollMode.GROUND_CAMERA;
                    current_floor_position = rChk.point.y;
                    ds_baseY = current_floor_position;
                }
                else
                {
                    ds_mode = DynamicScrollMode.GROUND_FLOAT_CAMERA;
                    current_floor_position = 2550000f;
                    ds_baseY = currentView.ViewBottom + base_floor_position * pixelRatio;
                }
            }
            /* 次のViewに移動先がないか判定 */
            if (nextView.Room.Scrolling)
            {
                // prevからnextのスクロールモードをDynamic変更
                tSpeed.z = 0f;
                // The target x starts at the next view's CameraX and is pushed out so the player
                // is no more than dynamicXFix from it. For example, CameraX 320, dynamicXFix 120
                // and player x 500 give 320 + (500 - 440) = 380.
                tSpeed.x = nextView.CameraX;
                if (pPos.x < tSpeed.x - dynamicXFix)
                {
                    tSpeed.x += pPos.x - (tSpeed.x - dynamicXFix);
                }
                else if (pPos.x > tSpeed.x + dynamicXFix)
                {
                    tSpeed.x += pPos.x - (tSpeed.x + dynamicXFix);
                }
                else
                {
                    tSpeed.x = nextView.CameraX;
                }
                // Ground mode aims dynamicYFix above the floor; the other modes use the view's
                // fixed CameraY.
                switch (ds_mode)
                {
                    case DynamicScrollMode.GROUND_CAMERA:
                        tSpeed.y = current_floor_position + dynamicYFix;
                        break;
                    case DynamicScrollMode.GROUND_FLOAT_CAMERA:
                    case DynamicScrollMode.FLYING_CAMERA:
                        tSpeed.y = nextView.CameraY;
                        break;
                }
                
                // A scrolling room passes the computed position, while a fixed room passes
                // Vector3.zero.
                staticScroller.setScroll(currentView, nextView, timer, tSpeed);
            }
            else
            {
                // next-> 座標
                staticScroller.setScroll(currentView, nextView, timer, Vector3.zero);
            }
            // ONSCROLL stays set until UpdateScrollSystem sees the static scroll finish.
            scroller = staticScroller;
            
            sys.setSysFlag(L2Base.SYSTEMFLAG.ONSCROLL); // システムフラグを設定

            // ViewPoint情景設置
            sys.resetViewFlag();

            // The previous view is kept for UpdateScrollSystem, which finishes its cleanup once
            // the scroll ends.
            preView = currentView;
            currentView = nextView;
            if (preView.Room.Equals(currentView.Room))
            {
                // 切り替え先が同じフィールドの場合は切り替え前の仕掛けを消す
                preView.stopEvents();
                currentView.resetAndStopEvents();
            }
            else
            {
                // 切り替え先が違うフィールドなら初期化
                preView.Room.stopEvents();
                currentView.Room.initEvents();
            }

        }

        /* スクロール可能幅の縦幅を出力する */
        public float getVericalScrollValue()
        {
            return vScrollVal;
        }

        /* スクロール可能幅の横幅を出力する */
        public float getHorizontalScrollValue()
        {
            return hScrollVal;
        }

        /* BGレイヤーを線形リスト化 */
        void SetLayers()
        {
            // Cleared first so that repeated calls do not duplicate layers.
            bgLayers.Clear();
            float FullRatioX, FullRatioY;
            // Each layer is first scrolled to the camera's current position so it starts aligned.
            FullRatioX = ((Camera)bgCamera.GetComponent<Camera>()).transform.position.x;
            FullRatioY = ((Camera)bgCamera.GetComponent<Camera>()).transform.position.y;
            for (int i = 0, count = transform.childCount; i < count; i++)
            {
                BGScrollLayer BGSL = transform.GetChild(i).GetComponent<BGScrollLayer>();
                if (BGSL != null)
                {
                    BGSL.ScrollLayer(FullRatioX, FullRatioY);
                    bgLayers.Add(BGSL);
                }
            }
        }
        /* Backgroundをスクロールする */
        void ScrollBG(float xAbs, float yAbs)
        {
            // Passes the absolute camera position to every layer, in list order.
            for (int i = 0, count = bgLayers.Count; i < count; i++)
            {
                bgLayers[i].ScrollLayer(xAbs, yAbs);
            }
        }

        public BGScrollDynamicControll getDynamicScrollController()
        {
            return dynamicScroller;
        }

        /* 次のフィールドを管理するオブジェクトを登録する */
        public void setKeyTarget(KeyFairyTargetScript tgt)
        {
            // Unlike setFogBox, this does not check for duplicates. The list exists only after
            // initBGScrollSystem has run.
            keyTargets.Add(tgt);
        }

        public List<KeyFairyTargetScript> KeyFairyTargets
        {
            get { return keyTargets; }
        }

        public void setMyornirTarget(MyornirTargetScript tgt)
        {
            myornirTargets.Add(tgt);
        }

        public List<MyornirTargetScript> MyornirTargets
        {
            get { return myornirTargets; }
        }

        public void setSnapShotTarget(SnapShotTargetScript tgt)
        {
            snapTargets.Add(tgt);
        }
        public SnapShotTargetScript getSnapShotTarget()
        {
            // Builds the logical screen rectangle centred on the camera. Returns the first
            // registered target whose scan area accepts it, after playing that target's scan
            // effect, or null when none does.
            Vector3 bCamera = bgCamera.transform.position;
            Rect camrRect = new Rect();
            camrRect.xMin = bCamera.x - 0.5f * HorizontalPx;
            camrRect.yMin = bCamera.y - 0.5f * VirticalPx;
            camrRect.xMax = camrRect.xMin + HorizontalPx;
            camrRect.yMax = camrRect.yMin + VirticalPx;
            for (int i = 0, myMax = snapTargets.Count; i < myMax; ++i)
            {
                if (snapTargets[i].isInScanArea(ref camrRect))
                {
                    snapTargets[i].scanEfx();
                    return snapTargets[i];
                }
            }
            return null;
        }


        public void setFogBox(FogBoxControllerScript fb)
        {
            // Each fog box is kept only once.
            if (fogBoxes.Contains(fb))
            {
                return;
            }
            fogBoxes.Add(fb);
        }

        public void setFogPlayerMaskActive(bool act)
        {
            // Applies the same mask state to every registered fog box.
            for (int i = 0, myMax = fogBoxes.Count; i < myMax; ++i)
            {
                fogBoxes[i].setPlayerMaskMode(act);
            }
        }

        /*-----------------------------------------------*/
        public float FrontZ
        {
            get { return frontZPosition; }
        }

    }
