using UnityEngine;

namespace RENNOTIA.SceneManager
{
	/// <summary>
	/// Base of every scene's script; showing and hiding go through the object's SceneController.
	/// </summary>
	public class SGScene : MonoBehaviour
	{

		protected SceneController	m_sceneController;

		public virtual void Awake()
		{
			m_sceneController = GetComponent<SceneController>();
		}

		public virtual void Start()
		{

		}

		public virtual void OnKeyBack()
		{

		}

		public virtual void Close()
		{
			m_sceneController.Close();
		}

	}
}
