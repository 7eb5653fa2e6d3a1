// A stand-in for the Unity engine: Screen, the display's size in pixels (a phone held upright; hosts may set it).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }
}
