/*
 * Runs a reusable beam emitter on a Ratatosk tail joint. setBeamBaseActive starts it at the joint
 * with a start animation that follows the joint. It then spreads outward along a fixed angle
 * chosen by facing and tail index, slows, and charges. Finally it instantiates a BeamPrefab bullet
 * aimed 10 units above the player and plays an end animation before returning to idle phase 0,
 * where it can start again. setParentObject must be called first, since the joint, owner and
 * speeds it stores are read in every active phase.
 */
using UnityEngine;
using L2MobTask;

public class RatatoskBeamBaseScript : GroundCharacter {

	public GameObject BeamPrefab;	//	溜めが終わった時に生成するビーム

	private Ratatosk ratatosk;
	private GameObject tailJoint;
	private int tail;
	private int startId, baseId, chargeId, endId;
	private int beamPow;
	private float beamSpeed;
	private float maxSpeed;
	private float nowSpd, moveRad, accel;
	/// <summary>
	/// Sub-state of phase 2: 0 accelerates outward, 1 decelerates and 2 waits to charge.
	/// </summary>
	private byte moveMode;
	private SpriteStudioContainer mainSS;

	//================================================
	//	親頭情報を得る
	//================================================
	public void setParentObject ( Ratatosk par, GameObject joint, int tailNo, int beamPower, float beamSpd, float spd ) {
		ratatosk = par;
		Speed = spd;
		tailJoint = joint;
		tail = tailNo;
		beamPow = beamPower;
		beamSpeed = 5 * beamSpd;
		maxSpeed = 3 * spd;
		accel = maxSpeed / 20;
	}

	//	ビームの使い回し待機にする
	public void resetBeamBase() {
		// Phase 0 is idle, and only from idle can setBeamBaseActive begin a new cycle.
		fz = 0;
		mainSS.setAnimeActive ( false );
		resetParameter ();
	}

	//	ビームを始める
	public void setBeamBaseActive () {
		// Ignored unless idle, so a running cycle is never restarted.
		if (fz == 0) {
			fz = 1;
			actionPosition.x = tailJoint.transform.position.x;
			actionPosition.y = tailJoint.transform.position.y;
			actionPosition.z = tailJoint.transform.position.z;
			// Small negative draw offset during the start animation; phase 2 moves it to the front
			// plane.
			zDrawOffset = -0.1f;
			mainSS.setAnime ( startId, 1, 0, Speed );
			mainSS.setColor ( 1, 0, 0, 0 );
			mainSS.setAnimeActive ( true );
			moveRad = 0;
			nowSpd = 0;
		}
	}

	/// <summary>
	/// Goes to deadSta when hit with hp below 1, or, once active, when the owner's hp is below 1.
	/// Idle emitters ignore the owner.
	/// </summary>
	public override bool groundBack() {
		if ( fz < deadSta ) {
			if ( somethingHit && nowHp < 1 ) {
				fz = deadSta;
			}
			switch ( fz ) {
			case 0:			// 待機
				break;
			default:
				if ( ratatosk.NowHitPoint < 1 ) {
					fz = deadSta;
				}
				break;
			}
		}
		return true;
	}

