/*
 * Task entry with before and after ints, a serial, layer, long uid, live flag, system name and
 * task object.
 */
using UnityEngine;

namespace L2Task {
public struct TASKDATA
{
	public int before;

	public int after;

	public int serial;

	public int layer;

	public long uid;

	public bool live;

	public L2Base.TASKSYSNAME tname;

	public L2TaskSystemBase obj;
}
}
