using UnityEngine;

namespace RENNOTIA.SceneManager
{
	public class SGSceneManager : MonoBehaviour
	{

		[SerializeField]
		private Camera m_uiCamera;

		/// <summary>
		/// The camera every screen's canvas draws with; null until a scene manager has woken.
		/// </summary>
		public static Camera UICamera { get; private set; }

		protected virtual void Awake()
		{
			UICamera = m_uiCamera;
		}

	}
}
