// Stand-in for Unity UI (part of the Unity engine, not rebuilt): canvas scaler, raycaster, graphics
// and the vertex helper they build their meshes with.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
	}

	public class VertexHelper
	{
		private readonly List<Vector3> m_vertices = new List<Vector3>();

		public int currentVertCount
		{
			get { return m_vertices.Count; }
		}

		public void AddVert(Vector3 position)
		{
			m_vertices.Add(position);
		}

		public void Clear()
		{
			m_vertices.Clear();
		}
	}

	public class Graphic : MonoBehaviour
	{
		public bool raycastTarget { get; set; } = true;

		/// <summary>Builds the vertices the canvas draws for this graphic, as a canvas update does.</summary>
		public int Rebuild()
		{
			VertexHelper vh = new VertexHelper();
			OnPopulateMesh(vh);
			return vh.currentVertCount;
		}

		/// <summary>A quad over the graphic's unit rectangle.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			vh.AddVert(new Vector3(0, 0, 0));
			vh.AddVert(new Vector3(0, 1, 0));
			vh.AddVert(new Vector3(1, 1, 0));
			vh.AddVert(new Vector3(1, 0, 0));
		}
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}

	/// <summary>Finds the graphics a pointer hits under its object; there are no rectangles here, so
	/// every active, enabled raycast target is under the pointer.</summary>
	public class GraphicRaycaster : MonoBehaviour
	{
		public List<Graphic> Raycast()
		{
			List<Graphic> hits = new List<Graphic>();
			if (!enabled || !gameObject.activeInHierarchy)
				return hits;
			foreach (Graphic graphic in GetComponentsInChildren<Graphic>(false))
			{
				if (graphic.enabled && graphic.raycastTarget)
					hits.Add(graphic);
			}
			return hits;
		}
	}
}
