/*
 * ADD to DEV are 0 to 3, OR to NOT 4 to 7, BEQ to NEQ 8 to 13, NON 14; EQR is 12 here but 0 in
 * CALCU.
 */
namespace L2Flag {
public enum FLAGCALC
{
	ADD,
	SUB,
	MUL,
	DEV,
	OR,
	AND,
	XOR,
	NOT,
	BEQ,
	LEQ,
	BIG,
	LIT,
	EQR,
	NEQ,
	NON
}
}
