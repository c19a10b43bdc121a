namespace L2Base {
/// <summary>
/// Scene task layers: ANCHOR before the scroll system (10), TASKS_AFTER_SCROLL one before the
/// last layer (99), where setTask puts -1.
/// </summary>
public enum SCENE_ORDER
{
	ANCHOR = 0,
	TASKS_AFTER_SCROLL = 98
}
}
