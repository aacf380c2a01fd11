/*
 * Runs social login and image sharing through adapters chosen by type parameter, on a
 * MonoBehaviour singleton whose GameObject carries the class name. Each request stores its C#
 * callback, reuses or creates the adapter cached in _kits, and passes that name with a handler
 * name. Replies come back as "status:data" strings that the handlers split before calling the
 * stored callback, and only one callback of each kind is held. Static helpers capture screenshots
 * into a ShareKit folder under persistentDataPath and clear it.
 */
using System;
using UnityEngine;
using UnityEngine.Internal;

using System.IO;
using System.Collections;
namespace CYBETIX.SDK.ShareKit
{
	public class LoginProfile
	{
		public string userID;
		public string email;
		public string token;
		public string name;
		public string firstName;
		public string lastName;
	}

	//CYBETIX.SDK.ShareKit.ShareDataController
	public class ShareDataController:MonoBehaviour
	{
		private static ShareDataController _shareDataController = null;

		public delegate void LoginResultCallback(bool success,LoginProfile profile);
		public delegate void ShareResultCallback(bool success,string msg);

		LoginResultCallback lcallback;
		ShareResultCallback callback;

		public static string DefaultStoragePath {
			get {
				string path = Path.Combine(Application.persistentDataPath, "ShareKit");
				if(!Directory.Exists(path)){
					Directory.CreateDirectory(path);
				}
				return path;
			}
		}

		/// <summary>
		/// On mobile, CaptureScreenshot resolves its relative path against persistentDataPath, so
		/// both paths name the same file. The file is written after the frame renders and may not
		/// exist when this returns.
		/// </summary>
		public static string SaveScreenCaptureImage(string name)
		{
			string path = Path.Combine (DefaultStoragePath,name+ ".png");
			ScreenCapture.CaptureScreenshot (Path.Combine ("ShareKit", name+".png"));
			return path;
		}
		public static void ClearImages()
		{
			DirectoryInfo dirInfo = new DirectoryInfo(DefaultStoragePath);

			foreach (FileInfo file in dirInfo.GetFiles())
			{
				file.Delete();
			}

		}

		private ShareDataController(){

		}

		public static ShareDataController ShareInstance{
			get {

				if (_shareDataController == null) {
					GameObject go = new GameObject (typeof(ShareDataController).Name);
					_shareDataController = go.AddComponent<ShareDataController> ();
				}
				return _shareDataController;
			}
		}

		Hashtable _kits = new Hashtable();
		/// <summary>
		/// Expects a status digit, one separator and then data. For example, "1:{...}" parses the
		/// text after index 2 as a LoginProfile, and any other first character passes null. A
		/// non-null string shorter than two characters throws.
		/// </summary>
		void LoginCallbackReturn(string result){
			if (lcallback != null && result != null) {
				string status = result.Substring (0, 1);
				bool success = (status == "1");
				string data = result.Substring (2);

				lcallback(success,success?JsonUtility.FromJson<LoginProfile>(data):null);
			}
		}
		/// <summary>
		/// The split happens on every ':', so "1:a:b" passes true and "a". A reply without ':'
		/// throws.
		/// </summary>
		void ShareImageCallbackReturn(string result){
			if (callback != null && result != null)
			{
				string[] results = result.Split(':');
				callback(results[0]=="1",results[1]);
			}
		}
		private T GetResumableAdapter<T>() where T:IShareDataAdapter{
			T var = (T)_kits[typeof(T).Name];
			if (var == null && !typeof(T).Equals(typeof(IShareDataAdapter)))
			{
				var = Activator.CreateInstance<T>();
				_kits.Add (typeof(T).Name, var);
			}
			return var;
		}

		public string SDKVersion<T>() where T : IShareDataAdapter{
			string version = "CYBETIX SDK ShareKit : v1.0.1";
			var kit = ShareDataController.ShareInstance.GetResumableAdapter<T> ();
			if (kit != null) {
				version = kit.SDKVersion ();
			}
			return version;
		}

		public void Reset<T>()where T : IShareDataAdapter
		{
			var kit = ShareDataController.ShareInstance.GetResumableAdapter<T> ();
			if (kit != null) {
				kit.Reset();
			}
			return;
		}

		public void LoginWithProfile<T>(LoginResultCallback lcallback = null) where T : IShareDataAdapter
		{
			// The callback is stored before the adapter call because an adapter may reply
			// synchronously through SendMessage, as the Line adapter does.
			this.lcallback = lcallback;
			var kit = ShareDataController.ShareInstance.GetResumableAdapter<T> ();
			if (kit != null) {
				kit.LoginWithProfile(this.GetType().Name,"LoginCallbackReturn");
			}
		}

		public void ShareImage<T>(string image, string title, string desc, ShareResultCallback callback = null) where T: IShareDataAdapter
		{
			this.callback = callback;
			var kit = ShareDataController.ShareInstance.GetResumableAdapter<T> ();
			if (kit != null) {
				kit.ShareImage (image,title,desc,this.GetType().Name,"ShareImageCallbackReturn");
			}
		}

		public void Release(){
			_kits.Clear ();
		}
	}
}
