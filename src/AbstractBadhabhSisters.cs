/*
 * Runs one sister minion of a boss fight. It orbits a parent BadhabhCath, shoots at the player on
 * a timer, drops to the ground when killed, and later flies back to the parent to dock.
 * groundFirst runs two state machines each frame. While the sister has HP, attackSta steps through
 * the wait, turn and attack animations and moves it along its orbit. fz steps through the
 * lifecycle: spiral in to radius r, fight, death fall, knocked out, fade in, then home in on the
 * parent. The parent drives fz through startBossFight, isSisterOut, startDocking and
 * finishDocking, and subclasses supply the bullet spawning.
 */
using UnityEngine;

using L2MobTask;


public abstract class AbstractBadhabhSisters : GroundCharacter {
	
	public GameObject	bulletPrefab;
	
	/// <summary>
	/// Final orbit radius. Each reset puts the sister at radius 300, and fz state 1 then shrinks
	/// the radius down to this value.
	/// </summary>
	public float		r;
	public float		hardestRotateDegree = -1.0f;
	
	public int			baseAttackIntervalFrame = 80;
	public int			hardestAttackIntervalFrame = -1;
	
	/// <summary>
	/// LEFT negates rotSpd on reset, which reverses the direction of the orbit.
	/// </summary>
	public ObjectDirection	rotateDirection;
	public float		baseRotateDegree;
	
	
	protected SpriteStudioContainer	mainSS;
	
	protected int		deadLId,deadLPreId;
	protected int		deadRId,deadRPreId;
	protected int		attackLId,attackLpreId;
	protected int		attackRId,attackRpreId;
	
	
	protected int		turnId,waitId;
	
	/// <summary>
	/// Movement of the sister over its last frame alive, recorded in groundBack. The death fall
	/// uses it as the launch velocity, so the sister keeps its orbital momentum as it drops.
	/// </summary>
	protected float		targetH,targetV;
	protected float		rSetSpeed;
	
	
	protected BadhabhCath	parent;
	protected float			rotateR;
	protected float			startRad;
	protected float			rotateRad;
	protected int			atkInterval;
	/// <summary>
	/// Frames since the last attack ended. It counts up in attackSta 0 and 1, and an attack starts
	/// once it exceeds atkInterval.
	/// </summary>
	protected int			atkCount;
	protected float			rotSpd;
	
	/// <summary>
	/// -1 means idle before the fight, 0 wait, 1 turning, 2 attack windup and 3 attack
	/// follow-through.
	/// </summary>
	protected int			attackSta;
	protected float			dockSpd;
	
	protected bool			hardmode;
	
	
	public abstract void shotBullet( ref Vector3 pos );
	public abstract void shotBossBullet( ref Vector3 pos );
	
	
	/// <summary>
	/// Must run before resetActionCharacter, which reads parent.transform and startRad to place the
	/// sister on its orbit.
	/// </summary>
	public void setMaster( BadhabhCath cath,float deg ){
		parent = cath;
		startRad = deg * Mathf.Deg2Rad;
	}
	
	/// <summary>
	/// Resetting fz and attackSta to 0 here is what starts both the orbit and the spiral-in. Until
	/// this call, resets leave both at -1.
	/// </summary>
	public void startBossFight( bool hard ){
		mainSS.setAnimeActive(true);
		
		hardmode = hard;
		
		attackSta = 0;
		fz =0;
	}
	
	
	/// <summary>
	/// True only once the death fall has landed and the sister has reported itself to the parent.
	/// </summary>
	public bool isSisterOut(){
		return 1026 == fz;
	}
	
	public void startDocking(){
		fz = 1027;
	}
	
	public void finishDocking(){
		fz = 1029;
		mainSS.setAnimeActive( false );
	}
	
