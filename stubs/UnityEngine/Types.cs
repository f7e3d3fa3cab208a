// A plain stand-in for the Unity engine (the host), not Unity itself: its value types, input, random,
// time, and the components that Unity would draw or play. Nothing is drawn; a sound prints a line.
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0);
        public static Vector3 up => new Vector3(0, 1);
        public static Vector3 down => new Vector3(0, -1);
        public static Vector3 left => new Vector3(-1, 0);
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => $"({x}, {y})";
    }

    /// <summary>Holds a rotation as its Euler angles in degrees, each in [0, 360), as eulerAngles reads them.</summary>
    public struct Quaternion
    {
        Vector3 angles;

        public static Quaternion identity => default;
        public Vector3 eulerAngles => angles;
        public static Quaternion Euler(Vector3 euler) => new Quaternion { angles = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };
        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public static float Abs(float f) => System.Math.Abs(f);
        public static int RoundToInt(float f) => (int)System.Math.Round(f, System.MidpointRounding.ToEven);
    }

    /// <summary>One generator for the whole game; the host seeds it so that a run can be repeated.</summary>
    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => max > min ? min + generator.Next(max - min) : min;
        public static float Range(float min, float max) => min + value * (max - min);
        public static float value => (float)generator.NextDouble();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    /// <summary>The host sets where the mouse is and which buttons are held in the coming frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly bool[] held = new bool[3];
        internal static readonly bool[] before = new bool[3];

        public static bool GetMouseButtonDown(int button) => held[button] && !before[button];
    }

    /// <summary>One screen unit is one world unit.</summary>
    public class Camera : Component
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
        public Vector3 ScreenToWorldPoint(Vector3 position) => position + transform.position;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>A device stand-in: playing prints the sound's name.</summary>
    public class AudioSource : Component
    {
        public void Play() => System.Console.WriteLine("sound: " + name);
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector3 size = new Vector3(1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
