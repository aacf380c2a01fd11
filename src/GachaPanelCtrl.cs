/*
 * Runs the fortune-stick draw panel. Awake wires the view's buttons and fills the reward table. A
 * draw starts at the ad button: PlayAdvertising requests an ad, and the AdFinished, AdSkipped or
 * AdFailed callbacks decide what follows. AdFinished leads to ShowGachaAnimation, which registers
 * SendGacha as the shake-finish callback so that it sends the lottery request through
 * netController. GachaByNet turns netResult and the server's JSON into a reward entry, new soul
 * and guardian totals, the result view and a delayed counter tween, and confirming hands Reset to
 * HideReward to restore the start layout. savedSoul and savedGuardian hold the latest totals for
 * every currency method, while oldSoul and oldGuardian keep the pre-draw values the tween starts
 * from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RequireComponent makes Unity add a GachaPanelView alongside this component; Awake fetches it
/// with GetComponent, replacing any inspector value in m_gachaView.
/// </summary>
[RequireComponent(typeof(GachaPanelView))]
public class GachaPanelCtrl :MonoBehaviour
{
    /// <summary>
    /// Lazy lookup that returns the cached instance, else the first active GachaPanelCtrl found,
    /// else one on a new GameObject; that new object also gets a GachaPanelView through
    /// RequireComponent, but inspector references such as m_gachaAniCtrl and m_assets stay unset.
    /// </summary>
    public static GachaPanelCtrl Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(GachaPanelCtrl)) as GachaPanelCtrl;
                if (s_Instance == null)
                {
                    var go = new GameObject("GachaPanelCtrl");
                    s_Instance = go.AddComponent<GachaPanelCtrl>();
                }
            }
            return s_Instance;
        }
    }
    private static GachaPanelCtrl s_Instance = null;

    private Enum_State m_state = Enum_State.Start;
    /// <summary>
    /// Start is the idle layout set by Reset, Gacha is set when the shake animation begins, and
    /// Reward is set when the result shows; OnClickBack is the only reader and brings the ad entry
    /// back only in Start.
    /// </summary>
    enum Enum_State
    {
        Start,
        Gacha,
        Reward
    }

    [Header("Require \"GachaPanelView\"")]
    public GachaPanelView m_gachaView;
    public GachaGesture m_gachaAniCtrl;
    public GachaAssets m_assets;

    // soul
    int savedSoul;
    /// <summary>
    /// Paired with savedSoul above; both are written by RefreshCurrency, Gacha and GachaByNet and
    /// read by the tween and CheckWakeUp.
    /// </summary>
    int savedGuardian;
    Enum_ItemType saveItem;
    /// <summary>
    /// Reset needs m_gachaAniCtrl already assigned in the inspector because it resets the stick,
    /// and the reward loop at the end needs m_assets; the shake settings written after Reset
    /// overwrite any inspector values each time the panel wakes.
    /// </summary>
    void Awake()
    {
        m_gachaView = GetComponent<GachaPanelView>();
        m_gachaView.m_btnBack.onClick.AddListener(delegate ()
        {
            OnClickBack();
        });
        m_gachaView.m_playAds.onClick.AddListener(delegate ()
        {
            PlayAdvertising();
        });
        // Remembers whether Back was visible so OnClickBack can restore it, then swaps the detail
        // button and ad entry for the reward table; Back is forced on so the table can be closed.
        m_gachaView.m_btnShowDetail.onClick.AddListener(delegate ()
        {
            btnBackFlag = m_gachaView.m_btnBack.gameObject.activeSelf;
            m_gachaView.m_rewardGroup.SetActive(true);
            m_gachaView.m_btnShowDetail.gameObject.SetActive(false);
            m_gachaView.m_playAds.gameObject.SetActive(false);
            m_gachaView.m_adsBar.gameObject.SetActive(false);
            m_gachaView.m_btnBack.gameObject.SetActive(true);
           

        });
        m_gachaView.m_btnGacha.onClick.AddListener(delegate ()
        {
            AutoGacha();
        });
        // Reset is handed to HideReward as a callback rather than called here directly.
        m_gachaView.m_btnConfirmResult.onClick.AddListener(() =>
        {
            m_gachaAniCtrl.HideReward(Reset);
        });
        Reset();

        m_gachaAniCtrl.m_shakeStickBox.m_shakeTime = 1.0f;
        m_gachaAniCtrl.m_shakeStickBox.m_autoShakeTime = 0.3f;
        m_gachaAniCtrl.m_shakeGesture.shakeCount = 12;
        m_gachaAniCtrl.m_shakeGesture.shakeTimer = 2;

        // Indexed by luckyLevel everywhere, so it needs one name for each level 0 to 6.
        dummyStickName = new List<string>()
        {
            "大 凶",
            "凶",
            "末 吉"  ,
            "吉",
            "小 吉",
            "中 吉",
            "大 吉"

};

        // One weight per dummyGachaData entry in the same order, summing to 100; Gacha walks them
        // cumulatively, so entry 0 covers results up to 1, then 11, 49, 79, 94, 99 and 100.
        dummyGachaRate = new List<float>()
        {
            1,
            10,
            38,
            30,
            15,
            5,
            1
        };
        // Seven entries whose luckyLevel equals their list index, which the name lookups and
        // GachaByNet's 7 - netResult index depend on; soul and guardian items carry an extra
        // numeric argument, ticket items do not.
        dummyGachaData = new List<GachaRewardData>()
        {
            new GachaRewardData(0, new List<ItemInfo>()
            {
                new ItemInfo(1, Enum_ItemType.GoodFeelingPointTicket, "加臨時好感度", ""),
                new ItemInfo(1, Enum_ItemType.SuccessRateUpTicket, "加成功率", "")
            }),
            new GachaRewardData(1, new List<ItemInfo>()
            {
                new ItemInfo(1, Enum_ItemType.SoulPoint, "魂點", "", 100),
                new ItemInfo(1, Enum_ItemType.ReduceTimeTicket, "減時間", "")
            }),
            new GachaRewardData(2, new List<ItemInfo>()
            {
                new ItemInfo(1, Enum_ItemType.SoulPoint, "魂點", "", 300),
                new ItemInfo(1, Enum_ItemType.GoodFeelingPointTicket, "加臨時好感度", "")
            }),
            new GachaRewardData(3, new List<ItemInfo>()
            {
                new ItemInfo(1, Enum_ItemType.SoulPoint, "魂點", "", 500),
                new ItemInfo(1, Enum_ItemType.SuccessRateUpTicket, "加成功率", "")
            }),
            new GachaRewardData(4, new List<ItemInfo>()
            {
                new ItemInfo(1, Enum_ItemType.SoulPoint, "魂點", "", 800),
                new ItemInfo(1, Enum_ItemType.GuardianPoint, "守護符", "", 1),
                new ItemInfo(1, Enum_ItemType.ReduceTimeTicket, "減時間", "")
            }),
            new GachaRewardData(5, new List<ItemInfo>()
            {
                new ItemInfo(1, Enum_ItemType.SoulPoint, "魂點", "", 1200),
                new ItemInfo(1, Enum_ItemType.GuardianPoint, "守護符", "", 2),
                new ItemInfo(1, Enum_ItemType.SuccessRateUpTicket, "加成功率", "")
            }),
            new GachaRewardData(6, new List<ItemInfo>()
            {
                new ItemInfo(1, Enum_ItemType.SoulPoint, "魂點", "", 2000),
                new ItemInfo(1, Enum_ItemType.GuardianPoint, "守護符", "", 5),
                new ItemInfo(1, Enum_ItemType.ReduceTimeTicket, "減時間", "")
            }),
        };

        // Fills the table from the top level down: i = 6 goes to row 0 and i = 0 to row 6, and
        // RefreshReward drops rows past the view's list.
        int ri = 0;
        for(int i = dummyGachaData.Count - 1; i >= 0; i--, ri++)
        {
            var d = dummyGachaData[i];
            RefreshReward(ri, dummyStickName[d.luckyLevel], d.items, m_assets.GetItemIcon);
        }
    }

    /// <summary>
    /// Reads the starting totals from the CurrencyInfoController on the LoadingController's
    /// mainDataObj, so savedSoul and savedGuardian are set before any draw.
    /// </summary>
    void Start()
    {
        LoadingController lc = GetComponent<LoadingController>();
        var dataInfo = lc.mainDataObj.GetComponent<CurrencyInfoController>().currencyInfo;
        RefreshCurrency(dataInfo.soulPoint, dataInfo.guardianPoint);

        // The tutorial appears only when the stored value is exactly 1, and the key is deleted at
        // once so later visits skip it; Update removes the popup after it is deactivated.
        tutorFlag = PlayerPrefs.GetInt("Gacha Tutor", 0);
        Debug.Log(tutorFlag.ToString());
        if (tutorFlag == 1)
        {
            tutorObj = Instantiate(Resources.Load<GameObject>("Tutor/Tutorial Panel Gacha"));
            tutorObj.transform.SetParent(alertPanel.transform);
            tutorObj.transform.localPosition = Vector3.zero;
            tutorObj.transform.localScale = Vector3.one;
            alertPanel.GetComponent<AlertPageController>().PopUp(tutorObj);
            PlayerPrefs.DeleteKey("Gacha Tutor");
            PlayerPrefs.Save();
        }

    }
    /// <summary>
    /// Shows the totals immediately with no tween and leaves oldSoul and oldGuardian untouched.
    /// </summary>
    public void RefreshCurrency(int _soul, int _Guardian)
    {
        Debug.Log("RefreshCurrency");
        savedSoul = _soul;
        savedGuardian = _Guardian;
        m_gachaView.RefreshCurrency(_soul, _Guardian);
    }

    int oldSoul;
    int oldGuardian;
    
    /// <summary>
    /// Rolls both counters from the pre-draw values to the current totals over 0.5 seconds; iTween
    /// calls UpdateSoulValue and UpdateGuardianValue by name, and Invoke calls this method by name,
    /// so all three must keep their names and stay public.
    /// </summary>
    public void iTweenRefreshCurrency()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from",oldSoul, "to",savedSoul, "time", 0.5f,"onupdatetarget", gameObject, "onupdate", "UpdateSoulValue"));
        iTween.ValueTo(gameObject, iTween.Hash("from", oldGuardian, "to", savedGuardian, "time", 0.5f,"onupdatetarget", gameObject, "onupdate", "UpdateGuardianValue"));
    }
    
    public void UpdateSoulValue(int value)
    {
        m_gachaView.m_txtCurrencySoulValue.text = value.ToString();
    }
    public void UpdateGuardianValue(int value)
    {
        m_gachaView.m_txtCurrencyGuardianValue.text = value.ToString();
    }
    /// <summary>
    /// Polls two deferred jobs: the alarm, once StartWakeUpFunc has raised its mark, and tutorial
    /// cleanup, which only runs after Start set tutorFlag to 1 and therefore assigned tutorObj.
    /// </summary>
    private void Update()
    {
        if (wakeUpMark)
        {
            CheckWakeUp();
        }


        if (tutorFlag == 1 && !tutorObj.activeSelf)
        {
            alertPanel.SetActive(false);
            DestroyObject(tutorObj);
            tutorFlag = 0;
        }
    }
    /// <summary>
    /// Waits while another alert is open, so the alarm never replaces a visible popup; clearing
    /// wakeUpMark first makes it fire once per StartWakeUpFunc call, then it shows the alarm text,
    /// snaps the counters to the saved totals and starts the alarm.
    /// </summary>
    private void CheckWakeUp()
    {
        if (alertPanel.gameObject.activeSelf == true)
        {
            return;
        }
        wakeUpMark = false;
        alertPanel.GetComponent<AlertPageController>().PopUp("Alram Image");
        var alertMsg = WakeUpDataController.Instance.GetAlarmMsg();
        alertPanel.GetComponent<AlertPageController>().SetCurrentText(alertMsg);

        LoadingController lc = GetComponent<LoadingController>();
        PlayAlarmController pac = lc.mainDataObj.GetComponent<PlayAlarmController>();

        GachaPanelView gachaView = GetComponent<GachaPanelView>();
        gachaView.RefreshCurrency(savedSoul, savedGuardian);
        pac.Play();
    }
    bool wakeUpMark = false;
    /// <summary>
    /// Only raises the mark; the alarm runs from Update on the first frame the alert panel is
    /// inactive.
    /// </summary>
    public void StartWakeUpFunc()
    {
        wakeUpMark = true;
    }
    

    /// <summary>
    /// Checks only the upper bound: an index at or past the view's reward list count is logged and
    /// dropped.
    /// </summary>
    public void RefreshReward(int _index, string _title, List<ItemInfo> _items, CommonDelegate.GetObject<Sprite, Enum_ItemType> _getItemIcon)
    {
        Debug.Log("RefreshReward");
        if(_index >= m_gachaView.m_rewardList.Count)
        {
            Debug.Log($"Reward item out of range [{_index}].");
            return;
        }
        m_gachaView.RefreshReward(_index, _title, _items, _getItemIcon);
    }
    public void ShowMainPanel(bool _title, bool _currency, bool _reward, bool _button)
    {
        m_gachaView.ShowMainPanel(_title, _currency, _reward, _button);
    }
    /// <summary>
    /// The click sound always plays, but an ad is requested only with a network route and outside
    /// maintenance. When ShowRewardedAd returns true, the ad entry hides and the cover panel shows
    /// until an Ad callback below clears it; on false the entry stays usable.
    /// </summary>
    public void PlayAdvertising()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        if (Application.internetReachability != NetworkReachability.NotReachable
            && !GameEventController.Instance.isMaintain)
            {
            bool playAdResult = GetComponent<AdController>().ShowRewardedAd(gameObject);
            m_gachaView.m_playAds.gameObject.SetActive(!playAdResult);
            m_gachaView.m_adsBar.gameObject.SetActive(!playAdResult);

            m_gachaView.m_coverPanel.SetActive(playAdResult);
        }


    }
    /// <summary>
    /// A completed ad unlocks the draw: Back, the cover and the ad entry are hidden before the
    /// shake animation starts.
    /// </summary>
    public void AdFinished()
    {
        m_gachaView.m_btnBack.gameObject.SetActive(false);
        m_gachaView.m_coverPanel.SetActive(false);
        m_gachaView.m_playAds.gameObject.SetActive(false);
        m_gachaView.m_adsBar.gameObject.SetActive(false);
        PlayAdvertisingFinish();
    }
    /// <summary>
    /// Skipped and failed ads both restore the ad entry and drop the cover, differing only in the
    /// popup image name, and no draw starts.
    /// </summary>
    public void AdSkipped()
    {
        m_gachaView.m_playAds.gameObject.SetActive(true);
        m_gachaView.m_adsBar.gameObject.SetActive(true);
        m_gachaView.m_coverPanel.SetActive(false);
        var alertPage = alertPanel.GetComponent<AlertPageController>();
        alertPage.PopUp("AdSkipped Image");
    }
    public void AdFailed()
    {
        m_gachaView.m_playAds.gameObject.SetActive(true);
        m_gachaView.m_adsBar.gameObject.SetActive(true);
        m_gachaView.m_coverPanel.SetActive(false);
        var alertPage = alertPanel.GetComponent<AlertPageController>();
        alertPage.PopUp("AdFailed Image");
    }
    public void PlayAdvertisingFinish()
    {
        ShowGachaAnimation();
    }

    /// <summary>
    /// Sets the state to Gacha, shows the manual gacha button and tips, and registers SendGacha as
    /// the shake-finish callback before activating the animation controller; the view receives
    /// AutoGacha as its own callback.
    /// </summary>
    public void ShowGachaAnimation()
    {
        m_state = Enum_State.Gacha;
        m_gachaView.m_btnGacha.gameObject.SetActive(true);
        m_gachaView.m_tipsGroup.SetActive(true);
        m_gachaAniCtrl.m_shakeStickBox.Activate();
        m_gachaAniCtrl.m_shakeFinishCb = SendGacha;
        m_gachaAniCtrl.Activate();
        m_gachaView.ShowGachaAnimation(AutoGacha);
    }

    /// <summary>
    /// Shared by the gacha button and the view's callback; hiding the button and tips first keeps
    /// it from being triggered twice before the box shakes itself.
    /// </summary>
    public void AutoGacha()
    {
        m_gachaView.m_btnGacha.gameObject.SetActive(false);
        m_gachaView.m_tipsGroup.SetActive(false);
        m_gachaAniCtrl.m_shakeStickBox.AutoShake();
    }

    public NetController netController;
    public GameObject alertPanel;

    /// <summary>
    /// Sends the lottery request and returns at once; applying a result is GachaByNet's job.
    /// </summary>
    public void SendGacha()
    {
        netController.PatchLotteryPoetry();
    }

    public int netResult;
    public void SetNetGachaData(string text)
    {
    }

    /// <summary>
    /// False until the detail table first opens; OnClickBack applies it on every path.
    /// </summary>
    private bool btnBackFlag;

    /// <summary>
    /// These lists are rebuilt in Awake, so inspector edits to them are replaced at runtime.
    /// </summary>
    public List<GachaRewardData> dummyGachaData;
    public List<string> dummyStickName;
    public List<float> dummyGachaRate;
    public List<string> dummyStickPoetry = new List<string>()
    {
        "仲 我 中 床\n" +
        "未 係 國 前\n" +
        "夠 你 有 明\n" +
        "字 呀 嘻 月\n" +
        "數 媽 哈 光"
    };

    /// <summary>
    /// Applies a server draw: the entry is dummyGachaData[7 - netResult], so 1 gives luckyLevel 6,
    /// 7 gives luckyLevel 0, and any value outside 1 to 7 throws when indexing. The text argument
    /// is the server JSON, whose player_data replaces the saved totals and ticket counts when
    /// present.
    /// </summary>
    public void GachaByNet(string text)
    {
        m_gachaAniCtrl.Deactivate();
        m_gachaView.m_tipsGroup.SetActive(false);
        m_gachaView.m_btnGacha.gameObject.SetActive(false);

        float random = netResult;
        
        Debug.Log("netResult:"+netResult.ToString());
        

        // The first 7 on this device sets a PlayerPrefs mark and the lotterypoetry_7 flag and
        // sends all flags to the server; if the device mark is already set, the game flag is left
        // as it is.
        if(random == 7 && !GameInfoController.Instance.gameInfo.lotterypoetry_7){
            int unluckStick = PlayerPrefs.GetInt("Unluck Stick", 0);
                if (unluckStick == 0)
                {
                    PlayerPrefs.SetInt("Unluck Stick", 1);
                    PlayerPrefs.Save();
                    GameInfoController.Instance.gameInfo.lotterypoetry_7 = true;
                    GameInfoToNetFlag();
                }
        }
        GachaRewardData rewardData = null;
        rewardData = dummyGachaData[8 - netResult - 1];
           
            
        
        // Captured before the totals change so the delayed tween runs from old to new; without
        // player_data both ends are equal and the counters don't move.
        oldSoul = savedSoul;
        oldGuardian = savedGuardian;
        var jsonNode = JSON.Parse(text);
        
    
        // Server values are absolute: soul and talisman overwrite the totals instead of adding to
        // them, and f_up, s_up and t_down go to WalkItemInfo.UpdateItem.
        if (jsonNode["player_data"]!=null)
        {
            var pd = JSON.Parse(jsonNode["player_data"].ToString());
        
            Debug.Log("Player Data:\n"+ jsonNode["player_data"].ToString());
            Debug.Log("Soul "+pd["soul"].AsInt);
            Debug.Log("talisman "+pd["talisman"].AsInt);
            savedSoul = pd["soul"].AsInt;
            savedGuardian = pd["talisman"].AsInt;
            int goodfel = pd["f_up"].AsInt;
            int successRate = pd["s_up"].AsInt;
            int timeReduce = pd["t_down"].AsInt;
            WalkItemInfo.Instance.UpdateItem(goodfel, successRate, timeReduce);
        }
        Debug.Log("=== "+savedSoul+" "+savedGuardian);
        Debug.Log($"=== result:{random}|{rewardData.luckyLevel}");

        // Starts the counter roll 1.5 seconds later, looked up by method name.
        Invoke("iTweenRefreshCurrency",1.5f);

        m_gachaView.RefreshGachaResultReward(
            rewardData,
            dummyStickName[rewardData.luckyLevel],
            m_assets.GetPoetry,
            m_assets.GetItemIcon);
        // The stick's first child must carry a Text component; it shows the drawn level's name.
        m_gachaAniCtrl.m_shakeStickBox.m_stick.transform.GetChild(0).GetComponent<Text>().text = dummyStickName[rewardData.luckyLevel];

        LoadingController lc = GetComponent<LoadingController>();
        // The CurrencyInfoController on mainDataObj gets the new totals right away, while the
        // panel's counters change only when the delayed tween runs.
        lc.mainDataObj.GetComponent<CurrencyInfoController>().UpdateCurrencyInGacha(savedSoul, savedGuardian);
        ShowGachaReward();

        // Confirm appears only once the result is applied; clicking it hides the reward and resets
        // the panel.
        m_gachaView.m_btnConfirmResult.gameObject.SetActive(true);
    }



    /// <summary>
    /// Local draw: netResult is compared against running sums of dummyGachaRate, so 45 passes 1 and
    /// 11 and stops at 49 for entry 2, 0 gives entry 0, and anything above 100 matches nothing and
    /// falls back to the last entry. Entries are taken in ascending order, and item amounts are
    /// added locally.
    /// </summary>
    public void Gacha()
    {
        m_gachaAniCtrl.Deactivate();
        m_gachaView.m_tipsGroup.SetActive(false);
        m_gachaView.m_btnGacha.gameObject.SetActive(false);

        float random = netResult;
        Debug.Log("netResult:" + netResult.ToString());
        GachaRewardData rewardData = null;

        float sum = 0.0f;
        for (int i = 0; i < dummyGachaRate.Count; i++)
        {
            sum += dummyGachaRate[i];
            Debug.Log($"rate:result = {sum}:{random}|{dummyStickName[dummyGachaData[i].luckyLevel]}");
            if (sum >= random)
            {
                rewardData = dummyGachaData[i];
                break;
            }
        }
        if (rewardData == null)
        {
            rewardData = dummyGachaData.Last();
        }

        oldSoul = savedSoul;
        oldGuardian = savedGuardian;

        // Soul and guardian amounts add to the totals, each ticket kind goes to its own AddItem
        // slot, and other item types are ignored.
        for (int i = 0; i < rewardData.items.Count; i++)
        {
            if (rewardData.items[i].type == Enum_ItemType.SoulPoint)
            {
                savedSoul += rewardData.items[i].amount;
            }
            else if (rewardData.items[i].type == Enum_ItemType.GuardianPoint)
            {
                savedGuardian += rewardData.items[i].amount;
            }
            else if(rewardData.items[i].type == Enum_ItemType.GoodFeelingPointTicket)
            {
                WalkItemInfo.Instance.AddItem(rewardData.items[i].amount, 0, 0);
            }
            else if (rewardData.items[i].type == Enum_ItemType.SuccessRateUpTicket)
            {
                WalkItemInfo.Instance.AddItem(0, rewardData.items[i].amount, 0);
            }
            else if (rewardData.items[i].type == Enum_ItemType.ReduceTimeTicket)
            {
                WalkItemInfo.Instance.AddItem(0, 0, rewardData.items[i].amount);
            }
        }
        Debug.Log("=== " + savedSoul + " " + savedGuardian);
        Debug.Log($"=== result:{random}|{rewardData.luckyLevel}");

        Invoke("iTweenRefreshCurrency", 1.5f);

        m_gachaView.RefreshGachaResultReward(
            rewardData,
            dummyStickName[rewardData.luckyLevel],
            m_assets.GetPoetry,
            m_assets.GetItemIcon);
        m_gachaAniCtrl.m_shakeStickBox.m_stick.transform.GetChild(0).GetComponent<Text>().text = dummyStickName[rewardData.luckyLevel];

        LoadingController lc = GetComponent<LoadingController>();
        lc.mainDataObj.GetComponent<CurrencyInfoController>().UpdateCurrencyInGacha(savedSoul, savedGuardian);
        ShowGachaReward();
    }

    /// <summary>
    /// Setting Reward before the animation keeps OnClickBack from restoring the ad entry while the
    /// result is up.
    /// </summary>
    public void ShowGachaReward()
    {
        m_state = Enum_State.Reward;
        m_gachaAniCtrl.ShowReward();
    }

    /// <summary>
    /// Restores the pre-draw layout, resets the stick and returns to Start; it runs from Awake and
    /// as the HideReward callback, so it must not rely on a draw having happened.
    /// </summary>
    public void Reset()
    {
        m_gachaView.m_mainPanel.SetActive(true);
        m_gachaView.m_currencyGroup.SetActive(true);
        m_gachaView.m_rewardGroup.SetActive(false);
        m_gachaView.m_btnGroup.SetActive(true);
        m_gachaView.m_tipsGroup.SetActive(false);

        m_gachaView.m_GachaAnimationGroup.SetActive(true);
        m_gachaView.m_GachaResultGroup.SetActive(false);

        m_gachaView.m_playAds.gameObject.SetActive(true);
        m_gachaView.m_adsBar.gameObject.SetActive(true);
        m_gachaView.m_btnShowDetail.gameObject.SetActive(true);
        m_gachaView.m_btnGacha.gameObject.SetActive(false);
        m_gachaView.m_btnConfirmResult.gameObject.SetActive(false);
        // Back was hidden by AdFinished for the draw; the draw is over.
        m_gachaView.m_btnBack.gameObject.SetActive(true);

        m_gachaAniCtrl.m_shakeStickBox.ResetStick();

        m_state = Enum_State.Start;
    }

    /// <summary>
    /// Back closes the innermost layer first: the reward table, then the result by simulating a
    /// confirm click, and only from the plain panel does it load the Main Game scene.
    /// </summary>
    public void OnClickBack()
    {
        if (m_gachaView.m_rewardGroup.activeInHierarchy)
        {
            m_gachaView.m_rewardGroup.SetActive(false);
            m_gachaView.m_btnShowDetail.gameObject.SetActive(true);
            if (m_state == Enum_State.Start)
            {
                m_gachaView.m_playAds.gameObject.SetActive(true);
                m_gachaView.m_adsBar.gameObject.SetActive(true);
            }
        }
        else if (m_gachaView.m_GachaResultGroup.activeInHierarchy)
        {
            m_gachaView.m_btnConfirmResult.onClick.Invoke();
        }
        else
        {
            EasyLoading.Instance.ChangeScene("Main Game");
        }
        m_gachaView.m_btnBack.gameObject.SetActive(btnBackFlag);

        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }


    public void GotoMainGame()
    {
        EasyLoading.Instance.ChangeScene("Main Game");
    }

    public void PlayOn()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    private int tutorFlag;
    private GameObject tutorObj;
    /// <summary>
    /// Sends the full set of story flags, not just the changed one: the dictionary is cleared first
    /// so nothing from an earlier call lingers, each boolean is written as "1" or "0", then the
    /// patch request goes out.
    /// </summary>
    public void GameInfoToNetFlag()
    {

        GameInfo info = GameInfoController.Instance.gameInfo;

        netController.ClearFlagJsonDic();
        netController.AddFlag("te", info.trueEnding == true ? "1" : "0");
        netController.AddFlag("ne", info.normalEnding == true ? "1" : "0");
        netController.AddFlag("be", info.badEnding == true ? "1" : "0");

        netController.AddFlag("te_post", info.trueEndingPost == true ? "1" : "0");
        netController.AddFlag("ne_post", info.normalEndingPost == true ? "1" : "0");
        netController.AddFlag("be_post", info.badEndingPost == true ? "1" : "0");

        netController.AddFlag("week_post", info.weekPost == true ? "1" : "0");

        netController.AddFlag("99_photo", info.photo99 == true ? "1" : "0");
        netController.AddFlag("18_stroll", info.stroll18 == true ? "1" : "0");
        netController.AddFlag("valentine_19", info.valentine_19 == true ? "1" : "0");
        netController.AddFlag("blackvalentine_19", info.blackvalentine_19 == true ? "1" : "0");
        netController.AddFlag("lotterypoetry_7", info.lotterypoetry_7 == true ? "1" : "0");

        netController.PatchPlayerDataFlag();
    }
}
