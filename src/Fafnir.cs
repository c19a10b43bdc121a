/*
 * Runs a boss enemy built from four SpriteStudio layers (head, neck, body, legs) that are
 * re-docked onto each other every frame and driven by a frame-by-frame state machine keyed by fz.
 * groundInit caches the containers, joints and animation indices once. resetActionCharacter then
 * derives level-scaled values and leaves the boss in state 0. groundFirst moves the camera, walks
 * the boss in from one of four corners, attacks with breath or fireballs, backs out and cycles to
 * the next corner. groundBack feeds damage back into that loop (mad mode, escape, death state 14),
 * while fireAction spawns the projectiles that the states request through fireSta.
 */
using UnityEngine;
using L2MobTask;

public class Fafnir : GroundCharacter
{

	/// <summary>
	/// Prefabs instantiated by fireAction, shotNeedle and the death state 14.
	/// </summary>
	public	GameObject	FireBressObject;
	public	GameObject	FireBallObject;
	public	GameObject	NeedleObject;
	[Space]
	public	GameObject	finalEffectObject;


	/// <summary>
	/// Base values, paired one to one with the hardest values below through getLevelModValue in
	/// resetParameter.
	/// </summary>
	public	int		baseFireBressPower = 1;
	public	float	baseFireBressSpeed = 1.0f;
	public	int		baseNeedlePower = 1;
	public	float	baseNeedleSpeed = 1.0f;
	public	int		baseFireBallPower = 1;
	public	float	baseFireBallSpeed = 1.0f;
	public	int		baseBallBounds = 2;
	public	int		baseEscapeDamage = 1;

	/// <summary>
	/// Read only by getLevelModValue together with the matching base value; the -1 defaults are
	/// passed through unchanged.
	/// </summary>
	public	int		hardestFireBressPower = -1;
	public	float	hardestFireBressSpeed = -1.0f;
	public	int		hardestNeedlePower = -1;
	public	float	hardestNeedleSpeed = -1.0f;
	public	int		hardestFireBallPower = -1;
	public	float	hardestFireBallSpeed = -1.0f;
	public int		hardestBallBounds = -1;
	public int		hardestEscapeDamage = -1;

	/// <summary>
	/// Fraction of nowHp at reset that triggers mad mode; with nowHp 100 and 0.2, madHp is 20.
	/// </summary>
	public	float	madModeHp = 0.2f;

	/// <summary>
	/// Game level at or above which hardMode is set; needles fire only in hardMode or madMode.
	/// </summary>
	public	int		hyperModeDifficulty = 5;

	private	SpriteStudioContainer	headSS;		// c[\XÌpbZ[Wðã¯éH[R._head.ssae
	private	SpriteStudioContainer	neckSS;		// ñÌpbZ[Wðã¯éH[R._neck.ssae
	private	SpriteStudioContainer	bodySS;		// Ì¹¿Ìpbðã¯éH[R._body.ssae};
	private	SpriteStudioContainer	legSS;		// r·èFH[R._leg.ssae

	/// <summary>
	/// Joint objects that dockAnimation uses to pin the neck to the body and the head to the neck;
	/// mouthJoint is the projectile spawn point.
	/// </summary>
	GameObject	h2njoint;
	GameObject	n2hjoint;
	GameObject	n2bjoint;
	GameObject	b2njoint;
	GameObject	n_j;
	GameObject	mouthJoint;


	int			bressPower;
	float		bressSpeed;
	int			needlePower;
	float		needleSpeed;
	int			ballPower;
	float		ballSpeed;
	int			escapeDamage;

	/// <summary>
	/// Animation indices looked up by name once; setAttackNeck, startBack and the walk states also
	/// use id + 1 and id + 2, so they rely on the container's animation order.
	/// </summary>
	int headOpenAnimeId;
	int headCloseAnimeId;
	int headOpenId;
	int headFireOnId;
	int headFireOffId;
	int haedFireActId;
	int headDamageId;
	int headDeadId;
	int headWaitId;
	int legBackId;
	int legWalkId;
	int legBackWaitId;
	int legDeadId;
	int legWaitId;
	int neckAtkInId;
	int neckAtkOutId;
	int neckDamageId;
	int neckDeadId;
	int neckWaitLId;
	int neckWaitRId;
	/// <summary>
	/// 0 or 1; selects which leg animation variant the next walk, back or dead animation uses.
	/// </summary>
	int legStance;	//  legSSÌÔ
	/// <summary>
	/// Neck attack step walked by setAttackNeck: 0 or 1 at the start, then 2 or 3, then 4 and 5
	/// alternating.
	/// </summary>
	int atkStance;
	int madHp;
	bool	hardMode;
	bool	madMode;

	BGScrollDynamicControll	dyScr;
	Vector3	startCameraPos;
	Vector3	targetCameraPos;
	float	baseHSpd;
	float	baseVSpd;
	float	moveH;
	float	moveV;
	int	actCount;
	/// <summary>
	/// Corner index 0 to 3 used by state 0; each finished retreat advances it modulo 4.
	/// </summary>
	int	atkMode;
	int	ttlDmg;
	int	faintCount;
	int	attackCount;
	int	walkWait;
	int	ballBounds;
	/// <summary>
	/// Sum of vSpeed over the current pass; compared with ±120 going in and ±180 backing out.
	/// </summary>
	float	totalMove;
	float	actSpd;
	/// <summary>
	/// Set by groundBack once ttlDmg reaches escapeDamage; polled in states 2, 4, 5 and 6.
	/// </summary>
	bool	escapeFlg;
	/// <summary>
	/// Sub-state of the attack in states 5 and 6; fireAction also writes 3 after a fireball.
	/// </summary>
	int		atkActivated;
	/// <summary>
	/// Which side the neck currently rests on (0 or 1); neckSwing flips it.
	/// </summary>
	int		neckLR;
	GameObject[]	ndlPoints;
	int				needleCnt;
	float			totalRed;
	float			totalAlpha;
	/// <summary>
	/// Projectile request: 1 breath, 2 fireball; fireAction consumes it and resets it to 0 the same
	/// frame.
	/// </summary>
	int				fireSta;
	/// <summary>
	/// Frames to pause in state 255 between passes; 60 normally, 40 after mad mode.
	/// </summary>
	int				nextWait;
	BossStageFinishEfx	finalEfx;


