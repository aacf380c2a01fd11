/*
 * Shows rewarded video ads through the CYBETIX AdsKit IronSource adapter. Results go either by
 * message to a caller-supplied GameObject or to an ActivePanelController on this same GameObject.
 * ShowRewardedAd stores the target in callBackObject, which HandleShowResult reads when the ad
 * ends, so a later call replaces the target of any pending result.
 */
using System.Collections;
using UnityEngine;
using CYBETIX.SDK.AdsKit;

namespace RendaLia
{
    public class AdController : MonoBehaviour
    {
        public GameObject callBackObject;

        void Start()
        {
        }

        private bool isSetup = false;
        /// <summary>
        /// Coroutine that waits one frame, then sets up the adapter; isSetup keeps repeated runs
        /// from setting it up twice.
        /// </summary>
        IEnumerator InitSDK()
        {
            yield return null;

            if(!isSetup)
            {
                CYBETIX.SDK.AdsKit.Advertisement.Setup<CYBETIX.SDK.AdsKit.IronSourceAdAdapter>();
                isSetup = true;
            }

        }

        void Update()
        {
        }

        public void ShowAd()
        {
            // Shows only when a rewarded video is ready and passes no options, so no result
            // callback fires.
            if (Advertisement.IsReady<IronSourceAdAdapter>(Advertisement.AdsType.RewardVideo, null))
            {
                Advertisement.Show<IronSourceAdAdapter>(Advertisement.AdsType.RewardVideo, null, null);
            }
                        
        }

        public void OnClickShowRewardedAd()
        {
            Debug.Log("Start OnClickShowRewardedAd()");
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            Debug.Log("1:OnClickShowRewardedAd()");
            ShowRewardedAd ();
            Debug.Log("2:OnClickShowRewardedAd()");
        }

        /// <summary>
        /// Returns whether an ad was ready, letting callers handle the case where nothing is shown
        /// and no result will arrive; callBackObject is set even when no ad is ready.
        /// </summary>
        public bool ShowRewardedAd(GameObject obj = null)
        {
            if(obj == null)
            {
                Debug.Log("ShowRewardedAd(GameObject obj = null)");
            } else {
                Debug.Log("ShowRewardedAd(GameObject obj = null)->"+obj);
            }
            bool isReady = Advertisement.IsReady<IronSourceAdAdapter>(Advertisement.AdsType.RewardVideo, null);
            callBackObject = obj;
            if(isReady)
            {
                Debug.Log("1:ShowRewardedAd(GameObject obj = null)");
                var showOptions = new ShowOptions
                {
                    resultCallback = HandleShowResult,
                };
                Advertisement.Show<IronSourceAdAdapter>(Advertisement.AdsType.RewardVideo, null, showOptions);
            }

            return isReady;
        }

        private void HandleShowResult(ShowResult result)
        {
            // With no target, results go to ActivePanelController: Finished calls AdFinished,
            // while both Skipped and Failed call AdSkipped.
            if(callBackObject == null)
            {
                switch (result)
                {
                case (ShowResult.Finished):
                        Debug.Log("成功看完廣告");
                    SendAdFinished();
                        break;

                case (ShowResult.Skipped):
                        Debug.Log("跳過廣告");
                        AdSkipped();
                        break;

                case (ShowResult.Failed):
                        Debug.Log("廣告失敗");
                        AdSkipped();
                        break;
                }
            } else {
            switch (result)
            {
                case (ShowResult.Finished):
                        // With its default options, SendMessage logs an error if no component on
                        // the target has a method with this name.
                        callBackObject.SendMessage("AdFinished");
                        Debug.Log("-> 成功看完廣告");
                        break;

                case (ShowResult.Skipped):
                        callBackObject.SendMessage("AdSkipped");
                        Debug.Log("-> 跳過廣告");
                        break;

                case (ShowResult.Failed):
                        callBackObject.SendMessage("AdFailed");
                        Debug.Log("-> 廣告失敗");
                        break;
                }
            }
        }

        void SendAdFinished()
        {
            // Assumes an ActivePanelController on this GameObject; without one, ui is null and the
            // call fails.
            var ui = this.gameObject.GetComponent<ActivePanelController>();
            ui.AdFinished();
        }

        void AdSkipped()
        {
            var ui = this.gameObject.GetComponent<ActivePanelController>();
            ui.AdSkipped();
        }

        void AdFailed()
        {
            var ui = this.gameObject.GetComponent<ActivePanelController>();
            ui.AdFailed();
        }

    }
}
