/*
 * Coordinates the memo scene through a lazily found singleton that other scripts reach via
 * Instance to get at panels and controllers. Awake looks for "Main Data Controller" and, if it is
 * missing, instantiates a loading canvas from Resources and searches again. Start shows a one-time
 * tutorial when PlayerPrefs "Memo Tutor" is 1, and Update destroys the tutorial once it is
 * deactivated. StartWakeUpFunc sets a flag that Update polls until the alarm popup can be shown.
 */
using UnityEngine;
using UnityEngine.UI;
using easyEasing;
using ZenriNex;

namespace ValdeZo
{
	public class UiController : MonoBehaviour
	{
		public enum STATE { FINDING, EDIT};
		private static UiController s_Instance = null;

		/// <summary>
		/// If no UiController exists in the scene, a new bare one is created, and all of its
		/// serialized references are null.
		/// </summary>
		public static UiController Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType(typeof(UiController)) as UiController;
					if (s_Instance == null)
					{
						GameObject uiController = new GameObject("UiController");
						s_Instance = uiController.AddComponent<UiController>();
					}
				}
				return s_Instance;
			}
		}

		public MainPanelController mainPanelController;
		public EditMemoPanelController editMemoPanelController;
		public MemoScrollerController memoScrollerController;
		public MemoPageButtonScrollerController memoPageButtonScrollerController;
		public MemoDataController memoDataController;
		public GameObject mainDataObj = null;
		public GameObject alertPanel;
		public UiController.STATE state = STATE.FINDING;
		public Button settingButton;

		[Header("Photo Image")]
		public RawImage photoImageA;
		public RawImage photoImageB;

		private GameObject tutorObj = null;
		private int tutorFlag = 0;

		void Awake()
		{
			mainDataObj = GameObject.Find("Main Data Controller");

			if( mainDataObj == null)
			{
				Debug.Log("Not found Main Data Controller");
				GameObject loadingCanvas = Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject))) as GameObject;
				if (loadingCanvas != null)
				{
					Debug.Log("Resources load OK" + loadingCanvas.name);
					loadingCanvas.name = "Loading Screen Landscape Canvas";
					// This succeeds only if the instantiated canvas contains an object with that
					// name; otherwise mainDataObj stays null.
					mainDataObj = GameObject.Find("Main Data Controller");
				}
			}
			else
			{
				Debug.Log("mainDataObj = " + mainDataObj.name);
			}
		}

		private bool wakeUpMark = false;

		// Use this for initialization
		void Start()
		{
			editMemoPanelController.gameObject.SetActive(false);
			settingButton.gameObject.SetActive(true);

			tutorFlag = PlayerPrefs.GetInt("Memo Tutor", 0);
			Debug.Log(tutorFlag.ToString());
			if (tutorFlag == 1)
			{
				tutorObj = Instantiate(Resources.Load<GameObject>("Tutor/Tutorial Panel Memo"));
				tutorObj.transform.SetParent(alertPanel.transform);
				tutorObj.transform.localPosition = Vector3.zero;
				tutorObj.transform.localScale = Vector3.one;
				alertPanel.GetComponent<AlertPageController>().PopUp(tutorObj);
				// The key is deleted so that later loads read the default of 0 and skip the
				// tutorial.
				PlayerPrefs.DeleteKey("Memo Tutor");
				PlayerPrefs.Save();
			}
		}

		void Update()
		{
			if (wakeUpMark)
			{
				CheckWakeUp();
			}

			// The tutorFlag test comes first, so tutorObj is only touched when it was created.
			if (tutorFlag == 1 && tutorObj.activeSelf == false)
			{
				alertPanel.SetActive(false);
				DestroyObject(tutorObj);
				tutorFlag = 0;
			}
		}

		private void CheckWakeUp()
		{
			// While an alert is open, wakeUpMark stays true and the alarm is retried on the next
			// frame.
			if (alertPanel.gameObject.activeSelf)
			{
				return;
			}

			wakeUpMark = false;

			alertPanel.GetComponent<AlertPageController>().PopUp("Alram Image");
			string strMsg = WakeUpDataController.Instance.GetAlarmMsg();
			alertPanel.GetComponent<AlertPageController>().SetCurrentText(strMsg);

			PlayAlarmController pac = mainDataObj.GetComponent<PlayAlarmController>();
			pac.Play(string.Empty);
		}

		/// <summary>
		/// ReloadData rebuilds all cells and re-reads the count. MemoContentRefresh only re-runs
		/// the visible cells, for changes that keep the count the same.
		/// </summary>
		public void MemoContentReloadData()
		{
			memoScrollerController.SetAddButton();
			memoScrollerController.scroller.ReloadData();
		}

		public void MemoContentRefresh()
		{
			memoScrollerController.SetAddButton();
			memoScrollerController.scroller.RefreshActiveCellViews();
		}

		public void ChangeFindingState()
		{
			state = STATE.FINDING;
		}

		public void ChangeEditState()
		{
			state = STATE.EDIT;
		}

		public bool IsFindingState()
		{
			return state == STATE.FINDING;
		}

		public bool IsEditState()
		{
			return state == STATE.EDIT;
		}

		public void PlaySoundOn()
		{
			ButtonSoundController.Instance.PlayOn();
		}

		public void StartWakeUpFunc()
		{
			wakeUpMark = true;
		}

		public void GotoMainGame()
		{
			EasyLoading.Instance.ChangeScene("Main Game");
		}

		public void CopyPhoto()
		{
			// Both images now share one texture object.
			photoImageB.texture = photoImageA.texture;
		}
	}
}
