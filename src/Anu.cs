/*
 * Runs a boss that circles the origin of a ring stage and steps through one state per frame, keyed
 * by fz. The states cover an entry sequence (1010, 101, 100, 102), a floating and tracking phase
 * (0) that fires saws and hyper-mode missile fans, an assault dive (1 to 5), a four-beam spin (6
 * to 10) and a death sequence (1024 to 1028). myPosition holds the logical ring position and
 * depth; each frame setZSettings projects it into actionPosition, and stageRotate turns both by
 * the stage rotation and orients the sprites and beams. resetActionCharacter needs the sprites and
 * beams that groundInit creates, and it arms state 1010.
 */
using UnityEngine;

/// <summary>
/// Overrides the GroundCharacter hooks. groundInit builds the sprites and beams,
/// resetActionCharacter arms the fight, groundFirst and groundBack run each frame, and Final
/// releases resources.
/// </summary>
public class Anu : L2MobTask.GroundCharacter {
	[Tooltip("ScrollControllerの参照です。これはシーンに直結なのでPrefab上ではリンク切れてます")]
	public AnuScrollController scCon;
	[Space]
	public int baseAssaultAttackPower;           //アサルトアタックの威力(ノーマル)
	public int baseBuzsawPower;           //バズソーの威力(ノーマル)
	public int baseBeamPower;           //ビームの威力(ノーマル)
	public int baseMissilePower;           //ミサイルの威力(ノーマル)
	public float baseBuzsawSpeed;       //バズソー発射速度(ノーマル)
	public float baseMissileSpeed;       //ミサイル発射速度(ノーマル)
	/// <summary>
	/// Used as a modulus of actCount in state 0, so it must be above zero. At 60, one saw is fired
	/// every 60 float frames, alternating between the rear joints.
	/// </summary>
	public int baseBuzsawIntervalFrames = 60;//バズソー発射間隔(ノーマル) 最低46前後の小刻みも可能
	/// <summary>
	/// hyperMode is on when nowGameLevel is at least this value.
	/// </summary>
	public int hyperModeDifficulty;       //ハイパーモードになる難易度の設定値
	/// <summary>
	/// Each hardest value is paired with its base value through getLevelModValue in resetParameter.
	/// </summary>
	public int hardestAssaultAttackPower = -1;       //アサルトアタックの威力(ハードエスト)-1で変化なし
	public int hardestBuzsawPower = -1;       //バズソーの威力(ハードエスト)-1で変化なし
	public int hardestBeamPower = -1;       //ビームの威力(ハードエスト)-1で変化なし
	public int hardestMissilePower = -1;       //ミサイルの威力(ハードエスト)-1で変化なし
	public float hardestBuzsawSpeed = -1;           //バズソー発射速度(ハードエスト)-1で変化なし
	public float hardestMissileSpeed = -1;           //ミサイル発射速度(ハードエスト)-1で変化なし
	public int hardestBuzsawIntervalFrames = -1;//バズソー発射間隔(ハードエスト) 最低46前後の小刻みも可能-1で変化なし
	/// <summary>
	/// Fraction of maxHp. With maxHp 1000, groundBack enters mad mode at 200 or below and
	/// multiplies Speed by 1.2 once.
	/// </summary>
	public float madModeHp = 0.2f;          //狂化になるHP残量
	//ここから各種プレハブ
	public GameObject BuzSawPrefab;
	public GameObject BeamPrefab;
	public GameObject MissilePrefab;
	public GameObject beamSePrefab;
	//ここから特殊演出用
	[Space]
	public GameObject finalEfxObject;               //最終爆発のオブジェクト
	/// <summary>
	/// Created under the background camera in state 1025 and polled in state 1027 until it reports
	/// finished.
	/// </summary>
	private BossStageFinishEfx finalEfx;

	/// <summary>
	/// Tolerance Hit uses to decide whether myPosition.z equals scCon.baseZ.
	/// </summary>
	private const float ZClip = 0.01f;

	//ここから制御に使う変数
	private EnvSEPlayer beamSe;
	private L2MobTask.SpriteStudioContainer mainSS;
	private L2MobTask.SpriteStudioContainer wingSS;
	/// <summary>
	/// Animation indices are looked up by name from mainSS in groundInit and passed to both
	/// containers.
	/// </summary>
	private int attackId;
	private int attackPreId;
	private int deadId;
	private int downId;
	private int downPreId;
	private int leftId;
	private int leftPreId;
	private int rightId;
	private int rightPreId;
	private int startId;
	private int upId;
	private int upPreId;
	private int waitId;
	/// <summary>
	/// Sprite rotation in degrees about the forward axis, kept within ±180 by selfRotateAction.
	/// </summary>
	private float nowDeg;
	/// <summary>
	/// Has two uses: the bob phase while floatAction is set, and the total arc (±1.5π) swept by
	/// pressAction during a dive.
	/// </summary>
	private float floatRad;
	/// <summary>
	/// Logical position on the ring plus depth; actionPosition is its projected, drawn form.
	/// </summary>
	private Vector3 myPosition;
	private float floatLength;
	private bool floatAction;
	/// <summary>
	/// traceAction steers toward the player in selfRotateAction; floatAction adds the bob offset at
	/// the end of groundFirst.
	/// </summary>
	private bool traceAction;
	/// <summary>
	/// When set, degSpd is damped toward zero, and the flag clears itself once the spin stops.
	/// </summary>
	private bool selfRotateStop;
	private bool hyperMode;
	private bool madMode;
	/// <summary>
	/// Angular speed in radians per frame, added to myRad in selfRotateAction.
	/// </summary>
	private float degSpd;
	private float degAccl;
	private float maxDegSpd;
	private float myPosDist;
	private float myRad;
	/// <summary>
	/// Side-move sub-state: 0 idle, 1 and 2 right, 3 and 4 left, 5 and 6 easing back to wait. The
	/// value 255 matches no case and parks it.
	/// </summary>
	private int sideMoveSta;
	/// <summary>
	/// Frames of float before a dive can start. It is round(120 / Speed), so Speed 1 gives 120.
	/// </summary>
	private int pressInterval;
	private int actCount;
	private bool pressActive;
	/// <summary>
	/// Dive counter. The lock-on branch adds one and state 1 adds another, so one dive raises it by
	/// two; above 3 without a lock, or above 5, beamAction is called.
	/// </summary>
	private int pressCount;
	private float pressDeg;
	private float pressRad;
	private float pressSpeed;
	private float pressDegAdd;
	private float myDegSpd;

