/*
 * Reads network state from NetworkManager.Singleton and runs delayed actions by coroutines on one
 * hidden runner object made on first use. W1Frame runs an action on the next frame; WaitAndPerform
 * runs it after the given seconds.
 */
using System;
using System.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

public static class Utils
{
    private static CoroutineRunner _runner;

    public static bool IsOffline => !NetworkManager.Singleton.IsListening;
    public static bool IsOnline => !IsOffline;
    public static bool IsServer => NetworkManager.Singleton.IsServer;
    public static bool IsNotServer => !IsServer;
    public static ulong LocalClientId => NetworkManager.Singleton.LocalClientId;

    private static CoroutineRunner Runner
    {
        get
        {
            // Checked on every access, so a runner that was destroyed (null by Unity's comparison)
            // is made again.
            if (_runner == null)
            {
                _runner = new GameObject(nameof(CoroutineRunner)).AddComponent<CoroutineRunner>();
                // Kept across scene loads so actions already waiting still run after a scene
                // change.
                UnityEngine.Object.DontDestroyOnLoad(_runner.gameObject);
            }

            return _runner;
        }
    }

    public static void W1Frame(Action action) => Runner.StartCoroutine(PerformAfter(null, action));
    public static void WaitAndPerform(float seconds, Action action) => Runner.StartCoroutine(PerformAfter(WaitForSeconds(seconds), action));
    public static WaitForSeconds WaitForSeconds(float seconds) => new WaitForSeconds(seconds);
    public static void CancelSelection(XRGrabInteractable interactable) => interactable.interactionManager.CancelInteractableSelection(interactable);

    private static IEnumerator PerformAfter(WaitForSeconds wait, Action action)
    {
        // Yielding null waits one frame; a WaitForSeconds waits that long before the action runs.
        yield return wait;
        action?.Invoke();
    }

    private class CoroutineRunner : MonoBehaviour
    {
    }
}
