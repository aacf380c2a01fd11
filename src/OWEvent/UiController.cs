/*
 * Handles the main screen's navigation buttons. Each handler plays the button sound and calls
 * gameUiController.SyncGoodFeel. It then destroys the two character objects that Start found under
 * mainCharController and asks EasyLoading to change scene. The walk, wardrobe, shop and gacha
 * handlers first check internet reachability and GameEventController's maintenance flag, and show
 * a message through netController instead of leaving. Some handlers set or delete a PlayerPrefs
 * key before the load, so one scene can be entered in different modes. Start must have run before
 * any handler, because every navigating handler destroys manObj and flowerObj.
 */
using UnityEngine;


namespace OWEvent
{
    public class UiController : MonoBehaviour
    {
        /// <summary>
        /// Provides SyncGoodFeel, the netController used for offline and maintenance messages, and
        /// mainDataObj, which carries the currency data.
        /// </summary>
        public OWMainGame.GameUiController gameUiController;
        /// <summary>
        /// Parent whose direct children are looked up by name in Start.
        /// </summary>
        public GameObject mainCharController;

        /// <summary>
        /// Start overwrites any value set in the Inspector. Every navigating handler destroys this
        /// object before the scene change.
        /// </summary>
        public GameObject manObj;
        public GameObject flowerObj;

        private void Start()
        {
            // Transform.Find returns null when no child has this name, so a missing child makes
            // .gameObject throw here.
            manObj = mainCharController.transform.Find("Tsuchizaki").gameObject;
            flowerObj = mainCharController.transform.Find("Flower").gameObject;
        }

        private void Update()
        {

        }

        public void OnClickBackButton()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();

            // Syncs before the character objects are destroyed and before the load is requested.
            // Every navigating handler keeps this order.
            gameUiController.SyncGoodFeel();

            // DestroyObject is Unity's older name for Destroy. The object is removed at the end of
            // the frame, so it is still there while ChangeScene is called.
            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);

            EasyLoading.Instance.ChangeScene("Start Page");
           
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        public void GoToCalendar()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            
            gameUiController.SyncGoodFeel();

            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);
            EasyLoading.Instance.ChangeScene("Calendar");
        }

        public void GoToTakeToWalk()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            // No connection and maintenance both lead to the same connection message here. The
            // wardrobe, shop and gacha handlers test them separately and show separate texts.
            if (Application.internetReachability == NetworkReachability.NotReachable|| GameEventController.Instance.isMaintain)
            {
                gameUiController.netController.ShowNetMsg("請連接互連網以進行散步", true, 0);
            }
            else
            {
                gameUiController.SyncGoodFeel();

                GameObject.DestroyObject(flowerObj);
                GameObject.DestroyObject(manObj);
                EasyLoading.Instance.ChangeScene("Take To Walk");
            }
        }

        public void GoToWearCloth()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                gameUiController.netController.ShowNetMsg("請連接互連網以進入衣櫃", true, 0);
            }

            else if(GameEventController.Instance.isMaintain)
            {
                gameUiController.netController.ShowNetMsg("維護期間\n無法使用衣櫃", true, 0);
            }

            else
            {
                gameUiController.SyncGoodFeel();

                // Only the wardrobe path saves currency data before leaving. The shop path loads
                // the same scene without this save.
                CurrencyInfoController currencyInfoController = gameUiController.mainDataObj.GetComponent<CurrencyInfoController>();
                currencyInfoController.SaveAll();


                // 0 opens "Wear Cloth" as the wardrobe. GoToShopping loads the same scene with 1.
                PlayerPrefs.SetInt("Is_Shopping_Mode", 0);
                // Writes the preference to disk at once rather than waiting for the application to
                // quit.
                PlayerPrefs.Save();


                GameObject.DestroyObject(flowerObj);
                GameObject.DestroyObject(manObj);
                EasyLoading.Instance.ChangeScene("Wear Cloth");
            }
               
            
        }


        public void GoToShopping()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();


            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                gameUiController.netController.ShowNetMsg("請連接互連網以進入商店", true, 0);
            }
            else if (GameEventController.Instance.isMaintain)
            {
                gameUiController.netController.ShowNetMsg("維護期間\n無法進入商店", true, 0);
            }
            else
            {
                gameUiController.SyncGoodFeel();

                // 1 opens "Wear Cloth" as the shop, the counterpart of the 0 written by
                // GoToWearCloth.
                PlayerPrefs.SetInt("Is_Shopping_Mode", 1);
                PlayerPrefs.Save();

                GameObject.DestroyObject(flowerObj);
                GameObject.DestroyObject(manObj);
                EasyLoading.Instance.ChangeScene("Wear Cloth");

            }
               
        }


        public void GoToCamera()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();

            gameUiController.SyncGoodFeel();

            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);
            EasyLoading.Instance.ChangeScene("Camera Scene");

        }

        public void GoToGacha()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();


            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                gameUiController.netController.ShowNetMsg("請連接互連網以進入求籤", true, 0);
            }
            else if (GameEventController.Instance.isMaintain)
            {
                gameUiController.netController.ShowNetMsg("維護期間\n無法進入求籤", true, 0);
            }

            else
            {
                gameUiController.SyncGoodFeel();

                GameObject.DestroyObject(flowerObj);
                GameObject.DestroyObject(manObj);
                EasyLoading.Instance.ChangeScene("Gacha");
            }


        }

        public void GoToMemo()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();

            gameUiController.SyncGoodFeel();

            // Deleting the key lets the memo scene start with no command. GoToMemoAdd loads the
            // same scene with the key set to "MemoAdd".
            PlayerPrefs.DeleteKey("Memo Command");

            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);
            EasyLoading.Instance.ChangeScene("Memo001");
        }

        public void GoToMemoAdd()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();

            gameUiController.SyncGoodFeel();

            Debug.Log("GoToMemoAdd");
            // No Save call follows. PlayerPrefs values stay in memory across the scene load, so
            // the key is in place when Memo001 starts.
            PlayerPrefs.SetString("Memo Command", "MemoAdd");

            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);
            EasyLoading.Instance.ChangeScene("Memo001");
        }

        public void GoToAlbum()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            gameUiController.SyncGoodFeel();

            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);
            EasyLoading.Instance.ChangeScene("Album Scene");
        }

        public void GoToAlarm()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();

           gameUiController.SyncGoodFeel();

            // "Alarms" is entered three ways: with this key deleted, set to "GoToSceneAlarm", or
            // set to "GoToAlarmCloseAll".
            PlayerPrefs.DeleteKey("Alarm Command");

            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);
            EasyLoading.Instance.ChangeScene("Alarms");

        }

        public void GoToSceneAlarm()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();

            gameUiController.SyncGoodFeel();

            PlayerPrefs.SetString("Alarm Command", "GoToSceneAlarm");

            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);
            EasyLoading.Instance.ChangeScene("Alarms");

        }

        public void GoToAlarmCloseAll()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            gameUiController.SyncGoodFeel();


            PlayerPrefs.SetString("Alarm Command", "GoToAlarmCloseAll");


            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);
            EasyLoading.Instance.ChangeScene("Alarms");

        }

        public void GoToShare()
        {

        }

        public void GoToSetting()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();

            gameUiController.SyncGoodFeel();


            GameObject.DestroyObject(flowerObj);
            GameObject.DestroyObject(manObj);
            EasyLoading.Instance.ChangeScene("Setting Scene");

        }

    }
}
