/*
 * Drives a player sprite made of four separately animated parts (head, body, legs and shield),
 * each with its own sprite buffer. initAnime, or reInitAnimeData to rebuild, must run before any
 * other call: it builds the parts, hands the head's buffer to the other three, resets state and
 * caches the joint objects. setAnime filters each request through the lock, bike mode, a
 * same-animation shortcut and the blocking level in pal before it restarts the chosen parts. The
 * attack helpers drive head and body directly and record the result in buffp/buffv. callAdherePart
 * snaps body to legs and head to body, fires sub weapons from the body's animation flags and moves
 * the shield onto the sub point.
 */
using UnityEngine;

namespace L2Base.Charcter
{
    [System.Serializable]
    public class PlayerAnimetion
    {
        /// <summary>
        /// Whole-player animation returned by getNowAnime. Only setNowAnimeBuff and
        /// setNowAnimetionBUffSQW write it; setAnime never does, though bike mode reads it.
        /// </summary>
        private PLAYERANIME buffp;

        /// <summary>
        /// Facing returned by getNowVector and read by reversal to pick the opposite side; reversal
        /// itself does not update it.
        /// </summary>
        private VECTOR_TYPE buffv;

        /// <summary>
        /// animation-type of Legs
        /// </summary>
        private PLAYERANIME legbuffp;

        /// <summary>
        /// Crouch state written by setSQW; animeSubAttack reads it to choose bombD over bomb.
        /// </summary>
        private bool sqw;
        /// <summary>
        /// Plain flag that is only stored by setWhip and read back by getWhip.
        /// </summary>
        private bool whip;
        /// <summary>
        /// The four joint objects are cached by setJoin in pairs (head↔body, body↔leg) and handed
        /// to jointToOtherParts, so they must come from the current buffers.
        /// </summary>
        private GameObject Head2BodyJoint;
        private GameObject Body2HeadJoint;
        private GameObject Body2LegJoint;
        private GameObject Leg2BodyJoint;
        /// <summary>
        /// Body joint named "sub_point". Sub weapons are launched from its world position and the
        /// shield is placed on it; it is null after releaseJoint until phase 2 runs again.
        /// </summary>
        private GameObject subpoint;
        /// <summary>
        /// Last flag passed to puaseAnime, stored even when that call paused no part.
        /// </summary>
        private bool animepuase;
        private NewPlayer nplay;
        private L2System sys;
        private PlayerBodyAnimetion bodyanime;
        private PlayerLegAnimetion leganime;
        private PlayerHeadAnimetion hedanime;
        private PlayerShieldAnimation shieldAnime;
        /// <summary>
        /// Blocking level set by setBlock. setAnime drops requests whose cpal orders below it,
        /// unless it is LEG.
        /// </summary>
        private PLAYER_ANIMETION_LEVEL pal;
        /// <summary>
        /// Three combo flags, indexed 0 to 2. setCombFlag sets them together; reSetCombFlag clears
        /// them together or one at a time.
        /// </summary>
        private bool[] dubleattack_F;
        /// <summary>
        /// sys.Countup value at the last combo timer reset; setCombFlag measures the wait from
        /// here.
        /// </summary>
        private uint dubleattack_wait_cout;
        private const int dubleattack_wait_time = 4;
        /// <summary>
        /// Latch that lets a nonzero body sub-weapon flag fire only once; setSubWeaponShotFlag
        /// clears it for the next shot.
        /// </summary>
        private bool issubnext;
        /// <summary>
        /// Copy of the body buffer's animation flag 1, refreshed in callAdherePart and returned by
        /// getAnimeActionFlag.
        /// </summary>
        private int animeActionFlag;
        /// <summary>
        /// While true, setAnime and both attack helpers force RIGHT facing and restrict which parts
        /// may change.
        /// </summary>
        private bool bikeMode;
        /// <summary>
        /// Set by hide; while true, setHit does nothing.
        /// </summary>
        private bool hideMode;
        /// <summary>
        /// Checked only by setAnime; the attack helpers, reversal and checkNanameLeg still animate
        /// while it is set.
        /// </summary>
        private bool animeLockFlag;
        /// <summary>
        /// Last speed pushed to the parts. It starts at 1, so setBaseAnimeSpeed(1) does nothing
        /// until the speed has been changed.
        /// </summary>
        private float baseAnimeSpeed = 1f;

        /// <summary>
        /// Always call after constructor.
        /// </summary>
        public void initAnime(L2System syst, L2SystemCore syscore, GameObject parent, GameObject[] ssData, NewPlayer np)
        {
            // ssData must hold at least four objects in the order head, body, leg, shield. The
            // head is built first because the other three parts receive its buffer, while the head
            // itself gets null.
            this.sys = syst;
            this.nplay = np;
            this.hideMode = false;

            this.hedanime = new PlayerHeadAnimetion();
            this.hedanime.initAnime(syst, syscore, parent, ssData[0], np, this, null); // 頭をinit
            this.hedanime.setBikeMode(false);

            this.bodyanime = new PlayerBodyAnimetion();
            this.bodyanime.initAnime(syst, syscore, parent, ssData[1], np, this, this.hedanime.getssBuffer()); // 体
            this.leganime = new PlayerLegAnimetion();
            this.leganime.initAnime(syst, syscore, parent, ssData[2], np, this, this.hedanime.getssBuffer()); // 足
            this.shieldAnime = new PlayerShieldAnimation();
            this.shieldAnime.initAnime(syst, syscore, parent, ssData[3], np, this, this.hedanime.getssBuffer()); // 盾

            // Must follow construction of all four parts: it reads their buffers, caches joints
            // from them and resets every state field.
            this.initAnimeDataPhase2();
        }

