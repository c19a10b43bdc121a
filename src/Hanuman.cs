/*
 * Drives a walking enemy that turns at walls, floor edges and horizontal view limits, and stops to
 * attack when the player is within 60 units of a point just above it. An attack runs through three
 * fz states: a prelude animation; a looping attack that spawns three bullets on its first call and
 * holds for freezCnt calls; and an ending animation. After that, it attacks again if the player is
 * still close, or resumes walking. groundFirst advances fz and reacts to changes between the
 * previous and current location modes, while groundBack only flags death.
 */
using UnityEngine;
using L2MobTask;

public class Hanuman : L2MobTask.GroundCharacter{

	public GameObject BulletPrefab;
	public int BaseThunderPower;
	public float BaseThunderSpeed;
	/// <summary>
	/// Working bullet power and speed, derived in resetParameter from the base and hardest fields.
	/// </summary>
	int ThunderPower;
	float ThunderSpeed;

	[Header("================================")]
	[Tooltip("これにチェックが入ると、回転中心がプレイヤ方向に移動します。")]
	public bool powerUpMode;

	SpriteStudioContainer bodySS;

	float MoveSpeed;
	int actCnt;
	float checkLength;
	/// <summary>
	/// Length of the attack loop in calls, also handed to every bullet; 220 - (int)(Speed*10) gives
	/// 210 at Speed 1 and 205 at Speed 1.5.
	/// </summary>
	int freezCnt;

	int atkRId;
	int atkLId;
	int atkPreId;
	int atkEndId;
	int deadId;
	int turnId;
	int walkId;

	GameObject bulletPos;

//---ユニークパラメータ
	public int HardestThunderPower = -1;
	public float HardestThunderSpeed = -1;

	protected override bool resetParameter(){
		if( base.resetParameter() ){
			ThunderPower = getLevelModValue( BaseThunderPower, HardestThunderPower );
			ThunderSpeed = getLevelModValue( BaseThunderSpeed, HardestThunderSpeed );
			return true;
		}
		return false;
	}

	//毎回の配置前に、必ずこれは呼ばれます
	public override void resetActionCharacter( bool total_reset ){

		if( total_reset ){
			nowHp = 1;
		}

		if( nowHp > 0 ){

			if( !resetParameter() ){
				taskOut();
				return;
			}

			// MoveSpeed must be set before startWalking copies it into hSpeed: 0.48 units at Speed
			// 1.
			MoveSpeed = 0.48f*Speed;
			freezCnt = (220 - (int)(Speed*10f));

			groundReset();
			MoveDirection = InitDirection;
			bodySS.setAnimeActive( true );
			bodySS.setColor( 1.0f, 0f, 0f, 0 );

			// A body placed in the air starts falling, frozen in the walk pose, rather than
			// walking.
			if( locMode == LocationMode.GROUND ){
				startWalking();
			}else{
				startFalling();
			}

			actCnt = 0;
		}else{
			taskOut();
		}
	}

	//資源チェックで、あらかじめコールされます
	public override void groundInit(){
		width = 16;
		height = 20;

		gravity = 0.25f;
		// nowHp 1 here lets a later reset without total_reset pass the hp check.
		nowHp = 1;
		checkLength = 250;		//地形チェックのプレイヤー検出長

		pl = sys.getPlayer();

		bodySS = SSContainers[0];
		bodySS.setAnimeActive( true );
		bodySS.startColorBlend();
		bodySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		bodySS.setColor( 1.0f, 0f, 0f, 0 );

		atkLId = bodySS.getAnimeIndexNo( "attackL" );
		atkRId = bodySS.getAnimeIndexNo( "attackR" );
		atkPreId = bodySS.getAnimeIndexNo( "attackPreL" );
		atkEndId = bodySS.getAnimeIndexNo( "attackEndL" );
		deadId = bodySS.getAnimeIndexNo( "deadL" );
		turnId = bodySS.getAnimeIndexNo( "turnL" );
		walkId = bodySS.getAnimeIndexNo( "walkL" );
		bulletPos = bodySS.getPartsJointObject( "joint" );

	
	}

