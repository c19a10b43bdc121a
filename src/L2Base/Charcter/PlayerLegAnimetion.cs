/*
 * Chooses and chains the player's animation clips. animetion turns a requested PLAYERANIME and a
 * facing into a concrete Index clip and passes it to callAnimetion. For standing, walking,
 * squatting, narrow and item-use poses it also uses the stored kakudo angle to pick a tilted
 * variant. checkAnimetionEnd is polled, and once the current clip has ended it picks the follow-up
 * from the current animation, the look mode, live input and combo flags on pa, then calls
 * animetion again. Idle, turn, squat and weapon-combo sequences chain through these two methods.
 * kakudo must be set through setKakudo before dispatch, and each animetion call ends by writing
 * buffp, buffv and buff_speed, which the wait case reads on the next call.
 */
using UnityEngine;
using L2Base.Charcter;

namespace L2Base.Charcter
{
    /// <summary>
    /// Two fields of its own: kakudo, the angle that the direction-sensitive cases of animetion
    /// read, and naname, which is reached only through Nanameflag and cleared by init. Everything
    /// else it uses (callAnimetion, the buff fields, pa, sys, nplay, getNowAnime, isAnimeEnd,
    /// animeEnd) is not declared in this class and is used as it stands.
    /// </summary>
    public class PlayerLegAnimetion : PlayerAnimetionBase
    {
        // 角度
        private float kakudo;
        // 斜めアニメーションフラグ
        private bool naname;

        /// <summary>
        /// 下半身アニメーションクラス
        /// </summary>
        public PlayerLegAnimetion()
        {
        }

        /// <summary>
        /// 角度を設定する
        /// </summary>
        /// <param name="kaku"></param>
        public void setKakudo(float kaku)
        {
            // The value is stored as given, with no clamping or wrapping, and is read only when
            // animetion next runs a case that checks the angle. A later setKakudo does not change
            // a clip that is already playing; it only affects the next dispatch.
            kakudo = kaku;
        }

        /// <summary>
        /// 斜めアニメーションフラグを返す
        /// </summary>
        public bool Nanameflag
        {
            // Plain read of the stored flag; nothing in this class changes it except the setter
            // below and init, which resets it to false.
            get
            {
                return naname;
            }
            set
            {
                // Assignment only; setting the flag starts no animation and does not change
                // kakudo.
                this.naname = value;
            }
        }

