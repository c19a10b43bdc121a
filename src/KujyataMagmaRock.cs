/*
 * Runs a magma rock projectile through three phases: it rises offscreen, waits, then drops at a
 * chosen x and breaks on impact. setParameter must run after groundInit has set mainSS, and it
 * picks the target column, rise and fall speeds and wait time. groundFirst steps the flight by
 * locMode and the local fz counter. groundBack turns a hit into the ERROR mode that groundFirst's
 * break branch reads. In hard mode the rock can enter a burning state instead of vanishing. Once
 * its attack power is zero, hits against it are discarded.
 */
using UnityEngine;

public class KujyataMagmaRock : L2MobTask.GroundCharacter
{
	public ParticleSystem burnParticle;
	bool hardMode;
	float fallSpd;
	L2MobTask.SpriteStudioContainer mainSS;
	float targetX;
	int count;
	bool burnMode;

	public override void Final()
	{
		mainSS = null;
		base.Final();
	}
	/// <summary>
	/// bodyAttackPower and weaponAttackPower both take pow; Hit later treats a value below 1 as
	/// harmless.
	/// </summary>
	public void setParameter(int pow,float spd, int posselect, bool hardmode) {
		bodyAttackPower = weaponAttackPower = pow;
		fallSpd = spd;
		hardMode = hardmode;
		fz = 0;
		mainSS.setAnime(mainSS.getAnimeIndexNo("bullet"),0);
		mainSS.setAnimeActive(true);
		vSpeed = 6;
		// Maps each posselect to one of 20 columns 20 units apart, from -190 to 190, with any
		// unlisted value giving -50. For example, posselect 3 gives targetX 190.
		switch (posselect) {
		case 0:
			targetX = 10;
			hSpeed = 0;
			break;
		case 9:
			targetX = 30;
			hSpeed = 0;
			break;
		case 6:
			targetX = 50;
			hSpeed = 0;
			break;
		case 2:
			targetX = 70;
			hSpeed = 0;
			break;
		case 8:
			targetX = 90;
			hSpeed = 0;
			break;
		case 4:
			targetX = 110;
			hSpeed = 0;
			break;
		case 7:
			targetX = 130;
			hSpeed = 0;
			break;
		case 5:
			targetX = 150;
			hSpeed = 0;
			break;
		case 10:
			targetX = 170;
			hSpeed = 0;
			break;
		case 3:
			targetX = 190;
			hSpeed = 0;
			break;
		case 1:
			targetX = -30;
			hSpeed = 0;
			break;
		case 19:
			targetX = -10;
			hSpeed = 0;
			break;
		case 16:
			targetX = -190;
			hSpeed = 0;
			break;
		case 12:
			targetX = -170;
			hSpeed = 0;
			break;
		case 18:
			targetX = -150;
			hSpeed = 0;
			break;
		case 14:
			targetX = -130;
			hSpeed = 0;
			break;
		case 17:
			targetX = -110;
			hSpeed = 0;
			break;
		case 15:
			targetX = -90;
			hSpeed = 0;
			break;
		case 13:
			targetX = -70;
			hSpeed = 0;
			break;
		default:
			targetX = -50;
			hSpeed = 0;
			break;
		}
		// Sideways drift while rising is set from the target; targetX 190 gives hSpeed 1.9 per
		// frame.
		hSpeed = targetX * 0.01f;
		preLocMode = locMode = L2MobTask.MoveCharacterBase.LocationMode.AIR;
		// Rocks deep in z are drawn at half size and wait 180 frames at the top instead of 60. The
		// fall in groundFirst resets the scale and z.
		if(actionPosition.z > 20) {
			Vector3 v = transform.localScale;
			v.z = 1;
			v.y = v.x = 0.5f;
			transform.localScale = v;
			count = 180;
		}
		else {
			count = 60;
		}
		zDrawOffset = 1;
	}
	public override bool groundBack()
	{
		// Runs only while the rock is alive. A contact stops it and disarms it, and sets ERROR
		// mode for groundFirst to handle. If a shield value was recorded while burning, the burn
		// is put out: fz goes to 10 and particles are cleared, so the rock waits in that state.
		// Any other contact marks it dead.
		if(fz < DeadSTANo) {
			if(somethingHit) {
				vSpeed = 0;
				hSpeed = 0;
				preLocMode = locMode = L2MobTask.MoveCharacterBase.LocationMode.ERROR;
				bodyAttackPower = weaponAttackPower = 0;
				if(totalShield > 0) {
					if(burnMode) {
						burnMode = false;
						fz = 10;
						for(int i = 0; i < ptclCnt; i++) {
							mcParticles[i].Stop(true);
							mcParticles[i].Clear(true);
						}
					}
					else {
						fz = DeadSTANo;
					}
				}
				else {
					burnMode = false;
					fz = DeadSTANo;
				}
			}
		}
		return true;
	}
	public override void Hit()
	{
		// A disarmed rock zeroes all pending damage totals, so the hit has no effect.
		if(bodyAttackPower < 1) {
			totalDmg = 0;
			totalHit = 0;
			totalGuard = 0;
			totalShield = 0;
			hitResCount = 0;
		}
		else {
			base.Hit();
		}
	}

