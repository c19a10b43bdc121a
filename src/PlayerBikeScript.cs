/*
 * Bike the player rides during the stage, run as a state machine on fz. On Init it is placed below
 * the ground and rises into place in state 100, then idles in state 0. bikeStart moves it to
 * states 1 and 2, where it follows the player, tilts with the held direction and swaps particles
 * on jump and landing, crashing if HP runs out. After bikeEnd it follows the player until it meets
 * the right wall, then ends special mode, asks the stage controller to end the demo and drifts
 * with the scroll. setScrollController must be called before states 3 and 4 use stCon.
 */
using UnityEngine;
using L2Base;
using L2MobTask;

public class PlayerBikeScript : MoveCharacterBase {

	JormungandStageController stCon ;

	NewPlayer player;

	public GameObject pivotTarget ;
	public SpriteRenderer bikeSprite ;
	public ParticleSystem standbyPtcl;
	public ParticleSystem frontPtcl;
	public ParticleSystem backPtcl;
	public ParticleSystem jumpPtcl;
	public ParticleSystem downPtcl;
	public ParticleSystem crashParticle;
	public ParticleSystem wheelPtcl;

	float targetDeg;
	float nowDeg;
	float fieldY;
	bool landingFlg;

	public override void Init()
	{
		systemStopFlg = 66584u;
		player = sys.getPlayer();
		fz = 100;
		standbyPtcl.Stop(true);
		standbyPtcl.Clear(true);
		wheelPtcl.Stop(true);
		wheelPtcl.Clear(true);
		width = 20.0f;
		height = 30.0f;
		targetDeg = 0.0f;
		nowDeg = 0.0f;
		zDrawOffset = 2.0f;

		Vector3 pos = this.transform.position;
		actionPosition.x = pos.x = player.transform.position.x;
		pos.y += 10.0f;
		RaycastHit hit;
		// The ray starts 10 above the bike at the player's x. On a hit the ground height becomes
		// the start position; on a miss, fieldY comes from the existing startPosition.
		if( L2Math.MyRayCast( ref pos , 2 , out hit , 20.0f , true ) ){
			pos.y = hit.point.y;
			startPosition = pos;
			actionPosition = pos;
		}
		fieldY = startPosition.y;
		// The bike starts 40 below fieldY, and state 100 raises it with vSpeed growing by 0.25 per
		// frame up to 2 until it reaches fieldY.
		actionPosition.y = startPosition.y = startPosition.y - 40.0f ;
		this.transform.position = actionPosition;
		zDrawOffset = player.transform.position.z - transform.position.z - 0.5f ;
		landingFlg = true;
	}

	public void setScrollController(JormungandStageController st)
	{
		stCon = st;
	}

	public void bikeStart()
	{
		this.playSE(173, 1.0f, 1.0f);
		fz = 1;
	}

	public void bikeFanfale()
	{
		frontPtcl.Play();
		backPtcl.Stop();
		targetDeg = 0.0f;
	}

	public void bikeEnd()
	{
		fz = 3;
	}

	public void bikeCrash()
	{
		fz = 4;
		frontPtcl.Stop();
		backPtcl.Stop();
		crashParticle.Play();
		this.bikeSprite.enabled = false;
		standbyPtcl.Stop(true);
		standbyPtcl.Clear(true);
		wheelPtcl.Stop(true);
		wheelPtcl.Clear(true);
		this.playSE(188,1.0f,1.0f);
	}

	private void bikeJump()
	{
		landingFlg = false;
		jumpPtcl.Play();
		frontPtcl.Stop();
		backPtcl.Stop();
	}

	private void bikeLanding()
	{
		landingFlg = true;
		downPtcl.Play();
	}
	
	public override void resetActionCharacter(bool total_reset)
	{
		return ;
	}

	void bikeRotateTrace()
	{
		if( nowDeg != targetDeg ){
			// The angle closes 40% of the remaining gap each frame, so from 0 toward 15 it goes 6,
			// 9.6, 11.76.
			nowDeg += (targetDeg-nowDeg)*0.4f ;
			pivotTarget.transform.rotation = Quaternion.AngleAxis(nowDeg,Vector3.back);
		}
	}

	public override bool ActionCharacterFarst()
	{


		switch( fz ){
		case 100:
			vSpeed += 0.25f;
			if( vSpeed > 2.0f ){
				vSpeed = 2.0f;
			}
			actionPosition.y += vSpeed ;

			if( actionPosition.y > fieldY ){
				actionPosition.y = fieldY;
				fz = 0;
				standbyPtcl.Play();
				vSpeed = 0.0f;
			}

			break;
		case 0:
			break ;
		case 1:
			fz = 2;
			wheelPtcl.Play();
			player.setSpecialStageMode(2);
			frontPtcl.Play();
			break;
		case 2:
			if( sys.getPlayerHP() < 1 ){
				bikeCrash();
			} else {
				actionPosition.x = player.transform.position.x;
				// Left tilts to -15 and uses the back particles, while right or no input tilts to
				// 15 or 0 with the front particles; particles swap only while landed.
				if( sys.getL2Keys(L2KEYS.left,KEYSTATE.NORMAL) ){
					if( landingFlg ){
						frontPtcl.Stop();
						backPtcl.Play();
					}
					targetDeg = -(15.0f);
				} else if ( sys.getL2Keys(L2KEYS.right,KEYSTATE.NORMAL) ){
					if( landingFlg ){
						frontPtcl.Play();
						backPtcl.Stop();
					}
					targetDeg = 15.0f;
				} else {
					if( landingFlg ){
						frontPtcl.Play();
						backPtcl.Stop();
					}
					targetDeg = 0.0f ;
				}
				// landingFlg detects the edge, so each change of bit 536870912 calls bikeJump or
				// bikeLanding once.
				if( ( sys.getPlayerEvent().actionEvent & 536870912 ) == 0 ){
					if( !landingFlg ){
						bikeLanding();
					}
				} else {
					if( landingFlg ){
						bikeJump();
					}
				}
				actionPosition.y = player.transform.position.y;
				bikeRotateTrace();
			}
			break;
		case 3:
			float mathAdd;
			// On meeting the right wall the bike stops following, is moved by mathAdd, tilts
			// toward 20 and asks the stage controller to end the demo, which reaches the
			// finisher's finishDemoEnd.
			if( checkRightWall(ref actionPosition , out mathAdd , true ) ){
				player.setSpecialStageMode(0);
				fz = 4 ;
				this.actionPosition.x += mathAdd;
				targetDeg = 20.0f;
				this.playSE(189,1.0f,0.7f);
				this.playSE(190, 0.6f, 0.8f);
				stCon.finishDemoFadeOut();
			} else {
				actionPosition.x = player.transform.position.x;
				actionPosition.y = player.transform.position.y;
			}
			bikeRotateTrace();
			break;
		case 4:
			bikeRotateTrace();
			actionPosition.x += stCon._frameAddPos;
			break;
		}


		preActionPosition.x = actionPosition.x ;
		preActionPosition.y = actionPosition.y ;
		preActionPosition.z = actionPosition.z ;

		return true ;
	}

	public override bool ActionCharacterBack()
	{
		return true;
	}



}
