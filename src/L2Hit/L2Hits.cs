/*
 * Collects hit boxes each round into fixed-capacity buffers, sorted by side (player, enemy, scene
 * event) and by role (hit, attack, defense), then resolves overlapping pairs by calling the boxes'
 * callbacks. setHitData files a box by its flag bits, and getHitDatas returns the same buffer for
 * a given mask. isHit pairs player buffers against enemy buffers, and for each overlapping pair
 * isHitRun runs a two-step callback handshake: the defender's callback runs first, then the
 * attacker's if the defender's returned true. Entries stay until clearBuffer resets the counts, so
 * without it further adds fail with -2. player_needle is state carried across isHitRun calls for
 * needle-direction checks.
 */
using L2Base;
using L2Task;
using UnityEngine;

namespace L2Hit
{
	// Token: 0x02000462 RID: 1122
	public class L2Hits
	{
		// Token: 0x06002855 RID: 10325 RVA: 0x00010776 File Offset: 0x0000E976
		public L2Hits()
		{
			// Capacities fix how many boxes each category accepts per round: 100 for each player
			// buffer, 500 for each enemy buffer and 200 for scene events.
			this.playhit = new HITBUFFER(100);
			this.playdef = new HITBUFFER(100);
			this.playattack = new HITBUFFER(100);
			this.enemyhit = new HITBUFFER(500);
			this.enemyattack = new HITBUFFER(500);
			this.enemydef = new HITBUFFER(500);
			this.sceaneevent = new HITBUFFER(200);
			// This zero-capacity buffer is returned by getHitDatas for masks that match no
			// category, so code iterating its count sees no entries.
			this.dummybuffer = new HITBUFFER(0);
			this.player_needle = 0U;
		}

		// Token: 0x06002856 RID: 10326 RVA: 0x0011FE98 File Offset: 0x0011E098
		public HITBUFFER getHitDatas(uint element)
		{
			// Bits are tested in a fixed priority: PLAYER before ENEMY, then HIT before ATTACK
			// before DEFNSE, so a mask of PLAYER|ENEMY|ATTACK|HIT yields playhit. Scene events
			// need both EVENT and AREA; anything else yields dummybuffer.
			if ((element & HITELEMENT.PLAYER) == 0U)
			{
				if ((element & HITELEMENT.ENEMY) == 0U)
				{
					if ((element & HITELEMENT.EVENT) == 0U || (element & HITELEMENT.AREA) == 0U)
					{
						return this.dummybuffer;
					}
					return this.sceaneevent;
				}
				else
				{
					if ((element & HITELEMENT.HIT) == 0U)
					{
						if ((element & HITELEMENT.ATTACK) == 0U)
						{
							if ((element & HITELEMENT.DEFNSE) == 0U)
							{
								return this.dummybuffer;
							}
							return this.enemydef;
						}
						else
						{
							return this.enemyattack;
						}
					}
					else
					{
						return this.enemyhit;
					}
				}
			}
			else
			{
				if ((element & HITELEMENT.HIT) == 0U)
				{
					if ((element & HITELEMENT.ATTACK) == 0U)
					{
						if ((element & HITELEMENT.DEFNSE) == 0U)
						{
							return this.dummybuffer;
						}
						return this.playdef;
					}
					else
					{
						return this.playattack;
					}
				}
				else
				{
					return this.playhit;
				}
			}
		}

