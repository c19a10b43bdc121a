/*
 * Sort orders categoryup, categorydown, timeup and timedown, valued 0 to 3.
 */
namespace L2Menu {
public enum BUNSYOUSORT
{
	categoryup,
	categorydown,
	timeup,
	timedown
}
}
