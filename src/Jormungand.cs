/*
 * Runs a scrolling boss built from three sprite animation containers (main, bike and a background
 * layer) that slides between screen limits and fires handgun, rifle, launcher and missile
 * projectiles, then a final bike attack. groundFirst branches on locMode, preLocMode and fz on
 * every call. setNextAction steps actionNo through a fixed attack list, whose length depends on
 * hardMode, and hands over to groundFirst by writing fz and nextSta. gunAction and jumpAction run
 * firing sequences through the shared gunSta, gunCount and shotCount, aiming with aimingTarget and
 * holding position with positionFixAction. resetActionCharacter derives every speed limit from
 * scrollSpd, so it must call resetParameter first.
 */
using UnityEngine;

public class Jormungand : L2MobTask.GroundCharacter
{
	/// <summary>
	/// resetActionCharacter sets hardMode when nowGameLevel is at least this value; hardMode
	/// changes shot counts, the attack rotation and several thresholds throughout.
	/// </summary>
	public int hardModeDifficulty;
	/// <summary>
	/// Each base/hardest pair below goes through getLevelModValue in resetParameter, and the result
	/// becomes the per-level value (scrollSpd, gunPow, gunSpd and so on).
	/// </summary>
	public float baseScrollSpeed = 8;  //基本スクロール値
	public float hardestScrollSpeed = -1;//最高難易度のスクロール値

	[Space]
	public int baseGunPower = 8;					//ハンドガン攻撃力
	public int hardestGunPower = -1;                 //最高難易度のハンドガン攻撃力
	public float baseGunSpeed = 2;           //ハンドガン弾速度
	public float hardestGunSpeed = -1;       //最高難易度のハンドガン弾速度

	
	public int baseRiflePower = 16;					//ライフル攻撃力
	public int hardestRiflePower = -1;               //最高難易度のライフル攻撃力
	public float baseRifleSpeed = 5;         //ライフル弾速度
	public float hardestRifleSpeed = -1;     //最高難易度のライフル弾速度

	public int baseLauncherPower = 24;               //ランチャー攻撃力
	public int hardestLauncherPower = -1;    //最高難易度のランチャー攻撃力
	public float baseLauncherSpeed = 2;      //ランチャー弾速度
	public float hardestLauncherSpeed = -1;  //最高難易度のランチャー弾速度

	public int baseMissilePower = 32;				//ミサイル攻撃力
	public int hardestMissilePower = -1;     //最高難易度のミサイル攻撃力

	/// <summary>
	/// madHp = round(BaseHp * madModeHpRatio); for example, BaseHp 1000 with 0.2 gives 200, and
	/// groundBack turns madMode on once nowHp drops below 200.
	/// </summary>
	[Space]
	public float madModeHpRatio = 0.2f;					//HPがこのパーセンテージ以下になるとハードな攻撃が発動

	/// <summary>
	/// While locMode is FLY and fz is 0, groundFirst passes these flags to sys.checkStartFlag on
	/// every call and starts the entry animation once it reports true.
	/// </summary>
	[Space]
	public L2Flag.L2FlagBoxParent[] gateOpenFlag;		//この変数に登録されたフラグが立つと、ユエを動かし始める

	/// <summary>
	/// Receives the scroll speed, each bullet and missile, and the final stage mode; its
	/// _frameAddPos is added to actionPosition.x at the end of every groundFirst call.
	/// </summary>
	public JormungandStageController stageController;			//動きを同期させるコントローラー
	public GameObject handgunBulletPrefab;						//ハンドガンの弾
	public GameObject rifleBulletPrefab;						//ライフルの弾
	public GameObject bazookaBulletPrefab;		//バズーカの弾
	public GameObject missilePrefab;			//ミサイルの弾
	public GameObject bikeAttackPrefab;			//バイクの弾
	public GameObject engineSePrefab;			//発信音

	/// <summary>
	/// Filled from SSContainers[0..2] in groundInit; mainSS is rooted to bikeSS until the defeat
	/// sequence detaches it.
	/// </summary>
	L2MobTask.SpriteStudioContainer mainSS, bikeSS, bgSS;
	/// <summary>
	/// Animation index numbers looked up by name in groundInit; the code plays some directly and
	/// others with 1 or 2 added.
	/// </summary>
	int moveId, waitId, preMoveId, changePreId, changeGun1Id, changeGun2Id, changeGun3Id;
	int backWaitId, backPreMoveId, backChangePreId, backChangeGun1Id, backChangeGun2Id, backChangeGun3Id;
	int gun1LId, gun2LId, gun3LId, gun1RId, gun2RId, gun3RId;
	int backGun1LId, backGun2LId, backGun3LId, backGun1RId, backGun2RId, backGun3RId;
	int start1Id, start2Id, dead1Id, dead2Id, bgStartId, bgEndId;
	/// <summary>
	/// gunPoint is where bullets spawn, armPoint is the origin for aim angles, and m2b/b2m are the
	/// joint pair passed to jointToOtherParts.
	/// </summary>
	GameObject gunPoint, armPoint, m2b, b2m;
	/// <summary>
	/// Three joints each, taken from bgSS; shotMissile launches from the F joints at PI/4 and from
	/// the B joints at 3PI/4.
	/// </summary>
	GameObject[] missileJointF, missileJointB;
	BoxCollider myColl;
	int gunPow, rfPow, lcPow, misPow;
	float gunSpd, rfSpd, lcSpd;
	/// <summary>
	/// Chooses which containers fixChanracterPosition updates: 0 updates main and bike, 1 updates
	/// only bg, and any other value (2 after defeat) updates only main.
	/// </summary>
	byte ssMode;
	/// <summary>
	/// Set in resetActionCharacter: limitLeft/limitRight sit width inside the view edges,
	/// leftEdge/rightEdge sit width outside them, and the three speeds scale from scrollSpd.
	/// </summary>
	float limitLeft, limitRight, leftEdge, rightEdge, scrollSpd, moveSpd, accellSpd, brakeSpd;
	bool hardMode;
	/// <summary>
	/// 0 selects handgun, 1 rifle, and anything else launcher; callers increment it and setGun
	/// folds it back with % 3.
	/// </summary>
	byte gunMode;
	/// <summary>
	/// Shared by gunAction, jumpAction and groundFirst; setNextAction zeroes all three before each
	/// new attack.
	/// </summary>
	int gunSta, gunCount, shotCount;
	/// <summary>
	/// nowRad is the current aim angle in radians, moved toward targetRad by at most maxRadMod per
	/// aimingTarget call; bullets fly along nowRad.
	/// </summary>
	float nowRad, targetRad, maxRadMod;
	int madHp;
	bool madMode;
	/// <summary>
	/// actionNo indexes the attack rotation in setNextAction; nextSta is the fz value that the 101,
	/// 103 and 1000 branches switch to after their animation ends.
	/// </summary>
	int actionNo, nextSta;
	/// <summary>
	/// Set by positionFixAction once the target x has been crossed; the ground firing sequences in
	/// gunAction wait for it before the first shot.
	/// </summary>
	bool posLock;
	JormungandBikeAttack bikeAttack;
	/// <summary>
	/// Set only by callBikeEnd; the THREWFALL branch at 1028 waits on it before finishing the
	/// stage.
	/// </summary>
	bool allFinishCheck;
	/// <summary>
	/// Created as a child in groundInit; started when the first ground run reaches leftEdge, loses
	/// its loop in the defeat sequence and is stopped in Final.
	/// </summary>
	EnvSEPlayer engineSe;

	/// <summary>
	/// Drops the bikeAttack reference and sets allFinishCheck, which releases the final THREWFALL
	/// step that switches the stage mode and ends this task.
	/// </summary>
	public void callBikeEnd()
	{
		bikeAttack = null;
		allFinishCheck = true;
	}

	/// <summary>
	/// Forces the selected containers to update immediately; for ssMode 0 it updates both main and
	/// bike before jointToOtherParts, so the joint positions are current when they are linked.
	/// </summary>
	void fixChanracterPosition()
	{
		switch(ssMode)
		{
			case 0:
				mainSS.forceUpdate();
				bikeSS.forceUpdate();
				mainSS.jointToOtherParts(m2b, b2m);
				return;

			case 1:
				bgSS.forceUpdate();
				return;
		}

		mainSS.forceUpdate();
	}

	// ターゲットの位置まで移動をする
	void positionFixAction(float targetX)
	{
		// Two phases. Before the lock, hSpeed is pushed toward targetX with full accel or brake,
		// clamped to [brakeSpd, moveSpd]. After the lock, quarter-size nudges keep it inside
		// [scrollSpd - brakeSpd, scrollSpd + accellSpd]. With scrollSpd 8 and Speed 1 (moveSpd 23,
		// accellSpd 1.15, brakeSpd 2.3), a locked hSpeed stays between 5.7 and 9.15. At exactly
		// targetX nothing changes.
		if (posLock)
		{
			if (actionPosition.x > targetX)
			{
				hSpeed -= brakeSpd * 0.25f;
				if (hSpeed < scrollSpd - brakeSpd) hSpeed = scrollSpd - brakeSpd;
			}
			else if(actionPosition.x < targetX)
			{
				hSpeed += accellSpd * 0.25f;
				if (hSpeed > scrollSpd + accellSpd) hSpeed = scrollSpd + accellSpd;
			}
		}
		else
		{
			if (actionPosition.x > targetX)
			{
				// The lock fires when the previous and current positions lie on opposite sides of
				// targetX, so a step that jumps over the target still counts as arriving.
				if(preActionPosition.x < targetX) posLock = true;
				else
				{
					hSpeed -= brakeSpd;
					// The floor is brakeSpd, not zero or negative, so braking on this path never
					// pushes hSpeed below brakeSpd.
					if (hSpeed < brakeSpd) hSpeed = brakeSpd;
				}
			}
			else if (actionPosition.x < targetX)
			{
				if(preActionPosition.x > targetX) posLock = true;
				else
				{
					hSpeed += accellSpd;
					if (hSpeed > moveSpd) hSpeed = moveSpd;
				}
			}
		}
	}

