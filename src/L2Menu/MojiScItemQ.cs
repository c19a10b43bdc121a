/*
 * Pairs an item_name string with an int item_num.
 */
using UnityEngine;

namespace L2Menu {
public struct MojiScItemQ
{
	public string item_name;

	public int item_num;
}
}
