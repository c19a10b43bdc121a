/*
 * Drives a four-sprite enemy that hops left and right across the screen and fires a bullet at the
 * player when the player is far ahead of it. groundInit caches the sprites and fixes screen bands
 * from the camera, and resetActionCharacter drops the enemy in from above in its falling pose.
 * groundFirst runs each frame as a state machine keyed on locMode, preLocMode and the sub-state
 * fz, and it uses backFlag, headCount and baseY to carry state across frames. Hit registers body
 * and head hit boxes, and ActionCharacterBack applies the damage gathered since then. When HP
 * reaches zero, groundFirst launches the enemy upward and taskDead ends it.
 */
using UnityEngine;
using L2MobTask;

public class Ratatosk2 : GroundCharacter {

	/// <summary>
	/// Bullet prefab instantiated in ground sub-state 4; the instance must carry a RatatoskFire
	/// component, which is used without a null check.
	/// </summary>
	public GameObject FireBulletObject;			// 放電ボール弾

	/// <summary>
	/// Both values are passed to getLevelModValue in resetParameter to produce weaponAttackPower,
	/// which is handed to each bullet.
	/// </summary>
	public	int	BaseWeaponAtk = 4;		// ラタトスク２の武器攻撃力
	public	int	HardestWeaponAttack = -1;	// 最強での武器攻撃力
	private float walkSpeed;

	/// <summary>
	/// Filled from SSContainers 0 to 3; head, body and tail are shown together while standing,
	/// while baseSS is shown alone while airborne, and setForceHide switches between the two
	/// groups.
	/// </summary>
	private	SpriteStudioContainer headSS;
	private	SpriteStudioContainer bodySS;
	private	SpriteStudioContainer tailSS;
	private	SpriteStudioContainer baseSS;

	/// <summary>
	/// The neck and tail joints are re-attached to the body's joints at the end of every
	/// groundFirst frame; fireTargetObj is the head part the bullet spawns from.
	/// </summary>
	private GameObject	headJointObj;
	private GameObject	body2HeadObj;
	private	GameObject	body2TailObj;
	private	GameObject	tailJointObj;
	private GameObject	fireTargetObj;

	/// <summary>
	/// Each index is the left-facing clip; every setAnime call uses index + 1 when facing RIGHT, so
	/// the right clip must directly follow the left one in the animation data.
	/// </summary>
	private	int	anm_atk;
	private	int	anm_fJump;
	private	int	anm_bJump;
	private	int	anm_wait;
	private	int	anm_fStart;
	private	int	anm_fEnd;
	private	int	anm_bStart;
	private	int	anm_bEnd;
	private	int	anm_fFall;
	private	int	anm_bFall;

	/// <summary>
	/// Frame counter: in sub-state 0 it must pass 30 before a move is chosen, and in sub-state 4
	/// the bullet fires when it reaches 35.
	/// </summary>
	private int	headCount;
	private int	actionCount;
	private int	jumpWait;
	private int	fallWait;

	/// <summary>
	/// Y at the start of the last jump; in the FLY default branch, dropping 20 below it switches to
	/// EXFALL.
	/// </summary>
	private	float	baseY;
	private	float baseZ;

	/// <summary>
	/// Screen bands set once from the camera in groundInit and not updated if the camera moves
	/// later.
	/// </summary>
	private	float	x_center;
	private	float	y_center;
	private float left_limit;
	private float right_limit;
	private float left_side;
	private float right_side;

	/// <summary>
	/// True after a back jump or a fall; selects the back-end and back-fall clips, and when false,
	/// landing turns the enemy around.
	/// </summary>
	private	bool	backFlag;

	//---------------------------------------
	//	サブルーチン

	override protected	bool resetParameter(){
		// weaponAttackPower is only assigned when the base reset succeeds.
		if( base.resetParameter() ){
			// パラメータの設定
			weaponAttackPower = getLevelModValue( BaseWeaponAtk , HardestWeaponAttack );
			return true;
		}
		return false;
	}

