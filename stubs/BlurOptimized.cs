// Stand-in for the standard assets' BlurOptimized image effect: a component that only switches on
// and off; nothing is blurred.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
	}
}
