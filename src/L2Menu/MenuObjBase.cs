/*
 * Abstract base for a menu object. On Awake it finds the GameObject named "GameSystem", takes its
 * L2System into the inherited sys, registers itself as a task for the TITLE state and keeps the
 * system core. Subclasses supply switch and slide behaviour and must assign m_obj, whose
 * visibility and Canvas the shared methods control.
 */
using UnityEngine;
using L2Base;
using L2Task;


namespace L2Menu
{
	public abstract class MenuObjBase : L2TaskSystemBase {

		//スライドスイッチ初期
		protected int sta;

	    protected L2SystemCore core;
        protected GameObject m_obj;
        protected GameObject sys_obj;

		protected bool first = true;
        protected bool cameraflag;

        public abstract void StartSwitch();
		public abstract void EndSwitch();
		public abstract MENUOBJECT leftSlide();
		public abstract MENUOBJECT rightSlide();

        //メニューオブジジェクトだけ
        private void Awake()
        {
            sys_obj = GameObject.Find("GameSystem");
            sys = sys_obj.GetComponent<L2System>();
            sys.setTask(this, (int)SYSSTATE.TITLE,true);
            core = sys.getL2SystemCore();
            cameraflag = false;
        }
        
        public void setDraw(bool flag)
        {
            m_obj.SetActive(flag);
        }


        public void setCamera(Camera cam)
        {
            //一回だけ
            if (!cameraflag)
            {
                cameraflag = true;
                // The canvas is rendered by cam in ScreenSpaceCamera mode, one unit in front of
                // it. Later calls with another camera change nothing.
                m_obj.GetComponent<Canvas>().worldCamera = cam;
                m_obj.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
                m_obj.GetComponent<Canvas>().planeDistance = 1;
            }
        }

        //オブジェクトにメッセージ
        public virtual void setMess(int mess){
		}
		public virtual void setMess(string mess){
		}
		public virtual void setAdjust(int lr){
		}
        public virtual void restart()
        {
        }
        public virtual void popupInit()
        {
        }
    }
}
