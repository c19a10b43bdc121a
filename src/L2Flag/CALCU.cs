/*
 * Five operations with implicit values: EQR 0, ADD 1, SUB 2, MUL 3, DEV 4.
 */
namespace L2Flag {
public enum CALCU
{
	EQR,
	ADD,
	SUB,
	MUL,
	DEV
}
}
