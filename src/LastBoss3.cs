/*
 * Drives a multi-phase final boss as a per-frame state machine keyed on fz: groundFirst advances
 * movement and attacks, and groundBack turns received damage into phase changes or death.
 * groundInit binds the two sprite containers, animation IDs and joints; fightBoss3 then hides the
 * body above the screen and sets fz 111 so it descends into place. Afterwards setNextAttack picks
 * an attack from attackPhase and atkSta and sets targetPos, moveAction carries the body there in
 * state 1, and one of the per-attack routines runs until it returns to idle (101) or chains
 * straight into the next attack in hard mode. Enough accumulated damage calls damageAction, whose
 * states 102–105 bring the body back and call parent.orderBoss3PowerUp; setBoss3PowerUp then
 * raises attackPhase, which adds attacks to the rotation. Most routines share myPos, targetPos,
 * moveSpd, subSta, subCount and bltCount, and they reset or reuse these according to the step.
 */
using UnityEngine;
using L2Base;
using L2Hit;
using L2MobTask;
using L2Flag;

// 最終ボス3
public class LastBoss3 : GroundCharacter {
	
	// ロボ本体
	private The9ThChild		parent;				// 親
	/// <summary>
	/// Body sprite container (SSContainers[0]); nearly every state change waits on its
	/// AnimeEndFlag.
	/// </summary>
	private SpriteStudioContainer	mainSS;				// ロボメインSS
	/// <summary>
	/// Leg sprite container (SSContainers[1]), rooted to mainSS and re-attached through the joints
	/// every frame.
	/// </summary>
	private SpriteStudioContainer	legSS;				// 脚部SS
	private GameObject		jointL;				// 左腕
	private GameObject		jointR;				// 右腕
	private GameObject		jointC;				// 頭部
	/// <summary>
	/// b2l and l2b are passed as a pair to legSS.jointToOtherParts after each forced sprite update,
	/// which keeps the legs attached to the body.
	/// </summary>
	private GameObject		b2l;				// ボディから脚部のジョイント
	private GameObject		l2b;				// 脚部からボディへのジョイント
	/// <summary>
	/// Created once in fightBoss3 and reused by every AtenLa attack, which only calls startFall on
	/// it.
	/// </summary>
	private Boss3AtenPress		atenpress;			// アテンナラ
	/// <summary>
	/// Created once in fightBoss3; sultrAction reuses it through setPunch.
	/// </summary>
	private Boss3SidePunch		sultrPunch;			// スルト
	/// <summary>
	/// groundFirst moves this 1.25% of the way toward targetLegDeg each frame and applies it as the
	/// leg sprite's Z rotation.
	/// </summary>
	private float			nowLegDeg;			// 現在の脚部の角度
	private float			targetLegDeg;			// 目標の脚部の角度
	/// <summary>
	/// Phase of the vertical bob, kept near the range -π..π by vRadAction.
	/// </summary>
	private float			vRad;				// 上下移動用現在ラジアン
	/// <summary>
	/// moveAction uses this as a scalar speed along moveRad, while fafnirAction and the damage
	/// slide use it as a signed horizontal speed or a decaying speed.
	/// </summary>
	private float			moveSpd;			// 移動速度
	/// <summary>
	/// Cruise speed for moveAction: setMoveParameter sets it to maxSpd, the body-attack slide
	/// lowers it to 30%, and damageAction sets it to 0.
	/// </summary>
	private float			targetSpd;			// 移動速度目標値
	private int			attack1Id;			// 攻撃1アニメID
	/// <summary>
	/// Directional animations are stored in pairs, with the left variant at this ID and the right
	/// variant at ID + 1; attack7Id, damageId and the dead IDs follow the same rule.
	/// </summary>
	private int			attack2Id;			// 攻撃2アニメID
	private int			attack3Id;			// 攻撃3アニメID
	private int			attack4Id;			// 攻撃4アニメID
	private int			attack5Id;			// 攻撃5アニメID
	private int			attack6Id;			// 攻撃6アニメID
	private int			attack7Id;			// 攻撃7アニメID
	private int			attack8Id;			// 攻撃8アニメID
	private int			attack9PreLId;			// 攻撃9L予備動作アニメID
	private int			attack9PreRId;			// 攻撃9R予備動作アニメID
	private int			attack9LId;			// 攻撃9Lアニメ
	private int			attack9RId;			// 攻撃9Rアニメ
	private int			damageId;			// ダメージアニメID
	private int			dead1Id;			// 死亡アニメ1ID
	private int			dead2Id;			// 死亡アニメ2ID
	private int			dead3Id;			// 死亡アニメ3ID
	private int			divePreId;			// 急降下直後の予備アニメID
	private int			diveId;				// 急降下アニメID
	private int			getId;				// 再生アニメID
	private int			upId;				// 咆哮アニメID
	private int			waitId;				// 待機アニメID

	// 弾化け
	[HeaderAttribute("--Fafnir--")]
	public int			baseFafnirPow = 4;		// ファフニールパワー
	/// <summary>
	/// Each hardest* value is combined with its base* value by getLevelModValue in resetParameter,
	/// which produces the private working value below it.
	/// </summary>
	public int			hardestFafnirPow = -1;
	public float			baseFafnirSpd = 1.0f;		// ファフニールスピード
	public float			hardestFafnirSpd = -1.0f;
	public int			baseFafnirBulletCount = 10;	// ファフニール弾数
	public int			hardestFafnirBulletCount = -1;
	public GameObject		fafnirBltPrefab;		// 火炎弾プレハブ
	private int			fafnirPow;
	private float			fafnirSpd;
	/// <summary>
	/// fafnirAction counts subActCnt toward this value, and a fireball spawns only when the count
	/// is still below it after the increment, so the default 10 produces 9 fireballs.
	/// </summary>
	private int			fafnirBullets;
	[HeaderAttribute("--Vritra--")]
	public int			baseVritraPow = 4;		// ビートラパワー
	public int			hardestVritraPow = -1;
	public float			baseVritraSpd = 1.0f;		// ビートラスピード
	public float			hardestVritraSpd = -1.0f;
	public GameObject		vritraBltPrefab;		// 球状衝撃波発射装置
	private int			vritraPow;
	private float			vritraSpd;

	[HeaderAttribute("--Kujyata--")]
	public int			baseKujyataPow = 4;		// クジャータパワー
	public int			hardestKujyataPow = -1;
	public float			baseKujyataSpd = 1.0f;		// クジャータスピード
	public float			hardestKujyataSpd = -1.0f;
	public int			baseKujyataBulletCount = 10;	// クジャータ弾数
	public int			hardestKujyataBulletCount = -1;
	public GameObject		kujyataBltPrefab;		// マグマ岩投擲弾
	private int			kujyataPow;
	private float			kujyataSpd;
	private int			kujyataBullets;
	/// <summary>
	/// Ring of the five most recent rock indices; shotKuyataRock redraws whenever a new draw
	/// matches an entry.
	/// </summary>
	private int[]			rockCash;			// 乱数投擲防止キャッシュ
	/// <summary>
	/// Write position in rockCash, which wraps from 4 back to 0.
	/// </summary>
	private int			cashIndex;
	[HeaderAttribute("--AtenLa--")]
	public int			baseAtenPow = 4;		// アテンナラパワー
	public int			hardestAtenPow = -1;
	public float			baseAtenSpd = 2.0f;		// アテンナラスピード
	public float			hardestAtenSpd = -1.0f;
	public GameObject		atenBltPrefab;			// クランプ
	private int			atenPow;
	private float			atenSpd;

	[HeaderAttribute("--Jormungand--")]
	public int			baseJormunPow = 4;		// ジョルムンガンドパワー
	public int			hardestJormunPow = -1;
	public float			baseJormunSpd = 1.0f;		// ジョルムンガンドスピード
	public float			hardestJormunSpd = -1.0f;
	public int			baseJormunBulletCount = 10;	// ジョルムンガンド弾数
	public int			hardestJormunBulletCount = -1;
	public GameObject		jormunBltPrefab;		// ミサイル
	private int			jormunPow;
	/// <summary>
	/// Number of missiles fired per Jormungand attack.
	/// </summary>
	private int			jorumunBullets;
	private float			jormunSpd;

	[HeaderAttribute("--Anu--")]
	public int			baseAnuPow = 4;			// アヌパワー
	public int			hardestAnuPow = -1;
	public float			baseAnuSpd = 1.0f;		// アヌスピード
	public float			hardestAnuSpd = -1.0f;
	public int			baseAnuBulletCount = 10;	// アヌ弾数
	public int			hardestAnuBulletCount = -1;
	public GameObject		anuBltPrefab;			// 鋸
	private int			anuPow;
	private float			anuSpd;
	/// <summary>
	/// Frames between saws, computed as round(60 / Speed): 60 at Speed 1, and 50 after a speed-up
	/// to 1.2.
	/// </summary>
	private int			anuInterval;			// 鋸速射間隔
	/// <summary>
	/// Number of saws per Anu attack; anuAction ends the attack once bltCount reaches it.
	/// </summary>
	private int			anuBltCount;			// 打出し鋸数

	[HeaderAttribute("--Sultr--")]
	public int			baseSultrPow = 4;		// スルトパワー
	public int			hardestSultrPow = -1;
	public float			baseSultrSpd = 1.0f;		// スルトスピード
	public float			hardestSultrSpd = -1.0f;
	public GameObject		sultPunchPrefab;		// 横パンチ
	private int			sultrPow;
	private float			sultrSpd;

	[HeaderAttribute("--Echidna--")]
	public int			baseEchidnaPow = 4;		// エキドナパワー
	public int			hardestEchidnaPow = -1;
	public float			baseEchidnaSpd = 1.0f;		// エキドナスピード
	public float			hardestEchidnaSpd = -1.0f;
	public LaserBaseScript[]	echidnaBeamBase;		// ビーム部
	public GameObject		laserPivotObject;		// 回転中心点オブジェクト
	public GameObject		laserSePrefab;			// ビームSE
	private int			echidnaPow;
	private float			echidnaSpd;
	private int			echidnaLaserFrame;
	/// <summary>
	/// Current laser sweep angle in degrees, wrapped to stay within ±180.
	/// </summary>
	private float			echidnaDeg;
	/// <summary>
	/// Degrees added per frame, set to 0.5 × echidnaSpd.
	/// </summary>
	private float			echidnaDegAdd;

