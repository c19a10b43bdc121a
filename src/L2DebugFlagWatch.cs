/*
 * Keeps a fixed list of watched flags, one slot per child watch panel, and shows their live values
 * in a gadget. Flag panels add and remove entries with setFlagWatch and deleteFlagWatch, which
 * mark slots active or free in place. Only when the gadget is shown does updateFlagWatch pack the
 * active entries to the front and bind each slot to its panel.
 */
using System.Collections.Generic;
using L2Base;
using L2Flag;

using UnityEngine;

public class L2DebugFlagWatch : MonoBehaviour {

	/// <summary>
	/// One watch slot; sheetNo and flagNo are -1 until the slot is first used.
	/// </summary>
	public struct FlagWatchSet{
		public int sheetNo;
		public int flagNo;
		public bool active;
	}

	private int maxlist;
	
	private FlagWatchSet[] watchList;
	private L2DebugFlagPanelB[] watchPnls;

	private L2System l2sys;
	private CanvasGroup cgrp;
	private bool openFlg;

	// Use this for initialization
	void Awake () {
		l2sys =  GameObject.Find("GameSystem").GetComponent<L2System>();
		watchPnls = GetComponentsInChildren<L2DebugFlagPanelB>();

		cgrp = GetComponent<CanvasGroup>();
		maxlist = watchPnls.Length;
		watchList =  new FlagWatchSet[maxlist];

		for(int i = 0; i < maxlist; i ++){
			watchList[i].active = false;
			watchList[i].flagNo = -1;
			watchList[i].sheetNo = -1;

		}

		openFlg = false;

	}
	
	void Start () {
		foreach ( L2DebugFlagPanelB p in watchPnls) {
			p.setL2System(l2sys);
			p.setFlagWatch (this);
			p.showWatch(false);
		}
		showWatchGadjet(false);

	}

	/***** public method
	 * 		Menu open from flag menu setFlagWatch(sheetNo, flagNo)
	 * 		and "watch" toggle click 
	 */

	public void showWatchGadjet( bool showFlg){
		if (showFlg) {
			this.gameObject.SetActive (true);
			cgrp.alpha = 1.0f;
			updateFlagWatch();
			openFlg = true;
		} else {
			cgrp.alpha = 0.0f;
			this.gameObject.SetActive (false);
			openFlg = false;
		}
	}


	/// <summary>
	/// An active slot loads its sheet and shows the flag, a null sheet list blanks the panel, and a
	/// free slot hides its panel.
	/// </summary>
	private void showWatchPanelFunc(int i){
		if (watchList [i].active) {
			List< L2FlagBase > flagBase = null;
			l2sys.getSheetData( watchList[i].sheetNo , out flagBase);

			if(flagBase != null){
				watchPnls[i].setFlagData( watchList[i].sheetNo, watchList[i].flagNo ,flagBase[ watchList[i].flagNo ], true );
				watchPnls[i].showWatch(true);
			}else{
				watchPnls[i].disableFlagPanel();
			}

		} else {
			watchPnls [i].showWatch (false);
		}

	}

	private void updateFlagWatch(){
		int i = 0;


		// Moves each active entry into the first free slot before it, keeping order, so [free, A,
		// free, B] becomes [A, B, free, free].
		for(i = 0; i < maxlist; i ++){
			if(! watchList[i].active){
				for(int j = i; j < maxlist ; j ++ ){
					if(watchList[j].active){
						watchList[i].active = watchList[j].active;
						watchList[i].flagNo = watchList[j].flagNo;
						watchList[i].sheetNo = watchList[j].sheetNo;
						watchList[j].active = false;
						break;
					}
				}
			}
		}

		for(i = 0; i < maxlist; i ++){
			showWatchPanelFunc(i);
		}
	}

	/// <summary>
	/// Returns true when the flag is already watched or a free slot was taken, and false only when
	/// every slot is in use.
	/// </summary>
	public bool setFlagWatch( int sheet, int flag){
		for(int i = 0; i < maxlist; i ++){
			if(watchList[i].active &&
			   watchList[i].sheetNo == sheet &&
			   watchList[i].flagNo == flag
			   ){
				return true;
			}

		}

		for (int i = 0; i < maxlist; i ++) {
			if (! watchList [i].active) {
				watchList [i].active = true;
				watchList [i].sheetNo = sheet;
				watchList [i].flagNo = flag;
				return true;
			}
		}
		
		return false;
	}

	public bool deleteFlagWatch( int sheet, int flag){
		for (int i = 0; i < maxlist; i ++) {
			if ( watchList [i].active  && watchList[i].sheetNo == sheet &&
			    watchList[i].flagNo == flag) {
				watchList[i].active = false;
				return true;
			}
		}
		return false;
	}

	public bool isFlagWatching( int sheet, int flag){
		foreach (FlagWatchSet f in watchList) {
			if( f.active &&
			   f.sheetNo == sheet && 
			   f.flagNo == flag){
				return true;
			}
		}
		return false;
	}

	public bool isOpen{
		get{
			return openFlg;
		}
	}

}
