/*
 * Drives the Wear Cloth scene through scripted UI calls and checks the outfit, points and purchase
 * results against local save files and the server's player data. Most tests go through Enter,
 * which starts the server, makes any purchases over the API, logs in and sets the Is_Shopping_Mode
 * pref before the scene is loaded, so the scene opens as the shop or the wardrobe. Row and Param
 * then read cell views and the main character's model parameters.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The wardrobe and the shop ("Wear Cloth") against the game server stand-in.</summary>
	public class WearClothTests : AppTest
	{
		/// <summary>A player logged in on this phone, who bought the given items earlier (store id, payment), goes from the main screen to the wardrobe or the shop.</summary>
		void Enter(bool shop, params string[] bought)
		{
			StartServer();
			string token = ExistingAccount();
			foreach (string item in bought)
			{
				// Each entry is "storeId payment", so "203 talisman" splits into 203 and talisman;
				// the id goes into the JSON unquoted as a number, the payment method quoted as a
				// string.
				string[] p = item.Split(' ');
				Server("POST", "/api/playerpurchase", "{\"store_id\":" + p[0] + ",\"payment_method\":\"" + p[1] + "\"}", token);
			}
			// The purchases go through before LogInByItself, so they come ahead of the login.
			LogInByItself();
			PlayerPrefs.SetInt("Is_Shopping_Mode", shop ? 1 : 0);
			Type("scene Wear Cloth", "wait 1");
		}

		/// <summary>
		/// First throws when no cell with that id is on screen, so a missing row fails the test.
		/// </summary>
		static WearItemCellView Row(int id) => Object.FindObjectsOfType<WearItemCellView>().First(c => c.wearItemInfo.id == id);

		/// <summary>
		/// Reads whichever character is mainCharacter at call time, which ChangeMode switches.
		/// </summary>
		static float Param(string name) => Param(OWWearCloth.UiController.Instance.mainCharacter, name);

		[Fact]
		public void J25_trying_on_changes_the_model_and_points_confirm_keeps_the_outfit_and_back_leaves_the_rest()
		{
			Enter(false, "203 talisman");
			// Trying on an item of type 1 should set the hair parameter to 1.5 and show the wear
			// points.
			Type("call WearTypeCellView#1 OnClickButton", "call WearItemCellView#1 OnClickButton");
			Assert.Equal(1.5f, Param("PARAM_PARTS_HAIR"));
			Assert.Equal("3%", Shown("Wear Point/soulPointText"));

			Type("call UiController OnClickWearButton", "call UiController OnClickConfirmButton", "wait 1");
			// Confirm writes typeId 2 with item 203 to the local wear file and hair 203 to the
			// server's player data.
			Assert.Contains("{\"typeId\":2,\"itemId\":203}", File.ReadAllText(Path.Combine(DataDir, "UserData", "ChararterWear.db")));
			Assert.Contains("\"hair\":203", PlayerData());

			// Trying on another item and then pressing Back raises an alert; leaving through
			// GoBack keeps the confirmed 203 in slot 2.
			Type("call WearItemCellView#0 OnClickButton", "call UiController OnClickBackButton");
			Assert.NotNull(Find("Alert Page/Alert Image"));
			Type("call UiController GoBack", "wait 1");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.Equal(203, CharacterWearCloth.Instance.wearDic[2]);
		}

		[Fact]
		public void J26_the_shop_lists_the_server_items_and_buying_with_soul_makes_one_owned()
		{
			Enter(true);
			// Nothing was bought in Enter, so item 104 starts with its new mark.
			Assert.True(Row(104).newMarkImg.gameObject.activeSelf);
			Type("call WearItemCellView#0 OnClickButton", "call UiController OnClickBuyButton", "wait 1",
				"call BuyerController SetInfo 0", "call BuyerController OnClickConfrimBuy", "wait 1");
			// The soul buy sets the bought mark, leaves 50 soul on screen and on the server, and
			// records 104 in the local store file.
			Assert.True(Row(104).buyMarkImg.gameObject.activeSelf);
			Assert.Equal("50", Shown("Ui Controller/soulPointText"));
			Assert.Contains("\"soul\":50", PlayerData());
			Assert.Contains("104", File.ReadAllText(Path.Combine(DataDir, "UserData", "wearstore.db")));
		}

		[Fact]
		public void J26_an_unaffordable_locked_or_owned_item_is_refused_with_its_pop_up()
		{
			// 104 is bought with soul beforehand, which leaves the 50 soul checked below.
			Enter(true, "104 soul");
			Type("call WearTypeCellView#3 OnClickButton", "call WearItemCellView#0 OnClickButton", "call UiController OnClickBuyButton", "wait 1",
				"call BuyerController SetInfo 0", "call BuyerController OnClickConfrimBuy", "wait 1");
			Assert.Equal("你的魂點不足,不能購買紅瞳", Shown("Can Not Buy Image/Text"));

			// The server checks the balance again when the phone's is out of date.
			CurrencyInfoController.Instance.currencyInfo.soulPoint = 1000;
			// With the local balance raised to 1000 the phone lets the buy through, and the
			// server's refusal must leave soul at 50.
			Type("call BuyerController OnClickConfrimBuy", "wait 1");
			Assert.Equal("購買失敗\n請從新嘗試", Shown("Net Msg Image/Text"));
			Assert.Contains("\"soul\":50,", PlayerData());

			Type("call WearTypeCellView#6 OnClickButton", "call WearItemCellView#0 OnClickButton", "call UiController OnClickBuyButton");
			// The first type 6 item, 603, shows its lock image, and trying to buy it opens the
			// locked pop-up.
			Assert.True(Row(603).lockImage.activeSelf);
			Assert.NotNull(Find("Buy Panel/Locked Item Image"));

			// The first type 1 item is owned here, so buying it opens the have-bought pop-up.
			Type("call WearTypeCellView#1 OnClickButton", "call WearItemCellView#0 OnClickButton", "call UiController OnClickBuyButton");
			Assert.NotNull(Find("Buy Panel/Have Buy Image"));
		}

		[Fact]
		public void J26_a_money_item_goes_to_the_billing_store_which_declines_it_unpaid_and_a_paid_receipt_makes_it_owned()
		{
			// Sets Purchaser's static store controller to null so this test does not reuse one
			// left by an earlier test.
			typeof(BrivoTro.Purchaser).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			Enter(true);
			Type("call WearTypeCellView#4 OnClickButton", "call WearItemCellView#0 OnClickButton", "call Purchaser BuyMyProduct owcm.glasses.402", "wait 1");
			Assert.Equal("已取消購買", Shown("Net Msg Image/Text"));
			Assert.Contains("\"inventory\":[]", PlayerData());

			// TestPays makes the purchase succeed; the finally resets it so later tests see unpaid
			// purchases again.
			UnityEngine.Purchasing.UnityPurchasing.TestPays = true;
			try
			{
				Type("call NetController OnClickYesButton", "call Purchaser BuyMyProduct owcm.glasses.402", "wait 1");
				Assert.Equal("操作完成\n已成功購入", Shown("Net Msg Image/Text"));
				Assert.Contains("\"inventory\":[402]", PlayerData());
			}
			finally { UnityEngine.Purchasing.UnityPurchasing.TestPays = false; }
		}

		[Fact]
		public void The_shop_shows_the_man_to_a_player_whose_wardrobe_shows_the_flower()
		{
			StartServer();
			string token = ExistingAccount();
			// The loop runs for i from 1 to 11, so eleven PATCH calls advance the story stage
			// before login.
			for (int i = 1; i < 12; i++) Server("PATCH", "/api/playerdata/storystage", null, token);
			LogInByItself();
			Type("call OWEvent.UiController GoToShopping", "wait 1");
			var ui = OWWearCloth.UiController.Instance;
			// In shop mode the man is active and the flower hidden, and the man is the main
			// character until ChangeMode False switches it to the flower.
			Assert.Equal((true, false), (ui.manChar.gameObject.activeSelf, ui.flowerChar.gameObject.activeSelf));
			Assert.Same(ui.manChar, ui.mainCharacter);
			Type("call UiController ChangeMode False");
			Assert.Same(ui.flowerChar, ui.mainCharacter);
		}

		[Fact]
		public void A_store_listing_with_no_unlock_flags_is_listed()
		{
			Enter(true);
			// A listing whose flag_unlock is empty must still be stored, found at type 1 index 0.
			WearItemInfoController.Instance.SetupAllStoreByNet("[{\"id\":104,\"item_id\":\"104\",\"type_id\":1,\"name\":\"學生制服\",\"active\":1,\"soul\":50,\"talisman\":0,\"dollar\":0,\"flag_unlock\":\"\"}]");
			Assert.Equal(104, WearItemInfoController.Instance.GetStoreItemStoreId(1, 0));
		}

		[Fact]
		public void The_true_ending_puts_its_reward_622_in_the_wardrobe()
		{
			StartServer();
			Load("Start Page");
			Engine.Run(3f);
			// No account is created; only trueEnding is set before the scene loads, and type 5
			// must then list uid 622.
			GameInfoController.Instance.gameInfo.trueEnding = true;
			Type("scene Wear Cloth", "wait 1", "call WearTypeCellView#5 OnClickButton");
			Assert.Contains(Object.FindObjectsOfType<WearItemCellView>(), c => c.wearItemInfo.uid == 622);
		}
	}
}
