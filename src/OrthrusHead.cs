/*
 * Drives one head of a multi-headed ground boss. The head stays pinned to a joint on the parent
 * body, cycles through wait, rotate and attack animations, and fires a beam, balls or flames
 * depending on headType. The parent Orthrus calls setParent first to cache animation indices and
 * joints, then resetHead to load difficulty-scaled shot values and play the opening animation,
 * then startHeadAttack to enter attack phase 2. Each frame, groundBack tallies damage and may
 * force the head to idle or die. groundFirst then advances three nested states (rotSta for
 * rotation, fz for phase, attackSta for the volley), re-pins the joint and spawns a bullet on
 * frames where an attack animation begins. The parent polls canRotate and calls startHeadRotate to
 * move heads between slots, and its getActiveHeads count decides how soon each head releases its
 * rotation lock.
 */
using UnityEngine;
using L2MobTask;

public class OrthrusHead : GroundCharacter {
	// 0:ビーム 1:弾 2:火炎
	public int headType = 0;
	/// <summary>
	/// For type 0 this is instantiated once in setParent and must carry OrthrusBeam; type 1 spawns
	/// one OrthrusBall per shot, and other types spawn one OrthrusFire per shot.
	/// </summary>
	public	GameObject 	bulletObj;

	// 登録スピード用(表示用
	public int 	baseBulletPower = 4;
	/// <summary>
	/// Each base/hardest pair is blended by getLevelModValue in resetParameter into the private
	/// shot fields; the -1 defaults are passed through unchanged.
	/// </summary>
	public int 	hardestBulletPower = -1;
	public float baseBulletSpeed = 1F;
	public float	hardestBulletSpeed = -1;
	public int 	baseAttackIntervalFrame = 60;
	public int 	hardestAttackIntervalFrame = -1;
	public int 	baseRapidIntervalFrame = 2;
	public int 	hardestRapidIntervalFrame = -1;
	public int 	baseMaxShots = 5;
	public int 	hardestMaxShots = -1;

	/// <summary>
	/// The head's first SpriteStudio container. Every animation index and joint below is resolved
	/// against it, so setParent must run before anything else touches it.
	/// </summary>
	private SpriteStudioContainer mainSS;

	// ジョイント・・・リンクしているGameObject。これのpositionにくっついて移動する
	private GameObject myJoint;
	/// <summary>
	/// Body-side joint supplied by the parent; every active frame myJoint is snapped onto it.
	/// </summary>
	private GameObject targetJoint;

	// 弾発射ジョイント
	private GameObject fireJoint;

	private Orthrus parent;

	// １：シールドの上下開き
	// ２：開いてから攻撃開始するまで
	// ３：攻撃
	// 50：ビーム予兆開始
	// 51：ビーム予兆待ち→ビームへうつる
	// 0：攻撃開始するまでの待ち（fz==1で、playerが後ろに回ると表示優先度の変更などに対応するための状態）
	// 1024:イベント時

    // 各ショットのアニメーション番号
    private		int	atk1_shieldId;
    /// <summary>
    /// The suffixes 1, 2 and 3 correspond to nowRot 0, 1 and any other value.
    /// </summary>
    private		int	atk1_Id;
    private		int	atk2_shieldId;
    private		int	atk2_Id;
    private		int	atk3_shieldId;
    private		int	atk3_Id;

	// ビーム予兆のアニメーション
	private		int homing1_shieldId;
	/// <summary>
	/// Only type 0 looks these up; the other types store -1.
	/// </summary>
	private		int homing1_Id;
	private		int homing2_shieldId;
	private		int homing2_Id;
	private		int homing3_shieldId;
	private		int homing3_Id;


	private		int startId;	// 開いて最初の回転するまでの攻撃アニメション
	private		int wait1Id;
	private		int wait2Id;
	private		int wait3Id;
	private		int wait1ShieldId;
	private		int wait2ShieldId;
	private		int wait3ShieldId;
	/// <summary>
	/// The D variants are chosen whenever fz has reached DeadSTANo.
	/// </summary>
	private		int wait1DId;
	private		int wait2DId;
	private		int wait3DId;
	private		int move1Id;
	private		int move1DId;
	private		int move2Id;
	private		int move2DId;
	private		int move3Id;
	private		int move3DId;

