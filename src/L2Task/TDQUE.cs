/*
 * Queue entry holding a layer, task system name, task object and shadow flag.
 */
using UnityEngine;

namespace L2Task {
public struct TDQUE
{
	public int lay;

	public L2Base.TASKSYSNAME tname;

	public L2TaskSystemBase obj;

	public bool shadow;
}
}
