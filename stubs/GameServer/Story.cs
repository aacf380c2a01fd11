// Game server stand-in: the story chapters' rewards and progress, the keepsakes the story gives, and the endings' rewards.
using System.Text.Json.Nodes;
using static GameServer.Server;

namespace GameServer;

public static class Story
{
	// Each ending (t, n, b) by its flag and the wear item it gives.
	static readonly Dictionary<string, (string Flag, int Item)> Endings = new() { ["t"] = ("te", 622), ["n"] = ("ne", 506), ["b"] = ("be", 317) };

	public static void Map(WebApplication app, Store store, string data)
	{
		var rewarded = new Dictionary<Account, HashSet<int>>();

		// A chapter's soul and talisman, from its row of the story table, once for each chapter.
		Authed(app, store, "PATCH", "/api/playerdata/storystagereward", call =>
		{
			PlayerData.StoryRow row = PlayerData.Story(data, Int(call.Body, "story_stage") ?? 0);
			if (row == null) return Message("Story stage not found.", 404);
			lock (rewarded)
				if (!(rewarded.TryGetValue(call.Who, out HashSet<int> got) ? got : rewarded[call.Who] = new HashSet<int>()).Add(row.Id))
					return Results.Json("Story Stage reward already received.");
			PlayerData.Add(call.Who.Player, "soul", row.Soul);
			PlayerData.Add(call.Who.Player, "talisman", row.Talisman);
			return Results.Json(call.Who.Player);
		});

		// The player's story stage moves on to the next chapter, the one just played.
		Authed(app, store, "PATCH", "/api/playerdata/storystage", call =>
		{
			PlayerData.Add(call.Who.Player, "story_stage", 1);
			return Results.Json(call.Who.Player);
		});

		Authed(app, store, "PATCH", "/api/playerdata/keepsake/add", call =>
		{
			if (Int(call.Body, "item") is not int item) return Message("The item field is required.", 422);
			JsonArray keepsake = call.Who.Player["keepsake"].AsArray();
			if (!keepsake.Any(k => (int)k == item)) keepsake.Add(item);
			return Results.Json(call.Who.Player);
		});

		// The ending's flag, and its wear item in the inventory.
		Authed(app, store, "PATCH", "/api/playerdata/endingreward", call =>
		{
			if (!Endings.TryGetValue(Str(call.Body, "type") ?? "", out var ending)) return Message("The selected type is invalid.", 422);
			JsonObject p = call.Who.Player;
			p["flag"][ending.Flag] = "1";
			JsonArray inventory = p["inventory"].AsArray();
			if (!inventory.Any(i => (int)i == ending.Item)) inventory.Add(ending.Item);
			return Results.Json(p);
		});
	}
}
