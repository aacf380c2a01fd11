/*
 * Runs the wardrobe and shop screen. Awake finds the shared data object, caches every item icon,
 * picks which character model is shown and starts the store request. Start then dresses the model
 * from the saved outfit and sets wardrobe or shop mode from PlayerPrefs. The working outfit is
 * wearDic, a map from type id to item id. Selections edit it locally, and only UpdateWear pushes
 * it to CharacterWearCloth, saves it and sends it over the network. Update polls one-shot tutorial
 * and wake-up alarm popups through alertPanel, and mode switches reset the model and reload both
 * scrollers.
 */
using SimpleJSON;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace OWWearCloth
{
    /// <summary>
    /// Scene component that other UI code reaches through Instance to read the current selection
    /// and to trigger outfit changes.
    /// </summary>
    public class UiController : MonoBehaviour
    {
        /// <summary>
        /// Filled the first time Instance is read, and returned as-is after that.
        /// </summary>
        private static UiController s_Instance;

        /// <summary>
        /// Shared object that holds the info controllers, CharacterWearCloth, currency and alarm
        /// components. Many methods fetch components from it, so it has to be resolved in Awake
        /// before they run.
        /// </summary>
        private GameObject mainDataObj;
        
        public PointUiController pointUiController;

        /// <summary>
        /// Icon cache keyed by item id. AddSprite fills each id once, and GetSpriteInDic returns
        /// null for ids that were never added.
        /// </summary>
        public Dictionary<int, Sprite> spriteDic = new Dictionary<int, Sprite>();

        public int currentTypeId=1;
        /// <summary>
        /// Selected item. When nothing is stored for a type, it defaults to typeId * 100 + 1, so
        /// type 1 gives 101.
        /// </summary>
        public int currentItemId = 101;
        /// <summary>
        /// Store entry chosen for buying, with -1 meaning none. ChangeMode resets it, and
        /// OnClickBuyButton passes it to the buy panel.
        /// </summary>
        public int currentStoreId=-1;
        public int lastType = -1;
        public Text itemName;
        public Text itemDesc;

        /// <summary>
        /// Working outfit, mapping type id to item id. Awake clears it and WearItem syncs it with
        /// CharacterWearCloth; edits made here are only committed to the saved outfit by
        /// UpdateWear.
        /// </summary>
        public Dictionary<int, int> wearDic = new Dictionary<int, int>();

        public SizeController sizeController;

        public GameObject alertPanel;
        public GameObject confirmPanel;
        public GameObject buyPanel;
        public GameObject haveBuyPanel;

        [Header("Other Ui Component")]
        public WearTypeInfoController wearTypeInfoController;
        public WearItemInfoController wearItemInfoController;
        public WearTypeScrollerController wearTypeScrollerController;
        public WearItemScrollerController wearItemScrollerController;
        public WearPointController wearPointController;
        public WearPointController allWearPointController;
        public AlertPageController alertPageController;
        public Image netMsgImage;
        public Button netButton;
        public NetController netController;
        /// <summary>
        /// Item staged for purchase. OnClickBuyButton does nothing beyond the already-owned check
        /// while this is null, and ChangeMode clears it.
        /// </summary>
        public WearItemInfo readyBuyItem;

        public int lastWearId;
        /// <summary>
        /// 用來放主角的容器
        /// </summary>
        public GameObject mainCharControllerObj;
        /// <summary>
        /// Whichever of flowerChar or manChar SetMainCharater last activated. All outfit
        /// parameters, motions and voice clips go to this model.
        /// </summary>
        public SimpleModel mainCharacter;
        public SimpleModel flowerChar;
        public SimpleModel manChar;

        /// <summary>
        /// Read from the PlayerPrefs key "Is Flower", where 1 means true. The alternate model is
        /// used only while not in shopping mode.
        /// </summary>
        public bool isFlower = false;

        /// <summary>
        /// True on the shop page, false in the wardrobe. It decides which tutorial Update shows and
        /// whether leaving asks for confirmation first.
        /// </summary>
        public bool isShoppingMode = false;
        public Sprite[] modeSwitchSprite;
        /// <summary>
        /// 紀錄原本的背景圖
        /// </summary>
        public Sprite orignalBgImage;

        [Header("Shop Ui")]
        public GameObject shopModeButton;
        public GameObject wearModeButton;
        public GameObject shopTitle;
        public GameObject wearTitle;
        public GameObject buyButton;
        public GameObject wearButton;

        [Header("Net Obj")]
        public NetController netObj;
        [Header("Controller Flag")]
        public bool getStoreItemActiveOk = false;
        public bool getPlayerStoreItemOk = false;


        GameObject tutorObj;
        /// <summary>
        /// Tutorial state per mode: 0 means nothing to do, 1 means pending (loaded from PlayerPrefs
        /// by SetTutor), 2 means showing. Update moves 1 to 2 when it pops the panel, and 2 to 0
        /// once the panel object is deactivated.
        /// </summary>
        int tutorShopFlag = 0;
        int tutorWearFlag = 0;

        public Sprite unwearSprite;

        /// <summary>
        /// Returns the cached instance, otherwise one found in the scene, otherwise a newly created
        /// GameObject with this component, so it does not return null. A newly created component
        /// has none of the inspector references set.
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
                        GameObject go = new GameObject("UiController");
                        s_Instance = go.AddComponent<UiController>();
                    }
                }

                return s_Instance;
            }
        }

        /// <summary>
        /// When sizeController reports a long screen, applies its cameraSize to the orthographic
        /// camera on the object named "Main Camera".
        /// </summary>
        void CheckIsLong()
        {
            if (sizeController.isLong == true)
            {
                GameObject mainCamera = GameObject.Find("Main Camera");
                mainCamera.GetComponent<Camera>().orthographicSize = sizeController.cameraSize;
            }
        }

        void Awake()
        {
            // Reads isFlower before SetMainCharater runs, because SetMainCharater uses it to
            // choose the model.
            CheckIsLong();
            isFlower = PlayerPrefs.GetInt("Is Flower", 0)==1;
            mainDataObj = GameObject.Find("Main Data Controller");
            // If the data object isn't in the scene, instantiates the loading-screen prefab and
            // searches again, relying on that prefab to create "Main Data Controller".
            if(mainDataObj == null)
            {
                Debug.Log("Not found Main Data Controller");
                GameObject loadObj = (GameObject)Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject)));
                if (loadObj != null)
                {
                    Debug.Log("Resources load OK" + loadObj.name);
                    loadObj.name = "Loading Screen Landscape Canvas";
                    mainDataObj = GameObject.Find("Main Data Controller");
                }
            }
            else
            {
                Debug.Log("mainDataObj = " + mainDataObj.name);
            }


            wearTypeInfoController = mainDataObj.GetComponent<WearTypeInfoController>();
            wearItemInfoController = mainDataObj.GetComponent<WearItemInfoController>();


            // Caches an icon for every known item up front, so scroller cells can fetch sprites
            // with GetSpriteInDic without loading them.
            foreach (KeyValuePair<int, WearItemInfo> info in wearItemInfoController.wearItemFindingDic)
            {
                AddSprite(info.Value.id, info.Value.iconName);
            }


            // Must run before UpdateVolume, because it assigns the audioSource that UpdateVolume
            // sets the volume on.
            SetMainCharater();

            // Left empty here; WearItem in Start syncs it with the saved outfit.
            wearDic.Clear();

            UpdateVolume();
            Debug.Log("//網上更新 STORE 中的可購買內容");
            // Starts the server request for which store items are currently available.
            netObj.GetStoreItemActive();
        }

        /// <summary>
        /// Instantiates each model once, parents it under mainCharControllerObj and places it, then
        /// activates exactly one. The alternate model is chosen only when isFlower is set and
        /// shopping mode is off, so the shop always shows the default model. It also reassigns
        /// audioSource from the active model, which is why callers run UpdateVolume again
        /// afterwards.
        /// </summary>
        void SetMainCharater() {

            if (flowerChar == null)
            {
                flowerChar = Instantiate(Resources.Load<SimpleModel>("Prefabs/Char/Flower"));
                flowerChar.name = "Flower";
                flowerChar.transform.SetParent(mainCharControllerObj.transform);
                flowerChar.transform.localPosition = new Vector3(0, 0.12f, 0);
                flowerChar.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            }

            if (manChar == null)
            {
                manChar = Instantiate(Resources.Load<SimpleModel>("Prefabs/Char/Tsuchizaki"));
                manChar.name = "Tsuchizaki";
                manChar.transform.SetParent(mainCharControllerObj.transform);
                manChar.transform.localPosition = Vector3.zero;
                manChar.transform.localScale = Vector3.one;
            }
            

            GameObject targetChar;

            if (isFlower && !isShoppingMode)
            {
                targetChar = flowerChar.gameObject;
                flowerChar.gameObject.SetActive(true);
                manChar.gameObject.SetActive(false);
            }
            else
            {
                targetChar = manChar.gameObject;
                flowerChar.gameObject.SetActive(false);
                manChar.gameObject.SetActive(true);
            }

            mainCharacter = targetChar.GetComponent<SimpleModel>();
            mainCharacter.audioSource = mainCharacter.GetComponent<AudioSource>();
            audioSource = mainCharacter.audioSource;
        }

        /// <summary>
        /// Sets the volume from config.mcVolume (default 1.0), and config.isMc set to 0 mutes it.
        /// For example, mcVolume 0.6 with isMc 1 gives 0.6, and isMc 0 gives 0 whatever the slider
        /// says.
        /// </summary>
        void UpdateVolume()
        {
            audioSource.volume = PlayerPrefs.GetFloat("config.mcVolume", 1.0f);
            int isMc = PlayerPrefs.GetInt("config.isMc", 1);
            bool isOpenVolume = isMc == 1 ? true : false;
            if (!isOpenVolume)
            {
                audioSource.volume = 0;
            }
        }

        // Use this for initialization
        void Start()
        {

            // Applies the saved outfit before BackUpWear and the UI refreshes, so the backup and
            // the point panels reflect it.
            WearItem();
            CharacterWearCloth.Instance.BackUpWear();
            UpdatePointUi();
            UpdateCurrencyUi();
            // Shopping mode is only known now, after Awake has already picked a model. With
            // isFlower set, the model is chosen again so that the default model is shown in the
            // shop.
            isShoppingMode = PlayerPrefs.GetInt("Is_Shopping_Mode", 0) == 1;
            if (isShoppingMode)
            {
                if (isFlower)
                {
                    SetMainCharater();
                    UpdateVolume();
                }
                wearPointController.SwitchWearPage(false);
                UpdatePointUi();
                shopModeButton.SetActive(false);
                wearModeButton.SetActive(true);
                shopTitle.SetActive(true);
                wearTitle.SetActive(false);
                buyButton.SetActive(true);
                wearButton.SetActive(false);
            }
            // Sets buy mode before both ReloadData calls, so the scrollers rebuild with the
            // content for the current mode.
            wearTypeInfoController.SetBuyMode(isShoppingMode);
            wearTypeScrollerController.scroller.ReloadData();
            wearItemScrollerController.scroller.ReloadData();
            netObj.ShowNetMsg("連接伺服器中", false);
            // Called last because it reads the tutorial flag for whichever mode was just decided.
            SetTutor();
        }

        void Update()
        {
            // StartWakeUpFunc raises this flag, and CheckWakeUp keeps retrying each frame until
            // alertPanel is free.
            if (wakeUpMark)
            {
                CheckWakeUp();
            }

            if (isShoppingMode)
            {

                // Shows the shop tutorial only while no other alert is open. The PlayerPrefs key
                // is deleted and saved right away so the tutorial won't show again on later
                // visits.
                if (tutorShopFlag == 1 && !alertPanel.activeSelf)
                {
                    tutorObj = Instantiate(Resources.Load<GameObject>("Tutor/Tutorial Panel Store"));
                    tutorObj.transform.SetParent(alertPanel.transform);
                    tutorObj.transform.localPosition = Vector3.zero;
                    tutorObj.transform.localScale = Vector3.one;
                    tutorObj.SetActive(true);
                    alertPanel.GetComponent<AlertPageController>().PopUp(tutorObj);
                    PlayerPrefs.DeleteKey("Shop Tutor");
                    PlayerPrefs.Save();
                    tutorShopFlag = 2;
                }
                else if (tutorShopFlag == 2 && !tutorObj.activeSelf)
                {
                    alertPanel.SetActive(false);
                    DestroyObject(tutorObj);
                    tutorShopFlag = 0;
                }
            }
            else
            {
                if (tutorWearFlag == 1 && !alertPanel.activeSelf)
                {
                    // Same sequence as the shop branch, using the wardrobe tutorial prefab and the
                    // "Wear Tutor" key.
                    tutorObj = Instantiate(Resources.Load<GameObject>("Tutor/Tutorial Panel Wardrobe"));
                    tutorObj.transform.SetParent(alertPanel.transform);
                    tutorObj.transform.localPosition = Vector3.zero;
                    tutorObj.transform.localScale = Vector3.one;
                    tutorObj.SetActive(true);
                    alertPanel.GetComponent<AlertPageController>().PopUp(tutorObj);
                    PlayerPrefs.DeleteKey("Wear Tutor");
                    PlayerPrefs.Save();
                    tutorWearFlag = 2;
                }
                else if (tutorWearFlag == 2 && !tutorObj.activeSelf)
                {
                    alertPanel.SetActive(false);
                    DestroyObject(tutorObj);
                    tutorWearFlag = 0;
                }
            }
            

            // The Escape key follows the same path as the back button, including the
            // unsaved-changes prompt.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickBackButton();
            }
        }

        /// <summary>
        /// Loads only the flag for the current mode. The other mode's flag keeps its value until
        /// that mode calls this again.
        /// </summary>
        public void SetTutor()
        {
            if (isShoppingMode)
            {
                tutorShopFlag = PlayerPrefs.GetInt("Shop Tutor", 0);
            }
            else
            {
                tutorWearFlag = PlayerPrefs.GetInt("Wear Tutor", 0);
            }
        }

        bool wakeUpMark;
        /// <summary>
        /// Waits while alertPanel is active. Otherwise it clears wakeUpMark so it runs only once,
        /// pops the alarm image with the message from WakeUpDataController, and starts alarm
        /// playback.
        /// </summary>
        void CheckWakeUp()
        {
            if (alertPanel.gameObject.activeSelf == true)
            {
                return;
            }
            wakeUpMark = false;
            alertPanel.GetComponent<AlertPageController>().PopUp("Alram Image");

            string msg = WakeUpDataController.Instance.GetAlarmMsg();
            alertPanel.GetComponent<AlertPageController>().SetCurrentText(msg);

            PlayAlarmController controller = mainDataObj.GetComponent<PlayAlarmController>();
            controller.Play(string.Empty);
        }

        /// <summary>
        /// Hands wearDic to CharacterWearCloth.CopyDic and takes the worn item for currentTypeId
        /// from it. It then applies that component's saved outfit to the model, blanks the name and
        /// description, and closes the alert and buy panels.
        /// </summary>
        public void WearItem()
        {
            CharacterWearCloth characterWearCloth = mainDataObj.GetComponent<CharacterWearCloth>();
            characterWearCloth.CopyDic(wearDic);
            currentItemId = characterWearCloth.GetWaerId(currentTypeId);

            itemName.text = string.Empty;
            itemDesc.text = string.Empty;

            RealWearItem(characterWearCloth.wearDic);
            alertPanel.SetActive(false);
            buyPanel.SetActive(false);
        }

        /// <summary>
        /// For each type/item pair where both ids resolve, items of type 13 load a background image
        /// by uid, and every other item sets the model parameter named by its type to the item's
        /// dressCode. Pairs with an unknown type or item id are skipped.
        /// </summary>
        public void RealWearItem(Dictionary<int, int> _wearDic)
        {
            foreach (KeyValuePair<int, int> pair in _wearDic)
            {
                WearTypeInfo typeInfo = wearTypeInfoController.GetWearTypeInfoIndex(pair.Key);
                WearItemInfo itemInfo = wearItemInfoController.GetByItemId(pair.Value);

                if (typeInfo != null && itemInfo != null)
                {
                    if (itemInfo.typeId == 13)
                    {
                        ChangeBGImage(itemInfo.uid);
                    }
                    else
                    {
                        mainCharacter.setParamFloat(typeInfo.parameter, itemInfo.dressCode);
                    }
                }
            }
            
        }

        /// <summary>
        /// Sets the model parameter of each type from 1 to 11 to 0. Types outside that range, such
        /// as the background type 13, are left alone; each of these types must have info or the
        /// loop throws.
        /// </summary>
        public void ResetWear()
        {
            for (int i = 1; i <= 11; i++)
            {
                WearTypeInfo typeInfo = wearTypeInfoController.GetWearTypeInfoIndex(i);
                mainCharacter.setParamFloat(typeInfo.parameter, 0);
            }
        }


        /// <summary>
        /// Does nothing for ids already cached. Otherwise it tries the icon name first, then the id
        /// padded to four digits (7 becomes "0007", 702 becomes "0702"), then unwearSprite. The
        /// fallback is cached too, so a missing icon is not looked up again.
        /// </summary>
        public void AddSprite(int iconId, string iconName)
        {

            if (!spriteDic.ContainsKey(iconId))
            {
                string path = "Graphic/Wear/icon/" + iconName;

                Sprite sprite=Resources.Load<Sprite>(path);
                if(sprite == null)
                {
                    path = "Graphic/Wear/icon/" + iconId.ToString("0000");
                    sprite = Resources.Load<Sprite>(path);
                }

                if (sprite== null)
                {
                    sprite = unwearSprite;
                }

                spriteDic.Add(iconId, sprite);
            }
        }

        public Sprite GetSpriteInDic(int iconId)
        {
            if (spriteDic.ContainsKey(iconId))
            {
                return spriteDic[iconId];
            }
            return null;
        }

        /// <summary>
        /// Ignores a click on the type that is already selected, and types not in the unlock list.
        /// Otherwise it restores that type's working item, or its default: type 5 with no entry
        /// selects 501.
        /// </summary>
        public void ChangeType(int newType)
        {
            if(currentTypeId == newType)
            {
                return;
            }
            if (wearTypeInfoController.InUnlockList(newType) == true)
            {
                currentTypeId = newType;
                if (wearDic.ContainsKey(currentTypeId))
                {
                    currentItemId = wearDic[currentTypeId];
                }
                else
                {
                    currentItemId = currentTypeId * 100 + 1;
                }

                wearItemScrollerController.scroller.ReloadData();
                UpdatePointUi();
            }
        }

        /// <summary>
        /// Refreshes the point panels from the selected item and the full working outfit. If
        /// currentItemId doesn't resolve, the old name and description stay on screen.
        /// </summary>
        public void UpdatePointUi()
        {
            WearItemInfo itemInfo = wearItemInfoController.GetByItemId(currentItemId);
            wearPointController.UpdateUi(itemInfo);
            allWearPointController.UpdateAllUi(wearDic);
            if (itemInfo != null)
            {
                itemName.text = itemInfo.itemName;
                itemDesc.text = itemInfo.description;
            }
        }

        public void UpdateCurrencyUi()
        {
            // Copies the three balances from the shared currency record into their text fields.
            CurrencyInfoController infoController = mainDataObj.GetComponent<CurrencyInfoController>();
            CurrencyInfo currencyInfo = infoController.currencyInfo;

            soulPointText.text = currencyInfo.soulPoint.ToString();
            guardPointText.text = currencyInfo.guardianPoint.ToString();
            stoneText.text = currencyInfo.stone.ToString();
        }

        public void SetDescription(string myName, string desc)
        {
            itemName.text = myName;
            itemDesc.text = desc;
        }

        public void RefreshWearTypeBar()
        {
            wearTypeScrollerController.scroller.RefreshActiveCellViews();
        }

        public void RefreshWearItemBar()
        {
            wearItemScrollerController.scroller.RefreshActiveCellViews();
        }

        /// <summary>
        /// In the wardrobe, when the working outfit differs from the saved one (CompDic returns
        /// false), it pops a prompt instead of leaving. In shopping mode it leaves directly.
        /// </summary>
        public void OnClickBackButton()
        {
            CharacterWearCloth characterWearCloth= mainDataObj.GetComponent<CharacterWearCloth>();
            ZenriNex.ButtonSoundController.Instance.PlayOn();

            if(isShoppingMode== false && characterWearCloth.CompDic(wearDic)==false)
            {
                alertPageController.PopUp();
            }
            else
            {
                GoBack();
            }
        }


        public void OnClickCancelButton()
        {
            // Scales the first child of alertPanel from 1 down to 0 over 0.25 s. iTween then calls
            // OnCompleteCancelButton on this object, which hides the panel. The scale is set to 1
            // first so the tween always starts from full size.
            GameObject stickObj= alertPanel.transform.GetChild(0).gameObject;
            stickObj.transform.localScale = Vector3.one;

            iTween.ScaleTo(stickObj, iTween.Hash("name", "ScaleStickBox", "scale", Vector3.zero, "time", 0.25f, "onCompleteTarget", gameObject, "oncomplete", "OnCompleteCancelButton"));
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        public void OnCompleteCancelButton()
        {
            alertPanel.SetActive(false);
        }

        /// <summary>
        /// Leaves this screen by loading the "Main Game" scene.
        /// </summary>
        public void GoBack()
        {
            EasyLoading.Instance.ChangeScene("Main Game");
        }


        public void OnClickWearButton()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            confirmPanel.SetActive(true);
        }

        /// <summary>
        /// Commits the working outfit through UpdateWear, then closes the confirm panel.
        /// </summary>
        public void OnClickConfirmButton()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            UpdateWear();
            confirmPanel.SetActive(false);
        }

        public void PlayHandAnm()
        {
            Debug.Log("PlayHand");
            mainCharacter.PlayCommon(20);
        }

        public void PlayIdleAnm()
        {
            mainCharacter.PlayCommon(0);
        }

        /// <summary>
        /// Looks up the info for currentTypeId, and returns whatever GetWearTypeInfoIndex gives for
        /// an unknown id.
        /// </summary>
        public WearTypeInfo GetCurentType()
        {
            return wearTypeInfoController.GetWearTypeInfoIndex(currentTypeId);
        }

        public WearItemInfo GetCurrentWearItemInfo()
        {
            WearItemInfo itemInfo = wearItemInfoController.GetByItemId(currentItemId);
            return itemInfo;
        }

        /// <summary>
        /// Works as a toggle: choosing the item already worn reverts the type to its default,
        /// otherwise it wears the new item. For example, type 3 wearing 305: choosing 305 gives
        /// 301, choosing 307 gives 307. typeId must already be a key, because the dictionary
        /// indexer throws on a missing key.
        /// </summary>
        public void SmartLocalChangeCloth(int typeId, int itemId)
        {
            if (wearDic[typeId] == itemId)
            {
                wearDic[typeId] = typeId * 100 + 1; ///預設穿的
            }
            else
            {
                wearDic[typeId] = itemId;
            }
        }

        /// <summary>
        /// Adds the type or overwrites its item, with no toggle and no default fallback.
        /// </summary>
        public void LocalChangeCloth(int typeId, int itemId)
        {
            wearDic[typeId] = itemId;
        }

        /// <summary>
        /// Returns the working item for the type, or its default typeId * 100 + 1 when the type has
        /// no entry; 4 gives 401.
        /// </summary>
        public int GetLocalCloth(int typeId)
        {
            if (wearDic.ContainsKey(typeId))
            {
                Debug.Log("typeId " + typeId);
                return wearDic[typeId];
            }
            return typeId * 100 + 1;
        }

        /// <summary>
        /// Commits the working outfit: calls Change for each entry, syncs through CopyDic, plays
        /// motion 0 with a random voice clip, saves to disk and sends the appearance over the
        /// network.
        /// </summary>
        public void UpdateWear()
        {
            foreach (KeyValuePair<int, int> pair in wearDic)
            {
                mainDataObj.GetComponent<CharacterWearCloth>().Change(pair.Key, pair.Value);
            }

            CharacterWearCloth characterWearCloth = mainDataObj.GetComponent<CharacterWearCloth>();
            characterWearCloth.CopyDic(wearDic);
            PlaySoundAndMotion(0);
            characterWearCloth.SaveAll();
            netController.PatchPlayerdataAppearance();
        }

        public void ChangeCloth(int typeId, int itemId)
        {
            mainDataObj.GetComponent<CharacterWearCloth>().Change(typeId, itemId);
        }

        [Header("Description Board")]
        public GameObject descBoard;
        public Sprite InfoButtonOnSprite;
        public Sprite InfoButtonOffSprite;
        public Button InfoButton;
        public AudioSource audioSource;
        public string[] soundFile;
        public AudioClip[] audioClips;
        public SpriteRenderer bgSpriteRenderer;
        [Header("Currency")]
        public Text soulPointText;
        public Text guardPointText;
        public Text stoneText;

        /// <summary>
        /// Toggles the description board. The button shows the "off" sprite while the board is open
        /// and the "on" sprite while it is closed.
        /// </summary>
        public void OnClickInfoButton()
        {
            descBoard.SetActive(!descBoard.activeSelf);
            if (descBoard.activeSelf == true)
            {
                InfoButton.GetComponent<Image>().sprite = InfoButtonOffSprite;
            }
            else
            {
                InfoButton.GetComponent<Image>().sprite = InfoButtonOnSprite;
            }
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        public void PlaySoundAndMotion(int motion)
        {
            mainCharacter.PlayCommon(motion);
            // The integer overload of Random.Range excludes its upper bound, so the index is 0 to
            // 4 and audioClips needs at least five entries.
            int clipIndex = Random.Range(0, 5);
            AudioClip clip = audioClips[clipIndex];
            audioSource.Stop();
            audioSource.clip = clip;
            audioSource.Play();
        }

        /// <summary>
        /// Restores the character through ResetToSelf, then switches buy mode and reloads both
        /// scrollers. With isFlower set, the model is picked again, because shop and wardrobe show
        /// different models.
        /// </summary>
        public void ChangeMode(bool flag)
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            isShoppingMode = flag;
            Debug.Log("Checked!");

            //還原
            CharacterWearCloth.Instance.ResetToSelf();

            wearTypeInfoController.SetBuyMode(flag);
            wearTypeScrollerController.scroller.ReloadData();
            wearItemScrollerController.scroller.ReloadData();
            if (isFlower)
            {
                SetMainCharater();
                UpdateVolume();
            }
            // Back in the wardrobe with the default model, it zeroes every parameter before
            // WearItem reapplies the saved outfit, so nothing tried on in the shop stays on the
            // model.
            if (isShoppingMode == false && isFlower ==false)
            {
                wearPointController.SwitchWearPage(true);
                UpdatePointUi();
                ResetWear();
                WearItem();
            }

            // Clears the selection and purchase state so a staged item from the previous mode
            // can't be bought.
            readyBuyItem = null;
            currentItemId = 0;
            currentStoreId = -1;
            lastType = -1;

            SetTutor();
        }
        
        /// <summary>
        /// Already-owned items show haveBuyPanel. Otherwise, with an item staged, a bundle whose
        /// items are all owned shows the package panel, a locked item shows the locked image, and
        /// anything else opens the buy panel set up for currentStoreId.
        /// </summary>
        public void OnClickBuyButton()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            Debug.Log("Select Item is : " + currentItemId);
            AlertPageController alertPageController = buyPanel.GetComponent<AlertPageController>();

            //檢查是否已經購買過了
            if (WearClothController.Instance.CheckInStore(currentItemId))
            {
                alertPageController.PopUp(haveBuyPanel);
            }
            else
            {
                if (readyBuyItem != null)
                {
                    Debug.Log("readyBuyItem");

                    //有可能是套裝
                    if (readyBuyItem.typeId == 0)
                    {
                        string[] items = readyBuyItem.item_id.Split(';');
                        int matchCount = 0;
                        foreach (string item in items)
                        {
                            int _item = int.Parse(item);
                            if (WearClothController.Instance.CheckInStore(_item))
                            {
                                matchCount++;
                            }
                        }

                        if (matchCount >= items.Length)
                        {
                            alertPageController.PopUp("Pakage Panel");
                            return;
                        }
                    }

                    if(readyBuyItem.lockMark == true)
                    {
                        alertPageController.PopUp("Locked Item Image");
                        return;
                    }

                    Debug.Log("No");
                    GameObject BuyPanelObj = buyPanel.transform.GetChild(0).gameObject;
                    BuyPanelController buyPanelController = buyPanel.GetComponent<BuyPanelController>();
                    buyPanelController.SetUpInfo(currentStoreId);
                    alertPageController.PopUp(BuyPanelObj);
                }
            }
        }

        /// <summary>
        /// Called after a network reply: closes the alert and reloads the item scroller so
        /// ownership changes show up.
        /// </summary>
        public void NetResponSetupOK()
        {
            alertPageController.OnCompleteCancelButton();
            wearItemScrollerController.scroller.ReloadData();
        }

        /// <summary>
        /// Loads BG{uid}.jpg from the BG folder under persistentDataPath; uid 12 gives BG12.jpg. A
        /// missing folder, a missing file or bytes that fail to decode leave the current background
        /// unchanged.
        /// </summary>
        public void ChangeBGImage(int uid)
        {
            string path = System.IO.Path.Combine(Application.persistentDataPath, "BG");
            if (!Directory.Exists(path))
            {
                return;
            }
            string fileName =  "BG"+ uid + ".jpg";
            string url = Path.Combine(path, fileName);
            Debug.Log("BG = " + fileName);
            if (File.Exists(url))
            {
                Debug.Log("Loading.............");
                Texture2D texture2d;
                byte[] ImgBytes = System.IO.File.ReadAllBytes(url);
                // The 2x2 size is only a starting point; LoadImage resizes the texture to the
                // image. The sprite covers the whole texture with a centred pivot at 100 pixels
                // per unit.
                texture2d = new Texture2D(2, 2);
                
                if (texture2d.LoadImage(ImgBytes))
                {
                    Sprite newSprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f), 100);
                    Sprite preSprite = bgSpriteRenderer.sprite;
                    bgSpriteRenderer.sprite = newSprite;
                }
            }
        }

        public void StartWakeUpFunc()
        {
            wakeUpMark = true;
        }

        /// <summary>
        /// If WakeUpDataController reports the wake-up state, loads the main game scene. Otherwise
        /// it cancels the alarm popup and stops alarm playback.
        /// </summary>
        public void GotoMainGame()
        {
            if (WakeUpDataController.Instance.IsWakeUpState() == true)
            {
                EasyLoading.Instance.ChangeScene("Main Game");
            }
            else
            {
                alertPanel.GetComponent<AlertPageController>().CancelPopUp();
                PlayAlarmController controller = mainDataObj.GetComponent<PlayAlarmController>();
                controller.Stop();
            }
        }
        
        /// <summary>
        /// Before going to the shop, prompts if the working outfit differs from the saved one, the
        /// same check as the back button.
        /// </summary>
        public void OnClickChangeShopButton()
        {
            CharacterWearCloth characterWearCloth = mainDataObj.GetComponent<CharacterWearCloth>();
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            if (characterWearCloth.CompDic(wearDic) == false)
            {
                alertPageController.PopUp("Goto Shop Image");
            }
            else
            {
                GotoShop();
            }
        }

        /// <summary>
        /// Syncs and reapplies the saved outfit, switches to shopping mode, and swaps the buttons
        /// and titles. BackUpWear runs last so the backup holds the outfit that was just reapplied.
        /// </summary>
        public void GotoShop()
        {
            wearPointController.SwitchWearPage(false);
            UpdatePointUi();
            CharacterWearCloth characterWearCloth = mainDataObj.GetComponent<CharacterWearCloth>();
            characterWearCloth.CopyDic(wearDic);
            RealWearItem(characterWearCloth.wearDic);
            ChangeMode(true);
            shopModeButton.SetActive(false);
            wearModeButton.SetActive(true);
            wearButton.SetActive(false);
            buyButton.SetActive(true);
            wearTitle.SetActive(false);
            shopTitle.SetActive(true);
            characterWearCloth.BackUpWear();
        }
    }


}
