// Stand-in for the phone's Java share classes ow.sdk.share.UnityFBAdapter, UnityTWAdapter and UnityLKAdapter: keep what was shared in lists a test can read and answer the caller.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ow.sdk.share
{
	public class SharedPost
	{
		public string Image, Title, Desc;
	}

	static class ShareDevice
	{
		internal static string Version(string name) { return name + " " + typeof(ShareDevice).Assembly.GetName().Version; }

		// A share goes through when the image file is there.
		internal static bool Share(List<SharedPost> posts, string image, string title, string desc)
		{
			if (string.IsNullOrEmpty(image) || !File.Exists(image)) return false;
			posts.Add(new SharedPost { Image = image, Title = title, Desc = desc });
			return true;
		}

		// Answers "status:message" with SendMessage to the named object.
		internal static void Answer(string callbackObj, string callbackMethod, bool success, string message)
		{
			GameObject target = GameObject.Find(callbackObj);
			if (target != null) target.SendMessage(callbackMethod, (success ? "1:" : "0:") + message);
		}

		// Shares and answers how it went.
		internal static void ShareAndAnswer(List<SharedPost> posts, string image, string title, string desc, string callbackObj, string callbackMethod)
		{
			bool ok = Share(posts, image, title, desc);
			Answer(callbackObj, callbackMethod, ok, ok ? "post " + posts.Count : "image not found");
		}
	}

	public static class UnityFBAdapter
	{
		public static readonly List<SharedPost> Shared = new List<SharedPost>();

		public static string sdkVersion() { return ShareDevice.Version("FB"); }
		public static void reset() { }

		// No account is signed in on this device, so a login fails.
		public static void loginWithProfile(string callbackObj, string callbackMethod)
		{
			ShareDevice.Answer(callbackObj, callbackMethod, false, "no account on this device");
		}

		public static void shareImage(string image, string title, string desc, string callbackObj, string callbackMethod) =>
			ShareDevice.ShareAndAnswer(Shared, image, title, desc, callbackObj, callbackMethod);
	}

	public static class UnityTWAdapter
	{
		public static readonly List<SharedPost> Shared = new List<SharedPost>();

		public static void init(string consumerKey, string consumerSecret) { }

		public static string sdkVersion() { return ShareDevice.Version("TW"); }
		public static void reset() { }

		public static void shareImage(string image, string title, string desc, string callbackObj, string callbackMethod) =>
			ShareDevice.ShareAndAnswer(Shared, image, title, desc, callbackObj, callbackMethod);
	}

	public static class UnityLKAdapter
	{
		public static readonly List<SharedPost> Shared = new List<SharedPost>();

		public static string sdkVersion() { return ShareDevice.Version("LK"); }

		public static bool shareImage(string image, string title, string desc) { return ShareDevice.Share(Shared, image, title, desc); }
	}
}
