/*
 * Straight enemy bullet that also holds the stage controller, so a wall hit can spawn an effect
 * that scrolls with the stage. setBulletParameterJ must be used so that stCon is set before any
 * wall hit. In its live state the bullet finishes when it goes out of range or hits a wall. In its
 * dead state it shuts down and then waits for its particles to die out.
 */
using UnityEngine;

using L2Base;
using L2MobTask;

public class JormungandBullet : StraitEnemyBullet {

	private JormungandStageController stCon ;

	public void setBulletParameterJ(JormungandStageController st , int atk, float move_speed, float anime_speed, float rad,string animeName,bool rotate = false)
	{
		stCon = st;
		this.setBulletParameter( atk , move_speed , anime_speed , rad , animeName , rotate );
	}

	public override bool groundFirst()
	{
		bool actFlg = true;
		if( deleteflag ){ return false ; }
		if( eventActiveFlg != 0 ){ return true; }
		if( fz == 0 ){

			if( this.gravityOn && this.rotateOn ){
				float ang = Mathf.Atan2(vSpeed,hSpeed);
				this.gameObject.transform.rotation = Quaternion.AngleAxis( ang*Mathf.Rad2Deg,Vector3.forward);
			}


			// A live bullet finishes once it is more than 2000 units from the origin horizontally
			// or outside the view's top or bottom limits.
			if( actionPosition.x < -2000 || actionPosition.x > 2000 ){
				this.setFinisehdFlag();
			}
			if( actionPosition.y < myView.LimitBottom || actionPosition.y > myView.LimitTop ){
				setFinisehdFlag();
			}
			// The hit effect receives the bullet's direction, unstoppable setting and body power;
			// the bullet finishes even when no effect object is assigned.
			if( wallHitMode && ( collHitFlag & 60 ) != 0 ){
				if( wallHitEfx != null ){
					GameObject go = Object.Instantiate<GameObject>(wallHitEfx, this.actionPosition , Quaternion.identity );
					JormungandWallHitEfx ef = go.GetComponent<JormungandWallHitEfx>();
					ef.initTask();
					ef.setEffectParameter( this.MoveDirection, unstoppable, bodyAttackPower, 0);
					ef.setJormungandStageController(stCon);
				}
				this.setFinisehdFlag();
			}
		} else {
			// This block runs once on entering the dead state and then advances fz. The cleanup
			// below repeats each frame until no particles remain, or immediately if particles are
			// not controlled, and then false is returned.
			if( fz == deadSta ){
				for(int i=0;i<lightCnt;i++){
					mcLights[i].enabled = false;
				}
				mySS.stopAnime();
				mySS.setAnimeActive(false);
				if( ptclControll ){
					for(int i=0;i<ptclCnt;i++){
						mcParticles[i].Stop();
					}
				}
				hSpeed = 0;
				vSpeed = 0;
				weaponAttackPower = 0;
				bodyAttackPower = 0;
				fz ++;
			}
			//消滅時処理.
			if( ptclControll ){
				int ct = 0;
				for(int i=0;i<ptclCnt;i++){
					if( mcParticles[i].isPlaying ){
						mcParticles[i].Stop();
					}
					ct += mcParticles[i].particleCount;
				}
				if( ct < 1 ){
					actFlg = false;
				}
			} else {
				actFlg = false;
			}
		}
		
		mySS.forceUpdate();
		
		
		return actFlg;
	}


}
