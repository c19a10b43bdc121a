/*
 * Runs a slow walking ground enemy that turns at walls and floor edges. When the player comes
 * within 100 units of a point 9 above it, it stops and sprays randomly aimed CarubuncoCorn
 * projectiles for a set number of frames, then walks on. resetParameter scales power, speed,
 * volley size, timings and cool-down by difficulty; groundInit caches animation indices;
 * groundFirst steps the fz state machine each frame. actCnt is shared: it counts frames during the
 * attack loop, then holds the cool-down that blocks the next attack until attackCheck has
 * decremented it to zero.
 */
using UnityEngine;
using L2MobTask;

public class Carubunco : GroundCharacter
{
	public GameObject BulletPrefab;
	public int BaseCornPower = 1;
	public float BaseCornSpeed = 1.0f;
	[Tooltip("基本同時発射コーン数")]
	public int BaseMaxCorns = 5;
	[Tooltip("基本攻撃状態保持フレーム")]
	public int BaseAttackFrames = 120;
	[Tooltip("基本攻撃状態　コーン発射フレーム間隔")]
	public int BaseAttackIntervalFrames = 15;
	[Tooltip("基本攻撃状態終了移行フレーム数")]
	public int BaseCoolDownFrames = 120;
	
	public int HardestCornPower = -1;
	public float HardestCornSpeed = -1.0f;
	[Tooltip("最大難易度同時発射コーン数")]
	public int HardestMaxCorns = -1;
	[Tooltip("最大難易度攻撃状態保持フレーム")]
	public int HardestAttackFrames = -1;
	[Tooltip("最大難易度攻撃状態　コーン発射フレーム間隔")]
	public int HardestAttackIntervalFrames = -1;
	[Tooltip("最大難易度攻撃状態終了移行フレーム数")]
	public int HardestCoolDownFrames = -1;
	
	/// <summary>
	/// Difficulty-adjusted values filled by resetParameter; corns holds the maximum volley size
	/// minus one.
	/// </summary>
	private int CornPower;
	private float CornSpeed;

	private int attackFrames;
	private int attackInterval;
	private int corns;
	private int coolDown;
	
	private SpriteStudioContainer bodySS;
	
	private float MoveSpeed;
	private int actCnt;
	
	/// <summary>
	/// Only each left animation index is looked up. The right version is taken as that index plus
	/// one, so each right animation must directly follow its left one in the container.
	/// </summary>
	private int atkRId;
	private int atkLId;
	private int atkPreId;
	private int turnEndId;
	private int deadId;
	private int turnId;
	private int walkId;

	public enum STA_VALUE
	{
		STA_WALK = 0,
		STA_TURN,
		STA_ATTACK_INIT,	//攻撃状態移行状態
		STA_ATTACK_LOOP,	//攻撃中ループ状態
		STA_TURN_END
	};
	
	/// <summary>
	/// CornSpeed is five times the level value, so the default 1.0 gives 5. corns stores one less
	/// than the maximum so that getRandom(corns) + 1 picks the volley size.
	/// </summary>
	protected override bool resetParameter()
	{
		if (base.resetParameter()) {
			CornPower = getLevelModValue (BaseCornPower, HardestCornPower);
			CornSpeed = 5.0f * getLevelModValue (BaseCornSpeed, HardestCornSpeed);
			attackFrames = getLevelModValue (BaseAttackFrames, HardestAttackFrames);
			attackInterval = getLevelModValue (BaseAttackIntervalFrames, HardestAttackIntervalFrames);
			corns = getLevelModValue (BaseMaxCorns, HardestMaxCorns) - 1;
			coolDown = getLevelModValue (BaseCoolDownFrames, HardestCoolDownFrames);
			return true;
		}
		return false;
	}
	
	public override void resetActionCharacter(bool total_reset)
	{
		// A total reset restores the single hit point. Starting on the ground begins walking,
		// otherwise falling. A failed resetParameter or zero HP removes the task.
		if (total_reset) {
			nowHp = 1;
		}
		if (nowHp > 0) {
			if (resetParameter()) {
				MoveSpeed = 0.2f * Speed;
				groundReset ();
				MoveDirection = InitDirection;
				bodySS.setAnimeActive( true );
				bodySS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
				
				if (locMode == LocationMode.GROUND) {
					startWalking ();
				} else {
					startFalling ();
				}
				actCnt = 0;
			} else {
				taskOut();
			}
		} else {
			taskOut ();
		}
	}
	
	
	public override void groundInit ()
	{
		width = 12;
		height = 18;
		gravity = 0.25f;
		nowHp = 1;
		pl = sys.getPlayer ();
		bodySS = SSContainers[ 0 ];
		bodySS.setAnimeActive( true );
		bodySS.startColorBlend();
		bodySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		bodySS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
		
		atkLId = bodySS.getAnimeIndexNo( "attackL" );
		atkRId = bodySS.getAnimeIndexNo( "attackR" );
		atkPreId = bodySS.getAnimeIndexNo( "attackPreL" );
		turnEndId = bodySS.getAnimeIndexNo( "turnEndL" );
		deadId = bodySS.getAnimeIndexNo( "deadL" );
		turnId = bodySS.getAnimeIndexNo( "turnL" );
		walkId = bodySS.getAnimeIndexNo( "walkL" );
	}
	
