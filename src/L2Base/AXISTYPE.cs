/*
 * Axis ids follow declaration order, so AX6 is 10 and AX7 is 11, placed after AX12 at 9.
 */
namespace L2Base {
public enum AXISTYPE
{
	VERTICAL,
	HORIZONTAL,
	TRIGGER,
	AX4,
	AX5,
	AX8,
	AX9,
	AX10,
	AX11,
	AX12,
	AX6,
	AX7
}
}
