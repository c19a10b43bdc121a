/*
 * Per-sheet record: a sheet name, play time in hours, minutes and seconds, a wait count, uint bit
 * flags and a read flag.
 */
using UnityEngine;

namespace L2Menu {
public struct XELPTTERDATA
{
	public string sheet_name;

	public short play_time_h;

	public short play_time_m;

	public short play_time_s;

	public int wait_count;

	public uint bit_flag;

	public bool readflag;
}
}
