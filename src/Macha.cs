/*
 * Supplies a AbstractBadhabhSisters subclass with level-scaled bullet power and speed and fires
 * StraitEnemyBullet shots aimed at the player. shotBullet fires one aimed shot. shotBossBullet
 * aims 12 units higher and in hard mode adds a shot 20 degrees to each side.
 */
using UnityEngine;

using L2Base;

public class Macha : AbstractBadhabhSisters
{
	/*------------------------------------*/
	/*          非公開メンバ変数          */
	/*------------------------------------*/	
  	//--- 敵用 ---
  	private int bulletPow;				/* 弾の威力          */
  	private float bulletSpd;			/* 移動速度          */

	/// <summary>
	/// Base and hardest pairs that resetParameter passes to getLevelModValue.
	/// </summary>
	public int   baseBulletPower 		= 2;	
	public int   hardestBulletPower		= -1;
	public float baseBulletSpeed 		= 3.0f;	
	public float hardestBulletSpeed		= -1.0f;
	/* パラメータの入れ替え */
	protected override bool resetParameter()
	{
		//--- レベルによって出るパラメータを変動する ---
		bulletPow	 = getLevelModValue( baseBulletPower,	 hardestBulletPower );
		bulletSpd	 = getLevelModValue( baseBulletSpeed,	 hardestBulletSpeed );
		
		return base.resetParameter();
	}

	/* 敵がプレイヤーに向けて弾を発射 */
	public override void shotBullet(ref UnityEngine.Vector3 pos)
	{
		UnityEngine.Vector3	 mypPos;
		
		float	 atan_rad;		/* 攻撃角度(ラジアン)			*/
		float	 hensaX;		/* 敵とプレイヤーのX座標差		*/
		float	 hensaY;		/* 敵とプレイヤーのY座標差		*/
		
		mypPos   = pl.getPlayerPositon();
		hensaX   = mypPos.x - pos.x;
		hensaY   = mypPos.y - pos.y;
		// Angle from pos to the player in radians from the +x axis; a player 10 right and 10 above
		// gives about 0.785, which is 45 degrees.
		atan_rad = UnityEngine.Mathf.Atan2( hensaY, hensaX );

		// Each bullet is created from bulletPrefab at pos with no rotation, initialised with
		// initTask, and then given its power, speed and angle.
		GameObject bbb = UnityEngine.GameObject.Instantiate( bulletPrefab, pos, UnityEngine.Quaternion.identity ) as GameObject; 
		var bullets = bbb.GetComponent<StraitEnemyBullet>();
		bullets.initTask();							/* サブタスク初期化 			*/
		bullets.setBulletParameter(bulletPow, bulletSpd, 1.0f, atan_rad, "bullet_Macha", true);/* 弾のパラメータを設定する 	*/
		
		
		//--- 上手く射出できるかわからないので先馬替え ---
		playSE( 128, 1.0f, 0.8f );
	}
	
	/* 敵がプレイヤーに向けて弾を発射 */
	public override void shotBossBullet(ref UnityEngine.Vector3 pos)
	{
		UnityEngine.Vector3	 mypPos;
		
		float	 atan_rad;		/* 攻撃角度(ラジアン)			*/
		float	 hensaX;		/* 敵とプレイヤーのX座標差		*/
		float	 hensaY;		/* 敵とプレイヤーのY座標差		*/
		
		mypPos   = pl.getPlayerPositon();
		hensaX   = mypPos.x - pos.x;
		// Aims 12 units above the player's position instead of at it.
		hensaY   = ( 12.0f + mypPos.y ) - pos.y;
		atan_rad = UnityEngine.Mathf.Atan2( hensaY, hensaX );

		//--- 上手く射出できるかわからないので先馬替え ---
		playSE( 128, 1.0f, 0.8f );
		
		GameObject bbb = UnityEngine.GameObject.Instantiate( bulletPrefab, pos, UnityEngine.Quaternion.identity ) as GameObject; 
		var bullets = bbb.GetComponent<StraitEnemyBullet>();
		bullets.initTask();							/* サブタスク初期化 			*/
		bullets.setBulletParameter(bulletPow, bulletSpd, 1.0f, atan_rad, "bullet_Macha", true);/* 弾のパラメータを設定する 	*/
		
		// Hard mode adds two more bullets rotated 20 degrees either way from the aimed one, for a
		// three-way spread.
		if( hardmode == true ){
			/*--- 少し角度を回した左側弾丸発射 ---*/
			GameObject bbbt = UnityEngine.GameObject.Instantiate( bulletPrefab, pos, UnityEngine.Quaternion.identity ) as GameObject; 
			var bulletst = bbbt.GetComponent<StraitEnemyBullet>();
			bulletst.initTask();							/* サブタスク初期化 			*/
			bulletst.setBulletParameter(bulletPow, bulletSpd, 1.0f, atan_rad - 20.0f * UnityEngine.Mathf.Deg2Rad, "bullet_Macha", true);/* 弾のパラメータを設定する 	*/		

			GameObject bbbu = UnityEngine.GameObject.Instantiate( bulletPrefab, pos, UnityEngine.Quaternion.identity ) as GameObject; 
			var bulletsu = bbbu.GetComponent<StraitEnemyBullet>();
			bulletsu.initTask();							/* サブタスク初期化 			*/
			bulletsu.setBulletParameter(bulletPow, bulletSpd, 1.0f, atan_rad + 20.0f * UnityEngine.Mathf.Deg2Rad, "bullet_Macha", true);/* 弾のパラメータを設定する 	*/		
		}
	}	
}