	[HeaderAttribute("--Hel--")]
	public int			baseHelPow = 4;			// ヘルパワー
	public int			hardestHelPow = -1;
	public float			baseHelSpd = 1.0f;		// ヘルスピード
	public float			hardestHelSpd = -1.0f;
	public GameObject		helBltPrefab;			// ナンダーク/シュタインリーフ
	private int			helPow;
	private float			helSpd;

	// エリア外でのモード
	private Vector3			targetPos;			// 目指す位置
	/// <summary>
	/// Logical body position without the bob; groundFirst copies actionPosition.x into it and adds
	/// vSpeed to its y every frame.
	/// </summary>
	private Vector3			myPos;				// 本体座標
	private float			maxSpd;				// 最高速度
	private float			addSpd;				// 加速度
	private float			brkSpd;				// 減速度
	/// <summary>
	/// Remaining distance of the current leg; moveAction subtracts moveSpd from it each frame.
	/// </summary>
	private float			targetDest;			// 目指す位置までの距離
	private float			moveRad;			// 移動ラジアン角
	/// <summary>
	/// Attack selected by setNextAttack: 0–8 name the nine attacks, and 100 means the
	/// body-attack-only phase.
	/// </summary>
	private int			atkTarget;			// 攻撃対象
	/// <summary>
	/// Index into the current phase's attack rotation; setBoss3PowerUp and state 105 reset it to 0.
	/// </summary>
	private int			atkSta;				// 攻撃用内部ステータス
	/// <summary>
	/// Damage needed per level-up, set to round(BaseHp / 12), or BaseHp / 15 in hard mode; for
	/// example BaseHp 1200 gives 100 normally and 80 in hard mode.
	/// </summary>
	private int			lvUpDmg;			// 強化に必要なダメージ数
	private int			phaseDmg;			// 次強化までのダメージ積算
	/// <summary>
	/// Set once a level-up has been triggered and cleared by setBoss3PowerUp, so damage taken
	/// during the reaction cannot trigger a second one.
	/// </summary>
	private bool			lvupWait;			// 次レベルアップ予約中

	// 攻撃モード
	private int			subSta;				// サブステータス
	private int			subCount;			// サブカウント
	/// <summary>
	/// Shots counted by fafnirAction.
	/// </summary>
	private int			subActCnt;			// 攻撃回数

	// はみだしリミット
	private float			rightLimit;			// 右側の限界
	private float			leftLimit;			// 左側の限界

	/// <summary>
	/// Current power level: 0 allows only body attacks, 1–9 add one attack per level, and 10
	/// rotates through all attacks.
	/// </summary>
	private int			attackPhase;			// どの攻撃の段数か

	// エフェクト
	[SpaceAttribute]
	[HeaderAttribute("Final Event")]
	public ParticleSystem		lastParticle;			// 最後に発生させる密度を細くするエフェクト

	// トドメ
	[TooltipAttribute("トドメアイテムでこのフラグがONになるようにして下さい。")]
	public L2FlagBoxParent[]	finalAttackFlag;		// トドメ攻撃フラグ
	[TooltipAttribute("トドメ終了時のエフェクトフラグです。")]
	public L2FlagBoxEnd[]		effectFlags;			// 効果エフェクトフラグ

	// フラグ
	private bool			madMode;			// マッドモード
	/// <summary>
	/// Read from the parent in fightBoss3.
	/// </summary>
	private bool			hardMode;			// ハードモード
	/// <summary>
	/// While true, defender hits are added to totalGuard rather than totalDmg, so they cannot
	/// advance phaseDmg.
	/// </summary>
	private bool			allGuardMode;			// 常に弱点無効

	// カウンター
	private int			count;
	private int			bltCount;

	// SE
	private EnvSEPlayer		beamSe;				// ビーム用SE

	// 地面Y座標
	private float			groundY;

	//
	public void setBoss3PowerUp() {
		// Moves to the next phase and restarts its attack rotation from its first entry, and
		// clearing lvupWait lets damage trigger the next level-up.
		attackPhase++;
		atkSta = 0;
		lvupWait = false;
	}

	//
	private void setHelAttackPosition() {
		// Places the target 80 units above the player and 60 units back toward the boss's side,
		// facing the player; for example, with the player at x 100 and the boss at x 200 the
		// target is x 160 and the boss faces left.
		Vector3		pPos = pl.getPlayerPositon();
		float		pPosX = pPos.x;
		targetPos.y = pPos.y + 80.0f;
		if(pPosX < myPos.x) {
			targetPos.x = pPosX + 60.0f;
			MoveDirection = ObjectDirection.LEFT;
		}
		else {
			targetPos.x = pPosX - 60.0f;
			MoveDirection = ObjectDirection.RIGHT;
		}
	}

	// 次の攻撃
	private void setNextAttack() {
		// Every attack starts with guard off; attack IDs and destinations are chosen here, and fz
		// 1 then moves the body before the attack is dispatched.
		allGuardMode = false;
		atkTarget = 0;
		playSE(156, 1.0f, 1.0f);
		Vector3		pPos = pl.getPlayerPositon();
		// 強化生成フェイズ
		switch(attackPhase) {
		case 0:	// まだ弾化けしていない
			atkTarget = 100;
			break;
		case 1:	// 全部初回攻撃
			atkTarget = 0;
			break;
		case 2:	// ビートラ
			switch(atkSta) {
			case 0:	// 初回
				atkTarget = 1;
				atkSta++;
				break;
			case 1:
				atkTarget = 0;
				atkSta = 0;
				break;
			}
			break;
		case 3:	// クジャータ
			switch(atkSta) {
			case 0:	// 初回
				atkTarget = 2;
				atkSta++;
				break;
			case 1:	// 追加
				atkTarget = 1;
				atkSta++;
				break;
			default:
				atkTarget = 0;
				atkSta = 0;
				break;
			}
			break;
		case 4:	// ジョルムンガンド
			switch(atkSta) {
			case 0:	// 初回
				atkTarget = 3;
				atkSta++;
				break;
			case 1:	// 追加
				atkTarget = 2;
				atkSta++;
				break;
			default:
				atkTarget = 1;
				atkSta = 0;
				break;
			}
			break;
		case 5:	// アテンナラ
			switch(atkSta) {
			case 0:	// 初回
				atkTarget = 4;
				atkSta++;
				break;
			case 1:	// 追加
				atkTarget = 3;
				atkSta++;
				break;
			default:
				atkTarget = 2;
				atkSta = 0;
				break;
			}
			break;
		case 6:	// アヌ
			switch(atkSta) {
			case 0:	// 初回
				atkTarget = 5;
				atkSta++;
				break;
			case 1:	// 追加
				atkTarget = 4;
				atkSta++;
				break;
			default:
				atkTarget = 3;
				atkSta = 0;
				break;
			}
			break;
		case 7:	// スルト
			switch(atkSta) {
			case 0:	// 初回
				atkTarget = 6;
				atkSta++;
				break;
			case 1:	// 追加
				atkTarget = 5;
				atkSta++;
				break;
			default:
				atkTarget = 4;
				atkSta = 0;
				break;
			}
			break;
		case 8:	// エキドナ
			switch(atkSta) {
			case 0:	// 初回
				atkTarget = 7;
				atkSta++;
				break;
			case 1:	// 追加
				atkTarget = 6;
				atkSta++;
				break;
			default:
				atkTarget = 5;
				atkSta = 0;
				break;
			}
			break;
		case 9:	// ヘル
			switch(atkSta) {
			case 0:	// 初回
				atkTarget = 8;
				atkSta++;
				break;
			case 1:	// 追加
				atkTarget = 7;
				atkSta++;
				break;
			default:
				atkTarget = 6;
				atkSta = 0;
				break;
			}
			break;
		// Phase 10 walks atkSta from 0 to 8 and wraps: normal mode plays attacks 0–8 in order, and
		// hard mode maps them to the fixed order 6, 3, 2, 7, 0, 5, 4, 8, 1.
		case 10:	// 全攻撃
			if(hardMode) {
				// ハード時は全ての攻撃が出ます
				switch(atkSta) {
				case 0:
					atkTarget = 6;
					break;
				case 1:
					atkTarget = 3;
					break;
				case 2:
					atkTarget = 2;
					break;
				case 3:
					atkTarget = 7;
					break;
				case 4:
					atkTarget = 0;
					break;
				case 5:
					atkTarget = 5;
					break;
				case 6:
					atkTarget = 4;
					break;
				case 7:
					atkTarget = 8;
					break;
				default:
					atkTarget = 1;
					break;
				}
				atkSta++;
				if(atkSta > 8) {
					atkSta = 0;
				}
			}
			else {
				atkTarget = atkSta;
				atkSta++;
				if(atkSta > 8) {
					atkSta = 0;
				}
			}
			break;
		}
		// 次の目的地
		switch(atkTarget) {
		case 100:	// 強化フェイズ
			// 中央に戻します
			targetPos.x = 0.0f;
			targetPos.y = myView.CameraY;
			// Faces the centre it is heading back to.
			if(0.0f < myPos.x) {
				MoveDirection = ObjectDirection.LEFT;
			}
			else {
				MoveDirection = ObjectDirection.RIGHT;
			}
			break;
		case 0:
			// 初回
			targetPos.x = 0.0f;
			targetPos.y = myView.CameraY;
			// 常にプレイヤーの方を向く
			if(pPos.x < myPos.x) {
				MoveDirection = ObjectDirection.LEFT;
			}
			else {
				MoveDirection = ObjectDirection.RIGHT;
			}
			break;
		case 1:
			// ヴリトラ
			if(hardMode) {
				// Hard mode crosses to the far side from the player and faces back toward them,
				// while normal mode goes to the player's side and faces inward.
				if(pPos.x < myView.CameraX) {
					// プレイヤーが左にいたら右へ移動して撃つ
					targetPos.x = rightLimit;
					MoveDirection = ObjectDirection.LEFT;
				}
				else {
					targetPos.x = leftLimit;
					MoveDirection = ObjectDirection.RIGHT;
				}
			}
			else {
				if(pPos.x < myView.CameraX) {
					targetPos.x = leftLimit;
					MoveDirection = ObjectDirection.RIGHT;
				}
				else {
					targetPos.x = rightLimit;
					MoveDirection = ObjectDirection.LEFT;
				}
			}
			targetPos.y = myView.CameraY - 20.0f;
			break;
		case 2:
			// クジャータ
			targetPos.x = 0.0f;
			targetPos.y = myView.CameraY + 60.0f;
			break;
		case 3:
			// ジョルムンガンド
			if(pPos.y < myView.CameraY) {
				targetPos.y = pPos.y + 80.0f;
			}
			else {
				targetPos.y = pPos.y - 80.0f;
			}
			if(pPos.x < myView.CameraX) {
				targetPos.x = leftLimit + 40.0f;
				MoveDirection = ObjectDirection.RIGHT;
			}
			else {
				targetPos.x = rightLimit - 40.0f;
				MoveDirection = ObjectDirection.LEFT;
			}
			break;
		case 4:
			// アテンナラ準備位置
			targetPos.x = 0.0f;
			targetPos.y = myView.CameraY - 70.0f;
			break;
		case 5:
			// アヌ
			targetPos.y = myView.CameraY + 60.0f;
			if(pPos.x < myView.CameraX) {
				targetPos.x = pPos.x + 40.0f;
				MoveDirection = ObjectDirection.LEFT;
			}
			else {
				targetPos.x = pPos.x - 40.0f;
				MoveDirection = ObjectDirection.RIGHT;
			}
			break;
		case 6:
			// スルト
			targetPos.y = pPos.y + 100.0f;
			// Keeps the Surtr hover point at least 40 units under the top of the view.
			if(targetPos.y > (myView.LimitTop - 40.0f)) {
				targetPos.y = myView.LimitTop - 40.0f;
			}
			if(pPos.x < myView.CameraX) {
				targetPos.x = leftLimit + 40.0f;
				MoveDirection = ObjectDirection.RIGHT;
			}
			else {
				targetPos.x = rightLimit - 40.0f;
				MoveDirection = ObjectDirection.LEFT;
			}
			break;
		case 7:
			// エキドナ
			targetPos.x = 0.0f;
			targetPos.y = myView.CameraY + 100.0f;
			break;
		default:
			// ヘル
			setHelAttackPosition();
			break;
		}
		// Must follow the destination choice, because it takes distance and angle from the new
		// targetPos.
		setMoveParameter();
		fz = 1;
		subSta = 0;
		subCount = 0;
		subActCnt = 0;
		bltCount = 0;
	}

