/*
 * Moves and animates the ship the player rides during the stage, under commands from
 * KujyataStageController. setShipPosition starts a straight move toward a target point.
 * ActionCharacterFarst advances the move and slows it near the target. It also adds a sine bob on
 * top of centerPos and plays a tilt shake. When the ship finishes its first arrival and the player
 * is standing on collisionParts, the ship calls the controller's setNextStageMode once.
 */
using UnityEngine;

public class KujyataShip : L2MobTask.MoveCharacterBase
{
	KujyataStageController stCon;
	public Vector2 basePosition;


	GameObject plObj;
	public GameObject collisionParts;
	bool onPlayer;
	float flRad;
	float targetX;
	float targetY;
	float moveSpd;
	float moveRad;
	float moveDst;
	Animator shipanime;

	Vector2 centerPos;
	byte shakeSta;
	float shakeDeg;
	public ParticleSystem hitParticle;
	public bool testMode;
	int count;
	public void setController(KujyataStageController con) {
		stCon = con;
	}
	public void callShipShake() {
		shakeSta = 1;
		shakeDeg = 0;
		playSE(201, 1, 1);
		hitParticle.Play();
		setXShakeOrder(2,0.7f);
	}
	public override bool ActionCharacterBack()
	{
		switch (fz) {
		case 0:
		case 1:
			// onPlayer becomes true when the player's current moving floor is the ship's collision
			// object.
			if(sys.getPlayer().getMoveYukaTransform() == collisionParts.transform) {
				onPlayer = true;
			}
			break;
		}
		return true;
	}

	public void shipFinish() {
		fz = 4;
		shipanime.Play("bossshipEnd");
	}
	public override bool ActionCharacterFarst()
	{
		// centerPos carries the real travel. flRad wraps into the range from -π to π and adds a ±4
		// vertical bob to the final position.
		centerPos.y += vSpeed;
		centerPos.x += hSpeed;
		flRad += 0.05f;
		if(flRad > Mathf.PI) {
			flRad -= ((float)Mathf.PI * 2);
		}
		switch (fz) {
		case 0x400:
			count++;
			if(count > 120) {
				fz++;
				stCon.setNextStageMode();
			}
			break;
		case 0x401:
			break;
		case 0:
			// Once less than 10 units remain, speeds decay by 2.5% horizontally and 4.5%
			// vertically per frame instead of moving the full distance at speed 1.
			if(moveDst < 10) {
				moveDst = 0;
				hSpeed -= hSpeed * 0.025f;
				vSpeed -= vSpeed * 0.045f;
				if(hSpeed < 0.001f && vSpeed < 0.001f) {
					fz = 1;
					moveSpd = 0;
					hSpeed = 0;
					vSpeed = 0;
				}
			}
			else {
				moveDst -= moveSpd;
			}
			break;
		case 1:
			// Fires setNextStageMode only once, because fz leaves state 1.
			if(onPlayer) {
				stCon.setNextStageMode();
				fz = 2;
			}
			break;

		case 2:
			break;

		case 3:
			if(moveDst < 10) {
				moveDst = 0;
				hSpeed -= hSpeed * 0.025f;
				vSpeed -= vSpeed * 0.045f;
				if(hSpeed < 0.001f && vSpeed < 0.001f) {
					fz = 2;
					moveSpd = 0;
					hSpeed = 0;
					vSpeed = 0;
				}
			}
			else {
				moveDst -= moveSpd;
			}
			break;

		case 4:
			if(shipanime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
				fz = 5;
			}
			break;
		case 5:
			break;
		}
		switch (shakeSta) {
		case 0:
			break;
		case 1:
			// The tilt eases toward -20 degrees by 40% per frame: 0, -8, -12.8, -15.68, -17.41,
			// -18.44, -19.07, so it passes -19 on the sixth frame. It then returns by 0.25 per
			// frame, about 77 frames.
			shakeDeg += (-20 - shakeDeg) * 0.4f;
			if(shakeDeg < -19) {
				shakeSta = 2;
			}
			break;
		case 2:
			shakeDeg += (0.25f);
			if(shakeDeg > 0) {
				shakeDeg = 0;
				shakeSta = 3;
			}
			break;
		default:
			shakeSta = 0;
			break;
		}

		if(shakeSta != 0) {
			gameObject.transform.localRotation = Quaternion.AngleAxis(shakeDeg, Vector3.forward);
		}

		actionPosition.y = centerPos.y + 4 * Mathf.Sin(flRad);
		actionPosition.x = centerPos.x;
		return true;
	}
	public override void Init()
	{
		systemStopFlg = 0x00010418;
		plObj = sys.getPlayer().gameObject;
		onPlayer = false;
		ptclControll = false;

		hSpeed = 0;
		vSpeed = 0;
		flRad = 0;
		startPosition = actionPosition = transform.position;
		centerPos = actionPosition;
		// setShipPosition sets fz to 3, but fz is then forced back to 0, so the first arrival
		// waits for the player in state 1 instead of idling in state 2.
		setShipPosition(basePosition.x, basePosition.y);
		fz = 0;
		shakeSta = 0;
		// Outside test mode, the ship is deactivated and marked dead if the player holds none of
		// that item.
		if(!testMode) {
			if(sys.getItemNum(L2SystemCore.getItemData("F Ship").getItemId()) < 1) {
				fz = DeadSTANo;
				gameObject.SetActive(false);
			}
			else {
				shipanime = GetComponentInChildren<Animator>();
			}
		}
		else {
			shipanime = GetComponentInChildren<Animator>();
		}
	}
	/// <summary>
	/// Skips repeated calls with the same target, which would otherwise restart the move. Speed is
	/// fixed at 1 unit per frame along the heading; for example, moving from (0,0) to (0,-43) gives
	/// hSpeed 0, vSpeed -1 and moveDst 43.
	/// </summary>
	public void setShipPosition(float x, float y) {
		if(targetX == x && targetY == y) {
			return;
		}
		targetX = x;
		targetY = y;
		moveSpd = 1;
		float dy = targetY - centerPos.y;
		float dx = targetX - centerPos.x;
		moveRad = Mathf.Atan2(dy, dx);
		hSpeed = moveSpd * Mathf.Cos(moveRad);
		vSpeed = moveSpd * Mathf.Sin(moveRad);
		moveDst = Mathf.Sqrt((dy * dy) + (dx * dx));
		fz = 3;
	}

	public override void resetActionCharacter(bool total_reset)
	{
	}
}
