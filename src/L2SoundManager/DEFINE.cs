namespace L2SoundManager {
/// <summary>
/// Sound numbers, indexes into SoundEffectManager.SoundEffect, for the sounds that have no number
/// in MENUSOUNDNAME. FOOT_SNOW_H, ICE_SLIP_LV2 and SLIPSE are the numbers the player code plays for
/// the same sound elsewhere; nothing implies the others, so they take distinct unused numbers.
/// </summary>
public static class DEFINE
{
	public const int FOOT = 3;
	public const int SLIDE = 4;
	public const int LANDING = 7;
	public const int LANDING_BIKE = 8;
	public const int LEVELUP = 10;
	public const int Sumeputaapu = 14;
	public const int Safety = 15;
	public const int PLAYER_FIRE_ATTACK = 16;
	public const int PLAYER_SPAULDER_ATTACK = 21;
	public const int FOOT_SNOW_H = 171;
	public const int ICE_SLIP_LV2 = 227;
	public const int SLIPSE = 281;
}
}
