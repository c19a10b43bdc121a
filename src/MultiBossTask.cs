/*
 * Boss projectile tasks: a blade that charges and then flies sideways, a fireball, a shot that
 * bounces off the view edges, a beam that sweeps toward the player and fires, and a shot that
 * flies for a set number of frames and fades. Each steps through values of the inherited fz in its
 * per-frame First method, where returning false ends the object. In the fireball and the two
 * bullet types, the Back method moves an in-flight shot to its dying value once somethingHit is
 * set. The NidHogg types read in Init the values their setters store, so the setter must run
 * first, while the Orthrus types read mySS in their setters, which groundInit assigns, so
 * groundInit must run first. A non-zero eventActiveFlg freezes every type except the blade.
 */
using System;
using UnityEngine;
using L2MobTask;

//----berserk----//
public class NidHoggBlade : MoveCharacterBase{

	// 基礎ステータス //
	float			anmSpeed;
	/// <summary>
	/// Horizontal step per frame, 1 + anmSpeed, negated for leftward travel; for example speed 0.5
	/// gives 1.5, or -1.5 moving left.
	/// </summary>
	float			moveSpeed;
	int				atkpow = 0;
	SpriteStudioContainer	mySS;
	/// <summary>
	/// Only mirrors the sprite; MoveDirection, not this, decides the sign of moveSpeed and which
	/// edge ends the flight.
	/// </summary>
	ObjectDirection	animeDir;
	/// <summary>
	/// Once set, every later frame of ActionCharacterFarst raises the colour toward white until it
	/// passes 1 and the task ends.
	/// </summary>
	bool			deleteflag = false;

	public override void Init( )
	{
		mySS = SSContainers[0];
		mySS.setAnimeActive( true );
		mySS.startColorBlend();
		// The first setColor argument stays at 1 while the other three start at 0; the fade in
		// ActionCharacterFarst raises those three together.
		mySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mySS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );

		// Charge is started with second argument 1, unlike revolve's 0; the blade stays put until
		// AnimeEndFlag reports that this animation has ended.
		mySS.setAnime( mySS.getAnimeIndexNo( "charge" ), 1, 0, anmSpeed );
		moveSpeed = 1.0f + 1.0f * anmSpeed;

		ptclControll = true;
		if (MoveDirection == ObjectDirection.LEFT)
			moveSpeed *= -1.0f;
		// An x scale of -1 mirrors the sprite; a right-facing blade keeps the scale it already
		// has.
		if (animeDir == ObjectDirection.LEFT) {
			Vector3	vecs = gameObject.transform.localScale;
			vecs.x = -1.0f;
			gameObject.transform.localScale = vecs;
		}
		// Clears any earlier fade so the blade starts visible with fz at 0, the charging step.
		deleteflag = false;
		fz = 0;
	}

	// 出現時の調整 //
	public void setBladeParameter( ObjectDirection ssDir, ObjectDirection moveDir, float speed, int power )
	{
		animeDir = ssDir;
		MoveDirection = moveDir;
		anmSpeed = speed;
		atkpow = power;
		zDrawOffset = -0.2f;
	}

	//待機中に砕けてしまったときの再初期化 //
	public override void resetActionCharacter( bool total_reset )
	{
		// Particles and lights are cut off at once, but the blade itself is ended by the fade that
		// deleteflag starts in ActionCharacterFarst.
		deleteflag = true;
		
		for ( int i = 0; i < ptclCnt ; ++i ) {
			mcParticles[i].Stop(true);
			mcParticles[i].Clear(true);
			this.particlesActiveFlg[i].forceSetActiveFlag(false);
			this.particlesActiveFlg[i].setActiveFalse();
		}
		for ( int i = 0; i < lightCnt ; ++i ) {
			mcLights[i].enabled = false;
		}
		mySS.setAnimeActive(false);

	}

	//基本処理 //
	public override bool ActionCharacterFarst()
	{
		// The view is fetched again every frame; having no view, or being in a different room from
		// myView, starts the fade.
		currentView = getL2Core().ScrollSystem.getCurrentView();

		somethingHit = false;
		if ( currentView == null || ( currentView.Room != myView.Room ) ) {
			deleteflag = true;
		}

		if ( deleteflag ) {
			// Fade: red rises by 0.02 per frame, so from 0 it takes about 51 frames to pass 1.0
			// and return false; movement continues while fading.
			float colorMax = mySS.red;
			colorMax += 0.02f;
			if ( colorMax > 1.0f ) {
				return false;
			}
			mySS.setColor ( 1.0f, colorMax,colorMax,colorMax );
			
		}

		switch ( fz ) {
			case 0:
				// At fz 0 the blade waits for the charge animation to end; any other value moves
				// it by moveSpeed every frame.
				if ( mySS.AnimeEndFlag ) {
					fz = 1;
					mySS.setAnime ( mySS.getAnimeIndexNo ( "revolve" ), 0, 0, anmSpeed );
				}
				break;
			default:
				actionPosition.x += moveSpeed;
				// With no view the edge test is skipped; deleteflag was already set above in that
				// case.
				if ( currentView == null )
					break;
				// Only the edge in the direction of travel is tested, so starting beyond the
				// opposite edge does not end the blade.
				if ( MoveDirection == ObjectDirection.LEFT ) {
					if ( actionPosition.x < currentView.LimitLeft ) {
						deleteflag = true;
					}
				} else {
					if ( actionPosition.x > currentView.LimitRight ) {
						deleteflag = true;
					}
				}
				break;
		}

		return true;
	}

	public override bool ActionCharacterBack()
	{
		return true;
	}

	//bladeチャージが完了したフレームか？ //
	public bool isChargeEnd()
	{
		// True on the frame the charge ends and on every later frame, because nothing here sets fz
		// back to 0.
		return fz > 0;
	}

	// 当たり判定生成 //
	public override void setHitContainerToTaskSystem ( Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null )
	{
		// No hitbox is registered while alpha is below 0.5.
		if (mySS.alpha < 0.5f)
			return;
		hitbox.weapon_id = mySS.AttackSerialId;
		hitbox.hit = hitRect;
		hitbox.dmg = atkpow;
		hitbox.vec = new Vector2 (0.0f, 0.0f);
		hitbox.go = this.gameObject;
		hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
		hitbox.flag = L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.ENEMY;

		sys.setHitData ( ref hitbox );
	}

	//処理終了時のみ呼ばれる後始末 //
	public override void Final()
	{
		mySS = null;
		base.Final();
	}
}

