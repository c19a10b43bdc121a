/*
 * Player animation levels with explicit values from NON 0 through DEAD 7.
 */
namespace L2Base.Charcter {
public enum PLAYER_ANIMETION_LEVEL
{
	NON = 0,
	NORMAL = 1,
	SHIELD = 2,
	ATTACK = 3,
	LEG = 4,
	JUMPTURN = 5,
	DAMAGE = 6,
	DEAD = 7
}
}
