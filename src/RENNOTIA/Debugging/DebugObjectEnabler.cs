using UnityEngine;

namespace RENNOTIA.Debugging
{
	public class DebugObjectEnabler : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] m_objects;

		private void Awake ()
		{
			// Destroys this enabler's own object once the array has any entries; the listed
			// objects are not touched.
			for (int i = 0; i < m_objects.Length; i++) {
				Destroy (gameObject);
			}
		}
	}
}