	private void startWalking ()
	{
		int animeId = walkId;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			hSpeed = -1.0f * MoveSpeed;
			break;
		case ObjectDirection.RIGHT:
			animeId++;
			hSpeed = MoveSpeed;
			break;
		}
		fz = (int)STA_VALUE.STA_WALK;
		vSpeed = 0;
		bodySS.setAnime( animeId, 0, 0, Speed );
	}
	
	/// <summary>
	/// Shows the walk animation at speed 0 as a still pose and zeroes both speeds. fz stays
	/// STA_WALK so landing can resume walking.
	/// </summary>
	private void startFalling ()
	{
		int animeId = walkId;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			break;
		case ObjectDirection.RIGHT:
			animeId++;
			break;
		}
		locMode = LocationMode.FALL;
		fz = (int)STA_VALUE.STA_WALK;
		vSpeed = 0;
		hSpeed = 0;
		bodySS.setAnime( animeId, 0, 0, 0 );
	}
	
	/// <summary>
	/// Unlike the Carbancle version, this keeps MoveDirection; the flip happens in STA_TURN when
	/// the turn animation ends.
	/// </summary>
	private void startTurn ()
	{
		int animeId = turnId;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			break;
		case ObjectDirection.RIGHT:
			animeId++;
			break;
		}
		fz = (int)STA_VALUE.STA_TURN;
		hSpeed = 0;
		bodySS.setAnime( animeId, 1, 0, Speed );
	}
	
	private void startAtack ()
	{
		int animeId = atkPreId;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			break;
		case ObjectDirection.RIGHT:
			animeId++;
			break;
		}
		fz = (int)STA_VALUE.STA_ATTACK_INIT;
		hSpeed = 0;
		bodySS.setAnime( animeId, 1, 0, Speed );
	}
	
	/// <summary>
	/// Returns false during cool-down; otherwise it compares the squared distance to 10000, i.e.
	/// 100 units. Example: the player 60 across and 80 up gives 3600 + 6400 = 10000, still in
	/// range.
	/// </summary>
	private bool checkPlayerInRange ()
	{
		if (actCnt > 0) {
			return false;
		}
		
		Vector3 center = actionPosition;
		center.y += 9;
		Vector3 ply = pl.getPlayerPositon ();
		float hsub = ply.y - center.y;
		float wsub = ply.x - center.x;
		if (hsub * hsub + wsub * wsub <= 10000) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Lowers the cool-down by one per walking frame, floored at zero. It then turns on a wall hit
	/// or floor edge, and only otherwise tries to attack; it returns true if either started.
	/// </summary>
	private bool attackCheck ()
	{
		float terrainHeight;
		actCnt = actCnt > 0 ? actCnt - 1 : 0;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			if ((collHitFlag & 8) != 0 || checkLeftFloorEdge (ref actionPosition, out terrainHeight)) {
				startTurn ();
				return true;
			} else if (checkPlayerInRange ()) {
				startAtack ();
				return true;
			}
			break;
		case ObjectDirection.RIGHT:
			if ((collHitFlag & 4) != 0 || checkRightFloorEdge (ref actionPosition, out terrainHeight)) {
				startTurn ();
				return true;
			} else if (checkPlayerInRange ()) {
				startAtack ();
				return true;
			}
			break;
		}
		return false;
	}

	public override bool groundFirst ()
	{
		if ((limitFlg & 4) == 4) {
			//	POLインスタンスがかすめたときの消滅処理
			if( vOver > height ){
				taskOut();
				return true;
			}
		}
		// Runs once: it stops horizontal motion on the ground or sets the enemy falling, then
		// plays the death animation, and fz++ makes later frames return early.
		if (fz == DeadSTANo) {
			taskDead ();
			changeEnemyDamageColor();
			if (locMode == LocationMode.GROUND) {
				hSpeed = 0;
			} else {
				locMode = LocationMode.FALL;
			}
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				bodySS.setAnime( deadId, 1, 0, Speed );
				break;
			case ObjectDirection.RIGHT:
				bodySS.setAnime( deadId + 1, 1, 0, Speed );
				break;
			}
			fz++;
			return true;
		}
		if (fz > DeadSTANo) {
			return true;
		}
		switch (locMode) {
		case LocationMode.GROUND:
			switch (preLocMode) {
			case LocationMode.GROUND:
				switch (fz) {
				case (int)STA_VALUE.STA_WALK:
					if( (limitFlg & 10) != 0) {
						actionPosition.x += hOver;
						startTurn ();
					} else if (attackCheck ()) {
						actCnt = 0;
					}
					break;
				case (int)STA_VALUE.STA_TURN:
					// Direction flips only here, after the turn animation ends; the turn-end
					// animation for the new direction plays before walking resumes.
					if (bodySS.AnimeEndFlag) {
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							MoveDirection = ObjectDirection.RIGHT;
							bodySS.setAnime( turnEndId + 1, 1, 0, Speed );
							break;
						case ObjectDirection.RIGHT:
							MoveDirection = ObjectDirection.LEFT;
							bodySS.setAnime( turnEndId, 1, 0, Speed );
							break;
						}
						fz = (int)STA_VALUE.STA_TURN_END;
					}
					break;
				case (int)STA_VALUE.STA_ATTACK_INIT:
					if (bodySS.AnimeEndFlag) {
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							bodySS.setAnime( atkLId, 0, 0, Speed );
							break;
						case ObjectDirection.RIGHT:
							bodySS.setAnime( atkRId, 0, 0, Speed );
							break;
						}
						// actCnt restarts at zero to count attack-loop frames.
						actCnt = 0;
						fz = (int)STA_VALUE.STA_ATTACK_LOOP;
					}
					break;
				case (int)STA_VALUE.STA_ATTACK_LOOP:
					actCnt++;
					// A volley fires every attackInterval frames. With the defaults 15 and 120,
					// that is 8 volleys, the last on the frame the attack ends.
					if ((actCnt % attackInterval) == 0) {
						GameObject bulletArr;
						CarubuncoCorn corn;
						Vector3 pos = actionPosition;
						float ang;
						float startAngle, space;
						float length;
						pos.y += 12;
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							startAngle = -160;
							pos.x -= 5;
							break;
						default:
							startAngle = -100;
							pos.x += 5;
							break;
						}
						// Each corn gets an angle of startAngle plus a multiple of 5 degrees and a
						// speed of CornSpeed * (r + 1) / 5. Facing left with a roll of 4 gives
						// -160 + 20 = -140 degrees, and r = 2 at CornSpeed 5 gives 3; i % 3 cycles
						// 0, 1, 2.
						int cornsL = getRandom (corns) + 1;
						for (int i = 0; i < cornsL; i++) {
							bulletArr = GameObject.Instantiate( BulletPrefab, pos, Quaternion.identity ) as GameObject;
							corn = bulletArr.GetComponent<CarubuncoCorn>();
							space = 5f * getRandom (17);
							ang = (startAngle + space) / 180.0f * Mathf.PI;
							length = CornSpeed * ((float) (getRandom (5) + 1)) / 5.0f;
							corn.setBulletParameter (CornPower, i % 3, length, ang);
							corn.initTask (corn.taskLayerNo);
						}
					}
					// On finishing, actCnt takes the cool-down and the attack animation is
					// replayed from its current frame with the setting the turn animations use.
					// Forcing an update shows at once whether it has already ended; if so walking
					// resumes now, else STA_TURN_END waits for it.
					if (actCnt >= attackFrames) {
						actCnt = coolDown;
						fz = (int)STA_VALUE.STA_TURN_END;
						int cf = bodySS.getCurrentFrameNo();
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							bodySS.setAnime( atkLId, 1, cf, Speed );
							break;
						case ObjectDirection.RIGHT:
							bodySS.setAnime( atkRId, 1, cf, Speed );
							break;
						}
						bodySS.forceUpdate();
						bodySS.resetForceUpdateFlag();
						if( bodySS.AnimeEndFlag ){
							startWalking ();
						}else{
							fz = (int)STA_VALUE.STA_TURN_END;
						}
					}
					break;
				case (int)STA_VALUE.STA_TURN_END:
					if (bodySS.AnimeEndFlag) {
						startWalking ();
					}
					break;
				}
				break;
			// Landing from a fall, or arriving from any other mode, resumes walking.
			case LocationMode.FALL:
				startWalking ();
				break;
                default:
                    startWalking();
                    break;
			}
			break;
		case LocationMode.FALL:
			// Only the first frame after leaving the ground calls startFalling; further falling
			// frames change nothing.
			switch( preLocMode ){
			case LocationMode.GROUND:
				startFalling ();
				break;
			}
			break;
                default:
                    // Any other locMode, such as JUMP, is forced to FALL.
                    locMode = LocationMode.FALL;
                    break;
		}
		return true;
	}
	
	/// <summary>
	/// Moves fz to deadSta once HP is below one, unless fz is already at or past deadSta.
	/// </summary>
	public override bool groundBack ()
	{
		if (nowHp < 1 && fz < deadSta) {
			fz = deadSta;
		}
		return true;
	}
	
	/// <summary>
	/// Drops the container reference before the base cleanup.
	/// </summary>
	public override void Final ()
	{
		bodySS = null;
		base.Final ();
	}
}
