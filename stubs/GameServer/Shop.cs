// Game server stand-in: the wear-item and store listings read from the asset host's Info/Info/WearItem.csv, purchases paid in game currency, and the kept outfit.
using System.Text.Json.Nodes;
using static GameServer.Server;

namespace GameServer;

public static class Shop
{
	static readonly string[] Appearance = { "cloth", "hair", "eye", "glasses", "ear", "head", "neck", "facial", "mouth", "tooth", "hand", "gift", "bg", "ui" };

	public static void Map(WebApplication app, Store store, string data)
	{
		// A listing is on sale (active) when its row is active and it has a price; the player's own are those whose every piece is in the inventory.
		Authed(app, store, "GET", "/api/wearitem/all", call => Results.Json(Listings(data)));
		Authed(app, store, "GET", "/api/storeitem/all", call => Results.Json(Listings(data)));
		Authed(app, store, "GET", "/api/wearitem/active", call => Results.Json(Listings(data, l => Int(l, "active") == 1)));
		Authed(app, store, "GET", "/api/storeitem/active/", call => Results.Json(Listings(data, l => Int(l, "active") == 1)));
		Authed(app, store, "GET", "/api/storeitem/player", call =>
		{
			var owned = call.Who.Player["inventory"].AsArray().Select(n => n.ToString()).ToHashSet();
			return Results.Json(Listings(data, l => Str(l, "item_id").Split(';').All(owned.Contains)));
		});

		// Paid in soul or talisman at the listing's price in that currency, or in the phone's store with a receipt checked as the stones' are.
		Authed(app, store, "POST", "/api/playerpurchase", call => Str(call.Body, "payment_method") switch
		{
			"soul" or "talisman" => Buy(call, data, Str(call.Body, "payment_method"), Str(call.Body, "payment_method")),
			"playstore" or "appstore" => Buy(call, data, null, null, store),
			_ => Message("The payment method is invalid.", 422),
		});
		Authed(app, store, "POST", "/api/playeritempurchase", call => Buy(call, data, "dollar", "stone"));

		Authed(app, store, "PATCH", "/api/playerdata/appearance", call =>
		{
			var appearance = new JsonObject();
			foreach (string part in Appearance) appearance[part] = Int(call.Body, part) ?? 0;
			call.Who.Player["appearance"] = appearance;
			return Results.Json(call.Who.Player);
		});
	}

	/// <summary>Takes the listing's price (its field priceKey) from the player's balanceKey, or with a store, checks the receipt paid there; then adds its pieces to the inventory.</summary>
	static IResult Buy(Call call, string data, string priceKey, string balanceKey, Store paidIn = null)
	{
		JsonObject p = call.Who.Player, listing = Listings(data).OfType<JsonObject>().FirstOrDefault(l => Int(l, "id") == Int(call.Body, "store_id"));
		if (listing == null) return Message("No query results for the store item.", 404);
		if (paidIn != null && Unpaid(paidIn, call.Body, listing) is IResult refused) return refused;
		if (priceKey != null)
		{
			int price = Int(listing, priceKey) ?? 0, balance = Int(p, balanceKey) ?? 0;
			if (price <= 0) return Message("The item is not sold for " + balanceKey + ".", 422);
			if (balance < price) return Message("Not enough " + balanceKey + ".", 422);
			p[balanceKey] = balance - price;
		}
		JsonArray inventory = p["inventory"].AsArray();
		foreach (string piece in Str(listing, "item_id").Split(';'))
			if (int.TryParse(piece, out int id) && !inventory.Any(n => n.ToString() == id.ToString())) inventory.Add(id);
		return Results.Json(p);
	}

	/// <summary>Each row of WearItem.csv as a listing, filtered; the file has a header row and no quoted fields.</summary>
	static JsonArray Listings(string data, Func<JsonObject, bool> keep = null)
	{
		string file = Path.Combine(data, "Info", "Info", "WearItem.csv");
		var result = new JsonArray();
		if (!File.Exists(file)) return result;
		string[] lines = File.ReadAllLines(file).Where(l => l.Trim() != "").ToArray();
		string[] head = lines.FirstOrDefault()?.Split(',') ?? new string[0];
		foreach (string line in lines.Skip(1))
		{
			string[] cells = line.Split(',');
			string Cell(string name) { int i = Array.IndexOf(head, name); return i >= 0 && i < cells.Length ? cells[i].Trim() : ""; }
			int Num(string name) => int.TryParse(Cell(name), out int n) ? n : 0;
			int soul = Num("price_soul"), talisman = Num("price_talisman"), dollar = Num("price_dollar");
			var listing = new JsonObject
			{
				["id"] = Num("id"), ["item_id"] = Cell("item_id"), ["type_id"] = Num("type_id"),
				["name"] = Cell("name"), ["desc"] = Cell("desc"),
				["active"] = Num("active") == 1 && soul + talisman + dollar > 0 ? 1 : 0,
				["playstore_product_id"] = Cell("product_id"), ["appstore_product_id"] = Cell("product_id"),
				["soul"] = soul, ["talisman"] = talisman, ["dollar"] = dollar,
				["story_stage_unlock"] = Num("story_stage_unlock"),
				["flag_unlock"] = Cell("flag_unlock") == "" ? "0" : Cell("flag_unlock"),
			};
			if (keep == null || keep(listing)) result.Add(listing);
		}
		return result;
	}
}
