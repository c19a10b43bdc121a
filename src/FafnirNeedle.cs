/*
 * Runs a homing needle aimed at a point 10 units above the player's position, taken once at
 * launch. setNeedleParameter needs the player that groundInit fetches. In state 0, groundFirst
 * turns the heading a bounded step toward that point each frame while the speed stays fixed. In
 * state 1 the needle flies straight until it passes out of the view. Any hit in groundBack moves
 * it to the dead state, and groundFirst then returns false.
 */
using UnityEngine;
using L2MobTask;
public class FafnirNeedle : GroundCharacter
{
	private SpriteStudioContainer mainSS;
	private bool finished;					// 終了フラグ
	private Vector3 targetPos;				// 狙うポジション
	private float angle;					// 移動量
	private float moveSpeed;				// スピード表現をアングルだけで行うと速度が変わってしまう為、これで制御
	private float targetSpeed;				// 現在の追尾対象の位置により変動する発射角
	private float addSpd;					// 蓄積計算スピード
	private int homingFrm;					// 追尾フレーム
	private int count;						// フレームカウント

	public override void groundInit()
	{
		mainSS = SSContainers[0];
		mainSS.setAnimeActive( true );
		mainSS.startColorBlend();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1f, 0f, 0f, 0f );
		pl = sys.getPlayer();
		gravity = 0f;
		width  = 10f;
		height = 10f;
		setCenterHeightMode( 1 );
		locMode = preLocMode = LocationMode.ALWAYS_HIT_POINT;
	}

	public override void resetActionCharacter( bool total_reset )
	{
		finished = true;
	}
	public void setNeedleParameter( int needleHp, int atkPower, float bressSpd, float needleDeg, int homingFrames )
	{ // 設定した情報をセットする
		float ans;
		bodyAttackPower = weaponAttackPower = atkPower;
		Speed = bressSpd;
		homingFrm = homingFrames;
		// Speed is held in moveSpeed and only the heading changes, so hSpeed and vSpeed always
		// combine to three times Speed.
		moveSpeed = Speed * 3f;
		nowHp = needleHp;
		angle = needleDeg * Mathf.PI / 180f;
		ans = needleDeg;
		count = 0;
		actionPosition  = startPosition = backUpStartPositon = transform.position;
		mainSS.setAnime( mainSS.getAnimeIndexNo( "needle" ), 0, 0, Speed );
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - transform.position.z;
		targetPos = pl.getPlayerPositon();
		targetPos.y += 10f;
		hSpeed = moveSpeed * Mathf.Cos( angle );
		vSpeed = moveSpeed * Mathf.Sin( angle );
		ans = angle * ( 180f / Mathf.PI );
		transform.localRotation = Quaternion.AngleAxis( ans, Vector3.forward );
	}
	public override bool groundFirst()
	{
		if( finished || fz == deadSta )
			return false;
		const float DoubleRad = Mathf.PI * 2f;
		float ans;
		switch( fz )
		{
		case 0: // 対象に爆進中
			// 現在の対象との速度を求める
			ans = Mathf.Atan2( targetPos.y - actionPosition.y, targetPos.x - actionPosition.x ) - angle;
			if( ans < -Mathf.PI )
				ans += DoubleRad;
			else
				if( ans > Mathf.PI )
					ans -= DoubleRad;
			// 回転量 > 現在の対象との速度
			if( ans > 0f )
			{
				// Turns at most 0.02 radians per frame: a gap of 0.5 adds 0.02, and a gap of 0.01
				// adds only 0.01. The heading is then wrapped back into -π to π.
				angle += ( ans > 0.02f ) ? 0.02f : ans;
				angle = angle > Mathf.PI ? angle - DoubleRad : angle;
			}
			else
			{
				angle += ( ans < -0.02f ) ? -0.02f : ans;
				angle = angle < -Mathf.PI ? angle + DoubleRad : angle;
			}
			// 移動情報用意
			hSpeed = moveSpeed * Mathf.Cos( angle );
			vSpeed = moveSpeed * Mathf.Sin( angle );
			// 回転処理
			ans = angle * ( 180 / Mathf.PI );
			transform.localRotation = Quaternion.AngleAxis( ans, Vector3.forward );

			// 爆進終了判定
			float x = targetPos.x - actionPosition.x;
			float y = targetPos.y - actionPosition.y;
			// Homing stops within 40 units of the target (squared distance under 1600) or after
			// homingFrm frames, leaving the last heading fixed.
			if( ( ( x * x ) + ( y * y ) ) < 40 * 40 )
				fz = 1;
			else
			{
				if( ++count > homingFrm )
					fz = 1;
			}
			break;
		case 1:
			if( limitFlg != 0 )
			{
				// Only when the view limit flag is set does the needle finish, once it overshoots
				// by more than its own width or height.
				if( hOver < -width || hOver > width || vOver > height || vOver < -height )
					finished = true;
			}
			break;
		default:
			break;
		}
		return true;
	}
	public override bool groundBack()
	{
		if( fz < deadSta )
			if( somethingHit )
				fz = deadSta;
		return true;
	}

	public override void Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();
	}
}
