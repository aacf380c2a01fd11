/*
 * Shows rewarded video ads through the IronSource adapter of the ads kit and passes each result
 * back to a game object. OnClickShowRewardedAd plays the button sound, requires network access and
 * no maintenance flag, then calls ShowRewardedAd. ShowRewardedAd stores the optional callback
 * object and registers HandleShowResult as the result callback. HandleShowResult logs the result
 * and, when an object was stored, sends it AdFinished, AdSkipped or AdFailed.
 */
using System.Collections;
using System.Collections.Generic;
using CYBETIX.SDK.AdsKit;
using UnityEngine;

public class AdController : MonoBehaviour
{
    public GameObject callBackObject;

    bool isSetup = false;
    bool adShowFinished = false;

    void Start()
    {
        
    }

    IEnumerator InitSDK()
    {
      yield return null;

      // isSetup keeps the adapter Setup from running a second time if this coroutine is started
      // again.
      if (!isSetup)
      {
        Advertisement.Setup<IronSourceAdAdapter>();
        isSetup = true;
      }
    }
    
    void Update()
    {
        
    }

    public void ShowAd()
    {
      if (Advertisement.IsReady<IronSourceAdAdapter>(Advertisement.AdsType.RewardVideo))
      {
        // No ShowOptions are passed here, so a result from this show never reaches
        // HandleShowResult.
        Advertisement.Show<IronSourceAdAdapter>(Advertisement.AdsType.RewardVideo);
      }
    }

    public void OnClickShowRewardedAd ()
    {
      ZenriNex.ButtonSoundController.Instance.PlayOn();

      if (Application.internetReachability != NetworkReachability.NotReachable)
      {
        if (!GameEventController.Instance.isMaintain)
        {
          ShowRewardedAd();
        }
      }
    }

    public bool ShowRewardedAd(GameObject obj = null)
    {
        Debug.Log("1:ShowRewardedAd(GameObject obj = null)->" + obj);
        bool adAvailableToShow = Advertisement.IsReady<IronSourceAdAdapter>(Advertisement.AdsType.RewardVideo);
        // The object is replaced on every call, even when no ad is ready, so a null argument means
        // later results are only logged.
        callBackObject = obj;
        if (adAvailableToShow)
        {
            //Show your AD Code
            adShowFinished = false;
            Debug.Log("Show Ad ........");
            // The result callback is how the ad outcome reaches HandleShowResult; it arrives after
            // Show returns.
            ShowOptions options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };
            Advertisement.Show<IronSourceAdAdapter>(Advertisement.AdsType.RewardVideo, null, options);
        }
        // Only reports whether an ad was ready to show; the outcome comes later through
        // HandleShowResult.
        return adAvailableToShow;
    }




    private void HandleShowResult(ShowResult result)
    {
      Debug.Log("HandleShowResult(ShowResult result)" + result);
      IronSource.Agent.validateIntegration();
      // SendMessage calls the named method on every component of that object.
      if (callBackObject == null)
      {
         switch (result)
      {
        case ShowResult.Finished:
          adShowFinished = true;
          Debug.Log("成功看完廣告");
          break;

        case ShowResult.Skipped:
          // A skip is reported only when no Finished result has set adShowFinished since this show
          // began.
          if (!adShowFinished)
          {
            Debug.Log("跳過廣告");
          }
          break;

        case ShowResult.Failed:
          Debug.Log("廣告失敗");
          break;
      }
      }
      else
      {
      switch (result)
      {
        case ShowResult.Finished:
          adShowFinished = true;
          callBackObject.SendMessage("AdFinished");
          Debug.Log("-> 成功看完廣告");
          break;

        case ShowResult.Skipped:
          if (!adShowFinished)
          {
            callBackObject.SendMessage("AdSkipped");
            Debug.Log("-> 跳過廣告");
          }
          break;

        case ShowResult.Failed:
          callBackObject.SendMessage("AdFailed");
          Debug.Log("-> 廣告失敗");
          break;
      }
      }
    }
}
