using UnityEngine;

/// <summary>
/// Jitters a UI element around its anchor. It picks a random point on a circle of radius m_range
/// and moves toward it, and when it arrives it picks a new point, for as long as m_shake is true.
/// </summary>
public class ShakeAni : MonoBehaviour
{

    public bool m_shake;
    public float m_range;
    private Vector2 m_targetP = Vector2.zero;
    private float m_tempSpeed;
    private RectTransform m_self;

    // Use this for initialization
    void Start()
    {
        m_self = GetComponent<RectTransform>();
        m_targetP = Random.insideUnitCircle.normalized;
        m_targetP = m_targetP * m_range;
        // The speed is a distance per frame, not scaled by deltaTime. It is a third of the gap, so
        // each target takes about three frames: with m_range 10 from the origin, 3.33 per step.
        m_tempSpeed = Vector2.Distance(m_self.anchoredPosition, m_targetP) / 3f;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_shake)
        {

            // Positions are compared after truncating to int, so getting within the same whole
            // unit on both axes counts as arriving.
            if ((int)m_self.anchoredPosition.x == (int)m_targetP.x)
            {
                if ((int)m_self.anchoredPosition.y == (int)m_targetP.y)
                {
                    m_targetP = Random.insideUnitCircle.normalized;
                    m_targetP = m_targetP * m_range;
                    m_tempSpeed = Vector2.Distance(m_self.anchoredPosition, m_targetP) / 3f;
                }
            }
            m_self.anchoredPosition = Vector2.MoveTowards(m_self.anchoredPosition, m_targetP, m_tempSpeed);
            Debug.Log(m_self.anchoredPosition + " - " + m_tempSpeed + " -> " + m_targetP + "|finish:" + (m_self.anchoredPosition == m_targetP));
        }

    }
}
