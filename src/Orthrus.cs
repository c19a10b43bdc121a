/*
 * Controls a three-headed ground boss whose body plays poses while its heads, held in heads,
 * attack. The body plays matching clips on a main and a joint sprite container. In the wait state
 * it rotates every head to the next of three layouts once all of them allow it, then restarts
 * their attacks, and steps 1024 and 1025 fade the boss out. Heads report in through setActiveHead
 * and setHeadOut, and groundBack sums the heads' hit points, switching to death when no active
 * head remains. Several methods index heads 0 to 2 directly, so heads must hold at least three
 * entries.
 */
using UnityEngine;

using L2MobTask;

using L2Base;

public class Orthrus : GroundCharacter
 {
	/// <summary>
	/// Each head i is attached to joint part joint_face(i+1) in groundInit, so the order of the
	/// entries matters.
	/// </summary>
	public OrthrusHead[] heads;
	public  int  hardModeDifficulty;

	public  int  baseAttackFrame= 300;
	public  int  hardestAttackFrame= -1;



	private SpriteStudioContainer mainSS;
	private SpriteStudioContainer jointSS;
	/// <summary>
	/// The current head layout, 0 to 2; it chooses the wait and move clips and is passed to each
	/// head when rotating.
	/// </summary>
	private int				headPosMode;
	/// <summary>
	/// Number of heads still in play; cleared on reset and changed only through setActiveHead and
	/// setHeadOut.
	/// </summary>
	private int				activeHeads;
	private int				startId;
	private int				wait1Id;
	private int				wait2Id;
	private int				wait3Id;
	private int				move1Id;
	private int				move2Id;
	private int				move3Id;
	private int				j_startId;
	private int				j_wait1Id;
	private int				j_wait2Id;
	private int				j_wait3Id;
	private int				j_move1Id;
	private int				j_move2Id;
	private int				j_move3Id;
	/// <summary>
	/// Fade values used by steps 1024 and 1025.
	/// </summary>
	private float			totalAlpha;
	private float			totalColor;
	private int				attackFrame;
	private int				count;
	private bool			hardmode;


	/// <summary>
	/// Passes the pause state on to every head after the base class.
	/// </summary>
	public override void stopTask( bool stop )
	{
		base.stopTask( stop );

		int			 i;
		for ( i = 0 ; i < this.heads.Length ; i++ ) {
			this.heads[ i ].headStopTask( stop );
		}
	}


	public override void hideSpriteStudio()
	{
		base.hideSpriteStudio();

		int			 i;
		for ( i = 0 ; i < this.heads.Length ; i++ ) {
			this.heads[ i ].headHideSpriteStudio();
		}
	}


	public int getHeadPosMode()
	{
		return this.headPosMode;
	}


	/// <summary>
	/// Plays the wait clip pair for the current layout and enters state 1.
	/// </summary>
	private void startWait()
	{
		switch ( this.headPosMode ) {
			case 0:
				this.mainSS.setAnime( this.wait1Id , 1 , 0 , this.Speed );
				this.jointSS.setAnime( this.j_wait1Id , 1 , 0 , this.Speed );
				break;
			case 1:
				this.mainSS.setAnime( this.wait2Id , 1 , 0 , this.Speed );
				this.jointSS.setAnime( this.j_wait2Id , 1 , 0 , this.Speed );
				break;
			default:
				this.mainSS.setAnime( this.wait3Id , 1 , 0 , this.Speed );
				this.jointSS.setAnime( this.j_wait3Id , 1 , 0 , this.Speed );
				break;
		}
		this.fz = 1;
	}


	public override bool groundFirst()
	{
		this.count ++;
		switch ( this.fz ) {
			case 0:	        
				if ( this.mainSS.AnimeEndFlag == true ) {
							// When the start clip ends, all three heads begin attacking and the
							// body settles into its wait pose.
							this.heads[ 0 ].startHeadAttack( this.Speed );
							this.heads[ 1 ].startHeadAttack( this.Speed );
							this.heads[ 2 ].startHeadAttack( this.Speed );
					this.startWait();
				}
				break;
			case 1:
				if ( this.mainSS.AnimeEndFlag == true ) {

					int	 i;
					bool   flg = true;

					// A rotation happens only if every head agrees; if one head refuses, the body
					// replays its wait clip and asks again when that clip ends.
					for ( i = 0 ; i < 3 ; i++ ) {
						if ( this.heads[ i ].canRotate() == false ) {
							flg = false;
							break;
						}
					}
					if ( flg == true ) {
						for ( i = 0 ; i < 3 ; i++ ) {
							this.heads[ i ].startHeadRotate( this.headPosMode , this.Speed );
						}
						this.playSE( 158 , 1f , 0.3f );
						switch ( this.headPosMode ) {
							case 0:
								this.mainSS.setAnime( this.move1Id , 1 , 0 , this.Speed );
								this.jointSS.setAnime( this.j_move1Id , 1 , 0 , this.Speed );
								break;
							case 1:
								this.mainSS.setAnime( this.move2Id , 1 , 0 , this.Speed );
								this.jointSS.setAnime( this.j_move2Id , 1 , 0 , this.Speed );
								break;
							default:
								this.mainSS.setAnime( this.move3Id , 1 , 0 , this.Speed );
								this.jointSS.setAnime( this.j_move3Id , 1 , 0 , this.Speed );
								break;
						}
						this.fz = 2;
					} else {
						this.startWait();
					}
				}
				break;
			case 2:

				if ( this.mainSS.AnimeEndFlag == true ) {
					// The layout cycles 0, 1, 2, 0 after each move clip, matching the order of the
					// move1-2, move2-3 and move3-1 clips.
					this.headPosMode = this.headPosMode > 1 ? 0 : this.headPosMode + 1;
							for ( int i = 0 ; i < 3 ; i++ ) {
								this.heads[ i ].startHeadAttack( this.Speed );
							}
					this.startWait();
				}
				break;

			case 1024:
				// Moves the body's draw depth to the scroll system's sprite layer for the fade; it
				// goes back to 0 when the fade ends.
				this.zDrawOffset=this.getL2Core().ScrollSystem.SpriteStudioLayerZ-this.actionPosition.z;
				for ( int i = 0 ; i < 3 ; i++ ) {
					this.heads[ i ].startOutAnime();
				}
				this.getL2Core().ScrollSystem.setSpriteStudioCameraActive(true);
				this.getL2Core().ScrollSystem.getSSCameraControll().setColor(1 , 1f , 1f ,1f);
				this.totalAlpha =1f;
				this.totalColor = 1f;
				this.fz++;
				break;
			case 1025:
 				this.totalColor += 0.16f;
 				if(this.totalColor>1f)this.totalColor=1f;
				// Alpha drops by 0.016 per frame and goes below zero after 63 frames; then the
				// camera layer is switched off, the heads are released and the boss removes
				// itself, and fz++ keeps this from running twice.
				this.totalAlpha -= 0.001f * 16;
				if(this.totalAlpha<0f){
					this.getL2Core().ScrollSystem.setSpriteStudioCameraActive(false);
					this.zDrawOffset=0f;
					for ( int i = 0 ; i < 3 ; i++ ) {
						this.heads[ i ].setOrthrusOut();
					}
					this.taskDead();
					this.taskOut();
					this.fz++;
 				}else{
					this.mainSS.setColor(1 , 0 , this.totalColor , this.totalColor);
					for ( int i = 0 ; i < 3 ; i++ ) {
						this.heads[ i ].setColor(1 , 0 , this.totalColor , this.totalColor);
					}
					this.getL2Core().ScrollSystem.getSSCameraControll().setColor(this.totalAlpha , 1f , 1f ,1f);
				}
				break;

		}
		// Both containers are refreshed every frame, after any clip change made in this step.
		this.mainSS.forceUpdate();
		this.jointSS.forceUpdate();
		return true;
	}


	/// <summary>
	/// Death comes only from losing every head; while any head remains, nowHp mirrors the three
	/// heads' total.
	/// </summary>
	public override bool groundBack()
	{
		if ( this.fz < DeadSTANo ) {
			if ( this.activeHeads < 1 ) {
				this.fz = DeadSTANo;
				this.nowHp = 0;
			} else {
				this.nowHp = this.heads[ 0 ].NowHitPoint + this.heads[ 1 ].NowHitPoint + this.heads[ 2 ].NowHitPoint;
			}
		}
		return true;
	}


	public override void groundInit()
	{
		this.width = 10f;
		this.height = 10f;
		this.gravity = 0.125f;
		this.mainSS = this.SSContainers[ 0 ];
		this.mainSS.initSSData();
		this.mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC );
		this.mainSS.setColor( 1f , 0 , 0 , 0f );
		this.mainSS.setAnimeActive( false );
		this.jointSS = this.SSContainers[ 1 ];
		this.jointSS.initSSData();
		this.jointSS.setAnimeActive( false );
		this.startId = this.mainSS.getAnimeIndexNo( "start" );
		this.wait1Id = this.mainSS.getAnimeIndexNo( "wait1" );
		this.wait2Id = this.mainSS.getAnimeIndexNo( "wait2" );
		this.wait3Id = this.mainSS.getAnimeIndexNo( "wait3" );
		this.move1Id = this.mainSS.getAnimeIndexNo( "move1-2" );
		this.move2Id = this.mainSS.getAnimeIndexNo( "move2-3" );
		this.move3Id = this.mainSS.getAnimeIndexNo( "move3-1" );
		this.j_startId = this.jointSS.getAnimeIndexNo( "start" );
		this.j_wait1Id = this.jointSS.getAnimeIndexNo( "wait1" );
		this.j_wait2Id = this.jointSS.getAnimeIndexNo( "wait2" );
		this.j_wait3Id = this.jointSS.getAnimeIndexNo( "wait3" );
		this.j_move1Id = this.jointSS.getAnimeIndexNo( "move1-2" );
		this.j_move2Id = this.jointSS.getAnimeIndexNo( "move2-3" );
		this.j_move3Id = this.jointSS.getAnimeIndexNo( "move3-1" );

		this.heads[ 0 ].setParent( this , this.mainSS , this.jointSS.getPartsJointObject("joint_face1" ));
		this.heads[ 1 ].setParent( this , this.mainSS , this.jointSS.getPartsJointObject("joint_face2" ));
		this.heads[ 2 ].setParent( this , this.mainSS , this.jointSS.getPartsJointObject("joint_face3" ));

		RaycastHit hit;
		// Snaps the start and current height to the ground found by a downward ray of up to 300
		// units.
		if( L2Math.MyRayCast(ref this.startPosition , ( int )RAY_8_DIR.DOWN ,out hit , 300f , true ) == true ){
			this.startPosition.y= this.actionPosition.y = hit.point.y;
		}

		this.nowHp = 1;
	}


	protected override bool resetParameter()
	{
		if(base.resetParameter()==true){
			// Hard mode applies once the current game level reaches hardModeDifficulty.
			this.hardmode=this.nowGameLevel >= this.hardModeDifficulty;
			this.attackFrame = this.getLevelModValue(this.baseAttackFrame, this.hardestAttackFrame);
			return true;
		}
		return false;
	}


	public void setActiveHead()
	{
		this.activeHeads++;
	}


	public void setHeadOut()
	{
		this.activeHeads--;
	}


	public int getActiveHeads()
	{
		return this.activeHeads;
	}


	/// <summary>
	/// Revives the boss on a total reset, then restarts the start clips, resets the layout and head
	/// count, and resets each head with the hard mode flag; if the reset is refused or no hp
	/// remains, the heads are taken out together with the body.
	/// </summary>
	public override void resetActionCharacter( bool total_reset )
	{
		if ( total_reset == true ) {
			this.nowHp = 1;
		}
		if ( this.nowHp > 0 ) {
			if ( this.resetParameter() == true ) {
				this.fz = 0;
				this.hSpeed = 0f;
				this.vSpeed = 0f;
				this.mainSS.setColor( 1f , 0 , 0 , 0f );
				this.mainSS.setAnimeActive( true );
				this.jointSS.setAnimeActive( true );
				this.locMode = this.preLocMode = LocationMode.RESET;
				this.zDrawOffset=0f;
				this.headPosMode = 0;
				this.activeHeads = 0;
				this.mainSS.setAnime( this.startId , 1 , 0 , this.Speed );
				this.jointSS.setAnime( this.j_startId , 1 , 0 , this.Speed );
				this.mainSS.forceUpdate();
				this.jointSS.forceUpdate();
				this.heads[ 0 ].resetHead( this.hardmode );
				this.heads[ 1 ].resetHead( this.hardmode );
				this.heads[ 2 ].resetHead( this.hardmode );
			} else {
				this.heads[ 0 ].setHeadTaskOut();
				this.heads[ 1 ].setHeadTaskOut();
				this.heads[ 2 ].setHeadTaskOut();
				this.taskOut();
			}
		} else {
			this.heads[ 0 ].setHeadTaskOut();
			this.heads[ 1 ].setHeadTaskOut();
			this.heads[ 2 ].setHeadTaskOut();
			this.taskOut();
		}
	}


	public override void Final()
	{
		// Releases the color blend before dropping the container references.
		this.mainSS.destroyColorBlend();
		this.mainSS = null;
		this.jointSS = null;
		base.Final();
	}
}
