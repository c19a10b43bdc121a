namespace L2Flag {
/// <summary>
/// Flag sheet numbers for getFlag. ClearInfo follows the last sheet the code names (24, the
/// achievement counters); nothing in the code fixes its number.
/// </summary>
public enum L2FlagSaveParent
{
	ClearInfo = 25
}
}
