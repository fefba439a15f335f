/*
 * Keeps one background controller that survives scene loads. It tints the camera, remembers a
 * sprite color for the moving circles it tracks, and pauses or resumes those circles together with
 * their spawners. Circles join through AddActiveCircle and leave through RemoveActiveCircle, and a
 * circle that joins takes the current painted or unpainted look at once. Later Paint, Unpaint and
 * Pause calls reach every registered circle. Listeners to OnColorChanged get the raw color, while
 * the camera gets a darker mix of it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BackgroundController : MonoBehaviour
{
	private static BackgroundController s_instance;

	[SerializeField] private Camera m_camera;

	[SerializeField] private SimpleCircleSpawner[] m_simpleSpawners;

	private List<SimpleCircle> m_activeCircles;

	private Color m_backgroundColor = Color.black;

	private bool m_isPainted;

	private Color m_spriteColor;

	private int index;

	public delegate void onColorChanged (Color color);
	public onColorChanged OnColorChanged;

	public static BackgroundController GetInstance ()
	{
		return s_instance;
	}

	void Awake ()
	{
		// Only the first instance is stored as the shared one, given the circle list and kept
		// across scene loads.
		if (!s_instance) {
			s_instance = this;
			m_activeCircles = new List<SimpleCircle> ();
			DontDestroyOnLoad (gameObject);
		}
	}

	public void PaintBackgroundColor (Color color)
	{
		m_backgroundColor = color;
		// The camera gets a quarter of the color mixed over black. For example, (0.8, 0.4, 0)
		// becomes (0.2, 0.1, 0), and an opaque input keeps alpha 1.
		m_camera.backgroundColor = (Color.black + (Color.black + color) * 0.5f) * 0.5f;

		if (OnColorChanged != null) {
			OnColorChanged (color);
		}
	}

	public Color BackgroundColor ()
	{
		return m_backgroundColor;
	}

	public void AddActiveCircle (SimpleCircle circle)
	{
		m_activeCircles.Add (circle);
		if (m_isPainted) {
			circle.Paint (m_spriteColor);
		} else {
			circle.Unpaint ();
		}
	}

	public void RemoveActiveCircle (SimpleCircle circle)
	{
		m_activeCircles.Remove (circle);
	}

	public void Paint (Color color)
	{
		// Unpaint runs first, so every circle is reset before the new color is applied.
		Unpaint ();
		m_isPainted = true;
		m_spriteColor = color;
		foreach (SimpleCircle circle in m_activeCircles) {
			circle.Paint (color);
		}
	}

	public void Unpaint ()
	{
		m_isPainted = false;
		foreach (SimpleCircle circle in m_activeCircles) {
			circle.Unpaint ();
		}

	}

	public void Pause (bool pause)
	{
		foreach (var spawner in m_simpleSpawners) {
			spawner.Pause (pause);
		}

		// Pausing stops both the circles' animations and their movement flags, and resuming turns
		// both back on.
		if (pause) {
			PauseAnimation ();

			foreach (var circle in m_activeCircles) {
				circle.IsMoving = false;
			}
		} else {
			PlayAnimation ();

			foreach (var circle in m_activeCircles) {
				circle.IsMoving = true;
			}

		}
	}

	public void Flash ()
	{
		// Tweens the camera to white over 0.3 s and back again with a two-loop yoyo, so it ends
		// where it started.
		m_camera.DOColor (Color.white, 0.3f). SetEase (Ease.InQuint).SetLoops (2, LoopType.Yoyo);
	}

	private void PlayAnimation ()
	{
		foreach (var circle in m_activeCircles) {
			circle.PlayAnimation ();
		}
	}

	private void PauseAnimation ()
	{
		foreach (var circle in m_activeCircles) {
			circle.PauseAnimation ();
		}
	}
}
