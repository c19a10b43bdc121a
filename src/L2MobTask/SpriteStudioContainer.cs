/*
 * Wraps one SpriteStudio character animation for a game object. The constructor builds a holder
 * object under the character, instantiates the animation prefab beneath it, starts its parts and
 * registers two callbacks with the parts root. During playback the user-data callback sends
 * numeric markers to sound playback, particle play or stop, an eight-slot flag table, or a hit
 * handler that packs marker codes into byte flags in a fixed-size hit list; the play-end callback
 * sets the end flag. setAnime and the other playback methods reset that per-animation state before
 * handing control to the parts root, and callers read hits back through NumHits, getHitList and
 * getHitPartsParameterInFrame. Color blend, draw layer, visibility, particle placement and
 * attack-power overrides are kept beside it, and destroySSData tears everything down, after which
 * the root-based methods cannot work.
 */
using System;
using UnityEngine;
using Library_SpriteStudio;

using L2Base;


namespace L2MobTask
{
    public class SpriteStudioContainer
    {

        /// <summary>
        /// Hit flags are one byte built by OR-ing one value from each group: bit 7 offence or
        /// defence, bits 4 to 6 character kind, bit 3 main or sub mark, bits 0 to 2 attribute; for
        /// example enemy, defence, ice, sub gives 0x10|0x80|0x02|0x08 = 0x9A, and masking that with
        /// HIT_TYPE_MASK gives back 0x10.
        /// </summary>
        public const byte   HIT_TYPE_MASK = 0x70;           //intーキャラクター種類による区分マスク
        public const byte   HIT_TYPE_PLAYER = 0x00;         //intーキャラクター種類　自分　攻撃モーション
        public const byte   HIT_TYPE_ENEMY = 0x10;          //intーキャラクター種類　敵　攻撃モーション
        public const byte   HIT_TYPE_GIMIC = 0x20;          //intーキャラクター種類　ギミック
        public const byte   HIT_TYPE_ITEM = 0x40;           //intーキャラクター種類　アイテム

        public const byte   HIT_OD_MASK = 0x80;             //intーat/diff持ち用マスク
        public const byte   HIT_OD_OFFENCE = 0x00;          //intーat持ち
        public const byte   HIT_OD_DIFFENCE = 0x80;         //intーdiff持ち

        public const byte   HIT_MS_MASK = 0x08;             //intーヒットマーク判定用マスク

        public const byte   HIT_MS_MAIN = 0x00;             //intーヒットマーク　メイン
        public const byte   HIT_MS_SUB = 0x08;              //intーヒットマーク　サブ

        public const byte   HIT_MAT_MASK = 0x07;            //intーひっと属性用マスク
        public const byte   HIT_MAT_NORMAL = 0x00;          //intーひっと属性　ノーマル
        public const byte   HIT_MAT_FIRE = 0x01;            //intーひっと属性　炎
        public const byte   HIT_MAT_ICE = 0x02;             //intーひっと属性　氷
        public const byte   HIT_MAT_THUNDER = 0x04;         //intーひっと属性　雷


        /// <summary>
        /// One entry of the hit list, filled by setHitData from a user-data marker; go is the
        /// part's object and may be null, in which case getHitPartsParameterInFrame reads position
        /// and scale from parts at the current frame instead, and spbase caches go's SpriteBase so
        /// moveVec can be worked out per frame.
        /// </summary>
        public struct HITDATA_CONTAINER
        {
            public AnimationData parts;
            public GameObject go;
            public Byte hitflag;
            public Vector2 moveVec;
            public SpriteBase spbase;
        };
        /// <summary>
        /// setColor maps ADD, DEC, MIX and MUL to the ADD, SUB, MIX and MUL color operations; NON
        /// and REGACY_MIX have no case there, so with them a color is only stored.
        /// </summary>
        public enum COLOR_BLEND_MODE : int {
            MIX,
            ADD,
            DEC,
            MUL,
            REGACY_MIX,
            NON,
        };
        // setAnimeのloop値 (0で無限ループ、nでn回再生)
        public enum LOOP : int {
            LOOP = 0,
            ONCE = 1,
        };
        public enum AnimeFLG : int {
            DEFAULT = 0,
            RESET_ON_END = 0,
            DELETE_ON_END = 1,
        };
        // getAnimeFlagの値 (フラグマーカー到達前は0)
        public enum ANIME_FLAG : int {
            PLAYING = 0,
        };



        /// <summary>
        /// red, green, blue and alpha mirror blendColor each time startColorBlend,
        /// startNormalColorBlendEnemy or setColor writes it; nothing in this class reads them back,
        /// so changing them alone does not change what is drawn.
        /// </summary>
        public float red;

        public float green;

        public float blue;

        public float alpha;


	    private L2System	l2Sys;
	    private L2SystemCore	sysMain;
        private GameObject parentObject;
        private GameObject myGameObject;
        private GameObject partsRootObject;
        private Script_SpriteStudio_PartsRoot ssRoot;
        private Script_SpriteStudio_PartsNULL[] nullObjs;
        private Script_SpriteStudio_PartsInstance[] partsInstances;
        private Script_SpriteStudio_Triangle2[] tr2Objs;
        private Script_SpriteStudio_Triangle4[] tr4Objs;
        /// <summary>
        /// Overwrite handle obtained from the parts root by startColorBlend; it is null until then
        /// and again after destroyColorBlend, and setColor needs it whenever blendMode is ADD, DEC,
        /// MIX or MUL.
        /// </summary>
        private Script_SpriteStudio_PartsRoot.ColorBlendOverwrite colorBlend;

        private Color blendColor;

        private COLOR_BLEND_MODE blendMode;

        /// <summary>
        /// Set by setAnimeActive; while false, NumHits reports 0 even if hit entries remain from
        /// the last animation.
        /// </summary>
        private bool animeActive;

        /// <summary>
        /// Set by the play-end callback and cleared by setAnime and setCompletionAnime;
        /// changeAnimeSpeed leaves playback alone once this is set.
        /// </summary>
        private bool animeEnd;

        private int currentAnimeIndex;

        private float zOffset;

        /// <summary>
        /// Filled in order by setHitData up to MAX_HITS entries, of which hitDataCount are in use;
        /// entries stay across frames and are only emptied by setAnime.
        /// </summary>
        private HITDATA_CONTAINER[] hitList;

        private int hitDataCount;

        private int hitFrameNo;

	    /// <summary>
	    /// False after stopAnime or while paused; the SE, particle and flag markers are ignored
	    /// then, while hit markers still go through.
	    /// </summary>
	    private bool	nowPlayingFlg;