//----inferno----//
public class NidHoggFire : MoveCharacterBase {

	SpriteStudioContainer	mySS;

	int atkpow;
	float moveSpeed;
	float animeSpeed;

	/// <summary>
	/// The first ParticleSystem and Light found among the children; either may be null, and every
	/// use checks for that.
	/// </summary>
	ParticleSystem	parSys = null;
	Light			pLight = null;
	bool finished = false;

	/// <summary>
	/// Degrees for the particle trail, opposite the flight direction; for example rad 0 gives 180.
	/// </summary>
	float particleDir = 0.0f;
	bool deleteflag = false;

	public override void Init() {
		// Hit builds a 15 by 15 square centred on actionPosition from these.
		height = 15.0f;
		width = 15.0f;
		fz = 0;
		mySS = SSContainers[0];
		mySS.initSSData();
		mySS.setAnimeActive(true);
		mySS.setAnime(mySS.getAnimeIndexNo("fireball"), 0, 0, animeSpeed);
		parSys = this.GetComponentInChildren<ParticleSystem>();
		if (parSys != null) {
			// particleDir must already hold the value from setFireParameter, which therefore runs
			// before Init.
			parSys.gameObject.transform.Rotate (particleDir, 0.0f, 0.0f);
		}
		pLight = this.GetComponentInChildren<Light>();
		ptclControll = true;
		finished = false;
	}

	// 出現時の調整 //
	public void setFireParameter( int atk, float speed, float rad )
	{
		// Speed 1 gives 4 units per frame, split by rad; for example rad π gives hSpeed -4 and
		// vSpeed near 0. MoveDirection is LEFT whatever the angle.
		moveSpeed = 4.0f * speed;
		MoveDirection = ObjectDirection.LEFT;
		animeSpeed = speed;
		hSpeed = moveSpeed;
		atkpow = atk;
		hSpeed = moveSpeed * Mathf.Cos ( rad );
		vSpeed = moveSpeed * Mathf.Sin ( rad );
 		particleDir = rad * Mathf.Rad2Deg + 180.0f;
	}

	//待機中に砕けてしまったときの再初期化 //
	public override void resetActionCharacter( bool total_reset )
	{
		// Returning false on the next frame relies on deleteflag; setFinisehdFlag also sets
		// finished so Hit stops registering hitboxes at once.
		deleteflag = true;

		setFinisehdFlag ();

		for ( int i = 0; i < ptclCnt ; ++i ) {
			mcParticles[i].Stop(true);
			mcParticles[i].Clear(true);
			this.particlesActiveFlg[i].forceSetActiveFlag(false);
			this.particlesActiveFlg[i].setActiveFalse();
		}
		for ( int i = 0; i < lightCnt ; ++i ) {
			mcLights[i].enabled = false;
		}
	}

