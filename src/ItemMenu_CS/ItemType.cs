/*
 * Item categories MainWeapon, SubWeapon, UseItem, EquipItem and other, valued 0 to 4.
 */
namespace ItemMenu_CS {
public enum ItemType
{
	MainWeapon,
	SubWeapon,
	UseItem,
	EquipItem,
	other
}
}
