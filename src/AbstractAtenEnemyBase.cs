/*
 * Base for enemies pooled by an arm: setAtenArm binds the arm, and taskOut returns an enemy to
 * waiting and, in boss mode, frees its arm slot through birdDown.
 */
using UnityEngine;
using L2MobTask;

public abstract class AbstractAtenEnemyBase : L2MobTask.GroundCharacter {
	
	public bool bossMode = false;

	protected AtenArm parent = null;
	
	protected AtenLa boss = null;

	protected bool waiting = true;

	public abstract void wakeUp(ref Vector3 pos, L2MobTask.MoveCharacterBase.ObjectDirection dir);

	public override void taskOut() {
		waiting = true;
		if( bossMode && parent != null)
		{
			parent.birdDown();
		}
		base.taskOut();
	}

	public void setAtenArm(AtenArm arm)
	{
		parent = arm;
		eventActiveFlg = 6;
		for (int i = 0; i < SSContainers.Length; i++) {
			SSContainers [i].setAnimeActive (false);
		}
	}

	public void setAtenLa(AtenLa bo)
	{
		boss = bo;
	}

	public void forceDown()
	{
		fz = deadSta;
		// Dropping the arm means a later taskOut skips birdDown.
		parent = null;
	}

	public bool isWaiting()
	{
		return waiting;
	}
}
