/*
 * Runs the outing screen. Nine place buttons are locked by the player's good-feel rate, and three
 * item toggles change the shown success rate, good-feel points and hours. OnClickPlace records the
 * choice, and OnClickOkButton opens the active panel in its confirm state. SendGoNow posts the
 * choice through NetController, and on success receivePlayerStroll stores the outing's id and
 * rewards, calls GoNow to spend items and stamp start and end times, then leaves the scene. Walk
 * state lives in "Walk …" PlayerPrefs keys. Start and receiveGetPlayerStroll use those keys to
 * reopen the panel in its running state, and ClearAllKey wipes them.
 */
namespace RendaLia
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;
	using SimpleJSON;

	public class UiController : MonoBehaviour {
		private static UiController s_Instance;

		public Sprite[] sprites;

		public Text chooseText;

		public Text succesText;
		public Text needTimeText;
		public ChangeIconButton goodFeelBtn;
		public ChangeIconButton succesBtn;
		public ChangeIconButton needTimeBtn;

		public GameObject mainDataObj;

		public CurrencyInfo currencyInfo;

		public Button okButton;
		public Button resultOkButton;

		public Text goodFeelAmountText;
		public Text succesAmountText;
		public Text needTimeAmountText;
		public GameObject activePanel;
		public StoryFlowController storyFlowController;

		public StoryInfo currentStoryInfo;

		public Text goodFeelPointText;

		[Header("Net Object")]
		public NetController netController;
		string resultId = string.Empty; 

		[Header("Alert")]
		public AlertPageController alertPageController;
		public GameObject placeErrorObj;
		public Text netErrorText;
		public Button errorNoButton;
		public Button errorYesButton;
		[Header("Place Ui")]
		public GameObject placeButtonList;

		/// <summary>
		/// Set only in Start from the saved ticks. GoNow declares locals with the same names and
		/// leaves these fields untouched.
		/// </summary>
		DateTime startTime;
		DateTime endTime;
		public GameObject mainPanelBottomObject;
		GameObject tutorObj;
		/// <summary>
		/// Tutorial state. 0 means none, 1 means waiting for the alert page to be free before
		/// showing it, and 2 means shown and waiting for it to close. Update moves it forward.
		/// </summary>
		int tutorFlag = 0;

		GameObject selectPlaceObj;

		/// <summary>
		/// Set by StartWakeUpFunc and cleared by CheckWakeUp once the alarm popup has been shown.
		/// </summary>
		bool wakeUpMark = false;

		/// <summary>
		/// Returns the scene's UiController if one exists. Otherwise it adds one to a new empty
		/// GameObject, and that instance has none of the inspector fields set.
		/// </summary>
		public static UiController Instance
		{
			get {
				if (s_Instance == null) {
					s_Instance = FindObjectOfType(typeof (UiController)) as UiController;

					if (s_Instance == null) {
						GameObject _obj = new GameObject("UiController");
						s_Instance = _obj.AddComponent<UiController>();
					}
				}
				return s_Instance;
			}
		}

		void Awake()
		{
			// If the data object is missing, the loading-screen prefab is instantiated from
			// Resources and the name lookup runs again. Everything from currencyInfo onward reads
			// from mainDataObj.
			mainDataObj = GameObject.Find("Main Data Controller");
			if (mainDataObj == null) {
				Debug.Log("Not found Main Data Controller");
				GameObject _obj = Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject))) as GameObject;
                if (_obj != null)
                {
                    Debug.Log("Resources load OK " + _obj.name);
                    _obj.name = "Loading Screen Landscape Canvas";
                    mainDataObj = GameObject.Find("Main Data Controller");
                }
			}else{
				Debug.Log("mainDataObj = " + mainDataObj.name);
			}
			
			currencyInfo = mainDataObj.GetComponent<CurrencyInfoController>().currencyInfo;

			// Story progress defaults to 0 when it has never been saved.
			int playerProgress = PlayerPrefs.GetInt("Story Progress", 0);
			currentStoryInfo = storyFlowController.GetStoryInfo(playerProgress);
			Debug.Log("currentStoryInfo " + currentStoryInfo.storyName + " " + currentStoryInfo.ToString());
		}

		// Use this for initialization
		void Start () {

			UpdateItemText();

			int goodFeelRate = CurrencyInfoController.Instance.currencyInfo.GetGoodFeelRate();
			// Expects at least nine children under placeButtonList. Child 0 is never locked and is
			// selected at start. Other children lock when the rate is below their goodFeelPercent.
			// For example, a rate of 30 against a requirement of 40 stays locked.
			for (int i = 0; i < 9; i++) {
				PlaceButtonInfo _placeInfo = placeButtonList.transform.GetChild(i).GetComponent<PlaceButtonInfo>();
				_placeInfo.Setup(i);
				if (i != 0) {
					_placeInfo.SetLock(goodFeelRate < _placeInfo.goodFeelPercent);
				}else{
					_placeInfo.OnClickPlace();
				}
			}

			// A saved start time means an outing is underway. The ticks saved by GoNow or
			// receiveGetPlayerStroll are parsed back, and long.Parse throws on any non-numeric
			// value.
			if (PlayerPrefs.HasKey("Walk Start Time")) {
				//	Show panel
				Debug.Log("散步進行中");
				string startTimeString = PlayerPrefs.GetString("Walk Start Time");
				long startTicks = long.Parse(startTimeString);
				startTime = new DateTime(startTicks);
				string endTimeString = PlayerPrefs.GetString("Walk End Time");
				long endTicks = long.Parse(endTimeString);
				endTime = new DateTime(endTicks);

				// This span is only logged.
				TimeSpan ts1 = DateTime.Now - startTime;

				Debug.Log("H" + ts1.Hours.ToString());
				Debug.Log("M" + ts1.Minutes.ToString());
				Debug.Log("S" + ts1.Seconds.ToString());

				Debug.Log(ts1.ToString());

				ActivePanelController _activePanel = activePanel.GetComponent<ActivePanelController>();
				_activePanel.SetPlaceId(PlayerPrefs.GetInt("Walk Place", 0));
				_activePanel.SetRunningState();
				_activePanel.SetupUi();

				activePanel.SetActive(true);
				mainPanelBottomObject.SetActive(false);


			}else{
				activePanel.SetActive(false);
			}

			// Both server requests go out on every scene start, whether or not an outing was
			// restored above.
			netController.GetStrollAll();
			netController.GetPlayerStroll();

			tutorFlag = PlayerPrefs.GetInt("Out Door Tutor", 0);
		}

		// Update is called once per frame
		void Update () {
			if (wakeUpMark) {
				CheckWakeUp();
			}
			// The tutorial waits until the alert page is inactive so it never replaces another
			// popup. Deleting the key before moving to state 2 makes it show only once.
			if (tutorFlag == 1) {
				if (!alertPageController.gameObject.activeSelf) {
					tutorObj = GameObject.Instantiate(Resources.Load<GameObject>("Tutor/Tutorial Panel Take To Walk"));
					tutorObj.transform.SetParent(alertPageController.transform);
					tutorObj.transform.localPosition = Vector3.zero;
					tutorObj.transform.localScale = Vector3.one;
					tutorObj.SetActive(true);
					alertPageController.PopUp(tutorObj);

					PlayerPrefs.DeleteKey("Out Door Tutor");
					PlayerPrefs.Save();		
					tutorFlag = 2;
				}
			}else if(tutorFlag == 2){
				// Once the tutorial object deactivates itself, the alert page is hidden and the
				// instance destroyed.
				if (tutorObj.activeSelf == false) {
					alertPageController.gameObject.SetActive(false);
					GameObject.DestroyObject(tutorObj);			
					tutorFlag = 0;
				}
			}
		}

		void CheckWakeUp()
		{
			// Returning early keeps wakeUpMark set, so Update retries each frame until the alert
			// page is free.
			if (alertPageController.gameObject.activeSelf) {
				return;
			}
			wakeUpMark = false;
			alertPageController.PopUp("Alram Image");
			string msg = WakeUpDataController.Instance.GetAlarmMsg();
			alertPageController.SetCurrentText(msg);
			PlayAlarmController playController = mainDataObj.GetComponent<PlayAlarmController>();
			playController.Play(string.Empty);
		}

		//======
		//Ui
		//======
		public void OnClickPlace(int placeId, GameObject go)
		{
			// This selection is what UpdateText, UpdateLock, OnClickOkButton, GoNow and SendGoNow
			// all read.
			selectPlaceObj = go;

			Debug.Log("OnClickPlace " + placeId.ToString());
			PlaceButtonInfo _placeButtonInfo = go.GetComponent<PlaceButtonInfo>();
			chooseText.text = _placeButtonInfo.place;

			UpdateText();
			UpdateLock();
			okButton.gameObject.SetActive(true);
			ZenriNex.ButtonSoundController.Instance.PlayOn();
		}

		public void UpdateText()
		{
			if (selectPlaceObj == null) {
				return;
			}
			PlaceButtonInfo _placeButtonInfo = selectPlaceObj.GetComponent<PlaceButtonInfo>();
			// Worked example: successRate 30 plus rate 40 gives 70. The success toggle adds 20 for
			// 90, and the good-feel toggle adds another 20 for 110, which is clamped to 100. The
			// good-feel toggle also adds 15 to the shown good-feel points.
			int _successPoint = _placeButtonInfo.successRate + CurrencyInfoController.Instance.currencyInfo.GetGoodFeelRate();
			float _needTime = _placeButtonInfo.needTime;
			if (succesBtn.isOn) {
				_successPoint += 20;
			}
			int _goodFeelPoint = currencyInfo.GetGoodFeelRate();
			if (goodFeelBtn.isOn) {
				_goodFeelPoint += 15;
				_successPoint += 20;
			}
			if (needTimeBtn.isOn) {
				_needTime -= 2;
			}
			if (_successPoint > 100) {
				_successPoint = 100;
			}else if (_successPoint < 0) {
				_successPoint = 0;
			}
			succesText.text = "成功率: " + _successPoint + "%";
			// With needTime 2 and the time toggle on, the result is exactly 0, so the "immediate"
			// text shows instead of hours.
			if (_needTime == 0) {
				needTimeText.text = "立即完成";
			}else{
				needTimeText.text = "時間: " + _needTime + " 小時";
			}
			goodFeelPointText.text = _goodFeelPoint.ToString() + "%";
		}

		public void UpdateLock()
		{
			Debug.Log("Feel Good " + currencyInfo.goodFeelingPoint + " " + currencyInfo.realGoodFeelingPointLim);
			int goodFeelRate = CurrencyInfoController.Instance.currencyInfo.GetGoodFeelRate();
			Debug.Log("Feel Good Rate " + goodFeelRate);
			Debug.Log("currentStoryInfo.goodFell " + currentStoryInfo.goodFell);
			if (goodFeelBtn.isOn) {
				goodFeelRate += 20;
			}

			PlaceInfoDataController _placeInfo = mainDataObj.GetComponent<PlaceInfoDataController>();
			// With the good-feel toggle on, every place is judged against the rate plus 20, so
			// turning it on can unlock places and turning it off can relock them.
			int _goodFeelRate = CurrencyInfoController.Instance.currencyInfo.GetGoodFeelRate() + (goodFeelBtn.isOn ? 20 : 0);
			for (int i = 0; i < 9; i++) {
				PlaceButtonInfo _placeButtonInfo = placeButtonList.transform.GetChild(i).GetComponent<PlaceButtonInfo>();
				if (i != 0) {
					_placeButtonInfo.SetLock(_goodFeelRate < _placeButtonInfo.goodFeelPercent);
				}
			}

			if (selectPlaceObj == null) {
				return;
			}
			PlaceButtonInfo _selectPlaceObj = selectPlaceObj.GetComponent<PlaceButtonInfo>();
			Debug.Log(selectPlaceObj.name + " " + _selectPlaceObj.locked);
			// If the chosen place has just become locked, the selection falls back to child 0. The
			// loop above never locks that child.
			if (_selectPlaceObj.locked) {
				selectPlaceObj = placeButtonList.transform.GetChild(0).gameObject;
				_selectPlaceObj = selectPlaceObj.GetComponent<PlaceButtonInfo>();
				chooseText.text = _selectPlaceObj.place;
				okButton.gameObject.SetActive(true);

				_selectPlaceObj.OnClickPlace();
			}
		}

		public void OnClickBackButton()
		{
			ZenriNex.ButtonSoundController.Instance.PlayOn();

			Debug.Log("OnClickBackButton()");
			// While the active panel is open, Back is handed to it. Otherwise this object is
			// reactivated and the "Main Game" scene loads.
			if (activePanel.activeSelf) {
				activePanel.GetComponent<ActivePanelController>().OnClickBackButton();
			}else{
				this.gameObject.SetActive(true);
				EasyLoading.Instance.ChangeScene("Main Game");
			}
		}

		public void OnClickOkButton()
		{
			if (selectPlaceObj == null) {
				return;
			}
			// The toggle choices are saved before the confirm panel opens. This screen and the
			// bottom bar are then hidden.
			PlayerPrefs.SetInt("Walk Add Good Feel", goodFeelBtn.isOn ? 1 : 0);
			PlayerPrefs.SetInt("Walk Add Success", succesBtn.isOn ? 1 : 0);
			Debug.Log("Setted success item? :" + (PlayerPrefs.GetInt("Walk Add Success", 0) == 1));

			PlayerPrefs.SetInt("Walk Sub needTime", needTimeBtn.isOn ? 1 : 0);
			PlaceButtonInfo _placeInfo = selectPlaceObj.GetComponent<PlaceButtonInfo>();

			ActivePanelController _activePanel = activePanel.GetComponent<ActivePanelController>();
			_activePanel.SetPlaceId(_placeInfo.placeId);
			_activePanel.SetComfirmState();
			_activePanel.SetupUi();

			activePanel.SetActive(true);
			this.gameObject.SetActive(false);
			mainPanelBottomObject.SetActive(false);

			PlayerPrefs.Save();

			ZenriNex.ButtonSoundController.Instance.PlayOn();
		}

		public void GoNow()
		{
			// Expects a selected place. One item is spent for each toggle that is on. The end time
			// is start plus needTime, minus 2 with the time toggle, so a 3-hour place with the
			// toggle ends 1 hour later. Ticks are stored as strings for Start to parse.
			PlaceButtonInfo _placeInfo = selectPlaceObj.GetComponent<PlaceButtonInfo>();
			WalkItemInfo _walkInfo = mainDataObj.GetComponent<WalkItemInfo>();
			_walkInfo.SubItem(goodFeelBtn.isOn, succesBtn.isOn, needTimeBtn.isOn);

			DateTime startTime = DateTime.Now;
			float need = _placeInfo.needTime + (needTimeBtn.isOn ? -2 : 0);
			DateTime endTime = startTime.AddHours(need);

			PlayerPrefs.SetString("Walk Start Time", startTime.Ticks.ToString());
			PlayerPrefs.SetString("Walk End Time", endTime.Ticks.ToString());
			PlayerPrefs.SetInt("Walk Place", _placeInfo.placeId);
			PlayerPrefs.SetInt("Walk Add Success", succesBtn.isOn ? 1 : 0);
			PlayerPrefs.SetInt("Walk Add Good Feel", goodFeelBtn.isOn ? 1 : 0);
			PlayerPrefs.SetInt("Walk Sub needTime", needTimeBtn.isOn ? 1 : 0);

			PlayerPrefs.SetInt("Event_Out_Door", 1);

			PlayerPrefs.Save();
		}

		public void UpdateItemText()
		{
			// The time-item count is a float and is truncated to int for its lock check.
			WalkItemInfo _walkInfo = mainDataObj.GetComponent<WalkItemInfo>();
			goodFeelAmountText.text = _walkInfo.goodFeelItem.ToString();
			succesAmountText.text = _walkInfo.successItem.ToString();
			needTimeAmountText.text = _walkInfo.needTimeItem.ToString();
			goodFeelBtn.SetLock(_walkInfo.goodFeelItem);
			succesBtn.SetLock(_walkInfo.successItem);
			needTimeBtn.SetLock((int)_walkInfo.needTimeItem);
		}

		/// <summary>
		/// Removes every walk key, so the next Start finds no "Walk Start Time" and keeps the
		/// active panel closed.
		/// </summary>
		public void ClearAllKey()
		{
			PlayerPrefs.DeleteKey("Walk Start Time");
			PlayerPrefs.DeleteKey("Walk End Time");
			PlayerPrefs.DeleteKey("Walk Place");
			PlayerPrefs.DeleteKey("Walk Add Good Feel");
			PlayerPrefs.DeleteKey("Walk Add Success");
			PlayerPrefs.DeleteKey("Walk Sub needTime");

			PlayerPrefs.DeleteKey("Walk Id");
			PlayerPrefs.DeleteKey("Walk Status");
			PlayerPrefs.DeleteKey("Walk Double Reward");
			PlayerPrefs.DeleteKey("Walk soul_reward");
			PlayerPrefs.DeleteKey("Walk talisman_reward");
			PlayerPrefs.DeleteKey("Walk story_pts_reward");
			PlayerPrefs.DeleteKey("Walk ad");
			PlayerPrefs.DeleteKey("Walk Result");

			PlayerPrefs.Save();
		}

		public void receiveAllPlace(string text)
		{
			// A null response is ignored and leaves the alert page as it is. Otherwise the JSON
			// goes to PlaceInfoDataController and the alert closes.
			if (text == null) {
				return;
			}
			mainDataObj.GetComponent<PlaceInfoDataController>().UpdateInfosByJson(text);
			alertPageController.OnClickCancelButton();
		}

		public void receiveAllPlaceError(string text)
		{
			netErrorText.text = "重試載入?";
			alertPageController.DelayPopUp(placeErrorObj);
			// The yes and no buttons are shared by every error popup. Clearing their listeners
			// first stops repeated errors from stacking handlers. Yes requests the place list
			// again, and No returns to "Main Game".
			errorYesButton.onClick.RemoveAllListeners();
			errorYesButton.onClick.AddListener(()=>{
				RetryLoadAllPlaceInfo();
			});
			errorNoButton.onClick.RemoveAllListeners();
			errorNoButton.onClick.AddListener(()=>{
				RetrunToMain();
			});
		}

		public void RetryLoadAllPlaceInfo()
		{
			netController.GetStrollAll();
		}

		public void RetrunToMain()
		{
			EasyLoading.Instance.ChangeScene("Main Game");
		}

		/// <summary>
		/// Expects a selected place. The choices are written to PlayerPrefs first and then read
		/// back into postPlayerStrollInfo, so the post matches what is saved. Items are not spent
		/// here; GoNow spends them after a successful reply.
		/// </summary>
		public void SendGoNow()
		{
			PlaceButtonInfo _placeInfo = selectPlaceObj.GetComponent<PlaceButtonInfo>();

			netController.ShowNetMsg("出發整理中", false, 0, false);
			PlayerPrefs.SetInt("Walk Place", _placeInfo.placeId);
			PlayerPrefs.SetInt("Walk Add Success", succesBtn.isOn ? 1 : 0);
			PlayerPrefs.SetInt("Walk Add Good Feel", goodFeelBtn.isOn ? 1 : 0);
			PlayerPrefs.SetInt("Walk Sub needTime", needTimeBtn.isOn ? 1 : 0);

			netController.postPlayerStrollInfo.location_id = PlayerPrefs.GetInt("Walk Place");
			netController.postPlayerStrollInfo.t_down = PlayerPrefs.GetInt("Walk Sub needTime", 0);
			netController.postPlayerStrollInfo.f_up = PlayerPrefs.GetInt("Walk Add Good Feel", 0);
			netController.postPlayerStrollInfo.s_up = PlayerPrefs.GetInt("Walk Add Success", 0);


			netController.PostPlayerStroll();
		}

		public void receivePlayerStroll(string text)
		{
			JSONNode parseInfos = SimpleJSON.JSON.Parse(text);

			foreach (var item in parseInfos)
			{
				Debug.Log(item.Key + ":" + item.Value);
			}

			// The nested "playerstroll" object is turned back into text and parsed again.
			// SimpleJSON's ToString keeps the quotes on string values, so _id is stored with them.
			JSONNode parsePlayerStroll = JSON.Parse(parseInfos["playerstroll"].ToString());
			foreach (var item in parsePlayerStroll)
			{
				Debug.Log(item.Key + ":" + item.Value);
			}

			string _id = parsePlayerStroll["_id"].ToString();
			int status = parsePlayerStroll["status"].AsInt;
			int double_reward = parsePlayerStroll["double_reward"].AsInt;
			int soul_reward = parsePlayerStroll["soul_reward"].AsInt;
			int talisman_reward = parsePlayerStroll["talisman_reward"].AsInt;
			int story_pts_reward = parsePlayerStroll["story_pts_reward"].AsInt;

			Debug.Log("Save _id " + _id);
			Debug.Log("Save status " + status);
			Debug.Log("Save double_reward " + double_reward);
			Debug.Log("Save soul_reward " + soul_reward);
			Debug.Log("Save talisman_reward " + talisman_reward);
			Debug.Log("Save story_pts_reward " + story_pts_reward);

			PlayerPrefs.SetString("Walk Id", _id);
			PlayerPrefs.SetInt("Walk Status", status);
			PlayerPrefs.SetInt("Walk Double Reward", double_reward);
			PlayerPrefs.SetInt("Walk soul_reward", soul_reward);
			PlayerPrefs.SetInt("Walk talisman_reward", talisman_reward);
			PlayerPrefs.SetInt("Walk story_pts_reward", story_pts_reward);
			// A new outing starts with the "Walk ad" flag cleared. receiveGetPlayerStroll checks
			// it for 1.
			PlayerPrefs.SetInt("Walk ad", 0);

			PlayerPrefs.Save();
			alertPageController.OnClickCancelButton();
			// The reply is saved and the alert closed before GoNow spends items and stamps local
			// start and end times. The scene change comes last.
			GoNow();
			EasyLoading.Instance.ChangeScene("Main Game");

		}

		public void receivePlayerStrollError(string text)
		{
            // Here, No only closes the alert and leaves the player on this screen.
            netErrorText.text = "網路異常\n\n重新出發?";
            alertPageController.DelayPopUp(placeErrorObj);
            errorYesButton.onClick.RemoveAllListeners();
            errorYesButton.onClick.AddListener(() =>
            {
                // The retry posts the outing again.
                SendGoNow();
            });
            errorNoButton.onClick.RemoveAllListeners();
            errorNoButton.onClick.AddListener(() =>
            {
                alertPageController.OnClickCancelButton();
            });
			
		}

		public void receiveGetPlayerStroll(string text)
		{
			JSONNode parseInfos = SimpleJSON.JSON.Parse(text);

			string strEnd = parseInfos["end"].ToString();
			Debug.Log(strEnd);
			JSONNode parseEnd = SimpleJSON.JSON.Parse(strEnd);
			string EndDate = parseEnd["date"].ToString();
			Debug.Log(EndDate);
			// Fixed offsets skip the opening quote kept by ToString and expect a "yyyy-MM-dd
			// HH:mm:ss" layout. Digits are read at 1–4, 6–7, 9–10, 12–13, 15–16 and 18–19. Any
			// other layout throws in int.Parse or mixes up the fields.
			int year = int.Parse(EndDate.Substring(1, 4));
			int month = int.Parse(EndDate.Substring(6, 2));
			int day = int.Parse(EndDate.Substring(9, 2));
			int hour = int.Parse(EndDate.Substring(12, 2));
			int minute = int.Parse(EndDate.Substring(15, 2));
			int second = int.Parse(EndDate.Substring(18, 2));
			DateTime endDateTime = new DateTime(year, month, day, hour,minute,second);
			Debug.Log(endDateTime.ToString());


			string strStart = parseInfos["start"].ToString();
			Debug.Log(strStart);
			JSONNode parseStart = SimpleJSON.JSON.Parse(strStart);
			string StartDate =parseStart["date"].ToString();
			Debug.Log(StartDate);
			year = int.Parse(StartDate.Substring(1, 4));
			month = int.Parse(StartDate.Substring(6, 2));
			day = int.Parse(StartDate.Substring(9, 2));
			hour = int.Parse(StartDate.Substring(12, 2));
			minute = int.Parse(StartDate.Substring(15, 2));
			second = int.Parse(StartDate.Substring(18, 2));
			DateTime startDateTime = new DateTime(year, month, day, hour,minute,second);
			Debug.Log(startDateTime.ToString());



			ActivePanelController _activePanel = activePanel.GetComponent<ActivePanelController>();
			// Only when the panel is not already open do the server's times, place and rewards
			// replace the saved ones, and the panel then opens in its running state. These keys
			// are not followed by PlayerPrefs.Save here.
			if (!activePanel.gameObject.activeSelf) {
				Debug.Log("散步進行中");
				PlayerPrefs.SetString("Walk Start Time", startDateTime.Ticks.ToString());  //放DateTime日期加時間

				PlayerPrefs.SetString("Walk End Time", endDateTime.Ticks.ToString());  //放DateTime日期加時間

				PlayerPrefs.SetInt("Walk Place", parseInfos["location_id"].AsInt);
				// The walk's result and rewards, as receivePlayerStroll saves them at departure.
				PlayerPrefs.SetInt("Walk Status", parseInfos["status"].AsInt);
				PlayerPrefs.SetInt("Walk Double Reward", parseInfos["double_reward"].AsInt);
				PlayerPrefs.SetInt("Walk soul_reward", parseInfos["soul_reward"].AsInt);
				PlayerPrefs.SetInt("Walk talisman_reward", parseInfos["talisman_reward"].AsInt);
				PlayerPrefs.SetInt("Walk story_pts_reward", parseInfos["story_pts_reward"].AsInt);

				TimeSpan ts1 = DateTime.Now - startDateTime;

				Debug.Log("H" + ts1.Hours.ToString());
				Debug.Log("M" + ts1.Minutes.ToString());
				Debug.Log("S" + ts1.Seconds.ToString());

				Debug.Log(ts1.ToString());



				_activePanel.SetPlaceId(parseInfos["location_id"].AsInt);
				_activePanel.SetRunningState();
				_activePanel.SetupUi();

				activePanel.SetActive(true);
				mainPanelBottomObject.SetActive(false);
			}

			Debug.Log("Walk ad ........... " + PlayerPrefs.GetInt("Walk ad", 0));
			// This file only ever writes 0 to "Walk ad". A 1 makes the panel call UpgradeResult,
			// even when the block above was skipped.
			if (PlayerPrefs.GetInt("Walk ad", 0) == 1) {
				_activePanel.UpgradeResult();
			}

		}

		/// <summary>
		/// Closes the active panel and restores its back button, hides its result bar and shows the
		/// main bottom bar, then clears all walk keys.
		/// </summary>
		public void ResetToMain()
		{
			activePanel.SetActive(false);
			activePanel.GetComponent<ActivePanelController>().backButton.gameObject.SetActive(true);
			activePanel.GetComponent<ActivePanelController>().resultBottomObject.SetActive(false);
			mainPanelBottomObject.SetActive(true);
			ClearAllKey();
		}

		/// <summary>
		/// Only sets the flag. The alarm popup appears in the first Update that finds the alert
		/// page inactive.
		/// </summary>
		public void StartWakeUpFunc()
		{
			wakeUpMark = true;
		}

		public void GotoMainGame()
		{
			EasyLoading.Instance.ChangeScene("Main Game");
		}

		/// <summary>
		/// Does what ResetToMain does, clearing the keys first, and also reactivates this object.
		/// </summary>
		public void GotoMainPage()
		{
			ClearAllKey();
			this.gameObject.SetActive(true);
			activePanel.gameObject.SetActive(false);
			ActivePanelController _activePanel = activePanel.GetComponent<ActivePanelController>();
			_activePanel.backButton.gameObject.SetActive(true);
			activePanel.GetComponent<ActivePanelController>().resultBottomObject.SetActive(false);
			mainPanelBottomObject.SetActive(true);
		}
	}
}
