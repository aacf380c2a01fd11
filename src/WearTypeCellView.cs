/*
 * One tab in the wear-type list. SetData stores a type and shows its name, and RefreshCellView
 * highlights the tab whose type is the UiController's current type. A click switches the current
 * type, redraws the type bar and clears the item chosen under the previous type.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class WearTypeCellView : EnhancedScrollerCellView
{
    public Button button;
    public Image bar;
    public Text text;
    private WearTypeInfo wearTypeInfo;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void SetData(WearTypeInfo wearTypeInfo)
    {
        text.text = wearTypeInfo.typeName;
        this.wearTypeInfo = wearTypeInfo;
        // The view refreshes right after storing the type, so a recycled cell shows the right
        // highlight.
        RefreshCellView();
    }
    public void OnClickButton()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        Debug.Log("Change To " + wearTypeInfo.typeName + " " + wearTypeInfo.typeId.ToString());
        var controller = OWWearCloth.UiController.Instance;
        controller.ChangeType(wearTypeInfo.typeId);
        controller.RefreshWearTypeBar();
        // The previous type's selection is reset: no item is ready to buy, the item id becomes 0
        // and the store id becomes -1.
        controller.readyBuyItem = null;
        controller.currentItemId = 0;
        controller.currentStoreId = -1;
    }
    public override void RefreshCellView()
    {
        // 選取上色
        bar.gameObject.SetActive(wearTypeInfo.typeId == OWWearCloth.UiController.Instance.currentTypeId);
        // 更改字體顏色
        if (wearTypeInfo.typeId == OWWearCloth.UiController.Instance.currentTypeId)
        {
            // The colour is set on the Text of the child at index 2, not through the text field.
            // The selected tab gets a warmer yellow and the others a near-white.
            transform.GetChild(2).GetComponent<Text>().color = new Color(1.0f, 0.9f, 0.6f);
        }
        else
        {
            transform.GetChild(2).GetComponent<Text>().color = new Color(1.0f, 0.992f, 0.886f);
        }
    }
}
