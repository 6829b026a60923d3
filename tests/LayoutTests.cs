using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

// The menu picker, PlayerLayout and the custom layout of the game scene.
public class LayoutTests : World
{
    private const string Layout = "[{\"Pos\":{\"X\":1.0,\"Y\":0.0,\"Z\":2.0},\"Rot\":{\"X\":0.0,\"Y\":0.0,\"Z\":0.0,\"W\":1.0},\"Type\":\"Ramp\"}]";
    private static readonly FixedString4096Bytes[] Parts = { Layout.Substring(0, 20), Layout.Substring(20) };

    private static void Write(string name, string content)
    {
        Directory.CreateDirectory(SaveFolder);
        File.WriteAllText(Path.Combine(SaveFolder, name), content);
    }

    [Fact]
    public void Picker_LoadsTheFavouriteAfterItsDelayAndKeepsEachNewChoice()
    {
        Write("a", Layout);
        Write("b", Layout.Replace("Ramp", "Block"));
        DataSerializer.Save(GeneralSettings.FavoriteLayout, "b");

        var status = Menu(out var dropdown);
        Host.Step(0.1f);
        Assert.Equal("b", dropdown.options[dropdown.value].text);
        Host.Steps(5, 0.1f);
        Assert.False(PlayerLayout.ExistsAndLoaded);
        Host.Steps(6, 0.1f);
        Assert.Equal("<color=#00FF00>Loaded</color>", status.text);
        Assert.Equal("Block", PlayerLayout.Instance.Layout[0].Type);

        dropdown.value = 1 - dropdown.value;
        Assert.Equal("", status.text);
        Host.Steps(11, 0.1f);
        Assert.Equal("Ramp", PlayerLayout.Instance.Layout[0].Type);

        Menu(out dropdown);
        Host.Step(0.1f);
        Assert.Equal("a", dropdown.options[dropdown.value].text);
    }

    [Fact]
    public void Picker_ShowsAnErrorForABadLayout()
    {
        Write("bad", "{");
        var status = Menu(out _);
        Host.Steps(12, 0.1f);
        Assert.Equal("<color=#FF0000>Error</color>", status.text);
    }

    [Fact]
    public void Picker_WithoutPlayerLayout_RemovesItself()
    {
        Menu(out _, false);
        Host.Step(0.1f);
        Assert.Null(Object.FindObjectOfType<LayoutPicker>());
    }

    [Fact]
    public void PlayerLayout_ReadsAndParsesTheFile()
    {
        Write("a", Layout);
        var layout = Add<PlayerLayout>("Player Layout");
        var loaded = false;

        layout.Load(" a ", () => loaded = true, null);

        Assert.True(loaded && PlayerLayout.ExistsAndLoaded);
        Assert.Equal(Layout, layout.LayoutTxt);
        Assert.Equal(2, layout.Layout[0].Pos.Z);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("no file")]
    [InlineData("too big")]
    [InlineData("[]")]
    [InlineData("null")]
    [InlineData("[{")]
    public void PlayerLayout_FailsOnAMissingFolderOrFile_ATooBigFile_AnEmptyLayout_AndBadJson(string content)
    {
        if (content != null)
            Write("a", content == "too big" ? Layout.PadRight(PlayerLayout.MaxSize + 1) : content);
        var layout = Add<PlayerLayout>("Player Layout");
        var failed = false;

        layout.Load(content == "no file" ? "b" : "a", null, () => failed = true);

        Assert.True(failed);
        Assert.False(PlayerLayout.ExistsAndLoaded);
    }

    [Fact]
    public void Offline_TheSpawnerBuildsTheLoadedLayoutWithoutItsEditingParts()
    {
        Write("a", Layout);
        Add<PlayerLayout>("Player Layout").Load("a", null, null);
        SceneManager.LoadScene("Game");
        var container = CustomLayoutSpawner(Units());
        Host.Step(0.1f);

        var unit = (Transform)Assert.Single(container);
        Assert.Equal("Ramp(Clone) (1.00, 0.00, 2.00)", $"{unit.name} {unit.position}");
        Assert.Empty(unit.GetComponents<MonoBehaviour>());
        Assert.Null(unit.GetComponent<Rigidbody>());
        Assert.Equal(0, unit.childCount);
    }

    [Fact]
    public void Offline_WithAConnectionInProgress_NothingIsBuilt()
    {
        Write("a", Layout);
        Add<PlayerLayout>("Player Layout").Load("a", null, null);
        Network.GetComponent<NetworkStarter>().ConnectionInProgress = true;
        SceneManager.LoadScene("Game");
        var container = CustomLayoutSpawner(Units());
        Host.Step(0.1f);

        Assert.Equal(0, container.childCount);
    }

    [Fact]
    public void Server_KeepsThePartsOfAValidLayoutOnly_AndGivesTheCustomLayoutMap()
    {
        var scenes = Host.Set(ScriptableObject.CreateInstance<GameScenes>(), ("_maps", new List<Map> { new Map { Name = "Arena" }, new Map { Name = "Custom Layout", SceneName = "Custom" } }));
        var server = Host.Set(Add<CustomLayoutServer>("Server"), ("_gameScenes", scenes));
        var saved = 0;

        server.Save("[]", Parts, () => saved++);
        Assert.False(server.Loaded);
        server.Save(Layout, Parts, () => saved++);

        Assert.True(server.Loaded && saved == 1);
        Assert.Same(Parts, server.Parts);
        Assert.Equal("Custom", server.Map.SceneName);
    }

    [Fact]
    public void Online_TheServerSpawnsTheLayoutOnceAllPlayersLoaded_AndAnswersAClientsRequest()
    {
        Network.StartHost();
        SceneManager.LoadScene("Game");
        var server = Add<CustomLayoutServer>("Server");
        server.Save(Layout, Parts, null);
        var mode = Host.Set(Add<GameMode>("Mode"), ("_customLayout", server));
        Host.Set(Add<Game>("Game"), ("_gameMode", mode));
        var container = CustomLayoutSpawner(Units());
        Host.Step(0.1f);
        Assert.Null(Object.FindObjectOfType<CustomLayout>());

        mode.ModeLevelLoadedServerRpc(0);
        var layout = Object.FindObjectOfType<CustomLayout>();
        Assert.True(layout.NetworkObject.IsSpawned);
        Assert.Equal(0, container.childCount);
        // A client's request, as the network delivers it to the server's object.
        typeof(CustomLayout).GetMethod("RequestLayoutServerRpc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(layout, new object[] { 1ul });
        Host.Step(0.1f);

        Assert.Equal("(1.00, 0.00, 2.00)", ((Transform)Assert.Single(container)).position.ToString());
    }
}