        /// <summary>
        /// Puts head, body and legs (not the shield) into DEC colour blending with
        /// setColor(1,0,0,0), then resets animation buffers, blocking level, flags and the combo
        /// timer to the current Countup. setJoin and the sub_point lookup come last, so they read
        /// the freshly built buffers.
        /// </summary>
        private void initAnimeDataPhase2()
        {
            this.hedanime.getssBuffer().startColorBlend();
            this.hedanime.getssBuffer().setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
            this.hedanime.getssBuffer().setColor(1f, 0f, 0f, 0f);
            this.bodyanime.getssBuffer().startColorBlend();
            this.bodyanime.getssBuffer().setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
            this.bodyanime.getssBuffer().setColor(1f, 0f, 0f, 0f);
            this.leganime.getssBuffer().startColorBlend();
            this.leganime.getssBuffer().setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
            this.leganime.getssBuffer().setColor(1f, 0f, 0f, 0f);
            this.animeActionFlag = 0;
            this.buffp = PLAYERANIME.non;
            this.buffv = VECTOR_TYPE.non;
            this.legbuffp = PLAYERANIME.non;
            this.pal = PLAYER_ANIMETION_LEVEL.NON;
            this.sqw = false;
            this.whip = false;
            this.animepuase = false;
            this.issubnext = false;
            // Fixed size of three; getCombFlag and reSetCombFlag(int) throw
            // IndexOutOfRangeException for any index outside 0 to 2.
            this.dubleattack_F = new bool[3];
            this.dubleattack_F[0] = false;
            this.dubleattack_F[1] = false;
            this.dubleattack_F[2] = false;
            this.dubleattack_wait_cout = this.sys.Countup;
            this.setJoin();
            this.subpoint = this.bodyanime.getssBuffer().getPartsJointObject("sub_point");
        }

        /// <summary>
        /// Applied to head, body and legs only; the shield buffer keeps its own mode.
        /// </summary>
        public void setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE blendmode)
        {
            this.hedanime.getssBuffer().setColorBlendMode(blendmode);
            this.bodyanime.getssBuffer().setColorBlendMode(blendmode);
            this.leganime.getssBuffer().setColorBlendMode(blendmode);
        }

        /// <summary>
        /// Joint references are dropped before the buffers are deleted, so none points at deleted
        /// data. reInitAnimeData uses the default, which also deletes the shield.
        /// </summary>
        private void releaseAnimeData(bool includeShield = true)
        {
            this.releaseJoint();
            this.hedanime.deleteSSData();
            this.bodyanime.deleteSSData();
            this.leganime.deleteSSData();
            if (includeShield) this.shieldAnime.deleteSSData();
        }

        /// <summary>
        /// Does nothing when the mode is unchanged. Leaving bike mode only updates the flag and the
        /// head; it does not replay any animation.
        /// </summary>
        public void setBikeMode(bool flg)
        {
            if (this.bikeMode == flg) return;
            this.bikeMode = flg;
            this.hedanime.setBikeMode(this.bikeMode);
            if (this.bikeMode)
            {
                // bikeMode is already true here, so setAnime turns this wait into anime19 facing
                // RIGHT. The ATTACK level lets it through unless pal orders above ATTACK and is
                // not LEG.
                this.setAnime(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, Vector3.up, true, true, true, PLAYER_ANIMETION_LEVEL.ATTACK);
            }
        }

        /// <summary>
        /// Rebuilds every part from new sprite objects in the same order as initAnime, reusing the
        /// stored sys and nplay. It then forces an update and rejoins the parts so they are
        /// positioned at once, without waiting for callAdherePart.
        /// </summary>
        public void reInitAnimeData(GameObject parent, GameObject head, GameObject body, GameObject leg, GameObject shield)
        {
            this.releaseAnimeData();
            this.hedanime = new PlayerHeadAnimetion();
            L2SystemCore syscore = this.sys.getL2SystemCore();
            this.hedanime.initAnime(this.sys, syscore, parent, head, this.nplay, this, null);
            this.bodyanime = new PlayerBodyAnimetion();
            this.bodyanime.initAnime(this.sys, syscore, parent, body, this.nplay, this, this.hedanime.getssBuffer()); // 体
            this.leganime = new PlayerLegAnimetion();
            this.leganime.initAnime(this.sys, syscore, parent, leg, this.nplay, this, this.hedanime.getssBuffer()); // 足
            this.shieldAnime = new PlayerShieldAnimation();
            this.shieldAnime.initAnime(this.sys, syscore, parent, shield, this.nplay, this, this.hedanime.getssBuffer()); // 盾
            this.initAnimeDataPhase2();
            // 位置リセット
            this.leganime.forceUpdate();
            this.bodyanime.forceUpdate();
            this.hedanime.forceUpdate();
            this.shieldAnime.forceUpdate();
            this.bodyanime.getssBuffer().jointToOtherParts(this.Body2LegJoint, this.Leg2BodyJoint);
            this.hedanime.getssBuffer().jointToOtherParts(this.Head2BodyJoint, this.Body2HeadJoint);
        }

        /// <summary>
        /// Arguments are in a, r, g, b order, matching the (1,0,0,0) set in phase 2. The shield is
        /// not tinted.
        /// </summary>
        public void colorBlend(float a, float r, float g, float b)
        {
            this.hedanime.getssBuffer().setColor(a, r, g, b);
            this.bodyanime.getssBuffer().setColor(a, r, g, b);
            this.leganime.getssBuffer().setColor(a, r, g, b);
        }

        /// <summary>
        /// Forwarded unchanged to the Index of head, body and legs; the shield is not included.
        /// </summary>
        public void setWeaponMode(bool fire, bool spaulder)
        {
            this.hedanime.Index.setWeaponModeFlag(fire, spaulder);
            this.bodyanime.Index.setWeaponModeFlag(fire, spaulder);
            this.leganime.Index.setWeaponModeFlag(fire, spaulder);
        }

