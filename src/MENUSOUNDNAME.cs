/// <summary>
/// Menu sound ids; unassigned members take the previous value plus one, so scanCamera is 38 and
/// saveComlete is 146.
/// </summary>
public enum MENUSOUNDNAME
{
	menuOpen = 33,
	moveCousol = 18,
	moveMenu = 58,
	getMail = 34,
	endYomuyomu = 37,
	scanCamera,
	eqItems = 57,
	dameBeep = 91,
	putFont = 107,
	buyItem,
	softIns = 120,
	softunIns,
	softComb,
	quickSave = 143,
	saveWindowOpen,
	saveWindowCancel,
	saveComlete,
	tordeScan = 155,
	itemGet = 39
}
