/*
 * Runs a thrown grenade that bounces and rolls with friction, spinning with its speed. It explodes
 * when its fuse runs out, when it stops rolling, or on certain wall, roof or hit contacts.
 * SubWeaponInit sets the throw by the player's stance, a 180-frame fuse and friction that stops it
 * in about 120 frames. subWeaponFirst steps the roll (fz 0), a buried-in-snow wait (fz 11), the
 * explosion start (fz 1) and the wait for the explosion animation (fz 2). The wall checks are
 * narrowed so slopes do not count as walls, and Hit enlarges level-2 explosion boxes and renews
 * the weapon id between frames.
 */
using UnityEngine;
using L2MobTask;
using L2Hit;
using UnityEngine.SceneManagement;

public class GranadeBomb : SubWeaponBase {
	public	int		lv1Attack;
	public	int		lv2Attack;

	private	float	addSpd;
	private	int		fireId;
	private int		bombCount;
	private	bool	lv2;
	private	Animator	lightAnime;
	private	uint	preWid;
	private const float PI_DESH = Mathf.PI * 0.25f;	// 壁とみなす法線の角度(45度)

	//!< 反射復帰
	public override bool subWeaponBack() {
		// Any hit response during the roll starts the explosion on the next subWeaponFirst.
		if(fz == 0 && somethingHit) {
			fz = 1;
		}
		return	true;	// 基底クラスも呼び出すことにした
	}