	public override void groundInit(){

		// width sizes the body hit box in Hit, and height is the vOver threshold for taskOut in
		// groundFirst.
		height = 20f;
		width = 40f;

		walkSpeed = 1.0f * Speed;

		// Slower Speed lengthens both waits, e.g. Speed 5 gives 20 and 40, and Speed 3 gives 40
		// and 80.
		jumpWait = (int)( 20f + 10f * ( 5f - Speed ) );
		fallWait = (int)( 40f + 20f * ( 5f - Speed ) );

		// Starting from FLY means the first frame on the ground reaches the default branch of
		// groundFirst and calls startLanding.
		preLocMode = MoveCharacterBase.LocationMode.FLY;
		actionCount = 0;

		gravity = 0.25f;

		baseZ = this.transform.position.z;

		pl = sys.getPlayer();

		headSS = SSContainers[0];
		bodySS = SSContainers[1];
		tailSS = SSContainers[2];
		baseSS = SSContainers[3];

		bodySS.setTargetRoot( headSS );
		tailSS.setTargetRoot( headSS );

		headSS.startColorBlend();
		bodySS.startColorBlend();
		tailSS.startColorBlend();
		baseSS.startColorBlend();

		// Additive blending with the second colour argument at 0 adds no tint; ActionCharacterBack
		// raises it to 1 for a red hit flash.
		headSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		bodySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		tailSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		baseSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );

		headSS.setColor( 1.0f, 0f, 0f, 0f );
		bodySS.setColor( 1.0f, 0f, 0f, 0f );
		tailSS.setColor( 1.0f, 0f, 0f, 0f );
		baseSS.setColor( 1.0f, 0f, 0f, 0f );

		x_center = myView.CameraX;
		y_center = myView.CameraY;
		// Example with ViewLeft 0, CameraX 200, ViewRight 400: left_limit 80, left_side 130,
		// right_side 270, right_limit 320, so the limits are the outer bands and the sides are the
		// inner ones.
		left_limit = myView.ViewLeft + ( x_center - myView.ViewLeft ) * 0.4f;
		right_limit = myView.ViewRight - ( myView.ViewRight - x_center ) * 0.4f;
		left_side = myView.ViewLeft + ( x_center - myView.ViewLeft ) * 0.65f;
		right_side = myView.ViewRight - ( myView.ViewRight - x_center ) * 0.65f;

		// Spawn 40 above ViewTop; y grows upward here, because jumps set vSpeed positive and
		// gravity subtracts from it.
		startPosition.y = myView.ViewTop + ( 40f );

