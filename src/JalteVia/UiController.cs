/*
 * Coordinates the calendar scene by finding or loading the shared data object, handing itself to
 * the calendar and panels, and relaying date selections to the to-do list. Awake must wire the
 * panels before Start hides them and possibly shows a one-time tutorial. Update then polls two
 * flags. One is a pending wake-up alarm, raised by StartWakeUpFunc and shown once the alert panel
 * is free. The other is the tutorial, which is torn down once it deactivates itself.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using I2.Loc;

namespace JalteVia {
	public class UiController : MonoBehaviour {

		private static UiController s_Instance;

		public Calendar calendar;

		public ToDoListPanelController toDoListPanel;
		public IconListPanelController iconListPanel;
		public EditToDoPanelController editToDoPanel;
		public MenstruationPanelcController menstruationPanelcController;
		public GameObject bottomPanel;

		public CalendarController calendarController;

		private ToDoListScrollerController toDoListScrollerController;

		public ToDoDataController toDoDataController;
		public IconDataController iconDataController;

		public MenstruationDataController menstruationDataController;

		public GameObject alertPanel;

		public GameObject mainDataObj;

		GameObject tutorObj;
		int tutorFlag;

		bool wakeUpMark;

		/// <summary>
		/// Returns the cached instance, else the first one in the scene, else a new component on a
		/// fresh GameObject, so it never returns null.
		/// </summary>
		public static UiController Instance
		{
			get {
				if(s_Instance == null){
					s_Instance = FindObjectOfType(typeof(UiController)) as UiController;

					if (s_Instance == null){
						GameObject container = new GameObject("UiController");

						s_Instance = container.AddComponent<UiController>();
					}
				}

				return s_Instance;
			}
		}

		private void Awake() {
			mainDataObj = GameObject.Find ("Main Data Controller");
			if (mainDataObj == null) {
				Debug.Log ("Not found Main Data Controller");
				// If the scene opened without the shared data object, the loading prefab is
				// instantiated and the lookup repeated, so the prefab must supply an object with
				// that name.
				GameObject obj = Instantiate (Resources.Load ("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject))) as GameObject;
				if (obj != null) {
					Debug.Log ("Resources load OK" + obj.name);
					obj.name = "Loading Screen Landscape Canvas";
					mainDataObj = GameObject.Find ("Main Data Controller");
				}
			} else {
				
				Debug.Log ("mainDataObj = " + mainDataObj.name);
			}

			// The to-do data is taken from the shared object, replacing whatever the serialized
			// field held.
			toDoDataController = mainDataObj.GetComponent<ToDoDataController> ();
			calendar.SetupUiController(this);
			toDoListPanel.SetupUiController (this);
			iconListPanel.SetupUiController (this);
			editToDoPanel.SetupUiController (this);

			toDoListScrollerController = toDoListPanel.GetComponent<ToDoListScrollerController> ();


		}

		// Use this for initialization
		void Start () {
			editToDoPanel.gameObject.SetActive (false);
			iconListPanel.gameObject.SetActive (false);

			menstruationPanelcController.gameObject.SetActive (false);

			tutorFlag = PlayerPrefs.GetInt ("Calendar Tutor", 0);

			Debug.Log (tutorFlag.ToString ());
			if (tutorFlag == 1) {
				tutorObj = Instantiate<GameObject> (Resources.Load<GameObject> ("Tutor/Tutorial Panel Schedule"));
				tutorObj.transform.SetParent (alertPanel.transform);
				tutorObj.transform.localPosition = Vector3.zero;
				tutorObj.transform.localScale = Vector3.one;
				alertPanel.GetComponent<AlertPageController> ().PopUp (tutorObj);

				// Deleting the key makes the tutorial show only on the first Start after the flag
				// was set.
				PlayerPrefs.DeleteKey ("Calendar Tutor");
				PlayerPrefs.Save ();
			}
		}

		// Update is called once per frame
		void Update () {
			if (wakeUpMark) {
				CheckWakeUp ();
			}

			// tutorObj exists only when tutorFlag is 1, so the short-circuit keeps this check from
			// touching it otherwise.
			if(tutorFlag == 1 && !tutorObj.activeSelf) {
				alertPanel.SetActive (false);
				DestroyObject (tutorObj);
				tutorFlag = 0;
			}
		}

		void CheckWakeUp() {
			// The alarm waits while another popup occupies the alert panel, and wakeUpMark stays
			// set so it retries each frame.
			if (alertPanel.gameObject.activeSelf) {
				return;
			}
			wakeUpMark = false;

			alertPanel.GetComponent<AlertPageController> ().PopUp ("Alram Image");

			string text = WakeUpDataController.Instance.GetAlarmMsg ();
			alertPanel.GetComponent<AlertPageController>().SetCurrentText(text);



			PlayAlarmController pac = mainDataObj.GetComponent<PlayAlarmController> ();

			pac.Play (string.Empty);
		}

		public void SetToDoDateText() {
			DateTime dt = calendar.SelectedDate;
			// Numbers are unpadded, so month 3, day 5 gives "-3-5" followed by the English weekday
			// name.
			string text = dt.Year.ToString () + "-" + dt.Month.ToString () + "-" + dt.Day.ToString () + " " + dt.DayOfWeek.ToString ();
			toDoListPanel.SetDateText (text);

			editToDoPanel.SetDateTime (calendar.SelectedDate, text);
			// The day's list must be rebuilt before ReloadData, since the scroller reads that list
			// when it repopulates.
			toDoDataController.SetCurrentToDoInfoListByDate (calendar.SelectedDate);
			toDoListScrollerController.scroller.ReloadData ();

			Debug.Log ("SetToDoDateText() ---------------");
		}

		public void ReloadScrollerData() {
			calendar.UpdateDayPanel ();
			toDoListScrollerController.scroller.ReloadData ();
		}

		public void UpdateDayPanel() {
			calendar.UpdateDayPanel ();
		}

		public void StartWakeUpFunc() {
			wakeUpMark = true;
		}

		public void GotoMainGame() {
			EasyLoading.Instance.ChangeScene ("Main Game");
		}
	}
}
