/*
 * Canvas ids with implicit values, from SaveANDLoad 0 to ErrorDialog 8.
 */
namespace L2Menu {
public enum NFCANVAS
{
	SaveANDLoad,
	ItemDialg,
	Xelputter,
	PopDialog,
	RecordWrite,
	TitleBook,
	systemConfig,
	TitleConfig,
	ErrorDialog
}
}
