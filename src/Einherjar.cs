//******************************************************
//
//  Einherjar.cs
//  DLL化ファイル
//  北斗に栄えるエインヘリヤル
//
//******************************************************
using UnityEngine;
using L2MobTask;

/// <summary>
/// Flying enemy made of a body sprite and a weapon sprite joined to it. It waits, fades in, then
/// flies toward the player at a limited angle and turns around near the side edges of the view. It
/// can take hits only after the fade-in ends.
/// </summary>
public class Einherjar : L2MobTask.GroundCharacter
{
	public enum EinherjarStartPosition {
		FIX,
		RANDOM
	};
	public enum EinherjarWeapon {
		AXE,SWORD,SPEAR,RANDOM
	};

	// ここから外から設定する変数（雑魚モブにコピペ禁止）
	public int BaseStartWait;	/**< 湧き待ち時間（フレーム数単位） */
	public EinherjarStartPosition PositionType;	/**< 湧く初期位置発生タイプ */
	public EinherjarStartPosition WaitType;	/**< その後移動に入るまでの動き停止時間の湧き方タイプ */
	public EinherjarWeapon WeaponType;
	/// <summary>
	/// A value of -1 means the hardest-mode wait is not overridden.
	/// </summary>
	public int HardestStartWait = -1;
	// ここまで外から設定する変数（雑魚モブにコピペ禁止）

	// ここから内部で使用する変数（雑魚モブにコピペ禁止）
	[Tooltip("チェックが入っていると十字架が効きます")]
	public bool isGhost;

	private int StartWait;

	// ここまで内部で使用する変数（雑魚モブにコピペ禁止）


	// ここから内部で使用する変数（モブ個別で使用可）
	private int waitCount;	/**< 動き停止時間 */
	private SpriteStudioContainer bodySS;

	private SpriteStudioContainer weaponSS;

	private int axeID;
	private int swordID;
	private int spearID;
	private int deadID;
	
	private int flyID;
	private int turn1ID;
	private int turn2ID;
	
	private int wtype;
	
	private float MaxSpeed;
	private float HalfSpeed;
	private float AccellSpeed;
	private float BrakeSpeed;
	
	private float NowSpeed;
	private float NowRad;
	private float nowVSpeed;

	private float nowHSpeed;

	private GameObject W2BJoint;
	private GameObject B2WJoint;
	
	private int spdFlag;

	private bool attackMode;
	private bool ghostCounter;
	private int atkpow;
	

	// ここまで内部で使用する変数（モブ個別で使用可）

	// ここから内部で使用するメソッド（雑魚モブにコピペ禁止）
	protected override bool resetParameter()	// パラメータをリセットする
	{
		if( !base.resetParameter() )
			return false;
		
		
		// StartWait is counted down every frame in phase 0, so it is refilled from BaseStartWait
		// on each reset. atkpow keeps the configured attack power so groundFirst can restore it
		// after a crucifix sets it to zero.
		StartWait = BaseStartWait;
		atkpow = bodyAttackPower;
		
		return true;
	}
	// ここまで内部で使用するメソッド（雑魚モブにコピペ禁止）
	

	// ここから外部から呼ばれるメソッド（雑魚モブにコピペ禁止）
	
