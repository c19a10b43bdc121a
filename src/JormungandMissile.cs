/*
 * Homing missile drawn with fake depth. zDrawOffset starts at 20 and falls by a third of the speed
 * each frame, and the sprite scale grows as it falls. The missile steers toward a fixed target and
 * plays its entry animation, then switches to the main animation with a sound and takes a new
 * attack id each frame. It then plays the exit animation, stops its particles, and returns false
 * once the animation has ended and no particles remain. groundInit must run before
 * setMissileParameters, which uses mainSS and the animation ids.
 */
using UnityEngine;

using L2Base;
using L2MobTask;

public class JormungandMissile : GroundCharacter
{
	private SpriteStudioContainer mainSS ;

	private bool finishFlag ;

	JormungandStageController stageCon ;
	private Vector3 targetPos ;


	private int inId  ;
	private int outId ;
	private int baseId ;

	private float nowDeg ;
	private float moveRad ;
	private float maxMoveRad ;
	private float nowSpd ;
	private float maxSpeed ;
	private float zSpeed ;

	public void setMissileParameters(JormungandStageController stcon , ref Vector3 target , int pow, float spd , float shotRad )
	{
		stageCon = stcon;
		targetPos = target;
		moveRad = shotRad;
		bodyAttackPower = weaponAttackPower = pow;
		this.Speed = spd;
		maxSpeed = spd*1.0f;
		zSpeed = spd*0.33333333f;
		// The turn rate per frame grows with speed: spd 2 gives 18 degrees, stored in radians.
		maxMoveRad = spd*9.0f*Mathf.Deg2Rad;
		nowDeg = 0;
		nowSpd = 0;
		hSpeed = 0;
		vSpeed = 0;
		this.preLocMode = this.locMode = MoveCharacterBase.LocationMode.JORMUNG_GROUND;
		mainSS.setAnimeActive(true);
		mainSS.setAnime(inId , 0 , 0 ,Speed);
		fz = 0;	
		zDrawOffset = 20.0f;
	}


	private void homingAction()
	{
		nowSpd += maxSpeed*0.05f;
		if( nowSpd > maxSpeed ){ nowSpd = maxSpeed; }
		float mdeg = Mathf.Atan2(targetPos.y-actionPosition.y,targetPos.x-actionPosition.x);
		// The difference is wrapped into -PI..PI so the missile turns the shorter way. For
		// example, with the target at 170 degrees and a heading of -170, the raw 340 becomes -20,
		// so the heading decreases through -180 instead of sweeping back across 0.
		float defdeg = mdeg-moveRad;
		if(defdeg > Mathf.PI){
			defdeg -= (Mathf.PI*2.0f);
		} else if( defdeg < -(Mathf.PI) ){
			defdeg += (Mathf.PI*2.0f);
		}
		if( defdeg > 0 ){
			moveRad += maxMoveRad;
			moveRad = (moveRad>(Mathf.PI))?(moveRad-(Mathf.PI*2.0f)):moveRad;
		}else if( defdeg < 0 ){
			moveRad -= maxMoveRad;
			moveRad = (moveRad<-(Mathf.PI))?(moveRad+(Mathf.PI*2.0f)):moveRad;
		}
		vSpeed = nowSpd*Mathf.Sin(moveRad);
		hSpeed = nowSpd*Mathf.Cos(moveRad);
		// The sprite's rotation accumulates horizontal speed as degrees, independent of moveRad.
		nowDeg += hSpeed;
		nowDeg = (nowDeg > 180.0f)?(nowDeg - 360.0f):(nowDeg<-180.0f?(nowDeg + 360.0f):nowDeg);
		mainSS.MyObject.transform.rotation = Quaternion.AngleAxis(nowDeg,Vector3.forward);
	}


	public override bool groundFirst()
	{
		if( finishFlag ){
			return false ;
		}
		zDrawOffset -= zSpeed;
	
		switch( fz ){
		case 0:
			homingAction();
			// With spd 3, zSpeed is about 1, so the main animation starts after roughly 19 frames
			// (offset 1 < 2) and the exit starts after roughly 31 frames (offset below -10).
			if( zDrawOffset < (zSpeed*2.0f) ){
				mainSS.setAnime(baseId , 0 , 0 , Speed );
				fz++;
				this.playSE(212,0.9f,1.0f);
			}
			break;
		case 1:
			homingAction();
			hitWeaponId = mainSS.getNewAttackId();
			if( zDrawOffset < -(zSpeed*10.0f) ){
				mainSS.setAnime(outId , 1 , 0 , Speed );
				fz++;
			}
			break;
		case 2:
			for(int i=0;i<ptclCnt;i++){
				if( mcParticles[i].isPlaying ){
					mcParticles[i].Stop(true);
				}
			}
			if( mainSS.AnimeEndFlag ){
				fz++;
			}
			break;
		default:
			int ct = 0;
			for(int i=0;i<ptclCnt;i++){
				if( mcParticles[i].isPlaying ){
					mcParticles[i].Stop(true);
				}
				ct += mcParticles[i].particleCount;
			}
			if( ct < 1 ){
				return false ;
			}
			break;
		}

		Vector3 v3 = this.transform.localScale;
		// The scale is 0.3 at offset 20 and 1.0 at offset 0, and it keeps growing as the offset
		// goes negative, for example 1.35 at -10.
		float sc = 0.3f + ( ( 20.0f-zDrawOffset)/20.0f *0.7f );
		v3.x = v3.y = sc;
		this.transform.localScale = v3;

		return true ;
	}
	

	public override bool groundBack()
	{
		if( fz < deadSta && nowHp < 1 ){
			fz = DeadSTANo;
		}
		return true ;
	}
	
	public override void groundInit()
	{
		width = 10.0f ;
		height = 10.0f ;
		gravity = 0.125f ;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f , 0 , 0 , 0 );
		mainSS.setAnimeActive(false);
		baseId = mainSS.getAnimeIndexNo("missile");
		inId = mainSS.getAnimeIndexNo("missileIn");
		outId = mainSS.getAnimeIndexNo("missileOut");
		this.setCenterHeightMode(1);
		finishFlag = false;
		nowHp = 1;
	}


	public override void resetActionCharacter(bool total_reset)
	{
		finishFlag = true;
		return ;
	}

	public override void Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}




}