	// ショットパラメーターを直接ほじれるようにprivateに変更いたしました。
	private		int bltPow 					= 0;		// リンク先から取得
    private		float bltSpd 				= 0;
    private		int intervalFrm				= 0;
    private		int rapidWait				= 0;
    private		int maxShots				= 0;
    private bool activeFlg			= false;		// オンの場合はアクティブ
    private int nowHeadPos 			= 0;			// 今のアニメーションパターン
    private int nowRot				= 0;			// 何を中央に向いてるか
    private int count				= 0;			// 内部カウンタ
    private int shotCount			= 0;			// 弾数を数えるカウンタ
    /// <summary>
    /// Value 2 means the rotation animation has ended; only startHeadAttack and resetHead bring it
    /// back to 0.
    /// </summary>
    private int rotSta				= 0;			// 0で回転中でない。1で回転中
    private bool shieldMode			= false;		// シールドモード
    private int attackSta			= 0;			// 攻撃中なら0以外
    private bool rotLock			= false;		// 攻撃後にTrueになり回さなくなる
    private int waveCount 			= 0;			// main側が呼ぶドドドドが何回目か
    /// <summary>
    /// Damage accumulated across frames by groundBack; once it exceeds 6, it resets and the head's
    /// rotation is unlocked.
    /// </summary>
    private int addDmg				= 0;
	private bool hardmode			= false;		// ハードモード
    private bool rollingOrder		= false;		// 回転系

	/// <summary>
	/// Persistent beam object that exists only for type 0; it is null for the other types.
	/// </summary>
	private OrthrusBeam beam		= null;


