/*
 * Carries an arena's name, player count and map bytes, with the bytes stored as Base64 text.
 */
using System;
using UnityEngine.SceneManagement;

[Serializable]
public struct CreateArenaRequest
{
	public string Name;
	public int numberOfPlayers;
	public string Data;

	public CreateArenaRequest(string Name, int numberOfPlayers, byte[] Data)
	{
		this.Name = Name;
		this.numberOfPlayers = numberOfPlayers;
		this.Data = Convert.ToBase64String(Data);
	}
}
