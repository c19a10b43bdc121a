/*
 * Base class for characters that walk on the ground, built on MoveCharacterBase. Init creates the
 * particle systems for the character's effect size and then calls the subclass's groundInit, and
 * resetParameter scales HP, attack and speed to the current game level. Each frame,
 * ActionCharacterFarst moves a working copy of the position against view limits, walls, floors,
 * moving floors and roofs, detects crushing, updates the environment and then calls groundFirst.
 * ActionCharacterBack applies this frame's damage, spawns hit effects and calls groundBack. Weight
 * carried by riders uses two buffers that ActionCharacterBack swaps and ActionCharacterFarst
 * reads.
 */
using UnityEngine;
using L2Base;

namespace L2MobTask
{
    /// <summary>
    /// 地面を歩いて生活しているキャラクターの基底クラス。
    /// 地面キャラクターはこのクラスを継承してください。
    ///
    /// ここで定義された初期化や移動動作などは継承した側でオーバーライド等をしない限りそのまま機能します。
    /// </summary>
    public abstract class GroundCharacter : MoveCharacterBase
    {
        /// <summary>
        /// 攻撃HITエフェクトのプレハブ
        /// </summary>
        [Tooltip("攻撃ヒット時のエフェクト")]
        public GameObject HitEffect;
        /// <summary>
        /// 撃破エフェクトのプレハブ
        /// </summary>
        [Tooltip("撃破時のエフェクト")]
        public GameObject CrushEffect;
        /// <summary>
        /// シールド防御エフェクトのプレハブ
        /// </summary>
        [Tooltip("シールド防御時のエフェクト（シールド判定持ちのみ有効")]
        public GameObject GuardEffect;
        /// <summary>
        /// 属性防御エフェクトのプレハブ
        /// </summary>
        [Tooltip("属性防御時のエフェクト（属性防御持ちのみ有効")]
        public GameObject ElementEffect;

        /// <summary>図鑑チップID。-1の場合はチップがでない</summary>
        [Tooltip("図鑑チップID。-1になっている敵はチップを落としません。")]
        public int chipId = -1;

        /// <summary>プレイヤー命中時のヒットストップのフレーム数</summary>
        public int HitStopFrames = 20;

        /// <summary>レベル１時のHP</summary>
        public int BaseHp = 1;

        /// <summary>レベル１時基礎攻撃力</summary>
        public int BaseAttackPower = 1;

        /// <summary>レベル１時基礎移動力</summary>
        public float BaseSpeed = 1.0F;

        /// <summary>最高難易度時の基礎ＨＰ</summary>
        public int HardestHp = -1;

        /// <summary>最高難易度時の基礎攻撃力</summary>
        public int HardestAttackPower = -1;

        /// <summary>最高難易度時の基礎速度</summary>
        public float HardestSpeed = -1.0F;

        /// <summary>最高難易度の値</summary>
        public int HardestLevel = 9;

        /// <summary>坂道の傾斜きつさＹ値</summary>
        protected float maxYFix = 11.0F;

        /// <summary>
        /// One bit per view side, OR-ed into limitFlg by ActionCharacterFarst. At most one
        /// horizontal and one vertical bit can be set in a frame, so being past both the right and
        /// the top limits gives 2 | 1 = 3.
        /// </summary>
        protected const byte V_LIMIT_UP    = 1; //上限制の値
        protected const byte V_LIMIT_RIGHT = 2; //右限制の値
        protected const byte V_LIMIT_DOWN  = 4; //下限制の値
        protected const byte V_LIMIT_LEFT  = 8; //左限制の値

        /// <summary>重量値</summary>
        public int Weight;

        /// <summary>重さのあるオブジェクトを５つまで記録できる</summary>
        protected GroundCharacter[,] weightObjects = new GroundCharacter[2, 5];

        /// <summary>
        /// Number of riders recorded in each of the two weight buffers. The index is
        /// recordWeightTarget when writing and readWeightTarget when reading, and both indices are
        /// always 0 or 1.
        /// </summary>
        protected int[] weightCount = new int[2];

        /// <summary>
        /// Extra weight per buffer from the player standing on this character. onPlayer sets it to
        /// 60, and ActionCharacterFarst clears the slot being recorded at the start of each frame.
        /// </summary>
        protected int[] playerWeight = new int[2];

        /// <summary>最低ゲームレベル</summary>
        public int LowestLevel;

        /// <summary>最大移動時落下速度</summary>
        protected float terminalVelocity = -8.0F;

        protected const float FRONT_CHARACTER_Z = -15.0F;

        /// <summary>反転時にスケールで上下反転する場合TRUE</summary>
        protected bool ObjectVFlip = true;

        /// <summary>頭上の床判定を確認する場合TRUE</summary>
        protected bool roofCheckActive = true;

        /// <summary>
        /// When unstoppable is set, Init clears bit 0x40 of systemStopFlg, and the flag is also
        /// passed to every hit and crush effect spawned by this class.
        /// </summary>
        [Header("---Time Stop---")]
        /// <summary>TRUEの場合、タイムストップが効かない</summary>
        [Tooltip("これにチェックが入っているとタイムストップが効かなくなります。")]
        public bool unstoppable;

        /// <summary>現在ヒットポイント</summary>
        [Space]
        [Header("---Unique Options---")]
        protected int nowHp;
        /// <summary>経過終端を超えた分(x方向)</summary>
        protected float hOver;
        /// <summary>経過終端を超えた分(Y方向)</summary>
        protected float vOver;
        /// <summary>縦方向の重力加速度（定数</summary>
        protected float gravity;
        /// <summary>移動速度（基礎速度から最高速度の間t算出</summary>
        protected float Speed;

        /// <summary>画面端制限ビット</summary>
        protected byte limitFlg;
        /// <summary>プレイヤー参照</summary>
        protected NewPlayer pl;

        /// <summary>前回着地オブジェクトを記録しておく(動く床調整用)</summary>
        protected L2Base.L2TRANSFORM preHitTr;

        /// <summary>ゲームレベル</summary>
        protected int nowGameLevel;

        /// <summary>center情報レベル0:origin 1:border 2:over</summary>
        protected byte centerHeightMode;
        /// <summary>エッジ幅を使用するか否か</summary>
        protected bool edgeWidthMode;
        /// <summary>現在の高さ調整の実値</summary>
        protected float centerHeightValue;
        /// <summary>現在のエッジ幅の実値</summary>
        protected float edgeWidthValue;
        /// <summary>初期状態時の高さモード</summary>
        protected byte baseHeightMode;

        /// <summary>
        /// Buffer index that setWeightObject writes to. ActionCharacterBack flips it with XOR 1 and
        /// clears that slot's count. Between that flip and the next ActionCharacterFarst,
        /// readWeightTarget still points to the other, completed slot, so getWeight calls made in
        /// that window see the last full cycle's riders.
        /// </summary>
        protected byte recordWeightTarget;
        /// <summary>
        /// Buffer index that getWeight reads from. ActionCharacterFarst copies recordWeightTarget
        /// into it at the start of each frame.
        /// </summary>
        protected byte readWeightTarget;

        /// <summary>床判定の二重チェックモード</summary>
        protected bool grDoubleCheck;
        /// <summary>プレス死機構を有効にしている場合TRUE</summary>
        protected bool pressDeath;
        /// <summary>最大ヒットポイント</summary>
        protected int maxHp;
        /// <summary>プレス死の原因となった物体</summary>
        protected MoveObjectTester pressDeathA;
        /// <summary>
        /// Second object involved in a crush. In the side check it holds the left-wall object, and
        /// in the vertical check it holds the roof object. Either one may be null when the touching
        /// object has no MoveObjectTester.
        /// </summary>
        protected MoveObjectTester pressDeathB;
        /// <summary>反転情報</summary>
        protected bool nowFlip;
        /// <summary>リミット判定にかかっていてもタスク削除しない場合TRUE</summary>
        protected bool noLimitOut;

        /// <summary>
        /// 地上キャラクターの初期化処理を行っていください
        /// </summary>
        public abstract void groundInit();

        /// <summary>
        /// キャラクターが目的の行動フェイズに移行する前の行動
        /// 主に移動関連の行動を処理してください。
        /// </summary>
        /// <returns>正常な処理である場合はTRUE</returns>
        public abstract bool groundFirst();

        /// <summary>
        /// キャラクターが目的の行動フェイズに移行した後の行動
        /// 主に移動以外の行動を処理してください。
        /// </summary>
        /// <returns>正常な処理である場合はTRUE</returns>
        public abstract bool groundBack();

