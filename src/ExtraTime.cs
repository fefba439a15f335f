using UnityEngine;

/// <summary>
/// The special bubble of a full spawn bar in Timed: adds seconds to the countdown.
/// </summary>
public class ExtraTime : PowerUp
{
	[SerializeField]
	private int m_seconds = 10;

	protected override void StartEffect ()
	{
		m_gameManager.Gametimer.AddTime (m_seconds);
	}
}
