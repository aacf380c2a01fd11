// Game server stand-in: the Setting Scene's paths, promotion codes and the story reset.
using System.Text.Json.Nodes;
using static GameServer.Server;

namespace GameServer;

public static class Settings
{
	/// <summary>The promotion codes the server holds, each with its reward; a code gives it once.</summary>
	static readonly Dictionary<string, JsonObject> Codes = new()
	{
		["OMAMORI100"] = new JsonObject { ["soul"] = 100, ["talisman"] = 10, ["favorability"] = 0, ["f_up"] = 1, ["s_up"] = 1, ["t_down"] = 1, ["wear_item"] = 0 },
		["YUKATA"] = new JsonObject { ["soul"] = 0, ["talisman"] = 0, ["favorability"] = 50, ["f_up"] = 0, ["s_up"] = 0, ["t_down"] = 0, ["wear_item"] = 103 },
	};

	/// <summary>Reset codes 1 to 6: the talisman each costs and the story stage it goes back to.</summary>
	static readonly int[] ResetCost = { 0, 10, 30, 50, 80, 100 }, ResetStage = { 1, 3, 6, 8, 10, 12 };

	public static void Map(WebApplication app, Store store)
	{
		var used = new HashSet<string>();

		// Every reply carries the player, an error's too.
		static IResult Reply(JsonObject player, string key, JsonNode value, int status = 200)
		{
			JsonObject reply = player.DeepClone().AsObject();
			reply[key] = value;
			return Results.Json(reply, statusCode: status);
		}

		Authed(app, store, "PATCH", "/api/promotion", call =>
		{
			JsonObject p = call.Who.Player;
			string code = Str(call.Body, "promotion_code") ?? "";
			const string problem = "There was a problem redeeming this promotion code, that promotion code ";
			if (!Codes.TryGetValue(code, out JsonObject reward)) return Reply(p, "message", problem + "does not exist.", 422);
			lock (used) if (!used.Add(code)) return Reply(p, "message", problem + "has been used.", 422);
			foreach (string key in new[] { "soul", "talisman", "favorability", "f_up", "s_up", "t_down" })
				p[key] = (Int(p, key) ?? 0) + (int)reward[key];
			int item = (int)reward["wear_item"];
			JsonArray inventory = p["inventory"].AsArray();
			if (item != 0 && !inventory.Any(i => (int)i == item)) inventory.Add(item);
			return Reply(p, "reward", reward.DeepClone());
		});

		Authed(app, store, "PATCH", "/api/playerdata/reset", call =>
		{
			JsonObject p = call.Who.Player;
			int code = Int(call.Body, "story_stage") ?? 0;
			if (code < 1 || code > ResetStage.Length) return Reply(p, "message", "The story stage must be between 1 and " + ResetStage.Length + ".", 422);
			int talisman = Int(p, "talisman") ?? 0;
			if (talisman < ResetCost[code - 1]) return Reply(p, "message", "Not enough talisman.", 422);
			p["talisman"] = talisman - ResetCost[code - 1];
			p["story_pts"] = 0;
			p["story_stage"] = ResetStage[code - 1];
			return Results.Json(p);
		});
	}
}
