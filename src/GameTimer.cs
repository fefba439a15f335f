/*
 * Counts a one-minute round down in fixed-update steps and calls GameManager.TimeEnded once it
 * reaches zero. From 10 seconds left the text turns red and pulses. GameManager's pause event sets
 * a flag that freezes the countdown without stopping the coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour
{
	[SerializeField]
	private Text
		timerText;

	[SerializeField]
	private PulsingAnimation
		m_timePulsing;

	private int
		m_timeToPulse = 10;

	private bool
		m_pause;

	private System.TimeSpan
		m_timeUp;

	private GameManager
		m_gameManager {
		get { return GameManager.GetInstance (); }
	}


	private void Start ()
	{
		m_gameManager.OnGamePausedEvent += Pause;
	}

	public void StartTimer ()
	{
		m_timeUp = new System.TimeSpan (0, 1, 0);
		StartCoroutine (TimerRoutine ());
	}

	public void StopTimer ()		
	{
		StopAllCoroutines ();
		StopPusling ();
	}

	private void Pause (bool pause)
	{
		m_pause = pause;
	}

	public void AddTime (int seconds)
	{
		// A revive granted with at most one second left also posts an achievement. Pulsing stops
		// only if the new total exceeds 10 seconds.
		if (m_timeUp.TotalSeconds <= 1)
			GoogleGamePlugin.GetInstance ().PostAchievement ("ACHIEVEMENT_SECOND_CHANCE_ID", 100f);

		m_timeUp += new System.TimeSpan (0, 0, seconds);
		if (m_timeUp.TotalSeconds > m_timeToPulse)
			StopPusling ();
	}

	public void RestartTimer ()
	{
		StartCoroutine (TimerRoutine ());
	}

	private IEnumerator TimerRoutine ()
	{
		timerText.text = Mathf.Max ((int)(m_timeUp.TotalSeconds), 0) + "\n" + Localization.CurrentLanguage.GetString ("TIME");

		while (m_timeUp.TotalSeconds > 0) {

			if (!m_pause) {
				if (m_timeUp.TotalSeconds <= m_timeToPulse) {
					StartPulsing ();
				}

				// Each step subtracts fixedDeltaTime in whole milliseconds, for example 0.02
				// becomes 20 ms.
				System.TimeSpan deltaTime = new System.TimeSpan (0, 0, 0, 0, (int)(1000f * Time.fixedDeltaTime));
				m_timeUp -= deltaTime;

				// The cast truncates, so 9.98 s shows 9, and Max hides a negative remainder left
				// by the last step.
				timerText.text = Mathf.Max ((int)(m_timeUp.TotalSeconds), 0) + "\n" + Localization.CurrentLanguage.GetString ("TIME");
			}

			yield return new WaitForFixedUpdate ();
		}


		m_gameManager.TimeEnded ();
	}

	private void StartPulsing ()
	{
		timerText.color = Color.red;
		m_timePulsing.Pulse ();
	}

	private void StopPusling ()
	{
		timerText.color = Color.white;
		m_timePulsing.StopPulse ();
	}

	public void OnDestroy ()
	{
		m_gameManager.OnGamePausedEvent -= Pause;
	}
}
