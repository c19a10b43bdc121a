/*
 * A floating ground enemy made of head, body and tail SpriteStudio containers. It rises into
 * place, then bobs on a sine wave while patrolling between two horizontal limits. It turns to face
 * the player and makes a two-stage lunge when the player is close in front. In hard mode it also
 * spits fireballs aimed at the player. The state field fz drives movement and the body animation,
 * with the body's animation-end flag gating most transitions. A separate fireSta sequence drives
 * the head, and every colour change is written to all three containers using the body's current
 * values.
 */
using UnityEngine;

public class Kaily : L2MobTask.GroundCharacter
{
	/// <summary>
	/// Horizontal distance for each attack stage: startAtack0 spreads it as a back-off away from
	/// the facing side, and startAtack1 spreads it as a lunge toward it.
	/// </summary>
	private float attackBackDist = 40.0f;

	/// <summary>
	/// Each base/hardest pair is blended by getLevelModValue in resetParameter for the current
	/// level; hardModeLevel is compared with nowGameLevel to enable fire breathing.
	/// </summary>
	public int baseWeaponPower;
	public int hardestWeaponPower;
	public int baseFirePower;
	public int hardestFirePower;
	public float baseFireSpeed;
	public float hardestFireSpeed;
	public GameObject firePrefab;
	public int hardModeLevel;

	private L2MobTask.SpriteStudioContainer headSS;
	private L2MobTask.SpriteStudioContainer bodySS;
	private L2MobTask.SpriteStudioContainer tailSS;

	/// <summary>
	/// Level-dependent values filled by resetParameter and resetActionCharacter and passed to each
	/// spawned bullet.
	/// </summary>
	private bool hardmode;
	private int firePow;
	private float fireSpd;

	/// <summary>
	/// Each id is the index of the left-facing clip; the other facing always uses id + 1.
	/// </summary>
	private int atk0Id;
	private int atk1Id;
	private int deadId;
	private int fireId;
	private int turn1Id;
	private int turn2Id;
	private int waitId;

	private GameObject fireJoint;

	/// <summary>
	/// Fire sequence: 0 idle, 1 start head animation, 2 wait for the flagged frame, 3 wait for the
	/// head animation to end.
	/// </summary>
	private int fireSta;

	/// <summary>
	/// Bob phase in degrees, advanced by degSpd each frame in states 0 to 2.
	/// </summary>
	private float deg;
	private float moveSpeed;
	private float degSpd;

	/// <summary>
	/// y_base is 15 below startPosition and is the centre of the ±20 bob; atk_base, 30 below start,
	/// is the lowest point of the lunge.
	/// </summary>
	private float y_base;
	private float atk_base;

	private float l_limit;
	private float r_limit;

	/// <summary>
	/// Facing is kept apart from MoveDirection: patrol bounces flip MoveDirection only, so the
	/// enemy can drift backwards while facing the player, and facing changes only through
	/// startTurn1.
	/// </summary>
	private L2MobTask.MoveCharacterBase.ObjectDirection lookDirection;

	private int atkCount;
	private int fireCount;
	private int fireInterval;

	public override bool groundBack()
	{
		// 死亡判定(死亡時、地面に落下させる)
		if (fz < deadSta && nowHp < 1)
		{
			// With no HP left in a state below deadSta, motion stops and fz jumps to deadSta. The
			// method always returns true.
			hSpeed = 0.0f;
			vSpeed = 0.0f;
			fz = deadSta;
		}
		return true;
	}

