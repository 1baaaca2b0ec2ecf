// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects.Blur): a camera
// effect that blurs the picture. Plain behaviour: headless, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        /// <summary>Blur iterations: larger is more blurred.</summary>
        public int iterations = 3;
    }
}