	// 移動パラメータを設定
	private void setMoveParameter() {
		// Each leg starts from rest. For example, a target 30 right and 40 up gives targetDest 50
		// and moveRad atan2(40, 30) ≈ 0.927.
		moveSpd = 0.0f;
		float		dstX = targetPos.x - myPos.x;
		float		dstY = targetPos.y - myPos.y;
		targetDest = Mathf.Sqrt((dstX * dstX) + (dstY * dstY));
		moveRad = Mathf.Atan2(dstY, dstX);
		targetSpd = maxSpd;
	}

	// 親から移動情報の設定
	public void setParent(The9ThChild p) {
		parent = p;
	}

	// 上下運動
	private void vRadAction() {
		// At 0.04 rad per frame one bob cycle lasts about 157 frames, with an amplitude of ±8
		// units around myPos.y; subtracting 2π once past π keeps the phase bounded.
		vRad += 0.04f;
		if(vRad > Mathf.PI) {
			vRad -= 6.28318548f;
		}
		actionPosition.y = myPos.y + (Mathf.Sin(vRad) * 8.0f);
	}

	// 当たり判定
	public override bool MoveCharacterHitCallBack(ref HITRET data) {
		// Records at most hitElmList.Length results per frame and ignores hits from itself. An
		// attacker's hit counts as a shield hit if the other side's element has DEFNSE. Defender
		// damage becomes guard while allGuardMode is set, and shielding always counts as guard.
		// The method returns true only when a result is stored.
		if(hitElmList.Length <= hitResCount) {
			return false;
		}
		if(data.go == gameObject) {
			return false;
		}
		switch(data.tac) {
		case L2HITTACTICS.ATTAKER: 
			if((data.element & HITELEMENT.DEFNSE) != 0) {
				totalShield++;
				hitElmList[hitResCount] = HitResponseType.SHIELD;
			}
			else {
				totalHit++;
				hitElmList[hitResCount] = HitResponseType.HIT;
			}
			break;
		case L2HITTACTICS.DEFENDER: 
			if(allGuardMode == true) {
				totalGuard += data.dmg;
				hitElmList[hitResCount] = HitResponseType.EL_GUARD;
			}
			else {
				totalDmg += data.dmg;
				hitElmList[hitResCount] = HitResponseType.DAMAGE;
			}
			break;
		case L2HITTACTICS.SHIELDING: 
			hitElmList[hitResCount] = HitResponseType.GUARD;
			totalGuard += (int)data.dmg;
			break;
		}

		hitresList[hitResCount] = data;
		hitResCount++;
		somethingHit = true;
		return true;
	}

	//
	public void fightBoss3() {
		Vector3		vec = Vector3.zero;
		// スプライト拡大縮小
		vec.x = 0.5f;
		vec.y = 0.5f;
		vec.z = 1.0f;

		hardMode = parent.isHardMode();

		// スプライトアニメ起動
		mainSS.setAnimeActive(true);
		legSS.setAnimeActive(true);
		// スプライト拡大縮小
		mainSS.MyObject.transform.localScale = vec;
		legSS.MyObject.transform.localScale = vec;

		targetLegDeg = 0.0f;
		vRad = 0.0f;
		// 本体移動位置
		myPos.x = actionPosition.x;
		myPos.y = actionPosition.y;
		myPos.z = actionPosition.z;

		// アテン生成
		atenpress = Instantiate(
				atenBltPrefab,
				gameObject.transform.position,
				Quaternion.identity).GetComponent<Boss3AtenPress>();
		atenpress.initTask();
		atenpress.setParameter(atenPow, atenSpd);
		// スルト生成
		sultrPunch = Instantiate(
				sultPunchPrefab,
				gameObject.transform.position,
				Quaternion.identity).GetComponent<Boss3SidePunch>();
		sultrPunch.initTask();
		sultrPunch.setParameter(sultrPow, sultrSpd);
		lvupWait = false;

		// 地面Y座標
		RaycastHit	rayHit;
		// A hit from the ray cast sets the landing height used later by the death fall; a miss
		// uses -96.
		if(L2Math.MyRayCast(ref actionPosition, 2, out rayHit, 500.0f, true) == true) {
			groundY = rayHit.point.y;
		}
		else {
			groundY = -96.0f;
		}

		// 宙に隠す
		targetPos = myPos;
		// Hides the body above the view by twice its height; with height 20 that is 40 units above
		// LimitTop.
		myPos.y = actionPosition.y = myView.LimitTop + (height * 2.0f);
		transform.position = myPos;

		// 移動情報リセット
		setMoveParameter();

		// スプライトアニメ起動
		mainSS.setAnime(waitId, 0, 0, Speed);
		legSS.setAnime(waitId, 0, 0, Speed);
		mainSS.forceUpdate();
		legSS.forceUpdate();

		// 脚のジョイント情報を再設
		legSS.jointToOtherParts(l2b, b2l);

		// ダメージ無し
		allGuardMode = true;

		playSE(156, 1.0f, 1.0f);

		// State 111 moves down from hiding and then switches to attack selection.
		fz = 111;
	}

	// 初期化
	public override void groundInit() {
		width = 20.0f;
		height = 20.0f;
		gravity = 0.25f;
		// スプライト
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		legSS = SSContainers[1];
		legSS.initSSData();
		legSS.startColorBlend();
		legSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		// SSアニメ
		attack1Id = mainSS.getAnimeIndexNo("attack1");
		attack2Id = mainSS.getAnimeIndexNo("attack2L");
		attack3Id = mainSS.getAnimeIndexNo("attack3");
		attack4Id = mainSS.getAnimeIndexNo("attack4");
		attack5Id = mainSS.getAnimeIndexNo("attack5");
		attack6Id = mainSS.getAnimeIndexNo("attack6");
		attack7Id = mainSS.getAnimeIndexNo("attack7L");
		attack8Id = mainSS.getAnimeIndexNo("attack8");
		attack9PreLId = mainSS.getAnimeIndexNo("attack9Lpre");
		attack9PreRId = mainSS.getAnimeIndexNo("attack9Rpre");
		attack9LId = mainSS.getAnimeIndexNo("attack9L");
		attack9RId = mainSS.getAnimeIndexNo("attack9R");
		damageId = mainSS.getAnimeIndexNo("damageL");
		dead1Id = mainSS.getAnimeIndexNo("dead1L");
		dead2Id = mainSS.getAnimeIndexNo("dead2L");
		dead3Id = mainSS.getAnimeIndexNo("dead3L");
		divePreId = mainSS.getAnimeIndexNo("divePre");
		diveId = mainSS.getAnimeIndexNo("dive");
		getId = mainSS.getAnimeIndexNo("get");
		upId = mainSS.getAnimeIndexNo("up");
		waitId = mainSS.getAnimeIndexNo("wait");
		// ジョイント取得
		jointL = mainSS.getPartsJointObject("joint_left");
		jointR = mainSS.getPartsJointObject("joint_right");
		jointC = mainSS.getPartsJointObject("joint_center");
		b2l = mainSS.getPartsJointObject("joint_body");
		l2b = legSS.getPartsJointObject("joint_body");
		// 脚部ルート設定
		legSS.setTargetRoot(mainSS);
		// 初期化
		resetActionCharacter(true);

		// SSリセット
		mainSS.setAnimeActive(false);
		// Animation stays frozen until fightBoss3 starts it.
		legSS.setAnimeActive(false);

		// ダメージを受けない初期化
		locMode = preLocMode = LocationMode.HIGH_MOVE;
		rockCash = new int[5];

		pl = sys.getPlayer();
		// The looping beam sound is created as a child of the boss, and the laser attack and
		// damage handling start and stop it.
		beamSe = Instantiate(laserSePrefab, transform).GetComponent<EnvSEPlayer>();
		beamSe.forceInit();

		zDrawOffset = 5.0f;
		renderCheckSkip = true;
	}