	// 初期設定。mainを読む前に呼ばれる。
	public void setParent(Orthrus pa,SpriteStudioContainer targetRoot,GameObject jo){
		targetJoint = jo;
		parent = pa;
		// mainSS must be assigned before the lookups below and before resetHead.
		mainSS = SSContainers[0];
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		switch(headType){
		case 0:
			atk1_shieldId	= mainSS.getAnimeIndexNo("attackF1_1s");
			atk1_Id	= mainSS.getAnimeIndexNo("attackF1_1");
			atk2_shieldId	= mainSS.getAnimeIndexNo("attackF1_2s");
			atk2_Id	= mainSS.getAnimeIndexNo("attackF1_2");
			atk3_shieldId	= mainSS.getAnimeIndexNo("attackF1_3s");
			atk3_Id	= mainSS.getAnimeIndexNo("attackF1_3");
			homing1_shieldId	= mainSS.getAnimeIndexNo("attackF1pre1s");
			homing1_Id	= mainSS.getAnimeIndexNo("attackF1pre1");
			homing2_shieldId	= mainSS.getAnimeIndexNo("attackF1pre2s");
			homing2_Id	= mainSS.getAnimeIndexNo("attackF1pre2");
			homing3_shieldId	= mainSS.getAnimeIndexNo("attackF1pre3s");
			homing3_Id	= mainSS.getAnimeIndexNo("attackF1pre3");
			myJoint 	= mainSS.getPartsJointObject("joint_face1");
			fireJoint 	= mainSS.getPartsJointObject("jointM1"); // 焦点座標設定用のジョイント
			// The beam is spawned at the head's action position and initialised once here, then
			// reused for every volley.
			beam = (Instantiate(bulletObj,actionPosition,Quaternion.identity) as GameObject).GetComponent<OrthrusBeam>();
			beam.initTask();
			break;
		case 1:
			atk1_shieldId	= mainSS.getAnimeIndexNo("attackF2_1s");
			atk1_Id	= mainSS.getAnimeIndexNo("attackF2_1");
			atk2_shieldId	= mainSS.getAnimeIndexNo("attackF2_2s");
			atk2_Id	= mainSS.getAnimeIndexNo("attackF2_2");
			atk3_shieldId	= mainSS.getAnimeIndexNo("attackF2_3s");
			atk3_Id	= mainSS.getAnimeIndexNo("attackF2_3");
			homing1_shieldId	= -1;
			homing1_Id	= -1;
			homing2_shieldId	= -1;
			homing2_Id	= -1;
			homing3_shieldId	= -1;
			homing3_Id	= -1;
			myJoint 	= mainSS.getPartsJointObject("joint_face2");
			fireJoint	= mainSS.getPartsJointObject("jointM2");
			beam = null;
			break;
		default:
			atk1_shieldId	= mainSS.getAnimeIndexNo("attackF3_1s");
			atk1_Id	= mainSS.getAnimeIndexNo("attackF3_1");
			atk2_shieldId	= mainSS.getAnimeIndexNo("attackF3_2s");
			atk2_Id	= mainSS.getAnimeIndexNo("attackF3_2");
			atk3_shieldId	= mainSS.getAnimeIndexNo("attackF3_3s");
			atk3_Id	= mainSS.getAnimeIndexNo("attackF3_3");
			homing1_shieldId	= -1;
			homing1_Id	= -1;
			homing2_shieldId	= -1;
			homing2_Id	= -1;
			homing3_shieldId	= -1;
			homing3_Id	= -1;
			myJoint 	= mainSS.getPartsJointObject("joint_face3");
			fireJoint 	= mainSS.getPartsJointObject("jointM3");
			beam = null;
			break;
		}
		startId	= mainSS.getAnimeIndexNo("start");
		move1Id	= mainSS.getAnimeIndexNo("move1-2");
		move2Id	= mainSS.getAnimeIndexNo("move2-3");
		move3Id	= mainSS.getAnimeIndexNo("move3-1");
		move1DId	= mainSS.getAnimeIndexNo("move1-2dead");
		move2DId	= mainSS.getAnimeIndexNo("move2-3dead");
		move3DId	= mainSS.getAnimeIndexNo("move3-1dead");
		wait1Id		= mainSS.getAnimeIndexNo("wait1");
		wait2Id		= mainSS.getAnimeIndexNo("wait2");
		wait3Id		= mainSS.getAnimeIndexNo("wait3");
		wait1DId	= mainSS.getAnimeIndexNo("wait1dead");
		wait2DId	= mainSS.getAnimeIndexNo("wait2dead");
		wait3DId	= mainSS.getAnimeIndexNo("wait3dead");
		wait1ShieldId	= mainSS.getAnimeIndexNo("wait1s");
		wait2ShieldId	= mainSS.getAnimeIndexNo("wait2s");
		wait3ShieldId	= mainSS.getAnimeIndexNo("wait3s");
		mainSS.setTargetRoot( targetRoot );	// 終了後Rootについていくのを解除
	}

	// ハードとノーマル２つのレベルでパラメーター調整可能にした汎用処理
	protected override bool resetParameter() {
		// The shot fields are recomputed only when the base reset succeeds.
		if( base.resetParameter() ) {
			bltPow			= getLevelModValue( baseBulletPower, hardestBulletPower );
			bltSpd			= getLevelModValue( baseBulletSpeed, hardestBulletSpeed );
			intervalFrm		= getLevelModValue( baseAttackIntervalFrame, hardestAttackIntervalFrame );
			rapidWait		= getLevelModValue( baseRapidIntervalFrame, hardestRapidIntervalFrame );
			maxShots		= getLevelModValue( baseMaxShots, hardestMaxShots );
			return true;
		}
		return false;
	}

	// 確認用。requestFirst前に呼ばれる。
	public override bool groundBack() {
		// Once fz reaches DeadSTANo nothing here runs, so a dead head neither dies again nor
		// accumulates damage.
		if( fz < DeadSTANo) {
			if( nowHp < 1 ) {
				fz = DeadSTANo;
			}else{
				// Example: hits of 3, 2 and 2 on successive frames give 3, 5, then 7; on the third
				// frame 7 > 6, so addDmg returns to 0 and the unlock below runs.
				addDmg += totalDmg;
				if(addDmg > 6){
					addDmg = 0;
					if( hardmode ) {
						rotLock = false;				// HARDだけある攻撃をしても回転する。
					}else if( rotSta == 0 ) {
						rotLock = false;				// 強制回転解除
						// In normal mode, and only while not rotating, the head is dropped to idle
						// phase 1 and attacks stop until startHeadAttack sets fz back to 2.
						fz = 1;
						attackSta = 0;
						setWaitAnimation();
					}
				}
			}
		}
		return true;
	}

