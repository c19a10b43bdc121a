using UnityEngine;
using L2Flag;

/// <summary>
/// Holds no behaviour of its own here.
/// </summary>
public class CamVisibleController : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
}
