/*
 * Saves a screenshot as a PNG under the app's persistent "Cap" folder, then hands off to the share
 * panel. A button click hides the on-screen controls behind a transparent cover and sets readyCap.
 * The next Update starts the capture coroutine, which waits for the end of the frame, crops the
 * image when the layout is long, writes the file and restores the controls.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using ZenriNex;
using System;
using UnityEngine.UI;

public class ScreenCapController : MonoBehaviour {
	public GameObject screenCapButton;
	public GameObject leftDownPanel;
	public GameObject coverPanel;
	public GameObject shareButton;
	public GameObject qaButton;

	/// <summary>
	/// Set by the click handler and consumed once in Update, so the capture starts on a later
	/// frame, after the hidden controls have been rendered away.
	/// </summary>
	private bool readyCap = false;
	private bool isFullScreen = false;

	public SoulListController soulListController;

	void Start () {
	
	}
	
	void Update () {
		if (readyCap) {
			StartCoroutine (Capture ());
			readyCap = false;
		}
	}


	public void OnClickScreenCapButton(bool isFull){
		// When the share tutorial takes over, nothing is hidden and no capture is queued.
		if (GetComponent<OWMainGame.GameUiController> ().SetShareTutor ()) {
			return;
		}
		coverPanel.GetComponent<Image>().color = new Color(0,0,0,0);
		screenCapButton.SetActive (false);
		leftDownPanel.SetActive (false);
		shareButton.SetActive (false);
		qaButton.SetActive (false);
		coverPanel.SetActive (true);
		readyCap = true;
		isFullScreen = isFull;

		ButtonSoundController.Instance.PlayOn ();
	}
	

	IEnumerator Capture()
	{  
		// Reading the screen before rendering finishes would miss the current frame.
		yield return new WaitForEndOfFrame();    //等待渲染线程结束  

		OWMainGame.GameUiController gameUiController = this.GetComponent<OWMainGame.GameUiController> ();

		Texture2D tempTex = ScreenCapture.CaptureScreenshotAsTexture(); 

		Texture2D tex = tempTex;
		if (gameUiController.sizeController.isLong)
		{
			int w = tempTex.width;
			// On long layouts, a centred band with height width × 1.7791667 is copied out. For
			// example, a 1080×2340 shot gives h 1921 and ys (2340 − 1921) / 2 = 209, so rows 209
			// through 2129 are copied.
			int h = (int)(tempTex.width * 1.7791667f);
			tex = new Texture2D(tempTex.width, h, TextureFormat.ARGB32, false);

			int ys = (tempTex.height - h) / 2;

			for (int y = 0; y < h; ++y)
			{
				for (int x = 0; x < w; ++x)
				{
					Color c = tempTex.GetPixel(x, y + ys);
					tex.SetPixel(x, y, c);
				}
			}
			tex.Apply();
		}

		// DateTime ticks make the name unique for each capture within one device clock.
		string filename = DateTime.Now.Ticks.ToString () + ".png";
		string filePath = Path.Combine(Application.persistentDataPath, "Cap");
		// If directory does not exist, create it.
		if (!Directory.Exists(filePath)) {
			Directory.CreateDirectory(filePath);
		}

		Debug.Log (filePath);

		filePath = Path.Combine (filePath, filename);

		Debug.Log (filePath);

		var pic = tex.EncodeToPNG();
		File.WriteAllBytes(filePath, pic);
		// The cropped copy is a separate texture only on long layouts, so it is destroyed only
		// when it differs from the captured one.
		Destroy (tempTex);
		if (tex != tempTex) Destroy (tex);

		screenCapButton.SetActive (true);
		leftDownPanel.SetActive (true);
		shareButton.SetActive (true);
		qaButton.SetActive (true);
		coverPanel.SetActive (false);
		// The controls are restored first, then the share panel is opened. The capture button is
		// switched off again after that.
		gameUiController.sharePanel.GetComponent<SharePanelController> ().GoShowCap ();
		screenCapButton.SetActive (false);
	}

	/// <summary>
	/// Only after a full-screen capture does closing the alert hide all soul particles, which also
	/// pauses spawning, and show the capture button.
	/// </summary>
	public void SetCloseAlertPanel(){
		if (isFullScreen) {
			soulListController.HideForUi ();
			screenCapButton.SetActive (true);
		}
	}
}
