/*
 * One row of the ringtone list. SetData pulls the RingtoneInfo for its data index from the shared
 * ringtone data controller, and a click previews that sound, records it as the panel's pending
 * choice and redraws the visible rows so the highlight moves.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using OWAlarm;

public class RingtoneCellView : EnhancedScrollerCellView
{
    public Text nameText;
    private RingtoneInfo ringtoneInfo;
    public Image selectMark;
    public int myDataIndex;
    public Image selected;
    
	void Start () {
	}

    void Update()
    {

    }

    public void SetData(int dataIndex)
    {
        myDataIndex = dataIndex;
        ringtoneInfo = UiController.Instance.ringtoneDataController.GetRingtoneInfo(dataIndex);
        RefreshCellView();
    }

    public void OnClickRingtoneButton()
    {
        UiController uiController = UiController.Instance;
        uiController.ringtonePanelController.SetAudio(ringtoneInfo.file);
        // The index stored here is what RefreshCellView compares against, so the refresh that
        // follows makes this row the highlighted one.
        uiController.ringtonePanelController.SetRingtoneData(ringtoneInfo.file, myDataIndex, ringtoneInfo.name);
        uiController.RingtoneScrollViewRefresh();
        ZenriNex.ButtonSoundController.Instance.PlayOn();
		Debug.Log ("clicked!");
    }
    
    public override void RefreshCellView()
	{
        if (ringtoneInfo != null)
        {
            // set the UI text
            nameText.text = ringtoneInfo.name;
        }
        else
        {
        }
        UiController uiController = UiController.Instance;
        // A row is highlighted when its data index equals either the ringtone panel's pending
        // index or the alarm data controller's lastNotificationId.
        if (uiController.ringtonePanelController.index == myDataIndex || uiController.alarmDataController.lastNotificationId==myDataIndex)
        {
            selected.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            selectMark.gameObject.SetActive(true);
        }
        else
        {
            selected.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            selectMark.gameObject.SetActive(false);
        }
	}
}
