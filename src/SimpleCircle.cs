/*
 * A pooled bubble that rises on its own once Setup activates it, wearing the skin controller's
 * simple sprite. Setup starts MoveCircle, which climbs while IsMoving is true. KillCircle
 * deactivates the bubble and hands it back to its SimpleCircleSpawner. Paint and Unpaint tint it
 * relative to the colour read in Awake.
 */
using UnityEngine;
using System.Collections;

public class SimpleCircle : MonoBehaviour
{
	[SerializeField] private SpriteRenderer m_renderer = null;
	[SerializeField] private BubbleAnimation m_bubbleAnimation = null;

	[SerializeField] private float m_speed = 1.0f;

	CanvasSettings m_canvasSettings { get { return CanvasSettings.GetInstance(); } }
	SkinController m_skincontroller { get { return SkinController.GetInstance(); } }

	Color m_originalColor;

	Transform m_transform;

	private SimpleCircleSpawner m_circleSpawner;


	public float Speed { get {

			return m_canvasSettings.Convert (m_speed);

		} }

	public Vector3 Position { get { return m_transform.position; } }

	private bool m_moving = false;
	public bool IsMoving { 
		get { return m_moving;	}
		set { m_moving = value; }
	}


	void Awake ()
	{
		m_transform = this.transform;
		m_bubbleAnimation.Setup ();

		m_originalColor = m_renderer.color;

	}

	void Start () {

		m_skincontroller.OnSpriteChanged += ChangeSprite;

	}

	public void Setup (Vector3 spawnPosition, SimpleCircleSpawner circleSpanwer)
	{
		gameObject.SetActive (true);
		ChangeSprite ();

		PlayAnimation ();

		m_circleSpawner = circleSpanwer;

		m_moving = true;

		// Placed in local space, while MoveCircle later writes world positions through
		// SetPosition.
		m_transform.localPosition = spawnPosition;
			
		StartCoroutine (MoveCircle ());
	}

	IEnumerator MoveCircle ()
	{
		while (true) {

			// Clearing IsMoving holds the circle still without ending the coroutine.
			if (IsMoving) {
				Vector3 direction = new Vector3 (0, 0.1f, 0);

				// Rises 0.1 × Speed world units per fixed update, where Speed is m_speed converted
				// to canvas units.
				Vector3 newPosition = Position + direction * Speed;

				SetPosition (newPosition);
			}

			yield return new WaitForFixedUpdate ();
		}
	}


	public void SetPosition (Vector2 position) {
		m_transform.position = position;
	}

	public void KillCircle ()
	{
		gameObject.SetActive (false);

		PauseAnimation ();

		m_circleSpawner.Remove (this);

		StopAllCoroutines ();
	}


	void ChangeSprite () {

		m_renderer.sprite = m_skincontroller.GetSprite (SkinController.spriteKind.Simple);
	}

	public void PlayAnimation ()
	{
		if (!m_bubbleAnimation.IsPlaying ())
			m_bubbleAnimation.Play ();
	}

	public void PauseAnimation ()
	{
		m_bubbleAnimation.Pause ();
	}

	public void Paint (Color color)
	{
		// Averages the two colours: white painted red gives (1, 0.5, 0.5, 1).
		m_renderer.color = (m_originalColor + color) * 0.5f;
	}

	public void Unpaint ()
	{
		m_renderer.color = m_originalColor;
	}

	void OnDestroy () {

		m_skincontroller.OnSpriteChanged -= ChangeSprite;
	}
}
