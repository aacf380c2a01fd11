/*
 * Gives game code one static entry point for ads, and the type parameter chooses the adapter that
 * handles each call. The adapter is created on first use and cached by type name, so later calls
 * reuse that instance and its state. Show stores its options in a shared static field that
 * adapters read when SDK events arrive, so only the options from the most recent Show get results.
 */
using UnityEngine;
using System;
using System.Collections;

namespace CYBETIX.SDK.AdsKit
{
public class ShowOptions
{
	public Action<ShowResult> resultCallback;

}

public class Advertisement
{
		public enum AdsType{
		Interstitial,
		RewardVideo
	}

	static Hashtable _adapters = new Hashtable();
	protected internal static ShowOptions _options;

	/// <summary>
	/// When T is IAdAdapter itself, this returns null and creates nothing, and each caller then
	/// skips the adapter.
	/// </summary>
	private static T GetResumableAdapter<T>() where T:IAdAdapter{
		T var = (T)_adapters[typeof(T).Name];
		if (var == null && !typeof(T).Equals(typeof(IAdAdapter)))
		{
			var = Activator.CreateInstance<T>();
			_adapters.Add (typeof(T).Name, var);
		}
		return var;
	}


	public static string SDKVersion<T>() where T : IAdAdapter{
		string version = "CYBETIX SDK AdsKit : v1.0.0";
		var kit = GetResumableAdapter<T> ();
		if (kit != null) {
			version = kit.SDKVersion ();
		}
		return version;
	}

	public static void Setup<T>() where T:IAdAdapter{
		var kit = GetResumableAdapter<T> ();
		if (kit != null) {
			kit.Setup ();
		}
		return;
	}

	public static bool IsReady<T>(AdsType type, string placement = null) where T : IAdAdapter{
		var kit = GetResumableAdapter<T>();
		if (kit != null) {
			return kit.IsReady (type, placement);
		}
		return false;
	}

	public static void Show<T>(AdsType type, string placement = null, ShowOptions options = null) where T : IAdAdapter{
		_options = options;
		var kit = GetResumableAdapter<T> ();
		if (kit != null) {
			kit.Show (type, placement);
		}
		return;
	}

	public static void OnApplicationPause<T>(bool isPaused) where T : IAdAdapter{
		var kit = GetResumableAdapter<T> ();
		if (kit != null) {
			kit.OnApplicationPause (isPaused);
		}
		return;
	}
}
}