	// ダメージ
	//
	// ダメージ色は赤
	// 
	protected override void recoverEnemyDamageColor() {
		// Fades each nonzero channel by 0.16 per frame down to 0 and writes to both containers
		// only if something changed, so a channel at 1.0 settles in 7 frames. Past state 1025 this
		// does nothing, which leaves the death brightening alone.
		float	red = mainSS.red;
		float	green = mainSS.green;
		float	blue = mainSS.blue;
		bool	flag = false;

		if(fz > 1025) {
			return;
		}
		if(red > 0.0f) {
			flag = true;
			red -= 0.16f;
			if(red < 0.0f) {
				red = 0.0f;
			}
		}
		if(blue > 0.0f) {
			flag = true;
			blue -= 0.16f;
			if(blue < 0.0f) {
				blue = 0.0f;
			}
		}
		if(green > 0.0f) {
			flag = true;
			green -= 0.16f;
			if(green < 0.0f) {
				green = 0.0f;
			}
		}
		if(flag == true) {
			mainSS.setColor(1.0f, red, green, blue);
			legSS.setColor(1.0f, red, green, blue);
		}
	}

	//
	protected override void changeEnemyDamageColor() {
		// Damage flash writes red 0 and green 1 and keeps the current blue.
		float		blue;
		blue = mainSS.blue;
		mainSS.setColor(1.0f, 0.0f, 1.0f, blue);
		legSS.setColor(1.0f, 0.0f, 1.0f, blue);
	}

	//
	protected override void changeEnemyNoDamageColor() {
		// Guarded-hit flash keeps red, writes green 1 and clears blue.
		float		red;
		red = mainSS.red;
		mainSS.setColor(1.0f, red, 1.0f, 0.0f);
		legSS.setColor(1.0f,  red, 1.0f, 0.0f);
	}

	// 撃破色変化
	protected override void enemyDownColorChange() {
		// Raises all three channels together to the green value plus 0.008 per frame, so a full
		// rise from 0 takes 125 frames. Once the colour is within 0.008 of 1 and the final
		// particle system has no particles left, the task ends and the parent is told the boss is
		// finished.
		float		green;
		green = mainSS.green;
		if(green < 1.0f) {
			green += 0.008f;
			if(green > 1.0f) {
				green = 1.0f;
			}
			mainSS.setColor(1.0f, green, green, green);
			legSS.setColor(1.0f, green, green, green);
		}
		// 明るくなったら
		if(green >= (1.0f - 0.008f) && lastParticle.particleCount < 1) {
			taskOut();
			parent.bossFinish();
			fz++;
		}
	}

	// 自キャラ用リセット
	protected override bool resetParameter() {
		// Nothing is derived unless the base reset succeeds.
		if(base.resetParameter() == false) {
			return false;
		}

		// 各種パラメータを取得
		fafnirPow = getLevelModValue(baseFafnirPow, hardestFafnirPow);
		fafnirSpd = getLevelModValue(baseFafnirSpd, hardestFafnirSpd);
		fafnirBullets = getLevelModValue(baseFafnirBulletCount, hardestFafnirBulletCount);
		vritraPow = getLevelModValue(baseVritraPow, hardestVritraPow);
		vritraSpd = getLevelModValue(baseVritraSpd, hardestVritraSpd);
		kujyataPow = getLevelModValue(baseKujyataPow, hardestKujyataPow);
		kujyataSpd = getLevelModValue(baseKujyataSpd, hardestKujyataSpd);
		kujyataBullets = getLevelModValue(baseKujyataBulletCount, hardestKujyataBulletCount);
		jormunPow = getLevelModValue(baseJormunPow, hardestJormunPow);
		jormunSpd = getLevelModValue(baseJormunSpd, hardestJormunSpd);
		jorumunBullets = getLevelModValue(baseJormunBulletCount, hardestJormunBulletCount);
		anuPow = getLevelModValue(baseAnuPow, hardestAnuPow);
		anuSpd = getLevelModValue(baseAnuSpd, hardestAnuSpd);
		anuBltCount = getLevelModValue(baseAnuBulletCount, hardestAnuBulletCount);
		atenPow = getLevelModValue(baseAtenPow, hardestAtenPow);
		atenSpd = getLevelModValue(baseAtenSpd, hardestAtenSpd);
		sultrPow = getLevelModValue(baseSultrPow, hardestSultrPow);
		sultrSpd = getLevelModValue(baseSultrSpd, hardestSultrSpd);
		echidnaPow = getLevelModValue(baseEchidnaPow, hardestEchidnaPow);
		echidnaSpd = getLevelModValue(baseEchidnaSpd, hardestEchidnaSpd);
		helPow = getLevelModValue(baseHelPow, hardestHelPow);
		helSpd = getLevelModValue(baseHelSpd, hardestHelSpd);

		return true;
	}

	// 自キャラ用リセット
	public override void resetActionCharacter(bool total_reset) {
		if(total_reset) {
			// フラグ初期化
			resetParameter();
			// レーザー初期化
			int		laserCnt = echidnaBeamBase.Length;
			float		laserDeg = 360.0f / laserCnt;
			for(int i = 0; i < laserCnt; i++) {
				echidnaBeamBase[i].setLaserParameter(5.0f, echidnaPow, false, laserPivotObject);
				echidnaBeamBase[i].setRotateDegOffset(-90.0f + (laserDeg * i));
			}
			// 移動関係
			maxSpd = 3.75f * Speed;
			addSpd = maxSpd * 0.034f;
			brkSpd = maxSpd * 0.1f;
			anuInterval = Mathf.RoundToInt(60.0f / Speed);	// 1秒間
			rightLimit = myView.LimitRight - 40.0f - (maxSpd * 15.0f);
			leftLimit = myView.LimitLeft + 40.0f + (maxSpd * 15.0f);
			if(hardMode) {
				lvUpDmg = Mathf.RoundToInt((float)BaseHp / 15.0f);
			}
			else {
				lvUpDmg = Mathf.RoundToInt((float)BaseHp / 12.0f);
			}
			phaseDmg = 0;
			// 内部ステータス
			atkSta = 0;
			// 各種フラグ
			madMode = false;
		}
	}

	// 移動終了
	private void endMove() {
		// Snaps myPos to the target so that rounding in moveAction never leaves the body short.
		moveSpd = 0.0f;
		targetDest = 0.0f;
		hSpeed = 0.0f;
		vSpeed = 0.0f;
		myPos.x = targetPos.x;
		myPos.y = targetPos.y;
	}

	// 一般的な移動チェック
	private bool moveAction() {
		// Returns true on arrival, and also when no distance remains. It accelerates by 5% of
		// targetSpd per frame until it reaches cruise speed, which at 3.75 is 20 frames of
		// +0.1875. Once the remaining distance is less than targetSpd, it loses 2.5% of its speed
		// each frame, and below 0.01 it stops and snaps to the target.
		if(targetDest > 0.0f) {
			// 目的地までの距離を減らす
			targetDest -= moveSpd;
			if(targetDest < 0.0f) {
				// 到達
				endMove();
				return true;
			}
			// 余り距離を減速出来るかチェック
			if(targetDest < targetSpd) {
				// 減速中
				moveSpd -= (moveSpd * 0.025f);
				if(moveSpd < 0.01f) {
					// 停止
					endMove();
					return true;
				}
			}
			else if(moveSpd < targetSpd) {
				// 加速中
				moveSpd += (targetSpd * 0.05f);
				if(moveSpd > targetSpd) {
					moveSpd = targetSpd;
				}
			}
			// Converts the scalar speed along moveRad into vertical and horizontal components.
			vSpeed = moveSpd * Mathf.Sin(moveRad);
			hSpeed = moveSpd * Mathf.Cos(moveRad);
			return false;
		}
		return true;
	}

	//
	private void attackFinishWait() {
		// 殆どの攻撃は終了後待機アニメに戻る
		if(mainSS.AnimeEndFlag == true) {
			// 　待機アニメ
			mainSS.setAnime(waitId, 0, 0, Speed);
			if(hardMode) {
				setNextAttack();
			}
			else {
				fz = 101;
			}
		}
	}