	void startWalking(){
		int id = walkId;            // 何番のアニメを起動するか
		if( MoveDirection == ObjectDirection.LEFT ){
			hSpeed = -MoveSpeed;     //1f/60秒に何ドット動くか
		}else{
			id++;
			hSpeed = MoveSpeed;
		}
		fz = 0;                 //FirstStatusNumber
		vSpeed = 0f;
		bodySS.setAnime( id, 0, 0, Speed );
	}

	/// <summary>
	/// Animation speed 0 holds the walk pose; both speeds are cleared and locMode is forced to FALL
	/// so groundFirst treats the body as airborne.
	/// </summary>
	void startFalling(){
		int id = walkId;            // 何番のアニメを起動するか
		if( MoveDirection == ObjectDirection.LEFT ){

		}else{
			id++;
		}
		locMode = LocationMode.FALL;
		fz = 0;                 //FirstStatusNumber
		vSpeed = 0f;
		hSpeed = 0f;
		bodySS.setAnime( id, 0, 0, 0f );
	}

	void startTurn(){
		int id = turnId;            // 何番のアニメを起動するか
		if( MoveDirection == ObjectDirection.LEFT ){

		}else{
			id++;
		}
		fz = 1;                 //FirstStatusNumber
		hSpeed = 0f;
		bodySS.setAnime( id, 1, 0, Speed );		// アニメが終わって、最終フレームまで行ったら次の処理へ移行する（戻らない）
	}

	void startAtack(){
		int id = atkPreId;            // 何番のアニメを起動するか
		if( MoveDirection == ObjectDirection.LEFT ){

		}else{
			id++;
		}
		fz = 2;                 //FirstStatusNumber
		hSpeed = 0f;
		bodySS.setAnime( id, 1, 0, Speed );		// アニメが終わって、最終フレームまで行ったら次の処理へ移行する（戻らない）
	}

