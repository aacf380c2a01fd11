using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class DiaLogCellView : EnhancedScrollerCellView
{
	public Text text;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}

public class DiaLogScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public EnhancedScroller scroller;
	public EnhancedScrollerCellView cellViewPrefab;
	public DialogueManager dialogueManager;
	public GameObject playerContainer;
	public Sprite onLogSprite;
	public Sprite offLogSprite;
	public GameObject logButton;
	public GameObject NextButton;
	public GameObject flowerIcon;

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
		// One cell for each log line; the scroller only sees new lines after ReloadData.
		return dialogueManager.logs.Count;
	}

	/// <summary>
	/// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have to be uniform.
	/// </summary>
	/// <param name="scroller">The scroller that is requesting the size</param>
	/// <param name="dataIndex">The index of the cell that the scroller is requesting</param>
	/// <returns>The size of the cell</returns>
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return 100f;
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
		var cellView = scroller.GetCellView(cellViewPrefab) as DiaLogCellView;
		cellView.text.text = dialogueManager.logs[dataIndex];
		return cellView;
	}
	#endregion

	/// <summary>
	/// Opening the log hides the Next button and flower icon; closing the log brings them back. The
	/// log button sprite follows.
	/// </summary>
	public void ShowOrHide()
	{
		if (gameObject.activeSelf)
		{
			logButton.GetComponent<Image>().sprite = offLogSprite;
			NextButton.SetActive(true);
			flowerIcon.SetActive(true);
		}
		else
		{
			logButton.GetComponent<Image>().sprite = onLogSprite;
			NextButton.SetActive(false);
			flowerIcon.SetActive(false);
		}

		// The active state flips after the buttons are set, so the branch above reads the state
		// from before the toggle.
		gameObject.SetActive(!gameObject.activeSelf);
	}
}