        private ParticleSystem[] particles;

        private int numOfParticles;

        private int currentLoopSetting;

        /// <summary>
        /// Eight slots written by user-data marker 101 and read by getAnimeFlag; all are zeroed by
        /// resetAnimeFlag on each setAnime, setCompletionAnime and stopAnime.
        /// </summary>
        private int[] animeFlag;

        private float animeSetSpeed;

        /// <summary>
        /// Target animation, start frame and length of the last setCompletionAnime, kept so
        /// changeAnimeSpeed can restart it with the frames that are left.
        /// </summary>
        private int compTargetIndex;

        private int compTargetFrame;

        private int compFrames;

	    /// <summary>
	    /// When true, SE and particle markers fire only when the decoded frame equals the marker's
	    /// key frame.
	    /// </summary>
	    private bool	callbackCancel;

	    private bool	damageOverRideFlg;

	    private int		bodyOverRide;

	    private int		weaponOverRide;

        private GameObject[] particleJoints;

	    /// <summary>
	    /// Chosen once in the constructor: the plain handler, or the attack-shield one that may add
	    /// a second defence entry for the same part.
	    /// </summary>
	    private hitSetDelegate hitSetFunction;

        /// <summary>
        /// Attack id; a negative value means none is held, so the next AttackSerialId read fetches
        /// a new one from l2Sys.
        /// </summary>
        private int hitWeaponId;

	    /// <summary>
	    /// Last render state sent to the parts root, so setRenderActive only forwards changes.
	    /// </summary>
	    private bool	renderActive;

	    private BGScrollCamera bgcam;

        /// <summary>
        /// Capacity of hitList; the constructor and changeUserDataArraySize also pass it to the
        /// parts root as the user-data array size.
        /// </summary>
        protected int	MAX_HITS = 32;

        private delegate void hitSetDelegate(int FrameNoKeyData, uint hitcategory, GameObject objctrl, GameObject partsCtrl, AnimationData AnimationDataParts);

        /// <summary>
        /// Builds the chain of character object, a new holder named after it plus "_PartsBase",
        /// then a copy of AnimeObject under the holder, all at the character's position and on its
        /// layer; maxUserData replaces the default capacity of 32 before the hit list is allocated.
        /// </summary>
        public SpriteStudioContainer(L2Base.L2System sys, L2SystemCore syscore, GameObject CharacterObject, GameObject AnimeObject,  bool attackShieldMode = false, int maxUserData = 32)
        {
	        l2Sys = sys;
	        sysMain = syscore;
            parentObject = CharacterObject;
            colorBlend = null;
            blendMode = COLOR_BLEND_MODE.NON;
            myGameObject = new GameObject(CharacterObject.name + "_PartsBase");
            myGameObject.transform.position = CharacterObject.transform.position;
            partsRootObject = (GameObject)GameObject.Instantiate(AnimeObject, myGameObject.transform.position, Quaternion.identity);
            myGameObject.layer = CharacterObject.layer;
            partsRootObject.layer = CharacterObject.layer;

            // Cleared so initSSData performs the lookup; the root must be found there before
            // initUserDataArray below uses it.
            ssRoot = null;

            initSSData();
	        callbackCancel = false;
            MAX_HITS = maxUserData;
            ssRoot.initUserDataArray(maxUserData);
            animeEnd = false;

	        renderActive = false;

	        bgcam = syscore.ScrollSystem.bgCamera;
            nowPlayingFlg = true;
            currentAnimeIndex = -1;
            hitFrameNo = -1;

            hitList = new HITDATA_CONTAINER[MAX_HITS];
            // Allocated before setAnimeActive(false) below, because that call stops playback and
            // clears these flags.
            animeFlag = new Int32[8];
            hitDataCount = 0;
            currentLoopSetting = 0;
            myGameObject.transform.SetParent(parentObject.transform);
            partsRootObject.transform.SetParent(myGameObject.transform);
            // Leaves the new container stopped and hidden; renderActive is already false, so
            // setRenderActive inside this path forwards nothing to the root.
            setAnimeActive(false);
            this.zOffset = 0.0f;
            numOfParticles = 0;
	        damageOverRideFlg = false;
            particles = null;
            particleJoints = null;
		    
		    // Shield mode adds a defence entry for enemy hit markers 11010 to 11013 on top of the
		    // normal entry.
		    if( attackShieldMode == true )
		    {
			    hitSetFunction = (hitSetDelegate)setHitDataContainerAttackShieldMode;
		    }
		    else
		    {
			    hitSetFunction = (hitSetDelegate)setHitDataContainer;
		    }
        }

