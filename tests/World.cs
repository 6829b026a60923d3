using System;
using System.IO;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh world for each test, with the network manager that the game keeps across scenes.
public abstract class World
{
    protected static readonly Color Green = new Color(0, 1, 0), Red = new Color(1, 0, 0);
    protected readonly NetworkManager Network;

    protected World()
    {
        Host.Reset(Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N")));
        Network = Add<NetworkManager>("NetworkManager");
        Network.gameObject.AddComponent<NetworkStarter>();
        Object.DontDestroyOnLoad(Network);
    }

    protected static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    protected static string SaveFolder => Path.Combine(Application.persistentDataPath, LayoutEditor.SaveFolder);

    // A unit prefab: a solid box, a grab trigger and an attach point as children.
    protected static LayoutUnit UnitTemplate(string type)
    {
        var go = Host.Template(new GameObject(type));
        go.AddComponent<BoxCollider>();
        var trigger = new GameObject("Trigger");
        trigger.transform.SetParent(go.transform);
        var grabTrigger = trigger.AddComponent<BoxCollider>();
        grabTrigger.isTrigger = true;
        var attach = new GameObject("Attach").transform;
        attach.SetParent(go.transform);
        return Host.Set(go.AddComponent<LayoutUnit>(), ("_type", type), ("_rb", go.AddComponent<Rigidbody>()),
            ("_interactable", go.AddComponent<XRGrabInteractable>()), ("_grabTrigger", grabTrigger), ("_attach", attach));
    }

    protected static LayoutUnits Units()
    {
        var units = ScriptableObject.CreateInstance<LayoutUnits>();
        units.List.Add(UnitTemplate("Block"));
        units.List.Add(UnitTemplate("Ramp"));
        return units;
    }
}
