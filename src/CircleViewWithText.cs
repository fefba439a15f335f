/*
 * Adds a points label to CircleView. The text follows the Circle's points, and while doubling is
 * on it switches to the double-points colour and pulses.
 */
using UnityEngine;

public class CircleViewWithText : CircleView
{
	[SerializeField] private Color m_doublePointsColor;

	[SerializeField] private TextMesh m_text = null;
	[SerializeField] private PulsingAnimation m_pulseTexting = null;

	Color m_defaultColor;

	protected override void Awake ()
	{
		base.Awake ();

		// Captured once in Awake so StopDoublePoint can restore it.
		m_defaultColor = m_text.color;

		m_circle.OnPointsChanged += points =>
		{
			// Values below 1, such as the 0 given to power-up and death circles, show no text.
			m_text.text = points < 1 ? string.Empty : points.ToString ();
		};

		m_circle.OnPointsDoubledStarted += StartDoublePoint;
		m_circle.OnPointsDoubledEnded += StopDoublePoint;
	}

	void StartDoublePoint ()
	{
		m_text.color = m_doublePointsColor;
		m_pulseTexting.Pulse ();
	}

	void StopDoublePoint ()
	{
		m_text.color = m_defaultColor;
		m_pulseTexting.StopPulse ();
	}

	protected override void OnDestroy () {
		base.OnDestroy ();
		m_circle.OnPointsDoubledStarted -= StartDoublePoint;
		m_circle.OnPointsDoubledEnded -= StopDoublePoint;
	}
}
