/*
 * Carries a soul between a Phaia and a PhaiaBoa. shotSoulToPhaia or shotSoulToBoa launches it from
 * one toward the other, and it homes in each frame. On arrival the receiver's catchSoul gets the
 * soul, and the soul is hidden and parked in phase 1 until launched again. setParents must run
 * before any launch, since both owners are read directly. Hit points fall through damageCallBack;
 * when they are gone, the death phase calls phaiaOutCallBack on both owners. stopTask and
 * hideSpriteStudio are overridden to do nothing, so their base versions are reachable only through
 * soulStopTask and soulHideSpriteStudio.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.XPath;
using L2MobTask;

public class PhaiaSoul : GroundCharacter {

	private Phaia phaia;
	private PhaiaBoa boa;
	private SpriteStudioContainer mainSS;
	private int bltId;
	/// <summary>
	/// The object being homed on; startPhaia sets it to null and the shot methods fill it.
	/// </summary>
	private GameObject targetObj;
	/// <summary>
	/// Homing speed, capped at 6, and current heading in radians.
	/// </summary>
	private float nowSpd;
	private float nowRad;

    /// <summary>
    /// Reaches the base stopTask, which the override below suppresses.
    /// </summary>
    public void soulStopTask ( bool stop ) {
        base.stopTask( stop );
    }

    public void soulHideSpriteStudio() {
        base.hideSpriteStudio();
    }

    /// <summary>
    /// Left empty, so ordinary stop requests leave the soul running.
    /// </summary>
    public override void stopTask ( bool stop ) {
    }

    public override void hideSpriteStudio() {
    }


    // 敵被弾
    protected override void changeEnemyDamageColor () {
        // Hit flash: green and blue go to 1, while alpha and red are kept.
        mainSS.setColor( mainSS.alpha, mainSS.red, 1, 1 );
    }
    // 敵被弾
    protected override void changeEnemyNoDamageColor() {
        // Red and green go to 1, while alpha and blue are kept.
        mainSS.setColor( mainSS.alpha, 1, 1, mainSS.blue );
    }
    // 分身死亡点滅
    protected override void recoverEnemyDamageColor () {
        float a, r, g, b;
        bool bln = false;

        a = mainSS.alpha;
        r = mainSS.red;
        g = mainSS.green;
        b = mainSS.blue;

        if (r > 0) {
            bln = true;
            r -= 0.08f;
            if (r < 0) {
                r = 0;
            }
        } else {
            r = 0;
        }
        if (b > 0) {
            bln = true;
            b -= 0.08f;
            if (b < 0) {
                b = 0;
            }
        } else {
            b = 0;
        }
        if ( g > 0 ) {
            bln = true;
            g -= 0.08f;
            if ( g < 0 ) {
                g = 0;
            }
        } else {
            g = 0;
        }

        if ( bln ) {
            mainSS.setColor( a, r, g, b );
        }
    }
    // 敵の死亡時の消失
    protected override void enemyDownColorChange () {
        float a = mainSS.alpha;
        if ( a > 0 ) {
            a -= 34/1000.0f;
            if ( a > 0 ) {
                float b, g;
                b = mainSS.green;
                if ( b > 0 ) {
                    b -= 0.08f;
                    if ( b < 0 ) {
                        b = 0;
                    }
                }
                g = mainSS.blue;
                if ( g > 0 ) {
                    g -= 0.08f;
                    if ( g < 0 ) {
                        g = 0;
                    }
                }
                mainSS.setColor( a, mainSS.red, b, g );
            } else {
                taskOut();
            }
        } else {
            taskOut();
        }
    }

    public void setParents ( Phaia p, PhaiaBoa b ) {
        phaia = p;
        boa = b;
    }

    /// <summary>
    /// Returns true when the squared distance is under 650 (about 25.5 units) and also when there
    /// is no target, which callers treat as arrival. Otherwise it speeds up by 0.25 per frame to at
    /// most 6, turns toward the target and sets the velocity.
    /// </summary>
    private bool checkTarget () {
		float dx, dy,f1,rad;
		if (targetObj == null) {
            Debug.LogError ("Phaia:no soul target");
			return true;
		}
		dx = (targetObj.transform.position.x - actionPosition.x);
		dy = targetObj.transform.position.y - actionPosition.y;
		if ((dx * dx) + (dy * dy) < 650) {
			return true;
		}

		nowSpd += 0.25f;
		if (nowSpd > 6) {
			nowSpd = 6;
		}
		rad = Mathf.Atan2( dy, dx );
		// Wraps the angle difference into -π..π so the turn goes the short way. For example, a
		// target at 3.0 rad with heading -3.0 gives 6.0, which wraps to about -0.28.
		f1 = rad - nowRad;
		if ( f1 < -Mathf.PI ) {
			f1 += Mathf.PI * 2;
		} else if ( f1 > Mathf.PI ) {
			f1 -= Mathf.PI * 2;
		}
		// The turn is limited to 2 radians per frame; smaller differences snap straight onto the
		// target angle.
		if ( f1 > 2.0f ) {
			nowRad += 2.0f;
		} else if ( f1 < -2.0f ) {
			nowRad -= 2.0f;
		} else {
			nowRad = rad;
		}
		hSpeed = nowSpd * Mathf.Cos( nowRad );
		vSpeed = nowSpd * Mathf.Sin( nowRad );
		return false;
	}
	/// <summary>
	/// Parks the soul: stops motion, hides the animation and returns to the waiting phase.
	/// </summary>
	private void hideSoul () {
		hSpeed = 0;
		vSpeed = 0;
		mainSS.setAnimeActive( false );
		fz = 1;
	}

	//-----------------------------------------------------------------------
	// 基本行動ルーチン
	//-----------------------------------------------------------------------
	public override bool groundFirst() {
		switch (fz) {
		case 0:	// 登場前
			break;
		case 1:	// 待機中
			break;
		case 2:	// 母に送る
			// Phase 2 flies to the Phaia and phase 3 to the PhaiaBoa. On arrival the receiver is
			// handed this soul before it is parked.
			if ( checkTarget() ) {
				phaia.catchSoul ( this );
				hideSoul ();
			}
			break;
		case 3:	// 赤子に送る
			if ( checkTarget() ) {
				boa.catchSoul ( this );
				hideSoul ();
			}
			break;
		// Runs once, because fz advances: shows the crush effect unless the sprite is
		// force-hidden, calls taskDeadNoFlag, flashes and notifies both owners.
		case(DeadSTANo+1):
			if ( ! mainSS.getForceHide() ) {
				setCrushEffect();
			}
			fz++;
			taskDeadNoFlag ();
			changeEnemyDamageColor();
            phaia.phaiaOutCallBack ();
            boa.phaiaOutCallBack();
			break;
		}
		return true;
	}

	/// <summary>
	/// Sets hp and attack power, clears the target and puts the draw depth on the scroll front
	/// plane.
	/// </summary>
	public void startPhaia ( int pow, int hp ) {
		nowHp = hp;
		bodyAttackPower = weaponAttackPower = pow;
		targetObj = null;
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
	}

	public override bool groundBack() {
		// A live soul with hp below 1 switches to deadSta.
		if ( fz < deadSta ) {
			if ( nowHp < 1 ) {
				fz = deadSta;
			}
		}		return true;
	}
	public void setSoulPosition ( ref Vector3 pos ) {
		actionPosition = pos;
	}
	/// <summary>
	/// Starts at the PhaiaBoa and heads straight at the Phaia, with speed restarting at 0, so
	/// checkTarget first accelerates along a direct line.
	/// </summary>
	public void shotSoulToPhaia () {
		mainSS.setColor( 1, 0, 0, 0 );
		mainSS.setAnimeActive ( true );
		actionPosition = boa.getActionPosition ();
		targetObj = phaia.gameObject;
		nowSpd = 0;
		nowRad = Mathf.Atan2( targetObj.transform.position.y - actionPosition.y, targetObj.transform.position.x - actionPosition.x );
		fz = 2;
	}
	/// <summary>
	/// Mirror of shotSoulToPhaia: it leaves the Phaia for the PhaiaBoa in phase 3.
	/// </summary>
	public void shotSoulToBoa () {
		mainSS.setColor( 1, 0, 0, 0 );
		mainSS.setAnimeActive ( true );
		actionPosition = phaia.getActionPosition ();
		targetObj = boa.gameObject;
		nowSpd = 0;
		nowRad = Mathf.Atan2( targetObj.transform.position.y - actionPosition.y, targetObj.transform.position.x - actionPosition.x );
		fz = 3;
	}
	/// <summary>
	/// Resets hp and parks the soul hidden in phase 1.
	/// </summary>
	public void startSoul ( int startHp ) {
		nowHp = startHp;
		mainSS.setColor( 1, 0, 0, 0 );
		mainSS.setAnimeActive ( false );
		fz = 1;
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
        mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
        mainSS.setColor( 1, 0, 0, 0 );
        mainSS.setAnimeActive( false );
        // bltId holds the index of the "bullet" animation.
        bltId = mainSS.getAnimeIndexNo("bullet");
		locMode = preLocMode = MoveCharacterBase.LocationMode.UNIQUE_QUONTOM;
		nowHp = 1;
	}
	protected override bool resetParameter () {
        if (base.resetParameter ()) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Subtracts damage directly; groundBack then moves to deadSta once hp is below 1.
    /// </summary>
    public void damageCallBack ( int dmg ) {
        nowHp -= dmg;
    }
    public void soulOutCallBack () {
        mainSS.setColor( 1, 0, 0, 0 );
        mainSS.setAnimeActive ( false );
        // Jumps past the death step to deadSta + 2, so groundFirst does not notify the owners.
        fz = deadSta + 2;
    }
    public override void resetActionCharacter ( bool total_reset ) {
        // Back to phase 0 with 1 hp, hidden.
        nowHp = 1;
        fz = 0;
        mainSS.setColor( 1, 0, 0, 0 );
        mainSS.setAnimeActive ( false );
    }
    public override void Final () {
        // Releases the color blend before dropping mainSS; base.Final runs last.
        mainSS.destroyColorBlend();
        mainSS = null;
        base.Final();
    }
}
