/*
 * Binds the alarm list scroller to the alarm data controller. The cell count is the number of
 * stored alarms, every row is 60 units tall, and each recycled SceneAlarmCellView receives the
 * AlarmInfo at its data index. ReloadData and Refresh are shortcuts for a full rebuild and for
 * redrawing only the visible cells.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class SceneAlarmScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller scroller;
    public EnhancedScrollerCellView cellViewPrefab;
    public OWAlarm.UiController uiController;
    void Start()
    {
        scroller.Delegate = this;
        scroller.ReloadData();
    }

    void Update()
    {

    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return uiController.alarmDataController.GetInfosCount();
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 60f;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        SceneAlarmCellView cellView = scroller.GetCellView(cellViewPrefab) as SceneAlarmCellView;
        cellView.SetData(uiController.alarmDataController.GetAlarmInfo(dataIndex));
        return cellView;
    }


    public void ReloadData()
    {
        scroller.ReloadData();
    }

    public void Refresh()
    {
        scroller.RefreshActiveCellViews();
    }

}
