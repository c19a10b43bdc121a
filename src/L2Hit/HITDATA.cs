/*
 * Hit input: a Rect area, damage, flag and element bits, vector, GameObject, callback, debug text
 * and weapon_id.
 */
using UnityEngine;

namespace L2Hit {
public struct HITDATA
{
	public Rect hit;

	public int dmg;

	public uint flag;

	public uint element;

	public Vector3 vec;

	public GameObject go;

	public hitCallBack callback;

	public string debugtext;

	public uint weapon_id;
}
}
