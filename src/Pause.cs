using UnityEngine;

/// <summary>
/// Overlay shown while the game is paused; its Resume button is GameManager.PauseButton and its
/// Menu button GameManager.ReturnMenu.
/// </summary>
public class Pause : MonoBehaviour
{
	[SerializeField]
	private GameObject
		m_pauseGroup;

	public void ShowPause ()
	{
		m_pauseGroup.SetActive (true);
	}

	public void DismissPause ()
	{
		m_pauseGroup.SetActive (false);
	}
}
