/*
 * Builds a custom level by instantiating one prefab per unit record, either locally or from data
 * the server sends. Offline, Init takes the layout from PlayerLayout and loads it at once. Online,
 * Init on the server only looks up the CustomLayoutServer that holds the layout as JSON chunks.
 * When the object spawns on a client, the client asks for the layout by RPC, the server replies to
 * that client alone, and the client joins the chunks, parses them and loads the units.
 */
using static LayoutEditor;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

public class CustomLayout : NetworkBehaviour
{
    [SerializeField] LayoutUnits _layoutUnits;

    const string _logStart = "[CustomLayout]";

    /// <summary>
    /// Parent for every instantiated unit; set by Init.
    /// </summary>
    Transform _container;
    List<LayoutUnitInfo> _layout;

    CustomLayoutServer _serverLayout;

    public void Init(Transform container)
    {
        _container = container;

        if (Utils.IsOffline)
        {
            if (PlayerLayout.ExistsAndLoaded)
            {
                _layout = PlayerLayout.Instance.Layout;

                Load();
            }
        }
        else
        {
            if (Utils.IsServer)
            {
                if (ObjectsRegistry.TryGetObjectOfType(typeof(Game), out MonoBehaviour game))
                {
                    _serverLayout = ((Game)game).GameMode.CustomLayout;
                    Logger.Log($"{_logStart} Server Initialized!");
                }
            }
        }
    }

    public override void OnNetworkSpawn()
    {
        Logger.Log($"{_logStart} OnNetworkSpawn");

        // The server, host included, skips the request, so only pure clients ask for the layout.
        if (Utils.IsOnline && IsServer == false)
        {
            Logger.Log($"{_logStart} Requesting layout from server");
            RequestLayoutServerRpc(Utils.LocalClientId);
        }

        base.OnNetworkSpawn();
    }

    /// <summary>
    /// Ownership is not required, so any client can call this on a server-owned object; the
    /// caller's id is passed in and is the only target of the reply.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void RequestLayoutServerRpc(ulong sender)
    {
        Logger.Log($"{_logStart} {nameof(RequestLayoutServerRpc)} Sender: {sender}");

        var rpcParams = new ClientRpcParams
        {
            Send = new ClientRpcSendParams
            {
                TargetClientIds = new ulong[] { sender }
            }
        };

        SendToClientRpc(_serverLayout.Parts, rpcParams);
    }

    [ClientRpc]
    private void SendToClientRpc(FixedString4096Bytes[] parts, ClientRpcParams rpcParams = default)
    {
        Logger.Log($"{_logStart} SendToClientRpc");

        string layout = string.Empty;

        // Chunks are joined in array order, so they must arrive in the order the JSON text was
        // split.
        for (int i = 0; i < parts.Length; i++)
        {
            layout += parts[i].ToString();
        }

        var jsonSerializer = JsonSerializer.Create();
        var jsonReader = new JsonTextReader(new StringReader(layout));
        _layout = jsonSerializer.Deserialize<List<LayoutUnitInfo>>(jsonReader);

        Load();
    }

    private void Load()
    {
        if (_layout == null || _layout.Count == 0)
        {
            Logger.LogError($"{_logStart} Layout is null or empty. Can't load!", this);
            return;
        }

        for (int i = 0; i < _layout.Count; i++)
        {
            var unit = _layoutUnits.GetUnitByType(_layout[i].Type);
            var pos = new Vector3(_layout[i].Pos.X, _layout[i].Pos.Y, _layout[i].Pos.Z);
            // The rotation is built straight from stored quaternion components, not from Euler
            // angles; position and rotation are world values, and _container is only the parent.
            var rot = new Quaternion(_layout[i].Rot.X, _layout[i].Rot.Y, _layout[i].Rot.Z, _layout[i].Rot.W);

            Instantiate(unit, pos, rot, _container);
        }

        Logger.Log($"{_logStart} Custom layout successfully loaded");
    }
}
