/*
 * Exposes an arena id, name and player count set in the inspector as read-only properties; nothing
 * changes them at run time.
 */
using UnityEngine;

public class MockArenaArgs : MonoBehaviour
{
    [SerializeField] private int mockArenaId;
    [SerializeField] private string mockArenaName;
    [SerializeField] private int mockPlayerCount;

    public int ArenaId { get { return mockArenaId; } }
    public string ArenaName { get { return mockArenaName;} }

    public int PlayerCount { get { return mockPlayerCount; } }
}
