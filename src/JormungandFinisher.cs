/*
 * Victory sequence for the stage, run frame by frame in Farst on sta. It waits for the start
 * flags, then forces dummy input, starts music and the victory message, registers with the stage
 * controller and plays the fanfare. It keeps placing the final wall until the stage controller
 * calls finishDemoEnd. It then launches the player off screen in an arc, fades out, and after
 * loading clears the flags and returns control.
 */
using UnityEngine;

using L2Base;
using Charcter = L2Base.Charcter;
using L2MobTask;

public class JormungandFinisher : GuardianFinisher {

	public JormungandStageController scCon;
	float vspd;

	float plDeg;
	GameObject plobj;

	protected override bool fanfaleAnimation(){

		switch( animeSta ){
		case 0:
			// The fanfare waits while bit 536870912 of the player's action event is set, the same
			// bit the bike uses to switch between jump and landing.
			if( ( sys.getPlayerEvent().actionEvent & 536870912 ) == 0 ){
				pl.setPlayerAnimeOverride( Charcter.PLAYERANIME.fanfale , 1 , false );
				scCon.bike.bikeFanfale();
				animeSta++;
				count = 0;
			}

			break ;
		case 1:
			if( pl.isOverrideAnimeEnd() ){
				count++;
				// The fanfare plays six times in all: once from state 0, then five replays here as
				// count goes 1 to 5, before anime16 starts at count 6.
				if( count < 6 ){
					pl.setPlayerAnimeOverride( Charcter.PLAYERANIME.fanfale , 1 , false );
				} else {
					pl.setPlayerAnimeOverride( Charcter.PLAYERANIME.anime16 ,1 ,false );
					animeSta = 2;
				}
			}
			break;
		case 2:
			if( pl.isOverrideAnimeEnd() ){ 
				count = 0;
				pl.setPlayerAnimeOverride( Charcter.PLAYERANIME.anime17 ,0 ,false );
				animeSta ++;
				return true;
			}
			break;
		}

		return false;
	}

	public void finishDemoEnd()
	{
		count = 0;
		sta = 3;
	}

	public override bool Farst()
	{
		switch( sta ){
		case 0:
			checkSubWeapon();
			if( sys.checkStartFlag( CheckFlags ) ){
				sta = 1;
				sys.setSysFlag( SYSTEMFLAG.DUMMYINPUT );
				sysCore.musicManager.fadeInMusic(13, 1, 1.0f );
				showVictoryMessage();
				scCon.setFinisher(this);
				count = 0;
				animeSta = 0;
				fanfaleAnimation();
			}
			break ;
		case 1:
			if( fanfaleAnimation() ){
				animator.Play("finishGuardianEnd");
				sys.setEffectFlag( ActionFlags );
				sta = 11;
			}

			break;
		case 11:
			count ++;
			// Because count is incremented first, the wall is placed on the 241st frame, and only
			// if it is not already active.
			if( count > 240){
				count = 0;
				sta = 2;
				scCon.setFinalWall(false);
			}
			break;
		case 2:
			count ++;
			// For the first 360 frames of state 2 the wall is placed only when inactive; after
			// that it is re-placed every frame.
			if( count > 360 ){
				scCon.setFinalWall(true);
			} else {
				scCon.setFinalWall(false);
			}
			break ;
		case 3:
			sys.setSysFlag( SYSTEMFLAG.DRAMATEJI );
			sysCore.setJumpPosition( FieldNo , anchorName , false , false );
			sys.getPlayer().setSpecialStageMode(0);
			sys.getPlayer().setPlayerAnimeOverride( Charcter.PLAYERANIME.anime18 , 0 , false );
			plobj = sys.getPlayer().gameObject;
			count = 0;
			sta = 5;
			// The player's upward speed of 4 drops by 0.1 per frame to a floor of -8, while the
			// tilt goes from -20 down by 2 per frame and reaches its -160 cap after 70 frames.
			plDeg = -(20.0f);
			vspd = 4.0f;
			break;
		case 5:
			Vector3 ppos = plobj.transform.position;
			ppos.y += vspd;
			vspd -= 0.1f;
			if( vspd < -(8.0f)){
				vspd = -(8.0f);
			}
			plDeg -= 2.0f;
			if( plDeg < -(160.0f) ){
				plDeg = -(160.0f);
			}
			plobj.transform.position = ppos;
			plobj.transform.localRotation = Quaternion.AngleAxis(plDeg,Vector3.forward);
			if( ( ppos.y + 20.0f)  < myView.LimitBottom ){
				count = 0;
				sta = 4;
				sysCore.setForceLoadAnimeMode(0);
				sysCore.gameScreenFadeOut(fadeOutFrame);
			}
			break ;
		case 4:
			count++;
			// The fade length and the asynchronous load must both be done; sta 255 matches no
			// case, so the finisher then idles.
			if( count > fadeOutFrame && sysCore.isAsyncLoadDone() ){
				messageBox.enabled = false;
				sys.delSysFlag( SYSTEMFLAG.DRAMATEJI );
				sys.delSysFlag( SYSTEMFLAG.DUMMYINPUT );
				sys.setHolyLive(true);
				sys.setPlayerActionOder(PLAYERACTIONODER.wait);
				sysCore.setFadeInFlag(true);
				sysCore.musicManager.masterMusicVolumeFade( 0.0f ,60 );
				sys.delSysFlag( SYSTEMFLAG.ONGURDIAN );
				sysCore.setAsyncScene(false);
				sta = 255;
			}
			break ;

		}
		return true;
	}

}
