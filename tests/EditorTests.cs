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
    private readonly Transform _playTestPoint;
    private readonly XRGrabInteractable _spawner;
    private readonly LayoutEditorStatusView _statusView;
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
        _playTestPoint = new GameObject("Play Test Point").transform;
        _playTestPoint.position = new Vector3(0, 0, 9);
        _spawner = Add<XRGrabInteractable>("Spawner");
        _spawner.transform.position = new Vector3(1, 1, 1);
        _statusView = Host.Set(Add<LayoutEditorStatusView>("Status View"), ("_text", _status), ("_successColor", Green), ("_errorColor", Red), ("_msgDuration", 2f),
            ("_saveMsg", new LayoutEditorStatusView.OpStatusMsg { Success = "Saved", Error = "Not saved" }),
            ("_loadMsg", new LayoutEditorStatusView.OpStatusMsg { Success = "Loaded", Error = "Not loaded" }));
        var amountView = Host.Set(Add<LayoutUnitAmountView>("Amount View"), ("_view", _counter), ("_specialSymbolA", "A"), ("_specialSymbolB", "B"), ("_validColor", Green), ("_invalidColor", Red));
        _editor = Host.Set(Add<LayoutEditor>("Editor"), ("_spawnedUnitsContainer", _container), ("_saveInput", _saveInput), ("_loadDropdown", _loadDropdown),
            ("_playTestPoint", _playTestPoint), ("_layoutUnits", _units), ("_maxUnitAmount", 2), ("_amountView", amountView),
            ("_saveBtn", _saveBtn), ("_spawner", _spawner), ("_statusView", _statusView), ("_viewRefreshInterval", 1f));
        Host.Step(0.1f);
    }

    private LayoutUnit Place(string type, Vector3 position, Quaternion? rotation = null) =>
        Object.Instantiate(_units.GetUnitByType(type), position, rotation ?? Quaternion.identity, _container);

    private void SaveAs(string name)
    {
        _saveInput.text = name;
        _editor.Save();
    }

    private void Pick(string name) => _loadDropdown.value = _loadDropdown.options.FindIndex(o => o.text == name);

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

    [Fact]
    public void Save_OverTheMaximum_IsRefusedAndTheCounterTurnsInvalid()
    {
        for (var i = 0; i < 3; i++)
            Place("Block", Vector3.zero);
        SaveAs("full");

        Assert.False(_saveBtn.interactable);
        Assert.False(Directory.Exists(SaveFolder));
        Assert.Equal("<color=#FF0000>3/2</color>", _counter.text);
    }

    [Fact]
    public void Save_WithAnEmptyName_ShowsTheErrorAndLogsIt()
    {
        Place("Block", Vector3.zero);
        SaveAs("  ");

        Assert.Equal("<color=#FF0000>Not saved</color>", _status.text);
        Assert.Contains(Host.Logs, l => l.StartsWith("Error: [Save]"));
    }

    [Fact]
    public void Load_BuildsThePickedLayoutInPlaceOfTheUnits()
    {
        Place("Ramp", new Vector3(2, 0, 1), Quaternion.Euler(0, 90, 0));
        SaveAs("one");
        Place("Block", Vector3.zero);

        _editor.Load();
        Host.Step(0.1f);

        var unit = Assert.Single(_container.GetComponentsInChildren<LayoutUnit>());
        Assert.Equal("Ramp", unit.Type);
        Assert.Equal("(2.00, 0.00, 1.00)", unit.transform.position.ToString());
        Assert.Equal(90, unit.transform.rotation.eulerAngles.y, 0);
        Assert.Equal("<color=#00FF00>Loaded</color>", _status.text);
    }

    [Fact]
    public void Load_OfAFileThatIsGone_RereadsTheFolder()
    {
        Place("Block", Vector3.zero);
        SaveAs("gone");
        SaveAs("kept");
        File.Delete(Path.Combine(SaveFolder, "gone"));
        Pick("gone");

        _editor.Load();

        Assert.Equal("kept", Assert.Single(_loadDropdown.options).text);
    }

    [Fact]
    public void Load_WithNoLayouts_DoesNothing()
    {
        Place("Block", Vector3.zero);

        _editor.Load();
        Host.Step(0.1f);

        Assert.Equal(1, _container.childCount);
    }

    [Fact]
    public void Counter_RefreshesEachIntervalAndOneFrameAfterAClear()
    {
        Place("Block", Vector3.zero);
        Host.Steps(5, 0.1f);
        Assert.Equal("<color=#00FF00>0/2</color>", _counter.text);
        Host.Steps(6, 0.1f);
        Assert.Equal("<color=#00FF00>1/2</color>", _counter.text);

        _editor.Clear();
        Host.Step(0.1f);

        Assert.Equal("<color=#00FF00>0/2</color>", _counter.text);
    }

    [Fact]
    public void PlayTest_DropsTheSpawnerAndMovesThePlayerToThePlayTestPointAFrameLater()
    {
        var player = Add<Player>("Player Rig");
        player.transform.localScale = Vector3.one * 4;
        _spawner.interactionManager.SelectEnter(_spawner);
        _spawner.transform.position = new Vector3(5, 5, 5);

        _editor.PlayTest();
        Assert.False(_spawner.isSelected);
        Assert.Equal(4, player.transform.localScale.x);
        Host.Step(0.1f);

        Assert.Equal("(0.00, 0.00, 9.00)", player.transform.position.ToString());
        Assert.Equal(1, player.transform.localScale.x);
        Assert.Equal("(1.00, 1.00, 1.00)", _spawner.transform.position.ToString());
    }

    [Fact]
    public void StatusMessage_ClearsAfterItsDuration()
    {
        _statusView.UpdateStatus(true, false);
        Host.Steps(15, 0.1f);
        Assert.Equal("<color=#FF0000>Not loaded</color>", _status.text);

        Host.Steps(10, 0.1f);

        Assert.Equal("", _status.text);
    }

    [Fact]
    public void PlayerReset_PutsAScaledPlayerWhoLooksUpBackAtTheStart()
    {
        var rig = Add<PlayerData>("Player Rig");
        rig.camera = Add<Camera>("Camera");
        rig.camera.transform.SetParent(rig.transform);
        rig.camera.transform.localRotation = Quaternion.Euler(-60, 0, 0);
        rig.transform.localScale = Vector3.one * 3;
        var reset = Add<LayoutEditorPlayerReset>("Reset");
        reset.transform.SetParent(rig.transform);
        reset.Init(_playTestPoint, 1, 45, 1);

        Host.Steps(8, 0.1f);
        rig.camera.transform.localRotation = Quaternion.identity;
        Host.Step(0.1f);
        rig.camera.transform.localRotation = Quaternion.Euler(-60, 0, 0);
        Host.Steps(8, 0.1f);
        Assert.Equal(3, rig.transform.localScale.x);
        Host.Steps(4, 0.1f);

        Assert.Equal(1, rig.transform.localScale.x);
        Assert.Equal("(0.00, 0.00, 9.00)", rig.transform.position.ToString());
    }

    [Fact]
    public void Unit_TurnsItsSolidCollidersOffWhileHeldAndDiesInAnInvalidZoneWhenLetGo()
    {
        var unit = Place("Block", Vector3.zero);
        var interactable = unit.GetComponent<XRGrabInteractable>();
        var zone = Add<LayoutUnitInvalidZone>("Zone").gameObject.AddComponent<BoxCollider>();

        interactable.interactionManager.SelectEnter(interactable);
        var colliders = unit.GetComponentsInChildren<BoxCollider>();
        Assert.Equal(new[] { false, true }, System.Array.ConvertAll(colliders, c => c.enabled));
        unit.gameObject.SendMessage("OnTriggerEnter", zone);
        Host.Step(0.1f);
        Assert.True(unit);

        interactable.interactionManager.SelectExit(interactable);
        Assert.All(colliders, c => Assert.True(c.enabled));
        unit.gameObject.SendMessage("OnTriggerEnter", zone);
        Host.Step(0.1f);

        Assert.False(unit);
    }

    [Fact]
    public void UnitsBar_ShowsAViewOfEachUnitWithoutColliders()
    {
        var view = Host.Template(new GameObject("View")).AddComponent<LayoutUnitView>();
        var indicator = Add<Image>("Indicator");
        indicator.transform.SetParent(view.transform);
        indicator.gameObject.SetActive(false);
        Host.Set(view, ("_pickIndicator", indicator));
        var bar = new GameObject("Bar");
        bar.SetActive(false);
        Host.Set(bar.AddComponent<LayoutUnitsBar>(), ("_layoutUnits", _units), ("_viewTemplate", view), ("_container", bar.transform));
        bar.SetActive(true);
        Host.Step(0.1f);

        var views = bar.GetComponentsInChildren<LayoutUnitView>();
        Assert.Equal(new[] { "Block", "Ramp" }, System.Array.ConvertAll(views, v => v.Template.Type));
        var copy = Assert.Single(views[1].GetComponentsInChildren<LayoutUnit>());
        Assert.Equal("(0.00, -0.50, 0.00)", copy.transform.localPosition.ToString());
        Assert.Empty(copy.GetComponentsInChildren<Collider>());
        Assert.True(views[1].Pick().GetComponentsInChildren<Image>().Length == 1);
        views[1].Unpick();
        Assert.Empty(views[1].GetComponentsInChildren<Image>());
    }
}