	// 矢印の数値が変わるかも的確認用
	public int getSta(){
		return fz;
	}

	// 回転指示
	public void setRollingOrder() {
		rollingOrder = true;
	}

	// パラメータはsettingして、スタートに入る前に呼んで下さいな
	public void startHeadAttack( float spd ) {
		// Speed is stored first because setWaitAnimation plays the idle animation at that speed.
		Speed = spd;
		rotSta = 0;	// 回転してないように
		waveCount = 0;
		if( fz < DeadSTANo ) {
			fz = 2;
			rotLock = true;
			// On hard mode with fewer than three heads active, the head idles in its shielded pose
			// until the first attack animation clears shieldMode.
			if( hardmode && parent.getActiveHeads() < 3) {
				shieldMode = true;
			}
		}else{
			// A dead head stays free to rotate and never shields.
			rotLock = false;
			shieldMode = false;
		}
		setWaitAnimation();
	}

	private void setWaitAnimation(){
		// Clearing addDmg here means a forced idle or the end of a volley restarts the damage
		// tally from zero.
		addDmg = 0;
		int anime;
		// Dead animations take priority over shielded ones, and shielded ones over normal.
		switch( nowRot ) {
		case 0:
			if( fz < DeadSTANo ) {
				if( shieldMode ) {
					anime = wait1ShieldId;
				}else{
					anime = wait1Id;
				}
			}else{
				anime = wait1DId;
			}
			break;
		case 1:
			if( fz < DeadSTANo ) {
				if( shieldMode ) {
					anime = wait2ShieldId;
				}else{
					anime = wait2Id;
				}
			}else{
				anime = wait2DId;
			}
			break;
		default:
			if( fz < DeadSTANo ) {
				if( shieldMode ) {
					anime = wait3ShieldId;
				}else{
					anime = wait3Id;
				}
			}else{
				anime = wait3DId;
			}
			break;
		}
		mainSS.setAnime( anime, 0, 0, Speed );
	}

	// 方向を決めて回転スタート
	public void startHeadRotate( int rotType, float Spd ){
		// nowHeadPos steps 0→1→2→0 regardless of rotType; for example, 2 wraps to 0.
		nowHeadPos++;
		if(nowHeadPos > 2){ nowHeadPos = 0; }
		
		rollingOrder = false;
		int anime;
		// rotType 0 moves the head to nowRot 1, rotType 1 to nowRot 2, and any other value back to
		// 0.
		switch( rotType ){
		case 0:
			if( fz < DeadSTANo ) {
				anime = move1Id;
			}else{
				anime = move1DId;
			}
			nowRot = 1;
			break;
		case 1:
			if( fz < DeadSTANo ) {
				anime = move2Id;
			}else{
				anime = move2DId;
			}
			nowRot = 2;
			break;
		default:
			if( fz < DeadSTANo ) {
				anime = move3Id;
			}else{
				anime = move3DId;
			}
			nowRot = 0;
			break;
		}
		// rotSta 1 makes groundFirst wait for the animation to end and blocks canRotate until
		// startHeadAttack or resetHead clears it.
		rotSta = 1;
		mainSS.setAnime( anime, 1, 0, Spd );
	}

	// 上の左上回転処理。回転無回転含めて、回転が終わらないうちは来ませんよー
	public bool canRotate() {
		// Rotation is allowed only while unlocked, not already rotating, and with no attack in
		// progress.
		if( rotLock || rotSta != 0 || attackSta != 0 ) {
			return false;
		}
		return true;
	}

