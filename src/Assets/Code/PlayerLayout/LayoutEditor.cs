/*
 * Runs the layout editing scene: it counts the units under a container, saves their rounded
 * positions, rotations and types as a JSON array in a per-user folder, and rebuilds them from a
 * chosen file. The save button is enabled only while the unit count is within the limit, and Save
 * checks that flag before writing. Update refreshes the count on a timer, and Clear and Load queue
 * a recount through Utils.W1Frame. The file name list shown in the dropdown is rebuilt on Awake
 * and after each save. PlayTest moves the local player to a test point and puts the spawner back
 * at its starting pose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;

public class LayoutEditor : MonoBehaviour
{
    /// <summary>
    /// Seconds between unit count refreshes in Update.
    /// </summary>
    [SerializeField] private float _viewRefreshInterval = 1;
    [SerializeField] private Transform _spawnedUnitsContainer;
    [SerializeField] private TMP_InputField _saveInput;
    [SerializeField] private TMP_Dropdown _loadDropdown;
    [SerializeField] private Transform _playTestPoint;
    [SerializeField] private LayoutUnits _layoutUnits;

    /// <summary>
    /// Highest unit count that still allows saving; the amount view uses it as its maximum.
    /// </summary>
    [SerializeField] private int _maxUnitAmount;
    [SerializeField] private LayoutUnitAmountView _amountView;
    [SerializeField] private Button _saveBtn;
    [SerializeField] private XRGrabInteractable _spawner;
    [SerializeField] private LayoutEditorStatusView _statusView;

    public const string SaveFolder = "UserLayouts";
    private string _savePath;
    /// <summary>
    /// The spawner's world pose, recorded in Awake so PlayTest can put it back.
    /// </summary>
    private Vector3 _spawnerStartPos;
    private Quaternion _spawnerStartRot;
    private float _passedTime;

    /// <summary>
    /// Scans every loaded scene for one named "Layout Editor". LayoutUnit uses this to decide
    /// whether a unit stays grabbable or loses its grab parts.
    /// </summary>
    public static bool SceneLoaded()
    {
        for (var i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == "Layout Editor")
            {
                return true;
            }
        }
        
        return false;
    }
    
    private void Awake()
    {
        _spawnerStartPos = _spawner.transform.position;
        _spawnerStartRot = _spawner.transform.rotation;
        
        _savePath = Path.Combine(Application.persistentDataPath, SaveFolder);
        LoadSavedLayouts();
    }

    private void Start()
    {
        _amountView.Init(_spawnedUnitsContainer.childCount, _maxUnitAmount);
    }
    
    private void Update()
    {
        // The frame that triggers a refresh adds no time, so each cycle is a little longer than
        // the interval. With an interval of 1 and frames of 0.3 s, the count refreshes every
        // fourth frame, about 1.2 s apart.
        if (_passedTime >= _viewRefreshInterval)
        {
            _passedTime = 0;
            OnUnitsAmountChanged();
        }
        else
        {
            _passedTime += Time.deltaTime;
        }
    }

    [ContextMenu("Save")]
    public void Save()
    {
        // Recount first so the save button state matches the units present now, not the last timed
        // refresh.
        OnUnitsAmountChanged();
        
        // A count above _maxUnitAmount leaves the button non-interactable, so nothing is written.
        // For example, with a limit of 20, 21 units stop the save.
        if (!_saveBtn.interactable)
        {
            return;
        }
        
        var info = new List<LayoutUnitInfo>();
        var children = _spawnedUnitsContainer.GetComponentsInChildren<LayoutUnit>();

        for (var i = 0; i < children.Length; i++)
        {
            var pos = new Pos
            {
                X = (float)Math.Round((decimal)children[i].transform.position.x, 2, MidpointRounding.AwayFromZero),
                Y = (float)Math.Round((decimal)children[i].transform.position.y, 2, MidpointRounding.AwayFromZero),
                Z = (float)Math.Round((decimal)children[i].transform.position.z, 2, MidpointRounding.AwayFromZero)
            };

            var rot = new Rot
            {
                X = (float)Math.Round((decimal)children[i].transform.rotation.x, 2, MidpointRounding.AwayFromZero),
                Y = (float)Math.Round((decimal)children[i].transform.rotation.y, 2, MidpointRounding.AwayFromZero),
                Z = (float)Math.Round((decimal)children[i].transform.rotation.z, 2, MidpointRounding.AwayFromZero),
                W = (float)Math.Round((decimal)children[i].transform.rotation.w, 2, MidpointRounding.AwayFromZero)
            };
            
            var unit = new LayoutUnitInfo() 
            {
                Pos = pos,
                Rot = rot,
                Type = children[i].Type
            };
            
            info.Add(unit);
        }

        var jsonSerializer = JsonSerializer.Create();
        var sb = new StringBuilder();
        var sw = new StringWriter(sb);
        jsonSerializer.Serialize(sw, info);

        var json = sb.ToString();

        try
        {
            if (!Directory.Exists(_savePath))
            {
                Directory.CreateDirectory(_savePath);
            }

            // The trimmed input text is used as the whole file name, and no extension is added. An
            // existing file with that name is overwritten.
            File.WriteAllText(Path.Combine(_savePath, _saveInput.text.Trim()), json);
            
            // Rebuild the dropdown so a newly created file can be loaded straight away.
            LoadSavedLayouts();
            
            _statusView.UpdateStatus(false, true);

        }
        catch (Exception e)
        {
            _statusView.UpdateStatus(false, false);
            Logger.LogException(e, "Save");
        }
    }

    [ContextMenu("Load")]
    public void Load()
    {
        if (_loadDropdown.options.Count == 0)
        {
            return;
        }
        
        // Units already in the scene are removed before anything is read, even if the file later
        // proves to be missing.
        Clear();
        
        if (!Directory.Exists(_savePath))
        {
            Directory.CreateDirectory(_savePath);
        }

        var name = _loadDropdown.options[_loadDropdown.value].text.Trim();
        
        var filePath = Path.Combine(_savePath, name);
        
        // If the selected file no longer exists, reload the list of files from disk and stop.
        if (!File.Exists(filePath))
        {
            LoadSavedLayouts();
            return;
        }
        
        try
        {
            var json = File.ReadAllText(filePath);
            var jsonSerializer = JsonSerializer.Create();
            var jsonReader = new JsonTextReader(new StringReader(json));
            var info = jsonSerializer.Deserialize<List<LayoutUnitInfo>>(jsonReader);
            
            if (info != null && info.Count > 0)
            {
                for (var i = 0; i < info.Count; i++)
                {
                    var unitTemplate = _layoutUnits.GetUnitByType(info[i].Type);
                    var pos = new Vector3(info[i].Pos.X, info[i].Pos.Y, info[i].Pos.Z);
                    var rot = new Quaternion(info[i].Rot.X, info[i].Rot.Y, info[i].Rot.Z, info[i].Rot.W);
                    // Each unit is spawned at its stored world pose, under the container, so the
                    // count and Save pick it up.
                    Instantiate(unitTemplate, pos, rot, _spawnedUnitsContainer);
                }
            }

            _statusView.UpdateStatus(true, true);
        }
        catch (Exception e)
        {
            _statusView.UpdateStatus(true, false);
            Logger.LogException(e, "Load");
        }
        
        // The new units are counted later, through Utils.W1Frame, instead of at once.
        Utils.W1Frame(OnUnitsAmountChanged);
    }

    [ContextMenu("PlayTest")]
    public void PlayTest()
    {
        // The spawner's selection is cancelled before its transform is moved in the callback
        // below.
        Utils.CancelSelection(_spawner);
        Utils.W1Frame(() =>
        {
            var player = PlayerUtils.LocalPlayer;
            // Sets the player back to unit scale, so LayoutEditorPlayerReset does not start its
            // reset timer for a scaled player.
            player.transform.localScale = Vector3.one;
            player.transform.position = _playTestPoint.position;
            _spawner.transform.SetPositionAndRotation(_spawnerStartPos, _spawnerStartRot);
        });
    }

    public void Clear()
    {
        var children = _spawnedUnitsContainer.GetComponentsInChildren<LayoutUnit>();
        
        foreach (var child in children)
        {
            // Destroy takes effect at the end of the frame, so childCount read right away would
            // still include these objects. That is why the recount is handed to Utils.W1Frame.
            Destroy(child.gameObject);
        }
        
        Utils.W1Frame(OnUnitsAmountChanged);
    }
    
    /// <summary>
    /// Adds one dropdown option for each file in the save folder, named after the file. The
    /// dropdown is replaced only when at least one file exists; if the folder is missing or empty,
    /// its current options stay.
    /// </summary>
    private void LoadSavedLayouts()
    {
        if (Directory.Exists(_savePath))
        {
            var dirInfo = new DirectoryInfo(_savePath);
            var files = dirInfo.GetFiles();

            if (files.Length == 0)
            {
                return;
            }

            var options = new List<TMP_Dropdown.OptionData>();
            
            for (var i = 0; i < files.Length; i++)
            {
                options.Add(new TMP_Dropdown.OptionData(files[i].Name));
            }
            
            _loadDropdown.ClearOptions();
            _loadDropdown.AddOptions(options);
        }
    }

    /// <summary>
    /// Counts every direct child of the container, not only LayoutUnits. The button is enabled when
    /// the count is at or under the limit: with a limit of 20, a count of 20 allows saving and 21
    /// does not.
    /// </summary>
    public void OnUnitsAmountChanged()
    {
        _amountView.UpdateView(_spawnedUnitsContainer.childCount);
        _saveBtn.interactable = _spawnedUnitsContainer.childCount <= _maxUnitAmount;
    }
    
    /// <summary>
    /// One saved unit. Newtonsoft writes its public fields, so each file is a JSON array of objects
    /// with Pos, Rot and Type.
    /// </summary>
    [Serializable]
    public class LayoutUnitInfo
    {
        public Pos Pos;
        public Rot Rot;
        public string Type;
    }

    [Serializable]
    public struct Pos
    {
        public float X;
        public float Y;
        public float Z;
    }
    
    [Serializable]
    public struct Rot
    {
        public float X;
        public float Y;
        public float Z;
        public float W;
    }
}