	/// <summary>
	/// 敵キャラのダメージ着色
	/// </summary>
	protected override void changeEnemyDamageColor()
	{
		// Damage flash: full red, zero green, keeping the body's current alpha and blue on all
		// three parts.
		float alpha = bodySS.alpha;
		headSS.setColor(alpha, 1f, 0f, bodySS.blue);
		bodySS.setColor(alpha, 1f, 0f, bodySS.blue);
		tailSS.setColor(alpha, 1f, 0f, bodySS.blue);
	}
	/// <summary>
	/// 敵キャラのダメージ色を徐々に戻す
	/// </summary>
	protected override void recoverEnemyDamageColor()
	{
		// Red and blue each drop by 0.08 per call, floored at 0. Example: red 1.0 reaches 0.04
		// after 12 calls and is clamped to 0 on the 13th. Nothing is written once both are already
		// zero.
		float num;
		float num2;
		bool flag = false;
		float alpha = bodySS.alpha;
		if (bodySS.red > 0f)
		{
			flag = true;
			num = bodySS.red - 0.08f;
			if (num < 0f)
			{
				num = 0f;
			}
		}
		else
		{
			num = 0f;
		}
		if (bodySS.blue > 0f)
		{
			flag = true;
			num2 = bodySS.blue - 0.08f;
			if (num2 < 0f)
			{
				num2 = 0f;
			}
		}
		else
		{
			num2 = 0f;
		}
		if (flag)
		{
			headSS.setColor(alpha, num, 0f, num2);
			bodySS.setColor(alpha, num, 0f, num2);
			tailSS.setColor(alpha, num, 0f, num2);
		}
	}

