/*
 * Fades a UI image from opaque white to transparent over half a second while moving it, then calls
 * the stored callback. iTween reports each alpha to OnUpdateFadeOut and calls OnComplete at the
 * end. OnEnable restores the colour and position and stops running tweens, so the box can be faded
 * again.
 */
using UnityEngine;

public class FadeOutStickBox : MonoBehaviour
{
    System.Action cbComplete;
    public void FadeOut(System.Action _cbComplete)
    {
        cbComplete = _cbComplete;
        iTween.ValueTo(gameObject,
       iTween.Hash("from", 1.0f,
                    "to", 0.0f,
                    "time", 0.5f,
                    "onupdate", "OnUpdateFadeOut",
                    "oncomplete", "OnComplete"
                    ));

        // Runs alongside the fade with the same 0.5 second duration.
        iTween.MoveTo(gameObject, Vector3.down * 500.0f, 0.5f);
    }
    
    private void OnEnable()
    {
        GetComponent<UnityEngine.UI.Image>().color = Color.white;
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        iTween.Stop(gameObject);
    }

    public void OnUpdateFadeOut(float alpha)
    {
        GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, alpha);
    }

    public void OnComplete()
    {
        if(null != cbComplete)
            cbComplete();
    }
}
