// Stand-in for Unity's renderers: Renderer (a Component with its own enabled flag and a material), MeshRenderer,
// SkinnedMeshRenderer and SpriteRenderer. Nothing is drawn; they hold what is set on them.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool _enabled = true;
        Material _sharedMaterial;
        bool _instanced;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        public Material sharedMaterial
        {
            get => _sharedMaterial;
            set
            {
                _sharedMaterial = value;
                _instanced = false;
            }
        }

        /// <summary>This renderer's own copy of its material, made on first access, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!_instanced && _sharedMaterial != null)
                {
                    _sharedMaterial = new Material(_sharedMaterial) { name = _sharedMaterial.name + " (Instance)" };
                    _instanced = true;
                }
                return _sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        Sprite _sprite;
        Color _color = Color.white;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        public Color color
        {
            get => _color;
            set => _color = value;
        }
    }
}