	// 行動処理1
	public override bool groundFirst()
	{
		float dd;
		bool ff = false;

		// Bobbing and edge bounces apply only in wait and turn states; attack, appear and death
		// states steer y themselves.
		if (fz < 3)
		{
			deg += degSpd;
			if (deg > 360f) deg -= 360;
			// Example: deg 90 gives y_base + 20, the top of the bob; deg 270 gives y_base - 20.
			actionPosition.y = y_base + 20 * Mathf.Sin(deg * Mathf.Deg2Rad);
			switch (MoveDirection)
			{
				case ObjectDirection.LEFT:
					if (actionPosition.x < l_limit)
					{
						MoveDirection = ObjectDirection.RIGHT;
						hSpeed = moveSpeed;
					}
					break;
				default:
					if (actionPosition.x > r_limit)
					{
						MoveDirection = ObjectDirection.LEFT;
						hSpeed = -moveSpeed;
					}
					break;
			}
		}
		// The clamp runs in every state before the switch, so neither lunges nor back-offs can
		// carry the enemy past the limits.
		if (actionPosition.x < l_limit) actionPosition.x = l_limit;
		if (actionPosition.x > r_limit) actionPosition.x = r_limit;

		switch (fz)
		{
			// 待機中
			case 0:
				// No turn or attack decision is made while a fire sequence is running.
				if (fireSta == 0)
				{
					Vector3 p = pl.getPlayerPositon();
					// dd > 0 means the player is to the left. Facing left, a player behind (dd <
					// 0) starts a turn, and one within 80 units in front starts an attack.
					dd = actionPosition.x - p.x;
					switch (lookDirection)
					{
						case ObjectDirection.LEFT:
							if (dd < 0) startTurn0();
							else if (dd < 80) startAtack0();
							// The counter still ticks on a frame that starts a turn or attack, and
							// a fire started here keeps running through later states. Example:
							// Speed 1 gives fireInterval 45, so fire starts on the 46th counted
							// frame.
							if (hardmode && fireSta == 0)
							{
								fireCount++;
								if (fireCount > fireInterval)
								{
									fireCount = 0;
									fireSta = 1;
								}
							}
							break;
						default:
							if (dd > 0) startTurn0();
							else if (dd > -80) startAtack0();
							if (hardmode && fireSta == 0)
							{
								fireCount++;
								if (fireCount > fireInterval)
								{
									fireCount = 0;
									fireSta = 1;
								}
							}
							break;
					}
				}
				break;

			// 待機反転1
			case 1:
				// 反転アニメ終了時
				if (bodySS.AnimeEndFlag) startTurn1();
				break;

			// 待機反転2
			case 2:
				// 反転アニメ終了時
				if (bodySS.AnimeEndFlag)
				{
					// The turn finishes with the wait animation for the new facing, and horizontal
					// motion restarts from MoveDirection.
					setWaitAnime();
					startMove();
					fz = 0;
				}
				break;

			// 攻撃反転
			case 3:
				if (bodySS.AnimeEndFlag) startAtack1();
				break;

			// 攻撃実行中
			case 4:
				// The lunge keeps its horizontal speed until atkCount, counting down from
				// startAtack1's value, goes below zero.
				if (atkCount < 0) hSpeed = 0;
				else atkCount--;
				if (actionPosition.y < atk_base)
				{
					actionPosition.y = atk_base;
					vSpeed = 0;
				}
				// 攻撃アニメ終了時
				if (bodySS.AnimeEndFlag)
				{
					switch (lookDirection)
					{
						case ObjectDirection.LEFT:
							bodySS.setCompletionAnime(waitId, 0, 30, Speed);
							break;
						default:
							bodySS.setCompletionAnime(waitId + 1, 0, 30, Speed);
							break;
					}
					// The rise back is timed to 30 / Speed frames. Example: Speed 2 gives 15
					// frames to cover the gap to y_base - 15.
					dd = Mathf.Round(30 / Speed);
					vSpeed = ((y_base - 15) - actionPosition.y) / dd;
					Debug.Log("sta 5");
					fz = 5;
				}
				break;

			// 攻撃終了中
			case 5:
				if (bodySS.AnimeEndFlag)
				{
					switch (lookDirection)
					{
						case ObjectDirection.LEFT:
							bodySS.setAnime(waitId, 0, 0, Speed);
							break;
						default:
							bodySS.setAnime(waitId + 1, 0, 0, Speed);
							break;
					}
					// After an attack, patrol resumes toward the facing side from the bottom of
					// the bob (deg 270), with the fire counter restarted.
					MoveDirection = lookDirection;
					deg = 270;
					vSpeed = 0;
					fireCount = 0;
					startMove();
					fz = 0;
				}
				break;

			// 出現中
			case 100:
				// Appearance: the enemy rises from below the view at the vSpeed set in
				// resetActionCharacter until it passes startPosition, then snaps there and starts
				// bobbing from deg 90.
				if (actionPosition.y > startPosition.y)
				{
					actionPosition.y = startPosition.y;
					zDrawOffset = 0f;
					deg = 90;
					startMove();
					fz = 0;
				}
				break;

			// 死亡
			case DeadSTANo:
				// The death clip plays on all three parts, the death sound plays, and any fire
				// sequence is cancelled.
				switch (lookDirection)
				{
					case ObjectDirection.LEFT:
						headSS.setCompletionAnime(deadId, 0, 15, Speed);
						bodySS.setCompletionAnime(deadId, 0, 15, Speed);
						tailSS.setCompletionAnime(deadId, 0, 15, Speed);
						break;
					default:
						headSS.setCompletionAnime(deadId + 1, 0, 15, Speed);
						bodySS.setCompletionAnime(deadId + 1, 0, 15, Speed);
						tailSS.setCompletionAnime(deadId + 1, 0, 15, Speed);
						break;
				}
				playSE(138, 1.0f, 1.0f);
				fireSta = 0;
				fz++;
				break;

			// 死亡中
			case DeadSTANo + 1:
				// アニメ終了時
				if (bodySS.AnimeEndFlag)
				{
					// After the death clip, the parts switch to subtractive blending with zero
					// colour before enemyDownColorChange fades them.
					taskDeadNoFlag();

					headSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
					bodySS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
					tailSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
					headSS.setColor(1f, 0f, 0f, 0f);
					bodySS.setColor(1f, 0f, 0f, 0f);
					tailSS.setColor(1f, 0f, 0f, 0f);

					switch (lookDirection)
					{
						case ObjectDirection.LEFT:
							headSS.setAnime(deadId, 1, 0, 1f);
							bodySS.setAnime(deadId, 1, 0, 1f);
							tailSS.setAnime(deadId, 1, 0, 1f);
							break;
						default:
							headSS.setAnime(deadId + 1, 1, 0, 1f);
							bodySS.setAnime(deadId + 1, 1, 0, 1f);
							tailSS.setAnime(deadId + 1, 1, 0, 1f);
							break;
					}

					fz++;
				}
				break;

			// ここから下は処理しない
			default:
				// Later states return here, so neither the fire sequence nor the container updates
				// run for them.
				return true;
		}

		// 火炎吐き処理
		bool fire_flag = false;
		switch (fireSta)
		{
			// 待機中
			case 0:
				break;

			// 火炎吐き開始
			case 1:
				switch (lookDirection)
				{
					case ObjectDirection.LEFT:
						headSS.setAnime(fireId, 1, 0, Speed);
						break;
					default:
						headSS.setAnime(fireId + 1, 1, 0, Speed);
						break;
				}
				fireSta = 2;
				break;

			// 火炎吐き中
			case 2:
				// A nonzero flag on the head animation marks the spit frame. Moving to state 3 in
				// the same step means only one bullet is spawned per sequence.
				if (headSS.getAnimeFlag(0) != 0)
				{
					fireSta = 3;
					fire_flag = true;
				}
				break;

			// 火炎吐き終了中
			case 3:
				if (headSS.AnimeEndFlag)
				{
					switch (lookDirection)
					{
						case ObjectDirection.LEFT:
							headSS.setAnime(waitId, 0, 0, Speed);
							break;
						default:
							headSS.setAnime(waitId + 1, 0, 0, Speed);
							break;
					}
					fireSta = 0;
				}
				break;

			default:
				break;
		}

		// 各SSコンテナのアップデート
		headSS.forceUpdate();
		bodySS.forceUpdate();
		tailSS.forceUpdate();

		// 火炎弾発射
		if (fire_flag)
		{
			Vector3 pl_pos = pl.getPlayerPositon();
			Vector3 joint_pos = fireJoint.transform.position;
			fire_flag = false;
			// 火炎オブジェクトを生成して
			GameObject fire_obj = Instantiate(firePrefab, joint_pos, Quaternion.identity) as GameObject;
			// そのスクリプトを取得し
			StraitEnemyBullet fire_tama = fire_obj.GetComponent<StraitEnemyBullet>();
			// 発射音
			playSE(9, 1.0f, 0.9f);
			// プレイヤーの位置から発射角度を決め
			float ang = Mathf.Atan2(pl_pos.y + 10 - joint_pos.y, pl_pos.x - joint_pos.x);
			// 初期化
			fire_tama.initTask();
			// 弾種別を指定
			fire_tama.setBulletParameter(firePow, fireSpd * 3, fireSpd, ang, "fire", false);
		}

		return true;
	}

