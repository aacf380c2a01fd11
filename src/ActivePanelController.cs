/*
 * Drives the walk panel: it shows a place's reward ranges, odds and time before a walk, counts
 * down while the walk runs, and then shows a lost, success or big-success result. SetPlaceId and
 * the state field must be set before SetupUi, which reads the place data and item flags and then
 * lays out the current state. Results come either from values saved in PlayerPrefs
 * (SetResultByNet) or from server replies passed to GetRewardByNet and UpgradeResultByNet, and an
 * ad or upgrade can raise a result by one tier. The soul, guard and story point fields are shared
 * by every result setup, so the last setup run decides what GotoMainGame sends to the main game.
 */
using System;
using UnityEngine;
using RendaLia;
using UnityEngine.UI;
using SimpleJSON;

public class ActivePanelController : MonoBehaviour
{
    /// <summary>
    /// Panel phases. SetupUi lays out only COMFIRM, RUNNING and LOST; the success layouts are
    /// reached through the result and upgrade methods.
    /// </summary>
    public enum STATE
    {
        NONE,
        COMFIRM,
        RUNNING,
        LOST,
        SUCCESS,
        BIG_SUCCESS,
        WAIT_REWARD
    }

    /// <summary>
    /// Read by Update, SetupUi, the back and OK buttons and the upgrade methods; the Set...State
    /// methods assign it without touching the UI.
    /// </summary>
    public STATE state;

    /// <summary>
    /// Indexed by placeId in SetupUi, so each place id needs a sprite at that index.
    /// </summary>
    public Sprite[] sprites;

    public UiController uiController;
    public Image placeImage;
    /// <summary>
    /// Set through SetPlaceId and used both as the sprite index and as the key for every
    /// PlaceInfoDataController lookup.
    /// </summary>
    int placeId;

    public Text soulPointText;
    public Text guardPointText;
    public Text storyPointText;

    public GameObject upgradeSoulPointText;
    public GameObject upgradeGuardPointText;
    public GameObject upgradeStoryPointText;

    /// <summary>
    /// Labels for item codes 0, 1 and 2 in UpdateUseItem, in the same order SetupUi passes the
    /// good-feel, success and time items.
    /// </summary>
    private string[] useItemStr = new string[3] { "加臨時好感度", "加成功率20%", "減少散步所需時間" };

    public Text placeNameText;
    public Text needGoodFeelText;
    public GameObject bottomFieldImage;
    public GameObject successImage;
    public GameObject needTimeImage;
    public Text succesText;
    public Text needTimeText;
    public Text goodFeelText;
    public GameObject mainPanelBottomObject;
    public GameObject comfirmPanelBottomObject;
    public GameObject resultBottomObject;
    public GameObject mayBeRewardText;
    public GameObject getRewardText;

    public GameObject barTitle;
    public GameObject bar2;
    public GameObject bar3;
    public GameObject bar4;

    public GameObject needGoodFeelImage;
    public GameObject runningImage;
    public GameObject lostResultImage;
    public GameObject successResultImage;
    public GameObject bigSuccessResultImage;


    public GameObject lostMsgObj;
    public GameObject successMsgObj;
    public GameObject bigSuccessMsgObj;

    public Text lostMsg;
    public Text successMsg;
    public Text bigSuccessMsg;

    public Button backButton;

    public NetController netController;
    public AlertPageController alertPageController;
    public GameObject netMsgObj;
    public GameObject placeErrorObj;
    public Text netErrorText;
    public Button errorNoButton;
    public Button errorYesButton;

    /// <summary>
    /// Fetched in SetupUi, so SetResult and UpgradeResultByNet depend on SetupUi having run first.
    /// </summary>
    PlaceInfoDataController placeInfoDataController;
    /// <summary>
    /// Item flags loaded from PlayerPrefs in SetupUi; SetResult reads the first two when rolling.
    /// </summary>
    bool addGoodFeel;
    bool addSuccess;
    bool subNeedTime;
    /// <summary>
    /// Working reward values shown on the result screen and sent by GotoMainGame; each result setup
    /// overwrites them.
    /// </summary>
    int soulPoint = 0;
    int guardPoint = 0;
    int storyPoint = 0;


    /// <summary>
    /// Snapshot taken by CopyPoint before an upgrade; SetPointUpgradeResult shows these as the base
    /// figures.
    /// </summary>
    int oldSoulPoint = 0;
    int oldGuardPoint = 0;
    int oldStoryPoint = 0;
   
