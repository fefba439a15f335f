/*
 * Keeps the running score, the largest single award and a bar that fills with points. When the bar
 * reaches its target, the counter restarts and listeners are told. The target comes from
 * GameManager's setup event, which is subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;

public class GameStats : MonoBehaviour
{
	private static GameStats
		s_instance;

	public delegate void OnScoreChanged (int score);

	public delegate void OnScoreSpawnChanged (int currentScore, int necessaryScore);

	public delegate void OnSpawnBarFilled ();

	public OnScoreChanged onScoreChanged;
	public OnScoreSpawnChanged onScoreSpawnChanged;
	public OnSpawnBarFilled onSpawnBarFilled;

	private int
		m_totalPointsToSpawnBubble;
	private int
		m_currentPointsToSpawnBubble;

	private GameManager
		m_gameManager {
		get { return GameManager.GetInstance (); }
	}

	public static GameStats GetInstance ()
	{
		return s_instance;
	}

	public int Score {
		get;
		private set;
	}

	public int HighestCircle {
		get;
		private set;
	}


	private void Awake ()
	{
		if (!s_instance)
			s_instance = this;

	}

	private void Start ()
	{
		m_gameManager.onSetupGame += SetupSpecialPowerUp;
	}

	public void SetupSpecialPowerUp (GameManager.kind gameKind)
	{
		// Survival needs 80 points per fill and Timed needs 50.
		if (gameKind == GameManager.kind.Survival)
			m_totalPointsToSpawnBubble = 80;
		else if (gameKind == GameManager.kind.Timed)
			m_totalPointsToSpawnBubble = 50;
	}


	public void AddScore (int points)
	{
		Score += points;
		if (HighestCircle < points)
			HighestCircle = points;
		
		if (onScoreChanged != null)
			onScoreChanged (Score);

		// Overflow is dropped on a fill: with a target of 50 and 40 stored, adding 15 gives 55,
		// which resets to 0 rather than 5 and then reports (0, 50).
		m_currentPointsToSpawnBubble += points;
		if (m_currentPointsToSpawnBubble >= m_totalPointsToSpawnBubble) {
			m_currentPointsToSpawnBubble = 0;
			if (onSpawnBarFilled != null)
				onSpawnBarFilled ();
		}

		if (onScoreSpawnChanged != null)
			onScoreSpawnChanged (m_currentPointsToSpawnBubble, m_totalPointsToSpawnBubble);

	}

	public void ResetStats ()
	{
		Score = 0;
		HighestCircle = 0;
		m_currentPointsToSpawnBubble = 0;

		if (onScoreChanged != null)
			onScoreChanged (Score);

		if (onScoreSpawnChanged != null)
			onScoreSpawnChanged (m_currentPointsToSpawnBubble, m_totalPointsToSpawnBubble);
	}

	private void OnDestroy ()
	{
		m_gameManager.onSetupGame -= SetupSpecialPowerUp;
	}

	public string ScoreRange ()
	{
		// Integer division buckets the score: 137 / 50 = 2, times 50 is 100, giving "100-150".
		int original = (Score / 50) * 50;

		return original.ToString () + "-" + (original + 50).ToString ();
	}
}
