/*
 * Makes itself PlayerUtils.LocalPlayer, in Awake when the network isn't listening or on network
 * spawn when it is the local player. It also sets its camera's culling mask, raising
 * PlayerVisibilityChanged after each change.
 */
using System;
using Unity.Netcode;
using UnityEngine;

public class Player : NetworkBehaviour
{
    [SerializeField] private Camera _camera;

    public float playerHeight;

    public bool InputActive { get; set; } = true;
    public Camera Camera => _camera;

    public event Action PlayerVisibilityChanged;

    private void Awake()
    {
        if (Utils.IsOffline)
        {
            PlayerUtils.LocalPlayer = this;
        }
    }

    public override void OnNetworkSpawn()
    {
        if (IsLocalPlayer)
        {
            PlayerUtils.LocalPlayer = this;
        }
    }

    public void SetVisibleLayers(int cullingMask)
    {
        _camera.cullingMask = cullingMask;
        PlayerVisibilityChanged?.Invoke();
    }
}
