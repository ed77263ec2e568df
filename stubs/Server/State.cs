// Stand-in for the game's backend server, written for this project: its state, in memory, filled
// from seed.json.
using System.Text.Json;

namespace GameServer;

public class Player
{
    public int Id { get; set; }
    public string DisplayName { get; set; }
    public int EliteStatus { get; set; }
    public int ArmiesKilled { get; set; }
    public int Heroeskilled { get; set; }
    public int MatchesPlayed { get; set; }
    public int Uranium { get; set; }
    public int Fuel { get; set; }
    public int Scrap { get; set; }
    public int Insurances { get; set; }
    public string CountryCode { get; set; }
    public List<int> PurchasedUnitPartIds { get; set; } = new();
    public int Faction { get; set; }
    public int Xp { get; set; }
}

public class User
{
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public Player Player { get; set; }
}

public class Level
{
    public int Number { get; set; }
    public int RequiredXp { get; set; }
    public int Tier { get; set; }
    public int Squad1Size { get; set; }
    public int Squad2Size { get; set; }
    public int Squad3Size { get; set; }
    public int Squad4Size { get; set; }
    public int Squad5Size { get; set; }
    public int Uranium { get; set; }
    public int Scrap { get; set; }
    public int Diesel { get; set; }
}

public class Army
{
    public int Id { get; set; }
    public int PlayerId { get; set; }
    public int[] UnitPartIds { get; set; }
    public int Slot { get; set; }
    public int UnitCount { get; set; }
    public int UnitType { get; set; }
}

public class Blueprint
{
    public int Id { get; set; }
    public int PlayerId { get; set; }
    public int UnitType { get; set; }
    public string Name { get; set; }
    public int[] UnitPartIds { get; set; }
}

public class Arena
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int NumberOfPlayers { get; set; }
    public string Data { get; set; }
}

public class Match
{
    public const int New = 0, Open = 1, Started = 2, Finished = 3;
    public int Id { get; set; }
    public int ArenaId { get; set; }
    public int State { get; set; }
    public int MaxPlayers { get; set; }
    public List<IdAndName> Players { get; set; } = new();
}

public class IdAndName
{
    public int Id { get; set; }
    public string Name { get; set; }
}

public class Purchase
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string MomentUtc { get; set; }
    public string TransactionId { get; set; }
    public string StoreId { get; set; }
    public string ProductId { get; set; }
    public string CurrencieCode { get; set; }
    public decimal LocalizedPrice { get; set; }
}

/// <summary>Uranium paid for one unit of each resource bought with buyResource.</summary>
public class Prices
{
    public int Fuel { get; set; }
    public int Scrap { get; set; }
    public int Insurance { get; set; }
}

public class State
{
    public List<User> Users { get; set; } = new();
    public List<Level> Levels { get; set; } = new();
    public List<JsonElement> UnitParts { get; set; } = new();
    public List<Army> Armies { get; set; } = new();
    public List<Blueprint> Blueprints { get; set; } = new();
    public List<Arena> Arenas { get; set; } = new();
    public List<Match> Matches { get; set; } = new();
    public List<Purchase> Purchases { get; set; } = new();
    public Prices Prices { get; set; }
    /// <summary>Token -> user id, and user id -> signing key; given out at log-in.</summary>
    public Dictionary<string, int> Tokens { get; } = new();
    public Dictionary<int, byte[]> SigningKeys { get; } = new();
    private int nextId = 1000;

    public int NextId() => ++nextId;

    public static State Seed() => JsonSerializer.Deserialize<State>(
        File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), Backend.Json);

    public JsonElement UnitPart(int id) => UnitParts.FirstOrDefault(p => p.GetProperty("id").GetInt32() == id);

    public int Cost(JsonElement part, string resource) => part.TryGetProperty(resource, out var v) ? v.GetInt32() : 0;

    /// <summary>The highest level whose required experience the player has.</summary>
    public Level LevelOf(Player player) => Levels.Where(l => l.RequiredXp <= player.Xp).OrderBy(l => l.Number).LastOrDefault() ?? Levels[0];
}
