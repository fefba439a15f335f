/*
 * Holds lives between 0 and 3 and announces every change through onLifeChanged, which GameManager
 * treats as death when it reaches 0.
 */
using UnityEngine;

public class HealthManager : MonoBehaviour
{
	public delegate void OnLifeChanged (int lives);

	public OnLifeChanged onLifeChanged;

	[SerializeField]
	private AudioSource
		m_source;

	private static HealthManager
		s_instance;

	private readonly int MaxLives = 3;

	private int
		m_lives;

	private GameManager
		m_gameManager {
		get {
			return GameManager.GetInstance ();
		}
	}

	public static HealthManager GetInstance ()
	{
		return s_instance;
	}

	private void Awake ()
	{
		if (!s_instance)
			s_instance = this;
	}

	public void ResetLives ()
	{
		m_lives = MaxLives;
		if (onLifeChanged != null)
			onLifeChanged (m_lives);
	}

	public void AddLife ()
	{
		// Clamped after the increment, so adding at 3 stays 3 yet still notifies.
		m_lives++;

		if (m_lives >= MaxLives)
			m_lives = MaxLives;

		if (onLifeChanged != null)
			onLifeChanged (m_lives);
	}

	public void RemoveLife ()
	{
		// The hit sound plays even at 0 lives, where the count stays 0.
		m_source.Play ();
		m_lives--;
		if (m_lives <= 0)
			m_lives = 0;

		if (onLifeChanged != null)
			onLifeChanged (m_lives);
	}
}
