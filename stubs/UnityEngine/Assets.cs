// Stand-in for Unity: textures, sprites, text assets and Resources, and the components that show or
// play them (SpriteRenderer, TextMesh, Animator, AudioSource). Nothing is drawn or heard: they keep
// what they were given, and the audio logs what plays.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class Texture2D : Object
    {
        readonly Color[] pixels;

        public int width { get; }
        public int height { get; }

        /// <summary>All white.</summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            Array.Fill(pixels, Color.white);
        }

        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
    }

    /// <summary>A placeholder sprite carries only its name; Sprite.Create keeps texture and rect.</summary>
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name + " " + rect.x + "," + rect.y + " " + rect.width + "x" + rect.height };
        }
    }

    public sealed class TextAsset : Object
    {
        readonly string text;

        public TextAsset(string text) { this.text = text; }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.xml beside the built program; null when missing.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>The state last asked for with Play.</summary>
        public string state;

        public void Play(string stateName) { state = stateName; }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("[audio] " + name + " plays " + clip.name + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Debug.Log("[audio] " + name + " plays " + oneShot.name + " once");
        }
    }
}
