// Stand-in for the Unity engine (the host program, not rebuilt): cameras, canvases, key input, the
// device's system info, UnityEvent and the SceneManagement namespace.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
	}

	public class Canvas : Behaviour
	{
		public float planeDistance { get; set; } = 100;

		public Camera worldCamera { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public enum KeyCode
	{
		Escape
	}

	/// <summary>Keys come from the host: a key counts as gone down from SetKeyDown(key, true) until
	/// SetKeyDown(key, false), so the host holds it for the frame it is pressed in.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

		public static void SetKeyDown(KeyCode key, bool down)
		{
			if (down)
				s_down.Add(key);
			else
				s_down.Remove(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_down.Contains(key);
		}
	}

	/// <summary>What the device reports; the host sets it.</summary>
	public static class SystemInfo
	{
		public static bool supportsImageEffects { get; set; } = true;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private UnityAction m_calls;

		public void AddListener(UnityAction call)
		{
			m_calls += call;
		}

		public void Invoke()
		{
			if (m_calls != null)
				m_calls();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// The scripts only name this namespace in using lines.
	public static class SceneManager
	{
	}
}
