/*
 * Runs an enemy that stays attached to the surface found by a short ray cast, the roof in the
 * code's own wording. It waits a random time, then either hops sideways or lunges at a player in
 * range in front of it. groundFirst advances fz each frame: 0 waiting, 1 jump wind-up, 2 to 4
 * rising, apex and falling, 5 landed, 6 attack wind-up, 7 attack, and 1024 the death steps.
 * jumpAction carries the flight and lands into state 5, and startWaiting returns the enemy to
 * state 0. Animations are looked up by their left-facing names, and the code takes each
 * right-facing variant to sit at the next index.
 */
using L2Base;
using L2MobTask;
using UnityEngine;


////////////////////////////////////////////////////////////
//
// [rag] - Langsuir
//
////////////////////////////////////////////////////////////
//! ラングスウィル

public class Langsuir : GroundCharacter {

	public int baseAttackModePower;
	public int hardestAttackModePower = -1;
	
	SpriteStudioContainer bodySS;
	
	int deadId;
	int attackEndId;
	int attackPreId;
	int attackLId;
	int attackRId;
	int jumpDownId;
	int jumpEndId;
	int jumpPreId;
	int jumpTopId;
	int jumpUpId;
	int waitId;
	
	int normalPower;
	int attackPower;
	
	float jumpSpeed;
	float attackSpeed;
	float atkDistance;
	
	int count;
	
	float baseWait;
	int shortestWait;
	
	bool turnFlg;

	public override void groundInit()
	{
		width 		= 12f;
		height 		= 18f;
		gravity		= 0f;
		//基準座標位置を足から頭頂部に
		setCenterHeightMode(2);
		//
		pl = sys.getPlayer();
		//
		bodySS = SSContainers[0];
		bodySS.initSSData();
		bodySS.startColorBlend();
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColor(1f, 0f, 0f, 0f);

		//アニメーションナンバー
		deadId = bodySS.getAnimeIndexNo("deadL");
		attackEndId = bodySS.getAnimeIndexNo("attackEndL");
		attackPreId = bodySS.getAnimeIndexNo("attackPreL");
		attackLId = bodySS.getAnimeIndexNo("attackL");
		attackRId = bodySS.getAnimeIndexNo("attackR");
		jumpDownId = bodySS.getAnimeIndexNo("jumpDownL");
		jumpEndId = bodySS.getAnimeIndexNo("jumpEndL");
		jumpPreId = bodySS.getAnimeIndexNo("jumpPreL");
		jumpTopId = bodySS.getAnimeIndexNo("jumpTopL");
		jumpUpId = bodySS.getAnimeIndexNo("jumpUpL");
		waitId = bodySS.getAnimeIndexNo("waitL");

		// Snaps the spawn height to a surface hit by a 20-unit ray that starts 10 units off
		// startPosition. With no hit, the spawn point is kept as it is.
		Vector3 fixCheckPos = startPosition;
		fixCheckPos.y -= 10f;
		RaycastHit info;
		if (L2Math.MyRayCast(ref fixCheckPos, 0, out info, 20f, true)) {
			startPosition.y = info.point.y;
		}
		
	}
	
