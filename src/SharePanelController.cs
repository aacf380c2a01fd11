/*
 * Previews a picture and sends it to a social share adapter. The picture is either the last file
 * listed in the Cap folder or a photo picked in the album UI. A successful share requests a reward
 * at most once per local date, tracked in PlayerPrefs. The share callbacks only set the static
 * callBackState. Update then runs the matching success or failure handler and resets the state to
 * NONE. Screenshot shares report through callback and album shares through photoCallback, but the
 * success handlers of both do the same work, as do the failure handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using CYBETIX.SDK.ShareKit;

public class SharePanelController : MonoBehaviour {
	public GameObject shareBgImage;
	public RawImage capImage;
	public bool isAlbum = false;
	public NetController netController;

	[Header ("Button")]
	public GameObject photoPanel;
	public GameObject editButton;
	public GameObject shareButton;

	[Header ("Panel")]
	public AlertPageController alertPageController;
	private bool isFullScreen = false;
	static ShareDataController.ShareResultCallback hm;
	static ShareDataController.ShareResultCallback hn;
	enum STATE
	{
		NONE ,
		SUCCESS ,
		LOST ,
		PHOTO_SUCCESS ,
		PHOTO_LOST ,
	};
	/// <summary>
	/// Static so that the callback lambdas, which are field initializers and cannot reach instance
	/// members, can record the result.
	/// </summary>
	static STATE callBackState = STATE.NONE;
	ShareDataController.ShareResultCallback callback = new ShareDataController.ShareResultCallback ((bool success, string msg) => {
		if (success) {
			Debug.Log ("Success " + success + " : msg " + msg);
			callBackState = STATE.SUCCESS;
		} else {
			Debug.Log ("Lost " + success + " : msg " + msg);
			callBackState = STATE.LOST;
		}
	});

	ShareDataController.ShareResultCallback photoCallback = new ShareDataController.ShareResultCallback ((bool success, string msg) => {
		if (success) {
			Debug.Log ("Photo Success " + success + " : msg " + msg);
			callBackState = STATE.PHOTO_SUCCESS;
		} else {
			Debug.Log ("Photo Lost " + success + " : msg " + msg);
			callBackState = STATE.PHOTO_LOST;
		}
	});

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The handlers run from Update rather than inside the callback. Only one result is kept,
		// so a second result before the next frame replaces the first.
		if (callBackState == STATE.SUCCESS) {
			DoShareSuccess ();
			callBackState = STATE.NONE;
		} else if (callBackState == STATE.LOST) {
			DoShareLost ();
			callBackState = STATE.NONE;
		} else if (callBackState == STATE.PHOTO_SUCCESS) {
			DoPhotoShareSuccess ();
			callBackState = STATE.NONE;
		} else if (callBackState == STATE.PHOTO_LOST) {
			DoPhotoShareLost ();
			callBackState = STATE.NONE;
		}
	}

	void DoShareSuccess () {
		ShareReward ();
		alertPageController.CancelPopUp ();
	}

	void DoShareLost () {
		alertPageController.DelayPopUp ("Share Lost Image");
	}

	void DoPhotoShareSuccess () {
		ShareReward ();
		alertPageController.CancelPopUp ();
	}

	void DoPhotoShareLost () {
		alertPageController.DelayPopUp ("Share Lost Image");
	}

	void ShareReward () {
		// The key is the tick count of local midnight, so every share on the same date gives the
		// same string.
		DateTime d = DateTime.Now.Date;
		string currentDay = d.Ticks.ToString();
		string lastRewardDay = PlayerPrefs.GetString ("LAST SHARE TIME", string.Empty);
		// The new date is set without PlayerPrefs.Save, so it reaches storage the next time
		// PlayerPrefs is saved.
		if (currentDay != lastRewardDay) {
			netController.PatchShareReward ();
			PlayerPrefs.SetString ("LAST SHARE TIME", currentDay);
		}
	}


	public void OnClickShareButton () {
		isFullScreen = false;
		var alertPage = GetComponent<AlertPageController> ();
		alertPage.PopUp (shareBgImage);
		// isAlbum chooses the source: the file picked in the album UI, or the last file listed in
		// the Cap folder.
		if (isAlbum) {
			photoCap ();
		} else {
			ShowCap ();
		}
		ZenriNex.ButtonSoundController.Instance.PlayOn ();
	}

	/// <summary>
	/// Always previews the Cap file, never the album photo.
	/// </summary>
	public void GoShowCap() {
		isFullScreen = true;
		var alertPage = GetComponent<AlertPageController> ();
		alertPage.PopUp (shareBgImage);
		ShowCap ();
	}

	void ShowCap() {
		var filepath = GetFileString ();
		StartCoroutine (LoadRemoteImage (filepath));
	}

	void photoCap() {
		var filepath = DaltaLor.UiController.Instance.selFilePath;
		StartCoroutine (LoadRemoteImage (filepath));
	}

	/// <summary>
	/// Deletes the same file GetFileString chooses, that is, the last one listed.
	/// </summary>
	public void delPhotoCap() {
		string path = GetFileString ();
		if (path != null) {
			File.Delete (path);
		}
	}

	/// <summary>
	/// Runs straight through up to the yield. A missing file sets the texture to null, which clears
	/// the preview. LoadImage resizes the 2x2 texture to the decoded image's own size.
	/// </summary>
	public IEnumerator LoadRemoteImage (string filePath) {
		Debug.Log ("Load " + filePath);
		Texture2D tex = null;
		if (File.Exists (filePath)) {
			byte[] fileData = File.ReadAllBytes (filePath);
			tex = new Texture2D (2, 2);
			tex.LoadImage (fileData);
		}
		capImage.texture = tex;
		yield return 0;
	}

	/// <summary>
	/// Returns null if the Cap folder is missing or empty; otherwise it returns the last path
	/// Directory.GetFiles gives. Those paths already include the folder, so Path.Combine returns
	/// them unchanged.
	/// </summary>
	string GetFileString() {
		string path = Path.Combine (Application.persistentDataPath, "Cap");
		if (!Directory.Exists (path)) {
			return null;
		}
		var info = Directory.GetFiles (path);
		if (info.Length > 0) {
			return Path.Combine (path ,info [info.Length - 1]);
		}
		return null;
	}
	void TestState () {
		callBackState = STATE.SUCCESS;
	}
	public void ShareFacebook() {
		Debug.Log("ShareFacebook");
		var filepath = GetFileString ();
		Debug.Log ("share img = " + filepath);
		// When there is no file, nothing is shared and no callback runs.
		if (filepath != null) {
			ShareDataController.ShareInstance.ShareImage<FBShareDataAdapter>(filepath, "Facebook Share", "圖片分享", callback);
		}
	}
	public void ShareTwitter() {
		Debug.Log("ShareTwitter");
		var filepath = GetFileString ();
		if (filepath != null) {
			ShareDataController.ShareInstance.ShareImage<TWShareDataAdapter>(filepath, "Twitter Share", "圖片分享", callback);
		}
	}
	public void ShareLine() {
		Debug.Log ("ShareLine");
		var filepath = GetFileString ();
		if (filepath != null) {
			ShareDataController.ShareInstance.ShareImage<LineShareDataAdapter>(filepath, "Line Share", "圖片分享", callback);
		}
	}
	/// <summary>
	/// Album shares take the path picked in the album UI and report through photoCallback.
	/// </summary>
	public void ShareFacebookByPhoto() {
		var filepath = DaltaLor.UiController.Instance.selFilePath;
		Debug.Log ("share img = " + filepath);
		if (filepath != null) {
			ShareDataController.ShareInstance.ShareImage<FBShareDataAdapter>(filepath, "Facebook Share Photo", "照片分享", photoCallback);
		}
	}

	public void ShareTwitterByPhoto() {
		var filepath = DaltaLor.UiController.Instance.selFilePath;
		if (filepath != null) {
			ShareDataController.ShareInstance.ShareImage<TWShareDataAdapter>(filepath, "Twitter Share photo", "照片分享", photoCallback);
		}
	}
	public void ShareLineByPhoto() {
		Debug.Log ("ShareLineByPhoto");
		var filepath = DaltaLor.UiController.Instance.selFilePath;
		if (filepath != null) {
			ShareDataController.ShareInstance.ShareImage<LineShareDataAdapter>(filepath, "Line Share photo", "照片分享", photoCallback);
		}
	}
}
