/*
 * Beam charge effect that rides an AtenLa joint: startAtenCharge fades it in, state 2 waits, then
 * fires a beam once the player lies in a cone on its side, and other states fade it out. Zero boss
 * HP forces the dead state, and every frame the position copies the joint with z lowered by 0.2.
 */
using UnityEngine;
using L2MobTask;

public class AtenChargeEfxScript : GroundCharacter {

	// 前に設定したプレハブ
	public GameObject beamPrefab = null;
	private AtenLa parent = null;
	private GameObject myJoint = null;
	private SpriteStudioContainer mainSS = null;
	private int count = 0;
	private int chargeId = 0;
	private int beamPow = 1;
	private float beamSpd = 0.0f;

	public void setAtenLa(AtenLa aten,GameObject joint,ObjectDirection dir,int atk,float spd)
	{
		parent = aten;
		myJoint = joint;
		InitDirection = MoveDirection = dir;
		beamPow = atk;
		// Beam speed is 2.25 times the given speed, e.g. 2 gives 4.5.
		beamSpd = spd * 2.25f;
	}

	public override bool groundBack ()
	{
		return true;
	}

	public override bool groundFirst ()
	{
		if (parent.NowHitPoint < 1) {
			this.fz = DeadSTANo;
		}

		switch (fz) {
		case 0:
			break;
		case 1:
			float alpha = this.mainSS.alpha;
			// Alpha rises 0.125 per frame and must exceed 1, so the fade takes nine frames and
			// leaves count at 9.
			alpha += 0.125f;
			count ++;
			if( alpha > 1f ){
				alpha = 1f;
				fz ++;
				}
			this.mainSS.setColor(alpha,0f,0f,0f);
			break;
		case 2:
			// Once count reaches 120 it stays there and the aim test repeats each frame until the
			// player is in range.
			if( count < 120 ){
				count ++;
				}
			else {
				Vector3 ppos = this.pl.getPlayerPositon();
				Vector3 myPos = this.myJoint.transform.position;
				float rad = Mathf.Atan2( ppos.y - myPos.y, ppos.x - myPos.x );
				bool isKill = false;
				// Atan2 gives −π to π; LEFT fires outside −100° to 160°, other directions inside
				// −80° to 20°, each a 100° cone.
				switch( MoveDirection ){
				case ObjectDirection.LEFT:
					if( rad < -100 * Mathf.Deg2Rad || rad > 160 * Mathf.Deg2Rad )
						isKill = true;
					break;
				default:
					if( rad < 20 * Mathf.Deg2Rad && rad > -80*Mathf.Deg2Rad )
						isKill = true;
					break;
					}
				if( isKill ){
					StraitEnemyBullet bullet = GameObject.Instantiate (beamPrefab, myPos, Quaternion.identity).GetComponent<StraitEnemyBullet>();
					bullet.initTask(6);
					bullet.setBulletParameter(beamPow, beamSpd, 1.0f, rad, "laser",true);
					this.playSE(128,1f,1f);
					parent.shotBeamCall( MoveDirection );
					count = 0;
					fz = 3;
					}
				}
			break;
		case 1024:
			alpha = this.mainSS.alpha;
			alpha -= 0.25f;
			if( alpha < 0){
				alpha = 0f;
				this.mainSS.setAnimeActive(false);
				fz ++;
				}
			this.mainSS.setColor(alpha,0f,0f,0f);
			break;
		case 1025:
			break;
		default:
			// States 3 and other unlisted values fade out 0.25 per frame and return to 0, where
			// isWaiting is true.
			alpha = this.mainSS.alpha;
			alpha -= 0.25f;
			if( alpha < 0){
				alpha = 0f;
				this.mainSS.setAnimeActive(false);
				fz = 0;
				}
			this.mainSS.setColor(alpha,0f,0f,0f);
			break;
			}
		this.actionPosition.x = myJoint.transform.position.x;
		this.actionPosition.y = myJoint.transform.position.y;
        this.actionPosition.z = myJoint.transform.position.z - 0.2f;
		return true;
	}

	public bool isWaiting()
	{
		return (0 == this.fz);
	}
	
	// 初期化
	public override void groundInit (){
		this.preLocMode = this.locMode = LocationMode.SPRITE_STUDIO_XY;
		width = 5f;
		height = 5f;
		systemStopFlg = 5176u;
		mainSS = SSContainers[0];
		mainSS.setAnimeActive (false);
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor(0f,0f,0f,0f);
		chargeId = mainSS.getAnimeIndexNo("laser base");
		this.fz = 0;
		this.pl = this.sys.getPlayer();
	}

	public void startAtenCharge()
	{
		fz = 1;
		count = 0;
		mainSS.setColor (0, 0, 0, 0);
		mainSS.setAnime (chargeId, 0, 0, 1f);
		mainSS.setAnimeActive (true);
	}

	/// <summary>
	/// A partial reset fades an active charge out through state 3; a total one hides it at once.
	/// </summary>
	public override void resetActionCharacter (bool total_reset)
	{
		if (total_reset ) {
			fz = 0;
			count = 0;
			mainSS.setColor (0, 0, 0, 0);
			mainSS.setAnime (chargeId, 0, 0, 1f);
			mainSS.setAnimeActive (false);		
		} else if (fz != 0) {
			fz = 3;
		} else {
			fz = 0;
			}
	}
}
