// Stand-in for the Unity engine: the player loop, its clock, and plain devices (keys held, sounds and screen printed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float step = 0.25f;
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        private static float time;
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<(MonoBehaviour behaviour, string method, float due, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
        private static readonly Dictionary<Color, char> letters = new Dictionary<Color, char>
        {
            { Color.red, 'R' }, { Color.yellow, 'Y' }, { Color.blue, 'B' }, { Color.cyan, 'C' }, { Color.magenta, 'M' }
        };

        public static void EnterPlayMode()
        {
            scene.Clear();
            started.Clear();
            invokes.Clear();
            time = 0;
            UnityEditor.EditorApplication.isPlaying = true;
        }

        public static void Frame(params KeyCode[] held)
        {
            keys = new HashSet<KeyCode>(held);
            Each("Start", behaviour => started.Add(behaviour));
            Each("Update", behaviour => started.Contains(behaviour));
            for (int i = 0; i < invokes.Count; i++)
            {
                if (invokes[i].due <= time)
                {
                    Call(invokes[i].behaviour, invokes[i].method);
                    invokes[i] = (invokes[i].behaviour, invokes[i].method, invokes[i].due + invokes[i].rate, invokes[i].rate);
                }
            }
            time += step;
        }

        internal static void InvokeRepeating(MonoBehaviour behaviour, string method, float delay, float rate)
        {
            invokes.Add((behaviour, method, time + delay, rate));
        }

        // Objects that enter the scene during the pass are reached in it too.
        private static void Each(string method, Func<MonoBehaviour, bool> when)
        {
            for (int i = 0; i < scene.Count; i++)
            {
                foreach (MonoBehaviour behaviour in scene[i].components.OfType<MonoBehaviour>().ToList())
                {
                    if (scene[i].activeSelf && when(behaviour))
                    {
                        Call(behaviour, method);
                    }
                }
            }
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }

        // Each Text's text, then the layers of every rendered object from the top down: x across, z down.
        public static void Draw()
        {
            foreach (GameObject o in scene.Where(o => o.activeSelf && o.GetComponent<Text>() != null))
            {
                Console.WriteLine(o.GetComponent<Text>().text);
            }
            List<GameObject> rendered = scene.FindAll(o => o.GetComponent<Renderer>() != null);
            if (rendered.Count == 0)
            {
                return;
            }
            Dictionary<(int, int, int), char> cells = new Dictionary<(int, int, int), char>();
            foreach (GameObject o in rendered.Where(o => o.activeSelf))
            {
                cells[Cell(o.transform.position)] = letters.GetValueOrDefault(o.GetComponent<Renderer>().material.color, '#');
            }
            List<(int x, int y, int z)> all = rendered.Select(o => Cell(o.transform.position)).ToList();
            (int x, int y, int z) low = (all.Min(c => c.x), all.Min(c => c.y), all.Min(c => c.z));
            (int x, int y, int z) high = (all.Max(c => c.x), all.Max(c => c.y), all.Max(c => c.z));
            for (int y = high.y; y >= low.y; y--)
            {
                Console.WriteLine("y=" + y);
                for (int z = low.z; z <= high.z; z++)
                {
                    string row = "";
                    for (int x = low.x; x <= high.x; x++)
                    {
                        row += cells.GetValueOrDefault((x, y, z), '.');
                    }
                    Console.WriteLine(row);
                }
            }
        }

        private static (int, int, int) Cell(Vector3 v)
        {
            return ((int)Math.Round(v.x), (int)Math.Round(v.y), (int)Math.Round(v.z));
        }
    }

    /// <summary>
    /// The names follow Unity, but the numeric values do not, so only the names carry over.
    /// </summary>
    public enum KeyCode
    {
        UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D, E, Q, B, Space, Escape, LeftShift, RightShift
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return PlayerLoop.keys.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes to standard output, not to Unity's console log.
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEditor
{
    public static class EditorApplication
    {
        /// <summary>
        /// This is a plain flag that Play.Main checks. In Unity, setting isPlaying to false ends
        /// play mode.
        /// </summary>
        public static bool isPlaying;
    }
}