	public override void Final() {
		bodySS.destroyColorBlend();
		bodySS = null;
		base.Final();
	}
	
	
	//リセットパラメーター
	protected override bool resetParameter()
	{
		if (base.resetParameter()) {
			// normalPower keeps the body attack value left by the base reset. attackPower is the
			// level-scaled value that resetActionCharacter puts in weaponAttackPower.
			normalPower = bodyAttackPower;
			attackPower = getLevelModValue(baseAttackModePower, hardestAttackModePower);
			return true;
		}
		return false;
	}
	
	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset) {
			nowHp = 1;
		}
		
		if (nowHp > 0) {
			if (resetParameter()) {
				actionPosition = startPosition;
				MoveDirection = InitDirection;
				bodyAttackPower = normalPower;
				weaponAttackPower = attackPower;
				
				// All motion scales with Speed. At Speed 1, jumps move 1.5 per frame, attacks move
				// 2, and the attack reach is 30.
				jumpSpeed = 1.5f * Speed;
				attackSpeed = 2f * Speed;
				atkDistance = attackSpeed * 15f;
				
				// At Speed 1 each wait is 30 frames plus 2.5 times the random value, rounded, so a
				// random 4 gives 40.
				baseWait = 2.5f / Speed;
				shortestWait = (int)Mathf.Round(30f / Speed);
				
				preLocMode = locMode = LocationMode.RETURN;
				
				bodySS.setAnimeActive(true);
				bodySS.setColor(1f, 0f, 0f, 0f);
				//
				startWaiting();
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}
	
	private void startWaiting() {
		// A turn requested by jumpAction during the last flight is applied here, so the next wait
		// faces the other way.
		if (turnFlg) {
			MoveDirection = (MoveDirection == ObjectDirection.RIGHT) ? ObjectDirection.LEFT : ObjectDirection.RIGHT;
		}
		
		switch (MoveDirection) {
			case ObjectDirection.LEFT:
				bodySS.setAnime(waitId, 0, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				bodySS.setAnime(waitId + 1, 0, 0, Speed);
				break;
		}
		
		hSpeed = 0f;
		vSpeed = 0f;
		fz = 0;
		turnFlg = false;
		count = shortestWait + (int)Mathf.Round(baseWait * MoveCharacterBase.getRandom(10));
	}
	
	private bool jumpAction() {
		// vSpeed grows by 0.25 each frame and is capped at 8. From the jump's -3.5 it passes -1.5
		// after 9 frames and 1.5 after 21 frames; these are the points where groundFirst switches
		// to the apex and falling animations.
		vSpeed += 0.25f;
		if (vSpeed > 8f) vSpeed = 8f;
		
		// Landing needs bit 16 of collHitFlag and a positive vSpeed, so contacts while vSpeed is
		// still negative are ignored. A landing from fz 7 uses the attack-end animation instead of
		// the jump-end one.
		if ((collHitFlag & 16) != 0 && vSpeed > 0) {
			int aId;
			if (fz == 7) {
				aId = attackEndId;
			} else {
				aId = jumpEndId;
			}
			vSpeed = 0;
			hSpeed = 0;
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				bodySS.setAnime(aId, 1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				bodySS.setAnime(aId + 1, 1, 0, Speed);
				break;
			}
			playSE(161, 1f, 1.5f);
			fz = 5;
		} else {
			// While airborne, a limit or collision bit on the facing side sets turnFlg for
			// startWaiting. The flag is recomputed every frame, so only the last airborne frame
			// decides the turn.
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				if ((limitFlg & 8) != 0) {
					turnFlg = true;
				} else if ((collHitFlag & 8) != 0) {
					turnFlg = true;
				} else {
					turnFlg = false;
				}
				break;
			case ObjectDirection.RIGHT:
				if ((limitFlg & 2) != 0) {
					turnFlg = true;
				} else if ((collHitFlag & 4) != 0) {
					turnFlg = true;
				} else {
					turnFlg = false;
				}
				break;
			}
		}
		return false;
	}
	
	private void fitRoofPosition () {
		Vector3 roofCheckPos = actionPosition;
		roofCheckPos.y -= 5f;
		// moveFloorFix shifts the enemy by the surface's offset. Any shift sets count to 0, and
		// because state 0 decrements count after this call, the wait ends on that same frame.
		if (L2Math.MyRayCast(ref roofCheckPos, 0, out lastRayHit, 10f, true)) {
			Vector3 roofFix = Vector3.zero;
			moveFloorFix(ref actionPosition, out roofFix);
			backUpLastHit();
			actionPosition.x += roofFix.x;
			actionPosition.y += roofFix.y;
			if (roofFix.x != 0 || roofFix.y != 0) {
				count = 0;
			}
		} else {//天井が消えた場合
			// With no surface in reach, the enemy enters state 2 with zero speed. jumpAction's
			// first step already pushes vSpeed past -1.5, so it moves straight on to the falling
			// states until it lands.
			clearPreHit();
			vSpeed = 0;
			hSpeed = 0;
			switch (MoveDirection) {
				case ObjectDirection.LEFT:
					bodySS.setAnime(jumpDownId, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					bodySS.setAnime(jumpDownId + 1, 1, 0, Speed);
					break;
			}
			fz = 2;
		}
	}
	
	private bool checkJumpDirection () {
		RaycastHit lastHit;
		// Checks a vertical span offset sideways by jumpSpeed times 28, which is 42 at Speed 1.
		// The span is clipped so it ends at myView.LimitTop, and the method returns true only when
		// the ray finds nothing there.
		float checkWidth = jumpSpeed * 28f;
		Vector3 ray = actionPosition;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			ray.x -= checkWidth;
			break;
		case ObjectDirection.RIGHT:
			ray.x += checkWidth;
			break;
		}
		
		ray.y -= 20f;
		float checkHeight = 120f;
		if (ray.y + checkHeight > myView.LimitTop) checkHeight = myView.LimitTop - ray.y;
		
		if (L2Math.MyRayCast(ref ray, 0, out lastHit, checkHeight, true)) {
			return false;
		}
		
		return true;
	}
	
	public override bool groundFirst()
	{
		if ((limitFlg & 1) != 0 && vOver < -height) {
			taskOut();
			return true;
		}
		if ((limitFlg & 4) != 0 && vOver > height) {
			taskOut();
			return true;
		}
		
		if (hOver != 0) {
			actionPosition.x += hOver;
		}
		
		RaycastHit lastHit;
		
		switch (fz) {
		case 1024://通常停止タスクの時の進み
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				bodySS.setAnime(deadId, 1, 0, Speed);
				break;
			case ObjectDirection.RIGHT:
				bodySS.setAnime(deadId + 1, 1, 0, Speed);
				break;
			}
			fz++;
			taskDead();
			//
			changeEnemyDamageColor();
			//
			break;
		case 0://最初の処理。
			fitRoofPosition();
			count--;
			// When the wait runs out, checkJumpDirection decides the way: a clear probe ahead
			// reverses the direction before the wind-up animation is chosen.
			if (count < 1) {
				fz = 1;
				count = 0;
				if (checkJumpDirection()) {
					MoveDirection = (MoveDirection == ObjectDirection.RIGHT) ? ObjectDirection.LEFT : ObjectDirection.RIGHT;
				}
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					bodySS.setAnime(jumpPreId, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					bodySS.setAnime(jumpPreId + 1, 1, 0, Speed);
					break;
				}
			} else {
				// The player must be within atkDistance in front. y, measured from a point height
				// away from actionPosition, must lie between 0 and 80. Both ray casts must find
				// nothing before the attack wind-up starts.
				Vector3 playerPos = pl.getPlayerPositon();
				Vector3 attackPos = actionPosition;
				attackPos.y -= height;
				float x, y;
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					x = attackPos.x - playerPos.x;
					if (x < atkDistance && x > 0) {
						y = attackPos.y - playerPos.y;
						if (y < 80f && y > 0) {
							if (!L2Math.MyRayCast(ref attackPos, 3, out lastHit, x, true)
							&& !L2Math.MyRayCast(ref playerPos, 0, out lastHit, y, true)) {
								bodySS.setAnime(attackPreId, 1, 0, Speed);
								fz = 6;
							}
						}
					}
					break;
				case ObjectDirection.RIGHT:
					x = playerPos.x - attackPos.x;
					if (x < atkDistance && x > 0) {
						y = attackPos.y - playerPos.y;
						if (y < 80f && y > 0) {
							if (!L2Math.MyRayCast(ref attackPos, 1, out lastHit, x, true)
							&& !L2Math.MyRayCast(ref playerPos, 0, out lastHit, y, true)) {
								bodySS.setAnime(attackPreId + 1, 1, 0, Speed);
								fz = 6;
							}
						}
					}
					break;
				}
			}
			break;
		case 1://ジャンプ構え
			fitRoofPosition();
			if (bodySS.AnimeEndFlag) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					hSpeed = -jumpSpeed;
					bodySS.setAnime(jumpUpId, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					hSpeed = jumpSpeed;
					bodySS.setAnime(jumpUpId + 1, 1, 0, Speed);
					break;
				}
				fz = 2;
				// Launch speeds are -3.5 for a jump and -6 for an attack. Both then follow
				// jumpAction's change of 0.25 per frame.
				vSpeed = -3.5f;
				playSE(160, 1f, 1.3f);
			}
			break;
		case 2://ジャンプ上昇中
			jumpAction();
			if (vSpeed > -1.5f) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					bodySS.setAnime(jumpTopId, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					bodySS.setAnime(jumpTopId + 1, 1, 0, Speed);
					break;
				}
				fz = 3;
			}
			break;
		case 3://ジャンプ上昇から下降
			jumpAction();
			if (vSpeed > 1.5f) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					bodySS.setAnime(jumpDownId, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					bodySS.setAnime(jumpDownId + 1, 1, 0, Speed);
					break;
				}
				fz = 4;
			}
			break;
		case 4://ジャンプ下降
			jumpAction();
			break;
		case 5://接地（通常）
			fitRoofPosition();
			if (bodySS.AnimeEndFlag) {
				startWaiting();
			}
			break;
		case 6://攻撃構え
			fitRoofPosition();
			if (bodySS.AnimeEndFlag) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					hSpeed = -attackSpeed;
					bodySS.setAnime(attackLId, 1, 0, Speed);
					break;
				case ObjectDirection.RIGHT:
					hSpeed = attackSpeed;
					bodySS.setAnime(attackRId, 1, 0, Speed);
					break;
				}
				fz = 7;
				vSpeed = -6f;
				playSE(160, 1f, 1.3f);
			}
			break;
		case 7://攻撃
			jumpAction();
			break;
		default:
			break;
		}
		
		return true;
	}
	
	
	public override bool groundBack()
	{
		//復帰タスク時の進み
		//通常のタスクではdeadの状態は復帰しないから関係ない
		//HPが０になっているのはシーケンスタスクの気絶タスクから復帰とか
		if (nowHp < 1 && fz < deadSta) {
			fz = deadSta;
		}
		return true;
	}
}