        /// <summary>
        /// 初期化(取りまとめ)
        /// </summary>
        public override void Init()
        {
            // The core system supplies the particle prefabs for every effect size, so it is
            // fetched once before the switch below.
            L2SystemCore mySystem = getL2Core();

            //初期化
            switch(characterEfxType)
            {
                // NORMAL creates five systems. Jump, turn and landing particles are parented to
                // this transform. Water and magma particles are created without a parent, because
                // the splash methods later place them by world position at actionPosition or
                // envSurface.
                case MoveCharacterBase.CharacterEffectType.NORMAL:
                {
                    // Each Instantiate takes the ParticleSystem from the new object's root. A
                    // prefab whose root has no ParticleSystem would leave the field null, and the
                    // SetActive call below would then fail.
                    this.jumpParticle = GameObject.Instantiate<GameObject>(mySystem._jumpParticle, this.transform).GetComponent<ParticleSystem>();
                    this.turnParticle = GameObject.Instantiate<GameObject>(mySystem._turnParticle, this.transform).GetComponent<ParticleSystem>();
                    this.landingParticle = GameObject.Instantiate<GameObject>(mySystem._landingParticle, this.transform).GetComponent<ParticleSystem>();
                    this.waterParticle = GameObject.Instantiate<GameObject>(mySystem._waterParticle).GetComponent<ParticleSystem>();
                    this.magmaParticle = GameObject.Instantiate<GameObject>(mySystem._magmaParticle).GetComponent<ParticleSystem>();
        
                    // The parented systems start at the character's origin. landingEffect later
                    // moves the landing particle to the foot offset.
                    this.jumpParticle.transform.localPosition = Vector3.zero;
                    this.turnParticle.transform.localPosition = Vector3.zero;
                    this.landingParticle.transform.localPosition = Vector3.zero;

                    // All systems start inactive. The water and magma splash methods call
                    // SetActive(true) just before Play.
                    this.landingParticle.gameObject.SetActive(false);
                    this.waterParticle.gameObject.SetActive(false);
                    this.magmaParticle.gameObject.SetActive(false);
                    this.jumpParticle.gameObject.SetActive(false);
                    this.turnParticle.gameObject.SetActive(false);

                    // exPtclCnt must equal the length of exParticleList. The list keeps the
                    // systems in a fixed order: landing, water, magma, jump, turn.
                    this.exPtclCnt = 5;
                    this.exParticleList = new ParticleSystem[this.exPtclCnt];
                    this.exParticleList[0] = this.landingParticle;
                    this.exParticleList[1] = this.waterParticle;
                    this.exParticleList[2] = this.magmaParticle;
                    this.exParticleList[3] = this.jumpParticle;
                    this.exParticleList[4] = this.turnParticle;
                }
                break;

                // BIG uses the big jump, landing and water prefabs but the ordinary turn prefab.
                // It creates no magma particle, so magmaParticle is null and the list holds only
                // four entries.
                case MoveCharacterBase.CharacterEffectType.BIG:
                {
                    this.jumpParticle = GameObject.Instantiate<GameObject>(mySystem._jumpParticleBig, this.transform).GetComponent<ParticleSystem>();
                    this.turnParticle = GameObject.Instantiate<GameObject>(mySystem._turnParticle, this.transform).GetComponent<ParticleSystem>();
                    this.landingParticle = GameObject.Instantiate<GameObject>(mySystem._landingParticleBig, this.transform).GetComponent<ParticleSystem>();
                    this.waterParticle = GameObject.Instantiate<GameObject>(mySystem._waterParticleBig).GetComponent<ParticleSystem>();
                    // Because this is null, magmaSurfaceEfx and magmaSplashEfx return before
                    // touching a particle for BIG characters. magmaSplashEfx still plays its sound
                    // first.
                    this.magmaParticle = null;

                    this.jumpParticle.transform.localPosition = Vector3.zero;
                    this.turnParticle.transform.localPosition = Vector3.zero;
                    this.landingParticle.transform.localPosition = Vector3.zero;

                    this.landingParticle.gameObject.SetActive(false);
                    this.waterParticle.gameObject.SetActive(false);
                    this.jumpParticle.gameObject.SetActive(false);
                    this.turnParticle.gameObject.SetActive(false);

                    this.exPtclCnt = 4;
                    this.exParticleList = new ParticleSystem[this.exPtclCnt];
                    this.exParticleList[0] = this.landingParticle;
                    this.exParticleList[1] = this.waterParticle;
                    this.exParticleList[2] = this.jumpParticle;
                    this.exParticleList[3] = this.turnParticle;
                }
                break;

                // MINI creates only landing, water and magma systems. Jump and turn stay null, so
                // they are left out of exParticleList, which has three entries.
                case MoveCharacterBase.CharacterEffectType.MINI:
                {
                    this.jumpParticle = null;
                    this.turnParticle = null;
                    this.landingParticle = GameObject.Instantiate<GameObject>(mySystem._landingParticleMini, this.transform).GetComponent<ParticleSystem>();
                    this.waterParticle = GameObject.Instantiate<GameObject>(mySystem._waterParticleMini).GetComponent<ParticleSystem>();
                    this.magmaParticle = GameObject.Instantiate<GameObject>(mySystem._magmaParticleMini).GetComponent<ParticleSystem>();

                    this.landingParticle.transform.localPosition = Vector3.zero;

                    this.landingParticle.gameObject.SetActive(false);
                    this.waterParticle.gameObject.SetActive(false);
                    this.magmaParticle.gameObject.SetActive(false);

                    this.exPtclCnt = 3;
                    this.exParticleList = new ParticleSystem[this.exPtclCnt];
                    this.exParticleList[0] = this.landingParticle;
                    this.exParticleList[1] = this.waterParticle;
                    this.exParticleList[2] = this.magmaParticle;
                }
                break;

                // Any other effect type creates no particles at all. exParticleList is null and
                // its count is zero.
                default:
                {
                    this.jumpParticle = null;
                    this.turnParticle = null;
                    this.landingParticle = null;
                    this.waterParticle = null;
                    this.magmaParticle = null;
                    this.exPtclCnt = 0;
                    this.exParticleList = null;
                }
                break;
            }

            //タイムストップ機能の有効無効切り替え
            if(unstoppable)
            {
                //タイムストップの対象外にする場合、停止ビットを外す
                systemStopFlg &= 0xFFFFFFBFu;
            }

            // nowFlip is reset here so that groundInit always starts from an unflipped state.
            // groundInit runs last, so subclasses can override anything set above.
            ptclControll = true;
            this.nowFlip = false;

            //個々のキャラクターごとに初期化を行う
            groundInit();
        }

        /// <summary>
        /// center情報を指定値に合わせて変更します。
        /// </summary>
        /// <param name="ch_mode">CHモード値</param>
        public void setCenterHeightMode(byte ch_mode)
        {
            // The mode is stored as given, so any value above 1 behaves like 2. The offset is
            // measured downward from the character origin to the collision origin. With height 32,
            // mode 0 gives 0, mode 1 gives -16 and mode 2 gives -32. The value uses the current
            // height, so this must be called again if height changes.
            this.centerHeightMode = ch_mode;

            switch(ch_mode)
            {
                case 0:
                {
                    this.centerHeightValue = 0.0F;
                    break;
                }

                case 1:
                {
                    this.centerHeightValue = -this.height * 0.5F;
                    break;
                }

                default:
                {
                    this.centerHeightValue = -this.height;
                    break;
                }
            }
        }

        /// <summary>
        /// エッジ幅切り替えを行います。
        /// </summary>
        /// <param name="ew_mode">EW mode.</param>
        /// <remarks>FALSEなら０扱い。</remarks>
        public void setEdgeWidthMode(bool ew_mode)
        {
            // With the mode on, the offset is half the width toward the facing side: width 20
            // gives +10 facing right or -10 facing left. It is computed only from MoveDirection at
            // the time of this call.
            this.edgeWidthMode = ew_mode;

            if(ew_mode)
            {
                switch(this.MoveDirection)
                {
                    default:
                    {
                        this.edgeWidthValue = this.width * 0.5F;
                        break;
                    }

                    case ObjectDirection.LEFT:
                    {
                        this.edgeWidthValue = this.width * -0.5F;
                        break;
                    }
                }
            }
            else
            {
                this.edgeWidthValue = 0.0F;
            }
        }