        /// <summary>
        /// Looks up the parts root only while ssRoot is null, runs startCommand on the root if it
        /// has not started and on each triangle part, and registers the end and user-data
        /// callbacks; the null-part and part-instance lookup below runs whenever ssRoot was null on
        /// entry, whether or not a root was found.
        /// </summary>
        public void initSSData()
        {
            if (ssRoot == null)
            {
                ssRoot = partsRootObject.GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
                int count;
               
                    if (ssRoot != null)
                    {
                        if (ssRoot.startFinished == false)
                        {
                            ssRoot.startCommand();
                        }
			            tr2Objs = ssRoot.GetComponentsInChildren<Script_SpriteStudio_Triangle2>();
			            tr4Objs = ssRoot.GetComponentsInChildren<Script_SpriteStudio_Triangle4>();
			            count = tr2Objs.Length;
			            for(int i = 0; i < count; ++i)
			            {
				            tr2Objs[i].startCommand();
			            }
			            count = tr4Objs.Length;
			            for(int i = 0; i < count; ++i)
			            {
				            tr4Objs[i].startCommand();
			            }

                        // 再生終了時のコールバック
                        ssRoot.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(SSCallBackAnimeEnd);
                        // ユーザー使用フレームデータのコールバック
                        ssRoot.FunctionUserData = new Library_SpriteStudio.FunctionCallBackUserData(SSCallBackUserData);
                    }
                        nullObjs = partsRootObject.GetComponentsInChildren<Script_SpriteStudio_PartsNULL>();
                        partsInstances = partsRootObject.GetComponentsInChildren<Script_SpriteStudio_PartsInstance>();

                        count = nullObjs.Length;
                        for (int i = 0; i < count; ++i)
                        {
                            nullObjs[i].startCommand();
                        }
                        count = partsInstances.Length;
                        for (int i = 0; i < count; ++i)
                        {
                            partsInstances[i].startCommand();
                        }

                        // Copies the prefab copy's layer to the root and to the child parts found
                        // above.
                        changeDrawLayer(partsRootObject.layer);
                    
               
            }
        }
	    // コールバック処理をしないようにする。
	    public void setCallBackCancel(bool flg)
	    {
		    callbackCancel = flg;
	    }
	    // コールバック処理がアクティブかどうかチェック
	    public bool isCallbackActive()
	    {
		    return !callbackCancel;
	    }
        /// <summary>
        /// Skips the call to the parts root when the state is unchanged; refreshSpriteStudio calls
        /// the root directly, so after it renderActive may differ from what the root was last told.
        /// </summary>
        public void setRenderActive(bool act)
        {
	        if( renderActive == act )
	        {
		        return;
	        }
	        renderActive = act;
            ssRoot.setRenderActive(renderActive);
        }
        public void changeDrawLayer(string layer)
        {
            // LayerMask.NameToLayer returns -1 for a name that is not defined, and that value is
            // passed on as it is.
            int LayerNo = LayerMask.NameToLayer(layer);
            changeDrawLayer(LayerNo);
        }
        /// <summary>
        /// Sets the layer on the prefab copy, the root and each triangle and part instance; the
        /// null parts keep their layer, and each array is skipped while still null.
        /// </summary>
        public void changeDrawLayer(int layer)
        {
            partsRootObject.layer = layer;
            ssRoot.gameObject.layer = layer;
	        if( tr2Objs != null )
	        {
	            foreach (Script_SpriteStudio_Triangle2 tri in tr2Objs)
	            {
		            tri.gameObject.layer = layer;
	            }
	        }
	        if( tr4Objs != null )
	        {
	            foreach (Script_SpriteStudio_Triangle4 tri in tr4Objs)
	            {
		            tri.gameObject.layer = layer;
	            }
	        }
	        if( partsInstances != null )
	        {
	            foreach (Script_SpriteStudio_PartsInstance parts in partsInstances)
	            {
		            parts.gameObject.layer = layer;
	            }
	        }
        }
        /// <summary>
        /// Pairs each particle system with the null part of the same name by index; a system with
        /// no such part gets a null joint, which forceUpdate then skips. The array passed in is
        /// kept, not copied.
        /// </summary>
        public void setParticleSystem(ParticleSystem[] psys)
        {
            numOfParticles = psys.Length;
            particles = psys;
            particleJoints = new GameObject[numOfParticles];
            for (int i = 0; i < numOfParticles; ++i)
            {
                particleJoints[i] = getPartsJointObject(psys[i].name);
            }
        }
        //ターゲット撃破時に、自身が持っているパーツのルートを、ターゲットのルートに向ける。
        //エフェクト自身が描画されないようにしている
        public void setTargetRoot(SpriteStudioContainer targetCont)
        {
	        if( ssRoot != null )
	        {
		        // Collects the triangles again rather than using the cached tr2Objs; a null
		        // targetCont passes a null root to each of them.
		        Script_SpriteStudio_Triangle2[]	tr2Objs = ssRoot.GetComponentsInChildren<Script_SpriteStudio_Triangle2>();
		        int	count = tr2Objs.Length;
                Script_SpriteStudio_PartsRoot targetRoot = null;
                if (targetCont != null)
                {
                    targetRoot = targetCont.getPartsRoot();
                }
                for (int i = 0; i < count; ++i)
                {
                    tr2Objs[i].setTargetRoot(targetRoot);
                }
	        }
        }
        // SpriteStudioのセットアップ、切り替え時の座標合わせに使う
        public void refreshSpriteStudio()
        {
            // ルートパーツの座標取得
            ssRoot.refreshRootObject();
            // Calls the root directly, so renderActive is left unchanged.
            ssRoot.setRenderActive(true);
        }
        public void forceUpdate()
        {
            // Forces an update on the root, then part instances, null parts and both triangle
            // kinds in that order, and only then moves each particle system onto its joint's world
            // position; a joint at (2, 3, 5) places its particles at (2, 3, 4.9).
            ssRoot.forceUpdateCommand();
	        int	count = partsInstances.Length;
	        for(int i = 0; i < count; ++i)
	        {
		        partsInstances[i].forceUpdateCommand();
	        }
	        count = nullObjs.Length;
	        for(int i = 0; i < count; ++i)
	        {
		        nullObjs[i].forceUpdateCommand();
	        }
	        count = tr2Objs.Length;
	        for(int i = 0; i < count; ++i)
	        {
		        tr2Objs[i].forceUpdateCommand();
	        }
	        count = tr4Objs.Length;
	        for(int i = 0; i < count; ++i)
	        {
		        tr4Objs[i].forceUpdateCommand();
	        }
            if (particles != null)
            {
                count = particles.Length;
                for (int i = 0; i < count; ++i)
                {
                    if (particleJoints[i] != null)
                    {
                        Vector3 pos = particleJoints[i].transform.position;
                        // unityのグラフィックスエンジンのソート順を defaultLayer で関係させるため、パーティクルが手前に来るように調整する
                        pos.z -= 0.1f;
                        particles[i].gameObject.transform.position = pos;
                    }
                }
            }
        }
	    // 強制更新の解除
	    public void resetForceUpdateFlag()
	    {
            // Clears the update-cancel mode in the same order as forceUpdate on the root and each
            // cached part; particle systems are not touched.
            ssRoot.resetUpdateCancelMode();
            int count = partsInstances.Length;
            for (int i = 0; i < count; ++i)
            {
                partsInstances[i].resetUpdateCancelMode();
            }
            count = nullObjs.Length;
            for (int i = 0; i < count; ++i)
            {
                nullObjs[i].resetUpdateCancelMode();
            }
            count = tr2Objs.Length;
            for (int i = 0; i < count; ++i)
            {
                tr2Objs[i].resetUpdateCancelMode();
            }
            count = tr4Objs.Length;
            for (int i = 0; i < count; ++i)
            {
                tr4Objs[i].resetUpdateCancelMode();
            }
	    }
        public Script_SpriteStudio_PartsRoot getPartsRoot()
        {
            return ssRoot;
        }
        public void startColorBlend()
        {
            // Takes the overwrite from the root and starts from mode NON and opaque white, so
            // nothing is applied until a mode is chosen and setColor is called.
            colorBlend = ssRoot.DataGetColorBlendOverwrite();
            blendMode = COLOR_BLEND_MODE.NON;
            blendColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            this.red = blendColor.r;
            this.green = blendColor.g;
            this.blue = blendColor.b;
            this.alpha = blendColor.a;
        }
        public void startNormalColorBlendEnemy()
        {
            // Same start as startColorBlend but in ADD mode; adding white at full alpha reaches
            // the parts only once setColor runs.
            startColorBlend();
            blendMode = COLOR_BLEND_MODE.ADD;
            blendColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            this.red = blendColor.r;
            this.green = blendColor.g;
            this.blue = blendColor.b;
            this.alpha = blendColor.a;
        }

