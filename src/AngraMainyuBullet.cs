/*
 * Drives a shot that waits 61 frames before taking its velocity from the stored angle, then flies
 * until a limit flag or a hit ends it. setShotParameter stores power, speed and angle; groundBack
 * switches fz to deadSta on any hit and notes whether damage was dealt; groundFirst then flashes
 * or stops the animation, stops the particles, fades if damaged, and returns false once the
 * particles are empty.
 */
using UnityEngine;
using L2MobTask;

public class AngraMainyuBullet : GroundCharacter{
	public AngraMainyuBullet(){
	}


	private SpriteStudioContainer mainSS;
	private float shotRad;
	private int count;
	private bool finishFlag;
	private bool dmgHit;




#region メソッド

    public void setShotParameter(int pow,float spd,float rad){
		bodyAttackPower = weaponAttackPower = pow;
		Speed = spd;
		// The angle stays in radians and is only turned into hSpeed and vSpeed after the delay in
		// groundFirst.
		shotRad = rad;
		fz = 0;
		count = 0;
		mainSS.setAnime(mainSS.getAnimeIndexNo("bullet"),0,0,1f);
		mainSS.setAnimeActive(true);
	}


	protected override void enemyDownColorChange(){
		float alpha = mainSS.alpha;
		if(alpha > 0){
			alpha -= 0.034f;
			if(alpha > 0){
				float red = mainSS.red;
				if(red > 0){
					red = mainSS.red - 0.08f;
					if(red < 0) red = 0;
				}
				mainSS.setColor(alpha,red,0,0);
			}
			else mainSS.setColor(0,mainSS.red,0,0);
		}
	}
#endregion



#region GroundCharacter スーパークラス実装メソッド
	
	public override bool groundFirst(){
		if(finishFlag) return false;

		switch(fz){
		case 0:
			count ++;
			// count reaches 61 on the 61st call in state 0, so the launch happens then; until that
			// point this class assigns no velocity.
			if(count > 60){
				hSpeed = Speed*Mathf.Cos(shotRad);
				vSpeed = Speed*Mathf.Sin(shotRad);
				fz ++;
			}
			break;
		case 1:
			// Here any limit flag ends the flight, whatever the direction of travel.
			if(limitFlg != 0){
				fz = DeadSTANo;
			}
			break;
		case DeadSTANo:
			if(dmgHit){
				changeEnemyDamageColor();
			}
			else{
				mainSS.setAnimeActive(false);
			}
			fz++;
			for(int i = 0;i < ptclCnt;i++){
				mcParticles[i].Stop();
			}
			break;
		case DeadSTANo+1:
			if(dmgHit){
				enemyDownColorChange();
				// A damaged bullet waits here until the fade reaches zero alpha, which takes 30
				// frames from full alpha.
				if(mainSS.alpha > 0) break;
			}
			int total = 0;
			for(int i = 0;i < ptclCnt;i++){
				if(mcParticles[i].isPlaying) mcParticles[i].Stop();
				total += mcParticles[i].particleCount;
			}
			if(total < 1) return false;
			break;
		}
		
		return true;
	}
	
	
	public override bool groundBack(){
		if(fz < deadSta){
			if(somethingHit){
				if(totalDmg > 0){
					dmgHit = true;
				}
				fz = deadSta;
				bodyAttackPower = weaponAttackPower = 0;
			}
		}
		return true;	
	}
	
	
	
	public override void groundInit(){

		width = 8;
		height = 8;
		gravity = 0.125f;
		
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1f,0,0,0);
		mainSS.setAnimeActive(false);

		dmgHit = false;
		finishFlag = false;

		locMode = preLocMode = LocationMode.SCREEN_OUT;
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		nowHp = 1;
	}
	
	// パラメータ等の初期設定が成功したらtrue、失敗したらfalse
	protected override bool resetParameter(){
		return base.resetParameter();
	}
	
	public override void resetActionCharacter(bool total_reset){
		finishFlag = true;
		for(int i = 0;i < ptclCnt;i++){
			mcParticles[i].Stop(true);
			mcParticles[i].Clear(true);
			particlesActiveFlg[i].forceSetActiveFlag(false);
			particlesActiveFlg[i].setActiveFalse();
		}
	}

	public override void Final(){
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
#endregion

	
}
