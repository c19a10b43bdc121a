/*
 * Turns the stage controller's per-frame scroll into a slower background scroll. Each frame it
 * adds the scaled amount to a fractional buffer, publishes the rounded whole part as _frameAddPos
 * and keeps the remainder, so fractions add up over later frames. Init gives every child
 * background segment a reference to this scroller.
 */
using UnityEngine;

using L2Base;
using L2Task;
public class JormungandBGScroller : L2TaskSystemBase {
	
	float scBuf ;
	int scAdd ;
	public float rightLimit = 542.0f ;
	public JormungandStageController scrollController;
	public float scrollRatio = 0.75f;
	
	uint systemStopFlg = 1048u ;
	void Start(){
		this.getAndSetL2System();
		sys.setSceneTask(this , 31 , true);
	}
	
	public override bool Back(){
		return true;
	}
	
	public override bool Farst(){
		if( sys.getSysFlag((SYSTEMFLAG)systemStopFlg) != 0)
			return true;
		scBuf += scrollController._frameAddPos * scrollRatio;
		scAdd = Mathf.RoundToInt(scBuf);
		scBuf -= scAdd;
		return true ;
	}
	
	public override void Final(){
	}

	public override void Hit(){
	}
	
	public override void Init(){
		scBuf = 0;
		scAdd = 0;
		JormungandBGScript[] jbs = GetComponentsInChildren<JormungandBGScript>();
		for(int i = 0;i < jbs.Length; i++){
			jbs[i].setBgScroller(this);
		}
	}
	
	public override void pause(int level){
	}

	public int _frameAddPos{
		get{
			return scAdd;
		}
	}
}
