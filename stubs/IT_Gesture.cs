// Stand-in for Input.Touches (a touch gesture plug-in, not rebuilt): the drag events and the calls
// that raise them, as the plug-in does when a finger drags and lifts.
using UnityEngine;

public class DragInfo
{
	/// <summary>The finger's move since the last drag event, in screen pixels.</summary>
	public Vector2 delta;

	public DragInfo(Vector2 delta)
	{
		this.delta = delta;
	}
}

public static class IT_Gesture
{
	public delegate void DraggingHandler(DragInfo dragInfo);

	public static event DraggingHandler onDraggingE;
	public static event DraggingHandler onDraggingEndE;

	public static void Dragging(DragInfo dragInfo)
	{
		if (onDraggingE != null)
			onDraggingE(dragInfo);
	}

	public static void DraggingEnd(DragInfo dragInfo)
	{
		if (onDraggingEndE != null)
			onDraggingEndE(dragInfo);
	}
}
