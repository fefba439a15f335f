/*
 * A persistent singleton that owns the music AudioSource and glides its pitch toward a target over
 * 20 frames. SetPitch stops any running glide before starting a new one, so only one changes the
 * pitch at a time.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

	private static SoundManager s_instance;

	private AudioSource m_gameMusicSource;

	public static SoundManager GetInstance() {

		return s_instance;
	
	}

	/// <summary>
	/// A second instance does not replace the first; it is destroyed, so only one plays music.
	/// </summary>
	private void Awake() {

		if (false == s_instance) {

			s_instance = this;

		} else {

			Destroy (this.gameObject);
			return;

		}

		// Only the instance that was kept survives scene loads.
		DontDestroyOnLoad (this.gameObject);

		m_gameMusicSource = GetComponent<AudioSource>();
	}

	public void SetPitch(float speedModifier) {

		StopCoroutine("SpeedSound");

		StartCoroutine("SpeedSound", speedModifier);

	}

	/// <summary>
	/// Moves by one twentieth of the starting gap each frame: going from 1 to 1.5 steps by 0.025.
	/// The last line snaps away float drift. A zero gap skips the loop.
	/// </summary>
	private IEnumerator SpeedSound(float finalPitch) {

		float diff = finalPitch - m_gameMusicSource.pitch;

		float diffRemaining = Mathf.Abs(diff);

		float iterationsNumber = 20;

		while(diffRemaining > 0) {

			m_gameMusicSource.pitch += (diff / iterationsNumber);

			diffRemaining -= Mathf.Abs(diff) / iterationsNumber;

			yield return null;

		}

		m_gameMusicSource.pitch = finalPitch;

	}

}
