/*
 * Provides the base every task derives from. The task system calls Init once through InitFarst,
 * then Farst, Hit and Back in their passes, Final on removal, and pause with a level for state
 * changes. A task keeps its slot index in serial and its task set name in tsname, and getTaskData
 * reads its slot through those two. It also holds a ring of recent weapon IDs so one weapon counts
 * once, plus a link to the shadow made for it. L2TaskSystemInSS adds SpriteStudio animation
 * clones, one per prefab, of which only the selected one sits at the object's position.
 */
using L2Base;
using L2Flag;
using L2Hit;
using UnityEngine;

namespace L2Task
{
/*
 * L2System用Taskの抽象クラス
 */
    public abstract class L2TaskSystemBase : MonoBehaviour
    {
        protected int serial;
        protected L2System sys;
        protected HITDATA hitbox;
        protected Rect myrect;

        protected TASKSYSNAME tsname;

        protected uint[] weapon_id_buffer = new uint[widLength];
        /// <summary>
        /// Shadow template; when it is set, L2TaskSystem.setTask registers an instance of it in
        /// place of this task.
        /// </summary>
        public L2TaskShadow shdowtask;

        private L2TaskShadow shadow_obj;
        /// <summary>
        /// Set by the shadow while its start flags are off, and every runner passes over the task
        /// then.
        /// </summary>
        public bool shadow_stop;

        protected bool pauseFlag;

        protected const int widLength=16;
        protected uint dummytemp;

        protected bool initend;

        protected byte currentIdBuff;

        /// <summary>
        /// When true, the Farst runner calls skipFirst in place of Farst.
        /// </summary>
        protected bool farstSkip;

        protected L2TaskSystemBase() : base()
        {

        }

        public abstract void Init();
        public abstract bool Farst();
        public abstract void Hit();
        public abstract bool Back();
        public abstract void Final();
        public abstract void pause(int level);

        public virtual void skipFirst(){}

        public bool _skip{
            get
            {
                return farstSkip;
            }
        }
        public void addTaskData(ref TASKDATA add)
        {
            this.serial = add.serial;
        }
        public void setTaskSystemName(TASKSYSNAME name)
        {
            this.tsname=name;
        }
        public TASKSYSNAME getTaskSystemName()
        {
            return this.tsname;
        }
        protected void getAndSetL2System()
        {
            if(this.sys == null)
            {
                sys=GameObject.Find("GameSystem").GetComponent<L2System>();
            }
        }
        /// <summary>
        /// Needs tsname and serial, which setTask sets; the name picks which task set's slot array
        /// is read.
        /// </summary>
        public TASKDATA getTaskData()
        {
            getAndSetL2System();
            return sys.getTaskSystem(this.tsname).AllBuffer[this.serial];
        }
        protected int getSerial()
        {
            return this.serial;
        }
        public void setShadow(L2TaskShadow sd)
        {
            this.shdowtask = sd;
        }
        //Hit用　八分木衝突判定でのダブりを防ぐ
        public void clearWeaponIDBuffer()
        {
            for(int i=0;i<widLength;i++)
            {
                this.weapon_id_buffer[i] = 0;
            }
            currentIdBuff = 0;
        }
        //武器IDチェック
        public int checkWeaponID(uint w_id)
        {
            int i;
            int ret = 0;

            for(i=0;i<widLength;i++)
            {
                if(weapon_id_buffer[i] == w_id)
                {
                    ret = 2;
                    break;
                }
            }
            if(ret == 0)
            {
                weapon_id_buffer[currentIdBuff] = w_id;
                currentIdBuff++;
                currentIdBuff %= widLength;
                ret = 1;
            }
            return ret;
        }
        //必要ないかもしれないメソッド
        public void afterWeponIDClear()
        {
        }
        public void setShadowObject(L2TaskShadow s_obj)
        {
            this.shadow_obj = s_obj;
        }
        public L2TaskShadow getShadowObject()
        {
            return this.shadow_obj;
        }
        public virtual void shadowHide(){}
        public virtual void shadowVisble(){}
        public virtual void callObjectMessage(L2Object.OBJECTMESSAGE mess,GameObject go){}
        public bool isInitEnd()
        {
            return this.initend;
        }
        /// <summary>
        /// Sets initend so that setTask and L2TaskShadow can skip Init for an object already
        /// initialized.
        /// </summary>
        public void InitFarst()
        {
            Init();
            this.initend = true;
        }
        public void setL2System(L2Base.L2System parent)
        {
            this.sys = parent;
        }
    }
    public abstract class L2TaskSystemInSS : L2TaskSystemBase
    {
        public GameObject[] AnimeData;
        protected GameObject[] preclone;			//SS

