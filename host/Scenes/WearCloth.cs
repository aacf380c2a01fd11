// The "Wear Cloth" scene (the wardrobe and the shop) and the character prefabs it loads.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		static void WearCloth()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			Add<Camera>("Main Camera");
			AlertPageController alert = AlertPage("Goto Shop Image", "Alram Image", "Net Msg Image");

			NetController net = NetObject(alert);
			// The net object gets the alert page controller here, as well as the message pop-up
			// objects that NetObject set.
			net.alertPageController = alert;

			var ui = Add<OWWearCloth.UiController>("Ui Controller");
			ui.alertPanel = alert.gameObject;
			ui.alertPageController = alert;
			ui.confirmPanel = Obj("Confirm Panel", null, false);
			ui.pointUiController = Add<PointUiController>("Point Ui", ui.gameObject, false); // the main screen's points, not shown here
			ui.wearModeButton = Obj("Wear Mode Button", ui.gameObject, false);
			ui.shopTitle = Obj("Shop Title", ui.gameObject, false);
			ui.buyButton = Obj("Buy Button", ui.gameObject, false);
			ui.audioClips = new AudioClip[5];
			// This loads the clips "Common_1" to "Common_5" (i + 1), into indexes 0 to 4.
			for (int i = 0; i < 5; i++) ui.audioClips[i] = Resources.Load<AudioClip>("Sounds/Char Sound/Common_" + (i + 1));

			// The characters stand in the scene under their holder, the man shown until the controller picks.
			ui.mainCharControllerObj = Obj("Main Char Controller");
			// Instantiate appends "(Clone)" to a copy's name, so both characters are renamed after
			// the prefab. Only the flower is moved (0.12 up) and scaled to 0.65; the man keeps the
			// prefab's own transform.
			ui.flowerChar = Object.Instantiate(Resources.Load<SimpleModel>("Prefabs/Char/Flower"), ui.mainCharControllerObj.transform);
			ui.flowerChar.name = "Flower";
			ui.flowerChar.transform.localPosition = new Vector3(0, 0.12f, 0);
			ui.flowerChar.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
			ui.manChar = Object.Instantiate(Resources.Load<SimpleModel>("Prefabs/Char/Tsuchizaki"), ui.mainCharControllerObj.transform);
			ui.manChar.name = "Tsuchizaki";
			ui.mainCharacter = ui.manChar;

			var types = Add<WearTypeScrollerController>("Wear Type Scroller");
			// The cell templates are built with the false flag under their scrollers. Button, Bar
			// and Text become children 0, 1 and 2, in that order.
			var typeCell = Add<WearTypeCellView>("Wear Type Cell", types.gameObject, false);
			typeCell.button = Add<Button>("Button", typeCell.gameObject);
			typeCell.bar = Add<Image>("Bar", typeCell.gameObject);
			typeCell.text = Add<Text>("Text", typeCell.gameObject); // child 2: the selected one is coloured
			types.cellViewPrefab = typeCell;
			var items = Add<WearItemScrollerController>("Wear Item Scroller");
			var itemCell = Add<WearItemCellView>("Wear Item Cell", items.gameObject, false);
			itemCell.gameObject.AddComponent<Image>();
			items.cellViewPrefab = itemCell;
			Add<WearPointController>("Wear Point");

			// The buy panel is an alert page of its own: child 0 is the item's prices, then the pop-ups it opens.
			AlertPageController buy = AlertPage("Have Buy Image", "Pakage Panel", "Locked Item Image", "Can Not Buy Image");
			// Without this rename the scene would hold two objects called "Alert Page".
			buy.name = "Buy Panel";
			ui.buyPanel = buy.gameObject;
			ui.haveBuyPanel = buy.transform.Find("Have Buy Image").gameObject;
			GameObject buyInfo = Obj("Buy Info Image", buy.gameObject, false);
			// The info image is created after AlertPage has already added six children, so without
			// this move it would be child 6 rather than child 0.
			buyInfo.transform.SetAsFirstSibling();
			var panel = buy.gameObject.AddComponent<BuyPanelController>();
			panel.titleString = "[ItemInfo]";
			panel.titleText = Add<Text>("Title", buyInfo);
			// Soul, Talisman and Money each hold their own "Price" text.
			panel.group1 = Obj("Soul", buyInfo);
			panel.priceText1 = Add<Text>("Price", panel.group1);
			panel.group2 = Obj("Talisman", buyInfo);
			panel.priceText2 = Add<Text>("Price", panel.group2);
			panel.group3 = Obj("Money", buyInfo);
			panel.priceText3 = Add<Text>("Price", panel.group3);

			var buyer = Add<BuyerController>("Comfrim Buy", buy.gameObject, false);
			// The confirm string uses the same "[ItemInfo]" text as the buy panel's title string.
			buyer.confirmString = "[ItemInfo]";
			// Any of the three sprites whose path does not load is left null.
			buyer.sprites = new[] { Resources.Load<Sprite>("Graphic/Wear/soul"), Resources.Load<Sprite>("Graphic/Wear/talisman"), Resources.Load<Sprite>("Graphic/Wear/stone") };
			// The buyer's failure message is the "Can Not Buy Image" pop-up on the buy panel, with
			// that pop-up's "Text".
			buyer.canNotBuyLostPanel = buy.transform.Find("Can Not Buy Image").gameObject;
			buyer.canNotBuyLostText = buyer.canNotBuyLostPanel.transform.Find("Text").GetComponent<Text>();

			Add<BrivoTro.Purchaser>("Purchaser").csv = Data("WearProduct.csv");
		}
	}
}
