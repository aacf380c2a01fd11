// Game server stand-in: the main screen's daily rewards (waking up, with a second one after a rewarded ad; sharing) and the stone store paid in the phone's store.
using System.Text.Json.Nodes;
using static GameServer.Server;

namespace GameServer;

public static class Rewards
{
	static readonly string[] Gains = { "soul", "talisman", "favorability", "f_up", "s_up", "t_down" };

	/// <summary>The day's first wake-up reward, then the smaller one of the ad or a later ring: soul, talisman, favorability, f_up, s_up, t_down.</summary>
	static readonly int[][] WakeUp = { new[] { 50, 1, 100, 0, 0, 0 }, new[] { 30, 0, 0, 1, 1, 1 } };

	const int ShareTalisman = 3;

	/// <summary>The stones on sale, each bought in the phone's store under its own product id there.</summary>
	static readonly JsonObject[] Stones =
	{
		Stone(1, 60, 8, "owcm.stone.60"),
		Stone(2, 330, 38, "owcm.stone.330"),
		Stone(3, 700, 78, "owcm.stone.700"),
	};

	static JsonObject Stone(int id, int amount, int dollar, string product) => new()
	{
		["id"] = id, ["name"] = "桔梗石 " + amount, ["desc"] = amount + " 桔梗石", ["active"] = 1, ["amount"] = amount, ["dollar"] = dollar,
		["playstore_product_id"] = product, ["appstore_product_id"] = "ios." + product,
	};

	public static void Map(WebApplication app, Store store)
	{
		var wakeUps = new Dictionary<Account, DateTime>();
		var shares = new Dictionary<Account, DateTime>();

		// The first call of a day gives the wake-up reward, any later one (the ad's second) the smaller; the reply is the player with the "reward" given.
		// None is refused: the app waits on its "reward" with the screen locked.
		Authed(app, store, "PATCH", "/api/playerdata/alertreward", call =>
		{
			int[] gains;
			lock (wakeUps)
			{
				gains = WakeUp[wakeUps.TryGetValue(call.Who, out DateTime day) && day == DateTime.Today ? 1 : 0];
				wakeUps[call.Who] = DateTime.Today;
			}
			var reward = new JsonObject();
			for (int i = 0; i < Gains.Length; i++)
			{
				reward[Gains[i]] = gains[i];
				PlayerData.Add(call.Who.Player, Gains[i], gains[i]);
			}
			JsonObject reply = call.Who.Player.DeepClone().AsObject();
			reply["reward"] = reward;
			return Results.Json(reply);
		});

		// Once a day: talismans added; the reply is the player.
		Authed(app, store, "PATCH", "/api/playerdata/sharereward", call =>
		{
			lock (shares)
			{
				if (shares.TryGetValue(call.Who, out DateTime day) && day == DateTime.Today) return Message("Share reward already received.", 422);
				shares[call.Who] = DateTime.Today;
			}
			PlayerData.Add(call.Who.Player, "talisman", ShareTalisman);
			return Results.Json(call.Who.Player);
		});

		Authed(app, store, "GET", "/api/storestone/all", call => Results.Json(new JsonArray(Stones.Select(s => (JsonNode)s.DeepClone()).ToArray())));

		// A paid receipt for the stone's product in that store adds its stones, once a transaction.
		Authed(app, store, "POST", "/api/playerstonepurchase", call =>
		{
			JsonObject stone = Stones.FirstOrDefault(s => Int(s, "id") == Int(call.Body, "store_id"));
			if (stone == null) return Message("No query results for the store stone.", 404);
			if (Unpaid(store, call.Body, stone) is IResult refused) return refused;
			PlayerData.Add(call.Who.Player, "stone", Int(stone, "amount").Value);
			return Results.Json(call.Who.Player);
		});
	}
}
