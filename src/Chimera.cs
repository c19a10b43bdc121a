/*
 * Runs a ground character made of five sprite containers (body, legs, tail, ring and effect) plus
 * an array of head objects that fire on their own. Each frame groundFirst steps a state number fz
 * through start, wait, crouch and jump. In hard mode it also runs a separate tail laser cycle. It
 * then calls fixAnimePosition to join the parts at their joints. groundBack sets the body's HP to
 * the sum of the first three heads' HP, and each dying head calls headOutCallBack; the last one
 * starts the fade-out death sequence. resetActionCharacter restarts the body and every head
 * through startHead.
 */
using UnityEngine;
using L2MobTask;

public class Chimera : GroundCharacter
{
	// シーン上からパラメータを調整できるように、敵のHPとパワー値、スピードは、
	// ベース値と最難値でのそれぞれ数値を
	// スクリプトのパブリック変数に持たせておき、それを使用する
	//   public int baseHoge = 80;
	//   public int hardestHoge = 200;
	//   public willbeUsing_hoge = getLevelModValue(hoge);
	// シーンオブジェクトのみならず、プレハブへの変更もあるので注意すること

	public int hardModeLevel;
	public GameObject fire1Prefab;
	public GameObject fire2Prefab;
	public GameObject ratatoskFirePrefab;
	public GameObject laserPrefab;
	/// <summary>
	/// Index picks each head's prefab, joints and shot interval (0, 1, then 2 and up share
	/// settings), and groundBack reads entries 0 to 2, so the array needs at least three heads.
	/// </summary>
	public ChimeraHead[] heads;

	// アニメーションの変数定義
	SpriteStudioContainer mainSS;
	SpriteStudioContainer legSS;
	SpriteStudioContainer tailSS;
	SpriteStudioContainer ringSS;
	SpriteStudioContainer efxSS;
	GameObject jointSnake;
	/// <summary>
	/// Joint pairs share a joint name: m2x sits in the body container and x2m in the part
	/// container, and fixAnimePosition joins each pair to attach that part to the body.
	/// </summary>
	GameObject m2r;
	GameObject m2l;
	GameObject m2t;
	GameObject r2m;
	GameObject l2m;
	GameObject t2m;

	// キャラクターの各AnimationID変数
	int deadId;
	int downId;
	int jumpId;
	int laserId;
	int ringId;
	int standId;
	int startId;
	int waitId;
	int chargeId;

	int count = 0;
	/// <summary>
	/// 0 keeps the laser idle until the start animation ends; then 1 waits, 2 winds up and 3
	/// charges and fires. Only advanced in hard mode.
	/// </summary>
	byte laserSta = 0;
	int laserCount = 0;
	int laserPower;
	float laserSpeed;
	/// <summary>
	/// Living heads: set to heads.Length on reset and lowered by headOutCallBack.
	/// </summary>
	int activeHeads;
	/// <summary>
	/// Alpha of the SpriteStudio camera color in the last death stage, lowered 0.016 per frame from
	/// 1.0.
	/// </summary>
	float finalAlpha;
	bool hardMode;
	/// <summary>
	/// Set when a crouch ends with the player still under 40 above, so the next wait decision jumps
	/// whatever the height; cleared on landing and on reset.
	/// </summary>
	bool forceJump;

	public int baseHeadHp = 32;		// 各頭のHP
	public int hardestHeadHp = -1;

	public int baseFire1Power = 8;		// 炎パワー
	public int hardestFire1Power = -1;
	public float baseFire1Speed = 2.0f;	// 炎スピード
	public float hardestFire1Speed = -1.0f;
	public int baseFire2Power = 8;		// 炎パワー
	public int hardestFire2Power = -1;
	public float baseFire2Speed = 3.0f;	// 炎スピード
	public float hardestFire2Speed = -1.0f;
	public int baseLaserPower = 8;		// レーザー攻撃力
	public int hardestLaserPower = -1;
	public float baseLaserSpeed = 5.0f;	// レーザースピード
	public float hardestLaserSpeed = -1.0f;
	public int baseRatatoskFirePower = 8;	// ラタトスクパワー
	public int hardestRatatoskFirePower = -1;
	public float baseRatatoskFireSpeed = 2.0f;// ラタトススピード
	public float hardestRatatoskFireSpeed = -1.0f;
	[Space]
	public int baseHead1Interval = 60;
	public int hardestHead1Interval = -1;
	public int baseHead2Interval = 30;
	public int hardestHead2Interval = -1;
	public int baseHead3Interval = 20;
	public int hardestHead3Interval = -1;

