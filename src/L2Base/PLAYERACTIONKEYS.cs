/*
 * Key bit flags: apart from non 0, each member is 1 << (its L2KEYS number - 1), so jump, number 8,
 * is 0x80 and bunsyou, number 27, is 0x4000000.
 */
namespace L2Base {
public enum PLAYERACTIONKEYS
{
	non = 0,
	setwait = 1,
	ingate = 2,
	pushL = 4,
	pushR = 8,
	mainattack = 0x10,
	subattack = 0x20,
	use = 0x40,
	jump = 0x80,
	up = 0x100,
	down = 0x200,
	left = 0x400,
	right = 0x800,
	menu = 0x1000,
	pause = 0x2000,
	mantra = 0x4000,
	torude = 0x8000,
	lchange = 0x10000,
	rchange = 0x20000,
	lchange2 = 0x40000,
	rchange2 = 0x80000,
	lchange3 = 0x100000,
	rchange3 = 0x200000,
	ok = 0x400000,
	cancel = 0x800000,
	lslide = 0x1000000,
	rslide = 0x2000000,
	bunsyou = 0x4000000
}
}
