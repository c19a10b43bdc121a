/*
 * Builds a mirror-image boss that copies the player across the vertical line at centerX. Each
 * frame Hit reads the player's attack and body hit rectangles, reflects them horizontally and
 * posts them back as enemy hits. The hit callback tallies how the results landed. The boss gauge
 * shows the player's own HP. Once nowHp drops below 1, groundBack enters the death states, and
 * groundFirst plays a fade-out that fades and stretches a screen quad before the task removes
 * itself.
 */
using System.Collections.Generic;
using L2Hit;
using L2MobTask;
using UnityEngine;

public class Ajisukitakahikone : GroundCharacter
{
	public GameObject quadScaler;

	public MeshFilter drawSurface;

	public Camera drawCamera;

	private int deadId;

	private float centerX;

	private Vector3 plFlipPos;

	private SpriteStudioContainer mainSS;

	private Mesh screenMesh;

	private List<Color> colors;

	private int clIndex;

	private Color screenColor;

	private Vector3 nowScale;

	private Vector3 surfacePos;

	private float addspd;

	private float distY;

	private bool gaugeInit;

	/// <summary>
	/// Left empty so the damage color flashes from the base class are not applied to this boss.
	/// </summary>
	protected override void changeEnemyDamageColor()
	{
	}

	protected override void changeEnemyNoDamageColor()
	{
	}

	protected override void recoverEnemyDamageColor()
	{
	}

	protected override void enemyDownColorChange()
	{
	}

	/// <summary>
	/// Reflects a rect across centerX while keeping its width. With centerX 100 and a rect from 75
	/// to 85 (center 80), num is 40, so the rect becomes 115 to 125, centered on 120.
	/// </summary>
	private void getFlipX(Rect hitrect, out float xmin, out float xmax)
	{
		float num = (centerX - hitrect.center.x) * 2f;
		xmin = hitrect.xMin + num;
		xmax = hitrect.xMax + num;
	}

	public override void Hit()
	{
		// Totals are cleared every call so MoveCharacterHitCallBack counts only this frame's
		// results.
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;
		// Any of event bits 2, 4 or 8 suppresses all mirroring for the frame.
		if ((eventActiveFlg & 2) != 0 || (eventActiveFlg & 4) != 0 || (eventActiveFlg & 8) != 0)
		{
			return;
		}
		HITBUFFER hitDatas = sys.getHitDatas(HITELEMENT.PLAYER | HITELEMENT.ATTACK);
		for (int i = 0; i < hitDatas.count; i++)
		{
			HITDATA hITDATA = hitDatas.data[i];
			// Player attacks carrying the thunder element are not copied back.
			if ((hITDATA.element & HITELEMENT.ATK_THUNDER) != 0)
			{
				continue;
			}
			// Sub-weapon attacks are reposted with the SUB_WEAPON flag and other attacks with
			// MAIN_WEAPON, so each copy keeps its weapon class.
			if ((hITDATA.flag & HITELEMENT.SUB_WEAPON) != 0)
			{
				Rect hit = hITDATA.hit;
				float xmin;
				float xmax;
				getFlipX(hit, out xmin, out xmax);
				hit.xMin = xmin;
				hit.xMax = xmax;
				hitbox.dmg = hITDATA.dmg;
				hitbox.go = base.gameObject;
				hitbox.weapon_id = sys.getWeaponID();
				hitbox.flag = HITELEMENT.ENEMY | HITELEMENT.ATTACK | HITELEMENT.SUB_WEAPON;
				hitbox.element = hITDATA.element;
				hitbox.hit = hit;
				sys.setHitData(ref hitbox);
				continue;
			}
			Rect hit2 = hITDATA.hit;
			float xmin2;
			float xmax2;
			getFlipX(hit2, out xmin2, out xmax2);
			hit2.xMin = xmin2;
			hit2.xMax = xmax2;
			hitbox.dmg = hITDATA.dmg;
			hitbox.go = base.gameObject;
			hitbox.weapon_id = sys.getWeaponID();
			hitbox.flag = HITELEMENT.ENEMY | HITELEMENT.ATTACK | HITELEMENT.MAIN_WEAPON;
			hitbox.element = hITDATA.element;
			hitbox.hit = hit2;
			sys.setHitData(ref hitbox);
		}
		hitDatas = sys.getHitDatas(HITELEMENT.PLAYER | HITELEMENT.HIT);
		for (int j = 0; j < hitDatas.count; j++)
		{
			HITDATA hITDATA2 = hitDatas.data[j];
			// Only the player's own body hit is mirrored. It is posted as a thunder-element enemy
			// hit, which the callback counts as damage.
			if (hITDATA2.go == pl.gameObject)
			{
				Rect hit3 = hITDATA2.hit;
				float xmin3;
				float xmax3;
				getFlipX(hit3, out xmin3, out xmax3);
				hit3.xMin = xmin3;
				hit3.xMax = xmax3;
				hitbox.dmg = hITDATA2.dmg;
				hitbox.go = base.gameObject;
				hitbox.weapon_id = 0u;
				hitbox.flag = HITELEMENT.ENEMY | HITELEMENT.HIT;
				hitbox.element = HITELEMENT.ATK_THUNDER;
				hitbox.hit = hit3;
				sys.setHitData(ref hitbox);
				plFlipPos.x = hit3.center.x;
				plFlipPos.y = hit3.yMin;
				plFlipPos.z = 0f;
				// Facing follows bit 0x8000 of the player's action event: set means RIGHT, clear
				// means LEFT.
				MoveDirection = (((sys.getPlayerEvent().actionEvent & 0x8000) == 0) ? MoveCharacterBase.ObjectDirection.LEFT : MoveCharacterBase.ObjectDirection.RIGHT);
			}
		}
	}

