/*
 * Asset holding the server address, route pieces and form field names used by the networking code.
 * The URL properties join the serialized pieces by plain concatenation, and the login route is
 * shared by the login, logout and register URLs. The army routes are returned as stored, without
 * the address.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Network/NetworkInfo")]
public class NetworkInfo : SingletonScriptableObject<NetworkInfo>
{
    [SerializeField]
    private string networkAddress;

    [SerializeField]
    private ArmyRoutes armyRoutes;

    [SerializeField]
    private string logInRoute = string.Empty;

    [SerializeField]
    private string registerCommand = string.Empty;

    [SerializeField]
    private string logInCommand = string.Empty;

    [SerializeField]
    private string logOutCommand = string.Empty;

    [SerializeField]
    private string registerMailField = string.Empty;

    [SerializeField]
    private string registerPasswordField = string.Empty;

    [SerializeField]
    private string logInMailField = string.Empty;

    [SerializeField]
    private string logInPasswordField = string.Empty;

    [SerializeField]
    private string testURL = string.Empty;

    public string NetworkAddress { get { return networkAddress; } }

    /// <summary>
    /// No separator is inserted, so any slashes must be part of the stored strings; with address A
    /// and route R this returns "AR".
    /// </summary>
    public string LogInRoute
    {
        get { return networkAddress + logInRoute; }
    }

    /// <summary>
    /// Example: with address A, route R and command C, this returns "ARC"; the logout and register
    /// URLs follow the same pattern.
    /// </summary>
    public string LogInURL
    {
        get { return LogInRoute + logInCommand; }
    }

    public string LogOutURL
    {
        get { return LogInRoute + logOutCommand; }
    }

    public string RegisterURL
    {
        get { return LogInRoute + registerCommand; }
    }

    public string RegisterMailField { get { return registerMailField; } }

    public string RegisterPassWordField
    {
        get { return registerPasswordField; }
    }

    public string LogInMailField { get { return logInMailField; } }

    public string LogInPasswordGield { get { return logInPasswordField; } }
    public string TestURL { get { return testURL; } }

    public string UnCache
    {
        get
        {
            return "?p="
            + Random.Range(1000000, 800000).ToString()
            + Random.Range(1000000, 800000).ToString();
        }
    }

    /// <summary>
    /// Unlike the login URLs, this is not prefixed with the network address.
    /// </summary>
    public string ArmySaveRoute { get { return armyRoutes.armySaveRoute; } }

    public string ArmyLoadRoute { get { return armyRoutes.armyLoadRoute; } }

    [System.Serializable]
    public struct ArmyRoutes
    {
        public string armySaveRoute;
        public string armyLoadRoute;
    }
}
