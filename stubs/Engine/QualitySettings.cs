// Stand-in for UnityEngine.QualitySettings, written for this project: keeps the LOD limit the game sets.
namespace UnityEngine
{
    public static class QualitySettings
    {
        /// <summary>The most detailed LOD level in use: 0 allows every level, higher values drop the detailed ones.</summary>
        public static int maximumLODLevel { get; set; }
    }
}
