/*
 * Stretches a line from a start point to an end point and sizes its trigger collider to match. A
 * free or frozen circle that the line touches becomes the connection target.
 */
using UnityEngine;

public class ConnectionLine : MonoBehaviour
{
	private RectTransform m_rectTransform;
	private BoxCollider2D m_collider;

	CanvasSettings m_canvasSettings { get { return CanvasSettings.GetInstance (); } }
	ConnectionManager m_connectionManager { get { return ConnectionManager.GetInstance (); } }

	public void Setup ()
	{
		m_rectTransform = GetComponent<RectTransform>();
		m_collider = GetComponent<BoxCollider2D>();

		m_rectTransform.SetParent (m_connectionManager.transform, false);
	}


	public void SetStartPointAt (Vector3 position)
	{
		m_rectTransform.position = position;
	}

	public void SetEndPointAt (Vector3 position)
	{
		float distance = m_canvasSettings.Convert (Vector2.Distance (position, m_rectTransform.position));

		// The distance is converted to canvas units and divided by the x scale, so the scaled
		// width equals the distance.
		m_rectTransform.sizeDelta = new Vector2 (distance / m_rectTransform.localScale.x, m_rectTransform.rect.height);

		Vector3 relative = position - m_rectTransform.position;
		m_rectTransform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(relative.y, relative.x) * Mathf.Rad2Deg);

		m_collider.size = new Vector2 (m_rectTransform.rect.width, m_rectTransform.rect.height);
		// The start point is the rect's pivot, and offsetting by half the width makes the box span
		// from the pivot to the end point.
		m_collider.offset = new Vector2 (m_rectTransform.rect.width / 2.0f, 0.0f);
	}


	public void OnTriggerEnter2D (Collider2D coll)
	{
		// Once a target is set, further contacts are ignored until FreeConnection unlocks.
		if (m_connectionManager.IsLocked)
			return;
		
		if (coll.gameObject.ContainsTag("circle")) {
			Circle circle = coll.gameObject.GetComponent<Circle>();
            if (circle.State == Circle.state.Free || circle.State == Circle.state.Frozen) {
				SetEndPointAt(circle.Position);
				m_connectionManager.SetConnectionTarget(circle);
			}
		}
	}
}
