/*
 * Runs an enemy that jumps between marked floor spots, shoots fire bullets, dashes, fires a laser,
 * drives three beam bases on its tail and warps, all from one per-frame state machine in
 * groundFirst keyed on locMode and the fz sub-state. resetParameter scales attack values by
 * difficulty. groundInit builds the sprite containers, beam bases, charge effect and beam sound
 * once, and resetActionCharacter then picks the unlocked attacks from ratatoskLevel and the game
 * level. The start* and warp* helpers set a clip and the next fz value, and groundFirst moves on
 * when that clip ends. Jump and warp destinations come from floorPositions through setJumpTarget
 * and searchNextTargetFloor, which both write warpTarget, and defeat runs through groundBack, a
 * death clip and a last warp that ends the task.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

/// <summary>
/// Inspector fields come in base/hardest pairs per attack. Private fields hold the resolved values,
/// the joint objects and the animation indices, plus counters and flags that the state machine in
/// groundFirst shares with the start* helpers.
/// </summary>
public class Ratatosk : GroundCharacter {
	/// <summary>
	/// Each base* value pairs with the hardest* field of the same attack, and resetParameter passes
	/// both to getLevelModValue to get the value used for the current run.
	/// </summary>
	public int BaseFireAtk		=  4;
	public int baseDashPower	=  8;
	public int baseBeamPower	=  4;
	public int baseLaserPower	= 16;
	public float baseDashSpeed		= 16.0f;
	public float baseBeamBaseSpeed	=  1.0f;
	public float baseBeamSpeed		=  1.0f;
	public float baseLaserSpeed		=  1.0f;
	public int HardestFireAttack	= -1;
	public int hardestDashPower		= -1;
	public int hardestBeamPower		= -1;
	public int hardestLaserPower	= -1;
	public float hardestDashSpeed		= -1;
	public float hardestBeamBaseSpeed	= -1;
	public float hardestBeamSpeed		= -1;
	public float hardestLaserSpeed		=  1.0f;
	[Tooltip("ワープ先ターゲットにするための空GameObject")]
	public GameObject[] floorPositions;
	/// <summary>
	/// Prefabs: the fire bullet is spawned per shot, the beam base three times at init, the charge
	/// effect once, the laser on every frame of fz 8, the dash effect every third dash frame, and
	/// the beam sound once as a child of this object.
	/// </summary>
	public GameObject FireBulletObject	=  null;
	public GameObject BeamBaseObject	=  null;
	public GameObject ChageEfxObject	=  null;
	public GameObject LaserPrefab		=  null;
	public GameObject dashEfxPrefab		=  null;
	public GameObject beamSePrefab		=  null;
	[Tooltip("ハイパーモード基準レベル。ラタトスクはハイパーモードになると次レベルの攻撃が開放されます。")]
	public int hyperModeDifficulty = 5;
	[Tooltip("ラタトスクのレベルです。０から４まで")]
	public int ratatoskLevel = 0;
	[Tooltip("これにチェックが入っていると撃破後撤退演出になります。")]
	public bool escapeMode	= true;
	private float walkSpeed; // 地上移動速度
	/// <summary>
	/// Snapshot of bodyAttackPower taken in resetParameter; a dash swaps in dashPow, and this value
	/// is restored when the dash stops.
	/// </summary>
	private int basePow = 0;
	private int beamPow = 0;
	private int dashPow = 0;
	private int laserPow = 0;
	private float beamBaseSpd = 0.0f;
	private float beamSpd =  0.0f;
	private float dashSpd =  0.0f;
	private float laserSpd =  0.0f;
	/// <summary>
	/// SSContainers[0] and [1]. The head is rooted on the body and rejoined at the neck joint at
	/// the end of every groundFirst frame.
	/// </summary>
	private SpriteStudioContainer headSS;
	private SpriteStudioContainer bodySS;
	/// <summary>
	/// Looked up by name in initMySSStatus. The tail joints carry the beam bases, the jewel carries
	/// the charge effect, the laser joint spawns and aims lasers, and the fire joint aims fire
	/// bullets.
	/// </summary>
	private GameObject jointNeck2Body	= null;
	private GameObject jointBody2Neck	= null;
	private GameObject jointTail1		= null;
	private GameObject jointTail2		= null;
	private GameObject jointTail3		= null;
	private GameObject jointJewel		= null;
	private GameObject jointLaser		= null;
	private GameObject fireTargetObj	= null;
	/// <summary>
	/// Indices into the body container's animation list. Where no R lookup exists, the code plays
	/// the right-facing clip at index + 1, so each such R clip must follow its L clip in the list.
	/// </summary>
	private int anm_preFire;
	private int anm_fireL;
	private int anm_fireR;
	private int anm_preDash;
	private int anm_dashL;
	private int anm_dashR;
	private int anm_laserCharge;
	private int anm_laserL1;
	private int anm_laserL2;
	private int anm_laserR1;
	private int anm_laserR2;
	private int anm_laserEnd;
	private int anm_deadL;
	private int anm_deadR;
	private int anm_preDead;
	private int anm_preJump;
	private int anm_endJump;
	private int anm_wait;
	private int anm_fJumpStart;
	private int anm_fJump;
	private int anm_bJumpStart;
	private int anm_bJump;
	private int anm_Fall;
	/// <summary>
	/// Shared counter: idle frames before fire is allowed in ground fz 0, remaining laser passes in
	/// fz 7/8, and dash trail and recovery frames in AIR.
	/// </summary>
	private int headCount   = 0;
	/// <summary>
	/// Set to jumpWait in startWait and reused in startLanding to hold a sound handle before it is
	/// released.
	/// </summary>
	private int actionCount = 0;
	/// <summary>
	/// Both derive from Speed in groundInit: Speed 5 gives 20 and 40, Speed 4 gives 30 and 60.
	/// </summary>
	private int jumpWait = 0;
	private int fallWait = 0;
	/// <summary>
	/// Foot-independent y recorded at jump start; the FLY default branch switches to EXFALL once
	/// the body is 20 below it.
	/// </summary>
	private float baseY = 0.0f;
	private float baseZ = 0.0f;
	/// <summary>
	/// Screen bands computed once in groundInit. With ViewLeft 0, CameraX 200 and ViewRight 400
	/// they come out as left_limit 80, left_side 130, right_side 270 and right_limit 320, so the
	/// order is left_limit &lt; left_side &lt; centre &lt; right_side &lt; right_limit.
	/// </summary>
	private float x_center	= 0;
	private float y_center	= 0;
	private float left_limit	= 0;
	private float right_limit	= 0;
	private float left_side		= 0;
	private float right_side	= 0;
	/// <summary>
	/// Chooses the back-jump or front-jump clips in the crouch-end launch and in
	/// startJumpFallMotion.
	/// </summary>
	private bool backFlag	= false;
	/// <summary>
	/// The *Active flags say which attacks the current level unlocks. The *On flags below are
	/// moment-to-moment readiness, and an attack needs both.
	/// </summary>
	private bool fireActive	= false;
	private bool beamActive	= false;
	private bool dashActive	= false;
	private bool laserActive	= false;
	private bool warpActive		= false;
	private bool fireOn		= false;
	private bool beamOn		= false;
	private bool dashOn		= false;
	private bool laserOn		= false;
	private bool warpOn		= false;
	/// <summary>
	/// Selects follow-up behaviour. 0 is normal, 1 plays the death sequence after the next wait, 2
	/// and 3 chain into a laser from startWait (3 also fires three passes and picks warp floors
	/// differently), and 4 ends the task in searchNextTargetFloor.
	/// </summary>
	private int eventMode = 0;
	/// <summary>
	/// True from warpOut/warpIn until the warp-in fade finishes. While set, Hit discards damage,
	/// damage colour recovery is skipped, and FLY applies neither gravity nor spin.
	/// </summary>
	private bool inWarp		= false;
	/// <summary>
	/// Doubles as the jump landing point. FLY clamps x so the body never passes warpTarget.x, and
	/// snaps to it on the way down.
	/// </summary>
	private Vector3 warpTarget;
	private float leftLimit = 0;
	private float rightLimit = 0;
	private int warpTargetCnt = 0;
	/// <summary>
	/// Spin angle in degrees, kept in the range -180 to 180 by wrapping after each 25-degree step.
	/// </summary>
	private float jumpRot = 0.0f;
	/// <summary>
	/// Counts jumps since the last dash, laser or warp. startLanding sets warpOn once it exceeds 2,
	/// that is, on landing from the third jump.
	/// </summary>
	private int jumpCount = 0;
	/// <summary>
	/// Set to 3 only at the default level in hyper mode. warpOut copies it into eventMode, so
	/// arriving from a warp fires a three-pass laser.
	/// </summary>
	private int warpLaserMode = 0;
	private RatatoskBeamBaseScript[] beamBase = null;
	private RatatoskLaserCharge chargeEfx = null;
	/// <summary>
	/// Launch velocities computed by setJumpTarget and applied when the crouch clip ends in ground
	/// fz 1/2.
	/// </summary>
	private float target_vSpd = 0;
	private float target_hSpd = 0;
	/// <summary>
	/// Spawn position raised by half the height, the same foot-to-centre offset applied to floor
	/// markers elsewhere.
	/// </summary>
	private Vector3 initLandingPosition;
	/// <summary>
	/// Latch so the defeat handling in groundBack runs once.
	/// </summary>
	private bool ko = false;
	/// <summary>
	/// 68. height drops to 36 during a dash and is restored from this when dash recovery ends.
	/// </summary>
	private float baseHeight;
	private EnvSEPlayer beamSe;


	/// <summary>
	/// Resolves difficulty-scaled values only when the base reset succeeds. A false result makes
	/// resetActionCharacter call taskOut.
	/// </summary>
	protected override bool resetParameter() {
		if (base.resetParameter()) {
			// weaponAttackPower is the fire bullet power handed to RatatoskFire.
			weaponAttackPower	= getLevelModValue(     BaseFireAtk,   HardestFireAttack);
			beamPow				= getLevelModValue(  baseBeamPower,   hardestBeamPower);
			beamSpd				= getLevelModValue(   baseBeamSpeed,    hardestBeamSpeed);
			dashPow				= getLevelModValue(  baseDashPower,   hardestDashPower);
			dashSpd				= getLevelModValue(  baseDashSpeed,    hardestDashSpeed);
			beamBaseSpd			= getLevelModValue(baseBeamBaseSpeed,    hardestBeamBaseSpeed);
			laserPow			= getLevelModValue( baseLaserPower,   hardestLaserPower);
			laserSpd			= getLevelModValue( baseLaserSpeed,    hardestLaserSpeed);
			// Taken after base.resetParameter so the restore value matches the freshly reset body
			// power.
			basePow				= bodyAttackPower;
			return true;
		}
		return false;
	}

	public override void groundInit() {
		// Stored in baseHeight so the dash can shrink height and restore it later.
		height =(baseHeight = 68);
		width = 20;
		roofCheckActive = false;
		setCenterHeightMode(1);
		walkSpeed		= 1 * Speed;
		// A lower Speed lengthens the waits; see the worked values on the field.
		jumpWait = (int)(20 + (10 * (5 - Speed)));
		fallWait = (int)(40 + (20 * (5 - Speed)));
		preLocMode = GroundCharacter.LocationMode.FLY;
		actionCount		= 0;
		// setJumpTarget divides launch speed by this to get frame counts, and FLY subtracts it
		// from vSpeed once per frame.
		gravity = 0.25f;
		baseZ			= transform.position.z;
		pl = sys.getPlayer();
		headSS = SSContainers[0];
		bodySS = SSContainers[1];
		// The head is attached to the body so both move as one sprite; joint alignment happens in
		// groundFirst.
		headSS.setTargetRoot(bodySS);
		headSS.startColorBlend();
		bodySS.startColorBlend();
		headSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		bodySS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		// Additive blending starts with zero colour components, leaving the sprites unchanged. The
		// warps push the colour to white and back.
		headSS.setColor(1, 0, 0, 0);
		bodySS.setColor(1, 0, 0, 0);

		// Computed once from the camera here and then used by the ground jump decisions.
		x_center		= myView.CameraX;
		y_center		= myView.CameraY;
		left_limit		= myView.ViewLeft  + ((x_center - myView.ViewLeft)  * 0.4f);
		right_limit		= myView.ViewRight - ((myView.ViewRight - x_center) * 0.4f);
		left_side		= myView.ViewLeft  + ((x_center - myView.ViewLeft)  * 0.65f);
		right_side		= myView.ViewRight - ((myView.ViewRight - x_center) * 0.65f);

		// Must run before any reset, because the joints it fetches are bound to the beam bases and
		// the animation indices drive every state.
		initMySSStatus();

		// Three beam bases are spawned once and reused across resets; resetActionCharacter binds
		// them to the tail joints only when beams are unlocked.
		beamBase		= new RatatoskBeamBaseScript[3];
		beamBase[0]		= Instantiate(BeamBaseObject, startPosition,Quaternion.identity).GetComponent<RatatoskBeamBaseScript>();
		beamBase[0].initTask();
		beamBase[1]		= Instantiate(BeamBaseObject, startPosition,Quaternion.identity).GetComponent<RatatoskBeamBaseScript>();
		beamBase[1].initTask();
		beamBase[2]		= Instantiate(BeamBaseObject, startPosition,Quaternion.identity).GetComponent<RatatoskBeamBaseScript>();
		beamBase[2].initTask();

		chargeEfx		= Instantiate(ChageEfxObject, startPosition,Quaternion.identity).GetComponent<RatatoskLaserCharge>();
		chargeEfx.initTask();

		// Level 1 and above drop onto this point after reset, through warpTarget.
		initLandingPosition = transform.position;
		initLandingPosition.y += (height * 0.5f);
		// Keeps nowHp positive so the first resetActionCharacter takes the reset branch.
		nowHp = 1;

		// Created as a child so the sound follows the body; its loop is started in laser fz 7 and
		// removed when the laser ends or on reset.
		beamSe = Instantiate(beamSePrefab, gameObject.transform).GetComponent<EnvSEPlayer>();
		beamSe.forceInit();
	}

	public override void resetActionCharacter(bool total_reset){
		if (total_reset) {
			// A total reset revives a defeated instance. Without it, nowHp <= 0 leads straight to
			// taskOut below.
			nowHp = 1;
		}
		// Stops any charge effect and beam loop left from a previous run before either branch
		// runs.
		chargeEfx.endChargeEfx();
		beamSe.removeLoop();
		if (nowHp > 0) {
			if (resetParameter()) {
				// Undo any warp stretch, since warps set the scale to values such as 0.1 by 10.
				Vector3 scl = gameObject.transform.localScale;
				scl.x = 1; scl.y = 1; scl.z = 1;
				gameObject.transform.localScale = scl;
				headCount   = 0;
				ko = false;
				
				headSS.setAnimeActive(true);
				headSS.setColor(1, 0, 0, 0);
				bodySS.setAnimeActive(true);
				bodySS.setColor(1, 0, 0, 0);
				
				zDrawOffset		= getFrontZOffset();
				// Every level starts in FLY, which is what lets level 1 and above fall in and
				// level 0 start with a warp.
				locMode			= preLocMode	= LocationMode.FLY;
				MoveDirection	= InitDirection;
				hSpeed		= 0;
				vSpeed		= 0;
				actionPosition  = startPosition;
				baseY			= actionPosition.y;
				// Landing point for the initial fall of level 1 and above.
				warpTarget.x	= initLandingPosition.x;
				warpTarget.y	= initLandingPosition.y;
				warpTarget.z	= initLandingPosition.z;
				transform.position = startPosition;
				inWarp			= false;
				leftLimit		= myView.LimitLeft  + (width * 0.5f);
				rightLimit		= myView.LimitRight - (width * 0.5f);
				eventMode		= 0;
				// The warp floor search only looks at indices below this count.
				warpTargetCnt	= floorPositions.Length;
				jumpCount		= 0;
				warpLaserMode	= 0;
				warpOn			= false;
				jumpRot			= 0.0f;
				// Level n always has the first n attacks in the order fire, dash, beam, laser;
				// hyper mode adds the next one, and at the default level it adds warping.
				switch (ratatoskLevel) {
				case 0:
					backFlag		= false;
					// Level 0 arrives by warp: fz 111 makes the first FLY frame call warpIn with
					// warpTarget at the current position.
					inWarp			= true;
					groundReset();
					locMode = preLocMode = GroundCharacter.LocationMode.FLY;
					warpTarget		= actionPosition;
					fz				= 111;
					beamActive		= false;
					dashActive		= false;
					laserActive		= false;
					warpActive		= false;
					warpOn			= true;
					if (hyperModeDifficulty <= sys.getGameLevel()) {
						fireActive		= true;
					} else {
						fireActive		= false;
					}
					// Casts start 30 below LimitTop. The hit for leftLimit is moved in by half the
					// width, and the one for rightLimit likewise, when each cast hits within 300.
					Vector3 start = actionPosition;
					start.y = myView.LimitTop - 30;
					RaycastHit hit;
					if (L2Math.MyRayCast(ref start, 3, out hit, 300, true)) {
						leftLimit = hit.point.x + (width * 0.5f);
					}
					if (L2Math.MyRayCast(ref start, 1, out hit, 300, true)) {
						rightLimit = hit.point.x - (width * 0.5f);
					}
					break;
				case 1: 
					// Changes startPosition itself, so later resets also start above the view.
					// With fz 0 in FLY and vSpeed 0, gravity turns the next frame into the falling
					// clip, and FLY fz 1 snaps the body onto initLandingPosition.
					startPosition.y = actionPosition.y = myView.ViewTop + 40;
					backFlag		= true;
					fz				= 0;
					fireActive		= true;
					beamActive		= false;
					laserActive		= false;
					warpActive		= false;
					if (hyperModeDifficulty <= sys.getGameLevel()) {
						dashActive		= true;
					} else {
						dashActive		= false;
					}
					break;
				case 2: 
					startPosition.y = actionPosition.y = myView.ViewTop + 40;
					backFlag		= true;
					fz				= 0;
					fireActive		= true;
					dashActive		= true;
					laserActive		= false;
					warpActive		= false;
					if (hyperModeDifficulty <= sys.getGameLevel()) {
						beamActive		= true;
					} else {
						beamActive		= false;
					}
					break;
				case 3: 
					startPosition.y = actionPosition.y = myView.ViewTop + 40;
					backFlag		= true;
					fz				= 0;
					fireActive		= true;
					dashActive		= true;
					beamActive		= true;
					warpActive		= false;
					if (hyperModeDifficulty <= sys.getGameLevel()) {
						laserActive	= true;
					} else {
						laserActive		= false;
					}
					break;
				default:
					startPosition.y = actionPosition.y = myView.ViewTop + 40;
					backFlag		= true;
					fz				= 0;
					fireActive		= true;
					dashActive		= true;
					beamActive		= true;
					laserActive		= true;
					if (hyperModeDifficulty <= sys.getGameLevel()) {
						warpActive	= true;
						warpLaserMode= 3;
					} else {
						warpActive		= false;
					}
					break;
				}

				// The bases get a tail joint, their index 0 to 2, power and speeds, then are
				// reset. Without beams they stay unbound and startWait never activates them.
				if (beamActive) {
					beamBase[0].setParentObject(this, jointTail1, 0, beamPow, beamSpd, beamBaseSpd);
					beamBase[1].setParentObject(this, jointTail2, 1, beamPow, beamSpd, beamBaseSpd);
					beamBase[2].setParentObject(this, jointTail3, 2, beamPow, beamSpd, beamBaseSpd);
					
					beamBase[0].resetBeamBase();
					beamBase[1].resetBeamBase();
					beamBase[2].resetBeamBase();
				}
				
				fireOn		= false;
				dashOn		= false;
				beamOn		= false;
				laserOn		= false;
				// Only fz 0 sets a wait clip here; level 0 gets its clip from warpIn.
				if (fz == 0) {
					switch (MoveDirection) {
					case ObjectDirection.LEFT:
						headSS.setAnime(anm_wait, 0, 0, Speed);
						bodySS.setAnime(anm_wait, 0, 0, Speed);
						break;
					case ObjectDirection.RIGHT:
						headSS.setAnime(anm_wait + 1, 0, 0, Speed);
						bodySS.setAnime(anm_wait + 1, 0, 0, Speed);
						break;
					}
				}
			
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}

	/// <summary>
	/// Indices are read from the body container but also passed to headSS.setAnime, so both
	/// containers' animation lists must line up.
	/// </summary>
	private void initMySSStatus() {
		anm_preFire		= bodySS.getAnimeIndexNo("firePreL");
		anm_fireL		= bodySS.getAnimeIndexNo("fireL");
		anm_fireR		= bodySS.getAnimeIndexNo("fireR");
		anm_preDash		= bodySS.getAnimeIndexNo("dashPreL");
		anm_dashL		= bodySS.getAnimeIndexNo("dashL");
		anm_dashR		= bodySS.getAnimeIndexNo("dashR");
		anm_laserCharge	= bodySS.getAnimeIndexNo("laserPreL");
		anm_laserL1		= bodySS.getAnimeIndexNo("laserL");
		anm_laserL2		= bodySS.getAnimeIndexNo("laserL2");
		anm_laserR1		= bodySS.getAnimeIndexNo("laserR");
		anm_laserR2		= bodySS.getAnimeIndexNo("laserR2");
		anm_laserEnd	= bodySS.getAnimeIndexNo("laserEndL");
		anm_deadL		= bodySS.getAnimeIndexNo("deadL");
		anm_deadR		= bodySS.getAnimeIndexNo("deadR");
		anm_preDead		= bodySS.getAnimeIndexNo("deadPreL");
		anm_preJump		= bodySS.getAnimeIndexNo("jumpPreL");
		anm_endJump		= bodySS.getAnimeIndexNo("jumpEndL");
		anm_fJumpStart	= bodySS.getAnimeIndexNo("jumpFrontL");
		anm_fJump		= bodySS.getAnimeIndexNo("jumpFrontEndL");
		anm_bJumpStart	= bodySS.getAnimeIndexNo("jumpBackL");
		anm_bJump		= bodySS.getAnimeIndexNo("jumpBackEndL");
		anm_wait		= bodySS.getAnimeIndexNo("waitL");
		anm_Fall		= bodySS.getAnimeIndexNo("fallL");

		jointNeck2Body	= headSS.getPartsJointObject("joint_neck");
		jointBody2Neck	= bodySS.getPartsJointObject("joint_neck");
		jointTail1		= bodySS.getPartsJointObject("joint_tail1");
		jointTail2		= bodySS.getPartsJointObject("joint_tail2");
		jointTail3		= bodySS.getPartsJointObject("joint_tail3");
		jointJewel		= bodySS.getPartsJointObject("joint_jew");
		jointLaser		= bodySS.getPartsJointObject("joint_laser");
		fireTargetObj	= headSS.getPartsJointObject("joint_fire");
	}

	/// <summary>
	/// Called when the warp-out stretch completes (FLY fz 101). It picks a destination and calls
	/// warpIn, except in eventMode 4, where it ends the task instead.
	/// </summary>
	private void searchNextTargetFloor() {
		Vector3 pos = pl.getPlayerPositon();
		Vector3 dst;
		switch (eventMode) {
		// Farthest floor by squared distance among those with player.y - floor.y > -10, meaning no
		// more than 10 above the player. If none qualifies, m stays 0 and index 0 is used.
		case 3:
			if (warpTargetCnt > 0) {
				int idx;
				idx = 0;
				dst = floorPositions[0].transform.position;
				float dstx = Mathf.Abs(pos.x - dst.x);
				float dsty = pos.y - dst.y;
				float max = dstx;
				float s;
				float m = 0;
				for (int i=0; i<warpTargetCnt; ++i) {
					dst = floorPositions[i].transform.position;
					dstx = Mathf.Abs(pos.x - dst.x);
					dsty = pos.y - dst.y;
					s = (dstx * dstx) + (dsty * dsty);
					if ((dsty > -10) && (m < s)) {
						idx = i;
						m = s;
					}
				}
				warpTarget = floorPositions[idx].transform.position;
			}
			break;
		// After the death clip: stops both animations, runs taskDead and leaves the scene without
		// warping back in.
		case 4:
			headSS.setAnimeActive(false);
			bodySS.setAnimeActive(false);
			taskDead();
			taskOut();
			return;
		// Farthest floor from the player over all markers, starting from index 0. With no markers,
		// warpTarget keeps the raised point warpOut set.
		default:
			if (warpTargetCnt > 0) {
				int idx;
				idx = 0;
				dst = floorPositions[0].transform.position;
				float dstx = pos.x - dst.x;
				float dsty = pos.y - dst.y;
				float max = (dstx * dstx) + (dsty * dsty);
				float s;
				for (int i=1; i<warpTargetCnt; ++i) {
					dst = floorPositions[i].transform.position;
					dstx = pos.x - dst.x;
					dsty = pos.y - dst.y;
					s = (dstx * dstx) + (dsty * dsty);
					if (s > max) {
						idx = i;
						max = s;
					}
				}
				warpTarget = floorPositions[idx].transform.position;
			}
			break;
		}
		// Markers sit at foot level while actionPosition is the body centre, so the target is
		// raised by half the height.
		warpTarget.y += (height * 0.5f);
		warpIn();
	}

	public bool isWarping {
		get {
			return inWarp;
		}
	}

	/// <summary>
	/// Entered after a landing clip, after the laser end clip and after the warp-in fade. It either
	/// idles, chains into a laser, or starts the death clip.
	/// </summary>
	private void startWait() {
		int idx = anm_wait;
		int s   = 0;
		int c   = 0;
		switch (eventMode) {
		default:
			break;
		// Normal idle turns the tail beams on, if they are unlocked.
		case 0:
			beamOn			= true;
			break;
		case 2:
		// Modes 2 and 3 go straight into a laser charge without idling.
		case 3:
			startLaser();
			return;
		// Death path: turns attacks off and plays the pre-death clip; fz 5 plays the dead clip
		// when it ends.
		case 1:
			beamOn			= false;
			laserOn			= false;
			idx				= anm_preDead;
			s				= 5;
			c				= 1;
			break;
		}
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			headSS.setAnime(idx, c, 0, Speed);
			bodySS.setAnime(idx, c, 0, Speed);
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime(idx + 1, c, 0, Speed);
			bodySS.setAnime(idx + 1, c, 0, Speed);
			break;
		}
		if ((beamActive == true) && (beamOn == true)) {
			playSE(73, 1, 1.2f);
			beamBase[0].setBeamBaseActive();
			beamBase[1].setBeamBaseActive();
			beamBase[2].setBeamBaseActive();
		}
		hSpeed = 0;
		vSpeed = 0;
		// fz becomes 0 (the ground decision state) or 5 for the death path.
		fz = s;
		actionCount = jumpWait;
	}

	/// <summary>
	/// Picks a landing marker for a jump toward dir, measured from the feet (posY), and sets
	/// target_hSpd/target_vSpd so the arc reaches it. Markers within squared distance 10 are
	/// ignored. The others fall into four nearest-per-bucket slots: fl above and ahead, bl above
	/// and behind, fr at or below and ahead, br at or below and behind.
	/// </summary>
	private void setJumpTarget(ObjectDirection dir){
		int fl = -1;
		int fr = -1;
		int bl = -1;
		int br = -1;
		float lf = 400000;
		float rf = 400000;
		float lb = lf;
		float rb = rf;
		Vector3 dst;
		float xd;
		float yd;
		float d;
		float posY = actionPosition.y - (height * 0.5f);
		switch (dir) {
		case ObjectDirection.LEFT:
			for (int i = 0; i < floorPositions.Length; ++i) {
				dst = floorPositions[i].transform.position;
				xd = dst.x - actionPosition.x;
				yd = dst.y - posY;
				d = (xd * xd) + (yd * yd);
				if (d > 10.0f) {
					if (yd > 0) {
						if (dst.x < actionPosition.x) {
							if (d < lf) {
								lf = d;
								fl = i;
							}
						} else {
							if (d < lb) {
								lb = d;
								bl = i;
							}
						}
					} else {
						if (dst.x < actionPosition.x) {
							if (d < rf) {
								rf = d;
								fr = i;
							}
						} else {
							if (d < rb) {
								rb = d;
								br = i;
							}
						}
					}
				}
			}
			break;
		case ObjectDirection.RIGHT:
			for (int i = 0; i < floorPositions.Length; ++i) {
				dst = floorPositions[i].transform.position;
				xd = dst.x - actionPosition.x;
				yd = dst.y - posY;
				d = (xd * xd) + (yd * yd);
				if (d > 10.0f) {
					if (yd > 0) {
						if (dst.x > actionPosition.x) {
							if (d < lf) {
								lf = d;
								fl = i;
							}
						} else {
							if (d < lb) {
								lb = d;
								bl = i;
							}
						}
					} else {
						if (dst.x > actionPosition.x) {
							if (d < rf) {
								rf = d;
								fr = i;
							}
						} else {
							if (d < rb) {
								rb = d;
								br = i;
							}
						}
					}
				}
			}
			break;
		}
		// Ahead wins over behind. With both ahead candidates, the one with the shorter horizontal
		// move is taken; with both behind candidates, the one farther back is taken; with equal x,
		// a player more than 20 above picks the fr/br candidate. With no candidate at all, the
		// result is an upward hop in place.
		if (fr < 0) {
			if (fl < 0) {
				if (br < 0) {
					if (bl < 0) {
						warpTarget.x = actionPosition.x;
						warpTarget.y = posY;
						warpTarget.z = actionPosition.z;
						yd = 0;
						target_hSpd = 0;
						target_vSpd = 4;
						return;
					} else {
						warpTarget = floorPositions[bl].transform.position;
					}
				} else {
					if (bl < 0) {
						warpTarget = floorPositions[br].transform.position;
					} else {
						switch (dir) {
						case ObjectDirection.LEFT:
							if(floorPositions[br].transform.position.x > floorPositions[bl].transform.position.x) {
								warpTarget = floorPositions[br].transform.position;
							} else if (floorPositions[br].transform.position.x < floorPositions[bl].transform.position.x) {
								warpTarget = floorPositions[bl].transform.position;
							} else {
								if (pl.getPlayerPositon().y > actionPosition.y + 20) {
									warpTarget = floorPositions[br].transform.position;
								} else {
									warpTarget = floorPositions[bl].transform.position;
								}
							}
							break;
						case ObjectDirection.RIGHT:
							if(floorPositions[br].transform.position.x > floorPositions[bl].transform.position.x) {
								warpTarget = floorPositions[bl].transform.position;
							} else if (floorPositions[br].transform.position.x < floorPositions[bl].transform.position.x) {
								warpTarget = floorPositions[br].transform.position;
							} else {
								if (pl.getPlayerPositon().y > actionPosition.y + 20) {
									warpTarget = floorPositions[br].transform.position;
								} else {
									warpTarget = floorPositions[bl].transform.position;
								}
							}
							break;
						}
					}
				}
			} else {
				warpTarget = floorPositions[fl].transform.position;
			}
		} else {
			if (fl < 0) {
				warpTarget = floorPositions[fr].transform.position;
			} else {
				switch (dir) {
				case ObjectDirection.LEFT:
					if(floorPositions[fr].transform.position.x > floorPositions[fl].transform.position.x) {
						warpTarget = floorPositions[fr].transform.position;
					} else if (floorPositions[fr].transform.position.x < floorPositions[fl].transform.position.x) {
						warpTarget = floorPositions[fl].transform.position;
					} else {
						if (pl.getPlayerPositon().y > actionPosition.y + 20) {
							warpTarget = floorPositions[fr].transform.position;
						} else {
							warpTarget = floorPositions[fl].transform.position;
						}
					}
					break;
				case ObjectDirection.RIGHT:
					if(floorPositions[fr].transform.position.x > floorPositions[fl].transform.position.x) {
						warpTarget = floorPositions[fl].transform.position;
					} else if (floorPositions[fr].transform.position.x < floorPositions[fl].transform.position.x) {
						warpTarget = floorPositions[fr].transform.position;
					} else {
						if (pl.getPlayerPositon().y > actionPosition.y + 20) {
							warpTarget = floorPositions[fr].transform.position;
						} else {
							warpTarget = floorPositions[fl].transform.position;
						}
					}
					break;
				}
			}
		}
		// Downward target: a frame budget hv is picked from the drop, with vSpeed fixed at 2. A
		// drop of 40 gives hv 20, so an x gap of -60 gives target_hSpd -3.
		int hv = 1;
		d = warpTarget.y - posY;
		if (d < -0.1f) {
			yd = (d * -1);
			if (yd < 20) {
				hv = 12;
			} else if (yd < 34) {
				hv = 16;
			} else if (yd < 53) {
				hv = 20;
			} else if (yd < 75) {
				hv = 24;
			} else if (yd < 102) {
				hv = 28;
			} else if (yd < 132) {
				hv = 32;
			} else {
				hv = 36;
			}
			xd = warpTarget.x - actionPosition.x;
			if (hv > 0) {
				target_hSpd = xd / (float)hv;
			} else {
				target_hSpd = 0;
			}
			target_vSpd = 2;
		} else if (d > 0.1f) {
			if (d < 20) {
				target_vSpd = 3;
			} else if (d < 34) {
				target_vSpd = 4;
			} else if (d < 53) {
				target_vSpd = 5;
			} else if (d < 75) {
				target_vSpd = 6;
			} else if (d < 102) {
				target_vSpd = 7;
			} else if (d < 132) {
				target_vSpd = 8;
			} else {
				target_vSpd = 9;
			}
			xd = warpTarget.x - actionPosition.x;
			hv = (int)Mathf.Floor(target_vSpd / gravity);
			if (hv > 0) {
				target_hSpd = xd / (float)hv;
			} else {
				target_hSpd = 0;
			}
		} else {
			target_vSpd = 5;
			xd = warpTarget.x - actionPosition.x;
			hv = (int)Mathf.Floor(target_vSpd / gravity);
			if (hv > 0) {
				target_hSpd = xd / (float)hv;
			} else {
				target_hSpd = 0;
			}
		}
		// Raised to centre height to match actionPosition, which FLY compares and snaps against.
		warpTarget.y += (height * 0.5f);
	}

	/// <summary>
	/// Plays the crouch clip and aims in the facing direction. The caller then sets fz 1 or 2, so
	/// ground fz launches when the clip ends.
	/// </summary>
	private void startFrontJump() {
		++jumpCount;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			headSS.setAnime(anm_preJump, 1, 0, Speed);
			bodySS.setAnime(anm_preJump, 1, 0, Speed);
			setJumpTarget(ObjectDirection.LEFT);
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime(anm_preJump + 1, 1, 0, Speed);
			bodySS.setAnime(anm_preJump + 1, 1, 0, Speed);
			setJumpTarget(ObjectDirection.RIGHT);
			break;
		}
		hSpeed   = 0;
		vSpeed   = 0;
		backFlag = false;
		baseY    = transform.position.y;
		baseZ    = transform.position.z;
	}

	/// <summary>
	/// Same as a front jump but aimed opposite to the facing direction, and backFlag selects the
	/// back-jump clips.
	/// </summary>
	private void startBackJump() {
		baseY    = transform.position.y;
		baseZ    = transform.position.z;
		++jumpCount;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			headSS.setAnime(anm_preJump, 1, 0, Speed);
			bodySS.setAnime(anm_preJump, 1, 0, Speed);
			setJumpTarget(ObjectDirection.RIGHT);
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime(anm_preJump + 1, 1, 0, Speed);
			bodySS.setAnime(anm_preJump + 1, 1, 0, Speed);
			setJumpTarget(ObjectDirection.LEFT);
			break;
		}
		hSpeed   = 0;
		vSpeed   = 0;
		backFlag = true;
	}

	/// <summary>
	/// Used when the body leaves the ground without jumping (FALL or EXFALL seen while the previous
	/// mode was GROUND).
	/// </summary>
	private void startFall() {
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			headSS.setAnime(anm_Fall, 1, 0, Speed);
			bodySS.setAnime(anm_Fall, 1, 0, Speed);
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime(anm_Fall + 1, 1, 0, Speed);
			bodySS.setAnime(anm_Fall + 1, 1, 0, Speed);
			break;
		}
		hSpeed   = 0;
		vSpeed   = 0;
		backFlag = true;
	}

	/// <summary>
	/// First ground frame after any airborne mode. fz 3 waits for the landing clip and then calls
	/// startWait.
	/// </summary>
	private void startLanding() {
		fz = 3;
		int idx = 0;
		idx = anm_endJump;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			headSS.setAnime(idx, 1, 0, Speed);
			bodySS.setAnime(idx, 1, 0, Speed);
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime(idx + 1, 1, 0, Speed);
			bodySS.setAnime(idx + 1, 1, 0, Speed);
			break;
		}
		// Landing from the third jump since the last dash, laser or warp arms the warp.
		if (jumpCount > 2) {
			warpOn = true;
		}
		fireOn = false;
		// A laser may follow only after a landing. fireOn and headCount reset so fire again needs
		// 30 idle frames.
		laserOn = true;
		headCount   = 0;
		hSpeed = 0;
		vSpeed = 0;
		zDrawOffset = 0;
		// Clears the spin applied while airborne.
		gameObject.transform.localRotation = Quaternion.AngleAxis(0, Vector3.back);
		actionCount = getL2Core().seManager.playSE(gameObject, 159);
		getL2Core().seManager.releaseGameObjectFromPlayer(actionCount);
	}

	/// <summary>
	/// fz 6 plays the dash wind-up. Resetting jumpCount and warpOn means a dash delays the next
	/// warp by three jumps.
	/// </summary>
	private void startDash() {
		fz = 6;
		jumpCount = 0;
		warpOn = false;

		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			headSS.setAnime(anm_preDash, 1, 0, Speed);
			bodySS.setAnime(anm_preDash, 1, 0, Speed);
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime(anm_preDash + 1, 1, 0, Speed);
			bodySS.setAnime(anm_preDash + 1, 1, 0, Speed);
			break;
		}
	}

	/// <summary>
	/// fz 7 waits for the charge clip; the charge effect follows the jewel joint until the laser
	/// ends.
	/// </summary>
	private void startLaser() {
		fz = 7;
		jumpCount = 0;
		warpOn = false;

		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			headSS.setAnime(anm_laserCharge, 1, 0, Speed);
			bodySS.setAnime(anm_laserCharge, 1, 0, Speed);
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime(anm_laserCharge + 1, 1, 0, Speed);
			bodySS.setAnime(anm_laserCharge + 1, 1, 0, Speed);
			break;
		}

		chargeEfx.startChageEfx(jointJewel);
	}

	/// <summary>
	/// Only the head clip changes, so the body keeps its current clip; fz 4 fires when the head
	/// clip ends.
	/// </summary>
	private void startFireAttack() {
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			headSS.setAnime(anm_preFire, 1, 0, Speed);
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime(anm_preFire + 1, 1, 0, Speed);
			break;
		}
		headCount = 0;
		fz = 4;
	}

	/// <summary>
	/// backFlag, set by the jump starters, picks the back or front falling clip.
	/// </summary>
	private void startJumpFallMotion() {
		int idx = 0;
		if (backFlag) {
			idx = anm_bJump;
		} else {
			idx = anm_fJump;
		}
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			headSS.setAnime(idx, 1, 0, Speed);
			bodySS.setAnime(idx, 1, 0, Speed);
			break;
		case ObjectDirection.RIGHT:
			headSS.setAnime(idx + 1, 1, 0, Speed);
			bodySS.setAnime(idx + 1, 1, 0, Speed);
			break;
		}
	}


	/// <summary>
	/// Per-frame update. It applies boundary corrections, then runs the state for the current
	/// locMode and fz, and always returns true.
	/// </summary>
	public override bool groundFirst() {
		// Either of bits 0x02 or 0x08 of limitFlg adds hOver back into x.
		if ((limitFlg & 0x0a) != 0) {
			actionPosition.x += hOver;
		}
		// Runs the update unless bit 0x04 is set with vOver larger than the height; in that case
		// the task leaves through taskOut.
		if (((limitFlg & 0x04) != 0x04) || (this.vOver <= height)) {
			if ((nowHp > 0) && ((limitFlg & 0x01) == 1)) {
				actionPosition.y += this.vOver;
			}
			Vector3 target = pl.getPlayerPositon();
			switch (locMode) {
			case LocationMode.GROUND:
				if (preLocMode == LocationMode.GROUND) {
					switch (fz) {
					case 0:
						headCount++;
						// Positive when the player is below the feet, negative when above.
						float plhig = actionPosition.y - (height * 0.5f) - target.y;
						// Fire becomes available after 30 idle frames in this state.
						if (headCount > 30) {
							fireOn		= true;
						} else {
							fireOn		= false;
						}
						bool isWarp = warpOn && warpActive;
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							// Positive when the player is ahead (to the left). With warping armed,
							// a player closer than 60 or behind triggers the warp. The level
							// switch sets eventMode only for levels 0 and 4.
							float align = actionPosition.x - target.x;
							if (isWarp && align < 60) {
								switch (ratatoskLevel) {
								case 0:
									eventMode = 1;
									break;
								case 4:
									eventMode = 3;
									break;
								}
								warpOut();
							} else {
								// Player more than 70 ahead: a laser needs more than 120 and a
								// player not 30 or more below the feet. Otherwise a dash needs the
								// player within one height above to 20 below the feet, and a clear
								// box cast from the feet to 10 short of the player on layer mask
								// 8192u.
								if (align > 70) {
									if (laserOn && laserActive && (align > 120) && (plhig < 30)) {
										eventMode = 2;
										startLaser();
									} else {
										if (dashActive && (plhig > -height) && (plhig < 20)) {
											RaycastHit hit;
											Vector3 pos       = actionPosition;
											pos.y -= ((height * 0.5f) - 1);
											Vector3 startPos  = pos;
											startPos.x = target.x + 10;
											Vector3 boxDirWidth;
											boxDirWidth.x = 2;
											boxDirWidth.y = (height * 0.5f) - 0.5f;
											boxDirWidth.z = 1;
											if (L2Math.MyBoxCast(ref pos, ref startPos, ref boxDirWidth, out hit, true
												, 8192u)){
												dashOn		= false;
											} else {
												dashOn		= true;
											}
										} else {
											dashOn		= false;
										}
										if (dashOn) {
											startDash();
										} else if (fireOn && fireActive && (target.x < actionPosition.x)){
											startFireAttack();
										}
									}
								} else if (isWarp) {
									switch (ratatoskLevel) {
									case 0:
										eventMode = 1;
										break;
									case 4:
										eventMode = 3;
										break;
									}
									warpOut();
								} else if (align > 40) {
									if (actionPosition.x < left_side) {
										startBackJump();
										fz = 1;
									} else if (actionPosition.x > right_limit) {
										startFrontJump();
										fz = 2;
									} else {
										startBackJump();
										fz = 1;
									}
								} else if (align >= -6) {
									if (actionPosition.x < left_limit) {
										startBackJump();
										fz = 1;
									} else if (actionPosition.x < right_side) {
										startBackJump();
										fz = 1;
									} else {
										startFrontJump();
										if (actionPosition.x > left_side) {
											fz = 1;
										} else {
											fz = 2;
										}
									}
								} else if (align < -6) {
									if (actionPosition.x < left_limit) {
										startBackJump();
										fz = 1;
									} else {
										startFrontJump();
										fz = 2;
									}
									fz = 1;
								}
							}
							break;
						case ObjectDirection.RIGHT:
							// Mirror of the LEFT case, except that the laser needs the player more
							// than 100 ahead instead of 120.
							align = target.x - actionPosition.x;
							if (isWarp && align < 60) {
								switch (ratatoskLevel) {
								case 0:
									eventMode = 1;
									break;
								case 4:
									eventMode = 3;
									break;
								}
								warpOut();
							} else {
								if (align > 70) {
									if (laserOn && laserActive && (align > 100) && (plhig < 30)) {
										eventMode = 2;
										startLaser();
									} else {
										if (dashActive && (plhig > -height) && (plhig < 20)) {
											RaycastHit hit;
											Vector3 pos       = actionPosition;
											pos.y -= ((height * 0.5f) - 1);
											Vector3 startPos  = pos;
											startPos.x = target.x - 10;
											Vector3 boxDirWidth;
											boxDirWidth.x = 2;
											boxDirWidth.y = (height * 0.5f) - 0.5f;
											boxDirWidth.z = 1;
											if (L2Math.MyBoxCast(ref pos, ref startPos, ref boxDirWidth, out hit, true
												, 8192u)){
												dashOn		= false;
											} else {
												dashOn		= true;
											}
										} else {
											dashOn		= false;
										}
										if (dashOn) {
											startDash();
										} else if (fireOn && fireActive && (target.x > actionPosition.x)){
											startFireAttack();
										}
									}
								} else if (isWarp) {
									switch (ratatoskLevel) {
									case 0:
										eventMode = 1;
										break;
									case 4:
										eventMode = 3;
										break;
									}
									warpOut();
								} else if (align > 40) {
									if (actionPosition.x > right_side) {
										startBackJump();
										fz = 1;
									} else if (actionPosition.x < left_limit) {
										startFrontJump();
										fz = 2;
									} else {
										startBackJump();
										fz = 1;
									}
								} else if (align >= -6) {
									if (actionPosition.x > left_side) {
										startBackJump();
										fz = 1;
									} else {
										startFrontJump();
										if (actionPosition.x < right_side) {
											fz = 1;
										} else {
											fz = 2;
										}
									}
								} else if (align < -6) {
									if (actionPosition.x > right_limit) {
										startBackJump();
										fz = 1;
									} else {
										startFrontJump();
										fz = 2;
									}
									fz = 1;
								}
							}
							break;
						}
						break;
					// Crouch ended: launch with the speeds from setJumpTarget. fz 0 in FLY then
					// watches for the apex.
					case 1:
						if (bodySS.AnimeEndFlag) {
							int s;
							if (backFlag) {
								s = anm_bJumpStart;
								switch (MoveDirection) {
								case ObjectDirection.LEFT:
									hSpeed = target_hSpd;
									headSS.setAnime(s, 1, 0, Speed);
									bodySS.setAnime(s, 1, 0, Speed);
									break;
								case ObjectDirection.RIGHT:
									hSpeed = target_hSpd;
									headSS.setAnime(s + 1, 1, 0, Speed);
									bodySS.setAnime(s + 1, 1, 0, Speed);
									break;
								}
							} else {
								s = anm_fJumpStart;
								switch (MoveDirection) {
								case ObjectDirection.LEFT:
									hSpeed = target_hSpd;
									headSS.setAnime(s, 1, 0, Speed);
									bodySS.setAnime(s, 1, 0, Speed);
									break;
								case ObjectDirection.RIGHT:
									hSpeed = target_hSpd;
									headSS.setAnime(s + 1, 1, 0, Speed);
									bodySS.setAnime(s + 1, 1, 0, Speed);
									break;
								}
							}
							vSpeed = target_vSpd;
							jumpRot = 0.0f;
							jumpParticle.Play();
							fz = 0;
							locMode = LocationMode.FLY;
						}
						break;
					case 2:
						if (bodySS.AnimeEndFlag) {
							int s;
							if (backFlag) {
								s = anm_bJumpStart;
								switch (MoveDirection) {
								case ObjectDirection.LEFT:
									hSpeed = target_hSpd;
									headSS.setAnime(s, 1, 0, Speed);
									bodySS.setAnime(s, 1, 0, Speed);
									break;
								case ObjectDirection.RIGHT:
									hSpeed = target_hSpd;
									headSS.setAnime(s + 1, 1, 0, Speed);
									bodySS.setAnime(s + 1, 1, 0, Speed);
									break;
								}
							} else {
								s = anm_fJumpStart;
								switch (MoveDirection) {
								case ObjectDirection.LEFT:
									hSpeed = target_hSpd;
									headSS.setAnime(s, 1, 0, Speed);
									bodySS.setAnime(s, 1, 0, Speed);
									break;
								case ObjectDirection.RIGHT:
									hSpeed = target_hSpd;
									headSS.setAnime(s + 1, 1, 0, Speed);
									bodySS.setAnime(s + 1, 1, 0, Speed);
									break;
								}
							}
							vSpeed = target_vSpd;
							jumpRot = 0.0f;
							jumpParticle.Play();
							fz = 0;
							locMode = LocationMode.FLY;
						}
						break;
					case 3:
						if (bodySS.AnimeEndFlag) {
							startWait();
						}
						break;
					// Head pre-fire clip ended: the bullet aims from the fire joint at 20 above
					// the player and spawns 20 below the joint. fz 44 waits for the fire clip and
					// then restores the wait clip.
					case 4:
						if (headSS.AnimeEndFlag) {
							fz = 44;
							Vector3 aimPos = fireTargetObj.transform.position;
							float ang = Mathf.Atan2(target.y + 20 - aimPos.y, target.x - aimPos.x);
							aimPos.y -= 20;
							GameObject fo = Instantiate(FireBulletObject, aimPos, Quaternion.identity);
							RatatoskFire ratFire = fo.GetComponent<RatatoskFire>();
							ratFire.setBulletParameter(weaponAttackPower, Speed, ang);
							ratFire.initTask(5);
							getL2Core().seManager.releaseGameObjectFromPlayer(
								getL2Core().seManager.playSE(fo, 9, 0.7f, 0.8f));
							switch (MoveDirection) {
							case ObjectDirection.LEFT:
								headSS.setAnime(anm_fireL, 1, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								headSS.setAnime(anm_fireR, 1, 0, Speed);
								break;
							}
						}
						break;
					case 44:
						if (headSS.AnimeEndFlag) {
							fz = 0;
							switch (MoveDirection) {
							case ObjectDirection.LEFT:
								headSS.setAnime(anm_wait, 0, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								headSS.setAnime(anm_wait + 1, 0, 0, Speed);
								break;
							}
						}
						break;
					// Pre-death clip ended: play the dead clip, drop the item, and warp out with
					// eventMode 4 so searchNextTargetFloor ends the task.
					case 5:
						if (bodySS.AnimeEndFlag) {
							switch (MoveDirection) {
							case ObjectDirection.LEFT:
								headSS.setAnime(anm_deadL, 0, 0, Speed);
								bodySS.setAnime(anm_deadL, 0, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								headSS.setAnime(anm_deadR, 0, 0, Speed);
								bodySS.setAnime(anm_deadR, 0, 0, Speed);
								break;
							}
							zDrawOffset		= getFrontZOffset();
							if (dropitem != null) {
								dropitem.popDropItem();
							}
							eventMode = 4;
							warpOut();
						}
						break;
					// Wind-up ended: the dash runs in AIR mode with a lower height and dashPow as
					// body damage until a wall stops it.
					case 6:
						if (bodySS.AnimeEndFlag) {
							fz = 0;
							locMode = LocationMode.AIR;
							vSpeed = 0;
							turnParticle.Play();
							headCount = 0;
							switch (MoveDirection) {
							case ObjectDirection.LEFT:
								hSpeed = -dashSpd;
								headSS.setAnime(anm_dashL, 0, 0, Speed);
								bodySS.setAnime(anm_dashL, 0, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								hSpeed = dashSpd;
								headSS.setAnime(anm_dashR, 0, 0, Speed);
								bodySS.setAnime(anm_dashR, 0, 0, Speed);
								break;
							}
							height = 36;
							bodyAttackPower = dashPow;
							playSE(147, 1, 0.9f);
						}
						break;
					// Charge ended: eventMode 3 makes three laser passes, otherwise one. The beam
					// sound loop starts here.
					case 7:
						if (bodySS.AnimeEndFlag) {
							switch (eventMode) {
							case 3:
								headCount = 3;
								break;
							default:
								headCount = 1;
								break;
							}
							switch (MoveDirection) {
							case ObjectDirection.LEFT:
								headSS.setAnime(anm_laserL1, 1, 0, Speed);
								bodySS.setAnime(anm_laserL1, 1, 0, Speed);
								break;
							case ObjectDirection.RIGHT:
								headSS.setAnime(anm_laserR1, 1, 0, Speed);
								bodySS.setAnime(anm_laserR1, 1, 0, Speed);
								break;
							}
							beamSe.recoverLoop();
							beamSe.stop(false);
							beamSe.play(0, 0d);
							fz = 8;
						}
						break;
					// A laser spawns on every frame of this state at the laser joint, using the
					// joint's current rotation, so the shots follow the clip. Each clip end uses
					// up one pass, and repeat passes in eventMode 3 use the L2/R2 clips.
					case 8:
						RatatoskLaser laser = Instantiate(LaserPrefab, jointLaser.transform.position, Quaternion.identity).GetComponent<RatatoskLaser>();
						laser.initTask();
						laser.setParameters(MoveDirection, jointLaser.transform.rotation.eulerAngles.z, laserSpd, laserPow);
						if (bodySS.AnimeEndFlag) {
							--headCount;
							if (headCount > 0) {
								if (eventMode == 3) {
									switch (MoveDirection) {
									case ObjectDirection.LEFT:
										headSS.setAnime(anm_laserL2, 1, 0, Speed);
										bodySS.setAnime(anm_laserL2, 1, 0, Speed);
										break;
									case ObjectDirection.RIGHT:
										headSS.setAnime(anm_laserR2, 1, 0, Speed);
										bodySS.setAnime(anm_laserR2, 1, 0, Speed);
										break;
									}
								} else {
									switch (MoveDirection) {
									case ObjectDirection.LEFT:
										headSS.setAnime(anm_laserL1, 1, 0, Speed);
										bodySS.setAnime(anm_laserL1, 1, 0, Speed);
										break;
									case ObjectDirection.RIGHT:
										headSS.setAnime(anm_laserR1, 1, 0, Speed);
										bodySS.setAnime(anm_laserR1, 1, 0, Speed);
										break;
									}
								}
							} else {
								fz = 9;
								chargeEfx.endChargeEfx();
								beamSe.removeLoop();
								switch (MoveDirection) {
								case ObjectDirection.LEFT:
									headSS.setAnime(anm_laserEnd, 1, 0, Speed);
									bodySS.setAnime(anm_laserEnd, 1, 0, Speed);
									break;
								case ObjectDirection.RIGHT:
									headSS.setAnime(anm_laserEnd + 1, 1, 0, Speed);
									bodySS.setAnime(anm_laserEnd + 1, 1, 0, Speed);
									break;
								}
							}
						}
						break;
					// After the end clip, eventMode 0 makes startWait idle with the beams on.
					case 9:
						if (bodySS.AnimeEndFlag) {
							eventMode = 0;
							startWait();
						}
						break;
					}
				} else {
					// preLocMode is not GROUND, so this is the first frame after landing.
					startLanding();
				}
				break;
			case LocationMode.JUMP:
				break;
			case LocationMode.AIR:
				++headCount;
				// Dash trail: a shadow spawns on headCount 1, 4, 7 and so on, just behind in z.
				if ((headCount % 3) == 1) {
					Vector3 effPos = actionPosition;
					effPos.z += 0.1f;
					GameObject ratDash = Instantiate(dashEfxPrefab, effPos, Quaternion.identity);
					RatatoskShadow ratSD = ratDash.GetComponent<RatatoskShadow>();
					ratSD.initTask();
					ratSD.setDirection(MoveDirection);
				}
				switch (fz) {
				case 0:
					switch (MoveDirection) {
					case ObjectDirection.LEFT:
						// The dash stops at a limit (limitFlg 0x08 facing left, 0x02 facing right)
						// or on a collision (collHitFlag 0x08/0x04). A limit sets headCount to 30,
						// so recovery falls on the next frame. A collision shakes the screen by
						// dashSpd*0.2 (3.2 for speed 16) and waits about 30 frames.
						if ((limitFlg & 0x08) != 0) {
							actionPosition.x += hOver;
							fz = 1;
							bodyAttackPower = basePow;
							hSpeed = 0;
							headCount = 30;
						} else if ((collHitFlag & 0x08) != 0) {
							fz = 1;
							bodyAttackPower = basePow;
							Vector2 sw;
							sw.x = -dashSpd * 0.2f;
							sw.y = 0;
							Vector2 st;
							st.x = 0.75f;
							st.y = 0;
							sys.getL2SystemCore().screenController.setScreenShake(ref sw, ref st);
							hSpeed = 0;
							headCount = 0;
							playSE(159, 1, 0.88f);
						}
						break;
					case ObjectDirection.RIGHT:
						if ((limitFlg & 0x02) != 0) {
							actionPosition.x += hOver;
							fz = 1;
							bodyAttackPower = basePow;
							hSpeed = 0;
							headCount = 30;
						} else if ((collHitFlag & 0x04) != 0) {
							fz = 1;
							bodyAttackPower = basePow;
							Vector2 sw;
							sw.x = dashSpd * 0.2f;
							sw.y = 0;
							Vector2 st;
							st.x = 0.75f;
							st.y = 0;
							sys.getL2SystemCore().screenController.setScreenShake(ref sw, ref st);
							hSpeed = 0;
							headCount = 0;
							playSE(159, 1, 0.88f);
						}
						break;
					}
					break;
				// After recovery, the normal height returns and the body falls back to ground.
				case 1:
					if (headCount > 30) {
						height = baseHeight;
						locMode = LocationMode.FALL;
					}
					break;
				}
				break;
			case LocationMode.FLY:
				// During warps, gravity and spin are skipped so the scale and colour animation
				// control the motion.
				if (inWarp == false) {
					vSpeed -= gravity;
					if (vSpeed < terminalVelocity) {
						vSpeed = terminalVelocity;
					}
					if (hSpeed < 0) {
						jumpRot -= 25;
						jumpRot = jumpRot < -180.0f ? jumpRot + 360.0f : jumpRot;
					} else if (hSpeed > 0) {
						jumpRot += 25;
						jumpRot = jumpRot > 180.0f ? jumpRot - 360.0f : jumpRot;
					} else {
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							jumpRot -= 25;
							jumpRot = jumpRot < -180.0f ? jumpRot + 360.0f : jumpRot;
							break;
						case ObjectDirection.RIGHT:
							jumpRot += 25;
							jumpRot = jumpRot > 180.0f ? jumpRot - 360.0f : jumpRot;
							break;
						}
					}
					gameObject.transform.localRotation = Quaternion.AngleAxis(jumpRot, Vector3.back);
				}
				// The body never moves past the target x, so a jump cannot overshoot horizontally.
				if (hSpeed < 0) {
					if (actionPosition.x < warpTarget.x) {
						actionPosition.x = warpTarget.x;
					}
				} else if (hSpeed > 0) {
					if (actionPosition.x > warpTarget.x) {
						actionPosition.x = warpTarget.x;
					}
				}
				switch (fz) {
				// Near the apex (vSpeed below 1): turn toward the player and switch to the falling
				// clip.
				case 0:
					if (vSpeed < 1.0f) {
						fz = 1;
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							if (target.x > actionPosition.x) {
								MoveDirection = ObjectDirection.RIGHT;
							}
							break;
						case ObjectDirection.RIGHT:
							if (target.x < actionPosition.x) {
								MoveDirection = ObjectDirection.LEFT;
							}
							break;
						}
						startJumpFallMotion();
					}
					break;
				// On the way down, once below the target, snap onto it and hand over to FALL;
				// landing then runs startLanding.
				case 1:
					if (vSpeed < 0) {
						if (actionPosition.y < warpTarget.y) {
							hSpeed = 0;
							actionPosition.x = warpTarget.x;
							actionPosition.y = warpTarget.y;
							locMode = LocationMode.FALL;
							fz = 0;
						}
					}
					break;
				case 2:
					if (vSpeed < 0.25f) {
						fz = 3;
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							if (target.x > actionPosition.x) {
								MoveDirection = ObjectDirection.RIGHT;
							}
							break;
						case ObjectDirection.RIGHT:
							if (target.x < actionPosition.x) {
								MoveDirection = ObjectDirection.LEFT;
							}
							break;
						}
						startJumpFallMotion();
						locMode = LocationMode.FALL;
					}
					break;
				// Warp-in, step one: x scale grows by 0.1 and y scale shrinks by 1 per frame from
				// 0.1 by 10, while y eases 25% of the gap toward the target, about nine frames in
				// all. The clamp to exactly 1 is what lets the scl.x == 1 test start step two,
				// which fades the white from red 1 to 0 at 0.025 per frame (40 frames) and then
				// lands.
				case 100:
					Vector3 scl = gameObject.transform.localScale;
					if (scl.x == 1) {
						float cr = bodySS.red;
						cr -= 0.025f;
						if (cr < 0) {
							cr = 0.0f;
							locMode = preLocMode = LocationMode.GROUND;
							inWarp = false;
							startWait();
						}
						headSS.setColor(1, cr, cr, cr);
						bodySS.setColor(1, cr, cr, cr);
					} else {
						actionPosition.y += ((warpTarget.y - actionPosition.y) * 0.25f);
						float sx = scl.x + 0.1f;
						float sy = scl.y - 1;
						if (sx >= 1) {
							sx = 1;
							sy = 1;
							actionPosition.y = warpTarget.y;
						} else if (sy <= 1) {
							sy = 1;
						}
						scl.x = sx;
						scl.y = sy;
						transform.localScale = scl;
					}
					break;
				// Warp-out: the colour first ramps to white by 0.25 per frame, then the body
				// stretches (x -0.1, y +1 per frame) while rising toward warpTarget. When y scale
				// reaches 10, searchNextTargetFloor picks the next spot.
				case 101:
					float cg = bodySS.green;
					if (cg < 1) {
						cg += 0.25f;
						if (cg > 1) {
							cg = 1;
						}
						headSS.setColor(1, cg, cg, cg);
						bodySS.setColor(1, cg, cg, cg);
					} else {
						Vector3 sc = gameObject.transform.localScale;
						actionPosition.y += ((warpTarget.y - actionPosition.y) * 0.25f);
						float ss = sc.x - 0.1f;
						float sb = sc.y + 1;
						if (sb >= 10) {
							ss = 0.1f;
							sb = 10;
							actionPosition.y = warpTarget.y;
							searchNextTargetFloor();
						} else if (ss <= 0.1) {
							ss = 0.1f;
						}
						sc.x = ss;
						sc.y = sb;
						transform.localScale = sc;
					}
					break;
				// Level 0 start: warpIn runs on the first FLY frame.
				case 111:
					warpIn();
					break;
				case 255:
					if (actionPosition.y < myView.ViewTop - 40) {
						fz = 1;
					}
					break;
				// Any other fz: a drop of more than 20 below the jump start y becomes EXFALL.
				default:
					if (baseY - 20 > actionPosition.y) {
						locMode = LocationMode.EXFALL;
						fz = 0;
					}
					break;
				}
				break;
			case LocationMode.FALL:
			case LocationMode.EXFALL:
				// Leaving the ground without a jump plays the fall clip; otherwise the airborne
				// spin continues.
				if (preLocMode == LocationMode.GROUND) {
					startFall();
				} else {
					if (hSpeed < 0) {
						jumpRot -= 25;
						jumpRot = jumpRot < -180.0f ? jumpRot + 360.0f : jumpRot;
					} else if (hSpeed > 0) {
						jumpRot += 25;
						jumpRot = jumpRot > 180.0f ? jumpRot - 360.0f : jumpRot;
					} else {
						switch (MoveDirection) {
						case ObjectDirection.LEFT:
							jumpRot -= 25;
							jumpRot = jumpRot < -180.0f ? jumpRot + 360.0f : jumpRot;
							break;
						case ObjectDirection.RIGHT:
							jumpRot += 25;
							jumpRot = jumpRot > 180.0f ? jumpRot - 360.0f : jumpRot;
							break;
						}
					}
					gameObject.transform.localRotation = Quaternion.AngleAxis(jumpRot, Vector3.back);
				}
				break;
			}
			// Realigns the head to the body's neck after all movement for this frame.
			headSS.jointToOtherParts(jointNeck2Body, jointBody2Neck);
		} else {
			taskOut();
		}
		return true;
	}


	/// <summary>
	/// Begins the arrival: the body is placed at the target x, 5 heights above LimitTop (340 with
	/// height 68), stretched thin and white, and turned toward the player. fz 100 then drops it
	/// onto warpTarget and fades it.
	/// </summary>
	void warpIn() {
		Vector3 scl = gameObject.transform.localScale;
		scl.x = 0.1f;
		scl.y = 10;
		gameObject.transform.localScale = scl;
		headSS.setColor(1, 1, 1, 1);
		bodySS.setColor(1, 1, 1, 1);
		if (pl.getPlayerPositon().x < warpTarget.x) {
			MoveDirection = ObjectDirection.LEFT;
		} else {
			MoveDirection = ObjectDirection.RIGHT;
		}
		int anm = anm_wait;
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			break;
		case ObjectDirection.RIGHT:
			++anm;
			break;
		}
		actionPosition.x = warpTarget.x;
		actionPosition.y = myView.LimitTop + (height * 5);
		headSS.setAnime( anm, 0, 0, Speed);
		bodySS.setAnime( anm, 0, 0, Speed);
		playSE(192, 1, 1);
		inWarp		= true;
		fireOn		= false;
		laserOn		= false;
		locMode = preLocMode = LocationMode.FLY;
		fz = 100;
	}

	/// <summary>
	/// Begins the departure from the current spot toward the same height above LimitTop. eventMode
	/// 1 and 4 are kept for the death path; any other mode is replaced by warpLaserMode.
	/// </summary>
	private void warpOut() {
		inWarp		= true;
		warpTarget = actionPosition;
		warpTarget.y = myView.LimitTop + (height * 5);
		locMode = preLocMode = LocationMode.FLY;
		jumpCount = 0;
		warpOn = false;
		playSE(192, 0.8f, 0.9f);
		switch (eventMode) {
		case 1:
		case 4:
			break;
		default:
			eventMode = warpLaserMode;
			break;
		}
		fz = 101;
	}

	/// <summary>
	/// Called from searchNextTargetFloor in eventMode 4, just before taskOut.
	/// </summary>
	public override void taskDead() {
		eventActiveFlg |= 8;
		recoveryObj.startRecovery();
		if (shdowtask != null) {
			this.getShadowObject().pause(5);
		}
	}

	/// <summary>
	/// Skipped during warps so the base damage colour recovery does not write over the warp
	/// colours.
	/// </summary>
	protected override void recoverEnemyDamageColor() {
		if (inWarp) return;
		base.recoverEnemyDamageColor();
	}

	/// <summary>
	/// While warping, accumulated damage, hit, guard and shield totals are discarded and the base
	/// hit handling is skipped.
	/// </summary>
	public override void Hit() {
		if (inWarp) {
			totalDmg = 0;
			totalHit = 0;
			totalGuard = 0;
			totalShield = 0;
			hitResCount = 0;
			return;			
		}
		base.Hit();
	}

	/// <summary>
	/// When a hit drops HP below 1, the defeat is latched once: eventMode 1, laser off, effects
	/// stopped. On the ground it warps out at once and the warp back in leads through startWait
	/// into the death clip. In the air, the next landing reaches startWait the same way.
	/// </summary>
	public override bool groundBack() {
		if (somethingHit && (nowHp < 1)) {
			if (!ko) {
				eventMode = 1;
				ko = true;
				laserOn = false;
				chargeEfx.endChargeEfx();
				beamSe.removeLoop();
				if (locMode == LocationMode.GROUND) {
					warpOut();
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Releases references and colour blends before the base cleanup, which runs last.
	/// </summary>
	public override void Final() {
		FireBulletObject	= null;
		headSS.destroyColorBlend();
		bodySS.destroyColorBlend();
		headSS					= null;
		bodySS					= null;
		jointNeck2Body	= null;
		jointBody2Neck	= null;
		jointTail1		= null;
		jointTail2		= null;
		jointTail3		= null;
		jointJewel		= null;
		jointLaser		= null;
		fireTargetObj	= null;
		chargeEfx		= null;
		beamSe			= null;
		base.Final();
	}
}
