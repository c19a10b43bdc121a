/*
 * Drives a one-HP breath object whose only behaviour is dying. Once HP drops below 1, groundBack
 * moves fz to deadSta. groundFirst's DeadSTANo case then ends the task, applies damage colour and
 * plays the left or right death animation once. resetActionCharacter restores HP on a total reset
 * and, if resetParameter succeeds, reactivates the animation with its colour reset; otherwise the
 * task is taken out.
 */
using UnityEngine;
using L2MobTask;

public class CerberusBress : GroundCharacter {


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別メンバ変数 */

	private SpriteStudioContainer mainSS;
	/// <summary>
	/// Index of "deadL"; the right-facing death animation is the next index.
	/// </summary>
	private int deadId;



	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから抽象メソッド定義（virtual） */

	// 処理本体update前半（意識有共通ルーチン）
	public override bool groundFirst() {
		switch( fz) {
		case DeadSTANo:
			// Advancing fz first makes this case run only once.
			fz++;
			taskDead();
			changeEnemyDamageColor();
			switch( MoveDirection) {
			case ObjectDirection.LEFT:
				mainSS.setAnime( deadId, 1, 0);
				break;
			default:
				mainSS.setAnime( deadId+1, 1, 0);
				break;
			}
			break;
		}

		return true;
	}

	// 処理本体update後半（意識無共通ルーチン）
	public override bool groundBack() {
		if( fz < deadSta && nowHp < 1) {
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

		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD);
		mainSS.setColor( 1, 0, 0, 0);
		// Animation stays off until a successful reset turns it on.
		mainSS.setAnimeActive( false);

		deadId = mainSS.getAnimeIndexNo( "deadL");
		nowHp = 1;
	}
	// 個別reset処理
	protected override bool resetParameter() {
		// Passes through the base result unchanged.
		bool retVal = base.resetParameter();
		if( retVal) {
			return true;
		}
		return false;
	}


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから仮想メソッドオーバーライド */

	// シーン上でインスタンス化されているがリスタート前で待機時処理
	public override void resetActionCharacter( bool total_reset) {
		if( total_reset) {
			nowHp = 1;
		}
		// HP is only restored on a total reset; otherwise a dead breath is taken out.
		if( nowHp > 0) {
			if( resetParameter()) {
				fz = 0;
				hSpeed = 0f;
				vSpeed = 0f;
				mainSS.setColor( 1, 0, 0, 0);
				mainSS.setAnimeActive( true);
			} else {
				taskOut();
			}
		} else {
			taskOut();
		}
	}

	// 後始末処理
	public override void Final() {
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
