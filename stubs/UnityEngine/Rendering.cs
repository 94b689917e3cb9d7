// Stand-in for the engine (not on these machines): renderers, materials, textures, sprites and 3D
// text. There is no art here: a texture or sprite is a blank placeholder with a name.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class TextMesh : Component
    {
        public string text;
    }
}
