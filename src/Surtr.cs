/*
 * Drives an enemy as a per-frame state machine: groundFirst runs one step chosen by fz, then the
 * two arm sub-machines in armAction, then forces the visible sprite containers to update. Seven
 * SpriteStudio containers split the body into a front view (main, both arms, drool head), a
 * side-walk view and a punch view, and changeAnimeMode switches which set is active. actionSelect
 * uses attackCount and hard mode to choose between normalAction (arm swings, repeated slams with
 * falling rocks, or drool, picked from the x gap to pl's position) and punchAction (walk off one
 * side, then punch across). groundBack watches HP for mad mode and death and, in hard mode,
 * tallies hits that cut attacks short. Rock falls, background crushing and stage modes all go
 * through stageController.
 */
using UnityEngine;

public class Surtr : L2MobTask.GroundCharacter
{

	#region Border

	/// <summary>
	/// resetActionCharacter compares this with nowGameLevel: hardMode is true when this value is
	/// less than or equal to the level, e.g. 3 with level 3 gives hard mode and level 2 does not.
	/// </summary>
	[Tooltip("ハードモードに成るための難易度値です。現在、ハードモードはアルゴリズムの変化とわんぱく攻撃の有無です。")]
	public int hardModeDifficulty;	// ハードモードに成るための難易度値です。現在、ハードモードはアルゴリズムの変化とわんぱく攻撃の有無です。

	#endregion
	
	#region good

	/// <summary>
	/// Resolved with baseMadModeHpRatio by getLevelModValue; the result times BaseHp, rounded,
	/// becomes madHp.
	/// </summary>
	public float hardestMadModeHpRatio;
	[Tooltip("よだれの攻撃力です。炎の攻撃力も同じになります。")]
	public int baseDroolPower = 24;	// よだれの攻撃力です。炎の攻撃力も同じになります。
	/// <summary>
	/// Each hardest* field is passed to getLevelModValue as the second argument beside its base*
	/// value in resetParameter, which resolves the pair into the working value.
	/// </summary>
	public int hardestDroolPower = -1;
	[Tooltip("よだれ炎の移動速度になります。")]
	public float baseDroolSpeed = 1;// よだれ炎の移動速度になります。
	public float hardestDroolSpeed = -1;
	[Tooltip("よだれ炎の最大延焼数です。")]
	public int baseDroolFireLimit = 3;// よだれ炎の最大延焼数です。
	public int hardestDroolFireLimit = -1;
	[Tooltip("よだれ攻撃の総フレーム数です。")]
	public int baseDroolFrame = 180;// よだれ攻撃の総フレーム数です。
	public int hardestDroolFrame = -1;
	[Tooltip("よだれの出る間隔です。")]
	public int baseDroolInterval = 60;// よだれの出る間隔です。
	public int hardestDroolInterval = -1;

	[Tooltip("パンチ攻撃力です。")]
	public int basePunchPower = 32;	// パンチ力
	public int hardestPunchPower = -1;
	[Tooltip("落下岩の攻撃力です。値がバラけるとプレイヤにわかりづらいのでサイズにかかわらず全て同じ攻撃力にします。")]
	public int baseRockPower = 8; // 落下岩の攻撃力です。値がバラけるとプレイヤにわかりづらいのでサイズにかかわらず全て同じ攻撃力にします。
	/// <summary>
	/// resetParameter does not read this one; resetActionCharacter resolves it with baseRockPower
	/// and hands the result to stageController.setRockParameter.
	/// </summary>
	public int hardesetRockPower = -1;
	[Tooltip("一度の振動で落下する岩の最大数です。")]
	public int baseRockCount = 5; // 一度の振動で落下する岩の最大数です。
	public int hardestRockCount = -1;
	[Tooltip("発狂モードに入るHPの割合です。速度の上昇と左右時間差叩きが発生するようになります。")]
	public float baseMadModeHpRatio = 0.2f;
	
	[Tooltip("SrutrBGのインスタンスです。これはシーンに設置後でないとダメなのでちょっとややこしいです。")]
	public SrutrBG stageController;	//スルトステージのインスタンス
	/// <summary>
	/// Instantiated at the mouth joint during fz 7; the spawned object must carry a SrutrDrool
	/// component, because the GetComponent result is used directly.
	/// </summary>
	public GameObject droolPrefab;	//よだれ攻撃のプレハブです。
	[Tooltip("パンチ攻撃のboxcolliderです。これはすでに紐付いているので動かさないで下さい。")]
	public BoxCollider punchCollider;	//パンチ攻撃のbox
	#endregion

	[Space]
	public GameObject finalEffectObject = null;//指折りエフェクト
	private BossStageFinishEfx finalEfx = null;
	
	/// <summary>
	/// Bound to SSContainers[0] to [6] in groundInit. Mode 0 shows main, both arms and the drool
	/// head; mode 1 shows sideSS; any other mode shows headSS and punchSS.
	/// </summary>
	private L2MobTask.SpriteStudioContainer mainSS = null;
	private L2MobTask.SpriteStudioContainer armLSS = null;
	private L2MobTask.SpriteStudioContainer armRSS = null;
	private L2MobTask.SpriteStudioContainer sideSS = null;
	private L2MobTask.SpriteStudioContainer headSS = null;
	private L2MobTask.SpriteStudioContainer punchSS = null;
	private L2MobTask.SpriteStudioContainer drollHeadSS = null;
	/// <summary>
	/// Joint objects looked up by "joint_arm"; in front mode fixChanracterPosition joins each arm's
	/// joint to the main body's joint every frame.
	/// </summary>
	private GameObject al2m = null;
	private GameObject ar2m = null;
	private GameObject m2a = null;
	/// <summary>
	/// Spawn point for drool; its z is zeroed before each spawn.
	/// </summary>
	private GameObject mouthJoint = null;
	/// <summary>
	/// Parts whose world positions centre the background-crush rectangles.
	/// </summary>
	private GameObject headPos = null;
	private GameObject leftHandPos = null;
	private GameObject rightHandPos = null;

	/// <summary>
	/// Animation indexes looked up by name in groundInit and passed to setAnime.
	/// </summary>
	private int attack1preId;
	private int attack1Id;
	private int attack2preLId;
	private int attack2preRId;
	private int attack2LId;
	private int attack2RId;
	private int attack2endLId;
	private int attack2endRId;
	private int attack3preId;
	private int attack3Id;
	private int attack3endId;
	private int attack4preId;
	private int attack4Id;
	private int startId;
	private int waitId;
	/// <summary>
	/// Looked up only in armLSS and reused for armRSS, so both arm containers must list these
	/// animations at the same indexes.
	/// </summary>
	private int armAttack1preId;
	private int armAttack1Id;
	private int armAttack2endId;
	private int armAttack2preId;
	private int armAttack2Id;
	private int armAttack3endId;
	private int armAttack3preId;
	private int armAttack3Id;
	private int armAttack4preId;
	private int armAttack4Id;
	private int armStartId;
	private int armWaitId;
	private int headAttack3Pre;
	private int headAttack3;
	private int headAttack3End;
	/// <summary>
	/// Only the L variants are looked up; the R variant is used as index + 1, so each R animation
	/// must follow its L animation in the container.
	/// </summary>
	private int punchInId;
	private int punchOutId;
	private int punchWaitId;
	private int sideTurnId;
	private int sideTurnBackId;
	private int sideWalkId;

	/// <summary>
	/// Level-resolved working values, recomputed by resetParameter on each reset.
	/// </summary>
	private int droolPow;
	private float droolSpd;
	private int punchPow;
	private int madHp;

