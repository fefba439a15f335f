/// <summary>
/// The special bubble of a full spawn bar in Survival: gives a life back.
/// </summary>
public class ExtraLife : PowerUp
{
	protected override void StartEffect ()
	{
		HealthManager.GetInstance ().AddLife ();
	}
}
