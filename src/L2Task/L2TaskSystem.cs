/*
 * Holds a fixed pool of task slots that serves both as per-layer doubly linked lists and as a
 * singly linked free list. setTask takes the head of the free list and appends it to a layer's
 * tail. It records the task there, or a newly made L2TaskShadow in its place when the task has a
 * shadow template. killTask unlinks a slot and pushes it back on the free list, returning the
 * former successor so a layer walk can go on. Registrations can also be queued with setTaskQue and
 * applied by runQue, which the L2TaskInit runner calls each frame.
 */
using L2Base;
using UnityEngine;

namespace L2Task
{
    /*
    TASKSYSTEMクラス
    */
    public class L2TaskSystem
    {
        /// <summary>
        /// Slots are chained through before and after indices, and -1 ends a chain; serial is the
        /// slot's own index.
        /// </summary>
        public TASKDATA[] AllBuffer;	//TASKBUFFER

        protected int[] startpoint;	//layerごとの開始点
        protected int[] endpoint;		//layerごとの終端
        protected int nowtask;		//現在のタスク総数
        protected int layer_max;		//layerの最大数
        protected int task_max;		//TASKの最大数
        /// <summary>
        /// Head of the free list.
        /// </summary>
        protected int entrypoint;		//未使用TASKBUFFER
        protected uint loopid;		//uid一つ増加

        protected int farstLayer;//layerの最初メソッドを呼ぶ始まりのlayer
        /// <summary>
        /// Set to the layer count, which L2TaskComBase.taskCom uses as the exclusive upper bound of
        /// its layer loop.
        /// </summary>
        protected int lastLayer;//layerの最後メソッドを呼ぶ終わりのlayer

        protected GameObject[] tasks;//タスク制御

        /// <summary>
        /// Pending registrations, at most task_max-1, applied in order by runQue.
        /// </summary>
        protected TDQUE[] tdquebuffer;
        protected int tdqueno;

        private L2System sys;

        //タスク数、layer数
        public L2TaskSystem(int size,int lay,TASKSYSNAME name,L2System l2sys)
        {
            sys = l2sys;
            this.task_max = size;
            this.layer_max = lay;
            AllBuffer = new TASKDATA[this.task_max];
            tdquebuffer = new TDQUE[this.task_max];

            this.startpoint = new int[this.layer_max];
            this.endpoint = new int[this.layer_max];

            this.tsysInitSub();
            this.farstLayer = 0;
            this.lastLayer = lay;

            this.tdqueno = 0;

            // Index 0 is the Farst runner, 1 Hit, 2 Back and 3 the init runner; setRunFlag relies
            // on these positions.
            this.tasks = new GameObject[4];
            this.tasks[3] = (GameObject)Resources.Load("TaskInit");
            this.tasks[3] = Object.Instantiate (tasks[3], new Vector3 (0f,0f,0f), Quaternion.identity) as GameObject;
            this.tasks[3].GetComponent<L2TaskInit>().setTaskSystemName(name);

            this.tasks[0] = (GameObject)Resources.Load("TaskFarst");
            this.tasks[0] = Object.Instantiate (tasks[0], new Vector3 (0f,0f,0f), Quaternion.identity) as GameObject;
            this.tasks[0].GetComponent<L2TaskFarst>().setTaskSystemName(name);

            this.tasks[1] = (GameObject)Resources.Load("TaskHit");
            this.tasks[1] = Object.Instantiate (tasks[1], new Vector3 (0f,0f,0f), Quaternion.identity) as GameObject;
            this.tasks[1].GetComponent<L2TaskHit>().setTaskSystemName(name);

            this.tasks[2] = (GameObject)Resources.Load("TaskBack");
            this.tasks[2] = Object.Instantiate (tasks[2], new Vector3 (0f,0f,0f), Quaternion.identity) as GameObject;
            this.tasks[2].GetComponent<L2TaskBack>().setTaskSystemName(name);
        }
        public void setRunFlag(bool flag)
        {
            this.tasks[0].GetComponent<L2TaskFarst>().setRunFlag(flag);
            this.tasks[1].GetComponent<L2TaskHit>().setRunFlag(flag);
            this.tasks[2].GetComponent<L2TaskBack>().setRunFlag(flag);
        }

