// Stand-in for UnityEngine.EventSystems.EventSystem, BaseInputModule and PointerInputModule (Unity UI event system), written for this project's callers.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_Current;
        public static EventSystem current { get { return s_Current == null ? null : s_Current; } set { s_Current = value; } }

        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public BaseInputModule currentInputModule { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, null);
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // The stub only records the object; Unity also sends OnDeselect to the previous
            // selection and OnSelect to the new one.
            currentSelectedGameObject = selected;
        }

        protected virtual void OnEnable()
        {
            if (s_Current == null)
                s_Current = this;
        }

        protected virtual void OnDisable()
        {
            // Disabling the current system leaves current null even while another EventSystem is
            // enabled; Unity keeps a list of enabled systems and falls back to the next one.
            if (s_Current == this)
                s_Current = null;
        }

        // Picks the first usable module that asks to be active (else keeps the current one, else the first usable one);
        // the chosen module processes input on the frames after it was activated.
        protected virtual void Update()
        {
            if (s_Current != this)
                return;
            if (currentInputModule != null && !(currentInputModule.isActiveAndEnabled && currentInputModule.IsModuleSupported()))
            {
                currentInputModule.DeactivateModule();
                currentInputModule = null;
            }
            BaseInputModule chosen = null, fallback = null;
            foreach (BaseInputModule m in GetComponents<BaseInputModule>())
            {
                if (!m.isActiveAndEnabled || !m.IsModuleSupported())
                    continue;
                if (fallback == null)
                    fallback = m;
                if (m.ShouldActivateModule())
                {
                    chosen = m;
                    break;
                }
            }
            if (chosen == null && currentInputModule == null)
                chosen = fallback;
            if (chosen != null && chosen != currentInputModule)
            {
                if (currentInputModule != null)
                    currentInputModule.DeactivateModule();
                currentInputModule = chosen;
                chosen.ActivateModule();
                return;
            }
            if (currentInputModule != null)
                currentInputModule.Process();
        }
    }

    public abstract class BaseInputModule : MonoBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();

        public virtual bool IsModuleSupported()
        {
            return true;
        }

        public virtual bool ShouldActivateModule()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void DeactivateModule()
        {
        }

        protected virtual BaseEventData GetBaseEventData()
        {
            return new BaseEventData(eventSystem);
        }

        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            AxisEventData data = new AxisEventData(eventSystem);
            data.moveVector = new Vector2(x, y);
            if (x * x + y * y < moveDeadZone * moveDeadZone)
                data.moveDir = MoveDirection.None;
            else if (Mathf.Abs(x) > Mathf.Abs(y))
                data.moveDir = x > 0 ? MoveDirection.Right : MoveDirection.Left;
            else
                data.moveDir = y > 0 ? MoveDirection.Up : MoveDirection.Down;
            return data;
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        protected void ClearSelection()
        {
            if (eventSystem != null)
                eventSystem.SetSelectedGameObject(null, GetBaseEventData());
        }
    }
}
