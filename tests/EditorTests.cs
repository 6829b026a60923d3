using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;
using Xunit;
using Object = UnityEngine.Object;

// The "Layout Editor" scene as the game builds it.
public class EditorTests : World
{
    private readonly LayoutUnits _units;
    private readonly Transform _container;
    private readonly TMP_InputField _saveInput;
    private readonly TMP_Dropdown _loadDropdown;
    private readonly TMP_Text _status;
    private readonly TMP_Text _counter;
    private readonly Button _saveBtn;
    private readonly LayoutEditor _editor;

    public EditorTests()
    {
        SceneManager.LoadScene("Layout Editor");
        _units = Units();
        _container = new GameObject("Spawned Units").transform;
        _saveInput = Add<TMP_InputField>("Save Input");
        _loadDropdown = Add<TMP_Dropdown>("Load Dropdown");
        _status = Add<TMP_Text>("Status");
        _counter = Add<TMP_Text>("Amount");
        _counter.text = "A/B";
        _saveBtn = Add<Button>("Save");
        var statusView = Host.Set(Add<LayoutEditorStatusView>("Status View"), ("_text", _status), ("_successColor", Green), ("_errorColor", Red), ("_msgDuration", 2f),
            ("_saveMsg", new LayoutEditorStatusView.OpStatusMsg { Success = "Saved", Error = "Not saved" }),
            ("_loadMsg", new LayoutEditorStatusView.OpStatusMsg { Success = "Loaded", Error = "Not loaded" }));
        var amountView = Host.Set(Add<LayoutUnitAmountView>("Amount View"), ("_view", _counter), ("_specialSymbolA", "A"), ("_specialSymbolB", "B"), ("_validColor", Green), ("_invalidColor", Red));
        _editor = Host.Set(Add<LayoutEditor>("Editor"), ("_spawnedUnitsContainer", _container), ("_saveInput", _saveInput), ("_loadDropdown", _loadDropdown),
            ("_playTestPoint", new GameObject("Play Test Point").transform), ("_layoutUnits", _units), ("_maxUnitAmount", 2), ("_amountView", amountView),
            ("_saveBtn", _saveBtn), ("_spawner", Add<XRGrabInteractable>("Spawner")), ("_statusView", statusView), ("_viewRefreshInterval", 1f));
        Host.Step(0.1f);
    }

    private LayoutUnit Place(string type, Vector3 position, Quaternion rotation) => Object.Instantiate(_units.GetUnitByType(type), position, rotation, _container);

    [Fact]
    public void Save_WritesTheUnitsToTheNamedFile()
    {
        Place("Block", new Vector3(1.234f, 0, -2), Quaternion.identity);
        Place("Ramp", new Vector3(0, 0.5f, 3), Quaternion.Euler(0, 90, 0));
        _saveInput.text = " first ";

        _editor.Save();

        Assert.Equal("[{\"Pos\":{\"X\":1.23,\"Y\":0.0,\"Z\":-2.0},\"Rot\":{\"X\":0.0,\"Y\":0.0,\"Z\":0.0,\"W\":1.0},\"Type\":\"Block\"}," +
            "{\"Pos\":{\"X\":0.0,\"Y\":0.5,\"Z\":3.0},\"Rot\":{\"X\":0.0,\"Y\":0.71,\"Z\":0.0,\"W\":0.71},\"Type\":\"Ramp\"}]",
            File.ReadAllText(Path.Combine(SaveFolder, "first")));
        Assert.Equal("first", Assert.Single(_loadDropdown.options).text);
        Assert.Equal("<color=#00FF00>Saved</color>", _status.text);
    }
}
