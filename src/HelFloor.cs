/*
 * Runs a floor piece that scrolls and wraps, under a controller that drives its phases through
 * public calls. setFloorParameters must come first, then startScrolling. startFakeDeath turns the
 * collider off and lets the floor slow and fall, and restartScrolling turns the collider back on
 * and accelerates it back to scroll speed. finishBossFight falls the same way but ends in taskDead
 * and taskOut once the floor is below the view. Hit and the damage-colour hooks are overridden to
 * do nothing visible.
 */
using UnityEngine;
using L2MobTask;

public class HelFloor : GroundCharacter
{
    HelStage stageController;

    private float       bottomLimit;
    private BoxCollider myCol;
    private bool        finishFlag;

// -----------------------------------------------
    public HelFloor() {
    }

// Effect系：タイマーとかで自殺する系はいらない

 // 近接武器が当たった時の挙動
    protected override void enemyDownColorChange() {
        return;
    }

    protected override void changeEnemyDamageColor() {
        return;
    }

    protected override void changeEnemyNoDamageColor() {
        return;
    }

    protected override void recoverEnemyDamageColor()
    {
        return;
    }

    /// <summary>
    /// Must come before startScrolling, since the states below read Speed, myView and bottomLimit.
    /// </summary>
    public void setFloorParameters(HelStage stg,ViewProperty v,float spd, float bottom)
    {
        stageController = stg;
        myView = v;
        Speed = spd;
        bottomLimit = bottom;

        return;
    }

    public void startScrolling()
    {
        fz = 1;
        vSpeed = Speed;
    }

    public void startFakeDeath()
    {
        myCol.enabled = false;
        fz = 2;
    }

    public void restartScrolling()
    {
        myCol.enabled = true;
        fz = 3;
    }

    public void finishBossFight()
    {
        finishFlag = true;
        fz = 2;
        myCol.enabled = false;
    }

    public override bool groundFirst()
    {
        switch (fz) {
            case 0:     // 待機
                break;

            case 1:     // 通常スクロール
                // Wraps the floor back to bottomLimit once it passes the top edge of the view, so
                // the pieces recycle.
                if (actionPosition.y > myView.LimitTop) {
                    actionPosition.y = bottomLimit;
                }

                break;

            case 2:     // 次に行くまでの間待機（後半に下に落っこちていく）
                // Slows by 0.008 × Speed per frame until terminalVelocity (-2 from groundInit).
                // With Speed 2, that is 0.016 per frame, so going from 2 to -2 takes 250 frames.
                vSpeed -= Speed * 0.008f;
                
                if (vSpeed < terminalVelocity) {
                    vSpeed = terminalVelocity;
                }

                // Only finishBossFight sets finishFlag, so a fake death keeps falling here until
                // restartScrolling.
                if (finishFlag && actionPosition.y < myView.LimitBottom) {
                    fz = DeadSTANo;
                }

                break;

            case 3:     // 戦闘復帰
                // Speeds up at twice the fall rate. With Speed 2, coming back from -2 takes 125
                // frames, then the speed is clamped and normal scrolling resumes.
                vSpeed += Speed * 0.016f;
                if (vSpeed > Speed) {
                    fz = 1;
                    vSpeed = Speed;
                }

                if (actionPosition.y > myView.LimitTop) {
                    actionPosition.y = bottomLimit;
                }

                break;


            // Waits one frame before the removal step.
            case DeadSTANo:     // エフェクトが終了するまでちょっと待つ
                fz++;
                break;


            case DeadSTANo+1:     // 死亡直接処理
                vSpeed = 0.0f;
                taskDead();
                taskOut();
                break;

            default:

                break;
        }


      return true;
    }

    public override bool groundBack()
    {


        return true;
    }


    /// <summary>
    /// Zeroes the accumulated damage, hit, guard and shield totals and the hit result count, and
    /// does nothing else.
    /// </summary>
    public override void Hit()
    {
        // いつものやーつ
        totalDmg = 0;
        totalHit = 0;
        totalGuard = 0;
        totalShield = 0;

        hitResCount = 0;

        return;
    }



    


    public override void groundInit()
    {
        width = 10.0f;
        height = 10.0f;

        gravity = 0.125f;
        terminalVelocity = -2.0f;

        // The collider is cached here; the phase calls toggle it, so groundInit must run before
        // them.
        myCol = gameObject.GetComponent<BoxCollider>();
        preLocMode = locMode = LocationMode.EFFECT;


        nowHp = 1;
    }

   protected override bool resetParameter(){
        return base.resetParameter();
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset) {
            nowHp = 1;
        }
        
        if (nowHp > 0) {
            if (resetParameter()) {
            }
            else {
                taskOut();
            }
        }
        else {
            taskOut();
        }

        return;
    }


    

	public override void Final()
	{
        base.Final();
	}



}