   	/// <summary>
   	/// Phase 1025 plays the end animation with motion stopped; groundFirst returns to idle when it
   	/// finishes.
   	/// </summary>
   	private void startBeamEnd () {
   		fz = 1025;
   		hSpeed = 0;
 		vSpeed = 0;
 		mainSS.setAnime ( endId, 1, 0, Speed );
   	}
	public override bool groundFirst() {
		GameObject obj;
		StraitEnemyBullet enemy;
		Vector3 PlPos;

		// A deadSta set by groundBack becomes the end sequence at the start of the next frame.
		if ( fz == deadSta ) {
			startBeamEnd ();
		}
		switch (fz) {
		case 0:
			break;
		case 1:
			// 当たり判定を出した一瞬だけジョイントの位置でとめる
			if ( ! ratatosk.isWarping ) {
				actionPosition.x = tailJoint.transform.position.x;
				actionPosition.y = tailJoint.transform.position.y;
			}
			if ( mainSS.AnimeEndFlag ) {
				mainSS.setAnime ( baseId, 1, 0, Speed );
				fz = 2;
				zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;
				moveMode = 0;
				// Spread angles are fixed. Facing LEFT gives 120°, 70° and 30° for tail 0, tail 1
				// and any other tail. Every other facing gives 60°, 110° and 150°.
				switch (ratatosk.MoveDirection) {
				case ObjectDirection.LEFT:						// 左右はキメウチ
					switch( tail ) {
					case 0:
						moveRad = Mathf.PI * 2 / 3;
						break;
					case 1:
						moveRad = Mathf.PI * 7 / 18;
						break;
					default:
						moveRad = Mathf.PI * 3 / 18;
						break;
					}
					break;
				default:
					switch( tail ) {
					case 0:
						moveRad = Mathf.PI * 6 / 18;
						break;
					case 1:
						moveRad = Mathf.PI * 11 / 18;
						break;
					default:
						moveRad = Mathf.PI * 15 / 18;
						break;
					}
					break;
				}
			}
			break;
		case 2:		//	拡散中（外部から指定来るまで）
			// A non-zero limitFlg stops spreading and goes to the charge wait, adding any hOver
			// and vOver amounts to the position.
			if ( limitFlg != 0 ) {
				moveMode = 2;
				vSpeed = 0;
				hSpeed = 0;
				if ( hOver != 0 ) {
					actionPosition.x += hOver;
				}
				if ( vOver != 0 ) {
					actionPosition.y += vOver;
				}
			}
			switch (moveMode) {
			case 0:	// 拡散
				// Accelerates by accel up to maxSpeed until the current animation pass ends.
				nowSpd += accel;
				if ( nowSpd > maxSpeed ) {
					nowSpd = maxSpeed;
				}
				vSpeed = nowSpd * Mathf.Sin ( moveRad );
				hSpeed = nowSpd * Mathf.Cos ( moveRad );
				if ( mainSS.AnimeEndFlag ) {
					moveMode = 1 ;
					mainSS.setAnime ( baseId, 1, 0, Speed );
				}
				break;
			case 1:	// 拡散減速
				// Decelerates by accel; at 0 it stops and waits. The base animation restarts at
				// each end.
				nowSpd -= accel;
				if ( nowSpd < 0 ) {
					nowSpd = 0;
					vSpeed = 0;
					hSpeed = 0;
					moveMode = 2;
				} else {
					vSpeed = nowSpd * Mathf.Sin ( moveRad );
					hSpeed = nowSpd * Mathf.Cos ( moveRad );
				}
				if ( mainSS.AnimeEndFlag ) {
					mainSS.setAnime ( baseId, 1, 0, Speed );
				}
				break;
			case 2:
				// 溜め中
				if ( mainSS.AnimeEndFlag ) {
					// When the base animation ends, the charge animation starts and phase 3 waits
					// for it.
					fz = 3;
					mainSS.setAnime ( chargeId, 1, 0, Speed );
					hSpeed = 0;
					vSpeed = 0;
				}
				break;
			}
			break;
		case 3:		// スロー待つ
			if ( mainSS.AnimeEndFlag ) {
				// The end sequence starts first. The bullet spawns here, aimed 10 units above the
				// player, and carries beamPow and beamSpeed.
				startBeamEnd ();
				PlPos = pl.getPlayerPositon();
				float rad = Mathf.Atan2( PlPos.y + 10 - actionPosition.y, PlPos.x - actionPosition.x );
				obj = (GameObject)Instantiate( BeamPrefab, actionPosition, Quaternion.identity );
				enemy = obj.GetComponent<StraitEnemyBullet>();
				playSE( L2SoundManager.DEFINE.Laser, 1.0f, 0.82f );
				enemy.initTask();
				enemy.setBulletParameter( beamPow, beamSpeed, 1, rad, "laser", true );
			}
			break;
		case 1025:
			if ( mainSS.AnimeEndFlag ) {
				hSpeed = 0;
				vSpeed = 0;
				mainSS.setAnimeActive ( false );
				fz = 0;
			} 
			break;
		default:
			break;
		}
		return true;
	}

    //--色変更-------------------------------------------------
    protected override void changeEnemyDamageColor () {
        // Hit flash sets red to 0 and green and blue to 1. Recovery lowers both by 0.08 per call,
        // so 1 reaches 0 in 13 calls.
        mainSS.setColor( 1, 0, 1, 1 );
    }
    protected override void recoverEnemyDamageColor () {
        float cnt;

        if (mainSS.green > 0) {
            cnt = mainSS.green - 0.08f;
            if (cnt < 0) {
                cnt = 0;
            }
            mainSS.setColor( 1, 0, cnt, cnt );
        }
    }
    /// <summary>
    /// Left empty, so a downed emitter gets no color change.
    /// </summary>
    protected override void enemyDownColorChange () {
    }

    //-----------------------------------------------------------------------
    // 初期化用ルーチン
    //-----------------------------------------------------------------------
    public override void groundInit ()
    {
		gravity = 0;
		height = 20;
		width = 20;
		setCenterHeightMode ( 1 );
		mainSS = SSContainers[0];
		startId = mainSS.getAnimeIndexNo ( "laser_start" );
		baseId = mainSS.getAnimeIndexNo ( "laser_base" );
		chargeId = mainSS.getAnimeIndexNo ( "laser_charge" );
		endId = mainSS.getAnimeIndexNo ( "laser_end" );
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mainSS.setAnimeActive ( false );
		pl = sys.getPlayer();
		fz = 0;
		locMode = preLocMode = MoveCharacterBase.LocationMode.UNIQUE_QUONTOM;
	}

	protected override bool resetParameter () {
		if ( base.resetParameter () ) {
			return true;
		}
		return false;
	}

	public override void resetActionCharacter ( bool total_reset ) {
		resetParameter ();
	}
}
