namespace L2Task {
/// <summary>
/// Task layer numbers: WEAPON runs after the player (5).
/// </summary>
public enum ENTRY_TASKNUM
{
	WEAPON = 6
}
}
