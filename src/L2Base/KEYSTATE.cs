/*
 * Key states NORMAL, DOWN, UP and REPEAT, valued 0 to 3.
 */
namespace L2Base {
public enum KEYSTATE
{
	NORMAL,
	DOWN,
	UP,
	REPEAT
}
}
