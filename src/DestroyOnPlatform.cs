/*
 * Removes its whole GameObject on wake when running on the set platform.
 */
using UnityEngine;

public class DestroyOnPlatform : MonoBehaviour {
  [SerializeField]
  RuntimePlatform m_platform;

	void Awake() {
    if (Application.platform == m_platform) {
      Destroy(gameObject);
    }
  }
}
