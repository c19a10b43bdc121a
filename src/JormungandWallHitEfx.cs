/*
 * Wall-hit effect that shifts each frame by the stage's rounded scroll step for as long as its
 * base update keeps it alive.
 */
using UnityEngine;

using L2Base;
using L2MobTask;

public class JormungandWallHitEfx : SSResponseEfx{

	JormungandStageController stCon ;

	public void setJormungandStageController(JormungandStageController con)
	{
		stCon = con;
	}

	public override bool ActionCharacterFarst()
	{
		if( base.ActionCharacterFarst() ){
			this.actionPosition.x += stCon._frameAddPos;
			return true;
		}
		return false;
	}
}
