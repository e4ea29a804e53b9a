// Stand-in for Unity's renderers and render assets (Renderer, Material, Shader, Sprite, Texture2D) and
// audio (AudioSource, AudioClip): data holders, nothing drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) => string.IsNullOrEmpty(name) ? null : new Shader { name = name };
    }

    // Named float properties and the main texture's offset; colours are not kept, nothing reads them.
    public class Material : Object
    {
        internal Renderer owner; // renderer that made this instance through Renderer.material
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(Shader shader) { name = shader != null ? shader.name : "Material"; }
        public Material(Material source)
        {
            name = source.name; mainTextureOffset = source.mainTextureOffset;
            floats = new Dictionary<string, float>(source.floats);
        }
        public void SetFloat(string n, float v) => floats[n] = v;
        public float GetFloat(string n) => floats.TryGetValue(n, out var v) ? v : 0f;
        public void SetColor(string n, Color v) { }
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    // rect in texture pixels; bounds in world units at 100 pixels a unit (only their size is read).
    public class Sprite : Object
    {
        Rect rect;
        public Bounds bounds => new Bounds(Vector3.zero, rect.size / 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        // As in Unity, reading `material` gives this renderer its own copy of the shared material once.
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial.owner != this)
                    sharedMaterial = new Material(sharedMaterial) { owner = this, name = sharedMaterial.name + " (Instance)" };
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    // Plays nothing.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip c) { }
    }
}
