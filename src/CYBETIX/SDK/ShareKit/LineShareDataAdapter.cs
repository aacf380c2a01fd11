/*
 * A Line share adapter whose Reset and login do nothing. ShareImage gets a bool straight back from
 * Java and sends "1:" or "0:" to the share controller's GameObject, in the status:message form
 * that ShareImageCallbackReturn splits.
 */
using UnityEngine;
namespace CYBETIX.SDK.ShareKit
{
	public class LineShareDataAdapter:IShareDataAdapter
	{
		AndroidJavaClass unityLKAdapter = new AndroidJavaClass("ow.sdk.share.UnityLKAdapter");
		public LineShareDataAdapter(){
		
		}

		public string SDKVersion()
		{
			return unityLKAdapter.CallStatic<string>("sdkVersion");
		}

		public void Reset()
		{
		}

		public void LoginWithProfile(string callbackObj, string callbackMethod)
		{
		}

		public void ShareImage (string image, string title, string desc, string callbackObj, string callbackMethod)
		{
			bool success = false;
			success = unityLKAdapter.CallStatic<bool>("shareImage",image,title,desc);
			ShareDataController.ShareInstance.gameObject.SendMessage (callbackMethod, (success?"1:":"0:"));

		}
	}
}
