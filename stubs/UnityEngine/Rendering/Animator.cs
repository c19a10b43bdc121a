// Stand-in for UnityEngine.Animator and its state/parameter types (Unity engine animation), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public enum AnimatorUpdateMode { Normal = 0 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public class AnimationEvent
    {
        public float floatParameter;
        public int intParameter;
        public string stringParameter;
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;

        public int shortNameHash => hash;
        public float normalizedTime => time;
        // Every state is taken to be a one-second clip that does not loop.
        public float length => 1f;
        public bool loop => false;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }

    // Holds the state it was told to play; the state's normalized time runs at speed over a 1 s state.
    public class Animator : Behaviour
    {
        const float StateLength = 1f;
        int stateHash;
        float normalizedTime;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<AnimatorControllerParameter> order = new List<AnimatorControllerParameter>();

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public int layerCount => 1;
        public bool isInitialized => true;
        public AnimatorControllerParameter[] parameters => order.ToArray();

        // FNV-1a over the UTF-16 code units: the same name always gives the same hash.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            return (int)h;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Without a time, replaying the current state leaves it where it is; a new state starts at 0.
            if (!float.IsNegativeInfinity(normalizedTime)) this.normalizedTime = normalizedTime;
            else if (stateNameHash != stateHash) this.normalizedTime = 0f;
            if (stateNameHash != stateHash) ApplyActiveKeys(stateNameHash);
            stateHash = stateNameHash;
        }

        // The clips' keyed active states, "State>child/path=0|1": a clip that keys m_IsActive of an object below the
        // animator's object at its start switches it off (0) or on (1) when the state starts.
        public string[] activeKeys;

        void ApplyActiveKeys(int state)
        {
            if (activeKeys == null) return;
            foreach (string k in activeKeys)
            {
                string[] sk = k.Split('>');
                string[] pv = sk[1].Split('=');
                if (StringToHash(sk[0]) != state) continue;
                Transform t = transform.Find(pv[0]);
                if (t != null) t.gameObject.SetActive(pv[1] == "1");
            }
        }

        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { hash = stateHash, time = normalizedTime };

        // Transitions take no time, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;

        // The controller's exit-time transitions, "From>To": a state that has played through moves on to the next.
        public string[] transitions;

        void Update()
        {
            normalizedTime += Time.deltaTime * speed / StateLength;
            if (normalizedTime < 1f || transitions == null) return;
            foreach (string t in transitions)
            {
                string[] ft = t.Split('>');
                if (StringToHash(ft[0]) != stateHash) continue;
                stateHash = StringToHash(ft[1]);
                normalizedTime = 0f;
                return;
            }
        }

        void Set(string name, AnimatorControllerParameterType type, object value)
        {
            if (!values.ContainsKey(name)) order.Add(new AnimatorControllerParameter { name = name, type = type });
            values[name] = value;
        }

        T Get<T>(string name) => values.TryGetValue(name, out object v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value);
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);
        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, true);
        public bool GetBool(string name) => Get<bool>(name);
        public float GetFloat(string name) => Get<float>(name);
        public int GetInteger(string name) => Get<int>(name);
    }
}
