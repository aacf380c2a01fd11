using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The month grid: six weeks of day cells from the Sunday before the 1st. A cell is a clone of
/// dayCellPrefab (Button, DayCellInfo, DragAndDropCell) with the children "Day" (Text), "ToDo"
/// (shown when the day has open to-dos) and "Period" (Image in the period colours).
/// </summary>
public class Calendar : MonoBehaviour
{
    public GameObject dayCellPrefab;
    public Transform dayCellHolder;

    /// <summary>
    /// Days from one period start to the next, used to show the expected period.
    /// </summary>
    const int PERIOD_CYCLE_DAYS = 28;

    public DateTime SelectedDate { get; private set; }

    private JalteVia.UiController uiController;
    private DateTime shownMonth;
    private List<DayCellInfo> dayCells = new List<DayCellInfo>();

    /// <summary>
    /// Runs after every Awake, so the UiController has all its panels by the first selection.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < 42; i++)
        {
            GameObject cell = Instantiate(dayCellPrefab, dayCellHolder);
            cell.SetActive(true);
            DayCellInfo info = cell.GetComponent<DayCellInfo>();
            cell.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                OnClickDay(info.dateTime.Day);
            });
            dayCells.Add(info);
        }

        SelectedDate = DateTime.Now.Date;
        ShowMonth(SelectedDate);
        uiController.SetToDoDateText();
    }

    public void SetupUiController(JalteVia.UiController uiController)
    {
        this.uiController = uiController;
    }

    /// <summary>
    /// Selects a day of the month on show, as tapping its cell does.
    /// </summary>
    public void OnClickDay(int day)
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        SelectedDate = new DateTime(shownMonth.Year, shownMonth.Month, day);
        uiController.SetToDoDateText();
    }

    public void OnClickNextMonth()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        ShowMonth(shownMonth.AddMonths(1));
    }

    public void OnClickPrevMonth()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        ShowMonth(shownMonth.AddMonths(-1));
    }

    void ShowMonth(DateTime date)
    {
        shownMonth = new DateTime(date.Year, date.Month, 1);
        uiController.calendarController.SetDate(shownMonth);
        UpdateDayPanel();
    }

    /// <summary>
    /// Dates the cells and marks them. Cells outside the month stay blank and take no taps or
    /// drops.
    /// </summary>
    public void UpdateDayPanel()
    {
        MenstruationDataController menstruation = uiController.menstruationDataController;
        DateTime expectStart = DateTime.MaxValue;
        DateTime expectEnd = DateTime.MinValue;
        // With the preview setting on, the next period is expected one cycle after the latest
        // start and as long as that one. lastDate 0 means no period is recorded.
        MenstruationInfo last = null;
        if (menstruation.lastDate > 0 && PlayerPrefs.GetInt("MenstruatPerview", 1) == 1)
        {
            last = menstruation.FindInfo(new DateTime(menstruation.lastDate));
        }
        if (last != null)
        {
            expectStart = new DateTime(last.startDate).AddDays(PERIOD_CYCLE_DAYS);
            expectEnd = expectStart.AddTicks(last.endDate - last.startDate);
        }

        DateTime day = shownMonth.AddDays(-(int)shownMonth.DayOfWeek);
        foreach (DayCellInfo cell in dayCells)
        {
            bool inMonth = day.Month == shownMonth.Month;
            cell.dateTime = day;
            cell.GetComponent<Button>().interactable = inMonth;
            cell.GetComponent<DragAndDropCell>().enabled = inMonth;
            cell.transform.Find("Day").GetComponent<Text>().text = inMonth ? day.Day.ToString() : string.Empty;
            cell.transform.Find("ToDo").gameObject.SetActive(inMonth && HasToDo(day));

            Image period = cell.transform.Find("Period").GetComponent<Image>();
            bool inPeriod = menstruation.CheckIn(day);
            bool expected = day >= expectStart && day <= expectEnd;
            period.gameObject.SetActive(inMonth && (inPeriod || expected));
            period.color = inPeriod ? menstruation.mDayColor : menstruation.expectMDayColor;

            day = day.AddDays(1);
        }
    }

    bool HasToDo(DateTime day)
    {
        ToDoInfoList list = uiController.toDoDataController.GetToDoInfoListByKey(day.Ticks);
        if (list != null)
        {
            foreach (ToDoInfo toDoInfo in list.toDoInfos)
            {
                if (toDoInfo.CanShow())
                {
                    return true;
                }
            }
        }
        return false;
    }
}