	/// <summary>
	/// Squared-distance test from a point 12 units above actionPosition to the player, compared
	/// with 3600 so no square root is needed. A player at dx 36, dy 48 is exactly 60 away and
	/// counts as in range.
	/// </summary>
	bool checkPlayerInRange(){
		Vector3 pos = actionPosition;
		pos.y += 12;
		float dy, dx;

		Vector3 plpos = pl.getPlayerPositon();
		dy = plpos.y - pos.y;
		dx = plpos.x - pos.x;
		if( (dy*dy+dx*dx) <= 3600f ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Turning takes priority over attacking: a blocked side or a floor edge ahead starts the turn
	/// even with the player in range. A true result means a new state was entered.
	/// </summary>
	bool attackCheck(){
		float distance;
		//攻撃の判定 -->アタック準備
		if( MoveDirection == ObjectDirection.LEFT ){
			if( (collHitFlag & COL_LEFT_EDGE )!=0 || checkLeftFloorEdge( ref actionPosition, out distance ) ){
				startTurn();
				return true;
			}
			if( checkPlayerInRange() ){
				startAtack();
				return true;
			}
		}else{
			if( (collHitFlag & COL_RIGHT_WALL )!=0 || checkRightFloorEdge( ref actionPosition, out distance ) ){
				startTurn();
				return true;
			}
			if( checkPlayerInRange() ){
				startAtack();
				return true;
			}
		}

		return false;
	}

	public override bool groundFirst(){

		// Removed once it has dropped below the bottom view limit by more than its height.
		if( ( limitFlg & V_LIMIT_DOWN ) == V_LIMIT_DOWN ){
			if( vOver > height ){
				taskOut();
				return true;
			}
		}

		switch( fz ){
		// Death starts once: fz is bumped past DeadSTANo so later calls return early. On the
		// ground, horizontal motion stops; in the air, the body is set to fall.
		case DeadSTANo:
			taskDead();
			fz++;                 //FirstStatusNumber
			changeEnemyDamageColor();
			if( locMode == LocationMode.GROUND ){
				hSpeed = 0f;
			}else{
				locMode = LocationMode.FALL;
			}
			if( MoveDirection == ObjectDirection.LEFT ){
				bodySS.setAnime( deadId, 1, 0, Speed );
			}else{
				bodySS.setAnime( deadId+1, 1, 0, Speed );
			}
			return true;
		default:
			if( fz > DeadSTANo ){
				return true;
			}
			switch( locMode ){
			case LocationMode.GROUND:
				switch( preLocMode ){
				case LocationMode.GROUND:
					switch( fz ){
					case 0:	//歩き --> ターン、歩き ----> アタック準備、
						//壁または床端＞ターン
						if( (limitFlg & (byte)(V_LIMIT_RIGHT|V_LIMIT_LEFT)) != 0 ){
							actionPosition.x = actionPosition.x + hOver;
							startTurn();
						}else{
							if( attackCheck() ){
								actCnt = 0;
							}
						}
						break;
					case 1:
						//ターン終了＞逆方向
						if( bodySS.AnimeEndFlag ){
							if( MoveDirection == ObjectDirection.LEFT ){
								MoveDirection = ObjectDirection.RIGHT;
							}else{
								MoveDirection = ObjectDirection.LEFT;
							}
							startWalking();
						}
						break;
					case 2:	//アタック準備 --> アタック
						if( bodySS.AnimeEndFlag ){
							if( MoveDirection == ObjectDirection.LEFT ){
								bodySS.setAnime( atkLId, 0, 0, Speed );
							}else{
								bodySS.setAnime( atkRId, 0, 0, Speed );
							}
							actCnt = 0;
							fz = 3;
						}
						break;
					case 3:	//アタック --> アタック終了
						// Bullets spawn only on the first call of the loop, since actCnt is zeroed
						// on entering fz 3.
						if( actCnt == 0 ){
							GameObject bullet;
							HanumanBullet list;
							float dr;
							// Three bullets spread 120 degrees apart starting at 30: 30, 150 and
							// 270 degrees, about 0.52, 2.62 and 4.71 radians. Each also receives
							// i*3 and freezCnt, and in powerUpMode, setHyperMode.
							for( int i = 0; i < 3; i++ ){
								bullet = Instantiate( BulletPrefab, bulletPos.transform.position, Quaternion.identity );
								list = bullet.GetComponent<HanumanBullet>();
								list.initTask(list.taskLayerNo);
								dr = (float)(30f + i*120f)/180.0f * Mathf.PI;
								list.setBulletParameter( this, bulletPos.transform.position, ThunderPower, ThunderSpeed, Speed, dr, i*3, freezCnt );
								if( powerUpMode ){
									list.setHyperMode();
								}
							}
						}
						actCnt++;
						if( actCnt >= freezCnt ){
							if( MoveDirection == ObjectDirection.LEFT ){
								bodySS.setAnime( atkEndId, 1, 0, Speed );
							}else{
								bodySS.setAnime( atkEndId+1, 1, 0, Speed );
							}
							fz = 4;
						}
						break;
					case 4:	//アタック終了 --> 歩行開始
						if( bodySS.AnimeEndFlag ){
							//アタック前の判定
							if( attackCheck() ){
								actCnt = 0;
							}else{
								startWalking();
							}
						}
						break;
					}
					break;
				case LocationMode.FALL:
					//着地した
					startWalking();
					break;
				default:
					//ここにはこない
					startWalking();
					break;
				}
				break;
			case LocationMode.FALL:
				//地面から離れた
				switch( preLocMode ){
				case LocationMode.GROUND:
					startFalling();
					break;
				case LocationMode.FALL:
					break;
				}
				break;
			default:
				//ありえない
				locMode = LocationMode.FALL;
				break;
			}
			break;
		}

		return true;
	}

	/// <summary>
	/// Only moves fz to deadSta once hp drops below 1; hits do not otherwise change the walk or the
	/// attack.
	/// </summary>
	public override bool groundBack(){
		if( nowHp < 1 && fz < deadSta ){
			fz = deadSta;
		}

		return true;
	}

	public override void Final(){
		bodySS = null;
		base.Final();
	}
}
