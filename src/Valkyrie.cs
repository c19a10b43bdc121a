/*
 * An enemy that patrols sideways along a bobbing height band and turns near the view edge. When
 * the player enters a triangular sight area below and ahead of it, it backs off, spawns three
 * ghosts that circle it, and then orders them to attack. groundFirst drives this each frame as a
 * state machine on fz: 0 walk, 1 turn, 2 wind-up, 3 orbit, 4 cool-down. It works on basePosition
 * and writes the result to actionPosition with a sine bob. groundInit must run before any reset
 * because it creates the ghost array, the animation IDs and the sight points.
 */
using UnityEngine;
using L2MobTask;

public class Valkyrie : GroundCharacter
{
	////////////////////////
	//外部設定
	public int BaseGhostHp, HardestGhostHp;	//ゴーストのHP
	public int BaseGhostPower, HardestGhostPower;	//ゴーストの攻撃力
	public float BaseGhostSpeed, HardestGhostSpeed;		//ゴーストのスピード

	public GameObject GhostPrefab;		//ゴーストのプレハブ

	//ゴーストのパラメータ
	private int GhostHp;
	private int GhostPower;
	private float GhostSpeed;

	//SS
	private SpriteStudioContainer bodySS;
	//モーション
	private int attackBackID, attackLID, attackRID, attackPreID, deadID, turnID, walkID;

	//視界関連
	private Vector3 sightPointA, sightPointB, sightScale;
	private Vector3 nowSightA, nowSightB;

	//処理用
	private Vector3 basePosition;
	private float vDeg, baseY, topY, bottomY, targetX, targetY, moveSpeed;
	private float ghostDeg, ghostDest;
	private ValkyrieGhost[] ghosts;
	private int actionCount;

	//6章テスト用
	private float backupTopY, backupBottomY, backupBaseY;

	//L2内部関数//////////////////

