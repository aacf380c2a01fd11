// The "Main Game" scene's night and waking, stone shop, and screenshot and share part.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		static void MainGameScreen(OWMainGame.GameUiController game)
		{
			// The wake-up slider: each move is checked for either end.
			var wake = (WakeUpController)Engine.FindComponent("WakeUpController");
			wake.wakeUpSlider = Add<Slider>("Wake Up Slider", wake.gameObject, false);
			wake.wakeUpSlider.value = 0.5f;
			wake.wakeUpSlider.onValueChanged.AddListener(_ => wake.ChangeValue());

			// The scene alarm's pop-up: its button stops the ringtone, closes it and lets the character speak.
			Button alarmOk = game.alertPageController.transform.Find("Scene Alarm Image/Yes Button").GetComponent<Button>();
			alarmOk.onClick.AddListener(game.StopAlarm);
			alarmOk.onClick.AddListener(game.alertPageController.OnClickCancelButton);
			alarmOk.onClick.AddListener(game.SceneAlarmCall);

			// The stone shop: one description and price a stone the server lists, and the store it buys through.
			var shop = (StoneShop)Engine.FindComponent("StoneShop");
			shop.gameObject.AddComponent<BrivoTro.StonePurchaser>();
			GameObject[] rows = Enumerable.Range(1, 3).Select(i => Obj("Stone " + i, shop.gameObject)).ToArray();
			shop.itemDesc = rows.Select(r => Add<Text>("Desc", r)).ToArray();
			shop.dollarText = rows.Select(r => Add<Text>("Dollar", r)).ToArray();

			// The screenshot hides the groups the capture leaves out (HideGroupController moves 2 to 8, 11 and 12) behind the scene's cover.
			var hide = game.GetComponent<HideGroupController>();
			hide.hideGroup = hide.hideGroup.Concat(new[] { Obj("Story Group"), Obj("Right Up Group"), Obj("Right Down Group") }).ToArray();
			var cap = game.GetComponent<ScreenCapController>();
			cap.coverPanel = game.coverPanel;
			hide.screenCapButton.onClick.AddListener(() => cap.OnClickScreenCapButton(true));

			// The share panel is its own alert page: the capture pops up on it, and so does a failed share.
			var share = game.sharePanel.GetComponent<SharePanelController>();
			share.alertPageController = game.sharePanel.AddComponent<AlertPageController>();
			game.alertPageController.transform.Find("Share Lost Image").SetParent(game.sharePanel.transform, false);
		}
	}
}
