namespace L2Base {
/// <summary>
/// Two ints, likely holding PLAYERACTION and PLAYERACTIONKEYS masks.
/// </summary>
public struct PLAYEREVENT
{
	public int actionEvent;

	public int actionKeys;
}
}