	private void setWaitAnime()
	{
		switch (lookDirection)
		{
			case ObjectDirection.LEFT:
				bodySS.setAnime(waitId, 0, 0, Speed);
				headSS.setAnime(waitId, 0, 0, Speed);
				tailSS.setAnime(waitId, 0, 0, Speed);
				break;
			default:
				bodySS.setAnime(waitId + 1, 0, 0, Speed);
				headSS.setAnime(waitId + 1, 0, 0, Speed);
				tailSS.setAnime(waitId + 1, 0, 0, Speed);
				break;
		}
	}

	private void startMove()
	{
		switch (MoveDirection)
		{
			case ObjectDirection.LEFT:
				hSpeed = -moveSpeed;
				break;
			default:
				hSpeed = moveSpeed;
				break;
		}
	}

	private void startAtack0()
	{
		// Back-off phase. Example: Speed 1 gives cnt 60, so the body rises toward y_base + 15 over
		// 60 frames and drifts 40/60 ≈ 0.67 per frame away from its facing. Only the body gets the
		// attack clip.
		int cnt = (int)Mathf.Round(60 / Speed);
		vSpeed = ((y_base + 15) - actionPosition.y) / cnt;
		hSpeed = attackBackDist / cnt;
		switch (lookDirection)
		{
			case ObjectDirection.LEFT:
				bodySS.setAnime(atk0Id, 1, 0, Speed);
				break;
			default:
				hSpeed *= -1;
				bodySS.setAnime(atk0Id + 1, 1, 0, Speed);
				break;
		}

		fz = 3;
	}

