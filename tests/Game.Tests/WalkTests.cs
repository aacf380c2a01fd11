using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The walk (J24) against the game server stand-in.</summary>
	public class WalkTests : AppTest
	{
		/// <summary>A signed-up player whose app has its bundles and logs in by itself, now in "Take To Walk" past the walk tutorial.</summary>
		void Walker(string serverData = null)
		{
			StartServer(serverData);
			// One of each walk item, from a promotion code (100 soul come with them).
			Server("PATCH", "/api/promotion", "{\"promotion_code\":\"OMAMORI100\"}", ExistingAccount());
			PlayerPrefs.SetInt("Out Door Tutor", 1);
			LogInByItself();
			Load("Take To Walk");
			Type("wait 1", "call AlertPageController OnClickCancelButton", "wait 1");
		}

		int Player(string key) => (int)JsonNode.Parse(PlayerData())[key];

		[Fact]
		public void J24_a_walk_departs_ends_and_its_ad_doubled_reward_is_settled_and_queued_for_the_main_screen()
		{
			Walker();
			Assert.Equal("河邊", Shown("Place4/Text Frame/Text"));
			Type("call PlaceButtonInfo@Place4 OnClickPlace");
			Assert.Equal("神社", Shown("Place Panel/chooseText"));
			Type("call ChangeIconButton@GoodFeelItem Change", "call PlaceButtonInfo@Place4 OnClickPlace");
			Assert.Equal("河邊", Shown("Place Panel/chooseText"));
			Assert.Equal("成功率: 90%", Shown("Place Panel/succesText"));

			Type("call ChangeIconButton@GoodFeelItem Change", "call ChangeIconButton@SuccessItem Change", "call ChangeIconButton@NeedTimeItem Change");
			Assert.Equal("神社", Shown("Place Panel/chooseText"));
			Assert.Equal("成功率: 100%", Shown("Place Panel/succesText"));
			Assert.Equal("時間: -1 小時", Shown("Place Panel/needTimeText"));
			Type("call UiController OnClickOkButton", "call ActivePanelController GoNow", "wait 1");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.True(PlayerPrefs.HasKey("Walk End Time"));
			Assert.Equal(0, PlayerPrefs.GetInt("Success_Item"));
			Assert.Equal(1, PlayerPrefs.GetInt("Good_Feel_Item"));
			Assert.Equal(0, Player("s_up"));
			Assert.Equal(0, Player("t_down"));

			Load("Take To Walk");
			Type("wait 1");
			bool big = PlayerPrefs.GetInt("Walk Double Reward") == 1;
			int soul = PlayerPrefs.GetInt("Walk soul_reward");
			Assert.Equal(big ? "大成功" : "成功", Shown(big ? "Big Success Msg/Text" : "Success Msg/Text"));
			Type("call ActivePanelController OnClickAdButton", "wait 1");
			Assert.Equal(1, PlayerPrefs.GetInt("Walk ad"));
			Assert.Equal((soul * (big ? 4 : 2)).ToString(), Shown("Upgrade Soul Point"));
			Assert.NotEqual("AdSkipped Image", Object.FindObjectOfType<ActivePanelController>().alertPageController.currentObj.name);

			Type("call ActivePanelController OnClickOkButton", "wait 1");
			Assert.Equal("成功取得獎賞", Shown("Net Msg Image/Text"));
			Assert.Equal(200 + soul * (big ? 4 : 2), Player("soul"));
			Assert.Equal(0, Player("story_pts"));
			Type("call ActivePanelController GotoMainGame", "wait 1");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.False(PlayerPrefs.HasKey("Walk Start Time"));
			// The main screen took the queued reward event; the story points reach the server by its own call, not by the settlement.
			Assert.False(GameEventController.Instance.HasEvent());
			Type("wait 1");
			Assert.InRange(Player("story_pts"), 1, 12);
		}

		[Fact]
		public void A_lost_walk_shows_nothing_won_and_the_ad_settles_it_as_a_success()
		{
			string data = ServerData();
			// The first place never succeeds; the time item ends the walk at once.
			string places = Path.Combine(data, "AB", "myomamori_info", "PlaceInfo.csv");
			File.WriteAllText(places, File.ReadAllText(places).Replace("0,PLACE_1,0,90,1,", "0,PLACE_1,0,0,1,"));
			Walker(data);
			Type("call ChangeIconButton@NeedTimeItem Change", "call UiController OnClickOkButton", "call ActivePanelController GoNow", "wait 1", "scene Take To Walk", "wait 1");
			Assert.Equal("失敗", Shown("Lost Msg/Text"));
			Assert.Equal("0", Shown("Active Panel/soulPointText"));

			int soul = PlayerPrefs.GetInt("Walk soul_reward");
			Type("call ActivePanelController OnClickAdButton", "wait 1", "call ActivePanelController OnClickOkButton", "wait 1");
			Assert.Equal("成功", Shown("Success Msg/Text"));
			Assert.Equal(200 + soul, Player("soul"));
		}

		[Fact]
		public void A_refused_departure_is_sent_again_by_its_retry()
		{
			Walker();
			string walk = Server("POST", "/api/playerstroll", "{\"location_id\":8}");
			Type("call UiController OnClickOkButton", "call ActivePanelController GoNow", "wait 1");
			Assert.Equal("網路異常\n\n重新出發?", Shown("Place Error Image/Text"));

			Server("PATCH", "/api/playerstroll", "{\"id\":\"" + JsonNode.Parse(walk)["playerstroll"]["_id"] + "\",\"ad\":0}");
			((RendaLia.UiController)Engine.FindComponent("RendaLia.UiController")).errorYesButton.onClick.Invoke();
			Type("wait 1");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.True(PlayerPrefs.HasKey("Walk End Time"));
		}
	}
}
