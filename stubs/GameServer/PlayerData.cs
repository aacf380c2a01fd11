// Game server stand-in: the playerdata PATCHes of the main screen (good-feel sync, story points, quiz reward, flags).
using System.Text.Json.Nodes;
using static GameServer.Server;

namespace GameServer;

public static class PlayerData
{
	public static void Map(WebApplication app, Store store, string data)
	{
		Authed(app, store, "PATCH", "/api/playerdata/favorability/sync", call =>
		{
			call.Who.Player["favorability"] = Math.Max(0, Int(call.Body, "amount") ?? 0);
			return Results.Json(call.Who.Player);
		});

		Authed(app, store, "PATCH", "/api/playerdata/story_pts/add", call =>
		{
			Add(call.Who.Player, "story_pts", Int(call.Body, "amount") ?? 0);
			return Results.Json(call.Who.Player);
		});

		// A right answer gives the quiz soul of the player's chapter in the story table, a wrong one half of it.
		Authed(app, store, "PATCH", "/api/playerdata/qareward", call =>
		{
			StoryRow row = Story(data, (int)call.Who.Player["story_stage"]);
			if (row == null) return Message("Story stage not found.", 404);
			Add(call.Who.Player, "soul", Int(call.Body, "correct") == 1 ? row.QaSoul : row.QaSoul / 2);
			return Results.Json(call.Who.Player);
		});

		// Only the flags the player has are set, each to "1" or "0".
		Authed(app, store, "PATCH", "/api/playerdata/flag", call =>
		{
			JsonObject flag = call.Who.Player["flag"].AsObject();
			foreach (var pair in call.Body)
				if (flag.ContainsKey(pair.Key)) flag[pair.Key] = Str(call.Body, pair.Key) == "1" ? "1" : "0";
			return Results.Json(call.Who.Player);
		});
	}

	public static void Add(JsonObject player, string key, int amount) => player[key] = Math.Max(0, (int)player[key] + amount);

	/// <summary>A chapter of the story table the app ships (MainGame/StoryFlow.csv in the data folder).</summary>
	public record StoryRow(int Id, int Soul, int Talisman, int QaSoul);

	public static StoryRow Story(string data, int id)
	{
		string file = Path.Combine(data, "MainGame", "StoryFlow.csv");
		if (!File.Exists(file)) return null;
		foreach (string line in File.ReadLines(file).Skip(1))
		{
			string[] cells = line.Split(',');
			if (cells.Length > 12 && int.TryParse(cells[0], out int rowId) && rowId == id)
				return new StoryRow(rowId, int.Parse(cells[6]), int.Parse(cells[7]), int.Parse(cells[12]));
		}
		return null;
	}
}
