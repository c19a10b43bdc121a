/*
 * Starts the player's animation clip for each requested PLAYERANIME value and picks the next clip
 * when one finishes. animetion turns a request and a facing into an Index clip through
 * callAnimetion, using the R clip for every facing that is not VECTOR_TYPE.LEFT. It then records
 * the request in buffp, buffv and buff_speed and reports it through pa.setNowAnimeBuff. Those
 * stored values shape the next call: walk, wait, squatWait and unlisted requests can be held back,
 * or replaced by a squat-end clip. checkAnimetionEnd runs when a clip ends, resets the block level
 * and calls animetion again with the follow-up state, chaining combo attacks while pa's combo flag
 * 0 is set.
 */
using UnityEngine;

namespace L2Base.Charcter {
	/// <summary>
	/// Extends PlayerAnimetionBase with a bike-mode flag and overrides animetion, init and
	/// checkAnimetionEnd. The class is not partial, so buffp, buffv, buff_speed, pa, nplay, sys and
	/// animeEnd, which it uses but does not declare, come from the base type.
	/// </summary>
	public class PlayerHeadAnimetion : PlayerAnimetionBase {
	   	/// <summary>
	   	/// False until setBikeMode(true) is called. While it is true, animetion ignores a repeated
	   	/// anime19 request, so that clip is not restarted and nothing is recorded.
	   	/// </summary>
	   	private bool bikeMode;
        /// <summary>
        /// アニメーションコンストラクタ
        /// </summary>
		public PlayerHeadAnimetion() {
			
 		}

        /// <summary>
        /// バイク乗ったときようボタン操作不可までのbool
        /// </summary>
        /// <param name="flg"></param>
        public void setBikeMode(bool flg){
            // Only stores the flag, which takes effect on the next animetion call. Nothing in this
            // class clears it, so the caller must pass false to leave bike mode.
            bikeMode = flg;
        }