	/// <summary>
	/// Stops every playing particle system as a side effect and returns true when no live particles
	/// remain. Because of that side effect, other code also calls it just to halt emission.
	/// </summary>
	bool isParticleFinished() {
		int n = 0;
		for(int i = 0; i < ptclCnt; i++) {
			if(mcParticles[i].isPlaying) {
				mcParticles[i].Stop(true);
			}
			n += mcParticles[i].particleCount;
		}
		if(n < 1) {
			return true;
		}
		return false;
	}
	public override bool groundFirst()
	{
		// These fz values are checked before the locMode switch. 0x400 plays the break once, and
		// 0x401 returns false when the particles have died, unless eventActiveFlg is zero.
		switch (fz) {
		case 0x400:
			fz++;
			playSE(84, 1, 0.6f);
			changeEnemyDamageColor();
			mainSS.setAnime(mainSS.getAnimeIndexNo("bulletBreak"),1);
			bodyAttackPower = weaponAttackPower = 0;
			vSpeed = 0;
			break;
		case 0x401:
			enemyDownColorChange();
			if(isParticleFinished()) {
				if(eventActiveFlg == 0) {
					break;
				}
				return false;
			}
			break;
		}
		switch (locMode) {
		case L2MobTask.MoveCharacterBase.LocationMode.AIR:
			switch (fz) {
			case 0:
				// While rising, fz 0 waits until the rock is a full height above the view's top
				// limit. fz 1 counts down the wait, then snaps x to the target and starts the
				// fall.
				if(actionPosition.y > myView.LimitTop + height) {
					vSpeed = 0;
					fz = 1;
				}
				break;
			case 1:
				count--;
				if(count < 1) {
					actionPosition.x = targetX;
					hSpeed = 0;
					vSpeed = -fallSpd;
					locMode = L2MobTask.MoveCharacterBase.LocationMode.FALL;
					zDrawOffset = 0;
					fz = 0;
					actionPosition.z = 0;
					Vector3 v = transform.localScale;
					v.x = v.y = v.z = 1;
					transform.localScale = v;
				}
				break;
			}
			break;
		case L2MobTask.MoveCharacterBase.LocationMode.FALL:
			vSpeed = -fallSpd;
			// A rock that falls past the view bottom without hitting returns false only after its
			// particles are gone.
			if(actionPosition.y < myView.LimitBottom -height) {
				if(!isParticleFinished()) {
					break;
				}
				return false;
			}
			break;
		case L2MobTask.MoveCharacterBase.LocationMode.FLY:
			switch (fz) {
			case 0:
				isParticleFinished();
				if(mainSS.AnimeEndFlag) {
					fz = 10;
				}
				break;
			case 10:
				if(isParticleFinished()) {
					return false;
				}
				break;
			}
			break;
		default:
			// Reached after groundBack sets ERROR mode. For any previous mode other than GROUND,
			// the break animation starts. Hard mode then begins burning and keeps its attack
			// power. Normal mode disarms the rock and switches to FLY, whose fz 0 and 10 states
			// wait for the animation and particles to end.
			switch (preLocMode) {
			case L2MobTask.MoveCharacterBase.LocationMode.GROUND:
				switch (fz) {
				case 10:
					if(isParticleFinished()) {
						return false;
					}
					break;
				case 0:
					isParticleFinished();
					if(mainSS.AnimeEndFlag) {
						fz = 10;
					}
					break;
				default:
					if(mainSS.AnimeEndFlag) {
						fz = 0;
						mainSS.setAnimeActive(false);
					}
					break;
				}
				break;

			default:
				mainSS.setAnime(mainSS.getAnimeIndexNo("bulletBreak"),1);
				if(hardMode) {

					fz = 1;
					count = 0;
					burnMode = true;
					burnParticle.Play();
					playSE(61, 1, 1);

				}
				else {
					fz = 0;
					playSE(84, 1, 0.6f);
					bodyAttackPower = weaponAttackPower = 0;
					locMode = L2MobTask.MoveCharacterBase.LocationMode.FLY;
				}
				hSpeed = 0;
				vSpeed = 0;
				break;
			}
			break;
		}
		return true;
	}
	public override void groundInit()
	{
		width = 4;
		height = 12;
		gravity = 0;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(L2MobTask.SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		burnMode = false;
		resetParameter();
	}

	public override void resetActionCharacter(bool total_reset)
	{
	}

	protected override bool resetParameter()
	{
		if(base.resetParameter()) {
			return true;
		}
		return false;
	}
}
