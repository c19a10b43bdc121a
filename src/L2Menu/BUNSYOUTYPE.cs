/*
 * Four kinds 0 to 3; unlike mojiScriptType, kataribe is 1 and shop 2.
 */
namespace L2Menu {
public enum BUNSYOUTYPE
{
	sekihi,
	kataribe,
	shop,
	snap
}
}
