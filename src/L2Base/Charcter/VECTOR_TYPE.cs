/*
 * Direction values: LEFT is 0, RIGHT is 1 and non is 2.
 */
namespace L2Base.Charcter {
public enum VECTOR_TYPE
{
	LEFT,
	RIGHT,
	non
}
}
