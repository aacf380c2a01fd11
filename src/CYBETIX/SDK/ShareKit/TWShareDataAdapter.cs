/*
 * A Twitter share adapter. Each construction calls the Java init with the key pair from
 * OWSDKConfig, and Reset and sharing are forwarded. LoginWithProfile does nothing, so a Twitter
 * login never reaches the login callback.
 */
using UnityEngine;
namespace CYBETIX.SDK.ShareKit
{
	public class TWShareDataAdapter:IShareDataAdapter
	{
		AndroidJavaClass unityTWAdapter = new AndroidJavaClass("ow.sdk.share.UnityTWAdapter");
		public TWShareDataAdapter(){
			unityTWAdapter.CallStatic("init",OWSDKConfig.TwitterConsumerKey,OWSDKConfig.TwitterConsumerSecret);
		}

		public string SDKVersion()
		{
			return unityTWAdapter.CallStatic<string>("sdkVersion");
		}

		public void Reset()
		{
			unityTWAdapter.CallStatic("reset");
		}

		public void LoginWithProfile(string callbackObj, string callbackMethod)
		{
		}

		public void ShareImage (string image, string title, string desc, string callbackObj, string callbackMethod)
		{
			unityTWAdapter.CallStatic("shareImage",image,title,desc,callbackObj,callbackMethod);

		}
	}
}
