namespace L2SoundManager {
/// <summary>
/// Sound numbers, indexes into SoundEffectManager.SoundEffect, for the sounds that have no number
/// in MENUSOUNDNAME. FOOT_SNOW_H, ICE_SLIP_LV2 and SLIPSE are the numbers the player code plays for
/// the same sound elsewhere; BATTLE_n and SE_nnn_ name their number; nothing implies the others, so
/// they take distinct unused numbers.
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
	public const int BATTLE_12 = 12;
	public const int BATTLE_52 = 52;
	public const int BATTLE_83 = 83;
	public const int BATTLE_138 = 138;
	public const int SE_009_SHOTBRESS = 9;
	public const int SE_019_DAMAGE = 19;
	public const int SE_046_SHOTFIREBALL = 46;
	// Valkyrie: the numbers Apsaras plays at the same points of the same pattern.
	public const int DAP_IN = 111;
	public const int DEAD_SYSTEM = 137;
	public const int SPEAR_ATTACK = 166;
	public const int CRASH2 = 290;
	public const int BOMB2 = 291;
	public const int EXPLODE_W1 = 292;
	public const int RUN = 293;
	public const int RUN2 = 294;
	public const int DASH_UP = 295;
	public const int SE_ATTACK1_1 = 296;
	public const int SE_ENEMY_BROKE1 = 297;
	public const int SE_ATTACK3_2 = 298;
	public const int MAGMA_DASH = 299;
	public const int NORMAL_CRY = 300;
	public const int FALL_THE_KURIEL = 301;
	public const int URUKEA = 302;
	public const int BOSS_CRASH = 303;
	public const int GROUND = 304;
	public const int SHOT = 305;
	public const int BURST = 306;
	public const int SFX_DEATH_LAZER = 307;
	public const int BULLET_5 = 308;
	public const int SHORT_ATTACK_1 = 309;
	public const int SE_GUS_EXPLODE = 310;
	public const int BossWithin = 311;
	public const int ExplosionL = 312;
	public const int Laser = 313;
	public const int BOMB_2 = BOMB2;
}
}
