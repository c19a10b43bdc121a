/*
 * Mode values save 0 and load 1, with non 2 for neither.
 */
namespace L2Menu {
public enum SAVELOAD
{
	save,
	load,
	non
}
}
