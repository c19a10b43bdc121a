/*
 * Drives a homing shot owned by an AngraMainyu. setOtamaPrameter sets its heading in degrees,
 * along with its speed, power and hit points. groundFirst then turns it a little each frame toward
 * a point 10 units above the player and rotates the sprite to match. Once groundBack sees its hit
 * points gone, the death states stop it, tell the parent once through callOtamaOut, and fade it
 * until alpha and particles are both gone.
 */
using UnityEngine;
using L2MobTask;

public class AngraMainyuOtama : GroundCharacter{
	public AngraMainyuOtama(){
	}

	private SpriteStudioContainer mainSS;
	private bool finishFlag;
	/// <summary>
	/// Heading in radians, kept within -π to π; aclRad is the turn applied each frame, limited to
	/// ±2°.
	/// </summary>
	private float moveRad;
	private float aclRad;
	private AngraMainyu parent;

#region メソッド
	public void setOtamaPrameter(AngraMainyu p,int hp,int power,float spd,float deg){
		parent = p;
		aclRad = 0;
		moveRad = deg*Mathf.Deg2Rad;
		Speed = spd;
		hSpeed = Speed*Mathf.Cos(moveRad);
		vSpeed = Speed*Mathf.Sin(moveRad);
		bodyAttackPower = weaponAttackPower = power;
		nowHp = hp;

		mainSS.setAnime(mainSS.getAnimeIndexNo("otama"),0,0,1f);
		mainSS.setAnimeActive(true);
		gameObject.transform.rotation = Quaternion.AngleAxis(deg,Vector3.forward);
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
			else{
				mainSS.setColor(0,0,0,0);
			}
		}
	}
#endregion


#region GroundCharacter スーパークラス実装メソッド
	
	public override bool groundFirst(){
		if(finishFlag) return false;

		switch(fz){
		case 0:

			// プレイヤーを狙って撃つ
			Vector3 targetPos = pl.getPlayerPositon();
			targetPos.y += 10;
			float theta = Mathf.Atan2(targetPos.y - actionPosition.y,targetPos.x - actionPosition.x);
			float diff = theta-moveRad;
			// Wraps the error into -π to π so the turn takes the short way. A target at 170° with
			// a heading of -170° gives 340°, which wraps to -20°.
			diff = (diff > Mathf.PI) ? diff-2*Mathf.PI : (diff < -Mathf.PI) ? diff+2*Mathf.PI : diff;
			// The turn rate steps 0.25° a frame toward the error instead of jumping to it, so from
			// straight flight it takes 8 frames to reach the 2° cap.
			if(diff < aclRad){
				aclRad -= 0.25f*Mathf.Deg2Rad;
				aclRad = (aclRad < -2f*Mathf.Deg2Rad) ? -2f*Mathf.Deg2Rad : aclRad;
			}
			else if (diff > aclRad){
				aclRad += 0.25f*Mathf.Deg2Rad;
				aclRad = (aclRad > 2f*Mathf.Deg2Rad) ? 2f*Mathf.Deg2Rad : aclRad;
			}

			moveRad += aclRad;
			moveRad = (moveRad > Mathf.PI) ? moveRad-2*Mathf.PI : (moveRad < -Mathf.PI) ? moveRad+2*Mathf.PI : moveRad;
			hSpeed = Speed*Mathf.Cos(moveRad);
			vSpeed = Speed*Mathf.Sin(moveRad);

			gameObject.transform.rotation = Quaternion.AngleAxis(moveRad*Mathf.Rad2Deg,Vector3.forward);

			break;
		case DeadSTANo:
			changeEnemyDamageColor();
			fz ++;
			for(int i = 0;i < ptclCnt;i++){
				mcParticles[i].Stop();
			}
			hSpeed = 0;
			vSpeed = 0;
			bodyAttackPower = weaponAttackPower = 0;
			// This case runs once because fz has already advanced, so the parent hears once from
			// each Otama.
			parent.callOtamaOut();
			break;
		case DeadSTANo+1:
			enemyDownColorChange();
			int total = 0;
			for(int i = 0;i < ptclCnt;i++){
				if(mcParticles[i].isPlaying) mcParticles[i].Stop(true);
				total += mcParticles[i].particleCount;
			}
			// Particles are counted and stopped every frame, but the result is only used after
			// alpha reaches zero.
			if(mainSS.alpha > 0) break;
			if(total < 1) return false;
			break;
		}
		

		return true;
	}
	
	
	public override bool groundBack(){


		if(fz < deadSta){
			if(nowHp < 1){
				fz = deadSta;
			}
		}
		
		return true;	
	}
	
	
	
	public override void groundInit(){

		width = 12f;
		height = 12;
		gravity = 0.125f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1,0,0,0);
		mainSS.setAnimeActive(false);

		finishFlag = false;
		moveRad = 0;
		aclRad = 0;
		locMode = preLocMode = LocationMode.SCREEN_OUT;
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
		// The player reference is taken here because state 0 of groundFirst reads the player's
		// position every frame.
		pl = sys.getPlayer();
		setCenterHeightMode(1);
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
