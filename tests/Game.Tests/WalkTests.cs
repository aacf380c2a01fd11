using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The walk (J24) against the game server stand-in.</summary>
	public class WalkTests : AppTest
	{
		string token;

		/// <summary>A signed-up player whose app has its bundles and logs in by itself, now in "Take To Walk" past the walk tutorial.</summary>
		void Walker(string serverData = null)
		{
			StartServer(serverData);
			token = ExistingAccount();
			// One of each walk item, from a promotion code (100 soul come with them).
			Http("PATCH", "/api/promotion", "{\"promotion_code\":\"OMAMORI100\"}");
			PlayerPrefs.SetInt("Out Door Tutor", 1);
			LogInByItself();
			// The walk's places come from the bundles, which the first start downloads after the data controllers woke.
			Restart();
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			Load("Take To Walk");
			Type("wait 1", "call AlertPageController OnClickCancelButton", "wait 1");
		}

		/// <summary>Another phone of the same player calling the server.</summary>
		string Http(string method, string path, string body = null)
		{
			using var http = new HttpClient();
			if (token != null) http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
			var request = new HttpRequestMessage(new HttpMethod(method), ServerAddress + path);
			if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
			return http.Send(request).Content.ReadAsStringAsync().Result;
		}

		int Player(string key) => (int)JsonNode.Parse(Http("GET", "/api/playerdata"))[key];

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

			Type("call ActivePanelController OnClickOkButton", "wait 1");
			Assert.Equal("成功取得獎賞", Shown("Net Msg Image/Text"));
			Assert.Equal(200 + soul * (big ? 4 : 2), Player("soul"));
			Type("call ActivePanelController GotoMainGame", "wait 1");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.False(PlayerPrefs.HasKey("Walk Start Time"));
			// The main screen took the queued reward event.
			Assert.False(GameEventController.Instance.HasEvent());
		}

		[Fact]
		public void A_lost_walk_shows_nothing_won_and_the_ad_settles_it_as_a_success()
		{
			string data = Path.Combine(DataDir, "server");
			foreach (string file in Directory.GetFiles(Resources.FindUp(Path.Combine("src", "Data")), "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(data, Path.GetRelativePath(Resources.FindUp(Path.Combine("src", "Data")), file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			// The first place never succeeds and takes no time.
			string places = Path.Combine(data, "AB", "myomamori_info", "PlaceInfo.csv");
			File.WriteAllText(places, File.ReadAllText(places).Replace("0,PLACE_1,0,90,1,", "0,PLACE_1,0,0,0,"));
			Walker(data);
			Type("call UiController OnClickOkButton", "call ActivePanelController GoNow", "wait 1", "scene Take To Walk", "wait 1");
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
			string walk = Http("POST", "/api/playerstroll", "{\"location_id\":8}");
			Type("call UiController OnClickOkButton", "call ActivePanelController GoNow", "wait 1");
			Assert.Equal("網路異常\n\n重新出發?", Shown("Place Error Image/Text"));

			Http("PATCH", "/api/playerstroll", "{\"id\":\"" + JsonNode.Parse(walk)["playerstroll"]["_id"] + "\",\"ad\":0}");
			((RendaLia.UiController)Engine.FindComponent("RendaLia.UiController")).errorYesButton.onClick.Invoke();
			Type("wait 1");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.True(PlayerPrefs.HasKey("Walk End Time"));
		}
	}
}