        public void destroyColorBlend()
        {
            // Releases only when a handle is held, so a second call does nothing; blendMode is not
            // reset here.
            if (colorBlend != null)
            {
                ssRoot.DataReleaseColorBlendOverwrite();
                colorBlend = null;
            }
        }
        public void setColorBlendMode(COLOR_BLEND_MODE mo)
        {
            // Gets an overwrite on demand for any mode other than NON; switching to NON keeps the
            // handle held until destroyColorBlend.
            if (mo != COLOR_BLEND_MODE.NON && colorBlend == null)
            {
                startColorBlend();
            }
            blendMode = mo;
        }
        public void destroySSData()
        {
            // Stops playback, releases the blend and destroys the holder with its prefab copy,
            // then clears the references, so methods using ssRoot, myGameObject or partsRootObject
            // cannot work afterwards; the part arrays keep their length with null elements, and
            // the particle systems themselves stay with the caller.
            ssRoot.AnimationStop();
            destroyColorBlend();
            GameObject.DestroyObject(partsRootObject);
            GameObject.DestroyObject(myGameObject);
            partsRootObject = null;
            myGameObject = null;
            ssRoot = null;
            for (int i = 0; i < nullObjs.Length; ++i)
            {
                nullObjs[i] = null;
            }
            for (int i = 0; i < partsInstances.Length; ++i)
            {
                partsInstances[i] = null;
            }
            for (int i = 0; i < tr2Objs.Length; ++i)
            {
                tr2Objs[i] = null;
            }
            for (int i = 0; i < tr4Objs.Length; ++i)
            {
                tr4Objs[i] = null;
            }
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; ++i)
                {
                    particleJoints[i] = null;
                }
            }
        }
        public HITDATA_CONTAINER[] getHitList()
        {
            // Returns the live array, not a copy; only the first NumHits entries are current, and
            // changeUserDataArraySize replaces the array.
            return hitList;
        }

        public int NumHits
        {
            get
            {
                // Zero while the animation is inactive, so a caller looping up to NumHits sees no
                // hits from a hidden container.
                if (animeActive)
                {
                    return hitDataCount;
                }
                else
                {
                    return 0;
                }
            }
        }

        // SoundEffecter SEの再生とパラメータの登録処理
        private void singleSEKicker(GameObject ObjectControl, Library_SpriteStudio.KeyFrame.ValueUser.Data Data)
        {
            // The SE index comes from Coordinate.x and the offset is Coordinate.y plus 128, so y =
            // -3 gives 125; a marker without a coordinate only logs.
            if (Data.IsCoordinate == true)
            {
                // 各パラメータの変更は、Map2DSEに引数で渡すか、
                // 再生中のSELocatorから呼び出して変更できる

                int seindex = (int)Data.Coordinate.x;
                int seoffset = ((int)Data.Coordinate.y) + 128;


                float gain;
                float pitch;
                float range;
                float volume;
                float bgmvolume;

                int id;

                // Each rectangle edge is a percentage: xMin 150 gives gain 1.5, yMin gives pitch,
                // xMax range and yMax the BGM volume.
                if (Data.IsRectangle == true)
                {
                    gain    = Data.Rectangle.xMin * 0.01f;
                    pitch   = Data.Rectangle.yMin * 0.01f;
                    range   = Data.Rectangle.xMax * 0.01f;
                    bgmvolume = Data.Rectangle.yMax * 0.01f;

                    // A nonzero range sets volume to 0, and a range above 0 up to 0.01 (xMax of 1)
                    // is then dropped to 0 while volume stays 0.
                    if (range != 0f)
                    {
                        volume = 0f;

                        if (range <= 0.01f && range > 0f)
                        {
                            range = 0f;
                        }
                    }
                    else
                    {
                        volume = 1f;
                    }
                }
                else
                {
                    gain    = 1f;
                    pitch   = 1f;
                    range   = 0f;
                    volume  = 1f;
                    bgmvolume = 1f;
                }

                SoundEffectManager manager = sysMain.seManager;

                // The returned id is handed to releaseGameObjectFromPlayer right after the sound
                // starts.
                id = manager.playSE(ObjectControl, seindex, seoffset, gain, pitch, range, volume, bgmvolume);

                manager.releaseGameObjectFromPlayer(id);
            }
            else
            {
                Debug.Log("SE CallBack Error No Vector Data :" + ObjectControl);
            }
        }
        private void setHitData(byte cat_flg, GameObject partsCtrl, AnimationData AnimationDataParts, bool checkParts)
        {
	        // Looks for the first entry whose go equals partsCtrl, so a null partsCtrl matches the
	        // first entry with a null go; with checkParts true that entry's flag is updated.
	        int	index = 0;

	        bool	newFlg = true;

            for (int i = 0; i < hitDataCount; ++i)
            {
                if (hitList[i].go == partsCtrl)
                {
			        index = i;
			        newFlg = false;
			        break;
		        }
	        }
	        // With checkParts false the search goes on past the first match, so a second entry for
	        // the same part is kept and updated, which the shield handler relies on.
	        if( checkParts == false && newFlg == false )
	        {
		        newFlg = true;
		        for( int i = index + 1 ; i < hitDataCount ; ++i )
		        {
			        if( hitList[i].go == partsCtrl )
			        {
				        index = i;
				        newFlg = false;
				        break;
			        }
		        }
	        }
	        // A new entry is appended, with zero moveVec and a cached SpriteBase, only while
	        // hitDataCount is below MAX_HITS.
	        if (newFlg == true && hitDataCount < MAX_HITS)
	        {
		        index = hitDataCount;
		        hitDataCount++;
		        hitList[index].parts = AnimationDataParts;
		        hitList[index].go = partsCtrl;
                if( hitList[index].go != null)
                {
                    hitList[index].spbase = hitList[index].go.GetComponent<SpriteBase>();
                }
		        hitList[index].hitflag = cat_flg;
                hitList[index].moveVec.x = 0.0f;
                hitList[index].moveVec.y = 0.0f;
	        }
	        else
	        {
                hitList[index].hitflag = cat_flg;
	        }
        }
        private void setHitDataContainerAttackShieldMode(int FrameNoKeyData, uint hitcategory, GameObject objctrl, GameObject partsCtrl, AnimationData AnimationDataParts)
        {
            // Records the normal entry first, then for 11010 to 11013 adds or updates a second
            // entry for the same part with defence and sub set; 11011 gives 0x11 for the first and
            // 0x99 for the second, and other categories stop after the first entry.
            setHitDataContainer(FrameNoKeyData, hitcategory, objctrl, partsCtrl, AnimationDataParts);
            
            Byte shield_flg = 0xff;

            switch (hitcategory)
            {
            case 11010:
                shield_flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_NORMAL | HIT_MS_SUB;
                break;
            case 11011:
                shield_flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_FIRE | HIT_MS_SUB;
                break;
            case 11012:
                shield_flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_ICE | HIT_MS_SUB;
                break;
            case 11013:
                shield_flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_THUNDER | HIT_MS_SUB;
                break;
            default:
                return;
            }
            
            setHitData(shield_flg, partsCtrl, AnimationDataParts, false);
        
        
        }

        private void setHitDataContainer(int FrameNoKeyData, uint hitcategory, GameObject objctrl, GameObject partsCtrl, AnimationData AnimationDataParts)
        {
            // The case labels group 10xxx as player, 11xxx as enemy and 12xxx as gimic, with a
            // last digit of 0 to 3 for normal, fire, ice and thunder; 10022 gives
            // 0x00|0x00|0x02|0x08 = 0x0A. A number with no case leaves flg at 0xff, the same value
            // 99999 builds from all four masks, and it is still recorded.
            Byte flg = 0xff;
            switch (hitcategory)
            {
                case 10010:   //player hit without attr main
                    flg = HIT_TYPE_PLAYER | HIT_OD_OFFENCE | HIT_MAT_NORMAL | HIT_MS_MAIN;
                    break;
                case 10011:  //player hit fire main
                    flg = HIT_TYPE_PLAYER | HIT_OD_OFFENCE | HIT_MAT_FIRE | HIT_MS_MAIN;
                    break;
                case 10012:   //player hit ice main
                    flg = HIT_TYPE_PLAYER | HIT_OD_OFFENCE | HIT_MAT_ICE | HIT_MS_MAIN;
                    break;
                case 10013:   //player hit thunder main
                    flg = HIT_TYPE_PLAYER | HIT_OD_OFFENCE | HIT_MAT_THUNDER | HIT_MS_MAIN;
                    break;
                case 10020:   //player hit without attr sub
                    flg = HIT_TYPE_PLAYER | HIT_OD_OFFENCE | HIT_MAT_NORMAL | HIT_MS_SUB;
                    break;
                case 10021:  //player hit fire sub
                    flg = HIT_TYPE_PLAYER | HIT_OD_OFFENCE | HIT_MAT_FIRE | HIT_MS_SUB;
                    break;
                case 10022:   //player hit ice sub
                    flg = HIT_TYPE_PLAYER | HIT_OD_OFFENCE | HIT_MAT_ICE | HIT_MS_SUB;
                    break;
                case 10023:   //player hit thunder sub
                    flg = HIT_TYPE_PLAYER | HIT_OD_OFFENCE | HIT_MAT_THUNDER | HIT_MS_SUB;
                    break;
                case 10030:   //player diff without attr sub
                    flg = HIT_TYPE_PLAYER | HIT_OD_DIFFENCE | HIT_MAT_NORMAL | HIT_MS_SUB;
                    break;
                case 10031:  //player diff fire sub
                    flg = HIT_TYPE_PLAYER | HIT_OD_DIFFENCE | HIT_MAT_FIRE | HIT_MS_SUB;
                    break;
                case 10032:   //player diff ice sub
                    flg = HIT_TYPE_PLAYER | HIT_OD_DIFFENCE | HIT_MAT_ICE | HIT_MS_SUB;
                    break;
                case 10033:   //player diff thunder sub
                    flg = HIT_TYPE_PLAYER | HIT_OD_DIFFENCE | HIT_MAT_THUNDER | HIT_MS_SUB;
                    break;
                case 10100:   //player diff without attr main
                    flg = HIT_TYPE_PLAYER | HIT_OD_DIFFENCE | HIT_MAT_NORMAL | HIT_MS_MAIN;
                    break;
                case 10101:   //player diff fire main
                    flg = HIT_TYPE_PLAYER | HIT_OD_DIFFENCE | HIT_MAT_FIRE | HIT_MS_MAIN;
                    break;
                case 10102:   //player diff ice main
                    flg = HIT_TYPE_PLAYER | HIT_OD_DIFFENCE | HIT_MAT_ICE | HIT_MS_MAIN;
                    break;
                case 10103:   //player diff thunder main
                    flg = HIT_TYPE_PLAYER | HIT_OD_DIFFENCE | HIT_MAT_THUNDER | HIT_MS_MAIN;
                    break;
                case 11010:  //enemy hit without attr main
                    flg = HIT_TYPE_ENEMY | HIT_OD_OFFENCE | HIT_MAT_NORMAL | HIT_MS_MAIN;
                    break;
                case 11011:   //enemy hit fire main
                    flg = HIT_TYPE_ENEMY | HIT_OD_OFFENCE | HIT_MAT_FIRE | HIT_MS_MAIN;
                    break;
                case 11012:  //enemy hit ice main
                    flg = HIT_TYPE_ENEMY | HIT_OD_OFFENCE | HIT_MAT_ICE | HIT_MS_MAIN;
                    break;
                case 11013:  //enemy hit thunder main
                    flg = HIT_TYPE_ENEMY | HIT_OD_OFFENCE | HIT_MAT_THUNDER | HIT_MS_MAIN;
                    break;
                case 11020:   //enemy hit without attr sub
                    flg = HIT_TYPE_ENEMY | HIT_OD_OFFENCE | HIT_MAT_NORMAL | HIT_MS_SUB;
                    break;
                case 11021:  //enemy hit fire sub
                    flg = HIT_TYPE_ENEMY | HIT_OD_OFFENCE | HIT_MAT_FIRE | HIT_MS_SUB;
                    break;
                case 11022:  //enemy hit ice sub
                    flg = HIT_TYPE_ENEMY | HIT_OD_OFFENCE | HIT_MAT_ICE | HIT_MS_SUB;
                    break;

                case 11023:  //enemy hit thunder sub
                    flg = HIT_TYPE_ENEMY | HIT_OD_OFFENCE | HIT_MAT_THUNDER | HIT_MS_SUB;
                    break;

                case 11030:   //enemy diff without attr sub
                    flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_NORMAL | HIT_MS_SUB;
                    break;
                case 11031:  //enemy diff fire sub
                    flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_FIRE | HIT_MS_SUB;
                    break;
                case 11032:  //enemy diff ice sub
                    flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_ICE | HIT_MS_SUB;
                    break;
                case 11033:  //enemy diff thunder sub
                    flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_THUNDER | HIT_MS_SUB;
                    break;
                case 11100:   //enemy diff without attr main
                    flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_NORMAL | HIT_MS_MAIN;
                    break;
                case 11101:   //enemy diff fire main
                    flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_FIRE | HIT_MS_MAIN;
                    break;
                case 11102:   //enemy diff ice main
                    flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_ICE | HIT_MS_MAIN;
                    break;
                case 11103:   //enemy diff thunder main
                    flg = HIT_TYPE_ENEMY | HIT_OD_DIFFENCE | HIT_MAT_THUNDER | HIT_MS_MAIN;
                    break;

                case 12010:  //gimik hit not attr main
                    flg = HIT_TYPE_GIMIC | HIT_OD_OFFENCE | HIT_MAT_NORMAL | HIT_MS_MAIN;
                    break;
                case 12011:   //gimik hit fire main
                    flg = HIT_TYPE_GIMIC | HIT_OD_OFFENCE | HIT_MAT_FIRE | HIT_MS_MAIN;
                    break;
                case 12012:   //gimik hit ice main
                    flg = HIT_TYPE_GIMIC | HIT_OD_OFFENCE | HIT_MAT_ICE | HIT_MS_MAIN;
                    break;
                case 12013:   //gimik hit thunder main
                    flg = HIT_TYPE_GIMIC | HIT_OD_OFFENCE | HIT_MAT_THUNDER | HIT_MS_MAIN;
                    break;

                case 99999:
                    flg = HIT_TYPE_MASK | HIT_OD_MASK | HIT_MAT_MASK | HIT_MS_MASK;
                    break;
            }
            
            setHitData(flg, partsCtrl, AnimationDataParts, true);
        }
        public void changeUserDataArraySize(int size)
        {
            // Replaces hitList with a fresh array of the new size and resizes the parts root's
            // user-data array; hitDataCount is left as it is.
            MAX_HITS = size;
            hitList = new HITDATA_CONTAINER[MAX_HITS];
            getPartsRoot().initUserDataArray(size);
        }

        public int nowHitFrame
        {
            // -1 after construction and each setAnime; nothing else in this class writes it.
            get { return hitFrameNo; }
        }
        public void setZOffset(float zo)
        {
            // Places the holder at the parent's world position shifted on z, which also resets x
            // and y to the parent's: parent at (4, 2, 10) with zo = -0.5 puts it at (4, 2, 9.5).
            Vector3 pos = parentObject.transform.position;
            zOffset = zo;
            pos.z += zOffset;
            myGameObject.transform.position = pos;
        }
        public float ZOffset
        {
            get{ return zOffset;}
        }

        public GameObject getPartsJointObject(string jointName)
        {
            // Linear search of the null parts by exact name, first match wins; null before
            // initSSData has found them or when nothing matches.
            Script_SpriteStudio_PartsNULL obj = null;
            if (nullObjs == null)
            {
                return null;
            }
            int count = nullObjs.Length;
            for (int n = 0; n < count; ++n)
            {
                obj = nullObjs[n];
                if (obj.gameObject.name.Equals(jointName))
                {
                    return obj.gameObject;
                }
            }
            return null;
        }
        public void jointToOtherParts(GameObject myJoint, GameObject targetJoint)
        {
            // Moves the holder so myJoint's x and y land on targetJoint's while the holder keeps
            // its z; holder at (0, 0, 1), myJoint at (2, 1, 1) and target at (5, 5, 0) give (3, 4,
            // 1). It assumes myJoint moves with the holder.
            Vector3 posMy = myGameObject.transform.position;
            Vector3 posTa = targetJoint.transform.position;
            Vector3 prevMyVec = myJoint.transform.position;
            Vector3 nextMyVec = posMy + (posTa - prevMyVec);
            nextMyVec.z = posMy.z;
            myGameObject.transform.position = nextMyVec;
        }
        public void setLocalPosition(float x , float y)
        {
            // Keeps the local z, so an offset set by setZOffset stays.
            Vector3	pos =	new Vector3(x, y, myGameObject.transform.localPosition.z);
            myGameObject.transform.localPosition = pos;
        }
        public Vector3 getPartsPos(int id)
        {
	        try
	        {
		        // Reads node id's animation position at the root's current frame and adds the
		        // prefab copy's local position; any exception, such as an id out of range, gives
		        // (-10000, -10000, -10000).
		        return ssRoot.SpriteStudioDataReferenced.ListNodeAnimationData[id].AnimationDataPosition[ssRoot.FrameNoNow] + partsRootObject.transform.localPosition;
	        }
	        catch(Exception e)
	        {
		        return new Vector3(-1.0e4f, -1.0e4f, -1.0e4f);
	        }
        }
        public GameObject getParts(string name)
        {
	        // Searches the triangle parts again on each call and returns the first with an exactly
	        // equal name, or null when there is no root.
	        if( ssRoot == null )
	        {
		        return null;
	        }
            Script_SpriteStudio_Triangle2 pa;
            Script_SpriteStudio_Triangle2[] parts = ssRoot.GetComponentsInChildren<Script_SpriteStudio_Triangle2>();
            {
                int count = parts.Length;
                for(int i = 0;i < count;++i)
                {
                    pa = parts[i];
                    if (pa.name.Equals(name))
                    {
                        return pa.gameObject;
                    }
                }
            }
            return null;
        }
        public void setAnimeActive(bool actFlag)
        {
            animeActive = actFlag;
            // True only unhides and does not restart playback; false stops and hides, but only
            // once a root exists.
            if( animeActive == true )
            {
		        setForceHide(false);
            }
            else if (ssRoot != null)
            {
                stopAnime();
		        setForceHide(true);
            }
        }

        public int getCurrentFrameNo()
        {
            // Frame relative to the current animation's start: with FrameNoNow 130 and FrameStart
            // 100 this gives 30.
            return ssRoot.FrameNoNow - ssRoot.ListInformationPlay[ssRoot.AnimationNo].FrameStart;
        }
        public void setForceHide(bool hideflg)
        {
            // Turns the holder on or off and passes the hide, activate and render state to the
            // root when one exists.
            myGameObject.SetActive(!hideflg);
            if (ssRoot != null)
            {
                ssRoot.setHideForce(hideflg);
                ssRoot.setActivate(!hideflg);
		        setRenderActive(!hideflg);
            }
        }
        public bool getForceHide()
        {
            // Reports hidden when there is no root.
            if (ssRoot != null)
            {
                return ssRoot.FlagHideForce;
            }
            return true;
        }
        public int getAnimeIndexNo(string label)
        {
            return ssRoot.AnimationGetIndexNo(label);
        }
        public int getFrameCountInAnimation(int animeNo)
        {
            // Difference of end and start frames, so an animation on frames 100 to 159 gives 59.
            return ssRoot.ListInformationPlay[animeNo].FrameEnd - ssRoot.ListInformationPlay[animeNo].FrameStart;
        }
	    public  bool    SSCallBackAnimeEnd(GameObject ObjectControl)
	    {
		    // Called by the parts root at the end of playback; sets the flag read through
		    // AnimeEndFlag.
		    animeEnd = true;
		    return true;
	    }
        public void setColor(float a, float r, float g, float b)
        {
            // Alpha comes first in the arguments; the color is stored, then applied to every part
            // through the overwrite with the operation for blendMode, which needs colorBlend to
            // exist, as setColorBlendMode ensures.
            blendColor.r = this.red = r;
            blendColor.g = this.green = g;
            blendColor.b = this.blue = b;
            blendColor.a = this.alpha = a;
            switch (blendMode)
            {
                case COLOR_BLEND_MODE.ADD:
                    colorBlend.SetOverall(KindColorOperation.ADD, ref blendColor);
                    break;
                case COLOR_BLEND_MODE.DEC:
                    colorBlend.SetOverall(KindColorOperation.SUB, ref blendColor);
                    break;
                case COLOR_BLEND_MODE.MIX:
                    colorBlend.SetOverall(KindColorOperation.MIX, ref blendColor);
                    break;
                case COLOR_BLEND_MODE.MUL:
                    colorBlend.SetOverall(KindColorOperation.MUL, ref blendColor);
                    break;
                case COLOR_BLEND_MODE.NON:
                    break;
            }
        }
        public int getAnimeFlag(int id)
        {
            // id must be 0 to 7; the value stays 0 until a 101 marker writes that slot in the
            // current animation.
            return animeFlag[id];
        }
        public void getColorRef(out Color clr)
        {
            // Color is a struct, so the caller gets a copy.
            clr = blendColor;
        }
        public void getHitPartsParameterInFrame(int hit_index, out Vector3 pos, out Vector2 scale)
        {
            // A part with an object gives its world position and local scale, and moveVec becomes
            // the SpriteBase's position minus its previous one; otherwise position and scale come
            // from animation data at the current frame, with zero scale when the part has no
            // scaling data.
            if( hitList[hit_index].go != null )
            {
                pos = hitList[hit_index].go.transform.position;
                scale = hitList[hit_index].go.transform.localScale;
                if (hitList[hit_index].spbase != null)
                {
                    Vector2 prev = hitList[hit_index].spbase.getPrePartsPos();
                    hitList[hit_index].moveVec.x = hitList[hit_index].spbase.transform.position.x - prev.x;
                    hitList[hit_index].moveVec.y = hitList[hit_index].spbase.transform.position.y - prev.y;
                }
            }
            else
            {
                pos = hitList[hit_index].parts.AnimationDataPosition[ssRoot.FrameNoNow];
                if (hitList[hit_index].parts.AnimationDataScaling.Length > 0)
                {
                    scale = hitList[hit_index].parts.AnimationDataScaling[ssRoot.FrameNoNow];
                }
                else
                {
                    scale.x = 0.0f;
                    scale.y = 0.0f;
                }
            }
		    {
			    // Uses the magnitude of the parent's scale so a mirrored character still gets
			    // positive sizes: parent scale (-2, 1.5) and part scale (0.5, 1) give (1, 1.5).
			    float	sx = parentObject.transform.localScale.x;
			    float	sy = parentObject.transform.localScale.y;
			    if( sx < 0.0f )
			    {
				    sx *= -1;
			    }
			    if( sy < 0.0f )
			    {
				    sy *= -1;
			    }
			    scale.x *= sx;
			    scale.y *= sy;
		    }
        }
        public bool enabled
        {
            get { return animeActive; }
        }
	    public int	bodyAttackPower
	    {
		    get
		    {
			    // -1 means no override is set.
			    if( damageOverRideFlg == true )
			    {
				    return bodyOverRide;
			    }
			    return -1;
		    }
	    }
	    public int	weaponAttackPower
	    {
		    get
		    {
			    if( damageOverRideFlg == true )
			    {
				    return weaponOverRide;
			    }
			    return -1;
		    }
	    }
	    public void setOverRidePower(int bodyPow, int weaponPow)
	    {
		    // Both values take effect together until deleteOverRidePower, which keeps the stored
		    // values but stops reporting them.
		    damageOverRideFlg = true;
		    bodyOverRide = bodyPow;
		    weaponOverRide = weaponPow;
	    }
	    public void deleteOverRidePower()
	    {
		    damageOverRideFlg = false;
	    }
	    public bool	isPowerOverRide()
	    {
		    return damageOverRideFlg;
	    }

        // コールバック関数、ユーザーデータマーカーの検出時に呼ばれる
        public void SSCallBackUserData(
        GameObject ObjectControl,
        GameObject PartsObject,
        string PartsName,
        AnimationData AnimationDataParts,
        int AnimationNo,
        int FrameNoDecode,
        int FrameNoKeyData,
        Library_SpriteStudio.KeyFrame.ValueUser.Data Data,
        bool FlagWayBack)
        {
            // Only numeric user data is handled: 0 plays a sound, 1 starts or stops a particle
            // system, 101 writes a flag slot, and any other number goes to the hit handler chosen
            // at construction.
            if (Data.IsNumber)
            {
                uint hcat = Data.Number;
                switch (hcat)
                {
                    case 0:
                        // SE再生
                        if( nowPlayingFlg == false )
                        {
				            break;
                        }
                        // With callbacks cancelled, a marker is acted on only when decoded at its
                        // own key frame.
                        if( callbackCancel == true && FrameNoDecode != FrameNoKeyData )
                        {
				            break;
                        }
                        singleSEKicker(ObjectControl, Data);
                        break;
                    case 1:
                        // パーティクルを再生または停止する
                        if( nowPlayingFlg == false )
                        {
                            break;
                        }
                        if( callbackCancel == true && FrameNoDecode != FrameNoKeyData )
                        {
                            break;
                        }
                        // Coordinate.x picks a system set by setParticleSystem and out-of-range
                        // ids are ignored; a y of 0 stops it and any other y plays it.
                        if( Data.IsCoordinate == true)
                        {
                            int id = (int)Data.Coordinate.x;
                            if( id < 0 || id >= numOfParticles )
                            {
                                break;
                            }
                            if( Data.Coordinate.y == 0.0f )
                            {
                                particles[id].Stop();
                            }
                            else
                            {
                                particles[id].Play();
                            }
                        }
                        break;
			        case 101:
				        // Not affected by callbackCancel; an x outside 0 to 7 is ignored, and y is
				        // truncated to an int, so (2, 3.7) stores 3 in slot 2.
				        if( nowPlayingFlg == true && Data.IsCoordinate == true)
				        {
					        int id = (int)Data.Coordinate.x ;
					        if( id > -1 && id < 8 )
					        {
    					        int	type = (int)Data.Coordinate.y;
						        animeFlag[id] = type;
					        }
				        }
				        break;
                    default:
                        // Hit markers pass through even while playback is stopped or paused.
                        hitSetFunction(FrameNoKeyData, hcat, ObjectControl, PartsObject, AnimationDataParts);
                        break;
                }
            }
        }

        ////////////////////////////////////////////////
        // アニメーション操作

	    private void	resetAnimeFlag()
	    {
		    // Also drops the attack id, so the next AttackSerialId read fetches a new one.
		    for(int n = 0;n < 8;++n)
		    {
			    animeFlag[n] = 0;
		    }
		    hitWeaponId = -1;
	    }
        public void setAnime(int animeIndex, int loop = 0)
        {
            // Plays from frame 0 at normal speed.
            setAnime(animeIndex, loop, 0, 1.0f);
        }
        public void setAnime(int animeIndex, int loop, int startFrame, float speedVal = 1.0f)
        {
    	    // Clears the end flag, hit frame, flags and attack id, marks the hit entries in use as
    	    // 0xff and empties the list, then records index and loop so changeAnimeSpeed can
    	    // replay the animation; the completion fields are zeroed too.
    	    animeEnd = false;
    	    hitFrameNo = -1;
    	    nowPlayingFlg = true;
		    resetAnimeFlag();

            currentLoopSetting = loop;
            for (int n = 0; n < hitDataCount; ++n)
            {
                hitList[n].hitflag = 0xff;	// 何も指定しなくても有効になるように初期値に入れてます…マジックナンバー
            }
            hitDataCount = 0;
            currentAnimeIndex = animeIndex;
    	    compFrames = 0;
	        compTargetIndex = 0;
	        compTargetFrame = 0;
            animeSetSpeed = speedVal;
            ssRoot.AnimationPlay(animeIndex, loop, startFrame, speedVal);
        }
        
        public int getCurrentLoopSetting()
        {
		    return currentLoopSetting;
        }
        public void setCompletionAnime(int animeIndex, int startFrame, int actionFrames, float speedVal = 1.0f)
        {
            // Starts the root's completion playback toward animeIndex; unlike setAnime it leaves
            // the hit list, hitFrameNo and currentAnimeIndex as they were.
            animeEnd = false;

            nowPlayingFlg = true;

		    resetAnimeFlag();

            compFrames = actionFrames;
	        compTargetIndex = animeIndex;
	        compTargetFrame = startFrame;
            animeSetSpeed = speedVal;
    	
            ssRoot.AnimationCompletionPlay(animeIndex, startFrame, actionFrames, speedVal);
        }
        public void changeAnimeSpeed(float newSpd)
        {
	        // Nothing changes when the speed is the same; the speed is stored even after the
	        // animation has ended, but playback is restarted only while it is playing or paused,
	        // and flags and hits are kept because the root is called directly.
	        if( newSpd == animeSetSpeed )
	        {
		        return;
	        }
	        // Pause state is read before the restart and restored after it.
	        bool	pausing = isAnimePause();
	        animeSetSpeed = newSpd;
	        if( AnimeEndFlag == false )
	        {
		        if( pausing == true || ssRoot.AnimationCheckPlay() == true )
		        {
			        if( ssRoot.MotionMixMode == true )
			        {
				        int	beforeFrame = ssRoot.getMotionMixFrame();
				        // During a completion the frames already done are subtracted: compFrames
				        // 10 with 4 done restarts with 6, and a later change subtracts from 6;
				        // once as many as compFrames are done, nothing is restarted.
				        if( beforeFrame < compFrames )
				        {
					        compFrames = compFrames - beforeFrame;
					        ssRoot.AnimationCompletionPlay(compTargetIndex, compTargetFrame, compFrames, animeSetSpeed);
				        }
			        }
			        else
			        {
				        // Restarts the current animation from its current relative frame with the
				        // stored loop setting.
				        ssRoot.AnimationPlay(currentAnimeIndex, currentLoopSetting, getCurrentFrameNo(), animeSetSpeed);
			        }
			        if( pausing == true )
			        {
				        pauseAnime(true);
			        }
		        }
	        }
        }
        public void stopAnime()
        {
            // Markers for SE, particles and flags are ignored until setAnime, setCompletionAnime
            // or pauseAnime(false) sets this again.
            nowPlayingFlg = false;
		    resetAnimeFlag();

            ssRoot.AnimationStop();
        }
        public void pauseAnime(bool flag)
        {
            // Keeps nowPlayingFlg opposite to the pause so markers follow the pause state.
            nowPlayingFlg = !flag;
            ssRoot.AnimationPause(flag);
        }
        public bool isAnimePause()
        {
            return ssRoot.AnimationCheckPause();
        }
        public bool AnimeEndFlag
        {
            get { return animeEnd; }
        }
        // プロパティ
        public Vector3 position
        {
            get {return myGameObject.transform.position;}
        }

        public GameObject MyObject
        {
            get { return myGameObject; }
        }
        public int CurrentAnimeIndex { 
            get { return currentAnimeIndex; }
        }
        public uint AttackSerialId
        {
            get { 
                // Fetches an id from l2Sys only when none is held, so the id stays the same until
                // resetAnimeFlag, getNewAttackId or setAttackId changes it.
                if( hitWeaponId < 0 )
		        {
			        hitWeaponId = (int)l2Sys.getWeaponID();
		        }
                return (uint)hitWeaponId;
            }
        }
	    public uint getNewAttackId()
	    {
		    // Takes a new id on every call, replacing the held one.
		    hitWeaponId = (int)l2Sys.getWeaponID();
		    return (uint)hitWeaponId;
	    }
	    public void setAttackId(int wid)
	    {
		    // A negative value makes the next AttackSerialId read fetch a new id.
		    hitWeaponId = wid;
	    }
    }
}
