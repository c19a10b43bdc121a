namespace L2Menu {
/// <summary>
/// Task layer of the menu objects. TITLE -1 is the last layer, which always runs.
/// </summary>
public enum SYSSTATE
{
	TITLE = -1
}
}