        /// <summary>
        /// Reads joint objects from the current buffers. Phase 2 calls it, so it must be repeated
        /// whenever the buffers are replaced.
        /// </summary>
        public void setJoin()
        {
            this.Head2BodyJoint = this.hedanime.getssBuffer().getPartsJointObject("jointHead");
            this.Body2HeadJoint = this.bodyanime.getssBuffer().getPartsJointObject("jointHead");
            this.Body2LegJoint = this.bodyanime.getssBuffer().getPartsJointObject("jointLeg");
            this.Leg2BodyJoint = this.leganime.getssBuffer().getPartsJointObject("jointLeg");
        }

        /// <summary>
        /// Also clears subpoint, so callAdherePart and getSubPoint need a later phase 2 before they
        /// can use it again.
        /// </summary>
        public void releaseJoint()
        {
            this.Head2BodyJoint = null;
            this.Body2HeadJoint = null;
            this.Body2LegJoint = null;
            this.Leg2BodyJoint = null;
            this.subpoint = null;
        }

        /// <summary>
        /// When the body reports the shield as visible and a shield is on, the shield is activated
        /// and replays its current state facing v. When the body reports it as not visible, the
        /// shield is deactivated. When it is visible but no shield is on, nothing changes.
        /// </summary>
        private void shieldAnimeCheck(VECTOR_TYPE v)
        {
            if (this.bodyanime.getShieldVisibleMode())
            {
                if (this.shieldAnime.isShieldOn())
                {
                    this.shieldAnime.getssBuffer().setAnimeActive(true);
                    this.shieldAnime.setUnshieldAnimeMode(this.bodyanime.getShieldActiveMode());
                    this.shieldAnime.animetion(PLAYERANIME.non, v, 0, true, Vector3.zero);
                }
            }
            else
            {
                this.shieldAnime.getssBuffer().setAnimeActive(false);
            }
        }

        /// <summary>
        /// 内部でアニメーションするのを防ぐ
        /// </summary>
        public void lockAnime(bool flg = true)
        {
            this.animeLockFlag = flg;
        }

        /// <summary>
        /// set1, set2 and set3 select head, body and legs, and cpal is the priority of this
        /// request. With dynamic true, a part restarts only when isChangeAnime reports a change, so
        /// repeated calls keep a running animation going. With dynamic false, every selected part
        /// restarts.
        /// </summary>
        public void setAnime(PLAYERANIME a, VECTOR_TYPE v, int loop, bool dynamic, Vector3 nor, bool set1 = true, bool set2 = true, bool set3 = true, PLAYER_ANIMETION_LEVEL cpal = PLAYER_ANIMETION_LEVEL.NON, float speed = 1f)
        {
            if (this.animeLockFlag) return;

            // Bike mode: wait becomes anime19 and facing is forced RIGHT. Damage, dead and anime16
            // to anime19 pass through unchanged, and fanfale is forced non-dynamic. Any other
            // animation keeps the legs on anime19 and plays on the body, plus the head only when
            // buffp is a damage or dead state. Example: walk while buffp is wait gives set1 and
            // set3 false, so only the body walks.
            if (this.bikeMode)
            {
                if (a == PLAYERANIME.wait) a = PLAYERANIME.anime19;
                v = VECTOR_TYPE.RIGHT;
                switch (a)
                {
                    case PLAYERANIME.damageB:
                    case PLAYERANIME.damageD:
                    case PLAYERANIME.damageF:
                    case PLAYERANIME.damageU:
                    case PLAYERANIME.dead:
                    case PLAYERANIME.damageBg:
                    case PLAYERANIME.damageBt:
                    case PLAYERANIME.damageDg:
                    case PLAYERANIME.damageDt:
                    case PLAYERANIME.damageFg:
                    case PLAYERANIME.damageFt:
                    case PLAYERANIME.damageUg:
                    case PLAYERANIME.damageUt:
                        break;
                    case PLAYERANIME.anime16:
                    case PLAYERANIME.anime17:
                    case PLAYERANIME.anime18:
                    case PLAYERANIME.anime19:
                        break;
                    case PLAYERANIME.fanfale:
                        dynamic = false;
                        break;
                    default:
                        switch (this.buffp)
                        {
                            case PLAYERANIME.damageB:
                            case PLAYERANIME.damageD:
                            case PLAYERANIME.damageF:
                            case PLAYERANIME.damageU:
                            case PLAYERANIME.dead:
                            case PLAYERANIME.damageBg:
                            case PLAYERANIME.damageBt:
                            case PLAYERANIME.damageDg:
                            case PLAYERANIME.damageDt:
                            case PLAYERANIME.damageFg:
                            case PLAYERANIME.damageFt:
                            case PLAYERANIME.damageUg:
                            case PLAYERANIME.damageUt:
                                set3 = false;
                                break;
                            default:
                                set1 = false;
                                set3 = false;
                                break;
                        }
                        if (this.leganime.isChangeAnime(PLAYERANIME.anime19, v))
                        {
                            this.preLegSet();
                            this.legbuffp = PLAYERANIME.anime19;
                            this.leganime.animetion(PLAYERANIME.anime19, v, 0, true, nor, 0, speed);
                        }
                        break;
                }
            }
            // If all three parts already show this animation and direction, only the shield is
            // refreshed. This happens before the blocking check, so even a blocked request
            // refreshes the shield.
            if (dynamic && this.hedanime.isEqualAnime(a, v) && this.bodyanime.isEqualAnime(a, v) && this.leganime.isEqualAnime(a, v))
            {
                if (a == PLAYERANIME.updown)
                {
                    this.shieldAnimeCheck(VECTOR_TYPE.LEFT);
                }
                else
                {
                    this.shieldAnimeCheck(v);
                }

                return;
            }
            // Requests are ranked by the enum order of PLAYER_ANIMETION_LEVEL. While pal is LEG,
            // nothing is blocked. Calls that leave cpal at its NON default are dropped whenever
            // pal orders above NON and is not LEG.
            if (this.pal != PLAYER_ANIMETION_LEVEL.LEG && this.pal > cpal)
            {
                return;
            }
            // A LEG request during a main or sub attack may change only the legs. JUMPTURN keeps
            // the caller's choices. An ATTACK request over a LEG block leaves the legs alone.
            if (cpal == PLAYER_ANIMETION_LEVEL.LEG && (this.nplay.isMainAttack() || this.nplay.isSubAttack()))
            {
                set1 = false;
                set2 = false;
            }
            else if (cpal == PLAYER_ANIMETION_LEVEL.JUMPTURN)
            {
            }
            else if (cpal == PLAYER_ANIMETION_LEVEL.ATTACK && this.pal == PLAYER_ANIMETION_LEVEL.LEG)
            {
                set3 = false;
            }
            if (set1 && (!dynamic || this.hedanime.isChangeAnime(a, v)))
            {
                this.hedanime.animetion(a, v, loop, dynamic, nor, 0, speed);
            }
            if (set2 && (!dynamic || this.bodyanime.isChangeAnime(a, v)))
            {
                this.bodyanime.animetion(a, v, loop, dynamic, nor, 0, speed);
            }
            if (set3 && (!dynamic || this.leganime.isChangeAnime(a, v)))
            {
                // preLegSet runs before every leg start so the slope angle and diagonal flag are
                // current. legbuffp records what the legs were given.
                this.preLegSet();
                this.legbuffp = a;
                this.leganime.animetion(a, v, loop, dynamic, nor, 0, speed);
            }
            // updown always refreshes the shield facing LEFT; everything else uses the requested
            // direction.
            if (a == PLAYERANIME.updown)
            {
                this.shieldAnimeCheck(VECTOR_TYPE.LEFT);
            }
            else
            {
                this.shieldAnimeCheck(v);
            }
        }

