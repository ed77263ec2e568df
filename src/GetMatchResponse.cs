/*
 * Serializable match data from the server: id, arena, state, player cap, players.
 */
using System;

[Serializable]
public class GetMatchResponse
{
    public int id;
    public int arenaId;
    public int state;
    public int maxPlayers;
    public IDandName[] players;
}
