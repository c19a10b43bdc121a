/*
 * Menu object ids from non 0 to sekihi 13, with lArrow 11 and rArrow 12.
 */
namespace L2Menu {
public enum MENUOBJECT
{
	non,
	item,
	app,
	text,
	snap,
	mantra,
	music,
	book,
	report,
	skull,
	config,
	lArrow,
	rArrow,
	sekihi
}
}
