/*
 * Paces the whole stage. A sta counter advances on each setNextStageMode call, made by the ship,
 * the finisher and other callers. Each step sets the ship target, the scroll speed, the background
 * depth and the boss mode. Every frame, Farst enforces the view bounds, handles the fatal fall,
 * and eases scroll speed and layer depth toward their targets. It also pushes the current scroll
 * value to every KujyataBGLayer child. Farst is skipped whenever any bit of systemStopFlg is set
 * in the system flags.
 */
using UnityEngine;
using L2Base;

public class KujyataStageController : L2Task.L2TaskSystemBase {
	uint systemStopFlg = 0x00010458;
	public KujyataShip shipObj;
	public KujyataFinisher finisher;
	int sta;
	float targetSpeed;
	float nowSpeed;
	float accell;
	GameObject plObj;
	KujyataBGLayer[] layers;
	ViewProperty myView;
	int length;
	NewPlayer newplayer;
	void Start () {
		getAndSetL2System();
		sys.setSceneTask(this, 31, true);
	}
	public override bool Back()
	{
		return true;
	}
	float nowBaseZ;
	float targetZ;

	Kujyata kj;

	/// <summary>
	/// sta is incremented after every call, so each call runs the next step exactly once. Step 9
	/// ends the ship and hands control to the finisher. Steps 10 and later do nothing but count.
	/// </summary>
	public void setNextStageMode() {
		switch (sta) {
		case 0:
			setScrollSpeed(-3);
			kj.setNextKujyataMode();
			break;
		case 1:
			kj.setNextKujyataMode();
			shipObj.setShipPosition(0,-43);
			targetZ = 50;
			break;
		case 2:
			shipObj.setShipPosition(-25,15);
			break;
		case 3:
			shipObj.setShipPosition(-22,-35);
			shipObj.callShipShake();
			targetZ = 0;
			setScrollSpeed(-8);
			break;
		case 4:
			shipObj.setShipPosition(-22,-25);
			break;
		case 5:
			setScrollSpeed(-17);
			kj.setNextKujyataMode();
			targetZ = 50;
			break;
		case 6:
			if(kj.isHard()) {
				setScrollSpeed(-12);
			}
			else {
				setScrollSpeed(-16);
			}
			break;
		case 7:
			setScrollSpeed(-1);
			break;
		case 8:
			shipObj.setShipPosition(0,-20);
			setScrollSpeed(-2);
			kj.setNextKujyataMode();
			break;
		case 9:
			shipObj.shipFinish();
			finisher.finishDemoEnd();
			break;
		case 10:
			break;
		}
		sta++;

	}

	public void setKujyata(Kujyata k) {
		kj = k;
	}

	public override bool Farst()
	{
		if(sys.getSysFlag((SYSTEMFLAG)systemStopFlg) != 0) {
			return true;
		}
		Vector3 plpos = plObj.transform.position;
		if(sta < 10) {
			// Through step 9, a player more than 20 units below the view's bottom limit has HP set
			// to -999.
			float n = plObj.transform.position.y + 20;
			if(n < myView.LimitBottom) {
				sys.setPLayerHP(-999);
			}
		}

		if(myView.LimitLeft > plpos.x) {
			plpos.x = myView.LimitLeft;
			newplayer.setPlayerPosInView(plpos);
		}
		else if(myView.LimitRight < plpos.x) {
			plpos.x = myView.LimitRight;
			newplayer.setPlayerPosInView(plpos);
		}
		switch (sta) {
		case 0:
			break;
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
			break;
		case 6:
			break;
		case 7:	// hard mode pattern
			// In hard mode during step 7, the scroll speed follows the boss's x: -12 when the boss
			// is left of -100 and -17 when it is right of -60.
			if(kj.isHard()) {
				Vector3 v = kj.getActionPosition();
				if(v.x < -100) {
					setScrollSpeed(-12);
				}
				else if(v.x > -60) {
					setScrollSpeed(-17);
				}
			}
			break;
		case 8:
			break;
		case 9:
			break;
		case 10:
			break;
		case 11:
			break;
		case 12:
			break;
		case 13:
			break;

		}

		// Ramps by accell and clamps overshoot. For example, going from 0 to -3 over the default
		// 120 frames gives accell -0.025.
		if(nowSpeed != targetSpeed) {
			nowSpeed += accell;
			if(accell < 0) {
				if(nowSpeed < targetSpeed) {
					nowSpeed = targetSpeed;
				}

			}
			else if(accell > 0) {
				if(nowSpeed > targetSpeed) {
					nowSpeed = targetSpeed;
				}
			}
		}
		// Depth moves 0.5 per frame toward targetZ, so 0 to 50 takes 100 frames. Each layer is
		// shifted the opposite way by the same amount.
		if(targetZ > nowBaseZ) {
			nowBaseZ += 0.5f;
			if(nowBaseZ >= targetZ) {
				nowBaseZ = targetZ;
			}
			for(int i = 0; i < length; i++) {
				layers[i].moveZ(-0.5f);
			}

		}
		else if(targetZ < nowBaseZ) {
			nowBaseZ -= 0.5f;
			if(nowBaseZ <= targetZ) {
				nowBaseZ = targetZ;
			}
			for(int i = 0; i < length; i++) {
				layers[i].moveZ(0.5f);
			}
		}
		for(int i = 0; i < length; i++) {
			layers[i].setScrollAdd(nowSpeed);
		}

		return true;
	}

	public float getScrollAdd() {
		return nowSpeed;
	}

	public override void Final()
	{
		plObj = null;
		layers = null;
	}

	public override void Hit()
	{
	}

	public void setScrollSpeed(float target, int frame = 120) {
		// accell is recomputed only when the target changes, so repeated calls with the same
		// target don't restart the ramp.
		if(targetSpeed != target) {
			targetSpeed = target;
			float n = targetSpeed - nowSpeed;
			accell = n / frame;
		}
	}

	public override void Init()
	{
		newplayer = sys.getPlayer();
		plObj = newplayer.gameObject;
		myView = sys.getL2SystemCore().ScrollSystem.roomSetter.getCurrentView(transform.position.x ,transform.position.y);
		shipObj.setController(this);
		sta = 0;
		nowSpeed = 0;
		accell = 0;
		targetSpeed = 0;
		layers = GetComponentsInChildren<KujyataBGLayer>();
		length = layers.Length;
		nowBaseZ = targetZ = 0;
	}
	public override void pause(int level)
	{
	}
}
