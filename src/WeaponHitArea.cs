/*
 * Implements an area that counts player weapon hits. `MoveCharacterHitCallBack` accepts contacts
 * on enabled sides, classifies each one as HIT, SHIELD, GUARD or DAMAGE, and stores it in
 * `hitresList`. `ActionCharacterBack` then tallies the stored results and lowers `counter`; on
 * reaching zero it refills the counter, sets `FlagValues` and spawns `CrashEffect`. `Init` builds
 * the hitbox and the `hitElement` mask, and a total reset refills `counter` and applies
 * `FlagResets`. In `sheildMode`, `counter` falls by hits whose element lies outside `hitElement`
 * instead of by accepted ones.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの武器を使った攻撃の当たり判定を設定いたします。
/// 詳しくはManualでご確認ください。
/// </summary>
public class WeaponHitArea : AreaCheckBase
{
	public enum WeaponHitMode
	{
		Count,
		HP,
	}

	public enum WeaponType
	{
		ALL,
		MAIN,
		SUB,
		EXPLOSION,
	}

	public WeaponHitMode hitType;
	/// <summary>
	/// Hits (Count mode) or summed damage (HP mode) needed before `FlagValues` fire.
	/// </summary>
	public int hitCount = 1;

	public GameObject HitEffect;
	public GameObject CrashEffect;
	public L2Flag.L2FlagBoxParent[] FlagAwakes;
	public L2Flag.L2FlagBoxEnd[] FlagValues;
	public L2Flag.L2FlagBoxEnd[] FlagResets;
	public ParticleSystem hitParticle;
	public bool upHit = true;
	public bool downHit = true;
	public bool leftHit = true;
	public bool rightHit = true;
	public bool normalDamage = true;
	public bool thunderDamage;
	public bool fireDamage;
	public WeaponType weaponType;
	public GameObject ShieldEffect;
	public ParticleSystem ShieldParticle;
	[Tooltip("通常の判定ではなく、シールド判定を作成し、シールド回数をカウントしてフラグを動かします。")]
	public bool sheildMode;
	/// <summary>
	/// Mask of damage elements this area accepts, built in `Init` from the three damage checkboxes.
	/// </summary>
	uint hitElement;
	/// <summary>
	/// Remaining hits or damage before `FlagValues` fire; refilled to `hitCount` each time it drops
	/// below 1.
	/// </summary>
	int counter;
	/// <summary>
	/// Per-result marks written by `ActionCharacterBack`: 1 for an accepted element, 2 for a
	/// rejected one; sized `hitResMax`.
	/// </summary>
	uint[] hitList;

	public override void Init()
	{
		initAreaCheck();

		hitbox.go = gameObject;
		hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
		if ( sheildMode ) {
			hitbox.flag = L2Hit.HITELEMENT.DEFNSE | L2Hit.HITELEMENT.ENEMY;
		} else {
			hitbox.flag = L2Hit.HITELEMENT.HIT | L2Hit.HITELEMENT.ENEMY;
		}
		hitbox.dmg = 1;
		hitElement = 0;
		fz = 0;
		// Example: with `normalDamage` and `fireDamage` checked the mask is `ATK_NORMAL` |
		// `ATK_FIRE`, and a result sharing no bit with it is treated as rejected.
		if ( normalDamage ) {
			hitElement |= L2Hit.HITELEMENT.ATK_NORMAL;
		}
		if ( fireDamage ) {
			hitElement |= L2Hit.HITELEMENT.ATK_FIRE;
		}
		if ( thunderDamage ) {
			hitElement |= L2Hit.HITELEMENT.ATK_THUNDER;
		}
		hitList = new uint[hitResMax];
	}

	public override void resetActionCharacter( bool total_reset )
	{
		// Particles are stopped, cleared and deactivated on every reset; the counter and flags are
		// reset only on `total_reset`.
		if ( hitParticle != null ) {
			hitParticle.Stop();
			hitParticle.Clear();
			hitParticle.gameObject.SetActive( false );
		}
		if ( total_reset ) {
			counter = hitCount;
			sys.setEffectFlag( FlagResets );
			if ( sys.checkStartFlag( FlagAwakes ) ) {
				fz = 0;
			} else {
				fz = 1;
			}
		}
	}

	public override void setHitContainerToTaskSystem( Rect hitRect, byte hit_flg, L2MobTask.SpriteStudioContainer ss = null )
	{
		// Nothing is registered while `counter` is 0; otherwise `hitRect` is stored with `dmg` 1
		// and a zero vector on every call.
		if ( counter == 0 ) {
            return;
        }
		hitbox.hit = hitRect;
		hitbox.dmg = 1;
		hitbox.vec = new Vector2( 0, 0 );
		sys.setHitData( ref hitbox );
	}

	public override bool ActionCharacterFarst()
	{
		if ( base.ActionCharacterFarst() ) {
			switch ( sys.getPlayer().getSta() ) {
			case NewPlayer.PLAYER_MST.WARP_ACTION:
			case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
			case NewPlayer.PLAYER_MST.GETITEM_J:
			case NewPlayer.PLAYER_MST.GATE:
			case NewPlayer.PLAYER_MST.GETITEM:
				return true;
			}
			if ( ( eventActiveFlg & 14 ) != 0 ) {
				// 環境変更中かデバック中
				return true;
			}
			// In state 0, failing `FlagAwakes` moves to state 1 and sets `isInView` false. In
			// state 1, passing flags return to state 0; otherwise `isInView` is forced false on
			// each call.
			switch ( fz ) {
			case 0:
				if ( ! sys.checkStartFlag( FlagAwakes ) ) {
					isInView = false;
					fz = 1;
				}
				break;
			case 1:
				if ( sys.checkStartFlag( FlagAwakes ) ) {
					fz = 0;
				} else {
					isInView = false;
				}
				break;
			}
		}
		return true;
	}

	public override bool MoveCharacterHitCallBack( ref L2Hit.HITRET data )
	{
		bool hit = false;
		bool isTecniqal = false;
		switch ( sys.getPlayer().getSta() ) {
		case NewPlayer.PLAYER_MST.WARP_ACTION:
		case NewPlayer.PLAYER_MST.WARP_ACTION_FADE:
		case NewPlayer.PLAYER_MST.GETITEM_J:
		case NewPlayer.PLAYER_MST.GATE:
		case NewPlayer.PLAYER_MST.GETITEM:
			return true;
		}
		// サブウェポンの判定
		switch ( weaponType ) {
		case WeaponType.MAIN:
			SubWeaponBase sub = data.go.GetComponent<SubWeaponBase>();
			if ( sub != null ) {
				isTecniqal = true;
			}
			break;
		case WeaponType.SUB:
			sub = data.go.GetComponent<SubWeaponBase>();
			if ( sub == null ) {
				isTecniqal = true;
			}
			break;
		case WeaponType.EXPLOSION:
			sub = data.go.GetComponent<SubWeaponBase>();
			if ( sub == null ) {
				isTecniqal = true;
			} else if ( ! sub.isExplosion() ) {
				if ( sub.isExplosive() ) {
					return true;
				} else {
					isTecniqal = true;
				}
			}
			break;
		}

		Vector2 cocoPos;
		getHitPosition( ref hitRect, ref data.Myrect, out cocoPos );
		// Enabled sides are tried in order against `hitRect.center`; with `upHit` and `downHit`
		// both on, every contact hits, since either >= or <= always holds.
		if ( upHit ) {
			if ( hitPos.y >= hitRect.center.y ) {
				hit = true;
			}
		}
		if ( ! hit && downHit ) {
			if ( hitPos.y <= hitRect.center.y ) {
				hit = true;
			}
		}
		if ( ! hit && leftHit ) {
			if ( hitPos.x <= hitRect.center.x ) {
				hit = true;
			}
		}
		if ( ! hit && rightHit ) {
			if ( hitPos.x >= hitRect.center.x ) {
				hit = true;
			}
		}
		if ( hit ) {
			// 当たっていればレスポンス登録
			if ( isTecniqal ) {
				hitElmList[hitResCount] = L2MobTask.MoveCharacterBase.HitResponseType.GUARD;
				totalGuard += data.dmg;
			} else {
				// `ATTAKER` hits count as SHIELD when the opponent's element has `DEFNSE`,
				// otherwise as HIT. `DEFENDER` adds the opponent's damage to `totalDmg`.
				// `SHIELDING` adds it to `totalGuard`.
				switch ( data.tac ) {
				case L2Hit.L2HITTACTICS.ATTAKER:
					if ( ( data.element & L2Hit.HITELEMENT.DEFNSE ) != 0 ) {
						// シールドでの判定
						totalShield++;
						hitElmList[hitResCount] = L2MobTask.MoveCharacterBase.HitResponseType.SHIELD;
					} else {
						// 普通に当てた場合
						totalHit++;
						hitElmList[hitResCount] = L2MobTask.MoveCharacterBase.HitResponseType.HIT;
					}
					break;
				case L2Hit.L2HITTACTICS.DEFENDER:
					// 当てられた場合の判定
					totalDmg += data.dmg; // 相手のダメージが入ってくる
					hitElmList[hitResCount] = L2MobTask.MoveCharacterBase.HitResponseType.DAMAGE;
					break;
				case L2Hit.L2HITTACTICS.SHIELDING:
					hitElmList[hitResCount] = L2MobTask.MoveCharacterBase.HitResponseType.GUARD;
					totalGuard += data.dmg;
					break;
				}
			}
			// Each accepted contact is appended at `hitResCount`, the range `ActionCharacterBack`
			// iterates.
			hitresList[hitResCount] = data;
			hitResCount++;
            somethingHit = true;
            return true;
		}
		return false;
	}

	public override bool ActionCharacterBack()
	{
		if ( ( eventActiveFlg & 15 ) != 0 ) {
			// 環境変更中かデバック中
			return true;
		}
		int count2 = 0;

		if ( counter > 0 ) { //この状態でなければ、敵を倒したときに吹き飛び、またゴミが残る。
			int gotada = 0;
			int reqTop = hitResCount;
			// `totalDmg` from the callback only acts as a trigger: it is zeroed and rebuilt from
			// every stored result, not just DAMAGE ones. Each result whose element matches
			// `hitElement` adds 1 (Count) or its `dmg` (HP), and each other result adds to
			// `count2` the same way.
			if ( totalDmg > 0 ) {
				totalDmg = 0;
				for ( int i = 0; i < reqTop; i++ ) {
                    var hitr = hitresList[i];

					if ( ( hitElement & hitr.element ) == 0 ) {
						hitList[i] = 2;
                        switch ( hitType ) {
						case WeaponHitMode.Count:
							count2++;
							break;
						case WeaponHitMode.HP:
							count2 += hitr.dmg;
							break;
						}
					} else {
                        switch ( hitType ) {
                        case WeaponHitMode.Count:
                            totalDmg++;
                            break;
                        case WeaponHitMode.HP:
                            totalDmg += hitr.dmg;
                            break;
						}
                        gotada++;
						hitList[i] = 1;
					}
				}
			}
			// Example: in Count mode with `hitCount` 3, one accepted result lowers `counter` from
			// 3 to 2; the third such call brings it to 0, refills it to 3 and sets `FlagValues`.
			if ( totalDmg > 0 ) {
				if (! sheildMode) {
					counter -= totalDmg;
				}
				if ( hitParticle != null ) {
					hitParticle.gameObject.SetActive( true );
					hitParticle.Play();
				}
				if ( ( ! sheildMode ) && ( counter < 1 ) ) {
					// 規定カウント数を超えた。
					counter = hitCount;
					sys.setEffectFlag( FlagValues );
					// Without `CrashEffect`, the method returns here and also skips the per-hit
					// effects below.
					if ( CrashEffect == null ) {
						return true;
					}
                    // `CrashEffect` is placed half the area's height above `actionPosition`, moved
                    // by `zDrawOffset` and a further 0.1 along z.
                    Vector3 pos = actionPosition;
                    if ( zDrawOffset != 0 ) {
						pos.z += zDrawOffset;
					}
					pos.z += 0.1f;
					pos.y += height / 2;
					GameObject go = Instantiate( CrashEffect );
					go.transform.position = pos;
					AbstractEffectBase ef = go.GetComponent<AbstractEffectBase>();
					if ( ef != null ) {
						ef.setEffectParameter( MoveDirection, true, 0, 0 );
					}
				}
			}
			// Example: in HP mode, one rejected result with `dmg` 2 lowers a `counter` of 5 to 3.
			if ( count2 > 0 && sheildMode ) {
				// シールド判定の場合は相手にダメージを加えてエフェクトを出も出さない
				counter -= count2;
				if ( counter < 1 ) {
					// 規定カウント数を超えた。
					counter = hitCount;
					sys.setEffectFlag( FlagValues );
				}
			}
			// DAMAGE results spawn `HitEffect`, SHIELD and GUARD results spawn `ShieldEffect`, and
			// HIT results spawn nothing.
			if ( counter > 0 ) {
				for ( int i = 0; i < hitResCount; i++ ) {
					GameObject original = null;
					switch ( hitElmList[i] ) {
					case L2MobTask.MoveCharacterBase.HitResponseType.DAMAGE:
						original = HitEffect;
						break;
					case L2MobTask.MoveCharacterBase.HitResponseType.SHIELD:
					case L2MobTask.MoveCharacterBase.HitResponseType.GUARD:
						original = ShieldEffect;
						break;
					}
					if ( original != null ) {
						Vector2 hitPoint;
						// Each effect sits at the result's contact point, 0.1 in front of
						// `actionPosition.z` plus any `zDrawOffset`, and faces RIGHT when that
						// point lies right of the result's `Myrect` center.
						getHitPosition( ref hitresList[i].Opphit, ref hitresList[i].Myrect, out hitPoint );
						Vector3 pos;
						pos.x = hitPoint.x;
						pos.y = hitPoint.y;
						pos.z = actionPosition.z - 0.1f;
						if ( zDrawOffset != 0 ) {
							pos.z += zDrawOffset;
						}
						GameObject go = Instantiate( original, pos, Quaternion.identity );
						AbstractEffectBase ef = go.GetComponent<AbstractEffectBase>();
						if ( ef != null ) {
							if ( pos.x > hitresList[i].Myrect.center.x ) {
								ef.setEffectParameter( L2MobTask.MoveCharacterBase.ObjectDirection.RIGHT, true, 0, 0 );
							} else {
								ef.setEffectParameter( L2MobTask.MoveCharacterBase.ObjectDirection.LEFT, true, 0, 0 );
							}
						}
					}
				}
			}
		}
		return true;
	}
}
