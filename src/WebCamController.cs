/*
 * Runs the live camera view and photo capture. Start applies saved clothing parameters to the
 * character, opens the first camera device and starts a coroutine that sizes the view once frames
 * arrive. The photo button arms a countdown that Update runs down; at zero it captures the screen,
 * crops a square from the middle, shows it, saves it as a PNG and flashes a white cover that fades
 * out through iTween callbacks. A separate wake-up flag makes Update show an alarm message once
 * the alert panel is free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OWCamera;
using ZenriNex;
using System.IO;
using System;
using OWUtility;

public class WebCamController : MonoBehaviour
{
        private static WebCamController s_Instance;

        public GameObject topBoard;
        public GameObject bottomBoard;
        public GameObject poseController;
        public GameObject countDownController;
        public GameObject coverPanel;
        public Text countDownText;
        /// <summary>
        /// Stays null when no camera device exists; OnDestroy and the back and album actions test
        /// for this.
        /// </summary>
        private WebCamTexture webCamTexture;
        public RawImage cameraImg;
        public RawImage capImage;

        public GameObject mainDataObj;

        public Text angleText;
        public DelayButtonController delayButton;
        public AudioSource shutterAudio;
        public GameObject alertPanel;
        public SizeController sizeController;

        /// <summary>
        /// Saved in Start before the camera rotation is applied.
        /// </summary>
        public Quaternion baseRotation;
        public int currentCamIndex;

        public SimpleModel mainCharacter;

        /// <summary>
        /// takePhoto arms the countdown in Update; readyTime is the seconds left.
        /// </summary>
        private bool takePhoto;
        private float readyTime;

        /// <summary>
        /// Set by StartWakeUpFunc and cleared by CheckWakeUp once the alarm has been shown.
        /// </summary>
        private bool wakeUpMark;

        #region Singleton
        /// <summary>
        /// Returns the scene's WebCamController, making a bare one on a new GameObject only when
        /// none exists.
        /// </summary>
        public static WebCamController Instance
        {
                get
                {
                        if (s_Instance == null)
                        {
                                s_Instance = FindObjectOfType(typeof(WebCamController)) as WebCamController;
                                if (s_Instance == null)
                                {
                                        var go = new GameObject("WebCamController");
                                        s_Instance = go.AddComponent<WebCamController>();
                                }
                        }
                        return s_Instance;
                }
        }
        #endregion

        /// <summary>
        /// When no "Main Data Controller" exists, a loading-screen prefab is spawned and the search
        /// repeated, so mainDataObj stays null unless that prefab brings an object of that name.
        /// </summary>
        void Awake()
        {
                mainDataObj = GameObject.Find("Main Data Controller");
                if (mainDataObj == null)
                {
                        UnityEngine.Debug.Log("Not found Main Data Controller");
                        var loadPrefab = Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject))) as GameObject;
                        if (loadPrefab != null)
                        {
                                Debug.Log("Resources load OK" + loadPrefab.name);
                                loadPrefab.name = "Loading Screen Landscape Canvas";
                                mainDataObj = GameObject.Find("Main Data Controller");
                        }
                }
                else
                {
                        Debug.Log("mainDataObj = " + mainDataObj.name);
                }
                // Replaces any inspector value with the AudioSource on this GameObject, which
                // plays the shutter sound.
                shutterAudio = gameObject.GetComponent<AudioSource>();
        }

        // Use this for initialization
        void Start()
        {
                // Reads the character that UiController created in its Awake.
                mainCharacter = UiController.Instance.mainCharacter;

                GameObject main = GameObject.Find("Main Data Controller");
                WearTypeInfoController typeController = main.GetComponent<WearTypeInfoController>();
                WearItemInfoController itemController = main.GetComponent<WearItemInfoController>();
                CharacterWearCloth characterWearClothCotorller = main.GetComponent<CharacterWearCloth>();

                // Each wearDic entry maps a wear type index to an item index; for each pair both
                // lookups must succeed, and then the type's parameter is set to the item's dress
                // code on the character. Pairs with a missing lookup are skipped.
                foreach (KeyValuePair<int, int> itemInfo in characterWearClothCotorller.wearDic)
                {
                        WearTypeInfo wearType = typeController.GetWearTypeInfoIndex(itemInfo.Key);
                        WearItemInfo wearItem = itemController.GetWearItemInfo(itemInfo.Key, itemInfo.Value);
                        if (wearType != null && wearItem != null)
                        {
                                mainCharacter.setParamFloat(wearType.parameter, wearItem.dressCode);
                        }
                }

                // With no camera, this returns before webCamTexture is created; Update then skips
                // the countdown and OnClickChangeCam returns early.
                if (WebCamTexture.devices.Length <= 0)
                        return;

                WebCamDevice[] devices = WebCamTexture.devices;
                String backCameraName = devices[0].name;

                int arrayLength = devices.Length;
                // Always opens the first device in the list; OnClickChangeCam switches between the
                // first two.
                webCamTexture = new WebCamTexture(devices[0].name);

                cameraImg.texture = webCamTexture;
                cameraImg.material.mainTexture = webCamTexture;
                Debug.Log("webcamTexture Width " + webCamTexture.width.ToString());
                Debug.Log("webcamTexture Height " + webCamTexture.height.ToString());

                Debug.Log("Screen Width " + Screen.width.ToString());
                Debug.Log("Screen Height " + Screen.height.ToString());


                baseRotation = transform.rotation;
                webCamTexture.Play();

                // The view is counter-rotated by the camera's reported angle, so a reading of 90
                // sets this transform's z rotation to -90.
                int angle = webCamTexture.videoRotationAngle;
                angleText.text = angle.ToString();
                transform.rotation = Quaternion.Euler(0f, 0f, -angle);

                // The image stays black until InitWebTexture has resized it, which hides the
                // wrongly sized first frames.
                cameraImg.color = Color.black;
                StartCoroutine(InitWebTexture());

        }

        /// <summary>
        /// Waits half a second so the camera can deliver frames before its size is read, then
        /// scales the image to 480 units tall while keeping the aspect ratio: a 1280x720 feed gives
        /// ratio 1.5 and a width of about 853.3.
        /// </summary>
        IEnumerator InitWebTexture()
        {
                print(Time.time);
                yield return new WaitForSeconds(0.5f);
                print(Time.time);

                Debug.Log("webcamTexture Width " + webCamTexture.width.ToString());
                Debug.Log("webcamTexture Height " + webCamTexture.height.ToString());

                float imgWidth = webCamTexture.width;
                float imgHeight = webCamTexture.height;
                float ratio = imgHeight / 480f;

                imgWidth /= ratio;
                cameraImg.rectTransform.sizeDelta = new Vector2(imgWidth, 480f);
                cameraImg.color = Color.white;
        }

        /// <summary>
        /// Does nothing with fewer than two devices. Otherwise it stops the feed, swaps between
        /// devices 0 and 1 only, restarts, re-applies the rotation and mirroring, and resizes the
        /// view again through InitWebTexture.
        /// </summary>
        public void OnClickChangeCam()
        {
                ButtonSoundController.Instance.PlayOn();
                WebCamDevice[] devices = WebCamTexture.devices;
                if (devices.Length < 2)
                {
                        return;
                }


                webCamTexture.Stop();

                webCamTexture.deviceName = (webCamTexture.deviceName == devices[0].name) ? devices[1].name : devices[0].name;
                // webindex records which of the two devices is now active, for the front-facing
                // check below.
                int webindex = ((webCamTexture.deviceName == devices[0].name) ? 0 : 1);
                webCamTexture.Play();

                int angle = webCamTexture.videoRotationAngle;
                angleText.text = angle.ToString();
                transform.rotation = Quaternion.Euler(0f, 0f, -angle);
                cameraImg.color = Color.black;

                // Front cameras are mirrored: at 0 or ±180 degrees by flipping x, at other angles
                // by flipping y because of the rotation; back cameras get normal scale. Only this
                // method sets the scale.
                if (devices[webindex].isFrontFacing)
                {
                        if (angle == 0 || Mathf.Abs(angle) == 180)
                                cameraImg.transform.localScale = new Vector3(-1f, 1f, 1f);
                        else
                                cameraImg.transform.localScale = new Vector3(1f, -1f, 1f);
                }
                else
                        cameraImg.transform.localScale = new Vector3(1f, 1f, 1f);

                StartCoroutine(InitWebTexture());
        }

        /// <summary>
        /// The countdown only runs when a device exists; the wake-up check runs either way.
        /// </summary>
        void Update()
        {
                if (WebCamTexture.devices.Length > 0)
                {

                        if (takePhoto)
                        {
                                // With a 3 s delay readyTime starts at 4, shows 4, 3, 2, 1 and 0
                                // as it falls, and the shot is taken on the first frame it drops
                                // below zero.
                                readyTime -= Time.deltaTime;
                                if (readyTime < 0f)
                                {
                                        readyTime = 0f;
                                        countDownController.SetActive(false);
                                        SaveScreen();
                                        takePhoto = false;
                                        shutterAudio.Play();
                                }
                                else
                                        countDownText.text = ((int)readyTime).ToString();
                        }
                }
                if (wakeUpMark)
                        CheckWakeUp();
        }

        /// <summary>
        /// Waits while the alert panel is open, so the alarm never replaces another popup; after
        /// that it runs only once per StartWakeUpFunc.
        /// </summary>
        private void CheckWakeUp()
        {
                if (alertPanel.gameObject.activeSelf)
                {
                        return;
                }

                wakeUpMark = false;
                alertPanel.GetComponent<AlertPageController>().PopUp("Alram Image");
                string msg = WakeUpDataController.Instance.GetAlarmMsg();
                alertPanel.GetComponent<AlertPageController>().SetCurrentText(msg);
                PlayAlarmController alarmController = mainDataObj.GetComponent<PlayAlarmController>();
                // Needs mainDataObj to carry a PlayAlarmController.
                alarmController.Play(string.Empty);

        }

        /// <summary>
        /// Releases the camera when the object goes away, including on scene changes that didn't
        /// stop it first.
        /// </summary>
        private void OnDestroy()
        {
                if (webCamTexture != null)
                {
                        webCamTexture.Stop();
                }
        }

        /// <summary>
        /// Holding the character first keeps it still through the countdown; the cover panel is
        /// switched on now and faded out once the capture is done.
        /// </summary>
        public void OnClickPhotoButton()
        {
                ButtonSoundController.Instance.PlayOn();
                UiController.Instance.LockMove();
                takePhoto = true;
                readyTime = delayButton.GetDelayTime() + 1f; //先加1秒讓frame計算出來
                // With the added second the countdown is shown for any non-negative delay.
                countDownController.SetActive(readyTime > 0f);
                countDownText.text = ((int)readyTime).ToString();
                coverPanel.SetActive(true);
        }

        /// <summary>
        /// Only stops the camera and plays the click sound; no scene change happens here.
        /// </summary>
        public void OnClickBackButton()
        {
                if (webCamTexture != null)
                {
                        webCamTexture.Stop();
                }
                ButtonSoundController.Instance.PlayOn();
        }

        /// <summary>
        /// 將現在畫面截圖
        /// </summary>
        public void SaveScreen()
        {
                // The capture runs as a coroutine because it has to wait for the end of the frame
                // before reading the screen.
                StartCoroutine(Capture());
        }

        private IEnumerator FileCapture()
        {
                yield return new WaitForEndOfFrame();
                long tick = DateTime.Now.Ticks;
                string filename = tick.ToString() + ".png";
                string filePath = Path.Combine(Application.persistentDataPath, "Photo");
                if (!Directory.Exists(filePath))
                {
                        Directory.CreateDirectory(filePath);
                }
                filePath = Path.Combine(filePath, filename);

                ScreenCapture.CaptureScreenshot(filePath);
                Texture2D tex = ScreenCapture.CaptureScreenshotAsTexture(1);
                Debug.Log("Texture2D " + tex.width.ToString());


                Debug.Log("File Path: " + filePath);

                topBoard.SetActive(true);
                bottomBoard.SetActive(true);
        }

        /// <summary>
        /// Crops a square from a screen laid out for 480x854 units. With a 1708 px tall screen
        /// ratio is 0.5, so the square is 960 px wide, starts 368 px up and, on a 1080 px wide
        /// screen, 60 px in from the left.
        /// </summary>
        private IEnumerator Capture()
        {
                yield return new WaitForEndOfFrame();
                Texture2D tex1 = ScreenCapture.CaptureScreenshotAsTexture(1);
                float ratio = 854f / tex1.height;
                Debug.Log("rstio " + ratio.ToString() + " th = " + tex1.height.ToString());
                int capWidth = (int)(480f / ratio);
                int startY = (int)(184f / ratio);
                int offsetX = -(capWidth - tex1.width) / 2;

                // On tall screens the crop start is measured inside a band of width × 1.78,
                // centered vertically: at 1080x2340 the band is 1922.4 high, 418 px are left over,
                // and startY = 209 + 417 = 626.
                if (sizeController.isLong)
                {
                        float screenWidth = Screen.width;
                        float screenHeight = Screen.height;

                        float usingScreenHeight = (Screen.width * 1.78f);
                        int usedScreenHeight = Screen.height - (int)usingScreenHeight;
                        Debug.Log("Use Height:" + usingScreenHeight.ToString() + " " + usedScreenHeight);
                        startY = usedScreenHeight / 2 + (int)(usingScreenHeight * 0.217f);
                }


                // When the square would be wider than the screen, it shrinks by twice the overhang
                // and starts at x 0: capWidth 960 on a 900 px screen gives offset -30, so the
                // width becomes 900.
                if (offsetX < 0)
                {
                        capWidth = capWidth + (offsetX * 2);
                        offsetX = 0;
                }
                Debug.Log("小於OFFSETX = " + offsetX.ToString() + " CW = " + capWidth.ToString() + " Tex1W =  " + tex1.width.ToString());
                Texture2D tex = new Texture2D(capWidth, capWidth, TextureFormat.ARGB32, false);

                // Copies pixels one at a time into a square texture; Texture2D rows count from the
                // bottom, so startY is measured up from the lower edge.
                for (int x = 0; x < capWidth; x++)
                {
                        for (int y = 0; y < capWidth; y++)
                        {
                                Color pixelColor = tex1.GetPixel(x + offsetX, y + startY);
                                tex.SetPixel(x, y, pixelColor);
                        }
                }
                // Apply uploads the copied pixels; the full screenshot is destroyed once the copy
                // is done.
                tex.Apply();
                Destroy(tex1);
                // The cover turns solid white and then fades out, which gives the shutter flash.
                coverPanel.GetComponent<Image>().color = Color.white;
                FadeOutCover();
                Texture2D webCapTex = ScreenCapture.CaptureScreenshotAsTexture(1);
                Destroy(webCapTex);
                // The earlier preview texture is destroyed before being replaced so that each
                // photo doesn't leave one behind.
                Destroy(capImage.texture);
                capImage.texture = tex;
                byte[] bytes = tex.EncodeToPNG();
                // Files are named by the current tick count and kept in a Photo folder under
                // persistentDataPath, which is created if missing.
                long tick = DateTime.Now.Ticks;
                string filename = tick.ToString() + ".png";
                string filePath = Path.Combine(Application.persistentDataPath, "Photo");
                Debug.Log(filePath);
                if (!Directory.Exists(filePath))
                {
                        Directory.CreateDirectory(filePath);
                }
                filePath = Path.Combine(filePath, filename);
                Debug.Log(filePath);
                File.WriteAllBytes(filePath, bytes);

                topBoard.SetActive(true);
                bottomBoard.SetActive(true);
        }

        /// <summary>
        /// Animates a value from 1 to 0 over 0.5 s, calling OnUpdateFadeOut with each step and
        /// OnComplete at the end, both on this GameObject.
        /// </summary>
        public void FadeOutCover()
        {
                iTween.ValueTo(coverPanel, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "OnUpdateFadeOut", "onupdatetarget", this.gameObject, "oncomplete", "OnComplete", "onCompleteTarget", this.gameObject));
        }

        /// <summary>
        /// Keeps the cover white and sets only its alpha.
        /// </summary>
        public void OnUpdateFadeOut(float alpha)
        {
                coverPanel.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
        }

        /// <summary>
        /// Turns the cover off after the fade so it no longer covers the screen.
        /// </summary>
        public void OnComplete()
        {
                coverPanel.SetActive(false);
        }

        /// <summary>
        /// 前往相簿
        /// </summary>
        public void GoToAlbum()
        {
                ButtonSoundController.Instance.PlayOn();
                // The camera is stopped before the scene change is requested.
                if (webCamTexture != null)
                {
                        webCamTexture.Stop();
                }
                EasyLoading.Instance.ChangeScene("Album Scene");
        }

        /// <summary>
        /// Only arms the flag; the alarm appears on a later Update once the alert panel is closed.
        /// </summary>
        public void StartWakeUpFunc()
        {
                wakeUpMark = true;
        }

        /// <summary>
        /// Leaves the camera running; OnDestroy stops it when this object goes away.
        /// </summary>
        public void GotoMainGame()
        {
                EasyLoading.Instance.ChangeScene("Main Game");
        }

}
