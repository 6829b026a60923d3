/*
 * A project asset listing every placeable unit prefab. GetUnitByType finds the prefab that matches
 * a saved type key.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewLayoutUnits", menuName = "SO/LayoutUnits", order = 51)]
public class LayoutUnits : ScriptableObject
{
    [SerializeField] private List<LayoutUnit> _list = new List<LayoutUnit>();
    
    public List<LayoutUnit> List => _list;

    /// <summary>
    /// A linear scan that returns the first match, so a duplicate Type resolves to the earlier
    /// entry. It returns null when nothing matches.
    /// </summary>
    public LayoutUnit GetUnitByType(string type)
    {
        for (var i = 0; i < _list.Count; i++)
        {
            if (type == _list[i].Type)
            {
                return _list[i];
            }
        }
        
        return null;
    }
}