	// セットアップ終了 //
	void setFinisehdFlag()
	{
		// Leaving fz 0 stops the movement branch, and finished blocks further hitboxes while the
		// trail drains.
		fz = 1;
		if (pLight != null) {
			pLight.enabled = false;
		}
		mySS.stopAnime ();
		mySS.setForceHide ( true );
		if ( parSys != null ) {
			parSys.Stop ();
		}
		finished = true;
	}

	//基本処理 //
	public override bool ActionCharacterFarst()
	{
		bool l = true;
		if ( deleteflag ) {
			return false;
		}
		// While an event is active the fireball neither moves nor ends.
		if ( eventActiveFlg != 0 )
			return true;

		if ( fz == 0 ) {
			Vector3	vec = actionPosition;
			vec.x += hSpeed;
			vec.y += vSpeed;

			// The next position is tested before it is stored; crossing any limit finishes the
			// fireball, but the step is still applied.
			if ( vec.x < myView.LimitLeft || vec.x > myView.LimitRight ) {
				setFinisehdFlag ();
			}
			if ( vec.y < myView.LimitBottom || vec.y > myView.LimitTop ) {
				setFinisehdFlag ();
			}

			actionPosition = vec;
			// transform follows a pixel-snapped position built from actionPosition, which is
			// passed by ref.
			transform.position = BGAbstractScrollController.fixVector3ToPixelPosition ( ref actionPosition );
		} else {
			// deadSta is set by ActionCharacterBack after a hit; this block hides the sprite and
			// stops effects, then fz steps past deadSta so it runs only once.
			if ( fz == deadSta ){
				if (pLight != null) {
					pLight.enabled = false;
				}
				mySS.stopAnime ();
				mySS.setForceHide ( true );
				if ( parSys != null ) {
					parSys.Stop ();
				}
				fz ++;
			}
			// The emitter is stopped again each frame, and the task ends when no live particles
			// remain, or at once without a particle system.
			if ( parSys != null )
				parSys.Stop ();
			if ( parSys == null || parSys.particleCount < 1 ) {
			l = false;
			}
		}

		return l;
	}
	
	public override void Hit()
	{
		if (finished)
			return;

		Rect	rect = new Rect();
		rect.xMin = actionPosition.x - width * 0.5f;
		rect.xMax = actionPosition.x + width * 0.5f;
		rect.yMin = actionPosition.y - height * 0.5f;
		rect.yMax = actionPosition.y + height * 0.5f;

		this.setHitContainerToTaskSystem ( rect, (byte)0 );
	}

	// 当たり判定生成 //
	public override void setHitContainerToTaskSystem ( Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null )
	{
		hitbox.hit = hitRect;
		hitbox.dmg = atkpow;
		hitbox.weapon_id = mySS.AttackSerialId;
		hitbox.vec = new Vector2 (0.0f, 0.0f);
		hitbox.go = this.gameObject;
		hitbox.element = L2Hit.HITELEMENT.ATK_FIRE;
		hitbox.flag = L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.SUB_WEAPON;
		
		sys.setHitData ( ref hitbox );
	}
	
	public override bool ActionCharacterBack()
	{
		if (eventActiveFlg != 0)
			return true;
		// Only a fireball still in flight, with fz 0, is switched to deadSta by a hit; a finished
		// one ignores hits.
		if (fz == 0 && somethingHit) {
			fz = deadSta;
		}
		return true;
	}

	//処理終了時のみ呼ばれる後始末 //
	public override void Final()
	{
		mySS = null;
		base.Final();
	}
}

//----orthrus----//
public class OrthrusBall : GroundCharacter {

	// 基礎ステータス //
	protected SpriteStudioContainer	mySS;
	
	protected bool			deleteflag = false;

	// 基礎ステータス //
	protected int atkpow;
	protected float moveSpeed;
	protected float animeSpeed;
	float particleDir = 0.0f;

	/// <summary>
	/// True for mostly horizontal shots, which bounce off the left and right limits; mostly
	/// vertical shots bounce off the top and bottom limits instead.
	/// </summary>
	bool sideBound = false;
	/// <summary>
	/// Bounces happen while this is 0 to 3, giving four; after that, reaching the bouncing edge
	/// ends the shot once the absolute overrun exceeds 20.
	/// </summary>
	int boundCount = 0;

	public override void groundInit()
	{
		if ( ptclCnt > 0 )
			ptclControll = true;
		gravity = 0;

		fz = 0;
		mySS = SSContainers[0];
		mySS.initSSData();
		mySS.startColorBlend();
		mySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mySS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
		preLocMode = locMode = LocationMode.BACK;
	}

