/*
 * Spawns pooled circles along the top edge of a rect at a fixed period, starting one second after
 * Awake. A coroutine advances its own clock by the fixed timestep on each physics step while
 * unpaused. Each spawned circle is registered with the background controller and unregistered when
 * handed back through Remove.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SimpleCircleSpawner : MonoBehaviour {

	// spawn period
	[SerializeField]
	private int m_spawnMS;

	// pool
	[SerializeField]
	private GameObject m_circlePrefab;
	[SerializeField]
	private List<SimpleCircle> m_circlePreList;

	private Pool<SimpleCircle> m_circlePool;

	[SerializeField]
	private RectTransform m_spawnArea;

	private Vector2 m_spawnPointStart;
	private Vector2 m_spawnPointEnd;

	private bool m_paused;

	private BackgroundController m_backgroundController {

		get {

			return BackgroundController.GetInstance();

		}

	}

	private void Awake() {

		m_circlePool = Pool<SimpleCircle>.CreatePool(m_circlePreList, m_circlePrefab, transform);

		Invoke ("StartSpawn", 1f);

	}

	public void StartSpawn() {

		// The spawn line is the rect's top edge shifted by the area's local y. Start and end share
		// that y, so the later y roll always returns it.
		float y = m_spawnArea.transform.localPosition.y + m_spawnArea.rect.yMax;
		m_spawnPointStart = new Vector2(m_spawnArea.rect.xMin, y);
		m_spawnPointEnd = new Vector2(m_spawnArea.rect.xMax, y);

		StartCoroutine(Spawner());

	}

	private IEnumerator Spawner() {

		yield return null;

		// The clock and the first deadline both start at zero, so the first unpaused step spawns
		// at once.
		TimeSpan nexSpawnTime = new TimeSpan(0);
		TimeSpan timeNow = new TimeSpan(0);

		float previousX = 0f;

		while(true) {

			if (false == m_paused) {

				// Milliseconds are truncated to an int. A 0.02s fixed step adds about 20ms, so a
				// 500ms period spawns roughly every 25 steps.
				TimeSpan deltaTime = new TimeSpan(0, 0, 0, 0, (int)(1000f * UnityEngine.Time.fixedDeltaTime));

				timeNow = timeNow.Add(deltaTime);

				if (timeNow >= nexSpawnTime) {

					float x = 0f;

					// Rerolls until x lies more than 100 units from the previous spawn on either
					// side. previousX starts at 0, so the first x avoids -100 to 100.
					do { 

						x = UnityEngine.Random.Range(m_spawnPointStart.x, m_spawnPointEnd.x);

					} while(
						(x >= previousX - 100f)
						&& (x <= previousX + 100f)
					);

					previousX = x;

					float y = UnityEngine.Random.Range(m_spawnPointStart.y, m_spawnPointEnd.y);

					Vector3 spawnPosition = new Vector3(x, y);
					this.SpawnCircleAtLocation(spawnPosition);

					nexSpawnTime = timeNow.Add(new TimeSpan(0, 0, 0, 0, m_spawnMS));

				}

			}

			// Waiting for the fixed update keeps the loop in step with the fixed-timestep clock.
			yield return new WaitForFixedUpdate();

		}

	}

	private void SpawnCircleAtLocation(Vector3 spawnPosition) {

		SimpleCircle circle = m_circlePool.GetObject();
		circle.Setup(spawnPosition, this);

		m_backgroundController.AddActiveCircle(circle);

	}

	/// <summary>
	/// Returns the circle to the pool and drops it from the background's active set.
	/// </summary>
	public void Remove(SimpleCircle circle) {

		m_circlePool.DeactiveFromPool(circle);

		m_backgroundController.RemoveActiveCircle(circle);
	}

	/// <summary>
	/// Pausing freezes the internal clock, so the pending delay resumes where it stopped.
	/// </summary>
	public void Pause(bool pause) {

		m_paused = pause;

	}

}
