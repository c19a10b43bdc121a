/*
 * Puts a shadow task in a child task's slot that switches the child on and off according to start
 * flags. Each Farst compares L2System.checkStartFlag with check_f to catch changes. When the flags
 * turn true, the child is activated, registered in its task set if it is not yet live, initialized
 * if needed, shown and resumed. When they turn false, the child is marked shadow_stop, hidden,
 * paused and deactivated. The pause levels BYE and SETEND raise the end flags, and NOTEND and
 * ONEND decide whether BYE does so.
 */
using L2Base;
using L2Flag;
using L2Hit;
using UnityEngine;

namespace L2Task
{
/*
 * ShadowObjectクラス
 */
    public class L2TaskShadow : L2TaskSystemBase
    {
        public L2TaskSystemBase task;
        public L2FlagBoxParent[] startflag;
        public L2FlagBoxEnd[] endflag;

        private bool live_f;
        private L2TaskSystemBase child_obj;
        private int child_lay;
        private TASKSYSNAME child_name;
        private Vector3 child_pos_backup;
        /// <summary>
        /// True while waiting for the start flags to turn true; live clears it on that change and
        /// sets it again once the flags are false, so each switch of the child happens once.
        /// </summary>
        private bool check_f;
        private bool end_f_run;

        private bool stflagmode;

        public L2TaskShadow() : base()
        {

        }

        public override void Init()
        {
            stflagmode = false;
            this.live_f = false;
            this.end_f_run = true;
            this.sys = GameObject.Find("GameSystem").GetComponent<L2System> ();
        }
        public override bool Farst()
        {
            if(stflagmode == false)
            {
                stflagmode = true;
                // The first reading seeds check_f. If the flags are already true, the following
                // live call starts the child; if they are false, it stops the child once.
                this.check_f = this.sys.checkStartFlag(this.startflag);
            }
            this.live();
            return true;
        }
        public override void Hit()
        {

        }
        public override bool Back()
        {
            return true;
        }
        public override void Final()
        {
            // Only a child that was started gets paused; Destroy(this) then removes just this
            // component.
            if(this.live_f == true && this.child_obj != null)
            {
                this.child_obj.pause((int)TPAUSE.STOP);
            }
            Destroy(this);
        }
        /// <summary>
        /// Levels not listed here are ignored.
        /// </summary>
        public override void pause(int level)
        {
            switch(level)
            {
            case (int)TPAUSE.BYE:
                // NOTEND clears end_f_run, so BYE leaves the end flags unset until ONEND restores
                // it.
                if(this.end_f_run == true)
                {
                    this.sys.setEffectFlag(this.endflag);
                }
                this.live_f = false;
                this.child_obj = null;
                break;
            case (int)TPAUSE.SETEND:
                this.sys.setEffectFlag(this.endflag);
                break;
            case (int)TPAUSE.NOTEND:
                this.end_f_run = false;
                break;
            case (int)TPAUSE.ONEND:
                this.end_f_run = true;
                break;
            }
        }
        private void live(bool objf=true)
        {
            if(this.sys.checkStartFlag(this.startflag) == true)
            {
                if(this.check_f == true)
                {
                    this.check_f = false;
                    if(this.child_obj != null)
                    {
                        this.child_obj.gameObject.SetActive(true);
                        if(this.live_f == false)
                        {
                            // A child not yet live is registered in the task set named on it, in
                            // the layer saved by childbackup.
                            if(this.child_obj.getTaskSystemName() == TASKSYSNAME.SCENE)
                            {
                                this.sys.setSceneTask(this.child_obj,this.child_lay,false);
                            }else
                            {
                                this.sys.setTask(this.child_obj,this.child_lay,false);
                            }
                        }
                        this.live_f = true;
                        this.child_obj.shadow_stop = false;
                        // The init flag check keeps Init from running a second time on the child.
                        if(this.child_obj.isInitEnd() == false)
                        {
                            this.child_obj.InitFarst();
                        }
                        this.child_obj.shadowVisble();
                        this.child_obj.pause((int)TPAUSE.RESUME);
                    }
                }
            }else
            {
                if(this.check_f == false)
                {
                    if(this.child_obj != null)
                    {
                        this.child_obj.shadow_stop = true;
                        if(this.child_obj.isInitEnd() == false)
                        {
                            this.child_obj.InitFarst();
                        }
                        this.child_obj.shadowHide();
                        this.child_obj.pause((int)TPAUSE.STOP);
                        if(objf == true)
                        {
                            this.child_obj.gameObject.SetActive(false);
                        }
                    }
                }else
                {
                    if(objf == true)
                    {
                        if(this.child_obj.isInitEnd() == false)
                        {
                            this.child_obj.InitFarst();
                        }
                        this.child_obj.gameObject.SetActive(false);	//初期化されていないとこの変な方法で初期化
                    }
                }
                this.check_f = true;
            }
        }
        /// <summary>
        /// Called by L2TaskSystem.setTask right after the shadow is made; it stores the child and
        /// its layer for the later registration in live.
        /// </summary>
        public void childbackup(L2TaskSystemBase obj,int lay,TASKSYSNAME name)
        {
            this.child_obj = obj;
            this.child_lay = lay;
            this.child_name = name;
            this.child_pos_backup = (obj).transform.position;
        }
    }
}
/*
 * ShadowObjectコンポーネント
 */
public class L2TaskShadowComp : MonoBehaviour
{
    public L2TaskShadowComp()
    {
    }
}
