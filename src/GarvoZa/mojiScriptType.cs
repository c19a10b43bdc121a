/*
 * Eight script categories with implicit values, from sekihi 0 to xelputter 7.
 */
namespace GarvoZa {
public enum mojiScriptType
{
	sekihi,
	shop,
	item,
	kataribe,
	system,
	moblib,
	mapname,
	xelputter
}
}
