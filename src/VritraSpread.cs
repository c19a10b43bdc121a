/*
 * A straight enemy bullet that shifts by each whole-pixel scroll step before its normal movement;
 * setScrollController must precede its first update.
 */
using UnityEngine;
using L2MobTask;

public class VritraSpread : StraitEnemyBullet {

	private VritraScrollController scCon;
	
	public override void Init(){
		base.Init();
		systemStopFlg = 1080u;
	}
	public void setScrollController(VritraScrollController sc){
		scCon = sc;
	}
	
	public override bool groundFirst(){
		if(scCon._frameAddPos != 0){
			actionPosition.x += scCon._frameAddPos;
		}
		return base.groundFirst();
	}
}