	public override void resetActionCharacter(bool total_reset )	// 初期復帰
	{

		attackMode = false;
		spdFlag = 0;
		
		if( total_reset )
		{
			// A total reset revives the enemy. Otherwise an enemy already at zero HP is removed
			// instead of respawned.
			nowHp = 1;	// HP最大
		}
		if( nowHp <= 0 )
		{
			taskOut();
			return;
		}
		
		if( resetParameter()== false)	// 初期化失敗
		{
			taskOut();
			return;
		}

		
		// The color and scale are reset because the fade-in, the damage effect and the death
		// effect all change them.
		bodySS.setColor(1.0f,1.0f,1.0f,1.0f);
		weaponSS.setColor(1.0f,1.0f,1.0f,1.0f);
		
		
		NowSpeed = 0.0f;
		
		// 最高速度
		MaxSpeed = 0.8f*Speed;
		// With Speed 1: MaxSpeed 0.8 and HalfSpeed 0.4. AccellSpeed is about 0.0133, so full speed
		// takes 60 frames. BrakeSpeed is about -0.0167, so stopping from full speed takes 48
		// frames.
		HalfSpeed = MaxSpeed*0.5f;
		// 単位時間１秒（１マス２秒で移動する）
		AccellSpeed = MaxSpeed/60.0f*Speed;
		BrakeSpeed = AccellSpeed*-1.25f;
		
		
		locMode = preLocMode = MoveCharacterBase.LocationMode.BOTH_RESERVED;
		bodySS.setAnimeActive( false );
		weaponSS.setAnimeActive( false );
		
		fz = 0;
		
		
		
		// For a random wait, values 2/5 keep StartWait, 0/4 give ×1.5, 1/9 give ×1.7 and 3/6 give
		// ×2. Anything else, such as 7 or 8, gives ×2.5. For example, a StartWait of 60 gives 60,
		// 90, 102, 120 or 150.
		switch( WaitType ) {
		case EinherjarStartPosition.FIX:
			waitCount = StartWait;
			break;
		default:
			switch( MoveCharacterBase.getRandom(10) )
			{
			case 2:
			case 5:
				waitCount = StartWait;
				break;
			case 0:
			case 4:
				waitCount = (int)(StartWait*1.5f);
				break;
			case 1:
			case 9:
				waitCount = (int)(StartWait*1.7f);
				break;
			case 3:
			case 6:
				waitCount = (int)(StartWait*2f);
				break;
			default:
				waitCount = (int)(StartWait*2.5f);
				break;
			}
			break;
		}

		actionPosition = startPosition;

		MoveDirection = InitDirection;
		
		float xw = myView.LimitRight - myView.LimitLeft;
		float yw = myView.LimitTop - myView.LimitBottom;
		
		// A random position replaces x and y separately with 20%, 40%, 60% or 80% of the view's
		// width or height. Any roll not listed keeps that coordinate from startPosition.
		switch( PositionType ) {
		case EinherjarStartPosition.FIX:
			break;
		default:
			// 画面内の位置にランダムに振る
			switch( MoveCharacterBase.getRandom(10) )
			{
			case 0:
			case 2:
				actionPosition.x = myView.LimitLeft + xw*0.8f;
				break;
			case 1:
			case 3:
				actionPosition.x = myView.LimitLeft + xw*0.6f;
				break;
			case 5:
			case 8:
				actionPosition.x = myView.LimitLeft + xw*0.4f;
				break;
			case 4:
			case 7:
				actionPosition.x = myView.LimitLeft + xw*0.2f;
				break;
			default:
				break;
			}
			switch( MoveCharacterBase.getRandom(10) )
			{
			case 4:
			case 6:
				actionPosition.y = myView.LimitBottom + yw*0.8f;
				break;
			case 1:
			case 8:
				actionPosition.y = myView.LimitBottom + yw*0.6f;
				break;
			case 0:
			case 3:
				actionPosition.y = myView.LimitBottom + yw*0.4f;
				break;
			case 2:
			case 9:
				actionPosition.y = myView.LimitBottom + yw*0.2f;
				break;
			default:
				break;
			}
			break;
		}
		// The first heading toward the player decides the facing. ri selects the left animation
		// (offset 0) or the right one (offset +1) for both sprites.
		setMoveParameters();
		int ri;
		
		
		if( nowHSpeed < 0.0f )
		{
			MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
			ri = 0;
		}
		else
		{
			MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
			ri = 1;
		}
		
		
		bodySS.setAnime(flyID+ri, 0,0,Speed );
		
		
		
		
		switch( WeaponType ) {
		case EinherjarWeapon.AXE:
			wtype = axeID;
			break;
		case EinherjarWeapon.SWORD:
			wtype = swordID;
			break;
		case EinherjarWeapon.SPEAR:
			wtype = spearID;
			break;
		default:
			// A random weapon is the axe on 1/3/6, the sword on 4/7/8, and the spear on any other
			// value.
			switch( MoveCharacterBase.getRandom(9) ) {
			case 1:
			case 3:
			case 6:
				wtype = axeID;
				break;
			case 4:
			case 7:
			case 8:
				wtype = swordID;
				break;
			default:
				wtype = spearID;
				break;
			}
			break;
		}
		
		Vector3 vec;
		vec.x = 1;
		vec.y = 1;
		vec.z = 1;
		
		// The scale is set back to 1 because enemyDownColorChange enlarges it by 0.04 each frame.
		transform.localScale = vec;
		weaponSS.setAnime(wtype+ri, 0);
	}
	
	
	/// <summary>
	/// Aims the unit direction (nowHSpeed, nowVSpeed) at the player, clamped to within 27° of
	/// horizontal. For example, a player straight above (90°) is clamped to 27°, giving about
	/// (0.891, 0.454). A player above and to the left at 120° becomes 153°, giving about (-0.891,
	/// 0.454).
	/// </summary>
	private void setMoveParameters()
	{
		Vector3 pos = pl.getPlayerPositon();
		NowRad = Mathf.Atan2(pos.y - actionPosition.y, pos.x - actionPosition.x);
		if( pos.x < actionPosition.x )
		{
			if( NowRad > 0.0f ) {
				if( NowRad < 2.670354f)
				{
					// 153°までに制限
					NowRad = 2.670354f;
				}
			}
			else
			{
				if( NowRad > -2.670354f )
				{
					// -153°までに制限
					NowRad = -2.670354f;
				}
			}
		}
		else
		{
			if( NowRad > 0.0f ) {
				if( NowRad > 0.47123894f)			// 27度までに押える
				{
					NowRad = 0.47123894f;
				}
			}
			else
			{
				if( NowRad < -0.47123894f)			// 27度までに押える
				{
					NowRad = -0.47123894f;
				}
			}
		}
		
		nowHSpeed = Mathf.Cos(NowRad);
		nowVSpeed = Mathf.Sin(NowRad);
	}	
	
	
	
	
	
