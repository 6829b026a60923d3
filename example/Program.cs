// The start: plays Unity's part (builds each scene's objects in code, sets their serialized fields,
// loads scenes by name, steps frames and clicks the buttons) for the layout editor, the menu picker
// and the game scene, offline.
// dotnet run --project example -- <data folder> <layout name> <Type:x,y,z>...
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

if (args.Length < 2)
{
    Console.WriteLine("usage: <data folder> <layout name> <Type:x,y,z>...  (types: Block, Ramp)");
    return 2;
}

Host.Reset(Path.GetFullPath(args[0]));
Scenes.Network();
var name = args[1].Trim();

SceneManager.LoadScene("Layout Editor");
var editor = new Scenes.Editor(20);
Host.Step(0.02f);
foreach (var unit in args.Skip(2))
{
    var type = unit.Split(':')[0];
    var p = unit.Split(':')[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
    UnityEngine.Object.Instantiate(editor.Units.GetUnitByType(type), new Vector3(p[0], p[1], p[2]), Quaternion.identity, editor.Container);
}
editor.SaveInput.text = args[1];
editor.LayoutEditor.Save();
Console.WriteLine($"Save: {editor.Status.text}");
var path = Path.Combine(Application.persistentDataPath, LayoutEditor.SaveFolder, name);
if (!File.Exists(path))
    return 1;
Console.WriteLine($"{path}:\n{File.ReadAllText(path)}");

editor.LayoutEditor.Clear();
Host.Step(0.02f);
editor.LoadDropdown.value = editor.LoadDropdown.options.FindIndex(o => o.text == name);
editor.LayoutEditor.Load();
Host.Step(0.02f);
Console.WriteLine($"Load: {editor.Status.text}");
PrintUnits("Editor units", editor.Container);

var pickerStatus = Scenes.Menu(out var layouts);
Host.Step(0.02f);
layouts.value = layouts.options.FindIndex(o => o.text == name);
Host.Steps(60, 0.02f);
Console.WriteLine($"Picker: {pickerStatus.text}");

SceneManager.LoadScene("Game");
var gameUnits = Scenes.CustomLayoutSpawner(editor.Units);
Host.Step(0.02f);
PrintUnits("Game units", gameUnits);
return 0;

static void PrintUnits(string title, Transform container)
{
    Console.WriteLine($"{title}:");
    foreach (Transform unit in container)
        Console.WriteLine($"  {unit.name} at {unit.position}");
}