        /// <summary>
        /// 接触判定にboxcastを使用し、検出を行います。
        /// </summary>
        /// <param name="basePos">基準位置</param>
        /// <param name="length">距離</param>
        /// <param name="direction">方向0:UP 1:RIGHT 2:DOWN 3:LEFT</param>
        /// <param name="moveDist">移動を検出に含める場合はその値を入力してください(基準位置へ作用)</param>
        /// <returns>検出した場合はTRUE</returns>
        protected bool mapCollisionBoxCheck(ref Vector3 basePos, float length, uint direction, out Vector3 hitPos, float moveDist = 0.0F)
        {
            // Casts a box the size of the character from the collision origin (basePos plus the
            // edge and height offsets) to a point length away in one of four directions. It
            // returns the first hit point through hitPos.
            Vector3 pos, distPos, muki, size;
            RaycastHit hitInfo;

            // hitPos is cleared first, so it is all zeros whenever the method returns false,
            // including for an unknown direction.
            hitPos.x = 0.0F;
            hitPos.y = 0.0F;
            hitPos.z = 0.0F;

            // The same edge and height offsets that ActionCharacterFarst applies are used here, so
            // the cast starts at the same origin as the other collision checks.
            pos.x = basePos.x + this.edgeWidthValue;
            pos.y = basePos.y + this.centerHeightValue;
            pos.z = basePos.z;

            distPos.x = pos.x;
            distPos.y = pos.y;
            distPos.z = pos.z;

            //types of directions
            switch(direction)
            {
                // Direction codes: 0 adds length to y, 1 adds it to x, 2 subtracts it from y and 3
                // subtracts it from x. Any other code returns false before any cast is made.
                case 0:
                {
                    distPos.y += length;
                    break;
                }

                case 1:
                {
                    distPos.x += length;
                    break;
                }

                case 2:
                {
                    distPos.y -= length;
                    break;
                }

                case 3:
                {
                    distPos.x -= length;
                    break;
                }

                default:
                {
                    return false;
                }
            }

            // The box size is half the width and half the height, with a depth of 1.
            size.x = this.width * 0.5F;
            size.y = this.height * 0.5F;
            size.z = 1.0F;

            // Only a hit reported by L2Math.MyBoxCast with this fixed mask is copied out. The mask
            // value is passed through unchanged.
            if(L2Math.MyBoxCast(ref pos, ref distPos, ref size, out hitInfo, true, 8192u))
            {
                hitPos.x = hitInfo.point.x;
                hitPos.y = hitInfo.point.y;
                hitPos.z = hitInfo.point.z;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 足元の床判定をチェック
        /// </summary>
        /// <param name="basePos">基準座標</param>
        /// <param name="result">距離補正量の結果</param>
        /// <returns>TRUE:床がある</returns>
        /// <remarks>接触判定の対象物が擬似キャラクタでもあった場合はそのゲームオブジェクトに対して、
        /// 擬似キャラクタはこのオブジェクトを設定する</remarks>
        protected virtual bool checkFloorGR(ref Vector3 basePos, out float result)
        {
            // Same floor check with no movement distance; it delegates to the three-argument
            // overload.
            return checkFloorGR(ref basePos, 0.0F, out result);
        }

        /// <summary>
        /// 足元の床判定のチェックを行います。(distanceを使用し、移動予測判定を行います)
        /// </summary>
        /// <param name="basePos">基準座標位置</param>
        /// <param name="distance">補正距離</param>
        /// <param name="result">補正距離結果</param>
        /// <returns>TRUE:床に当たっている</returns>
        /// <remarks>接触判定の対象物が擬似キャラクタでもあった場合はそのゲームオブジェクトに対して、
        /// 擬似キャラクタはこのオブジェクトを設定する</remarks>
        protected virtual bool checkFloorGR(ref Vector3 basePos, float distance, out float result)
        {
            // checkFloor does the actual floor test. The code below relies on lastRayHit
            // describing the floor it just found whenever it returns true.
            bool val = checkFloor(ref basePos, distance, out result);

            if(val)
            {
                //物体を判定し、もし床に当たっていて重さがある場合は物体で
                //あれば、重さキャラクターのリストの方も記録しておく
                GroundCharacter gc = lastRayHit.transform.gameObject.GetComponent<GroundCharacter>();
                // If the floor is another GroundCharacter, this character registers itself as a
                // rider on it, so that character's getWeight includes this one. A hit on itself is
                // ignored.
                if(gc != null && gc != this)
                {
                    gc.setWeightObject(this);
                }
                else
                {
                    // When the first hit was not a GroundCharacter and grDoubleCheck is on, a
                    // second ray is cast from a point 10 units higher and 8 units further along z,
                    // with a length of 15. This catches a GroundCharacter floor that the first
                    // check reported as plain ground. The hit found here does not change the
                    // returned result.
                    if(this.grDoubleCheck)
                    {
                        Vector3 rayStartPos;
                        RaycastHit rayInfo;
                        rayStartPos = basePos;
                        rayStartPos.z += 8.0F;
                        rayStartPos.y += 10.0F;
                        if(L2Math.MyRayCast(ref rayStartPos, 2, out rayInfo, 15.0F, true))
                        {
                            gc = rayInfo.transform.gameObject.GetComponent<GroundCharacter>();

                            if(gc != null && gc != this)
                            {
                                gc.setWeightObject(this);
                            }
                        }
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// リセット処理
        /// </summary>
        public void groundReset()
        {
            // Puts the character back at startPosition. It moves to the collision origin, snaps to
            // the floor if one is found, then removes the offset again so actionPosition is stored
            // at the character's own origin.
            Vector3 newPos = startPosition;

            if(this.centerHeightMode != 0)
            {
                newPos.y += this.centerHeightValue;
            }

            //地形とのチェック
            if(checkFloor(ref newPos, 0.0F, out float trans_y))
            {
                // trans_y is the vertical correction that puts the collision origin on the floor
                // surface. Without a floor the character starts in FALL.
                newPos.y += trans_y;
                locMode = MoveCharacterBase.LocationMode.GROUND;
            }
            else
            {
                locMode = MoveCharacterBase.LocationMode.FALL;
            }

            // preLocMode is set to match locMode, so nothing reading the previous state sees a
            // change of mode between the reset and the next frame.
            preLocMode = locMode;
            hSpeed = 0.0F;
            vSpeed = 0.0F;
            if(this.centerHeightMode != 0)
            {
                newPos.y -= this.centerHeightValue;
            }
            // Direction, speeds and fz are all reset, so no momentum carries over from before the
            // reset.
            MoveDirection = InitDirection;
            actionPosition = newPos;
            fz = 0;
        }

        /// <summary>
        /// 適切なレベルの数値を取得する
        /// </summary>
        /// <param name="low">最低レベルの値</param>
        /// <param name="high">最高レベルの値</param>
        /// <returns>指定値と現在レベルから算出した値</returns>
        public int getLevelModValue(int low, int high)
        {
            // A negative high value means no hardest value was set (the Hardest fields default to
            // -1), so the level-1 value is used unchanged.
            if(high < 0)
            {
                return low;
            }

            // A level range of zero or less also returns low. This avoids dividing by zero when
            // HardestLevel is not above LowestLevel.
            int levDist = this.HardestLevel - this.LowestLevel;

            if(levDist <= 0)
            {
                return low;
            }
            else
            {
                int modVal = 0;
                int nowLevMod = this.nowGameLevel - this.LowestLevel;
                // Linear interpolation over the level range, rounded to the nearest integer. For
                // example, with Base 10, Hardest 30, LowestLevel 0, HardestLevel 9 and level 3,
                // the result is 10 + 20*3/9 = 16.67, which rounds to 17. Because resetParameter
                // caps the level at 6, the default range tops out at 10 + 20*6/9, which rounds to
                // 23.
                float dist = low + (float)(high - low) * nowLevMod / levDist;

                modVal = (int)Mathf.Round(dist);

                return modVal;
            }
        }

        /// <summary>
        /// ゲームレベルに合わせて敵の体力攻撃力を加減する
        /// </summary>
        /// <param name="low">レベル最低値</param>
        /// <param name="high">レベル最高値</param>
        /// <returns>指定値と現在レベルから算出した値</returns>
        public float getLevelModValue(float low, float high)
        {
            // Float version of the same interpolation, with no rounding. A negative high value, or
            // a level range of zero or less, returns low.
            if(high < 0.0F)
            {
                return low;
            }

            float result = 0;
            int nowLevMod = this.nowGameLevel - this.LowestLevel;
            int levDist = this.HardestLevel - this.LowestLevel;

            if(levDist <= 0)
            {
                return low;
            }

            // For example, BaseSpeed 1.0, HardestSpeed 2.5, levels 0 to 9 and level 3 give 1.0 +
            // 1.5*3/9 = 1.5.
            result = low + (high - low) * nowLevMod / levDist;

            return result;
        }

        /// <summary>
        /// タスク設定直後に値を設定していきます。
        /// ゲームレベルに合わせて敵のパラメータを調整する
        /// </summary>
        /// <returns>TRUE:正常実行できて何よりです</returns>
        protected virtual bool resetParameter()
        {
            // The game level is capped at 6 before any range test. Any HardestLevel above 6
            // therefore only affects the interpolation divisor, never the cap.
            this.nowGameLevel = sys.getGameLevel();

            if(this.nowGameLevel > 6)
            {
                this.nowGameLevel = 6;
            }

            // A character outside its level range removes itself with taskOut and returns false.
            // Callers should not continue setting it up after a false result.
            if(this.nowGameLevel < this.LowestLevel
                || this.nowGameLevel > this.HardestLevel)
            {
                //このキャラクターは難易度的に出ない
                taskOut();
                return false;
            }

            // The drop item reads its values from this character, so it sees the fields as they
            // are before HP and attack are recomputed below.
            if(this.dropitem != null)
            {
                this.dropitem.setItemValues(this);
            }

            MoveDirection = InitDirection;
            // Both weight buffers and both indices are cleared, so no riders or player weight
            // carry over from an earlier use of this character.
            this.weightCount[0] = 0;
            this.weightCount[1] = 0;
            this.readWeightTarget = 0;
            this.recordWeightTarget = 0;
            this.playerWeight[0] = 0;
            this.playerWeight[1] = 0;
            // Current HP and maximum HP start equal. Weapon attack copies body attack.
            this.nowHp = this.maxHp = this.getLevelModValue(this.BaseHp, this.HardestHp);
            this.bodyAttackPower = this.getLevelModValue(this.BaseAttackPower, this.HardestAttackPower);
            this.weaponAttackPower = this.bodyAttackPower;
            this.Speed = this.getLevelModValue(this.BaseSpeed, this.HardestSpeed);
            // Clearing the stored floor means the first grounded frame finds no match in
            // moveFloorFix and applies no carry from a stale floor.
            clearPreHit();
            this.hSpeed = 0.0F;
            this.vSpeed = 0.0F;

            return true;
        }

        /// <summary>
        /// 敵の撃破演出
        /// </summary>
        protected virtual void enemyDownColorChange()
        {
            // Runs once per frame during the defeat sequence. It stops every playing particle in
            // mcParticles, then fades the first sprite container.
            SpriteStudioContainer ssc = SSContainers[0];
            float alpha = ssc.alpha;
            float newR;

            for(int c = 0; c < ptclCnt; c++)
            {
                if(mcParticles[c].isPlaying)
                {
                    mcParticles[c].Stop(true);
                }
            }

            // Each call lowers alpha by 0.034 and red by 0.08, clamped at 0, and sets green and
            // blue to 0. Starting from alpha 1.0, the 30th call takes alpha below 0; the sprite is
            // then cleared and the task removed. An alpha already at 0 removes the task at once.
            if(alpha > 0.0F)
            {
                alpha -= 0.034F;
                if(alpha > 0.0F)
                {
                    if(ssc.red > 0.0F)
                    {
                        newR = ssc.red - 0.08F;
                        if(newR < 0.0F)
                        {
                            newR = 0.0F;
                        }
                    }
                    else
                    {
                        newR = ssc.red;
                    }

                    ssc.setColor(alpha, newR, 0.0F, 0.0F);
                }
                else
                {
                    ssc.setColor(0.0F, 0.0F, 0.0F, 0.0F);
                    taskOut();
                }
            }
            else
            {
                taskOut();
            }
        }

        /// <summary>
        /// 乗っている床が動いている場合の移動量を求める。
        /// </summary>
        /// <param name="pos">新しくなった位置</param>
        /// <param name="modVect">必要方向のベクトル</param>
        /// <remarks>回転はZ軸のみ考慮する</remarks>
        protected void moveFloorFix(ref Vector3 pos, out Vector3 modVect)
        {
            // Works out how far the floor the character stood on last frame has moved or turned
            // since then, so the character can be carried along. It depends on backUpLastHit
            // having recorded that floor last frame.
            Transform tf = this.lastRayHit.transform;

            // Only z rotation is considered, so the carry is always in the x/y plane.
            modVect.z = 0.0F;

            //念の為、降り立っているオブジェクトが変わっていないかを確認
            if(tf == this.preHitTr.tf)
            {
                Vector3 pretr_pos = this.preHitTr.position;
                Vector3 nowtr_pos = tf.position;
                Vector3 pretr_rot = this.preHitTr.rotation;
                Vector3 nowtr_rot = tf.eulerAngles;
                // Translation part of the carry: a floor that moved from x=100 to x=103 gives
                // mod_x = 3.
                float mod_x = nowtr_pos.x - pretr_pos.x;
                float mod_y = nowtr_pos.y - pretr_pos.y;

                // Any change in Euler angles enters this branch, but only the z difference is
                // used. The character's position is rotated about the floor's current position by
                // that angle, and the resulting shift is added to the translation.
                if(nowtr_rot != pretr_rot)
                {
                    Vector3 byRotatePos = pos;
                    //Zのみ回転している場合を考慮
                    float rotateOffset = nowtr_rot.z - pretr_rot.z;
                    //このオフセットで回るようにする
                    byRotatePos = L2Math.rotation2D(nowtr_pos, byRotatePos, rotateOffset);
                    mod_x += byRotatePos.x - pos.x;
                    mod_y += byRotatePos.y - pos.y;
                }

                modVect.x = mod_x;
                modVect.y = mod_y;
            }
            else
            {
                modVect.x = 0.0F;
                modVect.y = 0.0F;
            }
        }

        /// <summary>
        /// スタート地点に戻る
        /// </summary>
        /// <param name="flip">反転値</param>
        public override void resetStartPosition(bool flip)
        {
            // The base reset runs first, and the flip handling here then adjusts scale, offsets
            // and startPosition on top of it.
            base.resetStartPosition(flip);

            this.nowFlip = flip;

            // With ObjectVFlip the sprite is mirrored through its y scale. A flipped mode-0
            // character has its startPosition lowered by its height, so the mirrored body covers
            // the same space.
            if(this.ObjectVFlip)
            {
                Vector3 temp = gameObject.transform.localScale;

                if(flip)
                {
                    temp.y = -1.0F;

                    switch(this.centerHeightMode)
                    {
                        default:
                        {
                            break;
                        }

                        case 0:
                        {
                            this.startPosition.y -= this.height;
                            break;
                        }
                    }
                }
                else
                {
                    temp.y = 1.0F;
                }

                gameObject.transform.localScale = temp;
                // In this branch vSpeed changes sign on every call, whether flip is true or false.
                this.vSpeed = this.vSpeed * -1.0F;
            }
            else
            {
                // Without scale mirroring, a flipped character swaps its height mode instead: 0
                // becomes 2, 2 (or higher) becomes 0, and 1 is left alone. The drop item's local
                // position is mirrored by the height to match.
                if(flip)
                {
                    // The mode is saved only when flipping, so unflipping restores the mode saved
                    // by the most recent flip. If it was never saved, that is the byte default 0.
                    this.baseHeightMode = this.centerHeightMode;
                    //落ちる床の場合、この場合は高さ補正をさかさまにする
                    switch(this.centerHeightMode)
                    {
                        case 1:
                        {
                            break;
                        }

                        case 0:
                        {
                            setCenterHeightMode(2);
                            if(this.dropitem != null)
                            {
                                this.dropitem.flipLocalPosition(this.height);
                            }

                            break;
                        }

                        default:
                        {
                            setCenterHeightMode(0);
                            if(this.dropitem != null)
                            {
                                this.dropitem.flipLocalPosition(this.height);
                            }

                            break;
                        }
                    }
                }
                else
                {
                    // Unflipping restores the saved height mode and puts the drop item back at its
                    // normal local position.
                    setCenterHeightMode(this.baseHeightMode);
                    if(this.dropitem != null)
                    {
                        this.dropitem.resetLocalPosition();
                    }
                }
            }
        }

        /// <summary>
        /// 床の位置情報を記録しておく
        /// </summary>
        protected void backUpLastHit()
        {
            // Records the floor's transform, position and Euler angles. The next grounded frame's
            // moveFloorFix compares against these, so this must run after each successful grounded
            // floor check.
            this.preHitTr.tf = this.lastRayHit.transform;
            this.preHitTr.position = this.preHitTr.tf.position;
            this.preHitTr.rotation = this.preHitTr.tf.eulerAngles;
        }

        /// <summary>
        /// 床情報をクリアする
        /// </summary>
        protected void clearPreHit()
        {
            // Only the transform is cleared. moveFloorFix checks nothing else, so the stale
            // position and rotation are harmless.
            this.preHitTr.tf = null;
        }

        /// <summary>
        /// 着地時の演出
        /// </summary>
        /// <param name="particlePos"></param>
        protected virtual void landingEffect(ref Vector3 particlePos)
        {
            // No landing dust or sound while any event bit is set.
            if(eventActiveFlg != 0)
            {
                //イベント中は演出しない
                return;
            }

            if(this.landingParticle != null)
            {
                // particlePos is the caller's offset vector and is changed here. z is set to -0.1
                // so the dust is placed slightly nearer on z than the character's local origin.
                particlePos.z = -0.1F;
                this.landingParticle.transform.localPosition = particlePos;
                this.landingParticle.Play();
            }

            // The sound depends on effect size. NONE plays nothing.
            switch(this.characterEfxType)
            {
                case MoveCharacterBase.CharacterEffectType.NONE:
                {
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.MINI:
                {
                    this.playSE(161, 0.8F, 1.2F);
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.BIG:
                {
                    this.playSE(159, 0.9F, 1.1F);
                    break;
                }

                default:
                {
                    // For NORMAL and other sizes, characters with Weight below 50 pass 0.85 and
                    // 1.15 to playSE, while heavier ones pass 1.0 for both.
                    if(this.Weight < 50.0F)
                    {
                        this.playSE(161, 0.85F, 1.15F);
                    }
                    else
                    {
                        this.playSE(161, 1.0F, 1.0F);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// キャラクターの更新行動＜行動フェイズ前行動＞
        /// 行動開始直後に一度だけ行われる行動
        /// </summary>
        /// <returns>TRUE:正常に処理された。もしくは行動の事前準備ができた。FALSEは行動不能</returns>
        public override bool ActionCharacterFarst()
        {
            // Runs each frame before groundFirst. It moves the working position by the current
            // speeds, resolves collisions in a fixed order (view limits, walls, crush from the
            // sides, floor, roof, crush from above and below, environment), then writes
            // actionPosition back.
            Vector3 newPos = Vector3.zero;

            // If event bit 2 or bit 4 is set, the whole frame is skipped and no movement or
            // collision runs.
            if((eventActiveFlg & 6) != 0)
            {
                return true;
            }

            // pressDeath is cleared every frame, so only this frame's contacts can trigger a
            // crush.
            pressDeath = false;
            this.preLocMode = locMode;
            this.preEnvMode = envMode;
            this.preActionPosition = actionPosition;
            // The read index catches up to the write index, and this cycle's player weight starts
            // at 0. It becomes 60 again only if onPlayer is called this cycle.
            readWeightTarget = recordWeightTarget;
            playerWeight[recordWeightTarget] = 0;
            //前のヒットストップの情報を調整する
            hitStopAction();
            // traX and traY hold the total displacement this frame. They are passed as the
            // distance to each check and grow with every push-back applied below.
            float traX = 0.0F, traY = 0.0F;
            float wall;
            // mapCheckPos is the collision origin, offset from actionPosition by the edge and
            // height values. opPos holds the same offset relative to the character and is later
            // used to place the landing dust.
            Vector3 mapCheckPos = actionPosition;
            Vector3 opPos = Vector3.zero;

            if(this.edgeWidthMode)
            {
                opPos.x = this.edgeWidthValue;
                mapCheckPos.x += this.edgeWidthValue;
            }

            switch(this.centerHeightMode)
            {
                case 0:
                {
                    break;
                }

                default:
                {
                    mapCheckPos.y += this.centerHeightValue;
                    // The dust offset takes the sign of centerHeightValue, except for a character
                    // flipped without scale mirroring, which uses the opposite sign.
                    if(this.ObjectVFlip)
                    {
                        opPos.y = this.centerHeightValue;
                    }
                    else if(this.nowFlip)
                    {
                        opPos.y = -this.centerHeightValue;
                    }
                    else
                    {
                        opPos.y = this.centerHeightValue;
                    }
                    break;
                }
            }

            // During hit stop, the speeds are not added, so the checks below only resolve the
            // current position.
            if(!hitstopFlg)
            {
                mapCheckPos.x += hSpeed;
                mapCheckPos.y += vSpeed;
                traX = hSpeed;
                traY = vSpeed;
            }
            else
            {
                traX = 0.0F;
                traY = 0.0F;
            }

            // Bits used in this method: 4 for a right wall, 8 for a left wall, 16 for a roof and
            // 32 for a floor. The crush checks test the pairs 4|8 and 16|32.
            collHitFlag = 0;
            this.limitFlg = 0;

            //画面端に行っちゃうなど
            this.hOver = 0.0F;
            this.vOver = 0.0F;
            float traVal;

            //画面外に出ていないか確認する
            if(viewTaskFlag)
            {
                // Horizontal limits use half the width around the collision origin, and vertical
                // limits use the full height above it. With LimitRight 320, x 315 and width 20,
                // the right edge is 325, so the RIGHT bit is set and hOver = -5.
                traVal = this.width / 2.0F;
                if(mapCheckPos.x + traVal > myView.LimitRight)
                {
                    limitFlg |= V_LIMIT_RIGHT;
                    this.hOver = myView.LimitRight - (mapCheckPos.x + traVal);
                }
                else if(mapCheckPos.x - traVal < myView.LimitLeft)
                {
                    limitFlg |= V_LIMIT_LEFT;
                    this.hOver = myView.LimitLeft - (mapCheckPos.x - traVal);
                }

                traVal = this.height;
                if(mapCheckPos.y + traVal > myView.LimitTop)
                {
                    limitFlg |= V_LIMIT_UP;
                    this.vOver = myView.LimitTop - (mapCheckPos.y + traVal);
                }
                else if(mapCheckPos.y < myView.LimitBottom)
                {
                    limitFlg |= V_LIMIT_DOWN;
                    this.vOver = myView.LimitBottom - mapCheckPos.y;
                }
            }
            else if(currentView != null)
            {
                traVal = this.width / 2.0F;
                if(mapCheckPos.x + traVal > currentView.LimitRight)
                {
                    limitFlg |= V_LIMIT_RIGHT;
                    this.hOver = currentView.LimitRight - (mapCheckPos.x + traVal);
                }
                else if(mapCheckPos.x - traVal < currentView.LimitLeft)
                {
                    limitFlg |= V_LIMIT_LEFT;
                    this.hOver = currentView.LimitLeft - (mapCheckPos.x - traVal);
                }

                traVal = this.height;
                if(mapCheckPos.y + traVal > currentView.LimitTop)
                {
                    limitFlg |= V_LIMIT_UP;
                    this.vOver = currentView.LimitTop - (mapCheckPos.y + traVal);
                }
                else if(mapCheckPos.y < currentView.LimitBottom)
                {
                    limitFlg |= V_LIMIT_DOWN;
                    this.vOver = currentView.LimitBottom - mapCheckPos.y;
                }
            }

            // objA and objB keep the objects touched on opposite sides. The crush checks use them
            // to compare how fast those objects move toward each other.
            MoveObjectTester pressDeathObjA = null, pressDeathObjB = null;
            GameObject objA = null, objB = null;

            //横当たり判定
            switch(preLocMode)
            {
                // Grounded and other unlisted modes check both walls, passing true as the last
                // argument. A right wall only counts when it pushes left (wall < 0), and a left
                // wall only when it pushes right (wall > 0). Each push moves both the check
                // position and traX.
                default:
                {
                    if(checkRightWall(ref mapCheckPos, traX, out wall, true) && wall < 0.0F)
                    {
                        //右が当たってる
                        collHitFlag |= 4;
                        mapCheckPos.x += wall;
                        traX += wall;
                        objA = this.lastRayHit.transform.gameObject;
                    }

                    if(checkLeftWall(ref mapCheckPos, traX, out wall, true) && wall > 0.0F)
                    {
                        //左が当たってる
                        collHitFlag |= 8;
                        mapCheckPos.x += wall;
                        traX += wall;
                        objB = this.lastRayHit.transform.gameObject;
                    }

                    break;
                }

                // Ladder, step, the special fall modes and flying skip the side walls entirely.
                case MoveCharacterBase.LocationMode.LADDER:
                case MoveCharacterBase.LocationMode.STEP:
                case MoveCharacterBase.LocationMode.EXFALL:
                case MoveCharacterBase.LocationMode.THREWFALL:
                case MoveCharacterBase.LocationMode.FLY:
                {
                    break;
                }

                // Airborne modes check the same walls but pass false as the last argument.
                case MoveCharacterBase.LocationMode.JUMP:
                case MoveCharacterBase.LocationMode.FALL:
                case MoveCharacterBase.LocationMode.AIR:
                {
                    if(checkRightWall(ref mapCheckPos, traX, out wall, false) && wall < 0.0F)
                    {
                        //右が当たってる
                        collHitFlag |= 4;
                        mapCheckPos.x += wall;
                        traX += wall;
                        objA = this.lastRayHit.transform.gameObject;
                    }

                    if(checkLeftWall(ref mapCheckPos, traX, out wall, false) && wall > 0.0F)
                    {
                        //左が当たってる
                        collHitFlag |= 8;
                        mapCheckPos.x += wall;
                        traX += wall;
                        objB = this.lastRayHit.transform.gameObject;
                    }

                    break;
                }
            }

            //プレス死チェック(左右)
            byte code = 12;
            // Both side walls touched this frame. Movement is taken as right-wall x velocity minus
            // left-wall x velocity, with objects lacking MoveObjectTester counting as 0. A result
            // below 0 means the walls are closing in: right wall -2 and left wall 0 give -2 and a
            // crush, while both moving at -1 give 0 and no crush.
            if((collHitFlag & code) == code)
            {
                float pressVelo = 0.0F;

                //片方ずつ値を得る
                pressDeathObjA = objA.GetComponent<MoveObjectTester>();
                pressDeathObjB = objB.GetComponent<MoveObjectTester>();

                if(pressDeathObjA != null)
                {
                    pressVelo = pressDeathObjA.getMoveVect().x;
                }

                if(pressDeathObjB != null)
                {
                    pressVelo -= pressDeathObjB.getMoveVect().x;
                }

                if(pressVelo < 0.0F)
                {
                    pressDeath = true;
                    pressDeathA = pressDeathObjA;
                    pressDeathB = pressDeathObjB;
                }
            }

            //今回使用してしまったので再設定する
            pressDeathObjA = null;
            pressDeathObjB = null;

            //床判定
            switch(preLocMode)
            {
                // In AIR the floor check can only step the character up or block it; it never
                // changes locMode.
                case MoveCharacterBase.LocationMode.AIR:
                {
                    if(checkFloorGR(ref mapCheckPos, traY, out wall))
                    {
                        // A rise of maxYFix or more, 11 by default, is treated as a wall. The side
                        // checks run again from the raised point. traY takes the rise but
                        // mapCheckPos.y does not.
                        if(wall >= this.maxYFix)
                        {
                            //段差が大きい場合は壁として横判定を行う
                            Vector3 nepos = mapCheckPos;
                            nepos.y += wall;
                            traY += wall;
                            objA = this.lastRayHit.transform.gameObject;
                            if(checkRightWall(ref nepos, traX, out wall, true) && wall < 0.0F)
                            {
                                //右が当たってる
                                collHitFlag |= 4;
                                traX += wall;
                                mapCheckPos.x += wall;
                            }

                            if(checkLeftWall(ref nepos, traX, out wall, true) && wall > 0.0F)
                            {
                                //左が当たってる
                                collHitFlag |= 8;
                                traX += wall;
                                mapCheckPos.x += wall;
                            }
                        }
                        else if(wall > 0.0F)
                        {
                            // A smaller rise is climbed only if there is room for the body at half
                            // height above the new floor. Without room, neither the floor bit nor
                            // the position changes.
                            Vector3 temPos = mapCheckPos;
                            temPos.y += wall;
                            temPos.y += height * 0.5F;
                            if(checkCharacterSpace(ref temPos, this, true))
                            {
                                objA = this.lastRayHit.transform.gameObject;
                                collHitFlag |= 32;
                                mapCheckPos.y += wall;
                                traY += wall;
                            }
                        }
                    }
                    break;
                }

                // Grounded: the character is carried by the floor's own movement and the floor is
                // recorded for the next frame. Finding no floor switches locMode to FALL; the rest
                // of this frame still branches on preLocMode.
                case MoveCharacterBase.LocationMode.GROUND:
                {
                    if(checkFloorGR(ref mapCheckPos, traY, out wall))
                    {
                        collHitFlag |= 32;
                        objA = this.lastRayHit.transform.gameObject;
                        Vector3 hitMov;
                        moveFloorFix(ref mapCheckPos, out hitMov);
                        this.backUpLastHit();

                        // On a slope, the horizontal distance moved is kept as the distance
                        // travelled along the slope. With the edge offset off, moving 4 right onto
                        // a rise of 3 gives an angle of atan2(3,4). The new x is start + 3.2 and
                        // the new y is start + 2.4 (plus the height offset), each plus the floor
                        // carry.
                        if(wall != 0.0F)
                        {
                            float xl = mapCheckPos.x - actionPosition.x;
                            float angle = Mathf.Atan2(wall, xl);
                            xl = xl < 0.0F ? xl * -1.0F : xl;

                            float borgX = mapCheckPos.x;
                            float borgY = mapCheckPos.y;

                            mapCheckPos.x = actionPosition.x + (xl * Mathf.Cos(angle)) + hitMov.x;
                            mapCheckPos.y = actionPosition.y + this.centerHeightValue + (xl * Mathf.Sin(angle)) + hitMov.y;

                            // traX and traY take whatever the slope recalculation changed, so the
                            // totals still match mapCheckPos.
                            traX += mapCheckPos.x - borgX;
                            traY += mapCheckPos.y - borgY;

                            //このまま終わると沈み込んでしまうため、再度判定を図る
                            if(checkFloor(ref mapCheckPos, out wall))
                            {
                                mapCheckPos.y += wall;
                                traY += wall;
                            }
                            else
                            {
                                locMode = MoveCharacterBase.LocationMode.FALL;
                            }
                        }
                        else
                        {
                            // On flat ground only the floor carry is applied. The vertical
                            // correction is zero here.
                            mapCheckPos.x += hitMov.x;
                            mapCheckPos.y += hitMov.y;
                        }
                    }
                    else
                    {
                        locMode = MoveCharacterBase.LocationMode.FALL;
                    }

                    break;
                }

                // Gravity changes vSpeed after mapCheckPos has already moved by the old value, so
                // the new speed takes effect next frame. It is clamped at terminalVelocity, -8 by
                // default: with gravity 0.5, -7.8 becomes -8.3 and is clamped to -8.
                case MoveCharacterBase.LocationMode.EXFALL:
                {
                    if(!this.hitstopFlg)
                    {
                        this.vSpeed -= this.gravity;

                        if(this.vSpeed < this.terminalVelocity)
                        {
                            this.vSpeed = this.terminalVelocity;
                        }
                    }

                    if(checkFloorGR(ref mapCheckPos, traY, out wall))
                    {
                        // EXFALL lands only on a positive rise below maxYFix. traY takes the rise
                        // even when there is no room, but position, floor bit and mode change only
                        // when checkCharacterSpace succeeds.
                        if(wall > 0.0F && wall < this.maxYFix)
                        {
                            //この値＜maxYフィックスの場合自動移動させる
                            Vector3 temPos = mapCheckPos;
                            temPos.y += wall;
                            temPos.y += height * 0.5F;
                            traY += wall;
                            objA = this.lastRayHit.transform.gameObject;
                            if(checkCharacterSpace(ref temPos, this, true))
                            {
                                collHitFlag |= 32;
                                mapCheckPos.y += wall;
                                locMode = MoveCharacterBase.LocationMode.GROUND;
                                landingEffect(ref opPos);
                                this.backUpLastHit();
                            }
                        }
                    }

                    break;
                }

                // THREWFALL applies gravity but checks no floor, so the character falls through
                // floors.
                case MoveCharacterBase.LocationMode.THREWFALL:
                {
                    if(!this.hitstopFlg)
                    {
                        this.vSpeed -= this.gravity;

                        if(this.vSpeed < this.terminalVelocity)
                        {
                            this.vSpeed = this.terminalVelocity;
                        }
                    }

                    break;
                }

                case MoveCharacterBase.LocationMode.JUMP:
                case MoveCharacterBase.LocationMode.FALL:
                {
                    if(!this.hitstopFlg)
                    {
                        this.vSpeed -= this.gravity;

                        if(this.vSpeed < this.terminalVelocity)
                        {
                            this.vSpeed = this.terminalVelocity;
                        }
                    }

                    // JUMP and FALL react only to a floor that pushes upward (wall > 0).
                    if(checkFloorGR(ref mapCheckPos, traY, out wall) && wall > 0.0F)
                    {
                        // A rise of maxYFix or more blocks sideways like a wall and does not count
                        // as landing.
                        if(wall >= this.maxYFix)
                        {
                            //段差が大きい場合は壁として横判定を行う
                            Vector3 cdpos = mapCheckPos;
                            cdpos.y += wall;
                            traY += wall;
                            if(checkRightWall(ref cdpos, traX, out wall, true) && wall < 0.0F)
                            {
                                //右が当たってる
                                collHitFlag |= 4;
                                mapCheckPos.x += wall;
                                traX += wall;
                            }

                            if(checkLeftWall(ref cdpos, traX, out wall, true) && wall > 0.0F)
                            {
                                //左が当たってる
                                collHitFlag |= 8;
                                traX += wall;
                                mapCheckPos.x += wall;
                            }
                        }
                        else
                        {
                            // Landing: the character snaps onto the floor, switches to GROUND,
                            // plays the landing effect at the foot offset and records the floor
                            // for the next frame's moveFloorFix.
                            objA = this.lastRayHit.transform.gameObject;
                            collHitFlag |= 32;
                            mapCheckPos.y += wall;
                            traY += wall;
                            locMode = MoveCharacterBase.LocationMode.GROUND;
                            landingEffect(ref opPos);
                            this.backUpLastHit();
                        }
                    }
                    break;
                }

                default:
                {
                    break;
                }
            }

            // The roof is not checked in EXFALL, THREWFALL or FLY.
            switch(preLocMode)
            {
                case MoveCharacterBase.LocationMode.EXFALL:
                case MoveCharacterBase.LocationMode.THREWFALL:
                case MoveCharacterBase.LocationMode.FLY:
                {
                    //天井判定は行わない
                    break;
                }

                default:
                {
                    // A roof counts only when it pushes down (wall < 0). It pushes the character
                    // back only if the character is still airborne after the floor step and
                    // touched no floor this frame. If the character landed this frame, locMode is
                    // already GROUND and the roof is ignored.
                    if(this.roofCheckActive && checkRoof(ref mapCheckPos, traY, out wall) && wall < 0.0F)
                    {
                        collHitFlag |= 16;
                        objB = this.lastRayHit.transform.gameObject;

                        switch(locMode)
                        {
                            case MoveCharacterBase.LocationMode.JUMP:
                            case MoveCharacterBase.LocationMode.FALL:
                            case MoveCharacterBase.LocationMode.AIR:
                            {
                                //床に当たっていない場合のみ天井で押し戻す
                                if((collHitFlag & 32) == 0)
                                {
                                    mapCheckPos.y += wall;
                                    traY += wall;
                                }

                                break;
                            }

                            default:
                            {
                                //天井無視
                                break;
                            }
                        }
                    }

                    break;
                }
            }

            //プレス死チェック(上下)
            code = 48;
            // Both floor and roof touched this frame. Movement is taken as roof y velocity minus
            // floor y velocity: a roof moving at -1 over a still floor gives -1, which is a crush.
            // Whenever bit 32 is set, objA holds the floor, and bit 16 sets objB to the roof.
            if((collHitFlag & code) == code)
            {
                float pressVelo = 0.0F;

                //片方ずつ値を得る
                pressDeathObjB = objB.GetComponent<MoveObjectTester>();
                pressDeathObjA = objA.GetComponent<MoveObjectTester>();

                if(pressDeathObjB != null)
                {
                    pressVelo = pressDeathObjB.getMoveVect().y;
                }

                if(pressDeathObjA != null)
                {
                    pressVelo -= pressDeathObjA.getMoveVect().y;
                }

                if(pressVelo < 0.0F)
                {
                    pressDeath = true;
                    pressDeathA = pressDeathObjA;
                    pressDeathB = pressDeathObjB;
                }
            }

            //環境判定
            if(this.envCheck)
            {
                // The environment is sampled at the collision origin, after all push-backs have
                // been applied.
                envMode = getEnvMode(ref mapCheckPos, envHeight);
            }

            //中心位置と描画位置をずらす場合には戻す
            if(this.edgeWidthMode)
            {
                // The offsets are removed, so actionPosition is always stored at the character's
                // own origin.
                mapCheckPos.x -= this.edgeWidthValue;
            }

            switch(this.centerHeightMode)
            {
                case 0:
                {
                    break;
                }

                default:
                {
                    mapCheckPos.y -= this.centerHeightValue;
                    break;
                }
            }

            actionPosition = mapCheckPos;

            // Leaving the ground forgets the floor, so the next landing does not carry movement
            // from the old floor.
            if(this.locMode != MoveCharacterBase.LocationMode.GROUND)
            {
                this.preHitTr.tf = null;
            }

            // During hit stop, the frame ends before groundFirst and environment effects, so
            // subclass movement logic is frozen along with the speeds.
            if(this.hitstopFlg)
            {
                return true;
            }
            else if(eventActiveFlg != 0)
            {
                // While event bit 8 is set, a character past any view limit is removed unless
                // noLimitOut is set. Otherwise it drifts and fades: vSpeed eases toward -1 and
                // hSpeed toward 0 by one eighth of the gap per frame, so vSpeed 3 becomes 2.5.
                if((eventActiveFlg & 8) != 0)
                {
                    this.preLocMode = locMode;

                    if(this.limitFlg != 0 && !this.noLimitOut)
                    {
                        taskOut();
                    }
                    else
                    {
                        if(this.vSpeed != 0.0F)
                        {
                            this.vSpeed += (-1.0F - this.vSpeed) * 0.125F;
                        }

                        if(this.hSpeed != 0.0F)
                        {
                            this.hSpeed += (0.0F - this.hSpeed) * 0.125F;
                        }

                        enemyDownColorChange();
                    }
                }

                // In the event path, the drawn position is snapped to the pixel grid from
                // actionPosition and offset by zDrawOffset.
                newPos = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);
                newPos.z += this.zDrawOffset;
                transform.position = newPos;

                return true;
            }

            // Environment effects run only when groundFirst succeeds, and only on a change between
            // the previous and current environment. Entering water or magma from elsewhere
            // splashes, and moving from the body of the liquid to its surface triggers the surface
            // effect. Leaving water or magma for air splashes, while snow produces nothing.
            if(groundFirst())
            {
                if(envCheck)
                {
                    switch(envMode)
                    {
                        default:
                        {
                            break;
                        }

                        case EnvironmentalMode.WATER:
                        {
                            switch(preEnvMode)
                            {
                                default:
                                {
                                    waterSplashEfx();
                                    break;
                                }

                                case EnvironmentalMode.WATER:
                                case EnvironmentalMode.WATER_SURFACE:
                                {
                                    break;
                                }
                            }

                            break;
                        }

                        case EnvironmentalMode.WATER_SURFACE:
                        {
                            switch(preEnvMode)
                            {
                                case EnvironmentalMode.WATER:
                                {
                                    waterSurfaceEfx();
                                    break;
                                }

                                default:
                                {
                                    waterSplashEfx();
                                    break;
                                }

                                case EnvironmentalMode.WATER_SURFACE:
                                {
                                    break;
                                }
                            }

                            break;
                        }

                        case EnvironmentalMode.MAGMA:
                        {
                            switch(preEnvMode)
                            {
                                default:
                                {
                                    magmaSplashEfx();
                                    break;
                                }

                                case EnvironmentalMode.MAGMA:
                                case EnvironmentalMode.MAGMA_SURFACE:
                                {
                                    break;
                                }
                            }

                            break;
                        }

                        case EnvironmentalMode.MAGMA_SURFACE:
                        {
                            switch(preEnvMode)
                            {
                                case EnvironmentalMode.MAGMA:
                                {
                                    magmaSurfaceEfx();
                                    break;
                                }

                                default:
                                {
                                    magmaSplashEfx();
                                    break;
                                }

                                case EnvironmentalMode.MAGMA_SURFACE:
                                {
                                    break;
                                }
                            }

                            break;
                        }

                        case EnvironmentalMode.AIR:
                        {
                            switch(preEnvMode)
                            {
                                case EnvironmentalMode.WATER:
                                case EnvironmentalMode.WATER_SURFACE:
                                {
                                    waterSplashEfx();
                                    break;
                                }

                                case EnvironmentalMode.SNOW:
                                case EnvironmentalMode.SNOW_SURFACE:
                                {
                                    break;
                                }

                                case EnvironmentalMode.MAGMA:
                                case EnvironmentalMode.MAGMA_SURFACE:
                                {
                                    magmaSplashEfx();
                                    break;
                                }

                                default:
                                {
                                    break;
                                }
                            }

                            break;
                        }

                        case EnvironmentalMode.SNOW:
                        {
                            break;
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 溶岩の等速直線運動を行った場合の、飛沫エフェクトを起動する
        /// </summary>
        protected void magmaSurfaceEfx()
        {
            // The switch only guards the NONE type. The null check after it also covers BIG, which
            // has no magma particle. The surface effect is placed at envSurface and plays no
            // sound.
            switch(this.characterEfxType)
            {
                case MoveCharacterBase.CharacterEffectType.NONE:
                {
                    if(this.magmaParticle == null)
                    {
                        return;
                    }

                    break;
                }

                case MoveCharacterBase.CharacterEffectType.BIG:
                {
                    //SEは無
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.MINI:
                {
                    //SEは無
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.NORMAL:
                {
                    //SEは無
                    break;
                }
            }

            if(this.magmaParticle == null)
            {
                return;
            }
            
            magmaParticle.gameObject.SetActive(true);
            magmaParticle.gameObject.transform.position = this.envSurface;
            magmaParticle.Play();
        }

        /// <summary>
        /// 水面の等速直線運動を行った場合の、飛沫エフェクトを起動する
        /// </summary>
        protected void waterSurfaceEfx()
        {
            // Like the magma version, but with no final null check. NORMAL, BIG and MINI all
            // create a water particle in Init, and NONE returns above when it has none.
            switch(this.characterEfxType)
            {
                case MoveCharacterBase.CharacterEffectType.NONE:
                {
                    if(this.waterParticle == null)
                    {
                        return;
                    }

                    break;
                }

                case MoveCharacterBase.CharacterEffectType.BIG:
                {
                    //SEは無
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.MINI:
                {
                    //SEは無
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.NORMAL:
                {
                    //SEは無
                    break;
                }
            }
            
            waterParticle.gameObject.SetActive(true);
            waterParticle.gameObject.transform.position = this.envSurface;
            waterParticle.Play();
        }

        /// <summary>
        /// 溶岩に落ちた場合の飛沫エフェクトを起動する
        /// </summary>
        protected void magmaSplashEfx()
        {
            // Entering magma plays a sound for BIG, MINI and NORMAL before the particle null
            // check, so BIG gets the sound without a particle. The splash is placed at
            // actionPosition rather than at the surface.
            switch(this.characterEfxType)
            {
                case MoveCharacterBase.CharacterEffectType.NONE:
                {
                    if(this.magmaParticle == null)
                    {
                        return;
                    }

                    break;
                }

                case MoveCharacterBase.CharacterEffectType.BIG:
                {
                    playSE(60, 1.0F, 0.5F);
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.MINI:
                {
                    playSE(99, 1.0F, 0.45F);
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.NORMAL:
                {
                    playSE(12, 1.0F, 0.45F);
                    break;
                }
            }

            if(this.magmaParticle == null)
            {
                return;
            }
            
            magmaParticle.gameObject.SetActive(true);
            magmaParticle.gameObject.transform.position = this.actionPosition;
            magmaParticle.Play();
        }

        /// <summary>
        /// 水に落ちた場合の飛沫エフェクトを起動する
        /// </summary>
        protected void waterSplashEfx()
        {
            // Water entry plays a size-dependent sound, then plays the splash at actionPosition.
            switch(this.characterEfxType)
            {
                case MoveCharacterBase.CharacterEffectType.NONE:
                {
                    if(this.waterParticle == null)
                    {
                        return;
                    }

                    break;
                }

                case MoveCharacterBase.CharacterEffectType.BIG:
                {
                    playSE(60, 1.0F, 1.0F);
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.MINI:
                {
                    playSE(99, 1.0F, 0.9F);
                    break;
                }

                case MoveCharacterBase.CharacterEffectType.NORMAL:
                {
                    playSE(12, 1.0F, 0.9F);
                    break;
                }
            }
            
            waterParticle.gameObject.SetActive(true);
            waterParticle.gameObject.transform.position = this.actionPosition;
            waterParticle.Play();
        }

        /// <summary>
        /// 自機攻撃に当たった際の色変更(敵デフォルト)
        /// </summary>
        /// <remarks>便利なのでオーバーライドして使ってね</remarks>
        protected virtual void changeEnemyDamageColor()
        {
            // The hit tint uses additive blending with full red and no green. Alpha and blue are
            // kept, so a guard tint already showing stays visible. recoverEnemyDamageColor fades
            // it back.
            SpriteStudioContainer ssc = SSContainers[0];
            float getA = ssc.alpha;
            ssc.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            ssc.setColor(getA, 1.0F, 0.0F, ssc.blue);
        }

        /// <summary>
        /// 自機攻撃が防がれた際の色
        /// </summary>
        /// <remarks>便利なので自由に使用するときはオーバーライドしてください。このクラスの体の色を
        /// 変えるモードの中でプレイヤーの攻撃を受け止めた際の演出色を示す</remarks>
        protected virtual void changeEnemyNoDamageColor()
        {
            // The blocked-hit tint uses additive blending with full blue and no green, keeping red
            // and alpha.
            SpriteStudioContainer ssc = SSContainers[0];
            float getA = ssc.alpha;
            ssc.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
            ssc.setColor(getA, ssc.red, 0.0F, 1.0F);
        }

        /// <summary>
        /// ダメージ色を元に戻していく
        /// </summary>
        protected virtual void recoverEnemyDamageColor()
        {
            // Each call lowers red and blue by 0.08 toward 0 and forces green to 0. It writes a
            // colour only while red or blue is still above 0, so full red clears after 13 calls.
            // The blend mode is left as it is.
            SpriteStudioContainer ssc = SSContainers[0];
            float newR, newB, alpha;
            bool needRecover = false;

            alpha = ssc.alpha;

            if(ssc.red > 0.0F)
            {
                needRecover = true;
                newR = ssc.red - 0.08F;
                if(newR < 0.0F)
                {
                    newR = 0.0F;
                }
            }
            else
            {
                newR = 0.0F;
            }

            if(ssc.blue > 0.0F)
            {
                needRecover = true;
                newB = ssc.blue - 0.08F;
                if(newB < 0.0F)
                {
                    newB = 0.0F;
                }
            }
            else
            {
                newB = 0.0F;
            }

            if(needRecover)
            {
                ssc.setColor(alpha, newR, 0.0F, newB);
            }
        }

        /// <summary>
        /// プレス死演出
        /// </summary>
        public virtual void pressDeathEffect()
        {
            // A crush kills outright: totalDmg is set to 255, no items drop, HP becomes 0 and the
            // crush effect spawns. pressDeath is cleared so the crush fires only once.
            this.totalDmg = 255;
            somethingHit = true;
            this.nodropitems = true;
            this.pressDeath = false;
            nowHp = 0;
            setCrushEffect();
        }

        /// <summary>
        /// 撃破エフェクトを生成する
        /// </summary>
        protected void setCrushEffect()
        {
            // The effect is centred on the body. Mode 0 has its origin at the feet and moves up
            // half the height, mode 1 is already at the centre, and modes 2 and above move down
            // half the height.
            if(this.CrushEffect != null)
            {
                Vector3 pos = actionPosition;

                switch(this.centerHeightMode)
                {
                    case 0:
                    {
                        pos.y += (this.height * 0.5F);
                        break;
                    }

                    case 1:
                    {
                        break;
                    }

                    default:
                    {
                        pos.y -= (this.height * 0.5F);
                        break;
                    }
                }

                GameObject hitgo = GameObject.Instantiate<GameObject>(this.CrushEffect, pos, Quaternion.identity);
                AbstractEffectBase aeb = hitgo.GetComponent<AbstractEffectBase>();

                if(aeb != null)
                {
                    aeb.setEffectParameter(this.MoveDirection, this.unstoppable, 0, 0.0F);
                }
            }
        }

        /// <summary>
        /// キャラクターの更新行動＜終端動作＞
        /// 主に動作の最後に座標変化させた後の調整を行う場合などに使用する
        /// </summary>
        /// <returns>正常に処理された場合はTRUE</returns>
        public override bool ActionCharacterBack()
        {
            // Runs each frame after groundFirst. It flips the weight buffers, applies this frame's
            // damage or crush, spawns one effect per hit response, then returns the result of
            // groundBack.
            const bool VIBRATION = true;

            AbstractEffectBase aeb;
            GameObject rever, hitgo;
            Vector2 point;
            Vector3 pos;
            bool vibrationFLG = VIBRATION;

            // If event bit 2, 4 or 8 is set, the frame ends here and groundBack is not called.
            if((eventActiveFlg & 14) != 0)
            {
                return true;
            }

            // While the system reports any of this character's stop flags, the damage and guard
            // tints are skipped; HP and effects are still processed.
            if(sys.checkSysFlag((SYSTEMFLAG)(int)systemStopFlg) != 0)
            {
                vibrationFLG = false;
            }

            //背面ヒット判定をリセット
            this.backHit = false;

            //記録場所変更
            this.recordWeightTarget ^= 1;
            // This starts a new recording cycle. Riders found by checkFloorGR from now on go into
            // the fresh slot, while readWeightTarget keeps the finished slot until the next
            // ActionCharacterFarst.
            weightCount[recordWeightTarget] = 0;

            // Characters already at 0 HP skip damage and hit effects and go straight to
            // groundBack.
            if(nowHp > 0)
            {
                // A crush takes priority over damage and ends the frame without spawning hit
                // effects.
                if(pressDeath)
                {
                    pressDeathEffect();
                    return groundBack();
                }
                else if(totalDmg > 0)
                {
                    // HP is clamped at 0. Only a hit that leaves the character alive tints it and
                    // starts a hit stop of HitStopFrames frames, so a killing blow gets neither.
                    nowHp -= totalDmg;
                    if(nowHp < 1)
                    {
                        nowHp = 0;
                    }
                    else
                    {
                        if(vibrationFLG)
                        {
                            changeEnemyDamageColor();
                        }

                        setHitStop(HitStopFrames);
                    }
                }
                else
                {
                    //色を元に戻す
                    this.recoverEnemyDamageColor();
                }

                //撃破エフェクトは最初のダメージ判定にだけ出す
                bool firstCrush = true;

                // For each hit response, DAMAGE spawns the crush effect once if HP has reached 0
                // and the hit effect otherwise. EL_GUARD spawns the element effect and the blue
                // tint, and GUARD spawns the guard effect. Any other type, or an unset prefab,
                // spawns nothing.
                for(int i = 0; i < hitResCount; i++)
                {
                    if(hitElmList[i] == MoveCharacterBase.HitResponseType.DAMAGE)
                    {
                        if(nowHp < 1 && firstCrush)
                        {
                            rever = this.CrushEffect;
                            firstCrush = false;
                        }
                        else
                        {
                            rever = this.HitEffect;
                        }
                    }
                    else if(hitElmList[i] == MoveCharacterBase.HitResponseType.EL_GUARD)
                    {
                        rever = this.ElementEffect;

                        if(vibrationFLG)
                        {
                            changeEnemyNoDamageColor();
                        }
                    }
                    else if(hitElmList[i] == MoveCharacterBase.HitResponseType.GUARD)
                    {
                        rever = this.GuardEffect;
                    }
                    else
                    {
                        rever = null;
                    }

                    if(rever != null)
                    {
                        hitgo = hitresList[i].go;

                        // The effect is placed at the point computed from the opponent's and this
                        // character's hit rectangles. Its z is 0.1 less than actionPosition.z,
                        // plus zDrawOffset.
                        getHitPosition(ref hitresList[i].Opphit, ref hitresList[i].Myrect, out point);

                        pos.x = point.x;
                        pos.y = point.y;
                        pos.z = actionPosition.z - 0.1F;

                        if(zDrawOffset != 0.0F)
                        {
                            pos.z += zDrawOffset;
                        }

                        hitgo = GameObject.Instantiate<GameObject>(rever, pos, Quaternion.identity);
                        aeb = hitgo.GetComponent<AbstractEffectBase>();

                        if(aeb != null)
                        {
                            // A hit to the right of this character's rectangle centre passes
                            // RIGHT, and a hit to the left passes LEFT. backHit is set when the
                            // hit lands on the side facing away from MoveDirection. The angle runs
                            // from the rectangle centre to the hit point: centre (100,50) and hit
                            // (110,60) give atan2(10,10), or π/4.
                            if(pos.x > hitresList[i].Myrect.center.x)
                            {
                                //右にあるので左へ方向
                                if(MoveDirection == MoveCharacterBase.ObjectDirection.LEFT)
                                {
                                    this.backHit = true;
                                }

                                aeb.setEffectParameter(MoveCharacterBase.ObjectDirection.RIGHT, this.unstoppable,
                                                       0, Mathf.Atan2(pos.y - hitresList[i].Myrect.center.y,
                                                                      pos.x - hitresList[i].Myrect.center.x));
                            }
                            else
                            {
                                //左にあるので右方向
                                if(MoveDirection == MoveCharacterBase.ObjectDirection.RIGHT)
                                {
                                    this.backHit = true;
                                }

                                aeb.setEffectParameter(MoveCharacterBase.ObjectDirection.LEFT, this.unstoppable,
                                                       0, Mathf.Atan2(pos.y - hitresList[i].Myrect.center.y,
                                                                      pos.x - hitresList[i].Myrect.center.x));
                            }
                        }
                    }
                }
            }

            return groundBack();
        }

        /// <summary>
        /// レイキャストを用いてプレイヤーがキャラクターの視界にいるかを判定する
        /// </summary>
        /// <param name="max_distance">最大探索距離</param>
        /// <returns>TRUE:発見</returns>
        protected bool checkPlayerInSight(float max_distance)
        {
            // Returns true only if the player is within a vertical band, no farther than
            // max_distance horizontally, in front of the character, and a ray toward the player's
            // side hits nothing.
            Vector3 point = pl.getPlayerPositon();
            bool specialCaseV = this.nowFlip && !this.ObjectVFlip;
            // pY is the collision origin's height minus the player's height. A character flipped
            // without scale mirroring accepts -10 to 40; all others accept -25 to 25. So a
            // difference of 30 passes only in the flipped case.
            float pY = this.actionPosition.y + this.centerHeightValue - point.y;//Y軸計算
            float gomi, tPos;
            Vector3 direction, csrPos;
            RaycastHit hitInfo;
            bool haveChance = false;

            if(specialCaseV)
            {
                haveChance = pY > -10.0F && pY < 40.0F;
            }
            else
            {
                haveChance = pY < 25.0F && pY > -25.0F;
            }

            if(haveChance)
            {
                gomi = point.x;
                tPos = this.actionPosition.x;

                //x軸計算
                pY = tPos - gomi;
                if(pY < 0.0F)
                {
                    pY *= -1.0F;
                }

                if(pY > max_distance)
                {
                    //プレイヤーが見える距離にいない
                    return false;
                }

                csrPos = this.actionPosition;
                // A player behind the facing direction is never seen. The ray starts half a width
                // toward the back side of actionPosition and points forward.
                switch(this.MoveDirection)
                {
                    case ObjectDirection.LEFT:
                    {
                        if(tPos < gomi)
                        {
                            //プレイヤーが右にいる
                            return false;
                        }
                        direction = Vector3.left;
                        csrPos.x += this.width / 2.0F;
                        break;
                    }

                    default:
                    {
                        if(tPos > gomi)
                        {
                            //プレイヤーが左にいる
                            return false;
                        }
                        direction = Vector3.right;
                        csrPos.x -= this.width / 2.0F;
                        break;
                    }
                }

                // Player action bit 64 moves the ray origin 20 units instead of 10. The shift is
                // downward for a character flipped without scale mirroring and upward otherwise.
                int stdCode = sys.getPlayerEvent().actionEvent;
                if((stdCode & 64) != 0)
                {
                    //しゃがみ状態
                    if(specialCaseV)
                    {
                        csrPos.y -= 20.0F;
                    }
                    else
                    {
                        csrPos.y += 20.0F;
                    }
                }
                else
                {
                    if(specialCaseV)
                    {
                        csrPos.y -= 10.0F;
                    }
                    else
                    {
                        csrPos.y += 10.0F;
                    }
                }

                // Any hit along the ray blocks sight, so true means the ray found nothing between
                // the character and the player's distance.
                if(!L2Base.L2Math.MyRayCast(ref csrPos, ref direction, out hitInfo, pY, true))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 重さの情報を記録する
        /// </summary>
        /// <param name="obj">当たり判定している物体</param>
        public void setWeightObject(GroundCharacter obj)
        {
            // Records up to five riders per cycle in the current write slot. Further riders are
            // dropped, and getWeight does not count them.
            int cnt = 0;
            cnt = weightCount[recordWeightTarget];
            if(cnt < 5)
            {
                weightObjects[recordWeightTarget, cnt] = obj;
                weightCount[recordWeightTarget]++;
            }
        }

        /// <summary>
        /// 重量を取得する
        /// </summary>
        /// <param name="stackCount">多層計算防止</param>
        /// <returns>重量</returns>
        public int getWeight(int stackCount = 0)
        {
            // Depth guard: the top call counts as 1, and any call reaching 6 returns 0. At most
            // five levels of stacked riders are summed, which also ends any loop of characters
            // standing on each other.
            stackCount++;
            if(stackCount > 5)
            {
                //再帰の深さ制限
                return 0;
            }

            // Total weight is this character's own Weight, plus 60 if the player stood on it this
            // cycle, plus each recorded rider's full recursive weight.
            int weight = this.Weight + playerWeight[readWeightTarget];
            int oss = this.weightCount[readWeightTarget];

            for(int i = 0; i < oss; i++)
            {
                weight += this.weightObjects[readWeightTarget, i].getWeight(stackCount);
            }

            return weight;
        }

        /// <summary>
        /// プレイヤー乗っている
        /// </summary>
        public void onPlayer()
        {
            // The player's weight is a fixed 60 for the cycle, no matter how often this is called.
            this.playerWeight[recordWeightTarget] = 60;
        }        
        
        /// <summary>水平移動速度</summary>
        public float HorizontalSpeed
        {
            get
            {
                return hSpeed;
            }
        }

        /// <summary>垂直移動速度(主に重力関係)</summary>
        public float VerticalSpeed
        {
            get
            {
                return vSpeed;
            }
        }

        /// <summary>現在の体力</summary>
        public int NowHitPoint{ get{ return this.nowHp; } }
    }
}