	// ドロール攻撃
	private int droolFrame;	// よだれ攻撃の総フレーム数
	private int droolInterval;	// よだれの間隔
	private int droolLimit;	// 炎の延焼限界

	/// <summary>
	/// minRocks is maxRocks * 0.5 through Mathf.RoundToInt, which rounds halves to even: 5 gives 2
	/// with rndRocks 3, and 7 gives 4 with rndRocks 3.
	/// </summary>
	private int maxRocks;	// roll maxRockCount
	private int minRocks;	// maxRockCount * 0.5f
	private int rndRocks;	// maxRockCount - minRockCount


	private bool hardMode;		// ゲームの難易度がハードモードに等しい
	private bool madMode;		// HPの切り替え
	/// <summary>
	/// Set to -1 on reset so the next changeAnimeMode(0) is never skipped by its same-mode check.
	/// </summary>
	private int animeMode;		// アニメーションパターンの切り替え modeが変わった時のみアニメーション有効化

	/// <summary>
	/// Set on reset from startPosition.x: leftPos and rightPos are 60 units either side of centre,
	/// the side positions 120 units outside the view limits.
	/// </summary>
	private float leftPos;	//左位置座標
	private float rightPos;	//右位置座標
	private float centerPos;	//中心位置座標
	private float sideLeftPos;	//左位置座標
	private float sideRightPos;	//右位置座標

	/// <summary>
	/// 0 at leftPos, 1 at centerPos, 2 at rightPos; updated when a move is ordered, before the body
	/// arrives.
	/// </summary>
	private int stance;		// 体の位置
	/// <summary>
	/// Shared frame counter reused by drool timing, the slam repeat count, the walking rock timer
	/// and the death delay; each state that uses it is entered with it zeroed.
	/// </summary>
	private int count;		// フレーム用カウント変数
	private float moveSpd;	// 通常移動速度
	private float madMoveSpd;	// 狂化時通常移動速度
	private float walkSpd;	// 通常移動速度
	private float madwalkSpd;	// 狂化時通常移動速度
	/// <summary>
	/// Where a move ends: fz 3 and 8 copy it into actionPosition.x when the wind-up animation ends,
	/// fz 12 when the walk passes it.
	/// </summary>
	private float targetX;		// ターゲットX
	/// <summary>
	/// Arm states run by armAction: 0 idle, 1 to 3 the attack1 wind-up, swing and recovery, 4 and 5
	/// the attack4 wind-up, which then rejoins state 3.
	/// </summary>
	private int leftSta;
	private int rightSta;
	/// <summary>
	/// Raised by normalAction's front branch and by each punch; actionSelect reads it to schedule
	/// punches.
	/// </summary>
	private int attackCount;	// 攻撃回数
	/// <summary>
	/// True from the moment the body reaches an off-screen side until normalAction walks it back;
	/// while set, punchAction punches instead of walking and normalAction walks back instead of
	/// attacking.
	/// </summary>
	private bool sidePosFlg;	// サイドにいるかどうか


	private Rect headRect;
	private Rect handRect;
	/// <summary>
	/// RoundToInt(60 / Speed) frames between extra rock falls while walking; Speed 1.2 gives 50.
	/// </summary>
	private int rockInterval;	// 岩を降らせるタイミング

	/// <summary>
	/// Lets each slam in fz 9 drop rocks once; cleared on the first frame the arm's anime flag is
	/// set, re-armed when the slam animation restarts.
	/// </summary>
	private bool rockFlag;	// 落石スイッチ
	/// <summary>
	/// Limits the hard-mad follow-up with the other arm to once per actionSelect, which clears it.
	/// </summary>
	private bool doubleAttack;	// ダブル攻撃

	/// <summary>
	/// In hard mode groundBack adds each hit's totalDmg into faceHitDamage and sets faceHitFlg once
	/// it exceeds faceHitBorder; the flag ends the drool attack and turns the next normalAction
	/// into a counter-move.
	/// </summary>
	private bool faceHitFlg;
	private int faceHitDamage;
	private int faceHitBorder;

	/// <summary>
	/// Death fade: finalAlpha drops by 0.0083 and finalColor rises by 0.0166 on each frame of fz
	/// 1025.
	/// </summary>
	private float finalAlpha;	// alpha反映用
	private float finalColor;	// R,B反映用

	// ----------------------------------------

	protected override void enemyDownColorChange() {}
	/// <summary>
	/// Arguments are alpha, red, green, blue: red goes to 1 on every container while each keeps its
	/// own blue, so this tint stacks with the one below.
	/// </summary>
	protected override void changeEnemyDamageColor()
	{
		for (int i=0; i<SSContainers.Length; i++) {
			SSContainers[i].setColor(1,1,0,SSContainers[i].blue);
		}
	}

	/// <summary>
	/// Counterpart that sets blue to 1 and keeps each container's red.
	/// </summary>
	protected override void changeEnemyNoDamageColor()
	{
		for (int i=0; i<SSContainers.Length; i++) {
			SSContainers[i].setColor(1,SSContainers[i].red,0,1);
		}
	}

	/// <summary>
	/// Fades both tints by 0.08 per call, reading only mainSS and writing the result to every
	/// container: red 0.2 becomes 0.12, then 0.04, then clamps to 0. Nothing is written once both
	/// are 0.
	/// </summary>
	protected override void recoverEnemyDamageColor()
	{
		float alpha = mainSS.alpha;
		float red = mainSS.red;
		float blue = mainSS.blue;
		bool flg = false;

		if (red > 0) {
			red -= 0.08f;
			if (red < 0.0f) {
				red = 0.0f;
			}
			flg = true;
		}
		if (blue > 0) {
			blue -= 0.08f;
			if (blue < 0.0f) {
				blue = 0.0f;
			}
			flg = true;
		}

		if (flg) {
			for (int i=0;i<SSContainers.Length;i++) {
				SSContainers[i].setColor(alpha,red,0,blue);
			}
		}
	}

	/// <summary>
	/// Forces the active containers to update this frame. In front mode the main body updates
	/// before the arms are joined to it, so its joint position is current when they attach.
	/// </summary>
	private void fixChanracterPosition()
	{
		switch (animeMode) {
		case 0:
			mainSS.forceUpdate();
			armLSS.forceUpdate();
			armRSS.forceUpdate();
			drollHeadSS.forceUpdate();

			armLSS.jointToOtherParts(al2m,m2a);
			armRSS.jointToOtherParts(ar2m,m2a);
			break;
		case 1:
			sideSS.forceUpdate();
			break;
		default:
			headSS.forceUpdate();
			punchSS.forceUpdate();
			break;
		}
	}

