/*
 * Comparison kinds valued 0 to 5, from Equal through Not.
 */
namespace L2Flag {
public enum COMPARISON
{
	Equal,
	Greater,
	GreaterEq,
	Less,
	LessEq,
	Not
}
}
