/*
 * Drives a shake interaction: while a pointer is held on this image the stick box is active,
 * otherwise the shake gesture is. Activate enables raycasts, hooks the gesture's over-count
 * callback and starts the polling loop; Deactivate stops it. Completion from the gesture or from
 * the stick box reaches ShakeComplete, which forwards to m_shakeFinishCb. ShowReward plays the
 * Animator forward, and HideReward plays it in reverse and calls its callback when that clip ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ShakeGesture))]
[RequireComponent(typeof(Animator))]
public class GachaGesture : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public ShakeStickBox m_shakeStickBox;
    public ShakeGesture m_shakeGesture;
    public float Sensitivity;
    public System.Action m_shakeFinishCb;

    bool m_isPointerDown = false;
    Vector2 m_prevPointerPosition = Vector2.zero;

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        m_isPointerDown = true;
        m_prevPointerPosition = eventData.position;
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        m_isPointerDown = false;
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        m_isPointerDown = false;
    }

    private void Start()
    {
        // Raycasts stay off until Activate, so the image gets no pointer events before the loop
        // runs.
        GetComponent<Image>().raycastTarget = false;

        m_shakeStickBox.m_completeCb = ShakeComplete;

        // Overrides whatever shakeCount the ShakeGesture already had.
        m_shakeGesture.shakeCount = 30;
    }

    IEnumerator IUpdate()
    {
        while(true)
        {
            if(m_isPointerDown == true)
            {
                // Uses the first touch if there is one; without touches the stored position is
                // kept.
                Vector2 currPointerPosition = Input.touchCount > 0 ? Input.GetTouch(0).position : m_prevPointerPosition;
                m_shakeGesture.m_isActive = false;
                m_shakeStickBox.m_isActive = true;
                m_prevPointerPosition = currPointerPosition;
            }
            else
            {
                m_shakeGesture.m_isActive = true;
                m_shakeStickBox.m_isActive = false;
            }
            // Three yields mean the active flags are re-evaluated only every third frame.
            yield return null;
            yield return null;
            yield return null;
        }
    }

    public void ShakeComplete()
    {
        Debug.Log("ShakeComplete");
        if(null != m_shakeFinishCb)
            m_shakeFinishCb();
    }

    public void ShowReward()
    {
        Debug.Log("ShowReward");

        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().SetBool("Play", true);
        GetComponent<Animator>().SetBool("Reverse", false);
    }

    public void HideReward(System.Action _cb)
    {
        GetComponent<Animator>().SetBool("Play", false);
        GetComponent<Animator>().SetBool("Reverse", true);

        StartCoroutine(ClosingReward(_cb));
    }

    IEnumerator ClosingReward(System.Action _cb)
    {
        yield return null;
        // The first yield skips a frame so the check reads the state after the new parameters
        // apply; the Animator is then disabled once the state is at least 99 percent through.
        yield return new WaitUntil(() => GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f);
        GetComponent<Animator>().enabled = false;

        // Called without a null check, so HideReward needs a non-null callback.
        _cb();
    }

    public void Activate()
    {
        m_isPointerDown = false;
        m_shakeGesture.m_isActive = true;
        m_shakeGesture.cbOverShakeCount = ShakeComplete;
        GetComponent<Image>().raycastTarget = true;
        StartCoroutine(IUpdate());
    }

    public void Deactivate()
    {
        StopAllCoroutines();
        GetComponent<Image>().raycastTarget = false;
        m_shakeGesture.cbOverShakeCount = null;
    }
}
