/*
 * Runs the in-app stone store. Setup fills the item list and price labels from server JSON and
 * starts the purchaser. BuyStone records the chosen index and starts the purchase after a short
 * delay. GetReceipt matches the store receipt to an item and posts it through NetController. The
 * buyCode field links these steps, so the index chosen in BuyStone is the one GetReceipt and
 * BuySucess report, unless the receipt matches another item. BuyLost and BuySucess show the result
 * pop-ups.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using OWMainGame ;

/// <summary>
/// JsonUtility maps fields by name, so these field names must match the server's JSON keys. Missing
/// keys keep the defaults set here.
/// </summary>
public class StoneShopItem {
	public int id;
	public string name = string.Empty;
	public Object prefab ;
	public string desc = string.Empty ;
	public int active;
	public int amount;
	public int dollar;
	public string playstore_product_id = string.Empty;
	public string appstore_product_id = string.Empty ;

}

public class StoneShop : MonoBehaviour {
	public AlertPageController alertPageController;
	public GameUiController gameUiController ;

	public BrivoTro.StonePurchaser stonePurchaser ;
	public List<StoneShopItem> stoneShopItemList = new List<StoneShopItem>();
	public Text[] itemDesc ;
	public Text[] dollarText ;

	int buyCode ;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Setup(JSONNode node) {
		gameObject.SetActive (true);
		// Clears earlier items so that a repeated Setup does not append duplicates.
		stoneShopItemList.Clear();
		string msg = string.Empty;
		int i=0;
		foreach(KeyValuePair<string, JSONNode> pair in node) {
			StoneShopItem stoneShopItem = JsonUtility.FromJson<StoneShopItem>(pair.Value.ToString());
			stoneShopItemList.Add(stoneShopItem);
			// Labels are filled by position, so itemDesc and dollarText need at least as many
			// entries as the node has items. Any extra labels keep their old text.
			itemDesc[i].text = stoneShopItem.desc + ":" ;
			dollarText[i].text = "HKD$ " + stoneShopItem.dollar;

			i++;
		}
		stonePurchaser = GetComponent<BrivoTro.StonePurchaser> ();
		stonePurchaser.InitializePurchasing () ;
		foreach (StoneShopItem s in stoneShopItemList) {
			Debug.Log (s.amount + "=>" + s.desc);
		}
	}
		
	public void BuyStone(int code) {
		 buyCode = code ;
		Debug.Log ("Buy Code " + buyCode) ;

		gameObject.SetActive (false);
		// Hides the shop and invokes RealBuy by name after 0.3 seconds, while the wait pop-up
		// shows.
		Invoke ("RealBuy", 0.3f);
		// Looks up the UI controller by its scene object name on each call, instead of using the
		// serialized field.
		gameUiController = GameObject.Find ("Game Ui Controller").GetComponent<GameUiController> ();
		if (gameUiController != null) {
			gameUiController.alertPageController.PopUp ("Buy Wait Image");
		}
	}

	public void RealBuy () {
		stonePurchaser = GetComponent<BrivoTro.StonePurchaser> ();
		// Buys by the playstore_product_id of the chosen item on every platform.
		stonePurchaser.BuyMyProduct (stoneShopItemList [buyCode].playstore_product_id);
	}

	public void CloseOnNet () {
		Close ();
	}

	/// <summary>
	/// Shows the soul list again only when a UI controller is known, but always sets the main state
	/// to idle.
	/// </summary>
	public void Close()
	{
		gameObject.SetActive (false);
		if (gameUiController != null) {
			gameUiController.soulListController.ShowForUi ();
		}
		MainStateController.Instance.SetIdle ();
	}

	public void BuyLost(string msg = "") {
		gameUiController = GameObject.Find ("Game Ui Controller").GetComponent<GameUiController> ();
		// An empty or omitted message is replaced with the default failure text.
		if (msg == string.Empty) {
			msg = "購買失敗\n請從新嘗試" ;
		}
		Debug.Log("BuyLost"+msg);
		if (gameUiController != null) {
			Debug.Log("......................" + msg);
			gameUiController.alertPageController.DelayPopUp ("Buy Lost Image");
			gameUiController.alertPageController.SetCurrentText (msg);
		} else {
			Debug.Log ("BuyLost" + msg);
		}
	}
	public void GetReceipt (string receipt ) {
		Debug.Log ("1 ................................................... GetReceipt") ;
		gameUiController = GameObject.Find ("Game Ui Controller").GetComponent<GameUiController> ();
		NetController netController = null;
		AlertPageController alertPageController = null;
		if (gameUiController != null) {
			netController = gameUiController.netController;
			alertPageController = gameUiController.alertPageController;
			Debug.Log ("1.5 ................................................... GetReceipt") ;
		}
		Debug.Log ("2 ................................................... GetReceipt") ;
		// Without a NetController the receipt is dropped and nothing is posted.
		if (netController == null) {
			return ;
		}
		Debug.Log ("[[]]................................................... GetReceipt") ;
		JSONNode m_json = JSON.Parse(receipt);
		foreach( KeyValuePair<string, JSONNode> pair in m_json)
		{
			Debug.Log(""+pair.Key+ pair.Value.ToString());
		}
		Debug.Log("TransactionID -> "+(string)m_json["TransactionID"]) ;
		Debug.Log("Payload -> "+(string)m_json["Payload"]) ;

		// Finds the item bought by searching the receipt payload for each item's product ID on
		// this platform; the first match wins. If nothing matches, buyCode keeps the index set by
		// BuyStone.
		for (int i = 0 ; i < stoneShopItemList.Count ; i++ ) {
			string compareID;
			if (Application.platform == RuntimePlatform.Android) {
				compareID = stoneShopItemList [i].playstore_product_id;
			} else {
				compareID = stoneShopItemList [i].appstore_product_id;
			}
			// ToString gives the payload's JSON text, and Contains is a plain substring test on
			// that text.
			if (m_json["Payload"].ToString().Contains(compareID)) {
				Debug.Log("Find In playload") ;
				buyCode = i ;
				break;
			}
		}
		// Fills the purchase fields from the matched item and the receipt, then asks netController
		// to post the purchase.
		NetController.PlayerPurchaseInfo playerPurchaseInfo = netController.playerPurchaseInfo;

		playerPurchaseInfo.store_id = stoneShopItemList [buyCode].id;
		if (Application.platform == RuntimePlatform.Android) {
			playerPurchaseInfo.payment_method = "playstore";
			playerPurchaseInfo.store_product_id = stoneShopItemList [buyCode].playstore_product_id;
		} else {
			playerPurchaseInfo.payment_method = "appstore";
			playerPurchaseInfo.store_product_id = stoneShopItemList [buyCode].appstore_product_id;
		}
		playerPurchaseInfo.transaction_id = (string)m_json["TransactionID"] ;
		playerPurchaseInfo.status = "success" ;
		playerPurchaseInfo.receipt_meta = (string)m_json["Payload"] ;
		// receiptObject gets the UI controller's GameObject, or null when none was found.
		netController.receiptObject = gameUiController != null ? gameUiController.gameObject : null ;
		netController.PostPlayerStonePurchase ();
	}

	public void BuySucess() {
		Debug.Log("Stone Shop BuySucess");
		AlertPageController alertPageController = null;
		gameUiController = GameObject.Find ("Game Ui Controller").GetComponent<GameUiController> ();
		if (gameUiController != null) {
			alertPageController = gameUiController.alertPageController;
			gameUiController.functionMenuController.UpdateCurrencyInfo ();
		}
		if (alertPageController != null) {
			alertPageController.DelayPopUp ("Buy Sucess Image");
			// Reports the amount of the item at buyCode.
			alertPageController.SetCurrentText ("操作完成\n已成功購入\n"+stoneShopItemList[buyCode].amount + " 桔梗石");
		}
	}
}