        /// <summary>
        /// Flips facing to the opposite of buffv; any value other than LEFT counts as right and
        /// turns LEFT. Each part restarts its current animation, loop setting and speed in the new
        /// direction from the next frame, so the motion continues. A part whose next frame would
        /// pass its end is finished through checkAnimetionEnd instead.
        /// </summary>
        public void reversal()
        {
            Vector3 nor = this.nplay.getNormal();
            VECTOR_TYPE v;
            NewPlayer.LOOK_MODE look;
            if (this.buffv == VECTOR_TYPE.LEFT)
            {
                v = VECTOR_TYPE.RIGHT;
                look = NewPlayer.LOOK_MODE.RIGHT;
            }
            else
            {
                v = VECTOR_TYPE.LEFT;
                look = NewPlayer.LOOK_MODE.LEFT;
            }
            int headEndFrame = this.hedanime.getssBuffer().getFrameCountInAnimation(this.hedanime.getNowAnimeNo());
            int bodyEndFrame = this.bodyanime.getssBuffer().getFrameCountInAnimation(this.bodyanime.getNowAnimeNo());
            int legEndFrame = this.leganime.getssBuffer().getFrameCountInAnimation(this.leganime.getNowAnimeNo());
            // Example for the head: with 12 frames at frame 5 it restarts at frame 6; at frame 11
            // the next frame is 12, which is at least 12, so the head is ended.
            int headCurFrm = this.hedanime.getssBuffer().getCurrentFrameNo() + 1;
            int atId;
            if (headCurFrm >= headEndFrame)
            {
                this.hedanime.setAnimeEndFlag(true);
                this.hedanime.checkAnimetionEnd(look);
            }
            else
            {
                this.hedanime.getssBuffer().setForceHide(false);
                // Callbacks stay cancelled until resetCallbackActive. The attack serial id is read
                // before the restart and written back after it, so a hit in progress keeps its id.
                this.hedanime.getssBuffer().setCallBackCancel(true);
                atId = (int)this.hedanime.getssBuffer().AttackSerialId;
                this.hedanime.animetion(this.hedanime.getNowAnime(), v, this.hedanime.getLoopSetting(), true, nor, headCurFrm, this.hedanime.getSpeed());
                this.hedanime.getssBuffer().setAttackId(atId);
            }
            int bodyCurFrm = this.bodyanime.getssBuffer().getCurrentFrameNo() + 1;
            if (bodyCurFrm >= bodyEndFrame)
            {
                this.bodyanime.setAnimeEndFlag(true);
                this.bodyanime.checkAnimetionEnd(look);
            }
            else
            {
                this.bodyanime.getssBuffer().setForceHide(false);
                this.bodyanime.getssBuffer().setCallBackCancel(true);
                atId = (int)this.bodyanime.getssBuffer().AttackSerialId;
                this.bodyanime.animetion(this.bodyanime.getNowAnime(), v, this.bodyanime.getLoopSetting(), true, nor, bodyCurFrm, this.bodyanime.getSpeed());
                this.bodyanime.getssBuffer().setAttackId(atId);
            }
            int legCurFrm = this.leganime.getssBuffer().getCurrentFrameNo() + 1;
            // The legs compare with > rather than >=: with 12 frames at frame 11, they restart at
            // frame 12 instead of ending.
            if (legCurFrm > legEndFrame)
            {
                this.leganime.setAnimeEndFlag(true);
                this.leganime.checkAnimetionEnd(look);
            }
            else
            {
                this.leganime.getssBuffer().setForceHide(false);
                this.preLegSet();
                this.leganime.getssBuffer().setCallBackCancel(true);
                atId = (int)this.leganime.getssBuffer().AttackSerialId;
                this.leganime.animetion(this.leganime.getNowAnime(), v, this.leganime.getLoopSetting(), true, nor, legCurFrm, this.leganime.getSpeed());
                this.leganime.getssBuffer().setAttackId(atId);
            }
            // The shield direction follows the body's current animation, with updown forcing LEFT.
            if (this.bodyanime.getNowAnime() == PLAYERANIME.updown)
            {
                this.shieldAnimeCheck(VECTOR_TYPE.LEFT);
            }
            else
            {
                this.shieldAnimeCheck(v);
            }
        }

