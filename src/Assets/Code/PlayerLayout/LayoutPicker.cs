/*
 * Lists saved layouts in a dropdown and, once the selection has stayed the same for _loadAfterSec
 * seconds, asks PlayerLayout to load it. A successful load stores that name as the favorite, and
 * on the next Awake the favorite is selected again. Changing the selection clears the status and
 * restarts the countdown, so quick changes load only the last pick. It removes itself if no
 * PlayerLayout instance exists.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.IO;

public class LayoutPicker : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown _layoutDropdown;
    [SerializeField] private float _loadAfterSec;
    [SerializeField] private TMP_Text _statusView;
    
    [SerializeField] private Color _successColor;
    [SerializeField] private Color _errorColor;

    private const string _logStart = "[" + nameof(LayoutPicker) + "]";
    /// <summary>
    /// Starts true so the current selection loads after the delay without any user input.
    /// </summary>
    private bool _timerActive = true;
    private string _savePath;
    private float _passedTime;

    private void Awake()
    {
        if (!PlayerLayout.Instance)
        {
            Logger.LogError($"{_logStart} {nameof(PlayerLayout)} instance is null. Destroying this!");
            // Only this component is destroyed; its GameObject stays.
            Destroy(this);
            return;
        }
        
        // The same folder that LayoutEditor saves into.
        _savePath = Path.Combine(Application.persistentDataPath, LayoutEditor.SaveFolder);
        LoadSavedLayouts();
        // Subscribed before TryLoadSavedOption, so selecting the favorite by value also runs
        // OnDropdownValueChanged and restarts the timer.
        _layoutDropdown.onValueChanged.AddListener(OnDropdownValueChanged);
        TryLoadSavedOption();
    }

    private void OnDestroy()
    {
        _layoutDropdown.onValueChanged.RemoveListener(OnDropdownValueChanged);
    }

    private void Update()
    {
        if (!_timerActive)
        {
            return;
        }
        
        // An empty dropdown stops the timer. It starts again only when the selection changes.
        if (_layoutDropdown.options.Count == 0)
        {
            _timerActive = false;
            return;
        }
        
        if (_passedTime >= _loadAfterSec)
        {
            // Fires once per countdown: the timer is switched off until the dropdown value changes
            // again. The option text is passed untrimmed, and PlayerLayout.Load trims it.
            PlayerLayout.Instance.Load(_layoutDropdown.options[_layoutDropdown.value].text, OnLoadSuccess, OnLoadError);
            _passedTime = 0;
            _timerActive = false;
        }
        else
        {
            _passedTime += Time.deltaTime;
        }
    }

    private void OnLoadSuccess()
    {
        _statusView.text = "Loaded".ToColor(_successColor);
        // Stores the selected name as the favorite that TryLoadSavedOption looks for on the next
        // Awake.
        DataSerializer.Save(GeneralSettings.FavoriteLayout, _layoutDropdown.options[_layoutDropdown.value].text);
    }
    
    private void OnLoadError()
    {
        _statusView.text = "Error".ToColor(_errorColor);
    }
    
    /// <summary>
    /// The same listing rule as in LayoutEditor: options are replaced only when the folder holds
    /// files.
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
            
            _layoutDropdown.ClearOptions();
            _layoutDropdown.AddOptions(options);
        }
    }

    /// <summary>
    /// Selects the first option whose text matches the stored favorite. If nothing matches, the
    /// current selection stays.
    /// </summary>
    private void TryLoadSavedOption()
    {
        if (DataSerializer.TryLoadValue(GeneralSettings.FavoriteLayout, out string savedLayout))
        {
            if (_layoutDropdown.options.Count > 0)
            {
                for (var i = 0; i < _layoutDropdown.options.Count; i++)
                {
                    if (savedLayout == _layoutDropdown.options[i].text)
                    {
                        _layoutDropdown.value = i;
                        break;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// With _loadAfterSec at 2, picking options at 0 s and 1.5 s gives a single load at about 3.5
    /// s.
    /// </summary>
    private void OnDropdownValueChanged(int value)
    {
        Logger.Log($"{_logStart} Dropdown layout changed to {_layoutDropdown.options[value].text}");
        _statusView.text = string.Empty;
        _timerActive = true;
        _passedTime = 0;
    }
}
