/*
 * Drives one shot that flies from its launch velocity until a limit flag or a hit ends it, then
 * winds down. setShotParameter arms it after groundInit; groundBack moves fz to deadSta on any hit
 * and records whether damage was dealt; groundFirst then flashes or stops the animation, stops the
 * particles, fades if damaged, and returns false once no particles remain.
 */
using UnityEngine;
using L2MobTask;

public class AngraMainyuBall : GroundCharacter{
	public AngraMainyuBall(){
	}


	private SpriteStudioContainer mainSS;
	private bool finishFlag;
	private bool dmgHit;


	/// <summary>
	/// Runs each frame of a damaged death; from full alpha it takes 30 calls to reach zero, since 1
	/// - 29 × 0.034 is still 0.014 and the 30th step drops below zero.
	/// </summary>
	protected override void enemyDownColorChange(){
		float alpha = mainSS.alpha;
		if(alpha > 0){
			// Fades about 3.4% alpha and 8% red a frame; red is clamped at 0, and the last step
			// sets alpha to zero.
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


	/// <summary>
	/// rad is in radians; with spd 2 and rad π/2, hSpeed is 0 and vSpeed is 2.
	/// </summary>
	public void setShotParameter(int pow,float spd,float rad){
		bodyAttackPower = weaponAttackPower = pow;
		Speed = spd;
		hSpeed = Speed*Mathf.Cos(rad);
		vSpeed = Speed*Mathf.Sin(rad);
		fz = 0;
		mainSS.setAnime(mainSS.getAnimeIndexNo("fire"),0,0,1);
		mainSS.setAnimeActive(true);
	}



#region GroundCharacter スーパークラス実装メソッド
	
	public override bool groundFirst(){
		if(finishFlag) return false;

		switch(fz){
		case 0:
			// A limit flag is ignored while vSpeed is zero or positive.
			if(limitFlg != 0){
				if(vSpeed < 0) fz = DeadSTANo;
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
				// With both powers at zero, the ball deals no damage during its fade.
				bodyAttackPower = weaponAttackPower = 0;
			}
		}
		return true;	
	}
	
	
	
	public override void groundInit(){

		width = 8;
		height = 8;
		gravity = 0.25f;
		
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1,0,0,0);
		mainSS.setAnimeActive(false);
	

		dmgHit = false;
		finishFlag = false;



		locMode = preLocMode = LocationMode.THREWFALL;
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		nowHp = 1;
	}
	
	// パラメータ等の初期設定が成功したらtrue、失敗したらfalse
	protected override bool resetParameter(){
		return base.resetParameter();
	}
	
	public override void resetActionCharacter(bool total_reset){
		// With finishFlag set, every later groundFirst returns false; the particles are cleared at
		// once rather than left to drain.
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