	public override void groundInit()			// 地上敵の初期化
	{
		
		// Container 0 is taken as the body and container 1 as the weapon. The weapon is attached
		// to the body's root, so the two move together.
		bodySS = SSContainers[0];
		weaponSS = SSContainers[1];
		
		weaponSS.setTargetRoot(bodySS);
		bodySS.startColorBlend();
		weaponSS.startColorBlend();
		
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC  );
		weaponSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		
		
		deadID = bodySS.getAnimeIndexNo( "deadL" );
		flyID = bodySS.getAnimeIndexNo( "flyL" );
		turn1ID = bodySS.getAnimeIndexNo( "turn1L" );
		turn2ID = bodySS.getAnimeIndexNo( "turn2L" );
		
		axeID = weaponSS.getAnimeIndexNo( "axeL" );
		swordID = weaponSS.getAnimeIndexNo( "swordL" );
		spearID = weaponSS.getAnimeIndexNo( "yariL" );

		B2WJoint = bodySS.getPartsJointObject( "joint" );
		W2BJoint = weaponSS.getPartsJointObject( "joitn" );
		
		
		// The draw offset moves the enemy to the scroll system's front z, whatever z it was placed
		// at.
		zDrawOffset = getL2Core().ScrollSystem.FrontZ - startPosition.z;