	private void startAtack1()
	{
		// Lunge phase. Example: Speed 1 gives 9 frames to drop to atk_base while moving 40/9 ≈ 4.4
		// per frame toward the facing side.
		atkCount = (int)Mathf.Round(9 / Speed);
		vSpeed = (atk_base - actionPosition.y) / atkCount;
		hSpeed = attackBackDist / atkCount;
		switch (lookDirection)
		{
			case ObjectDirection.LEFT:
				hSpeed *= -1;
				bodySS.setAnime(atk1Id, 1, 0, Speed);
				break;
			default:
				bodySS.setAnime(atk1Id + 1, 1, 0, Speed);
				break;
		}

		fz = 4;
	}

	private void startTurn0 ()
	{
		// First half of a turn: facing is unchanged here, and the clip is chosen from the current
		// facing.
		int ani_id = turn1Id;
		switch (lookDirection)
		{
			case ObjectDirection.LEFT:
				break;
			default:
				ani_id++;
				break;
		}
		headSS.setAnime(ani_id, 1, 0, Speed);
		bodySS.setAnime(ani_id, 1, 0, Speed);
		tailSS.setAnime(ani_id, 1, 0, Speed);
		fz = 1;
	}

	private void startTurn1()
	{
		// Second half of the turn: the clip index comes from the old facing, then lookDirection is
		// flipped.
		int ani_id = turn2Id;
		switch (lookDirection)
		{
			case ObjectDirection.LEFT:
				lookDirection = ObjectDirection.RIGHT;
				break;
			default:
				lookDirection = ObjectDirection.LEFT;
				ani_id++;
				break;
		}
		headSS.setAnime(ani_id, 1, 0, Speed);
		bodySS.setAnime(ani_id, 1, 0, Speed);
		tailSS.setAnime(ani_id, 1, 0, Speed);

		fz = 2;
	}

	/// <summary>
	/// 敵キャラの死亡時の色合い変更処理
	/// </summary>
	protected override void enemyDownColorChange()
	{
		// Particles are stopped and counted each call. Alpha falls by 0.034 per call while colour
		// moves toward white by 0.08 and the body sinks 0.35.
		float cRGBA;
		// 今のアルファを取得
		float alpha = bodySS.alpha;
		// ※リストのパーティクルシステムの再生を止める
		int pcnt = 0;
		for (int i = 0; i < ptclCnt; i++)
		{
			if (mcParticles[i].isPlaying) mcParticles[i].Stop(true);
			pcnt += mcParticles[i].particleCount;
		}
		// アルファが残っていたら
		if (alpha > 0)
		{
			// Example: from alpha 1, after 29 calls alpha is 0.014. On the next call the result
			// would be negative, so nothing is written. Each later call then only waits for the
			// particle count to reach zero before taskOut.
			alpha -= 0.034f;
			// 色が一旦ベースカラーに戻ります
			if (alpha > 0)
			{
				cRGBA = bodySS.red;
				if (cRGBA < 1.0f)
				{
					cRGBA = bodySS.red + 0.08f;
					if (cRGBA > 1.0f) cRGBA = 1.0f;
				}
				// ゆっくり沈む
				actionPosition.y -= 0.35f;

				headSS.setColor(alpha, cRGBA, cRGBA, cRGBA);
				bodySS.setColor(alpha, cRGBA, cRGBA, cRGBA);
				tailSS.setColor(alpha, cRGBA, cRGBA, cRGBA);
			}
			else if (pcnt < 1)
			{
				taskOut();
			}
		}
		else if (pcnt < 1)
		{
			taskOut();
		}
	}

