/*
 * Holds a unit's Rigidbody, grab interactable, grab trigger and attach transform, as assigned in
 * the inspector. Each is exposed read-only.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

public class LayoutUnitSetup : MonoBehaviour
{
    [SerializeField] private Rigidbody _rb;
    [SerializeField] private XRGrabInteractable _interactable;
    [SerializeField] private Collider _grabTrigger;
    [SerializeField] private Transform _attach;
    
    public Rigidbody Rb => _rb;
    public XRGrabInteractable Interactable => _interactable;
    public Collider GrabTrigger => _grabTrigger;
    public Transform Attach => _attach;
}
