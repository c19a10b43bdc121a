/*
 * Object message codes; IN_WEIGHT_AREEA, the only member, is 1.
 */
namespace L2Object {
public enum OBJECTMESSAGE
{
	IN_WEIGHT_AREEA = 1
}
}
