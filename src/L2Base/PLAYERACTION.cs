/*
 * Player action bit flags held in an int, each named action owning one bit, from jumpup 1 << 0 to
 * death 0x40000000, 1 << 30. push_left and push_right copy PLAYERACTIONKEYS.pushL 4 and pushR 8,
 * the same values as swiming and walk, so these names share bits.
 */
namespace L2Base {
public enum PLAYERACTION
{
	jumpup = 1,
	jumdown = 2,
	swiming = 4,
	walk = 8,
	stand = 0x10,
	falling = 0x20,
	down = 0x40,
	wait = 0x80,
	main = 0x100,
	sub = 0x200,
	push = 0x400,
	mantra = 0x800,
	conveyor = 0x1000,
	ladder = 0x2000,
	slope = 0x4000,
	left = 0x8000,
	right = 0x10000,
	shield = 0x20000,
	nanamey = 0x40000,
	slip = 0x80000,
	damage = 0x100000,
	w_damage = 0x200000,
	m_damage = 0x400000,
	fire = 0x800000,
	thunder = 0x1000000,
	d_up = 0x2000000,
	d_down = 0x4000000,
	d_left = 0x8000000,
	d_right = 0x10000000,
	fly = 0x20000000,
	death = 0x40000000,
	// Tested against actionKeys: PLAYERACTIONKEYS.pushL and pushR.
	push_left = (int)PLAYERACTIONKEYS.pushL,
	push_right = (int)PLAYERACTIONKEYS.pushR
}
}
