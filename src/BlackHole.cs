using UnityEngine;

/// <summary>
/// Draws the circles on the field into the point where it was taken and removes them there,
/// scoring their points as GameManager.Explode does.
/// </summary>
public class BlackHole : PowerUp
{
	[SerializeField]
	private float m_pullSpeed = 600f;

	protected override void StartEffect ()
	{
	}

	protected override void Step ()
	{
		float step = m_pullSpeed * Time.fixedDeltaTime;

		// Walks backwards because PickUpCircle removes the circle from this list.
		for (int i = m_circleSpawner.Circles.Count - 1; i >= 0; i--) {
			Circle circle = m_circleSpawner.Circles [i];
			Vector3 direction = m_pickUpPosition - circle.Position;

			if (direction.magnitude <= step) {
				circle.PickUpCircle ();
			} else {
				circle.SetPosition (circle.Position + direction.normalized * step);
			}
		}
	}
}
