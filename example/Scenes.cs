/*
 * Builds, in code, the objects each scene needs, and wires their serialized fields by name through
 * Host.Set. Objects marked with Host.Template act as prefabs: they never wake and are only copied.
 * The network manager from Network survives scene loads. The objects from Editor, Menu and
 * CustomLayoutSpawner belong to whichever scene was loaded last, so each must come after its own
 * LoadScene call; Menu makes that call itself. Editor's Units can be handed to CustomLayoutSpawner
 * so that the game scene copies the same unit prefabs the editor saved with.
 */
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;

// The scenes' objects as the game's scene files hold them, built in code for the example and the tests.
public static class Scenes
{
    /// <summary>
    /// These two colours fill every success/valid and error/invalid colour field set below.
    /// </summary>
    public static readonly Color Green = new Color(0, 1, 0), Red = new Color(1, 0, 0);

    /// <summary>
    /// Each call makes a new root object named after the argument, holding that component, so it
    /// belongs to the scene open at the time.
    /// </summary>
    public static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    // Kept across scenes, offline until started.
    public static NetworkManager Network()
    {
        var network = Add<NetworkManager>("NetworkManager");
        network.gameObject.AddComponent<NetworkStarter>();
        // Kept through the later Editor, Menu and game scene loads, so NetworkManager.Singleton
        // stays set across them.
        Object.DontDestroyOnLoad(network);
        return network;
    }

    // The unit prefabs: a solid box, a rigidbody, a grab interactable, a grab trigger and an attach point.
    public static LayoutUnits Units()
    {
        var units = ScriptableObject.CreateInstance<LayoutUnits>();
        // The two unit types get identical parts; only the object name and the _type string
        // differ.
        foreach (var type in new[] { "Block", "Ramp" })
        {
            // As a template the unit never wakes, and LoadScene skips templates, so Instantiate
            // can still copy it after later scene loads.
            var go = Host.Template(new GameObject(type));
            go.AddComponent<BoxCollider>();
            var trigger = new GameObject("Grab Trigger");
            trigger.transform.SetParent(go.transform);
            var attach = new GameObject("Attach").transform;
            attach.SetParent(go.transform);
            // The grab trigger's own BoxCollider is made a trigger, unlike the solid box on the
            // unit's root.
            units.List.Add(Host.Set(go.AddComponent<LayoutUnit>(), ("_type", type), ("_rb", go.AddComponent<Rigidbody>()), ("_interactable", go.AddComponent<XRGrabInteractable>()),
                ("_grabTrigger", Host.Set(trigger.AddComponent<BoxCollider>(), ("isTrigger", true))), ("_attach", attach)));
        }
        return units;
    }

    public class Editor
    {
        /// <summary>
        /// Each Editor makes its own unit set; pass this one to CustomLayoutSpawner so the game
        /// scene uses the same prefabs.
        /// </summary>
        public readonly LayoutUnits Units = Scenes.Units();
        public readonly Transform Container, PlayTestPoint, Bar;
        /// <summary>
        /// Field initializers run before the constructor body, so these UI objects are also created
        /// in the scene open when Editor is constructed.
        /// </summary>
        public readonly TMP_InputField SaveInput = Add<TMP_InputField>("Save Input");
        public readonly TMP_Dropdown LoadDropdown = Add<TMP_Dropdown>("Load Dropdown");
        public readonly TMP_Text Status = Add<TMP_Text>("Status"), Counter = Add<TMP_Text>("Unit Amount");
        public readonly Button SaveButton = Add<Button>("Save Button");
        public readonly XRGrabInteractable Spawner = Add<XRGrabInteractable>("Spawner");
        public readonly LayoutEditorStatusView StatusView = Add<LayoutEditorStatusView>("Status View");
        public readonly LayoutEditor LayoutEditor;

        // Call after SceneManager.LoadScene("Layout Editor"): the objects wake at the next frame.
        public Editor(int maxUnitAmount)
        {
            Container = new GameObject("Spawned Units").transform;
            PlayTestPoint = new GameObject("Play Test Point").transform;
            PlayTestPoint.position = new Vector3(0, 0, 9);
            Spawner.transform.position = Vector3.one;
            // The counter text carries the same A and B symbols given to the amount view below as
            // _specialSymbolA and _specialSymbolB.
            Counter.text = "Units: A / B";
            Host.Set(StatusView, ("_text", Status), ("_successColor", Green), ("_errorColor", Red), ("_msgDuration", 2f),
                ("_saveMsg", new LayoutEditorStatusView.OpStatusMsg { Success = "Layout saved", Error = "Save failed" }),
                ("_loadMsg", new LayoutEditorStatusView.OpStatusMsg { Success = "Layout loaded", Error = "Load failed" }));
            // The amount view is built and wired inline, and the constructor's maxUnitAmount goes
            // straight to _maxUnitAmount.
            LayoutEditor = Host.Set(Add<LayoutEditor>("Layout Editor"), ("_spawnedUnitsContainer", Container), ("_saveInput", SaveInput), ("_loadDropdown", LoadDropdown),
                ("_playTestPoint", PlayTestPoint), ("_layoutUnits", Units), ("_maxUnitAmount", maxUnitAmount), ("_saveBtn", SaveButton), ("_spawner", Spawner), ("_statusView", StatusView),
                ("_amountView", Host.Set(Add<LayoutUnitAmountView>("Amount View"), ("_view", Counter), ("_specialSymbolA", "A"), ("_specialSymbolB", "B"), ("_validColor", Green), ("_invalidColor", Red))));

            var indicator = Add<Image>("Pick Indicator");
            // The unit view is a template with a Pick Indicator child that starts inactive; the
            // bar gets it as _viewTemplate and uses Bar as both its own object and _container.
            var view = Host.Template(new GameObject("Unit View")).AddComponent<LayoutUnitView>();
            indicator.transform.SetParent(view.transform);
            indicator.gameObject.SetActive(false);
            Bar = new GameObject("Units Bar").transform;
            Host.Set(Bar.gameObject.AddComponent<LayoutUnitsBar>(), ("_layoutUnits", Units), ("_viewTemplate", Host.Set(view, ("_pickIndicator", indicator))), ("_container", Bar));
        }
    }

    // The "Menu" scene: returns the picker's status view.
    public static TMP_Text Menu(out TMP_Dropdown layouts, bool withPlayerLayout = true)
    {
        SceneManager.LoadScene("Menu");
        if (withPlayerLayout)
            Add<PlayerLayout>("Player Layout");
        layouts = Add<TMP_Dropdown>("Layouts");
        var status = Add<TMP_Text>("Picker Status");
        // Program steps 60 frames of 0.02 s after picking, 1.2 s in all, which passes this 1 s
        // _loadAfterSec.
        Host.Set(Add<LayoutPicker>("Layout Picker"), ("_layoutDropdown", layouts), ("_loadAfterSec", 1f), ("_statusView", status), ("_successColor", Green), ("_errorColor", Red));
        return status;
    }

    // The custom layout spawner of a game scene: returns the container it builds into.
    public static Transform CustomLayoutSpawner(LayoutUnits units)
    {
        // A template carrying a NetworkObject, so the spawner gets a copyable prefab whose
        // CustomLayout uses the units passed in.
        var template = Host.Template(new GameObject("Custom Layout"));
        template.AddComponent<NetworkObject>();
        var container = new GameObject("Custom Layout Units").transform;
        Host.Set(Add<CustomLayoutSpawner>("Custom Layout Spawner"), ("_customLayoutTemplate", Host.Set(template.AddComponent<CustomLayout>(), ("_layoutUnits", units))), ("_container", container));
        return container;
    }
}
