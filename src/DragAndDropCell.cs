using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI; //Should have reference to UnityEngine.UI
using JalteVia;


/// <summary> 
/// Script for cell in drag and drop list. Should be attached to parent component for any item!
/// </summary>
[RequireComponent(typeof(Image))]
public class DragAndDropCell : MonoBehaviour, IDropHandler
{
    /// <summary>
    /// Class for transferring information about drop event
    /// </summary>
    public class DropEventDescriptor
    {
        public TriggerType triggerType;    // action, which trigger dop event
        public DragAndDropCell sourceCell; // From
        public DragAndDropCell destinationCell;  // To
        public DragAndDropItem item; // State
        public bool permission; // Can be changeed in handler, will be used in subsequent processes
    };

    /// <summary>
    /// Cell type
    /// </summary>
    public enum CellType
    {
        Swap, DropOnly, DragOnly
    };
    /// <summary>
    /// Cell evnet type
    /// </summary>
    public enum TriggerType
    {
        DropRequest, DropEventEnd, ItemAdded, ItemWillBeDestroyed
    };
    [Tooltip("Functional type of this cell")]
    public CellType cellType;
    [Tooltip("This cell has unlimited amount of items")]
    public bool unlimitedSource;
    /// <summary>
    /// Curren item in this cell (item may be null)
    /// </summary>
    private DragAndDropItem myDadItem;
    [Tooltip("Sprite color for empty cell")]
    public Color empty;
    [Tooltip("Sprite color for filled cell")]
    public Color full;

    /// <summary>
    /// Subscribe for item events
    /// </summary>
    void OnEnable()
    {
        DragAndDropItem.OnItemDragStartEvent += OnAnyItemDragStart;
        DragAndDropItem.OnItemDragEndEvent += OnAnyItemDragEnd;

        // Children may have changed while disabled, so the cached item and background colour are
        // refreshed on enable.
        UpdateMyItem();
        UpdateBackgroundState();
    }
    /// <summary>
    /// Unsubscribing from item events
    /// </summary>
    void OnDisable()
    {
        // These events are static and outlive this cell. Without unsubscribing, a disabled cell
        // would still be called.
        DragAndDropItem.OnItemDragStartEvent -= OnAnyItemDragStart;
        DragAndDropItem.OnItemDragEndEvent -= OnAnyItemDragEnd;

        StopAllCoroutines();
    }
    /// <summary>
    /// Item event proceccing: Item may be started to drag.
    /// </summary>
    /// <param name="item">Item</param>
    void OnAnyItemDragStart(DragAndDropItem item)
    {
        UpdateMyItem();
        if (myDadItem != null)
        {
            if (myDadItem == item)
            {
                if (cellType == CellType.DropOnly)
                DragAndDropItem.icon.SetActive(false); //for drop only item, this trick revert icon to original position
            }
        }
    }
    /// <summary>
    /// Item event proceccing: Item may be droped
    /// </summary>
    /// <param name="item">Item</param>
    void OnAnyItemDragEnd(DragAndDropItem item)
    {
        UpdateMyItem();
        if (myDadItem != null)
        {
            // After any drag ends, raycasts are re-enabled on the held item so it can receive
            // pointer events again.
            myDadItem.MakeRaycast(true);
        }
        UpdateBackgroundState();
    }
    /// <summary>
    /// For item transferring. Should be attached to cell (parent for item)
    /// </summary>
    /// <param name="data">EventSystem can handle drag&drop events</param>
    public void OnDrop(PointerEventData data)
    {

        Debug.Log("On Drop");

        // The drop is handled only while a drag icon exists.
        if (DragAndDropItem.icon != null)
        {
            DragAndDropItem draggedItem = DragAndDropItem.draggedItem;

            // The drop target must carry a DayCellInfo. Only its date part is used, so every drop
            // onto the same day maps to one key.
            System.DateTime dateTime = GetComponent<DayCellInfo>().dateTime.Date;
            IconInfo iconInfo = draggedItem.GetComponent<IconInfo>();

            //새로운 정보를 만들어줍니다.
            ToDoInfo newToDoInfo = new ToDoInfo();
            // The key is the tick count of that day's midnight. Two icons dropped on the same day
            // share one key and land in one list.
            long ticks = dateTime.Ticks;
            newToDoInfo.ticks = ticks;
            newToDoInfo.iconGroup = iconInfo.group;
            newToDoInfo.iconId = iconInfo.id;
            newToDoInfo.content = iconInfo.description;

            //ToDoInfo의 조건
            UiController uiCon = UiController.Instance;
            ToDoDataController toDoDataController = uiCon.toDoDataController;
            System.Collections.Generic.Dictionary<long, ToDoInfoList> dic = toDoDataController.toDoDic;

            // An existing list is appended to. Nothing checks for duplicates, so dropping the same
            // icon twice stores two entries.
            if (dic.ContainsKey(ticks))
            {
                Debug.Log("1 ContainsKey + " + ticks);
                //이미 컨테이너가 만들어진 경우
                ToDoInfoList resultList = dic[ticks];
                resultList.toDoInfos.Add(newToDoInfo);
            }
            else
            {
                Debug.Log("2 New");
                //컨테이너를 만들어줍니다.
                ToDoInfoList infoList = new ToDoInfoList();
                infoList.toDoInfos.Add(newToDoInfo);
                dic.Add(ticks, infoList);

                // The controller's current list is re-pointed only when a new list is created for
                // the day.
                toDoDataController.SetCurrentToDoInfoListByKey(ticks);
            }



            System.DateTime selectedDate = uiCon.calendar.SelectedDate.Date;
            Debug.Log("Select DateTime " + selectedDate.ToString() + " " + dateTime.ToString());
            //바뀐 날짜 기준으로 정보를 업데이트 해줍니다.
            if (selectedDate.Ticks == dateTime.Date.Ticks)
            {
                Debug.Log("Select DateTime OK ");
                // 두개가 같다면 스크롤러 까지도 업데이트를 해줍니다.
                toDoDataController.RenewTempList();
                uiCon.ReloadScrollerData();
            }
            else
            {
                //달력과 연결된 버튼 정보만 업데이트 해줍니다.
                uiCon.UpdateDayPanel();
            }


            //정보 저장
            toDoDataController.SaveAll();
        }
    }
    /// <summary>
    /// Change background color. State determined of containing item presence.
    /// </summary>
    public void UpdateBackgroundState()
    {
        Image backgroundImage = GetComponent<Image>();
        if (backgroundImage != null)
        {
            backgroundImage.color = (myDadItem != null) ? full : empty;
        }
    }
    /// <summary>
    /// Update link to component of containing item
    /// </summary>
    public void UpdateMyItem()
    {
        myDadItem = GetComponentInChildren<DragAndDropItem>();
    }
    /// <summary>
    /// Get item from cell
    /// </summary>
    /// <returns></returns>
    public DragAndDropItem GetItem()
    {
        return myDadItem;
    }
}