        /// <summary>
        /// Re-enables callbacks on all four buffers, including the shield, undoing the cancel set
        /// by reversal.
        /// </summary>
        public void resetCallbackActive()
        {
            this.hedanime.getssBuffer().setCallBackCancel(false);
            this.bodyanime.getssBuffer().setCallBackCancel(false);
            this.leganime.getssBuffer().setCallBackCancel(false);
            this.shieldAnime.getssBuffer().setCallBackCancel(false);
        }

        /// <summary>
        /// Takes the angle of the player normal from L2Math.getAngle. When L2Math.circleAbout
        /// accepts it against 135 or 45 with a range of 30, the legs are marked diagonal and a
        /// nanamey action event is queued on every call. The angle is passed to the legs in both
        /// cases.
        /// </summary>
        public void preLegSet()
        {
            float num;
            Vector3 nor = this.nplay.getPlayerNormal(); // 法線の取得
            num = L2Math.getAngle(nor.x, nor.y);
            if (L2Math.circleAbout(num, 135f, 30f) || L2Math.circleAbout(num, 45f, 30f))
            {
                this.sys.addActionEvent(PLAYERACTION.nanamey);
                this.leganime.Nanameflag = true;
            }
            else
            {
                this.leganime.Nanameflag = false;
            }
            this.leganime.setKakudo(num);
        }

        /// <summary>
        /// Only the wait, walk, squatWait and squatWalk leg animations are checked, and a zero
        /// normal is ignored. The angle is updated on every call, but the legs restart only when
        /// the diagonal state flips.
        /// </summary>
        public void checkNanameLeg()
        {
            if (this.leganime.getNowAnime() == PLAYERANIME.wait
                || this.leganime.getNowAnime() == PLAYERANIME.walk
                || this.leganime.getNowAnime() == PLAYERANIME.squatWait
                || this.leganime.getNowAnime() == PLAYERANIME.squatWalk)
            {
                Vector3 nor = this.nplay.getPlayerNormal();
                if (nor == Vector3.zero) return;
                float num = L2Math.getAngle(nor.x, nor.y);
                this.leganime.setKakudo(num);

                if (L2Math.circleAbout(num, 135f, 30f) || L2Math.circleAbout(num, 45f, 30f))
                {
                    if (!this.leganime.Nanameflag)
                    {
                        this.leganime.Nanameflag = true;
                        // Restarts the same leg animation non-dynamically from its current frame,
                        // or from 0 if it has ended, so the slope variant swaps without resetting
                        // the cycle. The nanamey event is queued only when entering the diagonal
                        // state.
                        int frameNo;
                        if (this.leganime.isAnimeEnd()) frameNo = 0;
                        else frameNo = this.leganime.getssBuffer().getCurrentFrameNo();
                        this.leganime.animetion(
                            this.leganime.getNowAnime(),
                            this.leganime.getVector(),
                            0, false,
                            this.nplay.getPlayerNormal(),
                            frameNo);
                        this.sys.addActionEvent(PLAYERACTION.nanamey);
                    }
                }
                else if (this.leganime.Nanameflag)
                {
                    this.leganime.Nanameflag = false;
                    int frameNo;
                    if (this.leganime.isAnimeEnd()) frameNo = 0;
                    else frameNo = this.leganime.getssBuffer().getCurrentFrameNo();
                    this.leganime.animetion(
                        this.leganime.getNowAnime(),
                        this.leganime.getVector(),
                        0, false,
                        this.nplay.getPlayerNormal(),
                        frameNo);
                }
            }
        }

        /// <summary>
        /// True when any of head, body or legs has its end flag set; the shield is not checked.
        /// </summary>
        public bool checkAnimeEndFlg()
        {
            bool b = false;
            b = this.hedanime.getssBuffer().AnimeEndFlag || this.bodyanime.getssBuffer().AnimeEndFlag || this.leganime.getssBuffer().AnimeEndFlag;
            return b;
        }

        /// <summary>
        /// The shield faces LEFT when the look is LEFT or the body plays updown, and RIGHT
        /// otherwise.
        /// </summary>
        public void callAnimeEnd(NewPlayer.LOOK_MODE look_type)
        {
            this.hedanime.checkAnimetionEnd(look_type);
            this.bodyanime.checkAnimetionEnd(look_type);
            this.leganime.checkAnimetionEnd(look_type);

            if (look_type == NewPlayer.LOOK_MODE.LEFT)
            {
                this.shieldAnimeCheck(VECTOR_TYPE.LEFT);
            }
            else if (this.bodyanime.getNowAnime() == PLAYERANIME.updown)
            {
                this.shieldAnimeCheck(VECTOR_TYPE.LEFT);
            }
            else
            {
                this.shieldAnimeCheck(VECTOR_TYPE.RIGHT);
            }
        }

        /// <summary>
        /// The new speed is pushed only when it differs from the stored one. Head, body and legs
        /// are updated; the shield is not.
        /// </summary>
        public void setBaseAnimeSpeed(float anspd)
        {
            if (this.baseAnimeSpeed != anspd)
            {
                this.baseAnimeSpeed = anspd;
                this.hedanime.changeBaseSpeed(this.baseAnimeSpeed);
                this.bodyanime.changeBaseSpeed(this.baseAnimeSpeed);
                this.leganime.changeBaseSpeed(this.baseAnimeSpeed);
            }
        }

        public float getBaseAnimeSpeed()
        {
            return this.baseAnimeSpeed;
        }

        /// <summary>
        /// 0 turns the body's shield mode off; any nonzero byte turns it on. The raw value goes to
        /// the shield part.
        /// </summary>
        public void setShieldMode(byte shieldMode)
        {
            this.shieldAnime.setShield(shieldMode);
            if (shieldMode == 0)
            {
                this.bodyanime.setShieldMode(false);
            }
            else
            {
                this.bodyanime.setShieldMode(true);
            }
        }

        public GameObject getSubPoint()
        {
            return this.subpoint;
        }