	/// <summary>
	/// Only plays the windup animation for the current facing. The shot is fired by attackSta 2
	/// when this animation ends.
	/// </summary>
	private void startAttack(){
		attackSta = 2;
		switch( MoveDirection ){
			case ObjectDirection.LEFT:
				mainSS.setAnime( attackLpreId,1,0,Speed );
				break;
			default:
				mainSS.setAnime( attackRpreId,1,0,Speed );
				break;
		}
	}
	
	
	public override bool groundFirst(){
		
		// The orbit and attack cycle only run while the sister is alive and after startBossFight,
		// so a dead sister stops orbiting and keeps its last position for the fall.
		if( nowHp > 0 && attackSta > -1 ){
			switch( attackSta ){
				case 0:
					atkCount++;
					if( mainSS.AnimeEndFlag ){
						Vector3		playerPos = pl.getPlayerPositon();
						// Horizontal offset of the player from the sister. For example, if the
						// sister faces LEFT and modx is 8, the player is more than 5 units behind
						// it, so it turns.
						float		modx = playerPos.x-actionPosition.x;
						
						switch( MoveDirection ){
							case ObjectDirection.LEFT:
								if( modx > 5 ){
									mainSS.setAnime( turnId,1,0,Speed );
									attackSta = 1;
								}else{
									if( atkCount > atkInterval ){
										startAttack();
									}else{
										mainSS.setAnime( waitId,1,0,Speed );
									}
								}
								break;
							default:
								if( modx < -5 ){
									// Right-facing clips are looked up as the index after the
									// left-facing one, so they rely on being stored next to each
									// other in the animation data.
									mainSS.setAnime( turnId+1,1,0,Speed );
									attackSta = 1;
								}else{
									if( atkCount > atkInterval ){
										startAttack();
									}else{
										mainSS.setAnime( waitId+1,1,0,Speed );
									}
								}
								break;
						}
					}
					break;
				
				case 1:
					atkCount++;
					if( mainSS.AnimeEndFlag ){
						switch( MoveDirection ){
							case ObjectDirection.LEFT:
								// Facing flips only once the turn animation has finished. If the
								// interval has already run out, the attack follows straight on
								// without a wait.
								MoveDirection = ObjectDirection.RIGHT;
								if( atkCount > atkInterval ){
									startAttack();
								}else{
									mainSS.setAnime( waitId+1,1,0,Speed );
									attackSta = 0;
								}
								break;
							
							default:
								MoveDirection = ObjectDirection.LEFT;
								if( atkCount > atkInterval ){
									startAttack();
								}else{
									mainSS.setAnime( waitId,1,0,Speed );
									attackSta = 0;
								}
								break;
						}
					}
					break;
				
				case 2:
					if( mainSS.AnimeEndFlag ){
						// The bullet spawns when the windup ends, from the sister's current
						// orbital position.
						shotBullet( ref actionPosition );
						switch( MoveDirection ){
							case ObjectDirection.LEFT:
								mainSS.setAnime( attackLId,1,0,Speed );
								break;
							default:
								mainSS.setAnime( attackRId,1,0,Speed );
								break;
						}
						attackSta = 3;
					}
					break;
				
				case 3:
					if( mainSS.AnimeEndFlag ){
						switch( MoveDirection ){
							case ObjectDirection.LEFT:
								mainSS.setAnime( waitId,1,0,Speed );
								break;
							default:
								mainSS.setAnime( waitId+1,1,0,Speed );
								break;
						}
						// The counter is cleared only after the whole attack, so atkInterval is
						// measured from the end of one attack to the start of the next.
						atkCount = 0;
						attackSta = 0;
					}
					break;
				
				default:
					break;
			}		
			
			// Keeps the angle within about -π to π. Only the edge the orbit moves toward is
			// checked, because the angle can only cross that one.
			rotateRad += rotSpd;
			if( rotSpd < 0 ){
				rotateRad = rotateRad < -Mathf.PI ? rotateRad+L2Global.PI2 : rotateRad;
			}else{
				rotateRad = rotateRad > Mathf.PI ? rotateRad-L2Global.PI2 : rotateRad;
			}
			
			// Recomputed from polar coordinates every frame, so the sister follows the parent as
			// it moves.
			actionPosition.x = rotateR * Mathf.Cos( rotateRad )+parent.transform.position.x;
			actionPosition.y = rotateR * Mathf.Sin( rotateRad )+parent.transform.position.y;
		}
		
		switch( fz ){
			case 0:
				mainSS.setAnime( waitId,1,0,Speed );
				mainSS.setAnimeActive(true);
				fz = 1;
				break;
			
			case 1:										//所定の位置へ移動
				// Holding the counter at 0 while spiralling in means attack timing only starts
				// once the sister is in place. For example, with r = 120 the radius drops by 1 per
				// frame, so it arrives after about 180 frames.
				atkCount=0;
				rotateR -= rSetSpeed;
				if( r > rotateR ){
					rotateR = r;
					fz = 2;
				}
				break;
			
			case 2:										//戦闘中
			
				break;
			
			
			// Runs once, since fz++ moves on at once. The sister switches to falling with the
			// velocity recorded at death, and gravity of 0.125 then pulls it down.
			case 1024:									//ロボ倒された
				fz++;
				changeEnemyDamageColor();
				
				switch( MoveDirection ){
					case ObjectDirection.LEFT:
						mainSS.setAnime( deadLPreId,1,0,1.0f );
						break;
					default:
						mainSS.setAnime( deadRPreId,1,0,1.0f );
						break;
				}
				
				locMode = LocationMode.FALL;
				hSpeed = targetH;
				vSpeed = targetV;
				break;
			
			case 1025:
				recoverEnemyDamageColor();
				
				// Waits until the fall motion reports GROUND. Then it stops, plays the looping
				// dead clip and tells the parent it is out.
				switch( locMode ){
					case LocationMode.GROUND:
						landingParticle.Play();

						switch( MoveDirection ){
							case ObjectDirection.LEFT:
								mainSS.setAnime( deadLId,0,0,1.0f );
								break;
							default:
								mainSS.setAnime( deadRId,0,0,1.0f );
								break;
						}
						hSpeed = 0;
						vSpeed = 0;
						parent.setSisterOut( this );
						fz++;
						break;
				}
				
				break;
			
			case 1026:

				recoverEnemyDamageColor();
					
				break;
			
			case 1027:								//ドッキング開始
				
				// Fades in by raising the colour 0.025 per frame, so from 0 it takes 40 frames.
				// Then the sister switches to FLY for the homing phase.
				float		nc = mainSS.green;
					nc += 0.025f;
					if( nc > 1 ){
						nc = 1;
						dockSpd = 0;
						fz++;
						locMode = LocationMode.FLY;
					}
					
					mainSS.setColor(1,nc,nc,nc);

				break;
			
			case 1028:
				
				// Speed grows by 0.0125 per frame up to a cap of 4, which it reaches after 320
				// frames.
				dockSpd += 0.0125f;
				if( dockSpd > 4 ){
					dockSpd = 4;
				}
					
				float		movx = parent.transform.position.x - actionPosition.x;
				float		movy = parent.transform.position.y - actionPosition.y;
				
				// Compares the current heading with the direction to the parent, wrapping the
				// difference into -π to π. The velocity is then rebuilt along the new heading at
				// dockSpd.
				float		beforeRad = Mathf.Atan2( vSpeed, hSpeed );
				float		afterRad = Mathf.Atan2( movy,movx );
				float		sub = afterRad-beforeRad;
				
				sub = sub > Mathf.PI ? sub-L2Global.PI2 : sub < -Mathf.PI ? sub+L2Global.PI2 : sub;
				
				if( sub < 0 ){
					
					if( sub < -4.0f ){
						beforeRad -= 4.0f;
					}else{
						beforeRad = afterRad;
					}
					
				}else if( sub > 0 ){
					
					if( sub > 4.0f ){
						beforeRad += 4.0f;
					}else{
						beforeRad = afterRad;
					}
				}
					
				vSpeed = dockSpd*Mathf.Sin( beforeRad );
				hSpeed = dockSpd*Mathf.Cos( beforeRad );
				
				break;
			
			// Idle until the parent takes over. finishDocking has already stopped the animation.
			case 1029:
				
				break;
		}
		return true;
	}
	
