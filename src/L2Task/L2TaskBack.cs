/*
 * Drives the per-frame task passes. L2TaskFarst calls each task's Farst in Update. L2TaskHit calls
 * Hit in Update unless the menu flag is set. L2TaskBack calls Back in LateUpdate, running a hit
 * check first for the system task set and clearing a buffer afterwards for the scene set. The
 * three share L2TaskComBase, which walks every layer's linked list in the owning L2TaskSystem and
 * lets each subclass's com handle one slot and return the next index; a false result from Farst or
 * Back removes the task through sys.delTask. L2TaskInit drains queued task registrations every
 * Update.
 */
using L2Hit;
using L2Base;
using UnityEngine;

namespace L2Task
{
/*
 * Backクラス
 */
    public class L2TaskBack : L2TaskComBase
    {
        public L2TaskBack() : base()
        {

        }
        //=================================
        //初期設置
        //@param
        //	name : システム名
        //=================================
        public override void setTaskSystemName(TASKSYSNAME name)
        {
            tsname=name;
        }

        //=============================================
        //フレーム位置合わせ（Back）
        //=============================================
        void LateUpdate()
        {
            // No pass runs until the system init flag is set, or while setRunFlag has turned this
            // runner off.
            if(runflag == true && sys.getSysFlag(SYSTEMFLAG.SYSTEMINI) != 0)
            {
                if(tsname == TASKSYSNAME.SYSTEM)
                {
                    // For the system set, collision checks are done before any Back call in the
                    // frame.
                    tasks.checkHit();
                }
                taskCom(tasks.getFarstLayer(),tasks.getLastLayer());
                if(tsname == TASKSYSNAME.SCENE)
                {
                    tasks.clearBuffer();
                }
            }
        }

        /// <summary>
        /// Returns the next slot index to visit. When Back returns false, the index returned by
        /// sys.delTask is used rather than the slot's link, because killTask relinks a freed slot
        /// into the free list.
        /// </summary>
        protected override int com(int no)
        {
            int after = -1;
            // Tasks stopped by their shadow are passed over but keep their place in the chain.
            if(tasks.getTaskData(no).obj.shadow_stop)
            {
                return tasks.getTaskData(no).after;
            }
            tasks.getTaskData(no).obj.afterWeponIDClear();
            if(tasks.getTaskData(no).obj.Back() == false)
            {
                after = sys.delTask(tasks.getTaskData(no).obj);
            }
            else
            {
                after = tasks.getTaskData(no).after;
            }
            return after;
        }
    }

/*
 * L2System用Taskの抽象クラス
 */
    public abstract class L2TaskComBase : MonoBehaviour
    {
        protected L2TaskSystem tasks;
        protected L2System sys;
        protected TASKSYSNAME tsname;
        /// <summary>
        /// Set true only in Start, so no pass runs before the task set has been looked up.
        /// </summary>
        protected bool runflag;

        /// <summary>
        /// Fixed size of the timing buffer; once all 3000 records are live, setDebugData drops
        /// further entries.
        /// </summary>
        private const int debugmax=3000;
        private struct DEBUGDATABUFFER
        {
            public bool live;
            public string time;
            public string name;
        };
        private DEBUGDATABUFFER[] ddb = new DEBUGDATABUFFER[debugmax];

        protected L2TaskComBase()
        {

        }

        public abstract void setTaskSystemName(TASKSYSNAME name);
        protected abstract int com(int no);

        void Start()
        {
            // Keeps the runner object across scene loads.
            DontDestroyOnLoad(this);
            this.sys = GameObject.Find("GameSystem").GetComponent<L2System> ();
            // tsname has to be set by setTaskSystemName before this runs, and L2TaskSystem does so
            // right after instantiating each runner.
            this.tasks = sys.getTaskSystem(this.tsname);
            this.runflag = true;
        }
        protected void taskCom(int min,int max)
        {
            if(sys.getL2FPSFlag() == false)
            {
                return;
            }

            // Layer 0 is run just below before the loop, so min is raised to 1 to keep it from
            // running twice.
            if(min == 0)
            {
                min = 1;
            }
            // The last layer runs separately below, and the loop already excludes max. With
            // 8 layers and max 7, layers 1 to 6 run here and layer 7 runs afterwards.
            taskCommSub(0);
            // min must not exceed max, since the loop stops only on equality.
            for(int i=min;i!=max;i++)
            {
                taskCommSub(i);
            }
            // With the values set by L2TaskSystem's constructor (first layer 0, last layer equal
            // to the layer count), for example 8 layers: layer 0 runs, the loop covers 1 to 7, and
            // the check 8 <= 7 fails, so each layer runs once.
            if(max <= tasks.getTaskLayerMax()-1)
            {
                taskCommSub(tasks.getTaskLayerMax()-1);
            }
        }
        /// <summary>
        /// Walks one layer from its start slot, following each com result, until the chain ends at
        /// -1 or reaches a slot that is no longer live; an end point of -1 marks an empty layer.
        /// </summary>
        private void taskCommSub(int lay)
        {
            int no;

            if(tasks.getLayerEnd(lay) == -1)
            {
                return;
            }

            no=tasks.getLayerStart(lay);
            while(no > -1)
            {
                if(tasks.getTaskData(no).live == false)
                {
                    break;
                }
                no = com(no);
            }
        }
        public void setRunFlag(bool flag)
        {
            this.runflag = flag;
        }
        protected virtual void endMe()
        {

        }
        /// <summary>
        /// Times one Farst call in DateTime ticks (100 ns each) and records the duration under the
        /// task's type name; the Farst result is passed back unchanged.
        /// </summary>
        protected bool com_debug(int no)
        {
            bool ret;
            string obj_temp;
            long tick1;
            long tick2;

            obj_temp = tasks.getTaskData(no).obj.ToString();
            tick1 = System.DateTime.Now.Ticks;
            ret = tasks.getTaskData(no).obj.Farst();
            tick2 = System.DateTime.Now.Ticks;
            setDebugData((tick2-tick1),obj_temp);
            return ret;
        }

