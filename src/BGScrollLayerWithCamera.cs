/*
 * Adds nothing to BGScrollLayer; only the type differs.
 */
using UnityEngine;

public class BGScrollLayerWithCamera : BGScrollLayer
{
}
