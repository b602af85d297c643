// Stand-in for Unity's Material and Shader: a material keeps its shader and its named colour, float and texture
// properties. Shader.Find returns a shader only for a name Unity would know: a built-in one or one registered
// by the host or a test (Shader.Register), else null.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        static readonly int ColorId = Shader.PropertyToID("_Color");
        static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, Texture> _textures = new Dictionary<int, Texture>();

        public Material(Shader shader)
        {
            if (ReferenceEquals(shader, null)) throw new System.ArgumentNullException(nameof(shader));
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _colors = new Dictionary<int, Color>(source._colors);
            _floats = new Dictionary<int, float>(source._floats);
            _textures = new Dictionary<int, Texture>(source._textures);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor(ColorId);
            set => SetColor(ColorId, value);
        }

        public Texture mainTexture
        {
            get => GetTexture(MainTexId);
            set => SetTexture(MainTexId, value);
        }

        public void SetColor(int nameID, Color value) => _colors[nameID] = value;

        public Color GetColor(int nameID) => _colors.TryGetValue(nameID, out var value) ? value : Color.white;

        public void SetFloat(int nameID, float value) => _floats[nameID] = value;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out var value) ? value : 0f;

        public void SetTexture(int nameID, Texture value) => _textures[nameID] = value;

        public Texture GetTexture(int nameID) => _textures.TryGetValue(nameID, out var value) ? value : null;

        /// <summary>Sets each colour and float property that both materials have to its blend at t.</summary>
        public void Lerp(Material start, Material end, float t)
        {
            foreach (var pair in start._colors)
            {
                if (end._colors.TryGetValue(pair.Key, out var to)) _colors[pair.Key] = Color.Lerp(pair.Value, to, t);
            }
            foreach (var pair in start._floats)
            {
                if (end._floats.TryGetValue(pair.Key, out var to)) _floats[pair.Key] = Mathf.Lerp(pair.Value, to, t);
            }
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> _known = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> _propertyIds = new Dictionary<string, int>();

        static Shader()
        {
            Register("Diffuse");
        }

        Shader(string name)
        {
            this.name = name;
        }

        public static Shader Find(string name) => name != null && _known.TryGetValue(name, out var shader) ? shader : null;

        public static int PropertyToID(string name)
        {
            lock (_propertyIds)
            {
                if (!_propertyIds.TryGetValue(name, out var id)) _propertyIds[name] = id = _propertyIds.Count + 1;
                return id;
            }
        }

        /// <summary>Makes a shader of that name known to Find, as a shader in the project would be.</summary>
        internal static Shader Register(string name)
        {
            lock (_known)
            {
                if (!_known.TryGetValue(name, out var shader)) _known[name] = shader = new Shader(name);
                return shader;
            }
        }
    }
}