        //タスク初期化
        public void tsysInitSub(bool scemoveflag=false)
        {
            AllBuffer[0].before = -1;
            AllBuffer[0].after  = 1;
            AllBuffer[0].uid    = -1;
            AllBuffer[0].serial = 0;
            AllBuffer[0].layer = -1;
            AllBuffer[0].live = false;
            int i;
            for(i=1;i<this.task_max;i++)
            {
                if(scemoveflag == true)
                {
                    if(AllBuffer[i].live == true)
                    {
                        AllBuffer[i].obj.Final();
                    }
                }
                AllBuffer[i].before = i-1;
                AllBuffer[i].after  = i+1;
                AllBuffer[i].serial = i;
                AllBuffer[i].layer = -1;
                AllBuffer[i].live = false;
            }
            // The last slot ends the free list.
            AllBuffer[i-1].after = -1;

            for(i=0;i<this.layer_max;i++)
            {
                this.startpoint[i] = -1;
                this.endpoint[i]   = -1;
            }

            this.nowtask  = 0;
            this.loopid   = 0;
            this.entrypoint = 0;
        }

        //タスクを追加
        public bool setTask(L2TaskSystemBase obj,int lay,TASKSYSNAME name,bool shadow)
        {
            if(lay >= this.layer_max)
            {
                return false;
            }
            if(lay < 0)
            {
                lay = this.layer_max - 1;
            }

            if(this.nowtask >= this.task_max-1)
            {
                return false;
            }
            else
            {
                obj.setTaskSystemName(name);
                int p;
                //影分身あり
                if(obj.shdowtask != null && shadow == true)
                {
                    p=this.getNextTaskBufferNo();
                    if(p > -1)
                    {
                        this.setLayerTask(lay,p);
                        L2TaskShadow sdobj = Object.Instantiate(obj.shdowtask,obj.transform.position,Quaternion.identity) as L2TaskShadow;
                        sdobj.setTaskSystemName(name);
                        obj.setShadowObject(sdobj);
                        obj.getShadowObject().childbackup(obj,lay,name);
                        this.AllBuffer[p].layer = lay;
                        this.AllBuffer[p].obj = obj.getShadowObject();
                        this.AllBuffer[p].uid = this.loopid;
                        this.AllBuffer[p].live = true;
                        this.AllBuffer[p].tname = name;
                        this.AllBuffer[p].obj.clearWeaponIDBuffer();
                        obj.addTaskData(ref this.AllBuffer[p]);
                        // The shadow is initialized at once, and the task is initialized too if it
                        // has not been yet.
                        this.AllBuffer[p].obj.InitFarst();
                        this.loopid++;
                        this.nowtask++;
                        if(obj.isInitEnd() == false)
                        {
                            obj.InitFarst();
                        }
                        return true;
                    }
                }else
                {
                    p=this.getNextTaskBufferNo();
                    if(p > -1)
                    {
                        this.setLayerTask(lay,p);
                        this.AllBuffer[p].layer = lay;
                        this.AllBuffer[p].obj = obj;
                        this.AllBuffer[p].uid = this.loopid;
                        this.AllBuffer[p].live = true;
                        this.AllBuffer[p].tname = name;
                        this.AllBuffer[p].obj.clearWeaponIDBuffer();
                        obj.addTaskData(ref this.AllBuffer[p]);
                        this.loopid++;
                        this.nowtask++;
                        // With shadow false, Init is left to the caller; L2TaskShadow.live runs it
                        // itself after registering its child.
                        if(shadow == true)
                        {
                            if(obj.isInitEnd() == false)
                            {
                                obj.InitFarst();
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        //タスクをQueueに積む
        public bool setTaskQue(L2TaskSystemBase obj, int lay, TASKSYSNAME name, bool shadow)
        {
            // Unlike setTask, a negative layer is refused here rather than mapped to the last
            // layer.
            if(lay < 0 || lay >= layer_max)
            {
                return false;
            }
            if(this.tdqueno < this.task_max-1)
            {
                this.tdquebuffer[this.tdqueno].lay = lay;
                this.tdquebuffer[this.tdqueno].tname = name;
                this.tdquebuffer[this.tdqueno].obj = obj;
                this.tdquebuffer[this.tdqueno].shadow = shadow;
                this.tdqueno++;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Registers queued entries in order. On the first failure it returns false and drops the
        /// rest of the queue, while entries already added stay registered.
        /// </summary>
        public bool runQue()
        {
            for(int i=0;i<this.tdqueno;i++)
            {
                if(setTask(this.tdquebuffer[i].obj,this.tdquebuffer[i].lay,this.tdquebuffer[i].tname,this.tdquebuffer[i].shadow) == false)
                {
                    this.tdqueno = 0;
                    return false;
                }
            }
            this.tdqueno = 0;
            return true;
        }

        /// <summary>
        /// Final runs before the slot is released, and a task with a shadow template has its shadow
        /// told DELETE.
        /// </summary>
        public int deleteTask(L2TaskSystemBase obj)
        {
            obj.Final();
            if(obj.shdowtask != null)
            {
                obj.getShadowObject().pause((int)TPAUSE.DELETE);
            }
            return this.killTask(obj);
        }
        /// <summary>
        /// Unlinks the task's slot from its layer and pushes it onto the free list head. Example:
        /// with the chain 3 -&gt; 7 -&gt; 9, removing 7 links 3 to 9 and returns 9; removing the
        /// tail 9 makes 3 the layer end and returns -1; removing a sole entry empties the layer.
        /// </summary>
        public int killTask(L2TaskSystemBase obj)
        {
            // The slot is read through the task's own serial and system name, so both must match
            // this task set.
            int ret = obj.getTaskData().after;
            int bufa;
            bufa = obj.getTaskData().before;
            if(bufa > -1)
            {
                this.AllBuffer[bufa].after = obj.getTaskData().after;
                if(ret > -1)
                {
                    this.AllBuffer[ret].before = obj.getTaskData().before;
                }else
                {
                    this.setLayerEnd(obj.getTaskData().layer,bufa);
                }
            }else
            {
                if(ret > -1)
                {
                    this.setLayerStart(obj.getTaskData().layer,ret);
                    this.AllBuffer[ret].before = obj.getTaskData().before;
                }else
                {
                    this.setLayerStart(obj.getTaskData().layer,-1);
                    this.setLayerEnd(obj.getTaskData().layer,-1);
                }
            }
            bufa = obj.getTaskData().serial;
            this.AllBuffer[bufa].before = -1;
            this.AllBuffer[bufa].live = false;
            // The freed slot's after link now points into the free list, which is why walkers
            // continue from the returned index instead.
            this.AllBuffer[bufa].after  = this.entrypoint;
            this.AllBuffer[this.entrypoint].before = bufa;
            this.entrypoint = bufa;
            this.nowtask--;
            return ret;
        }

        //Layerで使用可能なバッファの登録
        private void setLayerTask(int lay,int no)
        {
            if(this.startpoint[lay] < 0)
            {
                this.startpoint[lay]=no;
                this.endpoint[lay]=no;
                this.AllBuffer[no].before = -1;
                this.AllBuffer[no].after = -1;
            }else
            {
                int epoint = this.endpoint[lay];
                this.AllBuffer[epoint].after = no;
                this.AllBuffer[no].before = epoint;
                this.AllBuffer[no].after = -1;
                this.endpoint[lay]=no;
            }
        }

        //未使用バッファ取得
        private int getNextTaskBufferNo()
        {
            int no = this.entrypoint;
            if(no != -1)
            {
                this.entrypoint=this.AllBuffer[this.entrypoint].after;
                this.AllBuffer[this.entrypoint].before = -1;
            }
            return no;
        }
        public int getLayerStart(int lay)
        {
            return this.startpoint[lay];
        }
        public void setLayerStart(int lay,int taskno)
        {
            this.startpoint[lay] = taskno;
        }
        public int getLayerEnd(int lay)
        {
            return this.endpoint[lay];
        }
        public void setLayerEnd(int lay,int taskno)
        {
            this.endpoint[lay] = taskno;
        }
        public TASKDATA getTaskData(int no)
        {
            return this.AllBuffer[no];
        }
        //レイヤーの数を取得
        public int getTaskLayerMax()
        {
            return this.layer_max;
        }
        public int getFarstLayer()
        {
            return this.farstLayer;
        }
        public int getLastLayer()
        {
            return this.lastLayer;
        }
        public void checkHit()
        {
            sys.checkHit();
        }
        public void clearBuffer()
        {
            sys.clearBuffer();
        }
    }
}
