// The start: plays Unity's part (builds each scene's objects in code, sets their serialized fields,
// loads scenes by name, steps frames and clicks the buttons) for the layout editor, the menu picker
// and the game scene, offline.
// dotnet run --project example -- <data folder> <layout name> <Type:x,y,z>...
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;
using Object = UnityEngine.Object;

if (args.Length < 2)
{
    Console.WriteLine("usage: <data folder> <layout name> <Type:x,y,z>...  (types: Block, Ramp)");
    return 2;
}

Host.Reset(Path.GetFullPath(args[0]));
var green = new Color(0, 1, 0);
var red = new Color(1, 0, 0);

var network = new GameObject("NetworkManager");
network.AddComponent<NetworkManager>();
network.AddComponent<NetworkStarter>();
Object.DontDestroyOnLoad(network);

// Layout Editor scene
SceneManager.LoadScene("Layout Editor");
var units = ScriptableObject.CreateInstance<LayoutUnits>();
units.List.Add(UnitTemplate("Block"));
units.List.Add(UnitTemplate("Ramp"));
var container = new GameObject("Spawned Units").transform;
var saveInput = Add<TMP_InputField>("Save Input");
var loadDropdown = Add<TMP_Dropdown>("Load Dropdown");
var status = Add<TMP_Text>("Status");
var counter = Add<TMP_Text>("Unit Amount");
counter.text = "Units: A / B";
var indicator = Add<Image>("Pick Indicator");
var viewTemplate = Host.Set(indicator.gameObject.AddComponent<LayoutUnitView>(), ("_pickIndicator", indicator));
Host.Template(viewTemplate.gameObject);
Host.Set(Add<LayoutUnitsBar>("Units Bar"), ("_layoutUnits", units), ("_viewTemplate", viewTemplate), ("_container", new GameObject("Bar").transform));
var editor = Host.Set(Add<LayoutEditor>("Layout Editor"),
    ("_spawnedUnitsContainer", container), ("_saveInput", saveInput), ("_loadDropdown", loadDropdown),
    ("_playTestPoint", new GameObject("Play Test Point").transform), ("_layoutUnits", units), ("_maxUnitAmount", 20),
    ("_amountView", Host.Set(Add<LayoutUnitAmountView>("Amount View"), ("_view", counter), ("_specialSymbolA", "A"), ("_specialSymbolB", "B"), ("_validColor", green), ("_invalidColor", red))),
    ("_saveBtn", Add<Button>("Save Button")), ("_spawner", Add<XRGrabInteractable>("Spawner")),
    ("_statusView", Host.Set(Add<LayoutEditorStatusView>("Status View"), ("_text", status), ("_successColor", green), ("_errorColor", red), ("_msgDuration", 3f),
        ("_saveMsg", new LayoutEditorStatusView.OpStatusMsg { Success = "Layout saved", Error = "Save failed" }),
        ("_loadMsg", new LayoutEditorStatusView.OpStatusMsg { Success = "Layout loaded", Error = "Load failed" }))));
Host.Step(0.02f);

foreach (var unit in args.Skip(2))
{
    var parts = unit.Split(':');
    var p = parts[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
    Object.Instantiate(units.GetUnitByType(parts[0]), new Vector3(p[0], p[1], p[2]), Quaternion.identity, container);
}

saveInput.text = args[1];
editor.Save();
Console.WriteLine(counter.text);
Console.WriteLine($"Save: {status.text}");
var path = Path.Combine(Application.persistentDataPath, LayoutEditor.SaveFolder, args[1].Trim());
if (!File.Exists(path))
    return 1;
Console.WriteLine($"{path}:\n{File.ReadAllText(path)}");

editor.Clear();
Host.Step(0.02f);
loadDropdown.value = loadDropdown.options.FindIndex(o => o.text == args[1].Trim());
editor.Load();
Host.Step(0.02f);
Console.WriteLine($"Load: {status.text}");
PrintUnits("Editor units", container);

// Menu scene
SceneManager.LoadScene("Menu");
Add<PlayerLayout>("Player Layout");
var layouts = Add<TMP_Dropdown>("Layouts");
var pickerStatus = Add<TMP_Text>("Picker Status");
Host.Set(Add<LayoutPicker>("Layout Picker"), ("_layoutDropdown", layouts), ("_loadAfterSec", 1f), ("_statusView", pickerStatus), ("_successColor", green), ("_errorColor", red));
Host.Step(0.02f);
layouts.value = layouts.options.FindIndex(o => o.text == args[1].Trim());
Host.Steps(60, 0.02f);
Console.WriteLine($"Picker: {pickerStatus.text}");

// Game scene, offline
SceneManager.LoadScene("Game");
var layoutTemplate = Host.Template(new GameObject("Custom Layout"));
layoutTemplate.AddComponent<NetworkObject>();
var gameUnits = new GameObject("Custom Layout Units").transform;
Host.Set(Add<CustomLayoutSpawner>("Custom Layout Spawner"), ("_customLayoutTemplate", Host.Set(layoutTemplate.AddComponent<CustomLayout>(), ("_layoutUnits", units))), ("_container", gameUnits));
Host.Step(0.02f);
PrintUnits("Game units", gameUnits);
return 0;

static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

static LayoutUnit UnitTemplate(string type)
{
    var go = Host.Template(new GameObject(type));
    go.AddComponent<BoxCollider>();
    return Host.Set(go.AddComponent<LayoutUnit>(), ("_type", type), ("_rb", go.AddComponent<Rigidbody>()), ("_interactable", go.AddComponent<XRGrabInteractable>()));
}

static void PrintUnits(string title, Transform container)
{
    Console.WriteLine($"{title}:");
    foreach (Transform unit in container)
        Console.WriteLine($"  {unit.name} at {unit.position}");
}
