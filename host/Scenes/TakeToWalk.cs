// The "Take To Walk" scene: the nine places, the item toggles, the walk's panel (confirm, countdown, result) and its pop-ups.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		static void TakeToWalk()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			// "Place Error Image" needs a "No Button" as well, added next, because PopUp gives
			// each pop-up only "Text" and "Yes Button"; the last lines find all three by name.
			AlertPageController alert = AlertPage("Net Msg Image", "Alram Image", "AdSkipped Image", "AdFailed Image", "Place Error Image");
			GameObject placeError = alert.transform.Find("Place Error Image").gameObject;
			Add<Button>("No Button", placeError);

			NetController net = NetObject(alert);
			// The story flow controller reads its table from the MainGame StoryFlow csv.
			Add<StoryFlowController>("Story Flow Controller").csv = Data("MainGame/StoryFlow.csv");

			var ui = Add<RendaLia.UiController>("Place Panel");
			// Net replies are sent to the place panel's object.
			net.receiptObject = ui.gameObject;
			// "Main Panel Bottom" sits at the scene root and is shared by the place panel and the
			// active panel.
			ui.mainPanelBottomObject = Obj("Main Panel Bottom");
			ui.placeButtonList = Obj("Place List", ui.gameObject);
			// This builds Place1 to Place9 under the list, in that order.
			for (int i = 1; i <= 9; i++) Place(ui.placeButtonList, i);
			ui.goodFeelBtn = ItemToggle("GoodFeelItem", ui.gameObject);
			ui.succesBtn = ItemToggle("SuccessItem", ui.gameObject);
			ui.needTimeBtn = ItemToggle("NeedTimeItem", ui.gameObject);

			var panel = Add<ActivePanelController>("Active Panel");
			panel.gameObject.AddComponent<RendaLia.AdController>();
			ui.activePanel = panel.gameObject;
			panel.mainPanelBottomObject = ui.mainPanelBottomObject;
			panel.sprites = new Sprite[10];
			// This loads "Place/0" through "Place/9", ten sprites for places numbered 1 to 9.
			// Resources.Load returns null for a missing path, which leaves that slot empty.
			for (int i = 0; i < panel.sprites.Length; i++) panel.sprites[i] = Resources.Load<Sprite>("Place/" + i);
			panel.upgradeSoulPointText = Add<Text>("Upgrade Soul Point", panel.gameObject).gameObject;
			panel.upgradeGuardPointText = Add<Text>("Upgrade Guard Point", panel.gameObject).gameObject;
			panel.upgradeStoryPointText = Add<Text>("Upgrade Story Point", panel.gameObject).gameObject;
			panel.useItemIcon = new GameObject[3];
			panel.useItemSprites = new Sprite[3];
			// Each of the three use-item icons is an Image with a Text child, and its sprite is
			// loaded from "Walk Item/0" to "Walk Item/2".
			for (int i = 0; i < 3; i++)
			{
				panel.useItemIcon[i] = Add<Image>("Use Item " + i, panel.gameObject).gameObject;
				Add<Text>("Text", panel.useItemIcon[i]);
				panel.useItemSprites[i] = Resources.Load<Sprite>("Walk Item/" + i);
			}
			// The result messages, as the code's own comment names the results.
			panel.lostMsg = ResultMsg(panel, "Lost Msg", "失敗", out panel.lostMsgObj);
			panel.successMsg = ResultMsg(panel, "Success Msg", "成功", out panel.successMsgObj);
			panel.bigSuccessMsg = ResultMsg(panel, "Big Success Msg", "大成功", out panel.bigSuccessMsgObj);

			// The place panel and the active panel share the one "Place Error Image" pop-up, with
			// the same text and the same yes and no buttons.
			ui.placeErrorObj = panel.placeErrorObj = placeError;
			ui.netErrorText = panel.netErrorText = placeError.transform.Find("Text").GetComponent<Text>();
			ui.errorYesButton = panel.errorYesButton = placeError.transform.Find("Yes Button").GetComponent<Button>();
			ui.errorNoButton = panel.errorNoButton = placeError.transform.Find("No Button").GetComponent<Button>();
		}

		/// <summary>A place button as PlaceButtonInfo reads it: its own Image, child 1 the text frame holding the name,
		/// and a Button whose child 0 is its shade and child 1 the lock mark.</summary>
		static void Place(GameObject list, int n)
		{
			// Children are appended in the order of the Add calls: "Place Image" is 0, "Text
			// Frame" 1 and "Button" 2, and under the button "Shade" is 0 and "Lock" 1. Reordering
			// these calls shifts the indexes the summary describes.
			var place = Add<PlaceButtonInfo>("Place" + n, list);
			place.gameObject.AddComponent<Image>();
			Add<Image>("Place Image", place.gameObject);
			GameObject frame = Add<Image>("Text Frame", place.gameObject).gameObject;
			place.placeText = Add<Text>("Text", frame);
			place.button = Add<Button>("Button", place.gameObject);
			place.button.gameObject.AddComponent<Image>();
			Add<Image>("Shade", place.button.gameObject);
			Obj("Lock", place.button.gameObject);
		}

		static ChangeIconButton ItemToggle(string name, GameObject parent)
		{
			var toggle = Add<ChangeIconButton>(name, parent);
			toggle.gameObject.AddComponent<Image>();
			return toggle;
		}

		/// <summary>
		/// The holder is built with the false flag and returned through out. Its Text child comes
		/// back already carrying the result word.
		/// </summary>
		static Text ResultMsg(ActivePanelController panel, string name, string text, out GameObject holder)
		{
			holder = Obj(name, panel.gameObject, false);
			Text msg = Add<Text>("Text", holder);
			msg.text = text;
			return msg;
		}
	}
}
