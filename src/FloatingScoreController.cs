/*
 * Singleton that pops a pooled floating score label at a given position, handing each label its
 * points and the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatingScoreController : MonoBehaviour {
  private static FloatingScoreController s_instance;
  [SerializeField]
  private GameObject m_circleScoreAddedPoolPrefab;
  [SerializeField]
  private List<FloatingScore> m_circleScoreAddedPool;
  private Pool<FloatingScore> m_pool;
  private Transform m_transform;

  public static FloatingScoreController GetInstance() {
    return s_instance;
  }

  void Awake() {
    // Only the first instance becomes the singleton, yet every instance still builds its own pool.
    if (!s_instance) {
      s_instance = this;
    }
    m_transform = transform;
    m_pool = Pool<FloatingScore>.CreatePool(m_circleScoreAddedPool, m_circleScoreAddedPoolPrefab, m_transform);
  }

  public void ShowPoints(Vector2 position, int points) {
    // Zero or negative points show nothing and take no label from the pool.
    if (points <= 0)
      return;
    var floating = m_pool.GetObject();
    floating.Setup(position, points, m_pool);
  }

}