	/// <summary>
	/// Centre of the radius-pressR circle the body sweeps around during a dive; the centre itself
	/// slides along pressRad.
	/// </summary>
	private Vector2 pressCenterPos;
	private float pressR;
	/// <summary>
	/// How far the dive centre slides: the distance from the centre to the ring target minus 70.
	/// </summary>
	private float totalDist;
	private float nowDist;
	private float startRad;
	/// <summary>
	/// Normal body attack captured in resetParameter and restored after each dive.
	/// </summary>
	private int bodyPower;
	private int attackPower;
	private int sawPower;
	private int missilePower;
	private int beamPower;
	private int missileInterval;
	private int buzsawInterval;
	private int sideMoveCount;
	private float sawSpeed;
	private float missileSpeed;
	private GameObject jointRB;
	private GameObject jointRU;
	private GameObject jointLB;
	private GameObject jointLU;
	private AnuBeamBase beamRB;
	private AnuBeamBase beamRU;
	private AnuBeamBase beamLB;
	private AnuBeamBase beamLU;
	/// <summary>
	/// Toggles between 0 and 1 with XOR, so the saws alternate between the right-rear and left-rear
	/// joints.
	/// </summary>
	private byte buzShot;
	private float zSpd;
	/// <summary>
	/// Rest radius taken from the start position; state 5 snaps back to it.
	/// </summary>
	private float baseDest;
	/// <summary>
	/// Accumulated absolute rotation during the beam spin.
	/// </summary>
	private float beamRot;
	private float deadAlpha;
	/// <summary>
	/// The four beams are bound to their joints only on the first reset.
	/// </summary>
	private bool beamInit;
	/// <summary>
	/// Tint factors. changeEnemyDamageColor, recoverEnemyDamageColor and enemyDownColorChange
	/// adjust them, and setZSettings folds them into sprite colours.
	/// </summary>
	private float red;
	private float green;
	private float blue;
	private bool finalAnimeEnd;
	//ここからoverride
	public override bool groundFirst() {
		// myRad is refreshed from the logical position before any state uses it.
		myRad = Mathf.Atan2(myPosition.y, myPosition.x);
		actionPosition.z = myPosition.z;
		switch (fz) {
		case 100:
			// Rises one z unit per frame, taking 100 frames from baseZ to baseZ + 100, then
			// switches the zone to EDGE_TO_WALL and moves to state 102.
			if (myPosition.z < scCon.baseZ + 100) {
				myPosition.z += 1;
				if (myPosition.z >= scCon.baseZ + 100) {
					myPosition.z = scCon.baseZ + 100;
					fz = 102;
					scCon.changeZoneMode(AnuScrollController.AnuZoneMode.EDGE_TO_WALL);
					setAnime(waitId, 0, 0, Speed);
					playSE(178, 1, 1);
					zDrawOffset = 0.1f;
				}
			}
			break;
		// resetActionCharacter leaves both animations paused and sets this state, so they are
		// reactivated here on the first frame.
		case 1010:
			mainSS.setAnimeActive(true);
			wingSS.setAnimeActive(true);
			setAnime(startId, 1, 0, Speed);
			fz = 101;
			break;
		case 101:   // スタートアニメーション再生
			if (mainSS.AnimeEndFlag) {
				fz = 100;
				setAnime(waitId, 0, 0, Speed);
				scCon.setScrollSpeed(-0.3f, 120);
				playSE(176, 1, 1);
			}
			break;
		case 102: // ステージ内に侵入
			// Descends one unit per frame back to baseZ, then starts tracking and floating with
			// the side-move sub-state idle.
			if (myPosition.z > scCon.baseZ) {
				myPosition.z -= 1;
				if (myPosition.z <= scCon.baseZ) {
					fz = 0;
					sideMoveSta = 0;
					traceAction = true;
					floatAction = true;
				}
			}
			break;
		case 0:  // フロート
			actCount++;
			// With an interval of 60, saws are fired at actCount 60, 120 and so on.
			if (actCount % buzsawInterval == 0) {
				//バズソー撃つところ
				GameObject g;
				AbstractAnuWeaponBase b;
				float rad = myRad;
				float actRad;
				Vector3 actPos;
				ObjectDirection dir;
				switch (buzShot) {
				default:   // 右後ろから撃つ
					actPos = jointRB.transform.position;
					dir = ObjectDirection.RIGHT;
					// 0.17453292 is 10° in radians, so the saw heads 140° clockwise from the
					// boss's radial angle.
					rad -= 0.17453292f * 14;
					break;
				case 1:    // 左後ろから撃つ
					actPos = jointLB.transform.position;
					dir = ObjectDirection.LEFT;
					rad += 0.17453292f * 14;
					break;
				}
				buzShot ^= 1;
				// Wraps the angle into [-π, π].
				rad = rad < -Mathf.PI ? rad + L2Global.PI2 : rad > Mathf.PI ? rad - L2Global.PI2 : rad;
				// Angle of the launch joint from the origin, passed separately from the heading.
				actRad = Mathf.Atan2(actPos.y, actPos.x);
				g = Instantiate(BuzSawPrefab, actPos, Quaternion.identity);
				b = g.GetComponent<AbstractAnuWeaponBase>();
				b.setScrollController(scCon, this);
				b.initTask();
				b.setWeaponParameter(dir, rad, actRad, sawSpeed, sawPower, -0.1f);
				playSE(182, 1, 1);       // あばばばば
			}
			if (hyperMode) {   // ハイバー時自機狙いの全方位ミサイル
				missileInterval++;
				// Once actCount passes 45 and the controller allows missiles, a fan of four is
				// fired, which is every 46 frames.
				if (missileInterval > 45 && scCon.Missile) {
					missileInterval = 0;
					Vector3 actPos = myPosition;
					actPos.z += 0.2f;
					// A quarter turn from the radial angle gives the tangent. Missiles start 10
					// units either side along it and 20 units at ±20°, aimed at the tangent ±10°
					// and ±20°. Only the upper wrap is needed because myRad + π/2 cannot fall
					// below -π.
					float rad = myRad + 0.5f * Mathf.PI;
					rad = rad > Mathf.PI ? rad - L2Global.PI2 : rad;
					actPos.x = myPosition.x - 10 * Mathf.Cos(rad);
					actPos.y = myPosition.y - 10 * Mathf.Sin(rad);
					shotMissile(ref actPos, rad + 10 * Mathf.Deg2Rad);
					actPos.x = myPosition.x - 20 * Mathf.Cos(rad + 20 * Mathf.Deg2Rad);
					actPos.y = myPosition.y - 20 * Mathf.Sin(rad + 20 * Mathf.Deg2Rad);
					shotMissile(ref actPos, rad + 20 * Mathf.Deg2Rad);
					actPos.x = myPosition.x + 10 * Mathf.Cos(rad);
					actPos.y = myPosition.y + 10 * Mathf.Sin(rad);
					shotMissile(ref actPos, rad - 10 * Mathf.Deg2Rad);
					actPos.x = myPosition.x + 20 * Mathf.Cos(rad - 20 * Mathf.Deg2Rad);
					actPos.y = myPosition.y + 20 * Mathf.Sin(rad - 20 * Mathf.Deg2Rad);
					shotMissile(ref actPos, rad - 20 * Mathf.Deg2Rad);
				}
			}
			if (pressActive) {
				// After enough dives, beams take priority over another dive.
				if (pressCount > 5) { // 規定回数に達している=リミット後に突進時
					beamAction();
				} else if (pressInterval < actCount) {
					if (scCon.Assault) {
						// The angle difference to the player is divided by π into [-1, 1]. A lock
						// needs a result within ±0.4, that is ±72°; a player 1 rad ahead gives
						// 0.318, which locks.
						Vector3 playerPosition = pl.getPlayerPositon();
						float pRad = Mathf.Atan2(playerPosition.y, playerPosition.x);
						Vector2 pPos;
						pPos.x = scCon.circleR * Mathf.Cos(pRad);
						pPos.y = scCon.circleR * Mathf.Sin(pRad);
						pRad = Mathf.Atan2(pPos.y, pPos.x);
						float rad = pRad - myRad;
						rad = rad < -Mathf.PI ? rad + L2Global.PI2 : rad > Mathf.PI ? rad - L2Global.PI2 : rad;
						rad /= Mathf.PI;
						if (rad > -0.4f && rad < 0.4f) {
							// Starts a dive: tracking stops, the spin is damped, the side-move
							// sub-state is parked, and state 1 waits for the downPre animation.
							pressActive = false;
							traceAction = false;
							selfRotateStop = true;
							sideMoveSta = 255;
							fz = 1;
							actCount = 0;
							pressCount += 1;
							mainSS.setAnime(downPreId, 1, 0, Speed);
							wingSS.setCompletionAnime(downId, 0, 10, Speed);
						} else { // 自機がロックオンしなかった時
							if (pressCount > 3) {
								beamAction();
							}
						}
					} else { // 突進不可でも、回数に達してればバイパス
						// When assaults are not allowed, pipe, danger and collision zones fall
						// back to EDGE_TO_WALL.
						switch (scCon.getCurrentZoneMode()) {
						case AnuScrollController.AnuZoneMode.PIPE:
						case AnuScrollController.AnuZoneMode.DANGER:
						case AnuScrollController.AnuZoneMode.COLLISION:
							scCon.changeZoneMode(AnuScrollController.AnuZoneMode.EDGE_TO_WALL);
							break;
						}
					}
				}
			}

			break;
		case 1:  // 前屈開始
			if (mainSS.AnimeEndFlag) {
				mainSS.setAnime(downId, 0, 0, Speed);
				fz = 2;
				floatAction = false;
				// The logical position is frozen at the drawn position, so the bob offset becomes
				// part of the dive start.
				myPosition.x = actionPosition.x;
				myPosition.y = actionPosition.y;
				Vector3 playerPosition = pl.getPlayerPositon();
				float pRad = Mathf.Atan2(playerPosition.y, playerPosition.x);
				Vector2 pPos;
				pPos.x = scCon.circleR * Mathf.Cos(pRad);
				pPos.y = scCon.circleR * Mathf.Sin(pRad);
				pRad = Mathf.Atan2(pPos.y, pPos.x);
				float rad = pRad - myRad;
				rad = rad < -Mathf.PI ? rad + L2Global.PI2 : rad > Mathf.PI ? rad - L2Global.PI2 : rad;
				rad /= Mathf.PI;
				actCount = 0;
				pressCount += 1;
				pressSpeed = 0;
				pressRad = Mathf.Atan2(pPos.y - myPosition.y, pPos.x - myPosition.x);
				// The sign of the angle to the player picks which side the arc centre lies on and
				// whether the sweep runs -1.5π or +1.5π.
				if (rad < 0) {
					pressR = 50;
					startRad = pressRad - 0.5f * Mathf.PI;
					startRad = startRad < -Mathf.PI ? startRad + L2Global.PI2 : startRad > -Mathf.PI ? startRad + L2Global.PI2 : startRad;
					floatRad = -1.5f * Mathf.PI;
					// The centre is set pressR back along startRad, so the current position lies
					// on the arc's circle.
					pressCenterPos.x = myPosition.x - pressR * Mathf.Cos(startRad);
					pressCenterPos.y = myPosition.y - pressR * Mathf.Sin(startRad);
				} else {
					pressR = 50;
					startRad = pressRad + 0.5f * Mathf.PI;
					startRad = startRad < -Mathf.PI ? startRad + L2Global.PI2 : startRad > -Mathf.PI ? startRad + L2Global.PI2 : startRad;
					floatRad = 1.5f * Mathf.PI;
					pressCenterPos.x = myPosition.x - pressR * Mathf.Cos(startRad);
					pressCenterPos.y = myPosition.y - pressR * Mathf.Sin(startRad);
				}
				float cY = pPos.y - pressCenterPos.y;
				float cX = pPos.x - pressCenterPos.x;
				pressRad = Mathf.Atan2(cY, cX);
				// For example, a centre 300 from the target gives a slide of 230.
				totalDist = Mathf.Sqrt(cY * cY + cX * cX) - (pressR + 20);
				nowDist = 0;
				// Faces the direction of travel; the +90 matches the sprite's rest orientation
				// that state 5 also uses.
				pressDeg = (pressRad * Mathf.Rad2Deg) + 90;
				pressDegAdd = pressDeg - nowDeg;
				pressDegAdd = pressDegAdd > 180 ? pressDegAdd - 360 : pressDegAdd < -180 ? pressDegAdd + 360 : pressDegAdd;
				// mF is about 0.0075, so 1 / mF is about 133. A 90° turn then runs at about 0.675°
				// per frame over roughly 133 frames.
				float mF = 0.016f / 2.133333f;
				myDegSpd = pressDegAdd / (1 / mF);
				// During the dive both the body and weapons use the assault power.
				weaponAttackPower = bodyAttackPower = attackPower;
				playSE(179, 1, 1);
			}
			break;
		case 2:
			// Accelerates by 0.045 per frame and reaches the cap of 6 after about 134 frames.
			pressSpeed += 0.045f;
			if (pressSpeed > 6) {
				pressSpeed = 6;
			}
			nowDeg += myDegSpd;
			// The turn ends when the remaining pressDegAdd crosses zero; the angle then snaps
			// exactly to pressDeg.
			if (pressDegAdd < 0) {
				pressDegAdd -= myDegSpd;
				if (pressDegAdd >= 0) {
					nowDeg = pressDeg;
					myDegSpd = 0;
					pressDegAdd = 0;
				}
			} else if (pressDegAdd > 0) {
				pressDegAdd -= myDegSpd;
				if (pressDegAdd <= 0) {
					nowDeg = pressDeg;
					myDegSpd = 0;
					pressDegAdd = 0;
				}
			}
			pressAction();
			if (nowDist >= totalDist) {   // 移動距離カンスト
				float rad = Mathf.Atan2(actionPosition.y, actionPosition.x);
				fz = 3;
				// In hyper mode the boss recoils sideways at 1.5 times its dive speed, signed by
				// the horizontal direction of the dive, and tilts 45° the same way.
				if (hyperMode) {
					if (Mathf.Cos(pressRad) < 0) {
						pressSpeed *= -1.5f;
						pressDeg = (rad * Mathf.Rad2Deg) + 90 - 45;
					} else {
						pressSpeed *= 1.5f;
						pressDeg = (rad * Mathf.Rad2Deg) + 90 + 45;
					}
					if (pressDeg > 180) {
						pressDeg -= 360;
					}
				} else {
					pressSpeed = 0;
				}
				actCount = 0;
				mainSS.setCompletionAnime(upPreId, 0, 30, Speed);
				// The shake runs along the radial direction of the impact point.
				setScreenShakeOrder(4f * (Mathf.Cos(rad)), 4f * Mathf.Sin(rad), 0.7f);
				playSE(201, 1, 1);
				weaponAttackPower = bodyAttackPower = bodyPower;
			}
			break;
		case 3:  // アサルト待機
			// Waits 30 frames after impact before rising.
			actCount++;
			if (actCount > 30) {
				actCount = 0;
				fz = 4;
				wingSS.setAnime(waitId, 0, 0, Speed);
				mainSS.setAnime(upPreId, 1, 0, Speed);
			}
			if (hyperMode) {   // ハイパーモードの場合後方移動が追加される
				float dDeg = pressDeg - nowDeg;
				dDeg = dDeg > 180 ? dDeg - 360 : dDeg < -180 ? dDeg + 360 : dDeg;
				nowDeg += dDeg * 0.25f;
				// The slide moves along x, then is pushed back onto the ring radius at the new
				// angle.
				myPosition.x += pressSpeed;
				float rad = Mathf.Atan2(myPosition.y, myPosition.x);
				myPosition.x = scCon.circleR * Mathf.Cos(rad);
				myPosition.y = scCon.circleR * Mathf.Sin(rad);
			}
			break;
		case 4:  // アサルト実行
			if (mainSS.AnimeEndFlag) {
				mainSS.setAnime(upId, 0, 0, Speed);
				fz = 5;
				// pressRad = myRad + π points back toward the centre.
				pressDeg = (myRad * Mathf.Rad2Deg) + 90;
				pressRad = myRad + Mathf.PI;
				pressSpeed = 0;
				playSE(177, 0.8f, 1.15f);
			} else if (hyperMode) {
				// Hyper slide speed decays by 0.25 per frame toward zero while the upPre animation
				// plays.
				if (pressSpeed > 0) {
					pressSpeed -= 0.25f;
					if (pressSpeed < 0) {
						pressSpeed = 0;
					}
				} else if (pressSpeed < 0) {
					pressSpeed += 0.25f;
					if (pressSpeed > 0) {
						pressSpeed = 0;
					}
				}
				if (pressSpeed != 0) {
					myPosition.x += pressSpeed;
					float rad = Mathf.Atan2(myPosition.y, myPosition.x);
					myPosition.x = scCon.circleR * Mathf.Cos(rad);
					myPosition.y = scCon.circleR * Mathf.Sin(rad);
				}
			}
			break;
		case 5:  // アサルト終了
			// Accelerates inward by 0.25 per frame up to 8 and closes 5% of the remaining turn
			// each frame.
			pressSpeed += 0.25f;
			if (pressSpeed > 8) {
				pressSpeed = 8;
			}
			float adDeg = pressDeg - nowDeg;
			adDeg = adDeg > 180 ? adDeg - 360 : adDeg < -180 ? adDeg + 360 : adDeg;
			nowDeg += adDeg * 0.05f;
			myPosition.x += pressSpeed * Mathf.Cos(pressRad);
			myPosition.y += pressSpeed * Mathf.Sin(pressRad);
			float pD = Mathf.Sqrt(myPosition.y * myPosition.y + myPosition.x * myPosition.x);
			// Once inside the rest radius, the position snaps to baseDest at this frame's myRad
			// and tracking resumes.
			if (pD <= baseDest) {
				myPosition.x = baseDest * Mathf.Cos(myRad);
				myPosition.y = baseDest * Mathf.Sin(myRad);
				nowDeg = pressDeg;
				fz = 0;
				actCount = 0;
				sideMoveSta = 0;
				degSpd = 0;
				mainSS.setAnime(waitId, 0, 0, Speed);
				floatRad = 0f;
				traceAction = true;
				floatAction = true;
				if (hyperMode) {
					scCon.changeZoneMode(AnuScrollController.AnuZoneMode.EDGE_TO_COLLISION);
				}
			}
			break;
		case 6:  // ビーム前準備
			// State 6 is entered from beamAction with a completion animation and waits for it to
			// end.
			if (mainSS.AnimeEndFlag) {
				playSE(196, 0.8f, 0.9f);
				floatAction = false;
				myPosition.x = actionPosition.x;
				myPosition.y = actionPosition.y;
				setAnime(attackPreId, 1, 0, Speed);
				fz = 7;
			}
			break;
		case 7:  // ビーム発射
			if (mainSS.AnimeEndFlag) {
				// At 0.25 per frame the boss reaches baseZ + 2.3 in about 10 frames. Hit ignores
				// damage while z is off baseZ.
				zSpd = 0.25f;
				setAnime(attackId, 0, 0, Speed);
				fz = 8;
				playSE(180, 1, 1);
				beamSe.stop(false);
				beamSe.recoverLoop();
				beamSe.play(0, 0f);
			}
			break;
		case 8:  // 奥から手前に表示
			myPosition.z += zSpd;
			if (myPosition.z > scCon.baseZ + 2.3f) {
				myPosition.z = scCon.baseZ + 2.3f;
				fz = 9;
				beamRot = 0;
				Vector3 playerPosition = pl.getPlayerPositon();
				float pRad = Mathf.Atan2(playerPosition.y, playerPosition.x);
				// Spin direction comes from a raw comparison of the player angle and myRad.
				if (pRad < myRad) {
					degAccl = -(0.025f * Mathf.Deg2Rad);
				} else {
					degAccl = (0.025f * Mathf.Deg2Rad);
				}
				actCount = 0;
				zSpd = 0;
			}
			break;
		case 9:  // 回転準備
			// State 9. beamRot sums |degSpd| until the spin is ready to wind down.
			beamRot += Mathf.Abs(degSpd);
			actCount++;
			// The beams sweep until the accumulated rotation passes 2 × L2Global.PI2, two full turns. Only
			// then does the spin decelerate.
			if (beamRot > 2f * L2Global.PI2) {
				// Decelerates and clamps at zero, so the check below sees an exact stop.
				degSpd -= degAccl;
				if (degAccl > 0) {
					if (degSpd < 0) {
						degSpd = 0;
					}
				} else {
					if (degSpd > 0) {
						degSpd = 0;
					}
				}
				if (degSpd == 0) {
					mainSS.setCompletionAnime(waitId, 0, 30, Speed);
					wingSS.setCompletionAnime(waitId, 0, 60, Speed);
					// zSpd is negative, sized to return to baseZ over 60 / Speed frames.
					zSpd = (scCon.baseZ - myPosition.z) / (60f / Speed);
					scCon.changeZoneMode(AnuScrollController.AnuZoneMode.PIPE);
					fz = 10;
					beamRB.stopBeam();
					beamRU.stopBeam();
					beamLB.stopBeam();
					beamLU.stopBeam();
					beamSe.removeLoop();
					playSE(197, 0.8f, 0.9f);
				}
			} else if (actCount % 6 == 0) {
				beamRB.startBeam();
				beamRU.startBeam();
				beamLB.startBeam();
				beamLU.startBeam();
				degSpd += degAccl;
				if (degAccl > 0) {
					if (degSpd > maxDegSpd) {
						degSpd = maxDegSpd;
					}
				} else {
					if (degSpd < -maxDegSpd) {
						degSpd = -maxDegSpd;
					}
				}
			}
			break;
		case 10: // 手前から奥に表示
			myPosition.z += zSpd;
			// Moves back toward baseZ and clamps there; the state ends when the wing's completion
			// animation finishes.
			if (myPosition.z < scCon.baseZ) {
				myPosition.z = scCon.baseZ;
			}
			if (wingSS.AnimeEndFlag) {
				zSpd = 0;
				fz = 0;
				actCount = 0;
				sideMoveSta = 0;
				degSpd = 0;
				myPosition.z = scCon.baseZ;
				myRad = Mathf.Atan2(actionPosition.y, actionPosition.x);
				if (hyperMode) {
					scCon.changeZoneMode(AnuScrollController.AnuZoneMode.EDGE_TO_COLLISION);
				} else {
					scCon.changeZoneMode(AnuScrollController.AnuZoneMode.EDGE_TO_WALL);
				}
				// Restores a positive acceleration, since state 8 may have left it negative and
				// selfRotateAction assumes a positive value.
				degAccl = 0.025f * Mathf.Deg2Rad;
				setAnime(waitId, 0, 0, Speed);
				floatRad = 0f;
				traceAction = true;
				floatAction = true;
			}
			break;
		case 1024:  //死亡準備
			// Both containers blend into the death animation, and the beam loop sound is released.
			mainSS.setCompletionAnime(deadId, 0, 30, 1);
			wingSS.setCompletionAnime(deadId, 0, 30, 1);
			beamSe.removeLoop();
			fz += 1;
			break;
		case 1025:  //死亡1
			// Keeps restoring the tint until the blend ends, then starts the final animation,
			// effect and camera fade.
			recoverEnemyDamageColor();
			if (mainSS.AnimeEndFlag) {
				scCon.changeZoneMode(AnuScrollController.AnuZoneMode.FINISH_LOOP);
				setAnime(deadId, 1, 0, 1);
				mainSS.setColor(1, 1, 1, 1);
				wingSS.setColor(1, 1, 1, 1);
				fz += 1;
				getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
				deadAlpha = 1;
				// Offsets the drawn depth so the sprites sit on the SpriteStudio camera layer.
				zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ - actionPosition.z;
				getL2Core().ScrollSystem.getSSCameraControll().setColor(deadAlpha, 1, 1, 1);
				finalEfx = Instantiate(finalEfxObject, getL2Core().ScrollSystem.bgCamera.transform)
					.GetComponent<BossStageFinishEfx>();
				finalEfx.initTask();
				finalAnimeEnd = false;
			}
			break;
		case 1026:  //死亡判定
			// Fades 0.016 per frame, about 63 frames from 1 to 0. The next state needs both a zero
			// alpha and the death animation ended.
			deadAlpha -= 0.016f;
			if (deadAlpha < 0) {
				deadAlpha = 0;
				if (finalAnimeEnd) {
					getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
					fz += 1;
					return true;
				}
			}
			enemyDownColorChange();
			getL2Core().ScrollSystem.getSSCameraControll().setColor(deadAlpha, 1, 1, 1);
			if (mainSS.AnimeEndFlag) {
				finalAnimeEnd = true;
			}
			break;
		case 1027:  //死亡判定2
			// Waits for the final effect, restores 60 fps and removes the task. Returning early
			// skips the shared per-frame steps.
			if (finalEfx.finished()) {
				finalEfx.setDelete();
				getL2Core().setGameFps(60);
				taskDead();
				taskOut();
				fz++;
			}
			return true;
		case 1028:
			return true;
		}
		// Order matters: rotation moves myPosition, setZSettings projects it, stageRotate turns
		// both, and the bob is added only to actionPosition so it never feeds back.
		selfRotateAction();
		setZSettings();
		stageRotate();
		if (floatAction) {
			// 6° per frame gives a 60-frame bob, with amplitude floatLength along the sprite's
			// local y.
			floatRad -= 6f * Mathf.Deg2Rad;
			floatRad = floatRad < -Mathf.PI ? floatRad + L2Global.PI2 : floatRad > Mathf.PI ? floatRad - L2Global.PI2 : floatRad;
			Vector3 floatPos = Vector3.zero;
			floatPos.x = 0;
			floatPos.y = floatLength * Mathf.Sin(floatRad);
			floatPos.z = 0;
			floatPos = Quaternion.AngleAxis(nowDeg, Vector3.forward) * floatPos;
			actionPosition.x += floatPos.x;
			actionPosition.y += floatPos.y;
		}
		return true;
	}
	/// <summary>
	/// Escalates the zone one step per call: other modes go to PIPE, PIPE goes to EDGE_TO_DANGER,
	/// and EDGE_TO_DANGER waits. The beam state starts only once the zone is DANGER, which also
	/// resets pressCount.
	/// </summary>
	private void beamAction() {
		switch (scCon.getCurrentZoneMode()) {
		case AnuScrollController.AnuZoneMode.DANGER:
			pressActive = false;
			traceAction = false;
			selfRotateStop = true;
			sideMoveSta = 255;
			fz = 6;
			actCount = 0;
			pressCount = 0;
			mainSS.setCompletionAnime(attackPreId, 0, 10, Speed);
			wingSS.setCompletionAnime(attackPreId, 0, 10, Speed);
			break;
		case AnuScrollController.AnuZoneMode.PIPE:
			scCon.changeZoneMode(AnuScrollController.AnuZoneMode.EDGE_TO_DANGER);
			break;
		case AnuScrollController.AnuZoneMode.EDGE_TO_DANGER:
			break;
		default:
			scCon.changeZoneMode(AnuScrollController.AnuZoneMode.PIPE);
			break;
		}
	}
	/// <summary>
	/// The heading is turned a further quarter turn before being passed on; pos is read but not
	/// changed.
	/// </summary>
	private void shotMissile(ref Vector3 pos, float rad) {
		GameObject g = Instantiate(MissilePrefab, pos, Quaternion.identity);
		AbstractAnuWeaponBase b = g.GetComponent<AbstractAnuWeaponBase>();
		rad += 0.5f * Mathf.PI;
		rad = rad > Mathf.PI ? rad - L2Global.PI2 : rad;
		b.setScrollController(scCon, this);
		b.initTask();
		b.setWeaponParameter(ObjectDirection.LEFT, rad, 0, missileSpeed, missilePower, 0.2f);
		playSE(183, 1, 1);
	}
	/// <summary>
	/// per runs from 0 to 1 along the slide. With floatRad 1.5π, per 0.5 puts the body 0.75π around
	/// a centre that has moved nowDist along pressRad.
	/// </summary>
	private void pressAction() {
		float per = 0;
		nowDist += pressSpeed;
		if (nowDist < totalDist) {
			per = nowDist / totalDist;
		} else {
			per = 1;
		}
		float rad = startRad + (floatRad * per);
		rad = rad < -Mathf.PI ? rad + L2Global.PI2 : rad > Mathf.PI ? rad - L2Global.PI2 : rad;
		myPosition.x = (pressCenterPos.x + nowDist * Mathf.Cos(pressRad)) + pressR * Mathf.Cos(rad);
		myPosition.y = (pressCenterPos.y + nowDist * Mathf.Sin(pressRad)) + pressR * Mathf.Sin(rad);
	}
	/// <summary>
	/// Reacts only before the death state and only on a frame with damage. Below 1 HP it fades the
	/// music and enters death.
	/// </summary>
	public override bool groundBack() {
		// 怒り状態の移行
		if (fz < DeadSTANo && somethingHit && totalDmg > 0) {
			if (nowHp < 1) {
				// HPが1未満になった場合は死亡
				getL2Core().musicManager.setBaseBGMVolume(0, 120, false);
				fz = DeadSTANo;
			} else {
				// madMode is latched, so the Speed boost applies once per reset.
				if (!madMode && nowHp <= maxHp * madModeHp) {
					madMode = true;
					Speed = Speed * 1.2f;
				}
			}
		}
		return true;
	}
	public override void groundInit() {
		width = 60;
		height = 30;
		// Container 0 is the body and container 1 is the wings; the wings follow the body's root.
		mainSS = SSContainers[0];
		wingSS = SSContainers[1];
		mainSS.initSSData();
		wingSS.initSSData();
		mainSS.startColorBlend();
		wingSS.startColorBlend();
		mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		mainSS.setColor(1, 1, 1, 1);
		wingSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		wingSS.setColor(1, 1, 1, 1);
		wingSS.setTargetRoot(mainSS);
		attackId = mainSS.getAnimeIndexNo("attack");
		attackPreId = mainSS.getAnimeIndexNo("attackPre");
		deadId = mainSS.getAnimeIndexNo("dead");
		downId = mainSS.getAnimeIndexNo("down");
		downPreId = mainSS.getAnimeIndexNo("downPre");
		leftId = mainSS.getAnimeIndexNo("left");
		leftPreId = mainSS.getAnimeIndexNo("leftPre");
		rightId = mainSS.getAnimeIndexNo("right");
		rightPreId = mainSS.getAnimeIndexNo("rightPre");
		startId = mainSS.getAnimeIndexNo("start");
		upId = mainSS.getAnimeIndexNo("up");
		upPreId = mainSS.getAnimeIndexNo("upPre");
		waitId = mainSS.getAnimeIndexNo("wait");
		// The beams are created at the wing joints and registered as scene tasks.
		jointLB = wingSS.getPartsJointObject("jointLB");
		jointLU = wingSS.getPartsJointObject("jointLU");
		jointRB = wingSS.getPartsJointObject("jointRB");
		jointRU = wingSS.getPartsJointObject("jointRU");
		beamRB = Instantiate(BeamPrefab, jointRB.transform.position, Quaternion.identity).GetComponent<AnuBeamBase>();
		beamRU = Instantiate(BeamPrefab, jointRU.transform.position, Quaternion.identity).GetComponent<AnuBeamBase>();
		beamLB = Instantiate(BeamPrefab, jointLB.transform.position, Quaternion.identity).GetComponent<AnuBeamBase>();
		beamLU = Instantiate(BeamPrefab, jointLU.transform.position, Quaternion.identity).GetComponent<AnuBeamBase>();
		beamSe = Instantiate(beamSePrefab, transform).GetComponent<EnvSEPlayer>();
		beamSe.forceInit();
		sys.setSceneTask(beamRB, 6);
		sys.setSceneTask(beamRU, 6);
		sys.setSceneTask(beamLB, 6);
		sys.setSceneTask(beamLU, 6);
		nowDeg = pressDeg = pressDegAdd = myDegSpd = floatRad = 0;
		pl = sys.getPlayer();
		beamInit = true;
		// Animations stay paused until state 1010 reactivates them.
		mainSS.setAnimeActive(false);
		wingSS.setAnimeActive(false);
		renderCheckSkip = true;
	}
	/// <summary>
	/// Values are set only when the base reset succeeds; bodyPower copies the body attack set by
	/// that reset.
	/// </summary>
	protected override bool resetParameter() {
		if (base.resetParameter()) {
			bodyPower = bodyAttackPower;
			attackPower = getLevelModValue(baseAssaultAttackPower, hardestAssaultAttackPower);
			beamPower = getLevelModValue(baseBeamPower, hardestBeamPower);
			sawPower = getLevelModValue(baseBuzsawPower, hardestBuzsawPower);
			missilePower = getLevelModValue(baseMissilePower, hardestMissilePower);
			sawSpeed = getLevelModValue(baseBuzsawSpeed, hardestBuzsawSpeed);
			missileSpeed = getLevelModValue(baseMissileSpeed, hardestMissileSpeed);
			buzsawInterval = getLevelModValue(baseBuzsawIntervalFrames, hardestBuzsawIntervalFrames);
			return true;
		} else {
			return false;
		}
	}
	/// <summary>
	/// Depth drives the sprite scale and colour, and the radius of the drawn position.
	/// </summary>
	private void setZSettings() {
		float scale = scCon.getZScale(myPosition.z);
		float zClr = scCon.getZColor(myPosition.z);
		float cClr = zClr * green;
		// At or below baseZ the drawn depth is 0.
		if (myPosition.z <= scCon.baseZ) {
			actionPosition.z = 0;
		} else {
			actionPosition.z = myPosition.z;
		}
		Vector3 scle = mainSS.MyObject.transform.localScale;
		scle.x = scle.y = scale;
		mainSS.MyObject.transform.localScale = scle;
		wingSS.MyObject.transform.localScale = scle;
		// Above 1025, death tinting also applies the red factor to the wings. Colours are passed
		// as 1 minus the factor.
		if (fz > 1025) { //死亡中
			zClr *= red;
			zClr = 1 - zClr;
			cClr = 1 - cClr;
			mainSS.setColor(mainSS.alpha, zClr, cClr, cClr);
			wingSS.setColor(mainSS.alpha, zClr, cClr, cClr);
		} else {
			cClr = 1 - cClr;
			mainSS.setColor(mainSS.alpha, 1 - zClr * red, cClr, cClr);
			zClr = 1 - zClr;
			wingSS.setColor(wingSS.alpha, zClr, zClr, zClr);
		}
		myPosDist = Mathf.Sqrt(myPosition.y * myPosition.y + myPosition.x * myPosition.x);
		// For example, radius 200 at scale 0.5 is drawn at 100 on the same angle, and the bob
		// shrinks to 3.
		if (scale != 1) {
			float nD = myPosDist * scale;
			float nR = Mathf.Atan2(myPosition.y, myPosition.x);
			actionPosition.x = nD * Mathf.Cos(nR);
			actionPosition.y = nD * Mathf.Sin(nR);
			floatLength = 6 * scale;
		} else {
			actionPosition.x = myPosition.x;
			actionPosition.y = myPosition.y;
			floatLength = 6;
		}
	}
	private void selfRotateAction() {
		if (traceAction) { // 横移動時、自機を横に置く
			Vector2 playerPosition = pl.getPlayerPositon();
			float pRad = Mathf.Atan2(playerPosition.y, playerPosition.x);
			float rad = pRad - myRad;
			rad = rad < -Mathf.PI ? rad + L2Global.PI2 : rad > Mathf.PI ? rad - L2Global.PI2 : rad;
			// The steering target is the player shifted 70 units along x, on the side given by the
			// sign of the angle difference.
			if (rad < 0) {
				playerPosition.x -= 70;
			} else {
				playerPosition.x += 70;
			}
			pRad = Mathf.Atan2(playerPosition.y, playerPosition.x);
			rad = myRad - pRad;
			rad = rad < -Mathf.PI ? rad + L2Global.PI2 : rad > Mathf.PI ? rad - L2Global.PI2 : rad;
			bool dir;
			// Accelerates toward the target's angle, clamped to ±maxDegSpd.
			if (rad > 0) {
				dir = true;
			} else {
				dir = false;
			}
			if (dir) {
				degSpd -= degAccl;
				if (degSpd < -maxDegSpd) {
					degSpd = -maxDegSpd;
				}
			} else {
				degSpd += degAccl;
				if (degSpd > maxDegSpd) {
					degSpd = maxDegSpd;
				}
			}
		}
		if (selfRotateStop) {
			// Damps 25% per frame until L2Math.about reports degSpd within 0.01 of zero.
			degSpd += -degSpd * 0.25f;
			if (L2Base.L2Math.about(degSpd, 0f, 0.01f)) {
				degSpd = 0;
				selfRotateStop = false;
			}
		}
		// Cleared every call and set only when sub-state 5 or 6 returns to wait. State 0 therefore
		// sees it for one frame.
		pressActive = false;
		switch (sideMoveSta) {
		case 0:
			if (degSpd < 0) {
				mainSS.setAnime(leftPreId, 1, 0, Speed);
				sideMoveSta = 3;
			} else if (degSpd > 0) {
				mainSS.setAnime(rightPreId, 1, 0, Speed);
				sideMoveSta = 1;
			}
			break;
		case 1:
			if (degSpd <= 0) {
				mainSS.setCompletionAnime(waitId, 0, 20, Speed);
				sideMoveSta = 5;
			} else {
				if (mainSS.AnimeEndFlag) {
					mainSS.setAnime(rightId, 0, 0, Speed);
					sideMoveSta = 2;
					playSE(177, 0.8f, 1);
				}
			}
			break;
		case 2:
			if (degSpd <= 0) {
				mainSS.setCompletionAnime(waitId, 0, 20, Speed);
				sideMoveSta = 5;
			}
			break;
		case 3:
			if (degSpd >= 0) {
				mainSS.setCompletionAnime(waitId, 0, 20, Speed);
				sideMoveSta = 6;
			} else {
				if (mainSS.AnimeEndFlag) {
					mainSS.setAnime(leftId, 0, 0, Speed);
					sideMoveSta = 4;
					playSE(177, 0.8f, 1);
				}
			}
			break;
		case 4:
			if (degSpd >= 0) {
				mainSS.setCompletionAnime(waitId, 0, 20, Speed);
				sideMoveSta = 6;
			}
			break;
		case 5:
			if (degSpd > 0) {
				mainSS.setCompletionAnime(rightId, 0, 30, Speed);
				sideMoveSta = 1;
			} else {
				if (mainSS.AnimeEndFlag) {
					mainSS.setAnime(waitId, 0, 0, Speed);
					sideMoveSta = 0;
					pressActive = true;
				}
			}
			break;
		case 6:
			if (degSpd < 0) {
				mainSS.setCompletionAnime(leftId, 0, 30, Speed);
				sideMoveSta = 3;
			} else {
				if (mainSS.AnimeEndFlag) {
					mainSS.setAnime(waitId, 0, 0, Speed);
					sideMoveSta = 0;
					pressActive = true;
				}
			}
			break;
		default:
			break;
		}
		// Moves along the current radius and turns the sprite by the same angle.
		if (degSpd != 0) {
			myRad += degSpd;
			myPosition.x = myPosDist * Mathf.Cos(myRad);
			myPosition.y = myPosDist * Mathf.Sin(myRad);
			nowDeg += degSpd * Mathf.Rad2Deg;
			nowDeg = nowDeg > 180 ? nowDeg - 360 : nowDeg < -180 ? nowDeg + 360 : nowDeg;
		}
	}
	private void stageRotate() {
		float frameRad = scCon.frameRotationRad;
		if (frameRad != 0) {   // ステージが回転している=縦視点
			nowDeg += frameRad * Mathf.Rad2Deg;
			pressDeg += frameRad * Mathf.Rad2Deg;
			pressDeg = pressDeg > 180 ? pressDeg - 360 : pressDeg < -180 ? pressDeg + 360 : pressDeg;
			pressRad += frameRad;
			pressRad = pressRad < -Mathf.PI ? pressRad + L2Global.PI2 : pressRad > Mathf.PI ? pressRad - L2Global.PI2 : pressRad;
			// actionPosition is turned by the frame rotation, and myPosition keeps its radius but
			// takes the new angle.
			float dist = Mathf.Sqrt(actionPosition.y * actionPosition.y + actionPosition.x * actionPosition.x);
			float rad = Mathf.Atan2(actionPosition.y, actionPosition.x);
			rad += frameRad;
			actionPosition.x = dist * Mathf.Cos(rad);
			actionPosition.y = dist * Mathf.Sin(rad);
			myPosDist = Mathf.Sqrt(myPosition.y * myPosition.y + myPosition.x * myPosition.x);
			myPosition.x = myPosDist * Mathf.Cos(rad);
			myPosition.y = myPosDist * Mathf.Sin(rad);
			dist = Mathf.Sqrt(pressCenterPos.y * pressCenterPos.y + pressCenterPos.x * pressCenterPos.x);
			rad = Mathf.Atan2(pressCenterPos.y, pressCenterPos.x) + frameRad;
			pressCenterPos.x = dist * Mathf.Cos(rad);
			pressCenterPos.y = dist * Mathf.Sin(rad);
			for (int i = 0; i < ptclCnt; i++) {   // ステージ回転に合わせてパーティクルを回転
				rotateParticle(ref mcParticles[i], frameRad);
			}
		}
		// forceUpdate refreshes the joints before the beams read the current angle.
		Quaternion rotation = Quaternion.AngleAxis(nowDeg, Vector3.forward);
		mainSS.MyObject.transform.localRotation = rotation;
		wingSS.MyObject.transform.localRotation = rotation;
		mainSS.forceUpdate();
		wingSS.forceUpdate();
		float bRad = nowDeg * Mathf.Deg2Rad;
		beamRB.setLaserPartsPosition(bRad);
		beamRU.setLaserPartsPosition(bRad);
		beamLB.setLaserPartsPosition(bRad);
		beamLU.setLaserPartsPosition(bRad);
	}
	/// <summary>
	/// While z is off baseZ, every hit total is zeroed instead of being applied.
	/// </summary>
	public override void Hit() {
		if (L2Base.L2Math.about(myPosition.z, scCon.baseZ, ZClip)) {   // 画面外にいる時はダメージを受けない
			base.Hit();
		} else {   // 値をすべて零にして無効化
			totalDmg = 0;
			totalHit = 0;
			totalGuard = 0;
			totalShield = 0;
			hitResCount = 0;
		}
	}
	/// <summary>
	/// Zeroing green and blue leaves a red flash.
	/// </summary>
	protected override void changeEnemyDamageColor() {
		red = 1f;
		green = 0;
		blue = 0;
	}
	/// <summary>
	/// Recovers 0.08 per frame, so full colour returns in 13 frames; it is skipped below 1 HP.
	/// </summary>
	protected override void recoverEnemyDamageColor() {
		L2MobTask.SpriteStudioContainer ss = this.SSContainers [0];
		if (nowHp < 1) {
			return;
		}
		if (green < 1.0f) {
			float t = green + 0.08f;
			if (t > 1f) {
				t = 1f;
			}
			green = blue = t;
		}
	}
	/// <summary>
	/// Fades green and blue by 0.032 per frame during death.
	/// </summary>
	protected override void enemyDownColorChange() {
		green -= 0.032f;
		if (green < 0) {
			green = 0;
		}
		red = 1;
		blue = green;
	}
	private void setAnime(int animeIndex, int loop, int startFrame, float speedVal) {
		mainSS.setAnime(animeIndex, loop, startFrame, speedVal);
		wingSS.setAnime(animeIndex, loop, startFrame, speedVal);
	}
	/// <summary>
	/// A total reset forces nowHp to 1 so the fight is rearmed.
	/// </summary>
	public override void resetActionCharacter(bool total_reset) {
		if (total_reset) {
			nowHp = 1;
		}
		if (nowHp > 0) {
			if (resetParameter()) {
				// maxDegSpd is 1.5 × Speed degrees per frame in radians; with a 2% acceleration it
				// takes 50 frames to reach. Speed 1 gives 1.5° per frame.
				maxDegSpd = (Speed * 1.5f) * Mathf.Deg2Rad;
				degAccl = maxDegSpd * 0.02f;
				pressInterval = Mathf.RoundToInt(120f / Speed);
				actCount = 0;
				pressCount = 0;
				hSpeed = vSpeed = 0;
				// 正規化
				actionPosition.z = scCon.baseZ;
				locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.LARGE_ZERO;
				// Copied after z is set to baseZ, so the entry sequence starts at baseZ.
				myPosition = actionPosition;
				red = green = blue = 1;
				setZSettings();
				mainSS.setAnimeActive(true);
				wingSS.setAnimeActive(true);
				floatAction = false;
				traceAction = false;
				madMode = false;
				hyperMode = nowGameLevel >= hyperModeDifficulty;
				weaponAttackPower = bodyAttackPower = bodyPower;
				setAnime(startId, 1, 0, Speed);
				fz = 1010;
				mainSS.forceUpdate();
				wingSS.forceUpdate();
				if (beamInit) {
					beamRB.setAnu(this, jointRB, beamPower, 0);
					beamRU.setAnu(this, jointRU, beamPower, 1);
					beamLB.setAnu(this, jointLB, beamPower, 0);
					beamLU.setAnu(this, jointLU, beamPower, 1);
					beamInit = false;
				}
				// The start radius becomes the rest radius for state 5.
				baseDest = Mathf.Sqrt(actionPosition.x * actionPosition.x + actionPosition.y * actionPosition.y);
				zDrawOffset = 10f;
				sideMoveSta = 255;
				mainSS.setAnimeActive(false);
				wingSS.setAnimeActive(false);
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}
	/// <summary>
	/// Stops the beam sound and releases the colour blends before the base cleanup.
	/// </summary>
	public override void Final() {
		beamSe.stop(true);
		beamSe = null;
		mainSS.destroyColorBlend();
		wingSS.destroyColorBlend();
		mainSS = wingSS = null;
		jointLB = jointRB = jointLU = jointRU = null;
		base.Final();
	}
}
