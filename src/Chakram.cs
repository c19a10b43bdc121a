/*
 * Runs a thrown chakram that flies out horizontally, slows to a stop and turns back toward the
 * player, following the player's height throughout. SubWeaponInit picks speed, flight frames,
 * attack and durability by level. subWeaponFirst runs the outbound phase (fz 0) and the return
 * phase (fz 1) each frame. subWeaponBack subtracts the hit points of targets it struck from nowHp
 * and sets preFinish, which the next subWeaponFirst turns into a dropped pickup. On return it is
 * caught when it passes close above the player, and it is dropped as a pickup when it meets a wall
 * on the way back or lands in snow.
 */
using UnityEngine;
using L2Hit;
using L2MobTask;

public class Chakram : SubWeaponBase {
	public	float	lv1MaxSpeed;
	public	float	lv2MaxSpeed;
	public	int		lv1Attack;
	public	int		lv2Attack;
	public	int		lv1FlyingFrame;
	public	int		lv2FlyingFrame;	// 飛翔時間(フレーム単位)
	public	GameObject	chakramDrop;

	private float	addSpd;
	private float	maxSpeed;		//!< 移動速度最高値
	private int		flyCount;		//!< 飛翔時間(フレーム)
	private bool	spamode;
	private bool	preFinish;

	/// <summary>
	/// Leaves a pickup object at the chakram's current position instead of returning it; in spamode
	/// nothing is spawned.
	/// </summary>
	void dropChakram() {
		if (spamode)
			return;
		GameObject	cc = (GameObject)Instantiate(chakramDrop, actionPosition, Quaternion.identity);
		DropItemScript	di = cc.GetComponent<DropItemScript>();
		di.initTask(7);
	}

	/// <summary>
	/// While totalHit is positive, each HIT on a BarrierGenerator uses up one of totalHit, and each
	/// HIT on a GroundCharacter subtracts that character's current hit points from nowHp. For
	/// example, at level 1 with attack 10, nowHp starts at 20, so targets with 8 and 15 HP bring it
	/// to -3 and set preFinish.
	/// </summary>
	public override bool subWeaponBack() {
		if (somethingHit) {
			if (totalHit > 0) {	// カウンターラウンドシールド(2以上の時)
				int	i;
				for(i = 0; i < hitResCount && totalHit > 0;i++) {
					if (hitElmList[i] != HitResponseType.HIT)
						continue;
					if (hitresList[i].go.GetComponent<BarrierGenerator>() != null) {
						totalHit--;
						continue;
					}
					GroundCharacter gc = hitresList[i].go.GetComponent<GroundCharacter>();
					if (gc == null)
						continue;
					nowHp -= gc.NowHitPoint;

				}
				// Only marks the chakram for ending; the drop and finish happen at the start of
				// the next subWeaponFirst.
				if (nowHp < 1)
					preFinish = true;
			} else if (totalShield > 0) {	// マジシャンシールド
				preFinish		= true;
			}
		}
		return	true;
	}

	/// <summary>
	/// Steers vSpeed toward a height above the player, 7 crouching, 15 standing or in the air,
	/// changing by 0.15 per frame and capped at ±2.
	/// </summary>
	void tracePlayerPosition() {
		float	dh = pl.getPlayerPositon().y;
		int		actionEvent = sys.getPlayerEvent().actionEvent;
		if (((actionEvent)&(int)L2Base.PLAYERACTION.fly) == 0) {
			if ((actionEvent & (int)L2Base.PLAYERACTION.stand) == 0)
				dh += 7.0f;
			else
				dh += 15.0f;
		} else {
			dh += 15.0f;    // 空中にいるときは常時ジャンプ相当の位置
		}
		if (dh < actionPosition.y) {
			vSpeed -= 0.15f;
			if (vSpeed < -2f)
				vSpeed = -2f;
		} else if (dh > actionPosition.y) {
			vSpeed += 0.15f;
			if (vSpeed > 2f)
				vSpeed = 2f;
		}
	}

