/*
 * A thrown rod that starts at a joint object, flies out with negative horizontal speed, and is
 * pulled back by constant acceleration on both axes. threwRod sets the starting speeds and steps,
 * and groundFirst advances two separate phase counters: vSta for vertical speed and fz for
 * horizontal speed. canCatch becomes true once the horizontal speed has turned positive, and
 * catchRod then parks the rod at the joint again. setParentObject must run before threwRod or
 * catchRod, because both read joint.
 */
using UnityEngine;
using L2MobTask;

public class JalandharaWeapon : GroundCharacter {

	SpriteStudioContainer mainSS;
	Jyarandara parent;
	GameObject joint;
	float h_Accel;
	float v_accel;
	float maxSpd;
	int vSta;

	public override bool groundFirst() {
		// Vertical phases: 1 adds v_accel until vSpeed passes 0, 2 keeps adding until vSpeed
		// passes 4, then clamps it and reverses the acceleration, and 3 keeps adding the negative
		// step until vSpeed is clamped at -4. For example, starting at -4 with 0.26666668 per
		// frame, vSpeed reaches 0 after 15 frames.
		switch( vSta ) {
		case 0:break;
		case 1:
			vSpeed += v_accel;
			if( vSpeed > 0.0f ) {
				vSta = 2;
			}
			break;
		case 2:
			vSpeed += v_accel;
			if( vSpeed > 4.0f ) {
				vSta = 3;
				vSpeed = 4.0f;
				v_accel *= -1f;
			}
			break;
		case 3:
			vSpeed += v_accel;
			if( vSpeed < -4.0f ) {
				vSpeed = -4.0f;
	        }
			break;
		}
		// Horizontal phases: in 1, hSpeed rises by h_Accel until it crosses zero, which moves to
		// 2. In 2 it keeps rising until it is clamped at maxSpd.
		switch( fz ) {
		case 0:break;
		case 1:
			////加速中
			hSpeed += h_Accel;
			if( hSpeed > 0.0f ) {
				fz = 2;
			}
			break;
		case 2:
			hSpeed += h_Accel;
			if( hSpeed > maxSpd ) {
				hSpeed = maxSpd;
			}
			break;
		default:break;
        }
		return true;
	}
	public override bool groundBack() {
		// Death is only entered from a state below deadSta, so a rod that is already dying is not
		// reset.
		if( fz < deadSta && nowHp < 1) {
			fz = deadSta;
		}
		return true;
	}

    

	public void setParentObject( Jyarandara p, GameObject target) {
		parent = p;
		joint = target;
	}
	public void setRodParameter( int pow, float spd) {
		weaponAttackPower = bodyAttackPower = pow;
		Speed = spd;
	}
	public void threwRod() {
		mainSS.setAnimeActive(true);
		mainSS.setAnime( 0,0,0,1.0f);
		fz = 1;
		vSta = 1;
		transform.position = actionPosition = joint.transform.position;
		playSE( L2SoundManager.DEFINE.BULLET_5, 1.0f,0.7f);
		// For example, Speed 1 gives maxSpd 4 and h_Accel of about 0.0667. hSpeed then goes from
		// -4 to 0 in 60 frames and from 0 to 4 in another 60.
		maxSpd = 4.0f * Speed;
		hSpeed = -maxSpd;
		vSpeed = -4.0f;
		h_Accel = maxSpd / 60.0f;
		v_accel = 0.26666668f;
	}
	public void catchRod() {
		mainSS.setAnimeActive(false);
		fz = 0;
		actionPosition = joint.transform.position;
	}
	public bool canCatch() {
		// Catching is only allowed in horizontal phase 2, after the rod has turned back.
		return (fz == 2);
	}

	public override void groundInit() {
		width = 28.0f;
		height = 28.0f;
		gravity = 0.25f;

		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor( 1.0f,0,0,0);
		resetParameter();
		mainSS.setAnimeActive(false);
		locMode = preLocMode = LocationMode.X_1000;
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		fz = 0;
	}

	public override void resetActionCharacter( bool total_reset) {
		// A reset reuses catchRod, so joint must already be set when this runs.
		catchRod();
	}
	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
