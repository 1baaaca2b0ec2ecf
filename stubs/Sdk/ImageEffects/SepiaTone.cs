// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects.SepiaTone): a
// camera effect that tints the picture sepia. Plain behaviour: headless, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class SepiaTone : MonoBehaviour
    {
    }
}
