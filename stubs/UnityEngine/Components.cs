// Stand-in for the game engine's rendering components and art assets (camera, animator, renderers, canvases, materials, sprites, texts, sprite atlases): plain in-memory objects, nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect pixelRect { get; set; }
        public Rect rect { get; set; } = new(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public void Render() { }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
    }

    public class Renderer : Behaviour
    {
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class Material : Object
    {
    }

    public class RenderTexture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// <summary>
        /// Any name gives a new blank sprite in this stub, unlike Unity, which returns null for a
        /// sprite the atlas lacks.
        /// </summary>
        public Sprite GetSprite(string name) => new() { name = name };
    }
}
