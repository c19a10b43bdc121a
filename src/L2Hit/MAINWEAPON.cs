/*
 * Main weapon kinds with implicit values, from NON 0 through SWORD 7.
 */
namespace L2Hit {
public enum MAINWEAPON
{
	NON,
	LWHIP,
	MWIHP,
	HWHIP,
	KNIFE,
	RAPIER,
	AXE,
	SWORD
}
}
