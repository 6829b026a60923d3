/*
 * Decides where the CustomLayout object gets created. Offline, with no connection starting, it
 * creates and initialises one locally at once. Non-server instances then remove this component.
 * The server waits for all players to load the level, then creates the layout, initialises it
 * before spawning it on the network, and lets clients request the data.
 */
using Unity.Netcode;
using UnityEngine;

public class CustomLayoutSpawner : MonoBehaviour
{
    [SerializeField] CustomLayout _customLayoutTemplate;
    [SerializeField] Transform _container;

    Game _game;
    private void Awake()
    {
        if (Utils.IsOffline)
        {
            var networkStarter = NetworkManager.Singleton.GetComponent<NetworkStarter>();

            if (!networkStarter.ConnectionInProgress)
            {
                var layout = Instantiate(_customLayoutTemplate);
                layout.Init(_container);
            }
        }

        if (Utils.IsNotServer)
        {
            Destroy(this);
            return;
        }

        if (ObjectsRegistry.TryGetObjectOfType(typeof(Game), out MonoBehaviour game))
        {
            _game = (Game)game;
            _game.GameMode.AllPlayersModeLevelLoaded += OnAllPlayersModeLevelLoaded;
        }
    }

    private void OnAllPlayersModeLevelLoaded()
    {
        _game.GameMode.AllPlayersModeLevelLoaded -= OnAllPlayersModeLevelLoaded;

        var layoutObj = Instantiate(_customLayoutTemplate);
        layoutObj.Init(_container);
        layoutObj.NetworkObject.Spawn();

        Destroy(this);
    }
}
