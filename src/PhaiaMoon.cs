/*
 * Drives a projectile tied to a Phaia owner. It ramps its color channels from 1 down to 0 while
 * following the owner and spinning. After moonShot it flies toward a point just above the player
 * with rising speed, then ramps its color back up and removes itself. Control runs through the fz
 * phase value: setMoonParameter starts phase 0, groundFirst advances it each frame, moonShot jumps
 * it to 2, and groundBack or checkPhaia push it to the dead range. The sprite container mainSS is
 * set in groundInit and released in Final, and the other methods use it in between.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.XPath;
using L2MobTask;
using static L2SoundManager.DEFINE;

public class PhaiaMoon : GroundCharacter {
    private Phaia parent;
    private SpriteStudioContainer mainSS;
    /// <summary>
    /// Sprite rotation angle in degrees, kept within -180..180 by moonRotate and reset to 0 by
    /// setMoonParameter.
    /// </summary>
    private float deg;
    /// <summary>
    /// Launch heading in radians fixed by moonShot, and the current launch speed, which groundFirst
    /// ramps up to Speed.
    /// </summary>
    private float shotRad, shotSpd;

    /// <summary>
    /// Set by resetActionCharacter; once true, groundFirst returns false at once.
    /// </summary>
    private bool deleteFlag;

    //--色変更-------------------------------------------------
    protected override void recoverEnemyDamageColor () {
        float a, r, g, b;
        bool bln = false;

        if ( fz < DeadSTANo ) {
            a = mainSS.alpha;
            r = mainSS.red;
            if ( r > 0 ) {
                bln = true;
                r -= 0.08f;
                if (r < 0) {
                    r = 0;
                }
            } else {
                r = 0;
            }
            g = mainSS.green;
            if ( g > 0 ) {
                bln = true;
                g -= 0.08f;
                if ( g < 0 ) {
                    g = 0;
                }
            } else {
                g = 0;
            }
            b = mainSS.blue;
            if ( b > 0 ) {
                bln = true;
                b -= 0.08f;
                if ( b < 0 ) {
                    b = 0;
                }
            } else {
                b = 0;
            }

            if ( bln ) {
                mainSS.setColor( a, r, g, b );
            }
        }
    }
    /// <summary>
    /// Enters the attack phase, aimed from the current position at a point 10 units above the
    /// player. Speed restarts at 0 so groundFirst can accelerate it.
    /// </summary>
    public void moonShot () {
        Vector3 targetPosition;
        
        fz = 2;
        targetPosition = pl.gameObject.transform.position;
        targetPosition.y += 10;
        shotSpd = 0;
        // The heading is fixed here, so the moon does not re-aim while flying.
        shotRad = Mathf.Atan2( targetPosition.y - actionPosition.y, targetPosition.x - actionPosition.x );
        playSE( SE_046_SHOTFIREBALL, 1, 1.4f );
        playSE( BossWithin, 0.7f, 0.8f );
    }
    /// <summary>
    /// Sends the moon to DeadSTANo once the owner has fewer than 1 hit point. Otherwise it copies
    /// the owner's position, so the moon rides along in phases 0 and 1.
    /// </summary>
    private void checkPhaia () {
        if (parent.NowHitPoint < 1) {
            fz = DeadSTANo;
        } else {
            actionPosition = parent.getActionPosition();
        }
    }
    /// <summary>
    /// Turns 5 degrees per call. Only RIGHT increases the angle; every other direction decreases
    /// it. Wrapping keeps deg within -180..180, e.g. 178 + 5 = 183 becomes -177.
    /// </summary>
    private void moonRotate () {
        float spd = 5;
        // 回転処理
        switch (MoveDirection) {
        case ObjectDirection.RIGHT:
            deg += spd;
            if (deg > 180.0f) {
                deg -= 360;
            }
            break;
        case ObjectDirection.LEFT:
        default:
            deg -= spd;
            if (deg < -180.0f) {
                deg += 360;
            }
            break;
        }
        mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(deg, Vector3.forward );
    }
    /// <summary>
    /// Returns false after deletion or when the exit ramp finishes, and true otherwise.
    /// </summary>
    public override bool groundFirst() {
        float cr;

        if ( deleteFlag ) {
            return false;
        }

        // Spins only in the live phases below DeadSTANo.
        if ( fz < DeadSTANo ) {
            moonRotate();
        }

        switch (fz) {
            // 登場中
		case 0:
            // Phase 0: red drops 0.016 per frame and is copied to all three channels. Starting
            // from 1, it reaches 0 after about 63 frames and moves on to phase 1.
            cr = mainSS.red;
            cr -= 0.016f;
            if ( cr < 0 ) {
                cr = 0;
                fz++;
            }
            mainSS.setColor( mainSS.alpha, cr, cr, cr );
			checkPhaia ();
			break;

            // 登場おわり
		case 1:
			checkPhaia ();
			break;

            // 攻撃中
		case 2:
			// In phase 2, a non-zero limitFlg jumps straight to the exit ramp at DeadSTANo + 2.
			if ( limitFlg != 0 ) {
				fz = DeadSTANo + 2;
			} else {
                // Speed grows by 2.5% of Speed per frame, so it reaches Speed after 40 frames. The
                // velocity splits that speed along shotRad.
                shotSpd += Speed * 0.025f;
                if (shotSpd > Speed) {
                    shotSpd = Speed;
                }

                hSpeed = shotSpd * Mathf.Cos( shotRad );
                vSpeed = shotSpd * Mathf.Sin( shotRad );

			}
			break;

            // 退場ボス死亡
		case(DeadSTANo + 1):
			// Stops all motion and steps on to the exit ramp.
			fz++;
			hSpeed = 0;
			vSpeed = 0;
			break;
		case(DeadSTANo + 2):
            // Exit ramp: green, copied to all channels, climbs 0.016 per frame. Once it passes 1,
            // the task is marked dead and taken out, and the frame reports false.
            cr = mainSS.green;
            cr += 0.016f;
            if ( cr > 1 ) {
                cr = 1;
                taskDead();
                taskOut();
                return false;
            }
            mainSS.setColor( mainSS.alpha, cr, cr, cr );
            break;
		}

		return true;
	}
	public override bool groundBack() {
        // A live moon goes to deadSta when its own hp is below 1 or totalShield is positive.
        if ( fz < deadSta ) {
            if ( nowHp < 1 || totalShield > 0 ) {
                fz = deadSta;
            }
        }
		return true;
	}
    /// <summary>
    /// Must run before groundFirst reaches checkPhaia, which reads parent. It picks the left
    /// animation only for LEFT and the right one otherwise. It then resets phase and angle and sets
    /// full color, so phase 0 ramps down from 1.
    /// </summary>
    public void setMoonParameter ( Phaia p, int pow, float spd, ObjectDirection dir ) {
        string ssId;

        parent = p;
        weaponAttackPower = bodyAttackPower = pow;
        Speed = spd;
        MoveDirection = dir;
        switch (MoveDirection) {
            case ObjectDirection.LEFT:
            ssId = "moonL";
            break;
            case ObjectDirection.RIGHT:
            ssId = "moonR";
            break;
            default:
            ssId = "moonR";
            break;
        }
        mainSS.setAnime( mainSS.getAnimeIndexNo( ssId ), 0, 0, 1 );
        locMode = preLocMode = MoveCharacterBase.LocationMode.UNIQUE_QUONTOM;
        fz = 0;
        deg = 0;
        mainSS.setAnimeActive( true );
        mainSS.setColor( 1, 1, 1, 1 );
        // Puts the draw depth on the scroll system's front plane, relative to the current z.
        zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
        playSE( ExplosionL, 0.6f, 1.6f );
    }

    //-----------------------------------------------------------------------
    // 初期化用ルーチン
    //-----------------------------------------------------------------------
    public override void groundInit ()
    {
        width = 10;
        height = 10;
        gravity = 0.125f;
        mainSS = SSContainers[0];
        mainSS.initSSData();
        mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
        // The sprite stays inactive until setMoonParameter turns it on.
        mainSS.setColor( 1, 0, 0, 0 );
        mainSS.setAnimeActive( false );

        // Player reference that moonShot uses for aiming.
        pl = sys.getPlayer();
        nowHp = 1;
    }

    public override void resetActionCharacter ( bool total_reset ) {
        // Marks the moon deleted, then stops, clears and deactivates every particle system it
        // holds.
        deleteFlag = true;
        for ( int i = 0; i < ptclCnt; i++ ) {
            mcParticles[i].Stop(true);
            mcParticles[i].Clear(true);
            particlesActiveFlg[i].forceSetActiveFlag(false);
            particlesActiveFlg[i].setActiveFalse();
        }
    }

    public override void Final () {
        // Releases the color blend before dropping mainSS; base.Final runs last.
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