	/// <summary>
	/// Steps both arm machines once per frame, left first. A left arm reaching state 2 or 5 in hard
	/// mad mode can set rightSta to 4, and the right switch starts that follow-up in the same
	/// frame; when the right arm triggers the left, the left starts only on the next frame.
	/// </summary>
	private void armAction()
	{
		switch (leftSta) {
		case 0:
			break;
		case 1:
			armLSS.setAnime(armAttack1preId,1,0,Speed);
			++leftSta;
			playSE(270,1.0f,0.85f);
			break;
		case 2:
			if (armLSS.AnimeEndFlag) {
				// Follow-up only in hard mode while mad, only when the other arm is idle, and only
				// once since the last actionSelect.
				if (hardMode && madMode && rightSta == 0 && !doubleAttack) {
					rightSta = 4;
					doubleAttack = true;
				}
				armLSS.setAnime(armAttack1Id,1,0,Speed);
				playSE(246,1.0f,0.8f);
				playSE(157,1.0f,1.0f);
				++leftSta;
			}
			break;
		case 3:
			if (armLSS.AnimeEndFlag) {
				armLSS.setAnime(waitId,0,0,Speed);
				leftSta = 0;
			}
			else {
				// During the swing the hand crushes background every frame through a 70 by 40
				// rectangle.
				handBGCrush(0);
			}
			break;
		// Alternate wind-up used by normalAction's one-step attacks and by the follow-up; once it
		// ends, the swing plays and state 3 handles the recovery.
		case 4:
			armLSS.setAnime(armAttack4preId,1,0,Speed);
			++leftSta;
			break;
		case 5:
			if (armLSS.AnimeEndFlag) {
				playSE(157,1.0f,1.0f);
				if (hardMode && madMode && rightSta == 0 && !doubleAttack) {
					rightSta = 4;
					doubleAttack = true;
				}
				armLSS.setAnime(armAttack4Id,1,0,Speed);
				leftSta = 3;
			}
			break;
		default:
			break;
		}
		switch (rightSta) {
		case 0:
			break;
		case 1:
			armRSS.setAnime(armAttack1preId,1,0,Speed);
			++rightSta;
			playSE(270,1.0f,0.85f);
			break;
		case 2:
			if (armRSS.AnimeEndFlag) {
				if (hardMode && madMode && leftSta == 0 && !doubleAttack) {
					doubleAttack = true;
					leftSta = 4;
				}
				armRSS.setAnime(armAttack1Id,1,0,Speed);
				playSE(246,1.0f,0.8f);
				playSE(157,1.0f,1.0f);
				++rightSta;
			}
			break;
		case 3:
			if (armRSS.AnimeEndFlag) {
				armRSS.setAnime(waitId,0,0,Speed);
				rightSta = 0;
			}
			else {
				handBGCrush(1);
			}
			break;
		case 4:
			armRSS.setAnime(armAttack4preId,1,0,Speed);
			++rightSta;
			break;
		case 5:
			if (armRSS.AnimeEndFlag) {
				playSE(157,1.0f,1.0f);
				if (hardMode && madMode && leftSta == 0 && !doubleAttack) {
					doubleAttack = true;
					leftSta = 4;
				}
				armRSS.setAnime(armAttack4Id,1,0,Speed);
				rightSta = 3;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Acts only on a real change. Each mode turns its own containers on and the rest off, and
	/// every mode disables punchCollider, so the hitbox stays off until fz 14 turns it on.
	/// </summary>
	private void changeAnimeMode(int mode)
	{
		if (mode == animeMode) {
			return;
		}

		animeMode = mode;	// anime modeを書き換える

		switch (animeMode) {
		case 0:		// 正面調整
			mainSS.setAnimeActive(true);
			armLSS.setAnimeActive(true);
			armRSS.setAnimeActive(true);
			drollHeadSS.setAnimeActive(true);
			
			sideSS.setAnimeActive(false);
			headSS.setAnimeActive(false);
			punchSS.setAnimeActive(false);
			punchCollider.enabled = false;
			break;
		case 1:		// 横調整
			mainSS.setAnimeActive(false);
			armLSS.setAnimeActive(false);
			armRSS.setAnimeActive(false);
			drollHeadSS.setAnimeActive(false);

			sideSS.setAnimeActive(true);
			headSS.setAnimeActive(false);
			punchSS.setAnimeActive(false);
			punchCollider.enabled = false;
			break;
		default:
			mainSS.setAnimeActive(false);
			armLSS.setAnimeActive(false);
			armRSS.setAnimeActive(false);
			drollHeadSS.setAnimeActive(false);
			
			sideSS.setAnimeActive(false);
			headSS.setAnimeActive(true);
			punchSS.setAnimeActive(true);
			punchCollider.enabled = false;
			break;
		}
	}

	/// <summary>
	/// Returns to the front view with the wait animations and hands control to actionSelect through
	/// fz 2.
	/// </summary>
	private void startWait()
	{
		changeAnimeMode(0);
		mainSS.setAnime(waitId,0,0,Speed);
		armLSS.setAnime(armWaitId,0,0,Speed);
		armRSS.setAnime(armWaitId,0,0,Speed);
		drollHeadSS.setAnime(waitId,0,0,Speed);
		fz = 2;
	}

	/// <summary>
	/// Two phases. With sidePosFlg false it picks a side from stance, plays the side turn and lets
	/// fz 11 start the walk. When fz 12 reaches a side beyond the view limit it sets sidePosFlg and
	/// calls again; that places the body at centerPos in punch view, sets the punch power and
	/// starts fz 14.
	/// </summary>
	private void punchAction()
	{
		if (sidePosFlg) {
			actionPosition.x = centerPos;
			actionPosition.y = startPosition.y;
			// The punch view uses depth offset 0, while the side and front views use 20.
			zDrawOffset = 0.0f;
			changeAnimeMode(2);

			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				headSS.setAnime(punchInId,1,0,Speed);
				punchSS.setAnime(punchInId,1,0,Speed);
				punchSS.setOverRidePower(punchPow,punchPow);
				targetX = sideLeftPos;	//サイドへ移動
				break;
			default:	// RIGHT
				headSS.setAnime(punchInId+1,1,0,Speed);
				punchSS.setAnime(punchInId+1,1,0,Speed);
				punchSS.setOverRidePower(punchPow,punchPow);
				targetX = sideRightPos;	//サイドへ移動
				break;
			}
			fallRock(1);
			playSE(271,1.0f,1.0f);
			playSE(199,1.0f,1.0f);
			++attackCount;
			fz = 14;
		}
		else {
			// From the centre, the side is chosen from pl's position: x left of centerPos walks
			// left, otherwise right.
			switch (stance) {
			case 0:
				MoveDirection =  ObjectDirection.LEFT;
				break;
			case 1:
				if (pl.getPlayerPositon().x < centerPos) {
					MoveDirection =  ObjectDirection.LEFT;
				}
				else {
					MoveDirection =  ObjectDirection.RIGHT;
				}
				break;
			default:
				MoveDirection =  ObjectDirection.RIGHT;
				break;
			}
			changeAnimeMode(1);

			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				sideSS.setAnime(sideTurnId,1,0,Speed);
				targetX = sideLeftPos;	//サイドへ移動
				break;
			default:	// RIGHT
				sideSS.setAnime(sideTurnId+1,1,0,Speed);
				targetX = sideRightPos;	//サイドへ移動
				break;
			}
			fz = 11;
		}
	}

	/// <summary>
	/// After a punch (sidePosFlg true) it only walks back from the current side to centerPos,
	/// through fz 12, 13 and startWait, clearing the face-hit tally. Otherwise it chooses an attack
	/// from tmp, the x gap from the body to pl's position.
	/// </summary>
	private void normalAction()
	{
		if (sidePosFlg) {
			changeAnimeMode(1);
			zDrawOffset = 20.0f;
			faceHitDamage = 0;
			faceHitFlg = false;
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				sideSS.setAnime(sideWalkId+1,1,0,Speed);
				hSpeed = walkSpd;
				actionPosition.x = sideLeftPos;
				MoveDirection = ObjectDirection.RIGHT;
				break;
			default: // RIGHT
				sideSS.setAnime(sideWalkId,1,0,Speed);
				hSpeed = -walkSpd;
				actionPosition.x = sideRightPos;
				MoveDirection = ObjectDirection.LEFT;
				break;
			}
			stance = 1;
			targetX = centerPos;
			fz = 12;
			sidePosFlg = false;
		}
		else {
			// Order of checks: a pending face hit first, then a gap beyond ±160 re-centres, beyond
			// ±90 a swing in place, beyond ±30 a step then the attack4 wind-up, and within ±30 the
			// drool attack. E.g. tmp -100 swings the left arm, tmp 50 steps left and uses the
			// right arm, tmp 10 drools.
			float tmp = pl.getPlayerPositon().x - actionPosition.x;

			// Counter-move after a hard-mode face hit: from a side the body shifts to the centre;
			// from the centre it steps away from pl's side; it swings the arm on the side it
			// leaves. In mad mode with wanpaku active it starts the slam attack through fz 8
			// instead.
			if (faceHitFlg) {
				faceHitFlg = false;
				faceHitDamage = 0;

				switch (stance) {
				case 0:
					if (madMode && stageController.isWanpakuAct()) {
						targetX = centerPos;	//中心にずれる
						MoveDirection = ObjectDirection.RIGHT;
						hSpeed = moveSpd;
						fz = 8;
						stance = 1;
						mainSS.setAnime(attack2preLId,1,0,Speed);
						armRSS.setAnime(armAttack2preId,1,0,Speed);
						setScreenShakeOrder(0.0f,-5.0f,0.7f);
						playSE(159,1.3f,0.9f);
						fallRock(1);
						return;
					}
					else {
						stance = 1;
						targetX = centerPos;	//中心にずれる
						MoveDirection = ObjectDirection.RIGHT;
						leftSta = 1;
						hSpeed = moveSpd;
					}
					break;
				case 1:
					if (madMode && stageController.isWanpakuAct()) {
						targetX = centerPos;	//中心にずれる
						if (pl.getPlayerPositon().x < centerPos) {
							MoveDirection = ObjectDirection.LEFT;
						}
						else {
							MoveDirection = ObjectDirection.RIGHT;
						}
						hSpeed = 0.0f;
						fz = 8;

						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							mainSS.setAnime(attack2preRId,1,0,Speed);
							armLSS.setAnime(armAttack2preId,1,0,Speed);
							break;
						default:	// RIGHT
							mainSS.setAnime(attack2preLId,1,0,Speed);
							armRSS.setAnime(armAttack2preId,1,0,Speed);
							break;
						}
						return;
					}
					else if (tmp < 0.0f) {
						stance = 2;
						targetX = rightPos;	//右へ動く
						hSpeed = moveSpd;
						MoveDirection = ObjectDirection.RIGHT;
						leftSta = 1;
					}
					else {
						stance = 0;
						targetX = leftPos;	//左へ動く
						hSpeed = -moveSpd;
						MoveDirection = ObjectDirection.LEFT;
						rightSta = 1;
					}
					break;
				default:
					if (madMode && stageController.isWanpakuAct()) {
						targetX = centerPos;	//中心にずれる
						MoveDirection = ObjectDirection.LEFT;
						hSpeed = -moveSpd;
						fz = 8;
						stance = 1;
						mainSS.setAnime(attack2preRId,1,0,Speed);
						armLSS.setAnime(armAttack2preId,1,0,Speed);
						setScreenShakeOrder(0.0f,-5.0f,0.7f);
						playSE(159,1.3f,0.9f);
						fallRock(1);
						return;
					}
					else {
						targetX = centerPos;	//中心にずれる
						stance = 1;
						MoveDirection =  ObjectDirection.LEFT;
						hSpeed = -moveSpd;
						rightSta = 1;
					}
					break;
				}
				mainSS.setAnime(attack1preId,1,0,Speed);
				fz = 3;
				playSE(270,1.0f,0.85f);
				if (hSpeed != 0.0f) {
					setScreenShakeOrder(0.0f,-5.0f,0.7f);
					playSE(159,1.3f,0.9f);
					fallRock(1);
				}
				return;
			}
			else if (tmp < -160.0f || tmp > 160.0f) {	//ハード時のbetween攻撃
				if (hardMode && stageController.isWanpakuAct()) {
					targetX = centerPos;	//中心にずれる
					switch (stance) {
					case 0:
						MoveDirection = ObjectDirection.RIGHT;
						hSpeed = moveSpd;
						break;
					case 1:
						if (pl.getPlayerPositon().x < centerPos) {
							MoveDirection = ObjectDirection.LEFT;
						}
						else {
							MoveDirection = ObjectDirection.RIGHT;
						}
						hSpeed = 0.0f;
						break;
					default:
						MoveDirection = ObjectDirection.LEFT;
						hSpeed = -moveSpd;
						break;
					}
					fz = 8;
					stance = 1;

					switch (MoveDirection) {
					case ObjectDirection.LEFT:
						mainSS.setAnime(attack2preRId,1,0,Speed);
						armLSS.setAnime(armAttack2preId,1,0,Speed);
						break;
					default:	// RIGHT
						mainSS.setAnime(attack2preLId,1,0,Speed);
						armRSS.setAnime(armAttack2preId,1,0,Speed);
						break;
					}
				}
				else {
					targetX = centerPos;	//中心にずれる
					switch (stance) {
					case 0:
						MoveDirection = ObjectDirection.RIGHT;
						hSpeed = moveSpd;
						break;
					case 1:
						if (pl.getPlayerPositon().x < centerPos) {
							MoveDirection = ObjectDirection.LEFT;
						}
						else {
							MoveDirection = ObjectDirection.RIGHT;
						}
						hSpeed = 0.0f;
						break;
					default:
						MoveDirection = ObjectDirection.LEFT;
						hSpeed = -moveSpd;
						break;
					}
					stance = 1;
					rightSta = 1;
					leftSta = 1;
					mainSS.setAnime(attack1preId,1,0,Speed);
					fz = 3;
					playSE(270,1.0f,0.85f);
				}
			}
			else if (tmp < -90.0f) {	//強攻撃
				// Starts only if that arm is idle; if it is busy, fz stays 2 and the choice runs
				// again next frame, though attackCount is still raised below.
				if (leftSta == 0) {
					switch (stance) {
					case 0:
						targetX = leftPos;
						break;
					case 1:
						targetX = centerPos;
						break;
					default:
						targetX = rightPos;
						break;
					}
					leftSta = 1;
					mainSS.setAnime(attack1preId,1,0,Speed);
					fz = 3;
					playSE(270,1.0f,0.85f);
				}
			}
			else if (tmp > 90.0f) {	//強攻撃
				if (rightSta == 0) {
					switch (stance) {
					case 0:
						targetX = leftPos;
						break;
					case 1:
						targetX = centerPos;
						break;
					default:
						targetX = rightPos;
						break;
					}
					rightSta = 1;
					mainSS.setAnime(attack1preId,1,0,Speed);
					fz = 3;
					playSE(270,1.0f,0.85f);
				}
			}
			else if (tmp < -30.0f) {	//あと一歩ずれていたので一歩前進させて殴る。位置は相手側の腕へ
				if (leftSta == 0) {
					switch (stance) {
					case 0:
						stance = 1;
						targetX = centerPos;
						hSpeed = moveSpd;
						break;
					case 1:
						stance = 2;
						targetX = rightPos;
						hSpeed = moveSpd;
						break;
					default:
						targetX = rightPos;
						break;
					}
					// State 4 uses the attack4 wind-up; from stance 2 no step is taken, and the
					// attack happens in place at rightPos.
					leftSta = 4;
					mainSS.setAnime(attack1preId,1,0,Speed);
					fz = 3;
					playSE(270,1.0f,0.85f);
				}
			}
			else if (tmp > 30.0f) {	//あと一歩ずれていたので一歩後退させて殴る。位置は相手側の腕へ
				if (rightSta == 0) {
					switch (stance) {
					case 0:
						targetX = leftPos;
						break;
					case 1:
						stance = 0;
						targetX = leftPos;
						hSpeed = -moveSpd;
						break;
					default:
						stance = 1;
						targetX = centerPos;
						hSpeed = -moveSpd;
						break;
					}
					rightSta = 4;
					mainSS.setAnime(attack1preId,1,0,Speed);
					fz = 3;
					playSE(270,1.0f,0.85f);
				}
			}
			else {	// はずれない場合
				// Head, body and both arms start the attack3 wind-up together; fz 6 waits on the
				// drool head's animation.
				mainSS.setAnime(attack3preId,1,0,Speed);
				drollHeadSS.setAnime(headAttack3Pre,1,0,Speed);
				armLSS.setAnime(armAttack3preId,1,0,Speed);
				armRSS.setAnime(armAttack3preId,1,0,Speed);
				playSE(270,1.0f,1.0f);

				fz = 6;
			}
			// Only the branches that order a step set hSpeed to a nonzero value; each step shakes
			// the screen, plays the step sound and drops rocks.
			if (hSpeed != 0.0f) {
				setScreenShakeOrder(0.0f,-5.0f,0.7f);
				playSE(159,1.3f,0.9f);
				fallRock(1);
			}
			++attackCount;
		}
	}

	/// <summary>
	/// Crushes a 70 by 90 rectangle centred on the head part's world position; the rect field is
	/// reused and passed by ref.
	/// </summary>
	private void headBGCrush()
	{
		Vector3 pos = headPos.transform.position;
		headRect.xMin = pos.x - 35.0f;
		headRect.xMax = pos.x + 35.0f;
		headRect.yMin = pos.y - 45.0f;
		headRect.yMax = pos.y + 45.0f;
		stageController.crushBG(ref headRect);
	}

	/// <summary>
	/// lr 0 uses the left hand and any other value the right; the rectangle is 70 by 40.
	/// </summary>
	private void handBGCrush(byte lr)
	{
		Vector3 pos;
		if (lr == 0) {
			pos = leftHandPos.transform.position;
		}
		else {
			pos = rightHandPos.transform.position;
		}
		handRect.xMin = pos.x - 35.0f;
		handRect.xMax = pos.x + 35.0f;
		handRect.yMin = pos.y - 20.0f;
		handRect.yMax = pos.y + 20.0f;
		stageController.crushBG(ref handRect);
	}

	private void actionSelect()
	{
		// Clears doubleAttack, then schedules punches from attackCount. Normal mode: at 4 the
		// punch walk starts and the count is zeroed; the punch adds 1, so the walk back runs at 1
		// and three front attacks follow. Hard mode: punches at 3, 7, 11 and 12; the punch started
		// at 11 raises the count to 12 while sidePosFlg is still set, so the next call punches
		// again at once and then zeroes the count.
		doubleAttack = false;	//フラグクリア
		if (hardMode) {
			switch (attackCount) {
			case 11:
			case 3:
			case 7:
				punchAction();
				break;
			case 12:
				punchAction();
				attackCount = 0;
				break;
			default:
				normalAction();
				break;
			}
		}
		else {
			switch (attackCount) {
			case 4:
				punchAction();
				attackCount = 0;
				break;
			default:
				normalAction();
				break;
			}
		}
	}

	/// <summary>
	/// Runs one step of the fz state machine, then the arm machines and container updates, which
	/// run in every state including death. Front states: 3 to 5 arm swing, 6 and 7 drool, 8 to 10
	/// slams. Side and punch states: 11 to 13 walk, 14 to 16 punch. Death uses 1024 to 1028.
	/// </summary>
	public override bool groundFirst()
	{
		switch (fz) {
		case 0:		// 目標に到達するまで上昇
			// Waits until the body, placed 120 below the view's bottom limit with vSpeed 2 on
			// reset, is above startPosition.y; then it snaps to it and plays the start animation.
			if (actionPosition.y > startPosition.y) {
				vSpeed = 0.0f;
				actionPosition.y = startPosition.y;
				fz = 1;
				playSE(271,1.0f,0.8f);
				playSE(157,1.0f,0.8f);
				mainSS.setAnime(startId,1,0,Speed);
				armLSS.setAnime(armStartId,1,0,Speed);
				armRSS.setAnime(armStartId,1,0,Speed);
			}
			break;
		case 1:
			if (mainSS.AnimeEndFlag) {	//start
				startWait();
			}
			// Crushes background at the head and both hands during the first two frames of the
			// main animation, both on entry and after each return to state 1.
			if (mainSS.getCurrentFrameNo() < 2) {
				headBGCrush();
				handBGCrush(0);
				handBGCrush(1);
			}
			break;
		case 2:	// 通常モード行動
			actionSelect();
			break;
//attack1
		case 3:
			if (mainSS.AnimeEndFlag) {
				// The step ordered by normalAction ends here: the body snaps to targetX and stops,
				// so any gap between hSpeed's travel and the wind-up length is corrected.
				actionPosition.x = targetX;
				hSpeed = 0.0f;
				mainSS.setAnime(attack1Id,1,0,Speed);
				++fz;
			}
			break;
		case 4:
			if (mainSS.AnimeEndFlag) {
				mainSS.setAnime(waitId,0,0,Speed);
				++fz;
			}
			break;
		case 5:
			// Waits for both arm machines to go idle before switching everything to wait and
			// returning to state 1.
			if (leftSta == 0 && rightSta == 0) {
				mainSS.setCompletionAnime(waitId,0,10,Speed);
				armLSS.setCompletionAnime(waitId,0,10,Speed);
				armRSS.setCompletionAnime(waitId,0,10,Speed);
				fz = 1;
			}
			break;
		case 6:
			if (drollHeadSS.AnimeEndFlag) {
				mainSS.setAnime(attack3Id,0,0,Speed);
				drollHeadSS.setAnime(headAttack3,0,0,Speed);
				armLSS.setAnime(armAttack3Id,0,0,Speed);
				armRSS.setAnime(armAttack3Id,0,0,Speed);

				// faceHitBorder starts at 1, so in hard mode total damage over 1 before the first
				// drool ends the attack; after the first drool it rises to 32.
				count = 0;
				faceHitDamage = 0;
				faceHitBorder = 1;
				faceHitFlg = false;
				++fz;
			}
			headBGCrush();
			break;
		case 7:
			// With droolFrame 180 and droolInterval 60, drool spawns at counts 60, 120 and 180 and
			// the attack ends at 181. droolInterval must not be 0, since it is the modulus.
			++count;
			if (faceHitFlg || count > droolFrame) {	//頭を叩かれるか時間経過で武器の撃ち出し停止
				mainSS.setAnime(attack3endId,1,0,Speed);
				drollHeadSS.setAnime(headAttack3End,1,0,Speed);
				armLSS.setAnime(armAttack3endId,1,0,Speed);
				armRSS.setAnime(armAttack3endId,1,0,Speed);
				count = 0;
				fz = 1;
			}
			else if (count % droolInterval == 0) {	// よだれの発生
				Vector3 pos = mouthJoint.transform.position;
				// z is zeroed so the drool spawns at depth 0 whatever the joint's z.
				pos.z = 0;
				var droolObj = Instantiate(droolPrefab,pos,Quaternion.identity) as GameObject;
				var drool = droolObj.GetComponent<SrutrDrool>();
				drool.initTask();
				drool.setDroolParameter(droolPow,droolSpd,droolLimit);
				faceHitBorder = 32;
			}
			break;
//attack2
		case 8:
			if (mainSS.AnimeEndFlag) {
				hSpeed = 0.0f;
				actionPosition.x = targetX;
				// Names cross over: moving LEFT plays the R body animation with the left arm,
				// RIGHT plays L with the right arm, matching the wind-ups chosen in normalAction.
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					mainSS.setAnime(attack2RId,1,0,Speed);
					armLSS.setAnime(armAttack2Id,1,0,Speed);
					break;
				default:	// RIGHT
					mainSS.setAnime(attack2LId,1,0,Speed);
					armRSS.setAnime(armAttack2Id,1,0,Speed);
					break;
				}
				rockFlag = true;
				count = 0;
				++fz;
				playSE(271,1.0f,1.3f);
			}
			break;
		case 9:
			// Each slam drops rocks once, when the active arm's anime flag 0 turns nonzero while
			// rockFlag is set. Even counts use the side area (0 left, 2 right), odd counts area 1.
			// count rises per finished body animation, so eleven slams run (count 0 to 10) before
			// the end animation.
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				if (armLSS.getAnimeFlag(0) != 0 && rockFlag) {
					rockFlag = false;
					setScreenShakeOrder(-5.0f,0.0f,0.7f);
					if (count % 2 != 0) {
						fallRock(1);
						playSE(237,1.0f,0.9f);
					}
					else {
						fallRock(0);
						playSE(237,1.0f,1.0f);
					}
				}
				if (mainSS.AnimeEndFlag) {
					++count;
					if (count > 10) {
						mainSS.setAnime(attack2endRId,1,0,Speed);
						armLSS.setAnime(armAttack2endId,1,0,Speed);
						++fz;
					}
					else {
						mainSS.setAnime(attack2RId,1,0,Speed);
						armLSS.setAnime(armAttack2Id,1,0,Speed);
						rockFlag = true;
					}
				}
				break;
			default:	// RIGHT
				if (armRSS.getAnimeFlag(0) != 0 && rockFlag) {
					rockFlag = false;
					setScreenShakeOrder(5.0f,0.0f,0.7f);
					if (count % 2 != 0) {
						fallRock(1);
						playSE(237,1.0f,0.9f);
					}
					else {
						fallRock(2);
						playSE(237,1.0f,1.0f);
					}
				}
				if (mainSS.AnimeEndFlag) {
					++count;
					if (count > 10) {
						mainSS.setAnime(attack2endLId,1,0,Speed);
						armRSS.setAnime(armAttack2endId,1,0,Speed);
						++fz;
					}
					else {
						mainSS.setAnime(attack2LId,1,0,Speed);
						armRSS.setAnime(armAttack2Id,1,0,Speed);
						rockFlag = true;
					}
				}
				break;
			}
			break;
		case 10:
			if (mainSS.AnimeEndFlag) {
				startWait();
			}
			break;
