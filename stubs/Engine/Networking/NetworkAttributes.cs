// Stand-in for the attributes of Unity's UNet HLAPI (UnityEngine.Networking), written for this project. Without
// UNet's weaver they only mark code: a [Command] or [ClientRpc] method called directly runs where it is called.
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SyncVarAttribute : Attribute
    {
        /// <summary>The method UNet's weaver would call on clients when the value changes.</summary>
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientAttribute : Attribute { }
}
