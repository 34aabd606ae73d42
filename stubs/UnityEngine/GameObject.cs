// Stand-in for the Unity engine (the host program, not rebuilt): game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType
	{
		Sphere,
		Capsule,
		Cylinder,
		Cube,
		Plane,
		Quad
	}

	public class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		internal bool m_activeSelf = true;
		private readonly Transform m_transform;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				return m_activeSelf && !m_destroyed
					&& (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			Engine.ActivityChanged(this, was);
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			return new GameObject(type.ToString());
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type requiredType in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
				{
					if (requiredType != null && GetComponent(requiredType) == null)
						AddComponent(requiredType);
				}
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			if (activeInHierarchy && component is Behaviour behaviour)
				Engine.Wake(behaviour);
			return component;
		}

		internal void Attach(Component component)
		{
			component.m_gameObject = this;
			Components.Add(component);
		}

		public T GetComponent<T>()
		{
			foreach (Component component in Components)
			{
				if (component is T match)
					return match;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in Components)
			{
				if (type.IsInstanceOfType(component))
					return component;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component component in Components)
			{
				if (component is T match)
					found.Add(match);
			}
			for (int i = 0; i < m_transform.childCount; i++)
				m_transform.GetChild(i).gameObject.Collect(found, includeInactive);
		}

		public void SendMessage(string methodName)
		{
			foreach (Component component in Components.ToArray())
			{
				if (component is Behaviour behaviour)
					Engine.Call(behaviour, methodName);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_awoken;
		internal bool m_live;   // OnEnable was sent and OnDisable not yet
		internal bool m_started;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (m_awoken && m_gameObject.activeInHierarchy)
				{
					if (value)
						Engine.Enable(this);
					else
						Engine.Disable(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}

	public sealed class Coroutine
	{
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		public WaitForSeconds(float seconds)
		{
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
