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
			int soul = PlayerPrefs.GetInt("Walk soul_reward"), story = PlayerPrefs.GetInt("Walk story_pts_reward");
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
			// The settled amounts, not the departure's, reach the main screen.
			Assert.Equal(story * (big ? 4 : 2), Player("story_pts"));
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
			// Its OK leaves the walk unsettled on the server: seen again, it is still lost.
			Type("call ActivePanelController OnClickOkButton", "scene Take To Walk", "wait 1");
			Assert.Equal("失敗", Shown("Lost Msg/Text"));

			int soul = PlayerPrefs.GetInt("Walk soul_reward");
			Type("call ActivePanelController OnClickAdButton", "wait 1", "call ActivePanelController OnClickOkButton", "wait 1");
			Assert.Equal("成功", Shown("Success Msg/Text"));
			Assert.Equal(200 + soul, Player("soul"));
		}

		[Fact]
		public void The_ad_on_a_big_success_doubles_it_with_the_outfit_bonus_taken_once()
		{
			// Dressed in the shrine maiden's robe: 50% more soul.
			Directory.CreateDirectory(Path.Combine(DataDir, "UserData"));
			File.WriteAllText(Path.Combine(DataDir, "UserData", "ChararterWear.db"), "{\"typeId\":1,\"itemId\":102}\n");
			Walker();
			Type("call ChangeIconButton@NeedTimeItem Change", "call UiController OnClickOkButton", "call ActivePanelController GoNow", "wait 1");
			// The departure's reply as it reads for a big success.
			PlayerPrefs.SetInt("Walk Status", 1);
			PlayerPrefs.SetInt("Walk Double Reward", 1);
			Type("scene Take To Walk", "wait 1");
			int soul = PlayerPrefs.GetInt("Walk soul_reward") * 150 / 100;
			Assert.Equal((soul * 2).ToString(), Shown("Upgrade Soul Point"));
			Type("call ActivePanelController OnClickAdButton", "wait 1");
			Assert.Equal((soul * 4).ToString(), Shown("Upgrade Soul Point"));
		}

		[Fact]
		public void A_place_the_app_does_not_know_is_passed_over()
		{
			string data = ServerData();
			Walker(data);
			// The server now lists a new place first and has lowered the first place's success rate.
			string places = Path.Combine(data, "AB", "myomamori_info", "PlaceInfo.csv");
			File.WriteAllText(places, File.ReadAllText(places).Replace("0,PLACE_1,0,90,", "9,PLACE_10,0,50,1,10,1,1,20,2,3\n0,PLACE_1,0,50,"));
			Type("scene Take To Walk", "wait 1", "call UiController OnClickOkButton");
			Assert.Equal("成功率: 50%", Shown("Active Panel/succesText"));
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