	//銃の形態を戻す（アニメーションの出力設定をしたから反映にはフレームが必要）
	void unloadGun()
	{
		int id;
		// Plays animation index + 1 of the current weapon's idle animation on both main and bike;
		// facing left uses the gun*R set and any other direction uses the backGun*R set.
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
			switch(gunMode)
			{
				case 0: id = gun1RId + 1; break;
				case 1: id = gun2RId + 1; break;
				default: id = gun3RId + 1; break;
			}
			// Facing left, gunMode 2 unloads with the launcher animation (gun3RId).
			mainSS.setAnime(id, 1, 0, Speed);
			bikeSS.setAnime(id, 1, 0, Speed);
			break;

			default:
			switch(gunMode)
			{
				case 0: id = backGun1RId + 1; break;
				case 1: id = backGun2RId + 1; break;
				default: id = backGun3RId + 1; break;
			}
			mainSS.setAnime(id, 1, 0, Speed);
			bikeSS.setAnime(id, 1, 0, Speed);
			break;
		}
	}

	//指定方向に銃の向きを合わせる
	void aimingTarget(ref Vector3 target)
	{
		// Angle from armPoint to the target, in world space, in the range -PI..PI; target is
		// passed by ref but never modified.
		targetRad = Mathf.Atan2(target.y - armPoint.transform.position.y, target.x - armPoint.transform.position.x);
		float r = targetRad - nowRad;
		// Wraps the difference into -PI..PI so the aim turns the short way; for example, nowRad
		// 170° and target -170° give r = -340°, which wraps to +20°.
		r = r > Mathf.PI? r - Mathf.PI * 2 :r < -Mathf.PI? r + Mathf.PI * 2 :r;
		// Turns by at most maxRadMod per call and snaps once within it; with Speed 1 (3° per
		// call), turning from 0° to 90° takes 30 calls.
		if (r > maxRadMod)
		{
			nowRad += maxRadMod;
			nowRad = nowRad > Mathf.PI ? nowRad - Mathf.PI * 2 :nowRad;
		}
		else if (r < -maxRadMod)
		{
			nowRad -= maxRadMod;
			nowRad = nowRad < -Mathf.PI ? nowRad + Mathf.PI * 2 :nowRad;
		}
		else nowRad = targetRad;
		float deg = nowRad * Mathf.Rad2Deg;

		// Facing left, the aim is clamped to -60°..80°, and both nowRad and deg are rewritten to
		// the clamped value.
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
			// -60°〜80°の範囲から外れないようにする
			if (deg > 80)
			{
				nowRad = 80 * Mathf.Deg2Rad;
				deg = 80;
			}
			else if(deg < -60)
			{
				nowRad = -60 * Mathf.Deg2Rad;
				deg = -60;
			}
			break;

			default:
			// For other directions the allowed arc is the mirror image around 180°: an angle in
			// (0°, 120°) is pushed to 120° and one in (-100°, 0°) to -100°; for example, an aim of
			// 90° becomes 120°.
			if(deg > 0 && deg < 180 - 60)
			{
				nowRad = (180 - 60) * Mathf.Deg2Rad;
				deg = -60;
			}
			else if(deg < 0 && deg > 80 - 180)
			{
				nowRad = (80 - 180) * Mathf.Deg2Rad;
				deg = 80;
			}
			else deg -= 180;
			break;

		}
	}

	//弱攻撃アクション
	bool gunAction()
	{
		// Counts every call, including calls while waiting for posLock, so the aim-state checks
		// below measure calls since gunCount was last set.
		gunCount++;
		Vector3 playpos;
		switch( gunMode )
		{
			/*---以下、ハンドガン用処理---*/
			case 0:
			switch(gunSta)
			{
				/*--- 待機・照準処理 ---*/
				case 0:
				case 2:
				case 4:
				// Aims 5 units above the position from pl.getPlayerPositon(); aiming continues
				// while waiting, so the first shot leaves along the tracked angle.
				playpos = pl.getPlayerPositon();
				playpos.y += 5;
				aimingTarget( ref playpos );
				// Even gunSta values wait and odd ones fire, giving three bursts (1, 3, 5) before
				// gunSta reaches 6; the first shot of each burst fires here on entry.
				if(gunCount > 30 && posLock)
				{
					//移動ロックがかかってから少ししたら攻撃開始
					gunSta ++;
					shotCount = 0;
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: mainSS.setAnime(gun1RId + 2, 1, 0, Speed); break;
						default: mainSS.setAnime(backGun1RId + 2, 1, 0, Speed); break;
					}
					shotBullet();
				}
				break;

				/*--- 撃っているときの処理 ---*/
				case 1:
				case 3:
				case 5:
				if(madMode)
				{
					playpos = pl.getPlayerPositon();
					playpos.y += 5;
					aimingTarget( ref playpos );	//マッドモード=ハード難易度でHPが減った時はアニメーション中も照準を合わせ続ける
				}
				if(mainSS.AnimeEndFlag)
				{
					//ハンドガンは3回打ったら次へ、ベリーハード以上なら3発づつ2回
					if(hardMode)
					{
						// Shots are counted on animation end events: entry fires shot 1, ends 1
						// and 2 fire shots 2 and 3, and end 3 makes shotCount 3 > 2, so each hard
						// burst is three shots and a full hard run is nine.
						shotCount ++;
						if(shotCount > 2)
						{
							gunSta ++;
							// Madmode preloads 30 so the next call's increment makes 31 and the
							// next burst only waits for posLock; otherwise 0 means 31 more calls.
							if(madMode) gunCount = 30;
							else gunCount = 0;
							if(gunSta == 6)
							{
								//一通り撃ち終わったら武器を戻す
								unloadGun();
								return true;
							}
							switch(MoveDirection)
							{
								case ObjectDirection.LEFT:
								mainSS.setAnime(gun1RId, 0, 0, Speed);
								bikeSS.setAnime(gun1RId, 0, 0, Speed);
								break;

								default:
								mainSS.setAnime(backGun1RId, 0, 0, Speed);
								bikeSS.setAnime(backGun1RId, 0, 0, Speed);
								break;
							}
						}
						else
						{
							switch(MoveDirection)
							{
								case ObjectDirection.LEFT: mainSS.setAnime(gun1RId + 2, 1, 0, Speed); break;
								default: mainSS.setAnime(backGun1RId + 2, 1, 0, Speed); break;
							}
							shotBullet();
						}
					}
					else
					{
						// Outside hard mode each burst is two shots (shotCount > 1 after two end
						// events), and gunCount 20 shortens the next wait to 11 calls.
						shotCount ++;
						if(shotCount > 1)
						{
							gunSta ++;
							if(madMode) gunCount = 30;
							else gunCount = 20;
							if(gunSta == 6)
							{
								unloadGun();
								return true;
							}
							switch(MoveDirection)
							{
								case ObjectDirection.LEFT:
								mainSS.setAnime(gun1RId, 0, 0, Speed);
								bikeSS.setAnime(gun1RId, 0, 0, Speed);
								break;

								default:
								mainSS.setAnime(backGun1RId, 0, 0, Speed);
								bikeSS.setAnime(backGun1RId, 0, 0, Speed);
								break;
							}
						}
						else
						{
							switch(MoveDirection)
							{
								case ObjectDirection.LEFT: mainSS.setAnime(gun1RId + 2, 1, 0, Speed); break;
								default: mainSS.setAnime(backGun1RId + 2, 1, 0, Speed); break;
							}
							shotBullet();
						}
					}
				}
				break;
				default: return true;
			}
			break;

			/*---以下、ライフル用処理---*/
			case 1:
			switch(gunSta)
			{
				/*--- 待機・照準処理 ---*/
				case 0:
				case 2:
				playpos = pl.getPlayerPositon();
				playpos.y += 5;
				aimingTarget( ref playpos );
				// Rifle: gunSta 0 and 2 wait until gunCount > 60 with posLock, and 1 and 3 fire;
				// one shot per state.
				if(gunCount > (60) && posLock)
				{
					//移動ロックがかかってから少ししたら攻撃開始
					gunSta ++;
					shotCount = 0;
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: mainSS.setAnime(gun2RId + 2, 1, 0, Speed); break;
						default: mainSS.setAnime(backGun2RId + 2, 1, 0, Speed); break;
					}
					shotRifle();
				}
				break;

				/*--- 撃っているときの処理 ---*/
				case 1:
				case 3:
				if(madMode)
				{
					playpos = pl.getPlayerPositon();
					playpos.y += 5;
					aimingTarget( ref playpos );	//マッドモード=ハード難易度でHPが減った時はアニメーション中も照準を合わせ続ける
				}
				if(mainSS.AnimeEndFlag)
				{
					if(hardMode) //ライフルは2連射（ハード以上）か単発（それ以下の難易度）
					{
						// In hard mode the second shot waits 21 more calls (gunCount 40 → 61);
						// madMode's 100 lets it fire on the next call once posLock holds.
						gunSta ++;
						if(madMode) gunCount = 100;
						else gunCount = 40;
					}
					else gunSta = 4;
					// Outside hard mode gunSta jumps straight to 4, so a single rifle shot ends
					// the sequence.
					if(gunSta == 4)
					{
						//一通り撃ち終わったら武器を戻す
						unloadGun();
						return true;
					}
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT:
						mainSS.setAnime(gun2RId, 0, 0, Speed);
						bikeSS.setAnime(gun2RId, 0, 0, Speed);
						break;

						default:
						mainSS.setAnime(backGun2RId, 0, 0, Speed);
						bikeSS.setAnime(backGun2RId, 0, 0, Speed);
						break;
					}
				}
				break;

				default: return true;
			}
			break;

			/*---以下、ランチャー用処理---*/
			default:
			switch(gunSta)
			{
				/*--- 待機・照準処理 ---*/
				case 0:
				// Launcher aim leads the target by lcSpd * 10 in x, ahead in the facing direction;
				// for example, lcSpd 2 shifts it 20 units.
				playpos = pl.getPlayerPositon();
				switch(MoveDirection)
				{
					case ObjectDirection.LEFT: playpos.x += lcSpd * 10; break;
					default: playpos.x -= lcSpd * 10;  break;
				}
				aimingTarget( ref playpos );
				if(gunCount > (60) && posLock)
				{
					//移動ロックがかかってから少ししたら攻撃開始
					gunSta ++;
					shotCount = 0;
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: mainSS.setAnime(gun3RId + 2, 1, 0, Speed); break;
						default: mainSS.setAnime(backGun3RId + 2, 1, 0, Speed); break;
					}
					shotLauncher();
				}
				break;

				/*--- 撃っているときの処理 ---*/
				case 1:
				// Only hard mode together with madMode keeps aiming during the launcher shot, and
				// then at 10 units above the target instead of leading it.
				if(hardMode && madMode)
				{
					playpos = pl.getPlayerPositon();
					playpos.y += 10;
					aimingTarget( ref playpos );	//マッドモード=ハード難易度でHPが減った時はアニメーション中も照準を合わせ続ける
				}
				if(mainSS.AnimeEndFlag)
				{
					if(hardMode && madMode)
					{
						// The first end event makes shotCount 1 and fires a second round; the next
						// makes it 2 and finishes, so hard+mad fires two launcher rounds and
						// everything else fires one.
						shotCount ++;
						if(shotCount < 2)
						{
							switch(MoveDirection)
							{
								case ObjectDirection.LEFT: mainSS.setAnime(gun3RId + 2, 1, 0, Speed); break;
								default: mainSS.setAnime(backGun3RId + 2, 1, 0, Speed); break;
							}
							shotLauncher();
						}
						else
						{
							//一通り撃ち終わったら武器を戻す
							gunSta ++;
							unloadGun();
							return true;
						}
					}
					else
					{
						//一通り撃ち終わったら武器を戻す
						gunSta ++;
						unloadGun();
						return true;
					}
				}
				break;

				default: return true;
			}
			break;
		}
		// false means the sequence is still running; callers such as fz 3 move on only after a
		// true result.
		return false;
	}

	//ジャンプ武器持ち変え処理
	bool jumpAction()
	{
		Vector3 playpos;
		// gunSta 1000 and 1001 finish the weapon-change animation and show the new weapon's idle
		// animation, then 0 aims and fires, 1 and 2 repeat firing and reloading, and 3 closes the
		// jump; groundFirst's fz 14 sets 1000 before takeoff.
		switch(gunSta)
		{
			case 1000:
			if(mainSS.AnimeEndFlag)
			{
				switch(MoveDirection)
				{
					case ObjectDirection.LEFT:
					switch(gunMode)
					{
						case 0:
						mainSS.setAnime(changeGun1Id + 1, 1, 0, Speed);
						bikeSS.setAnime(changeGun1Id + 1, 1, 0, Speed);
						break;
						case 1:
						mainSS.setAnime(changeGun2Id + 1, 1, 0, Speed);
						bikeSS.setAnime(changeGun2Id + 1, 1, 0, Speed);
						break;
						default:
						mainSS.setAnime(changeGun3Id + 1, 1, 0, Speed);
						bikeSS.setAnime(changeGun3Id + 1, 1, 0, Speed);
						break;
					}
					break;

					default:
					switch(gunMode)
					{
						case 0:
						mainSS.setAnime(backChangeGun1Id + 1, 1, 0, Speed);
						bikeSS.setAnime(backChangeGun1Id + 1, 1, 0, Speed);
						break;
						case 1:
						mainSS.setAnime(backChangeGun2Id + 1, 1, 0, Speed);
						bikeSS.setAnime(backChangeGun2Id + 1, 1, 0, Speed);
						break;
						default:
						mainSS.setAnime(backChangeGun3Id + 1, 1, 0, Speed);
						bikeSS.setAnime(backChangeGun3Id + 1, 1, 0, Speed);
						break;
					}
					break;
				}
				// Each stage waits for mainSS.AnimeEndFlag before playing the next one, so the
				// change and idle animations never cut each other short.
				gunSta = 1001;
			}
			break;

			case 1001:
			if(mainSS.AnimeEndFlag)
			{
				switch(MoveDirection)
				{
					case ObjectDirection.LEFT:
					switch(gunMode)
					{
						case 0:
						mainSS.setAnime(gun1RId, 0, 0, Speed);
						bikeSS.setAnime(gun1RId, 0, 0, Speed);
						break;
						case 1:
						mainSS.setAnime(gun2RId, 0, 0, Speed);
						bikeSS.setAnime(gun2RId, 0, 0, Speed);
						break;
						default:
						mainSS.setAnime(gun3RId, 0, 0, Speed);
						bikeSS.setAnime(gun3RId, 0, 0, Speed);
						break;
					}
					break;

					default:
					switch(gunMode)
					{
						case 0:
						mainSS.setAnime(backGun1RId, 0, 0, Speed);
						bikeSS.setAnime(backGun1RId, 0, 0, Speed);
						break;
						case 1:
						mainSS.setAnime(backGun2RId, 0, 0, Speed);
						bikeSS.setAnime(backGun2RId, 0, 0, Speed);
						break;
						default:
						mainSS.setAnime(backGun3RId, 0, 0, Speed);
						bikeSS.setAnime(backGun3RId, 0, 0, Speed);
						break;
					}
					break;
				}
				// Hands over to the aiming stage once the idle weapon animation is showing.
				gunSta = 0;
			}
			break;

			case 0:
			if(gunSta == 3)
			{
				playpos = pl.getPlayerPositon();
				switch(MoveDirection)
				{
					case ObjectDirection.LEFT: playpos.x += lcSpd * 10; break;
					default: playpos.x -= lcSpd * 10;  break;
				}
			}
			else
			{
				playpos = pl.getPlayerPositon();
				playpos.y += 10;
			}
			aimingTarget( ref playpos );
			switch( MoveDirection )
			{
				/*--- 照準が合った瞬間に攻撃 ---*/
				case ObjectDirection.LEFT:
				// Fires the moment gunPoint passes the aim point in x, not when the angle settles;
				// facing left that means gunPoint.x < playpos.x, otherwise the reverse.
				if(gunPoint.transform.position.x < playpos.x)
				{
					gunSta ++;
					gunCount = 0;
					shotCount = 0;
					switch( gunMode )
					{
						/*---ハンドガン用の準備---*/
						case 0:
						mainSS.setAnime(gun1RId + 2, 1, 0, Speed);
						shotBullet();
						break;

						/*---ライフル用の準備---*/
						case 1:
						mainSS.setAnime(gun2RId + 2, 1, 0, Speed);
						shotRifle();
						break;

						/*---ランチャー用の準備---*/
						default:
						mainSS.setAnime(gun3RId + 2, 1, 0, Speed);
						shotLauncher();
						break;
					}
				}
				break;

				default:
				if(gunPoint.transform.position.x > playpos.x)
				{
					gunSta ++;
					gunCount = 0;
					shotCount = 0;
					switch( gunMode )
					{
						/*---ハンドガン用の準備---*/
						case 0:
						mainSS.setAnime(backGun1RId + 2, 1, 0, Speed);
						shotBullet();
						break;

						/*---ライフル用の準備---*/
						case 1:
						mainSS.setAnime(backGun2RId + 2, 1, 0, Speed);
						shotRifle();
						break;

						/*---ランチャー用の準備---*/
						default:
						mainSS.setAnime(backGun3RId + 2, 1, 0, Speed);
						shotLauncher();
						break;
					}
				}
				break;
			}
			break;

			case 1:
			if(madMode)
			{
				if(gunSta == 3)
				{
					playpos = pl.getPlayerPositon();
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: playpos.x += lcSpd * 10; break;
						default: playpos.x -= lcSpd * 10;  break;
					}
				}
				else
				{
					playpos = pl.getPlayerPositon();
					playpos.y += 10;
				}
				aimingTarget( ref playpos );
			}
			// When the shot animation ends with actionPosition.y below LimitBottom + 50, the
			// weapon is put away and gunSta goes to 3 whatever the difficulty; otherwise each
			// weapon goes to the reload wait in 2.
			if(mainSS.AnimeEndFlag)
			{
				/*---画面外からジャンプした場合、難易度による攻撃回数を無視して１回だけ攻撃する---*/
				if(actionPosition.y < myView.LimitBottom + 50)
				{
					gunSta = 3;
					gunCount = 0;
					shotCount = 0;
					unloadGun();
				}
				else switch(gunMode)
				{
					case 0: //ハンドガンの撃ち
					// Hard handgun counts three end events, like gunAction's hard bursts, before
					// reloading; outside hard mode it goes straight to reload.
					if(hardMode) //ハードならば難易度による攻撃回数を使用
					{
						shotCount ++;
						if(shotCount > 2)
						{
							shotCount = 0;
							gunSta = 2;
							if(madMode) gunCount = 10;
							else gunCount = 0;
							switch(MoveDirection)
							{
								case ObjectDirection.LEFT:
								mainSS.setAnime(gun1RId, 0, 0, Speed); break;

								default:
								mainSS.setAnime(backGun1RId, 0, 0, Speed); break;
							}
						}
						else
						{
							switch(MoveDirection)
							{
								case ObjectDirection.LEFT: mainSS.setAnime(gun1RId + 2, 1, 0, Speed); break;
								default: mainSS.setAnime(backGun1RId + 2, 1, 0, Speed); break;
							}
							shotBullet();
						}
					}
					else  //ハード未満ならば１回だけ攻撃する
					{
						shotCount = 0;
						gunSta = 2;
						if(madMode) gunCount = 10;
						else gunCount = 0;
						switch(MoveDirection)
						{
							case ObjectDirection.LEFT: mainSS.setAnime(gun1RId, 0, 0, Speed); break;
							default: mainSS.setAnime(backGun1RId, 0, 0, Speed); break;
						}
					}
					break;

					case 1: //ライフルの撃ち
					shotCount ++;
					// Rifle and launcher always reload after one shot; madMode preloads gunCount
					// so the wait in 2 is shorter.
					if(madMode) gunCount = 10;
					else gunCount = 0;
					gunSta = 2;
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: mainSS.setAnime(gun2RId, 0, 0, Speed); break;
						default: mainSS.setAnime(backGun2RId, 0, 0, Speed); break;
					}
					break;

					default: //ランチャーの撃ち
					shotCount ++;
					if(madMode) gunCount = 20;
					else gunCount = 0;
					gunSta = 2;
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT:
						mainSS.setAnime(gun3RId, 0, 0, Speed);
						bikeSS.setAnime(gun3RId, 0, 0, Speed);
						break;

						default:
						mainSS.setAnime(backGun3RId, 0, 0, Speed);
						bikeSS.setAnime(backGun3RId, 0, 0, Speed);
						break;
					}
					break;
				}
			}
			break;

			case 2:
			if(gunSta == 3)
			{
				playpos = pl.getPlayerPositon();
				switch(MoveDirection)
				{
					case ObjectDirection.LEFT: playpos.x += lcSpd * 10; break;
					default: playpos.x -= lcSpd * 10;  break;
				}
			}
			else
			{
				playpos = pl.getPlayerPositon();
				playpos.y += 10;
			}
			aimingTarget( ref playpos );
			// Reload wait measured from the preloaded gunCount: the handgun needs > 10 calls
			// (hard) or > 20, the rifle > 20 and the launcher > 30; for example, the rifle in
			// madMode starts at 10 and fires after 11 more calls.
			gunCount ++;
			switch(gunMode)
			{
				/*---ハンドガンの準備---*/
				case 0:
				if(hardMode)
				{
					// The handgun branch only restarts the shot animation without calling
					// shotBullet; the rifle and launcher branches fire here.
					if(gunCount > 10)
					{
						gunCount = 0;
						gunSta = 1;
					}
				}
				else if(gunCount > 20)
				{
					gunCount = 0;
					gunSta = 1;
				}
				if(gunSta == 1)  //準備が終わった時の処理
				{
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: mainSS.setAnime(gun1RId + 2, 1, 0, Speed); break;
						default: mainSS.setAnime(backGun1RId + 2, 1, 0, Speed); break;
					}
				}
				break;

				/*---ライフルの準備---*/
				case 1:
				if(gunCount > 20)
				{
					gunCount = 0;
					gunSta = 1;
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: mainSS.setAnime(gun2RId + 2, 1, 0, Speed); break;
						default: mainSS.setAnime(backGun2RId + 2, 1, 0, Speed); break;
					}
					shotRifle();
				}
				break;

				/*---ランチャーの準備---*/
				default:
				if(gunCount > 30)
				{
					gunCount = 0;
					gunSta = 1;
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: mainSS.setAnime(gun3RId + 2, 1, 0, Speed); break;
						default: mainSS.setAnime(backGun3RId + 2, 1, 0, Speed); break;
					}
					shotLauncher();
				}
				break;
			}
			break;

			case 3:
			// After the unload animation ends, plays waitId + 1, moves gunSta to 4 and returns
			// true; any later call hits the default and also returns true.
			if(mainSS.AnimeEndFlag)
			{
				switch(MoveDirection)
				{
					case ObjectDirection.LEFT: mainSS.setAnime(waitId + 1, 0, 0, Speed); break;
					default: mainSS.setAnime(waitId + 1, 0, 0, Speed); break;
				}
				gunSta ++;
				return true;
			}
			break;

			default: return true;
		}
		return false;
	}

	//攻撃実行
	void shotBullet()
	{
		// Spawns the prefab at gunPoint, calls initTask before setting parameters, and fires along
		// nowRad rather than targetRad, so shots follow the rate-limited aim.
		playSE(gunPoint, 209);

		JormungandBullet bullet = (Instantiate(handgunBulletPrefab,
			gunPoint.transform.position, Quaternion.identity) as GameObject).GetComponent<JormungandBullet>();
		bullet.initTask();
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
			// Only the string argument depends on direction; power, speed and angle are the same
			// either way.
			bullet.setBulletParameterJ(stageController, gunPow, gunSpd, 1, nowRad, "gun1R", true);
			break;

			default:
			bullet.setBulletParameterJ(stageController, gunPow, gunSpd, 1, nowRad, "gun1L", true);
			break;
		}
	}
	void shotRifle()
	{
		playSE(gunPoint, 210);

		JormungandBullet bullet = (Instantiate(rifleBulletPrefab,
			gunPoint.transform.position, Quaternion.identity) as GameObject).GetComponent<JormungandBullet>();
		bullet.initTask();
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
			bullet.setBulletParameterJ(stageController, rfPow, rfSpd, 1, nowRad, "gun2R", true);
			break;

			default:
			bullet.setBulletParameterJ(stageController, rfPow, rfSpd, 1, nowRad, "gun2L", true);
			break;
		}
	}
	void shotLauncher()
	{
		playSE(gunPoint, 213);
			
		JormungandBullet bullet = (Instantiate(bazookaBulletPrefab,
			gunPoint.transform.position, Quaternion.identity) as GameObject).GetComponent<JormungandBullet>();
		bullet.initTask();
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
			bullet.setBulletParameterJ(stageController, lcPow, lcSpd, 1, nowRad, "gun3R", true);
			break;

			default:
			bullet.setBulletParameterJ(stageController, lcPow, lcSpd, 1, nowRad, "gun3L", true);
			break;
		}
	}
	void shotMissile(byte podId)
	{
		Vector3 jumpPos;
		float jumpDeg;
		// Even podIds 0, 2, 4 use front joints 0 to 2 at PI/4, and odd ids 1, 3 and the default (5
		// or anything else) use back joints 0 to 2 at 3PI/4.
		switch(podId)
		{		
			case 0: //上段のポッド
			playSE(missileJointF[0], 211);
			jumpPos = missileJointF[0].transform.position;
			// Overrides the joint's z with the character's own z, so the missile spawns on the
			// actor's depth plane.
			jumpPos.z = actionPosition.z;
			jumpDeg = Mathf.PI * 0.25f;
			break;

			case 2:
			playSE(missileJointF[1], 211);
			jumpPos = missileJointF[1].transform.position;
			jumpPos.z = actionPosition.z;
			jumpDeg = Mathf.PI * 0.25f;
			break;

			case 4:
			playSE(missileJointF[2], 211);
			jumpPos = missileJointF[2].transform.position;
			jumpPos.z = actionPosition.z;
			jumpDeg = Mathf.PI * 0.25f;
			break;

			case 1: //下段のポッド
			playSE(missileJointB[0], 211);
			jumpPos = missileJointB[0].transform.position;
			jumpPos.z = actionPosition.z;
			jumpDeg = Mathf.PI * 0.75f;
			break;

			case 3:
			playSE(missileJointB[1], 211);
			jumpPos = missileJointB[1].transform.position;
			jumpPos.z = actionPosition.z;
			jumpDeg = Mathf.PI * 0.75f;
			break;

			default:
			playSE(missileJointB[2], 211);
			jumpPos = missileJointB[2].transform.position;
			jumpPos.z = actionPosition.z;
			jumpDeg = Mathf.PI * 0.75f;
			break;
		}

		JormungandMissile missile = (Instantiate(missilePrefab, jumpPos, Quaternion.identity) as GameObject).GetComponent<JormungandMissile>();
		missile.initTask();
		// Every missile gets the same target, 10 units above the position from
		// pl.getPlayerPositon(), taken at launch time.
		Vector3 playpos = pl.getPlayerPositon();
		playpos.y += 10;
		missile.setMissileParameters(stageController, ref playpos, misPow, 1, jumpDeg);
	}

	//右端まで（武器用）
	bool frontDash()
	{
		// Accelerates up to moveSpd and reports true once past limitRight; frontOver is the same
		// but waits for the off-screen rightEdge.
		hSpeed += accellSpd;
		if(hSpeed > moveSpd) hSpeed = moveSpd;
		if(actionPosition.x > limitRight)
		{
			return true;
		}
		return false;
	}

	//右端まで（ポッド用）
	bool frontOver()
	{
		hSpeed += accellSpd;
		if(hSpeed > moveSpd) hSpeed = moveSpd;
		if(actionPosition.x > rightEdge)
		{
			return true;
		}
		return false;
	}

	//左端まで（武器用）
	bool brakeDash()
	{
		// Brakes hSpeed down to a floor of brakeSpd and reports true once past limitLeft;
		// brakeOver waits for the off-screen leftEdge instead.
		hSpeed -= brakeSpd;
		if(hSpeed < brakeSpd) hSpeed = brakeSpd;
		if(actionPosition.x < limitLeft)
		{
			return true;
		}
		return false;
	}

	//左端まで（ポッド用）
	bool brakeOver()
	{
		hSpeed -= brakeSpd;
		if(hSpeed < brakeSpd) hSpeed = brakeSpd;
		if(actionPosition.x < leftEdge)
		{
			return true;
		}
		return false;
	}

	//右左向きごとに武器を変える
	void setGun()
	{
		// Callers increment gunMode before calling, so % 3 cycles handgun → rifle → launcher →
		// handgun.
		gunMode %= 3;
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
			nowRad = 0;
			switch(gunMode)
			{
				case 1:  mainSS.setAnime(changeGun2Id + 1, 1, 0, Speed); break;
				case 2:  mainSS.setAnime(changeGun3Id + 1, 1, 0, Speed); break;
				default: mainSS.setAnime(changeGun1Id + 1, 1, 0, Speed); break;
			}
			// Facing left, only main plays the change animation; the bike's wait animation is
			// restarted only when it is not already playing, so it isn't reset mid-loop.
			if(bikeSS.CurrentAnimeIndex != waitId + 1)
			bikeSS.setAnime(waitId + 1, 0, 0, Speed);
			break;

			default:
			// Resets the aim to straight ahead for the new direction: 0 facing left, PI otherwise,
			// matching the two clamp ranges in aimingTarget.
			nowRad = Mathf.PI;
			switch(gunMode)
			{
				case 1:
				mainSS.setAnime(backChangeGun2Id + 1, 1, 0, Speed);
				bikeSS.setAnime(backChangeGun2Id + 1, 1, 0, Speed);
				break;
				case 2:
				mainSS.setAnime(backChangeGun3Id + 1, 1, 0, Speed);
				bikeSS.setAnime(backChangeGun3Id + 1, 1, 0, Speed);
				break;
				default:
				mainSS.setAnime(backChangeGun1Id + 1, 1, 0, Speed);
				bikeSS.setAnime(backChangeGun1Id + 1, 1, 0, Speed);
				break;
			}
			break;
		}

	}

	//次の攻撃へ移る
	void setNextAction()
	{
		// Clearing the counters and posLock here makes each new attack start with a fresh aim wait
		// and a new positionFixAction approach.
		gunSta = 0;
		shotCount = 0;
		gunCount = 0;
		posLock = false;
		zDrawOffset = 1;
		// Hard rotation has eight entries (actionNo 0 to 6 plus the default, which resets to 0);
		// entries 6 and 7 change weapons through setGunChange, and 7 ends on the weapon-change fz
		// 1000 with nextSta 4.
		if (hardMode)
		{
			switch(actionNo)
			{
				case 0:
				//遠距離(前に出てかけて戻る)
				actionNo ++;
				bikeSS.setAnime(waitId + 1, 0, 0, Speed);
				MoveDirection = ObjectDirection.LEFT;
				fz = 6;
				break;

				case 1:
				//中距離(後ろに出てかけて戻る)
				actionNo ++;
				// Trace: preMoveId + 1 plays, fz 101 holds position until it ends, then nextSta 13
				// turns right and runs frontOver past rightEdge; the character then faces left,
				// changes weapon and goes to fz 14, which ends in a jump attack.
				mainSS.setAnime(preMoveId + 1, 1, 0, Speed);
				bikeSS.setAnime(preMoveId + 1, 1, 0, Speed);
				MoveDirection = ObjectDirection.LEFT;
				nextSta = 13;
				fz = 101;
				break;

				case 2:
				//近距離(後ろに出て反転しながら迫り戻る)
				actionNo ++;
				mainSS.setAnime(preMoveId + 1, 1, 0, Speed);
				bikeSS.setAnime(preMoveId + 1, 1, 0, Speed);
				MoveDirection = ObjectDirection.LEFT;
				nextSta = 15;
				fz = 103;
				break;

				case 3:
				//遠距離(前に出てかけて戻る)
				actionNo ++;
				mainSS.setAnime(preMoveId + 1, 1, 0, Speed);
				bikeSS.setAnime(preMoveId + 1, 1, 0, Speed);
				MoveDirection = ObjectDirection.LEFT;
				nextSta = 5;
				fz = 101;
				break;

				case 4:
				//中距離(前に出て反転しながら戻る)
				actionNo ++;
				mainSS.setAnime(preMoveId + 1, 1, 0, Speed);
				bikeSS.setAnime(preMoveId + 1, 1, 0, Speed);
				nextSta = 7;
				fz = 101;
				break;

				case 5:
				//近距離(後ろに出て反転しながら迫る)
				actionNo ++;
				mainSS.setAnime(preMoveId + 1, 1, 0, Speed);
				bikeSS.setAnime(preMoveId + 1, 1, 0, Speed);
				MoveDirection = ObjectDirection.LEFT;
				fz = 103;
				nextSta = 12;
				break;

				case 6:
				//武器持ち替え時ジャンプ攻撃
				MoveDirection = ObjectDirection.RIGHT;
				// Sets fz 14 directly, so the jump starts with no 101 approach.
				gunMode ++; setGunChange();
				fz = 14;
				actionNo ++;
				break;

				default:
				// Back to the start of the rotation; gunMode advances and the weapon change leads
				// into the plain ground attack at fz 4.
				actionNo = 0;
				gunMode ++;
				MoveDirection = ObjectDirection.RIGHT;
				nextSta = 4;
				setGunChange();
				fz = 1000;
				break;
			}
		}
		else
		{
			// Non-hard rotation has seven entries (actionNo 0 to 5 plus the default); entries 2
			// and 5 change weapons through setGun and go straight to the ground attack at fz 4,
			// without the changePre animation.
			switch(actionNo)
			{
				case 0:
				//遠距離(前に出てかけて戻る)
				actionNo ++;
				MoveDirection = ObjectDirection.LEFT;
				fz = 6;
				break;

				case 1:
				//中距離(前に出てかけて戻る)
				actionNo ++;
				mainSS.setAnime(preMoveId + 1, 1, 0, Speed);
				bikeSS.setAnime(preMoveId + 1, 1, 0, Speed);
				MoveDirection = ObjectDirection.LEFT;
				fz = 101;
				nextSta = 13;
				break;

				case 2:
				//武器持ち替え後に弱攻撃
				actionNo ++;
				gunMode ++; MoveDirection = ObjectDirection.LEFT;
				// setGun plays the change animation and fz 4 waits for it to end before showing
				// the idle gun and entering gunAction.
				setGun(); fz = 4;
				break;

				case 3:
				//遠距離(前に出てかけて戻る)
				actionNo ++;
				mainSS.setAnime(preMoveId + 1, 1, 0, Speed);
				bikeSS.setAnime(preMoveId + 1, 1, 0, Speed);
				MoveDirection = ObjectDirection.LEFT;
				nextSta = 5;
				fz = 101;
				break;

				case 4:
				//中距離(前に出て反転しながら戻る)
				actionNo ++;
				mainSS.setAnime(preMoveId + 1, 1, 0, Speed);
				bikeSS.setAnime(preMoveId + 1, 1, 0, Speed);
				MoveDirection = ObjectDirection.RIGHT;
				nextSta = 7;
				fz = 101;
				break;

				case 5:
				//武器持ち替え後に弱攻撃
				gunMode ++; MoveDirection = ObjectDirection.LEFT;
				setGun(); fz = 4;
				actionNo ++;
				break;

				default:
				// 難易度ノーマル以下なので、基本攻撃バリエーションは２種類
				// どちらも開始位置は左端なので処理を統一
				actionNo = 0;
				mainSS.setAnime(preMoveId + 1, 1, 0, Speed);
				bikeSS.setAnime(preMoveId + 1, 1, 0, Speed);
				MoveDirection = ObjectDirection.LEFT;
				nextSta = 5;
				fz = 101;
				break;
			}
		}
	}

	public override bool ActionCharacterFarst()
	{
		// The collider stays disabled until groundFirst sees locMode FALL at the end of a call.
		myColl.enabled = false;
		return base.ActionCharacterFarst();
	}

	void setGunChange()
	{
		// Plays the weapon-change lead-in for the current direction on both containers; fz 1000
		// then waits for it to end before calling setGun.
		switch(MoveDirection)
		{
			case ObjectDirection.LEFT:
			mainSS.setAnime(changePreId + 1, 1, 0, Speed);
			bikeSS.setAnime(changePreId + 1, 1, 0, Speed);
			break;
			default:
			mainSS.setAnime(backChangePreId + 1, 1, 0, Speed);
			bikeSS.setAnime(backChangePreId + 1, 1, 0, Speed);
			break;
		}
	}

	public override bool groundFirst()
	{
		// Each locMode branch below writes fz and sometimes locMode; the position adjustments
		// after the switch run on every call whatever the branch.
		switch(locMode)
		{
		/*######### 空中にいる場合 ##########*/
			case LocationMode.FLY:
			switch(fz)  //説明が別なのでここから下はfzで記述
			{
				case 0: //登場状態での完全静止
					// Once started, the stage scrolls at -scrollSpd, the player is put into
					// eventwait and DUMMYINPUT is cleared.
					if(sys.checkStartFlag(gateOpenFlag))  //起動フラグが立ったら
					{
						fz = 1;
						mainSS.setAnime(start2Id, 1, 0, Speed);
						bikeSS.setAnime(start2Id, 1, 0, Speed);
						stageController.setScrollSpeed(-scrollSpd);
						sys.getPlayer().setActionOder(L2Base.PLAYERACTIONODER.eventwait);
						sys.delSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);
					}
					break;
				case 1: //登場待機（登場アニメーションが終わるのを待つ）
					// When the entry animation ends, locMode becomes FALL; the check after the
					// switch enables the collider, and the GROUND branch later sees preLocMode
					// FALL and starts the ground run at fz 0.
					if(mainSS.AnimeEndFlag)
					{
						mainSS.setAnime(waitId, 0, 0, Speed);
						bikeSS.setAnime(waitId, 0, 0, Speed);
						playSE(202);
						zDrawOffset = -1;
						locMode = LocationMode.FALL;
					}
					break;
				case 8:
				//停止のフェードイン1（左端寸前まで）
				//この攻撃時は登場時の停止を除いて半透明になりっぱなし
				hSpeed -= brakeSpd;
				if(hSpeed < brakeSpd) hSpeed = brakeSpd;
				// In hard mode the background animation starts at rightEdge + 160 instead of
				// rightEdge.
				if(hardMode)  //ユエよりスクロールが遅いので中間くらいにする
				{
					if(actionPosition.x < (rightEdge + 160))
					{
						bgSS.setAnimeActive(true);
						bgSS.setAnime(bgStartId, 1, 0, Speed);
						fz ++;
					}
				}
				else
				{
					if(actionPosition.x < rightEdge)
					{
						bgSS.setAnimeActive(true);
						bgSS.setAnime(bgStartId, 1, 0, Speed);
						fz ++;
					}
				}
				break;

				case 9:
				//停止のフェードイン2（半透明でシューティング）
				hSpeed -= brakeSpd;
				// Here the brake floor is scrollSpd - 4 instead of brakeSpd.
				if(hSpeed < scrollSpd - 4) hSpeed = scrollSpd - 4;
				if(bgSS.AnimeEndFlag)
				{
					bgSS.setAnime(bgEndId, 0, 0, Speed);
					fz ++;
					shotCount = 0;
					gunCount = 0;
				}
				break;

				case 10:
				//フェードアウト前「3発しろ！」つまり背面ミサイル発射
				if(hardMode)  //ならば難易度加味の発射、そうじゃないならば二発だけ
				{
					// Even gunCount values wait until shotCount > 10, and odd ones fire pods 0 to
					// 5. shotCount also counts on fire calls, so the first pod fires on call 12
					// and then one every 11 calls (12, 23, 34, 45, 56, 67); pod 5 advances fz.
					shotCount ++;
					switch(gunCount)
					{
						case 0: case 2: case 4: case 6: case 8: case 10:
						if(shotCount > 10)  //10フレームの間を置く
						{
							shotCount = 0;
							gunCount ++;
						}
						break;

						case 1: shotMissile(0); gunCount ++; break;

						case 3: shotMissile(1); gunCount ++; break;

						case 5: shotMissile(2); gunCount ++; break;

						case 7: shotMissile(3); gunCount ++; break;

						case 9: shotMissile(4); gunCount ++; break;

						case 11: shotMissile(5); fz ++; break;
					}
				}
				else
				{
					// Outside hard mode one front and one back missile launch in the same call.
					shotMissile(0);
					shotMissile(1);
					fz ++;
				}

				break;

				case 11:
				//停止のフェードアウト
				hSpeed -= brakeSpd;
				// The floor here is -brakeSpd, so hSpeed may go negative until the character
				// passes leftEdge.
				if(hSpeed < -brakeSpd) hSpeed = -brakeSpd;
				if(actionPosition.x < leftEdge)
				{
					mainSS.setAnimeActive(true);
					bikeSS.setAnimeActive(true);
					bgSS.setAnimeActive(false);
					bgSS.setAnime(0, 0, 0, Speed);
					// Undoes the +25 applied when entering this sequence at fz 7 before returning
					// to the ground.
					actionPosition.y -= 25;
					locMode = preLocMode = LocationMode.GROUND;
					ssMode = 0;
					//次の攻撃へ移す 
					setNextAction();
				}
				break;
			}
			break;

		/*######### ジャンプ中 ##########*/
			case LocationMode.JUMP:
			// Weapon firing while airborne is handled by jumpAction; what ends the jump is outside
			// this method, and the GROUND branch picks up afterwards.
			jumpAction();
			break;

		/*######### 撃破による吹き飛びモード ##########*/
			case LocationMode.THREWFALL:
			switch(fz)
			{
				//フェードアウトは重なるパーツを考慮して、全体のパーツを消す
				case 1027:
				float alpha = mainSS.alpha;
				// Alpha drops 0.008 per call from the 1 set when the bike detaches, so the main
				// body disappears after about 125 calls while its color rises 0.016 per call.
				alpha -= 8 * 0.001f;
				if(alpha < 0)
				{
					//本体消失
					mainSS.setAnimeActive(false);
					fz ++;

					//パーティクルを消し、一旦停止
					for(int j = 0; j < ptclCnt; j ++) mcParticles[j].Stop(true);
					// All particles are stopped and motion halts, so the next branch just waits
					// for the bike attack to report back.
					hSpeed = 0;
					vSpeed = 0;
				}
				else
				{
					//元の色に戻す
					float col = mainSS.red;
					col += 8 * 0.002f;
					mainSS.setColor(alpha, col, col, col);
				}
				break;

				//本体が倒れたのでバイクが落下して、破壊されるのを待つ
				case 1028:
				// allFinishCheck comes from callBikeEnd; only then is stage mode 1 set and this
				// task removed, with fz moved to 1029 so this runs once.
				if(allFinishCheck)
				{
					stageController.setStageMode(1);
					taskDead();
					taskOut();
					fz ++;
				}
				break;

				//稼働しない
				case 1029: break;
			}
			break;

		/*######### 地上にいる場合 ##########*/
			case LocationMode.GROUND:
			// preLocMode GROUND means the character was already on the ground; FALL is the first
			// landing after entry, and any other value is a landing from a jump.
			switch(preLocMode)
			{
		/*[####### 前のフラグが地上の場合 ########]*/
				case LocationMode.GROUND:
				switch(fz)
				{
					//左端寸前まで
					case 0:
					// Entry run: speeds up leftward to -moveSpd; at leftEdge it turns right,
					// resets the aim to PI and starts the engine loop.
					hSpeed -= accellSpd;
					if(hSpeed < -moveSpd) hSpeed = -moveSpd;
					if(actionPosition.x < leftEdge)
					{
						fz = 1;
						playSE(205);
						playSE(204);
						engineSe.play(0);
						zDrawOffset = 1;
						MoveDirection = ObjectDirection.RIGHT;
						nowRad = Mathf.PI;
						mainSS.setAnime(moveId + 1, 0, 0, Speed);
						bikeSS.setAnime(moveId + 1, 0, 0, Speed);
					}
					break;

					//右端寸前まで（以降地上で移動・攻撃系を繰り返す）
					case 1:
					hSpeed += accellSpd;
					if(hSpeed > moveSpd) hSpeed = moveSpd;
					if(actionPosition.x > rightEdge)
					{
						// nextSta 2 makes the first weapon change lead into the stop at limitRight
						// instead of straight into firing.
						nextSta = 2;
						fz = 1000;
						gunMode = 0;	//一番最初はハンドガンを装備するので、持ち替え時にモードを合わせる
						setGunChange();
					}
					break;

					//右端のポイントまで攻撃しない
					case 2:
					// Brakes to a stop (floor 0 here) while beyond limitRight, then starts firing
					// once inside it.
					if(actionPosition.x > limitRight)
					{
						hSpeed -= brakeSpd;
						if(hSpeed < 0) hSpeed = 0;
					}
					else fz = 3;
					break;

					//右端の攻撃ポイントで武器に持ち替え
					case 3:
					// Holds the limit on the facing side and fires; a true result from gunAction
					// moves on to fz 100.
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: positionFixAction(limitLeft); break;
						default: positionFixAction(limitRight); break;
					}
					if(gunAction()) fz = 100;
					break;

					//弱攻撃（予備動作）
					case 4:
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: positionFixAction(limitLeft); break;
						default: positionFixAction(limitRight); break;
					}
					// Waits for the change animation and then shows the weapon's idle animation on
					// both containers before gunAction takes over at fz 3.
					if(mainSS.AnimeEndFlag)
					{
						switch(MoveDirection)
						{
							case ObjectDirection.LEFT:
							switch(gunMode)
							{
								case 0:
								mainSS.setAnime(gun1RId, 0, 0, Speed);
								bikeSS.setAnime(gun1RId, 0, 0, Speed);
								break;
								case 1:
								mainSS.setAnime(gun2RId, 0, 0, Speed);
								bikeSS.setAnime(gun2RId, 0, 0, Speed);
								break;
								default:
								mainSS.setAnime(gun3RId, 0, 0, Speed);
								bikeSS.setAnime(gun3RId, 0, 0, Speed);
								break;
							}
							break;

							default:
							switch(gunMode)
							{
								case 0:
								mainSS.setAnime(backGun1RId, 0, 0, Speed);
								bikeSS.setAnime(backGun1RId, 0, 0, Speed);
								break;
								case 1:
								mainSS.setAnime(backGun2RId, 0, 0, Speed);
								bikeSS.setAnime(backGun2RId, 0, 0, Speed);
								break;
								default:
								mainSS.setAnime(backGun3RId, 0, 0, Speed);
								bikeSS.setAnime(backGun3RId, 0, 0, Speed);
								break;
							}
							break;
						}
						fz = 3;
					}
					break;

					/*---------1000・移動攻撃（武器持ち替えあり）---------*/
					//右端に移動してから攻撃
					case 5:
					// Dashes to limitRight, then faces right, changes weapon and goes to ground
					// firing with nextSta 4.
					if(frontDash())
					{
						nextSta = 4;
						fz = 1000;
						gunMode ++;
						MoveDirection = ObjectDirection.RIGHT;
						setGunChange();
					}
					break;

					//左端に移動してから攻撃
					case 6:
					if(brakeDash())
					{
						nextSta = 4;
						fz = 1000;
						gunMode ++;
						MoveDirection = ObjectDirection.LEFT;
						setGunChange();
					}
					break;

					/*---------100・移動攻撃（武器持ち替えなし）---------*/
					//以下ポッドによる攻撃
					//右端に移動してから攻撃
					case 7:
					// Past rightEdge the main and bike containers are hidden, ssMode switches to
					// bg only, locMode becomes FLY and y rises 25, which fz 11 later undoes.
					if(frontOver())
					{
						fz = 8;
						zDrawOffset = 21;
						mainSS.setAnimeActive(false);
						bikeSS.setAnimeActive(false);
						bgSS.setAnimeActive(false);
						bgSS.setAnime(0, 0, 0, Speed);
						locMode = preLocMode = LocationMode.FLY;
						vSpeed = 0;
						actionPosition.y += 25;
						ssMode = 1;
					}
					break;

					/*---100・停滞攻撃（体位変えず移動なし）---*/
					//右端に移動して元の位置に帰還してから攻撃
					case 12:
					// Runs right to limitRight, then eases into the wait animation over 20 steps,
					// goes to 101, and leaves left through fz 19.
					hSpeed += accellSpd;
					if(hSpeed > moveSpd) hSpeed = moveSpd;
					if(actionPosition.x > limitRight)
					{
						MoveDirection = ObjectDirection.RIGHT;
						mainSS.setCompletionAnime(waitId + 1, 0, 20, Speed);
						bikeSS.setCompletionAnime(waitId + 1, 0, 20, Speed);
						nextSta = 19;
						fz = 101;
					}
					break;

					//右端に移動して武器持ち替えジャンプへ
					case 13:
					// Off-screen right, turns left and changes weapon; fz 14 then brakes into the
					// jump.
					if(frontOver())
					{
						MoveDirection = ObjectDirection.LEFT;
						gunMode ++;
						setGunChange();
						fz = 14;
					}
					break;

					//減速・加速してから武器持ち替えジャンプ
					case 14:
					// Facing left it brakes until hSpeed would drop below brakeSpd; otherwise it
					// speeds up past scrollSpd + 4; either way it then jumps with vSpeed 3.75 and
					// gunSta 1000.
					gunSta = 1000;
					playSE(215);
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT:
						hSpeed -= brakeSpd;
						if(hSpeed < brakeSpd)
						{
							hSpeed = brakeSpd;
							locMode = LocationMode.JUMP;
							vSpeed = 3.75f;
						}
						break;

						default:
						hSpeed += accellSpd;
						if(hSpeed > scrollSpd + 4)
						{
							hSpeed = scrollSpd + 4;
							locMode = LocationMode.JUMP;
							vSpeed = 3.75f;
						}
						break;
					}
					break;

					//左端に移動して弱攻撃
					case 15:
					// Accelerates until past limitLeft, then turns left and changes weapon, which
					// leads into ground firing.
					hSpeed += accellSpd;
					if(hSpeed > moveSpd) hSpeed = moveSpd;
					if(actionPosition.x > limitLeft)
					{
						gunMode ++;
						MoveDirection = ObjectDirection.LEFT;
						nextSta = 4;
						setGunChange();
						fz = 1000;
					}
					break;

					//左端に移動して武器持ち替えジャンプへ
					case 18:
					// Mirror of fz 13: off-screen left, turns right and changes weapon before the
					// jump.
					if(brakeOver())
					{
						MoveDirection = ObjectDirection.RIGHT;
						gunMode ++;
						setGunChange();
						fz = 14;
					}
					break;

					//左端に移動して終了
					case 19:
					// Leaves past leftEdge, then starts the next attack.
					if(brakeOver())
					{
						setNextAction();
					}
					break;

					/*********** 武器持ち替えジャンプ攻撃 ***********/
					case 1000:
					// Holds the firing limit while the change animation plays, then setGun shows
					// the new weapon and fz takes nextSta.
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: positionFixAction(limitLeft); break;
						default: positionFixAction(limitRight); break;
					}
					if(mainSS.AnimeEndFlag)
					{
						setGun();
						fz = nextSta;
					}
					break;

					/*********** 弱攻撃後の次の攻撃（非ジャンプ系攻撃のみ） ***********/
					case 100:
					// After a ground firing sequence, holds position until the unload animation
					// ends, then moves to the next attack.
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: positionFixAction(limitLeft); break;
						default: positionFixAction(limitRight); break;
					}
					if(mainSS.AnimeEndFlag)
					{
						setNextAction();
					}
					break;

					/*********** 下記予備動作 ***********/
					//移動→攻撃（端の地点まで行くだけ、次の攻撃と方向が同じ場合に使う）
					case 101:
					// Holds the inner limit on the facing side until the lead-in animation ends,
					// then takes nextSta.
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: positionFixAction(limitLeft); break;
						default: positionFixAction(limitRight); break;
					}
					if(mainSS.AnimeEndFlag)
					{
						fz = nextSta;
						// nextSta picks the direction: 5, 7, 11, 12 and 13 run right with the move
						// animation, while 6, 14, 15 and 19 face left; any other value only
						// changes fz.
						switch(fz)
						{
							case 5: case 7: case 11: case 12: case 13:
							MoveDirection = ObjectDirection.RIGHT;
							mainSS.setAnime(moveId + 1, 0, 0, Speed);
							bikeSS.setAnime(moveId + 1, 0, 0, Speed);
							playSE(204);
							break;

							case 6: case 14: case 15: case 19:
							MoveDirection = ObjectDirection.LEFT;
							mainSS.setAnime(backPreMoveId + 1, 1, 0, Speed);
							bikeSS.setAnime(backPreMoveId + 1, 1, 0, Speed);
							playSE(205);
							break;
						}
					}
					break;

					//画面外に出たら次の攻撃へ
					case 102:
					// Reached after landing from a jump; the next attack starts as soon as the
					// character is past either off-screen edge.
					if(actionPosition.x < leftEdge)
					{
						setNextAction();
					}
					else if(actionPosition.x > rightEdge)
					{
						setNextAction();
					}
					break;

					//移動→攻撃（画面端まで行って停止、次の攻撃と方向が異なる場合に使う）
					case 103:
					// Same as 101, except it holds at the off-screen edge, and the left-facing
					// cases switch to the wait animation without the sound.
					switch(MoveDirection)
					{
						case ObjectDirection.LEFT: positionFixAction(leftEdge); break;
						default: positionFixAction(rightEdge); break;
					}
					if(mainSS.AnimeEndFlag)
					{
						fz = nextSta;
						switch(fz)
						{
							case 5: case 7: case 11: case 12: case 13:
							MoveDirection = ObjectDirection.RIGHT;
							mainSS.setAnime(moveId + 1, 0, 0, Speed);
							bikeSS.setAnime(moveId + 1, 0, 0, Speed);
							playSE(204);
							break;

							case 6: case 14: case 15: case 19:
							MoveDirection = ObjectDirection.LEFT;
							mainSS.setAnime(waitId + 1, 0, 0, Speed);
							bikeSS.setAnime(waitId + 1, 0, 0, Speed);
							break;
						}
					}
					break;

		/*[######## 撃破処理 ########]*/
					//左端寸前まで戻って右を向く
					case 1024:
					// First defeat step: clears both system flags, faces right, releases posLock
					// and eases into dead1 and the bike wait animation.
					sys.delSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);
					sys.delSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);
					MoveDirection = ObjectDirection.RIGHT;
					posLock = false;
					mainSS.setCompletionAnime(dead1Id, 0, 30, Speed);
					bikeSS.setCompletionAnime(waitId + 1, 0, 20, Speed);
					fz ++;
					break;

					//ユエが戻ってくる間の退屈な時間
					case 1025:
					sys.delSysFlag(L2Base.SYSTEMFLAG.DUMMYINPUT);
					sys.delSysFlag(L2Base.SYSTEMFLAG.DRAMATEJI);
					// Keeps holding limitRight, restarts the bike wait loop whenever it ends, and
					// plays dead1 once main's eased animation finishes.
					positionFixAction(limitRight);
					if(bikeSS.AnimeEndFlag) bikeSS.setAnime(waitId + 1, 0, 0, Speed);
					if(mainSS.AnimeEndFlag)
					{
						mainSS.setAnime(dead1Id, 1, 0, Speed);
						fz ++;
					}
					break;

					//爆発する寸前まで
					case 1026:
					positionFixAction(limitRight);
					// After dead1 ends, the main body is detached from the bike, the bike is
					// hidden, and the main body switches to a subtractive blend before the fall.
					if(mainSS.AnimeEndFlag)
					{
						//ストッパーを外す
						engineSe.removeLoop();
						//同期先となる骨組み（バイクパーツ）を切り離す
						mainSS.setTargetRoot(null);
						bikeSS.setAnimeActive(false);
						//以降登場時と同じ手順で使うモードを分ける
						ssMode = 2;
						//出現時はaddでやるのでコレ
						mainSS.setColor(1, 0, 0, 0);
						mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
						mainSS.setAnime(dead2Id, 1, 0, Speed);
						playSE(207);
						//バイクの攻撃を生成
						bikeAttack = (Instantiate(bikeAttackPrefab, actionPosition, Quaternion.identity) as GameObject).GetComponent<JormungandBikeAttack>();
						bikeAttack.initTask();
						// Receives hSpeed before the lines below overwrite it, so the bike attack
						// inherits the speed at detachment.
						bikeAttack.initBikeAttack(bodyAttackPower,
							hSpeed, this, stageController);
						// These launch values feed the THREWFALL branch, where the fade begins at
						// fz 1027.
						vSpeed = 2;
						hSpeed = scrollSpd - 1.25f;
						gravity = 0.125f;

						//本体は撃破状態指定して吹っ飛びを起動
						locMode = LocationMode.THREWFALL;
						fz ++;
					}
					break;
				}
				break;

		/*[######## 通常時の降下・着地(攻撃時も使用) ########]*/
				case LocationMode.FALL:
				// First landing after entry: stops horizontal motion and restarts the ground
				// sequence from fz 0.
				landingParticle.Play();
				playSE(216);
				hSpeed = 0;

				//現在地がファーストポイントを通り過ぎていなければ待機状態に戻す
				fz = 0;
				break;

				default:
				// Landing from a jump: fz 102 waits to leave the screen before the next attack,
				// unless defeat has already set fz at or above DeadSTANo.
				landingParticle.Play();
				playSE(216);
				//撃破されていない場合は落ちてあの処理を使わせる
				if (fz < DeadSTANo) fz = 102;
				break;
			}
			break;
		}

		// Pairs with ActionCharacterFarst, which disables the collider, so the character is only
		// hit-testable once locMode has been FALL.
		if (locMode == LocationMode.FALL) myColl.enabled = true;

		// Applied after every branch, so the controller's shift for this call is added on top of
		// whatever hSpeed produced.
		actionPosition.x += stageController._frameAddPos;

		// Before defeat, x is held within one width beyond each off-screen edge; with LimitLeft 0
		// and width 60, leftEdge is -60 and x stops at -120.
		if (fz < DeadSTANo)
		{
			//地面を滑る非ジャンプ型、向きを合わせる大まかな処理
			if(actionPosition.x < leftEdge - width) actionPosition.x = leftEdge - width;
			else if(actionPosition.x > rightEdge + width) actionPosition.x = rightEdge + width;
		}
		return true;
	}

	public override bool groundBack()
	{
		// Setting fz to DeadSTANo makes this guard false afterwards, so the defeat switch and the
		// BGM fade happen only once.
		if (fz < DeadSTANo)
		{
			// Zero HP switches to the defeat state and starts a 120-step BGM fade. Mad mode turns
			// on once, the first time HP drops below madHp, until the next reset.
			if (nowHp < 1)
			{
				getL2Core().musicManager.setBaseBGMVolume(0.0f, 120, false);
				fz = DeadSTANo;
			}
			else if (!madMode && nowHp < madHp)	//１度だけ発動
			{
				madMode = true;
			}
		}
		return true;
	}

	public override void groundInit()
	{
		// Sets the size used by the limits and edges, and the gravity used until the defeat launch
		// raises it.
		width = 60;
		height = 80;
		gravity = 0.05f;
		myColl = GetComponentInChildren<BoxCollider>();
		
		// All three containers start invisible with additive color (1, 0, 0, 0);
		// resetActionCharacter turns main and bike back on.
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1, 0, 0, 0);
		mainSS.setAnimeActive(false);

		bikeSS = SSContainers[1];
		bikeSS.initSSData();
		bikeSS.startColorBlend();
		bikeSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bikeSS.setColor(1, 0, 0, 0);
		bikeSS.setAnimeActive(false);

		bgSS = SSContainers[2];
		bgSS.initSSData();
		bgSS.startColorBlend();
		bgSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bgSS.setColor(1, 0, 0, 0);
		bgSS.setAnimeActive(false);
		bgStartId = bgSS.getAnimeIndexNo("startL");
		bgEndId = bgSS.getAnimeIndexNo("endL");

		moveId = mainSS.getAnimeIndexNo("MoveL");
		waitId = mainSS.getAnimeIndexNo("waitL");
		preMoveId = mainSS.getAnimeIndexNo("preMoveL");
		changePreId = mainSS.getAnimeIndexNo("changePreL");
		changeGun1Id = mainSS.getAnimeIndexNo("change1L");
		changeGun2Id = mainSS.getAnimeIndexNo("change2L");
		changeGun3Id = mainSS.getAnimeIndexNo("change3L");

		gun1LId = mainSS.getAnimeIndexNo("gunL1");
		gun2LId = mainSS.getAnimeIndexNo("gunL2");
		gun3LId = mainSS.getAnimeIndexNo("gunL3");
		gun1RId = mainSS.getAnimeIndexNo("gunR1");
		gun2RId = mainSS.getAnimeIndexNo("gunR2");
		gun3RId = mainSS.getAnimeIndexNo("gunR3");

		backGun1LId = mainSS.getAnimeIndexNo("backL1");
		backGun2LId = mainSS.getAnimeIndexNo("backL2");
		backGun3LId = mainSS.getAnimeIndexNo("backL3");
		backGun1RId = mainSS.getAnimeIndexNo("backR1");
		backGun2RId = mainSS.getAnimeIndexNo("backR2");
		backGun3RId = mainSS.getAnimeIndexNo("backR3");
		backWaitId = mainSS.getAnimeIndexNo("backWaitL");
		backPreMoveId = mainSS.getAnimeIndexNo("backMoveL");
		backChangePreId = mainSS.getAnimeIndexNo("backChangePreL");
		backChangeGun1Id = mainSS.getAnimeIndexNo("backChange1L");
		backChangeGun2Id = mainSS.getAnimeIndexNo("backChange2L");
		backChangeGun3Id = mainSS.getAnimeIndexNo("backChange3L");

		start1Id = mainSS.getAnimeIndexNo("start1");
		start2Id = mainSS.getAnimeIndexNo("start2");
		dead1Id = mainSS.getAnimeIndexNo("dead1");
		dead2Id = mainSS.getAnimeIndexNo("dead2");
		gunPoint = mainSS.getPartsJointObject("gunpoint");
		armPoint = mainSS.getPartsJointObject("joint_arm");
		m2b = mainSS.getPartsJointObject("joint");
		b2m = bikeSS.getPartsJointObject("joint");
		missileJointF = new GameObject[3];
		missileJointB = new GameObject[3];
		missileJointF[0] = bgSS.getPartsJointObject("joint1");
		missileJointF[1] = bgSS.getPartsJointObject("joint2");
		missileJointF[2] = bgSS.getPartsJointObject("joint3");
		missileJointB[0] = bgSS.getPartsJointObject("joint1b");
		missileJointB[1] = bgSS.getPartsJointObject("joint2b");
		missileJointB[2] = bgSS.getPartsJointObject("joint3b");

		// Ties the main container to the bike until the defeat sequence calls setTargetRoot(null).
		mainSS.setTargetRoot(bikeSS);

		// The stage controller is given this character and view here, before any scroll speed is
		// set at entry.
		stageController.initJormungandStageController(sys, this, myView);
		pl = sys.getPlayer();

		// Spawned as a child of this object and initialised at once, so it exists before the first
		// engineSe.play call.
		engineSe = Instantiate(engineSePrefab, gameObject.transform).GetComponent<EnvSEPlayer>();
		engineSe.forceInit();
		engineSe.Volume = 0.8f;

		renderCheckSkip = true;
		// Starting HP of 1 makes the nowHp > 0 check in resetActionCharacter pass on the first
		// reset.
		nowHp = 1;
	}

	protected override bool resetParameter()
	{
		// Values are only recomputed when the base reset succeeds; on false, resetActionCharacter
		// removes the task.
		if (base.resetParameter())
		{
			gunPow = getLevelModValue(baseGunPower, hardestGunPower);
			gunSpd = getLevelModValue(baseGunSpeed, hardestGunSpeed);
			rfPow = getLevelModValue(baseRiflePower, hardestRiflePower);
			rfSpd = getLevelModValue(baseRifleSpeed, hardestRifleSpeed);
			lcPow = getLevelModValue(baseLauncherPower, hardestLauncherPower);
			lcSpd = getLevelModValue(baseLauncherSpeed, hardestLauncherSpeed);
			misPow = getLevelModValue(baseMissilePower, hardestMissilePower);
			scrollSpd = getLevelModValue(baseScrollSpeed, hardestScrollSpeed);
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		// A total reset restores nowHp to 1 so the reset path runs even after a defeat.
		if (total_reset) nowHp = 1;

		if (nowHp > 0)
		{
			//初期化位置は見えていない場所にしたからエラー出ないはず
			if (resetParameter())
			{
				ssMode = 0;
				fz = 0;
				madMode = false;
				MoveDirection = ObjectDirection.LEFT;
				mainSS.setAnimeActive(true);
				bikeSS.setAnimeActive(true);
				bgSS.setAnimeActive(false);
				mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				mainSS.setColor(1, 0, 0, 0);
				bikeSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				bikeSS.setColor(1, 0, 0, 0);
				bgSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				bgSS.setColor(1, 0, 0, 0);
				mainSS.setAnime(start1Id, 0, 0, Speed);
				bikeSS.setAnime(start1Id, 0, 0, Speed);
				// With LimitLeft 0, LimitRight 640 and width 60, the limits are 60 and 580 and the
				// edges are -60 and 700.
				limitLeft = myView.LimitLeft + width;
				limitRight = myView.LimitRight - width;
				leftEdge = myView.LimitLeft - width;	//画面外
				rightEdge = myView.LimitRight + width;
				// With scrollSpd 8 and Speed 1: moveSpd 23, accellSpd 1.15, brakeSpd 2.3; these
				// need scrollSpd from resetParameter above.
				moveSpd = scrollSpd + 15 * Speed;
				accellSpd = moveSpd * 0.05f;
				brakeSpd = moveSpd * 0.10f;
				// Recomputed on every reset, so changing difficulty between attempts changes the
				// attack rotation.
				hardMode = nowGameLevel >= hardModeDifficulty;
				maxRadMod = 3 * Speed * Mathf.Deg2Rad;
				// Madmode is cleared above and turned on again only when nowHp drops below this
				// value.
				madHp = Mathf.RoundToInt((float)BaseHp * madModeHpRatio);
				actionNo = 0;
				zDrawOffset = 10;
				locMode = preLocMode = LocationMode.FLY;	//登場待機はFLYモードで行う
			}
			else taskOut();
		}
		else taskOut();
	}

	public override void Final()
	{
		// Stops the engine sound and removes the color blending from each container before
		// dropping the references and calling base.Final.
		engineSe.stop(true);
		engineSe = null;

		mainSS.destroyColorBlend();
		mainSS = null;
		bikeSS.destroyColorBlend();
		bikeSS = null;
		bgSS.destroyColorBlend();
		bgSS = null;
		gunPoint = null;
		armPoint = null;
		m2b = null;
		b2m = null;
		missileJointF[0] = null;
		missileJointF[1] = null;
		missileJointF[2] = null;
		missileJointB[0] = null;
		missileJointB[1] = null;
		missileJointB[2] = null;
		missileJointF = null;
		missileJointB = null;
		base.Final();
	}
}
