using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

// The "Layout Editor" scene as the game builds it.
public class EditorTests : World
{
    private readonly Scenes.Editor _scene;
    private readonly LayoutEditor _editor;

    public EditorTests()
    {
        SceneManager.LoadScene("Layout Editor");
        _scene = new Scenes.Editor(2);
        _editor = _scene.LayoutEditor;
        Host.Step(0.1f);
    }

    private LayoutUnit Place(string type, Vector3 position, Quaternion? rotation = null) =>
        Object.Instantiate(_scene.Units.GetUnitByType(type), position, rotation ?? Quaternion.identity, _scene.Container);

    private void SaveAs(string name)
    {
        _scene.SaveInput.text = name;
        _editor.Save();
    }

    [Fact]
    public void Save_WritesTheUnitsToTheNamedFile()
    {
        Place("Ramp", new Vector3(1.234f, 0.5f, -2), Quaternion.Euler(0, 90, 0));
        SaveAs(" first ");

        Assert.Equal("[{\"Pos\":{\"X\":1.23,\"Y\":0.5,\"Z\":-2.0},\"Rot\":{\"X\":0.0,\"Y\":0.71,\"Z\":0.0,\"W\":0.71},\"Type\":\"Ramp\"}]", File.ReadAllText(Path.Combine(SaveFolder, "first")));
        Assert.Equal("first", Assert.Single(_scene.LoadDropdown.options).text);
        Assert.Equal("<color=#00FF00>Layout saved</color>", _scene.Status.text);
    }

    [Fact]
    public void Save_OverTheMaximum_IsRefusedAndTheCounterTurnsInvalid()
    {
        for (var i = 0; i < 3; i++)
            Place("Block", Vector3.zero);
        SaveAs("full");

        Assert.False(_scene.SaveButton.interactable || Directory.Exists(SaveFolder));
        Assert.Equal("<color=#FF0000>Units: 3 / 2</color>", _scene.Counter.text);
    }

    [Fact]
    public void Save_WithAnEmptyName_ShowsTheErrorAndLogsIt()
    {
        SaveAs("  ");

        Assert.Equal("<color=#FF0000>Save failed</color>", _scene.Status.text);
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

        var unit = Assert.Single(_scene.Container.GetComponentsInChildren<LayoutUnit>());
        Assert.Equal("Ramp (2.00, 0.00, 1.00)", $"{unit.Type} {unit.transform.position}");
        Assert.Equal(90, unit.transform.rotation.eulerAngles.y, 0);
        Assert.Equal("<color=#00FF00>Layout loaded</color>", _scene.Status.text);
    }

    [Fact]
    public void Load_OfAFileThatIsGone_RereadsTheFolder()
    {
        SaveAs("gone");
        SaveAs("kept");
        File.Delete(Path.Combine(SaveFolder, "gone"));
        _scene.LoadDropdown.value = _scene.LoadDropdown.options.FindIndex(o => o.text == "gone");

        _editor.Load();

        Assert.Equal("kept", Assert.Single(_scene.LoadDropdown.options).text);
    }

    [Fact]
    public void Load_WithNoLayouts_DoesNothing()
    {
        Place("Block", Vector3.zero);
        _editor.Load();
        Host.Step(0.1f);
        Assert.Equal(1, _scene.Container.childCount);
    }

    [Fact]
    public void Counter_RefreshesEachIntervalAndOneFrameAfterAClear()
    {
        Place("Block", Vector3.zero);
        Host.Steps(5, 0.1f);
        Assert.Equal("<color=#00FF00>Units: 0 / 2</color>", _scene.Counter.text);
        Host.Steps(6, 0.1f);
        Assert.Equal("<color=#00FF00>Units: 1 / 2</color>", _scene.Counter.text);

        _editor.Clear();
        Host.Step(0.1f);

        Assert.Equal("<color=#00FF00>Units: 0 / 2</color>", _scene.Counter.text);
    }

    [Fact]
    public void PlayTest_DropsTheSpawnerAndMovesThePlayerToThePlayTestPointAFrameLater()
    {
        var player = Add<Player>("Player Rig");
        player.transform.localScale = Vector3.one * 4;
        _scene.Spawner.interactionManager.SelectEnter(_scene.Spawner);
        _scene.Spawner.transform.position = new Vector3(5, 5, 5);

        _editor.PlayTest();
        Assert.False(_scene.Spawner.isSelected);
        Assert.Equal(4, player.transform.localScale.x);
        Host.Step(0.1f);

        Assert.Equal("(0.00, 0.00, 9.00) (1.00, 1.00, 1.00)", $"{player.transform.position} {_scene.Spawner.transform.position}");
        Assert.Equal(1, player.transform.localScale.x);
    }

    [Fact]
    public void StatusMessage_ClearsAfterItsDuration()
    {
        _scene.StatusView.UpdateStatus(true, false);
        Host.Steps(15, 0.1f);
        Assert.Equal("<color=#FF0000>Load failed</color>", _scene.Status.text);
        Host.Steps(10, 0.1f);
        Assert.Equal("", _scene.Status.text);
    }

    [Fact]
    public void PlayerReset_PutsAScaledPlayerWhoLooksUpBackAtTheStart_AndLookingAwayRestartsTheWait()
    {
        var rig = Add<PlayerData>("Player Rig");
        rig.camera = Add<Camera>("Camera");
        rig.camera.transform.SetParent(rig.transform);
        rig.transform.localScale = Vector3.one * 3;
        var reset = Add<LayoutEditorPlayerReset>("Reset");
        reset.transform.SetParent(rig.transform);
        reset.Init(_scene.PlayTestPoint, 1, 45, 1);

        foreach (var pitch in new[] { -60, 0, -60 })
        {
            rig.camera.transform.localRotation = Quaternion.Euler(pitch, 0, 0);
            Host.Steps(8, 0.1f);
        }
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
        var colliders = unit.GetComponentsInChildren<BoxCollider>();

        interactable.interactionManager.SelectEnter(interactable);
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
        var views = _scene.Bar.GetComponentsInChildren<LayoutUnitView>();
        Assert.Equal(new[] { "Block", "Ramp" }, System.Array.ConvertAll(views, v => v.Template.Type));
        var copy = Assert.Single(views[1].GetComponentsInChildren<LayoutUnit>());
        Assert.Equal("(0.00, -0.50, 0.00)", copy.transform.localPosition.ToString());
        Assert.Empty(copy.GetComponentsInChildren<Collider>());
        Assert.Single(views[1].Pick().GetComponentsInChildren<Image>());
        views[1].Unpick();
        Assert.Empty(views[1].GetComponentsInChildren<Image>());
    }
}
