/*
 * Runs the main game screen of a Unity scene. Awake finds the shared data object, creates both
 * character models and turns on the one picked by the saved "Is Flower" preference. Start then
 * picks one opening flow: first-play fade, memory replay, outdoor message, wake-up, a stored
 * next-dialog command, day check or to-do talk. GoChapter moves the story forward and leaves "Next
 * Dialog" preferences that a later Start reads back to show rewards. Update keeps the clock, point
 * UI and story button current, syncs good feeling every 30 seconds, and runs pending popups only
 * when no other panel is open.
 */
using UnityEngine;
using UnityEngine.UI;
using VIDE_Data;
using System;
using System.Collections.Generic;
using System.IO;
using CielaSpike;
using OWMainGame;
using System.Text;
using I2.Loc;
using OWLib;
using SimpleJSON;

namespace OWMainGame
{
	public class GameUiController : MonoBehaviour
	{


		/// <summary>
		/// Filled on first use of Instance and reused after that.
		/// </summary>
		private static GameUiController s_Instance;//轉換成singleton

		[Header("Main Object")]
		public GameInfo gameInfo;//存放遊戲資訊的物件
		/// <summary>
		/// Mirrors the "Is Flower" preference. DoChangeToFlower and DoChangeToMainChar rewrite it
		/// together with the active model.
		/// </summary>
		public bool isFlower; // 是否現在主角是 金星
		public DialogueManager dialogueManager;//對話系統控制器
		/// <summary>
		/// Found by name in Awake. Its components supply gameInfo, the alarm, wake-up and to-do
		/// controllers, and the currency info read throughout this class.
		/// </summary>
		public GameObject mainDataObj;//主資料控制
		public ToDoDataController toDoDataController;//清單資料控制
		public PointUiController pointUiController;//Ui上顯示點數物件的控制器
		public SizeController sizeController;

		[Header("Main Info")]
		public Text nowTimeText;//Ui上顯示當前時間
		public Text nowSecondText;//Ui上顯示當前秒數
		public Text nowYearText;//Ui上顯示當前年
		public Text nowMonthDayText;//Ui上顯示當前月/日
		public Text nowWeekDaytext;//Ui上顯示當前週

		[Header("Main Model")]
		public GameObject mainCharControllerObj;//主要角群控制器
		public SimpleModel mainCharacter;//主要角色

		[Header("Other Game Object / Controller")]
		public GameObject coverPanel;//遮蔽物
		public GameObject storyButton;//進入故事按鈕
		public GameObject tapBGPanel;//觸碰控制器
		public EndingController endingController;
		public TimeTipsController timeTipsController;
		public WakeUpController wakeUpController;
		public FunctionMenuController functionMenuController;//功能選單
		public StoneShop stoneShop;

		[Header("Take Out")]
		public GameObject takeOutUi;//外出物件

		[Header("Other Panel")]
		public GameObject msgPanel;//一般訊息面板
		public GameObject sharePanel;//分享用面板
		public AlertPageController alertPageController;

		[Header("Soul")]
		public SoulListController soulListController;

		[Header("AB Loader")]
		public MainUiABLoader mainUiABLoader;


		[Header("Net Controller")]
		public NetController netController;

		[Header("Button")]
		public Button pullUpButton;

		public AlarmDataController alarmDataController;
		public WakeUpDataController wakeUpDataController;
		public DownloadController downloadController;

		/// <summary>
		/// Both models exist at the same time and only one is active. GoChapter and GoToStart
		/// destroy both before changing scene.
		/// </summary>
		GameObject flowerObj;
		GameObject manObj;

		public PlayAlarmController playAlarmController;

		/// <summary>
		/// Set through SetSoulFullBottleflag and consumed by CheckSoulFullBottle once no panel is
		/// open.
		/// </summary>
		bool soulFullBottleflag;

		/// <summary>
		/// Start sets this to true when the "create_email" preference is non-empty, which forces
		/// the first-play path.
		/// </summary>
		public bool lockChapter1 = false;//防止中斷, 第一次遊戲強行開啟 Chapter 1

		/// <summary>
		/// Nearest alarm, read in Start. When it is on, its scene index chooses sceneAlarmName.
		/// </summary>
		private AlarmInfo closeAlarmInfo;

		//存遊戲開始的時間
		float startTime = 0;

		bool isShowCover;

		/// <summary>
		/// Both timers add up Time.deltaTime in Update and go back to zero after 1 second and 30
		/// seconds.
		/// </summary>
		float timer = 0f;
		float syncTimer = 0f;

		/// <summary>
		/// ShowStoryReward pops the reward panel only while this is true. Nothing in this class
		/// sets it.
		/// </summary>
		public bool canGetStoryReward = false;//是否可以領取故事獎賞

		//自動結束故事時使用
		bool saveDialogueAuto;


		/// <summary>
		/// Set by StartWakeUpFunc. While it is true, Update calls CheckCanWakeUp every frame until
		/// WakeUp can run.
		/// </summary>
		private bool markWakeUp;

		/// <summary>
		/// Text prepared in Welcome and shown by ShowSpReward.
		/// </summary>
		string spRewardMsg;

		public GiftController giftController;

		[Header("Backgroud 更換")]
		public SpriteRenderer bgSpriteRenderer;

		/// <summary>
		/// One panel reference shared by all four tutorials. Each Set*Tutor call overwrites it, and
		/// the matching Check*Tutor call destroys it.
		/// </summary>
		GameObject tutorObj;
		/// <summary>
		/// These flags copy the tutorial preferences read in the Set*Tutor methods, and the
		/// Check*Tutor methods reset them to 0 once the panel has closed.
		/// </summary>
		int tutorShareFlag;
		int tutorStoryFlag;
		int tutorCollectFlag;
		int tutorWakeFlag;

		public string sceneAlarmName = string.Empty;

		/// <summary>
		/// Each branch of Start that begins its own flow clears this flag. If it is still true at
		/// the end of Start, pending game events or the soul list star display run.
		/// </summary>
		private bool doingFlag = true;//只有遊戲沒做事情才能增加心機

		/// <summary>
		/// Any value other than -1 makes GoChapter ignore its argument and use this checkpoint.
		/// </summary>
		public int testCheckPoint = -1;

		/// <summary>
		/// Returns the cached instance, or else one found in the scene, or else a new GameObject
		/// with a fresh component that has none of the inspector references set.
		/// </summary>
		public static GameUiController Instance {
			get {
				if (s_Instance == null) {
					s_Instance = FindObjectOfType (typeof(GameUiController)) as GameUiController;
					if (s_Instance == null) {
						GameObject obj = new GameObject ("GameUiController");
						s_Instance = obj.AddComponent<GameUiController> ();
					}
				}
				return s_Instance;
			}
		}


