using UnityEngine;

/// <summary>
/// Instance class for an arena
/// </summary>
public class ArenaInstance : MonoBehaviour
{
    #region serialize fields
    [SerializeField] public int arenaId;
    [SerializeField] public string arenaName;
    [SerializeField] public int numberOfPlayers;
    /// <summary>
    /// Arena payload held as raw bytes and passed through unchanged in both directions.
    /// </summary>
    [SerializeField] public byte[] data;
    #endregion

    #region custom methods
    /// <summary>
    /// Create the instance from a datamodel
    /// </summary>
    public void LoadFromDataModel(ArenaDataModel dataModel)
    {
        arenaId = dataModel.arenaId;
        arenaName = dataModel.arenaName;
        numberOfPlayers = dataModel.numberOfPlayers;
        data = dataModel.data;
    }
    /// <summary>
    /// Create a datamodel from a instance
    /// </summary>
    public ArenaDataModel SaveAsDataModel()
    {
        // Passes the same data array, not a copy.
        return new ArenaDataModel(arenaId, arenaName, numberOfPlayers, data);
    }
    #endregion
}
