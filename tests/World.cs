using System;
using System.IO;
using Unity.Netcode;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh world for each test, with the network manager that the game keeps across scenes.
public abstract class World
{
    protected readonly NetworkManager Network;

    protected World()
    {
        // xUnit constructs this class once per test, so each new GUID gives every test its own
        // temp folder.
        Host.Reset(Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N")));
        Network = Scenes.Network();
    }

    protected static string SaveFolder => Path.Combine(Application.persistentDataPath, LayoutEditor.SaveFolder);
}
