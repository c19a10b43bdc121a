/*
 * A three-part ground boss whose head, body and wing SpriteStudio containers play the same
 * animation and are re-docked to the body at the end of every frame by fixAnimeParts. groundFirst
 * runs a frame-driven state machine on fz: wait, pick a dash or a summon from the player's
 * horizontal offset, dash until a collision flag stops it, jump back to startPosition, or summon
 * minis and magic circles on a frame timeline. groundBack adds each frame's damage to gainDmg,
 * which cuts a summon short once it passes 10, and moves fz to the death state when HP drops below
 * 1. resetActionCharacter loads level-scaled stats through resetParameter, decides hard mode and
 * restarts at fz 0 with the start animation.
 */
using UnityEngine;
using L2MobTask;

public class GlasyaLabolas : GroundCharacter {
	[Space]
	public int hardModeDifficulty;

	[Space]
	public GameObject miniPrefab;
	public GameObject magicCirclePrefab;

	/// <summary>
	/// The head container plus the two matching "joint_head" objects that jointToOtherParts uses to
	/// pin the head onto the body.
	/// </summary>
	private SpriteStudioContainer headSS;
	private GameObject h2b;
	private GameObject b2h;

	private SpriteStudioContainer bodySS;
	private GameObject w2b;
	private GameObject b2w;

	private SpriteStudioContainer wingSS;

	GameObject jointWingL;
	GameObject jointWingR;

	GameObject jointMini;

	int attack1Id;
	int attack1PreId;
	int attack1EndId;
	int attack2Id;
	int attack2PreId;

	int jumpId;
	int jumpPreId;
	int jumpEndId;

	int startId;
	int waitId;
	int deadId;

	/// <summary>
	/// Each base/hardest pair is turned into the working value beside it by getLevelModValue in
	/// resetParameter.
	/// </summary>
	public int baseDashPower = 16;
	public int hardestDashPower = -1;
	int dashPow;
	public int baseMiniPower = 4;
	public int hardestMiniPower = -1;
	int miniPow;
	public int baseMiniExplodePower = 16;
	public int hardestMiniExplodePower = -1;
	int miniExpPow;
	public int baseMiniHp = 4;
	public int hardestMiniHp = -1;
	int miniHp;
	public float baseMiniSpeed = 1f;
	public float hardestMiniSpeed = -1f;
	float miniSpd;
	/// <summary>
	/// Set to -4 * Speed on reset, so the dash always runs toward negative x.
	/// </summary>
	float dashSpd;
	int count;
	bool hardMode;
	/// <summary>
	/// Damage taken since the last return to the wait animation; a summon ends early once this
	/// passes 10.
	/// </summary>
	int gainDmg = 0;

	/// <summary>
	/// Damage tint: full red, keeping the body's current alpha and blue, applied to all three parts
	/// so they stay matched.
	/// </summary>
	protected override void changeEnemyDamageColor() {
		float a = bodySS.alpha;
		headSS.setColor(a, 1f, 0f, bodySS.blue);
		bodySS.setColor(a, 1f, 0f, bodySS.blue);
		wingSS.setColor(a, 1f, 0f, bodySS.blue);
	}

	/// <summary>
	/// Fades red and blue by 0.08 per call down to 0. From red 1 it takes 13 calls (1 / 0.08 =
	/// 12.5). The parts are repainted only while either channel is still above 0.
	/// </summary>
	protected override void recoverEnemyDamageColor() {
		float rd, bd, a;
		bool flg = false;

		a = bodySS.alpha;

		if (bodySS.red > 0f) {
			flg = true;
			rd = bodySS.red - 0.08f;
			if (rd < 0f) {
				rd = 0f;
			}
		} else {
			rd = 0f;
		}

		if (bodySS.blue > 0f) {
			flg = true;
			bd = bodySS.blue - 0.08f;
			if (bd < 0f) {
				bd = 0f;
			}
		} else {
			bd = 0f;
		}

		if (flg) {
			headSS.setColor(a, rd, 0f, bd);
			bodySS.setColor(a, rd, 0f, bd);
			wingSS.setColor(a, rd, 0f, bd);
		}
	}

