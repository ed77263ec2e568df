// Stand-in for Unity's UNet matchmaker (UnityEngine.Networking.Match and .Types), written for this project: the
// matches are kept in memory, shared by every NetworkMatch, and each call answers its callback at once.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public enum NodeID : ushort { Invalid = 0 }
}

namespace UnityEngine.Networking.Match
{
    /// <summary>A match as one member holds it: the match's id and the member's node.</summary>
    public class MatchInfo
    {
        public NetworkID networkId { get; }
        public NodeID nodeId { get; }

        internal MatchInfo(NetworkID networkId, NodeID nodeId)
        {
            this.networkId = networkId;
            this.nodeId = nodeId;
        }
    }

    /// <summary>A match as ListMatches reports it.</summary>
    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; }
        public int currentSize { get; }

        internal MatchInfoSnapshot(NetworkID networkId, int currentSize)
        {
            this.networkId = networkId;
            this.currentSize = currentSize;
        }
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataDelegate<T>(bool success, string extendedInfo, T responseData);

        private sealed class Match
        {
            public NetworkID Id;
            public string Name;
            public uint Size;
            public readonly List<NodeID> Members = new List<NodeID>();
        }

        private static readonly List<Match> matches = new List<Match>();
        private static ulong lastMatchId;
        private static ushort lastNodeId;

        /// <summary>Creates a match with its creator as the first member.</summary>
        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataDelegate<MatchInfo> callback)
            => callback(true, "", Create(matchName, matchSize));

        /// <summary>One page of the matches whose name contains the filter (all of them for an empty filter).</summary>
        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataDelegate<List<MatchInfoSnapshot>> callback)
        {
            var page = matches.Where(m => m.Name.Contains(matchNameFilter ?? ""))
                .Skip(startPageNumber * resultPageSize).Take(resultPageSize)
                .Select(m => new MatchInfoSnapshot(m.Id, m.Members.Count)).ToList();
            callback(true, "", page);
        }

        /// <summary>Adds a member to the match while it has room.</summary>
        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataDelegate<MatchInfo> callback)
        {
            Match match = Find(netId);
            if (match == null) callback(false, "Match " + netId + " not found", null);
            else if (match.Members.Count >= match.Size) callback(false, "Match " + netId + " is full", null);
            else callback(true, "", new MatchInfo(match.Id, AddMember(match)));
        }

        public void DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
        {
            bool removed = matches.Remove(Find(netId));
            callback(removed, removed ? "" : "Match " + netId + " not found");
        }

        /// <summary>Takes a member out of the match; a match left empty is removed.</summary>
        public void DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback)
        {
            Match match = Find(netId);
            bool dropped = match != null && match.Members.Remove(dropNodeId);
            if (dropped && match.Members.Count == 0) matches.Remove(match);
            callback(dropped, dropped ? "" : "Node " + dropNodeId + " is not in match " + netId);
        }

        internal static MatchInfo Create(string matchName, uint matchSize)
        {
            var match = new Match { Id = (NetworkID)(++lastMatchId), Name = matchName ?? "", Size = matchSize };
            matches.Add(match);
            return new MatchInfo(match.Id, AddMember(match));
        }

        private static NodeID AddMember(Match match)
        {
            var node = (NodeID)(++lastNodeId);
            match.Members.Add(node);
            return node;
        }

        private static Match Find(NetworkID netId) => matches.FirstOrDefault(m => m.Id == netId);

        internal static void Clear()
        {
            matches.Clear();
            lastMatchId = 0;
            lastNodeId = 0;
        }
    }
}
