/*
 * Pans the camera with touch drags. It subscribes to the gesture library's drag events while the
 * component is enabled and moves opposite to each drag delta, scaled by speed. It then clamps the
 * position to a rectangle on the x–z plane at a fixed height. SetEnabled blocks panning without
 * unsubscribing, and IsMoving reports whether a drag is in progress.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

	/// <summary>
	/// Rect x limits world x and Rect y limits world z.
	/// </summary>
	[SerializeField] private Rect bound;
    [SerializeField] private float m_speed = 1.0f;
    [SerializeField] private float m_maxHeight = 10.0f;
    private bool m_isMoving = false;
    private bool m_isEnabled = true;
	
    void OnEnable()
    {
        IT_Gesture.onDraggingE += OnDragging;
        IT_Gesture.onDraggingEndE += OnDraggingEnd;
        // Resetting here keeps a drag that was cut off by disabling from leaving IsMoving stuck at
        // true.
        m_isMoving = false;
    }

    void OnDisable()
    {
        IT_Gesture.onDraggingE -= OnDragging;
        IT_Gesture.onDraggingEndE -= OnDraggingEnd;
    }

    protected void OnDragging(DragInfo dragInfo)
    {
        if (!m_isEnabled)
            return;

        Vector2 dragDelta = dragInfo.delta;

        // Moving against the delta makes the scene follow the finger: with speed 1, a drag of +5
        // on x moves the camera -5.
        transform.Translate(-dragDelta.x * m_speed, -dragDelta.y * m_speed, 0);

		// position limited to the bounding box
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, bound.xMin, bound.xMax),
                                                m_maxHeight,
                                                Mathf.Clamp(transform.position.z, bound.yMin, bound.yMax));

        m_isMoving = true;
    }

    protected void OnDraggingEnd(DragInfo dragInfo)
    {
        m_isMoving = false;
    }

    public void SetEnabled(bool isEnabled)
    {
        m_isEnabled = isEnabled;
    }

    public bool IsEnabled()
    {
        return m_isEnabled;
    }

    public bool IsMoving()
    {
        return m_isMoving;
    }
}
