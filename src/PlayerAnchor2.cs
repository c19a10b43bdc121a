/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using L2Base;

public class PlayerAnchor2 : MonoBehaviour {
		   

}
