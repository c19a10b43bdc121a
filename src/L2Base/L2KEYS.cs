/*
 * Sequential key numbers 0 to 27 whose names match the PLAYERACTIONKEYS bit flags one for one.
 */
namespace L2Base {
public enum L2KEYS
{
	non = 0,
	setwait,
	ingate,
	pushL,
	pushR,
	mainattack,
	subattack,
	use,
	jump,
	up,
	down,
	left,
	right,
	menu,
	pause,
	mantra,
	torude,
	lchange,
	rchange,
	lchange2,
	rchange2,
	lchange3,
	rchange3,
	ok,
	cancel,
	lslide,
	rslide,
	bunsyou
}
}
