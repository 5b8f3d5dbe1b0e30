/*
 * Stand-in for the Unity engine (UnityEngine), which cannot run here: only the members that the
 * plug-in and the host call. Nothing is rendered; objects carry their values, and the host
 * advances Time.frameCount, one a frame.
 */
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastId;
        private readonly int _id = Interlocked.Increment(ref _lastId);

        public string name { get; set; }

        public int GetInstanceID() { return _id; }
    }

    public class MonoBehaviour : Object
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly List<string> _keywords = new List<string>();

        // A fresh material, as a shader gives it; made by the font asset stand-in.
        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, float> p in source._floats) _floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Color> p in source._colors) _colors[p.Key] = p.Value;
            _keywords.AddRange(source._keywords);
        }

        public string[] shaderKeywords { get { return _keywords.ToArray(); } }

        public bool HasProperty(string property) { return _floats.ContainsKey(property) || _colors.ContainsKey(property); }

        public float GetFloat(string property) { float v; _floats.TryGetValue(property, out v); return v; }

        public void SetFloat(string property, float value) { _floats[property] = value; }

        public Color GetColor(string property) { Color v; _colors.TryGetValue(property, out v); return v; }

        public void SetColor(string property, Color value) { _colors[property] = value; }

        public void EnableKeyword(string keyword) { if (!_keywords.Contains(keyword)) _keywords.Add(keyword); }
    }

    public static class Time
    {
        // Set by the host, which plays the engine's frame loop.
        public static int frameCount { get; set; }
    }

    public class Font : Object
    {
        // No font file is read: the font carries the OS font's name.
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font { name = fontname }; }
    }
}
