/*
 * Moves a laser shot. setParameters picks the left or right animation, mirrors the angle for left
 * facing and stores a velocity that groundFirst applies one frame later when leaving phase 10. In
 * flight, once hOver or vOver passes the width or height, it stops its particles and sprite. It
 * then reports done when no particles remain.
 */
using UnityEngine;
using L2MobTask;

public class RatatoskLaser : GroundCharacter {

	private SpriteStudioContainer mySS;
	private bool finished;
	private float targetV, targetH;

	//	接地判定
	public override bool groundBack () {
		return true;
	}

	//	重力処理
	public override bool groundFirst () {
		int cnt;
		if ( finished ) {
			return false;
		}
		switch (fz) {
		case 10:	// 飛行中
			fz = 0;
			vSpeed = targetV;
			hSpeed = targetH;
			break;
		case 0:		// 飛行中
			if ( hOver < -width || hOver > width ) {
				for ( int cn = 0; cn < ptclCnt; cn++ ) {
					mcParticles[cn].Stop ();
				}
				mySS.setAnimeActive ( false );
				fz = 1;
			}
			if ( vOver < -height || vOver > height ) {
				for ( int cn = 0; cn < ptclCnt; cn++ ) {
					mcParticles[cn].Stop ();
				}
				mySS.setAnimeActive ( false );
				fz = 1;
			}
			break;
		default:	// 消滅
			cnt = 0;
			for ( int i = 0; i < ptclCnt; i++ ) {
				if ( mcParticles[i].isPlaying ) {
					mcParticles[i].Stop ();
				}
				cnt += mcParticles[i].particleCount;
			}
			if ( cnt < 1 ) {
				return false;
			}
			break;
		}
		return true;
	}

	public void setParameters ( ObjectDirection dir, float deg, float spd, int pow ) { 
		MoveDirection = dir;
		float rad;
		string ssId;
		switch ( MoveDirection ) {
		case ObjectDirection.LEFT:
			ssId = "jewel_laserL";
			// Left facing mirrors the angle, e.g. 30 becomes 150.
			deg = 180 - deg;
			break;
		case ObjectDirection.RIGHT:
			ssId = "jewel_laserR";
			break;
		default:
			ssId = "jewel_laserR";
			break;
		}
		mySS.setAnime ( mySS.getAnimeIndexNo ( ssId ), 0, 0, 1 );
		rad = deg * Mathf.Deg2Rad;
		// Speed is scaled by 16, e.g. spd 1 at 0° gives targetH 16.
		spd *= 16;
		mySS.setAnimeActive ( true );
		targetH = spd * Mathf.Cos ( rad );
		targetV = spd * Mathf.Sin ( rad );
		hSpeed = 0;
		vSpeed = 0;
		bodyAttackPower = weaponAttackPower = pow;
		// Phase 10 holds the shot still for one frame before the stored velocity is applied.
		fz = 10;
	}

	//-----------------------------------------------------------------------
	// 初期化用ルーチン
	//-----------------------------------------------------------------------
	public override void groundInit ()
	{
		width = 30;
		height = 30;
		gravity = 0;
		locMode = preLocMode = MoveCharacterBase.LocationMode.UNIQUE_QUONTOM;
		zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - transform.position.z;
		mySS = SSContainers [0];
		mySS.initSSData();
		fz = 0;
		resetParameter ();
	}
	public override void resetActionCharacter ( bool total_reset ) {
		// finished makes groundFirst return false before the task is taken out.
		finished = true;
		for ( int i = 0; i < ptclCnt; i++ ) {
			mcParticles[i].Stop(true);
			mcParticles[i].Clear(true);
			particlesActiveFlg[i].forceSetActiveFlag(false);
			particlesActiveFlg[i].setActiveFalse();
		}
		for ( int i = 0; i < lightCnt; i++ ) {
			mcLights[i].intensity = 0;
		}
		taskOut ();
	}

	public override void Final () {
		mySS = null;
		base.Final();
	}
}
