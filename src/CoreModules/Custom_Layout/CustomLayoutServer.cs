/*
 * Holds the custom layout on the server as fixed-size string chunks ready to send to clients. Save
 * parses the full JSON text only to check that it is a non-empty unit list. If it is, Save stores
 * the given chunks, marks the layout loaded and calls onSuccess. Otherwise it logs and returns
 * with the state unchanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using Unity.Collections;
using UnityEngine;

public class CustomLayoutServer : MonoBehaviour
{
    [SerializeField] GameScenes _gameScenes;

    const string _logStart = "[CustomLayoutServer]";

    bool _loaded;
    FixedString4096Bytes[] _parts;

    public bool Loaded => _loaded;
    public Map Map => _gameScenes.Maps["Custom Layout"];
    public FixedString4096Bytes[] Parts => _parts;

    public void Save(string layoutTxt, FixedString4096Bytes[] parts, Action onSuccess)
    {
        Logger.Log($"{_logStart} Save");

        var jsonSerializer = JsonSerializer.Create();
        var jsonReader = new JsonTextReader(new StringReader(layoutTxt));
        List<LayoutEditor.LayoutUnitInfo> layout = jsonSerializer.Deserialize<List<LayoutEditor.LayoutUnitInfo>>(jsonReader);

        if (layout == null || layout.Count == 0)
        {
            Logger.LogError($"{_logStart} Layout is null or empty!");
            return;
        }

        _parts = parts;

        _loaded = true;

        Logger.Log($"{_logStart} Successfully loaded");
        onSuccess?.Invoke();
    }
}