        /// <summary>
        /// Needs subpoint, so it can only run after phase 2. The body is joined to the legs before
        /// the head is joined to the body, so the head follows the adjusted body.
        /// </summary>
        public void callAdherePart()
        {
            this.bodyanime.getssBuffer().jointToOtherParts(this.Body2LegJoint, this.Leg2BodyJoint);
            this.hedanime.getssBuffer().jointToOtherParts(this.Head2BodyJoint, this.Body2HeadJoint);

            // A nonzero body flag 0 starts a sub-weapon shot once per latch. The latch is set
            // before any checks, so a shot refused for lack of ammo still consumes the latch until
            // setSubWeaponShotFlag.
            int subWeaponFlag = this.bodyanime.getssBuffer().getAnimeFlag(0);
            if (subWeaponFlag != 0 && !this.issubnext)
            {
                this.issubnext = true;
                // This path fires without checking or spending ammo.
                if (this.sys.getPlayer().isDogooOn())
                {
                    this.nplay.subRun(this.subpoint.transform.position, 0);
                }
                else
                {
                    // When the count for the current sub attack is above zero, one is taken from
                    // the mapped counter (skipped when isSpaSub is true) and the weapon fires. A
                    // weapon missing from the switch leaves sw as NON, so it fires without
                    // spending anything.
                    if (this.sys.getSubWeaponNum(this.nplay.getSubAttackFlag()) > 0)
                    {
                        if (!this.nplay.isSpaSub())
                        {
                            L2Hit.SUBWEAPON sw = L2Hit.SUBWEAPON.NON; // 解放用の武器
                            switch (this.nplay.getSubAttackFlag())
                            {
                                case L2Hit.SUBWEAPON.SUB_BOM:
                                    sw = L2Hit.SUBWEAPON.SUB_BOM_B;
                                    break;
                                case L2Hit.SUBWEAPON.SUB_CHAKURA:
                                    sw = L2Hit.SUBWEAPON.SUB_CHAKURA_B;
                                    break;
                                case L2Hit.SUBWEAPON.SUB_DAICHI:
                                    sw = L2Hit.SUBWEAPON.SUB_DAICHI_B;
                                    break;
                                case L2Hit.SUBWEAPON.SUB_DISK:
                                    sw = L2Hit.SUBWEAPON.SUB_DISK_B;
                                    break;
                                case L2Hit.SUBWEAPON.SUB_GUN:
                                    sw = L2Hit.SUBWEAPON.SUB_GUN_B;
                                    break;
                                case L2Hit.SUBWEAPON.SUB_HATUDAN:
                                    sw = L2Hit.SUBWEAPON.SUB_HATUDAN_B;
                                    break;
                                case L2Hit.SUBWEAPON.SUB_KURUMA:
                                    sw = L2Hit.SUBWEAPON.SUB_KURUMA_B;
                                    break;
                                case L2Hit.SUBWEAPON.SUB_MAKIBI:
                                    sw = L2Hit.SUBWEAPON.SUB_MAKIBI_B;
                                    break;
                                case L2Hit.SUBWEAPON.SUB_SYURIKEN:
                                    sw = L2Hit.SUBWEAPON.SUB_SYURIKEN_B;
                                    break;
                                case L2Hit.SUBWEAPON.SUB_REGUN:
                                    sw = L2Hit.SUBWEAPON.SUB_REGUN;
                                    break;
                            }
                            if (sw != L2Hit.SUBWEAPON.NON)
                            {
                                this.sys.addSubWeaponNum(sw, -1);
                            }
                        }

                        this.nplay.subRun(this.subpoint.transform.position, 0);
                    }
                }
            }
            // Body animation flag 1 is copied on every call, so getAnimeActionFlag always reflects
            // the last callAdherePart.
            this.animeActionFlag = this.bodyanime.getssBuffer().getAnimeFlag(1);

            // A shield that is on is moved to the sub point's full world position, including z.
            if (this.shieldAnime.isShieldOn())
            {
                Vector3 pos = this.subpoint.transform.position;
                float buffAnthorPos_z = this.bodyanime.getssBuffer().MyObject.transform.position.z;
                this.shieldAnime.getssBuffer().MyObject.transform.position = pos;
            }
        }

        public int getAnimeActionFlag()
        {
            return this.animeActionFlag;
        }

        public void setSubWeaponShotFlag()
        {
            this.issubnext = false;
        }

        /// <summary>
        /// Updates head, legs, body and shield, in that order.
        /// </summary>
        public void forceUpdate()
        {
            this.hedanime.forceUpdate();
            this.leganime.forceUpdate();
            this.bodyanime.forceUpdate();
            this.shieldAnime.forceUpdate();
        }

        /// <summary>
        /// Only the selected parts are paused or resumed, and the shield never is. animepuase takes
        /// the flag even when all three part flags are false.
        /// </summary>
        public void puaseAnime(bool flag, bool head = true, bool body = true, bool leg = true)
        {
            this.animepuase = flag;
            if (body) this.bodyanime.getssBuffer().pauseAnime(flag);
            if (leg) this.leganime.getssBuffer().pauseAnime(flag);
            if (head) this.hedanime.getssBuffer().pauseAnime(flag);
        }

        public bool isAnimePuase()
        {
            return this.animepuase;
        }

        /// <summary>
        /// Stops the selected buffers without changing animepuase or any stored animation state.
        /// </summary>
        public void stopAnime(bool head = true, bool body = true, bool leg = true)
        {
            if (head) this.hedanime.getssBuffer().stopAnime();
            if (body) this.bodyanime.getssBuffer().stopAnime();
            if (leg) this.leganime.getssBuffer().stopAnime();
        }

        public PLAYERANIME getNowAnime()
        {
            return this.buffp;
        }

        /// <summary>
        /// Last animation given to the legs through setAnime or bike mode; legs started by the
        /// attack helpers or checkNanameLeg do not change it.
        /// </summary>
        public PLAYERANIME getNowLegAnime()
        {
            return this.legbuffp;
        }