	/// <summary>
	/// Each head calls this from its own death step. When no heads remain it zeroes HP and sets fz
	/// to DeadSTANo, so the next groundFirst takes the death branch.
	/// </summary>
	public void headOutCallBack()
	{
		activeHeads--;
		if(activeHeads < 1){
			nowHp = 0;
			fz = DeadSTANo;
			ringSS.stopAnime();
		}
	}

	/// <summary>
	/// Starts an additive color blend with alpha 1 and zero RGB, so nothing is tinted yet, and
	/// hides the container until resetActionCharacter shows it. The effect container skips this,
	/// which is why Final destroys no blend for it.
	/// </summary>
	void initSS(SpriteStudioContainer ss){
		ss.initSSData();
		ss.startColorBlend();
		ss.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		ss.setColor(1.0f,0.0f,0.0f,0.0f);
		ss.setAnimeActive(false);


	}

	/// <summary>
	/// Containers are force-updated first so their joint objects match this frame before rotations
	/// are copied and parts are joined. Heads go last because they attach to ring joints that
	/// ringSS has just moved.
	/// </summary>
	private void fixAnimePosition(){

		mainSS.forceUpdate();
		legSS.forceUpdate();
		tailSS.forceUpdate();
		ringSS.forceUpdate();

		mainSS.MyObject.transform.rotation = l2m.transform.rotation;
		ringSS.MyObject.transform.rotation = m2r.transform.rotation;
		tailSS.MyObject.transform.rotation = m2t.transform.rotation;

		mainSS.jointToOtherParts(m2l,l2m);
		tailSS.jointToOtherParts(t2m,m2t);
		ringSS.jointToOtherParts(r2m,m2r);

		// The charge effect follows the tail's snake joint, shifted 0.5 lower on z.
		Vector3 tpos = jointSnake.transform.position;
		tpos.z -= 0.5f;
		efxSS.MyObject.transform.position = tpos;

		for(int i = 0; i < heads.Length; i++){
			heads[i].fixAnimePosition();
		}
	}