	public override bool groundBack(){
		// On the first frame with no HP, this moves the sister to the death state and records its
		// last-frame movement for the fall.
		if( fz < deadSta && nowHp < 1 ){
			fz = deadSta;
			targetH = actionPosition.x-preActionPosition.x;
			targetV = actionPosition.y-preActionPosition.y;
		}
		
		return true;
	}
	
	public override void groundInit(){
		width = 10;
		height = 10;
		
		gravity = 0.125f;
		
		// Starts inactive with colour (1,0,0,0). startBossFight and the docking fade bring it
		// back.
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1,0,0,0 );
		mainSS.setAnimeActive(false);
		
		deadLId = mainSS.getAnimeIndexNo("deadL");
		deadRId = mainSS.getAnimeIndexNo("deadR");
		deadLPreId = mainSS.getAnimeIndexNo("deadLpre");
		deadRPreId = mainSS.getAnimeIndexNo("deadRpre");
		
		attackLId = mainSS.getAnimeIndexNo("attackL");
		attackRId = mainSS.getAnimeIndexNo("attackR");
		attackLpreId = mainSS.getAnimeIndexNo("attackLpre");
		attackRpreId = mainSS.getAnimeIndexNo("attackRpre");
		
		turnId = mainSS.getAnimeIndexNo("turnL");
		waitId = mainSS.getAnimeIndexNo("waitL");
		
