/*
 * Ending sequence for the bike, run as a frame-by-frame state machine. It drifts with the stage
 * scroll until it leaves the view, then waits, plays a sound, spawns the finishing effect under
 * the background camera, forces dummy input and sets the game to 10 fps. After a further wait it
 * tells its parent the bike phase is over, restores 60 fps, and finally deletes the effect once it
 * has finished. groundInit prepares the sprite, and initBikeAttack must then be called to set
 * power, references and the starting state.
 */
using UnityEngine;

using L2Base;
using L2MobTask;

public class JormungandBikeAttack : GroundCharacter {

	SpriteStudioContainer mainSS ;
	JormungandStageController stCon;
	Jormungand parent ;
	public GameObject finalEffectObject ;
	BossStageFinishEfx finalEfx ;
	int count ;
	bool deleteflg ;

	public void initBikeAttack( int power, float baseHspd, Jormungand jo, JormungandStageController co )
	{
		groundReset();

		weaponAttackPower = bodyAttackPower = getLevelModValue(BaseAttackPower,HardestAttackPower);
		parent = jo;
		stCon = co;
		hSpeed = baseHspd;
		mainSS.setAnime(mainSS.getAnimeIndexNo("dead2"), 1, 0, Speed);
		mainSS.setAnimeActive(true);
		this.locMode = LocationMode.GROUND;
		fz = 0;
		count = 0;
	}

	public override bool groundFirst()
	{
		if( deleteflg ){
			return false;
		}
		switch( fz ){
		case 0:
			hSpeed -= 0.25f;
			if( hSpeed < 0 ){
				hSpeed = 0;
			}
			actionPosition.x += stCon._frameAddPos;
			// The bike counts as gone only when it is fully past the view's left edge, that is the
			// left limit minus its own width.
			if( actionPosition.x < myView.LimitLeft-width ){
				mainSS.setAnimeActive(false);
				fz++;
				count = 0;
			}
			break ;
		case 1:
			count++;
			if( count > 60 ){
				count = 0;
				this.playSE(184, 1.0f, 1.0f);
				fz++;
				finalEfx = Object.Instantiate<GameObject>( finalEffectObject , getL2Core().ScrollSystem.bgCamera.transform ).GetComponent<BossStageFinishEfx>();
				finalEfx.initTask();
				sys.setSysFlag(SYSTEMFLAG.DUMMYINPUT);
				getL2Core().setGameFps(10);
			}
			break ;
		case 2:
			count++ ;
			if( count > 150 ){
				parent.callBikeEnd();
				fz++;
				getL2Core().setGameFps(60);
			}
			break ;
		case 3:
			// The effect created in state 1 is deleted only after it reports finished; later
			// states do nothing.
			if( finalEfx.finished() ){
				finalEfx.setDelete();
				fz++;
			}
			break;

		default:
			break;
		}
		return true ;
	}
	

	public override bool groundBack()
	{
		if( fz < deadSta && nowHp < 1 ){
			fz = DeadSTANo;
		}
		return true ;
	}
	
	public override void groundInit()
	{
		width = 60.0f ;
		height = 20.0f ;
		gravity = 0.125f ;
		mainSS = SSContainers[0];
		mainSS.initSSData();
		mainSS.setColorBlendMode( SpriteStudioContainer.COLOR_BLEND_MODE.ADD );
		mainSS.setColor( 1.0f , 0 , 0 , 0 );
		mainSS.setAnimeActive(false);
		nowHp = 1;


		this.renderCheckSkip = true;
		deleteflg = false;

		resetParameter();
	}


	public override void resetActionCharacter(bool total_reset)
	{
		// groundFirst sees this flag on its next call and returns false.
		deleteflg = true;
		return ;
	}

	public override void Final()
	{
		mainSS.destroyColorBlend();
		mainSS = null;
		base.Final();

	}




}
