/*
 * Turns presses on the background and character hit areas into visual effects and delayed
 * character lines. OnPointerDown draws a click effect plus a trailing hold effect. The click
 * effect is the character version if SetTapBody recorded a part since the last press, otherwise
 * the space version. Update keeps the trail under the pointer while it is held. OnPointerUp
 * destroys the trail, shows an invisible cover panel and schedules SayByTouch 0.5 s later.
 * SayByTouch picks a dialogue key and index from per-part tables, vetted by FilterController, and
 * hands them to gameUiController.NextDialogue. SetHoldOn makes the next release only reset state.
 * StartTap, StopTap and StopBodyTap switch the hit areas.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TapBGController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    /// <summary>
    /// Cached by the Instance getter.
    /// </summary>
    private static TapBGController s_Instance;

    /// <summary>
    /// True from an accepted press until release. Update tracks the pointer only while it is set,
    /// and OnPointerUp schedules a line only if it is set.
    /// </summary>
    private bool downState = false;
    /// <summary>
    /// While true, presses are ignored and the next release clears it and the part name without
    /// speaking. OnPointerExit also clears it.
    /// </summary>
    public bool holdOn = false;

    public OWMainGame.GameUiController gameUiController;
    public GameObject dialogueContainer;
    public GameObject effectHead;

    /// <summary>
    /// Replaced in Start by the component on gameUiController's object.
    /// </summary>
    public HideGroupController hideGroupController;

    /// <summary>
    /// Replaced in Start. Its Check methods get a drawn index and return the index to use, or -1 to
    /// ask for another draw.
    /// </summary>
    public FilterController filterController;

    [Header("Tap Parts")]
    public GameObject tapHead;
    public GameObject tapBody;
    public GameObject tapFace;
    public GameObject tapMouth;

    public GameObject tapEar1;
    public GameObject tapEar2;

    public GameObject tapEye;
    public GameObject tapNose;
    public GameObject tapNeck;
    public GameObject tapArm1;
    public GameObject tapArm2;
    public GameObject tapShouder1;
    public GameObject tapShouder2;


    /// <summary>
    /// Set by SetTapBody and cleared by the next accepted press. This covers a night-mode press,
    /// which uses it only to decide whether to set downState.
    /// </summary>
    private bool isTapBody = false;

    /// <summary>
    /// Selects the table in SayByTouch. It must equal one of the strings compared there, such as
    /// "shouder", exactly. It is cleared at the end of SayByTouch and on a held release.
    /// </summary>
    private string tapPartsName = string.Empty;

    public Canvas myCanvas;

    /// <summary>
    /// At most one hold effect exists. While it does, OnPointerDown starts the character response
    /// but spawns no new effects.
    /// </summary>
    private GameObject holdEffectObj;

    /// <summary>
    /// Candidate dialogue indices for each touched part. One entry is drawn at random and, for
    /// head, face, eye, mouth and body, passed through the matching filter.
    /// </summary>
    private static readonly int[] headRandomList = { 0, 4, 6, 8 };
    private static readonly int[] faceRandomList = { 0, 4, 5, 9, 13 };
    private static readonly int[] eyesRandomList = { 0, 4, 8, 11, 12, 13 };
    private static readonly int[] earRandomList = { 0, 4 };
    private static readonly int[] noseRandomList = { 0, 4, 8 };
    private static readonly int[] mouthRandomList = { 0, 4, 8 };
    private static readonly int[] neckRandomList = { 0, 1, 2 };
    private static readonly int[] shoulderRandomList = { 0, 1, 2 };
    private static readonly int[] beastRandomList = { 0, 4, 8, 9, 10, 11, 12, 13 };
    private static readonly int[] armRandomList = { 0, 4, 5, 6, 7, 10 };
    private static readonly int[] flowerRandomList = { 0, 1, 2, 3, 6, 9, 12, 15, 18, 21, 24, 29, 32, 37, 40, 43, 46 };

    /// <summary>
    /// Candidate indices for the general touch line drawn in SayNormal.
    /// </summary>
    private static readonly int[] normalRandomList = {
            0,1,2,
            6,
            7,8,
            12,
            15,16,
            18,19,
            23,24,
            28,29,
            33,
            37,
            41,42,
            46,
            50,
            54,55,
            59,60,
            64,
            65,66,67,68,69,
            70,
            74,
            78,
            82,83,84,85,
            89,
            90,
            94,95,
            99,100,101,102,
            106,107,108,
            112,113,114,115,116,117,118,119,120,121,
            125,126,127,128,
            129,130,131,132,133,134,135,
            138,
            139,140,
            143,144,145,146,147,148,149,150,151,152,
            153,154,155,156,157,158,159,160,161,162,
            163,164,165,166,167,168,169,170,171,172,
            173,174,175,176,179,180,181,182,183,
            184,185,186,189,
            193,194,195,196,197,
            203,204,205,206,207,208,209,210,211,212,
            213,214,215,216,217
        };


    /// <summary>
    /// Lazy singleton that returns the scene's existing instance if there is one. Otherwise it
    /// creates a new GameObject with this component, which has none of the Inspector references
    /// set.
    /// </summary>
    public static TapBGController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(TapBGController)) as TapBGController;
                if (s_Instance == null)
                {
                    var obj = new GameObject("TapBGController");
                    s_Instance = obj.AddComponent<TapBGController>();
                }
            }

            return s_Instance;
        }
    }

    void Start ()
    {
        // Both components must sit on the same GameObject as gameUiController. Otherwise
        // GetComponent returns null and later calls on filterController fail.
        hideGroupController = gameUiController.GetComponent<HideGroupController>();
        filterController = gameUiController.GetComponent<FilterController>();
    }

    // Update is called once per frame
    void Update ()
    {
        // Runs while a press is held, not marked holdOn, and no dialogue, night mode or function
        // menu is active. Each frame it renews the character response and moves the trail to the
        // mouse position converted into canvas-local coordinates.
        if (downState && !holdOn && !dialogueContainer.activeSelf &&
            !NightModeController.Instance.nightMode && !FunctionMenuController.Instance.IsActive())
        {
            gameUiController.mainCharacter.TapInPanelRespon();

            Vector2 newPosition;
            // Passing the canvas's worldCamera matches the conversion OnPointerDown uses, so the
            // trail lines up with where the effects spawned.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform,Input.mousePosition, myCanvas.worldCamera, out newPosition);

            if (holdEffectObj != null)
            {
                holdEffectObj.transform.localPosition = new Vector3(newPosition.x, newPosition.y, 0);
            }
        }
    }


    /// <summary>
    /// Records which part was hit so the next press uses the character click effect. SayByTouch
    /// picks its table from this part name.
    /// </summary>
    public void SetTapBody(string partsName)
    {
        isTapBody = true;
        tapPartsName = partsName;

        Debug.Log("SetTapBody() "+ tapPartsName);
    }

    public void OnPointerDown(PointerEventData eventData)
    {

        Debug.Log("Tap Board down");

        // Rejected presses leave downState false, so the matching release schedules no line.
        if (holdOn || MainStateController.Instance.CanNotTap() ||
            FunctionMenuController.Instance.IsActive() || dialogueContainer.activeSelf)
        {
            Debug.Log("Out Tap Board down" + holdOn.ToString() + MainStateController.Instance.CanNotTap().ToString() + dialogueContainer.activeSelf.ToString());

            return;
        }

        // In night mode no effects are drawn. Only a press right after SetTapBody sets downState.
        // SayByTouch then speaks the sleep line only when a part name is still recorded.
        if (NightModeController.Instance.nightMode)
        {
            if (isTapBody)
            {
                downState = true;
                isTapBody = false;
            }

            return;
        }

        RectTransform canvas_rect = myCanvas.gameObject.GetComponent<RectTransform>();
        Vector2 newPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform, eventData.position, myCanvas.worldCamera, out newPosition);

        downState = true;
        gameUiController.mainCharacter.TapInPanelRespon();

        // A second press while the trail still exists only restarts the response. For example, a
        // quick re-press happens before the destroyed trail is gone at the end of the frame.
        if (holdEffectObj != null)
        {
            return;
        }


        if (isTapBody)
        {
            GameObject effObj = GameObject.Instantiate(Resources.Load("Prefabs/eff_clickcharacter_p", typeof(GameObject))) as GameObject;
            // Parenting first and then setting localScale and localPosition places the effect in
            // effectHead's local space, at the canvas-local point computed above.
            effObj.transform.SetParent(effectHead.transform);
            effObj.transform.localScale = Vector3.one;
            effObj.transform.localPosition = new Vector3(newPosition.x, newPosition.y, 0);
            // Consumed here so the following press without a part hit gets the space effect.
            isTapBody = false;
        }
        else
        {
            GameObject effObj = GameObject.Instantiate(Resources.Load("Prefabs/eff_clickspace_p", typeof(GameObject))) as GameObject;
            effObj.transform.SetParent(effectHead.transform);
            effObj.transform.localScale = Vector3.one;
            effObj.transform.localPosition = new Vector3(newPosition.x, newPosition.y, 0);
        }


        holdEffectObj = GameObject.Instantiate(Resources.Load("Prefabs/eff_holdscreen_p", typeof(GameObject))) as GameObject;
        // The world position is overwritten two lines later by localPosition once the trail is
        // parented.
        holdEffectObj.transform.position = new Vector3(newPosition.x, newPosition.y, 0);
        holdEffectObj.transform.SetParent(effectHead.transform);
        holdEffectObj.transform.localScale = Vector3.one;
        holdEffectObj.transform.localPosition = new Vector3(newPosition.x, newPosition.y, 0);
        // Clears trail points recorded before the effect reached its final position, so no streak
        // is drawn from where it was first placed.
        holdEffectObj.GetComponent<TrailRenderer>().Clear();
    }
		    
    /// <summary>
    /// Called by name through Invoke 0.5 s after release, so renaming it silently breaks the call.
    /// It first hides the cover panel. It speaks only if the last dialogue closed more than 1 s ago
    /// and the function menu is shut. For example, a close 0.4 s earlier produces no line, but the
    /// part name is still cleared.
    /// </summary>
    private void SayByTouch()
    {
        gameUiController.coverPanel.SetActive(false);
        if ((DateTime.Now - gameUiController.dialogueManager.lastCloseTime).TotalSeconds > 1 
            && !FunctionMenuController.Instance.IsActive())
        {
            // The flower state takes priority over night mode and the touched part.
            if (gameUiController.isFlower)
            {
                int randomIndex = flowerRandomList[UnityEngine.Random.Range(0, flowerRandomList.Length - 1)];
                gameUiController.NextDialogue("OW_P1_TOUCH_FLOWER", randomIndex);
                OWMainGame.SoundManager.Instance.PlayTouchHim();
            }
            else
            {
                if (NightModeController.Instance.nightMode)
                {
                    if (tapPartsName != string.Empty)
                    {
                        gameUiController.NextDialogue("OW_P1_TOUCH_SLEEP", -1);
                    }
                }
                else
                {
                    // While lockTap is set, a touch outside night mode and flower state says
                    // nothing.
                    if (!SoulEffectController.Instance.lockTap)
                    {
                        // Random.Range with ints excludes the upper bound, giving 0 to 999. Values
                        // 300 to 999 (70%) use the general line, and 0 to 299 (30%) use the part
                        // line. In that 30%, an empty or unmatched part name produces no line.
                        int i = UnityEngine.Random.Range(0, 1000);

                        if (i >= 300) // normal talking
                        {
                            SayNormal();
                            OWMainGame.SoundManager.Instance.PlayTouchHim();
                        }
                        else
                        {
                            if (tapPartsName == "head")
                            {
                                int randomIndex = -1;
                                // Redraws until the filter returns something other than -1. The
                                // filter's result, which may differ from the drawn index, is what
                                // gets shown.
                                do
                                {
                                    randomIndex = headRandomList[UnityEngine.Random.Range(0, headRandomList.Length - 1)];
                                    randomIndex = filterController.CheckHead(randomIndex);
                                } while (randomIndex == -1);
                                gameUiController.NextDialogue("OW_P1_TOUCH_HEAD", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();
                            }
                            else if (tapPartsName == "face")
                            {
                                int randomIndex = -1;
                                do
                                {
                                    randomIndex = faceRandomList[UnityEngine.Random.Range(0, faceRandomList.Length - 1)];
                                    randomIndex = filterController.CheckFace(randomIndex);
                                } while (randomIndex == -1);
                                gameUiController.NextDialogue("OW_P1_TOUCH_FACE", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();
                            }
                            else if (tapPartsName == "eye")
                            {
                                int randomIndex = -1;
                                do
                                {
                                    randomIndex = eyesRandomList[UnityEngine.Random.Range(0, eyesRandomList.Length - 1)];
                                    randomIndex = filterController.CheckEye(randomIndex);
                                } while (randomIndex == -1);
                                gameUiController.NextDialogue("OW_P1_TOUCH_EYES", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();
                            }
                            else if (tapPartsName == "nose")
                            {
                                // Nose, ear, neck, shoulder and arm use the drawn index directly,
                                // with no filter.
                                int randomIndex = noseRandomList[UnityEngine.Random.Range(0, noseRandomList.Length - 1)];
                                gameUiController.NextDialogue("OW_P1_TOUCH_NOSE", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();
                            }
                            else if (tapPartsName == "ear")
                            {
                                int randomIndex = earRandomList[UnityEngine.Random.Range(0, earRandomList.Length - 1)];
                                gameUiController.NextDialogue("OW_P1_TOUCH_EAR", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();
                            }
                            else if (tapPartsName == "mouth")
                            {
                                int randomIndex = -1;
                                do
                                {
                                    randomIndex = mouthRandomList[UnityEngine.Random.Range(0, mouthRandomList.Length - 1)];
                                    randomIndex = filterController.CheckMouth(randomIndex);
                                } while (randomIndex == -1);
                                gameUiController.NextDialogue("OW_P1_TOUCH_MOUTH", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();
                            }
                            else if (tapPartsName == "neck")
                            {
                                int randomIndex = neckRandomList[UnityEngine.Random.Range(0, neckRandomList.Length - 1)];
                                gameUiController.NextDialogue("OW_P1_TOUCH_NECK", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();
                            }
                            else if (tapPartsName == "shouder")
                            {
                                int randomIndex = shoulderRandomList[UnityEngine.Random.Range(0, shoulderRandomList.Length - 1)];
                                gameUiController.NextDialogue("OW_P1_TOUCH_SHOULDER", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();

                            }
                            else if (tapPartsName == "arm")
                            {
                                int randomIndex = armRandomList[UnityEngine.Random.Range(0, armRandomList.Length - 1)];
                                gameUiController.NextDialogue("OW_P1_TOUCH_ARM", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();

                            }
                            else if (tapPartsName == "body")
                            {
                                int randomIndex = -1;
                                do
                                {
                                    // The body part draws from beastRandomList and uses the
                                    // OW_P1_TOUCH_BEAST key.
                                    randomIndex = beastRandomList[UnityEngine.Random.Range(0, beastRandomList.Length - 1)];
                                    randomIndex = filterController.CheckBody(randomIndex);
                                } while (randomIndex == -1);
                                gameUiController.NextDialogue("OW_P1_TOUCH_BEAST", randomIndex);
                                OWMainGame.SoundManager.Instance.PlayTouchHim();
                            }

                        }
                    }

                }
            }

        }
        // Reached on every path, including skipped and silent ones, so a stale part name never
        // carries into the next touch.
        tapPartsName = string.Empty;
    }

    /// <summary>
    /// Draws and filters a general index first. On a special day, SPDaysController's talk id is
    /// used instead under OW_P1_TOUCH_EVENT, the drawn index is discarded and no touch sound plays.
    /// </summary>
    private void SayNormal()
    {
        SPDaysController sPDaysController= gameUiController.GetComponent<SPDaysController>();
        {
            int randomIndex = -1;
            do
            {
                randomIndex = normalRandomList[UnityEngine.Random.Range(0, normalRandomList.Length - 1)];
                randomIndex = filterController.CheckNormal(randomIndex);
            } while (randomIndex == -1);


            if (sPDaysController.RecheckSpDay())
            {
                int talkId = sPDaysController.GetCurrentTalkId();
                gameUiController.NextDialogue("OW_P1_TOUCH_EVENT", talkId);
            }
            else
            {
                gameUiController.NextDialogue("OW_P1_TOUCH_NORMAL", randomIndex);
                OWMainGame.SoundManager.Instance.PlayTouchHim();
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if( holdEffectObj != null)
        {
            // Unity's overloaded == makes the field compare equal to null once destruction
            // completes at the end of the frame. That is what lets OnPointerDown spawn effects
            // again.
            GameObject.DestroyObject(holdEffectObj);
        }


        if (holdOn)
        {
            holdOn = false;
            tapPartsName = string.Empty;
        }
        else
        {
            if (downState)
            {
                // The cover panel is made fully transparent (alpha 0) and stays on until
                // SayByTouch turns it off 0.5 s later.
                gameUiController.coverPanel.SetActive(true);
                Color tempColor = new Color(0f, 0f, 0f, 0f);
                gameUiController.coverPanel.GetComponent<Image>().color = tempColor;
                Invoke("SayByTouch", 0.5f);
            }

            Debug.Log("Falesd!");
            downState = false;
            // Runs on every release that is not held, whether or not the press was accepted.
            gameUiController.mainCharacter.StopRespon();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving while held clears the hold and sets downState. Update then resumes tracking, and
        // the next release takes the normal path and schedules a line. The inner test only logs.
        if (holdOn)
        {
            downState = true;
            holdOn = false;
            if (downState && !holdOn && !dialogueContainer.activeSelf &&
                !NightModeController.Instance.nightMode && !FunctionMenuController.Instance.IsActive())
            {
                Debug.Log("Exit!");
            }
        }
    }

    public void SetHoldOn()
    {
        holdOn = true;
    }

    /// <summary>
    /// Deactivates this object and all thirteen part hit areas. An inactive object receives neither
    /// Update nor pointer events.
    /// </summary>
    public void StopTap()
    {
        this.gameObject.SetActive(false);
        tapBody.SetActive(false);
        tapFace.SetActive(false);
        tapHead.SetActive(false);
        tapMouth.SetActive(false);
        tapEar1.SetActive(false);
        tapEar2.SetActive(false);
        tapEye.SetActive(false);
        tapNose.SetActive(false);
        tapNeck.SetActive(false);
        tapArm1.SetActive(false);
        tapArm2.SetActive(false);
        tapShouder1.SetActive(false);
        tapShouder2.SetActive(false);
    }

    /// <summary>
    /// Reactivates this object and every hit area, reversing both StopTap and StopBodyTap.
    /// </summary>
    public void StartTap()
    {
        this.gameObject.SetActive(true);
        tapBody.SetActive(true);
        tapFace.SetActive(true);
        tapHead.SetActive(true);
        tapMouth.SetActive(true);
        tapEar1.SetActive(true);
        tapEar2.SetActive(true);
        tapEye.SetActive(true);
        tapNose.SetActive(true);
        tapNeck.SetActive(true);
        tapArm1.SetActive(true);
        tapArm2.SetActive(true);
        tapShouder1.SetActive(true);
        tapShouder2.SetActive(true);
    }

    /// <summary>
    /// Keeps the background active but disables every part hit area, so presses still arrive with
    /// no part recorded.
    /// </summary>
    public void StopBodyTap()
    {
        this.gameObject.SetActive(true);
        tapBody.SetActive(false);
        tapFace.SetActive(false);
        tapHead.SetActive(false);
        tapMouth.SetActive(false);
        tapEar1.SetActive(false);
        tapEar2.SetActive(false);
        tapEye.SetActive(false);
        tapNose.SetActive(false);
        tapNeck.SetActive(false);
        tapArm1.SetActive(false);
        tapArm2.SetActive(false);
        tapShouder1.SetActive(false);
        tapShouder2.SetActive(false);
    }

}