	//カメラに映った時のリセット
	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			// Ghost stats are derived from the Base/Hardest pairs only when the base reset
			// succeeds, and are passed to each ghost when it spawns in state 2.
			GhostHp = getLevelModValue(BaseGhostHp, HardestGhostHp);
			GhostPower = getLevelModValue(BaseGhostPower, HardestGhostPower);
			GhostSpeed = getLevelModValue(BaseGhostSpeed, HardestGhostSpeed);
			return true;
		}
		return false;
	}


	//オブジェクトのリセット
	public override void resetActionCharacter(bool total_reset)
	{
		// Setting nowHp to 1 sends a total reset down the live branch; otherwise a character with
		// no HP left is taken out.
		if (total_reset) nowHp = 1;	//死んだ状態から始める
		if (nowHp > 0)
		{
			// Only the references are cleared here; any ghost objects already spawned are left as
			// they are.
			ghosts [0] = null;
			ghosts [1] = null;
			ghosts [2] = null;
			if (resetParameter())
			{
				// For example, Speed 2 gives a walking hSpeed of 1.5.
				moveSpeed = 0.75f * Speed;
				fz = 0;
				actionCount = 0;
				bodySS.setColor(1f, 0f, 0f, 0f);
				bodySS.setAnimeActive(true);
				MoveDirection = InitDirection;
				basePosition = actionPosition = startPosition;
				vDeg = 0f;
				setMoveParameter();
				setNowSight();
			}
			else
			{
				//再配置不要
				taskOut();
			}
		}
		else
		{
			//再配置必要
			taskOut();
		}
	}


	//移動パラメータ設定
	private void setMoveParameter()
	{
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			// Right-facing animations are taken as the index just after the left-facing one.
			bodySS.setAnime(walkID, 0, 0, Speed);
			hSpeed = moveSpeed * -1f;
			break;
		default:	//RIGHT
			bodySS.setAnime(walkID + 1, 0, 0, Speed);
			hSpeed = moveSpeed * 1f;
			break;
		}
		// Aims the walk state's 2% easing back at the patrol height.
		targetY = baseY;
		fz = 0;
	}


	//ターン開始セット
	private void startTurn()
	{
		// Stops and enters state 1, which waits for this animation to end before it flips
		// direction.
		hSpeed = 0f;
		fz = 1;
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			bodySS.setAnime(turnID, 1, 0, Speed);
			break;
		default:	//RIGHT
			bodySS.setAnime(turnID + 1, 1, 0, Speed);
			break;
		}
	}


	//OBJのイニシャライズ
	public override void groundInit()
	{
		// Must exist before resetActionCharacter or deleteGhost index it.
		ghosts = new ValkyrieGhost[3]{ null, null, null };
		resetParameter();

		bodySS = SSContainers[0];

		bodySS.startColorBlend();
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

		attackBackID = bodySS.getAnimeIndexNo("attackBackL");
		attackLID = bodySS.getAnimeIndexNo("attackL");
		attackRID = bodySS.getAnimeIndexNo("attackR");
		attackPreID = bodySS.getAnimeIndexNo("attackPreL");
		deadID = bodySS.getAnimeIndexNo("deadL");
		turnID = bodySS.getAnimeIndexNo("turnL");
		walkID = bodySS.getAnimeIndexNo("walkL");

		float angle;
		float range = 80f;

		locMode = preLocMode = LocationMode.ALWAYS_FRONT;

		// The sight triangle has its apex at the body and reaches 80 units out. A is about (-75.2,
		// -27.4) and B about (-13.9, -78.8), so it covers the area down and to the left.
		angle = -160f * Mathf.Deg2Rad;
		sightPointA = new Vector3(range * Mathf.Cos(angle), range * Mathf.Sin(angle), 0f);
		angle = -100f * Mathf.Deg2Rad;
		sightPointB = new Vector3(range * Mathf.Cos(angle), range * Mathf.Sin(angle), 0f);

		// Mirrors x so the triangle faces forward when moving right.
		sightScale = new Vector3(-1f, 1f, 1f);

		pl = sys.getPlayer();
		width = 20f;
		height = 40f;

		//基本移動位置
		backupBaseY = baseY = startPosition.y;
		backupTopY = topY = baseY + 40f;
		backupBottomY = bottomY = baseY - 40f;

		if (topY > myView.LimitTop - 40f)
			topY = myView.LimitTop - 40f;
		if (bottomY < myView.LimitBottom)
			bottomY = myView.LimitBottom;

		zDrawOffset = getL2Core().ScrollSystem.FrontZ - startPosition.z;

		// Starts alive so the first reset spawns it instead of taking it out.
		nowHp = 1;
	}

	private void setNowSight()
	{
		switch (MoveDirection)
		{
		case ObjectDirection.LEFT:
			nowSightA = sightPointA;
			nowSightB = sightPointB;
			break;
		default:	//RIGHT
			Matrix4x4 vecMatrix = Matrix4x4.identity;
			vecMatrix.SetTRS(Vector3.zero, Quaternion.identity, sightScale);
			nowSightA = vecMatrix.MultiplyPoint(sightPointA);
			nowSightB = vecMatrix.MultiplyPoint(sightPointB);
			break;
		}
	}


	//プレイヤーが視界内にいる判定
	private bool checkInSightPlayer()
	{
		Matrix4x4 vecMatrix;
		// Moves the player into local coordinates whose origin is 20 above actionPosition, where
		// the triangle's apex sits.
		Vector3 revVec = actionPosition * -1f;
		revVec.y -= 20f;
		vecMatrix = Matrix4x4.identity;
		vecMatrix.SetTRS(revVec, Quaternion.identity, Vector3.one);
		Vector3 plPos = vecMatrix.MultiplyPoint(pl.getPlayerPositon());

		Vector3 vecA = plPos - nowSightA;
		Vector3 vecB = nowSightB - nowSightA;
		Vector3 vecC = plPos - nowSightB;
		Vector3 subVecB = -1f * nowSightB;

		// Uses cross products of the edges O→A, A→B and B→O with the point. All of the same sign
		// means inside; a point on an edge counts as outside. With A and B facing left, the point
		// (-30, -40) gives about 2186, 1551 and 1808, so it is inside.
		float crossAB = nowSightA.x * vecA.y - nowSightA.y * vecA.x;
		float crossBC = vecB.x * vecC.y - vecB.y * vecC.x;
		float crossCO = subVecB.x * plPos.y - subVecB.y * plPos.x;

		if ((crossAB < 0f && crossBC < 0f && crossCO < 0f) || 
			(crossAB > 0f && crossBC > 0f && crossCO > 0f))
		{
			return true;
		}
		return false;
	}


	//気弾削除処理受付
	public void deleteGhost(ValkyrieGhost gh)
	{
		// After an attack order, the slots are already null, so calls made after that match
		// nothing.
		for (int i = 0; i < 3; i++)
		{
			if (ghosts[i] == gh)
				ghosts[i] = null;
		}
	}

	//6章テスト用1倍/2倍
	public override void resetStartPosition(bool flip)
	{
		base.resetStartPosition(flip);
		if (flip)
		{
			// Mirrors the band about y = 0, so top and bottom swap. Base 100, top 140 and bottom
			// 60 become -100, -60 and -140.
			topY = backupBottomY * -1f;
			bottomY = backupTopY * -1f;
			baseY = backupBaseY * -1f;
		}
		else
		{
			topY = backupTopY;
			bottomY = backupBottomY;
			baseY = backupBaseY;
		}
	}

	//GroundCharacter内部関数//////////////////


	//前処理（戻り値がfalseのとき、オブジェクト削除）
	public override bool groundFirst()
	{
		// The first frame at DeadSTANo plays the death animation and stops movement. fz++ keeps
		// this from running again, and any higher fz only idles.
		if (fz == DeadSTANo)
		{
			taskDead();
			switch (MoveDirection)
			{
			case ObjectDirection.LEFT:
				bodySS.setAnime(deadID, 1, 0, Speed);
				break;
			default:	//RIGHT
				bodySS.setAnime(deadID + 1, 1, 0, Speed);
				break;
			}
			getL2Core().seManager.playSE(gameObject, L2SoundManager.DEFINE.DEAD_SYSTEM, 1f, 1.5f);
			hSpeed = 0f;	//移動禁止
			vSpeed = 0f;	//移動禁止
			changeEnemyDamageColor();
			fz++;
			return true;
		}
		else if (fz > DeadSTANo)
		{	//Stateが復活に伴い異常値になった場合
			return true;
		}

		if (nowHp > 0)
		{
			// Steps 3° per frame and wraps from 357 to 0, so the bob repeats every 120 frames.
			vDeg = (vDeg > 354f) ? 0f : vDeg + 3f;
		}

		// Only x is reloaded from actionPosition. y stays in basePosition so the bob added at the
		// end does not build up.
		basePosition.x = actionPosition.x;
		switch (fz)
		{
		case 0:
			if (checkInSightPlayer())
			{
				switch (MoveDirection)
				{
				case ObjectDirection.LEFT:
					// Backs off 120 units against its facing, staying 20 inside the view. It then
					// heads for topY if it is above the player and bottomY if it is not.
					targetX = basePosition.x + 120f;
					if (targetX > currentView.LimitRight - 20f)
						targetX = currentView.LimitRight - 20f;
					bodySS.setAnime(attackPreID, 1, 0, Speed);
					break;
				default:	//RIGHT
					targetX = basePosition.x - 120f;
					if (targetX < currentView.LimitLeft + 20f)
						targetX = currentView.LimitLeft + 20f;
					bodySS.setAnime(attackPreID + 1, 1, 0, Speed);
					break;
				}
				hSpeed = 0f;
				if (basePosition.y > pl.getPlayerPositon().y)
					targetY = topY;
				else
					targetY = bottomY;
				actionCount = 0;
				fz = 2;
			}
			else
			{
				switch (MoveDirection)
				{
				case ObjectDirection.LEFT:
					if (basePosition.x < myView.LimitLeft + 40)
						startTurn();
					break;
				default:
					if (basePosition.x > myView.LimitRight - 40)
						startTurn();
					break;
				}
				// Eases 2% of the remaining gap per frame.
				basePosition.y += (targetY - basePosition.y) * 0.02f;
			}
			break;
		case 1:	//方向転換
			if (bodySS.AnimeEndFlag)
			{
				switch (MoveDirection)
				{
				case ObjectDirection.LEFT:
					MoveDirection = ObjectDirection.RIGHT;
					break;
				default:
					MoveDirection = ObjectDirection.LEFT;
					break;
				}
				setNowSight();
				setMoveParameter();
			}
			basePosition.y += (targetY - basePosition.y) * 0.02f;
			break;
		case 2:	//キャラ中央でストップ
			// Ghosts spawn only once the wind-up animation has finished.
			if (bodySS.AnimeEndFlag)
			{
				fz = 3;
				actionCount = 0;
				switch (MoveDirection)
				{
				case ObjectDirection.LEFT:
					bodySS.setAnime(attackBackID, 0, 0, Speed);
					break;
				default:
					bodySS.setAnime(attackBackID + 1, 0, 0, Speed);
					break;
				}
				//気弾生成
				GameObject gObj;
				for (int i = 0; i < 3; i++)
				{
					gObj = Instantiate(GhostPrefab, transform.position, Quaternion.identity);
					ghosts[i] = gObj.GetComponent<ValkyrieGhost>();
					ghosts[i].initTask((int)L2Task.ENTRY_TASKNUM.ENEMY_SHOT);
					// Each ghost gets its slot index and this owner.
					ghosts[i].setGhostParameter(this, i, GhostHp, GhostPower, GhostSpeed);
				}
				getL2Core().seManager.playSE(gameObject, L2SoundManager.DEFINE.DAP_IN, 0.9f, 1.4f);
			}
			basePosition.x += (targetX - basePosition.x) * 0.07f;
			basePosition.y += (targetY - basePosition.y) * 0.07f;
			break;
		case 3:
			switch (MoveDirection)
			{
			case ObjectDirection.LEFT:
				// Ghosts turn 12° per frame, kept 120° apart. The radius eases toward 40 by 2.5%
				// of the gap per frame.
				ghostDeg += 12f;
				ghostDeg = (ghostDeg > 360f) ? ghostDeg - 360f : ghostDeg;
				break;
			default:
				ghostDeg -= 12f;
				ghostDeg = (ghostDeg < 0f) ? ghostDeg + 360f : ghostDeg;
				break;
			}
			ghostDest += (40f - ghostDest) * 0.025f;
			for (int i = 0; i < 3; i++)
			{
				if (ghosts[i] != null)
				{
					ghosts[i].setRotatePosition((ghostDeg + i * 120f) * Mathf.Deg2Rad, ghostDest);
				}
			}
			actionCount++;
			// After 61 orbit frames the ghosts are ordered to attack and released; the references
			// are dropped.
			if (actionCount > 60)
			{
				fz = 4;
				actionCount = 0;
				switch (MoveDirection)
				{
				case ObjectDirection.LEFT:
					bodySS.setAnime(attackLID, 0, 0, Speed);
					break;
				default:
					bodySS.setAnime(attackRID, 0, 0, Speed);
					break;
				}
				for (int i = 0; i < 3; i++)
				{
					if (ghosts[i] != null)
					{
						ghosts[i].setAttackOrder();
						ghosts[i] = null;
					}
				}
				getL2Core().seManager.playSE(gameObject, L2SoundManager.DEFINE.SPEAR_ATTACK, 1f, 1.2f);
			}
			basePosition.x += (targetX - basePosition.x) * 0.07f;
			basePosition.y += (targetY - basePosition.y) * 0.07f;
			break;
		case 4:
			actionCount++;
			// After a 61-frame cool-down, it winds up again if the player is still in sight, or
			// goes back to walking at baseY if not.
			if (actionCount > 60)
			{
				actionCount = 0;
				if (checkInSightPlayer())
				{
					switch (MoveDirection)
					{
					case ObjectDirection.LEFT:
						bodySS.setAnime(attackPreID, 1, 0, Speed);
						break;
					default:	//RIGHT
						bodySS.setAnime(attackPreID + 1, 1, 0, Speed);
						break;
					}
					fz = 2;
				}
				else
				{
					targetY = baseY;
					setMoveParameter();
				}
			}
			break;
		}
		actionPosition.x = basePosition.x;
		// Adds a ±5 unit vertical bob from vDeg.
		actionPosition.y = basePosition.y + 5f * Mathf.Sin(vDeg * Mathf.Deg2Rad);

		return true;
	}

	//後処理（戻り値は基本的に無視して良い）
	public override bool groundBack()
	{
		// Turns HP loss into the death state that groundFirst handles on the next frame.
		if (nowHp < 1 && fz < deadSta)
		{
			fz = deadSta;
		}
		return true;
	}
	public override void Final()
	{
		// Drops held references, including any ghosts not yet released.
		GhostPrefab = null;
		bodySS = null;
		for (int i = 0; i < ghosts.Length; i++)
			ghosts[i] = null;
		base.Final();
	}
}
