// Stand-in for UnityEngine.Keyframe and UnityEngine.AnimationCurve (Unity engine math), written for this project's callers.
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] k;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { k = (Keyframe[])keys.Clone(); }

        // A copy both ways, as in Unity: editing the returned array alone does not change the curve.
        public Keyframe[] keys { get => (Keyframe[])k.Clone(); set => k = (Keyframe[])value.Clone(); }
    }
}
