// Stand-in for Unity's vectors, rectangles, colours and Mathf: not the engine.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0.0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public float sqrMagnitude => this.x * this.x + this.y * this.y;

        public override string ToString() => $"({this.x:0.00}, {this.y:0.00})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0.0f, 0.0f, 0.0f);
        public static Vector3 right => new Vector3(1.0f, 0.0f, 0.0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public float sqrMagnitude => Dot(this, this);
        public float magnitude => (float)Math.Sqrt(this.sqrMagnitude);
        public Vector3 normalized => this.magnitude > 1e-5f ? this / this.magnitude : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        /// <summary>
        /// Moves toward target like a critically damped spring that settles in about smoothTime,
        /// over Time.deltaTime, without passing the target.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            // Unlike Unity's SmoothDamp, which also takes optional maxSpeed and deltaTime and caps
            // the change at maxSpeed * smoothTime, this stub always uses Time.deltaTime and never
            // limits the speed.
            var deltaTime = Time.deltaTime;
            var omega = 2.0f / Math.Max(0.0001f, smoothTime);
            var decay = Mathf.Decay(omega * deltaTime);
            var change = current - target;
            var temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            var output = target + (change + temp) * decay;
            if (Dot(target - current, output - target) > 0.0f)
            {
                output = target;
                currentVelocity = zero;
            }
            return output;
        }

        /// <summary>
        /// Prints only x and y, so z is hidden, unlike Unity's Vector3.ToString, which prints all
        /// three components; the gizmo strings the tests compare rely on this two-value form.
        /// </summary>
        public override string ToString() => $"({this.x:0.00}, {this.y:0.00})";
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public Vector2 position => new Vector2(this.x, this.y);
        public Vector2 size => new Vector2(this.width, this.height);
        public float xMax => this.x + this.width;
        public float yMax => this.y + this.height;

        public bool Contains(Vector2 point) => point.x >= this.x && point.x < this.xMax && point.y >= this.y && point.y < this.yMax;
        public bool Contains(Vector3 point) => this.Contains((Vector2)point);

        public bool Overlaps(Rect other) => other.xMax > this.x && other.x < this.xMax && other.yMax > this.y && other.y < this.yMax;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1.0f, 1.0f, 1.0f, 1.0f);
        public static Color yellow => new Color(1.0f, 0.92f, 0.016f, 1.0f);
        public static Color red => new Color(1.0f, 0.0f, 0.0f, 1.0f);
        public static Color cyan => new Color(0.0f, 1.0f, 1.0f, 1.0f);

        public override string ToString() => $"RGBA({this.r:0.00}, {this.g:0.00}, {this.b:0.00}, {this.a:0.00})";
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => value < 0.0f ? 0.0f : value > 1.0f ? 1.0f : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>
        /// The one-dimensional form of Vector3.SmoothDamp.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            var velocity = new Vector3(currentVelocity, 0.0f, 0.0f);
            var output = Vector3.SmoothDamp(new Vector3(current, 0.0f, 0.0f), new Vector3(target, 0.0f, 0.0f), ref velocity, smoothTime);
            currentVelocity = velocity.x;
            return output.x;
        }

        /// <summary>
        /// The spring's decay over x = omega * deltaTime, a close fit of e^-x.
        /// </summary>
        internal static float Decay(float x) => 1.0f / (1.0f + x + 0.48f * x * x + 0.235f * x * x * x);
    }
}
