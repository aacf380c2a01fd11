/*
 * Sets up the ad SDK. Start queries the SDK version for the ad adapter type, then starts a
 * coroutine that waits one frame and calls Setup once, guarded by isSetup.
 */
using System.Collections;
using CYBETIX.SDK.AdsKit;
using UnityEngine;

public class AdStarter : MonoBehaviour
{

    private bool isSetup = false;

    private void Start()
    {
        Advertisement.SDKVersion<IronSourceAdAdapter>();
        StartCoroutine(InitSDK());
    }

    private IEnumerator InitSDK()
    {
        yield return null;
        if (!isSetup)
        {
            Advertisement.Setup<IronSourceAdAdapter>();
            isSetup = true;
        }
       
    }

}
