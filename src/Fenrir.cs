/*
 * Runs a boss enemy that fires timed bursts of missiles from three joints until its guard is
 * broken, then lies down exposing a core, breathing fire at the player, before restoring its
 * guard. groundFirst advances a missile-step counter (missileSta) and the fz state machine once
 * per frame, then snaps three box colliders to sprite joints. ActionCharacterBack sorts incoming
 * hits into damage or element guard and subtracts damage from nowHp or nowGuard depending on fz.
 * groundBack then moves fz to the death or guard-down state. resetActionCharacter restarts the
 * fight from START, and the fz values 1024 to 1026 fade the boss out on death.
 */
using UnityEngine;
using L2MobTask;
using L2Hit;

public class Fenrir : GroundCharacter
{
	/// <summary>
	/// Values stored in fz; groundFirst also uses NORMAL+2 to NORMAL+5 (3 to 6) for the guard-down
	/// cycle and 1024 to 1026 for death.
	/// </summary>
	private enum f
	{
		START,
		NORMAL,
		DAMAGE
	}

	[Space]
	public int hardModeDifficulty = 2;

	[Space]
	public GameObject firePrefab;

	public GameObject missilePrefab;

	[Space]
	public BoxCollider topCollider;

	public BoxCollider baseCollider;

	public BoxCollider backCollider;

	[Space]
	public ParticleSystem missileParticle;


	private SpriteStudioContainer mainSS;
	private GameObject fireJoint;
	private GameObject missileJoint1;
	private GameObject missileJoint2;
	private GameObject missileJoint3;
	private GameObject topJoint;
	private GameObject baseJoint;
	private GameObject backJoint;
	
	private int deadId;
	private int waitId;
	private int startId;
	private int firePreId;
	private int fireId;
	private int backPreId;
	private int backId;
	private int downId;

	private int firePow;
	private int missilePow;
	private float fireSpd;
	private float missileSpd;

	private int guardHp;
	private int corePow;
	private int downFrame;
	private int missileInterval;

	/// <summary>
	/// Remaining guard points; outside the down states every damage point is taken from here, and
	/// groundBack breaks the guard once it drops below 1.
	/// </summary>
	private int nowGuard;
	private int count; //missile発射インターバルカウント兼downカウント
	/// <summary>
	/// Frame step of the current missile burst; 0 means idle, and groundFirst advances it by one
	/// per frame while firing.
	/// </summary>
	private int missileSta;
	
	private bool hardMode;
	/// <summary>
	/// Camera overlay color and alpha used by the death fade in states 1025 and 1026.
	/// </summary>
	private float finalColor;
	private float finalAlpha;

	public int baseMissilePower = 8;	//!< 通常時ミサイルの威力
	public int hardestMissilePower = -1;
	public float baseMissileSpeed = 3f;		//!< ミサイルのスピード
	public float hardestMissileSpeed = -1;
	public int baseMissileIntervalFrame = 120; //!< 通常時ミサイルを撃つ間隔
	public int hardestMissileIntervalFrame = -1;
	public int baseFirePower = 8;
	public int hardestFirePower = -1;
	public float baseFireSpeed = 2;
	public float hardestFireSpeed = -1;
	public int baseGuardHp = 32;
	public int hardestGuardHp = -1; //!< 激ムズ時ガードの耐久
	public int baseCorePower = 4;
	public int hardestCorePower= -1;
	public int baseDownFrames = 600;//!< 通常時ガードが外れている時間
	public int hardestDownFrames = -1;

	/// <summary>
	/// Spawns one missile at joint 1, 2 or 3 for id 0, 1 or any other value, and moves the shared
	/// muzzle particle to that joint.
	/// </summary>
	private void shotMissile(int id)
	{
		Vector3 pos;
		float rot;
		switch(id)
		{
			case 0:
				pos = missileJoint1.transform.position;
				// The missile angle in degrees is the joint's current z rotation plus a fixed
				// offset per joint (66, 54 or 40).
				rot = missileJoint1.transform.rotation.eulerAngles.z + 66f;
				break;
			case 1:
				pos = missileJoint2.transform.position;
				rot = missileJoint2.transform.rotation.eulerAngles.z + 54f;
				break;
			default:
				pos = missileJoint3.transform.position;
				rot = missileJoint3.transform.rotation.eulerAngles.z + 40f;
				break;
		}
		FenrirMissile missile = Instantiate(missilePrefab,pos,Quaternion.identity).GetComponent<FenrirMissile>();
		missile.initTask();
		missile.setMissileParameter(missilePow,missileSpd,rot);
		playSE(213,1f,1.2f);
		// Moves the muzzle flash 2 units nearer the camera than the joint so it draws over the
		// body.
		pos.z -= 2f;
		missileParticle.transform.position = pos;
		missileParticle.Play();
	}

