using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

public class OverWorldNetworkManager : NetworkManagerBase
{
    /// <summary>
    /// The failure handler is never called here.
    /// </summary>
    public void StartNetwork(string matchName, Action successHandler, Action failureHandler)
    {
        // in OverWorld we do not use the network so we say its already started
        successHandler.Invoke();
    }
}