	// 出現時の調整 //
	public void setBulletParameter( int atk, float move_speed, float anime_speed, float rad, string animeName, bool rotate = false )
	{
		// Reads mySS, so groundInit must already have assigned it.
		int anmNo = mySS.getAnimeIndexNo ( animeName );

		BaseHp = 1;
		nowHp = 1;
		moveSpeed = move_speed;
		animeSpeed = anime_speed;
		hSpeed = moveSpeed;
		atkpow = atk;
		hSpeed = moveSpeed * Mathf.Cos ( rad );
		vSpeed = moveSpeed * Mathf.Sin ( rad );
		// For example rad 0.3 gives |sin| 0.30 against |cos| 0.96, so sideBound is true; equal
		// magnitudes at 45 degrees also give true.
		if (Mathf.Abs (vSpeed) > Mathf.Abs (hSpeed)) {
			sideBound = false;
		} else {
			sideBound = true;
		}
		bodyAttackPower = atkpow;
		weaponAttackPower = atkpow;
		// Zero or negative hSpeed, as for a straight-down shot, counts as LEFT.
		if (hSpeed > 0.0f) {
			MoveDirection = ObjectDirection.RIGHT;
		} else {
			MoveDirection = ObjectDirection.LEFT;
		}
		// With rotate the whole object turns to the flight angle; otherwise only the particles
		// turn, pointing the opposite way.
		if (rotate) {
			this.gameObject.transform.rotation = Quaternion.AngleAxis(rad * Mathf.Rad2Deg, Vector3.forward);
		} else if (ptclControll) {
			particleDir = rad * Mathf.Rad2Deg + 180.0f;
			for (int i = 0; i < ptclCnt; i++) {
				mcParticles[i].transform.rotation = Quaternion.AngleAxis(particleDir, Vector3.forward);
			}
		}
		mySS.setAnimeActive(true);
		mySS.setAnime(anmNo, 0, 0, animeSpeed);
		this.currentView = getL2Core().ScrollSystem.getCurrentView();

		boundCount = 0;

		// The offset makes the ball draw at FrontZ whatever its own z.
		zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;
	}

	//待機中に砕けてしまったときの再初期化 //
	public override void resetActionCharacter( bool total_reset )
	{
		deleteflag = true;

		setFinisehdFlag();
		if ( ptclControll ) {
			for (int i = 0; i < ptclCnt; i++) {
				mcParticles[i].Stop(true);
				mcParticles[i].Clear(true);
				this.particlesActiveFlg[i].forceSetActiveFlag(false);
				this.particlesActiveFlg[i].setActiveFalse();
			}
			
		}
	}

	// セットアップ終了 //
	protected void setFinisehdFlag()
	{
		fz = 1;
		for (int i = 0; i < lightCnt; i++) {
			mcLights[i].enabled = false;
		}
		mySS.setAnimeActive(false);

		if (ptclControll) {
			for (int i = 0; i < ptclCnt; i++) {
				mcParticles[i].Stop();
			}
		}
	}

	public override bool groundFirst()
	{
		bool l = true;

		if (deleteflag) {
			return false;
		}
		if (eventActiveFlg != 0)
			return true;

		// No position change is made here; this branch only tests the limits and reverses hSpeed
		// or vSpeed.
		if (fz == 0) {

			if (actionPosition.x < myView.LimitLeft || actionPosition.x > myView.LimitRight) {
				if (sideBound) {
					if (boundCount > 3) {
						// Out of bounces, the shot ends only once the absolute hOver exceeds 20.
						if (Mathf.Abs(hOver) > 20.0f) {
							setFinisehdFlag ();
						}
					}
					else {
						// Each of the first four bounces plays the sound and reverses the
						// horizontal speed.
						playSE ( 36, 1.0f, 0.7f );
						hSpeed = -hSpeed;
						boundCount++;
					}
				}
				else {
					if (Mathf.Abs(hOver) > 20.0f) {
						setFinisehdFlag ();
					}
				}
			}
			if (actionPosition.y < myView.LimitBottom || actionPosition.y > myView.LimitTop) {
				if (sideBound) {
					if (Mathf.Abs(vOver) > 20.0f) {
						setFinisehdFlag ();
					}
				}
				else {
					if (boundCount > 3) {
						if (Mathf.Abs(vOver) > 20.0f) {
							setFinisehdFlag ();
						}
					}
					else {
						playSE ( 36, 1.0f, 0.7f );
						vSpeed = -vSpeed;
						boundCount++;
					}
				}
			}

		} else {
			// The first frame at deadSta freezes the ball, removes its attack power and stops
			// effects, then fz steps past so the particle wait below runs on this and later
			// frames.
			if (fz == deadSta) {
				for (int i = 0; i < lightCnt; i++) {
					mcLights[i].enabled = false;
				}
				mySS.stopAnime();
				mySS.setAnimeActive(false);
				if (ptclControll) {
					for (int i = 0; i < ptclCnt; i++) {
						mcParticles[i].Stop();
					}
				}
				hSpeed = 0;
				vSpeed = 0;
				weaponAttackPower = 0;
				bodyAttackPower = 0;

				fz ++;
			}
			//特に弾が残ってなかったら消して良い
			if (ptclControll) {
				// Emitters still playing are stopped, and the ball ends only when their summed
				// particle count reaches 0, or at once without particles.
				int	pcount = 0;
				for (int i = 0; i < ptclCnt; i++) {
					if ( mcParticles[i].isPlaying ){
						mcParticles[i].Stop();
					}
					pcount += mcParticles[i].particleCount;
				}
				if ( pcount < 1 )
						l = false;
			} else {
				l = false;
			}
		}
		// The sprite is refreshed on each frame that gets past the early returns, including frozen
		// and finishing states.
		mySS.forceUpdate ();
		return l;
	}