        /// <summary>
        /// アニメーションのコールのここまま使えそう
        /// </summary>
        /// <param name="anime">Now anime.</param>
        /// <param name="v">Vector of the animetion right of left.</param>
        public override void animetion(PLAYERANIME anime, VECTOR_TYPE v, int loop,bool dynamic,Vector3 nor, int start = 0, float speed = 1) {
            // Set when the previous request means the new walk, wait, squatWait or default clip
            // must not start on this call. It is local, so each call starts from false, and only
            // those four branches set or read it.
            bool attackMode = false;

            // Runs before any buffer update, so a call skipped here leaves buffp, buffv and
            // buff_speed unchanged and does not call pa.setNowAnimeBuff. Example: with bike mode
            // on and buffp already anime19, another anime19 request returns here. An anime18
            // request still plays and stores anime18, and the anime19 request after that plays
            // again.
            if(bikeMode && anime == buffp && buffp == PLAYERANIME.anime19){
                return;
            }

			// Each case picks one clip. In paired cases only VECTOR_TYPE.LEFT selects the L clip,
			// so RIGHT, VECTOR_TYPE.non and any other facing select the R clip. Every path except
			// the early return above leaves the switch and reaches the buffer update that follows
			// it.
			switch(anime) {
			// fanfale, the numbered animeN requests, the item requests, updown and enter have a
			// single clip each, so v is not read for them.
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
			// squatEnd is also started directly by the walk and wait branches below, with loop 1
			// and start 0. checkAnimetionEnd requests it after updownEnd, but has no case of its
			// own for squatEnd ending, so nothing follows it.
			case PLAYERANIME.squatEnd:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SquatEndL, loop, start, speed);
                        } else {
					callAnimetion(Index.SquatEndR, loop, start, speed);
                        }
					break;
			// jumpSlip, slipDown, slip, slipRun, slipFall and slide have no case in
			// checkAnimetionEnd, so nothing new is requested when their clips end; the caller must
			// request the next state.
			case PLAYERANIME.jumpSlip:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpSlipL, loop, start, speed);
				} else {
					callAnimetion(Index.JumpSlipR, loop, start, speed);
                    }
                    break;
			// The damage requests come in t and g variants for each of B, D, F and U, and each
			// maps to its own left and right clip. The plain damageB, damageD, damageF and damageU
			// cases further down use another set of clips.
			case PLAYERANIME.damageBt:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageBLt, loop, start, speed);
				} else {
					callAnimetion(Index.DamageBRt, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.damageBg:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageBLg, loop, start, speed);
				} else {
					callAnimetion(Index.DamageBRg, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.damageDt:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageDLt, loop, start, speed);
				} else {
					callAnimetion(Index.DamageDRt, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.damageDg:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageDLg, loop, start, speed);
				} else {
					callAnimetion(Index.DamageDRg, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.damageFt:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageFLt, loop, start, speed);
				} else {
					callAnimetion(Index.DamageFRt, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.damageFg:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageFLg, loop, start, speed);
				} else {
					callAnimetion(Index.DamageFRg, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.damageUt:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageULt, loop, start, speed);
				} else {
					callAnimetion(Index.DamageURt, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.damageUg:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageULg, loop, start, speed);
				} else {
					callAnimetion(Index.DamageURg, loop, start, speed);
                    }
                    break;
			// When getItemStartJ or getItemStartL ends, checkAnimetionEnd requests getItemEndL.
			// Its clip has no direction, so either facing gives the same clip, and getItemEndL's
			// own end returns the player to wait.
			case PLAYERANIME.getItemStartJ:
				callAnimetion(Index.GetItemStartJ, loop, start, speed);
                    break;
			case PLAYERANIME.getItemStartL:
				callAnimetion(Index.GetItemStartL, loop, start, speed);
                    break;
			case PLAYERANIME.getItemEndL:
				callAnimetion(Index.GetItemEndL, loop, start, speed);
                    break;
			// useItem is in checkAnimetionEnd's return-to-wait group, so its end leads to a wait
			// request with loop 0 in the facing given by look_type.
			case PLAYERANIME.useItem:
				callAnimetion(Index.UseItem, loop, start, speed);
                    break;
			// The three swim-stream requests each have a left and a right clip. Like swim, none of
			// them has a follow-up in checkAnimetionEnd.
			case PLAYERANIME.swimStream1:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SwimStream1L, loop, start, speed);
				} else {
					callAnimetion(Index.SwimStream1R, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.swimStream2:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SwimStream2L, loop, start, speed);
				} else {
					callAnimetion(Index.SwimStream2R, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.swimStreamUD:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SwimStreamUDL, loop, start, speed);
				} else {
					callAnimetion(Index.SwimStreamUDR, loop, start, speed);
                    }
                    break;
			// shieldBreak has no follow-up when it ends, and the block level is still reset to NON
			// at that point, like every other end.
			case PLAYERANIME.shieldBreak:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.ShieldBreakL, loop, start, speed);
				} else {
					callAnimetion(Index.ShieldBreakR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.slipDown:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SlipDownL, loop, start, speed);
				} else {
					callAnimetion(Index.SlipDownR, loop, start, speed);
                    }
                    break;
			// dash and dashEnd are separate requests. This class never moves from dash to dashEnd
			// on its own, because checkAnimetionEnd has no case for either.
			case PLAYERANIME.dash:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DashL, loop, start, speed);
				} else {
					callAnimetion(Index.DashR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.dashEnd:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DashEndL, loop, start, speed);
				} else {
					callAnimetion(Index.DashEndR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.slip:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SlipL, loop, start, speed);
				} else {
					callAnimetion(Index.SlipR, loop, start, speed);
                    }
                    break;
			// When updownEnd finishes, checkAnimetionEnd follows it with squatEnd using loop 1. As
			// the previous request with the same facing, updownEnd also holds back the next walk
			// or wait clip.
			case PLAYERANIME.updownEnd:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.UpdownEndL, loop, start, speed);
				} else {
					callAnimetion(Index.UpdownEndR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.slipRun:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SlipRunL, loop, start, speed);
				} else {
					callAnimetion(Index.SlipRunR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.slide:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SlideL, loop, start, speed);
				} else {
					callAnimetion(Index.SlideR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.slipFall:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SlipFallL, loop, start, speed);
				} else {
					callAnimetion(Index.SlipFallR, loop, start, speed);
                    }
                    break;
			// swim has no case in checkAnimetionEnd, so a finished swim clip leads to no new
			// request from this class.
			case PLAYERANIME.swim:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SwimL, loop, start, speed);
				} else {
					callAnimetion(Index.SwimR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.jumpFalldown:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpFalldownL, loop, start, speed);
				} else {
					callAnimetion(Index.JumpFalldownR, loop, start, speed);
                    }
                    break;
			// When glap ends, glapEnd follows with loop 1. When glapJump ends, nplay is put into
			// the GLAPJUMP state and jumpDown follows. glapPre, glapEnd and glapSlide have no
			// follow-up.
			case PLAYERANIME.glap:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.GlapL, loop, start, speed);
				} else {
					callAnimetion(Index.GlapR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.glapPre:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.GlapPreL, loop, start, speed);
				} else {
					callAnimetion(Index.GlapPreR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.glapEnd:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.GlapEndL, loop, start, speed);
				} else {
					callAnimetion(Index.GlapEndR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.glapJump:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.GlapJumpL, loop, start, speed);
				} else {
					callAnimetion(Index.GlapJumpR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.glapSlide:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.GlapSlideL, loop, start, speed);
				} else {
					callAnimetion(Index.GlapSlideR, loop, start, speed);
                    }
                    break;
			// push and cantPush have no follow-up in checkAnimetionEnd, so when they end only
			// animeEnd and the block level are reset.
			case PLAYERANIME.push:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.PushL, loop, start, speed);
				} else {
					callAnimetion(Index.PushR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.cantPush:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.CantPushL, loop, start, speed);
				} else {
					callAnimetion(Index.CantPushR, loop, start, speed);
                    }
                    break;
			// The sub-weapon requests (shuriken, yari, yariU, yariN, hatudan, makibishi, chaklam,
			// gun, gunRe, bomb and bombD) are single clips per facing. When any of them ends,
			// checkAnimetionEnd requests wait with loop 0 and speed 1f.
			case PLAYERANIME.shuriken:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.ShurikenL, loop, start, speed);
				} else {
					callAnimetion(Index.ShurikenR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.yari:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.YariL, loop, start, speed);
				} else {
					callAnimetion(Index.YariR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.yariU:
				if(v == VECTOR_TYPE.LEFT) {
						callAnimetion(Index.YariUL, loop, start, speed);
				} else {
					callAnimetion(Index.YariUR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.yariN:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.YariNL, loop, start, speed);
				} else {
					callAnimetion(Index.YariNR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.hatudan:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.HatudanL, loop, start, speed);
				} else {
					callAnimetion(Index.HatudanR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.makibishi:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.MakibishiL, loop, start, speed);
				} else {
					callAnimetion(Index.MakibishiR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.chaklam:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.ChaklamL, loop, start, speed);
				} else {
					callAnimetion(Index.ChaklamR, loop, start, speed);
                    }
                    break;
			// gun and gunRe are separate requests here, and both return to wait when they finish.
			// No chain between them is built in this class.
			case PLAYERANIME.gun:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.GunL, loop, start, speed);
				} else {
					callAnimetion(Index.GunR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.gunRe:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.GunReL, loop, start, speed);
				} else {
					callAnimetion(Index.GunReR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.bomb:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.BombL, loop, start, speed);
				} else {
					callAnimetion(Index.BombR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.bombD:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.BombDL, loop, start, speed);
				} else {
					callAnimetion(Index.BombDR, loop, start, speed);
                    }
                    break;
			// turnWait is reached from a finished turn when the horizontal axis buffer reads 0. As
			// the previous request with the same facing, it holds back the next walk, wait,
			// squatWait or default clip.
			case PLAYERANIME.turnWait:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.TurnWaitL, loop, start, speed);
				} else {
					callAnimetion(Index.TurnWaitR, loop, start, speed);
                    }
                    break;
			// narrowUp and narrowDown have no follow-up when they end. Only narrow's walk is
			// started through narrowAnimetion, from the turn and turnWait ends.
			case PLAYERANIME.narrowUp:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.NarrowUpL, loop, start, speed);
				} else {
					callAnimetion(Index.NarrowUpR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.narrowDown:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.NarrowDownL, loop, start, speed);
				} else {
					callAnimetion(Index.NarrowDownR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.lookup:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.LookupL, loop, start, speed);
				} else {
					callAnimetion(Index.LookupR, loop, start, speed);
                    }
                    break;
			// The three dead requests are listed in checkAnimetionEnd only to start nothing, so
			// after a death clip ends no new clip is requested here.
			case PLAYERANIME.dead:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DeadL, loop, start, speed);
				} else {
					callAnimetion(Index.DeadR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.dead_water:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DeadL_water, loop, start, speed);
				} else {
					callAnimetion(Index.DeadR_water, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.dead_magma:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DeadL_magma, loop, start, speed);
				} else {
					callAnimetion(Index.DeadR_magma, loop, start, speed);
                    }
                    break;
			// axe has no combo step. When it ends, axeend always follows, and the combo flag is
			// cleared whatever its value was.
			case PLAYERANIME.axe:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.AxeL, loop, start, speed);
				} else {
					callAnimetion(Index.AxeR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.axeend:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.AxeLend, loop, start, speed);
				} else {
					callAnimetion(Index.AxeRend, loop, start, speed);
                    }
                    break;
			// Each whip tier has a start clip, two combo clips and an end clip. checkAnimetionEnd
			// moves between them, so a new tier needs cases both here and in both facing branches
			// there.
			case PLAYERANIME.whip:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipL, loop, start, speed);
				} else {
					callAnimetion(Index.WhipR, loop, start, speed);
                    }
                    break;
			// whipend, whip2end and whip3end return to wait with loop 0 and speed 1f when they
			// finish, which ends the whip chain.
			case PLAYERANIME.whipend:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipLend, loop, start, speed);
				} else {
					callAnimetion(Index.WhipRend, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.whipCon1:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipCon1L, loop, start, speed);
				} else {
					callAnimetion(Index.WhipCon1R, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.whipCon2:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipCon2L, loop, start, speed);
				} else {
					callAnimetion(Index.WhipCon2R, loop, start, speed);
                    }
                    break;
			// whip2 and its combo and end requests work exactly like the first whip tier, with
			// their own L2 and R2 clips.
			case PLAYERANIME.whip2:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipL2, loop, start, speed);
				} else {
					callAnimetion(Index.WhipR2, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.whip2end:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipL2end, loop, start, speed);
				} else {
					callAnimetion(Index.WhipR2end, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.whip2Con1:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipCon1L2, loop, start, speed);
				} else {
					callAnimetion(Index.WhipCon1R2, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.whip2Con2:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipCon2L2, loop, start, speed);
				} else {
					callAnimetion(Index.WhipCon2R2, loop, start, speed);
                    }
                    break;
			// whip3 follows the same pattern as the other two whip tiers, with the L3 and R3
			// clips.
			case PLAYERANIME.whip3:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipL3, loop, start, speed);
				} else {
					callAnimetion(Index.WhipR3, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.whip3end:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipL3end, loop, start, speed);
				} else {
					callAnimetion(Index.WhipR3end, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.whip3Con1:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipCon1L3, loop, start, speed);
				} else {
					callAnimetion(Index.WhipCon1R3, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.whip3Con2:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WhipCon2L3, loop, start, speed);
				} else {
					callAnimetion(Index.WhipCon2R3, loop, start, speed);
                    }
                    break;
			// The knife chain has three combo clips. While the flag stays set, it cycles knife,
			// knifeCon2, knifeCon3, knifeCon1, knifeCon2 and on, so knifeCon1 is only reached
			// after knifeCon3.
			case PLAYERANIME.knife:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.KnifeL, loop, start, speed);
				} else {
					callAnimetion(Index.KnifeR, loop, start, speed);
                    }
                    break;
			// knifeend is in the return-to-wait group of checkAnimetionEnd, like the end clips of
			// the other melee chains.
			case PLAYERANIME.knifeend:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.KnifeLend, loop, start, speed);
				} else {
					callAnimetion(Index.KnifeRend, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.knifeCon1:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.KnifeCon1L, loop, start, speed);
				} else {
					callAnimetion(Index.KnifeCon1R, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.knifeCon2:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.KnifeCon2L, loop, start, speed);
				} else {
					callAnimetion(Index.KnifeCon2R, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.knifeCon3:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.KnifeCon3L, loop, start, speed);
				} else {
					callAnimetion(Index.KnifeCon3R, loop, start, speed);
                    }
                    break;
			// rapier follows the two-clip combo pattern of the whip. The first swing leads to
			// rapierCon2, then rapierCon1 and rapierCon2 alternate until the flag is unset at a
			// clip end, and rapierend plays.
			case PLAYERANIME.rapier:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.RapierL, loop, start, speed);
				} else {
					callAnimetion(Index.RapierR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.rapierend:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.RapierLend, loop, start, speed);
				} else {
					callAnimetion(Index.RapierRend, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.rapierCon1:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.RapierCon1L, loop, start, speed);
				} else {
					callAnimetion(Index.RapierCon1R, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.rapierCon2:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.RapierCon2L, loop, start, speed);
				} else {
					callAnimetion(Index.RapierCon2R, loop, start, speed);
                    }
                    break;
			// sword uses the same alternating pattern as rapier, with swordCon2 after the first
			// swing and swordend once the combo flag is missing.
			case PLAYERANIME.sword:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SwordL, loop, start, speed);
				} else {
					callAnimetion(Index.SwordR, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.swordend:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SwordLend, loop, start, speed);
				} else {
					callAnimetion(Index.SwordRend, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.swordCon1:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SwordCon1L, loop, start, speed);
				} else {
					callAnimetion(Index.SwordCon1R, loop, start, speed);
                    }
                    break;
			case PLAYERANIME.swordCon2:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SwordCon2L, loop, start, speed);
				} else {
					callAnimetion(Index.SwordCon2R, loop, start, speed);
                    }
                    break;
			// narrow, narrowUp, narrowDown and narrowTurn are plain direction pairs here. None of
			// them is checked against the previous request the way walk and wait are.
			case PLAYERANIME.narrow:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.NarrowL, loop, start, speed);
				} else {
					callAnimetion(Index.NarrowR, loop, start, speed);
                    }
                    break;

			// walkD and walkU share the plain walk clips. The check below runs only when the
			// facing is unchanged or no facing was stored before. After a change of direction, the
			// walk clip starts at once.
			case PLAYERANIME.walk:
			case PLAYERANIME.walkD:
			case PLAYERANIME.walkU:
					//vが前のと同じでかつ
					//止まってからした行動じゃなかったらおかしいやんけ
					if((v == buffv || buffv == VECTOR_TYPE.non)) {
						// Example: after jumpEnd facing RIGHT, a walk RIGHT request sets
						// attackMode and plays nothing. buffp then becomes walk, so the next walk
						// RIGHT request plays WalkR. The squat group plays the squat-end clip
						// instead and leaves the walk for the next request.
						switch(buffp) {
						case PLAYERANIME.turn:
						case PLAYERANIME.jumpEnd:
						case PLAYERANIME.jumpStart:
						case PLAYERANIME.turnWait:
						case PLAYERANIME.updownEnd:
							attackMode =  true;
							break;
						case PLAYERANIME.squatTurn:
						case PLAYERANIME.squatWait:
						case PLAYERANIME.squatWaitU:
						case PLAYERANIME.squatWaitD:
						case PLAYERANIME.squatWalkD:
						case PLAYERANIME.squatWalk:
						case PLAYERANIME.squatStart:
						case PLAYERANIME.squatWalkU:
							// loop and start are fixed at 1 and 0 here instead of coming from the
							// caller, while speed is passed through. buffp still records the walk
							// request, not squatEnd.
							attackMode =true;	
							if(v == VECTOR_TYPE.LEFT) {
								callAnimetion(Index.SquatEndL, 1, 0, speed);
							} else {
								callAnimetion(Index.SquatEndR,1,0, speed);
							}
							break;
						}
					}
					// Leaves the switch without starting the walk clip. The buffers after the
					// switch are still updated to this walk request.
					if(attackMode) {
					break;
					}
					if(v == VECTOR_TYPE.LEFT) {
						callAnimetion(Index.WalkL, loop, start, speed);
					} else {
						callAnimetion(Index.WalkR, loop, start, speed);
		}
					break;
			// Follows the same rule as walk, but walk, walkD and walkU are added to the previous
			// requests that hold the clip back. A wait asked for right after a same-facing walk
			// plays nothing, and the wait request after that plays WaitL or WaitR.
			case PLAYERANIME.wait:
					if(v == buffv || buffv == VECTOR_TYPE.non) {
						switch(buffp) {
						case PLAYERANIME.turn:
						case PLAYERANIME.walk:
						case PLAYERANIME.turnWait:
						case PLAYERANIME.walkD:
						case PLAYERANIME.walkU:
						case PLAYERANIME.jumpEnd:
						case PLAYERANIME.jumpStart:
						case PLAYERANIME.updownEnd:
							attackMode =  true;
							break;
						case PLAYERANIME.squatTurn:
						case PLAYERANIME.squatWait:
						case PLAYERANIME.squatWaitU:
						case PLAYERANIME.squatWaitD:
						case PLAYERANIME.squatWalkD:
						case PLAYERANIME.squatWalk:
						case PLAYERANIME.squatStart:
						case PLAYERANIME.squatWalkU:
							// A squat request before a wait gets the same squat-end clip as in the
							// walk branch, with loop 1, start 0 and the caller's speed.
							attackMode =true;		
							if(v == VECTOR_TYPE.LEFT) {
								callAnimetion(Index.SquatEndL, 1, 0, speed);
							} else {
								callAnimetion(Index.SquatEndR,1,0,speed);
							}
							break;
						}
					}
					if(attackMode) {
					break;
					}
					if(v == VECTOR_TYPE.LEFT) {
						callAnimetion(Index.WaitL, loop, start, speed);
					} else {
						callAnimetion(Index.WaitR, loop, start, speed);
					}
					break;
			// narrowTurn has no follow-up in checkAnimetionEnd. The axis check that follows a turn
			// applies only to the plain turn request.
			case PLAYERANIME.narrowTurn:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.NarrowTurnL, loop, start,speed);
				} else {
					callAnimetion(Index.NarrowTurnR, loop, start,speed);
				}
				break;
			case PLAYERANIME.turn:
				// When turn finishes, checkAnimetionEnd reads the horizontal axis buffer. A zero
				// reading leads to turnWait with loop 1; any other value starts a walk through
				// narrowAnimetion.
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.TurnL, loop, start, speed);
				} else {
					callAnimetion(Index.TurnR, loop, start, speed);
				}
				break;
			// squatStart further down reuses these jump-start clips.
			case PLAYERANIME.jumpStart:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpStartL, loop, start, speed);
				} else {
					callAnimetion(Index.JumpStartR, loop, start, speed);
				}
				break;
			// jumpTop, jumpUp1, jumpUp2, jumpDown, jumpStart and jumpEnd all return to wait with
			// loop 0 when they end. jumpFall and jumpFalldown are not in that group and get no
			// follow-up.
			case PLAYERANIME.jumpTop:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpTopL, loop, start, speed);
				} else {
					callAnimetion(Index.JumpTopR, loop, start, speed);
				}
				break;
			case PLAYERANIME.jumpUp1:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpUp1L, loop, start, speed);
				} else {
					callAnimetion(Index.JumpUp1R, loop, start, speed);
				}
                    break;
			case PLAYERANIME.jumpUp2:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpUp2L, loop, start, speed);
				} else {
					callAnimetion(Index.JumpUp2R, loop, start, speed);
				}
				break;
			// jumpEnd, turn and turnWait are the only previous requests that hold back all four
			// checked branches: walk, wait, squatWait and default.
			case PLAYERANIME.jumpEnd:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpEndL, loop, start, speed);
				} else {
					callAnimetion(Index.JumpEndR, loop, start, speed);
				}
				break;
			case PLAYERANIME.jumpDown:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpDownL, loop, start, speed);
				} else {
					callAnimetion(Index.JumpDownR, loop, start, speed);
				}
				break;
			case PLAYERANIME.jumpFall:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpFallL, loop, start, speed);
				} else {
					callAnimetion(Index.JumpFallR, loop, start, speed);
				}
				break;
			// updown has one clip for both facings and no follow-up when it ends.
			case PLAYERANIME.updown:
				callAnimetion(Index.Updown, loop, start, speed);
				break;
			case PLAYERANIME.waitUpdown:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WaitUpdownL, loop, start, speed);
				} else {
					callAnimetion(Index.WaitUpdownR, loop, start, speed);
				}
				break;
			// Plays the same WaitUpdown clips as waitUpdown. checkAnimetionEnd starts nothing
			// after either request.
			case PLAYERANIME.waitUpdownEnd:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.WaitUpdownL, loop, start, speed);
				} else {
					callAnimetion(Index.WaitUpdownR, loop, start, speed);
				}
				break;
			// These plain damage requests use clips separate from the t and g damage variants
			// above, and none of them has a follow-up in checkAnimetionEnd.
			case PLAYERANIME.damageB:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageBL, loop, start, speed);
				} else {
					callAnimetion(Index.DamageBR, loop, start, speed);
				}
				break;
			case PLAYERANIME.damageD:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageDL, loop, start, speed);
				} else {
					callAnimetion(Index.DamageDR, loop, start, speed);
				}
				break;
			case PLAYERANIME.damageF:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageFL, loop, start, speed);
				} else {
					callAnimetion(Index.DamageFR, loop, start, speed);
				}
				break;
			case PLAYERANIME.damageU:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.DamageUL, loop, start, speed);
				} else {
					callAnimetion(Index.DamageUR, loop, start, speed);
				}
				break;
			// A squatStart request plays the jump-start clips, not a squat clip. When it finishes,
			// checkAnimetionEnd requests squatWait with loop 0.
			case PLAYERANIME.squatStart:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.JumpStartL, loop, start, speed);
				} else {
					callAnimetion(Index.JumpStartR, loop, start, speed);
				}
				break;
			case PLAYERANIME.squatWait:
					//止まってる状態はふつうに
					if(v == buffv || buffv == VECTOR_TYPE.non) {
						// A previous squatWalkU only leaves this inner switch without setting
						// attackMode, so the squat-wait clip plays, the same as for an unlisted
						// request. Example: squatStart then squatWait with the same facing plays
						// nothing for the wait, and the squatWait request after that plays
						// SquatWaitL or SquatWaitR.
						switch(buffp) {
						case PLAYERANIME.squatWalkU:
							break;
						case PLAYERANIME.jumpEnd:
						case PLAYERANIME.jumpStart:
						case PLAYERANIME.squatStart:
						case PLAYERANIME.turn:
						case PLAYERANIME.squatEnd:
						case PLAYERANIME.turnWait:
							attackMode = true;
							break;
						}
					}
					if(attackMode) {
					break;
					}
					if(v == VECTOR_TYPE.LEFT) {
						callAnimetion(Index.SquatWaitL, loop, start, speed);
					} else {
						callAnimetion(Index.SquatWaitR, loop, start, speed);
					}
					break;
			// When squatWalk ends, checkAnimetionEnd requests squatWait with loop 0 and dynamic
			// false. squatWalk is not in squatWait's hold-back list, so that clip plays at once.
			case PLAYERANIME.squatWalk:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SquatWalkL, loop, start, speed);
				} else {
					callAnimetion(Index.SquatWalkR, loop, start, speed);
				}
				break;
			// squatWalkD and squatWalkU share the squatWalk clips, and neither has a follow-up in
			// checkAnimetionEnd.
			case PLAYERANIME.squatWalkD:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SquatWalkL, loop, start, speed);
				} else {
					callAnimetion(Index.SquatWalkR, loop, start, speed);
				}
				break;
			case PLAYERANIME.squatWalkU:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SquatWalkL, loop, start, speed);
				} else {
					callAnimetion(Index.SquatWalkR, loop, start, speed);
				}
				break;
			// When squatTurn ends, the left and right keys decide between squatWait and squatWalk,
			// as traced in checkAnimetionEnd.
			case PLAYERANIME.squatTurn:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.SquatTurnL, loop, start, speed);
				} else {
					callAnimetion(Index.SquatTurnR, loop, start, speed);
				}
				break;
			// When omori finishes, checkAnimetionEnd starts no clip and instead sets nplay's
			// action order to wait.
			case PLAYERANIME.omori:
				if(v == VECTOR_TYPE.LEFT) {
					callAnimetion(Index.OmoriL, loop, start, speed);
				} else {
					callAnimetion(Index.OmoriR, loop, start, speed);
				}
				break;
			// enter has one clip. When it ends, the player goes to wait with loop 0.
			case PLAYERANIME.enter:
				callAnimetion(Index.Enter, loop, start, speed);
				break;
			// Any PLAYERANIME value without a case above plays the wait clip for its facing. The
			// exception is when the previous same-facing request was squatEnd, turnWait, jumpEnd
			// or turn. buffp still stores the request itself, not wait.
			default:
					//止まってる状態だったらそのままに
					if(v == buffv || buffv == VECTOR_TYPE.non) {
						switch(buffp) {
						case PLAYERANIME.squatEnd:
						case PLAYERANIME.turnWait:
						case PLAYERANIME.jumpEnd:
						case PLAYERANIME.turn:
							attackMode = true;
							break;
						}
					}
					// The empty branch starts no clip. Both paths leave the switch through a
					// break, so the buffers are updated either way.
					if(attackMode) {
					} else {
						if(v == VECTOR_TYPE.LEFT) {
							callAnimetion(Index.WaitL, loop, start, speed);
						} else {
							callAnimetion(Index.WaitR, loop, start, speed);
						}
						break;
					}
					break;
			}

			// These are stored after the switch so the comparisons above see the previous request.
			// Moving them earlier would make every v == buffv test true and set buffp equal to
			// anime.
			buffp = anime;
			buffv = v;
			buff_speed = speed;
			// pa is given the same request and facing on every call except the bike-mode early
			// return, even when no clip was started.
			pa.setNowAnimeBuff(anime, v);
		}

		/// <summary>
		/// Empty override: this class adds no set-up, so bikeMode keeps its default of false until
		/// setBikeMode is called.
		/// </summary>
		public override void init() {
		}

		/// <summary>
		/// 全アニメーションで繰り返し使うやつ。
		/// PlayerのStateをアイドルに戻す時に呼ばれてるアニメーションの初期化
		/// </summary>
		public override void checkAnimetionEnd(NewPlayer.LOOK_MODE look_type) {
			// Acts when the base reports the clip finished through isAnimeEnd() or when animeEnd
			// was set. animeEnd is reset here so that this flag does not trigger another follow-up
			// on a later call; isAnimeEnd() is not reset by this method.
			if(isAnimeEnd() || animeEnd) {


				animeEnd = false;
				// The block level drops to NON before any follow-up. Attack cases raise it again
				// to ATTACK after their next clip is requested, so every other case leaves it at
				// NON.
				pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
				// Only LOOK_MODE.LEFT takes this branch, and every other look mode uses the RIGHT
				// branch below. The facing comes from look_type, not from the clip that ended.
				// getNowAnime() is read once, before the follow-up call changes the current
				// request.
				if(look_type == NewPlayer.LOOK_MODE.LEFT) {
					switch(getNowAnime()) {
					case PLAYERANIME.updownEnd:
						// updownEnd leads to squatEnd with loop 1. squatEnd has no case in this
						// switch, so nothing is requested after it.
						animetion(PLAYERANIME.squatEnd, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, 1f);
						break;
					case PLAYERANIME.omori:
						// No clip is started for omori; only nplay's action order is set to wait.
						nplay.setActionOder(PLAYERACTIONODER.wait);
						break;
					case PLAYERANIME.turnWait:
						// A zero horizontal axis reading goes to the wait request with loop 0. Any
						// non-zero reading starts a walk through narrowAnimetion, which is called
						// here without start or speed arguments.
						if(sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0) {
							animetion(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal(), 0, 1f);
						} else {
							narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());
						}
						break;
					case PLAYERANIME.turn:
						// Same axis test as turnWait, but a zero reading plays turnWait with loop
						// 1 first. When turnWait then ends, this switch requests wait or walk.
						if(sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0) {
							animetion(PLAYERANIME.turnWait, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, 1f);
						} else {
							narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal());
						}
						break;
					case PLAYERANIME.squatTurn:
						// left adds -1 and right adds +1, so buff is 0 when neither key or both
						// keys are held. Example: left alone gives -1 and starts squatWalk with
						// loop 0; left and right together give 0 and start squatWait with loop 1.
						// The sign is not used; the facing still comes from look_type.
						int buff = 0;
						if(sys.getL2Keys(L2KEYS.left, KEYSTATE.NORMAL)) {
							buff -= 1;
						}
						if(sys.getL2Keys(L2KEYS.right, KEYSTATE.NORMAL)) {
							buff += 1;
						}
						if(buff == 0) {
							animetion(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, 1f);
						} else {
							animetion(PLAYERANIME.squatWalk, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal(), 0, 1f);
						}
						break;
					case PLAYERANIME.squatWait:
					case PLAYERANIME.squatWalk:
					case PLAYERANIME.squatStart:
						// All three settle into squatWait with loop 0 and dynamic false, so a
						// finished squatWait requests squatWait again. If the facing matches the
						// stored one, the request after squatStart is held back in animetion,
						// because squatStart is in squatWait's list, and buffp becomes squatWait.
						animetion(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 0, false, nplay.getNormal(), 0, 1f);
						break;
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
					case PLAYERANIME.useItem:
						// The jump states, walk, wait, enter, useItem and getItemEndL all return
						// to wait with loop 0. animetion holds back a wait right after jumpEnd,
						// jumpStart or walk with the same facing, so in those cases this call only
						// updates the buffers.
						animetion(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal(), 0, 1f);
						break;
					// After the next clip is requested, the block is set back to ATTACK, replacing
					// the NON set above, and combo flag 0 is cleared. Another combo step therefore
					// needs the flag set again while the new clip plays.
					case PLAYERANIME.whip:
						// Combo flag 0 decides between the next combo clip and the end clip. Speed
						// comes from nplay.isGuntlet() here instead of the 1f used by the
						// non-attack follow-ups.
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whipend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					// whipCon1 leads to whipCon2 when the flag is set, the same as the opening
					// whip swing.
					case PLAYERANIME.whipCon1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whipend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					// whipCon2 leads back to whipCon1, so a held combo alternates whipCon2 and
					// whipCon1 until the flag is missing at a clip end. whipend then plays, and
					// its own end returns to wait.
					case PLAYERANIME.whipCon2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whipCon1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whipend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					// whip2 repeats the first tier's pattern with its own clips: whip2 to
					// whip2Con2, then whip2Con1 and whip2Con2 alternate, and whip2end closes the
					// chain.
					case PLAYERANIME.whip2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip2end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip2Con1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip2end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip2Con2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip2Con1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip2end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					// whip3 uses the same alternating pattern with the third-tier clips and closes
					// with whip3end.
					case PLAYERANIME.whip3:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip3end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip3Con1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip3end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip3Con2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip3Con1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip3end, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.axe:
						// axe never checks the combo flag. It always goes to axeend with loop 1,
						// and the flag is still cleared afterwards.
						animetion(PLAYERANIME.axeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					// Example with the flag set at every end: knife, knifeCon2, knifeCon3,
					// knifeCon1, knifeCon2. Once the flag is missing at any step, knifeend plays.
					case PLAYERANIME.knife:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.knifeCon1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.knifeCon2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.knifeCon3, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.knifeCon3:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.knifeCon1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					// rapier's first swing leads to rapierCon2 when the flag is set. After that,
					// rapierCon1 and rapierCon2 alternate.
					case PLAYERANIME.rapier:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.rapierend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.rapierCon1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.rapierend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.rapierCon2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.rapierCon1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.rapierend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					// sword matches rapier: swordCon2 first, then alternating with swordCon1, and
					// swordend when the flag is missing.
					case PLAYERANIME.sword:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.swordend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.swordCon1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.swordend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.swordCon2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.swordCon1, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.swordend, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.getItemStartL:
					case PLAYERANIME.getItemStartJ:
						// Both item-start requests end in getItemEndL with loop 1. That request is
						// in the return-to-wait group above, so wait follows it.
						animetion(PLAYERANIME.getItemEndL, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, 1f);
						break;
					// The sub-weapon clips and every melee end clip return to wait with loop 0 at
					// speed 1f. The block level stays at NON for these, because none of them
					// raises it again.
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
						animetion(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal(), 0, 1f);
						break;
					// waitUpdown, waitUpdownEnd and the dead clips start nothing. Only animeEnd
					// and the block level were reset above.
					case PLAYERANIME.waitUpdown:
						break;
					case PLAYERANIME.waitUpdownEnd:
						break;
					case PLAYERANIME.dead_magma:
					case PLAYERANIME.dead_water:
					case PLAYERANIME.dead:
						break;
					case PLAYERANIME.glap:
						animetion(PLAYERANIME.glapEnd, VECTOR_TYPE.LEFT, 1, true, nplay.getNormal(), 0, 1f);
						break;
					case PLAYERANIME.glapJump:
						// nplay is put into the GLAPJUMP state before jumpDown is requested. When
						// jumpDown later ends, it returns to wait like the other jump states.
						nplay.setSta(NewPlayer.PLAYER_MST.GLAPJUMP);
						animetion(PLAYERANIME.jumpDown, VECTOR_TYPE.LEFT, 0, true, nplay.getNormal(), 0, 1f);
						break;
					// Any other animation, for example dash, push, swim or squatEnd, gets no
					// follow-up from this switch.
					default:
						break;
					}
				} else {
					// This mirrors the LEFT branch but with RIGHT facing. In this branch
					// getItemStart is handled before the wait group; the order does not change
					// which case is matched.
					switch(getNowAnime()) {
					// Every case here passes VECTOR_TYPE.RIGHT, which animetion maps to the R
					// clips. A change to a LEFT case has to be copied here, because the two
					// switches are kept separately.
					case PLAYERANIME.updownEnd:
						animetion(PLAYERANIME.squatEnd, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, 1f);
						break;
					case PLAYERANIME.omori:
						nplay.setActionOder(PLAYERACTIONODER.wait);
						break;
					case PLAYERANIME.turnWait:
						// Same axis test as the LEFT branch: a zero reading requests wait, and any
						// other reading starts a walk through narrowAnimetion facing right.
						if(sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0) {
							animetion(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal(), 0, 1f);
						} else {
							narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
						}
						break;
					case PLAYERANIME.turn:
						if(sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0) {
							animetion(PLAYERANIME.turnWait, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, 1f);
						} else {
							narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal());
						}
						break;
					case PLAYERANIME.squatTurn:
						// The same key sum as the LEFT branch: 0 when no key or both keys are held
						// gives squatWait, and -1 or +1 gives squatWalk. Either result faces
						// right.
						int buff = 0;
						if(sys.getL2Keys(L2KEYS.left, KEYSTATE.NORMAL)) {
							buff -= 1;
						}
						if(sys.getL2Keys(L2KEYS.right, KEYSTATE.NORMAL)) {
							buff += 1;
						}
						if(buff == 0) {
							animetion(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, 1f);
						} else {
							animetion(PLAYERANIME.squatWalk, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal(), 0, 1f);
						}
						break;
					case PLAYERANIME.squatWait:
					case PLAYERANIME.squatWalk:
					case PLAYERANIME.squatStart:
						animetion(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 0, false, nplay.getNormal(), 0, 1f);
						break;

					case PLAYERANIME.getItemStartL:
					case PLAYERANIME.getItemStartJ:
						// getItemEndL is passed RIGHT here, but its case in animetion does not
						// read v, so the clip is the same as in the LEFT branch.
						animetion(PLAYERANIME.getItemEndL, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, 1f);
						break;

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
					case PLAYERANIME.useItem:
						// Returns to wait facing right. As in the LEFT branch, animetion holds
						// this back after a same-facing jumpEnd, jumpStart or walk.
						animetion(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal(), 0, 1f);
						break;
					case PLAYERANIME.whip:
						// The combo flag and the block and flag reset follow the LEFT branch
						// exactly, with speed from nplay.isGuntlet().
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whipend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whipCon1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whipend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whipCon2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whipCon1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whipend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip2end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip2Con1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip2end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip2Con2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip2Con1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip2end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip3:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip3end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip3Con1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip3end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.whip3Con2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.whip3Con1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.whip3end, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.axe:
						// As on the left, axe always leads to axeend, and the combo flag is
						// cleared whatever its value.
						animetion(PLAYERANIME.axeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.knife:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.knifeCon1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.knifeCon2:
						if(pa.getCombFlag(0)) {
							// knifeCon2 is the only step that leads to knifeCon3, which keeps the
							// three-clip knife cycle the same in both facings.
							animetion(PLAYERANIME.knifeCon3, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.knifeCon3:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.knifeCon1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.rapier:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.rapierend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.rapierCon1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.rapierend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.rapierCon2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.rapierCon1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.rapierend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.sword:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.swordend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.swordCon1:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.swordend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					case PLAYERANIME.swordCon2:
						if(pa.getCombFlag(0)) {
							animetion(PLAYERANIME.swordCon1, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						} else {
							animetion(PLAYERANIME.swordend, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, nplay.isGuntlet());
						}
						(pa ).setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
						(pa ).reSetCombFlag(0);
						break;
					// Sub-weapon and chain-end clips return to wait facing right with loop 0 and
					// speed 1f.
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
						animetion(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal(), 0, 1f);
						break;
					case PLAYERANIME.waitUpdown:
						break;
					case PLAYERANIME.waitUpdownEnd:
						break;
					// Death clips start nothing here either, so only the reset of animeEnd and the
					// block level applies.
					case PLAYERANIME.dead_magma:
					case PLAYERANIME.dead_water:
					case PLAYERANIME.dead:
						break;
					case PLAYERANIME.glap:
						animetion(PLAYERANIME.glapEnd, VECTOR_TYPE.RIGHT, 1, true, nplay.getNormal(), 0, 1f);
						break;
					case PLAYERANIME.glapJump:
						// GLAPJUMP is set before jumpDown is requested, the same order as in the
						// LEFT branch.
						nplay.setSta(NewPlayer.PLAYER_MST.GLAPJUMP);
						animetion(PLAYERANIME.jumpDown, VECTOR_TYPE.RIGHT, 0, true, nplay.getNormal(), 0, 1f);
						break;


					// Requests without a case, such as dash or squatEnd, get no follow-up facing
					// right.
					default:
						break;
					}
				}
			}
		}
	}
}
