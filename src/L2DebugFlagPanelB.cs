/*
 * Watch-gadget variant of the flag panel that also shows the flag's sheet number and name, and
 * hides itself by deactivating its object and blanking its data.
 */
using UnityEngine;
using UnityEngine.UI;

using L2Base;
using L2Flag;

public class L2DebugFlagPanelB : L2DebugFlagPanelA {

	public Text txtSheetNo;
	public Text txtSheetName;

	private CanvasGroup cgrp;

	void Awake () {
		startBody ();
		cgrp = GetComponent<CanvasGroup> ();
	}
	
	void Update () {
		updateBody ();
	}

	public override  void setFlagData (int sheet, int flag, L2FlagBase flgBase, bool watch)
	{
		base.setFlagData (sheet, flag, flgBase, watch);
		txtSheetNo.text = sheet.ToString ();
		txtSheetName.text = l2sys.SeetNotoName (sheet);
	}

	public void showWatch(bool showflg){
		if (showflg) {
			this.gameObject.SetActive(true);
			cgrp.alpha = 1.0f;
		} else {
			this.gameObject.SetActive (false);
			disableFlagPanel ();
			cgrp.alpha = 0.0f;
		}
	}

}
