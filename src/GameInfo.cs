/*
 * Singleton asset that exposes one integer version number, set in the asset and defaulting to 1.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Global Data/GameInfo")]
public class GameInfo : SingletonScriptableObject<GameInfo>
{
    [SerializeField]
    private int version = 1;

    public int Version
    {
        get
        {
            return version;
        }
    }
}