	// ファフニールパターン
	private void fafnirAction() {
		// Step 0 accelerates toward the facing side's limit by brkSpd per frame, and step 1 brakes
		// to a stop; after that the attack either reverses and runs again or ends once every shot
		// is spent. Step 2 is the same braking, but no further shots are fired.
		switch(subSta) {
		case 0:
			// 移動
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setAnime(attack1Id, 0, 0, Speed);
			}
			switch(MoveDirection) {
			case ObjectDirection.LEFT:
				if(myPos.x < leftLimit) {
					subSta = 1;
				}
				else {
					moveSpd -= brkSpd;
					if(moveSpd < -maxSpd) {
						moveSpd = -maxSpd;
					}
				}
				break;
			default:
				if(myPos.x > rightLimit) {
					subSta = 1;
				}
				else {
					moveSpd += brkSpd;
					if(moveSpd > maxSpd) {
						moveSpd = maxSpd;
					}
				}
				break;
			}
			break;
		case 1:
		case 2:
			// 停止しつつ弾
			if(fz == 2) {
				if(mainSS.AnimeEndFlag == true) {
					mainSS.setAnime(waitId, 0, 0, Speed);
				}
			}
			else {
				if(mainSS.AnimeEndFlag == true) {
					mainSS.setAnime(attack1Id, 0, 0, Speed);
				}
			}
			switch(MoveDirection) {
			case ObjectDirection.LEFT:
				moveSpd += brkSpd;
				if(moveSpd >= 0.0f) {
					moveSpd = 0.0f;
					if(subActCnt >= fafnirBullets) {
						// 攻撃が終了
						if(hardMode) {
							setNextAttack();
						}
						else {
							fz = 101;
						}
					}
					else {
						MoveDirection = ObjectDirection.RIGHT;
						subSta = 0;
					}
				}
				break;
			default:
				moveSpd -= brkSpd;
				if(moveSpd <= 0.0f) {
					moveSpd = 0.0f;
					if(subActCnt >= fafnirBullets) {
						// 攻撃が終了
						if(hardMode) {
							setNextAttack();
						}
						else {
							fz = 101;
						}
					}
					else {
						MoveDirection = ObjectDirection.LEFT;
						subSta = 0;
					}
				}	
				break;
			}
			break;
		}
		// 火炎弾発射
		if(subSta < 2) {
			subCount++;
			if(subCount > 15) {
				subCount = 0;
				subActCnt++;
				if(subActCnt < fafnirBullets) {
					FafnirFireball	flmObj = Instantiate(fafnirBltPrefab, jointC.transform.position, Quaternion.identity).GetComponent<FafnirFireball>();
					flmObj.initTask();
					// The angle is (70 + 2r − 90) degrees, so r = 0 gives −20° and r = 20 gives
					// +20°, in 2° steps.
					float	rot = ((70 + (getRandom(21) * 2)) - 90.0f) * Mathf.Deg2Rad;
					int	flag = 0;
					if(hardMode) {
						flag = 1;
					}
					playSE(46, 1.0f, 1.0f);
					flmObj.setBallParameter(fafnirPow, fafnirSpd, rot, flag);
				}
				else {
					// 攻撃終了待機
					mainSS.setCompletionAnime(waitId, 0, 30, Speed);
					subSta = 2;
				}
			}
		}
		// Fafnir movement is purely horizontal.
		hSpeed = moveSpd;
	}

	// 弾の発射
	private void shotVritraBullet() {
		// Aims 12 units above the player's position from the head joint. If the aim points behind
		// the facing, the horizontal part is capped at ±0.2 and the angle is recomputed from it,
		// which bends the shot toward vertical.
		Vector3		p = pl.getPlayerPositon();
		Vector3		flmPos = jointC.transform.position;
		p.y += 12.0f;
		float	rot = Mathf.Atan2((p.y - flmPos.y), (p.x - flmPos.x));
		float	radX = Mathf.Cos(rot);
		float	radY = Mathf.Sin(rot);
		switch(MoveDirection) {
		case ObjectDirection.LEFT:
			if(radX > 0.2f) {
				radX = 0.2f;
				rot = Mathf.Atan2(radY, radX);
			}
			break;
		default:
			if(radX < -0.2f) {
				radX = -0.2f;
				rot = Mathf.Atan2(radY, radX);
			}
			break;
		}

		playSE(9, 1.0f, 1.0f);
		// 生成座標は口の位置から
		VritraRollingCore	vritObj;
		// Hard mode fires two cores at ±5° around the aim, and normal mode fires one core straight
		// at it.
		if(hardMode) {
			// 攻撃本体＋陽動
			vritObj = Instantiate(vritraBltPrefab, jointC.transform.position, Quaternion.identity).GetComponent<VritraRollingCore>();
			vritObj.initTask();
			vritObj.setBulletParameter(null, vritraPow, vritraSpd, 1.0f, rot + 5.0f * Mathf.Deg2Rad);
			vritObj = Instantiate(vritraBltPrefab, jointC.transform.position, Quaternion.identity).GetComponent<VritraRollingCore>();
			vritObj.initTask();
			vritObj.setBulletParameter(null, vritraPow, vritraSpd, 1.0f, rot - 5.0f * Mathf.Deg2Rad);
		}
		else {
			vritObj = Instantiate(vritraBltPrefab, jointC.transform.position, Quaternion.identity).GetComponent<VritraRollingCore>();
			vritObj.initTask();
			vritObj.setBulletParameter(null, vritraPow, vritraSpd, 1.0f, rot);
		}
	}

	// ヴリトラ
	private void vritraAction() {
		// The shot leaves on the first frame with animation flag 0 set; if the animation ends
		// before the flag appears, step 1 fires at the end instead, so each attack fires exactly
		// once.
		switch(subSta) {
		case 0:
			// 口を開く（左右方向）
			if(mainSS.AnimeEndFlag == true) {
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					mainSS.setAnime(attack2Id, 1, 0, Speed);
					break;
				default:
					mainSS.setAnime(attack2Id + 1, 1, 0, Speed);
					break;
				}
				subSta++;
			}
			break;
		case 1:
			// 球状衝撃波を発射
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setCompletionAnime(waitId, 0, 30, Speed);
				subSta = 3;
				shotVritraBullet();
			}
			else if(mainSS.getAnimeFlag(0) != 0) {
				subSta = 2;
				shotVritraBullet();
			}
			break;
		case 2:
			// 攻撃待機完了
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setCompletionAnime(waitId, 0, 30, Speed);
				subSta = 3;
			}
			break;
		default:
			attackFinishWait();
			break;
		}
	}

	// クジャータ
	private void shotKuyataRock() {
		// 既に使った乱数の回避
		int	num;
		int	cnt = 0;
		num = getRandom(20);
		for(int i = 0; i < 5; i++) {
			if(num == rockCash[i]) {
				// 取得した数、既に取扱い済み
				num = getRandom(20);
				if(cnt > 3) {
					// 発射される岩が被る位置はスルー
					cashIndex = i;
					break;
				}
				i = 0;
				cnt++;
			}
		}
		// キャッシュ更新
		rockCash[cashIndex] = num;
		cashIndex = (cashIndex < 4) ? cashIndex + 1 : 0;

		KujyataMagmaRock	kujyObj = Instantiate(kujyataBltPrefab, jointC.transform.position, Quaternion.identity).GetComponent<KujyataMagmaRock>();
		kujyObj.initTask();
		kujyObj.setParameter(kujyataPow, kujyataSpd, num, hardMode);
	}

	// クジャータ
	private void kuyataAction() {
		// Rocks drop every 11 frames; bltCount is incremented before the check, so with 10 bullets
		// counts 1–10 fire and count 11 ends the attack, giving exactly 10 rocks.
		switch(subSta) {
		case 0:
			if(mainSS.AnimeEndFlag == true) {
				subSta++;
				subCount = 0;
				bltCount = 0;
				mainSS.setAnime(attack3Id, 0, 0, Speed);
				playSE(194, 1.0f, 1.0f);
			}
			break;
		case 1:
			subCount++;
			if(subCount > 10) {
				subCount = 0;
				bltCount++;
				if(bltCount > kujyataBullets) {
					mainSS.setCompletionAnime(waitId, 0, 30, Speed);
					subSta++;
					return;
				}
				shotKuyataRock();
			}
			break;
		default:
			attackFinishWait();
			break;
		}
	}

	// ジョルムンガンド
	private void jormungandAction() {
		// Slides to the limit on the facing side and fires a missile every 21 frames. In normal
		// mode the attack ends when the slide ends, or after the last missile once the slide
		// finishes. In hard mode it bounces between the two limits until every missile is spent.
		switch(subSta) {
		case 0:
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setAnime(attack4Id, 0, 0, Speed);
			}
			switch(MoveDirection) {
			case ObjectDirection.LEFT:
				targetPos.x = leftLimit;
				break;
			default:
				targetPos.x = rightLimit;
				break;
			}
			bltCount = 0;
			subCount = 0;
			setMoveParameter();
			subSta++;
			break;
		case 1:
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setAnime(attack4Id, 0, 0, Speed);
			}
			// 移動中
			bool	moveFinish = false;
			if(moveAction() == true) {
				moveFinish = true;
			}
			// ミサイルを撃つｘ回撃つ
			subCount++;
			if(subCount > 20) {
				bltCount++;
				subCount = 0;
				float	rot = 0.0f;
				// ミサイルを撃つ
				Vector3			playPos = pl.getPlayerPositon();
				Vector3			bossPos = jointC.transform.position;
				playPos.y += 10.0f;	// プレイヤーは足元で当たり判定を取らない為補正値
				playSE(211, 1.0f, 1.0f);
				JormungandMissile	missile = Instantiate(jormunBltPrefab, bossPos, Quaternion.identity).GetComponent<JormungandMissile>();
				missile.initTask();

				// The launch angle points along the slide toward targetPos, and the player
				// position goes in as a separate argument.
				rot = Mathf.Atan2((targetPos.y - bossPos.y), (targetPos.x - bossPos.x));
				missile.setMissileParameters(null, ref playPos, jormunPow, jormunSpd, rot);

				// 撃つ回数が決定
				if(bltCount >= jorumunBullets) {
					subSta++;
				}
			}
			if(moveFinish == true) {
				// HARDの場合、行ったり来たり
				if(hardMode) {
					switch(MoveDirection) {
					case ObjectDirection.LEFT:
						MoveDirection = ObjectDirection.RIGHT;
						targetPos.x = rightLimit;
						break;
					default:
						MoveDirection = ObjectDirection.LEFT;
						targetPos.x = leftLimit;
						break;
					}
					setMoveParameter();
				}
				else {
					// 攻撃待機アニメに移行
					if(subSta == 1) {
						mainSS.setCompletionAnime(waitId, 0, 30, Speed);
						subSta = 3;
					}
				}
			}
			break;
		case 2:
			// 移動終了待ち
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setAnime(attack4Id, 0, 0, Speed);
			}
			if(moveAction() == true) {
				subSta++;
				mainSS.setCompletionAnime(waitId, 0, 30, Speed);
			}
			break;
		default:
			attackFinishWait();
			break;
		}
	}

	// アテンナラ
	private void atenlaAction() {
		// Hard mode drops the press as soon as the windup animation starts, while normal mode
		// drops it at the animation's flag frame, or at the end if no flag appears; the rise
		// started at dispatch continues through steps 1 and 2.
		switch(subSta) {
		case 0:
			// モーション開始
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setAnime(attack5Id, 1, 0, Speed);
				subSta++;
				if(hardMode) {
					atenpress.startFall();
				}
			}
			break;
		case 1:
			// アテンナラ射出
			moveAction();
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setCompletionAnime(waitId, 0, 30, Speed);
				subSta = 3;
				if(hardMode == false) {
					atenpress.startFall();
				}
			}
			else if(mainSS.getAnimeFlag(0) != 0) {
				subSta = 2;
				if(hardMode == false) {
					atenpress.startFall();
				}
			}
			break;
		case 2:
			// 攻撃終了
			moveAction();
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setCompletionAnime(waitId, 0, 30, Speed);
				subSta = 3;
			}
			break;
		default:
			attackFinishWait();
			break;
		}
	}

	// 鋸飛ばし
	private void anuAction() {
		// Throws a saw toward the player's side every anuInterval + 1 frames while chasing the
		// player horizontally at up to maxSpd. After the last saw it brakes by brkSpd per frame to
		// a standstill.
		Vector3		p = pl.getPlayerPositon();
		switch(subSta) {
		case 0:
			// 鋸飛ばし
			subCount++;
			if(subCount > anuInterval) {
				subCount = 0;
				bltCount++;
				// 鋸生成
				playSE(182, 1.0f, 1.0f);
				Boss3Saw	sawObj = Instantiate(anuBltPrefab, jointC.transform.position, Quaternion.identity).GetComponent<Boss3Saw>();
				sawObj.initTask();
				if(myPos.x < p.x) {
					sawObj.setSawParameter(ObjectDirection.RIGHT, anuPow, anuSpd, false);
				}
				else {
					sawObj.setSawParameter(ObjectDirection.LEFT, anuPow, anuSpd, false);
				}
				if(bltCount >= anuBltCount) {
					subSta++;
					mainSS.setCompletionAnime(waitId, 0, 30, Speed);
				}
			}
			break;
		default:
			// 攻撃終了待ち
			attackFinishWait();
			break;
		}
		if(subSta < 1) {
			if(myPos.x > p.x) {
				hSpeed -= addSpd;
				if(hSpeed < -maxSpd) {
					hSpeed = -maxSpd;
				}
			}
			else {
				hSpeed += addSpd;
				if(hSpeed > maxSpd) {
					hSpeed = maxSpd;
				}
			}
			// 飛行禁止エリア以下になると止める
			if(hSpeed < 0.0f) {
				// Chasing stops at the view edges by pinning both actionPosition and myPos.
				if(actionPosition.x < myView.LimitLeft) {
					actionPosition.x = myView.LimitLeft;
					myPos.x = actionPosition.x;
				}
			}
			else if(hSpeed > 0.0f) {
				if(actionPosition.x > myView.LimitRight) {
					actionPosition.x = myView.LimitRight;
					myPos.x = actionPosition.x;
				}
			}
			return;
		}
		if(hSpeed > 0.0f) {
			hSpeed -= brkSpd;
			if(hSpeed < 0.0f) {
				hSpeed = 0.0f;
			}
		}
		else if(hSpeed < 0.0f) {
			hSpeed += brkSpd;
			if(hSpeed > 0.0f) {
				hSpeed = 0.0f;
			}
		}
	}

	// 横薙ぎ
	private void sultrAction() {
		// Plays the directional windup, launches the shared punch 50 units below the body when the
		// windup ends, and then waits out the follow-through.
		switch(subSta) {
		case 0:
			switch(MoveDirection) {
			case ObjectDirection.LEFT:
				mainSS.setCompletionAnime(attack7Id, 0, 90, Speed);
				break;
			default:
				mainSS.setCompletionAnime(attack7Id + 1, 0, 90, Speed);
				break;
			}
			subSta++;
			break;
		case 1:
			if(mainSS.AnimeEndFlag == true) {
				subSta++;
				// 手を生成して初速と方向を設定
				playSE(199, 1.0f, 1.0f);
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					sultrPunch.setPunch(ObjectDirection.LEFT, actionPosition.y - 50.0f);
					break;
				default:
					sultrPunch.setPunch(ObjectDirection.RIGHT, actionPosition.y - 50.0f);
					break;
				}
			}
			break;
		case 2:
			if(mainSS.AnimeEndFlag == true) {
				// 攻撃待機
				mainSS.setCompletionAnime(waitId, 0, 30, Speed);
				subSta++;
			}
			break;
		default:
			attackFinishWait();
			break;
		}
	}

	// エキドナ
	private void echidnaAction() {
		// Moves to the limit on the side away from the player at CameraY − 80, sweeps across to
		// the other limit, and then rises to the camera centre. After a windup, all beams rotate
		// together by echidnaDegAdd per frame for round(180 / echidnaDegAdd) frames, which is a
		// half turn; at speed 1 that is 0.5° per frame for 360 frames.
		Vector3		p = pl.getPlayerPositon();
		switch(subSta) {
		case 0:
			// ターゲット位置原点を画面中央下に決める
			if(p.x < myPos.x) {
				targetPos.x = rightLimit;
				MoveDirection = ObjectDirection.LEFT;
			}
			else {
				targetPos.x = leftLimit;
				MoveDirection = ObjectDirection.RIGHT;
			}
			targetPos.y = myView.CameraY - 80.0f;
			setMoveParameter();
			subSta++;
			break;
		case 1:
			// 目標ポジションに移動
			if(moveAction() == true) {
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					targetPos.x = leftLimit;
					break;
				default:
					targetPos.x = rightLimit;
					break;
				}
				setMoveParameter();
				subSta++;
			}
			break;
		case 2:
			// 中央移動
			if(moveAction() == true) {
				targetPos.y = myView.CameraY;
				targetPos.x = myView.CameraX;
				setMoveParameter();
				subSta++;
			}
			break;
		case 3:
			// 中央最下部到達
			if(moveAction() == true) {
				// 出力開始
				// アニメーションキャラ
				mainSS.setCompletionAnime(attack8Id, 0, 30, Speed);
				subSta++;
				playSE(113, 1.0f, 1.0f);
			}
			break;
		case 4:
			if(mainSS.AnimeEndFlag == true) {
				subSta++;
				mainSS.setAnime(attack8Id, 0, 0, Speed);
				int	cnt = echidnaBeamBase.Length;
				// エフェクトの回転と移動
				laserPivotObject.transform.position = jointC.transform.position;
				// レーザー初期座標
				echidnaDegAdd = 0.5f * echidnaSpd;
				subCount = Mathf.RoundToInt(180.0f / echidnaDegAdd);
				echidnaDeg = 0.0f;
				// 追尾回転値リセット
				laserPivotObject.transform.localRotation = Quaternion.AngleAxis(echidnaDeg, Vector3.forward);
				// The sweep turns clockwise or counter-clockwise depending on which side the
				// player is on when the beams start.
				if(p.x < myPos.x) {
					MoveDirection = ObjectDirection.LEFT;
				}
				else {
					MoveDirection = ObjectDirection.RIGHT;
				}
				// レーザー開始
				beamSe.recoverLoop();
				beamSe.play(0, 0);
				for(int i = 0; i < cnt; i++) {
					echidnaBeamBase[i].shotStart();
				}
			}
			break;
		case 5:
			// レーザー追尾
			laserPivotObject.transform.position = jointC.transform.position;
			switch(MoveDirection) {
			case ObjectDirection.LEFT:
				// Wrapping keeps the angle within ±180 for the pivot rotation.
				echidnaDeg -= echidnaDegAdd;
				if(echidnaDeg < -180.0f) {
					echidnaDeg += 360.0f;
				}
				break;
			default:
				echidnaDeg += echidnaDegAdd;
				if(echidnaDeg > 180.0f) {
					echidnaDeg -= 360.0f;
				}
				break;
			}
			laserPivotObject.transform.localRotation = Quaternion.AngleAxis(echidnaDeg, Vector3.forward);
			subCount--;
			if(subCount < 1) {
				// 終了
				int	cnt = echidnaBeamBase.Length;
				for(int i = 0; i < cnt; i++) {
					echidnaBeamBase[i].shotStop();
				}
				beamSe.removeLoop();
				mainSS.setCompletionAnime(waitId, 0, 30, Speed);
				subSta++;
			}
			break;
		default:
			attackFinishWait();
			break;
		}
	}

	// ヘル
	private void helAction() {
		// Each slash leaves from the hand on the facing side. subCount holds the slashes still to
		// come: hard mode sets 2 at dispatch, so it repositions once and slashes twice, while
		// normal mode enters with 0 and finishes after one slash.
		switch(subSta) {
		case 0:
			if(mainSS.AnimeEndFlag == true) {
				// 攻撃剣波生成
				HelSlashEffect	slshObj;
				Vector3		pPos = pl.getPlayerPositon();
				pPos.y += 10.0f;	// プレイヤーは足元で当たり判定を取らない為補正値
				Vector3		handPos;
				float		rot;
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					mainSS.setAnime(attack9LId, 1, 0, Speed);
					handPos = jointL.transform.position;
					rot = Mathf.Atan2((pPos.y - handPos.y), (pPos.x - handPos.x));
					// 左腕から射出される弾が当たる範囲は
					// (-90度から-144度)
					if(rot > (-90.0f * Mathf.Deg2Rad)) {
						rot = -90.0f * Mathf.Deg2Rad;
					}
					else if(rot < (-144.0f * Mathf.Deg2Rad)) {
						rot = -144.0f * Mathf.Deg2Rad;
					}
					break;
				default:
					mainSS.setAnime(attack9RId, 1, 0, Speed);
					handPos = jointR.transform.position;
					rot = Mathf.Atan2((pPos.y - handPos.y), (pPos.x - handPos.x));
					// 右腕から射出される弾が当たる範囲は
					// (-90度から-36度)
					if(rot < (-90.0f * Mathf.Deg2Rad)) {
						rot = -90.0f * Mathf.Deg2Rad;
					}
					else if(rot > (-36.0f * Mathf.Deg2Rad)) {
						rot = -36.0f * Mathf.Deg2Rad;
					}
					break;
				}
				slshObj = Instantiate(helBltPrefab, handPos, Quaternion.identity).GetComponent<HelSlashEffect>();
				slshObj.initTask();
				slshObj.setParameter(helPow, 1.0f, helSpd, rot);
				subSta++;
			}
			break;
		case 1:
			if(mainSS.AnimeEndFlag == true) {
				subCount--;
				if(subCount > 0) {
					setHelAttackPosition();
					setMoveParameter();
					mainSS.setAnime(waitId, 0, 0, Speed);
					subSta = 2;
				}
				else {
					mainSS.setAnime(waitId, 1, 0, Speed);
					subSta = 3;
				}
			}
			break;
		case 2:
			// 次の位置に移動し攻撃
			if(moveAction() == true) {
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					mainSS.setCompletionAnime(attack9PreLId, 0, 30, Speed);
					break;
				default:
					mainSS.setCompletionAnime(attack9PreRId, 0, 30, Speed);
					break;
				}
				subSta = 0;
			}
			else if(mainSS.AnimeEndFlag == true) {
				mainSS.setAnime(waitId, 0, 0, Speed);
			}
			break;
		default:
			attackFinishWait();
			break;
		}
	}

	// 体当たり
	private void checkBodyAttack() {
		// If the player is within 150 units, the boss sets a point 10 frames of its current hSpeed
		// back from its heading, clamped to the limits, and starts the dive preparation there; for
		// example, facing left at hSpeed −1.125 moves the target 11.25 units to the right.
		Vector3		pPos = pl.getPlayerPositon();
		float		pPosX = pPos.x;
		float		pPosY = pPos.y;
		float		dstX = pPosX - actionPosition.x;
		float		dstY = pPosY - actionPosition.y;
		if(((dstX * dstX) + (dstY * dstY)) < (150.0f * 150.0f)) {
			// 急降下
			switch(MoveDirection) {
			case ObjectDirection.LEFT:
				targetPos.x = actionPosition.x - (hSpeed * 10.0f);
				if(targetPos.x < leftLimit) {
					targetPos.x = leftLimit;
				}
				break;
			default:
				targetPos.x = actionPosition.x + (hSpeed * 10.0f);
				if(targetPos.x > rightLimit) {
					targetPos.x = rightLimit;
				}
				break;
			}
			// プレイヤー位置と反対に下がる	
			mainSS.setCompletionAnime(divePreId, 0, 20, Speed);
			legSS.setCompletionAnime(divePreId, 0, 20, Speed);
			setMoveParameter();
			subSta = 11;
		}
	}

	// 開始
	private void bodyAttackAction() {
		// Step 0 patrols between the limits at 30% speed and checks for a dive after 120 frames
		// (hard) or 300 frames (normal). Steps 11 and 12 back away and then dive. Step 1 falls
		// until it is buried at y −80, and step 22 waits there (normal mode only). Step 2 rises
		// back to CameraY, and step 3 slides to a limit and then picks the next attack.
		switch(subSta) {
		case 0:
			// 目標位置にスライド
			if(moveAction() == true) {
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					MoveDirection = ObjectDirection.RIGHT;
					targetPos.x = rightLimit;
					break;
				default:
					MoveDirection = ObjectDirection.LEFT;
					targetPos.x = leftLimit;
					break;
				}
				setMoveParameter();
				targetSpd = maxSpd * 0.3f;
			}
			// プレイヤー位置にある程度近づいたら急降下攻撃
			subCount++;
			if(hardMode) {
				if(subCount > 120) {
					checkBodyAttack();
				}
			}
			else {
				if(subCount > 300) {
					checkBodyAttack();
				}
			}
			break;
		case 11:
			// プレイヤー方向へ身を落とす
			moveAction();
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setAnime(divePreId, 1, 0, Speed);
				legSS.setAnime(divePreId, 1, 0, Speed);
				subSta++;
			}
			break;
		case 12:
			// 急降下終了待ち
			if(mainSS.AnimeEndFlag == true) {
				// 急降下アニメ流し
				mainSS.setAnime(diveId, 1, 0, Speed);
				legSS.setAnime(diveId, 1, 0, Speed);
				// 降下位置確定
				Vector3		pPos = pl.getPlayerPositon();
				float		pPosX = pPos.x;
				float		pPosY = pPos.y;
				float		dstX = pPosX - actionPosition.x;
				float		dstY = pPosY - actionPosition.y;
				float		rad = Mathf.Atan2(dstY, dstX);
				// The dive starts with last frame's vertical displacement, and its horizontal
				// drift toward the player is capped at ±0.4 × Speed.
				vSpeed = actionPosition.y - preActionPosition.y;
				hSpeed = Mathf.Cos(rad);
				if(hSpeed < -0.4f) {
					hSpeed = -0.4f;
				}
				else if(hSpeed > 0.4f) {
					hSpeed = 0.4f;
				}
				hSpeed *= Speed;
				playSE(156, 0.7f, 1.4f);
				subSta = 1;
				locMode = preLocMode = LocationMode.THREWFALL;
			}
			break;
		case 1:
			// 地面に埋まるまで
			if(actionPosition.y < (-80.0f)) {
				actionPosition.y = -80.0f;
				subSta = 22;
				subCount = 0;
				hSpeed = 0.0f;
				vSpeed = 0.0f;
				mainSS.setCompletionAnime(waitId, 0, 30, Speed);
				legSS.setCompletionAnime(waitId, 0, 30, Speed);
				locMode = preLocMode = LocationMode.HIGH_MOVE;
			}
			break;
		case 22:
			// 急降下終了待ち
			if(hardMode) {
				subSta = 2;
			}
			else {
				if(mainSS.AnimeEndFlag == true) {
					// 上空へ戻る
					mainSS.setAnime(waitId, 0, 0, Speed);
					legSS.setAnime(waitId, 0, 0, Speed);
					subCount = 0;
					subSta = 2;
				}
			}
			// Whenever step 22 has been left, the boss heads straight up to the camera's centre
			// height from where it stands.
			if(subSta != 22) {
				targetPos.y = myView.CameraY;
				targetPos.x = actionPosition.x;
				setMoveParameter();
				subCount = 0;
				playSE(156, 0.7f, 1.1f);
				locMode = preLocMode = LocationMode.HIGH_MOVE;
			}
			break;
		case 2:
			// 待機アニメ
			if(mainSS.AnimeEndFlag == true) {
				mainSS.setAnime(waitId, 0, 0, Speed);
				legSS.setAnime(waitId, 0, 0, Speed);
			}
			if(moveAction() == true) {
				// 攻撃終了
				Vector3		pPos = pl.getPlayerPositon();
				if(pPos.x < actionPosition.x) {
					MoveDirection = ObjectDirection.LEFT;
					targetPos.x = leftLimit;
				}
				else {
					MoveDirection = ObjectDirection.RIGHT;
					targetPos.x = rightLimit;
				}
				setMoveParameter();
				targetSpd = maxSpd * 0.3f;
				subSta = 3;
				if(mainSS.CurrentAnimeIndex != waitId) {
					mainSS.setAnime(waitId, 0, 0, Speed);
					legSS.setAnime(waitId, 0, 0, Speed);
				}
			}
			break;
		default:
			// 正面
			if(moveAction() == true) {
				// 攻撃待機完了
				subSta = 0;
				setNextAttack();
			}
			break;
		}
	}

	//
	//	戦闘ルーチン
	//

	// 地上戦メイン処理
	public override bool groundFirst() {
		// myPos.x follows actionPosition.x and myPos.y integrates vSpeed; vRadAction then rebuilds
		// actionPosition.y from myPos.y, so the bob never adds up over frames.
		if(fz > 0) {
			myPos.x = actionPosition.x;
			myPos.y += vSpeed;
			switch(fz) {
			case 111:
				// 戦闘タスク開始直後の移動
				if(moveAction() == true) {
					fz = 100;
					allGuardMode = false;
				}
				break;
			case 100:
				// 次の攻撃を取得
				setNextAttack();
				fz = 1;
				break;
			case 1:
				// プレイヤータスク待ちを兼ねた移動
				if(moveAction() == true) {
					switch(atkTarget) {
					case 100:
						// 攻撃フェイズ移行待機
						fz = 11; 		// 体当たり状態
						if(pl.getPlayerPositon().x < myView.CameraX) {
							targetPos.x = leftLimit;
							MoveDirection = ObjectDirection.LEFT;
						}
						else {
							targetPos.x = rightLimit;
							MoveDirection = ObjectDirection.RIGHT;
						}
						subCount = 0;
						// 目標Y座標
						targetPos.y = myView.CameraY;
						setMoveParameter();
						targetSpd = maxSpd * 0.3f;	// 頭を覗かせるほど減速
						break;
					case 0:
						// 通常攻撃
						fz = 2;				// ファフニール
						mainSS.setCompletionAnime(attack1Id, 0, 30, Speed);
						break;
					case 1:
						// ビートラ
						fz = 3;
						switch(MoveDirection) {
						case ObjectDirection.LEFT:
							mainSS.setCompletionAnime(attack2Id, 0, 30, Speed);
							break;
						default:
							mainSS.setCompletionAnime(attack2Id + 1, 0, 30, Speed);
							break;
						}
						break;
					case 2:
						// クジャータ
						fz = 4;
						mainSS.setCompletionAnime(attack3Id, 0, 30, Speed);
						break;
					case 3:
						// ジョルムンガンド
						fz = 5;
						mainSS.setCompletionAnime(attack4Id, 0, 30, Speed);
						break;
					case 4:
						// アテンナラ
						targetPos.y = myView.CameraY + 70.0f;
						setMoveParameter();
						fz = 6;
						if(hardMode) {
							mainSS.setCompletionAnime(attack5Id, 0, 20, Speed);
						}
						else {
							mainSS.setCompletionAnime(attack5Id, 0, 60, Speed);
						}
						break;
					case 5:
						// アヌ
						fz = 7;
						mainSS.setCompletionAnime(attack6Id, 0, 30, Speed);
						break;
					case 6:
						// スルト
						fz = 8;
						break;
					case 7:
						// エキドナ
						fz = 9;
						break;
					case 8:
						// ヘルローラー
						fz = 10;
						switch(MoveDirection) {
						case ObjectDirection.LEFT:
							mainSS.setCompletionAnime(attack9PreLId, 0, 30, Speed);
							break;
						default:
							mainSS.setCompletionAnime(attack9PreRId, 0, 30, Speed);
							break;
						}
						// Hard mode queues two Hel slashes; see helAction.
						if(hardMode) {
							subCount = 2;
						}
						break;
					}
					// Every attack routine starts at its first step.
					subSta = 0;
				}
				break;
			case 2:
				// ファフニール（左右に飛び跳ねて火炎弾発射）
				fafnirAction();
				break;
			case 3:
				// ヴリトラ（中心の前後運動で球状衝撃波発射）
				vritraAction();
				break;
			case 4:
				// クジャータ
				kuyataAction();
				break;
			case 5:
				// ジョルムンガンド
				jormungandAction();
				break;
			case 6:
				// アテンナラ
				atenlaAction();
				break;
			case 7:
				// アヌ
				anuAction();
				break;
			case 8:
				// スルト
				sultrAction();
				break;
			case 9:
				// エキドナ
				echidnaAction();
				break;
			case 10:
				helAction();
				break;
			case 11:
				// 体当たり通常攻撃
				bodyAttackAction();
				break;
			// Idles for 121 frames and then selects the next attack.
			case 101:
				// 攻撃待機
				if(mainSS.AnimeEndFlag == true) {
					mainSS.setAnime(waitId, 0, 0, Speed);
					legSS.setAnime(waitId, 0, 0, Speed);
				}
				count++;
				if(count > 120) {
					count = 0;
					fz = 100;
				}
				break;
			// Damage reaction: state 102 plays the directional hit animation, and 103 slides along
			// the last heading while braking.
			case 102:
				locMode = preLocMode = LocationMode.HIGH_MOVE;
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					mainSS.setCompletionAnime(damageId, 0, 10, Speed);
					break;
				default:
					mainSS.setCompletionAnime(damageId + 1, 0, 10, Speed);
					break;
				}

				fz++;
				break;
			case 103:
				// 滑りつつ終了を待つ
				if(mainSS.AnimeEndFlag == true) {
					mainSS.setCompletionAnime(waitId, 0, 30, Speed);
					fz++;
				}
				// 減速移動
				moveSpd -= brkSpd;
				if(moveSpd < 0.0f) {
					moveSpd = 0.0f;
					hSpeed = 0.0f;
					vSpeed = 0.0f;
				}
				else {
					hSpeed = moveSpd * Mathf.Cos(moveRad);
					vSpeed = moveSpd * Mathf.Sin(moveRad);
				}
				break;
			// Below phase 9 the boss returns to the centre, and state 105 asks the parent for the
			// power-up; from phase 9 onward it goes straight back to attack selection.
			case 104:
				// 元の位置へ移動
				if(mainSS.AnimeEndFlag == true) {
					if(attackPhase < 9) {
						targetPos.x = myView.CameraX;
						targetPos.y = myView.CameraY + 60.0f;
						setMoveParameter();
						mainSS.setAnime(waitId, 0, 0, Speed);
						fz++;
					}
					else {
						fz = 100;
					}
				}
				else {
					// 減速移動
					moveSpd -= brkSpd;
					if(moveSpd < 0.0f) {
						moveSpd = 0.0f;
						hSpeed = 0.0f;
						vSpeed = 0.0f;
					}
					else {
						hSpeed = moveSpd * Mathf.Cos(moveRad);
						vSpeed = moveSpd * Mathf.Sin(moveRad);
					}
				}
				break;
			case 105:
				// 元の位置に到達
				if(moveAction() == true) {
					count = 0;
					fz = 101;
					atkSta = 0;
					// The power-up animation plays at speed 1.0, independent of Speed.
					mainSS.setCompletionAnime(getId, 0, 10, 1.0f);
					legSS.setCompletionAnime(getId, 0, 10, 1.0f);
					parent.orderBoss3PowerUp(attackPhase);
				}
				break;
			// Knock-back is taken from last frame's displacement. The dead animation faces the hit
			// direction and is flipped by backHit; a ±0.5 push is added and the result scaled by
			// 0.4, so a displacement of −2 facing left gives (−2 − 0.5) × 0.4 = −1.0. Gravity is
			// lowered to 0.025 for a slow fall.
			case 1024:
				// 死亡準備
				targetLegDeg = 0.0f;
				// 吹っ飛び運動
				hSpeed = actionPosition.x - preActionPosition.x;
				vSpeed = actionPosition.y - preActionPosition.y;
				// 弾かれた方向にHP0のモーション
				if(hSpeed < 0.0f) {
					if(backHit == true) {
						MoveDirection = ObjectDirection.LEFT;
					}
					else {
						MoveDirection = ObjectDirection.RIGHT;
					}
				}
				else if(hSpeed > 0.0f) {
					if(backHit == true) {
						MoveDirection = ObjectDirection.RIGHT;
					}
					else {
						MoveDirection = ObjectDirection.LEFT;
					}
				}
				else {
					if(backHit == false) {
						switch(MoveDirection) {
						default:
							MoveDirection = ObjectDirection.LEFT;
							break;
						case ObjectDirection.LEFT:
							MoveDirection = ObjectDirection.RIGHT;
							break;
						}
					}
				}
				switch(MoveDirection) {
				case ObjectDirection.LEFT:
					mainSS.setAnime(dead1Id, 1, 0, 1.0f);
					legSS.setAnime(dead1Id, 1, 0, 1.0f);
					hSpeed -= 0.5f;
					break;
				default:
					mainSS.setAnime(dead1Id + 1, 1, 0, 1.0f);
					legSS.setAnime(dead1Id + 1, 1, 0, 1.0f);
					hSpeed += 0.5f;
					break;
				}
				hSpeed *= 0.4f;
				locMode = preLocMode = LocationMode.THREWFALL;
				gravity = 0.025f;
				fz++;
				break;
			// The body falls until it passes groundY, then lands with sound and effect. When the
			// landing animation ends it plays the get-up, releases the DUMMYINPUT and DRAMATEJI
			// system flags and raises effectFlags.
			case 1025:
				// 地面に落ちる
				switch(locMode) {
				case LocationMode.GROUND:
					// 着地済み
					if(mainSS.AnimeEndFlag == true) {
						// 起き上がる
						switch(MoveDirection) {
						case ObjectDirection.LEFT:
							mainSS.setAnime(dead3Id, 0, 0, 1.0f);
							legSS.setAnime(dead3Id, 0, 0, 1.0f);
							break;
						default:
							mainSS.setAnime(dead3Id + 1, 0, 0, 1.0f);
							legSS.setAnime(dead3Id + 1, 0, 0, 1.0f);
							break;
						}
						hSpeed = 0.0f;
						sys.delSysFlag(SYSTEMFLAG.DUMMYINPUT);
						sys.delSysFlag(SYSTEMFLAG.DRAMATEJI);
						sys.setEffectFlag(effectFlags);
						fz++;
					}
					break;
				default:
					if(actionPosition.y < groundY) {
						// 地面着地
						locMode = LocationMode.GROUND;
						actionPosition.y = groundY;
						vSpeed = 0.0f;
						hSpeed = 0.0f;
						playSE(283, 1.0f, 1.0f);
						landingEffect(ref actionPosition);
						switch(MoveDirection) {
						case ObjectDirection.LEFT:
							mainSS.setAnime(dead2Id, 1, 0, 1.0f);
							legSS.setAnime(dead2Id, 1, 0, 1.0f);
							break;
						default:
							mainSS.setAnime(dead2Id + 1, 1, 0, 1.0f);
							legSS.setAnime(dead2Id + 1, 1, 0, 1.0f);
							break;
						}
					}
					break;
				}
				break;
			case 1026:
				// トドメ待機
				if(sys.checkStartFlag(finalAttackFlag) == true) {
					sys.getPlayer().lastAttack();
					sys.setSysFlag(SYSTEMFLAG.DUMMYINPUT);
					lastParticle.Play();
					// カラー
					mainSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
					legSS.setColor(1.0f, 0.0f, 0.0f, 0.0f);
					fz++;
					// タスク削除
					taskDead();
				}
				break;
			case 1027:
				// 機能停止、何も無し
				break;
			}
			// 脚のジョイント追尾
			if(nowLegDeg != targetLegDeg) {
				if(nowLegDeg > targetLegDeg) {
					nowLegDeg += ((targetLegDeg - nowLegDeg) * 0.0125f);
					if((nowLegDeg - targetLegDeg) < 0.01f) {
						nowLegDeg = targetLegDeg;
					}
				}
				else {
					nowLegDeg += ((targetLegDeg - nowLegDeg) * 0.0125f);
					if((nowLegDeg - targetLegDeg) > -0.01f) {
						nowLegDeg = targetLegDeg;
					}
				}
			}
			// 上下運動
			if(nowHp > 0) {
				vRadAction();
			}
			// スプライトアニメ強制更新
			mainSS.forceUpdate();
			legSS.forceUpdate();
			// 脚のジョイント情報を再設
			legSS.jointToOtherParts(l2b, b2l);
			// 脚用画像回転
			legSS.MyObject.transform.localRotation = Quaternion.AngleAxis(nowLegDeg, Vector3.forward);
		}
		return true;
	}

	// 後処理
	public override bool groundBack() {
		// On reaching zero HP it fades the BGM out, enters the death state and stops all lasers
		// and their sound. Otherwise, damage taken this frame adds to phaseDmg, and the current
		// phase decides what that total triggers.
		if(fz < DeadSTANo) {
			if(nowHp < 1) {
				// 死
				getL2Core().musicManager.setBaseBGMVolume(0.0f, 120, false);
				fz = DeadSTANo;
				// レーザーストップ
				beamSe.removeLoop();
				for(int i = 0; i < echidnaBeamBase.Length; i++) {
					echidnaBeamBase[i].shotStop();
				}
			}
			else if(totalDmg > 0) {
				// 生存中
				switch(attackPhase) {
				case 9:
					// 全ての弱点武器を破壊
					phaseDmg += totalDmg;
					if(phaseDmg >= lvUpDmg) {
						madMode = true;
						Speed *= 1.2f;
						maxSpd = 3.5f * Speed;
						addSpd = maxSpd * 0.034f;
						brkSpd = maxSpd * 0.1f;
						anuInterval = Mathf.RoundToInt(60.0f / Speed);	// 1秒間
						mainSS.changeAnimeSpeed(Speed);
						legSS.changeAnimeSpeed(Speed);

						phaseDmg = 0;
						// 次
						attackPhase++;
						damageAction();
					}
					break;
				case 10:
				case 11:
					// 全弱武器が壊れて以降
					phaseDmg += totalDmg;
					break;
				default:
					// 攻撃パターン移行
					phaseDmg += totalDmg;
					// Below phase 9 a level-up triggers once per lvupWait cycle, and the damage
					// counter restarts right away.
					if(!lvupWait && phaseDmg >= lvUpDmg) {
						phaseDmg = 0;
						damageAction();
						lvupWait = true;
					}
					break;
				}
			}
		}
		return true;
	}

	//
	// ダメージ
	//

	// ダメージ開始（移動系の解除
	protected void damageAction() {
		// Turns around unless the hit came from behind. It shuts off the beams and their sound,
		// stops cruising, makes the body unhittable until setNextAttack clears allGuardMode, and
		// enters the damage reaction state 102.
		if(backHit == true) {
			// 吹っ飛びと反対の方向へ移動
			switch(MoveDirection) {
			case ObjectDirection.RIGHT:
				break;
			case ObjectDirection.LEFT:
				break;
			}
		}
		else {
			// ダメージ位置被りの場合、反対へ
			switch(MoveDirection) {
			default:
				MoveDirection = ObjectDirection.LEFT;
				break;
			case ObjectDirection.LEFT:
				MoveDirection = ObjectDirection.RIGHT;
				break;
			}
		}
		// 移動スピードダウン
		for(int i = 0; i < echidnaBeamBase.Length; i++) {
			echidnaBeamBase[i].shotStop();
		}
		beamSe.removeLoop();
		targetSpd = 0.0f;
		targetLegDeg = 0.0f;
		allGuardMode = true;
		fz = 102;
	}

	public override void Final() {
		// The colour blend is destroyed and the references dropped before the base cleanup runs.
		mainSS.destroyColorBlend();
		mainSS = null;
		beamSe = null;
		base.Final();
	}
}
