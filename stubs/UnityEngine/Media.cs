// A plain stand-in for the Unity engine API: textures, sprites, sound, animation, renderers and the
// camera, only the members the game's scripts call. Nothing is drawn or played.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    // Pixels are kept in memory, row by row from the bottom.
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }

        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
        public void Apply() { }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class AudioClip : Object
    {
        public float length;

        // A silent clip.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;

        public void Play() { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class MeshRenderer : Renderer
    {
        // A text mesh is a quarter unit wide a character and half a unit high.
        public Bounds bounds
        {
            get
            {
                TextMesh tm = GetComponent<TextMesh>();
                return new Bounds(transform.position, new Vector3(tm == null ? 0f : tm.text.Length * 0.25f, 0.5f, 0f));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }
}
