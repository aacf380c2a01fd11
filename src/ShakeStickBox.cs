/*
 * Animates a draw box. While shaking, the stick slides up by linear interpolation driven by
 * accumulated frame time. When the box is neither active nor finished, Update stops the tween,
 * centers the box and returns the stick to its start. When a shake tween ends, ShakeComplete sets
 * m_finish and runs m_completeCb. From then on Update only recenters the box, and the stick stays
 * where it slid.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Drives the draw box shake and slides the stick out; m_auto hands the shake to AutoShake, and
/// Update then only slides the stick.
/// </summary>
public class ShakeStickBox : MonoBehaviour
{
    public GameObject m_stick;
    public Action m_completeCb;
    public bool m_isActive;
    public bool m_finish;
    public bool m_auto;
    private float m_stickMovingTime;
    [HideInInspector]
    public float m_shakeTime = 1f;
    [HideInInspector]
    public float m_autoShakeTime = 0.5f;

    // Use this for initialization
    void Start(){}
    
    public void Activate()
    {
        // This only resets the flags: m_isActive must be set true separately before Update starts
        // the manual shake.
        m_isActive = false;
        m_finish = false;
        m_auto = false;
    }
    

    public void Deactivate()
    {
        m_finish = true;
    }

    // Update is called once per frame
    void Update()
    {
        if( m_auto )
        {
            // In auto mode Update returns early, so the box is never recentered or the stick reset
            // while m_auto stays true.
            if( !m_finish )
                MoveStick( new Vector2(0f, -419f), new Vector2(0f, -270f), m_autoShakeTime );
            return;
        }

        if (m_isActive && !m_finish)
        {
            
            DoShake();
            MoveStick( new Vector2(0f, -401.7f), new Vector2(0f, -270f), m_shakeTime );
        }
        else
        {
            // This branch runs every inactive frame: it stops the named tween, recenters the box
            // and zeroes the slide timer. The stick is only put back if the sequence has not
            // finished.
            iTween.StopByName( this.gameObject, "ShakeStickBox" );
            this.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            m_stickMovingTime = 0;
            if( !m_finish )
            {
                ResetStick();
            }
        }
    }


    private void DoShake()
    {
        // Update calls this every frame. Checking for an existing iTween component starts the path
        // tween only once per shake, not once per frame.
        if( GetComponent<iTween>() == null )
        {
            // The path bobs between y = -9 and y = 0 over m_shakeTime. iTween then calls
            // ShakeComplete by name.
            iTween.MoveTo( gameObject, iTween.Hash(
                "name","ShakeStickBox",
                "path",new Vector3 [] {
                    new Vector3(0.27f, -9f, 0f),
                    new Vector3(0.27f, 0f, 0f),
                    new Vector3(0.27f, -9f, 0f),
                    new Vector3(0.27f, 0f, 0f),
                    new Vector3(0.27f, -9f, 0f),
                    new Vector3(0.27f, 0f, 0f),
                    new Vector3(0.27f, -9f, 0f)
                },
                "time", m_shakeTime, 
                "oncomplete","ShakeComplete",
                "easetype",iTween.EaseType.linear
            ));
        }
    }

    private void MoveStick( Vector2 _from, Vector2 _to, float _time )
    {
        if( m_stick != null )
        {
            m_stickMovingTime += Time.deltaTime;
            // Vector2.Lerp clamps t to 0..1, so the stick stops at _to once the time runs out.
            // With m_shakeTime 1, at 0.5 s y = -401.7 + 0.5 × 131.7 = -335.85.
            m_stick.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp( _from, _to, m_stickMovingTime / _time );
        }
    }

    public void AutoShake()
    {
        m_auto = true;
        iTween.ShakePosition( this.gameObject, iTween.Hash(
            "amount", Vector3.one * 0.5f,
            "time", m_autoShakeTime,
            "oncomplete","ShakeComplete",
            "easetype",iTween.EaseType.linear
        ));

        // Update goes on with the slide until the shake completes.
        MoveStick( new Vector2(0f, -419f), new Vector2(0f, -270f), m_autoShakeTime );
    }

    public void ShakeComplete()
    {
        Debug.Log( "ShakeComplete " + m_completeCb );

        // m_finish is set before the callback runs, so Update has already stopped driving the
        // shake and slide by the time the callback sees this object.
        Deactivate();
        if( m_completeCb != null )
            m_completeCb();
    }

    public void ResetStick()
    {
        // -419 is the same start point the auto slide uses.
        m_stick.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -419f);   
    }
}
