// Stand-in for the Unity engine (the host program, not rebuilt): a transform. World position is the
// parent's position plus the local one; a parent's rotation is not applied.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		private Transform m_parent;
		private readonly List<Transform> m_children = new List<Transform>();

		internal Transform()
		{
			localScale = Vector3.one;
			rotation = Quaternion.identity;
		}

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; }

		public Quaternion rotation { get; set; }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				bool was = gameObject.activeInHierarchy;
				Vector3 world = position;
				SetParentKeepingLocal(value);
				position = world;
				Engine.ActivityChanged(gameObject, was);
			}
		}

		internal void SetParentKeepingLocal(Transform value)
		{
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = value;
			if (m_parent != null)
				m_parent.m_children.Add(this);
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		/// <summary>
		/// GetChild: an index out of range throws ArgumentOutOfRangeException here, unlike Unity,
		/// which throws a UnityException.
		/// </summary>
		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
				rotation = Quaternion.LookRotation(direction);
		}

		public void Translate(float x, float y, float z)
		{
			position += rotation * new Vector3(x, y, z);
		}
	}
}
