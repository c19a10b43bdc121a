/*
 * Slides two side masks in from 20 units outside their positions, halving the gap each frame, then
 * snaps them and removes itself.
 */
using UnityEngine;

public class SideMaskEnterAnimationController : MonoBehaviour {
	private float leftTarget, rightTarget;
	GameObject MaskLObj, MaskRObj;
	// Use this for initialization
	public void setMaskObject(GameObject left, GameObject right) {
		MaskLObj = left;
		MaskRObj = right;
		Vector3 pos = MaskLObj.transform.position;
		leftTarget = pos.x;
		pos.x -= 20.0f;
		MaskLObj.transform.position = pos;
		pos = MaskRObj.transform.position;
		rightTarget = pos.x;
		pos.x += 20.0f;
		MaskRObj.transform.position = pos;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = MaskLObj.transform.position;
		float diff = leftTarget - pos.x;
		// Only the left gap decides the end: 20, 10, 5, 2.5, 1.25, 0.625, 0.3125 snaps on the
		// seventh Update.
		if (diff < 0.5f) {
			pos.x = leftTarget;
			MaskLObj.transform.position = pos;
			pos = MaskRObj.transform.position;
			pos.x = rightTarget;
			MaskRObj.transform.position = pos;
			Debug.Log ("Mask Enter Finished");
			Destroy (gameObject);
		} else {
			pos.x += (diff * 0.5f);
			MaskLObj.transform.position = pos;
			pos = MaskRObj.transform.position;
			diff = rightTarget - pos.x;
			pos.x += (diff * 0.5f);
			MaskRObj.transform.position = pos;
		}
	}
}
