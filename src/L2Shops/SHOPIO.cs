/*
 * Shop direction values: shopIn is 0 and shopOut is 1.
 */
namespace L2Shops {
public enum SHOPIO
{
	shopIn,
	shopOut
}
}
