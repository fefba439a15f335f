/// <summary>
/// While it runs CircleSpawner spawns circles worth 2; at its end the live circles lose the effect.
/// </summary>
public class DoublePoints : PowerUp
{
	protected override void StartEffect ()
	{
	}

	protected override void EndEffect ()
	{
		foreach (Circle circle in m_circleSpawner.Circles) {
			circle.SetDoublePointsEffect (false);
		}
	}
}
