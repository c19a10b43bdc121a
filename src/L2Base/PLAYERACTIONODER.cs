/*
 * Player action orders with implicit values, from setweight 0 to warpAnime 14.
 */
namespace L2Base {
public enum PLAYERACTIONODER
{
	setweight,
	ingate,
	wait,
	hide,
	grailwarp,
	getitem,
	useitem,
	hangman,
	eventwait,
	victorydance,
	yorumunvictory,
	menuAnime,
	pauseAnime,
	warpWait,
	warpAnime
}
}
