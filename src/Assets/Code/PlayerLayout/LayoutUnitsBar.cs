/*
 * On Awake, creates one preview view per registry entry under the container, in list order.
 */
using UnityEngine;

public class LayoutUnitsBar : MonoBehaviour
{
    [SerializeField] private LayoutUnits _layoutUnits;
    [SerializeField] private LayoutUnitView _viewTemplate;
    [SerializeField] private Transform _container;

    private void Awake()
    {
        for (var i = 0; i < _layoutUnits.List.Count; i++)
        {
            var view = Instantiate(_viewTemplate, _container);
            view.Init(_layoutUnits.List[i]);
        }
    }
}
