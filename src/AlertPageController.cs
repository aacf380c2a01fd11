/*
 * Shows and hides popup children of this panel with iTween scale animations. Each PopUp variant
 * activates the panel and a target, grows the target from zero to full scale over 0.25 s and
 * records it in currentObj. The cancel variants shrink a target to zero, and when the tween ends
 * iTween calls a method of this object by name to deactivate it. DelayPopUp chains two popups: it
 * shrinks currentObj, switches currentObj to the new target, and its completion callback pops that
 * target up. SetCurrentText, ShowCurrentButton and ShowCurrentObj look up named children under
 * currentObj, so a PopUp must come before them.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertPageController : MonoBehaviour
{
    public GameObject alertImageObj;
    public GameObject welcomeObj;

    /// <summary>
    /// Popup that is shown now; CancelPopUp, DelayPopUp and the text and button helpers all act on
    /// it, and it stays null until the first PopUp or DelayPopUp.
    /// </summary>
    public GameObject currentObj;
    /// <summary>
    /// Kept because the iTween completion callback takes no argument, so
    /// OnCompleteTargetCancelButton reads the target from here; a second CancelPopUp(target) before
    /// the first tween ends overwrites it.
    /// </summary>
    GameObject tempTarget;
    void Start()
    {

    }

    void Update()
    {

    }
    public void PopUp()
    {
        gameObject.SetActive(true);
        alertImageObj.SetActive(true);
        // Starting at zero scale is what lets the ScaleTo below grow the image into view.
        alertImageObj.transform.localScale = Vector3.zero;

        iTween.ScaleTo(alertImageObj, iTween.Hash("scale", Vector3.one, "time", 0.25f));


        currentObj = alertImageObj;
    }
    public void OnClickCancelButton()
    {
		playSoundOn();
		CancelPopUp();
    }
	public void playSoundOn()
	{
        ZenriNex.ButtonSoundController.Instance.PlayOn();
	}
	public void CancelPopUp()
	{
		currentObj.transform.localScale = Vector3.one;
		// The "oncomplete" value is a method name that iTween invokes on onCompleteTarget, so
		// renaming OnCompleteCancelButton stops the panel from closing after the shrink.
		iTween.ScaleTo(currentObj, iTween.Hash("scale", Vector3.zero, "time", 0.25f,
  			 "onCompleteTarget", gameObject, "oncomplete", "OnCompleteCancelButton"));
	}
    public void OnCompleteCancelButton()
    {
        // Hides the whole panel, not just the popup, so any other open child disappears with it.
        gameObject.SetActive(false);
        if (currentObj != null)
        {
            currentObj.SetActive(false);
        }
    }

    public void PopUp(GameObject obj)
    {
		if(obj == null)
		{
			Debug.LogWarning("Popup obj = null;");
			return;
		}
        gameObject.SetActive(true);
        obj.SetActive(true);
        obj.transform.localScale = Vector3.zero;

        iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one, "time", 0.25f));

        currentObj = obj;
    }
    public void PopUp(string imageName)
    {
        // Find looks only under this transform; an unknown name returns without activating
        // anything and leaves currentObj unchanged.
        Transform imgTransform = transform.Find(imageName);
        if (imgTransform == null)
        {
            return;
        }
        GameObject img = imgTransform.gameObject;
        gameObject.SetActive(true);
        img.SetActive(true);
        img.transform.localScale = Vector3.zero;

        iTween.ScaleTo(img, iTween.Hash("scale", Vector3.one, "time", 0.25f));


        currentObj = img;
    }
    public void DelayPopUp(GameObject obj)
    {

        // iTween already holds the old currentObj, so reassigning it just below is safe. Example:
        // with A showing, DelayPopUp(B) shrinks A over 0.25 s, then OnCompleteCancel grows B over
        // 0.25 s.
        iTween.ScaleTo(currentObj, iTween.Hash("scale", Vector3.zero, "time", 0.25f,
            "onCompleteTarget", gameObject, "oncomplete", "OnCompleteCancel"));


        currentObj = obj;
    }
    public void DelayPopUp(string imageName)
    {
        GameObject img = transform.Find(imageName).gameObject;
        DelayPopUp(img);
    }
    public void OnCompleteCancel()
    {
        PopUp(currentObj);
    }

    public void OnClickCancelButton(GameObject obj)
    {
        obj.transform.localScale = Vector3.one;

        iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.zero, "time", 0.25f,
            "onCompleteTarget", gameObject, "oncomplete", "OnCompleteCancelButton"));

    }

    public void CloseAll()
    {
        // Each direct child is zeroed and hidden, but the panel object itself stays active.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform tr = transform.GetChild(i);
            tr.localScale = Vector3.zero;
            tr.gameObject.SetActive(false);

        }

    }

    public void SetCurrentText(string text)
    {
        // Expects currentObj to have a direct child named "Text" that carries a Text component.
        Text msgText = currentObj.transform.Find("Text").GetComponent<Text>();
        msgText.text = text;
    }

    public void ShowCurrentButton(bool flag)
    {
        GameObject yesButtonObj = currentObj.transform.Find("Yes Button").gameObject;
        yesButtonObj.SetActive(flag);
    }

    public void ShowCurrentObj(string _name, bool flag)
    {
        GameObject _currentObj = currentObj.transform.Find(_name).gameObject;
        _currentObj.SetActive(flag);
    }

    public void CancelPopUp(GameObject target)
    {
        // Stored for the completion callback; unlike CancelPopUp(), this path leaves the panel
        // itself active.
        tempTarget = target;
        tempTarget.transform.localScale = Vector3.one;

        iTween.ScaleTo(tempTarget, iTween.Hash("scale", Vector3.zero, "time", 0.25f,
            "onCompleteTarget", gameObject, "oncomplete", "OnCompleteTargetCancelButton"));
    }
    public void OnCompleteTargetCancelButton()
    {
        tempTarget.SetActive(false);
    }

    /// <summary>
    /// Restores full scale while the object is hidden, so a later show without a tween appears at
    /// normal size.
    /// </summary>
    public void Reset(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.localScale = Vector3.one;
    }
}