	public override bool groundBack()
	{
		if ( eventActiveFlg != 0 )
			return true;

		// A view task ends at once when myView is missing or its room differs from currentView,
		// which setBulletParameter stored.
		if ( viewTaskFlag ) {
			if ( ( myView == null ) || ( myView.Room != currentView.Room ) ) {
				return false;
			}
		}

		// The fz < DeadSTANo test keeps a later hit from sending a ball that is already dying back
		// to DeadSTANo.
		if ( fz < DeadSTANo && somethingHit ) {
			fz = DeadSTANo;
		}

		return true;
	}

	//処理終了時のみ呼ばれる後始末 //
	public override void Final()
	{
		mySS.destroyColorBlend();
		mySS = null;
		base.Final();
	}
}

//----orthros----//
public class OrthrusBeam : GroundCharacter {
	
	/// <summary>
	/// Instantiated as a child in groundInit and must carry an EnvSEPlayer, which plays the beam's
	/// looping sound.
	/// </summary>
	public GameObject	beamSePrefab = null;

	// 基礎ステータス //
	protected SpriteStudioContainer	mySS;
	
	// 基礎ステータス //
	protected int atkpow;
	protected float moveSpeed;
	protected float animeSpeed;
	/// <summary>
	/// Animation indexes looked up once in groundInit: the aiming one and the firing one.
	/// </summary>
	int preId, beamId;

	float particleDir = 0.0f;
	/// <summary>
	/// Current beam angle in degrees, wrapped into -180..180 while sweeping.
	/// </summary>
	float nowDeg = 0.0f;
	/// <summary>
	/// Picks the start angle and sweep limits: 0, 1, or any other value.
	/// </summary>
	int nowPos = 0;
	/// <summary>
	/// Degrees turned per frame, +moveSpeed or -moveSpeed, reversed at the sweep limits.
	/// </summary>
	float addDeg = 0.0f;
	int searchCount = 0;
	/// <summary>
	/// The beam copies this object's x and y every frame, so it must be set before groundFirst
	/// runs.
	/// </summary>
	GameObject	jointObj = null;
	EnvSEPlayer	beamSe = null;

	public override void groundInit()
	{
		if (ptclCnt > 0)
			ptclControll = true;
		gravity = 0;
		
		fz = 0;
		mySS = SSContainers[0];
		mySS.initSSData();
		
		mySS.startColorBlend();
		mySS.setColorBlendMode ( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mySS.setColor ( 1.0f, 0.0f, 0.0f, 0.0f );
		preId = mySS.getAnimeIndexNo ( "bullet1pre" );
		beamId = mySS.getAnimeIndexNo ( "bullet1" );
		preLocMode = locMode = LocationMode.BACK;

		beamSe = UnityEngine.Object.Instantiate(beamSePrefab, transform).GetComponent<EnvSEPlayer>();
		beamSe.forceInit();
		pl = sys.getPlayer ();
	}

	/// <summary>
	/// Left without a body, so no damage colour change happens for the beam.
	/// </summary>
	protected override void recoverEnemyDamageColor()
	{
	}

	//ダメージカラー
	protected override void enemyDownColorChange ()
	{
	}

	// 出現時の調整 //
	public void setBulletParameter( int atk, float move_speed, float anime_speed, float deg, GameObject joint )
	{
		BaseHp = 1;
		nowHp = 1;
		moveSpeed = move_speed;
		animeSpeed = anime_speed;
		hSpeed = moveSpeed;
		atkpow = atk;
		// The beam never moves by speed; its position comes from jointObj.
		hSpeed = 0;
		vSpeed = 0;
		bodyAttackPower = atkpow;
		weaponAttackPower = atkpow;
		if (hSpeed > 0.0f) {
			MoveDirection = ObjectDirection.RIGHT;
		} else {
			MoveDirection = ObjectDirection.LEFT;
		}
		nowDeg = deg;
		mySS.MyObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.forward);
		mySS.setAnimeActive(false);
		mySS.setColor ( 1.0f, 0f,0,0 );

		jointObj = joint;
		zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;
	}