        protected Script_SpriteStudio_PartsRoot spriteStudioRoot;      // Root部品.
        protected Script_SpriteStudio_PartsRoot[] spriteStudioRootBuffer;      // Root部品.

        protected int nowAnimeRootBuuferIndex;
        protected int nowAnimeIndex;

        /// <summary>
        /// Clones are scaled to a hundredth of their prefab size.
        /// </summary>
        private float charctorscale_size=0.01f;

        protected Vector3 FARWAY=new Vector3(10000,10000,10000);	//目に見えない場所

        abstract public bool AnimEnd(GameObject ObjectControl);

        protected L2TaskSystemInSS() : base()
        {

        }
        /// <summary>
        /// Must run before the animation methods, which index the arrays built here. Each prefab in
        /// AnimeData is cloned under this object and parked at FARWAY until it is selected.
        /// </summary>
        protected void ssInit()
        {
            nowAnimeRootBuuferIndex = -1;
            nowAnimeIndex = -1;

            int i;
            var charctorscale=new Vector3(this.charctorscale_size,this.charctorscale_size,this.charctorscale_size);

            preclone=new GameObject[AnimeData.Length];
            spriteStudioRootBuffer=new Script_SpriteStudio_PartsRoot[AnimeData.Length];

            for(i=0;i<AnimeData.Length;i++)
            {
                preclone[i]=Instantiate(AnimeData[i],this.transform.position,Quaternion.identity) as GameObject;
                preclone[i].transform.parent=this.gameObject.transform;
                preclone[i].transform.localScale=charctorscale;
                preclone[i].transform.position=this.FARWAY;
            }

            for(i=0;i<AnimeData.Length;i++)
            {
                spriteStudioRootBuffer[i]=preclone[i].GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
            }

        }

        //Animeの選択
        protected bool setAnimeRootIndex(int index)
        {
            // Switching sends the old clone back to FARWAY and moves the new one to this object's
            // position; because the clones are children, the selected one then follows the object.
            if(index < 0 || index > AnimeData.Length-1 )
            {
                return false;
            }
            if(nowAnimeRootBuuferIndex != index)
            {
                if(nowAnimeRootBuuferIndex > -1)	//前回がOFFなら不要
                {
                    preclone[nowAnimeRootBuuferIndex].transform.position=this.FARWAY;
                }
                preclone[index].transform.position=this.gameObject.transform.position;
                spriteStudioRoot = spriteStudioRootBuffer[index];
                nowAnimeRootBuuferIndex = index;
            }
            return true;
        }

        //animeの指定
        protected void setAnime(int rootIndex,int animeIndex,int loop=0)
        {
            // Repeated calls with the same root and animation are ignored, so calling this every
            // frame does not restart the animation. AnimEnd is bound as the end callback on each
            // new play.
            if(this.nowAnimeRootBuuferIndex == rootIndex && this.nowAnimeIndex == animeIndex)
            {
                return;
            }
            if(setAnimeRootIndex(rootIndex) == false)
            {
                return;
            }
            this.nowAnimeIndex = animeIndex;
            spriteStudioRoot.AnimationPlay(animeIndex,loop,0,1.0f,Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE,string.Empty,int.MinValue,string.Empty,int.MaxValue);
            spriteStudioRoot.FunctionPlayEnd=this.AnimEnd;
        }
        protected void stopAnime()
        {
            this.spriteStudioRoot.AnimationStop();
            // Resetting the index lets a later setAnime with the same pair play again.
            this.nowAnimeIndex = -1;
        }
        protected void puaseAnime(bool flag)
        {
            // Pause is only toggled when the current state differs from flag.
            if(this.spriteStudioRoot.AnimationCheckPause() != flag)
            {
                this.spriteStudioRoot.AnimationPause(flag);
            }
        }
        protected void hideAnime(bool flag)
        {
            this.spriteStudioRoot.HideSetForce(flag,false,false);
        }
    }
}
