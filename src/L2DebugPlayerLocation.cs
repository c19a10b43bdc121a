/*
 * Debug overlay that, while shown, refreshes every frame with the current field, room and view
 * from the scroll system and the player's cell position within that view. Hiding only sets alpha
 * to 0 and stops the refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using L2Base;

public class L2DebugPlayerLocation : MonoBehaviour {

	public Text fieldNo;
	public Text fieldName;
	public Text roomNo;
	public Text roomName;

	public CanvasGroup scrollFlg;
	public Text viewX;
	public Text viewY;
	public Text viewName;

	public Text playerCX;
	public Text playerCY;

	private L2System l2sys;
	private L2SystemCore sysCore;
	private CanvasGroup myGroup;

	private bool showFlg;

	// Use this for initialization
	void Awake () {
		sysCore = GameObject.Find ("SystemMain").GetComponent<L2SystemCore>();
		myGroup = GetComponent<CanvasGroup> ();

		hidePlayerPosView ();
	}


	private void updateStatusView(){
		BGScrollSystem scsys = sysCore.ScrollSystem;
		// With no scroll system nothing is updated, and the labels keep their last values.
		if ( scsys == null) {
			return;
		}

		fieldNo.text = sysCore.SceaneNo.ToString ();
		// A negative scene number has no entry in fieldNameList and is shown as a test field.
		if (sysCore.SceaneNo >= 0) {
			fieldName.text = sysCore.fieldNameList [sysCore.SceaneNo];
		} else {
			fieldName.text = "TEST FIELD";
		}

		ViewProperty vw = scsys.getCurrentView ();
		// Outside any view every label is reset to dashes and the player cell shows OUT.
		if (vw == null) {
			roomNo.text = "--";
			roomName.text = "----";

			scrollFlg.alpha = 0;

			viewX.text = "--";
			viewY.text = "--";
			viewName.text = "----";

			playerCX.text = "OUT";
			playerCY.text = "OUT";

		} else {

			RoomProperty rm = vw.Room;

			roomNo.text = scsys.roomSetter.getRoomNo( rm).ToString();
			roomName.text = rm.RoomName;

			if( rm.Scrolling){
				scrollFlg.alpha = 1;
			}else{
				scrollFlg.alpha = 0;
			}

			viewX.text = vw.ViewX.ToString();
			viewY.text = vw.ViewY.ToString();
			viewName.text = vw.DebugViewName;

			NewPlayer player =  l2sys.getPlayer();
			// Cell coordinates are the player's offset from the view's left and bottom edges
			// divided by NumberCls, truncated toward zero by the int cast.
			int pcx = (int)((player.gameObject.transform.position.x - vw.ViewLeft)/BGAbstractScrollController.NumberCls);
			int pcy = (int)((player.gameObject.transform.position.y - vw.ViewBottom)/BGAbstractScrollController.NumberCls);

			playerCX.text = pcx.ToString();
			playerCY.text = pcy.ToString();
		}
	}

	// Update is called once per frame
	void Update () {
		// The system reference is fetched from the core in Update and retried each frame until it
		// is set.
		if ( l2sys == null) {
			l2sys = sysCore.L2Sys;
		}

		if (showFlg) {
			updateStatusView ();
		}
	}


	/**** public functions 
	 */

	public void showPlayerPosView(){
		showFlg = true;
		myGroup.alpha = 1;
		updateStatusView ();
	}

	public void hidePlayerPosView(){
		showFlg = false;
		myGroup.alpha = 0;
	}

	public bool isShow{
		get{
			return showFlg;
		}
	}


}