    /// <summary>
    /// Reward copy filled by ResetRewardData; SetResultByNet seeds the working points from it and
    /// UpdateRewardText shows it unchanged.
    /// </summary>
    public int soul_reward = 0;
    public int talisman_reward = 0;
    public int story_pts_reward = 0;

    /// <summary>
    /// Parsed from tick strings in SetupRunningUi; endTime drives the countdown and the result
    /// check in Update.
    /// </summary>
    System.DateTime startTime;
    System.DateTime endTime;

    public GameObject[] useItemIcon;
    public Sprite[] useItemSprites;

    public Button adButton;
    public StoryFlowController storyFlowController;
    public StoryInfo currentStoryInfo;

    bool sawAd;
    /// <summary>
    /// Loaded in Start; when set, Update goes to the result on the first running frame without
    /// waiting for endTime.
    /// </summary>
    public bool alwaysGoResult = false;

    /// <summary>
    /// Caches the story info for the saved progress; SetupUi fetches it again each time it runs.
    /// </summary>
    private void Start()
    {
        int progress = PlayerPrefs.GetInt("Story Progress", 0);
        currentStoryInfo= storyFlowController.GetStoryInfo(progress);
        sawAd = false;
        alwaysGoResult = (PlayerPrefs.GetInt("Always Go Result", 0) == 1);
    }

    private void Update()
    {
        // The countdown and the result check both wait while the alert page object is active.
        if (state == STATE.RUNNING)
        {
            if(!alertPageController.gameObject.activeSelf)
            {
                System.DateTime nowTime = System.DateTime.Now;
                // TimeSpan.Hours drops whole days, so 26 hours left shows as 02:00:00.
                TimeSpan remainTime = endTime - nowTime;
                string countDownTimeString = I2.Loc.LocalizationManager.GetTranslation("TIME")
    + remainTime.Hours.ToString("00") + ":"
    + remainTime.Minutes.ToString("00") + ":"
    + remainTime.Seconds.ToString("00");
                needTimeText.text = countDownTimeString;
                // For saved statuses 0 to 3 SetResultByNet moves state off RUNNING, which stops
                // this check; any other status leaves the state running and the call repeats each
                // frame.
                if ((endTime.Ticks < nowTime.Ticks)||(alwaysGoResult))
                {
                    SetResultByNet();
                }
            }
            
        }
    }

    /// <summary>
    /// Rolls the outcome locally. A roll of 0-99 above successPoint (plus 20 with the success item)
    /// loses; otherwise a second roll above 50 gives a big success. Example: successPoint 60 and no
    /// items, a roll of 72 loses; a roll of 40 followed by 51 is a big success, so a win turns big
    /// on 49 of 100 second rolls.
    /// </summary>
    public void SetResult()
    {
        PlaceInfo placeInfo = placeInfoDataController.GetPlaceInfo(placeId);
        int successPoint = placeInfo.successPoint;
        int goodFeelPoint = placeInfo.goodFeelPoint;
        if (addSuccess) successPoint += 20;
        if (addGoodFeel) goodFeelPoint += 15;
        int randValue = UnityEngine.Random.Range(0, 100);
        if (randValue>successPoint)
        {
            SetLostState();
            SetupLostUi();
        }
        else
        {
            randValue = UnityEngine.Random.Range(0, 100);
            if (randValue>50)
            {
                SetBigSuccessState();
                SetupBigSuccessUi();
            }
            else
            {
                SetSuccessState();
                SetupSuccessUi();
            }
        }
    }

    /// <summary>
    /// Applies the saved outcome instead of rolling. The points seeded here are then zeroed by the
    /// loss setup, or reloaded from the Walk reward keys by the success setups.
    /// </summary>
    public void SetResultByNet()
    {
       // Status and the double flag, read as GetRewardByNet reads them: the flag upgrades any
       // success to a big success, and with no flag saved the status stands.
       int statusCode = PlayerPrefs.GetInt("Walk Status", 0);
       if ((statusCode>0)&&PlayerPrefs.GetInt("Walk Double Reward", 0)>0) statusCode = 2;
        //                   (statusCode: 0 = 失敗, 1 = 成功, 2 = 大成功)
        soulPoint = soul_reward;
        guardPoint = talisman_reward;
        storyPoint = story_pts_reward;
        switch (statusCode)
        {
            case 0:
                SetLostState();
                SetupLostUi();
                break;
            case 1:
                SetSuccessState();
                SetupSuccessUi(true);
                break;
            case 2:
                SetBigSuccessState();
                SetupBigSuccessUi(true);
                break;
            // A saved status of 3 also shows as a big success.
            case 3:
                SetBigSuccessState();
                SetupBigSuccessUi(true);
                break;
        }
    }

