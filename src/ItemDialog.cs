/*
 * Shows a one-page dialog with an item's icon and text, or with a message cell taken from a named
 * sheet, and closes it on an OK or cancel key press. Callers queue strings with setMess(string),
 * and optionally a number with setMess(int), before StartSwitch. StartSwitch reads that queue,
 * fills the controller's icon and text, and then empties the queue. StartSwitch returns at once
 * while first is set; Init clears first after it has built the canvas once. Farst then moves sta
 * from 1 to 2 and, on a key press, closes the dialog.
 */
using UnityEngine;

/// <summary>
/// Item dialog page, frameless menu slot 1 (NFCANVAS.ItemDialg). setMess gives the item name, or
/// "Message" then sheet and cell; a following "kataribe" marks a storyteller call. setMess(int)
/// adds a mantra chip number. OK or cancel closes it.
/// </summary>
public class ItemDialog : L2Menu.MenuObjBase {
	ItemDialogController con;
	/// <summary>
	/// Holds at most ten queued strings. setMess(string) writes at StringCount with no bound, so no
	/// more than ten strings may be queued between two calls of StartSwitch.
	/// </summary>
	private string[] MessString = new string[10];
	private int StringCount;
	/// <summary>
	/// -1 means no number is queued. Any value of zero or more is appended after the text: for
	/// example, setMess(5) adds " 5".
	/// </summary>
	private int MessInt = -1;
	private bool kataribe;

	public override void StartSwitch() {
		if(first) {
			return;
		}
		// The flag is true only when at least two strings were queued and the last one is
		// "kataribe". A lone "kataribe" gives false.
		kataribe = StringCount > 1 && MessString[StringCount - 1] == "kataribe";
		if(MessString[0] == "Message") {
			con.Icon.gameObject.SetActive(false);
			// Strings 1 and 2 give the sheet and cell. The icon is hidden, and any queued number
			// is not shown on this path.
			con.DialogText.text = sys.getMojiText(true, MessString[1], MessString[2], GarvoZa.mojiScriptType.item);
		}
		else {
			ItemData item = L2SystemCore.getItemData(MessString[0]);
			// An unknown item ID hides the icon, but the text is still looked up in "itemText"
			// under the same ID.
			con.Icon.gameObject.SetActive(item != null);
			if(item != null) {
				con.Icon.sprite = L2SystemCore.getMenuIconSprite(item);
			}
			con.DialogText.text = sys.getMojiText(true, "itemText", MessString[0], GarvoZa.mojiScriptType.item);
			if(MessInt >= 0) {
				con.DialogText.text += " " + MessInt;
			}
		}
		// Clearing the queue here lets the next open start at slot 0. Without this step, the
		// strings queued for the next open would be appended after the old ones.
		for(int i = 0; i < 10; i++) {
			MessString[i] = null;
		}
		StringCount = 0;
		MessInt = -1;
		m_obj.SetActive(true);
		con.DialogBase.SetActive(true);
		// 開いたフレームの決定キーで閉じないよう、次のフレームから受け付ける
		sta = 1;
	}

	public override void EndSwitch() {
		m_obj.SetActive(false);
		sta = 0;
	}

	public override L2Menu.MENUOBJECT leftSlide() {
		return L2Menu.MENUOBJECT.item;
	}

	public override L2Menu.MENUOBJECT rightSlide() {
		return L2Menu.MENUOBJECT.item;
	}

	public override void Init() {
		if(first) {
			m_obj = (GameObject)Instantiate(Resources.Load("Draderia/itemdialogueCanvas"), Vector3.zero, Quaternion.identity);
			m_obj.transform.SetParent(transform, false);
			m_obj.SetActive(false);
			sys.setMenuObjectNF(this, (int)L2Menu.NFCANVAS.ItemDialg);
			transform.SetParent(sys_obj.transform, false);
			con = m_obj.GetComponent<ItemDialogController>();
			first = false;
		}
	}

	public override bool Farst() {
		switch(sta) {
			case 1:
			sta = 2;
			break;
			case 2:
			if(sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN) || sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
				// 語り部は自分で開いたので自分で閉じて知らせる。それ以外は L2System が閉じる
				if(kataribe) {
					EndSwitch();
					sys.kataribeItemDialogOff();
				}
				else {
					// The dialog stays open until the system closes it. Meanwhile sta remains 2,
					// so each later key press calls closeItemDialog again.
					sys.closeItemDialog();
				}
			}
			break;
		}
		return true;
	}

	public override bool Back() {
		return true;
	}

	public override void Hit() {
	}

	public override void Final() {
	}

	public override void pause(int level) {
	}

	public override void setMess(int mess) {
		MessInt = mess;
	}

	public override void setMess(string mess) {
		// Appends to the queue. StartSwitch reads it and then resets StringCount to 0.
		MessString[StringCount] = mess;
		StringCount++;
	}
}