        /// <summary>
        /// 指定したアニメーションを行う
        /// </summary>
        /// <param name="a">指定するアニメーション</param>
        /// <param name="v">ベクトル方向</param>
        /// <param name="loop">行う回数　1以上を指定　1は一回　２は２回</param>
        /// <param name="dynamic">強制上書きフラグ</param>
        /// <param name="nor">地面の法線ベクトル</param>
        /// <param name="start">アニメション開始地点　0～１で指定　（０から１へ移動するごとに１０%移動）</param>
        /// <param name="speed">再生速度</param>
        public override void animetion(PLAYERANIME a, VECTOR_TYPE v, int loop, bool dynamic, Vector3 nor, int start = 0, float speed = 1.0f)
        {
            // Dispatch rule used by almost every case: v equal to VECTOR_TYPE.LEFT selects the L
            // clip, and any other value, RIGHT or non included, selects the R clip. Whatever case
            // runs, the three buff fields are updated after the switch.
            switch (a)
            {
                // fanfale and anime0 to anime19 have a single clip each, so v has no effect on the
                // clip chosen here; it is still stored into buffv afterwards.
                case PLAYERANIME.fanfale:
                    callAnimetion(Index.Fanfale, loop, start, speed);
                    break;
                case PLAYERANIME.anime0:
                    callAnimetion(Index.Anime0, loop, start, speed);
                    break;
                case PLAYERANIME.anime1:
                    callAnimetion(Index.Anime1, loop, start, speed);
                    break;
                case PLAYERANIME.anime2:
                    callAnimetion(Index.Anime2, loop, start, speed);
                    break;
                case PLAYERANIME.anime3:
                    callAnimetion(Index.Anime3, loop, start, speed);
                    break;
                case PLAYERANIME.anime4:
                    callAnimetion(Index.Anime4, loop, start, speed);
                    break;
                case PLAYERANIME.anime5:
                    callAnimetion(Index.Anime5, loop, start, speed);
                    break;
                case PLAYERANIME.anime6:
                    callAnimetion(Index.Anime6, loop, start, speed);
                    break;
                case PLAYERANIME.anime7:
                    callAnimetion(Index.Anime7, loop, start, speed);
                    break;
                case PLAYERANIME.anime8:
                    callAnimetion(Index.Anime8, loop, start, speed);
                    break;
                case PLAYERANIME.anime9:
                    callAnimetion(Index.Anime9, loop, start, speed);
                    break;
                case PLAYERANIME.anime10:
                    callAnimetion(Index.Anime10, loop, start, speed);
                    break;
                case PLAYERANIME.anime11:
                    callAnimetion(Index.Anime11, loop, start, speed);
                    break;
                case PLAYERANIME.anime12:
                    callAnimetion(Index.Anime12, loop, start, speed);
                    break;
                case PLAYERANIME.anime13:
                    callAnimetion(Index.Anime13, loop, start, speed);
                    break;
                case PLAYERANIME.anime14:
                    callAnimetion(Index.Anime14, loop, start, speed);
                    break;
                case PLAYERANIME.anime15:
                    callAnimetion(Index.Anime15, loop, start, speed);
                    break;
                case PLAYERANIME.anime16:
                    callAnimetion(Index.Anime16, loop, start, speed);
                    break;
                case PLAYERANIME.anime17:
                    callAnimetion(Index.Anime17, loop, start, speed);
                    break;
                case PLAYERANIME.anime18:
                    callAnimetion(Index.Anime18, loop, start, speed);
                    break;
                case PLAYERANIME.anime19:
                    callAnimetion(Index.Anime19, loop, start, speed);
                    break;
                // From here on most cases are two-way direction pairs that differ only in the
                // Index chosen; loop, start and speed are always passed through unchanged to
                // callAnimetion.
                case PLAYERANIME.jumpSlip:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.JumpSlipL, loop, start, speed);
                    else
                        callAnimetion(Index.JumpSlipR, loop, start, speed);
                    break;
                // Each damage kind has its own left/right pair of clips; damageBt, damageBg and
                // the rest are distinct requests and do not share clips with the plain damageB,
                // damageD, damageF and damageU cases further down.
                case PLAYERANIME.damageBt:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageBLt, loop, start, speed);
                    else
                        callAnimetion(Index.DamageBRt, loop, start, speed);
                    break;
                case PLAYERANIME.damageBg:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageBLg, loop, start, speed);
                    else
                        callAnimetion(Index.DamageBRg, loop, start, speed);
                    break;
                case PLAYERANIME.damageDt:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageDLt, loop, start, speed);
                    else
                        callAnimetion(Index.DamageDRt, loop, start, speed);
                    break;
                case PLAYERANIME.damageDg:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageDLg, loop, start, speed);
                    else
                        callAnimetion(Index.DamageDRg, loop, start, speed);
                    break;
                case PLAYERANIME.damageFt:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageFLt, loop, start, speed);
                    else
                        callAnimetion(Index.DamageFRt, loop, start, speed);
                    break;
                case PLAYERANIME.damageFg:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageFLg, loop, start, speed);
                    else
                        callAnimetion(Index.DamageFRg, loop, start, speed);
                    break;
                case PLAYERANIME.damageUt:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageULt, loop, start, speed);
                    else
                        callAnimetion(Index.DamageURt, loop, start, speed);
                    break;
                case PLAYERANIME.damageUg:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageULg, loop, start, speed);
                    else
                        callAnimetion(Index.DamageURg, loop, start, speed);
                    break;
                // The three item-pickup requests have one clip each and ignore v. The getItemEndL
                // clip is also what checkAnimetionEnd chains to after either start clip.
                case PLAYERANIME.getItemStartJ:
                    callAnimetion(Index.GetItemStartJ, loop, start, speed);
                    break;
                case PLAYERANIME.getItemStartL:
                    callAnimetion(Index.GetItemStartL, loop, start, speed);
                    break;
                case PLAYERANIME.getItemEndL:
                    callAnimetion(Index.GetItemEndL, loop, start, speed);
                    break;
                // useItem only plays its own clip when the angle is outside both tilted ranges.
                // Inside them it borrows the tilted wait clips, so the pose matches wait at the
                // same angle; the UseItem clip itself has no left or right version.
                case PLAYERANIME.useItem:
                    if (v == VECTOR_TYPE.LEFT)
                    {
                        // The 135 test runs first, so if an angle ever satisfies both circleAbout
                        // checks the 135 branch wins. The same order holds for every
                        // angle-sensitive case in this method.
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.WaitDL, loop, start, speed);
                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.WaitUL, loop, start, speed);
                        }
                        else
                        {
                            callAnimetion(Index.UseItem, loop, start, speed);
                        }
                    }
                    else
                    {
                        // The right side mirrors the tilt. An angle near 135 gives the U clip here
                        // but the D clip when facing left, and near 45 it gives D here but U on
                        // the left. For example, kakudo 135 picks WaitDL facing left and WaitUR
                        // facing right.
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.WaitUR, loop, start, speed);
                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.WaitDR, loop, start, speed);
                        }
                        else
                        {
                            callAnimetion(Index.UseItem, loop, start, speed);
                        }
                    }
                    break;
                // The three swim-stream requests are plain direction pairs with no angle check,
                // unlike walk and wait.
                case PLAYERANIME.swimStream1:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SwimStream1L, loop, start, speed);
                    else
                        callAnimetion(Index.SwimStream1R, loop, start, speed);
                    break;
                case PLAYERANIME.swimStream2:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SwimStream2L, loop, start, speed);
                    else
                        callAnimetion(Index.SwimStream2R, loop, start, speed);
                    break;
                case PLAYERANIME.swimStreamUD:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SwimStreamUDL, loop, start, speed);
                    else
                        callAnimetion(Index.SwimStreamUDR, loop, start, speed);
                    break;
                // shieldBreak, slipDown, dash, dashEnd and slip are straight direction pairs.
                // checkAnimetionEnd has no case for them, so when they end it leaves them as they
                // are and chains nothing.
                case PLAYERANIME.shieldBreak:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.ShieldBreakL, loop, start, speed);
                    else
                        callAnimetion(Index.ShieldBreakR, loop, start, speed);
                    break;
                case PLAYERANIME.slipDown:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SlipDownL, loop, start, speed);
                    else
                        callAnimetion(Index.SlipDownR, loop, start, speed);
                    break;
                case PLAYERANIME.dash:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DashL, loop, start, speed);
                    else
                        callAnimetion(Index.DashR, loop, start, speed);
                    break;
                case PLAYERANIME.dashEnd:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DashEndL, loop, start, speed);
                    else
                        callAnimetion(Index.DashEndR, loop, start, speed);
                    break;
                case PLAYERANIME.slip:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SlipL, loop, start, speed);
                    else
                        callAnimetion(Index.SlipR, loop, start, speed);
                    break;
                // updownEnd is recorded in buffp like every request, and the wait case below
                // checks for it to decide whether to skip a wait request.
                case PLAYERANIME.updownEnd:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.UpdownEndL, loop, start, speed);
                    else
                        callAnimetion(Index.UpdownEndR, loop, start, speed);
                    break;
                case PLAYERANIME.slipRun:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SlipRunL, loop, start, speed);
                    else
                        callAnimetion(Index.SlipRunR, loop, start, speed);
                    break;
                case PLAYERANIME.slide:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SlideL, loop, start, speed);
                    else
                        callAnimetion(Index.SlideR, loop, start, speed);
                    break;
                // slipFall is the only case in this method with a side effect beyond starting a
                // clip: it plays a sound effect first.
                case PLAYERANIME.slipFall:
                    // Sound effect 227 is played on the player object from sys.getPlayer(), for
                    // both directions, and before callAnimetion, so the sound starts even if the
                    // clip request does nothing.
                    sys.getL2SystemCore().seManager.playSE(sys.getPlayer().gameObject, 227);
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SlipFallL, loop, start, speed);
                    else
                        callAnimetion(Index.SlipFallR, loop, start, speed);
                    break;
                case PLAYERANIME.swim:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SwimL, loop, start, speed);
                    else
                        callAnimetion(Index.SwimR, loop, start, speed);
                    break;
                case PLAYERANIME.jumpFalldown:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.JumpFalldownL, loop, start, speed);
                    else
                        callAnimetion(Index.JumpFalldownR, loop, start, speed);
                    break;
                // The glap family has five separate requests, each with its own direction pair. On
                // end, checkAnimetionEnd chains glap to glapEnd and glapJump to jumpDown; the
                // others are left alone.
                case PLAYERANIME.glap:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.GlapL, loop, start, speed);
                    else
                        callAnimetion(Index.GlapR, loop, start, speed);
                    break;
                case PLAYERANIME.glapPre:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.GlapPreL, loop, start, speed);
                    else
                        callAnimetion(Index.GlapPreR, loop, start, speed);
                    break;
                case PLAYERANIME.glapEnd:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.GlapEndL, loop, start, speed);
                    else
                        callAnimetion(Index.GlapEndR, loop, start, speed);
                    break;
                case PLAYERANIME.glapJump:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.GlapJumpL, loop, start, speed);
                    else
                        callAnimetion(Index.GlapJumpR, loop, start, speed);
                    break;
                case PLAYERANIME.glapSlide:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.GlapSlideL, loop, start, speed);
                    else
                        callAnimetion(Index.GlapSlideR, loop, start, speed);
                    break;
                // push and cantPush are simple direction pairs with no angle test.
                case PLAYERANIME.push:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.PushL, loop, start, speed);
                    else
                        callAnimetion(Index.PushR, loop, start, speed);
                    break;
                case PLAYERANIME.cantPush:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.CantPushL, loop, start, speed);
                    else
                        callAnimetion(Index.CantPushR, loop, start, speed);
                    break;
                // The ranged and thrown weapon requests from shuriken to bomb are direction pairs.
                // checkAnimetionEnd sends every one of them back to wait when its clip ends.
                case PLAYERANIME.shuriken:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.ShurikenL, loop, start, speed);
                    else
                        callAnimetion(Index.ShurikenR, loop, start, speed);
                    break;
                case PLAYERANIME.yari:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.YariL, loop, start, speed);
                    else
                        callAnimetion(Index.YariR, loop, start, speed);
                    break;
                case PLAYERANIME.yariU:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.YariUL, loop, start, speed);
                    else
                        callAnimetion(Index.YariUR, loop, start, speed);
                    break;
                case PLAYERANIME.yariN:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.YariNL, loop, start, speed);
                    else
                        callAnimetion(Index.YariNR, loop, start, speed);
                    break;
                case PLAYERANIME.hatudan:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.HatudanL, loop, start, speed);
                    else
                        callAnimetion(Index.HatudanR, loop, start, speed);
                    break;
                case PLAYERANIME.makibishi:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.MakibishiL, loop, start, speed);
                    else
                        callAnimetion(Index.MakibishiR, loop, start, speed);
                    break;
                case PLAYERANIME.chaklam:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.ChaklamL, loop, start, speed);
                    else
                        callAnimetion(Index.ChaklamR, loop, start, speed);
                    break;
                case PLAYERANIME.gun:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.GunL, loop, start, speed);
                    else
                        callAnimetion(Index.GunR, loop, start, speed);
                    break;
                case PLAYERANIME.gunRe:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.GunReL, loop, start, speed);
                    else
                        callAnimetion(Index.GunReR, loop, start, speed);
                    break;
                case PLAYERANIME.bomb:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.BombL, loop, start, speed);
                    else
                        callAnimetion(Index.BombR, loop, start, speed);
                    break;
                // bombD has no clip of its own; it reuses the SquatWait pair, which squatStart
                // also uses. Because buffp still records bombD, checkAnimetionEnd treats it as a
                // weapon animation and returns to wait, not to squatWait.
                case PLAYERANIME.bombD:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SquatWaitL, loop, start, speed);
                    else
                        callAnimetion(Index.SquatWaitR, loop, start, speed);
                    break;
                // turnWait follows the same tilt rules as wait and falls back to the TurnWait pair
                // only when the angle is in neither range. A turn that ends at a tilted angle
                // therefore looks the same as a tilted wait.
                case PLAYERANIME.turnWait:
                    if (v == VECTOR_TYPE.LEFT)
                    {
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.WaitDL, loop, start, speed);
                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.WaitUL, loop, start, speed);
                        }
                        else
                        {
                            callAnimetion(Index.TurnWaitL, loop, start, speed);
                        }
                    }
                    else
                    {
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.WaitUR, loop, start, speed);
                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.WaitDR, loop, start, speed);
                        }
                        else
                        {
                            callAnimetion(Index.TurnWaitR, loop, start, speed);
                        }
                    }
                    break;

                // narrowUp and narrowDown force one tilt whatever kakudo is. The narrow case
                // further down reaches the same clips when the angle falls in a tilted range.
                case PLAYERANIME.narrowUp:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.NarrowUpL, loop, start, speed);
                    else
                        callAnimetion(Index.NarrowUpR, loop, start, speed);
                    break;
                case PLAYERANIME.narrowDown:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.NarrowDownL, loop, start, speed);
                    else
                        callAnimetion(Index.NarrowDownR, loop, start, speed);
                    break;

                // lookup is a plain direction pair, and it is not in checkAnimetionEnd, so it
                // chains to nothing when its clip ends.
                case PLAYERANIME.lookup:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.LookupL, loop, start, speed);
                    else
                        callAnimetion(Index.LookupR, loop, start, speed);
                    break;
                // The three death requests each have a direction pair. checkAnimetionEnd
                // deliberately does nothing for them, so a death clip is never replaced by a
                // follow-up.
                case PLAYERANIME.dead:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DeadL, loop, start, speed);
                    else
                        callAnimetion(Index.DeadR, loop, start, speed);
                    break;
                case PLAYERANIME.dead_water:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DeadL_water, loop, start, speed);
                    else
                        callAnimetion(Index.DeadR_water, loop, start, speed);
                    break;
                case PLAYERANIME.dead_magma:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DeadL_magma, loop, start, speed);
                    else
                        callAnimetion(Index.DeadR_magma, loop, start, speed);
                    break;

                // axe has only a start clip and an end clip. checkAnimetionEnd always moves axe to
                // axeend without checking the combo flag, so axe has no combo branch.
                case PLAYERANIME.axe:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.AxeL, loop, start, speed);
                    else
                        callAnimetion(Index.AxeR, loop, start, speed);
                    break;
                case PLAYERANIME.axeend:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.AxeLend, loop, start, speed);
                    else
                        callAnimetion(Index.AxeRend, loop, start, speed);
                    break;

                // Each whip level (whip, whip2, whip3) has a start clip, an end clip and two combo
                // clips, each split left and right. The combo order between them is decided in
                // checkAnimetionEnd, not here.
                case PLAYERANIME.whip:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipL, loop, start, speed);
                    else
                        callAnimetion(Index.WhipR, loop, start, speed);
                    break;
                case PLAYERANIME.whipend:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipLend, loop, start, speed);
                    else
                        callAnimetion(Index.WhipRend, loop, start, speed);
                    break;
                case PLAYERANIME.whipCon1:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipCon1L, loop, start, speed);
                    else
                        callAnimetion(Index.WhipCon1R, loop, start, speed);
                    break;
                case PLAYERANIME.whipCon2:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipCon2L, loop, start, speed);
                    else
                        callAnimetion(Index.WhipCon2R, loop, start, speed);
                    break;
                case PLAYERANIME.whip2:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipL2, loop, start, speed);
                    else
                        callAnimetion(Index.WhipR2, loop, start, speed);
                    break;
                case PLAYERANIME.whip2end:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipL2end, loop, start, speed);
                    else
                        callAnimetion(Index.WhipR2end, loop, start, speed);
                    break;
                case PLAYERANIME.whip2Con1:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipCon1L2, loop, start, speed);
                    else
                        callAnimetion(Index.WhipCon1R2, loop, start, speed);
                    break;
                case PLAYERANIME.whip2Con2:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipCon2L2, loop, start, speed);
                    else
                        callAnimetion(Index.WhipCon2R2, loop, start, speed);
                    break;
                case PLAYERANIME.whip3:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipL3, loop, start, speed);
                    else
                        callAnimetion(Index.WhipR3, loop, start, speed);
                    break;
                case PLAYERANIME.whip3end:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipL3end, loop, start, speed);
                    else
                        callAnimetion(Index.WhipR3end, loop, start, speed);
                    break;
                case PLAYERANIME.whip3Con1:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipCon1L3, loop, start, speed);
                    else
                        callAnimetion(Index.WhipCon1R3, loop, start, speed);
                    break;
                case PLAYERANIME.whip3Con2:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WhipCon2L3, loop, start, speed);
                    else
                        callAnimetion(Index.WhipCon2R3, loop, start, speed);
                    break;

                // knife is the only weapon with three combo clips. The chain in checkAnimetionEnd
                // runs knife, knifeCon2, knifeCon3, knifeCon1, then knifeCon2 again.
                case PLAYERANIME.knife:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.KnifeL, loop, start, speed);
                    else
                        callAnimetion(Index.KnifeR, loop, start, speed);
                    break;
                case PLAYERANIME.knifeend:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.KnifeLend, loop, start, speed);
                    else
                        callAnimetion(Index.KnifeRend, loop, start, speed);
                    break;
                case PLAYERANIME.knifeCon1:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.KnifeCon1L, loop, start, speed);
                    else
                        callAnimetion(Index.KnifeCon1R, loop, start, speed);
                    break;
                case PLAYERANIME.knifeCon2:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.KnifeCon2L, loop, start, speed);
                    else
                        callAnimetion(Index.KnifeCon2R, loop, start, speed);
                    break;
                case PLAYERANIME.knifeCon3:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.KnifeCon3L, loop, start, speed);
                    else
                        callAnimetion(Index.KnifeCon3R, loop, start, speed);
                    break;

                // rapier and sword each have a start clip, an end clip and two combo clips. Their
                // chaining matches the whip family: the start clip and Con1 lead to Con2, and Con2
                // leads back to Con1.
                case PLAYERANIME.rapier:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.RapierL, loop, start, speed);
                    else
                        callAnimetion(Index.RapierR, loop, start, speed);
                    break;
                case PLAYERANIME.rapierend:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.RapierLend, loop, start, speed);
                    else
                        callAnimetion(Index.RapierRend, loop, start, speed);
                    break;
                case PLAYERANIME.rapierCon1:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.RapierCon1L, loop, start, speed);
                    else
                        callAnimetion(Index.RapierCon1R, loop, start, speed);
                    break;
                case PLAYERANIME.rapierCon2:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.RapierCon2L, loop, start, speed);
                    else
                        callAnimetion(Index.RapierCon2R, loop, start, speed);
                    break;

                case PLAYERANIME.sword:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SwordL, loop, start, speed);
                    else
                        callAnimetion(Index.SwordR, loop, start, speed);
                    break;
                case PLAYERANIME.swordend:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SwordLend, loop, start, speed);
                    else
                        callAnimetion(Index.SwordRend, loop, start, speed);
                    break;
                case PLAYERANIME.swordCon1:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SwordCon1L, loop, start, speed);
                    else
                        callAnimetion(Index.SwordCon1R, loop, start, speed);
                    break;
                case PLAYERANIME.swordCon2:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SwordCon2L, loop, start, speed);
                    else
                        callAnimetion(Index.SwordCon2R, loop, start, speed);
                    break;

                // narrow is angle-sensitive like walk. A tilted angle plays the narrowDown or
                // narrowUp clip instead of the level narrow clip, with the same left/right
                // mirroring as the other angle cases.
                case PLAYERANIME.narrow:
                    if (v == VECTOR_TYPE.LEFT)
                    {
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.NarrowDownL, loop, start, speed);
                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.NarrowUpL, loop, start, speed);
                        }
                        else
                        {
                            callAnimetion(Index.NarrowL, loop, start, speed);
                        }
                    }
                    else
                    {
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.NarrowUpR, loop, start, speed);
                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.NarrowDownR, loop, start, speed);
                        }
                        else
                        {
                            callAnimetion(Index.NarrowR, loop, start, speed);
                        }
                    }
                    break;
                // walk picks among three clips per side from kakudo; the walkD and walkU requests
                // below skip the angle test and force one tilt.
                case PLAYERANIME.walk:
                    if (v == VECTOR_TYPE.LEFT)
                    {
                        
                        // For example, kakudo 140, if circleAbout counts it within 30 of 135,
                        // plays WalkDL facing left. kakudo 40 plays WalkUL, and an angle in
                        // neither range plays the level WalkL.
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.WalkDL, loop, start, speed);
                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.WalkUL, loop, start, speed);
                        }
                        else
                        {
                            callAnimetion(Index.WalkL, loop, start, speed);
                        }
                    }
                    else
                    {
                        // Right-facing walk uses the mirrored mapping: near 135 gives WalkUR and
                        // near 45 gives WalkDR.
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.WalkUR, loop, start, speed);
                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.WalkDR, loop, start, speed);
                        }
                        else
                        {
                            callAnimetion(Index.WalkR, loop, start, speed);
                        }

                    }
                    break;
                // walkD and walkU ignore kakudo. The same names are produced by walk only when the
                // angle tests match, so callers that already know the tilt can use these directly.
                case PLAYERANIME.walkD:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WalkDL, loop, start, speed);
                    else
                        callAnimetion(Index.WalkDR, loop, start, speed);
                    break;
                case PLAYERANIME.walkU:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.WalkUL, loop, start, speed);
                    else
                        callAnimetion(Index.WalkUR, loop, start, speed);
                    break;
                // wait is the only case that can start no clip at all. It reads the previous
                // request saved in buffp and buffv before this call overwrites them.
                case PLAYERANIME.wait:
                    // The skip happens when the previous request was updownEnd and the facing is
                    // unchanged or was non. Example: updownEnd LEFT then wait LEFT plays nothing,
                    // but buffp becomes wait, so a second wait LEFT does play WaitL or a tilted
                    // wait clip. A wait RIGHT after updownEnd LEFT is not skipped.
                    if ((v == buffv || buffv == VECTOR_TYPE.non) && buffp == PLAYERANIME.updownEnd)
                    {
                    }
                    else
                    {
                        // Left-facing wait uses the tilt mapping shared with useItem and turnWait:
                        // near 135 plays WaitDL, near 45 plays WaitUL, otherwise WaitL.
                        if (v == VECTOR_TYPE.LEFT)
                        {
                            if (L2Math.circleAbout(kakudo, 135, 30))
                            {
                                callAnimetion(Index.WaitDL, loop, start, speed);

                            }
                            else if (L2Math.circleAbout(kakudo, 45, 30))
                            {
                                callAnimetion(Index.WaitUL, loop, start, speed);

                            }
                            else
                            {
                                callAnimetion(Index.WaitL, loop, start, speed);

                            }
                        }
                        else
                        {
                            // Mirrored for any non-LEFT facing: near 135 plays WaitUR, near 45
                            // plays WaitDR, otherwise WaitR.
                            if (L2Math.circleAbout(kakudo, 135, 30))
                            {
                                callAnimetion(Index.WaitUR, loop, start, speed);

                            }
                            else if (L2Math.circleAbout(kakudo, 45, 30))
                            {
                                callAnimetion(Index.WaitDR, loop, start, speed);

                            }
                            else
                            {
                                callAnimetion(Index.WaitR, loop, start, speed);

                            }
                        }
                    }
                    break;
                // narrowTurn and turn are direction pairs. When turn ends, checkAnimetionEnd goes
                // to turnWait or walk depending on the horizontal axis; narrowTurn has no case
                // there.
                case PLAYERANIME.narrowTurn:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.NarrowTurnL, loop, start, speed);
                    else
                        callAnimetion(Index.NarrowTurnR, loop, start, speed);
                    break;
                case PLAYERANIME.turn:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.TurnL, loop, start, speed);
                    else
                        callAnimetion(Index.TurnR, loop, start, speed);
                    break;
                // The jump requests from jumpStart to jumpFall are direction pairs. On end,
                // jumpStart, jumpTop, jumpUp1, jumpUp2, jumpEnd and jumpDown all return to wait,
                // while jumpFall has no follow-up.
                case PLAYERANIME.jumpStart:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.JumpStartL, loop, start, speed);
                    else
                        callAnimetion(Index.JumpStartR, loop, start, speed);
                    break;
                case PLAYERANIME.jumpTop:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.JumpTopL, loop, start, speed);
                    else
                        callAnimetion(Index.JumpTopR, loop, start, speed);
                    break;
                case PLAYERANIME.jumpUp1:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.JumpUp1L, loop, start, speed);
                    else
                        callAnimetion(Index.JumpUp1R, loop, start, speed);
                    break;
                case PLAYERANIME.jumpUp2:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.JumpUp2L, loop, start, speed);
                    else
                        callAnimetion(Index.JumpUp2R, loop, start, speed);
                    break;
                case PLAYERANIME.jumpEnd:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.JumpEndL, loop, start, speed);
                    else
                        callAnimetion(Index.JumpEndR, loop, start, speed);
                    break;
                case PLAYERANIME.jumpDown:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.JumpDownL, loop, start, speed);
                    else
                        callAnimetion(Index.JumpDownR, loop, start, speed);
                    break;
                case PLAYERANIME.jumpFall:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.JumpFallL, loop, start, speed);
                    else
                        callAnimetion(Index.JumpFallR, loop, start, speed);
                    break;
                // updown has a single clip and ignores v.
                case PLAYERANIME.updown:
                    callAnimetion(Index.Updown, loop, start, speed);
                    break;
                // waitUpdown and waitUpdownEnd map to the same WaitUpdown pair. The two requests
                // differ only in how checkAnimetionEnd alternates between them: waitUpdown is
                // chained with loop 0 and waitUpdownEnd with loop 1.
                case PLAYERANIME.waitUpdown:
                    if (v == VECTOR_TYPE.LEFT)
                    {
                        callAnimetion(Index.WaitUpdownL, loop, start, speed);
                    }
                    else
                    {
                        callAnimetion(Index.WaitUpdownR, loop, start, speed);
                    }

                    break;
                case PLAYERANIME.waitUpdownEnd:
                    if (v == VECTOR_TYPE.LEFT)
                    {
                        callAnimetion(Index.WaitUpdownL, loop, start, speed);
                    }
                    else
                    {
                        callAnimetion(Index.WaitUpdownR, loop, start, speed);
                    }
                    break;
                // Plain damage pairs, kept apart from the t and g damage variants earlier in the
                // switch.
                case PLAYERANIME.damageB:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageBL, loop, start, speed);
                    else
                        callAnimetion(Index.DamageBR, loop, start, speed);
                    break;
                case PLAYERANIME.damageD:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageDL, loop, start, speed);
                    else
                        callAnimetion(Index.DamageDR, loop, start, speed);
                    break;
                case PLAYERANIME.damageF:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageFL, loop, start, speed);
                    else
                        callAnimetion(Index.DamageFR, loop, start, speed);
                    break;
                case PLAYERANIME.damageU:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.DamageUL, loop, start, speed);
                    else
                        callAnimetion(Index.DamageUR, loop, start, speed);
                    break;
                // squatStart plays the level squat-wait clip whatever the angle, while squatWait
                // below can choose a tilted version. On end, checkAnimetionEnd moves squatStart to
                // squatWait, which applies the tilt.
                case PLAYERANIME.squatStart:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SquatWaitL, loop, start, speed);
                    else
                        callAnimetion(Index.SquatWaitR, loop, start, speed);
                    break;
                // squatWait uses the same tilt rule and mirroring as wait, but with the SquatWait
                // clip set.
                case PLAYERANIME.squatWait:
                    if (v == VECTOR_TYPE.LEFT)
                    {
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.SquatWaitDL, loop, start, speed);

                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.SquatWaitUL, loop, start, speed);

                        }
                        else
                        {
                            callAnimetion(Index.SquatWaitL, loop, start, speed);
                        }
                    }
                    else
                    {
                        if (L2Math.circleAbout(kakudo, 135, 30))
                        {
                            callAnimetion(Index.SquatWaitUR, loop, start, speed);

                        }
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                        {
                            callAnimetion(Index.SquatWaitDR, loop, start, speed);

                        }
                        else
                        {
                            callAnimetion(Index.SquatWaitR, loop, start, speed);
                        }
                    }
                    break;
                // squatWalk follows the same three-way angle choice as walk, using the SquatWalk
                // clips.
                case PLAYERANIME.squatWalk:
                    if (v == VECTOR_TYPE.LEFT)
                    {
                        if (L2Math.circleAbout(kakudo, 135, 30))
                            callAnimetion(Index.SquatWalkDL, loop, start, speed);
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                            callAnimetion(Index.SquatWalkUL, loop, start, speed);
                        else
                            callAnimetion(Index.SquatWalkL, loop, start, speed);
                    }
                    else
                    {
                        if (L2Math.circleAbout(kakudo, 135, 30))
                            callAnimetion(Index.SquatWalkUR, loop, start, speed);
                        else if (L2Math.circleAbout(kakudo, 45, 30))
                            callAnimetion(Index.SquatWalkDR, loop, start, speed);
                        else
                            callAnimetion(Index.SquatWalkR, loop, start, speed);
                    }
                    break;
                // squatWalkD and squatWalkU force the tilted squat-walk clip without reading
                // kakudo.
                case PLAYERANIME.squatWalkD:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SquatWalkDL, loop, start, speed);
                    else
                        callAnimetion(Index.SquatWalkDR, loop, start, speed);
                    break;
                case PLAYERANIME.squatWalkU:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SquatWalkUL, loop, start, speed);
                    else
                        callAnimetion(Index.SquatWalkUR, loop, start, speed);
                    break;
                // squatTurn is a plain pair. When it ends, checkAnimetionEnd reads the left and
                // right keys to choose squatWait or squatWalk.
                case PLAYERANIME.squatTurn:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.SquatTurnL, loop, start, speed);
                    else
                        callAnimetion(Index.SquatTurnR, loop, start, speed);
                    break;
                // omori is a direction pair that checkAnimetionEnd never chains away from, so the
                // clip is left in place when it ends.
                case PLAYERANIME.omori:
                    if (v == VECTOR_TYPE.LEFT)
                        callAnimetion(Index.OmoriL, loop, start, speed);
                    else
                        callAnimetion(Index.OmoriR, loop, start, speed);
                    break;
                // enter has one clip and ignores v. On end it returns to wait in the chosen look
                // direction.
                case PLAYERANIME.enter:
                    callAnimetion(Index.Enter, loop, start, speed);
                    break;
                // Any PLAYERANIME value with no case above falls back to the level wait clip for
                // the facing. The kakudo tilt is not applied, and the updownEnd skip rule of the
                // wait case does not apply.
                default:
                    if (v == VECTOR_TYPE.LEFT)
                    {
                        callAnimetion(Index.WaitL, loop, start, speed);

                    }
                    else
                    {
                        callAnimetion(Index.WaitR, loop, start, speed);


                    }
                    break;
            }
            // Runs after every case, including a skipped wait, so buffp, buffv and buff_speed
            // always describe the last request, not the last clip actually started.
            buffp = a;
            buffv = v;
            buff_speed = speed;
        }

        /// <summary>
        /// 初期化大理
        /// </summary>
        public override void init()
        {
            // Resets only this class's own two fields. The buff fields and any clip already
            // playing are left as they are.
            kakudo = 0.0f;
            naname = false;
        }

        /// <summary>
        ///アニメーションが終わったかをチェックし、
        ///　アニメーションをループさせる
        /// </summary>
        public override void checkAnimetionEnd(NewPlayer.LOOK_MODE look_type)
        {
            // The follow-up logic runs either when isAnimeEnd() reports the clip has ended or when
            // the animeEnd flag was set. The flag is cleared first so one end event triggers only
            // one transition.
            if (isAnimeEnd() || animeEnd)
            {
                // アニメーション終了フラグをリセットする
                animeEnd = false;
                // pa.preLegSet() runs before any follow-up is chosen, so it runs even for
                // animations such as omori, the death clips and the default case, which start
                // nothing new.
                pa.preLegSet();
                // アニメーションをループさせる
                if (look_type == NewPlayer.LOOK_MODE.LEFT)
                {
                    // アニメーションごとにループの仕方が変わる
                    switch (getNowAnime())
                    {
                        // omori keeps its clip; no follow-up is started.
                        case PLAYERANIME.omori:
                            break;
                        // After a turn wait, a horizontal axis value of exactly 0.0f settles into
                        // wait. Any other value, however small, starts walking through
                        // narrowAnimetion instead of animetion.
                        case PLAYERANIME.turnWait:
                            if (sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0.0f)
                            {
                                animetion(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());
                            }
                            else
                            {
                                narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());

                            }
                            break;
                        // A finished turn goes to turnWait as a single play (loop 1) when there is
                        // no horizontal input, otherwise straight to walk through narrowAnimetion.
                        case PLAYERANIME.turn:
                            if (sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0.0f)
                            {
                                animetion(PLAYERANIME.turnWait, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal());
                            }
                            else
                            {
                                narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());
                            }
                            break;
                        // The braces give rvalue its own scope so the right-facing branch can
                        // declare a variable with the same name.
                        case PLAYERANIME.squatTurn:
                            {
                                // Left pressed subtracts one and right adds one, so left alone
                                // gives -1, right alone gives 1, and both together cancel to 0 and
                                // are handled like no input.
                                int rvalue = 0;

                                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.NORMAL))
                                {
                                    rvalue--;
                                }
                                if (sys.getL2Keys(L2KEYS.right, KEYSTATE.NORMAL))
                                {
                                    rvalue++;
                                }

                                //入力の判定をチェックする
                                //入力がゼロのとき待機モーションへ変以降
                                if (rvalue == 0)
                                {
                                    animetion(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());

                                }
                                else
                                {
                                    animetion(PLAYERANIME.squatWalk, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());
                                }
                            }
                            break;
                        // All three squat states fall back into squatWait once their clip ends, so
                        // a squat keeps repeating the wait pose until something else is requested.
                        case PLAYERANIME.squatWait:
                        case PLAYERANIME.squatWalk:
                        case PLAYERANIME.squatStart:
                            // Only this transition passes false for dynamic. The value reaches
                            // animetion but does not change which clip is chosen there.
                            animetion(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 0, false, nplay.getNormal());
                            break;
                        // Both pickup start variants end in the same getItemEndL clip, played
                        // once.
                        case PLAYERANIME.getItemStartL:
                        case PLAYERANIME.getItemStartJ:
                            animetion(PLAYERANIME.getItemEndL, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal());
                            break;
                        // All of these return to wait with loop 0. Because wait itself is in the
                        // list, a finished wait clip is requested again, which re-runs the tilt
                        // choice with the current kakudo.
                        case PLAYERANIME.enter:
                        case PLAYERANIME.getItemEndL:
                        case PLAYERANIME.jumpDown:
                        case PLAYERANIME.jumpEnd:
                        case PLAYERANIME.jumpStart:
                        case PLAYERANIME.jumpTop:
                        case PLAYERANIME.jumpUp1:
                        case PLAYERANIME.jumpUp2:
                        case PLAYERANIME.wait:
                        case PLAYERANIME.walk:
                        case PLAYERANIME.updownEnd:
                        case PLAYERANIME.useItem:
                            animetion(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());
                            break;
                        // Whip combo step: if combo flag 2 is set when the clip ends, the next
                        // combo clip plays, otherwise the end clip. Both play once, with speed
                        // taken from nplay.isGuntlet().
                        case PLAYERANIME.whip:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whipend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());

                            // The attack block level is set after the next clip has been
                            // requested, for the combo branch and the end branch alike.
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            // The flag is cleared only after it has been read and the next clip
                            // queued, so each further combo step needs the flag to be set again
                            // while the new clip plays. Without that, the chain stops at the end
                            // clip.
                            pa.reSetCombFlag(2);
                            break;
                        // whipCon1 and whip both lead to whipCon2 on a combo, so a long chain
                        // alternates Con2, Con1, Con2 and so on.
                        case PLAYERANIME.whipCon1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whipend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        // whipCon2 leads back to whipCon1, which closes the two-clip loop.
                        case PLAYERANIME.whipCon2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whipCon1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whipend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        // whip2 follows the same pattern as whip with its own clips: start and
                        // Con1 go to Con2, Con2 goes to Con1, and a missing flag goes to whip2end.
                        case PLAYERANIME.whip2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip2end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whip2Con1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip2end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whip2Con2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip2Con1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip2end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        // whip3 repeats the whip2 pattern with the whip3 clips.
                        case PLAYERANIME.whip3:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip3end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whip3Con1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip3end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whip3Con2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip3Con1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip3end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;

                        // axe always moves to axeend without reading combo flag 2, but it still
                        // clears the flag and sets the attack block, so a flag set during the axe
                        // clip is dropped.
                        case PLAYERANIME.axe:
                            animetion(PLAYERANIME.axeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;

                        // knife and knifeCon1 both lead to knifeCon2 on a combo, unlike the
                        // two-clip weapons where Con1 is reached from Con2.
                        case PLAYERANIME.knife:
                            if(pa.getCombFlag(2))
                                animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(),0,nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());

                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.knifeCon1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        // knifeCon2 moves on to knifeCon3, the third combo clip that only the
                        // knife has.
                        case PLAYERANIME.knifeCon2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.knifeCon3, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        // knifeCon3 loops back to knifeCon1, so a sustained knife chain runs Con2,
                        // Con3, Con1, Con2 and so on.
                        case PLAYERANIME.knifeCon3:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.knifeCon1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;                       
                        
                        
                        // rapier uses the two-clip combo loop: rapier and rapierCon1 lead to
                        // rapierCon2, and rapierCon2 leads to rapierCon1.
                        case PLAYERANIME.rapier:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.rapierend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.rapierCon1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.rapierend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.rapierCon2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.rapierCon1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.rapierend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;



                        // sword repeats the rapier combo loop with the sword clips.
                        case PLAYERANIME.sword:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.swordend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.swordCon1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.swordend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.swordCon2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.swordCon1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.swordend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;





                        // One-shot weapon clips and every end clip of the combo weapons return to
                        // wait here. This is how a finished combo chain comes back to idle.
                        case PLAYERANIME.gun:
                        case PLAYERANIME.gunRe:
                        case PLAYERANIME.chaklam:
                        case PLAYERANIME.bombD:
                        case PLAYERANIME.bomb:
                        case PLAYERANIME.yari:
                        case PLAYERANIME.yariN:
                        case PLAYERANIME.yariU:
                        case PLAYERANIME.hatudan:
                        case PLAYERANIME.shuriken:
                        case PLAYERANIME.axeend:
                        case PLAYERANIME.makibishi:
                        case PLAYERANIME.knifeend:
                        case PLAYERANIME.rapierend:
                        case PLAYERANIME.swordend:
                        case PLAYERANIME.whipend:
                        case PLAYERANIME.whip2end:
                        case PLAYERANIME.whip3end:
                            animetion(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());
                            break;
                        // waitUpdown hands over to waitUpdownEnd with loop 0, and waitUpdownEnd
                        // hands back with loop 1. The two keep alternating while nothing else is
                        // requested, even though both use the same clip pair.
                        case PLAYERANIME.waitUpdown:
                            animetion(PLAYERANIME.waitUpdownEnd, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());
                            break;
                        case PLAYERANIME.waitUpdownEnd:
                            animetion(PLAYERANIME.waitUpdown, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal());
                            break;
                        // Death clips are left on their final state; nothing follows them.
                        case PLAYERANIME.dead_magma:
                        case PLAYERANIME.dead_water:
                        case PLAYERANIME.dead:
                            break;
                        // glap is followed by glapEnd, played once.
                        case PLAYERANIME.glap:
                            animetion(PLAYERANIME.glapEnd, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal());
                            break;
                        // glapJump continues into jumpDown with loop 0, and jumpDown later returns
                        // to wait through the group above.
                        case PLAYERANIME.glapJump:
                            animetion(PLAYERANIME.jumpDown, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());
                            break;

                        // Animations not listed, for example dash, slip, swim, push or glapEnd,
                        // keep their current clip; no new request is made when they end.
                        default:
                            break;
                    }
                    
                }
                else
                {
                    // アニメーションごとにループの仕方が変わる
                    switch (getNowAnime())
                    {
                        // The right branch runs for any look mode other than LEFT and mirrors the
                        // left branch case for case, passing VECTOR_TYPE.RIGHT to every follow-up.
                        case PLAYERANIME.omori:
                            break;
                        // Same axis test as on the left: exactly 0.0f goes to wait, anything else
                        // goes to walk through narrowAnimetion.
                        case PLAYERANIME.turnWait:
                            if (sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0.0f)
                            {
                                animetion(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
                            }
                            else
                            {
                                narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
                            }
                            break;
                        // A finished turn on the right goes to turnWait once with no horizontal
                        // input, otherwise to walk.
                        case PLAYERANIME.turn:
                            if (sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0.0f)
                            {
                                animetion(PLAYERANIME.turnWait, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal());
                            }
                            else
                            {
                                narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
                            }
                            break;
                        // Same key arithmetic as on the left. Only the facing passed to the
                        // follow-up differs, and the facing pressed does not matter.
                        case PLAYERANIME.squatTurn:
                            {
                                // Example: right held alone gives rvalue 1 and starts squatWalk.
                                // Holding both keys gives 0 and returns to squatWait.
                                int rvalue = 0;

                                if (sys.getL2Keys(L2KEYS.left, KEYSTATE.NORMAL))
                                {
                                    rvalue--;
                                }
                                if (sys.getL2Keys(L2KEYS.right, KEYSTATE.NORMAL))
                                {
                                    rvalue++;
                                }

                                //入力の判定をチェックする
                                //入力がゼロのとき待機モーションへ変以降
                                if (rvalue == 0)
                                {
                                    animetion(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());

                                }
                                else
                                {
                                    animetion(PLAYERANIME.squatWalk, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
                                }
                            }
                            break;
                        case PLAYERANIME.squatWait:
                        // As on the left side, squatWait, squatWalk and squatStart all fall back
                        // into squatWait.
                        case PLAYERANIME.squatWalk:
                        case PLAYERANIME.squatStart:
                            // dynamic is false here too, matching the left branch.
                            animetion(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 0, false, nplay.getNormal());
                            break;
                        // Both pickup starts end with getItemEndL even when facing right; that
                        // request has a single clip and ignores direction.
                        case PLAYERANIME.getItemStartL:
                        case PLAYERANIME.getItemStartJ:
                            animetion(PLAYERANIME.getItemEndL, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal());
                            break;
                        // The same list as on the left returns to wait facing right, including
                        // wait itself, so the tilt is chosen again each time the wait clip ends.
                        case PLAYERANIME.enter:
                        case PLAYERANIME.getItemEndL:
                        case PLAYERANIME.jumpDown:
                        case PLAYERANIME.jumpEnd:
                        case PLAYERANIME.jumpStart:
                        case PLAYERANIME.jumpTop:
                        case PLAYERANIME.jumpUp1:
                        case PLAYERANIME.jumpUp2:
                        case PLAYERANIME.wait:
                        case PLAYERANIME.walk:
                        case PLAYERANIME.updownEnd:
                        case PLAYERANIME.useItem:
                            animetion(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
                            break;
                        // Right-facing whip combo, with the same flag read, follow-up request,
                        // block and flag reset order as on the left.
                        case PLAYERANIME.whip:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whipend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whipCon1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whipend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whipCon2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whipCon1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whipend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        // whip2 on the right: start and Con1 go to Con2 on a combo, Con2 goes back
                        // to Con1, and without the flag the chain ends in whip2end.
                        case PLAYERANIME.whip2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip2end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whip2Con1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip2end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whip2Con2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip2Con1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip2end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        // whip3 on the right follows the whip2 pattern.
                        case PLAYERANIME.whip3:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip3end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whip3Con1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip3end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.whip3Con2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.whip3Con1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.whip3end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;

                        // As on the left, axe moves to axeend without looking at combo flag 2 but
                        // still clears it.
                        case PLAYERANIME.axe:
                            animetion(PLAYERANIME.axeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;

                        // Knife chain on the right: knife and knifeCon1 go to knifeCon2 when flag
                        // 2 is set.
                        case PLAYERANIME.knife:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());

                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.knifeCon1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        // knifeCon2 continues to knifeCon3 on a combo.
                        case PLAYERANIME.knifeCon2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.knifeCon3, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        // knifeCon3 wraps around to knifeCon1, so the three combo clips repeat for
                        // as long as the flag keeps being set.
                        case PLAYERANIME.knifeCon3:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.knifeCon1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;






                        // Rapier on the right uses the same Con2 to Con1 alternation as on the
                        // left.
                        case PLAYERANIME.rapier:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.rapierend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.rapierCon1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.rapierend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.rapierCon2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.rapierCon1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.rapierend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;



                        // Sword on the right uses the same two-clip loop as rapier.
                        case PLAYERANIME.sword:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.swordend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.swordCon1:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.swordend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;
                        case PLAYERANIME.swordCon2:
                            if (pa.getCombFlag(2))
                                animetion(PLAYERANIME.swordCon1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            else
                                animetion(PLAYERANIME.swordend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                            pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                            pa.reSetCombFlag(2);
                            break;





                        // As on the left, all one-shot and end weapon clips fall back to wait,
                        // here facing right.
                        case PLAYERANIME.gun:
                        case PLAYERANIME.gunRe:
                        case PLAYERANIME.chaklam:
                        case PLAYERANIME.bombD:
                        case PLAYERANIME.bomb:
                        case PLAYERANIME.yari:
                        case PLAYERANIME.yariN:
                        case PLAYERANIME.yariU:
                        case PLAYERANIME.hatudan:
                        case PLAYERANIME.shuriken:
                        case PLAYERANIME.axeend:
                        case PLAYERANIME.makibishi:
                        case PLAYERANIME.knifeend:
                        case PLAYERANIME.rapierend:
                        case PLAYERANIME.swordend:
                        case PLAYERANIME.whipend:
                        case PLAYERANIME.whip2end:
                        case PLAYERANIME.whip3end:
                            animetion(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
                            break;
                        // Same alternation between waitUpdown and waitUpdownEnd as on the left,
                        // here facing right.
                        case PLAYERANIME.waitUpdown:
                            animetion(PLAYERANIME.waitUpdownEnd, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
                            break;
                        case PLAYERANIME.waitUpdownEnd:
                            animetion(PLAYERANIME.waitUpdown, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal());
                            break;
                        // Death clips keep their last state when facing right as well.
                        case PLAYERANIME.dead_magma:
                        case PLAYERANIME.dead_water:
                        case PLAYERANIME.dead:
                            break;
                        // glap leads to glapEnd and glapJump leads to jumpDown, the same pairing
                        // as on the left.
                        case PLAYERANIME.glap:
                            animetion(PLAYERANIME.glapEnd, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal());
                            break;
                        case PLAYERANIME.glapJump:
                            animetion(PLAYERANIME.jumpDown, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
                            break;
                        // Unlisted animations keep their clip, matching the left branch.
                        default:
                            break;
                    }
                    
                }
            }
        }

        /// <summary>
        /// 攻撃アニメーションをセット
        /// </summary>
        /// <param name="anime">アニメーション</param>
        public void setComboAnimation(PLAYERANIME anime, VECTOR_TYPE v)
        {
            // An attack starts only from wait. From any other animation, a combo already running
            // included, the request is ignored: no clip change, no block level, and combo flag 2
            // is not cleared.
            if (getNowAnime() == PLAYERANIME.wait)
            {
                // The attack plays once, starting at 0, with speed from nplay.isGuntlet(), the
                // same arguments checkAnimetionEnd uses for combo follow-ups, so opening and
                // chained hits run at the same rate.
                animetion(anime, v, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
                // The attack block level and the flag reset come after the clip request, in the
                // same order as each combo step in checkAnimetionEnd.
                pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
                // Clearing combo flag 2 here means a flag set before the attack started cannot
                // skip straight to a combo clip. It has to be set again while this first clip
                // plays.
                pa.reSetCombFlag(2);
            }
        }
    }
}
