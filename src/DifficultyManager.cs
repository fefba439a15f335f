/*
 * Holds the difficulty values that the spawner reads and steps them up on a fixed-update clock.
 * Begin resets the spawn gap, death-circle chance, game speed and level, then starts
 * IncreaseDifficulty; End stops it. The game manager's pause event freezes the clock, and each
 * level change is pushed to onLevelChanged listeners.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Raises difficulty every LevelSecondsTickWait seconds of unpaused time and reports the level.
/// </summary>
public class DifficultyManager : MonoBehaviour {

	private static DifficultyManager s_instance = null;

	public delegate void OnLevelChanged (int level);
	public OnLevelChanged onLevelChanged;


	protected GameManager m_gameManager {
		get {
			return GameManager.GetInstance();
		}
	}

	public static DifficultyManager GetInstance() {
		return s_instance;
	}

	/// <summary>
	/// At a 0.02 s fixed step, this is 400 unpaused fixed updates per level.
	/// </summary>
	public int LevelSecondsTickWait { get { return 8; } }

	private int DefaultMillisecondsBetweenSpawns { get { return 2500; } }
	private int m_milliecondsBetweenSpawns = 0;
	public int MilliecondsBetweenSpawns {
		get { return m_milliecondsBetweenSpawns; }
		private set { m_milliecondsBetweenSpawns = value; }
	}

	private int MinMillisecondsBetweenSpawns { get { return 1200; } }
	public int SpawnMSPerTick { get { return 50; } }

	public int SecondsBeforeStartingPowerUps { get { return 5; } }
	public int SecondsBeforeStartingDeathCircles { get { return 5; } }

	float DefaultChanceOfDeathCircle { get { return 5.0f; } }
	float MaxDeathCircleChance { get { return 15.0f; } }
	public float DeathPerTick { get { return 1.0f; } }

	private float m_chanceOfDeathCircle = 0.0f;
	public float ChanceOfDeathCircle {
		get { return m_chanceOfDeathCircle; }
		private set { m_chanceOfDeathCircle = value; }
	}

	float DefaultOverallGameSpeed = 0.9f;
	public float SpeedPerTick { get { return 0.15f; } }

	private float m_overallGameSpeed = 0.0f;
	public float OverallGameSpeed {
		get { return m_overallGameSpeed; }
		private set { m_overallGameSpeed = value; }
	}

	void Awake ()
	{
		if (!s_instance) {
			s_instance = this;
		}
	}

	void Start () {

		m_gameManager.OnGamePausedEvent += Pause;
	}

	public void Begin()
	{
		// Values at level 1: 2500 ms between spawns, a 5 percent death chance and speed 0.9.
		MilliecondsBetweenSpawns = DefaultMillisecondsBetweenSpawns;
		ChanceOfDeathCircle = DefaultChanceOfDeathCircle;
		OverallGameSpeed = DefaultOverallGameSpeed;
		m_currentLevel = 1;

		if(onLevelChanged != null) {
			onLevelChanged.Invoke(m_currentLevel);
		}

		StartCoroutine (IncreaseDifficulty ());
	}

	public void End()
	{
		StopAllCoroutines ();
	}

	IEnumerator IncreaseDifficulty()
	{
		TimeSpan timeNow = new TimeSpan (0);
		TimeSpan nextLevelTime = timeNow.Add (new TimeSpan (0, 0, 0, LevelSecondsTickWait));

		while (true) {

			if (!m_pause) {

				// Unlike the spawner's clock, this one is not scaled by game speed, so levels
				// follow unpaused fixed-step time.
				TimeSpan deltaTime = new TimeSpan (0, 0, 0, 0, (int)(1000.0f * Time.fixedDeltaTime));

				timeNow = timeNow.Add (deltaTime);
		
				if (timeNow >= nextLevelTime) {

					MilliecondsBetweenSpawns -= SpawnMSPerTick;

					if (MilliecondsBetweenSpawns < MinMillisecondsBetweenSpawns) {
						// Losing 50 ms per level-up reaches the 1200 ms floor after 26 level-ups,
						// at level 27.
						MilliecondsBetweenSpawns = MinMillisecondsBetweenSpawns;
					}

					ChanceOfDeathCircle += DeathPerTick;

					if (ChanceOfDeathCircle > MaxDeathCircleChance) {
						// Gaining one point per level reaches the 15 percent cap at level 11.
						ChanceOfDeathCircle = MaxDeathCircleChance;
					}

					// Speed has no cap: level 5 runs at 0.9 + 4 × 0.15 = 1.5.
					OverallGameSpeed += SpeedPerTick;

					nextLevelTime = timeNow.Add (new TimeSpan (0, 0, 0, LevelSecondsTickWait));

					m_currentLevel++;

                    // Once the threshold level is reached, the achievement is posted again on each
                    // later level-up.
                    if (m_gameManager.Kind == GameManager.kind.Timed && m_currentLevel >= 25)
                    {
                        GoogleGamePlugin.GetInstance().PostAchievement(
                             "TIMED_LEVEL_ACHIEVEMENT_ID",
                             100);

                    }

                    if (m_gameManager.Kind == GameManager.kind.Survival && m_currentLevel >= 20)
                    {
                        GoogleGamePlugin.GetInstance().PostAchievement(
                        "SURVIVAL_LEVEL_ACHIEVEMENT_ID",
                        100);
                    }

                     
                    if (onLevelChanged != null) {
						onLevelChanged.Invoke(m_currentLevel);
					}
				}
			}

			yield return new WaitForFixedUpdate ();
		}
	}

	private int m_currentLevel = 0;
	public int CurrentLevel {
		get { return m_currentLevel; }
	}

	bool m_pause = false;
	void Pause (bool paused) {
		m_pause = paused;
	}


	public float ChanceOfPowerUp (GameManager.kind gameKind)
	{
		// Both game kinds get 20, which the spawner compares against a roll of 0 to 99, so a
		// power-up passes on 20 of 100 rolls.
		if (gameKind == GameManager.kind.Timed)
			return 20.0f;

		return 20.0f;
	}

	public void OnDestroy ()
	{
		m_gameManager.OnGamePausedEvent -= Pause;
	}

}
