/*
 * Removes every object in an inspector-set array during Awake; Unity completes each Destroy later
 * in that frame.
 */
using UnityEngine;

namespace RENNOTIA.Debugging
{
	public class DebugObjectEnabler : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] m_objects;

		private void Awake ()
		{
			// Destroys each listed object.
			for (int i = 0; i < m_objects.Length; i++) {
				Destroy (m_objects[i]);
			}
		}
	}
}
