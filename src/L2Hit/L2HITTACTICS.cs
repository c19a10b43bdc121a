/*
 * Hit roles: ATTAKER 0, DEFENDER 1 and SHIELDING 2.
 */
namespace L2Hit {
public enum L2HITTACTICS
{
	ATTAKER,
	DEFENDER,
	SHIELDING
}
}
