using UnityEngine;

/// <summary>
/// Trigger test: needs a 2D trigger collider on this object or on the other one to fire.
/// </summary>
public class ColHitTest : MonoBehaviour {

	private int test;
    // Use this for initialization
    void Start () {
		test = 0;	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other){
		// test only records that at least one hit has occurred; every hit is still logged.
		if ( test == 0 ){
			test = 1;
		}
		print( "Hit2D " + other.offset + "   " + other.bounds );
	}
}
