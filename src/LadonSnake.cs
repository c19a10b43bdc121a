/*
 * Drives one snake attached to a Ladon body. It follows a body joint, waits out a staggered
 * countdown, fires a StraitEnemyBullet from its mouth joint, and reports its death to the body.
 * setParent must run before setSnakeParameters, because the latter uses the sprite, animation ids
 * and parent that setParent fills. fz 0 keeps the task out, 1 counts down and fires, 2 waits for
 * the attack animation, and deadSta runs the death steps once.
 */
using L2Base;
using L2MobTask;
using UnityEngine;


//! ラドンの左右の蛇のロジック


public class LadonSnake : GroundCharacter {

	GameObject bulletPrefab = null;

	SpriteStudioContainer mainSS;

	//本体への参照
	Ladon parent;

	//スペック
	int bltPow;
	float bltSpd;

	//アニメーションナンバー
	int waitId;
	int deadId;
	int attackId;

	GameObject b2s;
	GameObject s2b;
	GameObject fireJoint;

	//ハードモード
	bool hardmode;
	int firstInterval;


	/// <summary>
	/// Setting fz to 1 starts the count-and-fire loop in groundFirst, and fixPosition places the
	/// sprite on the body joint at once.
	/// </summary>
	public void setSnakeParameters(
			int hitpoint,       int power,                  float Spd,
			int bulletPower,    float bulletSpeed,          bool hard) {
		nowHp = hitpoint;
		bodyAttackPower = weaponAttackPower = power;
		Speed = Spd;
		hardmode = hard;
		bltPow = bulletPower;
		bltSpd = bulletSpeed;
		mainSS.setAnime(waitId, 0, 0, Speed);
		mainSS.setAnimeActive(true);
		mainSS.setColor(1f, 0f, 0f, 0f);
		fz = 1;
		//
		fixPosition();
	}

	public void setParent(Ladon p, int snakeNo, GameObject bulletPr)
	{
		// groundInit does the same setup, and the null check makes whichever runs first do it.
		if (mainSS == null) {
			mainSS = SSContainers[0];
			mainSS.initSSData();
			mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
			mainSS.setColor(1f, 0f, 0f, 0f);
			mainSS.setAnimeActive(false);
		}
		waitId	 = mainSS.getAnimeIndexNo("wait");
		attackId = mainSS.getAnimeIndexNo("attack");
		deadId	 = mainSS.getAnimeIndexNo("dead");
		//
		parent = p;
		bulletPrefab = bulletPr;

		//ジョイント
		string localJointName = string.Empty;
		string fireJointName = string.Empty;
		// snakeNo 0 to 5 pick joints 1 to 6, and any other value falls back to joint 7.
		switch (snakeNo) {
		case 0:
			localJointName = "joint1";
			fireJointName = "joint_mouse1";
			break;
		case 1:
			localJointName = "joint2";
			fireJointName = "joint_mouse2";
			break;
		case 2:
			localJointName = "joint3";
			fireJointName = "joint_mouse3";
			break;
		case 3:
			localJointName = "joint4";
			fireJointName = "joint_mouse4";
			break;
		case 4:
			localJointName = "joint5";
			fireJointName = "joint_mouse5";
			break;
		case 5:
			localJointName = "joint6";
			fireJointName = "joint_mouse6";
			break;
		default:
			localJointName = "joint7";
			fireJointName = "joint_mouse7";
			break;
		}
		//
		if (hardmode) {
			// Staggers the first shot: snakeNo 2 gives 6 frames in hard mode and 12 otherwise.
			// hardmode here is still the value from any earlier setSnakeParameters call, which is
			// false on a fresh object.
			firstInterval = snakeNo * 3;
		} else {
			firstInterval = snakeNo * 6;
		}
		//

		SpriteStudioContainer parentSS = parent.getMainSS();
		mainSS.setTargetRoot(parentSS);
		b2s = parentSS.getPartsJointObject(localJointName);
		s2b = mainSS.getPartsJointObject(localJointName);
		fireJoint = mainSS.getPartsJointObject(fireJointName);
	}

	//蛇のストップタスクが呼ばれても親がstopしなければ動く
	public override void stopTask(bool stop) {}
	/// <summary>
	/// The empty stopTask override keeps the framework from pausing the snake. The body pauses it
	/// through this call instead, which forwards to the base behaviour.
	/// </summary>
	public void snakeStopTask(bool stop) {
		base.stopTask(stop);
	}

