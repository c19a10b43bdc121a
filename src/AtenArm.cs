/*
 * Runs one boss arm as a state machine in fz: idle 0, opening 1, spawn wait 2, hold 3, closing 4,
 * locked 5. setImdStart starts a cycle, state 2 wakes a pooled enemy at the enemy joint, and
 * birdDown frees its count. A crush (zero HP or setArmForceOut) skips to closing and locks the arm
 * until recovery.
 */
using UnityEngine;
using L2MobTask;

public class AtenArm : L2MobTask.GroundCharacter {

	[Tooltip("腕番号はアニメと同じ１から３です。")]
	public int armNo = 1;

	[Tooltip("敵のパラメータは敵側のPrefabに依存します。出現の左右設定は腕の設定の逆固定になります。")]
	public GameObject armEnemyPrefab = null;

	public int baseMaxEnemies = 3;
	public int hardestMaxEnemies = -1;
	private SpriteStudioContainer armSS = null;
	private GameObject parentJoint = null;
	private GameObject myJoint = null;
	private GameObject enemyJoint = null;
	private AtenLa parent = null;
	private int maxEnemies;
	private AbstractAtenEnemyBase[] enemies = null;
	private int currentEnemies = 0;
	private int waitId = 0;
	private int startId = 0;
	private int endId = 0;
	private int count = 0;
	private bool lockMode = false;
	private bool crushFlg = false;
	private int initHp;
	private int intervalFrame;
	private int backupBody;
	private int backupWeapon;

	public void setIntervalFrame(int frame)
	{
		intervalFrame = frame;
	}

	/// <summary>
	/// Idle, opening and closing count as free; any other fz, such as 2, 3 or 5, returns false.
	/// </summary>
	public bool isArmFree()
	{
		bool ret = false;
		 switch (fz) {
		case 0:
		case 1:
		case 4:
			ret = true;
			break;
		}
		return ret;
	}

	/// <summary>
	/// Sets crushFlg so the next groundFirst cuts an active cycle short; attack powers stay backed
	/// up for recovery.
	/// </summary>
	public void setArmForceOut()
	{
		nowHp = 0;
		bodyAttackPower = 0;
		weaponAttackPower = 0;
		crushFlg = true;
	}

	public override bool groundFirst ()
	{
		// A crush while opening, waiting or holding blends to the wait animation from the current
		// frame at 2.5 times speed and jumps to closing.
		if( crushFlg )
		{
			switch( fz )
			{
			case 1:
			case 2:
			case 3:
				changeEnemyDamageColor();
				int frame = armSS.getCurrentFrameNo();
				armSS.setCompletionAnime(waitId, 0, frame, Speed * 2.5f);
				fz = 4;
				bodyAttackPower = 0;
				weaponAttackPower = 0;
				playSE(197, 1f, 1f);
				break;
			}
		}
		switch(fz)
		{
		case 0:
			if( lockMode )
			{
				fz = 5;
			}
			break;
		case 1:
			if( armSS.AnimeEndFlag )
			{
				fz = 2;
			}
			break;
		case 2:
			// count rises before the test, so the spawn fires on the 61st frame after count was
			// last zeroed.
			count ++;
			if( count > 60 )
			{
				fz = 3;
				count = 0;
				// Only the first waiting enemy wakes; if none waits, the cycle still moves on with
				// nothing spawned.
				for(int ii=0 ; ii<maxEnemies;ii++) {
					if( enemies[ii].isWaiting() )
					{
						Vector3 work = enemyJoint.transform.position;
						currentEnemies++;
						enemies[ii].wakeUp(ref work, this.MoveDirection); 
						playSE(123, 0.9f, 0.7f);
						break;
					}
				}
			}
			break;
		case 3:
			count ++;
			if( count > 60 )
			{
				count = 0;
				playSE(196, 1f, 1f);
				armSS.setAnime(endId,1,0,Speed);
				fz = 4;
			}
			break;
		case 4:
			if( armSS.AnimeEndFlag )
			{
				armSS.setAnime(waitId,0,0,Speed);
				if( lockMode )
				{
					fz = 5;
				}
				else if( crushFlg )
				{
					// A crushed arm locks itself here and stays in 5 until recovery clears
					// lockMode.
					setLockMode(true);
					fz = 5;
				}
				else
				{
					count = 0;
					fz = 0;
				}
			}
			else if( nowHp < 1 )
			{
				recoverEnemyDamageColor();
			}
			break;
		case 5:
			if( !lockMode )
			{
				fz = 0;
			}
			break;
		default:
			break;
		}
		fixJoint ();
		return true;
	}

	public void setFinishZ()
	{
		zDrawOffset += getL2Core ().ScrollSystem.SpriteStudioLayerZ;
		taskDead ();
	}

	public void setLockMode(bool mode)
	{
		lockMode = mode;
	}

	public bool setImdStart()
	{
		// E.g. with maxEnemies 3 and three enemies out this returns false until birdDown runs.
		if(fz == 0 && currentEnemies < maxEnemies)
		{
			armSS.setAnime(startId,1,0,Speed);
			fz = 1;	
			playSE(195, 1f,1f);
			return true;
		}
		return false;
	}

