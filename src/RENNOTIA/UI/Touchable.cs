/*
 * A UI graphic that clears its mesh on every rebuild, so it draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.UI
{
    public class Touchable : MaskableGraphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
