/*
 * Spawns pooled circles along the top edge of a spawn area on a game-time clock and tracks the
 * live ones. Awake builds the normal and death pools, and Start hooks the spawn-bar, power-up
 * reset and pause events. StartSpawn fixes the spawn line and runs the Spawner coroutine until
 * StopSpawn stops it and kills the tracked circles. Each spawn picks, in priority order, a pending
 * special power-up, a death circle, a new regular power-up or a plain circle worth 1 or 2 points.
 * Only one regular power-up is held in m_activePowerUp at a time, and its reset event clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CircleSpawner : MonoBehaviour
{
	private static CircleSpawner s_instance = null;

	[SerializeField] private PowerUp[] m_powerUps = null;
	[SerializeField] private PowerUp m_survivalSpecialPowerUp = null;
	[SerializeField] private PowerUp m_timedSpecialPowerUp = null;

	[SerializeField] private GameObject m_circlePrefab = null;
	[SerializeField] private List<Circle> m_circlePreList = null;

	[SerializeField] private GameObject m_deathCirclePrefab = null;
	[SerializeField] private List<Circle> m_deathCirclePreList = null;

	[SerializeField] private RectTransform m_spawnArea = null;
	[SerializeField] private Transform m_powerUpParent = null;

	private Pool<Circle> m_circlePool = null;
	private Pool<Circle> m_deathCirclePool = null;
	private Pool<Circle> m_lifeCirclePool = null;

	private GameManager m_gameManager { get { return GameManager.GetInstance (); } }
	private DifficultyManager m_difficultManager { get { return DifficultyManager.GetInstance (); } }
	private GameStats m_gameStats { get { return GameStats.GetInstance (); } }

	private Vector2 m_spawnPointStart;
	private Vector2 m_spawnPointEnd;

	private List<Circle> m_circles = new List<Circle> ();
	private PowerUp m_activePowerUp;
	/// <summary>
	/// Set by the spawn-bar event so that the next spawn carries SpecialPowerUp; it is cleared once
	/// used.
	/// </summary>
	private bool m_specialPowerUpNext = false;

	private Transform m_transform = null;

	public static CircleSpawner GetInstance ()
	{
		return s_instance;
	}

	public List<Circle> Circles { get { return m_circles; } }
	public bool Paused { get { return m_paused; } }

	private PowerUp SpecialPowerUp {
		get {
			if (m_gameManager.Kind == GameManager.kind.Timed)
				return m_timedSpecialPowerUp;

			return m_survivalSpecialPowerUp;
		}
	}

	void Awake ()
	{
		if (!s_instance) {
			s_instance = this;
		}

		m_transform = this.transform;
		m_circlePool = Pool<Circle>.CreatePool(m_circlePreList, m_circlePrefab, m_transform);
		m_deathCirclePool = Pool<Circle>.CreatePool(m_deathCirclePreList, m_deathCirclePrefab, m_transform);
	}

	void Start ()
	{
		m_gameStats.onSpawnBarFilled += SetToSpawnLifeBubble;


		foreach (PowerUp powerUp in m_powerUps) {
			powerUp.OnPowerUpReset += DisableActivePowerUp;
		}

		m_gameManager.OnGamePausedEvent += Pause;
	}


	public bool CheckIfPowerUpActive (Type type)
	{
		// Matches the exact runtime type, so a subclass of the given type does not count.
		return m_activePowerUp != null && m_activePowerUp.IsRunning && m_activePowerUp.GetType ().Equals (type);
	}

	public void StartSpawn ()
	{
		// Both spawn points share this y, the top edge of the spawn area measured in its parent's
		// space. The x values span the rect's own xMin to xMax, so the later Random.Range for y
		// always returns this value.
		float spawnAreaAtPositionY = m_spawnArea.transform.localPosition.y + m_spawnArea.rect.yMax;

		m_spawnPointStart = new Vector2 (m_spawnArea.rect.xMin, spawnAreaAtPositionY);
		m_spawnPointEnd = new Vector2 (m_spawnArea.rect.xMax, spawnAreaAtPositionY);

		m_paused = false;
		m_specialPowerUpNext = false;

		StartCoroutine (Spawner ());
	}

	bool m_paused = false;
	void Pause (bool pause)
	{
		m_paused = pause;
	}


	public void ClearActiveCircles ()
	{
		// Walks backwards so the loop stays valid if KillCircle removes entries from m_circles;
		// Clear then empties whatever remains.
		for (int i = m_circles.Count - 1; i >= 0; i--) {
			m_circles [i].KillCircle ();
		}

		m_circles.Clear ();
	}

	public void StopSpawn ()
	{
		// Stops Spawner before clearing, so no new circle is added after the list is emptied.
		StopAllCoroutines ();
		ClearActiveCircles ();
	}

	void SetToSpawnLifeBubble ()
	{
		m_specialPowerUpNext = true;
	}


	IEnumerator Spawner ()
	{
		yield return null;

		TimeSpan nexSpawnTime = new TimeSpan (0);
		TimeSpan timeNow = new TimeSpan (0);

		TimeSpan powerUpStart = new TimeSpan (0,0,0,m_difficultManager.SecondsBeforeStartingPowerUps);
		TimeSpan deathCircleStart = new TimeSpan (0,0,0,m_difficultManager.SecondsBeforeStartingDeathCircles);

		int prevPowerUp = -1;

		float previousX = 0.0f;

		while (true) {
			if (!Paused) {

				// Game time advances by the fixed step scaled by speed and is truncated to whole
				// milliseconds. A 0.02 s step at speed 0.9 with modifier 1 adds 18 ms, so a 2500
				// ms gap takes about 139 fixed updates. While paused, the clock does not advance.
				TimeSpan deltaTime = new TimeSpan (0, 0, 0, 0, (int)(1000.0f * Time.fixedDeltaTime * (m_difficultManager.OverallGameSpeed * m_gameManager.SpeedModifier)));

				timeNow = timeNow.Add (deltaTime);

				// nexSpawnTime starts at zero, so the first unpaused step spawns at once.
				if (timeNow >= nexSpawnTime) {
		
					float x = 0.0f;

					// Redraws until x is more than 100 units from the previous spawn. previousX
					// starts at 0, so the first x also avoids the range -100 to 100.
					do {
						x = UnityEngine.Random.Range (m_spawnPointStart.x, m_spawnPointEnd.x);
					} while (x >= previousX - 100.0f && x <= previousX + 100.0f);
		
					previousX = x;

					float y = UnityEngine.Random.Range (m_spawnPointStart.y, m_spawnPointEnd.y);

					Vector3 spawnPosition = new Vector3 (x, y);

					bool doublePoints = CheckIfPowerUpActive (typeof(DoublePoints));

					// Range(0,100) on ints yields 0..99 and the test uses <, so a chance of 5
					// passes on 5 of 100 rolls.
					bool maySpawnDeathCircle = timeNow >= deathCircleStart && UnityEngine.Random.Range (0, 100) < m_difficultManager.ChanceOfDeathCircle;
					// A regular power-up is only considered while none is held.
					bool maySpawnPoweUp = timeNow >= powerUpStart && UnityEngine.Random.Range (0, 100) < m_difficultManager.ChanceOfPowerUp(m_gameManager.Kind) && m_activePowerUp == null;

					// The special power-up skips both time gates and the held-power-up check.
					if (m_specialPowerUpNext) {
						SpawnCirclePowerUpAtLocation (spawnPosition, SpecialPowerUp);
						m_specialPowerUpNext = false;

					} else if (maySpawnDeathCircle) {
						SpawnDeathCircleAtLocation (spawnPosition);

					} else if (maySpawnPoweUp) {
		
						int powerUpIndex = -1;

						// Never repeats the previous power-up, unless m_powerUps holds a single
						// entry.
						do {
							powerUpIndex = UnityEngine.Random.Range (0, m_powerUps.Length);
						} while (powerUpIndex == prevPowerUp && m_powerUps.Length > 1);

						prevPowerUp = powerUpIndex;
		
						// Held until its OnPowerUpReset event calls DisableActivePowerUp; until
						// then, no further regular power-up spawns.
						m_activePowerUp = m_powerUps [powerUpIndex];
						SpawnCirclePowerUpAtLocation (spawnPosition, m_activePowerUp);

					} else {
						SpawnCircleAtLocation (spawnPosition, doublePoints ? 2 : 1);
					}

					// The gap is read fresh on each spawn, so DifficultyManager's shrinking
					// interval applies from the next spawn on.
					nexSpawnTime = timeNow.Add (new TimeSpan (0, 0, 0, 0, m_difficultManager.MilliecondsBetweenSpawns));
				}
			}

			yield return new WaitForFixedUpdate ();
		}
	}

	void DisableActivePowerUp ()
	{
		m_activePowerUp = null;
	}

	public void SpawnCircleAtLocation (Vector2 spawnPosition, int points, bool shake = false)
	{
		Circle circle = SpawnCircle (m_circlePool, spawnPosition, points);

		if (shake) {
			circle.Shake ();
		}
	}

	public void SpawnCirclePowerUpAtLocation (Vector2 spawnPosition, PowerUp powerUp)
	{
		// Power-up circles carry 0 points and receive their power-up after the common setup.
		Circle circle = SpawnCircle (m_circlePool, spawnPosition, 0);
		circle.SetupPowerUp (powerUp);
	}

	public void SpawnDeathCircleAtLocation (Vector2 spawnPosition)
	{
		SpawnCircle (m_deathCirclePool, spawnPosition, 0);
	}


	Circle SpawnCircle (Pool<Circle> pool, Vector2 spawnPosition, int points)
	{
		// Each spawned circle stays tracked in m_circles until Remove or ClearActiveCircles.
		Circle circle = pool.GetObject ();

		m_circles.Add (circle);

		circle.Setup (points, spawnPosition);

		bool doubleActive = false;

		// Any running DoublePoints, including a subclass, turns the effect on for the new circle.
		if (m_activePowerUp != null && m_activePowerUp.IsRunning && m_activePowerUp is DoublePoints) {
			doubleActive = true;
		}

		circle.SetDoublePointsEffect(doubleActive);
	
		return circle;
	}



	public void Remove (Circle circle)
	{
		if (m_circles.Contains (circle))
			m_circles.Remove (circle);

		// Returns the circle to m_circlePool whether or not it was tracked.
		m_circlePool.DeactiveFromPool (circle);
	}

	public void OnDestroy ()
	{
		m_gameStats.onSpawnBarFilled -= SetToSpawnLifeBubble;

		foreach (PowerUp powerUp in m_powerUps) {
			powerUp.OnPowerUpReset -= DisableActivePowerUp;
		}

		m_gameManager.OnGamePausedEvent -= Pause;
	}

}
