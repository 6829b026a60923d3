/*
 * Holds the layout chosen for play as a single instance that survives scene loads. Load reads the
 * named file from the shared save folder and rejects it if it has more than MaxSize characters. It
 * then deserializes the units and rejects a null or empty list. Only then does it call onSuccess.
 * ExistsAndLoaded lets other code check for a usable layout.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

public class PlayerLayout : MonoBehaviour
{
    /// <summary>
    /// Compared with the file's character count, so a 12001-character file is rejected.
    /// </summary>
    public const int MaxSize = 12000;
    private const string _logStart = "[" + nameof(PlayerLayout) + "]";
    private string _loadFromPath;
    private string _layoutTxt;
    private List<LayoutEditor.LayoutUnitInfo> _layout;
    
    public static PlayerLayout Instance { get; private set; }
    public static bool ExistsAndLoaded => Instance && Instance.Layout != null && Instance.Layout.Count > 0;
    public string LayoutTxt => _layoutTxt;
    public List<LayoutEditor.LayoutUnitInfo> Layout => _layout;
    
    private void Awake()
    {
        if (Instance)
        {
            // A second instance removes only its own component, so the first instance stays the
            // single shared one.
            Destroy(this);
            return;
        }
        
        Instance = this;
        DontDestroyOnLoad(gameObject);
        _loadFromPath = Path.Combine(Application.persistentDataPath, LayoutEditor.SaveFolder);
    }

    public void Load(string name, Action onSuccess, Action onError)
    {
        // Failures before the file is read call onError and leave the previous text and layout as
        // they were.
        if (!Directory.Exists(_loadFromPath))
        {
            onError?.Invoke();
            return;
        }
        
        var filePath = Path.Combine(_loadFromPath, name.Trim());
        
        if (!File.Exists(filePath))
        {
            onError?.Invoke();
            return;
        }
        
        try
        {
            _layoutTxt = File.ReadAllText(filePath);
            
            Logger.Log($"{_logStart} Layout {name} size: {_layoutTxt.Length}");
            
            if (_layoutTxt.Length > MaxSize)
            {
                OnError("Layout file is too big!");
                return;
            }
            
            var jsonSerializer = JsonSerializer.Create();
            var jsonReader = new JsonTextReader(new StringReader(_layoutTxt));
            _layout = jsonSerializer.Deserialize<List<LayoutEditor.LayoutUnitInfo>>(jsonReader);

            if (_layout == null || _layout.Count == 0)
            {
                OnError("Layout is null or empty!");
                return;
            }
            
            Logger.Log($"{_logStart} Layout {name} successfully loaded!");
            onSuccess?.Invoke();
            
            // Drops the text and units read so far, so ExistsAndLoaded reports false after a
            // rejected file.
            void OnError(string msg)
            {
                _layoutTxt = string.Empty;
                _layout?.Clear();
                _layout = null;
                Logger.LogError($"{_logStart} {msg}", this);
                onError?.Invoke();
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e, nameof(Load));
            _layoutTxt = string.Empty;
            onError?.Invoke();
        }
    }
}
