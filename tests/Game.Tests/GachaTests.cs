/*
 * Runs the fortune-stick draw against a local game server whose draw table comes from a CSV, and
 * checks the shown rewards, the balances and the player record the server keeps. Player writes the
 * tiers, starts the server, stores an account token and sets the starting balances of 100 soul and
 * 10 guardian. Tests then play the ad, shake the phone or hold the box, and read the result panel.
 * OnServer parses PlayerData as JSON so that single fields can be checked.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The fortune-stick draw (J27) against the game server stand-in.</summary>
	public class GachaTests : AppTest
	{
		/// <summary>A signed-up player whose phone holds its token and balances, on a server that draws only from these tiers.</summary>
		void Player(string tiers)
		{
			string data = Path.Combine(DataDir, "server");
			Directory.CreateDirectory(data);
			// Each row gives tier, weight, soul, talisman and three item counts, in the header's
			// order.
			File.WriteAllText(Path.Combine(data, "LotteryPoetry.csv"), "tier,weight,soul,talisman,f_up,s_up,t_down\n" + tiers);
			StartServer(data);
			// The scene sends this token on its server calls for the existing account.
			PlayerPrefs.SetString("access_token", ExistingAccount());
			PlayerPrefs.SetInt("CSoul_Point", 100);
			PlayerPrefs.SetInt("Guardian_Point", 10);
		}

		JsonNode OnServer() => JsonNode.Parse(PlayerData());

		/// <summary>The phone shaken back and forth, one jolt a frame, then at rest.</summary>
		void Shake() => Type(Enumerable.Repeat(new[] { "accel 5 0 -1", "accel -5 0 -1" }, 16).SelectMany(x => x).Append("accel 0 0 0").ToArray());

		[Fact]
		public void J27_an_ad_and_a_shake_draw_a_stick_on_the_server_and_show_its_rewards()
		{
			// Tier 7 has weight 0, so the draw lands on tier 3, while the reward list still shows
			// tier 7's rewards.
			Player("3,1,800,1,0,0,1\n7,0,0,0,1,1,0\n");
			Load("Gacha");
			Assert.Equal("100", Shown("m_txtCurrencySoulValue"));
			Type("tap m_btnShowDetail");
			// The reward list shows the seven tiers in order, tier 1 first.
			Assert.Equal(new[] { "大 吉", "中 吉", "小 吉", "吉", "末 吉", "凶", "大 凶" }, Enumerable.Range(1, 7).Select(t => Shown("Tier " + t + "/Title")));
			Assert.Equal("X 1", Shown("Tier 7/Item 2/value"));

			Type("tap m_btnBack", "call GachaPanelCtrl PlayAdvertising", "wait 1");
			Shake();
			Type("wait 2");
			Assert.Equal("小 吉", Shown("Result Group/Title"));
			Assert.Equal("X 800", Shown("Result Group/Soul/value"));
			Assert.Equal("X 1", Shown("Result Group/Talisman/value"));
			Assert.Equal("減時間", Shown("Result Group/Items/Item(Clone)/itemName"));
			// Worked through: soul 100 + 800 = 900 and guardian 10 + 1 = 11, the row's talisman.
			Assert.Equal("900", Shown("m_txtCurrencySoulValue"));
			Assert.Equal("11", Shown("m_txtCurrencyGuardianValue"));
			// The t_down count of 1 shows up as the walk item's time item.
			Assert.Equal(1f, WalkItemInfo.Instance.needTimeItem);
			JsonNode player = OnServer();
			Assert.Equal(900, (int)player["soul"]);
			Assert.Equal(1, (int)player["t_down"]);

			// Two Back presses, each followed by a wait, lead back to Main Game.
			Type("call GachaPanelCtrl OnClickBack", "wait 2", "call GachaPanelCtrl OnClickBack", "wait 1");
			Assert.Equal("Main Game", Engine.ActiveScene);
		}

		[Fact]
		public void J27_a_tier_7_draw_patches_its_flag_once()
		{
			Player("7,1,0,0,1,1,0\n");
			Load("Gacha");
			Type("call GachaPanelCtrl PlayAdvertising", "wait 1", "tap m_btnGacha", "wait 2");
			Assert.Equal("大 凶", Shown("Result Group/Title"));
			// The draw button's shake slides the stick all the way out.
			Assert.Equal(-270f, Find("Stick").GetComponent<RectTransform>().anchoredPosition.y);
			// The first tier-7 draw sets its flag to "1" on the server.
			Assert.Equal("1", OnServer()["flag"]["lotterypoetry_7"].ToString());

			// The flag is reset by hand, so the next draw shows whether it is set again.
			Server("PATCH", "/api/playerdata/flag", "{\"lotterypoetry_7\":\"0\"}");
			Type("call GachaPanelCtrl OnClickBack", "wait 2", "call GachaPanelCtrl PlayAdvertising", "wait 1", "tap m_btnGacha", "wait 2");
			JsonNode player = OnServer();
			// The second draw still pays f_up, bringing it to 2, but leaves the flag at "0".
			Assert.Equal(2, (int)player["f_up"]);
			Assert.Equal("0", player["flag"]["lotterypoetry_7"].ToString());
			// The draw over, Back shows again, also after a look at the reward list.
			Type("tap m_btnConfirmResult", "wait 2", "tap m_btnShowDetail", "tap m_btnBack", "tap m_btnBack", "wait 1");
			Assert.Equal("Main Game", Engine.ActiveScene);
		}

		[Fact]
		public void J27_holding_the_stick_box_long_enough_shakes_it()
		{
			Player("1,1,2000,5,0,0,1\n");
			Load("Gacha");
			// Half a second of holding is too short to draw.
			Type("call GachaPanelCtrl PlayAdvertising", "wait 1", "hold 0.5 Gacha Gesture", "wait 1");
			Assert.Null(Find("Result Group"));
			Type("hold 1.5 Gacha Gesture", "wait 2");
			Assert.Equal("大 吉", Shown("Result Group/Title"));
		}

		[Fact]
		public void J27_offline_or_in_maintenance_the_ad_is_refused_and_nothing_is_drawn()
		{
			// The count of rewarded videos before the test, so any ad shown in the test would
			// raise it.
			int shown = IronSource.Agent.RewardedVideosShown;
			Load("Gacha");
			// No server is running yet, so the ad is refused.
			Type("wait 1", "call GachaPanelCtrl PlayAdvertising", "wait 1");
			Assert.Equal(shown, IronSource.Agent.RewardedVideosShown);

			StartServer();
			// With the server up but maintenance set, the ad is still refused.
			Type("set GameEventController isMaintain true", "call GachaPanelCtrl PlayAdvertising", "wait 1");
			Shake();
			Assert.Equal(shown, IronSource.Agent.RewardedVideosShown);
			Assert.NotNull(Find("m_playAds"));
			// The scene keeps the ad button and never reaches the draw button.
			Assert.Null(Find("m_btnGacha"));
		}

		[Fact]
		public void The_reward_list_shows_the_arrow_towards_the_rows_out_of_sight()
		{
			Load("Gacha");
			Type("tap m_btnShowDetail");
			// At the top of the list, only the bottom arrow shows.
			Assert.Null(Find("Top Arrow"));
			Assert.NotNull(Find("Bottom Arrow"));
			// With the scroll rect set to 0, the arrows swap.
			Type("set GachaPanelView m_rectScrollRect 0");
			Assert.NotNull(Find("Top Arrow"));
			Assert.Null(Find("Bottom Arrow"));
		}
	}
}
