/*
 * Drives the camera scene's on-screen controls through one shared instance. In Awake it reads a
 * saved preference, loads one of two character prefabs under a holder object, and hides four
 * buttons for the flower variant. Button handlers toggle paired modes (pose or face list, body or
 * eye dragging), swap button sprites to match, and pass each choice to the scroller controller and
 * the character. Cell views and the webcam controller reach the character and scroller through
 * Instance. A tutorial panel is popped up in Start when a saved flag is set and is destroyed in
 * Update once it is hidden.
 */
using ZenriNex;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
namespace OWCamera
{
        public class UiController : MonoBehaviour
        {
                /// <summary>
                /// Cached by Instance on first access and reused afterwards.
                /// </summary>
                private static UiController s_Instance;

                public SizeController sizeController;
                public PoseScrollerController poseScrollerController;

                public GameObject poseObject;
                public GameObject mainCharControllerObj;
                public SimpleModel mainCharacter;

                public bool isFlower;

                [Header("Panel Group")]
                public GameObject whiteBalancePanel;
                public GameObject zoomPanel;

                [Header("Button Group")]
                public Button faceButton;
                public Button poseButton;
                public Sprite unselposeImage;
                public Sprite selPoseImage;

                public Sprite faceImage;
                public Sprite selFaceImage;

                public Button dialogButton;
                public GameObject alertPanel;

                [Header("Location Point")]
                public GameObject leftTopPoint;
                public GameObject rightDownPoint;

                private GameObject tutorObj;
                /// <summary>
                /// Mirrors the saved tutorial flag; 1 means tutorObj exists and Update still has to
                /// clean it up.
                /// </summary>
                private int tutorFlag;

                /// <summary>
                /// Exactly one of posemode and facemode is set while the icon list is up, and both
                /// are clear once it has been lowered by its own button.
                /// </summary>
                public  bool posemode;
                public bool facemode;

                [Header("Other Thing")]
                public Sprite moveButtonImg;
                public Sprite selMoveButtonImg;
                /// <summary>
                /// moveBodyMode and moveEyesMode are kept exclusive: turning one on clears the
                /// other and resets its sprite.
                /// </summary>
                private bool moveBodyMode;
                public Button moveBodyButton;

                public Sprite moveEyesButtonImg;
                public Sprite selMoveEyesButtonImg;
                private bool moveEyesMode;
                public Button moveEyesButton;




