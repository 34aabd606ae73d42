// Stand-in for the Unity engine (the host program, not rebuilt): the base of every engine object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_name = "";
		internal bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public static void Destroy(Object obj)
		{
			Engine.DestroyObject(obj);
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which keeps the object alive when a new scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component component in go.Components)
				{
					if (component is T match)
						found.Add(match);
				}
			}
			return found.ToArray();
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
			bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			return new T();
		}
	}
}
