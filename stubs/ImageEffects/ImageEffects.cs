// Stand-in for Unity Standard Assets' image effects (SunShafts, Blur): fields only, since image effects are rendering.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class SunShafts : MonoBehaviour
    {
        public float sunShaftBlurRadius = 2.5f;
        public float sunShaftIntensity = 1.15f;
    }

    public class Blur : MonoBehaviour
    {
        public int iterations = 3;
        public float blurSpread = 0.6f;
    }
}
