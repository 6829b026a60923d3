/*
 * Makes a placed layout object editable only while the layout editor scene is loaded. Outside that
 * scene it strips its rigidbody, grab interactable, grab trigger and attach point, then removes
 * itself. Inside the editor it clears static flags and collects its solid colliders. It switches
 * those colliders off while grabbed and on again on release. An unheld unit that enters a
 * LayoutUnitInvalidZone trigger is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using NaughtyAttributes;
using System.Collections.Generic;

public class LayoutUnit : MonoBehaviour
{
    [SerializeField] private string _type;
    [SerializeField] private bool _setup;
    [SerializeField] private LayoutUnitSetup _unitSetup;
    
    [SerializeField, Foldout(overrideHeader)] private Rigidbody _rb;
    [SerializeField, Foldout(overrideHeader)] private XRGrabInteractable _interactable;
    [SerializeField, Foldout(overrideHeader)] private Collider _grabTrigger;
    [SerializeField, Foldout(overrideHeader)] private Transform _attach;
    
    [SerializeField, Foldout("Reset Setup")] private bool _resetSetup;

    private readonly List<Collider> _colliders = new List<Collider>();
    private const string _logStart = "[" + nameof(LayoutUnit) + "]";
    private const string overrideHeader = "Override";
    
    /// <summary>
    /// The key written to saved layouts and matched by LayoutUnits.GetUnitByType.
    /// </summary>
    public string Type => _type;

    private void Awake()
    {
        if (!LayoutEditor.SceneLoaded())
        {
            Dispose();
            return;
        }
        
        RemoveStatic();
        GatherColliders();
        SetupInteractableEvents();
    }

    /// <summary>
    /// A grab trigger on this object loses only the component. One on a child loses its whole
    /// GameObject. An attach point that is this object itself is kept.
    /// </summary>
    private void Dispose()
    {
        Destroy(_interactable);
        Destroy(_rb);
        
        if (_grabTrigger != null)
        {
            if (_grabTrigger.transform == transform)
            {
                Destroy(_grabTrigger);
            }
            else
            {
                Destroy(_grabTrigger.gameObject);
            }
        }

        if (_attach != null && _attach != transform)
        {
            Destroy(_attach.gameObject);
        }

        Destroy(this);
    }

    /// <summary>
    /// Only this object and its direct children are cleared; deeper descendants keep their static
    /// flag.
    /// </summary>
    private void RemoveStatic()
    {
        gameObject.isStatic = false;
        
        foreach (Transform child in transform)
        {
            child.gameObject.isStatic = false;
        }
    }
    
    /// <summary>
    /// Triggers are skipped, so the grab trigger stays active while the unit is held. Colliders
    /// added after Awake are not tracked.
    /// </summary>
    private void GatherColliders()
    {
        var colliders = GetComponentsInChildren<Collider>();

        for (var i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].isTrigger)
            {
                continue;
            }
            
            _colliders.Add(colliders[i]);
        }
    }
    
    private void SetupInteractableEvents()
    {
        _interactable.selectEntered.AddListener(OnSelected);
        _interactable.selectExited.AddListener(OnDeselected);
    }
    
    private void OnSelected(SelectEnterEventArgs args)
    {
        UpdateCollidersState(false);
    }
    
    private void OnDeselected(SelectExitEventArgs args)
    {
        UpdateCollidersState(true);
    }
    
    private void UpdateCollidersState(bool state)
    {
        for (var i = 0; i < _colliders.Count; i++)
        {
            _colliders[i].enabled = state;
        }
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out LayoutUnitInvalidZone invalidZone))
        {
            OnBecameInvalid();
        }
    }

    /// <summary>
    /// A held unit survives, so a unit dragged through a zone is destroyed only if it enters one
    /// while not held.
    /// </summary>
    private void OnBecameInvalid()
    {
        if (_interactable.isSelected)
        {
            return;
        }
        
        Logger.Log($"{_logStart} {gameObject.name} is in invalid zone, destroying!");
        Destroy(gameObject);
    }
}
