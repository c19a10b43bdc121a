/*
 * Detects when the player is squeezed between two colliders and, when the squeeze counts, switches
 * the player into the PRESS state; the rest are scene-reset and flag accessors. checkPress first
 * snaps floatPosBuffer against a side wall it just stepped into. It then measures the vertical and
 * horizontal gaps and uses the MoveObjectTester components on the hit objects to decide whether
 * they are really closing in. If not, the buffered position is restored; if so, the pressing
 * objects and the squeeze size are recorded in the press fields, presssize vectors and sta.
 */
using UnityEngine;
using L2Base;
using L2Base.Charcter;

using L2Math = L2Base.L2Math;

public partial class NewPlayer : L2Task.L2TaskSystemBase
{
	/// 天井側で挟んでいる移動オブジェクト
	protected MoveObjectTester roofPress;
	/// 床側で挟んでいる移動オブジェクト
	protected MoveObjectTester floorPress;
	/// 左側で挟んでいる移動オブジェクト
	protected MoveObjectTester leftPress;
	/// 右側で挟んでいる移動オブジェクト
	protected MoveObjectTester rightPress;
	
	/// <summary>
	/// Works on the buffered next position, and tempback is captured before the wall snap. Rejected
	/// vertical squeezes, the both-static case and the same-object case copy tempback back, undoing
	/// the snap. Other horizontal rejects hand both hits to fixPlayerPositionNoHPress instead.
	/// </summary>
	protected void checkPress()
	{
		MoveObjectTester press1, press2;
		float vlength, hlength;
		RaycastHit vvp, vvm;
		RaycastHit vhp, vhm;
		
		Vector3 temp;
		temp.x = floatPosBuffer.x;
		temp.y = floatPosBuffer.y;
		temp.z = floatPosBuffer.z;
		Vector3 tempback;
		tempback.x = floatPosBuffer.x;
		tempback.y = floatPosBuffer.y;
		tempback.z = floatPosBuffer.z;

		// 横の当たり判定で
		float juri = floatPosBuffer.x - prePlayerPos.x;
		if(juri < 0)
		{ if(hitCheckLeft(out vvp, ref temp, false))
			{ float hp = vvp.point.x + playerHalf.x + 1f;
				// Snaps only when the wall edge lies past the new x and no farther back than this
				// frame's step; e.g. previous x 100 and new x 95 give juri -5, and a hit at 86
				// with half width 10 gives hp 97, which is above 95 and 2 away, so x becomes 97.
				if((hp > floatPosBuffer.x ) && ((hp - floatPosBuffer.x) <= -juri))
					floatPosBuffer.x = hp;
			}
		}
		else if(juri > 0)
			if(hitCheckRight(out vvp, ref temp, false))
			{ float hp = vvp.point.x - playerHalf.x - 1f;
				if((hp < floatPosBuffer.x ) && ((floatPosBuffer.x - hp) <= juri))
					floatPosBuffer.x = hp;
			}

		vlength = press_vlength(ref floatPosBuffer, out vvp, out vvm);
		hlength = press_hlength(ref floatPosBuffer, out vhp, out vhm);

		// The code treats a length under 10000 as a squeeze on that axis, and vertical wins; an
		// unsqueezed horizontal length is replaced by 1 before it goes into presssize.
		if(vlength < 10000)
		{
			// 縦のアウト

			if(hlength > 9999)
				hlength = 1;

			press1 = vvp.transform.gameObject.GetComponent<MoveObjectTester>();
			press2 = vvm.transform.gameObject.GetComponent<MoveObjectTester>();

			// Hits whose objects carry no MoveObjectTester are static geometry, so two static
			// sides never count as a press.
			if(press1 == null && press2 == null)
			{	floatPosBuffer.x = tempback.x;
				floatPosBuffer.y = tempback.y;
				floatPosBuffer.z = tempback.z;
				return;
			}

			float mv;
			// With a single mover, only a floor moving up or a roof moving down counts; anything
			// else restores the position.
			if(press1 == null)
			{	mv = press2.getMoveVect().y;
				if(mv <= 0)
				{	floatPosBuffer.x = tempback.x;
					floatPosBuffer.y = tempback.y;
					floatPosBuffer.z = tempback.z;
					return;
				}
			}
			else
			{	mv = press1.getMoveVect().y;
				if(press2 == null)
				{	if(mv >= 0)
					{	floatPosBuffer.x = tempback.x;
						floatPosBuffer.y = tempback.y;
						floatPosBuffer.z = tempback.z;
						return;
					}
				}
				else
				{	if(press1 == press2)
					{	floatPosBuffer.x = tempback.x;
						floatPosBuffer.y = tempback.y;
						floatPosBuffer.z = tempback.z;
						return;
					}
					// Relative speed of roof minus floor; e.g. roof -2 and floor 0 give -2, which
					// skips the rotation test.
					mv -= press2.getMoveVect().y;
					
					// When both move together, only rotation can crush. Each rotation is
					// sign-flipped for objects turned past 179 degrees of yaw, and rejected when
					// it turns the wrong way for the hit normal; two non-rotating objects are
					// rejected.
					if(L2Base.L2Math.about(mv,0f,0.01f))
					{	bool rollCheck = true;
						float r1 = press1.getRotateVect().z;
						if(vvp.transform.rotation.eulerAngles.y > 179)
							r1 *= -1;
						if(r1 != 0f)
						{	if(vvp.normal.x < 0)
							{	if(r1 < 0)
									rollCheck = false;
							}
							else if(r1 > 0)
								rollCheck = false;
						}
						if(rollCheck)
						{	float r2 = press2.getRotateVect().z;
							if(vvm.transform.rotation.eulerAngles.y > 179)
								r2 *= -1;
							if(r2 != 0)
							{	if(vvm.normal.x < 0)
								{	if(r2 > 0)
										rollCheck = false;
								}
								else if(r2 < 0)
									rollCheck = false;
							}
							else if(r1 == 0)
								rollCheck = false;
						}

						if(!rollCheck)
						{	floatPosBuffer.x = tempback.x;
							floatPosBuffer.y = tempback.y;
							floatPosBuffer.z = tempback.z;
							return;
						}
					}
				}
			}
			
			this.roofPress = press1;
			this.floorPress = press2;
			// A vertical press keeps the previous x, so the pinned player is not carried sideways.
			floatPosBuffer.x = this.prePlayerPos.x;
		}
		else if(hlength < 10000)
		{
			// 横のアウト

			vlength = 1;

			press1 = vhp.transform.gameObject.GetComponent<MoveObjectTester>();
			press2 = vhm.transform.gameObject.GetComponent<MoveObjectTester>();
			
			if(press1 == null && press2 == null)
			{	fixPlayerPositionNoHPress(ref vhp,ref vhm);
				return;
			}

			float mv = 0;
			if(press1 == null)
			{	mv = press2.getMoveVect().x;
				if(mv < 0)
				{	fixPlayerPositionNoHPress(ref vhp,ref vhm);
					return;
				}
			}
			else
			{	mv = press1.getMoveVect().x;
				if(press2 == null)
				{	if(mv > 0)
					{	fixPlayerPositionNoHPress(ref vhp,ref vhm);
						return;
					}
				}
				else
				{	if(press1 == press2)
					{	floatPosBuffer.x = tempback.x;
						floatPosBuffer.y = tempback.y;
						floatPosBuffer.z = tempback.z;
						return;
					}
					
					// Relative x speed of press1 minus press2; a positive value rejects the press.
					mv -= press2.getMoveVect().x;
					if(mv > 0)
					{	fixPlayerPositionNoHPress(ref vhp,ref vhm);
						return;
					}
			}
			}
			if(L2Base.L2Math.about(mv,0f,0.01f))
			{	bool rollCheck = true;
				float r1 = 0, r2 = 0;
				if(press1 != null)
				{	r2 = press1.getRotateVect().z;
					if(vhp.transform.rotation.eulerAngles.y > 179)
						r2 *= -1;
				}
				if(press2 != null)
				{	r1 = press2.getRotateVect().z;
					if(vhm.transform.rotation.eulerAngles.y > 179)
						r1 *= -1;
				}
				
				// press2's rotation sits in r1 and press1's in r2; the press is rejected when
				// neither rotates or both rotate with the same sign.
				if(r1 != 0)
				{	if(r2 != 0 && (r1 * r2) >= 0)
						rollCheck = false;
				}
				else if(r2 == 0)
					rollCheck = false;
				
				if(!rollCheck)
				{	fixPlayerPositionNoHPress(ref vhp,ref vhm);
					return;
				}
			}
			
			// A horizontal press keeps the previous y, mirroring the vertical case.
			floatPosBuffer.y = prePlayerPos.y;
			this.leftPress = press1;
			this.rightPress = press2;
		}
		else
		{	// どっちに動かしても戻した方がマシな状態
			floatPosBuffer.x = tempback.x;
			floatPosBuffer.y = tempback.y;
			floatPosBuffer.z = tempback.z;
			return;
		}
		
		// おされたぞー
		if(sta != PLAYER_MST.PRESS)
		{	if(sta == PLAYER_MST.DEAD)
			{	this.pressDeathCounter = this.deadcounter;
				if(deadcounter != 0)
					pani.stopAnime(true,true,true);
			}
			else
			{	this.pressDeathCounter = 0;
				sys.setPLayerHP(-500000);
			}
			this.pani.setShieldMode(0);
			this.shield_on = false;
			sta = PLAYER_MST.PRESS;

			sys.getL2SystemCore().setGameFps(60);
			this.presssize_bk.x = this.presssize.x = hlength;
			this.presssize_bk.y = this.presssize.y = vlength;
			this.presssize_bk.z = this.presssize.z = 1;
			
			// presssize_def is one less than the first size on x and y; e.g. a vertical press with
			// vlength 20 gives presssize (1,20,1) and presssize_def (0,19,1).
			presssize_def.x = presssize.x - 1f;
			presssize_def.y = presssize.y - 1f;
			presssize_def.z = 1f;
		}
		else
		{	presssize_bk.x = presssize.x;
			presssize_bk.y = presssize.y;
			presssize_bk.z = presssize.z;
			presssize.x = hlength;
			presssize.y = vlength;
			presssize.z = 1;
		}
		
		// Every accepted press, first or repeated, clears dashMode.
		dashMode = 0;
	}
	

