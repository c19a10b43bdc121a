/*
 * Hit result that hitCallBack takes by ref, with damage, tactics and both Rects.
 */
using UnityEngine;

namespace L2Hit {
public struct HITRET
{
	public int dmg;

	public uint element;

	public Vector3 vec;

	public GameObject go;

	public string debugtext;

	public L2HITTACTICS tac;

	public Rect Opphit;

	public Rect Myrect;
}
}