	//待機中に砕けてしまったときの再初期化 //
	public override void resetActionCharacter( bool total_reset )
	{
		setFinisehdFlag();
		
		if (ptclControll) {
			for (int i = 0; i < ptclCnt; i++) {
				mcParticles[i].Clear(true);
			}
		}
	}

	// セットアップ終了 //
	protected void setFinisehdFlag()
	{
		// Sets fz to 0, the waiting value; callers that need another value overwrite it right
		// after.
		fz = 0;
		beamSe.removeLoop ();
		for (int i = 0; i < lightCnt; i++) {
			mcLights[i].enabled = false;
		}
		mySS.setAnimeActive(false);

		if (ptclControll) {
			for (int i = 0; i < ptclCnt; i++) {
				mcParticles[i].Stop();
			}
		}
	}

	public void beamForceStop()
	{
		// Removes damage and jumps to fz 4, where groundFirst fades to white over about 63 frames,
		// then sets DeadSTANo.
		weaponAttackPower = bodyAttackPower = 0;
		mySS.stopAnime ();
		fz = 4;
	}

	public void setSearch ( int searchFrame )
	{
		fz = 1;
		searchCount = searchFrame;
		mySS.setAnimeActive (true);
		mySS.setAnime ( preId, 0, 0, animeSpeed);
		mySS.setColor ( 1.0f,0.0f,0.0f,0.0f );
		mySS.MyObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.forward);
	}

	public void startSearching ( int posMode, int searchFrame )
	{
		nowPos = posMode;
		Vector3 targetpos = pl.getPlayerPositon();
		// The aim point is the player's position raised by 10 on y; Atan2 gives its angle from the
		// beam in degrees.
		float targetDeg = Mathf.Atan2(targetpos.y + 10 - actionPosition.y , targetpos.x - actionPosition.x) * Mathf.Rad2Deg ;
		switch ( nowPos ) {
		    case 0:
			nowDeg = -25f;
			break;
		    case 1:
			nowDeg = -90f;
			break;
		    default:
			nowDeg = -115f;
			break;
		}
		// Signed turn from the start angle to the target, wrapped into -180..180; for example
		// target 170 from start -115 gives 285, wrapped to -75, so the sweep turns negative.
		float hosei = targetDeg - nowDeg;
		hosei = hosei < -180.00f ? hosei + 360.000f : hosei > 180.000f ? hosei - 360.0f : hosei;
		if ( hosei > 0.0f )
			addDeg = moveSpeed;
		else
			addDeg = -moveSpeed;
		setSearch ( searchFrame );
	
	}

	void shotBeam()
	{
		// Only fires from the aiming step, fz 1; calls at other times are ignored.
		if ( fz != 1 )
			return;

		// The loop is restored before playing because setFinisehdFlag removes it.
		beamSe.stop ( false );
		beamSe.recoverLoop ();
		beamSe.play ( 0, 0 );
		fz = 2;
		mySS.setAnime( beamId, 1, 0, animeSpeed);

	}

	public bool isBeamWait()
	{
		// True only at fz 0, after any earlier beam's particles have drained.
		switch ( fz ) {
		case 0:
			return true;
		}

		return false;
	}

	public override bool groundFirst()
	{
		if ( eventActiveFlg != 0 )
			return true;

		actionPosition.x = jointObj.transform.position.x;
		actionPosition.y = jointObj.transform.position.y;
		switch ( fz ) {
		    case 0:
			break;
		    case 1:
			// Counts down the aiming time; at zero the beam gives up without firing and waits for
			// particles in fz 3.
			searchCount --;
			if ( searchCount < 1 ) {
				setFinisehdFlag();
				fz = 3;
			}
			else {
				Vector3 targetpos = pl.getPlayerPositon();
				float targetDeg = Mathf.Atan2(targetpos.y + 10 - actionPosition.y , targetpos.x - actionPosition.x) * Mathf.Rad2Deg ;
				nowDeg += addDeg;
				nowDeg = nowDeg < -180.00f ? nowDeg + 360.000f : nowDeg > 180.000f ? nowDeg - 360.0f : nowDeg;
				switch ( nowPos ) {
					case 0:
					if ( addDeg > 0.0f ) {
						if ( nowDeg > 10.0f ) {
							nowDeg = 10.0f;
							addDeg = -moveSpeed;
						}
					} else {
						if ( nowDeg < -60.0f ) {
							nowDeg = -60.0f;
							addDeg = moveSpeed;
						}
					}
					break;
					case 1:
					if ( addDeg > 0.0f ) {
						if ( nowDeg > -60.0f ) {
							nowDeg = -60.0f;
							addDeg = -moveSpeed;
						}
					} else {
						if ( nowDeg < -150.0f ) {
							nowDeg = -150.0f;
							addDeg = moveSpeed;
						}
					}
					break;
					default:
					// The default arc runs from 170 through ±180 to -130, crossing the wrap point,
					// so it tests for leaving that arc rather than passing a single limit; for
					// example turning negative from -179 wraps near 180 and continues down to 170.
					if ( addDeg > 0.0f ) {
						if ( nowDeg < 0.0f && nowDeg > -130.00f ) {
							nowDeg = -130.00f;
							addDeg = -moveSpeed;
						}
					} else {
						if ( nowDeg > 0.0f && nowDeg < 170.0f ) {
							nowDeg = 170.0f;
							addDeg = moveSpeed;
						}
					}
					break;
				}
				mySS.MyObject.transform.rotation = Quaternion.AngleAxis(nowDeg, Vector3.forward);

				float diffDeg = targetDeg - nowDeg;
				// Fires once the beam is within 2 degrees of the aim angle; diffDeg itself is not
				// wrapped.
				if ( Mathf.Abs ( diffDeg ) < 2.0f ) {
					shotBeam ();
				}
			}
			break;
		    case 2:
			if ( mySS.AnimeEndFlag ) {
				setFinisehdFlag();
				fz = 3;
			}
			break;
		    case 3:
			if (ptclControll) {
				int pcount = 0;
				for (int i = 0; i < ptclCnt; i++) {
					if ( mcParticles[i].isPlaying ){
						mcParticles[i].Stop();
					}
					pcount += mcParticles[i].particleCount;
				}
				// When no live particles remain, fz returns to 0 and isBeamWait reports true.
				if ( pcount < 1 )
						fz = 0;
			}
			break;
		    case 4:
			float colorMax = mySS.red;
			// Adding 0.016 per frame passes 1.0 on the 63rd frame from 0.
			colorMax += 0.016f;
			if ( colorMax > 1.0f ) {
				setFinisehdFlag();
				fz = DeadSTANo;
			}
			else {
				mySS.setColor ( 1.0f, colorMax,colorMax,colorMax );
			}
			break;
		    default:
			// Any other value, including DeadSTANo, returns at once without refreshing the sprite.
			return true;
		}
		mySS.forceUpdate ();
		return true;
	}

	public override bool groundBack()
	{
		return true;
	}

	//処理終了時のみ呼ばれる後始末 //
	public override void Final()
	{
		mySS.destroyColorBlend();
		mySS = null;
		beamSe = null;
		base.Final();
	}
}

