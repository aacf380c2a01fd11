/*
 * A Facebook share adapter that forwards each call to a static method of one Java class. Login and
 * share return nothing here, so their results depend on the callback object and method names
 * passed through to Java.
 */
using UnityEngine;
namespace CYBETIX.SDK.ShareKit
{
	public class FBShareDataAdapter:IShareDataAdapter
	{
		AndroidJavaClass unityFBAdapter = new AndroidJavaClass("ow.sdk.share.UnityFBAdapter");
		public FBShareDataAdapter(){
			
		}

		public string SDKVersion()
		{
			return unityFBAdapter.CallStatic<string>("sdkVersion");
		}

		public void Reset()
		{
			unityFBAdapter.CallStatic("reset");
		}

		public void LoginWithProfile(string callbackObj, string callbackMethod)
		{
			unityFBAdapter.CallStatic("loginWithProfile",callbackObj,callbackMethod);
		}

		public void ShareImage (string image, string title, string desc, string callbackObj, string callbackMethod)
		{
			unityFBAdapter.CallStatic("shareImage",image,title,desc,callbackObj,callbackMethod);

		}
	}
}
