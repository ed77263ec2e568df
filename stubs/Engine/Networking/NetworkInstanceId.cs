// Stand-in for UnityEngine.Networking.NetworkInstanceId (UNet HLAPI), written for this project.
using System;

namespace UnityEngine.Networking
{
    /// <summary>The id the server gives an object when it spawns it; 0 until then.</summary>
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        /// <summary>Names no object: FindLocalObject finds nothing for it.</summary>
        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);

        private readonly uint value;

        public NetworkInstanceId(uint value) { this.value = value; }

        public uint Value => value;

        public bool Equals(NetworkInstanceId other) => value == other.value;
        public override bool Equals(object obj) => obj is NetworkInstanceId other && Equals(other);
        public override int GetHashCode() => (int)value;
        public override string ToString() => value.ToString();
    }
}
