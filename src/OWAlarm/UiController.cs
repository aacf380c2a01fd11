/*
 * Acts as the alarm scene's hub: a singleton that is found or created on first use and holds
 * references to the panel, scroller and data controllers, so cell views and panels reach one
 * another through UiController.Instance. On Awake it finds the shared "Main Data Controller"
 * object. If that object is absent, it first instantiates a loading-screen prefab from Resources,
 * then takes the alarm and wake-up data components from the object. Start hides the edit and
 * ringtone panels and may show a one-time tutorial popup. After StartWakeUpFunc, Update waits for
 * the alert panel to be free, then pops the alarm alert and plays the alarm sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using OWAlarm.UI;


namespace OWAlarm
{
    public class UiController : MonoBehaviour
    {
        /// <summary>
        /// Filled on the first Instance access, not in Awake.
        /// </summary>
        private static UiController s_Instance = null;

        public AlarmMainPanelController alarmMainPanelController;
        public EditSceneAlarmPanelController editSceneAlarmPanelController;
        public RingtonePanelController ringtonePanelController;
        public RingtoneScrollerController ringtoneScrollerController;
        public AlarmDataController alarmDataController;
        public SceneAlarmScrollerController sceneAlarmScrollerController;
        public RingtoneDataController ringtoneDataController;
        public WakeUpDataController wakeUpDataController;

        public GameObject topPanel;
        public GameObject alertPanel;


        [Header("Sprite")]
        public Sprite weekNoSelect;
        public Sprite weekSelect;

        [Header("Data Object")]
        public GameObject mainDataObj;

        [Header("Color")]
        public Color selectColor;
        public Color noSelectColor;

        /// <summary>
        /// Only assigned when tutorFlag is 1 in Start, and Update reads it only under that same
        /// condition.
        /// </summary>
        GameObject tutorObj;
        int tutorFlag;

        public static UiController Instance
        {
            get {
                if (s_Instance == null)
                {
                    // The first access searches the loaded scene; if no UiController exists, a new
                    // GameObject with a fresh component is created, and its inspector references
                    // are then unassigned.
                    s_Instance = FindObjectOfType(typeof(UiController)) as UiController;
                    
                    if (s_Instance == null) {
                        GameObject gameObject = new GameObject("UiController");
                        s_Instance = gameObject.AddComponent<UiController>();
                    }
                }

                return s_Instance;
            }
        }

        #region Unity

        void Awake()
        {
            Application.runInBackground = true;
            mainDataObj = GameObject.Find("Main Data Controller");
            if (mainDataObj == null)
            {
                Debug.Log("Not found Main Data Controller");

                // The second Find below succeeds only if the instantiated prefab brings an object
                // with that exact name; the rename drops the "(Clone)" suffix Unity adds to
                // instances.
                GameObject prefab = Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject))) as GameObject;
                if (prefab != null)
                {
                    Debug.Log("Resources load OK" + prefab.name);
                    prefab.name = "Loading Screen Landscape Canvas";
                    
                    mainDataObj = GameObject.Find("Main Data Controller");
                }
            }
            else
            {
                Debug.Log("mainDataObj = " + mainDataObj.name);
            }
            
            // Both data controllers are taken from the shared data object, replacing whatever was
            // assigned in the inspector.
            alarmDataController = mainDataObj.GetComponent<AlarmDataController>();
            wakeUpDataController = mainDataObj.GetComponent<WakeUpDataController>();
        }

        void Start()
        {
            editSceneAlarmPanelController.gameObject.SetActive(false);
            ringtonePanelController.gameObject.SetActive(false);

            // A stored 1 shows the tutorial; the key is then deleted, so later loads read the
            // default 0 and skip it.
            tutorFlag = PlayerPrefs.GetInt("Alarm Tutor", 0);
            Debug.Log(tutorFlag.ToString());
            if (tutorFlag == 1)
            {
                tutorObj = Instantiate(Resources.Load<GameObject>("Tutor/Tutorial Panel Alarm"));
                // The popup is parented under the alert panel and reset to local origin and unit
                // scale so it sits inside the popup layout.
                tutorObj.transform.SetParent(alertPanel.transform);
                tutorObj.transform.localPosition = Vector3.zero;
                tutorObj.transform.localScale = Vector3.one;
                alertPanel.GetComponent<AlertPageController>().PopUp(tutorObj);
                PlayerPrefs.DeleteKey("Alarm Tutor");
                PlayerPrefs.Save();
            }
        }

        void Update()
        {
            // wakeUpMark stays set until CheckWakeUp actually shows the alert, so a wake-up that
            // arrives while another popup is open is retried every frame.
            if (wakeUpMark)
            {
                CheckWakeUp();
            }

            // Once the tutorial object is deactivated by closing it, the alert panel is hidden,
            // the instance destroyed and the flag cleared, so this block runs once.
            if (tutorFlag == 1 && !tutorObj.activeSelf)
            {
                alertPanel.SetActive(false);
                DestroyObject(tutorObj);
                tutorFlag = 0;
            }

        }
        #endregion

        /// <summary>
        /// ReloadData rebuilds the whole list after the alarm count changes; the Refresh variants
        /// only redraw cells already visible.
        /// </summary>
        public void SceneAlarmScrollViewReloadData()
        {
            sceneAlarmScrollerController.scroller.ReloadData();
        }

        public void SceneAlarmScrollViewRefresh()
        {
            sceneAlarmScrollerController.scroller.RefreshActiveCellViews();
        }

        public void RingtoneScrollViewReloadData()
        {
            ringtoneScrollerController.scroller.ReloadData();
        }
        public void RingtoneScrollViewRefresh()
        {
            ringtoneScrollerController.scroller.RefreshActiveCellViews();
        }

        public void OWCheckChange()
        {

        }

        bool wakeUpMark;
        public void StartWakeUpFunc()
        {
            wakeUpMark = true;
        }

        void CheckWakeUp()
        {
            // An active alert panel means another popup is showing; the flag is left set so Update
            // tries again next frame.
            if (alertPanel.gameObject.activeSelf)
            {
                return;
            }
            wakeUpMark = false;
            alertPanel.GetComponent<AlertPageController>().PopUp("Alram Image");
            string alarmMsg = WakeUpDataController.Instance.GetAlarmMsg();
            alertPanel.GetComponent<AlertPageController>().SetCurrentText(alarmMsg);

            PlayAlarmController play = mainDataObj.GetComponent<PlayAlarmController>();
            play.Play(string.Empty);

        }

        public void GotoMainGame()
        {
            // In wake-up state the scene switches to Main Game; otherwise the alert is dismissed
            // and the alarm sound stopped, keeping the user in this scene.
            if (WakeUpDataController.Instance.IsWakeUpState())
            {
                EasyLoading.Instance.ChangeScene("Main Game");
            }
            else {
                alertPanel.GetComponent<AlertPageController>().CancelPopUp();
                PlayAlarmController play = mainDataObj.GetComponent<PlayAlarmController>();
                play.Stop();
            }
        }
    }
}
