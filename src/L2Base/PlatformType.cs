/*
 * Platform kinds Other, PC, Consumaer and TouchPanel, valued 0 to 3.
 */
namespace L2Base {
public enum PlatformType
{
	Other,
	PC,
	Consumaer,
	TouchPanel
}
}