        /// <summary>
        /// True if any one of head, body or legs is currently playing turn.
        /// </summary>
        public bool isTurnNow()
        {
            return (this.hedanime.getNowAnime() == PLAYERANIME.turn
                || this.bodyanime.getNowAnime() == PLAYERANIME.turn
                || this.leganime.getNowAnime() == PLAYERANIME.turn);
        }

        public VECTOR_TYPE getNowVector()
        {
            return this.buffv;
        }

        /// <summary>
        /// Only updates the stored whole-player animation and direction; no part is touched.
        /// </summary>
        public void setNowAnimeBuff(PLAYERANIME a, VECTOR_TYPE v)
        {
            this.buffp = a;
            this.buffv = v;
        }

        /// <summary>
        /// Also writes the head and body's own current animation and direction, so later
        /// isEqualAnime and isChangeAnime checks in setAnime see the attack. The legs are left
        /// unchanged.
        /// </summary>
        public void setNowAnimetionBUffSQW(PLAYERANIME a, VECTOR_TYPE v)
        {
            this.hedanime.setNowAnime(a);
            this.hedanime.setVector(v);
            this.bodyanime.setNowAnime(a);
            this.bodyanime.setVector(v);
            this.buffp = a;
            this.buffv = v;
        }

        /// <summary>
        /// The stored level is compared against cpal in setAnime.
        /// </summary>
        public void setBlock(PLAYER_ANIMETION_LEVEL level)
        {
            this.pal = level;
        }

        public PLAYER_ANIMETION_LEVEL getBlock()
        {
            return this.pal;
        }

        /// <summary>
        /// Crouching starts at once. Standing up happens only when nplay.isSQWEnd() allows it;
        /// otherwise sqw and the player height stay unchanged.
        /// </summary>
        public void setSQW(bool flag)
        {
            bool ret = false;
            if (flag == false)
            {
                ret = this.nplay.isSQWEnd();
                if (ret == true)
                {
                    this.nplay.setSQRHeight(flag);
                    this.sqw = flag;
                }
            }
            else
            {
                this.nplay.setSQRHeight(flag);
                this.sqw = flag;
            }
        }

        public bool getSQW()
        {
            return this.sqw;
        }

        /// <summary>
        /// Hiding affects the shield only when one is on, while unhiding always clears the shield's
        /// hide. hideMode makes setHit a no-op while hidden.
        /// </summary>
        public void hide(bool flag)
        {
            this.hideMode = flag;
            this.hedanime.getssBuffer().setForceHide(flag);
            this.bodyanime.getssBuffer().setForceHide(flag);
            this.leganime.getssBuffer().setForceHide(flag);
            if (flag)
            {
                if (this.shieldAnime.isShieldOn())
                {
                    this.shieldAnime.getssBuffer().setForceHide(flag);
                }
            }
            else
            {
                this.shieldAnime.getssBuffer().setForceHide(flag);
            }
        }

        public void setWhip(bool f)
        {
            this.whip = f;
        }

        public bool getWhip()
        {
            return this.whip;
        }

        /// <summary>
        /// Restarts the combo wait from the current Countup.
        /// </summary>
        public void setNowDcount()
        {
            this.dubleattack_wait_cout = this.sys.Countup;
        }

        /// <summary>
        /// The wait is 4 counts, doubled to 8 when isGuntlet() returns 1. Example: last reset at
        /// 100 with a wait of 4 needs Countup 105, since 104 is not above 104; with the gauntlet it
        /// needs 109. On success the timer restarts and all three flags are set.
        /// </summary>
        public void setCombFlag()
        {
            float backupWaitCount = (float)this.dubleattack_wait_cout;
            float waitTime = 4f;
            if (this.nplay.isGuntlet() == 1f)
            {
                waitTime = (float)(waitTime * 2.0);
            }

            if ((float)this.sys.Countup > backupWaitCount + waitTime)
            {
                this.setNowDcount();
                this.dubleattack_F[0] = true;
                this.dubleattack_F[1] = true;
                this.dubleattack_F[2] = true;
            }
        }

        public void reSetCombFlag()
        {
            this.dubleattack_F[0] = false;
            this.dubleattack_F[1] = false;
            this.dubleattack_F[2] = false;
        }

        /// <summary>
        /// no must be 0, 1 or 2.
        /// </summary>
        public void reSetCombFlag(int no)
        {
            this.dubleattack_F[no] = false;
        }

        public bool getCombFlag(int no)
        {
            return this.dubleattack_F[no];
        }

