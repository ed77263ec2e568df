// Stand-in for the post-processing package's GraphicsUtils, written for this project: only the call the
// copied package code makes.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
