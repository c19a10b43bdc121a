/// <summary>
/// fz values of Vedzrfernir and VedzrfernirMain. DEAD equals MoveCharacterBase.DeadSTANo (1024),
/// where deadSta sends them; DEADING and DEAD_TASKOUT follow it by fz++.
/// </summary>
public static class FlowZoneName
{
	public const int START = 0;
	public const int WAIT = 1;
	public const int AUTO_MOVING = 2;
	public const int CHECK_ASSAULT = 3;
	public const int ASSAULTING = 4;
	public const int RETURNING = 5;
	public const int DEAD = 1024;
	public const int DEADING = DEAD + 1;
	public const int DEAD_TASKOUT = DEAD + 2;
}