	// ぶっ壊れ
	public void startOutAnime(){
		// Jumps straight to 1026, which groundFirst leaves untouched, and zeroes both attack
		// powers.
		fz = 1026;
		mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		bodyAttackPower = weaponAttackPower = 0;
		// This puts the head's draw depth on the scroll system's SpriteStudio layer, whatever the
		// head's own z is.
		zDrawOffset = getL2Core().ScrollSystem.SpriteStudioLayerZ - actionPosition.z;	// for spritestudioDraw(
	}

	// 本体から叩かれます。終わったので動きとめます。
	public void setOrthrusOut() {
		taskDead();
		taskOut();
	}

	public void setColor(float a,float r,float g,float b){
		mainSS.setColor(a,r,g,b);
	}

	// メイン処理。TaskCharacterBaseSSから呼ばれます
	public override bool groundFirst() {
		// Inactive heads (before resetHead or after setHeadTaskOut) return true without updating
		// anything, including the joint link.
		if( activeFlg ) {
			bool changeFlg = false;
			// While rotSta is 1 or 2, none of the fz phases advance, so attacks pause until rotSta
			// is reset.
			switch( rotSta ) {
			case 0:
				switch( fz ){
				case 0:
					if( mainSS.AnimeEndFlag ) {
						fz = 1;		// 開き終わり
					}
					break;
				case 1: // もうほんと開き終わって攻撃準備から起きるモーション前くらい。回転ロックが解除されます
					break;
				case 2:
					switch( attackSta){
					// Counts frames until count exceeds intervalFrm; with 60, the volley starts on
					// the 61st frame. While a rotation is ordered it only releases the lock and
					// does not count.
					case 0:	// ドドド終わり発射まで
						if( rollingOrder ) {
							rotLock = false;
						}else{
							count++;
							if( count > intervalFrm ) {
								count = 0;
								shotCount = 0;
								if( headType == 0 ) {
									attackSta = 50;
								}else{
									attackSta = 1;
								}
							}
						}
						break;
					case 50:
						// Starts the attack animation, raises changeFlg, and gives the beam the
						// current slot and rapidWait; state 51 then polls the beam.
						shieldMode = false;
						switch( nowRot ) {
						case 0:
							mainSS.setAnime( atk1_Id, 0, 0, Speed );
							break;
						case 1:
							mainSS.setAnime( atk2_Id, 0, 0, Speed );
							break;
						default:
							mainSS.setAnime( atk3_Id, 0, 0, Speed );
							break;
						}
						changeFlg = true;
						beam.startSearching(nowHeadPos,rapidWait);
						attackSta++;
						break;
					case 51:
						// One shot is counted each time the beam reports it is waiting. With
						// maxShots 5, the beam is told to search again four times before the
						// volley ends.
						if( beam.isBeamWait() ){
							rotLock = false;
							shotCount++;
							if( shotCount < maxShots ) {
								beam.setSearch( rapidWait );
							}else{
								count = 0;
								attackSta = 100;
								setWaitAnimation();
							}
						}
						break;
					// The attack animation is replayed for every shot, so changeFlg spawns one
					// bullet per pass through this state.
					case 1:
						shieldMode = false;
						switch( nowRot ) {
						case 0:
							mainSS.setAnime( atk1_Id, 0, 0, Speed );
							break;
						case 1:
							mainSS.setAnime( atk2_Id, 0, 0, Speed );
							break;
						default:
							mainSS.setAnime( atk3_Id, 0, 0, Speed );
							break;
						}
						changeFlg = true;
						attackSta = 2;
						count = 0;
						break;
					case 2:
						// Example: with rapidWait 2 and maxShots 5, states 1 and 2 alternate with
						// three counting frames between shots, and five bullets are fired.
						count++;
						if( count > rapidWait ) {
							shotCount++;
							if( shotCount < maxShots ) {
								count = 0;
								attackSta = 1;
							}else{
								attackSta = 100;
								setWaitAnimation();
								waveCount++;

								// 作りが悪い（・・・とは作ったの俺じゃねーかー！）けどそういう仕様
								switch( parent.getActiveHeads() ) {
								case 1:
									rotLock = false;
									break;
								case 2:
									if( waveCount > 1 ) {
										rotLock = false;
									}
									break;
								default:
									if( waveCount > 2 ) {
										rotLock = false;
									}
									break;
								}
							}
						}
						break;
					case 100: // 終わり
						// 作りが悪い（・・・とは作ったの俺じゃねーかー！）けどそういう仕様
						switch( parent.getActiveHeads() ) {
						case 2:
							count = (int)(((float)intervalFrm) * 0.5f);
							break;
						case 3:
							count = 0;
							break;
						default:
							count = intervalFrm - 10;
							rotLock = false;
							break;
						}
						// rollingOrder makes state 0 stop counting and only release rotLock until
						// startHeadRotate clears it.
						rollingOrder = true;
						attackSta = 0;
						break;
					}
					break;
				// Runs for a single frame: shows the slot's damaged wait animation, plays a sound,
				// and moves on to 1025.
				case 1024:	// 頭打たれた
					changeEnemyDamageColor();
					switch( nowRot ) {
					case 0:
						mainSS.setAnime( wait1DId, 0, 0, Speed );
						break;
					case 1:
						mainSS.setAnime( wait2DId, 0, 0, Speed );
						break;
					default:
						mainSS.setAnime( wait3DId, 0, 0, Speed );
						break;
					}
					playSE( 138, 1.0f, 0.6F );
					attackSta = 0;
					fz++;
					break;
				case 1025:	// 赤色に変わる
					recoverEnemyDamageColor();
					// Waits frame by frame until the red channel has faded to 0, then frees
					// rotation, reports the head out to the parent, and stops any beam.
					if( mainSS.red == 0.0f ) {
						rotLock = false;			// どんな体勢だろうと回転再開
						parent.setHeadOut();
						if( beam != null ){ beam.beamForceStop(); }
						fz++;
					}
					break;
				case 1026:	// 完全に抜けた
					break;
				}
				break;
			case 1: // 回転終わったか
				if( mainSS.AnimeEndFlag ) {
					rotSta = 2;
				}
				break;
			case 2: // からっぽ
				break;
			}

			// ジョイントを発射地点にリンクさせて終了
			mainSS.forceUpdate();
			mainSS.jointToOtherParts( myJoint, targetJoint );
			if( changeFlg ){
				float rotZ = 0;
				Vector3 pPos = pl.getPlayerPositon();
				Vector3 fPos = fireJoint.transform.position;
				// The aim point is 10 units above the player; Atan2 yields an angle between -180
				// and 180 degrees.
				float angle = Mathf.Atan2(pPos.y + 10.0f - fPos.y, pPos.x - fPos.x );
				float rot = angle*Mathf.Rad2Deg;
				switch( headType ){
				case 0:
					// The beam head spawns nothing here; its shots come from the beam object in
					// states 50 and 51.
					break;
				case 1:
					OrthrusBall ball = (Instantiate(bulletObj, fireJoint.transform.position, Quaternion.identity) as GameObject).GetComponent<OrthrusBall>();
					// The clamps keep each shot inside its slot's arc. Example: in slot 1, a
					// player up and to the right at 40 degrees is flipped to -40, which lies
					// inside -135..-35, so the ball fires at -40.
					switch( nowHeadPos ) {
					case 1:
						if( rot > 0.0f ) {rot *= -1;}
						if( rot < -135) { rot = -135; }
						else if( rot > -35) { rot = -35; }
						break;
					case 2:
						if( rot < 0.0f ) {
							if( rot > -150) { rot = -150; }
						}else{
							if( rot < 175) { rot = 175; }
						}
						break;
					default:
						if( rot > 5) { rot = 5; }
						else if( rot < -30) { rot = -35; }
						break;
					}
					playSE( 51, 1.0f, 0.8F );
					rotZ = rot*Mathf.Deg2Rad;
					ball.initTask();
					// Power and speed come from resetParameter, and the angle is passed in
					// radians.
					ball.setBulletParameter( bltPow, bltSpd, 1.0f, rotZ, "bullet2", false );
					break;
				default:
					switch( nowHeadPos ) {
					case 1:
						if( rot > 0.0f ) {rot *= -1;}
						if( rot < -160) { rot = -160; }
						else if( rot > -20) { rot = -20; }
						break;
					case 2:
						if( rot < 0.0f ) {
							if( rot > -150) { rot = -150; }
						}else{
							if( rot < 175) { rot = 175; }
						}
						break;
					default:
						if( rot > 5) { rot = 5; }
						else if( rot < -35) { rot = -35; }
						break;
					}
					// Adds -25 plus getRandom(51) to the clamped angle, spreading flame shots
					// around the aimed direction.
					rot += -25.0f + MoveCharacterBase.getRandom(51);
					rotZ = rot*Mathf.Deg2Rad;
					playSE( 61, 1.0f, 0.8F );
					OrthrusFire fire = (Instantiate(bulletObj, fireJoint.transform.position, Quaternion.identity) as GameObject).GetComponent<OrthrusFire>();
					fire.initTask();
					fire.setBulletParameter( bltPow, bltSpd, 1.0f, rotZ, "bullet3", false );
					break;
				}
			}
		}
		return true;
	}

