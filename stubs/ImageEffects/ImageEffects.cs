// Stand-in for the standard-assets image effects (UnityStandardAssets.ImageEffects), written for this project's callers.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    // Holds the bloom settings; nothing is drawn.
    public class BloomOptimized : MonoBehaviour
    {
        public float threshold;
        public float intensity;
        public float blurSize;
        public int blurIterations;
    }

    // Holds the tone curve; nothing is drawn.
    public class Tonemapping : MonoBehaviour
    {
        public AnimationCurve remapCurve = new AnimationCurve();
    }
}
