/*
 * Pages through one sheet's flags, fetched from the game system, onto a fixed set of child flag
 * panels. changeSheet reloads the flag list and falls back to the previous sheet when the lookup
 * fails, then fixPageNo clamps the page and changePage fills the panels. Opening the menu hides
 * the flag-watch gadget, and closing the menu shows it again if it was open before.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using L2Flag;
using L2Base;

public class L2DebugFlagMenu : AbstractL2DebugSubMenuBase {

	public InputField inpSheetNo;
	public InputField inpPageNo;

	public Text txtSheetName;

	public L2DebugFlagWatch watchMenu;

	private L2DebugFlagPanelA[] flgPanels; 
	private int sheetNo;
	private int oldSheetNo;
	private int pageNo;
	private int oldPageNo;

	private int pageCount;

	private L2System l2sys;
	private List< L2FlagBase > flagBase;
	private int currentFlags;

	private bool watchOpenChk;

	void Awake () {
		flgPanels = GetComponentsInChildren<L2DebugFlagPanelA> ();
		sheetNo = 0;
		pageNo = 0;
		oldSheetNo = 0;
		oldPageNo = 0;

		l2sys = GameObject.Find ("GameSystem").GetComponent<L2System> ();
	

		pageCount = 0;

		foreach(L2DebugFlagPanelA l in flgPanels){
			l.setL2System(l2sys);
			l.setFlagWatch(watchMenu);
			pageCount++;
		}

	}


	public override void openMenu(){
		base.openMenu ();
		changeSheet();

		watchOpenChk = watchMenu.isOpen;
		watchMenu.showWatchGadjet (false);

	}

	public override void closeMenu(){
		base.closeMenu ();
		if (watchOpenChk) {
			watchMenu.showWatchGadjet (true);
			
			
		}
	}

	/// <summary>
	/// 0 steps back, clamped at 0; any other value steps forward, and changeSheet rejects a sheet
	/// whose lookup returns a negative count.
	/// </summary>
	public void changeSheetNo(int updown){
		int up = sheetNo;

		switch (updown) {
		case 0:
			up --;
			if(up < 0){
				up = 0;
			}
			break;
		default:
			up ++;
			break;
		}

		if (up != sheetNo) {
			oldSheetNo = sheetNo;
			sheetNo = up;
			changeSheet ();
		}
	}

	public void changePageNo(int updown){

		int up = pageNo;

		switch (updown) {
		case 0:
			if(up < 1){
				up = 0;
			}else{
				up --;
			}
			break;
		default:
			up ++;
			break;
		}
	
		if (pageNo != up) {
			pageNo = up;
			fixPageNo();
			changePage ();
		}
	}

	private void fixPageNo(){
		// Clamps to the last page: with 10 panels and 25 flags, page 3 gives 30 >= 25, so pageNo
		// becomes 24 / 10 = 2; with no flags it becomes -1 / 10 = 0.
		if (pageCount * pageNo >= currentFlags) {
			pageNo =  (currentFlags - 1) / pageCount ;
		}
		if (pageNo < 0) {
			pageNo = 0;
		}
		inpPageNo.text = pageNo.ToString();
	}

	private void changeSheet(){

		currentFlags = l2sys.getSheetData (sheetNo, out flagBase);
		// A negative count means the requested sheet could not be loaded, so the previous sheet
		// and page are loaded again.
		if (currentFlags < 0) {
			currentFlags = l2sys.getSheetData (oldSheetNo, out flagBase);
			sheetNo = oldSheetNo;
			pageNo = oldPageNo;

		} else {
			oldPageNo = 0;
			pageNo = 0;
		}

		inpSheetNo.text = sheetNo.ToString ();
		txtSheetName.text = l2sys.SeetNotoName (sheetNo);

		fixPageNo ();
		changePage ();
		
	}

	public void chageSheetNoDirect(){
		oldSheetNo = sheetNo;
		sheetNo = int.Parse(inpSheetNo.text);
		changeSheet ();
	}


	private void changePage (){
		// The panel count is the page size: page 2 with 10 panels shows flags 20 to 29, and panels
		// past the last flag are blanked.
		int max = pageCount *pageNo;
		int k = max; // Current Flag No

		for (int i = 0; i < pageCount; i++) {
			if(k < currentFlags){
				flgPanels[i].setFlagData(sheetNo, k, flagBase[k],watchMenu.isFlagWatching(sheetNo,k));
			}else{
				flgPanels[i].disableFlagPanel();
			}
			k++;
		}

	}

	public void changePageNoDirect(){
		pageNo = int.Parse(inpPageNo.text);
		fixPageNo();
		changePage();
	}
}