		initMySSStatus();
	}

	public override void resetActionCharacter( bool total_reset ){
		if( total_reset ){
			// A total reset forces nowHp to 1 so the reset branch runs instead of taskOut.
			nowHp = 1;
		}

		if( nowHp > 0 ){

			if( resetParameter() ){

			// 行動の初期化
			headCount = 0;

			// スプライトの設定
			headSS.setAnimeActive( true );
			headSS.setColor( 1.0f, 0f, 0f, 0f );

			bodySS.setAnimeActive( true );
			bodySS.setColor( 1.0f, 0f, 0f, 0f );

			tailSS.setAnimeActive( true );
			tailSS.setColor( 1.0f, 0f, 0f, 0f );

			baseSS.setAnimeActive( true );
			baseSS.setColor( 1.0f, 0f, 0f, 0f );
			//奥手前レイヤー設定
			this.zDrawOffset = this.getFrontZOffset();

			// 移動の初期化
			locMode = MoveCharacterBase.LocationMode.FLY;
			preLocMode = MoveCharacterBase.LocationMode.FLY;
			MoveDirection = InitDirection;
			hSpeed = 0f;
			vSpeed = 0f;
			actionPosition = startPosition;
			baseY = actionPosition.y;
			this.transform.position = startPosition;

			baseSS.setForceHide( false );
			// The enemy enters in the back-fall pose with only baseSS visible; backFlag true makes
			// its first landing use the back-end clip without turning.
			switch( MoveDirection ){
			case ObjectDirection.LEFT:
				baseSS.setAnime( anm_bFall, 1, 0, Speed );
				break;
			case ObjectDirection.RIGHT:
				baseSS.setAnime( anm_bFall + 1, 1, 0, Speed );
				break;
			}
			headSS.setForceHide( true );
			bodySS.setForceHide( true );
			tailSS.setForceHide( true );

			backFlag = true;

			fz = 0;

			}
		} else {
			// A defeated enemy that is not totally reset is removed.
			taskOut();
		}
	}

	/// <summary>
	/// The wait, start, end and attack indices are read from bodySS but are also applied to headSS
	/// and tailSS, so the clips must share indices across those three containers; jump and fall
	/// clips come from baseSS.
	/// </summary>
	private	void initMySSStatus(){
		anm_atk = bodySS.getAnimeIndexNo( "attack1L" );
		anm_wait = bodySS.getAnimeIndexNo( "waitL" );
		anm_fStart = bodySS.getAnimeIndexNo( "turn_front_startL" );
		anm_fJump = baseSS.getAnimeIndexNo( "turn_front_upL" );
		anm_fFall = baseSS.getAnimeIndexNo( "turn_front_downL" );
		anm_fEnd = bodySS.getAnimeIndexNo( "turn_front_endL" );
		anm_bStart = bodySS.getAnimeIndexNo( "turn_back_startL" );
		anm_bJump = baseSS.getAnimeIndexNo( "turn_back_upL" );
		anm_bFall = baseSS.getAnimeIndexNo( "turn_back_downL" );
		anm_bEnd = bodySS.getAnimeIndexNo( "turn_back_endL" );

		headSS.startColorBlend();
		bodySS.startColorBlend();
		tailSS.startColorBlend();
		baseSS.startColorBlend();

		headJointObj = headSS.getPartsJointObject( "joint_neck" );
		tailJointObj = tailSS.getPartsJointObject( "joint_tail" );
		body2HeadObj = bodySS.getPartsJointObject( "joint_neck" );
		body2TailObj = bodySS.getPartsJointObject( "joint_tail" );

		fireTargetObj = headSS.getParts( "effect1" );
	}

	/// <summary>
	/// Reached when the landing clip ends (sub-state 3); fz 0 restarts the decision count, which
	/// startLanding already cleared.
	/// </summary>
	private void startWait(){
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			headSS.setAnime( anm_wait, 0, 0, Speed );
			bodySS.setAnime( anm_wait, 0, 0, Speed );
			tailSS.setAnime( anm_wait, 0, 0, Speed );
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime( anm_wait + 1, 0, 0, Speed );
			bodySS.setAnime( anm_wait + 1, 0, 0, Speed );
			tailSS.setAnime( anm_wait + 1, 0, 0, Speed );
			break;
		}
		hSpeed = 0f;
		vSpeed = 0f;

		fz = 0;

		// Result is not read inside this class.
		actionCount = jumpWait;

	}

	/// <summary>
	/// Plays only the wind-up; the launch happens in ground sub-state 2, 1 or 6 once bodySS reports
	/// its clip has ended, and baseY and baseZ record the take-off point.
	/// </summary>
	private	void startFrontJump(){
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			headSS.setAnime( anm_fStart, 1, 0, Speed );
			bodySS.setAnime( anm_fStart, 1, 0, Speed );
			tailSS.setAnime( anm_fStart, 1, 0, Speed );
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime( anm_fStart+1, 1, 0, Speed );
			bodySS.setAnime( anm_fStart+1, 1, 0, Speed );
			tailSS.setAnime( anm_fStart+1, 1, 0, Speed );
			break;
		}
		hSpeed = 0f;
		vSpeed = 0f;

		backFlag = false;

		baseY = this.transform.position.y;

		baseZ = this.transform.position.z;
	}

	/// <summary>
	/// Same wind-up as startFrontJump, but backFlag true makes the launch move away from the facing
	/// direction and keeps the facing after landing.
	/// </summary>
	private	void startBackJump(){

		baseY = this.transform.position.y;

		baseZ = this.transform.position.z;

		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			headSS.setAnime( anm_bStart, 1, 0, Speed );
			bodySS.setAnime( anm_bStart, 1, 0, Speed );
			tailSS.setAnime( anm_bStart, 1, 0, Speed );
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime( anm_bStart+1, 1, 0, Speed );
			bodySS.setAnime( anm_bStart+1, 1, 0, Speed );
			tailSS.setAnime( anm_bStart+1, 1, 0, Speed );
			break;
		}

		backFlag = true;
	}

	/// <summary>
	/// Used when the enemy leaves the ground without jumping, and switches it to the airborne
	/// sprite set.
	/// </summary>
	private void startFall(){
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			baseSS.setAnime( anm_bFall, 1, 0, Speed );
			break;
		case ObjectDirection.RIGHT:
			baseSS.setAnime( anm_bFall+1, 1, 0, Speed );
			break;
		}
		hSpeed = 0f;
		vSpeed = 0f;

		baseSS.setForceHide( false );

		headSS.setForceHide( true );
		bodySS.setForceHide( true );
		tailSS.setForceHide( true );

		backFlag = true;
	}

	/// <summary>
	/// fz 3 waits for the end clip, then startWait. After a front jump the facing flips, e.g. a
	/// LEFT-facing front jump moves left at -3 and lands facing RIGHT. zDrawOffset is cleared and z
	/// is restored from baseZ, undoing the front offset used while airborne.
	/// </summary>
	private void startLanding(){
		fz = 3;

		int		no = 0;
		if( backFlag ){
			no = anm_bEnd;
		} else {
			no = anm_fEnd;
		}
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			headSS.setAnime( no, 1, 0, Speed );
			bodySS.setAnime( no, 1, 0, Speed );
			tailSS.setAnime( no, 1, 0, Speed );
			if( !backFlag ){
				MoveDirection = ObjectDirection.RIGHT;
			}
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime( no + 1, 1, 0, Speed );
			bodySS.setAnime( no + 1, 1, 0, Speed );
			tailSS.setAnime( no + 1, 1, 0, Speed );
			if( !backFlag ){
				MoveDirection = ObjectDirection.LEFT;
			}
			break;
		}

		baseSS.setForceHide( true );

		headSS.setForceHide( false );
		bodySS.setForceHide( false );
		tailSS.setForceHide( false );

		headCount = 0;

		hSpeed = 0f;
		vSpeed = 0f;
		this.zDrawOffset = 0;
		this.actionPosition.z = baseZ;

		actionCount = getL2Core().seManager.playSE( gameObject, 159 );
		getL2Core().seManager.releaseGameObjectFromPlayer( actionCount );
	}

	/// <summary>
	/// Only the head animates; fz 4 counts frames to fire and returns to the wait state when the
	/// head clip ends.
	/// </summary>
	private	void startAttack(){
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			headSS.setAnime( anm_atk, 1, 0, Speed );
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime( anm_atk + 1, 1, 0, Speed );
			break;
		}
		headCount = 0;
		fz = 4;
	}

	/// <summary>
	/// Picks the fall clip matching backFlag and sets locMode to FALL.
	/// </summary>
	private void startJumpFallMotion(){
		int		no = 0;
		if( backFlag ){
			no = anm_bFall;
		} else {
			no = anm_fFall;
		}
		switch( MoveDirection ){
		case ObjectDirection.LEFT:
			baseSS.setAnime( no, 1, 0, Speed );
			break;
		case ObjectDirection.RIGHT:
			baseSS.setAnime( no + 1, 1, 0, Speed );
			break;
		}
		baseSS.setForceHide( false );

		headSS.setForceHide( true );
		bodySS.setForceHide( true );
		tailSS.setForceHide( true );

		locMode = LocationMode.FALL;
	}

	public override bool groundFirst(){

		// Bit 1 or bit 3 of limitFlg shifts x by hOver; bit 2 with vOver above height removes the
		// enemy; bit 0 shifts y by vOver only while alive.
		if( ( limitFlg & ( (1<<1) | (1<<3) ) ) != 0 ){
			actionPosition.x = actionPosition.x + hOver;
		}

		if( ( limitFlg & (1<<2) ) == (1<<2) ){
			if( vOver > height ){
				taskOut();
				return true;
			}
		}
		if( nowHp > 0 ){
			if( ( limitFlg & (1<<0) ) == (1<<0) ){
				actionPosition.y += vOver;
			}
		}

		switch( locMode ){
		case LocationMode.GROUND:
			float	dis;
			switch( preLocMode ){
			case LocationMode.GROUND:
				// With HP gone, sub-state 5 starts the defeat launch; an attack in progress (fz 4)
				// runs to its end first, and its end resets fz to 0, which then leads to 5.
				if( nowHp < 1 && fz < 4 ){
					fz = 5;
				}

				switch( fz ){
				// fz meaning on the ground: 0 deciding, 1 and 2 waiting to launch, 3 landing, 4
				// attacking, 5 and 6 defeat launch.
				case 0:
					headCount++;
					if( headCount > 30 ){
						Vector3		plpos = pl.getPlayerPositon();
						switch( MoveDirection ){
						// dis is positive when the player is ahead. Example facing LEFT at x 150
						// with the player at 100: dis 50 falls in the 40 to 70 range, x is neither
						// below left_side 130 nor above right_limit 320, so the jump is chosen by
						// comparing y with y_center.
						case ObjectDirection.LEFT:
							dis = actionPosition.x - plpos.x;
							if( dis > 70f ) {
								if( plpos.x < actionPosition.x ){
									startAttack();
								}
							} else {
								if( dis > 40f ){
									if( actionPosition.x < left_side ){
										startBackJump();
										fz = 1;
									} else if( actionPosition.x > right_limit ){
										startFrontJump();
										fz = 2;
									} else {
										if( actionPosition.y < y_center ){
											startFrontJump();
											fz = 2;
										} else {
											startBackJump();
											fz = 1;
										}
									}
								} else if( dis >= -6f ){
									if( actionPosition.x < left_limit ){
										startBackJump();
										fz = 1;
									} else if( actionPosition.x < right_side ){
										startBackJump();
										fz = 1;
									} else {
										startFrontJump();
										if( actionPosition.x > left_side ){
											fz = 1;
										} else {
											fz = 2;
										}
									}
								} else if( dis < -6f ){
									if( actionPosition.x < left_limit ){
										startBackJump();
										fz = 1;
									} else {
										startFrontJump();
										fz = 2;
									}
									// This sets fz to 1 in both branches, so a front start here
									// launches by backFlag at vSpeed 5, a lower forward hop than
									// the vSpeed 7 of sub-state 2.
									fz = 1;
								}
							}
							break;
						case ObjectDirection.RIGHT:
							dis = plpos.x - actionPosition.x;
							if( dis > 70f ) {
								if( plpos.x > actionPosition.x ){
									startAttack();
								}
							} else {
								if( dis > 40f ){
									if( actionPosition.x > right_side ){
										startBackJump();
										fz = 1;
									} else if( actionPosition.x < left_limit ){
										startFrontJump();
										fz = 2;
									} else {
										if( actionPosition.y < y_center ){
											startFrontJump();
											fz = 2;
										} else {
											startBackJump();
											fz = 1;
										}
									}
								} else if( dis >= -6f ){
									if( actionPosition.x > left_side ){
										startBackJump();
										fz = 1;
									} else {
										startFrontJump();
										if( actionPosition.x < right_side ){
											fz = 1;
										} else {
											fz = 2;
										}
									}
								} else if( dis < -6f ){
									if( actionPosition.x > right_limit ){
										startBackJump();
										fz = 1;
									} else {
										startFrontJump();
										fz = 2;
									}
									fz = 1;
								}
							}
							break;
						}
					}
					break;
				case 1:
					// Launch by backFlag: a back jump moves against the facing direction, a front
					// jump moves along it, and both rise at vSpeed 5.
					if( bodySS.AnimeEndFlag ){
						int		no;
						if( backFlag ){
							no = anm_bJump;
							switch( MoveDirection ){
							case ObjectDirection.LEFT:
								hSpeed = 3f;
								baseSS.setAnime( no, 1, 0, Speed );
								break;
							case ObjectDirection.RIGHT:
								hSpeed = -3f;
								baseSS.setAnime( no + 1, 1, 0, Speed );
								break;
							}

						} else {
							no = anm_fJump;
							switch( MoveDirection ){
							case ObjectDirection.LEFT:
								hSpeed = -3f;
								baseSS.setAnime( no, 1, 0, Speed );
								break;
							case ObjectDirection.RIGHT:
								hSpeed = 3f;
								baseSS.setAnime( no + 1, 1, 0, Speed );
								break;
							}
						}
						baseSS.setForceHide( false );

						headSS.setForceHide( true );
						bodySS.setForceHide( true );
						tailSS.setForceHide( true );

						vSpeed = 5.0f;
						fz = 0;
						locMode = MoveCharacterBase.LocationMode.FLY;
						this.zDrawOffset = this.getFrontZOffset();
					}
					break;
				// Always a forward launch at vSpeed 7, higher than sub-state 1.
				case 2:
					if( bodySS.AnimeEndFlag ){
						switch( MoveDirection ){
						case ObjectDirection.LEFT:
							hSpeed = -3f;
							baseSS.setAnime( anm_fJump, 1, 0, Speed );
							break;
						case ObjectDirection.RIGHT:
							hSpeed = 3f;
							baseSS.setAnime( anm_fJump + 1, 1, 0, Speed );
							break;
						}

						baseSS.setForceHide( false );

						headSS.setForceHide( true );
						bodySS.setForceHide( true );
						tailSS.setForceHide( true );

						vSpeed = 7.0f;
						fz = 0;
						locMode = MoveCharacterBase.LocationMode.FLY;
						this.zDrawOffset = this.getFrontZOffset();
					}
					break;
				case 3:
					if( bodySS.AnimeEndFlag ){
						startWait();
					}
					break;
				case 4:
					headCount++;
					if( headCount == 35 ){
						Vector3		plpos = pl.getPlayerPositon();
						Vector3		firepos = fireTargetObj.transform.position;

						// The angle aims 20 above the player's position from the effect part; it
						// is computed before the spawn point is lowered 20, so the bullet starts
						// below the aim origin.
						float	ag = Mathf.Atan2( plpos.y+20 - firepos.y , plpos.x - firepos.x );

						firepos.y -= 20f;

						GameObject	fire = Instantiate( FireBulletObject , firepos , Quaternion.identity ) as GameObject;

						RatatoskFire	ff = fire.GetComponent<RatatoskFire>();

						ff.setBulletParameter( weaponAttackPower , Speed , ag );

						ff.initTask( 5 );

						getL2Core().seManager.releaseGameObjectFromPlayer( getL2Core().seManager.playSE( fire , 9 , 0.7f , 0.8f ) );
					}
					// When the head clip ends, the enemy returns to waiting, and the cleared
					// headCount delays the next decision by more than 30 frames.
					if( headSS.AnimeEndFlag ){
						fz = 0;
						headCount = 0;
						switch( MoveDirection ){
						case ObjectDirection.LEFT:
							headSS.setAnime( anm_wait, 0, 0, Speed );
							break;
						case ObjectDirection.RIGHT:
							headSS.setAnime( anm_wait + 1, 0, 0, Speed );
							break;
						}
					}
					break;
				case 5:
					startFrontJump();
					fz = 6;
					break;
				case 6:
					if( bodySS.AnimeEndFlag ){
						switch( MoveDirection ){
						case ObjectDirection.LEFT:
							baseSS.setAnime( anm_fJump, 1, 0, Speed );
							break;
						case ObjectDirection.RIGHT:
							baseSS.setAnime( anm_fJump + 1, 1, 0, Speed );
							break;
						}

						baseSS.setForceHide( false );

						headSS.setForceHide( true );
						bodySS.setForceHide( true );
						tailSS.setForceHide( true );

						// fz 256 makes the FLY branch skip gravity, so the enemy keeps rising at
						// 10 per frame until it is 40 above ViewTop, then taskDead runs.
						vSpeed = 10.0f;
						fz = 256;

						locMode = MoveCharacterBase.LocationMode.FLY;
						this.zDrawOffset = this.getFrontZOffset();

						if( dropitem != null ){
							dropitem.popDropItem();
						}
					}
					break;
				}
				break;
			default:
				startLanding();
				break;
			}
			break;
		case LocationMode.JUMP:
			break;
		case LocationMode.FLY:
			// Gravity drops vSpeed by 0.25 each frame, clamped at terminalVelocity.
			if( fz != 256 ){
				vSpeed -= gravity;
				if( vSpeed < terminalVelocity ){
					vSpeed = terminalVelocity;
				}
			}

			switch( fz ){
			case 0:
				// At the top of the arc, when vSpeed falls below 1, the body switches to the fall
				// clip.
				if( vSpeed < +1f ){
					fz = 1;
					startJumpFallMotion();
				}
				break;
			case 1:
				if( vSpeed < 0 ){
					locMode = LocationMode.EXFALL;
					fz = 0;
					
				}
				break;
			case 2:
				if( vSpeed < +1f ){
					fz = 3;
					startJumpFallMotion();
				}
				break;
			case 255:
				if( actionPosition.y < myView.ViewTop - ( 40f ) ){
					fz = 1;
				}
				break;
			case 256:
				if( actionPosition.y > myView.ViewTop + (40f) ){
					taskDead();
				}
				break;
			default:
				// For other sub-states, falling 20 below the take-off height switches to EXFALL.
				if( baseY - ( 20f ) > actionPosition.y ){
					locMode = LocationMode.EXFALL;
					fz = 0;
				}
				break;
			}
			break;
		case LocationMode.FALL:
		case LocationMode.EXFALL:
			// Only a change of state directly from the ground calls startFall.
			switch( preLocMode ){
			case LocationMode.GROUND:
				startFall();
				break;
			default:
				break;
			}
			break;
		}

		// Runs after all movement so the head and tail follow the body's joints in the same frame.
		headSS.jointToOtherParts( headJointObj , body2HeadObj );
		tailSS.jointToOtherParts( tailJointObj , body2TailObj );

		return true;
	}

	/// <summary>
	/// Setting bit 8 makes Hit and ActionCharacterBack return early from now on.
	/// </summary>
	public override	void	taskDead(){
		//撃破時
		eventActiveFlg |= ( 8 );

		recoveryObj.startRecovery();

		if( shdowtask != null ){
			getShadowObject().pause( 5 );
		}

	}

	/// <summary>
	/// The body box is width wide, centered on x, and 50 tall from the feet. While standing (baseSS
	/// hidden), a 12 by 12 head box is added 20 toward the facing side, with its own flags.
	/// </summary>
	public override	void	Hit(){

		if( ( eventActiveFlg & ( 2 | 4 | 8 ) ) != 0 ){
			return;
		}

		Rect	r;
		r = new Rect();
		r.xMin = this.transform.position.x - width / 2f;
		r.xMax = this.transform.position.x + width / 2f;
		r.yMin = this.transform.position.y;
		r.yMax = this.transform.position.y + ( 50f );
		setHitContainerToTaskSystem( r , ( 16 ) , null );
		sys.setHitData( ref hitbox );

		// Zeroed each frame here and read in ActionCharacterBack.
		totalDmg = 0;
		hitResCount = 0;

		if( baseSS.getForceHide() ){
			switch( MoveDirection ){
			case ObjectDirection.LEFT:
				r.xMin = headSS.position.x - ( 6 ) - ( 20f );
				r.xMax = headSS.position.x + ( 6 ) - ( 20f );
				break;
			case ObjectDirection.RIGHT:
				r.xMin = headSS.position.x - ( 6 ) + ( 20f );
				r.xMax = headSS.position.x + ( 6 ) + ( 20f );
				break;
			}
			r.yMin = headSS.position.y + ( 10f );
			r.yMax = headSS.position.y + ( 22f );
			setHitContainerToTaskSystem( r , ( 16 | 128 ) , null );
			sys.setHitData( ref hitbox );
		}
	}
	/// <summary>
	/// Subtracts the damage gathered since Hit; at zero HP it spawns the crush effect at the head,
	/// and groundFirst then starts the defeat launch.
	/// </summary>
	public override bool ActionCharacterBack(){

		if( ( eventActiveFlg & ( 2 | 4 | 8 ) ) != 0){
			return true;
		}

		if( nowHp > 0 ){
			if( totalDmg > 0 ){

				nowHp -= totalDmg;

				if( nowHp < 1 ){
					nowHp = 0;

					Vector3	v;
					v = headSS.position;
					v.y += 10f;
					v.z -= 0.1f;

					GameObject	effect;
					effect = Instantiate( CrushEffect );
					effect.transform.position = v;

					AbstractEffectBase	aeb;
					aeb = effect.GetComponent<AbstractEffectBase>();
					if( aeb != null ){
						aeb.setEffectParameter( MoveDirection , unstoppable , 0 , 0f );
					}

				} else {
					// A surviving hit gives hit stop, a red flash, and one hit effect per recorded
					// hitter, placed 20 units toward that hitter's side of the head.
					setHitStop( HitStopFrames );

					headSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
					headSS.setColor( 1f , 1f , 0f , 0f );

					GameObject	eff;
					AbstractEffectBase	aeff;
					Vector3		effpos = headSS.position;
					Vector3		pv;
					effpos.y += 12f;

					for( int i = 0 ; i < hitResCount ; i++ ){

						GameObject	g = hitresList[ i ].go;
						pv = effpos;

						eff = Instantiate( HitEffect );

						aeff = eff.GetComponent<AbstractEffectBase>();

						if( g.transform.position.x > effpos.x ){
							pv.x += 20f;
							eff.transform.position = pv;
							if( aeff != null ){
								aeff.setEffectParameter( ObjectDirection.RIGHT , unstoppable , 0 , 0f );
							}
						} else {
							pv.x -= 20f;
							eff.transform.position = pv;
							if( aeff != null ){
								aeff.setEffectParameter( ObjectDirection.LEFT , unstoppable , 0 , 0f );
							}
						}
					}
				}
			} else {
				// Without new damage the flash fades by 0.1 per frame, so a full flash lasts 10
				// frames.
				if( headSS.red > 0 ){
					float	fl;
					fl = headSS.red - 0.1f;
					if( fl < 0f ){
						fl = 0f;
					}
					headSS.setColor( 1f , fl , 0f , 0f );
				}
			}
		}

		return groundBack();
	}

	public override	bool groundBack(){
		return true;
	}

	/// <summary>
	/// Clears the cached references before base cleanup.
	/// </summary>
	public override	void	Final(){
		FireBulletObject = null;
		headSS = null;
		bodySS = null;
		tailSS = null;
		baseSS = null;
		headJointObj = null;
		body2HeadObj = null;
		body2TailObj = null;
		tailJointObj = null;
		fireTargetObj = null;
		base.Final();
	}
}
