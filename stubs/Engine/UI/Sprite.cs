// Stand-in for UnityEngine.Sprite, written for this project: a blank placeholder asset with a name and no image.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>Scene builders and tests make placeholders directly: new Sprite { name = "icon" }.</summary>
        public Sprite() { }
    }
}