	public override bool MoveCharacterHitCallBack(ref HITRET data)
	{
		// Returns false once hitElmList is full, and further results that frame are dropped.
		if (hitElmList.Length <= hitResCount)
		{
			return false;
		}
		switch (data.tac)
		{
		case L2HITTACTICS.ATTAKER:
			if ((data.element & HITELEMENT.SUB_WEAPON) != 0)
			{
				totalShield++;
				hitElmList[hitResCount] = MoveCharacterBase.HitResponseType.SHIELD;
			}
			else
			{
				totalHit++;
				hitElmList[hitResCount] = MoveCharacterBase.HitResponseType.HIT;
			}
			break;
		case L2HITTACTICS.DEFENDER:
			if ((data.element & HITELEMENT.ATK_THUNDER) != 0)
			{
				totalDmg += data.dmg;
				hitElmList[hitResCount] = MoveCharacterBase.HitResponseType.DAMAGE;
			}
			else
			{
				totalGuard += data.dmg;
				hitElmList[hitResCount] = MoveCharacterBase.HitResponseType.EL_GUARD;
			}
			break;
		case L2HITTACTICS.SHIELDING:
			hitElmList[hitResCount] = MoveCharacterBase.HitResponseType.GUARD;
			totalGuard += data.dmg;
			break;
		}
		hitresList[hitResCount] = data;
		hitResCount++;
		somethingHit = true;
		return true;
	}

	/// <summary>
	/// Each call lowers the screen color by 0.032 on every channel and grows the quad's y scale by
	/// an accelerating step (0.05, then 0.10, then 0.15 and so on). Starting from 1, the 32nd call
	/// would go negative, so it clamps to 0 and hides the quad.
	/// </summary>
	private void surfaceEffect()
	{
		float r = screenColor.r;
		if (r > 0f)
		{
			addspd += 0.05f;
			r -= 0.032f;
			if (r < 0f)
			{
				r = 0f;
				screenColor.a = r;
				screenColor.r = r;
				screenColor.g = r;
				screenColor.b = r;
				quadScaler.SetActive(value: false);
				return;
			}
			screenColor.a = r;
			screenColor.r = r;
			screenColor.g = r;
			screenColor.b = r;
			for (int i = 0; i < clIndex; i++)
			{
				colors[i] = screenColor;
			}
			screenMesh.SetColors(colors);
			nowScale.y += addspd;
			quadScaler.transform.localScale = nowScale;
		}
	}

