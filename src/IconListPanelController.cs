/*
 * Runs the icon picker panel that slides up from the bottom, and the four icon groups inside it.
 * The opener button used sets state. OnClickIcon then uses state to either start a new to-do with
 * the clicked icon or only swap the icon of the entry being edited, and afterwards slides the
 * panel away. Two flags keep tweens from overlapping: locked for the panel slide and lockMove for
 * the group slide, each cleared by an iTween completion callback. SetupUiController must run
 * before OnClickIcon, which reaches the edit panel through it.
 */
using UnityEngine;
using UnityEngine.UI;
using JalteVia;
public class IconListPanelController : MonoBehaviour
{
    /// <summary>
    /// Set by the opener button and read only in OnClickIcon.
    /// </summary>
    public enum State
    {
        NEW_TODO,    //Create new ToDo
        CHANGE_ICON      //Change the Icon
    }

    public bool locked;
    public Button addButton;
    public Button addButtonShown;
    public Button iconSettingButton;
    public GameObject iconListObject;
    /// <summary>
    /// Visible group index, 0 to 3; each step slides iconListObject by 680 units.
    /// </summary>
    public int currentGroup;
    public Text currentGroupText;
    public State state;
    public bool shown;
    public Button leftButton;
    public Button rightButton;

    private UiController uiController;
    private bool lockMove;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetupUiController(UiController uiController)
    {
        this.uiController = uiController;
    }

    public void OnClickAddIconPanelButton()
    {
        state = State.NEW_TODO;
        MovePanelUpDown();
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        // The open-state add button is shown at once, before the slide ends.
        addButtonShown.gameObject.SetActive(true);
    }

    public void OnClickChangeIconPanelButton()
    {
        state = State.CHANGE_ICON;
        MovePanelUpDown();
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    /// <summary>
    /// Toggles on active state. Inactive slides the panel up to y -315; active slides it down to y
    /// -490, where the completion callback deactivates it. Calls made during a slide are dropped.
    /// </summary>
    public void MovePanelUpDown()
    {
        if (!locked)
        {
            locked = true;
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "y", -315, "time", .4f, "onCompleteTarget", gameObject, "onComplete", "UpIconListPanelComplete"));
                // Opening on the first group greys the left button, since nothing lies to its
                // left.
                if (currentGroup == 0)
                {
                    leftButton.gameObject.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f);
                }
            }
            else
            {
                iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "y", -490, "time", .4f, "onCompleteTarget", gameObject, "onComplete", "DownIconListPanelComplete"));
            }
        }
    }

    /// <summary>
    /// The shown state swaps the add button for its open-state twin and shows the icon settings
    /// button.
    /// </summary>
    void UpIconListPanelComplete()
    {
        locked = false;
        shown = true;
        addButtonShown.gameObject.SetActive(true);

        addButton.gameObject.SetActive(false);
        iconSettingButton.gameObject.SetActive(true);
        Debug.Log("UpIconListPanelComplete");
    }

    /// <summary>
    /// Deactivating the panel here is what lets the next MovePanelUpDown slide it up again.
    /// </summary>
    void DownIconListPanelComplete()
    {
        locked = false;
        shown = false;
        addButtonShown.gameObject.SetActive(false);
        gameObject.SetActive(false);

        addButton.gameObject.SetActive(true);
        iconSettingButton.gameObject.SetActive(false);
        Debug.Log("DownIconListPanelComplete");
    }

    /// <summary>
    /// NEW_TODO first resets the edit panel for a new entry, then applies the icon with its
    /// description as the text. CHANGE_ICON keeps the entry's own text.
    /// </summary>
    public void OnClickIcon(Image iconImage)
    {
        switch (state)
        {
            case State.NEW_TODO:
                uiController.editToDoPanel.OnClickAddNewToDoButton();
                uiController.editToDoPanel.SetIconImage(iconImage, false);
                break;
            case State.CHANGE_ICON:
                uiController.editToDoPanel.SetIconImage(iconImage, true);
                break;
        }

        MovePanelUpDown();
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    /// <summary>
    /// The right button is whitened on every press, since moving left leaves a group to the right.
    /// A press during a slide, or at group 0, moves nothing. Example: from group 1 the list moves
    /// 680 right, the text shows 1/4 and the left button greys.
    /// </summary>
    public void OnClickLeftButton()
    {
        rightButton.gameObject.GetComponent<Image>().color = Color.white;
        if (currentGroup > 0 && !lockMove)
        {
            currentGroup--;
            lockMove = true;
            float x = iconListObject.transform.localPosition.x + 680;
            iTween.MoveTo(iconListObject, iTween.Hash("isLocal", true, "x", x, "time", .4f, "onCompleteTarget", gameObject, "onComplete", "UnlockMove"));
            currentGroupText.text = (currentGroup + 1).ToString() + "/4";
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        if (currentGroup == 0)
        {
            leftButton.gameObject.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// Example: from group 2 the list moves 680 left, currentGroup becomes 3, the text shows 4/4
    /// and the right button greys.
    /// </summary>
    public void OnClickRightButton()
    {
        leftButton.gameObject.GetComponent<Image>().color = Color.white;
        if (currentGroup < 3 && !lockMove)
        {
            currentGroup++;
            lockMove = true;
            float x = iconListObject.transform.localPosition.x - 680;
            iTween.MoveTo(iconListObject, iTween.Hash("isLocal", true, "x", x, "time", .4f, "onCompleteTarget", gameObject, "onComplete", "UnlockMove"));
            currentGroupText.text = (currentGroup + 1).ToString() + "/4";
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            if (currentGroup == 3)
            {
                rightButton.gameObject.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f);
            }
        }
    }

    /// <summary>
    /// iTween calls this when the group slide ends, allowing the next step.
    /// </summary>
    public void UnlockMove()
    {
        lockMove = false;
    }
}
