/*
 * Implements one ring bullet owned by a CerberusRingBase, driven by fz phases. In phase 0 it is
 * idle and hidden. In phase 1 it is rotating, with its position set by the base through
 * tracePosition. In phase 2 it flies along moveRad, speed growing by accel up to 60 times accel. A
 * hit in groundBack or a set limitFlg ends flight, and a hit while rotating also makes the base
 * force out the rest of its group. The 1024 case hides the sprite and calls ringOutCallback once
 * so the base can count parts out; setRingBase must have been called first.
 */
using UnityEngine;
using L2MobTask;

public class CerberusRingParts : GroundCharacter {


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別メンバ変数 */

	private SpriteStudioContainer mainSS;
	private CerberusRingBase ringBase;
	private int ringId;

	private float moveRad;
	private float maxSpd;
	private float nowSpd;
	private float accel;


	public void setRingBase( CerberusRingBase rb) {
		ringBase = rb;
	}
	/// <summary>
	/// Stores attack power and Speed; neither is used in flight.
	/// </summary>
	public void setRingParameter( int power, float Spd) {
		weaponAttackPower = bodyAttackPower = power;
		Speed = Spd;
	}

	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから抽象メソッド定義（virtual） */
	protected override void changeEnemyDamageColor() {
	}
	protected override void changeEnemyNoDamageColor() {
	}
	protected override void recoverEnemyDamageColor() {
	}

	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから基底クラスでabstract（virtual）なメソッドのオーバーライド定義 */

	// リングは外う管理なので、forceアウトする
	public void forceRingOut() {
		// Used by the base to remove a part it controls.
		fz = DeadSTANo;
	}

	public void resetRing() {
		fz = 0;
		nowHp = 1;
		mainSS.setAnimeActive( false);
	}
	/// <summary>
	/// Ignored once the part is dying. An idle part is shown and placed at startPos, while a
	/// rotating lead keeps its traced position. Example: acl 0.035 gives maxSpd 2.1, reached after
	/// 60 frames.
	/// </summary>
	public void shotRing( ref Vector3 startPos, float rad, float acl) {
		if( fz < DeadSTANo) {
			if( fz == 0) {
				mainSS.setAnimeActive( true);
				mainSS.setAnime( ringId, 0, 0);
			actionPosition = startPos;
			}
			maxSpd = 60*acl;
			nowSpd = 0;
			accel = acl;
			moveRad = rad;

			fz = 2;
		}
	}
	public void setRotateRing() {
		fz = 1;
		mainSS.setAnime( ringId, 0, 0);
		mainSS.setAnimeActive( true);
		nowHp = 1;
	}
	public void tracePosition( ref Vector3 pos) {
		// Position is only taken from the base while rotating.
		if( fz == 1) {
			actionPosition = pos;
		}
	}

	// 処理本体update前半（意識有共通ルーチン）
	public override bool groundFirst() {
		switch( fz) {
		case 0:
			break;

		case 1:
			break;

		case 2:
			// limitFlg ends the flight.
			if( limitFlg != 0) {
				fz = DeadSTANo;
			} else {
				nowSpd += accel;
				if( nowSpd > maxSpd) {
					nowSpd = maxSpd;
				}
				// Velocity is rebuilt from the angle every frame.
				hSpeed = nowSpd * Mathf.Cos( moveRad);
				vSpeed = nowSpd * Mathf.Sin( moveRad);
			}
			break;

		case 1024:
			mainSS.setAnimeActive( false);
			ringBase.ringOutCallback();
			// Advancing fz keeps the callback to a single call.
			fz++;
			break;
		}

		return true;
	}

	// 処理本体update後半（意識無共通ルーチン）
	public override bool groundBack() {
		if( fz < deadSta && somethingHit) {
			// A lead hit during rotation takes its group with it.
			if( fz == 1) {
				ringBase.rotateRingOut( this);
			}
			fz = deadSta;
		}

		return true;
	}

	// 初期配置時処理
	public override void groundInit() {
		width = 10f;
		height = 10f;
		gravity = 0.125f;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.DEC);
		mainSS.setColor( 1f, 0, 0, 0);
		mainSS.setAnimeActive( false);
		ringId = mainSS.getAnimeIndexNo( "bullet");
		// Draws the ring at the scroll front plane.
		zDrawOffset = sys.getL2SystemCore().ScrollSystem.frontZPosition - actionPosition.z;

		preLocMode = locMode = MoveCharacterBase.LocationMode.NOHITCHECK;
		nowHp = 1;
	}

	// シーン上でインスタンス化されているがリスタート前で待機時処理
	public override void resetActionCharacter( bool total_reset) {
		if( total_reset) {
			fz = 0;
			mainSS.setColor( 1, 0, 0, 0);
			mainSS.setAnimeActive( false);
		}
	}

	// 後始末処理
	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
