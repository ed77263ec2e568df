// Stand-in for the game's backend server, written for this project: one handler per ServerAPI
// endpoint the game calls. Replies are computed from the request and the state: a token only for a
// known user and password, a signed request only with the user's signing key, a purchase only when
// the resources cover it.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public static class Backend
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    public static State State { get; private set; } = State.Seed();

    /// <summary>Starts again from the seed.</summary>
    public static void Reset() => State = State.Seed();

    public static WebApplication Create(string url)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();
        MapUsers(app);
        MapArmies(app);
        MapMatches(app);
        MapPlayers(app);
        return app;
    }

    private static void MapUsers(WebApplication app)
    {
        app.MapPost("/api/token", (JsonObject body) =>
        {
            var user = State.Users.FirstOrDefault(u => (u.UserName == (string)body["userName"] || u.Email == (string)body["userName"]) && u.Password == (string)body["password"]);
            return user == null ? Results.Unauthorized() : Results.Ok(LogIn(user));
        });
        app.MapPost("/api/register", (JsonObject body) =>
        {
            string name = (string)body["userName"];
            if (string.IsNullOrEmpty(name) || State.Users.Any(u => u.UserName == name)) return Results.Conflict("user name taken");
            int id = State.NextId();
            var user = new User { UserId = id, UserName = name, Email = (string)body["email"], Password = (string)body["password"], Player = new Player { Id = id, DisplayName = name } };
            State.Users.Add(user);
            return Results.Ok(LogIn(user));
        });
        app.MapGet("/api/me", (HttpContext http) => Authorized(http, user => Results.Ok(UserReply(user))));
        app.MapGet("/api/users", (HttpContext http) => Authorized(http, user => Results.Ok(State.Users.Select(UserReply))));
        app.MapGet("/api/levels", (HttpContext http) => Authorized(http, user => Results.Ok(State.Levels)));
        app.MapGet("/api/unitParts", (HttpContext http) => Authorized(http, user => Results.Ok(State.UnitParts)));
        app.MapGet("/api/arenas/{id:int}", (HttpContext http, int id) => Authorized(http, user =>
            State.Arenas.FirstOrDefault(a => a.Id == id) is Arena arena ? Results.Ok(arena) : Results.NotFound()));
    }

    private static void MapArmies(WebApplication app)
    {
        app.MapGet("/api/armies", (HttpContext http) => Authorized(http, user => Results.Ok(State.Armies.Where(a => a.PlayerId == user.UserId))));
        app.MapPost("/api/armies", (HttpContext http, Army army) => Authorized(http, user => Results.Ok(AddArmy(user, army.UnitPartIds, army.Slot, army.UnitCount, army.UnitType))));
        app.MapPost("/api/armies/fromBlueprint", (HttpContext http, JsonObject body) => Authorized(http, user =>
        {
            var blueprint = State.Blueprints.FirstOrDefault(b => b.Id == (int)body["blueprintId"] && b.PlayerId == user.UserId);
            return blueprint == null ? Results.NotFound() : Results.Ok(AddArmy(user, blueprint.UnitPartIds, (int)body["slot"], (int)body["unitCount"], (int)body["unitType"]));
        }));
        app.MapPost("/api/armies/kill/{id:int}", (HttpContext http, int id) => Authorized(http, user =>
            State.Armies.RemoveAll(a => a.Id == id && a.PlayerId == user.UserId) > 0 ? Results.Ok() : Results.NotFound()));
        app.MapPost("/api/armies/addUnits/{id:int}", (HttpContext http, int id, int count) => Authorized(http, user =>
        {
            var army = State.Armies.FirstOrDefault(a => a.Id == id && a.PlayerId == user.UserId);
            if (army == null) return Results.NotFound();
            army.UnitCount += count;
            return Results.Ok(army);
        }));
        app.MapGet("/api/blueprints/{id:int}", (HttpContext http, int id) => Authorized(http, user =>
            State.Blueprints.FirstOrDefault(b => b.Id == id && b.PlayerId == user.UserId) is Blueprint b ? Results.Ok(b) : Results.NotFound()));
        app.MapGet("/api/blueprints/byUnitType/{type:int}", (HttpContext http, int type) => Authorized(http, user =>
            State.Blueprints.LastOrDefault(b => b.UnitType == type && b.PlayerId == user.UserId) is Blueprint b ? Results.Ok(b) : Results.NotFound()));
        app.MapPost("/api/blueprints", (HttpContext http, Blueprint body) => Authorized(http, user =>
        {
            if (body.UnitPartIds == null || body.UnitPartIds.Length == 0 || body.UnitPartIds.Any(id => State.UnitPart(id).ValueKind == JsonValueKind.Undefined)) return Results.BadRequest("unknown unit part");
            var blueprint = new Blueprint { Id = State.NextId(), PlayerId = user.UserId, Name = body.Name, UnitPartIds = body.UnitPartIds, UnitType = State.UnitPart(body.UnitPartIds[0]).GetProperty("unitType").GetInt32() };
            State.Blueprints.Add(blueprint);
            return Results.Ok(blueprint);
        }));
        app.MapDelete("/api/blueprints/{id:int}", (HttpContext http, int id) => Authorized(http, user =>
            State.Blueprints.RemoveAll(b => b.Id == id && b.PlayerId == user.UserId) > 0 ? Results.Ok() : Results.NotFound()));
    }

    private static void MapMatches(WebApplication app)
    {
        app.MapGet("/api/matches", (HttpContext http) => Authorized(http, user =>
            State.Matches.LastOrDefault(m => m.Players.Any(p => p.Id == user.UserId)) is Match m ? Results.Ok(m) : Results.NotFound()));
        app.MapGet("/api/matches/{id:int}", (HttpContext http, int id) => Authorized(http, user => InMatch(id, null, m => m)));
        // The first player to join an arena gets a New match; the next joins the open one.
        app.MapPost("/api/matches/join/{arenaId:int}", (HttpContext http, int arenaId) => Authorized(http, user =>
        {
            var arena = State.Arenas.FirstOrDefault(a => a.Id == arenaId);
            if (arena == null) return Results.NotFound();
            var match = State.Matches.FirstOrDefault(m => m.ArenaId == arenaId && m.State == Match.Open && m.Players.Count < m.MaxPlayers && m.Players.All(p => p.Id != user.UserId));
            if (match == null)
            {
                match = new Match { Id = State.NextId(), ArenaId = arenaId, State = Match.New, MaxPlayers = arena.NumberOfPlayers };
                State.Matches.Add(match);
            }
            match.Players.Add(new IdAndName { Id = user.UserId, Name = user.UserName });
            return Results.Ok(match);
        }));
        app.MapPost("/api/matches/open/{id:int}", (HttpContext http, int id) => Authorized(http, user => InMatch(id, user, m => { m.State = Match.Open; return m; })));
        app.MapPost("/api/matches/start/{id:int}", (HttpContext http, int id) => Authorized(http, user => InMatch(id, user, m => { m.State = Match.Started; return m; })));
        app.MapPost("/api/matches/removePlayer/{id:int}", (HttpContext http, int id) => Authorized(http, user => InMatch(id, user, m => { m.Players.RemoveAll(p => p.Id == user.UserId); return m; })));
        app.MapPost("/api/matches/addPlayer/{id:int}", (HttpContext http, int id) => Authorized(http, user => InMatch(id, null, m =>
        {
            if (m.Players.All(p => p.Id != user.UserId)) m.Players.Add(new IdAndName { Id = user.UserId, Name = user.UserName });
            return new { matchId = m.Id, arenaId = m.ArenaId, state = m.State, maxPlayerCount = m.MaxPlayers, players = m.Players };
        })));
        app.MapDelete("/api/matches/{id:int}", (HttpContext http, int id) => Authorized(http, user => InMatch(id, user, m => State.Matches.Remove(m))));
        app.MapPost("/api/matches/finish", (HttpContext http, JsonObject body) => Authorized(http, user =>
        {
            var players = body["players"].AsArray();
            string hash = string.Join(",", players.SelectMany(p => new[] { (int)p["playerId"], (int)p["xpEarned"] }));
            if (!Signed(user, body, hash)) return Results.Unauthorized();
            return InMatch((int)body["id"], user, m =>
            {
                m.State = Match.Finished;
                foreach (var p in players)
                {
                    var player = State.Users.FirstOrDefault(u => u.UserId == (int)p["playerId"])?.Player;
                    if (player == null) continue;
                    player.Xp += (int)p["xpEarned"];
                    player.MatchesPlayed++;
                }
                return m;
            });
        }));
    }

    private static void MapPlayers(WebApplication app)
    {
        app.MapPut("/api/players/me", (HttpContext http, JsonObject body) => Authorized(http, user =>
        {
            if (!Signed(user, body, $"{body["displayName"]},{body["countryCode"]},{body["fuel"]},{body["scrap"]},{body["uranium"]}")) return Results.Unauthorized();
            var player = user.Player;
            player.DisplayName = (string)body["displayName"];
            player.CountryCode = (string)body["countryCode"];
            player.Fuel = (int)body["fuel"];
            player.Scrap = (int)body["scrap"];
            player.Uranium = (int)body["uranium"];
            player.Faction = (int)body["faction"];
            return Results.Ok(PlayerReply(player));
        }));
        app.MapPost("/api/players/me/buyUnitPart", (HttpContext http, JsonObject body) => Authorized(http, user =>
        {
            int id = (int)body["unitPartId"];
            if (!Signed(user, body, id.ToString())) return Results.Unauthorized();
            var part = State.UnitPart(id);
            var player = user.Player;
            if (part.ValueKind == JsonValueKind.Undefined) return Results.NotFound();
            if (player.PurchasedUnitPartIds.Contains(id)) return Results.Conflict("already bought");
            int uranium = State.Cost(part, "uraniumCost"), fuel = State.Cost(part, "fuelCost"), scrap = State.Cost(part, "scrapCost");
            if (player.Uranium < uranium || player.Fuel < fuel || player.Scrap < scrap) return Results.BadRequest("not enough resources");
            player.Uranium -= uranium;
            player.Fuel -= fuel;
            player.Scrap -= scrap;
            player.PurchasedUnitPartIds.Add(id);
            return Results.Ok(PlayerReply(player));
        }));
        app.MapPost("/api/players/me/buyResource", (HttpContext http, JsonObject body) => Authorized(http, user =>
        {
            int fuel = (int)body["fuel"], scrap = (int)body["scrap"], insurances = (int)body["insurances"];
            if (!Signed(user, body, $"{fuel},{scrap},{insurances}")) return Results.Unauthorized();
            var player = user.Player;
            int cost = fuel * State.Prices.Fuel + scrap * State.Prices.Scrap + insurances * State.Prices.Insurance;
            if (fuel < 0 || scrap < 0 || insurances < 0 || cost > player.Uranium) return Results.BadRequest("not enough uranium");
            player.Uranium -= cost;
            player.Fuel += fuel;
            player.Scrap += scrap;
            player.Insurances += insurances;
            return Results.Ok(PlayerReply(player));
        }));
        app.MapGet("/api/purchases", (HttpContext http) => Authorized(http, user => Results.Ok(State.Purchases.Where(p => p.UserId == user.UserId))));
        app.MapPost("/api/purchases", (HttpContext http, JsonObject body) => Authorized(http, user =>
        {
            string transactionId = (string)body["transactionId"];
            if (!Signed(user, body, $"{body["currencyCode"]},{body["productId"]},{body["storeId"]},{transactionId},{body["uranium"]},{body["insurances"]}")) return Results.Unauthorized();
            if (string.IsNullOrEmpty(transactionId) || State.Purchases.Any(p => p.TransactionId == transactionId)) return Results.Conflict("transaction already recorded");
            decimal.TryParse((string)body["localizedPrice"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal price);
            var purchase = new Purchase { Id = State.NextId(), UserId = user.UserId, MomentUtc = DateTime.UtcNow.ToString("o"), TransactionId = transactionId, StoreId = (string)body["storeId"], ProductId = (string)body["productId"], CurrencieCode = (string)body["currencyCode"], LocalizedPrice = price };
            State.Purchases.Add(purchase);
            user.Player.Uranium += (int)body["uranium"];
            user.Player.Insurances += (int)body["insurances"];
            return Results.Ok(purchase);
        }));
    }

    private static object LogIn(User user)
    {
        string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
        byte[] key = RandomNumberGenerator.GetBytes(32);
        State.Tokens[token] = user.UserId;
        State.SigningKeys[user.UserId] = key;
        return new { token, signingKey = Convert.ToBase64String(key) };
    }

    private static IResult Authorized(HttpContext http, Func<User, IResult> handler)
    {
        string header = http.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ") || !State.Tokens.TryGetValue(header.Substring(7), out int id)) return Results.Unauthorized();
        return handler(State.Users.First(u => u.UserId == id));
    }

    /// <summary>The request's signature must be HMAC-SHA256 of the hash text with the user's key.</summary>
    private static bool Signed(User user, JsonObject body, string hash)
    {
        using var hmac = new HMACSHA256(State.SigningKeys[user.UserId]);
        return (string)body["signature"] == Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(hash)));
    }

    private static IResult InMatch(int id, User member, Func<Match, object> change)
    {
        var match = State.Matches.FirstOrDefault(m => m.Id == id);
        if (match == null || (member != null && match.Players.All(p => p.Id != member.UserId))) return Results.NotFound();
        return Results.Ok(change(match));
    }

    private static Army AddArmy(User user, int[] unitPartIds, int slot, int unitCount, int unitType)
    {
        var army = new Army { Id = State.NextId(), PlayerId = user.UserId, UnitPartIds = unitPartIds, Slot = slot, UnitCount = unitCount, UnitType = unitType };
        State.Armies.Add(army);
        return army;
    }

    private static object UserReply(User user) => new { userId = user.UserId, userName = user.UserName, email = user.Email, player = PlayerReply(user.Player) };

    private static object PlayerReply(Player p)
    {
        var level = State.LevelOf(p);
        return new
        {
            id = p.Id, eliteStatus = p.EliteStatus, armiesKilled = p.ArmiesKilled, heroeskilled = p.Heroeskilled, matchesPlayed = p.MatchesPlayed,
            uranium = p.Uranium, fuel = p.Fuel, scrap = p.Scrap, countryCode = p.CountryCode, purchasedUnitPartIds = p.PurchasedUnitPartIds,
            faction = p.Faction, xp = p.Xp, tier = level.Tier, level,
        };
    }
}