	// 地上用初期設定。mainを読む前に呼ばれる。
	public override void groundInit() {
		// The head stays inactive until resetHead sets activeFlg; pl is cached here for aiming in
		// groundFirst.
		locMode = preLocMode = LocationMode.GROUND_HEAD;
		activeFlg = false;
		pl = sys.getPlayer();
	}

	// 記述しないとstopをoverrideしてしまう。エラー表示を出さないようにするだけです。
	public override void stopTask( bool stop ){}
	/// <summary>
	/// The overridden stopTask ignores generic stop requests, so this is the only route to the base
	/// stop.
	/// </summary>
	public void headStopTask( bool stop ) {
		base.stopTask(stop);
	}

	public override void hideSpriteStudio(){}
	/// <summary>
	/// Same pattern as headStopTask: only this call reaches the base hide.
	/// </summary>
	public void headHideSpriteStudio() {
		base.hideSpriteStudio();
	}


	// 煩雑なパラメータ決定処理
	// パラメータはsettingして、スタートに入る前に呼んで下さいな
	public void resetHead( bool hard ) {
		// Needs setParent first, since it uses mainSS, fireJoint and beam.
		hardmode = hard;
		mainSS.setColor(1.0f,0.0f,0.0f,0.0f);
		mainSS.setAnimeActive(true);
		// Must run before the beam receives bltPow and bltSpd below.
		resetParameter();
		activeFlg = true;
		addDmg = 0;
		mainSS.setAnime( startId, 1, 0, Speed );
		switch( headType ) {
		case 0:
			// Starting slots are 1 for the beam head, 2 for the ball head, and 0 for the flame
			// head.
			nowHeadPos = 1;
			beam.setBulletParameter( bltPow, bltSpd, Speed, 0.0f,fireJoint);
			break;
		case 1:
			nowHeadPos = 2;
			break;
		default:
			nowHeadPos = 0;
			break;
		}
		shieldMode = false;
		nowRot = 0;
		attackSta = 0;
		fz = 0;
		rotSta = 0;
		count = 0;
		shotCount = 0;
		zDrawOffset = 0;
		// Registers this head as active with the parent, which affects getActiveHeads.
		parent.setActiveHead();
		locMode = preLocMode = LocationMode.GROUND_HEAD;
		hSpeed = 0;
		vSpeed = 0;
		rollingOrder = false;
		mainSS.forceUpdate();
	}

	// 抜けました
	public void setHeadTaskOut() {
		// groundFirst does nothing from here on.
		activeFlg = false;
		taskOut();
	}

	// 全滅後、ボス本体から呼ばれました
	public override void resetActionCharacter( bool total_reset ) {}

	// 終了処理
	public override void Final() {
		// The null check means a repeated call skips destroyColorBlend; references are dropped
		// before the base cleanup.
		if( mainSS != null ) {
			mainSS.destroyColorBlend();
			mainSS = null;
		}
		parent		= null;
		myJoint 	= null;
		targetJoint 	= null;
		fireJoint 	= null;
		base.Final();
	}
}