                /// <summary>
                /// Looks up an existing UiController in the scene first; only when none exists does
                /// it make a new GameObject, and that one has none of the inspector fields set.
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
                                                var go = new GameObject("UiController");
                                                s_Instance = go.AddComponent<UiController>();
                                        }
                                }
                                return s_Instance;
                        }
                }

                /// <summary>
                /// Only on tall layouts is the main camera's orthographic size replaced with the
                /// size from sizeController; otherwise the scene's value stays.
                /// </summary>
                private void CheckIsLong()
                {
                        if (sizeController.isLong)
                                GameObject.Find("Main Camera").GetComponent<Camera>().orthographicSize = sizeController.cameraSize;
                }

                /// <summary>
                /// mainCharacter is assigned here rather than in Start so that other components'
                /// Start methods, such as the webcam controller's, find it ready, because Unity
                /// runs every Awake before any Start.
                /// </summary>
                void Awake()
                {
                        CheckIsLong();
                        // Only a stored value of exactly 1 picks the flower; a missing key
                        // defaults to 0 and gives the other character.
                        isFlower = PlayerPrefs.GetInt("Is Flower", 0) == 1;

                        GameObject model;
                        if (isFlower)
                        {
                                // The two branches differ only in prefab, name and vertical offset
                                // (-0.18 vs -0.35); both sit at x -1.8 and are scaled by 3 on
                                // every axis.
                                model = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Char/Flower"));
                                model.name = "Flower";
                                model.transform.SetParent(mainCharControllerObj.transform);
                                model.transform.localPosition = new Vector3(-1.8f, -0.18f, 0f);
                                model.transform.localScale = new Vector3(3f, 3f, 3f);
                        }
                        else
                        {
                                model = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Char/Tsuchizaki"));
                                model.name = "Tsuchizaki";
                                model.transform.SetParent(mainCharControllerObj.transform);
                                model.transform.localPosition = new Vector3(-1.8f, -0.35f, 0f);
                                model.transform.localScale = new Vector3(3f, 3f, 3f);
                        }

                        // The prefab root must carry SimpleModel and AudioSource components; the
                        // audio source and the two corner points are handed to the character here.
                        mainCharacter = model.GetComponent<SimpleModel>();
                        mainCharacter.audioSource = mainCharacter.GetComponent<AudioSource>();
                        mainCharacter.leftTopPoint = leftTopPoint;
                        mainCharacter.rightDownPoint = rightDownPoint;

                        // The flower variant keeps only the move-body control among these; pose,
                        // face, dialog and move-eyes buttons are hidden.
                        if (isFlower)
                        {
                                poseButton.gameObject.SetActive(false);
                                faceButton.gameObject.SetActive(false);
                                dialogButton.gameObject.SetActive(false);
                                moveEyesButton.gameObject.SetActive(false);
                        }
                }

                #region Startup
                // Use this for initialization
                void Start()
                {
                        // A value of 1 shows the tutorial; deleting the key right after makes the
                        // next load read 0, so it appears once each time the key is set to 1.
                        tutorFlag = PlayerPrefs.GetInt("Camera Tutor", 0);
                        Debug.Log(tutorFlag.ToString());
                        if (tutorFlag == 1)
                        {
                                // The tutorial prefab is parented to the alert panel and reset to
                                // zero position and unit scale so it sits at the panel's origin.
                                tutorObj = Instantiate<GameObject>(Resources.Load<GameObject>("Tutor/Tutorial Panel Camera"));
                                tutorObj.transform.SetParent(alertPanel.transform);
                                tutorObj.transform.localPosition = Vector3.zero;
                                tutorObj.transform.localScale = Vector3.one;
                                tutorObj.SetActive(true);
                                alertPanel.GetComponent<AlertPageController>().PopUp(tutorObj);
                                PlayerPrefs.DeleteKey("Camera Tutor");
                                PlayerPrefs.Save();
                        }
                }
                #endregion

                #region UpdateFunction
                // Update is called once per frame
                void Update()
                {
                        // tutorObj is only non-null when tutorFlag is 1, so the flag check must
                        // come first; once the panel hides itself, the alert panel is closed and
                        // the object destroyed a single time.
                        if (tutorFlag == 1 && !tutorObj.activeSelf)
                        {
                                alertPanel.SetActive(false);
                                DestroyObject(tutorObj);
                                tutorFlag = 0;
                        }
                }
                #endregion

                #region ButtonDelegate
                /// <summary>
                /// Toggles the list in pose mode. From face mode or from closed it marks pose as
                /// selected, raises the list and switches it to pose icons; when pose mode is
                /// already on it lowers the list and clears pose mode.
                /// </summary>
                public void ShowPoseScroller()
                {
                        ButtonSoundController.Instance.PlayOn();
                        if (!posemode)
                        {
                                posemode = true;
                                facemode = false;
                                poseButton.GetComponent<Image>().sprite = selPoseImage;
                                faceButton.GetComponent<Image>().sprite = faceImage;

                                poseScrollerController.ScrollUp();
                                // SetTypePose reloads only when the list type changes, so
                                // repeating it on an already-pose list does nothing.
                                poseScrollerController.SetTypePose();
                        }
                        else
                        {
                                // The list type is left as pose while lowering, so a later face
                                // press still triggers a reload.
                                poseScrollerController.ScrollDown();
                                poseButton.GetComponent<Image>().sprite = unselposeImage;
                                poseScrollerController.SetTypePose();
                                posemode = false;
                        }
                }

                /// <summary>
                /// Same toggle as ShowPoseScroller with the roles swapped: the face sprite gets the
                /// selected image and the list switches to face icons.
                /// </summary>
                public void ShowFaceScroller()
                {
                        ButtonSoundController.Instance.PlayOn();
                        if (!facemode)
                        {
                                posemode = false;
                                facemode = true;
                                poseButton.GetComponent<Image>().sprite = unselposeImage;
                                faceButton.GetComponent<Image>().sprite = selFaceImage;

                                poseScrollerController.ScrollUp();
                                poseScrollerController.SetTypeFace();
                        }
                        else
                        {
                                poseScrollerController.ScrollDown();
                                faceButton.GetComponent<Image>().sprite = faceImage;
                                poseScrollerController.SetTypeFace();
                                facemode = false;
                        }
                }

                /// <summary>
                /// Only resets both button sprites; posemode and facemode keep their values.
                /// </summary>
                public void OnClickDownButton()
                {
                        poseButton.GetComponent<Image>().sprite = unselposeImage;
                        faceButton.GetComponent<Image>().sprite = faceImage;
                }

                /// <summary>
                /// Turning body dragging on switches the character to its move state, clears eye
                /// mode and shows the zoom panel; turning it off holds the character and shows the
                /// white-balance panel again.
                /// </summary>
                public void OnClickMoveBodyButton()
                {
                        ButtonSoundController.Instance.PlayOn();
                        if (!moveBodyMode)
                        {
                                mainCharacter.SetMoveState();
                                moveBodyMode = true;
                                moveBodyButton.GetComponent<Image>().sprite = selMoveButtonImg;

                                moveEyesMode = false;
                                moveEyesButton.GetComponent<Image>().sprite = moveEyesButtonImg;
                                SelectZoom();
                        }
                        else
                        {
                                mainCharacter.SetHoldState();
                                moveBodyMode = false;
                                moveBodyButton.GetComponent<Image>().sprite = moveButtonImg;
                                SelectWhiteBalance();
                        }
                }

                /// <summary>
                /// Turning eye dragging on puts the character in its eye-move state and clears body
                /// mode; either way the white-balance panel ends up shown.
                /// </summary>
                public void OnClickMoveEyesButton()
                {
                        ButtonSoundController.Instance.PlayOn();
                        Debug.Log("OnClickMoveEyesButton() ");
                        if (!moveEyesMode)
                        {
                                Debug.Log("OnClickMoveEyesButton() ");
                                mainCharacter.SetMoveEyesState();
                                moveEyesMode = true;
                                moveEyesButton.GetComponent<Image>().sprite = selMoveEyesButtonImg;

                                moveBodyMode = false;
                                moveBodyButton.GetComponent<Image>().sprite = moveButtonImg;
                                SelectWhiteBalance();
                        }
                        else
                        {
                                mainCharacter.SetHoldState();
                                moveEyesMode = false;
                                moveEyesButton.GetComponent<Image>().sprite = moveEyesButtonImg;
                                SelectWhiteBalance();
                        }
                }

                /// <summary>
                /// The character object is destroyed before the scene change is requested.
                /// </summary>
                public void OnClickBackButton()
                {
                        ButtonSoundController.Instance.PlayOn();
                        DestroyObject(mainCharacter.gameObject);
                        EasyLoading.Instance.ChangeScene("Main Game");
                }

                #endregion

                #region POSEBUTTON
                /// <summary>
                /// Forwards the list index straight to the character; the index is the cell's data
                /// index in the current icon array.
                /// </summary>
                public void PlayPose(int index)
                {
                        mainCharacter.PlayPose(index);
                }

                public void PlayFace(int index)
                {
                        mainCharacter.PlayFace(index);
                }

                /// <summary>
                /// Clears both drag modes and holds the character without any sound or panel
                /// change; the webcam controller calls this before a countdown so the pose stays
                /// still.
                /// </summary>
                public void LockMove()
                {
                        moveBodyMode = false;
                        moveEyesMode = false;
                        mainCharacter.SetHoldState();
                        moveBodyButton.GetComponent<Image>().sprite = moveButtonImg;
                        moveEyesButton.GetComponent<Image>().sprite = moveEyesButtonImg;
                }
                #endregion

                #region SELECTPANEL
                /// <summary>
                /// The two panels are shown one at a time; each selector enables its own panel and
                /// disables the other.
                /// </summary>
                public void SelectWhiteBalance()
                {
                        ButtonSoundController.Instance.PlayOn();
                        whiteBalancePanel.gameObject.SetActive(true);
                        zoomPanel.gameObject.SetActive(false);
                }

                public void SelectZoom()
                {
                        ButtonSoundController.Instance.PlayOn();
                        whiteBalancePanel.gameObject.SetActive(false);
                        zoomPanel.gameObject.SetActive(true);
                }
                #endregion

        }
}
