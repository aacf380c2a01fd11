/*
 * Animates the main function menu up and down and lays out the surrounding HUD groups for day,
 * night and start-up. Animated moves use iTween, and instant ones write localPosition directly.
 * ResetPosition, run from Awake, caches each group's resting position. The animated day/night and
 * group moves snap objects to offsets from that cache before tweening, while the Fast and Easy
 * paths shift from wherever an object currently is. The pull and push paths share three flags:
 * isUp, lockMenuMove and moveUp. A move sets lockMenuMove, and OnCompleteMoveMenu or a delayed
 * SetUnlockMenuMove clears it.
 */
using UnityEngine;

public class FunctionMenuController : MonoBehaviour
{
    private static FunctionMenuController s_Instance = null;
    /// <summary>
    /// Returns the cached component, first searching the scene and then creating a new GameObject
    /// that carries one when none is found.
    /// </summary>
    public static FunctionMenuController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(FunctionMenuController)) as FunctionMenuController;
                if (s_Instance == null)
                {
                    GameObject container = new GameObject("FunctionMenuController");
                    s_Instance = container.AddComponent<FunctionMenuController>();
                }
            }
            return s_Instance;
        }
    }

    public GameObject DialogueObj;
    public GameObject stoneShopPanel;

    /// <summary>
    /// PullUpMenu acts only while this is false; pushDownMenu and both Easy methods act only while
    /// it is true.
    /// </summary>
    public bool isUp;

    public GameObject menuUpButton;
    public GameObject menuDownButton;

    public GameObject buttonGroup1;
    public GameObject buttonGroup2;
    public GameObject pointGroup;
    public GameObject wakeUpButton;
    public GameObject leftDownImage;
    public GameObject timeTipsGroup;
    public GameObject mainInfoGroup;
    
    public UnityEngine.UI.Button hideGroupButton;

    public GameObject fortuneStick;
    public UnityEngine.UI.Button fortuneRealButton;

    public OWMainGame.GameUiController gameUiController;

    public GameObject coverImage;

    public SoulListController soulListController;

    public GameObject currentBar;

    public UnityEngine.UI.Text soulText;
    public UnityEngine.UI.Text GuardText;
    public UnityEngine.UI.Text stoneText;

    private Vector3 basePosition;
    private Vector3 targetPostion;

    private Vector3 wakeUpPosition;
    private Vector3 fortuneStickPosition;

    private Vector3 pointGroupPostion;
    private Vector3 leftDownPosition;

    private Vector3 group1Position;
    private Vector3 group2Position;

    /// <summary>
    /// Set while a menu move is running, or for 0.5 s after a day, night or start-show switch.
    /// While it is set, PullUpMenu and the Easy methods ignore calls.
    /// </summary>
    public bool lockMenuMove;

    public bool[] hideStarList;

    /// <summary>
    /// Records the direction of the last menu move, so OnCompleteMoveMenu re-enables
    /// hideGroupButton only after a downward move.
    /// </summary>
    private bool moveUp;

    public void ResetPosition()
    {
        // These cached positions act as anchors for SetToNight, SetToDay, ShowGroup and
        // MoveOutWakeUpButton. Calling this while groups are displaced makes the displaced spots
        // the new anchors.
        basePosition = this.transform.localPosition;
        Debug.Log("Position  : " + this.gameObject.transform.localPosition);
        // Only the raised y is fixed; x and z keep the resting values.
        targetPostion = new Vector3(basePosition.x, -257.3f, basePosition.z);

        wakeUpPosition = wakeUpButton.transform.localPosition;
        fortuneStickPosition = fortuneStick.transform.localPosition;
        pointGroupPostion = pointGroup.transform.localPosition;
        leftDownPosition = leftDownImage.transform.localPosition;

        group1Position = buttonGroup1.transform.localPosition;
        group2Position = buttonGroup2.transform.localPosition;
    }

    private void Awake()
    {
        ResetPosition();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool IsActive()
    {
        return isUp || lockMenuMove;
    }

    public void PullUpMenu()
    {
        // update info
        soulText.text = CurrencyInfoController.Instance.currencyInfo.soulPoint.ToString();
        GuardText.text = CurrencyInfoController.Instance.currencyInfo.guardianPoint.ToString();
        stoneText.text = CurrencyInfoController.Instance.currencyInfo.stone.ToString();

        // The soul-list hide and the button sound run on every press, even when the guard below
        // rejects the pull.
        gameUiController.soulListController.HideForUi(true);


        Debug.Log("Position after pressing : " + this.gameObject.transform.localPosition);

        ZenriNex.ButtonSoundController.Instance.PlayOn();

        if (isUp == false && lockMenuMove == false)
        {
            if (!DialogueObj.activeSelf)
            {

                menuUpButton.SetActive(false);
                menuDownButton.gameObject.SetActive(true);

                // The menu tweens to the raised y of -257.3 and the fortune stick to local y 100,
                // both over 0.4 s. The stick's completion message goes to the stick object rather
                // than to this component.
                float endY = targetPostion.y;
                isUp = true;

                // movimentação do menu principal
                iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", endY
                    , "time", 0.4f, "onComplete", "OnCompleteMoveMenu", "onCompleteTarget", this.gameObject));

                iTween.MoveTo(fortuneStick, iTween.Hash("isLocal", true, "y", 100f
                    , "time", 0.4f, "onComplete", "OnCompleteMoveMenu", "onCompleteTarget", fortuneStick));

                currentBar.SetActive(true);

                fortuneRealButton.gameObject.SetActive(true);

                // The groups slide relative to their current x, group 1 right by 160 and group 2
                // left by 300. pushDownMenu applies the opposite offsets.
                buttonGroup1.GetComponent<UiMoveController>().MoveRight(160f);
                buttonGroup2.GetComponent<UiMoveController>().MoveLeft(300f);

                // The cover is enabled fully transparent while the menu moves, and
                // OnCompleteMoveMenu disables it.
                coverImage.SetActive(true);
                coverImage.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);

                soulListController.HideForUi(false);

                lockMenuMove = true;

                hideGroupButton.interactable = false;

                moveUp = true;

                Debug.Log("Position after pressing : " + this.gameObject.transform.localPosition);
            }
        }
    }

    // move menu 狀態
    public void OnCompleteMoveMenu()
    {
        coverImage.SetActive(false);
        // Alpha is set back to opaque, so a later plain SetActive(true), as in SetToStartShow,
        // shows the cover visibly.
        coverImage.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
        // update info again
        soulText.text = CurrencyInfoController.Instance.currencyInfo.soulPoint.ToString();
        GuardText.text = CurrencyInfoController.Instance.currencyInfo.guardianPoint.ToString();
        stoneText.text = CurrencyInfoController.Instance.currencyInfo.stone.ToString();
        
        lockMenuMove = false;

        // After a pull-up, the hide-group button stays disabled until a push-down completes.
        if(!moveUp)
            hideGroupButton.interactable = true;
    }
    
    public void UpdateCurrencyInfo()
    {
        soulText.text = CurrencyInfoController.Instance.currencyInfo.soulPoint.ToString();
        GuardText.text = CurrencyInfoController.Instance.currencyInfo.guardianPoint.ToString();
        stoneText.text = CurrencyInfoController.Instance.currencyInfo.stone.ToString();
    }

    // 推出menu 狀態
    public void pushDownMenu()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();

        // Unlike PullUpMenu, this does not check lockMenuMove, so it can start while a pull is
        // still animating.
        if (isUp)
        {
            gameUiController.soulListController.ShowForUi();

            menuUpButton.SetActive(true);
            menuDownButton.SetActive(false);

            float endY = basePosition.y;

            isUp = false;

            iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", endY
                , "time", 0.4f, "onComplete", "OnCompleteMoveMenu", "onCompleteTarget", this.gameObject));

            iTween.MoveTo(fortuneStick, iTween.Hash("isLocal", true, "y", fortuneStickPosition.y
                , "time", 0.4f, "onComplete", "OnCompleteMoveMenu", "onCompleteTarget", fortuneStick));

            currentBar.SetActive(false);

            fortuneRealButton.gameObject.SetActive(false);

            buttonGroup1.GetComponent<UiMoveController>().MoveLeft(160f);
            buttonGroup2.GetComponent<UiMoveController>().MoveRight(300f);

            coverImage.SetActive(true);
            coverImage.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);

            soulListController.ShowForUi();

            lockMenuMove = true;

            // hideGroupButton is not touched here; clearing moveUp lets OnCompleteMoveMenu
            // re-enable it when this move ends.
            moveUp = false;
        }
    }

    public void EasyPullUpMenu()
    {
        Debug.Log("EasyPullUpMenu()");
        // Works only when the menu is already raised. It lifts the menu a further 291 from its
        // current y, for example from -257.3 to 33.7, and EasyPushDownMenu lowers it by the same
        // amount. Neither method changes isUp.
        if (isUp == true && lockMenuMove == false)
        {
            lockMenuMove = true;
            
            float endY = this.gameObject.transform.localPosition.y + 291f;
            
            // movimentação do menu principal
            iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", endY
                , "time", 0.4f, "onComplete", "OnCompleteMoveMenu", "onCompleteTarget", this.gameObject));


            
            coverImage.SetActive(true);
            coverImage.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);

            hideGroupButton.interactable = false;

            moveUp = true;
        }
    }

    public void EasyPushDownMenu()
    {
        if (isUp == true && lockMenuMove == false)
        {
            lockMenuMove = true;

            float endY = this.gameObject.transform.localPosition.y - 291f;

            // movimentação do menu principal
            iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", endY
                , "time", 0.4f, "onComplete", "OnCompleteMoveMenu", "onCompleteTarget", this.gameObject));

            coverImage.SetActive(true);
            coverImage.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);

            moveUp = false;
        }
    }

    public void SetToNight()
    {
        lockMenuMove = true;
        // The lock lifts after 0.5 s, just past the 0.4 s tweens, because these moves use no
        // completion callback.
        Invoke("SetUnlockMenuMove", 0.5f);
        Debug.Log("SetToNight() .............. " + this.name);

        // Groups are snapped to their cached x and then tweened, so their end points are fixed
        // offsets from the cache. The menu (down 100) and timeTipsGroup (right 400) move relative
        // to their current spots instead.
        MoveTo(buttonGroup1, group1Position, group1Position.x, group1Position.x + 260f);
        MoveTo(buttonGroup2, group2Position, group2Position.x, group2Position.x - 300f);

        float endY = this.gameObject.transform.localPosition.y - 100f;
        iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", endY
                , "time", 0.4f));

        MoveTo(pointGroup, pointGroupPostion, pointGroupPostion.x, pointGroupPostion.x - 300f);
        MoveTo(wakeUpButton, wakeUpPosition, wakeUpPosition.x, wakeUpPosition.x - 245f);
        MoveTo(leftDownImage, leftDownPosition, leftDownPosition.x, leftDownPosition.x - 300f);
        MoveRight(timeTipsGroup, 400f);
    }

    public void FastSetToNight()
    {
        Debug.Log("FastSetToNight() .............. " + this.name);

        // Instant version of SetToNight with no lock. Most end points match the animated version,
        // but leftDownImage nets cached x - 100 (-300 then +200).
        buttonGroup1.transform.localPosition = group1Position + new Vector3(260f, 0f, 0f);
        buttonGroup2.transform.localPosition = group2Position + new Vector3(-300f, 0f, 0f);

        this.transform.localPosition += new Vector3(0f, -100f, 0f);

        pointGroup.transform.localPosition = pointGroupPostion + new Vector3(-300f, 0f, 0f);
        wakeUpButton.transform.localPosition = wakeUpPosition + new Vector3(-245f, 0f, 0f);
        leftDownImage.transform.localPosition = leftDownPosition + new Vector3(-300f, 0f, 0f);
        leftDownImage.transform.localPosition += new Vector3(200f, 0f, 0f);
        timeTipsGroup.transform.localPosition += new Vector3(400f, 0f, 0f);
    }


    public void SetToDay()
    {
        lockMenuMove = true;
        Invoke("SetUnlockMenuMove", 0.5f);
        Debug.Log("SetToDay() ..................................... " + this.name);
        // Each element snaps to an offset start and tweens back to its cached x: group 1 from
        // +160, group 2 from -300, the point group from -200 and the left image from -300.
        // wakeUpButton is not moved.
        MoveTo(buttonGroup1, group1Position, group1Position.x + 160f, group1Position.x);
        MoveTo(buttonGroup2, group2Position, group2Position.x - 300f, group2Position.x);

        float endY = this.gameObject.transform.localPosition.y + 100f;
        iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", endY
                , "time", 0.4f));

        MoveTo(pointGroup, pointGroupPostion, pointGroupPostion.x - 200f, pointGroupPostion.x);
        MoveTo(leftDownImage, leftDownPosition, leftDownPosition.x - 300f, leftDownPosition.x);
        MoveLeft(timeTipsGroup, 400f);
    }

    /*** 初始佈頣 ***/
    public void SetToStartHide()
    {
        // Instant shifts relative to current positions. SetToStartShow applies each of these
        // offsets negated, moving the menu by tween, so calling the two in turn returns every
        // element to where it began.
        FastMoveX(buttonGroup1, 160f);
        FastMoveX(buttonGroup2, -300f);

        FastMoveY(this.gameObject, -100f);

        FastMoveX(pointGroup, -250f);
        FastMoveX(leftDownImage, -200f);
        FastMoveX(timeTipsGroup, 400f);
        FastMoveX(mainInfoGroup, 400f);
    }

    public void SetTo5MinWakeUp()
    {
        // The menu, point group, left image and tips get the negatives of SetToStartHide's
        // offsets. The wake-up button moves right 245, and mainInfoGroup gets a zero offset.
        FastMoveX(buttonGroup1, -160f);
        FastMoveX(buttonGroup2, -300f);

        FastMoveX(wakeUpButton, 245f);

        FastMoveY(this.gameObject, 100f);

        FastMoveX(pointGroup, 250f);
        FastMoveX(leftDownImage, 200f);
        FastMoveX(timeTipsGroup, -400f);
        FastMoveX(mainInfoGroup, 0f);
    }

    public void SetToStartShow()
    {
        lockMenuMove = true;
        Invoke("SetUnlockMenuMove", 0.5f);

        FastMoveX(buttonGroup1, -160f);
        FastMoveX(buttonGroup2, 300f);


        float endY = this.gameObject.transform.localPosition.y + 100f;
        iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", endY, "time", 0.4f
            , "onCompleteTarget", this.gameObject, "onComplete", "OnCompleteSetStart"));

        FastMoveX(pointGroup, 250f);

        FastMoveX(leftDownImage, 200f);

        FastMoveX(timeTipsGroup, -400f);
        FastMoveX(mainInfoGroup, -400f);

        // The cover keeps whatever alpha it last had and is hidden in OnCompleteSetStart once the
        // menu tween ends.
        coverImage.SetActive(true);
    }

    public void OnCompleteSetStart()
    {
        coverImage.SetActive(false);
        gameUiController.RecallDialogueInStart();
    }

    public void MoveTo(GameObject go, Vector3 _v3, float startX, float endX)
    {
        // Keeps the cached y and z, snaps the object to startX and tweens only x to endX over 0.4
        // s.
        Vector3 v3 = _v3;
        v3.x = startX;

        go.transform.localPosition = v3;
        iTween.MoveTo(go, iTween.Hash("isLocal", true, "x", endX, "time", 0.4f));
    }

    public void MoveRight(GameObject go, float distance)
    {
        // The end point is measured from the position at call time, so a call made during another
        // tween offsets from a partly moved position.
        float endX = go.transform.localPosition.x + distance;
        iTween.MoveTo(go, iTween.Hash("isLocal", true, "x", endX, "time", 0.4f));
    }

    public void MoveLeft(GameObject go, float distance)
    {
        float endX = go.transform.localPosition.x - distance;
        iTween.MoveTo(go, iTween.Hash("isLocal", true, "x", endX, "time", 0.4f));
    }

    private void FastMoveX(GameObject go, float x)
    {
        Vector3 v3 = go.transform.localPosition;
        v3.x += x;
        go.transform.localPosition = v3;
    }

    private void FastMoveY(GameObject go, float y)
    {
        Vector3 v3 = go.transform.localPosition;
        v3.y += y;
        go.transform.localPosition = v3;
    }

    public void MoveOutWakeUpButton()
    {
        Debug.Log("MoveOutWakeUpButton");
        MoveTo(wakeUpButton, wakeUpPosition, wakeUpPosition.x, wakeUpPosition.x + 245f);
    }

    public void ShowGroup()
    {
        Debug.Log("Show Button!");
        MoveTo(buttonGroup1, group1Position, group1Position.x + 160f, group1Position.x);
        MoveTo(buttonGroup2, group2Position, group2Position.x - 300f, group2Position.x);
    }

    public void SetLockMenuMove()
    {
        lockMenuMove = true;
    }

    public void SetUnlockMenuMove()
    {
        lockMenuMove = false;
    }

    public void OnClickCurreny()
    {
        // pushDownMenu does nothing when the menu is already down, but the soul list is hidden
        // either way.
        pushDownMenu();
        soulListController.HideForUi(true);
        
        gameUiController.netController.ShowNetMsg("連接伺服器中", false, 0, false);
        gameUiController.netController.receiptObject = gameUiController.gameObject;

        // The buy state is set and the receipt object assigned before GetStoreStoneAll sends the
        // request.
        MainStateController.Instance.SetBuyState();
        MainStateController.Instance.UnlockCollectGame(false);

        gameUiController.netController.GetStoreStoneAll();
    }
};
