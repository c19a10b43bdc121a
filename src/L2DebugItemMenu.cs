/*
 * Lists the player's items as toggles. Opening the menu checks each toggle whose item count is
 * above zero, and changing a toggle grants or removes the item and updates equipment.
 */
using UnityEngine;
using UnityEngine.UI;


public class L2DebugItemMenu : AbstractL2DebugSubMenuBase {

	public Toggle[] tglItems;

	private L2Base.L2System l2sys;
	private L2DebugCore sysCore;

	/// <summary>
	/// Each index matches tglItems and the id passed to onItemCheckChanged, and each string is
	/// passed to the game system as the item key.
	/// </summary>
	private	string[] itemNames = new string[]{ 
		"Feather",
		"G Claw", //Gale Claw
		"G Band", //Gale Band
		"Snow Shoes",
		"Glove",
		"Gauntlet",
		"Vajra",
		"Spaulder",
		"F Torque", //Fire Torque
		"Ring",
		"Scalesphere",
		"Ice Cape",
		"Clay Doll",
		"Book",
		"Mjolnir",
		"Whip2",
		"Whip3",
		"Knife",
		"Rapier",
		"Axe",
		"Katana",
		"Shuriken",
		"R-Shuriken", //Star Shuriken
		"E-Spear", //Earth Spear
		"Flare Gun",
		"Bomb",
		"Chakram",
		"Caltrops",
		"Pistol",
		"Ankh Jewel",
		"Shield",
		"Shield2",
		"Shield3",
		"Origin Seal",
		"Birth Seal",
		"Life Seal",
		"Death Seal",
	};

	/// <summary>
	/// Set while openMenu syncs the toggles, so the handler ignores those changes.
	/// </summary>
	private bool noaction;

	void Awake () {
		sysCore = GameObject.Find ("SystemMain").GetComponent<L2DebugCore>();
		noaction = true;
	}

	public override void openMenu(){
		base.openMenu ();
		l2sys = sysCore.L2Sys;
		noaction = true;
		for (int i = 0; i < itemNames.Length; i ++) {
			if(l2sys.getItemNum(itemNames[i]) > 0){
				tglItems[i].isOn = true;
			}else{
				tglItems[i].isOn = false;
			}
		}
		noaction = false;
	}


	// Update is called once per frame
	void Update () {
	
	}


	public void onItemCheckChanged( int id){

		if ( noaction) {
			return;
		}

		// Index 14 is "Mjolnir", which is set as the use item instead of equipped; "Clay Doll" is
		// granted but not equipped.
		if ( id == 14 ) {
			if(tglItems[id].isOn){
				l2sys.setItem (itemNames[id], 1, true, false, true);
				l2sys.setUseItem(L2Hit.USEITEM.USE_MJOLNIR);
			}else{
				l2sys.setItem (itemNames[id],0,true, false, true);
			}
		} else {
			if(tglItems[id].isOn){
				l2sys.setItem (itemNames[id], 1, true, false, true);
				if(itemNames[id] != "Clay Doll"){
					l2sys.equipItem (itemNames[id],true);
				}
			}else{
				l2sys.unEquipItem (itemNames[id]);
				l2sys.setItem (itemNames[id], 0, true, false, true);
			}
		}

		// The player rechecks its equipment after every change.
		l2sys.getPlayer().checkEquipItem();
	}

}
