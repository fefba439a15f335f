/*
 * Destroys any circle that enters its trigger area. At start, its box collider is widened to the
 * width of a linked RectTransform so the killing zone spans that UI element.
 */
using UnityEngine;

public class CircleKiller : MonoBehaviour
{
    [SerializeField] private RectTransform m_rectPivot;

    public RectTransform RectPivot
    {
        get { return m_rectPivot; }
        set { m_rectPivot = value; }
    }

    [SerializeField]
    private bool m_mayLoseGame;
    private GameManager m_gameManager { get { return GameManager.GetInstance(); } }

    private HealthManager m_healthManager { get { return HealthManager.GetInstance(); } }

    public void Start()
    {
        var collider = GetComponent<BoxCollider2D>();
        if (m_rectPivot)
        {
            // Only the width follows the pivot's sizeDelta, and the collider's own height is kept.
            collider.size = new Vector2(m_rectPivot.sizeDelta.x, collider.size.y);
        }
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.ContainsTag("circle"))
        {
            var physicCircle = coll.gameObject.GetComponent<Circle>();
            physicCircle.KillCircle();
            // Every circle touching the killer dies. A non-hazard circle costs a life only in
            // Survival mode and only on a killer flagged m_mayLoseGame.
            if (!coll.gameObject.ContainsTag("death") && m_mayLoseGame && m_gameManager.Kind == GameManager.kind.Survival)
            {
                m_healthManager.RemoveLife();
            }
        }
    }
}
