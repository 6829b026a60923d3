using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.XR;
using UnityEngine.SceneManagement;
using UnityEngine.XR.Interaction.Toolkit;
using Xunit;
using static Scenes;
using static UnityEngine.XR.Interaction.Toolkit.XRBaseControllerInteractor.InputTriggerType;

// The local player's rig as the game builds it, and the small scene scripts.
public class PlayerTests : World
{
    private readonly PlayerData _data;
    private readonly Preferences _prefs = Host.Set(ScriptableObject.CreateInstance<Preferences>(), ("_useKeyboardInput", true));

    public PlayerTests()
    {
        SceneManager.LoadScene("Game");
        _data = Add<PlayerData>("Player Rig");
        _data.camera = Child<Camera>("Camera");
        _data.camDriver = _data.camera.gameObject.AddComponent<TrackedPoseDriver>();
        _data.Actions = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Input", "XRI Default Input Actions.inputactions")));
        _data.Player = Host.Set(_data.gameObject.AddComponent<Player>(), ("_camera", _data.camera), ("playerHeight", 2f));
        _data.Mover = Host.Set(_data.gameObject.AddComponent<PlayerMover>(), ("_head", _data.camera.transform), ("_speed", 1f), ("_sprintDelta", 0.2f), ("_crouchHeight", 1f));
        _data.rightHandController = Child<XRBaseController>("Right Hand");
        _data.leftHandController = Child<XRBaseController>("Left Hand");
        _data.rightHandInteractor = Host.Set(_data.rightHandController.gameObject.AddComponent<XRBaseControllerInteractor>(), ("selectActionTrigger", StateChange));
        _data.leftHandInteractor = Host.Set(_data.leftHandController.gameObject.AddComponent<XRBaseControllerInteractor>(), ("selectActionTrigger", StateChange));
    }

    private T Child<T>(string name) where T : Component
    {
        var child = Add<T>(name);
        child.transform.SetParent(_data.transform);
        return child;
    }

    private KeyboardInput StartKeyboardInput(bool activateOnStart = false)
    {
        var input = Host.Set(_data.gameObject.AddComponent<KeyboardInput>(), ("_buildPrefs", _prefs), ("_data", _data), ("_activateOnStart", activateOnStart),
            ("_verticalSensitivity", 10f), ("_horizontalSensitivity", 10f), ("_handsCenterOffset", 0.2f), ("_handsSprintYOffset", 0.1f));
        Host.Step(0.1f);
        return input;
    }

    private static void Press(KeyControl key)
    {
        key.Release();
        Host.Step(0.1f);
    }

    [Fact]
    public void H_SwitchesKeyboardModeAndY_HandsFollow()
    {
        StartKeyboardInput();
        Press(Keyboard.current.yKey);
        Press(Keyboard.current.hKey);

        Assert.False(_data.camDriver.enabled);
        Assert.Equal(new[] { Toggle, Toggle }, new[] { _data.rightHandInteractor.selectActionTrigger, _data.leftHandInteractor.selectActionTrigger });
        Assert.Equal("(0.05, 1.25, 0.35)", _data.leftHandController.transform.localPosition.ToString());
        Assert.Equal("(0.00, 1.90, 0.00)", _data.camera.transform.localPosition.ToString());

        Press(Keyboard.current.hKey);
        Assert.True(_data.camDriver.enabled);
        Assert.Equal(StateChange, _data.rightHandInteractor.selectActionTrigger);
    }

    [Fact]
    public void OnAfterAQuarterSecond_MoveMovesTheRig_CamLookTurnsTheCamera_AndSprintLowersTheHands()
    {
        StartKeyboardInput(true);
        Host.Steps(2, 0.1f);
        Assert.True(_data.camDriver.enabled);
        Host.Step(0.1f);
        Assert.False(_data.camDriver.enabled);

        _data.Actions["XRI HMD/Move"].SetValue(new Vector2(0, 1));
        Host.Step(0.5f);
        _data.Actions["XRI HMD/Move"].SetValue(new Vector2(0, 0));
        Assert.Equal("(0.00, 0.00, 0.50)", _data.transform.position.ToString());
        _data.Actions["XRI HMD/Cam Look"].SetValue(new Vector2(3, 0));
        Host.Step(1);
        _data.Actions["XRI HMD/Cam Look"].SetValue(new Vector2(0, 0));
        Assert.Equal(30, _data.camera.transform.rotation.eulerAngles.y, 2);

        Host.Steps(40, 0.1f);
        var standing = _data.rightHandController.transform.position.y;
        _data.Actions["XRI RightHand/Sprint"].Press();
        Host.Steps(40, 0.1f);
        Assert.Equal(standing - 0.3f, _data.rightHandController.transform.position.y, 2);
    }