//attack4
		case 11:
			// Turn finished: start walking toward the side, shake, drop rocks and zero count for
			// the walking rock timer.
			if (sideSS.AnimeEndFlag) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					sideSS.setAnime(sideWalkId,1,0,Speed);
					hSpeed = -walkSpd;
					break;
				default:	// RIGHT
					sideSS.setAnime(sideWalkId+1,1,0,Speed);
					hSpeed = walkSpd;
					break;
				}
				setScreenShakeOrder(0.0f,-5.0f,0.7f);
				fallRock(1);
				playSE(159,1.3f,0.9f);
				count = 0;
				++fz;
			}
			break;
		case 12:
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				// Passing targetX ends the walk. If the clamped position is beyond the view limit,
				// which holds whenever the limits match those used on reset (the side positions
				// sit 120 outside them), the punch starts; otherwise the body turns back and fz 13
				// returns to wait.
				if (actionPosition.x < targetX) {
					actionPosition.x = targetX;
					hSpeed = 0.0f;
					if (actionPosition.x < myView.LimitLeft) {
						sidePosFlg = true; //パンチが避けられるだけの位置
						punchAction();
					}
					else {
						setScreenShakeOrder(0.0f,-5.0f,0.7f);
						fallRock(1);
						playSE(159,1.3f,0.9f);
						sideSS.setAnime(sideTurnBackId,1,0,Speed);
						++fz;
					}
				}
				else if (sideSS.AnimeEndFlag) {	//歩くだけ
					setScreenShakeOrder(0.0f,-5.0f,0.7f);
					fallRock(1);
					playSE(159,1.3f,0.9f);	//歩く効果音
					sideSS.setAnime(sideWalkId,1,0,Speed);
				}
				else {	//落石
					++count;
					if (count > rockInterval) {
						count = 0;
						setScreenShakeOrder(0.0f,-5.0f,0.7f);
						playSE(159,1.3f,0.9f);
						fallRock(1);
					}
				}
				break;
			default: //右サイドにて
				if (actionPosition.x > targetX) {
					actionPosition.x = targetX;
					hSpeed = 0.0f;
					if (actionPosition.x > myView.LimitRight) {
						sidePosFlg = true; //パンチが避けられるだけの位置
						punchAction();
					}
					else {
						setScreenShakeOrder(0.0f,-5.0f,0.7f);
						fallRock(1);
						playSE(159,1.3f,0.9f);
						sideSS.setAnime(sideTurnBackId+1,1,0,Speed);
						++fz;
					}
				}
				else if (sideSS.AnimeEndFlag) {	//歩くだけ
					setScreenShakeOrder(0.0f,-5.0f,0.7f);
					fallRock(1);
					playSE(159,1.3f,0.9f);	//歩く効果音
					sideSS.setAnime(sideWalkId+1,1,0,Speed);
				}
				else {	//落石
					++count;
					if (count > rockInterval) {
						count = 0;
						setScreenShakeOrder(0.0f,-5.0f,0.7f);
						playSE(159,1.3f,0.9f);
						fallRock(1);
					}
				}
				break;

			}
			break;
		case 13:
			if (sideSS.AnimeEndFlag) {
				startWait();
			}
			break;
		case 14:	//パンチ攻撃
			if (punchSS.AnimeEndFlag) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					punchSS.setAnime(punchWaitId,1,0,Speed);
					headSS.setAnime(punchWaitId,1,0,Speed);
					break;
				default:
					punchSS.setAnime(punchWaitId+1,1,0,Speed);
					headSS.setAnime(punchWaitId+1,1,0,Speed);
					break;
				}
				++fz;
			}
			else if (!punchCollider.enabled && punchSS.getCurrentFrameNo() >= 20) {
				punchCollider.enabled = true;
			}
			break;
		case 15:	//パンチ攻撃 戻り待機
			if (punchSS.AnimeEndFlag) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					punchSS.setAnime(punchOutId,1,0,Speed);
					headSS.setAnime(punchOutId,1,0,Speed);
					// Pulling back drops rocks on the punch side, area 0 for left and 2 for right;
					// fz 16 then drops area 1 and calls actionSelect directly, without startWait.
					fallRock(0);
					break;
				default:
					punchSS.setAnime(punchOutId+1,1,0,Speed);
					headSS.setAnime(punchOutId+1,1,0,Speed);
					fallRock(2);
					break;
				}
				++fz;
			}
			break;
		case 16:	//パンチ攻撃 戻り待機（元に戻る）
			if (punchSS.AnimeEndFlag) {
				fallRock(1);
				actionSelect();
			}
			break;
		case 1024:	// よろけタイミング

			// After 31 frames every container switches to the DEC blend with no tint. In punch
			// view (mode 2) the SpriteStudio camera is turned on at full color and the depth
			// offset is moved 10 in front of its layer. The finish effect is spawned under the bg
			// camera and vSpeed is set to -0.025.
			++count;
			if (count > 30) {
				finalAlpha = 1.0f;
				finalColor = 0.0f;

				for (int i=0;i<SSContainers.Length;i++) {
					SSContainers[i].setColor(1.0f,0.0f,0.0f,0.0f);
					SSContainers[i].setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
				}
				if (animeMode == 2) {
					getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
					getL2Core().ScrollSystem.getSSCameraControll().setColor(1.0f,1.0f,1.0f,1.0f);
					zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ-10.0f;
				}
				playSE(272,1.0f,1.0f);
				vSpeed = -0.025f;
				count = 0;
				++fz;
				finalEfx = Instantiate(finalEffectObject,getL2Core().ScrollSystem.bgCamera.transform).GetComponent<BossStageFinishEfx>();
				finalEfx.initTask();
			}
			break;
		case 1025:	//一瞬光って消える
			// At these rates finalAlpha drops below 0 after 121 frames, when finalColor is about
			// 2.0. In mode 2 the SpriteStudio camera's alpha fades instead of the containers'
			// alpha, and the camera is switched off at the end.
			finalAlpha -= 0.0083f;
			finalColor += 0.0166f;
			if (animeMode == 2) {
				if (finalAlpha < 0.0f) {
					vSpeed = 0.0f;
					getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
					++fz;
				}
				else {
					for (int i=0;i<SSContainers.Length;i++) {
						SSContainers[i].setColor(1.0f,0.0f,finalColor,finalColor);
					}
					getL2Core().ScrollSystem.getSSCameraControll().setColor(finalAlpha,1.0f,1.0f,1.0f);
				}
			}
			else {
				if (finalAlpha < 0.0f) {
					vSpeed = 0.0f;
					++fz;
				}
				else {
					for (int i=0;i<SSContainers.Length;i++) {
						SSContainers[i].setColor(finalAlpha,0.0f,finalColor,finalColor);
					}
				}
			}
			break;
		case 1026:	//指折り相転移
			// Waits for the finish effect to report finished, then deletes it.
			if (finalEfx.finished()) {
				finalEfx.setDelete();
				++fz;
			}
			break;
		case 1027:	//消滅
			// Removal waits until sys.getL2FPS() reports more than 50; fz then moves to 1028,
			// which does nothing.
			if (sys.getL2FPS() > 50) {	//相転移開始
				taskDead();
				taskOut();
				++fz;
			}
			break;
		case 1028:
			break;
		}
		// Runs after every state, including the death states.
		armAction();
		fixChanracterPosition();
		return true;
	}

	public override bool groundBack()
	{
		// HP is checked only while fz is below DeadSTANo, so the death branch runs once; count is
		// zeroed for the frame counting that follows.
		if (fz < DeadSTANo) {
			if (nowHp < 1) {	// 死亡モーションに移動
				fz = DeadSTANo;
				for (int i=0;i<SSContainers.Length;i++) {
					SSContainers[i].stopAnime();
				}
				getL2Core().musicManager.setBaseBGMVolume(0.0f,120,false);
				stageController.setStageMode(2);
				count = 0;
			}
			else {
				// Mad mode lasts until reset. Speed grows by 1.2 and the step and walk speeds
				// switch to the mad values computed on reset with the same factor, so a step still
				// covers 60 units in 90 / Speed frames of the new Speed.
				if (!madMode && nowHp <= madHp) {	//HPが削れてある一定値になったら狂化状態に入り移動速度攻撃速度が上がる。
					madMode = true;
					Speed *= 1.2f;
					moveSpd = madMoveSpd;
					walkSpd = madwalkSpd;
				}
				if (hardMode) {
					// Only hard mode tallies hits, so in other modes faceHitFlg never turns on
					// here and drool ends only when droolFrame runs out.
					faceHitDamage += totalDmg;	//ダメージ値を叩かれた強さとする
					if (faceHitDamage > faceHitBorder) {
						faceHitFlg = true;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Callers pass 0 for left-side events, 2 for right-side events and 1 otherwise; the count is
	/// minRocks + getRandom(rndRocks).
	/// </summary>
	private void fallRock(byte area)
	{
		int fallNum = minRocks+getRandom(rndRocks);
		stageController.fallRock(area,fallNum);
	}

	/// <summary>
	/// Runs once per instance: binds SSContainers[0] to [6], so the array needs at least seven
	/// entries. Each container gets the ADD blend with zero tint and stays inactive until
	/// changeAnimeMode; joints, parts and animation indexes are looked up, and the punch hitbox is
	/// parented to the punch arm.
	/// </summary>
	public override void groundInit()
	{
		width = 10.0f;
		height = 10.0f;
		gravity = 0.125f;

		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
		mainSS.setAnimeActive(false);

		armLSS = SSContainers[1];
		armLSS.initSSData();
		armLSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		armLSS.setColor(1.0f,0.0f,0.0f,0.0f);
		armLSS.setAnimeActive(false);

		armRSS = SSContainers[2];
		armRSS.initSSData();
		armRSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		armRSS.setColor(1.0f,0.0f,0.0f,0.0f);
		armRSS.setAnimeActive(false);

		sideSS = SSContainers[3];
		sideSS.initSSData();
		sideSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		sideSS.setColor(1.0f,0.0f,0.0f,0.0f);
		sideSS.setAnimeActive(false);

		headSS = SSContainers[4];
		headSS.initSSData();
		headSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		headSS.setColor(1.0f,0.0f,0.0f,0.0f);
		headSS.setAnimeActive(false);

		punchSS = SSContainers[5];
		punchSS.initSSData();
		punchSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		punchSS.setColor(1.0f,0.0f,0.0f,0.0f);
		punchSS.setAnimeActive(false);

		drollHeadSS = SSContainers[6];
		drollHeadSS.initSSData();
		drollHeadSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		drollHeadSS.setColor(1.0f,0.0f,0.0f,0.0f);
		drollHeadSS.setAnimeActive(false);

		// The drool head's local z is lowered by 4.1 and, below, headSS's by 1.0, shifting their
		// depth against the other containers.
		Vector3 pos = drollHeadSS.MyObject.transform.localPosition;
		pos.z -= 4.1f;
		drollHeadSS.MyObject.transform.localPosition = pos;

		al2m = armLSS.getPartsJointObject("joint_arm");
		ar2m = armRSS.getPartsJointObject("joint_arm");
		m2a = mainSS.getPartsJointObject("joint_arm");
		mouthJoint = drollHeadSS.getPartsJointObject("joint_mouse");


		attack1preId = mainSS.getAnimeIndexNo("attack1pre");
		attack1Id = mainSS.getAnimeIndexNo("attack1");
		attack4preId = mainSS.getAnimeIndexNo("attack4pre");
		attack4Id = mainSS.getAnimeIndexNo("attack4");

		attack2preLId = mainSS.getAnimeIndexNo("attack2preL");
		attack2preRId = mainSS.getAnimeIndexNo("attack2preR");
		attack2LId = mainSS.getAnimeIndexNo("attack2L");
		attack2RId = mainSS.getAnimeIndexNo("attack2R");
		attack2endLId = mainSS.getAnimeIndexNo("attack2endL");
		attack2endRId = mainSS.getAnimeIndexNo("attack2endR");
		attack3preId = mainSS.getAnimeIndexNo("attack3pre");
		attack3Id = mainSS.getAnimeIndexNo("attack3");
		attack3endId = mainSS.getAnimeIndexNo("attack3end");
		startId = mainSS.getAnimeIndexNo("start");
		waitId = mainSS.getAnimeIndexNo("wait");
		
		armAttack1preId = armLSS.getAnimeIndexNo("attack1pre");
		armAttack1Id = armLSS.getAnimeIndexNo("attack1");
		armAttack2endId = armLSS.getAnimeIndexNo("attack2end");
		armAttack2preId = armLSS.getAnimeIndexNo("attack2pre");
		armAttack2Id = armLSS.getAnimeIndexNo("attack2");
		armAttack3endId = armLSS.getAnimeIndexNo("attack3end");
		armAttack3preId = armLSS.getAnimeIndexNo("attack3pre");
		armAttack3Id = armLSS.getAnimeIndexNo("attack3");
		armAttack4preId = armLSS.getAnimeIndexNo("attack4pre");
		armAttack4Id = armLSS.getAnimeIndexNo("attack4");
		armStartId = armLSS.getAnimeIndexNo("start");
		armWaitId = armLSS.getAnimeIndexNo("wait");

		headAttack3 = drollHeadSS.getAnimeIndexNo("attack3");
		headAttack3Pre = drollHeadSS.getAnimeIndexNo("attack3pre");
		headAttack3End = drollHeadSS.getAnimeIndexNo("attack3end");

		punchInId = headSS.getAnimeIndexNo("inL");
		punchOutId = headSS.getAnimeIndexNo("outL");
		punchWaitId = headSS.getAnimeIndexNo("waitL");

		sideTurnId = sideSS.getAnimeIndexNo("turnL");
		sideTurnBackId = sideSS.getAnimeIndexNo("turnBackL");
		sideWalkId = sideSS.getAnimeIndexNo("walkL");

		headPos = mainSS.getParts("head");
		leftHandPos = armLSS.getParts("hand");
		rightHandPos = armRSS.getParts("hand");

		punchCollider.gameObject.transform.SetParent(punchSS.getParts("arm p").transform);
		pos = headSS.MyObject.transform.localPosition;
		pos.z -= 1.0f;
		headSS.MyObject.transform.localPosition = pos;

		armLSS.setTargetRoot(mainSS);
		armRSS.setTargetRoot(mainSS);
		
		pl = sys.getPlayer();
		headRect = new Rect();
		handRect = new Rect();

		// nowHp starts at 1, so a later reset without total_reset still passes the nowHp > 0
		// check.
		nowHp = 1;

	}

	protected override bool resetParameter()
	{
		// Level-dependent values are resolved only when the base reset succeeds; on false the
		// caller removes the task.
		if (base.resetParameter()) {
			droolPow = getLevelModValue(baseDroolPower,hardestDroolPower);
			droolSpd = getLevelModValue(baseDroolSpeed,hardestDroolSpeed);
			droolLimit = getLevelModValue(baseDroolFireLimit,hardestDroolFireLimit);
			punchPow = getLevelModValue(basePunchPower,hardestPunchPower);
			droolFrame = getLevelModValue(baseDroolFrame,hardestDroolFrame);
			droolInterval = getLevelModValue(baseDroolInterval,hardestDroolInterval);
			madHp = Mathf.RoundToInt(BaseHp * getLevelModValue(baseMadModeHpRatio,hardestMadModeHpRatio));
			maxRocks = getLevelModValue(baseRockCount,hardestRockCount);
			minRocks = Mathf.RoundToInt(maxRocks*0.5f);
			rndRocks = maxRocks - minRocks;
			return true;
		}
		return false;
	}

	/// <summary>
	/// total_reset revives with nowHp 1; without it, an enemy whose nowHp is 0 or less is removed
	/// with taskOut. On success it restores colors, enters front mode and re-derives positions and
	/// speeds for the current Speed.
	/// </summary>
	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset) {
			nowHp = 1;
		}

		if (nowHp > 0) {
			if (resetParameter()) {
				animeMode = -1;
				mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
				armLSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				armLSS.setColor(1.0f,0.0f,0.0f,0.0f);
				armRSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				armRSS.setColor(1.0f,0.0f,0.0f,0.0f);
				sideSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				sideSS.setColor(1.0f,0.0f,0.0f,0.0f);
				headSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				headSS.setColor(1.0f,0.0f,0.0f,0.0f);
				punchSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				punchSS.setColor(1.0f,0.0f,0.0f,0.0f);
				drollHeadSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				drollHeadSS.setColor(1.0f,0.0f,0.0f,0.0f);
				
				changeAnimeMode(0);
				hSpeed = 0.0f;
				vSpeed = 2.0f;

				hardMode = (hardModeDifficulty <= nowGameLevel);

				weaponAttackPower = bodyAttackPower;

				// Starts 120 below the view's bottom limit in the air state; fz 0 waits for it to
				// pass startPosition.y.
				actionPosition.y = myView.LimitBottom-120.0f;
				preLocMode = locMode = LocationMode.AIR;

				mainSS.setAnime(waitId,0,0,Speed);
				drollHeadSS.setAnime(waitId,0,0,Speed);
				armLSS.setAnime(armWaitId,0,0,Speed);
				armRSS.setAnime(armWaitId,0,0,Speed);
				stance = 1;	//初期位置中心
				centerPos = startPosition.x;
				leftPos = centerPos-60.0f;
				rightPos = centerPos+60.0f;
				sideLeftPos = myView.LimitLeft-120.0f;
				sideRightPos = myView.LimitRight+120.0f;

				fz = 0;
				madMode = false;
				leftSta = 0;
				rightSta = 0;
				doubleAttack = false;	//こいつはレベルでは変わらない
				count = 0;
				attackCount = 0;

				// Speeds are distance over frames. A step covers rightPos - centerPos = 60 in 90 /
				// Speed frames, so Speed 1 gives about 0.667 per frame and the mad value 0.8. The
				// side walk covers centre to sideRightPos in 240 / Speed frames, e.g. 360 units at
				// Speed 1 gives 1.5.
				float base_time = 90.0f/Speed;
				moveSpd = (rightPos - centerPos)/base_time;
				base_time = 90.0f/(Speed*1.2f);
				madMoveSpd = (rightPos - centerPos)/base_time;
				base_time = 240.0f/Speed;
				walkSpd = (sideRightPos - centerPos)/base_time;
				base_time = 240.0f/(Speed*1.2f);
				madwalkSpd = (sideRightPos - centerPos)/base_time;

				rockInterval = Mathf.RoundToInt(60.0f/Speed);
				stageController.setRockParameter(getLevelModValue(baseRockPower,hardesetRockPower));
				zDrawOffset = 20.0f;
				sidePosFlg = false;
			}
			else {
				taskOut();
			}
		}
		else {
			taskOut();
		}
	}

	/// <summary>
	/// Undoes each container's color blend through SSContainers, clears the cached container, joint
	/// and part references, then calls base.Final last.
	/// </summary>
	public override void Final()
	{
		for (int i=0;i<SSContainers.Length;i++) {
			SSContainers[i].destroyColorBlend();
		}
		mainSS = null;
		armLSS = null;
		armRSS = null;
		sideSS = null;
		headSS = null;
		punchSS = null;
		drollHeadSS = null;

		al2m = null;
		ar2m = null;
		m2a = null;
		mouthJoint = null;
		headPos = null;
		rightHandPos = null;
		leftHandPos = null;

		base.Final();
	}
}
