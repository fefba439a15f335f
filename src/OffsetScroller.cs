/*
 * Scrolls a RectTransform upward by a time step passed in from outside. Once it rises one tile it
 * snaps back below its start, which makes the tile background loop.
 */
using UnityEngine;

public class OffsetScroller : MonoBehaviour
{
    public float m_scrollSpeed;

    [SerializeField] private float m_tileSize;

    [SerializeField] private RectTransform m_canvasTransform;

    private Vector3 m_startPosition;
    private float m_sizeConverted;
    private RectTransform m_transform;

    public float m_speedModifier = 1;

    private void Start()
    {
        m_transform = GetComponent<RectTransform>();
        // The tile size is scaled by the canvas's vertical scale, so 100 units at scale 0.01 gives
        // 1 world unit. The restart height is the negative of that value.
        m_sizeConverted = m_tileSize * m_canvasTransform.localScale.y;
        m_startPosition = new Vector3(m_transform.position.x, -m_sizeConverted, m_transform.position.z);
    }

    public void Move(float deltaTime)
    {
        var speed = m_scrollSpeed * m_speedModifier * deltaTime;
        if (m_transform.position.y >= m_sizeConverted)
        {
            m_transform.position = m_startPosition;
        }
        else
        {
            m_transform.position += Vector3.up * speed;
        }
    }

    public void SetSpeedModifier(float speed)
    {
        m_speedModifier = speed;
    }

   
}
