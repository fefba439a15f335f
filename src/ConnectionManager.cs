/*
 * Runs the drag-to-connect gesture. SetConnectionCenter shows the line and starts
 * UpdateConnection, which follows the pointer until ConnectionLine reports a target through
 * SetConnectionTarget. From then on, the target is swung around the centre at a fixed distance
 * while the ring indicator is shown. Releasing the mouse button calls FreeConnection, which resets
 * everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConnectionManager : MonoBehaviour {
	
	static ConnectionManager s_instance;

	public Camera m_camera;

	[SerializeField] private ConnectionLine m_line;

	private Circle m_centerCircle;
	private Circle m_targetCircle;

	private bool m_update = false;
	private bool m_locked = false;

	CircleIndicator m_circleIndicator { get { return CircleIndicator.GetInstance (); } }

	public ConnectionLine Line { get { return m_line; } }
	public Circle CenterCircle { get { return m_centerCircle; } }
	public Circle TargetCircle { get { return m_targetCircle; } }
	public bool IsLocked { get { return m_locked; } }

	public static ConnectionManager GetInstance() {
		return s_instance;
	}

	void Awake ()
	{
		if (!s_instance) {
			s_instance = this;
		}
	}

	public void SetConnectionCenter (Circle circle)
	{
		m_centerCircle = circle;

		m_line.gameObject.SetActive (true);

		m_line.Setup ();

		StartCoroutine (UpdateConnection (m_line));
	}

	public void SetConnectionTarget (Circle circle)
	{
		m_targetCircle = circle;
		m_targetCircle.ControlState ();
		m_locked = true;

		// This is a world-space distance; CircleIndicator.Show converts it to canvas units itself.
		float radius = Mathf.Abs(Vector2.Distance (m_targetCircle.Position, CenterCircle.Position));

		m_circleIndicator.Show (m_centerCircle.transform, radius);
	}


	IEnumerator UpdateConnection (ConnectionLine line)
	{
		// The loop only runs if the button is already held when the coroutine starts.
		m_update = Input.GetMouseButton (0);
		
		while (m_update) {
			line.SetStartPointAt (CenterCircle.Position);

			Vector3 mPos = InputHelper.MousePosition ();

			if (!IsLocked) {
				line.SetEndPointAt (mPos);
			} else {
				
				line.SetEndPointAt (TargetCircle.Position);
				
				float distance = Vector3.Distance(TargetCircle.Position, CenterCircle.Position);
				Vector3 normalize = (mPos - CenterCircle.Position).normalized;
				float angle = Mathf.Atan2(normalize.y, normalize.x);
				
				// Keeps the target's distance and points it toward the pointer. At distance 200,
				// with the pointer straight above the centre, the target moves to centre plus (0,
				// 200).
				Vector3 targetNewPosition = CenterCircle.Position + new Vector3 (Mathf.Cos (angle) * distance, Mathf.Sin (angle) * distance);
				
				TargetCircle.SetPosition (targetNewPosition);
			}
			
			yield return null;
			
			if(!Input.GetMouseButton(0)) {
				m_update = false;
				FreeConnection();
			}
		}
	}


	public void StopUpdate ()
	{
		// Ends the loop at its next check without freeing the circles or hiding the line.
		m_update = false;
	}

	public void FreeConnection ()
	{
		// Unity's bool test also treats destroyed objects as absent.
		if (m_line)
			m_line.gameObject.SetActive (false);

		if (CenterCircle)
			CenterCircle.FreeState ();

		if (TargetCircle)
			TargetCircle.FreeState ();

		m_circleIndicator.Hide ();

		m_centerCircle = null;
		m_targetCircle = null;
		m_locked = false;
		m_update = false;
	}

}
