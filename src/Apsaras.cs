/*
 * Drives a floating enemy that patrols left and right, bobbing 5 units on a sine wave, and summons
 * three orbiting ghosts when checkPlayerInSight reports the player. fz holds the state: 0 walks,
 * and 1 and 2 turn at a back hit or the view edge. State 3 spins the ghosts around the body until
 * the attack animation ends, then releases them with an attack order. State 4 waits freezFrame
 * frames before walking again. groundBack moves to deadSta when HP runs out, and groundFirst plays
 * the death once at DeadSTANo.
 */
using UnityEngine;

public class Apsaras : L2MobTask.GroundCharacter {

	private L2MobTask.SpriteStudioContainer bodySS;
	/// <summary>
	/// Level-scaled values passed to each ghost through setGhostParameter.
	/// </summary>
	private int GhostHp = 0, GhostPower = 0;
	private float GhostSpeed = 0;
	private int attackID, deadID, turnID, turnEndID, walkID;
	private Vector3 sightPointA, sightPointB, sightScale, nowSightA, nowSightB;
	private Vector3 basePosition;
	private float vDeg;
	private float baseY, targetY;	// y地点ターゲット
	private float moveSpeed, maxSpeed;

	public int BaseGhostHp = 0, HardestGhostHp = 0;
	public int BaseGhostPower = 0, HardestGhostPower = 0;
	public float BaseGhostSpeed = 0f, HardestGhostSpeed = 0f;
	public GameObject GhostPrefab;		// 本体と併用可能なプレハブ

	/// <summary>
	/// Orbit angle in degrees and orbit radius shared by all three ghosts in state 3.
	/// </summary>
	private float ghostDeg, ghostDest;
	/// <summary>
	/// Slots for the current summon; state 3 skips empty slots, and slots are emptied once ghosts
	/// receive their attack order.
	/// </summary>
	private ApsarasGhost[] ghosts;
	private int actionCount, freezFrame;

	/// <summary>
	/// freezFrame scales the post-attack pause with Speed: Speed 1.5 gives round(180 / 1.5) = 120
	/// frames, and a Speed of 0 or less falls back to 180.
	/// </summary>
	protected override bool resetParameter() {
		if (base.resetParameter()) {
			GhostHp = getLevelModValue(BaseGhostHp, HardestGhostHp);
			GhostPower = getLevelModValue(BaseGhostPower, HardestGhostPower);
			GhostSpeed = getLevelModValue(BaseGhostSpeed, HardestGhostSpeed);
			if (Speed > 0) {
				freezFrame = (int)Mathf.Round(180f / Speed);
			} else {
				freezFrame = 180;
			}
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset) {
		if (total_reset) {
			nowHp = 1;
		}
		if (nowHp > 0) {
			// Slots are emptied first so an earlier summon is no longer moved or ordered.
			ghosts[0] = null;
			ghosts[1] = null;
			ghosts[2] = null;

			if (resetParameter() == true) {
				// スピード調整
				maxSpeed = moveSpeed = 0.325f * Speed;
				fz = 0;
				actionCount = 0;
				bodySS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
				bodySS.setAnimeActive(true);
				MoveDirection = InitDirection;
				basePosition = actionPosition = startPosition;
				vDeg = 0;

				// 移動方向セット
				setMoveParameter();
			}
		} else {
			taskOut();
		}
	}

	/// <summary>
	/// Returns to walking (state 0) in MoveDirection, with hSpeed signed by direction.
	/// </summary>
	private void setMoveParameter() {
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			bodySS.setAnime(walkID, 0, 0, Speed);
			hSpeed = moveSpeed * -1;
			break;
		case ObjectDirection.RIGHT:
			bodySS.setAnime(walkID+1, 0, 0, Speed);
			hSpeed = moveSpeed * 1;
			break;
		}
		targetY = baseY;
		fz = 0;
	}