    [Fact]
    public void Crouch_MovesTheCameraToTheOtherStanceOverAQuarterSecond()
    {
        StartKeyboardInput();
        Press(Keyboard.current.hKey);

        _data.Actions["XRI HMD/Crouch"].Press();
        Host.Step(0.1f);
        Assert.InRange(_data.camera.transform.localPosition.y, 1, 1.8f);
        Host.Steps(3, 0.1f);
        Assert.Equal(0.99f, _data.camera.transform.localPosition.y, 3);

        _data.Actions["XRI HMD/Crouch"].Press();
        Host.Steps(4, 0.1f);
        Assert.Equal(1.9f, _data.camera.transform.localPosition.y, 3);
    }

    [Fact]
    public void WithThePreferenceOff_KeyboardInputDisablesItself()
    {
        Host.Set(_prefs, ("_useKeyboardInput", false));
        Assert.False(StartKeyboardInput().enabled);
    }

    [Fact]
    public void OnAServer_KeyboardInputDoesNothing()
    {
        Network.StartHost();
        StartKeyboardInput(true);
        Press(Keyboard.current.hKey);
        Host.Steps(3, 0.1f);
        Assert.True(_data.camDriver.enabled);
    }

    [Fact]
    public void LckCameras_TakeTheOwnersCullingMaskAtStartAndOnEachChange()
    {
        _data.camera.cullingMask = 5;
        var lckCamera = Child<Camera>("Lck Camera");
        var offCamera = Child<Camera>("Off Camera");
        Host.Set(Child<LckVisibility>("Lck"), ("_liv", true), ("_cams", new List<Camera> { lckCamera }));
        Host.Set(Child<LckVisibility>("Off"), ("_cams", new List<Camera> { offCamera }));
        Host.Step(0.1f);
        Assert.Equal(5, lckCamera.cullingMask);

        _data.Player.SetVisibleLayers(9);

        Assert.Equal(9, lckCamera.cullingMask);
        Assert.Equal(-1, offCamera.cullingMask);
    }

    [Fact]
    public void LaserPoint_SitsOnTheFirstSurfaceHitOnItsLayers()
    {
        foreach (var (z, layer) in new[] { (2, 1), (4, 0), (6, 0) })
        {
            var wall = Add<BoxCollider>("Wall");
            wall.transform.position = new Vector3(0, 0, z);
            wall.gameObject.layer = layer;
        }
        var laser = Add<Laser_Sight>("Laser");
        laser.origin = laser.transform;
        laser.point = new GameObject("Point");
        laser.SurfaceOffset = 0.1f;
        laser.Distance = 10;
        laser.layerMask = 1;

        Host.Step(0.1f);

        Assert.Equal("(0.00, 0.00, 3.40) (0.00, 0.00, -1.00)", $"{laser.point.transform.position} {laser.point.transform.forward}");
        Assert.Equal(3, laser.point.transform.localScale.x);
    }

    [Fact]
    public void LastHit_ShowsTheLineAndMarkerForItsDuration()
    {
        var view = Add<LastHitView>("Last Hit");
        var line = Add<LineRenderer>("Line");
        var marker = new GameObject("Marker");
        foreach (var part in new[] { line.gameObject, marker })
        {
            part.transform.SetParent(view.transform);
            part.SetActive(false);
        }
        Host.Set(view, ("_lr", line), ("_hitPos", marker), ("_showDuration", 1f));
        Host.Step(0.1f);

        view.Show(new Vector3(0, 1, 0), new Vector3(0, 1, 5));
        Assert.True(marker.activeSelf && line.gameObject.activeSelf && line.transform.parent == null);
        Assert.Equal("(0.00, 1.00, 5.00) (0.00, 1.00, 0.00) (0.00, 1.00, 5.00)", $"{line.GetPosition(0)} {line.GetPosition(1)} {marker.transform.position}");
        Host.Steps(11, 0.1f);

        Assert.False(marker.activeSelf || line.gameObject.activeSelf);
        Assert.Same(view.transform, marker.transform.parent);
    }
}
