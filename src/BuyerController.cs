/*
 * Runs the purchase confirmation. SetInfo picks a currency from a state code and passes
 * buyerState, itemId and price to BuyPanelController. OnClickConfrimBuy compares the player's
 * balance with that price and either pops a not-enough message or posts a purchase through
 * NetController. GetReceipt turns a JSON receipt into a store purchase record, and BuySucess
 * applies a JSON reply by rebuilding inventory and replacing every local balance. SetInfo must run
 * before OnClickConfrimBuy, because the check reads the price SetInfo stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;

public class BuyerController : MonoBehaviour {
    /// <summary>
    /// SetInfo casts integer codes to these values and also uses the code as the sprites index, so
    /// SPIRIT 0, GUARDIAN 1 and MONEY 2 must line up with the sprites array.
    /// </summary>
    public enum STATE {
        SPIRIT,
        GUARDIAN,
        MONEY
    };
    public Text confirmText;
    public Text priceText;
    public Sprite[] sprites;
    public Image priceTypeImage;
    /// <summary>
    /// OnClickConfrimBuy replaces [price] with the currency name and [ItemInfo] with the item name.
    /// </summary>
    public string canNotBuyLostStr = "你的[price]不足,不能購買[ItemInfo]";
    public string confirmString = string.Empty;
    public BuyPanelController buyPanelController;
    public GameObject networkResponPanel;
    public GameObject canNotBuyLostPanel;
    public GameObject waitNetMsgPanel;
    public Text canNotBuyLostText;

    public STATE state;

    /// <summary>
    /// Taken from the store lookup in SetInfo, then replaced by the UI controller's current wear
    /// item in SendMessage and GetReceipt.
    /// </summary>
    WearItemInfo wearItemInfo;

    public NetController netController;

    // Use this for initialization
    void Awake() {

    }

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// stateCode must be 0 to 2. Any other value matches no case, which leaves price at 0, and it
    /// still indexes sprites. Example: code 1 selects GUARDIAN, shows priceGuardian and uses
    /// sprites[1].
    /// </summary>
    public void SetInfo(int stateCode) {
        state = (STATE)stateCode;
        wearItemInfo = WearItemInfoController.Instance.GetStoreItemById(OWWearCloth.UiController.Instance.currentStoreId);
        string comfirmStr = confirmString;
        if (wearItemInfo == null) {
            Debug.Log("wear is NULL");
        }
        else {
            Debug.Log(wearItemInfo.itemName + " " + comfirmStr);
        }

        confirmText.text = comfirmStr.Replace("[ItemInfo]", wearItemInfo.itemName);

        int price = 0;
        switch (state) {
            case STATE.SPIRIT:
                price = wearItemInfo.priceSpirit;
                priceText.text = price.ToString();
                break;
            case STATE.GUARDIAN:
                price = wearItemInfo.priceGuardian;
                priceText.text = price.ToString();
                break;
            case STATE.MONEY:
                price = wearItemInfo.priceMoney;
                // Only the MONEY price gets a text prefix; the other two show the bare number.
                priceText.text = "桔梗花" + price.ToString();
                break;
        }
        priceTypeImage.sprite = sprites[stateCode];
        // These three values are what the balance check and BuyPanelController.BuySucess read
        // later.
        buyPanelController.buyerState = state;
        buyPanelController.itemId = OWWearCloth.UiController.Instance.currentItemId;
        buyPanelController.price = price;
    }

    /// <summary>
    /// A balance equal to the price is enough. Example: soulPoint 50 against price 50 sends the
    /// purchase. With soulPoint 49, canNotBuyLostStr is filled with the currency name and item name
    /// and canNotBuyLostPanel pops up. A state matching no case leaves canBuy false.
    /// </summary>
    public void OnClickConfrimBuy() {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        bool canBuy = false;
        CurrencyInfo currencyInfo = CurrencyInfoController.Instance.currencyInfo;
        string priceStr = string.Empty;
        switch (state) {
            case STATE.SPIRIT:
                canBuy = (currencyInfo.soulPoint >= buyPanelController.price);
                priceStr = "魂點";
                break;
            case STATE.GUARDIAN:
                canBuy = (currencyInfo.guardianPoint >= buyPanelController.price);
                priceStr = "守護符";
                break;
            case STATE.MONEY:
                canBuy = (currencyInfo.stone >= buyPanelController.price);
                priceStr = "桔梗石";
                break;
        }
        if (canBuy) {
            SendMessage();
        }
        else {
            Debug.Log("This way");
            // The item name for the message is looked up again by the current store id rather than
            // reused from wearItemInfo.
            WearItemInfo wii = WearItemInfoController.Instance.GetStoreItemById(OWWearCloth.UiController.Instance.currentStoreId);
            Debug.Log("wii -> " + wii.itemName + " " + OWWearCloth.UiController.Instance.currentStoreId);
            string tempString = canNotBuyLostStr.Replace("[price]", priceStr);
            tempString = tempString.Replace("[ItemInfo]", wii.itemName);
            canNotBuyLostText.text = tempString;
            buyPanelController.GetComponent<AlertPageController>().DelayPopUp(canNotBuyLostPanel);
        }
    }

    /// <summary>
    /// Reloads the item from the UI controller and returns before touching NetController when there
    /// is none.
    /// </summary>
    void SendMessage() {
        wearItemInfo = OWWearCloth.UiController.Instance.GetCurrentWearItemInfo();
        string inStr = JsonUtility.ToJson(wearItemInfo);
        Debug.Log("SendMessage wearItemInfo:\n" + inStr);
        if (wearItemInfo == null) {
            return;
        }
        Debug.Log("-------------  SendMessage()   --------" + state);

        NetController.PlayerPurchaseInfo playerPurchaseInfo = netController.playerPurchaseInfo;
        netController.receiptObject = gameObject;
        // Each branch closes the confirm alert, shows the connecting message and fills
        // playerPurchaseInfo before posting. SPIRIT and GUARDIAN use a new Guid as transaction id
        // and call PostPlayerPurchase. MONEY sends an empty transaction id through
        // PostPlayerItemPurchase.
        switch (state) {
            case STATE.SPIRIT:
                buyPanelController.GetComponent<AlertPageController>().OnClickCancelButton();
                netController.ShowNetMsg("連接伺服器中", false, 0, false);
                Guid newGuid = Guid.NewGuid();
                Debug.Log("Guid : " + newGuid.ToString());


                playerPurchaseInfo.store_id = wearItemInfo.id;
                playerPurchaseInfo.item_id = wearItemInfo.item_id;
                playerPurchaseInfo.type_id = wearItemInfo.typeId;
                playerPurchaseInfo.store_product_id = "owcm.eyeball.16";
                playerPurchaseInfo.payment_method = "soul";
                playerPurchaseInfo.transaction_id = newGuid.ToString();
                playerPurchaseInfo.status = "success";
                playerPurchaseInfo.receipt_meta = "buy form soul";
                string outStr = JsonUtility.ToJson(playerPurchaseInfo);
                Debug.Log("buy Info:\n" + outStr);
                netController.PostPlayerPurchase();
                break;
            case STATE.GUARDIAN:

                buyPanelController.GetComponent<AlertPageController>().OnClickCancelButton();
                netController.ShowNetMsg("連接伺服器中", false, 0, false);
                Guid newGuid2 = Guid.NewGuid();
                Debug.Log("Guid : " + newGuid2.ToString());

                playerPurchaseInfo.store_id = wearItemInfo.id;
                playerPurchaseInfo.item_id = wearItemInfo.item_id;
                playerPurchaseInfo.type_id = wearItemInfo.typeId;
                playerPurchaseInfo.store_product_id = "owcm.eyeball.16";
                playerPurchaseInfo.payment_method = "talisman";
                playerPurchaseInfo.transaction_id = newGuid2.ToString();
                playerPurchaseInfo.status = "success";
                playerPurchaseInfo.receipt_meta = "buy form tailsman";
                netController.PostPlayerPurchase();
                break;
            case STATE.MONEY:
                Debug.Log("--------------------------    HA HA HA!");

                buyPanelController.GetComponent<AlertPageController>().OnClickCancelButton();
                netController.ShowNetMsg("連接伺服器中", false, 0, false);
                Guid newGuid3 = Guid.NewGuid();
                Debug.Log("Guid : " + newGuid3.ToString());

                playerPurchaseInfo.store_id = wearItemInfo.id;
                playerPurchaseInfo.item_id = wearItemInfo.item_id;
                playerPurchaseInfo.type_id = wearItemInfo.typeId;
                playerPurchaseInfo.store_product_id = "owcm.eyeball.16";
                playerPurchaseInfo.payment_method = "stone";
                playerPurchaseInfo.transaction_id = string.Empty;
                playerPurchaseInfo.status = "success";
                playerPurchaseInfo.receipt_meta = "buy form stone";
                netController.PostPlayerItemPurchase();
                break;
        }

    }

    /// <summary>
    /// Expects JSON with TransactionID and Payload keys and records them for the current wear item,
    /// using that item's own productId. netController is found by the object name Net Object when
    /// unassigned. receiptObject is set to the object named Comfrim Buy and is null if no such
    /// object exists.
    /// </summary>
    public void GetReceipt(string receipt) {
        if (netController == null) {
            netController = GameObject.Find("Net Object").GetComponent<NetController>();
        }
        if (netController == null) {
            Debug.Log("1:netController == null");
        }
        wearItemInfo = OWWearCloth.UiController.Instance.GetCurrentWearItemInfo();
        Debug.Log("................................................... GetReceipt");
        var v = JSON.Parse(receipt);
        Debug.Log("TransactionID -> " + (string)v["TransactionID"]);
        Debug.Log("Payload -> " + (string)v["Payload"]);
        NetController.PlayerPurchaseInfo playerPurchaseInfo = netController.playerPurchaseInfo;
        if (netController == null) {
            Debug.Log("2:netController == null");
        }
        playerPurchaseInfo.store_id = wearItemInfo.id;
        playerPurchaseInfo.item_id = wearItemInfo.item_id;
        playerPurchaseInfo.store_product_id = wearItemInfo.productId;
        if (netController == null) {
            Debug.Log("3:netController == null");
        }
        // Every non-Android platform, the editor included, is reported as appstore.
        if (Application.platform == RuntimePlatform.Android) {
            playerPurchaseInfo.payment_method = "playstore";
        }
        else {
            playerPurchaseInfo.payment_method = "appstore";
        }
        playerPurchaseInfo.transaction_id = (string)v["TransactionID"];
        playerPurchaseInfo.status = "success";
        playerPurchaseInfo.receipt_meta = (string)v["Payload"];

        Debug.Log("IAp " + wearItemInfo.id + " " + wearItemInfo.item_id);
        if (netController == null) {
            Debug.Log("netController == null");
        }
        netController.receiptObject = GameObject.Find("Comfrim Buy");
        netController.PostPlayerPurchase();
        if (netController.receiptObject == null) {
            Debug.Log("no Comfrim Buy");
        }
    }

    /// <summary>
    /// An empty msg becomes the default failure text, so callers may pass nothing.
    /// </summary>
    public void BuyLost(string msg = "") {
        if (msg == string.Empty) {
            msg = "購買失敗\n請從新嘗試";
        }
        Debug.Log("BuyLost" + msg);
        netController.ShowNetMsg(msg, true, 0, false);
    }
    /// <summary>
    /// Gives 0 when the key reads as null instead of converting it; in BuySucess only stone is read
    /// this way.
    /// </summary>
    private int GetNodeAsInt(JSONNode node, string key) {
        if (node[key] == null) {
            return 0;
        }
        return node[key].AsInt;
    }
    /// <summary>
    /// Expects an inventory array of item ids plus soul, story_pts, talisman, stone and
    /// favorability values. The ids are added and saved, then the store dictionary is reset and the
    /// scroller reloaded so the list shows the new ownership. Balances are replaced by the reply's
    /// values, not added to.
    /// </summary>
    public void BuySucess(string text) {
        
        Debug.Log("Buy Sucess " + text);
        JSONNode infoNode = JSON.Parse(text);

        JSONArray items = infoNode["inventory"].AsArray;
        foreach (KeyValuePair<string, JSONNode> item in items)
        {
            Debug.Log("Inventory Item " + (string)item.Value);
            WearClothController.Instance.AddOnly(item.Value.AsInt);
        }
        WearClothController.Instance.SaveAll();
        WearItemInfoController.Instance.ResetStoreItemDic();
        OWWearCloth.UiController.Instance.wearItemScrollerController.scroller.ReloadData(0);
  
        CurrencyInfo ci = CurrencyInfoController.Instance.currencyInfo;

        ci.soulPoint = infoNode["soul"].AsInt;
        ci.storyPoint = infoNode["story_pts"].AsInt;
        ci.guardianPoint = infoNode["talisman"].AsInt;
        ci.stone = GetNodeAsInt(infoNode, "stone");
        ci.goodFeelingPoint = infoNode["favorability"].AsInt;

        ci.UpdateAll();
        CurrencyInfoController.Instance.SaveAll();

        OWWearCloth.UiController.Instance.UpdateCurrencyUi();
    }
}