	//--------------------------------------------
	// ú»
	//--------------------------------------------
	public override void groundInit()
	{

		// Assumes SSContainers holds exactly head, neck, body, legs in this order.
		headSS = SSContainers[0];
		neckSS = SSContainers[1];
		bodySS = SSContainers[2];
		legSS = SSContainers[3];

		headSS.setAnimeActive( false );
		neckSS.setAnimeActive( false );
		bodySS.setAnimeActive( false );
		legSS.setAnimeActive( false );
		headSS.startColorBlend();
		neckSS.startColorBlend();
		bodySS.startColorBlend();
		legSS.startColorBlend();
		headSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		neckSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		bodySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		legSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		// Head, neck and legs follow the body container as their root.
		headSS.setTargetRoot( bodySS );
		neckSS.setTargetRoot( bodySS );
		legSS.setTargetRoot( bodySS );

		h2njoint = headSS.getPartsJointObject( "joint_head" );
		mouthJoint = headSS.getPartsJointObject( "joint" );
		n2hjoint = neckSS.getPartsJointObject( "joint_head" );
		n2bjoint = neckSS.getPartsJointObject( "joint_neck" );
		b2njoint = bodySS.getPartsJointObject( "joint_neck" );
		n_j = neckSS.getPartsJointObject( "n_j" );

		headOpenAnimeId = headSS.getAnimeIndexNo( "attackOpen" );
		headCloseAnimeId = headSS.getAnimeIndexNo( "attackClose" );
		headOpenId = headSS.getAnimeIndexNo( "attackOpenWait" );
		headFireOnId = headSS.getAnimeIndexNo( "attackFireStart" );
		headFireOffId = headSS.getAnimeIndexNo( "attackFireEnd" );
		haedFireActId = headSS.getAnimeIndexNo( "attackFireWait" );
		headDamageId = headSS.getAnimeIndexNo( "damage" );
		headDeadId = headSS.getAnimeIndexNo( "dead" );
		headWaitId = headSS.getAnimeIndexNo( "attackCloseWait" );

		neckAtkInId = neckSS.getAnimeIndexNo( "attackIn0" );
		neckAtkOutId = neckSS.getAnimeIndexNo( "attackOut0" );
		neckDamageId = neckSS.getAnimeIndexNo( "damageL" );
		neckDeadId = neckSS.getAnimeIndexNo( "dead" );
		neckWaitLId = neckSS.getAnimeIndexNo( "waitL" );
		neckWaitRId = neckSS.getAnimeIndexNo( "waitR" );

		legWaitId = legSS.getAnimeIndexNo( "wait1" );
		legWalkId = legSS.getAnimeIndexNo( "walk1" );
		legBackWaitId = legSS.getAnimeIndexNo( "bwait1" );
		legBackId = legSS.getAnimeIndexNo( "back1" );
		legDeadId = legSS.getAnimeIndexNo( "dead" );

		// Six needle muzzles: indices 0 to 2 are on one side, 3 to 5 on the other, which
		// shotNeedle's mirroring relies on.
		ndlPoints = new GameObject[6];
		ndlPoints[0] = bodySS.getPartsJointObject( "needleR1" );
		ndlPoints[1] = bodySS.getPartsJointObject( "needleR2" );
		ndlPoints[2] = bodySS.getPartsJointObject( "needleR3" );
		ndlPoints[3] = bodySS.getPartsJointObject( "needleL1" );
		ndlPoints[4] = bodySS.getPartsJointObject( "needleL2" );
		ndlPoints[5] = bodySS.getPartsJointObject( "needleL3" );
		

		dyScr = getL2Core().ScrollSystem.getDynamicScrollController();
		startCameraPos = transform.position;
		dyScr.setTargetVector( myView, startCameraPos );
		// Holds the boss at y -500 until state 0 places it at a corner.
		actionPosition.y = -500.0f;

		renderCheckSkip = true;
	}


	//--------------------------------------------
	// pgv[^Zbg
	//--------------------------------------------
	protected override bool resetParameter()
	{

		// Stops early, leaving every derived value untouched, when the base reset fails.
		if ( base.resetParameter() == false ){
			return false;
		}


		bressPower = getLevelModValue( baseFireBressPower, hardestFireBressPower );
		bressSpeed = getLevelModValue( baseFireBressSpeed, hardestFireBressSpeed );
		needlePower = getLevelModValue( baseNeedlePower, hardestNeedlePower );
		needleSpeed = getLevelModValue( baseNeedleSpeed, hardestNeedleSpeed );
		ballPower = getLevelModValue( baseFireBallPower, hardestFireBallPower );
		ballSpeed = getLevelModValue( baseFireBallSpeed, hardestFireBallSpeed );
		ballBounds = getLevelModValue( baseBallBounds, hardestBallBounds );
		escapeDamage = getLevelModValue( baseEscapeDamage, hardestEscapeDamage );

		return true;
	}