		// Token: 0x06002857 RID: 10327 RVA: 0x0011FF38 File Offset: 0x0011E138
		public int setHitData(ref HITDATA data)
		{
			// Flag bits are merged into element before storing, so the element tests in isHitRun
			// also see the routing bits.
			data.element |= data.flag;
			// Routing follows the same priority as getHitDatas. Returns 0 when stored, -1 when a
			// side bit has no role bit, and -2 when the chosen buffer is full. Example: flag
			// PLAYER|ATTACK|HIT lands only in playhit.
			if ((data.flag & HITELEMENT.PLAYER) != 0U)
			{
				if ((data.flag & HITELEMENT.HIT) != 0U)
				{
					if (this.isOver(this.playhit))
					{
						this.playhit.data[this.playhit.count] = data;
						this.playhit.count = this.playhit.count + 1;
					}
					else
					{
						return -2;
					}
				}
				else if ((data.flag & HITELEMENT.ATTACK) != 0U)
				{
					if (this.isOver(this.playattack))
					{
						this.playattack.data[this.playattack.count] = data;
						this.playattack.count = this.playattack.count + 1;
					}
					else
					{
						return -2;
					}
				}
				else
				{
					if ((data.flag & HITELEMENT.DEFNSE) == 0U)
					{
						return -1;
					}
					if (this.isOver(this.playdef))
					{
						this.playdef.data[this.playdef.count] = data;
						this.playdef.count = this.playdef.count + 1;
					}
					else
					{
						return -2;
					}
				}
			}
			else if ((data.flag & HITELEMENT.ENEMY) != 0U)
			{
				if ((data.flag & HITELEMENT.HIT) != 0U)
				{
					if (this.isOver(this.enemyhit))
					{
						this.enemyhit.data[this.enemyhit.count] = data;
						this.enemyhit.count = this.enemyhit.count + 1;
					}
					else
					{
						return -2;
					}
				}
				else if ((data.flag & HITELEMENT.ATTACK) != 0U)
				{
					if (this.isOver(this.enemyattack))
					{
						this.enemyattack.data[this.enemyattack.count] = data;
						this.enemyattack.count = this.enemyattack.count + 1;
					}
					else
					{
						return -2;
					}
				}
				else
				{
					if ((data.flag & HITELEMENT.DEFNSE) == 0U)
					{
						return -1;
					}
					if (this.isOver(this.enemydef))
					{
						this.enemydef.data[this.enemydef.count] = data;
						this.enemydef.count = this.enemydef.count + 1;
					}
					else
					{
						return -2;
					}
				}
			}
			else if ((data.flag & HITELEMENT.EVENT) != 0U)
			{
				if ((data.flag & HITELEMENT.AREA) != 0U)
				{
					// Unlike the other branches, a full scene-event buffer drops the entry and
					// still returns 0.
					if (this.isOver(this.sceaneevent))
					{
						this.sceaneevent.data[this.sceaneevent.count] = data;
						this.sceaneevent.count = this.sceaneevent.count + 1;
					}
				}
				else
				{
					return -1;
				}
			}
			// Also reached when flag has none of PLAYER, ENEMY or EVENT, in which case nothing is
			// stored.
			return 0;
		}

		// Token: 0x06002858 RID: 10328 RVA: 0x0001078B File Offset: 0x0000E98B
		public void isHit()
		{
			// Each call tests first-buffer entries against second-buffer entries. Order matters:
			// callbacks fire in this order, and player_needle is narrowed after each call, so
			// later calls see only the needle bits kept by earlier ones.
			this.isHitRun(this.playhit, this.enemyattack);
			this.isHitRun(this.playattack, this.enemyhit);
			this.isHitRun(this.playattack, this.enemydef);
			this.isHitRun(this.playdef, this.enemyattack);
		}

		// Token: 0x06002859 RID: 10329 RVA: 0x000107C3 File Offset: 0x0000E9C3
		public void clearBuffer()
		{
			// Only counts are reset; old entries stay in the arrays until later setHitData calls
			// overwrite them. dummybuffer needs no reset because its capacity is zero.
			this.playhit.count = 0;
			this.playattack.count = 0;
			this.playdef.count = 0;
			this.enemyhit.count = 0;
			this.enemyattack.count = 0;
			this.enemydef.count = 0;
			this.sceaneevent.count = 0;
		}

		// Token: 0x0600285A RID: 10330 RVA: 0x00010803 File Offset: 0x0000EA03
		private bool isOver(HITBUFFER check)
		{
			// True while room remains, and setHitData stores only then. Example: max 100, count 99
			// gives true, the entry goes to index 99 and count becomes 100, so the next add
			// returns -2.
			return check.count < check.max;
		}