	//! チェック階で外壁以外にぶつかったら、特殊なケースとして地面にぶつかった扱いをする
	//! 大体は坂で異常挙動を起こしてしまうからその補正を行う
	protected override bool checkLeftWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true) {
		if (base.checkLeftWall(ref basePos, distance, out result, groundCheck)) {
			// A left wall is kept only if the atan2 angle of its normal is below pi/4. A vertical
			// wall with normal (1, 0) gives 0 and counts; a slope with normal (0.5, 0.87) gives
			// about 60 degrees and is rejected.
			float	rad = Mathf.Atan2(lastRayHit.normal.y, lastRayHit.normal.x);
			if (rad < PI_DESH)
				return	true;
			return	false;
		}
		return	false;
	}
	protected override bool checkRightWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true) {
		if (base.checkRightWall(ref basePos, distance, out result, groundCheck)) {
			// Mirror of the left check: the normal's angle must exceed 3pi/4, so (-1, 0) at pi
			// counts, while an upward-facing slope like (-0.5, 0.87) at 120 degrees is rejected.
			float	rad = Mathf.Atan2(lastRayHit.normal.y, lastRayHit.normal.x);
			if (rad > 3f*PI_DESH)
				return	true;
			return	false;
		}
		return	false;
	}

	//! 1フレームの休止
	public override bool subWeaponFirst() {
		bool	result = true;
		// Only roof contact carried over from the last frame is merged; other carried-over flags
		// are dropped.
		collHitFlag |= (byte)(preHitFlg & COL_ROOF);
		preHitFlg = 0;
		Vector3	basePos = actionPosition;

		if(eventActiveFlg != 0)	// アクションイベント？	// なにもしない
			return	true;	// もう子ルーチンを呼ぶ必要はない

		switch (fz) {
			case 0:
			// Snow stops the grenade and parks it in fz 11, but the rest of this case still runs
			// this frame, so the fuse still counts down here.
			if(envMode == EnvironmentalMode.SNOW) {
				playSE(L2SoundManager.DEFINE.FOOT_SNOW_H,0.6f,1.3f);
				vSpeed		= 0f;
				hSpeed		= 0f;
				locMode		= LocationMode.AIR;
				fz			= 11;
			}
			// The fuse starts at 180 frames and counts down in both the rolling and buried states.
			bombCount--;
			if(bombCount < 1)
				fz = 1;
			// Moving left, a wall ahead bounces it back rightward and a wall behind leaves it as
			// is; either wall explodes it while vSpeed is positive. With no wall, friction adds
			// addSpd, and it explodes once the speed crosses zero.
			if (hSpeed < 0f) {
				if ((collHitFlag & COL_LEFT_WALL) != 0) {
					hSpeed *= -1f;
					MoveDirection = ObjectDirection.RIGHT;
					if (vSpeed > 0f) {
						fz = 1;
					}
				} else if ((collHitFlag & COL_RIGHT_WALL) != 0) {
					if (vSpeed > 0f) {
						fz = 1;
					}
				} else {
					hSpeed += addSpd;
					if (hSpeed > 0f) {
						hSpeed = 0f;
						fz = 1;
					}
				}
				// The spin step grows with speed: hSpeed 2 gives 12 degrees per frame, and 1 gives
				// 6.
				gb = (int)Mathf.Round(-hSpeed * 6f);
			} else if (hSpeed > 0f) {
				if ((collHitFlag & COL_LEFT_WALL) != 0) {
					if (vSpeed > 0f) {
						fz = 1;
					}
				} else if ((collHitFlag & COL_RIGHT_WALL) != 0) {
					hSpeed *= -1f;
					MoveDirection = ObjectDirection.LEFT;
					if (vSpeed > 0f) {
						fz = 1;
					}
				} else {
					hSpeed -= addSpd;
					if (hSpeed < 0f) {
						hSpeed = 0f;
						fz = 1;
					}
				}
				gb = (int)Mathf.Round(hSpeed * 6f);
			}
			if (preLocMode == LocationMode.AIR) {
				if (locMode == LocationMode.AIR) {
				} else {
					vSpeed = 0f;					// 着地した時に移動速度が残っていたら、ぴょんぴょん跳ねるので無くすのです。
				}
			} else {
				// On a change into AIR, vSpeed is reversed and quartered. A vSpeed of -3 becomes
				// 0.75 and the grenade goes to FALL, while -0.8 becomes 0.2, which is under 0.25
				// and is zeroed.
				if (locMode == LocationMode.AIR) {
					vSpeed *= -0.25f;
					if (vSpeed < 0.25f) {
						vSpeed = 0f;
					} else {
						locMode = LocationMode.FALL;
					}
				} else {
					// Roof contact while neither mode is AIR explodes the grenade.
					if ((collHitFlag & COL_ROOF) != 0) {
						fz = 1;
					}
				}
			}
			// ga is kept near 0 to 360 by one wrap per frame and turned into a rotation about
			// Vector3.back.
			if(MoveDirection == ObjectDirection.RIGHT) {
				ga -= gb;
				ga = (ga < 0) ? ga + 360 : ga;
			} else {
				ga += gb;
				ga = (ga > 360) ? ga - 360 : ga;
			}
			mainSS.MyObject.transform.localRotation = Quaternion.AngleAxis(ga, Vector3.back);
			break;
			case 11:	// 雪に埋もれて停止中の状態
			// While buried the fuse keeps running; leaving snow before it ends resumes the roll by
			// falling.
			bombCount--;
			if(bombCount < 1)
				fz = 1;
			else if(envMode != EnvironmentalMode.SNOW) {
				// 埋もれ状態から復帰
				fz				= 0;
				locMode			= LocationMode.FALL;
			}
			break;
			case 1:
			// Explosion start: motion and gravity stop, explosive is cleared and explodeFlg is
			// set, which Hit reads to renew the weapon id and enlarge level-2 boxes.
			vSpeed = 0f;
			hSpeed = 0f;
			gravity = 0;
			mainSS.setAnime(fireId,1);
			fz++;
			explodeFlg = true;
			explosive = false;
			hitWeaponId = sys.getWeaponID();
			preWid = hitWeaponId;
			if (lightAnime != null)
				lightAnime.Play("Shotlight Bomb");
			{
				L2SystemCore	l2Core = getL2Core();
				l2Core.seManager.releaseGameObjectFromPlayer(l2Core.seManager.playSE(gameObject, 54));
				Vector2	cameraShake;
				cameraShake.y			= 0.04f;
				cameraShake.x			= 0f;
				Vector2	flashParam;
				flashParam.y = 0.9f;
				flashParam.x = 0f;
				l2Core.screenController.setScreenShake(ref cameraShake,ref flashParam);
			}
			break;
			case 2:
			if (mainSS.AnimeEndFlag){
				setFinisehdFlag();
			}
			break;
		}
	
		actionPosition = basePos;
		return	result;	// 基底クラスも呼び出すことにした
	}
	//!< 初期値の設定
	public override	void SubWeaponInit(ref Vector3 jointPos,int subLevel) {
		width			= 2f;
		height			= 6f;
		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		ga = 0;

		gravity = 0.25f;
		envCheck = true;
		// When the player is not flying, not standing and not on a ladder, the grenade starts in
		// AIR with no vertical speed; otherwise it is tossed with vSpeed 3. Every case rolls out
		// at 2 with a 180-frame fuse.
		int actionEvent = sys.getPlayerEvent().actionEvent;
		explosive = true;	// 爆弾
		locMode = preLocMode = LocationMode.JUMP;
		if (((actionEvent) & (int)L2Base.PLAYERACTION.fly) == 0) {
			if ((actionEvent & (int)(L2Base.PLAYERACTION.stand | L2Base.PLAYERACTION.ladder)) == 0) {
				locMode = preLocMode = LocationMode.AIR;
				vSpeed = 0f;
				hSpeed = 2f;
				bombCount = 180;
			} else {
				hSpeed = 2f;
				vSpeed = 3f;
				bombCount = 180;
			}
		} else {
			hSpeed = 2f;
			vSpeed = 3f;
			bombCount = 180;
		}

		if (subLevel == 0) {
			weaponAttackPower = bodyAttackPower = lv1Attack;
			gb = 0;	// とりあえず自動回転は無し
			lv2 = false;
		} else {
			weaponAttackPower = bodyAttackPower = lv2Attack;
			gb = 0;
			lv2 = true;
		}
		// Friction per frame is 2 / 120, about 0.0167, so the roll stops after about 120 frames.
		addSpd = hSpeed / 120;	// 120frame分で減速する

		initPosCheck();
		// The direction is applied after addSpd is set, so addSpd stays positive and case 0 picks
		// its sign from the sign of hSpeed.
		if(MoveDirection == ObjectDirection.LEFT) {
			hSpeed = -1f * hSpeed;
			mainSS.setAnime(mainSS.getAnimeIndexNo("bombL"));
		} else {
			mainSS.setAnime(mainSS.getAnimeIndexNo("bombR"));
		}
		fireId = mainSS.getAnimeIndexNo("bomb_fire");
		lightAnime = gameObject.GetComponentInChildren<Animator>();
		Vector3	chackPos = actionPosition;
		// Checks space at a point lowered by height / 2 - 0.5, which is 2.5 for the height of 6.
		// If checkCharacterSpace fails, the grenade skips the roll and goes straight to the
		// explosion step.
		chackPos.y -= height * 0.5f - 0.5f;
		if (checkCharacterSpace(ref chackPos, this, true))
			fz = 0;
		else
			fz = 1;
		mainSS.setAnimeActive(true);
	}

	public override	void Hit() {
		if((eventActiveFlg & (EVENT_FLG_OUT | EVENT_FLG_WAIT | EVENT_FLG_DEAD)) != 0)
			return;

		int i,j,l;
		Vector3	v;
		Vector2	k;
		Rect	rect = new Rect();
		
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;

		for(l = SSContainers.Length,i = 0; i < l; i++){
			SpriteStudioContainer.HITDATA_CONTAINER[]	hc = SSContainers[i].getHitList();
			for(j = 0; j < SSContainers[i].NumHits; j++){
				if(hc[j].hitflag == HITATTRIB.CENTERPOS) {
					// Once exploding, a new weapon id is fetched when the current one has already
					// been written into an attack box.
					if (explodeFlg) {
						if (hitWeaponId == preWid)
							hitWeaponId = sys.getWeaponID();
					}
					continue;
				} else {
					SSContainers[i].getHitPartsParameterInFrame(j,out v,out k);
					if (lv2 && explodeFlg && ((hitbox.flag & HITELEMENT.ATTACK) != 0)) {	// 爆発中で、攻撃判定は1.2倍
						rect.x = (float)(v.x - k.x * 1.2f * 0.5f);
						rect.y = (v.y - k.y * 1.2f * 0.5f);
						rect.width = k.x * 1.2f;
						rect.height = k.y * 1.2f;
					} else {
						rect.x = (float)(v.x - k.x * 0.5f);
						rect.y = (v.y - k.y * 0.5f);
						rect.width = k.x;
						rect.height = k.y;
					}
					hitbox.vec.x = 0f;
					hitbox.vec.y = 0f;
					this.setHitContainerToTaskSystem(rect,hc[j].hitflag);
					if (explodeFlg && ((hitbox.flag & HITELEMENT.ATTACK) != 0)) {
						preWid = hitWeaponId;
						hitbox.weapon_id = hitWeaponId;
					}
					sys.setHitData(ref hitbox);
				}
			}
		}
	}

	public override	void Final() {
		// Drops the child Animator reference before the base cleanup.
		lightAnime = null;
		base.Final();
	}
}
