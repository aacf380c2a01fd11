// The "Main Game" scene's story part: chapters, endings, the keepsake gift, and the story scenes chapters open.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		static void MainGameStory(OWMainGame.GameUiController game)
		{
			// The ending board is shown on the "Ending Image" pop-up.
			var ending = (EndingController)Engine.FindComponent(nameof(EndingController));
			ending.transform.SetParent(game.alertPageController.transform.Find("Ending Image"), false);
			ending.gameObject.SetActive(true);

			// The gift board fades in with its first child, the gift's image.
			var gift = (GiftController)Engine.FindComponent(nameof(GiftController));
			gift.gameObject.AddComponent<Image>();
			gift.itemImage = Add<Image>("Item Image", gift.gameObject);
		}
	}
}
