/*
 * Drives a pair of Soul objects from a core whose own Hit and damage color changes do nothing.
 * Until release, each frame spins the two souls around the core's action position on opposite
 * sides of a circle whose radius grows to 8. Once that orbit is nearly full and the player is
 * within 60 units, both souls are released and the core stops steering them. The souls report back
 * through soulOut and soulComplete, and stop and hide requests are passed on to both.
 */
using UnityEngine;


using L2MobTask;
using L2Base;

public class SoulCore : GroundCharacter{
	public Soul redSoul;
	public Soul blueSoul;
	/// <summary>
	/// Souls still in play: set to 2 on init and reset, and lowered by soulOut.
	/// </summary>
	private int soulCount=0;
	private int completeCount=0;

	public int baseSoulHp = 8;
	public int hardestSoulHp = -1;
	private int soulHp=0;
	public int baseSoulPower = 4;
	public int hardestSoulPower = -1;
	private int soulPow=0;
	public float baseSoulSpeed = 1f;
	public float hardestSoulSpeed = -1f;
	private float soulSpd=0;

	private float nowRad;
	private float rotSpd;
	private Vector3 dropPos;

	private float dist;

	protected override void enemyDownColorChange(){}
	protected override void changeEnemyDamageColor(){}
	protected override void changeEnemyNoDamageColor(){}
	protected override void recoverEnemyDamageColor(){}

	public override void Hit(){}

	public override void stopTask(bool stop){
		base.stopTask(stop);
		redSoul.soulStopTask(stop);
		blueSoul.soulStopTask(stop);
	}

	/// <summary>
	/// The second call brings soulCount from 1 to 0, and only then does the core die.
	/// </summary>
	public void soulOut(ref Vector3 pos){
		soulCount--;
		if(soulCount<1){
			taskDead();
		}
	}

	public override void taskDead(){
		eventActiveFlg|=8;
		recoveryObj.startRecovery();
		if(shdowtask!=null)getShadowObject().pause(5);
		for(int i=0;i<SSContainers.Length;i++){
			SSContainers[i].resetForceUpdateFlag();
		}
	}

	/// <summary>
	/// Reaches taskOut on the second completion, that is once both souls have reported.
	/// </summary>
	public void soulComplete(){
		completeCount++;
		if(completeCount>1)taskOut();
	}

	protected override bool resetParameter(){
		if(base.resetParameter()){
			soulHp=getLevelModValue(baseSoulHp,hardestSoulHp);
			soulPow=getLevelModValue(baseSoulPower,hardestSoulPower);
			soulSpd=getLevelModValue(baseSoulSpeed,hardestSoulSpeed);
			return true;
		}else return false;
	}
	/// <summary>
	/// The angle is wrapped on the side it is moving toward. dist grows 0.25 per call up to 8, so
	/// from 0 it takes 32 calls. Blue takes the offset and red its negation, which keeps the two
	/// diametrically opposite.
	/// </summary>
	private void rotateAction(){
		nowRad+=rotSpd;
		switch(MoveDirection){
		default:
			if(nowRad>Mathf.PI)nowRad-=Mathf.PI*2f;
			break;
		case ObjectDirection.LEFT:
			if(nowRad<-Mathf.PI)nowRad+=Mathf.PI*2f;
			break;
		}

		if(dist<8f)dist+=0.25f;
		Vector3 pos;
		float x=dist*Mathf.Cos(nowRad);
		float y=dist*Mathf.Sin(nowRad);
		pos.x=actionPosition.x+x;
		pos.y=actionPosition.y+y;
		pos.z=actionPosition.z;
		blueSoul.setActionPosition(ref pos);
		pos.x=actionPosition.x-x;
		pos.y=actionPosition.y-y;
		redSoul.setActionPosition(ref pos);
	}

	public override void taskOut(){
		base.taskOut();
		redSoul.hideSoul();
		blueSoul.hideSoul();
	}

	public override void resetActionCharacter(bool total_reset){
		if(total_reset){
			// A total reset refills soulCount so the reset below still runs after both souls went
			// out.
			soulCount=2;
		}
		if(soulCount>0){
			if(resetParameter()){
				soulCount=2;
				completeCount=0;
				preLocMode = locMode = LocationMode.SOUL;
				fz=0;
				redSoul.setInitParameter(soulHp,soulPow);
				blueSoul.setInitParameter(soulHp,soulPow);
				// The start angle is a multiple of 36°; for example 7 gives 252°, which wraps to
				// -108°.
				nowRad=(float)getRandom(10)*36f*Mathf.Deg2Rad;
				if(nowRad>Mathf.PI)nowRad-=Mathf.PI*2f;
				dist=0f;
				switch(MoveDirection){
				default:
					// With soulSpd 1 this is 12° per call, a full turn in 30 calls; LEFT spins the
					// other way.
					rotSpd=12f*soulSpd*Mathf.Deg2Rad;
					break;
				case ObjectDirection.LEFT:
					rotSpd=-12f*soulSpd*Mathf.Deg2Rad;
					break;
				}
			}else taskOut();
		}else taskOut();
	}

	public override void Final(){base.Final();}

	public override void groundInit(){
		gravity=0f;
		height=10f;
		width=10f;
		ptclControll=false;
		pl=sys.getPlayer();
		soulCount=2;
		preLocMode = locMode = LocationMode.SOUL;
		nowHp=1;
		redSoul.setCore(this);
		blueSoul.setCore(this);
	}

	public override void shadowHide(){
		redSoul.hideSoul();
		blueSoul.hideSoul();
		base.shadowHide();
	}

	public override void hideSpriteStudio(){
		base.hideSpriteStudio();
		redSoul.hideSoul();
		blueSoul.hideSoul();
	}

	public override bool groundFirst(){
		switch(fz){
		case 0:
			rotateAction();
			Vector3 targetPos;
			float distX,distY;
			// Starting from 0, dist passes 7.5 on the 31st call. 3600 is 60 squared, measured to a
			// point 10 above the player.
			if(dist>7.5f){
				targetPos=pl.getPlayerPositon();
				targetPos.y+=10f;
				distX=targetPos.x-actionPosition.x;
				distY=targetPos.y-actionPosition.y;
				if((distX*distX+distY*distY)<3600f){
					fz=1;
					redSoul.releaseSoul();
					blueSoul.releaseSoul();
					playSE(73,1f,1f);
				}
			}
			break;
		default:break;
		}
		return true;
	}

	public override bool groundBack(){
		return true;
	}
}
