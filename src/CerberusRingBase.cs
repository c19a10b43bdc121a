/*
 * Coordinates a ten-piece ring attack. groundInit instantiates ten CerberusRingParts and links
 * each back to this base. startRingBeam arms every part, moves the base horizontally and picks a
 * random spin rate, while parts 0 and 5 circle opposite ends of a 5-unit radius around it. Past
 * limitX the spin slows each frame until it goes negative. Then each group of five is fired in
 * opposite directions with rising acceleration. Parts report through ringOutCallback, and the base
 * waits again (fz 0) once all have reported.
 */
using UnityEngine;
using L2MobTask;

public class CerberusRingBase : GroundCharacter {


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別メンバ変数 */

	public GameObject ringPartsPrefab;
	/// <summary>
	/// Two groups: parts 0-4 led by part 0, parts 5-9 led by part 5.
	/// </summary>
	private CerberusRingParts[] parts;
	/// <summary>
	/// Parts not yet reported out; ringOutCallback counts down from parts.Length.
	/// </summary>
	private int ringCount;
	/// <summary>
	/// Spin angle in degrees, wrapped to at most 180.
	/// </summary>
	private float deg;
	private float rotDeg;
	private float limitX;




	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから抽象メソッド定義（virtual） */
	protected override void changeEnemyDamageColor() {
	}
	/// <summary>
	/// These colour hooks and the one above are empty, so the base never changes colour.
	/// </summary>
	protected override void changeEnemyNoDamageColor() {
	}
	protected override void recoverEnemyDamageColor() {
	}
	protected override void enemyDownColorChange() {
	}



	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別作業用メソッド */

	public void ringOutCallback() {
		ringCount--;
		if( ringCount < 1) {
			fz = 0;
		}
	}

	/// <summary>
	/// Example: deg 90 puts part 0 at (x, y+5) and part 5 at (x, y-5); only the two leads are
	/// traced.
	/// </summary>
	private void rotAction() {
		deg += rotDeg;
		if( deg > 180) {
			deg -= 360;
		}
		float tmpRad = deg*(Mathf.PI/180f);
		Vector3 tmp = actionPosition;
		tmp.x = actionPosition.x + 5*Mathf.Cos( tmpRad);
		tmp.y = actionPosition.y + 5*Mathf.Sin( tmpRad);
		parts[0].tracePosition( ref tmp);
		tmp.x = actionPosition.x - 5*Mathf.Cos( tmpRad);
		tmp.y = actionPosition.y - 5*Mathf.Sin( tmpRad);
		parts[5].tracePosition( ref tmp);
	}


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから基底クラスでabstract（virtual）なメソッドのオーバーライド定義 */


	// 処理本体update前半（意識有共通ルーチン）
	public override bool groundFirst() {
		int i;
		switch( fz) {
		case 0:
			break;

		case 1:
			// Phase 1 spins while moving until the base passes limitX.
			if( actionPosition.x > limitX) {
				fz = 2;
			}
			rotAction();
			break;

		case 2:
			// Spin decelerates; with rotDeg 10 it goes negative on the ninth frame, which fires
			// the rings.
			rotDeg -= 1.25f;

			if( rotDeg < 0) {
				float tmpRad = deg*(Mathf.PI/180f);
				float tmpRad2;
				// The second group's angle is the first's rotated half a turn.
				if( tmpRad > 0) {
					tmpRad2 = tmpRad-Mathf.PI;
				} else {
					tmpRad2 = tmpRad+Mathf.PI;
				}
				i = 0;
				Vector3 tmp = parts[0].getActionPosition();
				for( i=0; i<5; i++) {
					// Accelerations are 0.035 to 0.175, so later parts in a group overtake earlier
					// ones; each group starts from its lead's current position.
					parts[i].shotRing( ref tmp, tmpRad, 0.035f*(i+1));
				}
				tmp = parts[5].getActionPosition();
				for( i=5; i<10; i++) {
					parts[i].shotRing( ref tmp, tmpRad2, 0.035f*(i-4));
				}

				fz = 3;
				playSE( L2SoundManager.DEFINE.SHOT, 0.8f, 1.2f);
				playSE( L2SoundManager.DEFINE.BURST, 0.8f, 1.2f);
			} else {
				rotAction();
			}
			break;

		case 3:
			break;

		case 1024:
			fz = 0;
			break;
		}

		return true;
	}

	/// <summary>
	/// Only while spinning: if a group's lead is hit, the other four of that group are forced out;
	/// other parts are ignored.
	/// </summary>
	public void rotateRingOut( CerberusRingParts pp) {
		if( fz == 1) {
			int pos, s_pos, e_pos;
			if( pp == parts[0]) {
				s_pos = 1;
				e_pos = 5;
			} else if( pp == parts[5]) {
				s_pos = 6;
				e_pos = 10;
			} else {
				return;
			}
			for( pos=s_pos; pos<e_pos; pos++) {
				parts[pos].forceRingOut();
			}
		}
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
		nowHp = 1;
		// Each part is created at the base position, linked, initialised and left idle.
		parts = new CerberusRingParts[10];
		for( int i=0; i<10; i++) {
			parts[i] = ((GameObject)Instantiate( ringPartsPrefab, this.actionPosition, Quaternion.identity)).GetComponent<CerberusRingParts>();
			parts[i].setRingBase( this);
			parts[i].initTask();
			parts[i].resetRing();
		}

		preLocMode = locMode = MoveCharacterBase.LocationMode.NOHITCHECK;
	}

	// シーン上でインスタンス化されているがリスタート前で待機時処理
	public override void resetActionCharacter( bool total_reset) {
		if( total_reset) {
			fz = 0;
			for( int i=0; i<10; i++) {
				parts[i].resetRing();
			}
		}
	}

	// 後始末処理
	public override void Final() {
		base.Final();
	}






	// ここから個別の関数
	public void startRingBeam( ref Vector3 pos, float moveSpd, int ringPow, float ringSpd) {
		fz = 1;
		// All ten parts are reset and counted again.
		ringCount = parts.Length;
		for( int i=0; i<ringCount; i++) {
			parts[i].resetRing();
			parts[i].setRingParameter( ringPow, ringSpd);
		}
		actionPosition = pos;
		Speed = moveSpd;
		hSpeed = Speed;
		vSpeed = 0f;
		parts[0].setRotateRing();
		parts[5].setRotateRing();

		deg = 0;
		// Random spin step per frame; any value other than 0-8 uses 12.
		switch( L2MobTask.MoveCharacterBase.getRandom( 10)) {
		case 0:	rotDeg = 10; break;
		case 1:	rotDeg = 22; break;
		case 2:	rotDeg = 8; break;
		case 3:	rotDeg = 4; break;
		case 4:	rotDeg = 6; break;
		case 5:	rotDeg = 18; break;
		case 6:	rotDeg = 28; break;
		case 7:	rotDeg = 24; break;
		case 8:	rotDeg = 1; break;
		default:	rotDeg = 12; break;
		}
		// Spin phase ends 100 units before the right view limit.
		limitX = myView.LimitRight-100;
	}
	public bool isRingBaseWaiting() {
		return ( fz == 0);
	}

}
