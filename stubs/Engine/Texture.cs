// Stand-in for UnityEngine's textures, written for this project: only the asset types the scripts reference.
namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Texture2DArray : Texture { }
}
