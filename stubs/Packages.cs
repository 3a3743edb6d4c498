// Stand-in for Unity's events, scene management, URP post-processing and Input System, not part of the game:
// only the members that the game, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private Action calls;
        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T> : UnityEventBase
    {
        private Action<T> calls;
        public void AddListener(Action<T> call) => calls += call;
        public void Invoke(T arg) => calls?.Invoke(arg);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
        public bool live;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal SceneData data;
        public string name => data?.name;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() => data.roots.ToArray();
    }

    // Scene contents come from builders that the host registers by name, in place of the scene files.
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<(string name, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();
        private static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData persistent, active, loading;

        static SceneManager() => Reset();

        internal static void Reset()
        {
            builders.Clear();
            pending.Clear();
            loaded.Clear();
            persistent = new SceneData { name = "DontDestroyOnLoad", live = true };
            active = new SceneData { name = "Untitled", live = true };
            loaded.Add(active);
        }

        public static void Register(string name, Action build) => builders[name] = build;

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene { data = loaded[index] };
        public static Scene GetActiveScene() => new Scene { data = active };
        public static void SetActiveScene(Scene scene) => active = scene.data;
        public static void MoveGameObjectToScene(GameObject g, Scene scene) => g.MoveTo(scene.data);

        // Only additive loads are used.
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((name, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var s = loaded.Find(d => d.name == name);
            if (s == null) return null;
            loaded.Remove(s);
            s.roots.ForEach(Object.Destroy);
            return new AsyncOperation { isDone = true };
        }

        // The scenes asked for since the last frame are built, then their objects activated.
        internal static void LoadPending()
        {
            var now = pending.ToList();
            pending.Clear();
            foreach (var (name, op) in now)
            {
                var s = loading = new SceneData { name = name };
                loaded.Add(s);
                builders[name]();
                loading = null;
                s.live = true;
                foreach (var g in s.roots.ToList())
                    if (g.activeSelf) Host.Activate(g);
                op.isDone = true;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent
    {
        public bool active = true;
    }

    public class ClampedFloatParameter
    {
        public float value;
    }

    public class VolumeProfile
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    // Holds the values; nothing is drawn.
    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Vignette : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter();
    }

    public class ChromaticAberration : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter();
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        public readonly string name;
        private object value;

        public event Action<CallbackContext> performed, canceled;

        public InputAction(string name) { this.name = name; }

        public void Enable() { if (!enabledActions.Contains(this)) enabledActions.Add(this); }
        public void Disable() => enabledActions.Remove(this);

        // A change to a non-zero value is performed, back to zero canceled.
        internal void Give(object v)
        {
            if (Equals(value, v) || IsZero(value) && IsZero(v)) return;
            value = v;
            var context = new CallbackContext { value = v, performed = !IsZero(v), canceled = IsZero(v) };
            (context.performed ? performed : canceled)?.Invoke(context);
        }

        private static bool IsZero(object v) => v == null || v.Equals(0f) || v.Equals(Vector2.zero);

        public struct CallbackContext
        {
            internal object value;
            public bool performed, canceled;
            public T ReadValue<T>() => value is T t ? t : default;
        }
    }
}
