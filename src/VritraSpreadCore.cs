/*
 * A straight bullet that splits once into two VritraSpread bullets and passes its scroll
 * controller on to them. The split happens when its level-scaled frame countdown runs out or when
 * it hits something, whichever comes first. A hit also stops it, hides it and removes its damage.
 */
using UnityEngine;
using L2MobTask;

public class VritraSpreadCore : StraitEnemyBullet {

	public int baseSpreadFrame = 60;
	public int hardestSpreadFrame = -1;
	public GameObject VritraSpread;
	public bool toSpread;
	private int bltCount;
	private VritraScrollController scCon;

	private void spreadBullet(){
		toSpread = false;
		GameObject obj;
		VritraSpread vriSp;
		// The children fly 30 degrees either side of the current heading: a bullet moving along +x
		// (angle 0) splits into +30 and -30 degrees.
		float deg = Mathf.Atan2(vSpeed, hSpeed);
		deg += 30.0f * L2Global.DegToRad;
		for(int no = 0 ; no < 2 ; no++){
			obj = Instantiate(VritraSpread, actionPosition , Quaternion.identity);
			vriSp = obj.GetComponent<VritraSpread>();
			vriSp.initTask();
			vriSp.setBulletParameter(weaponAttackPower, moveSpeed, animeSpeed, deg - no * 60.0f * L2Global.DegToRad, "fire1", false);
			vriSp.setScrollController(scCon);
		}
	}
	//------ Unique public method ------
	public void setScrollController(VritraScrollController sc){
		scCon = sc;
	}
	
	//---------------------------------

	public override void Init(){
		base.Init();
		systemStopFlg = 1080u;
		bltCount = getLevelModValue(baseSpreadFrame , hardestSpreadFrame);
		toSpread = true;
	}

	public override bool groundFirst(){
		if(scCon._frameAddPos != 0){
			actionPosition.x += scCon._frameAddPos;
		}
		return base.groundFirst();
	}
	
	public override bool groundBack(){
		if(eventActiveFlg != 0){
			return true;
		}
		switch(fz){
		case 0:
			if(toSpread){
				bltCount--;
				if(bltCount < 1){
					spreadBullet();
				}
			}
			if(somethingHit){
				nowHp = 0;
				for(int no = 0 ; no < lightCnt ; no++){
					mcLights[no].enabled = false;
				}
				mySS.stopAnime();
				mySS.setAnimeActive(false);
				if(ptclControll == true){
					for(int no = 0 ; no < ptclCnt ; no++){
						mcParticles[no].Stop();
					}
				}
				// This check keeps a bullet that already split on its countdown from splitting
				// again on impact.
				if(toSpread){
					spreadBullet();
				}
				hSpeed = vSpeed = 0;
				weaponAttackPower = bodyAttackPower = 0;
				fz = 1;
			}
			break;
		}
		return true;
	}
}
