/*
 * Drives the stage's auto-scroll and publishes the rounded per-frame scroll step as _frameAddPos
 * for backgrounds, effects and enemies. It waits in sta 100 until the player's item in use is
 * USE_P_KEY, then starts the bike and ramps the scroll speed up to the target. Each running frame
 * it clamps the player and bike between limits inset from the view and carries the final wall
 * along. Once the player has no HP, it drags the player with the scroll.
 * initJormungandStageController must run before Init, since Init reads sys and myView.
 */
using UnityEngine;

using L2Base;
using L2MobTask;

public class JormungandStageController : L2Task.L2TaskSystemBase {

	public PlayerBikeScript bike ;
	public GameObject lastWall ;

	private L2SystemCore sysCore;
	Jormungand jormun;
	float scrollPos ;
	float prePos;
	int addPos;
	float targetScrollSpeed;
	float nowSpd ;
	NewPlayer player;


	int sta;

	float limitLeft;
	float limitRight;

	float bgDeg;
	public GameObject rotateBG;

	uint systemStopFlg = 1048u;

	byte nowMode ;

	ViewProperty myView;

	JormungandFinisher finisher;

	public void initJormungandStageController(L2System l2sys , Jormungand jo, ViewProperty nowView)
	{
		this.setL2System(l2sys);
		sysCore = sys.getL2SystemCore();
		this.myView = nowView;
		jormun = jo;
		prePos = scrollPos = 0.0f;
		lastWall.SetActive(false);
		sys.setSceneTask( this , 20 , true );
	}

	public void startStageControll()
	{
		sta = 1 ; 
		nowMode = 0;
		nowSpd = 0.0f;
		bike.bikeStart();
	}

	public void setScrollSpeed(float spd)
	{
		targetScrollSpeed = spd ;
	}

	public void setFinisher(JormungandFinisher fns)
	{
		finisher = fns;
	}

	public void setFinalWall( bool forceReset )
	{
		if( (!( lastWall.activeSelf)) || forceReset ){
			lastWall.SetActive(true);
			Vector3 v3 = lastWall.transform.position;
			v3.x = limitRight + 100.0f;
			lastWall.transform.position = v3;

		}
	}

	public void finishDemoFadeOut()
	{
		finisher.finishDemoEnd();
	}

	public void setStageMode( byte md )
	{
		if( nowMode != md ){
			nowMode = md;
			switch( nowMode ){
			case 0:
				break;
			case 1:
				bike.bikeEnd();
				break;
			case 2:
				break ;
			}
		}
	}

	protected void scrollAdd()
	{
		prePos = scrollPos;
		scrollPos += nowSpd;
		// Both positions are shifted together, so their difference, and with it addPos, still
		// equals the true step.
		if( scrollPos < -520 ){
			scrollPos += 520;
			prePos += 520;
		}
		// This is nowSpd rounded, so at -2.6 followers move 3 units left per frame while scrollPos
		// moves 2.6.
		addPos = Mathf.RoundToInt(scrollPos-prePos);
		if( nowSpd != 0.0f ){
			bgDeg += nowSpd*0.08f;
			if( bgDeg < -(180.0f) ){
				bgDeg += 360.0f;
			} else if( bgDeg > 180.0f ){
				bgDeg -= 360.0f;
			}
			rotateBG.transform.localRotation = Quaternion.AngleAxis( bgDeg , Vector3.down );
		}
	}

	public float _ScrollPosition{
		get{
			return scrollPos;
		}
	}

	public int _frameAddPos{
		get{
			return addPos;
		}
	}

	public override bool Back()
	{
		return true ;
	}

	void fixPlayerPos()
	{
		if( sys.getPlayerHP() < 1 ){ return ; }
		Vector3 ppos = player.gameObject.transform.position;
		if( ppos.x < limitLeft ){
			ppos.x = limitLeft;
			player.setPlayerPosInView( ppos );
			bike.setActionPosition( ref ppos );
			ppos.z += bike.getFrontZOffset();
			bike.gameObject.transform.position = ppos;
		} else if( ppos.x > limitRight ){
			ppos.x = limitRight;
			player.setPlayerPosInView( ppos );
			bike.setActionPosition( ref ppos );
			ppos.z += bike.getFrontZOffset();
			bike.gameObject.transform.position = ppos;
		}
	}

	public override bool Farst()
	{
		// addPos is cleared first so that stopped frames and non-scrolling states report no
		// movement to followers.
		addPos = 0;
		if( sys.getSysFlag((SYSTEMFLAG)systemStopFlg) != 0){
			return true;
		}

		switch( sta ){
		case 100:
			if( player.getUsingItem() == L2Hit.USEITEM.USE_P_KEY )
			{
				startStageControll();
			}
			break;
		case 0:
			fixPlayerPos();
			break;
		case 1:
			// With a negative target such as -4, each frame adds -0.2; after about 20 frames
			// nowSpd passes the target, is clamped and the ramp ends.
			nowSpd +=  targetScrollSpeed*0.05f;
			if( nowSpd < targetScrollSpeed ){
				nowSpd = targetScrollSpeed;
				sta = 2;
			}
			scrollAdd();
			fixPlayerPos();
			break;
		default:
			scrollAdd();
			fixPlayerPos();
			break;
		}

		if(lastWall.activeSelf){
			Vector3 v3 = lastWall.transform.position;
			v3.x += nowSpd;
			// The wall moves by the unrounded speed and is then floored, so from a whole position
			// a speed of -2.5 moves it 3 units left.
			v3.x = Mathf.Floor(v3.x);
			lastWall.transform.position = v3;
		}
		if( sys.getPlayerHP() < 1 ){
			// The dead player is shifted by the same rounded step as the other followers, with
			// camera tracing off, unless bit 536870912 is set.
			if( ( sys.getPlayerEvent().actionEvent & 536870912 ) == 0 ){
				sysCore.ScrollSystem.setPlayerTraceMode(false);
				Vector2 m2;
				m2.x = addPos;
				m2.y = 0;
				player.movePlayer(m2);
				player.movePlayerParticle(ref m2);
			}
		}

		return true;
	}
	
	public override void Final()
	{
		player.setSpecialStageMode(0);
	}
	
	
	public override void Hit()
	{
		
	}
	
	
	public override void Init()
	{
		sta = 100;
		player = sys.getPlayer();
		limitLeft = myView.LimitLeft+40.0f;
		limitRight = myView.LimitRight-40.0f;
		bgDeg = 0.0f ;
		bike.setScrollController(this);
		sys.setSysFlag( SYSTEMFLAG.DUMMYINPUT );
	}
	
	
	public override void pause(int level)
	{
		
	}



}