    /// <summary>
    /// The state setters only assign state; callers pair each with the matching Setup...Ui for the
    /// layout.
    /// </summary>
    public void SetComfirmState()
    {
        state = STATE.COMFIRM;
    }

    public void SetRunningState()
    {
        state = STATE.RUNNING;
    }

    public void SetLostState()
    {
        state = STATE.LOST;
    }

    public void SetSuccessState()
    {
        state = STATE.SUCCESS;
    }

    public void SetBigSuccessState()
    {
        state = STATE.BIG_SUCCESS;
    }

    public void SetWaitReward()
    {
        state = STATE.WAIT_REWARD;
    }

    /// <summary>
    /// Resets the panel to the base every Setup...Ui builds on: state images, bottom areas,
    /// messages and the ad button off, back button on. barTitle, bar2 and bar3 are left as they
    /// were, so the result setups hide bar2 and bar3 themselves.
    /// </summary>
    void HideAllStateImage()
    {
        needGoodFeelImage.SetActive(false);
        runningImage.SetActive(false);
        lostResultImage.SetActive(false);
        successResultImage.SetActive(false);
        bigSuccessResultImage.SetActive(false);

        bottomFieldImage.SetActive(false);
        successImage.SetActive(false);
        needTimeImage.SetActive(false);


        lostMsgObj.SetActive(false);
        successMsgObj.SetActive(false);
        bigSuccessMsgObj.SetActive(false);
        bar4.SetActive(false);
        adButton.gameObject.SetActive(false);

        mainPanelBottomObject.SetActive(false);
        comfirmPanelBottomObject.SetActive(false);
        resultBottomObject.SetActive(false);
        mayBeRewardText.SetActive(false);
        getRewardText.SetActive(false);

        backButton.gameObject.SetActive(true);
}

    /// <summary>
    /// Confirm layout: shows the odds, time and possible-reward fields that SetupUi filled.
    /// </summary>
    public void SetupConfirmUi()
    {
        HideAllStateImage();
        needGoodFeelImage.SetActive(true);
        bottomFieldImage.SetActive(true);
        successImage.SetActive(true);
        needTimeImage.SetActive(true);
        comfirmPanelBottomObject.SetActive(true);
        mayBeRewardText.SetActive(true);
    }

    /// <summary>
    /// Reads the walk's start and end times, stored as DateTime tick counts in strings. Int64.Parse
    /// throws on the empty default, so both keys must hold numbers before this runs.
    /// </summary>
    public void SetupRunningUi()
    {
        HideAllStateImage();
        runningImage.SetActive(true);
        string timeString;
        timeString = PlayerPrefs.GetString("Walk Start Time");
        long ticks = System.Int64.Parse(timeString);
        startTime = new System.DateTime(ticks);
        timeString = PlayerPrefs.GetString("Walk End Time");
        ticks = System.Int64.Parse(timeString);
        endTime = new System.DateTime(ticks);
        bottomFieldImage.SetActive(true);
        successImage.SetActive(true);
        needTimeImage.SetActive(true);
        mayBeRewardText.SetActive(true);
    }

    /// <summary>
    /// Applies the outfit percentage to soul and story points in place (guard points get none) and
    /// shows them. Integer math truncates: 7 soul points with a bonus of 15 give 7*115/100 = 8. The
    /// change is in place, so each call on the same values adds the bonus again.
    /// </summary>
    void SetPointResult()
    {
        Debug.Log("...........................       SetPointResult()" + soulPoint);
        CharacterWearCloth cwc = CharacterWearCloth.Instance;
        soulPoint = (soulPoint * (100 + cwc.soulPoint)) / 100;
        storyPoint = (storyPoint * (100 + cwc.storyPoint)) / 100;
        soulPointText.text = soulPoint.ToString();
        guardPointText.text = guardPoint.ToString();
        storyPointText.text = storyPoint.ToString();
    }

