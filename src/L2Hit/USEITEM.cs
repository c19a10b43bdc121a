/*
 * Usable item ids with implicit values 0 to 19: NON is 0, and the _B variants come last at 18 and
 * 19.
 */
namespace L2Hit {
public enum USEITEM
{
	NON,
	USE_SCANA,
	USE_DJED,
	USE_MJOLNIR,
	USE_BEHERIT,
	USE_BATTERY,
	USE_LAMP,
	USE_P_KEY,
	USE_CRYSTAL_P,
	USE_CRYSTAL_S,
	USE_VESSEL,
	USE_PEPPER,
	USE_EGG,
	USE_G_PIPE,
	USE_GEAR,
	USE_TALISMAN,
	SUB_ANKH,
	HOLY_GRAIL,
	USE_PEPPER_B,
	USE_CRYSTAL_S_B
}
}
