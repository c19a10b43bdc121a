/*
 * Turns each requested player pose and facing into one body animation clip, and picks the clip
 * that follows when the current one finishes. animetion chooses a left or right clip, starts it
 * through base.callAnimetion, and stores the request in base.buffp, buffv and buff_speed. It also
 * records whether the pose can show the shield and whether it is a melee attack;
 * getShieldActiveMode and getShieldVisibleMode read that state back. setShieldMode replays the
 * stored request when the shield toggle flips during a shield-capable pose. checkAnimetionEnd runs
 * once a clip has ended and feeds the next pose back into animetion, advancing weapon combos,
 * returning to idle and clearing attack state on nplay and the pa helper.
 */
namespace L2Base.Charcter
{
using System;
using UnityEngine;

/// <summary>
/// Body layer of the player animation. It keeps three flags of its own and otherwise works through
/// inherited members: the buffered request fields, the animeEnd latch, sys for input and sound, pa
/// for combo and block state, nplay for player state and ssBuffer for shield hiding.
/// </summary>
public class PlayerBodyAnimetion : PlayerAnimetionBase
{
	/// <summary>
	/// Shield toggle, changed only through setShieldMode. While it is true, every shield-capable
	/// pose plays ShieldL or ShieldR instead of its own clip. The shield-capable poses are the
	/// walk, wait, jump, squat and ladder-wait poses, turnWait, narrowUp, narrowDown, lookup and
	/// the default case. getShieldVisibleMode reports this flag unless the buffer forces the shield
	/// hidden.
	/// </summary>
	private bool shMode;

	/// <summary>
	/// True only when the last animetion call chose a shield-capable pose. Every call clears it
	/// first and only those cases set it again. setShieldMode reads it to decide whether a toggle
	/// needs the current pose replayed, and getShieldActiveMode reports it as code 0.
	/// </summary>
	private bool shieldActive;

	/// <summary>
	/// Reset to true on every animetion call and cleared only by the axe, whip, whip2, whip3,
	/// knife, rapier and sword cases, including their combo and end stages. That lets
	/// getShieldActiveMode tell a melee attack pose (code 1) apart from every other pose that is
	/// not shield-capable (code 2).
	/// </summary>
	private bool noAttackMode;

	public PlayerBodyAnimetion() : base()
	{
	}

	/// <summary>
	/// Flips the shield toggle. If the current pose is shield-capable, it reruns animetion at once
	/// with the buffered pose, direction and speed, so the body swaps between the shield clip and
	/// the plain clip without waiting for the next request. The replay always uses loop 0, a zero
	/// normal and start frame 0, whatever the original request passed.
	/// </summary>
	public void setShieldMode(bool sh)
	{
		// Setting the value it already has does nothing, so repeated calls with the same value
		// never cause a replay.
		if (this.shMode != sh)
		{
			this.shMode = sh;
			// The non-shield cases in animetion call setShieldMode(false) after shieldActive has
			// already been cleared at the top of that method, so this test is false there and
			// animetion never re-enters itself from those cases. Worked case: shMode true, last
			// request walk LEFT. setShieldMode(false) replays walk LEFT, which now plays WalkL
			// instead of ShieldL.
			if (this.shieldActive)
			{
				this.animetion(base.buffp, base.buffv, 0, true, Vector3.zero, 0, base.buff_speed);
			}
		}
	}

	/// <summary>
	/// Reduces the last pose to a small code: 0 for shield-capable, 1 for a melee attack, 2 for
	/// anything else. No case in animetion sets shieldActive and clears noAttackMode together, so
	/// testing shieldActive first cannot hide an attack pose.
	/// </summary>
	public int getShieldActiveMode()
	{
		if (this.shieldActive)
		{
			return 0;
		}
		if (this.noAttackMode)
		{
			return 2;
		}
		return 1;
	}

	/// <summary>
	/// Tells whether the shield should be drawn. A force-hide from ssBuffer overrides the toggle.
	/// Otherwise the toggle is returned as it stands, whether or not the current pose is
	/// shield-capable.
	/// </summary>
	public bool getShieldVisibleMode()
	{
		if (base.ssBuffer.getForceHide())
		{
			return false;
		}
		return this.shMode;
	}

