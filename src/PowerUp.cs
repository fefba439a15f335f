using UnityEngine;
using System.Collections;

/// <summary>
/// A power-up a circle carries. Its icon shows on the circle until the circle is taken; then its
/// effect runs for m_duration seconds of unpaused game time and the background circles take its
/// colour. ResetPowerUp ends it and tells the spawner it may offer another.
/// </summary>
public abstract class PowerUp : MonoBehaviour
{
	public delegate void onPowerUpReset ();
	public event onPowerUpReset OnPowerUpReset;

	[SerializeField]
	protected float m_duration = 5f;
	[SerializeField]
	protected Color m_color = Color.white;
	[SerializeField]
	protected GameObject m_icon;

	// The power-up whose colour the background circles show: only it takes the colour away.
	private static PowerUp s_painting;

	private bool m_running;
	private bool m_paused;

	// Where the circle carrying the icon was when it was taken.
	protected Vector3 m_pickUpPosition;

	protected GameManager m_gameManager { get { return GameManager.GetInstance (); } }
	protected CircleSpawner m_circleSpawner { get { return CircleSpawner.GetInstance (); } }
	protected BackgroundController m_backgroundController { get { return BackgroundController.GetInstance (); } }

	public bool IsRunning {
		get { return m_running; }
	}

	void Start ()
	{
		m_gameManager.OnGamePausedEvent += Pause;
		m_gameManager.OnGameEndedEvent += ResetPowerUp;
	}

	public void SetParent (Transform parent)
	{
		m_icon.transform.SetParent (parent, false);
		m_icon.transform.localPosition = Vector3.zero;
		m_icon.SetActive (true);
	}

	public void PickUp ()
	{
		m_pickUpPosition = m_icon.transform.position;
		TakeIconBack ();

		m_running = true;
		s_painting = this;
		m_backgroundController.Paint (m_color);
		StartEffect ();

		StartCoroutine (Run ());
	}

	public void ResetPowerUp ()
	{
		StopAllCoroutines ();
		TakeIconBack ();

		if (m_running) {
			m_running = false;
			if (s_painting == this)
				m_backgroundController.Unpaint ();
			EndEffect ();
		}

		if (OnPowerUpReset != null)
			OnPowerUpReset ();
	}

	protected abstract void StartEffect ();

	protected virtual void EndEffect ()
	{
	}

	// Called each unpaused fixed step while the effect runs.
	protected virtual void Step ()
	{
	}

	private IEnumerator Run ()
	{
		float time = 0f;

		while (time < m_duration) {
			// Waits first: the circles taking the power-up are still on the field during PickUp.
			yield return new WaitForFixedUpdate ();

			if (!m_paused) {
				time += Time.fixedDeltaTime;
				Step ();
			}
		}

		ResetPowerUp ();
	}

	private void TakeIconBack ()
	{
		m_icon.SetActive (false);
		m_icon.transform.SetParent (transform, false);
	}

	private void Pause (bool paused)
	{
		m_paused = paused;
	}

	void OnDestroy ()
	{
		m_gameManager.OnGamePausedEvent -= Pause;
		m_gameManager.OnGameEndedEvent -= ResetPowerUp;
	}
}