	//--------------------------------------------
	// ÀlZbg
	//--------------------------------------------
	public override void resetActionCharacter( bool total_reset )
	{
		//	ðQcoµ½È çP
		if ( total_reset == true ){
			// Forces nowHp positive so the reset branch below runs instead of taskOut.
			nowHp = 1;		//  SbgÅàf[^ðÀlÉÏ·
		}

		if ( nowHp > 0 ){


			if ( resetParameter() == true ){

				targetCameraPos = startCameraPos;

				if ( sys.getGameLevel() >= hyperModeDifficulty ){
					hardMode = true;
				} else {
					hardMode = false;
				}

				//  lpXeC^XÌN®x
				if ( Speed < 0.0f ){
					Speed = 0.1f;
				}
				actSpd = Speed;
				// Frames to rest between steps; Speed 1 gives 40, Speed 2 gives 20.
				walkWait = (int)( 40.0f / Speed );

				// 60 degrees; with Speed 1, baseHSpd = 3.3 × cos60 = 1.65 and baseVSpd = 3.3 ×
				// sin60 ≈ 2.86 per frame.
				float	angle = 1.0f * Mathf.PI / 3.0f;
				float	baseSpd = 3.3f*Speed;

				baseHSpd = baseSpd * Mathf.Cos( angle );
				baseVSpd = baseSpd * Mathf.Sin( angle );

				madHp = (int)Mathf.Round( nowHp * madModeHp );

				legStance = 0;
				atkStance = 0;
				bodySS.setAnime( bodySS.getAnimeIndexNo( "wait" ), 0, 0, actSpd );

				actionPosition.y = -500.0f;

				madMode = false;
				escapeFlg = false;

				atkMode = 0;

				fz = 0;

				headSS.setAnimeActive( true );
				neckSS.setAnimeActive( true );
				bodySS.setAnimeActive( true );
				legSS.setAnimeActive( true );

				// First argument is alpha (see changeEnemyDamageColor); with additive blending,
				// zero red means no tint.
				headSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
				neckSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
				bodySS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );
				legSS.setColor( 1.0f, 0.0f, 0.0f, 0.0f );

				nextWait = 60;

				zDrawOffset = getL2Core().ScrollSystem.frontZPosition - transform.position.z;


			}

		} else {
			taskOut();
		}
	}

	//--------------------------------------------
	// XeBbñÌhbLOvZ
	//--------------------------------------------
	void dockAnimation()
	{
		// Each container is updated before its joints are read, so the neck snaps to this frame's
		// body and the head to this frame's neck.
		bodySS.forceUpdate();
		neckSS.forceUpdate();
		headSS.forceUpdate();

		neckSS.jointToOtherParts( n2bjoint, b2njoint );
		// The head copies the neck joint's rotation before being positioned, so it turns with the
		// neck.
		headSS.MyObject.transform.localRotation = n_j.transform.localRotation;
		headSS.jointToOtherParts( h2njoint, n2hjoint );

	}

	//--------------------------------------------
	// UJn
	//--------------------------------------------
	void startAttack2()
	{
		// Plays the opening neck animation for the current side, stores the matching atkStance for
		// setAttackNeck, then waits in state 11.
		switch( neckLR ){
		case 0:
			neckSS.setAnime( neckAtkOutId, 1, 0, actSpd );
			atkStance = 1;
			neckLR = 1;
			break;
		default:
			neckSS.setAnime( neckAtkInId, 1, 0, actSpd );
			atkStance = 0;
			neckLR = 0;
			break;
		}
		atkActivated = 0;
		actCount = 0;

		fz = 11;
	}

	void startAttack()
	{
		// State 100 waits for the neck to finish its current animation before startAttack2 runs.
		fz = 100;
	}


	//--------------------------------------------
	// ñ©çÌÉÀêñÌÏX
	//--------------------------------------------
	void setAttackNeck()
	{
		// Each call advances one step: 0→2→4, or 1→3→5, then 4 and 5 alternate between the two
		// wait sides; any value above 4 falls to default.
		switch ( atkStance ){	//  ñAj[V
		case 0:
			atkStance = 2;
			neckSS.setAnime( neckAtkInId + 1, 1, 0, actSpd );
			headSS.setAnime( headOpenAnimeId, 1, 0, actSpd );
			break;
		case 1:
			atkStance = 3;
			neckSS.setAnime( neckAtkOutId + 1, 1, 0, actSpd );
			headSS.setAnime( headOpenAnimeId, 1, 0, actSpd );
			break;
		case 2:
			neckSS.setAnime( neckAtkInId + 2, 1, 0, actSpd );
			atkStance = 4;
			break;
		case 3:
			neckSS.setAnime( neckAtkOutId + 2, 1, 0, actSpd );
			atkStance = 5;
			break;
		case 4:
			neckSS.setAnime( neckWaitLId, 1, 0, actSpd );
			neckLR = 0;
			atkStance = 5;
			break;
		default:
			neckSS.setAnime( neckWaitRId, 1, 0, actSpd );
			neckLR = 1;
			atkStance = 4;
			break;
		}

	}

	void endAttack()
	{
		// Returns the neck to a wait pose, then state 12 starts the retreat on the next frame.
		neckSwing();
		fz = 12;
	}

	void neckSwing()
	{
		switch ( neckLR ){
		case 0:
			neckLR = 1;
			neckSS.setAnime( neckWaitRId, 1, 0, actSpd );
			break;
		default:
			neckLR = 0;
			neckSS.setAnime( neckWaitLId, 1, 0, actSpd );
			break;
		}
	}

	void startBack()
	{
		// legStance picks the back animation variant and the matching back-walk state (7 or 9),
		// which alternate afterwards.
		switch ( legStance ){
		case 1:
			legSS.setAnime( legBackId, 1, 0, actSpd );
			fz = 7;
			break;
		default:
			legSS.setAnime( legBackId + 1, 1, 0, actSpd );
			fz = 9;
			break;
		}
		// Reversing the pass velocity makes the boss retrace its entry path.
		moveH *= -1.0f;
		moveV *= -1.0f;
		hSpeed = moveH;
		vSpeed = moveV;
		actCount = 0;

		// Clears the step counter so the retreat can fire up to three needle volleys.
		needleCnt = 0;
		totalMove = 0.0f;
	}


	//--------------------------------------------
	// fæðö
	//--------------------------------------------
	void startEscape()
	{
		// The damage animation side follows neckLR; state 13 waits for it to end before
		// retreating.
		switch( neckLR ){
		case 0:
			neckSS.setCompletionAnime( neckDamageId, 0, 10, actSpd );
			break;
		default:
			neckSS.setCompletionAnime( neckDamageId + 1, 0, 10, actSpd );
			break;
		}
		ttlDmg = 0;
		needleCnt = 0;
		headSS.setAnime( headDamageId, 1, 0, actSpd );
		fz = 13;
	}



	//--------------------------------------------
	// X
	//--------------------------------------------
	void shotNeedle()
	{

		// Needles fire only in hardMode or madMode, and only while the boss is within ±160 of y 0.
		if ( ( hardMode == false ) && ( madMode == false ) ){
			return;
		}

		if ( actionPosition.y < -160.0f ){
			return;
		}
		if ( actionPosition.y > 160.0f ){
			return;
		}

		Vector3	pos = new Vector3( 0.0f, 0.0f, actionPosition.z );
		Vector3	scale = transform.localScale;
		for ( int i = 0; i < 6; i++ ){
			pos.x = 0.0f;
			pos.y = 0.0f;
			// Created at the origin and moved to the muzzle only after initTask and the angle
			// calculation.
			GameObject	ins = Instantiate( NeedleObject, pos, Quaternion.identity );
			FafnirNeedle	ndl = ins.GetComponent<FafnirNeedle>();

			ndl.initTask();

			// a is the muzzle's world z angle and b its local one; on the side mirrored by the
			// flipped scale, a is shifted by twice the negated local angle to mirror it.
			float	a = ndlPoints[i].transform.rotation.eulerAngles.z;
			float	b = ndlPoints[i].transform.localRotation.eulerAngles.z;
			float	ang;

			if ( scale.y < 0.0f ){
				if ( scale.x < 0.0f ){
					if ( i < 3 ){
						if ( b > 180.0f ){
							// Maps b to -b in the range -180 to 180; b 350 gives 10, b 10 gives
							// -10.
							ang = 360.0f - b;
						} else {
							ang = (-b);
						}
						a += ( ang * 2.0f );
						a = (a<0.0f)?(a+360.0f):((a>360.0f)?(a-360.0f):a);
					}
				} else {
					if ( i > 2 ){
						if ( b > 180.0f ){
							ang = 360.0f - b;
						} else {
							ang = (-b);
						}
						a += ( ang * 2.0f );
						a = (a<0.0f)?(a+360.0f):((a>360.0f)?(a-360.0f):a);
					}
				}
				// Converts to the needle's heading: -90 when y is flipped, +90 otherwise. With
				// scale (1,1), i 0, a 30, b 10: 30 - 20 = 10, then 10 + 90 = 100.
				a -= 90.0f;
				a = (a<0.0f)?(a+360.0f):a;
			} else {
				if ( scale.x < 0.0f ){
					if ( i > 2 ){
						if ( b > 180.0f ){
							ang = 360.0f - b;
						} else {
							ang = (-b);
						}
						a += ( ang * 2.0f );
						a = (a<0.0f)?(a+360.0f):((a>360.0f)?(a-360.0f):a);
					}
				} else {
					if ( i  < 3 ){
						if ( b > 180.0f ){
							ang = 360.0f - b;
						} else {
							ang = (-b);
						}
						a += ( ang * 2.0f );
						a = (a<0.0f)?(a+360.0f):((a>360.0f)?(a-360.0f):a);
					}
				}
				a += 90.0f;
				a = (a>360.0f)?(a-360.0f):a;
			}
			pos.x = ndlPoints[i].transform.position.x;
			pos.y = ndlPoints[i].transform.position.y;
			ins.transform.position = pos;

			ndl.setNeedleParameter( 1, needlePower, needleSpeed, a, 120 );
		}

		getL2Core().seManager.playSE( gameObject, 71, 0.80f, 1.1f );

	}

	//--------------------------------------------
	// Îç­Ë
	//--------------------------------------------
	protected void fireAction()
	{
		// Called every frame after the state switch, so a request from this frame spawns at the
		// docked mouth position.
		switch ( fireSta ){
		case 1:
			//	Îê
			fireSta = 0;
			GameObject	bress = null;

			Vector3	pos = mouthJoint.transform.position;
			pos.z = actionPosition.z;
			bress = Instantiate( FireBressObject, pos, Quaternion.identity ) as GameObject;

			FafnirFirebress	bressIns = bress.GetComponent<FafnirFirebress>();

			bressIns.initTask( (int)L2Task.ENTRY_TASKNUM.ENEMY_SHOT );
			// Aims along the neck joint's world z rotation, converted from degrees to radians.
			bressIns.setBressParameter( bressPower, bressSpeed, n_j.transform.rotation.eulerAngles.z*Mathf.PI/180.0f, 40 );
			getL2Core().seManager.playSE( h2njoint, L2SoundManager.DEFINE.SE_009_SHOTBRESS, 0.80f, 1.0f );

			break;
		case 2:
			//	Îð
			fireSta = 0;
			GameObject	ball = null;

			Vector3	pos2 = mouthJoint.transform.position;
			pos2.z = actionPosition.z;
			ball = Instantiate( FireBallObject, pos2, Quaternion.identity ) as GameObject;

			FafnirFireball	ballIns = ball.GetComponent<FafnirFireball>();

			ballIns.initTask( (int)L2Task.ENTRY_TASKNUM.ENEMY_SHOT );
			ballIns.setBallParameter( ballPower, ballSpeed, n_j.transform.rotation.eulerAngles.z*Mathf.PI/180.0f, ballBounds );

			// Moves state 6 on to its reload step; this is what stops a second fireball while
			// headSS stays ended in sub-state 2.
			atkActivated = 3;
			attackCount = 0;
			headSS.setAnime( headFireOffId, 1, 0, actSpd );
			getL2Core().seManager.playSE( h2njoint, L2SoundManager.DEFINE.SE_046_SHOTFIREBALL, 1.0f, 1.1f );
			break;
		default:
			break;
		}
	}

	//--------------------------------------------
	// ÌÓZb^[g
	//--------------------------------------------
	public override bool groundFirst()
	{


		// Moves the camera 1 unit per axis per frame toward targetCameraPos; a 40-unit shift takes
		// 40 frames.
		Vector3	cpos = dyScr.getCurrentCameraPosition();
		if ( targetCameraPos.x < cpos.x ){
			cpos.x -= 1.0f;
		} else if( targetCameraPos.x > cpos.x ){
			cpos.x += 1.0f;
		}
		if ( targetCameraPos.y < cpos.y ){
			cpos.y -= 1.0f;
		} else if ( targetCameraPos.y > cpos.y ){
			cpos.y += 1.0f;
		}
		dyScr.setNowPosition( cpos );

		switch( fz ){
		case 0:		//	sOÅß¸ÂÆÎÆÈç

			//	JÌÊuðßé
			targetCameraPos.x = startCameraPos.x;

			Vector3	scale = new Vector3( 1.0f, 1.0f, 1.0f );
			scale.z = 1.0f;
			ttlDmg = 0;
			needleCnt = 0;
			escapeFlg = false;
			float	a;
			// Corner setup: mode 0 starts at (+200, +240) heading left and down, 1 at (+200, -240)
			// left and up, 2 at (-200, +240) right and down, 3 at (-200, -240) right and up; the
			// scale flips mirror the sprite to match.
			switch( atkMode ){
			case 1:
				scale.x = 1.0f;
				scale.y = 1.0f;
				actionPosition.x = startCameraPos.x + 200.0f;	//	JÖÌÊu
				actionPosition.y = startCameraPos.y - 240.0f;	//  JÖÌÊu
				targetCameraPos.y = startCameraPos.y - 40.0f;	// JÌÊu
				moveH = -baseHSpd * actSpd;		//  homingæÏªù½¢ÌÅ
				moveV = baseVSpd * actSpd;
				a = -30.0f;
				break;
			case 3:
				scale.x = -1.0f;
				scale.y = 1.0f;
				actionPosition.x = startCameraPos.x - 200.0f;	//	JÖÌÊu
				actionPosition.y = startCameraPos.y - 240.0f;	//  JÖÌÊu
				targetCameraPos.y = startCameraPos.y - 40.0f;	// JÌÊu
				moveH = baseHSpd * actSpd;		//  homingæÏªù½¢ÌÅ
				moveV = baseVSpd * actSpd;
				a = 30.0f;
				break;
			case 2:
				scale.y = -1.0f;
				scale.x = -1.0f;
				actionPosition.x = startCameraPos.x - 200.0f;	//	JÖÌÊu
				actionPosition.y = startCameraPos.y + 240.0f;	//  JÖÌÊu
				targetCameraPos.y = startCameraPos.y + 40.0f;	// JÌÊu
				moveH = baseHSpd * actSpd;		//  homingæÏªù½¢ÌÅ
				moveV = -baseVSpd * actSpd;
				a = -30.0f;
				break;
			default:
				scale.x = 1.0f;
				scale.y = -1.0f;
				actionPosition.x = startCameraPos.x + 200.0f;	//	JÖÌÊu
				actionPosition.y = startCameraPos.y + 240.0f;	//  JÖÌÊu
				targetCameraPos.y = startCameraPos.y + 40.0f;	// JÌÊu
				moveH = -baseHSpd * actSpd;		//  homingæÏªù½¢ÌÅ
				moveV = -baseVSpd * actSpd;
				a = 30.0f;
				break;
			}

			headSS.setAnime( headWaitId, 0, 0, actSpd );
			// Results 0, 1, 4, 7 and 8 start the neck on the right; the rest start it on the left.
			switch( getRandom( 10 ) ){
			case 0:
			case 1:
			case 4:
			case 7:
			case 8:
				neckSS.setAnime( neckWaitRId, 1, 0, actSpd );	//  ñAj[V
				neckLR = 1;
				break;
			default:
				neckSS.setAnime( neckWaitLId, 1, 0, actSpd );	//  ñAj[V
				neckLR = 0;
				break;
			}
			legSS.setAnime( legWalkId + 1, 1, 0, actSpd );
			legStance = 1;
			transform.localScale = scale;
			transform.localRotation = Quaternion.AngleAxis( a, Vector3.back );
			totalMove = 0.0f;
			hSpeed = moveH;
			vSpeed = moveV;
			fz = 3;		//  ÌÒÔÖ

			break;
		case 100:		//  Í¢ê±í¢½çA±±ÉZbg³êÄUJn
			//  ñÌAj[VªI¹·é¼O
			if ( neckSS.AnimeEndFlag == true ){
				startAttack2();
			}
			break;
		case 1:
			//	»Ì@¬AßèAj[VI¹ÁÌMsÔ
			totalMove += vSpeed;
			// Each step moves only until leg frame 10; the rest of the animation plays in place.
			if ( legSS.getCurrentFrameNo() >= 10 ){
				hSpeed = 0.0f;
				vSpeed = 0.0f;
			}
			if ( legSS.AnimeEndFlag == true ){
				// Past 120 units the boss stops advancing and attacks; otherwise it rests in state
				// 2 and fires needles on every odd step.
				if ( ( totalMove < -120.0f ) || ( totalMove > 120.0f ) ){
					startAttack();
					hSpeed = 0.0f;
					vSpeed = 0.0f;
					actCount = 0;
				} else {

					fz = 2;		//  ÌÒÔÖ
					hSpeed = 0.0f;
					vSpeed = 0.0f;
					actCount = 0;
					legStance = 1;
					needleCnt++;
					if ( ( needleCnt % 2 ) == 1 ){
						shotNeedle();
					}
				}
			}
			// If startAttack just set state 100, this same frame can start the neck attack when
			// the neck animation has already ended.
			if ( neckSS.AnimeEndFlag == true ){
				if ( fz == 100 ){
					startAttack2();
				} else {
					neckSwing();	//  ñAj[V
				}
			}
			break;
		case 2:
			//	ßèA«Ò¿
			if ( escapeFlg == true ){
				startEscape();
			} else {
				actCount++;
				if ( actCount > walkWait ){
					fz = 3;		//  ÒÔÖ
					legSS.setAnime( legWalkId + 1, 1, 0, actSpd );
					hSpeed = moveH;
					vSpeed = moveV;
				}
			}
			if ( neckSS.AnimeEndFlag == true ){
				neckSwing();		//  ñAj[V
			}
			break;
		case 3:
			//	»Ì@¬AOßèAj[VI¹ÁÌMsÔ
			totalMove += vSpeed;
			if ( legSS.getCurrentFrameNo() >= 10 ){
				hSpeed = 0.0f;
				vSpeed = 0.0f;
			}
			if ( legSS.AnimeEndFlag == true ){
				// Same as state 1 but with the other leg variant; rests in state 4.
				if ( ( totalMove < -120.0f ) || ( totalMove > 120.0f ) ){
					startAttack();
					hSpeed = 0.0f;
					vSpeed = 0.0f;
					actCount = 0;
				} else {
					fz = 4;		//  ÌÒÔÖ
					hSpeed = 0.0f;
					vSpeed = 0.0f;
					actCount = 0;
					legStance = 0;
					needleCnt++;
					if ( ( needleCnt % 2 ) == 1 ){
						shotNeedle();
					}
				}
			}

			if ( neckSS.AnimeEndFlag == true ){
				if ( fz == 100 ){
					startAttack2();
				} else {
					neckSwing();		//  ñAj[V
				}
			}
			break;
		case 4:
			//	OßèAj[VªI¹µÄç«Ò¿
			if ( escapeFlg == true ){
				startEscape();
			} else {
				actCount++;
				if ( actCount > walkWait ){
					fz = 1;		//  ÒÔÖ
					legSS.setAnime( legWalkId, 1, 0, actSpd );
					hSpeed = moveH;
					vSpeed = moveV;
				}
			}
			if ( neckSS.AnimeEndFlag == true ){
				neckSwing();		//  ñAj[V
			}
			break;
		case 5:
			//	OßèUÅJn
			if ( escapeFlg == true ){
				startEscape();
			} else {
				// Breath attack: each neck animation end advances setAttackNeck; on the fifth the
				// head stops firing and atkActivated becomes 2.
				if ( neckSS.AnimeEndFlag == true ){
					if ( atkActivated == 3 ){
						endAttack();
						// Leaves case 5 entirely, skipping the atkActivated switch for this frame.
						break;
					} else {
						actCount++;
						setAttackNeck();
						switch ( actCount ){
						case 5:
							headSS.setAnime( headFireOffId, 1, 0, actSpd );
							atkActivated = 2;
							break;
						}
					}
				}
				switch ( atkActivated ){
				case 0:
					if ( headSS.AnimeEndFlag == true ){		//  JAj[VI¹Ì¶CuJn
						headSS.setAnime( headFireOnId, 1, 0, actSpd );
						atkActivated = 1;
					}
					break;
				case 1:
					attackCount++;
					// While firing, a breath is requested every third frame.
					if ( ( attackCount % 3 ) == 0 ){
						fireSta = 1;
					}
					break;
				case 2:
					if ( headSS.AnimeEndFlag == true ){		//  JÄÀÒ@
						atkActivated = 3;
						headSS.setAnime( headCloseAnimeId, 1, 0, actSpd );
					}
					break;
				default:
					break;
				}
			}
			break;
		case 6:
			//	OßèUÅJn
			if ( escapeFlg == true ){
				startEscape();
			} else {
				// Fireball attack: when actCount reaches 6, attackCount is set to 255 to make
				// sub-state 4 close the mouth instead of reloading.
				if ( neckSS.AnimeEndFlag == true ){
					if ( atkActivated == 5 ){
						endAttack();
						break;
					} else {
						actCount++;
						setAttackNeck();
						switch ( actCount ){
						case 6:
							attackCount = 255;
							break;
						}
					}
				}
				switch ( atkActivated ){
				case 0:
					if ( headSS.AnimeEndFlag == true ){		//  JAj[VI¹Ì¶CuJn
						atkActivated = 1;
					}
					break;
				case 1:
					// êd
					headSS.setAnime( headFireOnId, 1, 0, actSpd );
					atkActivated = 2;
					break;
				case 2:
					// Requests a fireball every frame the head animation is ended; fireAction then
					// sets atkActivated to 3 in the same frame.
					if ( headSS.AnimeEndFlag == true ){		//  JÄÀÒ@
						fireSta = 2;
					}
					break;
				case 3:
					if ( headSS.AnimeEndFlag == true ){		//  JÄJn
						headSS.setAnime( headOpenId, 0, 0, actSpd );
						atkActivated = 4;
					}
					break;
				case 4:
					if ( attackCount == 255 ){
						atkActivated = 5;
						headSS.setAnime( headCloseAnimeId, 1, 0, actSpd );
					} else {
						attackCount++;
						// Waits five frames after reopening, then loops to sub-state 1 for another
						// fireball.
						if ( attackCount > 4 ){		//  JÄÀÒ@
							atkActivated = 1;
						}
					}
					break;
				default:
					break;
				}
			}
			break;
		case 7:
			//	OßèAj[VªI¹Ì
			totalMove += vSpeed;
			if ( legSS.getCurrentFrameNo() >= 10 ){
				hSpeed = 0.0f;
				vSpeed = 0.0f;
			}
			if ( neckSS.AnimeEndFlag == true ){
				neckSwing();		//  ñAj[V
			}
			if ( legSS.AnimeEndFlag == true ){
				// The retreat ends past 180 units; with HP left, the next corner is chosen and the
				// boss pauses in state 255.
				if ( ( totalMove < -180.0f ) || ( totalMove > 180.0f ) ){
					if ( nowHp < 1 ){
						fz = 15;
					} else {
						atkMode++;
						atkMode %= 4;
						fz = 255;	// ÌÒÔö³u
						hSpeed = 0.0f;
						vSpeed = 0.0f;
						actCount = 0;
					}
				} else {
					fz = 8;		//  ÌÒÔÖ
					hSpeed = 0.0f;
					vSpeed = 0.0f;
					actCount = 0;
					legStance = 1;
					targetCameraPos = startCameraPos;
					// Caps the retreat at six counted steps, so at most three needle volleys fire.
					if ( needleCnt < 6 ){
						needleCnt++;
						if ( ( needleCnt % 2 ) == 1 ){
							shotNeedle();
						}
					}
				}
			}

			break;
		case 8:
			//	OßèAj[VIÌ«Ò¿
			actCount++;
			if ( legSS.getCurrentFrameNo() >= 10 ){
				hSpeed = 0.0f;
				vSpeed = 0.0f;
			}
			if ( neckSS.AnimeEndFlag == true ){
				neckSwing();		//  ñAj[V
			}
			if ( actCount > walkWait ){
				fz = 9;		//  ÒÔÖ
				legSS.setAnime( legWalkId + 1, 1, 0, actSpd );
				hSpeed = moveH;
				vSpeed = moveV;
			}
			break;
		case 9:
			//	OßèAj[VªI¹Ì
			totalMove += vSpeed;
			if ( neckSS.AnimeEndFlag == true ){
				neckSwing();		//  ñAj[V
			}

			if ( legSS.AnimeEndFlag == true ){
				if ( ( totalMove < -180.0f ) || ( totalMove > 180.0f ) ){
					if ( nowHp < 1 ){
						fz = 15;
					} else {
						atkMode++;
						atkMode %= 4;
						fz = 255;	// ÌÒÔö³u
						hSpeed = 0.0f;
						vSpeed = 0.0f;
						actCount = 0;
					}
				} else {
					fz = 10;		//  ÌÒÔÖ
					hSpeed = 0.0f;
					vSpeed = 0.0f;
					actCount = 0;
					legStance = 0;
					targetCameraPos = startCameraPos;
					if ( needleCnt < 6 ){
						needleCnt++;
						if ( ( needleCnt % 2 ) == 1 ){
							shotNeedle();
						}
					}
				}
			}
			break;
		case 10:
			//	OßèAj[VIÌ«Ò¿
			actCount++;
			if ( neckSS.AnimeEndFlag == true ){
				neckSwing();		//  ñAj[V
			}
			if ( actCount > walkWait ){
				fz = 7;		//  ÌÒÔÖ
				legSS.setAnime( legWalkId, 1, 0, actSpd );
				hSpeed = moveH;
				vSpeed = moveV;
			}
			break;
		case 255:
			//	Ì¬Ò¿
			actCount++;
			// Waits nextWait frames (60, or 40 in mad mode) before state 0 sets up the next pass.
			if ( actCount > nextWait ){
				fz = 0;
				hSpeed = 0.0f;
				vSpeed = 0.0f;
				actCount = 0;
			}
			break;
		case 11:
			//	èÈOñAj[VIÌÒÔ
			if ( neckSS.AnimeEndFlag == true ){
				setAttackNeck();
				actCount = 0;
				attackCount = 0;
				// moveV is negative only for corners 0 and 2, so those passes use breath (state 5)
				// and corners 1 and 3 use fireballs (state 6).
				if ( moveV < 0.0f ){
					fz = 5;
				} else {
					fz = 6;
				}
			}
			break;
		case 12:
			//	sOßèñAj[VÌÒÔ
			if ( neckSS.AnimeEndFlag == true ){
				neckSwing();
			}
			// Runs on the first frame in state 12 and moves straight to back-walk state 7 or 9.
			startBack();
			break;
		case 13:
			//	sOßèñAj[VÌÒÔ
			if ( neckSS.AnimeEndFlag == true ){
				neckSwing();
				headSS.setAnime( headWaitId, 1, 0, actSpd );
				startBack();
			}
			break;
		case 14:
			//	|êúðI¹
			if ( neckSS.AnimeEndFlag == true ){

				neckSS.setAnime( neckDeadId, 0, 0, 1.0f );
				switch ( legStance ){
				case 1:
					legSS.setAnime( legDeadId, 0, 0, 1.0f );
					break;
				default:
					legSS.setAnime( legDeadId, 0, 13, 1.0f );
					break;
				}

				float	angle = 1.0f * Mathf.PI / 3.0f;
				float	baseSpd = 1.65f;

				baseHSpd = baseSpd * Mathf.Cos( angle );
				baseVSpd = baseSpd * Mathf.Sin( angle );
				// Death drift of 1.65 units per frame at 60 degrees, opposite in sign to the pass
				// velocity.
				hSpeed = (moveH<0.0f)?baseHSpd:(baseHSpd*(-1.0f));
				vSpeed = (moveV<0.0f)?baseVSpd:(baseVSpd*(-1.0f));
				actCount = 0;
				totalMove = 0.0f;

				//	JÌÊu
				targetCameraPos = startCameraPos;

				getL2Core().ScrollSystem.setSpriteStudioCameraActive( true );
				getL2Core().ScrollSystem.getSSCameraControll().setColor( 1.0f, 1.0f, 1.0f, 1.0f );

				// Shifts the draw depth by the SpriteStudio camera layer enabled just above.
				zDrawOffset +=  getL2Core().ScrollSystem.SpriteStudioLayerZ;

				fz = 15;

				finalEfx = Instantiate( finalEffectObject, getL2Core().ScrollSystem.bgCamera.transform ).GetComponent<BossStageFinishEfx>();
				finalEfx.initTask();

			}
			break;
		case 15:
			//	|êú
			totalAlpha -= 0.0166f;

			totalRed += 0.0166f;
			if ( totalRed > 1.0f ){
				totalRed = 1.0f;
			}

			if ( totalAlpha < 0.0f ){
				totalAlpha = 0.0f;
				fz = 16;
				bodySS.setAnimeActive( false );
				neckSS.setAnimeActive( false );
				legSS.setAnimeActive( false );
				headSS.setAnimeActive( false );
			} else {
				bodySS.setColor( 1.0f, totalRed, 0.0f, 0.0f );
				neckSS.setColor( 1.0f, totalRed, 0.0f, 0.0f );
				legSS.setColor( 1.0f, totalRed, 0.0f, 0.0f );
				headSS.setColor( 1.0f, 1.0f, 0.0f, 0.0f );
			}

			getL2Core().ScrollSystem.getSSCameraControll().setColor( totalAlpha, 1.0f, 1.0f, 1.0f );
			break;
		case 16:
			//	|êúI¹¼O
			if ( finalEfx.finished() == true ){

				finalEfx.setDelete();
				fz = 17;

				getL2Core().setGameFps( 60 );

				taskDead();		//  vª|ê½ÆÌ[N
				taskOut();
			}
			break;
		default:
			break;
		}

		// Docking and projectile spawning run after every state step, including the death states.
		dockAnimation();	//  hbLOZbg
		fireAction();		//  ÎU

		return true;
	}

	protected override void changeEnemyDamageColor()
	{
		// Keeps the head's current alpha and adds a 0.72 red tint to the head only.
		float	alpha = headSS.alpha;

		headSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		headSS.setColor( alpha, 0.72f, 0.00f, 0.00f );
	}

	protected override void recoverEnemyDamageColor()
	{
		// Fades the red by 0.066 per call, so 0.72 clears in 11 calls; alpha returns to 1.
		if ( headSS.red > 0.0f ){
			float	red = headSS.red - 0.066f;
			if ( red < 0.0f ){
				red = 0.0f;
			}
			headSS.setColor( 1.0f, red, 0.0f, 0.0f );
		}
	}

	//--------------------------------------------
	// ³ñÌ_[WÍöc[
	//--------------------------------------------
	public override bool groundBack()
	{

		// totalDmg is this frame's damage; death switches to state 14 on any state, overriding the
		// current action.
		if ( totalDmg > 0 ){
			if ( nowHp <= 0 ){
				//	onÌÍÊu
				totalRed = 0.0f;
				totalAlpha = 1.0f;
				hSpeed = 0.0f;
				vSpeed = 0.0f;
				neckSS.setCompletionAnime( neckDeadId, 0, 30, 1.0f );
				headSS.setAnime( headDeadId, 1, 0, 1.0f );
				// Fades the BGM base volume to zero over 120 units.
				getL2Core().musicManager.setBaseBGMVolume( 0.0f, 120, false );
				fz = 14;
				//  |êTNgP
			} else {
				getL2Core().seManager.playSE( gameObject, L2SoundManager.DEFINE.SE_019_DAMAGE );		//  ¹¿É¹ðA±¬h~ÅA±ÌÊuÅ 

				// ttlDmg counts damage since the last escape or pass start; it is reset in
				// startEscape and state 0.
				ttlDmg += totalDmg;
				//  ~Ä[hÉÚs
				if ( ( madMode == false ) && ( nowHp <= madHp ) ){
					madMode = true;
					actSpd *= 1.25f;
					nextWait = 40;
					walkWait = (int)( 10.0f / actSpd );
				}

				if ( ttlDmg >= escapeDamage ){
					escapeFlg = true;
				}
			}
		}

		return true;
	}

	public override void Final()
	{

		// Color blends are destroyed before the references are cleared; base.Final runs last.
		headSS.destroyColorBlend();
		neckSS.destroyColorBlend();
		bodySS.destroyColorBlend();
		legSS.destroyColorBlend();

		headSS = null;
		neckSS = null;
		bodySS = null;
		legSS = null;
		ndlPoints = null;

		base.Final();
	}
}
