/*
 * Binds one row of the flag editor to a single flag. setFlagData fills the row, Update polls the
 * flag value and refreshes the input when it changes, and the value and watch controls write back
 * through the game system and the watch list. initSeq is raised while the code itself updates
 * controls, so the UI handlers ignore those changes. disableFlagPanel blanks the row and marks it
 * empty with -1 indexes and a null flag.
 */
using UnityEngine;
using UnityEngine.UI;

using L2Base;
using L2Flag;

public class L2DebugFlagPanelA : MonoBehaviour {

	private L2DebugFlagMenu flagMenu;

	private Text txtFlgNo;
	private Text txtFlgName;
	private Text txtFlgMemo;

	private Button btnSetVal;
	private InputField inpFlagValue;
	private Toggle tglWatch;

	protected L2System l2sys;

	protected bool initSeq;


	private L2FlagBase flgData;

	private short flagVal;

	private int sheetNo;
	private int flagNo;

	private L2DebugFlagWatch wMenu;


	protected void startBody () {

		Text[] txt = GetComponentsInChildren<Text> ();

		flagMenu = GetComponentInParent<L2DebugFlagMenu> ();
		tglWatch = GetComponentInChildren<Toggle> ();
		inpFlagValue = GetComponentInChildren<InputField> ();
		btnSetVal = GetComponentInChildren<Button> ();

		// Child texts are told apart by object name; the memo text may be absent, which
		// setFlagData allows for.
		foreach(Text t in txt){
			if(t.name.Equals("TxtFlagNo")){
				txtFlgNo = t;
			}else if(t.name.Equals("TxtFlagName")){
				txtFlgName = t;
			}else if(t.name.Equals("TxtFlagName (1)")){
				txtFlgMemo = t;
			}
		}
		initSeq = false;
	}


	protected void updateBody () {
		if (flgData != null) {
			short flv = flgData.flagValue;
			if (flv != flagVal) {
				flagVal = flv;
				inpFlagValue.text = flagVal.ToString ();
			}

		}
	}

	void Awake () {
		startBody ();
	}
	
	void Update () {
		updateBody ();
	}

	public void setFlagWatch( L2DebugFlagWatch watchBase){
		wMenu = watchBase;
	}

	public void setL2System( L2System l2s){
		l2sys = l2s; 
	}

	public virtual void setFlagData( int sheet, int flag, L2FlagBase flgBase, bool watch ){

		initSeq = true;
		inpFlagValue.enabled = false;
		btnSetVal.enabled = false;
		tglWatch.enabled = false;

		flgData = flgBase;
		flagVal = flgData.flagValue;
		tglWatch.isOn = watch;
		inpFlagValue.text = flagVal.ToString();
		txtFlgName.text = flgBase.flagName;
		txtFlgNo.text = flag.ToString();
		if(txtFlgMemo != null){
		   txtFlgMemo.text = flgBase.memo;
		}


		inpFlagValue.enabled = true;
		btnSetVal.enabled = true;
		tglWatch.enabled = true;

		sheetNo = sheet;
		flagNo = flag;
		
		initSeq = false;
	}

	public void disableFlagPanel(){
		initSeq = true;
		inpFlagValue.enabled = false;
		inpFlagValue.text = string.Empty;
		btnSetVal.enabled = false;
		tglWatch.enabled = false;
		tglWatch.isOn = false;

		txtFlgName.text = "----";
		txtFlgNo.text = "--";

		sheetNo = -1;
		flagNo = -1;
		flgData = null;

		initSeq = false;
	}

	public void setFlagValue (){
		if (initSeq) {
			return;
		}
		// The input is parsed as a short and written to the flag, and then setFlagToItem is
		// called.
		flagVal = short.Parse (inpFlagValue.text);
		l2sys.setFlagData (sheetNo, flagNo, flagVal);
		l2sys.setFlagToItem ();
	}



	public void changeWatchToggle(bool switchFlg){
		if (initSeq || flgData == null) {
			return;
		}
		initSeq = true;
		// The toggle already shows the new state; turning it on keeps it on only if the watch list
		// accepts the flag, which fails when every slot is taken.
		if(tglWatch.isOn){
			tglWatch.isOn = tglWatchOn();
		}else{
			tglWatch.isOn = tglWatchOff();
		}

		initSeq = false;
	}

	private bool tglWatchOn(){

		return wMenu.setFlagWatch (sheetNo, flagNo);
	}

	private bool tglWatchOff(){
		wMenu.deleteFlagWatch (sheetNo, flagNo);
		return false;
	}


}
