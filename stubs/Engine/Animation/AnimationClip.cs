// Stand-in for UnityEngine.AnimationClip, written for this project: a named clip with a length in seconds, no keys.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds; the host sets it when it builds the clip.</summary>
        public float length { get; set; } = 1f;
    }
}
