/*
 * Moves one floor panel of the boss stage, which rises by moveSpeed every frame. After passing
 * LimitBottom it rotates in its MoveDirection, and from LimitTop - 80 it tips with growing speed
 * until past ±70 degrees, then hides. It keeps rising hidden until above LimitTop + 40, then wraps
 * to recoverYPos and reactivates, unless finishBoss1 was called, in which case it stops at
 * DeadSTANo.
 */
using UnityEngine;

using MCB = L2MobTask.MoveCharacterBase;
using SC = L2MobTask.SpriteStudioContainer;

public class LastBoss1Floor : L2MobTask.MoveCharacterBase
{

	public float moveSpeed = 2;
	public float recoverYPos = -300;

	private bool finishFlg;
	private float rotDeg;
	private float addDeg;

	public LastBoss1Floor ()
	{
	}

	public override bool ActionCharacterBack ()
	{
		return true;
	}

	public override bool ActionCharacterFarst ()
	{
		switch (fz) {
		case 0:	//	非活性
			break;
			
		case 1:	//	活性状態
			actionPosition.y += moveSpeed;
			if (actionPosition.y > myView.LimitBottom) {
				switch (MoveDirection) {
				case ObjectDirection.LEFT:
					rotDeg -= addDeg;
					break;

				default:
					rotDeg += addDeg;
					break;
				}
				gameObject.transform.localRotation = Quaternion.AngleAxis (rotDeg, Vector3.back);

				if (actionPosition.y > myView.LimitTop - 80) {
					fz = 2;
				}
			}
			break;

		case 2:	//	上昇中
			actionPosition.y += moveSpeed;
			bool fold = false;

			// Angular speed grows 0.0125 per frame up to 1 degree. Example: from 0.015 it reaches
			// the cap after about 79 frames.
			addDeg += 0.0125f;
			if (addDeg > 1f) {
				addDeg = 1;
			}

			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				rotDeg -= addDeg;
				if (rotDeg < -70) {
					fold = true;
				}
				break;
			default:
				rotDeg += addDeg;
				if (rotDeg > 70) {
					fold = true;
				}
				break;
			}
			if (fold) {
				gameObject.SetActive (false);
				rotDeg = 0;
				addDeg = 0.015f;
				fz = 3;
			}
			gameObject.transform.localRotation = Quaternion.AngleAxis (rotDeg, Vector3.back);
			break;

		// A parked state that does nothing.
		case 1024:
			break;

		default:	//	非活性
			actionPosition.y += moveSpeed;
			if (actionPosition.y > myView.LimitTop + 40) {
				actionPosition.y = recoverYPos;
				gameObject.SetActive (true);
				if (finishFlg) {
					gameObject.SetActive (false);
					fz = DeadSTANo;
				} else {
					fz = 1;
				}
			}
			break;
		}

		return true;
	}

	public override void Init ()
	{
		finishFlg = false;
		systemStopFlg = 66584;
		zDrawOffset = -0.5f;
	}

	public void floorOff ()
	{
		gameObject.SetActive (false);
	}

	public void startBoss1 ()
	{
		gameObject.SetActive (true);
		fz = 1;
		rotDeg = 0;
		addDeg = 0.015f;
	}

	/// <summary>
	/// Floors still visible (fz 1 or 2) finish their cycle and stop at the next wrap. All others
	/// stop at once.
	/// </summary>
	public void finishBoss1 ()
	{
		finishFlg = true;
		switch (fz) {
		case 1:
		case 2:
			break;
		default:
			gameObject.SetActive (false);
			fz = DeadSTANo;
			break;
		}
	}

	public override void resetActionCharacter (bool total_reset)
	{
	}
}
