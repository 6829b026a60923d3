/*
 * Copies the owning player's camera culling mask to a list of cameras: once at Init, and again
 * each time the player raises PlayerVisibilityChanged. When _liv is set, Awake finds the Player on
 * the root; otherwise Init must be called from outside. The handler is removed on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class LckVisibility : MonoBehaviour
{
    [SerializeField] private bool _liv;
    [SerializeField] private List<Camera> _cams = new List<Camera>();
    
    private Player _owner;

    private void Awake()
    {
        if (!_liv)
        {
            return;
        }
        
        if (transform.root.TryGetComponent(out Player player))
        {
            Init(player);
        }
    }

    public void Init(Player owner)
    {
        _owner = owner;
        _owner.PlayerVisibilityChanged += OnPlayerVisibilityChanged;
        // Apply the current mask at once instead of waiting for the first change event.
        OnPlayerVisibilityChanged();
    }

    private void OnDestroy()
    {
        if (_owner != null)
        {
            _owner.PlayerVisibilityChanged -= OnPlayerVisibilityChanged;
        }
    }

    private void OnPlayerVisibilityChanged()
    {
        for (var i = 0; i < _cams.Count; i++)
        {
            _cams[i].cullingMask = _owner.Camera.cullingMask;
        }
    }
}
