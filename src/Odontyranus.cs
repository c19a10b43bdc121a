/*
 * Drives a ground enemy as a per-frame state machine kept in fz. It idles, steps forward a fixed
 * distance per walk clip, and turns at walls, floor edges, obstacles and view limits. It charges
 * when the player is in sight and hops when the player stands just above and ahead.
 * resetActionCharacter derives its speed values from Speed, groundFirst advances the state each
 * frame, and groundBack turns damage into death or a pending turn. Several right-facing clips are
 * used as the left clip's index plus one, so each right clip must sit directly after its left clip
 * in the animation data.
 */
using UnityEngine;

using L2MobTask;

using L2Base;

public class Odontyranus : GroundCharacter
 {
	[Tooltip("チェックを入れると背面から攻撃をうけるとターンします。")]
	public  bool  backHitCheck = false;
	[Tooltip("チェックを入れると走り始める時に「モー」っていいます。")]
	public  bool  mow = false;


	// private parameter & value
	private SpriteStudioContainer		bodySS;
	/// <summary>
	/// Horizontal speed during a charge, derived from Speed on reset.
	/// </summary>
	private float						MoveSpeed;
	/// <summary>
	/// Frame counter shared by states: idle frames in state 0 and charge frames in state 5.
	/// </summary>
	private int							actCnt;
	/// <summary>
	/// Sight range passed to checkPlayerInSight when deciding whether to charge.
	/// </summary>
	private float						checkLength;
	/// <summary>
	/// Per-frame deceleration while braking after a charge.
	/// </summary>
	private float						brakeSpd;
	/// <summary>
	/// Number of idle frames before the next decision in state 0.
	/// </summary>
	private int							freezCnt;
	private int							atkRId;
	private int							atkLId;
	private int							atkPreId;
	private int							atkStopId;
	private int							atkEndId;
	private int							jumpPreId;
	private int							jumpEndId;
	private int							jumpLId;
	private int							jumpRId;
	/// <summary>
	/// Flips between 0 and 1 so consecutive walk steps alternate between the two walk clips;
	/// startLanding and startJumping put it back to 0.
	/// </summary>
	private int							walkFlg;

	private int							deadId;
	private int							turnId;
	private int							turnEndId;
	private int							waitL1Id;
	private int							waitR1Id;
	private int							waitL2Id;
	private int							waitR2Id;
	private int							walkL1Id;
	private int							walkR1Id;
	private int							walkL2Id;
	private int							walkR2Id;
	/// <summary>
	/// Asks for a turn at the next idle decision instead of a walk step; set when pushed backwards,
	/// when edgeFix stops a charge, or on a back hit with backHitCheck on.
	/// </summary>
	private bool						forceTurn;


	public override void resetActionCharacter( bool total_reset )
	{
		// A total reset revives the enemy so that the hp check below passes even after death.
		if ( total_reset == true  ) {
			this.nowHp = 1;
		}
		if ( this.nowHp > 0 ) {
			if ( this.resetParameter() == true ) {
				// Worked example for Speed 1: MoveSpeed 0.96, brakeSpd 0.008, freezCnt 74 idle
				// frames, checkLength 172.8; at Speed 5 these become 1.6, about 0.0133, 50 and
				// 288.
				this.MoveSpeed = 0.8f + (0.16f * this.Speed );
				this.brakeSpd = this.MoveSpeed / 120f;
				this.freezCnt = 80 - ( int )(6f * this.Speed );
				this.checkLength = this.MoveSpeed * 180f;

				this.groundReset();

				this.MoveDirection = this.InitDirection;
				this.bodySS.setAnimeActive( true );
				this.bodySS.setColor( 1f , 0 , 0 , 0f );
				// A grounded enemy starts with a walk step; any other location mode starts the
				// falling state, so groundFirst lands it first.
				switch ( this.locMode ) {
					case LocationMode.GROUND:
						this.startWalking();
						break;
					default:
						this.startFalling();
						break;
				}
				this.actCnt = 0;

			} else {
				this.taskOut();
			}
		} else {

			this.taskOut();
		}
	}


	/// <summary>
	/// Sets the 18 by 24 collision box and gravity, binds the first sprite container with additive
	/// color blending, and caches clip indices so later code switches clips by number.
	/// </summary>
	public override void groundInit()
	{
		this.width = 18f;
		this.height = 24f;
		this.gravity = 0.25f;
		this.nowHp = 1;

		this.pl = this.sys.getPlayer();
		this.bodySS = this.SSContainers[ 0 ];
		this.bodySS.setAnimeActive( true );
		this.bodySS.startColorBlend();
		this.bodySS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		this.bodySS.setColor( 1f , 0 , 0 , 0f );

		// For attack, dead, turn and the jump windup and end clips only the left version is looked
		// up; the right one is used as this index plus one.
		this.atkLId = this.bodySS.getAnimeIndexNo("attackL");
		this.atkRId = this.bodySS.getAnimeIndexNo("attackR");
		this.atkPreId = this.bodySS.getAnimeIndexNo("attackPreL");
		this.atkEndId = this.bodySS.getAnimeIndexNo("attackEndL");
		this.atkStopId = this.bodySS.getAnimeIndexNo("attackStopL");
		this.deadId = this.bodySS.getAnimeIndexNo("deadL");
		this.turnId = this.bodySS.getAnimeIndexNo("turnL");
		this.turnEndId = this.bodySS.getAnimeIndexNo("turnEndL");
		this.jumpLId = this.bodySS.getAnimeIndexNo("jumpL");
		this.jumpRId = this.bodySS.getAnimeIndexNo("jumpR");
		this.jumpPreId = this.bodySS.getAnimeIndexNo("jumpPreL");
		this.jumpEndId = this.bodySS.getAnimeIndexNo("jumpEndL");
		this.waitL1Id = this.bodySS.getAnimeIndexNo("waitL1");
		this.waitR1Id = this.bodySS.getAnimeIndexNo("waitR1");
		this.waitL2Id = this.bodySS.getAnimeIndexNo("waitL2");
		this.waitR2Id = this.bodySS.getAnimeIndexNo("waitR2");
		this.walkL1Id = this.bodySS.getAnimeIndexNo("walkL1");
		this.walkR1Id = this.bodySS.getAnimeIndexNo("walkR1");
		this.walkL2Id = this.bodySS.getAnimeIndexNo("walkL2");
		this.walkR2Id = this.bodySS.getAnimeIndexNo("walkR2");
	}


	/// <summary>
	/// Enters state 1, choosing walk clip 1 or 2 from walkFlg and flipping the flag; speeds stay
	/// zero because the position jumps forward only when the clip ends.
	/// </summary>
	private void startWalking()
	{
		int id = 0;

		this.forceTurn = false;
		switch ( this.MoveDirection ) {
		case ObjectDirection.LEFT:
			switch ( this.walkFlg ) {
			default:
				id = this.walkL1Id;
				this.walkFlg=1;
				break;
			case 1:
				id = this.walkL2Id;
				this.walkFlg=0;
				break;
			}
			break;

		default:
			switch ( this.walkFlg ) {
			default:
				id = this.walkR1Id;
				this.walkFlg=1;
				break;
			case 1:
				id = this.walkR2Id;
				this.walkFlg=0;
				break;
			}
			break;
		}
		this.fz = 1;
		this.actCnt = 0;
		this.vSpeed = 0;
		this.hSpeed = 0;
		this.bodySS.setAnime( id, 1 , 0 , this.Speed );
	}


	/// <summary>
	/// Returns to idle state 0 with a wait clip picked from the already flipped walkFlg, so after
	/// walkL1 the flag is 1 and waitL2 plays; actCnt restarts the idle count.
	/// </summary>
	private void endWalking()
	{
		int id = 0;

		switch ( this.MoveDirection ) {
		case ObjectDirection.LEFT:
			switch ( this.walkFlg ) {
			default:
				id = this.waitL1Id;
				break;
			case 1:
				id = this.waitL2Id;
				break;
			}
			break;
		default:
			switch ( this.walkFlg ) {
			default:
				id = this.waitR1Id;
				break;
			case 1:
				id = this.waitR2Id;
				break;
			}
			break;
		}
		this.fz = 0;
		this.actCnt = 0;
		this.vSpeed = 0;
		this.hSpeed = 0;
		this.bodySS.setAnime( id, 1 , 0 , this.Speed );
	}


	/// <summary>
	/// Switches to airborne mode in state 0 with speeds zeroed, showing the jump clip as the
	/// falling pose.
	/// </summary>
	private void startFalling()
	{
		int id = 0;

		switch ( this.MoveDirection ) {
		case ObjectDirection.LEFT:
			id = this.jumpLId;
			break;

		default:
			id = this.jumpRId;
			break;
		}
		this.locMode = LocationMode.FALL;
		this.fz = 0;
		this.vSpeed = 0;
		this.hSpeed = 0;
		this.bodySS.setAnime(id, 0 , 0 , 0);
	}


	/// <summary>
	/// Enters state 2 and stops horizontal motion; the direction itself flips only when the turn
	/// clip ends in groundFirst.
	/// </summary>
	private void startTurn()
	{
		int id = this.turnId;

		switch ( this.MoveDirection ) {
		case ObjectDirection.LEFT:
			break;
		default:
			id += 1;
			break;
		}
		this.fz = 2;
		this.forceTurn = false;
		if ( this.turnParticle != null ) {
			this.turnParticle.Play();
		}
		this.hSpeed = 0f;
		this.bodySS.setAnime( id, 1 , 0 , this.Speed );
	}


	/// <summary>
	/// Enters state 4, the charge windup; hSpeed is zeroed here and set back to MoveSpeed on every
	/// frame of state 4.
	/// </summary>
	private void startAtack()
	{
		int id = this.atkPreId;

		if(this.mow==true){
			this.playSE(285, 0.9f, 1.3f);
		}
		switch ( this.MoveDirection ) {
		case ObjectDirection.LEFT:
			break;

		default:
			id += 1;
			break;
		}
		this.fz = 4;
		this.hSpeed = 0f;
		this.bodySS.setAnime( id, 1 , 0 , this.Speed );
	}


	/// <summary>
	/// Enters state 8, which returns to idle once the landing clip ends.
	/// </summary>
	private void startLanding()
	{
		int id = this.jumpEndId;

		this.walkFlg = 0;
		switch ( this.MoveDirection ) {
		case ObjectDirection.LEFT:
			break;

		default:
			id += 1;
			break;
		}
		this.fz = 8;
		this.hSpeed = 0;
		this.vSpeed = 0;
		this.bodySS.setAnime( id, 1 , 0 , this.Speed );
	}


	/// <summary>
	/// Enters state 7; the jump itself starts only when this windup clip ends.
	/// </summary>
	private void startJumping()
	{
		int id = this.jumpPreId;

		this.walkFlg = 0;
		switch ( this.MoveDirection ) {
		case ObjectDirection.LEFT:
			break;

		default:
			id += 1;
			break;
		}
		this.fz = 7;
		this.hSpeed = 0f;
		this.vSpeed = 0f;
		this.bodySS.setAnime( id, 1 , 0 , this.Speed );
	}


	/// <summary>
	/// True when the player is between 0 and 70 units above and between 0 and 40 units ahead in the
	/// facing direction, all bounds exclusive; facing left at x 100 with the player at x 70 and 30
	/// units higher gives tmpW 30 and true, while a player behind gives a negative tmpW and false.
	/// </summary>
	private bool checkPlayerOnTop()
	{
		Vector3 posPly=this.pl.getPlayerPositon();
		Vector3 posMy=this.gameObject.transform.position;
		float tmpH;

		tmpH=posPly.y-posMy.y;
		if(tmpH<70f&&tmpH>0f){
			float tmpW;

			switch(this.MoveDirection){
			case ObjectDirection.LEFT:
				tmpW=posMy.x-posPly.x;
			break;
			default:
				tmpW=posPly.x-posMy.x;
				break;
			}
			if(tmpW<40f&&tmpW>0){
				return true;
			}
		}
		return false;
	}



	/// <summary>
	/// Picks the next action after idling and returns true if it started one. The checks run in
	/// priority order: turn if blocked or at a floor edge, charge if the player is within
	/// checkLength, jump if the player is above and ahead, turn if a 9-unit ray cast 7 units up
	/// hits something, and last, turn if closer than width to the scroll view limit.
	/// </summary>
	private bool attackCheck()
	{
		RaycastHit hit;
		float dist;
		Vector3 my_pos;
		ViewProperty scr;

		switch ( this.MoveDirection ) {
		case ObjectDirection.LEFT:
			if( ((this.collHitFlag&8)!=0) || this.checkLeftFloorEdge( ref this.actionPosition, out dist )==true){
				this.startTurn();
				return true;
			}else if ( this.checkPlayerInSight( this.checkLength ) == true ) {
				this.startAtack();
				return true;
			}else if(this.checkPlayerOnTop()==true){
				this.startJumping();
				return true;
			}else	{
				my_pos = this.actionPosition;
				my_pos.y+=7f;
				if(L2Math.MyRayCast(ref my_pos , RAY_8_DIR.LEFT , out hit , 9f , true ) == true){
					this.startTurn();
					return true;
				}else{
					scr=this.getL2Core().ScrollSystem.getCurrentView();
					// Example: at x 110 with LimitLeft 100 the gap is 10, below the width of 18,
					// so the enemy turns instead of leaving the view.
					dist=this.actionPosition.x-scr.LimitLeft;
					if(dist<this.width){
						this.startTurn();
						return true;
					}  
				}
			}
			break;

		default:
			if( ((this.collHitFlag&4)!=0) || this.checkRightFloorEdge( ref this.actionPosition, out dist )==true){
				this.startTurn();
				return true;
			}else if ( this.checkPlayerInSight( this.checkLength ) == true ) {
				this.startAtack();
				return true;
			}else if(this.checkPlayerOnTop()==true){
				this.startJumping();
				return true;
			}else	{
				my_pos = this.actionPosition;
				my_pos.y+=7f;
				if(L2Math.MyRayCast(ref my_pos , RAY_8_DIR.RIGHT , out hit , 9f , true ) == true){
					this.startTurn();
					return true;
				}else{
					scr=this.getL2Core().ScrollSystem.getCurrentView();
					dist=scr.LimitRight-this.actionPosition.x;
					if(dist<this.width){
						this.startTurn();
						return true;
					}  
				}
			}
			break;
		}
		return false;
	}


	/// <summary>
	/// Returns true when the enemy is blocked on its facing side or at a floor edge, and shifts x
	/// by the distance the edge check reports; if the collision bit alone triggers, the || skips
	/// the edge check, fre stays 0 and x is unchanged.
	/// </summary>
	private bool edgeFix()
	{
		float fre=0f;

		switch (this.MoveDirection) {
		case ObjectDirection.LEFT:
			if(((collHitFlag & 8) != 0) || checkLeftFloorEdge(ref this.actionPosition, out fre) == true)
			{
				this.actionPosition.x+=fre;
				return true;
			}
			break;
		default:
			if(((collHitFlag & 4) != 0) || checkRightFloorEdge(ref this.actionPosition, out fre) == true)
			{ 
				this.actionPosition.x += fre;
				return true;
			}
			break;
		}
		return false;
	}


	public override bool groundFirst()
	{
		// The enemy is removed once vOver exceeds its height while bit 4 of limitFlg is set.
		if ( (this.limitFlg & 4) == 4 ) {
			if ( this.vOver > this.height ) {
				this.taskOut();
				return true;
			}
		}
		// Bits 2 or 8 of limitFlg push the enemy back horizontally by hOver.
		if((this.limitFlg&10)!=0){
			this.actionPosition.x = this.actionPosition.x + this.hOver;
		}
		// Death setup runs once: fz is raised past DeadSTANo, and every later frame returns at the
		// next check.
		if ( this.fz == DeadSTANo ) {
			this.taskDead();
			// A grounded corpse stops sliding, while an airborne one keeps falling.
			if ( this.locMode == LocationMode.GROUND ) {
				this.hSpeed=0;
			}else{
				this.locMode=LocationMode.FALL;
			}
			switch ( this.MoveDirection ) {
				case ObjectDirection.LEFT:
					this.bodySS.setAnime( this.deadId , 1 , 0 , this.Speed );
					break;
				default:
					this.bodySS.setAnime( this.deadId + 1 , 1 , 0 , this.Speed );
					break;
			}
			this.fz++;
			this.changeEnemyDamageColor();
			return true;
		}
		if ( this.fz > DeadSTANo ) {
			return true;
		}

		switch ( this.locMode ) {
		case LocationMode.GROUND:
			switch ( this.preLocMode ) {
			case LocationMode.GROUND:
				switch ( this.fz ) {
				case 0:
					this.actCnt++;
					// Idle lasts freezCnt frames; after that an action from attackCheck comes
					// first, then a pending forced turn, and otherwise another walk step.
					if ( this.actCnt >= this.freezCnt ) {
						if ( this.attackCheck() == true ) {
							this.forceTurn = false;
						} else if ( this.forceTurn != false ) {
							this.startTurn();
						} else {
							this.startWalking();
						}
					}
					else{
						// While idling, a move of more than 2 units against the facing direction
						// in one frame counts as being pushed back and queues a turn; facing left,
						// x going from 100 to 103 gives -3, which is below -2.
						switch(this.MoveDirection){
						case ObjectDirection.LEFT:
							if ( (this.preActionPosition.x - this.actionPosition.x) < -2f ) {
								this.forceTurn=true;
							}
						break;
						default:
							if ( (this.preActionPosition.x - this.actionPosition.x) > 2f ) {
								this.forceTurn=true;
							}
							break;
						}
					}
					break;
				case 1:
					// The step distance of 8 units in the facing direction is applied only when
					// the walk clip finishes.
					if ( this.bodySS.AnimeEndFlag == true ) {
						switch ( this.MoveDirection ) {
						case ObjectDirection.LEFT:
							this.actionPosition.x -= 8f;
							break;
						default:
							this.actionPosition.x += 8f;
							break;
						}
						this.endWalking();
					}
					break;
				case 2:
					if ( this.bodySS.AnimeEndFlag == true ) {
						// The direction flips here and the turn-end clip for the new direction
						// plays; state 8 waits for it before idling.
						switch ( this.MoveDirection ) {
						case ObjectDirection.LEFT:
							MoveDirection = ObjectDirection.RIGHT;
							this.bodySS.setAnime( this.turnEndId + 1, 1 , 0 , this.Speed );
							break;
						default:
							MoveDirection = ObjectDirection.LEFT;
							this.bodySS.setAnime( this.turnEndId, 1 , 0 , this.Speed );
							break;
						}
						this.fz = 8;
					}
					break;
				case 4:
					// Speed is reapplied on every windup frame; when the clip ends the charge clip
					// starts and actCnt restarts as the charge timer.
					switch ( this.MoveDirection ) {
					case ObjectDirection.LEFT:
						this.hSpeed = -1f * this.MoveSpeed;
						if ( this.bodySS.AnimeEndFlag != false ) {
							this.bodySS.setAnime( this.atkLId , 0 , 0 , this.Speed );
							this.actCnt = 0;
							this.fz = 5;
							if ( this.turnParticle != null ) {
								this.turnParticle.Play();
							}
						}
						break;
					default:
						this.hSpeed = 1f * this.MoveSpeed;
						if ( this.bodySS.AnimeEndFlag != false ) {
							this.bodySS.setAnime( this.atkRId , 0 , 0 , this.Speed );
							this.actCnt = 0;
							this.fz = 5;
							if ( this.turnParticle != null ) {
								this.turnParticle.Play();
							}
						}
						break;
					}
					// A wall or edge during windup stops the enemy and queues a turn for the next
					// idle decision.
					if(this.edgeFix()==true){
						this.forceTurn=true;
						this.hSpeed = 0f;
					}
					break;
				case 5:
					// The charge lasts 120 frames; reaching a wall or edge forces actCnt to 120 so
					// braking starts on this same frame.
					this.actCnt ++;
					if(this.edgeFix()==true){
						this.forceTurn=true;
						this.actCnt=120;
						this.hSpeed = 0f;
					}
					if(this.actCnt>=120){
						switch ( this.MoveDirection ) {
						case ObjectDirection.LEFT:
							this.bodySS.setAnime( this.atkStopId , 1 , 0 , this.Speed );
							break;

						default:
							this.bodySS.setAnime( this.atkStopId + 1, 1 , 0 , this.Speed );
							break;
						}
						this.actCnt=0;
						this.fz=6;
						if ( this.turnParticle != null ) {
							this.turnParticle.Play();
						}
					}
					break;

				case 6:
					// Braking reduces the size of hSpeed by brakeSpd each frame until it reaches
					// brakeSpd times 100, which takes about 20 frames at any Speed; at Speed 1 it
					// goes from 0.96 to 0.8 in steps of 0.008.
					switch ( this.MoveDirection ) {
					case ObjectDirection.LEFT:
						this.hSpeed += brakeSpd;
						if ( this.hSpeed >= -1f * this.brakeSpd * 100f ) {
							this.bodySS.setAnime( this.atkEndId, 1 , 0 , this.Speed );
							this.fz=9;
						}
						break;

					default:
						this.hSpeed -= brakeSpd;
						if ( this.hSpeed <= brakeSpd * 100f ) {
							this.bodySS.setAnime( this.atkEndId + 1, 1 , 0 , this.Speed );
							this.fz=9;
						}
						break;
					}
					if(this.edgeFix()==true){
						this.forceTurn=true;
						this.hSpeed = 0f;
					}
					break;

				case 7:
					// After the jump windup the enemy leaves the ground with vSpeed 5 and a 0.4
					// drift in the facing direction; state 8 then waits on the jump clip.
					if ( this.bodySS.AnimeEndFlag != false ) {
						switch ( this.MoveDirection ) {
						case ObjectDirection.LEFT:
							this.bodySS.setAnime( this.jumpLId, 0 , 0 , this.Speed );
							this.hSpeed=-0.4f;
							break;
						default:
							this.bodySS.setAnime( this.jumpRId, 0 , 0 , this.Speed );
							this.hSpeed=0.4f;
							break;
						}
						this.locMode=LocationMode.FALL;
						this.fz = 8;
						if (this.jumpParticle != null) {
							this.jumpParticle.Play();
						}
						this.vSpeed =5f;
					}
					break;
				case 8:
					if ( this.bodySS.AnimeEndFlag != false ) {
						this.endWalking();
					}
					break;
				case 9:
					// While the end clip plays, the remaining speed loses one eighth of itself
					// each frame, so 0.8 becomes 0.7 and then 0.6125.
					this.edgeFix();
					if(this.hSpeed !=0f){
						this.hSpeed+=(0 - this.hSpeed)*0.125f;
					}else{
						this.hSpeed=0f;
					}
					if ( this.bodySS.AnimeEndFlag != false ) {
						this.endWalking();
					}
					break;
				}
				break;
			case LocationMode.FALL:
				// Landing in the middle of a charge keeps the charge running instead of playing
				// the landing clip.
				if(this.fz==5){
					this.actCnt++;
					this.vSpeed=0f;
				}else{
					this.startLanding();
				}
				break;
			default:
				this.startLanding();
				break;
			}

			break;
		case LocationMode.FALL:
			switch (this.preLocMode) {
			case LocationMode.GROUND:
				// Leaving the ground mid-charge keeps the charge going with vSpeed held at 0; any
				// other state switches to falling.
				if(this.fz==5){
					this.actCnt++;
					this.vSpeed=0f;
				}else{
					this.startFalling();
					this.vSpeed = 0f;
				}
				break;
			}
			break;
		default:
			// Any other location mode is treated as falling.
			this.locMode = LocationMode.FALL;
			break;
		}
		return true;
	}

	/// <summary>
	/// Enters the death state once hp drops below 1; otherwise a hit from behind sets forceTurn to
	/// backHitCheck, so with the option off a back hit also cancels a pending turn.
	/// </summary>
	public override bool groundBack()
	{
		if ( this.fz < this.deadSta ) {
			if ( this.nowHp < 1 ) {
				this.fz = deadSta;

			}else if(this.backHit == true){
				this.forceTurn = this.backHitCheck;
			}
		}
		return true;
	}

	public override void Final()
	{
		this.bodySS = null;
		base.Final();
	}
}
