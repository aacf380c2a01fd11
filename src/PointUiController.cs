/*
 * Shows the currency totals as on-screen text and animates changes to them. Each Add method
 * updates the shared CurrencyInfo from CurrencyInfoController, then uses iTween to count the shown
 * number from the old to the new value over 0.5 s. The completion callbacks mostly unlock the
 * collect game through MainStateController. Story and good-feeling changes also pass the points to
 * their bar and bottle controllers. The always-go toggle state is stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointUiController : MonoBehaviour
{

    public Text soulPointText;
    public Text storyPointText;
    public Text storyPointLimText;

    public Text guardianPointText;
    public Text goodFeelingPointText;
    public Text stroyProgressText;

    public Color textColor;

    public Button openStoryButton;
    public StoryBarController storyBarController;

    public GoodFeelBottleController goodFeelBottleController;

    public GameObject mainDataObj;
    public Toggle alwaysGoToggle;
    // Use this for initialization
    void Start()
    {
        // Restores the toggle from PlayerPrefs. SetAlwaysGo writes it back.
        alwaysGoToggle.isOn = (PlayerPrefs.GetInt("Always Go Result", 0) == 1);
    }

    public void UpdateInfoUi()
    {

        // An inactive panel is skipped, so its text keeps old values until it is refreshed while
        // active.
        if (gameObject.activeSelf)
        { 
            CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
            GameInfo gameInfo = GameInfoController.Instance.gameInfo;

            if (currencyInfo != null && gameInfo != null)
            {
            
                soulPointText.text = currencyInfo.soulPoint.ToString();
                storyPointText.text = currencyInfo.storyPoint.ToString();
                storyPointLimText.text = currencyInfo.storyPointLim.ToString();

                guardianPointText.text = currencyInfo.guardianPoint.ToString();
                goodFeelingPointText.text = currencyInfo.goodFeelingPoint.ToString();
                
                int storyProgress = PlayerPrefs.GetInt("Story Progress",1);
                // Shows saved progress (default 1) over the total from gameInfo.storyProgress.
                stroyProgressText.text = storyProgress.ToString() + "/" + gameInfo.storyProgress.ToString();
            }
        }
    }

    public void AddSoulPoint(int point)
    {
        CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
        int fromVal = currencyInfo.soulPoint;
        // Changes the field directly. Unlike CurrencyInfo.AddSoulPoint, this neither clamps nor
        // saves to PlayerPrefs.
        currencyInfo.soulPoint += point;
        // iTween calls these callbacks by name, so renaming UpdateSoulPointText or
        // DoneUpdateSoulPointText breaks the animation callbacks.
        iTween.ValueTo(gameObject, iTween.Hash("from", fromVal, "to", currencyInfo.soulPoint, "time", 0.5f
                                             , "onupdatetarget", gameObject, "onupdate", "UpdateSoulPointText"
                                             , "onCompleteTarget", gameObject, "onComplete", "DoneUpdateSoulPointText"
                                             , "easetype", iTween.EaseType.easeOutQuad));
    }
    public void AddSoulPointByBool(bool flag)
    {
        if(flag)
        {
            AddSoulPoint(10);
        }
        else
        {
            AddSoulPoint(10);
        }
    }
    void UpdateSoulPointText(int value)
    {
        soulPointText.text = value.ToString();
    }
    void DoneUpdateSoulPointText()
    {
        MainStateController.Instance.UnlockCollectGame(true);
    }

    public bool AddStoryPoint(int point)
    {
        // The bar gets the point before the limit check, so it moves even when this method returns
        // false.
        storyBarController.AddPoint(point);

        CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
        // Returns false once storyPoint has reached the limit. Example: 98 + 5 is clamped to 100
        // and saved, and the next call returns false.
        if (!currencyInfo.CanAddStoryPoint())
        {
            return false;
        }
        int fromVal = currencyInfo.storyPoint;
        currencyInfo.AddstoryPoint(point);

        iTween.ValueTo(gameObject, iTween.Hash("from", fromVal, "to", currencyInfo.storyPoint, "time", 0.5f
                                             , "onupdatetarget", gameObject, "onupdate", "UpdateStoryPointText"
                                             , "onCompleteTarget", gameObject, "onComplete", "DoneUpdateStoryPointText"
                                             , "easetype", iTween.EaseType.easeOutQuad));

        
        return true;
    }
    void UpdateStoryPointText(int value)
    {
        storyPointText.text = value.ToString();
    }
    void DoneUpdateStoryPointText()
    {
        CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
        // When the story total is full, the number turns red and the open-story button appears.
        // EmptyStoryPoint resets the colour.
        if (!currencyInfo.CanAddStoryPoint())
        {
            storyPointText.color = Color.red;
            openStoryButton.gameObject.SetActive(true);
        }
        MainStateController.Instance.UnlockCollectGame(true);
    }
    public void EmptyStoryPoint()
    {
        CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
        storyPointText.color = textColor;
        // Sets the field to zero without saving. The count-down animation always starts from the
        // limit, not from the previous value.
        currencyInfo.storyPoint = 0;

        iTween.ValueTo(gameObject, iTween.Hash("from", currencyInfo.storyPointLim, "to", 0, "time", 0.5f
                                             , "onupdatetarget", gameObject, "onupdate", "UpdateStoryPointText"
                                             , "onCompleteTarget", gameObject, "onComplete", "DoneEmptyStoryPointText"
                                             , "easetype", iTween.EaseType.easeOutQuad));
    }
    public void DoneEmptyStoryPointText()
    {
        MainStateController.Instance.UnlockCollectGame(true);
    }

    public void UpdateCurrentPoint()
    {
        goodFeelBottleController.UpdateCurrentPoint();
    }

    public void AddGoodFeelingPoint(int point)
    {
        CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
        // Positive points are ignored when good feeling is full. Negative points still go through.
        if (!currencyInfo.CanAddGoodFeelingPoint() && point > 0)
        {
            return;
        }

        goodFeelBottleController.AddPoint(point);

        int fromVal = currencyInfo.goodFeelingPoint;
        // CurrencyInfo clamps to 0..realGoodFeelingPointLim and saves, so the animation ends on
        // the clamped value.
        currencyInfo.AddGoodFeelingPoint(point);

        iTween.ValueTo(gameObject, iTween.Hash("from", fromVal, "to", currencyInfo.goodFeelingPoint, "time", 0.5f
                                             , "onupdatetarget", gameObject, "onupdate", "UpdateGoodFeelingPointText"
                                             , "onCompleteTarget", gameObject, "onComplete", "DoneUpdateGoodFeelingPointText"
                                             , "easetype", iTween.EaseType.easeOutQuad));

    }
    void UpdateGoodFeelingPointText(int value)
    {
        goodFeelingPointText.text = value.ToString();
    }
    void DoneUpdateGoodFeelingPointText()
    {
    }
    public void EmptyGoodFeelingPoint()
    {
        CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
        goodFeelingPointText.color = textColor;
        int fromVal = currencyInfo.goodFeelingPoint;
        // Sets the field to zero without saving to PlayerPrefs.
        currencyInfo.goodFeelingPoint = 0;

        iTween.ValueTo(gameObject, iTween.Hash("from", fromVal, "to", 0, "time", 0.5f
                                             , "onupdatetarget", gameObject, "onupdate", "UpdateGoodFeelingPointText"
                                             , "onCompleteTarget", gameObject, "onComplete", "DoneEmptyGoodFeelingPointText"
                                             , "easetype", iTween.EaseType.easeOutQuad));
    }

    public void DoneEmptyGoodFeelingPointText()
    {
        MainStateController.Instance.UnlockCollectGame(true);
    }

    public void AddGuardianPoint(int point)
    {
        CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;

        int fromVal = currencyInfo.guardianPoint;
        // Clamped and saved by CurrencyInfo before the animation starts.
        currencyInfo.AddGuardianPoint(point);

        iTween.ValueTo(gameObject, iTween.Hash("from", fromVal, "to", currencyInfo.guardianPoint, "time", 0.5f
                                             , "onupdatetarget", gameObject, "onupdate", "UpdateGuardianPointText"
                                             , "onCompleteTarget", gameObject, "onComplete", "DoneUpdateGuardianPointText"
                                             , "easetype", iTween.EaseType.easeOutQuad));

    }
    void UpdateGuardianPointText(int value)
    {
        Debug.Log("xxx " + value.ToString());
        guardianPointText.text = value.ToString();
    }
    void DoneUpdateGuardianPointText()
    {
        Debug.Log("DoneUpdateGuardianPointText");
        MainStateController.Instance.UnlockCollectGame(true);
    }

    public void SetAlwaysGo()
    {
        // Stores 1 when on and 0 when off, matching the read in Start.
        if (alwaysGoToggle.isOn)
        {
            PlayerPrefs.SetInt("Always Go Result", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Always Go Result", 0);
        }
        PlayerPrefs.Save();
    }

}
