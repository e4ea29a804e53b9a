// Stand-in for Unity's renderers and render assets (Renderer, Material, Shader, Sprite, Texture) and
// audio (AudioSource, AudioClip): data holders, nothing drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) => string.IsNullOrEmpty(name) ? null : new Shader { name = name };
    }

    // Named float, colour and texture properties; `color`, `mainTexture`, `mainTextureOffset` are "_Color" and "_MainTex".
    public class Material : Object
    {
        public Shader shader;
        internal Renderer owner; // renderer that made this instance through Renderer.material
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            floats = new Dictionary<string, float>(source.floats); colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures); offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        public void SetFloat(string n, float v) => floats[n] = v;
        public float GetFloat(string n) => floats.TryGetValue(n, out var v) ? v : 0f;
        public void SetColor(string n, Color v) => colors[n] = v;
        public Color GetColor(string n) => colors.TryGetValue(n, out var v) ? v : new Color(0, 0, 0, 0);
        public void SetTexture(string n, Texture t) => textures[n] = t;
        public Texture GetTexture(string n) => textures.TryGetValue(n, out var t) ? t : null;
        public void SetTextureOffset(string n, Vector2 v) => offsets[n] = v;
        public Vector2 GetTextureOffset(string n) => offsets.TryGetValue(n, out var v) ? v : Vector2.zero;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // rect and pivot in texture pixels; bounds in world units (pixelsPerUnit), centred as the pivot puts it.
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(rect.size, pivot), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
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
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    // Plays nothing; isPlaying lasts for the clip's length in game time.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        float endTime = -1f;
        public bool isPlaying => endTime >= 0f && (loop || Time.time < endTime);
        public void Play() { if (clip != null) endTime = Time.time + clip.length; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) endTime = System.Math.Max(endTime, Time.time + c.length); }
        public void Stop() => endTime = -1f;
    }
}
