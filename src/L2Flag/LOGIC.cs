/*
 * Logic joiners: NON is 0, AND is 1 and OR is 2.
 */
namespace L2Flag {
public enum LOGIC
{
	NON,
	AND,
	OR
}
}
