/*
 * Menu states: close 0, closeAnime 1, open 2 and openAnime 3.
 */
namespace L2Menu {
public enum OPENMENU
{
	close,
	closeAnime,
	open,
	openAnime
}
}
