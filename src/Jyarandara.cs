/*
 * Runs a two-part ground boss whose body and leg sprite containers play the same animation index
 * and are rejoined at their joint_body objects every frame. groundFirst advances a state kept in
 * fz; attackBranch chooses a jump, a thunder strike, a rod sweep or a charge from the horizontal
 * distance to the player, avoiding a repeat of the previous attack. A rod weapon object is created
 * once in groundInit and thrown and caught during the sweep, while thunder objects are created for
 * each strike. resetParameter takes attack values for the current difficulty, and
 * resetActionCharacter hands them to the boss and the rod.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

/// <summary>
/// ボスクラス
/// </summary>
public class Jyarandara : GroundCharacter{

	/***************************************************
	* member class / interface
	***************************************************/

	/***************************************************
	* public static / const
	***************************************************/

	/***************************************************
	* public static readonly
	***************************************************/

	/***************************************************
	* public static method
	***************************************************/

	/***************************************************
	* private static
	***************************************************/

	/***************************************************
	* private static method
	***************************************************/

	/***************************************************
	* serialize
	***************************************************/

	public GameObject weaponPrefab;		//武器プレハブ
	public GameObject thunderPrefab;	//雷プレハブ

	//最高難易度判定値
	public int hardModeDifficulty;

	// 基準ロッド攻撃力
	public int baseRodPower = 8;
	// 最高難易度時の初期ロッド攻撃力初期値
	public int hardestRodPower = -1;
	// 基準ロッド速度
	public float baseRodSpeed = 1.0f;
	// 最高難易度時の初期ロッド移動速度
	public float hardestRodSpeed = -1.0f;

	// 基準ブレード攻撃力
	public int baseBladePower = 32;
	// 最高難易度時の初期ブレード攻撃力
	public int hardestBladePower = -1;
	// 基準雷撃攻撃力
	public int baseThunderPower = 16;
	// 最高難易度時の初期雷撃攻撃力
	public int hardestThunderPower = -1;

	/***************************************************
	* public event
	***************************************************/

	/***************************************************
	* public override / new property
	***************************************************/

	/***************************************************
	* public virtual property
	***************************************************/

	/***************************************************
	* public notification method
	***************************************************/

	/***************************************************
	* private member
	***************************************************/

	// パーツ
	SpriteStudioContainer bodySS, legSS;

	// オブジェクト
	GameObject b2l, l2b, jointWeapon, jointThunder;

	// 死亡演出ID
	int deadId;
	// 待機ID
	int waitId;
	// ジャンプモーションID
	int jumpPreId, jumpId, jumpEndId, jumpWaitId;
	// 薙ぎ払いID
	int attack1Id, attack1PreId, attack1EndId;
	// 突進攻撃ID
	int attack2Id, attack2EndId;
	// 雷撃ID
	int attack3WaitId, attack3PreId, attack3EndId;

	// 前回アクション
	int preAction;
	// ジャンプ後アクション
	int jumpAction;

	// 飛行速度
	float moveSpd;

	// ロッド攻撃力
	int rodPow;
	// ロッド速度
	float rodSpd;
	// ブレード攻撃力
	int swordPow;
	// 雷撃攻撃力
	int thunderPow;
	// 難易度
	bool hardmode;
	/// <summary>
	/// In hard mode, this counts attacks chained without a wait. startWait resets it to 0 when it
	/// finally plays the wait animation.
	/// </summary>
	int atkCount;

	// ロッド
	JalandharaWeapon rod;

	/***************************************************
	* private override / new property
	***************************************************/

	/***************************************************
	* private method
	***************************************************/
	/// <summary>
	/// 敵ダメージ色開始処理
	/// </summary>
	protected override void changeEnemyDamageColor(){

		// The current alpha and blue are kept, and red is set to 1 on both parts. The leg copies
		// the body's blue, so the two parts always show the same color.
		float alp = bodySS.alpha;

		bodySS.setColor( alp, 1.0f, 0.0f, bodySS.blue );
		legSS.setColor( alp, 1.0f, 0.0f, bodySS.blue );

	}

	/// <summary>
	/// 敵ダメージ色回復処理
	/// 色を徐々に回復していく。開始時と終了時は必ずリセットを行わないと赤く発光したり元の色に復帰しなかったりする
	/// </summary>
	protected override void recoverEnemyDamageColor(){

		float red, blue, alp;

		bool result = false;

		alp = bodySS.alpha;

		// Each call lowers red and blue by 0.08, stopping at 0. Starting from red 1.0, it takes 13
		// calls to reach 0 (the 12th leaves 0.04).
		if( bodySS.red > 0.0f ){
			result = true;
			red = bodySS.red - 0.08f;
			if( red < 0.0f )red = 0.0f;
		}else{
			red = 0.0f;
		}
		if( bodySS.blue > 0.0f ){
			result = true;
			blue = bodySS.blue - 0.08f;
			if( blue < 0.0f )blue = 0.0f;
		}else{
			blue = 0.0f;
		}

		// Colors are written only while some red or blue remained, so a part that has fully
		// recovered is not touched again.
		if( result ){
			bodySS.setColor( alp, red, 0.0f, blue );
			legSS.setColor( alp, red, 0.0f, blue );
		}
	}

	/// <summary>
	/// ダウン時の色変化
	/// </summary>
	protected override void enemyDownColorChange(){

		float alp = bodySS.alpha;

		if( alp > 0.0f ){
			// Alpha falls by 0.016 per call. Starting from 1.0, the 63rd call would take it below
			// zero, and the task is removed instead.
			alp -= 1.6f/100.0f;
			if( alp > 0.0f ){

				float red = bodySS.red;

				if( red > 0.0f ){
					red -= 0.08f;
					if( red < 0.0f )red = 0.0f;
				}

				bodySS.setColor( alp, red, 0.0f, 0.0f );
				legSS.setColor( alp, red, 0.0f, 0.0f );

				fixAnimePosition();

			}else{
				taskOut();
			}
		}else{
			taskOut();
		}
	}

	/// <summary>
	/// アニメーション位置補正
	/// </summary>
	private void fixAnimePosition(){
		// Both containers are updated and the body is then joined to the legs. This runs at the
		// end of every groundFirst call and during the fade-out, so the two parts never drift
		// apart on screen.
		legSS.forceUpdate();
		bodySS.forceUpdate();
		bodySS.jointToOtherParts( b2l, l2b );
	}

	/// <summary>
	/// アニメーション設置
	/// </summary>
	private void setAnime( 
		int animeId, 
		int loop, 
		int startFrame, 
		float spd
	)
	{
		// Both parts always receive the same index, loop, start frame and speed. This is why all
		// the indexes are looked up on bodySS alone.
		bodySS.setAnime( animeId, loop, startFrame, spd );
		legSS.setAnime( animeId, loop, startFrame, spd );
	}

	/// <summary>
	/// 待機
	/// </summary>
	private void startWait(){
		// In hard mode, up to 5 calls in a row skip waiting and go straight to the next attack.
		// The 6th call, with atkCount at 5, plays the wait animation and resets the count.
		if( hardmode ){
			if( atkCount < 5 ){
				++atkCount;
				attackBranch();
				return;
			}
		}

		// fz 0 waits for this animation to end and then calls attackBranch.
		setAnime( waitId, 1, 0, Speed );
		atkCount=0;

		fz = 0;
	}

	/// <summary>
	/// ロッド投擲
	/// </summary>
	void throwRod(){
		// The rod object handles its own flight. State 6 waits until the rod reports that it can
		// be caught.
		rod.threwRod();
	}

	/// <summary>
	/// 雷撃
	/// </summary>
	void thunderAttack(){

		EnemyThunder thunder;

		//雷撃
		thunder = (Instantiate(thunderPrefab, jointThunder.transform.position, Quaternion.identity)as GameObject).GetComponent<EnemyThunder>();
		// Each thunder object is created at the thunder joint, then initialised and aimed with
		// thunderPow. Only the second argument differs between the three.
		thunder.initTask();
		thunder.setTargetPoint(thunderPow, -3.054326f );

		//雷撃
		thunder = (Instantiate(thunderPrefab, jointThunder.transform.position, Quaternion.identity)as GameObject).GetComponent<EnemyThunder>();
		thunder.initTask();
		thunder.setTargetPoint(thunderPow, -2.5307274f );

		//雷撃
		thunder = (Instantiate(thunderPrefab, jointThunder.transform.position, Quaternion.identity)as GameObject).GetComponent<EnemyThunder>();
		thunder.initTask();
		thunder.setTargetPoint(thunderPow, -2.0071287f );

		playSE(49,1,0.85f);
	}

	/// <summary>
	/// プレイヤーとの距離に応じて行動切り替え
	/// </summary>
	void attackBranch(){

		// The distance is the player's x minus the boss's x, so a positive value means the player
		// is to the right. Examples: 100 gives a jump toward the player, -100 thunder, -75 the rod
		// sweep and 0 the charge.
		float len = pl.getPlayerPositon().x-actionPosition.x;
		if(len>60){ //右にプレイヤーが居る場合
			//プレイヤー方向にジャンプ
			jumpAction = 3;
			setAnime( jumpPreId, 1, 0, Speed);
			fz = 2;
		}else if(len < -90){ //雷撃
			// If the attack chosen for this range is the same as the previous one, a jump is made
			// instead. This breaks up repeats, and the jump clears preAction.
			if(preAction==1){
				//プレイヤー方向にジャンプ
				jumpAction = 3;
				setAnime( jumpPreId, 1, 0, Speed);
				fz = 2;
			}else{
				setAnime( attack3PreId, 1, 0, Speed);
				fz = 3;
			}
		}else if(len < -60){	//横薙ぎ

			if(preAction==2){
				jumpAction = 1;
				setAnime( jumpPreId, 1, 0, Speed);
				fz = 2;
			}else{
				// For a sweep, the rod is thrown at the end of the attack1Pre animation, in state
				// 5, not here.
				fz = 5;
				//ロッド投擲
				setAnime( attack1PreId, 1, 0, Speed);
			}
		}else{
			if(preAction==3){
				jumpAction = 2;
				setAnime( jumpPreId, 1, 0, Speed);
				fz = 2;
			}else{
				//突進攻撃
				fz = 7;
				// The charge animation plays in state 7, and preAction is recorded when it ends.
				setAnime( attack2Id, 1, 0, Speed);
			}
		}
	}

	/***************************************************
	* public method
	***************************************************/

	/**
	 * タスク動作制御
	 * 墜落・落下兼用
	 */
	public override bool groundFirst(){

		switch( fz ){
		// Death staging uses fz 1024 and 1025. The boss flashes red while the death animation is
		// completed, and then taskDeadNoFlag is called.
		case 1024://死亡演出開始
			++fz;

			//変色開始
			changeEnemyDamageColor();

			//ほぼ停止
			bodySS.setCompletionAnime( deadId, 0, 30, Speed );
			legSS.setCompletionAnime( deadId, 0, 30, Speed );
			hSpeed = 0.0f;

			playSE(138,1.0f,0.8f);

			break;
		case 1025://死亡演出
			if( bodySS.AnimeEndFlag ){

				taskDeadNoFlag();

				//アニメ停止
				setAnime( deadId, 1, 0, 1.0f );

				// fz moves past 1025, so none of the states below match and only the joint fix
				// keeps running.
				++fz;

			}else{
				//赤色点滅
				recoverEnemyDamageColor();
			}
			break;
		default:break;
		}

		switch( locMode ){
		case LocationMode.GROUND:
			switch( preLocMode ){
			case LocationMode.GROUND:

				switch( fz ){
				case 0://待機

					//攻撃分岐
					if( bodySS.AnimeEndFlag ) {
						// State 0 also covers landing: it waits for the landing animation to end
						// before choosing the next attack.
						attackBranch();
					}

					break;
				case 5://横薙ぎ攻撃-ロッド投擲
					if( bodySS.AnimeEndFlag ){
						// preAction is recorded when the rod is thrown, before the sweep animation
						// plays.
						preAction = 2;	//前回の行動記録
						//ロッド投擲
						throwRod();

						//横薙ぎ攻撃
						setAnime( attack1Id, 0, 0, Speed);
						++fz;
					}
					break;
				case 6://横薙ぎ攻撃-ロッド受け
					//ロッド受け取り
					if( rod.canCatch() ){
						// The rod is caught only when canCatch holds and it is within 10 units of
						// the weapon joint horizontally. Until both hold, the boss stays in this
						// state every frame.
						float atLen = jointWeapon.transform.position.x-rod.getActionPosition().x;
						if( atLen > -10 && atLen < 10 ){
							rod.catchRod();
							playSE(169,1f,1f);
							setAnime( attack1EndId, 1, 0, Speed);
							fz = 1;
						}
					}
					break;
				case 7://突進攻撃
					// preAction is recorded only after the charge animation ends.
					if( bodySS.AnimeEndFlag ){
						preAction = 3;	//前回の行動記録
						setAnime( attack2EndId, 1, 0, Speed);
						fz = 1;
					}
					break;
				case 3://雷撃-準備
					if( bodySS.AnimeEndFlag ){
						// preAction is recorded and the thunder is launched when the preparation
						// animation ends, and the wait animation follows.
						preAction = 1;	//前回の行動記録
						thunderAttack();
						//雷撃
						setAnime( attack3WaitId, 1, 0, Speed);
						++fz;
					}
					break;
				case 4://雷撃-攻撃
					if( bodySS.AnimeEndFlag ){
						setAnime( attack3EndId, 1, 0, Speed);
						fz = 1;
					}
					break;
				case 1://待機へ
					// State 1 plays the closing animation of an attack and hands over to
					// startWait, which may chain the next attack in hard mode.
					if( bodySS.AnimeEndFlag ){
						startWait();
					}
					break;
				case 2://ジャンプ

					if( bodySS.AnimeEndFlag ){

						//飛行開始
						setAnime( jumpId, 1, 0, Speed);
						// fz is reset to 0 on takeoff. After landing, state 0 therefore waits for
						// the landing animation and then chooses an attack.
						locMode = LocationMode.JUMP;
						fz = 0;
						if( jumpParticle != null ){
							jumpParticle.Play();
						}

						playSE(160,1,0.8f);

						//タスク設定
						preAction = 0;	//前回の行動記録リセット
						// jumpAction 1 and 2 leap at a fixed speed to the left and right. Any
						// other value aims at the player.
						switch( jumpAction ){
						case 0:	//その場ジャンプ
							startWait();
							break;
						case 1:	//左ジャンプ
							vSpeed = 2.0f;
							hSpeed = -moveSpd;
							break;
						case 2:	//右ジャンプ
							vSpeed = 2.0f;
							hSpeed = moveSpd;
							break;
						default:
							float len = pl.getPlayerPositon().x-actionPosition.x;
							// frm is the number of frames needed to cover the distance, taken as
							// positive, with 0 raised to 1. For example, a distance of 40 at
							// moveSpd 2 gives 20 frames and vSpeed 0.25*10 = 2.5, while a distance
							// of 120 gives 60 frames, so vSpeed is capped at 6.
							int frm = Mathf.RoundToInt( len / moveSpd );
							frm = frm < 0? frm * -1 : frm == 0? 1 : frm;
							if( frm > 48 ){
								vSpeed = 6;
							}else{
								// frm / 2 is integer division, so 21 and 20 frames give the same
								// vSpeed.
								vSpeed = 0.25f * ( frm / 2 );
							}
							if( len < 0 ){
								hSpeed = -moveSpd;
							}else{
								hSpeed = moveSpd;
							}
							break;
						}
					}
					break;
				}
				break;
			default:	//着地したフレームは停止

				// On the first grounded frame after a jump, movement stops and the landing
				// animation plays. fz is not changed.
				hSpeed =0;
				vSpeed = 0;
				//着地モーションへ
				if( fz < DeadSTANo ){
					// A boss in its death states keeps its death animation when it lands.
					setAnime( jumpEndId ,1,0,Speed );
				}
				playSE(159,1f,1f);
				break;
			}
			break;
		case LocationMode.JUMP: //飛行
			if( bodySS.AnimeEndFlag ){
				// When the takeoff animation ends, the mode is switched to FALL and the airborne
				// loop animation is shown.
				locMode = LocationMode.FALL;
				if( fz < DeadSTANo ){
					setAnime( jumpWaitId, 1, 0, Speed);
				}
			}
			break;
		case LocationMode.FALL: break; //落下
		default:break;
		}

		fixAnimePosition();

		return true;
	}

	/**
	 * タスク背景コリジョン後処理
	 */
	public override bool groundBack(){
		// Zero HP moves fz to deadSta only while fz is still below it, so the death sequence is
		// not restarted.
		if( fz < deadSta && nowHp < 1 ){
			fz = deadSta;
		}
		return true;
	}

	/**
	 * タスク初期化
	 */
	public override void groundInit(){

		width = 32.0f;
		height = 50.0f;

		gravity = 0.25f;

		bodySS = SSContainers[0];
		bodySS.initSSData();
		// Both containers start with additive blending, full alpha and no added color, and stay
		// inactive until resetActionCharacter turns them on.
		bodySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		bodySS.setColor( 1,0,0,0 );
		bodySS.setAnimeActive( false );

		legSS = SSContainers[1];
		legSS.initSSData();
		legSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		legSS.setColor( 1,0,0,0 );
		legSS.setAnimeActive( false );

		bodySS.setTargetRoot( legSS );

		// The indexes are taken from bodySS and used for legSS as well, so both containers must
		// list their animations in the same order.
		waitId = bodySS.getAnimeIndexNo( "wait" );

		deadId = bodySS.getAnimeIndexNo( "dead" );

		jumpPreId = bodySS.getAnimeIndexNo( "jumpPre" );
		jumpId = bodySS.getAnimeIndexNo( "jump" );
		jumpEndId = bodySS.getAnimeIndexNo( "jumpEnd" );
		jumpWaitId = bodySS.getAnimeIndexNo( "jumpWait" );

		attack1Id = bodySS.getAnimeIndexNo( "attack1" );
		attack1PreId = bodySS.getAnimeIndexNo( "attack1Pre" );
		attack1EndId = bodySS.getAnimeIndexNo( "attack1End" );

		attack2Id = bodySS.getAnimeIndexNo( "attack2" );
		attack2EndId = bodySS.getAnimeIndexNo( "attack2End" );

		attack3PreId = bodySS.getAnimeIndexNo( "attack3Pre" );
		attack3EndId = bodySS.getAnimeIndexNo( "attack3End" );
		attack3WaitId = bodySS.getAnimeIndexNo( "attack3Wait" );

		//武器ジョイント
		jointWeapon = bodySS.getPartsJointObject( "joint_weapon" );
		// The weapon joint gives the rod's attachment and catch point, and the thunder joint gives
		// the spawn point for thunder.
		jointThunder = bodySS.getPartsJointObject( "joint_thunder" );

		//下半身ジョイント
		b2l = bodySS.getPartsJointObject( "joint_body" );
		// The joint_body objects of both containers are the pair that fixAnimePosition joins
		// together.
		l2b = legSS.getPartsJointObject( "joint_body" );

		pl = sys.getPlayer();

		//ロッド実体化
		rod = ( Instantiate( weaponPrefab, jointWeapon.transform.position, Quaternion.identity )as GameObject ).GetComponent<JalandharaWeapon>();
		// The rod is created once per boss at the weapon joint and attached to it.
		// resetActionCharacter only updates its power and speed.
		rod.initTask();
		rod.setParentObject( this, jointWeapon );

		nowHp = 1;
	}

	/**
	 * 追加リセット情報
	 */
	protected override bool resetParameter(){

		if( base.resetParameter() ){

			// Each value is chosen between its base field and its hardest field for the current
			// difficulty.
			rodPow = getLevelModValue( baseRodPower, hardestRodPower );
			rodSpd = getLevelModValue( baseRodSpeed, hardestRodSpeed );
			swordPow = getLevelModValue( baseBladePower, hardestBladePower );
			thunderPow = getLevelModValue( baseThunderPower, hardestThunderPower );

			// Hard mode turns on when the game level reaches hardModeDifficulty or higher. It
			// enables attack chaining in startWait.
			hardmode = sys.getGameLevel()>=hardModeDifficulty;

			return true;
		}

		return false;
	}


	/**
	 * 戦闘用初期化情報
	 */
	public override void resetActionCharacter( bool total_reset ){

		if( total_reset )nowHp = 1;

		if( nowHp > 0 ){

			if( resetParameter() ){

				//リセット
				groundReset();

				//デフォ攻撃力
				weaponAttackPower = swordPow;

				//ロッド
				rod.setRodParameter( rodPow, rodSpd );

				// -1 matches none of the recorded attacks (1, 2 and 3), so the first choice is
				// never replaced by a jump.
				preAction = -1;
				// Starting at fz 0 with the wait animation means the first attack is chosen when
				// that animation ends.
				fz=0;
				atkCount=0;

				bodySS.setColor( 1,0,0,0 );
				legSS.setColor( 1,0,0,0 );

				bodySS.setAnimeActive( true );
				legSS.setAnimeActive( true );

				setAnime( waitId, 1, 0, Speed );

				//移動速度
				moveSpd = Speed*2.0f;

			}else{
				taskOut();
			}
		}else{
			taskOut();
		}
	}

	/**
	 * 終了処理
	 */
	public override void Final(){

		// Each container's color blend is destroyed before its reference is dropped.
		bodySS.destroyColorBlend();
		bodySS = null;

		legSS.destroyColorBlend();
		legSS = null;

		b2l = null;
		l2b = null;
		jointWeapon = null;
		jointThunder = null;

		// Only the reference to the rod is dropped here. The rod's own object is not destroyed by
		// this method.
		rod = null;

		base.Final();
	}
}
