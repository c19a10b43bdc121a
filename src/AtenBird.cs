/*
 * Flying enemy: a normal reset starts it walking, while wakeUp launches a pooled one from an arm
 * joint with a start animation. In state 1 it moves sideways until a limitFlg bit is set, state 2
 * turns and reverses it, and vSpeed follows a sine of a phase angle.
 */
using UnityEngine;
using L2MobTask;

public class AtenBird : AbstractAtenEnemyBase {

	public enum StartVPosition
	{
		TOP = 0,
		MIDDLE = 1,
		BOTTOM = 2
	}

	public StartVPosition startV = StartVPosition.TOP;
	private SpriteStudioContainer mainSS = null;
	private int startId = 0;
	private int deadId = 0;
	private int turnId = 0;
	private int walkId = 0;
	private float vRad = 0f;

	public override void groundInit ()
	{
		width = 10f;
		height = 8f;
		mainSS = SSContainers [0];
		mainSS.startColorBlend ();
		mainSS.setColorBlendMode (SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		startId = mainSS.getAnimeIndexNo ("startL");
		deadId = mainSS.getAnimeIndexNo ("deadL");
		turnId = mainSS.getAnimeIndexNo ("turnL");
		walkId = mainSS.getAnimeIndexNo ("walkL");
		this.preLocMode = this.locMode = LocationMode.SPRITE_STUDIO_XY;
		mainSS.setAnimeActive (false);
		// Pooled birds wait in state 3, which groundFirst's default leaves untouched until wakeUp.
		fz = 3;
		waiting = true;
		hSpeed = 0f;
		vSpeed = 0f;
	}

	private void startWalk()
	{
		switch (MoveDirection) {
		case ObjectDirection.LEFT:
			mainSS.setAnime (walkId, 0, 0, Speed);
			hSpeed = -1.2f * Speed;
			break;
		default:
			// The right-facing walk animation is the index after the left one; the same holds for
			// start and turn.
			mainSS.setAnime (walkId+1, 0, 0, Speed);
			hSpeed = 1.2f * Speed;
			break;
		}
		this.zDrawOffset = getL2Core ().ScrollSystem.frontZPosition - this.actionPosition.z;
		fz = 1;
	}

	private void setStartVRad()
	{
		// Sets the starting phase: TOP gives π/2 (vSpeed 1), BOTTOM −π/2 (vSpeed −1), MIDDLE 0 or
		// π, each for five of getRandom's ten cases.
		switch (startV) {
		case StartVPosition.TOP:
			vRad = Mathf.PI * 0.5f;
			break;
		case StartVPosition.MIDDLE:
			switch(getRandom(10))
			{
			case 0:
			case 2:
			case 7:
			case 8:
			case 9:
				vRad = 0f;
				break;
			default:
				vRad = Mathf.PI;
				break;
			}
			break;
		default:
			vRad = -Mathf.PI * 0.5f;
			break;
		}
		vSpeed = 1f * Mathf.Sin (vRad);
	}

	public override void resetActionCharacter (bool total_reset)
	{
		// In boss mode a reset only sends the bird out; wakeUp is what restarts it.
		if (bossMode) {
			taskOut();
			return;
		}
		if( total_reset )
		{
			nowHp = 1;
		}
		if (nowHp > 0) {
			if( resetParameter() )
			{
				fz = 0;
				mainSS.setColor( 1f, 0f, 0f, 0f );
				mainSS.setAnimeActive (true);
				vSpeed = 0f;
				// startWalk sets fz to 1, so the start animation of state 0 is skipped.
				startWalk ();
				setStartVRad ();
				waiting = false;
			}
			else
			{
				taskOut ();
			}
		} else {
			taskOut ();
		}
	}

	public override void wakeUp (ref Vector3 pos,ObjectDirection dir)
	{
		this.transform.position = pos;
		this.startPosition = this.actionPosition = pos;
		this.InitDirection = dir;
		eventActiveFlg = 0;
		if (resetParameter ()) {
			mainSS.setColor( 1f, 0f, 0f, 0f );
				mainSS.setAnimeActive (true);
			// Fixed drift while the start animation plays.
			vSpeed = 0.25f;
			switch (MoveDirection) {
			case ObjectDirection.LEFT:
				mainSS.setAnime(startId,1,0,1f);
				break;
			default:
				mainSS.setAnime(startId+1,1,0,1f);
				break;
			}
			this.zDrawOffset = 0f;
			eventActiveFlg = 0;
			hSpeed = 0f;
			fz = 0;
			waiting = false;
		} else {
			taskOut ();
		}
	}

	public override bool groundFirst ()
	{
		switch (fz) {
		case 1024:
			taskDead();
			changeEnemyDamageColor();
			// A boss-mode bird detached by forceDown returns false here.
			if( bossMode && parent == null)
			{
				return false;
			}
			fz ++;
			return true;
		case 0:
			if( mainSS.AnimeEndFlag )
			{
				vSpeed = 0f;
				startWalk();
				setStartVRad();
			}
			break;
		case 1:
			switch( MoveDirection )
			{
			case ObjectDirection.LEFT:
				// limitFlg bit 8 stops a left mover and bit 2 a right mover; hOver is added back
				// to actionPosition.x before turning.
				if((limitFlg & 8) != 0)
				{
					actionPosition.x += hOver;
					fz = 2;
					hSpeed = 1.2f * Speed;
					mainSS.setAnime(turnId,1,0,Speed);
				}
				break;
			default:
				if((limitFlg & 2) != 0)
				{
					actionPosition.x += hOver;
					fz = 2;
					hSpeed = -1.2f * Speed;
					mainSS.setAnime(turnId+1,1,0,Speed);
				}
				break;
			}
			break;
		case 2:
			if(mainSS.AnimeEndFlag )
			{
				switch( MoveDirection )
				{
				case ObjectDirection.LEFT:
					MoveDirection = ObjectDirection.RIGHT;
					break;
				default:
					MoveDirection = ObjectDirection.LEFT;
					break;
					}
				startWalk();
			}
			break;
		default:
			return true;
		}
		if( fz > 0 )
		{
			// Phase advances 2.75° per frame and wraps past π, so one wave takes about 131 frames.
			vRad += 2.75f * Mathf.Deg2Rad;
			vRad = vRad > Mathf.PI ? vRad - 2f*Mathf.PI : vRad;
			vSpeed = 1f * Mathf.Sin (vRad);
		}
		return true;
	}

	public override bool groundBack ()
	{
		// Only acts before death; boss-mode birds also die when the boss's HP runs out.
		if (fz < deadSta) {
			if( nowHp < 1 )
			{
				fz = deadSta;
			}
			else if( bossMode && boss != null && boss.NowHitPoint < 1 )
			{
				fz = deadSta;
				pressDeathEffect();
			}
		}
		return true;
	}
}
