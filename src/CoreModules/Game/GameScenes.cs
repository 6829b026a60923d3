/*
 * Holds the map list set in the asset. Maps builds a new name-keyed dictionary on each read, and
 * throws if two maps share a Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "GameScenes", menuName = "SO/GameScenes")]
public class GameScenes : ScriptableObject
{
    [SerializeField] private List<Map> _maps = new List<Map>();

    public Dictionary<string, Map> Maps => _maps.ToDictionary(map => map.Name);
}

[Serializable]
public class Map
{
    public string Name;
    public string SceneName;
}
