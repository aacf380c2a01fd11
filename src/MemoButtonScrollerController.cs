using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using EnhancedUI.EnhancedScroller;
using ZenriNex;
using ValdeZo;

public class MemoPageButtonCellView : EnhancedScrollerCellView
{
	public Button pageButton;
	public Text pageButtonText;
	public Image selectBar;

	private int index;

	public UiController uiController;

	private void Start()
	{
		uiController = GameObject.Find("UiController").GetComponent<UiController>();
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// currentIndex is not used; the highlight reads the live index in RefreshCellView.
	/// </summary>
	public void SetData(int index, string title, int currentIndex)
	{
		this.index = index;
		this.pageButtonText.text = title;
		RefreshCellView();
	}

	public void SetSpData(int index)
	{
		this.index = index;
		this.pageButtonText.text = "特別頁";
		RefreshCellView();
	}

	public void OnClick()
	{
		Debug.Log("Button " + index.ToString());
		ButtonSoundController.Instance.PlayOn();
		uiController.memoScrollerController.SetAddButton();
	}

	public override void RefreshCellView()
	{
		Debug.Log("Refresh " + this.name);

		// The title is read again from PlayerPrefs on every refresh, which replaces the text given
		// to SetData or SetSpData.
		selectBar.gameObject.SetActive(index == UiController.Instance.memoDataController.currentIndex);
		if (index == UiController.Instance.memoDataController.currentIndex)
		{
			transform.GetChild(0).GetChild(1).GetComponent<Text>().color = new Color(1.0f, 0.90f, 0.6f);
			// Expects at least two Outline components on the label.
			Outline[] outlines = transform.GetChild(0).GetChild(1).GetComponents<Outline>();
			outlines[0].effectColor = new Color(0.886f, 0.373f, 0.38f);
			outlines[1].effectColor = new Color(0.886f, 0.373f, 0.38f);
		}
		else
		{
			transform.GetChild(0).GetChild(1).GetComponent<Text>().color = new Color(1.0f, 0.992f, 0.886f);
			Outline[] outlines = transform.GetChild(0).GetChild(1).GetComponents<Outline>();
			outlines[0].effectColor = new Color(0.773f, 0.404f, 0.447f);
			outlines[1].effectColor = new Color(0.773f, 0.404f, 0.447f);
		}

		string skey = "MemoTilte_" + index.ToString();
		this.pageButtonText.text = PlayerPrefs.GetString(skey, UiController.Instance.memoDataController.defaultPageName[index]);
		Debug.Log(skey + "[" + pageButtonText.text + "]");
	}
}

public class MemoPageButtonScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public EnhancedScroller scroller;
	public EnhancedScrollerCellView cellViewPrefab;
	public MemoDataController memoDataController;
	public MemoScrollerController memoScrollerController;
	public UiController uiController;
	// Use this for initialization
	void Start()
	{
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
		return memoDataController.memoTitle.Count;
	}

	/// <summary>
	/// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have to be uniform.
	/// </summary>
	/// <param name="scroller">The scroller that is requesting the size</param>
	/// <param name="dataIndex">The index of the cell that the scroller is requesting</param>
	/// <returns>The size of the cell</returns>
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return 140f;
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
		var cellView = scroller.GetCellView(cellViewPrefab) as MemoPageButtonCellView;

		// An index equal to the title count would be one cell past the pages; GetNumberOfCells
		// never asks for it as written.
		if (dataIndex == memoDataController.memoTitle.Count)
		{
			cellView.SetSpData(dataIndex);
			cellView.pageButton.onClick.RemoveAllListeners();
			cellView.pageButton.onClick.AddListener(delegate
			{
				uiController.PlaySoundOn();
				memoDataController.SetCurrentInfo(dataIndex);
				memoScrollerController.scroller.ReloadData();
				scroller.RefreshActiveCellViews();
				uiController.mainPanelController.ShowSpPage();
			});

		}
		else
		{
			cellView.SetData(dataIndex, memoDataController.memoTitle[dataIndex], memoDataController.currentIndex);
			cellView.pageButton.onClick.RemoveAllListeners();
			cellView.pageButton.onClick.AddListener(delegate
			{
				uiController.PlaySoundOn();
				// Marks are cleared before the page changes, so no delete choice carries over to
				// another page.
				memoDataController.ClearAllMark();
				memoDataController.SetCurrentInfo(dataIndex);
				memoScrollerController.scroller.ReloadData();
				scroller.RefreshActiveCellViews();
				uiController.mainPanelController.TrashSetActive();
			});
		}



		// return the cell to the scroller
		return cellView;
	}
	#endregion

	public void ReloadData()
	{
		scroller.ReloadData();
	}

}