	/// <summary>
	///  ニューシーンを始める際の初期化
	/// </summary>
	public void startNewScene()
	{
		// はしご情報
		this.ladderTarget = null;
		// Clears ladder, forced-move and force-acceleration state and resets gravity to JUURYOKU,
		// so values from the previous scene do not carry over.
		this.preLadderPosition.x = 0f;
		this.preLadderPosition.y = 0f;
		this.preLadderPosition.z = 0f;

		// 強制移動力
		this.forceMovePower.x = 0f;
		this.forceMovePower.y = 0f;

		this.dropdownCounter = 0;
		this.surfaceCheck = false;

		this.dmgAnime = PLAYERANIME.jumpFall;
		this.fireEfxCount = 0;
		this.envCount = 0;
		this.gravity = JUURYOKU;

		this.maxForce.x = 0f;
		this.maxForce.y = 0f;
		this.forceAccl.x = 0f;
		this.forceAccl.y = 0f;
	}

	/// <summary>
	/// 指定された動作を取りやめるフラグをセットする
	/// </summary>
	public void setCantPushFlag()
	{
		// Only ever set to true here; isCantPushing reads it back.
		cantPush = true;
	}

	/// <summary>
	/// 指定された動作を取りやめるフラグを取得する
	/// </summary>
	/// <returns>指定された動作を取りやめるフラグ</returns>
	public bool isCantPushing()
	{
		return cantPush;
	}

	/// <summary>
	/// プレイヤーが上を向いているかを確認する
	/// </summary>
	/// <returns>プレイヤーが上を向いているかのフラグ</returns>
	public bool isLookUp()
	{
		return lookUp;
	}
}