	public void recovery()
	{
		// Undoes a crush: initHp and the attack backups come from groundInit and
		// resetActionCharacter.
		setLockMode (false);
		crushFlg = false;
		armSS.setColor (1f,0f,0f,0f);
		nowHp = initHp;
		bodyAttackPower = backupBody;
		weaponAttackPower = backupWeapon;
	}

	public override bool groundBack ()
	{
		// Falling to zero HP marks the arm crushed for groundFirst to act on.
		if (nowHp < 1 && !crushFlg) {
			crushFlg = true;
		}
		return true;
	}

	public override void groundInit ()
	{
		width = 10f;
		height = 10f;
		this.locMode = this.preLocMode = LocationMode.SPRITE_STUDIO_XY;
		armSS = SSContainers [0];
		armSS.initSSData ();
		armSS.startColorBlend ();
		armSS.setColorBlendMode (SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		armSS.setColor (1f,0f,0f,0f);
		waitId = armSS.getAnimeIndexNo ("wait");
		zDrawOffset = 10f;
		// armNo picks animation and joint names, LEFT using the L joints and any other direction
		// the R ones; arm 1 adds 0.2 and arm 2 adds 0.1 to the base offset of 10.
		switch (armNo) {
		case 2:
			startId = armSS.getAnimeIndexNo ("arm2");
			endId = armSS.getAnimeIndexNo ("arm2end");
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				myJoint = armSS.getPartsJointObject ("joint_arm2L");
				enemyJoint = armSS.getPartsJointObject ("setL2");
				break;
			default:
				myJoint = armSS.getPartsJointObject ("joint_arm2R");
				enemyJoint = armSS.getPartsJointObject ("setR2");
				break;
			}
			zDrawOffset += 0.1f;
			break;
		case 3:
			startId = armSS.getAnimeIndexNo ("arm3");
			endId = armSS.getAnimeIndexNo ("arm3end");
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				myJoint = armSS.getPartsJointObject ("joint_arm3L");
				enemyJoint = armSS.getPartsJointObject ("setL3");
				break;
			default:
				myJoint = armSS.getPartsJointObject ("joint_arm3R");
				enemyJoint = armSS.getPartsJointObject ("setR3");
				break;
			}
			break;
		default:
			startId = armSS.getAnimeIndexNo ("arm1");
			endId = armSS.getAnimeIndexNo ("arm1end");
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				myJoint = armSS.getPartsJointObject ("joint_arm1L");
				enemyJoint = armSS.getPartsJointObject ("setL1");
				break;
			default:
				myJoint = armSS.getPartsJointObject ("joint_arm1R");
				enemyJoint = armSS.getPartsJointObject ("setR1");
				break;
			}
			zDrawOffset += 0.2f;
			break;
		}
		renderCheckSkip = true;
		resetActionCharacter (true);
		initHp = nowHp;
		armSS.setAnime (waitId, 0, 0, Speed);
		currentEnemies = 0;
		fz = 0;
	}

	public bool isArmLocked()
	{
		return (fz == 5);
	}

	public void setMadMode()
	{
		// Compounds per call: 1.0 becomes 1.2, then 1.44.
		Speed = Speed * 1.2f;
	}

	public void birdDown()
	{
		currentEnemies--;
		if (currentEnemies < 0) {
			currentEnemies = 0;
				}
	}

	protected override bool resetParameter ()
	{
		base.resetParameter ();
		maxEnemies = getLevelModValue (baseMaxEnemies, hardestMaxEnemies);
		return true;
	}

	public override void resetActionCharacter (bool total_reset)
	{
		resetParameter ();
		// Backed up after resetParameter so recovery can restore what setArmForceOut or a crush
		// zeroes.
		backupBody = bodyAttackPower;
		backupWeapon = weaponAttackPower;
		this.locMode = this.preLocMode = LocationMode.SPRITE_STUDIO_XY;
		hSpeed = 0f;
		vSpeed = 0f;
		armSS.setAnimeActive (true);
	}

	public void setParent(AtenLa aten, GameObject joint)
	{
		parent = aten;
		parentJoint = joint;
		// Sized from maxEnemies, set by resetParameter, so a reset must run first; each pooled
		// enemy is linked to this arm and the boss.
		enemies = new AbstractAtenEnemyBase[maxEnemies];
		for(int ii = 0 ; ii < maxEnemies ; ii++) {
			enemies[ii] = GameObject.Instantiate(armEnemyPrefab, this.transform.position, Quaternion.identity).GetComponent<AbstractAtenEnemyBase>();
			enemies[ii].initTask();
			enemies[ii].setAtenArm(this);
			enemies[ii].setAtenLa(aten);
			}
		fixJoint ();
	}

	public void setArmSpeed(float speed)
	{
		Speed = speed;
	}

	private void fixJoint()
	{
		// After jointing to the parent, z is forced to zDrawOffset so the arms keep their
		// layering.
		armSS.jointToOtherParts (myJoint, parentJoint);
		Vector3 pos = armSS.MyObject.transform.position;
		pos.z = zDrawOffset;
		armSS.MyObject.transform.position = pos;
	}
}
