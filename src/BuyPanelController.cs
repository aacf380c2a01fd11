/*
 * Fills a purchase panel with an item's three prices, then shows the success or failure popup once
 * the result is known. BuyerController.SetInfo writes buyerState, itemId and price into this
 * component before BuySucess runs. BuySucess then subtracts from the currency that call chose,
 * saves, and refreshes the currency display.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BuyPanelController : MonoBehaviour {
    public string titleString;
    public Text titleText;
    public Text priceText1;
    public Text priceText2;
    public Text priceText3;

    public GameObject group1;
    public GameObject group2;
    public GameObject group3;
    public GameObject sucessPanel;
    public GameObject lostPanel;
    public BuyerController.STATE buyerState;

    public int price;
    public int itemId;

    // Use this for initialization
    void Awake() {

    }

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Each price row is shown only when its price is above zero, so a zero price hides that row.
    /// An unknown store id leaves every field as it was.
    /// </summary>
    public void SetUpInfo(int currentStoreId) {
        WearItemInfo wii = WearItemInfoController.Instance.GetStoreItemById(currentStoreId);
        if (wii != null) {
            titleText.text = titleString.Replace("[ItemInfo]", wii.itemName);
            priceText1.text = wii.priceSpirit.ToString();
            priceText2.text = wii.priceGuardian.ToString();
            priceText3.text = wii.priceMoney.ToString();

            group1.SetActive(wii.priceSpirit > 0);
            group2.SetActive(wii.priceGuardian > 0);
            group3.SetActive(wii.priceMoney > 0);
        }
    }

    /// <summary>
    /// The balance is compared with the price in BuyerController.OnClickConfrimBuy, so this method
    /// only subtracts. A buyerState matching no case changes no balance but still adds the item and
    /// saves.
    /// </summary>
    public void BuySucess() {
        GetComponent<AlertPageController>().DelayPopUp(sucessPanel);
        WearClothController.Instance.Add(itemId, true);
        CurrencyInfo ci = CurrencyInfoController.Instance.currencyInfo;
        switch (buyerState) {
            case BuyerController.STATE.SPIRIT:
                ci.soulPoint -= price;
                break;
            case BuyerController.STATE.GUARDIAN:
                ci.guardianPoint -= price;
                break;
            case BuyerController.STATE.MONEY:
                ci.stone -= price;
                break;
        }
        ci.UpdateAll();
        CurrencyInfoController.Instance.SaveAll();

        OWWearCloth.UiController.Instance.UpdateCurrencyUi();
    }

    public void BuyLost() {
        GetComponent<AlertPageController>().DelayPopUp(lostPanel);
    }
}
