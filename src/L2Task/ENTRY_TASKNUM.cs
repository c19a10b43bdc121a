namespace L2Task {
/// <summary>
/// Task layer numbers: WEAPON runs after the player (5).
/// </summary>
public enum ENTRY_TASKNUM
{
	/// <summary>Scene layer of the shots and spirits an enemy spawns (Apsaras' initTask(5)).</summary>
	ENEMY_SHOT = 5,
	WEAPON = 6
}
}
