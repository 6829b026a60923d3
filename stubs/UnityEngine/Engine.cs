// Stand-in for the rest of UnityEngine that this project calls: Time, Application, Debug, attributes,
// Camera, LineRenderer, Rigidbody, colliders and Physics.Raycast (colliders as boxes), UnityEvent and
// SceneManager. Plain C#, not Unity's engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);
        public static void LogError(object message) => Write("Error", message);
        /// <summary>
        /// The context argument is ignored here; Unity uses it to point the Console entry at that
        /// object.
        /// </summary>
        public static void LogError(object message, Object context) => Write("Error", message);

        private static void Write(string type, object message)
        {
            Host.Logs.Add($"{type}: {message}");
            Console.WriteLine(message);
        }
    }

    public class SerializeField : Attribute { }
    public class PropertyAttribute : Attribute { }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
    }

    public class LineRenderer : Component
    {
        private Vector3[] _positions = new Vector3[0];
        public void SetPositions(Vector3[] positions) => _positions = (Vector3[])positions.Clone();
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class Rigidbody : Component { }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            var dir = direction.normalized;
            foreach (var box in World.Live<BoxCollider>().Where(b => b.enabled && (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                // In the box's space a point at distance s along the ray is o + d * s.
                var o = box.transform.InverseTransformPoint(origin) - box.center;
                var d = box.transform.InverseTransformPoint(origin + dir) - box.center - o;
                float near = 0, far = maxDistance;
                var face = -1;
                for (var i = 0; i < 3 && near <= far; i++)
                {
                    var half = box.size[i] / 2;
                    if (MathF.Abs(d[i]) < 1e-9f)
                    {
                        if (MathF.Abs(o[i]) > half) near = float.MaxValue;
                        continue;
                    }
                    var t1 = (-half * MathF.Sign(d[i]) - o[i]) / d[i];
                    var t2 = (half * MathF.Sign(d[i]) - o[i]) / d[i];
                    if (t1 > near) { near = t1; face = i; }
                    far = MathF.Min(far, t2);
                }
                if (face < 0 || near > far || near >= hitInfo.distance)
                    continue;
                var local = new float[3];
                local[face] = -MathF.Sign(d[face]);
                hitInfo = new RaycastHit
                {
                    point = origin + dir * near,
                    normal = (box.transform.rotation * new Vector3(local[0], local[1], local[2])).normalized,
                    distance = near,
                    collider = box
                };
            }
            return hitInfo.collider != null;
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        private readonly List<Action<T0>> _calls = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => _calls.Add(call);
        public void RemoveListener(Action<T0> call) => _calls.Remove(call);
        public void Invoke(T0 arg) => _calls.ToList().ForEach(call => call(arg));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly List<Scene> _scenes = new List<Scene>();

        public static int sceneCount => _scenes.Count;
        public static Scene GetSceneAt(int index) => _scenes[index];

        // Unloads the objects of the open scene (those not kept by DontDestroyOnLoad); the objects the
        // host builds next belong to the new scene and wake at the next frame.
        public static void LoadScene(string sceneName)
        {
            // Unity completes a LoadScene call during the next frame; this stub destroys the open
            // scene's unkept root objects at once.
            foreach (var go in World.All.Where(g => g.transform.parent == null && !g._keep && !g._template).ToList())
                World.DestroyNow(go);
            _scenes.Clear();
            _scenes.Add(new Scene { name = sceneName });
            World.Loading = true;
        }

        internal static void Reset() => _scenes.Clear();
    }
}
