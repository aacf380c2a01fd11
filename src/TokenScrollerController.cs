/*
 * Feeds the token scroller three unlocked tokens per row, reading them from TokenInfoController
 * after refreshing its unlock state.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class TokenScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{

    public EnhancedScroller scroller;
    public EnhancedScrollerCellView cellViewPrefab;

    private void Awake()
    {
        TokenInfoController.Instance.Reset();
    }

    // Start is called before the first frame update
    void Start()
    {
        TokenInfoController.Instance.Reset();

        scroller.Delegate = this;
        
        if (scroller.gameObject.activeSelf)
        {
            scroller.ReloadData();
        }
    }

    /// <summary>
    /// Rows are the unlocked count divided by three, rounded up: 7 tokens give 3 rows and 6 give 2.
    /// </summary>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        int num_ = TokenInfoController.Instance.GetUnlockCount();

        if (num_ % 3 > 0)
        {
            num_ = (num_ / 3) + 1;
        }else
        {
            num_ = num_ / 3;
        }

        return num_;
    }
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 165;
    }
    
    /// <summary>
    /// Row dataIndex covers unlocked indexes dataIndex*3 to dataIndex*3+2, and slots past the end
    /// are hidden. For example, with 7 tokens, row 2 fills slot 0 and hides slots 1 and 2.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        TokenCellView cellView = scroller.GetCellView(cellViewPrefab) as TokenCellView;
        int num_ = TokenInfoController.Instance.GetUnlockCount();
        int index = dataIndex * 3;
        cellView.SetStartIndex(index);

        for (int i = 0; i < 3; i++)
        {
            if (index + i < num_)
            {
                TokenInfo info = TokenInfoController.Instance.GetUnlockTokenInfoByIndex(index + i);
                cellView.SetData(i, info);
            }
            else
            {
                cellView.SetHide(i);
            }
        }

        return cellView;
    }
}
