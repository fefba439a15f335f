using UnityEngine;

/// <summary>
/// Slows the game down while it runs; SoundManager's pitch follows GameManager.SpeedModifier.
/// </summary>
public class SlowMotion : PowerUp
{
	[SerializeField]
	private float m_speedModifier = 0.5f;

	protected override void StartEffect ()
	{
		m_gameManager.SpeedModifier = m_speedModifier;
	}

	protected override void EndEffect ()
	{
		m_gameManager.SpeedModifier = 1f;
	}
}
