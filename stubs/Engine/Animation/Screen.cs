// Stand-in for UnityEngine.Screen, written for this project: a portrait phone screen of 1080 x 1920 pixels
// unless the host sets another size with SetResolution.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