		private void Awake()
		{	
			// Player data is requested only when the device is online and the game is not in
			// maintenance. receiptObject is pointed at this object first.
			if (Application.internetReachability != NetworkReachability.NotReachable && !GameEventController.Instance.isMaintain) {
				netController.receiptObject = gameObject;
				netController.GetPlayerdata();
			}

			//from http://forum.unity3d.com/threads/disable-multitouch.235104/
			Input.multiTouchEnabled = false;

			//找出所有相關資訊
			mainDataObj = GameObject.Find ("Main Data Controller");
			// When the data object is missing, the loading-screen prefab is created and the search
			// by name runs again. The GetComponent calls below need the object to be found.
			if (mainDataObj == null) {
				Debug.Log ("Not found Main Data Controller");
				var loadingScreen = Instantiate (
					Resources.Load ("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject)))
				as GameObject;
				if (loadingScreen != null) {
					Debug.Log ("Resources load OK" + loadingScreen.name);
					loadingScreen.name = "Loading Screen Landscape Canvas";
					mainDataObj = GameObject.Find ("Main Data Controller");
				}
			} else {
				Debug.Log ("mainDataObj = " + mainDataObj.name);
			}

			// Shared controllers are taken from mainDataObj, so everything in this class that
			// reads currency, alarms or to-dos depends on this lookup.
			gameInfo = mainDataObj.GetComponent<GameInfoController> ().gameInfo;
			playAlarmController = mainDataObj.GetComponent<PlayAlarmController>();
			alarmDataController = mainDataObj.GetComponent<AlarmDataController>();
			wakeUpDataController = mainDataObj.GetComponent<WakeUpDataController>();

			toDoDataController = mainDataObj.GetComponent<ToDoDataController>();//控制清單項目的data

			// A stored 1 means the flower model. Any other value, including a missing key, means
			// the man model.
			isFlower = PlayerPrefs.GetInt("Is Flower", 0) == 1;


			// Models come either from the asset-bundle loader, which places them so they are found
			// by name, or from Resources prefabs renamed to the same names. Both paths give the
			// same parent and the same local transforms.
			if (mainUiABLoader.isWork) {
				
				mainUiABLoader.LoadFlower ();
				flowerObj = GameObject.Find ("Flower");
				flowerObj.transform.SetParent (mainCharControllerObj.transform);
				flowerObj.transform.localPosition =  new Vector3 (0f, 0.12f, 0f);
				flowerObj.transform.localScale = new Vector3 (0.65f, 0.65f, 0.65f);

				mainUiABLoader.LoadMainChar ();
				manObj = GameObject.Find ("Tsuchizaki");
				manObj.transform.SetParent (mainCharControllerObj.transform);
				manObj.transform.localPosition  = Vector3.zero;;
				manObj.transform.localScale = Vector3.one;;
			} else {
				
				flowerObj =
					Instantiate (Resources.Load<GameObject> ("Prefabs/Char/Flower"))
					as GameObject;
				flowerObj.name = "Flower";
				flowerObj.transform.SetParent (mainCharControllerObj.transform);
				flowerObj.transform.localPosition =  new Vector3 (0f, 0.12f, 0f);
				flowerObj.transform.localScale = new Vector3 (0.65f, 0.65f, 0.65f);

				manObj =
					Instantiate (Resources.Load<GameObject> ("Prefabs/Char/Tsuchizaki"))
					as GameObject;
				manObj.name = "Tsuchizaki";
				manObj.transform.SetParent (mainCharControllerObj.transform);
				manObj.transform.localPosition  = Vector3.zero;;
				manObj.transform.localScale = Vector3.one;;
			}
				
						
			// Both models stay loaded. Switching between them later only toggles which one is
			// active.
			flowerObj.SetActive (isFlower);
			manObj.SetActive (!isFlower);

			// The flower model turns body taps off and the man model turns them on. mainCharacter
			// always points at the active model and uses the dialogue manager's audio source.
			if (isFlower) {
				tapBGPanel.GetComponent<TapBGController> ().StopBodyTap ();
				mainCharacter = flowerObj.GetComponent<SimpleModel> ();
			} else {
				tapBGPanel.GetComponent<TapBGController> ().StartTap ();
				mainCharacter = manObj.GetComponent<SimpleModel> ();	
			}
			mainCharacter.audioSource = dialogueManager.GetComponent<AudioSource> ();

			WearItemInfoController.Instance.SetupFormCsv ();
			Debug.Log ("//網上更新 STORE 中的可購買內容");
			if (Application.internetReachability != NetworkReachability.NotReachable && !GameEventController.Instance.isMaintain) {
				netController.GetStoreItemActive ();
			}

			// Update reads downloadController.waitDownload every frame, so it must be assigned
			// here.
			downloadController = GetComponent<DownloadController> ();

		}

		/// <summary>
		/// On screens flagged as long, the main camera's orthographic size is replaced by the size
		/// from sizeController.
		/// </summary>
		void CheckIsLong(){
			if (sizeController.isLong) {
				GameObject.Find ("Main Camera").GetComponent<Camera> ().orthographicSize = sizeController.cameraSize;
			}
		}

		private void Start()
		{	
			CheckIsLong ();

			// A non-empty "create_email" preference turns on the first-play lock used further
			// down.
			lockChapter1 = PlayerPrefs.GetString ("create_email", string.Empty) != string.Empty;
			PlayerPrefs.DeleteKey ("IsNewGame");
			PlayerPrefs.Save ();

			// Removes the reset keys, if present, before the story limit is computed.
			SetResetStory ();

			//當是主人選擇男體時 soulList 將不能查看
			if (!isFlower) {
				soulListController.HideForUi (true);
			}

			CurrencyInfoController.Instance.StartCountDownGoodFeel ();
			// storyPointLim is set from the saved progress, so the story button state is right
			// before UpdateUi runs.
			ResetStoryLim ();

			// A saved "Walk Start Time" means a walk is still in progress, so the take-out UI is
			// shown again.
			if (PlayerPrefs.HasKey ("Walk Start Time")) {
				takeOutUi.SetActive (true);
			}

			// Read before the branches. The wake-up branch sets it back to 0 so that night mode is
			// not started at the end.
			int isNightMode = PlayerPrefs.GetInt ("NightMode", 0);
			UpdateUi ();//更新點數
			// Clothing applies only to the man model. The flower model skips it.
			if (!mainCharacter.isFlower) {
				SetUpCloth ();
			}


			// Written by GoChapter or Welcome before a scene change or a dialogue, and acted on in
			// the branch chain below.
			string nextDialogCommand = PlayerPrefs.GetString ("Next Dialog Command", string.Empty);

			//Step1: 要檢查是不是需要起床			
			bool isAlarmOn = false;
			// An alarm counts as ringing only when its info exists and isOn is true. It then
			// becomes the wake-up controller's current alarm.
			closeAlarmInfo = alarmDataController.GetCloseTime ();
			Debug.Log("...............Mark");
			if (closeAlarmInfo != null) {
				Debug.Log("....................      Alarm Info " + closeAlarmInfo.nextCallTime + " " + closeAlarmInfo.isOn);
				if (closeAlarmInfo.isOn) {
					WakeUpDataController.Instance.currentAlarmInfo = closeAlarmInfo;					
					isAlarmOn = true;
				}
			}

			doingFlag = true; //只有遊戲沒做事情才能增加心機

			// With no new-game flag and no progress yet, progress is raised to 1 so that chapter
			// lookups start from the first story entry.
			int isNewGame = PlayerPrefs.GetInt ("IsNewGame", 0);
			if (isNewGame == 0) {//之前沒有處理好遊戲的第一次執行
				if (gameInfo.storyProgress == 0) {
					gameInfo.storyProgress = 1;	
				}
			}


			// "Play Memory" works like this: 0 means no replay, 1 replays from the first-play
			// fade, and any other value replays that checkpoint. Example: 5 calls GoChapter(5,
			// false), which reads the dialogue name from "My Memory" and saves neither rewards nor
			// progress.
			int playMemory = PlayerPrefs.GetInt ("Play Memory", 0);
			if (lockChapter1) {
				isNewGame = 1;
			}
			if (isNewGame == 1 || playMemory == 1) {	//New Set First Play
				doingFlag = false;
				GameStart ();
			} else if (playMemory != 0) {
				doingFlag = false;
				GoChapter (playMemory, false);
			} else {

				// Only the first matching case runs, in this order: outdoor event message, pending
				// wake-up state, ringing alarm, stored dialog command, first run, and finally the
				// unluck-stick greeting.
				if(PlayerPrefs.GetInt("Event_Out_Door", 0) != 0){
					doingFlag = false;
					msgPanel.SetActive (true);
					MainMsgController m = msgPanel.GetComponent<MainMsgController> ();
					m.SetOutdoorMsg ();
					m.ShowBoard ();
					PlayerPrefs.DeleteKey ("Event_Out_Door");
					PlayerPrefs.Save ();
				}else if(wakeUpDataController.GetWakeUpStatus()){//check scheime state
					
					WakeUp ();
					soulListController.StartShowStar ();
					doingFlag = false;
					PlayerPrefs.SetInt ("NightMode", 0);
					isNightMode = 0;
				}else if(isAlarmOn == true){		
					Debug.Log ("......................................... Alarm Now");
					sceneAlarmName = AlarmDataController.sceneName[closeAlarmInfo.scene];
					WakeUpDataController.Instance.SetStateScene (sceneAlarmName);
					WakeUp ();
					doingFlag = false;
				}else if (nextDialogCommand != string.Empty) {//Check by Dialog Command
					DoNextDialogCommand (nextDialogCommand);
				}else if (GameEventController.Instance.firstRun) {
					
					// On the first run in day mode, CheckDayMode decides between alarm and
					// welcome. In night mode, DoFirstRun checks whether a to-do talk is due.
					if (isNightMode == 0) {
						CheckDayMode ();
					} else {
						DoFirstRun ();
					}
				}else{					
					// An "Unluck Stick" value of 1 starts the opening dialogue at start point 4.
					// The key is then deleted so that this happens once.
					int unluckStick = PlayerPrefs.GetInt ("Unluck Stick", 0);
					if (unluckStick == 1) {
						string talk = "OW_P1_OPEN_GAME";
						dialogueManager.NextDialogue (talk);
						dialogueManager.Interact (dialogueManager.GetComponent<VIDE_Assign> (), 4, -1);
						PlayerPrefs.DeleteKey ("Unluck Stick");
						PlayerPrefs.Save ();
					}

				}
			}

			// Events or stars are shown only when no other flow has started in this Start.
			if (doingFlag) {
				if (GameEventController.Instance.HasEvent ()) {
					GameEventHandle ();
				} else {
					soulListController.StartShowStar ();
					soulListController.ShowForUi ();
				}
			}
				
			if (isNightMode == 1) {
				NightModeController.Instance.StartGameInNightMode ();
			}

			//儲存本次登入時間
			PlayerPrefs.SetString ("Last Login Time", DateTime.Now.Ticks.ToString());

			// "Last Login Time" is written just above as a tick string and parsed by DoFirstRun.
			// Because it is written after the branches, DoFirstRun always sees the value from the
			// session before. Clearing firstRun makes later reads of it return false.
			GameEventController.Instance.firstRun = false;

			CurrencyInfoController.Instance.CalOffLine ();

			// Syncs once at launch. Update repeats the sync every 30 seconds.
			SyncGoodFeel ();

			Debug.Log (" Look At Me! :" + PlayerPrefs.GetString ("Alarm", string.Empty));
		}//<Void Start>

		/// <summary>
		/// Sets the story point limit for the current progress and the base that the limit counts
		/// up from.
		/// </summary>
		void SetGameState(){

			StoryFlowController storyFlowController = gameObject.GetComponent<StoryFlowController>();
			StoryInfo storyInfo = storyFlowController.GetStoryInfo (gameInfo.storyProgress);

			// With no story entry for the current progress, currency values stay unchanged.
			if (storyInfo == null) {			
				return;
			}		

			//Set Total Score Needed
			CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
			currencyInfo.storyPointLim =  storyInfo.soulPointNeedSum;
			// Example: soulPointNeedSum 300 and nextLvNeedSp 100 give storyPointLim 300 and
			// storyBase 200.
			currencyInfo.storyBase = storyInfo.soulPointNeedSum - storyInfo.nextLvNeedSp;

			CurrencyInfoController.Instance.SaveAll ();
		}

		/// <summary>
		/// Deletes "Reset Story Point" and "Reset Msg" only when the first key exists. Both saves
		/// run either way.
		/// </summary>
		void SetResetStory(){
			if (PlayerPrefs.HasKey ("Reset Story Point")){				
				PlayerPrefs.DeleteKey ("Reset Story Point");
				PlayerPrefs.DeleteKey ("Reset Msg");
				PlayerPrefs.Save ();
			}
			PlayerPrefs.Save ();
			CurrencyInfoController.Instance.SaveAll ();
		}

		void Update(){
			UpdateTime ();

			//每秒檢查是否更新及是否可按下故事按鍵
			timer += Time.deltaTime;
			// Runs about once per second. The button needs a positive limit and enough points.
			// Example: with limit 0 the button stays hidden however many points there are.
			if (timer > 1f) {
			
				//update Ui
				pointUiController.UpdateInfoUi();
				CurrencyInfo currencyInfo = 
							mainDataObj.GetComponent<CurrencyInfoController> ().currencyInfo;
				storyButton.SetActive (currencyInfo.storyPoint >= currencyInfo.storyPointLim 
											&& currencyInfo.storyPointLim > 0);
				pointUiController.storyBarController.UpdatePoint ();

				timer = 0f;
			}

			//每３０秒同步好感度
			syncTimer += Time.deltaTime;
			// Sends the good-feeling value every 30 seconds while online. SyncGoodFeel itself does
			// nothing when offline or in maintenance.
			if (syncTimer > 30f) {
				SyncGoodFeel ();			
				syncTimer = 0f;
				Debug.Log ("同步好感度");
			}

			// Retries every frame until no panel is blocking, and CheckCanWakeUp then clears the
			// mark.
			if (markWakeUp) {
				CheckCanWakeUp ();
			}

			// While a download is waiting, the tutorial and full-bottle checks are skipped.
			// Otherwise the chain stops at the first check that returns true, so at most one of
			// them acts per frame.
			if (downloadController.waitDownload) {
				CheckDownload ();
			} else {
				if (CheckShareTutor ()) {
				} else if (CheckStoryTutor ()) {
				} else if (CheckCollectTutor ()) {
				} else if (CheckWakeTutor ()) {
				} else if (CheckSoulFullBottle()) {

				}
			}

		}

		/// <summary>
		/// Returns early while the dialogue, cover, alert, message, share panel or function menu is
		/// showing. markWakeUp stays true, so the call comes back next frame.
		/// </summary>
		void CheckCanWakeUp(){
			if(dialogueManager.dialogueContainer.activeSelf){
				return;
			}
			if(coverPanel.gameObject.activeSelf){
				return;
			}
			if(alertPageController.gameObject.activeSelf){
				return;
			}
			if(msgPanel.gameObject.activeSelf){
				return;
			}
			if(sharePanel.gameObject.activeSelf){
				return;
			}
			if(functionMenuController.IsActive()){
				return;
			}
			// The mark is cleared only after WakeUp has actually been called.
			WakeUp ();
			markWakeUp = false;
		}

		void CheckDownload(){
			// Held off while the collect tutorial preference is still 1, and also behind the same
			// six UI blocks as CheckCanWakeUp.
			tutorCollectFlag = PlayerPrefs.GetInt ("Collect Tutor", 0);
			if(tutorCollectFlag == 1){
				return;
			}
			if(dialogueManager.dialogueContainer.activeSelf){
				return;
			}
			if(coverPanel.gameObject.activeSelf){
				return;
			}
			if(alertPageController.gameObject.activeSelf){
				return;
			}
			if(msgPanel.gameObject.activeSelf){
				return;
			}
			if(sharePanel.gameObject.activeSelf){
				return;
			}
			if(functionMenuController.IsActive()){
				return;
			}
			// Called on every frame that passes these checks while waitDownload stays true.
			downloadController.PopUp ();
		}

		public void SyncGoodFeel(){

			// The current good-feeling point is patched to the server, and the sync time is stored
			// as a tick string only when the patch was attempted.
			if (Application.internetReachability != NetworkReachability.NotReachable && !GameEventController.Instance.isMaintain) {
				CurrencyInfo currencyInfo = 
					mainDataObj.GetComponent<CurrencyInfoController> ().currencyInfo;

				netController.PatchFavorAbilitySync (currencyInfo.goodFeelingPoint);

				string currentLoginTime = DateTime.Now.Ticks.ToString ();
				PlayerPrefs.SetString ("Last SyncGoodFeel", currentLoginTime);
			}

		}

		private void UpdateTime(){
			DateTime nowTime = DateTime.Now;

			// Hours and minutes are zero-padded. Example: 9:05 shows "09:05", and the second field
			// shows "07" at seven seconds.
			nowTimeText.text = String.Format ("{0:00}:{1:00}", nowTime.Hour, nowTime.Minute);
			nowSecondText.text = nowTime.Second.ToString("00");
			nowYearText.text = nowTime.Year.ToString ("0000");
			nowMonthDayText.text = String.Format ("{0:00}/{1:00}", nowTime.Month, nowTime.Day);
			// DayOfWeek casts to 0 for Sunday through 6 for Saturday, which gives translation keys
			// WEEK_DAY_0 to WEEK_DAY_6.
			nowWeekDaytext.text = LocalizationManager.GetTranslation ("WEEK_DAY_" + ((int)nowTime.DayOfWeek).ToString());
		}

		/// <summary>
		/// Starts the first-play chain: StartShowCoverPanel, then OnCompleteFadeIn, then
		/// OnCompleteFadeOut, which opens chapter 1 locked.
		/// </summary>
		private void GameStart(){//New Set First Play
			MainStateController.Instance.SetGameStart ();			
			GetComponent<NightModeController> ().SetToStartHide ();			
			GetComponent<HideGroupController> ().HideGroup();//先隱藏部份Ui
			mainCharacter.CloseEyes ();
			// The short Invoke delay starts the fade on a later frame, after the UI has been
			// hidden.
			Invoke ("StartShowCoverPanel", 0.01f);//淡入顯示出遮蔽物
			Debug.Log ("Start GameInfo.UiController");
		}

		//該白天還是晚上的模式
		private void CheckDayMode(){
			// A non-empty "Alarm" preference locks the screen and runs WakeUp after 1 second.
			// Otherwise the man model gets Welcome after 1 second with the soul list hidden, and
			// the flower model just has the cover removed.
			string alarm = PlayerPrefs.GetString ("Alarm", string.Empty);

			//晚上起來不進入白天的模式, 只有當Alarm存在才是闹钟
			if (alarm != string.Empty) {
				LockScreen ();
				Invoke ("WakeUp", 1f);
				return;
			}

			//白天才進入這個模式
			LockScreen ();

			//當是主人選擇男體時 soulList 將不能查看
			if (!isFlower) {
				Invoke ("Welcome", 1f);
				doingFlag = false;//開始對話所以之前的動作必須停止
				soulListController.HideForUi(true);//這裡在以對話繪圖前先隱藏visibility
			} else {
				coverPanel.SetActive (false);
			}
		}//<CheckDayMode>

		private void DoFirstRun(){
			// Defaults to "0", which parses to tick 0, so a first login always counts as an
			// earlier date.
			string lastLoginTime = PlayerPrefs.GetString ("Last Login Time", "0");

			GetComponent<MainStateController> ().UnlockCollectGame (true); 

			Debug.Log ("Last Login Time " + lastLoginTime);
			// The stored value is the tick string written by Start. Convert.ToInt64 throws on any
			// text that is not a number.
			long lastTick = Convert.ToInt64 (lastLoginTime);

			DateTime lastDate = new DateTime (lastTick);
			Debug.Log ("Last Login Time " + lastDate.ToString ());

			ToDoInfoList todayToDoList = toDoDataController.GetTodayToDoList();

			// Only calendar dates are compared, not times. Example: last login yesterday at 23:59
			// and now 00:01 today counts as a new day.
			DateTime lastLoginDate = lastDate.Date;
			DateTime nowDate = DateTime.Now;
			DateTime nowDateDate = nowDate.Date;
			Debug.Log("nowDate.Ticks > lastDate.Ticks "+nowDateDate.Ticks.ToString()+" - "+lastLoginDate.Ticks.ToString());

			// The to-do talk runs only when today has a to-do list and the date has changed since
			// the last login.
			if (todayToDoList != null && nowDateDate.Ticks > lastLoginDate.Ticks) {
				Debug.Log ("主人, 有野做");
				doingFlag = false;//開始對話所以之前的動作必須停止
				TalkToDo ();
			}
		}

		/// <summary>
		/// Only "ShowStoryReward" is handled. Any other command string does nothing here.
		/// </summary>
		public void DoNextDialogCommand(string command){
			switch (command) {
			case "ShowStoryReward":
				ShowStoryReward ();
				break;
	
			}		
		}

		/// <summary>
		/// The cover is turned on but kept fully transparent.
		/// </summary>
		public void LockScreen(){			
			coverPanel.SetActive (true);
			coverPanel.GetComponent<Image> ().color = new Color (0, 0, 0, 0);
		}

		/// <summary>
		/// Hides the cover and leaves its color transparent.
		/// </summary>
		public void UnlockScreen(){
			coverPanel.SetActive (false);
			coverPanel.GetComponent<Image> ().color = new Color (0, 0, 0, 0);
		}

		public void OnClickStoryButton(){
			ZenriNex.ButtonSoundController.Instance.PlayOn ();
			// Offline or during maintenance, a message is shown and no confirmation appears.
			if(Application.internetReachability == NetworkReachability.NotReachable){		
				netController.ShowNetMsg ("請連接互連網以觀看故事", true);
				return;
			}
			if (GameEventController.Instance.isMaintain) {				
				netController.ShowNetMsg ("維護期間\n不能觀看故事", true);
				return;
			}
			Debug.Log ("OnClickStoryButton()");
			soulListController.HideForUi (true);
			// The confirmation panel is looked up by child name under the alert page, and other
			// popups are closed first.
			GameObject confirmPanel = alertPageController.transform.Find ("Comfrim Story Image").gameObject;
			alertPageController.CloseAll();
			alertPageController.PopUp (confirmPanel);
		}

		public void OnClickComfirmGoChapter(){
			ZenriNex.ButtonSoundController.Instance.PlayOn ();
			alertPageController.CancelPopUp ();
			Debug.Log (gameInfo.storyProgress.ToString());
			int checkPoint = gameInfo.storyProgress;
			// Opens the chapter after the current progress, unlocked, so GoChapter saves progress
			// as that chapter plus one.
			GoChapter (checkPoint + 1, false);

			ZenriNex.ButtonSoundController.Instance.PlayOn ();
		}

		public void OnClickCancelGoChapter(){			
			ZenriNex.ButtonSoundController.Instance.PlayOn ();
			soulListController.ShowForUi ();
			alertPageController.OnClickCancelButton ();
		}

		/// <summary>
		/// Clears currency and the story bar and locks all souls. GoToStart then runs after 1.5
		/// seconds.
		/// </summary>
		public void ResetGame(){
			LockScreen ();
			CurrencyInfo currencyInfo = 
				mainDataObj.GetComponent<CurrencyInfoController> ().currencyInfo;
			currencyInfo.ResetAll ();
			currencyInfo.UpdateAll ();
			pointUiController.storyBarController.Empty ();
			soulListController.StartLockAll ();
			Invoke ("GoToStart", 1.5f);
		}

		/// <summary>
		/// Invoked by ResetGame once the reset has been shown. The models go first, as before the
		/// story scene change.
		/// </summary>
		public void GoToStart(){
			// Both models are destroyed before the scene change.
			DestroyObject (flowerObj);
			DestroyObject (manObj);
			EasyLoading.Instance.ChangeScene ("Start Page");
		}

        public void FastGoChapter()
        {
            dialogueManager.NextDialogue("OW_P1_Chapter_2_1");
            dialogueManager.Interact(dialogueManager.GetComponent<VIDE_Assign>(), -1, -1);
        }


		/// <summary>
		/// Starts a story checkpoint, either by loading its scene (type 1) or by playing its
		/// dialogue. It then records the "Next Dialog" preferences, and outside memory replay it
		/// also grants rewards and saves progress.
		/// </summary>
		public void GoChapter(int checkPoint, bool locked = false){
			//Testing:
			if (testCheckPoint != -1) {
				// testCheckPoint overrides the argument whenever it is set.
				checkPoint = testCheckPoint;
			}
			
			//-----                 Resave                -------
			if (checkPoint == -1) {
				// -1 means replay the current progress.
				checkPoint = gameInfo.storyProgress;
			}
			//---------------------------------------
			StoryFlowController storyFlowController = gameObject.GetComponent<StoryFlowController>();

            StoryInfo storyInfo = storyFlowController.GetStoryInfo (checkPoint);

			// A checkpoint with no story entry does nothing at all.
			if (storyInfo == null) {
				return;
			}

            Debug.Log ("......... " + storyInfo.dialogueName + " ............." + checkPoint);
			//進入故事
			if (storyInfo.type == 1) {//To Sence 過場
				// The first character of storyName is read as a digit, minus one. Example: a story
				// name starting with "3" stores 2 under "Before 500". The preferences make a later
				// Start show the story reward.
				int afterChapter = int.Parse (storyInfo.storyName.Substring (0, 1)) - 1;
				PlayerPrefs.SetInt ("Before 500", afterChapter);
				PlayerPrefs.SetString ("Next Dialog Command", "ShowStoryReward");
				PlayerPrefs.SetInt ("Next Dialog Code", checkPoint);
				PlayerPrefs.SetString ("Next Dialog Tag", string.Empty);
				PlayerPrefs.SetFloat ("Next Delay Dialog", 0f);
				PlayerPrefs.Save ();


				Debug.Log ("Story Name:" + storyInfo.dialogueName);

				DestroyObject (flowerObj);
				DestroyObject (manObj);
			
				// The reward-and-progress block after this if/else still runs for scene stories
				// too.
				EasyLoading.Instance.ChangeScene (storyInfo.dialogueName);
			} else {
				
				// Only the dialogue branch caps the value at 14. storyInfo was already looked up
				// with the value before the cap.
				if (checkPoint > 14) {//To Ending
					checkPoint = 14;
				}

				//--------------------------------
				string nextDialogueName = storyInfo.dialogueName;			
				// The presence of the key is checked, not its value, so a stored "Play Memory" of
				// any value switches to the "My Memory" dialogue.
				if (PlayerPrefs.HasKey ("Play Memory")) {
					nextDialogueName = PlayerPrefs.GetString ("My Memory");
				} else {
					if (checkPoint == 14) {//  Ending Again somthing			
						string lastEnding = PlayerPrefs.GetString ("Last Ending", string.Empty);
						Debug.Log (">>>>>>>>>>>>>>>>>>>>>      ****   ** * * Check Point " + checkPoint + " " + storyInfo.dialogueName + " [" + lastEnding + "]");
						// "True Ending", "Normal Ending" and "Bad Ending" choose the matching
						// afterstory. Any other unlisted string keeps storyInfo.dialogueName.
						switch (lastEnding) {//set new Dialog
						case ("True Ending"):
							nextDialogueName = ("OW_P1_Chapter_afterstory_te");
							break;
						case ("Normal Ending"):
							nextDialogueName = ("OW_P1_Chapter_afterstory_ne");
							break;
						case ("Bad Ending"):
							nextDialogueName = ("OW_P1_Chapter_afterstory_be");
							break;
						// With no last ending recorded, the best ending flag decides: true ending,
						// then normal, then bad.
						case (""):						
							if (gameInfo.trueEnding) {
								nextDialogueName = ("OW_P1_Chapter_afterstory_te");
							} else if (gameInfo.normalEnding) {
								nextDialogueName = ("OW_P1_Chapter_afterstory_ne");
							} else {
								nextDialogueName = ("OW_P1_Chapter_afterstory_be");
							}
							break;
						}
					}				
				}

				Debug.Log ("nextDialogueName: -> " + nextDialogueName);
				dialogueManager.NextDialogue (nextDialogueName);
				dialogueManager.Interact (dialogueManager.GetComponent<VIDE_Assign> (), -1, -1);
				// Only a dialogue that actually opened locks the collect game. Story state is set
				// only for checkpoints after the first.
				if (dialogueManager.dialogueContainer.activeSelf) {
					MainStateController.Instance.UnlockCollectGame (false);
					if (checkPoint > 1) {
						MainStateController.Instance.SetStory ();
					}
				}

				Debug.Log ("GoChapter GameInfo.UiController");
			}
		
			// In memory replay, the command, code and tag are removed so that no reward is shown
			// later, and no points or progress are saved.
			if (PlayerPrefs.HasKey ("Play Memory")) {
				//播放回放
				PlayerPrefs.DeleteKey ("Next Dialog Command");
				PlayerPrefs.DeleteKey ("Next Dialog Code");

				PlayerPrefs.DeleteKey ("Next Dialog Tag");
				// Checkpoints 12 and 14 get a 5.5-second dialog delay and all others get 0, both
				// in replay and in normal play.
				if (checkPoint == 12 || checkPoint == 14) {
					PlayerPrefs.SetFloat ("Next Delay Dialog", 5.5f);
				} else {
					PlayerPrefs.SetFloat ("Next Delay Dialog", 0f);
				}

				PlayerPrefs.Save ();
			} else {
				// The ending checkpoint stores "ShowStoryToken" and every other checkpoint stores
				// "ShowStoryReward".
				if (checkPoint == 14) {//結局
					PlayerPrefs.SetString ("Next Dialog Command", "ShowStoryToken");
				} else {
					PlayerPrefs.SetString ("Next Dialog Command", "ShowStoryReward");
				}

				PlayerPrefs.SetInt ("Next Dialog Code", checkPoint);
				PlayerPrefs.SetString ("Next Dialog Tag", string.Empty);
				if (checkPoint == 12 || checkPoint == 14) {
					PlayerPrefs.SetFloat ("Next Delay Dialog", 5.5f);
				} else {
					PlayerPrefs.SetFloat ("Next Delay Dialog", 0f);
				}
				PlayerPrefs.Save ();


				// The checkpoint's soul and guardian rewards are added and saved before the stage
				// is reported.
				CurrencyInfoController.Instance.currencyInfo.AddSoulPoint (storyInfo.soulGet);
				CurrencyInfoController.Instance.currencyInfo.AddGuardianPoint (storyInfo.guardianGet);
				CurrencyInfoController.Instance.SaveAll ();
                
				//儲存現在玩到哪個故事
				netController.storyStageInfo.story_stage = checkPoint;
				netController.PatchStoryStageReward ();


				Debug.LogWarning ("GoChapter ..................................... " + locked);
				// Unlocked: progress becomes checkpoint + 1 and SetGameState reads it afterwards,
				// so this order matters. Example: GoChapter(3, false) saves 4 and sets limits from
				// story entry 4. Locked: progress is forced to 1.
				if(!locked){
					SaveStoryProgress (checkPoint + 1);
					netController.PatchStoryStage ();
					SetGameState ();
				}else{					
					//雖不由 StoryFlow 儲存進度, 也要確定 checkPoint 被儲存
					SaveStoryProgress (1);
				
				}
			}
		}



		/// <summary>
		/// Deletes all four "Next Dialog" keys, so a later Start finds no pending command.
		/// </summary>
		public void ClearNextDialogCommand(){
			PlayerPrefs.DeleteKey ("Next Dialog Command");
			PlayerPrefs.DeleteKey ("Next Dialog Code");
			PlayerPrefs.DeleteKey ("Next Dialog Tag");
			PlayerPrefs.DeleteKey ("Next Delay Dialog");
			PlayerPrefs.Save ();
		}
	
		/// <summary>
		/// Reports keepsake code 2, resets tokens, closes the popup and runs ShowStoryReward after
		/// half a second.
		/// </summary>
		public void CloseGiftShowStoryReward(){
			ZenriNex.ButtonSoundController.Instance.PlayOn ();
			netController.PatchKeepsake (2);
			TokenInfoController.Instance.Reset ();
			alertPageController.CancelPopUp ();
			Invoke ("ShowStoryReward", 0.5f);
		}

		public void ShowStoryReward(){
			
			if (soulListController != null) {
				soulListController.HideForUi (true);
			}
			// The reward popup lists the soul and guardian amounts of the checkpoint stored under
			// "Next Dialog Code", which defaults to 0.
			if (canGetStoryReward) {

			
				alertPageController.PopUp ("Story Reward Image");

				int checkPoint = PlayerPrefs.GetInt ("Next Dialog Code", 0);
				StoryFlowController storyFlowController = gameObject.GetComponent<StoryFlowController>();
				StoryInfo storyInfo = storyFlowController.GetStoryInfo (checkPoint);

				string nowText = "取得故事獎賞" + "\n\n"
				+ "魂點:" + storyInfo.soulGet.ToString(string.Empty) + "\n" 
				+ "護符:" + storyInfo.guardianGet.ToString();

				alertPageController.SetCurrentText (nowText);

			}

			// These run whether or not a reward was shown, so the pending command is always used
			// up and the story limit is always recomputed.
			ClearNextDialogCommand ();
			ResetStoryLim ();
			MainStateController.Instance.SetIdle ();
		}

		public void ShowEndingReward(){
			// Progress 15 is what GoChapter saves after the ending checkpoint 14.
			if (gameInfo.storyProgress == 15) {					
				alertPageController.DelayPopUp ("Ending Image");
			}
		}

		public void CloseStoryReward(){
			// A non-zero rewardCode maps "Last Ending" to currentEnding 1, 2 or 3 and shows the
			// ending image. An empty value just closes the panel and keeps rewardCode. Any other
			// value keeps currentEnding as it was.
			if (endingController.rewardCode != 0) {				
				string lastEnding = PlayerPrefs.GetString ("Last Ending", string.Empty);
				int firstEnd = PlayerPrefs.GetInt ("First End", 0);
				Debug.Log ("lastEnding:" + lastEnding);
				switch (lastEnding) {//set new Dialog
				case ("True Ending"):
					gameInfo.currentEnding = 1;
					break;
				case ("Normal Ending"):
					gameInfo.currentEnding = 2;
					break;
				case ("Bad Ending"):
					gameInfo.currentEnding = 3;
					break;
				case (""):
					soulListController.ShowForUi ();
					alertPageController.OnClickCancelButton ();
					return;
				}

				// firstEnd is restored from the "First End" preference that SetUpEnding stored.
				gameInfo.firstEnd = (firstEnd == 1);
				alertPageController.DelayPopUp ("Ending Image");
				endingController.rewardCode = 0;
				MainStateController.Instance.SetIdle ();
			} else {
				// With no ending reward, the collect tutorial is offered half a second after the
				// panel closes.
				soulListController.ShowForUi ();
				alertPageController.OnClickCancelButton ();
				Invoke ("SetCollectTutor", 0.5f);
				MainStateController.Instance.SetIdle ();
			}
		}//</CloseStoryReward>

		public void SetCurrentEnding(int code){
			gameInfo.currentEnding = code;
			SetUpEnding ();
			Debug.Log ("SetCurrentEnding " + code);
		}

		/// <summary>
		/// firstEnd becomes true only the first time each ending is reached. Codes 0 or below do
		/// nothing. "First End" stores firstEnd as 1 or 0, and the flags are pushed to the
		/// server before the ending controller is set up.
		/// </summary>
		public void SetUpEnding(){
			//Set Ending Reward
			if(gameInfo.currentEnding > 0){ 
				gameInfo.firstEnd = false;//先取消firstEnd
				// Example: currentEnding 2 with normalEnding already true leaves firstEnd false.
				// Codes other than 1 to 3 leave every flag as it is.
				switch (gameInfo.currentEnding) {
				case 1://True Ending
					if(!gameInfo.trueEnding){
						gameInfo.trueEnding = true;
						gameInfo.firstEnd = true;
					}
					break;
				case 2://Normal Ending
					if(!gameInfo.normalEnding){
						gameInfo.normalEnding = true;
						gameInfo.firstEnd = true;
					}
					break;
				case 3://Bad Ending
					if(!gameInfo.badEnding){
						gameInfo.badEnding = true;
						gameInfo.firstEnd = true;
					}
					break;
				}//</Switch>

				//Reward in Story Dialog
				PlayerPrefs.SetInt ("First End", gameInfo.firstEnd ? 1 : 0);
				PlayerPrefs.Save ();
				GameInfoToNetFlag ();
				endingController.SetEnding (gameInfo);
			}
		}//</SetUpEnding>

		/// <summary>
		/// Keeps gameInfo and the "Story Progress" preference equal. ResetStoryLim reads the
		/// preference.
		/// </summary>
		public void SaveStoryProgress(int checkPoint){
			gameInfo.storyProgress = checkPoint;
			PlayerPrefs.SetInt ("Story Progress", checkPoint);
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Opens the calendar dialogue with no set start point.
		/// </summary>
		public void TalkToDo(){
			dialogueManager.NextDialogue ("OW_P1_GoToCalendar");
			dialogueManager.Interact (dialogueManager.GetComponent<VIDE_Assign> (), -1, -1);
		}

		public void SceneAlarmCall(){
			coverPanel.SetActive (false);
			coverPanel.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);

			dialogueManager.NextDialogue ("OW_P1_SCENE_ALARM");
			// The scene-alarm dialogue starts at point 10.
			dialogueManager.Interact (dialogueManager.GetComponent<VIDE_Assign> (), 10, -1);
		}

		public void WakeUp(){
			Debug.Log ("WakeUp Now ............................." + WakeUpDataController.Instance.IsWakeUpState());
			// In the wake-up state, night mode is switched to day, the cover is removed, action 33
			// plays and the slider appears after 1 second. Otherwise the scene-alarm popup shows
			// the alarm message. The alarm sound plays in both cases.
			if (WakeUpDataController.Instance.IsWakeUpState ()) {
				if (NightModeController.Instance.nightMode) {
					NightModeController.Instance.FastSetToDayMode ();
				}


				// Hides the group of UI parts for the wake-up screen before the cover is removed.
				GetComponent<HideGroupController> ().HideGroupForWakeUp ();

				//移除最ＵＩ層上的遮版
				coverPanel.SetActive (false);
				coverPanel.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
				SoulListController.Instance.HideForUi (true);

				mainCharacter.PlayAction (33);
				mainCharacter.SetPoseState ();
				// spLock blocks one-way dialogs until SendGetWakeUpReward clears it. isAuto is
				// restored there from saveDialogueAuto, which keeps it through snoozes until then.
				dialogueManager.spLock = true;//不接受對話, 單向dialog不能啟動
				saveDialogueAuto |= dialogueManager.isAuto;
				dialogueManager.isAuto = false;
				Invoke ("DelayShowWakeUp", 1f);
			
				wakeUpController.gameObject.SetActive (true);
				wakeUpController.ShowSlider (false);
				playAlarmController.Play (string.Empty);
			} else {
				Debug.Log ("...................... Wake Up ..............");
				SoulListController.Instance.HideForUi (true);
				alertPageController.PopUp ("Scene Alarm Image");
				alertPageController.SetCurrentText (WakeUpDataController.Instance.GetAlarmMsg());
				playAlarmController.Play (string.Empty);
			}


		}

		public void StopAlarm(){
			playAlarmController.Stop ();
		}

		/// <summary>
		/// spLock is set again when the slider appears, one second after WakeUp.
		/// </summary>
		void DelayShowWakeUp(){
			dialogueManager.spLock = true;//不接受對話, 單向dialog不能啟動
			wakeUpController.ShowSlider (true);
		}

		//Event for Button
		public void GetWakeUpReward(){
			// Allowed once per calendar day. The date text is compared as a string, in the format
			// of the current culture.
			string ls = PlayerPrefs.GetString ("Last Wakeup Reward Time", string.Empty);
			System.DateTime t = DateTime.Now.Date;
			if (t.ToString () == ls) {
				return;
			}
			// The day is marked before the network check, so a call made offline still uses up
			// that day's reward.
			PlayerPrefs.SetString ("Last Wakeup Reward Time", t.ToString());
			PlayerPrefs.Save ();
			if (Application.internetReachability != NetworkReachability.NotReachable && !GameEventController.Instance.isMaintain) {
				LockScreen ();
				netController.PatchAlertReward (0);
				alertPageController.PopUp ("Wake Up Msg Image");
				alertPageController.ShowCurrentButton (false);
				alertPageController.SetCurrentText ("獎賞即將送達");
			}
		}


		//獲取開鐘獎勵
		public void PlayAdvertising(){
			// The rewarded ad gets this gameObject. AdFinished below asks for the second wake-up
			// reward.
			if (Application.internetReachability != NetworkReachability.NotReachable && !GameEventController.Instance.isMaintain) {
				ZenriNex.ButtonSoundController.Instance.PlayOn ();

				GetComponent<AdController> ().ShowRewardedAd (gameObject);
			}
		}

		public void SendGetWakeUpReward(){	
			// Ends the dialogue lock set by WakeUp and gives back the auto setting saved there.
			// Unlike GetWakeUpReward, there is no daily limit here.
			dialogueManager.spLock = false;//可以對話
			dialogueManager.isAuto = saveDialogueAuto;
			saveDialogueAuto = false;
			LockScreen ();
			netController.PatchAlertReward (0);
			alertPageController.PopUp ("Wake Up Msg Image");
			alertPageController.ShowCurrentButton (false);
			alertPageController.SetCurrentText ("獎賞即將送達");											
		}

		//From AB
		public void SendGetWakeUpRewardAgain(){
			// Reward code 1, requested after a finished ad, where the first reward uses code 0.
			netController.PatchAlertReward (1);
			alertPageController.DelayPopUp ("Wake Up Msg Image");
			alertPageController.ShowCurrentButton (false);
			alertPageController.SetCurrentText ("獎賞即將送達");
		}			

		public void ShowWakeUpReward(string text, int returnCode){
			Debug.Log ("ShowWakeUpReward: -> " + text);
			JSONNode node = JSON.Parse (text);
			int soul = node ["soul"];
			int favor = node ["favorability"];
			int talisman = node ["talisman"];
			int favorUp = node ["f_up"];
			int successUp = node ["s_up"];
			int timeDown = node ["t_down"];

			// A return code of 0 shows the ad reward panel, and any other code shows the normal
			// reward panel. The reward controller is then read from the panel that DelayPopUp made
			// current.
			if (returnCode == 0) {
				alertPageController.DelayPopUp ("Ads Reward Image");
			} else {
				alertPageController.DelayPopUp ("Reward Image");
			}
			GetRewardController rewardController = alertPageController.currentObj.GetComponent<GetRewardController> ();

			rewardController.SetUp (soul, talisman,  favor, favorUp, successUp, timeDown);
		}

		/// <summary>
		/// Clears the cover, unlocks the collect game, closes the reward popup and asks for fresh
		/// player data while online.
		/// </summary>
		public void CloseWakeUpReward(){
			coverPanel.SetActive (false);
			coverPanel.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
			MainStateController.Instance.UnlockCollectGame (true);
			alertPageController.OnClickCancelButton ();
			soulListController.ShowForUi();
			if (Application.internetReachability != NetworkReachability.NotReachable && !GameEventController.Instance.isMaintain) {
				netController.receiptObject = gameObject;
				netController.GetPlayerdata();
			}
		}

		public void StartWakeUpFunc(){
			Debug.Log ("StartWakeUpFunc Ready");
			markWakeUp = true;	
		}

		/// <summary>
		/// Stored as 1 or 0. CompleteBedDon goes to dialogue node 13 for a non-zero value, or to
		/// node 14 with a reward request otherwise.
		/// </summary>
		public void SetWait5Mins(bool flag){
			PlayerPrefs.SetInt ("Wait 5 Mins", flag ? 1 : 0);
			PlayerPrefs.Save ();
		}

		public void CompleteBedDon(){
			
			int isWait = PlayerPrefs.GetInt ("Wait 5 Mins", 0);
			if (isWait != 0) {
				Debug.Log ("To Do wait 5 mins.");
				dialogueManager.GoNextDialogue (13);
			} else {
				Debug.Log ("To Do Wake up Now");
				dialogueManager.GoNextDialogue (14);
				netController.PatchAlertReward (0);
			}
		}



		//For Night Mode Dialog Start
		public void Welcome(){			
			coverPanel.SetActive (false);
			coverPanel.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);

			SPDaysController spDaysController = gameObject.GetComponent<SPDaysController> ();
			//檢查是不是生日或者特殊日如果是兩者有一者都會強迫使用custom

			//返回的數會傳到 Dialog System 的 talkStartPoint 中
			int returnDialog = UnityEngine.Random.Range (0, 100);
			// Random.Range(0, 100) gives 0 to 99, so start point 0 has a 30% chance and start
			// point 1 has 70%.
			if (returnDialog < 30) {
				returnDialog = 0;
			} else {
				returnDialog = 1;
			}

			int unluckStick = PlayerPrefs.GetInt ("Unluck Stick", 0);

			// A birthday wins with start point 3. A special day opens the touch-event dialogue at
			// its own talk id and returns. Otherwise "Unluck Stick" 1 becomes 2 and start point 4
			// is used.
			if (spDaysController.CheckBirthday ()) {//生日優先
				returnDialog = 3;
			} else {

				if (spDaysController.CheckSpDay ()) {
					int talkId = spDaysController.GetCurrentTalkId ();
					string talk = "OW_P1_TOUCH_EVENT";
					dialogueManager.NextDialogue (talk);
					dialogueManager.Interact (dialogueManager.GetComponent<VIDE_Assign> (), talkId, -1);
					return;
				} else if (unluckStick == 1) {
					// The "ShowSpReward" command and the message are stored for the unluck-stick
					// reward popup.
					PlayerPrefs.SetInt ("Unluck Stick", 2);
					PlayerPrefs.SetString ("Next Dialog Command", "ShowSpReward");
					PlayerPrefs.SetFloat ("Next Delay Dialog", 0f);
					PlayerPrefs.Save ();
					spRewardMsg = "衣櫃已增加「你的兇簽」";
					returnDialog = 4;
				}
			}	

			string nextDialog = "OW_P1_OPEN_GAME";
			//send parameter returnDialog to talkStartPoint
			dialogueManager.NextDialogue (nextDialog);
			dialogueManager.Interact (dialogueManager.GetComponent<VIDE_Assign> (), returnDialog, -1);

		}//</Welcome>

		//For PlayerPrefs Next Dialog Command 
		public void ShowSpReward(){			
			// Shows the message from Welcome in the story reward panel and clears the pending
			// command.
			if (soulListController != null) {
				soulListController.HideForUi (true);
			}
			alertPageController.PopUp ("Story Reward Image");
			int checkPoint = PlayerPrefs.GetInt ("Next Dialog Code", 0);
			StoryFlowController storyFlowController = gameObject.GetComponent<StoryFlowController>();
			StoryInfo storyInfo = storyFlowController.GetStoryInfo (checkPoint);

			alertPageController.SetCurrentText (spRewardMsg);
			ClearNextDialogCommand ();
		}
			

		public void GameEventHandle(){
			Debug.Log ("主人, 有事發生");

			GameEventController controller = GameEventController.Instance;
			// Handles only the first event in the queue, and only the ADD_REWARD type. Other types
			// do nothing.
			if (controller.HasEvent ()) {
				GameEvent gameEvent = controller.GetFirstEvent ();

				switch (gameEvent.typeId) {
				case GameEventType.ADD_REWARD:
					GameEventAddReward (gameEvent);
					soulListController.StartShowStar ();
					break;

				}


			}
		}

		public void GameEventAddReward(GameEvent gameEvent){
			EventRewardPoint reward = JsonUtility.FromJson<EventRewardPoint> (gameEvent.json);

			CurrencyInfoController ctrlCurrency = mainDataObj.GetComponent<CurrencyInfoController> ();	

			Debug.Log ("主人, 有料到!");
			// Only positive amounts are applied. Soul and guardian points go to both the UI and
			// the currency data.
			if (reward.soulPoint > 0) {
				pointUiController.AddSoulPoint (reward.soulPoint);
				ctrlCurrency.currencyInfo.AddSoulPoint (reward.soulPoint);
			}

			if (reward.guardPoint > 0) {
				pointUiController.AddGuardianPoint ( reward.guardPoint );
				ctrlCurrency.currencyInfo.AddGuardianPoint ( reward.guardPoint);
			}

			if (reward.storyPoint > 0) {
                // The server is told about story points only when AddStoryPoint returns true. The
                // story bar is updated either way.
                if(pointUiController.AddStoryPoint (reward.storyPoint))
                {
                    netController.PatchPlayerAddStoryPt(reward.storyPoint);
                }                
				pointUiController.storyBarController.AddPoint (reward.storyPoint);
			}

			// One save after all amounts have been applied.
			ctrlCurrency.SaveAll ();

		}
		public void StartShowCoverPanel(){
			isShowCover = true;

			coverPanel.SetActive (true);
			Image imageObj = coverPanel.GetComponent<Image> ();

			imageObj.color = new Color (1f, 1f, 1f, 0f);

			// A white cover fades in from alpha 0 to 1 over 2 seconds and then calls
			// OnCompleteFadeIn.
			iTween.ValueTo (coverPanel, iTween.Hash (
				"from", 0f, 
				"to", 1f,
				"time", 2f,
				"onupdate", "OnUpdateFade",
				"onupdatetarget", gameObject,
				"oncomplete", "OnCompleteFadeIn",
				"onCompleteTarget", gameObject));
		}

		public void OnUpdateFade(float value){
			Image image = coverPanel.GetComponent<Image> ();
			image.color = new Color (1f, 1f, 1f, value);
		}

		///移除遮罩方式:
		///方式２   1. 先淡入隱藏需要隱藏的照明後的物件
		///         2. 完成後再移除遮罩
		public void OnCompleteFadeIn(){
			//淡入
			GetComponent<HideGroupController> ().ShowOnStart ();
			// After a 1-second delay the cover fades back from 1 to 0 over 2 seconds, then calls
			// OnCompleteFadeOut.
			iTween.ValueTo (coverPanel, iTween.Hash (
				"delay", 1f,
				"from", 1f, 
				"to", 0f,
				"time", 2f,
				"onupdate", "OnUpdateFade",
				"onupdatetarget", gameObject,
				"oncomplete", "OnCompleteFadeOut",
				"onCompleteTarget", gameObject));

		}

		public void OnCompleteFadeOut(){
			coverPanel.SetActive (false);
			mainCharacter.OpenEyes ();
			// Locked first chapter: progress is saved as 1 and SetGameState is skipped.
			GoChapter (1, true);
		}

		public void UpdateUi(){
			CurrencyInfo currencyInfo = 
				mainDataObj.GetComponent<CurrencyInfoController> ().currencyInfo;
			// Values are loaded from storage first, so the story button follows the saved points.
			currencyInfo.LoadAll ();
			storyButton.SetActive (currencyInfo.storyPoint >= currencyInfo.storyPointLim && currencyInfo.storyPointLim > 0);
		}

		public void RecallDialogueInStart(){
			dialogueManager.ShowNPCContainer();
			dialogueManager.Interact (VD.assigned);
		}
		//Do for Event
		public void NextDialogue(string talk, int startPoint = -1){			
			// A start point of -1 leaves the starting node to the dialogue system.
			dialogueManager.NextDialogue (talk);
			//這部份要特殊處理
			dialogueManager.Interact (dialogueManager.GetComponent<VIDE_Assign> (), startPoint, -1);
		}
								

		public void PullUpGiftBoard(){
			//Call By Unity Button Event
			netController.PatchKeepsake (1);
			// Code 1 is sent when the gift board opens, and code 2 when the story reward gift
			// closes.
			TokenInfoController.Instance.Reset ();
			giftController.PullUp ();
		}

		public void PushDownGiftBoard(){
			//Call By Unity Button Event
			giftController.PushDown ();
		}

		public void SetCustomTalk(){			
			ZenriNex.ButtonSoundController.Instance.PlayOn ();
			dialogueManager.NextDialogue ("OW_PlayerAsk_1");
			// isAsk is set before Interact, so the question mode is already active when the
			// dialogue starts.
			dialogueManager.isAsk = true;
			dialogueManager.Interact (dialogueManager.GetComponent<VIDE_Assign> (), -1, -1);			
		}

		//---------     衣櫃       ------------
		public void ChangeToFlower(){
			//先把魂的控制物件隱藏
			soulListController.HideForUi (true);
			// The cover goes from alpha 0 to 1 over 2.5 seconds. DoChangeToFlower swaps the models
			// at full cover and fades back, and EndOfChange unlocks the screen.
			LockScreen ();

			iTween.ValueTo (coverPanel, iTween.Hash (
				"from", 0f, 
				"to", 1f,
				"time", 2.5f,
				"onupdate", "OnUpdateFadeOut",
				"onupdatetarget", gameObject,
				"oncomplete", "DoChangeToFlower",
				"onCompleteTarget", gameObject)
			);
		}

		public void OnUpdateFadeOut(float alpha){
			coverPanel.GetComponent<Image> ().color = new Color (1f, 1f, 1f, alpha);
		}

		/// <summary>
		/// Swaps models at full cover opacity, so the change is hidden. EndOfChange unlocks the
		/// screen after the fade-out.
		/// </summary>
		public void DoChangeToFlower(){
			flowerObj.SetActive (true);
			manObj.SetActive (false);
			// The preference is changed here without PlayerPrefs.Save.
			PlayerPrefs.SetInt ("Is Flower", 1);
			isFlower = true;
			mainCharacter = flowerObj.GetComponent<SimpleModel> ();
			mainCharacter.audioSource = dialogueManager.GetComponent<AudioSource> ();
			tapBGPanel.GetComponent<TapBGController> ().StopBodyTap ();
			iTween.ValueTo (coverPanel, iTween.Hash (
				"from", 1f, 
				"to", 0f,
				"time", 2.5f,
				"onupdate", "OnUpdateFadeOut",
				"onupdatetarget", gameObject,
				"oncomplete", "EndOfChange",
				"onCompleteTarget", gameObject));
		}

		public void EndOfChange(){
			UnlockScreen ();
		}

		//=============================
		public void ChangeToMainChar(){
			//先把魂的控制物件隱藏
			soulListController.HideForUi (true);
			// Same fade sequence as ChangeToFlower, ending in DoChangeToMainChar.
			LockScreen ();
			iTween.ValueTo (coverPanel, iTween.Hash (
				"from", 0f, 
				"to", 1f,
				"time", 2.5f,
				"onupdate", "OnUpdateFadeOut",
				"onupdatetarget", gameObject,
				"oncomplete", "DoChangeToMainChar",
				"onCompleteTarget", gameObject)
			);
		}

		public void DoChangeToMainChar(){
			flowerObj.SetActive (false);			
			manObj.SetActive (true);

			PlayerPrefs.SetInt ("Is Flower", 0);
			isFlower = false;
			mainCharacter = manObj.GetComponent<SimpleModel> ();
			mainCharacter.audioSource = dialogueManager.GetComponent<AudioSource> ();
			tapBGPanel.GetComponent<TapBGController> ().StartTap ();

			// Clothing is applied only to the man model, so it runs after the swap and while the
			// cover is still fully shown.
			SetUpCloth ();
			iTween.ValueTo (coverPanel, iTween.Hash (
				"from", 1f, 
				"to", 0f,
				"time", 2.5f,
				"onupdate", "OnUpdateFadeOut",
				"onupdatetarget", gameObject,
				"oncomplete", "EndOfChange",
				"onCompleteTarget", gameObject));
		}

		/// <summary>
		/// Applies each worn item to the active model and sums the item bonuses into the currency
		/// controller.
		/// </summary>
		public void SetUpCloth(){
			Debug.Log ("更衣 ................  ");
			WearTypeInfoController wearTypeInfoController = mainDataObj.GetComponent<WearTypeInfoController> ();
			WearItemInfoController wearItemInfoController = mainDataObj.GetComponent <WearItemInfoController> ();
			CharacterWearCloth characterWearCloth = mainDataObj.GetComponent<CharacterWearCloth> ();

			CurrencyInfoController currencyInfoController = CurrencyInfoController.Instance;

			// Offline or in maintenance, the worn items are loaded from storage. Otherwise wearDic
			// keeps whatever it already holds.
			if (Application.internetReachability == NetworkReachability.NotReachable ||  GameEventController.Instance.isMaintain) {				
				Debug.Log ("Load 更衣 ................  ");
				characterWearCloth.LoadAll ();//網絡請求情況事會被連換, 這裡只求效
			}

			//更衣後要重置要加的點數
			currencyInfoController.upGoodFeelingPoint = 0;
			// Bonuses start again from zero, so repeated calls do not add them twice.
			currencyInfoController.upSoulPoint = 0;
			currencyInfoController.upGuardianPoint = 0;
			currencyInfoController.upStoryPoint = 0;

			//交替服裝
			foreach (KeyValuePair<int, int> pair in characterWearCloth.wearDic) {
				// A pair is skipped when either its type or its item is missing, so it adds no
				// points.
				WearTypeInfo wearTypeInfo = wearTypeInfoController.GetWearTypeInfoIndex (pair.Key);
				WearItemInfo wearItemInfo = wearItemInfoController.GetByItemId (pair.Value);
				if (wearTypeInfo != null && wearItemInfo != null) {					
					Debug.Log (".....> "+wearItemInfo.itemName + " " + pair.Key + " " + pair.Value);	

					// Type 13 replaces the background image by item uid. Every other type sets a
					// model parameter to the item's dress code.
					if (wearItemInfo.typeId == 13) { // 背景
						ChangeBGImage (wearItemInfo.uid);
					} else {
						mainCharacter.setParamFloat (wearTypeInfo.parameter, wearItemInfo.dressCode);
					}

					//交替加送玩意兒的點點出來
					currencyInfoController.upGoodFeelingPoint += wearItemInfo.goodFeelPoint;
					// Example: two worn items with goodFeelPoint 5 and 3 give an
					// upGoodFeelingPoint of 8.
					currencyInfoController.upSoulPoint += wearItemInfo.soulPoint;
					currencyInfoController.upGuardianPoint += wearItemInfo.spiritPoint;
					currencyInfoController.upStoryPoint += wearItemInfo.storyPoint;

				}//</If wearTypeInfo != Null >
			}

		}


		//---------     其它 index       ------------

		public void ShowOrHidePointBoard(){
			// Toggles the point board and asks for fresh player data while online.
			pointUiController.gameObject.SetActive (!pointUiController.gameObject.activeSelf);

			string loginEmail = PlayerPrefs.GetString ("login_email", string.Empty);
			Debug.Log ("loginEmail: " + loginEmail);
			if (Application.internetReachability != NetworkReachability.NotReachable && !GameEventController.Instance.isMaintain) {
				netController.receiptObject = gameObject;
				netController.GetPlayerdata();
			}
		}

		/// <summary>
		/// The guardian total is set from the server's talisman value. The message says how many
		/// that adds.
		/// </summary>
		public void AddShareReward(string text){			
			JSONNode node = JSON.Parse (text);
			foreach (KeyValuePair<string, JSONNode> pair in node) {
				Debug.Log ("SR -> "+ pair.Key +" "+ pair.Value);
			}
			// Example: a server talisman of 12 while holding 10 sets guardianPoint to 12 and
			// reports 2.
			int talisman = node ["talisman"].AsInt, got = talisman - CurrencyInfoController.Instance.currencyInfo.guardianPoint;
			CurrencyInfoController.Instance.currencyInfo.UpdateGuardian (talisman);
			pointUiController.UpdateCurrentPoint ();
			alertPageController.CloseAll ();
			netController.ShowNetMsg ("取得護符 " + got + "個", true);
		}

		public void GameInfoToNetFlag(){
			netController.ClearFlagJsonDic ();
			//先 ture -> 1 false -> 0
			netController.AddFlag ("te", gameInfo.trueEnding ? "1" : "0");
			// Twelve flags are sent as "1" or "0". The keys must match the ones UpdateFlag reads.
			netController.AddFlag ("ne", gameInfo.normalEnding ? "1" : "0");
			netController.AddFlag ("be", gameInfo.badEnding ? "1" : "0");
			netController.AddFlag ("te_post", gameInfo.trueEndingPost ? "1" : "0");
			netController.AddFlag ("ne_post", gameInfo.normalEndingPost ? "1" : "0");
			netController.AddFlag ("be_post", gameInfo.badEndingPost ? "1" : "0");
			netController.AddFlag ("week_post", gameInfo.weekPost ? "1" : "0");
			netController.AddFlag ("99_photo", gameInfo.photo99 ? "1" : "0");
			netController.AddFlag ("18_stroll", gameInfo.stroll18 ? "1" : "0");

			netController.AddFlag ("valentine_19", gameInfo.valentine_19 ? "1" : "0");
			netController.AddFlag ("blackvalentine_19", gameInfo.blackvalentine_19 ? "1" : "0");
			netController.AddFlag ("lotterypoetry_7", gameInfo.lotterypoetry_7 ? "1" : "0");

			netController.PatchPlayerDataFlag ();
		}

		public void UpdateFlag(JSONNode node){
			//先 ture -> 1 false -> 0
			gameInfo.trueEnding = (node ["te"].Value == "1");
			// Any value other than the string "1" sets the flag to false.
			gameInfo.normalEnding = (node ["ne"].Value == "1");
			gameInfo.badEnding = (node ["be"].Value == "1");
			gameInfo.trueEndingPost = (node ["te_post"].Value == "1");
			gameInfo.normalEndingPost = (node ["ne_post"].Value == "1");
			gameInfo.badEndingPost = (node ["be_post"].Value == "1");
			gameInfo.weekPost = (node ["week_post"].Value == "1");
			gameInfo.photo99 = (node ["99_photo"].Value == "1");
			gameInfo.stroll18 = (node ["18_stroll"].Value == "1");

			gameInfo.valentine_19 = (node ["valentine_19"].Value == "1");
			gameInfo.blackvalentine_19 = (node ["blackvalentine_19"].Value == "1");
			gameInfo.lotterypoetry_7 = (node ["lotterypoetry_7"].Value == "1");
			// lo is only written to the log.
			bool lo = node ["be"].ToString () == "0";
			Debug.Log ("badEnding:" + gameInfo.badEnding+" "+lo);
		}

		public void ChangeBGImage(int uid){

			// The path is persistentDataPath/BG/BG{uid}.jpg. Example: uid 7 gives BG7.jpg.
			string BGPath = System.IO.Path.Combine(Application.persistentDataPath, "BG");
			if (!Directory.Exists (BGPath)) {
				return;
			}
			string fileName = "BG" + uid + ".jpg";
			string filePath = System.IO.Path.Combine (BGPath, fileName);

			Debug.Log ("BG = " + fileName);



			// A missing folder, a missing file or a failed decode leaves the current background as
			// it is.
			if (File.Exists (filePath)) {
				Debug.Log ("Loading.............");
				Texture2D texture;
				byte[] fileData = System.IO.File.ReadAllBytes(filePath);
				// The 2x2 texture is replaced by the decoded image size when LoadImage succeeds.
				texture = new Texture2D(2, 2);
				if(texture.LoadImage(fileData)){
					// The sprite covers the whole texture, with a center pivot and 100 pixels per
					// unit.
					Sprite sprite = Sprite.Create (
						texture,
						new Rect (0, 0, texture.width, texture.height),
						new Vector2 (0.5f, 0.5f),
						100); 
					bgSpriteRenderer.sprite = sprite;


				}
			}
		}



		/// <summary>
		/// A finished ad asks for the second wake-up reward.
		/// </summary>
		private void AdFinished(){
			Debug.Log ("GUI -> 成功看完廣告");
			SendGetWakeUpRewardAgain ();
		}

		private void AdSkipped(){
			Debug.Log ("GUI -> 跳過廣告");
		}

		private void AdFailed(){
			Debug.Log ("GUI -> 廣告失敗");
		}

		public void SetToNightMode(){
			Debug.Log ("SetToNightMode()");
			NightModeController.Instance.SetToNightMode ();
		}



		public void SetNewPopUp(){			
			netController.SetNewGamePlayerPerfs ();			
		}

		/// <summary>
		/// Shows the share tutorial only when its preference is 1, and deletes the key so it shows
		/// once. Returns true when it was shown.
		/// </summary>
		public bool SetShareTutor(){
			tutorShareFlag = PlayerPrefs.GetInt ("Share Tutor", 0);
			if (tutorShareFlag == 1) {				
				tutorObj =
					Instantiate (Resources.Load<GameObject> ("Tutor/Tutorial Panel Share"))
					as GameObject;
				tutorObj.transform.SetParent (alertPageController.transform);
				tutorObj.transform.localPosition = Vector3.zero;
				tutorObj.transform.localScale = Vector3.one;
				tutorObj.SetActive (true);

				soulListController.HideForUi (true);
				alertPageController.PopUp(tutorObj);

				PlayerPrefs.DeleteKey ("Share Tutor");
				PlayerPrefs.Save ();
				return true;
			}
			return false;
		}

		bool CheckShareTutor(){
			// Once the panel has deactivated itself, the alert page is hidden, the panel is
			// destroyed and the flag is reset.
			if (tutorShareFlag == 1 && !tutorObj.activeSelf) {
				alertPageController.gameObject.SetActive (false);
				DestroyObject (tutorObj);
				tutorShareFlag = 0;
				return true;
			}
			return false;
		}

		public bool SetStoryTutor(){
			tutorStoryFlag = PlayerPrefs.GetInt ("Story Tutor", 0);
			// Also skipped when a story tutorial clone is already under the alert page.
			if (tutorStoryFlag == 1 && alertPageController.transform.Find ("Tutorial Panel Story(Clone)") == null) {				
				tutorObj =
					Instantiate (Resources.Load<GameObject> ("Tutor/Tutorial Panel Story"))
					as GameObject;
				tutorObj.transform.SetParent (alertPageController.transform);
				tutorObj.transform.localPosition = Vector3.zero;
				tutorObj.transform.localScale = Vector3.one;
				tutorObj.SetActive (true);

				soulListController.HideForUi (true);
				alertPageController.PopUp(tutorObj);

				PlayerPrefs.DeleteKey ("Story Tutor");
				PlayerPrefs.Save ();
				return true;
			}
			return false;
		}

		bool CheckStoryTutor(){
			if (tutorStoryFlag == 1 && !tutorObj.activeSelf) {
				alertPageController.gameObject.SetActive (false);
				DestroyObject (tutorObj);
				tutorStoryFlag = 0;
				return true;
			}
			return false;
		}

		public bool SetCollectTutor(){
			tutorCollectFlag = PlayerPrefs.GetInt ("Collect Tutor", 0);
			if (tutorCollectFlag == 1) {				
				tutorObj =
					Instantiate (Resources.Load<GameObject> ("Tutor/Tutorial Panel Collect Soul"))
					as GameObject;
				tutorObj.transform.SetParent (alertPageController.transform);
				tutorObj.transform.localPosition = Vector3.zero;
				tutorObj.transform.localScale = Vector3.one;
				tutorObj.SetActive (true);

				soulListController.HideForUi (true);
				alertPageController.PopUp(tutorObj);

				PlayerPrefs.DeleteKey ("Collect Tutor");
				PlayerPrefs.Save ();
				return true;
			}
			return false;
		}

		bool CheckCollectTutor(){
			if (tutorCollectFlag == 1 && !tutorObj.activeSelf) {
				alertPageController.gameObject.SetActive (false);
				DestroyObject (tutorObj);
				tutorCollectFlag = 0;
				// Unlike the other tutorials, closing this one shows the soul list again.
				soulListController.ShowForUi ();
				return true;
			}
			return false;
		}

		public bool SetWakeTutor(){
			tutorWakeFlag = PlayerPrefs.GetInt ("Wake Tutor", 0);
			if (tutorWakeFlag == 1) {				
				tutorObj =
					Instantiate (Resources.Load<GameObject> ("Tutor/Tutorial Panel Wake"))
					as GameObject;
				tutorObj.transform.SetParent (alertPageController.transform);
				tutorObj.transform.localPosition = Vector3.zero;
				tutorObj.transform.localScale = Vector3.one;
				tutorObj.SetActive (true);

				soulListController.HideForUi (true);
				alertPageController.PopUp(tutorObj);

				PlayerPrefs.DeleteKey ("Wake Tutor");
				PlayerPrefs.Save ();
				return true;
			}
			return false;
		}

		bool CheckWakeTutor(){
			if (tutorWakeFlag == 1 && !tutorObj.activeSelf) {
				alertPageController.gameObject.SetActive (false);
				DestroyObject (tutorObj);
				tutorWakeFlag = 0;
				return true;
			}
			return false;
		}


		public void SetSoulFullBottleflag(bool flag){
			soulFullBottleflag = flag;
		}

		/// <summary>
		/// Waits until no dialogue, cover, alert, message, share panel or menu is showing. It then
		/// opens the QA dialogue, locks the collect game, plays the full sound, unlocks taps and
		/// clears the flag.
		/// </summary>
		bool CheckSoulFullBottle(){
			if (soulFullBottleflag) {
				if (dialogueManager.dialogueContainer.activeSelf) {
					return false;
				}
				if(coverPanel.gameObject.activeSelf){
					return false;
				}
				if(alertPageController.gameObject.activeSelf){
					return false;
				}
				if(msgPanel.activeSelf){
					return false;
				}
				if(sharePanel.gameObject.activeSelf){
					return false;
				}
				if(functionMenuController.IsActive()){
					return false;
				}
				dialogueManager.NextDialogue ("OW_P1_QA_SYSTEM");
				dialogueManager.Interact (dialogueManager.GetComponent<VIDE_Assign> (), -1, -1);
				MainStateController.Instance.UnlockCollectGame (false);
				SoundManager.Instance.PlaySoulMax ();
				Debug.Log ("Full Bottle");
				SoulEffectController.Instance.lockTap = false;
				soulFullBottleflag = false;
				return true;
			}
			return false;
		}

		public void ResetStoryLim(){
			StoryFlowController storyFlowController = gameObject.GetComponent<StoryFlowController>();
			// Missing progress defaults to 1. A stored 0 is corrected to 1 in both gameInfo and
			// the preference.
			int checkPoint = PlayerPrefs.GetInt ("Story Progress", 1);
			if (checkPoint == 0) {
				checkPoint = 1;
				gameInfo.storyProgress = 1;
				PlayerPrefs.SetInt ("Story Progress", 1);
			}
			StoryInfo storyInfo = storyFlowController.GetStoryInfo (checkPoint);
			if (storyInfo == null) {
				return;
			}

			//Set Total Score Needed
			CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
			// Only the limit is set here. SetGameState also sets storyBase.
			currencyInfo.storyPointLim = storyInfo.soulPointNeedSum;

			PlayerPrefs.Save ();
			CurrencyInfoController.Instance.SaveAll ();
			pointUiController.storyBarController.Reset ();
			// The button shows only when the limit is positive and has been reached.
			storyButton.SetActive (currencyInfo.storyPoint >= currencyInfo.storyPointLim 
				&& currencyInfo.storyPointLim > 0);
		}//</ResetStoryLim>

		/// <summary>
		/// Reports the stage reward for stage 2.
		/// </summary>
		public void TestReward(){
			netController.storyStageInfo.story_stage = 2;
			netController.PatchStoryStageReward ();
		}

	}//</Main Class>
}//</Namespace>
