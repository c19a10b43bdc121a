namespace L2Base {
/// <summary>
/// Two ints, likely holding PLAYERACTION and PLAYERACTIONKEYS masks.
/// </summary>
public struct PLAYEREVENT
{
	public int actionEvent;

	public int actionKeys;

	// actionEvent bits: the PLAYERACTION bit that gates use for "busy"; WARPED takes the free sign bit.
	public const int ACTIONFLGEVENT = (int)PLAYERACTION.fly;

	public const int WARPED = int.MinValue;
}
}
