/*
 * Spawns a splash that waits a set number of frames, then plays its wave animation with a sound.
 * It optionally spawns one enemy type at its own position and deletes itself once its particles
 * have died out. setSplashParameter must be called before it runs, since it supplies the
 * countdown, the enemy choice and the scroll controller whose positive steps carry the splash
 * along.
 */
using UnityEngine;
using L2MobTask;

public class VritraSplash : L2MobTask.GroundCharacter {

	public GameObject enemy01Prefab;
	public GameObject enemy02Prefab;
	public GameObject gyoninPrefab;

	private bool deleteFlag;
	private int count;
	private int enemyMode;			// 0:出さない 1~
	private SpriteStudioContainer mySS;
	private VritraScrollController scCon;

	public override bool groundBack(){
		return true;
	}
	public override bool groundFirst(){

		if(deleteFlag == true){
			return false;
		}

		// Only positive steps are followed here, while VritraSpread and VritraSpreadCore also
		// follow negative ones.
		if(scCon._frameAddPos > 0){
			actionPosition.x += scCon._frameAddPos;
		}
		switch(fz){
		case 0:
			// count is decremented before the test, so an interval of 3 starts the wave on the
			// third frame, and 0 or 1 start it on the first.
			count--;
			if(count < 1){
				mySS.setAnimeActive(true);
				mySS.setAnime(mySS.getAnimeIndexNo("wave"), 1, 0, Speed);
				fz = 1;
				playSE(L2SoundManager.DEFINE.BATTLE_12, 1.0f, 0.8f);
			}
			break;
		case 1:
			// The spawn is tried at most once: fz becomes 2 even when the splash was not far
			// enough right or enemyMode was 0.
			if(actionPosition.x > -200){
				GameObject obj;
				VritraEnemy vriEne;
				switch(enemyMode){
				case 0:
					break;
				case 1:
					obj = Instantiate(enemy01Prefab , actionPosition , Quaternion.identity);
					vriEne = obj.GetComponent<VritraEnemy>();
					vriEne.initTask();
					vriEne.setScrollController(scCon);
					break;
				case 2:
					obj = Instantiate(enemy02Prefab , actionPosition , Quaternion.identity);
					vriEne = obj.GetComponent<VritraEnemy>();
					vriEne.initTask();
					vriEne.setScrollController(scCon);
					break;
				case 3:
					obj = Instantiate(gyoninPrefab , actionPosition , Quaternion.identity);
					VritraGyonin gyonin = obj.GetComponent<VritraGyonin>();
					gyonin.initTask();
					gyonin.setScrollController(scCon);
					break;
				}
			}
			fz = 2;;
			break;
		case 2:
			if(mySS.AnimeEndFlag){
				if(ptclCnt > 0){
					for(int no = 0 ; no < ptclCnt ; no++){
						mcParticles[ no ].Stop();
					}
				}
				mySS.setAnimeActive(false);
				fz = 3;
			}
			break;
		default:
			// Runs until every particle system reports zero live particles; deleteFlag then makes
			// the next groundFirst return false.
			int prtSum = 0;
			for(int no = 0 ; no < ptclCnt ; no++){
				if(mcParticles[ no ].isPlaying){
					mcParticles[ no ].Stop();
				}
				prtSum += mcParticles[ no ].particleCount;
			}
			if(prtSum < 1){
				deleteFlag = true;
			}
			break;
		}
		return true;
	}
	public override void groundInit(){
		deleteFlag = false;
		mySS = SSContainers[ 0 ];
		mySS.initSSData();
		mySS.setAnimeActive(false);
		zDrawOffset = getL2Core().ScrollSystem.frontZPosition - actionPosition.z;
	}

	//------ Unique public method ------
	public void setSplashParameter(VritraScrollController sc , Vector3 pos , int interval , int pow , int enemy){
		fz = 0;
		count = interval;
		startPosition.x = actionPosition.x = pos.x;
		startPosition.y = actionPosition.y = pos.y;
		startPosition.z = actionPosition.z = pos.z;
		locMode = preLocMode = L2MobTask.MoveCharacterBase.LocationMode.VRITRA_SPLASH;
		weaponAttackPower = bodyAttackPower = pow;
		nowHp = 0;
		enemyMode = enemy;

		scCon = sc;
	}

	public override void resetActionCharacter(bool total_reset){
		deleteFlag = true;
	}

	public override void Final(){
		mySS = null;
		base.Final();
	}
}
