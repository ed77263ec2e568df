/*
 * Serializable match entry from the server: id, arena, state, player cap, players.
 */
using System;

[Serializable]
public class GetPlayerMatchesResponse
{
    public int id;
    public int arenaId;
    public int state;
    public int maxPlayers;
    public IDandName[] players;
}
