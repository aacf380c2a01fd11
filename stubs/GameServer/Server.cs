// Game server stand-in: builds the HTTP app on loopback, finds the data folder, and gives the paths their shared helpers.
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>A call on a path that needs a login: who is calling, the JSON body, and the request itself.</summary>
public record Call(Account Who, JsonObject Body, HttpRequest Http)
{
	public string Route(string name) => Http.RouteValues[name]?.ToString();
}

public static class Server
{
	/// <summary>Starts the server in-process; port 0 takes a free port. The bound address is Address(app).</summary>
	public static WebApplication Start(string url = "http://127.0.0.1:0", string dataDir = null)
	{
		WebApplication app = Build(new[] { "--urls", url }, dataDir);
		app.StartAsync().GetAwaiter().GetResult();
		return app;
	}

	/// <summary>The address the started server really listens on, e.g. http://127.0.0.1:41234.</summary>
	public static string Address(WebApplication app) => app.Urls.First();

	/// <summary>The app with every path; the data folder is dataDir, else --data, else src/Data found upward.</summary>
	public static WebApplication Build(string[] args, string dataDir = null)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
		builder.Logging.SetMinimumLevel(LogLevel.Warning);
		if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://127.0.0.1:5080");
		WebApplication app = builder.Build();
		string data = dataDir ?? builder.Configuration["data"] ?? FindData();
		var store = new Store();
		Accounts.Map(app, store);
		Settings.Map(app, store);
		Assets.Map(app, Path.GetFullPath(data));
		PlayerData.Map(app, store, Path.GetFullPath(data));
		Shop.Map(app, store, Path.GetFullPath(data));
		Walks.Map(app, store, Path.GetFullPath(data));
		Gacha.Map(app, store, Path.GetFullPath(data));
		Story.Map(app, store, Path.GetFullPath(data));
		Rewards.Map(app, store);
		return app;
	}

	static string FindData()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				if (Directory.Exists(Path.Combine(dir.FullName, "src", "Data"))) return Path.Combine(dir.FullName, "src", "Data");
		throw new DirectoryNotFoundException("src/Data not found; give --data DIR");
	}

	public static IResult Message(string text, int status) => Results.Json(new JsonObject { ["message"] = text }, statusCode: status);

	/// <summary>Maps a path the caller may use only with "Authorization: Bearer &lt;access_token&gt;"; each account's calls run one at a time.</summary>
	public static void Authed(WebApplication app, Store store, string method, string path, Func<Call, IResult> handler) =>
		app.MapMethods(path, new[] { method }, async (HttpContext c) =>
		{
			string auth = c.Request.Headers.Authorization.ToString();
			Account who = auth.StartsWith("Bearer ") ? store.ByToken(auth.Substring(7).Trim()) : null;
			if (who == null) return Message("Unauthenticated.", 401);
			JsonObject body = await Body(c.Request);
			if (body == null) return Message("The given data was invalid.", 400);
			lock (who) return handler(new Call(who, body, c.Request));
		});

	/// <summary>The request's JSON object; empty when there is no body, null when it is not a JSON object.</summary>
	public static async Task<JsonObject> Body(HttpRequest request)
	{
		string text = await new StreamReader(request.Body).ReadToEndAsync();
		if (string.IsNullOrWhiteSpace(text)) return new JsonObject();
		try { return JsonNode.Parse(text) as JsonObject; }
		catch (System.Text.Json.JsonException) { return null; }
	}

	/// <summary>Null when the body holds a paid receipt, not used before, for the listing's product in the phone's store it names; else the refusal.</summary>
	public static IResult Unpaid(Store store, JsonObject b, JsonObject listing)
	{
		string method = Str(b, "payment_method"), product = Str(b, "store_product_id") ?? "", transaction = Str(b, "transaction_id") ?? "";
		if (method != "playstore" && method != "appstore") return Message("The payment method is invalid.", 422);
		if (product != Str(listing, method + "_product_id") || !(Str(b, "receipt_meta") ?? "").Contains(product)) return Message("The receipt is not for this item.", 422);
		if (Str(b, "status") != "success" || transaction == "") return Message("The purchase was not paid.", 422);
		lock (store.Receipts)
			if (!store.Receipts.Add(transaction)) return Message("The receipt has already been used.", 422);
		return null;
	}

	public static string Str(JsonObject o, string key) => o[key] is JsonValue v ? v.ToString() : null;

	public static int? Int(JsonObject o, string key) =>
		o[key] is JsonValue v && (v.TryGetValue(out int i) || int.TryParse(v.ToString(), out i)) ? i : null;
}
