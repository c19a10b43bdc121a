/*
 * Input source values: Non 0, Keybord 1 and joypad 2.
 */
namespace L2Base {
public enum isPush
{
	Non,
	Keybord,
	joypad
}
}