	public override bool groundFirst() {
		//チェック処理

		// 「行動回数」を優先
		if( fz >= DeadSTANo ){
			switch( fz ){
				// First death frame: move body, legs and tail into the dead animation over 30
				// frames, and stop the effect and ring.
				case 1024:
					fz++;
					nowHp = 0;
					mainSS.setCompletionAnime(deadId,0,30,1.0f);
					legSS.setCompletionAnime(deadId,0,30,1.0f);
					tailSS.setCompletionAnime(deadId,0,30,1.0f);
					efxSS.stopAnime();
					efxSS.setAnimeActive(false);
					ringSS.stopAnime();
					break;
				case 1025:
					// After that transition ends, switch the four parts to DEC blending and enable
					// the SpriteStudio camera at full color. zDrawOffset goes 10 below that
					// camera's layer z, and the dead animation plays once more.
					if(mainSS.AnimeEndFlag){
						// 遷移処理が終わって……
						mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
						legSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
						tailSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
						ringSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);

						mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
						legSS.setColor(1.0f,0.0f,0.0f,0.0f);
						tailSS.setColor(1.0f,0.0f,0.0f,0.0f);
						ringSS.setColor(1.0f,0.0f,0.0f,0.0f);

						getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
						getL2Core().ScrollSystem.getSSCameraControll().setColor(1.0f,1.0f,1.0f,1.0f);

						zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ - 10.0f;
						finalAlpha = 1.0f;

						// そして……消えゆく……
						mainSS.setAnime(deadId,1,0,1.0f);
						legSS.setAnime(deadId,1,0,1.0f);
						tailSS.setAnime(deadId,1,0,1.0f);
						fz++;
					}
					break;
				case 1026:
					if(mainSS.AnimeEndFlag){
					}
					// From 1.0, finalAlpha drops below zero on the 63rd frame, which turns the
					// camera off, clears the offset and removes the task.
					finalAlpha -= 0.016f;
					if(finalAlpha < 0.0f){
						getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
						zDrawOffset = 0f;
						taskDead();
						taskOut();
					}
					else{
						// Red climbs 0.016 and green 0.032 per frame from the body's current tint,
						// each capped at 1, and blue copies green. Starting from zero, green and
						// blue reach 1 on the 32nd frame.
						float tr=mainSS.red,tg,tb;
						tg=mainSS.green;

						tr += 0.016f;
						if(tr>1.0f)tr=1.0f;
						tg += 2.0f*0.016f;
						if(tg>1.0f)tg=1.0f;
						tb=tg;

						mainSS.setColor(1.0f,tr,tg,tb);
						legSS.setColor(1.0f,tr,tg,tb);
						tailSS.setColor(1.0f,tr,tg,tb);
						ringSS.setColor(1.0f,tr,tg,tb);

						getL2Core().ScrollSystem.getSSCameraControll().setColor(finalAlpha,1.0f,1.0f,1.0f);
					}
					break;
				default:
					break;
			}
			
			fixAnimePosition();

			return true;
		}
		if(hardMode){
			switch(laserSta){
				case 0:
					break;
				case 1:
					// Waits 120 frames (moving on at the 121st), looping the tail's wait animation
					// meanwhile. Then it starts a 20-frame transition into the laserId+1
					// animation.
					laserCount++;
					if(laserCount > 120){
						laserCount = 0;
						laserSta += 1;
						tailSS.setCompletionAnime(laserId+1,0,20,Speed);

					}
					else{
						if(tailSS.AnimeEndFlag){
							tailSS.setAnime(waitId,0,0,Speed);
						}
					}
					break;
				case 2:
					if(tailSS.AnimeEndFlag){
						laserSta += 1;
						efxSS.setAnimeActive(true);
						efxSS.setAnime(chargeId,1,0,Speed);
						tailSS.setAnime(laserId+1,1,0,Speed);

					}
					break;
				case 3:
					// Fires only when the snake joint is in view and the body is not rising
					// (vSpeed <= 0). Otherwise charging restarts and the check repeats when it
					// ends.
					if(efxSS.AnimeEndFlag){
						if(myView.isInView(jointSnake.transform.position.x,jointSnake.transform.position.y) && vSpeed <= 0.0f){

							efxSS.setAnimeActive(false);
							laserSta = 1;
							// Aims at a point 10 above the player and spawns the laser 5 units
							// along that line. Example: a target 30 right and 30 above the joint
							// gives ir = π/4 and a spawn offset of about (3.54, 3.54).
							Vector3 tdeg = pl.getPlayerPositon(),tfrom = jointSnake.transform.position;
							tdeg.y += 10.0f;
							float ir = Mathf.Atan2(tdeg.y - tfrom.y,tdeg.x - tfrom.x);
							Vector3 tvec = jointSnake.transform.position;
							tvec.x += 5.0f *  Mathf.Cos(ir);
							tvec.y += 5.0f * Mathf.Sin(ir);


							StraitEnemyBullet tbullet = Instantiate(laserPrefab,tvec,Quaternion.identity).GetComponent<StraitEnemyBullet>();
							tbullet.initTask();
							tbullet.setBulletParameter(laserPower,laserSpeed,1.0f,ir,"laser",true);

							tailSS.setAnime(laserId,1,0,Speed);
							playSE(128,1.0f,1.0f);
						}
						else{
							efxSS.setAnime(chargeId,1,0,Speed);
							tailSS.setAnime(laserId+1,1,0,Speed);
						}
					}
					break;
				default:
					break;
			}
		}
		switch( locMode ){
			//接地
			case MoveCharacterBase.LocationMode.GROUND:

				switch( preLocMode ){
					// Any previous mode other than GROUND means the body has just landed: stop
					// moving, play the landing animation, shake the screen and go back to waiting.
					default:
						if(landingParticle != null)landingParticle.Play();
						hSpeed = 0.0f;
						vSpeed = 0.0f;
						forceJump = false;
						mainSS.setAnime(jumpId+1,1,0,Speed);
						legSS.setAnime(jumpId+1,1,0,Speed);
						setYShakeOrder(2.5f,0.7f);
						fz = 1;
					break;
					case MoveCharacterBase.LocationMode.GROUND:
						switch( fz ){
							//ねそべりモード
							case 0:
								// After the start animation, begin the wait, ring and laser
								// cycles. ringStart also puts every head into its firing state.
								if(mainSS.AnimeEndFlag){
									fz = 1;
									laserSta = 1;
									mainSS.setAnime(waitId,1,0,Speed);
									legSS.setAnime(waitId,1,0,Speed);
									tailSS.setAnime(waitId,0,0,Speed);
									ringSS.setAnime(ringId,0,0,Speed);
									for(int i = 0; i < heads.Length; i++){
										heads[i].ringStart(Speed);
									}
								}
								break;

							//待機モード
							case 1:
								if(mainSS.AnimeEndFlag){
									// tx is the player's height above the body, checked only when
									// the wait animation ends. Example: 100 jumps, 20 crouches and
									// 60 keeps waiting.
									float tx = pl.getPlayerPositon().y - actionPosition.y;
									if( forceJump || tx > 80.0f ){
										// あーーーーーー跳ぶンディ！
										mainSS.setAnime(jumpId+2,1,0,Speed);
										legSS.setAnime(jumpId+2,1,0,Speed);
										fz = 4;
									}
									else if( tx < 40.0f ){
										// あ＾〜よっこい庄一
										mainSS.setAnime(downId,1,0,Speed);
										legSS.setAnime(downId,1,0,Speed);
										fz = 2;
									}
									else{
										mainSS.setAnime(waitId,1,0,Speed);
										legSS.setAnime(waitId,1,0,Speed);
									}
								}
								break;

							//屈みシーケンス
							case 2:
								// The crouch plays downId, then downId+1, then stand, and returns
								// to waiting.
								if(mainSS.AnimeEndFlag){
									mainSS.setAnime(downId+1,1,0,Speed);
									legSS.setAnime(downId+1,1,0,Speed);
									fz = 3;
								}
								break;
							case 3:
								if(mainSS.AnimeEndFlag){
									mainSS.setAnime(standId,1,0,Speed);
									legSS.setAnime(standId,1,0,Speed);
									fz = 1;

									float tx = pl.getPlayerPositon().y - actionPosition.y;
									if(tx < 40.0f){
										//プレイヤーが頭上まで来たら大ジャンプ
										forceJump = true;
									}
								}
								break;

							//ジャンプシーケンス
							case 4:
								// After the wind-up, launch at vSpeed 3.4 (gravity is 0.125 from
								// groundInit) in THREWFALL mode. Hard mode flips MoveDirection and
								// moves 2 per frame that way; otherwise the jump is vertical.
								if(mainSS.AnimeEndFlag){
									mainSS.setAnime(jumpId,1,0,Speed);
									legSS.setAnime(jumpId,1,0,Speed);
									vSpeed = 3.4f;
									locMode = MoveCharacterBase.LocationMode.THREWFALL;
									if(jumpParticle != null)jumpParticle.Play();
									playSE(157,1.0f,1.0f);
									playSE(160,1.0f,0.8f);
									if(hardMode){
										switch( MoveDirection ){
											case ObjectDirection.RIGHT:
												MoveDirection = ObjectDirection.LEFT;
												hSpeed = -2.0f;
											break;
											default:
												MoveDirection = ObjectDirection.RIGHT;
												hSpeed = 2.0f;
											break;
										}
									}
									else{
										hSpeed = 0.0f;
									}
								}
								break;

							default:
								break;
						}
						break;
				}
			break;

			//上方落下中
			case MoveCharacterBase.LocationMode.THREWFALL:
				// When the jump animation ends, loop the fall animation in FALL mode. Landing
				// comes back through the GROUND case with a non-GROUND preLocMode.
				if(mainSS.AnimeEndFlag){
					mainSS.setAnime(jumpId+3,0,0,Speed);
					legSS.setAnime(jumpId+3,0,0,Speed);
					locMode = MoveCharacterBase.LocationMode.FALL;
				}
				break;
			default:
			break;
		}

