/*
 * Feeds an EnhancedScroller with wear items of the UiController's current type. In shopping mode
 * they come from the store list, and otherwise from WearClothController. GetNumberOfCells stores
 * its count in cellCount, which Update uses to show the left and right arrows only when items lie
 * beyond the visible range.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;

public class WearItemScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
    // internal data
    public EnhancedScroller scroller;
    public EnhancedScrollerCellView cellViewPrefab;
    public OWWearCloth.UiController uiController;
    public GameObject leftArrow;
    public GameObject rightArrow;
    int cellCount;
    // Start is called before the first frame update
    void Start()
    {
        // The delegate has to be set before ReloadData, because reloading asks it for the count
        // and the cell views.
        scroller.Delegate = this;
        scroller.ReloadData();
    }
    private void Update()
    {
        if (scroller.NumberOfCells > 0)
        {
            leftArrow.SetActive(scroller.StartDataIndex > 0);
            // With 10 items and EndDataIndex 6 the right arrow shows, while with EndDataIndex 9 it
            // hides.
            rightArrow.SetActive(scroller.EndDataIndex < cellCount - 1);
        }
        else
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(false);
        }
    }
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // The count is recomputed on every reload, so a change of type or mode is picked up.
        cellCount = 0;
        if (uiController.isShoppingMode)
        {
            cellCount = uiController.wearItemInfoController.GetStoreItemCount(uiController.currentTypeId);
        }
        else
        {
            cellCount = WearClothController.Instance.GetItemCountByType(uiController.currentTypeId);
        }

        return cellCount;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every cell has the same fixed size, whatever the index.
        return 72;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The cast gives null if the prefab's view is not a WearItemCellView.
        WearItemCellView cellView = scroller.GetCellView(cellViewPrefab) as WearItemCellView;
        if (uiController.isShoppingMode) // 購物
        {
            // 獲取storeId
            var parameter = uiController.currentTypeId;
            // The store id is used only to look up the sprite, while the item data is taken from
            // the full store list by dataIndex.
            var storeId = uiController.wearItemInfoController.GetStoreItemStoreId(parameter, dataIndex);
            var data = uiController.wearItemInfoController.GetStoreItems(parameter);
            cellView.SetData(data[dataIndex]);
            cellView.itemImage.sprite = uiController.GetSpriteInDic(storeId);
        }
        else // 試裝
        {
            var data = WearClothController.Instance.GetWearItem(uiController.currentTypeId, dataIndex);
            cellView.SetData(data);
            cellView.itemImage.sprite = uiController.GetSpriteInDic(data.id);
        }
        return cellView;
    }
}
