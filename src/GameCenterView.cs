/*
 * Shows or hides the leaderboard panel root and forwards its buttons to the plugin's leaderboard
 * and achievement screens.
 */
using UnityEngine;

public class GameCenterView : MonoBehaviour
{
	[SerializeField] private GameObject m_gameCenterRoot= null;

	public void Show () {
		m_gameCenterRoot.SetActive (true);
	}

	public void Hide () {
		m_gameCenterRoot.SetActive (false);
	}

	public void ShowGCLeaderboard () {
        GoogleGamePlugin.GetInstance().ShowLb();
    }

    public void ShowGCAchievment() {
        GoogleGamePlugin.GetInstance().ShowAchiv();
       
    }
}
