/*
 * Play time held as four shorts: playtime plus its _s, _m and _h parts.
 */
namespace L2Base {
public struct PLAYTIMES
{
	public short playtime;

	public short playtime_s;

	public short playtime_m;

	public short playtime_h;
}
}