		// Token: 0x0600285B RID: 10331 RVA: 0x0011FC24 File Offset: 0x0011DE24
		private void isHitRun(HITBUFFER h1, HITBUFFER h2)
		{
			// Counts are read once, so entries added by callbacks during this run are not visited.
			int h1_cout = h1.count;
			int h2_cout = h2.count;
			uint needleFlags = 0U;
			bool skipHit = false;
			// needleFactor and needleSafe persist across all pairs in this call, while skipHit and
			// needleTouched are reset for each pair.
			int needleFactor = 1;
			bool needleSafe = false;
			bool needleTouched = false;
			for (int i = 0; i < h1_cout; i++)
			{
				for (int j = 0; j < h2_cout; j++)
				{
					skipHit = false;
					needleTouched = false;
					if (L2Math.is2DBoxHit(h1.data[i].hit, h2.data[j].hit))
					{
						// Needle and trap checks apply only when h1 is a player hit box (PLAYER
						// and HIT flags), and they test h2's element bits.
						if ((h1.data[i].flag & HITELEMENT.PLAYER) != 0U && (h1.data[i].flag & HITELEMENT.HIT) != 0U)
						{
							if ((h2.data[j].element & HITELEMENT.NEEDLE_LEFT) != 0U)
							{
								needleTouched = true;
								// Standing still or moving away (vec.x <= 0) from a NEEDLE_LEFT
								// box counts as safe. Moving into it while player_needle lacks the
								// bit zeroes needleFactor. Example: vec.x = -2 is safe; vec.x = 3
								// with the bit clear gives needleFactor 0.
								if (h1.data[i].vec.x <= 0f)
								{
									needleSafe = true;
								}
								else if (h1.data[i].vec.x > 0f)
								{
									if ((this.player_needle & HITELEMENT.NEEDLE_LEFT) == 0U)
									{
										needleFactor *= 0;
									}
									else
									{
										needleSafe = true;
									}
								}
								// Records each needle direction touched; at the end of the run,
								// player_needle is narrowed to these bits.
								needleFlags |= HITELEMENT.NEEDLE_LEFT;
							}
							if ((h2.data[j].element & HITELEMENT.NEEDLE_RIGHT) != 0U)
							{
								needleTouched = true;
								if (h1.data[i].vec.x >= 0f)
								{
									needleSafe = true;
								}
								else if (h1.data[i].vec.x < 0f)
								{
									if ((this.player_needle & HITELEMENT.NEEDLE_RIGHT) == 0U)
									{
										needleFactor *= 0;
									}
									else
									{
										needleSafe = true;
									}
								}
								needleFlags |= HITELEMENT.NEEDLE_RIGHT;
							}
							if ((h2.data[j].element & HITELEMENT.NEEDLE_UP) != 0U)
							{
								needleTouched = true;
								if (h1.data[i].vec.y >= 0f)
								{
									needleSafe = true;
								}
								else if (h1.data[i].vec.y < 0f)
								{
									if ((this.player_needle & HITELEMENT.NEEDLE_UP) == 0U)
									{
										needleFactor *= 0;
									}
									else
									{
										needleSafe = true;
									}
								}
								needleFlags |= HITELEMENT.NEEDLE_UP;
							}
							if ((h2.data[j].element & HITELEMENT.NEEDLE_DOWN) != 0U)
							{
								needleTouched = true;
								if (h1.data[i].vec.y <= 0f)
								{
									needleSafe = true;
								}
								else if (h1.data[i].vec.y > 0f)
								{
									if ((this.player_needle & HITELEMENT.NEEDLE_DOWN) == 0U)
									{
										needleFactor *= 0;
									}
									else
									{
										needleSafe = true;
									}
								}
								needleFlags |= HITELEMENT.NEEDLE_DOWN;
							}
							// The TRAP_DAMAGE handshake runs whatever the needle outcome and
							// skipHit are, before the regular resolution below.
							if ((h2.data[j].element & HITELEMENT.TRAP_DAMAGE) != 0U)
							{
								HITRET hitret;
								hitret.dmg = h2.data[j].dmg;
								hitret.element = h2.data[j].element;
								hitret.go = h2.data[j].go;
								hitret.vec = h2.data[j].vec;
								hitret.debugtext = h2.data[j].debugtext;
								hitret.tac = L2HITTACTICS.DEFENDER;
								hitret.Opphit = h2.data[j].hit;
								hitret.Myrect = h1.data[i].hit;
								// The defender's callback gets the opponent's data with tac
								// DEFENDER. Only if it returns true does the attacker's callback
								// get the defender's data with tac ATTAKER. Opphit is always the
								// other box's rect and Myrect the receiver's own.
								if (h1.data[i].callback(ref hitret))
								{
									hitret.dmg = h1.data[i].dmg;
									hitret.element = h1.data[i].element;
									hitret.go = h1.data[i].go;
									hitret.vec = h1.data[i].vec;
									hitret.debugtext = h1.data[i].debugtext;
									hitret.tac = L2HITTACTICS.ATTAKER;
									hitret.Opphit = h1.data[i].hit;
									hitret.Myrect = h2.data[j].hit;
									h2.data[j].callback(ref hitret);
								}
							}
						}
						if (needleTouched)
						{
							// A pair is skipped only if a needle was touched, no unsafe contact
							// has occurred so far in this run (factor still 1) and some contact
							// was safe. Example: vec.x = -2 on NEEDLE_LEFT sets skipHit, so no
							// attack callbacks fire.
							if (needleFactor == 1 && needleSafe)
							{
								skipHit = true;
							}
						}
						if (!skipHit)
						{
							// Tests h2 attacking h1. setHitData routes by the first matching bit,
							// so a box in a hit or defense buffer may also carry ATTACK; both
							// directions are therefore tested for each pair.
							if ((h2.data[j].flag & HITELEMENT.ATTACK) != 0U)
							{
								if ((h1.data[i].flag & HITELEMENT.HIT) != 0U)
								{
									// A sub-weapon attack lands only if checkWeaponID on h1's
									// L2TaskSystemBase returns 1; other attacks skip the check.
									// This requires h1.go to carry that component.
									if ((h2.data[j].flag & HITELEMENT.SUB_WEAPON) == 0U || h1.data[i].go.GetComponent<L2TaskSystemBase>().checkWeaponID(h2.data[j].weapon_id) == 1)
									{
										HITRET hitret;
										hitret.dmg = h2.data[j].dmg;
										hitret.element = h2.data[j].element;
										hitret.go = h2.data[j].go;
										hitret.vec = h2.data[j].vec;
										hitret.debugtext = h2.data[j].debugtext;
										hitret.tac = L2HITTACTICS.DEFENDER;
										hitret.Opphit = h2.data[j].hit;
										hitret.Myrect = h1.data[i].hit;
										if (h1.data[i].callback(ref hitret))
										{
											hitret.dmg = h1.data[i].dmg;
											hitret.element = h1.data[i].element;
											hitret.go = h1.data[i].go;
											hitret.vec = h1.data[i].vec;
											hitret.debugtext = h1.data[i].debugtext;
											hitret.tac = L2HITTACTICS.ATTAKER;
											hitret.Opphit = h1.data[i].hit;
											hitret.Myrect = h2.data[j].hit;
											h2.data[j].callback(ref hitret);
										}
									}
								}
								else if ((h1.data[i].flag & HITELEMENT.DEFNSE) != 0U && h1.data[i].go.GetComponent<L2TaskSystemBase>().checkWeaponID(h2.data[j].weapon_id) == 1)
								{
									// A shield box on h1 always checks the weapon ID. Its callback
									// gets tac SHIELDING, and the reply to the attacker carries
									// dmg -1 instead of the shield's own damage.
									HITRET hitret;
									hitret.dmg = h2.data[j].dmg;
									hitret.element = h2.data[j].element;
									hitret.go = h2.data[j].go;
									hitret.vec = h2.data[j].vec;
									hitret.debugtext = h2.data[j].debugtext;
									hitret.tac = L2HITTACTICS.SHIELDING;
									hitret.Opphit = h2.data[j].hit;
									hitret.Myrect = h1.data[i].hit;
									if (h1.data[i].callback(ref hitret))
									{
										hitret.dmg = -1;
										hitret.element = h1.data[i].element;
										hitret.go = h1.data[i].go;
										hitret.vec = h1.data[i].vec;
										hitret.debugtext = h1.data[i].debugtext;
										hitret.tac = L2HITTACTICS.ATTAKER;
										hitret.Opphit = h1.data[i].hit;
										hitret.Myrect = h2.data[j].hit;
										h2.data[j].callback(ref hitret);
									}
								}
							}
							// Reverse direction: h1 attacking h2. Here the weapon-ID check applies
							// only to player attacks.
							if ((h1.data[i].flag & HITELEMENT.ATTACK) != 0U)
							{
								if ((h2.data[j].flag & HITELEMENT.HIT) != 0U)
								{
									if ((h1.data[i].flag & HITELEMENT.PLAYER) == 0U || h2.data[j].go.GetComponent<L2TaskSystemBase>().checkWeaponID(h1.data[i].weapon_id) == 1)
									{
										HITRET hitret;
										hitret.dmg = h1.data[i].dmg;
										hitret.element = h1.data[i].element;
										hitret.go = h1.data[i].go;
										hitret.vec = h1.data[i].vec;
										hitret.debugtext = h1.data[i].debugtext;
										hitret.tac = L2HITTACTICS.DEFENDER;
										hitret.Opphit = h1.data[i].hit;
										hitret.Myrect = h2.data[j].hit;
										if (h2.data[j].callback(ref hitret))
										{
											hitret.dmg = h2.data[j].dmg;
											hitret.element = h2.data[j].element;
											hitret.go = h2.data[j].go;
											hitret.vec = h2.data[j].vec;
											hitret.debugtext = h2.data[j].debugtext;
											hitret.tac = L2HITTACTICS.ATTAKER;
											hitret.Opphit = h2.data[j].hit;
											hitret.Myrect = h1.data[i].hit;
											h1.data[i].callback(ref hitret);
										}
									}
								}
								else if ((h2.data[j].flag & HITELEMENT.DEFNSE) != 0U)
								{
									if ((h1.data[i].flag & HITELEMENT.PLAYER) != 0U)
									{
										// Against a defense box, a player attack needs
										// checkWeaponID == 1 on the defender, while non-player
										// attacks skip the check. Both replies pass the shield's
										// own dmg, unlike the h1-shield case above.
										if (h2.data[j].go.GetComponent<L2TaskSystemBase>().checkWeaponID(h1.data[i].weapon_id) == 1)
										{
											HITRET hitret;
											hitret.dmg = h1.data[i].dmg;
											hitret.element = h1.data[i].element;
											hitret.go = h1.data[i].go;
											hitret.vec = h1.data[i].vec;
											hitret.debugtext = h1.data[i].debugtext;
											hitret.tac = L2HITTACTICS.SHIELDING;
											hitret.Opphit = h1.data[i].hit;
											hitret.Myrect = h2.data[j].hit;
											if (h2.data[j].callback(ref hitret))
											{
												hitret.dmg = h2.data[j].dmg;
												hitret.element = h2.data[j].element;
												hitret.go = h2.data[j].go;
												hitret.vec = h2.data[j].vec;
												hitret.debugtext = h2.data[j].debugtext;
												hitret.tac = L2HITTACTICS.ATTAKER;
												hitret.Opphit = h2.data[j].hit;
												hitret.Myrect = h1.data[i].hit;
												h1.data[i].callback(ref hitret);
											}
										}
									}
									else
									{
										HITRET hitret;
										hitret.dmg = h1.data[i].dmg;
										hitret.element = h1.data[i].element;
										hitret.go = h1.data[i].go;
										hitret.vec = h1.data[i].vec;
										hitret.debugtext = h1.data[i].debugtext;
										hitret.tac = L2HITTACTICS.SHIELDING;
										hitret.Opphit = h1.data[i].hit;
										hitret.Myrect = h2.data[j].hit;
										if (h2.data[j].callback(ref hitret))
										{
											hitret.dmg = h2.data[j].dmg;
											hitret.element = h2.data[j].element;
											hitret.go = h2.data[j].go;
											hitret.vec = h2.data[j].vec;
											hitret.debugtext = h2.data[j].debugtext;
											hitret.tac = L2HITTACTICS.ATTAKER;
											hitret.Opphit = h2.data[j].hit;
											hitret.Myrect = h1.data[i].hit;
											h1.data[i].callback(ref hitret);
										}
									}
								}
							}
						}
					}
				}
			}
			// The AND keeps a needle bit only if it was already set and was touched during this
			// run; directions not touched are cleared.
			this.player_needle &= needleFlags;
		}

