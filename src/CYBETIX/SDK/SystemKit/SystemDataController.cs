/*
 * Passes an image string to one static method of an Android Java class and returns that method's
 * bool result.
 */
using CYBETIX.SDK.SystemKit;
using UnityEngine;
namespace CYBETIX.SDK.SystemKit
{
	//CYBETIX.SDK.SystemKit.SystemDataController
	public class SystemDataController
	{
		private static AndroidJavaClass unitySystemAdapter = new AndroidJavaClass("ow.sdk.system.UnitySystemAdapter");

		public SystemDataController ()
		{

		}

		public static bool SaveImage(string img)
		{
			return unitySystemAdapter.CallStatic<bool>("sysSaveImage",img);
		}
}
}
