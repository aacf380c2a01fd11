/*
 * Shows or hides the up and down arrows of a vertical ScrollRect to match how far it has been
 * scrolled. The check runs on every scroll change and again whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( ScrollRect ) )]
public class GachaRewardScrollCtrl : MonoBehaviour
{
    public GameObject m_topArrow;
    public GameObject m_BotArrow;

    private ScrollRect m_scrollRect;

    private void Awake() 
    {
        m_scrollRect = GetComponent<ScrollRect>();

        m_scrollRect.onValueChanged.AddListener( OnScrollValueChanged );
    }
    
    public void OnScrollValueChanged( Vector2 _value )
    {
        // The vertical normalized position is 1 at the top and 0 at the bottom. y = 1 gives 0
        // (bottom arrow only), y = 0 gives 100 (top arrow only), and y = 0.25 gives 75 (both
        // arrows).
        int scrolledPercent = Mathf.RoundToInt( 100-_value.y * 100 );
        if( scrolledPercent >= 100 )
        {
            m_topArrow.SetActive( true );
            m_BotArrow.SetActive( false );
        }
        else if( scrolledPercent <= 0 )
        {
            m_topArrow.SetActive( false );
            m_BotArrow.SetActive( true );
        }
        else
        {
            m_topArrow.SetActive( true );
            m_BotArrow.SetActive( true );
        }
    }

    private void OnEnable() 
    {
        OnScrollValueChanged( m_scrollRect.normalizedPosition );
    }
}