    /// <summary>
    /// Same bonus as SetPointResult, then shows doubled amounts in the upgrade texts beside the
    /// base values: 60 soul shows as 60 and 120.
    /// </summary>
    void SetBigPointResult()
    {
        CharacterWearCloth cwc = CharacterWearCloth.Instance;
        soulPoint = (soulPoint * (100 + cwc.soulPoint)) / 100;
        storyPoint = (storyPoint * (100 + cwc.storyPoint)) / 100;
        soulPointText.text = soulPoint.ToString();
        guardPointText.text = guardPoint.ToString();
        storyPointText.text = storyPoint.ToString();
        upgradeSoulPointText.gameObject.SetActive(true);
        upgradeSoulPointText.GetComponent<Text>().text = (soulPoint * 2).ToString();
        upgradeGuardPointText.gameObject.SetActive(true);
        upgradeGuardPointText.GetComponent<Text>().text = (guardPoint * 2).ToString();
        upgradeStoryPointText.gameObject.SetActive(true);
        upgradeStoryPointText.GetComponent<Text>().text = (storyPoint * 2).ToString();
    }

    /// <summary>
    /// Shows the CopyPoint snapshot as the base and twice the current points as the upgrade values,
    /// so CopyPoint must run before the points change.
    /// </summary>
    void SetPointUpgradeResult()
    {
        Debug.Log("...........................       SetPointUpgradeResult()");
        CharacterWearCloth cwc = CharacterWearCloth.Instance;
        soulPointText.text = oldSoulPoint.ToString();
        guardPointText.text = oldGuardPoint.ToString();
        storyPointText.text = oldStoryPoint.ToString();
        upgradeSoulPointText.gameObject.SetActive(true);
        upgradeSoulPointText.GetComponent<Text>().text = (soulPoint * 2).ToString();
        upgradeGuardPointText.gameObject.SetActive(true);
        upgradeGuardPointText.GetComponent<Text>().text = (guardPoint * 2).ToString();
        upgradeStoryPointText.gameObject.SetActive(true);
        upgradeStoryPointText.GetComponent<Text>().text = (storyPoint * 2).ToString();
    }

    /// <summary>
    /// Snapshot used by SetPointUpgradeResult; taken before upgrades and before an ad is shown.
    /// </summary>
    void CopyPoint()
    {
        oldSoulPoint = soulPoint;
        oldGuardPoint = guardPoint;
        oldStoryPoint = storyPoint;
    }


