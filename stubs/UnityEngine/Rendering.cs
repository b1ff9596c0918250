// Stand-in for the game engine's camera, rendering and sound (UnityEngine). Renderers and sound
// hold state only; Play and PlayOneShot print the clip; textures decode with SkiaSharp.
using System;
using System.Linq;
using SkiaSharp;

namespace UnityEngine
{
    /// <summary>An orthographic camera over the 1920x1080 screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public static Camera main =>
            Engine.Objects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float UnitsPerPixel => orthographicSize * 2 / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>The first pixel's colour, which `show` prints to tell images apart.</summary>
        internal Color color0 = Color.white;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipChain arguments are ignored.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public bool LoadImage(byte[] data)
        {
            SKBitmap decoded = null;
            try { decoded = data == null || data.Length == 0 ? null : SKBitmap.Decode(data); }
            catch (ArgumentException) { }
            using var bitmap = decoded;
            if (bitmap == null) return false;
            width = bitmap.Width;
            height = bitmap.Height;
            var p = bitmap.GetPixel(0, 0);
            color0 = new Color(p.Red / 255f, p.Green / 255f, p.Blue / 255f, p.Alpha / 255f);
            return true;
        }

        public override string ToString() => name != "" ? name : $"{width}x{height} {color0}";
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, textureRect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };

        public override string ToString() => name != "" ? name : texture.ToString();
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer { }

    public class Material
    {
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Any other property is ignored, where Unity stores a colour under any property name the
        /// shader has.
        /// </summary>
        public void SetColor(string property, Color value) { if (property == "_Color") color = value; }
    }

    public class MeshRenderer : Renderer
    {
        public Material material { get; set; } = new Material();
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class Animator : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print("audio", "play " + Engine.Name(clip) + " on " + gameObject.name);
        }

        public void Stop() => isPlaying = false;

        /// <summary>
        /// volumeScale is ignored, and no sound plays.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) =>
            Engine.Print("audio", "one shot " + Engine.Name(clip) + " on " + gameObject.name);
    }
}
