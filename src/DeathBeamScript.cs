/*
 * Controls a beam fired from a shooter object and keeps its box collider fitted to the particle
 * stream. setDeathBeam stores the shooter, tilts the base particle to -60 degrees on Z when facing
 * right, starts it and records the shooter's position. While firing (fz 0), the beam follows the
 * shooter's movement and repeats its sound every 30 frames. After stopDeathBeam (fz 1), the anchor
 * x follows a particle limit position, and the beam ends when no particles remain. Each frame the
 * collider spans from actionPosition to the particle limit, clipped at the view edge.
 */
using UnityEngine;
using L2MobTask;

public class DeathBeamScript : MoveCharacterBase {



	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別メンバ変数 */

	public BoxCollider hitCollider;
	public ParticleSystem baseParticle;

	/// <summary>
	/// shooter is the object followed; preStPos is its position last frame, used for per-frame
	/// deltas.
	/// </summary>
	private GameObject shooter;
	private Vector3 preStPos;
	private bool finishFlg;

	private int seCount;

	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから個別作業用メンバ関数 */

	// 初期設定
	public void setDeathBeam( GameObject sht, ObjectDirection dir) {
		shooter = sht;
		MoveDirection = dir;
		if( MoveDirection == ObjectDirection.RIGHT) {
			Vector3 tmpV = baseParticle.gameObject.transform.rotation.eulerAngles;
			tmpV.z = -60;
			baseParticle.gameObject.transform.rotation = Quaternion.Euler( tmpV);
		}
		baseParticle.Play();
		seCount = 0;
		// Must be recorded before the first update or the beam would jump by the shooter's whole
		// offset.
		preStPos = shooter.transform.position;
		fz = 0;
	}
	public void stopDeathBeam() {
		baseParticle.Stop();
		fz = 1;
	}


	/* ////////////////////////////////////////////////////////////////////////////////////////
	// ここから基底クラスでabstract（virtual）なメソッドのオーバーライド定義 */

	// 個別initialize処理
	public override void Init() {
		systemStopFlg = 66588u;
		finishFlg = false;
		startPosition = actionPosition = transform.position;
	}

	// シーン上でインスタンス化されているがリスタート前で待機時処理
	public override void resetActionCharacter( bool total_reset) {
		// Disables the hit box and ends the beam; particles are cleared only on a total reset.
		hitCollider.enabled = false;
		finishFlg = true;
		if( total_reset) {
			baseParticle.Clear();
		}
	}

	// 処理本体update前半（意識全体ルーチン）
	public override bool ActionCharacterFarst() {
		if( finishFlg) {
			return false;
		}

		Vector3 tVector;
		Vector3 pvec = shooter.transform.position;

		switch( fz) {
		case 0:
			// Beam origin moves by the shooter's x/y delta since last frame.
			if( pvec != preStPos) {
				actionPosition.x += pvec.x - preStPos.x;
				actionPosition.y += pvec.y - preStPos.y;
			}
			// seCount cycles 0-29, so the sound starts once every 30 frames.
			if( seCount == 0) {
				sys.getL2SystemCore().seManager.playSE( this.gameObject, L2SoundManager.DEFINE.SFX_DEATH_LAZER);
			}
			seCount++;
			seCount %= 30;
			break;

		default:
			switch( MoveDirection) {
			case ObjectDirection.LEFT:
				getLimitParticlePosition( ref baseParticle, 1, out tVector);
				actionPosition.x = tVector.x;
				break;

			default:
				getLimitParticlePosition( ref baseParticle, 3, out tVector);
				actionPosition.x = tVector.x;
				break;
			}

			// Stop emitting and count remaining particles; the beam ends once all have faded.
			int cnt = 0;
			for( int i=0; i<ptclCnt; i++) {
				if( mcParticles[i].isPlaying) {
					mcParticles[i].Stop();
				}
				cnt += mcParticles[i].particleCount;
			}
			if( cnt < 1) {
				return false;
			}
			break;
		}

		Vector3 origPosition = hitCollider.transform.localPosition;
		Vector3 origSize = hitCollider.size;

		float tmpVec;
		switch( MoveDirection) {
		case ObjectDirection.LEFT:
			getLimitParticlePosition( ref baseParticle, 3, out tVector);
			if( tVector.x < myView.LimitLeft) {
				tmpVec = actionPosition.x - myView.LimitLeft;
			} else {
				tmpVec = actionPosition.x - tVector.x;
			}
			// Box is centred half its length behind the anchor. Example: anchor 200, limit 80
			// gives width 120 and local x -60.
			origPosition.x = -tmpVec*0.5f;
			origSize.x = tmpVec;
			break;

		default:
			tmpVec = myView.LimitRight - actionPosition.x;
			getLimitParticlePosition( ref baseParticle, 1, out tVector);
			// Right-facing length is clipped at the right view limit.
			if( tVector.x > myView.LimitRight) {
				tmpVec = myView.LimitRight - actionPosition.x;
			} else {
				tmpVec = tVector.x - actionPosition.x;
			}
			origPosition.x = tmpVec*0.5f;
			origSize.x = tmpVec;
			break;
		}

		hitCollider.transform.localPosition = origPosition;
		hitCollider.size = origSize;
		// Updated each frame so the next delta is per frame.
		preStPos = pvec;

		return true;
	}

	// 処理本体update後半（意識無しルーチン）
	public override bool ActionCharacterBack() {
		// Ends as soon as a reset has flagged it.
		if( finishFlg) {
			return false;
		}
		return true;
	}
}
