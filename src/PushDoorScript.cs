/*
 * A door opened by pushing against it. ActionCharacterBack counts the frames in a row that the
 * player pushes a child of the door in its facing direction. ActionCharacterFarst opens the door
 * once the count exceeds pushFrames, keeps it open, and closes it when the player moves more than
 * 50 units away. fz values: 0 idle, 1 pushing, 2 opening, 3 open, 4 closing. ActionCharacterBack
 * does nothing while a system stop flag in systemStopFlg is set.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class PushDoorScript : MoveCharacterBase
{
	public string openState;
	public string openAnimeState;
	public string closeState;
	public string closeAnimeState;
	public int pushFrames;

	private int count;
	private Animator myAnime;
	private GameObject plObj;

	private int targetAct;

	public override bool ActionCharacterBack ()
	{
		if(sys.getSysFlag((SYSTEMFLAG)systemStopFlg)!=0){
			return true;
		}
		switch (fz) {
		case 0:
			if(sys.isActionEvent(PLAYERACTION.push)){
				if (sys.getPlayerPushObject ().IsChildOf (transform)) {
					PLAYEREVENT playerevt=sys.getPlayerEvent();
					//＋ドアに対して押していることかどうか　重要
					if ((playerevt.actionKeys & targetAct) != 0) {
						fz = 1;
						count = 0;
					}
				}
			}
			break;
		case 1:
			if (sys.isActionEvent (PLAYERACTION.push)) {
//プッシュオブジェクトの配下で、かつ＋ドアに対して押していることかどうか　重要
				PLAYEREVENT playerevt=sys.getPlayerEvent();
				if (sys.getPlayerPushObject().IsChildOf(transform) && (playerevt.actionKeys & targetAct) != 0) {
					count++;
				} else {
					// Any break in the push, whether the wrong object or the wrong direction,
					// resets the count.
					fz = 0;
					count = 0;
				}
			} else {
				fz = 0;
				count = 0;
			}
			break;
		}
		return true;
	}
	public override bool ActionCharacterFarst()
	{
		AnimatorStateInfo animefo;
		actionPosition = transform.position;
		switch (fz) {
		case 0:
			break;
		case 1:
			// The door opens only when count is strictly greater than pushFrames, so pushFrames 60
			// opens at count 61; the push sound plays when count is 0, 10, 20 and so on.
			if (count > pushFrames) {
				fz=2;
				myAnime.Play(openAnimeState);
			}else if((count%10)==0){
				playSE(151,1.0f,0.700f);
			}
			break;
		case 2:
			animefo = myAnime.GetCurrentAnimatorStateInfo (0);
			if (animefo.normalizedTime >= 1.000f) {
				myAnime.Play(openState);
				fz=3;
			}
			break;
		case 3:
			//開けた状態
			float dis;
			// This is the squared x/y distance, so 2500 equals a distance of 50 units.
			dis = Mathf.Pow (actionPosition.x - plObj.transform.position.x, 2.000f) + Mathf.Pow (actionPosition.y - plObj.transform.position.y, 2.000f);
			if (dis > 2500.000f) {
				fz = 4;
				myAnime.Play(closeAnimeState);
			}
			break;
		// Handles fz 4: when the close animation ends, the door plays the closed state and returns
		// to idle.
		default:
			animefo = myAnime.GetCurrentAnimatorStateInfo (0);
			if (animefo.normalizedTime >= 1.000f) {
				playSE(11,1.0f,1.000f);
				myAnime.Play(closeState);
				fz=0;
			}
			break;
		}
		return true;;
	}
	public override void Init(){
		// 引数で取得する以外の情報を取得する
		Vector3 vv;
		vv.x = 1.000f;
		vv.y = 1.000f;
		vv.z = 1.000f;
		plObj = sys.getPlayer ().gameObject;
		backUpStartPositon = startPosition = actionPosition = transform.position;
		AnimatorStopper animestop = gameObject.GetComponentInChildren<AnimatorStopper> ();
		if (animestop != null) {
			systemStopFlg = animestop.getStopMask ();
		}else{
			systemStopFlg = (ushort)(SYSTEMFLAG.STOP_GMK | SYSTEMFLAG.STOP_GMK_AREA|SYSTEMFLAG.STOP_POSE);
		}
		preLocMode=locMode = LocationMode.WALL;
		fz = 0;
		// A left-facing door is mirrored with scale x set to -1 and answers push_left.
		if (MoveDirection == ObjectDirection.RIGHT) {
			targetAct = (int)PLAYERACTION.push_right;
		} else {
			targetAct = (int)PLAYERACTION.push_left;
			vv.x = -1.000f;
		}
		transform.localScale = vv;
		myAnime = gameObject.GetComponentInChildren<Animator> ();
		fz = 0;
		myAnime.Play (closeState);
		resetActionCharacter (true);
	}
	public override void resetActionCharacter(bool total_reset){
		count=0;
	}
    //SEと同じ要素
    public void setSeVol(AnimationEvent anmEv) { }	//音量設定

    public void playSE(string seName) { }
    public void stopSE(string seName) { }
    public void fadeinSe(AnimationEvent anmEv) { }	//フェードイン
    public void fadeoutSe(AnimationEvent anmEv) { }	//フェードアウト
    public void stopAllSe() { }
}