		fixAnimePosition();
		return true;
	}

	/// <summary>
	/// HP is rebuilt every frame from the heads, so damage reaches the body only through them.
	/// </summary>
	public override bool groundBack() {
		nowHp = heads[0].NowHitPoint;
		nowHp += heads[1].NowHitPoint;
		nowHp += heads[2].NowHitPoint;

		return true;
	}

	/// <summary>
	/// Containers are taken by fixed index 0 to 4. setParentObj below uses each head's container,
	/// so every head's groundInit must already have run.
	/// </summary>
	public override void groundInit(){
		width = 160.0f;
		height = 50.0f;
		gravity = 0.125f;
		mainSS = SSContainers[0];
		legSS = SSContainers[1];
		tailSS = SSContainers[2];
		ringSS = SSContainers[3];
		efxSS = SSContainers[4];
		
		initSS(mainSS);
		initSS(legSS);
		initSS(tailSS);
		initSS(ringSS);
		efxSS.initSSData();
		efxSS.setAnimeActive(false);

		pl = sys.getPlayer();
		deadId = mainSS.getAnimeIndexNo("dead");
		downId = mainSS.getAnimeIndexNo("down");
		jumpId = mainSS.getAnimeIndexNo("jump");
		laserId = mainSS.getAnimeIndexNo("laserEnd");
		ringId = ringSS.getAnimeIndexNo("ring");
		standId = mainSS.getAnimeIndexNo("stand");
		startId = mainSS.getAnimeIndexNo("start");
		waitId = mainSS.getAnimeIndexNo("wait");
		chargeId = efxSS.getAnimeIndexNo("charge");

		m2t = mainSS.getPartsJointObject("joint_tail");
		t2m = tailSS.getPartsJointObject("joint_tail");
		m2l = mainSS.getPartsJointObject("joint_leg");
		l2m = legSS.getPartsJointObject("joint_leg");
		m2r = mainSS.getPartsJointObject("joint_ring");
		r2m = ringSS.getPartsJointObject("joint_ring");
		jointSnake = tailSS.getPartsJointObject("joint_snake");

		mainSS.setTargetRoot(mainSS);
		legSS.setTargetRoot(mainSS);
		tailSS.setTargetRoot(mainSS);
		ringSS.setTargetRoot(mainSS);

		for(int i = 0; i < heads.Length; i++){
			heads[i].setParentObj(this,mainSS,ringSS,i);
		}

		renderCheckSkip = true;
		// Keeps the body alive until the first reset, since resetActionCharacter only proceeds
		// when nowHp > 0.
		nowHp = 1;

	}

	/// <summary>
	/// Heads make stopTask and hideSpriteStudio no-ops, so these forwarding calls are the only way
	/// heads are paused or hidden.
	/// </summary>
	public override void stopTask(bool stop){
		base.stopTask(stop);
		for(int i = 0,loopLen = heads.Length; i < loopLen; i++){
			heads[i].headStopTask(stop);
		}
	}
	public override void hideSpriteStudio(){
		base.hideSpriteStudio();
		for(int i = 0,loopLen = heads.Length; i < loopLen; i++){
			heads[i].headHideSpriteStudio();
		}
	}

	protected override bool resetParameter() {
		// Laser values are recomputed only when the base reset succeeds.
		if(base.resetParameter()) {
			laserPower = getLevelModValue(baseLaserPower,hardestLaserPower);
			laserSpeed = getLevelModValue(baseLaserSpeed,hardestLaserSpeed);
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset){
		// A total reset revives the body. Otherwise a defeated body, or a failed resetParameter,
		// hides the heads and removes the task.
		if(total_reset){
			nowHp = 1;
		}
		if(nowHp > 0) {
			if(resetParameter()) {
				groundReset();
				fz = 0;
				laserSta = 0;
				laserCount = 0;
				hSpeed = 0;
				vSpeed = 0;

				mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				legSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				tailSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
				ringSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);

				mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
				mainSS.setAnimeActive(true);
				legSS.setColor(1.0f,0.0f,0.0f,0.0f);
				legSS.setAnimeActive(true);
				tailSS.setColor(1.0f,0.0f,0.0f,0.0f);
				tailSS.setAnimeActive(true);
				ringSS.setColor(1.0f,0.0f,0.0f,0.0f);
				ringSS.setAnimeActive(true);

				mainSS.setAnime(startId,1,0,Speed);
				legSS.setAnime(startId,1,0,Speed);
				tailSS.setAnime(startId,1,0,Speed);
				ringSS.setAnime(startId,1,0,Speed);
				// Hard mode starts at hardModeLevel; for example, level 3 with a threshold of 3
				// turns it on.
				hardMode = (hardModeLevel <= nowGameLevel)?true:false;
				forceJump = false;

				activeHeads = heads.Length;
				int temp1 = getLevelModValue(baseHeadHp,hardestHeadHp);
				int temp2 = 0;

				// Heads 0 and 1 have their own intervals, and every later index uses the head 3
				// values.
				for(int i = 0; i < activeHeads; i++){
					switch(i){
						case 0:
							temp2 = getLevelModValue(baseHead1Interval,hardestHead1Interval);
							break;
						case 1:
							temp2 = getLevelModValue(baseHead2Interval,hardestHead2Interval);
							break;
						default:
							temp2 = getLevelModValue(baseHead3Interval,hardestHead3Interval);
							break;
					}
					heads[i].startHead(temp1,bodyAttackPower,Speed,temp2);
				}
			}
			else {
				for(int i = 0; i < heads.Length; i++){
					heads[i].hideHead();
				}
				taskOut();
			}
		} else {
			for(int i = 0; i < heads.Length; i++){
				heads[i].hideHead();
			}
			taskOut();
		}

	}


	/// <summary>
	/// Releases the color blends started by initSS on the four tinted containers before dropping
	/// references.
	/// </summary>
	public override void Final() {
		mainSS.destroyColorBlend();
		legSS.destroyColorBlend();
		tailSS.destroyColorBlend();
		ringSS.destroyColorBlend();

		mainSS = null;
		legSS = null;
		tailSS = null;
		ringSS = null;
		efxSS = null;
		jointSnake = null;
		m2t = null;
		t2m = null;
		m2l = null;
		l2m = null;
		m2r = null;
		r2m = null;

		base.Final();
	}
}