//----orthros----//
public class OrthrusFire : GroundCharacter {
	
	// 基礎ステータス //
	protected SpriteStudioContainer	mySS;
	
	protected bool			deleteflag = false;
	
	// 基礎ステータス //
	protected int ttl = 0;
	protected int atkpow;
	protected float moveSpeed;
	protected float animeSpeed;
	float particleDir = 0.0f;
	[Tooltip("何フレーム飛ぶか？の設定です。飛距離に直結します。")]
	public int baseTTLFrame = 60;
	/// <summary>
	/// Passed alongside baseTTLFrame to getLevelModValue; defaults to -1.
	/// </summary>
	public int hardestTTLFrame = -1;

	public override void groundInit()
	{
		if (ptclCnt > 0)
			ptclControll = true;
		gravity = 0;
		
		fz = 0;
		mySS = SSContainers[0];
		mySS.initSSData();
		
		mySS.startColorBlend();
		mySS.setColorBlendMode ( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		mySS.setColor ( 1.0f, 0.0f, 0.0f, 0.0f );
		preLocMode = locMode = LocationMode.BACK;
	}
	
	// 出現時の調整 //
	public void setBulletParameter( int atk, float move_speed, float anime_speed, float rad, string animeName, bool rotate = false )
	{
		int anmNo = mySS.getAnimeIndexNo ( animeName );
		
		BaseHp = 1;
		nowHp = 1;
		moveSpeed = move_speed;
		animeSpeed = anime_speed;
		hSpeed = moveSpeed;
		atkpow = atk;
		hSpeed = moveSpeed * Mathf.Cos ( rad );
		vSpeed = moveSpeed * Mathf.Sin ( rad );
		bodyAttackPower = atkpow;
		weaponAttackPower = atkpow;
		if (hSpeed > 0.0f) {
			MoveDirection = ObjectDirection.RIGHT;
		} else {
			MoveDirection = ObjectDirection.LEFT;
		}
		if (rotate) {
			this.gameObject.transform.rotation = Quaternion.AngleAxis(rad * Mathf.Rad2Deg, Vector3.forward);
		} else if (ptclControll) {
			particleDir = rad * Mathf.Rad2Deg + 180.0f;
			for (int i = 0; i < ptclCnt; i++) {
				mcParticles[i].transform.rotation = Quaternion.AngleAxis(particleDir, Vector3.forward);
			}
		}
		ttl = getLevelModValue (baseTTLFrame, hardestTTLFrame);
		mySS.setAnimeActive(true);
		mySS.setAnime(anmNo, 0, 0, animeSpeed);
		this.currentView = getL2Core().ScrollSystem.getCurrentView();

		zDrawOffset = getL2Core().ScrollSystem.FrontZ - actionPosition.z;
	}
	
	//待機中に砕けてしまったときの再初期化 //
	public override void resetActionCharacter( bool total_reset )
	{
		deleteflag = true;
		
		setFinisehdFlag();
		if ( ptclControll ) {
			for (int i = 0; i < ptclCnt; i++) {
				mcParticles[i].Clear(true);
				this.particlesActiveFlg[i].forceSetActiveFlag(false);
				this.particlesActiveFlg[i].setActiveFalse();
			}
			
		}
	}
	
	// セットアップ終了 //
	protected void setFinisehdFlag()
	{
		// Leaving the screen or a reset jumps straight to DeadSTANo, skipping the fz 1 fade.
		fz = DeadSTANo;
		for (int i = 0; i < lightCnt; i++) {
			mcLights[i].enabled = false;
		}
		mySS.setAnimeActive(false);

		if (ptclControll) {
			for (int i = 0; i < ptclCnt; i++) {
				mcParticles[i].Stop();
			}
		}
	}

	public override bool groundFirst()
	{
		bool l = true;
		
		if (deleteflag) {
			return false;
		}
		if (eventActiveFlg != 0)
			return true;
		
		switch ( fz ) {
		    case 0:
			ttl --;
			// For example ttl 60 keeps the shot flying for 60 frames and starts the fade on the
			// 61st, when attack power is also removed.
			if ( ttl < 0 ) {
				fz ++;
				weaponAttackPower = bodyAttackPower = 0;
			} else {
				if (actionPosition.x < myView.LimitLeft || actionPosition.x > myView.LimitRight) {
					setFinisehdFlag();
				}
				if (actionPosition.y < myView.LimitBottom || actionPosition.y > myView.LimitTop) {
					setFinisehdFlag();
				}
			}
				break;
		    case 1:
			float colorMax = mySS.red;
			// The fade adds 0.16 per frame, so from 0 it passes 1.0 on the seventh frame.
			colorMax += 0.16f;
			if ( colorMax > 1.0f ) {
				setFinisehdFlag();
			}
			else {
				mySS.setColor ( 1.0f, colorMax,colorMax,colorMax );
			}
			break;
		    case 1024:
			// Freezes the shot, removes its damage and stops effects once, then steps to 1025.
			for (int i = 0; i < lightCnt; i++) {
				mcLights[i].enabled = false;
			}
			mySS.stopAnime();
			mySS.setAnimeActive(false);
			if (ptclControll) {
				for (int i = 0; i < ptclCnt; i++) {
					mcParticles[i].Stop();
				}
			}
			hSpeed = 0;
			vSpeed = 0;
			weaponAttackPower = 0;
			bodyAttackPower = 0;

			fz ++;
			break;
		    case 1025:
			//特に弾が残ってなかったら消して良い
			if (ptclControll) {
				int	pcount = 0;
				for (int i = 0; i < ptclCnt; i++) {
					if ( mcParticles[i].isPlaying ){
						mcParticles[i].Stop();
					}
					pcount += mcParticles[i].particleCount;
				}
				if ( pcount < 1 )
						l = false;
			} else {
				l = false;
			}
			break;
		}
		mySS.forceUpdate ();
		return l;
	}
	
	public override bool groundBack()
	{
		if ( eventActiveFlg != 0 )
			return true;

		if ( viewTaskFlag ) {
			if ( ( myView == null ) || ( myView.Room != currentView.Room ) ) {
				return false;
			}
		}
		// As in OrthrusBall, a hit moves only a shot that is not yet dying to DeadSTANo.
		if ( fz < DeadSTANo && somethingHit ) {
			fz = DeadSTANo;
		}
		
		return true;
	}
	
	//処理終了時のみ呼ばれる後始末 //
	public override void Final()
	{
		mySS.destroyColorBlend();
		mySS = null;
		base.Final();
	}
}
