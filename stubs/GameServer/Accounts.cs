// Game server stand-in: accounts, tokens and player data kept in memory, and the auth and playerdata paths.
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using static GameServer.Server;

namespace GameServer;

public class Account
{
	public string Email, Password;
	/// <summary>The player as GET /api/playerdata returns it; paths change it in place.</summary>
	public JsonObject Player;
}

public class Store
{
	public const int TokenLifetime = 365 * 24 * 3600;
	readonly Dictionary<string, Account> byEmail = new(StringComparer.OrdinalIgnoreCase);
	readonly Dictionary<string, Account> byToken = new();
	/// <summary>The store transactions already paid in, each good once.</summary>
	public readonly HashSet<string> Receipts = new();

	public Account Find(string email) { lock (this) return byEmail.GetValueOrDefault(email); }

	/// <summary>Adds the account unless the e-mail is taken; null when it is.</summary>
	public Account Add(Account a) { lock (this) return byEmail.TryAdd(a.Email, a) ? a : null; }

	public Account ByToken(string token) { lock (this) return byToken.GetValueOrDefault(token); }

	/// <summary>A new pair of tokens for the account, in the shape the app stores.</summary>
	public JsonObject Issue(Account a)
	{
		string access = RandomNumberGenerator.GetHexString(48, true), refresh = RandomNumberGenerator.GetHexString(48, true);
		lock (this) byToken[access] = a;
		return new JsonObject { ["token_type"] = "Bearer", ["expires_in"] = TokenLifetime, ["access_token"] = access, ["refresh_token"] = refresh };
	}

	public void Revoke(string token) { lock (this) byToken.Remove(token); }
}

public static class Accounts
{
	static readonly string[] Flags = { "te", "ne", "be", "te_post", "ne_post", "be_post", "week_post", "99_photo", "18_stroll", "valentine_19", "blackvalentine_19", "lotterypoetry_7" };

	public static void Map(WebApplication app, Store store)
	{
		app.MapPost("/api/auth/signup", async (HttpContext c) =>
		{
			JsonObject b = await Body(c.Request) ?? new JsonObject();
			string email = Str(b, "email") ?? "", password = Str(b, "password") ?? "";
			var errors = new JsonObject();
			void Check(bool bad, string field, string text) { if (bad && !errors.ContainsKey(field)) errors[field] = new JsonArray(text); }
			Check(string.IsNullOrWhiteSpace(Str(b, "first_name")), "first_name", "The first name field is required.");
			Check(string.IsNullOrWhiteSpace(Str(b, "last_name")), "last_name", "The last name field is required.");
			Check(email == "", "email", "The email field is required.");
			Check(!(MailAddress.TryCreate(email, out MailAddress m) && m.Address == email), "email", "The email must be a valid email address.");
			Check(store.Find(email) != null, "email", "The email has already been taken.");
			Check(password.Length < 6, "password", "The password must be at least 6 characters.");
			Check(password != Str(b, "password_confirmation"), "password", "The password confirmation does not match.");
			var account = new Account { Email = email, Password = password, Player = NewPlayer(b) };
			if (errors.Count == 0 && store.Add(account) == null) Check(true, "email", "The email has already been taken.");
			if (errors.Count > 0) return Results.Json(new JsonObject { ["message"] = "The given data was invalid.", ["errors"] = errors }, statusCode: 422);
			return Results.Json(store.Issue(account), statusCode: 201);
		});

		app.MapPost("/api/auth/login", async (HttpContext c) =>
		{
			JsonObject b = await Body(c.Request) ?? new JsonObject();
			string email = Str(b, "email"), password = Str(b, "password");
			var errors = new JsonObject();
			if (string.IsNullOrEmpty(email)) errors["email"] = new JsonArray("The email field is required.");
			if (string.IsNullOrEmpty(password)) errors["password"] = new JsonArray("The password field is required.");
			if (errors.Count > 0) return Results.Json(new JsonObject { ["message"] = "The given data was invalid.", ["errors"] = errors }, statusCode: 422);
			Account a = store.Find(email);
			if (a == null || a.Password != password) return Message("Unauthorized", 401);
			return Results.Json(new JsonObject { ["token"] = store.Issue(a) });
		});

		Authed(app, store, "GET", "/api/auth/logout", call =>
		{
			store.Revoke(call.Http.Headers.Authorization.ToString().Substring(7).Trim());
			return Message("Successfully logged out", 200);
		});

		// The social sign-in stand-in: a plain page, and nobody is signed in. The app opens it without a token.
		app.MapGet("/api/auth/social/login/google", () => Results.Content(
			"<html><head><title>Google</title></head><body><h1>Google 登入</h1><p>此處無法使用 Google 帳戶登入，請以電郵及密碼登入。</p></body></html>",
			"text/html; charset=utf-8"));

		Authed(app, store, "GET", "/api/playerdata", call => Results.Json(call.Who.Player));

		Authed(app, store, "PATCH", "/api/playerdata", call =>
		{
			JsonObject p = call.Who.Player, b = call.Body;
			foreach (string key in new[] { "first_name", "last_name", "job" })
				if (Str(b, key) is string v) p[key] = v;
			JsonObject dob = p["dob"].AsObject();
			if (Int(b, "doy") is int y) dob["year"] = y;
			if (Int(b, "dom") is int m) dob["month"] = m;
			if (Int(b, "dod") is int d) dob["day"] = d;
			return Results.Json(p);
		});
	}

	/// <summary>A new player: the profile from the sign-up, the starting balances, nothing owned, every flag off.</summary>
	static JsonObject NewPlayer(JsonObject b)
	{
		var flag = new JsonObject();
		foreach (string f in Flags) flag[f] = "0";
		return new JsonObject
		{
			["email"] = Str(b, "email"),
			["first_name"] = Str(b, "first_name"),
			["last_name"] = Str(b, "last_name"),
			["job"] = Str(b, "job") ?? "0",
			["dob"] = new JsonObject { ["year"] = Int(b, "doy") ?? 2000, ["month"] = Int(b, "dom") ?? 1, ["day"] = Int(b, "dod") ?? 1 },
			["soul"] = 100, ["talisman"] = 10, ["favorability"] = 0, ["shop_level"] = 1, ["story_pts"] = 0, ["stone"] = 0,
			["f_up"] = 0, ["s_up"] = 0, ["t_down"] = 0,
			["story_stage"] = 1,
			["inventory"] = new JsonArray(),
			["keepsake"] = new JsonArray(),
			["flag"] = flag,
		};
	}
}
