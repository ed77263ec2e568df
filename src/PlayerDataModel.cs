/*
 * Holds a player's server-side state plus running totals for this object's lifetime. FromResponse
 * fills the public fields from the server response. The Uranium, Scrap and Fuel properties add
 * every increase to a Gained total and every decrease to a Spend total, and they raise change
 * events. The kill counters, match counter and purchased part ids only raise events. Writing the
 * public fields directly skips both the totals and the events.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerDataModel
{
	public int playerId;
	public int level;
	public int xp;
	public EliteStatus eliteStatus;
	public int uranium;
	public int fuel;
	public int scrap;
	public string countryCode;
	public int tier;
	public int[] purchasedUnitPartIds;
	public Faction faction;
	public LevelingDataModel levelingDataModel;

	/// <summary>
	/// These are private and lack SerializeField, so Unity's serializer leaves them out. The totals
	/// start at zero and isWinner starts at true.
	/// </summary>
	private int armiesKilled;
	private int heroeskilled;
	private int matchesPlayed;
	private int expGained;
	private int uraniumGained;
	private int scrapGained;
	private int fuelGained;
	private int uraniumSpend;
	private int scrapSpend;
	private int fuelSpend;
	private Faction factionP2;
	private bool isWinner =  true;


	public event Action<int> OnChangeUranium;
	public event Action<int> OnChangeScrap;
	public event Action<int> OnChangeFuel;
	public event Action OnChangeArmiesKilled;
	public event Action OnChangeHeroesKilled;
	public event Action OnChangeMatchesPlayed;
	public event Action OnChangePurchasedUnitPartIds;

	public PlayerDataModel() { }

	public PlayerDataModel(int playerId, EliteStatus eliteStatus, int armiesKilled, int heroeskilled,
		int matchesPlayed, int uranium, int fuel, int scrap, string countryCode, int[] purchasedUnitPartIds, Faction faction,
		int xp, int tier, LevelingDataModel levelingDataModel)
	{
		this.playerId = playerId;
		this.eliteStatus = eliteStatus;
		// level is taken from the leveling model rather than passed in, so levelingDataModel must
		// not be null.
		this.level = levelingDataModel.playerLevel;
		this.xp = xp;
		this.armiesKilled = armiesKilled;
		this.heroeskilled = heroeskilled;
		this.matchesPlayed = matchesPlayed;
		this.uranium = uranium;
		this.fuel = fuel;
		this.scrap = scrap;
		this.countryCode = countryCode;
		this.tier = tier;
		this.purchasedUnitPartIds = purchasedUnitPartIds;
		this.faction = faction;
		this.levelingDataModel = levelingDataModel;
	}

	public int Uranium
	{
		get { return uranium; }
		set
		{
			// Setting the current value does nothing: no total changes and no event fires.
			if (value == uranium)
				return;

			// Example: uranium 100 set to 70 adds 30 to uraniumSpend, and then setting it to 120
			// adds 50 to uraniumGained. Both totals only ever grow.
			if (value > uranium)
				uraniumGained += value - uranium;
			else
				uraniumSpend += uranium - value;

			// The event receives the new value but fires before the field is written, so a handler
			// that reads Uranium still sees the old amount.
			if (OnChangeUranium != null)
				OnChangeUranium(value);
			uranium = value;
		}
	}
	public int Scrap
	{
		get { return scrap; }
		set
		{
			if (value == scrap)
				return;

			if (value > scrap)
				scrapGained += value - scrap;
			else
				scrapSpend += scrap - value;

			// Same order as Uranium: handlers get the new value as the argument and the old one
			// through Scrap.
			if (OnChangeScrap != null)
				OnChangeScrap(value);
			scrap = value;
		}
	}
	public int Fuel
	{
		get { return fuel; }
		set
		{
			if (value == fuel)
				return;

			if (value > fuel)
				fuelGained += value - fuel;
			else
				fuelSpend += fuel - value;

			if (OnChangeFuel != null)
				OnChangeFuel(value);
			fuel = value;
		}
	}

	public int ExpGained
	{
		get
		{
			return expGained;
		}

		set
		{
			expGained = value;
		}
	}

	public int UraniumGained
	{
		get
		{
			return uraniumGained;
		}
	}

	public int ScrapGained
	{
		get
		{
			return scrapGained;
		}
	}

	public int FuelGained
	{
		get
		{
			return fuelGained;
		}
	}

	public int UraniumSpend
	{
		get
		{
			return uraniumSpend;
		}
	}

	public int ScrapSpend
	{
		get
		{
			return scrapSpend;
		}
	}

	public int FuelSpend
	{
		get
		{
			return fuelSpend;
		}
	}

	public bool IsWinner
	{
		get
		{
			return isWinner;
		}
		set
		{
			isWinner = value;
		}
	}

	public Faction FactionP2
	{
		get
		{
			return factionP2;
		}
		set
		{
			factionP2 = value;
		}
	}


	public int ArmiesKilled
	{
		get { return armiesKilled; }
		set
		{
			// Unlike the resource setters, these fire even when the value is unchanged, pass no
			// value, and run before the field is stored.
			if (OnChangeArmiesKilled != null)
				OnChangeArmiesKilled();
			armiesKilled = value;
		}
	}
	public int Heroeskilled
	{
		get { return heroeskilled; }
		set
		{
			if (OnChangeHeroesKilled != null)
				OnChangeHeroesKilled();
			heroeskilled = value;
		}
	}
	public int MatchesPlayed
	{
		get { return matchesPlayed; }
		set
		{
			if (OnChangeMatchesPlayed != null)
				OnChangeMatchesPlayed();
			matchesPlayed = value;
		}
	}
	public int[] PurchasedUnitPartIds
	{
		get { return purchasedUnitPartIds; }
		set
		{
			// The array is stored before the event fires, so handlers that read
			// PurchasedUnitPartIds see the new ids.
			purchasedUnitPartIds = value;
			if (OnChangePurchasedUnitPartIds != null)
				OnChangePurchasedUnitPartIds();
		}
	}
	
	public static PlayerDataModel FromResponse(GetPlayerResponse response)
	{
		// The response's level becomes a LevelingDataModel, and the constructor takes the player
		// level from it.
		return new PlayerDataModel(response.id, response.eliteStatus, response.armiesKilled, response.heroeskilled,
			response.matchesPlayed, response.uranium, response.fuel, response.scrap, response.countryCode,
			response.purchasedUnitPartIds, response.faction, response.xp, response.tier,
            LevelingDataModel.FromGetLevelResponse(response.level));
	}

	public void AddFuel(int fuel)
	{
		// Goes through the Fuel property, so a negative amount counts as spending and fires the
		// event, and zero changes nothing. AddScrap and AddUranium behave the same way.
		Fuel += fuel;
	}

	public void AddScrap(int scrap)
	{
		Scrap += scrap;
	}

	public void AddUranium(int uranium)
	{
		Uranium += uranium;
	}
}
