/*
 * Serializable arena record that converts to a create request and is filled from create or get
 * responses, whose data field arrives as Base64 text and is decoded into bytes.
 */
using System;
using UnityEngine;

[Serializable]
public struct ArenaDataModel
{
    public int arenaId;
    public string arenaName;
    public int numberOfPlayers;

    public byte[] data;

    public ArenaDataModel(int arenaId, string arenaName, int numberOfPlayers, byte[] data)
    {
        this.arenaId = arenaId;
        this.arenaName = arenaName;
        this.numberOfPlayers = numberOfPlayers;
        this.data = data;
    }

    public CreateArenaRequest ToCreateArenaRequest()
    {
        return new CreateArenaRequest(arenaName, numberOfPlayers, data);
    }

    /// <summary>
    /// This overwrites the fields in place; because this is a struct, calling it on a copy leaves
    /// the original unchanged.
    /// </summary>
    public void FromCreateArenaResponse(CreateArenaResponse response)
    {
        arenaId = response.arenaId;
        arenaName = response.name;
        numberOfPlayers = response.numberOfPlayers;
        data = Convert.FromBase64String(response.data);
    }

    public static ArenaDataModel FromGetArenaResponse(GetArenaResponse response)
    {
        return new ArenaDataModel(response.id, response.name, response.numberOfPlayers, Convert.FromBase64String(response.data));
    }
}
