/*
 * Ten mantra bit flags, MantraHiminn 1 << 0 through MantraNott 0x200, 1 << 9.
 */
namespace L2Menu {
public enum MantraEnum
{
	MantraHiminn = 1,
	MantraIoro = 2,
	MantraSol = 4,
	MantraMani = 8,
	MantraSaer = 0x10,
	MantraEldr = 0x20,
	MantraVindr = 0x40,
	MantraModhia = 0x80,
	MantraVern = 0x100,
	MantraNott = 0x200
}
}