	public override bool subWeaponFirst() {
		bool result = true;
		// Merges collisions recorded since the last frame into this frame's flags before they are
		// tested below.
		collHitFlag |= preHitFlg;
		preHitFlg = 0;
		Vector3	basePos = actionPosition;
	
		// Durability ran out in subWeaponBack: drop the chakram as a pickup and end before any
		// movement.
		if (preFinish) {
			preFinish = false;
			dropChakram();
			setFinisehdFlag();
			return	true;	// もう子ルーチンを呼ぶ必要はない
		}

		if (eventActiveFlg != 0) // アクションイベント？	// なにもしない
			return	true;	// もう子ルーチンを呼ぶ必要はない

		// Fires only when floor and roof are hit in the same frame; unlike the other endings it
		// does not return, so the rest of this frame still runs.
		if ((collHitFlag & COL_FLOOR) != 0 && (collHitFlag & COL_ROOF) != 0) {
			setFinisehdFlag();
		}

		// Landing in snow ends the flight at once with a sound and a dropped pickup rather than a
		// return to the player.
		if (envMode == EnvironmentalMode.SNOW) {
			playSE(L2SoundManager.DEFINE.FOOT_SNOW_H, 0.7f, 0.9f);
			dropChakram();
			setFinisehdFlag();
			return	true;
		}
		switch (fz) {
			case 0: // 真横に飛んでいる状態
				{
					tracePlayerPosition();
					if (fz != 0)
						break;	// 縦追跡で、なにかイベントが起きた場合は抜ける
					// Outbound, addSpd pulls hSpeed toward zero each frame, and once it crosses
					// zero the chakram turns back on its own. For example, maxSpeed 4 over 40
					// frames gives addSpd 0.1, so hSpeed falls from 4 to about 0 in 40 frames and
					// flips sign on the next. Each turn also negates maxSpeed so it matches the
					// new direction for the return clamp.
					MoveCharacterBase.ObjectDirection	mDir = MoveDirection;
					if(mDir == ObjectDirection.LEFT) {
						hSpeed += addSpd;
						if (hSpeed > 0f) {
							maxSpeed *= -1;
							fz = 1;
							MoveDirection = ObjectDirection.RIGHT;
						} else if ((collHitFlag & COL_LEFT_WALL) != 0) {
							L2SystemCore	l2Core = getL2Core();
							l2Core.seManager.releaseGameObjectFromPlayer(l2Core.seManager.playSE(gameObject, 104));
							setWallHitEffect();
							hSpeed *= -1f;
							maxSpeed *= -1;
							fz = 1;
							MoveDirection = ObjectDirection.RIGHT;
						} else if ((limitFlg & 8) != 0) {	// リミット点に到達しているか?
							hSpeed *= -1f;
							maxSpeed *= -1;
							fz = 1;
							actionPosition.x += hOver;
							MoveDirection = ObjectDirection.RIGHT;
						}
					} else {
						hSpeed -= addSpd;
						if (hSpeed < 0f) {
							maxSpeed *= -1;
							fz = 1;
							MoveDirection = ObjectDirection.LEFT;
						} else if ((collHitFlag & COL_RIGHT_WALL) != 0) {
							L2SystemCore	l2Core = getL2Core();
							l2Core.seManager.releaseGameObjectFromPlayer(l2Core.seManager.playSE(gameObject, 104));
							setWallHitEffect();
							hSpeed *= -1f;
							maxSpeed *= -1;
							fz = 1;
							MoveDirection = ObjectDirection.LEFT;
						} else if ((limitFlg & 2) != 0) {	// リミット点に到達しているか?
							hSpeed *= -1f;
							maxSpeed *= -1;
							fz = 1;
							actionPosition.x += hOver;
							MoveDirection = ObjectDirection.LEFT;
						}
					}
				}
				break;
			case 1:	// 戻りモード：到達距離に達した
			{
				// Return phase: the chakram is caught when it is within 10 units left or right of
				// the player and between 5 and 25 units above the player's position.
				Vector3	playerPos = pl.getPlayerPositon();
				float	rlMax = 10f;
				// プレイヤーが射撃可能な位置かを確認 
				if (actionPosition.y < playerPos.y + 25f
					&& actionPosition.y > playerPos.y + 5f
					&& actionPosition.x < playerPos.x + rlMax
					&& actionPosition.x > playerPos.x - rlMax) {

					L2SystemCore	l2Core = getL2Core();
					l2Core.seManager.releaseGameObjectFromPlayer(l2Core.seManager.playSE(gameObject, 23));
					// The caught chakram comes back as the Chakram-b item, except in spamode.
					if (!spamode)
						sys.setItem("Chakram-b",1,false,false,true);
					setFinisehdFlag();
					break;
				}

				tracePlayerPosition();
				MoveCharacterBase.ObjectDirection	mDir = MoveDirection;
				// Heading home, a wall in the travel direction drops the chakram where it is
				// instead of letting it pass.
				if(mDir == ObjectDirection.RIGHT) {
					if ((collHitFlag & COL_RIGHT_WALL) != 0) {
						L2SystemCore	l2Core = getL2Core();
						l2Core.seManager.releaseGameObjectFromPlayer(l2Core.seManager.playSE(gameObject, 104));
						setWallHitEffect();
						dropChakram();
						setFinisehdFlag();
					} else {
						// Speeds up by addSpd each frame toward maxSpeed, which took the return
						// direction's sign at the turn, so the clamp holds the return speed at the
						// initial magnitude.
						hSpeed += addSpd;
						if(hSpeed > maxSpeed)
							hSpeed = maxSpeed;
					}
				} else {
					if ((collHitFlag & COL_LEFT_WALL) != 0) {
						L2SystemCore	l2Core = getL2Core();
						l2Core.seManager.releaseGameObjectFromPlayer(l2Core.seManager.playSE(gameObject, 104));
						setWallHitEffect();
						dropChakram();
						setFinisehdFlag();
					} else {
						hSpeed -= addSpd;
						// maxSpeed is negative here, so this clamp keeps leftward speed from going
						// beyond it.
						if(hSpeed < maxSpeed)
							hSpeed = maxSpeed;
					}
				}
			}
			break;
			case 2:
				break;
		}
		mainSS.forceUpdate();
		return	result;	// 基底クラスも呼び出すことにした
	}
	//!< 初期値の設定
	public override void SubWeaponInit(ref Vector3 jointPos, int subLevel) {
		width = 8f;
		height = 8f;
		gravity = 0f;
		locMode = preLocMode = MoveCharacterBase.LocationMode.FLOAT;
		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		vSpeed = 0f;
		hSpeed = 0f;
		envCheck = true;
		preFinish = false;
		// Read once at init; it decides whether dropChakram spawns anything and whether a catch
		// gives back the item.
		spamode = sys.getPlayer().isSpaSub();

		if (subLevel == 0) {
			maxSpeed = lv1MaxSpeed;			//!< 移動速度最高値
			flyCount = lv1FlyingFrame;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			// Durability for the subtraction in subWeaponBack: twice the attack at level 1, four
			// times at level 2.
			nowHp = weaponAttackPower * 2;
		} else {
			maxSpeed = lv2MaxSpeed;			//!< 移動速度最高値
			flyCount = lv2FlyingFrame;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			nowHp = weaponAttackPower * 4;
		}
		// Computed from the positive maxSpeed before the left-facing negation below, so addSpd is
		// positive. Case 0 adds it for left throws and subtracts it for right throws.
		addSpd = maxSpeed / flyCount;
		hSpeed = maxSpeed;

		if(MoveDirection == ObjectDirection.LEFT) {
			hSpeed = -1f * hSpeed;
			maxSpeed *= -1;
			mainSS.setAnime(mainSS.getAnimeIndexNo("chakramL"));
		} else {
			mainSS.setAnime(mainSS.getAnimeIndexNo("chakramR"));
		}

		metalWeapon = true;

		initPosCheck();
		fz = 0;
		mainSS.setAnimeActive(true);
	}
}