		pl = sys.getPlayer();
		
		nowHp = 1;
	}
	
	protected override bool resetParameter(){
		if( base.resetParameter() ){
			// The level-scaled rotation is in degrees per frame and is turned into radians per
			// frame here.
			rotSpd = getLevelModValue( baseRotateDegree, hardestRotateDegree ) * Mathf.Deg2Rad;
			atkInterval = getLevelModValue( baseAttackIntervalFrame, hardestAttackIntervalFrame );
			
			return true;
		}
		return false;
	}
	
	
	public override void resetActionCharacter( bool total_reset ){
		
		if( total_reset ){
			nowHp = 1;
		}
		
		if( nowHp > 0 ){
			if( resetParameter() ){
				// Parks both state machines at -1, so the sister holds at radius 300 until the
				// parent calls startBossFight.
				fz = -1;
				attackSta = -1;
				hSpeed = 0;
				vSpeed = 0;
				// Speed that closes the gap from 300 down to r in about 180 frames.
				rSetSpeed = (300-r)/180;
				mainSS.setColor(1,0,0,0);
				mainSS.setAnimeActive(false);
				atkCount=0;
				rotateR = 300;
				rotateRad = startRad;
				
				switch( rotateDirection ){
					case ObjectDirection.LEFT:
						rotSpd *= -1;
						break;
				}
				
				actionPosition.x = rotateR * Mathf.Cos( rotateRad )+parent.transform.position.x;
				actionPosition.y = rotateR * Mathf.Sin( rotateRad )+parent.transform.position.y;
				
				// In DUMMY mode the sister is positioned directly from orbit maths, not by the
				// physics of its fall motion.
				preLocMode = locMode = LocationMode.DUMMY;
				
				zDrawOffset = getL2Core().ScrollSystem.frontZPosition-actionPosition.z;
			}else{
				taskOut();
			}
		}else{
			taskOut();
		}
	}
	
	
	public override void Final(){
		mainSS.destroyColorBlend();
		mainSS = null;
		
		base.Final();
	}
}
