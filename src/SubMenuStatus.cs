/// <summary>
/// Submenu states: None is 0, Open is 1 and Close is 2.
/// </summary>
public enum SubMenuStatus
{
	None,
	Open,
	Close
}
