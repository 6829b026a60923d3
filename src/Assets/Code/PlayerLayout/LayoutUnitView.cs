/*
 * Shows a non-colliding preview copy of a unit prefab, half a unit below its own origin. It keeps
 * the prefab as Template, and Pick and Unpick switch a selection indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutUnitView : MonoBehaviour
{
    [SerializeField] private Image _pickIndicator;
    
    private LayoutUnit _view;
    private LayoutUnit _template;
    
    public LayoutUnit Template => _template;
    
    public void Init(LayoutUnit unitTemplate)
    {
        _template = unitTemplate;
        // Creating the copy also runs its LayoutUnit.Awake.
        _view = Instantiate(unitTemplate, transform);
                
        foreach (Transform child in _view.transform)
        {
            child.gameObject.isStatic = false;
        }
        
        _view.transform.localPosition = new Vector3(0, -0.5f, 0);

        var colliders = _view.GetComponentsInChildren<Collider>();

        foreach (var col in colliders)
        {
            // Every collider on the copy is removed, so the preview cannot collide with anything.
            Destroy(col);
        }
    }

    /// <summary>
    /// Returns itself so a caller can keep the picked view in one expression.
    /// </summary>
    public LayoutUnitView Pick()
    {
        _pickIndicator.gameObject.SetActive(true);
        return this;
    }

    public void Unpick()
    {
        _pickIndicator.gameObject.SetActive(false);
    }
}
