/*
 * Shrinks a UI box from full size to 90% over half a second with iTween, then calls the callback
 * given to Scale. The tween has a name, so OnEnable can stop it and restore full size whenever the
 * box reappears.
 */
using UnityEngine;
using System;

public class ScaleStickBox : MonoBehaviour
{
    private Action cbComplete;

    public void Scale( Action _cbComplete )
    {
        Debug.Log("scale");
        cbComplete = _cbComplete;
        this.GetComponent<RectTransform>().localScale = Vector3.one;
        // iTween calls OnComplete and OnUpdate by method name, so renaming them breaks the
        // callback.
        iTween.ScaleTo( gameObject, iTween.Hash( 
            "name", "ScaleStickBox", 
            "scale",Vector3.one * 0.9f, 
            "time", 0.5f,
            "oncomplete","OnComplete",
            "onupdate","OnUpdate" ));
    }


    public void OnUpdate(){
        Debug.Log(this.GetComponent<RectTransform>().localScale);
        
    }

    public void ResetScale()
    {
        this.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    void OnEnable()
    {
        
        this.GetComponent<RectTransform>().localScale = Vector3.one;
         Debug.Log("STOP scale");
        iTween.StopByName(gameObject, "ScaleStickBox" );
    }
    
    public void OnComplete()
    {
        Debug.Log("scale complete " + cbComplete);
        // The callback stays stored after it runs, until the next Scale call replaces it.
        if( cbComplete != null )
            cbComplete();
    }
}
