/*
 * A spell circle that plays its one-shot "magic" animation. Once more than 40 updates have passed,
 * it spawns one MiniLabolas from the parent's prefab at its own position and passes on the stats
 * stored by startMagicCircle. If the parent's hit points fall below 1 first, the spawn is skipped.
 * In either case the circle then stays alive until the animation ends, and groundFirst returning
 * false removes it.
 */
using UnityEngine;
using L2MobTask;

public class LabolasMagicCircle : GroundCharacter {
	GlasyaLabolas parent;
	GameObject mini;
	bool deleteFlag;
	int count;
	int miniHp;
	int miniPow;
	int miniExplodePow;
	float miniSpeed;


	/// <summary>
	/// Must be called after groundInit, which deactivates the animation that this method turns back
	/// on.
	/// </summary>
	public void startMagicCircle( GlasyaLabolas gl, int pow, int exPow, int mhp, float spd) {
		parent = gl;
		mini = parent.miniPrefab;
		miniHp = mhp;
		miniSpeed = spd;
		miniPow = pow;
		miniExplodePow = exPow;
		fz = 1;
		count = 0;
		SSContainers[0].setAnimeActive(true);
		SSContainers[0].setAnime( SSContainers[0].getAnimeIndexNo( "magic"), (int)SpriteStudioContainer.LOOP.ONCE, 0,1.0f);
		playSE( L2SoundManager.DEFINE.BOMB_2, 1.0f, 0.7f);
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
	}

	public override bool groundBack() {
		return true;
	}
	public override bool groundFirst() {
		// Once a reset has set deleteFlag, every update returns false. Only groundInit clears the
		// flag.
		if( deleteFlag) return false;
		switch( fz) {
		case 0:break;
		case 1:
			count ++;
			// The counter passes 40 on the 41st update in state 1. Incrementing fz afterwards
			// stops any second spawn.
			if( count > 40) {
				MiniLabolas ml = Object.Instantiate( mini, actionPosition, Quaternion.identity).GetComponent<MiniLabolas>();
				ml.initTask();
				ml.startMini( parent, (int)MiniLabolas.ACTION_MODE.APPEAR_TOWARD, miniPow, miniExplodePow, miniHp, miniSpeed);
				fz ++;
			} else {
				if( parent.NowHitPoint < 1) {
					fz ++;
				}
			}
			break;
		default:
			// Every state after 1 only waits for the one-shot animation to finish.
			if( SSContainers[0].AnimeEndFlag) return false;
			break;
		}
		return true;
	}

	public override void groundInit() {
		deleteFlag = false;
		SSContainers[0].initSSData();
		SSContainers[0].setAnimeActive(false);
		preLocMode = MoveCharacterBase.LocationMode.X_1000;
		locMode = MoveCharacterBase.LocationMode.X_1000;

	}

	public override void resetActionCharacter( bool total_reset) {
		// A reset marks the circle for deletion and stops and clears all of its particle systems.
		deleteFlag = true;
		for( int i = 0; i < ptclCnt; i ++) {
			mcParticles[i].Stop( true);
			mcParticles[i].Clear( true);
			particlesActiveFlg[i].forceSetActiveFlag( false);
			particlesActiveFlg[i].setActiveFalse();
		}
	}
}
