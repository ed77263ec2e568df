/*
 * Holds the records of a two-player battle: each side's player id, squad id, experience per unit
 * and death count, plus a winner id and battle id that start at zero. Parameterless constructors
 * zero every field, and deaths are added per player through AddDeaths. BattlesContainer is a
 * network behaviour whose serialization hooks write and read no data.
 */
using System;
using UnityEngine.Networking;

[Serializable]
public class Battle
{
    public BattlePlayerEnitiy player1;
    public BattlePlayerEnitiy player2;

    public int winnerPlayerId;
    public int id;


    public Battle(BattlePlayerEnitiy player1, BattlePlayerEnitiy player2)
    {
        this.player1 = player1;
        this.player2 = player2;
        this.winnerPlayerId = 0;
        this.id = 0;
    }

    public Battle()
    {
        this.player1 = new BattlePlayerEnitiy();
        this.player2 = new BattlePlayerEnitiy();
        this.winnerPlayerId = 0;
        this.id = 0;
    }

    public void AddDeaths(int playerId, int deaths)
    {
        // Only player1's id is checked, so any other id, even one matching neither side, adds to
        // player2.
        if (playerId == player1.playerId)
        {
            this.player1.deaths += deaths;
        }
        else 
        {
            this.player2.deaths += deaths;
        }
    }
}

[Serializable]
public class BattlePlayerEnitiy
{
    public int playerId;
    public int squadId;
    public int xpPerUnit;
    public int deaths;

    public BattlePlayerEnitiy(int playerId, int squadId, int xpPerUnit)
    {
        this.playerId = playerId;
        this.squadId = squadId;
        this.xpPerUnit = xpPerUnit;
        this.deaths = 0;
    }

    public BattlePlayerEnitiy()
    {
        this.playerId = 0;
        this.squadId = 0;
        this.xpPerUnit = 0;
        this.deaths = 0;
    }
}

public class BattlesContainer : NetworkBehaviour
{
    private void UNetVersion() { }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // Returning false tells UNET that this object wrote nothing to sync.
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
       
    }
}
