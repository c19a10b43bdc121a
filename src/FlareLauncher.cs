/*
 * Runs a flare shell that travels vertically for a set range, then bursts in place and ends when
 * the burst animation finishes. subWeaponFirst counts the range down (fz 0), starts the burst (fz
 * 1) and waits for the animation (fz 2 onward). subWeaponBack starts the burst early on any hit.
 * Hit sends the sprite's hit boxes to the hit system, enlarging attack boxes at level 2 during the
 * burst and giving burst attack boxes a renewed weapon id.
 */
using UnityEngine;
using L2MobTask;
using L2Hit;

public class FlareLauncher : SubWeaponBase {
	public	float	lv1Speed;
	public	float	lv2Speed;
	[Tooltip("Rangeは飛距離です。")]
	public	float	lv1Range;
	public	float	lv2Range;
	public int		lv1Attack;
	public int		lv2Attack;

	private	float	distance;
	private int		fireId;
	private	bool	lv2;

	//!< 反射復帰
	public override bool subWeaponBack() {
		if (fz == 0 && somethingHit)
			fz = 1;
		return	true;	// 基底クラスも呼び出すことにした
	}

	//!< 1フレームの休止
	public override bool subWeaponFirst() {
		bool	result = true;
		Vector3	basePos = actionPosition;

		if(eventActiveFlg != 0)	// アクションイベント？	// なにもしない
			return	true;	// もう子ルーチンを呼ぶ必要はない

		switch (fz) {
		case 0:
			// distance holds the remaining range; for example, range 60 at speed 3 reaches 0 after
			// 20 frames and goes negative on the 21st, which starts the burst.
			distance -= vSpeed;
			if (distance < 0f){
				fz = 1;
				// Takes a new weapon id for the burst and sets preWid equal to it, the state Hit
				// reads as the id having been used.
				preWid = hitWeaponId = sys.getWeaponID();
			}
			break;
			case 1:
			// Stops the shell and switches to the burst animation with a sound, then moves on to
			// waiting for AnimeEndFlag.
			vSpeed = 0f;
			mainSS.setAnime(fireId,1);
			fz++;
			{
				L2SystemCore	l2Core = getL2Core();
				l2Core.seManager.releaseGameObjectFromPlayer(l2Core.seManager.playSE(gameObject, 47));
			}
			break;
			default:
				if(mainSS.AnimeEndFlag) {
					setFinisehdFlag();
				}
			break;
		}

		actionPosition = basePos;
		return	result;	// 基底クラスも呼び出すことにした
	}

	/// <summary>
	/// Weapon id last written into an attack box; when it still equals hitWeaponId at the next
	/// centre-position entry, a new id is fetched.
	/// </summary>
	uint	preWid;
	public override	void Hit() {
		if((eventActiveFlg & (EVENT_FLG_OUT | EVENT_FLG_WAIT | EVENT_FLG_DEAD)) != 0)
			return;

		int i,j,l;
		Vector3	v;
		Vector2	k;
		Rect	rect = new Rect();
		
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;

		for(l = SSContainers.Length,i = 0; i < l; i++){
			SpriteStudioContainer.HITDATA_CONTAINER[]	hc = SSContainers[i].getHitList();
			for(j = 0; j < SSContainers[i].NumHits; j++){
				// The centre-position entry sends no box. After flight it refreshes hitWeaponId if
				// the current id has already gone out in an attack box, so the burst's attack
				// boxes carry a new id on each such frame.
				if(hc[j].hitflag == HITATTRIB.CENTERPOS) {
					if (fz != 0) {
						if (hitWeaponId == preWid)
							hitWeaponId = sys.getWeaponID();
					}
					continue;
				} else {
					SSContainers[i].getHitPartsParameterInFrame(j,out v,out k);
					// v is the box centre and k its size; scaling by 1.2 about the centre turns a
					// box 20 wide centred at x 100 into one 24 wide starting at 88.
					if (lv2 && fz != 0 && ((hitbox.flag & HITELEMENT.ATTACK) != 0)) {	// オーバーヘッド状態で、攻撃判定は1.2倍
						rect.x = (float)(v.x - k.x * 1.2f * 0.5f);
						rect.y = (v.y - k.y * 1.2f * 0.5f);
						rect.width = k.x * 1.2f;
						rect.height = k.y * 1.2f;
					} else {
						rect.x = (float)(v.x - k.x * 0.5f);
						rect.y = (v.y - k.y * 0.5f);
						rect.width = k.x;
						rect.height = k.y;
					}
					hitbox.vec.x = 0f;
					hitbox.vec.y = 0f;
					this.setHitContainerToTaskSystem(rect,hc[j].hitflag);
					if (fz != 0 && ((hitbox.flag & HITELEMENT.ATTACK) != 0)) {
						preWid = hitWeaponId;
						hitbox.weapon_id = hitWeaponId;
					}
					sys.setHitData(ref hitbox);
				}
			}
		}
	}

	//!< 初期値の設定
	public override	void SubWeaponInit(ref Vector3 jointPos,int subLevel) {

		actionPosition.x = jointPos.x;
		actionPosition.y = jointPos.y;
		actionPosition.z = jointPos.z;
		mainSS.setAnime(mainSS.getAnimeIndexNo("flare_gun"));
		vSpeed = 0f;
		hSpeed = 0f;
		distance = 0f;

		if (subLevel == 0) {
			vSpeed = lv1Speed;
			weaponAttackPower = bodyAttackPower = lv1Attack;
			distance = lv1Range;
			lv2 = false;
		} else {
			vSpeed = lv2Speed;
			weaponAttackPower = bodyAttackPower = lv2Attack;
			distance = lv2Range;
			lv2 = true;
		}
	
		fireId = mainSS.getAnimeIndexNo("flare_fire");
		locMode = preLocMode = MoveCharacterBase.LocationMode.HANG;
		zDrawOffset = getL2Core().ScrollSystem.FrontZ - transform.position.z;
		fz = 0;
		mainSS.setAnimeActive(true);
	}

}