	/// <summary>
	/// Death fade: alpha drops 0.034 per call. From 1 the parts stay visible for 29 calls, and the
	/// 30th call goes below 0 and calls taskOut. The red tint also decays by 0.08 per call.
	/// </summary>
	protected override void enemyDownColorChange() {
		float alpha, repaint;

		alpha = bodySS.alpha;
		if (alpha > 0f) {
			alpha -= 0.034f;
			if (alpha > 0f) {
				repaint = bodySS.red;
				if (repaint > 0f) {
					repaint = bodySS.red - 0.08f;
					if (repaint < 0f) {
						repaint = 0f;
					}
				}
				headSS.setColor(alpha, repaint, 0, 0);
				bodySS.setColor(alpha, repaint, 0, 0);
				wingSS.setColor(alpha, repaint, 0, 0);

				fixAnimeParts();
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}

	/// <summary>
	/// All three parts use the body's animation indices, so their frames stay in step.
	/// </summary>
	void setAnime(int id, int loop, int start, float spd) {
		headSS.setAnime(id, loop, start, spd);
		bodySS.setAnime(id, loop, start, spd);
		wingSS.setAnime(id, loop, start, spd);
	}

	/// <summary>
	/// The body is updated first so the head and wing joints attach to the body's pose for this
	/// frame.
	/// </summary>
	void fixAnimeParts() {
		bodySS.forceUpdate();
		headSS.forceUpdate();
		wingSS.forceUpdate();

		headSS.jointToOtherParts(h2b, b2h);
		wingSS.jointToOtherParts(w2b, b2w);
	}

	/// <summary>
	/// Spawns a mini at the head's joint_mini position and passes this boss as owner along with the
	/// level-scaled mini stats; mode is 0 or 1 at the call sites.
	/// </summary>
	void setMini(byte mode) {
		Vector3 pos;

		pos = jointMini.transform.position;
		MiniLabolas mini = ((GameObject)Instantiate(miniPrefab, pos, Quaternion.identity)).GetComponent<MiniLabolas>();
		mini.initTask();
		mini.startMini(this, mode, miniPow, miniExpPow, miniHp, miniSpd);
	}

	/// <summary>
	/// The circle is placed 90 units above startPosition and offset by x from it, not from the
	/// boss's current position.
	/// </summary>
	void setCircle(float x) {
		Vector3 pos = startPosition;
		pos.y += 90f;
		pos.x += x;
		LabolasMagicCircle circle = ((GameObject)Instantiate(magicCirclePrefab, pos, Quaternion.identity)).GetComponent<LabolasMagicCircle>();
		circle.initTask();
		circle.startMagicCircle(this, miniPow, miniExpPow, miniHp, miniSpd);
	}

	public override bool groundFirst() {
		// Death sequence: 1024 tints and starts the dead animation once, 1025 waits for it to end
		// and calls taskDeadNoFlag, and 1026 only keeps the parts docked. Each returns early, so
		// no movement logic runs while dying.
		switch (fz) {
		case 1024:
			fz++;

			changeEnemyDamageColor();
			setAnime(deadId, 1, 0, 1f);

			playSE(286, 1, 1);

			fixAnimeParts();

			return true;

		case 1025:
			if (bodySS.AnimeEndFlag) {
				taskDeadNoFlag();
				fz++;
			}

			fixAnimeParts();

			return true;

		case 1026:
			fixAnimeParts();

			return true;
		}

		switch (locMode) {
		case LocationMode.GROUND:
			switch (preLocMode) {
			case LocationMode.GROUND:
				float diff;

				switch (fz) {
				// Waits for whichever one-shot animation is playing (start, jumpEnd or attack1End)
				// to finish. Animations were left inactive by reset and are switched on here.
				case 0:
					// wait
					headSS.setAnimeActive(true);
					bodySS.setAnimeActive(true);
					wingSS.setAnimeActive(true);
					if (bodySS.AnimeEndFlag) {
						fz = 1;

						playSE(284, 1, 1);

						setAnime(waitId, 1, 0, Speed);
						gainDmg = 0;
					}
					break;
				case 1:
					// atack pre
					if (bodySS.AnimeEndFlag) {
						// Summon is chosen only when the player is 80 to 200 units to the left.
						// For example diff -150 gives a summon, while -50, +30 or -250 give a
						// dash.
						diff = pl.getPlayerPositon().x - actionPosition.x;

						if (diff < -200f || diff > -80f) {
							playSE(285, 1, 1);

							// dash attack
							setAnime(attack2PreId, 1, 0, Speed);
							fz = 2;
						} else {
							playSE(287, 1, 1);

							// summon attack
							setAnime(attack1PreId, 1, 0, Speed);
							fz = 6;
						}
					}
					break;

				// dash attack

				case 2:
					if (bodySS.AnimeEndFlag) {
						// The body uses dashPow as its power for the whole dash; state 4 removes
						// the override.
						bodySS.setOverRidePower(dashPow, dashPow);

						// dash
						setAnime(attack2Id, 0, 0, Speed);
						fz = 3;

						if (turnParticle != null) {
							turnParticle.Play();
						}

						hSpeed = 0;

						playSE(199, 1, 1.4f);
					}
					break;
				case 3:
					// Bit 8 of collHitFlag ends the dash, shakes the screen and starts a 31-frame
					// pause.
					if ((collHitFlag & 8) != 0) {
						hSpeed = 0;
						setXShakeOrder(-4f, 0.9f);

						playSE(17, 1, 1);
						playSE(159, 1, 1);

						fz = 4;
						count = 0;
					} else {
						// Both values are negative, so hSpeed grows in magnitude and is clamped at
						// dashSpd. At Speed 1 it goes -0.16, -0.32, … and reaches -4 after 25
						// frames.
						hSpeed += dashSpd * 0.04f;
						if (hSpeed < dashSpd) {
							hSpeed = dashSpd;
						}
					}
					break;
				case 4:
					// This runs every frame of state 4; count > 30 means a 31-frame pause before
					// the jump.
					bodySS.deleteOverRidePower();
					count++;
					if (count > 30) {
						// jump pre
						count = 0;
						setAnime(jumpPreId, 1, 0, Speed);
						fz = 5;
					}
					break;

				// jump

				case 5:
					if (bodySS.AnimeEndFlag) {
						// interval = round(90 / Speed) frames, and gravity is vSpeed divided by
						// half of interval. At Speed 1 that is 90 frames with gravity 2.4 / 45 ≈
						// 0.053. hSpeed covers the distance back to startPosition over the
						// interval. fz stays 5, and the landing is handled by the default branch.
						float dist = startPosition.x - actionPosition.x;
						int interval = Mathf.RoundToInt(90f / Speed);

						// jump
						setAnime(jumpId, 0, 0, Speed);
						vSpeed = 2.4f;
						gravity = vSpeed / (interval * 0.5f);
						hSpeed = dist / interval;

						locMode = LocationMode.JUMP;

						if (jumpParticle != null) {
							jumpParticle.Play();
						}
					}
					break;

				// summon

				case 6:
					if (bodySS.AnimeEndFlag) {
						// summon
						setAnime(attack1Id, 0, 0, Speed);
						fz = 7;
						count = 0;
					}
					break;
				case 7:
					// More than 10 damage during the summon cuts it short.
					if (gainDmg > 10) {
						gainDmg = 0;
						// summon end
						setAnime(attack1EndId, 1, 0, Speed);
						fz = 0;
					} else {
						// Hard mode timeline: minis at frames 0, 60 and 120, a circle under the
						// player at 150 only while HP is at least half of maxHp, and the end at
						// 180.
						if (hardMode) {
							switch (count) {
							case 0:
								setMini(0);
								break;

							case 60:
								setMini(1);
								break;

							case 120:
								setMini(0);
								break;

							case 150:
								// circle
								if (nowHp >= maxHp * 0.5f) {
									float x = pl.getPlayerPositon().x - startPosition.x;
									setCircle(x);
								}
								break;

							case 180:
								// summon end
								setAnime(attack1EndId, 1, 0, Speed);
								fz = 0;
								break;
							}

							// Below half HP, four extra circles appear at frames 70, 100, 130 and
							// 160, stepping from -220 to -70 relative to startPosition.
							if (nowHp < maxHp * 0.5f) {
								switch (count) {
								case 70:
									// circle
									setCircle(-220);
									break;
								case 100:
									// circle
									setCircle(-170);
									break;
								case 130:
									// circle
									setCircle(-120);
									break;
								case 160:
									// circle
									setCircle(-70);
									break;
								}
							}
						} else {
							// Normal mode compares against BaseHp. Below half it places a circle
							// at 150 and ends at 180; otherwise it ends at 150.
							switch (count) {
							case 0:
								setMini(0);
								break;

							case 60:
								setMini(1);
								break;

							case 120:
								setMini(0);
								break;

							case 150:
								// circle 
								if (nowHp < BaseHp * 0.5f) {
									float x = pl.getPlayerPositon().x - startPosition.x;
									setCircle(x);
								} else {
									// summon post
									setAnime(attack1EndId, 1, 0, Speed);
									fz = 0;
								}
								break;

							case 180:
								// summon post
								setAnime(attack1EndId, 1, 0, Speed);
								fz = 0;
								break;
							}
						}
						// The increment comes after the timeline, so case 0 fires on the first
						// summon frame.
						count++;
					}
					break;
				}
				break;
			// This branch runs on the first ground frame after the jump, when preLocMode is not
			// GROUND. Snapping x back to startPosition stops drift from adding up over repeated
			// jumps.
			default:
				if (landingParticle != null) {
					landingParticle.Play();
				}

				setYShakeOrder(-6f, 0.7f);

				playSE(17, 1, 1);

				actionPosition.x = startPosition.x;

				setAnime(jumpEndId, 1, 0, Speed);

				hSpeed = 0;
				vSpeed = 0;
				count = 0;

				fz = 0;

				break;
			}
			break;
		}

		fixAnimeParts();

		return true;
	}

	public override bool groundBack() {
		// Only before death: HP below 1 enters the death state, otherwise this frame's damage is
		// added to gainDmg.
		if (fz < deadSta) {
			if (nowHp < 1) {
				fz = deadSta;
			} else if (totalDmg > 0) {
				gainDmg += totalDmg;
			}
		}
		return true;
	}

	/// <summary>
	/// Sets up all three parts with ADD blending and a black colour (no tint), animations off, and
	/// the head rooted to the body. Joints and animation indices are looked up by name.
	/// </summary>
	public override void groundInit() {
		width = 60;
		height = 20;
		gravity = 0.125f;

		headSS = SSContainers[0];
		headSS.initSSData();
		headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		headSS.setColor(1, 0, 0, 0);
		headSS.setAnimeActive(false);
		bodySS = SSContainers[1];
		bodySS.initSSData();
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColor(1, 0, 0, 0);
		bodySS.setAnimeActive(false);
		wingSS = SSContainers[2];
		wingSS.initSSData();
		wingSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		wingSS.setColor(1, 0, 0, 0);
		wingSS.setAnimeActive(false);

		headSS.setTargetRoot(bodySS);

		Vector3 pos = bodySS.MyObject.transform.position;
		// Places the wings one unit behind the body in z.
		pos.z += 1f;
		wingSS.MyObject.transform.position = pos;

		b2h = bodySS.getPartsJointObject("joint_head");
		h2b = headSS.getPartsJointObject("joint_head");

		b2w = bodySS.getPartsJointObject("joint_wing");
		w2b = wingSS.getPartsJointObject("joint_wing");

		jointMini = headSS.getPartsJointObject("joint_mini");
		jointWingL = wingSS.getPartsJointObject("joint_wingL");
		jointWingR = wingSS.getPartsJointObject("joint_wingR");

		attack1PreId = bodySS.getAnimeIndexNo("attack1pre");
		attack1Id = bodySS.getAnimeIndexNo("attack1");
		attack1EndId = bodySS.getAnimeIndexNo("attack1end");
		attack2Id = bodySS.getAnimeIndexNo("attack2");
		attack2PreId = bodySS.getAnimeIndexNo("attack2pre");
		deadId = bodySS.getAnimeIndexNo("dead");

		jumpId = bodySS.getAnimeIndexNo("jump");
		jumpPreId = bodySS.getAnimeIndexNo("jumpPre");
		jumpEndId = bodySS.getAnimeIndexNo("jumpEnd");

		waitId = bodySS.getAnimeIndexNo("wait");
		startId = bodySS.getAnimeIndexNo("start");

		pl = sys.getPlayer();

		// Lets the first resetActionCharacter pass its nowHp > 0 check.
		nowHp = 1;
	}

	protected override bool resetParameter() {
		if (base.resetParameter()) {
			// These run only when base.resetParameter succeeds; on false the caller calls taskOut.
			dashPow = getLevelModValue(baseDashPower, hardestDashPower);

			miniPow = getLevelModValue(baseMiniPower, hardestMiniPower);
			miniHp = getLevelModValue(baseMiniHp, hardestMiniHp);
			miniExpPow = getLevelModValue(baseMiniExplodePower, hardestMiniExplodePower);
			miniSpd = getLevelModValue(baseMiniSpeed, hardestMiniSpeed);

			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset) {
		// A total reset revives the boss; without it, a defeated boss (nowHp ≤ 0) is removed.
		if (total_reset) {
			nowHp = 1;
		}

		if (nowHp > 0) {
			if (resetParameter()) {
				groundReset();

				fz = 0;

				hSpeed = 0f;
				vSpeed = 0f;

				headSS.setColor(1, 0, 0, 0);
				headSS.setAnimeActive(false);
				bodySS.setColor(1, 0, 0, 0);
				bodySS.setAnimeActive(false);
				wingSS.setColor(1, 0, 0, 0);
				wingSS.setAnimeActive(false);

				setAnime(startId, 1, 0, Speed);

				// Recomputed here because it depends on Speed.
				dashSpd = -4f * Speed;

				hardMode = nowGameLevel >= hardModeDifficulty;
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}

	/// <summary>
	/// Releases colour blending on each part, then drops references before base.Final.
	/// </summary>
	public override void Final() {
		headSS.destroyColorBlend();
		bodySS.destroyColorBlend();
		wingSS.destroyColorBlend();

		headSS = null;
		bodySS = null;
		wingSS = null;

		b2h = null;
		b2w = null;
		h2b = null;
		w2b = null;

		jointMini = null;
		jointWingL = null;
		jointWingR = null;

		base.Final();
	}
}
