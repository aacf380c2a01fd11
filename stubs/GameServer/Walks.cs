// Game server stand-in: the walk places (from the data folder's PlaceInfo.csv), and starting, reading and settling a player's walk.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using static GameServer.Server;

namespace GameServer;

public static class Walks
{
	const string PlacesFile = "AB/myomamori_info/PlaceInfo.csv";
	const int GoodFeelLimit = 500000;

	public static void Map(WebApplication app, Store store, string data)
	{
		var walks = new Dictionary<Account, JsonObject>();

		Authed(app, store, "GET", "/api/stroll/all", call => Results.Json(new JsonArray(Places(data).Select(p => (JsonNode)p.DeepClone()).ToArray())));

		Authed(app, store, "POST", "/api/playerstroll", call =>
		{
			JsonObject p = call.Who.Player, b = call.Body;
			JsonObject place = Places(data).FirstOrDefault(x => Int(x, "location_id") == Int(b, "location_id"));
			if (place == null) return Message("The selected location id is invalid.", 422);
			lock (walks)
				if (walks.TryGetValue(call.Who, out JsonObject old) && End(old) > DateTime.Now) return Message("A stroll is already in progress.", 422);
			string[] items = { "f_up", "s_up", "t_down" };
			bool[] used = items.Select(i => Int(b, i) > 0).ToArray();
			if (items.Where((i, n) => used[n] && Int(p, i) < 1).Any()) return Message("Not enough items.", 422);
			for (int n = 0; n < items.Length; n++) if (used[n]) p[items[n]] = Int(p, items[n]) - 1;

			// Success: the place's rate, the player's good-feel rate, 20 for the success item and 20 for the good-feel item.
			int chance = Int(place, "success").Value + Int(p, "favorability").GetValueOrDefault() * 100 / GoodFeelLimit + (used[1] ? 20 : 0) + (used[0] ? 20 : 0);
			bool success = RandomNumberGenerator.GetInt32(100) < chance;
			DateTime start = DateTime.Now;
			var walk = new JsonObject
			{
				["_id"] = RandomNumberGenerator.GetHexString(24, true),
				["location_id"] = Int(place, "location_id"),
				["status"] = success ? 1 : 0,
				["double_reward"] = success && RandomNumberGenerator.GetInt32(2) == 1 ? 1 : 0,
				["soul_reward"] = Draw(place, "soul"),
				["talisman_reward"] = Draw(place, "talisman"),
				["story_pts_reward"] = Draw(place, "story_pts"),
				["start"] = Date(start),
				["end"] = Date(start.AddHours(Math.Max(0, Int(place, "duration").Value - (used[2] ? 2 : 0)))),
			};
			lock (walks) walks[call.Who] = walk;
			return Results.Json(new JsonObject { ["playerstroll"] = walk.DeepClone() });
		});

		Authed(app, store, "GET", "/api/playerstroll", call =>
		{
			lock (walks)
				return Results.Json(walks.TryGetValue(call.Who, out JsonObject walk) ? new JsonObject { ["playerstroll"] = walk.DeepClone() } : new JsonObject());
		});

		// Settles the walk and credits its soul and talisman: nothing for a lost walk, double for a big success (double_reward).
		// The ad lifts the result one step, as the app shows it: a lost walk is settled as a success, a success as a big one, a big one doubles again.
		Authed(app, store, "PATCH", "/api/playerstroll", call =>
		{
			JsonObject p = call.Who.Player;
			JsonObject walk;
			lock (walks)
			{
				if (!walks.TryGetValue(call.Who, out walk) || Str(walk, "_id") != Str(call.Body, "id")) return Message("Stroll not found.", 404);
				walks.Remove(call.Who);
			}
			int status = Int(walk, "status").Value, doubled = Int(walk, "double_reward").Value;
			int factor = status == 0 ? 0 : doubled == 1 ? 2 : 1;
			if (Int(call.Body, "ad") > 0)
			{
				factor = factor == 0 ? 1 : factor * 2;
				status = 1;
				doubled = factor > 1 ? 1 : 0;
			}
			var reply = new JsonObject { ["_id"] = Str(walk, "_id"), ["status"] = status, ["double_reward"] = doubled };
			// The story points are only told: the app adds them itself (PATCH story_pts/add) when the reward reaches the main screen.
			foreach ((string reward, string balance) in new[] { ("soul_reward", "soul"), ("talisman_reward", "talisman"), ("story_pts_reward", null) })
			{
				int amount = Int(walk, reward).Value * factor;
				reply[reward] = amount;
				if (balance != null) p[balance] = Int(p, balance).GetValueOrDefault() + amount;
			}
			return Results.Json(reply);
		});
	}

	/// <summary>The places as GET /api/stroll/all gives them, read from the data folder's place table.</summary>
	static List<JsonObject> Places(string data)
	{
		string path = Path.Combine(data, PlacesFile);
		if (!File.Exists(path)) return new List<JsonObject>();
		string[] keys = { "location_id", "name", "favorability", "success", "duration", "soul_min", "talisman_min", "story_pts_min", "soul_max", "talisman_max", "story_pts_max" };
		return File.ReadLines(path).Skip(1).Where(l => l.Trim() != "").Select(l =>
		{
			string[] cells = l.Split(',');
			var place = new JsonObject();
			for (int i = 0; i < keys.Length; i++)
				place[keys[i]] = i == 1 ? JsonValue.Create(cells[i].Trim()) : JsonValue.Create(int.Parse(cells[i], CultureInfo.InvariantCulture));
			return place;
		}).ToList();
	}

	static int Draw(JsonObject place, string reward) =>
		RandomNumberGenerator.GetInt32(Int(place, reward + "_min").Value, Int(place, reward + "_max").Value + 1);

	/// <summary>A time in the server's date form, read by the app as local time.</summary>
	static JsonObject Date(DateTime t) => new JsonObject
	{
		["date"] = t.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture),
		["timezone_type"] = 3,
		["timezone"] = TimeZoneInfo.Local.Id,
	};

	static DateTime End(JsonObject walk) =>
		DateTime.ParseExact(Str(walk["end"].AsObject(), "date"), "yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
}
