// Stand-in for the Unity engine, not part of the game: values, time, log, physics, animation and sound,
// with only the members that the game, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static Vector2 MoveTowards(Vector2 from, Vector2 to, float maxDelta)
        {
            float dx = to.x - from.x, dy = to.y - from.y, d = MathF.Sqrt(dx * dx + dy * dy);
            return d <= maxDelta ? to : new Vector2(from.x + dx / d * maxDelta, from.y + dy / d * maxDelta);
        }

        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public float sqrMagnitude => Dot(this, this);
        public Vector3 normalized => sqrMagnitude > 1e-10f ? this * (1 / Magnitude(this)) : default;
        public static float Magnitude(Vector3 v) => MathF.Sqrt(v.sqrMagnitude);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
    }

    // A box of size, centred on its object.
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Collider2D o)
        {
            Vector3 a = transform.position, b = o.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + o.size.x && Math.Abs(a.y - b.y) * 2 < size.y + o.size.y;
        }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Parameters, and the states the host gives it in place of the controller asset.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, (float length, StateMachineBehaviour[] behaviours)> states = new Dictionary<string, (float, StateMachineBehaviour[])>();
        private string state;
        private float left;

        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && (bool)v;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        public void AddState(string trigger, float length, params StateMachineBehaviour[] behaviours) => states[trigger] = (length, behaviours);

        internal void Tick(float dt)
        {
            if (state != null && (left -= dt) <= 1e-4f)
            {
                var exited = states[state].behaviours;
                state = null;
                foreach (var b in exited) b.OnStateExit(this, default, 0);
            }
            if (state != null) return;
            state = triggers.FirstOrDefault(states.ContainsKey);
            if (state == null) return;
            triggers.Remove(state);
            left = states[state].length;
            foreach (var b in states[state].behaviours) b.OnStateEnter(this, default, 0);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        // What every source played, for a test to read.
        public static readonly List<string> played = new List<string>();
        public AudioClip clip;
        public bool loop;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip c)
        {
            played.Add(c.name);
            Debug.Log("plays " + c.name);
        }
    }
}
