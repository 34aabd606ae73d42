// Stand-in for FXPostProcess (a post-process image effect on the camera, not rebuilt): a behaviour
// that draws its effect while enabled; nothing is drawn here.
using UnityEngine;

public class FXPostProcess : MonoBehaviour
{
}
