/*
 * Moves a fire projectile with its own per-frame logic. It flies straight and ends when the next
 * step leaves the view limits. It can also be held on a target object until throwFire or dropFire
 * releases it. On a hit or at the end, it turns off its light and sprite and reports done only
 * after its particle system is empty. The ParticleSystem and Light are looked up among children
 * during Init, and while live, each Hit registers a damage rectangle with the task system.
 */
using UnityEngine;
using L2MobTask;

public class RatatoskFire : MoveCharacterBase {

	private SpriteStudioContainer mySS;
	private bool deleteflag;
	private int atkpow;
	private float moveSpeed;
	private float animeSpeed;
	private ParticleSystem parSys;
	private Light pLight;
	private bool finished;
	private GameObject holdTarget;

	/// <summary>
	/// Raises the spawn point by 16 and shifts it 10 toward negative z. Travel speed is 4 times
	/// speed along rad, e.g. speed 2 and rad 0 give hSpeed 8.
	/// </summary>
	public void setBulletParameter ( int atk, float speed, float rad ) {
		Vector3 pos = transform.position;
		pos.y += 16;
		moveSpeed = speed * 4;
		MoveDirection = ObjectDirection.LEFT;
		animeSpeed = speed;
		atkpow = atk;
		pos.z -= 10;
		transform.position = pos;
		setMoveRad ( rad );
	}
	private void setMoveRad ( float rad ) {
		hSpeed = moveSpeed * Mathf.Cos ( rad );
		vSpeed = moveSpeed * Mathf.Sin ( rad );
	}

	//	EvilGodの子コウリャク設定用
	public void setBulletParameter ( GameObject holdovj, int atk, float speed ) {
		// Starts like a plain shot, then cancels motion and enters phase 1, where it follows
		// holdovj each frame.
		setBulletParameter ( atk, speed, 0 );
		holdTarget = holdovj;
		hSpeed = 0;
		vSpeed = 0;
		mySS.setAnime ( mySS.getAnimeIndexNo ( "fire1" ), 0, 0, animeSpeed );
		fz = 1;
	}
	/// <summary>
	/// Returns to straight flight aimed at targetPos, at the speed set earlier.
	/// </summary>
	public void throwFire ( ref Vector3 targetPos ) {
		fz = 0;
		float targetRad = Mathf.Atan2( targetPos.y - actionPosition.y, targetPos.x - actionPosition.x );
		setMoveRad ( targetRad );
	}
	/// <summary>
	/// Phase 2 falls with no horizontal motion; vSpeed drops 0.25 per frame down to -6.
	/// </summary>
	public void dropFire () {
		fz = 2;
		hSpeed = 0;
		vSpeed = 0;
	}

	private void initRatatoskFire () {
		mySS = SSContainers [0];
		mySS.initSSData();
		mySS.setAnimeActive ( true );
		mySS.setAnime ( mySS.getAnimeIndexNo ( "fireball" ), 0, 0, animeSpeed );
		parSys = transform.gameObject.GetComponentInChildren<ParticleSystem>();
		pLight = transform.gameObject.GetComponentInChildren<Light>();
		locMode = LocationMode.FLY;
		finished = false;
	}
	public override void Init () {
		height = 15;
		width = 15;
		fz = 0;
		ptclControll = true;
		initRatatoskFire ();
	}
	public override void resetActionCharacter ( bool total_reset ) {
		// deleteflag makes the next ActionCharacterFarst return false, and setFinisehdFlag stops
		// further hit registration.
		deleteflag = true;
		pLight.enabled = false;
		parSys.Clear(true);
		for ( int i = 0; i < ptclCnt; i++ ) {
			mcParticles[i].Stop(true);
			mcParticles[i].Clear(true);
			particlesActiveFlg[i].forceSetActiveFlag(false);
			particlesActiveFlg[i].setActiveFalse();
		}
		setFinisehdFlag ();
	}
	private void setFinisehdFlag () {
		fz = DeadSTANo;
		finished = true;
	}

	public override bool ActionCharacterFarst () {
		bool ret = true;
		Vector3 pos;

		if ( deleteflag ) {
			return false;
		}
		// A non-zero eventActiveFlg freezes all movement and phase changes.
		if ( eventActiveFlg != 0 ) {
			return true;
		}
		switch (fz) {
		case 0:			// 撃ち出し直後
			pos = actionPosition;
			pos.x += hSpeed;
			pos.y += vSpeed;
			// Ends once the next position is outside the view limits, but the move is still
			// applied this frame.
			if ( pos.x < myView.LimitLeft || pos.x > myView.LimitRight ) {
				setFinisehdFlag ();
			}
			if ( pos.y < myView.LimitBottom || pos.y > myView.LimitTop ) {
				setFinisehdFlag ();
			}
			actionPosition = pos;
			break;
		case 1:			// エビルゴッド専用コウリャク
			actionPosition.x = holdTarget.transform.position.x;
			actionPosition.y = holdTarget.transform.position.y;
			break;
		case 2:
			vSpeed -= 0.25f;
			if ( vSpeed < -6 ) {
				vSpeed = -6;
			}
			actionPosition.y += vSpeed;
			if ( actionPosition.y < myView.LimitBottom || actionPosition.y > myView.LimitTop ) {
				setFinisehdFlag ();
			}
			break;
		// Hides the sprite and light and stops emission, then waits until no particles remain
		// before returning false.
		case DeadSTANo + 1:
			pLight.enabled = false;
			mySS.stopAnime();
			mySS.setForceHide(true);
			parSys.Stop(true);
			fz++;
			break;
		case DeadSTANo + 2:
			if ( parSys.isPlaying ) {
				parSys.Stop(true);
			}
			if ( parSys.particleCount < 1 ) {
				ret = false;
			}
			break;
		}
		// The transform always gets the pixel-snapped actionPosition.
		transform.position = BGAbstractScrollController.fixVector3ToPixelPosition ( ref actionPosition );
		return ret;
	}

	public override void Hit () {
		Rect myrect;

		if ( finished || fz >= DeadSTANo ) {
			return;
		}
		myrect = new Rect();
		// Rectangle of width by height centered on the transform, 15 by 15 from Init.
		myrect.xMin = transform.position.x - width * 0.5f;
		myrect.xMax = transform.position.x + width * 0.5f;
		myrect.yMin = transform.position.y - height * 0.5f;
		myrect.yMax = transform.position.y + height * 0.5f;
		setHitContainerToTaskSystem ( myrect, 0 );
	}
    public override void setHitContainerToTaskSystem(Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null) {
        // Fills the shared hitbox as a fire attack flagged ATTACK, ENEMY and SUB_WEAPON, with a
        // zero vector and this fire's attack power.
        hitbox.hit = hitRect;
        hitbox.dmg = atkpow;
        hitbox.vec.Set( 0, 0, 0 );
        hitbox.go = gameObject;
        hitbox.weapon_id = mySS.AttackSerialId;
        hitbox.element = L2Hit.HITELEMENT.ATK_FIRE;
        hitbox.flag = L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.SUB_WEAPON;
        sys.setHitData ( ref hitbox );
    }

    public override bool ActionCharacterBack () {
		if ( eventActiveFlg != 0 ) {
			return true;
		}
		// Any hit while live sends it to DeadSTANo.
		if ( fz < DeadSTANo && somethingHit ) {
			fz = DeadSTANo;
		}
		return true;
	}

	public override void Final () {
		mySS = null;
		base.Final();
	}
}