	/// <summary>
	/// Stops and plays the first turn animation; unlike the other pairs, the left-facing case uses
	/// turnID + 1.
	/// </summary>
	private void startTurn() {
		hSpeed = 0;
		fz = 1;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			bodySS.setAnime(turnID+1, 1, 0, Speed);
			break;
		case ObjectDirection.RIGHT:
			bodySS.setAnime(turnID, 1, 0, Speed);
			break;
		}
	}

	public override void groundInit() {
		ghosts = new ApsarasGhost[3];
		resetParameter();
		bodySS = SSContainers[0];
		bodySS.startColorBlend();
		bodySS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		attackID = bodySS.getAnimeIndexNo("attackL");
		deadID = bodySS.getAnimeIndexNo("deadL");
		turnID = bodySS.getAnimeIndexNo("turnL");
		turnEndID = bodySS.getAnimeIndexNo("turnEndL");
		walkID = bodySS.getAnimeIndexNo("walkL");

		// With radius 80, sightPointA ≈ (-75.2, -27.4) and sightPointB ≈ (-13.9, -78.8).
		float re = 80.0f;
		float deg;
		preLocMode = locMode = LocationMode.VIEW_INOUT;
		deg = -160.0f * Mathf.Deg2Rad;
		sightPointA = new Vector3(re * Mathf.Cos(deg), re * Mathf.Sin(deg), 0.0f);
		deg = -100.0f * Mathf.Deg2Rad;
		sightPointB = new Vector3(re * Mathf.Cos(deg), re * Mathf.Sin(deg), 0.0f);
		sightScale = new Vector3(-1.0f, 1.0f, 1.0f);
		pl = sys.getPlayer();
		width = 20.0f;
		height = 40.0f;
		nowHp = 1;				// 生存フラグ

		// Depth is fixed from the start position against the scroll front plane; baseY keeps the
		// start height.
		zDrawOffset = getL2Core().ScrollSystem.FrontZ - startPosition.z;
		baseY = startPosition.y;
	}

	/// <summary>
	/// Clears every slot holding gh so later state-3 loops skip it; a ghost absent from the slots
	/// is ignored.
	/// </summary>
	public void deleteGhost(ApsarasGhost gh) {
		for (int i = 0;i < 3;++i) {
			if (ghosts[i] == gh)
				ghosts[i] = null;
		}
	}

	public override bool groundFirst() {
		// Runs once on entering DeadSTANo: marks the task dead, applies the damage color, plays
		// the facing death animation and halts, then advances so later frames return early.
		if (fz == DeadSTANo) {	// 死んだとき一回だけの処理
			taskDead();
			changeEnemyDamageColor();

			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				bodySS.setAnime(deadID, 1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				bodySS.setAnime(deadID+1, 1, 0, Speed);
				break;
			}

			getL2Core().seManager.playSE(gameObject, 137, 1f, 1.5f);
			hSpeed = 0f;
			vSpeed = 0f;
			++fz;
			return true;
		}
		if (fz > DeadSTANo)	// 死亡演出は何もしない
			return true;

		// vDeg advances 3° per frame and wraps to 0 after 357, a 120-frame bob cycle; it freezes
		// once HP is gone.
		if (nowHp > 0)
			vDeg = (vDeg > 354) ? 0 : vDeg + 3f;

		// x follows whatever actionPosition holds, while y is rebuilt from basePosition.y every
		// frame, so the bob is the only vertical motion this class applies.
		basePosition.x = actionPosition.x;
		switch (fz) {
		case 0:
			// Sighting the player stops the walk and spawns three ghosts at the body, each linked
			// back through setGhostParameter. Otherwise, a back hit or coming within 40 units of
			// the facing edge starts a turn.
			if (checkPlayerInSight(200f)) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:	// 左方向に
					bodySS.setAnime(attackID, 1, 0, Speed);
					break;
				default:	// 右方向に
					bodySS.setAnime(attackID+1, 1, 0, Speed);
					break;
				}
				hSpeed = 0.0f;
				GameObject ghb;
				for (int i = 0;i < 3;++i) {
					ghb = Instantiate(GhostPrefab, transform.position, Quaternion.identity) as GameObject;
					ghosts[i] = ghb.GetComponent<ApsarasGhost>();
					ghosts[i].initTask(5);
					ghosts[i].setGhostParameter(this, GhostHp, GhostPower, GhostSpeed);
				}
				getL2Core().seManager.playSE(gameObject, 111, 0.9f, 1.4f);
				actionCount = 0;
				fz = 3;
			} else if (backHit) {
				startTurn ();
			} else {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:	// 左方向
					if (basePosition.x < myView.LimitLeft + 40) {		// 左端回避
						startTurn ();
					}
					break;
				default:					// 右方向
					if (basePosition.x > myView.LimitRight - 40) {		// 右端回避
						startTurn ();
					}
					break;
				}
			}
			break;
		case 1:	// 方向転換開始
			if (bodySS.AnimeEndFlag) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:	// 左方向
					MoveDirection = ObjectDirection.RIGHT;
					bodySS.setAnime(turnEndID+1, 1, 0, Speed);
					break;
				default:					// 右方向
					MoveDirection = ObjectDirection.LEFT;
					bodySS.setAnime(turnEndID, 1, 0, Speed);
					break;
				}
				fz = 2;
			}
			break;
		case 2:	// 方向転換完了
			if (bodySS.AnimeEndFlag) {
				actionCount = 0;
				setMoveParameter();
			}
			break;
		case 3:	// ゴーストが浮遊する
			switch (MoveDirection) {
			case ObjectDirection.LEFT:	// 左方向
				// The orbit turns 12° per frame, one lap in 30 frames, with direction following
				// the facing; the three ghosts sit 120° apart.
				ghostDeg += 360f/30f;
				ghostDeg = ghostDeg > 360f ? ghostDeg - 360f : ghostDeg;
				break;
			default:					// 右方向
				ghostDeg -= 360f/30f;
				ghostDeg = ghostDeg < 0f ? ghostDeg + 360f : ghostDeg;
				break;
			}
			// The radius closes 2.5% of its gap to 40 each frame; from 0 it reaches 1.0, then
			// 1.975.
			ghostDest += (40f - ghostDest) * 0.025f;
			for (int i = 0;i < 3;++i) {
				if (ghosts[i] != null)
					ghosts[i].setRotatePosition((ghostDeg + (i * 120f)) * Mathf.Deg2Rad, ghostDest);
			}
			++actionCount;
			if (bodySS.AnimeEndFlag) {
				fz = 4;
				actionCount = 0;
				for (int i = 0;i < 3;++i) {
					// Each released ghost leaves its slot, so the body no longer steers it.
					if (ghosts[i] != null) {
						ghosts[i].setAttackOrder();
						ghosts[i] = null;
					}
				}
				// 攻撃サウンドを鳴らす
				getL2Core().seManager.playSE(gameObject, 166, 1.0f, 1.2f);
			}
			break;
		case 4:
			++actionCount;
			// Walking resumes after freezFrame + 1 frames.
			if (actionCount > freezFrame) {
				actionCount = 0;
				targetY = baseY;
				setMoveParameter();
			}
			break;
		}
		actionPosition.x = basePosition.x;
		actionPosition.y = (basePosition.y + 5f * Mathf.Sin(vDeg * Mathf.Deg2Rad));

		return true;
	}

	// 地面上を動く描画演出(表面裏面ともに処理が変わるだけで共通)
	public override bool groundBack() {
		// Moves to deadSta once HP is gone, but never again after the death states begin.
		if (fz < deadSta) {
			if (nowHp < 1) {
				fz = deadSta;
			}
		}
		return true;
	}

	/// <summary>
	/// Drops references only; ghost objects already spawned are not destroyed here.
	/// </summary>
	public override void Final() {
		GhostPrefab = null;
		bodySS = null;
		for (int i = 0;i < ghosts.Length;++i) {
			ghosts[i] = null;
		}
		base.Final();
	}
}
