/*
 * Sequences the final boss through four bosses using fz. Each even state waits for the stage
 * controller to finish transforming and then starts the next boss. Each odd state waits for that
 * boss to be beaten while copying its HP into the boss HP display. The odd-to-even moves come from
 * callNextAction, which LastBossStageController calls when its flag triggers. groundInit links the
 * bosses and the controller to this instance and does a full reset that sets fz to 100. bossFinish
 * sets 1025, which tears the task down once.
 */
using UnityEngine;

using L2MobTask;

/**
	最終ボスライドウェイシーンの主担当
	
	groundFirst() : 
		Boss0(0)	→	Boss1(2)
		→	Boss2(4)
		→	Boss3(6)
		(*) BOSS撃破フラグ立ち(1024)
		(1025) タスクアウト
**/
public class The9ThChild : GroundCharacter {
	
	public int hardModeDifficulty;
	
	public LastBoss0	Boss0;
	public LastBoss1	Boss1;
	public LastBoss2	Boss2;
	public LastBoss3	Boss3;
	
	public LastBossStageController	stCon;
	
	private SpriteStudioContainer	mainSS;
	
	private bool					hardMode;
	
	
	
	
	/// <summary>
	/// Damage colour effects do nothing for this coordinator.
	/// </summary>
	protected override void recoverEnemyDamageColor(){}
	protected override void changeEnemyDamageColor(){}
	protected override void changeEnemyNoDamageColor(){}
	protected override void enemyDownColorChange(){}
		
	
	public void orderBoss3PowerUp(int powerLevel){
		stCon.callBoss3PowerUp( Boss3,powerLevel );
	}
	
	
	//----GroundCharacter----
	public override void groundInit (){
		width = 10;
		height = 10;
		
		gravity = 0;
		stCon.set9thChiled( this );
		Boss0.setParentSystem( this );
		Boss1.setStageController( stCon,this );
		Boss2.setParent( this );
		Boss3.setParent( this );
		preLocMode = locMode = MoveCharacterBase.LocationMode.DUMMY;
		resetActionCharacter( true );
	}
	
	
	public bool isHardMode(){
		return hardMode;
	}
	
	
	/// <summary>
	/// Acts only in the three waiting-for-defeat states and ignores calls at other times. Going
	/// from 5 to 6 starts nothing directly, because state 6 starts Boss3 itself.
	/// </summary>
	public void callNextAction(){
		switch( fz ){
			case 1:		//B0 → B1戦開始
				fz=2;
				Boss1.startBossStage();
				break;
			case 3:		//B1戦 → B2戦開始	ClockGear崩壊演出
				fz=4;
				Boss1.finishBossStage();
				break;
			case 5:		//B2戦 → B3戦開始	車椅子転倒演出
				fz=6;
				break;
		}
	}
	
	
	protected override bool resetParameter(){
		if( base.resetParameter() ){
			return true;
		}
		return false;
	}
	
	public override void resetActionCharacter( bool total_reset ){
		
		if( total_reset ){
			// A partial reset does nothing. The return value of resetParameter is not checked.
			resetParameter();
			
			
			hardMode = sys.getGameLevel() >= hardModeDifficulty;
			
			
			fz = 100;
		}
	}
	
	public override bool groundFirst(){
		
		switch( fz ){
			case 100:								//タスク最初
				Boss0.startBoss();
				fz = 0;
				break;
			
			case 0:									//cutscene開始して自分の戦闘待ち
				// Puts the stage controller in its first watching state, so the second-stage flag
				// can advance both objects.
				stCon.callLastBossStart();
				Boss0.bossFight();
				
				sys.setDrawBossHPFlag(true,Boss0.NowHitPoint);
				
				fz++;
				break;
			
			case 1:									//Boss0でやっつけられる待ち
												
				break;
				
			case 2:
				// Boss1 starts only after the transformation animation has finished.
				if( !stCon.isStageMoving() ){
					fz++;
					Boss1.fightBoss1();								//Boss1戦開始
					
					sys.setDrawBossHPFlag(true,Boss1.NowHitPoint);

				}
				break;
			
			case 3:
												
				break;
			
			case 4:
				if( !stCon.isStageMoving() ){
					fz++;
					Boss2.startBossFight();
					sys.setDrawBossHPFlag(true,Boss2.NowHitPoint);
				}
				break;
				
			case 5:
				break;
			
			case 6:
				if( !stCon.isStageMoving() ){
					fz++;
					Boss3.fightBoss3();
					sys.setDrawBossHPFlag(true,Boss3.NowHitPoint);
				}
				break;
							
			case 7:
				break;
				
			case 1024:
				
				break;
			
			case 1025:
				// fz++ to 1026 makes the teardown run only once.
				taskDead();
				taskOut();
				fz++;
				break;
			
		}		
		
		return true;
	}
	
	public void bossFinish(){
		fz = 1025;
	}

	
	
	public override bool groundBack(){
		// During transitions the display shows 0. During fights it copies the current boss's HP.
		switch( fz ){
			case 0:
				
				break;
			
			case 2:					//Boss1戦
			case 4:					//Boss2戦
			case 6:					//Boss3戦
				sys.setBossHP(0);
				break;
			
			case 1:					//Boss0/Step3
				nowHp = Boss0.NowHitPoint;
				sys.setBossHP(nowHp);
				break;
			case 3:					//Boss1/Step3
				nowHp = Boss1.NowHitPoint;
				sys.setBossHP(nowHp);
				break;
			
			case 5:					//Boss2/Step4
				nowHp = Boss2.NowHitPoint;
				sys.setBossHP(nowHp);
				break;
			
			case 7:					//Boss3/Step5
				nowHp = Boss3.NowHitPoint;
				sys.setBossHP(nowHp);
				// Only Boss3's defeat ends the sequence here. The earlier bosses move on through
				// the stage controller's flag.
				if( nowHp < 1 ){
					sys.setDrawBossHPFlag(false,0);
					fz = DeadSTANo;
				}
				break;
			
			default:
				break;
		}
		return true;
	}

	
	public override void Final(){
		base.Final();
	}

}
