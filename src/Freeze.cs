/// <summary>
/// Freezes every live circle and the background; a tap collects a frozen circle. At its end the
/// frozen circles are freed and the background moves again.
/// </summary>
public class Freeze : PowerUp
{
	protected override void StartEffect ()
	{
		ConnectionManager.GetInstance ().FreeConnection ();

		foreach (Circle circle in m_circleSpawner.Circles) {
			circle.FrozenState ();
		}

		m_backgroundController.Pause (true);
	}

	protected override void EndEffect ()
	{
		foreach (Circle circle in m_circleSpawner.Circles) {
			if (circle.State == Circle.state.Frozen)
				circle.FreeState ();
		}

		m_backgroundController.Pause (false);
	}
}