		pl = sys.getPlayer();
		nowHp = 1;
	}
	
	
	public override bool groundFirst()
	{
		// For a ghost, holding a crucifix zeroes both attack powers and enables the ghost counter
		// in groundBack. Without a crucifix, the powers saved in resetParameter are restored.
		if( isGhost )
		{
			// 幽霊じゃない場合は十字架を持っていても影響なし
			if( sys.getItemNum( "Crucifix" ) > 0 )
			{
				bodyAttackPower = weaponAttackPower = 0;
				ghostCounter = true;
			}
			else
			{
				bodyAttackPower = weaponAttackPower = atkpow;
				ghostCounter = false;
			}
		}
		else
		{
			ghostCounter = false;
		}
		
		// The death setup runs once. fz is moved past deadSta at once, so the next frame skips
		// this block.
		if( fz == deadSta )
		{
			taskDead();
			changeEnemyDamageColor();
			
			switch( MoveDirection )
			{
			case MoveCharacterBase.ObjectDirection.LEFT:
				bodySS.setAnime(deadID, 1,0,Speed );
				break;
			default:
				bodySS.setAnime(deadID+1, 1,0,Speed );
				break;
			}

			
			spdFlag = 0;
			weaponSS.jointToOtherParts(W2BJoint, B2WJoint);
			fz++;
			
		}
		
		// ここから速度処理
		switch( spdFlag )
		{
		case 0:	// 0:速度ゼロ
			NowSpeed = 0.0f;
			break;
		case 1:	// 1：加速中
			NowSpeed += AccellSpeed;
			if( NowSpeed > MaxSpeed )
			{
				NowSpeed = MaxSpeed;
				spdFlag = 3;	// 3:等速移動中
			}
			break;
		case 2:	// 2:減速中
			NowSpeed += BrakeSpeed;
			if( NowSpeed < 0.0f )
			{
				NowSpeed = 0.0f;
				spdFlag = 0;
			}
			break;
		default:
			break;
		}
		hSpeed = nowHSpeed * NowSpeed;
		vSpeed = nowVSpeed * NowSpeed;
		
		// Within 20 units of the top or bottom of the view, the vertical direction is flipped. The
		// speed for this frame was already taken from the old direction, so the bounce shows on
		// the next frame.
		if( nowVSpeed < 0.0f )
		{
			if( actionPosition.y < myView.LimitBottom+20.0f)
			{
				actionPosition.y = myView.LimitBottom+20.0f;
				nowVSpeed *= -1.0f;
			}
		}
		else
		{
			if( actionPosition.y > myView.LimitTop-20.0f)
			{
				actionPosition.y = myView.LimitTop-20.0f;
				nowVSpeed *= -1.0f;
			}
		}
		// ここまで速度処理
		
		
		
		
		actionPosition.x += hOver;
		
		switch( fz )
		{
		case 0:	// ここから出現直後
			// A StartWait of 1 or less starts the enemy on the first frame.
			StartWait--;
			if( StartWait < 1 )
			{
				fz++;	// 1に移行
				spdFlag = 1;
				bodySS.setAnimeActive( true );
				weaponSS.setAnimeActive( true );
				
				if( isGhost )
				{
					// ファントム出現音再生
					getL2Core().seManager.playSE(gameObject,166,0.9f,0.9f);
				}
			}
			break;
		// The fade-in lowers green by 0.01×Speed and blue by 0.02×Speed each frame. Starting from
		// white with Speed 1, blue reaches 0 after 50 frames and green after 100. Green reaching 0
		// turns on attackMode and starts movement.
		case 1:	// ここから色戻し
			float b = bodySS.blue;
			float g = bodySS.green;
			g -= 0.01f*Speed;
			b -= 0.02f*Speed;
			if( b < 0.0f)
			{
				b = 0.0f;
			}
			if( g < 0.0f)
			{
				g = 0.0f;
				attackMode = true;
				fz = 2;
			}
			bodySS.setColor(1f,g,g,b);
			weaponSS.setColor(1f,g,g,b);
			
			break;
		case 2:	// ここから移動
			// Coming within 60 units of the left or right edge in the direction of travel starts
			// braking and the first turn animation.
			if( nowHSpeed < 0.0f)
			{
				if( actionPosition.x < myView.LimitLeft + 60 )
				{
					spdFlag = 2;
					bodySS.setAnime(turn1ID, 0,0,Speed );
					fz = 3;
				}
			}else{
				if( actionPosition.x > myView.LimitRight - 60 )
				{
					spdFlag = 2;
					bodySS.setAnime(turn1ID+1, 0,0,Speed );
					fz = 3;
				}
			}
			break;
		case 3:		// ここから方向転換
			if( NowSpeed < HalfSpeed )
			{
				if( nowHSpeed < 0.0f)
				{
					bodySS.setAnime(turn2ID, 0,0,Speed );
					fz = 4;
				}
				else
				{
					bodySS.setAnime(turn2ID+1, 0,0,Speed );
					fz = 4;
				}
			}
			break;
		case 4:
			// The heading is recomputed only once the enemy has fully stopped. That lets it
			// reverse toward the player, then accelerate with the sprites flipped.
			if( spdFlag == 0)
			{
				setMoveParameters();
				fz = 5;
				
				spdFlag = 1;
				if( nowHSpeed > 0.0f)
				{
					MoveDirection = MoveCharacterBase.ObjectDirection.RIGHT;
					weaponSS.setAnime(wtype+1, 0);
					bodySS.setAnime(turn2ID+1, 0,0,Speed );
				}
				else
				{
					MoveDirection = MoveCharacterBase.ObjectDirection.LEFT;
					weaponSS.setAnime(wtype, 0);
					bodySS.setAnime(turn2ID, 0,0,Speed );
				}
			}
			break;
		case 5:
			if( NowSpeed > HalfSpeed )
			{
				fz = 6;
				switch( MoveDirection )
				{
				case MoveCharacterBase.ObjectDirection.LEFT:
					bodySS.setAnime(turn1ID, 0,0,Speed );
					break;
				default:
					bodySS.setAnime(turn1ID+1, 0,0,Speed );
					break;
				}
				
			}
			break;
		case 6:
			// Reaching cruise speed (spdFlag 3) switches back to the fly animation and returns to
			// phase 2.
			if( spdFlag > 2)
			{
				fz = 2;
				switch( MoveDirection )
				{
				case MoveCharacterBase.ObjectDirection.LEFT:
					bodySS.setAnime(flyID, 0,0,Speed );
					break;
				default:
					bodySS.setAnime(flyID+1, 0,0,Speed );
					break;
				}
			}
			break;
		default:
			break;
		}
		
		// The weapon is rejoined to the body every frame so it follows the body's animation.
		weaponSS.jointToOtherParts( W2BJoint, B2WJoint);
		
		return true;
	}
	
	protected override void enemyDownColorChange()		// 倒されるときの色演出。全色になったら戻る
	{

		// 色を赤から白にし倒されるときの色に
		float prev = bodySS.red;
		float prev_g = bodySS.green;
		Vector3 vec = transform.localScale;
		vec.x += 0.04f;
		vec.y += 0.04f;
		transform.localScale = vec;
		prev += 0.08f;
		
		weaponSS.setColor(1f,prev,prev,prev);
		
		if( prev < prev_g )
		{
			prev_g -=0.06f;
			bodySS.setColor(1f,prev,prev_g,prev_g);
			
		}
		else if( prev < 1.0f )
		{
			bodySS.setColor(1f,prev,prev,prev);
		}
		else
		{
			taskOut();
		}
	}
	
	protected override void changeEnemyDamageColor()		// 敵ダメージ時の色演出開始
	{
		bodySS.setColor(1.0f, 0.0f, 0.9f,0.9f );
	}
	
	protected override void recoverEnemyDamageColor()		// 敵ダメージ時の色をもとに戻す
	{
		// This only has an effect after the fade-in. Blue and green fall together by 0.08 per call
		// while red stays at 0.
		if( attackMode && bodySS.blue > 0.0f)
		{
			float b = bodySS.blue - 0.08f;
			if( b < 0.0f)
			{
				b = 0.0f;
			}
			bodySS.setColor(1.0f, 0.0f, b,b );
		}
	}
	
	public override void Hit()
	{
		// Hits are ignored until the fade-in has finished.
		if( attackMode )
			base.Hit();
	}
	
	public override bool groundBack()
	{
		
		if( fz < deadSta )
		{
			
			if( nowHp < 1 )
			{
				// やられたので停止して
				fz = deadSta;
			}
			else if( ghostCounter )
			{
				Vector3 vec = pl.getPlayerPositon();
				float posxSpan = vec.x - actionPosition.x;
				float posySpan = vec.y - actionPosition.y;
				// 1600 is 40 squared, so the ghost counter fires when the player is within 40
				// units.
				if( posxSpan*posxSpan + posySpan*posySpan < 1600.0f)
				{
					fz = DeadSTANo;
					sys.getPlayer().setGhostCounter();
					hSpeed = 0.0f;
					vSpeed = 0.0f;
				}
			}
		}
		
		return true;
	}
	
	
	
	
	
	public override void Final()			// UnityのDestroyに該当する処理　継承先で実装する
	{
		// メモリリーク発生防止
		bodySS = null;
		// The sprite and joint references are dropped before the base cleanup.
		weaponSS = null;
		B2WJoint = null;
		W2BJoint = null;
		
		base.Final();
	}
	// ここまで外部から呼ばれるメソッド（雑魚モブにコピペ禁止）
	
	
}
