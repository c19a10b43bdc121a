/*
 * Drives a rod launched by an AngraMainyu. It flies along its angle until it passes a height near
 * mid-view, falls to the floor, and then fires AngraMainyuBall shots until its time to live runs
 * out. fz 0 is the flight, 1 the fall and 2 the firing. groundBack moves it to deadSta when its
 * own or the parent's hit points run out. The parent is told through callRodOut either when the
 * rod drops below the view or when its death begins.
 */
using UnityEngine;
using L2MobTask;

public class AngraManyuRod : GroundCharacter{
	public AngraManyuRod(){
	}
	
	/// <summary>
	/// Sets how many frames the rod fires for after landing; setRodParameter passes both values to
	/// getLevelModValue.
	/// </summary>
	public int baseTimtToLiveFrame = 180;
	public int hardestTimtToLiveFrame = -1;

	public GameObject bulletPrefab;
	
	private SpriteStudioContainer mainSS;
	private AngraMainyu parent;
	private GameObject joint_blt;
	private float targetY;
	private int bulletPow;
	private float bulletSpd;
	private int bltInterval;
	private int ttl;
	private float moveDeg;
	private int count;
	private bool finishFlag;




#region メソッド



	public void setRodParameter(AngraMainyu p,int rodHp,int rodPow,float deg,int bltPow,int interval){
		nowHp = rodHp;
		weaponAttackPower = bodyAttackPower = rodPow;
		parent = p;
		gameObject.transform.rotation = Quaternion.AngleAxis(deg,Vector3.forward);
		float rad = deg*Mathf.Deg2Rad;
		moveDeg = deg;
		hSpeed = 3.5f*Mathf.Cos(rad);
		vSpeed = 3.5f*Mathf.Sin(rad);
		bulletPow = bltPow;
		bulletSpd = 3;
		bltInterval = interval;
		ttl = getLevelModValue(baseTimtToLiveFrame,hardestTimtToLiveFrame);
		// The fall starts 20 units under the midpoint of the view's top and bottom limits; with
		// limits of 240 and 0, that point is 100.
		targetY = (myView.LimitTop + myView.LimitBottom)*0.5f - 20;

		mainSS.setAnimeActive(true);
		fz = 0;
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
			if(actionPosition.y < targetY){
				fz = 1;
				locMode = LocationMode.FALL;
			}
			break;
		case 1:
			if((collHitFlag & COL_FLOOR) != 0){
				fz = 2;
				playSE(L2SoundManager.DEFINE.CRASH2,0.6f,1.5f);
				hSpeed = 0;
				vSpeed = 0;
				// Turning the firing angle by 180° sends shots out opposite to the direction of
				// flight.
				moveDeg -= 180;
				count = 0;
			}
			else{
				// 画面外判定
				if(actionPosition.y < myView.LimitBottom){
					parent.callRodOut();
					return false;
				}
			}
			break;
		case 2:
			ttl --;
			if(ttl < 1){
				fz = deadSta;
				bodyAttackPower = weaponAttackPower = 0;
			}
			else{
				count ++;
				// A shot fires once count exceeds bltInterval, so every interval + 1 frames; an
				// interval of 30 fires on every 31st frame.
				if(count > bltInterval){
					count = 0;
					GameObject tmp = Instantiate(bulletPrefab,joint_blt.transform.position,Quaternion.identity);
					AngraMainyuBall set = tmp.GetComponent<AngraMainyuBall>();
					playSE(L2SoundManager.DEFINE.BOMB2,1,1);
					float deg = 0;
					deg = moveDeg-5+10*getRandom(17);
					// Speed is one fifth of bulletSpd for each step of the draw: a draw of 0 gives
					// 0.6 and a draw of 4 gives 3.
					float bltSpd = bulletSpd*((float)getRandom(5) + 1)/5f;
					set.initTask();
					// The ball's setShotParameter takes radians, so the angle in degrees is
					// converted here.
					set.setShotParameter(bulletPow,bltSpd,deg*Mathf.Deg2Rad);
				}
			}
			break;
		case DeadSTANo:
			fz++;
			parent.callRodOut();
			for(int i = 0;i < ptclCnt;i++){
				mcParticles[i].Stop();
			}
			changeEnemyDamageColor();
			break;
		case DeadSTANo+1:
			enemyDownColorChange();
			if(mainSS.alpha > 0) break;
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
			// Rods also die as soon as the parent has no hit points left.
			if(nowHp < 1 || parent.NowHitPoint < 1){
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
		finishFlag = false;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor(1,0,0,0);
		mainSS.setAnime(mainSS.getAnimeIndexNo("rod"),0,0,1);
		mainSS.setAnimeActive(false);
		// 射出ポイントを探す
		joint_blt = mainSS.getPartsJointObject("joint");

		locMode = preLocMode = LocationMode.SCREEN_OUT;
		setCenterHeightMode(1);
		nowHp = 1;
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
