// Stand-in for the Unity engine (not the engine): camera, light, materials, sound, assets, input,
// screen, time and saved settings, with only the members that src/ and example/ call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn, lit or heard here: camera, light, material and sound values are only
    /// stored, while input, screen, time and saved settings are plain static fields and a text file
    /// that the caller fills or reads.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, farClipPlane = 1000, aspect = 16f / 9;

        public static Camera main => Engine.obiekty.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);

        // Perspective: the vertical field of view spans the screen's height.
        public Ray ScreenPointToRay(Vector3 p)
        {
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
            Vector3 kierunek = new Vector3((2 * p.x / Screen.width - 1) * t * aspect, (2 * p.y / Screen.height - 1) * t, 1);
            // The ray starts at the camera's own position, whereas Unity starts it on the near
            // clip plane.
            return new Ray(transform.position, transform.rotation * kierunek);
        }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public LightShadows shadows = LightShadows.Soft;
    }

    public static class RenderSettings
    {
        public static float reflectionIntensity = 1, ambientIntensity = 1;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string nazwa) => new Shader { name = nazwa };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Material(Shader shader) => this.shader = shader;
        public Material(Material zrodlo) : this(zrodlo.shader) { name = zrodlo.name; color = zrodlo.color; }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        public void Play()
        {
            // Nothing is heard, and isPlaying stays true until Stop is called, whereas Unity
            // clears it when the clip ends.
            isPlaying = true;
            Debug.Log("Playing: " + clip.name);
        }
        public void Stop() => isPlaying = false;
    }

    public static class Debug
    {
        public static void Log(object wiadomosc) => Console.WriteLine(wiadomosc);
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static float dpi = 96;
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// A fixed step of 0.02 seconds scaled by timeScale, unlike Unity, which measures each
        /// frame's real duration.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
        internal static double czas, realny;
    }

    public enum KeyCode { None, Escape, Z }
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    // Fed by the example each frame, as a device would.
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;

        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static float GetAxis(string nazwa) => axes.TryGetValue(nazwa, out float v) ? v : 0;
        public static bool GetButton(string nazwa) => GetAxis(nazwa) != 0;
        public static bool GetMouseButtonDown(int przycisk) => mouseButtonsDown.Contains(przycisk);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int i) => touches[i];
    }

    // Kept as key=value lines in a plain file in the working folder.
    public static class PlayerPrefs
    {
        const string Plik = "PlayerPrefs.txt";

        static Dictionary<string, string> Wczytaj() => File.Exists(Plik)
            ? File.ReadAllLines(Plik).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static void Ustaw(string klucz, object wartosc)
        {
            var wszystko = Wczytaj();
            wszystko[klucz] = Convert.ToString(wartosc, System.Globalization.CultureInfo.InvariantCulture);
            File.WriteAllLines(Plik, wszystko.Select(p => p.Key + "=" + p.Value));
        }

        static string Pobierz(string klucz) => Wczytaj().TryGetValue(klucz, out string v) ? v : "0";

        public static int GetInt(string klucz) => int.Parse(Pobierz(klucz));
        public static float GetFloat(string klucz) => float.Parse(Pobierz(klucz), System.Globalization.CultureInfo.InvariantCulture);
        public static void SetInt(string klucz, int wartosc) => Ustaw(klucz, wartosc);
        public static void SetFloat(string klucz, float wartosc) => Ustaw(klucz, wartosc);
    }

    public static class Resources
    {
        // The prefabs that the scenes would keep in a Resources folder.
        public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string sciezka, Type typ)
        {
            if (typ == typeof(GameObject)) return prefabs.TryGetValue(sciezka, out GameObject g) ? g : null;
            string plik = "Assets/Resources/" + sciezka + ".txt";
            return File.Exists(plik) ? new TextAsset(File.ReadAllText(plik)) : null;
        }
    }
}