	// タスク生成時の1回だけ処理が必要な時、ここに記述する
	public override void groundInit()
	{
		pl = sys.getPlayer();

		// Zero gravity lets the bob and attack speeds fully control vertical motion.
		gravity = 0.0f;
		width = 30;
		height = 60;

		headSS = SSContainers[0];
		bodySS = SSContainers[1];
		tailSS = SSContainers[2];

		headSS.initSSData();
		bodySS.initSSData();
		tailSS.initSSData();

		headSS.startColorBlend();
		bodySS.startColorBlend();
		tailSS.startColorBlend();

		headSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		tailSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		headSS.setColor(1f, 0f, 0f, 0f);
		bodySS.setColor(1f, 0f, 0f, 0f);
		tailSS.setColor(1f, 0f, 0f, 0f);

		atk0Id = bodySS.getAnimeIndexNo("attack0L");
		atk1Id = bodySS.getAnimeIndexNo("attack1L");
		deadId = bodySS.getAnimeIndexNo("deadL");
		fireId = bodySS.getAnimeIndexNo("fireL");
		turn1Id = bodySS.getAnimeIndexNo("turn1L");
		turn2Id = bodySS.getAnimeIndexNo("turn2L");
		waitId = bodySS.getAnimeIndexNo("waitL");

		fireJoint = headSS.getPartsJointObject("fire");

		RaycastHit rayh;
		// When the ray finds ground, the home height becomes 50 above the hit point; the bob and
		// attack bases are derived from it.
		if (L2Base.L2Math.MyRayCast(ref startPosition, 2, out rayh, 200f, true))
		{
			startPosition.y = rayh.point.y + 50f;
		}
		y_base = startPosition.y - 15f;
		atk_base = startPosition.y - 30f;

		Vector3 wk = tailSS.MyObject.transform.localPosition;
		wk.z += 10f;
		tailSS.MyObject.transform.localPosition = wk;

		// Patrol limits sit 80 units inside each side of the view.
		l_limit = myView.LimitLeft + 20 + 60;
		r_limit = myView.LimitRight - 20 - 60;

		bodySS.setTargetRoot(headSS);
	}

	// 再出現前の必ず1回行う処理が必要な時、ここに記述する
	protected override bool resetParameter()
	{
		// 基底クラスの値をセットする
		if (base.resetParameter())
		{
			// モード限定値をセットする
			firePow = this.getLevelModValue(baseFirePower, hardestFirePower);
			// Returns false when the base reset fails, which resetActionCharacter treats as
			// removing the task.
			fireSpd = this.getLevelModValue(baseFireSpeed, hardestFireSpeed);
			weaponAttackPower = this.getLevelModValue(baseWeaponPower, hardestWeaponPower);
			return true;
		}

		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		// A total reset sets HP to 1 so the enemy reappears even if it had died; otherwise zero HP
		// removes the task.
		if (total_reset) nowHp = 1;

		if (nowHp > 0)
		{
			if (resetParameter())
			{
				hardmode = (nowGameLevel >= hardModeLevel);
				fz = 0;

				deg = 90;
				// Rates scale with Speed. Example: Speed 1 gives 3 degrees per frame (a 120-frame
				// bob) and a patrol speed of 0.7.
				degSpd = 360 / (120 * Speed);
				moveSpeed = 0.7f * Speed;

				atkCount = 0;
				fireCount = 0;
				fireInterval = (int)Mathf.Round(45 / Speed);

				// The enemy starts one height below the view bottom and climbs in state 100 at
				// 1.45 per frame.
				actionPosition.y = myView.ViewBottom - height;

				// SSアニメの開始
				headSS.setAnimeActive(true);
				bodySS.setAnimeActive(true);
				tailSS.setAnimeActive(true);

				headSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				bodySS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				tailSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

				// ロケーションモードの設定
				locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.SCCHECK_MOVE_TO_DOWN;
				// 向きだけを再セットする
				lookDirection = MoveDirection;
				// 待機アニメ
				setWaitAnime();
				// 出現状態へ移行
				fz = 100;
				zDrawOffset = 10f;
				hSpeed = 0f;
				vSpeed = 1.45f;
			}
			else
			{
				taskOut();
			}
		}
		else
		{
			taskOut();
		}
	}

	// このタスクを消滅させる時は、必ずここを通る
	public override void Final()
	{
		// Colour blending is released and references cleared before the base teardown.
		headSS.destroyColorBlend();
		bodySS.destroyColorBlend();
		tailSS.destroyColorBlend();
		headSS = null;
		bodySS = null;
		tailSS = null;

		fireJoint = null;

		base.Final();
	}
}
