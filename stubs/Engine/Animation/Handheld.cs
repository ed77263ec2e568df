// Stand-in for UnityEngine.Handheld, written for this project: no motor; it counts the vibrations.
namespace UnityEngine
{
    public static class Handheld
    {
        /// <summary>Host: how many times Vibrate was called; a test may set it back to 0.</summary>
        public static int VibrationCount { get; set; }

        public static void Vibrate() => VibrationCount++;
    }
}
