// Game server stand-in: the fortune-stick draw, weighted by the tiers in the data folder's LotteryPoetry.csv.
using System.Text.Json.Nodes;
using static GameServer.Server;

namespace GameServer;

public static class Gacha
{
	static readonly string[] Gains = { "soul", "talisman", "f_up", "s_up", "t_down" };

	public static void Map(WebApplication app, Store store, string data)
	{
		// Draws a tier (1 best .. 7 worst) by its weight and adds its soul, talisman and tickets to the player.
		Authed(app, store, "PATCH", "/api/lotterypoetry", call =>
		{
			int[][] tiers = File.ReadLines(Path.Combine(data, "LotteryPoetry.csv")).Skip(1).Where(l => l.Trim() != "")
				.Select(l => l.Split(',').Select(int.Parse).ToArray()).ToArray();
			int roll = Random.Shared.Next(tiers.Sum(t => t[1]));
			int[] tier = tiers.First(t => (roll -= t[1]) < 0);
			JsonObject p = call.Who.Player;
			for (int i = 0; i < Gains.Length; i++) p[Gains[i]] = (Int(p, Gains[i]) ?? 0) + tier[i + 2];
			return Results.Json(new JsonObject { ["lotterypoetry"] = tier[0], ["player_data"] = p.DeepClone() });
		});
	}
}