        /// <summary>
        /// Ignores lockAnime and the blocking level. Head and body start the weapon's animation
        /// non-dynamically with a zero normal. Legs get squatWait with the player normal only when
        /// drawLeg is true, which bike mode turns off. The dogoo beam shares the shuriken
        /// animation.
        /// </summary>
        public void animeSubAttack(VECTOR_TYPE v, int loop = 0, bool drawLeg = false,float speed = 1f, bool dogooOn = false)
        {
            if (this.bikeMode)
            {
                v = VECTOR_TYPE.RIGHT;
                drawLeg = false;
            }

            L2Hit.SUBWEAPON sw;
            if (dogooOn)
            {
                sw = L2Hit.SUBWEAPON.SUB_DOGU_BEAM;
            }
            else
            {
                // Without dogoo, the weapon comes from sys.getSubWeapon(); a weapon with no case
                // below changes nothing.
                sw = this.sys.getSubWeapon();
            }

            switch (sw)
            {
                case L2Hit.SUBWEAPON.SUB_HATUDAN:
                    {
                        this.hedanime.animetion(PLAYERANIME.hatudan, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.hatudan, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.hatudan, v);
                        break;
                    }
                case L2Hit.SUBWEAPON.SUB_SYURIKEN:
                case L2Hit.SUBWEAPON.SUB_KURUMA:
                case L2Hit.SUBWEAPON.SUB_DOGU_BEAM:
                    {
                        this.hedanime.animetion(PLAYERANIME.shuriken, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.shuriken, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.shuriken, v);
                        break;
                    }
                case L2Hit.SUBWEAPON.SUB_DAICHI:
                    {
                        this.hedanime.animetion(PLAYERANIME.yari, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.yari, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.yari, v);
                        break;
                    }
                case L2Hit.SUBWEAPON.SUB_MAKIBI:
                    {
                        this.hedanime.animetion(PLAYERANIME.makibishi, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.makibishi, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.makibishi, v);
                        break;
                    }
                case L2Hit.SUBWEAPON.SUB_CHAKURA:
                    {
                        this.hedanime.animetion(PLAYERANIME.chaklam, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.chaklam, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.chaklam, v);
                        break;
                    }
                case L2Hit.SUBWEAPON.SUB_GUN:
                    {
                        this.hedanime.animetion(PLAYERANIME.gun, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.gun, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.gun, v);
                        break;
                    }
                case L2Hit.SUBWEAPON.SUB_REGUN:
                    {
                        this.hedanime.animetion(PLAYERANIME.gunRe, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.gunRe, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.gunRe, v);
                        break;
                    }
                case L2Hit.SUBWEAPON.SUB_BOM:
                    {
                        // The crouching bomb variant is chosen from sqw, not from drawLeg.
                        if (this.sqw)
                        {
                            this.hedanime.animetion(PLAYERANIME.bombD, v, loop, false, Vector3.zero, 0, speed);
                            this.bodyanime.animetion(PLAYERANIME.bombD, v, loop, false, Vector3.zero, 0, speed);
                            this.setNowAnimetionBUffSQW(PLAYERANIME.bombD, v);
                        }
                        else
                        {
                            this.hedanime.animetion(PLAYERANIME.bomb, v, loop, false, Vector3.zero, 0, speed);
                            this.bodyanime.animetion(PLAYERANIME.bomb, v, loop, false, Vector3.zero, 0, speed);
                            this.setNowAnimetionBUffSQW(PLAYERANIME.bomb, v);
                        }
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        break;
                    }
                // The shield entries only equip shield 1, 2 or 3 and switch on body shield mode;
                // they play no animation and leave buffp unchanged.
                case L2Hit.SUBWEAPON.SUB_SHIELD1:
                    {
                        this.shieldAnime.setShield(1);
                        this.bodyanime.setShieldMode(true);
                        break;
                    }
                case L2Hit.SUBWEAPON.SUB_SHIELD2:
                    {
                        this.shieldAnime.setShield(2);
                        this.bodyanime.setShieldMode(true);
                        break;
                    }
                case L2Hit.SUBWEAPON.SUB_SHIELD3:
                    {
                        this.shieldAnime.setShield(3);
                        this.bodyanime.setShieldMode(true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Same pattern as animeSubAttack for the main weapons: head and body restart
        /// non-dynamically, legs squat only with drawLeg, and the buffers are updated. A weapon
        /// with no case does nothing.
        /// </summary>
        public void animeMainAttack(L2Hit.MAINWEAPON mw, VECTOR_TYPE v, int loop = 0, bool drawLeg = false,float speed = 1f)
        {
            if (this.bikeMode)
            {
                v = VECTOR_TYPE.RIGHT;
                drawLeg = false;
            }

            switch (mw)
            {
                case L2Hit.MAINWEAPON.LWHIP:
                    {
                        this.hedanime.animetion(PLAYERANIME.whip, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.whip, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.whip, v);
                        break;
                    }
                case L2Hit.MAINWEAPON.MWIHP:
                    {
                        this.hedanime.animetion(PLAYERANIME.whip2, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.whip2, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.whip2, v);
                        break;
                    }
                case L2Hit.MAINWEAPON.HWHIP:
                    {
                        this.hedanime.animetion(PLAYERANIME.whip3, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.whip3, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.whip3, v);
                        break;
                    }
                case L2Hit.MAINWEAPON.AXE:
                    {
                        this.hedanime.animetion(PLAYERANIME.axe, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.axe, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.axe, v);
                        break;
                    }
                case L2Hit.MAINWEAPON.KNIFE:
                    {
                        this.hedanime.animetion(PLAYERANIME.knife, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.knife, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.knife, v);
                        break;
                    }
                case L2Hit.MAINWEAPON.RAPIER:
                    {
                        this.hedanime.animetion(PLAYERANIME.rapier, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.rapier, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.rapier, v);
                        break;
                    }
                case L2Hit.MAINWEAPON.SWORD:
                    {
                        this.hedanime.animetion(PLAYERANIME.sword, v, loop, false, Vector3.zero, 0, speed);
                        this.bodyanime.animetion(PLAYERANIME.sword, v, loop, false, Vector3.zero, 0, speed);
                        if (drawLeg) this.leganime.animetion(PLAYERANIME.squatWait, v, loop, false, this.nplay.getPlayerNormal(), 0, speed);
                        this.setNowAnimetionBUffSQW(PLAYERANIME.sword, v);
                        break;
                    }
            }
        }


        /// <summary>
        /// Passes the combo animation and direction straight to the legs, bypassing setAnime's
        /// checks and legbuffp.
        /// </summary>
        public void callLegActionAnime(PLAYERANIME anime, VECTOR_TYPE v)
        {
            this.leganime.setComboAnimation(anime, v);
        }

        /// <summary>
        /// Refreshes all four parts, including the shield.
        /// </summary>
        public void refreshAnimeObject()
        {
            this.hedanime.refreshAnimeObject();
            this.bodyanime.refreshAnimeObject();
            this.leganime.refreshAnimeObject();
            this.shieldAnime.refreshAnimeObject();
        }

        /// <summary>
        /// Forwarded to all four parts unless the player is hidden.
        /// </summary>
        public void setHit()
        {
            if (this.hideMode) return;
            this.hedanime.setHit();
            this.bodyanime.setHit();
            this.leganime.setHit();
            this.shieldAnime.setHit();
        }
    }
}
