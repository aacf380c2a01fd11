/*
 * Feeds the to-do scroller from the data controller's tempList and toggles the scroll hint arrows
 * each frame. The list must be rebuilt before ReloadData for new rows to show.
 */
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;
using I2.Loc;
using JalteVia;

public class ToDoListScrollerController : MonoBehaviour, IEnhancedScrollerDelegate {
	public UiController uiController;

	public EnhancedScroller scroller;

	public EnhancedScrollerCellView cellViewPrefab;

	public IconDataController iconDataController;

	public GameObject upArrow;
	public GameObject downArrow;


	// Use this for initialization
	void Start () {
		// Tell our scroller that this script will be its delegate
		scroller.Delegate = this;
		// The delegate must be set first, since ReloadData asks it for counts and cells.
		scroller.ReloadData();
	}

	// Update is called once per frame
	void Update () {
		if (uiController.toDoDataController.tempList.toDoInfos.Count > 0) {
			upArrow.SetActive (scroller.StartDataIndex > 0);
			// With 10 items and rows 3 to 6 visible, both arrows show, and with rows 0 to 9
			// visible neither does.
			downArrow.SetActive (scroller.EndDataIndex < uiController.toDoDataController.tempList.toDoInfos.Count - 1);
		} else {
			upArrow.SetActive (false);
			downArrow.SetActive (false);
		}
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return uiController.toDoDataController.tempList.toDoInfos.Count;
	}

	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex) {

		return 38;
	}

	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		// Views are recycled by the scroller, so SetData must overwrite every field a previous row
		// set.
		ToDoCellView cellView = scroller.GetCellView (cellViewPrefab) as ToDoCellView;

		ToDoInfoList toDoInfoList = uiController.toDoDataController.tempList;
		if (toDoInfoList != null && toDoInfoList.toDoInfos != null) {
			ToDoInfo toDoInfo = toDoInfoList.toDoInfos[dataIndex];
			Image iconImage = null;
			if (iconDataController.iconDic.ContainsKey (toDoInfo.iconId)) {
				iconImage = iconDataController.iconDic [toDoInfo.iconId];
			}
			cellView.SetData (toDoInfo, iconImage);
		}

		return cellView;
	}
}
