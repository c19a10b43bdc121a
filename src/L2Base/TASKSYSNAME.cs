/*
 * Task system names: SYSTEM is 0 and SCENE is 1; TASKDATA and TDQUE store one.
 */
namespace L2Base {
public enum TASKSYSNAME
{
	SYSTEM,
	SCENE
}
}
