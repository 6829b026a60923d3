/*
 * Exposes an indicator Image that is assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutUnitDestroyIndicator : MonoBehaviour
{
    [SerializeField] private Image _indicator;
    
    public Image Indicator => _indicator;
}
