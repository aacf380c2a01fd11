/*
 * Shows the good-feeling total as a fill bar and a percentage, and animates changes to it. Start
 * reads the total from the CurrencyInfoController on the object named "Main Data Controller".
 * AddPoint tweens the displayed value, and each tween step redraws the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodFeelBottleController : MonoBehaviour
{
    public float goodFeelPoint = 0f;
    public UnityEngine.UI.Image barImage;
    public Text text;
    private CurrencyInfo currencyInfo;

    public float goodFeelPointLim = 500000f;

    // Use this for initialization
    void Start()
    {
        GameObject mainDataController = GameObject.Find("Main Data Controller");
        if (mainDataController != null)
        {
            currencyInfo = mainDataController.GetComponent<CurrencyInfoController>().currencyInfo;
            goodFeelPoint = currencyInfo.goodFeelingPoint;
        }
        UpdateAmount();
    }

    private void UpdateAmount()
    {
        // Fill is the ratio to the limit, clamped at 1, and the percentage is truncated. For
        // example, 123456 of 500000 gives 0.2469, shown as 24%.
        barImage.fillAmount = goodFeelPoint / goodFeelPointLim;
        if (barImage.fillAmount > 1f) barImage.fillAmount = 1f;

        int percent = (int)(barImage.fillAmount * 100f);

        text.text = percent.ToString() + "%";
    }

    public void AddPoint(int pt)
    {
        Debug.Log("Add point " + pt.ToString());
        // Stopping any running tween makes a new addition start from the value reached so far.
        iTween.Stop(this.gameObject);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", goodFeelPoint, "to", goodFeelPoint + pt
            , "time", 0.5f, "onupdatetarget", this.gameObject, "onupdate", "UpdatePointValue", "easetype", iTween.EaseType.linear));
    }

    private void UpdatePointValue(float value)
    {
        goodFeelPoint = value;
        UpdateAmount();
    }

    public void UpdateCurrentPoint()
    {
        // Adds the gap between the stored total and the displayed value truncated to an int, so
        // the bar animates to the stored total.
        int amount = currencyInfo.goodFeelingPoint - (int)goodFeelPoint;
        AddPoint(amount);
    }
};