        protected void clearDebugBuffer()
        {
            sys.writeTextInit();
            for(int i=0;i<debugmax;i++)
            {
                this.ddb[i].live = false;
            }
        }
        /// <summary>
        /// Fills the first free record. Positive times are wrapped as "@:[n]", while zero or
        /// negative ones are stored as plain numbers.
        /// </summary>
        protected void setDebugData(long time,string name)
        {
            for(int i=0;i<debugmax;i++)
            {
                if(this.ddb[i].live == false)
                {
                    this.ddb[i].live = true;
                    if(time > 0)
                    {
                        this.ddb[i].time = "@:["+time.ToString()+"]";
                    }else
                    {
                        this.ddb[i].time = time.ToString();
                    }
                    this.ddb[i].name = name;
                    break;
                }
            }
        }
        /// <summary>
        /// Prints records up to the first free one, which works because setDebugData packs records
        /// from index 0 and clearDebugBuffer frees them all. For the scene set, it also clears the
        /// speed-check flag.
        /// </summary>
        protected void writeDebugData()
        {
            for(int i=0;i<debugmax;i++)
            {
                if(this.ddb[i].live == false)
                {
                    break;
                }
                sys.writeText("Name = "+this.ddb[i].name+" : Ticks = "+this.ddb[i].time,true,false);
            }
            if(tsname == TASKSYSNAME.SYSTEM)
            {
                sys.writeText("=============="+"system end"+"===============",false,true);
            }else
            {
                sys.writeText("=============="+"scene end"+"===============",true,true);
                sys.delSysFlag(SYSTEMFLAG.TASKSPEEDCHECK);
            }
        }
    }

/*
 * Farstクラス
 */
    public class L2TaskFarst : L2TaskComBase
    {
        public L2TaskFarst() : base()
        {

        }
        //=================================
        //初期設置
        //@param
        //	name : システム名
        //=================================
        public override void setTaskSystemName(TASKSYSNAME name)
        {
            tsname=name;
        }

        //=============================================
        //フレーム位置合わせ（Farst）
        //=============================================
        void Update()
        {
            if(runflag == true && sys.getSysFlag(SYSTEMFLAG.SYSTEMINI) != 0)
            {
                taskCom(tasks.getFarstLayer(),tasks.getLastLayer());
            }
        }

        /// <summary>
        /// A task with the skip flag gets skipFirst in place of Farst and stays registered.
        /// </summary>
        protected override int com(int no)
        {
            int after=-1;
            L2TaskSystemBase obj;
            obj=tasks.getTaskData(no).obj;
            if(obj.shadow_stop)
            {
                return tasks.getTaskData(no).after;
            }
            if(obj._skip)
            {
                obj.skipFirst();
                return tasks.getTaskData(no).after;
            }
            {
                if(tasks.getTaskData(no).obj.Farst() == false)
                {
                    after = sys.delTask(tasks.getTaskData(no).obj);
                }
                else
                {
                    after = tasks.getTaskData(no).after;
                }
            }
            return after;
        }
        protected override void endMe()
        {
            if(sys.checkSysFlag(SYSTEMFLAG.TASKSPEEDCHECK) != 0)
            {
                writeDebugData();
            }
        }
    }

/*
    Hitクラス
*/
    public class L2TaskHit : L2TaskComBase
    {
        public L2TaskHit() : base()
        {

        }
        //=================================
        //初期設置
        //@param
        //	name : システム名
        //=================================
        public override void setTaskSystemName(TASKSYSNAME name)
        {
            tsname=name;
        }

        //=============================================
        //フレーム位置合わせ（Hit）
        //=============================================
        void Update()
        {
            // While the menu flag is set, the whole Hit pass is skipped, before the run flag is
            // even checked.
            if(sys.getSysFlag(SYSTEMFLAG.MENUOPEN) != 0)
            {
                return;
            }
            if(runflag == true && sys.getSysFlag(SYSTEMFLAG.SYSTEMINI) != 0)
            {
                taskCom(tasks.getFarstLayer(),tasks.getLastLayer());
            }
        }

        /// <summary>
        /// Hit has no result, so this runner never removes a task.
        /// </summary>
        protected override int com(int no)
        {
            if(tasks.getTaskData(no).obj.shadow_stop)
            {
                return tasks.getTaskData(no).after;
            }
            tasks.getTaskData(no).obj.Hit();
            return tasks.getTaskData(no).after;
        }
    }

/*
    Initクラス
*/
    public class L2TaskInit : MonoBehaviour
    {
        protected L2TaskSystem tasks;
        protected L2System sys;
        protected TASKSYSNAME tsname;

        public L2TaskInit()
        {

        }
        public void setTaskSystemName(TASKSYSNAME name)
        {
            this.tsname=name;
        }
        void Start()
        {
            DontDestroyOnLoad(this);
            this.sys = GameObject.Find("GameSystem").GetComponent<L2System> ();
            this.tasks = sys.getTaskSystem(this.tsname);
        }
        void Update()
        {
            // Applies queued registrations every frame and does not look at any run flag, so
            // queued tasks are still added while the other runners are stopped.
            tasks.runQue();
        }
    }
}
