/*
 * Keeps a circle's sprite and bubble animation in step with the Circle component on the same
 * object, the skin controller and the game's pause state. Awake wires the Circle's state and shake
 * events. Each state picks a default, selected or frozen sprite and either plays or pauses the
 * animation, and death circles use the death variants. The skin and pause subscriptions are
 * removed in OnDestroy.
 */
using UnityEngine;

public class CircleView : MonoBehaviour
{
	[SerializeField] private bool m_isDeath;
	[SerializeField] protected SpriteRenderer m_spriteRenderer = null;
	[SerializeField] private BubbleAnimation m_bubbleAnimation = null;

	SkinController m_skinController { get { return SkinController.GetInstance (); } }
	public SpriteRenderer SpriteRender { get { return m_spriteRenderer; } }

	protected Circle m_circle;

	protected virtual void Awake ()
	{
		// Subscribed in Awake and unsubscribed in OnDestroy.
		m_skinController.OnSpriteChanged += ChangeSprite;

		m_circle = GetComponent<Circle> ();

		m_bubbleAnimation.Setup ();

		// Dead only pauses the animation and leaves the current sprite in place.
		m_circle.OnStateChanged += currentState =>
		{
			switch (currentState) {
                case Circle.state.Free:
					PlayAnimation();
					SetDefaultSprite();
					break;
                case Circle.state.Locked:
					PlayAnimation();
					SetSelectedSprite();
					break;
                case Circle.state.Controlling:
					PlayAnimation();
					SetSelectedSprite();
					break;
                case Circle.state.Frozen:
					PauseAnimation();
					SetFrozenSprite();
					break;
                case Circle.state.Dead:
					PauseAnimation();
					break;
			}
		};

		m_circle.OnShake += () => {
			m_bubbleAnimation.Shake();
		};
	}

	void ChangeSprite () {

		// A skin change sets the default sprite whatever state the circle is in, making the same
		// choice as SetDefaultSprite.
		m_spriteRenderer.sprite = m_skinController.GetSprite (m_isDeath ? SkinController.spriteKind.Death : SkinController.spriteKind.Normal);
	}

	void Start () {
		GameManager.GetInstance().OnGamePausedEvent += PausedGame;
	}


	void SetDefaultSprite ()
	{
		m_spriteRenderer.sprite = m_isDeath ? m_skinController.GetSprite (SkinController.spriteKind.Death) : m_skinController.GetSprite (SkinController.spriteKind.Normal);
	}

	void SetSelectedSprite ()
	{
		m_spriteRenderer.sprite = m_isDeath ? m_skinController.GetSprite (SkinController.spriteKind.DeathSelected) : m_skinController.GetSprite (SkinController.spriteKind.Selected);
	}

	void SetFrozenSprite ()
	{
		// Frozen uses one sprite for normal and death circles alike.
		m_spriteRenderer.sprite = m_skinController.GetSprite (SkinController.spriteKind.Frozen);
	}


	void PlayAnimation ()
	{
		// Play is not called again while the animation is already playing.
		if (!m_bubbleAnimation.IsPlaying ())
			m_bubbleAnimation.Play ();
	}

	void PauseAnimation ()
	{
		m_bubbleAnimation.StopShake ();
		m_bubbleAnimation.Pause ();
	}

	void PausedGame (bool paused) {
		if (paused) {
			PauseAnimation ();
		} else {
			// Resuming plays the animation whatever state the circle is in.
			PlayAnimation ();
		}
	}

	protected virtual void OnDestroy () {
		m_skinController.OnSpriteChanged -= ChangeSprite;
		GameManager.GetInstance().OnGamePausedEvent -= PausedGame;
	}
}
