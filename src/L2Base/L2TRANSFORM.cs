/*
 * Pairs a Unity Transform reference with separate position and rotation Vector3 values.
 */
using UnityEngine;

namespace L2Base {
public struct L2TRANSFORM
{
	public Transform tf;

	public Vector3 position;

	public Vector3 rotation;
}
}
