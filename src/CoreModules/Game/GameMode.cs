/*
 * On the server, collects the client ids that report loading the mode's level, and raises
 * AllPlayersModeLevelLoaded each time the reported set covers every connected client.
 */
using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class GameMode : NetworkBehaviour
{
    [SerializeField] private CustomLayoutServer _customLayout;

    private const string _logStart = "[" + nameof(GameMode) + "]";
    private readonly HashSet<ulong> _levelLoadedPlayers = new HashSet<ulong>();

    public CustomLayoutServer CustomLayout => _customLayout;

    public event Action AllPlayersModeLevelLoaded;

    [ServerRpc(RequireOwnership = false)]
    public void ModeLevelLoadedServerRpc(ulong clientId)
    {
        Logger.Log($"{_logStart} Player {clientId} loaded the mode's level");
        // A HashSet, so repeat reports from one client count once; this code never removes ids.
        _levelLoadedPlayers.Add(clientId);

        if (_levelLoadedPlayers.IsSupersetOf(NetworkManager.Singleton.ConnectedClientsIds))
        {
            AllPlayersModeLevelLoaded?.Invoke();
        }
    }
}
