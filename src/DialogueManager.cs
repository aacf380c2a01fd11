/*
 * Runs a VIDE dialogue session in a Unity UI and draws each node either as one NPC line or as a
 * set of player choice buttons. Interact starts a dialogue through Begin, which hooks UpdateUI,
 * ActionHandler and EndDialogue to the VD events, or it moves an active one forward through
 * CallNext. UpdateUI clears the panels, then lets PostConditions and ChangeComment rewrite the
 * node's text in place. After that it either lays out choices with SetChoices or shows, animates,
 * logs and plays the audio for the NPC line. Update handles keyboard choice selection and the
 * auto-advance timer that AnimateNPCText starts through waitClickButton. EndDialogue unhooks the
 * events, restores the surrounding UI and runs follow-up actions read from PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VIDE_Data;

/// <summary>
/// One component holds both the scene references and the dialogue state. The flags animatingText,
/// dialoguePaused and waitClickButton together decide whether input moves the conversation forward.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    [Header("References")]
    public GameObject dialogueContainer;
    public GameObject NPC_Container;
    public GameObject playerContainer;

    public Text NPC_Text;
    public Text NPC_label;
    public Text NPC_Text_BK;
    public Text NPC_label_BK;
    public Image NPCSprite;
    public Image playerSprite;
    public Text playerLabel;
    public Text NPC_Text_BackUp;
    public Text NPC_Label_Backup;
    public Button nextButton;

    /// <summary>
    /// Buttons are indexed by choice position, and each needs its Text as child 0. The list must
    /// hold at least as many buttons as any player node has comments, because SetChoices and
    /// CutTextAnim index it directly by comment index.
    /// </summary>
    public List<Button> maxPlayerChoices = new List<Button>();
    public GameObject add_Animation;
    [Tooltip("Attach an Audio Source and reference it if you want to play audios")]
    public AudioSource audioSource;

    [Header("Options")]
    public KeyCode interactionKey;
    public bool NPC_animateText;
    public bool player_animateText;
    /// <summary>
    /// Seconds waited after each revealed character in AnimateNPCText and AnimatePlayerText
    /// respectively.
    /// </summary>
    public float NPC_secsPerLetter;
    public float player_secsPerLetter;
    /// <summary>
    /// Extra pause after each player choice finishes animating, before the next choice starts.
    /// </summary>
    public float choiceInterval;
    [Tooltip("Tick this if using Navigation. Will prevent mixed input.")]
    public bool useNavigation;

    [Header("Ui Infomation")]
    public int dialogFontSize = 24;

    private bool dialoguePaused;
    public string currentDialogue;

    [Header("Control Item")]
    public List<string> logs = new List<string>();

    private bool animatingText;
    /// <summary>
    /// Number of choice buttons currently filled in. Update uses it as the upper bound when moving
    /// the keyboard selection.
    /// </summary>
    private int availableChoices;
    /// <summary>
    /// When true in flower mode, UpdateUI replaces the NPC label with a fixed label. EndDialogue
    /// resets it.
    /// </summary>
    public bool isAsk = false;

    public Color nonSelectTextColor;
    public Color selectTextColor;
    public GameObject buttonGroup1;
    public GameObject buttonGroup2;
    public GameObject functinMenu;
    public GameObject diaLogController;
    public GameObject baseBoard;
    public DiaLogScrollerController diaLogScrollerController;
    public PointUiController pointUiController;
    public OWMainGame.GameUiController gameUiController;
    public GiftController giftController;
    public SoulListController soulListController;

    [Header("Choice Position")]
    public float[] playerChoiceStartY;
    public float[] playerChoiceOffsetY;
    public Sprite choiceBgLine;

    [Header("Network")]
    public NetController netController;

    /// <summary>
    /// Seconds a finished NPC line stays on screen before auto-advance. Awake overwrites it from
    /// PlayerPrefs.
    /// </summary>
    public float waitTime = 3f;
    public bool isAuto = false;
    /// <summary>
    /// Holds the running typing coroutine so CutTextAnim can stop that exact instance.
    /// </summary>
    private IEnumerator TextAnimator;
    public bool giftMode = false;
    private int debug_code = 0;

    /// <summary>
    /// Index passed to the most recent SelectChoice. The ANSWER branch of ChangeComment compares it
    /// with the right answer code.
    /// </summary>
    private int lastChoice;
    /// <summary>
    /// Frame time summed by Update while waitClickButton is set. It is reset to 0 each time the
    /// auto-advance fires.
    /// </summary>
    private float localWaitTime = 0f;
    private bool waitClickButton = false;
    /// <summary>
    /// While the dialogue is paused, Update clears this flag and unpauses once the main character's
    /// show motion has ended.
    /// </summary>
    private bool isShowMotion;
    public GameObject flowerObject;

    /// <summary>
    /// Set when a dialogue ends and by ResetCloseTime.
    /// </summary>
    public DateTime lastCloseTime = DateTime.Now;

    [Header("Data Base")]
    public Sprite[] spriteDataBase;
    public AudioClip[] audioDataBase;
    public AudioClip grassSound;
    public SoundPack soundPack;

    private void Awake()
    {
        // With no saved preference, auto-play defaults to on (1) and the wait to 3 seconds.
        isAuto = PlayerPrefs.GetInt("config.isAutoPlay", 1) == 1;
        waitTime = PlayerPrefs.GetFloat("config.playSeconds", 3f);

        // Start reads soundPack.sounds, so a pack is needed by then. If the asset-bundle loader
        // reports isWork it is asked to load the pack; otherwise the editor pack is loaded from
        // Resources.
        if (soundPack == null)
        {
            if (gameUiController.mainUiABLoader.isWork)
            {
                gameUiController.mainUiABLoader.LoadSoundPack();
            }
            else
            {
                soundPack = Resources.Load<SoundPack>("Sounds/Char Sound/Editor Sound Pack");
            }
        }
    }

    private void Start()
    {
        // The sprite and audio databases are handed to VD before LoadDialogues.
        VD.spriteDatabase = spriteDataBase;
        VD.audioDatabase = soundPack.sounds;
        VD.LoadDialogues();

        UpdateMcVolume();
    }

    public void UpdateMcVolume()
    {
        // The saved volume (default 1) is applied first. Then config.isMc == 0 forces it to 0, so
        // the mute setting overrides any saved volume.
        audioSource.volume = PlayerPrefs.GetFloat("config.mcVolume", 1f);
        bool isMc = PlayerPrefs.GetInt("config.isMc", 1) == 1;
        if (isMc == false)
        {
            audioSource.volume = 0;
        }
    }

    public void Interact(VIDE_Assign dialogue, int startPoint = -1, int gotoPoint = -1)
    {
        // Written on every call, so a call without startPoint passes -1 and replaces an earlier
        // override.
        dialogue.overrideStartNode = startPoint;
        bool isPlayer = PreConditions(dialogue);
        if (isPlayer) return;

        // With no dialogue running, the log is cleared and a new one begins. With one running, the
        // same call just advances it.
        if (!VD.isActive)
        {
            logs.Clear();
            Begin(dialogue);
        }
        else
        {
            CallNext();
        }
    }

    public void OnClickInteract(VIDE_Assign dialogue)
    {
        // The click sound plays even when the click is then ignored.
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        // Clicks are ignored while the log scroller is open or the dialogue is paused.
        if (diaLogScrollerController.gameObject.activeSelf == false && dialoguePaused == false)
        {
            // Clicked interactions start at node 13, and the field is set back to -1 right after
            // the call.
            hardStartPoint = 13;
            Interact(dialogue, hardStartPoint, -1);
            hardStartPoint = -1;
        }
    }

    public void FastInteract()
    {
        // Uses the VIDE_Assign on this same GameObject. The auto-advance timer in Update also goes
        // through this path.
        var vide = GetComponent<VIDE_Assign>();
        OnClickInteract(vide);
    }

    void Begin(VIDE_Assign dialogue)
    {
        // EndDialogue switches dialog mode off again.
        gameUiController.mainCharacter.SetInDialogMode(true);

        NPC_Text.text = string.Empty;
        NPC_label.text = string.Empty;
        playerLabel.text = string.Empty;
        // These handlers are removed only in EndDialogue. Each Begin must therefore be followed by
        // an EndDialogue, or a second Begin would attach UpdateUI twice.
        VD.OnActionNode += ActionHandler;
        VD.OnNodeChange += UpdateUI;
        VD.OnEnd += EndDialogue;

        // The container is shown only when BeginDialogue returns node data. The handlers are
        // attached above so they are already in place when the dialogue starts.
        dialogueContainer.SetActive(VD.BeginDialogue(dialogue) != null);

        // Outside night mode and the game-start state, the side UI is pushed off screen for the
        // dialogue.
        if(NightModeController.Instance.nightMode || MainStateController.Instance.IsGameStart())
        {

        }
        else
        {
            MoveOutUi();
        }

        // Hidden for the whole dialogue. EndDialogue shows it again only under its own conditions.
        soulListController.HideForUi(true);
    }

    public void MoveOutUi()
    {
        var hideGroupController = gameUiController.GetComponent<HideGroupController>();
        // Skipped when HideGroupController has already hidden the groups, so they are not moved
        // twice.
        if (hideGroupController.groupHideFlag == false)
        {
            buttonGroup1.GetComponent<UiMoveController>().MoveRight(160);
            buttonGroup2.GetComponent<UiMoveController>().MoveLeft(300);
            functinMenu.GetComponent<FunctionMenuController>().EasyPushDownMenu();
        }
    }

    public void CallNext()
    {
        debug_code++;
        // A press during typing only completes the text through CutTextAnim. A second press is
        // needed to advance.
        if (animatingText)
        {
            CutTextAnim();
            return;
        }
        // Pausing blocks advancing but not finishing a running animation.
        if (!dialoguePaused)
        {
            VD.Next();
        }
    }

    public void SelectChoice(int choice)
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();

        Debug.Log("SelectChoice -> " + choice);
        // Records the text of the clicked button in the log before the choice is committed.
        logs.Add(maxPlayerChoices[choice].transform.GetChild(0).GetComponent<Text>().text);

        // commentIndex tells VD which choice to follow on Next. lastChoice keeps it for the ANSWER
        // check in ChangeComment.
        VD.nodeData.commentIndex = choice;
        lastChoice = choice;

        // Advances only when this is called in the frame the left mouse button is released.
        // Otherwise only the selected index changes.
        if (Input.GetMouseButtonUp(0))
        {
            Interact(VD.assigned);
        }
    }


    private bool isQAMode;
    public bool spLock;

    void Update()
    {
        // Ends a pause started for a character show motion as soon as the character reports the
        // motion finished.
        if (dialoguePaused)
        {
            if (isShowMotion && gameUiController.mainCharacter.IsShowMotion() == false)
            {
                isShowMotion = false;
                dialoguePaused = false;
            }
        }

        VD.NodeData data = VD.nodeData;

        if (data == null) return;
        if (VD.isActive)
        {
            // Keyboard selection works only on player nodes that are not paused actions and not
            // being typed.
            if (!data.pausedAction && !animatingText && data.isPlayer)
            {
                if (!useNavigation)
                {
                    if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
                    {
                        // Keeps the index within 0..availableChoices-1. For example, with 3
                        // choices at index 2, pressing Down leaves it at 2.
                        if (data.commentIndex < availableChoices - 1) data.commentIndex++;
                    }

                    if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
                    {
                        if (data.commentIndex > 0) data.commentIndex--;
                    }

                    // Every frame all buttons get the unselected color and the one at commentIndex
                    // gets the selected color.
                    for (int i = 0; i < maxPlayerChoices.Count; i++)
                    {
                        maxPlayerChoices[i].transform.GetChild(0).GetComponent<Text>().color = nonSelectTextColor;

                        if (i == data.commentIndex)
                        {
                            maxPlayerChoices[i].transform.GetChild(0).GetComponent<Text>().color = selectTextColor;

                        }
                    }
                }
            }

            // Auto-advance applies only to NPC nodes, and only after AnimateNPCText has set
            // waitClickButton. The flag is cleared before FastInteract, so if OnClickInteract
            // ignores the call (paused or log open), the line waits for manual input.
            if (isAuto == true && waitClickButton == true && data.isPlayer == false)
            {
                localWaitTime += Time.deltaTime;
                if (localWaitTime > waitTime)
                {
                    localWaitTime = 0f;
                    waitClickButton = false;
                    FastInteract();
                }
            }
        }
    }

    void UpdateUI(VD.NodeData data)
    {
        Debug.Log("Update UI now!!!!!");

        // Copies the outgoing NPC label and line into the backup texts before the main ones are
        // cleared.
        NPC_Label_Backup.text = NPC_label.text;
        NPC_Text_BackUp.text = NPC_Text.text;

        NPC_Text.text = string.Empty;
        foreach (var choice in maxPlayerChoices)
        {
            choice.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            choice.transform.GetChild(0).GetComponent<Text>().color = nonSelectTextColor;
        }
        NPC_Container.SetActive(false);
        playerContainer.SetActive(false);
        playerSprite.sprite = null;
        NPCSprite.sprite = null;

        // Runs before drawing because it rewrites the current comment's placeholders and sets the
        // NPC font size.
        PostConditions(data);

        if (data.isPlayer)
        {
            flowerObject.SetActive(false);
            // Uses the node's sprite first and falls back to the assigned default player sprite.
            if (data.sprite != null) playerSprite.sprite = data.sprite;
            else if (VD.assigned.defaultPlayerSprite != null) playerSprite.sprite = VD.assigned.defaultPlayerSprite;

            // May turn a command word in comments[0] into generated text before the choices are
            // laid out.
            ChangeComment(data);



            SetChoices(data.comments, data.creferences);
            // With an empty tag, the player label keeps whatever it already held.
            if (data.tag.Length > 0) playerLabel.text = data.tag;

            playerContainer.SetActive(true);

            // The backup NPC texts are visible on player nodes and hidden again on NPC nodes.
            NPC_Text_BK.gameObject.SetActive(true);
            NPC_label_BK.gameObject.SetActive(true);
        }
        else
        {
            flowerObject.SetActive(true);
            if (data.sprite)
            {
                // The extraVars "sprite" entry names the single comment index that uses the node
                // sprite. For example, with sprite = 1, comment 0 shows the default NPC sprite and
                // comment 1 shows the node sprite.
                if (data.extraVars.ContainsKey("sprite"))
                {
                    if (data.commentIndex == (int)data.extraVars["sprite"]) NPCSprite.sprite = data.sprite;
                    else NPCSprite.sprite = VD.assigned.defaultNPCSprite;
                }
                else
                {
                    NPCSprite.sprite = data.sprite;
                }
            }
            else if (VD.assigned.defaultNPCSprite != null)
                NPCSprite.sprite = VD.assigned.defaultNPCSprite;

            ChangeComment(data);
            // The comment's extraData names a character action, which starts before the text
            // appears.
            PlayCharacterAction(data.creferences[data.commentIndex].extraData);
            // Reset on every NPC node. Only the non-animated path sets it, when extraData is "?",
            // and that makes this method advance at its end. The animated path does the same at
            // the end of AnimateNPCText.
            fastDoNext = false;
            if (NPC_animateText)
            {
                TextAnimator = AnimateNPCText(data.comments[data.commentIndex], data.creferences[data.commentIndex].extraData);
                StartCoroutine(TextAnimator);
            }
            else
            {
                NPC_Text.text = data.comments[data.commentIndex];
                fastDoNext = (data.creferences[data.commentIndex].extraData == "?");
            }

            // The scroller reloads right after the log grows, so the transcript view stays
            // current.
            logs.Add(data.comments[data.commentIndex]);
            diaLogScrollerController.scroller.ReloadData(0f);

            // In flower mode, any voiced line plays grassSound instead of its own clip.
            if (data.audios[data.commentIndex] != null)
            {
                if(this.gameUiController.isFlower)
                {
                    this.audioSource.clip = this.grassSound;
                }
                else
                {
                    this.audioSource.clip = data.audios[data.commentIndex];
                }
                audioSource.Play();
            }


            // The label panel is shown by default. A tag of "0" hides it, any other tag is shown
            // as the name, and no tag falls back to the assigned alias.
            NPC_label.transform.parent.gameObject.SetActive(true);
            if (data.tag.Length > 0)
            {
                if (data.tag == "0")
                {
                    NPC_label.transform.parent.gameObject.SetActive(false);
                    NPC_label.text = string.Empty;
                }
                else  NPC_label.text = data.tag;
            }
            else  NPC_label.text = VD.assigned.alias;

            // In flower mode, Q&A lines and ask lines show a fixed label instead of the speaker
            // name.
            if (gameUiController.isFlower)
            {
                if (isQAMode || isAsk)
                {
                    NPC_label.text = "系統";
                }
            }

            // ChangeComment sets isQAMode for this node alone. Clearing it after the label is
            // chosen keeps it from affecting the next node.
            isQAMode = false;

            NPC_Container.SetActive(true);

            // Moves straight on through Interact, which calls CallNext because the dialogue is
            // active.
            if (fastDoNext)
            {
                Interact(VD.assigned);
            }

            NPC_Text_BK.gameObject.SetActive(false);
            NPC_label_BK.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks comments[0] for a command word and rewrites node data in place. It sets isQAMode for
    /// the Q&amp;A commands but not for WAKE_UP.
    /// </summary>
    private void ChangeComment(VD.NodeData data)
    {
        if (data.comments[0] == "QANDA")
        {
            // Unity's integer Random.Range excludes the max, so rand is 1 or 2. extraVars must
            // therefore hold both Q1/AU1/AC1 and Q2/AU2/AC2.
            int rand = UnityEngine.Random.Range(1, 3);

            string keyName = "Q" + rand;
            string q = data.extraVars[keyName].ToString();
            // Before story progress 5, a fixed term is used in place of the user's first name.
            string userName = GameInfoController.Instance.gameInfo.storyProgress < 5 ? "主人" : UserInfoController.Instance.userInfo.firstName;
            q = q.Replace("[USER_NAME]", userName);
            data.comments[0] = q;

            keyName = "AU" + rand;
            string au = data.extraVars[keyName].ToString();
            // The audio key names a clip looked up by FindClip in the sound pack.
            data.audios[0] = soundPack.FindClip(au);

            keyName = "AC" + rand;
            string ac = data.extraVars[keyName].ToString();
            // Stored as the comment's extraData so UpdateUI passes it to PlayCharacterAction.
            data.creferences[0].extraData = ac;

            isQAMode = true;
        }
        else if (data.comments[0] == "QANDAQ")
        {
            // QAndAController picks a question first, then its text becomes the single comment.
            QAndAController qa = GetComponent<QAndAController>();
            qa.SetQuestion();
            data.comments[0] = qa.GetQuestion();

            isQAMode = true;
        }
        else if (data.comments[0] == "A1")
        {
            QAndAController qa = GetComponent<QAndAController>();

            // Every comment on the node is replaced by the answer at the same index, so the node
            // must have one comment per answer button.
            for (int i = 0; i < data.comments.Length; i++)
            {
                data.comments[i] = qa.GetAnswer(i);
            }
            isQAMode = true;
        }
        else if (data.comments[0] == "ANSWER")
        {
            QAndAController qa = GetComponent<QAndAController>();

            int rand = UnityEngine.Random.Range(1, 3);

            string k1;
            string na;
            string ac;

            // Matching the right code picks the RIGHT/RAU/RAC keys and sets rightAnswer for
            // GetReward. Otherwise WRONG/WAU/WAC are used. With rand = 2 and a wrong pick, the
            // keys are WRONG2, WAU2 and WAC2.
            if (lastChoice == qa.GetRightCode())
            {
                k1 = "RIGHT" + rand;
                rightAnswer = true;

                na = "RAU" + rand;
                ac = "RAC" + rand;
            }
            else
            {
                k1 = "WRONG" + rand;
                rightAnswer = false;

                na = "WAU" + rand;
                ac = "WAC" + rand;
            }

            string q = data.extraVars[k1].ToString();

            na = data.extraVars[na].ToString();
            ac = data.extraVars[ac].ToString();

            string userName = GameInfoController.Instance.gameInfo.storyProgress < 5 ? "主人" : UserInfoController.Instance.userInfo.firstName;
            q = q.Replace("[USER_NAME]", userName);

            // [ans] becomes the correct answer text and [player_ans] the text of the answer at
            // lastChoice.
            q = q.Replace("[ans]", qa.GetRightAnswer());
            q = q.Replace("[player_ans]", qa.GetAnswer(lastChoice));
            data.comments[0] = q;

            data.audios[0] = soundPack.FindClip(na);
            data.creferences[0].extraData = ac;
            Debug.Log("Commom " + data.extraData[0]);

            isQAMode = true;
        }
        else if (data.comments[0] == "WAKE_UP")
        {
            // DetectInput updates mDirection. Key1 picks the Key1 text and SetWait5Mins(true); any
            // other direction picks Key2 and false.
            DetectHand dh = gameUiController.GetComponent<DetectHand>();


            dh.DetectInput();
            Debug.Log("............................................   dh = " + dh.mDirection);
            if (dh.mDirection == DetectHand.Direction.Key1)
            {
                data.comments[0] = data.extraVars["Key1"].ToString();
                gameUiController.SetWait5Mins(true);
            }
            else
            {
                data.comments[0] = data.extraVars["Key2"].ToString();
                gameUiController.SetWait5Mins(false);
            }
        }
    }

    /// <summary>
    /// Accepts "Action_N" or "Common_N" with N counted from 1. For example, "Action_3" gives index
    /// 2 and PlayAction(2). Besides "ExtraData", "?" and empty, the string must have at least 7
    /// characters for Substring(0, 7).
    /// </summary>
    public void PlayCharacterAction(string action)
    {
        if (action != "ExtraData" && action != "?" && action != string.Empty)
        {
            if (action.Substring(0, 7) == "Action_")
            {
                string s = action.Substring(7);
                int index = int.Parse(action.Substring(7)) - 1;
                Debug.Log("do action " + index + " " + action + " " + s);
                gameUiController.mainCharacter.PlayAction(index);
            }

            else if (action.Substring(0, 7) == "Common_")
            {
                int index = int.Parse(action.Substring(7)) - 1;
                Debug.Log("do Common " + index);
                gameUiController.mainCharacter.PlayCommon(index);
            }
        }
    }

    /// <summary>
    /// A right answer earns full story and soul points, and a wrong one earns half using integer
    /// division. With qaSoulGet 15 and upSoulPoint 20, the display shows 15 + 15*20/100 = 18 when
    /// right and (15 + 3)/2 = 9 when wrong, while AddSoulPoint gets 15 or 7.
    /// </summary>
    public void GetReward()
    {
        add_Animation.gameObject.SetActive(false);
        int checkPoint = gameUiController.gameInfo.storyProgress;
        Debug.Log("checkPoint " + checkPoint);
        var child = gameUiController.GetComponent<StoryFlowController>();
        var storyInfo = child.GetStoryInfo(checkPoint);

        if (rightAnswer == true)
        {
            // The server is patched only when AddStoryPoint returns true.
            if (pointUiController.AddStoryPoint(storyInfo.qaStoryPointGet))
            {
                netController.PatchPlayerAddStoryPt(storyInfo.qaStoryPointGet);
            }

            pointUiController.AddSoulPoint(storyInfo.qaSoulGet);
            add_Animation.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = (storyInfo.qaSoulGet + storyInfo.qaSoulGet * gameUiController.mainDataObj.GetComponent<CurrencyInfoController>().upSoulPoint / 100).ToString();
            // The server receives 1 for a right answer and 0 for a wrong one.
            netController.PatchQaReward(1);
        }
        else
        {
            if (pointUiController.AddStoryPoint(storyInfo.qaStoryPointGet / 2))
            {
                netController.PatchPlayerAddStoryPt(storyInfo.qaStoryPointGet / 2);
            }

            pointUiController.AddSoulPoint(storyInfo.qaSoulGet / 2);
            add_Animation.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = ((storyInfo.qaSoulGet + (storyInfo.qaSoulGet * gameUiController.mainDataObj.GetComponent<CurrencyInfoController>().upSoulPoint / 100)) / 2).ToString();
            netController.PatchQaReward(0);
        }

        add_Animation.gameObject.SetActive(true);


        // Player data is requested only when the network is reachable and no maintenance is
        // flagged. This object is set as receiptObject first.
        if (Application.internetReachability != NetworkReachability.NotReachable && !GameEventController.Instance.isMaintain)
        {
            gameUiController.netController.receiptObject = this.gameObject;
            gameUiController.netController.GetPlayerdata();
        }
    }

    public void SetChoices(string[] choices, Comment[] creferences)
    {
        // The count is reset and every button hidden, so nothing is left over from the previous
        // player node.
        availableChoices = 0;

        foreach (var i in maxPlayerChoices)
        {
            i.gameObject.SetActive(false);
        }

        if (player_animateText)
        {
            TextAnimator = AnimatePlayerText(choices, creferences);
            StartCoroutine(TextAnimator);
        }
        else
        {
            // choices.Length - 1 requires at least one choice. Each y is startY - i*offsetY -
            // addOffset, and addOffset comes from the previous choice. For example, with startY
            // 100, offsetY 70 and choice 0 tagged "3", choice 1 lands at 100 - 70 - 30 = 0.
            float startY = playerChoiceStartY[choices.Length - 1];
            float offsetY = playerChoiceOffsetY[choices.Length - 1];
            float addOffset = 0f;
            for (int i = 0; i < choices.Length; i++)
            {

                maxPlayerChoices[i].transform.GetChild(0).GetComponent<Text>().text = choices[i];
                maxPlayerChoices[i].gameObject.SetActive(true);
                maxPlayerChoices[i].transform.localPosition = new Vector3(0, startY - (i * offsetY) - addOffset, 0);

                // Choices tagged "3" get a taller 97.6 box and the choiceBgLine background, and
                // the next choice is pushed 30 lower.
                if (creferences[i].extraData == "3")
                {
                    RectTransform rt = maxPlayerChoices[i].GetComponent<RectTransform>();
                    rt.sizeDelta = new Vector2(396f, 97.6f);
                    Image img = maxPlayerChoices[i].GetComponent<Image>();
                    img.sprite = choiceBgLine;
                    addOffset = 30f;
                }
                else
                {
                    RectTransform rt = maxPlayerChoices[i].GetComponent<RectTransform>();
                    rt.sizeDelta = new Vector2(396f, 60f);
                    addOffset = 0f;
                }

                availableChoices++;
            }

            // With navigation on, the first choice gets focus so input starts there.
            if (useNavigation)
            {
                maxPlayerChoices[0].Select();
            }
        }
    }

    void EndDialogue(VD.NodeData data)
    {
        // Handlers are removed before VD.EndDialogue, which makes the next Begin start from a
        // clean subscription.
        VD.OnActionNode -= ActionHandler;
        VD.OnNodeChange -= UpdateUI;
        VD.OnEnd -= EndDialogue;
        if (dialogueContainer != null) dialogueContainer.SetActive(false);
        VD.EndDialogue();
        isAsk = false;

        Debug.LogWarning("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< create_mail " + PlayerPrefs.GetString("create_email", string.Empty));
        // The create_email flag is used once: it is read, deleted and saved. A non-empty value
        // schedules ShowTenSoul after 0.25 s.
        bool createMail = (PlayerPrefs.GetString("create_email", string.Empty) != string.Empty);
        Debug.Log("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< create_mail " + createMail);
        PlayerPrefs.DeleteKey("create_email");
        PlayerPrefs.Save();
        if (createMail)
        {
            Debug.Log(".............................................. createEmail");
            Invoke("ShowTenSoul", 0.25f);
        }

        // The function menu comes back only outside night mode and the game-start state, and only
        // when the groups are not hidden.
        if (NightModeController.Instance.nightMode || MainStateController.Instance.IsGameStart())
        {
            Debug.Log("NightModeController.Instance.nightMode || MainStateController.Instance.IsGameStart()");
        }
        else if (functinMenu != null && gameUiController != null)
        {
            var hideGroupController = gameUiController.GetComponent<HideGroupController>();
            if (hideGroupController.groupHideFlag == false)
            {
                functinMenu.GetComponent<FunctionMenuController>().ShowGroup();
                functinMenu.GetComponent<FunctionMenuController>().EasyPullUpMenu();
            }
        }
        else
        {
            Debug.Log("functinMenu  == null");
        }

        lastCloseTime = DateTime.Now;
        // The soul list and collect game come back only outside night mode, with spLock off and
        // the screen-capture button hidden.
        if (!NightModeController.Instance.nightMode && spLock == false && gameUiController.gameObject.GetComponent<HideGroupController>().screenCapButton.gameObject.activeSelf == false)
        {
            soulListController.ShowForUi();
            MainStateController.Instance.UnlockCollectGame(true);
        }

        gameUiController.mainCharacter.SetInDialogMode(false);

        if (gameUiController.pullUpButton != null)
        {
            gameUiController.pullUpButton.interactable = false;
        }
        // The pull-up button is disabled and re-enabled after 0.42 s by the named Invoke.
        Invoke("InteractablePullUpButton", 0.42f);

        // Follow-up command set elsewhere through PlayerPrefs. It is read here but not deleted.
        // The branches that return skip the Play Memory and wake-tutorial steps below.
        var nextDialogCmd = PlayerPrefs.GetString("Next Dialog Command", string.Empty);
        var delay = PlayerPrefs.GetFloat("Next Delay Dialog", 0);
        if (nextDialogCmd == "ShowStoryToken")
        {
            // A letter popup appears when keepsake does not contain 2. Otherwise the story reward
            // is shown directly.
            if(gameUiController.gameInfo.keepsake.IndexOf(2) < 0) 
            {
                gameUiController.alertPageController.PopUp("Letter Image");
                return;
            }
            else
            {
                gameUiController.ShowStoryReward();
            }
        }
        else if(nextDialogCmd == "ShowStoryReward")
        {
            // A delay of 0 shows the reward at once. Any other value schedules it on
            // gameUiController.
            if (delay == 0)
            {
                gameUiController.ShowStoryReward();
            }
            else
            {
                gameUiController.Invoke("ShowStoryReward", delay);
            }
            return;
        }
        else if(nextDialogCmd == "ShowSpReward")
        {
            gameUiController.ShowSpReward();
            return;
        }

        // In memory playback, a transparent cover blocks input until BackToMemory runs after the
        // same delay value.
        if(PlayerPrefs.HasKey("Play Memory"))
        {
            soulListController.HideForUi(true);
            gameUiController.coverPanel.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            gameUiController.coverPanel.SetActive(true);
            Invoke("BackToMemory", delay);
        }

        // currentDialogue is set by NextDialogue. Finishing this dialogue in night mode starts the
        // wake tutorial.
        if(NightModeController.Instance.nightMode && currentDialogue == "OW_P1_DAY_MODE_01")
        {
            gameUiController.SetWakeTutor();
        }
    }

    public void ShowTenSoul()
    {
        Debug.Log(".............................................. ShowTenSoul");
        CharacterWearCloth.Instance.Reset();
        gameUiController.netController.PatchPlayerdataAppearance();
        gameUiController.soulListController.ShowForUi();
        soulListController.ShowAllSoul();
    }

    private void BackToMemory()
    {
        // Restores the flower setting saved before the memory, removes both memory keys and loads
        // the album scene.
        var oldIsFlower = PlayerPrefs.GetInt("Old Is Flower", 0) == 1;
        Debug.Log("/回憶中交換花與人 ------------------------>              oldIsFlower:" + oldIsFlower);
        PlayerPrefs.SetInt("Is Flower", oldIsFlower? 1: 0);
        PlayerPrefs.DeleteKey("Play Memory");
        PlayerPrefs.DeleteKey("Old Is Flower");
        PlayerPrefs.Save();
        EasyLoading.Instance.ChangeScene("Album Scene");
    }

    public void InteractablePullUpButton()
    {
        gameUiController.pullUpButton.interactable = true;
    }

    public void ResetCloseTime()
    {
        lastCloseTime = System.DateTime.Now;
    }

    void OnDisable()
    {
    }

    bool PreConditions(VIDE_Assign assigned)
    {
        VD.NodeData data = VD.nodeData;
        return false;
    }

    void PostConditions(VD.NodeData data)
    {
        // Paused action nodes keep their text and font as they are.
        if (data.pausedAction) return;

        ReplaceWord(data);

        if (!data.isPlayer)
        {
            // Font size comes as "fs,N" in the comment's extraData. For example, "fs,30" sets size
            // 30. Without "fs", dialogFontSize is used.
            if (data.extraData[data.commentIndex].Contains("fs"))
            {
                int size = this.dialogFontSize;

                string[] values = data.extraData[data.commentIndex].Split(',');
                int.TryParse(values[1], out size);
                NPC_Text.fontSize = size;
            }
            else
            {
                NPC_Text.fontSize = this.dialogFontSize;
            }
        }
    }

    private void ReplaceWord(VD.NodeData data)
    {
        // The index must be inside comments. Only the comment at commentIndex is rewritten.
        if (data.commentIndex >= data.comments.Length) return;
        if (data.comments[data.commentIndex].Contains("[USER_NAME]"))
        {
            string userName = GameInfoController.Instance.gameInfo.storyProgress < 5 ? "主人" : UserInfoController.Instance.userInfo.firstName;
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("[USER_NAME]", userName);
        }

        // Each [..._ID] placeholder is filled by the matching getter on AnswerInfoContoller, and
        // only when the token is present.
        var answer = gameUiController.GetComponent<AnswerInfoContoller>();
        if (data.comments[data.commentIndex].Contains("[food_ID]"))
        {
            string food = answer.GetFood();
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("[food_ID]", food);
        }

        if (data.comments[data.commentIndex].Contains("[style_ID]"))
        {
            string style = answer.GetStyle();
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("[style_ID]", style);
        }

        if (data.comments[data.commentIndex].Contains("[campaign_ID]"))
        {
            string campaign = answer.GetCampaign();
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("[campaign_ID]", campaign);
        }

        if (data.comments[data.commentIndex].Contains("[learn_ID]"))
        {
            string learn = answer.GetLearn();
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("[learn_ID]", learn);
        }

        if (data.comments[data.commentIndex].Contains("[place_ID]"))
        {
            string place = answer.GetPlace();
            data.comments[data.commentIndex] = data.comments[data.commentIndex].Replace("[place_ID]", place);
        }
    }

    void OnLoadedAction()
    {
        VD.OnLoaded -= OnLoadedAction;
    }

    /// <summary>
    /// Only logs the action node ID.
    /// </summary>
    void ActionHandler(int actionNodeID)
    {
        Debug.Log("<<<<<<<<<                       ACTION TRIGGERED: " + actionNodeID);
    }

    bool fastDoNext;
    private bool rightAnswer;

    // Slowly animate player choices
    IEnumerator AnimatePlayerText(string[] choices, Comment[] creferences)
    {
        // Choices appear one after another, each typed word by word and letter by letter.
        animatingText = true;
        float startY = playerChoiceStartY[choices.Length - 1];
        float offsetY = playerChoiceOffsetY[choices.Length - 1];
        float addOffset = 0f;
        for (int i = 0; i < choices.Length; i++)
        {
            maxPlayerChoices[i].gameObject.SetActive(true);
            maxPlayerChoices[i].transform.localPosition = new Vector3(0, startY - (i * offsetY) - addOffset, 0);
            string[] words = choices[i].Split(' ');
            Text txtref = maxPlayerChoices[i].transform.GetChild(0).GetComponent<Text>();
            txtref.text = "";

            if (creferences[i].extraData == "3")
            {
                RectTransform rt = maxPlayerChoices[i].GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(396f, 97.6f);
                Image img = maxPlayerChoices[i].GetComponent<Image>();
                img.sprite = choiceBgLine;
                addOffset = 30f;
            }
            else
            {
                RectTransform rt = maxPlayerChoices[i].GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(396f, 60f);
                addOffset = 0f;
            }

            for (int j = 0; j < words.Length; j++)
            {
                string word = words[j];
                if (j != words.Length - 1) word += " ";

                string previousText = txtref.text;
                // The whole word is added first to measure it. If preferredHeight grows, a newline
                // goes before the word so it is typed on the new line instead of jumping mid-word.
                float lastHeight = txtref.preferredHeight;

                txtref.text += word;
                if (txtref.preferredHeight > lastHeight) previousText += Environment.NewLine;

                for (int k = 0; k < word.Length; k++)
                {
                    txtref.text = previousText + word.Substring(0, k + 1);
                    yield return new WaitForSeconds(player_secsPerLetter);
                }
            }

            // The count grows only when a choice is complete. The full string then replaces the
            // typed text, dropping any inserted newlines.
            availableChoices++;
            txtref.text = choices[i];
            yield return new WaitForSeconds(choiceInterval);
        }

        if (useNavigation) maxPlayerChoices[0].Select();
        animatingText = false;
    }

    // Slowly animate NPC text
    IEnumerator AnimateNPCText(string text, string extraData)
    {
        animatingText = true;
        string[] words = text.Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            if (i != words.Length - 1) word += " ";

            string previousText = NPC_Text.text;
            float lastHeight = NPC_Text.preferredHeight;

            NPC_Text.text += word;
            // The first word is never moved to a new line, since a height change there is the
            // first line itself.
            if (NPC_Text.preferredHeight > lastHeight && i != 0)
            {
                Debug.Log("NewLine " + i + " ");
                previousText += Environment.NewLine;
            }

            for (int j = 0; j < word.Length; j++)
            {
                NPC_Text.text = previousText + word.Substring(0, j + 1);
                yield return new WaitForSeconds(NPC_secsPerLetter);
            }
        }
        animatingText = false;
        // "?" advances straight to the next node. Otherwise waitClickButton starts the
        // auto-advance timer in Update.
        if (extraData == "?")
        {
            Interact(VD.assigned);
        }
        else
        {
            waitClickButton = true;
        }
    }

    void CutTextAnim()
    {
        // Stops the typing coroutine and draws its final state at once, using the same layout
        // rules as SetChoices for player nodes.
        StopCoroutine(TextAnimator);
        if (VD.nodeData.isPlayer)
        {
            float startY = playerChoiceStartY[VD.nodeData.comments.Length - 1];
            float offsetY = playerChoiceOffsetY[VD.nodeData.comments.Length - 1];
            float addOffset = 0f;
            availableChoices = 0;
            for (int i = 0; i < VD.nodeData.comments.Length; i++)
            {
                maxPlayerChoices[i].transform.GetChild(0).GetComponent<Text>().text = VD.nodeData.comments[i];
                maxPlayerChoices[i].gameObject.SetActive(true);
                maxPlayerChoices[i].transform.localPosition = new Vector3(0, startY - (i * offsetY) - addOffset, 0);
                availableChoices++;

                if (VD.nodeData.creferences[i].extraData == "3")
                {
                    RectTransform rt = maxPlayerChoices[i].GetComponent<RectTransform>();
                    rt.sizeDelta = new Vector2(396f, 97.6f);
                    Image img = maxPlayerChoices[i].GetComponent<Image>();
                    img.sprite = choiceBgLine;
                    addOffset = 30f;
                }
                else
                {
                    RectTransform rt = maxPlayerChoices[i].GetComponent<RectTransform>();
                    rt.sizeDelta = new Vector2(396f, 60f);
                    addOffset = 0f;
                }
            }

            if (useNavigation)
            {
                maxPlayerChoices[0].Select();
            }
        }
        else
        {
            // For NPC nodes the full line is shown. waitClickButton and the "?" advance are not
            // set here.
            NPC_Text.text = VD.nodeData.comments[VD.nodeData.commentIndex];
        }

        animatingText = false;
    }

    public void Pause()
    {
        // While paused, CallNext does not advance and OnClickInteract ignores clicks.
        dialoguePaused = true;
    }

    public void Resume()
    {
        dialoguePaused = false;
    }

    private int code;

    public void AddCode(int code)
    {
        // Codes add up. When the total is exactly 2, for example after 1 + 1, the assigned
        // dialogue name is switched.
        this.code += code;

        if (this.code == 2)
        {
            Debug.Log("Hello!");
            var vida = GetComponent<VIDE_Assign>();
            vida.assignedDialogue = "OW_P1_Chapter_1";
        }
    }

    public void NextDialogue(string dialogueName)
    {
        // Stores the name so EndDialogue can compare it with the day-mode dialogue.
        GetComponent<VIDE_Assign>().AssignNew(dialogueName);
        currentDialogue = dialogueName;
        Debug.Log("NextDialogue OK! " + dialogueName);
    }

    public void CharPlayAnimation(int index)
    {
        this.gameUiController.mainCharacter.OnClickPlay(index);
    }

    public void HideDialogueContainer()
    {
        this.dialogueContainer.SetActive(false);
    }

    public void HideNPCContainer()
    {
        // The NPC container and baseBoard are hidden and shown together.
        this.NPC_Container.SetActive(false);
        baseBoard.SetActive(false);
    }

    public void ShowNPCContainer()
    {
        this.NPC_Container.SetActive(true);
        baseBoard.SetActive(true);
    }

    private int hardStartPoint = -1;

    public void GoNextDialogue(int startPoint = -1)
    {
        Debug.Log(".............   GoNextDialogue " + startPoint);
        // Stores the value in hardStartPoint. OnClickInteract then sets it to 13 for the call and
        // resets it to -1.
        hardStartPoint = startPoint;
    }
}
