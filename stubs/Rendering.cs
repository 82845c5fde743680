// Stand-in for Unity's Animator, SpriteRenderer and Gizmos: not the engine; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A trigger starts the state of that name, which plays over a blank placeholder clip at speed.
    /// </summary>
    public class Animator : Behaviour
    {
        private const float placeholderClipLength = 1.0f;

        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private HashSet<string> triggers = new HashSet<string>();
        private string stateName = "";
        private float stateTime;

        public float speed { get; set; } = 1.0f;

        public void SetFloat(string name, float value)
        {
            this.floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return this.floats.TryGetValue(name, out var value) ? value : 0.0f;
        }

        public void SetTrigger(string name)
        {
            this.triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            this.triggers.Remove(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored, and normalizedTime is the seconds spent in the state times
            // speed over a one-second placeholder, unlike Unity, which reads the layer's real
            // clip.
            return new AnimatorStateInfo(this.stateName, this.stateTime / placeholderClipLength);
        }

        internal override void Copied()
        {
            this.floats = new Dictionary<string, float>(this.floats);
            this.triggers = new HashSet<string>(this.triggers);
        }

        internal override void Advance(float deltaTime)
        {
            this.stateTime += deltaTime * this.speed;
            // A trigger jumps straight to the state of its own name, with none of the controller
            // transitions Unity would use.
            foreach (var trigger in this.triggers)
            {
                this.stateName = trigger;
                this.stateTime = 0.0f;
            }
            this.triggers.Clear();
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            this.name = name;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            return this.name == name;
        }
    }

    public class SpriteRenderer : Component
    {
        public bool flipY { get; set; }
    }

    /// <summary>
    /// Records each shape with its colour and coordinates, so a run can print them.
    /// </summary>
    public static class Gizmos
    {
        internal static readonly List<string> shapes = new List<string>();

        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) => shapes.Add($"line {from} {to} {color}");
        public static void DrawWireSphere(Vector3 center, float radius) => shapes.Add($"wire sphere {center} r {radius:0.00} {color}");
        public static void DrawWireCube(Vector3 center, Vector3 size) => shapes.Add($"wire cube {center} size {size} {color}");
    }
}
