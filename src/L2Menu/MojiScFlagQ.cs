/*
 * Holds int flag_sheet and flag_name fields with a short flag_vale.
 */
using UnityEngine;

namespace L2Menu {
public struct MojiScFlagQ
{
	public int flag_sheet;

	public int flag_name;

	public short flag_vale;
}
}
