/*
 * Holds one item's classification and icon ids. setItemData sorts the item by its id into main
 * weapon, sub weapon or use item through L2System lookups, taking the first match, otherwise using
 * the caller's equip flag. Icon ids are -1 until setSprites reads them from the item database,
 * which needs the id set first; for software it also attaches SoftwareData.
 */
using UnityEngine;
using L2Base;

//BaseSystem type items.
public class ItemData {
	private ItemDatabaseSystem.ItemNames itemName;
	private string itemId;
	private bool equipable;
	private bool software;
	private bool bullet = false;
	private ItemDatabaseSystem.ItemNames bulletName = ItemDatabaseSystem.ItemNames.NOTHING;
	/// <summary>
	/// Each flag is only ever set true, by the branch in setItemData that matched the id.
	/// </summary>
	private bool mainWeapon, subWeapon, useItem, equipItem;
	private bool forceEquip;
	private int shopIconId;
	private int menuIconId;
	private int mapIconId;
	private int softIconId;
	private SoftwareData softData;

	/// <summary>
	/// Needs a GameObject named GameSystem with an L2System. Weapons and use items are equipable
	/// whatever eqp says, and only the last branch sets equipItem. forceeqFlg is kept only for
	/// equipable items.
	/// </summary>
	public void setItemData(ItemDatabaseSystem.ItemNames nameLabel, string id, bool eqp, bool soft, bool forceeqFlg = true) {
		L2System l2sys = GameObject.Find ("GameSystem").GetComponent<L2System> ();
		itemName = nameLabel;
		itemId = id;
		if (l2sys.exchengeMainWeaponNameToEnum (id) != L2Hit.MAINWEAPON.NON) {
			equipable = true;
			mainWeapon = true;
		} else if (l2sys.exchengeSubWeaponNameToEnum (id) != L2Hit.SUBWEAPON.NON) {
			equipable = true;
			subWeapon = true;
		} else if (l2sys.exchengeUseItemNameToEnum (id) != L2Hit.USEITEM.NON) {
			equipable = true;
			useItem = true;
		} else {
			equipable = equipItem = eqp;
		}
		if (equipable) {
			this.forceEquip = forceeqFlg;
		} else {
			this.forceEquip = false;
		}
		software = soft;
		shopIconId = -1;
		menuIconId = -1;
		mapIconId = -1;
		softIconId = -1;
	}

	/// <summary>
	/// Non-software items drop any software data; software items get their icon and data, and the
	/// data is linked back to this item when found.
	/// </summary>
	public void setSprites(ItemDatabaseSystem dbsys) {
		shopIconId = dbsys.getShopIconId (itemId);
		menuIconId = dbsys.getBigIconId (itemId);
		mapIconId = dbsys.getMapIconId (itemId);
		if (software) {
			softIconId = dbsys.getSoftIconId (itemId);

			//ソフトの設定
			softData = L2SystemCore.getSoftData (itemName);
			if (softData != null) {
				softData.dockItemDatabase (this);
			}
		} else {
			softData = null;
		}
	}

	public SoftwareData getSoftData() {
		return softData;
	}

	/// <summary>
	/// -1 and NONE mean the item has no software data.
	/// </summary>
	public int getSoftMemory() {
		if (softData == null) return -1;
		return softData.requireMemory;
	}

	public SoftwareData.SoftwareType getSoftType() {
		if (softData == null) return SoftwareData.SoftwareType.NONE;
		return softData.softtype;
	}

	/// <summary>
	/// Until this is called hasBullet is false and the bullet name is NOTHING.
	/// </summary>
	public void setBulletId(ItemDatabaseSystem.ItemNames bltName) {
		bulletName = bltName;
		bullet = true;
	}

	public ItemDatabaseSystem.ItemNames getItemName() {
		return itemName;
	}
	public bool hasBullet() {
		return bullet;
	}

	public ItemDatabaseSystem.ItemNames getBulletName() {
		return bulletName;
	}
	public string getItemId() {
		return itemId;
	}
	public bool isSoftWare() {
		return software;
	}
	public bool isEquipable() {
		return equipable;
	}
	public bool isForceEquipItem() {
		return forceEquip;
	}
	public bool isMainWeapon() {
		return mainWeapon;
	}
	public bool isSubWeapon() {
		return subWeapon;
	}
	public bool isUseItem() {
		return useItem;
	}
	public bool isEquipableItem() {
		return equipItem;
	}

	public int _shopIcon {
		get {
			return shopIconId;
		}
	}
	public int _menuIcon {
		get {
			return menuIconId;
		}
	}
	public int _mapIcon {
		get {
			return mapIconId;
		}
	}
	public int _softIcon {
		get {
			return softIconId;
		}
	}
}
