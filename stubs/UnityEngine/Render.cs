// Stand-in for the Unity engine (UnityEngine): cameras and the art types. Nothing is rendered:
// textures and sprites are blank placeholders, renderers only hold what they would draw.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => (Camera)System.Array.Find(FindObjectsOfType(typeof(Camera)), c => ((Camera)c).enabled && ((Camera)c).CompareTag("MainCamera"));
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
        public Material() { }
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        [System.NonSerialized] Material[] instances;

        /// <summary>This renderer's own copies of its materials, made on first use.</summary>
        public Material[] materials => instances ??= System.Array.ConvertAll(sharedMaterials, m => new Material(m));
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
