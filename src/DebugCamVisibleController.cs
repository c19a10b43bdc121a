using UnityEngine;
using L2Flag;

/// <summary>
/// Adds no behaviour to its base class here.
/// </summary>
public class DebugCamVisibleController : CamVisibleController
{
	// Update is called once per frame
	void Update () 
	{
	}
}
