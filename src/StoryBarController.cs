/*
 * Draws story progress as a fill bar between the soul points needed for the previous story step
 * and the current limit, and animates changes to the point value. UpdatePoint compares the stored
 * currency points with the shown value. It starts an iTween animation for the difference, and the
 * animation's per-frame callback redraws the bar. The animate flag blocks a new animation until
 * the current one ends.
 */
using UnityEngine;
using UnityEngine.UI;
using OWMainGame ;


public class StoryBarController : MonoBehaviour {
	public GameUiController gameUiController ;
	public float storyBase ;
	public Image barImage ;
	public Image lightImage ;
	public float storyPoint = 2;
	public float storyPointLim = 100;

	GameObject mainDataObj ;
	CurrencyInfo currencyInfo;
	bool animate;
	// Use this for initialization
	void Start () {
		mainDataObj = gameUiController.mainDataObj;
		Reset ();
	}

	// Update is called once per frame
	void Update () {
	}


	public void Reset ()
	{
		if (mainDataObj != null) {
			currencyInfo = mainDataObj.GetComponent<CurrencyInfoController> ().currencyInfo;
			storyPoint = currencyInfo.storyPoint;
			storyPointLim = currencyInfo.storyPointLim;
		}
		UpdateAmount ();
	}

	void UpdateAmount()
	{
		// Fill is (storyPoint - base) / (limit - base), where base is the soulPointNeedSum of the
		// story step before gameInfo.storyProgress. For example, base 100, limit 200 and 150
		// points give 0.5.
		barImage.fillAmount = (storyPoint-gameUiController.gameObject.GetComponent<StoryFlowController>().GetStoryInfo(gameUiController.gameInfo.storyProgress-1).soulPointNeedSum)/(storyPointLim-gameUiController.gameObject.GetComponent<StoryFlowController>().GetStoryInfo (gameUiController.gameInfo.storyProgress-1).soulPointNeedSum);
		
		// When points reach the limit and the limit is not negative, the story tutorial is set and
		// the light is shown. This check runs again on every animation frame.
		if (storyPoint >= storyPointLim && storyPointLim > -1 && storyPointLim >= 0)
		{
			gameUiController.SetStoryTutor();
			lightImage.gameObject.SetActive(true);
		} else {
			lightImage.gameObject.SetActive(false);
		}
	}

	public void UpdatePoint()
	{
		if (mainDataObj == null) {
			mainDataObj = gameUiController.mainDataObj;
		}
		if (mainDataObj != null) {
			CurrencyInfo currencyInfoSelect = mainDataObj.GetComponent<CurrencyInfoController> ().currencyInfo;
			// The cast drops fractions, so the compared value is the whole-number part reached by
			// the animation.
			if (currencyInfoSelect.storyPoint != (int)storyPoint && !animate) {
				AddPoint (currencyInfoSelect.storyPoint - (int)storyPoint);
			}
		}
	}

	public void AddPoint(int pt)
	{
		animate = true;
		// iTween calls the onupdate and oncomplete methods by name, so UpdatePointValue and
		// DoneUpdateSoulPointText must keep these names.
		iTween.ValueTo(gameObject, iTween.Hash("from", storyPoint, "to", storyPoint + pt, "time", 0.5f, 
			"onupdatetarget", gameObject, "onupdate", "UpdatePointValue", 
			"onCompleteTarget", gameObject, "onComplete", "DoneUpdateSoulPointText", "easetype", iTween.EaseType.linear));

	}

	private void UpdatePointValue(float value)
	{
		storyPoint = value;

		UpdateAmount();
	}

	private void DoneUpdateSoulPointText()
	{
		animate = false;
	}

	public void SubPoint(int pt)
	{
		AddPoint (-pt);
	}

	public void Empty()
	{
		// Animates storyPoint down to zero; the cast drops any fractional part.
		AddPoint (-(int)storyPoint);
	}
}