		// Token: 0x0600285C RID: 10332 RVA: 0x0011F174 File Offset: 0x0011D374
		public void clearHITBOX(ref HITDATA hitbox)
		{
			// Resets flag, element, dmg, go, rect, vec, callback and debugtext, so a reused
			// HITDATA carries no old routing bits or callback into setHitData.
			hitbox.flag = 0U;
			hitbox.element = 0U;
			hitbox.dmg = 0;
			hitbox.go = null;
			hitbox.hit.x = 0f;
			hitbox.hit.y = 0f;
			hitbox.hit.width = 0f;
			hitbox.hit.height = 0f;
			hitbox.vec.x = 0f;
			hitbox.vec.y = 0f;
			hitbox.vec.z = 0f;
			hitbox.callback = null;
			hitbox.debugtext = null;
		}

		// Token: 0x04002598 RID: 9624
		private HITBUFFER playhit;

		// Token: 0x04002599 RID: 9625
		private HITBUFFER playattack;

		// Token: 0x0400259A RID: 9626
		private HITBUFFER playdef;

		// Token: 0x0400259B RID: 9627
		private HITBUFFER enemyhit;

		// Token: 0x0400259C RID: 9628
		private HITBUFFER enemyattack;

		// Token: 0x0400259D RID: 9629
		private HITBUFFER enemydef;

		// Token: 0x0400259E RID: 9630
		private HITBUFFER sceaneevent;

		// Token: 0x0400259F RID: 9631
		private HITBUFFER dummybuffer;

		// Token: 0x040025A0 RID: 9632
		private uint player_needle;
	}
}
