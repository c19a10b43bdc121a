/*
 * Runs three enemy behaviours as frame-counted state machines. ElBalGate builds a fixed pool of
 * ElBal instances in Init and passes each the shared ElBalCQ and itself through setGateMode. Each
 * frame it releases one waiting member through outGate after an interval, unless the CQ reports
 * mode 0 or 1. ElBalSeeker is an ElBal whose walkAction runs a look-around loop on the ground and
 * whose preAttack picks a horizontal, lower or upward volley from the player's position, reporting
 * sightings to the CQ when one is set. attackAction then fires five bullets and decides again.
 * Enraenra drifts diagonally, turns back at the screen limits flagged in limitFlg, and plays a
 * death animation once its HP runs out.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class ElBalGate: MoveCharacterBase
{
	[Tooltip("NULLの場合はElbalCQPrefabと言う名前のオブジェクトをシーン内で探す。")]
	public ElBalCQ cqObject = null;
	[Tooltip("ここのPrefabでマシンガンが出るか火炎放射が出るか決まります")]
	public GameObject ElbalPrefab;  // マシンガン型、火炎放射型どちらが出るかはこのPrefabで決定
	
	ElBal[] elbals;    // ゲート管理下のエルバルたち

	int elbalCnt; // 次の個体を出すための待ち時間カウント
	int interval; // 判定の待ち時間

	/// <summary>
	/// True while the member at waitId is counting down toward release; false makes the next
	/// default-mode frame scan the pool for a waiting member.
	/// </summary>
	bool elbalwait;
	/// <summary>
	/// Index into elbals of the member to release. A reset sets it to 0 with elbalwait true, so the
	/// first release after a reset goes to elbals[0] without asking isElbalWaiting.
	/// </summary>
	int waitId;


	// -- パラメータここから -- //

	public int maxElBals = 1; //ゲートから出てくるエルバルの数 ElBalGateが受け持つ最大のエルバルの数を指定しなければならない

	public int intervalSeconds = 3;// ゲートから出したあとにゲートにもどって次の個体を出すまでに待つ秒数

	// -- パラメータここまで -- //

	public override bool ActionCharacterBack () {
		return true;
	}
	/// <summary>
	/// Each frame reads the CQ mode. Modes 0 and 1 only cancel a pending release. Any other mode
	/// either picks a waiting member or advances the countdown of the one already picked.
	/// </summary>
	public override bool ActionCharacterFarst()
	{
		switch (cqObject.getElbalMode())
		{
		case 0:
			elbalwait = false;
			break;
		case 1:
			elbalwait = false;
			break;
		default:
			if(!elbalwait)
			{
				// 待機中のエルバルを探す
				for (int i = 0; i < maxElBals; i++) {
					if(elbals[i].isElbalWaiting () ){
						elbalwait = true;
						waitId = i;
						elbalCnt = 0;
						break;
					}
				}
			} else {
				elbalCnt++;
				// The comparison is strict. With intervalSeconds = 3, interval is 180, so the
				// release happens on the 181st counted frame after selection.
				if ( elbalCnt > interval ) {
					elbalwait = false;
					// Clearing elbalwait first means the next frame scans again; this member is
					// picked again only once isElbalWaiting returns true for it.
					elbals [waitId].outGate ();
				}
			}
			break;
		}

		return true;
	}
	/// <summary>
	/// Builds the pool and must finish before resetActionCharacter, which indexes every slot of
	/// elbals.
	/// </summary>
	public override void Init() {
		elbals = new ElBal [maxElBals];

		elbalCnt = 0;
		interval = intervalSeconds * 60; // intervalSeconds ⇔ frame変換
		if (cqObject == null)
			cqObject = GameObject.Find ("ElBalCQPrefab").GetComponent<ElBalCQ> ();

		// Casts from 10 units above the gate, with direction code 2 and length 20. On a hit, only
		// y is replaced, snapping the start, action and backup positions to the surface height.
		Vector3 tmpPos = transform.position; 
		tmpPos.y += 10;
		RaycastHit hit;
		if (L2Math.MyRayCast(ref tmpPos, 2, out hit, 20, true)) {
			tmpPos.y = hit.point.y;
			backUpStartPositon = startPosition = actionPosition = tmpPos;
		} else
			backUpStartPositon = startPosition = actionPosition = transform.position;

		for (int i = 0; i < maxElBals; i++) {
			// Members spawn at the gate's transform position, not at the snapped start position.
			var ElbalObj = (GameObject)Instantiate (ElbalPrefab, 
				transform.position,
				Quaternion.identity);
			ElBal el = ElbalObj.GetComponent<ElBal> ();

			// setGateMode runs before initTask, so the member already holds the CQ and this gate
			// when its own setup runs.
			el.setGateMode (cqObject, this);
			el.initTask ();

			elbals [i] = el;
		}

		resetActionCharacter (true);
	}
	/// <summary>
	/// Resets every member, then arms the gate as if elbals[0] had just been chosen, with the
	/// countdown at zero.
	/// </summary>
	public override void resetActionCharacter( bool total_reset )
	{
		for (int i = 0; i < maxElBals; i++) {
			elbals [i].resetActionCharacter (total_reset);
		}
		elbalwait = true;
		elbalCnt = 0;
		waitId = 0;
	}
}

// 弾発射動作だけのエルバル
// ゲート出現の際、ミニエルバルが積んでいる射撃武器がこの動作
public class ElBalSeeker: ElBal
{
	public GameObject BulletPrefab;

	public int baseGunPower = 2; // 攻撃力
	public int hardestGunPower = -1; // -1で最低の攻撃力
	public float baseGunSpeed = 1.0f; // スピードの倍率
	public float hardestGunSpeed = -1; //-1で最低の速度

	/// <summary>
	/// 0 selects the horizontal set, 1 the lower set, 2 the upward set, and -1 no attack.
	/// Right-facing animation ids are the left-facing id + 1.
	/// </summary>
	int attackType = 0;
	float bulletSpeed;

	int preAtkDId; // 機体が下向きの時の射撃前の動作id
	int atkDId;    // 機体が下向きでの射撃動作id
	int endAtkDId; // 機体が下向きでの射撃終了動作id

	int preAtkMId; // 機体が水平の時の射撃前の動作id
	int atkMId;    // 機体が水平での射撃動作id
	int endAtkMId; // 機体が水平での射撃終了動作id

	int preAtkUId; // 機体が上向きの時の射撃前の動作id
	int atkUId;    // 機体が上向きでの射撃動作id
	int endAtkUId; // 機体が上向きでの射撃終了動作id


	int seekId;    // 探し始めるモーションid
	int seekWaitId; // 探し中待ちモーションid
	int seekEndId; // 探し終わるモーションid
	
    public int searchIntervalFrames; // 探すスプライトが再生されるまでのフレーム時間 探し始める動作に入るまでの待ち時間
    public int searchWaitFrames; // 探し終わり、スプライト終了後探し続けた後降下を始めるまでのフレーム時間 探しを続ける最大フレーム時間

    /// <summary>
    /// Frame counter shared by waiting, searching and firing. Each of those phases zeroes it on
    /// entry.
    /// </summary>
    int count;
    /// <summary>
    /// Counts volley steps: steps 1–5 fire, 6–10 pause, and the step after 10 triggers a new
    /// decision.
    /// </summary>
    int bulletCount;
    /// <summary>
    /// Sub-state of walkAction: 0 idle, 100 search start, 101 search hold, 102 search end, 255
    /// walking back to the start point.
    /// </summary>
    int localSta;
    /// <summary>
    /// Upward volleys started since the last in-sight decision. Only the in-sight branch of
    /// preAttack zeroes it.
    /// </summary>
    int shotCount;

	public override void elbalInit() {
		attackType = 0;

		preAtkDId = bodySS.getAnimeIndexNo ("gunBL");
		atkDId = bodySS.getAnimeIndexNo ("gunBfireL");
		endAtkDId= bodySS.getAnimeIndexNo ("gunBendL");

		preAtkMId = bodySS.getAnimeIndexNo ("gunML");
		atkMId = bodySS.getAnimeIndexNo ("gunMfireL");
		endAtkMId = bodySS.getAnimeIndexNo ("gunMendL");

		preAtkUId = bodySS.getAnimeIndexNo ("gunTL");
		atkUId = bodySS.getAnimeIndexNo ("gunTfireL");
		endAtkUId = bodySS.getAnimeIndexNo ("gunTendL");

		seekId = bodySS.getAnimeIndexNo ("searchL");
		seekWaitId = bodySS.getAnimeIndexNo ("searchWaitL");
		seekEndId = bodySS.getAnimeIndexNo ("searchEndL");
	}
	/// <summary>
	/// Acts on every third frame. With count starting at 0, bullets leave on frames 3, 6, 9, 12 and
	/// 15, nothing fires on frames 18–30, and on frame 33 the target is checked again. Returning
	/// false ends the attack.
	/// </summary>
	protected override bool attackAction () {
		count++;
		if (count % 3 == 0) {
			bulletCount++;
			if (bulletCount <= 5) {
				GameObject ABullet;
				StraitEnemyBullet bl;
				Vector3 bpos = weaponJoint.transform.position;
				switch (attackType) {
				case 2:
					// Even-numbered bullets (2 and 4) spawn one unit higher, which staggers the
					// stream.
					if (bulletCount % 2 == 0)
						bpos.y++;
					ABullet = (GameObject)Instantiate (BulletPrefab, bpos, Quaternion.identity);
					bl = ABullet.GetComponent<StraitEnemyBullet> ();
					playSE ( 191, 1.0f, 1.0f);
					bl.initTask ();
					switch (MoveDirection) {
					case ObjectDirection.LEFT:
							// Upward volley: 6π/8 (135°) when facing left, 2π/8 (45°) when facing
							// right.
							bl.setBulletParameter( weaponAttackPower, bulletSpeed, 1.0f, 6.0f * Mathf.PI / 8.0f, "gun", true); 
						break;
					default:
							bl.setBulletParameter (weaponAttackPower, bulletSpeed, 1.0f, 2.0f * Mathf.PI / 8.0f, "gun", true); 
						break;
					}

					break;
				default:
					if (bulletCount % 2 == 0)
						bpos.y++;
					ABullet = (GameObject)Instantiate (BulletPrefab, bpos, Quaternion.identity);
					bl = ABullet.GetComponent<StraitEnemyBullet> ();
					playSE ( 191, 1.0f, 1.0f);
					bl.initTask ();
					switch (MoveDirection) {
					case ObjectDirection.LEFT:
						// Types 0 and 1 both fire level: π when facing left, 0 when facing right.
						bl.setBulletParameter( weaponAttackPower, bulletSpeed, 1.0f, 8.0f * Mathf.PI / 8.0f, "gun", false);
						break;
					default:
						bl.setBulletParameter ( weaponAttackPower, bulletSpeed, 1.0f, 0.0f * Mathf.PI / 8.0f, "gun",false );
						break;
					}
					break;
				}
			} else if (bulletCount > 10) {
				inSight = false;
				// On a fresh sighting the counters restart the volley cycle. Otherwise count keeps
				// growing, so this branch runs again every third frame.
				if (checkPlayerInSight (checkLength)) {
					inSight = true;
					count = 0;
					bulletCount = 0;
				}
				preAttack (true); // 敵を再度攻撃準備
				// preAttack leaves attackType at -1 whenever it finds no target, which ends the
				// attack here.
				if (attackType < 0) {
					return false; // もう攻撃できないので攻撃終了
				}
			}
		}
		return true; // 攻撃続行
	}
	protected override void elbalResetCharacter() {
		count = 0;
		attackType = -1;
		localSta = 0;

		// Gate-managed members skip the idle or fall start; the gate releases them through outGate
		// instead.
		if(!gateMode) {
			switch (locMode) {
			case LocationMode.GROUND: // 地上にいるので待機
				startWaiting ();
				break;
			default: // 地上以外なので落下
				startFalling ();
				break;
			}
		}
	}
	protected override void elbalResetParameter() {
		weaponAttackPower = getLevelModValue (baseGunPower, hardestGunPower );
		// The speed returned from the level table is tripled. For example, a table value of 1.0
		// gives bullets a speed of 3.
		bulletSpeed = 3 *getLevelModValue ( baseGunSpeed, hardestGunSpeed );
	}
	private void startWaiting () {
		// アニメーション開始
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			// waitId here is the inherited member, not the gate's private field of the same name.
			bodySS.setAnime (waitId, 0, 0, Speed);
			break;
		default:
			bodySS.setAnime (waitId + 1, 0, 0, Speed);
			break;
		}
		// 機体速度を0にしておく()
		hSpeed = vSpeed = 0; // stop moving
		count = 0;
		localSta = 0;
	}
	/// <summary>
	/// Runs the walk back to the start point first, then the ground search loop. A pending forced
	/// turn takes priority over both.
	/// </summary>
	protected override void walkAction () {
		if (forceTurn) {
			startTurn ();
			return;
		}

		if ( actionPosition != startPosition ) { // 拠点に戻ってきてアニメーション終了まで攻撃判定なし
			float dx = actionPosition.x - startPosition.x;
			float dy = actionPosition.y - startPosition.y;
			// Squared distance, so the walk continues while the unit is more than 5 units from its
			// start point, e.g. dx = 4 and dy = 4 gives 32 > 25.
			if ( dx * dx + dy * dy > 25 ) {
				localSta = 255;
				base.walkAction ();
			} else {
				// Arriving within 5 units after a walk back restores the idle pose, and
				// startWaiting sets localSta back to 0.
				if (localSta == 255) {
					startWaiting ();
				}
			}
		}

		switch ( locMode ) {
		case LocationMode.GROUND:
			// The search loop runs only on the ground and in actionMode 0; state 255 has no case,
			// so nothing happens here during a walk back.
			if (actionMode == 0)
				switch (localSta) {
				case 0:
					if ( checkPlayerInSight (checkLength)) {
						pltrCnt = 120; // プレイヤー追跡モード開始
						findAction ();
					} else {
						count++;
						// After searchIntervalFrames idle frames, a cast from 15 units up, ahead
						// by width × 5, checks the path. The search starts only if that cast hits
						// nothing.
						if (count > searchIntervalFrames ) { // 探すスプライトが再生し始めるまでの時間
							RaycastHit hit;
							bool b = false;
							Vector3 tmpPos = actionPosition;
							tmpPos.y += 15;
							switch (MoveDirection) {
							case ObjectDirection.LEFT:
								if (!L2Math.MyRayCast (ref tmpPos, 1, out hit, width * 5, true)) { // 対象を探すスプライト開始
									bodySS.setAnime (seekId, 1, 0, Speed);
									b = true;
								}
								break;
							default:
								if (!L2Math.MyRayCast (ref tmpPos, 3, out hit, width * 5, true)) { // 対象を探すスプライト開始
									bodySS.setAnime (seekId + 1, 1, 0, Speed);
									b = true;
								}
								break;
							}
							// When the cast hits, count stays above the threshold, so the cast is
							// repeated every frame until the path is clear or the player is seen.
							if (b) {
								count = 0;
								hSpeed = vSpeed = 0;
								localSta = 100;
							}
						}
					}
					break;
				case 100:
					if (bodySS.AnimeEndFlag) { // 探しスプライト終了後、対象を探し続けるスプライトへ
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							bodySS.setAnime (seekWaitId, 0, 0, Speed);
							// Facing flips during the hold. State 101 then plays the end animation
							// chosen against the new facing, which matches the original animation
							// side, and flips back, so the unit ends facing its starting
							// direction.
							MoveDirection = ObjectDirection.RIGHT;
							break;
						default:
							bodySS.setAnime (seekWaitId + 1, 0, 0, Speed);
							MoveDirection = ObjectDirection.LEFT;
							break;
						}

						count = 0;
						localSta = 101;
					} else if (checkPlayerInSight (checkLength)) {
						pltrCnt = 120; // プレイヤー追跡モード開始
						findAction ();
					}
					break;
				case 101:
					count++;
					if (count > searchWaitFrames) { // 探し続けた後、探し終わるスプライトへ
						count = 0;
						localSta = 102;
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							bodySS.setAnime (seekEndId + 1, 1, 0, Speed);
							MoveDirection = ObjectDirection.RIGHT;
							break;
						default:
							bodySS.setAnime (seekEndId, 1, 0, Speed);
							MoveDirection = ObjectDirection.LEFT;
							break;
						}
					} else if (checkPlayerInSight (checkLength)) {
						pltrCnt = 120; // プレイヤー追跡モード開始
						findAction ();
					}
					break;
				case 102:
					// A sighting at the end of the search goes straight to pursuit; otherwise the
					// unit returns to idle.
					if (bodySS.AnimeEndFlag) { // 探しスプライト終了後、探す動作を終了し、 待機へ
						localSta = 0;
						if (checkPlayerInSight (checkLength)) {
							pltrCnt = 120; // プレイヤー追跡モード開始
							findAction ();
						} else {
							startWaiting ();
						}
					}
					break;
				}
			break;
		}
	}
	protected override void endAttack( ){
		int eend = 0;
		// Any type other than 0 or 1, including -1, uses the upward end animation.
		switch (attackType) {
		case 0:
			eend = endAtkMId;
			break;
		case 1:
			eend = endAtkDId;
			break;
		default:
			eend = endAtkUId;
			break;
		}
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			break;
		default:
			eend++;
			break;
		}

		// 攻撃反撃終了動作
		attackType = -1;
		localSta = 0;
		bodySS.setAnime (eend, 1, 0, Speed );
	}
	/// <summary>
	/// Decides the next attack and leaves attackType at -1 when there is none. If the new type
	/// equals the previous one, counters are reset and fz is set to 3 so firing continues without a
	/// warning animation. Otherwise the warning animation plays with fz = 2.
	/// </summary>
	protected override void preAttack ( bool turnAct = true ) {
		Vector3 pos2 = new Vector3();
		Vector3 gunPos;
		Vector3 plPos;
		RaycastHit hit;
		// The previous type, kept so that an unchanged type can skip the warning animation.
		int av = attackType;
		int animeNo;
		float d, radian, length;

		attackType = -1;
		// With a CQ, a sighting is pushed to it as an emergency, and an unseen player is aimed at
		// through the CQ's last known position.
		if (cqObject != null) {
			if (inSight) {
				plPos = pl.getPlayerPositon ();
				cqObject.setElbalEmergencyMode (ref plPos);
			} else {
				updatePlayerLastPosition ();
				plPos = cqObject.getLastPlayerPosition ();
			}
		} else {
			// Without a CQ and with no usable last position, the unit only turns, when turnAct
			// allows it.
			if (!inSight && !updatePlayerLastPosition ()) {
				if (turnAct)
					startTurn ();
				return;
			}
			plPos = pl.getPlayerPositon ();
		}
		if ( inSight ) {
			// Facing left at x = 200: a player at x = 150 gives d = 50, near, type 0. A player at
			// x = 100 gives d = 100, far, type 1. A player at x = 250 gives d < 0, behind, so no
			// attack.
			d = actionPosition.x - plPos.x;
			shotCount = 0;
			animeNo = 0;
			switch ( MoveDirection ) {
			case ObjectDirection.LEFT:
				if (d < 0) {
					inSight = false;
					return; // ここで終了しちゃう
				}
				if (d < 80) {
					// 近距離
					attackType = 0;
					if (av == 0) {
						count = 0;
						attackType = 0;
						bulletCount = 0;
						fz = 3;  // 攻撃し続けているので攻撃フェーズを飛ばす
						localSta = 0;
						hSpeed = vSpeed = 0;
						return; // そのまま攻撃し続ける
					}
				} else { // 遠距離
					attackType = 1;
					if (av == 1) {
						count = 0;
						bulletCount = 0;
						fz = 3; // 攻撃し続けているので攻撃フェーズを飛ばす
						hSpeed = vSpeed = 0;
						localSta = 0;
						return; // そのまま攻撃し続ける
					}
				}
				break;
			default:
				animeNo = 1;
				if (d > 0) {
					inSight = false;
					return; // ここで終了しちゃう
				}
				// Mirror of the left case: d must be negative, and above -80 counts as near.
				if (d > -80) {
					// 近距離
					attackType = 0;
					if (av == 0) {
						count = 0;	
						bulletCount = 0;
						fz = 3; // 攻撃し続けているので攻撃フェーズを飛ばす
						localSta = 0;
						hSpeed = vSpeed = 0;
						return; // そのまま攻撃し続ける
					}
				} else { // 遠距離
					attackType = 1;
					if (av == 1) {
						count = 0;
						bulletCount = 0;
						fz = 3; // 攻撃し続けているので攻撃フェーズを飛ばす
						localSta = 0;
						hSpeed = vSpeed = 0;
						return; // そのまま攻撃し続ける
					}
				}
				break;
			}
			// switch (MoveDirection) 終わり
			switch (attackType) {
			case 0:
				animeNo += preAtkMId;
				break;
			case 1:
				animeNo += preAtkDId;
				break;
			default:
				inSight = false; // 攻撃終了 近い距離あるいは 遠い距離
				return;
			}
			bodySS.setAnime ( animeNo, 1, 0, Speed);
			count = 0;
			hSpeed = vSpeed = 0;

			fz = 2; // 攻撃予兆モーション
			localSta = 0;
		} else {
			// Without a sighting, the upward volley is allowed only while shotCount < 3, and only
			// when the target is more than 25 units above.
			if (shotCount < 3) {
				d = plPos.y - actionPosition.y;
				if (d > 25) {
					gunPos = actionPosition;
					gunPos.y += 13; // 機体に回転する部分はだいたいここから
					plPos.y += 10;
					switch (MoveDirection) {
					case ObjectDirection.LEFT:
						gunPos.x -= 16 ;
						break;
					default:
						gunPos.x += 16 ;
						break;
					}
					pos2.z = 0;

					pos2.x = plPos.x - gunPos.x;
					pos2.y = plPos.y - gunPos.y;

					// radian holds the straight-line distance from the gun point to the target and
					// serves as the length of the cast below.
					radian = Mathf.Sqrt ( pos2.x * pos2.x + pos2.y * pos2.y );

					length = Mathf.PI / 180.0f; // 度からラジアンへ
					switch ( MoveDirection ) {
					case ObjectDirection.LEFT: // 左なら左上(135度)
						length *= 90+45;
						break;
					default: // 右なら右上(45度)
						length *= 45;
						break;
					}

					switch ( MoveDirection ) {
					case ObjectDirection.LEFT:
						// The target must lie on the facing side. The cast direction is then
						// replaced by the fixed 135° unit vector, not the true direction to the
						// player.
						if (pos2.x < 0) {
							pos2.x = Mathf.Cos (length);
							pos2.y = Mathf.Sin (length);
							if (L2Math.MyRayCast (ref gunPos, ref pos2, out hit, radian, true)) { // プレイヤーに向けた射撃がブロックにぶつかっていないかチェック
								pos2.x = hit.point.x - gunPos.x;
								pos2.y = hit.point.y - gunPos.y;
								// 900 is 30 squared. A block within 30 units along the firing line
								// makes the unit turn instead of shooting.
								if (pos2.x * pos2.x + pos2.y * pos2.y < 900 && turnAct) { // 30ドット以内の距離にブロックがある
									startTurn ();
									return; // だめー
								}
							}
							shotCount++; // 射撃を3回繰り返すまで
							attackType = 2; // 射撃方法は斜め上射撃に限定
							if (av == 2) {
								count = 0;
								bulletCount = 0;
								fz = 3; // 攻撃し続けているので攻撃フェーズを飛ばす
								localSta = 0;
								hSpeed = vSpeed = 0;
								return; // そのまま攻撃し続ける
							}
							bodySS.setAnime (preAtkUId, 1, 0, Speed); 

							hSpeed = vSpeed = 0;
							fz = 2;
							localSta = 0;

							count = 0;
						} else {
							if(turnAct)
								startTurn ();
						}
						break;
					default: // 右
						if (pos2.x > 0) {
							pos2.x = Mathf.Cos (length);
							pos2.y = Mathf.Sin (length);
							if (L2Math.MyRayCast (ref gunPos, ref pos2, out hit, radian, true)) { // プレイヤーに向けた射撃がブロックにぶつかっていないかチェック
								pos2.x = hit.point.x - gunPos.x;
								pos2.y = hit.point.y - gunPos.y;
								if (pos2.x * pos2.x + pos2.y * pos2.y < 900 && turnAct) { // 30ドット以内の距離にブロックがある
									startTurn ();
									return; // だめー
								}
							}
							shotCount++; // 射撃を3回繰り返すまで
							attackType = 2; // 射撃方法は斜め上射撃に限定
							if (av == 2) {
								count = 0;
								bulletCount = 0;
								fz = 3; // 攻撃し続けているので攻撃フェーズを飛ばす
								localSta = 0;
								hSpeed = vSpeed = 0;
								return; // そのまま攻撃し続ける
							}
							bodySS.setAnime (preAtkUId + 1,1, 0, Speed); 

							fz = 2;
							localSta = 0;

							hSpeed = vSpeed = 0;
							count = 0;
						} else {
							if(turnAct)
								startTurn ();
						}
						break;
					}

				} else {
					if(turnAct)
						startTurn ();
				}
			}
		}
		// Every path that reaches this point, including a freshly chosen attack, ends with inSight
		// cleared; attackAction sets it again only on a new sighting.
		inSight = false; // 攻撃終了 近い距離あるいは 遠い距離
	}
	/// <summary>
	/// Plays the looping firing animation for the chosen type and facing, and zeroes the counters
	/// so attackAction starts its cycle from frame 0.
	/// </summary>
	protected override void startAttack () {
		int ast = 0;
		switch (attackType) {
		case 0:
			ast = atkMId;
			break;
		case 1:
			ast = atkDId;
			break;
		default:
			ast = atkUId;
			break;
		}

		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			break;
		default:
			ast++;
			break;
		}
		// 攻撃反撃開始動作
		bodySS.setAnime ( ast, 0, 0, Speed );
		// 攻撃開始直後は変数を0にしておく
		count = 0;
		bulletCount = 0;	
		localSta = 0;
	}
}

public class Enraenra : GroundCharacter
{
	SpriteStudioContainer mainSS;
	

	int deadId;
	int walkId; // アニメーション用

    // 移動制限用
    float maxHSpd, maxVSpd;
    /// <summary>
    /// Base step used for acceleration and for the speed taken after turning back at a screen edge.
    /// </summary>
    float normalHSpd, normalVSpd;
    /// <summary>
    /// Signed speeds the actual speeds ramp toward; the sign gives the current drift direction.
    /// </summary>
    float targetHSpd, targetVSpd;
    float vCheckDist, hCheckDist;

    public override bool groundFirst()
    {
        switch (fz)
        {
            // The first frame of death advances fz past DeadSTANo, stops particles, and plays the
            // death animation for the current facing. Later frames return early at the check
            // below.
            case DeadSTANo: // 死に始め
                fz++;

                for (int i = 0; i < ptclCnt; i++)
                    mcParticles[i].Stop();

                taskDead();
                changeEnemyDamageColor();
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        mainSS.setAnime(deadId, 1, 0, 1.0f);
                        break;
                    default:
                        mainSS.setAnime(deadId + 1, 1, 0, 1.0f);
                        break;
                }
                return true;
            default:
                if (fz > DeadSTANo)
                    return true;
                else
                    break;
        }
        switch (fz)
        {
            case 0:
                // vertical
                if (targetVSpd < 0)
                { // 下降中

                    // Bit 4 of limitFlg marks the lower limit and bit 1 the upper limit. On a
                    // limit, the target is reversed and vOver is added to actionPosition.y.
                    if ((limitFlg & 4) != 0)
                    { // 限界位置で画面より下
                        targetVSpd = normalVSpd;
                        actionPosition.y += vOver;
                    }
                    else
                    {
                        // Speed changes by 10% of normalVSpd each frame. With Speed = 1,
                        // normalVSpd = 0.3, so vSpeed reaches -0.3 from rest after 10 frames, then
                        // stays clamped there.
                        vSpeed -= normalVSpd * 0.1f;
                        if (vSpeed < targetVSpd)
                            vSpeed = targetVSpd;
                    }
                }
                else
                {
                    if ((limitFlg & 1) != 0)
                    { // 限界位置で画面より上
                        targetVSpd = -normalVSpd;
                        actionPosition.y += vOver;
                    }
                    else
                    {
                        vSpeed += normalVSpd * 0.1f;
                        if (vSpeed > targetVSpd)
                            vSpeed = targetVSpd;
                    }
                }


                // h
                if (targetHSpd < 0)
                { // 右から左
                    // Bit 8 marks the left limit and bit 2 the right limit. On a limit, the drift
                    // and the walk animation both switch to the other side.
                    if ((limitFlg & 8) != 0)
                    { // 限界位置で画面より左
                        targetHSpd = normalHSpd;
                        actionPosition.x += hOver;
                        MoveDirection = ObjectDirection.RIGHT;
                        mainSS.setAnime(walkId + 1, 0, 0, Speed);
                    }
                    else
                    {
                        hSpeed -= normalHSpd * 0.1f;
                        if (hSpeed < targetHSpd)
                            hSpeed = targetHSpd;
                    }
                }
                else
                { // 左から右
                    if ((limitFlg & 2) != 0)
                    { // 限界位置で画面より右
                        targetHSpd = -normalHSpd;
                        actionPosition.x += hOver;
                        MoveDirection = ObjectDirection.LEFT;
                        mainSS.setAnime(walkId, 0, 0, Speed);
                    }
                    else
                    {
                        hSpeed += normalHSpd * 0.1f;
                        if (hSpeed > targetHSpd)
                            hSpeed = targetHSpd;
                    }
                }
                break;
            // States 1–3 take no action; the unit just keeps its current speeds.
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;

        }

        return true;
    }
	public override bool groundBack()
	{
            // Zero or negative HP moves a living unit into state deadSta; higher states are left
            // alone.
            if (fz < deadSta && nowHp < 1)
            {
                fz = deadSta;
            }
		return true;
	}
	/// <summary>
	/// Sets a 10 × 10 size and slow falling. The animation stays inactive until
	/// resetActionCharacter turns it on.
	/// </summary>
	public override void groundInit()
	{
		width = 10; // 横幅 10 ドット程度
		height = 10; // 高さ 10 ドット程度
		gravity = 0.125f; // 落下速度遅め

        mainSS = SSContainers[ 0 ];
        mainSS.initSSData();
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
        mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
        mainSS.setAnimeActive(false);

        deadId = mainSS.getAnimeIndexNo("deadL");
		walkId = mainSS.getAnimeIndexNo("walkL"); // 左向き

		pl = sys.getPlayer();

		nowHp = 1;
	}
    protected override bool resetParameter()
    {
        return base.resetParameter();
    }
	/// <summary>
	/// A total reset restores 1 HP. Otherwise particles are stopped and the current HP is kept, so
	/// a dead unit leaves through taskOut.
	/// </summary>
	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset)
			nowHp = 1;
		else {
			for (int i = 0; i < ptclCnt; i++)
				mcParticles [i].Stop (true);
		}
		if (nowHp > 0)
		{
			if (resetParameter ()) {
                locMode = preLocMode = LocationMode.ON_FALLING;
                // The offset places the drawing depth at the scroll system's front Z, whatever the
                // unit's own z is.
                zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z; // 画面全体の前

                normalHSpd = 0.3f * Speed; // 通常速度毎フレーム移動
                normalVSpd = 0.3f * Speed; // 通常速度毎フレーム移動
                hCheckDist = normalHSpd * 10 + height * 0.5f;
                vCheckDist = normalVSpd * 10 + width * 0.5f;
                maxHSpd = 1.0f * Speed; // 最大速度
                maxVSpd = 0.5f * Speed; // 最大速度

                mainSS.setAnimeActive( true );
                mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
                switch (MoveDirection)
                {
                    case ObjectDirection.LEFT:
                        mainSS.setAnime(walkId, 0, 0, Speed);
                        targetHSpd = -normalHSpd;
                        break;
                    default:
                        mainSS.setAnime(walkId + 1, 0, 0, Speed);
                        targetHSpd = normalHSpd;
                        break;
                }

                // The five listed values start a downward drift, and every other value starts an
                // upward one.
                switch (getRandom(10))
                {
                    case 1:
                    case 2:
                    case 6:
                    case 8:
                    case 9:
                        targetVSpd = -normalVSpd;
                        break;
                    default:
                        targetVSpd = normalVSpd;
                        break;
                } // 斜めに進む

                // Both speeds start at zero, so groundFirst ramps them up toward the targets.
                hSpeed = vSpeed = 0; // 速度合成の関係ですべて0にしておく

				fz = 0;
			} else {
				taskOut ();
			}
		} else {
			taskOut ();
		}
	}
	/// <summary>
	/// Releases the additive colour blend before dropping the container and player references, then
	/// hands off to the base cleanup.
	/// </summary>
	public override void Final()
	{
        mainSS.destroyColorBlend();
        mainSS = null;
        
		pl = null;
		base.Final();

	}
}