	public override bool groundFirst() {
		// Burst schedule: a missile fires every 10 frames at steps 1, 11, 21, 31, 41 and 51,
		// cycling joints 0, 1, 2; every other step just counts up.
		switch(missileSta)
		{
			case 0:
				break;
			case 1:
			case 31:
			case 61:
				shotMissile(0);
				missileSta += 1;
				break;
			case 11:
			case 41:
			case 71:
				shotMissile(1);
				missileSta += 1;
				break;
			case 21:
			case 51:
			case 81:
				shotMissile(2);
				missileSta += 1;
				break;
			// In normal mode the burst ends here after six missiles; in hard mode it runs on to
			// steps 61, 71 and 81 for a third volley, nine missiles in total.
			case 52://ハード処理
				if(hardMode)
				{
					missileSta += 1;
					break;
				}
				missileSta = 0;
				break;
			case 82:
				missileSta = 0;
				break;
			default:
				missileSta += 1;
				break;
		}
		switch(fz)
		{
			// Entered both from reset (count 0) and after the guard returns; count is not cleared
			// on the second path, so the sounds keyed to count 0 and 10 depend on where count was
			// left.
			case (int)f.START:
				switch(count)
				{
					case 0:
						//バーストの効果音(136)鳴らす
						sys.getL2SystemCore().seManager.playSE(this.gameObject,136,1f,0.8f);
						setYShakeOrder(4f,0.4f);
						break;
					case 10:
						playSE(195,1f,0.7f);
						break;
				}
				count += 1;
				//スタートアニメを流す
				if(mainSS.AnimeEndFlag)
				{
					fz = (int)f.NORMAL;
					missileSta = 0;
					count = 0;
					mainSS.setAnime(waitId,0,0,Speed);
					// Refilling the guard here means every return to NORMAL starts with full
					// guard.
					nowGuard = guardHp;
				}
				break;
			case (int)f.NORMAL:
				//ミサイル発射カウント
				if(missileSta == 0)
				{
					count += 1;
					if(count > missileInterval)
					{
						count = 0;
						missileSta = 1;
					}
				}
				break;
			// Set by groundBack when the guard breaks; any running burst is cancelled and the down
			// animation is queued once before moving on.
			case (int)f.DAMAGE:
				fz = (int)f.NORMAL + 2;
				missileSta = 0;
				mainSS.setOverRidePower(corePow,corePow);
				mainSS.setCompletionAnime(downId,0,60,Speed);
				playSE(197,1f,0.6f);
				break;
			// Waits for the down animation, then plays its next phase and clears count so it can
			// time how long the core stays exposed.
			case (int)f.NORMAL + 2:
				if(mainSS.AnimeEndFlag)
				{
					playSE(196,1f,1f);
					mainSS.setAnime(downId,1,0,Speed);
					count = 0;
					fz += 1;
				}
				break;
			// Core-exposed state; count keeps rising through the fire cycle as well, so downFrame
			// limits the whole down period rather than one idle stretch.
			case (int)f.NORMAL + 3:
				count += 1;
				if(mainSS.AnimeEndFlag)
				{
					// The choice is made only when an animation ends, so the guard can return up
					// to one animation after downFrame is passed.
					if(count > downFrame)
					{
						//ガード復活
						playSE(197,1f,1f);
						mainSS.setAnime(backPreId,1,0,Speed);
						fz += 1;
					}
					else
					{
						//攻撃
						fz = (int)f.NORMAL + 5;
						mainSS.setAnime(firePreId,1,0,Speed);
					}
				}
				break;
			// Once the guard-return animation ends, the core override is removed and control goes
			// back to START, which waits for the back animation before NORMAL.
			case (int)f.NORMAL + 4:
				if(mainSS.AnimeEndFlag)
				{
					mainSS.deleteOverRidePower();
					mainSS.setAnime(backId,1,0,Speed);
					playSE(195,1f,0.7f);
					fz = (int)f.START;
				}
				break;
			// After the wind-up ends, one fireball is spawned and the state returns to NORMAL+3,
			// so fire and wind-up alternate until downFrame is exceeded.
			case (int)f.NORMAL + 5:
				count += 1;
				if(mainSS.AnimeEndFlag)
				{
					fz = (int)f.NORMAL + 3;
					mainSS.setAnime(fireId,1,0,Speed);
					//炎をはく 弾生成
					Vector3 tar = pl.getPlayerPositon();
					Vector3 my = fireJoint.transform.position;
					// The target is 10 units above the player, and x is made positive, so Atan2
					// yields an angle in −π/2..π/2; for a player 30 units to either side and 10
					// units below the joint, x=30, y=0, angle 0.
					float x = tar.x - my.x;
					float y = tar.y + 10 - my.y;
					if(x < 0)
					{
						x *= -1;
					}
					playSE(9,0.7f,0.8f);
					RatatoskFire rfire = Instantiate(firePrefab,fireJoint.transform.position,Quaternion.identity).GetComponent<RatatoskFire>();
					rfire.initTask();
					rfire.setBulletParameter(firePow,fireSpd,Mathf.Atan2(y,x));
				}
				break;
			// Death entry: flashes the damage color, starts the dead animation, shakes the screen
			// and starts the overlay fully opaque and black.
			case 1024:
				//死亡処理
				changeEnemyDamageColor();
				fz += 1;
				mainSS.setCompletionAnime(deadId,0,30,1f);
				playSE(138,1,1.2f);
				playSE(194,1f,0.7f);
				finalAlpha = 1;
				finalColor = 0;
				setYShakeOrder(4,0.7f);
				break;
			// After the dead animation ends, switches to subtractive blending and turns on the
			// camera overlay, drawing the boss just in front of that layer.
			case 1025:
				recoverEnemyDamageColor();
				if(mainSS.AnimeEndFlag)
				{
					mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
					mainSS.setColor(1,0,0,0);
					mainSS.setAnime(deadId,1,0,1f);
					getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
					getL2Core().ScrollSystem.getSSCameraControll().setColor(finalAlpha,finalColor,finalColor,finalColor);
					zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ - 10;
					fz += 1;
				}
				break;
			case 1026:
				// Alpha falls 0.01 per frame, so the fade lasts about 100 frames; green and blue
				// rise 0.016 per frame and reach 1 after about 63 frames.
				finalAlpha -= 0.01f;
				if(finalAlpha < 0)//最終処理
				{
					taskDead();
					taskOut();
				}
				else
				{
					float color = mainSS.green;
					color += 0.016f;
					if(color > 1)
					{
						color = 1;
					}
					mainSS.setColor(1,0,color,color);
					getL2Core().ScrollSystem.getSSCameraControll().setColor(finalAlpha,finalColor,finalColor,finalColor);
				}
				break;
		}
		// The animation is forced to update first so the joint transforms read below match this
		// frame's pose.
		mainSS.forceUpdate();
		// パーツジョイントにコライダを合わせる
		Vector3 api = baseJoint.transform.position;
		api.z = actionPosition.z;
		baseCollider.transform.position = api;
		baseCollider.transform.rotation = baseJoint.transform.rotation;
		
		api = topJoint.transform.position;
		api.z = actionPosition.z;
		topCollider.transform.position = api;
		topCollider.transform.rotation = topJoint.transform.rotation;

		api = backJoint.transform.position;
		api.z = actionPosition.z;
		// Only position is copied for the back collider; its rotation is left as it is.
		backCollider.transform.position = api;
		return true;
	}