	//このロジックが消えても親がstopしなければ動く（下と同じ）
	public override void hideSpriteStudio(){}
	//本体が消えています
	public void snakeHideSpriteStudio() {
		base.hideSpriteStudio();
	}

	//発射ロジック
	void shotMiniSnake() {
		if (firstInterval > 0) {
			mainSS.setAnime(waitId, 1, 0, Speed);
			firstInterval--;
		} else {
			mainSS.setAnime(attackId, 1, 0, Speed);
			// The bullet starts at the mouth joint's current position. fz 2 then holds until the
			// attack animation ends, and only then does the reload countdown in state 1 resume.
			GameObject bu = UnityEngine.Object.Instantiate(bulletPrefab, fireJoint.transform.position,
			                                               Quaternion.identity);
			StraitEnemyBullet b = bu.GetComponent<StraitEnemyBullet>();
			b.initTask();
			b.setBulletParameter(bltPow, bltSpd, 1f, Mathf.PI, "bullet", false);
			playSE(fireJoint, 124, 1f, 0.7f);
			playSE(fireJoint, 52, 1f, 1.2f);
			fz = 2;
			if (hardmode) {
				firstInterval = 18;//0.3秒インターバル
			} else {
				firstInterval = 39;//0.6
			}
		}
	}

	//計算して位置を補正する
	public void fixPosition() {
		// forceUpdate must follow the move so the joint transforms are current when
		// jointToOtherParts pins s2b onto b2s.
		actionPosition = parent.transform.position;
		mainSS.forceUpdate();
		mainSS.jointToOtherParts(s2b, b2s);
	}

	public override bool groundFirst()
	{
		//通常停止タスクの時の進み
		//ホワイトアウトなどで、止められても行われる
		if (fz == deadSta) {
			// Advancing fz past deadSta makes the death steps, including the call back to the
			// body, run for one frame only.
			fz++;
			//
			taskDead();
			changeEnemyDamageColor();
			parent.snakeOutCallBack();
			mainSS.setAnime(deadId, 1, 0, 1f);
		} else {
			switch (fz) {
			case 0:
				// This is the hidden state set by setSnakeOut. The task is taken out every frame
				// until setSnakeParameters sets fz to 1.
				taskOut();
				return true;//return
			case 1:
				firstInterval--;
				if (firstInterval < 1) {
					shotMiniSnake();
				}
				break;
			case 2:
				if (mainSS.AnimeEndFlag) {
					fz = 1;
					mainSS.setAnime(waitId, 0, 0, Speed);
				}
				break;
			default:
				break;
			}
		}
		return true;
	}
	
	
	public override bool groundBack()
	{
		//通常復帰タスク時の進み
		//通常のタスクではdeadの状態は復帰しないから関係ない
		//HPが０になっているのはシーケンスタスクの気絶タスクから復帰とか
		if (fz < deadSta) {
			// A live snake whose HP is below 1 moves into the death state, which groundFirst
			// handles next.
			if (nowHp < 1) {
				fz = deadSta;
			}
		}
		return true;
	}

	//座標の情報*で*初期化
	public override void groundInit()
	{
		//handle SpriteStudio
		if (mainSS == null) {
			mainSS = SSContainers[0];
			mainSS.initSSData();
			mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
			mainSS.setColor(1f, 0f, 0f, 0f);
			mainSS.setAnimeActive(false);
		}
		//

		width		= 10f;
		height		= 10f;
		gravity		= 0.125f;
		nowHp		= 1;

		setSnakeOut();

	}
	
	
	//リセットパラメーター
	protected override bool resetParameter() {
		if (base.resetParameter()) {
			//変数をリセットしなければいけないときはここに書く
			return true;
		}
		return false;
	}
	
	public override void resetActionCharacter(bool total_reset) 
	{
		//ポジションへの干渉を防ぐため親が外で動かすのをやめろ
	}
	
	public void setSnakeOut()
	{
		locMode = MoveCharacterBase.LocationMode.FLY;
		fz = 0;
		hSpeed = 0;
		vSpeed = 0;
		mainSS.setColor(1f, 0f, 0f, 0f);
		mainSS.setAnimeActive(false);
	}


	/// <summary>
	/// Drops every reference to the body, sprite, prefab and joints before the base cleanup.
	/// </summary>
	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		parent = null;
		bulletPrefab = null;
		fireJoint = null;
		s2b = null;
		b2s = null;
		//
		base.Final();
	}
	
	
}