	/// <summary>
	/// Plays the body clip for pose a facing v and records the request. In every directional case
	/// the L clip is chosen only when v is exactly LEFT; RIGHT, non or any other value selects the
	/// R clip. loop, start and speed go straight to callAnimetion. The second switch adds attack
	/// sounds, and the last three lines store the request for later replays and comparisons.
	/// </summary>
	public override void animetion(PLAYERANIME a, VECTOR_TYPE v, int loop, bool dynamic, Vector3 nor, int start = 0, float speed = 1f)
	{
		// Set only by the wait case, to skip the idle clip once directly after updownEnd.
		bool flag = false;
		// Both flags are reset before the switch so they describe only this request, and each case
		// then sets what applies. Because shieldActive is false from here on, any
		// setShieldMode(false) further down changes the toggle without triggering a replay.
		this.shieldActive = false;
		this.noAttackMode = true;
		switch (a)
		{
		// The fanfale case and the numbered anime0 to anime19 cases ignore v. Each turns the
		// shield toggle off and plays one fixed clip. Both flags keep their reset values, so
		// getShieldActiveMode reports 2 while these play.
		case PLAYERANIME.fanfale:
			this.setShieldMode(false);
			base.callAnimetion(Index.Fanfale, loop, start, speed);
			break;
		case PLAYERANIME.anime0:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime0, loop, start, speed);
			break;
		case PLAYERANIME.anime1:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime1, loop, start, speed);
			break;
		case PLAYERANIME.anime2:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime2, loop, start, speed);
			break;
		case PLAYERANIME.anime3:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime3, loop, start, speed);
			break;
		case PLAYERANIME.anime4:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime4, loop, start, speed);
			break;
		case PLAYERANIME.anime5:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime5, loop, start, speed);
			break;
		case PLAYERANIME.anime6:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime6, loop, start, speed);
			break;
		case PLAYERANIME.anime7:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime7, loop, start, speed);
			break;
		case PLAYERANIME.anime8:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime8, loop, start, speed);
			break;
		case PLAYERANIME.anime9:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime9, loop, start, speed);
			break;
		case PLAYERANIME.anime10:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime10, loop, start, speed);
			break;
		case PLAYERANIME.anime11:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime11, loop, start, speed);
			break;
		case PLAYERANIME.anime12:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime12, loop, start, speed);
			break;
		case PLAYERANIME.anime13:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime13, loop, start, speed);
			break;
		case PLAYERANIME.anime14:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime14, loop, start, speed);
			break;
		case PLAYERANIME.anime15:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime15, loop, start, speed);
			break;
		case PLAYERANIME.anime16:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime16, loop, start, speed);
			break;
		case PLAYERANIME.anime17:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime17, loop, start, speed);
			break;
		case PLAYERANIME.anime18:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime18, loop, start, speed);
			break;
		case PLAYERANIME.anime19:
			this.setShieldMode(false);
			base.callAnimetion(Index.Anime19, loop, start, speed);
			break;
		// jumpSlip and the damage cases below leave the shield toggle as it is and are not
		// shield-capable. shieldActive stays false, so toggling the shield during them changes
		// only shMode; the new setting shows on the next shield-capable request.
		case PLAYERANIME.jumpSlip:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.JumpSlipL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.JumpSlipR, loop, start, speed);
			}
			break;
		// Each damage direction has separate t and g poses, each with its own clip pair; v only
		// decides between the left and right clip of that pair.
		case PLAYERANIME.damageBt:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageBLt, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageBRt, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageBg:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageBLg, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageBRg, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageDt:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageDLt, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageDRt, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageDg:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageDLg, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageDRg, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageFt:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageFLt, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageFRt, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageFg:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageFLg, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageFRg, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageUt:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageULt, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageURt, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageUg:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageULg, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageURg, loop, start, speed);
			}
			break;
		// Item pickup and use clips ignore v and force the shield toggle off. When they finish,
		// checkAnimetionEnd chains either start clip into getItemEndL, and getItemEndL or useItem
		// back into wait.
		case PLAYERANIME.getItemStartJ:
			this.setShieldMode(false);
			base.callAnimetion(Index.GetItemStartJ, loop, start, speed);
			break;
		case PLAYERANIME.getItemStartL:
			this.setShieldMode(false);
			base.callAnimetion(Index.GetItemStartL, loop, start, speed);
			break;
		case PLAYERANIME.getItemEndL:
			this.setShieldMode(false);
			base.callAnimetion(Index.GetItemEndL, loop, start, speed);
			break;
		case PLAYERANIME.useItem:
			this.setShieldMode(false);
			base.callAnimetion(Index.UseItem, loop, start, speed);
			break;
		// The swimming poses pick a directional clip but neither touch the toggle nor count as
		// shield-capable.
		case PLAYERANIME.swimStream1:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SwimStream1L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SwimStream1R, loop, start, speed);
			}
			break;
		case PLAYERANIME.swimStream2:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SwimStream2L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SwimStream2R, loop, start, speed);
			}
			break;
		case PLAYERANIME.swimStreamUD:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SwimStreamUDL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SwimStreamUDR, loop, start, speed);
			}
			break;
		// shieldBreak, slipDown, dash, dashEnd, jumpFalldown, omori and the death cases pair a
		// forced shield-off with a directional clip. Since shieldActive is already false, the
		// toggle changes silently and the clip chosen here is the only one played.
		case PLAYERANIME.shieldBreak:
			this.setShieldMode(false);
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.ShieldBreakL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.ShieldBreakR, loop, start, speed);
			}
			break;
		case PLAYERANIME.slipDown:
			this.setShieldMode(false);
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SlipDownL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SlipDownR, loop, start, speed);
			}
			break;
		case PLAYERANIME.dash:
			this.setShieldMode(false);
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DashL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DashR, loop, start, speed);
			}
			break;
		case PLAYERANIME.dashEnd:
			this.setShieldMode(false);
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DashEndL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DashEndR, loop, start, speed);
			}
			break;
		// slip, updownEnd, slipRun, slide, slipFall, swim and the glap poses pick a directional
		// clip and leave both the toggle and the shield state alone.
		case PLAYERANIME.slip:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SlipL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SlipR, loop, start, speed);
			}
			break;
		// updownEnd ends up in buffp when this call finishes. That stored value is what lets the
		// next wait request in the same direction be skipped by the check in the wait case.
		case PLAYERANIME.updownEnd:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.UpdownEndL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.UpdownEndR, loop, start, speed);
			}
			break;
		case PLAYERANIME.slipRun:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SlipRunL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SlipRunR, loop, start, speed);
			}
			break;
		case PLAYERANIME.slide:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SlideL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SlideR, loop, start, speed);
			}
			break;
		case PLAYERANIME.slipFall:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SlipFallL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SlipFallR, loop, start, speed);
			}
			break;
		case PLAYERANIME.swim:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SwimL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SwimR, loop, start, speed);
			}
			break;
		case PLAYERANIME.jumpFalldown:
			this.setShieldMode(false);
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.JumpFalldownL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.JumpFalldownR, loop, start, speed);
			}
			break;
		// When they finish, checkAnimetionEnd moves glap on to glapEnd and glapJump on to
		// jumpDown; glapPre, glapEnd and glapSlide have no follow-up there.
		case PLAYERANIME.glap:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.GlapL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.GlapR, loop, start, speed);
			}
			break;
		case PLAYERANIME.glapPre:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.GlapPreL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.GlapPreR, loop, start, speed);
			}
			break;
		case PLAYERANIME.glapEnd:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.GlapEndL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.GlapEndR, loop, start, speed);
			}
			break;
		case PLAYERANIME.glapJump:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.GlapJumpL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.GlapJumpR, loop, start, speed);
			}
			break;
		case PLAYERANIME.glapSlide:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.GlapSlideL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.GlapSlideR, loop, start, speed);
			}
			break;
		case PLAYERANIME.push:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.PushL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.PushR, loop, start, speed);
			}
			break;
		case PLAYERANIME.cantPush:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.CantPushL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.CantPushR, loop, start, speed);
			}
			break;
		// The shuriken through bombD poses clear neither flag, so getShieldActiveMode reports 2
		// for them. They produce no attack sound. When they finish, checkAnimetionEnd returns to
		// idle and clears both attack flags.
		case PLAYERANIME.shuriken:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.ShurikenL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.ShurikenR, loop, start, speed);
			}
			break;
		case PLAYERANIME.yari:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.YariL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.YariR, loop, start, speed);
			}
			break;
		case PLAYERANIME.yariU:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.YariUL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.YariUR, loop, start, speed);
			}
			break;
		case PLAYERANIME.yariN:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.YariNL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.YariNR, loop, start, speed);
			}
			break;
		case PLAYERANIME.hatudan:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.HatudanL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.HatudanR, loop, start, speed);
			}
			break;
		case PLAYERANIME.makibishi:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.MakibishiL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.MakibishiR, loop, start, speed);
			}
			break;
		case PLAYERANIME.chaklam:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.ChaklamL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.ChaklamR, loop, start, speed);
			}
			break;
		case PLAYERANIME.gun:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.GunL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.GunR, loop, start, speed);
			}
			break;
		case PLAYERANIME.gunRe:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.GunReL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.GunReR, loop, start, speed);
			}
			break;
		case PLAYERANIME.bomb:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.BombL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.BombR, loop, start, speed);
			}
			break;
		case PLAYERANIME.bombD:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.BombDL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.BombDR, loop, start, speed);
			}
			break;
		// First shield-capable case. shieldActive is set before the clip is chosen so a later
		// setShieldMode call knows to replay. With shMode on, the pose's own clip is swapped for
		// ShieldL or ShieldR, so only the side still follows v. The same pattern repeats for
		// narrowUp, narrowDown, lookup, the walk, wait, jump, squat and ladder-wait poses, and the
		// default.
		case PLAYERANIME.turnWait:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.TurnWaitL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.TurnWaitR, loop, start, speed);
			}
			break;
		case PLAYERANIME.narrowUp:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.NarrowUpL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.NarrowUpR, loop, start, speed);
			}
			break;
		case PLAYERANIME.narrowDown:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.NarrowDownL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.NarrowDownR, loop, start, speed);
			}
			break;
		case PLAYERANIME.lookup:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.LookupL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.LookupR, loop, start, speed);
			}
			break;
		// Death clips force the toggle off. checkAnimetionEnd gives them no follow-up, so the body
		// stays on the death clip until some other request arrives.
		case PLAYERANIME.dead:
			this.setShieldMode(false);
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DeadL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DeadR, loop, start, speed);
			}
			break;
		case PLAYERANIME.dead_water:
			this.setShieldMode(false);
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DeadL_water, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DeadR_water, loop, start, speed);
			}
			break;
		case PLAYERANIME.dead_magma:
			this.setShieldMode(false);
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DeadL_magma, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DeadR_magma, loop, start, speed);
			}
			break;
		// The melee attack cases clear noAttackMode so getShieldActiveMode returns 1, and they
		// leave the toggle unchanged. axe also appears in the sound switch below, so starting it
		// from frame 0 can play the attack sounds.
		case PLAYERANIME.axe:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.AxeL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.AxeR, loop, start, speed);
			}
			break;
		// The end and combo stages are still marked as attacks here. In the sound switch, however,
		// the end clips and knifeCon3 are not listed, so they play without the fire or spaulder
		// sound.
		case PLAYERANIME.axeend:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.AxeLend, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.AxeRend, loop, start, speed);
			}
			break;
		case PLAYERANIME.whip:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipR, loop, start, speed);
			}
			break;
		case PLAYERANIME.whipend:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipLend, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipRend, loop, start, speed);
			}
			break;
		// checkAnimetionEnd alternates whipCon1 and whipCon2 for as long as the combo flag is
		// renewed, so each stage here only needs its own clip pair.
		case PLAYERANIME.whipCon1:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipCon1L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipCon1R, loop, start, speed);
			}
			break;
		case PLAYERANIME.whipCon2:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipCon2L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipCon2R, loop, start, speed);
			}
			break;
		case PLAYERANIME.whip2:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipL2, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipR2, loop, start, speed);
			}
			break;
		case PLAYERANIME.whip2end:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipL2end, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipR2end, loop, start, speed);
			}
			break;
		case PLAYERANIME.whip2Con1:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipCon1L2, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipCon1R2, loop, start, speed);
			}
			break;
		case PLAYERANIME.whip2Con2:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipCon2L2, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipCon2R2, loop, start, speed);
			}
			break;
		case PLAYERANIME.whip3:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipL3, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipR3, loop, start, speed);
			}
			break;
		case PLAYERANIME.whip3end:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipL3end, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipR3end, loop, start, speed);
			}
			break;
		case PLAYERANIME.whip3Con1:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipCon1L3, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipCon1R3, loop, start, speed);
			}
			break;
		case PLAYERANIME.whip3Con2:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WhipCon2L3, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WhipCon2R3, loop, start, speed);
			}
			break;
		// Knife stages are chained in a cycle of three rather than two: knife, knifeCon2,
		// knifeCon3, knifeCon1, then knifeCon2 again.
		case PLAYERANIME.knife:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.KnifeL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.KnifeR, loop, start, speed);
			}
			break;
		case PLAYERANIME.knifeend:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.KnifeLend, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.KnifeRend, loop, start, speed);
			}
			break;
		case PLAYERANIME.knifeCon1:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.KnifeCon1L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.KnifeCon1R, loop, start, speed);
			}
			break;
		case PLAYERANIME.knifeCon2:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.KnifeCon2L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.KnifeCon2R, loop, start, speed);
			}
			break;
		case PLAYERANIME.knifeCon3:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.KnifeCon3L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.KnifeCon3R, loop, start, speed);
			}
			break;
		case PLAYERANIME.rapier:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.RapierL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.RapierR, loop, start, speed);
			}
			break;
		case PLAYERANIME.rapierend:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.RapierLend, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.RapierRend, loop, start, speed);
			}
			break;
		case PLAYERANIME.rapierCon1:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.RapierCon1L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.RapierCon1R, loop, start, speed);
			}
			break;
		case PLAYERANIME.rapierCon2:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.RapierCon2L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.RapierCon2R, loop, start, speed);
			}
			break;
		case PLAYERANIME.sword:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SwordL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SwordR, loop, start, speed);
			}
			break;
		case PLAYERANIME.swordend:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SwordLend, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SwordRend, loop, start, speed);
			}
			break;
		case PLAYERANIME.swordCon1:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SwordCon1L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SwordCon1R, loop, start, speed);
			}
			break;
		case PLAYERANIME.swordCon2:
			this.noAttackMode = false;
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SwordCon2L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SwordCon2R, loop, start, speed);
			}
			break;
		// narrow and narrowTurn are directional but not shield-capable, unlike narrowUp and
		// narrowDown above.
		case PLAYERANIME.narrow:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.NarrowL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.NarrowR, loop, start, speed);
			}
			break;
		case PLAYERANIME.walk:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WalkL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WalkR, loop, start, speed);
			}
			break;
		// walkD and walkU reuse the WalkL and WalkR clips, so only the buffered pose name differs
		// from walk.
		case PLAYERANIME.walkD:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WalkL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WalkR, loop, start, speed);
			}
			break;
		case PLAYERANIME.walkU:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WalkL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WalkR, loop, start, speed);
			}
			break;
		// Idle is skipped once after updownEnd. If the buffered pose is updownEnd and the buffered
		// direction equals v or is non, nothing plays and shieldActive stays false, yet buffp
		// still becomes wait at the end. Example: buffp updownEnd, buffv LEFT, request wait LEFT
		// is skipped; the next wait LEFT sees buffp wait and plays WaitL. With buffv RIGHT and v
		// LEFT, the idle clip plays at once.
		case PLAYERANIME.wait:
			if ((v == base.buffv || base.buffv == VECTOR_TYPE.non) && base.buffp == PLAYERANIME.updownEnd)
			{
				flag = true;
			}
			if (flag)
			{
				// Leaving the switch here skips setting shieldActive, so toggling the shield
				// during this skipped idle does not replay it.
				break;
			}
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WaitL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WaitR, loop, start, speed);
			}
			break;
		case PLAYERANIME.narrowTurn:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.NarrowTurnL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.NarrowTurnR, loop, start, speed);
			}
			break;
		// turn is not shield-capable. When it ends, checkAnimetionEnd follows it with turnWait or
		// walk depending on horizontal input.
		case PLAYERANIME.turn:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.TurnL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.TurnR, loop, start, speed);
			}
			break;
		case PLAYERANIME.jumpStart:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.JumpStartL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.JumpStartR, loop, start, speed);
			}
			break;
		case PLAYERANIME.jumpTop:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.JumpTopL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.JumpTopR, loop, start, speed);
			}
			break;
		case PLAYERANIME.jumpUp1:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.JumpUp1L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.JumpUp1R, loop, start, speed);
			}
			break;
		case PLAYERANIME.jumpUp2:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.JumpUp2L, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.JumpUp2R, loop, start, speed);
			}
			break;
		case PLAYERANIME.jumpEnd:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.JumpEndL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.JumpEndR, loop, start, speed);
			}
			break;
		case PLAYERANIME.jumpDown:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.JumpDownL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.JumpDownR, loop, start, speed);
			}
			break;
		// jumpFall is the only jump pose that is neither shield-capable nor forces the toggle off;
		// jumpFalldown does force it off.
		case PLAYERANIME.jumpFall:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.JumpFallL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.JumpFallR, loop, start, speed);
			}
			break;
		// The ladder climbing pose uses one clip for both sides, so v is ignored.
		case PLAYERANIME.updown:
			base.callAnimetion(Index.Updown, loop, start, speed);
			break;
		case PLAYERANIME.waitUpdown:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WaitUpdownL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WaitUpdownR, loop, start, speed);
			}
			break;
		// waitUpdownEnd plays the same WaitUpdown clips as waitUpdown. checkAnimetionEnd
		// alternates the two names, restarting the clip with loop 0 and loop 1 in turn.
		case PLAYERANIME.waitUpdownEnd:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WaitUpdownL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WaitUpdownR, loop, start, speed);
			}
			break;
		// The plain damage poses behave like the t and g variants: no shield state and no toggle
		// change.
		case PLAYERANIME.damageB:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageBL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageBR, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageD:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageDL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageDR, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageF:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageFL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageFR, loop, start, speed);
			}
			break;
		case PLAYERANIME.damageU:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.DamageUL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.DamageUR, loop, start, speed);
			}
			break;
		// squatStart has no clip of its own and plays the SquatWait pair. squatWalkU likewise
		// reuses SquatWalk, while squatWalkD has its own pair.
		case PLAYERANIME.squatStart:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SquatWaitL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SquatWaitR, loop, start, speed);
			}
			break;
		case PLAYERANIME.squatWait:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SquatWaitL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SquatWaitR, loop, start, speed);
			}
			break;
		case PLAYERANIME.squatWalk:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SquatWalkL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SquatWalkR, loop, start, speed);
			}
			break;
		case PLAYERANIME.squatWalkD:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SquatWalkDL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SquatWalkDR, loop, start, speed);
			}
			break;
		case PLAYERANIME.squatWalkU:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SquatWalkL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SquatWalkR, loop, start, speed);
			}
			break;
		// squatTurn is not shield-capable. When it finishes, checkAnimetionEnd reads the left and
		// right keys to choose squatWait or squatWalk.
		case PLAYERANIME.squatTurn:
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.SquatTurnL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.SquatTurnR, loop, start, speed);
			}
			break;
		case PLAYERANIME.omori:
			this.setShieldMode(false);
			if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.OmoriL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.OmoriR, loop, start, speed);
			}
			break;
		// enter ignores v and forces the toggle off; checkAnimetionEnd returns it to wait.
		case PLAYERANIME.enter:
			this.setShieldMode(false);
			base.callAnimetion(Index.Enter, loop, start, speed);
			break;
		// Any pose value without its own case lands here and is treated as a shield-capable idle,
		// playing WaitL or WaitR, or the shield clip while shMode is on.
		default:
			this.shieldActive = true;
			if (this.shMode)
			{
				if (v == VECTOR_TYPE.LEFT)
				{
					base.callAnimetion(Index.ShieldL, loop, start, speed);
				}
				else
				{
					base.callAnimetion(Index.ShieldR, loop, start, speed);
				}
			}
			else if (v == VECTOR_TYPE.LEFT)
			{
				base.callAnimetion(Index.WaitL, loop, start, speed);
			}
			else
			{
				base.callAnimetion(Index.WaitR, loop, start, speed);
			}
			break;
		}
		// Attack sounds are played after the clip has been started, and only when start is 0, so a
		// request that resumes partway into a clip does not sound again. The fire and spaulder
		// checks are independent, so with both Index flags set, two sounds play on the player
		// object.
		switch (a)
		{
		case PLAYERANIME.whip:
		case PLAYERANIME.whip2:
		case PLAYERANIME.whip3:
		case PLAYERANIME.knife:
		case PLAYERANIME.rapier:
		case PLAYERANIME.sword:
		case PLAYERANIME.whipCon:
		case PLAYERANIME.whipCon1:
		case PLAYERANIME.whipCon2:
		case PLAYERANIME.whip2Con:
		case PLAYERANIME.whip2Con1:
		case PLAYERANIME.whip2Con2:
		case PLAYERANIME.whip3Con:
		case PLAYERANIME.whip3Con1:
		case PLAYERANIME.whip3Con2:
		case PLAYERANIME.knifeCon:
		case PLAYERANIME.knifeCon1:
		case PLAYERANIME.knifeCon2:
		case PLAYERANIME.rapierCon:
		case PLAYERANIME.rapierCon1:
		case PLAYERANIME.rapierCon2:
		case PLAYERANIME.swordCon:
		case PLAYERANIME.swordCon1:
		case PLAYERANIME.swordCon2:
		case PLAYERANIME.axe:
		case PLAYERANIME.katana:
			if (start == 0)
			{
				if (Index._FireOn)
				{
					base.sys.getL2SystemCore().seManager.playSE(this.sys.getPlayer().gameObject, L2SoundManager.DEFINE.PLAYER_FIRE_ATTACK);
				}
				if (Index._SpaulderOn)
				{
					base.sys.getL2SystemCore().seManager.playSE(this.sys.getPlayer().gameObject, L2SoundManager.DEFINE.PLAYER_SPAULDER_ATTACK);
				}
			}
			break;
		}
		// The request is stored last. The wait case reads the previous buffp and buffv before they
		// are overwritten here, and setShieldMode replays from these three fields, so moving these
		// lines earlier would break both.
		base.buffp = a;
		base.buffv = v;
		base.buff_speed = speed;
	}

	/// <summary>
	/// Nothing to prepare: the three flags start false through their default values, so the toggle
	/// starts off and no replay can happen before animetion has run.
	/// </summary>
	public override void init()
	{
	}

	/// <summary>
	/// Chooses the next body pose after the current clip finishes, based on getNowAnime and the
	/// facing passed in. LEFT uses the first switch; any other facing uses the mirrored second
	/// switch with RIGHT requests. Poses without a case, such as damage, dash, swim and the
	/// numbered clips, get no follow-up and only have the end latch cleared. Each follow-up goes
	/// through this class's animetion, so the shield and attack flags and the buffered request
	/// update as well.
	/// </summary>
	public override void checkAnimetionEnd(NewPlayer.LOOK_MODE look_type)
	{
		// Continues when either the clip reports it has ended or base.animeEnd was raised;
		// otherwise it returns at once.
		if (!this.isAnimeEnd() && !base.animeEnd)
		{
			return;
		}
		// The latch is cleared here so each end signal is acted on once.
		base.animeEnd = false;
		if (look_type == NewPlayer.LOOK_MODE.LEFT)
		{
			switch (this.getNowAnime())
			{
			// With no horizontal input, the turn-in-place settles into idle. With any input, walk
			// is passed to narrowAnimetion instead of animetion.
			case PLAYERANIME.turnWait:
				if (this.sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0f)
				{
					this.animetion(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				}
				else
				{
					this.narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				}
				break;
			// turn settles into turnWait with loop 1, or walk if horizontal input is held. It also
			// clears a main attack that is still flagged, so the attack state is not left set
			// after the turn.
			case PLAYERANIME.turn:
				if (this.sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0f)
				{
					this.animetion(PLAYERANIME.turnWait, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal());
				}
				else
				{
					this.narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				}
				if (this.nplay.isMainAttack())
				{
					this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
					base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
					base.pa.setWhip(false);
				}
				break;
			// The left and right keys are summed into -1, 0 or +1, so pressing both keys cancels
			// out. Both keys or neither give squatWait; either single key gives squatWalk. The
			// facing still comes from look_type, not from the key that is held.
			case PLAYERANIME.squatTurn:
			{
				int num = 0;
				if (this.sys.getL2Keys(L2KEYS.left, KEYSTATE.NORMAL))
				{
					num--;
				}
				if (this.sys.getL2Keys(L2KEYS.right, KEYSTATE.NORMAL))
				{
					num++;
				}
				if (num == 0)
				{
					this.animetion(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				}
				else
				{
					this.animetion(PLAYERANIME.squatWalk, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				}
				if (this.nplay.isMainAttack())
				{
					this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
					base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
					base.pa.setWhip(false);
				}
				break;
			}
			// squatWait and squatWalk always clear the main attack, block level and whip state,
			// then restart squatWait. This is the only follow-up that passes dynamic as false.
			case PLAYERANIME.squatWait:
			case PLAYERANIME.squatWalk:
				this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
				base.pa.setWhip(false);
				this.animetion(PLAYERANIME.squatWait, VECTOR_TYPE.LEFT, 0, false, this.nplay.getNormal());
				break;
			// Both pickup start clips lead to the same end clip, played with loop 1.
			case PLAYERANIME.getItemStartJ:
			case PLAYERANIME.getItemStartL:
				this.animetion(PLAYERANIME.getItemEndL, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal());
				break;
			// These poses all finish back at idle. Idle is restarted and the main attack, block
			// level and whip state are reset on every finish, even when wait simply loops into
			// itself.
			case PLAYERANIME.useItem:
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
				this.animetion(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
				base.pa.setWhip(false);
				break;
			// Combo step. When pa's combo flag 1 is set, the chain continues to the next stage;
			// otherwise the end clip plays. In both cases the block level becomes ATTACK and the
			// flag is consumed, so the chain continues only if the flag is set again during the
			// new stage. The speed argument comes from nplay.isGuntlet(), not from the finished
			// clip.
			case PLAYERANIME.whip:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.setNowDcount();
				}
				else
				{
					this.animetion(PLAYERANIME.whipend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			// whipCon1 and whipCon2 hand over to each other, so a sustained combo runs Con2, Con1,
			// Con2 and so on until the flag is missed and whipend plays. callLegActionAnime passes
			// the new stage to pa along with the body clip.
			case PLAYERANIME.whipCon1:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.setNowDcount();
					base.pa.callLegActionAnime(PLAYERANIME.whipCon2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.whipend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.whipCon2:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.whipCon1, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.setNowDcount();
					base.pa.callLegActionAnime(PLAYERANIME.whipCon1, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.whipend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			// whip2 and whip3 follow the same two-stage alternation as whip, using their own stage
			// and end names.
			case PLAYERANIME.whip2:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.setNowDcount();
					base.pa.callLegActionAnime(PLAYERANIME.whip2Con2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.whip2end, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.whip2Con1:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.setNowDcount();
					base.pa.callLegActionAnime(PLAYERANIME.whip2Con2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.whip2end, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.whip2Con2:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.whip2Con1, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.setNowDcount();
					base.pa.callLegActionAnime(PLAYERANIME.whip2Con1, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.whip2end, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.whip3:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.setNowDcount();
					base.pa.callLegActionAnime(PLAYERANIME.whip3Con2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.whip3end, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.whip3Con1:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.setNowDcount();
					base.pa.callLegActionAnime(PLAYERANIME.whip3Con2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.whip3end, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.whip3Con2:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.whip3Con1, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.setNowDcount();
					base.pa.callLegActionAnime(PLAYERANIME.whip3Con1, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.whip3end, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			// axe has no combo stages. It always goes on to axeend, though the combo flag is still
			// reset.
			case PLAYERANIME.axe:
				this.animetion(PLAYERANIME.axeend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			// Knife cycles through three stages: knife to knifeCon2, then knifeCon3, then
			// knifeCon1, then back to knifeCon2; knifeend plays when the flag is not set. Unlike
			// the whip stages, the knife, rapier and sword stages do not call setNowDcount.
			case PLAYERANIME.knife:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.knifeCon2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.knifeCon1:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.knifeCon2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.knifeCon2:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.knifeCon3, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.knifeCon3, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.knifeCon3:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.knifeCon1, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.knifeCon1, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.knifeend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			// rapier and sword alternate Con2 and Con1 in the same way as the whip stages.
			case PLAYERANIME.rapier:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.rapierCon2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.rapierend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.rapierCon1:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.rapierCon2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.rapierend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.rapierCon2:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.rapierCon1, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.rapierCon1, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.rapierend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.sword:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.swordCon2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.swordend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.swordCon1:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.swordCon2, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.swordend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			case PLAYERANIME.swordCon2:
				if (base.pa.getCombFlag(1))
				{
					this.animetion(PLAYERANIME.swordCon1, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
					base.pa.callLegActionAnime(PLAYERANIME.swordCon1, VECTOR_TYPE.LEFT);
				}
				else
				{
					this.animetion(PLAYERANIME.swordend, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				}
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
				base.pa.reSetCombFlag(1);
				break;
			// The shuriken through bombD poses and every combo end clip return to idle, or to
			// waitUpdownEnd while the player state is LADDER. They also clear both the main and
			// the sub attack flag, reset the block level and turn the whip state off.
			case PLAYERANIME.gun:
			case PLAYERANIME.gunRe:
			case PLAYERANIME.chaklam:
			case PLAYERANIME.yari:
			case PLAYERANIME.yariU:
			case PLAYERANIME.yariN:
			case PLAYERANIME.bomb:
			case PLAYERANIME.bombD:
			case PLAYERANIME.shuriken:
			case PLAYERANIME.makibishi:
			case PLAYERANIME.whipend:
			case PLAYERANIME.whip2end:
			case PLAYERANIME.whip3end:
			case PLAYERANIME.axeend:
			case PLAYERANIME.knifeend:
			case PLAYERANIME.rapierend:
			case PLAYERANIME.swordend:
			case PLAYERANIME.hatudan:
				if (this.nplay.getPlayerSta() == NewPlayer.PLAYER_MST.LADDER)
				{
					this.animetion(PLAYERANIME.waitUpdownEnd, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				}
				else
				{
					this.animetion(PLAYERANIME.wait, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				}
				this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
				this.nplay.setSubAttackFlag(L2Hit.SUBWEAPON.NON);
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
				base.pa.setWhip(false);
				break;
			// On a ladder the two wait names switch back and forth each time a clip ends, and any
			// main attack still flagged is cleared.
			case PLAYERANIME.waitUpdown:
				this.animetion(PLAYERANIME.waitUpdownEnd, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				if (this.nplay.isMainAttack())
				{
					this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
					base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
					base.pa.setWhip(false);
				}
				break;
			case PLAYERANIME.waitUpdownEnd:
				this.animetion(PLAYERANIME.waitUpdown, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal());
				if (this.nplay.isMainAttack())
				{
					this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
					base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
					base.pa.setWhip(false);
				}
				break;
			// Death clips get no follow-up, so the body stays on them.
			case PLAYERANIME.dead:
			case PLAYERANIME.dead_water:
			case PLAYERANIME.dead_magma:
				break;
			// glapEnd is played with loop 1. glapJump falls back into jumpDown, which is
			// shield-capable.
			case PLAYERANIME.glap:
				this.animetion(PLAYERANIME.glapEnd, VECTOR_TYPE.LEFT, 1, true, this.nplay.getNormal());
				break;
			case PLAYERANIME.glapJump:
				this.animetion(PLAYERANIME.jumpDown, VECTOR_TYPE.LEFT, 0, true, this.nplay.getNormal());
				break;
			}
			// The return stops the LEFT branch from continuing into the RIGHT switch below.
			return;
		}
		// Mirror of the LEFT switch for every other facing. The same poses lead to the same
		// follow-ups, but each request is made with RIGHT.
		switch (this.getNowAnime())
		{
		// Same idle-or-walk choice as the LEFT branch, driven by horizontal input.
		case PLAYERANIME.turnWait:
			if (this.sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0f)
			{
				this.animetion(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			}
			else
			{
				this.narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			}
			break;
		case PLAYERANIME.turn:
			if (this.sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) == 0f)
			{
				this.animetion(PLAYERANIME.turnWait, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal());
			}
			else
			{
				this.narrowAnimetion(PLAYERANIME.walk, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			}
			if (this.nplay.isMainAttack())
			{
				this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
				base.pa.setWhip(false);
			}
			break;
		// Same key sum as the LEFT branch: -1, 0 or +1, and only 0 gives squatWait.
		case PLAYERANIME.squatTurn:
		{
			int num2 = 0;
			if (this.sys.getL2Keys(L2KEYS.left, KEYSTATE.NORMAL))
			{
				num2--;
			}
			if (this.sys.getL2Keys(L2KEYS.right, KEYSTATE.NORMAL))
			{
				num2++;
			}
			if (num2 == 0)
			{
				this.animetion(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			}
			else
			{
				this.animetion(PLAYERANIME.squatWalk, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			}
			if (this.nplay.isMainAttack())
			{
				this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
				base.pa.setWhip(false);
			}
			break;
		}
		// Unconditional attack reset, then squatWait restarted with dynamic false.
		case PLAYERANIME.squatWait:
		case PLAYERANIME.squatWalk:
			this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
			base.pa.setWhip(false);
			this.animetion(PLAYERANIME.squatWait, VECTOR_TYPE.RIGHT, 0, false, this.nplay.getNormal());
			break;
		case PLAYERANIME.getItemStartJ:
		case PLAYERANIME.getItemStartL:
			this.animetion(PLAYERANIME.getItemEndL, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal());
			break;
		// Idle again after these poses, with main attack, block level and whip state reset on
		// every finish.
		case PLAYERANIME.useItem:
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
			this.animetion(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
			base.pa.setWhip(false);
			break;
		// The RIGHT whip stage also calls callLegActionAnime alongside setNowDcount when the combo
		// continues.
		case PLAYERANIME.whip:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setNowDcount();
				base.pa.callLegActionAnime(PLAYERANIME.whipCon2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.whipend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.whipCon1:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.whipCon2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setNowDcount();
				base.pa.callLegActionAnime(PLAYERANIME.whipCon2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.whipend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.whipCon2:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.whipCon1, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setNowDcount();
				base.pa.callLegActionAnime(PLAYERANIME.whipCon1, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.whipend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.whip2:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setNowDcount();
				base.pa.callLegActionAnime(PLAYERANIME.whip2Con2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.whip2end, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.whip2Con1:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.whip2Con2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setNowDcount();
				base.pa.callLegActionAnime(PLAYERANIME.whip2Con2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.whip2end, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.whip2Con2:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.whip2Con1, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setNowDcount();
				base.pa.callLegActionAnime(PLAYERANIME.whip2Con1, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.whip2end, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.whip3:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setNowDcount();
				base.pa.callLegActionAnime(PLAYERANIME.whip3Con2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.whip3end, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.whip3Con1:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.whip3Con2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setNowDcount();
				base.pa.callLegActionAnime(PLAYERANIME.whip3Con2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.whip3end, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.whip3Con2:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.whip3Con1, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.setNowDcount();
				base.pa.callLegActionAnime(PLAYERANIME.whip3Con1, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.whip3end, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		// axe always goes to axeend here too, with block level ATTACK and the combo flag reset.
		case PLAYERANIME.axe:
			this.animetion(PLAYERANIME.axeend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.knife:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.knifeCon2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.knifeCon1:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.knifeCon2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.knifeCon2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		// The same three-stage knife cycle: knifeCon2, knifeCon3, knifeCon1.
		case PLAYERANIME.knifeCon2:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.knifeCon3, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.knifeCon3, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.knifeCon3:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.knifeCon1, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.knifeCon1, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.knifeend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.rapier:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.rapierCon2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.rapierend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.rapierCon1:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.rapierCon2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.rapierCon2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.rapierend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.rapierCon2:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.rapierCon1, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.rapierCon1, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.rapierend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.sword:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.swordCon2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.swordend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.swordCon1:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.swordCon2, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.swordCon2, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.swordend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		case PLAYERANIME.swordCon2:
			if (base.pa.getCombFlag(1))
			{
				this.animetion(PLAYERANIME.swordCon1, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
				base.pa.callLegActionAnime(PLAYERANIME.swordCon1, VECTOR_TYPE.RIGHT);
			}
			else
			{
				this.animetion(PLAYERANIME.swordend, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal(), 0, this.nplay.isGuntlet());
			}
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.ATTACK);
			base.pa.reSetCombFlag(1);
			break;
		// Return to idle, or to waitUpdownEnd on a ladder, clearing the main and sub attack flags,
		// the block level and the whip state.
		case PLAYERANIME.gun:
		case PLAYERANIME.gunRe:
		case PLAYERANIME.chaklam:
		case PLAYERANIME.yari:
		case PLAYERANIME.yariU:
		case PLAYERANIME.yariN:
		case PLAYERANIME.bomb:
		case PLAYERANIME.bombD:
		case PLAYERANIME.shuriken:
		case PLAYERANIME.makibishi:
		case PLAYERANIME.whipend:
		case PLAYERANIME.whip2end:
		case PLAYERANIME.whip3end:
		case PLAYERANIME.axeend:
		case PLAYERANIME.knifeend:
		case PLAYERANIME.rapierend:
		case PLAYERANIME.swordend:
		case PLAYERANIME.hatudan:
			if (this.nplay.getPlayerSta() == NewPlayer.PLAYER_MST.LADDER)
			{
				this.animetion(PLAYERANIME.waitUpdownEnd, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			}
			else
			{
				this.animetion(PLAYERANIME.wait, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			}
			this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
			this.nplay.setSubAttackFlag(L2Hit.SUBWEAPON.NON);
			base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
			base.pa.setWhip(false);
			break;
		// Ladder waits alternate with RIGHT requests, as in the LEFT branch.
		case PLAYERANIME.waitUpdown:
			this.animetion(PLAYERANIME.waitUpdownEnd, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			if (this.nplay.isMainAttack())
			{
				this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
				base.pa.setWhip(false);
			}
			break;
		case PLAYERANIME.waitUpdownEnd:
			this.animetion(PLAYERANIME.waitUpdown, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal());
			if (this.nplay.isMainAttack())
			{
				this.nplay.setAttackFlag(L2Hit.MAINWEAPON.NON);
				base.pa.setBlock(PLAYER_ANIMETION_LEVEL.NON);
				base.pa.setWhip(false);
			}
			break;
		// No follow-up for death clips in this direction either.
		case PLAYERANIME.dead:
		case PLAYERANIME.dead_water:
		case PLAYERANIME.dead_magma:
			break;
		case PLAYERANIME.glap:
			this.animetion(PLAYERANIME.glapEnd, VECTOR_TYPE.RIGHT, 1, true, this.nplay.getNormal());
			break;
		// glapJump returns to jumpDown with loop 0.
		case PLAYERANIME.glapJump:
			this.animetion(PLAYERANIME.jumpDown, VECTOR_TYPE.RIGHT, 0, true, this.nplay.getNormal());
			break;
		}
	}
}
}