    /// <summary>
    /// A loss shows zero points but still offers the ad button, which UpgradeResult turns into a
    /// success.
    /// </summary>
    public void SetupLostUi()
    {
        HideAllStateImage();
        lostResultImage.SetActive(true);
        bar2.SetActive(false);
        bar3.SetActive(false);
        soulPoint = 0;
        guardPoint = 0;
        storyPoint = 0;
        SetPointResult();
        lostMsgObj.SetActive(true);
        bar4.SetActive(true);
        adButton.gameObject.SetActive(true);
        resultBottomObject.SetActive(true);
        getRewardText.SetActive(true);
        backButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reloads the points from the Walk reward keys, replacing whatever the fields held, then adds
    /// the outfit bonus through SetPointResult.
    /// </summary>
    public void SetupSuccessUi(bool calPoint=true)
    {
        HideAllStateImage();
        successResultImage.SetActive(true);
        bar2.SetActive(false);
        bar3.SetActive(false);
        soulPoint = PlayerPrefs.GetInt("Walk soul_reward", 0);
        guardPoint = PlayerPrefs.GetInt("Walk talisman_reward", 0);
        storyPoint = PlayerPrefs.GetInt("Walk story_pts_reward", 0);
        SetPointResult();
        successMsgObj.SetActive(true);
        bar4.SetActive(true);
        adButton.gameObject.SetActive(true);
        resultBottomObject.SetActive(true);
        successMsg.gameObject.SetActive(true);
        getRewardText.SetActive(true);
        backButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Like SetupSuccessUi, but SetBigPointResult also shows the doubled values.
    /// </summary>
    public void SetupBigSuccessUi(bool calPoint = true)
    {
        HideAllStateImage();
        bigSuccessResultImage.SetActive(true);
        bar2.SetActive(false);
        bar3.SetActive(false);
        soulPoint = PlayerPrefs.GetInt("Walk soul_reward", 0);
        guardPoint = PlayerPrefs.GetInt("Walk talisman_reward", 0);
        storyPoint = PlayerPrefs.GetInt("Walk story_pts_reward", 0);
        SetBigPointResult();
        bigSuccessMsgObj.SetActive(true);
        bar4.SetActive(true);
        adButton.gameObject.SetActive(true);
        resultBottomObject.SetActive(true);
        bigSuccessMsg.gameObject.SetActive(true);
        getRewardText.SetActive(true);
        backButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the pre-walk view for placeId: reward ranges with the outfit bonus, success and
    /// good-feel rates, time, and item icons, then the layout for the current state. It needs
    /// SetPlaceId and state set first, and a PlaceInfoDataController on uiController.mainDataObj.
    /// </summary>
    public void SetupUi()
    {
        int progress = PlayerPrefs.GetInt("Story Progress", 0);
        currentStoryInfo = storyFlowController.GetStoryInfo(progress);


        Debug.Log("PlaceId " + placeId);
        placeInfoDataController = uiController.mainDataObj.GetComponent<PlaceInfoDataController>();
        placeImage.sprite = sprites[placeId];
        PlaceInfo placeInfo = placeInfoDataController.GetPlaceInfo(placeId);

        int tempSoulPoint = placeInfo.soulPoint;
        int tempSoulPointLim = placeInfo.soulPointLim;
        int tempGuardPoint = placeInfo.guardPoint;
        int tempGuardPointLim = placeInfo.guardPointLim;
        int tempStoryPoint = placeInfo.storyPoint;
        int tempStoryPointLim = placeInfo.storyPointLim;

        // 角色服裝
        CharacterWearCloth cwc = CharacterWearCloth.Instance;
        cwc.UpdatePoint();
        Debug.Log("cwc " + cwc.soulPoint);
        Debug.Log("cwc " + cwc.guardianPoint);
        Debug.Log("cwc " + cwc.storyPoint);
        // Outfit bonus as a percentage on both ends of each range: soul 10-20 with a bonus of 50
        // becomes 15-30. Guard points keep their values.
        tempSoulPoint = (tempSoulPoint * (100 + cwc.soulPoint)) / 100;
        tempSoulPointLim = (tempSoulPointLim * (100 + cwc.soulPoint)) / 100;
        tempGuardPoint = (tempGuardPoint);
        tempGuardPointLim = (tempGuardPointLim);
        tempStoryPoint = (tempStoryPoint * (100 + cwc.storyPoint)) / 100;
        tempStoryPointLim = (tempStoryPointLim * (100 + cwc.storyPoint)) / 100;


        soulPointText.text = tempSoulPoint.ToString() + " - " + tempSoulPointLim.ToString();
        guardPointText.text = tempGuardPoint.ToString() + " - " + tempGuardPointLim.ToString();
        storyPointText.text = tempStoryPoint.ToString() + " - " + tempStoryPointLim.ToString();


        placeNameText.text = I2.Loc.LocalizationManager.GetTranslation(placeInfo.name);
        needGoodFeelText.text = placeInfo.goodFeelPoint.ToString() + "%";
        
Debug.Log("placeInfo.goodFeelPoint.ToString() + " + placeInfo.goodFeelPoint.ToString());

        // Success starts from the place rate plus the currency good-feel rate. The good-feel item
        // adds 20 to success and 15 to good feel before the 0-100 clamp below.
        int tempSuccessPoint = placeInfo.successPoint + CurrencyInfoController.Instance.currencyInfo.GetGoodFeelRate();
        int tempGoodFeelPoint = CurrencyInfoController.Instance.currencyInfo.GetGoodFeelRate();
        float tempNeedTimePoint = placeInfo.needTimePoint;

        addGoodFeel = (PlayerPrefs.GetInt("Walk Add Good Feel", 0)==1);
        addSuccess = (PlayerPrefs.GetInt("Walk Add Success", 0)==1);
        subNeedTime= (PlayerPrefs.GetInt("Walk Sub needTime", 0)==1);

        if (addGoodFeel)
        {
            tempSuccessPoint += 20;
            tempGoodFeelPoint += 15;
        }

        // The time item takes 2 hours off, so a 2-hour place drops to 0 and shows the zero-time
        // text.
        if (subNeedTime)
        {
            tempNeedTimePoint -= 2;
        }

        // Clamped before the success item; the item then adds 20 and only the upper bound is
        // checked again. Example: place 30, rate 0, success item only gives 50; place 70, rate 10
        // and the good-feel item give 100, and the success item keeps it at 100.
        if (tempSuccessPoint > 100)
        {
            tempSuccessPoint = 100;
        }
        else if(tempSuccessPoint<0)
        {
            tempSuccessPoint = 0;
        }

        if(addSuccess)
        {
            tempSuccessPoint += 20;
            if (tempSuccessPoint > 100)
            {
                tempSuccessPoint = 100;
            }
            succesText.text = "成功率: " + tempSuccessPoint.ToString() + "%";
        }
        else
        {
            succesText.text = "成功率: " + tempSuccessPoint.ToString() + "%";
        }
        if(tempNeedTimePoint==0)
        {
            needTimeText.text = "立即完成";
        }
        else
        {
            needTimeText.text = "時間: "+ tempNeedTimePoint.ToString() + " 小時";
        }

        // Good feel is capped at 100 only; it has no lower bound.
        if (tempGoodFeelPoint > 100)
        {
            tempGoodFeelPoint = 100;
        }
        goodFeelText.text = tempGoodFeelPoint.ToString() + "%";

        // 道具使用情形 (持有小道具)

        for (int j=0;j<3;j++)
        {
            useItemIcon[j].SetActive(false);
        }
        int index = 0;
        if (addGoodFeel)
        {
            UpdateUseItem(index, 0);
            ++index;
        }
        if(addSuccess)
        {
            UpdateUseItem(index, 1);
            ++index;
        }
        if (subNeedTime)
        {
            UpdateUseItem(index, 2);
            ++index;
        }
        Debug.Log("Index  " +index);
        barTitle.SetActive(index != 0);
        bar2.SetActive(index > 0);
        bar3.SetActive(index == 3);
        if (addSuccess||addGoodFeel||subNeedTime)
        {
            barTitle.gameObject.SetActive(true);
        }
        else
        {
            barTitle.gameObject.SetActive(false);
        }

        // SUCCESS, BIG_SUCCESS and WAIT_REWARD get no layout here; the result methods lay them
        // out.
        switch(state)
        {
            case STATE.COMFIRM:
                SetupConfirmUi();
                break;
            case STATE.RUNNING:
                SetupRunningUi();
                break;
            case STATE.LOST:
                SetupLostUi();
                break;
        }
    }


    /// <summary>
    /// Fills icon slot index with the sprite and label for item code 0-2. The label is the Text on
    /// the icon's first child, and index must be within useItemIcon.
    /// </summary>
    public void UpdateUseItem(int index,int code)
    {
        useItemIcon[index].SetActive(true);
        useItemIcon[index].GetComponent<Image>().sprite = useItemSprites[code];
        useItemIcon[index].transform.GetChild(0).GetComponent<Text>().text = useItemStr[code];
    }


    public void GoNow()
    {
        uiController.SendGoNow();
    }

    public void SetPlaceId(int placeId)
    {
        this.placeId = placeId;
    }

    /// <summary>
    /// While a walk runs, back reloads the main scene; otherwise the panel closes and the main
    /// controller and its bottom bar return.
    /// </summary>
    public void OnClickBackButton()
    {
        if (state == STATE.RUNNING)
        {
            EasyLoading.Instance.ChangeScene("Main Game");
        }
        else
        {
            gameObject.SetActive(false);
            HideAllStateImage();
            uiController.gameObject.SetActive(true);
            uiController.mainPanelBottomObject.SetActive(true);
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }
    }

    /// <summary>
    /// A loss just returns to the main page. Otherwise the reward is settled with the server: the
    /// saved walk id, with backslashes and quotes stripped (a stored "abc" becomes abc), and the
    /// saved ad flag go into patchStrollAdId before PatchPlayerStroll.
    /// </summary>
    public void OnClickOkButton()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        if (state==STATE.LOST)
        {
            uiController.GotoMainPage();
        }
        else
        {
            string searchString;
            searchString = PlayerPrefs.GetString("Walk Id", string.Empty);
            searchString = searchString.Replace("\\", string.Empty);
            searchString = searchString.Replace("\"", string.Empty);
            upgradeSoulPointText.gameObject.SetActive(false);
            upgradeStoryPointText.gameObject.SetActive(false);
            upgradeGuardPointText.gameObject.SetActive(false);
            netController.patchStrollAdId.id = searchString;
            netController.patchStrollAdId.ad = PlayerPrefs.GetInt("Walk ad", 0);
            netController.PatchPlayerStroll();
            netController.ShowNetMsg("獎賞結算");
        }
    }

    /// <summary>
    /// Clears saved keys through uiController and queues the current working points as a reward
    /// event before loading the main scene, so it must follow the final result setup.
    /// </summary>
    public void GotoMainGame()
    {
        uiController.ClearAllKey();
        GameEventController.Instance.AddEvent_AddReward(soulPoint, guardPoint, storyPoint);

        EasyLoading.Instance.ChangeScene("Main Game");
    }

    /// <summary>
    /// Local upgrade after an ad: a loss becomes a success with the saved rewards, a success
    /// becomes a big success, and a big success doubles its points. CopyPoint runs first, and
    /// SetPointUpgradeResult then shows the snapshot beside twice the resulting points.
    /// </summary>
    public void UpgradeResult()
    {
        Debug.Log("升級");
        CopyPoint();
        if (state==STATE.LOST)
        {
            SetSuccessState();
            SetupSuccessUi();
            successMsg.gameObject.SetActive(false);
        }
        else if(state== STATE.SUCCESS)
        {
            soulPoint *= 2;
            guardPoint *= 2;
            storyPoint *= 2;
            SetBigSuccessState();
            SetupBigSuccessUi(false);
            bigSuccessMsg.gameObject.SetActive(false);
        }
        else if (state == STATE.BIG_SUCCESS)
        {
            // The points already carry the outfit bonus; SetPointUpgradeResult below shows them.
            soulPoint *= 2;
            guardPoint *= 2;
            storyPoint *= 2;
            bigSuccessMsg.gameObject.SetActive(false);

        }
        SetPointUpgradeResult();
        bar4.SetActive(false);
        adButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same settle request as OnClickOkButton, but the ad flag is always 1 and no waiting message
    /// is shown.
    /// </summary>
    public void SendPatchReward()
    {
        string searchString;
        searchString = PlayerPrefs.GetString("Walk Id", string.Empty);
        searchString = searchString.Replace("\\", string.Empty);
        searchString = searchString.Replace("\"", string.Empty);
        netController.patchStrollAdId.id = searchString;
        netController.patchStrollAdId.ad = 1;
        netController.PatchPlayerStroll();

    }

    /// <summary>
    /// Applies a server-computed upgrade: the reply's reward amounts replace the points and become
    /// the walk's saved rewards, then the layout moves up one tier as in UpgradeResult. It also
    /// closes the alert page.
    /// </summary>
    public void UpgradeResultByNet(string text)
    {
        Debug.Log("升級");
        var json = JSON.Parse(text);
        int statusCode = json["status"].AsInt;
        alertPageController.OnClickCancelButton();
        oldGuardPoint = soulPoint;
        oldGuardPoint = guardPoint;
        oldStoryPoint = storyPoint;
        soulPoint = json["soul_reward"].AsInt;
        guardPoint= json["talisman_reward"].AsInt;
        storyPoint= json["story_pts_reward"].AsInt;
        // Saved as the walk's rewards, so the setups below, which reload them, show these.
        PlayerPrefs.SetInt("Walk soul_reward", soulPoint);
        PlayerPrefs.SetInt("Walk talisman_reward", guardPoint);
        PlayerPrefs.SetInt("Walk story_pts_reward", storyPoint);
        PlaceInfo placeInfo = placeInfoDataController.GetPlaceInfo(placeId);
        CopyPoint();
        if (state == STATE.LOST)
        {
            SetSuccessState();
            SetupSuccessUi();
            successMsg.gameObject.SetActive(false);
        }
        else if (state == STATE.SUCCESS)
        {
            SetBigSuccessState();
            SetupBigSuccessUi(false);
            successMsg.gameObject.SetActive(false);
            bigSuccessMsg.gameObject.SetActive(false);
        }
        else if (state == STATE.BIG_SUCCESS)
        {
            // A big success keeps its layout; only the outfit bonus is applied to the reply's
            // amounts.
            SetPointResult();
            bigSuccessMsg.gameObject.SetActive(false);

        }
        SetPointUpgradeResult();
        bar4.SetActive(false);
        adButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles the settle reply: status 0 is lost, 1 success, 2 or 3 big success, and double_reward
    /// lifts any non-zero status to 2 (status 1 with double_reward 1 shows as big success). The
    /// points the setups compute are then added to the player's currency and the alert page is
    /// closed.
    /// </summary>
    public void GetRewardByNet(string text)
    {
        var json = JSON.Parse(text);
        int statusCode = json["status"].AsInt;
        int doubleReward = json["double_reward"].AsInt;
        if ((statusCode>0)&&doubleReward>0)
        {
            statusCode = 2;
        }
        // The settled amounts are saved as the walk's rewards: the setups below reload them into the
        // points shown, added here and sent to the main screen.
        PlayerPrefs.SetInt("Walk soul_reward", json["soul_reward"].AsInt);
        PlayerPrefs.SetInt("Walk talisman_reward", json["talisman_reward"].AsInt);
        PlayerPrefs.SetInt("Walk story_pts_reward", json["story_pts_reward"].AsInt);
        switch (statusCode)
        {
            case 0:
                SetLostState();
                SetupLostUi();
                break;
            case 1:
                SetSuccessState();
                SetupSuccessUi(true);
                break;
            case 2:
                SetBigSuccessState();
                SetupBigSuccessUi(true);
                break;
            case 3:
                SetBigSuccessState();
                SetupBigSuccessUi(true);
                break;
        }
        //add point to main game
        CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
        currencyInfo.AddSoulPoint(soulPoint);
        currencyInfo.AddGuardianPoint(guardPoint);
        currencyInfo.AddstoryPoint(storyPoint);
        alertPageController.OnClickCancelButton();
    }

    /// <summary>
    /// Takes the snapshot, then on Android or iOS asks the AdController on this object for a
    /// rewarded ad; on other platforms only the snapshot is taken.
    /// </summary>
    public void OnClickAdButton()
    {
        CopyPoint();
        if(Application.platform== RuntimePlatform.Android||Application.platform== RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("OnClickAdButton() -> Mobile");
            RendaLia.AdController ac = GetComponent<RendaLia.AdController>();
            Debug.Log("2:OnClickAdButton() -> Mobile");

            if (ac != null)
            {
                ac.OnClickShowRewardedAd();
            }
            else
            {
                Debug.Log("Nul Pointer");
            }
            Debug.Log("End OnClickAdButton() -> Mobile");
        }
    }

    //*****************************************  Net  Function ================================================
    public void receivePlayerStrollError(string text)
    {
        netErrorText.text = "網路異常\n\n嘗試重新結算或取消?";
        alertPageController.DelayPopUp(placeErrorObj);
        errorYesButton.onClick.RemoveAllListeners();
        errorYesButton.onClick.AddListener(() => {
            netController.PatchPlayerStroll();
            netController.ShowNetMsg("獎賞結算");
        });
        errorNoButton.onClick.RemoveAllListeners();
        errorNoButton.onClick.AddListener(() => {
            alertPageController.OnClickCancelButton();
        });
    }

    /// <summary>
    /// Saves the ad flag so the later settle request from OnClickOkButton sends ad = 1, then
    /// upgrades the result locally.
    /// </summary>
    public void AdFinished()
    {
        sawAd = true;
        Debug.Log("呼叫網路以AD 結算");
        //AD 完成，以AD 結算
        PlayerPrefs.SetInt("Walk ad", 1);
        PlayerPrefs.Save();
        UpgradeResult();
    }

    public void AdSkipped()
    {
        alertPageController.DelayPopUp("AdSkipped Image");
    }

    public void AdFailed()
    {
        alertPageController.DelayPopUp("AdFailed Image");
    }

    /// <summary>
    /// Copies the saved walk rewards into the public reward fields, with 0 for any key not saved.
    /// </summary>
    public void ResetRewardData()
    {
        soul_reward = PlayerPrefs.GetInt("Walk soul_reward", 0);
        talisman_reward = PlayerPrefs.GetInt("Walk talisman_reward", 0);
        story_pts_reward = PlayerPrefs.GetInt("Walk story_pts_reward", 0);
        Debug.Log("soulPoint->" + soul_reward);
        Debug.Log("guardPoint->" + talisman_reward);
        Debug.Log("storyPoint->" + story_pts_reward);
    }

    /// <summary>
    /// Shows the raw reward fields without the outfit bonus the result setups apply.
    /// </summary>
    public void UpdateRewardText()
    { 
        Debug.Log("...........................       UpdateRewardText() "+ soul_reward);
        soulPointText.text = soul_reward.ToString();
        guardPointText.text = talisman_reward.ToString();
        storyPointText.text = story_pts_reward.ToString();
    }

}
