using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using ValdeZo;
using I2.Loc;

public class MemoScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public UiController uiController;
	public EnhancedScroller scroller;
	public EnhancedScrollerCellView cellViewPrefab;
	public EnhancedScrollerCellView spLineViewPrefab;
	public MemoDataController memoDataController;
	public Button trashButton;

	public GameObject addButton;
	public bool editMode;
	public Text editText;
	public Button editButton;
	// Use this for initialization
	void Start()
	{
		if (GetNumberOfCells(scroller) > 0)
		{
			addButton.SetActive(false);
		}
		else
		{
			addButton.SetActive(true);
		}
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		scroller.Delegate = this;
		scroller.ReloadData();
	}

	// Update is called once per frame
	void Update()
	{

	}

	#region EnhancedScroller Handlers

	/// <summary>
	/// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
	/// </summary>
	/// <param name="scroller">The scroller that is asking for the cell count</param>
	/// <returns>The number of cells</returns>
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return memoDataController.showSpMemoInfoItems.Count;
	}

	/// <summary>
	/// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have to be uniform.
	/// </summary>
	/// <param name="scroller">The scroller that is requesting the size</param>
	/// <param name="dataIndex">The index of the cell that the scroller is requesting</param>
	/// <returns>The size of the cell</returns>
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		// Header rows are 40 high and memo rows are 84.
		ShowSpMemoInfoItem item = memoDataController.showSpMemoInfoItems[dataIndex];
		int height = 84;
		if (item.code != 0)
		{
			height = 40;
		}

		return height;
	}

	/// <summary>
	/// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list. Some examples of this would be headers, footers, and other grouping cells.
	/// </summary>
	/// <param name="scroller">The scroller requesting the cell</param>
	/// <param name="dataIndex">The index of the cell that the scroller is requesting</param>
	/// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
	/// <returns>The cell for the scroller to use</returns>
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		var cellView = scroller.GetCellView(cellViewPrefab) as MemoCellView;
		ShowSpMemoInfoItem item = memoDataController.showSpMemoInfoItems[dataIndex];
		if (item == null)
		{
			Debug.Log("Error null item");
		}
		if (item.code == 0)
		{
			// some examples of getting data and setting the cell based on the data.
			if (item.memoInfo != null)
			{
				cellView.SetData(item.memoInfo);
			}
		}
		else
		{
			// Header rows clear the memo reference, so that cell shows only its label.
			item.memoInfo = null;
			cellView.SetData(item.memoInfo);
			cellView.SetData(item.label);
		}

		// return the cell to the scroller
		return cellView;
	}
	#endregion

	public void SetAddButton()
	{
		if (GetNumberOfCells(scroller) > 0)
		{
			addButton.SetActive(false);
			editButton.gameObject.SetActive(true);
		}
		else
		{
			addButton.SetActive(true);
			editButton.gameObject.SetActive(false);
		}
		Debug.Log("Add Button reseted!");
	}

	/// <summary>
	/// Images load only when a cell turns visible, so recycled cells off screen do no loading.
	/// </summary>
	void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
		MemoCellView itemView = cellView as MemoCellView;
		if (cellView.active)
		{
			itemView.LoadImage();
		}
	}

	/// <summary>
	/// Going into edit mode clears every mark first; leaving it hides the trash button.
	/// </summary>
	public void OnEditButtonClicked()
	{
		if (!editMode)
		{
			memoDataController.ClearAllMark();
			editText.text = "取消";
		}
		else
		{
			trashButton.gameObject.SetActive(false);
			editText.text = "編輯";
		}

		editMode = !editMode;
		scroller.RefreshActiveCellViews();
	}
}
