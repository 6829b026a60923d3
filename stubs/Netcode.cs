// Stand-in for Netcode for GameObjects (Unity.Netcode) and Unity.Collections' FixedString4096Bytes.
// One process, no transport: RPC methods run in place where they are called, and the host starts
// the network manager as a host (server and client at once).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        private readonly List<ulong> _connectedClientsIds = new List<ulong>();

        public static NetworkManager Singleton { get; private set; }
        public bool IsListening { get; private set; }
        public bool IsServer { get; private set; }
        public ulong LocalClientId { get; private set; }
        public IReadOnlyList<ulong> ConnectedClientsIds => _connectedClientsIds;

        private void Awake() => Singleton = this;

        private void OnDestroy()
        {
            if (Singleton == this)
                Singleton = null;
        }

        /// <summary>
        /// This stub only sets the flags and lists the local client; unlike Netcode for
        /// GameObjects, it spawns no player object and raises no connection or server-started
        /// callbacks.
        /// </summary>
        public bool StartHost()
        {
            IsListening = IsServer = true;
            _connectedClientsIds.Add(LocalClientId);
            return true;
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        public bool IsSpawned { get; private set; }
        public bool IsLocalPlayer { get; set; }

        public void Spawn()
        {
            IsSpawned = true;
            foreach (var behaviour in GetComponents<NetworkBehaviour>())
                behaviour.OnNetworkSpawn();
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool IsServer => NetworkManager.Singleton.IsServer;
        public bool IsLocalPlayer => NetworkObject != null && NetworkObject.IsLocalPlayer;
        public NetworkObject NetworkObject => GetComponent<NetworkObject>();

        public virtual void OnNetworkSpawn() { }
    }

    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership { get; set; } = true;
    }

    public class ClientRpcAttribute : Attribute { }

    public struct ClientRpcParams
    {
        public ClientRpcSendParams Send;
    }

    public struct ClientRpcSendParams
    {
        public IReadOnlyList<ulong> TargetClientIds;
    }
}

namespace Unity.Collections
{
    public struct FixedString4096Bytes
    {
        private readonly string _value;
        public FixedString4096Bytes(string source) => _value = source;
        public static implicit operator FixedString4096Bytes(string source) => new FixedString4096Bytes(source);
        public override string ToString() => _value ?? string.Empty;
    }
}
