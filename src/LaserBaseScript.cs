/*
 * Follows a joint object and fires pooled LaserPartScript segments. The base creates
 * laserPartsCount parts once. While fz is nonzero, it launches at most one idle part per update,
 * aimed along the joint's z rotation plus degOffset. Each part moves on its own and returns to
 * idle by itself, so the base only looks for free parts. shotStop just stops new launches and
 * leaves parts already in flight alone.
 */
using UnityEngine;
using L2MobTask;

public class LaserBaseScript : GroundCharacter {

	public GameObject LaserPartPrefab;
	public int laserPartsCount = 24;

	GameObject jointObj;
	LaserPartScript[] laserParts;
	int nowId;
	float preDeg;
	float degOffset;
	float localZ;

	/// <summary>
	/// These four overrides are empty, so the base never changes colour on damage or down.
	/// </summary>
	protected override void recoverEnemyDamageColor () {
	
	}
	protected override void changeEnemyDamageColor () {
	
	}
	protected override void changeEnemyNoDamageColor () {
	
	}
	protected override void enemyDownColorChange () {
	
	}

	public override bool groundBack() {
		return true;
	}

	public override bool groundFirst() {
		// The base tracks the joint every update, even when stopped, so parts always launch from
		// where the joint currently is. localZ keeps the base's own local z depth.
		actionPosition = jointObj.transform.position;
		actionPosition.z += localZ;
		gameObject.transform.rotation = jointObj.transform.rotation;
		
		switch( fz) {
		case 0:break;
		default:
			int i;
			bool shotFlag = true;
			// Round-robin search: it scans from nowId to the end, then wraps from 0 up to nowId,
			// and picks the first part reporting idle. For example, with 24 parts, nowId 22 and
			// parts 22 and 23 busy, part 0 is chosen. If no part is idle, nothing is fired that
			// update.
			for( i = nowId; i < laserPartsCount; i ++) {
				if( laserParts[i].isPartActive()) {
					nowId = i;
					shotFlag = false;
					break;
				}
			}
			if( shotFlag) {
				for( i = 0; i < nowId; i ++) {
					if( laserParts[i].isPartActive()) {
						nowId = i;
						shotFlag = false;
						break;
					}
				}
			}
			if( !shotFlag) {
				Vector3 v3 = gameObject.transform.rotation.eulerAngles;
				// After shotStart the part's fz is no longer 0, so the next search skips it even
				// though nowId still points at it.
				laserParts[nowId].shotStart( v3.z+degOffset);
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Only one 360 step is applied, so 270 becomes -90 but 600 becomes 240.
	/// </summary>
	public void setRotateDegOffset( float offset) {
		degOffset = offset;
		if( degOffset < -180.0f) {
			degOffset += 360.0f;
		} else if( degOffset > 180.0f) {
			degOffset -= 360.0f;
		}
	}

	public void setLaserParameter( float speed, int power, bool rotateOn, GameObject joint) {
		jointObj = joint;
		// Parts are created lazily, so this can be called before groundInit.
		if( laserParts == null) {
			initLaserParts();
		}
		for( int i = 0; i < laserPartsCount; i ++) {
			laserParts[i].setShotParameter( speed,power, rotateOn);
		}
	}

	public void setZOffset( float zoffset) {
		for( int i = 0; i < laserPartsCount; i ++) {
			laserParts[i].setZOffset( zoffset);
		}
	}

	public void shotStart() {
		// Starting from the stopped state silently resets every part, clearing any still in
		// flight. Calling again while already firing leaves them alone.
		if( fz == 0) {
			for( int i = 0; i < laserPartsCount; i ++) {
				laserParts[i].resetPart(false);
			}
		}
		fz = 1;
	}
	public void shotStop() {
		fz = 0;
	}

	protected void initLaserParts() {
		laserParts = new LaserPartScript[laserPartsCount];
		for( int i = 0; i < laserPartsCount; i ++) {
			// LaserPartPrefab must hold a LaserPartScript.
			laserParts[i] = Object.Instantiate( LaserPartPrefab, transform.position, Quaternion.identity).GetComponent<LaserPartScript>();
			laserParts[i].initTask();
			laserParts[i].setBaseObject( this);
		}
	}
	public override void groundInit() {
		if( laserParts == null) {
			initLaserParts();
		}
		localZ = transform.localPosition.z;
	}
	public override void resetActionCharacter( bool total_reset) {
		fz = 0;
		nowId = 0;
	}
}
