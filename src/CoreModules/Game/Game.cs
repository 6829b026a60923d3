/*
 * Registers itself in ObjectsRegistry while alive and exposes its serialized GameMode.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
    [SerializeField] private GameMode _gameMode;

    public GameMode GameMode => _gameMode;

    private void Awake()
    {
        ObjectsRegistry.Register(this);
    }

    private void OnDestroy()
    {
        ObjectsRegistry.Unregister(this);
    }
}