	public override bool ActionCharacterBack()
	{
		GameObject particle;
		Vector2 point;
		Vector3 hitPos;

		bool effectPlay = true;
		// While out, waiting or dead, hits are ignored entirely, and groundBack is skipped too.
		if((eventActiveFlg & (EVENT_FLG_OUT | EVENT_FLG_WAIT | EVENT_FLG_DEAD)) != 0) {
			return true;
		}

		// A system stop suppresses only the color flashes; damage is still applied.
		if(sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) != 0) {
			effectPlay = false;
		}

		backHit = false;
		// Switches between two weight-count slots and clears the one now being recorded.
		recordWeightTarget ^= 1;
		weightCount[recordWeightTarget] = 0;
		if( nowHp > 0 ) {
			if(pressDeath)
			{
				//潰れる時のエフェクト
				pressDeathEffect();
				return groundBack();
			}
			if(totalDmg > 0) {
				if(totalDmg > 0 ) {
					totalDmg = 0;
					// A DAMAGE hit counts only if it carries both ATK_FIRE and MAIN_WEAPON; every
					// other DAMAGE hit becomes an element guard, adding to totalShield instead.
					for(int i = 0; i < hitResCount; i++) {
						HITRET ret = hitresList[i];
						if(hitElmList[i] == HitResponseType.DAMAGE) {
							if((((uint)HITELEMENT.ATK_FIRE & ret.element)) == 0) {
								totalShield += ret.dmg;
								hitElmList[i] = HitResponseType.EL_GUARD;
							}
							else if(((uint)HITELEMENT.MAIN_WEAPON & ret.element) != 0) {
								totalDmg += ret.dmg;
							} else {
								totalShield += ret.dmg;
								hitElmList[i] = HitResponseType.EL_GUARD;
							}
						}
					}
					// While the core is exposed (NORMAL+3 to NORMAL+6), damage goes to HP; in
					// every other state it only wears down the guard.
					switch(fz) {
					case (int)f.NORMAL + 3:
					case (int)f.NORMAL + 4:
					case (int)f.NORMAL + 5:
					case (int)f.NORMAL + 6:
						//コアを叩いたときのHP減少処理
						nowHp -= totalDmg;
						break;
					default:
						//それ以外はガードを減らす
						nowGuard -= totalDmg;
						break;
					}
					if(nowHp < 1) {
						nowHp = 0;
					} else {
						if(effectPlay) {
							if(totalDmg > 0)
							changeEnemyDamageColor();
							if(totalShield > 0) {
								changeEnemyNoDamageColor();
							}
						}
						setHitStop(HitStopFrames);
					}
				} else {
					recoverEnemyDamageColor();
				}
			} else {
				recoverEnemyDamageColor();
			}
			
			// On a killing frame only the first DAMAGE hit gets the crush effect; the rest use the
			// normal hit effect.
			bool crush = true;
			for(int i = 0; i < hitResCount; i++) {
				GameObject prePre;
				switch(hitElmList[i]) {
				case HitResponseType.DAMAGE:
					if(nowHp < 1) {
						if(crush) {
							prePre = CrushEffect;
							crush = false;
						} else {
							prePre = HitEffect;
						}
					} else {
						prePre = HitEffect;
					}
					break;
				case HitResponseType.EL_GUARD:
					prePre = ElementEffect;
					if(effectPlay) {
						changeEnemyNoDamageColor();
					}
					break;
				case HitResponseType.GUARD:
					prePre = GuardEffect;
					break;
				default:
					prePre = null;
					break;
				}
				if(prePre != null) {
					GameObject go = hitresList[i].go;

					getHitPosition( ref hitresList[ i ].Opphit, ref hitresList[ i ].Myrect, out point );
					hitPos.x = point.x;
					hitPos.y = point.y;
					// Effects sit 0.1 in front of the body, shifted by zDrawOffset when the boss
					// is drawn on another layer.
					hitPos.z = actionPosition.z - 0.1f;
					if( zDrawOffset != 0 )
						hitPos.z += zDrawOffset;

					particle = Instantiate(prePre, hitPos, Quaternion.identity);
					AbstractEffectBase ef = particle.GetComponent<AbstractEffectBase>();
					if(ef != null) {
						// A hit on the side of the hit rect's center opposite to the facing
						// direction marks backHit, and the effect is turned to face that side.
						if(hitPos.x > hitresList[i].Myrect.center.x) {
							if(MoveDirection == ObjectDirection.LEFT) {
								backHit = true;
							}
							ef.setEffectParameter(ObjectDirection.RIGHT, unstoppable);
						} else {
							if(MoveDirection == ObjectDirection.RIGHT) {
								backHit = true;
							}
							ef.setEffectParameter(ObjectDirection.LEFT, unstoppable);
						}
					}
				}
			}
		}
		return groundBack();
	}

	public override bool groundBack()
	{
		// Death wins over guard break; the guard break is checked only in the remaining NORMAL
		// state, so a broken guard during START or the down cycle waits until NORMAL.
		if(fz < deadSta) {
			if(nowHp < 1) {
				fz = deadSta;//死
			} else {
				switch(fz) {
				case (int)f.START:
				case (int)f.DAMAGE:
				case (int)f.NORMAL + 2:
				case (int)f.NORMAL + 3:
				case (int)f.NORMAL + 4:
				case (int)f.NORMAL + 5:
					break;
				default:
					if(nowGuard < 1) {
						fz = (int)f.DAMAGE;//ガードが落ちる
					}
					break;
				}
			}
		}
		return true;
	}

	// 初期化
	public override void groundInit()
	{
		// Caches the sprite container, joints and animation indices, and sizes the three
		// colliders; the sprite starts hidden (additive black) with its base animation stopped.
		width = 10f;
		height = 10f;

		gravity = 0.125F;

		//スクロールSSポインタ
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1,0,0,0);
		mainSS.setAnimeActive(false);//ベースアニメ反映停止
		// 各種パーツジョイント取得
		missileJoint1 = mainSS.getPartsJointObject("joint1");
		missileJoint2 = mainSS.getPartsJointObject("joint2");
		missileJoint3 = mainSS.getPartsJointObject("joint3");
		fireJoint = mainSS.getPartsJointObject("joint_fire");
		//SSデーアを取得
		waitId  = mainSS.getAnimeIndexNo( "wait" );
		deadId  = mainSS.getAnimeIndexNo( "dead" );
		startId = mainSS.getAnimeIndexNo( "start" );
		downId  = mainSS.getAnimeIndexNo( "down" );
		backPreId  = mainSS.getAnimeIndexNo( "backPre" );
		backId  = mainSS.getAnimeIndexNo( "back" );
		firePreId  = mainSS.getAnimeIndexNo( "firePre" );
		fireId  = mainSS.getAnimeIndexNo( "fire" );

		Vector3 pos;
		// The z depth of 50 is set once and reused by all three collider sizes, since pos is only
		// partly overwritten each time.
		pos.z = 50f;
		baseJoint = mainSS.getParts("colliderMainJ2");//本体コライダ本体
		pos.x = 90;
		pos.y = 16f;
		baseCollider.size = pos;

		topJoint  = mainSS.getParts( "head" );//頭(のみ)
		pos.x = 320;
		pos.y = 30;
		topCollider.size = pos;
		Vector3 offset = topCollider.center;
		offset.y = -10;
		topCollider.center = offset;
		
		backJoint = mainSS.getPartsJointObject("joint_joe");//尻尾
		pos.x = 80f;
		pos.y = 120f;
		backCollider.size = pos;
		
		// プレイヤ
		pl  = sys.getPlayer();

		//  画面外でも動作
		renderCheckSkip = true;
		// HP is held at 1 here; resetActionCharacter needs HP above 0 to start the fight.
		nowHp = 1;
	}


	//! パラメータリセット
	protected override bool resetParameter()
	{
		if(base.resetParameter()) {
			//変数代入
			firePow = getLevelModValue(baseFirePower,hardestFirePower);
			fireSpd = getLevelModValue(baseFireSpeed,hardestFireSpeed);
			missilePow = getLevelModValue(baseMissilePower,hardestMissilePower);
			missileSpd = getLevelModValue(baseMissileSpeed,hardestMissileSpeed);
			missileInterval = getLevelModValue(baseMissileIntervalFrame,hardestMissileIntervalFrame);
			guardHp = getLevelModValue(baseGuardHp,hardestGuardHp);
			corePow = getLevelModValue(baseCorePower,hardestCorePower);
			downFrame = getLevelModValue(baseDownFrames,hardestDownFrames);
			// hardMode is read only by the missile schedule at step 52.
			hardMode = nowGameLevel >= hardModeDifficulty;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Colliders are switched together with the task so a paused boss cannot be hit.
	/// </summary>
	public override void stopTask(bool stop) {
		if(stop) {
			//オフ
			backCollider.enabled = false;
			topCollider.enabled = false;
			baseCollider.enabled = false;
		} else { //オン
			backCollider.enabled = true;
			topCollider.enabled = true;
			baseCollider.enabled = true;
		}
		base.stopTask(stop);
	}

	// アクションリセット専用関数
	public override void resetActionCharacter(bool total_reset)
	{
		// A full reset revives the boss; otherwise a dead boss stays out and its colliders are
		// disabled.
		if(total_reset)
		{
			nowHp = 1;
		}

		if(nowHp > 0) {
			//at初期化
			if(resetParameter()) {
				//各変数のリセット
				fz = (int)f.START;
				missileSta = 0;
				hSpeed = 0;
				vSpeed = 0;
				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				mainSS.setColor(1,0,0,0);
				mainSS.setAnimeActive(true);
				mainSS.deleteOverRidePower();
				locMode = preLocMode = LocationMode.INSIDEPASS | LocationMode.NOT_GROUND;
				// Places the boss at the scroll system's front z layer.
				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
				nowGuard = guardHp;
				count = 0;
				//登場アニメ
				mainSS.setAnime(startId,1,0,Speed);
				//コライダ
				backCollider.enabled = true;
				topCollider.enabled = true;
				baseCollider.enabled = true;
			}else {
				//オフ
				backCollider.enabled = false;
				topCollider.enabled = false;
				baseCollider.enabled = false;
				taskOut();
			}
		}else {
			//オフ
			backCollider.enabled = false;
			topCollider.enabled = false;
			baseCollider.enabled = false;
			taskOut();
		}
	}

	/// <summary>
	/// Releases the color blend and drops cached references before the base cleanup.
	/// </summary>
	public override void Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		missileJoint1 = null;
		missileJoint2 = null;
		missileJoint3 = null;
		fireJoint = null;
		base.Final();
	}
}