	public override bool groundFirst()
	{
		if (gaugeInit)
		{
			// Runs once after each reset, showing the gauge with the player's max HP divided by
			// 100.
			sys.setDrawBossHPFlag(true, sys.getPlayerMaxHP() / 100);
			gaugeInit = false;
		}
		switch (fz)
		{
		case 0:
			// In the live state the gauge mirrors the player's current HP.
			sys.setBossHP(sys.getPlayerHP());
			break;
		case 1024:
		{
			Vector3 playerPositon = pl.getPlayerPositon();
			// Places the death animation at the player's position reflected across centerX, using
			// the same formula as getFlipX.
			float num = (centerX - playerPositon.x) * 2f;
			actionPosition.x = playerPositon.x + num;
			actionPosition.y = playerPositon.y;
			MoveDirection = (((sys.getPlayerEvent().actionEvent & 0x8000) == 0) ? MoveCharacterBase.ObjectDirection.LEFT : MoveCharacterBase.ObjectDirection.RIGHT);
			sys.setDrawBossHPFlag(false, 0);
			playSE(138, 1f, 1.4f);
			mainSS.setAnimeActive(true);
			switch (MoveDirection)
			{
			case MoveCharacterBase.ObjectDirection.LEFT:
				mainSS.setAnime(deadId, 1, 0);
				break;
			default:
				mainSS.setAnime(deadId + 1, 1, 0);
				break;
			}
			fz++;
			// Lifts the quad by the gap between the player and the surface's start height plus 10,
			// and shifts the draw surface down by the same amount so the effect lines up with the
			// player.
			distY = playerPositon.y - surfacePos.y + 10f;
			Vector3 localPosition = drawSurface.gameObject.transform.localPosition;
			localPosition.y = 0f - distY;
			drawSurface.gameObject.transform.localPosition = localPosition;
			localPosition = quadScaler.transform.position;
			localPosition.y += distY;
			quadScaler.transform.position = localPosition;
			surfaceEffect();
			break;
		}
		case 1025:
		{
			float alpha = mainSS.alpha;
			// The sprite fades by 0.016 per call. The state advances only when the next step would
			// fall below zero.
			alpha -= 0.016f;
			if (alpha < 0f)
			{
				alpha = 0f;
				mainSS.setColor(0f, 0f, 0f, 0f);
				mainSS.setAnimeActive(false);
				fz++;
			}
			else
			{
				mainSS.setColor(alpha, 0f, 0f, 0f);
			}
			surfaceEffect();
			break;
		}
		case 1026:
			// Waits for surfaceEffect to finish before removing the task.
			if (screenColor.r < 0.01f)
			{
				taskDead();
				taskOut();
				quadScaler.SetActive(value: false);
				fz++;
			}
			break;
		case 1027:
			break;
		}
		return true;
	}

	public override bool groundBack()
	{
		// Triggers only from states below deadSta, so the death sequence starts once and is not
		// restarted.
		if (fz < deadSta && nowHp < 1)
		{
			fz = DeadSTANo;
			// Turning off drawCamera stops the draw surface from being updated while it fades.
			drawCamera.enabled = false;
			addspd = 0f;
		}
		return true;
	}

	public override void groundInit()
	{
		width = 10f;
		height = 10f;
		gravity = 0f;
		locMode = (preLocMode = LocationMode.GROUND);
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.startColorBlend();
		mainSS.setColorBlendMode(SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		deadId = mainSS.getAnimeIndexNo("deadL");
		mainSS.setAnimeActive(false);
		colors = new List<Color>();
		screenMesh = drawSurface.mesh;
		// One color entry is kept per mesh vertex, so the whole surface can be tinted with a
		// single SetColors call.
		clIndex = screenMesh.vertexCount;
		screenColor = Color.white;
		for (int i = 0; i < clIndex; i++)
		{
			colors.Add(screenColor);
		}
		nowScale = quadScaler.transform.localScale;
		surfacePos = quadScaler.transform.position;
		pl = sys.getPlayer();
		// Starts at 1 so the boss is alive until damage brings it below 1.
		nowHp = 1;
	}

	protected override bool resetParameter()
	{
		if (base.resetParameter())
		{
			return true;
		}
		return false;
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset)
		{
			// A total reset revives the boss. Otherwise a boss that is already dead just leaves
			// the task.
			nowHp = 1;
		}
		if (nowHp > 0)
		{
			if (resetParameter())
			{
				fz = 0;
				hSpeed = 0f;
				vSpeed = 0f;
				gaugeInit = true;
				// Mirror axis is the middle of the view limits, for example 0 and 320 give 160.
				centerX = (myView.LimitLeft + myView.LimitRight) * 0.5f;
				mainSS.setColor(1f, 0f, 0f, 0f);
				mainSS.setAnimeActive(false);
				screenColor.a = 1f;
				screenColor.r = 1f;
				screenColor.g = 1f;
				screenColor.b = 1f;
				for (int i = 0; i < clIndex; i++)
				{
					colors[i] = screenColor;
				}
				nowScale.x = 1f;
				nowScale.y = 1f;
				nowScale.z = 1f;
				quadScaler.SetActive(value: true);
				quadScaler.transform.position = surfacePos;
				quadScaler.transform.localScale = nowScale;
				drawSurface.gameObject.transform.localPosition = Vector3.zero;
				screenMesh.SetColors(colors);
			}
			else
			{
				sys.setDrawBossHPFlag(false, 0);
				taskOut();
			}
		}
		else
		{
			sys.setDrawBossHPFlag(false, 0);
			taskOut();
		}
	}

	public override void Final()
	{
		// Releases the color list and the color blend that groundInit set up, before the base
		// cleanup.
		colors.Clear();
		colors = null;
		sys.setDrawBossHPFlag(false, 0);
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
