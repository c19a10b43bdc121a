/*
 * Debug options panel whose toggles drive the player-location view, hit-box drawing, the
 * flag-watch gadget and two game-system modes, with an achievements reset and a forced wait value.
 * openMenu reads the current state back into the controls each time the menu opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class L2DebugHitChkMenu : AbstractL2DebugSubMenuBase {

	public Toggle HitCheckBox;
	public Toggle StatusCheckBox;
	public Toggle FlagwatchCheckBox;

	public Toggle PandaHpCheckBox;
	public Toggle PandaCheckBox;

	public InputField WaitTextBox;

	public L2DebugPlayerLocation PlayerlocViewer;
	public L2DebugFlagWatch FlagWatchViewer;

	private L2Base.L2System l2sys;
	private L2DebugCore sysCore;

	// Use this for initialization
	void Awake () {
		sysCore = GameObject.Find ("SystemMain").GetComponent<L2DebugCore>();
		
	}
	
	public override void openMenu(){
		base.openMenu ();

		// The system is taken from the core on every open, so the toggle handlers rely on openMenu
		// having run first.
		l2sys = sysCore.L2Sys;
		// Toggles are disabled while their isOn is set from the current state and are enabled
		// again afterwards.
		StatusCheckBox.enabled = false;
		HitCheckBox.enabled = false;
		FlagwatchCheckBox.enabled = false;
		PandaHpCheckBox.enabled = false;
		PandaCheckBox.enabled = false;

		StatusCheckBox.isOn = PlayerlocViewer.isShow;
		HitCheckBox.isOn = l2sys.drawHitBoxFlag;
		FlagwatchCheckBox.isOn = FlagWatchViewer.isOpen;
		PandaHpCheckBox.isOn = l2sys.getPandaModeHP ();
		PandaCheckBox.isOn = l2sys.getPandaModeHit ();

		WaitTextBox.text = sysCore.forceWait.ToString ();

		StatusCheckBox.enabled = true;
		HitCheckBox.enabled = true;
		FlagwatchCheckBox.enabled = true;
		PandaHpCheckBox.enabled = true;
		PandaCheckBox.enabled = true;
		
	}


	// Update is called once per frame
	void Update () {
	
	}

	public void onAchivementsReset(){
		sysCore.clearAchivements ();
	}

	/// <summary>
	/// id selects the toggle: 0 the location view, 1 hit boxes, 2 the watch gadget, 3 and 4 the two
	/// panda modes.
	/// </summary>
	public void onHitCheckChanged(int id){
		switch ( id) {
		case 0:
			if( StatusCheckBox.isOn){
				PlayerlocViewer.showPlayerPosView();
			}else{
				PlayerlocViewer.hidePlayerPosView();
			}
			break;
		case 1:
			l2sys.drawHitBoxFlag = HitCheckBox.isOn;
			break;
		case 2:
			if(FlagwatchCheckBox.isOn){
				FlagWatchViewer.showWatchGadjet(true);
			}else{
				FlagWatchViewer.showWatchGadjet(false);
			}
		    break;
		case 3:
			if(PandaHpCheckBox.isOn){
				l2sys.setPandaModeHP(true);
			}else{
				l2sys.setPandaModeHP(false);
			}
			break;
		case 4:
			if(PandaCheckBox.isOn){
				l2sys.setPandaModeHit(true);
			}else{
				l2sys.setPandaModeHit(false);
			}
			break;
		}
	}

	public void setGameWait(){
		// Empty text leaves the wait unchanged; any other text goes through int.Parse.
		if ( WaitTextBox.text.Equals( string.Empty)) {
			return;
		}
		int wt = int.Parse (WaitTextBox.text);
		sysCore.forceWait = wt;

	}

}
